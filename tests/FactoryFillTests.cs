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
}
