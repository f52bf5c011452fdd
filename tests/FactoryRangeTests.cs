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
}
