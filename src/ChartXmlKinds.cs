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

/// <summary>
/// The child elements a series element holds for its chart group (ChartSeries2.GetXmlElements);
/// only the flagged children are read and written.
/// </summary>
[Flags]
internal enum SeriesElements
{
	None = 0,
	Bubble3D = 0x1,
	BubbleSize = 0x2,
	DataLabels = 0x4,
	DataPoints = 0x8,
	ErrorBars = 0x10,
	Explosion = 0x20,
	InvertIfNegative = 0x40,
	Marker = 0x80,
	PictureOptions = 0x100,
	Shape = 0x200,
	Smooth = 0x400,
	Trendlines = 0x800,
	XYValues = 0x1000
}

/// <summary>
/// The side an error bar draws on (the BIFF SerAuxErrBar record's type byte, from 1);
/// a series keeps its bars in slot (side - 1).
/// </summary>
internal enum ErrorBarSide
{
	XPlus = 1,
	XMinus = 2,
	YPlus = 3,
	YMinus = 4
}

/// <summary>
/// Which data of a series a source holds (the BIFF BRAI record's id byte): the series name, its
/// values, its categories or its bubble sizes.
/// </summary>
internal enum SeriesDataKind
{
	Name = 0,
	Values = 1,
	Categories = 2,
	BubbleSizes = 3
}

/// <summary>
/// What a chart group drops when it changes (ChartGroup.Invalidate): its cached flags, its
/// series' caches, or both.
/// </summary>
[Flags]
internal enum InvalidateScope
{
	None = 0,
	Flags = 0x1,
	Series = 0x2,
	All = Flags | Series
}

/// <summary>
/// Which formats of a series a chart format collection gathers (ChartFormat.ChartFormatCollection):
/// the series' own, its data labels', or its error bars' (both directions, X only, Y only). X and
/// Y error bars are 2 and 3, as ChartElementTarget casts them; the other values are free.
/// </summary>
internal enum SeriesFormatScope
{
	Series = 0,
	ErrorBars = 1,
	XErrorBars = 2,
	YErrorBars = 3,
	DataLabels = 4
}

/// <summary>
/// What a series format takes its defaults from (DataSeriesFormat.ISeriesHost.GetGroupType): none
/// first, then alphabetical, as ChartElementKind: 뽔 none, 쀉 error bar, 삾 fill (automatic fill colour), 셳 line
/// (automatic line colour, cycled markers), 숨 trendline, 식 wireframe.
/// </summary>
internal enum SeriesFormatKind
{
	None = 0,
	ErrorBar = 1,
	Fill = 2,
	Line = 3,
	Trendline = 4,
	Wireframe = 5
}

/// <summary>
/// Which lines a chart group's BIFF ChartLine record adds (its id field).
/// </summary>
internal enum ChartLineKind
{
	Drop = 0,
	HiLo = 1,
	Series = 2,
	Leader = 3
}

/// <summary>
/// The second plot of a bar-of-pie or pie-of-pie group (the BIFF BopPop record's type byte); None
/// for a plain group.
/// </summary>
internal enum OfPieKind
{
	None = 0,
	Pie = 1,
	Bar = 2
}

/// <summary>
/// The up bars or the down bars of a chart group's pair.
/// </summary>
internal enum UpDownBarKind
{
	Up,
	Down
}

/// <summary>
/// Which data labels of a chart group (ChartGroup.GetLabels): the series' defaults or the
/// group's own.
/// </summary>
internal enum DataLabelScope
{
	Series,
	Group
}

/// <summary>
/// One thing a data label can show (ChartGroup.IsLabelContentValid).
/// </summary>
internal enum LabelContent
{
	Value,
	CategoryName,
	SeriesName,
	Percentage,
	BubbleSize
}

/// <summary>
/// Which data element of a series a data source reads or writes (ChartSeries.ReadData): the
/// name (tx), the values (val, yVal, bubbleSize) or the categories (cat, xVal).
/// </summary>
internal enum SeriesElement
{
	Text,
	Values,
	Categories
}

/// <summary>
/// Flags of a chart text (BIFF Text record grbit; DataLabelFormat). Visible (auto color) and
/// SourceLinked are kept only in memory and are taken out before the record is written.
/// </summary>
[Flags]
internal enum DataLabelFlags
{
	Visible = 0x1,
	ShowLegendKey = 0x2,
	ShowValue = 0x4,
	SourceLinked = 0x8,
	Deleted = 0x10,
	Bold = 0x20,
	Overlay = 0x80,
	ShowCategoryAndPercentage = 0x800,
	ShowPercentage = 0x1000,
	ShowBubbleSize = 0x2000,
	ShowCategoryName = 0x4000
}

/// <summary>
/// Flags of the BIFF Tick record (axis tick labels): automatic text colour, automatic background
/// mode and automatic rotation.
/// </summary>
[Flags]
internal enum TickLabelFlags
{
	AutoColor = 0x1,
	AutoMode = 0x2,
	AutoRotation = 0x20
}
