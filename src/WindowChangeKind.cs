/// <summary>
/// What changed in a worksheet window, passed with the window's change notification (the
/// window info raises it through Worksheet.OnActiveCellChanged).
/// </summary>
internal enum WindowChangeKind
{
	/// <summary>A display option: formulas, headings, zeros, outline symbols or right to left.</summary>
	Display,
	/// <summary>The gridlines or their colour.</summary>
	Gridlines,
	/// <summary>The scroll row or column of the window or of a pane.</summary>
	Scroll,
	/// <summary>The split or the frozen panes.</summary>
	Split,
	/// <summary>The selected cells or shapes.</summary>
	Selection,
	Layout,
	Zoom,
	/// <summary>Normal or page break preview.</summary>
	View,
	ActivePane,
}
