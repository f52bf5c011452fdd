using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : 戅, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, 豱, ITab, 糣<Worksheet>
{
    internal partial class CellRange : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        #region IRange Members

        /// <summary>
        /// The shared address buffer is reset here, and its contents are moved into a StringBuilder
        /// in chunks. A chunk is flushed once the buffer reaches 65535 minus reserve, so the buffer
        /// never has to grow past that size.
        /// </summary>
        public string GetAddress(bool rowAbsolute, bool colAbsolute, ReferenceStyle referenceStyle, bool external, IRange relativeTo)
        {
            EnsureEditable();
            BookCore book = worksheet.Book;
            // Returns a marker text instead of throwing when the sheet has no book.
            if (book == null)
                return "#InvalidIRange!";
            CharBuffer buffer = book.addressBuffer;
            buffer.SetLength(0);
            int baseRow = 0;
            int baseColumn = 0;
            CellRange relative = relativeTo as CellRange;
            if (relative != null)
            {
                // Relative references are measured from the first cell of relativeTo. If it is not
                // a CellRange, the origin is row 0, column 0.
                baseRow = relative.area.FirstRow();
                baseColumn = relative.area.FirstColumn();
            }
            int areaIndex = 0;
            StringBuilder overflow = null;
            global::CellRange[] areas = GetAreas();
            if (areas != null)
                buffer.Reserve(Math.Min(areas.Length * 3, 65535), false);
            int reserve = 31;
            while (true)
            {
                if (external)
                {
                    int start = buffer.GetLength();
                    book.AppendSheetName(worksheet, true, ref buffer);
                    // When external is set, reserve becomes the sheet-name length plus 31. The
                    // flush check then leaves room for the next prefix and one reference. For
                    // example, a 10-character prefix gives reserve 41, so a flush happens at
                    // length 65494.
                    reserve = buffer.GetLength() - start + 30 + 1;
                }
                book.AppendReference(areaIndex == 0 ? area : areas[areaIndex], baseRow, baseColumn, rowAbsolute, colAbsolute, rowAbsolute, colAbsolute, false, referenceStyle, ref buffer);
                if (areas == null)
                    break;
                if (++areaIndex == areas.Length)
                    break;
                buffer.Append(book.GetFormatSettings().ListSeparator());
                if (buffer.GetLength() >= 65535 - reserve)
                {
                    if (overflow == null)
                        overflow = new StringBuilder();
                    buffer.CopyTo(overflow);
                    buffer.SetLength(0);
                }
                else
                {
                    buffer.Reserve(reserve, false);
                }
            }
            // The buffer is passed by ref to the append calls, so whatever instance they leave
            // behind is stored back for the next call on this book.
            book.addressBuffer = buffer;
            if (overflow != null)
            {
                // The remaining tail goes after the earlier chunks, which keeps the areas in their
                // original order.
                buffer.CopyTo(overflow);
                return overflow.ToString();
            }
            return buffer.ToString();
        }

        /// <summary>
        /// A single area with no flags returns this. Other areas come back as new ranges with
        /// bounds only. An index outside 0 to AreaCount-1 throws.
        /// </summary>
        public IRange GetArea(int index)
        {
            int count = AreaCount;
            if (index >= 0 && index < count)
            {
                if (count == 1 && GetAreaFlags() == 0)
                    return this;
                return new CellRange(worksheet, GetAreaRange(index));
            }
            throw new IndexOutOfRangeException();
        }

        public ICharacters GetCharacters(int start, int length)
        {
            // start+length may not exceed 32767, so start 32760 with length 8 is rejected. A
            // length of 0 is also rejected.
            if (start < 0 || length <= 0 || start + length > 32767)
                throw new ArgumentException("Invalid character range");
            if (IsSingleCell)
                return new Cell.CellCharacters(this, start, length);
            throw new InvalidOperationException();
        }

        public IEnumerator GetEnumerator()
        {
            return new CellRangeEnumerator(this);
        }

        public bool GoalSeek(double goal, IRange changingCell)
        {
            return new GoalSeeker(this, goal, changingCell, new GoalSeeker.GoalSeekState()).Run();
        }

        public void Group()
        {
            EnsureEditable();
            ChangeOutlineLevel(1);
        }

        /// <summary>
        /// Entire columns shift right and entire rows shift down. A whole-sheet range, which is
        /// both, or a plain block of cells throws.
        /// </summary>
        public void Insert()
        {
            if (area.IsEntireColumn())
            {
                if (!area.IsEntireRow())
                {
                    Insert(InsertShiftDirection.Right);
                    return;
                }
            }
            else if (area.IsEntireRow())
            {
                Insert(InsertShiftDirection.Down);
                return;
            }
            throw new InvalidOperationException("IRange.Insert must be performed on entire rows or entire columns.");
        }

        /// <summary>
        /// This method always throws. Callers use it as a guard.
        /// </summary>
        private void ThrowIfFiltered()
        {
            throw new InvalidOperationException("Unable to perform operation on filtered rows.");
        }

        public void Insert(InsertShiftDirection shiftDirection)
        {
            EnsureEditable();
            EnsureSingleArea();
            worksheet.ThrowIfProtected();
            bool fits;
            global::CellRange saved = area;
            try
            {
                switch (shiftDirection)
                {
                    case InsertShiftDirection.Right:
                        // With autofilter active, a right shift is only allowed on entire columns.
                        if (worksheet.autoFilterActive && !area.IsEntireColumn())
                            ThrowIfFiltered();
                        // The area is stretched to the last column so PrepareEdit checks every
                        // cell that will shift, not only the inserted block. It is restored before
                        // the fit test.
                        area.SetLastColumn(16383);
                        PrepareEdit(true, false, true, false);
                        area.SetLastColumn(saved.LastColumn());
                        // The columns that would be pushed off the sheet must be empty. For
                        // example, inserting 3 columns checks columns 16381 to 16383 across the
                        // area's rows.
                        fits = worksheet.IsRangeEmpty(area.FirstRow(), 16384 - area.ColumnCount(), area.LastRow(), 16383);
                        break;
                    case InsertShiftDirection.Down:
                        if (worksheet.autoFilterActive)
                        {
                            if (!area.IsEntireRow())
                                ThrowIfFiltered();
                            // When CountFilterRows returns a positive count, the insert is limited
                            // to that many rows, starting at the first row.
                            int filterRows = worksheet.CountFilterRows(area.FirstRow(), area.LastRow());
                            if (filterRows > 0)
                                area.SetLastRow(area.FirstRow() + filterRows - 1);
                        }
                        int lastRow = area.LastRow();
                        area.SetLastRow(1048575);
                        PrepareEdit(true, false, true, false);
                        area.SetLastRow(lastRow);
                        // Inserting 2 rows checks rows 1048574 to 1048575 across the area's
                        // columns.
                        fits = worksheet.IsRangeEmpty(1048576 - area.RowCount(), area.FirstColumn(), 1048575, area.LastColumn());
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Invalid InsertShiftDirection");
                }
                if (!fits)
                    throw new InvalidOperationException("Insert would force values beyond worksheet bounds.");
                worksheet.InsertCells(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), shiftDirection);
                NotifyChanged(ChangeKind.Structure);
            }
            finally
            {
                // The area was changed in place above, so it is put back here even when a check or
                // the insert throws.
                area = saved;
            }
        }

        /// <summary>
        /// range2 must be a CellRange, or the cast throws. Returns null when the sheets differ or
        /// nothing overlaps.
        /// </summary>
        public IRange Intersect(IRange range2)
        {
            CellRange other = (CellRange)range2;
            if (worksheet == other.worksheet)
            {
                // A sum of 2 means both are single areas, which take the fast path.
                if (AreaCount + other.AreaCount == 2)
                {
                    global::CellRange result = area;
                    if (result.IntersectWith(other.area))
                    {
                        result.UpdateShape();
                        return new CellRange(worksheet, result);
                    }
                }
                else
                {
                    AreaSet set = new AreaSet(1048575, 16383);
                    set.Add(this);
                    AreaSet otherSet = new AreaSet(1048575, 16383);
                    otherSet.Add(other);
                    set.IntersectWith(otherSet);
                    if (set.Count() != 0)
                        return Create(worksheet, set);
                }
            }
            return null;
        }

        public void Merge()
        {
            EnsureEditable();
            SetMerged(true);
        }

        /// <summary>
        /// Every area moves by the same amount, and the flags are kept. If any moved area is
        /// invalid, such as offsetting row 0 by -1, the call throws.
        /// </summary>
        public IRange Offset(int row, int col)
        {
            global::CellRange[] areas = GetAreas();
            if (areas == null)
            {
                global::CellRange moved = area;
                moved.Move(row, col);
                if (moved.IsValid())
                    return new CellRange(worksheet, moved, GetAreaFlags());
            }
            else
            {
                global::CellRange[] movedAreas = new global::CellRange[areas.Length];
                bool valid = true;
                for (int i = 0; i < areas.Length; i++)
                {
                    global::CellRange movedArea = areas[i];
                    movedArea.Move(row, col);
                    valid &= movedArea.IsValid();
                    movedAreas[i] = movedArea;
                }
                if (valid)
                    return new MultiAreaRange(worksheet, movedAreas, GetAreaFlags());
            }
            throw new InvalidOperationException("Invalid range.");
        }

        public void SaveAs(string filename, FileFormat fileFormat)
        {
            worksheet.Owner.SaveRange(worksheet, this, filename, fileFormat);
        }

        public byte[] SaveToMemory(FileFormat fileFormat)
        {
            return worksheet.Owner.SaveRange(worksheet, this, fileFormat);
        }

        public void SaveToStream(Stream stream, FileFormat fileFormat)
        {
            worksheet.Owner.SaveRange(worksheet, this, stream, fileFormat);
        }

        public void Select()
        {
            worksheet.sheetOptions.RangeSelection = this;
        }

        public void Sort(SortOrientation orientation, bool caseSensitive, params SortKey[] keys)
        {
            EnsureEditable();
            EnsureSingleArea();
            PrepareEdit(false, true, false, true);
            worksheet.ValidateSortRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
            // Sort keys are zero-based offsets inside the range. With row orientation they index
            // columns, so 4 columns allow keys 0 to 3.
            int maxKey = (orientation == SortOrientation.Rows ? ColumnCount : RowCount) - 1;
            for (int i = 0; i < keys.Length; i++)
            {
                SortKey key = keys[i];
                if (key.Key < 0 || key.Key > maxKey)
                    throw new ArgumentOutOfRangeException("Invalid sort key index.");
            }
            // Keys are validated before BeginUpdate, so a bad key throws before anything is
            // sorted. EndUpdate in the finally block always pairs with BeginUpdate.
            GetWorkbookImpl().BeginUpdate();
            try
            {
                PrepareEdit(false);
                bool filtered = false;
                bool sorted = new RowIndex.SortComparer(worksheet, area, orientation, caseSensitive, keys).Sort(ref filtered);
                worksheet.SetRangeFlag(area.FirstColumn(), area.LastColumn(), sorted);
                NotifyChanged(ChangeKind.Values);
                if (filtered)
                    GetNotifier().Raise(NotificationKind.Sorted);
            }
            finally
            {
                GetWorkbookImpl().EndUpdate();
            }
        }

        /// <summary>
        /// A range on another sheet returns this unchanged, where Intersect returns null. An empty
        /// difference returns null.
        /// </summary>
        public IRange Subtract(IRange range2)
        {
            if (worksheet == range2.Worksheet)
            {
                AreaSet set = new AreaSet(1048575, 16383);
                set.Add(this);
                set.Subtract((CellRange)range2);
                if (!set.IsEmpty())
                    return Create(worksheet, set);
                return null;
            }
            return this;
        }

        public void Table(IRange rowInput, IRange columnInput)
        {
            EnsureEditable();
            EnsureSingleArea();
            // The results start one row and one column inside the range, so A1:D5 gives B2:D5.
            if (area.RowCount() < 2 || area.ColumnCount() < 2)
                throw new ArgumentException("Data table requires at least two rows and two columns.");
            int firstRow = area.FirstRow() + 1;
            int firstColumn = area.FirstColumn() + 1;
            worksheet.PrepareEdit(true, false, true, true, firstRow, firstColumn, area.LastRow(), area.LastColumn());
            CellReference rowCell = default(CellReference);
            CellReference columnCell = default(CellReference);
            bool hasRowInput = false;
            bool hasColumnInput = false;
            CellRange rowRange = (CellRange)rowInput;
            CellRange columnRange = (CellRange)columnInput;
            if (rowRange != null)
            {
                hasRowInput = true;
                // Only the first cell of an input range is used. EnsureSingleCell then throws if
                // the range is larger.
                rowCell = new CellReference(rowRange.area.FirstRow(), rowRange.area.FirstColumn());
                rowRange.EnsureSingleCell();
                if (columnRange != null)
                {
                    hasColumnInput = true;
                    columnCell = new CellReference(columnRange.area.FirstRow(), columnRange.area.FirstColumn());
                    columnRange.EnsureSingleCell();
                }
            }
            else if (columnRange != null)
            {
                hasColumnInput = true;
                rowCell = new CellReference(columnRange.area.FirstRow(), columnRange.area.FirstColumn());
                columnRange.EnsureSingleCell();
            }
            else
            {
                // At least one of rowInput and columnInput must be non-null.
                throw new ArgumentException("At least one input cell must be specified.");
            }
            int lastRow = area.LastRow();
            int lastColumn = area.LastColumn();
            // Any existing data table in the target is cleared before the new one is set.
            worksheet.ClearDataTableArea(firstRow, firstColumn, lastRow, lastColumn);
            worksheet.SetRangeFlag(firstColumn, lastColumn, true);
            FormulaHelper.ArgumentInfo formula = worksheet.GetCalcEngine().CreateDataTable(worksheet, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, rowCell, columnCell, hasRowInput, hasColumnInput, false, false);
            worksheet.SetDataTable(formula, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, true);
            NotifyChanged(ChangeKind.Values);
        }

        public void Ungroup()
        {
            EnsureEditable();
            ChangeOutlineLevel(-1);
        }

        /// <summary>
        /// Unlike Intersect and Subtract, a range on another sheet throws here.
        /// </summary>
        public IRange Union(IRange range2)
        {
            EnsureSameSheet(range2);
            AreaSet set = new AreaSet(1048575, 16383);
            set.Add(this);
            set.Add((CellRange)range2);
            return Create(worksheet, set);
        }

        public void UnMerge()
        {
            EnsureEditable();
            SetMerged(false);
        }

        #endregion

        #region Constructors

        internal CellRange(Worksheet worksheet, int row, int column)
        {
            area.First.SetRow(row);
            area.Last.SetRow(row);
            area.First.SetColumn(column);
            area.Last.SetColumn(column);
            this.worksheet = worksheet;
        }

        internal CellRange(Worksheet worksheet, global::CellRange area)
        {
            this.area = area;
            this.worksheet = worksheet;
        }

        internal CellRange(Worksheet worksheet, global::CellRange area, AreaFlags flags)
        {
            this.worksheet = worksheet;
            this.area = area;
            SetAreaFlags(flags);
        }

        /// <summary>
        /// Copies the bounds only, not the area flags.
        /// </summary>
        private CellRange(Worksheet worksheet, CellRange other)
        {
            this.worksheet = worksheet;
            area = other.area;
        }

        #endregion

        #region Factories

        /// <summary>
        /// Only the multi-area path keeps the area flags, and it requires this to be a
        /// MultiAreaRange.
        /// </summary>
        internal CellRange CopyToWorksheet(Worksheet target)
        {
            if (AreaCount == 1)
                return new CellRange(target, this);
            return new MultiAreaRange(target, ((MultiAreaRange)this).GetAreas(), GetAreaFlags());
        }

        internal static CellRange Create(Worksheet worksheet, List<global::CellRange> areas)
        {
            return new MultiAreaRange(worksheet, areas.ToArray());
        }

        /// <summary>
        /// The set must hold at least one area. One area gives a plain CellRange, and more are
        /// copied in cursor order.
        /// </summary>
        internal static CellRange Create(Worksheet worksheet, AreaSet set)
        {
            AreaSet.RangeCursor cursor = new AreaSet.RangeCursor(set);
            int count = set.Count();
            // The cursor has to be advanced once before the first area can be read.
            cursor.MoveNext();
            global::CellRange first;
            cursor.GetCurrent(out first);
            if (count == 1)
                return new CellRange(worksheet, first);
            global::CellRange[] areas = new global::CellRange[count];
            areas[0] = first;
            int index = 1;
            while (cursor.MoveNext())
                cursor.GetCurrent(out areas[index++]);
            return new MultiAreaRange(worksheet, areas);
        }

        /// <summary>
        /// The text is split on spaces, and each piece is parsed as an A1 reference. Pieces that
        /// fail are reported through ReportParseError and left out. One result gives a CellRange,
        /// and more give a multi-area range. Uses the book's shared parseBuffer.
        /// </summary>
        internal static CellRange Parse(Worksheet worksheet, ParseContext context, string text)
        {
            global::CellRange first = default(global::CellRange);
            List<global::CellRange> areas = null;
            int position = 0;
            int found = 0;
            BookCore book = worksheet.Book;
            while (position < text.Length)
            {
                book.parseBuffer.SetLength(0);
                global::CellRange parsed;
                NumberParser parser;
                do
                {
                    // A space ends the piece and is not stored.
                    char c = text[position++];
                    if (c == ' ')
                        break;
                    book.parseBuffer.Append(c);
                } while (position != text.Length);
                parser = new NumberParser(context, book.parseBuffer);
                if (parser.TryParseRange(0, 0, out parsed, ReferenceStyle.A1, false, false))
                {
                    if (found == 0)
                    {
                        first = parsed;
                    }
                    else
                    {
                        // The list is created on the second area, with the first added at the
                        // front, so the area order follows the text.
                        if (areas == null)
                        {
                            areas = new List<global::CellRange>();
                            areas.Add(first);
                        }
                        areas.Add(parsed);
                    }
                    found++;
                }
                else
                {
                    book.ReportParseError();
                }
            }
            if (found == 1)
                return new CellRange(worksheet, first);
            return Create(worksheet, areas);
        }

        #endregion

        #region Properties

        internal bool IsEntireColumns
        {
            get { return (GetAreaFlags() & AreaFlags.EntireColumns) != 0; }
        }

        internal bool IsEntireRows
        {
            get { return (GetAreaFlags() & AreaFlags.EntireRows) != 0; }
        }

        internal bool IsSingleCell
        {
            // A range with several areas never counts as a single cell, even if every area is a
            // single cell.
            get { return area.IsSingleCell() && GetAreas() == null; }
        }

        internal ParseContext NameContext
        {
            get { return worksheet.GetNameContext(); }
        }

        internal virtual int AreaCount
        {
            get { return 1; }
        }

        internal Worksheet OwnerWorksheet
        {
            get { return worksheet; }
        }

        #endregion

        #region Helpers

        internal void EnsureSingleActiveCell()
        {
            if (!IsSingleCell)
                throw new InvalidOperationException("Active cell range must be a single cell.");
        }

        internal void EnsureSameSheet(IRange range)
        {
            if (worksheet != range.Worksheet)
                throw new InvalidOperationException("Unable to perform operation on separate sheets.");
        }

        internal void PrepareRows()
        {
            worksheet.PrepareRows(area.FirstRow(), area.LastRow());
            // Area 0 was handled above through area.
            for (int i = 1; i < AreaCount; i++)
            {
                global::CellRange range = GetAreaRange(i);
                worksheet.PrepareRows(range.FirstRow(), range.LastRow());
            }
        }

        internal bool Contains(int row, int column)
        {
            if (area.Contains(row, column))
                return true;
            global::CellRange[] areas = GetAreas();
            if (areas != null)
            {
                // Index 0 is area, which was already checked.
                int i = 0;
                while (++i < areas.Length)
                {
                    if (areas[i].Contains(row, column))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The search starts at areaIndex and wraps around, so a caller going through cells in
        /// order usually hits on the first try. areaIndex must be in 0 to AreaCount-1 on entry, and
        /// it is updated only on success. With 3 areas and a start of 2, it checks 2, then 0, then
        /// 1.
        /// </summary>
        internal bool FindAreaContaining(int row, int column, ref int areaIndex)
        {
            int index = areaIndex;
            int count = AreaCount;
            do
            {
                if (GetAreaRange(index).Contains(row, column))
                {
                    areaIndex = index;
                    return true;
                }
                if (++index == count)
                    index = 0;
            } while (index != areaIndex);
            return false;
        }

        /// <summary>
        /// Areas are compared in order, so the same areas in a different order count as not the
        /// same. Index 0 is compared through area above, which is why the loop starts at 1.
        /// </summary>
        internal bool SameAs(CellRange other)
        {
            if (area.SameAs(ref other.area) && GetAreaFlags() == other.GetAreaFlags() && worksheet == other.worksheet)
            {
                global::CellRange[] areas = GetAreas();
                global::CellRange[] otherAreas = other.GetAreas();
                if (areas != null)
                {
                    if (otherAreas != null && areas.Length == otherAreas.Length)
                    {
                        for (int i = 1; i < areas.Length; i++)
                        {
                            if (!areas[i].SameAs(ref otherAreas[i]))
                                return false;
                        }
                        return true;
                    }
                }
                else if (otherAreas == null)
                {
                    return true;
                }
            }
            return false;
        }

        internal CellRange Normalized()
        {
            global::CellRange[] areas = GetAreas();
            global::CellRange[] normalizedAreas;
            if (areas == null)
            {
                global::CellRange normalized = area;
                normalized.Normalize();
                return new CellRange(worksheet, normalized, GetAreaFlags());
            }
            normalizedAreas = new global::CellRange[areas.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                global::CellRange normalizedArea = areas[i];
                normalizedArea.Normalize();
                normalizedAreas[i] = normalizedArea;
            }
            return new MultiAreaRange(worksheet, normalizedAreas, GetAreaFlags());
        }

        /// <summary>
        /// Does nothing unless the source is in this book, that book is open and still holds the
        /// source sheet. Only the first area of each range is used.
        /// </summary>
        internal void CopyFrom(CellRange source)
        {
            BookCore book = worksheet.Book;
            if (source.GetWorkbookImpl() == book && book.IsOpen((IWorkbook)source.worksheet.Owner) && source.worksheet.Owner.ContainsWorksheet(source.worksheet))
            {
                new FormulaHelper.RangeCopy(source.worksheet, source.area.FirstRow(), source.area.FirstColumn(), source.area.LastRow(), source.area.LastColumn(), worksheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()).Execute();
            }
        }

        /// <summary>
        /// Runs only on sheets with protected contents. Formula cells become unlocked and hidden.
        /// </summary>
        internal void UpdateProtectedCells()
        {
            if (worksheet.ProtectContents)
            {
                CellRangeCursor cursor = new CellRangeCursor(this, false);
                while (cursor.Current() != null)
                {
                    if (cursor.Current().HasFormula())
                    {
                        CellFormatEntry format = cursor.GetCellFormat();
                        format.SetLocked(false);
                        format.SetHidden(true);
                    }
                    cursor.WriteCurrentCell();
                }
            }
        }

        /// <summary>
        /// Entire rows or columns are clipped to the used range so the export does not run to the
        /// sheet edge. Recalculate runs first, before usedRange2 is read.
        /// </summary>
        internal string ExportText()
        {
            global::CellRange range = area;
            if (range.IsEntireColumn() || range.IsEntireRow())
            {
                worksheet.Recalculate();
                if (range.IsEntireColumn())
                    range.SetLastRow(worksheet.usedRange2.LastRow());
                if (range.IsEntireRow())
                    range.SetLastColumn(worksheet.usedRange2.LastColumn());
            }
            return worksheet.ExportRangeText(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
        }

        internal WidthConverter GetWidthConverter()
        {
            return worksheet.GetWidthConverter();
        }

        /// <summary>
        /// Index 0 is held in area, and later indexes come from the areas array.
        /// </summary>
        internal global::CellRange GetAreaRange(int index)
        {
            if (index != 0)
                return GetAreas()[index];
            return area;
        }

        /// <summary>
        /// A delta of +1 groups and -1 ungroups. When the range is both entire rows and entire
        /// columns, both directions are changed. Outline symbols are made visible even when the
        /// call then throws because no level changed.
        /// </summary>
        internal void ChangeOutlineLevel(int delta)
        {
            EnsureSingleArea();
            EnsureRowsOrColumns();
            worksheet.ThrowIfProtected();
            bool changed = false;
            if (IsEntireColumns)
            {
                changed = worksheet.ChangeOutlineLevel(ref worksheet.columnFlags, area.FirstColumn(), area.LastColumn(), delta);
                worksheet.windowOptions.SetColumnOutlinesVisible(true);
            }
            if (IsEntireRows)
            {
                changed |= worksheet.ChangeOutlineLevel(ref worksheet.rowFlags, area.FirstRow(), area.LastRow(), delta);
                worksheet.windowOptions.SetRowOutlinesVisible(true);
            }
            if (!changed)
                throw new InvalidOperationException("Outline level cannot be set " + (delta > 0 ? "higher." : "lower."));
            NotifyChanged(ChangeKind.Outline);
        }

        /// <summary>
        /// Existing merges that touch each area are removed first, whether merging or unmerging.
        /// Merging then keeps one value in the top-left cell and clears the rest of each area.
        /// </summary>
        internal void SetMerged(bool merge)
        {
            EnsureCellsOnly();
            EnsureNoSingleCells();
            PrepareEdit(true, true, true, true);
            int areaIndex = 0;
            global::CellRange range;
            int row, column;
            ChangeKind change;
            do
            {
                range = GetAreaRange(areaIndex);
                worksheet.RemoveMergedCells(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
                if (merge)
                {
                    worksheet.pageBreaks.Add(range);
                    if (range.RowCount() > 1 || range.ColumnCount() > 1)
                    {
                        if (range.RowCount() > 1)
                        {
                            // The cells below the top-left cell in the first column. Together with
                            // the block cleared next, this covers every cell except the top-left
                            // one. For A1:C3, this is A2:A3 and then B1:C3.
                            worksheet.ClearValues(range.FirstRow() + 1, range.FirstColumn(), range.LastRow(), range.FirstColumn());
                            worksheet.ClearComments(range.FirstRow() + 1, range.FirstColumn(), range.LastRow(), range.FirstColumn());
                            worksheet.ClearHyperlinks(range.FirstRow() + 1, range.FirstColumn(), range.LastRow(), range.FirstColumn());
                        }
                        if (range.ColumnCount() > 1)
                        {
                            worksheet.ClearValues(range.FirstRow(), range.FirstColumn() + 1, range.LastRow(), range.LastColumn());
                            worksheet.ClearComments(range.FirstRow(), range.FirstColumn() + 1, range.LastRow(), range.LastColumn());
                            worksheet.ClearHyperlinks(range.FirstRow(), range.FirstColumn() + 1, range.LastRow(), range.LastColumn());
                        }
                        for (row = range.FirstRow(); row <= range.LastRow(); row++)
                        {
                            for (column = range.FirstColumn(); column <= range.LastColumn(); column++)
                            {
                                // The scan runs row by row and stops at the first cell that has a
                                // value. That value is copied to the top-left cell unless it is
                                // already there.
                                if (worksheet.HasValue(row, column))
                                {
                                    if (row != range.FirstRow() || column != range.FirstColumn())
                                    {
                                        change = ChangeKind.None;
                                        worksheet.CopyCells(worksheet, row, column, row, column, range.FirstRow(), range.FirstColumn(), range.FirstRow(), range.FirstColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, true, true, false);
                                    }
                                    // Setting row to LastRow and breaking ends the outer loop
                                    // after its increment, so at most one value is ever moved.
                                    row = range.LastRow();
                                    break;
                                }
                            }
                        }
                        if (range.RowCount() > 1)
                            worksheet.ClearRegion(range.FirstRow() + 1, range.FirstColumn(), range.LastRow(), range.FirstColumn(), true);
                        if (range.ColumnCount() > 1)
                            worksheet.ClearRegion(range.FirstRow(), range.FirstColumn() + 1, range.LastRow(), range.LastColumn(), true);
                        worksheet.ResolveBorders(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
                    }
                }
                areaIndex++;
            } while (areaIndex < AreaCount);
            NotifyChanged(ChangeKind.Values);
        }

        internal void NotifyChanged(ChangeKind kind)
        {
            worksheet.OnRangeChanged(this, kind);
        }

        internal void Refresh()
        {
            worksheet.InvalidateRange(this);
        }

        private Cell EnsureCharacters()
        {
            if (charactersCache == null)
                charactersCache = new Cell(this);
            return charactersCache;
        }

        private void ResetCellStates()
        {
            if (worksheet.HasCachedStates())
            {
                for (int i = 0; i < AreaCount; i++)
                {
                    global::CellRange range = GetAreaRange(i);
                    worksheet.ClearRange(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
                }
            }
        }

        /// <summary>
        /// Bounds are checked and each area is prepared in turn, with the results combined.
        /// SingleArea is cleared once a second area is seen.
        /// </summary>
        internal CopyFlags PrepareEdit(bool checkArrays, bool checkTables, bool checkMerges, bool checkFilters)
        {
            RangeChecks.CheckBounds(area.LastRow(), area.LastColumn());
            CopyFlags result = worksheet.PrepareEdit(checkArrays, checkTables, checkMerges, checkFilters, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
            for (int i = 1; i < AreaCount; i++)
            {
                global::CellRange range = GetAreaRange(i);
                RangeChecks.CheckBounds(range.LastRow(), range.LastColumn());
                result |= worksheet.PrepareEdit(checkArrays, checkTables, checkMerges, checkFilters, range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn());
                result &= ~CopyFlags.SingleArea;
            }
            return result;
        }

        private void EnsureEditable()
        {
            worksheet.CheckCanEdit();
        }

        private void EnsureCellsOnly()
        {
            if ((GetAreaFlags() & (AreaFlags.EntireColumns | AreaFlags.EntireRows)) != 0)
                throw new InvalidOperationException("Operation is not valid for entire rows or columns.");
        }

        private void EnsureNoSingleCells()
        {
            bool hasSingleCell = area.IsSingleCell();
            if (GetAreas() != null)
            {
                for (int i = 1; i < GetAreas().Length; i++)
                    hasSingleCell |= GetAreas()[i].IsSingleCell();
            }
            if (hasSingleCell)
                throw new InvalidOperationException("Operation is not valid for single cells.");
        }

        internal void EnsureSingleCell()
        {
            EnsureCellsOnly();
            if (!IsSingleCell)
                throw new InvalidOperationException("Operation is valid only for single cells.");
        }

        /// <summary>
        /// The product is 1 only for one area that is one column wide.
        /// </summary>
        private void EnsureSingleColumn()
        {
            if (AreaCount * area.ColumnCount() != 1)
                throw new InvalidOperationException("Operation is valid only for single columns.");
        }

        private void EnsureSingleRow()
        {
            if (AreaCount * area.RowCount() != 1)
                throw new InvalidOperationException("Operation is valid only for single rows.");
        }

        internal void EnsureSingleArea()
        {
            if (AreaCount != 1)
                throw new InvalidOperationException("Operation is invalid for multiple areas.");
        }

        private void EnsureRowsOrColumns()
        {
            if ((GetAreaFlags() & (AreaFlags.EntireColumns | AreaFlags.EntireRows)) == 0)
                throw new InvalidOperationException("Operation is valid only for rows or columns.");
        }

        /// <summary>
        /// Checks the paste destination against the source size, after transpose swaps rows and
        /// columns. With autofilter active, only visible rows are counted, and zero visible rows
        /// returns false with noVisibleRows set. A destination that is an exact multiple is left as
        /// it is and returns false. Otherwise it is cut to exactly the source size from its
        /// top-left cell and returns true. A 2x3 source with a 5x3 destination becomes 2x3, while
        /// 4x6 stays as it is.
        /// </summary>
        private bool FitDestination(ref global::CellRange destination, bool transpose, out bool noVisibleRows)
        {
            noVisibleRows = false;
            int rows = area.RowCount();
            int columns = area.ColumnCount();
            if (worksheet.autoFilterActive)
            {
                rows = worksheet.CountVisible(ref worksheet.rowFlags, area.FirstRow(), area.LastRow());
                if (rows == 0)
                {
                    noVisibleRows = true;
                    return false;
                }
            }
            if (transpose)
            {
                int swap = rows;
                rows = columns;
                columns = swap;
            }
            if (destination.RowCount() % rows != 0 || destination.ColumnCount() % columns != 0)
            {
                int lastRow = destination.FirstRow() + rows - 1;
                int lastColumn = destination.FirstColumn() + columns - 1;
                // Throws when the fitted destination would reach past the sheet bounds.
                RangeChecks.CheckCell(lastRow, lastColumn);
                destination.SetLastRow(lastRow);
                destination.SetLastColumn(lastColumn);
                return true;
            }
            return false;
        }

        internal void WriteAddresses(OutputWriter writer)
        {
            BookCore book = worksheet.GetBook();
            bool first = true;
            for (int i = 0; i < AreaCount; i++)
            {
                global::CellRange range = GetAreaRange(i);
                if (first)
                    first = false;
                else
                    writer.GetXmlWriter().WriteString(" ");
                writer.WriteValue(book.FormatReference(range.FirstRow(), range.FirstColumn(), range.LastRow(), range.LastColumn()));
            }
        }

        /// <summary>
        /// Walks the columns one run at a time. next is clipped to the end of both the width run
        /// and the flag run, so each step stays inside a single run of each list. It stops at the
        /// first width that differs and returns the first width it found.
        /// </summary>
        private double GetColumnWidth(out bool uniform)
        {
            WidthConverter converter = GetWidthConverter();
            int column = area.FirstColumn();
            int lastColumn = area.LastColumn();
            int width = -1;
            uniform = true;
            int areaIndex = 0;
            while (true)
            {
                int next = lastColumn + 1;
                int runFirst, runLast, runWidth;
                worksheet.ColumnFormats.GetRun(column, out runFirst, out runLast, out runWidth);
                if (next > runLast + 1)
                    next = runLast + 1;
                int flags;
                worksheet.columnFlags.GetRun(column, out runFirst, out runLast, out flags);
                if ((flags & 8) != 0)
                    runWidth = 0;
                if (next > runLast + 1)
                    next = runLast + 1;
                if (width != runWidth)
                {
                    if (width == -1)
                    {
                        width = runWidth;
                    }
                    else
                    {
                        uniform = false;
                        break;
                    }
                }
                if ((column = next) > lastColumn)
                {
                    global::CellRange[] areas = GetAreas();
                    if (areas == null)
                        break;
                    if (++areaIndex == areas.Length)
                        break;
                    column = areas[areaIndex].FirstColumn();
                    lastColumn = areas[areaIndex].LastColumn();
                }
            }
            return converter.ToWidth(width);
        }

        private IRange ExpandTo(AreaFlags flags)
        {
            global::CellRange[] areas = GetAreas();
            global::CellRange[] expandedAreas;
            if (areas == null)
            {
                global::CellRange expanded = area;
                if ((flags & AreaFlags.EntireRows) != 0)
                    expanded.ExpandToEntireRows();
                if ((flags & AreaFlags.EntireColumns) != 0)
                    expanded.ExpandToEntireColumns();
                return new CellRange(worksheet, expanded, flags);
            }
            expandedAreas = new global::CellRange[areas.Length];
            ArrayUtil.Copy(areas, expandedAreas, areas.Length);
            for (int i = 0; i < expandedAreas.Length; i++)
            {
                if ((flags & AreaFlags.EntireRows) != 0)
                    expandedAreas[i].ExpandToEntireRows();
                if ((flags & AreaFlags.EntireColumns) != 0)
                    expandedAreas[i].ExpandToEntireColumns();
            }
            return new MultiAreaRange(worksheet, expandedAreas, flags);
        }

        /// <summary>
        /// Reads the outline level from the low three bits, so it is in 0 to 7. Columns are read
        /// first, then rows, and both are compared with the first level found. Any difference sets
        /// uniform to false. With neither flag set, it returns 0 and uniform is false.
        /// </summary>
        private int GetOutlineLevel(out bool uniform)
        {
            bool found = uniform = false;
            int level = 0;
            for (int pass = 0; pass < 2; pass++)
            {
                int index, last;
                RunList flags;
                if (pass == 0)
                {
                    if (!IsEntireColumns)
                        continue;
                    index = area.FirstColumn();
                    last = area.LastColumn();
                    flags = worksheet.columnFlags;
                }
                else
                {
                    if (!IsEntireRows)
                        continue;
                    index = area.FirstRow();
                    last = area.LastRow();
                    flags = worksheet.rowFlags;
                }
                int areaIndex = 0;
                while (true)
                {
                    if (found)
                    {
                        if (level != (flags.GetValue(index) & 7))
                        {
                            uniform = false;
                            break;
                        }
                    }
                    else
                    {
                        level = flags.GetValue(index) & 7;
                        found = uniform = true;
                    }
                    // NextIndex moves in whole runs, so a run of equal flags is read once.
                    index = flags.NextIndex(index);
                    if (index > last)
                    {
                        global::CellRange[] areas = GetAreas();
                        if (areas == null)
                            break;
                        if (++areaIndex == areas.Length)
                            break;
                        if (pass == 0)
                        {
                            index = areas[areaIndex].FirstColumn();
                            last = areas[areaIndex].LastColumn();
                        }
                        else
                        {
                            index = areas[areaIndex].FirstRow();
                            last = areas[areaIndex].LastRow();
                        }
                    }
                }
            }
            return level;
        }

        /// <summary>
        /// Same run walk as the column width, across all areas. The stored height is divided by 20,
        /// so a stored 300 gives 15.0.
        /// </summary>
        private double GetRowHeight(out bool uniform)
        {
            int row = area.FirstRow();
            int lastRow = area.LastRow();
            int height = -1;
            uniform = true;
            int areaIndex = 0;
            while (true)
            {
                int next = lastRow + 1;
                int runFirst, runLast, runHeight, flags;
                worksheet.rowFlags.GetRun(row, out runFirst, out runLast, out flags);
                if (next > runLast + 1)
                    next = runLast + 1;
                if ((flags & 8) == 0)
                {
                    if ((flags & 288) == 0)
                        worksheet.UpdateRowHeights(row, Math.Min(lastRow, runLast), runLast);
                    worksheet.ColumnFlags.GetRun(row, out runFirst, out runLast, out runHeight);
                    if (next > runLast + 1)
                        next = runLast + 1;
                }
                else
                {
                    runHeight = 0;
                }
                if (height != runHeight)
                {
                    if (height == -1)
                    {
                        height = runHeight;
                    }
                    else
                    {
                        uniform = false;
                        break;
                    }
                }
                if ((row = next) > lastRow)
                {
                    global::CellRange[] areas = GetAreas();
                    if (areas == null)
                        break;
                    if (++areaIndex == areas.Length)
                        break;
                    row = areas[areaIndex].FirstRow();
                    lastRow = areas[areaIndex].LastRow();
                }
            }
            return height / 20d;
        }

        private void SetColumnWidth(double columnWidth)
        {
            RangeChecks.CheckColumnWidth(columnWidth);
            worksheet.ThrowIfProtected();
            PrepareEdit(false, true, false);
            _ = worksheet.Owner;
            int width = GetWidthConverter().FromWidth(columnWidth);
            int column = area.FirstColumn();
            int lastColumn = area.LastColumn();
            int areaIndex = 0;
            int mask = -105;
            int bits = width == 0 ? 40 : 32;
            while (true)
            {
                // Only an area of exactly columns 0 to 16383 changes the sheet defaults and clears
                // the per-column formats. Any other area writes per-column widths, and a width of
                // 0 is never stored there.
                if (column != 0 || lastColumn != 16383)
                {
                    if (width != 0)
                        worksheet.ColumnFormats.SetRange(column, lastColumn, width);
                }
                else
                {
                    mask &= -33;
                    bits &= -33;
                    worksheet.columnFlags.SetDefault(worksheet.columnFlags.GetDefault() & mask | bits);
                    worksheet.ColumnFormats.Clear();
                    worksheet.ColumnFormats.SetDefault(width);
                    worksheet.hasSelectionRange = true;
                }
                worksheet.columnFlags.Update(column, lastColumn, mask, bits);
                global::CellRange[] areas = GetAreas();
                if (areas == null)
                    break;
                if (++areaIndex == areas.Length)
                    break;
                column = areas[areaIndex].FirstColumn();
                lastColumn = areas[areaIndex].LastColumn();
            }
            NotifyChanged(ChangeKind.Layout);
        }

        #endregion
    }
}
