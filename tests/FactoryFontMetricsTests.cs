using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryFontMetricsTests
{
	[Fact]
	public void AutoFitFollowsTheTextLengthAndTheFontMetrics()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "abcd";
		cells["B1"].Value = "abcdabcdabcdabcd";
		cells["C1"].Value = "abcdabcdabcdabcd";
		cells["C1"].Font.Bold = true;
		cells["C1"].Font.Size = 20;
		cells["A1:C1"].Columns.AutoFit();
		double a = cells["A1"].ColumnWidth, b = cells["B1"].ColumnWidth, c = cells["C1"].ColumnWidth;
		Assert.True(a < b && b < c, $"widths {a} {b} {c}");
		// Calibri's widths: "abcd" is 3999 units of an em of 2048 (bold: 4066), so four times the
		// text is about four times as wide, and 20pt bold about 1.85 times 11pt.
		Assert.InRange(b / a, 3.6, 4.1);
		Assert.InRange(c / b, 1.75, 1.95);

		double standard = cells["A5"].RowHeight;
		cells["A3"].Value = "x";
		cells["A4"].Value = "x";
		cells["A4"].Font.Bold = true;
		cells["A4"].Font.Size = 20;
		cells["A3:A4"].Rows.AutoFit();
		double small = cells["A3"].RowHeight, large = cells["A4"].RowHeight;
		// A row holds at least the font's line spacing (Calibri: 2500 units of an em of 2048).
		Assert.InRange(small, 11 * 2500 / 2048.0, 16);
		Assert.InRange(large, 20 * 2500 / 2048.0, 28);
		Assert.Equal(standard, cells["A5"].RowHeight);
	}
}
