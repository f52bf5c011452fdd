using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// Abstract drawing target bound to one RenderDevice, holding its zoom, resolution and colour mode.
/// After Dispose the device is null, so GetWorkbookSet and IsCompact would throw.
/// </summary>
internal abstract class RenderContext : IDisposable
{
    private RenderDevice device;
    
    private int zoom;
    
    private double dpiX;
    
    private double dpiY;
    
    private int lineScale;
    
    private bool adjustColors;
    
    private bool monochrome;
    
    private 벅 state;
    
    private 벅 savedState;
    
    internal abstract void BeginRender(UIElement item);
    
    internal abstract void Prepare(UIElement item, 더 brush, RenderPen pen);
    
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
    
    internal abstract 더 CreatePathFill(IFillFormat fill, ShapeCanvas canvas, bool isOutline = false);
    
    internal abstract 더 CreateOutlineFill(IFillFormat fill, ShapeGeometry outline, bool isOutline = false);
    
    internal abstract 더 CreatePolygonFill(IFillFormat fill, PixelPoint[] points, bool closed, bool isOutline = false);
    
    internal abstract 더 CreateRectangleFill(IFillFormat fill, 헹 bounds, bool flipHorizontal, bool flipVertical, bool rotateWithShape, bool isOutline = false);
    
    internal abstract 더 CreateGradientBrush(ShapeFill.GradientPathKind kind, GradientBrushStop[] stops, GradientGeometry geometry, ShapeGeometry.Data options);
    
    internal abstract 더 CreatePatternBrush(PresetHatchPattern pattern, Color foreColor, Color backColor);
    
    internal abstract 더 CreateSolidBrush(Color color, bool isOutline = false);
    
    internal abstract ShapeCanvas CreatePath();
    
    internal abstract RenderPen CreatePen(Color color);
    
    internal abstract RenderPen CreatePen(Color color, double width);
    
    internal abstract RenderPen CreateStyledPen(Color color, double width, PenLineCap lineStart, LineJoinStyle lineEnd, LineDashStyle dashStyle);
    
    internal abstract RenderPen CreateLinePen(ILineFormat line);
    
    internal abstract RenderPen CreateLinePen(ILineFormat line, double scale, PenLineCap lineStart, LineJoinStyle lineEnd);
    
    internal abstract void FillEllipse(더 brush, 헹 bounds);
    
    internal abstract void FillEllipse(더 brush, int x, int y, int width, int height);
    
    internal abstract void FillAndDrawEllipse(더 brush, RenderPen pen, 헹 bounds);
    
    internal abstract void FillAndDrawEllipse(더 brush, RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawEllipse(RenderPen pen, 헹 bounds);
    
    internal abstract void DrawEllipse(RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawLine(RenderPen pen, int x1, int y1, int x2, int y2);
    
    internal abstract void DrawLine(RenderPen pen, IntBounds line);
    
    internal abstract void DrawPointRange(RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void FillPath(더 brush, ShapeCanvas path);
    
    internal abstract void FillPathWithPen(더 brush, RenderPen pen, ShapeCanvas path);
    
    internal abstract void DrawPath(RenderPen pen, ShapeCanvas path);
    
    internal abstract void FillPolygon(더 brush, PixelPoint[] points, int start, int count);
    
    internal abstract void FillAndDrawPolygon(더 brush, RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void DrawPolygon(RenderPen pen, PixelPoint[] points, int start, int count);
    
    internal abstract void FillArea(더 brush, 헹 bounds);
    
    internal abstract void FillBox(더 brush, int x, int y, int width, int height);
    
    internal abstract void FillShape(더 brush, RenderPen pen, 헹 bounds);
    
    internal abstract void FillShapeRect(더 brush, RenderPen pen, int x, int y, int width, int height);
    
    internal abstract void DrawOutline(RenderPen pen, 헹 bounds);
    
    internal abstract void DrawBox(RenderPen pen, int x, int y, int width, int height);
    
    internal abstract bool IsVisible(헹 bounds);
    
    internal abstract void ExcludeClip(헹 bounds);
    
    internal abstract void ClipToRects(List<헹> rects);
    
    internal abstract void ResetClip();
    
    internal abstract void SetClip(헹 bounds);
    
    internal abstract void SetOffset(double x, double y);
    
    internal abstract void CommitDrawing();
    
    internal abstract void DrawCache(GraphicsTransform cache);
    
    public virtual void Dispose()
    {
        this.device = null;
    }
    
    internal RenderDevice GetDevice()
    {
        return this.device;
    }
    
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
    
    internal 벅 GetState()
    {
        return this.state;
    }
    
    internal 꼖 GetWorkbookSet()
    {
        return this.GetDevice().GetWorkbookSet();
    }
    
    /// <summary>
    /// Nothing changes unless colour adjustment is on. Empty or transparent colours always pass
    /// through. Monochrome maps background to white and foreground to black. Otherwise only the
    /// Window and WindowText system colours are replaced.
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
    /// A null pen draws nothing. Bounds grow by half the pen's 셽 value, rounded up, plus one. The
    /// result is drawn only when it has more than one point.
    /// </summary>
    internal virtual void DrawCurve(RenderPen pen, PixelPoint[] points, int start, int count, float tension, 헹 bounds)
    {
        if (pen != null)
        {
            叡<PixelPoint> curve;
            curve = default(叡<PixelPoint>);
            curve.쎒();
            int inflate = (int)Math.Ceiling(pen.GetWidth() * 50f / 100f) + 1;
            bounds.쀉(inflate, inflate);
            CurveBuilder.AddCurve(ref curve, points, start, count + 1, tension, false, bounds);
            if (curve.얱() > 1)
            {
                this.DrawPointRange(pen, curve.쓼(), 0, curve.얱());
            }
        }
    }
    
    /// <summary>
    /// Bounds grow by one, and each far bar starts at edge + 1 - thickness. Example: right 99 with
    /// thickness 2 covers 98..99. The horizontal bars span the full width, so corners get both
    /// brushes.
    /// </summary>
    internal void DrawFrame(헹 bounds, 더 verticalBrush, 더 horizontalBrush)
    {
        bounds.쀉(1, 1);
        int thickness = ChartUtil.GetScaledGap(this);
        int left = bounds.쓼();
        int top = bounds.쑇();
        int right = bounds.셳();
        int bottom = bounds.쀉();
        int width = bounds.쎒();
        int height = bounds.식();
        this.FillBox(verticalBrush, left, top, thickness, height);
        this.FillBox(verticalBrush, right + 1 - thickness, top, thickness, height);
        this.FillBox(horizontalBrush, left, top, width + 1, thickness);
        this.FillBox(horizontalBrush, left, bottom + 1 - thickness, width + 1, thickness);
    }
    
    internal void OutlineRectangle(헹 bounds, RenderPen pen)
    {
        if (pen != null)
        {
            this.DrawOutline(pen, bounds);
        }
    }
    
    /// <summary>
    /// Unlisted kinds return null, and callers have to allow for that.
    /// </summary>
    internal virtual 더 GetBackgroundBrush(BackgroundKind kind)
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
    /// Only kinds 삾 and 왦 get a pen; every other kind returns null.
    /// </summary>
    internal virtual RenderPen GetBorderPen(뷯 kind)
    {
        if (kind == 뷯.삾 || kind == 뷯.왦)
        {
            return this.CreatePen(SystemColors.WindowText);
        }
        return null;
    }
    
    internal GraphicsTransform GetCache(double angle, 횮 bounds)
    {
        return this.GetDevice().GetCache(angle, bounds);
    }
    
    /// <summary>
    /// Zoom is copied once here, so later device zoom changes are not seen unless SetZoom is
    /// called. Resolution is set separately through SetResolution.
    /// </summary>
    internal virtual void Initialize(RenderDevice device, bool adjustColors, bool monochrome)
    {
        this.device = device;
        this.zoom = device.GetZoom();
        this.adjustColors = adjustColors;
        this.monochrome = monochrome;
    }
    
    /// <summary>
    /// lineScale is dpiX / 72, rounded, with a floor of 1. So 96 dpi gives 1, 300 gives 4 and 600
    /// gives 8.
    /// </summary>
    internal void SetResolution(double dpiX, double dpiY)
    {
        this.dpiX = dpiX;
        this.dpiY = dpiY;
        this.lineScale = Math.Max((int)Math.Round(this.dpiX * 0.013888888888888888), 1);
    }
    
    internal void FillPolygon(더 brush, FastList<PixelPoint> points)
    {
        this.FillPolygon(brush, points.GetItems(), 0, points.GetCount());
    }
    
    internal void FillAndDrawPolygon(더 brush, RenderPen pen, FastList<PixelPoint> points)
    {
        this.FillAndDrawPolygon(brush, pen, points.GetItems(), 0, points.GetCount());
    }
    
    internal void DrawPolygon(RenderPen pen, FastList<PixelPoint> points)
    {
        this.DrawPolygon(pen, points.GetItems(), 0, points.GetCount());
    }
    
    /// <summary>
    /// Issues one FillArea call per rectangle the grid cursor yields.
    /// </summary>
    internal void FillArea(더 brush, AreaGrid grid)
    {
        AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
        while (cursor.MoveNext())
        {
            GridRect area;
            cursor.GetCurrent(out area);
            this.FillArea(brush, new 헹(area.MinColumn, area.MinRow, area.MaxColumn - area.MinColumn + 1, area.MaxRow - area.MinRow + 1));
        }
    }
    
    /// <summary>
    /// Only one level is saved. A second PushState before PopState overwrites the saved state with
    /// Suspended.
    /// </summary>
    internal void PushState()
    {
        this.savedState = this.state;
        this.state = 벅.Suspended;
        this.OnStateChanged(this.state);
    }
    
    internal void PopState()
    {
        this.OnStateChanged(this.state = this.savedState);
    }
    
    protected virtual void OnStateChanged(벅 newState)
    {
    }
    
    protected RenderContext()
    {
    }
}
