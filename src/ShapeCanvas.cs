/// <summary>
/// Abstract geometry builder whose drawing and hit-testing are left to subclasses. Figures are
/// added through the Draw, Add, LineTo and CloseFigure members, and GetSize, Contains and
/// OutlineContains query the result. RenderDevice hands out canvases from its Create canvas
/// factories and wraps them through CreateOutline, while RenderContext creates them with CreatePath
/// and fills or strokes them through FillPath, FillPathWithPen and DrawPath.
/// </summary>
internal abstract class ShapeCanvas
{
    internal abstract void DrawRectangle(int x, int y, int width, int height, float radiusX, float radiusY);
    
    internal abstract void DrawPoints(PixelPoint[] points);
    
    internal abstract void DrawLine(PixelPoint start, PixelPoint end);
    
    internal abstract void DrawPolygon(PixelPoint[] points);
    
    internal abstract void DrawCurve(PixelPoint[] points, bool closed);
    
    internal abstract void AddRectangle(IntRect bounds);
    
    internal abstract void AddRectangle(FloatRect size);
    
    internal abstract void AddEllipse(IntRect bounds);
    
    internal abstract void AddEllipse(FloatRect size);
    
    internal abstract void AddArc(double startAngle, double sweepAngle, double radius);
    
    internal abstract void LineTo(double x, double y);
    
    internal abstract void CloseFigure();
    
    internal abstract FloatRect GetSize();
    
    internal abstract bool Contains(int x, int y);
    
    internal abstract bool OutlineContains(int x, int y, int width);
    
    internal abstract void Reset();
    
    protected ShapeCanvas()
    {
    }
}
