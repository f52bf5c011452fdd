using System.IO;
using SpreadsheetGear;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, so the static setting made through
/// Signed.Set does not change under another running test.
/// </summary>
[Collection("Factory")]
public class FactoryXlsTests
{
	[Fact]
	public void ANumberAndASharedStringAreReadFromAnXlsFile()
	{
		string path = BiffTestFile.Write("Data", 2.5, "Total");
		try
		{
			Signed.Set(true);
			IWorkbook workbook = Factory.GetWorkbook(path);
			IRange cells = workbook.Worksheets[0].Cells;
			Assert.Equal("Data", workbook.Worksheets[0].Name);
			Assert.Equal(2.5, cells["A1"].Value);
			Assert.Equal("Total", cells["A2"].Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ARuleFormulaComesBackAtItsCellsFromAnXlsFile()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		IWorksheet sheet = workbook.Worksheets[0];
		sheet.Cells["A2:A5"].FormatConditions.Add(FormatConditionType.Expression, FormatConditionOperator.None, "=$B2>12", null);
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IRange read = workbook.WorkbookSet.Workbooks.Open(path).Worksheets[0].Cells;
			// A2 is the top-left cell of the rule's range, so the relative $B2 reads back as
			// written; at A3 it would read $B3.
			Assert.Equal("=$B2>12", read["A2"].FormatConditions[0].Formula1);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ADataTableRoundTripsThroughAnXlsFile()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 2;
		cells["E1"].Formula = "=A1*10";
		cells["D2"].Value = 1;
		cells["D3"].Value = 2;
		// A1 is the column input: each value in D2:D3 is put into A1 and E1's =A1*10 worked out,
		// so E3 gets 2 * 10 = 20.
		cells["D1:E3"].Table(null, cells["A1"]);
		IRange read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(sheet.SaveToMemory(FileFormat.Excel8)).Worksheets[0].Cells;
		Assert.Equal("=TABLE(,A1)", read["E3"].Formula);
		Assert.Equal(20.0, read["E3"].Value);
	}
}
