/// <summary>
/// What a chart render state is doing (ChartRenderState.BeginRender, BeginHitTest).
/// </summary>
internal enum RenderPhase
{
	None,
	Rendering,
	HitTesting
}

/// <summary>
/// How a chart hit test matches (ChartRenderState.BeginHitTest): by the point's position or by
/// the element kind.
/// </summary>
internal enum HitTestMode
{
	None,
	Point,
	Element
}

/// <summary>
/// Space the axes ask for around the plot area, in pixels; it only grows until reset to Empty.
/// </summary>
internal struct PlotMargins
{
	internal static readonly PlotMargins Empty;

	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;
}

/// <summary>
/// A phase of an axis scale's layout (AxisScaleBase.RunPhase): 쀉 loads the axis options,
/// 삾 lays out the tick labels, 뽔 places them.
/// </summary>
internal enum AxisScalePhase
{
	PlaceLabels,
	LoadOptions,
	LayoutLabels
}

/// <summary>
/// A step of fitting an axis scale to its labels (AdjustForLabels): 뽔 resets the ticks,
/// 쀉 adjusts rotation or step until the labels fit.
/// </summary>
internal enum AxisFitStep
{
	ResetTicks,
	AdjustToFit
}

/// <summary>
/// A step of laying out an axis title (AxisTitleLayout.Arrange): 쀉 measures it, 뽔 places it.
/// </summary>
internal enum AxisTitleLayoutStep
{
	Place,
	Measure
}

/// <summary>
/// A step of laying out the legend (LegendPanel.Update): 삾 resets its bounds and picks the
/// arrangement, 뽔 measures the entries, 쀉 arranges them.
/// </summary>
internal enum LegendLayoutStep
{
	Measure,
	Arrange,
	Size
}

/// <summary>
/// A layer chart groups are painted in (ChartFrame paints 삾, 숨, 셳, 쀉, 뽔 and 식 in that
/// order); a group's series go to the back layer 삾 or the front layer 쀉.
/// </summary>
internal enum ChartGroupLayer
{
	뽔,
	Front,
	Back,
	셳,
	숨,
	식
}

/// <summary>
/// The kind of scale an axis has (ChartAxis.AxisOptions.GetKind): 뽔 category, 쀉 value,
/// 삾 time-scale category.
/// </summary>
internal enum AxisScaleKind
{
	Category,
	Value,
	TimeCategory
}

/// <summary>
/// The layer a chart group's series draw in one pass (ChartGroupRenderer passes it to the series
/// elements): 뽔 data labels, 쀉 and 삾 the X and Y error bars, 셳 the series, 숨 their markers,
/// 식 the series lines and 쎒 the labels of those lines.
/// </summary>
internal enum SeriesDrawLayer
{
	DataLabels,
	XErrorBars,
	YErrorBars,
	Series,
	Markers,
	SeriesLines,
	SeriesLineLabels
}
