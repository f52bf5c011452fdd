/// <summary>
/// The line style of a cell border, by its file code (0 to 13), and the two codes past them that
/// drawing uses for the gridline of a side with no border (ranked by BorderLine.StyleRanks).
/// </summary>
internal enum BorderLineStyle : byte
{
	/// <summary>None.</summary>
	None = 0,
	/// <summary>Thin.</summary>
	Thin = 1,
	/// <summary>Medium.</summary>
	Medium = 2,
	/// <summary>Dashed.</summary>
	Dashed = 3,
	/// <summary>Dotted.</summary>
	Dotted = 4,
	/// <summary>Thick.</summary>
	Thick = 5,
	/// <summary>Double.</summary>
	Double = 6,
	/// <summary>Hair.</summary>
	Hair = 7,
	/// <summary>Medium dashed.</summary>
	MediumDashed = 8,
	/// <summary>Dash dot.</summary>
	DashDot = 9,
	/// <summary>Medium dash dot.</summary>
	MediumDashDot = 10,
	/// <summary>Dash dot dot.</summary>
	DashDotDot = 11,
	/// <summary>Medium dash dot dot.</summary>
	MediumDashDotDot = 12,
	/// <summary>Slanted dash dot.</summary>
	SlantedDashDot = 13,
	/// <summary>A gridline, drawn as thin as a hair line.</summary>
	Gridline = 14,
	/// <summary>A gridline that a fill hides: not drawn, one pixel where it meets a line.</summary>
	HiddenGridline = 15,
	/// <summary>The gridline of a side with no border.</summary>
	NoBorderGridline = 14,
	/// <summary>A side with no border whose gridline a fill hides.</summary>
	NoBorderHiddenGridline = 15
}
