/*
 * Handles shapes that paint nothing themselves, since 母 is empty. 潇 marks the shape as a rectangle
 * control when neither bwi() nor ovg() holds and ⶒ().oye accepts it. Such shapes are added to the
 * layer's items in 滮 and always miss the hit test here, while other shapes are tested against a
 * transformed rectangle outline.
 */
using SpreadsheetGear.Shapes;

internal class 颦 : 骼
{
    #region Constructor

    internal 颦(骼.ShapeCollection owner) : base(owner)
    {
    }

    #endregion Constructor

    #region Base overrides

    internal override 鍯.ShapeKind 榷()
    {
        if (isRectangle)
            return 鍯.ShapeKind.Control;
        return base.榷();
    }

    internal override bool 櫂(詥 renderer, int tolerance, int x, int y)
    {
        // Control shapes always miss here, whether the Control kind came from isRectangle or from
        // the base.
        if (榷() == 鍯.ShapeKind.Control)
            return false;

        헹 bounds = ouy();
        bounds.onv(tolerance, tolerance);
        bool hit = bounds.onu(x, y);
        if (hit)
        {
            謗 path = renderer.黨(AutoShapeType.Rectangle);
            try
            {
                renderer.ꌔ(path, ouy(), ovl(), ove(), ovq());
                // The point must first pass the widened bounds and then lie within twice the
                // tolerance of the rectangle path, for example 6 for a tolerance of 3; the path is
                // released in finally.
                hit = path.Ẓ(x, y, tolerance * 2);
            }
            finally
            {
                path.ᶇ();
            }
        }
        return hit;
    }

    internal override void 母(RenderContext context)
    {
    }

    internal override void 滮(RenderContext context, 騊 layer)
    {
        base.滮(context, layer);
        if (isRectangle)
            layer.Items().AddItem().AttachShape(context, this);
    }

    internal override void 潇()
    {
        base.潇();
        isRectangle = !bwi() && !ovg() && ⶒ().oye(ⴹ(), true);
    }

    #endregion Base overrides

    private bool isRectangle;
}
