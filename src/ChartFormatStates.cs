/// <summary>
/// A chart element's fill default still to be applied (ChartFormat.EnsureFill): 뽔 none pending,
/// 쀉 the source's theme fill defaults, 삾 the source's colour defaults.
/// </summary>
internal enum PendingFillDefault
{
	None,
	ThemeDefaults,
	ColorDefaults
}

/// <summary>
/// A chart element's line default still to be applied (ChartFormat.EnsureLine), as PendingFillDefault for the
/// fill.
/// </summary>
internal enum PendingLineDefault
{
	None,
	ThemeDefaults,
	ColorDefaults
}

/// <summary>
/// An automatic marker's pending work (DataSeriesFormat.MarkerState): 뽔 nothing, 쀉 style and
/// size to derive again, 삾 an automatic marker made explicit.
/// </summary>
internal enum PendingMarkerWork
{
	None,
	DeriveAgain,
	MadeExplicit
}

/// <summary>The flags word of the BIFF SERFMT record: smoothed line, 3-D bubbles.</summary>
[System.Flags]
internal enum SeriesFormatFlags : ushort
{
	None = 0,
	Smoothed = 0x1,
	Bubbles3D = 0x2
}
