using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryRangeTests
{
	[Fact]
	public void InsertingARowMovesTheValueDownAndTheFormulaFollows()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A2"].Value = 7.0;
		cells["B1"].Formula = "=A2*2";
		cells["1:1"].Insert();
		Assert.Null(cells["A2"].Value);
		Assert.Equal(7.0, cells["A3"].Value);
		Assert.Equal("=A3*2", cells["B2"].Formula);
	}

	[Fact]
	public void RowHeightsReadInPointsAndAColumnWidthReadsBack()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		double height = cells["A1"].Height;
		Assert.InRange(height, 12.0, 16.0);
		Assert.InRange(cells["A1"].RowHeight, 12.0, 16.0);
		cells["2:2"].RowHeight = 30.0;
		Assert.Equal(30.0, cells["2:2"].RowHeight, 6);
		Assert.Equal(30.0, cells["B2"].Height, 6);
		Assert.Equal(height, cells["A3"].Height, 6);
		cells["C:C"].ColumnWidth = 20.0;
		Assert.Equal(20.0, cells["C:C"].ColumnWidth, 6);
		Assert.Equal(20.0, cells["C5"].ColumnWidth, 6);
	}
}
