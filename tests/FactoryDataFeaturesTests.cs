/*
 * Tests of conditional formats, data bars, validations, auto filters, hyperlinks, DataTable import
 * and export, what-if data tables, and how references and ranges react to inserted and deleted
 * rows. Each test builds its own workbook through Signed.NewWorkbook and shares no state with the
 * others. The round-trip tests save to a temporary .xlsx and reopen it with Factory.GetWorkbook.
 * They then run one set of assertions over both the live sheet and the reopened one, so the file
 * survives even a failed check and in-memory reads and saved output are proven by the same lines.
 */
using System;
using System.Data;
using System.IO;
using SpreadsheetGear;
using Xunit;

/// <summary>
/// xUnit runs the test classes of the collection named "Factory" one after another rather than in
/// parallel.
/// </summary>
[Collection("Factory")]
public class FactoryDataFeaturesTests
{
	[Fact]
	public void ACellValueRuleIsReadBackAndKeptAfterAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// The rule covers B2:C4 and fires on values greater than 10, so C3 (inside) has one
		// condition and D3 (outside) has none.
		IFormatCondition rule = sheet.Cells["B2:C4"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "=10", null);
		rule.Interior.Color = Color.FromArgb(255, 0, 0);
		Assert.Equal(1, sheet.Cells["C3"].FormatConditions.Count);
		Assert.Equal(0, sheet.Cells["D3"].FormatConditions.Count);
		// A GUID in "N" format (32 hex digits, no dashes) gives each run its own file name in the
		// temp folder.
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			// Looping over the original and the reopened sheet checks the live object model and
			// what the .xlsx writer and reader kept with the same assertions.
			foreach (IWorksheet s in new[] { sheet, opened })
			{
				IFormatCondition read = s.Cells["C3"].FormatConditions[0];
				Assert.Equal(FormatConditionType.CellValue, read.Type);
				Assert.Equal(FormatConditionOperator.Greater, read.Operator);
				Assert.Equal("=10", read.Formula1);
				// The condition is fetched through C3 alone, yet AppliesTo reports the whole range
				// it was added to, as an absolute address.
				Assert.Equal("$B$2:$C$4", read.AppliesTo.Address);
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), read.Interior.Color.ToArgb());
			}
		}
		finally
		{
			// Deleting in finally removes the file even when an assertion above throws.
			File.Delete(path);
		}
	}
	[Fact]
	public void ACopiedDataBarKeepsItsOwnNegativeBarColor()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IDatabar bar = sheet.Cells["A1:A3"].FormatConditions.AddDatabar().Databar;
		bar.BarColor.Color = Color.FromArgb(0, 0, 255);
		bar.NegativeBarFormat.ColorType = DataBarNegativeColorType.Color;
		bar.NegativeBarFormat.Color.Color = Color.FromArgb(255, 0, 0);
		// The copy is checked rather than the source, so the negative-bar colour type and red
		// colour must carry over to the new sheet's own data bar.
		IWorksheet copy = (IWorksheet)sheet.CopyAfter(sheet);
		INegativeBarFormat copied = copy.Cells["A1"].FormatConditions[0].Databar.NegativeBarFormat;
		Assert.Equal(DataBarNegativeColorType.Color, copied.ColorType);
		Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), copied.Color.Color.ToArgb());
	}
	[Fact]
	public void AWholeNumberValidationIsReadBackAndKeptAfterAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IValidation validation = sheet.Cells["B2:B5"].Validation;
		// Whole numbers between 1 and 10 pass: B3 = 5 is valid and B4 = 20 is not, as the
		// Validation.Value checks below show.
		validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "10");
		validation.ErrorMessage = "From 1 to 10";
		// A second, inline list validation on D2 shows that two validations on one sheet are both
		// saved and read back.
		sheet.Cells["D2"].Validation.Add(ValidationType.List, ValidationAlertStyle.Warning, ValidationOperator.Default, "a,b,c", null);
		sheet.Cells["B3"].Value = 5;
		sheet.Cells["B4"].Value = 20;
		Assert.True(sheet.Cells["B3"].Validation.Value);
		Assert.False(sheet.Cells["B4"].Validation.Value);
		// C3 lies outside B2:B5, so it carries no validation.
		Assert.False(sheet.Cells["C3"].HasValidation);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			foreach (IWorksheet s in new[] { sheet, opened })
			{
				// B5 is read rather than B2 because every cell of the range shares the one
				// validation.
				IValidation read = s.Cells["B5"].Validation;
				Assert.Equal(ValidationType.WholeNumber, read.Type);
				Assert.Equal(ValidationOperator.Between, read.Operator);
				Assert.Equal(ValidationAlertStyle.Stop, read.AlertStyle);
				Assert.Equal("1", read.Formula1);
				Assert.Equal("10", read.Formula2);
				Assert.Equal("From 1 to 10", read.ErrorMessage);
				// Validation.Value is re-evaluated after reopening: B4's stored 20 still fails the
				// 1 to 10 rule.
				Assert.False(s.Cells["B4"].Validation.Value);
				Assert.Equal("a,b,c", s.Cells["D2"].Validation.Formula1);
			}
		}
		finally
		{
			File.Delete(path);
		}
	}
	[Fact]
	public void AnAutoFilterHidesTheRowsThatFailItsCriterionUntilAllDataIsShown()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = "Qty";
		double[] values = { 5, 15, 8, 20, 12 };
		for (int i = 0; i < values.Length; i++)
			cells[i + 1, 0].Value = values[i];
		IRange data = cells["A1:A6"];
		// ">10" keeps 15, 20 and 12 and hides the rows of 5 and 8, that is rows 2 and 4.
		data.AutoFilter(0, ">10", AutoFilterOperator.And, null, true);
		Assert.True(sheet.AutoFilterMode);
		Assert.Equal("$A$1:$A$6", sheet.AutoFilter.Range.Address);
		Assert.True(sheet.AutoFilter.Filters[0].On);
		Assert.Equal(">10", sheet.AutoFilter.Filters[0].Criteria1);
		// The range's first row is the header and is never hidden by the filter.
		Assert.False(data.Rows[0, 0].EntireRow.Hidden);
		for (int i = 0; i < values.Length; i++)
			Assert.Equal(values[i] <= 10, data.Rows[i + 1, 0].EntireRow.Hidden);
		// ShowAllData unhides every row but leaves the filter in place for the next AutoFilter
		// call.
		sheet.AutoFilter.ShowAllData();
		for (int i = 0; i < values.Length; i++)
			Assert.False(cells[i + 1, 0].EntireRow.Hidden);
		// A new criterion on column 0 replaces the old one; Top10Items with 2 keeps the two
		// largest values, 20 and 15, and hides 5, 8 and 12, all below 15.
		data.AutoFilter(0, 2, AutoFilterOperator.Top10Items, null, true);
		for (int i = 0; i < values.Length; i++)
			Assert.Equal(values[i] < 15, cells[i + 1, 0].EntireRow.Hidden);
	}
	[Fact]
	public void AHyperlinkIsReadBackAndKeptAfterAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].Value = "Old";
		// Giving text to display overwrites B2's "Old" with "Site", as the last check in the loop
		// confirms.
		sheet.Hyperlinks.Add(sheet.Cells["B2"], "https://example.com/", null, "Open the site", "Site");
		// With no text to display, the cell shows the address itself, as the next assertion
		// checks.
		sheet.Hyperlinks.Add(sheet.Cells["B4"], "https://example.com/", null, null, null);
		Assert.Equal("https://example.com/", sheet.Cells["B4"].Value);
		// A1:C3 contains B2's link but not B4's, so the range sees one of the sheet's two links.
		Assert.Equal(1, sheet.Cells["A1:C3"].Hyperlinks.Count);
		Assert.Equal(0, sheet.Cells["C3"].Hyperlinks.Count);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			foreach (IWorksheet s in new[] { sheet, opened })
			{
				// The public hyperlink interface names no members; its address and tip are read inside.
				Assert.Equal(2, s.Hyperlinks.Count);
				Hyperlink link = (Hyperlink)s.Cells["B2"].Hyperlinks[0];
				Assert.Equal("https://example.com/", link.address);
				Assert.Equal("Open the site", link.screenTip);
				Assert.Equal("Site", link.textToDisplay);
				Assert.Equal("Site", s.Cells["B2"].Value);
			}
		}
		finally
		{
			File.Delete(path);
		}
	}
	[Fact]
	public void ADataTableIsCopiedToCellsAndReadBackWithItsHeadersAndTypes()
	{
		DataTable source = new DataTable();
		source.Columns.Add("Name", typeof(string));
		source.Columns.Add("Qty", typeof(int));
		source.Columns.Add("Price", typeof(double));
		source.Columns.Add("Paid", typeof(bool));
		source.Rows.Add("Pen", 3, 1.5, true);
		source.Rows.Add("Ink", 10, 4.25, false);
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		// Column names fill B2:E2 and the two rows fill B3:E4, leaving B5 empty.
		cells["B2"].CopyFromDataTable(source, SpreadsheetGear.Data.SetDataFlags.None);
		Assert.Equal("Name", cells["B2"].Value);
		Assert.Equal("Paid", cells["E2"].Value);
		Assert.Equal("Pen", cells["B3"].Value);
		// The int 10 is stored as a cell number and read back as the double 10.0.
		Assert.Equal(10.0, cells["C4"].Value);
		Assert.Equal(false, cells["E4"].Value);
		Assert.Null(cells["B5"].Value);

		// The first row of B2:E4 becomes the column names, leaving two data rows.
		DataTable table = cells["B2:E4"].GetDataTable(SpreadsheetGear.Data.GetDataFlags.None);
		Assert.Equal(new[] { "Name", "Qty", "Price", "Paid" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName, table.Columns[3].ColumnName });
		// Qty comes back as double, not int, because the cells hold numbers as doubles; strings
		// and booleans keep their types.
		Assert.Equal(new[] { typeof(string), typeof(double), typeof(double), typeof(bool) }, new[] { table.Columns[0].DataType, table.Columns[1].DataType, table.Columns[2].DataType, table.Columns[3].DataType });
		Assert.Equal(2, table.Rows.Count);
		Assert.Equal("Ink", table.Rows[1]["Name"]);
		Assert.Equal(3.0, table.Rows[0]["Qty"]);
		Assert.Equal(4.25, table.Rows[1]["Price"]);
		Assert.Equal(true, table.Rows[0]["Paid"]);
	}
	[Fact]
	public void ValidationsRulesAndLinksFollowInsertedAndDeletedRows()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["C5"].Validation.Add(ValidationType.WholeNumber, ValidationAlertStyle.Stop, ValidationOperator.Between, "1", "10");
		cells["D5"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "=10", null);
		sheet.Hyperlinks.Add(cells["E5"], "https://example.com/", null, null, null);
		// Inserting a row at 2 moves everything from row 5 down to row 6, including the
		// validation, the rule's AppliesTo and the link.
		cells["A2"].EntireRow.Insert();
		Assert.True(cells["C6"].HasValidation);
		Assert.False(cells["C5"].HasValidation);
		Assert.Equal("$D$6", cells["D6"].FormatConditions[0].AppliesTo.Address);
		Assert.Equal(1, cells["E6"].Hyperlinks.Count);
		// Deleting rows 2 and 3 lifts row 6 to row 4, so E6 is left without a link.
		cells["A2:A3"].EntireRow.Delete();
		Assert.True(cells["C4"].HasValidation);
		Assert.Equal("$D$4", cells["D4"].FormatConditions[0].AppliesTo.Address);
		Assert.Equal(1, cells["E4"].Hyperlinks.Count);
		Assert.Equal(0, cells["E6"].Hyperlinks.Count);
	}

	[Fact]
	public void ADataTableOverAPlainInputCellFillsItsBlockWithTheTableFormula()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 1;
		cells["C1"].Formula = "=A1*2";
		cells["B1"].Formula = "=C1+1";
		cells["A2"].Value = 3;
		cells["A3"].Value = 5;
		// A one-input table: each value in A2:A3 is put into A1 in turn and B1 is recalculated
		// through C1. For A2 = 3, C1 = 6 and B2 = 7; for A3 = 5, B3 = 11.
		cells["A1:B3"].Table(null, cells["A1"]);
		Assert.True(cells["B2"].HasFormula);
		Assert.True(cells["B3"].HasFormula);
		Assert.Equal(3.0, cells["A2"].Value);
		// The row input is empty because only a column input cell was given.
		Assert.Equal("=TABLE(,A1)", cells["B2"].Formula);
		Assert.Equal(7.0, cells["B2"].Value);
		Assert.Equal(11.0, cells["B3"].Value);
		// Changing an input value recalculates its row: 4 * 2 + 1 = 9, while A1 and B1 keep their
		// own values of 1 and 3.
		cells["A2"].Value = 4;
		Assert.Equal(9.0, cells["B2"].Value);
		Assert.Equal(1.0, cells["A1"].Value);
		Assert.Equal(3.0, cells["B1"].Value);
	}

	[Fact]
	public void ATwoInputDataTableWritesItsRowInputThenItsColumnInput()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=E1*10+E2";
		cells["B1"].Value = 1;
		cells["C1"].Value = 2;
		cells["A2"].Value = 3;
		cells["A3"].Value = 4;
		// Top-row values B1:C1 go into the row input E1 and left-column values A2:A3 into the
		// column input E2. So C2 = 2 * 10 + 3 = 23 and B3 = 1 * 10 + 4 = 14.
		cells["A1:C3"].Table(cells["E1"], cells["E2"]);
		Assert.Equal("=TABLE(E1,E2)", cells["C3"].Formula);
		// In R1C1 style, E1 and E2 are row 1 and row 2 of column 5.
		Assert.Equal("=TABLE(R1C5,R2C5)", cells["C3"].FormulaR1C1);
		Assert.Equal(23.0, cells["C2"].Value);
		Assert.Equal(14.0, cells["B3"].Value);
		// The substituted values are used only while computing the table; E1 itself stays empty.
		Assert.Null(cells["E1"].Value);
	}
	[Fact]
	public void AListValidationFromARangeAcceptsEveryItemOfTheRange()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["C1:C3"].Value = new object[,] { { "red" }, { "green" }, { "blue" } };
		// The list's items come from the cells C1:C3 rather than inline text, so "blue" passes and
		// "pink" does not.
		cells["A1"].Validation.Add(ValidationType.List, ValidationAlertStyle.Stop, ValidationOperator.Default, "=$C$1:$C$3", null);
		cells["A1"].Value = "blue";
		Assert.True(cells["A1"].Validation.Value);
		cells["A1"].Value = "pink";
		Assert.False(cells["A1"].Validation.Value);
	}
	[Fact]
	public void AListValidationOfNumbersAcceptsANumberOfItsList()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		// The inline items are text, yet the number 2 matches the item "2" while 4 matches none.
		cells["A1"].Validation.Add(ValidationType.List, ValidationAlertStyle.Stop, ValidationOperator.Default, "1,2,3", null);
		cells["A1"].Value = 2;
		Assert.True(cells["A1"].Validation.Value);
		cells["A1"].Value = 4;
		Assert.False(cells["A1"].Validation.Value);
	}
	[Fact]
	public void AnAutoFilterComparesTextsWithoutWildcardsInOrder()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A5"].Value = new object[,] { { "Name" }, { "Ann" }, { "bob" }, { "Cid" }, { "Al" } };
		// Texts are compared in order without regard to case: Ann and Al sort before B and are
		// hidden, while bob and Cid are kept.
		cells["A1:A5"].AutoFilter(0, ">B", AutoFilterOperator.And, null, true);
		Assert.Equal(new[] { true, false, false, true }, new[] { cells["A2"].EntireRow.Hidden, cells["A3"].EntireRow.Hidden, cells["A4"].EntireRow.Hidden, cells["A5"].EntireRow.Hidden });
		// "<>*o*" uses wildcards and hides only texts containing "o", which here is bob alone.
		cells["A1:A5"].AutoFilter(0, "<>*o*", AutoFilterOperator.And, null, true);
		Assert.Equal(new[] { false, true, false, false }, new[] { cells["A2"].EntireRow.Hidden, cells["A3"].EntireRow.Hidden, cells["A4"].EntireRow.Hidden, cells["A5"].EntireRow.Hidden });
	}
	[Fact]
	public void ACopiedSheetsCustomAutoFilterTestsTheCopysOwnCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1:A4"].Value = new object[,] { { "Qty" }, { 15 }, { 8 }, { 20 } };
		// Only 15 or 20 pass, so A3's 8 is hidden on the source sheet.
		cells["A1:A4"].AutoFilter(0, "=15", AutoFilterOperator.Or, "=20", true);
		IWorksheet copy = (IWorksheet)sheet.CopyAfter(sheet);
		copy.Cells["A3"].Value = 20;
		// Re-applying the copied filter tests the copy's cells: A3 is now 20 and is shown, while
		// the source sheet's row stays hidden.
		copy.AutoFilter.ApplyFilter();
		Assert.False(copy.Cells["A3"].EntireRow.Hidden);
		Assert.True(cells["A3"].EntireRow.Hidden);
	}
	[Fact]
	public void AnAutomaticFontColorAutoFilterKeepsTheCellsOfTheDefaultFont()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:A4"].Value = new object[,] { { "Name" }, { "Ann" }, { "Bob" }, { "Cid" } };
		cells["A3"].Font.Color = Colors.Red;
		// AutomaticFontColor keeps only cells still in the default font colour, so red A3 is
		// hidden.
		cells["A1:A4"].AutoFilter(0, null, AutoFilterOperator.AutomaticFontColor, null, true);
		Assert.Equal(new[] { false, true, false }, new[] { cells["A2"].EntireRow.Hidden, cells["A3"].EntireRow.Hidden, cells["A4"].EntireRow.Hidden });
	}
	[Fact]
	public void AnEmptyTextOrEqualsInAnAutoFilterValueListKeepsTheBlankCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = "Name";
		cells["A2"].Value = "Ann";
		cells["A4"].Value = "Bob";
		// Both "" and "=" in a value list stand for blank cells, so the empty A3 is kept and Bob
		// in A4 is hidden.
		foreach (string blank in new[] { "", "=" })
		{
			cells["A1:A4"].AutoFilter(0, new[] { "Ann", blank }, AutoFilterOperator.Values, null, true);
			Assert.Equal(new[] { false, false, true }, new[] { cells["A2"].EntireRow.Hidden, cells["A3"].EntireRow.Hidden, cells["A4"].EntireRow.Hidden });
			// Either blank form is stored as the criterion "=".
			Assert.Equal("=", sheet.AutoFilter.Filters[0].Criteria1);
		}
	}
	[Fact]
	public void WholeColumnAndRowReferencesStayWholeWhenRowsOrColumnsAreInserted()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		// A:A is a whole column and does not move when a row is inserted; 2:2 follows its row down
		// to 3:3.
		cells["C1"].Formula = "=SUM(A:A)";
		cells["C2"].Formula = "=SUM(2:2)";
		cells["A1"].EntireRow.Insert();
		Assert.Equal("=SUM(A:A)", cells["C2"].Formula);
		Assert.Equal("=SUM(3:3)", cells["C3"].Formula);
		// Inserting a column moves A:A to B:B and the formula cells from C to D, while 3:3 stays a
		// whole row.
		cells["A1"].EntireColumn.Insert();
		Assert.Equal("=SUM(B:B)", cells["D2"].Formula);
		Assert.Equal("=SUM(3:3)", cells["D3"].Formula);
	}
	[Fact]
	public void ACurrentRegionTakesInDiagonalNeighbours()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B2"].Value = 1;
		cells["C3"].Value = 2;
		cells["C4"].Value = 3;
		cells["F6"].Value = 4;
		// C3 touches B2 only at a corner, and C4 lies under C3, so the region grows to B2:C4.
		Assert.Equal("$B$2:$C$4", cells["B2"].CurrentRegion.Address);
		// The empty A1 touches B2 diagonally, so its region reaches the same block plus A1.
		Assert.Equal("$A$1:$C$4", cells["A1"].CurrentRegion.Address);
		Assert.Equal("$F$6", cells["F6"].CurrentRegion.Address);
	}

	[Fact]
	public void AHyperlinkWhoseFirstRowOrColumnIsDeletedKeepsItsStart()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		// Deleting row 3 removes the first row of B3:B5, which becomes B3:B4. D7:F7 moves up to
		// D6:F6, and deleting column D then leaves D6:E6.
		sheet.Hyperlinks.Add(cells["B3:B5"], "https://example.com/", null, null, null);
		sheet.Hyperlinks.Add(cells["D7:F7"], "https://example.com/", null, null, null);
		cells["3:3"].Delete();
		cells["D:D"].Delete();
		Assert.Equal(0, cells["B2"].Hyperlinks.Count);
		Assert.Equal(1, cells["B3:B4"].Hyperlinks.Count);
		Assert.Equal(0, cells["B5"].Hyperlinks.Count);
		Assert.Equal(0, cells["C6"].Hyperlinks.Count);
		Assert.Equal(1, cells["D6:E6"].Hyperlinks.Count);
		Assert.Equal(0, cells["F6"].Hyperlinks.Count);
	}

	[Fact]
	public void AnAboveAverageRuleOverANumberThenFormulasWithATextResultAveragesOnlyTheNumbers()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = "Head";
		cells["A2"].Value = 0;
		cells["A3"].Formula = "=0";
		cells["A4"].Formula = "=\"x\"";
		cells["A5"].Formula = "=1";
		cells["A6"].Formula = "=0.4";
		// The cell-colour filter keys on the rule's red fill, so a hidden row marks a cell the
		// rule did not colour.
		cells["A2:A6"].FormatConditions.AddAboveAverage().Interior.Color = Colors.Red;
		cells["A1:A6"].AutoFilter(0, Colors.Red, AutoFilterOperator.CellColor, null, true);
		// The average of 0, 0, 1 and 0.4 is 0.35, so 1 and 0.4 are above it.
		Assert.False(cells["A5"].EntireRow.Hidden);
		Assert.False(cells["A6"].EntireRow.Hidden);
		// A2's 0 is below the 0.35 average, so it is not coloured.
		Assert.True(cells["A2"].EntireRow.Hidden);
	}

	[Fact]
	public void AUniqueValuesRuleOverANumberThenFormulasSeesTheRepeatedTextResults()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = "Head";
		cells["A2"].Value = 0;
		cells["A3"].Formula = "=0";
		cells["A4"].Formula = "=\"x\"";
		cells["A5"].Formula = "=1";
		cells["A6"].Formula = "=\"x\"";
		// The formulas =0 and ="x" repeat the 0 in A2 and the "x" in A6, so only 1 is unique.
		cells["A2:A6"].FormatConditions.AddUniqueValues().Interior.Color = Colors.Red;
		cells["A1:A6"].AutoFilter(0, Colors.Red, AutoFilterOperator.CellColor, null, true);
		// 1 is the one value that is not repeated.
		Assert.False(cells["A5"].EntireRow.Hidden);
		// A4's text result "x" repeats A6's, so the rule does not colour it.
		Assert.True(cells["A4"].EntireRow.Hidden);
	}
}
