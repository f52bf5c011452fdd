using System;
using SpreadsheetGear;

// The README's example: a workbook from the public Factory, numbers, text and a formula set and
// read back, each as its value and as the text the cell shows. The library runs only in a build
// that carries its vendor's signature (the check in the workbook set class); this build carries
// none, so the first worksheet refuses to be made and the example prints that refusal.
internal static class Program
{
	private static int Main()
	{
		try
		{
			IWorkbook workbook = Factory.GetWorkbook();
			IRange cells = workbook.Worksheets[0].Cells;
			cells["A1"].Value = 2.5;
			cells["A2"].Value = 4;
			cells["B1"].Value = "Total";
			cells["B2"].Formula = "=SUM(A1:A2)*2";
			Console.WriteLine(cells["B1"].Value + ": " + cells["B2"].Value + " (shown as " + cells["B2"].Text + ")");
			return 0;
		}
		catch (InvalidProgramException refusal)
		{
			Console.WriteLine("Refused: " + refusal.GetType().Name + ": " + refusal.Message);
			return 1;
		}
	}
}
