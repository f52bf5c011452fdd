/*
 * Keeps per-row data as runs: each entry of dfa.bik has a start row (dgp), a row count (dgq), a
 * base index into a storage array (dgr) and a kind (dgs). The kind selects the array: dfb holds
 * doubles for qw.븹, dfc holds formulas with cached doubles in the parallel dfd for qw.비, and dfe
 * holds ints for qw.빏 and qw.빚. Runs are visited in order through dfa.뺜(order) and dfa.뺑(segment);
 * order 0 is a head entry that the loops here skip, and dfa.bik.Length means no further run. The
 * index-locating methods grow, prepend, clear or insert runs. The copy, clear, shift and walk
 * routines build on them, and formula copies also carry the dfd values.
 */
using System;
using System.Diagnostics;

using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class sg_쏏 : sg_셽
{
    /// <summary>
    /// Returns the storage index for one row of the given kind, making room when needed. If a
    /// same-kind run holds the row, its slot is reused; if the row follows right after that run,
    /// the run grows by one. If a run of another kind holds it, the row is cleared and the call
    /// retried. If the next run has this kind and starts at row + 1, it is prepended to; otherwise
    /// a new one-row run is inserted. Example: a run at row 10 with 4 rows and dgr 50 gives 52 for
    /// row 12.
    /// </summary>
    private int 븹<T, TTraits>(ref sg_솞<T, TTraits> storage, int row, sg_쏏.qw kind, bool notify)
        where TTraits : struct, sg_솈
    {
        sg_웆.비(row, sg_웆.븹());
        int segment = 뺜(row);
        var run = (qy)(dfa.bik[segment]);
        // offset can equal or exceed dgq when the row lies past the found run; the branches below
        // rely on that comparison.
        int offset = (row - run.dgp);
        if (run.dgs == kind)
        {
            if (offset < run.dgq)
            {
                if (notify)
                    run.븹(this, row, 1);
                return run.dgr + offset;
            }
            if (offset == run.dgq)
                return dfa.bik[segment].비<T, TTraits>(this, ref storage, run.dgq + 1) + offset;
        }
        else
        {
            if (offset < run.dgq)
            {
                // The clear passes notify, so the retry passes false to avoid reporting the same
                // row twice.
                this.븹(row, 1, notify);
                return this.븹<T, TTraits>(ref storage, row, kind, false);
            }
            int next = dfa.뺑(segment);
            if (next < dfa.bik.Length && row + 1 == dfa.bik[next].dgp && dfa.bik[next].dgs == kind)
                return dfa.bik[next].븹<T, TTraits>(this, ref storage, 1);
        }

        // The new run goes one order after the current run, which keeps runs sorted by start row.
        return this.븹<T, TTraits>(ref storage, dfa.빰(segment) + 1, kind, row, 1);
    }
    /// <summary>
    /// Copies count rows from source while repeating a block of period source entries: each pass
    /// copies min(count, period) items, always from the same sourceIndex. Example: count 5 and
    /// period 2 copy 2, 2, then 1 item. A negative sourceIndex is resolved from sourceRow only
    /// after target room has been made. For formulas, the cached doubles in dfd are copied
    /// alongside.
    /// </summary>
    private void 븹<T, TTraits>(ref sg_솞<T, TTraits> storage, int row, int count, qw kind, bool notify, sg_쏏 source, ref sg_솞<T, TTraits> sourceStorage, int sourceRow, int sourceIndex, int period)
        where TTraits : struct, sg_솈
    {
        int index = this.븹<T, TTraits>(ref storage, row, count, kind, notify, notify);
        if (sourceIndex < 0)
            sourceIndex = source.뻴(sourceRow);
        while (count > 0)
        {
            int chunk = Math.Min(count, period);
            sg_숁<T>.븹(sourceStorage.bhw, sourceIndex, storage.bhw, index, chunk);
            if (typeof(T) == typeof(sg_썀.hb))
                sg_숁<double>.븹(source.dfd.bhw, sourceIndex, this.dfd.bhw, index, chunk);
            index += chunk;
            count -= chunk;
        }
    }
    /// <summary>
    /// Same as the repeating copy but in one block of count items, with dfd values copied too when
    /// T is the formula type.
    /// </summary>
    private void 븹<T, TTraits>(ref sg_솞<T, TTraits> storage, int row, int count, qw kind, bool notify, sg_쏏 source, ref sg_솞<T, TTraits> sourceStorage, int sourceRow, int sourceIndex)
        where TTraits : struct, sg_솈
    {
        int index = this.븹<T, TTraits>(ref storage, row, count, kind, notify, notify);
        if (sourceIndex < 0)
            sourceIndex = source.뻴(sourceRow);
        sg_숁<T>.븹(sourceStorage.bhw, sourceIndex, storage.bhw, index, count);
        if (typeof(T) == typeof(sg_썀.hb))
            sg_숁<double>.븹(source.dfd.bhw, sourceIndex, this.dfd.bhw, index, count);
    }
    /// <summary>
    /// Copies int items in a cycle of period source rows. Each item is first mapped from the
    /// source's table into this owner's table by 뺜().븹, then registered for its target row by
    /// 뺜().비, and only then stored.
    /// </summary>
    private void 븹(ref sg_솞<int, qp> storage, int row, int count, qw kind, bool notify, sg_쏏 source, ref sg_솞<int, qp> sourceStorage, int sourceRow, int sourceIndex, int period, bool flag, sg_썋.쌔 context)
    {
        int index = this.븹<int, qp>(ref storage, row, count, kind, notify, notify);
        if (sourceIndex < 0)
            sourceIndex = source.뻴(sourceRow);
        int cycle = 0;
        int[] targetItems = storage.bhw;
        int[] sourceItems = sourceStorage.bhw;
        int done = 0;

        while (done < count)
        {
            int item = 뺜().븹(뺆(), source.뺆(), sourceItems[sourceIndex + cycle]);
            뺜().비(item, this, row + done);
            targetItems[index + done] = item;
            done++;
            if (++cycle == period)
                cycle = 0;
        }
    }
    /// <summary>
    /// Copies formulas row by row, cycling through period source rows, and gathers consecutive
    /// target rows into groups. Placing a formula with the full 븹 overload returns a group id.
    /// While the following source formulas report the same id from 뻴() as sharedId, up to repeats
    /// more rows join that group through the lighter overload.
    /// </summary>
    private void 븹(int row, int count, bool notify, sg_쏏 source, int sourceRow, int sourceIndex, int period, sg_썋.쌔 context, bool extend)
    {
        int index = this.븹<sg_썀.hb, qp>(ref this.dfc, row, count, qw.비, notify, false);
        if (sourceIndex < 0)
            sourceIndex = source.뻴(sourceRow);
        int cycle = 0;
        sg_썀.hb[] sourceFormulas = source.dfc.bhw;
        double[] sourceValues = source.dfd.bhw;
        sg_썀.hb[] targetFormulas = this.dfc.bhw;
        double[] targetValues = this.dfd.bhw;
        int sharedId = 0;
        int groupId = 0;
        int repeats = 0;
        int done = 0;
        while (true)
        {
            if (repeats != 0 &&
                    (source.dfc[sourceIndex + cycle].뻴() == sharedId))
            {
                sourceFormulas[sourceIndex + cycle].븹(source, sourceRow + cycle, ref sourceValues[sourceIndex + cycle],
                                         this, row + done, ref targetFormulas[index + done], ref targetValues[index + done], groupId);
                repeats--;
                done++;
            }
            else
            {
                // Before a new group starts, the previous group's dga is raised to the last row it
                // received.
                if (groupId != 0 && 뺧()[groupId].dga < row + done - 1)
                    뺧()[groupId].dga = row + done - 1;
                groupId = sourceFormulas[sourceIndex + cycle].븹(source, sourceRow + cycle, ref sourceValues[sourceIndex + cycle],
                                                    this, row + done, context, ref targetFormulas[index + done], index + done, extend);
                if (++done == count)
                    break;
                // The group size is capped by context.뻈 (1048576 without a context) and by the
                // rows left. Example: 뻈 3, count 10, done 1 gives repeats = min(2, 8) = 2.
                repeats = Math.Min((context != null ? context.뻈 : 1048576) - 1, count - done - 1);
                if (repeats > 0)
                    sharedId = source.dfc[sourceIndex + cycle].뻴();
                else
                {
                    repeats = 0;
                    // Resetting groupId keeps the next placement from stretching a finished group.
                    groupId = 0;
                }
            }

            if (++cycle == period)
                cycle = 0;
        }
    }
    /// <summary>
    /// Non-cycling form of the translated int copy: each of count items is mapped, registered, then
    /// stored.
    /// </summary>
    private void 븹(ref sg_솞<int, qp> storage, int row, int count, qw kind, bool notify, sg_쏏 source, ref sg_솞<int, qp> sourceStorage, int sourceRow, int sourceIndex, bool flag, sg_썋.쌔 context)
    {
        int index = this.븹<int, qp>(ref storage, row, count, kind, notify, notify);
        if (sourceIndex < 0)
            sourceIndex = source.뻴(sourceRow);
        int[] sourceItems = sourceStorage.bhw;
        int[] targetItems = storage.bhw;
        for (int done = 0; done < count; done++)
        {
            int item = 뺜().븹(뺆(), source.뺆(), sourceItems[sourceIndex + done]);
            뺜().비(item, this, row + done);
            targetItems[index + done] = item;
        }
    }
    /// <summary>
    /// Returns the index of the first of count consecutive slots for rows row to row + count - 1,
    /// all in one run of kind. With release, rows the reused run already holds are reported through
    /// its 븹 first. Example: offset 2, count 5, dgq 4 give overlap min(7, 4) - 2 = 2 and growth 2 +
    /// 5 - 4 = 3.
    /// </summary>
    private int 븹<T, TTraits>(ref sg_솞<T, TTraits> storage, int row, int count, sg_쏏.qw kind, bool notify, bool release)
        where TTraits : struct, sg_솈
    {
        sg_웆.비(row + count - 1, sg_웆.븹());
        int segment = 뺜(row);
        var run = (qy)(dfa.bik[segment]);
        int offset = (row - run.dgp);
        int next = 0;
        if (run.dgs == kind && offset <= run.dgq)
        {
            if (release)
            {
                int overlap = Math.Min(offset + count, run.dgq) - offset;
                if (0 != overlap)
                    run.븹(this, row, overlap);
            }
            int growth = (offset + count - run.dgq);
            if (growth <= 0)
                return run.dgr + offset;
            // The rows the run will absorb past its end are cleared from other runs before it
            // grows, and segment is then looked up again.
            this.븹(run.븹() + 1, growth, notify);
            segment = 뺜(row);
            return dfa.bik[segment].비<T, TTraits>(this, ref storage, run.dgq + growth) + offset;
        }
        if (offset >= run.dgq)
        {
            int following = dfa.뺑(segment);
            next = following;
            // The next run is reused only if it has this kind, the range reaches its start and the
            // range ends no later than its last row; the range is then prepended by dgp - row
            // rows.
            if (following < dfa.bik.Length && row + count >= dfa.bik[next].dgp && row + count - 1 <= dfa.bik[next].븹() && dfa.bik[next].dgs == kind)
            {
                if (release)
                {
                    int overlap = (row + count - dfa.bik[next].dgp);
                    if (0 != overlap)
                        dfa.bik[next].븹(this, dfa.bik[next].dgp, overlap);
                }
                return dfa.bik[next].븹<T, TTraits>(this, ref storage, (dfa.bik[next].dgp - row));
            }
        }
        // Overlap with the current run of another kind, or reaching into the next run, clears the
        // whole range and retries with notify and release off.
        if (offset < run.dgq || next < dfa.bik.Length && row + count - 1 >= dfa.bik[next].dgp)
        {
            this.븹(row, count, notify);
            return this.븹<T, TTraits>(ref storage, row, count, kind, false, false);
        }
        // Nothing overlaps, so a new run is inserted after the current one.
        return this.븹<T, TTraits>(ref storage, dfa.빰(segment) + 1, kind, row, count);
    }
    /// <summary>
    /// Positions the cursor on row and narrows limit. For a qw.빏 run holding the row, it returns
    /// true with limit = row when the item's slot entry, found through sg_잭.뺲, reports 빻(). It
    /// returns false with limit = row when the row is not the run's last. Otherwise limit is
    /// clamped to just before the next run's start.
    /// </summary>
    internal bool 븹(ref qq position, int row, ref int limit)
    {
        position.dfi = row;
        qw kind = this.비(ref position);
        int runEnd = dfa.bik[position.dfk].븹();
        if (kind == qw.빏 && row <= runEnd)
        {
            var items = this.뺜();
            int item = dfe.bhw[position.dfj];
            if (items[item].빥()[sg_잭.뺲(item)].빻())
            {
                limit = row;
                return true;
            }
            if (row < runEnd)
            {
                limit = row;
                return false;
            }
        }
        int next = dfa.뺑(position.dfk);
        if (next < dfa.bik.Length)
        {
            int nextStart = dfa.bik[next].dgp;
            if (limit >= nextStart)
                limit = nextStart - 1;
        }
        return false;
    }
    internal sg_잗.ug[] 뺆(int row)
    {
        return dfa.bik[뺜(row)].뺑(this, row);
    }

    /// <summary>
    /// Returns one past the last row of the run at dfa.빰(); a run at row 20 with 5 rows gives 25.
    /// </summary>
    [SpecialName]
    internal int 빥()
    {
        return dfa.bik[dfa.빰()].븹() + 1;
    }
    /// <summary>
    /// Returns the last row of the run or gap holding row. Example: with a run over rows 10–12 and
    /// the next run at 20, row 11 gives 12 and row 15 gives 19. It gives 1048575 when no run
    /// follows.
    /// </summary>
    internal int 빻(int row)
    {
        int segment = 뺜(row);
        int runEnd = dfa.bik[segment].븹();
        if (row <= runEnd)
            return runEnd;
        if ((segment = dfa.뺑(segment)) < dfa.bik.Length)
            return dfa.bik[segment].dgp - 1;
        return 1048575;
    }
    /// <summary>
    /// Returns the next row after row that is held by a run, or 1048576 if none. Example: with runs
    /// over 10–12 and from 20, row 11 gives 12 and row 12 gives 20.
    /// </summary>
    internal int 빰(int row)
    {
        row++;
        int segment = 뺜(row);
        if (row <= dfa.bik[segment].븹())
            return row;
        if ((segment = dfa.뺑(segment)) < dfa.bik.Length)
            return dfa.bik[segment].dgp;
        return 1048576;
    }
    /// <summary>
    /// Returns the start row of the run after the cursor's segment, or 1048576 when it is the last.
    /// </summary>
    internal int 븹(ref qq position)
    {
        int next = dfa.뺑(position.dfk);
        if (next >= dfa.bik.Length)
            return 1048576;
        return dfa.bik[next].dgp;
    }
    /// <summary>
    /// Returns the first row of the run or gap holding row. With a run over 10–12, row 11 gives 10
    /// and row 15 gives 13.
    /// </summary>
    internal int 빥(int row)
    {
        int segment = 뺜(row);
        int runEnd = dfa.bik[segment].븹();
        if (row <= runEnd)
            return dfa.bik[segment].dgp;
        return runEnd + 1;
    }
    /// <summary>
    /// Start row of the first run in order, which skips the head at order 0.
    /// </summary>
    internal int 빚()
    {
        return dfa.bik[dfa.뺜(1)].dgp;
    }
    /// <summary>
    /// Positions the walker's cursor; non-formula rows pass at once, and formula rows defer to the
    /// formula's own 뺆 check.
    /// </summary>
    internal bool 비(ref sg_쓌.rs walker)
    {
        return
            ((this.비(ref walker.dnm) != qw.비) ? true : 
                dfc.bhw[walker.dnm.dfj].뺆(ref walker));
    }

    /// <summary>
    /// Walks the rows the walker covers, run step by run step, until dnz. Formula rows are checked
    /// one by one, and each passing formula skips to the end row dfy of its group. On the first
    /// failing formula, its row goes into result.cys and the result is false.
    /// </summary>
    internal bool 븹(ref sg_쓌.rs walker, sg_썋.켑 result)
    {
        for (int step = this.뻿(ref walker); step != 0; step = 뻞(ref walker))
        {
            if (walker.dnm.빚 == qw.비)
            {
                sg_썀.hb[] formulas = dfc.bhw;
                int done = 0;

                while (done < step)
                {
                    if (!formulas[walker.dnm.dfj].뺆(ref walker))
                    {
                        result.cys = walker.dnm.dfi;
                        return false;
                    }
                    // Example: current row 7 and group end 10 advance 4 rows. A group that ended
                    // earlier still advances 1, so the loop always moves forward.
                    int advance = Math.Max(뺧()[formulas[walker.dnm.dfj].뻴()].dfy - walker.dnm.dfi + 1, 1);
                    walker.dnm.비(advance);
                    done += advance;
                }
            }
            else
                walker.dnm.dfi += step;
            if (walker.dnm.dfi > walker.dnz)
                break;
        }
        return true;
    }
    /// <summary>
    /// Copies source rows only into rows of this owner that no run holds: rows covered by an
    /// existing run are skipped, then each gap up to the next run start (or 1048576) is filled
    /// through the periodic copy with the gap length as period.
    /// </summary>
    internal void 븹(sg_쏏 source, int sourceRow, int row, int count, bool notify)
    {
        while (count > 0)
        {
            int segment = 뺜(row);
            int covered = dfa.bik[segment].븹() - row + 1;
            if (covered > 0)
            {
                row += covered;
                sourceRow += covered;
                count -= covered;
            }
            int next = this.dfa.뺑(segment);
            int gap = (next < this.dfa.bik.Length ? this.dfa.bik[next].dgp : 1048576) - row;
            int chunk = (count < gap ? count : gap);
            if (chunk > 0)
            {
                this.븹(source, sourceRow, row, chunk, chunk, true, notify, null, false, false);
                row += chunk;
                sourceRow += chunk;
                count -= chunk;
            }
        }
    }
    /// <summary>
    /// Copies the content of fromRow to toRow. Inside the same run the storage slot is overwritten
    /// directly; otherwise the kind's setter places it. An empty fromRow clears toRow. It returns
    /// true only when a formula was copied, after the formula is rebound to toRow through its 븹.
    /// </summary>
    internal bool 빚(int fromRow, int toRow)
    {
        int segment = 뺜(fromRow);
        qy run = this.dfa.bik[segment];
        if (fromRow <= run.븹())
        {
            if (run.비(toRow))
            {
                int targetIndex = run.dgr + (toRow - run.dgp);
                int sourceIndex = run.dgr + (fromRow - run.dgp);
                switch (run.dgs)
                {
                    case qw.븹:
                        this.dfb.bhw[targetIndex] = this.dfb.bhw[sourceIndex];
                        break;
                    case qw.빏:
                    case qw.빚:
                        this.dfe.bhw[targetIndex] = this.dfe.bhw[sourceIndex];
                        break;
                    default:
                        this.dfd.bhw[targetIndex] = this.dfd.bhw[sourceIndex];
                        this.dfc.bhw[targetIndex] = this.dfc.bhw[sourceIndex];
                        this.dfc.bhw[targetIndex].븹(this, toRow);
                        return true;
                }
                return false;
            }
            switch (run.dgs)
            {
                case qw.븹:
                    this.븹(toRow, this.dfb.bhw[run.dgr + (fromRow - run.dgp)], false);
                    break;
                case qw.빏:
                    this.비(toRow, this.dfe.bhw[run.dgr + (fromRow - run.dgp)], false);
                    break;
                case qw.빚:
                    this.빏(toRow, this.dfe.bhw[run.dgr + (fromRow - run.dgp)], false);
                    break;
                default:
                    int newIndex = this.븹<sg_썀.hb, qp>(ref this.dfc, toRow, qw.비, false);
                    // The source index is read after the target slot is made, because creating
                    // that slot can change where fromRow is stored.
                    int oldIndex = 뻴(fromRow);
                    this.dfd.bhw[newIndex] = this.dfd.bhw[oldIndex];
                    this.dfc.bhw[newIndex] = this.dfc.bhw[oldIndex];
                    this.dfc.bhw[newIndex].븹(this, toRow);
                    return true;
            }
        }
        else
        {
            this.븹(toRow, 1, false);
        }
        return false;
    }

    /// <summary>
    /// Fills count target rows from a source block of period rows starting at sourceStart,
    /// repeating that block over the target. remaining counts the rows left in the current cycle.
    /// Rows the source has no run for are cleared in the target when clearGaps is set. It returns
    /// true if any formula was copied as a formula.
    /// </summary>
    internal bool 븹(sg_쏏 source, int sourceStart, int row, int count, int period, bool translate, bool keepFormulas, sg_썋.쌔 context, bool notify, bool extend, bool clearGaps = true)
    {
        bool copiedFormulas = false;
        int remaining = 0;
        int sourceRow = 0;
        int segment = 0;
        qy run = default(qy);
        bool sameSource = this == source;
        bool refresh = false;
        while (true)
        {
            if (remaining <= 0)
            {
                // A new cycle starts at sourceStart + (period - remaining). Example: period 3 and
                // count 7 give cycles of 3, 3, then 1 row, the last capped by count.
                do
                {
                    remaining += period;
                } while (remaining <= 0);
                sourceRow = sourceStart + (period - remaining);
                if (remaining > count)
                    remaining = count;
                refresh = true;
            }
            if (refresh)
            {
                segment = source.뺜(sourceRow);
                // A lookup that lands on the head entry moves on to the first real run.
                if (segment == source.dfa.뺜(0))
                    segment = source.dfa.뺑(segment);
            }
            int nextStart = 1048576;
            if (segment < source.dfa.bik.Length)
            {
                run = source.dfa.bik[segment];
                if (sourceRow <= run.븹())
                    nextStart = Math.Max(run.dgp, sourceRow);
                else
                {
                    int following = source.dfa.뺑(segment);
                    if (following < source.dfa.bik.Length)
                        nextStart = source.dfa.bik[following].dgp;
                }
            }
            // gap is the number of empty source rows before the next run within this cycle.
            int gap = Math.Min(nextStart - sourceRow, remaining);
            if (gap > 0)
            {
                // An empty source block leaves nothing to copy, so the whole target is cleared at
                // once.
                if (gap == period)
                {
                    if (clearGaps)
                        this.븹(row, count, notify);
                    return false;
                }
                if (clearGaps)
                    this.븹(row, gap, notify);

                count -= gap;
                if (count == 0)
                    break;
                sourceRow += gap;
                row += gap;
                remaining -= gap;
                // Copying within the same owner can change the runs, so the segment is looked up
                // again; otherwise only after passing the run's end.
                refresh = (sameSource || sourceRow > run.븹());
            }
            else
            {
                int runEnd = run.븹();
                if (runEnd >= sourceRow + remaining)
                    runEnd = sourceRow + remaining - 1;
                int sourceIndex = run.dgr + (sourceRow - run.dgp);
                int length = (runEnd - sourceRow + 1);
                // A run covering the whole period copies all remaining count rows in one call,
                // which repeats the block.
                if (length == period)
                    length = count;
                if (sameSource)
                {
                    // With the same owner, the source index is resolved after target room exists.
                    // When target and source ranges overlap, length is limited by sg_뻈.빥 of the
                    // row distance.
                    sourceIndex = -1;
                    if ((sourceRow + remaining - 1) >= row)
                    {
                        int aligned = sg_뻈.빥(row - sourceRow);
                        if (aligned < length)
                        {
                            if (!(run.dgs == qw.비) | keepFormulas)
                            {
                                if (aligned == 0)
                                {
                                    // When aligned is 0, the local run kind becomes qw.빥, so no
                                    // case below matches and these rows are only counted past.
                                    run.dgs = qw.빥;
                                    if (length > remaining)
                                        length = remaining;
                                }
                                else
                                    length = aligned;
                            }
                            else
                                if (row > sourceRow)
                                length = aligned;
                        }
                    }
                }
                switch (run.dgs)
                {
                    case qw.븹:
                        if (length >= period)
                            this.븹<double, qp>(ref this.dfb, row, length, qw.븹, notify, source, ref source.dfb, sourceRow, sourceIndex, period);
                        else
                            this.븹<double, qp>(ref this.dfb, row, length, qw.븹, notify, source, ref source.dfb, sourceRow, sourceIndex);
                        break;
                    case qw.비:
                        if (keepFormulas)
                        {
                            if (length >= period)
                            {
                                if (translate)
                                    this.븹(row, length, notify, source, sourceRow, sourceIndex, period, context, extend);
                                else
                                    this.븹<sg_썀.hb, qp>(ref dfc, row, length, qw.비, notify, source, ref source.dfc, sourceRow, sourceIndex, period);
                            }
                            else
                            {
                                if (translate)
                                    this.븹(row, length, notify, source, sourceRow, sourceIndex, length, context, extend);
                                else
                                    this.븹<sg_썀.hb, qp>(ref this.dfc, row, length, qw.비, notify, source, ref source.dfc, sourceRow, sourceIndex);
                            }
                            copiedFormulas = true;
                        }
                        else
                        {
                            // Without keepFormulas, each source formula writes into the target row
                            // through its 븹, with its position wrapping at the end of the period
                            // block.
                            int done = 0;
                            int position = sourceRow;
                            while (done < length)
                            {
                                if (position == sourceStart + period)
                                    position = sourceStart;
                                sourceIndex = source.뻴(position);
                                source.dfc.bhw[sourceIndex].븹(source, ref source.dfd.bhw[sourceIndex], this, row + done, notify);
                                done++; position++;
                            }
                        }
                        break;
                    case qw.빏:
                        if (length >= period)
                        {
                            if (translate)
                                this.븹(ref dfe, row, length, qw.빏, notify, source, ref source.dfe, sourceRow, sourceIndex, period, keepFormulas, context);
                            else
                                this.븹<int, qp>(ref this.dfe, row, length, qw.빏, notify, source, ref source.dfe, sourceRow, sourceIndex, period);
                        }
                        else
                        {
                            if (translate)
                                this.븹(ref this.dfe, row, length, qw.빏, notify, source, ref source.dfe, sourceRow, sourceIndex, keepFormulas, context);
                            else
                                this.븹<int, qp>(ref this.dfe, row, length, qw.빏, notify, source, ref source.dfe, sourceRow, sourceIndex);
                        }
                        break;
                    case qw.빚:
                        if (length >= period)
                            this.븹<int, qp>(ref this.dfe, row, length, qw.빚, notify, source, ref source.dfe, sourceRow, sourceIndex, period);
                        else
                            this.븹<int, qp>(ref this.dfe, row, length, qw.빚, notify, source, ref source.dfe, sourceRow, sourceIndex);
                        break;
                }
                count -= length;
                if (count == 0)
                    break;
                sourceRow += length;
                remaining -= length;
                row += length;
                // The next run is taken in order unless the same owner forces a fresh lookup.
                refresh = sameSource;
                if (!refresh)
                    segment = source.dfa.뺑(segment);
            }
        }
        return copiedFormulas;
    }
    /// <summary>
    /// Calls 빏 on every run in order, skipping the head.
    /// </summary>
    internal void 빏()
    {
        int total = 뺽();
        for (int order = 1; order < total; order++)
            dfa.bik[this.dfa.뺜(order)].빏(this);
    }
    /// <summary>
    /// Clears count rows from row onward, run by run, until a run's 븹 returns false or the runs
    /// end; that call can update segment.
    /// </summary>
    internal void 븹(int row, int count, bool notify)
    {
        int segment = 뺜(row);
        do
        {
            if ((segment >= dfa.bik.Length) || !this.dfa.bik[segment].븹(this, row, count, ref segment, notify))
                break;
        } while ((segment = this.dfa.뺑(segment)) < dfa.bik.Length);
    }
    /// <summary>
    /// Visits formula rows between firstRow and lastRow. Each formula's 븹 returns the row to
    /// continue from, which lets it skip the rows it covered itself.
    /// </summary>
    internal void 빏(int firstRow, int lastRow)
    {
        int position = firstRow;
        int segment = 뺜(position);
        while (segment < dfa.bik.Length)
        {
            int runStart = this.dfa.bik[segment].dgp;
            int runEnd = dfa.bik[segment].븹();
            qw kind = this.dfa.bik[segment].dgs;
            if (position < runStart)
                position = runStart;
            if (position > lastRow)
                break;
            if (position <= runEnd && kind == qw.비)
            {
                int index = this.dfa.bik[segment].dgr + (position - runStart);
                position = this.dfc.bhw[index].븹(this, firstRow, lastRow, this.dfc.bhw, index);
                if (position <= runEnd)
                    continue;
            }
            segment = this.dfa.뺑(segment);
        }
    }
    internal void 븹(ref sg_쓌.rs walker)
    {
        int total = 뺽();
        for (int order = 1; order < total; order++)
            this.dfa.bik[this.dfa.뺜(order)].븹(ref walker, this);
    }
    /// <summary>
    /// Gathers the runs whose kind uses storage's array into buffer, in run order. storage.븹
    /// rewrites each run's dgr and dgq by ref and advances position and total. Runs with no rows,
    /// and runs using another array, are skipped by comparing the arrays by reference.
    /// </summary>
    private void 븹<T, TTraits>(ref sg_솞<T, TTraits> storage, T[] buffer, int position, int size, ref int total, int first, int last)
        where TTraits : struct, sg_솈
    {
        int segmentCount = 뺽();
        qy[] runs = this.dfa.bik;
        // Formula gathering also needs a parallel buffer for the cached dfd values, written back
        // through dfd.븹 at the end.
        double[] values = typeof(T) == typeof(sg_썀.hb) ? new double[buffer.Length] : null;
        int valuePosition = position;
        int valueOffset = 0;
        int valueCount = 0;
        int valueTotal = total;
        for (int order = 1; order < segmentCount; order++)
        {
            int segment = this.dfa.뺜(order);
            if (runs[segment].dgq == 0)
                continue;
            switch (runs[segment].dgs)
            {
                case qw.븹:
                    if ((object)storage.bhw != (object)this.dfb.bhw)
                        continue;
                    break;
                case qw.비:
                    if (values == null)
                        continue;
                    // The dfd gather works on copies of dgr and dgq, so only the storage call
                    // below, passed true, rewrites the run.
                    valueOffset = runs[segment].dgr;
                    valueCount = runs[segment].dgq;
                    valuePosition = this.dfd.븹(ref valueOffset, ref valueCount, values, valuePosition, size, ref valueTotal, first, last, false);
                    break;
                case qw.빏:
                case qw.빚:
                    if ((object)storage.bhw != (object)this.dfe.bhw)
                        continue;
                    break;
                default:
                    continue;
            }
            position = storage.븹(ref runs[segment].dgr, ref runs[segment].dgq, buffer, position, size, ref total, first, last, true);
        }
        if (typeof(T) == typeof(sg_썀.hb))
            this.dfd.븹<T, TTraits>(values, ref storage, total);
    }

    /// <summary>
    /// Cell codes are one byte: 0 is false, 255 is true, and any other value is cast to ValueError.
    /// This returns true for any nonzero code.
    /// </summary>
    internal static bool 빚(int code)
    {
        return
            ((code == 0) ? false : true);
    }
    internal static ValueError 빏(int code)
    {
        return (ValueError)code;
    }
    /// <summary>
    /// Sets the formula's result from a code, with the same meaning of 0, 255 and other values as
    /// the helpers below.
    /// </summary>
    private static void 븹(sg_졇 cell, ref sg_썀.hb formula, ref double value, int code)
    {
        switch (code)
        {
            case 0:
                {
                    formula.븹(cell, ref value, false);
                    break;
                }
            case 255:
                {
                    formula.븹(cell, ref value, true);
                    break;
                }
            default:
                {
                    formula.븹(cell, ref value, (ValueError)(code));
                    break;
                }
        }
    }
    private static string 븹(int code, sg_웜 formatter)
    {
        return
            (비(code) ?
                formatter.븹(빚(code)) :
                formatter.븹(빏(code)));
    }
    /// <summary>
    /// True only for the two boolean codes, 0 and 255.
    /// </summary>
    internal static bool 비(int code)
    {
        return (((code == 255) ? true : false) | ((code == 0) ? true : false));
    }
    internal static byte 븹(bool value)
    {
        return (byte)((value) ? 255 : 0);
    }
    internal static byte 븹(ValueError error)
    {
        return (byte)error;
    }
    internal void 비()
    {
        int total = 뺽();
        for (int order = 1; order < total; order++)
            this.dfa.bik[this.dfa.뺜(order)].븹(this);
    }
    private void 븹(int segment)
    {
        this.dfa.빏(segment);
    }
    /// <summary>
    /// Passes the range row, row + count to each run from row's run onward; each call can update
    /// segment before the next one is taken.
    /// </summary>
    internal void 비(int row, int count)
    {
        int segment = 뺜(row);
        do
        {
            this.dfa.bik[segment].븹(this, row, count, ref segment);
        } while ((segment = this.dfa.뺑(segment)) < this.dfa.bik.Length);
    }
    /// <summary>
    /// Resets the runs first, then each storage array through its 븹 with this owner.
    /// </summary>
    internal void 븹()
    {
        this.dfa.빏();
        this.dfb.븹((sg_셽)this);
        this.dfc.븹((sg_셽)this);
        this.dfe.븹((sg_셽)this);
    }
    /// <summary>
    /// Shifts runs at or after row by delta. A run that straddles row is split: the part from row
    /// becomes a new run inserted right after it, and only that part is shifted. Example: a run
    /// over rows 10–15 split at 13 gives a tail at 13 with dgr + 3 and 3 rows, leaving 3 rows in
    /// the head.
    /// </summary>
    internal void 븹(int row, int delta)
    {
        int segment = 뺜(row);
        if (segment == dfa.뺜(0))
            segment = dfa.뺑(segment);
        while (true)
        {
            if (segment == dfa.bik.Length)
                break;
            var run = dfa.bik[segment];
            int runStart = run.dgp;
            if (row <= runStart)
                this.dfa.bik[segment].뺜(this, delta);
            else
            {
                int runCount = run.dgq;
                int runEnd = runStart + runCount - 1;
                if (row <= runEnd)
                {
                    int offset = (row - runStart);
                    var tail = new qy(run.dgs, (row));
                    tail.dgr = (run.dgr + offset);
                    tail.dgq = (runEnd - row + 1);
                    run.dgq -= tail.dgq;
                    if (run.dgs == sg_쏏.qw.비)
                    {
                        // If the formula group at the split starts before the tail, the group is
                        // adjusted by one of two calls, chosen by whether the tail is no longer
                        // than the head.
                        int groupId = dfc.bhw[tail.dgr].뻴();
                        if (뺧()[groupId].dfz < tail.dgp)
                        {
                            if (tail.dgq <= run.dgq)
                                뺧()[groupId].비(groupId, tail.dgp, tail.dgp - 1, segment);
                            else
                                뺧()[groupId].븹(groupId, (tail.dgp - 1), tail.dgp, segment);
                        }
                    }
                    int order = this.dfa.빰(segment);
                    this.븹(order + 1, tail);
                    // After the insert, the head's segment is looked up again by its order, and
                    // the head is then shortened in the array itself, since run is only a copy.
                    segment = this.dfa.뺜(order);
                    int next = this.dfa.뺑(segment);
                    this.dfa.bik[segment].dgq -= tail.dgq;
                    this.dfa.bik[next].뺜(this, delta);
                    segment = next;
                }
            }
            segment = dfa.뺑(segment);
        }
    }

    /// <summary>
    /// Interface entry point that forwards to the private gather routine.
    /// </summary>
    void sg_셽.빏<T, TTraits>(ref sg_솞<T, TTraits> storage, T[] buffer, int position, int size, ref int total, int first, int last)
    {
        this.븹<T, TTraits>(ref storage, buffer, position, size, ref total, first, last);
    }
    /// <summary>
    /// Positions the cursor on row and lets that run answer for the line style.
    /// </summary>
    internal bool 븹(int row, ref qq position, ref qx lineStyle)
    {
        position.dfi = row;
        this.비(ref position);
        return this.dfa.bik[position.dfk].븹(this, row, ref lineStyle);
    }
    /// <summary>
    /// Traits for the storage arrays here; both values come from sg_웆.
    /// </summary>
    internal struct qp : sg_솈
    {
        [SpecialName]
        public int 뻿()
        {
            return sg_웆.븹();
        }
        [SpecialName]
        public int 뼊()
        {
            return sg_웆.dwc;
        }
    }
    /// <summary>
    /// Cursor over the runs: dfi is the row, dfj its storage index, dfk its run and 빚 its kind.
    /// Owner calls through 비 fill in dfj, dfk and 빚 from dfi.
    /// </summary>
    internal struct qq
    {
        internal int dfi;
        internal int dfj;
        internal int dfk;
        internal sg_쏏.qw 빚;
        internal qq(sg_쏏 owner, int row)
        {
            this.dfi = row;
            this.dfk = 0;
            this.dfj = 0;
            this.빚 = sg_쏏.qw.빥;
            owner.비(ref this);
        }
        internal qq(int row, int segment)
        {
            this.dfi = row;
            this.dfk = segment;
            this.dfj = 0;
            this.빚 = sg_쏏.qw.빥;
        }
        internal void 븹(ref qq other)
        {
            this.dfi = other.dfi;
            this.dfk = other.dfk;
            this.dfj = other.dfj;
            this.빚 = other.빚;
        }
        internal sg_쏏 빏(sg_쏏 owner, int row)
        {
            this.dfi = row;
            return owner;
        }
        /// <summary>
        /// Moves row and index together, so it stays valid only while both stay in the same run.
        /// </summary>
        internal void 비(int count)
        {
            this.dfj += count;
            this.dfi += count;
        }
        internal void 븹(int count)
        {
            this.dfj -= count;
            this.dfi -= count;
        }
        internal void 비()
        {
            this.dfj++;
            this.dfi++;
        }
        internal sg_쏏 비(sg_쏏 owner, int row)
        {
            this.dfi = row;
            owner.비(ref this);
            return owner;
        }
        internal void 븹(sg_쏏 owner, ref int segment, int row)
        {
            this.dfi = row;
            this.dfk = segment;
            owner.비(ref this);
            segment = this.dfk;
        }
        internal sg_쏏 븹(sg_쏏 owner, ref qq hint, int row)
        {
            this.dfi = row;
            this.dfk = hint.dfk;
            owner.비(ref this);
            return owner;
        }
        internal sg_쏏 븹(sg_쏚 lines, int row, int line)
        {
            return this.빏(lines[line], row);
        }
        internal sg_쏏 븹(sg_쏏 owner, int row)
        {
            return this.빏(owner, row);
        }
        /// <summary>
        /// True when dfk is a valid segment whose run holds dfi and maps it to dfj.
        /// </summary>
        internal bool 빏(sg_쏏 owner)
        {
            var runs = owner.dfa.bik;
            int segment = this.dfk;
            return owner.dfa.뺆(segment) && runs[segment].비(this.dfi) && runs[segment].븹(this.dfi) == this.dfj;
        }
        [Conditional("DEBUG")]
        internal void 비(sg_쏏 owner)
        {
        }
        [SpecialName]
        internal bool 븹()
        {
            return this.빚 == qw.비;
        }
        /// <summary>
        /// Passes the formula at dfj the owner's 빻() value and the row.
        /// </summary>
        internal void 븹(sg_쏏 owner)
        {
            owner.dfc.bhw[dfj].븹(owner.빻(), dfi);
        }
    }
    /// <summary>
    /// Refers to one entry of an sg_잭 table by index. 빰() maps the index through sg_잭.뺲 to a slot
    /// in that entry's 빥() array, which the other members use.
    /// </summary>
    internal struct qr
    {
        private sg_잭 dfl;
        private int dfm;
        public override string ToString()
        {
            var entry = 뺆();
            return entry.빥()[빰()].븹(entry);
        }
        internal qr(sg_잭 table)
        {
            this.dfl = table;
            this.dfm = 0;
        }
        internal bool 븹(ref sg_잗 target)
        {
            var entry = 뺆();
            return entry.빥()[빰()].븹(entry, 빥(), ref target);
        }
        internal qr(sg_잭 table, int index)
        {
            this.dfl = table;
            this.dfm = index;
        }
        internal void 븹(ref qr other)
        {
            this.dfl = other.dfl;
            this.dfm = other.dfm;
        }
        internal void 븹(sg_잭 table, int index)
        {
            this.dfl = table;
            this.dfm = index;
        }
        internal void 븹(int index)
        {
            this.dfm = index;
        }
        [SpecialName]
        internal sg_잭 뺑()
        {
            return this.dfl;
        }
        [SpecialName]
        internal sg_잭.uk 뺆()
        {
            return this.dfl[this.dfm];
        }
        [SpecialName]
        internal sg_썀.ha[] 빻()
        {
            return this.dfl[this.dfm].빥();
        }
        [SpecialName]
        internal int 빰()
        {
            return sg_잭.뺲(this.dfm);
        }
        [SpecialName]
        internal int 빥()
        {
            return this.dfm;
        }
        [SpecialName]
        internal sg_잗.ug[] 빚()
        {
            return this.뺆().빥()[빰()].븹(this.dfl, 빥());
        }
        [SpecialName]
        internal int 빏()
        {
            var entry = 뺆();
            return entry.빥()[빰()].빏(entry);
        }
        /// <summary>
        /// Valid when a table is set and the mapped slot lies inside the entry's array.
        /// </summary>
        [SpecialName]
        internal bool 비()
        {
            return (this.dfl != null && 빰() < 빻().Length);
        }
        [Conditional("DEBUG")]
        internal void 븹()
        {
        }
    }
    internal partial struct qs
    {
        /// <summary>
        /// Owner, two ints and one shared static instance; their use is defined elsewhere in the
        /// partial type.
        /// </summary>
        private sg_쏏 dfn;
        private int dfo;
        private int dfp;
        private static qs dfq;
    }
}
