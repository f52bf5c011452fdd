/*
 * Draws and hit-tests ordinary shapes such as auto shapes, lines, pictures, text boxes and
 * comments, choosing the path by ovn(). 欛 creates the picture holder for pictures, and 歴 builds
 * the text view lazily on an adjustments change. 汿 pushes new bounds to both of these, and 母
 * paints an outline path, a line with arrow heads, a cropped picture or the text view. The line
 * arrow helper and the comment arrow are cached in fields and are rebuilt or cleared each time
 * they are checked.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class 隐 : 骼
{
    #region Constructor

    internal 隐(骼.ShapeCollection owner) : base(owner)
    {
    }

    #endregion

    #region Base overrides

    internal override 鍯.ShapeKind 榷()
    {
        // comment is set only once UpdateTextBox has run, so a text box counts as opaque only
        // after its first adjustments change.
        if (comment != null)
            return 鍯.ShapeKind.Opaque;
        return base.榷();
    }

    internal override void 樐<T0>(誾 visitor, Action<T0> action)
    {
        if (picture != null)
        {
            // Only pictures have a border to visit; for every other shape nothing is visited.
            谢 border = picture.Border();
            if (border != null)
                border.cab<T0>(visitor, action);
        }
    }

    internal override void 橩()
    {
        if (picture != null)
        {
            // The border is released before the reference is dropped, and the text view is dropped
            // before the base teardown.
            picture.ReleaseBorder();
            picture = null;
        }

        comment = null;

        base.橩();
    }

    internal override bool 櫂(詥 renderer, int tolerance, int x, int y)
    {
        int textMargin = ovj();
        // Example: a tolerance of 3 with ovj() of 4 gives a margin of max(3, 2) = 3, while the
        // fallback margin below is max(4, 6) = 6.
        var margin = Math.Max(tolerance, textMargin/2);
        鄀 bounds = ouy();
        bounds.onv(margin, margin);

        bool hit = bounds.onu(x, y);
        // The cheap bounds test runs first, and the path is built only for points already inside
        // the widened bounds.
        if (hit)
        {
            // Text boxes and callouts use the unpadded auto shape path, scaled only when コ() is
            // true; other shapes use the unscaled shape path.
            using (軪 path = TextBoxOrCallout ? BuildAutoShapePath(renderer, コ(), false) : BuildShapePath(renderer, false))
            {
                // When ols() is true, the bounds result stands as the answer.
                if (!path.ols())
                {
                    // Some shapes, like a slanted down line, can have pretty large gaps in them.  Let's
                    // see if we can find a reasonable sized chunk for the hit test rectangle.
                    bool retry;
                    if (コ())
                    {
                        // When コ() holds, ḹ tests the point against the path itself, and only a
                        // miss falls through to the margin test.
                        hit = path.olt().ḹ(x, y);
                        retry = !hit;
                    }
                    else
                        retry = true;

                    if (retry)
                    {
                        // The fallback uses Ẓ with the larger of the text margin and twice the
                        // tolerance.
                        int rectMargin = Math.Max(textMargin, tolerance*2);
                        hit = path.olt().Ẓ(x, y, rectMargin);
                    }
                }
            }
        }
        return hit;
    }

    internal override void 欛(IShape shape)
    {
        base.欛(shape);

        // Only pictures get a holder, and its border comes from the shape's picture format through
        // ovk().鷝.
        if (ovn() == ShapeType.Picture)
        {
            var pictureFormat = shape.PictureFormat;
            picture = new 賔();
            picture.SetBorder(ovk().鷝(pictureFormat));
        }
    }

    internal override void 歴(RenderContext context, 鞛 flags)
    {
        base.歴(context, flags);

        // The text view is rebuilt only on an adjustments change, and only for comments and text
        // boxes.
        if ((flags & 鞛.AdjustmentsChanged) != 0)
        {
            switch (ovn())
            {
                case ShapeType.Comment:
                case ShapeType.TextBox:
                    UpdateTextBox(context);
                    break;
            }
        }
    }

    internal override void 母(RenderContext context)
    {
        // Text boxes and callouts fill a scaled padded path and then outline an unscaled padded
        // path; each path is disposed after use.
        if (TextBoxOrCallout)
        {
            context.颦();

            using (軪 fillPath = BuildAutoShapePath(context.ojn(), true, true))
                context.鐡(ovk(context, fillPath), fillPath.olt());
            using (軪 outlinePath = BuildAutoShapePath(context.ojn(), false, true))
                context.铓(ovk(context), outlinePath.olt());
        }
        else
        {
            using (軪 path = BuildShapePath(context.ojn(), true))
            {
                // When ols() is false, the built path is drawn with the shape's brush and pen;
                // otherwise the type switch below draws the picture or the text.
                if (!path.ols())
                {
                    context.颦();

                    翷 brush = ovk(context, path);
                    轃 pen = ovk(context);

                    ILineFormat lineFormat;
                    // A line with an arrow head draws a separate path sized by the arrow helper in
                    // place of the built path, and then draws the heads.
                    if (ovn() == ShapeType.Line && UpdateArrowHelper(out lineFormat))
                    {
                        謗 linePath = context.ojn().龚(ovn());
                        try
                        {
                            // The width is at least 1, so neither the helper's bounds nor the
                            // arrow pen is zero wide.
                            int lineWidth = Math.Max(ovj(), 1);
                            鄀 lineBounds = arrowHelper.nwl((double)lineWidth);
                            context.ojn().ꌔ(linePath, lineBounds, 0d, ove(), ovq());
                            context.鑺(brush, pen, linePath);

                            Color arrowColor = 韴.oxd(lineFormat, false);
                            翷 arrowBrush = context.邧(arrowColor, true);
                            // The heads use a flat, mitred, solid pen at the line's width and a
                            // brush of the same colour.
                            轃 arrowPen = context.辜(arrowColor, lineWidth, PenCapStyle.Flat, PenJoinStyle.Miter, LineDashStyle.Solid);
                            arrowHelper.nwl(context, arrowBrush, arrowPen);
                        }
                        finally
                        {
                            // The line path is released even if drawing throws, and the method
                            // returns without drawing the built path.
                            linePath.ᶇ();
                        }
                        return;
                    }

                    context.鑺(brush, pen, path.olt());
                    return;
                }

                switch (ovn())
                {
                    case ShapeType.Picture:
                        var pictureFormatImpl = ⴹ().PictureFormat as ᥛ.ShapeImpl.ShapePictureFormat;
                        詥 renderer = context.ojn();
                        // When vlp() holds, the crop values are scaled per axis and the picture's
                        // outer rect is pushed out by the crop, while its bounds keep the shape's
                        // size.
                        if (pictureFormatImpl.vlp())
                        {
                            double shapeWidth = ⴹ().Width;
                            double shapeHeight = ⴹ().Height;

                            double cropScaleY = pictureFormatImpl.vls(pictureFormatImpl.vlq());
                            double cropScaleX = pictureFormatImpl.vlt(pictureFormatImpl.vlr());

                            double cropLeft = pictureFormatImpl.CropLeft * cropScaleX;
                            double cropTop = pictureFormatImpl.CropTop * cropScaleY;
                            double cropRight = pictureFormatImpl.CropRight * cropScaleX;
                            double cropBottom = pictureFormatImpl.CropBottom * cropScaleY;

                            // Example with a scale of 1: a width of 100 with CropLeft 10 and
                            // CropRight 20 gives fullWidth 120, so bys gets x -10 and width 130
                            // after oiw conversion. SetBounds then uses 0, 0 and the converted
                            // shape size.
                            double fullWidth = shapeWidth + cropRight;
                            double fullHeight = shapeHeight + cropBottom;

                            picture.bys(-renderer.oiw(cropLeft), -renderer.cab(cropTop), renderer.oiw(fullWidth + cropLeft), renderer.cab(fullHeight + cropTop));
                            picture.SetBounds(0, 0, renderer.oiw(shapeWidth), renderer.cab(shapeHeight));
                        }
                        else
                        {
                            // Without cropping, the bounds are set to the shape size only when
                            // onw() on the current bounds is false.
                            picture.ClearBoundsFlag(false);
                            if (!picture.Bounds().onw())
                                picture.SetBounds(0, 0, renderer.oiw(ⴹ().Width), renderer.cab(ⴹ().Height));
                        }
                        picture.梬(context, ovd(context), ovk(context));
                        break;

                    case ShapeType.Comment:
                    case ShapeType.TextBox:
                        // A text box that has not yet had an adjustments change has no text view,
                        // so nothing is drawn here.
                        if (comment != null)
                            comment.淣(context, ovp(), ovd(context), ovk(context));
                        break;
                }
            }
        }
    }

    protected override void 氦(RenderContext context)
    {
        // Only comments draw their pointer arrow in this step.
        if (ovn() == ShapeType.Comment)
            DrawCommentArrow(context);
    }

    internal override void 汿(鄀 bounds)
    {
        base.汿(bounds);
        // Both views follow the new bounds: the picture gets ouz(), and the text view lays itself
        // out again against the current target.
        if (picture != null)
            picture.byt(ouz());
        if (comment != null)
            comment.UpdateLayout(Ⱞ().CurrentTarget());
    }

    internal override void 泘(鄀 bounds)
    {
        ILineFormat fmt;
        // For a line with arrow heads, the helper receives bounds by ref before the base call, so
        // the base works with whatever the helper leaves in it.
        if (ovn() == ShapeType.Line && UpdateArrowHelper(out fmt))
        {
            RenderContext context = Ⱞ().CurrentTarget();
            arrowHelper.nwl(context, ovk(context), ref bounds);
        }
        base.泘(bounds);
    }

    internal override 飿 洱()
    {
        return layer;
    }

    internal override void 涊(飿 value)
    {
        layer = value;
    }

    #endregion

    #region Helpers

    // Keeps the arrow helper in step with the line and tells whether the line has arrow heads.
    private bool UpdateArrowHelper(out ILineFormat fmt)
    {
        fmt = ⴹ().Line;
        if (fmt.BeginArrowheadStyle != ArrowheadStyle.None ||
            fmt.EndArrowheadStyle != ArrowheadStyle.None)
        {
            // The previous helper is passed back to the service, and the helper it returns is the
            // one kept from now on.
            arrowHelper = 羞.ArrowService.nwl(this, fmt, arrowHelper);
            return true;
        }

        // With no arrow heads, both the output and the cached helper are cleared, so callers take
        // the plain path.
        fmt = null;
        arrowHelper = null;
        return false;
    }

    private void DrawCommentArrow(RenderContext context)
    {
        if (羞.ArrowService.nwi(this))
        {
            // The text view's 渼 runs with Selected before the arrow is built and drawn.
            if (comment != null)
                comment.渼(context, 蘹.Selected);

            context.颦();
            // While rotating, the arrow is built with ova() and ovb() negated; otherwise both
            // offsets are zero.
            bool rotating = context.跟(this) == 芿.Rotating;
            commentArrow = 羞.ArrowService.nwl(this, commentArrow, rotating ? -ova() : 0, rotating ? -ovb() : 0);

            Color color = 韴.oxd(ⴹ().Line, true);
            翷 fillBrush = context.邧(color, true);
            轃 outlinePen = context.辜(color, 1d, PenCapStyle.Flat, PenJoinStyle.Miter, LineDashStyle.Solid);

            commentArrow.nvn(context, fillBrush, outlinePen);
            return;
        }

        // When nwi rejects the shape, the cached arrow is dropped so that a later call builds a
        // new one.
        commentArrow = null;
    }

    #endregion

    #region Private Methods

    private void UpdateTextBox(RenderContext context)
    {
        if (comment == null)
            comment = new CommentTextView(this);

        // 萣 runs on every update, before the text frame settings are applied again.
        comment.萣();

        ITextFrame textFrame = ovo();
        if (textFrame != null)
        {
            comment.osd(textFrame);
            comment.osd(textFrame.HorizontalAlignment);
            comment.osd(textFrame.VerticalAlignment);
            comment.ose(韴.oxd(textFrame.Orientation));
        }

        // osf is set only in text box mode, osb is always set, and wrapping is the inverse of 㒆().
        comment.osf(comment.bwg() == 蚒.TextBox);
        comment.osb(true);
        bool wrap = !comment.㒆();
        comment.osj(wrap);
        comment.ose(wrap);
        comment.UpdateLayout(context);
    }

    private bool TextBoxOrCallout
    {
        // This is true only when the numeric shape type is 0 and 韴.oxe accepts the auto shape
        // type.
        get { return (int)ovn() == 0 && 韴.oxe(ⴹ().AutoShapeType); }
    }

    private 軪 BuildAutoShapePath(詥 renderer, bool scale, bool padded)
    {
        // scale is passed to the renderer's 齁, padded picks ouz() over ouy(), and the path is then
        // transformed with ovl(), ove() and ovq().
        謗 path = renderer.齁(ⴹ().AutoShapeType, scale);
        鄀 rect = padded ? ouz() : ouy();
        renderer.ꌔ(path, rect, ovl(), ove(), ovq());
        return renderer.cab(path, true, true);
    }

    private 軪 BuildShapePath(詥 renderer, bool scale)
    {
        謗 path = null;
        謗 outlinePath = null;
        ShapeType shapeType = ovn();
        switch (shapeType)
        {
            case ShapeType.AutoShape:
                path = renderer.黨(ⴹ().AutoShapeType);
                AutoShapeType autoShapeType = ⴹ().AutoShapeType;
                // A right triangle gets its own outline path, built from the fill path's ojd().
                if (autoShapeType == AutoShapeType.RightTriangle)
                {
                    outlinePath = renderer.麏();
                    outlinePath.ᯊ(path.ojd());
                }
                else
                {
                    int typeNumber = (int)autoShapeType;
                    // Auto shape values 33 to 38 and 53 to 58 leave outlinePath null, so only a
                    // fill path is returned; any other value, such as 40, reuses the fill path as
                    // the outline.
                    if ((typeNumber < 33 || typeNumber > 38) && (typeNumber < 53 || typeNumber > 58))
                        outlinePath = path;
                }
                break;
            case ShapeType.Line:
                path = renderer.龚(shapeType);
                break;
        }

        // Shape types other than auto shapes and lines reach this point with both paths null, so
        // nothing is transformed.
        鄀 rect = scale ? ouz() : ouy();
        if (path != null)
            renderer.ꌔ(path, rect, ovl(), ove(), ovq());
        // The identity check stops a shared outline from being transformed a second time.
        if (outlinePath != null && !ReferenceEquals(outlinePath, path))
            renderer.ꌔ(outlinePath, rect, ovl(), ove(), ovq());

        return renderer.cab(path, outlinePath, true);
    }

    #endregion

    #region Private Data

    private 賔 picture;
    private CommentTextView comment;
    private 羞.ArrowService arrowHelper;
    private 羞.欋 commentArrow;
    private 飿 layer;

    #endregion

    private class CommentTextView : 딨.BufferedCellLayout
    {
        internal CommentTextView(隐 owner)
        {
            shape = owner;
            textView = new 鈋();
        }

        internal override 蚒 ComputeTextMode()
        {
            // Comment shapes get comment mode, and an owner of any other type gets text box mode.
            if (shape.ovn() == ShapeType.Comment)
                return 蚒.Comment;
            return 蚒.TextBox;
        }

        internal void UpdateLayout(RenderContext context)
        {
            // 楞 runs before any bounds are set. The text view gets the full ouz() rect, while this
            // layout is inset by half the line weight on each axis.
            楞();
            鄀 bounds = shape.ouz();
            textView.byt(bounds);

            double weight = shape.ⲇ().Properties.snp().wvz();
            // The halving is integer division: a weight that converts to 3 pixels gives an inset
            // of 1.
            int insetX = context.ojn().oiw(weight) / 2;
            int insetY = context.ojn().cab(weight) / 2;
            bounds.onv(-insetX, -insetY);
            byt(bounds);

            if (osv())
            {
                float width, height;
                // When both 㗪() and 㖑() hold, the two sides are swapped against the default
                // branch; with 㗪() alone, both sides become the smaller of byr() and
                // ((鈋)this).Ⱞ().
                if (㗪())
                {
                    if (㖑())
                    {
                        width = bounds.onp();
                        height = bounds.ons();
                    }
                    else
                    {
                        width = height = Math.Min(byr(), ((鈋)this).Ⱞ());
                    }
                }
                else
                {
                    width = bounds.ons();
                    height = bounds.onp();
                }
                orz(width);
                osa(height);
            }
        }

        internal override void 淣(RenderContext context, 뚌 view, 翷 brush, 轃 pen)
        {
            textView.梬(context, brush, pen);
            // The text view paints with the given brush and pen, and the base layout then paints
            // with a null brush and pen.
            base.淣(context, view, null, null);
        }

        internal override void 渼(RenderContext context, 蘹 state)
        {
            textView.渼(context, state);
            base.渼(context, state);
        }

        private readonly 隐 shape;
        private readonly 鈋 textView;
    }
}
