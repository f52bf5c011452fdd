/*
 * CellLayout keeps a cell's row, column and layout flag bits, plus an optional CellDecoration in
 * the overflow field, and answers its interfaces by forwarding to its own methods.
 * ApplyValueFormat works out alignment, orientation and several flag bits from the cell's value
 * type and the range formatting. ApplyRangeFormat must run after it, because it reads those bits
 * back (MergedRange, Repeatable, ShrinkToFit) while it sets the font, applies conditional
 * formatting and fits the text into the available width or height. Every text change goes through
 * SetText and is followed by ApplyHeight, so the measured extents are current. NeedsRecalc repeats
 * both steps on a scratch layout and compares the result with this one.
 */
using System;
using SpreadsheetGear;

internal partial class CellLayout : 딨, CellGroup
{
    /// <summary>
    /// HasTextSettings is false in this class, so the result is empty unless an override returns
    /// true.
    /// </summary>
    CellDecoration.CellFlags CellDecoration.ICellAlignment.cab()
    {
        CellDecoration.CellFlags result = 0;
        if (HasTextSettings())
            result |= CellDecoration.CellFlags.IncludeTextSettings;
        return result;
    }

    鄀 CellDecoration.ICellAlignment.chh()
    {
        return byp();
    }

    HAlign CellDecoration.ICellAlignment.crr()
    {
        // Left is returned only when base.㓟() is true; otherwise the base alignment passes
        // through.
        if (!base.㓟())
            return base.㚜();
        return HAlign.Left;
    }

    VAlign CellDecoration.ICellAlignment.crs()
    {
        return VerticalAlign();
    }

    int CellGroup.ⲇ()
    {
        return IsTextFrame();
    }

    bool CellGroup.Ⳡ() => IsBold();

    bool CellGroup.ⴹ() => Content();

    鄀 CellGroup.ⲇ(int row, int column) => GetCell(row, column);

    bool CellGroup.ⲇ(꿱 pgm, int row, int start, int end) => NeedsRecalc(pgm);

    void CellGroup.舍(int dx, int dy)
    {
        舍(dx, dy);
    }

    void CellGroup.ⲇ(RenderContext context, 뚌 state, int row, int column)
    {
        RenderCell(context, state);
    }

    void CellGroup.ⲇ(뗚 text)
    {
        ProcessText(text);
    }

    int CellGroup.ⲇ(뗚 text, 둶[] glyphs, int start, int end, ref int position, int first, int last)
    {
        return ProcessGlyphs(text, glyphs, start, end, ref position, first, last);
    }

    /// <summary>
    /// Returns the stored column. Callers throughout this file use it as the cell's column index.
    /// </summary>
    internal int IsTextFrame() => column;

    internal bool IsAutoSized() => (flags & LayoutFlags.AutoSized) != 0;

    internal void SetAutoSized(bool value)
    {
        if (value)
            flags |= LayoutFlags.AutoSized;
        else
            flags &= ~LayoutFlags.AutoSized;
    }

    /// <summary>
    /// Tests the ShrinkToFit bit, which SetShrinkToFit sets. It is not a font setting.
    /// </summary>
    internal bool IsBold() => (flags & LayoutFlags.ShrinkToFit) != 0;

    internal void SetShrinkToFit(bool value)
    {
        if (value)
            flags |= LayoutFlags.ShrinkToFit;
        else
            flags &= ~LayoutFlags.ShrinkToFit;
    }

    internal LayoutFlags Flags() => flags;

    internal CellDecoration Decoration() => overflow;

    internal bool HasOverflow() => overflow != null;

    internal bool IsFormulaBound() => (flags & LayoutFlags.FormulaBound) != 0;

    internal void SetFormulaBound(bool value)
    {
        if (value)
            flags |= LayoutFlags.FormulaBound;
        else
            flags &= ~LayoutFlags.FormulaBound;
    }

    internal bool IsRepeatable() => (flags & LayoutFlags.Repeatable) != 0;

    internal void SetRepeatable(bool value)
    {
        if (value)
            flags |= LayoutFlags.Repeatable;
        else
            flags &= ~LayoutFlags.Repeatable;
    }

    internal bool IsIndented() => (flags & LayoutFlags.Indented) != 0;

    internal void SetIndented(bool value)
    {
        if (value)
            flags |= LayoutFlags.Indented;
        else
            flags &= ~LayoutFlags.Indented;
    }

    internal virtual bool HasTextSettings() => false;

    internal bool IsShrinkBlocked() => (flags & LayoutFlags.ShrinkBlocked) != 0;

    internal void SetShrinkBlocked(bool value)
    {
        if (value)
            flags |= LayoutFlags.ShrinkBlocked;
        else
            flags &= ~LayoutFlags.ShrinkBlocked;
    }

    /// <summary>
    /// ApplyValueFormat stores its fill result in the Clipped bit and its shrinkToFit result in the
    /// Wrapped bit. Either one makes this true.
    /// </summary>
    internal bool NeedsClip() => IsClipped2() || TextWithoutTrailing();

    internal bool IsClipped2() => (flags & LayoutFlags.Clipped) != 0;

    internal void SetClipped(bool value)
    {
        if (value)
            flags |= LayoutFlags.Clipped;
        else
            flags &= ~LayoutFlags.Clipped;
    }

    internal bool TextWithoutTrailing() => (flags & LayoutFlags.Wrapped) != 0;

    internal void SetWrapped(bool value)
    {
        if (value)
            flags |= LayoutFlags.Wrapped;
        else
            flags &= ~LayoutFlags.Wrapped;
    }

    /// <summary>
    /// Reads the BorderDirty bit. ApplyValueFormat treats it as the left-border condition.
    /// </summary>
    internal bool NegativeRotation() => (flags & LayoutFlags.BorderDirty) != 0;

    internal void SetBorderDirty(bool value)
    {
        if (value)
            flags |= LayoutFlags.BorderDirty;
        else
            flags &= ~LayoutFlags.BorderDirty;
    }

    /// <summary>
    /// Reads the MergedRange bit, which ApplyValueFormat sets exactly when the value is text.
    /// </summary>
    internal bool RunCount() => (flags & LayoutFlags.MergedRange) != 0;

    internal void SetMergedRange(bool value)
    {
        if (value)
            flags |= LayoutFlags.MergedRange;
        else
            flags &= ~LayoutFlags.MergedRange;
    }

    /// <summary>
    /// True when the DirtyValue or DirtyFormat bit is set. RefreshRows uses it to decide whether to
    /// draw the borders.
    /// </summary>
    internal bool Content() => Top() || IsDirtyFormat();

    internal bool Top() => (flags & LayoutFlags.DirtyValue) != 0;

    internal void SetDirtyValue(bool value)
    {
        if (value)
            flags |= LayoutFlags.DirtyValue;
        else
            flags &= ~LayoutFlags.DirtyValue;
    }

    internal bool IsDirtyFormat() => (flags & LayoutFlags.DirtyFormat) != 0;

    internal void SetDirtyFormat(bool value)
    {
        if (value)
            flags |= LayoutFlags.DirtyFormat;
        else
            flags &= ~LayoutFlags.DirtyFormat;
    }

    internal int Row() => row;

    internal override 蚒 LayoutModeOf() => layoutMode;

    internal bool NeedsBorderRedraw()
    {
        return Order() > 1 || GetRunCount() > 1 || base.㗪() || HasOverflow() || base.㚜() == HAlign.Justify || VerticalAlign() == VAlign.Justify;
    }

    int 귛.HeaderItem.bnl() => IsTextFrame();

    int 귛.HeaderItem.crq() => Row();

    int 귛.HeaderItem.crs() => bys();

    int 귛.HeaderItem.crt() => byq();

    int 귛.HeaderItem.cru() => byt();

    int 귛.HeaderItem.csy() => ((鈋)this).Ⱞ();

    鄀 귛.HeaderItem.crr() => byp();

    /// <summary>
    /// Source is cast with as and then read field by field, so it must be a CellLayout. Its
    /// decoration is copied into this layout's own, created on demand, and a source without one
    /// clears this layout's reference.
    /// </summary>
    internal override void 椅(阷 source)
    {
        base.椅(source);
        CellLayout layout = source as CellLayout;
        row = layout.row;
        column = layout.column;
        flags = layout.flags;
        if (layout.HasOverflow())
            EnsureDecoration().椅(layout.overflow);
        else
            overflow = null;
    }

    internal override void 荱()
    {
        base.荱();
        if (!HasOverflow())
            return;
        overflow.荱();
    }

    /// <summary>
    /// When a decoration exists, its IconIndex is cut from the left edge. Example: left 10, width
    /// 50 and icon 16 give left 26 and width 34; a width of 8 gives 0, never a negative width. Top
    /// is then set to 0 only for CellText mode in the Rows or Sheet area, and only without text
    /// settings.
    /// </summary>
    internal override void 菊(芿 area, out int left, out int top, out int width, out int height)
    {
        base.菊(area, out left, out top, out width, out height);
        if (HasOverflow())
        {
            int num = Decoration().IconIndex();
            left += num;
            width = Math.Max(0, width - num);
        }
        if (bwg() != 蚒.CellText || (area != 芿.Rows && area != 芿.Sheet) || HasTextSettings())
            return;
        top = 0;
    }

    /// <summary>
    /// Both arguments are ignored; the same byp() result is returned for every position.
    /// </summary>
    internal 鄀 GetCell(int row, int column) => byp();

    /// <summary>
    /// A formula-bound cell whose current value still has a formula is rebuilt on the scratch
    /// layout from pgm.qvv(), at the same position and size. It counts as changed when its text, or
    /// its ory state, differs from this layout's. The other cells fall back to the row check on
    /// pgm.qvj().
    /// </summary>
    internal bool NeedsRecalc(꿱 pgm)
    {
        if (IsFormulaBound())
        {
            SpreadsheetGear.Advanced.Cells.IValue cell = pgm.qvo()[Row(), IsTextFrame()];
            if (cell != null && cell.HasFormula)
            {
                IRange range = pgm.㓟()[Row(), IsTextFrame()];
                CellLayout layout = pgm.qvv();
                layout.SetPosition(Row(), IsTextFrame());
                // Copies this layout's bys, byt and byr values and its available height, so the
                // scratch layout fits the text into the same space.
                layout.bys(bys(), byt(), byr(), ((鈋)this).Ⱞ());
                layout.ApplyValueFormat(pgm, range, cell);
                layout.ApplyRangeFormat(pgm, range);
                if (ory.lkt().mud() && layout.ory.lkt().mud())
                {
                    // When both layouts pass ory.lkt().mud(), the plain text strings are compared;
                    // otherwise ory.lkn does the comparison.
                    if (!string.Equals(base.Content(), ((閅)layout).Content()))
                        return true;
                }
                else if (!ory.lkn(ref layout.ory))
                    return true;
            }
        }
        return pgm.qvj().qwv(Row());
    }

    /// <summary>
    /// Resets the position and the flags. The decoration object is kept and only reset.
    /// </summary>
    internal override void 萣()
    {
        base.萣();
        row = column = 0;
        flags = 0;
        if (!HasOverflow())
            return;
        overflow.萣();
    }

    internal void ApplyValueFormat(꿱 pgm, IRange rng, SpreadsheetGear.Advanced.Cells.IValue cell)
    {
        SpreadsheetGear.Advanced.Cells.ValueType valueType = cell.Type;
        bool flag1;
        bool flag2 = flag1 = valueType == SpreadsheetGear.Advanced.Cells.ValueType.Text;
        bool hasFormula = cell.HasFormula;
        bool flag3 = pgm.qvd();
        bool orientationInitialized;
        bool wrap;
        bool flag4;
        int orientation;
        HAlign hAlign;
        VAlign verticalAlignment;
        // The && binds more loosely than the |, so the fixed defaults apply when pgm.qvd() is true
        // and the value is either not text or has a formula.
        if (flag3 && !flag1 | hasFormula)
        {
            orientationInitialized = false;
            wrap = flag4 = false;
            orientation = 0;
            hAlign = HAlign.Left;
            verticalAlignment = VAlign.Bottom;
        }
        else
        {
            // Stored later as the Repeatable bit. It is true only for text values without a
            // formula.
            orientationInitialized = flag2 & !hasFormula;
            wrap = flag2 && rng.WrapText;
            flag4 = true;
            orientation = rng.Orientation;
            hAlign = rng.HorizontalAlignment;
            verticalAlignment = rng.VerticalAlignment;
            // General alignment is resolved here. Logical and error values are centred. Otherwise
            // the orientation decides: -90 gives Left, 90 gives Right and 255 gives Center. Other
            // positive angles give Left and negative ones give Right, so 45 gives Left and -30
            // gives Right. At 0, text is Left and other values depend on a value read from the
            // range.
            switch (hAlign)
            {
                case HAlign.General:
                    switch (valueType)
                    {
                        case SpreadsheetGear.Advanced.Cells.ValueType.Logical:
                        case SpreadsheetGear.Advanced.Cells.ValueType.Error:
                            hAlign = HAlign.Center;
                            break;
                        default:
                            switch (orientation)
                            {
                                case -90:
                                    hAlign = HAlign.Left;
                                    break;
                                case 0:
                                    hAlign = !flag2 && 煝.mdt(rng).ghe().lhy() != 49 ? HAlign.Right : HAlign.Left;
                                    break;
                                case 90:
                                    hAlign = HAlign.Right;
                                    break;
                                case 255:
                                    hAlign = HAlign.Center;
                                    break;
                                default:
                                    hAlign = orientation <= 0 ? HAlign.Right : HAlign.Left;
                                    break;
                            }
                            break;
                    }
                    break;
                case HAlign.CenterAcrossSelection:
                    orientation = 0;
                    break;
                case HAlign.Fill:
                    orientationInitialized = false;
                    wrap = flag4 = false;
                    orientation = 0;
                    break;
                case HAlign.Justify:
                case HAlign.Distributed:
                    wrap = true;
                    break;
            }
            // An orientation of 255 turns wrapping and the second alignment flag off after the
            // switch, whatever the alignment case set.
            if (orientation == 255)
                wrap = flag4 = false;
        }
        bool fill = false;
        bool shrinkToFit = false;
        if (!flag3)
        {
            // With wrapping off, text shrinks at orientation 0 or at any angle strictly between
            // -90 and 90. Non-text values need a non-zero angle in that range. Example: a number
            // at 0 gives false, text at 45 gives true, and -90 gives false for both.
            if (!wrap)
                shrinkToFit = flag1 ? orientation == 0 || orientation > -90 && orientation < 90 : orientation != 0 && orientation > -90 && orientation < 90;
            bool hasLeftBdr = NegativeRotation();
            bool hasRightBdr = IsShrinkBlocked();
            // The ShrinkBlocked bit cancels shrinking for Left alignment and blocks fill for Fill
            // alignment. The BorderDirty bit cancels shrinking for Right alignment.
            switch (hAlign)
            {
                case HAlign.Left:
                    if (hasRightBdr)
                    {
                        shrinkToFit = false;
                        break;
                    }
                    break;
                case HAlign.Right:
                    if (hasLeftBdr)
                    {
                        shrinkToFit = false;
                        break;
                    }
                    break;
                case HAlign.CenterAcrossSelection:
                    fill = true;
                    break;
                case HAlign.Fill:
                    if (hasRightBdr)
                    {
                        shrinkToFit = false;
                        break;
                    }
                    fill = true;
                    break;
            }
            if ((hasLeftBdr || hasRightBdr) && (fill || shrinkToFit))
            {
                // With either bit set, fill and shrink are both dropped for an indented cell at
                // orientation 0, or when pgm.qvu accepts the cell.
                if (IsIndented() && orientation == 0 || pgm.qvu(Row(), IsTextFrame()))
                    fill = shrinkToFit = false;
            }
        }
        osd(hAlign);
        osd(verticalAlignment);
        ose(orientation);
        SetFormulaBound(hasFormula);
        orz(false);
        SetClipped(fill);
        // ApplyRangeFormat reads these bits back, so their meaning here must match what it reads.
        SetWrapped(shrinkToFit);
        SetRepeatable(orientationInitialized);
        SetMergedRange(flag1);
        SetAlignmentFlags(wrap, flag4);
    }

    /// <summary>
    /// The wrap value goes to three setters and the second flag to the fourth.
    /// </summary>
    internal void SetAlignmentFlags(bool wrap, bool flag)
    {
        ose(wrap);
        osj(wrap);
        osb(wrap);
        osd(flag);
    }

    internal void ApplyRangeFormat(꿱 pgm, IRange rng)
    {
        RenderContext navigator = pgm.㐭();
        詥 adr = navigator.ojn();
        匞 extras = pgm.qvq();
        osd(rng.Font);
        // When pgm.qvd() is true, the formula itself becomes the text unless it is hidden and
        // extras.䌠() is set, and no fitting is done.
        if (pgm.qvd())
        {
            ApplyConditionalFormat(pgm, false, out bool _);
            ApplyConditionalFont(pgm, false);
            if (!rng.FormulaHidden || !extras.䌠())
                SetText(rng.Formula, false);
            ApplyHeight(pgm);
        }
        else
        {
            bool more_rows = base.㗪();
            bool flag = base.㒆();
            // flag1 picks the fitting bound: 㬡() against AvailableHeight instead of 㫈() against
            // AvailableWidth. flag picks Top instead of Bottom when checking whether a step grew
            // the text.
            bool flag1 = more_rows | flag;
            bool state;
            ApplyConditionalFormat(pgm, flag1, out state);
            // Stops when the conditional formatting reports the cell as not visible.
            if (!state)
                return;
            bool rightBdr = RunCount();
            bool minimal_spill_groups_found = false;
            // spilled reports whether ory produced text. The extra out flag forces the row to be
            // invalidated.
            bool spilled = ory.lkn(extras, Row(), IsTextFrame(), pgm.qve(), flag, ref minimal_spill_groups_found);
            if (minimal_spill_groups_found)
                InvalidateRow(pgm);
            if (spilled)
            {
                if (IsRepeatable())
                {
                    硑.RichTextSpan[] spillGroups;
                    蛫.odf(extras, Row(), IsTextFrame(), out spillGroups);
                    if (spillGroups != null && spillGroups.Length != 0)
                    {
                        SetRuns(ref ory.lki, spillGroups, false);
                        // When the spill groups give more than one run, only the height is updated
                        // and fitting is skipped.
                        if (㡙() > 1)
                        {
                            ApplyHeight(pgm);
                            return;
                        }
                    }
                }
                ApplyConditionalFont(pgm, true);
                string value = ory.lkt().ToString();
                // Newlines are stripped only for non-text values that are not already clipped.
                bool hasNewLines = !rightBdr && !IsClipped() && value.Contains("\n");
                SetText(value, hasNewLines);
                if (ory.lkr() > 0)
                    osd(false);
                ApplyHeight(pgm);
                int num1 = 0;
                bool fill = base.㚜() == HAlign.Fill;
                if (ory.lkr() > 0)
                {
                    // When the text is already wider than the space, it is replaced by a single
                    // "#" before growing begins.
                    if (㫈() > AvailableWidth())
                    {
                        orz(0f);
                        ory.lku();
                        value = "#";
                        ory.lkn(new 硑(value));
                        ory.lkn(1, ory.lkt().Ⱞ(0));
                        SetText(value, hasNewLines);
                        ApplyHeight(pgm);
                    }
                    int num2 = ory.lkr();
                    int num3 = 0;
                    int num4 = AvailableWidth();
                    if (IsBold() & fill)
                        num4 = Math.Min(num4, pgm.qvu(IsTextFrame()));
                    double num5 = Bottom();
                    double num6 = base.Top();
                    double[] numArray1 = null;
                    int index1 = 0;
                    // Each pass adds one step through ory and stops once the extent no longer
                    // grows. In width mode, the growth of the first num2 steps is recorded so that
                    // the rest can be estimated.
                    while (flag1 ? 㬡() <= AvailableHeight() : 㫈() <= num4)
                    {
                        ory.lkn(ref num3, 1);
                        if (num1 == 0 && !flag1)
                            numArray1 = new double[num2];
                        ++num1;
                        value = ory.lkt().ToString();
                        SetText(value, hasNewLines);
                        ApplyHeight(pgm);
                        if (flag ? base.Top() <= num6 : Bottom() <= num5)
                            break;
                        if (numArray1 != null)
                        {
                            numArray1[index1] = Bottom() - num5;
                            if (++index1 == numArray1.Length)
                            {
                                double num7 = 㫈();
                                int index2 = 0;
                                int num8 = num1;
                                while (true)
                                {
                                    double num9 = numArray1[index2];
                                    if (num7 + num9 >= num4)
                                        break;
                                    ++num1;
                                    num7 += num9;
                                    if (++index2 == index1)
                                        index2 = 0;
                                }
                                // The estimated extra steps are spread over num2 calls. Example: 7
                                // extra steps with num2 = 3 give calls of 3, 2 and 2.
                                int num10 = (num1 - num8) / num2;
                                int num11 = (num1 - num8) % num2;
                                while (num8 < num1)
                                {
                                    int num13 = num10;
                                    if (num11 != 0)
                                    {
                                        ++num13;
                                        --num11;
                                    }
                                    ory.lkn(ref num3, num13);
                                    num8 += num13;
                                }
                                numArray1 = null;
                                if (num8 != num1)
                                {
                                    value = ory.lkt().ToString();
                                    SetText(value, hasNewLines);
                                    ApplyHeight(pgm);
                                }
                            }
                        }
                        num5 = Bottom();
                        num6 = base.Top();
                    }
                    // Backs off one step at a time until the text fits within the bound again.
                    while (num1 != 0 && (flag1 ? 㬡() >= AvailableHeight() : 㫈() > num4))
                    {
                        ory.lkn(ref num3);
                        --num1;
                        value = ory.lkt().ToString();
                        SetText(value, hasNewLines);
                        ApplyHeight(pgm);
                    }
                }
                if (num1 == 0)
                {
                    // If no step was added, ory.lkn is called until the text fits or it returns
                    // false.
                    while (flag1 ? 㬡() > AvailableHeight() : 㫈() > AvailableWidth())
                    {
                        spilled = ory.lkn(extras, flag);
                        if (!spilled)
                            break;
                        value = ory.lkt().ToString();
                        SetText(value, hasNewLines);
                        ApplyHeight(pgm);
                    }
                }
                if (spilled && base.㓟())
                {
                    if (fill)
                    {
                        if (base.RunCount() != 0)
                        {
                            ory.lkn();
                            value = ory.lkt().ToString();
                            SetText(value, hasNewLines);
                        }
                        RepeatText(pgm, base.Content(), flag1, flag);
                    }
                    else if (hasNewLines && IsBorderless() && rng.WrapText)
                    {
                        SetAlignmentFlags(true, true);
                        SetText(value, false);
                    }
                }
            }
            // A non-text value that produced no text is shown as "#" repeated across the cell and
            // centred.
            if (spilled || rightBdr)
                return;
            osd(HAlign.Center);
            if (flag)
                osd(VAlign.Center);
            RepeatText(pgm, "#", flag1, flag);
        }
    }

    private void ApplyConditionalFormat(꿱 pgm, bool ignoreMode, out bool visible)
    {
        肩 element = 肩.nwt;
        脂 mode = 脂.nxg;
        bool hyperlink = false;
        RenderContext navigator = pgm.㐭();
        詥 adr = navigator.ojn();
        匞 extras = pgm.qvq();
        visible = true;
        extras.etj(Row(), IsTextFrame(), ref element, ref mode, ref visible, ref hyperlink);
        // A visible cell under ignoreMode has its mode reset, so only the element can trigger the
        // decoration.
        if (visible & ignoreMode)
            mode = 脂.nxg;
        // A decoration is drawn only when the element or the mode is set and pgm.ㆾ() is true;
        // otherwise an existing one is reset.
        if ((element.nxf() || mode.nxj()) && pgm.ㆾ())
        {
            if (mode.nxj())
                mode.nxi = extras.etl(adr, adr.oiu(base.㝎()));
            EnsureDecoration().DrawStyle(navigator, ref element, ref mode);
        }
        else
            ResetDecoration();
        if (!hyperlink)
            return;
        InvalidateRow(pgm);
    }

    /// <summary>
    /// Marks this row, and for a SpannedCell also the row given by qhg().
    /// </summary>
    private void InvalidateRow(꿱 pgm)
    {
        pgm.qvj().qwt(Row());
        if (!(this is SpannedCell spanned))
            return;
        pgm.qvj().qwt(spanned.qhg());
    }

    private void ApplyConditionalFont(꿱 pgm, bool useRunColor)
    {
        SpreadsheetGear.Color safeFontColor = 㤋();
        if (useRunColor && ory.lkp())
            safeFontColor = ory.lkm();
        匞 extras = pgm.qvq();
        舍 style = base.㛵();
        // Only the Bold, Italic and Strikeout bits go through the style conversion. Underline is
        // reduced to Single or None.
        我.wk fontStyle = (我.wk)(style & (global::舍.Bold | global::舍.Italic | global::舍.Strikeout));
        UnderlineStyle underline = (style & global::舍.Underline) == 0 ? UnderlineStyle.None : UnderlineStyle.Single;
        bool changed = false;
        bool hyperlink = false;
        extras.etj(Row(), IsTextFrame(), ref fontStyle, ref underline, ref safeFontColor, ref changed, ref hyperlink);
        if (hyperlink)
            InvalidateRow(pgm);
        // Only those three bits are replaced from fontStyle; the other style bits are kept. Any
        // underline except Single clears the Underline bit.
        style = (style & ~(global::舍.Bold | global::舍.Italic | global::舍.Strikeout)) | ((舍)fontStyle & (global::舍.Bold | global::舍.Italic | global::舍.Strikeout));
        if (underline == UnderlineStyle.Single)
            style |= global::舍.Underline;
        else
            style &= ~global::舍.Underline;
        osd(style);
        osd(safeFontColor);
    }

    /// <summary>
    /// Does nothing unless base.ㅥ() is true. Ends by rendering the layout when it is visible.
    /// </summary>
    internal void ApplyHeight(꿱 pgm)
    {
        if (!base.ㅥ())
            return;
        if (IsClipped())
        {
            double num1;
            double num2;
            // When base.㗪() is true without base.㖑(), both extents use the smaller side. Example:
            // width 80 and height 20 give 20 for both.
            if (base.㗪())
            {
                if (base.㖑())
                {
                    num1 = AvailableHeight();
                    num2 = AvailableWidth();
                }
                else
                    num1 = num2 = Math.Min(AvailableWidth(), AvailableHeight());
            }
            else
            {
                num1 = AvailableWidth();
                num2 = AvailableHeight();
            }
            orz(蛫.odg(num1));
            SetAngle(蛫.odg(num2));
        }
        else
        {
            double num3;
            if (base.㗪())
            {
                if (RunCount())
                {
                    double numRadians = 闞.otf(global::Ⱞ.bio(Rotation()));
                    // Math.Sin takes radians, so an angle of π/6 turns a height of 20 into 40.
                    num3 = AvailableHeight() / Math.Sin(numRadians);
                }
                else
                    num3 = 0.0;
            }
            else
                num3 = pgm.qvg();
            orz(蛫.odg(num3));
        }
        RenderIfVisible(pgm.㐭(), pgm.ⲇ());
    }

    /// <summary>
    /// Shifts the decoration by the same amounts, so the two stay aligned.
    /// </summary>
    internal override void 舍(int dx, int dy)
    {
        base.舍(dx, dy);
        if (!HasOverflow())
            return;
        overflow.舍(dx, dy);
    }

    /// <summary>
    /// The decoration's bwe is called before the cell itself renders.
    /// </summary>
    internal override void ApplyTo(RenderContext context, 뚌 state)
    {
        if (HasOverflow())
            overflow.bwe(context);
        base.RenderCell(context, state);
    }

    internal override void 渼(RenderContext context, 蘹 target)
    {
        base.渼(context, target);
        if (!HasOverflow())
            return;
        overflow.渼(context, target);
    }

    internal void SetPosition(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    internal void SetLayoutMode(蚒 mode) => layoutMode = mode;

    /// <summary>
    /// The byr value minus the decoration's IconIndex, never below 0.
    /// </summary>
    private int AvailableWidth() => Math.Max(0, byr() - DecorationWidth());

    private int AvailableHeight() => ((鈋)this).Ⱞ();

    private int DecorationWidth() => HasOverflow() ? overflow.IconIndex() : 0;

    /// <summary>
    /// Creates the decoration on first use and attaches it to this layout.
    /// </summary>
    private CellDecoration EnsureDecoration()
    {
        if (overflow == null)
            overflow = new CellDecoration(this);
        return overflow;
    }

    private void ResetDecoration()
    {
        if (overflow == null)
            return;
        overflow.Reset();
    }

    /// <summary>
    /// RepeatText appends copies of text while the total length stays within ushort.MaxValue. A
    /// copy that overflows the bound is removed and the loop ends, and it also ends when a copy
    /// adds no growth. After the second copy, the remaining space divided by the last step's growth
    /// gives a batch of extra copies. Example: width 100, 㫈 40 and a growth of 10 give 6 more
    /// copies, truncated by the cast.
    /// </summary>
    private void RepeatText(꿱 pgm, string text, bool vertical, bool byTop)
    {
        ory.lku();
        double num1 = 0.0;
        double num2 = 0.0;
        int num3 = 0;
        while (ory.lki.ⴹ() + text.Length <= ushort.MaxValue)
        {
            ++num3;
            ory.lki.mto(text);
            SetText(ory.lki.ToString(), false);
            ApplyHeight(pgm);
            if (vertical ? 㬡() > AvailableHeight() : 㫈() > AvailableWidth())
            {
                ref 硑 local = ref ory.lki;
                local.mue(local.ⴹ() - text.Length);
                SetText(ory.lki.ToString(), false);
                break;
            }
            if (byTop ? base.Top() <= num2 : Bottom() <= num1)
                break;
            if (num3 == 2)
            {
                int num4 = (int)(byTop ? (AvailableHeight() - 㬡()) / (base.Top() - num2) : (AvailableWidth() - 㫈()) / (Bottom() - num1));
                while (num4 > 0 && ory.lki.ⴹ() + text.Length <= ushort.MaxValue)
                {
                    --num4;
                    ory.lki.mto(text);
                }
            }
            num1 = Bottom();
            num2 = base.Top();
        }
    }

    private void SetText(string text, bool stripNewLines)
    {
        // Used when newlines must not reach the displayed text.
        if (stripNewLines)
            text = text.Replace("\n", "");
        osd(text);
    }

    void 귛.HeaderItem.bnl(鄀 cell) => byt(cell);

    LayoutShape 귛.HeaderItem.csz() => null;

    CellLayout 귛.HeaderItem.cta() => this;

    public CellLayout()
    {
        // 菊 tests for CellText mode before it zeroes top, so new layouts start in that mode.
        layoutMode = 蚒.CellText;
    }
}
