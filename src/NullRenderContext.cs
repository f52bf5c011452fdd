using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// A render context that draws nothing: every drawing call returns at once, and every pen, brush
/// and path getter returns null.
/// </summary>
class NullRenderContext : RenderContext
{
	public NullRenderContext()
	{
	}

	internal override void EndItem(RenderItem item)
	{
	}

	internal override void DrawItem(RenderItem item, 더 brush, 퉰 pen)
	{
	}

	internal override void FillOval(더 brush, RenderRect rect)
	{
	}

	internal override void FillOvalBox(더 brush, int x, int y, int width, int height)
	{
	}

	internal override void FillOvalShape(더 brush, 퉰 pen, RenderRect rect)
	{
	}

	internal override void FillOvalShapeRect(더 brush, 퉰 pen, int x, int y, int width, int height)
	{
	}

	internal override void DrawOval(퉰 pen, RenderRect rect)
	{
	}

	internal override void DrawOvalBox(퉰 pen, int x, int y, int width, int height)
	{
	}

	internal override 더 GetPathBrush(IFillFormat fillFormat, RenderPath path, bool forTextFill = false)
	{
		return null;
	}

	internal override 더 GetGeometryBrush(IFillFormat fillFormat, ShapeGeometry geometry, bool forTextFill = false)
	{
		return null;
	}

	internal override 더 GetPolygonBrush(IFillFormat fillFormat, RenderPoint[] points, bool closed, bool forTextFill = false)
	{
		return null;
	}

	internal override 더 GetRectBrush(IFillFormat fillFormat, RenderRect rect, bool isDiagonal, bool isFlip, bool isVertical, bool forTextFill = false)
	{
		return null;
	}

	internal override 더 GetGradientBrush(GradientShading.GradientPathKind pathKind, GradientStop[] stops, GradientOrigin origin, ShapeGeometry.RenderOptions options)
	{
		return null;
	}

	/// <summary>
	/// Text height is still computed from the layout at the current scale, so layout code that
	/// depends on it works even though nothing is drawn.
	/// </summary>
	internal override double GetTextHeight(TextLayout textLayout)
	{
		return textLayout.GetHeight(this.GetScale());
	}

	/// <summary>
	/// Skip tells callers not to render any item, which keeps them from using the null pens and
	/// brushes below.
	/// </summary>
	internal override ItemRenderMode GetItemRenderMode(RenderItem item)
	{
		return ItemRenderMode.Skip;
	}

	internal override 더 GetSpanBrush(GradientSpan span, Color color1, Color color2)
	{
		return null;
	}

	internal override RenderPath CreatePath()
	{
		return null;
	}

	internal override 퉰 GetPen(Color color)
	{
		return null;
	}

	internal override 퉰 GetPen(Color color, double width)
	{
		return null;
	}

	internal override 퉰 GetPen(Color color, double width, PenLineCap cap, PenLineJoin join, LineDashStyle dash)
	{
		return null;
	}

	internal override 퉰 GetPen(ILineFormat lineFormat)
	{
		return null;
	}

	internal override 퉰 GetPen(ILineFormat lineFormat, double defaultWidth, PenLineCap cap, PenLineJoin join)
	{
		return null;
	}

	internal override 더 GetBrush(Color color, bool forTextFill = false)
	{
		return null;
	}

	/// <summary>
	/// Quality level zero; setting the quality below has no effect, so this value never changes.
	/// </summary>
	internal override int GetRenderQuality()
	{
		return 0;
	}

	internal override void SetRenderQuality(int renderQuality, RenderItem item)
	{
	}

	internal override void IntersectClip(RenderRect rect)
	{
	}

	internal override void ClipToRects(List<RenderRect> rects)
	{
	}

	/// <summary>
	/// Reporting every rectangle as invisible lets callers skip work before they reach a drawing
	/// call.
	/// </summary>
	internal override bool IsVisible(RenderRect rect)
	{
		return false;
	}

	internal override void DrawLine(퉰 pen, int x1, int y1, int x2, int y2)
	{
	}

	internal override void DrawLine(퉰 pen, IntBounds line)
	{
	}

	internal override void DrawPointRange(퉰 pen, RenderPoint[] points, int startIndex, int count)
	{
	}

	internal override void ApplyTextFormat(TextLayout textLayout)
	{
	}

	internal override void FillPath(더 brush, RenderPath path)
	{
	}

	internal override void FillPathWithPen(더 brush, 퉰 pen, RenderPath path)
	{
	}

	internal override void DrawPath(퉰 pen, RenderPath path)
	{
	}

	internal override void FillPointRange(더 brush, RenderPoint[] points, int startIndex, int count)
	{
	}

	internal override void FillAndDrawPointRange(더 brush, 퉰 pen, RenderPoint[] points, int startIndex, int count)
	{
	}

	internal override void DrawPolygonRange(퉰 pen, RenderPoint[] points, int startIndex, int count)
	{
	}

	internal override void FillRect(더 brush, RenderRect rect)
	{
	}

	internal override void FillBox(더 brush, int x, int y, int width, int height)
	{
	}

	internal override void FillShape(더 brush, 퉰 pen, RenderRect rect)
	{
	}

	internal override void FillShapeRect(더 brush, 퉰 pen, int x, int y, int width, int height)
	{
	}

	internal override void DrawOutline(퉰 pen, RenderRect rect)
	{
	}

	internal override void DrawBox(퉰 pen, int x, int y, int width, int height)
	{
	}

	internal override void BeginItem(RenderItem item)
	{
	}

	internal override void BeginGroup()
	{
	}

	internal override void ResetClip()
	{
	}

	internal override void CommitDrawing()
	{
	}

	internal override void EndGroup()
	{
	}

	internal override void BeginSeries(RenderItem item)
	{
	}

	internal override void SetClip(RenderRect rect)
	{
	}

	internal override void EndSeries(RenderItem item)
	{
	}

	internal override void SetTag(object tag)
	{
	}

	internal override void DrawCache(RenderCache cache)
	{
	}

	internal override void SetOffset(double x, double y)
	{
	}
}
