using System.Collections.Generic;
using Xunit;

public class CoreUtilsTests
{
	private sealed class ByKey : IComparer<KeyValuePair<int, string>>
	{
		public int Compare(KeyValuePair<int, string> x, KeyValuePair<int, string> y) => x.Key.CompareTo(y.Key);
	}

	[Fact]
	public void StableSortKeepsEqualItemsInOrderAndStaysInItsRange()
	{
		var items = new[]
		{
			new KeyValuePair<int, string>(9, "outside"),
			new KeyValuePair<int, string>(2, "a"),
			new KeyValuePair<int, string>(1, "b"),
			new KeyValuePair<int, string>(2, "c"),
			new KeyValuePair<int, string>(1, "d"),
			new KeyValuePair<int, string>(0, "outside"),
		};
		SortHelper.뽔(items, 1, 4, new ByKey(), true);
		Assert.Equal(new[] { "outside", "b", "d", "a", "c", "outside" }, System.Array.ConvertAll(items, item => item.Value));
	}

	[Fact]
	public void ValueListSortIgnoresTheSpareSlots()
	{
		var values = new 咖<double>(8);
		values.식(3.5);
		values.식(-1.0);
		values.식(2.0);
		SortHelper.뽔(values);
		Assert.Equal(new[] { -1.0, 2.0, 3.5 }, values.쀉());
		Assert.Equal(0.0, values.쑇()[3]);
	}

	[Fact]
	public void IntListAddsByNamedItemAndShiftsOnInsertAndRemove()
	{
		var list = default(叡<int>);
		list.쎒();
		list.식(item: 10);
		list.식(item: 30);
		list.뽔(1, 20);
		Assert.Equal(20, list.식(1));
		list.쀉(0);
		Assert.Equal(2, list.얱());
		Assert.Equal(20, list.식(0));
		Assert.Equal(0, list.쓼()[2]);
	}
}
