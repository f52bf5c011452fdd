internal partial class Worksheet
{
	/// <summary>
	/// A chart sheet's substream, after its BOF (the workbook's BIFF reader): the sheet's chart
	/// reads every record up to the substream's EOF, as readChartsheet reads the package part.
	/// </summary>
	internal void ReadBiffChartSheet(BiffRecordStream reader)
	{
		SetSheetKind(SpreadsheetGear.SheetType.Chart);
		reader.SetContext(this);
		GetChart().ReadBiff(reader);
	}
}
