/*
 * A render context that draws nothing. Every drawing, clipping and grouping call returns at once,
 * and every brush, pen and path factory returns null. Visibility and graphics-state queries report
 * nothing to draw. Only text height is still computed, and it comes from the layout itself.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

class NullRenderContext : RenderContext
{
	/// <summary>
	/// The class holds no state, so one instance behaves the same across any number of render
	/// passes.
	/// </summary>
	public NullRenderContext()
	{
	}

	/// <summary>
	/// No per-item state is kept, so begin calls need no matching cleanup.
	/// </summary>
	internal override void BeginRender(UIElement item)
	{
	}

	internal override void Prepare(UIElement item, RenderBrush brush, RenderPen pen)
	{
	}

	internal override void FillEllipse(RenderBrush brush, IntRect rect)
	{
	}

	internal override void FillEllipse(RenderBrush brush, int x, int y, int width, int height)
	{
	}

	internal override void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, IntRect rect)
	{
	}

	internal override void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, int x, int y, int width, int height)
	{
	}

	internal override void DrawEllipse(RenderPen pen, IntRect rect)
	{
	}

	internal override void DrawEllipse(RenderPen pen, int x, int y, int width, int height)
	{
	}

	/// <summary>
	/// Callers receive null brushes. Every fill and draw method below ignores its arguments, so a
	/// null brush or pen passed back in is never used.
	/// </summary>
	internal override RenderBrush CreatePathFill(IFillFormat fillFormat, ShapeCanvas path, bool forTextFill = false)
	{
		return null;
	}

	internal override RenderBrush CreateOutlineFill(IFillFormat fillFormat, ShapeGeometry geometry, bool forTextFill = false)
	{
		return null;
	}

	internal override RenderBrush CreatePolygonFill(IFillFormat fillFormat, PixelPoint[] points, bool closed, bool forTextFill = false)
	{
		return null;
	}

	internal override RenderBrush CreateRectangleFill(IFillFormat fillFormat, IntRect rect, bool isDiagonal, bool isFlip, bool isVertical, bool forTextFill = false)
	{
		return null;
	}

	internal override RenderBrush CreateGradientBrush(ShapeFill.GradientPathKind pathKind, GradientBrushStop[] stops, GradientGeometry origin, ShapeGeometry.Data options)
	{
		return null;
	}

	/// <summary>
	/// Text height is still taken from the layout, so layout code that depends on it works even
	/// though nothing is drawn.
	/// </summary>
	internal override double MeasureTextFormat(TextBlock textLayout)
	{
		return textLayout.TextHeight();
	}

	internal override RenderPassState GetGraphicsState(UIElement item)
	{
		// Every item gets RenderPassState.Skip, whatever it is.
		return RenderPassState.Skip;
	}

	internal override RenderBrush CreatePatternBrush(PresetHatchPattern span, Color color1, Color color2)
	{
		return null;
	}

	/// <summary>
	/// Path creation also yields null, and FillPath and DrawPath accept and ignore it.
	/// </summary>
	internal override ShapeCanvas CreatePath()
	{
		return null;
	}

	internal override RenderPen CreatePen(Color color)
	{
		return null;
	}

	internal override RenderPen CreatePen(Color color, double width)
	{
		return null;
	}

	internal override RenderPen CreateStyledPen(Color color, double width, PenLineCap cap, LineJoinStyle join, LineDashStyle dash)
	{
		return null;
	}

	internal override RenderPen CreateLinePen(ILineFormat lineFormat)
	{
		return null;
	}

	internal override RenderPen CreateLinePen(ILineFormat lineFormat, double defaultWidth, PenLineCap cap, LineJoinStyle join)
	{
		return null;
	}

	internal override RenderBrush CreateSolidBrush(Color color, bool forTextFill = false)
	{
		return null;
	}

	/// <summary>
	/// SaveState returns 0 and RestoreState ignores its arguments, so no state stack is kept.
	/// </summary>
	internal override int SaveState()
	{
		return 0;
	}

	internal override void RestoreState(int renderQuality, UIElement item)
	{
	}

	/// <summary>
	/// Clip changes are not tracked.
	/// </summary>
	internal override void ExcludeClip(IntRect rect)
	{
	}

	internal override void ClipToRects(List<IntRect> rects)
	{
	}

	internal override bool IsVisible(IntRect rect)
	{
		// Every rectangle is reported as not visible, regardless of clipping.
		return false;
	}

	/// <summary>
	/// Line, polygon, path and shape drawing all return without touching their pens, brushes or
	/// point arrays, so null inputs and any startIndex or count are accepted.
	/// </summary>
	internal override void DrawLine(RenderPen pen, int x1, int y1, int x2, int y2)
	{
	}

	internal override void DrawLine(RenderPen pen, IntBounds line)
	{
	}

	internal override void DrawPointRange(RenderPen pen, PixelPoint[] points, int startIndex, int count)
	{
	}

	/// <summary>
	/// Text formatting is not applied, yet MeasureTextFormat still returns the layout's height.
	/// </summary>
	internal override void ApplyTextFormat(TextBlock textLayout)
	{
	}

	internal override void FillPath(RenderBrush brush, ShapeCanvas path)
	{
	}

	internal override void FillPathWithPen(RenderBrush brush, RenderPen pen, ShapeCanvas path)
	{
	}

	internal override void DrawPath(RenderPen pen, ShapeCanvas path)
	{
	}

	internal override void FillPolygon(RenderBrush brush, PixelPoint[] points, int startIndex, int count)
	{
	}

	internal override void FillAndDrawPolygon(RenderBrush brush, RenderPen pen, PixelPoint[] points, int startIndex, int count)
	{
	}

	internal override void DrawPolygon(RenderPen pen, PixelPoint[] points, int startIndex, int count)
	{
	}

	internal override void FillArea(RenderBrush brush, IntRect rect)
	{
	}

	internal override void FillBox(RenderBrush brush, int x, int y, int width, int height)
	{
	}

	internal override void FillShape(RenderBrush brush, RenderPen pen, IntRect rect)
	{
	}

	internal override void FillShapeRect(RenderBrush brush, RenderPen pen, int x, int y, int width, int height)
	{
	}

	internal override void DrawOutline(RenderPen pen, IntRect rect)
	{
	}

	internal override void DrawBox(RenderPen pen, int x, int y, int width, int height)
	{
	}

	/// <summary>
	/// Item, group and series brackets do nothing, so unbalanced Begin and End calls go unnoticed
	/// here.
	/// </summary>
	internal override void BeginItem(UIElement item)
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

	internal override void BeginSeries(UIElement item)
	{
	}

	internal override void SetClip(IntRect rect)
	{
	}

	internal override void EndSeries(UIElement item)
	{
	}

	/// <summary>
	/// Tags are discarded.
	/// </summary>
	internal override void SetTag(object tag)
	{
	}

	/// <summary>
	/// The cache argument is ignored.
	/// </summary>
	internal override void DrawCache(GraphicsTransform cache)
	{
	}

	/// <summary>
	/// Offsets are not stored.
	/// </summary>
	internal override void SetOffset(double x, double y)
	{
	}
}
