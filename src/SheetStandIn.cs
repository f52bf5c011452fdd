/// <summary>
/// The sheet a worksheet stands in for when getSheetImpl's default case finds its hidden flag (GetHidden)
/// (V0 sg_쒕, V3 sg_潰 behind GetIsHidden; no build holds either body): like the module sheet ModuleSheetImpl,
/// it answers only the common sheet members, through the worksheet (SheetBase), so the sheet is
/// not handed out as an IWorksheet. Written from getSheetImpl, its one caller (guess: what the
/// flag marks, a macro or dialog sheet kept as a worksheet, is not known).
/// </summary>
internal sealed class SheetStandIn : SheetBase
{
	internal SheetStandIn(Worksheet owner) : base(owner)
	{
	}
}
