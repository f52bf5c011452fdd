/*
 * Wraps a worksheet plus one or more rectangular areas and applies worksheet operations to them.
 * Index 0 is always the stored area field; higher indexes come from GetAreas, and the code treats
 * a null result from GetAreas as a single-area range. The factories build a plain CellRange for
 * one area and a MultiAreaRange for several, including from space-separated A1 text. The helpers
 * visit every area in index order, calling the matching worksheet method for each: checks before
 * an edit, row preparation, merging, protection and export.
 */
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
        /// Throws every time it is called; the caller decides whether filtered rows are present.
        /// </summary>
        private void ThrowIfFiltered()
        {
            throw new InvalidOperationException("Unable to perform operation on filtered rows.");
        }















        #endregion

        #region Constructors


        /// <summary>
        /// Leaves the area flags unset; use the three-argument overload to carry entire-row or
        /// entire-column flags.
        /// </summary>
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


        #endregion

        #region Factories

        /// <summary>
        /// Relies on any range with more than one area being a MultiAreaRange. Otherwise the cast
        /// throws InvalidCastException.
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
        /// Reads the first area before checking the count, so a one-area set returns a plain
        /// CellRange without allocating an array.
        /// </summary>
        internal static CellRange Create(Worksheet worksheet, AreaSet set)
        {
            AreaSet.RangeCursor cursor = new AreaSet.RangeCursor(set);
            int count = set.Count();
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
        /// Splits the text on single spaces and parses each token as an A1 range. For example,
        /// "A1:B2 C3" yields the two areas A1:B2 and C3. Tokens that fail to parse are reported to
        /// the book and skipped, so the result holds only the tokens that parsed. Returns null when
        /// none parse.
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
                // The book's shared parseBuffer is emptied before each token so characters from
                // the previous token do not carry over.
                book.parseBuffer.SetLength(0);
                global::CellRange parsed;
                NumberParser parser;
                do
                {
                    // A space ends the token and is consumed; reaching the end of the text also
                    // ends it.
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
                        // The list is created only on the second success and seeded with the first
                        // area, so a single match never allocates it.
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
            if (found == 0)
                return null;
            if (found == 1)
                return new CellRange(worksheet, first);
            return Create(worksheet, areas);
        }

        #endregion

        #region Properties




        /// <summary>
        /// Supplies the worksheet's name context, for use when references or names are resolved
        /// relative to this sheet.
        /// </summary>
        internal ParseContext NameContext
        {
            get { return worksheet.GetNameContext(); }
        }

        /// <summary>
        /// The base class reports one area, the one stored in the area field.
        /// </summary>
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


        /// <summary>
        /// Prepares the rows of every area, starting with the stored area at index 0.
        /// </summary>
        internal void PrepareRows()
        {
            worksheet.PrepareRows(area.FirstRow(), area.LastRow());
            for (int i = 1; i < AreaCount; i++)
            {
                global::CellRange range = GetAreaRange(i);
                worksheet.PrepareRows(range.FirstRow(), range.LastRow());
            }
        }


        /// <summary>
        /// Searches the areas in a circle, starting at the index passed in and wrapping to 0. With
        /// three areas and a start of 2, it checks 2, 0, then 1. On success the index is updated to
        /// the matching area; on failure it is left unchanged.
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
        /// Equal means the same worksheet, the same flags and the same areas in the same order.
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
                        // Starts at 1 because GetAreaRange answers index 0 from the area field,
                        // which was already compared above.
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

        /// <summary>
        /// Builds a new range from normalized copies of every area and keeps the current flags.
        /// </summary>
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
        /// Does nothing unless the worksheet protects its contents. Each formula cell is unlocked
        /// and hidden, and every visited cell is written back.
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
                    // Nothing else in the loop advances the cursor, so this call must move it on
                    // for the loop to end.
                    cursor.WriteCurrentCell();
                }
            }
        }

        /// <summary>
        /// Exports only the first area. An entire column or row is first cut to the used range,
        /// after a recalculation so that range is current. For example, entire column C is exported
        /// only down to the last used row.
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


        /// <summary>
        /// Index 0 never touches GetAreas, so this also works for single-area ranges where GetAreas
        /// is null.
        /// </summary>
        internal global::CellRange GetAreaRange(int index)
        {
            if (index != 0)
                return GetAreas()[index];
            return area;
        }


        /// <summary>
        /// For each area, any existing merges inside it are removed. Unmerging stops there; merging
        /// goes on to settle the area's contents, and a change notification is raised once at the
        /// end.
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
            // A do-while loop, so area 0 is always processed even if AreaCount were reported as
            // zero.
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
                        // Scans row by row for the first cell holding a value and copies it into
                        // the top-left cell unless it is already there. Setting row to LastRow
                        // before the break ends both loops after that first hit.
                        for (row = range.FirstRow(); row <= range.LastRow(); row++)
                        {
                            for (column = range.FirstColumn(); column <= range.LastColumn(); column++)
                            {
                                if (worksheet.HasValue(row, column))
                                {
                                    if (row != range.FirstRow() || column != range.FirstColumn())
                                    {
                                        change = ChangeKind.None;
                                        worksheet.CopyCells(worksheet, row, column, row, column, range.FirstRow(), range.FirstColumn(), range.FirstRow(), range.FirstColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref change, false, true, true, true, false);
                                    }
                                    row = range.LastRow();
                                    break;
                                }
                            }
                        }
                        // Everything except the top-left cell is cleared: the first column below
                        // the top row, then all columns to the right of the first.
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

        /// <summary>
        /// Routes the change through the worksheet so it is handled at sheet level.
        /// </summary>
        internal void NotifyChanged(ChangeKind kind)
        {
            worksheet.OnRangeChanged(this, kind);
        }

        internal void Refresh()
        {
            worksheet.InvalidateRange(this);
        }

        /// <summary>
        /// Creates the Cell wrapper on first use and reuses it afterwards.
        /// </summary>
        private Cell EnsureCharacters()
        {
            if (charactersCache == null)
                charactersCache = new Cell(this);
            return charactersCache;
        }

        /// <summary>
        /// Clears cached cell state over each area, but only when the worksheet holds cached
        /// states.
        /// </summary>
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
        /// Checks that each area is in bounds and lets the worksheet validate it against arrays,
        /// tables, merges and filters as requested. The flags returned for all areas are combined
        /// with OR.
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
                // SingleArea is removed as soon as a second area exists, even if every area
                // reported it.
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

        /// <summary>
        /// Throws if any area, not just the first, is a single cell.
        /// </summary>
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





        /// <summary>
        /// The reverse of EnsureCellsOnly: at least one of the entire-row or entire-column flags
        /// must be set.
        /// </summary>
        private void EnsureRowsOrColumns()
        {
            if ((GetAreaFlags() & (AreaFlags.EntireColumns | AreaFlags.EntireRows)) == 0)
                throw new InvalidOperationException("Operation is valid only for rows or columns.");
        }

        /// <summary>
        /// Decides whether the paste destination must be resized to the source's shape. Returns
        /// true when the destination was changed.
        /// </summary>
        private bool FitDestination(ref global::CellRange destination, bool transpose, out bool noVisibleRows)
        {
            noVisibleRows = false;
            int rows = area.RowCount();
            int columns = area.ColumnCount();
            // With AutoFilter active, only visible source rows count. If none are visible it
            // reports noVisibleRows and leaves the destination unchanged.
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
            // A destination that is an exact multiple of the source size is kept as is. Otherwise
            // it is resized from its top-left cell. For example, a 2x3 source pasted to the single
            // cell C5 gives 1 % 2 != 0, so the destination becomes C5:E6. A 4x6 destination would
            // be kept and false returned.
            if (destination.RowCount() % rows != 0 || destination.ColumnCount() % columns != 0)
            {
                int lastRow = destination.FirstRow() + rows - 1;
                int lastColumn = destination.FirstColumn() + columns - 1;
                // Checks the new bottom-right cell before the destination is changed.
                RangeChecks.CheckCell(lastRow, lastColumn);
                destination.SetLastRow(lastRow);
                destination.SetLastColumn(lastColumn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes each area's formatted reference, separated by single spaces.
        /// </summary>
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
        /// Expands copies of every area to entire rows and/or columns. The given flags replace the
        /// range's current flags instead of adding to them.
        /// </summary>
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




        #endregion
    }
}
