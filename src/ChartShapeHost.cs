using System;
using System.Threading.Tasks;
using SpreadsheetGear.Shapes;

/// <summary>
/// Hosts one shape in its own collection for off-screen rendering; most view callbacks are stubbed
/// to do nothing or return neutral values.
/// </summary>
internal class ChartShapeHost : IViewHost {
    private ShapeBase.ShapeCollection shapes;

    private IShape shape;

    private 헹 bounds;

    private RenderDevice viewContext;

    internal ChartShapeHost(IShape shape) {
        // AutoShapes are accepted only when their AutoShapeType passes the utility check; the
        // other listed types always pass, and any other type throws.
        bool supported = false;
        ShapeType type = shape.Type;
        switch (type) {
            case ShapeType.AutoShape:
                supported = ShapeUtilities.뽔(shape.AutoShapeType);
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
        shapes.쀉((RenderContext)null, false);
    }

    /// <summary>
    /// The view context and draw bounds are stored before layout, since the host callbacks read
    /// them during the render.
    /// </summary>
    internal void Render(RenderContext context, 헹 area, 헹 drawBounds) {
        SetViewContext(context.왦());
        bounds = drawBounds;
        shapes.뽔(area.쓼(), area.쑇(), area.쎒(), area.식());
        // Waits on the collection's render task, so the call returns only after the render has
        // finished.
        TaskHelpers.쀉(shapes.鈙(null, context));
    }

    private RenderDevice ViewContext() {
        return viewContext;
    }

    private void SetViewContext(RenderDevice value) {
        viewContext = value;
    }

    void IViewHost.쓼(ㇶ value) {
    }

    void IViewHost.쓼(ChangeFlags flags) {
    }

    void IViewHost.쓼(object value) {
    }

    void IViewHost.얱(object value) {
    }

    LockableShapeTool IViewHost.쓼(ShapeBase.ShapeCollection collection, IShape target) {
        return null;
    }

    LockableShapeTool IViewHost.얱(ShapeBase.ShapeCollection collection, IShape target) {
        return null;
    }

    헹 IViewHost.쓼(헹 rect, 뛝 kind) {
        return rect;
    }

    RenderDevice IViewHost.쓼() {
        return ViewContext();
    }

    void IViewHost.종() {
        SetViewContext((RenderDevice)null);
    }

    bool IViewHost.쓼(IShape target) {
        return false;
    }

    ShapeSelection2 IViewHost.얱() {
        return null;
    }

    ㇶ IViewHost.왦() {
        return ㇶ.종;
    }

    㩲 IViewHost.윛() {
        return null;
    }

    Task<ChangeFlags> IViewHost.쓼(LockedObject locked) {
        return TaskHelpers.뽔(ChangeFlags.식);
    }

    ChangeFlags IViewHost.쟐() {
        return ChangeFlags.식;
    }

    /// <summary>
    /// Places the hosted shape using the bounds from the last Render; before any render they are
    /// the default value.
    /// </summary>
    void IViewHost.쓼(bool value) {
        shapes.뽔(shape, bounds, bounds);
    }

    bool IViewHost.얱(IShape target) {
        return true;
    }
}
