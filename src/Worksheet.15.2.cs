internal partial class Worksheet : 戅, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, 豱, SpreadsheetGear.ITab, 糣<Worksheet>
{
    internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IHyperlinks
    {
        private partial struct CellRangeCursor
        {
            /// <summary>
            /// Gives the worksheet of the range being walked, so callers use the same sheet the
            /// cursor writes into.
            /// </summary>
            internal Worksheet GetWorksheet() => range.worksheet;

            /// <summary>
            /// Exposes the stored format at the cursor position so callers can read or copy it
            /// before a new one is staged.
            /// </summary>
            internal CellFormat GetCurrentCell() => currentCell;

            /// <summary>
            /// Stages a pending format for the current cell from the owner's caz store, but only
            /// when the current row holds no entry of its own at 龻(). This keeps a format from caz
            /// when the cursor moves onto a position that has no row-level override.
            /// </summary>
            internal void EnsureColumnFormat()
            {
                if (ꊈ() && !ꆙ())
                {
                    // The length check comes before the index so that a row beyond the rows array
                    // counts as having no entry, instead of reading past the end.
                    if (黌() >= GetWorksheet().rows.Length || GetWorksheet().rows[黌()].ꆙ(龻()) == null)
                    {
                        CellFormat columnFormat = GetWorksheet().Owner.caz.ꆙ(龻());
                        // The return value is dropped; the call is made only to fill the
                        // cellFormat cache, so WriteCurrentCell later sees a non-null pending
                        // format and writes it.
                        if (columnFormat != null && !ReferenceEquals(columnFormat, currentCell))
                            GetCellFormat();
                    }
                }
            }

            /// <summary>
            /// Builds the row format from currentCell once and caches it in rowFormat;
            /// WriteCurrentCell folds it into the cell format and clears the cache, so the next
            /// position starts fresh.
            /// </summary>
            internal FontRecord GetRowFormat()
            {
                if (rowFormat != null)
                    return rowFormat;
                return rowFormat = range.worksheet.Owner.룰().黌(currentCell.ꂪ());
            }

            /// <summary>
            /// Creates the editable cellFormat from currentCell on first use and returns the same
            /// instance until WriteCurrentCell commits it and sets it back to null, so several
            /// edits at one position build up on one object.
            /// </summary>
            internal CellFormat GetCellFormat()
            {
                if (cellFormat != null)
                    return cellFormat;
                return cellFormat = formatFactory.黌(currentCell);
            }

            internal void SeekNextCell()
            {
                // Reads the store at currentColumn first; if that gives nothing, an area that is
                // not row-wise falls back to the cellStyles entry at the fixed index 16383, while
                // a row-wise area lets cellStore.鳮 move currentColumn forward and reads again only
                // when that call returns true. A null currentCell after this tells the Columns
                // phase and MoveToNextArea that no further column run exists, and they drop into
                // the Cells phase.
                Worksheet sheet = range.worksheet;
                currentCell = sheet.cellStore.ꆙ(currentColumn);
                if (currentCell != null)
                    return;
                if (!isRowWise)
                {
                    currentCell = sheet.cellStyles.ꆙ(16383);
                    return;
                }
                if (sheet.cellStore.鳮(ref currentColumn))
                    currentCell = sheet.cellStore.ꆙ(currentColumn);
            }

            /// <summary>
            /// Commits whatever format is pending at the cursor and moves on. The phases run Sheet,
            /// Rows, Columns (only when area cells are included), then Cells, and after that the
            /// next area. Each phase writes a whole run of equal entries at once, so one call can
            /// cover many rows or columns.
            /// </summary>
            internal void WriteCurrentCell()
            {
                Worksheet sheet = range.worksheet;
                // A pending row format is applied to the cell format before anything is stored:
                // GetCellFormat makes the cell format if needed, the converted row format is
                // applied, ꊈ(true) is set on it, and rowFormat is cleared so it is applied only
                // once.
                if (rowFormat != null)
                {
                    GetCellFormat().鳮(sheet.Owner.룰().ꂪ(rowFormat));
                    cellFormat.ꊈ(true);
                    rowFormat = null;
                }
                // The pending format is replaced by what formatFactory.ꂪ returns; the
                // ReferenceEquals tests against baseFormat below compare that returned instance.
                if (cellFormat != null)
                    cellFormat = formatFactory.ꂪ(cellFormat);
                int last;
                switch (phase)
                {
                    case CursorPhase.Cells:
                    {
                        int first, end;
                        CellFormat baseFormat;
                        CellFormat rowCellFormat = null;
                        // The run to write ends at the nearest run end among cellStore, the
                        // current row's record when the row exists, and caz when area cells are
                        // included, capped at the area's last column. Example: cellStore run ends
                        // at 20, row run at 12, area end 30, so last = 12.
                        sheet.cellStore.鳮(currentColumn, out first, out end, out baseFormat);
                        last = System.Math.Min(end, Bounds.ꠢ());
                        if (currentRow < sheet.rows.Length)
                        {
                            sheet.rows[currentRow].鳮(currentColumn, out first, out end, out rowCellFormat);
                            if (end < last)
                                last = end;
                        }
                        if (includeAreaCells)
                        {
                            // When area cells are included, the caz lookup overwrites baseFormat,
                            // so the caz format is the base that the pending format is compared
                            // with.
                            sheet.Owner.caz.鳮(currentColumn, out first, out end, out baseFormat);
                            if (end < last)
                                last = end;
                        }
                        // With no base from the stores, the row's style from cellStyles is the
                        // base.
                        if (baseFormat == null)
                            baseFormat = sheet.cellStyles.ꆙ(currentRow);
                        // While 鷝() holds, a run of more than one column is cut: a run that starts
                        // at or before the area's first column becomes one column, and a run that
                        // reaches the area end stops one column short. Example: currentColumn 5,
                        // area 3..10, last 10, so last = max(5, 9) = 9.
                        if (鷝() && last > currentColumn)
                        {
                            if (currentColumn <= Bounds.ꜳ())
                                last = currentColumn;
                            else if (last >= Bounds.ꠢ())
                                last = System.Math.Max(currentColumn, Bounds.ꠢ() - 1);
                        }
                        // A pending format that differs from the base is stored on the row over
                        // currentColumn..last; the row is first made to exist by sheet.鷝, and
                        // sheet.鳮 is then given the row by reference. When it matches the base but
                        // the row has its own entry, the row's span goes through 黌 instead.
                        if (cellFormat != null)
                        {
                            if (!ReferenceEquals(cellFormat, baseFormat))
                            {
                                sheet.鷝(currentRow);
                                sheet.rows[currentRow].鷝(currentColumn, last, cellFormat);
                                sheet.鳮(ref sheet.rows[currentRow], currentRow);
                                cellsWritten = true;
                            }
                            else if (rowCellFormat != null)
                            {
                                sheet.rows[currentRow].黌(currentColumn, last);
                                cellsWritten = true;
                            }
                            cellFormat = null;
                        }
                        else if (ReferenceEquals(rowCellFormat, baseFormat))
                        {
                            sheet.rows[currentRow].黌(currentColumn, last);
                            cellsWritten = true;
                        }
                        // The cursor stays on this row while columns remain, reloading the stored
                        // format at the new column and rechecking the caz format.
                        currentColumn = last + 1;
                        if (currentColumn <= Bounds.ꠢ())
                        {
                            currentCell = sheet.낉(currentColumn, currentRow);
                            EnsureColumnFormat();
                            return;
                        }
                        // The row is done; move down a row and start again at the area's first
                        // column unless the area is exhausted.
                        currentRow++;
                        if (currentRow <= Bounds.ꂪ())
                        {
                            bool pastEnd = false;
                            // When the finished row wrote nothing, lies beyond the rows array, and
                            // has the same cellStyles instance as the next row, the cursor jumps
                            // ahead to cellStyles.ꍷ(currentRow). Under 鷝() the jump is cut the
                            // same way as column runs. pastEnd stops the area when the jump lands
                            // after its last row.
                            if (!cellsWritten && currentRow - 1 >= sheet.rows.Length && ReferenceEquals(sheet.cellStyles.ꆙ(currentRow - 1), sheet.cellStyles.ꆙ(currentRow)))
                            {
                                int next = sheet.cellStyles.ꍷ(currentRow);
                                if (鷝())
                                {
                                    if (currentRow <= Bounds.龻() + 1)
                                        next = currentRow;
                                    else if (next >= Bounds.ꂪ() - 1)
                                        next = System.Math.Max(currentRow, Bounds.ꂪ() - 1);
                                }
                                currentRow = next;
                                pastEnd = next > Bounds.ꂪ();
                            }
                            if (!pastEnd)
                            {
                                // cellsWritten is reset per row so the skip test above looks only
                                // at the row just finished.
                                cellsWritten = false;
                                currentColumn = Bounds.ꜳ();
                                currentCell = sheet.낉(currentColumn, currentRow);
                                EnsureColumnFormat();
                                return;
                            }
                        }
                        // After the last row of an area that included area cells, cellStore.鳮 is
                        // given caz by reference with the area's column bounds, and caz.ꑦ() is
                        // called before the cursor moves to the next area.
                        if (includeAreaCells)
                        {
                            sheet.cellStore.鳮(ref sheet.Owner.caz, Bounds.ꜳ(), Bounds.ꠢ(), Bounds.ꜳ(), Bounds.ꠢ());
                            sheet.Owner.caz.ꑦ();
                        }
                        MoveToNextArea();
                        return;
                    }
                    // Columns phase: the run ends one before cellStore.ꍷ(currentColumn), cut the
                    // same way under 鷝().
                    case CursorPhase.Columns:
                        last = sheet.cellStore.ꍷ(currentColumn) - 1;
                        if (鷝() && last > currentColumn)
                        {
                            if (currentColumn <= Bounds.ꜳ())
                                last = currentColumn;
                            else if (last >= Bounds.ꠢ())
                                last = System.Math.Max(currentColumn, Bounds.ꠢ() - 1);
                        }
                        // With no pending format, the column's stored format is used as it is, so
                        // caz still gets an entry for every column run that sheet.鳮 does not
                        // reject.
                        if (cellFormat == null)
                            cellFormat = sheet.cellStore.ꆙ(currentColumn);
                        if (cellFormat != null)
                        {
                            if (!sheet.鳮(cellFormat))
                                sheet.Owner.caz.鷝(currentColumn, last, cellFormat);
                            cellFormat = null;
                        }
                        // After the column runs are used up, or SeekNextCell finds none, the
                        // cursor goes to the Cells phase at the area's first column and current
                        // row.
                        currentColumn = last + 1;
                        if (currentColumn <= Bounds.ꠢ())
                        {
                            SeekNextCell();
                            if (currentCell != null)
                                return;
                        }
                        phase = CursorPhase.Cells;
                        currentColumn = Bounds.ꜳ();
                        currentCell = sheet.낉(currentColumn, currentRow);
                        EnsureColumnFormat();
                        return;
                    // Rows phase: the run ends at the end of the cellStyles run for currentRow,
                    // capped at the area's last row and cut under 鷝() as for columns. A pending
                    // format is written across that row span in cellStyles.
                    case CursorPhase.Rows:
                        last = System.Math.Min(sheet.cellStyles.ꍷ(currentRow) - 1, Bounds.ꂪ());
                        if (鷝() && last > currentRow)
                        {
                            if (currentRow <= Bounds.龻())
                                last = currentRow;
                            else if (last >= Bounds.ꂪ())
                                last = System.Math.Max(currentRow, Bounds.ꂪ() - 1);
                        }
                        if (cellFormat != null)
                        {
                            sheet.cellStyles.鷝(currentRow, last, cellFormat);
                            cellFormat = null;
                        }
                        currentRow = last + 1;
                        if (currentRow <= Bounds.ꂪ())
                        {
                            currentCell = sheet.cellStyles.ꆙ(currentRow);
                            return;
                        }
                        // currentRow goes back to the area's first row because the Columns and
                        // Cells phases walk the same area again.
                        currentRow = Bounds.龻();
                        if (includeAreaCells)
                        {
                            phase = CursorPhase.Columns;
                            SeekNextCell();
                            if (currentCell != null)
                                return;
                        }
                        phase = CursorPhase.Cells;
                        currentColumn = Bounds.ꜳ();
                        currentCell = sheet.낉(currentColumn, currentRow);
                        EnsureColumnFormat();
                        return;
                    default:
                        // Sheet phase: a pending format is written through cellStyles.鷝 with no
                        // row span, then the walk goes on row by row from currentRow.
                        if (cellFormat != null)
                        {
                            sheet.cellStyles.鷝(cellFormat);
                            cellFormat = null;
                        }
                        phase = CursorPhase.Rows;
                        currentCell = range.worksheet.cellStyles.ꆙ(currentRow);
                        return;
                }
            }

            /// <summary>
            /// Loads the next area's Bounds from areaEnumerator and picks its first phase: row-wise
            /// areas start at Sheet when area cells are included and otherwise at Rows, other areas
            /// start at Columns when area cells are included and a column run exists, and otherwise
            /// at Cells. When no area is left, currentCell becomes null, which ends the walk.
            /// </summary>
            private void MoveToNextArea()
            {
                if (areaEnumerator.MoveNext(out Bounds))
                {
                    includeAreaCells = Bounds.Ꙅ();
                    isRowWise = Bounds.ꕕ();
                    currentColumn = Bounds.ꜳ();
                    currentRow = Bounds.龻();
                    if (isRowWise)
                    {
                        if (includeAreaCells)
                        {
                            phase = CursorPhase.Sheet;
                            currentCell = range.worksheet.cellStyles.ꆙ();
                            return;
                        }
                        phase = CursorPhase.Rows;
                        currentCell = range.worksheet.cellStyles.ꆙ(currentRow);
                        return;
                    }
                    if (includeAreaCells)
                    {
                        phase = CursorPhase.Columns;
                        SeekNextCell();
                        if (currentCell != null)
                            return;
                    }
                    phase = CursorPhase.Cells;
                    currentCell = range.worksheet.낉(currentColumn, currentRow);
                    EnsureColumnFormat();
                    return;
                }
                currentCell = null;
            }

            /// <summary>
            /// The declared order follows the order in which WriteCurrentCell moves through the
            /// phases for one area.
            /// </summary>
            internal enum CursorPhase : int
            {
                Sheet,
                Rows,
                Columns,
                Cells
            }
        }

        internal sealed partial class Cell
        {
            /// <summary>
            /// Each property value is paired with a Defined flag. The value comes from the first
            /// cell merged, and the flag stays true only while every later cell agrees with it.
            /// </summary>
            private bool addIndent;
            private bool addIndentDefined;
            private pq borders;
            private CellFont font;
            private bool formulaHidden;
            private bool formulaHiddenDefined;
            private bool initialized;
            private bool formulaFlag;
            private bool formulaFlagDefined;
            private bool hasFormula;
            private bool hasFormulaDefined;
            private SpreadsheetGear.HAlign horizontalAlignment;
            private bool horizontalAlignmentDefined;
            private byte indentLevel;
            private bool indentLevelDefined;
            private CellInterior interior;
            private bool locked;
            private bool lockedDefined;
            /// <summary>
            /// Holds the worksheet's 쟠() value taken at the end of Load; HasSameStyle compares
            /// against it to decide whether the cached values are stale.
            /// </summary>
            private long version;
            /// <summary>
            /// A new object is made on every Load; MergeFormat marks each format with it so a
            /// format shared by many cells is merged once per load.
            /// </summary>
            private object stamp;
            private NumberFormat numberFormat;
            private bool numberFormatDefined;
            /// <summary>
            /// Cached text of numberFormat; it is cleared when the first cell of a load assigns
            /// numberFormat, and it is rebuilt on demand by GetNumberFormat.
            /// </summary>
            private string numberFormatText;
            private int orientation;
            private bool orientationDefined;
            private char prefixCharacter;
            private bool prefixCharacterDefined;
            private readonly CellRange range;
            private bool shrinkToFit;
            private bool shrinkToFitDefined;
            private sg_ꩁ style;
            private bool styleDefined;
            private SpreadsheetGear.VAlign verticalAlignment;
            private bool verticalAlignmentDefined;
            private bool wrapText;
            private bool wrapTextDefined;

            /// <summary>
            /// The cell view reads from the given range and starts empty; the first getter call
            /// triggers Load.
            /// </summary>
            internal Cell(CellRange owner)
            {
                range = owner;
            }

            /// <summary>
            /// Like the other getters, this calls EnsureLoaded first, so values reflect the sheet
            /// as it is now rather than when the object was made.
            /// </summary>
            internal bool GetAddIndent()
            {
                EnsureLoaded();
                return addIndent;
            }

            internal bool IsAddIndentDefined()
            {
                EnsureLoaded();
                return addIndentDefined;
            }

            /// <summary>
            /// Borders are created lazily on first access and are not rebuilt by Load.
            /// </summary>
            internal pq GetBorders()
            {
                if (borders == null)
                    borders = new pq(range);
                return borders;
            }

            /// <summary>
            /// The font is created here if asked for before any load; MergeFormat creates it the
            /// same way on the first merge.
            /// </summary>
            internal SpreadsheetGear.IFont GetFont()
            {
                if (font == null)
                    font = new CellFont(range.worksheet.Owner, this);
                return font;
            }

            internal bool IsWrapText()
            {
                EnsureLoaded();
                return formulaHidden;
            }

            internal bool IsShrinkToFit()
            {
                EnsureLoaded();
                return formulaHiddenDefined;
            }

            internal bool IsLocked()
            {
                EnsureLoaded();
                return formulaFlag;
            }

            internal bool IsHidden()
            {
                EnsureLoaded();
                return formulaFlagDefined;
            }

            internal bool IsMerged()
            {
                EnsureLoaded();
                return hasFormulaDefined;
            }

            internal SpreadsheetGear.HAlign GetHorizontalAlignment()
            {
                EnsureLoaded();
                return horizontalAlignment;
            }

            internal bool IsHorizontalAlignmentDefined()
            {
                EnsureLoaded();
                return horizontalAlignmentDefined;
            }

            internal int GetIndentLevel()
            {
                EnsureLoaded();
                return indentLevel;
            }

            internal SpreadsheetGear.IInterior GetInterior()
            {
                if (interior == null)
                    interior = new CellInterior(range.worksheet.Owner, this);
                return interior;
            }

            /// <summary>
            /// Compares the version recorded by the last Load with the sheet's current 쟠() value; a
            /// mismatch means the cached values must be reloaded.
            /// </summary>
            internal bool HasSameStyle()
            {
                return version == range.worksheet.쟠();
            }

            internal bool GetLocked()
            {
                EnsureLoaded();
                return locked;
            }

            internal bool IsLockedDefined()
            {
                EnsureLoaded();
                return lockedDefined;
            }

            /// <summary>
            /// Builds the text once per load in the book's shared esb buffer: the buffer is reset
            /// with ꆙ(0), numberFormat writes into it, and the result is copied out with ToString
            /// and cached.
            /// </summary>
            internal string GetNumberFormat()
            {
                EnsureLoaded();
                if (numberFormatText == null)
                {
                    꼖 book = range.worksheet.Book;
                    book.esb.ꆙ(0);
                    numberFormat.鳮(ref book.esb, false);
                    numberFormatText = book.esb.ToString();
                }
                return numberFormatText;
            }

            internal bool IsNumberFormatDefined()
            {
                EnsureLoaded();
                return numberFormatDefined;
            }

            internal int GetOrientation()
            {
                EnsureLoaded();
                return orientation;
            }

            internal bool IsOrientationDefined()
            {
                EnsureLoaded();
                return orientationDefined;
            }

            internal char GetPrefixCharacter()
            {
                EnsureLoaded();
                return prefixCharacter;
            }

            internal bool IsPrefixCharacterDefined()
            {
                EnsureLoaded();
                return prefixCharacterDefined;
            }

            internal CellRange GetRange()
            {
                return range;
            }

            internal bool GetShrinkToFit()
            {
                EnsureLoaded();
                return shrinkToFit;
            }

            internal bool IsShrinkToFitDefined()
            {
                EnsureLoaded();
                return shrinkToFitDefined;
            }

            internal sg_ꩁ GetStyle()
            {
                EnsureLoaded();
                return style;
            }

            internal bool IsStyleDefined()
            {
                EnsureLoaded();
                return styleDefined;
            }

            internal SpreadsheetGear.VAlign GetVerticalAlignment()
            {
                EnsureLoaded();
                return verticalAlignment;
            }

            internal bool IsVerticalAlignmentDefined()
            {
                EnsureLoaded();
                return verticalAlignmentDefined;
            }

            internal bool GetWrapText()
            {
                EnsureLoaded();
                return wrapText;
            }

            internal bool IsWrapTextDefined()
            {
                EnsureLoaded();
                return wrapTextDefined;
            }

            /// <summary>
            /// Every getter goes through this, so a change that moves the sheet's 쟠() value causes
            /// one full Load before the next read.
            /// </summary>
            internal void EnsureLoaded()
            {
                if (!HasSameStyle())
                    Load();
            }

            /// <summary>
            /// Folds one stored format into the aggregate. The first format seen in a load sets
            /// every value and marks it defined; later formats only clear the Defined flag of a
            /// property they disagree on, while font and interior merge through their own 鳮.
            /// </summary>
            private void MergeFormat(CellFormat format, CellColumn.CellKind kind)
            {
                // A format already marked with this load's stamp has been merged, so repeated
                // formats across many cells cost one comparison.
                if (format.뫎() != stamp)
                {
                    format.鳮(stamp);
                    坪 owner = range.worksheet.Owner;
                    char prefix = '\0';
                    // The prefix character is an apostrophe only for kind 黌 cells whose format has
                    // euz() set; every other cell counts as having no prefix, so mixing the two
                    // makes the prefix undefined.
                    if (format.euz() && kind == CellColumn.CellKind.黌)
                        prefix = '\'';
                    // Example: the first cell has locked true and a later one false, so locked
                    // stays true and lockedDefined becomes false, telling callers the range is
                    // mixed.
                    if (initialized)
                    {
                        if (addIndent != format.龻())
                            addIndentDefined = false;
                        if (formulaHidden != format.ꊈ())
                            formulaHiddenDefined = false;
                        if (horizontalAlignment != format.Ꙅ())
                            horizontalAlignmentDefined = false;
                        if (indentLevel != format.ꜳ())
                            indentLevelDefined = false;
                        if (locked != format.ꕕ())
                            lockedDefined = false;
                        if (!ReferenceEquals(numberFormat, format.ꆙ()))
                            numberFormatDefined = false;
                        if (orientation != format.ꨀ())
                            orientationDefined = false;
                        if (prefixCharacter != prefix)
                            prefixCharacterDefined = false;
                        if (shrinkToFit != format.꺫())
                            shrinkToFitDefined = false;
                        if (!ReferenceEquals(style, format.쉆()))
                            styleDefined = false;
                        if (verticalAlignment != format.뮽())
                            verticalAlignmentDefined = false;
                        if (wrapText != format.붛())
                            wrapTextDefined = false;
                        font.鳮(format.ꂪ());
                        interior.鳮(format);
                        return;
                    }
                    addIndent = format.龻();
                    addIndentDefined = true;
                    formulaHidden = format.ꊈ();
                    formulaHiddenDefined = true;
                    horizontalAlignment = format.Ꙅ();
                    horizontalAlignmentDefined = true;
                    // The indent level is kept as a byte, so only its low eight bits are stored
                    // and compared afterwards.
                    indentLevel = (byte)format.ꜳ();
                    indentLevelDefined = true;
                    locked = format.ꕕ();
                    lockedDefined = true;
                    numberFormat = format.ꆙ();
                    numberFormatText = null;
                    numberFormatDefined = true;
                    orientation = format.ꨀ();
                    orientationDefined = true;
                    prefixCharacter = prefix;
                    prefixCharacterDefined = true;
                    shrinkToFit = format.꺫();
                    shrinkToFitDefined = true;
                    style = format.쉆();
                    styleDefined = true;
                    verticalAlignment = format.뮽();
                    verticalAlignmentDefined = true;
                    wrapText = format.붛();
                    wrapTextDefined = true;
                    // Font and interior are created here if needed, because the merge branch above
                    // calls them without a null check.
                    if (font == null)
                        font = new CellFont(owner, this);
                    font.鷝(format.ꂪ());
                    if (interior == null)
                        interior = new CellInterior(owner, this);
                    interior.鷝(format);
                    initialized = true;
                }
            }

            /// <summary>
            /// Recomputes every aggregated property by visiting each area of the range and, within
            /// it, each line from area.龻() to area.ꂪ() and each position from area.ꜳ() to area.ꠢ().
            /// Each cell's format, formula state and rich-text runs are merged in. Empty stretches
            /// are skipped in runs rather than visited one by one.
            /// </summary>
            private void Load()
            {
                Worksheet sheet = range.worksheet;
                sheet.씓();
                stamp = new object();
                sheet.Owner.쐤();
                initialized = false;
                // Both formula flags start as defined; cells can only clear them, never set them
                // again.
                formulaFlagDefined = hasFormulaDefined = true;
                int areaCount = range.䑾();
                global::CellRange area;
                CellColumn[] lines = sheet.Columns;
                CellColumn line = null;
                // Beyond the larger of the two stored array lengths no line or row record exists,
                // so lines past this index can be skipped by style runs.
                int lastStored = System.Math.Max(lines.Length, sheet.rows.Length) - 1;
                bool sparse = false;
                CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
                for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
                {
                    area = areaIndex == 0 ? range.area : range.䎏()[areaIndex];
                    int lineIndex = area.龻();
                    while (true)
                    {
                        // When the line does not exist, lastFilled stays -1, so every position on
                        // it is handled as empty.
                        int lastFilled = -1;
                        if (lineIndex < lines.Length)
                        {
                            line = lines[lineIndex];
                            lastFilled = line.ꑦ() - 1;
                            if (lastFilled > area.ꠢ())
                                lastFilled = area.ꠢ();
                        }
                        int position = area.ꜳ();
                        while (position <= area.ꠢ())
                        {
                            CellFormat format = sheet.낉(position, lineIndex);
                            EscapedNameBuffer.FormatRun[] runs = null;
                            CellColumn.CellKind kind = CellColumn.CellKind.ꂪ;
                            if (position <= lastFilled)
                            {
                                kind = cursor.鳮(line, position).鷝(ref cursor);
                                switch (kind)
                                {
                                    case CellColumn.CellKind.鷝:
                                        // For a formula cell the flag comes from ArgumentInfo.鳮 on
                                        // the formula. The first cell sets formulaFlag and
                                        // hasFormula; a later cell only clears formulaFlagDefined
                                        // on disagreement, and clears hasFormulaDefined when
                                        // earlier cells had no formula.
                                        壔.ArgumentInfo formula = line.dtb.bbm[cursor.dtj].ꂪ(sheet.뮽());
                                        if (initialized)
                                        {
                                            if (壔.ArgumentInfo.鳮(formula.禵()) != formulaFlag)
                                                formulaFlagDefined = false;
                                            if (!hasFormula)
                                                hasFormulaDefined = false;
                                        }
                                        else
                                        {
                                            formulaFlag = 壔.ArgumentInfo.鳮(formula.禵());
                                            hasFormula = true;
                                        }
                                        break;
                                    case CellColumn.CellKind.黌:
                                        // Text cells return their formatting runs from ValueWriter
                                        // so their fonts can be merged after the cell format.
                                        sg_ꥒ writer = sheet.ValueWriter;
                                        int valueIndex = line.dtc.黌(cursor.dtj);
                                        runs = writer.ꂪ(valueIndex).黌()[sg_ꥒ.黌(valueIndex)].鳮(writer, valueIndex);
                                        break;
                                    case CellColumn.CellKind.ꂪ:
                                        sparse = true;
                                        break;
                                }
                            }
                            else
                            {
                                sparse = true;
                            }
                            // Any cell that is not a formula counts as having none: on the first
                            // cell both flags become false, and later a true flag loses its
                            // Defined state.
                            if (kind != CellColumn.CellKind.鷝)
                            {
                                if (initialized)
                                {
                                    if (formulaFlag)
                                        formulaFlagDefined = false;
                                    if (hasFormula)
                                        hasFormulaDefined = false;
                                }
                                else
                                {
                                    formulaFlag = hasFormula = false;
                                }
                            }
                            // MergeFormat sets initialized on the first cell, so the earlier state
                            // is kept to choose how that cell's runs reach the font: after the
                            // first cell, or when 鷝() is above zero, through font.鳮, otherwise
                            // through font.鷝.
                            bool wasInitialized = initialized;
                            MergeFormat(format, kind);
                            if (runs != null)
                            {
                                for (int i = 0; i < runs.Length; i++)
                                {
                                    if (wasInitialized || runs[i].鷝() > 0)
                                        font.鳮(runs[i].鳮());
                                    else
                                        font.鷝(runs[i].鳮());
                                }
                            }
                            // Inside the filled part, or before any empty cell has been seen, the
                            // position moves by one; otherwise sheet.鳮 moves it forward. sparse is
                            // never reset, so once set it holds for the rest of the load, across
                            // areas too.
                            if (position < lastFilled || !sparse)
                                position++;
                            else
                                sheet.鳮(ref position, lineIndex);
                        }
                        if (lineIndex == area.ꂪ())
                            break;
                        // Beyond lastStored, once sparse is set, the next line is the one after
                        // the end of the cellStyles run that holds the current one. Example: a run
                        // 100..499 moves lineIndex from 100 to 500, and the loop stops if that
                        // passes the area end.
                        if (lineIndex <= lastStored || !sparse)
                        {
                            lineIndex++;
                        }
                        else
                        {
                            int first, end;
                            CellFormat lineFormat;
                            sheet.cellStyles.鳮(lineIndex, out first, out end, out lineFormat);
                            lineIndex = end + 1;
                            if (lineIndex > area.ꂪ())
                                break;
                        }
                    }
                    // The version is recorded after each area, so when the loop ends it matches
                    // the sheet state this load read.
                    version = sheet.쟠();
                }
            }

            internal sealed partial class CellCharacters : SpreadsheetGear.ICharacters
            {
                /// <summary>
                /// The slice starts at startIndex and covers length characters of the owning
                /// range's cell text; font is the one handed to this object.
                /// </summary>
                private readonly CellRange range;
                private readonly CellFont font;
                private readonly int startIndex;
                private readonly int length;
                private long lastVersion;

                public SpreadsheetGear.IWorkbookSet WorkbookSet
                {
                    // Passes straight through to range.궼().
                    get { return range.궼(); }
                }

                public int Count
                {
                    // Returns 0 unless 鳮() is false and 鷝() yields a value index other than -1.
                    // Otherwise it counts the characters of the slice that fall within the stored
                    // text. Example: text of 10 characters, startIndex 7, length 5, gives min(5,
                    // 3) = 3; startIndex 12 gives 0.
                    get
                    {
                        EnsureUpdated();
                        if (!鳮())
                        {
                            int valueIndex = 鷝();
                            if (valueIndex != -1)
                            {
                                sg_ꥒ.acb entry = range.worksheet.ValueWriter.ꂪ(valueIndex);
                                int total = entry.黌()[sg_ꥒ.黌(valueIndex)].黌(entry);
                                if (startIndex < total)
                                    return System.Math.Min(length, total - startIndex);
                            }
                        }
                        return 0;
                    }
                }

                /// <summary>
                /// Returns the font supplied when this object was made, without refreshing it.
                /// </summary>
                public SpreadsheetGear.IFont Font
                {
                    get { return font; }
                }
            }
        }
    }
}
