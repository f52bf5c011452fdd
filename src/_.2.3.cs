internal class 顶 : SheetBase, SpreadsheetGear.IModule, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild
{
	/// <summary>
	/// The module sheet adds nothing beyond the common sheet base.
	/// </summary>
	internal 顶(Worksheet owner) : base(owner)
	{
	}
}
