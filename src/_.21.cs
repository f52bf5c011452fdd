/*
 * Holds and draws fill, border, rectangle and text elements for a rendering pass. FillElement
 * stores one of three fill kinds (solid, two-color or gradient) together with a range, and turns
 * them into a brush only when it is drawn. Its nested FillRender list adds fills in one of two
 * ways. In unique mode each range is keyed once in a dictionary. Otherwise a new fill either
 * extends the last element (nuy) when the range continues it, or is added and then merged back
 * into the element before it (nuz). BorderElement and RectElement keep border and rectangle
 * geometry, and TextElement keeps text cells, runs, alignment, rotation and a set of flags that
 * its reset methods restore.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using 緼;

#region Dec_obfuscator > Internal > FillElement
internal partial class FillElement : 鈋
{
    internal Color SecondColor()
    {
        return num;
    }

    internal Color FirstColor()
    {
        return nul;
    }

    internal FillDirection Direction()
    {
        return nun;
    }

    /// <summary>
    /// nuk holds exactly one kind, so at most one of IsGradientFill, IsTwoColorFill and IsSolidFill
    /// is true at a time.
    /// </summary>
    internal bool IsGradientFill()
    {
        return nuk == abr.Gradient;
    }

    internal bool IsTwoColorFill()
    {
        return nuk == abr.TwoColor;
    }

    internal bool IsSolidFill()
    {
        return nuk == abr.Solid;
    }

    internal override 蚒 ElementKind()
    {
        return 蚒.Fill;
    }

    /// <summary>
    /// Extends this element in place instead of adding a new one. This happens when it is a solid
    /// fill of the same ARGB color, its byt and ⲇ equal the range's onq and onv, and its byq
    /// reaches at least range.ono. For example, with bys=2, byt=5, byq=4 and ⲇ=9, a range with
    /// onq=5, onv=9, ono=3 and ont=7 matches, and byr becomes 7-2=5.
    /// </summary>
    internal bool MatchesSolid(Color color, ref 鄀 range)
    {
        if (IsSolidFill() && byt() == range.onq() && ⲇ() == range.onv() && byq() >= range.ono() && nul.ToArgb() == color.ToArgb())
        {
            byr(range.ont() - bys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same range test and growth as MatchesSolid, but also needs the same direction and
    /// both colors equal by ARGB value, in the same order.
    /// </summary>
    internal bool MatchesTwoColor(FillDirection direction, Color firstColor, Color secondColor, ref 鄀 range)
    {
        if (IsTwoColorFill() && byt() == range.onq() && ⲇ() == range.onv() && byq() >= range.ono() && nun == direction && nul.ToArgb() == firstColor.ToArgb() && num.ToArgb() == secondColor.ToArgb())
        {
            byr(range.ont() - bys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// The gradient must be the very same object (reference equality), not an equal one, and must
    /// be linear at an angle of exactly 90. Any other gradient always gets a new element.
    /// </summary>
    internal bool MatchesGradient(憸.GradientFill gradient, ref 鄀 range)
    {
        if (IsGradientFill() && byt() == range.onq() && ⲇ() == range.onv() && byq() >= range.ono() && ReferenceEquals(nuo, gradient) && gradient.lcf() == Pattern.LinearGradient && gradient.lca() == 90d)
        {
            byr(range.ont() - bys());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Folds next into this element when both share bys and byq and this element's ⲇ reaches next's
    /// byt. For example, with this element's byt=5 and ⲇ=9, and next's byt=8 and ⲇ=12, bym becomes
    /// 12-5=7. The caller must then drop next itself.
    /// </summary>
    internal bool MergeSolid(Color color, FillElement next)
    {
        if (IsSolidFill() && bys() == next.bys() && byq() == next.byq() && ⲇ() >= next.byt() && nul.ToArgb() == color.ToArgb())
        {
            bym(next.ⲇ() - byt());
            return true;
        }
        return false;
    }

    internal bool MergeTwoColor(FillDirection direction, Color firstColor, Color secondColor, FillElement next)
    {
        if (IsTwoColorFill() && bys() == next.bys() && byq() == next.byq() && ⲇ() >= next.byt() && nun == direction && nul.ToArgb() == firstColor.ToArgb() && num.ToArgb() == secondColor.ToArgb())
        {
            bym(next.ⲇ() - byt());
            return true;
        }
        return false;
    }

    /// <summary>
    /// The base reset runs first, so the fields set afterwards are not overwritten. nuo is cleared
    /// so that no gradient from earlier use is left behind. The range's ono, onq, ons and onp
    /// become bys, byt, byr and bym.
    /// </summary>
    internal void SetSolid(Color color, ref 鄀 range)
    {
        base.萣();
        nuk = abr.Solid;
        nul = color;
        nuo = null;
        bys(range.ono());
        byt(range.onq());
        byr(range.ons());
        bym(range.onp());
    }

    internal void SetTwoColor(FillDirection direction, Color firstColor, Color secondColor, ref 鄀 range)
    {
        base.萣();
        nuk = abr.TwoColor;
        nun = direction;
        nul = firstColor;
        num = secondColor;
        nuo = null;
        bys(range.ono());
        byt(range.onq());
        byr(range.ons());
        bym(range.onp());
    }

    /// <summary>
    /// nul and num are left untouched here; CreateBrush reads only nuo for this kind.
    /// </summary>
    internal void SetGradient(憸.GradientFill gradient, ref 鄀 range)
    {
        base.萣();
        nuk = abr.Gradient;
        nuo = gradient;
        bys(range.ono());
        byt(range.onq());
        byr(range.ons());
        bym(range.onp());
    }

    /// <summary>
    /// Picks the element kind from the source pattern: Solid becomes a solid fill, and linear or
    /// rectangular gradients become gradient fills. Every other pattern becomes a two-color fill.
    /// </summary>
    internal void SetFill(FillSource source, ref 鄀 range)
    {
        Pattern pattern = source.bpu();
        if (pattern == Pattern.Solid)
        {
            SetSolid(source.bps(), ref range);
            return;
        }
        if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
        {
            SetGradient(source.bpt(), ref range);
            return;
        }
        Color foreground = source.bps();
        Color background = source.bpv();
        // 蛫.odf maps the pattern to a direction and may change either color through the ref
        // parameters. The background is then passed as the first color and the foreground as the
        // second.
        FillDirection direction = 蛫.odf(source.bpu(), ref foreground, ref background);
        SetTwoColor(direction, background, foreground, ref range);
    }

    /// <summary>
    /// Builds the brush at draw time from the stored kind. The default branch covers gradients, so
    /// nuo must be set whenever nuk is not Solid or TwoColor.
    /// </summary>
    internal 翷 CreateBrush(RenderContext context)
    {
        翷 brush;
        switch (nuk)
        {
            case abr.Solid:
                brush = context.邧(nul, false);
                break;
            case abr.TwoColor:
                brush = context.踸(nun, nul, num);
                break;
            default:
                // A gradient with no stops falls back to a solid WindowText brush, and one with a
                // single stop becomes a solid brush of that stop's color. Only two or more stops
                // build a real gradient.
                int stopCount = nuo.lbz();
                if (stopCount == 0)
                {
                    brush = context.邧(SystemColors.WindowText, false);
                }
                else if (stopCount == 1)
                {
                    brush = context.邧(nuo.lck(0), false);
                }
                else
                {
                    Pattern pattern = nuo.lcf();
                    // For rectangular gradients the colors are read from the end while the
                    // positions are read from the start. With three stops, stop 0 gets color 2 at
                    // position 0 and stop 2 gets color 0 at position 2.
                    bool reversed = pattern == Pattern.RectangularGradient;
                    訌[] stops = new 訌[stopCount];
                    for (int i = 0; i < stopCount; i++)
                    {
                        Color stopColor = nuo.lck(reversed ? stopCount - i - 1 : i);
                        double position = nuo.lci(i);
                        stops[i] = new 訌(stopColor, (float)position);
                    }
                    float angle = 0f;
                    // The bounds run slightly past the 0 to 1 relative square on every side.
                    avn bounds = new avn(-0.001f, -0.001f, 1.001f, 1.001f);
                    迵 scale = 迵.omx;
                    迵 center = 迵.omx;
                    観.abz options = 観.abz.Relative;
                    avw.awd mode;
                    if (pattern == Pattern.LinearGradient)
                    {
                        mode = avw.awd.Linear;
                        angle = (float)nuo.lca();
                    }
                    else
                    {
                        mode = avw.awd.Path;
                        // For path gradients, the rectangle from nuo sets scale and center;
                        // negative widths or heights are clamped to 0. For example, left 0.2 and
                        // right 0.8 give width 0.6 and a center x of 0.5.
                        double left = nuo.lce();
                        double right = nuo.lcb();
                        double top = nuo.lcd();
                        double bottom = nuo.lcc();
                        double width = Math.Max(0d, right - left);
                        double height = Math.Max(0d, bottom - top);
                        scale.omz((float)width);
                        scale.ona((float)height);
                        center.omz((float)(left + width / 2d));
                        center.ona((float)(top + height / 2d));
                        center.ona(-0.5f, -0.5f);
                        options |= 観.abz.Centered;
                    }
                    avw.awe wrap = avw.awe.None;
                    観 transform = new 観(bounds, wrap, angle, options);
                    transform.ogu(center);
                    transform.ogv(scale);
                    酙 area = new 酙(byp());
                    // Antialiasing is turned off only when the context reports the Print mode for
                    // this element.
                    bool antialias = context.跟(this) != 芿.Print;
                    軪.acd settings = new 軪.acd(area, true, antialias);
                    brush = context.购(mode, stops, transform, settings);
                }
                break;
        }
        return brush;
    }

    /// <summary>
    /// Fills pass a brush and no pen to the shared drawing routine.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.梬(context, CreateBrush(context), null);
    }

    internal partial class FillRender : 阷.UIList<FillElement>.SurfaceList.Render
    {
        /// <summary>
        /// nva maps each range to the element added for it in unique mode. nuy is the most recently
        /// added or extended element and nuz is the one added just before it; both are used only in
        /// non-unique mode.
        /// </summary>
        internal FillRender()
        {
            nva = new Dictionary<鄀, FillElement>();
        }

        /// <summary>
        /// In unique mode, only the first fill for a range is kept; later calls for a key already
        /// in nva do nothing.
        /// </summary>
        internal void AddSolid(Color color, ref 鄀 range, bool unique)
        {
            if (unique)
            {
                FillElement element = AddUnique(ref range);
                if (element != null)
                {
                    element.SetSolid(color, ref range);
                }
                return;
            }
            // If the last element can't grow to cover the range, a new element is added and the
            // previous last element becomes the merge candidate.
            if (nuy == null || !nuy.MatchesSolid(color, ref range))
            {
                nuz = nuy;
                nuy = Add();
                nuy.SetSolid(color, ref range);
            }
            // When the earlier element absorbs the latest one, the latest is dropped by shrinking
            // the count by one. This relies on nuy being the element most recently added to the
            // list.
            if (nuz != null && nuz.MergeSolid(color, nuy))
            {
                nuy = nuz;
                nuz = null;
                SetCount(Count - 1);
            }
        }

        internal void AddTwoColor(FillDirection direction, Color firstColor, Color secondColor, ref 鄀 range, bool unique)
        {
            if (unique)
            {
                FillElement element = AddUnique(ref range);
                if (element != null)
                {
                    element.SetTwoColor(direction, firstColor, secondColor, ref range);
                }
                return;
            }
            if (nuy == null || !nuy.MatchesTwoColor(direction, firstColor, secondColor, ref range))
            {
                nuz = nuy;
                nuy = Add();
                nuy.SetTwoColor(direction, firstColor, secondColor, ref range);
            }
            if (nuz != null && nuz.MergeTwoColor(direction, firstColor, secondColor, nuy))
            {
                nuy = nuz;
                nuz = null;
                SetCount(Count - 1);
            }
        }

        /// <summary>
        /// Unlike solid and two-color fills, gradients are never merged backwards; they are only
        /// extended through MatchesGradient.
        /// </summary>
        internal void AddGradient(憸.GradientFill gradient, ref 鄀 range, bool unique)
        {
            if (unique)
            {
                FillElement element = AddUnique(ref range);
                if (element != null)
                {
                    element.SetGradient(gradient, ref range);
                }
                return;
            }
            if (nuy == null || !nuy.MatchesGradient(gradient, ref range))
            {
                nuz = nuy;
                nuy = Add();
                nuy.SetGradient(gradient, ref range);
            }
        }

        internal override 阷 CreateUIElement()
        {
            return new FillElement();
        }

        /// <summary>
        /// Unique keys last for only one pass, so a range can be added again in the next pass.
        /// </summary>
        internal override void Finish(RenderContext g)
        {
            base.Finish(g);
            nva.Clear();
        }

        /// <summary>
        /// nuy and nuz are cleared together with the list, so no new fill can extend or merge into
        /// an element from a previous pass.
        /// </summary>
        internal override void Reset(int capacity)
        {
            base.Reset(capacity);
            nva.Clear();
            nuy = null;
            nuz = null;
        }

        /// <summary>
        /// Returns null for a range that is already keyed, so a duplicate fill is never added. nuy
        /// and nuz are cleared so that a later non-unique fill cannot grow or merge into a unique
        /// element.
        /// </summary>
        private FillElement AddUnique(ref 鄀 range)
        {
            if (nva.ContainsKey(range))
            {
                return null;
            }
            FillElement element = Add();
            nva.Add(range, element);
            nuy = null;
            nuz = null;
            return element;
        }
    }
}
#endregion

#region Dec_obfuscator > Internal > BorderElement
internal partial class BorderElement : 鈋
{
    internal bool HasBorder()
    {
        return Border() != null;
    }

    internal 谢 Border()
    {
        return okg;
    }

    internal void SetBorder(谢 border)
    {
        okg = border;
    }

    /// <summary>
    /// Stores the bounds and sets the flag that makes 梬 wrap its drawing in the 驣 and 飿 calls.
    /// </summary>
    internal void SetBounds(int first, int second, int third, int fourth)
    {
        okh = new 鄀(first, second, third, fourth);
        oki = true;
    }

    internal bool HasBounds()
    {
        return oki;
    }

    internal void ClearBoundsFlag(bool value)
    {
        oki = false;
    }

    internal 鄀 Bounds()
    {
        return okh;
    }

    /// <summary>
    /// The border is released once and then cleared, so a second call does nothing.
    /// </summary>
    internal void ReleaseBorder()
    {
        if (okg != null)
        {
            okg.oka();
            okg = null;
        }
    }

    internal override 蚒 ElementKind()
    {
        return 蚒.Border;
    }

    /// <summary>
    /// When bounds are set, the 襚 draw runs between 驣 and 飿 with those bounds, and byt is then set
    /// from them. Both paths finish with the same 鞛 call using the pen.
    /// </summary>
    internal override void 梬(RenderContext context, 翷 brush, 轃 pen)
    {
        if (HasBounds())
        {
            context.驣(Bounds());
            context.襚(this, brush, pen);
            context.飿();
            byt(Bounds());
        }
        else
        {
            context.襚(this, brush, pen);
        }
        context.鞛(pen, byp());
    }

    internal class BorderElementList : 阷.UIList<BorderElement>
    {
        internal override 阷 CreateUIElement()
        {
            return new BorderElement();
        }
    }
}
#endregion

#region Dec_obfuscator > Internal > RectElement
internal partial class RectElement : 阷
{
    internal 鉤 Shape()
    {
        return oko;
    }

    internal override 蚒 ElementKind()
    {
        return 蚒.Rect;
    }

    internal int Left()
    {
        return oko.ope();
    }

    internal void SetLeft(int value)
    {
        oko.ope(value);
    }

    internal int Top()
    {
        return oko.opf();
    }

    internal void SetTop(int value)
    {
        oko.opf(value);
    }

    internal int Width()
    {
        return oko.opg();
    }

    internal void SetWidth(int value)
    {
        oko.opg(value);
    }

    internal int Height()
    {
        return oko.oph();
    }

    internal void SetHeight(int value)
    {
        oko.oph(value);
    }

    /// <summary>
    /// other must be a RectElement; any other type makes source null and the call throws. Its
    /// values are passed in the order Left, Width, Top, Height.
    /// </summary>
    internal override void 椅(阷 other)
    {
        base.椅(other);
        RectElement source = other as RectElement;
        SetRect(source.Left(), source.Width(), source.Top(), source.Height());
    }

    /// <summary>
    /// After the base reset, the shape goes back to the 鉤.opc value.
    /// </summary>
    internal override void 萣()
    {
        base.萣();
        oko = 鉤.opc;
    }

    internal void SetRect(int first, int second, int third, int fourth)
    {
        oko.oph(first, second, third, fourth);
    }

    internal void SetSize(int first, int second)
    {
        oko.oph(first, second);
    }

    internal class RectElementList : 阷.UIList<RectElement>
    {
        internal override 阷 CreateUIElement()
        {
            return new RectElement();
        }

        /// <summary>
        /// Each rectangle is added and drawn at once with the pen only, so its brush is null.
        /// </summary>
        internal void AddRect(RenderContext context, 轃 pen, int first, int second, int third, int fourth)
        {
            RectElement element = Add();
            element.SetRect(first, second, third, fourth);
            element.梬(context, null, pen);
        }

        /// <summary>
        /// Takes omu then oms from the start point, then omu then oms from the end point.
        /// </summary>
        internal void AddRectFromPoints(RenderContext context, 轃 pen, 辜 start, 辜 end)
        {
            AddRect(context, pen, start.omu(), start.oms(), end.omu(), end.oms());
        }
    }
}
#endregion

#region Dec_obfuscator > Internal > ObjectElement
internal class ObjectElement : 阷.ObjectBase { }
#endregion

#region Dec_obfuscator > Internal > ChartElement
internal class ChartElement : 阷.ObjectBase.ChartElementBase { }
#endregion

#region Dec_obfuscator > Internal > TextElement
internal abstract partial class TextElement : 鈋
{
    internal int Index()
    {
        return oru;
    }

    internal void SetIndex(int value)
    {
        oru = value;
    }

    internal float Angle()
    {
        return orn.orj();
    }

    internal void SetAngle(float value)
    {
        orn.ork(value);
    }

    internal float AngleOffset()
    {
        return orn.ori();
    }

    internal void SetAngleOffset(float value)
    {
        orn.orj(value);
    }

    internal float PaddingStart()
    {
        return orp.orj();
    }

    internal void SetPaddingStart(float value)
    {
        orp.ork(value);
    }

    internal float PaddingEnd()
    {
        return orp.ori();
    }

    internal void SetPaddingEnd(float value)
    {
        orp.orj(value);
    }

    internal int Indent()
    {
        return orw;
    }

    internal void SetIndent(int value)
    {
        orw = value;
    }

    internal string CellsText()
    {
        return Cells().ofh();
    }

    internal Color FontColor()
    {
        return FirstCell().oeo();
    }

    /// <summary>
    /// The font setters and getters act only on the first cell, so with several runs only the first
    /// run changes.
    /// </summary>
    internal void SetFontColor(Color value)
    {
        FirstCell().oep(value);
    }

    internal string FontName()
    {
        return FirstCell().oev();
    }

    internal void SetFontName(string value)
    {
        FirstCell().oeu(value);
    }

    internal int SegmentCount()
    {
        return Cells().ofg();
    }

    internal 褁 FirstCell()
    {
        return Cells().ofi();
    }

    internal 褁.CellCollection Cells()
    {
        return orx;
    }

    internal double FontSize()
    {
        return FirstCell().oew();
    }

    internal void SetFontSize(double value)
    {
        FirstCell().oep(value);
    }

    internal 舍 FontStyle()
    {
        return FirstCell().oez();
    }

    internal void SetFontStyle(舍 value)
    {
        FirstCell().oep(value);
    }

    internal HAlign HorizontalAlign()
    {
        return orr;
    }

    internal void SetHorizontalAlign(HAlign value)
    {
        orr = value;
    }

    internal bool HasSegments()
    {
        return SegmentCount() > 0;
    }

    /// <summary>
    /// A rotation counts as rotated only when it is nonzero and within -90 to 90. For example, 45
    /// is rotated, while 255 (stacked) and 0 are not.
    /// </summary>
    internal bool IsRotated()
    {
        return ort != 0 && ort >= -90 && ort <= 90;
    }

    internal bool IsVerticalRotation()
    {
        return ort == -90 || ort == 90;
    }

    internal bool HasRuns()
    {
        return RunCount() > 0;
    }

    internal bool FirstCellState()
    {
        return FirstCell().oer();
    }

    internal bool IsStacked()
    {
        // 255 is the stacked value. It lies outside the rotated range, so a stacked element never
        // reports IsRotated.
        return ort == 255;
    }

    internal bool IsShrinkToFit()
    {
        return (orl & 蓕.ShrinkToFit) != 0;
    }

    internal void SetShrinkToFit(bool value)
    {
        if (value)
        {
            orl |= 蓕.ShrinkToFit;
            return;
        }
        orl &= ~蓕.ShrinkToFit;
    }

    internal bool IsVisible()
    {
        return (orl & 蓕.Visible) != 0;
    }

    internal void SetVisible(bool value)
    {
        if (value)
        {
            orl |= 蓕.Visible;
            return;
        }
        orl &= ~蓕.Visible;
    }

    internal bool IsEnabled()
    {
        return (orl & 蓕.Enabled) != 0;
    }

    internal void SetEnabled(bool value)
    {
        if (value)
        {
            orl |= 蓕.Enabled;
            return;
        }
        orl &= ~蓕.Enabled;
    }

    internal bool IsSelected()
    {
        return (orl & 蓕.Selected) != 0;
    }

    internal void SetSelected(bool value)
    {
        if (value)
        {
            orl |= 蓕.Selected;
            return;
        }
        orl &= ~蓕.Selected;
    }

    internal bool IsHidden()
    {
        return (orl & 蓕.Hidden) != 0;
    }

    internal void SetHidden(bool value)
    {
        if (value)
        {
            orl |= 蓕.Hidden;
            return;
        }
        orl &= ~蓕.Hidden;
    }

    internal bool IsFocusable()
    {
        return (orl & 蓕.Focusable) != 0;
    }

    internal void SetFocusable(bool value)
    {
        if (value)
        {
            orl |= 蓕.Focusable;
            return;
        }
        orl &= ~蓕.Focusable;
    }

    /// <summary>
    /// Returns true for every element, whatever its flags.
    /// </summary>
    internal bool IsResizable()
    {
        return true;
    }

    internal bool IsTextFrame()
    {
        return (orl & 蓕.TextFrame) != 0;
    }

    /// <summary>
    /// Turning the text frame on also clears Hidden; turning it off leaves Hidden as it is.
    /// </summary>
    internal void SetTextFrame(bool value)
    {
        if (value)
        {
            orl |= 蓕.TextFrame;
            orl &= ~蓕.Hidden;
            return;
        }
        orl &= ~蓕.TextFrame;
    }

    internal bool HasTextFrameState()
    {
        return IsTextFrame() && FirstCellState();
    }

    internal bool IsBold()
    {
        return (orl & 蓕.Bold) != 0;
    }

    internal void SetBold(bool value)
    {
        if (value)
        {
            orl |= 蓕.Bold;
            return;
        }
        orl &= ~蓕.Bold;
    }

    internal bool IsItalic()
    {
        return (orl & 蓕.Italic) != 0;
    }

    internal void SetItalic(bool value)
    {
        if (value)
        {
            orl |= 蓕.Italic;
            return;
        }
        orl &= ~蓕.Italic;
    }

    internal bool IsUnderline()
    {
        return (orl & 蓕.Underline) != 0;
    }

    internal void SetUnderline(bool value)
    {
        if (value)
        {
            orl |= 蓕.Underline;
            return;
        }
        orl &= ~蓕.Underline;
    }

    internal bool IsStrikethrough()
    {
        return (orl & 蓕.Strikethrough) != 0;
    }

    internal void SetStrikethrough(bool value)
    {
        if (value)
        {
            orl |= 蓕.Strikethrough;
            return;
        }
        orl &= ~蓕.Strikethrough;
    }

    internal bool IsAutoSize()
    {
        return (orl & 蓕.AutoSize) != 0;
    }

    internal void SetAutoSize(bool value)
    {
        if (value)
        {
            orl |= 蓕.AutoSize;
            return;
        }
        orl &= ~蓕.AutoSize;
    }

    /// <summary>
    /// Clipped counts only when Borderless is also set; otherwise this returns false whatever the
    /// Clipped bit holds.
    /// </summary>
    internal bool IsClipped()
    {
        if (!IsBorderless())
        {
            return false;
        }
        return (orl & 蓕.Clipped) != 0;
    }

    internal void SetClipped(bool value)
    {
        if (value)
        {
            orl |= 蓕.Clipped;
            return;
        }
        orl &= ~蓕.Clipped;
    }

    internal bool IsBorderless()
    {
        return (orl & 蓕.Borderless) != 0;
    }

    internal void SetBorderless(bool value)
    {
        if (value)
        {
            orl |= 蓕.Borderless;
            return;
        }
        orl &= ~蓕.Borderless;
    }

    internal int Order()
    {
        return orv;
    }

    internal void SetOrder(int value)
    {
        orv = value;
    }

    internal 踸 Style()
    {
        return orq;
    }

    internal void SetStyle(踸 value)
    {
        orq = value;
    }

    internal int Rotation()
    {
        return ort;
    }

    internal void SetRotation(int value)
    {
        ort = value;
    }

    /// <summary>
    /// When runs exist, the last character is dropped, so the content must not be empty in that
    /// case.
    /// </summary>
    internal string TextWithoutTrailing()
    {
        string text = Content();
        if (HasRuns())
        {
            int last = text.Length - 1;
            text = text.Remove(last, 1);
        }
        return text;
    }

    internal int NegativeRotation()
    {
        return -ort;
    }

    internal int RunCount()
    {
        return ory.lks();
    }

    internal string Content()
    {
        return Cells().ofd();
    }

    /// <summary>
    /// Writing content also calls ResetDefaults, which resets the five layout values and turns on
    /// the text frame.
    /// </summary>
    internal void SetContent(string value)
    {
        FirstCell().oey(value);
        ResetDefaults();
    }

    internal float Top()
    {
        return orm.orj();
    }

    internal void SetTop(float value)
    {
        orm.ork(value);
    }

    internal float Bottom()
    {
        return orm.ori();
    }

    internal void SetBottom(float value)
    {
        orm.orj(value);
    }

    internal double Left()
    {
        return oro.ord();
    }

    internal void SetLeft(double value)
    {
        oro.ore(value);
    }

    internal double Right()
    {
        return oro.orc();
    }

    internal void SetRight(double value)
    {
        oro.ord(value);
    }

    internal override 蚒 Kind()
    {
        return 蚒.Text;
    }

    /// <summary>
    /// int.MinValue is the "no index" value set by ResetFormatting.
    /// </summary>
    internal bool HasIndex()
    {
        return oru != int.MinValue;
    }

    /// <summary>
    /// Returns false unless the element is selected. A selected element that is visible or rotated
    /// returns true at once. Otherwise the point is tested against the rectangle. For example, with
    /// left 0, width 100, x 90 and Right() 20, the sum 110 passes 100, so the result is true.
    /// </summary>
    internal bool Overlaps(float left, float top, float width, float height, double x, double y)
    {
        if (IsSelected())
        {
            if (IsVisible() || IsRotated())
            {
                return true;
            }
            return x < left || y < top || x + Right() > left + width || y + Left() > top + height;
        }
        return false;
    }

    internal VAlign VerticalAlign()
    {
        return ors;
    }

    internal void SetVerticalAlign(VAlign value)
    {
        ors = value;
    }

    [Conditional("DEBUG")]
    internal void Trace()
    {
    }

    /// <summary>
    /// other must be a TextElement. The cell collection and run list are copied through their own
    /// methods, and the other fields are assigned directly.
    /// </summary>
    internal override void 椅(阷 other)
    {
        base.椅(other);
        TextElement source = other as TextElement;
        orx.ofn(source.orx);
        ory.lku(ref source.ory);
        orl = source.orl;
        orm = source.orm;
        orn = source.orn;
        oro = source.oro;
        orp = source.orp;
        orq = source.orq;
        orr = source.orr;
        ors = source.ors;
        ort = source.ort;
        oru = source.oru;
        orv = source.orv;
        orw = source.orw;
    }

    /// <summary>
    /// The base version ignores mode and returns bys, byt, byr and Ⱞ in that order.
    /// </summary>
    internal virtual void GetLayoutBounds(芿 mode, out int first, out int second, out int third, out int fourth)
    {
        first = bys();
        second = byt();
        third = byr();
        fourth = base.Ⱞ();
    }

    internal int GetRun(int index)
    {
        return ory.lkn(index);
    }

    internal override void 萣()
    {
        base.萣();
        ResetFormatting();
    }

    internal override void 楞()
    {
        base.楞();
        ResetDefaults();
    }

    /// <summary>
    /// Because SetTextFrame(true) runs here, every reset of the defaults also clears Hidden.
    /// </summary>
    internal void ResetDefaults()
    {
        SetTextFrame(true);
        orm = 鑺.orh;
        orn = 鑺.orh;
        oro = 鐡.orb;
        orp = 鑺.orh;
        orq = 踸.olj;
    }

    /// <summary>
    /// Restores the default flags, center alignment, zero rotation, zero order and indent, and the
    /// no-index value. The cell collection is created only once and reused after that.
    /// </summary>
    internal void ResetFormatting()
    {
        orl = 蓕.Enabled | 蓕.Selected | 蓕.Clipped | 蓕.Borderless | 蓕.TextFrame;
        if (orx == null)
        {
            orx = new 褁.CellCollection(this);
        }
        orx.ofn(1);
        ory.lku();
        orr = HAlign.Center;
        ors = VAlign.Center;
        ort = 0;
        oru = int.MinValue;
        orv = 0;
        orw = 0;
    }

    /// <summary>
    /// The index moves by the offset only when it is set, so the int.MinValue value is never
    /// shifted into a real index.
    /// </summary>
    internal override void 舍(int offset, int count)
    {
        base.舍(offset, count);
        if (HasIndex())
        {
            oru += offset;
        }
    }

    internal void SetFont(string name, double size, 舍 style, Color color)
    {
        FirstCell().oep(name, size, style, color);
    }

    internal void ApplyFont(IFont font)
    {
        FirstCell().oey(font);
    }

    internal void SetFont(IFont font)
    {
        FirstCell().oep(font);
    }

    internal void SetFont(我 font)
    {
        FirstCell().oep(font);
    }

    /// <summary>
    /// Text and spans taken from the frame are stored without conversion.
    /// </summary>
    internal void LoadTextFrame(ITextFrame textFrame)
    {
        硑 text;
        硑.RichTextSpan[] spans;
        蛫.odf(textFrame, out text, out spans);
        SetRuns(ref text, spans, false);
    }

    /// <summary>
    /// 蛫.odf may replace the spans array through ref before it is used.
    /// </summary>
    internal void SetRuns(ref 硑 text, 硑.RichTextSpan[] spans, 我 font)
    {
        蛫.odf(ref spans, font);
        SetRuns(ref text, spans, false);
    }

    /// <summary>
    /// spans must hold at least one entry; with a single span the whole text goes into one cell in
    /// that span's font.
    /// </summary>
    internal void SetRuns(ref 硑 text, 硑.RichTextSpan[] spans, bool convert)
    {
        int count = spans.Length;
        int length = text.ⴹ();
        // Trailing spans that start at or past the text end are dropped, keeping at least one. For
        // example, with length 10 and starts 0, 4 and 10, the count drops from 3 to 2.
        while (count > 1 && spans[count - 1].muj() >= length)
        {
            count--;
        }
        if (count > 1)
        {
            Cells().ofn(count);
            int start = 0;
            // Each cell holds the text from the previous end up to the next span's start, or up to
            // the text end for the last cell. With starts 0 and 4 and length 10, the cells get
            // [0,4) and [4,10). The first cell always begins at 0.
            for (int i = 0; i < count; i++)
            {
                int next = i + 1;
                int end = next < count ? spans[next].muj() : length;
                int runLength = end - start;
                褁 cell = Cells().ofd(i);
                cell.oep(spans[i].mui());
                string part = text.mtl(start, runLength);
                if (convert)
                {
                    part = 焄.mcm(part);
                }
                cell.oey(part);
                start = end;
            }
            ResetDefaults();
            return;
        }
        // The single-run path sets the first span's font and then goes through SetContent, which
        // also resets the defaults.
        SetFont(spans[0].mui());
        string value = text.ToString();
        if (convert)
        {
            value = 焄.mcm(value);
        }
        SetContent(value);
    }
}
#endregion
