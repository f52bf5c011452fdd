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
		// Each item is doubled to 8 and 10, and the SUM of both is 18.
		Assert.Equal(8.0, cells["F1"].Value);
		Assert.Equal(10.0, cells["F2"].Value);
		Assert.Equal(2.0, cells["G1"].Value);
		Assert.Equal(Math.Sqrt(5), (double)cells["G2"].Value, 12);
		Assert.Equal(18.0, cells["H1"].Value);
	}

	[Fact]
	public void AnArrayFormulaSpreadsAdditionNegationComparisonAndJoining()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 4;
		cells["A2"].Value = 5;
		cells["B1"].Value = 1;
		cells["B2"].Value = 2;
		cells["C1:C2"].FormulaArray = "=A1:A2+B1:B2";
		cells["D1:D2"].FormulaArray = "=-A1:A2";
		cells["E1:E2"].FormulaArray = "=A1:A2>4";
		cells["F1:F2"].FormulaArray = "=A1:A2&\"x\"";
		Assert.Equal(5.0, cells["C1"].Value);
		Assert.Equal(7.0, cells["C2"].Value);
		Assert.Equal(-4.0, cells["D1"].Value);
		Assert.Equal(-5.0, cells["D2"].Value);
		// The comparison applies to each item: 4 > 4 is false and 5 > 4 is true.
		Assert.Equal(false, cells["E1"].Value);
		Assert.Equal(true, cells["E2"].Value);
		Assert.Equal("4x", cells["F1"].Value);
		Assert.Equal("5x", cells["F2"].Value);
	}

	[Fact]
	public void RowAndColumnOverARangeGiveEachItemInAnArrayFormula()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1:B3"].FormulaArray = "=ROW(A1:A3)*10";
		cells["C1:C3"].FormulaArray = "=ROW(A1:A3)";
		cells["D1:F1"].FormulaArray = "=COLUMN(A1:C1)";
		// ROW over A1:A3 gives {1;2;3}, so times 10 runs from 10 to 30.
		Assert.Equal(10.0, cells["B1"].Value);
		Assert.Equal(30.0, cells["B3"].Value);
		Assert.Equal(2.0, cells["C2"].Value);
		Assert.Equal(3.0, cells["C3"].Value);
		Assert.Equal(1.0, cells["D1"].Value);
		Assert.Equal(3.0, cells["F1"].Value);
	}

	[Fact]
	public void IfSpreadsOverAnArrayCondition()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["C1:C3"].Value = new object[,] { { 10 }, { 20 }, { 30 } };
		cells["E1"].FormulaArray = "=SUM(IF(A1:A3>1,C1:C3,0))";
		cells["F1:F3"].FormulaArray = "=IF(A1:A3>1,C1:C3,0)";
		cells["G1"].FormulaArray = "=SUMPRODUCT(IF(A1:A3>1,C1:C3,0))";
		cells["H2"].Formula = "=IF(A2>1,C2,0)";
		// Only rows where A is above 1 keep C, so the sum is 0 + 20 + 30 = 50.
		Assert.Equal(50.0, cells["E1"].Value);
		Assert.Equal(new object[,] { { 0.0 }, { 20.0 }, { 30.0 } }, cells["F1:F3"].Value);
		Assert.Equal(50.0, cells["G1"].Value);
		Assert.Equal(20.0, cells["H2"].Value);
	}

	[Fact]
	public void SumCollectsTheArrayFormOfItsArgument()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["E1"].FormulaArray = "=SUM(INT(A1:A3/2))";
		cells["E2"].FormulaArray = "=SUM(RANK(A1:A3,A1:A3))";
		// INT of {0.5;1;1.5} is {0;1;1}, which sums to 2; the ranks of 1, 2, 3 in descending order
		// are 3, 2, 1, which sum to 6.
		Assert.Equal(2.0, cells["E1"].Value);
		Assert.Equal(6.0, cells["E2"].Value);
	}

	[Fact]
	public void ChooseSpreadsOverAnArraySelectorInSum()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A2"].Value = new object[,] { { 1 }, { 2 } };
		cells["E1"].FormulaArray = "=SUM(CHOOSE({1;2;2},A1,A2))";
		// {1;2;2} picks A1, A2 and A2 again: 1 + 2 + 2 = 5.
		Assert.Equal(5.0, cells["E1"].Value);
	}

	[Fact]
	public void CeilingSpreadsOverAnArrayInSumProduct()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["E1"].Formula = "=SUMPRODUCT(CEILING(A1:A3,2))";
		// CEILING to 2 of 1, 2, 3 gives 2, 2, 4, which sums to 8.
		Assert.Equal(8.0, cells["E1"].Value);
	}

	[Fact]
	public void PpmtSpreadsOverAnArrayOfPeriodsInSumProduct()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["E1"].Formula = "=SUMPRODUCT(PPMT(0.1,A1:A3,3,100))";
		// The principal parts of all three periods repay the whole loan of 100, so they sum to
		// -100.
		Assert.Equal(-100.0, (double)cells["E1"].Value, 9);
	}

	[Fact]
	public void TextDateAndErrorFunctionsSpreadOverAnArray()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["C1:C3"].Value = new object[,] { { 10 }, { 20 }, { 30 } };
		cells["E1"].Formula = "=SUMPRODUCT(LEFT(C1:C3,1)*1)";
		cells["E2"].Formula = "=SUMPRODUCT(VALUE(C1:C3&\"\"))";
		cells["E3"].Formula = "=SUMPRODUCT(TRUNC(A1:A3/2))";
		cells["E4"].Formula = "=SUMPRODUCT(DAY(A1:A3))";
		cells["E5"].Formula = "=SUMPRODUCT(TEXT(A1:A3,\"0\")*1)";
		cells["E6"].Formula = "=SUMPRODUCT(IFERROR(1/(A1:A3-2),0))";
		cells["E7"].Formula = "=LEFT(C2,1)&TRUNC(2.5)";
		cells["F1:F3"].FormulaArray = "=NOT(A1:A3>1)";
		// Row by row: LEFT gives 1+2+3 = 6; VALUE gives 60; TRUNC of the halves gives 0+1+1 = 2;
		// serials 1..3 are days 1..3; TEXT gives 6; -1, 0 for the #DIV/0! and 1 sum to 0; E7 joins
		// "2" and "2".
		Assert.Equal(new object[,] { { 6.0 }, { 60.0 }, { 2.0 }, { 6.0 }, { 6.0 }, { 0.0 }, { "22" } }, cells["E1:E7"].Value);
		Assert.Equal(new object[,] { { true }, { false }, { false } }, cells["F1:F3"].Value);
	}

	[Fact]
	public void NumericFunctionsSpreadOverAnArrayInSumProduct()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["E1"].Formula = "=SUMPRODUCT(SLN(100,0,A1:A3))";
		cells["E2"].Formula = "=SUMPRODUCT(LOG(A1:A3*10))";
		cells["E3"].Formula = "=LOG(100)+SLN(100,0,4)";
		// SLN(100,0,n) is 100/n, so 100 + 50 + 33.33 = 1100/6; the logs of 10, 20, 30 sum to
		// LOG(6000); and 2 + 25 = 27.
		Assert.Equal(1100.0 / 6, (double)cells["E1"].Value, 9);
		Assert.Equal(Math.Log10(6000), (double)cells["E2"].Value, 9);
		Assert.Equal(27.0, cells["E3"].Value);
	}

	[Fact]
	public void AnArrayFormulaInOneCellShowsItsArraysFirstItem()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A3"].Value = new object[,] { { 1 }, { 2 }, { 3 } };
		cells["H11"].FormulaArray = "=A1:A3*2";
		cells["H12"].FormulaArray = "=A1:A3";
		cells["H13"].FormulaArray = "=SUM(A1:A3*2)";
		cells["H14"].FormulaArray = "=SQRT(A1:A3)";
		// A one-cell array formula shows the first item: 2, 1, the whole sum 12, and SQRT(1) = 1.
		Assert.Equal(new object[,] { { 2.0 }, { 1.0 }, { 12.0 }, { 1.0 } }, cells["H11:H14"].Value);
	}
}
