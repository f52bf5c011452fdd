using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using Xunit;

[Collection("Factory")]
public class FactoryEditingTests
{
	[Fact]
	public void DeletingRowsShrinksASumOverThemAndASumOfOnlyThemReadsRef()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IRange other = workbook.Worksheets.AddAfter(workbook.Worksheets[0]).Cells;
		IRange cells = workbook.Worksheets[0].Cells;
		cells["C1"].Formula = "=Sheet2!#REF!+1";
		Assert.Equal("=Sheet2!#REF!+1", cells["C1"].Formula);
		for (int i = 1; i <= 5; i++)
		{
			cells["A" + i].Value = i;
		}
		cells["B1"].Formula = "=SUM(A1:A5)";
		cells["D1"].Formula = "=A2";
		cells["D5"].Formula = "=A1+A5";
		cells["E5"].Formula = "=$A$4";
		other["A5"].Value = 7;
		cells["F5"].Formula = "=Sheet2!A5";
		other["B1"].Formula = "=SUM(Sheet1!A2:A3)";
		Assert.Equal(15.0, cells["B1"].Value);
		Assert.Equal(5.0, other["B1"].Value);
		cells["2:3"].Delete();
		Assert.Equal("=SUM(A1:A3)", cells["B1"].Formula);
		Assert.Equal(10.0, cells["B1"].Value);
		Assert.Equal("=#REF!", cells["D1"].Formula);
		Assert.Equal(ValueError.Ref, cells["D1"].Value);
		Assert.Equal("=A1+A3", cells["D3"].Formula);
		Assert.Equal(6.0, cells["D3"].Value);
		Assert.Equal("=$A$2", cells["E3"].Formula);
		Assert.Equal(4.0, cells["E3"].Value);
		Assert.Equal("=Sheet2!A5", cells["F3"].Formula);
		Assert.Equal(7.0, cells["F3"].Value);
		Assert.Equal("=SUM(Sheet1!#REF!)", other["B1"].Formula);
		Assert.Equal(ValueError.Ref, other["B1"].Value);
	}

	[Fact]
	public void ANameOverDeletedRowsFollowsItsCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		for (int i = 1; i <= 5; i++)
		{
			cells["A" + i].Value = i;
		}
		sheet.Names.Add("Total", "=Sheet1!$A$1:$A$5");
		cells["B5"].Formula = "=SUM(Total)";
		cells["2:3"].Delete();
		Assert.Equal("$A$1:$A$3", sheet.Names["Total"].RefersToRange.Address);
		Assert.Equal(10.0, cells["B3"].Value);
	}

	[Fact]
	public void AnArrayFormulaMovedByARowInsertKeepsItsCellsAndValue()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		for (int i = 1; i <= 3; i++)
		{
			cells["A" + i].Value = i;
		}
		cells["B1:B3"].FormulaArray = "=A1:A3";
		Assert.True(cells["B2"].HasArray);
		cells["1:1"].Insert();
		Assert.False(cells["B1"].HasArray);
		Assert.True(cells["B3"].HasArray);
		Assert.Equal("$B$2:$B$4", cells["B3"].CurrentArray.Address);
		Assert.Equal("=A2:A4", cells["B3"].FormulaArray);
		Assert.Equal(2.0, cells["B3"].Value);
		cells["A3"].Value = 10;
		Assert.Equal(10.0, cells["B3"].Value);
	}

	[Fact]
	public void AChartSeriesFollowsItsCellsDownAnInsertedRow()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		for (int i = 1; i <= 3; i++)
		{
			cells["B" + i].Value = i;
		}
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(cells["B1:B3"], RowCol.Columns);
		cells["1:1"].Insert();
		Assert.Equal("=Sheet1!$B$2:$B$4", (string)chart.SeriesCollection[0].Values);
	}

	[Fact]
	public void CopyAdjustsARelativeFormulaAndKeepsValuesAndFormats()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 3;
		cells["A1"].NumberFormat = "0.00";
		cells["B1"].Formula = "=A1*2";
		cells["A1:B1"].Copy(cells["A3"]);
		Assert.Equal(3.0, cells["A3"].Value);
		Assert.Equal("0.00", cells["A3"].NumberFormat);
		Assert.Equal("=A3*2", cells["B3"].Formula);
		Assert.Equal(6.0, cells["B3"].Value);
	}

	[Fact]
	public void FillDownCopiesAndAutoFillExtendsASeries()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["A2"].Value = 2;
		cells["A1:A2"].AutoFill(cells["A1:A5"], AutoFillType.FillDefault);
		Assert.Equal(3.0, cells["A3"].Value);
		Assert.Equal(5.0, cells["A5"].Value);
		cells["B1"].Formula = "=A1*10";
		cells["B1:B3"].FillDown();
		Assert.Equal("=A3*10", cells["B3"].Formula);
		Assert.Equal(30.0, cells["B3"].Value);
	}

	[Fact]
	public void SortOrdersRowsUnderAHeader()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "n";
		cells["B1"].Value = "t";
		cells["A2"].Value = 3; cells["B2"].Value = "c";
		cells["A3"].Value = 1; cells["B3"].Value = "a";
		cells["A4"].Value = 2; cells["B4"].Value = "b";
		cells["A2:B4"].Sort(SortOrientation.Rows, false, new SortKey(0, SortOrder.Ascending, SortDataOption.Normal));
		Assert.Equal("n", cells["A1"].Value);
		Assert.Equal(1.0, cells["A2"].Value);
		Assert.Equal("a", cells["B2"].Value);
		Assert.Equal("c", cells["B4"].Value);
	}

	[Fact]
	public void CellsDeletedUpUnderAnInsertedRowOrLeftOfAFormattedColumnShift()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["A4"].Value = 4;
		cells["2:2"].Insert();
		cells["A1:A3"].Delete(DeleteShiftDirection.Up);
		Assert.Equal(4.0, cells["A2"].Value);
		cells["J:J"].Font.Bold = true;
		cells["C1"].Value = 5;
		cells["A1:A3"].Delete(DeleteShiftDirection.Left);
		Assert.Equal(5.0, cells["B1"].Value);
		Assert.True(cells["I1"].Font.Bold);
	}

	[Fact]
	public void AnInsertedRowTakesTheFormatOfTheRowAbove()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Font.Bold = true;
		cells["A1"].Borders[BordersIndex.EdgeBottom].LineStyle = LineStyle.Continuous;
		cells["A2"].Font.Italic = true;
		cells["3:3"].Font.Bold = true;
		cells["2:2"].Insert();
		cells["5:5"].Insert();
		Assert.True(cells["A2"].Font.Bold);
		Assert.False(cells["A2"].Font.Italic);
		Assert.Equal(LineStyle.None, cells["A2"].Borders[BordersIndex.EdgeBottom].LineStyle);
		Assert.True(cells["A3"].Font.Italic);
		Assert.True(cells["Z5"].Font.Bold);
	}

	[Fact]
	public void CollapsingAGroupHidesItsRows()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["2:4"].Rows.Group();
		Assert.Equal(2, cells["3:3"].EntireRow.OutlineLevel);
		sheet.Outline.ShowLevels(1, 0);
		Assert.True(cells["3:3"].EntireRow.Hidden);
		Assert.False(cells["5:5"].EntireRow.Hidden);
		sheet.Outline.ShowLevels(2, 0);
		Assert.False(cells["3:3"].EntireRow.Hidden);
	}

	[Fact]
	public void AProtectedSheetRefusesALockedCell()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["B1"].Locked = false;
		sheet.Protect("pw");
		Assert.True(sheet.ProtectContents);
		Assert.ThrowsAny<Exception>(() => cells["A1"].Value = 1);
		cells["B1"].Value = 2;
		Assert.Equal(2.0, cells["B1"].Value);
		sheet.Unprotect("pw");
		cells["A1"].Value = 1;
		Assert.Equal(1.0, cells["A1"].Value);
	}

	[Fact]
	public void ARelativeValidationFormulaFollowsAnInsertedRow()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["D2"].Validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Equal, "=A2", null);
		cells["1:1"].Insert();
		Assert.Equal("=A3", cells["D3"].Validation.Formula1);
	}

	[Fact]
	public void ARelativeConditionalFormatFormulaFollowsAnInsertedRow()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["D2"].FormatConditions.Add(FormatConditionType.Expression, FormatConditionOperator.Between, "=A2>0", null);
		cells["1:1"].Insert();
		Assert.Equal("=A3>0", cells["D3"].FormatConditions[0].Formula1);
	}

	[Fact]
	public void ACopyWithTransposeMovesCellReferencesAsAreas()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["M1"].Value = 4;
		cells["M2"].Value = 3;
		cells["N1"].Formula = "=M1*$M$2";
		cells["O1"].Formula = "=SUM(M1:N1)";
		cells["M1:O1"].Copy(cells["V1"], PasteType.All, PasteOperation.None, false, true);
		Assert.Equal("=V1*$M$2", cells["V2"].Formula);
		Assert.Equal("=SUM(V1:V2)", cells["V3"].Formula);
		Assert.Equal(16.0, cells["V3"].Value);
		cells["N1"].Copy(cells["A5"]);
		Assert.Equal("=#REF!*$M$2", cells["A5"].Formula);
		cells["N1"].Formula = "=Sheet1!M1*$M$2";
		cells["M1:N1"].Copy(cells["X1"], PasteType.All, PasteOperation.None, false, true);
		Assert.Equal("=Sheet1!X1*$M$2", cells["X2"].Formula);
		cells["N1"].Copy(cells["A6"]);
		Assert.Equal("=Sheet1!#REF!*$M$2", cells["A6"].Formula);
	}

	[Fact]
	public void AnEditInsideAnArrayFormulaIsRefused()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["C80:C82"].FormulaArray = "=A80:A82*2";
		Assert.Throws<InvalidOperationException>(() => cells["C81"].Value = 5);
		Assert.Throws<InvalidOperationException>(() => cells["B81:C81"].Merge());
		Assert.Throws<InvalidOperationException>(() => cells["C81"].Insert(InsertShiftDirection.Down));
		Assert.Equal("=A80:A82*2", cells["C81"].FormulaArray);
		cells["C80:C82"].ClearContents();
		cells["C81"].Value = 5;
		Assert.Equal(5.0, cells["C81"].Value);
	}

	[Fact]
	public void ACopiedArrayFormulaStandsOverItsTargetCells()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IRange cells = workbook.Worksheets[0].Cells;
		IRange other = workbook.Worksheets.AddAfter(workbook.Worksheets[0]).Cells;
		cells["C80:C82"].FormulaArray = "=A80:A82*2";
		other["C2"].Value = 5;
		cells["C2"].Value = 7;
		cells["C80:C82"].Copy(other["E1"]);
		cells["C80:C82"].Copy(cells["E1"]);
		foreach (IRange target in new[] { other, cells })
		{
			Assert.Equal("$E$1:$E$3", target["E2"].CurrentArray.Address);
			Assert.Equal("=C1:C3*2", target["E2"].FormulaArray);
			Assert.Throws<InvalidOperationException>(() => target["E3"].Value = 1);
		}
		Assert.Equal(10.0, other["E2"].Value);
		Assert.Equal(14.0, cells["E2"].Value);
	}

	[Fact]
	public void ACopyDownOrRightOverItsSourceCopiesTheSourceAsItWas()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		for (int i = 1; i <= 3; i++)
		{
			cells["A" + i].Value = i;
			cells[0, i + 1].Value = i;
		}
		cells["A3"].Formula = "=B9+3";
		cells["A3"].NumberFormat = "0.0";
		cells["A1:A3"].Copy(cells["A2"]);
		cells["C1:E1"].Copy(cells["D1"]);
		Assert.Equal(new object[,] { { 1.0 }, { 1.0 }, { 2.0 }, { 3.0 } }, cells["A1:A4"].Value);
		Assert.Equal("=B10+3", cells["A4"].Formula);
		Assert.Equal("0.0", cells["A4"].NumberFormat);
		Assert.Equal(new object[,] { { 1.0, 1.0, 2.0, 3.0 } }, cells["C1:F1"].Value);
	}

	[Fact]
	public void RulesAndValidationsKeepTheCellsBeforeADeletedBand()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B40:D40"].FormatConditions.Add(FormatConditionType.Expression, FormatConditionOperator.Between, "=$A$40>0", null);
		cells["B5:D5"].Validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "10");
		cells["C:C"].EntireColumn.Delete();
		Assert.Equal("$B$40:$C$40", cells["B40"].FormatConditions[0].AppliesTo.Address);
		Assert.Equal(new[] { true, true, false }, new[] { cells["B5"].HasValidation, cells["C5"].HasValidation, cells["D5"].HasValidation });
		cells["E5:E9"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "=10", null);
		cells["G5:G8"].Validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "10");
		cells["6:7"].Delete();
		Assert.Equal("$E$5:$E$7", cells["E5"].FormatConditions[0].AppliesTo.Address);
		Assert.Equal(new[] { true, true, false }, new[] { cells["G5"].HasValidation, cells["G6"].HasValidation, cells["G7"].HasValidation });
	}

	[Fact]
	public void ANumberAsAnAutoFilterValueKeepsTheRowsHoldingIt()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = "Name";
		cells["B1"].Value = "Qty";
		cells["C1"].Value = "Day";
		double[] values = { 5, 8, 12, 8 };
		for (int i = 0; i < values.Length; i++)
		{
			cells[i + 1, 0].Value = "Item" + i;
			cells[i + 1, 1].Value = values[i];
			cells[i + 1, 2].Value = new DateTime(2024, 1, (int)values[i]);
		}
		foreach (object criterion in new object[] { 8.0, 8, new DateTime(2024, 1, 8) })
		{
			sheet.AutoFilterMode = false;
			int field = criterion is DateTime ? 2 : 1;
			cells["A1:C5"].AutoFilter(field, criterion, AutoFilterOperator.And, null, true);
			Assert.True(sheet.AutoFilter.Filters[field].On);
			for (int i = 0; i < values.Length; i++)
				Assert.Equal(values[i] != 8, cells[i + 1, 0].EntireRow.Hidden);
		}
	}
}
