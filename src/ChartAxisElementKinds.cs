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
internal enum 簳
{
	뽔 = 0,
	쀉 = 0x1,
	삾 = 0x2,
	셳 = 0x4,
	숨 = 0x8,
	식 = 0x10,
	쎒 = 0x20,
	쑇 = 0x40,
	쓼 = 0x80,
	얱 = 0x100,
	왦 = 0x200,
	윛 = 0x400,
	종 = 0x800,
	줺 = 0x1000,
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
