/*
 * Holds Worksheet's nested enums, two XML readers, and CellStore, which keeps a sheet's cells as
 * an array of Column objects indexed by column number. Reads past the end of that array come back
 * empty: EmptyColumn, null, false or a cleared result. Writes first grow the array through
 * EnsureColumns and GrowColumns. Calc-engine walkers take a CalcEngine.EvalState and clamp its
 * column bounds to the allocated columns, and several of them advance state.FirstColumn as they
 * go, so the caller gets that state back used up. Output sweeps the same columns row by row to
 * emit BIFF CRN records or XML row and cell elements.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet {

	internal enum CopyFlags {
		None,
		Values,
		Formats
	}

	[Flags]
	internal enum FormatFlags {
		Flag1    = 0x00000001,
		Flag2    = 0x00000002,
		Flag4    = 0x00000004,
		Flag8    = 0x00000008,
		Flag16   = 0x00000010,
		Flag32   = 0x00000020,
		Flag64   = 0x00000040,
		Flag128  = 0x00000080,
		Flag256  = 0x00000100,
		Flag512  = 0x00000200,
		Flag1024 = 0x00000400,
		Flag2048 = 0x00000800,
		Flag4096 = 0x00001000
	}

	[Flags]
	internal enum ColumnFlags2 : ushort {
		/// <summary>
		/// The low three bits hold an outline level from 0 to 7, not a single flag, which is why
		/// ReadAttribute ORs the level in as a number.
		/// </summary>
		OutlineMask = 0x07,
		Hidden      = 0x08,
		Collapsed   = 0x10,
		CustomWidth = 0x20,
		BestFit     = 0x40,
		Phonetic    = 0x80,
		/// <summary>
		/// The six members together cover every bit of the low byte, so AllFlags is 0xFF.
		/// </summary>
		AllFlags    = OutlineMask | Hidden | Collapsed | CustomWidth | BestFit | Phonetic
	}

	[Flags]
	internal enum ExtendedColumnFlags : ushort {
		OutlineMask = 0x07,
		Hidden      = 0x08,
		Collapsed   = 0x10,
		CustomWidth = 0x20,
		BestFit     = 0x40,
		Phonetic    = 0x80,
		/// <summary>
		/// Extended is the only bit above the low byte, which makes AllFlags 0x1FF here.
		/// </summary>
		Extended    = 0x100,
		AllFlags    = BestFit | Phonetic | Extended | OutlineMask | Hidden | Collapsed | CustomWidth
	}

	private sealed partial class ColumnReader {
		/// <summary>
		/// Reads one attribute of a column element into the reader's fields. Each case reads
		/// exactly one value, and unknown names are skipped, so the attribute cursor always moves
		/// past the current attribute.
		/// </summary>
		internal void ReadAttribute() {
			switch (Context.Attribute.GetName()) {
				case "min":
					// The file's column numbers start at 1 and are stored from 0, so min="1"
					// becomes 0.
					MinColumn = Context.Attribute.GetInt() - 1;
					break;
				case "max":
					鷝 = Context.Attribute.GetInt() - 1;
					break;
				case "width":
					// Widths are capped at 255 and kept in 1/256 units, so width 8.43 becomes
					// Math.Round(2158.08) = 2158. Values below zero are not clamped.
					黌 = (int)Math.Round(Math.Min(Context.Attribute.GetDouble(), 255) * 256.0);
					break;
				case "style":
					龻 = Context.Attribute.GetInt();
					break;
				case "hidden":
					// Boolean attributes only ever set their bit. A false value leaves Flags as it
					// was, and so does a repeated attribute.
					if (Context.Attribute.GetBool()) Flags |= ColumnFlags2.Hidden;
					break;
				case "bestFit":
					if (Context.Attribute.GetBool()) Flags |= ColumnFlags2.BestFit;
					break;
				case "customWidth":
					if (Context.Attribute.GetBool()) Flags |= ColumnFlags2.CustomWidth;
					break;
				case "phonetic":
					if (Context.Attribute.GetBool()) Flags |= ColumnFlags2.Phonetic;
					break;
				case "outlineLevel":
					// The level is ORed into the low three bits, not assigned. The read passes 0
					// and 7, the range OutlineMask can hold. Any outline level also marks the
					// sheet's window options as having an outline.
					Flags = (ColumnFlags2)((ushort)Flags | ((ushort)Context.Attribute.GetInt(0, 7)));
					Context.Sheet.windowOptions.SetOutlinePresent(true);
					break;
				case "collapsed":
					if (Context.Attribute.GetBool()) Flags |= ColumnFlags2.Collapsed;
					break;
				default:
					Context.Attribute.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Collects the ref range of each mergeCell element into the sheet's pageBreaks collection.
	/// OutOfOrder is set when a range compares lower than the one read just before it.
	/// </summary>
	private sealed class MergeCellReader {
		public XmlPartReader Reader;
		public Worksheet Sheet;
		public global::CellRange LastRange;
		public bool OutOfOrder;
		internal void ReadElement() {
			if (Reader.GetLocalName() == "mergeCell") {
				// Positions the XML reader on the ref attribute so that ReadRange parses it.
				// MoveToElement then returns to the element, so SkipElement can step over it as a
				// whole.
				Reader.GetXmlReader().MoveToAttribute("ref");
				global::CellRange range;
				Reader.ReadRange(out range);
				Reader.GetXmlReader().MoveToElement();
				// LastRange holds no read value before the first add, so the comparison only runs
				// once the collection is non-empty.
				if (Sheet.pageBreaks.Count() != 0 && LastRange.CompareTo(range) > 0) OutOfOrder = true;
				Sheet.pageBreaks.Add(range);
				LastRange = range;
				Reader.SkipElement();
			} else
				Reader.Skip();
		}
	}

	private enum StateKind {
		Idle = 0,
		Pending = 1,
		Running = 2,
		Complete = 3,
	}

	[Flags]
	private enum Options {
		None    = 0x00,
		Flag1   = 0x01,
		Flag2   = 0x02,
		Flag4   = 0x04,
		Flag8   = 0x08,
		Flag16  = 0x10,
		Flag32  = 0x20,
		Flag64  = 0x40,
		Flag128 = 0x80,
		Flag256 = 0x0100
	}

	private enum StepKind {
		Stage0 = 0,
		Stage1 = 1,
		Stage2 = 2,
		Stage3 = 3,
		Stage4 = 4,
		Stage5 = 5,
		Stage6 = 6,
	}

	private struct CellSpan {
		internal int Start;
		internal int End;
		internal int Index;
		internal short Flags;
	}

	[Flags]
	private enum AccessModes {
		Read  = 0x00000001,
		Write = 0x00000002
	}

	internal enum CellKind {
		Kind0,
		Kind1,
		Kind2,
		Kind3,
		Kind4,
		Kind5,
	}

	[Flags]
	internal enum SearchMode {
		Default = 0x0000,
		Reverse = 0x0001,
	}

	internal enum ReadMode {
		Full          = 0,
		ValuesOnly    = 1,
		StructureOnly = 2
	}
}

[DefaultMember("Item")]
internal class CellStore : SheetPart {
	internal static readonly CellStore ErrorCells;
	/// <summary>
	/// Builds a shared store without a workbook owner. Each error value sits at row (int)error - 1
	/// of column 0, and false and true sit at rows 0 and 1 of column 1. GetErrorColumn reads these
	/// cells through the calc cache.
	/// </summary>
	static CellStore() {
		ErrorCells = new CellStore(new 坪());
		CellStore.AddErrorCell(ValueError.Null);
		CellStore.AddErrorCell(ValueError.Div0);
		CellStore.AddErrorCell(ValueError.Value);
		CellStore.AddErrorCell(ValueError.Ref);
		CellStore.AddErrorCell(ValueError.Name);
		CellStore.AddErrorCell(ValueError.Num);
		CellStore.AddErrorCell(ValueError.NA);
		ErrorCells.SetBoolValue(0, 1, false);
		ErrorCells.SetBoolValue(1, 1, true);
	}

	internal 坪 Book;
	internal SharedValueTable ValueWriter;
	internal Workbook Owner;
	internal Worksheet Worksheet;
	internal Column[] Columns;
	/// <summary>
	/// ColumnLimit is passed to GrowCapacity as its preferred size, so growth stops at 256 columns
	/// once before it goes any further.
	/// </summary>
	protected int RowLimit = 65536;
	protected int ColumnLimit = 256;
	/// <summary>
	/// Every new store starts with this single zero-length array, so nothing is allocated until the
	/// first write. GrowColumns only copies from it and never writes into it.
	/// </summary>
	protected static Column[] NoColumns = new Column[0];
	/// <summary>
	/// Returned by GetColumn for any column past the allocated array. It is built with index 16384
	/// and is never placed in Columns.
	/// </summary>
	internal Column EmptyColumn;

	/// <summary>
	/// Drops trailing columns that hold no rows and compacts the rest. For example, with 10 columns
	/// where 7 to 9 are empty, the array is resized to 7. If every column is empty, the array
	/// becomes a new zero-length array.
	/// </summary>
	internal void TrimColumns() {
		int count = this.Columns.Length;
		while ((count != 0) && (this.Columns[count - 1].GetRowCount() == 0)) count--;
		if (count < this.Columns.Length) Array.Resize<Column>(ref this.Columns, count);
		for (int i = 0; i < this.Columns.Length; i++) {
			this.Columns[i].Compact();
		}
	}

	/// <summary>
	/// Used only for ErrorCells. Owner, Worksheet and ValueWriter stay null here.
	/// </summary>
	protected CellStore(坪 book) {
		EmptyColumn = new Column(this, 16384);
		Book = book;
		Columns = NoColumns;
	}

	internal CellStore(Workbook owner, PartInfo info)
	: base(owner.Core, info, RelationshipKind.Worksheet, RelationshipKind.Workbook) {
		EmptyColumn = new Column(this, 16384);
		Book = owner.Core;
		Owner = owner;
		this.Worksheet = this as Worksheet;
		// A Worksheet shares the workbook's shared-value table, and any other kind of store gets
		// its own table.
		if (this.Worksheet != null) this.ValueWriter = owner.GetSharedValues();
		else ValueWriter = new SharedValueTable(Book);
		this.Columns = NoColumns;
	}

	[SpecialName]
	internal Column GetColumn(int column) {
		Column[] array = this.Columns;
		if (column < array.Length) return array[column];
		return this.EmptyColumn;
	}

	internal Column.CellRecordPointer GetCellPointer(int row, int column) {
		Column[] array = this.Columns;
		if (column < array.Length)
			return array[column].GetPointer(row);
		// A column with no storage has no records, so a null pointer is returned rather than
		// growing the array.
		return Column.CellRecordPointer.None();
	}

	/// <summary>
	/// Returns false when the column is not allocated and leaves info untouched.
	/// </summary>
	internal bool TryGetCellInfo(int row, int column, ref Column.CellInfo info) {
		Column[] array = this.Columns;
		return((column < array.Length) && array[column].TryGetInfo(row, ref info));
	}

	internal Calc.ArgumentInfo GetArgumentInfo(int row, int column) {
		Column[] array = this.Columns;
		return((column < array.Length) ? array[column].GetArgumentInfo(row) : null);
	}

	internal bool TryGetValue(int row, int column, Calc.NumberResult result, bool flag) {
		if (column < this.Columns.Length)
			return this.Columns[column].TryGetValue(row, result, flag);
		// The result is cleared so the caller never sees a value left from an earlier read.
		// ReadValue below, by contrast, leaves the result as it is.
		result.Clear();
		return false;
	}

	internal void ReadValue(int row, int column, Calc.NumberResult result) {
		if (column < this.Columns.Length) this.Columns[column].ReadValue(row, result);
	}

	internal bool TryGetNumber(int row, int column, ref double value, bool flag) {
		return((column < this.Columns.Length) && this.Columns[column].TryGetNumber(row, ref value, flag));
	}

	/// <summary>
	/// Copies a block of columns into target, which is created or grown as needed. Trailing source
	/// columns with no cells in the row span are left out, but leading empty ones are still copied.
	/// </summary>
	internal void CopyColumnsTo(int row, int column, ref Column[] target, int targetRow, int targetColumn, int rowCount, int columnCount) {
		int i;
		int lastColumn = (column + columnCount) - 1;
		int lastRow = (row + rowCount) - 1;
		// Leaves lastColumn at Columns.Length - 1 when the requested block runs past the allocated
		// columns.
		for (i = lastColumn; i >= this.Columns.Length; i--) {
			lastColumn--;
		}
		while (lastColumn >= column && !this.Columns[lastColumn].HasCellsIn(row, lastRow)) {
			lastColumn--;
		}
		if (column <= lastColumn) {
			// Gives the highest target index that is needed. For example, with column 2,
			// lastColumn 3 and targetColumn 10, length is 11, target is resized to 12 slots, and
			// sources 2 and 3 land in slots 10 and 11.
			int length = (targetColumn + (lastColumn - column));
			int count = (target != null) ? target.Length : 0;
			if (length >= count) {
				Array.Resize<Column>(ref target, length + 1);
				// Only slots added by the resize get new Columns. These Columns belong to this
				// store, while existing target columns are reused in place.
				while (count <= length) { target[count] = new Column(this, count); count++; }
			}
			do {
				target[targetColumn].CopyFrom(this.Columns[column], row, targetRow, rowCount, true);
				targetColumn++;
				column++;
			} while (column <= lastColumn);
		}
	}

	internal void SetCell(ref Column.CellData data, int row, int column, bool flag1, bool flag2, bool flag3) {
		Column[] array = this.Columns;
		if (column >= array.Length) {
			// Writing an empty cell past the allocated columns changes nothing, so the array is
			// not grown for it.
			if (data.Kind == Column.CellKind.Empty) return;
			array = this.GrowColumns(column);
		}
		array[column].SetCell(row, ref data, flag1, flag2, flag3);
	}

	internal bool GetCell(ref Column.CellData data, int row, int column) {
		Column[] array = this.Columns;
		if (column < array.Length)
			return array[column].GetCell(ref data, row);
		// Marks the cell as empty so the caller does not read stale data for an unallocated
		// column.
		data.Kind = Column.CellKind.Empty;
		return false;
	}

	internal IValue GetValue(int row, int column) {
		Column[] array = this.Columns;
		return((column < array.Length) ? array[column].GetValue(row) : null);
	}

	/// <summary>
	/// Returns how many columns at the right end of firstColumn..lastColumn hold no cells in rows
	/// row..lastRow. For example, with lastColumn 9, six allocated columns and cells in column 5,
	/// the result is 4. If no column has cells, the result is the whole width.
	/// </summary>
	internal int FindLastFilledRow(int row, int firstColumn, int lastRow, int lastColumn) {
		Column[] columns = this.Columns;
		int length = columns.Length;
		int current = lastColumn;
		while (current >= length) {
			current--;
		}
		while ((current >= firstColumn) && !columns[current].HasCellsIn(row, lastRow)) {
			current--;
		}
		return (lastColumn - current);
	}

	[SpecialName]
	internal int ColumnCapacity() {
		return this.Columns.Length;
	}

	/// <summary>
	/// Listeners are notified before the references are dropped. After this, any member that reads
	/// Columns would throw on the null array.
	/// </summary>
	internal void Release() {
		base.Notify(ChangeKind.Released, 0);
		this.Columns = null;
		this.Book = null;
		this.ValueWriter = null;
		this.Owner = null;
		this.Worksheet = null;
	}

	internal int GetNextRow(int row, int column) {
		if (column < this.Columns.Length) return this.Columns[column].GetNextRow(row);
		// A column with no storage gives the fixed value 0x100000, which is above every row index
		// a stored column can hold.
		return 0x100000;
	}

	internal bool HasCell(int row, int column) {
		return((column < this.Columns.Length) && this.Columns[column].HasCell(row));
	}

	internal void SetNumber(int row, int column, double value, bool track) {
		Column[] array = this.EnsureColumns(column);
		Column target = array[column];
		target.SetNumber(row, value, true);
		// The value is set before IndexOf runs, so the entry exists and the tracker gets a
		// reference into the column's own entry array.
		if (track && Worksheet.IsTrackingChanges()) Worksheet.GetCellTracker(row, column).Track(ref target.Data.Entries[target.IndexOf(row)]);
	}

	/// <summary>
	/// Stores a number after checking its range. NaN fails the first test, because Math.Abs(NaN)
	/// &lt;= MaxValue is false, and so it becomes #NUM, as infinities do.
	/// </summary>
	internal void SetCheckedNumber(int row, int column, double value, bool track) {
		Column[] array = EnsureColumns(column);
		Column target = array[column];
		double magnitude = Math.Abs(value);
		if (magnitude <= double.MaxValue) {
			// This is the smallest normal double. Smaller magnitudes, including 0 itself, are
			// stored as 0 and are never passed to the change tracker.
			if (magnitude >= 2.2250738585072014E-308) {
				target.SetNumber(row, value, true);
				if (track && Worksheet.IsTrackingChanges()) Worksheet.GetCellTracker(row, column).Track(ref target.Data.Entries[target.IndexOf(row)]);
			} else target.SetNumber(row, 0d, true);
		} else target.SetError(row, ValueError.Num, true);
	}

	internal void SetRawInt(int row, int column, int value) {
		this.EnsureColumns(column)[column].SetRawInt(row, value, true);
	}

	internal void SetIntValue(int row, int column, int value) {
		this.EnsureColumns(column)[column].SetInt(row, value, true);
	}

	internal void SetSharedValue(int row, int column, int value) {
		Column[] array = this.EnsureColumns(column);
		Column target = array[column];
		// The value is registered with the shared table before the raw int is stored, so the table
		// records this column and row as a user of the value.
		this.ValueWriter.Register(value, target, row);
		target.SetRawInt(row, value, true);
	}

	internal void SetError(int row, int column, ValueError error) {
		this.EnsureColumns(column)[column].SetError(row, error, true);
	}

	internal void SetBoolValue(int row, int column, bool value) {
		this.EnsureColumns(column)[column].SetBool(row, value, true);
	}

	/// <summary>
	/// Counts the blank cells in the state's range. Columns with no storage count fully blank by
	/// arithmetic. For example, rows 0 to 9 over columns 3 to 7 with five allocated columns add 10
	/// × (7 - 5 + 1) = 30, and then LastColumn becomes 4.
	/// </summary>
	internal double CountBlanks(ref CalcEngine.EvalState state) {
		double count = 0;
		if (state.LastColumn >= this.Columns.Length) {
			// The product is computed in double so that a very large range cannot overflow int.
			count = ((double)(state.LastRow - state.FirstRow + 1) * (double)(state.LastColumn - Math.Max(this.Columns.Length, state.FirstColumn) + 1));
			state.LastColumn = this.Columns.Length - 1;
		}
		// A range of one row goes through the state's cell cache one cell at a time. Taller ranges
		// are handed to each column as a whole.
		if (state.FirstRow == state.LastRow) {
			while (state.FirstColumn <= state.LastColumn) {
				count += state.Cache.GetCell(this.Columns[state.FirstColumn], state.FirstRow).CountBlanks(ref state);
				state.FirstColumn++;
			}
		} else {
			while (state.FirstColumn <= state.LastColumn) {
				count += this.Columns[state.FirstColumn].CountBlanks(ref state);
				state.FirstColumn++;
			}
		}
		return count;
	}

	/// <summary>
	/// Visits the cells in the range. Rows are filtered only for a Worksheet when hiding is already
	/// active, or when hidden cells must be ignored and the sheet has hidden rows. In that case
	/// HidingActive is switched on.
	/// </summary>
	internal void VisitCells(ref CalcEngine.EvalState state) {
		Worksheet sheet = this.Worksheet;
		if (sheet != null) {
			sheet.RefreshRowVisibility();
			if (!state.Options.HidingActive) {
				if (!state.Options.IgnoreHidden || !sheet.HasHiddenRows()) sheet = null;
				else state.Options.HidingActive = true;
			}
		}
		if (state.LastColumn > this.Columns.Length - 1) {
			state.LastColumn = this.Columns.Length - 1;
		}
		if (sheet == null) {
			if (state.FirstRow == state.LastRow) {
				while (state.FirstColumn <= state.LastColumn) {
					state.Cache.GetCell(this.Columns[state.FirstColumn], state.FirstRow).VisitCell(ref state);
					state.FirstColumn++;
				}
			} else {
				while (state.FirstColumn <= state.LastColumn) {
					this.Columns[state.FirstColumn].VisitCells(ref state);
					state.FirstColumn++;
				}
			}
		} else {
			// Each column is visited once per run of visible rows. NextVisibleRows writes the
			// run's bounds into state.FirstRow and state.LastRow, and the next search starts after
			// that run. The original row bounds are not restored afterwards.
			int firstRow = state.FirstRow;
			int lastRow = state.LastRow;
			while (state.FirstColumn <= state.LastColumn) {
				int row = firstRow;
				while ((row <= lastRow) && sheet.NextVisibleRows(row, lastRow, ref state.FirstRow, ref state.LastRow)) {
					this.Columns[state.FirstColumn].VisitCells(ref state);
					row = state.LastRow + 1;
				}
				state.FirstColumn++;
			}
		}
	}

	internal void VisitValues(ref CalcEngine.EvalState state) {
		if (state.LastColumn >= this.Columns.Length) {
			state.LastColumn = this.Columns.Length - 1;
		}
		if (state.FirstRow == state.LastRow) {
			while (state.FirstColumn <= state.LastColumn) {
				state.Cache.GetCell(this.Columns[state.FirstColumn], state.FirstRow).VisitValue(ref state);
				state.FirstColumn++;
			}
		} else {
			while (state.FirstColumn <= state.LastColumn) {
				this.Columns[state.FirstColumn].VisitValues(ref state);
				state.FirstColumn++;
			}
		}
	}

	internal void VisitDates(ref CalcEngine.EvalState state) {
		VisitDates(ref state, this.Columns);
	}

	/// <summary>
	/// Unlike the visitors, this loops with a local index and leaves state.FirstColumn as it was.
	/// One scratch result is shared by every column between BeginScratch and EndScratch.
	/// </summary>
	internal void Accumulate(ref CalcEngine.EvalState state, ref Calc.Accumulator accumulator) {
		int lastColumn = Math.Min(state.LastColumn, this.Columns.Length - 1);
		state.BeginScratch();
		Calc.ArrayResult scratch = state.GetScratch();
		for (int i = state.FirstColumn; i <= lastColumn; i++) {
			this.Columns[i].Accumulate(ref state, scratch, ref accumulator);
		}
		state.EndScratch();
	}

	/// <summary>
	/// Static so that any column array can be walked. The DayCount option is cast once and passed
	/// to every column.
	/// </summary>
	internal static void VisitDates(ref CalcEngine.EvalState state, Column[] columns) {
		int lastColumn = Math.Min(state.LastColumn, columns.Length - 1);
		state.BeginScratch();
		Calc.ArrayResult scratch = state.GetScratch();
		Calc.DayCountBase dayCount = (Calc.DayCountBase)state.Options.DayCount;
		for (int i = state.FirstColumn; i <= lastColumn; i++) {
			columns[i].VisitDates(ref state, scratch, dayCount);
		}
		state.EndScratch();
	}

	internal void UpdateCell(int row, int column, int value, bool flag) {
		if (column < this.Columns.Length) {
			this.Columns[column].UpdateCell(row, value, flag);
		}
	}

	internal void ResetRange(ref CalcEngine.EvalState state) {
		Column[] columns = this.Columns;
		// Calls every allocated column, not just those inside the state's column bounds.
		foreach (Column column in columns) column.ResetRange(ref state);
	}

	/// <summary>
	/// Writes each column's values at index and moves index on by the buffer's stride per column.
	/// </summary>
	internal void CopyToBuffer(ref CalcEngine.EvalState state, ValueBuffer buffer) {
		int index = buffer.GetStart();
		if (state.FirstRow == state.LastRow) {
			while (state.FirstColumn <= state.LastColumn) {
				if (state.FirstColumn < this.Columns.Length)
					state.Cache.GetCell(this.Columns[state.FirstColumn], state.FirstRow).CopyTo(ref state, buffer.GetData(), index);
				else {
					// Once the row reaches unallocated columns, the rest of the span is filled
					// with blanks in one call and the loop stops. In that case state.FirstColumn
					// is not advanced past the filled columns.
					state.FillBlanks(buffer.GetData(), index, ((state.LastColumn - state.FirstColumn) + 1));
					break;
				}
				index += buffer.GetStride();
				state.FirstColumn++;
			}
		} else {
			while (state.FirstColumn <= state.LastColumn) {
				if (state.FirstColumn < this.Columns.Length)
					this.Columns[state.FirstColumn].CopyTo(ref state, buffer.GetData(), index);
				else
					state.FillBlanks(buffer.GetData(), index, ((state.LastRow - state.FirstRow) + 1));
				index += buffer.GetStride();
				state.FirstColumn++;
			}
		}
	}

	/// <summary>
	/// Sizes the result to the state's rows by columns, then fills it from the top-left corner.
	/// </summary>
	internal void FillMatrix(ref CalcEngine.EvalState state, Calc.ArrayResult result) {
		result.Resize(((state.LastRow - state.FirstRow) + 1), ((state.LastColumn - state.FirstColumn) + 1));
		this.FillArray(ref state, result.GetArray(), 0, 0);
	}

	internal void FillMatrix(ref CalcEngine.EvalState state, Calc.ArrayResult result, PrecedentTracker tracker, bool visibleOnly) {
		Worksheet sheet = this.Worksheet;
		if (sheet != null) {
			// Precedents are recorded only for a Worksheet. A store without a sheet ignores
			// visibleOnly and fills every row.
			tracker.AddRange(sheet, state.FirstRow, state.FirstColumn, state.LastRow, state.LastColumn);
			if (visibleOnly) {
				sheet.FillVisibleMatrix(ref state, result);
				return;
			}
		}
		FillMatrix(ref state, result);
	}

	/// <summary>
	/// Fills the array from the right. Columns past the allocated ones are filled blank while
	/// LastColumn shrinks. For example, FirstColumn 2, LastColumn 5, four allocated columns and
	/// column 0 give blank target columns 3 and 2, and sources 2 and 3 fill targets 0 and 1.
	/// LastColumn is left reduced.
	/// </summary>
	internal void FillArray(ref CalcEngine.EvalState state, Calc.ValueArray array, int row, int column) {
		int i;
		while ((state.LastColumn >= this.Columns.Length) && (state.LastColumn >= state.FirstColumn)) {
			state.FillBlankColumn(array, row, column + (state.LastColumn - state.FirstColumn), (state.LastRow - state.FirstRow) + 1);
			state.LastColumn--;
		}
		for (i = state.FirstColumn; i <= state.LastColumn; i++) {
			this.Columns[i].FillArray(ref state, array, row, column + (i - state.FirstColumn));
		}
	}

	internal object GetObject(int row, int column) {
		if (column < this.Columns.Length) {
			return this.Columns[column].GetObject(row);
		}
		return null;
	}

	internal bool ResumeMatrix(ref CalcEngine.EvalState state, Calc.ArrayResult result) {
		return ResumeMatrix(ref state, this.Columns, result);
	}

	/// <summary>
	/// Continues filling a result that an earlier call left part done, starting at ResumeRow in
	/// ResumeColumn. Columns past the array are never visited.
	/// </summary>
	internal static bool ResumeMatrix(ref CalcEngine.EvalState state, Column[] columns, Calc.ArrayResult result) {
		state.FirstRow = result.ResumeRow;
		state.LastRow = result.LastRow;
		int lastColumn = Math.Min((int)result.LastColumn, columns.Length - 1);
		int column = result.ResumeColumn;
		while (column <= lastColumn) {
			if (!columns[column].ResumeMatrix(ref state, result)) {
				// The stopping column is saved so that the next call starts there. ResumeColumn is
				// a short, so the column index must fit in one.
				result.ResumeColumn = (short)column;
				return false;
			}
			// Every column after the first starts from the result's top row rather than from
			// ResumeRow.
			state.FirstRow = result.FirstRow;
			column++;
		}
		return true;
	}

	internal void ResetCells(ref CalcEngine.EvalState state) {
		if (state.LastColumn >= this.Columns.Length) {
			state.LastColumn = this.Columns.Length - 1;
		}
		if (state.FirstRow == state.LastRow) {
			while (state.FirstColumn <= state.LastColumn) {
				state.Cache.GetCell(this.Columns[state.FirstColumn], state.FirstRow).Reset(ref state);
				state.FirstColumn++;
			}
		} else {
			while (state.FirstColumn <= state.LastColumn) {
				this.Columns[state.FirstColumn].ResetCells(ref state);
				state.FirstColumn++;
			}
		}
	}

	/// <summary>
	/// Returns false at the first cell the validation rejects.
	/// </summary>
	internal bool ValidateRange(CellRange range, Worksheet.DataValidationTable.DataValidation validation) {
		int lastColumn = range.LastColumn();
		if (lastColumn >= this.Columns.Length) {
			// The clamp is Columns.Length, not Length - 1, so one column beyond storage, read
			// through EmptyColumn, is validated as well. Rows are clamped to the row count in the
			// same way, and a range that starts beyond storage checks its first column or row.
			lastColumn = this.Columns.Length;
			if (lastColumn < range.FirstColumn()) lastColumn = range.FirstColumn();
		}
		for (int i = range.FirstColumn(); i <= lastColumn; i++) {
			Column column = this.GetColumn(i);
			int lastRow = range.LastRow();
			if (lastRow >= column.GetRowCount())
			{
				lastRow = column.GetRowCount();
				if (lastRow < range.FirstRow()) lastRow = range.FirstRow();
			}
			for (int r = range.FirstRow(); r <= lastRow; r++)
				if (!validation.IsValid(column, r)) return false;
		}
		return true;
	}

	/// <summary>
	/// Writes the cached values as BIFF CRN records and returns how many records were written. Only
	/// the first 256 columns and 65536 rows are written.
	/// </summary>
	internal int WriteBinaryRows(BiffWriter writer) {
		int count = 0, rowCount = 0;
		Column[] columns = this.Columns;
		int length = Math.Min(columns.Length, 256);
		int i;
		for (i = 0; i < length; i++) {
			if (columns[i].GetRowCount() > rowCount) rowCount = columns[i].GetRowCount();
		}
		if (rowCount > 65536) rowCount = 65536;
		int firstColumn = 0;
		for (int row = 0; row < rowCount; row++) {
			while ((length > 0) && (columns[length - 1].GetRowCount() <= row)) length--;
			for (int j = firstColumn; j < length; j++) {
				Calc.ArrayResult result = writer.Scratch;
				Column column = columns[j];
				if (column.TryGetValue(row, result, false)) {
					int lastColumn = j;
					while (((lastColumn + 1) < length) && columns[lastColumn + 1].HasCell(row)) lastColumn++;
					count++;
					writer.BeginRecord(BiffWriter.RecordType.Crn);
					// The header is the last column byte, the first column byte and the row as a
					// 16-bit value.
					writer.WriteByte(lastColumn);
					writer.WriteByte(j);
					writer.WriteUInt16(row);
					while (true) {
						switch (result.GetKind()) {
							case Calc.ValueKind.Number:
								// Each value starts with a type byte: 1 for a number, 2 for text,
								// 0x10 for an error and 4 for a boolean. Apart from text, every
								// value takes 9 bytes, the last two kinds padded with seven zeros.
								writer.WriteByte(1);
								((BiffStream)writer).WriteDouble(result.GetNumber());
								break;

							case Calc.ValueKind.Text:
								writer.WriteByte(2);
								writer.WriteString(ref result.TextValue);
								break;

							case Calc.ValueKind.Error:
								writer.WriteByte(0x10);
								writer.WriteByte((int)Worksheet.ToBiffErrorCode(result.GetErrorValue()));
								writer.WriteZeros(7);
								break;

							default:
								writer.WriteByte(4);
								writer.WriteByte(result.GetBool() ? 1 : 0);
								writer.WriteZeros(7);
								break;
						}
						// This leaves j at lastColumn + 1, and the for loop then adds one more.
						// The skipped column is the one that ended the run because it had no cell.
						if (++j > lastColumn) break;
						columns[j].TryGetValue(row, result, false);
					}
					writer.EndRecord();
				}
				else if ((j == firstColumn) && (row >= column.GetRowCount())) firstColumn++;
			}
		}
		return count;
	}

	/// <summary>
	/// Walks the columns in the same order as WriteBinaryRows but without its column and row
	/// limits, and writes one cell element per value.
	/// </summary>
	internal void WriteXmlRows(XmlPartWriter writer) {
		Calc.ArrayResult result = new Calc.ArrayResult();
		int rowCount = 0;
		Column[] columns = this.Columns;
		int length = columns.Length;
		int i;
		for (i = 0; i < length; i++) {
			int columnRows = columns[i].GetRowCount();
			if (columnRows > rowCount) rowCount = columnRows;
		}
		int firstColumn = 0;
		for (int row = 0; row < rowCount; row++) {
			while ((length > 0) && (columns[length - 1].GetRowCount() <= row)) length--;
			bool rowStarted = false;
			for (int j = firstColumn; j < length; j++) {
				if (columns[j].TryGetValue(row, result, false)) {
					if (!rowStarted) {
						// The row element is opened only when the row has a value, and its r
						// attribute counts from 1.
						writer.StartElement("row");
						writer.WriteAttribute("r", row + 1);
						rowStarted = true;
					}
					writer.StartElement("cell");
					CellRange reference = new CellRange(row, j);
					writer.WriteAttribute("r", ref reference);
					switch (result.GetKind()) {
						// Numbers carry no t attribute. Text, errors and booleans are written as
						// str, e with the workbook's error text, and b with 1 or 0.
						case Calc.ValueKind.Number:
							writer.WriteElement("v", result.NumberValue);
							break;

						case Calc.ValueKind.Text:
							writer.WriteAttribute("t", "str");
							writer.WriteElement("v", ref result.TextValue);
							break;

						case Calc.ValueKind.Error:
							writer.WriteAttribute("t", "e");
							writer.WriteElement("v", Book.GetErrorTexts().GetText(result.GetError()));
							break;

						default:
							writer.WriteAttribute("t", "b");
							writer.WriteElement("v", result.BoolValue ? "1" : "0");
							break;
					}
					writer.EndElement();
				}
				else if (j == firstColumn && row >= columns[j].GetRowCount()) firstColumn++;
			}
			if (rowStarted) writer.EndElement();
		}
	}

	[SpecialName]
	internal Column.CellSlot[] GetCellStyles() {
		return this.Book.GetCellSlots();
	}

	[SpecialName]
	internal CalcEngine GetCalcEngine() {
		return this.Book.CalcEngine;
	}

	/// <summary>
	/// Works out the next array size. For example, current 0 gives 1, and with needed 6 that rises
	/// to 7. Current 7 gives 12.25 → 12 | 1 = 13, and current 200 gives 351, which snaps down to a
	/// preferred size of 256.
	/// </summary>
	protected static int GrowCapacity(int needed, int current, int preferred, int maximum) {
		int capacity = (int)(current * 1.75) | 1;
		if ((capacity > preferred) && (current < preferred)) {
			capacity = preferred;
		}
		// Maximum applies only when needed + 1 does not already set the size. AllocateColumns
		// checks needed against Limits.MaxColumns before it calls here.
		if (capacity < (needed + 1)) {
			capacity = needed + 1;
		} else if (capacity > maximum) {
			capacity = maximum;
		}
		return capacity;
	}

	protected Column[] AllocateColumns(Column[] columns, int needed) {
		Limits.CheckIndex(needed, Limits.MaxColumns);
		return new Column[CellStore.GrowCapacity(needed, columns.Length, this.ColumnLimit, Limits.MaxColumns)];
	}

	internal Column[] EnsureColumns(int column) {
		Column[] columns = Columns;
		if (column < columns.Length) return columns;
		return GrowColumns(column);
	}

	protected Column[] GrowColumns(int column) {
		// A first write to any column below 6 still allocates at least 7 slots.
		if (column < 6) column = 6;
		Column[] array = Columns;
		Column[] grown = this.AllocateColumns(array, column);
		if (array.Length != 0)
			ArrayUtil.Copy(array, grown, array.Length);
		int i;
		for (i = array.Length; i < grown.Length; i++)
			grown[i] = new Column(this, i);
		// Any caller still holding the old array keeps the old, shorter array.
		Columns = grown;
		return grown;
	}

	private static void AddErrorCell(ValueError error) {
		ErrorCells.SetError(((int)error) - 1, 0, error);
	}

	internal static Column GetErrorColumn(ref CalcEngine.EvalState state, ValueError error) {
		// Uses the same row, (int)error - 1 of column 0, at which AddErrorCell stored that error.
		return state.Cache.GetColumn(CellStore.ErrorCells, ((int)error) - 1, 0);
	}
}
