// Stand-in for the concrete render context that SystemDrawingBaseChart creates. The library's own
// SystemDrawingRenderContext draws through System.Drawing (GDI+), which does not run on Linux under
// .NET 7 and later (System.Drawing.Common is Windows-only and libgdiplus is not supported). This
// class draws nothing: it records each drawing call (operation, bounds, pen/brush colour, and the
// figure a device drew into a path) in Drawn, so tests and callers can see what would have been
// drawn and where. It is a deferred context
// (IsCompact false): text is laid out by its device and handed over whole (Prepare), so a text is
// recorded with its shown string and box. Not part of the original code.
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class SystemDrawingRenderContext : RenderContext
{
	/// <summary>
	/// One recorded drawing call.
	/// </summary>
	internal struct DrawnItem
	{
		internal string Operation;
		internal IntRect Bounds;
		internal Color Color;
		internal object Tag;
		internal string Text;
	}

	internal sealed class RecordedPen : RenderPen
	{
		internal Color PenColor;
		internal float Width;
		internal override Color Color => PenColor;
		internal override float GetWidth() => Width;
		internal override bool EqualsReference(RenderPen src) => ReferenceEquals(this, src);
		internal override void Dispose() { }
	}

	internal sealed class RecordedBrush : RenderBrush
	{
		internal Color Color;
		internal override Color GetColor() => Color;
		internal override void Dispose() { }
	}

	/// <summary>
	/// A path that keeps the bounds of what was added to it (and the figure a device drew into it).
	/// </summary>
	internal sealed class RecordedPath : ShapeCanvas
	{
		internal IntRect Bounds;
		internal string Figure;
		private bool any;
		private void Add(IntRect rect)
		{
			Bounds = any ? IntRect.Union(Bounds, rect) : rect;
			any = true;
		}
		private void Add(PixelPoint[] points)
		{
			foreach (PixelPoint p in points) Add(new IntRect(p.GetX(), p.GetY(), 0, 0));
		}
		internal override void DrawRectangle(int x, int y, int width, int height, float radiusX, float radiusY) => Add(new IntRect(x, y, width, height));
		internal override void DrawPoints(PixelPoint[] points) => Add(points);
		internal override void DrawLine(PixelPoint start, PixelPoint end) => Add(new[] { start, end });
		internal override void DrawPolygon(PixelPoint[] points) => Add(points);
		internal override void DrawCurve(PixelPoint[] points, bool closed) => Add(points);
		internal override void AddRectangle(IntRect bounds) => Add(bounds);
		internal override void AddRectangle(FloatRect size) => Add(IntRect.FromRect(size));
		internal override void AddEllipse(IntRect bounds) => Add(bounds);
		internal override void AddEllipse(FloatRect size) => Add(IntRect.FromRect(size));
		internal override void AddArc(double startAngle, double sweepAngle, double radius) { }
		internal override void LineTo(double x, double y) => Add(new IntRect((int)x, (int)y, 0, 0));
		internal override void CloseFigure() { }
		internal override FloatRect GetSize() => new FloatRect(Bounds.GetX(), Bounds.GetY(), Bounds.GetWidth(), Bounds.GetHeight());
		internal override bool Contains(int x, int y) => Bounds.Contains(x, y);
		internal override bool OutlineContains(int x, int y, int width) => Bounds.Contains(x, y);
		internal override void Reset()
		{
			Bounds = IntRect.fvz;
			any = false;
		}
	}

	internal readonly List<DrawnItem> Drawn = new List<DrawnItem>();
	private object tag;
	private int offsetX;
	private int offsetY;
	private int saved;

	private void Record(string operation, IntRect bounds, Color color, string text = null)
	{
		bounds.Offset(offsetX, offsetY);
		Drawn.Add(new DrawnItem { Operation = operation, Bounds = bounds, Color = color, Tag = tag, Text = text });
	}

	private void Record(string operation, int x, int y, int width, int height, Color color) => Record(operation, new IntRect(x, y, width, height), color);

	private void Record(string operation, PixelPoint[] points, int start, int count, Color color)
	{
		RecordedPath path = new RecordedPath();
		PixelPoint[] part = new PixelPoint[count];
		System.Array.Copy(points, start, part, 0, count);
		path.DrawPoints(part);
		Record(operation, path.Bounds, color);
	}

	private static Color ColorOf(RenderPen pen) => pen is RecordedPen p ? p.PenColor : default(Color);

	private static Color ColorOf(RenderBrush brush) => brush is RecordedBrush b ? b.Color : default(Color);

	private static IntRect BoundsOf(ShapeCanvas path) => path is RecordedPath p ? p.Bounds : IntRect.fvz;

	private static string FigureOf(ShapeCanvas path) => path is RecordedPath p ? p.Figure : null;

	internal override void BeginRender(UIElement item) { }
	internal override void Prepare(UIElement item, RenderBrush brush, RenderPen pen)
	{
		if (item is TextElement text)
		{
			Record("Text", ((LayoutElement)text).GetPixelBox(), ColorOf(brush), text.Text());
		}
		else
		{
			Record("Item", item is LayoutElement box ? box.GetPixelBox() : IntRect.fvz, ColorOf(brush), item.GetType().Name);
		}
	}
	internal override RenderPassState GetGraphicsState(UIElement item) => default(RenderPassState);
	internal override int SaveState() => ++saved;
	internal override void RestoreState(int token, UIElement item) { }
	internal override void BeginItem(UIElement item) { }
	internal override void BeginGroup() { }
	internal override void EndGroup() { }
	internal override void BeginSeries(UIElement item) { }
	internal override void EndSeries(UIElement item) { }
	internal override void SetTag(object tag) => this.tag = tag;
	internal override bool IsCompact() => false;
	internal override void ApplyTextFormat(TextBlock format) => GetDevice().SetTextFormat(format);
	internal override double MeasureTextFormat(TextBlock format) => format.GetLineHeight(GetDevice());
	internal override RenderBrush CreatePathFill(IFillFormat fill, ShapeCanvas canvas, bool isOutline = false) => CreateFill(fill);
	internal override RenderBrush CreateOutlineFill(IFillFormat fill, ShapeGeometry outline, bool isOutline = false) => CreateFill(fill);
	internal override RenderBrush CreatePolygonFill(IFillFormat fill, PixelPoint[] points, bool closed, bool isOutline = false) => CreateFill(fill);
	internal override RenderBrush CreateRectangleFill(IFillFormat fill, IntRect bounds, bool flipHorizontal, bool flipVertical, bool rotateWithShape, bool isOutline = false) => CreateFill(fill);
	internal override RenderBrush CreateGradientBrush(ShapeFill.GradientPathKind kind, GradientBrushStop[] stops, GradientGeometry geometry, ShapeGeometry.Data options) => new RecordedBrush();
	internal override RenderBrush CreatePatternBrush(PresetHatchPattern pattern, Color foreColor, Color backColor) => new RecordedBrush { Color = foreColor };
	internal override RenderBrush CreateSolidBrush(Color color, bool isOutline = false) => new RecordedBrush { Color = AdjustColor(color, false) };
	internal override ShapeCanvas CreatePath() => new RecordedPath();
	internal override RenderPen CreatePen(Color color) => CreatePen(color, 1.0);
	internal override RenderPen CreatePen(Color color, double width) => new RecordedPen { PenColor = AdjustColor(color, true), Width = (float)width };
	/// <summary>
	/// Caps, joins and dashes are dropped here and the pen keeps only colour and width, where a
	/// GDI+ pen would draw with them.
	/// </summary>
	internal override RenderPen CreateStyledPen(Color color, double width, PenLineCap lineStart, LineJoinStyle lineEnd, LineDashStyle dashStyle) => CreatePen(color, width);
	internal override RenderPen CreateLinePen(ILineFormat line) => CreateLinePen(line, 1.0, default(PenLineCap), default(LineJoinStyle));
	internal override RenderPen CreateLinePen(ILineFormat line, double scale, PenLineCap lineStart, LineJoinStyle lineEnd) => line == null || !line.Visible ? null : CreatePen(line.ForeColor.RGB, line.Weight * scale);
	private RenderBrush CreateFill(IFillFormat fill) => fill == null || !fill.Visible ? null : CreateSolidBrush(fill.ForeColor.RGB);
	internal override void FillEllipse(RenderBrush brush, IntRect bounds) => Record("FillEllipse", bounds, ColorOf(brush));
	internal override void FillEllipse(RenderBrush brush, int x, int y, int width, int height) => Record("FillEllipse", x, y, width, height, ColorOf(brush));
	internal override void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, IntRect bounds) => Record("FillAndDrawEllipse", bounds, ColorOf(brush));
	internal override void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, int x, int y, int width, int height) => Record("FillAndDrawEllipse", x, y, width, height, ColorOf(brush));
	internal override void DrawEllipse(RenderPen pen, IntRect bounds) => Record("DrawEllipse", bounds, ColorOf(pen));
	internal override void DrawEllipse(RenderPen pen, int x, int y, int width, int height) => Record("DrawEllipse", x, y, width, height, ColorOf(pen));
	internal override void DrawLine(RenderPen pen, int x1, int y1, int x2, int y2) => Record("DrawLine", IntRect.FromLTRB(x1, y1, x2, y2), ColorOf(pen));
	internal override void DrawLine(RenderPen pen, IntBounds line) => Record("DrawLine", IntRect.FromLTRB(line.X, line.Y, line.Width, line.Height), ColorOf(pen));
	internal override void DrawPointRange(RenderPen pen, PixelPoint[] points, int start, int count) => Record("DrawLines", points, start, count, ColorOf(pen));
	internal override void FillPath(RenderBrush brush, ShapeCanvas path) => Record("FillPath", BoundsOf(path), ColorOf(brush), FigureOf(path));
	internal override void FillPathWithPen(RenderBrush brush, RenderPen pen, ShapeCanvas path) => Record("FillPath", BoundsOf(path), ColorOf(brush), FigureOf(path));
	internal override void DrawPath(RenderPen pen, ShapeCanvas path) => Record("DrawPath", BoundsOf(path), ColorOf(pen), FigureOf(path));
	internal override void FillPolygon(RenderBrush brush, PixelPoint[] points, int start, int count) => Record("FillPolygon", points, start, count, ColorOf(brush));
	internal override void FillAndDrawPolygon(RenderBrush brush, RenderPen pen, PixelPoint[] points, int start, int count) => Record("FillPolygon", points, start, count, ColorOf(brush));
	internal override void DrawPolygon(RenderPen pen, PixelPoint[] points, int start, int count) => Record("DrawPolygon", points, start, count, ColorOf(pen));
	internal override void FillArea(RenderBrush brush, IntRect bounds) => Record("FillArea", bounds, ColorOf(brush));
	internal override void FillBox(RenderBrush brush, int x, int y, int width, int height) => Record("FillBox", x, y, width, height, ColorOf(brush));
	internal override void FillShape(RenderBrush brush, RenderPen pen, IntRect bounds) => Record("FillShape", bounds, ColorOf(brush));
	internal override void FillShapeRect(RenderBrush brush, RenderPen pen, int x, int y, int width, int height) => Record("FillShapeRect", x, y, width, height, ColorOf(brush));
	internal override void DrawOutline(RenderPen pen, IntRect bounds) => Record("DrawOutline", bounds, ColorOf(pen));
	internal override void DrawBox(RenderPen pen, int x, int y, int width, int height) => Record("DrawBox", x, y, width, height, ColorOf(pen));
	/// <summary>
	/// IsVisible always answers true and the clip calls below do nothing here, so every call is
	/// recorded, including those a GDI+ clip would leave undrawn.
	/// </summary>
	internal override bool IsVisible(IntRect bounds) => true;
	internal override void ExcludeClip(IntRect bounds) { }
	internal override void ClipToRects(List<IntRect> rects) { }
	internal override void ResetClip() { }
	internal override void SetClip(IntRect bounds) { }
	internal override void SetOffset(double x, double y)
	{
		offsetX += (int)x;
		offsetY += (int)y;
	}
	internal override void CommitDrawing() { }
	internal override void DrawCache(GraphicsTransform cache) { }
}
