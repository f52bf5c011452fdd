/*
 * Stores one column's cells as segments, each a run of rows of one CellKind, with values in
 * parallel storage arrays: DoubleValues for numbers, IntValues for string ids and logical or error
 * codes, Cells and CellSlots for formulas. A cursor's Row is the sheet row and its Column the
 * storage index of that row, so both move together. Most scans share one loop: FirstRun or
 * FirstSpan gives a run length, a switch on the cursor's Kind handles the run, Row moves by that
 * length, and NextRun or NextSpan continues until Row passes the end row. The context-based scans
 * read StartRow and EndRow and overwrite ctx.ParseCursor.
 */
using System;

internal partial class CellColumn : IStorageRelocator
{
    /// <summary>
    /// Returns the first row from ctx.StartRow to ctx.EndRow whose cell compares equal to the
    /// criterion, meaning a comparison result of 0, or -1 when no cell matches. Number cells are
    /// compared for every criterion, text cells only for a text criterion, and cells of kinds
    /// without their own case only for logical or error criteria.
    /// </summary>
    internal int FindMatch(ref CalcEngine.CalcContext ctx, FormulaCore.FormulaResult criterion)
    {
        // count is the number of rows left in the current run, clipped to ctx.EndRow; a count of 0
        // from FirstRun or NextRun ends the scan.
        for (int count = FirstRun(ref ctx); count != 0; count = NextRun(ref ctx))
        {
            CellKind kind = ctx.ParseCursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    for (int i = 0; i < count; i++)
                    {
                        // ParseCursor.Column is the storage index of ParseCursor.Row, so index
                        // Column + i holds row Row + i.
                        if (criterion.CompareWithNumber(ref ctx, ref DoubleValues.Items[ctx.ParseCursor.Column + i]) == 0)
                            return ctx.ParseCursor.Row + i;
                    }
                    break;
                case CellKind.Formula:
                    // A formula run is handled in steps; each step starts at the cursor and
                    // reaches at most to the Cursor row of the chain link named by its first
                    // cell's CellIndex.
                    int done = 0;
                    while (done < count)
                    {
                        // Unless the context skips evaluation, only the first cell of the step is
                        // refreshed before its link is read.
                        if (!ctx.SkipEvaluation())
                            Cells.Items[ctx.ParseCursor.Column].RefreshValue(ref ctx);
                        int link = Cells.Items[ctx.ParseCursor.Column].CellIndex;
                        // Step length is the rows from the current row through the link's Cursor,
                        // capped by the rows left and kept at least 1 so the loop always advances.
                        // Example: Row 10, Cursor 14, 3 rows left gives min(5, 3) = 3; Cursor 8
                        // gives min(-1, 3) = -1, raised to 1.
                        int step = Math.Max(Math.Min(ChainLinks()[link].Cursor - ctx.ParseCursor.Row + 1, count - done), 1);
                        // The link's NeedsUpdate result picks which of the two comparison members
                        // is used for every cell in the step.
                        if (!ChainLinks()[link].NeedsUpdate())
                        {
                            for (int i = 0; i < step; i++)
                            {
                                if (Cells.Items[ctx.ParseCursor.Column + i].쀉(ref ctx, criterion, ref CellSlots.Items[ctx.ParseCursor.Column + i]) == 0)
                                    return ctx.ParseCursor.Row + i;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < step; i++)
                            {
                                if (Cells.Items[ctx.ParseCursor.Column + i].셳(ref ctx, criterion, ref CellSlots.Items[ctx.ParseCursor.Column + i]) == 0)
                                    return ctx.ParseCursor.Row + i;
                            }
                        }
                        // The cursor is moved past the step here, inside the run, before the next
                        // step reads its first cell.
                        ctx.ParseCursor.Advance(step);
                        done += step;
                    }
                    // count is zeroed so the Row += count after the switch adds nothing for this
                    // run, since the cursor was already moved by Advance.
                    count = 0;
                    break;
                case CellKind.Text:
                    // A criterion that is not text skips string cells entirely.
                    if (criterion.GetResultKind() == FormulaCore.FormulaValueKind.Text)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // String cells hold a shared-string id. The id picks a bucket, and
                            // GetLocalIndex picks the record within that bucket.
                            int id = IntValues.Items[ctx.ParseCursor.Column + i];
                            SharedStringTable.StringBucket bucket = StringTable()[id];
                            Worksheet.CellRecord[] records = bucket.Records;
                            int slot = SharedStringTable.GetLocalIndex(id);
                            // A result of 0 from CompareWithValue is a match, and the row of that
                            // cell is returned.
                            if (records[slot].CompareWithValue(bucket, ref ctx, criterion) == 0)
                                return ctx.ParseCursor.Row + i;
                        }
                    }
                    break;
                default:
                    {
                        // Every kind without its own case above lands here, and its IntValues
                        // entry is handed to CompareCoded as a code.
                        FormulaCore.FormulaValueKind type = criterion.GetResultKind();
                        // Coded cells are only tested against logical or error criteria. Any
                        // other criterion type never matches a coded cell.
                        if (type == FormulaCore.FormulaValueKind.Error || type == FormulaCore.FormulaValueKind.Logical)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                if (CompareCoded(ref ctx, criterion, IntValues.Items[ctx.ParseCursor.Column + i]) == 0)
                                    return ctx.ParseCursor.Row + i;
                            }
                        }
                        break;
                    }
            }
            // Moving Row by the run length puts the cursor on the first row after the run; once
            // past ctx.EndRow the scan stops without asking for another run.
            ctx.ParseCursor.Row += count;
            if (ctx.ParseCursor.Row > ctx.EndRow)
                break;
        }
        // -1 is returned when no run held a matching cell.
        return -1;
    }

    /// <summary>
    /// Returns the first row from ctx.StartRow to ctx.EndRow whose value equals value, or -1.
    /// Number cells use exact double equality, formula cells use either their cached slot or
    /// CompareWith, and text runs and kinds with no case are passed over.
    /// </summary>
    internal int FindValue(ref CalcEngine.CalcContext ctx, double value)
    {
        for (int count = FirstRun(ref ctx); count != 0; count = NextRun(ref ctx))
        {
            CellKind kind = ctx.ParseCursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    for (int i = 0; i < count; i++)
                    {
                        if (DoubleValues.Items[ctx.ParseCursor.Column + i] == value)
                            return ctx.ParseCursor.Row + i;
                    }
                    break;
                case CellKind.Formula:
                    {
                        int done = 0;
                        while (done < count)
                        {
                            // Same stepping as FindMatch: refresh the first cell of the step
                            // unless evaluation is skipped, then size the step from its chain
                            // link's Cursor, at least 1 row.
                            if (!ctx.SkipEvaluation())
                                Cells.Items[ctx.ParseCursor.Column].RefreshValue(ref ctx);
                            int link = Cells.Items[ctx.ParseCursor.Column].CellIndex;
                            int step = Math.Max(Math.Min(ChainLinks()[link].Cursor - ctx.ParseCursor.Row + 1, count - done), 1);
                            // When the link does not need an update, the cached value in CellSlots
                            // is compared directly with ==; otherwise each cell goes through
                            // CompareWith, where 0 means equal.
                            if (!ChainLinks()[link].NeedsUpdate())
                            {
                                for (int i = 0; i < step; i++)
                                {
                                    if (CellSlots.Items[ctx.ParseCursor.Column + i] == value)
                                        return ctx.ParseCursor.Row + i;
                                }
                            }
                            else
                            {
                                for (int i = 0; i < step; i++)
                                {
                                    if (Cells.Items[ctx.ParseCursor.Column + i].CompareWith(ref ctx, ref CellSlots.Items[ctx.ParseCursor.Column + i], ref value) == 0)
                                        return ctx.ParseCursor.Row + i;
                                }
                            }
                            ctx.ParseCursor.Advance(step);
                            done += step;
                        }
                        // Zeroed because Advance already moved the cursor over this run.
                        count = 0;
                        break;
                    }
                case CellKind.Text:
                    break;
            }
            ctx.ParseCursor.Row += count;
            if (ctx.ParseCursor.Row > ctx.EndRow)
                break;
        }
        return -1;
    }

    /// <summary>
    /// Adds the values in the context's row range to ctx.Values: number runs in one bulk call per
    /// run, logical and error codes one cell at a time through PushBoolOrError, and text runs not
    /// at all.
    /// </summary>
    internal void CollectValues(ref CalcEngine.CalcContext ctx)
    {
        for (int count = FirstRun(ref ctx); count != 0; count = NextRun(ref ctx))
        {
            int settled;
            CellKind kind = ctx.ParseCursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    ctx.Values.Add(DoubleValues.Items, ctx.ParseCursor.Column, count);
                    break;
                case CellKind.Formula:
                    // CountReadyRows gives how many leading rows of the formula run are added
                    // straight from CellSlots in one bulk call; the rest go through 셳 one cell
                    // each. Example: a run of 6 with 4 settled adds slots 0 to 3 together and
                    // handles the last 2 rows singly.
                    settled = CountReadyRows(Cells.Items, ChainLinks(), ctx.ParseCursor.Row, ctx.ParseCursor.Column, count);
                    if (settled != 0)
                        ctx.Values.Add(CellSlots.Items, ctx.ParseCursor.Column, settled);
                    for (int i = settled; i < count; i++)
                        Cells.Items[ctx.ParseCursor.Column + i].셳(ref ctx, ref CellSlots.Items[ctx.ParseCursor.Column + i]);
                    break;
                case CellKind.LogicalOrError:
                    for (int i = 0; i < count; i++)
                        PushBoolOrError(ref ctx, IntValues.Items[ctx.ParseCursor.Column + i]);
                    break;
            }
            ctx.ParseCursor.Row += count;
            if (ctx.ParseCursor.Row > ctx.EndRow)
                break;
        }
    }

    /// <summary>
    /// Returns row itself when it lies inside the segment FindSegmentIndex finds for it, otherwise
    /// the first row of the next physical segment, or 1048576 when there is none.
    /// </summary>
    internal int NextOccupied(int row)
    {
        int segment = FindSegmentIndex(row);
        if (row <= Segments.Storage[segment].GetLastIndex())
            return row;
        if ((segment = Segments.NextPhysical(segment)) < Segments.Storage.Length)
            return Segments.Storage[segment].FirstIndex;
        return 1048576;
    }

    /// <summary>
    /// Moves the cursor to row and reports whether Locate finds a kind other than Empty there; the
    /// cursor is updated either way.
    /// </summary>
    internal bool TrySeek(ref CellCursor cursor, int row)
    {
        cursor.Row = row;
        return Locate(ref cursor) != CellKind.Empty;
    }

    /// <summary>
    /// True when row is not past the last index of the segment FindSegmentIndex returns for it.
    /// </summary>
    internal bool IsOccupied(int row)
    {
        return row <= Segments.Storage[FindSegmentIndex(row)].GetLastIndex();
    }

    /// <summary>
    /// When row lies inside its segment, next is the row after that segment's end and the result is
    /// true; otherwise next is the first row of the following segment, or 1048576, and the result
    /// is false. Example: a segment over rows 5 to 9 with row 7 gives next 10 and true.
    /// </summary>
    internal bool TryGetRunEnd(int row, out int next)
    {
        int segment = FindSegmentIndex(row);
        int last = Segments.Storage[segment].GetLastIndex();
        if (row <= last)
        {
            next = last + 1;
            return true;
        }
        segment = Segments.NextPhysical(segment);
        next = segment < Segments.Storage.Length ? Segments.Storage[segment].FirstIndex : 1048576;
        return false;
    }

    internal bool HasCells()
    {
        return !Cells.IsEmpty;
    }

    /// <summary>
    /// Both tests are needed: the segment found for row may have kind Formula but end before row.
    /// </summary>
    internal bool IsFormula(int row)
    {
        int segment = FindSegmentIndex(row);
        Segment[] segments = Segments.Storage;
        return segments[segment].Kind == CellKind.Formula && row <= segments[segment].GetLastIndex();
    }

    /// <summary>
    /// True when firstRow lies inside its segment, or when the next physical segment starts at or
    /// before lastRow. Example: with segments over rows 1 to 3 and 10 to 12, rows 5 to 9 give false
    /// and rows 5 to 10 give true.
    /// </summary>
    internal bool HasAny(int firstRow, int lastRow)
    {
        int segment = FindSegmentIndex(firstRow);
        if (firstRow > Segments.Storage[segment].GetLastIndex())
        {
            segment = Segments.NextPhysical(segment);
            if (segment >= Segments.Storage.Length || lastRow < Segments.Storage[segment].FirstIndex)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Calls 쀉 with Dependencies() and the row for every formula cell between firstRow and lastRow;
    /// other kinds are passed over. Nothing is done when the column has no cells.
    /// </summary>
    internal void DetachRange(int firstRow, int lastRow)
    {
        if (HasCells())
        {
            CellCursor cursor;
            int count = FirstRun(out cursor, firstRow, lastRow);
            while (count != 0)
            {
                if (cursor.Kind == CellKind.Formula)
                {
                    for (int i = 0; i < count; i++)
                        Cells.Items[cursor.Column + i].쀉(Dependencies(), cursor.Row + i);
                }
                // The run length counts from cursor.Row, so adding it moves to the next run; once
                // past lastRow the loop stops before calling NextRun.
                cursor.Row += count;
                if (cursor.Row > lastRow)
                    break;
                count = NextRun(ref cursor, lastRow);
            }
        }
    }

    /// <summary>
    /// For each formula cell in the rows, Rebind is called on the chain link named by the cell's
    /// CellIndex, passing this column and the whole row range rather than the cell's own row.
    /// </summary>
    internal void InvalidateRange(int firstRow, int lastRow)
    {
        if (HasCells())
        {
            CellCursor cursor;
            int count = FirstRun(out cursor, firstRow, lastRow);
            while (count != 0)
            {
                if (cursor.Kind == CellKind.Formula)
                {
                    for (int i = 0; i < count; i++)
                        ChainLinks()[Cells.Items[cursor.Column + i].CellIndex].Rebind(this, firstRow, lastRow);
                }
                cursor.Row += count;
                if (cursor.Row > lastRow)
                    break;
                count = NextRun(ref cursor, lastRow);
            }
        }
    }

    /// <summary>
    /// Gets a navigator at firstRow and calls CountItems on it unless it is detached; when the
    /// range spans more than one row, a second navigator at firstRow is fetched and GetRunKind is
    /// called on it the same way.
    /// </summary>
    internal void TouchRange(int firstRow, int lastRow)
    {
        if (HasCells())
        {
            Navigator navigator = GetNavigator(firstRow);
            if (!navigator.IsDetached())
                navigator.CountItems();
            if (firstRow < lastRow)
            {
                navigator = GetNavigator(firstRow);
                if (!navigator.IsDetached())
                    navigator.GetRunKind();
            }
        }
    }

    /// <summary>
    /// Rounds stored values in the rows to their displayed precision: each number is rounded in
    /// place through the number format at its row and Epoch, and each formula cell is given the
    /// sheet's getSuspended flag through SetPrecisionAsDisplayed. Text and coded cells are left
    /// alone.
    /// </summary>
    internal void FlushRange(int firstRow, int lastRow)
    {
        CellCursor cursor;
        Worksheet context = Context;
        // The sheet's recalculation flag (getSuspended) is read once before the loop and set on every formula cell, so all
        // cells in the range see the same value.
        bool pending = context.getSuspended();
        // Epoch is passed as the column argument of GetNumberFormat for every number in the range.
        int column = Epoch;
        int count = FirstRun(out cursor, firstRow, lastRow);
        while (count != 0)
        {
            CellKind kind = cursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    for (int i = 0; i < count; i++)
                        context.GetNumberFormat(cursor.Row + i, column).RoundToDisplayed(ref DoubleValues.Items[cursor.Column + i]);
                    break;
                case CellKind.Formula:
                    for (int i = 0; i < count; i++)
                        Cells.Items[cursor.Column + i].SetPrecisionAsDisplayed(pending);
                    break;
            }
            cursor.Row += count;
            if (cursor.Row > lastRow)
                break;
            count = NextRun(ref cursor, lastRow);
        }
    }

    /// <summary>
    /// Fills rows firstRow to lastRow with formula cells, one formula link per pass. Each pass
    /// handles one stretch that does not cross the start of the next segment, allocates its slots,
    /// links the formula at the stretch's first row and initialises each cell, so a range over
    /// several segments takes several passes.
    /// </summary>
    internal void AttachFormula(FormulaCore.Formula2 formula, int anchorRow, int anchorColumn, bool overwrite, int firstRow, int lastRow)
    {
        int column = Epoch;
        while (firstRow <= lastRow)
        {
            int segment = FindSegmentIndex(firstRow);
            int endRow = lastRow;
            // The row already lies inside a segment. Without overwrite the whole segment is
            // stepped over.
            if (firstRow <= Segments.Storage[segment].GetLastIndex())
            {
                if (!overwrite)
                {
                    firstRow = Segments.Storage[segment].GetLastIndex() + 1;
                    continue;
                }
                // In the anchor's own column the anchor row is not written: it is skipped when
                // reached, and a stretch that would cover it ends one row before. Example: rows 3
                // to 8 with anchorRow 5 make this pass end at row 4.
                if (column == anchorColumn)
                {
                    if (firstRow == anchorRow)
                    {
                        firstRow++;
                        continue;
                    }
                    if (firstRow < anchorRow && endRow >= anchorRow)
                        endRow = anchorRow - 1;
                }
            }
            // The stretch is cut before the next segment starts so that one AllocateSlots call
            // covers rows of one segment or gap. Example: rows 20 to 40 with a next segment at 31
            // allocate rows 20 to 30 first.
            int next = Segments.NextPhysical(segment);
            if (next < Segments.Storage.Length && endRow >= Segments.Storage[next].FirstIndex)
                endRow = Segments.Storage[next].FirstIndex - 1;
            // AllocateSlots returns the storage index of firstRow; Cells.Items, CellSlots.Items
            // and ChainLinks() are read after it and LinkFormula, and indexes from there walk the
            // new cells in row order.
            int index = AllocateSlots<Worksheet.ArrayGuard, Block>(ref Cells, firstRow, endRow - firstRow + 1, CellKind.Formula, true, true);
            int link = LinkFormula(firstRow, formula);
            Worksheet.ArrayGuard[] guards = Cells.Items;
            double[] slots = CellSlots.Items;
            ChainLink[] links = ChainLinks();
            do
            {
                guards[index].InitializeEmpty(Context, link, ref slots[index]);
                // End is set to each row in turn, so after the loop it is the stretch's last row.
                // A link whose GetSource is null is passed to QueueNewFormulaLink; the test runs
                // on each row.
                links[link].End = firstRow;
                if (links[link].GetSource() == null)
                    Calculator().QueueNewFormulaLink(link);
                index++;
                firstRow++;
            } while (firstRow <= endRow);
        }
    }

    /// <summary>
    /// Walks segments from the one holding firstRow, letting each add its values in the row range
    /// to sum and count; it stops when a segment's Sum returns false or no segment is left.
    /// </summary>
    internal void Aggregate(int firstRow, int lastRow, ref double sum, ref int count)
    {
        int segment = FindSegmentIndex(firstRow);
        do
        {
            if (!Segments.Storage[segment].Sum(this, firstRow, lastRow, ref sum, ref count))
                break;
            segment = Segments.NextPhysical(segment);
        } while (segment < Segments.Storage.Length);
    }

    /// <summary>
    /// Same walk as Aggregate, handing each segment's numbers to visitor through Accumulate until
    /// one returns false.
    /// </summary>
    internal void Visit(int firstRow, int lastRow, INumberSink visitor)
    {
        int segment = FindSegmentIndex(firstRow);
        do
        {
            if (!Segments.Storage[segment].Accumulate(this, firstRow, lastRow, visitor))
                break;
            segment = Segments.NextPhysical(segment);
        } while (segment < Segments.Storage.Length);
    }

    /// <summary>
    /// Same walk again, for the non-numeric values, through each segment's Visit.
    /// </summary>
    internal void Visit(int firstRow, int lastRow, INonNumericValueVisitor sink)
    {
        int segment = FindSegmentIndex(firstRow);
        do
        {
            if (!Segments.Storage[segment].Visit(this, firstRow, lastRow, sink))
                break;
            segment = Segments.NextPhysical(segment);
        } while (segment < Segments.Storage.Length);
    }

    /// <summary>
    /// Puts ctx.ParseCursor at ctx.StartRow. If that row holds cells, the count runs to the end of
    /// its segment or ctx.EndRow, whichever is first; otherwise the scan moves on to the next
    /// segment. Example: StartRow 5 in a segment ending at 20 with EndRow 12 gives 12 - 5 + 1 = 8.
    /// </summary>
    internal int FirstRun(ref CalcEngine.CalcContext ctx)
    {
        ctx.ParseCursor.Row = ctx.StartRow;
        if (Locate(ref ctx.ParseCursor) != CellKind.Empty)
            return Math.Min(Segments.Storage[ctx.ParseCursor.SegmentIndex].GetLastIndex(), ctx.EndRow) - ctx.ParseCursor.Row + 1;
        return NextRun(ref ctx);
    }

    /// <summary>
    /// Like FirstRun, but only a formula segment counts; from any other start the search goes to
    /// NextFormulaRun.
    /// </summary>
    internal int FirstFormulaRun(ref CalcEngine.CalcContext ctx)
    {
        ctx.ParseCursor.Row = ctx.StartRow;
        if (Locate(ref ctx.ParseCursor) == CellKind.Formula)
            return Math.Min(Segments.Storage[ctx.ParseCursor.SegmentIndex].GetLastIndex(), ctx.EndRow) - ctx.ParseCursor.Row + 1;
        return NextFormulaRun(ref ctx);
    }

    /// <summary>
    /// Moves through following segments until one of kind Formula is found, then lets its BeginScan
    /// set the cursor and return the count. The search gives up, returning 0, when segments run out
    /// or a passed segment already reaches ctx.EndRow.
    /// </summary>
    internal int NextFormulaRun(ref CalcEngine.CalcContext ctx)
    {
        Segment[] segments = Segments.Storage;
        int segment = ctx.ParseCursor.SegmentIndex;
        do
        {
            segment = Segments.NextPhysical(segment);
            if (segment >= segments.Length)
                break;
            if (segments[segment].Kind == CellKind.Formula)
            {
                ctx.ParseCursor.SegmentIndex = segment;
                return segments[segment].BeginScan(ref ctx);
            }
        } while (segments[segment].GetLastIndex() < ctx.EndRow);
        return 0;
    }

    /// <summary>
    /// Steps to the next physical segment of any kind and lets BeginScan position ctx.ParseCursor
    /// and return the count; 0 means there is no further segment.
    /// </summary>
    internal int NextRun(ref CalcEngine.CalcContext ctx)
    {
        int segment = Segments.NextPhysical(ctx.ParseCursor.SegmentIndex);
        if (segment < Segments.Storage.Length)
        {
            ctx.ParseCursor.SegmentIndex = segment;
            return Segments.Storage[segment].BeginScan(ref ctx);
        }
        return 0;
    }

    /// <summary>
    /// Same as the context FirstRun, with the cursor built at firstRow and its segment, and lastRow
    /// as the bound.
    /// </summary>
    internal int FirstRun(out CellCursor cursor, int firstRow, int lastRow)
    {
        cursor = new CellCursor(firstRow, FindSegmentIndex(firstRow));
        if (Locate(ref cursor) != CellKind.Empty)
            return Math.Min(Segments.Storage[cursor.SegmentIndex].GetLastIndex(), lastRow) - firstRow + 1;
        return NextRun(ref cursor, lastRow);
    }

    internal int NextRun(ref CellCursor cursor, int lastRow)
    {
        int segment = Segments.NextPhysical(cursor.SegmentIndex);
        if (segment < Segments.Storage.Length)
        {
            cursor.SegmentIndex = segment;
            return Segments.Storage[segment].BeginScan(ref cursor, lastRow);
        }
        return 0;
    }

    /// <summary>
    /// Like NextRun, but steps over runs of kind Empty, as NextFormulaRun steps over all but
    /// formula runs.
    /// </summary>
    internal int NextValueRun(ref CellCursor cursor, int lastRow)
    {
        // The loop stops with 0 when segments run out or a skipped Empty segment already reaches
        // lastRow.
        Segment[] segments = Segments.Storage;
        int segment = cursor.SegmentIndex;
        do
        {
            segment = Segments.NextPhysical(segment);
            if (segment >= segments.Length)
                break;
            if (segments[segment].Kind != CellKind.Empty)
            {
                cursor.SegmentIndex = segment;
                return segments[segment].BeginScan(ref cursor, lastRow);
            }
        } while (segments[segment].GetLastIndex() < lastRow);
        return 0;
    }

    /// <summary>
    /// Unlike FirstRun, a start row outside any segment is returned as a gap: the count runs to the
    /// row before the next segment, or to 1048575 when none follows, clipped to ctx.EndRow.
    /// Example: StartRow 4, next segment at 10, EndRow 20 gives min(20, 9) - 4 + 1 = 6.
    /// </summary>
    internal int FirstSpan(ref CalcEngine.CalcContext ctx)
    {
        ctx.ParseCursor.Row = ctx.StartRow;
        if (Locate(ref ctx.ParseCursor) != CellKind.Empty)
            return Math.Min(Segments.Storage[ctx.ParseCursor.SegmentIndex].GetLastIndex(), ctx.EndRow) - ctx.ParseCursor.Row + 1;
        int next = Segments.NextPhysical(ctx.ParseCursor.SegmentIndex);
        int gapEnd = next < Segments.Storage.Length ? Segments.Storage[next].FirstIndex - 1 : 1048575;
        return Math.Min(ctx.EndRow, gapEnd) - ctx.ParseCursor.Row + 1;
    }

    /// <summary>
    /// Segment.Advance handles the move into the next gap or segment and returns its length. With
    /// no segment left, the rest of the range up to ctx.EndRow is reported as one Empty span.
    /// </summary>
    internal int NextSpan(ref CalcEngine.CalcContext ctx)
    {
        int segment = Segments.NextPhysical(ctx.ParseCursor.SegmentIndex);
        if (segment < Segments.Storage.Length)
            return Segments.Storage[segment].Advance(ref ctx, segment);
        ctx.ParseCursor.Kind = CellKind.Empty;
        return ctx.EndRow - ctx.ParseCursor.Row + 1;
    }

    /// <summary>
    /// Cursor version of FirstSpan, bounded by lastRow instead of ctx.EndRow.
    /// </summary>
    internal int FirstSpan(out CellCursor cursor, int firstRow, int lastRow)
    {
        cursor = new CellCursor(firstRow, FindSegmentIndex(firstRow));
        if (Locate(ref cursor) != CellKind.Empty)
            return Math.Min(Segments.Storage[cursor.SegmentIndex].GetLastIndex(), lastRow) - firstRow + 1;
        int next = Segments.NextPhysical(cursor.SegmentIndex);
        int gapEnd = next < Segments.Storage.Length ? Segments.Storage[next].FirstIndex - 1 : 1048575;
        return Math.Min(lastRow, gapEnd) - firstRow + 1;
    }

    internal int NextSpan(ref CellCursor cursor, int lastRow)
    {
        int segment = Segments.NextPhysical(cursor.SegmentIndex);
        if (segment < Segments.Storage.Length)
            return Segments.Storage[segment].Advance(ref cursor, lastRow, segment);
        cursor.Kind = CellKind.Empty;
        return lastRow - cursor.Row + 1;
    }

    /// <summary>
    /// Adds the values in the context's row range to ctx.Results. Unlike CollectValues, the settled
    /// part of a formula run is measured by CountReady from ctx.ParseCursor, the rest go through 삾,
    /// and coded cells can set the last error through ApplyCoded.
    /// </summary>
    internal void CollectResults(ref CalcEngine.CalcContext ctx)
    {
        for (int count = FirstRun(ref ctx); count != 0; count = NextRun(ref ctx))
        {
            int settled;
            CellKind kind = ctx.ParseCursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    ctx.Results.Add(DoubleValues.Items, ctx.ParseCursor.Column, count);
                    break;
                case CellKind.Formula:
                    settled = CountReady(ref ctx, count);
                    if (settled != 0)
                        ctx.Results.Add(CellSlots.Items, ctx.ParseCursor.Column, settled);
                    for (int i = settled; i < count; i++)
                        Cells.Items[ctx.ParseCursor.Column + i].삾(ref ctx, ref CellSlots.Items[ctx.ParseCursor.Column + i]);
                    break;
                case CellKind.LogicalOrError:
                    for (int i = 0; i < count; i++)
                        ApplyCoded(ref ctx, IntValues.Items[ctx.ParseCursor.Column + i]);
                    break;
            }
            ctx.ParseCursor.Row += count;
            if (ctx.ParseCursor.Row > ctx.EndRow)
                break;
        }
    }

    /// <summary>
    /// Boolean codes are passed over; any other code is turned into an error by ToValueError and
    /// set as the context's last error.
    /// </summary>
    private static void ApplyCoded(ref CalcEngine.CalcContext ctx, int value)
    {
        if (!IsBooleanCode(value))
            ctx.SetLastError(ToValueError(value));
    }

    /// <summary>
    /// Marks, in the block set chosen by range.Index, each row of the range that fails
    /// range.RuleState, using its offset from ctx.StartRow. Spans are used so empty rows are tested
    /// too.
    /// </summary>
    internal void Filter(ref CalcEngine.CalcContext ctx, ref CalcEngine.RangeCursor range)
    {
        // Select and the closing Flush bracket every Mark and MarkRange made below, both with
        // range.Index.
        range.Blocks.Select(range.Index);
        CellCursor cursor;
        // Starts true so the first empty span is seen; it turns false once empty rows are known to
        // satisfy the rule.
        bool includeGaps = true;
        {
            int count = FirstSpan(out cursor, ctx.StartRow, ctx.EndRow);
            int nextCount;
            for (; count != 0; count = nextCount)
            {
                int settled;
                CellKind kind = cursor.Kind;
                switch (kind)
                {
                    case CellKind.Number:
                        int i = 0;
                        while (i < count)
                        {
                            // NextBlock takes the run's offset and may move i forward; rows it
                            // steps over are not tested here, and rows from i up to the returned
                            // end are.
                            for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref i, count); i < end; i++)
                            {
                                if (!range.RuleState.MatchNumber(ref ctx, DoubleValues.Items[cursor.Column + i]))
                                    range.Blocks.Mark(cursor.Row + i - ctx.StartRow);
                            }
                        }
                        break;
                    case CellKind.Formula:
                        {
                            // CountReady reads ctx.ParseCursor, so it is set to this run first.
                            ctx.ParseCursor = cursor;
                            settled = CountReady(ref ctx, count);
                            for (int j = 0; j < settled; j++)
                            {
                                for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref j, settled); j < end; j++)
                                {
                                    if (!range.RuleState.MatchNumber(ref ctx, CellSlots.Items[cursor.Column + j]))
                                        range.Blocks.Mark(cursor.Row + j - ctx.StartRow);
                                }
                            }
                            // Rows after the settled prefix are tested cell by cell through
                            // MatchesRule with true as its last argument.
                            int k = settled;
                            while (k < count)
                            {
                                for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref k, count); k < end; k++)
                                {
                                    if (!Cells.Items[cursor.Column + k].MatchesRule(ref ctx, ref range.RuleState, ref CellSlots.Items[cursor.Column + k], true))
                                        range.Blocks.Mark(cursor.Row + k - ctx.StartRow);
                                }
                            }
                            break;
                        }
                    case CellKind.Text:
                        {
                            int j = 0;
                            while (j < count)
                            {
                                for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref j, count); j < end; j++)
                                {
                                    // Text cells resolve their shared-string id to a bucket and
                                    // record, as in FindMatch, and the record's Accept decides the
                                    // rule.
                                    int id = IntValues.Items[cursor.Column + j];
                                    SharedStringTable.StringBucket bucket = StringTable()[id];
                                    if (!bucket.Records[SharedStringTable.GetLocalIndex(id)].Accept(bucket, ref ctx, ref range.RuleState))
                                        range.Blocks.Mark(cursor.Row + j - ctx.StartRow);
                                }
                            }
                            break;
                        }
                    case CellKind.LogicalOrError:
                        {
                            int j = 0;
                            while (j < count)
                            {
                                for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref j, count); j < end; j++)
                                {
                                    if (!MatchesRule(ref ctx, ref range.RuleState, IntValues.Items[cursor.Column + j]))
                                        range.Blocks.Mark(cursor.Row + j - ctx.StartRow);
                                }
                            }
                            break;
                        }
                    // An empty span that fails the rule is marked as a whole with MarkRange. If
                    // empty rows pass, there is nothing to mark, so later steps use NextRun and
                    // gaps between segments are no longer visited.
                    case CellKind.Empty:
                        if (!range.RuleState.MatchEmpty(ref ctx))
                            range.Blocks.MarkRange(cursor.Row - ctx.StartRow, count);
                        else
                            includeGaps = false;
                        break;
                }
                cursor.Row += count;
                if (cursor.Row > ctx.EndRow)
                    break;
                // The choice is made after each run, so a switch to NextRun applies from the next
                // step on.
                nextCount = includeGaps ? NextSpan(ref cursor, ctx.EndRow) : NextRun(ref cursor, ctx.EndRow);
            }
        }
        range.Blocks.Flush(range.Index);
    }

    /// <summary>
    /// Adds the values of rows selected in range.Blocks to ctx.Results and grows range.Total by the
    /// rows added in bulk. Seek narrows the bounds as offsets from ctx.StartRow; an empty result
    /// returns at once, otherwise they are turned back into rows.
    /// </summary>
    internal void Gather(ref CalcEngine.CalcContext ctx, ref CalcEngine.RangeCursor range)
    {
        CellCursor cursor;
        int first = 0;
        // last starts as the offset of ctx.EndRow, so first and last are offsets until Seek has
        // narrowed them. Example: StartRow 100 and EndRow 120 start the search over offsets 0 to
        // 20.
        int last = ctx.EndRow - ctx.StartRow;
        range.Blocks.Seek(range.Index, ref first, ref last);
        if (first > last)
            return;
        first += ctx.StartRow;
        last += ctx.StartRow;
        int count = FirstRun(out cursor, first, last);
        while (count != 0)
        {
            CellKind kind = cursor.Kind;
            switch (kind)
            {
                case CellKind.Number:
                    int i = 0;
                    while (i < count)
                    {
                        // Rows from i up to end are included; when the stretch is empty the loop
                        // goes round for the next one.
                        int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref i, count);
                        if (i < end)
                        {
                            range.Total += end - i;
                            ctx.Results.Add(DoubleValues.Items, cursor.Column + i, end - i);
                            // Each included stretch of numbers is added in one bulk call, and
                            // range.Total grows by its length.
                            i = end;
                        }
                    }
                    break;
                case CellKind.Formula:
                    {
                        int j = 0;
                        while (j < count)
                        {
                            int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref j, count);
                            if (j < end)
                            {
                                ctx.ParseCursor = cursor;
                                ctx.ParseCursor.Advance(j);
                                // CountReady is measured from the start of the included stretch,
                                // so the parse cursor is first moved forward to j.
                                int settled = CountReady(ref ctx, end - j);
                                if (settled != 0)
                                {
                                    range.Total += settled;
                                    ctx.Results.Add(CellSlots.Items, ctx.ParseCursor.Column, settled);
                                    j += settled;
                                }
                                // Included rows past the settled prefix are passed one by one to 뽔
                                // with the range.
                                for (; j < end; j++)
                                    Cells.Items[cursor.Column + j].뽔(ref ctx, ref range, ref CellSlots.Items[cursor.Column + j]);
                            }
                        }
                        break;
                    }
                case CellKind.LogicalOrError:
                    {
                        int j = 0;
                        while (j < count)
                        {
                            // The first code that is not a boolean sets the last error and ends
                            // this run: j is set to count so the while loop exits too.
                            for (int end = range.Blocks.NextBlock(cursor.Row - ctx.StartRow, ref j, count); j < end; j++)
                            {
                                int value = IntValues.Items[cursor.Column + j];
                                if (!IsBooleanCode(value))
                                {
                                    ctx.SetLastError(ToValueError(value));
                                    j = count;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                // Empty rows add nothing.
                case CellKind.Empty:
                    break;
            }
            cursor.Row += count;
            // Bounded by last, the narrowed end row, not ctx.EndRow.
            if (cursor.Row > last)
                break;
            count = NextRun(ref cursor, last);
        }
    }

    /// <summary>
    /// Applies slot.Rule to the single cell at ctx.ParseCursor. When CollectAndCount is set and
    /// Target is not null, a match is counted with CountMatch; otherwise a match is offered to
    /// VisitMatch, and for numbers, formulas and coded cells a true result also delivers the value.
    /// Offset 0 is passed since only one cell is involved.
    /// </summary>
    internal void EvaluateCell(ref CalcEngine.CalcContext ctx, ref CalcEngine.FrameSlot slot)
    {
        CellKind kind = Locate(ref ctx.ParseCursor);
        switch (kind)
        {
            // Kinds with no case of their own return with nothing done.
            default:
                return;
            case CellKind.Number:
                if (slot.CollectAndCount && slot.Target != null)
                {
                    if (slot.Rule.MatchNumber(ref ctx, DoubleValues.Items[ctx.ParseCursor.Column]))
                    {
                        slot.CountMatch(ref ctx, 0);
                        return;
                    }
                }
                else if (slot.Rule.MatchNumber(ref ctx, DoubleValues.Items[ctx.ParseCursor.Column]) && slot.VisitMatch(ref ctx, 0))
                {
                    ctx.Results.Add(DoubleValues.Items[ctx.ParseCursor.Column]);
                    return;
                }
                break;
            case CellKind.Formula:
                // The cell is refreshed before matching unless the context skips evaluation.
                ref Worksheet.ArrayGuard guard = ref Cells.Items[ctx.ParseCursor.Column];
                if (!ctx.SkipEvaluation())
                    guard.RefreshValue(ref ctx);
                if (slot.CollectAndCount && slot.Target != null)
                {
                    if (guard.MatchesRule(ref ctx, ref slot.Rule, ref CellSlots.Items[ctx.ParseCursor.Column], true))
                    {
                        slot.CountMatch(ref ctx, 0);
                        return;
                    }
                }
                else if (guard.MatchesRule(ref ctx, ref slot.Rule, ref CellSlots.Items[ctx.ParseCursor.Column], !slot.CollectAndCount) && slot.VisitMatch(ref ctx, 0))
                {
                    guard.삾(ref ctx, ref CellSlots.Items[ctx.ParseCursor.Column]);
                    return;
                }
                break;
            case CellKind.Text:
                // Text is only tested when neither CollectValues nor CollectAndCount is set, or
                // when Target is not null; otherwise text cells are passed over.
                if (!slot.CollectValues && !slot.CollectAndCount || slot.Target != null)
                {
                    int id = IntValues.Items[ctx.ParseCursor.Column];
                    SharedStringTable.StringBucket bucket = StringTable()[id];
                    if (bucket.Records[SharedStringTable.GetLocalIndex(id)].Accept(bucket, ref ctx, ref slot.Rule))
                    {
                        if (slot.CollectAndCount)
                        {
                            slot.CountMatch(ref ctx, 0);
                            return;
                        }
                        slot.VisitMatch(ref ctx, 0);
                        return;
                    }
                }
                break;
            case CellKind.LogicalOrError:
                // Without CollectAndCount a matching code is offered to VisitMatch and, on true,
                // applied, so an error code becomes the last error.
                if (!slot.CollectAndCount)
                {
                    int value = IntValues.Items[ctx.ParseCursor.Column];
                    if (MatchesRule(ref ctx, ref slot.Rule, value) && slot.VisitMatch(ref ctx, 0))
                    {
                        ApplyCoded(ref ctx, value);
                        return;
                    }
                }
                else
                {
                    int value = IntValues.Items[ctx.ParseCursor.Column];
                    if (MatchesRule(ref ctx, ref slot.Rule, value))
                    {
                        // When counting, boolean codes are counted only if Source is not null.
                        // Error codes are counted if Target is not null; otherwise they go to
                        // VisitMatch and, on true, are applied as the last error.
                        if (IsBooleanCode(value))
                        {
                            if (slot.Source != null)
                            {
                                slot.CountMatch(ref ctx, 0);
                                return;
                            }
                        }
                        else
                        {
                            if (slot.Target != null)
                            {
                                slot.CountMatch(ref ctx, 0);
                                return;
                            }
                            if (slot.VisitMatch(ref ctx, 0))
                            {
                                ApplyCoded(ref ctx, value);
                                return;
                            }
                        }
                    }
                }
                break;
            case CellKind.Empty:
                // An empty cell is handled only when the rule's IsEligible is set; it is then
                // counted or offered to VisitMatch.
                if (slot.Rule.IsEligible)
                {
                    if (slot.CollectAndCount)
                    {
                        slot.CountMatch(ref ctx, 0);
                        return;
                    }
                    slot.VisitMatch(ref ctx, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Applies slot.Rule to every row from ctx.StartRow to ctx.EndRow with the same per-kind
    /// choices as EvaluateCell, but passes each row's offset from ctx.StartRow and handles number
    /// runs and settled formula prefixes in bulk through MatchNumbers. Example: with StartRow 100,
    /// row 103 is reported as offset 3.
    /// </summary>
    internal void EvaluateRange(ref CalcEngine.CalcContext ctx, ref CalcEngine.FrameSlot slot)
    {
        CellCursor cursor;
        bool includeGaps = true;
        {
            int count = FirstSpan(out cursor, ctx.StartRow, ctx.EndRow);
            int nextCount;
            for (; count != 0; count = nextCount)
            {
                switch (cursor.Kind)
                {
                    case CellKind.Number:
                        slot.Rule.MatchNumbers(ref ctx, DoubleValues.Items, cursor.Column, count, ref slot, cursor.Row - ctx.StartRow);
                        break;
                    case CellKind.Formula:
                        int settled;
                        // When the context is already settled, the settled prefix is only
                        // measured. Otherwise ResolveRows is called, which works from
                        // ctx.ParseCursor, so the cursor is set to this run first.
                        if (ctx.SkipEvaluation())
                        {
                            settled = CountReadyRows(Cells.Items, ChainLinks(), cursor.Row, cursor.Column, count);
                        }
                        else
                        {
                            ctx.ParseCursor = cursor;
                            settled = ResolveRows(ref ctx, count);
                        }
                        // The settled prefix is matched in one MatchNumbers call from the run's
                        // first row; the loops below start at settled so those rows are not tested
                        // again.
                        if (settled != 0)
                            slot.Rule.MatchNumbers(ref ctx, CellSlots.Items, cursor.Column, settled, ref slot, cursor.Row - ctx.StartRow);
                        // Rows past the prefix use the same two modes as EvaluateCell: counting
                        // when CollectAndCount and Target are both set, else VisitMatch followed
                        // by 삾 on true.
                        if (slot.CollectAndCount && slot.Target != null)
                        {
                            for (int i = settled; i < count; i++)
                            {
                                if (Cells.Items[cursor.Column + i].MatchesRule(ref ctx, ref slot.Rule, ref CellSlots.Items[cursor.Column + i], true))
                                    slot.CountMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                            }
                        }
                        else
                        {
                            for (int i = settled; i < count; i++)
                            {
                                if (Cells.Items[cursor.Column + i].MatchesRule(ref ctx, ref slot.Rule, ref CellSlots.Items[cursor.Column + i], !slot.CollectAndCount) && slot.VisitMatch(ref ctx, cursor.Row + i - ctx.StartRow))
                                    Cells.Items[cursor.Column + i].삾(ref ctx, ref CellSlots.Items[cursor.Column + i]);
                            }
                        }
                        break;
                    case CellKind.Text:
                        // Same text test as EvaluateCell; the counting or visiting mode is chosen
                        // once per run rather than per cell.
                        if (!slot.CollectValues && !slot.CollectAndCount || slot.Target != null)
                        {
                            if (slot.CollectAndCount)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    int id = IntValues.Items[cursor.Column + i];
                                    SharedStringTable.StringBucket bucket = StringTable()[id];
                                    if (bucket.Records[SharedStringTable.GetLocalIndex(id)].Accept(bucket, ref ctx, ref slot.Rule))
                                        slot.CountMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    int id = IntValues.Items[cursor.Column + i];
                                    SharedStringTable.StringBucket bucket = StringTable()[id];
                                    if (bucket.Records[SharedStringTable.GetLocalIndex(id)].Accept(bucket, ref ctx, ref slot.Rule))
                                        slot.VisitMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                                }
                            }
                        }
                        break;
                    case CellKind.LogicalOrError:
                        // Coded cells follow the rules in EvaluateCell, with each row's offset in
                        // place of 0.
                        if (!slot.CollectAndCount)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                int value = IntValues.Items[cursor.Column + i];
                                if (MatchesRule(ref ctx, ref slot.Rule, value) && slot.VisitMatch(ref ctx, cursor.Row + i - ctx.StartRow))
                                    ApplyCoded(ref ctx, value);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                int value = IntValues.Items[cursor.Column + i];
                                if (MatchesRule(ref ctx, ref slot.Rule, value))
                                {
                                    if (IsBooleanCode(value))
                                    {
                                        if (slot.Source != null)
                                            slot.CountMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                                    }
                                    else if (slot.Target != null)
                                    {
                                        slot.CountMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                                    }
                                    else if (slot.VisitMatch(ref ctx, cursor.Row + i - ctx.StartRow))
                                    {
                                        ApplyCoded(ref ctx, value);
                                    }
                                }
                            }
                        }
                        break;
                    // Eligible empty spans are counted row by row, or offered whole to VisitBlock.
                    // When not eligible, includeGaps turns false and later gaps between segments
                    // are skipped.
                    case CellKind.Empty:
                        if (slot.Rule.IsEligible)
                        {
                            if (slot.CollectAndCount)
                            {
                                for (int i = 0; i < count; i++)
                                    slot.CountMatch(ref ctx, cursor.Row + i - ctx.StartRow);
                            }
                            else
                            {
                                slot.VisitBlock(ref ctx, cursor.Row - ctx.StartRow, count);
                            }
                        }
                        else
                        {
                            includeGaps = false;
                        }
                        break;
                }
                cursor.Row += count;
                if (cursor.Row > ctx.EndRow)
                    break;
                nextCount = includeGaps ? NextSpan(ref cursor, ctx.EndRow) : NextRun(ref cursor, ctx.EndRow);
            }
        }
    }
}
