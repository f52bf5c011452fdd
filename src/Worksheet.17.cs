/*
 * Adds sheet logic to the partial sg_썀 class: explicit forwarders for sg_팦.eu.ev.ew, lazily cached
 * sg_팦.eu.ev objects, a pass that fits row heights to fonts and measured text, guard methods that
 * throw InvalidOperationException, parsing of reference and formula text, growth of a range to a
 * stable size, run-based searches over the row collection buc and the column collection bti,
 * outline show/hide, and cell-to-text conversion. The search and outline helpers read every entry
 * through entries.븹(index, out runFirst, out runLast, out flags). Runs whose flags carry the 8 bit
 * are stepped over, and flags & 7 is compared as a level. Row fitting opens an undo step only when
 * it first has a cell to measure, and closes it after the last run.
 */
using System;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
    /// <summary>
    /// The explicit sg_팦.eu.ev.ew members only forward to members of this class, and 뺲 hands back
    /// the sheet itself.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    sg_팦.eu.ev sg_팦.eu.ev.ew.뺜() => 쁔();

    [System.Runtime.CompilerServices.SpecialName]
    SpreadsheetGear.Shapes.IShapes sg_팦.eu.ev.ew.뺧() => 쁔();

    [System.Runtime.CompilerServices.SpecialName]
    sg_썀 sg_팦.eu.ev.ew.뺲() => this;

    void sg_팦.eu.ev.ew.뺆(bool value) => 빚(value);
    /// <summary>
    /// Passes a default sg_퍝 to bvi.븹 together with the flag, and returns what that call returns.
    /// </summary>
    sg_팦 sg_팦.eu.ev.ew.뺑(bool value) => bvi.븹(default(sg_퍝), value);
    void sg_팦.eu.ev.ew.뺆(sg_퐂 target, bool value, sg_퐮.ane kind) => 븹(target, value, kind);
    void sg_팦.eu.ev.ew.뺆(sg_퐂 target, sg_왣 options) => 븹(target, options);
    void sg_팦.eu.ev.ew.뺆(double value) => 븹(value);

    internal void 븹(double value) => 비(value);

    /// <summary>
    /// Builds the wrapper around this sheet on the first call and keeps it in bug, so every later
    /// call returns that same instance. 뽁 does the same in buh for the object that 쁵() returns.
    /// </summary>
    internal sg_팦.eu.ev 뽌() => bug ?? (bug = new sg_팦.eu.ev(this));
    internal sg_팦.eu.ev 뽁() => buh ?? (buh = new sg_팦.eu.ev(쁵()));

    /// <summary>
    /// Sets heights for rows firstRow..lastRow by groups of rows (runs), where runLimit caps where
    /// any run may end. Each run starts at the height of the row format's font. It grows to the
    /// tallest font or measured cell text found in columns 0..16383 and is capped at 8180. Every
    /// format lookup and cell scan may pull runEnd back, so one height is only written over rows
    /// that share the same formats. A row that has a cell to measure becomes a run of its own.
    /// </summary>
    private void 빥(int firstRow, int lastRow, int runLimit)
    {
        sg_썀.hg.hh merges = default;
        sg_썀.ho.hs undoState = default;
        bool undoStarted = false;
        sg_즽 measurer = 삷();
        // Sets up the merge helper at firstRow. merges.cbo then serves as the row bound below
        // which merge lookups are skipped.
        merges.븹(btt, firstRow);
        int row = firstRow;
        int runEnd;
        int columnFormatCount = bth.Length;
        // Drops trailing bth entries whose 뻈() is below firstRow. Columns at or past
        // columnFormatCount then skip the bth lookup and use the row or default format.
        for (; columnFormatCount != 0 && bth[columnFormatCount - 1].뻈() < firstRow; columnFormatCount--) { }
        int lastCellColumn = bvk.Length - 1;
        sg_쏏.qq cellState = default;
        // Cell values are only read when measurer.질() and bvh.비() both return true. Otherwise only
        // the two format tests can send a cell to measurement.
        bool measureValues = measurer.질() && bvh.비();
        do
        {
            // The row format fixes the starting font height. Its run end (formatLast) becomes the
            // first cap on runEnd.
            buf.븹(row, out int formatFirst, out int formatLast, out sg_졝 format);
            runEnd = runLimit;
            if (formatLast < runEnd) { runEnd = formatLast; }
            if (format == null)
            {
                format = btk.뻓();
            }
            sg_쓸 currentFont = format.뿅();
            int rowHeight = measurer.쥻(sg_쥏.뼶, format.뿅());
            // Shrinks lastCellColumn past every trailing column whose bvk entry has 빥() at or
            // below this row. Because rows only increase, the shrink holds for all later runs.
            for (; lastCellColumn >= 0 && row >= bvk[lastCellColumn].빥(); lastCellColumn--) { }
            // Runs column by column. The jump at the end of the body and the merge and
            // center-across loops below can move the column forward, but never backward.
            for (int column = 0; column <= 16383; column++)
            {
                bool merged = false;
                // When merges.븹 returns true, the cell takes no part in height, and the run is cut
                // to this single row. It can also set merged through the ref while returning
                // false, and that flag selects the merged-width path below.
                if (row < merges.cbo || !merges.븹(row, column, ref merged))
                {
                    format = null;
                    // Format precedence is the column's bth entry, then the row format from buf,
                    // then the default btk[column]. Each lookup that yields a range also caps
                    // runEnd at that range's end.
                    if (column < columnFormatCount)
                    {
                        bth[column].븹(row, out formatFirst, out formatLast, out format);
                        if (formatLast < runEnd) { runEnd = formatLast; }
                    }
                    if (format == null)
                    {
                        buf.븹(row, out formatFirst, out formatLast, out format);
                        if (formatLast < runEnd) { runEnd = formatLast; }
                    }
                    if (format == null)
                    {
                        format = btk[column];
                    }
                    sg_쓸 font;
                    if (column <= lastCellColumn)
                    {
                        // 븹 on the column's cells can itself lower runEnd through the ref. That
                        // keeps a run from stretching past the next stored cell in this column.
                        bool hasValue = measureValues && bvk[column].븹(ref cellState, row, ref runEnd);
                        if (hasValue | format.뺆() | format.뺑())
                        {
                            // Any cell that reaches measurement makes the run a single row,
                            // because its height depends on that row's own content.
                            runEnd = row;
                            sg_쏏 cells = bvk[column];
                            if (cells.빏(ref cellState, row))
                            {
                                // Measures against an available width only when format.뺆() is true
                                // and the cell's kind equals sg_썀.hn.빏. The width is 0 when
                                // format.뺑() is true. Otherwise it is the column width, widened
                                // over a merge or a center-across-selection span.
                                if (format.뺆() && cells.빏(ref cellState) == sg_썀.hn.빏)
                                {
                                    int availableWidth;
                                    if (format.뺑())
                                    {
                                        availableWidth = 0;
                                    }
                                    else
                                    {
                                        int columnWidth = measurer.뻞(btj[column]);
                                        // Adds the widths of the merge's remaining columns for
                                        // which 뺆(column) is false. For example, a merge over
                                        // columns 2..4, each 64 wide, gives 192. column is left at
                                        // 4, so the outer loop resumes at 5 and does not visit the
                                        // merged columns again.
                                        if (merged)
                                        {
                                            merges.븹(row, column, out int mergeFirstColumn, out int mergeLastColumn);
                                            if (뺆(column))
                                            {
                                                columnWidth = 0;
                                            }
                                            while (column < mergeLastColumn)
                                            {
                                                column++;
                                                if (!뺆(column))
                                                {
                                                    columnWidth += measurer.뻞(btj[column]);
                                                }
                                            }
                                        }
                                        else if (format.뾃() == SpreadsheetGear.HAlign.CenterAcrossSelection)
                                        {
                                            if (뺆(column))
                                            {
                                                columnWidth = 0;
                                            }
                                            // The span grows while the next column's cell fails
                                            // 뻞(row) and its format is also CenterAcrossSelection.
                                            // The loop stops at column 16383, and columns for
                                            // which 뺆 is true add no width.
                                            while (column < 16383 && !base[column + 1].뻞(row) && 뺽(row, column + 1).뾃() == SpreadsheetGear.HAlign.CenterAcrossSelection)
                                            {
                                                column++;
                                                if (!뺆(column))
                                                {
                                                    columnWidth += measurer.뻞(btj[column]);
                                                }
                                            }
                                        }

                                        availableWidth = columnWidth;
                                    }

                                    // The undo step is opened once, covering firstRow..lastRow and
                                    // columns 0..lastCellColumn as they stand at that moment. The
                                    // ref state is closed after the loop.
                                    if (!undoStarted)
                                    {
                                        this.븹(firstRow, 0, lastRow, lastCellColumn, (sg_썀.ho.jb)22, out undoState);
                                        undoStarted = true;
                                    }

                                    sg_씃 text = format.뾺();
                                    bool textChanged = false;
                                    // 븹 may replace the text taken from the format and set
                                    // textChanged before measuring.
                                    this.븹(row, column, ref text, ref textChanged);
                                    measurer.븹(cells, ref cellState, format, text, availableWidth, out double measuredWidth, out double measuredHeight, false);
                                    // measurer.빰 turns the measured height into the unit used for
                                    // rowHeight, and only a taller value is kept. continue skips
                                    // the font check and the column jump for this cell.
                                    int cellHeight = measurer.빰(measuredHeight);
                                    if (cellHeight > rowHeight)
                                    {
                                        rowHeight = cellHeight;
                                    }
                                    continue;
                                }

                                // Reached when the cell has a value or format.뺑() holds, but the
                                // width path was not taken. The style lookup can clear shown, in
                                // which case the cell adds no height at all, not even its font.
                                if (hasValue || format.뺑())
                                {
                                    if (!undoStarted)
                                    {
                                        this.븹(firstRow, 0, lastRow, lastCellColumn, (sg_썀.ho.jb)22, out undoState);
                                        undoStarted = true;
                                    }

                                    sg_좔 styleKind = sg_좔.ejj;
                                    sg_좟 styleMode = sg_좟.ejm;
                                    bool shown = true;
                                    bool styleChanged = false;
                                    this.븹(row, column, ref styleKind, ref styleMode, ref shown, ref styleChanged);
                                    if (!shown)
                                    {
                                        continue;
                                    }

                                    sg_씃 shownText = format.뾺();
                                    this.븹(row, column, ref shownText, ref styleChanged);
                                    measurer.븹(cells, ref cellState, format, shownText, 0, out double shownWidth, out double shownHeight, false);
                                    // Measures with width 0. Math.Ceiling rounds the height up
                                    // before conversion, so a height of 15.2 is treated as 16.
                                    int shownCellHeight = measurer.빰(Math.Ceiling(shownHeight));
                                    if (shownCellHeight > rowHeight)
                                    {
                                        rowHeight = shownCellHeight;
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    // Compares fonts by reference, so measurement runs only when the font object
                    // changes from the last one measured in this row. A run of cells sharing one
                    // font instance costs one measurement.
                    font = format.뿅();
                    if ((object)font != (object)currentFont)
                    {
                        int fontHeight = measurer.쥻(sg_쥏.뼶, format.뿅());
                        if (fontHeight > rowHeight)
                        {
                            rowHeight = fontHeight;
                        }
                        currentFont = font;
                    }
                    // Past both the column formats and the last cell column, only the default
                    // format can change. The for loop's increment lands on btk.뺑(column), skipping
                    // the columns in between.
                    if (column >= columnFormatCount && column > lastCellColumn)
                    {
                        column = btk.뺑(column) - 1;
                    }
                }
                else
                {
                    runEnd = row;
                }
            }
            int height = Math.Min(rowHeight, 8180);
            // Keeps the run from crossing merges.cbo, while always covering at least the current
            // row.
            if (runEnd >= merges.cbo)
            {
                runEnd = Math.Max(merges.cbo - 1, row);
            }
            // Writes only when 빚 finds the current height run does not already cover row..runEnd
            // with this height. Before writing, the full-width range row..runEnd is passed to
            // this.븹.
            if (!빚(row, runEnd, height))
            {
                this.븹(row, 0, runEnd, 16383, true, false, false);
                // A run covering every row, 0..1048575, resets bud and sets one height through 뻩,
                // instead of storing a range.
                if (row == 0 && runEnd == 1048575)
                {
                    bud.뺲();
                    bud.뻩(height);
                }
                else
                {
                    bud.븹(row, runEnd, height);
                }
            }
            // The next run starts right after this one, and the loop ends once that passes
            // lastRow.
            row = runEnd + 1;
        } while (row <= lastRow);
        // Applies to firstRow through the last run's end. Since runLimit caps runs instead of
        // lastRow, this end can lie past lastRow.
        buc.븹(firstRow, runEnd, 256, true);
        if (undoStarted)
        {
            this.븹(ref undoState);
        }
    }

    /// <summary>
    /// Returns true when the stored height run that contains row reaches at least to runEnd and
    /// already has this height. For example, if rows 0..99 hold 20 and rows 5..10 should get 20, no
    /// write is needed.
    /// </summary>
    private bool 빚(int row, int runEnd, int height)
    {
        bud.븹(row, out int first, out int last, out int currentHeight);
        return runEnd <= last && currentHeight == height;
    }

    /// <summary>
    /// Throws with the dxf message only when 솈() is true and 빏 returns false for the given
    /// permission.
    /// </summary>
    private void 븹(sg_윿 permission)
    {
        if (솈() && !빏(permission))
        {
            throw new System.InvalidOperationException(삋().dxf);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool 뼶() => 샮().빏(sg_윿.뻴);

    /// <summary>
    /// Checks only when at least one flag is set, 솈() is true, and either force is set or 비(sg_윿.뻞)
    /// returns false. The mask is 4 for primary and 2 for secondary, so both flags give 6. A
    /// failure throws unless force is set and throwOnFailure is not. That is the only way false
    /// comes back.
    /// </summary>
    internal bool 븹(bool primary, bool secondary, bool force = false, bool throwOnFailure = false)
    {
        bool result = true;
        if ((secondary | primary) & 솈() & (force | !비(sg_윿.뻞)))
        {
            sg_윿 permission = (sg_윿)((uint)((primary ? 4u : 0u) | (secondary ? 2u : 0u)));
            result &= 비(permission);
            if (!result & (!force || throwOnFailure))
            {
                throw new System.InvalidOperationException(삋().dxf);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns false, or throws with the 뼊 message, only when 솈() is true and 뺽 returns true for
    /// the range. In every other case it returns true.
    /// </summary>
    internal bool 비(int firstRow, int firstColumn, int lastRow, int lastColumn, bool throwIfLocked = false)
    {
        if (솈() && 뺽(firstRow, firstColumn, lastRow, lastColumn))
        {
            if (throwIfLocked)
            {
                throw new System.InvalidOperationException(삋().뼊);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// The guards below all depend on 뼶(), which asks 샮() about sg_윿.뻴. Each throws
    /// InvalidOperationException with a message taken from 삋().
    /// </summary>
    internal void 뼫()
    {
        if (뼶())
        {
            throw new System.InvalidOperationException(삋().dxh);
        }
    }

    internal void 빚(sg_팦.eu shape)
    {
        if (뼶() && !shape.촁() && shape.쁵())
        {
            throw new System.InvalidOperationException(삋().dxg);
        }
    }

    internal void 비(sg_푥 shape)
    {
        // A shape with no defined locked state is treated the same as a locked one.
        if (뼶() && (shape.get_Locked() || !shape.get_LockedDefined()))
        {
            throw new System.InvalidOperationException(삋().dxg);
        }
    }

    internal void 빏(sg_팦.eu shape)
    {
        // This check comes first and throws whether or not 뼶() holds.
        if (shape.뿅() == 0)
        {
            throw new System.InvalidOperationException(삋().뼶);
        }
        if (뼶())
        {
            throw new System.InvalidOperationException(삋().dxi);
        }
    }

    internal void 비(sg_팦.eu shape)
    {
        if (뼶() && (!shape.쁔() || shape.빰().뺽()))
        {
            throw new System.InvalidOperationException(삋().dxg);
        }
    }

    internal void 븹(sg_푥 shape)
    {
        if (뼶())
        {
            SpreadsheetGear.Shapes.ITextFrame textFrame = shape.get_TextFrame();
            // As with the locked check above, text whose lock is not defined counts as locked.
            if (textFrame.LockText || !textFrame.LockTextDefined)
            {
                throw new System.InvalidOperationException(삋().dxg);
            }
        }
    }

    /// <summary>
    /// Returns true when 솈() is false or selection is unrestricted. Under UnlockedCells, it is true
    /// only when 뺽 returns false for the whole range. Any other EnableSelection value gives false
    /// while 솈() holds.
    /// </summary>
    internal bool 븹(sg_읠 range)
    {
        return !솈() || 샹() == SpreadsheetGear.EnableSelection.NoRestrictions || (샹() == SpreadsheetGear.EnableSelection.UnlockedCells && !뺽(range.뺽(), range.뼕(), range.뺲(), range.뼊()));
    }

    /// <summary>
    /// Loads the text into the shared bvg.efb buffer and parses it in mode 2. A parsed range is
    /// returned only when parser.뽌() holds after parser.뺑(). Otherwise the result is null, the same
    /// as when parsing fails.
    /// </summary>
    internal SpreadsheetGear.IRange 븹(string reference, SpreadsheetGear.ReferenceStyle referenceStyle)
    {
        bvg.efb.빥(reference);
        sg_잢 parser = new sg_잢(삋(), bvg.efb);
        SpreadsheetGear.IRange result = 븹(ref parser, (sg_쓌.ro.rp)2, referenceStyle);
        if (result != null)
        {
            parser.뺑();
            if (!parser.뽌())
            {
                return null;
            }

            return result;
        }
        return null;
    }

    private SpreadsheetGear.IRange 븹(ref sg_잢 parser, sg_쓌.ro.rp mode, SpreadsheetGear.ReferenceStyle referenceStyle)
    {
        sg_썋.od expression = null;
        sg_쓌 context = base.비();
        try
        {
            int row;
            int column;
            // The origin from 비(out, out) is passed both to parsing and to evaluation, which fixes
            // the cell that the expression is read and evaluated against.
            비(out row, out column);
            expression = context.븹(ref parser, this, row, column, sg_씎.비, referenceStyle, this, mode, true, false, false, false);
            if (expression != null)
            {
                expression.썀();
                return context.븹(this, expression, row, column, false).비();
            }
        }
        finally
        {
            // The finally block runs context.뼶() and releases the expression on every exit,
            // including the early return and any exception.
            context.뼶();
            if (expression != null)
            {
                expression.썬(context);
            }
        }
        return null;
    }

    private object 븹(ref sg_잢 parser, sg_쓌.ro.rp mode)
    {
        sg_썋.od expression = null;
        sg_쓌 context = base.비();
        // Works like the range parser above, but uses sg_씎.븹 and the reference style from bvg.섄().
        // It evaluates into the context's scratch value dnk, which is then returned as an object.
        sg_쓌.rr scratch = context.뻴();
        try
        {
            int row;
            int column;
            비(out row, out column);
            expression = context.븹(ref parser, this, row, column, sg_씎.븹, bvg.섄(), this, mode, true, false, false, false);
            if (expression != null)
            {
                expression.썀();
                return context.븹(this, expression, row, column, false).뺑(ref scratch.dnk);
            }
        }
        finally
        {
            context.뼶();
            if (expression != null)
            {
                expression.썬(context);
            }
        }
        return null;
    }

    /// <summary>
    /// Grows the range until it stops changing. Each pass first creeps diagonally outward from each
    /// corner while 뺧 is true at the next diagonal cell. Then it takes one step across each edge
    /// where 빚 is true for the adjacent strip, and lets btt adjust the bounds. When bvk is empty,
    /// maxColumn is -1 and only the btt loop runs.
    /// </summary>
    private void 빏(ref sg_읠 range)
    {
        int maxColumn = bvk.Length - 1;
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        while (maxColumn >= 0)
        {
            firstRow = range.뺽();
            firstColumn = range.뼕();
            lastRow = range.뺲();
            lastColumn = range.뼊();
            // At row 0 the test falls back to the left neighbour. For example, from (0,5) it
            // checks (0,4) and moves only the column.
            while ((firstRow > 0 || firstColumn > 0) && 뺧(Math.Max(0, firstRow - 1), Math.Max(firstColumn - 1, 0)))
            {
                if (firstRow > 0)
                {
                    firstRow--;
                }
                if (firstColumn > 0)
                {
                    firstColumn--;
                }
            }
            while ((lastRow < 1048575 || lastColumn < maxColumn) && 뺧(Math.Min(lastRow + 1, 1048575), Math.Min(lastColumn + 1, maxColumn)))
            {
                if (lastRow < 1048575)
                {
                    lastRow++;
                }
                if (lastColumn < maxColumn)
                {
                    lastColumn++;
                }
            }
            while ((firstRow > 0 || lastColumn < maxColumn) && 뺧(Math.Max(firstRow - 1, 0), Math.Min(lastColumn + 1, maxColumn)))
            {
                if (firstRow > 0)
                {
                    firstRow--;
                }
                if (lastColumn < maxColumn)
                {
                    lastColumn++;
                }
            }
            while ((lastRow < 1048575 || firstColumn > 0) && 뺧(Math.Min(lastRow + 1, 1048575), Math.Max(firstColumn - 1, 0)))
            {
                if (lastRow < 1048575)
                {
                    lastRow++;
                }
                if (firstColumn > 0)
                {
                    firstColumn--;
                }
            }
            if (firstRow > 0 && 빚(firstRow - 1, firstColumn, firstRow - 1, lastColumn))
            {
                firstRow--;
            }
            if (lastRow < 1048575 && 빚(lastRow + 1, firstColumn, lastRow + 1, lastColumn))
            {
                lastRow++;
            }
            if (firstColumn > 0 && 빚(firstRow, firstColumn - 1, lastRow, firstColumn - 1))
            {
                firstColumn--;
            }
            if (lastColumn < maxColumn && 빚(firstRow, lastColumn + 1, lastRow, lastColumn + 1))
            {
                lastColumn++;
            }
            btt.븹(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn);
            // range.빚 serves as the stop test for the new bounds. When it fails, they are stored
            // and the pass repeats from them.
            if (range.빚(firstRow, firstColumn, lastRow, lastColumn))
            {
                break;
            }
            range.빏(firstRow, firstColumn, lastRow, lastColumn);
        }
        sg_읠 previous;
        // Repeats btt.븹 until the range no longer differs from the previous pass, so the result is
        // stable under btt.
        do
        {
            previous = range;
            btt.븹(ref range);
        }
        while (!range.빚(previous));
    }

    internal bool 비(ref sg_읠 range)
    {
        return btt.븹(ref range);
    }

    internal int 비(int index, int limit, int level, bool equal, bool rows)
    {
        // Picks buc for rows and bti for columns. The other selector methods make the same choice.
        sg_삀 entries = (rows ? buc : bti);
        return 비(ref entries, index, limit, level, equal);
    }

    internal bool 빚(int index, int limit, ref int first, ref int last, bool single)
    {
        return 비(ref buc, index, limit, ref first, ref last, single);
    }

    internal bool 빏(int index, int limit, ref int first, ref int last, bool single)
    {
        return 비(ref bti, index, limit, ref first, ref last, single);
    }

    /// <summary>
    /// Scans from index down to limit for the first run without the 8 bit. first and last then mark
    /// the part of that run reached. With runs 0..4 (clear), 5..9 (8 set) and 10..14 (clear), index
    /// 12 gives 10..12, and index 7 gives 0..4. If single is false, first keeps extending back over
    /// adjacent clear runs. It returns false when every run down to limit has the 8 bit.
    /// </summary>
    private bool 비(ref sg_삀 entries, int index, int limit, ref int first, ref int last, bool single)
    {
        while (index >= limit)
        {
            entries.븹(index, out var runFirst, out var runLast, out var flags);
            first = Math.Max(limit, runFirst);
            last = index;
            index = first - 1;
            if ((flags & 8) == 0)
            {
                if (!single)
                {
                    while (index >= limit)
                    {
                        entries.븹(index, out runFirst, out runLast, out flags);
                        if ((flags & 8) != 0)
                        {
                            break;
                        }
                        first = Math.Max(limit, runFirst);
                        index = first - 1;
                    }
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first index after index, up to limit, whose buc run lacks the 8 bit, or
    /// int.MaxValue if there is none. 뼊 searches backward from index - 1 and returns int.MinValue
    /// instead. 뻿 and 뻴 do the same on bti.
    /// </summary>
    internal int 뼕(int index, int limit)
    {
        int last = 0;
        if (!비(index + 1, limit, ref index, ref last, true))
        {
            return int.MaxValue;
        }
        return index;
    }

    internal int 뼊(int index, int limit)
    {
        int first = 0;
        if (!빚(index - 1, limit, ref first, ref index, true))
        {
            return int.MinValue;
        }
        return index;
    }

    internal int 뻿(int index, int limit)
    {
        int last = 0;
        if (!븹(index + 1, limit, ref index, ref last, true))
        {
            return int.MaxValue;
        }
        return index;
    }

    internal int 뻴(int index, int limit)
    {
        int first = 0;
        if (!빏(index - 1, limit, ref first, ref index, true))
        {
            return int.MinValue;
        }
        return index;
    }

    internal bool 비(int index, int limit, ref int first, ref int last, bool single)
    {
        return 븹(ref buc, index, limit, ref first, ref last, single);
    }

    internal bool 븹(int index, int limit, ref int first, ref int last)
    {
        return 븹(ref buc, index, limit, ref first, ref last);
    }

    internal bool 븹(int index, int limit, ref int first, ref int last, bool single)
    {
        return 븹(ref bti, index, limit, ref first, ref last, single);
    }

    /// <summary>
    /// The mirror of the backward scan. first is the index where the clear run was reached, and
    /// last is its run end clipped to limit. If single is false, last extends forward over adjacent
    /// clear runs.
    /// </summary>
    private bool 븹(ref sg_삀 entries, int index, int limit, ref int first, ref int last, bool single)
    {
        while (index <= limit)
        {
            entries.븹(index, out var runFirst, out var runLast, out var flags);
            first = index;
            last = Math.Min(limit, runLast);
            index = last + 1;
            if ((flags & 8) == 0)
            {
                if (!single)
                {
                    while (index <= limit)
                    {
                        entries.븹(index, out runFirst, out runLast, out flags);
                        if ((flags & 8) != 0)
                        {
                            break;
                        }
                        last = Math.Min(limit, runLast);
                        index = last + 1;
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the nearest index below index whose run lacks the 8 bit. It jumps over each flagged
    /// run via runFirst, and returns index itself when no such index exists.
    /// </summary>
    private int 비(ref sg_삀 entries, int index)
    {
        int runFirst;
        for (int i = index; i > 0; i = runFirst)
        {
            entries.븹(i - 1, out runFirst, out var _, out var flags);
            if ((flags & 8) == 0)
            {
                return i - 1;
            }
        }
        return index;
    }

    internal int 뺽(int index) => 비(ref buc, index);

    internal int 뺲(int index) => 비(ref bti, index);

    /// <summary>
    /// Forward counterpart, which checks i + 1 while i is below entries.뺽(). It returns index when
    /// every later run has the 8 bit.
    /// </summary>
    private int 븹(ref sg_삀 entries, int index)
    {
        int runLast;
        for (int i = index; i < entries.뺽(); i = runLast)
        {
            entries.븹(i + 1, out var _, out runLast, out var flags);
            if ((flags & 8) == 0)
            {
                return i + 1;
            }
        }
        return index;
    }

    internal int 뺧(int index) => 븹(ref buc, index);

    internal int 뺜(int index) => 븹(ref bti, index);

    /// <summary>
    /// Works like the forward scan without the single option, but reads runs through entries.비 with
    /// a cursor and entry kept across iterations.
    /// </summary>
    private bool 븹(ref sg_삀 entries, int index, int limit, ref int first, ref int last)
    {
        int cursor = 0;
        sg_삀.be entry = default(sg_삀.be);
        while (index <= limit)
        {
            entries.비(index, ref cursor, ref entry);
            first = index;
            last = Math.Min(limit, entry.비());
            if ((entry.븹() & 8) == 0)
            {
                return true;
            }
            index = last + 1;
        }
        return false;
    }

    internal int 뻩(int first, int last) => 븹(ref buc, first, last);

    /// <summary>
    /// Counts the indices in first..last whose runs lack the 8 bit, with the final run clipped to
    /// last. For runs 0..4 (clear) and 5..9 (8 set), counting 0..7 gives 5.
    /// </summary>
    private int 븹(ref sg_삀 entries, int first, int last)
    {
        int count = 0;
        while (first <= last)
        {
            entries.븹(first, out var runFirst, out var runLast, out var flags);
            if (runLast > last)
            {
                runLast = last;
            }
            if ((flags & 8) == 0)
            {
                count += runLast - first + 1;
            }
            first = runLast + 1;
        }
        return count;
    }

    /// <summary>
    /// Walks whole runs in the given direction while their level, flags &amp; 7, is at least level.
    /// It returns the first index of lower level, or the position just past the end when none is
    /// found. A level of 0 returns int.MinValue, which the show/hide caller turns into an
    /// exception.
    /// </summary>
    private int 븹(ref sg_삀 entries, int index, int level, bool forward)
    {
        if (level != 0)
        {
            int runFirst;
            int runLast;
            int flags;
            if (forward)
            {
                for (; index <= entries.뺽(); index = runLast + 1)
                {
                    entries.븹(index, out runFirst, out runLast, out flags);
                    if ((flags & 7) < level)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (; index >= 0; index = runFirst - 1)
                {
                    entries.븹(index, out runFirst, out runLast, out flags);
                    if ((flags & 7) < level)
                    {
                        break;
                    }
                }
            }
            return index;
        }
        return int.MinValue;
    }

    private int 빏(ref sg_삀 entries, int index, bool forward)
    {
        entries.븹(index, out var runFirst, out var runLast, out var flags);
        int level = flags & 7;
        if (forward)
        {
            // Going forward, an index that starts a run right after a deeper entry is its own
            // result. Otherwise the search for a lower level starts past this run. The backward
            // branch mirrors this at the run's end.
            if (index != 0 && index == runFirst)
            {
                int previousLevel = entries[index - 1] & 7;
                if (previousLevel > level)
                {
                    return index;
                }
            }
            return 븹(ref entries, runLast + 1, level, true);
        }
        if (index < entries.뺽() && index == runLast)
        {
            int nextLevel = entries[index + 1] & 7;
            if (nextLevel > level)
            {
                return index;
            }
        }
        return 븹(ref entries, runFirst - 1, level, false);
    }

    private bool 비(ref sg_삀 entries, int index, bool forward)
    {
        // True when the 0x10 bit of the entry's flags is clear.
        return (entries[index] & 0x10) == 0;
    }

    /// <summary>
    /// Sets or clears the 8 bit on every run at exactly this level, moving toward lower indices
    /// when the fourth argument is true. It calls 뾯 or 뾤 once, on the first run whose state
    /// actually changes. Deeper runs recurse at level + 1. When showing, they are shown only if the
    /// last same-level run had its 0x10 bit clear; when hiding, they are always hidden. A run of
    /// lower level ends the walk and returns that run's boundary.
    /// </summary>
    private int 븹(ref sg_삀 entries, int index, int level, bool backward, bool show)
    {
        bool expanded = !show;
        bool changed = false;
        int runFirst;
        int runLast;
        int flags;
        do
        {
            entries.븹(index, out runFirst, out runLast, out flags);
            int runLevel = flags & 7;
            if (runLevel == level)
            {
                if ((((flags & 8) == 0) != show) & !changed)
                {
                    changed = true;
                    if (븹(ref entries))
                    {
                        뾯();
                    }
                    else
                    {
                        뾤();
                    }
                }

                entries.븹(runFirst, runLast, 8, !show);
                index = (backward ? (runFirst - 1) : (runLast + 1));
                expanded = (flags & 0x10) != 0;
            }
            else
            {
                if (runLevel < level)
                {
                    if (!backward)
                    {
                        return runFirst;
                    }
                    return runLast;
                }
                index = 븹(ref entries, index, level + 1, backward, !expanded & show);
            }
        }
        while (index >= 0 && index <= entries.뺽());
        return index;
    }

    private void 븹(ref sg_삀 entries, int index, bool forward, bool show)
    {
        // Finds the index that holds the outline group's own flags. int.MinValue, from a level-0
        // start, throws.
        int summary = 빏(ref entries, index, forward);
        if (summary == int.MinValue)
        {
            throw new System.InvalidOperationException("No detail to show or hide.");
        }
        int flags = 0;
        if (summary >= 0 && summary <= entries.뺽())
        {
            flags = entries[summary];
            // Showing clears the 0x10 bit (-17 keeps every other bit), and hiding sets it. If the
            // found index lies outside the entries, flags stays 0 and the walk uses level 1.
            if (show)
            {
                flags &= -17;
            }
            else
            {
                flags |= 16;
            }
            entries[summary] = flags;
        }
        븹(ref entries, (forward ? (summary - 1) : (summary + 1)), (flags & 7) + 1, forward, show);
    }

    /// <summary>
    /// Steps forward from index + 1 up to limit, one run at a time. It returns the first index
    /// whose level + 1 equals level when equal is true, or differs from it when equal is false, and
    /// returns -1 if none is found. The backward version below mirrors this down to limit.
    /// </summary>
    internal int 비(ref sg_삀 entries, int index, int limit, int level, bool equal)
    {
        int runFirst;
        int runLast;
        int flags;
        while (true)
        {
            int next = index + 1;
            index = next;
            if (next > limit)
            {
                break;
            }
            entries.븹(index, out runFirst, out runLast, out flags);
            int runLevel = (flags & 7) + 1;
            if (equal)
            {
                if (runLevel == level)
                {
                    return index;
                }
            }
            else if (runLevel != level)
            {
                return index;
            }
            index = runLast;
        }
        return -1;
    }

    internal int 븹(int index, int limit, int level, bool equal, bool rows)
    {
        sg_삀 entries = (rows ? buc : bti);
        return 븹(ref entries, index, limit, level, equal);
    }

    internal int 븹(ref sg_삀 entries, int index, int limit, int level, bool equal)
    {
        while (true)
        {
            int previous = index - 1;
            index = previous;
            if (previous < limit)
            {
                break;
            }
            entries.븹(index, out var runFirst, out var runLast, out var flags);
            int runLevel = (flags & 7) + 1;
            if (equal)
            {
                if (runLevel == level)
                {
                    return index;
                }
            }
            else if (runLevel != level)
            {
                return index;
            }
            index = runFirst;
        }
        return -1;
    }

    /// <summary>
    /// Sets last to cells.빥() - 1 and first to cells.빚() only when 빥() is above 0. Otherwise it
    /// leaves both unchanged and returns false.
    /// </summary>
    private static bool 비(sg_쏏 cells, ref int first, ref int last)
    {
        int lastIndex = cells.빥() - 1;
        if (lastIndex >= 0)
        {
            last = lastIndex;
            first = cells.빚();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves index ahead by the cells' own next or previous position, but never past the current
    /// run's bounds.
    /// </summary>
    private int 븹(int index, int direction, int runFirst, int runLast, sg_쏏 cells)
    {
        if (direction > 0)
        {
            if (index < runLast)
            {
                index = Math.Min(runLast, cells.빻(index));
            }
        }
        else if (index > runFirst)
        {
            index = Math.Max(runFirst, cells.빥(index));
        }
        return index;
    }

    /// <summary>
    /// Beyond lastUsed there is nothing to stop at. So going forward it jumps to the run end, and
    /// going backward to the later of runFirst and lastUsed + 1. For example, with lastUsed 50,
    /// index 120 in run 40..200 going backward becomes 51.
    /// </summary>
    private int 븹(int index, int direction, int runFirst, int runLast, int lastUsed)
    {
        if (direction > 0)
        {
            if (index < runLast && index > lastUsed)
            {
                index = runLast;
            }
        }
        else if (index > runFirst && index > lastUsed)
        {
            index = Math.Max(runFirst, lastUsed + 1);
        }
        return index;
    }

    /// <summary>
    /// Walks columns in the given direction, passing over columns whose bti run has the 8 bit.
    /// Starting outside a 뺧 block, it stops at the first column inside one. Starting inside, it
    /// stops at the block's last column, or, if the very first step already leaves the block, it
    /// continues to the next block. For a block at 3..6, start 4 with direction +1 gives 6. The
    /// walk ends at column 0 or 16383.
    /// </summary>
    private int 빏(int row, int column, int direction)
    {
        bool inBlock = 뺧(row, column);
        bool firstStep = true;
        int result = column;
        int maxColumn = bvk.Length - 1;
        while (true)
        {
            int next = column + direction;
            if (next < 0 || next > 16383)
            {
                break;
            }
            bti.븹(next, out var runFirst, out var runLast, out var flags);
            if ((flags & 8) == 0)
            {
                if (뺧(row, next))
                {
                    if (!inBlock)
                    {
                        result = next;
                        break;
                    }
                }
                else
                {
                    if (inBlock)
                    {
                        if (!firstStep)
                        {
                            break;
                        }
                        inBlock = false;
                    }
                    next = 븹(next, direction, runFirst, runLast, maxColumn);
                }
                result = next;
                firstStep = false;
            }
            else
            {
                next = 븹(next, direction, runFirst, runLast, maxColumn);
            }
            column = next;
        }
        return result;
    }

    /// <summary>
    /// Adds up the widths of the columns it passes until a column where 뺧 is true, which it
    /// returns. If the width exceeds maxWidth or the sheet edge is reached first, it returns the
    /// starting column, and width holds the sum so far. Columns with the 8 bit add nothing.
    /// </summary>
    internal int 븹(sg_즽 measurer, int row, int column, int direction, int maxWidth, out int width)
    {
        width = 0;
        int result = column;
        int maxColumn = bvk.Length - 1;
        while (true)
        {
            int next = column + direction;
            if (next < 0 || next > 16383)
            {
                break;
            }
            bti.븹(next, out var runFirst, out var runLast, out var flags);
            if ((flags & 8) == 0)
            {
                width += measurer.뻞(btj[next]);
                if (뺧(row, next))
                {
                    result = next;
                    break;
                }
                column = 븹(next, direction, runFirst, runLast, maxColumn);
                // After a jump past the last cell column, the position is set one step back, so
                // the next iteration lands on the jump target. The skipped columns' widths are
                // added in one call to 빏.
                if (column != next)
                {
                    column -= direction;
                }
                if (column != next && column > 0 && column < 16383)
                {
                    int skippedFirst;
                    int skippedLast;
                    if (direction > 0)
                    {
                        skippedFirst = next + direction;
                        skippedLast = column;
                    }
                    else
                    {
                        skippedFirst = column;
                        skippedLast = next + direction;
                    }
                    width += 빏(measurer, skippedFirst, skippedLast);
                }
                if (width > maxWidth)
                {
                    break;
                }
                continue;
            }
            if (direction > 0)
            {
                column = runLast;
                continue;
            }
            column = runFirst;
        }
        return result;
    }

    /// <summary>
    /// Row counterpart of the column walk. It uses the column's cells for the block test and the
    /// cell-based jump, and stops within rows 0..1048575.
    /// </summary>
    private int 비(int row, int column, int direction)
    {
        sg_쏏 cells = base[column];
        bool inBlock = cells.뻞(row);
        bool firstStep = true;
        int result = row;
        while (true)
        {
            int next = row + direction;
            if (next < 0 || next > 1048575)
            {
                break;
            }
            buc.븹(next, out var runFirst, out var runLast, out var flags);
            if ((flags & 8) == 0)
            {
                if (cells.뻞(next))
                {
                    if (!inBlock)
                    {
                        result = next;
                        break;
                    }
                }
                else if (inBlock)
                {
                    if (!firstStep)
                    {
                        break;
                    }
                    inBlock = false;
                }
                next = 븹(next, direction, runFirst, runLast, cells);
                result = next;
                firstStep = false;
            }
            else
            {
                next = 븹(next, direction, runFirst, runLast, cells);
            }
            row = next;
        }
        return result;
    }

    internal sg_쓸 뻞(int row, int column)
    {
        return 뺽(row, column).뿅();
    }

    internal string 뻓(int row, int column)
    {
        return 븹(row, column, sg_썀.hf.븹);
    }

    internal string 븹(int row, int column, sg_썀.hf mode)
    {
        sg_잗 text;
        this.븹(row, column, mode, out text);
        return text.ToString();
    }

    internal bool 븹(int row, int column, out sg_잗 text) => 븹(row, column, sg_썀.hf.븹, out text);

    internal bool 븹(int row, int column, sg_썀.hf mode, out sg_잗 text)
    {
        // Borrows the scratch value of base.비().뻴() and releases it with 뾃 after formatting.
        sg_쓌.rr scratch = base.비().뻴();
        scratch.dnk.뼫();
        sg_썋.썷 value = scratch.dnk.솈();
        bool entryExists = 븹(row, column, value, true);
        if (entryExists)
        {
            // Formats the loaded value with the cell's format for this mode into the shared
            // bvg.eev, using 11 and the DisplayZeros setting. When no entry exists, text is
            // sg_잗.dzn.
            비(row, column, mode).븹(bvi, value, ref bvg.eev, 11, buy.get_DisplayZeros());
            text = bvg.eev.빏();
        }
        else
        {
            text = sg_잗.dzn;
        }
        scratch.dnk.뾃();
        return entryExists;
    }

    /// <summary>
    /// Builds text with cells separated by a tab and rows by CRLF, and adds no trailing separator.
    /// Cells where value.뼠() is true leave an empty field. For example, a 2x2 range holding A, B /
    /// C and one empty cell gives "A\tB\r\nC\t".
    /// </summary>
    internal string 빥(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        sg_쓌.rr scratch = base.비().뻴();
        scratch.dnk.뼫();
        this.븹(firstRow, firstColumn, lastRow, lastColumn, (sg_썀.ho.jb)16);
        try
        {
            sg_썋.썷 value = scratch.dnk.솈();
            int row = firstRow;
            while (true)
            {
                int column = firstColumn;
                while (true)
                {
                    base[column].븹(row, value, true);
                    if (!value.뼠())
                    {
                        비(row, column, sg_썀.hf.비).븹(bvi, value, ref bvg.eev, 11, buy.get_DisplayZeros());
                        bvg.eev.빏().빚(stringBuilder);
                    }
                    if (++column > lastColumn)
                    {
                        break;
                    }
                    stringBuilder.Append("\t");
                }
                if (++row > lastRow)
                {
                    break;
                }
                stringBuilder.Append("\r\n");
            }
            return stringBuilder.ToString();
        }
        finally
        {
            // The finally block runs 샂() and releases the scratch value on every exit, including a
            // failure during formatting.
            샂();
            scratch.dnk.뾃();
        }
    }

    /// <summary>
    /// Writes the cell's text in the requested reference style into the shared bvg.efc buffer,
    /// after resetting it to length 0. An empty result returns "".
    /// </summary>
    internal string 븹(int row, int column, SpreadsheetGear.ReferenceStyle referenceStyle)
    {
        bvg.efc.뺲(0);
        base[column].븹(ref bvg.eew.뻴().dnk, row, ref bvg.efc, referenceStyle, false);
        if (bvg.efc.뻿() == 0)
        {
            return "";
        }
        return bvg.efc.ToString();
    }

    internal void 븹(ref sg_잗 text)
    {
        text.비(ref btv);
    }

    internal void 븹(ref sg_읠 range)
    {
        // When range.뻓() or range.뻈() holds, 뼕() is called first. The last row or last column is
        // then cut back to buv's bound, but never below the range's first row or column. For
        // example, rows 5..1048575 with a buv last row of 200 become 5..200.
        if (range.뻓() || range.뻈())
        {
            뼕();
            if (range.뻓() && buv.뺲() < range.뺲())
            {
                range.빏(Math.Max(range.뺽(), buv.뺲()));
            }
            if (range.뻈() && buv.뼊() < range.뼊())
            {
                range.빥(Math.Max(range.뼕(), buv.뼊()));
            }
        }
    }
}
