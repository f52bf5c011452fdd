using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryCrossSheetTests
{
	[Fact]
	public void AFormulaFollowsAnotherSheetsCells()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet second = workbook.Worksheets.AddAfter(workbook.Worksheets[0]);
		IRange cells = workbook.Worksheets[0].Cells;
		// AddAfter names the new sheet Sheet2; the formulas below depend on that name.
		Assert.Equal("Sheet2", second.Name);
		second.Cells["A1"].Value = 2;
		second.Cells["A2"].Value = 3;
		second.Cells["A3"].Value = 4;
		cells["B1"].Formula = "=Sheet2!A1*2";
		cells["B2"].Formula = "=SUM(Sheet2!A1:A3)";
		IWorksheet third = workbook.Worksheets.AddAfter(second);
		third.Cells["A1"].Value = 7;
		// A 3D sum over A1:A2 of Sheet2 and Sheet3: 2 + 3 + 7 + blank = 12.
		cells["B3"].Formula = "=SUM(Sheet2:Sheet3!A1:A2)";
		// B1 = 2 * 2 = 4 and B2 = 2 + 3 + 4 = 9.
		Assert.Equal(4.0, cells["B1"].Value);
		Assert.Equal(9.0, cells["B2"].Value);
		Assert.Equal(12.0, cells["B3"].Value);
		second.Cells["A1"].Value = 5;
		third.Cells["A1"].Value = 8;
		// No Calculate call is made; after the inputs change, B3 = 5 + 3 + 8 = 16.
		Assert.Equal(10.0, cells["B1"].Value);
		Assert.Equal(12.0, cells["B2"].Value);
		Assert.Equal(16.0, cells["B3"].Value);
	}

	[Fact]
	public void AFormulaUsesAnotherSheetsName()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet second = workbook.Worksheets.AddAfter(workbook.Worksheets[0]);
		IRange cells = workbook.Worksheets[0].Cells;
		second.Cells["A1"].Value = 3;
		second.Names.Add("Rate", "=Sheet2!$A$1");
		// A sheet-level name is reached through its sheet's prefix, and the formula keeps that
		// prefix.
		cells["B1"].Formula = "=Sheet2!Rate*2";
		Assert.Equal(6.0, cells["B1"].Value);
		Assert.Equal("=Sheet2!Rate*2", cells["B1"].Formula);
		second.Cells["A1"].Value = 5;
		Assert.Equal(10.0, cells["B1"].Value);
	}

	[Fact]
	public void AnErrorValueIsGivenPropagatedAndTested()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=1/0";
		cells["A2"].Formula = "=A1+1";
		cells["A3"].Formula = "=ISERROR(A1)";
		// Assigning the text "#N/A" stores the error value, not text.
		cells["A4"].Value = "#N/A";
		cells["A5"].Formula = "=SUM(B1:B2)";
		cells["B1"].Value = 1;
		cells["B2"].Formula = "=A4";
		Assert.Equal(ValueError.Div0, cells["A1"].Value);
		Assert.Equal("#DIV/0!", cells["A1"].Text);
		Assert.Equal(ValueError.Div0, cells["A2"].Value);
		Assert.Equal(true, cells["A3"].Value);
		Assert.Equal(ValueError.NA, cells["A4"].Value);
		Assert.Equal("#N/A", cells["A4"].Text);
		// The error in A4 reaches A5 through B2, so the sum returns it instead of a number.
		Assert.Equal(ValueError.NA, cells["A5"].Value);
	}

	[Fact]
	public void ASumOfANameGivesTheValuesOfItsThreeDAndUnionReferences()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet first = workbook.Worksheets[0];
		IWorksheet second = workbook.Worksheets.AddAfter(first);
		IRange cells = first.Cells;
		cells["A1"].Value = 2;
		cells["C1"].Value = 1;
		second.Cells["C1"].Value = 4;
		// Span adds C1 across both sheets (1 + 4 = 5, then 1 + 6 = 7); Pair unions A1 and C1 (2 +
		// 1 = 3, then 5 + 1 = 6).
		first.Names.Add("Span", "=Sheet1:Sheet2!$C$1");
		first.Names.Add("Pair", "=Sheet1!$A$1,Sheet1!$C$1");
		cells["E1"].Formula = "=SUM(Span)";
		cells["E2"].Formula = "=SUM(Pair)";
		Assert.Equal(5.0, cells["E1"].Value);
		Assert.Equal(3.0, cells["E2"].Value);
		second.Cells["C1"].Value = 6;
		cells["A1"].Value = 5;
		Assert.Equal(7.0, cells["E1"].Value);
		Assert.Equal(6.0, cells["E2"].Value);
		IRange other = workbook.WorkbookSet.Workbooks.Add().Worksheets[0].Cells;
		// Another workbook in the same set reaches the name through its book prefix; after the
		// change it gives 1 + 8 = 9.
		other["A1"].Formula = "=SUM([Book1]Sheet1!Span)";
		Assert.Equal(7.0, other["A1"].Value);
		second.Cells["C1"].Value = 8;
		Assert.Equal(9.0, other["A1"].Value);
	}

	[Fact]
	public void ACopiedSheetsFormulaNamesTheSheetOfItsSheetLevelName()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet first = workbook.Worksheets[0];
		IWorksheet second = workbook.Worksheets.AddAfter(first);
		second.Cells["A1"].Value = 4;
		second.Names.Add("Rate", "=Sheet2!$A$1");
		first.Cells["B1"].Value = 3;
		first.Names.Add("Mine", "=Sheet1!$B$1");
		first.Cells["A1"].Formula = "=Sheet2!Rate";
		first.Cells["A2"].Formula = "=Sheet1!Mine+1";
		IWorksheet copy = (IWorksheet)first.CopyAfter(second);
		// A reference to another sheet's name is kept, while a reference to the copied sheet's own
		// name is rewritten to name the copy.
		Assert.Equal("=Sheet2!Rate", copy.Cells["A1"].Formula);
		Assert.Equal("='Sheet1 (2)'!Mine+1", copy.Cells["A2"].Formula);
		IWorksheet other = (IWorksheet)first.CopyAfter(workbook.WorkbookSet.Workbooks.Add().Worksheets[0]);
		// Copied into another workbook, the copy keeps its own Mine, so A2 gives 3 + 1 = 4.
		Assert.Equal("='Sheet1 (2)'!Mine+1", other.Cells["A2"].Formula);
		Assert.Equal(4.0, other.Cells["A2"].Value);
	}

	[Fact]
	public void ASheetSavedAloneLinksTheOtherSheetsWorkbook()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet sheet = workbook.Worksheets[0];
		IWorksheet other = workbook.Worksheets.AddAfter(sheet);
		other.Name = "Other";
		other.Cells["A1"].Value = 21;
		sheet.Cells["A1"].Formula = "=Other!A1*2";
		foreach (FileFormat format in new[] { FileFormat.OpenXMLWorkbook, FileFormat.Excel8 })
		{
			// The file has no extension, so the format argument alone decides how it is written.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			try
			{
				sheet.SaveAs(path, format);
				IRange alone = Factory.GetWorkbook(path).Worksheets[0].Cells;
				// Saved alone, the sheet turns Other into an external link to Book1, and 21 * 2 =
				// 42 comes from the saved value. Contains is used because the quoted link text may
				// differ by format.
				Assert.Contains("[Book1]Other'!A1*2", alone["A1"].Formula);
				Assert.Equal(42.0, alone["A1"].Value);
				alone.Worksheet.SaveAs(path + "2", format);
				Assert.Equal(42.0, Factory.GetWorkbook(path + "2").Worksheets[0].Cells["A1"].Value);
				// Opened in the original set, the link resolves to the open Book1 and is shown
				// without quotes.
				IRange opened = workbook.WorkbookSet.Workbooks.Open(path).Worksheets[0].Cells;
				Assert.Equal("=[Book1]Other!A1*2", opened["A1"].Formula);
				Assert.Equal(42.0, opened["A1"].Value);
			}
			finally
			{
				File.Delete(path);
				File.Delete(path + "2");
			}
		}
	}
}
