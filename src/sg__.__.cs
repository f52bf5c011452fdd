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
	private SheetPassword autoFilter;
	internal int objectCount;
	private bool disposing;
	private bool hasPendingRefresh;
	private bool recalcPending;
	private CellRange cellsRange;
	private RunTable[] rows;
	private FlagRuns columnFlags;
	internal FlagRuns ColumnFormats;
	private RunTable cellStyles;
	private CellFlags mergeCells;
	private DataValidationTable dataValidations;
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
	private FlagRuns rowFlags;
	internal FlagRuns ColumnFlags;
	private bool layoutStale;
	private RunTable cellStore;
	private DrawingModel.DrawingObject.DrawingList drawings;
	private AccessModes flags;
	internal bool isCalculating;
	private ISheet sheetObject;
	private bool isRightToLeft;
	private bool isCompact;
	private SheetType sheetType;
	private CellRange cachedRegion;
	private Buffer<SheetHandle> windowInfos;
	private global::CellRange dirtyRange;
	private global::CellRange usedRange;
	private global::CellRange dataRange;
	private bool isDirty2;
	private bool hasDirtyRegion;
	private global::CellRange usedRange2;
	private SheetVisibility visibility;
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
	internal void ApplyColumnFilter(int firstRow, int column, int lastRow, AutoFilterImpl.ColumnFilter.ColumnFilterBase filter) {
		// autoFilterActive is read before it is set, so the column is told whether no filter was
		// active yet.
		this.GetOrCreateColumn(column).ApplyFilter(firstRow, lastRow, !this.autoFilterActive, filter);
		this.autoFilterActive = true;
	}
	internal void UpdateAutoFilterActive() {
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
	/// Returns the stack mark taken before the reset; pass it to EndColumnEnumeration. A column
	/// past Columns.Length has no data, so nothing is enumerated.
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
	/// Averages the numbers in one column. Values 2, 4 and 9 give 15 / 3 = 5. An inverted or
	/// number-free range throws rather than dividing by zero.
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
	private void RemoveAutoFilter(bool notify) {
		// Needs drawingLayer to be non-null. The view is taken before the filter is removed and
		// the field cleared, and it is notified only after the name is deleted and the state
		// refreshed.
		CellRange range = this.drawingLayer.CreateFilterRangeView();
		this.drawingLayer.Remove(notify);
		this.drawingLayer = null;
		this.autoFilterActive = false;
		IName name = this.Names[this.GetFormulaContext().FilterDatabaseName];
		if (name != null) {
			name.Delete();
		}
		this.RefreshFilterState();
		range.NotifyChanged(ChangeKind.AutoFilter);
	}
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
		if (this.ExpandToCurrentRegion(ref range)) {
			this.drawingLayer = new AutoFilterImpl(this, range);
			this.drawingLayer.DefineFilterDatabaseName();
		}
	}
	/// <summary>
	/// An existing filter that does not cover range is dropped and rebuilt on the new range.
	/// </summary>
	private void ApplyAutoFilter(global::CellRange range, int field, object criteria1, AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown) {
		bool hadFilter = this.drawingLayer != null;
		if (!hadFilter) {
			this.CreateAutoFilter(range);
		}
		else if (!this.drawingLayer.CoversRange(range)) {
			this.RemoveAutoFilter(true);
			this.CreateAutoFilter(range);
		}
		// Stays null when range has no cells, and then nothing is applied.
		if (this.drawingLayer != null) {
			try {
				this.drawingLayer.Apply(field, criteria1, filterOperator, criteria2, visibleDropDown);
			} catch {
				// Rolls back only when the sheet had no filter before this call; an earlier filter
				// is left in place on failure.
				if (!hadFilter && this.drawingLayer != null)
					this.RemoveAutoFilter(true);
				throw;
			}
		}
	}
	private static bool ColumnHasCells(ColumnData[] columns, int column, int firstRow, int lastRow) {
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
	/// Walks firstRow upward while the row above lies inside a block of some column. It repeats
	/// over all columns until a full pass changes nothing, because rows found in one column can
	/// join blocks in another.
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
				// Columns that end above the current row cannot extend it upward.
				if (row <= column.RowCount()) {
					while (row != 0) {
						int block = column.FindBlock(row - 1);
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
	/// Walks lastRow downward while the next row holds a value, repeating over all columns until
	/// nothing changes.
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
					// A shared slot jumps straight to its last row, unless its value is empty,
					// which stops the walk like an empty cell.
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
	/// <summary>
	/// Needs firstColumn &lt; columns.Length. A column with no rows gives -1.
	/// </summary>
	private static int GetLastRow(ColumnData[] columns, int firstColumn, int lastColumn) {
		int lastRow = columns[firstColumn].RowCount() - 1;
		while (++firstColumn <= lastColumn) {
			int row = columns[firstColumn].RowCount() - 1;
			if (lastRow < row)
				lastRow = row;
		}
		return lastRow;
	}
	/// <summary>
	/// Grows the range to the block of cells around it. A single cell grows in all four directions;
	/// a larger range only grows downward. Widening by a column re-arms the row checks, because the
	/// new column may reach further up or down. Returns false, leaving range as it was, when no
	/// cell lies in the result.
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
					// New rows re-arm the column checks only for a single-cell start, so a
					// multi-cell range never widens sideways.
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
		// Trimming pass: skip leading empty columns, drop trailing empty columns, clip lastRow to
		// the longest column, then drop empty rows at both ends.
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
				// This ends because the column found above has a cell between firstRow and
				// lastRow.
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
		if (firstRow <= lastRow && firstColumn <= lastColumn) {
			range.Set(firstRow, firstColumn, lastRow, lastColumn);
			return true;
		}
		return false;
	}
	/// <summary>
	/// The cache lock is created lazily with double-checked locking on the sheet, so concurrent
	/// callers share one instance.
	/// </summary>
	internal void UpdateCellsCache(int row, int column, CacheRequest request, bool force) {
		bool lockTaken;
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
		CellKey.CacheLock currentLock = this.cacheLock;
		lockTaken = false;
		try {
			// Find-or-add runs under the lock, so two threads asking for the same cell get the
			// same CellsCache. The update itself runs outside the lock.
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
		cache.Update(this.Book, request, force);
	}
	internal ColorValue GetTabColor() {
		return this.Protection;
	}
	SpreadsheetGear.Color ITab.Color {
		get {
			this.CheckValid();
			return this.Protection.ToColor(this.Owner, false);
		}
		set {
			this.CheckValid();
			ColorValue color = ColorValue.FromColor(value, false);
			// The tab colour is kept in Protection; listeners are told only when it actually
			// changes.
			bool changed = ColorValue.HasChanged(this.Protection, color);
			if (changed) {
				this.Protection = color;
				this.RaiseChanged(SheetChange.TabColor);
			}
		}
	}
	int ITab.ColorIndex {
		get {
			this.CheckValid();
			return ColorIndexMap.ToPublicIndex(this.Protection.ToColorIndex(this.Owner, false));
		}
		set {
			this.CheckValid();
			ColorValue color = ColorValue.FromIndex(value);
			bool changed = ColorValue.HasChanged(this.Protection, color);
			if (changed) {
				this.Protection = color;
				this.RaiseChanged(SheetChange.TabColor);
			}
		}
	}
	SpreadsheetGear.Themes.ColorSchemeIndex ITab.ThemeColor {
		get {
			this.CheckValid();
			return this.Protection.GetThemeColor();
		}
		set {
			this.CheckValid();
			// A new theme colour keeps the current tint.
			ColorValue color = ColorValue.FromTheme(value, this.Protection.GetTintCode());
			bool changed = ColorValue.HasChanged(color, this.Protection);
			if (changed) {
				this.Protection = color;
				this.RaiseChanged(SheetChange.TabColor);
			}
		}
	}
	double ITab.TintAndShade {
		get {
			this.CheckValid();
			return this.Protection.GetTintAndShade();
		}
		set {
			this.CheckValid();
			// The tint applies only to a theme colour; for other colour types the value is
			// ignored.
			if (this.Protection.GetColorType() == ColorValue.ColorType.Theme) {
				ColorValue color = ColorValue.FromTheme(this.Protection.GetThemeColor(), (int)ColorValue.EncodeTint(value));
				bool changed = ColorValue.HasChanged(this.Protection, color);
				if (changed) {
					this.Protection = color;
					this.RaiseChanged(SheetChange.TabColor);
				}
			}
		}
	}
	SpreadsheetGear.Advanced.Cells.IValue SpreadsheetGear.Advanced.Cells.IValues.this[int row, int column] {
		get {
			return this.GetCellValue(row, column);
		}
	}
	/// <summary>
	/// column2 is clamped to the existing columns, since columns past the end hold no values.
	/// </summary>
	void SpreadsheetGear.Advanced.Cells.IValues.ForEachNumber(int row1, int column1, int row2, int column2, Action<double> action) {
		if (column2 + 1 > this.Columns.Length)
			column2 = this.Columns.Length - 1;
		while (column1 <= column2) {
			this.Columns[column1++].ForEachNumber(row1, row2, action);
		}
	}
	void SpreadsheetGear.Advanced.Cells.IValues.Clear(int row, int column) {
		if (column < this.Columns.Length) {
			ColumnData columnData = this.Columns[column];
			// Only an existing cell is removed, so clearing an empty cell raises no change.
			if (columnData.HasCell(row)) {
				columnData.RemoveCells(row, 1, true);
				this.MarkColumnChanged(column, false);
				this.OnCellChanged(row, column, false);
			}
		}
	}
	bool SpreadsheetGear.Advanced.Cells.IValues.IsValidNumber(double number) {
		return MathFunctions.IsValidNumber(ref number);
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetError(int row, int column, ValueError error) {
		this.SetErrorValue(row, column, error);
		this.MarkColumnChanged(column, false);
		this.OnCellChanged(row, column, false);
	}
	private void SetCellFormula(int row, int column, FormulaModel.ArgumentInfo formula) {
		this.GetColumnsFor(column)[column].SetFormula(row, formula, true);
	}
	private bool TryParseFormula(ref NumberParser parser, int row, int column, ReferenceStyle referenceStyle) {
		FormulaModel.ArgumentInfo formula = this.GetCalcEngine().ParseFormula(ref parser, this, row, column, FormulaTarget.Cell, referenceStyle, this, FormulaEngine.Parser.ParseFlags.Single, false, false, true, false);
		if (formula == null) {
			return false;
		}
		this.SetCellFormula(row, column, formula);
		this.GetCalcEngine().EndParse();
		return true;
	}
	/// <summary>
	/// The parser is given a leading '=' ahead of the caller's text. EndParse runs only after a
	/// formula parsed and was stored.
	/// </summary>
	private void SetFormulaFromBuffer(int row, int column) {
		NumberParser parser = new NumberParser(this.GetFormulaContext(), this.Book.CurrentCellBuffer);
		parser.Prepend('=');
		if (!this.TryParseFormula(ref parser, row, column, this.Book.GetReferenceStyle())) {
			throw new ArgumentException("Invalid cell formula.");
		}
		this.MarkColumnChanged(column, true);
		this.OnCellChanged(row, column, false);
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetFormula(int row, int column, string formula) {
		this.Book.CurrentCellBuffer.SetText(formula);
		this.SetFormulaFromBuffer(row, column);
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetFormula(int row, int column, StringBuilder formula) {
		this.Book.CurrentCellBuffer.SetTextFrom(formula);
		this.SetFormulaFromBuffer(row, column);
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetLogical(int row, int column, bool logical) {
		this.SetBoolValue(row, column, logical);
		this.MarkColumnChanged(column, false);
		this.OnCellChanged(row, column, false);
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetNumber(int row, int column, double number) {
		this.SetNumberValue(row, column, number, true);
		this.MarkColumnChanged(column, false);
		this.OnCellChanged(row, column, false);
	}
	internal void ReleaseObjects() {
		if (this.drawings != null) {
			this.drawings.Release();
		}
		// dataValidations must be non-null here; drawings may be null.
		this.dataValidations.Clear();
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetText(int row, int column, string text) {
		this.Book.CurrentCellBuffer.SetText(text);
		this.SetCellText(row, column, ref this.Book.CurrentCellBuffer);
		this.MarkColumnChanged(column, false);
		this.OnCellChanged(row, column, false);
	}
	private void SetCellText(int row, int column, ref TextBuffer text) {
		this.SetSharedValue(row, column, this.Owner.GetSharedStrings().Add(ref text));
	}
	void SpreadsheetGear.Advanced.Cells.IValues.SetText(int row, int column, StringBuilder text) {
		this.Book.CurrentCellBuffer.SetTextFrom(text);
		this.SetSharedValue(row, column, this.Owner.GetSharedStrings().Add(ref this.Book.CurrentCellBuffer));
		this.MarkColumnChanged(column, false);
		this.OnCellChanged(row, column, false);
	}
	/// <summary>
	/// Infinity and NaN fail, because Math.Abs of them is not &lt;= double.MaxValue. Magnitudes
	/// below the smallest normal double are stored as 0, so 1e-310 becomes 0.
	/// </summary>
	bool SpreadsheetGear.Advanced.Cells.IValues.ValidateNumber(ref double number) {
		double magnitude = Math.Abs(number);
		if (magnitude <= double.MaxValue) {
			if (magnitude < 2.22507385850720142E-308) {
				number = 0;
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Without an owner or a name this returns the fixed marker text.
	/// </summary>
	public override string ToString() {
		if (this.Owner != null && this.sheetName.HasValue() && this.sheetName.Length() != 0) {
			return "[" + this.Owner.ToString() + "]" + this.sheetName.ToString();
		}
		return "#InvalidIWorksheet!";
	}
	public override bool Equals(object obj) {
		var other = obj as Worksheet;
		return other != null && this.IsSameSheet(other);
	}
	/// <summary>
	/// Two distinct objects match only when the name is non-empty and equal under the workbook's
	/// name comparer.
	/// </summary>
	internal bool IsSameSheet(Worksheet other) {
		if (this == other)
			return true;
		return this.sheetName.Length() != 0 && this.Book.GetNameComparer().NamesEqual(ref this.sheetName, ref other.sheetName);
	}
	public override int GetHashCode() {
		return this.sheetName.ComputeHashCode();
	}
	public IAutoFilter AutoFilter {
		get {
			return this.drawingLayer;
		}
	}
	/// <summary>
	/// Only false can be set here; a filter is created through IRange.AutoFilter().
	/// </summary>
	public bool AutoFilterMode {
		get {
			return this.drawingLayer != null;
		}
		set {
			this.CheckValid();
			this.ThrowIfProtected();
			if (value) {
				throw new InvalidOperationException("AutoFilterMode cannot be set to true, Use IRange.AutoFilter().");
			}
			if (this.drawingLayer != null) {
				this.RemoveAutoFilter(true);
			}
		}
	}
	public IRange Cells {
		get {
			if (this.cellsRange == null && this.Owner != null) {
				// Rows 0..1048575 and columns 0..16383 span the whole grid. It stays null while
				// the sheet has no owner.
				this.cellsRange = new CellRange(this, new global::CellRange(0, 0, 1048575, 16383));
			}
			return this.cellsRange;
		}
	}
	public bool DisplayAutomaticPageBreaks {
		get {
			return this.isSelected;
		}
		set {
			this.CheckValid();
			if (this.isSelected != value) {
				this.isSelected = value;
				this.RaiseChanged(SheetChange.Options);
			}
		}
	}
	public IHPageBreaks HPageBreaks {
		get {
			return this.printOptions;
		}
	}
	public IHyperlinks Hyperlinks {
		get {
			return this.noteTable;
		}
	}
	public int Index {
		get {
			return this.sheetIndex;
		}
	}
	public string Name {
		get {
			return this.sheetName.ToString();
		}
		set {
			this.CheckValid();
			this.Owner.CheckValid();
			ArgumentValidator.CheckSheetName(value);
			// Renaming a sheet to its own current name is allowed; only another sheet with that
			// name is refused.
			ISheet sheet = this.Owner.Sheets[value];
			if (sheet != null && sheet != this) {
				throw new InvalidOperationException("Cannot give two sheets the same name.");
			}
			this.BeginRename();
			this.sheetName.Assign(value);
			this.EndRename();
			// Name dependencies are marked dirty after the rename, before listeners are told.
			this.GetCalcEngine().NameDependencies.SetDirty(true);
			this.RaiseChanged(SheetChange.Name);
		}
	}
	/// <summary>
	/// Replaces '[' with '(' and ']' with ')', so "Q[1]" becomes "Q(1)". It throws if that name is
	/// already taken, and does nothing when no bracket is found.
	/// </summary>
	internal void FixSheetNameForOpenXml() {
		this.Book.ScratchBuffer.SetLength(0);
		int length = this.sheetName.Length();
		bool changed = false;
		for (int i = 0; i < length; i++) {
			char ch = this.sheetName.CharAt(i);
			switch (ch) {
			case '[':
				ch = '(';
				changed = true;
				break;
			case ']':
				ch = ')';
				changed = true;
				break;
			}
			this.Book.ScratchBuffer.Append(ch);
		}
		if (changed) {
			if (this.Owner.FindSheet(this.Book.ScratchBuffer) != null) {
				throw new InvalidOperationException("Cannot fix sheet name for Open XML.");
			}
			this.BeginRename();
			this.sheetName.CopyFrom(ref this.Book.ScratchBuffer);
			this.EndRename();
			this.GetCalcEngine().NameDependencies.SetDirty(true);
			this.RaiseChanged(SheetChange.Name);
		}
	}
	public INames Names {
		get {
			if (this.namesCollection == null && this.Owner != null) {
				this.namesCollection = this.Owner.GetNameManager().CreateSheetNames(this);
			}
			return this.namesCollection;
		}
	}
	IOutline IWorksheet.Outline {
		get {
			return this.windowOptions;
		}
	}
	IPageSetup IWorksheet.PageSetup {
		get {
			return this.GetPageSetUp();
		}
	}
	internal PageSetupSettings GetPageSetupSettings() {
		return this.GetPageSetUp();
	}
	public bool TransitionExpEval {
		get {
			return this.isRightToLeft;
		}
		set {
			this.CheckValid();
			if (this.isRightToLeft != value) {
				this.isRightToLeft = value;
				this.RaiseChanged(SheetChange.Options);
			}
		}
	}
	public bool TransitionFormEntry {
		get {
			return this.isCompact;
		}
		set {
			this.CheckValid();
			if (this.isCompact != value) {
				this.isCompact = value;
				this.RaiseChanged(SheetChange.Options);
			}
		}
	}
	public bool ProtectContents {
		get {
			return this.IsFrozen;
		}
		set {
			this.CheckValid();
			if (this.IsFrozen != value) {
				// Protection cannot be turned off here while a password is set; Unprotect with the
				// password is the way out.
				if (this.IsFrozen && this.autoFilter != null && this.autoFilter.HasPassword()) {
					throw new InvalidOperationException("Protection cannot be disabled on a password protected worksheet.");
				}
				this.IsFrozen = value;
				this.RaiseChanged(SheetChange.Protection);
				// Turning protection on resets every window info.
				if (value) {
					for (int i = 0; i < this.windowInfos.Count(); i++) {
						this.windowInfos.Get(i).ResetForProtection();
					}
				}
			}
		}
	}
	public IRange Range {
		get {
			return this.Cells;
		}
	}
	public SpreadsheetGear.Shapes.IShapes Shapes {
		get {
			return this.GetCachedNotifier();
		}
	}
	public double StandardWidth {
		get {
			this.CheckValid();
			// A hidden column default reports a width of 0.
			if ((this.GetColumnDefaults() & ColumnFlags2.Hidden) != 0)
				return 0;
			SheetMetrics metrics = this.GetMetrics();
			int pixels = this.ColumnFormats.GetDefaultWidth();
			return metrics.PixelsToCharacters(pixels);
		}
		set {
			this.CheckValid();
			// The first write always applies, even when equal to the current width; after that,
			// equal values are skipped.
			if (value != this.StandardWidth || !this.hasSelectionRange) {
				ArgumentValidator.CheckColumnWidth(value);
				int pixels = this.GetMetrics().CharactersToPixels(value);
				this.ColumnFormats.SetDefaultWidth(pixels);
				this.hasSelectionRange = true;
				this.RaiseChanged(SheetChange.Options);
			}
		}
	}
	public ITab Tab {
		get {
			return this;
		}
	}
	public SheetType Type {
		get {
			return this.sheetType;
		}
	}
	public IRange UsedRange {
		get {
			this.CheckValid();
			// Recalculate runs first so usedRange2 is current. The IRange built from it is cached
			// and returned on later calls.
			this.Recalculate();
			if (this.cachedRegion != null)
				return this.cachedRegion;
			return this.cachedRegion = new CellRange(this, this.usedRange2);
		}
	}
	internal IRange GetDirtyRange() {
		this.Recalculate();
		return new CellRange(this, this.dirtyRange);
	}
	public SheetVisibility Visible {
		get {
			return this.visibility;
		}
		set {
			this.CheckValid();
			if (this.visibility != value) {
				this.Owner.CheckValid();
				switch (value) {
				case SheetVisibility.Visible:
					this.visibility = value;
					// Making the sheet visible also selects it.
					this.Select();
					this.RaiseChanged(SheetChange.Visibility);
					return;
				case SheetVisibility.Hidden:
				case SheetVisibility.VeryHidden: {
					int index = 0;
					// Hiding needs another visible sheet; the scan throws when it reaches the end
					// without finding one.
					while (true) {
						if (index == this.Owner.SheetCount())
							throw new InvalidOperationException("Unable to hide the last visible sheet.");
						Worksheet sheet = this.Owner.GetSheet(index);
						if (sheet != this && sheet.Visible == SheetVisibility.Visible)
							break;
						index++;
					}
					this.visibility = value;
					this.Owner.EnsureActiveSheetVisible();
					this.Owner.RefreshWindows();
					this.RaiseChanged(SheetChange.Visibility);
					return;
				}
				default:
					throw new ArgumentOutOfRangeException();
				}
			}
		}
	}
	public IVPageBreaks VPageBreaks {
		get {
			return this.viewSettings;
		}
	}
	IWorksheetWindowInfo IWorksheet.WindowInfo {
		get {
			return this.sheetOptions;
		}
	}
	internal SheetHandle GetWindowInfo() {
		return this.sheetOptions;
	}
	IWorkbook ISheet.Workbook {
		get {
			return this.Owner;
		}
	}
	internal WorkbookImpl GetWorkbook() {
		return this.Owner;
	}
	IWorkbookSet ISheet.WorkbookSet {
		get {
			return this.Book;
		}
	}
	internal WorkbookSetImpl GetWorkbookSet() {
		return this.Book;
	}
	public void ShowRange(ref FlagRuns runs, int first, int last, bool after) {
		this.CheckValid();
		if (after) {
			if (last < runs.MaxIndex())
				runs.SetFlags(last + 1, last + 1, 16, false);
		} else if (first > 0)
			runs.SetFlags(first - 1, first - 1, 16, false);
		int combinedFlags = 0;
		int index = first;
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
		// The outline is refreshed only when runs reach 1048575, the last row index used by Cells.
		if ((combinedFlags & 8) != 0 && Worksheet.CoversAllRows(ref runs))
			this.RefreshOutline();
	}
	private static bool CoversAllRows(ref FlagRuns runs) {
		return runs.MaxIndex() == 1048575;
	}
	/// <summary>
	/// The copy goes into the workbook of sheet, which may differ from this sheet's, right after
	/// it. The structure change brackets both the insert and the copy.
	/// </summary>
	public ISheet CopyAfter(ISheet sheet) {
		this.CheckValid();
		var workbook = (WorkbookImpl)sheet.Workbook;
		workbook.CheckValid();
		workbook.BeginChange(ChangeScope.Structure);
		var copy = workbook.InsertSheet(sheet.Index + 1, this.Type);
		copy.CopyFrom(this);
		workbook.EndChange(ChangeCommit.Commit);
		return WorkbookImpl.SheetAdapter.Wrap(copy);
	}
	public ISheet CopyBefore(ISheet sheet) {
		this.CheckValid();
		var workbook = (WorkbookImpl)sheet.Workbook;
		workbook.CheckValid();
		workbook.BeginChange(ChangeScope.Structure);
		// Inserting at sheet's own index places the copy just before it.
		var copy = workbook.InsertSheet(sheet.Index, this.Type);
		copy.CopyFrom(this);
		workbook.EndChange(ChangeCommit.Commit);
		return WorkbookImpl.SheetAdapter.Wrap(copy);
	}
	public IRange EvaluateRange(string formula) {
		this.CheckValid();
		ArgumentValidator.CheckFormulaLength(formula.Length);
		return this.EvaluateRangeCore(formula, this.Book.GetReferenceStyle());
	}
	/// <summary>
	/// Returns the whole list only when every item parsed and the text was fully used. Any failed
	/// item, or parser.end() returning false between items, returns null rather than a partial
	/// list.
	/// </summary>
	public IRange[] EvaluateRanges(string formula) {
		this.CheckValid();
		ArgumentValidator.CheckFormulaLength(formula.Length);
		this.Book.CurrentCellBuffer.SetText(formula);
		NumberParser parser = new NumberParser(this.GetFormulaContext(), this.Book.CurrentCellBuffer);
		List<IRange> list = new List<IRange>();
		for (; ; ) {
			IRange range = this.ParseRange(ref parser, FormulaEngine.Parser.ParseFlags.List, this.Book.GetReferenceStyle());
			if (range == null) {
				break;
			}
			list.Add(range);
			parser.SkipWhitespace();
			if (parser.AtEnd()) {
				return list.ToArray();
			}
			if (!parser.end()) {
				break;
			}
		}
		return null;
	}
	public object EvaluateValue(string formula) {
		this.CheckValid();
		ArgumentValidator.CheckFormulaLength(formula.Length);
		this.Book.CurrentCellBuffer.SetText(formula);
		NumberParser parser = new NumberParser(this.GetFormulaContext(), this.Book.CurrentCellBuffer);
		// Trailing text after a parsed value makes the result null.
		object obj = this.ParseValue(ref parser, FormulaEngine.Parser.ParseFlags.Single);
		if (obj != null) {
			parser.SkipWhitespace();
			if (!parser.AtEnd()) {
				obj = null;
			}
		}
		return obj;
	}
	public object[] EvaluateValues(string formula) {
		this.CheckValid();
		ArgumentValidator.CheckFormulaLength(formula.Length);
		this.Book.CurrentCellBuffer.SetText(formula);
		NumberParser parser = new NumberParser(this.GetFormulaContext(), this.Book.CurrentCellBuffer);
		List<object> list = new List<object>();
		for (; ; ) {
			object obj = this.ParseValue(ref parser, FormulaEngine.Parser.ParseFlags.List);
			if (obj == null) {
				break;
			}
			list.Add(obj);
			parser.SkipWhitespace();
			if (parser.AtEnd()) {
				return list.ToArray();
			}
			if (!parser.end()) {
				break;
			}
		}
		return null;
	}
	public void Delete() {
		this.CheckValid();
		var workbook = this.Owner;
		workbook.CheckValid();
		workbook.BeginChange(ChangeScope.Structure);
		workbook.DeleteSheets(this.Index, this.Index);
		workbook.RefreshWindows();
		workbook.EndChange(ChangeCommit.Commit);
	}
	public ISheet MoveAfter(ISheet sheet) {
		this.CheckValid();
		this.CheckSameWorkbook(sheet, "Move sheet");
		this.Owner.CheckValid();
		// Target index for MoveSheet. Moving index 4 after index 1 targets 2; moving index 1 after
		// index 3 keeps 3. Moving a sheet after itself does nothing.
		int index = sheet.Index;
		if (index != this.Index) {
			this.Owner.BeginChange(ChangeScope.Structure);
			if (this.Index > sheet.Index)
				index++;
			this.Owner.MoveSheet(this, index);
			this.Owner.EndChange(ChangeCommit.Commit);
		}
		return WorkbookImpl.SheetAdapter.Wrap(this);
	}
	public ISheet MoveBefore(ISheet sheet) {
		this.CheckValid();
		this.CheckSameWorkbook(sheet, "Move sheet");
		this.Owner.CheckValid();
		// Moving index 1 before index 3 targets 2; moving index 4 before index 1 keeps 1.
		int index = sheet.Index;
		if (index != this.Index) {
			this.Owner.BeginChange(ChangeScope.Structure);
			if (this.Index < sheet.Index)
				index--;
			this.Owner.MoveSheet(this, index);
			this.Owner.EndChange(ChangeCommit.Commit);
		}
		return WorkbookImpl.SheetAdapter.Wrap(this);
	}
	public void Select() {
		this.CheckValid();
		this.Owner.SelectSheet(this);
	}
	/// <summary>
	/// A SheetPassword is created only for a non-empty password; otherwise the existing one,
	/// possibly null, is returned.
	/// </summary>
	internal SheetPassword GetPassword(string password) {
		if (this.autoFilter == null && password != null && password.Length != 0) {
			this.autoFilter = new SheetPassword(this.Book);
		}
		return this.autoFilter;
	}
	internal SheetPassword GetOrCreatePassword() {
		if (this.autoFilter == null)
			this.autoFilter = new SheetPassword(this.Book);
		return this.autoFilter;
	}
	public void Protect(string password) {
		string exMessage = "Worksheet is already protected with a password.";
		this.CheckValid();
		bool changed = false;
		SheetPassword sheetPassword;
		// With no password object, protection is set without a password. A failed Apply throws. A
		// change is raised when protection was off or the password changed.
		if ((sheetPassword = this.GetPassword(password)) != null && !sheetPassword.Apply(ref password, out changed, true)) {
			throw new InvalidOperationException(exMessage);
		}
		if (!this.IsFrozen || changed) {
			this.IsFrozen = true;
			this.RaiseChanged(SheetChange.Protection);
		}
	}
	public void Unprotect(string password) {
		this.CheckValid();
		bool changed = false;
		SheetPassword sheetPassword;
		// A wrong password throws and leaves protection as it is.
		if ((sheetPassword = this.GetPassword(password)) != null && !sheetPassword.Apply(ref password, out changed, false)) {
			throw new InvalidOperationException("Invalid password.");
		}
		if (this.IsFrozen || changed) {
			this.IsFrozen = false;
			this.RaiseChanged(SheetChange.Protection);
		}
	}
	/// <summary>
	/// Takes the password out and turns protection off; RestoreProtection puts back the saved
	/// values.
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
	private Worksheet(WorkbookSetImpl workbookSet): base(workbookSet) {
	}
}
