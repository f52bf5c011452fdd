using System;
using System.Data;
using System.IO;
using System.Linq;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using Xunit;

[Collection("Factory")]
public class FactoryTextTests
{
	[Fact]
	public void CsvIsSavedAndReadBack()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 2.5;
		cells["B1"].Value = "Café, \"net\"";
		cells["A2"].Value = -4;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
		File.WriteAllBytes(path, sheet.SaveToMemory(FileFormat.CSV));
		try
		{
			IRange read = Factory.GetWorkbook(path).Worksheets[0].Cells;
			Assert.Equal(2.5, read["A1"].Value);
			Assert.Equal("Café, \"net\"", read["B1"].Value);
			Assert.Equal(-4.0, read["A2"].Value);
			Assert.Null(read["B2"].Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AQuotedLastCsvFieldWithoutItsClosingQuoteIsStillRead()
	{
		Signed.NewWorkbook();
		IRange read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(System.Text.Encoding.ASCII.GetBytes("1,\"net")).Worksheets[0].Cells;
		Assert.Equal(1.0, read["A1"].Value);
		Assert.Equal("net", read["B1"].Value);
	}

	[Fact]
	public void ATimeWithTenthsOfASecondReadFromCsvShowsMinutesAndSeconds()
	{
		Signed.NewWorkbook();
		IRange read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(System.Text.Encoding.ASCII.GetBytes("23:59:59.5\r\n")).Worksheets[0].Cells;
		Assert.Equal("mm:ss.0", read["A1"].NumberFormat);
		Assert.Equal("59:59.5", read["A1"].Text);
	}

	[Fact]
	public void ACellValueRuleKeepsItsFormulaAndFormatsOnlyTheCellsThatMeetIt()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 0.5;
		sheet.Cells["A2"].Value = -0.5;
		IFormatCondition rule = sheet.Cells["A1:A2"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "0", null);
		rule.NumberFormat = "0.0%";
		DataTable table = sheet.Cells["A1:A2"].GetDataTable(GetDataFlags.FormattedText | GetDataFlags.NoColumnHeaders);
		Assert.Equal(new object[] { "50.0%", "-0.5" }, table.Rows.Cast<DataRow>().Select(row => row[0]));
		Assert.Equal("=0", rule.Formula1);
	}

	[Fact]
	public void TheSheetViewShowsACellUnderTheNumberFormatOfItsConditionalFormat()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 0.5;
		sheet.Cells["A2"].Value = -0.5;
		sheet.Cells["A1:A2"].FormatConditions.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, "0", null).NumberFormat = "0.0%";
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		GridView view = new GridView(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 300, 100);
		view.GetLayout().UpdateLayout(device);
		view.Paint(context);
		Assert.Equal(new[] { "50.0%", "-0.5" }, context.Drawn.Where(item => item.Operation == "Text").Select(item => item.Text));
	}

	[Fact]
	public void ASingleUnderlineIsKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = "x";
		sheet.Cells["A1"].Font.Underline = UnderlineStyle.Single;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
		try
		{
			Assert.Equal(UnderlineStyle.Single, Factory.GetWorkbook(path).Worksheets[0].Cells["A1"].Font.Underline);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AUniqueValuesRuleFollowsTheValuesOfItsCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 1.0;
		sheet.Cells["A2"].Value = 1.0;
		sheet.Cells["A3"].Value = 2.0;
		sheet.Cells["A1:A3"].FormatConditions.AddUniqueValues().NumberFormat = "\"U\"0";
		Assert.Equal(new object[] { "1", "1", "U2" }, sheet.Cells["A1:A3"].GetDataTable(GetDataFlags.FormattedText | GetDataFlags.NoColumnHeaders).Rows.Cast<DataRow>().Select(row => row[0]));
		sheet.Cells["A1"].Value = 2.0;
		Assert.Equal(new object[] { "2", "U1", "2" }, sheet.Cells["A1:A3"].GetDataTable(GetDataFlags.FormattedText | GetDataFlags.NoColumnHeaders).Rows.Cast<DataRow>().Select(row => row[0]));
	}

	[Fact]
	public void TextFunctionsSpreadOverAnArray()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1:B3"].Value = new object[,] { { "apple", 1 }, { "banana", 2 }, { "cherry", 3 } };
		string[] formulas = { "LEN(MID(A1:A3,2,3))", "LEN(MIDB(A1:A3,2,3))", "LEN(REPT(\"x\",B1:B3))", "LEN(SUBSTITUTE(A1:A3,\"a\",\"\"))",
			"--ISNUMBER(FIND(\"e\",A1:A3))", "--ISNUMBER(FINDB(\"e\",A1:A3))", "--ISNUMBER(SEARCH(\"AN\",A1:A3))", "--ISNUMBER(SEARCHB(\"AN\",A1:A3))",
			"--EXACT(A1:A3,\"banana\")", "LEN(REPLACE(A1:A3,1,1,\"XY\"))", "LEN(REPLACEB(A1:A3,1,1,\"XY\"))", "CODE(CHAR(B1:B3+64))",
			"LEN(FIXED(B1:B3*1000))", "LEN(DOLLAR(B1:B3))", "LEN(USDOLLAR(B1:B3))", "LEN(ROMAN(B1:B3))", "LEN(CONCATENATE(A1:A3,\"!\"))", "LEN(ADDRESS(B1:B3,1))" };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 4].Formula = "=SUMPRODUCT(" + formulas[i] + ")";
		}
		cells["F1"].FormulaArray = "=SUM(LEN(MID(A1:A3,2,3)))";
		Assert.Equal(new object[] { 9.0, 9.0, 6.0, 13.0, 2.0, 2.0, 1.0, 1.0, 1.0, 20.0, 20.0, 198.0, 24.0, 15.0, 15.0, 6.0, 20.0, 12.0, 9.0 },
			Enumerable.Range(0, formulas.Length).Select(i => cells[i, 4].Value).Append(cells["F1"].Value));
	}
}
