using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryArrayFormulaTests
{
	[Fact]
	public void AnArrayFormulaAppliesItsOperatorsAndFunctionsToEachItem()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 4;
		cells["A2"].Value = 5;
		cells["F1:F2"].FormulaArray = "=A1:A2*2";
		cells["G1:G2"].FormulaArray = "=SQRT(A1:A2)";
		cells["H1"].FormulaArray = "=SUM(A1:A2*2)";
		Assert.Equal(8.0, cells["F1"].Value);
		Assert.Equal(10.0, cells["F2"].Value);
		Assert.Equal(2.0, cells["G1"].Value);
		Assert.Equal(Math.Sqrt(5), (double)cells["G2"].Value, 12);
		Assert.Equal(18.0, cells["H1"].Value);
	}
}
