using Xunit;

public class RenderTests
{
	[Fact]
	public void RectangleContainsItsLeftAndTopEdgesButNotItsRightAndBottom()
	{
		헹 rect = new 헹(10, 20, 30, 40);
		Assert.True(rect.삾(10, 20));
		Assert.True(rect.삾(39, 59));
		Assert.False(rect.삾(40, 30));
		Assert.False(rect.삾(20, 60));
		Assert.False(rect.삾(9, 30));
	}

	[Fact]
	public void RectangleUnionInflateAndIntersectionFollowTheEdges()
	{
		헹 union = 헹.뽔(new 헹(0, 0, 10, 10), new 헹(20, 5, 5, 20));
		Assert.Equal(new 헹(0, 0, 25, 25), union);
		헹 grown = new 헹(10, 10, 4, 6);
		grown.쀉(2, 1);
		Assert.Equal(new 헹(8, 9, 8, 8), grown);
		Assert.False(new 헹(0, 0, 10, 10).뽔(new 헹(10, 0, 5, 5)));
		Assert.True(new 헹(0, 0, 10, 10).뽔(new 헹(9, 9, 5, 5)));
	}

	[Fact]
	public void MovingAnEdgeKeepsTheOppositeEdge()
	{
		헹 rect = 헹.뽔(10, 20, 50, 80);
		rect.SetLeft(15);
		rect.SetTop(30);
		Assert.Equal(50, rect.셳());
		Assert.Equal(80, rect.쀉());
		Assert.Equal(35, rect.쎒());
		Assert.Equal(50, rect.식());
	}

	[Fact]
	public void ItemListRemovesRangesAndCopiesOnlyItsItems()
	{
		咖<int> list = new 咖<int>(2);
		list.뽔(new[] { 1, 2, 3, 4, 5 }, 0, 5);
		list.뽔(1, 2);
		Assert.Equal(new[] { 1, 4, 5 }, list.쀉());
		Assert.True(list.쑇().Length >= 5);
		Assert.Throws<System.ArgumentOutOfRangeException>(() => list.셳(3));
	}
}
