/// <summary>
/// Render surface for measuring only. Every drawing and layout hook does nothing, CreateLayout
/// returns LayoutResult.Empty and CreatePen returns null. Text measurement and shape transforms
/// still go through the surface's context.
/// </summary>
internal class MeasuringSurface : RenderSurface
{
	internal override void DrawLine(ResourceCache resources, StrokeStyle stroke, int x1, int y1, int x2, int y2)
	{
	}

	internal override float MeasureText(TextMeasurer measurer)
	{
		return measurer.Measure(this.Context());
	}

	internal override LayoutResult CreateLayout(VisualElement element)
	{
		return LayoutResult.Empty;
	}

	internal override StrokeStyle CreatePen(SpreadsheetGear.Color color, float width)
	{
		return null;
	}

	internal override Transform2D CreateShape(double angle, FloatRect bounds)
	{
		return this.Context().CreateTransform(angle, bounds);
	}

	internal override void FillRect(StrokeStyle brush, int x, int y, int width, int height)
	{
	}

	internal override void DrawGlyphs(ResourceCache resources, StrokeStyle stroke, GlyphPlacement[] glyphs, int start, int count)
	{
	}

	internal override void DrawPoint(ResourceCache resources, 헹 bounds)
	{
	}

	internal override void DrawRectangle(ResourceCache resources, StrokeStyle stroke, int x, int y, int width, int height)
	{
	}

	internal override void BeginLayout(VisualElement element)
	{
	}

	internal override void EndLayout(VisualElement element)
	{
	}

	internal override void DisposeLayout(VisualElement element)
	{
	}
}
