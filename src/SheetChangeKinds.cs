/// <summary>
/// What changed in a worksheet, passed with the sheet's change notification (Worksheet.뽔(SheetChangeKind)).
/// The sheet's own setters pass bare values: 0 a refresh (selection enabled), 1 the name,
/// 2 the tab colour, 3 a display option (automatic calculation, right to left), 4 the visibility.
/// </summary>
internal enum SheetChangeKind
{
	/// <summary>The outline settings or the page breaks.</summary>
	OutlineOrPageBreaks = 5,
	/// <summary>The page setup.</summary>
	Page = 6,
	/// <summary>The outline's summary rows or columns (range outline setters).</summary>
	OutlineSummary = 7,
	/// <summary>Data was written into the sheet in bulk (copied from a data table).</summary>
	DataLoaded = 8,
}

/// <summary>
/// What changed in a range, passed with the range's change notification (Worksheet.OnRangeChanged)
/// and returned by the cell copy (CopyRange). The hidden names follow the build's order
/// (뽔 0, 쀉 1, 삾 2, ...), the readable names take free places of that order; the casts (RangeChangeKind)2 for an
/// interior change and (RangeChangeKind)10 for a removed autofilter agree with it.
/// </summary>
internal enum RangeChangeKind
{
	/// <summary>Nothing yet: the starting value of a copy's result.</summary>
	Default = 0,
	뽔 = Default,
	/// <summary>Values (restoring values).</summary>
	Values = 1,
	/// <summary>Formats (restoring formats, an interior change).</summary>
	삾 = 2,
	셳 = 3,
	Format = 4,
	식 = 5,
	쎒 = 6,
	FormatAndBorders = 7,
	Data = 8,
	/// <summary>Values and formats together, or the sheet's layout.</summary>
	Layout = 9,
	AutoFilter = 10,
	뤵 = 11,
	祲 = 12,
}
