using System.IO;
using SpreadsheetGear;
using Xunit;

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
}
