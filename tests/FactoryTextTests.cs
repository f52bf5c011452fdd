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
		啐 view = new 啐(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 300, 100);
		view.종().UpdateLayout(device);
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
}
