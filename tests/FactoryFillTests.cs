using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryFillTests
{
	[Fact]
	public void AutoFillOfOneValueToTheRightCountsUp()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["J5"].Value = 7;
		cells["J5"].AutoFill(cells["J5:M5"], AutoFillType.FillSeries);
		Assert.Equal(8.0, cells["K5"].Value);
		Assert.Equal(10.0, cells["M5"].Value);
	}

	[Fact]
	public void DataSeriesFillsAlongARowAndDownAColumn()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["L9"].Value = 5;
		cells["L9:O9"].DataSeries(false, DataSeriesType.DataSeriesLinear, DataSeriesDate.Day, 2, 100, false);
		Assert.Equal(5.0, cells["L9"].Value);
		Assert.Equal(11.0, cells["O9"].Value);
		cells["Q1"].Value = 5;
		cells["Q1:Q4"].DataSeries(true, DataSeriesType.DataSeriesLinear, DataSeriesDate.Day, 2, 100, false);
		Assert.Equal(11.0, cells["Q4"].Value);
	}
}
