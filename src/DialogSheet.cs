/// <summary>
/// Dialog sheet exposing the sheet and printable interfaces; every member beyond its constructor
/// comes from the base class.
/// </summary>
internal class DialogSheet : 戅, SpreadsheetGear.IDialogSheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable
{
	internal DialogSheet(坪 workbook)
		: base(workbook, workbook)
	{
	}
}
