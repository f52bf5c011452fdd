/*
 * Chart image host whose render contexts are new SystemDrawingRenderContext objects, initialized
 * with the layout manager and both flags false.
 */
using SpreadsheetGear.Charts;

class SystemDrawingBaseChart : ChartImageHost
{
	internal SystemDrawingBaseChart(IChart chart)
		: base(chart)
	{
	}

	internal override RenderContext CreateRenderContext(RenderDevice layoutManager)
	{
		SystemDrawingRenderContext renderContext = new SystemDrawingRenderContext();
		renderContext.Initialize(layoutManager, false, false);
		return renderContext;
	}
}
