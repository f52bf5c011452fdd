/*
 * Abstract drawing surface: subclasses supply the primitives (brushes, pens, fills, strokes,
 * clipping), and this base keeps shared settings and builds composite operations out of those
 * primitives. Initialize must run first, because it binds the RenderDevice that GetDevice,
 * IsCompact, GetWorkbookSet and GetCache read through, and it copies that device's zoom.
 * SetResolution separately sets the context's own DPI and line scale. DrawCurve, DrawFrame,
 * FillArea and the FastList overloads all reduce to calls on the abstract primitives. PushState
 * and PopState swap a single saved RenderState and report each change to OnStateChanged.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal abstract class RenderContext : IDisposable
{
    /// <summary>
    /// Set by Initialize and cleared by Dispose; GetDevice, IsCompact, GetWorkbookSet and GetCache
    /// all read through it.
    /// </summary>
    private RenderDevice device;
    
    /// <summary>
    /// Copied from the device in Initialize; SetZoom changes only this copy, never the device's own
    /// zoom.
    /// </summary>
    private int zoom;
    
    /// <summary>
    /// The context's own resolution, set by SetResolution and kept apart from the device's DPI
    /// fields.
    /// </summary>
    private double dpiX;
    
    private double dpiY;
    
    /// <summary>
    /// Whole-number pen scale derived from dpiX in SetResolution; it is at least 1 once
    /// SetResolution has run.
    /// </summary>
    private int lineScale;
    
    /// <summary>
    /// When false, AdjustColor returns every color unchanged.
    /// </summary>
    private bool adjustColors;
    
    private bool monochrome;
    
    private RenderState state;
    
    /// <summary>
    /// Holds one level only: a nested PushState overwrites it, and PopState restores whatever was
    /// saved most recently.
    /// </summary>
    private RenderState savedState;
    
    internal abstract void BeginRender(UIElement item);
    
    internal abstract void Prepare(UIElement item, RenderBrush brush, RenderPen pen);
    
    internal abstract RenderPassState GetGraphicsState(UIElement item);
    
    internal abstract int SaveState();
    
    internal abstract void RestoreState(int token, UIElement item);
    
    internal abstract void BeginItem(UIElement item);
    
    internal abstract void BeginGroup();
    
    internal abstract void EndGroup();
    
    internal abstract void BeginSeries(UIElement item);
    
    internal abstract void EndSeries(UIElement item);
    
    internal abstract void SetTag(object tag);
    
    internal abstract void ApplyTextFormat(TextBlock format);
    
    internal abstract double MeasureTextFormat(TextBlock format);
    
    internal abstract RenderBrush CreatePathFill(IFillFormat fill, ShapeCanvas canvas, bool isOutline = false);
    
    internal abstract RenderBrush CreateOutlineFill(IFillFormat fill, ShapeGeometry outline, bool isOutline = false);
    
    internal abstract RenderBrush CreatePolygonFill(IFillFormat fill, PixelPoint[] points, bool closed, bool isOutline = false);
    
    internal abstract RenderBrush CreateRectangleFill(IFillFormat fill, IntRect bounds, bool flipHorizontal, bool flipVertical, bool rotateWithShape, bool isOutline = false);
    
    internal abstract RenderBrush CreateGradientBrush(ShapeFill.GradientPathKind kind, GradientBrushStop[] stops, GradientGeometry geometry, ShapeGeometry.Data options);
    
    internal abstract RenderBrush CreatePatternBrush(PresetHatchPattern pattern, Color foreColor, Color backColor);
    
    internal abstract RenderBrush CreateSolidBrush(Color color, bool isOutline = false);
    
    internal abstract ShapeCanvas CreatePath();
    
    internal abstract RenderPen CreatePen(Color color);
    
    internal abstract RenderPen CreatePen(Color color, double width);
    
    internal abstract RenderPen CreateStyledPen(Color color, double width, PenLineCap lineStart, LineJoinStyle lineEnd, LineDashStyle dashStyle);
    
    internal abstract RenderPen CreateLinePen(ILineFormat line);
    
    internal abstract RenderPen CreateLinePen(ILineFormat line, double scale, PenLineCap lineStart, LineJoinStyle lineEnd);
    
    internal abstract void FillEllipse(RenderBrush brush, IntRect bounds);
    
    internal abstract void FillEllipse(RenderBrush brush, int x, int y, int width, int height);
    
    internal abstract void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, IntRect bounds);
    
    internal abstract void FillAndDrawEllipse(RenderBrush brush, RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawEllipse(RenderPen pen, IntRect bounds);
    
    internal abstract void DrawEllipse(RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawLine(RenderPen pen, int x1, int y1, int x2, int y2);
    
    internal abstract void DrawLine(RenderPen pen, IntBounds line);
    
    internal abstract void DrawPointRange(RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void FillPath(RenderBrush brush, ShapeCanvas path);
    
    internal abstract void FillPathWithPen(RenderBrush brush, RenderPen pen, ShapeCanvas path);
    
    internal abstract void DrawPath(RenderPen pen, ShapeCanvas path);
    
    internal abstract void FillPolygon(RenderBrush brush, PixelPoint[] points, int start, int count);
    
    internal abstract void FillAndDrawPolygon(RenderBrush brush, RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void DrawPolygon(RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void FillArea(RenderBrush brush, IntRect bounds);
    
    internal abstract void FillBox(RenderBrush brush, int x, int y, int width, int height);
    
    internal abstract void FillShape(RenderBrush brush, RenderPen pen, IntRect bounds);
    
    internal abstract void FillShapeRect(RenderBrush brush, RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawOutline(RenderPen pen, IntRect bounds);
    
    internal abstract void DrawBox(RenderPen pen, int x, int y, int width, int height);
    
    internal abstract bool IsVisible(IntRect bounds);
    
    internal abstract void ExcludeClip(IntRect bounds);
    
    internal abstract void ClipToRects(List<IntRect> rects);
    
    internal abstract void ResetClip();
    
    internal abstract void SetClip(IntRect bounds);
    
    internal abstract void SetOffset(double x, double y);
    
    internal abstract void CommitDrawing();
    
    internal abstract void DrawCache(GraphicsTransform cache);
    
    /// <summary>
    /// Only drops the device reference, after which GetDevice returns null.
    /// </summary>
    public virtual void Dispose()
    {
        this.device = null;
    }
    
    internal RenderDevice GetDevice()
    {
        return this.device;
    }
    
    /// <summary>
    /// Reads the flag fixed in the RenderDevice constructor, so a device must already be bound by
    /// Initialize.
    /// </summary>
    internal virtual bool IsCompact()
    {
        return this.GetDevice().IsCompact;
    }
    
    internal double GetDpiX()
    {
        return this.dpiX;
    }
    
    internal double GetDpiY()
    {
        return this.dpiY;
    }
    
    internal bool IsMonochrome()
    {
        return this.monochrome;
    }
    
    internal bool AdjustsColors()
    {
        return this.adjustColors;
    }
    
    internal int GetLineScale()
    {
        return this.lineScale;
    }
    
    internal int GetZoom()
    {
        return this.zoom;
    }
    
    internal void SetZoom(int zoom)
    {
        this.zoom = zoom;
    }
    
    internal RenderState GetState()
    {
        return this.state;
    }
    
    internal 꼖 GetWorkbookSet()
    {
        return this.GetDevice().GetWorkbookSet();
    }
    
    /// <summary>
    /// Has an effect only when adjustColors is set. Empty or transparent colors always pass
    /// through. In monochrome mode every other color becomes black for foreground and white for
    /// background. Otherwise only the system Window color becomes white and WindowText becomes
    /// black, and every other color is returned as given. Example: a red foreground in monochrome
    /// mode yields black.
    /// </summary>
    internal virtual Color AdjustColor(Color color, bool isForeground)
    {
        if (this.AdjustsColors())
        {
            if (color.IsEmptyOrTransparent)
            {
                return color;
            }
            if (this.IsMonochrome())
            {
                if (!isForeground)
                {
                    return Colors.White;
                }
                return Colors.Black;
            }
            else if (color.IsSystemColor)
            {
                Color.KnownColor knownColorValue = color.KnownColorValue;
                // Only Window and WindowText are mapped; any other known system color falls
                // through unchanged.
                if (knownColorValue != Color.KnownColor.Window)
                {
                    if (knownColorValue == Color.KnownColor.WindowText)
                    {
                        color = Colors.Black;
                    }
                }
                else
                {
                    color = Colors.White;
                }
            }
        }
        return color;
    }
    
    /// <summary>
    /// Does nothing for a null pen. The bounds are widened by about half the pen width before being
    /// passed to CurveBuilder, and the flattened point list is then drawn as a single point range.
    /// </summary>
    internal virtual void DrawCurve(RenderPen pen, PixelPoint[] points, int start, int count, float tension, IntRect bounds)
    {
        if (pen != null)
        {
            StructList<PixelPoint> curve;
            curve = default(StructList<PixelPoint>);
            curve.Initialize();
            // Half the pen width rounded up, plus one: a 3-pixel pen gives ceil(1.5) + 1 = 3.
            int inflate = (int)Math.Ceiling(pen.GetWidth() * 50f / 100f) + 1;
            bounds.Inflate(inflate, inflate);
            // count + 1 points starting at start are handed to AddCurve, so the points array must
            // hold that many from start.
            CurveBuilder.AddCurve(ref curve, points, start, count + 1, tension, false, bounds);
            // A single point or none cannot form a line, so nothing is drawn.
            if (curve.GetCount() > 1)
            {
                this.DrawPointRange(pen, curve.GetItems(), 0, curve.GetCount());
            }
        }
    }
    
    /// <summary>
    /// Paints a frame as four filled bars around bounds after growing it by one. Vertical bars use
    /// verticalBrush and horizontal bars use horizontalBrush, each ChartUtil.GetScaledGap(this)
    /// thick.
    /// </summary>
    internal void DrawFrame(IntRect bounds, RenderBrush verticalBrush, RenderBrush horizontalBrush)
    {
        bounds.Inflate(1, 1);
        int thickness = ChartUtil.GetScaledGap(this);
        int left = bounds.GetX();
        int top = bounds.GetY();
        int right = bounds.GetRight();
        int bottom = bounds.GetBottom();
        int width = bounds.GetWidth();
        int height = bounds.GetHeight();
        this.FillBox(verticalBrush, left, top, thickness, height);
        // Starting at right + 1 - thickness puts the bar's last column on right: with right 110
        // and thickness 2 it covers 109 and 110.
        this.FillBox(verticalBrush, right + 1 - thickness, top, thickness, height);
        // The horizontal bars are width + 1 wide and overlap the vertical bars at the corners.
        this.FillBox(horizontalBrush, left, top, width + 1, thickness);
        this.FillBox(horizontalBrush, left, bottom + 1 - thickness, width + 1, thickness);
    }
    
    /// <summary>
    /// A null pen means no outline, so DrawOutline is not reached.
    /// </summary>
    internal void OutlineRectangle(IntRect bounds, RenderPen pen)
    {
        if (pen != null)
        {
            this.DrawOutline(pen, bounds);
        }
    }
    
    /// <summary>
    /// The three listed kinds share the system window color, Gridlines uses ChartUtil's default
    /// gray, and every other kind returns null, which callers must allow for.
    /// </summary>
    internal virtual RenderBrush GetBackgroundBrush(BackgroundKind kind)
    {
        switch (kind)
        {
            case BackgroundKind.숨:
            case BackgroundKind.종:
            case BackgroundKind.쳃:
                return this.CreateSolidBrush(SystemColors.Window, false);
            case BackgroundKind.Gridlines:
                return this.CreateSolidBrush(ChartUtil.DefaultGrayColor, false);
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Only the two listed kinds get a WindowText pen; every other kind returns null.
    /// </summary>
    internal virtual RenderPen GetBorderPen(BorderPenKind kind)
    {
        if (kind == BorderPenKind.삾 || kind == BorderPenKind.왦)
        {
            return this.CreatePen(SystemColors.WindowText);
        }
        return null;
    }
    
    /// <summary>
    /// Delegates to the device's single shared transform, which is reset and then rotated about the
    /// centre of bounds.
    /// </summary>
    internal GraphicsTransform GetCache(double angle, FloatRect bounds)
    {
        return this.GetDevice().GetCache(angle, bounds);
    }
    
    /// <summary>
    /// Must run before any member that reads the device. It leaves dpiX, dpiY and lineScale alone,
    /// because SetResolution sets those.
    /// </summary>
    internal virtual void Initialize(RenderDevice device, bool adjustColors, bool monochrome)
    {
        this.device = device;
        this.zoom = device.GetZoom();
        this.adjustColors = adjustColors;
        this.monochrome = monochrome;
    }
    
    internal void SetResolution(double dpiX, double dpiY)
    {
        this.dpiX = dpiX;
        this.dpiY = dpiY;
        // 0.013888… is 1/72, so the scale is dpiX / 72 rounded: 96 dpi gives 1, 144 dpi gives 2,
        // 300 dpi gives 4, and anything that rounds below 1 is raised to 1.
        this.lineScale = Math.Max((int)Math.Round(this.dpiX * 0.013888888888888888), 1);
    }
    
    /// <summary>
    /// These convenience overloads pass the list's backing array with start 0 and the list's count,
    /// so only the used slots are drawn.
    /// </summary>
    internal void FillPolygon(RenderBrush brush, FastList<PixelPoint> points)
    {
        this.FillPolygon(brush, points.GetItems(), 0, points.GetCount());
    }
    
    internal void FillAndDrawPolygon(RenderBrush brush, RenderPen pen, FastList<PixelPoint> points)
    {
        this.FillAndDrawPolygon(brush, pen, points.GetItems(), 0, points.GetCount());
    }
    
    internal void DrawPolygon(RenderPen pen, FastList<PixelPoint> points)
    {
        this.DrawPolygon(pen, points.GetItems(), 0, points.GetCount());
    }
    
    internal void FillArea(RenderBrush brush, AreaGrid grid)
    {
        // Walks the grid's areas one at a time and fills each one separately.
        AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
        while (cursor.MoveNext())
        {
            GridRect area;
            cursor.GetCurrent(out area);
            // Grid bounds are inclusive, hence the + 1. Columns 2 to 4 on row 5 alone become
            // IntRect(2, 5, 3, 1), with columns as x and rows as y.
            this.FillArea(brush, new IntRect(area.MinColumn, area.MinRow, area.MaxColumn - area.MinColumn + 1, area.MaxRow - area.MinRow + 1));
        }
    }
    
    /// <summary>
    /// Saves the current state, switches to Suspended and notifies OnStateChanged of the new value.
    /// </summary>
    internal void PushState()
    {
        this.savedState = this.state;
        this.state = RenderState.Suspended;
        this.OnStateChanged(this.state);
    }
    
    internal void PopState()
    {
        // Restores the saved state and notifies OnStateChanged; savedState itself keeps its value.
        this.OnStateChanged(this.state = this.savedState);
    }
    
    /// <summary>
    /// Hook for subclasses; the base does nothing.
    /// </summary>
    protected virtual void OnStateChanged(RenderState newState)
    {
    }
    
    protected RenderContext()
    {
    }
}
