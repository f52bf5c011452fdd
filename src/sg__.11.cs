/*
 * Reads and changes the cells of a range that may cover several rectangular areas. It exports an
 * area to a DataTable, raises or lowers outline levels, merges areas, reads and sets column widths
 * and row heights, and writes area references to XML. The first area is always held in cin; 샮()
 * returns the full area array, or null when there is only one area, and 샹() gives the area count,
 * so most loops start from cin and then step through areas[1..]. Methods that change the sheet
 * finish by passing an sg_왘 value to 븹(sg_왘), which hands this range to the owning sheet. The
 * nested jw gathers border settings from every cell of every area into a summary, and rebuilds it
 * only when the sheet's stamp from 삀() has changed.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Data;
using SpreadsheetGear.Themes;
using System;
using System.Collections;
using System.Data;

internal partial class sg_썀 : sg_쏚, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, sg_옷, ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
    internal partial class js : IRange, IEnumerable, IPrintable, IFactoryChild, IHyperlinks
    {
        /// <summary>
        /// Builds a table from one area in three steps: column names from the first row (or
        /// generated names), column types from the first data row, then one DataRow per remaining
        /// sheet row. With FormattedText every column and every cell is display text; otherwise the
        /// raw cell values are stored. The sheet call with flag 0x10 runs before any cell is read
        /// and may adjust the area by reference, and cil.샂() is called just before the table is
        /// returned.
        /// </summary>
        internal DataTable 븹(int areaIndex, GetDataFlags flags)
        {
            DataTable table = new DataTable();
            // Index 0 resolves to cin and higher indexes to 샮(), so the same code handles
            // single-area and multi-area ranges.
            sg_읠 area = 빏(areaIndex);
            int row = area.뺽();
            this.cil.븹(ref area, (ho.jb) 0x10);
            // When headers are used, the area's first row gives the column names as display text,
            // and row moves down one so that this row is not also added as data. DataTable does
            // not allow two columns with the same name, so two equal header texts make Columns.Add
            // throw.
            if ((flags & GetDataFlags.NoColumnHeaders) == 0)
            {
                for (int col = area.뼕(); col <= area.뼊(); col++)
                {
                    string header = this.cil.븹(row, col, hf.비);
                    table.Columns.Add(header);
                }
                row++;
            }
            else
            {
                for (int col = area.뼕(); col <= area.뼊(); col++)
                {
                    // Generated names count from the area's first column, so an area spanning
                    // sheet columns 3 to 5 gets Column1, Column2 and Column3.
                    table.Columns.Add("Column" + ((int) ((col - area.뼕()) + 1)));
                }
            }
            // Types come only from the first data row. The step is skipped when there is no data
            // row left, for example a one-row area whose only row was used for headers. Columns
            // that are not set here keep the DataColumn default type of string.
            if (((flags & GetDataFlags.NoColumnTypes) == 0) && (row <= area.뺲()))
            {
                for (int col = area.뼕(); col <= area.뼊(); col++)
                {
                    DataColumn column = table.Columns[col - area.뼕()];
                    sg_쏏 cells = ((sg_쏚) this.cil)[col];
                    // A column whose first data cell fails 뻞(row) keeps its default type.
                    if (!cells.뻞(row))
                    {
                        continue;
                    }
                    if ((flags & GetDataFlags.FormattedText) != 0)
                    {
                        // Formatted export fills every cell with text, so string is forced
                        // whatever the value type is.
                        column.DataType = typeof(string);
                        continue;
                    }
                    // Only number, logical and text cells change the type; any other value type
                    // leaves the column as string.
                    switch (cells.뼊(row))
                    {
                        case SpreadsheetGear.ValueType.Number:
                            column.DataType = typeof(double);
                            break;

                        case SpreadsheetGear.ValueType.Logical:
                            column.DataType = typeof(bool);
                            break;

                        case SpreadsheetGear.ValueType.Text:
                            column.DataType = typeof(string);
                            break;
                    }
                }
            }
            if ((flags & GetDataFlags.FormattedText) != 0)
            {
                // One buffer is reused for every row. Rows.Add copies the values into a new
                // DataRow, so rows added earlier are not affected when the buffer is overwritten.
                string[] rowTexts = new string[area.뻿()];
                while (row <= area.뺲())
                {
                    for (int col = area.뼕(); col <= area.뼊(); col++)
                    {
                        rowTexts[col - area.뼕()] = this.cil.븹(row, col, hf.비);
                    }
                    table.Rows.Add(rowTexts);
                    row++;
                }
            }
            else
            {
                object[] values = new object[area.뻿()];
                while (row <= area.뺲())
                {
                    for (int col = area.뼕(); col <= area.뼊(); col++)
                    {
                        // Raw values are stored as they are. A later row whose value does not fit
                        // the type taken from the first data row, such as text in a double column,
                        // makes Rows.Add throw.
                        values[col - area.뼕()] = ((sg_쏚) this.cil).븹(row, col);
                    }
                    table.Rows.Add(values);
                    row++;
                }
            }
            this.cil.샂();
            return table;
        }

        /// <summary>
        /// Returns the sheet's sg_즽 object. The width methods below use it to convert between
        /// stored column units and the width value callers see (빏(out bool) calls 뺽, and 비(double)
        /// calls 빏).
        /// </summary>
        internal sg_즽 뺽()
        {
            return this.cil.삷();
        }

        /// <summary>
        /// Index 0 never touches 샮(), which is null for a single-area range, so area 0 can be read
        /// without a null check.
        /// </summary>
        internal sg_읠 빏(int index)
        {
            return ((index == 0) ? this.cin : this.샮()[index]);
        }

        /// <summary>
        /// Moves the outline level of the selected columns, rows, or both by levelDelta. The range
        /// must have exactly one area and must be a row or column range, which 빏() and 비() check.
        /// If neither the column pass nor the row pass reports a change, it throws; the message
        /// says "higher" only when levelDelta is positive, so a delta of 0 reports "lower.". On
        /// success it notifies the sheet with state 8.
        /// </summary>
        internal void 비(int levelDelta)
        {
            this.빏();
            this.비();
            if (this.뼠())
            {
                this.cil.븹(sg_윿.빚);
            }
            bool changed = false;
            if (this.뼫())
            {
                this.cil.븹(sg_윿.빏);
                // The column result is assigned rather than OR-ed because it is the first result;
                // the row result below is OR-ed in, so one changed side is enough to avoid the
                // exception.
                changed = this.cil.븹(ref this.cil.bti, this.cin.뼕(), this.cin.뼊(), levelDelta);
                this.cil.btx.비(true);
            }
            if (this.뼠())
            {
                changed |= this.cil.븹(ref this.cil.buc, this.cin.뺽(), this.cin.뺲(), levelDelta);
                this.cil.btx.븹(true);
            }
            if (!changed)
            {
                throw new InvalidOperationException("Outline level cannot be set " + ((levelDelta > 0) ? "higher." : "lower."));
            }
            this.븹((sg_왘) 8);
        }

        /// <summary>
        /// Rejects ranges where any area is a single cell, runs the four-option sheet check over
        /// all areas (its result is ignored), and then calls cil.뺑 on each area's bounds. When
        /// merge is true, each area with more than one cell is also registered with btt and has its
        /// content gathered into the top-left cell. The loop runs at least once because area 0
        /// always exists, and it ends by notifying the sheet with state 1.
        /// </summary>
        internal void 븹(bool merge)
        {
            this.빻();
            this.븹(true, true, true, true, sg_윿.븹);
            int areaIndex = 0;
            while (true)
            {
                sg_읠 range = this.빏(areaIndex);
                this.cil.뺑(range.뺽(), range.뼕(), range.뺲(), range.뼊());
                if (merge)
                {
                    this.cil.btt.븹(range);
                    if ((range.뺧() > 1) || (range.뻿() > 1))
                    {
                        int lastCol;
                        sg_왘 pasteState;
                        if (range.뺧() > 1)
                        {
                            // The same three sheet calls are applied to the cells below the
                            // top-left corner in the first column, and then to every column to the
                            // right of the first one.
                            this.cil.뺧(range.뺽() + 1, range.뼕(), range.뺲(), range.뼕());
                            this.cil.뺜(range.뺽() + 1, range.뼕(), range.뺲(), range.뼕());
                            this.cil.뺲(range.뺽() + 1, range.뼕(), range.뺲(), range.뼕());
                        }
                        if (range.뻿() > 1)
                        {
                            this.cil.뺧(range.뺽(), range.뼕() + 1, range.뺲(), range.뼊());
                            this.cil.뺜(range.뺽(), range.뼕() + 1, range.뺲(), range.뼊());
                            this.cil.뺲(range.뺽(), range.뼕() + 1, range.뺲(), range.뼊());
                        }
                        // The search starts at 0x100000, one past the last row index 0xfffff, so
                        // any row that bvk reports is smaller. lastCol is capped at bvk.Length - 1
                        // so that columns beyond the array are not read.
                        int firstRow = 0x100000;
                        int firstCol = -1;
                        lastCol = Math.Min(range.뼊(), this.cil.bvk.Length - 1);
                        for (int col = range.뼕(); col <= lastCol; col++)
                        {
                            // For each column, bvk gives a row starting from the row above the
                            // area. The smallest row wins, and on a tie the leftmost column wins.
                            // The scan stops early at the area's first row, which cannot be
                            // beaten. For example, in an area with rows 1 to 3 and columns 1 to 3,
                            // results of 5, 2 and 1 end the scan at column 3 with row 1.
                            int row = this.cil.bvk[col].빰(range.뺽() - 1);
                            if (row < firstRow)
                            {
                                firstRow = row;
                                firstCol = col;
                                if (row == range.뺽())
                                {
                                    break;
                                }
                            }
                        }
                        // The found cell is copied to the top-left corner only if it lies within
                        // the area's rows and is not already that corner; otherwise nothing needs
                        // to move.
                        if ((firstRow <= range.뺲()) && ((firstRow != range.뺽()) || (firstCol != range.뼕())))
                        {
                            pasteState = sg_왘.븹;
                            this.cil.븹(this.cil, firstRow, firstCol, firstRow, firstCol, range.뺽(), range.뼕(), range.뺽(), range.뼕(), true, false, false, true, true, false, false, PasteOperation.None, false, ref pasteState, false, true, true, true, false);
                        }
                        if (range.뺧() > 1)
                        {
                            // After the copy, the cells other than the top-left one, in the first
                            // column and in the columns to its right, go through 빚, and the whole
                            // area then goes through 빻.
                            this.cil.빚(range.뺽() + 1, range.뼕(), range.뺲(), range.뼕(), true);
                        }
                        if (range.뻿() > 1)
                        {
                            this.cil.빚(range.뺽(), range.뼕() + 1, range.뺲(), range.뼊(), true);
                        }
                        this.cil.빻(range.뺽(), range.뼕(), range.뺲(), range.뼊());
                    }
                }
                int nextIndex = areaIndex + 1;
                if (nextIndex >= this.샹())
                {
                    this.븹((sg_왘) 1);
                    return;
                }
                areaIndex = nextIndex;
            }
        }

        /// <summary>
        /// Passes this range and a state code to the sheet. Mutating methods here call it last,
        /// with 1 after merging, 6 after a size change and 8 after an outline change.
        /// </summary>
        internal void 븹(sg_왘 state)
        {
            this.cil.븹((IRange) this, state);
        }

        internal void 뺲()
        {
            this.cil.븹((IRange) this);
        }

        /// <summary>
        /// Creates the kf object on first use and caches it in cim, so every later call returns the
        /// same instance.
        /// </summary>
        private kf 뺧()
        {
            if (this.cim == null)
            {
                this.cim = new kf(this);
            }
            return this.cim;
        }

        /// <summary>
        /// Does nothing unless cil.쁪() is true; otherwise it passes each area's bounds to the
        /// sheet.
        /// </summary>
        private void 뺜()
        {
            if (this.cil.쁪())
            {
                for (int i = 0; i < this.샹(); i++)
                {
                    sg_읠 range = this.빏(i);
                    this.cil.븹(range.뺽(), range.뼕(), range.뺲(), range.뼊());
                }
            }
        }

        /// <summary>
        /// Checks each area's last row and column with sg_웆.븹 and combines the sheet's results for
        /// all areas with OR. Bit 1 is cleared after each extra area, so it can survive only for a
        /// single-area range. For example, results 3 and 0 from two areas give 3, and clearing bit
        /// 1 leaves 2.
        /// </summary>
        internal hd 븹(bool optionA, bool optionB, bool optionC, bool optionD, sg_윿 mode)
        {
            sg_웆.븹(this.cin.뺲(), this.cin.뼊());
            hd result = this.cil.븹(optionA, optionB, optionC, optionD, mode, this.cin.뺽(), this.cin.뼕(), this.cin.뺲(), this.cin.뼊());
            for (int i = 1; i < this.샹(); i++)
            {
                sg_읠 range = this.빏(i);
                sg_웆.븹(range.뺲(), range.뼊());
                result |= this.cil.븹(optionA, optionB, optionC, optionD, mode, range.뺽(), range.뼕(), range.뺲(), range.뼊());
                result &= ~(hd) 1;
            }
            return result;
        }

        /// <summary>
        /// Calls cil.삡(). The border setters reach this method through jw.븹() before they change
        /// anything.
        /// </summary>
        private void 뺑()
        {
            this.cil.삡();
        }

        private void 뺆()
        {
            // The range kind is stored in cin.cbm.dzg (see 븹() below); either of the two kind bits
            // means the operation is rejected.
            if ((this.븹() & (ju.븹 | ju.비)) != 0)
            {
                throw new InvalidOperationException("Operation is not valid for entire rows or columns.");
            }
        }

        private void 빻()
        {
            // Area 0 is checked through cin, so the loop over 샮() starts at 1; 샮() is null for a
            // single area, which is why it is tested first.
            bool flag = this.cin.뻞();
            if (this.샮() != null)
            {
                for (int i = 1; i < this.샮().Length; i++)
                {
                    flag |= this.샮()[i].뻞();
                }
            }
            if (flag)
            {
                throw new InvalidOperationException("Operation is not valid for single cells.");
            }
        }

        /// <summary>
        /// Requires a range that is neither an entire-row nor an entire-column range, and that also
        /// passes 뼕().
        /// </summary>
        internal void 빰()
        {
            this.뺆();
            if (!this.뼕())
            {
                throw new InvalidOperationException("Operation is valid only for single cells.");
            }
        }

        private void 빥()
        {
            // The area count times the first area's column count must be exactly 1. For example,
            // two areas of one column each give 2 and are rejected.
            if ((this.샹() * this.cin.뻿()) != 1)
            {
                throw new InvalidOperationException("Operation is valid only for single columns.");
            }
        }

        private void 빚()
        {
            // Same rule as the single-column check, applied to rows: one area and one row.
            if ((this.샹() * this.cin.뺧()) != 1)
            {
                throw new InvalidOperationException("Operation is valid only for single rows.");
            }
        }

        internal void 빏()
        {
            if (this.샹() != 1)
            {
                throw new InvalidOperationException("Operation is invalid for multiple areas.");
            }
        }

        private void 비()
        {
            if ((this.븹() & (ju.븹 | ju.비)) == 0)
            {
                throw new InvalidOperationException("Operation is valid only for rows or columns.");
            }
        }

        /// <summary>
        /// Fits a paste destination to the source shape. The source size is the first area's rows
        /// and columns; when cil.bsw is set, the row count is instead counted through buc, and a
        /// count of 0 sets noVisibleRows and returns false without touching the destination. If the
        /// destination's height and width are both whole multiples of the source size, it is left
        /// unchanged and false is returned. Otherwise it is cut down to one copy of the source from
        /// its top-left corner, after the new corner passes sg_웆.뺆, and true is returned.
        /// </summary>
        private bool 븹(ref sg_읠 destination, bool transpose, out bool noVisibleRows)
        {
            noVisibleRows = false;
            int rowCount = this.cin.뺧();
            int colCount = this.cin.뻿();
            if (this.cil.bsw)
            {
                rowCount = this.cil.븹(ref this.cil.buc, this.cin.뺽(), this.cin.뺲());
                if (rowCount == 0)
                {
                    noVisibleRows = true;
                    return false;
                }
            }
            // The swap happens before the multiple test, so a 2 by 3 source being transposed is
            // matched against 3 by 2 blocks.
            if (transpose)
            {
                int swap = rowCount;
                rowCount = colCount;
                colCount = swap;
            }
            // For example, with a 2 by 3 source a 5 by 3 destination fails (5 % 2 = 1) and becomes
            // 2 by 3 at its top-left corner, while a 4 by 6 destination passes and is kept.
            if (((destination.뺧() % rowCount) != 0) || ((destination.뻿() % colCount) != 0))
            {
                int lastRow = destination.뺽() + (rowCount - 1);
                int lastCol = destination.뼕() + (colCount - 1);
                sg_웆.뺆(lastRow, lastCol);
                destination.빏(lastRow);
                destination.빥(lastCol);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes each area's reference, as built by the sheet's sg_졇 object, in area order. The
        /// first flag puts a single space between references, with none before the first.
        /// </summary>
        internal void 븹(XmlPartWriter writer)
        {
            sg_졇 references = this.cil.섚();
            bool first = true;
            for (int i = 0; i < this.샹(); i++)
            {
                sg_읠 range = this.빏(i);
                if (first)
                {
                    first = false;
                }
                else
                {
                    writer.GetXmlWriter().WriteString(" ");
                }
                writer.븹(references.븹(range.뺽(), range.뼕(), range.뺲(), range.뼊()));
            }
        }

        /// <summary>
        /// Returns the width shared by every column of every area, or the first width found with
        /// uniform set to false. It walks runs rather than single columns: each step jumps to the
        /// end of the btj run or the bti run containing col, whichever ends first. Columns with
        /// flag bit 8 count as width 0. The final value goes through sg_즽.뺽. For example, for
        /// columns 2 to 5, a btj run ending at 3 and a bti run ending at 10, the step moves from 2
        /// to 4.
        /// </summary>
        private double 빏(out bool uniform)
        {
            sg_즽 metrics = this.뺽();
            int col = this.cin.뼕();
            int lastCol = this.cin.뼊();
            int width = -1;
            uniform = true;
            int areaIndex = 0;
            while (true)
            {
                int next = lastCol + 1;
                this.cil.btj.븹(col, out int first, out int last, out int value);
                if (next > (last + 1))
                {
                    next = last + 1;
                }
                this.cil.bti.븹(col, out first, out last, out int colFlags);
                // Bit 8 in the column flags overrides any stored width with 0; 비(double) sets this
                // bit when the width is 0.
                if ((colFlags & 8) != 0)
                {
                    value = 0;
                }
                if (next > (last + 1))
                {
                    next = last + 1;
                }
                if (width != value)
                {
                    if (width != -1)
                    {
                        uniform = false;
                        break;
                    }
                    width = value;
                }
                // When a run passes the current area's last column, the walk moves on to the next
                // area, or stops if there is only one area or this was the last one.
                if ((col = next) > lastCol)
                {
                    sg_읠[] areas = this.샮();
                    if (areas == null)
                    {
                        break;
                    }
                    int nextIndex = areaIndex + 1;
                    if (nextIndex == areas.Length)
                    {
                        break;
                    }
                    areaIndex = nextIndex;
                    col = areas[nextIndex].뼕();
                    lastCol = areas[nextIndex].뼊();
                    continue;
                }
            }
            return metrics.뺽(width);
        }

        /// <summary>
        /// Returns a new range over the same sheet with the given kind. ju.비 applies 뼫 and ju.븹
        /// applies 뼠 to each area. A single area becomes a js; several areas are first copied into
        /// a new array by sg_쇠.븹 and become a jt.
        /// </summary>
        private IRange 비(ju kind)
        {
            sg_읠[] areas = this.샮();
            if (areas == null)
            {
                sg_읠 range = this.cin;
                if ((kind & ju.비) != 0)
                {
                    range.뼫();
                }
                if ((kind & ju.븹) != 0)
                {
                    range.뼠();
                }
                return new js(this.cil, range, kind);
            }
            sg_읠[] copies = new sg_읠[areas.Length];
            sg_쇠.븹(areas, copies, areas.Length);
            for (int i = 0; i < copies.Length; i++)
            {
                if ((kind & ju.비) != 0)
                {
                    copies[i].뼫();
                }
                if ((kind & ju.븹) != 0)
                {
                    copies[i].뼠();
                }
            }
            return new jt(this.cil, copies, kind);
        }

        /// <summary>
        /// Returns the outline level, the low three bits (0 to 7) of each entry, for columns
        /// through bti when kind has ju.븹 and for rows through buc when it has ju.비. found is
        /// shared by both passes, so when both are present a column level and a row level must also
        /// match for uniform to stay true. If neither bit is set, it returns 0 with uniform false.
        /// </summary>
        private int 비(out bool uniform)
        {
            bool found = uniform = false;
            int level = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                int index;
                int last;
                sg_삀 info;
                if (pass == 0)
                {
                    if ((this.븹() & ju.븹) == 0)
                    {
                        continue;
                    }
                    index = this.cin.뼕();
                    last = this.cin.뼊();
                    info = this.cil.bti;
                }
                else
                {
                    if ((this.븹() & ju.비) == 0)
                    {
                        continue;
                    }
                    index = this.cin.뺽();
                    last = this.cin.뺲();
                    info = this.cil.buc;
                }
                int areaIndex = 0;
                while (true)
                {
                    if (!found)
                    {
                        level = info[index] & 7;
                        found = uniform = true;
                    }
                    else if (level != (info[index] & 7))
                    {
                        uniform = false;
                        // The break only leaves the current pass. A following pass still runs, but
                        // uniform cannot become true again because found is already set.
                        break;
                    }
                    // info.뻈 gives the next index to examine, so the walk can skip entries instead
                    // of visiting every index one by one.
                    index = info.뻈(index);
                    if (index > last)
                    {
                        sg_읠[] areas = this.샮();
                        if (areas == null)
                        {
                            break;
                        }
                        int nextIndex = areaIndex + 1;
                        if (nextIndex == areas.Length)
                        {
                            break;
                        }
                        areaIndex = nextIndex;
                        if (pass == 0)
                        {
                            index = areas[nextIndex].뼕();
                            last = areas[nextIndex].뼊();
                        }
                        else
                        {
                            index = areas[nextIndex].뺽();
                            last = areas[nextIndex].뺲();
                        }
                    }
                }
            }
            return level;
        }

        /// <summary>
        /// Row-height counterpart of the column-width reader: it walks buc runs across all areas,
        /// treats rows with flag bit 8 as height 0, and reports whether all heights match. The
        /// stored value is in twentieths, so the result is height / 20; for example, a stored 300
        /// returns 15.0.
        /// </summary>
        private double 븹(out bool uniform)
        {
            int row = this.cin.뺽();
            int lastRow = this.cin.뺲();
            int height = -1;
            uniform = true;
            int areaIndex = 0;
            while (true)
            {
                int next = lastRow + 1;
                this.cil.buc.븹(row, out int first, out int last, out int rowFlags);
                if (next > (last + 1))
                {
                    next = last + 1;
                }
                int value;
                if ((rowFlags & 8) == 0)
                {
                    // When neither bit 0x20 nor bit 0x100 is set, cil.빥 is called for the rows up
                    // to the run end before bud is read. The setter below clears 0x100 and sets
                    // 0x20, so rows it has sized skip this call.
                    if ((rowFlags & 0x120) == 0)
                    {
                        this.cil.빥(row, Math.Min(lastRow, last), last);
                    }
                    this.cil.bud.븹(row, out first, out last, out value);
                    if (next > (last + 1))
                    {
                        next = last + 1;
                    }
                }
                else
                {
                    value = 0;
                }
                if (height != value)
                {
                    if (height != -1)
                    {
                        uniform = false;
                        break;
                    }
                    height = value;
                }
                if ((row = next) > lastRow)
                {
                    sg_읠[] areas = this.샮();
                    if (areas == null)
                    {
                        break;
                    }
                    int nextIndex = areaIndex + 1;
                    if (nextIndex == areas.Length)
                    {
                        break;
                    }
                    areaIndex = nextIndex;
                    row = areas[nextIndex].뺽();
                    lastRow = areas[nextIndex].뺲();
                    continue;
                }
            }
            return (((double) height) / 20.0);
        }

        /// <summary>
        /// Sets the width of every column in every area. It checks the value with sg_웆.빏, prepares
        /// the sheet, runs the column-scoped 븹 with only option2, and converts the width to stored
        /// units through sg_즽.빏. keepMask -105 clears bits 0x40, 0x20 and 0x08. setBits is 0x28
        /// when the width becomes 0 units and 0x20 otherwise, so a zero width is marked by bit 8,
        /// which the reader turns into width 0. It ends by notifying the sheet with state 6.
        /// </summary>
        private void 비(double width)
        {
            sg_웆.빏(width);
            this.cil.븹(sg_윿.빏);
            this.cil.뾤();
            this.븹(false, true, false);
            int units = this.뺽().빏(width);
            int col = this.cin.뼕();
            int lastCol = this.cin.뼊();
            int areaIndex = 0;
            int keepMask = -105;
            int setBits = (units == 0) ? 40 : 0x20;
            while (true)
            {
                // An area covering all columns 0 to 0x3fff changes the default column flags and
                // resets btj to the new default units, instead of writing a run; bit 0x20 is
                // removed from setBits here, and btp is set.
                if ((col == 0) && (lastCol == 0x3fff))
                {
                    keepMask &= ~0x20;
                    setBits &= ~0x20;
                    this.cil.bti.뻩((this.cil.bti.뻓() & keepMask) | setBits);
                    this.cil.btj.뺲();
                    this.cil.btj.뻩(units);
                    this.cil.btp = true;
                }
                else if (units != 0)
                {
                    this.cil.btj.븹(col, lastCol, units);
                }
                this.cil.bti.비(col, lastCol, keepMask, setBits);
                sg_읠[] areas = this.샮();
                if (areas == null)
                {
                    this.븹((sg_왘) 6);
                    return;
                }
                int nextIndex = areaIndex + 1;
                if (nextIndex >= areas.Length)
                {
                    this.븹((sg_왘) 6);
                    return;
                }
                areaIndex = nextIndex;
                col = areas[nextIndex].뼕();
                lastCol = areas[nextIndex].뼊();
            }
        }

        /// <summary>
        /// Writes an outline level into the low three bits of the first area's columns (ju.븹)
        /// and/or rows (ju.비). Mask ~7 keeps every other flag bit, and the reader masks the entries
        /// with 7. btx is marked on the side that was changed.
        /// </summary>
        private void 븹(int level)
        {
            if ((this.븹() & ju.븹) != 0)
            {
                this.cil.bti.비(this.cin.뼕(), this.cin.뼊(), ~7, level);
                this.cil.btx.비(true);
            }
            if ((this.븹() & ju.비) != 0)
            {
                this.cil.buc.비(this.cin.뺽(), this.cin.뺲(), ~7, level);
                this.cil.btx.븹(true);
            }
        }

        /// <summary>
        /// Runs the sheet call for each area with the three options. When 뼠() is true, each area is
        /// widened to all columns 0 to 0x3fff; when 뼫() is true, to all rows 0 to 0xfffff. Both
        /// tests come from this range, not from each area.
        /// </summary>
        private void 븹(bool option1, bool option2, bool option3)
        {
            int firstRow = this.cin.뺽();
            int lastRow = this.cin.뺲();
            int firstCol = this.cin.뼕();
            int lastCol = this.cin.뼊();
            int areaIndex = 0;
            while (true)
            {
                if (this.뼠())
                {
                    firstCol = 0;
                    lastCol = 0x3fff;
                }
                if (this.뼫())
                {
                    firstRow = 0;
                    lastRow = 0xfffff;
                }
                this.cil.븹(firstRow, firstCol, lastRow, lastCol, option1, option2, option3);
                int nextIndex = areaIndex + 1;
                if (nextIndex >= this.샹())
                {
                    return;
                }
                sg_읠 range = this.빏(nextIndex);
                firstRow = range.뺽();
                firstCol = range.뼕();
                lastRow = range.뺲();
                lastCol = range.뼊();
                areaIndex = nextIndex;
            }
        }

        /// <summary>
        /// Sets row height in points for every area. It converts to twentieths with rounding, so
        /// 15.0 becomes 300 and 0.04 becomes 1. keepMask -297 clears bits 0x100, 0x20 and 0x08, and
        /// setBits adds 0x28 for a zero height or 0x20 otherwise, mirroring the width setter. It
        /// ends by notifying the sheet with state 6.
        /// </summary>
        private void 븹(double height)
        {
            sg_웆.비(height);
            this.cil.븹(sg_윿.빚);
            this.븹(true, false, false);
            int twips = (int) Math.Round((double) (height * 20.0));
            int row = this.cin.뺽();
            int lastRow = this.cin.뺲();
            int areaIndex = 0;
            int keepMask = -297;
            int setBits = (twips == 0) ? 40 : 0x20;
            while (true)
            {
                // Each pane's cog and coh are worked out from buc before the flags change, and are
                // applied through 뻈 and 뺽 only after buc has been updated. Moving the calculation
                // after the update would base it on the new row flags.
                for (int i = 0; i < this.cil.bup.뺜(); i++)
                {
                    li pane = this.cil.bup[i];
                    pane.cog = this.cil.븹(ref this.cil.buc, row, lastRow, twips == 0, pane.뾃());
                    pane.coh = this.cil.븹(ref this.cil.buc, row, lastRow, twips == 0, pane.뽢());
                }
                // An area covering all rows changes the default row flags. Unlike the width
                // setter, bud is reset to a new default only for a nonzero height.
                if ((row == 0) && (lastRow == 0xfffff))
                {
                    this.cil.buc.뻩((this.cil.buc.뻓() & keepMask) | setBits);
                    if (twips != 0)
                    {
                        this.cil.bud.뺲();
                        this.cil.bud.뻩(twips);
                    }
                }
                else if (twips != 0)
                {
                    this.cil.bud.븹(row, lastRow, twips);
                }
                this.cil.buc.비(row, lastRow, keepMask, setBits);
                for (int j = 0; j < this.cil.bup.뺜(); j++)
                {
                    li pane = this.cil.bup[j];
                    pane.뻈(pane.cog);
                    pane.뺽(pane.coh);
                }
                sg_읠[] areas = this.샮();
                if (areas == null)
                {
                    this.븹((sg_왘) 6);
                    return;
                }
                int nextIndex = areaIndex + 1;
                if (nextIndex >= areas.Length)
                {
                    this.븹((sg_왘) 6);
                    return;
                }
                areaIndex = nextIndex;
                row = areas[nextIndex].뺽();
                lastRow = areas[nextIndex].뺲();
            }
        }

        /// <summary>
        /// The range kind is stored as a byte in the first area's cbm.dzg, so it travels with cin;
        /// the setter below truncates the value to a byte.
        /// </summary>
        private ju 븹() => 
            ((ju) this.cin.cbm.dzg);

        private void 븹(ju kind)
        {
            this.cin.cbm.dzg = (byte) kind;
        }

        /// <summary>
        /// Multi-area range. The base constructor receives areas[0], so cin equals the first array
        /// element, and the array must not be empty. 샮() returns the whole array, including index
        /// 0, while 빏(0) still reads cin.
        /// </summary>
        internal sealed class jt : js
        {
            private readonly sg_읠[] 븹;

            internal jt(sg_썀 sheet, sg_읠[] areas) : base(sheet, areas[0])
            {
                this.븹 = areas;
            }

            internal jt(sg_썀 sheet, sg_읠[] areas, js.ju kind) : base(sheet, areas[0], kind)
            {
                this.븹 = areas;
            }

            internal override sg_읠[] 샮() => 
                this.븹;

            internal override int 샹() => 
                this.븹.Length;
        }

        /// <summary>
        /// IAreas view over a range. The indexer goes through GetArea and Count through 샹(). The
        /// enumerator builds a new js for each area at the moment it is called, using the
        /// 2-argument constructor, which is given no kind.
        /// </summary>
        private sealed class jv : IAreas, IEnumerable
        {
            private sg_썀.js 븹;

            public IRange this[int index] =>
                this.븹.GetArea(index);

            public IWorkbookSet WorkbookSet =>
                this.븹.뾙();

            public int Count =>
                this.븹.샹();

            public IEnumerator GetEnumerator()
            {
                sg_읠[] areas = this.븹.샮();
                // With no area array, a single slot is made, filled from cin.
                js[] areaRanges = new js[(areas != null) ? areas.Length : 1];
                for (int i = 0; i < areaRanges.Length; i++)
                {
                    areaRanges[i] = new js(this.븹.cil, (i == 0) ? this.븹.cin : areas[i]);
                }
                return areaRanges.GetEnumerator();
            }

            internal jv(sg_썀.js range)
            {
                this.븹 = range;
            }
        }

        internal sealed partial class jw : IBorders
        {
            /// <summary>
            /// cio records whether any border has been taken into the summary since the last
            /// refresh. cip holds one jx per BordersIndex value 0 to 7. 빏, 빥 and 뺑 hold the first
            /// border's color, line style and weight, and 빚, 빰 and 뺜 say whether every later border
            /// matched them. 빻 is the sheet stamp from the last refresh, and 뺆 is the range being
            /// summarised.
            /// </summary>
            internal bool cio;
            private readonly jx[] cip;
            private sg_쑴 빏;
            private bool 빚;
            private LineStyle 빥;
            private bool 빰;
            private long 빻;
            private readonly js 뺆;
            private BorderWeight 뺑;
            private bool 뺜;

            /// <summary>
            /// Refreshes both summaries and then compares them field by field, including every jx.
            /// A true result from sg_쑴.븹 counts as a difference, here and in the summary step.
            /// </summary>
            internal bool 븹(jw other)
            {
                this.비();
                other.비();
                if (sg_쑴.븹(this.빏, other.빏) || (this.빚 != other.빚) || (this.빥 != other.빥) || (this.빰 != other.빰) || (this.뺑 != other.뺑) || (this.뺜 != other.뺜))
                {
                    return false;
                }
                for (int i = 0; i < this.cip.Length; i++)
                {
                    if (!this.cip[i].븹(other.cip[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// The indexer does no refresh; each jx refreshes itself when read. Because the index
            /// is cast to an array position, values outside 0 to 7 throw.
            /// </summary>
            public IBorder this[BordersIndex index] =>
                this.cip[(int) index];

            /// <summary>
            /// Counts the jx entries whose ciq flag survived the refresh.
            /// </summary>
            public int Count
            {
                get
                {
                    this.비();
                    int count = 0;
                    for (int i = 0; i < this.cip.Length; i++)
                    {
                        if (this.cip[i].ciq)
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }

            public IWorkbookSet WorkbookSet =>
                this.뺆.뾙();

            public Color Color
            {
                get
                {
                    this.비();
                    return this.빏.빥(this.뺆.cil.bvi, true);
                }
                // Setters for the whole set call 뺑 through 븹() first, build a jy with 비() (the
                // per-edge jx setters call 븹 with their own index instead), store the new value,
                // and apply it to the owning range.
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(sg_쑴.븹(value, true));
                    ey.븹(this.뺆);
                }
            }

            public bool ColorDefined
            {
                get
                {
                    this.비();
                    return this.빚;
                }
            }

            public int ColorIndex
            {
                get
                {
                    this.비();
                    return this.빏.빚(this.뺆.cil.bvi, true);
                }
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(sg_쑴.비(value));
                    ey.븹(this.뺆);
                }
            }

            public LineStyle LineStyle
            {
                get
                {
                    this.비();
                    return this.빥;
                }
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(value);
                    ey.븹(this.뺆);
                }
            }

            public bool LineStyleDefined
            {
                get
                {
                    this.비();
                    return this.빰;
                }
            }

            public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
            {
                get
                {
                    this.비();
                    return this.빏.빰();
                }
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(value);
                    ey.븹(this.뺆);
                }
            }

            public double TintAndShade
            {
                get
                {
                    this.비();
                    return this.빏.뻞();
                }
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(sg_쑴.븹(value));
                    ey.븹(this.뺆);
                }
            }

            public BorderWeight Weight
            {
                get
                {
                    this.비();
                    return this.뺑;
                }
                set
                {
                    this.븹();
                    jy ey = new jy();
                    ey.비();
                    ey.븹(value);
                    ey.븹(this.뺆);
                }
            }

            public bool WeightDefined
            {
                get
                {
                    this.비();
                    return this.뺜;
                }
            }

            internal jw(sg_썀.js range)
            {
                this.뺆 = range;
                this.cip = new jx[8];
                for (int i = 0; i < 8; i++)
                {
                    this.cip[i] = new jx(this, (BordersIndex) i);
                }
            }

            /// <summary>
            /// The first border seen copies its color, line style and weight and marks them as
            /// defined. Each later border only clears a defined flag on mismatch, so the stored
            /// values stay those of the first border. A difference in line style or in weight
            /// clears both of those defined flags together.
            /// </summary>
            private void 븹(sg_쎮 border)
            {
                if (this.cio)
                {
                    if (sg_쑴.븹(this.빏, border.뺆()))
                    {
                        this.빚 = false;
                    }
                    if ((this.빥 != border.빥()) || (this.뺑 != border.븹()))
                    {
                        this.빰 = this.뺜 = false;
                    }
                }
                else
                {
                    this.빏 = border.뺆();
                    this.빚 = true;
                    this.빥 = border.빥();
                    this.빰 = true;
                    this.뺑 = border.븹();
                    this.뺜 = true;
                    this.cio = true;
                }
            }

            private void 븹(sg_쎮 border, BordersIndex index)
            {
                this.cip[(int) index].븹(border);
            }

            /// <summary>
            /// Adds one cell's borders to the summary. Edges on the area's outline go to the Edge
            /// entries and also to the set-wide summary, together with the facing border of the
            /// neighbour cell outside the area when there is one. For example, a cell on the area's
            /// first row reports its top border as EdgeTop, while the same border on an inner row
            /// reports as InsideHorizontal. Diagonal borders always go to their own entries.
            /// </summary>
            private void 븹(sg_졝 cell, sg_읠 area, int row, int col)
            {
                sg_쎹 borders = cell.뽭();
                sg_쎮 top = borders[BordersIndex.EdgeTop];
                sg_쎮 left = borders[BordersIndex.EdgeLeft];
                sg_쎮 bottom = borders[BordersIndex.EdgeBottom];
                sg_쎮 right = borders[BordersIndex.EdgeRight];
                sg_쎮 diagonalDown = borders[BordersIndex.DiagonalDown];
                sg_쎮 diagonalUp = borders[BordersIndex.DiagonalUp];
                BordersIndex topIndex = BordersIndex.InsideHorizontal;
                BordersIndex bottomIndex = BordersIndex.InsideHorizontal;
                BordersIndex leftIndex = BordersIndex.InsideVertical;
                BordersIndex rightIndex = BordersIndex.InsideVertical;
                if (row == area.뺽())
                {
                    this.븹(top);
                    // Row 0, column 0, row 0xfffff and column 0x3fff have no neighbour outside the
                    // sheet, so those checks are skipped.
                    if (row > 0)
                    {
                        this.븹(ref top, row - 1, col, BordersIndex.EdgeBottom);
                    }
                    topIndex = BordersIndex.EdgeTop;
                }
                if (row == area.뺲())
                {
                    this.븹(bottom);
                    if (row < 0xfffff)
                    {
                        this.븹(ref bottom, row + 1, col, BordersIndex.EdgeTop);
                    }
                    bottomIndex = BordersIndex.EdgeBottom;
                }
                if (col == area.뼕())
                {
                    this.븹(left);
                    if (col > 0)
                    {
                        this.븹(ref left, row, col - 1, BordersIndex.EdgeRight);
                    }
                    leftIndex = BordersIndex.EdgeLeft;
                }
                if (col == area.뼊())
                {
                    this.븹(right);
                    if (col < 0x3fff)
                    {
                        this.븹(ref right, row, col + 1, BordersIndex.EdgeLeft);
                    }
                    rightIndex = BordersIndex.EdgeRight;
                }
                this.븹(top, topIndex);
                this.븹(left, leftIndex);
                this.븹(right, rightIndex);
                this.븹(bottom, bottomIndex);
                this.븹(diagonalDown, BordersIndex.DiagonalDown);
                this.븹(diagonalUp, BordersIndex.DiagonalUp);
            }

            /// <summary>
            /// Rebuilds the summary only when the sheet stamp differs from 빻. Every area is scanned
            /// column by column: the first row, then inner rows picked by sheet.븹, then the last
            /// row. For the first and last columns of an area, the next row is the lower of this
            /// column's and the outside neighbour column's answers, so neighbour borders are not
            /// missed. A one-row area visits only its first row.
            /// </summary>
            private void 비()
            {
                sg_썀 sheet = this.뺆.cil;
                if (this.빻 == sheet.삀())
                {
                    return;
                }
                // All per-edge and set-wide state is cleared before the scan, so results from an
                // earlier stamp cannot leak into the new summary.
                sheet.삡();
                this.cio = false;
                for (int i = 0; i < this.cip.Length; i++)
                {
                    this.cip[i].ciq = false;
                }
                sheet.bvi.뾤();
                int areaCount = this.뺆.샹();
                for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
                {
                    sg_읠 area = (areaIndex == 0) ? this.뺆.cin : this.뺆.샮()[areaIndex];
                    int lastCol = area.뼊();
                    for (int col = area.뼕(); col <= lastCol; col++)
                    {
                        int row = area.뺽();
                        int lastRow = area.뺲();
                        sg_졝 cell = sheet.뺽(row, col);
                        this.븹(cell, area, row, col);
                        row++;
                        if (row <= lastRow)
                        {
                            while (row < lastRow)
                            {
                                cell = sheet.뺽(row, col);
                                this.븹(cell, area, row, col);
                                int next = row;
                                // sheet.븹 updates next from the current row for this column; rows
                                // it passes over are not visited.
                                sheet.븹(ref next, col);
                                if ((col == area.뼕()) && (col != 0))
                                {
                                    int nextLeft = row;
                                    sheet.븹(ref nextLeft, col - 1);
                                    if (nextLeft < next)
                                    {
                                        next = nextLeft;
                                    }
                                }
                                if ((col == area.뼊()) && (col != 0x3fff))
                                {
                                    int nextRight = row;
                                    sheet.븹(ref nextRight, col + 1);
                                    if (nextRight < next)
                                    {
                                        next = nextRight;
                                    }
                                }
                                row = next;
                            }
                            cell = sheet.뺽(lastRow, col);
                            this.븹(cell, area, lastRow, col);
                        }
                    }
                    // The stamp is saved after each area, so once the last area is done it holds
                    // the value that later calls compare against.
                    this.빻 = sheet.삀();
                }
            }

            private void 븹()
            {
                this.뺆.뺑();
            }

            /// <summary>
            /// Reads the neighbour's border on the given side. If its comparison with the cell's
            /// own border is positive, the neighbour's border replaces it (through ref) and is also
            /// added to the set-wide summary.
            /// </summary>
            private void 븹(ref sg_쎮 border, int row, int col, BordersIndex index)
            {
                sg_쎮 neighbor = this.뺆.cil.뺽(row, col).뽭()[index];
                if (neighbor.븹(false, border, false, this.뺆.cil.bvi) > 0)
                {
                    border = neighbor;
                    this.븹(border);
                }
            }

            private sealed partial class jx : sg_얒, IBorder
            {
                /// <summary>
                /// ciq is reset by the owning jw before each scan and counted by its Count
                /// property. cir is that owning jw. 빥 is this entry's BordersIndex, and the other
                /// fields mirror the set-wide value and defined-flag pairs.
                /// </summary>
                internal bool ciq;
                private readonly sg_썀.js.jw cir;
                private sg_쑴 빏;
                private bool 빚;
                private BordersIndex 빥;
                private LineStyle 빰;
                private bool 빻;
                private BorderWeight 뺆;
                private bool 뺑;

                /// <summary>
                /// Compares every stored value and flag, but not the owner or the index, so entries
                /// for different sides can be equal.
                /// </summary>
                internal bool 븹(jx other)
                {
                    return (this.ciq == other.ciq) && sg_쑴.비(this.빏, other.빏) && (this.빚 == other.빚) && (this.빰 == other.빰) && (this.빻 == other.빻) && (this.뺆 == other.뺆) && (this.뺑 == other.뺑);
                }

                public IWorkbookSet WorkbookSet =>
                    this.cir.WorkbookSet;

                public Color Color
                {
                    get
                    {
                        this.비();
                        return this.빏.빥(this.cir.뺆.cil.bvi, true);
                    }
                    // Per-edge setters tag the jy with this entry's BordersIndex before the value,
                    // so the change is limited to that side when it is applied to the owning
                    // range.
                    set
                    {
                        this.븹();
                        jy ey = new jy();
                        ey.븹(this.빥);
                        ey.븹(sg_쑴.븹(value, true));
                        ey.븹(this.cir.뺆);
                    }
                }

                public bool ColorDefined
                {
                    get
                    {
                        this.비();
                        return this.빚;
                    }
                }

                public int ColorIndex
                {
                    get
                    {
                        this.비();
                        return this.빏.빚(this.cir.뺆.cil.bvi, true);
                    }
                    set
                    {
                        this.븹();
                        jy ey = new jy();
                        ey.븹(this.빥);
                        ey.븹(sg_쑴.비(value));
                        ey.븹(this.cir.뺆);
                    }
                }

                public LineStyle LineStyle
                {
                    get
                    {
                        this.비();
                        return this.빰;
                    }
                    set
                    {
                        this.븹();
                        jy ey = new jy();
                        ey.븹(this.빥);
                        ey.븹(value);
                        ey.븹(this.cir.뺆);
                    }
                }

                public bool LineStyleDefined
                {
                    get
                    {
                        this.비();
                        return this.빻;
                    }
                }

                public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
                {
                    get
                    {
                        this.비();
                        return this.빏.빰();
                    }
                    set
                    {
                        this.븹();
                        jy ey = new jy();
                        ey.븹(this.빥);
                        ey.븹(value);
                        ey.븹(this.cir.뺆);
                    }
                }

                public double TintAndShade
                {
                    get
                    {
                        this.비();
                        return this.빏.뻞();
                    }
                    set
                    {
                        this.븹();
                        jy ey = new jy();
                        ey.븹(this.빥);
                        ey.븹(sg_쑴.븹(value));
                        ey.븹(this.cir.뺆);
                    }
                }
            }
        }
    }
}
