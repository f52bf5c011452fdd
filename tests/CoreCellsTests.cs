using Xunit;

public class CoreCellsTests
{
	private static BlockSet NewSet()
	{
		BlockSet set = default(BlockSet);
		set.Reset(0, 99);
		return set;
	}

	[Fact]
	public void AdjacentRunsOfOneValueMergeAndDefaultValuesStoreNoRun()
	{
		BlockSet set = NewSet();
		set.SetRange(10, 19, 5);
		set.SetRange(20, 29, 5);
		set.SetRange(40, 49, 0);
		// The runs 10..19 and 20..29 of 5 merge into one run, and 0 is the default, so 40..49
		// stores no run.
		Assert.Equal(1, set.GetRunCount());
		Assert.Equal(5, set.Get(25));
		Assert.Equal(0, set.Get(30));
	}

	[Fact]
	public void SettingBitsKeepsTheOtherBitsOfEachRun()
	{
		BlockSet set = NewSet();
		set.SetRange(0, 9, 1);
		// The bits are ORed in: 1 | 4 = 5 where the runs overlap, and 4 alone after index 9.
		set.SetBits(5, 14, 4, true);
		Assert.Equal(1, set.Get(4));
		Assert.Equal(5, set.Get(5));
		Assert.Equal(4, set.Get(14));
		// Clearing bit 1 everywhere turns 5 into 4 and 1 into 0.
		set.SetBits(0, 99, 1, false);
		Assert.Equal(4, set.Get(5));
		Assert.Equal(0, set.Get(4));
	}

	[Fact]
	public void InsertingCopiesTheValueAtTheInsertPointAndPushesLaterRunsOffTheEnd()
	{
		BlockSet set = NewSet();
		set.SetRange(10, 19, 7);
		set.SetRange(95, 99, 3);
		// Inserting 10 at 15 grows the 7 run to 10..29, and 95..99 is pushed past 99 and lost.
		set.InsertRange(15, 10);
		Assert.Equal(7, set.Get(24));
		Assert.Equal(7, set.Get(29));
		Assert.Equal(0, set.Get(30));
		Assert.Equal(0, set.Get(99));
	}

	[Fact]
	public void DeletingMovesLaterRunsDownAndLeavesTheDefaultAtTheEnd()
	{
		BlockSet set = NewSet();
		set.SetRange(10, 19, 7);
		set.SetRange(90, 99, 2);
		// Deleting 12..16 shrinks 10..19 to 10..14 and moves 90..99 down to 85..94.
		set.DeleteRange(12, 5);
		Assert.Equal(7, set.Get(14));
		Assert.Equal(0, set.Get(15));
		Assert.Equal(2, set.Get(85));
		Assert.Equal(0, set.Get(95));
	}

	[Fact]
	public void CopyingOntoALongerTargetRepeatsTheSourceValues()
	{
		BlockSet source = NewSet();
		source.Set(0, 1);
		source.Set(1, 2);
		BlockSet target = NewSet();
		// Source 0..1 is repeated over 10..14 as 1, 2, 1, 2, 1.
		target.CopyFrom(ref source, 0, 1, 10, 14);
		Assert.Equal(1, target.Get(10));
		Assert.Equal(2, target.Get(11));
		Assert.Equal(1, target.Get(14));
		Assert.Equal(0, target.Get(15));
	}
}
