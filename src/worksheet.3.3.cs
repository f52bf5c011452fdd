/*
 * Worksheet geometry, text and navigation helpers built on run-length stores. ColumnFormats holds
 * column widths, and ColumnFlags holds per-row heights in twentieths of a point. columnFlags and
 * rowFlags hold per-column and per-row flag runs, in which bit 8 marks hidden, the low 3 bits an
 * outline level and bit 16 a collapsed summary. Most methods walk these stores run by run,
 * stepping to the nearest run end so each step has one width or height and one set of flags, and
 * convert through the sg_왃 metrics passed in. PointsToRow maps a point offset to a fractional row
 * and, outside calculation, calls AutoFitRows on rows not yet fitted; AutoFitRows measures fonts
 * and cell text, writes heights and marks rows with flag 256 so the walk can go on. Other members
 * format numbers into ActiveSheetContext's shared buffers, visit column cell stores, evaluate only
 * visible cells, parse references through the calc engine, grow ranges over merged areas and show
 * or hide outline groups.
 */
using System;

internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝>
{
    /// <summary>
    /// Returns the smallest of three values, never below zero: the row's pixel height
    /// (GetColumnWidthInPixels reads the per-row entry of ColumnFlags), the column's pixel width
    /// (or the row height again when rowOnly), and the default style font's height in pixels.
    /// Hidden rows or columns give 0 through those helpers, so the result is then 0.
    /// </summary>
    internal int GetMarkerSizeInPixels(sg_왃 metrics, int row, int column, bool rowOnly)
    {
        int rowPixels;
        rowPixels = this.GetColumnWidthInPixels(metrics, row);
        int columnPixels = rowOnly ? rowPixels : this.GetColumnPixels(metrics, column);
        int size = System.Math.Min(columnPixels, rowPixels);
        sg_琛 font = cellStyles.ꆙ().ꂪ();
        int fontHeight = metrics.__ne7d4aab8de5068fbd4d3176a(sg_뾺.뉧, font);
        int fontPixels = metrics.ꑦ(fontHeight);
        int smallest = System.Math.Min(size, fontPixels);
        return System.Math.Max(smallest, 0);
    }

    /// <summary>
    /// The fixed 24 is added before metrics.ꑦ converts, so the padding is in the input units, not
    /// in pixels.
    /// </summary>
    internal int ToPixelsWithPadding(sg_왃 metrics, int height)
    {
        return metrics.ꑦ(height + 24);
    }

    /// <summary>
    /// Index 16384 is one past the last column (0..16383) and counts as zero width, as do hidden
    /// columns; otherwise the stored ColumnFormats width is converted by metrics.鷝.
    /// </summary>
    internal int GetColumnPixels(sg_왃 metrics, int column)
    {
        return column != 16384 && !this.IsColumnHidden(column) ? metrics.鷝(this.ColumnFormats.ꊈ(column)) : 0;
    }

    /// <summary>
    /// Each step ends at the nearest of three places: lastColumn+1, the end of the current
    /// ColumnFormats width run, or the end of the current columnFlags run. Within a step both width
    /// and flags are therefore constant. Example: columns 2..5, with widths constant over 0..3 and
    /// over 4..9 and nothing hidden. The steps are 2..3 and then 4..5, and each adds
    /// pixels(width)×2.
    /// </summary>
    internal int SumColumnPixels(sg_왃 metrics, int firstColumn, int lastColumn)
    {
        int total = 0;
        int next;
        do
        {
            next = lastColumn + 1;
            int runStart;
            int runEnd;
            this.ColumnFormats.鳮(firstColumn, out runStart, out runEnd, out int width);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            this.columnFlags.鳮(firstColumn, out runStart, out runEnd, out int flags);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            // Bit 8 of the flag run marks hidden columns, which add nothing.
            if ((flags & 8) == 0)
                total += metrics.鷝(width) * (next - firstColumn);
            firstColumn = next;
        }
        while (next <= lastColumn);
        return total;
    }

    internal double GetColumnWidthPoints(sg_왃 metrics, int column)
    {
        return column != 16384 && !this.IsColumnHidden(column) ? metrics.龻(this.ColumnFormats.ꊈ(column)) : 0.0;
    }

    internal double GetRawColumnWidthPoints(sg_왃 metrics, int column)
    {
        return column == 16384 ? 0.0 : metrics.龻(this.ColumnFormats.ꊈ(column));
    }

    /// <summary>
    /// Same run walk as SumColumnPixels, except that the raw stored widths are summed as integers.
    /// metrics.龻 converts the total to points once, rather than converting per run.
    /// </summary>
    internal double SumColumnWidthPoints(sg_왃 metrics, int firstColumn, int lastColumn)
    {
        int total = 0;
        int next;
        do
        {
            next = lastColumn + 1;
            int runStart;
            int runEnd;
            this.ColumnFormats.鳮(firstColumn, out runStart, out runEnd, out int width);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            this.columnFlags.鳮(firstColumn, out runStart, out runEnd, out int flags);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            if ((flags & 8) == 0)
                total += width * (next - firstColumn);
            firstColumn = next;
        }
        while (next <= lastColumn);
        return metrics.龻(total);
    }

    /// <summary>
    /// An empty formatted result (ꍷ() of 0) is returned as the empty string.
    /// </summary>
    internal string GetCellText(int row, int column, bool useFormat)
    {
        sg_ꝴ text;
        this.FormatCellText(row, column, useFormat, out text);
        return text.ꍷ() == 0 ? "" : text.ToString();
    }

    /// <summary>
    /// The column store returned by 궼 formats the row's cell; useFormat is passed through.
    /// </summary>
    internal void FormatCellText(int row, int column, bool useFormat, out sg_ꝴ text) => this.궼(column).鳮(row, useFormat, out text);

    /// <summary>
    /// Writes value as text for format into ActiveSheetContext buffers. The date path is taken when
    /// format.ꑦ() holds and sg_溁.鷝 accepts the value under the workbook's Date1904 setting; it
    /// swaps format for built-in format 14 or 19, or both joined by two spaces. Other values are
    /// written directly. Percent-style formats (Ꙅ()) multiply the value by 100 and append '%'.
    /// </summary>
    internal void FormatNumber(sg_甊 format, double value, out sg_ꝴ text)
    {
        sg_甊 timeFormat = (sg_甊)null;
        // Clears the shared cell buffer, in which the non-date branches build and return their
        // text.
        ActiveSheetContext.CurrentCellBuffer.ꆙ(0);
        if (format.ꑦ() && sg_溁.鷝(value, Owner.Date1904))
        {
            // Built-in format 19 is fetched when format.ꠢ() or sg_溁.鳮(value) holds. It ends up
            // appended after format 14 only if the next test also picks 14.
            if (format.ꠢ() || sg_溁.鳮(value))
                timeFormat = Owner.맟().鷝(19);
            if (timeFormat == null || format.ꍷ() || sg_溁.黌(value, Owner.Date1904))
            {
                format = Owner.맟().鷝(14);
            }
            else
            {
                // Otherwise format 19 replaces format outright and timeFormat is cleared, so
                // nothing is appended.
                format = timeFormat;
                timeFormat = (sg_甊)null;
            }
        }
        else
        {
            // Scaling by 100 happens only when format.Ꙅ() holds and MathFunctions.ꍷ accepts the
            // scaled value; otherwise the unscaled value is written without '%'.
            if (format.Ꙅ() && MathFunctions.ꍷ(value * 100.0))
            {
                value *= 100.0;
                ActiveSheetContext.CurrentCellBuffer.鳮(value, this.웱());
                ActiveSheetContext.CurrentCellBuffer.龻('%');
                text = ActiveSheetContext.CurrentCellBuffer;
                return;
            }
            ActiveSheetContext.CurrentCellBuffer.鳮(value, this.웱());
            text = ActiveSheetContext.CurrentCellBuffer;
            return;
        }
        // Date formatting goes through the calc engine context. A NumberResult, obtained between
        // eao.ힿ() and eao.퐃(), carries the value, and each format writes into CurrentTextBuffer
        // with 10 and true passed through.
        sg_煎.Context context = this.GetCalcEngine().뜒();
        context.eao.ힿ();
        sg_啌.NumberResult result = context.eao.ꨀ();
        result.鷝(value);
        format.鳮(this.Owner, result, ref ActiveSheetContext.CurrentTextBuffer, 10, true);
        if (timeFormat != null)
        {
            // Joins the time text after the date text with two spaces between, holding the text in
            // the buffer's ꕕ member and result.TextValue.
            result.TextValue.ꆙ(ref ActiveSheetContext.CurrentTextBuffer.ꕕ);
            result.TextValue.ꂪ("  ");
            timeFormat.鳮(this.Owner, result, ref ActiveSheetContext.CurrentTextBuffer, 10, true);
            ActiveSheetContext.CurrentTextBuffer.ꕕ.鳮(0, ref result.TextValue);
        }
        context.eao.퐃();
        // The finished text is taken from CurrentTextBuffer.ꊈ().
        text = ActiveSheetContext.CurrentTextBuffer.ꊈ();
    }

    /// <summary>
    /// Clips lastColumn to the allocated Columns array, since later columns have no cell store.
    /// Each store then accumulates rows firstRow..lastRow into sum and count. An inverted range
    /// does nothing.
    /// </summary>
    private void VisitColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, ref double sum, ref int count)
    {
        sg_徑[] columns = this.Columns;
        if (lastColumn >= columns.Length)
            lastColumn = columns.Length - 1;
        for (; firstColumn <= lastColumn; ++firstColumn)
            columns[firstColumn].鳮(firstRow, lastRow, ref sum, ref count);
    }

    /// <summary>
    /// Same clipping as above; the visitor is handed to each column store in turn, left to right.
    /// </summary>
    internal void VisitColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, sg_慯 visitor)
    {
        sg_徑[] columns = this.Columns;
        if (lastColumn >= columns.Length)
            lastColumn = columns.Length - 1;
        for (; firstColumn <= lastColumn; ++firstColumn)
            columns[firstColumn].鳮(firstRow, lastRow, visitor);
    }

    /// <summary>
    /// Same as the sg_慯 overload, for an sg_扞 visitor.
    /// </summary>
    internal void VisitColumns(int firstRow, int firstColumn, int lastRow, int lastColumn, sg_扞 visitor)
    {
        sg_徑[] columns = this.Columns;
        if (lastColumn >= columns.Length)
            lastColumn = columns.Length - 1;
        for (; firstColumn <= lastColumn; ++firstColumn)
            columns[firstColumn].鳮(firstRow, lastRow, visitor);
    }

    /// <summary>
    /// Feeds each rectangle from the RangeCursor over areas to the range overload. An area's bounds
    /// are read as first row ꜳ, first column 龻, last row ꠢ and last column ꂪ, matching that
    /// overload's parameter order.
    /// </summary>
    internal void VisitColumns(sg_쟠 areas, sg_慯 visitor)
    {
        sg_쟠.RangeCursor cursor = new sg_쟠.RangeCursor(areas);
        while (cursor.鳮())
        {
            cursor.鳮(out global::CellRange area);
            this.VisitColumns(area.ꜳ(), area.龻(), area.ꠢ(), area.ꂪ(), visitor);
        }
    }

    /// <summary>
    /// Same area walk as above, for an sg_扞 visitor.
    /// </summary>
    internal void VisitColumns(sg_쟠 areas, sg_扞 visitor)
    {
        sg_쟠.RangeCursor cursor = new sg_쟠.RangeCursor(areas);
        while (cursor.鳮())
        {
            cursor.鳮(out global::CellRange area);
            this.VisitColumns(area.ꜳ(), area.龻(), area.ꠢ(), area.ꂪ(), visitor);
        }
    }

    /// <summary>
    /// Counts the indices in first..last whose flag run lacks bit 8, clipping each run to the
    /// range. Example: runs 0..4 visible and 5..9 hidden, with first 3 and last 7. Run 0..4 clips
    /// to 3..4 and adds 2; run 5..9 clips to 5..7 and is hidden, so the result is 2.
    /// </summary>
    internal int CountVisible(ref sg_죏 flags, int first, int last)
    {
        int count = 0;
        do
        {
            int runStart;
            int runEnd;
            flags.鳮(first, out runStart, out runEnd, out int runFlags);
            if (runStart < first)
                runStart = first;
            if (runEnd > last)
                runEnd = last;
            if ((runFlags & 8) == 0)
                count += runEnd - runStart + 1;
            first = runEnd + 1;
        }
        while (first <= last);
        return count;
    }

    /// <summary>
    /// Evaluates the state's rectangle into target with hidden rows and columns dropped. When
    /// nothing in it is hidden, 鷝 handles the whole rectangle. Otherwise target is sized to visible
    /// rows × visible columns, and each block of visible rows × visible columns is evaluated into
    /// its place in the packed target. Example: rows 1..4 with only row 2 hidden give row blocks
    /// 1..1 and 3..4, placed at row offsets 0 and 1 of a 3-row target.
    /// </summary>
    internal void EvaluateVisibleCells(ref sg_煎.EvalState state, sg_啌.蟷 target)
    {
        int firstRow = state.ebb;
        int lastRow = state.ebd;
        int firstColumn = state.ebc;
        int lastColumn = state.ebe;
        int visibleRows = this.CountVisible(ref this.rowFlags, firstRow, lastRow);
        int visibleColumns = this.CountVisible(ref this.columnFlags, firstColumn, lastColumn);
        if (visibleRows != lastRow - firstRow + 1 || visibleColumns != lastColumn - firstColumn + 1)
        {
            target.鳮(visibleRows, visibleColumns);
            // Nothing is evaluated when every row or every column in the rectangle is hidden.
            if (visibleRows * visibleColumns == 0)
                return;
            int row = firstRow;
            int rowOffset = 0;
            do
            {
                int rowStart;
                int rowEnd;
                this.rowFlags.鳮(row, out rowStart, out rowEnd, out int rowRunFlags);
                if (rowStart < row)
                    rowStart = row;
                if (rowEnd > lastRow)
                    rowEnd = lastRow;
                if ((rowRunFlags & 8) == 0)
                {
                    int column = firstColumn;
                    int columnOffset = 0;
                    do
                    {
                        int columnStart;
                        int columnEnd;
                        this.columnFlags.鳮(column, out columnStart, out columnEnd, out int columnRunFlags);
                        if (columnStart < column)
                            columnStart = column;
                        if (columnEnd > lastColumn)
                            columnEnd = lastColumn;
                        if ((columnRunFlags & 8) == 0)
                        {
                            // The state's bounds are narrowed to the current block before 鳮 runs,
                            // and they stay at the last block afterward.
                            state.ebb = rowStart;
                            state.ebd = rowEnd;
                            state.ebc = columnStart;
                            state.ebe = columnEnd;
                            this.鳮(ref state, target.ꕕ(), rowOffset, columnOffset);
                            // columnOffset advances only past visible blocks, which is what packs
                            // the columns together in target.
                            columnOffset += columnEnd - columnStart + 1;
                        }
                        column = columnEnd + 1;
                    }
                    while (column <= lastColumn);
                    rowOffset += rowEnd - rowStart + 1;
                }
                row = rowEnd + 1;
            }
            while (row <= lastRow);
        }
        else
            this.鷝(ref state, target);
    }

    /// <summary>
    /// Has two sources. When the cell's formula from its column store passes 옂(), a new sg_罏 is
    /// built from the address the calc engine resolves for it. Otherwise noteTable is searched from
    /// its last entry to its first, and the first entry whose 鳮 matches row and column is returned,
    /// so later entries win. The result is null when neither source gives one.
    /// </summary>
    internal sg_罏 GetOrCreateFormula(int row, int column)
    {
        sg_啌.ArgumentInfo formula = this.궼(column).ꜳ(row);
        if (formula != null && formula.옂())
        {
            global::CellRange cell = new global::CellRange(row, column);
            string address = this.GetCalcEngine().鳮(this, formula, row, column);
            string subAddress = (string)null;
            if (address != null)
            {
                // Splits at the first '#': "a#b#c" gives address "a" and sub-address "b#c".
                // Without a '#', the sub-address stays null.
                int hashIndex = address.IndexOf('#');
                if (hashIndex >= 0)
                {
                    subAddress = address.Substring(hashIndex + 1, address.Length - (hashIndex + 1));
                    address = address.Substring(0, hashIndex);
                }
            }
            return new sg_罏(this.noteTable, cell, (string)null, false, (string)null, subAddress, address, (string)null);
        }
        int index = this.noteTable.ꂪ();
        while (index != 0)
        {
            --index;
            sg_罏 note = this.noteTable.鷝(index);
            if (note.鳮(row, column))
                return note;
        }
        return (sg_罏)null;
    }

    /// <summary>
    /// GetFormat with SearchMode.鳮.
    /// </summary>
    internal sg_甊 GetCellStyle(int row, int column)
    {
        return this.GetFormat(row, column, SearchMode.鳮);
    }

    /// <summary>
    /// Starts from the cell's stored format from 낉. The conditional lookup 鳮 may replace it only
    /// when mode includes SearchMode.鷝.
    /// </summary>
    internal sg_甊 GetFormat(int row, int column, SearchMode mode)
    {
        sg_甊 format = this.낉(row, column).ꆙ();
        if ((mode & SearchMode.鷝) != 0)
        {
            bool conditionalApplied = false;
            this.鳮(row, column, ref format, ref conditionalApplied);
        }
        return format;
    }

    /// <summary>
    /// Reads through 노 rather than 낉, with no conditional step.
    /// </summary>
    internal sg_甊 GetEffectiveFormat(int row, int column)
    {
        return this.노(row, column).ꆙ();
    }

    /// <summary>
    /// The parser gets the workbook's 칩() value and this sheet's name.
    /// </summary>
    internal void CreateParser(out NumberParser parser)
    {
        parser = new NumberParser(this.Book.칩(), this.sheetName);
    }

    /// <summary>
    /// Reads the row's entry in ColumnFlags, the per-row height store, and converts it with
    /// metrics.ꑦ. Index 1048576, one past the last row, and hidden rows give 0. ꑦ(row, row) runs
    /// first, as in every row-height reader here.
    /// </summary>
    internal int GetColumnWidthInPixels(sg_왃 metrics, int row)
    {
        if (row != 1048576)
        {
            this.ꑦ(row, row);
            if (!this.IsRowHidden(row))
                return metrics.ꑦ(this.ColumnFlags.ꊈ(row));
        }
        return 0;
    }

    /// <summary>
    /// Row counterpart of SumColumnPixels. Each step is bounded by lastRow+1, the current
    /// ColumnFlags height run and the current rowFlags run. Rows with bit 8 add nothing; the others
    /// add pixels(height) × step length.
    /// </summary>
    internal int SumRowPixels(sg_왃 metrics, int firstRow, int lastRow)
    {
        this.ꑦ(firstRow, lastRow);
        int total = 0;
        int next;
        do
        {
            next = lastRow + 1;
            int runStart;
            int runEnd;
            this.ColumnFlags.鳮(firstRow, out runStart, out runEnd, out int height);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            this.rowFlags.鳮(firstRow, out runStart, out runEnd, out int flags);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            if ((flags & 8) == 0)
                total += metrics.ꑦ(height) * (next - firstRow);
            firstRow = next;
        }
        while (next <= lastRow);
        return total;
    }

    /// <summary>
    /// Stored heights are divided by 20 to give points, so a stored 300 reads as 15 points.
    /// </summary>
    internal double GetRowHeightPoints(int row)
    {
        if (row != 1048576)
        {
            this.ꑦ(row, row);
            if (!this.IsRowHidden(row))
                return (double)this.ColumnFlags.ꊈ(row) / 20.0;
        }
        return 0.0;
    }

    /// <summary>
    /// Same as GetRowHeightPoints but ignores the hidden bit.
    /// </summary>
    internal double GetRawRowHeightPoints(int row)
    {
        if (row != 1048576)
        {
            this.ꑦ(row, row);
            return (double)this.ColumnFlags.ꊈ(row) / 20.0;
        }
        return 0.0;
    }

    /// <summary>
    /// Converts a distance in points from the left edge into a fractional column position. Visible,
    /// non-zero-width runs are subtracted whole; once the remainder reaches zero or below, the
    /// overshoot is backed off by whole columns and what is left becomes a fraction. Example: every
    /// column 48 points wide and points = 100. Backing off leaves 3 columns and −44, so the result
    /// is 3 + (−44/144)×3 ≈ 2.083, which is 100/48. The result is capped at 16383.9990234375.
    /// </summary>
    internal double PointsToColumn(sg_왃 metrics, double points)
    {
        if (points <= 0.0)
            return 0.0;
        int column = 0;
        int lastVisibleEnd = 0;
        int next;
        do
        {
            int runStart;
            int runEnd;
            this.ColumnFormats.鳮(column, out runStart, out runEnd, out int width);
            next = runEnd + 1;
            this.columnFlags.鳮(column, out runStart, out runEnd, out int flags);
            // next becomes the nearer of the width run's end and the flag run's end.
            if (next > runEnd + 1)
                next = runEnd + 1;
            if ((flags & 8) == 0 && width != 0)
            {
                // lastVisibleEnd records where the last visible run ended. If the walk then
                // reaches a hidden or zero-width run extending past the last column, that end is
                // returned instead of the cap.
                lastVisibleEnd = next;
                double columnWidth = metrics.龻(width);
                int count = next - column;
                double runWidth = columnWidth * count;
                points -= runWidth;
                if (points <= 0.0)
                {
                    // back is zero or negative, since points ≤ 0. Truncation toward zero leaves
                    // points in (−columnWidth, 0].
                    int back = (int)(points / columnWidth);
                    count += back;
                    double backWidth = back * columnWidth;
                    runWidth += backWidth;
                    points -= backWidth;
                    return runWidth != 0.0 ? Math.Min(column + count + points / runWidth * count, 16383.9990234375) : column + count;
                }
            }
            else if (next > 16383 && lastVisibleEnd < 16383.9990234375)
                return lastVisibleEnd;
            column = next;
        }
        while (next <= 16383);
        return 16383.9990234375;
    }

    /// <summary>
    /// Calls PointsToRow only for its side effect: rows the walk reaches that are not yet fitted
    /// get auto-fitted.
    /// </summary>
    internal void EnsureRowsMeasured(double points) => this.PointsToRow(points);

    /// <summary>
    /// Row counterpart of PointsToColumn, working in points × 20 to match the stored heights, with
    /// the result capped at 1048575.99609375. Rows not yet fitted are measured along the way.
    /// </summary>
    internal double PointsToRow(double points)
    {
        if (points <= 0.0)
            return 0.0;
        points *= 20.0;
        int row = 0;
        int lastVisibleEnd = 0;
        while (true)
        {
            int runStart;
            int runEnd;
            this.ColumnFlags.鳮(row, out runStart, out runEnd, out int height);
            int next = runEnd + 1;
            this.rowFlags.鳮(row, out runStart, out runEnd, out int flags);
            if (next > runEnd + 1)
                next = runEnd + 1;
            // While not calculating, a run with none of flag bits 256, 32 and 8 (mask 296) is
            // auto-fitted first. The loop then re-reads the same row without advancing, and
            // because AutoFitRows marks fitted rows with 256, the retry takes the measuring
            // branch. During calculation, no fitting happens.
            if (!this.isCalculating && (flags & 296) == 0)
            {
                this.AutoFitRows(row, next - 1, runEnd);
            }
            else
            {
                if ((flags & 8) == 0 && height != 0)
                {
                    // As for columns, lastVisibleEnd is returned if a hidden or zero-height run
                    // reaches past the last row while distance remains.
                    lastVisibleEnd = next;
                    int count = next - row;
                    double runHeight = (double)height * (double)count;
                    points -= runHeight;
                    if (points <= 0.0)
                    {
                        // Same truncation as in PointsToColumn: the remainder ends in (−height,
                        // 0].
                        int back = (int)(points / height);
                        count += back;
                        double backHeight = (double)back * (double)height;
                        runHeight += backHeight;
                        points -= backHeight;
                        return runHeight != 0.0 ? Math.Min(row + count + points / runHeight * count, 1048575.99609375) : row + count;
                    }
                }
                else if (next > 1048575 && lastVisibleEnd < 1048575.99609375)
                    return lastVisibleEnd;
                if ((row = next) > 1048575)
                    break;
            }
        }
        return 1048575.99609375;
    }

    /// <summary>
    /// Sums raw heights in stored units and divides by 20 once; hidden rows count as zero.
    /// </summary>
    internal double SumRowHeightsPoints(int firstRow, int lastRow)
    {
        this.ꑦ(firstRow, lastRow);
        double total = 0.0;
        int next;
        do
        {
            next = lastRow + 1;
            int runStart;
            int runEnd;
            this.ColumnFlags.鳮(firstRow, out runStart, out runEnd, out int height);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            this.rowFlags.鳮(firstRow, out runStart, out runEnd, out int flags);
            if (runEnd + 1 < next)
                next = runEnd + 1;
            if ((flags & 8) == 0)
                total += (double)height * (double)(next - firstRow);
            firstRow = next;
        }
        while (next <= lastRow);
        return total / 20.0;
    }

    /// <summary>
    /// Places a comment box whose left edge is 9 points right of the column after the cell range's
    /// right edge, after 黌 has adjusted that range. Its top is 5 points above the row's top but at
    /// least 2 points, and its size is fixed at 86.4 × 54 points. The top uses the original row,
    /// not the adjusted range.
    /// </summary>
    internal void GetCommentPosition(int row, int column, out double left, out double top, out double width, out double height)
    {
        global::CellRange cell = new global::CellRange(row, column);
        this.黌(ref cell);
        left = this.sheetOptions.ColumnToPoints(cell.ꂪ() + 1) + 9.0;
        double rowTop = (double)this.sheetOptions.RowToPoints(row) + -5.0;
        top = Math.Max(rowTop, 2.0);
        width = 86.39999999999999;
        height = 54.0;
    }

    /// <summary>
    /// Creates the DrawingList on the first call and returns the same instance afterward.
    /// </summary>
    internal sg_㙽.DrawingObject.DrawingList GetCachedNotifier()
    {
        if (this.drawings != null)
            return this.drawings;
        return this.drawings = new sg_㙽.DrawingObject.DrawingList(this);
    }

    /// <summary>
    /// Fits rows firstRow..lastRow in blocks that can share one height. A block's height starts at
    /// the row style's font height and rises to any taller cell font or measured cell text. The
    /// block ends at the nearest style, value or merge boundary, at the row itself when a cell had
    /// to be measured, and never past limitRow. Heights are capped at 8180 and written to
    /// ColumnFlags only when they differ from the stored run.
    /// </summary>
    private void AutoFitRows(int firstRow, int lastRow, int limitRow)
    {
        MergeAreaIndex.MergedRangeCursor merged = new MergeAreaIndex.MergedRangeCursor();
        CellFlags.ConditionalState conditionalState = new CellFlags.ConditionalState();
        bool conditionalStarted = false;
        sg_왃 metrics = this.쁨();
        merged.鳮(this.pageBreaks, firstRow);
        int row = firstRow;
        int runEnd;
        // Trailing rows entries whose ꊈ() lies before firstRow are excluded, so those per-column
        // style stores are never consulted.
        int styledColumnCount = this.rows.Length;
        while (styledColumnCount != 0 && this.rows[styledColumnCount - 1].ꊈ() < firstRow)
            --styledColumnCount;
        int lastColumn = this.Columns.Length - 1;
        sg_徑.CellCursor cursor = new sg_徑.CellCursor();
        // Cell values are examined only when metrics.㓠() and ValueWriter.龻() both hold; otherwise
        // styles alone drive the height.
        bool checkValues = metrics.㓠() && this.ValueWriter.龻();
        int nextRow;
        do
        {
            int styleStart;
            int styleEnd;
            sg_땵 style;
            this.cellStore.鳮(row, out styleStart, out styleEnd, out style);
            runEnd = limitRow;
            if (styleEnd < runEnd)
                runEnd = styleEnd;
            if (style == null)
                style = this.cellStyles.ꆙ();
            sg_琛 font = style.ꂪ();
            // maxHeight is in the same units as stored heights, since it is written straight into
            // ColumnFlags.
            int maxHeight = metrics.__ne7d4aab8de5068fbd4d3176a(sg_뾺.뉧, style.ꂪ());
            // Drops column stores whose extent, ꑦ(), ends at or before this row. Rows only
            // increase, so the trim carries over to later rows.
            while (lastColumn >= 0 && row >= this.Columns[lastColumn].ꑦ())
                --lastColumn;
            for (int column = 0; column <= 16383; ++column)
            {
                bool isMerged = false;
                // The merge cursor is consulted only from merged.nextStartRow on. When its 鳮
                // returns true, the cell is skipped and the block shrinks to this row. Otherwise
                // isMerged, set by that call, says whether the cell lies in a merged area.
                if (row < merged.nextStartRow || !merged.鳮(row, column, ref isMerged))
                {
                    style = (sg_땵)null;
                    // Styles are looked up in order: the column's rows entry, then cellStore, then
                    // cellStyles' per-column default. Each lookup shortens runEnd so the style
                    // stays constant across the block.
                    if (column < styledColumnCount)
                    {
                        this.rows[column].鳮(row, out styleStart, out styleEnd, out style);
                        if (styleEnd < runEnd)
                            runEnd = styleEnd;
                    }
                    if (style == null)
                    {
                        this.cellStore.鳮(row, out styleStart, out styleEnd, out style);
                        if (styleEnd < runEnd)
                            runEnd = styleEnd;
                    }
                    if (style == null)
                        style = this.cellStyles.ꆙ(column);
                    if (column <= lastColumn)
                    {
                        bool hasValue = checkValues && this.Columns[column].鳮(ref cursor, row, ref runEnd);
                        // A cell that needs measuring confines the block to this row, because its
                        // text height applies only here.
                        if (hasValue | style.붛() | style.벬())
                        {
                            runEnd = row;
                            sg_徑 col = this.Columns[column];
                            if (col.鳮(ref cursor, row))
                            {
                                // Cells where style.붛() holds and whose kind is 黌 are measured
                                // against an available width. That width is 0 when style.벬()
                                // holds; otherwise it is the column's pixel width, widened across
                                // the merged area or across following cells that are also
                                // CenterAcrossSelection and whose 궼(column + 1).ꑦ(row) is false.
                                // Hidden columns contribute 0, including the first one.
                                if (style.붛() && col.鳮(ref cursor) == CellKind.黌)
                                {
                                    int textWidth;
                                    if (style.벬())
                                    {
                                        textWidth = 0;
                                    }
                                    else
                                    {
                                        int width = metrics.鷝(this.ColumnFormats.ꊈ(column));
                                        if (isMerged)
                                        {
                                            int mergeFirstColumn;
                                            int mergeLastColumn;
                                            merged.鳮(row, column, out mergeFirstColumn, out mergeLastColumn);
                                            if (this.IsColumnHidden(column))
                                                width = 0;
                                            // Advancing column here makes the outer loop skip the
                                            // columns folded into this width.
                                            while (column < mergeLastColumn)
                                            {
                                                ++column;
                                                if (!this.IsColumnHidden(column))
                                                    width += metrics.鷝(this.ColumnFormats.ꊈ(column));
                                            }
                                        }
                                        else if (style.Ꙅ() == SpreadsheetGear.HAlign.CenterAcrossSelection)
                                        {
                                            if (this.IsColumnHidden(column))
                                                width = 0;
                                            while (column < 16383 && (!this.궼(column + 1).ꑦ(row) && this.낉(row, column + 1).Ꙅ() == SpreadsheetGear.HAlign.CenterAcrossSelection))
                                            {
                                                ++column;
                                                if (!this.IsColumnHidden(column))
                                                    width += metrics.鷝(this.ColumnFormats.ꊈ(column));
                                            }
                                        }
                                        textWidth = width;
                                    }
                                    // Conditional-format state is started on the first measured
                                    // cell, covering firstRow..lastRow and columns 0..lastColumn.
                                    // It is finished after the loop only if it was started.
                                    if (!conditionalStarted)
                                    {
                                        this.鳮(firstRow, 0, lastRow, lastColumn, (CellFlags.CellFlag)22, out conditionalState);
                                        conditionalStarted = true;
                                    }
                                    sg_甊 format = style.ꆙ();
                                    bool conditionalApplied = false;
                                    this.鳮(row, column, ref format, ref conditionalApplied);
                                    float measuredWidth;
                                    float measuredHeight;
                                    metrics.鳮(col, ref cursor, style, format, textWidth, out measuredWidth, out measuredHeight, false);
                                    int textHeight = metrics.鷝((double)measuredHeight);
                                    if (textHeight > maxHeight)
                                    {
                                        maxHeight = textHeight;
                                        continue;
                                    }
                                    continue;
                                }
                                if (hasValue || style.벬())
                                {
                                    if (!conditionalStarted)
                                    {
                                        this.鳮(firstRow, 0, lastRow, lastColumn, (CellFlags.CellFlag)22, out conditionalState);
                                        conditionalStarted = true;
                                    }
                                    sg_띓 textAlign = sg_띓.evq;
                                    sg_롂 textOrientation = sg_롂.evt;
                                    bool show = true;
                                    bool conditionalApplied = false;
                                    // Conditional formatting can hide the cell's text (show
                                    // false), in which case the cell adds no height.
                                    this.鳮(row, column, ref textAlign, ref textOrientation, ref show, ref conditionalApplied);
                                    if (!show)
                                        continue;
                                    float measuredWidth;
                                    float measuredHeight;
                                    sg_甊 format = style.ꆙ();
                                    this.鳮(row, column, ref format, ref conditionalApplied);
                                    metrics.鳮(col, ref cursor, style, format, 0, out measuredWidth, out measuredHeight, false);
                                    // Unlike the branch above, the measured height is rounded up
                                    // before conversion.
                                    int textHeight = metrics.鷝(Math.Ceiling((double)measuredHeight));
                                    if (textHeight > maxHeight)
                                    {
                                        maxHeight = textHeight;
                                        continue;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    // Cells that were not measured still contribute their font height. Comparing
                    // with the previous font skips the height lookup when fonts repeat.
                    sg_琛 cellFont = style.ꂪ();
                    if (cellFont != font)
                    {
                        int fontHeight = metrics.__ne7d4aab8de5068fbd4d3176a(sg_뾺.뉧, style.ꂪ());
                        if (fontHeight > maxHeight)
                            maxHeight = fontHeight;
                        font = cellFont;
                    }
                    // Past both the styled columns and the cell stores, only column styles vary,
                    // so the loop jumps to cellStyles.ꍷ(column) − 1; the −1 offsets the loop's
                    // increment.
                    if (column >= styledColumnCount && column > lastColumn)
                        column = this.cellStyles.ꍷ(column) - 1;
                }
                else
                    runEnd = row;
            }
            // 8180 is the ceiling for any stored height.
            int rowHeight = Math.Min(maxHeight, 8180);
            // A block may not run into the next merged area's start row, but it always covers at
            // least row.
            if (runEnd >= merged.nextStartRow)
                runEnd = Math.Max(merged.nextStartRow - 1, row);
            // Writes only when the block does not already sit inside one stored run of that
            // height. A change first calls 鳮 over the block's full width. A block spanning the
            // whole sheet resets ColumnFlags and sets rowHeight as its default rather than writing
            // a range.
            if (!this.RowHeightMatches(row, runEnd, rowHeight))
            {
                this.鳮(row, 0, runEnd, 16383, true, false, false);
                if (row == 0 && runEnd == 1048575)
                {
                    this.ColumnFlags.ꑦ();
                    this.ColumnFlags.ꍷ(rowHeight);
                }
                else
                    this.ColumnFlags.黌(row, runEnd, rowHeight);
            }
            nextRow = runEnd + 1;
            row = nextRow;
        }
        while (nextRow <= lastRow);
        // Marks the fitted rows with flag 256, through the last block's end, which can pass
        // lastRow up to limitRow, so PointsToRow won't fit them again.
        this.rowFlags.鳮(firstRow, runEnd, 256, true);
        if (!conditionalStarted)
            return;
        this.鳮(ref conditionalState);
    }

    /// <summary>
    /// True only when the whole block lies inside the one stored height run that contains firstRow,
    /// and that run's height equals height. Example: with run 0..9 at 300, block 2..5 at 300
    /// matches. Block 2..12 does not, even if rows 10..12 also store 300.
    /// </summary>
    private bool RowHeightMatches(int firstRow, int lastRow, int height)
    {
        int runStart;
        int runEnd;
        int runHeight;
        this.ColumnFlags.鳮(firstRow, out runStart, out runEnd, out runHeight);
        return lastRow <= runEnd && runHeight == height;
    }

    /// <summary>
    /// Throws InvalidOperationException carrying the message from 웱().ekl when ProtectContents is
    /// set.
    /// </summary>
    private void ThrowIfProtected()
    {
        if (this.ProtectContents)
            throw new InvalidOperationException(this.웱().ekl);
    }

    /// <summary>
    /// Parses reference from the shared cell buffer as a range reference with flags 2. A parsed
    /// range is kept only if parser.ꍷ() holds after parser.덖(); otherwise null is returned.
    /// </summary>
    internal SpreadsheetGear.IRange ParseRange(string reference, SpreadsheetGear.ReferenceStyle referenceStyle)
    {
        ActiveSheetContext.CurrentCellBuffer.ꆙ(reference);
        NumberParser parser = new NumberParser(this.웱(), ActiveSheetContext.CurrentCellBuffer);
        SpreadsheetGear.IRange range = this.EvaluateRangeReference(ref parser, (sg_煎.zl.ParseFlags)2, referenceStyle);
        if (range != null)
        {
            parser.덖();
            if (!parser.ꍷ())
                range = (SpreadsheetGear.IRange)null;
        }
        return range;
    }

    /// <summary>
    /// Parses at the position from 鳮(out row, out column), evaluates, and returns the result as an
    /// IRange via ꯞ(). The finally block runs engine.노() and releases the parsed expression with 琛
    /// on every exit, including the successful return and exceptions.
    /// </summary>
    private SpreadsheetGear.IRange EvaluateRangeReference(
      ref NumberParser parser,
      sg_煎.zl.ParseFlags flags,
      SpreadsheetGear.ReferenceStyle referenceStyle)
    {
        sg_啌.ArgumentInfo expression = (sg_啌.ArgumentInfo)null;
        sg_煎 engine = this.GetCalcEngine();
        try
        {
            int row;
            int column;
            this.鳮(out row, out column);
            expression = engine.鳮(ref parser, this, row, column, sg_痹.鷝, referenceStyle, this, flags, true, false, false, false);
            if (expression != null)
            {
                expression.灟();
                return engine.鳮(this, expression, row, column, false).ꯞ();
            }
        }
        finally
        {
            engine.노();
            expression?.琛(engine);
        }
        return (SpreadsheetGear.IRange)null;
    }

    /// <summary>
    /// Same parse, evaluate and release sequence as EvaluateRangeReference. It uses the workbook's
    /// reference style from Book.덖() and mode sg_痹.鳮, and converts the result to an object through
    /// the context's eao. Returns null when nothing parses.
    /// </summary>
    private object EvaluateFormulaValue(ref NumberParser parser, sg_煎.zl.ParseFlags flags)
    {
        sg_啌.ArgumentInfo expression = (sg_啌.ArgumentInfo)null;
        sg_煎 engine = this.GetCalcEngine();
        sg_煎.Context context = engine.뜒();
        try
        {
            int row;
            int column;
            this.鳮(out row, out column);
            expression = engine.鳮(ref parser, this, row, column, sg_痹.鳮, this.Book.덖(), this, flags, true, false, false, false);
            if (expression != null)
            {
                expression.灟();
                return engine.鳮(this, expression, row, column, false).낉(ref context.eao);
            }
        }
        finally
        {
            engine.노();
            expression?.琛(engine);
        }
        return (object)null;
    }

    /// <summary>
    /// Grows range until it is stable. Each pass extends it diagonally while the corner neighbours
    /// satisfy 龻, then by one row or column on any side whose adjacent strip satisfies 鳮, and then
    /// lets pageBreaks.鷝 adjust the bounds. It stops when range.ꂪ accepts the new bounds; otherwise
    /// it stores them and repeats. Finally pageBreaks.鳮 is reapplied until range.黌 reports no
    /// change. Bounds stay within row 1048575 and the last allocated column, and with no columns
    /// the first phase is skipped.
    /// </summary>
    private void ExpandToMergedAreas(ref global::CellRange range)
    {
        int lastColumn = this.Columns.Length - 1;
        while (lastColumn >= 0)
        {
            int top = range.ꜳ();
            int left = range.龻();
            int bottom = range.ꠢ();
            int right = range.ꂪ();
            // The Math.Max and Math.Min clamps let one edge stop at the sheet boundary while the
            // other keeps moving.
            while ((top > 0 || left > 0) && this.龻(Math.Max(0, top - 1), Math.Max(left - 1, 0)))
            {
                if (top > 0)
                    --top;
                if (left > 0)
                    --left;
            }
            while ((bottom < 1048575 || right < lastColumn) && this.龻(Math.Min(bottom + 1, 1048575), Math.Min(right + 1, lastColumn)))
            {
                if (bottom < 1048575)
                    ++bottom;
                if (right < lastColumn)
                    ++right;
            }
            while ((top > 0 || right < lastColumn) && this.龻(Math.Max(top - 1, 0), Math.Min(right + 1, lastColumn)))
            {
                if (top > 0)
                    --top;
                if (right < lastColumn)
                    ++right;
            }
            while ((bottom < 1048575 || left > 0) && this.龻(Math.Min(bottom + 1, 1048575), Math.Max(left - 1, 0)))
            {
                if (bottom < 1048575)
                    ++bottom;
                if (left > 0)
                    --left;
            }
            if (top > 0 && this.鳮(top - 1, left, top - 1, right))
                --top;
            if (bottom < 1048575 && this.鳮(bottom + 1, left, bottom + 1, right))
                ++bottom;
            if (left > 0 && this.鳮(top, left - 1, bottom, left - 1))
                --left;
            if (right < lastColumn && this.鳮(top, right + 1, bottom, right + 1))
                ++right;
            this.pageBreaks.鷝(ref top, ref left, ref bottom, ref right);
            if (range.ꂪ(top, left, bottom, right))
                break;
            range.ꆙ(top, left, bottom, right);
        }
        global::CellRange previous;
        do
        {
            previous = range;
            this.pageBreaks.鳮(ref range);
        }
        while (!range.黌(previous));
    }

    /// <summary>
    /// Applies pageBreaks.鳮 once and returns its result.
    /// </summary>
    internal bool ExpandByMergedCells(ref global::CellRange range)
    {
        return this.pageBreaks.鳮(ref range);
    }

    internal bool FindVisibleRowBackward(int row, int limit, ref int runStart, ref int runEnd)
    {
        return this.FindVisibleBackward(ref this.rowFlags, row, limit, ref runStart, ref runEnd);
    }

    /// <summary>
    /// Walks runs downward from index until one without bit 8 is found, and reports it clipped to
    /// limit..index. Returns false once index falls below limit; runStart and runEnd then hold the
    /// last hidden run examined, or are left as they were if no run was examined.
    /// </summary>
    private bool FindVisibleBackward(ref sg_죏 flags, int index, int limit, ref int runStart, ref int runEnd)
    {
        while (index >= limit)
        {
            int start;
            int end;
            flags.鳮(index, out start, out end, out int runFlags);
            int visibleStart = Math.Max(limit, start);
            runStart = visibleStart;
            runEnd = index;
            if ((runFlags & 8) == 0)
                return true;
            index = visibleStart - 1;
        }
        return false;
    }

    /// <summary>
    /// Searches rows row+1..lastRow and returns the first visible row, or int.MaxValue when there
    /// is none. row doubles as the runStart output.
    /// </summary>
    internal int FindNextVisibleRow(int row, int lastRow)
    {
        int runEnd = 0;
        return !this.FindVisibleRowForward(row + 1, lastRow, ref row, ref runEnd) ? int.MaxValue : row;
    }

    internal bool FindVisibleRowForward(int row, int limit, ref int runStart, ref int runEnd)
    {
        return this.FindVisibleForward(ref this.rowFlags, row, limit, ref runStart, ref runEnd);
    }

    internal bool FindVisibleRowForwardCached(int row, int limit, ref int runStart, ref int runEnd)
    {
        return this.FindVisibleForwardCached(ref this.rowFlags, row, limit, ref runStart, ref runEnd);
    }

    /// <summary>
    /// Forward counterpart of FindVisibleBackward: reports the first visible run as
    /// index..min(limit, run end).
    /// </summary>
    private bool FindVisibleForward(ref sg_죏 flags, int index, int limit, ref int runStart, ref int runEnd)
    {
        while (index <= limit)
        {
            int start;
            int end;
            flags.鳮(index, out start, out end, out int runFlags);
            runStart = index;
            runEnd = Math.Min(limit, end);
            if ((runFlags & 8) == 0)
                return true;
            index = runEnd + 1;
        }
        return false;
    }

    /// <summary>
    /// Same as FindVisibleForward, but reads runs through flags.鷝 with a ColumnSpan and a hint that
    /// carries the lookup position from step to step within this call.
    /// </summary>
    private bool FindVisibleForwardCached(ref sg_죏 flags, int index, int limit, ref int runStart, ref int runEnd)
    {
        sg_죏.ColumnSpan span = new sg_죏.ColumnSpan();
        int hint = 0;
        while (index <= limit)
        {
            flags.鷝(index, ref hint, ref span);
            runStart = index;
            runEnd = Math.Min(limit, span.黌());
            if ((span.龻() & 8) == 0)
                return true;
            index = runEnd + 1;
        }
        return false;
    }

    internal int CountVisibleRows(int firstRow, int lastRow)
    {
        return this.CountVisibleItems(ref this.rowFlags, firstRow, lastRow);
    }

    /// <summary>
    /// Like CountVisible, but checks the range before each step, so first &gt; last gives 0.
    /// </summary>
    private int CountVisibleItems(ref sg_죏 flags, int first, int last)
    {
        int count = 0;
        while (first <= last)
        {
            int runFlags;
            int runEnd;
            flags.鳮(first, out int _, out runEnd, out runFlags);
            if (runEnd > last)
                runEnd = last;
            if ((runFlags & 8) == 0)
                count += runEnd - first + 1;
            first = runEnd + 1;
        }
        return count;
    }

    /// <summary>
    /// Finds where an outline group at level ends. Level 0 has no group and gives int.MinValue.
    /// Forward, it skips runs whose level (low 3 bits) is at least level and returns the first
    /// index with a lower one, or the index past ꍷ() if there is none. Backward, it returns the
    /// lower index it finds, or −1 after passing index 0.
    /// </summary>
    private int FindOutlineGroupEnd(ref sg_죏 flags, int index, int level, bool forward)
    {
        if (level == 0)
            return int.MinValue;
        int runStart;
        int runEnd;
        int runFlags;
        if (forward)
        {
            while (index <= flags.ꍷ())
            {
                flags.鳮(index, out runStart, out runEnd, out runFlags);
                if ((runFlags & 7) < level)
                    return index;
                index = runEnd + 1;
            }
            return index;
        }
        while (index >= 0)
        {
            flags.鳮(index, out runStart, out runEnd, out runFlags);
            if ((runFlags & 7) < level)
                return index;
            index = runStart - 1;
        }
        return index;
    }

    /// <summary>
    /// Locates the summary entry for index's group. With summaryAfter, index itself is the summary
    /// if it starts its run and the entry before it is deeper; otherwise the summary is the first
    /// shallower entry after the run. Example: rows 0..2 at level 1 and row 3 at level 0, with
    /// index 1. The search from row 3 finds level 0 &lt; 1 and returns 3. Without summaryAfter, the
    /// same search runs toward lower indices.
    /// </summary>
    private int FindSummaryIndex(ref sg_죏 flags, int index, bool summaryAfter)
    {
        int runStart;
        int runEnd;
        flags.鳮(index, out runStart, out runEnd, out int runFlags);
        int level = runFlags & 7;
        if (summaryAfter)
        {
            if (index != 0 && index == runStart && (flags.ꊈ(index - 1) & 7) > level)
                return index;
            return this.FindOutlineGroupEnd(ref flags, runEnd + 1, level, true);
        }
        else
        {
            if (index < flags.ꍷ() && index == runEnd && (flags.ꊈ(index + 1) & 7) > level)
                return index;
            return this.FindOutlineGroupEnd(ref flags, runStart - 1, level, false);
        }
    }

    /// <summary>
    /// Bit 16 set marks a collapsed summary; clear means expanded.
    /// </summary>
    private bool IsGroupExpanded(ref sg_죏 flags, int index, bool summaryAfter)
    {
        return (flags.ꊈ(index) & 16) == 0;
    }

    /// <summary>
    /// Sets bit 8 to !show on every run at exactly level, walking backward or forward from index,
    /// and recurses at level+1 into deeper runs. A deeper run is shown only when showing and the
    /// last same-level run passed was not collapsed (bit 16), so nested collapsed groups stay
    /// hidden. A shallower run ends the walk, and its boundary index is returned for the caller to
    /// resume from. When any visibility changed and 鳮(ref flags) holds, ꜳ() is called.
    /// </summary>
    private int SetOutlineLevelHidden(ref sg_죏 flags, int index, int level, bool backward, bool show)
    {
        // collapsed starts as !show, so deeper runs met before any same-level run simply follow
        // show.
        bool collapsed = !show;
        bool changed = false;
        do
        {
            int runStart;
            int runEnd;
            flags.鳮(index, out runStart, out runEnd, out int runFlags);
            int runLevel = runFlags & 7;
            if (runLevel == level)
            {
                if ((runFlags & 8) == 0 != show)
                    changed = true;
                flags.鳮(runStart, runEnd, 8, !show);
                index = backward ? runStart - 1 : runEnd + 1;
                collapsed = (runFlags & 16) != 0;
            }
            else
            {
                if (runLevel < level)
                {
                    index = backward ? runEnd : runStart;
                    break;
                }
                index = this.SetOutlineLevelHidden(ref flags, index, level + 1, backward, !collapsed & show);
            }
        }
        while (index >= 0 && index <= flags.ꍷ());
        if (changed && this.鳮(ref flags))
            this.ꜳ();
        return index;
    }

    /// <summary>
    /// Collapses or expands the group at index. The summary found by FindSummaryIndex gets bit 16
    /// set to hide or cleared to show. The detail beside it, one level deeper than the summary, is
    /// then walked away from the summary. int.MinValue (no group) raises InvalidOperationException.
    /// If the summary index is out of range, no flags are written and the detail level defaults to
    /// 1.
    /// </summary>
    private void ShowOutlineDetail(ref sg_죏 flags, int index, bool summaryAfter, bool show)
    {
        int summary = this.FindSummaryIndex(ref flags, index, summaryAfter);
        if (summary == int.MinValue)
            throw new InvalidOperationException("No detail to show or hide.");
        int summaryFlags = 0;
        if (summary >= 0 && summary <= flags.ꍷ())
        {
            summaryFlags = flags.ꊈ(summary);
            if (show)
                summaryFlags &= -17;
            else
                summaryFlags |= 16;
            flags.黌(summary, summaryFlags);
        }
        this.SetOutlineLevelHidden(ref flags, summaryAfter ? summary - 1 : summary + 1, (summaryFlags & 7) + 1, summaryAfter, show);
    }

    /// <summary>
    /// Reports a column store's row extent as ꕕ()..ꑦ()−1. When ꑦ() is 0 or less the store is empty,
    /// false is returned and the refs are left unchanged.
    /// </summary>
    private static bool TryGetColumnExtent(sg_徑 column, ref int firstRow, ref int lastRow)
    {
        int last = column.ꑦ() - 1;
        if (last < 0)
            return false;
        lastRow = last;
        firstRow = column.ꕕ();
        return true;
    }

    /// <summary>
    /// Moves row forward to column.ꯞ(row) but not past maxRow, or backward to column.궼(row) but not
    /// before minRow. A row already at the bound in the chosen direction comes back unchanged.
    /// </summary>
    private int StepWithinColumn(int row, int direction, int minRow, int maxRow, sg_徑 column)
    {
        if (direction > 0)
        {
            if (row < maxRow)
                row = Math.Min(maxRow, column.ꯞ(row));
        }
        else if (row > minRow)
            row = Math.Max(minRow, column.궼(row));
        return row;
    }
}
