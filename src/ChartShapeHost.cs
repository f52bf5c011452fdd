/*
 * Hosts a single IShape inside its own ShapeCollection by acting as that collection's IViewHost,
 * so the shape can be painted into a given rectangle of a RenderContext. Render stores the device
 * and the draw bounds, sizes the collection, and blocks until the asynchronous paint finishes. The
 * shape enters the collection through SetSuspended, using the bounds last stored by Render. Most
 * other host members are empty or return fixed answers: no tools, no selection, and every change
 * reported.
 */
using System;
using System.Threading.Tasks;
using SpreadsheetGear.Shapes;

internal class ChartShapeHost : IViewHost {
    private ShapeBase.ShapeCollection shapes;

    private IShape shape;

    private IntRect bounds;

    private RenderDevice viewContext;

    /// <summary>
    /// AutoShapes are accepted only when IsSupportedAutoShape allows them. Chart, Line, Picture and
    /// TextBox are always accepted, and any other type throws InvalidOperationException naming the
    /// type.
    /// </summary>
    internal ChartShapeHost(IShape shape) {
        bool supported = false;
        ShapeType type = shape.Type;
        switch (type) {
            case ShapeType.AutoShape:
                supported = ShapeUtilities.IsSupportedAutoShape(shape.AutoShapeType);
                break;
            case ShapeType.Chart:
            case ShapeType.Line:
            case ShapeType.Picture:
            case ShapeType.TextBox:
                supported = true;
                break;
        }
        if (!supported) {
            throw new InvalidOperationException("Unsupported shape type: " + shape.Type.ToString());
        }
        this.shape = shape;
        shapes = new ShapeBase.ShapeCollection(this);
    }

    internal void Release() {
        shapes.Clear((RenderContext)null, false);
    }

    internal void Render(RenderContext context, IntRect area, IntRect drawBounds) {
        // The device is stored first so GetMetrics can return it while the collection paints.
        SetViewContext(context.GetDevice());
        bounds = drawBounds;
        shapes.SetBounds(area.GetX(), area.GetY(), area.GetWidth(), area.GetHeight());
        // Waits on the paint task, so Render returns only after painting has completed.
        TaskHelpers.Wait(shapes.PaintAsync(null, context));
    }

    private RenderDevice ViewContext() {
        return viewContext;
    }

    private void SetViewContext(RenderDevice value) {
        viewContext = value;
    }

    void IViewHost.Invalidate(InvalidateFlags value) {
    }

    void IViewHost.Invalidate(ChangeFlags flags) {
    }

    void IViewHost.Attach(object value) {
    }

    void IViewHost.Detach(object value) {
    }

    LockableShapeTool IViewHost.CreateTool(ShapeBase.ShapeCollection collection, IShape target) {
        return null;
    }

    LockableShapeTool IViewHost.CreateLockedTool(ShapeBase.ShapeCollection collection, IShape target) {
        return null;
    }

    /// <summary>
    /// Returns the rectangle unchanged for every view area.
    /// </summary>
    IntRect IViewHost.Transform(IntRect rect, ShapeViewArea kind) {
        return rect;
    }

    RenderDevice IViewHost.GetMetrics() {
        return ViewContext();
    }

    void IViewHost.Refresh() {
        // Drops the stored device, so GetMetrics returns null until the next Render.
        SetViewContext((RenderDevice)null);
    }

    bool IViewHost.IsVisible(IShape target) {
        return false;
    }

    ShapeSelection2 IViewHost.GetSelection() {
        return null;
    }

    InvalidateFlags IViewHost.GetPendingInvalidation() {
        return InvalidateFlags.All;
    }

    IChartHost IViewHost.GetChartHost() {
        return null;
    }

    Task<ChangeFlags> IViewHost.ProcessAsync(LockedObject locked) {
        return TaskHelpers.FromResult(ChangeFlags.All);
    }

    ChangeFlags IViewHost.GetChanges() {
        return ChangeFlags.All;
    }

    void IViewHost.SetSuspended(bool value) {
        // The value is ignored. Each call adds the wrapped shape, using the stored bounds for both
        // rectangles.
        shapes.AddShape(shape, bounds, bounds);
    }

    bool IViewHost.IsSelected(IShape target) {
        return true;
    }
}
