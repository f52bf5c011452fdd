using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryTests
{
	[Fact]
	public void AnUnsignedBuildIsRefused()
	{
		Signed.Set(false);
		Assert.Throws<InvalidProgramException>(() => Factory.GetWorkbook());
	}

	[Fact]
	public void NumbersTextAndAFormulaAreReadBack()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 2.5;
		cells["A2"].Value = 4;
		cells["B1"].Value = "Total";
		cells["B2"].Formula = "=SUM(A1:A2)*2";
		Assert.Equal("Total", cells["B1"].Value);
		Assert.Equal(13.0, cells["B2"].Value);
		Assert.Equal("=SUM(A1:A2)*2", cells["B2"].Formula);
	}

	[Fact]
	public void AFormulaIsRecalculatedAfterItsInputChanges()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 2;
		cells["B1"].Formula = "=A1*2";
		Assert.Equal(4.0, cells["B1"].Value);
		cells["A1"].Value = 5;
		Assert.Equal(10.0, cells["B1"].Value);
	}

	[Fact]
	public void AVolatileFormulaRecalculatesAndAFullRecalculationKeepsTheChains()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IRange cells = workbook.Worksheets[0].Cells;
		cells["A1"].Formula = "=RAND()";
		double first = (double)cells["A1"].Value;
		workbook.WorkbookSet.Calculate();
		double second = (double)cells["A1"].Value;
		Assert.InRange(first, 0.0, 0.9999999999999999);
		Assert.InRange(second, 0.0, 0.9999999999999999);
		Assert.NotEqual(first, second);

		cells["C1"].Value = 1;
		cells["B1"].Formula = "=C1+1";
		Assert.Equal(2.0, cells["B1"].Value);
		workbook.WorkbookSet.CalculateFull();
		Assert.Equal(2.0, cells["B1"].Value);
		cells["C1"].Value = 5;
		Assert.Equal(6.0, cells["B1"].Value);
	}

	[Fact]
	public void AFullRebuildKeepsTheChains()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IRange cells = workbook.Worksheets[0].Cells;
		cells["C1"].Value = 1;
		cells["B1"].Formula = "=C1+1";
		Assert.Equal(2.0, cells["B1"].Value);
		workbook.WorkbookSet.CalculateFullRebuild();
		cells["C1"].Value = 5;
		Assert.Equal(6.0, cells["B1"].Value);
	}

	[Fact]
	public void AUnaryPlusKeepsItsOperandsValue()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "abc";
		cells["B1"].Formula = "=+A1";
		cells["B2"].Formula = "=+TRUE";
		cells["B3"].Formula = "=ISTEXT(+\"x\")";
		cells["B4"].Formula = "=+A9";
		Assert.Equal("abc", cells["B1"].Value);
		Assert.Equal(true, cells["B2"].Value);
		Assert.Equal(true, cells["B3"].Value);
		Assert.Equal(0.0, cells["B4"].Value);
		Assert.Equal("=+A1", cells["B1"].Formula);
	}
}
