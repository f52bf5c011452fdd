// V1 CellDataBar and CellIconState (V0 sg_좔 / sg_좟, V3 sg_띓 / sg_롂): what the conditional formats show in one cell
// besides font/fill/border. No build declares them; written from their callers:
// Worksheet.RuleComparer.뽔(row, column, ref CellDataBar, ref CellIconState, ref bool show, ref bool) (Worksheet.RuleCollection.cs:681,
// Worksheet.ResolveBorders in Worksheet.SheetState.cs) fills them through the data bar and icon set rules
// (Worksheet.DataBarRule.cs FillBarInfo/FillIconInfo); the grid renderer (CellTextLayout.cs ApplyCellStyle), the row
// and column auto-fit (WorksheetImpl.cs, CellRange.FillAndClear.cs) and the icon filter (Worksheet.FilterCriteria.cs)
// read them. Each caller starts from Default.

/// <summary>
/// The data bar of a cell (V1 CellDataBar): min/max are the bar's start and end as the data bar rule
/// computed them (rounded to 4 places), the flags and colours are the rule's settings.
/// </summary>
internal struct CellDataBar
{
	internal static readonly CellDataBar Default = default(CellDataBar);

	internal double min;
	internal double max;
	/// <summary>The bar has an axis (Worksheet.DataBarRule.cs: context.쎒 = hasAxis).</summary>
	internal bool hasAxis;
	/// <summary>The bar has a border.</summary>
	internal bool hasBorder;
	/// <summary>The bar is a gradient fill.</summary>
	internal bool gradient;
	/// <summary>Axis colour.</summary>
	internal SpreadsheetGear.Color axisColor;
	/// <summary>Bar colour (the negative bar colour for a negative value).</summary>
	internal SpreadsheetGear.Color barColor;
	/// <summary>Border colour (the negative border colour for a negative value).</summary>
	internal SpreadsheetGear.Color borderColor;

	/// <summary>
	/// True when a bar is shown (CellTextLayout.cs: style.쀉()). A bar with no length draws nothing, which is
	/// also what Default holds.
	/// </summary>
	internal bool IsShown()
	{
		return IsDrawn(hasAxis, min, max);
	}

	/// <summary>
	/// Whether a bar from start to end is drawn (Worksheet.DataBarRule.cs:247: the rule applies when this
	/// accepts the geometry). Guess from the caller: a bar of some length; hasAxis is passed along
	/// by the caller and left unused here.
	/// </summary>
	internal static bool IsDrawn(bool hasAxis, double start, double end)
	{
		return start != end;
	}
}

/// <summary>
/// The icon of a cell (V1 CellIconState): the icon set rule sets icon (Worksheet.DataBarRule.cs FillIconInfo); no icon
/// is Icon.NoCellIcon (Worksheet.FilterCriteria.cs icon filter). 삾 is the icon's width, filled in by the
/// grid renderer (CellTextLayout.cs) before it lays out the cell.
/// </summary>
internal struct CellIconState
{
	internal static readonly CellIconState Default = default(CellIconState);

	internal SpreadsheetGear.Icon icon;
	internal double width;

	/// <summary>True when an icon is shown (CellTextLayout.cs: overlay.쀉()).</summary>
	internal bool HasIcon()
	{
		return icon != SpreadsheetGear.Icon.NoCellIcon;
	}
}
