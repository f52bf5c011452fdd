/// <summary>
/// Module sheet with no members of its own; its constructor passes the owning worksheet to the
/// SheetBase constructor.
/// </summary>
internal class ModuleSheetImpl : SheetBase, SpreadsheetGear.IModule, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild
{
	internal ModuleSheetImpl(Worksheet owner) : base(owner)
	{
	}
}
