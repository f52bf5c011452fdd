/// <summary>
/// The range enumerators.
/// </summary>
internal partial class Worksheet
{
    internal partial class CellRange
    {
        /// <summary>
        /// Enumerates a range one item at a time across all of its areas. Depending on the range
        /// mode, each item is a whole row, a whole column, or a single cell.
        /// </summary>
        internal sealed class RangeEnumerator : System.Collections.IEnumerator
        {
            private int column;
            private CellRange current;
            private int areaIndex;
            private CellRange range;
            private GridRect area;
            private int row;
            private bool hasCurrent;

            /// <summary>
            /// The item is built lazily and cached until the next MoveNext. Reading it before the
            /// first MoveNext, or after the end, throws.
            /// </summary>
            public object Current
            {
                get
                {
                    if (hasCurrent)
                    {
                        if (current != null)
                            return current;
                        switch (range.Kind)
                        {
                            case RangeKind.Rows:
                                return current = new CellRange(range.worksheet, new GridRect(row, area.MinColumn, row, area.MaxColumn), RangeKind.Rows);
                            case RangeKind.Columns:
                                return current = new CellRange(range.worksheet, new GridRect(area.MinRow, column, area.MaxRow, column), RangeKind.Columns);
                        }
                        return current = new CellRange(range.worksheet, row, column);
                    }
                    throw new System.InvalidOperationException();
                }
            }

            /// <summary>
            /// Starting with areaIndex at -1 lets the first call fall through to the area switch,
            /// which loads area 0 at its top-left corner.
            /// </summary>
            public bool MoveNext()
            {
                current = null;
                switch (range.Kind)
                {
                    case RangeKind.Rows:
                        if (row >= area.MaxRow)
                            break;
                        row++;
                        return hasCurrent = true;
                    case RangeKind.Columns:
                        if (column >= area.MaxColumn)
                            break;
                        column++;
                        return hasCurrent = true;
                    default:
                        // In cell mode the walk goes left to right, then down to the next row.
                        if (column < area.MaxColumn)
                        {
                            column++;
                            return hasCurrent = true;
                        }
                        if (row < area.MaxRow)
                        {
                            column = area.MinColumn;
                            row++;
                            return hasCurrent = true;
                        }
                        break;
                }
                if (areaIndex + 1 < range.GetAreaCount())
                {
                    areaIndex++;
                    area = range.GetAreaRect(areaIndex);
                    row = area.MinRow;
                    column = area.MinColumn;
                    return hasCurrent = true;
                }
                return hasCurrent = false;
            }

            /// <summary>
            /// Reset needs an area to have been loaded already.
            /// </summary>
            public void Reset()
            {
                hasCurrent = false;
                areaIndex = -1;
                row = area.MaxRow;
                column = area.MaxColumn;
            }

            internal RangeEnumerator(CellRange owner)
            {
                range = owner;
                areaIndex = -1;
            }
        }

        /// <summary>
        /// Yields the areas of a range. When splitting is on, each area is cut into row segments
        /// that the worksheet reports, and these are walked forwards or backwards with optional
        /// wrap-around.
        /// </summary>
        internal struct AreaEnumerator
        {
            private bool splitAreas;
            private bool afterOutside;
            private bool wrapped;
            private int areaIndex;
            private GridRect area;
            private int segmentStart;
            private int segmentEnd;
            private CellRange range;
            internal bool WrapAround;
            private bool fromEnd;
            private bool started;

            internal int GetAreaIndex() => areaIndex;

            internal void StartFromEnd()
            {
                fromEnd = true;
                areaIndex = range.GetAreaCount();
            }

            internal AreaEnumerator(CellRange owner)
                : this(owner, false)
            {
            }

            internal AreaEnumerator(CellRange owner, bool wholeAreas)
            {
                range = owner;
                // Splitting follows a worksheet flag and can be turned off by asking for whole
                // areas.
                splitAreas = owner.worksheet.autoFilterApplied && !wholeAreas;
                areaIndex = -1;
                area = default(GridRect);
                segmentStart = segmentEnd = 0;
                WrapAround = afterOutside = fromEnd = started = wrapped = false;
            }

            private void Restart()
            {
                areaIndex = fromEnd ? range.GetAreaCount() : -1;
                area = default(GridRect);
                segmentStart = segmentEnd = 0;
            }

            private bool NextSegment(int from, int limit, ref int start, ref int end)
            {
                return range.worksheet.NextVisibleRowBlock(from, limit, ref start, ref end);
            }

            internal bool NextArea(out GridRect result)
            {
                do
                {
                    if (!splitAreas || segmentEnd >= area.MaxRow)
                    {
                        if (areaIndex + 1 < range.GetAreaCount())
                        {
                            areaIndex++;
                            area = range.GetAreaRect(areaIndex);
                            if (!splitAreas)
                            {
                                result = area;
                                return started = true;
                            }
                            // Placing the segment end one row above the area lets the first search
                            // start at the area's first row.
                            segmentEnd = segmentStart = area.MinRow - 1;
                        }
                        else
                        {
                            // A range that yields no segment at all still returns its primary area
                            // once, so callers always get at least one result.
                            if (!started)
                            {
                                area = range.area;
                                areaIndex = 0;
                                segmentStart = area.MinRow;
                                segmentEnd = area.MaxRow;
                                started = true;
                                result = area;
                                return true;
                            }
                            result = default(GridRect);
                            return false;
                        }
                    }
                } while (!NextSegment(segmentEnd + 1, area.MaxRow, ref segmentStart, ref segmentEnd));
                result = new GridRect(segmentStart, area.MinColumn, segmentEnd, area.MaxColumn);
                return started = true;
            }

            private void CheckAfterContained()
            {
                if (afterOutside)
                    throw new System.ArgumentException("Find: 'after' is not contained by the range being searched.");
            }

            /// <summary>
            /// Search helper for a forward find. When after is given, the search starts at its cell
            /// and only considers areas that contain it. atStart becomes false once the match is
            /// not at the area's first row.
            /// </summary>
            internal bool NextForward(ref GridRect found, SpreadsheetGear.IRange after, ref int row, ref int column, ref bool atStart, SpreadsheetGear.SearchOrder order)
            {
                atStart = true;
                if (after != null)
                {
                    row = after.Row;
                    column = after.Column;
                }
                while (true)
                {
                    if (!splitAreas || segmentEnd >= area.MaxRow)
                    {
                        if (areaIndex + 1 < range.GetAreaCount())
                        {
                            areaIndex++;
                            area = range.GetAreaRect(areaIndex);
                            if (after == null)
                            {
                                row = area.MinRow;
                                column = area.MinColumn;
                            }
                            else if (!area.Contains(row, column))
                            {
                                // Areas that do not contain after are skipped. If the search ends
                                // without finding any, CheckAfterContained throws.
                                afterOutside = true;
                                continue;
                            }
                            if (!splitAreas)
                            {
                                found = area;
                                return started = true;
                            }
                            segmentEnd = segmentStart = area.MinRow - 1;
                        }
                        else
                        {
                            if (!started)
                                CheckAfterContained();
                            // For wrap-around, the enumerator restarts once with wrapping turned
                            // off, so the recursive call cannot loop forever. The flag is then set
                            // back for later calls.
                            if (WrapAround)
                            {
                                Restart();
                                WrapAround = false;
                                wrapped = true;
                                bool result = NextForward(ref found, after, ref row, ref column, ref atStart, order);
                                WrapAround = true;
                                return result;
                            }
                            return false;
                        }
                    }
                    int previousEnd;
                    bool advanced;
                    do
                    {
                        previousEnd = segmentEnd;
                        advanced = NextSegment(previousEnd + 1, area.MaxRow, ref segmentStart, ref segmentEnd);
                        if (!advanced)
                            break;
                        found = new GridRect(segmentStart, area.MinColumn, segmentEnd, area.MaxColumn);
                        if (after == null)
                        {
                            row = segmentStart;
                            column = found.MinColumn;
                            if (segmentStart != area.MinRow)
                                atStart = false;
                            return started = true;
                        }
                        if (found.Contains(row, column))
                            return started = true;
                    } while (!wrapped && (previousEnd >= row || segmentStart <= row));
                    if (!advanced)
                        continue;
                    break;
                }
                row = segmentStart;
                column = found.MinColumn;
                atStart = false;
                return started = true;
            }

            /// <summary>
            /// Mirror of 쀉(ref found, ...) that walks areas and segments from the end towards the start. The
            /// result reports the last row and last column of the segment.
            /// </summary>
            internal bool NextBackward(ref GridRect found, SpreadsheetGear.IRange after, ref int row, ref int column, ref bool atStart, SpreadsheetGear.SearchOrder order)
            {
                atStart = false;
                if (after != null)
                {
                    row = after.Row;
                    column = after.Column;
                    atStart = true;
                }
                while (true)
                {
                    if (!splitAreas || segmentStart <= area.MinRow)
                    {
                        if (areaIndex != 0)
                        {
                            areaIndex--;
                            area = range.GetAreaRect(areaIndex);
                            if (after == null)
                            {
                                row = area.MaxRow;
                                column = area.MaxColumn;
                            }
                            else if (!area.Contains(row, column))
                            {
                                afterOutside = true;
                                continue;
                            }
                            if (!splitAreas)
                            {
                                found = area;
                                return started = true;
                            }
                            // Placing the segment start one row below the area lets the first
                            // backward search start at the area's last row.
                            segmentEnd = segmentStart = area.MaxRow + 1;
                        }
                        else
                        {
                            if (!started)
                                CheckAfterContained();
                            if (WrapAround)
                            {
                                Restart();
                                WrapAround = false;
                                wrapped = true;
                                bool result = NextBackward(ref found, after, ref row, ref column, ref atStart, order);
                                WrapAround = true;
                                return result;
                            }
                            return false;
                        }
                    }
                    int previousStart;
                    bool advanced;
                    do
                    {
                        previousStart = segmentStart;
                        advanced = PreviousSegment(previousStart - 1, area.MinRow, ref segmentStart, ref segmentEnd);
                        if (!advanced)
                            break;
                        found = new GridRect(segmentStart, area.MinColumn, segmentEnd, area.MaxColumn);
                        if (after == null)
                        {
                            row = segmentEnd;
                            column = found.MaxColumn;
                            return started = true;
                        }
                        if (found.Contains(row, column))
                            return started = true;
                    } while (!wrapped && (previousStart <= row || segmentEnd >= row));
                    if (!advanced)
                        continue;
                    break;
                }
                row = segmentEnd;
                column = found.MaxColumn;
                atStart = false;
                return started = true;
            }

            private bool PreviousSegment(int from, int limit, ref int start, ref int end)
            {
                return range.worksheet.PreviousVisibleRows(from, limit, ref start, ref end, true);
            }

            /// <summary>
            /// Backward counterpart of 쀉(out result). Call 삾() first so that areaIndex begins
            /// past the last area.
            /// </summary>
            internal bool MovePrevious(out GridRect result)
            {
                do
                {
                    if (!splitAreas || segmentStart <= area.MinRow)
                    {
                        if (areaIndex != 0)
                        {
                            areaIndex--;
                            area = range.GetAreaRect(areaIndex);
                            if (!splitAreas)
                            {
                                result = area;
                                return true;
                            }
                            segmentEnd = segmentStart = area.MaxRow + 1;
                        }
                        else
                        {
                            if (WrapAround)
                            {
                                Restart();
                                WrapAround = false;
                                bool moved = MovePrevious(out result);
                                WrapAround = true;
                                return moved;
                            }
                            result = default(GridRect);
                            return false;
                        }
                    }
                } while (!PreviousSegment(segmentStart - 1, area.MinRow, ref segmentStart, ref segmentEnd));
                result = new GridRect(segmentStart, area.MinColumn, segmentEnd, area.MaxColumn);
                return true;
            }
        }
    }
}
