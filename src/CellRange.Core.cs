using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using SpreadsheetGear;
using SpreadsheetGear.Data;

internal partial class Worksheet
{
    internal partial class CellRange
    {
        /// <summary>
        /// Returns null when the sheets differ or nothing overlaps. Two single areas take the fast
        /// rectangle path; anything with more areas goes through two sheet-sized grids.
        /// </summary>
        public IRange Intersect(IRange range2)
        {
            CellRange other = 関.뽔(range2, "range2");
            if (worksheet == other.worksheet) {
                // A sum of 2 means both ranges hold exactly one area.
                if (GetAreaCount() + other.GetAreaCount() == 2) {
                    GridRect rect = area;
                    if (rect.Intersect(other.area)) {
                        rect.Normalize();
                        return new CellRange(worksheet, rect);
                    }
                } else {
                    AreaGrid grid = new AreaGrid(16383, 1048575);
                    grid.AddRange(this);
                    AreaGrid otherGrid = new AreaGrid(16383, 1048575);
                    otherGrid.AddRange(other);
                    grid.IntersectWith(otherGrid);
                    if (grid.Count() != 0) {
                        return Create(worksheet, grid);
                    }
                }
            }
            return null;
        }

        public void Merge() {
            CheckAccess();
            SetMergeCells(true);
        }

        /// <summary>
        /// Every area must still be valid after the shift; if any one moves off the sheet the whole
        /// call throws, and no partial result is returned.
        /// </summary>
        public IRange Offset(int row, int col)
        {
            GridRect[] areas = GetAreas();
            if (areas == null) {
                GridRect rect = area;
                rect.Offset(row, col);
                if (rect.IsValid()) {
                    return new CellRange(worksheet, rect, Kind);
                }
            } else {
                GridRect[] moved = new GridRect[areas.Length];
                bool valid = true;
                for (int i = 0; i < areas.Length; i++) {
                    GridRect rect = areas[i];
                    rect.Offset(row, col);
                    valid &= rect.IsValid();
                    moved[i] = rect;
                }
                if (valid) {
                    return new MultiAreaRange(worksheet, moved, Kind);
                }
            }
            throw new InvalidOperationException("Invalid range.");
        }

        public void SaveAs(string filename, FileFormat fileFormat) {
            worksheet.ckd.SaveTo(worksheet, this, filename, fileFormat);
        }

        public byte[] SaveToMemory(FileFormat fileFormat) {
            return worksheet.ckd.SaveTo(worksheet, this, fileFormat);
        }

        public void SaveToStream(Stream stream, FileFormat fileFormat) {
            worksheet.ckd.SaveTo(worksheet, this, stream, fileFormat);
        }

        public void Select() {
            worksheet.activeSelection.RangeSelection = this;
        }

        /// <summary>
        /// Protection and key checks come before BeginUpdate, so a rejected call changes nothing.
        /// Key indexes are zero-based within the range: columns when sorting rows, rows when
        /// sorting columns.
        /// </summary>
        public void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys)
        {
            CheckAccess();
            EnsureSingleArea();
            if (worksheet.GetProtectContents() && !worksheet.IsAllowed(SheetProtectionFlags.AllowSort))
                throw new InvalidOperationException(worksheet.getWorkbookHost().ezc);

            PrepareChange(false, true, false, true, SheetProtectionFlags.None);
            worksheet.CheckNotMerged(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
            int maxKey = (orientation == SortOrientation.Rows ? ColumnCount : RowCount) - 1;
            for (int i = 0; i < keys.Length; i++) {
                SortKey key = keys[i];
                if (key.Key < 0 || key.Key > maxKey)
                    throw new ArgumentOutOfRangeException("Invalid sort key index.");
            }

            GetWorkbookSet().BeginUpdate();
            try {
                // V0 Sort (sg_sg__.cs:767) calls 비(false) here: the range's one-bool private method,
                // Recalculate(bool) (c3.cs:800 names V0's Recalculate), so the sort reads current values.
                Recalculate(false);
                bool shapesMoved = false;
                // shapesMoved is set by the comparer when the comments of the sorted cells had to
                // be detached and put back, and only then is the sheet sent a refresh notice (V0 as well).
                bool changed = new SortItem.SortComparer(worksheet, area, orientation, caseSensitive, keys).Reorder(ref shapesMoved);
                worksheet.MarkColumnsChanged(area.MinColumn, area.MaxColumn, changed);
                OnChanged(RangeChangeKind.Values);
                if (shapesMoved)
                    worksheet.OnSheetChanged((SheetChangeKind)0);
            }
            finally {
                GetWorkbookSet().EndUpdate();
            }
        }

        /// <summary>
        /// Returns this range unchanged when range2 is on another sheet, and null when nothing is
        /// left after removal.
        /// </summary>
        public IRange Subtract(IRange range2) {
            if (worksheet == range2.Worksheet) {
                AreaGrid grid = new AreaGrid(16383, 1048575);
                grid.AddRange(this);
                grid.RemoveRange(関.뽔(range2, "range2"));
                return grid.IsEmpty() ? null : Create(worksheet, grid);
            }
            return this;
        }

        /// <summary>
        /// The top row and left column of the range hold the substitution values, so the table
        /// formula fills only the block from the second row and column on. With a single input,
        /// only rowCell is set, whichever argument supplied it.
        /// </summary>
        public void Table(IRange rowInput, IRange columnInput)
        {
            CheckAccess();
            EnsureSingleArea();
            if (area.RowCount < 2 || area.ColumnCount < 2)
                throw new ArgumentException("Data table requires at least two rows and two columns.");
            int firstRow = area.MinRow + 1, firstColumn = area.MinColumn + 1;
            worksheet.PrepareRangeChange(true, false, true, true, SheetProtectionFlags.None, firstRow, firstColumn, area.MaxRow, area.MaxColumn);
            CellAddress rowCell = default(CellAddress), columnCell = default(CellAddress);
            bool hasRowInput = false, hasColumnInput = false;
            CellRange rowRange = rowInput != null ? 関.뽔(rowInput, "rowInput") : null;
            CellRange columnRange = columnInput != null ? 関.뽔(columnInput, "columnInput") : null;
            if (rowRange != null) {
                hasRowInput = true;
                rowCell = new CellAddress(rowRange.area.MinRow, rowRange.area.MinColumn);
                // The corner cell is read before RequireSingleCell runs, but a range that is not a
                // single cell still throws before anything is cleared.
                rowRange.RequireSingleCell();
                if (columnRange != null) {
                    hasColumnInput = true;
                    columnCell = new CellAddress(columnRange.area.MinRow, columnRange.area.MinColumn);
                    columnRange.RequireSingleCell();
                }
            }
            else if (columnRange != null) {
                hasColumnInput = true;
                rowCell = new CellAddress(columnRange.area.MinRow, columnRange.area.MinColumn);
                columnRange.RequireSingleCell();
            }
            else
                throw new ArgumentException("At least one input cell must be specified.");
            int lastRow = area.MaxRow, lastColumn = area.MaxColumn;
            // Old contents are cleared before the table formula is written so that no stale cells
            // remain inside the result block.
            worksheet.ClearRangeContents(firstRow, firstColumn, lastRow, lastColumn, false);
            worksheet.MarkColumnsChanged(firstColumn, lastColumn, true);
            FormulaCore.Formula2 formula = ((CellTable)worksheet).GetCalcEngine().CreateTableFormula(worksheet, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, rowCell, columnCell, hasRowInput, hasColumnInput, false, false);
            worksheet.SetFormulaRange(formula, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, true);
            OnChanged(RangeChangeKind.Values);
        }

        public void Ungroup() {
            CheckAccess();
            ChangeOutlineLevel(-1);
        }

        /// <summary>
        /// Throws if range2 is on another sheet. Overlapping areas are merged by the grid, so the
        /// result may hold fewer areas than the two inputs together.
        /// </summary>
        public IRange Union(IRange range2)
        {
            EnsureSameSheet(range2);
            AreaGrid grid = new AreaGrid(16383, 1048575);
            grid.AddRange(this);
            grid.AddRange(関.뽔(range2, "range2"));
            return Create(worksheet, grid);
        }

        public void UnMerge() {
            CheckAccess();
            SetMergeCells(false);
        }

        internal CellRange(Worksheet worksheet, CellAddress cell) {
            // The range kind is stored in the outline-level byte of the first corner of the area,
            // so changing that field changes whether the range counts as entire rows or columns.
            this.worksheet = worksheet;
            this.area.Min = cell;
            this.area.Max = cell;
        }

        internal CellRange Clone() {
            return GetAreas() == null ? new CellRange(worksheet, area, Kind) : new MultiAreaRange(worksheet, (GridRect[])GetAreas().Clone(), Kind);
        }

        internal CellRange(Worksheet worksheet, int row, int column)
        {
            this.area.Min.SetRow(row);
            this.area.Max.SetRow(row);
            this.area.Min.SetColumn(column);
            this.area.Max.SetColumn(column);
            this.worksheet = worksheet;
        }

        internal CellRange(Worksheet worksheet, GridRect area) {
            this.area = area;
            this.worksheet = worksheet;
        }

        internal CellRange(Worksheet worksheet, GridRect area, RangeKind kind) {
            this.worksheet = worksheet;
            this.area = area;
            SetKind(kind);
        }

        /// <summary>
        /// Only the area layout is copied; the range kind is kept only for multi-area ranges.
        /// </summary>
        internal CellRange CopyTo(Worksheet target) {
            if (GetAreaCount() == 1)
                return new CellRange(target, this);
            return new MultiAreaRange(target, ((MultiAreaRange)this).GetAreas(), Kind);
        }

        private CellRange(Worksheet worksheet, CellRange source) {
            this.worksheet = worksheet;
            area = source.area;
        }

        internal static CellRange Create(Worksheet worksheet, List<GridRect> areas) {
            return new MultiAreaRange(worksheet, areas.ToArray());
        }

        /// <summary>
        /// The grid must hold at least one area. The first area is read before the count check so
        /// that a single area gives a plain CellRange and not a MultiAreaRange.
        /// </summary>
        internal static CellRange Create(Worksheet worksheet, AreaGrid grid)
        {
            AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(grid);
            int count = grid.Count();
            cursor.MoveNext();
            GridRect first;
            cursor.GetCurrent(out first);
            if (count == 1)
                return new CellRange(worksheet, first);
            GridRect[] rects = new GridRect[count];
            rects[0] = first;
            for (int i = 1; cursor.MoveNext(); i++)
                cursor.GetCurrent(out rects[i]);
            return new MultiAreaRange(worksheet, rects);
        }

        /// <summary>
        /// The text is a list of A1 addresses separated by single spaces, for example "A1:B2 D4"
        /// gives two areas. Any token that does not parse is treated as a corrupt stream. Empty
        /// text leaves count at 0 and gives no range.
        /// </summary>
        internal static CellRange Parse(Worksheet worksheet, WorkbookCulture context, string text)
        {
            GridRect first = default(GridRect);
            List<GridRect> rects = null;
            int position = 0, count = 0;
            꼖 workbookSet = worksheet.ckb;
            while (position < text.Length) {
                // The shared formula buffer is reused for each token, so it must be cleared before
                // the next token is copied into it.
                workbookSet.formulaBuffer.SetLength(0);
                do {
                    char ch = text[position++];
                    // The space ends the token and is consumed, so the next token starts right
                    // after it. Two spaces in a row yield an empty token, which fails to parse.
                    if (ch == ' ')
                        break;
                    workbookSet.formulaBuffer.Append(ch);
                }
                while (position != text.Length);

                TextCursor cursor = new TextCursor(context, workbookSet.formulaBuffer);
                GridRect rect;
                if (cursor.TryParseRange(0, 0, out rect, ReferenceStyle.A1, false, false)) {
                    if (count == 0)
                        first = rect;
                    else {
                        if (rects == null) {
                            rects = new List<GridRect>();
                            rects.Add(first);
                        }
                        rects.Add(rect);
                    }
                    count++;
                }
                else
                    workbookSet.ThrowCorruptStream();
            }
            if (count == 0)
                return null;
            return count == 1 ? new CellRange(worksheet, first) : Create(worksheet, rects);
        }

        internal bool IsColumnRange() {
            return (Kind & RangeKind.Columns) != 0;
        }
#if V0_NO_V1_CALLER // readable-copy member: no V1 caller (checked by renaming it: no call site broke); its body names members no build holds
        internal bool HasHyperlinks {
            get { return hyperlinkCursor != null && hyperlinkCursor.HasItems(); }
        }
#endif
        internal bool IsRowRange() {
            return (Kind & RangeKind.Rows) != 0;
        }
        internal bool IsSingleCell {
            get { return area.IsSingleCell && GetAreas() == null; }
        }
        internal Workbook Context {
            get { return worksheet.ckd; }
        }
        internal virtual int GetAreaCount() { return 1; }
        internal Worksheet Sheet {
            get { return worksheet; }
        }
        internal void EnsureSingleCell() {
            if (!IsSingleCell)
                throw new InvalidOperationException("Active cell range must be a single cell.");
        }
        internal void EnsureSameSheet(IRange range) {
            if (worksheet != range.Worksheet)
                throw new InvalidOperationException("Unable to perform operation on separate sheets.");
        }
        internal void InvalidateRows() {
            worksheet.AutoFitRows(area.MinRow, area.MaxRow);
            // Area 0 is the main area handled above, so the loop starts at 1.
            for (int i = 1; i < GetAreaCount(); i++) {
                GridRect rect = GetAreaRect(i);
                worksheet.AutoFitRows(rect.MinRow, rect.MaxRow);
            }
        }
        internal bool Contains(int row, int column) {
            if (area.Contains(row, column))
                return true;
            // For a multi-area range, areas[0] duplicates area, so the loop starts at index 1 by
            // pre-incrementing and skips the area already tested.
            GridRect[] areas = GetAreas();
            if (areas != null)
                for (int i = 0; ++i < areas.Length; )
                    if (areas[i].Contains(row, column))
                        return true;
            return false;
        }
        /// <summary>
        /// Searches the areas starting at areaIndex and wraps round to 0, so a caller that passes
        /// the last hit first finds neighbouring cells quickly. On success areaIndex is updated; on
        /// failure it is left unchanged. areaIndex must be below GetAreaCount().
        /// </summary>
        internal bool FindArea(int row, int column, ref int areaIndex) {
            int index = areaIndex;
            int count = GetAreaCount();
            do {
                if (GetAreaRect(index).Contains(row, column)) {
                    areaIndex = index;
                    return true;
                }
                if ((index = index + 1) == count)
                    index = 0;
            }
            while (index != areaIndex);
            return false;
        }
        internal bool RangeEquals(CellRange other) {
            if (area.IsSameAs(ref other.area) && Kind == other.Kind && worksheet == other.worksheet) {
                GridRect[] areas = GetAreas(), otherAreas = other.GetAreas();
                if (areas != null)
                {
                    if (otherAreas != null && areas.Length == otherAreas.Length)
                    {
                        // Index 0 is skipped because it equals area, which the IsSame test above
                        // has already compared.
                        for (int i = 1; i < areas.Length; i++)
                            if (!areas[i].IsSameAs(ref otherAreas[i]))
                                return false;
                        return true;
                    }
                }
                else if (otherAreas == null)
                    return true;
            }
            return false;
        }
        internal CellRange CollapseAreas() {
            GridRect[] areas = GetAreas();
            if (areas == null) {
                GridRect rect = area;
                rect.ClearRangeIfSingleCell();
                return new CellRange(worksheet, rect, Kind);
            }
            GridRect[] collapsed = new GridRect[areas.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                GridRect rect = areas[i];
                rect.ClearRangeIfSingleCell();
                collapsed[i] = rect;
            }
            return new MultiAreaRange(worksheet, collapsed, Kind);
        }
        internal void CopyFrom(CellRange source) {
            꼖 workbookSet = worksheet.ckb;
            if (source.GetWorkbookSet() == workbookSet && workbookSet.ContainsWorkbook((IWorkbook)source.worksheet.ckd) && source.worksheet.ckd.ContainsSheet(source.worksheet))
            {
                // The readable copy runs a range copier here (Formulas.RangeCopier, declared in no
                // build); V1's block copy is the sheet's CopyRange, called as a Formulas paste
                // (formulas adjusted, values; no formats, comments or shapes) (guess).
                RangeChangeKind changeKind = RangeChangeKind.Values;
                worksheet.CopyRange(source.worksheet, source.area.MinRow, source.area.MinColumn, source.area.MaxRow, source.area.MaxColumn, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, false, false, false, true, true, false, false, PasteOperation.None, false, ref changeKind, false, false, false, false, false);
            }
        }
#if V0_NO_V1_CALLER // readable-copy member: no V1 caller (checked by renaming it: no call site broke); its body names members no build holds
        internal void ClearMarkedCells() {
            CellCursor cursor = new CellCursor(this, false);
            while (cursor.GetCurrentCell() != null)
            {
                if (cursor.GetCurrentCell().IsPending())
                {
                    CellFormat entry = cursor.GetEditableCell();
                    entry.SetPending(false);
                    entry.SetDirty(true);
                }
                cursor.MoveNext();
            }
        }
#endif
        /// <summary>
        /// An area that runs to the last sheet row or column is trimmed to the used dimension, so a
        /// whole column gives an address such as A1:A20 and not the full height.
        /// </summary>
        internal string GetUsedAreaText() {
            GridRect rect = area;
            if ((rect.MaxRow == 1048575) || (rect.MaxColumn == 16383)) {
                worksheet.RefreshUsedRanges();
                if ((rect.MaxRow == 1048575))
                    rect.MaxRow = worksheet.dimension.MaxRow;
                if ((rect.MaxColumn == 16383))
                    rect.MaxColumn = worksheet.dimension.MaxColumn;
            }
            return worksheet.ckb.GetRangeAddress(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn).ToString();
        }
        /// <summary>
        /// The header row is read from the first row of the area before it is clamped to the used
        /// cells. Column types come from the first data row only, and a column whose first data
        /// cell is empty keeps the DataTable default type. Without headers, names run Column1,
        /// Column2 and so on.
        /// </summary>
        internal DataTable GetDataTable(int areaIndex, GetDataFlags flags) {
            DataTable table = new DataTable();
            GridRect rect = GetAreaRect(areaIndex);
            int row = rect.MinRow;
            // guess: 식 (16) = the conditional number formats, the bit RuleComparer.뽔(row, column,
            // ref NumberFormat, ref bool) tests; resetFormatting() below ends it.
            worksheet.ApplyAreaOperation(ref rect, RuleComparer.AreaOperation.식);
            if ((flags & GetDataFlags.NoColumnHeaders) == 0) {
                for (int col = rect.MinColumn; col <= rect.MaxColumn; col++) {
                    String name = worksheet.GetDisplayText(row, col, DisplayMode.Formatted);
                    table.Columns.Add(name);
                }
                row++;
            }
            else {
                for (int col = rect.MinColumn; col <= rect.MaxColumn; col++)
                    table.Columns.Add("Column" + (col - rect.MinColumn + 1));
            }
            if ((flags & GetDataFlags.NoColumnTypes) == 0 && row <= rect.MaxRow) {
                for (int col = rect.MinColumn; col <= rect.MaxColumn; col++) {
                    DataColumn column = table.Columns[col - rect.MinColumn];
                    CellColumn data = ((CellTable)worksheet).GetColumn(col);
                    if (data.HasValueAt(row)) {
                        if ((flags & GetDataFlags.FormattedText) != 0)
                            column.DataType = typeof(string);
                        else {
                            switch (data.GetValueType(row)) {
                                case SpreadsheetGear.ValueType.Number: column.DataType = typeof(double); break;
                                case SpreadsheetGear.ValueType.Text: column.DataType = typeof(string); break;
                                case SpreadsheetGear.ValueType.Logical: column.DataType = typeof(bool); break;
                            }
                        }
                    }
                }
            }

            if ((flags & GetDataFlags.FormattedText) != 0) {
                String[] values = new String[rect.ColumnCount];
                for (; row <= rect.MaxRow; row++) {
                    for (int col = rect.MinColumn; col <= rect.MaxColumn; col++)
                        values[col - rect.MinColumn] = worksheet.GetDisplayText(row, col, DisplayMode.Formatted);
                    table.Rows.Add(values);
                }
            }
            else {
                Object[] values = new Object[rect.ColumnCount];
                for (; row <= rect.MaxRow; row++) {
                    for (int col = rect.MinColumn; col <= rect.MaxColumn; col++)
                        values[col - rect.MinColumn] = ((CellTable)worksheet).GetObject(row, col);
                    table.Rows.Add(values);
                }
            }
            // Cached cell data built while reading values is released once the table has been
            // filled.
            worksheet.resetFormatting();
            return table;
        }
        internal GridRect GetAreaRect(int index) {
            return (0 == index ? area : GetAreas()[index]);
        }
        /// <summary>
        /// Both rows and columns may change in one call; the call throws only when neither changed,
        /// for example when the level is already at its limit in the given direction.
        /// </summary>
        internal void ChangeOutlineLevel(int delta) {
            if (WholeRowsOrColumns() is CellRange whole) { whole.ChangeOutlineLevel(delta); return; }
            EnsureSingleArea();
            EnsureEntireRowsOrColumns();
            if (IsRowRange()) worksheet.CheckProtection(SheetProtectionFlags.AllowFormatRows);
            bool changed = false;
            if (IsColumnRange()) {
                worksheet.CheckProtection(SheetProtectionFlags.AllowFormatColumns);
                changed = worksheet.AdjustOutlineLevels(ref worksheet.columnFlags, area.MinColumn, area.MaxColumn, delta);
                worksheet.dirtyState.MarkColumnsChanged(true);
            }
            if (IsRowRange()) {
                changed |= worksheet.AdjustOutlineLevels(ref worksheet.rowFlags, area.MinRow, area.MaxRow, delta);
                worksheet.dirtyState.MarkRowsChanged(true);
            }
            if (!changed)
                throw new InvalidOperationException("Outline level cannot be set " + (delta > 0 ? "higher." : "lower."));
            OnChanged(RangeChangeKind.祲);
        }
        /// <summary>
        /// Each area is handled on its own. Any old merges that overlap the area are removed first,
        /// and when merging, hyperlinks, comments and validation are cleared from all cells but the
        /// top-left one.
        /// </summary>
        internal void SetMergeCells(bool merge) {
            EnsureNotSingleCell();
            PrepareChange(true, true, true, true, SheetProtectionFlags.None);
            int index = 0;
            do {
                GridRect rect = GetAreaRect(index);
                worksheet.ClearMergedCells(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
                if (merge) {
                    worksheet.MergeCells(rect);
                    if (rect.RowCount > 1 || rect.ColumnCount > 1) {
                        if (rect.RowCount > 1) {
                            worksheet.ClearRuleArea(rect.MinRow + 1, rect.MinColumn, rect.MaxRow, rect.MinColumn);
                            worksheet.NotifyShapesOfRange(rect.MinRow + 1, rect.MinColumn, rect.MaxRow, rect.MinColumn);
                            worksheet.ClearCommentsRange(rect.MinRow + 1, rect.MinColumn, rect.MaxRow, rect.MinColumn);
                        }
                        if (rect.ColumnCount > 1) {
                            worksheet.ClearRuleArea(rect.MinRow, rect.MinColumn + 1, rect.MaxRow, rect.MaxColumn);
                            worksheet.NotifyShapesOfRange(rect.MinRow, rect.MinColumn + 1, rect.MaxRow, rect.MaxColumn);
                            worksheet.ClearCommentsRange(rect.MinRow, rect.MinColumn + 1, rect.MaxRow, rect.MaxColumn);
                        }
                        // 1048576 is one past the last row index and marks "no cell found". The
                        // column loop is capped by the number of stored columns, since no cells
                        // exist beyond them.
                        int firstRow = 1048576, firstColumn = -1, lastColumn = Math.Min(rect.MaxColumn, worksheet.ckf.Length - 1);
                        for (int col = rect.MinColumn; col <= lastColumn; col++) {
                            int next = worksheet.ckf[col].NextOccupied(rect.MinRow);
                            if (next < firstRow) {
                                firstRow = next;
                                firstColumn = col;
                                // A value in the top-left cell cannot be beaten, so the search
                                // stops early.
                                if (next == rect.MinRow)
                                    break;
                            }
                        }
                        if (firstRow <= rect.MaxRow) {
                            // The first non-empty cell in row-major order is moved to the top-left
                            // before the other cells are cleared, so the merged cell keeps that
                            // value.
                            if (firstRow != rect.MinRow || firstColumn != rect.MinColumn) {
                                RangeChangeKind change = RangeChangeKind.뽔;
                                worksheet.CopyRange(worksheet, firstRow, firstColumn, firstRow, firstColumn, rect.MinRow, rect.MinColumn, rect.MinRow, rect.MinColumn, true, false, false, true, true, false, false,
                                    PasteOperation.None, false, ref change, false, true, true, true, false);
                            }
                        }
                        if (rect.RowCount > 1)
                            worksheet.ClearRangeContents(rect.MinRow + 1, rect.MinColumn, rect.MaxRow, rect.MinColumn, true);
                        if (rect.ColumnCount > 1)
                            worksheet.ClearRangeContents(rect.MinRow, rect.MinColumn + 1, rect.MaxRow, rect.MaxColumn, true);
                        worksheet.ApplyOutlineBorders(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
                    }
                }
            }
            while (++index < GetAreaCount());
            OnChanged(RangeChangeKind.Values);
        }
        internal void OnChanged(RangeChangeKind change) {
            worksheet.OnRangeChanged((IRange)this, change);
        }
        internal void NotifyUsed() {
            worksheet.OnRangeChanged((IRange)this);
        }
        private CellFormatAccess FormatAccess {
            get {
                if (hyperlinkCursor == null)
                    hyperlinkCursor = new CellFormatAccess(this);
                return hyperlinkCursor;
            }
        }
#if V0_NO_V1_CALLER // readable-copy member: no V1 caller (checked by renaming it: no call site broke); its body names members no build holds
        private void RedrawAreas() {
            if (worksheet.NeedsRedraw()) {
                for (int i = 0; i < GetAreaCount(); i++) {
                    GridRect rect = 삾(i);
                    worksheet.InvalidateArea(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
                }
            }
        }
#endif
        internal CopyFlags PrepareChange(bool checkCells, bool checkArrays, bool checkTables, bool checkLocked, SheetProtectionFlags action) {
            関.쑇(area.MaxRow, area.MaxColumn);
            CopyFlags flags = worksheet.PrepareRangeChange(checkCells, checkArrays, checkTables, checkLocked, action, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
            // Any extra area means the edit no longer covers a single block, so the Single flag is
            // cleared even if each area would set it.
            for (int i = 1; i < GetAreaCount(); i++) {
                GridRect rect = GetAreaRect(i);
                関.쑇(rect.MaxRow, rect.MaxColumn);
                flags |= worksheet.PrepareRangeChange(checkCells, checkArrays, checkTables, checkLocked, action, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
                flags &= ~CopyFlags.Single;
            }
            return flags;
        }
        private void CheckAccess() {
            worksheet.cjl();
        }
        private void EnsureNotEntireRowsOrColumns() {
            if ((Kind & (RangeKind.Columns | RangeKind.Rows)) != 0)
                throw new InvalidOperationException("Operation is not valid for entire rows or columns.");
        }
        private void EnsureNotSingleCell() {
            bool single = area.IsSingleCell;
            if (GetAreas() != null)
                for (int i = 1; i < GetAreas().Length; i++)
                    single |= GetAreas()[i].IsSingleCell;
            if (single)
                throw new InvalidOperationException("Operation is not valid for single cells.");
        }
        internal void RequireSingleCell() {
            EnsureNotEntireRowsOrColumns();
            if (!IsSingleCell)
                throw new InvalidOperationException("Operation is valid only for single cells.");
        }
        private void EnsureSingleColumn() {
            if (GetAreaCount() * area.ColumnCount != 1)
                throw new InvalidOperationException("Operation is valid only for single columns.");
        }
        private void EnsureSingleRow() {
            if (GetAreaCount() * area.RowCount != 1)
                throw new InvalidOperationException("Operation is valid only for single rows.");
        }
        internal void EnsureSingleArea() {
            if (GetAreaCount() != 1)
                throw new InvalidOperationException("Operation is invalid for multiple areas.");
        }
        private void EnsureEntireRowsOrColumns() {
            if ((Kind & (RangeKind.Columns | RangeKind.Rows)) == 0)
                throw new InvalidOperationException("Operation is valid only for rows or columns.");
        }
        // An address of whole columns or whole rows ("B:B", "2:2") has no kind; the members of rows or
        // columns take it as its entire columns (tested first) or rows. Null for any other range.
        private CellRange WholeRowsOrColumns() {
            return Kind == 0 && (IsEntireColumns || IsEntireRows) ? (CellRange)(IsEntireColumns ? EntireColumn : EntireRow) : null;
        }
        /// <summary>
        /// Returns true only when the target had to be resized to the source shape because its size
        /// is not a whole multiple of it. When a filter is on, only visible rows count, and a range
        /// with none sets noVisibleRows.
        /// </summary>
        private bool FitDestination(ref GridRect target, bool transpose, out bool noVisibleRows) {
            noVisibleRows = false;
            int rows = area.RowCount, columns = area.ColumnCount;
            if (worksheet.autoFilterApplied) {
                rows = worksheet.CountVisible(ref worksheet.rowFlags, area.MinRow, area.MaxRow);
                if (rows == 0) {
                    noVisibleRows = true;
                    return false;
                }
            }
            if (transpose) {
                int tmp = rows;
                rows = columns;
                columns = tmp;
            }
            if (target.RowCount % rows != 0 || target.ColumnCount % columns != 0) {
                int lastRow = target.MinRow + rows - 1;
                int lastColumn = target.MinColumn + columns - 1;
                関.쑇(lastRow, lastColumn);
                target.MaxRow = lastRow;
                target.MaxColumn = lastColumn;
                return true;
            }
            return false;
        }
        internal void WriteAddress(XmlPartWriter writer) {
            꼖 workbookSet = worksheet.GetWorkbookSet();
            bool first = true;
            for (int i = 0; i < GetAreaCount(); i++)
            {
                GridRect rect = GetAreaRect(i);
                if (first)
                    first = false;
                else
                    writer.GetXmlWriter().WriteString(" ");
                writer.GetXmlWriter().WriteString(workbookSet.GetRangeAddress(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn).ToString());
            }
        }
        /// <summary>
        /// Walks runs of equal width across all areas and stops at the first difference. Hidden
        /// columns, flag 8, count as width 0. If uniform is false, the width returned is the first
        /// one found.
        /// </summary>
        private double GetColumnWidth(out bool uniform) {
            RenderDevice converter = worksheet.getZoomState();
            int column = area.MinColumn;
            int lastColumn = area.MaxColumn;
            int width = -1;
            uniform = true;
            int areaIndex = 0;
            while (true) {
                int next = lastColumn + 1;
                int runStart, runEnd, runWidth;
                worksheet.columnWidths.GetRun(column, out runStart, out runEnd, out runWidth);
                if (next > runEnd + 1)
                    next = runEnd + 1;
                int flags;
                worksheet.columnFlags.GetRun(column, out runStart, out runEnd, out flags);
                if ((flags & 8) != 0)
                    runWidth = 0;
                if (next > runEnd + 1)
                    next = runEnd + 1;
                if (width != runWidth) {
                    if (width == -1)
                        width = runWidth;
                    else {
                        uniform = false;
                        break;
                    }
                }
                if ((column = next) > lastColumn) {
                    GridRect[] areas = GetAreas();
                    if (areas == null)
                        break;
                    if ((areaIndex = areaIndex + 1) == areas.Length)
                        break;
                    column = areas[areaIndex].MinColumn;
                    lastColumn = areas[areaIndex].MaxColumn;
                }
            }
            return converter.ColumnUnitsToCharacters(width);
        }
        private IRange GetEntire(RangeKind kind) {
            GridRect[] areas = GetAreas();
            if (areas == null) {
                GridRect rect = area;
                if ((kind & RangeKind.Rows) != 0) rect.SetAllColumns();
                if ((kind & RangeKind.Columns) != 0) rect.SetAllRows();
                return new CellRange(worksheet, rect, kind);
            }
            else {
                GridRect[] expanded = new GridRect[areas.Length];
                Array.Copy(areas, expanded, areas.Length);
                for (int i = 0; i < expanded.Length; i++) {
                    if ((kind & RangeKind.Rows) != 0) expanded[i].SetAllColumns();
                    if ((kind & RangeKind.Columns) != 0) expanded[i].SetAllRows();
                }
                return new MultiAreaRange(worksheet, expanded, kind);
            }
        }
        /// <summary>
        /// Columns are checked in the first pass and rows in the second, and the level of both is
        /// compared as one set. The outline level is held in the low three bits, 0 to 7. If uniform
        /// is false, the level returned is the first one found.
        /// </summary>
        private int GetOutlineLevel(out bool uniform) {
            bool found = uniform = false;
            int level = 0;
            for (int pass = 0; pass < 2; pass++) {
                int index, last;
                BlockSet flags;
                if (pass == 0) {
                    if ((Kind & RangeKind.Columns) == 0) continue;
                    index = area.MinColumn;
                    last = area.MaxColumn;
                    flags = worksheet.columnFlags;
                } else {
                    if ((Kind & RangeKind.Rows) == 0) continue;
                    index = area.MinRow;
                    last = area.MaxRow;
                    flags = worksheet.rowFlags;
                }
                int areaIndex = 0;
                while (true) {
                    int value = flags.GetValue(index) & 7;
                    if (found) {
                        if (level != value) {
                            uniform = false;
                            break;
                        }
                    }
                    else {
                        level = value;
                        found = uniform = true;
                    }
                    index = flags.NextRun(index);
                    if (index > last) {
                        GridRect[] areas = GetAreas();
                        if (areas == null)
                            break;
                        if ((areaIndex = areaIndex + 1) == areas.Length)
                            break;
                        if (pass == 0) {
                            index = areas[areaIndex].MinColumn;
                            last = areas[areaIndex].MaxColumn;
                        } else {
                            index = areas[areaIndex].MinRow;
                            last = areas[areaIndex].MaxRow;
                        }
                    }
                }
            }
            return level;
        }
        /// <summary>
        /// Heights are stored in twentieths of a point, so 300 units returns 15.0. Rows with no
        /// custom-height bits set are autofitted before their height is read.
        /// </summary>
        private double GetRowHeight(out bool uniform) {
            int row = area.MinRow;
            int lastRow = area.MaxRow;
            int height = -1;
            uniform = true;
            int areaIndex = 0;
            while (true) {
                int next = lastRow + 1;
                int runStart, runEnd, runHeight, flags;
                worksheet.rowFlags.GetRun(row, out runStart, out runEnd, out flags);
                if (next > runEnd + 1)
                    next = runEnd + 1;
                if ((flags & 8) == 0) {
                    if ((flags & 288) == 0)
                        worksheet.AutoFitRows(row, Math.Min(lastRow, runEnd), runEnd);
                    worksheet.columnHeights.GetRun(row, out runStart, out runEnd, out runHeight);
                    if (next > runEnd + 1)
                        next = runEnd + 1;
                }
                else
                    runHeight = 0;
                if (height != runHeight) {
                    if (height == -1)
                        height = runHeight;
                    else {
                        uniform = false;
                        break;
                    }
                }
                if ((row = next) > lastRow) {
                    GridRect[] areas = GetAreas();
                    if (areas == null)
                        break;
                    if ((areaIndex = areaIndex + 1) == areas.Length)
                        break;
                    row = areas[areaIndex].MinRow;
                    lastRow = areas[areaIndex].MaxRow;
                }
            }
            return height / 20.0;
        }
        /// <summary>
        /// A range spanning all columns 0 to 16383 changes the sheet-wide default and not a
        /// per-column run. Width 0 sets the extra bit that marks the columns as hidden.
        /// </summary>
        private void SetColumnWidth(double width) {
            関.삾(width);
            worksheet.CheckProtection(SheetProtectionFlags.AllowFormatColumns);
            worksheet.cjl();
            BeginChange(false, true, false);
            int units = worksheet.getZoomState().CharactersToColumnUnits(width);
            int column = area.MinColumn, lastColumn = area.MaxColumn;
            int areaIndex = 0;
            int mask = -105;
            int bits = units == 0 ? 40 : 32;
            while (true) {
                if (column != 0 || lastColumn != 16383) {
                    if (units != 0)
                        worksheet.columnWidths.SetRange(column, lastColumn, units);
                }
                else {
                    mask &= -33;
                    bits &= -33;
                    worksheet.columnFlags.SetDefault(worksheet.columnFlags.GetDefault() & mask | bits);
                    worksheet.columnWidths.Clear();
                    worksheet.columnWidths.SetDefault(units);
                    worksheet.hasCustomColumnWidth = true;
                }
                worksheet.columnFlags.SetBits(column, lastColumn, mask, bits);
                GridRect[] areas = GetAreas();
                if (areas == null)
                    break;
                if ((areaIndex = areaIndex + 1) == areas.Length)
                    break;
                column = areas[areaIndex].MinColumn;
                lastColumn = areas[areaIndex].MaxColumn;
            }
            OnChanged(RangeChangeKind.쎒);
        }
        /// <summary>
        /// The mask -8 keeps every bit except the low three, so level should be in the range 0 to
        /// 7.
        /// </summary>
        private void SetOutlineLevel(int level) {
            if ((Kind & RangeKind.Columns) != 0) {
                worksheet.columnFlags.SetBits(area.MinColumn, area.MaxColumn, -8, level);
                worksheet.dirtyState.MarkColumnsChanged(true);
            }
            if ((Kind & RangeKind.Rows) != 0) {
                worksheet.rowFlags.SetBits(area.MinRow, area.MaxRow, -8, level);
                worksheet.dirtyState.MarkRowsChanged(true);
            }
        }
        /// <summary>
        /// Entire rows widen each area to all columns, and entire columns widen it to all rows,
        /// before the worksheet is told what will change.
        /// </summary>
        private void BeginChange(bool rows, bool columns, bool cells) {
            int firstRow = area.MinRow, lastRow = area.MaxRow, firstColumn = area.MinColumn, lastColumn = area.MaxColumn;
            int index = 0;
            while (true) {
                if (IsRowRange()) {
                    firstColumn = 0;
                    lastColumn = 16383;
                }
                if (IsColumnRange()) {
                    firstRow = 0;
                    lastRow = 1048575;
                }
                // V1 Worksheet.뽔(4 ints, 3 bools), called before a row height/column width change
                // (V1 AutoFitRows, CellRange.FormatConditionCollection.cs): the drawing layer re-anchors its shapes.
                worksheet.AdjustShapes(firstRow, firstColumn, lastRow, lastColumn, rows, columns, cells);
                if ((index = index + 1) == GetAreaCount())
                    break;
                GridRect rect = GetAreaRect(index);
                firstRow = rect.MinRow;
                firstColumn = rect.MinColumn;
                lastRow = rect.MaxRow;
                lastColumn = rect.MaxColumn;
            }
        }

        /// <summary>
        /// Heights are stored in twentieths of a point: 15.0 becomes 300 units. The scroll and
        /// split rows of each view are adjusted before the row flags change, then restored from the
        /// cached values after.
        /// </summary>
        private void SetRowHeight(double height) {
            global::Validation.ValidateRowHeight(height);
            worksheet.CheckProtection(SheetProtectionFlags.AllowFormatRows);
            BeginChange(true, false, false);
            int units = (int)Math.Round(height * 20.0);
            int row = area.MinRow, lastRow = area.MaxRow;
            int areaIndex = 0;
            int mask = -297;
            int bits = units == 0 ? 40 : 32;
            while (true) {
                for (int i = 0; i < worksheet.listeners.GetCount(); i++) {
                    ActiveCellState state = worksheet.listeners.GetItem(i);
                    state.FrozenColumnCache = worksheet.AdjustForHidden(ref worksheet.rowFlags, row, lastRow, units == 0, state.GetScrollRowOrNone());
                    state.FrozenRowCache = worksheet.AdjustForHidden(ref worksheet.rowFlags, row, lastRow, units == 0, state.GetBottomPaneScrollRow());
                }
                if (row != 0 || lastRow != 1048575) {
                    if (units != 0)
                        worksheet.columnHeights.SetRange(row, lastRow, units);
                }
                else {
                    worksheet.rowFlags.SetDefault(worksheet.rowFlags.GetDefault() & mask | bits);
                    if (units != 0) {
                        worksheet.columnHeights.Clear();
                        worksheet.columnHeights.SetDefault(units);
                    }
                }
                worksheet.rowFlags.SetBits(row, lastRow, mask, bits);
                for (int i = 0; i < worksheet.listeners.GetCount(); i++) {
                    ActiveCellState state = worksheet.listeners.GetItem(i);
                    state.SetScrollRowValue(state.FrozenColumnCache);
                    state.SetBottomPaneScrollRow(state.FrozenRowCache);
                }
                GridRect[] areas = GetAreas();
                if (areas == null)
                    break;
                if ((areaIndex = areaIndex + 1) == areas.Length)
                    break;
                row = areas[areaIndex].MinRow;
                lastRow = areas[areaIndex].MaxRow;
            }
            OnChanged(RangeChangeKind.쎒);
        }
        private RangeKind Kind {
            get { return (RangeKind)area.Min.OutlineLevel; }
        }
        /// <summary>
        /// Keep this in step with Kind: the byte cast keeps only the low eight bits of the kind
        /// flags.
        /// </summary>
        private void SetKind(RangeKind kind) {
            area.Min.OutlineLevel = (byte)kind;
        }
        internal sealed partial class MultiAreaRange : CellRange {
            private readonly GridRect[] areas;
            /// <summary>
            /// areas must be non-empty; areas[0] becomes the main area, and the other entries
            /// follow it.
            /// </summary>
            internal MultiAreaRange(Worksheet worksheet, GridRect[] areas)
                : base(worksheet, areas[0]) {
                this.areas = areas;
            }
            internal MultiAreaRange(Worksheet worksheet, GridRect[] areas, RangeKind kind)
                : base(worksheet, areas[0], kind) {
                this.areas = areas;
            }
        }
    }
}
