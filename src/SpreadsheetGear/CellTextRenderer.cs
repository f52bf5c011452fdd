/*
 * Lays out and draws the text of a cell. LayoutCell reads the cell's runs, fonts, insets and size
 * limits, then feeds the characters into a lazily created TextBlock. The TextBlock splits the
 * characters into TextLine objects, each holding TextRun structs. Afterwards LayoutCell reads the
 * block's totals back into this object's size fields. DrawCell and WriteCellLayout then place the
 * block inside the cell bounds by alignment and insets, and draw it or hand it out. One 뚌 object
 * is passed through every layout step and carries the pending-run and break-point state;
 * CellLayoutList creates and holds it. A layout must run ConfigureLayout, then LayoutCells, then
 * CompleteLayout, and rendering reads only what that sequence committed.
 */
using System;

namespace SpreadsheetGear
{
    #region CellTextRenderer
    internal partial class CellTextRenderer : 閅
    {
        #region RenderIfVisible
        /// <summary>
        /// Measures through the virtual MeasureCell only when ㅥ() is true. Render, DrawCell and
        /// WriteCellLayout call it before they read the text block, so they see either a fresh
        /// layout or whatever the block already holds.
        /// </summary>
        internal void RenderIfVisible(RenderContext A_0, 뚌 A_1)
        {
            if (this.ㅥ())
            {
                this.MeasureCell(A_0, A_1);
            }
        }
        #endregion

        #region Render
        internal void Render(RenderContext A_0, 뚌 A_1)
        {
            // Resets the defaults first, then seeds orz and SetAngle, so the measure pass below
            // starts from a known state and not from values left by an earlier render.
            this.ResetDefaults();
            this.orz((float)this.byr());
            this.SetAngle((float)((鈋)this).Ⱞ());
            this.RenderIfVisible(A_0, A_1);
        }
        #endregion

        #region GetMaxWidth
        internal double GetMaxWidth(詥 A_0)
        {
            // Takes the largest roj() among the fonts of the cell collection. FindWidestFont
            // returns null for an empty collection, so this needs at least one entry in 㞧().
            return this.FindWidestFont(A_0, this.㞧()).roj();
        }
        #endregion

        #region GetMaxHeight
        internal double GetMaxHeight(詥 A_0)
        {
            // Same scan as GetMaxWidth but ranked by roi(); it likewise needs a non-empty
            // collection.
            return this.FindTallestFont(A_0, this.㞧()).roi();
        }
        #endregion

        #region MeasureCell
        /// <summary>
        /// In compact mode the layout runs right here against A_0.ojn(); otherwise the context gets
        /// this renderer through 鏈 and handles it itself. BufferedCellLayout overrides this to
        /// bracket the call.
        /// </summary>
        internal virtual void MeasureCell(RenderContext A_0, 뚌 A_1)
        {
            if (A_0.IsCompact())
            {
                this.LayoutCell(A_0.ojn(), A_1);
            }
            else
            {
                A_0.鏈(this);
            }
        }
        #endregion

        #region LayoutCell
        internal void LayoutCell(詥 A_0, 뚌 A_1)
        {
            // Tells the 뚌 object whether this content kind is anything other than MeasureText,
            // before any glyph is added.
            A_1.rkk(!(this.bwg() == 蚒.MeasureText));
            TextBlock dxt = this.GetTextBlock();
            蚒 gam = this.㣾();
            CellCollection ady = this.㞧();
            // The font with the largest roj() supplies the insets for the whole cell. num is the
            // olm+oln pair that the width limit loses, and num2 is the olo+olk pair that the
            // height limit loses.
            랗 top = this.FindWidestFont(A_0, ady);
            踸 olp = top.rop(A_0, gam);
            float num = olp.olm() + olp.oln();
            float num2 = olp.olo() + olp.olk();
            // Fallback line metric; it stays the font's roj() when layout is skipped and is
            // replaced by WidestLine() after a real layout.
            double num3 = top.roj();
            bool flag = this.IsVisible();
            bool flag2 = this.ず();
            bool flag3 = this.㗪();
            bool flag4 = this.㒆();
            bool flag5 = this.㔸();
            // When 㔸() holds, the run index from GetRun(0) reaches LayoutCells, which calls
            // rkn(false) only for the character whose running count equals it. The value -1
            // matches no count, so every character then gets rkn(true).
            int num4 = (!flag5) ? (-1) : this.GetRun(0);
            bool flag6 = this.IsClipped();
            int num5 = this.NegativeRotation();
            // Line count defaults to 1, so later products such as num3 * num6 never collapse to
            // zero just because no lines were counted.
            int num6 = 1;
            double num7 = 0.0;
            double num8 = 0.0;
            double num9 = 0.0;
            double num10 = 0.0;
            double num11;
            double num12;
            // When ず() is true both limits start at zero, and zero means "no limit" in the checks
            // below.
            if (flag2)
            {
                num11 = 0.0;
                num12 = 0.0;
            }
            else
            {
                num11 = (double)this.㫈();
                num12 = (double)this.㬡();
            }
            // flag7 turns false when the insets eat a whole limit. Example: a width limit of 10
            // with insets 6+6 leaves -2, so no text is laid out and the block is only flushed and
            // cleared.
            bool flag7 = true;
            // A zero limit is left at zero and not reduced by the insets, because zero stands for
            // unbounded here.
            if (num11 != 0.0)
            {
                num11 -= (double)num;
                if (num11 <= 0.0)
                {
                    flag7 = false;
                }
            }
            if (num12 != 0.0)
            {
                num12 -= (double)num2;
                if (num12 <= 0.0)
                {
                    flag7 = false;
                }
            }
            if (flag7)
            {
                도 num13 = 도.None;
                bool flag8;
                // Visible text keeps both limits and may get an overflow mode; other text drops
                // the height limit and sets flag8, which ConfigureLayout stores so CommitLine may
                // keep a line that passes the height limit by clamping the total.
                if (flag)
                {
                    if (flag4)
                    {
                        // With flag4 the width limit is dropped, so nothing wraps on width.
                        num11 = 0.0;
                    }
                    else if (!flag2)
                    {
                        if (flag3 && !this.IsBold())
                        {
                            // For flag3 without IsBold, 셸.odg rotates the limit pair by the angle
                            // num5, so the limits follow the direction the text is drawn in.
                            셸.odg((double)num5, ref num11, ref num12);
                        }
                    }
                    if (this.IsFocusable())
                    {
                        // Overflow handling is only turned on for IsFocusable: Character when コ()
                        // is true, otherwise Word. RenderLines later uses this mode to trim the
                        // last line.
                        num13 = this.コ() ? 도.Character : 도.Word;
                    }
                    flag8 = false;
                }
                else
                {
                    if (flag4)
                    {
                        // Without visibility and with flag4, both limits go, so the block grows
                        // freely in both directions.
                        num11 = (num12 = 0.0);
                    }
                    else
                    {
                        num12 = 0.0;
                    }
                    flag8 = true;
                }
                // flag9 and flag10 remember whether a real limit exists. After this point a
                // missing limit is +Infinity, so the comparisons in LayoutCells and CommitLine can
                // never trip on it.
                bool flag9 = num11 > 0.0;
                bool flag10 = num12 > 0.0;
                if (!flag9)
                {
                    num11 = double.PositiveInfinity;
                }
                if (!flag10)
                {
                    num12 = double.PositiveInfinity;
                }
                덫 a;
                덫 ahe;
                // Rotation, flag4 and flag5 may override the plain alignments; the resolved pair
                // drives both line placement and the distributed spacing in the block.
                this.ResolveJustification(this.GetHorizontalAlignment(), this.GetVerticalAlignment(), (double)num5, flag3, flag4, flag5, out a, out ahe);
                // ConfigureLayout flushes and clears the previous layout before storing the new
                // settings, so it must come before LayoutCells. CompleteLayout then commits the
                // last open line; without it the final line would never be counted.
                dxt.ConfigureLayout(A_1, a, ahe, num13, flag6, flag4, flag8, num11, num12);
                dxt.LayoutCells(A_0, A_1, ady, num4);
                dxt.CompleteLayout(A_1);
                // WidestLine is the largest roj() among the committed lines' fonts. MaxLineWidth
                // is the largest summed glyph advance of any committed line, and TotalWidth is the
                // sum of the lines' roj() values.
                num3 = dxt.WidestLine();
                num7 = dxt.MaxLineWidth();
                if (flag4)
                {
                    // With flag4 the measured advance grows by half: 40 becomes 60.
                    num7 *= 1.5;
                }
                num8 = dxt.TotalWidth();
                num6 = Math.Max(dxt.LineCount(), 1);
                // Stores whether the block stopped early because text did not fit, so later code
                // can tell truncated text apart.
                this.osc(dxt.IsOverflowed());
                // Measured sizes never exceed a real limit. Example: a limit of 96 and a measure
                // of 120 store 96.
                if (flag9)
                {
                    num7 = Math.Min(num7, num11);
                }
                if (flag10)
                {
                    num8 = Math.Min(num8, num12);
                }
                if (flag)
                {
                    // When ady.ofj() is false, the stacked size is rebuilt as line metric times
                    // line count (15 × 3 = 45) instead of the block's summed total.
                    if (!ady.ofj())
                    {
                        num8 = num3 * num6;
                    }
                    // For autosized text wrapped per character, more than one line clears osa, and
                    // osl receives the negation of コ().
                    if (this.IsAutoSize() && num13 == 도.Character)
                    {
                        if (num6 > 1)
                        {
                            this.osa(false);
                        }
                        this.osl(!this.コ());
                    }
                }
                else if (!flag4 && !flag6)
                {
                    num8 = num3 * num6;
                }
                // Outer sizes add the insets back onto the inner sizes, so the stored sizes
                // include padding while num7 and num8 stay inner.
                num9 = num7 + num;
                num10 = num8 + num2;
            }
            else
            {
                dxt.FlushAndClear(A_1);
            }
            double num14;
            double num15;
            double num16;
            double num17;
            double num18;
            double num19;
            double num20;
            double num21;
            // If the outer sizes are both zero, every stored size is zeroed, so skipped or empty
            // layouts report nothing.
            if (num9 == 0.0 && num10 == 0.0)
            {
                num14 = num15 = num16 = num17 = num18 = num19 = num20 = num21 = 0.0;
            }
            else
            {
                // num14 and num15 keep the unrotated outer size, num16 and num17 the outer size
                // that may be rotated, and num18 to num21 the same pair of copies for the inner
                // size.
                num18 = (num20 = num7);
                num19 = (num21 = num8);
                num14 = (num16 = num9);
                num15 = (num17 = num10);
                // For flag3, A_0.cab turns both the outer and the inner size by the angle num5, so
                // the stored extents describe the rotated box.
                if (flag3)
                {
                    A_0.cab((double)num5, ref num16, ref num17);
                    A_0.cab((double)num5, ref num20, ref num21);
                    // Unless 㐭() holds, each inset pair is summed, the two sums are turned the
                    // same way, and each rotated sum is split evenly over both sides of its axis.
                    // Example: a sum of 7 becomes 3.5 on each side before 셸.odg.
                    if (!this.㐭())
                    {
                        double row = olp.olm() + olp.oln();
                        double col = olp.olo() + olp.olk();
                        A_0.cab((double)num5, ref row, ref col);
                        float num22;
                        olp.oln(num22 = 셸.odg(row * 0.5));
                        olp.olm(num22);
                        olp.oll(num22 = 셸.odg(col * 0.5));
                        olp.olo(num22);
                    }
                }
            }
            // The stores run in a fixed order: the outer size, the rotated outer size, the inner
            // size, the rotated inner size, and then the (possibly rewritten) insets olp.
            this.osd(셸.odg(num14));
            this.ose(셸.odg(num15));
            this.orz(셸.odg(num16));
            this.SetAngle(셸.odg(num17));
            this.osd(num18);
            this.ose(num19);
            this.osc(셸.odg(num20));
            this.osb(셸.odg(num21));
            this.osd(olp);
            if (flag)
            {
                // Visible cells round their rotated outer extents up to whole units: 12.2 becomes
                // 13.
                this.byr((int)Math.Ceiling(num16));
                this.bym((int)Math.Ceiling(num17));
            }
            // The line count is stored only when a line metric exists; a zero metric means nothing
            // measurable was laid out, and the count stored is then 0.
            if (num3 > 0.0)
            {
                this.osc(num6);
            }
            else
            {
                this.osc(0);
            }
            this.osr(false);
        }
        #endregion

        #region RenderCell
        internal virtual void RenderCell(RenderContext A_0, 뚌 A_1)
        {
            // Draws with no 翷 and no 퉰 argument.
            this.DrawCell(A_0, A_1, null, null);
        }
        #endregion

        #region DrawCell
        internal virtual void DrawCell(RenderContext A_0, 뚌 A_1, 翷 A_2, 퉰 A_3)
        {
            // Only compact mode draws here. The cell is opened with 隐 on its bounds and closed
            // with 韴, and both calls frame all text drawing.
            if (A_0.IsCompact())
            {
                int left;
                int top;
                int right;
                int bottom;
                this.GetCellBounds(A_1.ⴹ(), out left, out top, out right, out bottom);
                A_0.隐(A_2, left, top, right, bottom);
                // The layout runs before dxt is read, so the text block below reflects this cell.
                this.RenderIfVisible(A_0, A_1);
                TextBlock dxt = this.GetTextBlock();
                if (dxt.HasLines())
                {
                    뗚 glyphSink = A_1.ⲇ();
                    bool flag = this.㗪();
                    bool flag2 = this.㒆();
                    bool flag3 = this.㔸();
                    bool flag4 = this.HasIndex();
                    踸 olp = this.Style();
                    int num = this.㭺();
                    double num2 = this.Right();
                    double num3 = this.Left();
                    float num4 = this.㨖();
                    float num5 = this.㩯();
                    int num6 = this.NegativeRotation();
                    덫 va = this.GetHorizontalAlignment();
                    덫 va2 = this.GetVerticalAlignment();
                    덫 ahe;
                    덫 ahe2;
                    this.ResolveJustification(va, va2, (double)num6, flag, flag2, flag3, out ahe, out ahe2);
                    // For distributed horizontal text the extent grows to at least the inner
                    // width. Example: right 100 with insets 2+2 gives 96, so lines are spread over
                    // 96 even if the text measured less.
                    if (ahe == 덫.Distributed)
                    {
                        float num7 = (float)(right - olp.olm() - olp.oln());
                        num2 = Math.Max(num2, (double)num7);
                        num4 = Math.Max(num4, num7);
                    }
                    // The vertical counterpart uses bottom minus olo and olk, so distributed rows
                    // spread over the whole inner height.
                    if (ahe2 == 덫.Distributed)
                    {
                        float num8 = (float)(bottom - olp.olo() - olp.olk());
                        num3 = Math.Max(num3, (double)num8);
                        num5 = Math.Max(num5, num8);
                    }
                    double num9;
                    double num10;
                    // The origin (num9, num10) comes from the unresolved alignments va and va2
                    // together with the stored extents num2 and num3.
                    this.ComputeAlignedOffset(ref olp, va, va2, (double)left, (double)top, (double)right, (double)bottom, num2, num3, (double)num, flag4, out num9, out num10);
                    // A clip is pushed when the text box overlaps the cell edges or the block's
                    // TotalWidth exceeds num3. The same flag later pops it, so the push and the
                    // pop stay paired.
                    bool flag5 = this.Overlaps((float)left, (float)top, (float)right, (float)bottom, num9, num10) || dxt.TotalWidth() > num3;
                    if (flag5)
                    {
                        헹 value = new 헹(left, top, right, bottom);
                        A_0.醲(value);
                    }
                    // For rotated text, the rotation is set up around the centre of the text box:
                    // an origin of (10,20) with extents 40×12 gives a centre of (30,26).
                    if (flag)
                    {
                        躑 cache = A_0.ojn().oiw();
                        double num11 = num9 + num2 / 2.0;
                        double num12 = num10 + num3 / 2.0;
                        cache.蝄(num6, num11, num12);
                        double num13;
                        double num14;
                        // A second origin, computed with the other extents num4 and num5, gives a
                        // second centre. The shift between the two centres goes to 螝, so the
                        // rotated box lines up with where those extents would place it.
                        this.ComputeAlignedOffset(ref olp, va, va2, (double)left, (double)top, (double)right, (double)bottom, (double)num4, (double)num5, (double)num, flag4, out num13, out num14);
                        double num17 = num13 + (double)num4 / 2.0;
                        double num18 = num14 + (double)num5 / 2.0;
                        double num19 = num17 - num11;
                        double num20 = num18 - num12;
                        cache.螝(num19, num20);
                        A_0.魮(cache);
                    }
                    // Lines are drawn with the glyph sink from A_1. The rotation pushed by 魮 is
                    // removed with 饘 before the clip is removed with 飿, so the two states unwind
                    // in reverse order.
                    dxt.RenderLines(A_0, glyphSink, num9, num10, num2, num3);
                    if (flag)
                    {
                        A_0.饘();
                    }
                    if (flag5)
                    {
                        A_0.飿();
                    }
                }
                A_0.韴(A_3, left, top, right, bottom);
            }
            else
            {
                // Non-compact contexts hand both arguments to 梬 instead of drawing here.
                this.梬(A_0, A_2, A_3);
            }
        }
        #endregion

        #region WriteCellLayout
        internal void WriteCellLayout(RenderContext A_0, 뚌 A_1, 购 A_2)
        {
            int left;
            int top;
            int right;
            int bottom;
            // Follows the same bounds, layout and origin steps as DrawCell, but uses the raw
            // alignments, so no distributed widening or justification override applies here.
            this.GetCellBounds(A_1.ⴹ(), out left, out top, out right, out bottom);
            this.RenderIfVisible(A_0, A_1);
            TextBlock dxt = this.GetTextBlock();
            if (dxt.HasLines())
            {
                踸 olp = this.Style();
                double num = this.Right();
                double num2 = this.Left();
                double num3;
                double num4;
                this.ComputeAlignedOffset(ref olp, this.GetHorizontalAlignment(), this.GetVerticalAlignment(), (double)left, (double)top, (double)right, (double)bottom, num, num2, (double)this.㭺(), this.HasIndex(), out num3, out num4);
                // Same clip test as DrawCell; the result travels with the run instead of pushing a
                // clip.
                bool flag = this.Overlaps((float)left, (float)top, (float)right, (float)bottom, num3, num4) || dxt.TotalWidth() > num2;
                // The origin becomes relative to the cell: an origin of 105 with left 100 gives 5.
                num3 -= (double)left;
                num4 -= (double)top;
                A_2.chh(dxt.FirstRun(), num3, num4, flag);
            }
        }
        #endregion

        #region GetFirstRun
        internal TextRun GetFirstRun()
        {
            TextBlock dxt = this.GetTextBlock();
            // Returns the empty TextRun.rhs when no line was committed, so callers need no
            // line-count check.
            return (!dxt.HasLines()) ? TextRun.rhs : dxt.FirstRun();
        }
        #endregion

        #region ProcessText
        internal void ProcessText(뗚 A_0)
        {
            // Passes every run's buffered glyphs in the block to the sink A_0.
            this.GetTextBlock().ProcessAllLines(A_0);
        }
        #endregion

        #region ProcessGlyphs
        internal int ProcessGlyphs(뗚 A_0, 둶[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
        {
            // The running index A_2 threads through every line and run of the block, and the final
            // index is returned.
            return this.GetTextBlock().ProcessLineGlyphs(A_0, A_1, A_2, A_3, ref A_4, A_5, A_6);
        }
        #endregion

        #region FindWidestFont
        private 랗 FindWidestFont(詥 A_0, CellCollection A_1)
        {
            랗 result = null;
            // Linear scan. On ties the earliest entry wins because the comparison is strict. An
            // empty collection leaves the result null.
            int num = A_1.ofg();
            for (int i = 0; i < num; i++)
            {
                랗 dv = A_0.cab(A_1.ofd(i));
                if (result == null || dv.roj() > result.roj())
                {
                    result = dv;
                }
            }
            return result;
        }
        #endregion

        #region FindTallestFont
        private 랗 FindTallestFont(詥 A_0, CellCollection A_1)
        {
            랗 result = null;
            int num = A_1.ofg();
            for (int i = 0; i < num; i++)
            {
                // Same scan, ranked by roi().
                랗 dv = A_0.cab(A_1.ofd(i));
                if (result == null || dv.roi() > result.roi())
                {
                    result = dv;
                }
            }
            return result;
        }
        #endregion

        #region 萣
        /// <summary>
        /// Runs the base reset, then clears the block only if it was already created; this reset
        /// never allocates one.
        /// </summary>
        internal override void 萣()
        {
            base.萣();
            if (this.bwu != null)
            {
                this.bwu.ClearState();
            }
        }
        #endregion

        #region GetTextBlock
        private TextBlock GetTextBlock()
        {
            // The block is created on first use and reused afterwards, so its lists and fields
            // persist between layouts until ClearState runs.
            if (this.bwu == null)
            {
                this.bwu = new TextBlock();
            }
            return this.bwu;
        }
        #endregion

        #region GetRunCount
        [System.Runtime.CompilerServices.SpecialName]
        protected int GetRunCount()
        {
            // Returns 0 without creating the block.
            if (this.bwu == null)
            {
                return 0;
            }
            return this.bwu.GetFirstLineRunCount();
        }
        #endregion

        #region GetHorizontalAlignment
        [System.Runtime.CompilerServices.SpecialName]
        protected 덫 GetHorizontalAlignment()
        {
            // Center, CenterAcrossSelection and Distributed all map to Center, and Right maps to
            // Right. Every other value, Justify included, falls to Left; ResolveJustification
            // turns Justify into Distributed separately.
            덫 result;
            switch (this.㚜())
            {
                case HAlign.Center:
                case HAlign.CenterAcrossSelection:
                case HAlign.Distributed:
                    result = 덫.Center;
                    return result;
                case HAlign.Right:
                    result = 덫.Right;
                    return result;
            }
            result = 덫.Left;
            return result;
        }
        #endregion

        #region GetVerticalAlignment
        [System.Runtime.CompilerServices.SpecialName]
        protected 덫 GetVerticalAlignment()
        {
            // The vertical axis reuses the same values: Left keeps the top and Right pushes to the
            // bottom in ComputeAlignedOffset. Top and Justify map to Left, Center and Distributed
            // to Center, and anything else to Right.
            덫 result;
            switch (this.VerticalAlign())
            {
                case VAlign.Top:
                case VAlign.Justify:
                    result = 덫.Left;
                    return result;
                case VAlign.Center:
                case VAlign.Distributed:
                    result = 덫.Center;
                    return result;
                default:
                    result = 덫.Right;
                    return result;
            }
        }
        #endregion

        #region GetCellBounds
        protected void GetCellBounds(芿 A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            this.菊(A_0, out A_1, out A_2, out A_3, out A_4);
            蚒 gam = this.bwg();
            // For content kinds other than the headers, Comment and TextBox, when IsVisible() is
            // false, the right and bottom bounds each grow by one unit.
            if (gam != 蚒.RowHeader && gam != 蚒.ColumnHeader && gam != 蚒.Comment && gam != 蚒.TextBox && !this.IsVisible())
            {
                A_3++;
                A_4++;
            }
        }
        #endregion

        #region GetCellBoundsF
        protected void GetCellBoundsF(芿 A_0, out double A_1, out double A_2, out double A_3, out double A_4)
        {
            int left;
            int top;
            int right;
            int bottom;
            this.GetCellBounds(A_0, out left, out top, out right, out bottom);
            // Only widens the integer bounds to double; no rounding is involved.
            A_1 = (double)left;
            A_2 = (double)top;
            A_3 = (double)right;
            A_4 = (double)bottom;
        }
        #endregion

        #region ComputeAlignedOffset
        protected void ComputeAlignedOffset(ref 踸 A_0, 덫 A_1, 덫 A_2, double A_3, double A_4, double A_5, double A_6, double A_7, double A_8, double A_9, bool A_10, out double A_11, out double A_12)
        {
            // The origin starts at left/top. A Right alignment adds the whole slack and Center
            // adds half of it. Example: A_3 = 10, A_5 = 100, A_7 = 40 gives 70 for Right and 40
            // for Center.
            A_11 = A_3;
            A_12 = A_4;
            switch (A_1)
            {
                case 덫.Right:
                    A_11 += A_5 - A_7;
                    break;
                case 덫.Center:
                    if (A_10)
                    {
                        // With A_10, centring ignores the left edge and uses A_9 as the centre: 50
                        // − 40/2 + 1 = 31.
                        A_11 = A_9 - A_7 / 2.0 + 1.0;
                    }
                    else
                    {
                        A_11 += (A_5 - A_7) / 2.0;
                    }
                    break;
            }
            switch (A_2)
            {
                case 덫.Right:
                    A_12 += A_6 - A_8;
                    break;
                case 덫.Center:
                    A_12 += (A_6 - A_8) / 2.0;
                    break;
            }
            double num;
            double num2;
            // Inset corrections are applied after the alignment, so insets shift the result for
            // every alignment.
            this.ComputeAlignmentOffset(ref A_0, A_1, A_2, out num, out num2);
            A_11 += num;
            A_12 += num2;
        }
        #endregion

        #region ComputeAlignmentOffset
        protected void ComputeAlignmentOffset(ref 踸 A_0, 덫 A_1, 덫 A_2, out double A_3, out double A_4)
        {
            // Left (the default) moves inward by the leading inset, Right moves back by the
            // trailing inset, and Center moves by the difference of the two. Example: olm 3 and
            // oln 1 give 2.
            float num = A_0.olm();
            float num2 = A_0.olo();
            float num3 = A_0.oln();
            float num4 = A_0.olk();
            // Any value other than Right and Center, Distributed included, takes the leading
            // inset.
            switch (A_1)
            {
                case 덫.Right:
                    A_3 = (double)(-num3);
                    break;
                case 덫.Center:
                    A_3 = Math.Abs(num - num3);
                    break;
                default:
                    A_3 = (double)num;
                    break;
            }
            switch (A_2)
            {
                case 덫.Right:
                    A_4 = (double)(-num4);
                    break;
                case 덫.Center:
                    A_4 = Math.Abs(num2 - num4);
                    break;
                default:
                    A_4 = (double)num2;
                    break;
            }
        }
        #endregion

        #region ResolveJustification
        protected void ResolveJustification(덫 A_0, 덫 A_1, double A_2, bool A_3, bool A_4, bool A_5, out 덫 A_6, out 덫 A_7)
        {
            // Both outputs start as the inputs, and only the cases below change them. flag5 forces
            // Left and flag4 forces Center on the horizontal axis; both keep the vertical value
            // unchanged.
            A_6 = A_0;
            A_7 = A_1;
            if (A_5)
            {
                A_6 = 덫.Left;
                return;
            }
            if (A_4)
            {
                A_6 = 덫.Center;
                return;
            }
            // Rotated text only changes alignment when IsStrikethrough is true; otherwise the
            // inputs pass through unchanged.
            if (A_3)
            {
                if (this.IsStrikethrough())
                {
                    // At 90 degrees the horizontal result copies the vertical alignment. Any other
                    // value, Distributed included, leaves A_6 as it was.
                    if (A_2 == 90.0)
                    {
                        switch (A_1)
                        {
                            case 덫.Left:
                                A_6 = 덫.Left;
                                return;
                            case 덫.Right:
                                A_6 = 덫.Right;
                                return;
                            case 덫.Center:
                                A_6 = 덫.Center;
                                return;
                            default:
                                return;
                        }
                    }
                    // At -90 degrees the vertical alignment is mirrored: Left becomes Right and
                    // Right becomes Left.
                    if (A_2 == -90.0)
                    {
                        switch (A_1)
                        {
                            case 덫.Left:
                                A_6 = 덫.Right;
                                return;
                            case 덫.Right:
                                A_6 = 덫.Left;
                                return;
                            case 덫.Center:
                                A_6 = 덫.Center;
                                return;
                            default:
                                return;
                        }
                    }
                    // Every other angle is centred.
                    A_6 = 덫.Center;
                    return;
                }
            }
            else
            {
                // Unrotated Justify on either axis becomes Distributed. RenderLines spreads
                // distributed horizontal slack over line-break runs and distributed vertical slack
                // between lines.
                if (this.㚜() == HAlign.Justify)
                {
                    A_6 = 덫.Distributed;
                }
                if (this.VerticalAlign() == VAlign.Justify)
                {
                    A_7 = 덫.Distributed;
                }
            }
        }
        #endregion

        #region BufferedCellLayout
        internal class BufferedCellLayout : CellTextRenderer, 뗚
        {
            internal BufferedCellLayout()
            {
                // The shared LayoutCache is reset with ece() each time an instance is built, so
                // any glyphs held from a previous element are gone.
                LayoutCache.ece();
            }

            #region MeasureCell
            internal override void MeasureCell(RenderContext A_0, 뚌 A_1)
            {
                // The bracketing applies only when ojn().ohf is set; otherwise this behaves
                // exactly like the base class.
                if (A_0.ojn().ohf)
                {
                    bool A_2;
                    // A_2 records whether Enter changed any state, so Exit undoes only what Enter
                    // did.
                    this.EnterMeasureMode(A_0, false, out A_2);
                    if (A_0.IsCompact())
                    {
                        // In compact mode the cache is touched with ebu() and this object is
                        // passed to A_1.rkl before the base measure runs.
                        LayoutCache.ebu();
                        A_1.rkl(this);
                    }
                    base.MeasureCell(A_0, A_1);
                    this.ExitMeasureMode(A_0, false, A_2);
                }
                else
                {
                    base.MeasureCell(A_0, A_1);
                }
            }
            #endregion

            #region DrawCell
            internal override void DrawCell(RenderContext A_0, 뚌 A_1, 翷 A_2, 퉰 A_3)
            {
                if (A_0.ojn().ohf)
                {
                    bool A_4;
                    // Same bracket as MeasureCell, with true passed to bwh and without the cache
                    // call.
                    this.EnterMeasureMode(A_0, true, out A_4);
                    if (A_0.IsCompact())
                    {
                        A_1.rkl(this);
                    }
                    base.DrawCell(A_0, A_1, A_2, A_3);
                    this.ExitMeasureMode(A_0, true, A_4);
                }
                else
                {
                    base.DrawCell(A_0, A_1, A_2, A_3);
                }
            }
            #endregion

            #region EnterMeasureMode
            private void EnterMeasureMode(RenderContext A_0, bool A_1, out bool A_2)
            {
                // State changes only happen outside compact mode: bwh gets A_1, and 褁 and 骼
                // receive this object.
                if (!A_0.IsCompact())
                {
                    this.bwh(A_1);
                    A_0.褁(this);
                    A_0.骼(this);
                    A_2 = true;
                    return;
                }
                A_2 = false;
            }
            #endregion

            #region ExitMeasureMode
            private void ExitMeasureMode(RenderContext A_0, bool A_1, bool A_2)
            {
                // 騊 and the second bwh call only run when Enter reported that it changed state.
                if (A_2)
                {
                    A_0.騊(this);
                    this.bwh(A_1);
                }
            }
            #endregion

            #region bxf
            [System.Runtime.CompilerServices.SpecialName]
            bool 뗚.bxf()
            {
                // Returning false means TextBlock.FlushAndClear skips ProcessAllLines for this
                // sink, so runs are not flushed through it on clear.
                return false;
            }
            #endregion

            #region bxf
            int 뗚.bxf(ref 둶 A_0, int A_1, int A_2)
            {
                // Each glyph is appended to LayoutCache. For a run that already has glyphs (A_2
                // non-zero) the start index stays; for a new run it becomes the appended slot.
                // Example: with 7 glyphs cached, a run's first glyph gets start index 7.
                LayoutCache.ebu(A_0);
                if (A_2 != 0)
                {
                    return A_1;
                }
                return LayoutCache.ebz() - 1;
            }
            #endregion

            #region bxf
            void 뗚.bxf(int A_0, out 둶 A_1)
            {
                // Returns the cached glyph stored at A_0.
                A_1 = LayoutCache.ebu(A_0);
            }
            #endregion

            #region bxf
            void 뗚.bxf(int A_0, out int A_1, out double A_2)
            {
                // Reads rfv and rfw of a cached glyph. IsSameRun compares the rfv values of two
                // runs glyph by glyph.
                둶[] array = LayoutCache.ecb();
                A_1 = array[A_0].rfv;
                A_2 = array[A_0].rfw;
            }
            #endregion

            #region bxf
            void 뗚.bxf(int A_0, out ushort A_1, out double A_2)
            {
                둶[] array = LayoutCache.ecb();
                A_1 = array[A_0].rfx;
                A_2 = array[A_0].rfw;
            }
            #endregion

            #region bxf
            void 뗚.bxf(int A_0, out double A_1, out bool A_2)
            {
                // Returns the glyph's rfw and rgc(); ApplySpacing reads them as a width and the
                // isSpace test when trimming.
                둶[] array = LayoutCache.ecb();
                A_1 = array[A_0].rfw;
                A_2 = array[A_0].rgc();
            }
            #endregion

            #region bxf
            /// <summary>
            /// Does nothing here, so FlushGlyphs on a run only resets the run's own start, length
            /// and flag.
            /// </summary>
            void 뗚.bxf(int A_0, int A_1)
            {
            }
            #endregion

            #region bxf
            int 뗚.bxf(ref int A_0, ref int A_1, 둶[] A_2, int A_3, int A_4, ref int A_5, int A_6, int A_7)
            {
                // Returns -1 whatever the inputs, and leaves the references untouched.
                return -1;
            }
            #endregion
        }
        #endregion

        #region WrappedTextLayout
        internal partial class WrappedTextLayout : CellTextRenderer
        {
            #region GetContentKind
            [System.Runtime.CompilerServices.SpecialName]
            internal override 蚒 GetContentKind()
            {
                // rgx starts as Text and is overwritten by both layout entry points below.
                return this.rgx;
            }
            #endregion

            #region ComputeRowHeight
            internal int ComputeRowHeight(詥 A_0, 蚒 A_1, 我 A_2)
            {
                // The row height is the font's roj() plus its vertical insets for HeaderText,
                // converted by ois. Example: 15 + 2 + 2 = 19 is passed to ois.
                랗 sfp = A_0.cab(A_2);
                踸 olp = sfp.rop(A_0, 蚒.HeaderText);
                double j = sfp.roj() + (olp.olo() + olp.olk());
                return A_0.ois(j);
            }
            #endregion

            #region LayoutTextWithWidth
            internal void LayoutTextWithWidth(詥 A_0, 뚌 A_1, 蚒 A_2, 我 A_3, string A_4, bool A_5, bool A_6, double A_7, double A_8, out double A_9, out double A_10)
            {
                this.rgx = A_2;
                // Both outputs are zeroed first, so every early return reports an empty size.
                A_9 = A_10 = 0.0;
                double num = A_7;
                double num2 = A_8;
                bool flag = num > 0.0;
                bool flag2 = num2 > 0.0;
                // Quick path: without A_5 the font measures the string directly. A limit that the
                // insets use up ends the call with 0,0, and a missing limit becomes +Infinity.
                if (!A_5)
                {
                    랗 dv = A_0.cab(A_3);
                    踸 olp = dv.rop(A_0, A_2);
                    float num3 = olp.olm() + olp.oln();
                    float num4 = olp.olo() + olp.olk();
                    if (flag)
                    {
                        num -= (double)num3;
                        if (num <= 0.0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        num = double.PositiveInfinity;
                    }
                    if (flag2)
                    {
                        num2 -= (double)num4;
                        if (num2 <= 0.0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        num2 = double.PositiveInfinity;
                    }
                    // When rop measures successfully, the sizes are clamped to the reduced limits
                    // and the insets are added back. Example: limit 100, insets 4, measure 120
                    // gives min(120, 96) + 4 = 100.
                    if (dv.rop(A_0, A_4, out A_9, out A_10, num))
                    {
                        if (flag)
                        {
                            A_9 = Math.Min(A_9, num);
                        }
                        if (flag2)
                        {
                            A_10 = Math.Min(A_10, num2);
                        }
                        A_9 += (double)num3;
                        A_10 += (double)num4;
                        return;
                    }
                }
                // The full path restores the original limits, with 0 standing for unbounded,
                // because LayoutCell subtracts the insets again from the limits it reads.
                if (flag)
                {
                    num = A_7;
                }
                else
                {
                    num = 0.0;
                }
                if (flag2)
                {
                    num2 = A_8;
                }
                else
                {
                    num2 = 0.0;
                }
                // 萣 clears the previous lines before the font and text are set, so no runs from an
                // earlier call survive.
                this.萣();
                this.osd(A_3);
                this.osd(A_4);
                if (A_5)
                {
                    // A_5 sets ose to 255 before layout.
                    this.ose(255);
                }
                this.orz(셸.odg(num));
                this.SetAngle(셸.odg(num2));
                // The stored sizes that LayoutCell writes back become the outputs.
                this.LayoutCell(A_0, A_1);
                A_9 = (double)this.㫈();
                A_10 = (double)this.㬡();
            }
            #endregion

            #region LayoutRichText
            internal void LayoutRichText(詥 A_0, 뚌 A_1, 蚒 A_2, RichTextSpan[] A_3, ref EscapedNameBuffer A_4, 我 A_5, int A_6, double A_7, out double A_8, out double A_9)
            {
                this.rgx = A_2;
                // Same reset, then the rich runs are installed with their span array and buffer
                // before the width is set.
                this.萣();
                this.SetRuns(ref A_4, A_3, A_5);
                this.ose(A_6);
                this.orz(셸.odg(A_7));
                // The second value passed is 0f, and a zero limit counts as unbounded in
                // LayoutCell, so only A_7 can constrain the text.
                this.SetAngle(0f);
                this.LayoutCell(A_0, A_1);
                A_8 = (double)this.㫈();
                A_9 = (double)this.㬡();
            }
            #endregion

            public WrappedTextLayout()
            {
                this.rgx = 蚒.Text;
            }
        }
        #endregion

        #region TextLine
        internal partial class TextLine
        {
            internal TextLine()
            {
                // rgz holds the runs in order. rhd is the summed glyph advance of the finished
                // runs. rhb is the font with the largest roj() seen while runs were pending. rha
                // and rhc are the font and colour for the next run.
                this.rgz.ece();
            }

            #region RunCount
            [System.Runtime.CompilerServices.SpecialName]
            internal int RunCount()
            {
                return this.rgz.ebz();
            }
            #endregion

            #region HasRuns
            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasRuns()
            {
                return this.RunCount() > 0;
            }
            #endregion

            #region Runs
            [System.Runtime.CompilerServices.SpecialName]
            internal TextRun[] Runs()
            {
                return this.rgz.ecb();
            }
            #endregion

            #region Width
            [System.Runtime.CompilerServices.SpecialName]
            internal double Width()
            {
                // Returns the roj() of the line's largest font. TextBlock sums it into TotalWidth,
                // and RenderLines steps down by it between lines.
                return this.rhb.roj();
            }
            #endregion

            #region Height
            [System.Runtime.CompilerServices.SpecialName]
            internal double Height()
            {
                // Returns the summed advance; the run still pending on the 뚌 object is not
                // included until AccumulatePendingRun folds it in.
                return this.rhd;
            }
            #endregion

            #region LineBreakCount
            [System.Runtime.CompilerServices.SpecialName]
            internal int LineBreakCount()
            {
                // Counts the marker runs that AppendRunGlyph inserts. Example: 2 markers split a
                // distributed line's slack in two.
                int num = 0;
                for (int i = 0; i < this.RunCount(); i++)
                {
                    if (this.Runs()[i].IsLineBreak())
                    {
                        num++;
                    }
                }
                return num;
            }
            #endregion

            #region FirstRun
            [System.Runtime.CompilerServices.SpecialName]
            internal TextRun FirstRun()
            {
                if (this.RunCount() <= 0)
                {
                    // An empty line yields the empty TextRun.rhs instead of indexing.
                    return TextRun.rhs;
                }
                return this.Runs()[0];
            }
            #endregion

            #region AppendRunGlyph
            internal void AppendRunGlyph(뚌 A_0, ref 둶 A_1, bool A_2)
            {
                // In distributed mode, a glyph for which rgc() is false, arriving after a wrapped
                // run, closes that run and inserts the shared rht marker. RenderRuns widens every
                // marker by the distributed gap.
                if (A_2 && !A_1.rgc() && this.RunCount() > 0 && this.Runs()[this.RunCount() - 1].IsWrapped())
                {
                    this.AccumulatePendingRun(A_0);
                    this.rgz.ebu(TextRun.rht);
                }
                // When no run is pending, a fresh run with the current font and colour is added;
                // its index is handed to rkl before the add, so it equals the new run's position.
                if (!A_0.rko())
                {
                    A_0.rkl(this.RunCount());
                    TextRun run = TextRun.rhs;
                    run.SetLayout(this.rha, this.rhc);
                    this.rgz.ebu(run);
                }
                int num = A_0.rkt();
                bool flag;
                // Indexing the array and calling the method directly changes the stored struct in
                // place, whereas a copied local would lose the update.
                this.Runs()[num].AppendGlyphToRun(A_0, ref A_1, out flag);
                if (flag)
                {
                    // When the run reports a break point, three values are recorded for a later
                    // split: the run index, the line's font, and the line's advance up to the
                    // break.
                    A_0.rkn(num);
                    A_0.rkk(this.rhb);
                    A_0.rkl(this.rhd + A_0.rkw());
                }
            }
            #endregion

            #region ExpandRuns
            internal void ExpandRuns(뗚 A_0, 도 A_1, double A_2)
            {
                // num starts at 3, and num3 is three times rfw of the glyph the run's font
                // returns. The loop walks from the last run backwards.
                int num = 3;
                int num2 = this.RunCount();
                while (num2-- > 0)
                {
                    TextRun run = this.Runs()[num2];
                    둶 a;
                    run.Layout().rop(out a);
                    double num3 = a.rfw * num;
                    double num4 = run.GetAdjustedWidth();
                    // A run is kept and respaced in three cases: in Character mode, when num3 fits
                    // in A_2 minus this line's advance, or when it is the first run. A run at
                    // least num3 wide is also kept. Example: A_2 100, advance 95, rfw 4 gives 12 >
                    // 5, so only a run at least 12 wide or the first run qualifies.
                    bool flag = A_1 == 도.Character || num3 <= A_2 - this.Height();
                    bool flag2 = num2 == 0;
                    if (flag | flag2 || num3 <= num4)
                    {
                        run.ApplySpacing(A_0, ref a, ref num, ref num3, flag, flag2);
                        double num5 = run.GetAdjustedWidth();
                        // The line advance follows any width change ApplySpacing made to the run.
                        if (num4 != num5)
                        {
                            this.rhd -= num4 - num5;
                        }
                        run.SetSpacer(true);
                        // run is a copy of the array element, so it must be written back, or the
                        // spacing and the spacer flag are lost.
                        this.Runs()[num2] = run;
                        return;
                    }
                    // A run that cannot take the marker glyphs is removed whole, and its width
                    // leaves the line advance.
                    this.rgz.ebv(num2);
                    this.rhd -= num4;
                }
            }
            #endregion

            #region FinishLine
            internal void FinishLine(뚌 A_0)
            {
                if (this.RunCount() > 0)
                {
                    // The last run is marked measured first, which lets it become trimmable. When
                    // no run is pending its trailing rgc() glyphs are then taken off the advance.
                    this.Runs()[this.RunCount() - 1].MarkMeasured();
                    if (!A_0.rko())
                    {
                        this.rhd -= this.Runs()[this.RunCount() - 1].GetTrailingSpace();
                    }
                }
                this.AccumulatePendingRun(A_0);
            }
            #endregion

            #region SplitLine
            internal void SplitLine(뚌 A_0, out TextLine A_1)
            {
                // A break index of -1 means no break point was recorded, and the line is simply
                // finished.
                int num = A_0.rkr();
                if (num != -1)
                {
                    TextRun run;
                    // The break run is split, and the line's advance and font are reset to the
                    // values recorded at the break point.
                    this.Runs()[num].SplitRun(A_0, out run);
                    this.rhd = A_0.rks();
                    this.rhb = A_0.rku();
                    A_1 = new TextLine();
                    // The pending-run state on A_0 is reset before the tail runs move, so each
                    // AppendRun below starts a new pending run.
                    A_0.rkk();
                    if (!run.HasNoLength())
                    {
                        A_1.AppendRun(A_0, ref run);
                    }
                    int num2 = this.RunCount();
                    int num3 = num + 1;
                    for (int i = num3; i < num2; i++)
                    {
                        TextRun run2 = this.Runs()[i];
                        // Only the first run after the break is dropped when it is a marker, so
                        // the new line never starts with a distributed gap.
                        if (i > num3 || !run2.IsLineBreak())
                        {
                            A_1.AppendRun(A_0, ref run2);
                        }
                    }
                    // A new line that received no runs takes over this line's font and colour.
                    if (A_1.rha == null)
                    {
                        A_1.SetPendingLayout(A_0, this.rha, this.rhc);
                    }
                    // The moved runs are removed from this line. Example: with 5 runs and a break
                    // at 2, ecf(3, 2) removes runs 3 and 4.
                    if (num3 < num2)
                    {
                        this.rgz.ecf(num3, num2 - num3);
                    }
                    // Clearing rha leaves this line with no font for a next run.
                    this.rha = null;
                    return;
                }
                A_1 = null;
                this.FinishLine(A_0);
            }
            #endregion

            #region GetWidthAt
            internal double GetWidthAt(뚌 A_0)
            {
                // Adds the pending run's full accumulated width, trailing rgc() glyphs included,
                // to the finished advance; LayoutCells compares this total with the width limit.
                double num = this.Height();
                if (A_0.rko())
                {
                    num += this.Runs()[A_0.rkt()].GetAccumulatedWidth();
                }
                return num;
            }
            #endregion

            #region RenderRuns
            internal void RenderRuns(RenderContext A_0, 뗚 A_1, double A_2, double A_3, double A_4)
            {
                for (int i = 0; i < this.RunCount(); i++)
                {
                    // A marker run draws nothing and only advances x by the distributed gap A_4.
                    if (this.Runs()[i].IsLineBreak())
                    {
                        A_2 += A_4;
                    }
                    else
                    {
                        // Each real run is drawn with the line's largest font and advances x by
                        // its adjusted width, so trailing trimmed glyphs take no space.
                        A_2 += this.Runs()[i].RenderRunWithLayout(A_0, A_1, this.rhb, A_2, A_3);
                    }
                }
            }
            #endregion

            #region SetPendingLayout
            internal void SetPendingLayout(뚌 A_0, 랗 A_1, SpreadsheetGear.Color A_2)
            {
                // A pending run is folded into the advance before the font changes, so it is not
                // counted later under the new font. The larger-roj() font is kept as the line
                // font.
                if (A_0.rko())
                {
                    this.AccumulatePendingRun(A_0);
                    if (this.rhb == null || A_1.roj() > this.rhb.roj())
                    {
                        this.rhb = A_1;
                    }
                }
                else
                {
                    // With no run pending, the line font is replaced outright, even by a smaller
                    // one.
                    this.rhb = A_1;
                }
                this.rha = A_1;
                this.rhc = A_2;
            }
            #endregion

            #region ProcessRunGlyphs
            internal int ProcessRunGlyphs(뗚 A_0, 둶[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
            {
                for (int i = 0; i < this.RunCount(); i++)
                {
                    // The glyph index threads through every run in order.
                    A_2 = this.Runs()[i].ShapeRunGlyphs(A_0, A_1, A_2, A_3, ref A_4, A_5, A_6);
                }
                return A_2;
            }
            #endregion

            #region ProcessAllRuns
            internal void ProcessAllRuns(뗚 A_0)
            {
                for (int i = 0; i < this.RunCount(); i++)
                {
                    this.Runs()[i].FlushGlyphs(A_0);
                }
            }
            #endregion

            #region AppendRun
            private void AppendRun(뚌 A_0, ref TextRun A_1)
            {
                // The moved run's font becomes current, and its index becomes the pending run, so
                // its width is counted when the line next accumulates.
                this.SetPendingLayout(A_0, A_1.Layout(), A_1.Color());
                A_0.rkl(this.RunCount());
                this.rgz.ebu(A_1);
            }
            #endregion

            #region AccumulatePendingRun
            private void AccumulatePendingRun(뚌 A_0)
            {
                if (A_0.rko())
                {
                    // rkq selects the full accumulated width; otherwise the adjusted width is
                    // used. Example: 30 accumulated with 4 trailing space counts 26. rkl() then
                    // clears the pending state.
                    if (A_0.rkq())
                    {
                        this.rhd += this.Runs()[A_0.rkt()].GetAccumulatedWidth();
                    }
                    else
                    {
                        this.rhd += this.Runs()[A_0.rkt()].GetAdjustedWidth();
                    }
                    A_0.rkl();
                }
            }
            #endregion
        }
        #endregion

        #region TextRun
        internal partial struct TextRun
        {
            static TextRun()
            {
                // rht is the shared marker run; only its LineBreak flag is set here.
                rht.SetLineBreak(true);
            }

            #region Layout
            [System.Runtime.CompilerServices.SpecialName]
            internal 랗 Layout()
            {
                return this.rhl;
            }
            #endregion

            #region StartIndex
            [System.Runtime.CompilerServices.SpecialName]
            internal int StartIndex()
            {
                return this.rhp;
            }
            #endregion

            #region SetStartIndex
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetStartIndex(int A_0)
            {
                this.rhp = A_0;
            }
            #endregion

            #region Length
            [System.Runtime.CompilerServices.SpecialName]
            internal int Length()
            {
                return this.rhq;
            }
            #endregion

            #region SetLength
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetLength(int A_0)
            {
                // Lengths are stored as ushort, so only 0 to 65535 are kept as given.
                this.rhq = (ushort)A_0;
            }
            #endregion

            #region VisibleLength
            [System.Runtime.CompilerServices.SpecialName]
            internal int VisibleLength()
            {
                int result;
                // A spacer counts three extra positions on top of its glyphs.
                if (!this.IsSpacer())
                {
                    result = this.Length();
                }
                else
                {
                    result = this.Length() + 3;
                }
                return result;
            }
            #endregion

            #region Color
            [System.Runtime.CompilerServices.SpecialName]
            internal SpreadsheetGear.Color Color()
            {
                return this.rhm;
            }
            #endregion

            #region HasNoLength
            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasNoLength()
            {
                return this.Length() == 0;
            }
            #endregion

            #region IsSpacer
            [System.Runtime.CompilerServices.SpecialName]
            internal bool IsSpacer()
            {
                return (this.rhr & RunFlags.Spacer) != 0;
            }
            #endregion

            #region SetSpacer
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetSpacer(bool A_0)
            {
                if (A_0)
                {
                    this.rhr |= RunFlags.Spacer;
                    return;
                }
                this.rhr &= ~RunFlags.Spacer;
            }
            #endregion

            #region IsLineBreak
            [System.Runtime.CompilerServices.SpecialName]
            internal bool IsLineBreak()
            {
                return (this.rhr & RunFlags.LineBreak) != 0;
            }
            #endregion

            #region SetLineBreak
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetLineBreak(bool A_0)
            {
                if (A_0)
                {
                    this.rhr |= RunFlags.LineBreak;
                    return;
                }
                this.rhr &= ~RunFlags.LineBreak;
            }
            #endregion

            #region IsWrapped
            [System.Runtime.CompilerServices.SpecialName]
            internal bool IsWrapped()
            {
                return (this.rhr & RunFlags.Wrapped) != 0;
            }
            #endregion

            #region SetWrapped
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetWrapped(bool A_0)
            {
                if (A_0)
                {
                    this.rhr |= RunFlags.Wrapped;
                    return;
                }
                this.rhr &= ~RunFlags.Wrapped;
            }
            #endregion

            #region LayoutWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal double LayoutWidth()
            {
                return this.rhl.roj();
            }
            #endregion

            #region GetAdjustedWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal double GetAdjustedWidth()
            {
                // A run counts as trimmable when it is both measured and wrapped. It then reports
                // rhn, its width before the trailing rgc() glyphs; otherwise it reports its full
                // width rho.
                if (this.IsTrimmable())
                {
                    return this.rhn;
                }
                return this.GetAccumulatedWidth();
            }
            #endregion

            #region GetTrailingSpace
            [System.Runtime.CompilerServices.SpecialName]
            internal double GetTrailingSpace()
            {
                // This is zero unless the run is trimmable.
                return this.GetAccumulatedWidth() - this.GetAdjustedWidth();
            }
            #endregion

            #region GetAccumulatedWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal double GetAccumulatedWidth()
            {
                return this.rho;
            }
            #endregion

            #region AppendGlyphToRun
            internal void AppendGlyphToRun(뚌 A_0, ref 둶 A_1, out bool A_2)
            {
                A_2 = false;
                double num = this.rho + A_1.rfw;
                // For a glyph with rgc() true, the first of a sequence saves the current width as
                // rhn. Each one records a break after it (length + 1) and sets BreakAfter.
                // Example: "ab " with advances of 5 gives rhn 10 and rho 15.
                if (A_1.rgc())
                {
                    if (!this.IsWrapped())
                    {
                        A_0.rkk(this.rhn = this.rho);
                        this.SetWrapped(true);
                    }
                    A_0.rkk(this.Length() + 1);
                    this.SetBreakAfter(true);
                    A_2 = true;
                }
                else
                {
                    // A dash character (UnicodeCategory.DashPunctuation) also records a break
                    // after itself, but rhn includes the dash and BreakAfter stays false, so the
                    // dash is kept on the split line.
                    if (A_1.rga() == System.Globalization.UnicodeCategory.DashPunctuation)
                    {
                        A_0.rkk(this.rhn = num);
                        A_0.rkk(this.Length() + 1);
                        this.SetBreakAfter(false);
                        A_2 = true;
                    }
                    else if (this.IsWrapped())
                    {
                        A_0.rkk(this.rho);
                    }
                    this.SetWrapped(false);
                }
                this.rho = num;
                // Glyphs are stored and counted only when rkp() holds. The sink fixes the run's
                // start index from its first glyph.
                if (A_0.rkp())
                {
                    뗚 ws = A_0.ⲇ();
                    if (ws != null)
                    {
                        this.SetStartIndex(ws.bxf(ref A_1, this.StartIndex(), this.Length()));
                        this.SetGlyphBuffer(true);
                    }
                    int length = this.Length();
                    this.SetLength(length + 1);
                }
            }
            #endregion

            #region SplitRun
            internal void SplitRun(뚌 A_0, out TextRun A_1)
            {
                int num = this.Length();
                int num2 = A_0.rkv();
                // The split index comes from A_0. Example: start 40, length 10, split 6 gives a
                // tail of start 46 and length 4; rho 50 with a break advance of 30 leaves the tail
                // 20 wide.
                if (num2 < num)
                {
                    A_1 = rhs;
                    int num3 = num - num2;
                    int num4 = this.StartIndex() + num2;
                    double rkw = A_0.rkw();
                    A_1.SetLayout(this.rhl, this.rhm);
                    A_1.SetGlyphBuffer(this.HasGlyphBuffer());
                    A_1.SetStartIndex(num4);
                    A_1.SetLength(num3);
                    A_1.rho = this.rho - rkw;
                    this.rho = rkw;
                    this.SetLength(this.Length() - num3);
                    // If the head ended on rgc() glyphs, it is set wrapped so its trailing glyphs
                    // are trimmed later.
                    if (this.HasBreakAfter())
                    {
                        this.SetWrapped(true);
                    }
                }
                else
                {
                    A_1 = rhs;
                }
                // The head is marked measured on both paths.
                this.MarkMeasured();
            }
            #endregion

            #region ApplySpacing
            internal bool ApplySpacing(뗚 A_0, ref 둶 A_1, ref int A_2, ref double A_3, bool A_4, bool A_5)
            {
                int num = this.StartIndex() + this.Length();
                double width;
                bool isSpace;
                // A trimmable run first drops its trailing isSpace glyphs and returns to its
                // untrimmed width rhn.
                if (this.IsTrimmable())
                {
                    while (--num >= this.StartIndex())
                    {
                        A_0.bxf(num, out width, out isSpace);
                        if (!isSpace)
                        {
                            break;
                        }
                        this.SetLength(this.Length() - 1);
                    }
                    this.rho = this.rhn;
                    this.SetWrapped(false);
                }
                float rfw = A_1.rfw;
                // When the marker glyphs fit, they are simply added. Example: 3 × 4 adds 12 to the
                // width, and the count A_2 is zeroed.
                if (A_4)
                {
                    this.rho += rfw * A_2;
                    A_2 = 0;
                    return true;
                }
                num = this.StartIndex() + this.Length();
                // Otherwise glyphs are removed from the end. Each one lowers the needed space A_3
                // and is replaced by one marker width, until no markers remain, A_3 drops to zero
                // or below, or the first run reaches its start.
                while (--num >= this.StartIndex())
                {
                    A_0.bxf(num, out width, out isSpace);
                    A_3 -= width;
                    this.rho -= width - rfw;
                    A_2--;
                    this.SetLength(this.Length() - 1);
                    if (A_2 != 0 && A_3 > 0.0 && (!A_5 || num != this.StartIndex()))
                    {
                        continue;
                    }
                    // After the cut, isSpace glyphs just before it are dropped too, and the
                    // remaining markers are added. Example: removing glyphs 7 and 6 wide with rfw
                    // 4 changes the width by −3 − 2 + 4 = −1.
                    while (--num >= this.StartIndex())
                    {
                        A_0.bxf(num, out width, out isSpace);
                        if (!isSpace)
                        {
                            break;
                        }
                        this.SetLength(this.Length() - 1);
                        this.rho -= width;
                    }
                    this.rho += rfw * A_2;
                    A_2 = 0;
                    return true;
                }
                // Returns false when the run had no glyphs to remove.
                return false;
            }
            #endregion

            #region RenderRun
            internal double RenderRun(RenderContext A_0, 뗚 A_1, double A_2, double A_3)
            {
                return this.RenderRunWithLayout(A_0, A_1, this.Layout(), A_2, A_3);
            }
            #endregion

            #region RenderRunWithLayout
            internal double RenderRunWithLayout(RenderContext A_0, 뗚 A_1, 랗 A_2, double A_3, double A_4)
            {
                // The baseline comes from A_2, the line's font, so every run on the line shares
                // one baseline.
                double baseline = A_2.Ⳡ();
                if (this.Layout().rog())
                {
                    퉰 pen = A_0.퉰(this.Color(), this.Layout().rom());
                    // When rog() is set, a horizontal rule is drawn from the truncated x to the
                    // ceiling of x plus the width, at the baseline minus rol(). Example: x 10.6
                    // and width 20.2 give 10 to 31.
                    int num = (int)A_3;
                    int num2 = (int)Math.Ceiling(A_3 + this.GetAccumulatedWidth());
                    int num3 = (int)(A_4 + baseline - this.Layout().rol());
                    A_0.銽(pen, num, num3, num2, num3);
                }
                if (this.Layout().roh())
                {
                    // The second rule uses A_2's pen width and offset, and rounds its y upward.
                    퉰 pen2 = A_0.퉰(this.Color(), A_2.rop());
                    int num4 = (int)A_3;
                    int num5 = (int)Math.Ceiling(A_3 + this.GetAccumulatedWidth());
                    int num6 = (int)Math.Ceiling(A_4 + baseline - A_2.roo());
                    A_0.銽(pen2, num4, num6, num5, num6);
                }
                // The glyphs are drawn last through the run's own font, with this run passed by
                // reference.
                this.Layout().ros(A_0, A_1, ref this, A_3, A_4, baseline);
                return this.GetAdjustedWidth();
            }
            #endregion

            #region MarkMeasured
            internal void MarkMeasured()
            {
                this.rhr |= RunFlags.Measured;
            }
            #endregion

            #region SetLayout
            internal void SetLayout(랗 A_0, SpreadsheetGear.Color A_1)
            {
                this.rhl = A_0;
                this.rhm = A_1;
            }
            #endregion

            #region IsSameRun
            internal bool IsSameRun(뗚 A_0, 뗚 A_1, ref TextRun A_2)
            {
                // Runs match when length, font reference, flags and colour are equal and every
                // glyph has the same rfv. Each sink is read from its own run's start index.
                if (this.rhq == A_2.rhq && this.rhl == A_2.rhl && this.rhr == A_2.rhr && this.rhm == A_2.rhm)
                {
                    for (int i = 0; i < this.Length(); i++)
                    {
                        int num;
                        double num2;
                        A_0.bxf(i + this.StartIndex(), out num, out num2);
                        int num3;
                        double num4;
                        A_1.bxf(i + A_2.StartIndex(), out num3, out num4);
                        if (num != num3)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
            #endregion

            #region FlushGlyphs
            internal void FlushGlyphs(뗚 A_0)
            {
                if (this.HasGlyphBuffer())
                {
                    // Buffered glyphs are released to the sink, and the run then forgets its slice
                    // and the flag, so it cannot release twice.
                    A_0.bxf(this.StartIndex(), this.Length());
                    this.SetLength(0);
                    this.SetStartIndex(0);
                    this.SetGlyphBuffer(false);
                }
            }
            #endregion

            #region ShapeRunGlyphs
            internal int ShapeRunGlyphs(뗚 A_0, 둶[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
            {
                if (this.HasGlyphBuffer())
                {
                    int num = this.Length();
                    // The sink may rewrite both the start index and the length of the run.
                    A_2 = A_0.bxf(ref this.rhp, ref num, A_1, A_2, A_3, ref A_4, A_5, A_6);
                    this.SetLength(num);
                }
                return A_2;
            }
            #endregion

            #region IsMeasured
            [System.Runtime.CompilerServices.SpecialName]
            private bool IsMeasured()
            {
                return (this.rhr & RunFlags.Measured) != 0;
            }
            #endregion

            #region HasGlyphBuffer
            [System.Runtime.CompilerServices.SpecialName]
            private bool HasGlyphBuffer()
            {
                return (this.rhr & RunFlags.GlyphBuffered) != 0;
            }
            #endregion

            #region SetGlyphBuffer
            [System.Runtime.CompilerServices.SpecialName]
            private void SetGlyphBuffer(bool A_0)
            {
                if (A_0)
                {
                    this.rhr |= RunFlags.GlyphBuffered;
                    return;
                }
                this.rhr &= ~RunFlags.GlyphBuffered;
            }
            #endregion

            #region HasBreakAfter
            [System.Runtime.CompilerServices.SpecialName]
            private bool HasBreakAfter()
            {
                return (this.rhr & RunFlags.BreakAfter) != 0;
            }
            #endregion

            #region SetBreakAfter
            [System.Runtime.CompilerServices.SpecialName]
            private void SetBreakAfter(bool A_0)
            {
                if (A_0)
                {
                    this.rhr |= RunFlags.BreakAfter;
                    return;
                }
                this.rhr &= ~RunFlags.BreakAfter;
            }
            #endregion

            #region IsTrimmable
            [System.Runtime.CompilerServices.SpecialName]
            private bool IsTrimmable()
            {
                // Both flags are needed: Measured comes from FinishLine or SplitRun, and Wrapped
                // from trailing rgc() glyphs.
                return this.IsMeasured() && this.IsWrapped();
            }
            #endregion
        }
        #endregion

        #region TextBlock
        internal partial class TextBlock : 兡<TextLine>
        {
            #region HasLines
            [System.Runtime.CompilerServices.SpecialName]
            internal bool HasLines()
            {
                // Counts committed lines (rjb), not list entries; a line rejected by CommitLine
                // stays in the list but is not counted.
                return this.rjb > 0;
            }
            #endregion

            #region LineCount
            [System.Runtime.CompilerServices.SpecialName]
            internal int LineCount()
            {
                return this.rjb;
            }
            #endregion

            #region TotalWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal double TotalWidth()
            {
                return this.riz;
            }
            #endregion

            #region SetTotalWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetTotalWidth(double A_0)
            {
                this.riz = A_0;
            }
            #endregion

            #region MaxLineWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal double MaxLineWidth()
            {
                return this.riy;
            }
            #endregion

            #region SetMaxLineWidth
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetMaxLineWidth(double A_0)
            {
                this.riy = A_0;
            }
            #endregion

            #region HorizontalAlign
            [System.Runtime.CompilerServices.SpecialName]
            internal 덫 HorizontalAlign()
            {
                return this.rit;
            }
            #endregion

            #region VerticalAlign
            [System.Runtime.CompilerServices.SpecialName]
            internal 덫 VerticalAlign()
            {
                return this.riu;
            }
            #endregion

            #region OverflowMode
            [System.Runtime.CompilerServices.SpecialName]
            internal 도 OverflowMode()
            {
                return this.riv;
            }
            #endregion

            #region FirstRun
            [System.Runtime.CompilerServices.SpecialName]
            internal TextRun FirstRun()
            {
                // Reads the first list entry without a check, so callers test HasLines first.
                return this.eci(0).FirstRun();
            }
            #endregion

            #region IsOverflowed
            [System.Runtime.CompilerServices.SpecialName]
            internal bool IsOverflowed()
            {
                return this.Ⱞ;
            }
            #endregion

            #region WidestLine
            [System.Runtime.CompilerServices.SpecialName]
            internal double WidestLine()
            {
                return this.rja;
            }
            #endregion

            #region GetFirstLineRunCount
            [System.Runtime.CompilerServices.SpecialName]
            internal int GetFirstLineRunCount()
            {
                // Checks both the committed count and the list size before reading the first line.
                if (!this.HasLines() || this.ecn() <= 0)
                {
                    return 0;
                }
                return this.eci(0).RunCount();
            }
            #endregion

            #region ClearState
            internal void ClearState()
            {
                // Zeroes the line count and every total, clears both stop flags, and drops the
                // current line and font.
                this.ecr();
                this.rjb = 0;
                this.riy = this.riz = this.rja = 0.0;
                this.ⲇ = false;
                this.Ⱞ = false;
                this.riq = null;
                this.rir = null;
            }
            #endregion

            #region FlushAndClear
            internal void FlushAndClear(뚌 A_0)
            {
                뗚 ws = A_0.ⲇ();
                // Buffered glyphs are processed only when the sink's bxf() returns true; clearing
                // happens in every case.
                if (ws != null && ws.bxf())
                {
                    this.ProcessAllLines(ws);
                }
                this.ClearState();
            }
            #endregion

            #region ConfigureLayout
            internal void ConfigureLayout(뚌 A_0, 덫 A_1, 덫 A_2, 도 A_3, bool A_4, bool A_5, bool A_6, double A_7, double A_8)
            {
                // The previous layout is flushed before the settings change, so old runs are
                // released under the old state.
                this.FlushAndClear(A_0);
                this.rit = A_1;
                this.riu = A_2;
                this.riv = A_3;
                // rje enables newline breaks and wrapping, rjd closes a line after every
                // character, rjc allows clamped commits, and riw and rix are the width and height
                // limits.
                this.rje = A_4;
                this.rjd = A_5;
                this.rjc = A_6;
                this.riw = A_7;
                this.rix = A_8;
            }
            #endregion

            #region LayoutCells
            internal void LayoutCells(詥 A_0, 뚌 A_1, CellCollection A_2, int A_3)
            {
                bool flag = A_1.rkx();
                bool flag2 = this.HorizontalAlign() == 덫.Distributed;
                int num = 0;
                int num2 = A_2.ofg();
                for (int i = 0; i < num2; i++)
                {
                    褁 cell = A_2.ofd(i);
                    string text = cell.ofa();
                    int length = text.Length;
                    랗 dv = A_0.cab(cell);
                    // Each cell starts with its own font and colour, and a cell that follows
                    // another continues on the current line.
                    this.BeginLine(A_1, dv, cell.oeo());
                    for (int j = 0; j < length; j++)
                    {
                        char c = text[j];
                        switch (c)
                        {
                            case '\n':
                            {
                                // Newlines only break lines when rje is set; otherwise they are
                                // dropped.
                                if (this.rje)
                                {
                                    this.FlushLine(A_1, true);
                                }
                                break;
                            }
                            case '\r':
                            {
                                // "\r\n" is consumed as one break, and the character count num
                                // increases only once for the pair.
                                int num3 = j + 1;
                                if (num3 < length && text[num3] == '\n')
                                {
                                    j++;
                                }
                                if (this.rje)
                                {
                                    this.FlushLine(A_1, true);
                                }
                                break;
                            }
                            default:
                            {
                                랗 dv2 = dv;
                                둶 glyph;
                                // rop may move j past further characters for one glyph. A glyph
                                // for which rgj() is false is skipped through continue, which also
                                // skips the count and the stop and flush checks.
                                dv2.rop(c, text, ref j, out glyph);
                                if (!glyph.rgj())
                                {
                                    continue;
                                }
                                // When rkx() holds and rgl() is false, dv.rop may swap dv2 for
                                // another font. A font change starts a new pending run.
                                if (flag)
                                {
                                    if (!glyph.rgl())
                                    {
                                        dv.rop(A_0, ref glyph, ref dv2);
                                    }
                                    if (this.rir != dv2)
                                    {
                                        this.BeginLine(A_1, dv2, cell.oeo());
                                    }
                                }
                                A_1.rkn(A_3 != num);
                                double num4 = (double)glyph.rfw;
                                double num5 = num4;
                                if (this.HasCurrentLine())
                                {
                                    num5 += this.riq.GetWidthAt(A_1);
                                }
                                // A glyph is appended when the line stays within riw, when rgc()
                                // is true for it, or when the line has no runs yet. So rgc()
                                // glyphs may pass the limit, and an empty line always takes one
                                // glyph.
                                if (num5 <= this.riw || glyph.rgc() || (this.HasCurrentLine() && !this.riq.HasRuns()))
                                {
                                    this.EnsureCurrentLine(A_1).AppendRunGlyph(A_1, ref glyph, flag2);
                                }
                                else if (this.rje)
                                {
                                    // Wrapping splits at the last break and continues on the tail.
                                    // Example: riw 50, line at 46, glyph 6 gives 52, so the line
                                    // wraps; a glyph wider than riw is then dropped.
                                    this.WrapLine(A_1);
                                    if (num4 <= this.riw)
                                    {
                                        this.EnsureCurrentLine(A_1).AppendRunGlyph(A_1, ref glyph, flag2);
                                    }
                                }
                                else
                                {
                                    // Without wrapping, text that does not fit marks the block
                                    // overflowed and stops the layout.
                                    this.Ⱞ = true;
                                    this.ⲇ = true;
                                }
                                break;
                            }
                        }
                        // ⲇ is also set by CommitLine when the height limit is reached, and it
                        // ends the whole layout, later cells included.
                        if (this.ⲇ)
                        {
                            return;
                        }
                        if (this.rjd)
                        {
                            this.FlushLine(A_1, false);
                        }
                        num++;
                    }
                }
            }
            #endregion

            #region CompleteLayout
            internal void CompleteLayout(뚌 A_0)
            {
                // EndLine is told this is the final line, and clearing rir and setting ⲇ end the
                // layout until ClearState resets them.
                this.EndLine(A_0, true);
                this.rir = null;
                this.ⲇ = true;
            }
            #endregion

            #region FlushLine
            internal void FlushLine(뚌 A_0, bool A_1)
            {
                // A line is created even when empty, so "\n\n" commits a blank line that counts
                // toward the totals.
                this.EnsureCurrentLine(A_0);
                this.EndLine(A_0, false);
                if (A_1)
                {
                    this.EnsureCurrentLine(A_0);
                }
            }
            #endregion

            #region RenderLines
            internal void RenderLines(RenderContext A_0, 뗚 A_1, double A_2, double A_3, double A_4, double A_5)
            {
                if (this.rjb > 0)
                {
                    // Overflowed text has its last line trimmed once. For several lines Character
                    // mode is downgraded to Word. riv is then cleared, so a repeated render does
                    // not trim again.
                    if (this.OverflowMode() != 도.None && this.IsOverflowed())
                    {
                        TextLine lastLine = this.eci(this.rjb - 1);
                        도 mode = this.OverflowMode();
                        if (mode == 도.Character && this.rjb > 1)
                        {
                            mode = 도.Word;
                        }
                        lastLine.ExpandRuns(A_1, mode, this.riy);
                        this.riv = 도.None;
                    }
                    double num = 0.0;
                    // Vertical distributed slack is shared between the gaps. Example: A_5 100,
                    // total 70 and 4 lines give 10 per gap.
                    if (this.VerticalAlign() == 덫.Distributed)
                    {
                        int value = this.rjb - 1;
                        if (value > 0)
                        {
                            num = Math.Max(A_5 - this.TotalWidth(), 0.0) / (double)value;
                        }
                    }
                    double num2 = A_3;
                    for (int num3 = 0; num3 < this.rjb; num3++)
                    {
                        TextLine line = this.eci(num3);
                        // Horizontal slack is A_4 minus the line's advance, never below zero.
                        double value = Math.Max(A_4 - line.Height(), 0.0);
                        double num4 = 0.0;
                        double num5 = A_2;
                        switch (this.HorizontalAlign())
                        {
                            case 덫.Center:
                                num5 += value / 2.0;
                                break;
                            case 덫.Distributed:
                                // Distributed lines other than the last spread their slack over
                                // their marker runs; the last line stays at the start.
                                if (num3 < this.rjb - 1)
                                {
                                    int num6 = line.LineBreakCount();
                                    if (num6 > 0)
                                    {
                                        num4 = value / (double)num6;
                                    }
                                }
                                break;
                            case 덫.Right:
                                num5 += value;
                                break;
                        }
                        line.RenderRuns(A_0, A_1, num5, num2, num4);
                        // The next line starts below this one's font roj() plus the gap.
                        num2 += line.Width() + num;
                    }
                }
            }
            #endregion

            #region BeginLine
            internal void BeginLine(뚌 A_0, 랗 A_1, SpreadsheetGear.Color A_2)
            {
                // The font and colour are stored for future lines. An open line gets them through
                // SetPendingLayout, which first folds in the pending run.
                this.rir = A_1;
                this.ris = A_2;
                if (this.HasCurrentLine())
                {
                    this.riq.SetPendingLayout(A_0, A_1, A_2);
                    return;
                }
                this.EnsureCurrentLine(A_0);
            }
            #endregion

            #region ProcessLineGlyphs
            internal int ProcessLineGlyphs(뗚 A_0, 둶[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
            {
                for (int i = 0; i < this.ecn(); i++)
                {
                    A_2 = this.eci(i).ProcessRunGlyphs(A_0, A_1, A_2, A_3, ref A_4, A_5, A_6);
                }
                return A_2;
            }
            #endregion

            #region ProcessAllLines
            internal void ProcessAllLines(뗚 A_0)
            {
                for (int i = 0; i < this.ecn(); i++)
                {
                    this.eci(i).ProcessAllRuns(A_0);
                }
            }
            #endregion

            #region HasCurrentLine
            [System.Runtime.CompilerServices.SpecialName]
            private bool HasCurrentLine()
            {
                return this.riq != null;
            }
            #endregion

            #region CommitLine
            private void CommitLine()
            {
                // riy keeps the largest advance, riz the summed font roj() values, and rja the
                // largest roj(). rja is updated even for a line that is then rejected.
                double value = Math.Max(this.riy, this.riq.Height());
                double num = this.riz + this.riq.Width();
                this.rja = Math.Max(this.rja, this.riq.Width());
                // The first line is always accepted, and later lines only while riz stays within
                // rix. Example: rix 30, riz 24 and a line of 12 give 36, so the line is not
                // accepted here.
                if (this.rjb == 0 || num <= this.rix)
                {
                    this.riy = value;
                    this.riz = num;
                    this.rjb++;
                    return;
                }
                // With rjc the line is still counted but riz is clamped to rix; otherwise the
                // block is marked overflowed. Either way the layout stops.
                if (this.rjc)
                {
                    this.riy = value;
                    this.riz = this.rix;
                    this.rjb++;
                }
                else
                {
                    this.Ⱞ = true;
                }
                this.ⲇ = true;
            }
            #endregion

            #region EndLine
            private void EndLine(뚌 A_0, bool A_1)
            {
                if (this.HasCurrentLine())
                {
                    // rkl receives true only for the final line of a single-line, single-run
                    // layout without wrapping, per-character flush, overflow mode or distributed
                    // alignment.
                    A_0.rkl(A_1 && this.ecn() == 1 && this.riq.RunCount() == 1 && !this.rje && !this.rjd && this.OverflowMode() == 도.None && this.HorizontalAlign() != 덫.Distributed);
                    this.riq.FinishLine(A_0);
                    this.CommitLine();
                    this.riq = null;
                }
            }
            #endregion

            #region WrapLine
            private void WrapLine(뚌 A_0)
            {
                if (this.HasCurrentLine())
                {
                    TextLine nextLine;
                    // The head is committed and the tail becomes the current line and is added to
                    // the list. With no break point SplitLine finishes the line and returns null,
                    // so the next glyph opens a new line.
                    this.riq.SplitLine(A_0, out nextLine);
                    this.CommitLine();
                    this.riq = nextLine;
                    if (this.riq != null)
                    {
                        this.ecr(this.riq);
                    }
                }
            }
            #endregion

            #region EnsureCurrentLine
            private TextLine EnsureCurrentLine(뚌 A_0)
            {
                if (!this.HasCurrentLine())
                {
                    // A new line resets the pending-run state, takes the current font and colour,
                    // and is added to the list at once, so it counts in ecn even before it is
                    // committed.
                    this.riq = new TextLine();
                    A_0.rkk();
                    this.riq.SetPendingLayout(A_0, this.rir, this.ris);
                    this.ecr(this.riq);
                }
                return this.riq;
            }
            #endregion
        }
        #endregion

        #region CellLayoutList
        internal partial class CellLayoutList : 阷.UIList<CellTextRenderer>
        {
            internal CellLayoutList()
            {
                // Every list starts with its own 뚌 object, which Cursor() returns.
                this.SetCursor(new 뚌());
            }

            #region Cursor
            [System.Runtime.CompilerServices.SpecialName]
            internal 뚌 Cursor()
            {
                return this.rjt;
            }
            #endregion

            #region SetCursor
            [System.Runtime.CompilerServices.SpecialName]
            internal void SetCursor(뚌 A_0)
            {
                this.rjt = A_0;
            }
            #endregion

            #region CreateUIElement
            internal override 阷 CreateUIElement()
            {
                // Every element the list creates is a BufferedCellLayout, so measuring and drawing
                // go through its enter and exit bracket.
                return new BufferedCellLayout();
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
