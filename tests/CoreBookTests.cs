using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class CoreBookTests
{
	[Fact]
	public void CreateInstanceFromTheHostGivesNullAndTheLoadErrorForAnUnknownType()
	{
		ArrayUtil instance = AssemblyInfo<ArrayUtil>.CreateInstance("NoSuchAssembly", "NoSuchType", AssemblySource.Host, out Exception error);
		Assert.Null(instance);
		Assert.NotNull(error);
	}

	private static long CellCount(AreaGrid grid)
	{
		long cells = 0;
		AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
		while (cursor.삾())
		{
			cursor.뽔(out GridRect area);
			cells += area.CellCount;
		}
		return cells;
	}

	[Fact]
	public void AreaGridRemovingAHoleKeepsTheCellsAroundIt()
	{
		AreaGrid grid = new AreaGrid(16383, 1048575);
		grid.식(0, 0, 4, 4);
		grid.쀉(1, 1, 2, 2);
		Assert.Equal(21, CellCount(grid));
		Assert.True(grid.쀉(0, 0));
		Assert.False(grid.쀉(2, 1));
		Assert.True(grid.쀉(3, 2));
		GridRect hole = new GridRect(1, 1, 2, 2);
		GridRect ring = new GridRect(3, 0, 4, 4);
		Assert.False(grid.뽔(ref hole));
		Assert.True(grid.뽔(ref ring));
	}

	[Fact]
	public void AreaGridCountsOverlapsOnceAndIntersectsAndClipsToTheGrid()
	{
		AreaGrid grid = new AreaGrid(16383, 1048575);
		grid.식(0, 0, 2, 2);
		grid.식(1, 1, 3, 3);
		Assert.Equal(14, CellCount(grid));
		AreaGrid other = new AreaGrid(16383, 1048575);
		other.식(2, 2, 16383, 1048575 + 10);
		Assert.True(grid.쀉(other));
		grid.삾(other);
		Assert.Equal(4, CellCount(grid));
		Assert.Equal(16382L * 1048574L, CellCount(other));
	}

	[Fact]
	public void DateSerialsCountTheTwentyNinthOfFebruary1900AndStartThe1904SystemAtZero()
	{
		Assert.Equal(60, DateTimeUtil.GetSerial(1900, 2, 29, false));
		Assert.Equal(61, DateTimeUtil.GetSerial(1900, 3, 1, false));
		Assert.Equal(-1, DateTimeUtil.GetSerial(1900, 2, 30, false));
		Assert.Equal(36526, DateTimeUtil.GetSerial(2000, 1, 1, false));
		Assert.Equal(0, DateTimeUtil.GetSerial(1904, 1, 1, true));
		Assert.Equal(DateTimeUtil.GetSerial(1929, 1, 1, false), DateTimeUtil.GetSerial(29, 1, 1, false, true));
	}

	[Fact]
	public void PowersOfTenAreTheNearestDoublesNotReciprocalsOfThePowers()
	{
		Assert.Equal(1e308, 윛.뽔(308));
		Assert.Equal(1e-23, 윛.쀉(23));
		Assert.NotEqual(1.0 / 윛.뽔(23), 윛.쀉(23));
	}

	[Fact]
	public void ASheetCopiedIntoAnotherWorkbookKeepsItsNameUnlessThatWorkbookHasIt()
	{
		ISheet source = Signed.NewWorkbook().Sheets[0];
		ISheet target = source.WorkbookSet.Workbooks.Add().Sheets[0];
		target.Name = "Data";
		Assert.Equal("Sheet1", source.CopyBefore(target).Name);
		Assert.Equal("Sheet1 (2)", source.CopyAfter(target).Name);
	}
}
