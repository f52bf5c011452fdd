using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryPackageTests
{
	[Fact]
	public void ASheetSavedAsAPackageOpensWithItsCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 2.5;
		sheet.Cells["A2"].Value = "Total";
		sheet.Cells["A3"].Formula = "=A1*2";
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IRange cells = Factory.GetWorkbook(path).Worksheets[0].Cells;
			Assert.Equal(2.5, cells["A1"].Value);
			Assert.Equal("Total", cells["A2"].Value);
			Assert.Equal("=A1*2", cells["A3"].Formula);
			Assert.Equal(5.0, cells["A3"].Value);
		}
		finally
		{
			File.Delete(path);
		}
	}
}
