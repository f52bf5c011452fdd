internal partial class Worksheet :
	CellTable,
	SpreadsheetGear.IWorksheet,
	SpreadsheetGear.ISheet,
	SpreadsheetGear.IPrintable,
	SpreadsheetGear.IFactoryChild,
	SpreadsheetGear.Advanced.Cells.IValues,
	SpreadsheetGear.IWorksheetWindowInfos,
	ITabColorOwner,
	SpreadsheetGear.ITab,
	IBaseEquatable<Worksheet>,
	ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
}
