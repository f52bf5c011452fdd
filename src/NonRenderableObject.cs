/*
 * Base for shapes drawn as one opaque block. 欛 records whether 韴.oxk flags the shape, and after
 * that the hit test succeeds only inside the ouy() bounds of a shape that was not flagged.
 */
using SpreadsheetGear.Shapes;

internal abstract class 額 : 骼
{
    internal 額(骼.ShapeCollection owner) : base(owner)
    {
    }

    #region Protected Properties

    internal bool IsUnsupportedFlag()
    {
        return isUnsupported;
    }

    #endregion

    #region Overrides

    internal override 鍯.ShapeKind 榷()
    {
        return 鍯.ShapeKind.Opaque;
    }

    internal override bool 櫂(詥 renderer, int tolerance, int x, int y)
    {
        if (!isUnsupported)
            return ouy().onu(x, y);
        return false;
    }

    internal override void 欛(IShape shape)
    {
        base.欛(shape);

        isUnsupported = 韴.oxk(shape);
    }

    #endregion Overrides

    private bool isUnsupported;
}
