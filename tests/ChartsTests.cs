using Xunit;

public class ChartsTests
{
	[Fact]
	public void RemoveTakesOnlyTheFirstEqualItemAndMovesTheRestDown()
	{
		咖<string> list = new 咖<string>();
		list.식("a");
		list.식("b");
		list.식("c");
		list.식("b");
		list.Remove("b");
		Assert.Equal(3, list.쓼());
		Assert.Equal("a", list.셳(0));
		Assert.Equal("c", list.셳(1));
		Assert.Equal("b", list.셳(2));
		Assert.Equal(2, list.IndexOf("b"));
	}

	[Fact]
	public void RemoveOfAnAbsentItemLeavesTheListAsItWas()
	{
		咖<string> list = new 咖<string>();
		list.식("a");
		list.Remove("z");
		Assert.Equal(1, list.쓼());
		Assert.Equal(-1, list.IndexOf("z"));
	}
}
