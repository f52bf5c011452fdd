/*
 * Keeps a worksheet window's view state: up to four qh panes, the split sizes and second scroll
 * positions in a qg value, the top row and left column, zoom, view mode, a flag word and the cell
 * and shape selections. Public members call 槨 first, validate their input, change the stored state
 * and then report a numbered sg_甡 change to the owning worksheet through 査(sg_甡). A split change
 * first resizes through 栌(int) or 査(int) or a Split setter, then 槗 picks an active pane that fits
 * the new split, and 樛 or 樬 reseeds the selections of the new panes. Panes hold no scroll values
 * of their own: by qf type they read and write the window's top row, its left column or the qg
 * fields.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

#pragma warning disable 1591

internal partial class sg_炌 : sg_煩, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<sg_炌>
{
    internal partial class qd : IWorksheetWindowInfo, IPanes
    {
        private sealed partial class qi
        {
            public sg_殳 cna;

            public sg_炌.qd cnb;

            public qi()
            {
            }
        }

        private static readonly SpreadsheetGear.Color cmc = SpreadsheetGear.Color.FromArgb(192, 192, 192);

        /// <summary>
        /// Returns the scroll column of pane 1 when that pane does not follow the window's left
        /// column (梔 false). It returns -1 when there is only one pane or when pane 1 uses the left
        /// column, so -1 means there is no separate value to save.
        /// </summary>
        internal int 栮()
        {
            if (this.Count > 1)
            {
                qd.qh pane = this.栮(1);
                if (!pane.梔())
                {
                    return pane.桡();
                }
            }
            return -1;
        }

        /// <summary>
        /// Restores a value produced by 栮(). A -1 marker is ignored; any other value is written
        /// through pane 1, so that pane must exist.
        /// </summary>
        internal void 桡(int column)
        {
            if (column != -1)
            {
                this.栮(1).栝(column);
            }
        }

        /// <summary>
        /// The getter always returns the window's top row. The setter writes the top row unless 楱
        /// is set with a row split. In that case only the lower panes scroll, so the value goes to
        /// the qg row instead.
        /// </summary>
        public int ScrollRow
        {
            get
            {
                return this.槆();
            }
            set
            {
                this.槨();
                if (!sg_略.栝(value))
                {
                    throw new ArgumentOutOfRangeException();
                }
                // Without 楱, or with no row split, the top row is the only row scroll position,
                // and change 3 is raised only when it really changes.
                if (!this.楱() || this.cmh.栮 == 0)
                {
                    if (this.槆() != value)
                    {
                        if (sg_略.栝(value))
                        {
                            this.棩(value);
                            this.査((sg_甡)3);
                            return;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                else
                {
                    // Under 楱 the lower panes may not scroll above the first row after the fixed
                    // rows. With top row 0 and 3 fixed rows the minimum is 3, so a request for row
                    // 1 is raised to 3.
                    int minimum = this.槆() + this.梥();
                    if (value < minimum)
                    {
                        value = minimum;
                    }
                    if (value != this.cmh.栌())
                    {
                        this.cmh.栌(value);
                        this.査((sg_甡)3);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reading counterpart of 桲(int). It returns -1 when 楱 fixes rows, because the top row is
        /// then pinned and is not a scroll position to save.
        /// </summary>
        internal int 栿()
        {
            if (!this.楱() || this.cmh.栮 == 0)
            {
                return this.槆();
            }
            return -1;
        }

        /// <summary>
        /// -1 is skipped, so a saved "none" never overwrites the top row. Change 3 is raised only
        /// on a real change.
        /// </summary>
        internal void 桲(int row)
        {
            if (row != -1 && this.槆() != row)
            {
                this.棩(row);
                this.査((sg_甡)3);
            }
        }

        /// <summary>
        /// First column the right-hand panes may scroll to under 楱: the left column plus the fixed
        /// column count. Left column 2 with 3 fixed columns gives 5. It is 0 when nothing is fixed,
        /// which leaves no lower bound.
        /// </summary>
        internal int 桐()
        {
            if (!this.楱() || this.cmh.栝 == 0)
            {
                return 0;
            }
            return this.榵() + this.cmh.栝;
        }

        /// <summary>
        /// Row counterpart of 桐(): the top row plus the fixed row count under 楱, otherwise 0.
        /// </summary>
        internal int 桡()
        {
            if (!this.楱() || this.cmh.栮 == 0)
            {
                return 0;
            }
            return this.槆() + this.cmh.栮;
        }

        /// <summary>
        /// Scroll row of the last pane when that pane does not share the window's top row (梥
        /// false), otherwise -1.
        /// </summary>
        internal int 桲()
        {
            int count = this.Count;
            if (count > 1)
            {
                qd.qh pane = this.栮(count - 1);
                if (!pane.梥())
                {
                    return pane.桲();
                }
            }
            return -1;
        }

        /// <summary>
        /// Ignores -1 and writes any other row to the last pane.
        /// </summary>
        internal void 梃(int row)
        {
            if (row != -1)
            {
                this.栮(this.Count - 1).栮(row);
            }
        }

        /// <summary>
        /// Column count of the split. Under 楱, or with no split, the stored value already is a
        /// count. Otherwise the stored width is turned into a count by walking the column widths in
        /// 査(out, out).
        /// </summary>
        internal int 梃()
        {
            if (this.楱() || this.cmh.栝 == 0)
            {
                return this.cmh.栝;
            }
            int first;
            int last;
            return this.査(out first, out last);
        }

        /// <summary>
        /// Applies a split given as a column count. Only when 栌(int) reports a change does it
        /// re-pick the active pane, reseed the right-hand selections and raise change 2.
        /// </summary>
        internal void 梔(int columns)
        {
            if (this.栌(columns))
            {
                this.槗();
                this.樬();
                this.査((sg_甡)2);
            }
        }

        /// <summary>
        /// Split sizes must lie in 0..327239 metric units, or this throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static void 栝(int size)
        {
            if (size < 0 || size >= 327240)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Split width in points. Without 楱, the stored size minus the header offset from 栌() (at
        /// least 20 units) is converted by the metrics. Under 楱 it is the total width of the fixed
        /// columns, counted from the left column.
        /// </summary>
        public double SplitHorizontal
        {
            get
            {
                this.槨();
                if (this.cmh.栝 != 0)
                {
                    sg_碷 metrics = this.樊();
                    if (!this.楱())
                    {
                        return metrics.梔(Math.Max(this.cmh.栝 - this.栌(), 20));
                    }
                    return metrics.梶(this.cmr.査(metrics, this.榵(), this.榵() + this.cmh.栝 - 1));
                }
                else
                {
                    return 0.0;
                }
            }
            set
            {
                this.槨();
                // Converts points to metric units. A result of 0 clears the split; any other
                // result gets the header offset added, matching the subtraction done by the
                // getter.
                int width = this.樊().栝(value);
                qd.栝(width);
                if (width > 0)
                {
                    width += this.栌();
                }
                // Runs even for an unchanged width when 楱 is set, because setting a width in
                // points always leaves that mode.
                if (this.cmh.栝 != width || this.楱())
                {
                    // Clears 楱 and the 梃 flag before storing, because the new value is a size, not
                    // a column count.
                    this.桲(false);
                    this.梃(false);
                    this.cmh.栝 = width;
                    if (this.cmh.栝 != 0)
                    {
                        // Seeds the shared right-hand scroll column with the column where the
                        // split falls, as computed by 査(out, out).
                        int first;
                        int last;
                        this.査(out first, out last);
                        this.cmh.査(last);
                    }
                    // Order matters: the split must be stored before 槗 chooses among the panes it
                    // allows and before 樬 seeds their selections.
                    this.槗();
                    this.樬();
                    this.査((sg_甡)2);
                }
            }
        }

        /// <summary>
        /// Column-count view of the split. A nonzero value v is checked as column index v-1 by
        /// sg_略.梥 before 梔 applies it; 0 removes the split.
        /// </summary>
        int SpreadsheetGear.IWorksheetWindowInfo.SplitColumns
        {
            get
            {
                this.槨();
                return this.梃();
            }
            set
            {
                this.槨();
                if (value != 0)
                {
                    sg_略.梥(value - 1);
                }
                this.梔(value);
            }
        }

        /// <summary>
        /// Row count of the split. Under 楱, or with no split, the stored value is returned as is;
        /// otherwise 栌(out, out) converts the stored height.
        /// </summary>
        internal int 梥()
        {
            if (this.楱() || this.cmh.栮 == 0)
            {
                return this.cmh.栮;
            }
            int first;
            int last;
            return this.栌(out first, out last);
        }

        /// <summary>
        /// Applies a split given as a row count. Only when 査(int) reports a change does it re-pick
        /// the active pane, reseed the lower selections and raise change 2.
        /// </summary>
        internal void 梶(int rows)
        {
            if (this.査(rows))
            {
                this.槗();
                this.樛();
                this.査((sg_甡)2);
            }
        }

        /// <summary>
        /// Split height in points, the row counterpart of SplitHorizontal. Under 楱 it is the height
        /// of the fixed rows from the top row; otherwise the stored size minus the header offset
        /// from 査(), at least 20 units.
        /// </summary>
        public double SplitVertical
        {
            get
            {
                this.槨();
                if (this.cmh.栮 != 0)
                {
                    sg_碷 metrics = this.樊();
                    if (!this.楱())
                    {
                        return metrics.梥(Math.Max(this.cmh.栮 - this.査(), 20));
                    }
                    return metrics.棇(this.cmr.栝(metrics, this.槆(), this.槆() + this.cmh.栮 - 1));
                }
                else
                {
                    return 0.0;
                }
            }
            set
            {
                this.槨();
                // Points become metric units. A nonzero result gets the row header offset added,
                // and the lower panes' scroll row is seeded from 栌(out, out).
                int height = this.樊().栮(value);
                qd.栝(height);
                if (height > 0)
                {
                    height += this.査();
                }
                if (this.cmh.栮 != height || this.楱())
                {
                    this.桲(false);
                    this.梃(false);
                    this.cmh.栮 = height;
                    if (this.cmh.栮 != 0)
                    {
                        int first;
                        int last;
                        this.栌(out first, out last);
                        this.cmh.栌(last);
                    }
                    this.槗();
                    this.樛();
                    this.査((sg_甡)2);
                }
            }
        }

        /// <summary>
        /// Row-count view of the split. A nonzero value v is checked as row index v-1 by sg_略.桲
        /// before 梶 applies it.
        /// </summary>
        int SpreadsheetGear.IWorksheetWindowInfo.SplitRows
        {
            get
            {
                this.槨();
                return this.梥();
            }
            set
            {
                this.槨();
                if (value != 0)
                {
                    sg_略.桲(value - 1);
                }
                this.梶(value);
            }
        }

        IWorksheet SpreadsheetGear.IWorksheetWindowInfo.Worksheet
        {
            get
            {
                return this.cmr;
            }
        }

        /// <summary>
        /// Stored as one flag bit. PageBreakPreview sets it; any other value clears it and reads
        /// back as Normal.
        /// </summary>
        public WindowView View
        {
            get
            {
                return this.榤();
            }
            set
            {
                this.槨();
                if (this.榤() != value)
                {
                    this.査(value);
                    this.査((sg_甡)6);
                }
            }
        }

        /// <summary>
        /// A stored 0 reads as 100. The 10..400 check runs only when the value differs from the
        /// current zoom, so assigning the current zoom never throws.
        /// </summary>
        public int Zoom
        {
            get
            {
                if (this.cmm != 0)
                {
                    return (int)this.cmm;
                }
                return 100;
            }
            set
            {
                this.槨();
                if (this.Zoom != value)
                {
                    if (value >= 10 && value <= 400)
                    {
                        this.cmm = (ushort)value;
                        this.査((sg_甡)7);
                        return;
                    }
                    throw new ArgumentOutOfRangeException("Zoom must be between 10 and 400.");
                }
            }
        }

        /// <summary>
        /// The integer part counts whole columns from column 0, and the fraction takes that share
        /// of the next column's width. For 2.5 the result is the widths of columns 0 and 1 plus
        /// half the width of column 2. Each index used is checked by sg_略.梥, and widths come from
        /// the zoom-aware metrics.
        /// </summary>
        public double ColumnToPoints(double col)
        {
            this.槨();
            int column = (int)col;
            col -= (double)column;
            double points = 0.0;
            sg_碷 metrics = this.樊();
            if (column != 0)
            {
                sg_略.梥(column - 1);
                points = this.cmr.栌(metrics, 0, column - 1);
            }
            if (col != 0.0)
            {
                sg_略.梥(column);
                points += this.cmr.栝(metrics, column) * col;
            }
            return points;
        }

        /// <summary>
        /// Inverse of ColumnToPoints, done by the worksheet with the current window metrics.
        /// </summary>
        public double PointsToColumn(double x)
        {
            this.槨();
            return this.cmr.査(this.樊(), x);
        }

        public double PointsToRow(double y)
        {
            this.槨();
            return this.cmr.栮(y);
        }

        /// <summary>
        /// Splits the value like ColumnToPoints, but row heights are read without passing the
        /// window metrics. For 1.25 the result is the height of row 0 plus a quarter of the height
        /// of row 1.
        /// </summary>
        public double RowToPoints(double row)
        {
            this.槨();
            int rowIndex = (int)row;
            row -= (double)rowIndex;
            double points = 0.0;
            if (rowIndex != 0)
            {
                sg_略.桲(rowIndex - 1);
                points = this.cmr.棺(0, rowIndex - 1);
            }
            if (row != 0.0)
            {
                sg_略.桲(rowIndex);
                points += this.cmr.梥(rowIndex) * row;
            }
            return points;
        }

        /// <summary>
        /// The public overload always expands merged cells in the selection.
        /// </summary>
        public void SetSelection(IRange selection, IRange activeCell, int activeCellAreaIndex)
        {
            this.査(selection, activeCell, activeCellAreaIndex, true);
        }

        /// <summary>
        /// Both arguments must be om instances, or the casts throw. areaIndex must lie within
        /// range.潫(), and the chosen area must contain the active cell. All three values are then
        /// stored in the active pane, which also clears any shape selection, and change 0 is
        /// raised.
        /// </summary>
        internal void 査(IRange selection, IRange activeCell, int areaIndex, bool expandMerged)
        {
            this.槨();
            om cell = (om)activeCell;
            cell.槗();
            om range = (om)selection;
            if (areaIndex < 0 || areaIndex >= range.潫())
            {
                throw new ArgumentOutOfRangeException("Invalid activeCellAreaIndex.");
            }
            if (!range.栝(areaIndex).栮(cell.Row, cell.Column))
            {
                throw new ArgumentOutOfRangeException("Active cell must be contained by active area of selection.");
            }
            this.cmd.査(cell, areaIndex, range, expandMerged);
            this.査((sg_甡)0);
        }

        /// <summary>
        /// With replace false and an existing shape selection, the new shapes are combined with it
        /// in a new sg_瀦. The result is stored by cast, so it must be an sg_瀦 or null. Change 0
        /// fires only when the stored reference changes.
        /// </summary>
        public void SetSelection(IShapeRange selection, bool replace)
        {
            this.槨();
            if (!replace && this.cml != null)
            {
                selection = new sg_瀦(this.cml, selection);
            }
            if (selection != this.cml)
            {
                this.cml = (sg_瀦)selection;
                this.査((sg_甡)0);
            }
        }

        /// <summary>
        /// A null or empty list clears the shape selection. No change is raised here; callers such
        /// as 槹 raise it.
        /// </summary>
        internal void 査(List<sg_湬.dl> shapes)
        {
            if (shapes != null && shapes.Count != 0)
            {
                this.cml = new sg_瀦(this.cmr, shapes);
                return;
            }
            this.cml = null;
        }

        /// <summary>
        /// Allocates four pane slots but creates only the qf.栮 pane and makes it active. The other
        /// slots stay null until 栝(qf) asks for them.
        /// </summary>
        internal qd(sg_炌 worksheet)
        {
            int paneCount = 4;
            this.cmr = worksheet;
            this.cme = qd.qe.棘;
            this.cmq = new qd.qh[paneCount];
            this.cmd = this.栝(qd.qf.栮);
            worksheet.桡();
        }

        /// <summary>
        /// Lazy lookup that uses the qf value as the array index. A created pane is cached, so
        /// later calls return the same instance.
        /// </summary>
        internal qd.qh 栝(qd.qf paneType)
        {
            int index = (int)paneType;
            qd.qh pane = this.cmq[index];
            if (pane == null)
            {
                return this.cmq[index] = new qd.qh(this, paneType);
            }
            return pane;
        }

        /// <summary>
        /// Active cell, area index and selection are always read from the current active pane cmd.
        /// </summary>
        internal om 棘()
        {
            return this.cmd.梶();
        }

        internal int 棩()
        {
            return this.cmd.棇();
        }

        /// <summary>
        /// Each get/set pair below works on one bit of cme. The setters set it with OR and clear it
        /// with an AND mask, leaving all other bits unchanged.
        /// </summary>
        internal bool 棺()
        {
            return (this.cme & qd.qe.桐) != (qd.qe)0;
        }

        internal void 査(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.桐;
                return;
            }
            this.cme &= (qd.qe)65503;
        }

        internal bool 椋()
        {
            return (this.cme & qd.qe.査) != (qd.qe)0;
        }

        internal void 栌(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.査;
                return;
            }
            this.cme &= (qd.qe)65534;
        }

        internal bool 検()
        {
            return (this.cme & qd.qe.栌) != (qd.qe)0;
        }

        internal void 栝(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.栌;
                return;
            }
            this.cme &= (qd.qe)65533;
        }

        internal bool 椭()
        {
            return (this.cme & qd.qe.栝) != (qd.qe)0;
        }

        internal void 栮(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.栝;
                return;
            }
            this.cme &= (qd.qe)65531;
        }

        internal bool 椾()
        {
            return (this.cme & qd.qe.桲) != (qd.qe)0;
        }

        internal void 栿(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.桲;
                return;
            }
            this.cme &= (qd.qe)65407;
        }

        internal bool 楏()
        {
            return (this.cme & qd.qe.桡) != (qd.qe)0;
        }

        internal void 桐(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.桡;
                return;
            }
            this.cme &= (qd.qe)65471;
        }

        internal bool 楠()
        {
            return (this.cme & qd.qe.栿) != (qd.qe)0;
        }

        internal void 桡(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.栿;
                return;
            }
            this.cme &= (qd.qe)65519;
        }

        internal bool 楱()
        {
            return (this.cme & qd.qe.栮) != (qd.qe)0;
        }

        internal void 桲(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.栮;
                return;
            }
            this.cme &= (qd.qe)65527;
        }

        internal bool 概()
        {
            return (this.cme & qd.qe.梃) != (qd.qe)0;
        }

        internal void 梃(bool value)
        {
            if (value)
            {
                this.cme |= qd.qe.梃;
                return;
            }
            this.cme &= (qd.qe)65279;
        }

        internal om 榓()
        {
            return this.cmd.棩();
        }

        /// <summary>
        /// Any state without the 梶 bit reads as Normal.
        /// </summary>
        internal WindowView 榤()
        {
            if ((this.cme & qd.qe.梶) == (qd.qe)0)
            {
                return WindowView.Normal;
            }
            return WindowView.PageBreakPreview;
        }

        internal void 査(WindowView view)
        {
            if (view == WindowView.PageBreakPreview)
            {
                this.cme |= qd.qe.梶;
                return;
            }
            this.cme &= (qd.qe)63487;
        }

        /// <summary>
        /// The left column is held in a short, which covers the 0..16383 column range used by the
        /// loops below.
        /// </summary>
        internal int 榵()
        {
            return (int)this.cmk;
        }

        internal void 棘(int column)
        {
            this.cmk = (short)column;
        }

        internal int 槆()
        {
            return this.cmi;
        }

        internal void 棩(int row)
        {
            this.cmi = row;
        }

        /// <summary>
        /// Values 8..67 are stored in cmf. Any other value leaves cmf unchanged and sets the 桐 flag
        /// instead.
        /// </summary>
        internal void 棺(int index)
        {
            if (index >= 8 && index < 68)
            {
                this.cmf = index;
                return;
            }
            this.査(true);
        }

        internal void 椋(int value)
        {
            this.cmn = (ushort)value;
        }

        /// <summary>
        /// Chooses the active pane type that fits the current split. It then moves the old active
        /// pane's active cell, area index and selection into the new active pane.
        /// </summary>
        internal void 槗()
        {
            qd.qf paneType = this.cmd.棘();
            // Under 楱 the split alone decides the type: both splits give qf.査, a column split only
            // gives qf.栌, a row split only gives qf.栝, and no split gives qf.栮.
            if (this.楱())
            {
                if (this.cmh.栝 != 0)
                {
                    if (this.cmh.栮 != 0)
                    {
                        paneType = qd.qf.査;
                    }
                    else
                    {
                        paneType = qd.qf.栌;
                    }
                }
                else
                {
                    if (this.cmh.栮 != 0)
                    {
                        paneType = qd.qf.栝;
                    }
                    else
                    {
                        paneType = qd.qf.栮;
                    }
                }
            }
            else
            {
                // Without 楱 the current type is kept unless its split has gone. For example, qf.査
                // becomes qf.栌 when the row split is removed, or qf.栮 when the column split is
                // gone too.
                switch (this.cmd.棘())
                {
                    case qd.qf.栝:
                        if (this.cmh.栮 == 0)
                        {
                            paneType = qd.qf.栮;
                        }
                        break;
                    case qd.qf.栌:
                        if (this.cmh.栝 == 0)
                        {
                            paneType = qd.qf.栮;
                        }
                        break;
                    case qd.qf.査:
                        if (this.cmh.栮 == 0)
                        {
                            if (this.cmh.栝 == 0)
                            {
                                paneType = qd.qf.栮;
                            }
                            else
                            {
                                paneType = qd.qf.栌;
                            }
                        }
                        else if (this.cmh.栝 == 0)
                        {
                            paneType = qd.qf.栝;
                        }
                        break;
                }
            }
            // These are read before 栮 switches cmd, because the getters read from whichever pane
            // is active.
            om activeCell = this.棘();
            int areaIndex = this.棩();
            om selection = this.榓();
            this.栮(paneType);
            this.cmd.査(activeCell, areaIndex, selection, true);
        }

        /// <summary>
        /// Every public member calls this first, before any state is read or changed.
        /// </summary>
        internal void 槨()
        {
            this.cmr.櫧();
        }

        /// <summary>
        /// Drops locked shapes from the shape selection. It returns early when there is no shape
        /// selection, or when the whole selection reports Locked false with LockedDefined true.
        /// Otherwise it keeps each unlocked shape, clears the selection if none remain, and raises
        /// change 0.
        /// </summary>
        internal void 槹()
        {
            if (this.cml == null)
            {
                return;
            }
            if (!this.cml.Locked && this.cml.LockedDefined)
            {
                return;
            }
            int count = this.cml.Count;
            List<sg_湬.dl> list = new List<sg_湬.dl>();
            for (int i = 0; i < count; i++)
            {
                IShape item = this.cml[i];
                if (!item.Locked)
                {
                    list.Add((sg_湬.dl)item);
                }
            }
            this.査(list);
            this.査((sg_甡)0);
        }

        /// <summary>
        /// Exports only the flag bits covered by 棇, together with a copy of the split struct.
        /// </summary>
        internal void 査(out qd.qe flags, out qd.qg split)
        {
            flags = (this.cme & qd.qe.棇);
            split = this.cmh;
        }

        /// <summary>
        /// Bits kept by the 65056 mask survive, and all other bits are replaced by flags. The split
        /// is replaced when any of its four fields differs. Change 8 is raised once if either part
        /// changed.
        /// </summary>
        internal void 査(qd.qe flags, qd.qg split)
        {
            bool changed = false;
            qd.qe newFlags = (this.cme & (qd.qe)65056) | flags;
            if (newFlags != this.cme)
            {
                this.cme = newFlags;
                changed = true;
            }
            if (!this.cmh.査(ref split))
            {
                this.cmh = split;
                changed = true;
            }
            if (changed)
            {
                this.査((sg_甡)8);
            }
        }

        /// <summary>
        /// Copies another window's state only when one of the compared fields differs. Panes
        /// missing in other are set to null here; present ones are created if needed and copied.
        /// The same pane type is then activated, which recreates it through 栝(qf) if it was nulled.
        /// The shape selection is shared only when both windows belong to the same worksheet and is
        /// cleared otherwise. Change 8 is raised at the end.
        /// </summary>
        internal void 査(qd other)
        {
            if (this.棘() != other.棘() || this.棩() != other.棩() || this.榓() != other.榓() || this.cml != other.cml || this.cmd.棘() != other.cmd.棘() || this.cme != other.cme || this.cmf != other.cmf || (int)this.cmg != (int)other.cmg || !this.cmh.査(ref other.cmh) || this.槆() != other.槆() || this.榵() != other.榵() || (int)this.cmm != (int)other.cmm)
            {
                this.cme = other.cme;
                this.cmf = other.cmf;
                this.cmg = other.cmg;
                this.cmh = other.cmh;
                this.棩(other.槆());
                this.棘(other.榵());
                this.cmm = other.cmm;
                int index = 0;
                int count = this.cmq.Length;
                while (index < count)
                {
                    qd.qh pane = other.cmq[index];
                    if (pane != null)
                    {
                        if (this.cmq[index] == null)
                        {
                            this.cmq[index] = new qd.qh(this, (qd.qf)index);
                        }
                        this.cmq[index].査(pane);
                    }
                    else
                    {
                        this.cmq[index] = null;
                    }
                    index++;
                }
                this.栮(other.cmd.棘());
                if (this.cmr == other.cmr)
                {
                    this.cml = other.cml;
                }
                else
                {
                    this.cml = null;
                }
                this.査((sg_甡)8);
            }
        }

        /// <summary>
        /// Metrics depend on flag 椋 and on Zoom, so point conversions change with the zoom.
        /// </summary>
        internal sg_碷 樊()
        {
            return this.cmr.査(this.椋(), this.Zoom);
        }

        /// <summary>
        /// Routes every change code to the owning worksheet, together with this window.
        /// </summary>
        internal void 査(sg_甡 change)
        {
            this.cmr.査(this, change);
        }

        /// <summary>
        /// Clears the shape selection as soon as one of the given shapes is in it. With notify true
        /// change 0 is raised; with notify false the loop just stops.
        /// </summary>
        internal void 査(sg_澍 shapes, bool notify)
        {
            if (this.cml != null)
            {
                int count = shapes.Count;
                for (int i = 0; i < count; i++)
                {
                    if (this.cml.査(shapes.栌(i)))
                    {
                        this.cml = null;
                        if (!notify)
                        {
                            break;
                        }
                        this.査((sg_甡)0);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Used after the row split changes. The qf.栝 pane gets a one-cell selection at the lower
        /// scroll row and the left column. With a column split as well, the qf.査 pane gets the cell
        /// at the lower row and the right-hand scroll column. Nothing happens without a row split.
        /// </summary>
        internal void 樛()
        {
            if (this.cmh.栮 == 0)
            {
                return;
            }
            om cell = new om(this.cmr, this.cmh.栌(), this.榵());
            this.栝(qd.qf.栝).査(cell, 0, cell, true);
            if (this.cmh.栝 != 0)
            {
                cell = new om(this.cmr, this.cmh.栌(), this.cmh.査());
                this.栝(qd.qf.査).査(cell, 0, cell, true);
            }
        }

        /// <summary>
        /// Used after the column split changes. The qf.栌 pane gets the cell at the top row and the
        /// right-hand scroll column, and with a row split the qf.査 pane gets the cell at the lower
        /// row and that column.
        /// </summary>
        internal void 樬()
        {
            if (this.cmh.栝 == 0)
            {
                return;
            }
            om cell = new om(this.cmr, this.槆(), this.cmh.査());
            this.栝(qd.qf.栌).査(cell, 0, cell, true);
            if (this.cmh.栮 != 0)
            {
                cell = new om(this.cmr, this.cmh.栌(), this.cmh.査());
                this.栝(qd.qf.査).査(cell, 0, cell, true);
            }
        }

        /// <summary>
        /// Turns the stored split width into a column count by adding column widths from the left
        /// column until the target is reached. The target is the split minus the header offset, at
        /// least 20 units, converted by metrics.桲. A column overshot by half its width or more is
        /// not counted. With 64-unit columns from column 0, a target of 100 reaches 128 at column
        /// 1: excess 28 is under 32, so count is 2, first 2, last 1. A target of 90 gives excess
        /// 38, so count is 1.
        /// </summary>
        internal int 査(out int first, out int last)
        {
            first = (last = this.榵());
            int column = this.榵();
            int total = 0;
            sg_碷 metrics = this.樊();
            int target = metrics.桲(Math.Max(this.cmh.栝 - this.栌(), 20));
            // Stops at column 16383. If the target is never reached, the count runs up to that
            // column and first and last keep the left column.
            while (column < 16383)
            {
                int width;
                total += (width = this.cmr.栌(metrics, column));
                int excess = total - target;
                if (excess < 0)
                {
                    column++;
                }
                else
                {
                    // first is the column after the crossing column. last is the crossing column
                    // itself, or also the next column on an exact fit.
                    first = (last = column + 1);
                    if (excess == 0)
                    {
                        break;
                    }
                    last--;
                    if (excess >= width / 2)
                    {
                        column--;
                        break;
                    }
                    break;
                }
            }
            return column - this.榵() + 1;
        }

        /// <summary>
        /// Row counterpart of 査(out, out). It adds row heights from the top row toward the
        /// converted split height, drops a row overshot by half its height or more, and stops at
        /// row 1048575.
        /// </summary>
        internal int 栌(out int first, out int last)
        {
            first = (last = this.槆());
            int row = this.槆();
            int total = 0;
            sg_碷 metrics = this.樊();
            int target = metrics.梃(Math.Max(this.cmh.栮 - this.査(), 20));
            while (row < 1048575)
            {
                int height;
                total += (height = this.cmr.栿(metrics, row));
                int excess = total - target;
                if (excess < 0)
                {
                    row++;
                }
                else
                {
                    first = (last = row + 1);
                    if (excess == 0)
                    {
                        break;
                    }
                    last--;
                    if (excess >= height / 2)
                    {
                        row--;
                        break;
                    }
                    break;
                }
            }
            return row - this.槆() + 1;
        }

        /// <summary>
        /// True only for the four qf values 0..3, which index the pane slots.
        /// </summary>
        internal static bool 査(qd.qf paneType)
        {
            return (int)paneType >= 0 && (int)paneType <= 3;
        }

        /// <summary>
        /// Switches the active pane, creating it through 栝(qf) if needed, then calls the
        /// worksheet's 桡.
        /// </summary>
        internal void 栮(qd.qf paneType)
        {
            this.cmd = this.栝(paneType);
            this.cmr.桡();
        }

        internal qd.qf 検(int index)
        {
            return qd.査(index, (int)this.cmh.栝, (int)this.cmh.栮);
        }

        /// <summary>
        /// Maps a compact pane index to a qf type. Index 0 is qf.栮. Index 1 is qf.栝 with no column
        /// split, else qf.栌. Index 2 is qf.栝, and any other index is qf.査. With a row split only,
        /// the panes are therefore 0 = qf.栮 and 1 = qf.栝.
        /// </summary>
        internal static qd.qf 査(int index, int splitColumn, int splitRow)
        {
            switch (index)
            {
                case 0:
                    return qd.qf.栮;
                case 1:
                    if (splitColumn == 0)
                    {
                        return qd.qf.栝;
                    }
                    return qd.qf.栌;
                case 2:
                    return qd.qf.栝;
            }
            return qd.qf.査;
        }

        internal int 栿(qd.qf paneType)
        {
            return qd.査(paneType, (int)this.cmh.栝, (int)this.cmh.栮);
        }

        /// <summary>
        /// Inverse of 査(int, int, int). qf.栝 is index 2 with a column split and 1 without, which
        /// keeps the indices contiguous.
        /// </summary>
        internal static int 査(qd.qf paneType, int splitColumn, int splitRow)
        {
            switch (paneType)
            {
                case qd.qf.栮:
                    return 0;
                case qd.qf.栌:
                    return 1;
                case qd.qf.栝:
                    if (splitColumn != 0)
                    {
                        return 2;
                    }
                    return 1;
            }
            return 3;
        }

        /// <summary>
        /// Header offset added to stored split widths when the 椭 flag is set, otherwise 0. It first
        /// raises cmj to at least the top row, so this read can change state.
        /// </summary>
        private int 栌()
        {
            if (!this.椭())
            {
                return 0;
            }
            if (this.cmj < this.cmi)
            {
                this.cmj = this.cmi;
            }
            sg_碷 metrics = this.樊();
            return metrics.桐(metrics.栝(this.cmj));
        }

        /// <summary>
        /// Row-side header offset from the metrics when 椭 is set, otherwise 0.
        /// </summary>
        private int 査()
        {
            sg_碷 metrics = this.樊();
            if (!this.椭())
            {
                return 0;
            }
            return metrics.桡(metrics.栮());
        }

        /// <summary>
        /// Turns a column count into a stored split width. It adds the widths from the left column
        /// through lastColumn-1, converts them with metrics.桐, checks them against 327240 and adds
        /// the header offset. lastColumn is left plus count, capped at 16383, and becomes the right
        /// panes' scroll column when it lies beyond the current one. Returns true when anything
        /// changed or 楱 was set; in that case 楱 and 梃 are cleared.
        /// </summary>
        private bool 栌(int columns)
        {
            int lastColumn = this.榵() + columns;
            if (lastColumn > 16383)
            {
                lastColumn = 16383;
            }
            if (columns != 0)
            {
                sg_碷 metrics = this.樊();
                columns = metrics.桐(this.cmr.査(metrics, this.榵(), lastColumn - 1));
                qd.栝(columns);
                columns += this.栌();
            }
            if ((int)this.cmh.栝 != columns || lastColumn > (int)this.cmh.査() || this.楱())
            {
                this.桲(false);
                this.梃(false);
                this.cmh.栝 = columns;
                if (lastColumn > (int)this.cmh.査())
                {
                    this.cmh.査(lastColumn);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Row counterpart of 栌(int). lastRow is the top row plus the count, capped at 1048575, and
        /// the heights of the rows from the top row onward are converted and offset. The lower
        /// panes' scroll row is raised to lastRow when that is further down.
        /// </summary>
        private bool 査(int rows)
        {
            int lastRow = this.槆() + rows;
            if (lastRow > 1048575)
            {
                lastRow = 1048575;
            }
            if (rows != 0)
            {
                sg_碷 metrics = this.樊();
                rows = metrics.桡(this.cmr.栝(metrics, this.槆(), this.槆() + rows - 1));
                qd.栝(rows);
                rows += this.査();
            }
            if ((int)this.cmh.栮 != rows || lastRow > (int)this.cmh.栌() || this.楱())
            {
                this.桲(false);
                this.梃(false);
                this.cmh.栮 = rows;
                if (lastRow > (int)this.cmh.栌())
                {
                    this.cmh.栌(lastRow);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Split state. 栝 and 栮 hold the column-side and row-side split, as a size, or as a count
        /// under 楱. cms is the scroll row of panes that don't share the window's top row, and cmt,
        /// a short, is the scroll column of panes that don't share its left column.
        /// </summary>
        internal struct qg
        {
            private int cms;

            private short cmt;

            internal int 栝;

            internal int 栮;

            /// <summary>
            /// Equal only when all four fields match; other is taken by ref.
            /// </summary>
            internal bool 査(ref qd.qg other)
            {
                return this.査() == other.査() && this.栌() == other.栌() && this.栝 == other.栝 && this.栮 == other.栮;
            }

            internal int 査()
            {
                return (int)this.cmt;
            }

            internal void 査(int value)
            {
                this.cmt = (short)value;
            }

            internal int 栌()
            {
                return this.cms;
            }

            internal void 栌(int value)
            {
                this.cms = value;
            }
        }

        /// <summary>
        /// One pane. It stores its own active cell, area index and selection, but keeps scroll
        /// positions on the owning window: 梔 and 梥 tell whether it uses the window's left column
        /// and top row or the qg fields.
        /// </summary>
        internal class qh : IPane
        {
            private om cmu;

            private ushort cmv;

            private qd.qf cmw;

            private om cmx;

            private qd cmy;

            /// <summary>
            /// Last value seen from the worksheet's bvb.査(); when the two differ, 棩 re-expands the
            /// selection to merged areas.
            /// </summary>
            private int cmz;

            /// <summary>
            /// Compact index derived from the pane type and the current split, through 栿(qf).
            /// </summary>
            int SpreadsheetGear.IPane.Index
            {
                get
                {
                    this.棺();
                    return this.桐();
                }
            }

            int SpreadsheetGear.IPane.ScrollColumn
            {
                get
                {
                    this.棺();
                    return this.桡();
                }
                // Panes that scroll their own column may not scroll left of the first column after
                // fixed columns. 桐 is 0 when nothing is fixed, so no clamp applies then.
                set
                {
                    this.棺();
                    if (!this.梔())
                    {
                        int minimum = this.cmy.桐();
                        if (value < minimum)
                        {
                            value = minimum;
                        }
                    }
                    this.栝(value);
                }
            }

            int SpreadsheetGear.IPane.ScrollRow
            {
                get
                {
                    this.棺();
                    return this.桲();
                }
                // Same clamp for rows, using the first row after fixed rows from 桡.
                set
                {
                    this.棺();
                    if (!this.梥())
                    {
                        int minimum = this.cmy.桡();
                        if (value < minimum)
                        {
                            value = minimum;
                        }
                    }
                    this.栮(value);
                }
            }

            void SpreadsheetGear.IPane.Activate()
            {
                this.棺();
                this.梃();
            }

            internal int 桐()
            {
                return this.cmy.栿(this.cmw);
            }

            /// <summary>
            /// Left-column panes report the window's left column; the others report the shared qg
            /// column.
            /// </summary>
            internal int 桡()
            {
                if (!this.梔())
                {
                    return this.cmy.cmh.査();
                }
                return this.cmy.榵();
            }

            /// <summary>
            /// Left-column panes move the window's left column, except under 楱 with a column split,
            /// where the fixed columns stay put. Other panes move the shared qg column, so both
            /// such panes scroll together. Change 3 follows either way.
            /// </summary>
            internal void 栝(int column)
            {
                if (column == this.桡())
                {
                    return;
                }
                sg_略.梥(column);
                if (this.梔())
                {
                    if (!this.cmy.楱() || this.cmy.cmh.栝 == 0)
                    {
                        this.cmy.棘(column);
                    }
                }
                else
                {
                    this.cmy.cmh.査(column);
                }
                this.cmy.査((sg_甡)3);
            }

            internal int 桲()
            {
                if (!this.梥())
                {
                    return this.cmy.cmh.栌();
                }
                return this.cmy.槆();
            }

            /// <summary>
            /// Row counterpart of 栝(int). Top-row panes move the window's top row unless 楱 fixes
            /// rows; the others move the shared qg row.
            /// </summary>
            internal void 栮(int row)
            {
                if (row == this.桲())
                {
                    return;
                }
                sg_略.桲(row);
                if (this.梥())
                {
                    if (!this.cmy.楱() || this.cmy.cmh.栮 == 0)
                    {
                        this.cmy.棩(row);
                    }
                }
                else
                {
                    this.cmy.cmh.栌(row);
                }
                this.cmy.査((sg_甡)3);
            }

            /// <summary>
            /// Ignored when this pane is already active or when 楱 is set. Otherwise it makes this
            /// the window's active pane, calls the worksheet's 桡 and raises change 1.
            /// </summary>
            internal void 梃()
            {
                if (this.cmy.cmd != this && !this.cmy.楱())
                {
                    this.cmy.cmd = this;
                    this.cmy.cmr.桡();
                    this.cmy.査((sg_甡)1);
                }
            }

            /// <summary>
            /// The active cell and the selection start as the same cell object at 0,0.
            /// </summary>
            internal qh(qd window, qd.qf paneType)
            {
                this.cmy = window;
                this.cmw = paneType;
                this.査(this.cmx = new om(window.cmr, 0, 0));
            }

            /// <summary>
            /// True for qf.栮 and qf.栝, the pane types that use the window's left column.
            /// </summary>
            internal bool 梔()
            {
                return this.cmw == qd.qf.栮 || this.cmw == qd.qf.栝;
            }

            /// <summary>
            /// True for qf.栮 and qf.栌, the pane types that use the window's top row.
            /// </summary>
            internal bool 梥()
            {
                return this.cmw == qd.qf.栮 || this.cmw == qd.qf.栌;
            }

            /// <summary>
            /// Falls back to the selection when no active cell is stored.
            /// </summary>
            internal om 梶()
            {
                om activeCell = this.査();
                if (activeCell != null)
                {
                    return activeCell;
                }
                return this.棩();
            }

            internal int 棇()
            {
                return (int)this.cmv;
            }

            internal qd.qf 棘()
            {
                return this.cmw;
            }

            /// <summary>
            /// Recreates a 0,0 selection if it was cleared, which also resets the active cell. It
            /// re-expands merged areas whenever bvb.査() has changed since the last read.
            /// </summary>
            internal om 棩()
            {
                if (this.cmx == null)
                {
                    qd.qh pane = this;

                    om cell;
                    this.査(cell = new om(this.cmy.cmr, 0, 0));
                    pane.cmx = cell;
                }
                if (this.cmz != this.cmy.cmr.bvb.査())
                {
                    this.cmx = (om)this.cmx.EntireMergeArea;
                    this.cmz = this.cmy.cmr.bvb.査();
                }
                return this.cmx;
            }

            internal void 棺()
            {
                this.cmy.槨();
            }

            /// <summary>
            /// On the same sheet the references are shared. On a different sheet the active cell
            /// and the selection are moved to this window's sheet with om.査. cmz is not copied, so
            /// the next 棩 call may re-expand the selection.
            /// </summary>
            internal void 査(qd.qh other)
            {
                if (this.cmy.cmr == other.cmy.cmr)
                {
                    this.査(other.査());
                    this.cmx = other.cmx;
                }
                else
                {
                    this.査(other.査().査(this.cmy.cmr));
                    this.cmx = other.cmx.査(this.cmy.cmr);
                }
                this.cmv = other.cmv;
            }

            /// <summary>
            /// Selections of whole rows or columns are never expanded; other selections widen to
            /// merged areas when expandMerged is true. Any shape selection on the window is
            /// cleared, so cell and shape selections don't coexist.
            /// </summary>
            internal void 査(om activeCell, int areaIndex, om selection, bool expandMerged)
            {
                this.査(activeCell);
                this.cmv = (ushort)areaIndex;
                if (expandMerged && !selection.IsEntireColumns && !selection.IsEntireRows)
                {
                    selection = (om)selection.EntireMergeArea;
                }
                this.cmx = selection;
                this.cmy.cml = null;
            }

            private om 査()
            {
                return this.cmu;
            }

            /// <summary>
            /// Every write of the active cell also calls the worksheet's 桲.
            /// </summary>
            private void 査(om value)
            {
                this.cmu = value;
                this.cmy.cmr.桲();
            }
        }
    }
}
