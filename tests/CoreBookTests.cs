using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class CoreBookTests
{
	[Fact]
	public void CreateInstanceFromTheHostGivesNullAndTheLoadErrorForAnUnknownType()
	{
		// An unknown assembly gives null and hands the load exception back instead of throwing it.
		ArrayUtil instance = AssemblyInfo<ArrayUtil>.CreateInstance("NoSuchAssembly", "NoSuchType", AssemblySource.Host, out Exception error);
		Assert.Null(instance);
		Assert.NotNull(error);
	}

	private static long CellCount(AreaGrid grid)
	{
		long cells = 0;
		AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
		while (cursor.MoveNext())
		{
			cursor.GetCurrent(out GridRect area);
			cells += area.CellCount;
		}
		return cells;
	}

	[Fact]
	public void AreaGridRemovingAHoleKeepsTheCellsAroundIt()
	{
		// 16383 and 1048575 are the highest zero-based column and row of a sheet.
		AreaGrid grid = new AreaGrid(16383, 1048575);
		grid.AddArea(0, 0, 4, 4);
		grid.RemoveArea(1, 1, 2, 2);
		// A 5×5 block less a 2×2 hole is 25 − 4 = 21 cells.
		Assert.Equal(21, CellCount(grid));
		Assert.True(grid.Contains(0, 0));
		Assert.False(grid.Contains(2, 1));
		Assert.True(grid.Contains(3, 2));
		GridRect hole = new GridRect(1, 1, 2, 2);
		GridRect ring = new GridRect(3, 0, 4, 4);
		Assert.False(grid.ContainsAll(ref hole));
		Assert.True(grid.ContainsAll(ref ring));
	}

	[Fact]
	public void AreaGridCountsOverlapsOnceAndIntersectsAndClipsToTheGrid()
	{
		AreaGrid grid = new AreaGrid(16383, 1048575);
		grid.AddArea(0, 0, 2, 2);
		grid.AddArea(1, 1, 3, 3);
		// Two 3×3 blocks overlap in a 2×2 block, so they hold 9 + 9 − 4 = 14 cells.
		Assert.Equal(14, CellCount(grid));
		AreaGrid other = new AreaGrid(16383, 1048575);
		other.AddArea(2, 2, 16383, 1048575 + 10);
		Assert.True(grid.Overlaps(other));
		grid.IntersectWith(other);
		// The intersection keeps columns and rows 2..3 only, which is 4 cells.
		Assert.Equal(4, CellCount(grid));
		// The row end past the grid is clipped, so columns 2..16383 and rows 2..1048575 give 16382
		// × 1048574 cells.
		Assert.Equal(16382L * 1048574L, CellCount(other));
	}

	[Fact]
	public void DateSerialsCountTheTwentyNinthOfFebruary1900AndStartThe1904SystemAtZero()
	{
		// The 1900 system counts 29 February 1900 as serial 60, so 1 March is 61; a day that
		// cannot exist gives -1.
		Assert.Equal(60, DateTimeUtil.GetSerial(1900, 2, 29, false));
		Assert.Equal(61, DateTimeUtil.GetSerial(1900, 3, 1, false));
		Assert.Equal(-1, DateTimeUtil.GetSerial(1900, 2, 30, false));
		Assert.Equal(36526, DateTimeUtil.GetSerial(2000, 1, 1, false));
		Assert.Equal(0, DateTimeUtil.GetSerial(1904, 1, 1, true));
		// With the last argument set, a year of 29 is read as 1929.
		Assert.Equal(DateTimeUtil.GetSerial(1929, 1, 1, false), DateTimeUtil.GetSerial(29, 1, 1, false, true));
	}

	[Fact]
	public void PowersOfTenAreTheNearestDoublesNotReciprocalsOfThePowers()
	{
		Assert.Equal(1e308, PowersOfTen.Get(308));
		Assert.Equal(1e-23, PowersOfTen.GetReciprocal(23));
		// The reciprocal table holds the double nearest 1e-23, which differs from 1.0 / 1e23 after
		// rounding.
		Assert.NotEqual(1.0 / PowersOfTen.Get(23), PowersOfTen.GetReciprocal(23));
	}

	[Fact]
	public void ASheetCopiedIntoAnotherWorkbookKeepsItsNameUnlessThatWorkbookHasIt()
	{
		ISheet source = Signed.NewWorkbook().Sheets[0];
		ISheet target = source.WorkbookSet.Workbooks.Add().Sheets[0];
		target.Name = "Data";
		Assert.Equal("Sheet1", source.CopyBefore(target).Name);
		// The first copy takes the name Sheet1, so the second copy gets " (2)" added.
		Assert.Equal("Sheet1 (2)", source.CopyAfter(target).Name);
	}
}
