/// <summary>
/// Chart renderer whose surface only measures; it passes false for both flags when it initializes
/// that surface.
/// </summary>
internal class MeasuringChartRenderer : ChartRendererBase
{
	internal MeasuringChartRenderer(SpreadsheetGear.Charts.IChart chart)
		: base(chart)
	{
	}

	internal override RenderSurface CreateSurface(RenderEnvironment environment)
	{
		MeasuringSurface surface = new MeasuringSurface();
		surface.Initialize(environment, false, false);
		return surface;
	}
}
