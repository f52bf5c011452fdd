using System;

/// <summary>
/// The XML element a chart group is written as inside the plot area (areaChart, area3DChart, ...).
/// </summary>
internal enum ChartXmlKind
{
	Area,
	Area3D,
	Bar,
	Bar3D,
	Bubble,
	Doughnut,
	Line,
	Line3D,
	OfPie,
	Pie,
	Pie3D,
	Radar,
	Scatter,
	Stock,
	Surface,
	Surface3D
}

/// <summary>
/// The child elements a chart group's XML element holds (ChartGroup.GetXmlParts); only the
/// parts whose flag is set are read and written.
/// </summary>
[Flags]
internal enum ChartXmlParts
{
	None = 0,
	AxisIds = 0x1,
	BandFormats = 0x2,
	BarDirection = 0x4,
	BarGrouping = 0x8,
	BubbleProps = 0x10,
	DataLabels = 0x20,
	DropLines = 0x40,
	FirstSliceAngle = 0x80,
	GapDepth = 0x100,
	GapWidth = 0x200,
	Grouping = 0x400,
	HiLowLines = 0x800,
	HoleSize = 0x1000,
	Marker = 0x2000,
	OfPie = 0x4000,
	Overlap = 0x8000,
	RadarStyle = 0x10000,
	ScatterStyle = 0x20000,
	SeriesLines = 0x40000,
	Shape = 0x80000,
	Smooth = 0x100000,
	UpDownBars = 0x200000,
	VaryColors = 0x400000,
	Wireframe = 0x800000
}

/// <summary>
/// The kind of chart group a series element is read or written for: it decides which series
/// children the element holds (ChartSeries2.GetXmlElements).
/// </summary>
internal enum SeriesXmlKind
{
	Area,
	Bar,
	Bubble,
	Line,
	Pie,
	Radar,
	Scatter,
	Surface
}
