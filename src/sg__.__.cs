/*
 * Keeps a worksheet's autofilter state, finds the contiguous block of filled cells around a range,
 * caches per-cell objects under locks, stores formulas parsed from the book's current cell buffer,
 * and switches contents protection along with its SheetPassword. ApplyAutoFilter builds an
 * AutoFilterImpl in drawingLayer through CreateAutoFilter, which uses ExpandToCurrentRegion;
 * autoFilterActive records whether filter criteria are in force. ExpandToCurrentRegion grows rows
 * and columns in turns until nothing changes, then trims empty edges. Protection lives in IsFrozen
 * together with the SheetPassword held in autoFilter; DetachProtection and RestoreProtection move
 * both at once.
 */
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

#pragma warning disable 108,109,162,219,414

internal partial class Worksheet: 戅, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, 豱, ITab, 糣<Worksheet> {
	private AutoFilterImpl drawingLayer;
	private bool autoFilterActive;
	private CellKey.CacheLock cacheLock;
	internal int objectCount;
	private bool disposing;
	private bool hasPendingRefresh;
	private bool recalcPending;
	private RunTable[] rows;
	internal FlagRuns ColumnFormats;
	private RunTable cellStyles;
	private CellFlags mergeCells;
	private bool isSelected;
	private SheetMetrics outlineInfo;
	private bool hasSelectionRange;
	private PageBreakCollection printOptions;
	private int sheetIndex;
	private bool isHidden;
	private MergeAreaIndex pageBreaks;
	private long version;
	private TextBuffer sheetName;
	internal FormulaModel.DefinedName.NameTable.SheetNameTable namesCollection;
	private Outline windowOptions;
	private PageSetupSettings eventHandlers;
	private bool isSelected2;
	private bool isDirty;
	private ItemList<TextBuffer> calcChain;
	internal FlagRuns RowHeights;
	private bool layoutStale;
	private DrawingModel.DrawingObject.DrawingList drawings;
	private AccessModes flags;
	internal bool isCalculating;
	private ISheet sheetObject;
	private bool isCompact;
	private SheetType sheetType;
	private CellRange cachedRegion;
	private Buffer<SheetHandle> windowInfos;
	private global::CellRange dirtyRange;
	private global::CellRange usedRange;
	private bool isDirty2;
	private bool hasDirtyRegion;
	private global::CellRange usedRange2;
	private PageBreakCollection viewSettings;
	private SheetHandle sheetOptions;
	private LinkModel.NoteTable noteTable;
	internal TextBuffer SheetName;
	internal bool IsFrozen;
	internal ColorValue Protection;
	private LinkedList<CellRange.CellRangeWalker> changeLog;
	private bool isDirtyLog;

	internal int sheetRevision = 1;

	internal bool IsAutoFilterActive() {
		return this.autoFilterActive;
	}
	/// <summary>
	/// ApplyFilter gets !autoFilterActive before the flag is set, so only the first filter applied
	/// while filtering is inactive is passed true; later calls pass false until
	/// UpdateAutoFilterActive clears the flag.
	/// </summary>
	internal void ApplyColumnFilter(int firstRow, int column, int lastRow, AutoFilterImpl.ColumnFilter.ColumnFilterBase filter) {
		this.GetOrCreateColumn(column).ApplyFilter(firstRow, lastRow, !this.autoFilterActive, filter);
		this.autoFilterActive = true;
	}
	internal void UpdateAutoFilterActive() {
		// Gives false when no AutoFilterImpl exists, so removing the filter object turns the flag
		// off on the next call.
		this.autoFilterActive = this.drawingLayer != null && this.drawingLayer.HasActiveCriteria();
	}
	internal void OnDrawingRemoved(DrawingModel.DrawingObject drawing) {
		if (this.drawingLayer != null) {
			this.drawingLayer.OnDrawingRemoved(drawing);
		}
	}
	internal bool IsFilterDrawing(DrawingModel.DrawingObject drawing) {
		return this.drawingLayer != null && this.drawingLayer.IsFilterDrawing(drawing);
	}
	/// <summary>
	/// Returns the stack mark taken before the reset; the caller hands it to EndColumnEnumeration.
	/// A column past the end of Columns enumerates nothing and leaves the stack reset. When Prepare
	/// returns true the book's calc queue is marked dirty before the column is enumerated.
	/// </summary>
	private int EnumerateColumn(ref FormulaEngine.EvalState state, int column, int firstRow, int lastRow) {
		var result = state.Stack.Mark();
		state.Stack.Reset();
		if (column < this.Columns.Length) {
			state.FirstRow = firstRow;
			state.LastRow = lastRow;
			if (this.Columns[column].Prepare(false, firstRow, lastRow, false))
				this.Book.CalcQueue.MarkDirty(false);
			this.Columns[column].Enumerate(ref state);
			state.Stack.Restore(result);
		}
		return result;
	}
	/// <summary>
	/// SumNumbers fills the sum and count for this one column, so two numbers 2 and 4 give result 6
	/// and count 2, returning 3. An inverted row range or one with nothing counted throws instead
	/// of dividing by zero.
	/// </summary>
	private double AverageColumn(int column, int firstRow, int lastRow) {
		double result = 0;
		int count = 0;
		if (firstRow <= lastRow)
			this.SumNumbers(firstRow, column, lastRow, column, ref result, ref count);
		if (count == 0)
			throw new InvalidOperationException("Dynamic averages require at least one numeric value.");
		return result / count;
	}
	private void EndColumnEnumeration(ref FormulaEngine.EvalState state, int mark) {
		state.Stack.Truncate(mark);
		state.Stack.Compact();
	}
	internal AutoFilterImpl.ColumnFilter GetColumnFilter(int column) {
		if (this.drawingLayer != null) {
			return this.drawingLayer.GetColumnFilter(column);
		}
		return null;
	}
	/// <summary>
	/// Only a filter-database name whose expression is an AreaReference gives a range; a missing
	/// name or any other expression returns false with a default range.
	/// </summary>
	private bool TryGetFilterDatabase(out FormulaModel.DefinedName name, out global::CellRange range) {
		name = (FormulaModel.DefinedName)this.Names[this.GetFormulaContext().FilterDatabaseName];
		if (name != null) {
			FormulaModel.AreaReference area = name.GetExpression() as FormulaModel.AreaReference;
			if (area != null) {
				area.GetRange(0, 0, out range);
				return true;
			}
		}
		range = default(global::CellRange);
		return false;
	}
	private void CreateAutoFilter(global::CellRange range) {
		// When the region holds no cells, no AutoFilterImpl is created and drawingLayer keeps its
		// value, which ApplyAutoFilter then checks for null.
		if (this.ExpandToCurrentRegion(ref range)) {
			this.drawingLayer = new AutoFilterImpl(this, range);
			this.drawingLayer.DefineFilterDatabaseName();
		}
	}
	private void ApplyAutoFilter(global::CellRange range, int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown) {
		bool hadFilter = this.drawingLayer != null;
		if (!hadFilter) {
			this.CreateAutoFilter(range);
		}
		else if (!this.drawingLayer.CoversRange(range)) {
			this.RemoveAutoFilter(true);
			this.CreateAutoFilter(range);
		}
		if (this.drawingLayer != null) {
			try {
				this.drawingLayer.Apply(field, criteria1, filterOperator, criteria2, visibleDropDown);
			} catch {
				// Rolls back only a filter this call created where none existed before, so a
				// failed first Apply leaves the sheet without a filter; the exception is always
				// rethrown.
				if (!hadFilter && this.drawingLayer != null)
					this.RemoveAutoFilter(true);
				throw;
			}
		}
	}
	private static bool ColumnHasCells(ColumnData[] columns, int column, int firstRow, int lastRow) {
		// Columns beyond the allocated array count as empty.
		return column < columns.Length && columns[column].HasCellsInRange(firstRow, lastRow);
	}
	private static bool RowHasCells(ColumnData[] columns, int row, int firstColumn, int lastColumn) {
		if (lastColumn >= columns.Length)
			lastColumn = columns.Length - 1;
		while (firstColumn <= lastColumn) {
			if (columns[firstColumn].HasCell(row))
				return true;
			firstColumn++;
		}
		return false;
	}
	/// <summary>
	/// Moves firstRow upward while the row above is covered by a block in any column of the span,
	/// jumping to that block's FirstRow. The outer loop repeats until a full pass over the columns
	/// changes nothing, because a jump in one column can join a block in another. Example: firstRow
	/// 10, column A block 5..12 gives 5; if column B has a block 2..4 the next pass gives 2. The
	/// row &lt;= RowCount test skips columns whose data ends above the row being checked.
	/// </summary>
	private static bool ExpandFirstRow(ColumnData[] columns, ref int firstRow, int firstColumn, int lastColumn) {
		if (lastColumn >= columns.Length)
			lastColumn = columns.Length - 1;
		int row = firstRow;
		int previous;
		do {
			previous = row;
			for (int i = firstColumn; i <= lastColumn; i++) {
				ColumnData column = columns[i];
				if (row <= column.RowCount()) {
					while (row != 0) {
						int block = column.FindBlock(row - 1);
						// When row-1 lies past the found block's last row there is a gap above, so
						// this column stops growing.
						if (row - 1 > column.Blocks.Items[block].LastRow())
							break;
						row = column.Blocks.Items[block].FirstRow;
					}
				}
			}
		} while (row != previous);
		if (row != firstRow) {
			firstRow = row;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Moves lastRow downward through filled cells below it in any column, repeating until stable
	/// like ExpandFirstRow. An Empty cell kind stops a column. A Shared cell is looked up through
	/// SlotMap at its offset from the block's SlotStart; an empty shared value stops, otherwise the
	/// row jumps to that slot's LastRow. Any other kind jumps to the block's LastRow.
	/// </summary>
	private static bool ExpandLastRow(ColumnData[] columns, ref int lastRow, int firstColumn, int lastColumn) {
		if (lastColumn >= columns.Length)
			lastColumn = columns.Length - 1;
		int row = lastRow;
		int previous;
		do {
			previous = row;
			for (int i = firstColumn; i <= lastColumn; i++) {
				ColumnData column = columns[i];
				while (true) {
					int block = column.FindBlock(row + 1);
					ColumnData.CellKind kind = column.GetKind(row + 1, block);
					if (kind == ColumnData.CellKind.Empty)
						break;
					if (kind == ColumnData.CellKind.Shared) {
						int index = column.SlotMap.Get(column.Blocks.Items[block].SlotStart + (row + 1 - column.Blocks.Items[block].FirstRow)).ToIndex();
						ColumnData.CellSlot[] slots = column.GetSlots();
						if (slots[index].GetValue().IsEmpty())
							break;
						row = slots[index].LastRow;
					}
					else
						row = column.Blocks.Items[block].LastRow();
				}
			}
		} while (row != previous);
		if (row != lastRow) {
			lastRow = row;
			return true;
		}
		return false;
	}
	private static int GetLastRow(ColumnData[] columns, int firstColumn, int lastColumn) {
		// firstColumn must be a valid index. The result is the largest RowCount-1 in the span,
		// e.g. counts 5 and 8 give 7.
		int lastRow = columns[firstColumn].RowCount() - 1;
		while (++firstColumn <= lastColumn) {
			int row = columns[firstColumn].RowCount() - 1;
			if (lastRow < row)
				lastRow = row;
		}
		return lastRow;
	}
	/// <summary>
	/// A single cell grows in all four directions. A larger range grows only downward, since top,
	/// left and right start false and row growth re-enables left and right only for a single cell.
	/// Each column added re-enables bottom growth, and top growth only for a single cell, so the
	/// loop runs until no side changes.
	/// </summary>
	internal bool ExpandToCurrentRegion(ref global::CellRange range) {
		bool expand = range.IsSingleCell();
		bool expandTopAgain = expand;
		bool expandTop = expandTopAgain;
		bool expandBottom = true;
		bool expandLeft = expand;
		bool expandRight = expand;
		ColumnData[] columns = this.Columns;
		int firstRow = range.FirstRow();
		int lastRow = range.LastRow();
		int firstColumn = range.FirstColumn();
		int lastColumn = range.LastColumn();
		do {
			if (expandTop) {
				if (Worksheet.ExpandFirstRow(columns, ref firstRow, firstColumn, lastColumn)) {
					expandLeft = (expandRight = expand);
				}
				expandTop = false;
			}
			if (expandBottom) {
				if (Worksheet.ExpandLastRow(columns, ref lastRow, firstColumn, lastColumn)) {
					expandLeft = (expandRight = expand);
				}
				expandBottom = false;
			}
			if (expandLeft) {
				while (firstColumn != 0 && Worksheet.ColumnHasCells(columns, firstColumn - 1, firstRow, lastRow)) {
					firstColumn--;
					expandTop = expandTopAgain;
					expandBottom = true;
				}
				expandLeft = false;
			}
			if (expandRight) {
				while (lastColumn < columns.Length - 1 && Worksheet.ColumnHasCells(columns, lastColumn + 1, firstRow, lastRow)) {
					lastColumn++;
					expandTop = expandTopAgain;
					expandBottom = true;
				}
				expandRight = false;
			}
		} while (expandTop || expandBottom || expandLeft || expandRight);
		// After growth the bounds are clamped to real columns, then trimmed: the first column with
		// cells in the rows, empty columns on the right, rows past the longest column, and empty
		// rows at the top and bottom.
		if (lastColumn >= columns.Length)
			lastColumn = columns.Length - 1;
		while (firstColumn <= lastColumn) {
			if (Worksheet.ColumnHasCells(columns, firstColumn, firstRow, lastRow)) {
				while (lastColumn > firstColumn && !Worksheet.ColumnHasCells(columns, lastColumn, firstRow, lastRow)) {
					lastColumn--;
				}
				int maxRow = Worksheet.GetLastRow(columns, firstColumn, lastColumn);
				if (lastRow > maxRow) {
					lastRow = maxRow;
				}
				while (!Worksheet.RowHasCells(columns, firstRow, firstColumn, lastColumn)) {
					firstRow++;
				}
				while (lastRow > firstRow && !Worksheet.RowHasCells(columns, lastRow, firstColumn, lastColumn)) {
					lastRow--;
				}
				break;
			}
			firstColumn++;
		}
		// When no column in the span holds cells, firstColumn passes lastColumn and the method
		// returns false, leaving range unchanged.
		if (firstRow <= lastRow && firstColumn <= lastColumn) {
			range.Set(firstRow, firstColumn, lastRow, lastColumn);
			return true;
		}
		return false;
	}
	internal void UpdateCellsCache(int row, int column, CacheRequest request, bool force) {
		bool lockTaken;
		// Double-checked creation under the sheet's monitor, so concurrent first callers share one
		// CacheLock.
		if (this.cacheLock == null) {
			Worksheet sheet = this;
			lockTaken = false;
			try {
				Monitor.Enter(sheet, ref lockTaken);
				if (this.cacheLock == null)
					this.cacheLock = new CellKey.CacheLock();
			} finally {
				if (lockTaken)
					Monitor.Exit(sheet);
			}
		}
		CellsCache cache = null;
		// The lock is taken and released on this local so Exit always pairs with the object that
		// was entered.
		CellKey.CacheLock currentLock = this.cacheLock;
		lockTaken = false;
		try {
			Monitor.Enter(currentLock, ref lockTaken);
			cache = (CellsCache)this.cacheLock.Find(row, column);
			if (cache == null) {
				cache = new CellsCache(row, column);
				this.cacheLock.Add(cache);
			}
		} finally {
			if (lockTaken)
				Monitor.Exit(currentLock);
		}
		// Update runs outside the lock, on the one CellsCache shared by every caller for this row
		// and column.
		cache.Update(this.Book, request, force);
	}
	private void SetCellFormula(int row, int column, FormulaModel.ArgumentInfo formula) {
		this.GetColumnsFor(column)[column].SetFormula(row, formula, true);
	}
	private bool TryParseFormula(ref NumberParser parser, int row, int column, ReferenceStyle referenceStyle) {
		FormulaModel.ArgumentInfo formula = this.GetCalcEngine().ParseFormula(ref parser, this, row, column, FormulaTarget.Cell, referenceStyle, this, FormulaEngine.Parser.ParseFlags.Single, false, false, true, false);
		// A failed parse returns false without calling EndParse; on success the formula is stored
		// before EndParse runs.
		if (formula == null) {
			return false;
		}
		this.SetCellFormula(row, column, formula);
		this.GetCalcEngine().EndParse();
		return true;
	}
	private void SetFormulaFromBuffer(int row, int column) {
		NumberParser parser = new NumberParser(this.GetFormulaContext(), this.Book.CurrentCellBuffer);
		// The leading '=' makes the buffer text parse as a formula; a failed parse throws
		// ArgumentException and no change is reported.
		parser.Prepend('=');
		if (!this.TryParseFormula(ref parser, row, column, this.Book.GetReferenceStyle())) {
			throw new ArgumentException("Invalid cell formula.");
		}
		this.MarkColumnChanged(column, true);
		this.OnCellChanged(row, column, false);
	}
	internal void ReleaseObjects() {
		if (this.drawings != null) {
			this.drawings.Release();
		}
		this.dataValidations.Clear();
	}
	private void SetCellText(int row, int column, ref TextBuffer text) {
		// The text goes into the owner's shared string table, and the returned entry becomes the
		// cell's shared value.
		this.SetSharedValue(row, column, this.Owner.GetSharedStrings().Add(ref text));
	}
	IOutline IWorksheet.Outline {
		get {
			return this.windowOptions;
		}
	}
	internal PageSetupSettings GetPageSetupSettings() {
		return this.GetPageSetUp();
	}
	public bool ProtectContents {
		get {
			return this.IsFrozen;
		}
		set {
			this.CheckValid();
			// Setting the current value does nothing and raises no change. Turning protection off
			// throws while the held SheetPassword has a password; turning it on also resets every
			// window info for protection.
			if (this.IsFrozen != value) {
				if (this.IsFrozen && this.autoFilter != null && this.autoFilter.HasPassword()) {
					throw new InvalidOperationException("Protection cannot be disabled on a password protected worksheet.");
				}
				this.IsFrozen = value;
				this.RaiseChanged(SheetChange.Protection);
				if (value) {
					for (int i = 0; i < this.windowInfos.Count(); i++) {
						this.windowInfos.Get(i).ResetForProtection();
					}
				}
			}
		}
	}
	internal IRange GetDirtyRange() {
		// Recalculates first so dirtyRange reflects pending changes.
		this.Recalculate();
		return new CellRange(this, this.dirtyRange);
	}
	public void ShowRange(ref FlagRuns runs, int first, int last, bool after) {
		this.CheckValid();
		// Clears flag 16 on the neighbour just after last or just before first, only when that
		// index exists.
		if (after) {
			if (last < runs.MaxIndex())
				runs.SetFlags(last + 1, last + 1, 16, false);
		} else if (first > 0)
			runs.SetFlags(first - 1, first - 1, 16, false);
		int combinedFlags = 0;
		int index = first;
		// Runs at least once, even if first > last. Each run is clipped to last; runs with any bit
		// of mask 23 set have their flags merged into combinedFlags and are updated with -32.
		do {
			int start, end, runFlags;
			runs.GetRun(index, out start, out end, out runFlags);
			if (end > last)
				end = last;
			if ((runFlags & 23) != 0) {
				combinedFlags |= runFlags;
				runs.UpdateFlags(index, end, -32, 0);
			}
			index = end + 1;
		} while (index <= last);
		// Bit 8 is outside mask 23, so it counts only on runs that also carry one of those bits.
		// The outline is refreshed only for run tables whose MaxIndex is exactly 1048575.
		if ((combinedFlags & 8) != 0 && Worksheet.CoversAllRows(ref runs))
			this.RefreshOutline();
	}
	private static bool CoversAllRows(ref FlagRuns runs) {
		return runs.MaxIndex() == 1048575;
	}
	internal SheetPassword GetPassword(string password) {
		// Creates a SheetPassword only for a non-empty password; otherwise the result may be null.
		if (this.autoFilter == null && password != null && password.Length != 0) {
			this.autoFilter = new SheetPassword(this.Book);
		}
		return this.autoFilter;
	}
	internal SheetPassword GetOrCreatePassword() {
		// Unlike GetPassword, always returns a non-null password object.
		if (this.autoFilter == null)
			this.autoFilter = new SheetPassword(this.Book);
		return this.autoFilter;
	}
	/// <summary>
	/// Removes protection without raising a change or checking the password; RestoreProtection puts
	/// both values back as a pair.
	/// </summary>
	internal void DetachProtection(ref SheetPassword password) {
		password = this.autoFilter;
		this.autoFilter = null;
		this.IsFrozen = false;
	}
	internal void RestoreProtection(bool protectContents, SheetPassword password) {
		this.IsFrozen = protectContents;
		this.autoFilter = password;
	}
}
