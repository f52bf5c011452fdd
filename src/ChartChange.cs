using System;

/// <summary>
/// What part of a chart a change touched; passed with each change notice up to the worksheet and
/// workbook. Some members are named at their callers by number only (4 title, 7 data table,
/// 14 3-D view); the values of the chart group and series members are those the other build's
/// copies of ChartGroup and ChartSeries2 pass. 13 is a change to the whole chart, named
/// CategoryType, SeriesList and Colors by its callers.
/// </summary>
internal enum ChartChangeKind
{
	Axis = 0,
	AxisPosition = 1,
	AxisScale = 2,
	AxisTitle = 3,
	Format = 5,
	Elements = 6,
	Marker = 8,
	/// <summary>The legend (V0 names it; 11 is the one value no caller passes by number).</summary>
	Legend = 11,
	SeriesData = 12,
	CategoryType = 13,
	SeriesList = 13,
	Colors = 13,
	SeriesFormat = 15,
	ErrorBars = 16,
	Trendline = 17
}

/// <summary>
/// What a chart must redo after a change (readable copy: ModifyTypeInternal). 뽔 (appearance)
/// asks for nothing but the notice; 쀉 layout, 삾 chart type (drops the type info), 셳 series
/// (drops the series cache), 숨 render; 식 all of them.
/// </summary>
[Flags]
internal enum ModifyTypeInternal
{
	Appearance = 0,
	Layout = 1,
	ChartType = 2,
	Series = 4,
	Render = 8,
	All = 15
}

/// <summary>
/// The parts of a chart format: 쀉 the fill, 삾 the line (ChartFormat.InvalidateAutomatic).
/// </summary>
[Flags]
internal enum ChartFormatParts
{
	Fill = 1,
	Line = 2
}

/// <summary>
/// Line pattern of a chart format, as the binary line-format record stores it (ChartFormat.
/// WriteLineFormat): 뽔 solid, 쀉 dash, 삾 dot, 셳 dash-dot, 숨 dash-dot-dot, 식 none.
/// </summary>
internal enum ChartLinePattern
{
	Solid = 0,
	Dash = 1,
	Dot = 2,
	DashDot = 3,
	DashDotDot = 4,
	None = 5
}

/// <summary>
/// Line weight of a chart format, as the binary line-format record stores it (a signed value):
/// 뽔 hairline, 쀉 narrow, 삾 medium, 셳 wide.
/// </summary>
internal enum ChartLineWeight
{
	Hairline = -1,
	Narrow = 0,
	Medium = 1,
	Wide = 2
}

/// <summary>
/// Whether a chart format's fill shows: 뽔 none, 쀉 solid.
/// </summary>
internal enum ChartFillKind
{
	None = 0,
	Solid = 1
}

/// <summary>
/// Flags of a chart's 3-D view as the binary 3-D record stores them: 뽔 perspective, 쀉 clustered,
/// 삾 automatic scaling, 셳 not a pie chart.
/// </summary>
[Flags]
internal enum Chart3DFlags : ushort
{
	Perspective = 0x1,
	Clustered = 0x2,
	AutoScaling = 0x4,
	NotPie = 0x10
}

/// <summary>
/// Options of a chart's data table as the binary data-table record stores them: 쀉 horizontal
/// borders, 삾 vertical borders, 셳 outline, 숨 legend keys; 뽔 none, 식 all.
/// </summary>
[Flags]
internal enum DataTableFlags : ushort
{
	None = 0,
	HorizontalBorders = 0x1,
	VerticalBorders = 0x2,
	Outline = 0x4,
	LegendKeys = 0x8,
	All = 0xF
}

/// <summary>
/// Base shape of a 3-D bar as the binary bar-shape record stores it: 뽔 box, 쀉 cylinder.
/// </summary>
internal enum BarBaseShape : byte
{
	Box = 0,
	Cylinder = 1
}

/// <summary>
/// Taper of a 3-D bar as the binary bar-shape record stores it: 뽔 none, 쀉 to a point, 삾 to the
/// maximum.
/// </summary>
internal enum BarTaper : byte
{
	None = 0,
	ToPoint = 1,
	ToMaximum = 2
}

/// <summary>
/// The chart element a selection or a format target names (ChartElementTarget), in alphabetical
/// order of the elements: 뽔 none, 쀉 axis, 삾 axis title, 셳 chart area, 숨 chart title, 쑇 down
/// bars, 쓼 drop lines, 얱 and 왦 the two error bar kinds, 쟐 and 종 major and minor gridlines,
/// 줺 high-low lines, 쪤 legend, 쭙 legend entry, 쳃 plot area, 츭 radar axis labels, 컢 series,
/// 큌 trendline, 톶 up bars.
/// </summary>
internal enum ChartElementKind
{
	None = 0,
	Axis = 1,
	AxisTitle = 2,
	ChartArea = 3,
	ChartTitle = 4,
	DownBars = 7,
	DropLines = 8,
	XErrorBars = 9,
	YErrorBars = 10,
	MajorGridlines = 12,
	MinorGridlines = 13,
	HighLowLines = 14,
	Legend = 16,
	LegendEntry = 17,
	PlotArea = 19,
	RadarAxisLabels = 21,
	Series = 22,
	Trendline = 24,
	UpBars = 26
}

/// <summary>
/// The state of a chart point's value (ChartLayout, SortKey2). When two states meet the higher
/// value wins (SortKey2.GetEffectiveKind), so the default 쀉 loses to every other. 쀉 and 셳 plot
/// as zero when blanks are drawn as zero and not at all otherwise, 삾 is never plotted and 뽔 is
/// a value that is plotted.
/// </summary>
internal enum PointValueState
{
	Blank = 0,
	NonNumeric = 1,
	Excluded = 2,
	Plotted = 3
}

/// <summary>
/// A layout stage of the chart's axes (AxisLayout.OnProcessStage), run in the order ChartFrame
/// gives: 삾 measures the labels, 쀉 sets the tick band on its edge, 숨 and 식 fit the labels to
/// the scale (식 for log axes, 숨 for the others), 뽔 moves the tick band to the cross position,
/// 셳 places ticks and labels, 쎒 arranges the title.
/// </summary>
internal enum AxisStyleOptions
{
	MoveTickBandToCross,
	SetTickBand,
	MeasureLabels,
	PlaceTicksAndLabels,
	FitLabels,
	FitLogLabels,
	ArrangeTitle
}

/// <summary>
/// A draw layer of the chart's axes (AxisLayout.OnDraw): 뽔 the axis line and its ticks, 쀉 the
/// gridlines (minor under major), 삾 the labels and the title.
/// </summary>
internal enum LegendStyleOptions
{
	AxisLine,
	Gridlines,
	Labels
}

/// <summary>
/// What a chart text is linked to, as the binary object-link record stores it: 쀉 the chart title,
/// 삾 the value axis title, 셳 the category axis title, 숨 a series or data point label, 식 the
/// series axis title.
/// </summary>
internal enum TextLinkTarget
{
	ChartTitle = 1,
	ValueAxisTitle = 2,
	CategoryAxisTitle = 3,
	DataLabel = 4,
	SeriesAxisTitle = 7
}

/// <summary>
/// Which lines of a chart group a binary chart-line record formats: 뽔 drop lines, 쀉 high-low
/// lines, 삾 series lines, 셳 leader lines.
/// </summary>
internal enum ChartLineRecordKind
{
	DropLines = 0,
	HiLoLines = 1,
	SeriesLines = 2,
	LeaderLines = 3
}

/// <summary>
/// Which default text a binary default-text record introduces: 뽔 and 쀉 the chart group's data
/// label defaults, 삾 all text of the chart area.
/// </summary>
internal enum DefaultTextKind
{
	뽔 = 0,
	쀉 = 1,
	AllText = 2
}

/// <summary>
/// Which surface a 3-D wall format belongs to (WallFloorImpl): 뽔 the floor, 쀉 the back wall,
/// 삾 the side wall.
/// </summary>
internal enum WallKind
{
	Floor,
	BackWall,
	SideWall
}

/// <summary>
/// What a chart reset brings back (ChartImpl.뽔(options)): 뽔 the defaults (a legend, the value axis
/// line), 쀉 the default formats, 삾 hides only what is visible.
/// </summary>
[Flags]
internal enum ChartResetOptions
{
	Defaults = 0x1,
	DefaultFormats = 0x2,
	PlotHiddenCells = 0x4
}

/// <summary>
/// Flags of the BIFF ShtProps record: 쀉 manual series allocation, 삾 plot visible cells only,
/// 셳 do not size with the window, 숨 manual plot area, 식 always automatic plot area.
/// </summary>
[Flags]
internal enum ChartSheetPropertyFlags
{
	ManualSeriesAllocation = 0x1,
	PlotVisibleOnly = 0x2,
	NoSizeWithWindow = 0x4,
	ManualPlotArea = 0x8,
	AlwaysAutoPlotArea = 0x10
}

/// <summary>
/// A chart's refresh state (ChartImpl.refreshFlags): None; 쀉 and 삾 set by layout and render
/// changes (ChartImpl.MarkChanged), which let FireChanged refresh; Suspended set by
/// ChartImpl.Suspend(), which blocks refreshes and change marks until Resume() clears it.
/// </summary>
[Flags]
internal enum ChartRefreshFlags
{
	None = 0,
	쀉 = 0x1,
	삾 = 0x2,
	Suspended = 0x4
}

/// <summary>
/// Why a chart asks for a refresh (ChartImpl.뽔(reason)); 삾 checks the plot-area layout.
/// </summary>
internal enum ChartRefreshReason
{
	뽔,
	쀉,
	삾
}

/// <summary>
/// What kind of chart ChartImpl.쓼() reports: 셳 for a classic chart, 뽔 for a chartEx.
/// </summary>
internal enum ChartPartKind
{
	ChartEx = 0,
	Classic = 3
}

/// <summary>
/// How an axis set is used by its chart groups: 뽔 bubble, 쀉 100% stacked, 삾 radar, 셳 scatter,
/// 숨 the other category charts.
/// </summary>
internal enum AxisSetKind
{
	Bubble,
	Stacked100,
	Radar,
	Scatter,
	Other
}

/// <summary>
/// The side an axis is drawn on (c:axPos): 뽔 left, 쀉 top, 삾 right, 셳 bottom.
/// </summary>
internal enum AxisSide
{
	Left,
	Top,
	Right,
	Bottom
}

/// <summary>
/// How a series' data is read into its cache (ChartSeries.IChartHost.GetCacheOptions): blank cells
/// as zero, one extra value past the last (split charts), values for a logarithmic axis.
/// </summary>
[Flags]
internal enum CacheOptions
{
	None = 0,
	BlanksAsZero = 1,
	ExtraValue = 2,
	Logarithmic = 4
}

/// <summary>
/// How a series' categories are read: Auto takes numbers when the data holds any and text
/// otherwise, Value numbers only (scatter X values), Time dates.
/// </summary>
internal enum CategoryKind
{
	Auto,
	Value,
	Time
}

/// <summary>
/// The data label flags of a BIFF AttachedLabel record (fShowValue, fShowPercent,
/// fShowLabelAndPerc, fShowLabel, fShowBubbleSizes), kept by a series format until the series'
/// labels are made (ChartSeries2 ApplyPendingLabelFlags); 뽔 is none.
/// </summary>
[Flags]
internal enum AttachedLabelFlags : ushort
{
	None = 0,
	Value = 0x1,
	Percentage = 0x2,
	CategoryAndPercentage = 0x4,
	CategoryName = 0x10,
	BubbleSize = 0x20
}
