/// <summary>
/// The line style of a cell border, by its file code (0 to 13), and the two codes past them that
/// drawing uses for the gridline of a side with no border (ranked by BorderLine.StyleRanks).
/// </summary>
internal enum 幼 : byte
{
	/// <summary>None.</summary>
	뽔 = 0,
	/// <summary>Thin.</summary>
	쀉 = 1,
	/// <summary>Medium.</summary>
	삾 = 2,
	/// <summary>Dashed.</summary>
	셳 = 3,
	/// <summary>Dotted.</summary>
	숨 = 4,
	/// <summary>Thick.</summary>
	식 = 5,
	/// <summary>Double.</summary>
	쎒 = 6,
	/// <summary>Hair.</summary>
	쑇 = 7,
	/// <summary>Medium dashed.</summary>
	쓼 = 8,
	/// <summary>Dash dot.</summary>
	얱 = 9,
	/// <summary>Medium dash dot.</summary>
	왦 = 10,
	/// <summary>Dash dot dot.</summary>
	윛 = 11,
	/// <summary>Medium dash dot dot.</summary>
	쟐 = 12,
	/// <summary>Slanted dash dot.</summary>
	종 = 13,
	/// <summary>A gridline, drawn as thin as a hair line.</summary>
	줺 = 14,
	/// <summary>A gridline that a fill hides: not drawn, one pixel where it meets a line.</summary>
	짯 = 15,
	/// <summary>The gridline of a side with no border.</summary>
	熶 = 14,
	/// <summary>A side with no border whose gridline a fill hides.</summary>
	熷 = 15
}
