using System;

/// <summary>
/// The XML element an axis is written as (ChartAxis.ParseElementKind, GetElementName).
/// </summary>
internal enum AxisElementKind
{
	CatAx,
	DateAx,
	SerAx,
	ValAx
}

/// <summary>
/// The child elements an axis element may hold (ChartAxis.GetElementFlags); Write emits only the
/// children whose flag is set.
/// </summary>
[Flags]
internal enum AxisChildElements
{
	None = 0,
	Auto = 0x1,
	Crosses = 0x2,
	CrossBetween = 0x4,
	숨 = 0x8,
	LabelAlignment = 0x10,
	LabelOffset = 0x20,
	LogBase = 0x40,
	Units = 0x80,
	MinMax = 0x100,
	왦 = 0x200,
	윛 = 0x400,
	TickSkip = 0x800,
	TimeUnits = 0x1000,
	쟐 = 0x2000,
	짯 = 0x4000
}

/// <summary>
/// Which lines of an axis a line format belongs to; the value is the id the binary axis-line
/// record carries (ChartAxis.WriteLinesHeader).
/// </summary>
internal enum AxisLineKind
{
	/// <summary>The axis line.</summary>
	AxisLine = 0,
	/// <summary>Major gridlines.</summary>
	MajorGridlines = 1,
	/// <summary>Minor gridlines.</summary>
	MinorGridlines = 2,
	/// <summary>Walls and floor.</summary>
	WallsAndFloor = 3
}
