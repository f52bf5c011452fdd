using SpreadsheetGear.Shapes;

/// <summary>
/// The two-argument pen overload that the legend symbols call (LegendPanel: line 1.5, marker and
/// square outline 2). Its readable twin (ChartLayoutRenderer.cs:309/329/337) passes a round cap and
/// a miter join; PenLineCap/LineJoinStyle number caps and joins as GDI+ does (PenLineCap.Round = 2 = Round, Miter = 0, which
/// LineJoinStyle does not name yet).
/// </summary>
internal static class ChartRenderStatePens
{
	internal static RenderPen CreatePen(this ChartRenderState state, ILineFormat line, float width)
	{
		return state.CreatePen(line, width, PenLineCap.Round, (LineJoinStyle)0);
	}
}
