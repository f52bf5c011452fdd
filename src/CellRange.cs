/// <summary>
/// Represents a rectangle of cells through two corner values, Start and End, which are read and
/// written through the FirstRow, LastRow, FirstColumn and LastColumn properties, so its tests and
/// edits reduce to comparisons on those four indices. The Contains, Intersects and IsWithin members
/// only test, while Intersect, Union, Include, Grow, Clamp, Exclude and Normalize reshape the range
/// in place; because this is a struct, they change only the variable they are called on.
/// AdjustForInsert and AdjustForDelete move the range when cells shift inside a rectangular region.
/// One overload of each rewrites the range and reports whether any of it survives; the other splits
/// it into pieces handed to a collector. Grow, the Expand methods and AdjustForInsert cap rows at
/// 1048575 and columns at 16383.
/// </summary>
internal struct CellRange {
    // Fields
    internal sg_읕 Start;
    internal sg_읕 End;

    // Methods
    internal static CellRange FromCorners(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        // When first is above last on an axis, that pair goes by reference to sg_욻.븹 before the
        // range is built; the four-index constructor then marks IsArea only if the corners differ.
        if (firstRow > lastRow) {
            sg_욻.븹(ref firstRow, ref lastRow);
        }
        if (firstColumn > lastColumn) {
            sg_욻.븹(ref firstColumn, ref lastColumn);
        }
        return new CellRange(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal CellRange(int row, int column) {
        Start = End = new sg_읕(row, column);
    }

    internal CellRange(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        Start = new sg_읕(firstRow, firstColumn);
        End = new sg_읕(lastRow, lastColumn);
        // The flag is only ever set here, never cleared, so a range whose corners coincide keeps
        // its corners exactly as constructed.
        if (lastRow != firstRow || lastColumn != firstColumn) {
            IsArea = true;
        }
    }

    /// <summary>
    /// Goes through the same calls as the FirstColumn and LastColumn setters, so the range spans
    /// columns 0 to 16383 with its rows unchanged, and IsEntireRows then holds.
    /// </summary>
    internal void ExpandToEntireRows() {
        Start.비(0);
        End.비(16383);
    }

    /// <summary>
    /// Row counterpart: the calls used by the FirstRow and LastRow setters give rows 0 to 1048575,
    /// which makes IsEntireColumns true.
    /// </summary>
    internal void ExpandToEntireColumns() {
        Start.븹(0);
        End.븹(1048575);
    }

    internal void SetColumns(int firstColumn, int lastColumn) {
        Start.비(firstColumn);
        End.비(lastColumn);
    }

    internal void SetRows(int firstRow, int lastRow) {
        Start.븹(firstRow);
        End.븹(lastRow);
    }

    internal int FirstColumn {
        get {
            return Start.뺆();
        }
        set {
            Start.비(value);
        }
    }

    internal int LastColumn {
        get {
            return End.뺆();
        }
        set {
            End.비(value);
        }
    }

    /// <summary>
    /// Inclusive count: columns 2 to 5 give 5 - 2 + 1 = 4. An inverted range gives zero or less.
    /// </summary>
    internal int ColumnCount {
        get {
            return End.뺆() - Start.뺆() + 1;
        }
    }

    /// <summary>
    /// Widened to long before multiplying, because rows 0-1048575 by columns 0-16383 is 1048576 ×
    /// 16384 = 17179869184 cells, which is beyond int.
    /// </summary>
    internal long CellCount {
        get {
            return (long)RowCount * ColumnCount;
        }
    }

    /// <summary>
    /// True when the corners differ or when Start.빰() reports true, so IsArea can be true for a
    /// single cell. The setter passes the value to both corners.
    /// </summary>
    internal bool IsArea {
        get {
            return FirstRow != LastRow || FirstColumn != LastColumn || Start.빰();
        }
        set {
            End.빏(value);
            Start.빏(value);
        }
    }

    internal bool IsSingleCell {
        get {
            return Start.빏() == End.빏() & Start.뺆() == End.뺆();
        }
    }

    /// <summary>
    /// Depends only on the rows, which must run from 0 through 1048575; the columns may be
    /// anything.
    /// </summary>
    internal bool IsEntireColumns {
        get {
            return End.빏() == 1048575 && Start.빏() == 0;
        }
    }

    internal bool IsEntireRows {
        get {
            return End.뺆() == 16383 && Start.뺆() == 0;
        }
    }

    internal int FirstRow {
        get {
            return Start.빏();
        }
        set {
            Start.븹(value);
        }
    }

    internal int LastRow {
        get {
            return End.빏();
        }
        set {
            End.븹(value);
        }
    }

    internal int RowCount {
        get {
            return End.빏() - Start.빏() + 1;
        }
    }

    /// <summary>
    /// A whole-column range keeps its rows and a whole-row range keeps its columns, so a full-span
    /// axis stays full. Other offsets go to both corners with no clamping.
    /// </summary>
    internal void Offset(int rowOffset, int columnOffset) {
        if (IsEntireColumns) {
            rowOffset = 0;
        }
        if (IsEntireRows) {
            columnOffset = 0;
        }
        Start.비(rowOffset, columnOffset);
        End.비(rowOffset, columnOffset);
    }

    internal int CompareTo(CellRange other) {
        return CompareTo(ref other);
    }

    /// <summary>
    /// Orders by FirstRow, then LastRow, then FirstColumn. LastColumn is never compared, so ranges
    /// that differ only there give 0. Rows 2-4 against rows 2-6 gives 4 - 6 = -2.
    /// </summary>
    internal int CompareTo(ref CellRange other) {
        int result = FirstRow - other.FirstRow;
        if (result == 0) {
            result = LastRow - other.LastRow;
            if (result == 0) {
                result = FirstColumn - other.FirstColumn;
            }
        }
        return result;
    }

    /// <summary>
    /// Only clears the flag, and only when the corners coincide; it never sets it.
    /// </summary>
    internal void UpdateAreaFlag() {
        if (FirstRow == LastRow && FirstColumn == LastColumn) {
            IsArea = false;
        }
    }

    /// <summary>
    /// Pulls a position into the range on each axis separately: for rows 2-5 and columns 1-3, (9,
    /// 0) becomes (5, 1).
    /// </summary>
    internal void Clamp(ref int row, ref int column) {
        if (row < FirstRow) {
            row = FirstRow;
        } else if (row > LastRow) {
            row = LastRow;
        }
        if (column < FirstColumn) {
            column = FirstColumn;
            return;
        }
        if (column > LastColumn) {
            column = LastColumn;
        }
    }

    /// <summary>
    /// Reverse of the four-index Contains: true when this range lies inside the given bounds.
    /// </summary>
    internal bool IsWithin(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        return FirstRow >= firstRow && LastRow <= lastRow && FirstColumn >= firstColumn && LastColumn <= lastColumn;
    }

    /// <summary>
    /// Each difference is non-negative exactly when the cell is inside on that side. OR-ing them
    /// keeps the sign bit if any is negative, so one test covers all four sides. For rows 2-5 and
    /// row 6, 5 - 6 = -1, so the result is false.
    /// </summary>
    internal bool Contains(int row, int column) {
        return (row - FirstRow | LastRow - row | column - FirstColumn | LastColumn - column) >= 0;
    }

    internal bool Contains(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        return firstRow >= FirstRow && lastRow <= LastRow && firstColumn >= FirstColumn && lastColumn <= LastColumn;
    }

    internal bool Contains(CellRange other) {
        return other.FirstRow >= FirstRow && other.LastRow <= LastRow && other.FirstColumn >= FirstColumn && other.LastColumn <= LastColumn;
    }

    internal bool ContainsColumn(int column) {
        return FirstColumn <= column && column <= LastColumn;
    }

    internal bool ContainsColumns(int firstColumn, int lastColumn) {
        return FirstColumn <= firstColumn && lastColumn <= LastColumn;
    }

    internal bool ContainsRow(int row) {
        return FirstRow <= row && row <= LastRow;
    }

    internal bool ContainsRows(int firstRow, int lastRow) {
        return FirstRow <= firstRow && lastRow <= LastRow;
    }

    /// <summary>
    /// Trims a band only when it spans the range on one axis and covers one end on the other. A
    /// band strictly inside, or one without full span, leaves the range as it was and still returns
    /// true. False means the band covers the whole range. Rows 0-9, columns 0-9 minus rows 0-20,
    /// columns 0-3 leaves columns 4-9.
    /// </summary>
    internal bool Exclude(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        if (firstRow <= FirstRow && lastRow >= LastRow) {
            if (firstColumn <= FirstColumn && FirstColumn <= lastColumn) {
                if (LastColumn <= lastColumn) {
                    return false;
                }
                FirstColumn = lastColumn + 1;
            } else if (firstColumn <= LastColumn && LastColumn <= lastColumn) {
                LastColumn = firstColumn - 1;
            }
        } else if (firstColumn <= FirstColumn && lastColumn >= LastColumn) {
            if (firstRow <= FirstRow && FirstRow <= lastRow) {
                FirstRow = lastRow + 1;
            } else if (firstRow <= LastRow && LastRow <= lastRow) {
                LastRow = firstRow - 1;
            }
        }
        return true;
    }

    /// <summary>
    /// Expects a negative shift, which is added to the affected indices. firstRow - rowShift - 1 is
    /// the last deleted row, so deleting rows 5-7 with rowShift -3 gives 7. A zero rowShift selects
    /// the column case. The range moves only when the region spans it on the other axis; otherwise
    /// Set rewrites the same values. False means all of the range's rows (or columns) were deleted.
    /// </summary>
    internal bool AdjustForDelete(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift) {
        int row1 = FirstRow;
        int column1 = FirstColumn;
        int row2 = LastRow;
        int column2 = LastColumn;
        if (rowShift != 0) {
            int lastDeletedRow = firstRow - rowShift - 1;
            if (firstColumn <= column1 && lastColumn >= column2) {
                if (row1 >= firstRow) {
                    if (row2 <= lastDeletedRow) {
                        return false;
                    }
                    // Rows 6-12 with rows 5-7 deleted: row1 becomes 3 and is raised to 5, and row2
                    // becomes 9, giving rows 5-9.
                    row1 += rowShift;
                    if (row1 < firstRow) {
                        // A first row that was inside the removed band is pinned to the band's
                        // first row.
                        row1 = firstRow;
                    }
                }
                if (row2 >= firstRow) {
                    row2 += rowShift;
                    // A last row inside the band lands just above it: rows 3-6 with rows 5-7
                    // deleted give row2 = 3, raised to 4, so rows 3-4 remain.
                    if (row2 < firstRow - 1) {
                        row2 = firstRow - 1;
                    }
                }
            }
        } else {
            int lastDeletedColumn = firstColumn - columnShift - 1;
            if (firstRow <= row1 && lastRow >= row2) {
                if (column1 >= firstColumn) {
                    if (column2 <= lastDeletedColumn) {
                        return false;
                    }
                    column1 += columnShift;
                    if (column1 < firstColumn) {
                        column1 = firstColumn;
                    }
                }
                // The last column moves only when it falls within firstColumn..lastColumn.
                if (column2 >= firstColumn && column2 <= lastColumn) {
                    column2 += columnShift;
                    if (column2 < firstColumn - 1) {
                        column2 = firstColumn - 1;
                    }
                }
            }
        }
        Set(row1, column1, row2, column2);
        return true;
    }

    /// <summary>
    /// Splitting overload that hands rectangles to collector.빚 in column, row, column, row order.
    /// Where the band covers only some of the range's columns (or rows), the parts outside that
    /// span are passed unchanged with the original rows (or columns). The part inside is adjusted
    /// as in the other overload, and a range the band misses is passed whole at the end.
    /// </summary>
    internal void AdjustForDelete(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift, sg_쁵 collector) {
        int row1 = FirstRow;
        int column1 = FirstColumn;
        int row2 = LastRow;
        int column2 = LastColumn;
        if (rowShift != 0) {
            if (lastColumn >= column1 && firstColumn <= column2) {
                int lastDeletedRow = firstRow - rowShift - 1;
                if (row1 >= firstRow) {
                    // A range wholly inside the deleted rows returns here, before any piece
                    // reaches collector.
                    if (row2 <= lastDeletedRow) {
                        return;
                    }
                    row1 += rowShift;
                    if (row1 < firstRow) {
                        row1 = firstRow;
                    }
                }
                if (row2 >= firstRow) {
                    row2 += rowShift;
                    if (row2 < firstRow - 1) {
                        row2 = firstRow - 1;
                    }
                }
                // Range columns 0-9, rows 10-20, with rows 12-14 deleted in columns 3-5 (shift
                // -3): columns 0-2 and 6-9 pass with rows 10-20, then columns 3-5 pass with rows
                // 10-17.
                if (column1 < firstColumn) {
                    collector.빚(column1, FirstRow, firstColumn - 1, LastRow);
                    column1 = firstColumn;
                }
                if (column2 > lastColumn) {
                    collector.빚(lastColumn + 1, FirstRow, column2, LastRow);
                    column2 = lastColumn;
                }
            }
        } else if (lastRow >= row1 && firstRow <= row2) {
            int lastDeletedColumn = firstColumn - columnShift - 1;
            if (column1 >= firstColumn) {
                if (column2 <= lastDeletedColumn) {
                    return;
                }
                column1 += columnShift;
                if (column1 < firstColumn) {
                    column1 = firstColumn;
                }
            }
            if (column2 >= firstColumn && column2 <= lastColumn) {
                column2 += columnShift;
                if (column2 < firstColumn - 1) {
                    column2 = firstColumn - 1;
                }
            }
            // These pieces use the range's original FirstColumn to LastColumn, not the adjusted
            // column1 and column2.
            if (row1 < firstRow) {
                collector.빚(FirstColumn, row1, LastColumn, firstRow - 1);
                row1 = firstRow;
            }
            if (row2 > lastRow) {
                collector.빚(FirstColumn, lastRow + 1, LastColumn, row2);
                row2 = lastRow;
            }
        }
        // Passes the adjusted middle part, or the untouched range when the band misses it on the
        // other axis.
        collector.빚(column1, row1, column2, row2);
    }

    internal bool Matches(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        return FirstRow == firstRow && LastRow == lastRow && FirstColumn == firstColumn && LastColumn == lastColumn;
    }

    internal bool Matches(CellRange other) {
        return Start.븹(ref other.Start) && End.븹(ref other.End);
    }

    internal bool Matches(ref CellRange other) {
        return Start.븹(ref other.Start) && End.븹(ref other.End);
    }

    /// <summary>
    /// Widens by one cell on each side that is not already at an edge: rows 0-4, columns 3-3 become
    /// rows 0-5, columns 2-4.
    /// </summary>
    internal void Grow() {
        if (FirstRow > 0) {
            FirstRow = FirstRow - 1;
        }
        if (LastRow < 1048575) {
            LastRow = LastRow + 1;
        }
        if (FirstColumn > 0) {
            FirstColumn = FirstColumn - 1;
        }
        if (LastColumn < 16383) {
            LastColumn = LastColumn + 1;
        }
    }

    internal int GetRangeHashCode() {
        return Start.뺑() * 31 + End.뺑();
    }

    internal void Set(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        LastRow = lastRow;
        LastColumn = lastColumn;
    }

    /// <summary>
    /// Narrows in place to the overlap and keeps the narrowed values even when there is none: rows
    /// 0-5 against rows 8-10 leave FirstRow 8 and LastRow 5, and IsValid returns false.
    /// </summary>
    internal bool Intersect(CellRange other) {
        if (other.FirstRow > FirstRow) {
            FirstRow = other.FirstRow;
        }
        if (other.LastRow < LastRow) {
            LastRow = other.LastRow;
        }
        if (other.FirstColumn > FirstColumn) {
            FirstColumn = other.FirstColumn;
        }
        if (other.LastColumn < LastColumn) {
            LastColumn = other.LastColumn;
        }
        return IsValid();
    }

    /// <summary>
    /// Row-only form of Intersect; columns are untouched. IntersectColumns below is the column-only
    /// form.
    /// </summary>
    internal bool IntersectRows(int firstRow, int lastRow) {
        if (firstRow > FirstRow) {
            FirstRow = firstRow;
        }
        if (lastRow < LastRow) {
            LastRow = lastRow;
        }
        return IsValid();
    }

    internal bool IntersectColumns(int firstColumn, int lastColumn) {
        if (firstColumn > FirstColumn) {
            FirstColumn = firstColumn;
        }
        if (lastColumn < LastColumn) {
            LastColumn = lastColumn;
        }
        return IsValid();
    }

    /// <summary>
    /// Caps only the far corner. A range starting past row 65535 or column 255 ends up inverted, so
    /// rows 70000-70010 become 70000-65535 and false is returned.
    /// </summary>
    internal bool ClipToLegacyLimits() {
        if (LastRow > 65535) {
            LastRow = 65535;
        }
        if (LastColumn > 255) {
            LastColumn = 255;
        }
        return IsValid();
    }

    internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        return FirstRow <= lastRow && LastRow >= firstRow && FirstColumn <= lastColumn && LastColumn >= firstColumn;
    }

    internal bool IntersectsRows(int firstRow, int lastRow) {
        return FirstRow <= lastRow && LastRow >= firstRow;
    }

    internal bool Intersects(CellRange other) {
        return FirstRow <= other.LastRow && LastRow >= other.FirstRow && FirstColumn <= other.LastColumn && LastColumn >= other.FirstColumn;
    }

    internal bool Intersects(ref CellRange other) {
        return FirstRow <= other.LastRow && LastRow >= other.FirstRow && FirstColumn <= other.LastColumn && LastColumn >= other.FirstColumn;
    }

    internal bool IsValid() {
        return FirstRow <= LastRow && FirstColumn <= LastColumn;
    }

    internal bool FitsLegacyLimits() {
        return LastRow <= 65535 && LastColumn <= 255;
    }

    internal bool StartsWithinLegacyLimits() {
        return FirstRow <= 65535 && FirstColumn <= 255;
    }

    /// <summary>
    /// Swaps first and last on any inverted axis so IsValid holds afterwards. Along with the
    /// indices, a bool read from each corner for that axis is exchanged between Start and End.
    /// </summary>
    internal void Normalize() {
        if (FirstRow > LastRow) {
            int row = FirstRow;
            FirstRow = LastRow;
            LastRow = row;
            bool rowFlag = Start.빚();
            Start.븹(End.빚());
            End.븹(rowFlag);
        }
        if (FirstColumn > LastColumn) {
            int column = FirstColumn;
            FirstColumn = LastColumn;
            LastColumn = column;
            bool columnFlag = Start.빻();
            Start.빚(End.빻());
            End.빚(columnFlag);
        }
    }

    internal static void Order(ref int first, ref int last) {
        if (first > last) {
            sg_욻.븹(ref first, ref last);
        }
    }

    internal static void Order(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn) {
        if (firstRow > lastRow) {
            sg_욻.븹(ref firstRow, ref lastRow);
        }
        if (firstColumn > lastColumn) {
            sg_욻.븹(ref firstColumn, ref lastColumn);
        }
    }

    /// <summary>
    /// Positive-shift counterpart of AdjustForDelete. Each edge inside firstRow..lastRow moves by
    /// rowShift (with rowShift zero, columns move by columnShift), and only when the region spans
    /// the range on the other axis. Rows 3-8 with rows 5-1048575 shifted by 2 become rows 3-10.
    /// Only the last edge is capped, at 1048575 or 16383.
    /// </summary>
    internal bool AdjustForInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift) {
        int row1 = FirstRow;
        int column1 = FirstColumn;
        int row2 = LastRow;
        int column2 = LastColumn;
        if (rowShift != 0) {
            if (firstColumn <= column1 && lastColumn >= column2) {
                if (row1 >= firstRow && row1 <= lastRow) {
                    row1 += rowShift;
                }
                if (row2 >= firstRow && row2 <= lastRow) {
                    row2 += rowShift;
                    if (row2 > 1048575) {
                        row2 = 1048575;
                    }
                }
                // Rows 1048570-1048575 shifted by 10 give row1 1048580 and row2 capped at 1048575,
                // so the range has been pushed out and false is returned.
                if (row1 > row2) {
                    return false;
                }
            }
        } else if (firstRow <= row1 && lastRow >= row2) {
            if (column1 >= firstColumn && column1 <= lastColumn) {
                column1 += columnShift;
            }
            if (column2 >= firstColumn && column2 <= lastColumn) {
                column2 += columnShift;
                if (column2 > 16383) {
                    column2 = 16383;
                }
            }
            if (column1 > column2) {
                return false;
            }
        }
        Set(row1, column1, row2, column2);
        return true;
    }

    /// <summary>
    /// Splitting form: parts outside the region's span go to collector unchanged and the inside
    /// part is shifted. Nothing at all is passed when that part is pushed past the limit.
    /// </summary>
    internal void AdjustForInsert(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift, sg_쁵 collector) {
        int row1 = FirstRow;
        int column1 = FirstColumn;
        int row2 = LastRow;
        int column2 = LastColumn;
        if (rowShift != 0) {
            if (lastColumn >= column1 && firstColumn <= column2) {
                if (row1 >= firstRow && row1 <= lastRow) {
                    row1 += rowShift;
                }
                if (row2 >= firstRow && row2 <= lastRow) {
                    row2 += rowShift;
                    if (row2 > 1048575) {
                        row2 = 1048575;
                    }
                }
                if (row1 > row2) {
                    return;
                }
                if (column1 < firstColumn) {
                    collector.빚(column1, FirstRow, firstColumn - 1, LastRow);
                    column1 = firstColumn;
                }
                if (column2 > lastColumn) {
                    collector.빚(lastColumn + 1, FirstRow, column2, LastRow);
                    column2 = lastColumn;
                }
            }
        } else if (lastRow >= row1 && firstRow <= row2) {
            if (column1 >= firstColumn && column1 <= lastColumn) {
                column1 += columnShift;
            }
            if (column2 >= firstColumn && column2 <= lastColumn) {
                column2 += columnShift;
                if (column2 > 16383) {
                    column2 = 16383;
                }
            }
            if (column1 > column2) {
                return;
            }
            if (row1 < firstRow) {
                collector.빚(FirstColumn, row1, LastColumn, firstRow - 1);
                row1 = firstRow;
            }
            if (row2 > lastRow) {
                collector.빚(FirstColumn, lastRow + 1, LastColumn, row2);
                row2 = lastRow;
            }
        }
        collector.빚(column1, row1, column2, row2);
    }

    internal void ResetCorners() {
        Start.비();
        End.비();
    }

    /// <summary>
    /// Grows to the bounding box of both, gaps included: rows 0-1 and rows 5-6 give rows 0-6.
    /// </summary>
    internal void Union(CellRange other) {
        if (other.FirstRow < FirstRow) {
            FirstRow = other.FirstRow;
        }
        if (other.LastRow > LastRow) {
            LastRow = other.LastRow;
        }
        if (other.FirstColumn < FirstColumn) {
            FirstColumn = other.FirstColumn;
        }
        if (other.LastColumn > LastColumn) {
            LastColumn = other.LastColumn;
        }
    }

    internal void Include(int row, int column) {
        if (row < FirstRow) {
            FirstRow = row;
        }
        if (row > LastRow) {
            LastRow = row;
        }
        if (column < FirstColumn) {
            FirstColumn = column;
        }
        if (column > LastColumn) {
            LastColumn = column;
        }
    }

    internal void Union(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        if (firstRow < FirstRow) {
            FirstRow = firstRow;
        }
        if (lastRow > LastRow) {
            LastRow = lastRow;
        }
        if (firstColumn < FirstColumn) {
            FirstColumn = firstColumn;
        }
        if (lastColumn > LastColumn) {
            LastColumn = lastColumn;
        }
    }

    /// <summary>
    /// Reverse of Union: the caller's bounds grow to cover this range, which stays unchanged.
    /// </summary>
    internal void ExtendBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn) {
        if (FirstRow < firstRow) {
            firstRow = FirstRow;
        }
        if (LastRow > lastRow) {
            lastRow = LastRow;
        }
        if (FirstColumn < firstColumn) {
            firstColumn = FirstColumn;
        }
        if (LastColumn > lastColumn) {
            lastColumn = LastColumn;
        }
    }
}
