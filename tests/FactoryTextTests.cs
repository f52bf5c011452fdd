using System;
using System.IO;
using SpreadsheetGear;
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
}
