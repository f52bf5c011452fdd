/*
 * Holds the core state of a worksheet: a per-column cell array, run-length row and column flag
 * stores, default styles, conditional formats, data validations, merged areas, notes, drawings and
 * one window handle per workbook window. The constructor fills in this state, and ResetState and
 * Destroy tear it down. Clearing and formatting helpers work on an inclusive rectangle given as
 * first/last row and column. The whole sheet is rows 0 through 1048575 and columns 0 through
 * 16383. CopyFrom, CopyRange, CopyTiled and CopyColumnCells build an options mask and copy cells
 * between sheets, repeating the source when the target is larger. Row-height refresh and formula
 * evaluation read the flag runs and per-column data held here.
 */
using SpreadsheetGear;
using System;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
    /// <summary>
    /// Builds an empty sheet. The row stores span 0..1048575 and the column stores 0..16383.
    /// windowInfos is emptied and given one handle, which also becomes sheetOptions.
    /// SyncWindowInfos then adds handles until there is one per workbook window, and only after
    /// that can SetActiveWindowInfo index the workbook's active window. sheetRevision starts at 1,
    /// so the first NextSheetRevision returns 2.
    /// </summary>
    internal sg_呝(sg_卮 workbook, int index) : base(workbook, workbook)
    {
        this.sheetRevision = 1;
        this.sheetIndex = index;
        this.rows = sg_呝.emptyRows;
        this.columnFlags = default(sg_죏);
        this.columnFlags.ꆙ(0, 16383);
        this.ColumnFormats = default(sg_죏);
        this.ColumnFormats.ꆙ(2340, 16383);
        this.cellStyles = default(sg_즾);
        this.cellStyles.鳮(workbook.쐤(), workbook.ccd(), 16383);
        this.mergeCells = new CellFlags(this);
        this.dataValidations = new DataValidationTable(this);
        this.isSelected = true;
        this.calcChain = new ItemList<sg_ꝴ>();
        this.calcChain.鳮(sg_ꝴ.emq);
        this.printOptions = new PageBreakCollection(this, false);
        this.windowOptions = new Outline(this);
        this.rowFlags = default(sg_죏);
        this.rowFlags.ꆙ(0, 1048575);
        this.rowFlags.awd = true;
        this.ColumnFlags = default(sg_죏);
        this.ColumnFlags.ꆙ(255, 1048575);
        this.cellStore = default(sg_즾);
        this.cellStore.鳮(workbook.쐤(), (sg_땵)null, 1048575);
        this.SheetName = sg_ꝴ.emq;
        this.viewSettings = new PageBreakCollection(this, true);
        sg_뎗.龻();
        this.pageBreaks = new MergeAreaIndex(this);
        // Clear first so that the handle added next sits at position 0, which is what
        // AddWindowInfo and IsOwnWindow expect.
        this.windowInfos.黌();
        this.windowInfos.鳮(this.sheetOptions = new SheetHandle(this));
        this.SyncWindowInfos();
        this.SetActiveWindowInfo(workbook.cbn.Index);
        this.Protection = sg_涒.dwh;
        ((sg_鿼)this).鳮(sg_鴯.elr, 0);
        this.noteTable = new sg_罏.NoteTable(this);
        this.isDirty2 = true;
        sg_뎗.ꊈ();
    }

    /// <summary>
    /// Returns the default entry of cellStyles, the same value IsUniformStyle compares against
    /// first.
    /// </summary>
    internal sg_땵 GetDefaultCellStyle()
    {
        return this.cellStyles.ꆙ();
    }

    /// <summary>
    /// Resets cached state in the conditional-format table and the validation table. The drawing
    /// list is touched only when one has been created.
    /// </summary>
    internal void ResetCachedState()
    {
        this.mergeCells.黌();
        this.dataValidations.龻();
        if (this.GetDrawings() != null)
        {
            this.GetDrawings().ꕕ();
        }
    }

    /// <summary>
    /// Each conditional-format call below is a direct forward to the mergeCells field. The ref
    /// parameters let the callee change the caller's font, format, fill or border values and report
    /// through applied and changed.
    /// </summary>
    internal void ApplyConditionalFont(int row, int column, ref sg_琛.FontFlags fontFlags, ref UnderlineStyle underline, ref Color color, ref bool applied, ref bool changed)
    {
        this.mergeCells.鳮(row, column, ref fontFlags, ref underline, ref color, ref applied, ref changed);
    }

    internal void ApplyConditionalNumberFormat(int row, int column, ref sg_甊 format, ref bool applied)
    {
        this.mergeCells.鳮(row, column, ref format, ref applied);
    }

    internal void ApplyConditionalInterior(int row, int column, ref Pattern pattern, ref Color color, ref Color patternColor, ref sg_猬.GradientData gradient, ref bool applied)
    {
        this.mergeCells.鳮(row, column, ref pattern, ref color, ref patternColor, ref gradient, ref applied);
    }

    internal void ApplyConditionalBorders(int row, int column, ref sg_띓 borders, ref sg_롂 borderColors, ref bool applied, ref bool changed)
    {
        this.mergeCells.鳮(row, column, ref borders, ref borderColors, ref applied, ref changed);
    }

    /// <summary>
    /// Unpacks the range into firstRow, firstColumn, lastRow and lastColumn in that order, then
    /// uses the rectangle overload.
    /// </summary>
    internal void EvaluateConditionalFormats(ref global::CellRange range, CellFlags.CellFlag flag)
    {
        this.EvaluateConditionalFormats(range.ꜳ(), range.龻(), range.ꠢ(), range.ꂪ(), flag);
    }

    internal void EvaluateConditionalFormats(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFlags.CellFlag flag)
    {
        this.mergeCells.鳮(firstRow, firstColumn, lastRow, lastColumn, flag);
    }

    internal void EvaluateConditionalFormats(int firstRow, int firstColumn, int lastRow, int lastColumn, CellFlags.CellFlag flag, out CellFlags.ConditionalState state)
    {
        this.mergeCells.鳮(firstRow, firstColumn, lastRow, lastColumn, flag, out state);
    }

    internal void CompleteConditionalFormats()
    {
        this.mergeCells.ꊈ();
    }

    internal void RestoreConditionalState(ref CellFlags.ConditionalState state)
    {
        this.mergeCells.鳮(ref state);
    }

    /// <summary>
    /// Uses the active window handle's ꯞ() result and zoom as the inputs for the metrics.
    /// </summary>
    internal sg_왃 GetColumnMetrics()
    {
        return this.GetColumnMetrics(this.sheetOptions.ꯞ(), this.sheetOptions.Zoom);
    }

    /// <summary>
    /// The cached outlineInfo is handed back to the workbook, which returns the value to keep.
    /// Before that value is returned, it also updates the default column width.
    /// </summary>
    internal sg_왃 GetColumnMetrics(bool flag, int zoom)
    {
        this.outlineInfo = this.Book.鳮(this.outlineInfo, this.Owner, flag, zoom);
        this.UpdateDefaultColumnWidth(this.outlineInfo);
        return this.outlineInfo;
    }

    /// <summary>
    /// The default entry of ColumnFormats follows the metrics' ꂪ() value only while
    /// hasSelectionRange is false. Once that flag is set, the stored default is left alone.
    /// </summary>
    internal void UpdateDefaultColumnWidth(sg_왃 metrics)
    {
        if (!this.hasSelectionRange)
        {
            this.ColumnFormats.ꍷ(metrics.ꂪ());
        }
    }

    /// <summary>
    /// rowFlags stores ints, but only the low 16 bits are kept when converting to the flag enum.
    /// The column flag getters below do the same.
    /// </summary>
    internal ExtendedColumnFlags GetRowFlags(int row)
    {
        return (ExtendedColumnFlags)(ushort)this.rowFlags.ꊈ(row);
    }

    internal void SetRowFlags(int row, ExtendedColumnFlags value)
    {
        this.rowFlags.黌(row, (int)(ushort)value);
    }

    internal ColumnFlags2 GetDefaultColumnFlags()
    {
        return (ColumnFlags2)(ushort)this.columnFlags.ꆙ();
    }

    internal ColumnFlags2 GetColumnFlags(int column)
    {
        return (ColumnFlags2)(ushort)this.columnFlags.ꊈ(column);
    }

    internal int GetLastObjectId()
    {
        return this.objectCount;
    }

    /// <summary>
    /// Pre-increments objectCount, so ids start one above the current counter. It throws instead of
    /// wrapping past int.MaxValue.
    /// </summary>
    internal int NextObjectId()
    {
        if (this.objectCount == int.MaxValue)
        {
            throw new InvalidOperationException("Too many objects on worksheet.");
        }
        return ++this.objectCount;
    }

    /// <summary>
    /// Raises the counter to an id seen elsewhere so the next NextObjectId cannot return it again.
    /// For example, with objectCount 3, EnsureObjectId(10) sets it to 10 and the next id is 11,
    /// while EnsureObjectId(2) changes nothing.
    /// </summary>
    internal void EnsureObjectId(int id)
    {
        if (id > this.objectCount)
        {
            this.objectCount = id;
        }
    }

    /// <summary>
    /// Same pattern as NextObjectId but for sheetRevision, and it throws the same message.
    /// </summary>
    internal int NextSheetRevision()
    {
        if (this.sheetRevision == int.MaxValue)
        {
            throw new InvalidOperationException("Too many objects on worksheet.");
        }
        return ++this.sheetRevision;
    }

    /// <summary>
    /// Only ever raises sheetRevision, mirroring EnsureObjectId.
    /// </summary>
    internal void EnsureSheetRevision(int revision)
    {
        if (revision > this.sheetRevision)
        {
            this.sheetRevision = revision;
        }
    }

    internal void InvalidateBook()
    {
        this.Book.딴();
    }

    internal bool GetIsHidden()
    {
        return this.isHidden;
    }

    internal sg_饳 GetResources()
    {
        return this.Book.칩();
    }

    /// <summary>
    /// Lazily fetches the version from the owner and caches it. Zero means "not fetched", so an
    /// owner result of 0 is asked for again on each call, and ResetState sets it back to 0.
    /// </summary>
    internal long GetVersion()
    {
        if (this.version != 0L)
        {
            return this.version;
        }
        return this.version = this.Owner.붛();
    }

    /// <summary>
    /// Creates the page setup object on first use and keeps it in eventHandlers. CopyFrom calls
    /// this only when the source already has one.
    /// </summary>
    private PageSetupSettings GetPageSetup()
    {
        if (this.eventHandlers != null)
        {
            return this.eventHandlers;
        }
        return this.eventHandlers = new PageSetupSettings(this);
    }

    internal bool GetIsSelected()
    {
        return this.isSelected2;
    }

    /// <summary>
    /// Every change of the selected flag is followed by ClearAll.
    /// </summary>
    internal void SetIsSelected(bool value)
    {
        this.isSelected2 = value;
        this.ClearAll();
    }

    internal sg_ꝴ GetSheetName()
    {
        return this.sheetName;
    }

    internal sg_㙽.DrawingObject.DrawingList GetDrawings()
    {
        return this.drawings;
    }

    /// <summary>
    /// Picks the ISheet view once and caches it in sheetObject: a chart wrapper, a module wrapper,
    /// a wrapper for hidden sheets of other types, or the sheet itself. Later changes to Type or
    /// the hidden flag do not change the result until sheetObject is cleared, as ResetState does.
    /// </summary>
    internal ISheet GetSheet()
    {
        if (this.sheetObject != null)
        {
            return this.sheetObject;
        }
        this.sheetObject = this;
        switch (this.Type)
        {
        case SheetType.Chart:
            this.sheetObject = new sg_櫅(this, this.GetChart());
            break;
        case SheetType.VisualBasicModule:
            this.sheetObject = new sg_魑(this);
            break;
        default:
            if (this.GetIsHidden())
            {
                this.sheetObject = new sg_潰(this);
            }
            break;
        }
        return this.sheetObject;
    }

    internal void AddMergedArea(global::CellRange range)
    {
        this.pageBreaks.黌(range);
    }

    /// <summary>
    /// The bounds check comes first so that an out-of-range Index is rejected before windowInfos is
    /// indexed. The handle must also be the same instance stored at that position.
    /// </summary>
    private bool IsOwnWindow(SheetHandle handle)
    {
        return handle.Index < this.windowInfos.鳮() && handle == this.windowInfos.鷝(handle.Index);
    }

    /// <summary>
    /// Only grows windowInfos and never shrinks it. Removal goes through RemoveWindowInfo.
    /// </summary>
    private void SyncWindowInfos()
    {
        int count = this.Owner.WindowInfos.Count;
        while (count > this.windowInfos.鳮())
        {
            this.AddWindowInfo();
        }
    }

    /// <summary>
    /// After removing one handle, cxq is called on every following handle with its new position,
    /// the same call AddWindowInfo makes for a new handle. activeIndex is looked up after the
    /// removal, so it must already be an index into the shortened list.
    /// </summary>
    internal void RemoveWindowInfo(int index, int activeIndex)
    {
        this.windowInfos.ꆙ(index);
        for (int i = index; i < this.windowInfos.鳮(); i++)
        {
            this.windowInfos.鷝(i).cxq(i);
        }
        this.sheetOptions = this.windowInfos.鷝(activeIndex);
    }

    internal void SetActiveWindowInfo(int index)
    {
        this.sheetOptions = this.windowInfos.鷝(index);
    }

    /// <summary>
    /// The new handle is told its position before it is appended, so its position equals the list
    /// count at the time of the call.
    /// </summary>
    internal SheetHandle AddWindowInfo()
    {
        int index = this.windowInfos.鳮();
        SheetHandle handle = new SheetHandle(this);
        handle.cxq(index);
        this.windowInfos.鳮(handle);
        return handle;
    }

    /// <summary>
    /// Looks up by the range's first row and column only. On success the callee may overwrite the
    /// passed range through ref.
    /// </summary>
    internal bool TryGetMergedArea(ref global::CellRange range)
    {
        return this.pageBreaks.鳮(range.ꜳ(), range.龻(), ref range);
    }

    internal void AppendSheetName(ref sg_ꝴ text)
    {
        text.鷝(ref this.sheetName);
    }

    /// <summary>
    /// When layoutStale is set, or the drawing list reports ꙅ() true, every row from 0 to 1048575
    /// is refreshed.
    /// </summary>
    internal void RefreshLayoutIfStale()
    {
        if (this.layoutStale || (this.drawings != null && this.drawings.Ꙅ()))
        {
            this.RefreshRowHeights(0, 1048575);
        }
    }

    /// <summary>
    /// Walks rowFlags one run at a time. Each lookup returns the run containing firstRow and its
    /// end, and the next pass starts at end + 1. Runs whose flags share any bit with 296 are
    /// skipped. For the other runs, 龻 gets the run end clipped to lastRow plus the unclipped end.
    /// The do/while always handles the run containing firstRow, even when firstRow is greater than
    /// lastRow. Nothing is done while isCalculating is set.
    /// </summary>
    internal void RefreshRowHeights(int firstRow, int lastRow)
    {
        if (this.isCalculating)
        {
            return;
        }
        do
        {
            int start;
            int end;
            int value;
            this.rowFlags.鳮(firstRow, out start, out end, out value);
            if (((ushort)value & 296) == 0)
            {
                this.龻(firstRow, Math.Min(lastRow, end), end);
            }
            firstRow = end + 1;
        }
        while (firstRow <= lastRow);
    }

    /// <summary>
    /// Throws when the merged-area index reports any overlap with the rectangle.
    /// </summary>
    internal void ThrowIfMerged(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (this.pageBreaks.黌(firstRow, firstColumn, lastRow, lastColumn))
        {
            throw new InvalidOperationException("Unable to perform operation on merged cells.");
        }
    }

    /// <summary>
    /// True only when the default style and every stored entry in cellStyles are the same instance
    /// as style.
    /// </summary>
    internal bool IsUniformStyle(sg_땵 style)
    {
        if (this.cellStyles.ꆙ() != style)
        {
            return false;
        }
        for (int i = 0; i < this.cellStyles.ꂪ(); i++)
        {
            if (this.cellStyles.ꠢ()[this.cellStyles.Ꙅ(i)].龻() != style)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans column by column. In each column the loop ends only once the 鳮(ref row, column) call
    /// has moved row past lastRow. It returns true at the first cell whose style answers ꕕ() with
    /// true.
    /// </summary>
    internal bool ContainsLockedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            int row = firstRow;
            do
            {
                if (this.낉(row, column).ꕕ())
                {
                    return true;
                }
                this.鳮(ref row, column);
            }
            while (row <= lastRow);
        }
        return false;
    }

    /// <summary>
    /// Prepares a rectangle for editing in up to three steps. First, if checkProtection is set and
    /// ProtectContents is on, the rectangle is scanned and the method throws when
    /// ContainsLockedCells finds a match. Second, if unmerge is set, merged areas are handled, and
    /// the merged-area index's result becomes the returned CopyFlags. Third, existing cells are
    /// cleared, but only when isDirty or hasPendingRefresh is set.
    /// </summary>
    internal CopyFlags PrepareRangeEdit(bool clearEdges, bool clearAll, bool unmerge, bool checkProtection, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        ArrayFormulaWriter area = new ArrayFormulaWriter();
        area.rowStart = firstRow;
        area.鷝 = firstColumn;
        area.黌 = lastRow;
        area.龻 = lastColumn;
        // The non-short-circuit & joins the two booleans, but && still runs the cell scan only
        // when both are true.
        if (checkProtection & this.ProtectContents && this.ContainsLockedCells(area.rowStart, area.鷝, area.黌, area.龻))
        {
            throw new InvalidOperationException(this.GetResources().ekm);
        }
        int merged = unmerge ? (int)this.pageBreaks.鳮(area.rowStart, area.鷝, area.黌, area.龻) : 0;
        CopyFlags result = (CopyFlags)merged;
        if ((clearEdges | clearAll) & (this.isDirty | this.hasPendingRefresh))
        {
            // Columns past the allocated array hold no cells, so the range is clipped to
            // Columns.Length - 1.
            int last = Math.Min(area.龻, this.Columns.Length - 1);
            int first = area.鷝;
            if (first <= last)
            {
                if (clearAll)
                {
                    for (int i = first; i <= last; i++)
                    {
                        sg_呝.ClearColumnCells(this.Columns[i], area.rowStart, area.黌);
                    }
                }
                else
                {
                    // Edge-only clearing. For columns 2..5 and rows 10..20: columns 2 and 5 are
                    // cleared over rows 10..20, while columns 3 and 4 are cleared only at rows 10
                    // and 20. The leftmost column is treated as an inner column when it is column
                    // 0. The rightmost is treated as inner when it is column 16383 or was clipped
                    // by the array length.
                    sg_놹 handler = new sg_놹(area.鳮);
                    if (first != 0)
                    {
                        sg_呝.ClearColumnCells(this.Columns[first], area.rowStart, area.黌, handler);
                        first++;
                    }
                    if (first <= last && last == area.龻 && last < 16383)
                    {
                        sg_呝.ClearColumnCells(this.Columns[last], area.rowStart, area.黌, handler);
                        last--;
                    }
                    for (int j = first; j <= last; j++)
                    {
                        sg_徑 column = this.Columns[j];
                        sg_呝.ClearColumnCells(column, area.rowStart, area.rowStart, handler);
                        // For a single-row rectangle the bottom row is the top row, so it is not
                        // cleared twice.
                        if (area.黌 > area.rowStart)
                        {
                            sg_呝.ClearColumnCells(column, area.黌, area.黌, handler);
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Throws when the value reports formula text for the given book.
    /// </summary>
    private static void ThrowIfArrayFormula(sg_뎗 book, ref CellValue2 value)
    {
        if (value.HasFormulaText(book))
        {
            throw new InvalidOperationException("Operation is invalid for array formulas or data tables.");
        }
    }

    /// <summary>
    /// Uses the shared static saveDelegate. The overload below takes a handler from the caller.
    /// </summary>
    private static void ClearColumnCells(sg_徑 column, int firstRow, int lastRow)
    {
        column.鳮(firstRow, lastRow, sg_呝.saveDelegate);
    }

    private static void ClearColumnCells(sg_徑 column, int firstRow, int lastRow, sg_놹 handler)
    {
        column.鳮(firstRow, lastRow, handler);
    }

    internal void ThrowIfOtherWorkbook(ISheet sheet, string operation)
    {
        if (sheet.Workbook != this.Owner)
        {
            throw new InvalidOperationException(operation + " cannot be performed on multiple workbooks.");
        }
    }

    /// <summary>
    /// A column beyond the allocated array has no cells to clear. Otherwise, when 꿦(row) is true,
    /// one row is cleared and 鳮(column, false) is called.
    /// </summary>
    internal void ClearCellAt(int row, int column)
    {
        if (column >= this.Columns.Length)
        {
            return;
        }
        sg_徑 columnData = this.Columns[column];
        if (columnData.ꑦ(row))
        {
            columnData.黌(row, 1, true);
            this.鳮(column, false);
        }
    }

    /// <summary>
    /// Clears the whole sheet. This covers values and notes, all formatting with unmerging,
    /// conditional formats, validations, the drawing layer when present, and open range walkers.
    /// Drawings are released with 鳮(false) and then dropped.
    /// </summary>
    internal void ClearContents()
    {
        this.ClearCells(0, 0, 1048575, 16383, true);
        this.ClearFormats(0, 0, 1048575, 16383, true, true, true, true, true);
        this.mergeCells.ClearItems();
        this.dataValidations.鳮(this);
        if (this.drawingLayer != null)
        {
            this.鷝(false);
        }
        this.DisposeRangeWalkers();
        if (this.drawings != null)
        {
            this.drawings.鳮(false);
            this.drawings = null;
        }
    }

    /// <summary>
    /// Drops the drawing list reference without the 鳮(false) call that ClearContents and Destroy
    /// make.
    /// </summary>
    internal void ReleaseDrawings()
    {
        if (this.drawings != null)
        {
            this.drawings = null;
        }
    }

    internal bool IsDetached()
    {
        return this.Owner == null;
    }

    /// <summary>
    /// Returns the object to a detached state. sheetIndex becomes -1, caches and lazily built
    /// objects are nulled, and the flag and style stores return to their defaults. The
    /// conditional-format and validation tables are replaced with fresh empty ones rather than
    /// nulled. Release is called last, after every field is reset.
    /// </summary>
    internal void ResetState()
    {
        this.sheetIndex = -1;
        this.outlineInfo = null;
        this.rows = null;
        this.columnFlags = default(sg_죏);
        this.ColumnFormats = default(sg_죏);
        this.cellStyles = default(sg_즾);
        this.mergeCells = new CellFlags(this);
        this.dataValidations = new DataValidationTable(this);
        this.printOptions = null;
        this.version = 0L;
        this.sheetName = sg_ꝴ.emq;
        this.windowOptions = null;
        this.rowFlags = default(sg_죏);
        this.ColumnFlags = default(sg_죏);
        this.cellStore = default(sg_즾);
        this.SheetName = sg_ꝴ.emq;
        this.viewSettings = null;
        this.sheetOptions = null;
        this.pageBreaks = null;
        this.windowInfos = default(Buffer<SheetHandle>);
        this.cellsRange = null;
        this.namesCollection = null;
        this.drawings = null;
        this.sheetObject = null;
        this.eventHandlers = null;
        this.cachedRegion = null;
        this.Release();
    }

    /// <summary>
    /// Handles a single cell's row. It returns at once while disposing, and also when the row lacks
    /// the Extended flag. With no auto-fit helper from the book, the row flags are only written
    /// back masked with 65279, which keeps every bit of the 16-bit value except one. With a helper,
    /// the masking and the one-row fit happen only when the cell's style answers 붛() or 벬().
    /// Otherwise the flags stay as they were.
    /// </summary>
    internal void RefreshPendingRowHeight(int row, int column)
    {
        if (this.disposing)
        {
            return;
        }
        ExtendedColumnFlags flagsValue = (ExtendedColumnFlags)(ushort)this.rowFlags.ꊈ(row);
        if ((flagsValue & ExtendedColumnFlags.Extended) == 0)
        {
            return;
        }
        sg_铈 autoFit = this.Book.씓();
        if (autoFit == null)
        {
            this.rowFlags.黌(row, (ushort)flagsValue & 65279);
            return;
        }
        sg_땵 style = this.낉(row, column);
        if (style.붛() || style.벬())
        {
            this.rowFlags.黌(row, (ushort)flagsValue & 65279);
            autoFit.鳮((IWorksheet)this, row, row);
        }
    }

    /// <summary>
    /// Gathers every flagged run in range into one span, then makes a single fit call. The flag
    /// clearing starts at firstRow, not at the run start, and each run is clipped to lastRow. For
    /// example, with rows 5..7 and 20..22 flagged and a range of 0..30, both runs are masked and
    /// the helper fits rows 5..22, including the unflagged rows between. The start value 1048576 is
    /// above any row index, so first &gt; last means nothing was flagged. Flags are masked even
    /// when no helper exists.
    /// </summary>
    internal void RefreshPendingRowHeights(int firstRow, int lastRow)
    {
        int first = 1048576;
        int last = -1;
        do
        {
            int start;
            int end;
            int value;
            this.rowFlags.鳮(firstRow, out start, out end, out value);
            ExtendedColumnFlags flagsValue = (ExtendedColumnFlags)(ushort)value;
            if ((flagsValue & ExtendedColumnFlags.Extended) != 0)
            {
                if (end > lastRow)
                {
                    end = lastRow;
                }
                this.rowFlags.黌(firstRow, end, (ushort)flagsValue & 65279);
                if (first > firstRow)
                {
                    first = firstRow;
                }
                if (last < end)
                {
                    last = end;
                }
            }
            firstRow = end + 1;
        }
        while (firstRow <= lastRow);
        if (first > last)
        {
            return;
        }
        sg_铈 autoFit = this.Book.씓();
        if (autoFit != null)
        {
            autoFit.鳮((IWorksheet)this, first, last);
        }
    }

    /// <summary>
    /// Clears cells in each allocated column of the rectangle, passing a row count of lastRow -
    /// firstRow + 1. Notes are cleared only on request, and SetRangeFlag is reset for the whole
    /// column span before clipping.
    /// </summary>
    internal void ClearCells(int firstRow, int firstColumn, int lastRow, int lastColumn, bool clearNotes)
    {
        if (clearNotes)
        {
            this.noteTable.鳮(firstRow, firstColumn, lastRow, lastColumn);
        }
        this.SetRangeFlag(firstColumn, lastColumn, false);
        sg_徑[] columns = this.Columns;
        if (lastColumn >= columns.Length)
        {
            lastColumn = columns.Length - 1;
        }
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            columns[i].黌(firstRow, lastRow - firstRow + 1, true);
        }
    }

    internal void NotifyDrawingsRangeChanged(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        sg_㙽.DrawingObject.DrawingList list = this.drawings;
        if (list == null)
        {
            return;
        }
        list.鳮(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void ClearConditionalFormats(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.mergeCells.鳮(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Refreshes the window options and conditional formats before Recalculate, so the
    /// recalculation runs after both refreshes.
    /// </summary>
    internal void RefreshAfterLoad()
    {
        this.windowOptions.龻();
        this.mergeCells.龻();
        this.Recalculate();
    }

    internal void RemoveConditionalFormats(CellRange range)
    {
        this.mergeCells.鳮(range);
    }

    internal void ClearDataValidations(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.dataValidations.鳮(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Clears or resets formatting. Merged areas are removed first when requested, then pending row
    /// heights are refreshed. style becomes null when removeStyle is set, otherwise the owner's
    /// ccd() style. Column defaults are reset in one of three ways: for the full 0..16383 width, to
    /// style, or by setting that column span. Row defaults follow the same pattern. The changed
    /// flags then decide whether individual cells must be rewritten.
    /// </summary>
    internal void ClearFormats(int firstRow, int firstColumn, int lastRow, int lastColumn, bool wholeRows, bool wholeColumns, bool applyToCells, bool removeStyle, bool unmerge)
    {
        if (unmerge)
        {
            this.RemoveMergedAreas(firstRow, firstColumn, lastRow, lastColumn);
        }
        this.RefreshPendingRowHeights(firstRow, lastRow);
        bool columnsChanged = false;
        sg_땵 style = removeStyle ? null : this.Owner.ccd();
        if (wholeColumns)
        {
            if (firstColumn == 0 && lastColumn == 16383)
            {
                this.cellStyles.ꑦ();
                this.cellStyles.鷝(style);
            }
            else if (this.cellStyles.ꆙ() == style)
            {
                this.cellStyles.黌(firstColumn, lastColumn);
            }
            else
            {
                columnsChanged = true;
                this.cellStyles.鷝(firstColumn, lastColumn, style);
            }
        }
        else
        {
            // Without whole columns, column defaults count as changed when cellStyles.꿦 fails for
            // the span, or when the default style is non-null and differs from the owner's ccd()
            // style.
            columnsChanged = (!this.cellStyles.ꑦ(firstColumn, lastColumn) || (this.cellStyles.ꆙ() != null && this.cellStyles.ꆙ() != this.Owner.ccd()));
        }
        bool rowsChanged = false;
        if (wholeRows)
        {
            // When column defaults were left alone, row defaults are cleared with 黌. Otherwise the
            // span is set explicitly to style and marked as changed.
            if (!columnsChanged)
            {
                this.cellStore.黌(firstRow, lastRow);
            }
            else
            {
                rowsChanged = true;
                this.cellStore.鷝(firstRow, lastRow, style);
            }
        }
        else
        {
            rowsChanged = !this.cellStore.ꑦ(firstRow, lastRow);
        }
        if (applyToCells && (rowsChanged || columnsChanged))
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (column < this.rows.Length)
                {
                    this.rows[column].黌(firstRow, lastRow);
                }
                // Walks row runs using cellStore.ꍷ(row) as the next run start, capped at lastRow +
                // 1 so the last run stops at lastRow. Only runs whose current style differs from
                // style are rewritten. 鷝(column) is called before each write to rows[column]. This
                // differs from the clearing step above, which touches only columns below
                // rows.Length.
                if (rowsChanged)
                {
                    int row = firstRow;
                    do
                    {
                        sg_땵 current = this.낉(row, column);
                        int next = Math.Min(this.cellStore.ꍷ(row), lastRow + 1);
                        if (current != style)
                        {
                            this.鷝(column);
                            this.rows[column].鷝(row, next - 1, style);
                        }
                        row = next;
                    }
                    while (row <= lastRow);
                }
                else if (!wholeRows && this.cellStyles.ꆙ(column) != style)
                {
                    this.鷝(column);
                    this.rows[column].鷝(firstRow, lastRow, style);
                }
            }
        }
        else
        {
            // When no per-cell rewrite is needed, only the allocated columns are cleared.
            if (lastColumn >= this.rows.Length)
            {
                lastColumn = this.rows.Length - 1;
            }
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                this.rows[column].黌(firstRow, lastRow);
            }
        }
    }

    internal void RemoveMergedAreas(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.pageBreaks.龻(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void ClearNotes(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.noteTable.鳮(firstRow, firstColumn, lastRow, lastColumn);
    }

    /// <summary>
    /// Always disposes the current first entry. The loop ends only if each Dispose removes that
    /// entry from changeLog.
    /// </summary>
    internal void DisposeRangeWalkers()
    {
        if (this.changeLog != null)
        {
            while (this.changeLog.Count != 0)
            {
                this.changeLog.First.Value.Dispose();
            }
        }
    }

    /// <summary>
    /// disposing is set first so that RefreshPendingRowHeight returns early during teardown. Each
    /// column is released and the array replaced with NoColumns before the same table cleanup as
    /// ClearContents runs. ResetState comes last.
    /// </summary>
    internal void Destroy()
    {
        this.disposing = true;
        sg_徑[] columns = this.Columns;
        for (int i = 0; i < columns.Length; i++)
        {
            sg_徑 column = columns[i];
            column.Ꙅ();
        }
        this.Columns = sg_悀.NoColumns;
        this.DisposeRangeWalkers();
        if (this.drawings != null)
        {
            this.drawings.鳮(false);
            this.drawings = null;
        }
        this.mergeCells.ClearItems();
        this.dataValidations.鳮(this);
        this.ResetState();
    }

    /// <summary>
    /// The comparison is delegated to the workbook resources and gets both names by ref.
    /// </summary>
    internal int CompareSheetName(sg_ꝴ name)
    {
        return this.Book.칩().黌(ref this.sheetName, ref name);
    }

    internal void MarkPendingRefresh()
    {
        this.hasPendingRefresh = true;
    }

    /// <summary>
    /// &amp; binds tighter than |, so this reads as recalcPending or (erv.ꠢ() and 훐()). When it
    /// holds, the range flag is reset for all columns 0..16383.
    /// </summary>
    private void RefreshIfPending()
    {
        sg_뎗 book = this.Book;
        if (this.recalcPending | book.erv.ꠢ() & book.훐())
        {
            this.SetRangeFlag(0, 16383, false);
        }
    }

    /// <summary>
    /// Picks the source in this order: the state's own column, when it matches; this sheet, when it
    /// is the state's sheet; 맟(), when it matches; otherwise the state's ecj. The source's ꯞ() rank
    /// is compared as an int with the current ebs, or with state.ꠢ() when ebs is still null. A
    /// higher rank replaces ebs, resets ebp to 0 and returns true.
    /// </summary>
    internal bool UpdateEvalSource(ref sg_煎.EvalState state, sg_徑 column)
    {
        sg_鴯 source;
        if (state.eap.쁨() == column)
        {
            source = state.궼().鷝(state.ecd, state.ꑦ());
        }
        else if (this == state.궼())
        {
            source = this.cdq;
        }
        else if (this.맟() == state.곍())
        {
            source = this.맟().cdq;
        }
        else
        {
            source = state.ecj.cdq;
        }
        if (state.ebs == null)
        {
            if ((int)source.ꯞ() > (int)state.ꠢ().ꯞ())
            {
                state.ebs = source.鳮(state.ꠢ(), state.eap.쁨());
                state.ebp = 0;
                return true;
            }
        }
        else if ((int)source.ꯞ() > (int)state.ebs.ꯞ())
        {
            state.ebs = source.鳮(state.ebs, (sg_徑)null);
            state.ebp = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the state's current column lies in ebc..ebe of this sheet, a column-less check runs
    /// first, but only for multi-column spans. Then the current column's data is checked. Other
    /// states get a single column-less check. Mode 黌 returns true after these checks. Otherwise the
    /// allocated columns from ebc are scanned and the first column that returns true ends the
    /// search.
    /// </summary>
    internal bool TryEvaluate(ref sg_煎.EvalState state, sg_啌.ArgumentInfo argument, sg_啌.仃 mode)
    {
        int lastColumn = state.ebe;
        if (state.궼() == this && state.ꑦ() >= state.ebc && state.ꑦ() <= lastColumn)
        {
            if ((lastColumn > state.ebc && this.UpdateEvalSource(ref state, null)) || this.UpdateEvalSource(ref state, this.Columns[state.ꑦ()]))
            {
                return true;
            }
        }
        else if (this.UpdateEvalSource(ref state, null))
        {
            return true;
        }
        if (mode == sg_啌.仃.黌)
        {
            return true;
        }
        if (lastColumn >= this.Columns.Length)
        {
            lastColumn = this.Columns.Length - 1;
        }
        for (int i = state.ebc; i <= lastColumn; i++)
        {
            if (this.Columns[i].鳮(ref state, argument, mode))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The notification runs only when ApplyToColumns reports true.
    /// </summary>
    internal void ApplyToColumnsAndNotify(bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (this.ApplyToColumns(flag, firstRow, firstColumn, lastRow, lastColumn))
        {
            this.뮽().erv.鷝(false);
        }
    }

    /// <summary>
    /// Stops at the first column that returns true. Columns after it are not processed in this
    /// call.
    /// </summary>
    internal bool ApplyToColumns(bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (lastColumn > this.Columns.Length - 1)
        {
            lastColumn = this.Columns.Length - 1;
        }
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            if (this.Columns[i].鳮(flag, firstRow, lastRow, false))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The source workbook's 턶()/툥() calls bracket the copy, and 툥() runs even if the copy throws.
    /// All cells are copied first with a fixed option set, then tables, flags, page setup, auto
    /// filter, drawings and window handles. Window handles are copied pairwise up to the smaller
    /// count. The new sheet name is derived from the source name in the workbook's shared esb
    /// buffer and then copied into sheetName.
    /// </summary>
    internal void CopyFrom(sg_呝 source)
    {
        source.Owner.턶();
        try
        {
            sg_赐 pasteState = sg_赐.鳮;
            this.hasSelectionRange = source.hasSelectionRange;
            this.CopyRange(source, 0, 0, 1048575, 16383, 0, 0, 1048575, 16383, true, false, false, true, true, false, false, PasteOperation.None, true, ref pasteState, false, false, false, false, true);
            this.mergeCells.鳮(source.mergeCells);
            this.dataValidations.鳮(source.dataValidations);
            this.isSelected = source.isSelected;
            this.printOptions.鳮(source.printOptions);
            this.isHidden = source.isHidden;
            this.RegisterWithWorkbook();
            sg_ꝴ name = this.Book.esb;
            int number = 2;
            // Each attempt rebuilds the candidate from the source name. A trailing " (digits)" is
            // cut off, then " (number)" is appended. For example, "Sales (2)" is trimmed to
            // "Sales" and tried as "Sales (2)", then "Sales (3)", until the owner finds no sheet
            // by that name. A name made only of "(digits)" is not trimmed, because the scan stops
            // at position 0.
            while (true)
            {
                name.鳮(source.sheetName);
                int length = name.ꍷ();
                if (length >= 3 && name.ꂪ(length - 1) == ')' && char.IsDigit(name.ꂪ(length - 2)))
                {
                    int position = length - 3;
                    while (position > 0)
                    {
                        char c = name.ꂪ(position);
                        if (char.IsDigit(c))
                        {
                            position--;
                        }
                        else
                        {
                            if (c != '(' || name.ꂪ(position - 1) != ' ')
                            {
                                break;
                            }
                            name.ꆙ(length = position - 1);
                            break;
                        }
                    }
                }
                name.ꂪ(" (");
                name.ꊈ(number);
                name.龻(')');
                // excess is how many characters the candidate runs past 31. The call is given a
                // span of that many characters ending where the base name ended, just before the
                // appended suffix.
                int excess = name.ꍷ() - 31;
                if (excess > 0)
                {
                    name.鷝(length - excess, excess);
                }
                if (this.Owner.鳮(name) == null)
                {
                    break;
                }
                number++;
            }
            if (source.drawingLayer != null)
            {
                this.drawingLayer = new AutoFilterImpl(this, source.drawingLayer);
                this.autoFilterActive = source.autoFilterActive;
            }
            this.sheetName = new sg_ꝴ(ref name);
            this.UpdateWorkbookNames();
            this.namesCollection = null;
            this.windowOptions.鳮(source.windowOptions);
            if (source.eventHandlers != null)
            {
                this.GetPageSetup().鳮(source.eventHandlers);
            }
            this.isSelected2 = source.isSelected2;
            this.IsFrozen = source.IsFrozen;
            this.autoFilter = ((source.autoFilter != null) ? new sg_껬(this.Book, source.autoFilter) : null);
            if (source.drawings != null && source.drawings.Count != 0)
            {
                this.drawings = new sg_㙽.DrawingObject.DrawingList(this);
                this.drawings.鳮(source.drawings);
            }
            this.isRightToLeft = source.isRightToLeft;
            this.isCompact = source.isCompact;
            this.visibility = source.visibility;
            this.viewSettings.鳮(source.viewSettings);
            for (int index = 0; index < Math.Min(this.windowInfos.鳮(), source.windowInfos.鳮()); index++)
            {
                this.windowInfos.鷝(index).鳮(source.windowInfos.鷝(index));
            }
            this.Protection = source.Protection;
        }
        finally
        {
            source.Owner.툥();
        }
    }

    internal void RegisterWithWorkbook()
    {
        this.Owner.龻(this);
    }

    internal void UpdateWorkbookNames()
    {
        this.Owner.黌(this);
    }

    /// <summary>
    /// Runs at most two pending actions, chosen by the flag bits, and then zeroes flags whether or
    /// not any bit was handled.
    /// </summary>
    internal void FlushPendingAccess(bool value)
    {
        if (this.flags != 0)
        {
            if (this.IsFlagOne())
            {
                this.CloseValidationDropDown(value);
            }
            if (this.IsFlagTwo())
            {
                this.RefreshAutoFilter();
            }
            this.flags = 0;
        }
    }

    internal bool IsAttached()
    {
        return this.Owner != null;
    }

    /// <summary>
    /// Acts only when the given drawing is the one the validation table currently reports.
    /// </summary>
    internal void ReleaseValidationDrawing(sg_㙽.DrawingObject drawing)
    {
        if (this.dataValidations.黌() != drawing)
        {
            return;
        }
        this.CloseValidationDropDown(false);
    }

    internal sg_㙽.DrawingObject GetActiveComment()
    {
        return this.dataValidations.黌();
    }

    /// <summary>
    /// Closing also clears the first pending-action bit, so a later FlushPendingAccess will not
    /// close it again.
    /// </summary>
    private void CloseValidationDropDown(bool value)
    {
        this.dataValidations.鳮(value);
        this.ClearFlagOne();
    }

    private void RefreshAutoFilter()
    {
        if (this.drawingLayer != null)
        {
            this.drawingLayer.Ꙅ();
        }
        this.黌();
    }

    /// <summary>
    /// Repeats a source block across a larger target. Each pass asks the source for the segment
    /// after the previous end. When none is left, it restarts from sourceFirstRow, and end starts
    /// at sourceFirstRow - 1 so the first request begins there. A segment that would run past the
    /// target is shortened. For example, if each call yields rows 0..2 and the target is rows 0..7,
    /// the tiles cover target rows 0..2, 3..5 and 6..7, with the last one copying source rows 0..1.
    /// autoFilterActive on the source is off during the copy and set to true afterwards in finally.
    /// </summary>
    internal void CopyTiled(sg_呝 source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, FormatFlags options, PasteOperation operation, ref sg_赐 state)
    {
        source.autoFilterActive = false;
        try
        {
            int start = 0;
            int end = sourceFirstRow - 1;
            if ((options & FormatFlags.Flag64) == 0)
            {
                while (targetFirstRow <= targetLastRow)
                {
                    if (!source.鷝(end + 1, sourceLastRow, ref start, ref end))
                    {
                        source.鷝(sourceFirstRow, sourceLastRow, ref start, ref end);
                    }
                    int targetEnd = targetFirstRow + (end - start);
                    if (targetEnd > targetLastRow)
                    {
                        targetEnd = targetLastRow;
                        end = start + (targetLastRow - targetFirstRow);
                    }
                    this.鷝(source, start, sourceFirstColumn, end, sourceLastColumn, targetFirstRow, targetFirstColumn, targetEnd, targetLastColumn, options, operation, ref state);
                    targetFirstRow = targetEnd + 1;
                }
                return;
            }
            // With Flag64, which CopyRange sets for transpose, source row segments are laid along
            // target columns instead of target rows.
            while (targetFirstColumn <= targetLastColumn)
            {
                if (!source.鷝(end + 1, sourceLastRow, ref start, ref end))
                {
                    source.鷝(sourceFirstRow, sourceLastRow, ref start, ref end);
                }
                int targetEnd = targetFirstColumn + (end - start);
                if (targetEnd > targetLastColumn)
                {
                    targetEnd = targetLastColumn;
                    end = start + (targetLastColumn - targetFirstColumn);
                }
                this.鷝(source, start, sourceFirstColumn, end, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetEnd, options, operation, ref state);
                targetFirstColumn = targetEnd + 1;
            }
        }
        finally
        {
            source.autoFilterActive = true;
        }
    }

    /// <summary>
    /// Turns each boolean into one FormatFlags bit and hands the combined mask to the common copy
    /// routine. transpose maps to Flag64.
    /// </summary>
    internal void CopyRange(sg_呝 source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool useFlag1, bool useFlag2, bool useFlag4, bool useFlag8, bool useFlag16, bool useFlag32, bool transpose, PasteOperation operation, bool useFlag128, ref sg_赐 state, bool useFlag256, bool useFlag512, bool useFlag1024, bool useFlag2048, bool useFlag4096)
    {
        FormatFlags options = 0;
        if (useFlag1)
        {
            options |= FormatFlags.鳮;
        }
        if (useFlag2)
        {
            options |= FormatFlags.鷝;
        }
        if (useFlag4)
        {
            options |= FormatFlags.黌;
        }
        if (useFlag8)
        {
            options |= FormatFlags.龻;
        }
        if (useFlag16)
        {
            options |= FormatFlags.Flag16;
        }
        if (useFlag32)
        {
            options |= FormatFlags.Flag32;
        }
        if (transpose)
        {
            options |= FormatFlags.Flag64;
        }
        if (useFlag128)
        {
            options |= FormatFlags.Flag128;
        }
        if (useFlag256)
        {
            options |= FormatFlags.Flag256;
        }
        if (useFlag512)
        {
            options |= FormatFlags.Flag512;
        }
        if (useFlag1024)
        {
            options |= FormatFlags.Ꙅ;
        }
        if (useFlag2048)
        {
            options |= FormatFlags.ꜳ;
        }
        if (useFlag4096)
        {
            options |= FormatFlags.Flag4096;
        }
        this.鷝(source, sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn, targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn, options, operation, ref state);
    }

    /// <summary>
    /// Copies column by column, cycling through the source columns when the target is wider. Target
    /// columns whose source column fails the 黌 check are cleared instead, if they are allocated.
    /// The result is true if any column copy returned true. When both spans have the same width,
    /// columns past both allocated arrays are trimmed first.
    /// </summary>
    internal bool CopyColumnCells(sg_呝 source, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool flag, sg_啌.䕭 mode)
    {
        bool result = false;
        if (sourceLastColumn - sourceFirstColumn == targetLastColumn - targetFirstColumn)
        {
            // For example, with a source array of 10, a target array of 12, and source and target
            // columns 5..14: the overflow is min(5, 3) = 3, giving 5..11. The second overflow is
            // min(7, 2) = 2, so 꺫 is called with target column 9, the last one paired with an
            // allocated source column.
            int overflow = Math.Min(sourceLastColumn + 1 - source.Columns.Length, targetLastColumn + 1 - this.Columns.Length);
            if (overflow > 0)
            {
                sourceLastColumn -= overflow;
                targetLastColumn -= overflow;
            }
            int lastNeeded = targetLastColumn;
            overflow = Math.Min(sourceLastColumn - sourceFirstColumn + 1, sourceLastColumn + 1 - source.Columns.Length);
            if (overflow > 0)
            {
                lastNeeded -= overflow;
            }
            if (lastNeeded >= targetFirstColumn)
            {
                this.꺫(lastNeeded);
            }
        }
        int sourceColumn = sourceFirstColumn;
        while (targetFirstColumn <= targetLastColumn)
        {
            sg_徑 sourceData = source.궼(sourceColumn);
            if (sourceData.黌(sourceFirstRow, sourceLastRow))
            {
                sg_徑 targetData = this.꺫(targetFirstColumn)[targetFirstColumn];
                result |= targetData.鳮(sourceData, sourceFirstRow, targetFirstRow, targetLastRow - targetFirstRow + 1, sourceLastRow - sourceFirstRow + 1, true, flag, mode, true, true, true);
            }
            else if (targetFirstColumn < this.Columns.Length)
            {
                this.Columns[targetFirstColumn].黌(targetFirstRow, targetLastRow - targetFirstRow + 1, true);
            }
            targetFirstColumn++;
            // Wraps back to sourceFirstColumn after the last source column, so the source columns
            // repeat across the target.
            if (++sourceColumn > sourceLastColumn)
            {
                sourceColumn = sourceFirstColumn;
            }
        }
        return result;
    }
}
