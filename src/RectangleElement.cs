/// <summary>
/// A rectangular UI element whose position and size live in a single Bounds value. Every edge, size
/// and center property reads or writes that one value. Initialize resets it through the virtual
/// InitBounds, and Offset moves it along with the base element. CopyFrom takes another rectangle's
/// edges through the virtual four-argument SetBounds. The nested Factory creates instances and
/// paints a rectangle at given coordinates by reconfiguring the element it obtains.
/// </summary>
internal class RectangleElement : UIElement {
    private Bounds bounds;
    internal int Right {
        get {
            return bounds.Right;
        }
    }
    internal int Height {
        get {
            return bounds.Height;
        }
        set {
            bounds.Height = value;
        }
    }
    internal int Bottom {
        get {
            return bounds.Bottom;
        }
    }
    internal Bounds Bounds {
        get {
            return bounds;
        }
    }
    internal int CenterX {
        get {
            return bounds.CenterX;
        }
    }
    internal int CenterY {
        get {
            return bounds.CenterY;
        }
    }
    internal override UIElementType UIElementType {
        get {
            return UIElementType.Rectangle;
        }
    }
    internal int Width {
        get {
            return bounds.Width;
        }
        set {
            bounds.Width = value;
        }
    }
    internal int Left {
        get {
            return bounds.Left;
        }
        set {
            bounds.Left = value;
        }
    }
    internal int Top {
        get {
            return bounds.Top;
        }
        set {
            bounds.Top = value;
        }
    }
    internal bool Contains(int x, int y) {
        return bounds.Contains(x, y);
    }
    internal override void CopyFrom(UIElement source) {
        base.CopyFrom(source);
        RectangleElement other = source as RectangleElement;
        // Routed through the virtual four-argument overload, so a subclass that overrides
        // SetBounds handles copied edges the same way as a direct call.
        SetBounds(other.Left, other.Top, other.Width, other.Height);
    }
    internal override void Initialize() {
        base.Initialize();
        // Runs after base.Initialize, so the rectangle is reset last; subclasses override
        // InitBounds to start from something other than Bounds.Empty.
        InitBounds();
    }
    internal virtual void InitBounds() {
        bounds = Bounds.Empty;
    }
    internal override void Offset(int dx, int dy) {
        base.Offset(dx, dy);
        // The base element and the rectangle shift by the same dx and dy, keeping them aligned.
        bounds.Offset(dx, dy);
    }
    internal virtual void SetBounds(int left, int top, int width, int height) {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }
    internal void SetBounds(Bounds value) {
        bounds = value;
    }
    internal void SetBounds(BoundsF value) {
        // Bounds.From performs the conversion from the floating-point rectangle.
        bounds = Bounds.From(value);
    }
    public RectangleElement() {
    }
    internal class Factory : UIElement.Factory<RectangleElement> {
        internal override UIElement CreateUIElement() {
            return new RectangleElement();
        }
        internal void Paint(Renderer renderer, RenderState state, int left, int top, int width, int height) {
            RectangleElement element = GetElement();
            // The element from GetElement gets fresh bounds on every call, so coordinates from an
            // earlier Paint do not carry over.
            element.SetBounds(left, top, width, height);
            element.Paint(renderer, state, null);
        }
        public Factory() {
        }
    }
}
