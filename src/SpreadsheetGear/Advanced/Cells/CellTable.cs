using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

#region 戅
///<exclude/>
internal partial class CellTable : ChannelCollection
{
	internal static readonly CellTable bvf;
	#region 변수
	///<exclude/>
	internal 꼖 ckb;
	///<exclude/>
	internal SharedStringTable ckc;
	///<exclude/>
	internal Workbook ckd;
	///<exclude/>
	internal Worksheet cke;
	///<exclude/>
	internal CellColumn[] ckf;
	///<exclude/>
	internal CellColumn FallbackColumn;
	///<exclude/>
	protected static CellColumn[] emptyColumns;
	#endregion
	#region FinishCellLoad()
	///<exclude/>
	internal void FinishCellLoad()
	{
		// Drops trailing columns whose GetRowLimit() is 0. Count can reach 0, and resizing to zero leaves an
		// empty array rather than null.
		int count = ckf.Length;
		while (count != 0 && ckf[count - 1].GetRowLimit() == 0) count--;
		if (count < ckf.Length) Array.Resize(ref ckf, count);
		for (int i = 0; i < ckf.Length; i++)
			ckf[i].TrimExcess();
	}
	#endregion//戅.FinishCellLoad()
	#region 변수
	///<exclude/>
	protected int ckg = 256 * 256;
	///<exclude/>
	protected int ckh = 256;
	#endregion
	#region Constructors
	///<exclude/>
	protected CellTable(꼖 book)
	{
		// 뺑 is the fallback column returned by the indexer for columns past the table, so reads
		// beyond ckf never index out of range.
		FallbackColumn = new CellColumn(this, 16384);
		ckb = book;
		// Starts on the shared empty array. The first write through 쀉(column) replaces it with a
		// fresh array, so emptyColumns itself is never filled.
		ckf = emptyColumns;
	}//戅()
	///<exclude/>
	internal CellTable(Workbook sheet, ChainGroup parent) : base(sheet.workbookSet, parent, CalcChainKind.WorksheetDeterminant, CalcChainKind.ColumnDeterminant)
	{
		FallbackColumn = new CellColumn(this, 16384);
		ckb = sheet.workbookSet;
		ckd = sheet;
		// cke is set only when this object is also a Worksheet. Methods that dereference cke without a
		// check assume that case.
		cke = this as Worksheet;
		if (null != cke) 
			ckc = sheet.GetExternalLinksInternal();
		else
			ckc = new SharedStringTable(ckb);
		ckf = emptyColumns;
	}//戅(坪,ChainGroup)
	#endregion//Constructors
	#region Item
	///<exclude/>
	internal CellColumn GetColumn(int column)
	{
		CellColumn[] columns = ckf;
		if (column < columns.Length)
			return columns[column];
		return FallbackColumn;
	}//삾
	#endregion
	#region 빰
	///<exclude/>
	internal CellColumn.Navigator GetNavigator(int row, int column)
	{
		CellColumn[] columns = ckf;
		if (column < columns.Length)
			return columns[column].GetNavigator(row);
		return CellColumn.Navigator.GetEmpty();
	}//빰
	///<exclude/>
	internal bool TryGetItem(int row, int column, ref CellColumn.ItemRef result)
	{
		CellColumn[] columns = ckf;
		return
		(
			column < columns.Length &&
			columns[column].TryGetItem(row, ref result)
		);
	}
	///<exclude/>
	internal FormulaCore.Formula2 GetFormula(int row, int column)
	{
		FormulaCore.Formula2 r;
		CellColumn[] columns = ckf;
		if (column < columns.Length)
			r = columns[column].GetFormula(row);
		else
			r = null;
		return r;
	}//쎒
	///<exclude/>
	/// Whether the cell holds a formula (IRange.HasFormula of one cell; V0 HasFormula(row, column)).
	internal bool HasFormula(int row, int column)
	{
		return GetFormula(row, column) != null;
	}
	#endregion
	#region 비
	///<exclude/>
	internal bool TryCopyAt(int row, int column, FormulaCore.CalcValue value, bool option)
	{
		if (column < this.ckf.Length)
			return this.ckf[column].TryCopyAt(row, value, option);
		value.SetEmpty();
		return false;
	}//戅.븹(壔.匬)
	///<exclude/>
	internal void CopyAt(int row, int column, FormulaCore.CalcValue value)
	{
		if (column < this.ckf.Length)
			this.ckf[column].CopyAt(row, value);
	}//戅.븹(壔.匬,)
	///<exclude/>
	internal bool TryGetNumber(int row, int column, ref double value, bool option)
	{
		return column < this.ckf.Length && this.ckf[column].TryGetNumberAt(row, ref value, option);
	}
	///<exclude/>
	internal void CopyCells(int row, int column, ref CellColumn[] target, int targetRow, int targetColumn, int rowCount, int columnCount)
	{
		// Recalculating (V0 btc: row auto-fit notices are skipped) is raised for the whole copy and cleared afterwards. If a copy throws, it stays set.
		cke.Recalculating = true;
		// 마지막 값 찾기
		int lastColumn = column + columnCount - 1;
		int lastRow = row + rowCount - 1;
		// Clamps to the stored columns, then trims columns that hold nothing in rows row..lastRow,
		// so target grows only as far as the last column that has data.
		if (lastColumn >= ckf.Length) lastColumn = ckf.Length - 1;
		while (lastColumn >= column && !ckf[lastColumn].HasAny(row, lastRow)) lastColumn--;
		if (column <= lastColumn)
		{
			int last = targetColumn + (lastColumn - column);
			int length = (null != target) ? target.Length : 0;
			if (last >= length)
			{
				// Target is extended to exactly last + 1. New slots are filled so the copy loop
				// never meets a null column.
				Array.Resize(ref target, last + 1);
				for (; length <= last; length++)
					target[length] = new CellColumn(this, length);
			}
		}
		while (column <= lastColumn)
		{
			target[targetColumn].FillGapsFrom(ckf[column], row, targetRow, rowCount, true);
			targetColumn++;
			column++;
		}
		cke.Recalculating = false;
	}//void 븹(int,int,慐[],int,int,int,int)
	///<exclude/>
	internal void SetFromProbe(ref CellColumn.Probe state, int row, int column, bool option1, bool option2, bool option3)
	{
		CellColumn[] columns = ckf;
		if (column >= columns.Length)
		{
			// When the state is already Empty and the column isn't stored, there is nothing to act on,
			// so the method returns without growing the table.
			if (state.Kind == CellColumn.CellKind.Empty) return;
			columns = GrowColumns(column);
		}
		columns[column].SetFromProbe(row, ref state, option1, option2, option3);
	}//void 븹(ref 慐.qx,int,int,bool,bool,bool)
	///<exclude/>
	internal bool ProbeCell(ref CellColumn.Probe state, int row, int column)
	{
		CellColumn[] columns = ckf;
		if (column < columns.Length)
			return columns[column].ProbeCell(ref state, row);
		// A column past the table counts as exhausted. The state is marked Empty so callers stop.
		state.Kind = CellColumn.CellKind.Empty;
		return false;
	}//bool 븹(ref 慐.qx,int,int)
	/// <summary>V1 name of 븹(ref Probe, int, int), as the set's change notice (WorkbookSet.cs) calls it.</summary>
	internal bool 뽔(ref CellColumn.Probe state, int row, int column)
	{
		return ProbeCell(ref state, row, column);
	}
	#endregion//비
	#region 빤
	///<exclude/>
	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	internal IValue GetValue(int row, int column)
	{
		IValue r;
		CellColumn[] columns = ckf;
		if (column < columns.Length)
			r = columns[column].GetValue(row);
		else
			r = null;
		return r;
	}//식
	///<exclude/>
	internal int CountTrailingEmptyColumns(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellColumn[] columns = ckf;
		int length = columns.Length;
		int column = lastColumn;
		if (column >= length) column = length - 1;
		while (column >= firstColumn && !columns[column].HasAny(firstRow, lastRow)) column--;
		// Returns how many trailing columns in lastColumn..firstColumn are empty over the row
		// span. If all are empty, this is lastColumn - firstColumn + 1.
		return lastColumn - column;
	}//int 비
	#endregion//빤
	#region 븶
	///<exclude/>
	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	[SpecialName]
	internal int GetColumnCount() { return ckf.Length; }
	#endregion//븶
	#region 븺
	///<exclude/>
	internal void ReleaseCells()
	{
		base.뽔(CalcChain.emptyNodes, 0);
		ckf = null;
		ckb = null;
		ckc = null;
		ckd = null;
		cke = null;
	}
	#endregion//븺
	///<exclude/>
	internal int NextOccupied(int row, int column) { return (column < ckf.Length)?ckf[column].NextOccupied(row):1048576; }
	///<exclude/>
	internal bool IsOccupied(int row, int column) { return column < ckf.Length && ckf[column].IsOccupied(row); }
	///<exclude/>
	internal void SetNumber(int row, int column, double value, bool notify)
	{
		CellColumn cells = EnsureColumns(column)[column];
		// V0 after the set: if (notify && sheet.쁪()) sheet.뼶(row, column).븹(ref stored value): with
		// precision as displayed on (V1 Worksheet.getSuspended()/setSuspended, V0 쁪/빰, which round
		// every number cell through ResetCells) the cell's number format rounds the value to what it
		// shows. Rounding before the set stores the same value.
		if (notify && cke.getSuspended())
			cke.GetNumberFormat(row, column).RoundToDisplayed(ref value);
		cells.SetNumber(row, value, true);
		return;
	}//쀉
	#region 븹
	///<exclude/>
	internal void SetNumberNormalized(int row, int column, double value, bool notify)
	{
		CellColumn cells = EnsureColumns(column)[column];
		// Values that don't fit are normalized. NaN and infinities fail the MaxValue test and are
		// stored as #NUM!. Nonzero magnitudes below the smallest normal double,
		// 2.2250738585072014E-308, are stored as 0. Neither case sends a notification.
		double magnitude = Math.Abs(value);
		if (magnitude <= Double.MaxValue)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				// Precision as displayed, as in 쀉 above.
				if (notify && cke.getSuspended())
					cke.GetNumberFormat(row, column).RoundToDisplayed(ref value);
				cells.SetNumber(row, value, true);
			}
			else
			{
				cells.SetNumber(row, 0d, true);
				return;
			}
		}
		else
		{
			cells.SetError(row, ValueError.Num, true);
			return;
		}
	}//븹
	#endregion//븹
	///<exclude/>
	internal void 빏(int row, int column, int value)
	{
		EnsureColumns(column)[column].SetText(row, value, true);
	}//빏
	///<exclude/>
	internal void SetCoded(int row, int column, int value)
	{
		EnsureColumns(column)[column].SetCoded(row, value, true);
	}//쀉
	///<exclude/>
	internal void SetSharedText(int row,int column,int value)
	{
		CellColumn cells = EnsureColumns(column)[column];
		ckc.AddReference(value, cells, row);
		cells.SetText(row, value, true);
		return;
	}//void 븹(int,int,int)
	///<exclude/>
	internal void SetError(int row,int column,ValueError error)
	{
		EnsureColumns(column)[column].SetError(row, error, true);
	}//void 븹(int,int,ValueError)
	///<exclude/>
	internal void SetLogical(int row,int column,bool value)
	{
		EnsureColumns(column)[column].SetLogical(row, value, true);
	}//void 븹(int,int,bool)
	///<exclude/>
	internal double CountEntries(ref CalcEngine.CalcContext range)
	{
		double r = 0;
		if (range.EndCol >= ckf.Length)
		{
			// Columns past the table are counted as empty cells: rows × missing columns. For
			// example, rows 0..9, columns up to 20 and 15 stored columns give 10 × (20 - 15 + 1) =
			// 60. The range end is then clamped.
			r = (double)(range.EndRow - range.StartRow + 1) * (double)(range.EndCol - Math.Max(ckf.Length, range.StartCol) + 1);
			range.EndCol = ckf.Length - 1;
		}
		if (range.StartRow == range.EndRow)
		{
			while (range.StartCol <= range.EndCol)
			{
				r += range.ParseCursor.SetRow(ckf[range.StartCol], range.StartRow).GetEntryCount(ref range);
				range.StartCol++;
			}
		}
		else
		{
			while (range.StartCol <= range.EndCol)
			{
				r += ckf[range.StartCol].CountEntries(ref range);
				range.StartCol++;
			}
		}
		return r;
	}
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 빥(ref CalcEngine.CalcContext range)
	{
		Worksheet worksheet = cke;
		if (worksheet != null)
		{
			worksheet.뻈();
			if (!range.Values.뼊)
			{
				// The worksheet path is used only if the range is already flagged, or is eligible
				// and the sheet allows it. Otherwise the plain per-column walk runs.
				if (range.Values.뼠 && worksheet.쇕()) range.Values.뼊 = true;
				else worksheet = null;
			}
		}
		if (range.EndCol > ckf.Length - 1) range.EndCol = ckf.Length - 1;
		if (null == worksheet)
		{
			if (range.StartRow == range.EndRow)
			{
				while (range.StartCol <= range.EndCol)
				{
					range.ParseCursor.SetRow(ckf[range.StartCol], range.StartRow).PushSingle(ref range);
					range.StartCol++;
				}
			}
			else
			{
				while (range.StartCol <= range.EndCol)
				{
					ckf[range.StartCol].PushRange(ref range);
					range.StartCol++;
				}
			}
		}
		else
		{
			int firstRow = range.StartRow, lastRow = range.EndRow;
			while (range.StartCol <= range.EndCol)
			{
				// The worksheet narrows dnx/dnz to successive row runs. The next search starts
				// just past the run it returned, and stops when no run remains.
				for (int row = firstRow; row <= lastRow; row = range.EndRow + 1)
				{
					if (!worksheet.NextVisibleRowBlock(row, lastRow, ref range.StartRow, ref range.EndRow))
						break;
					ckf[range.StartCol].PushRange(ref range);
				}
				range.StartCol ++;
			}
		}
	}//void 빥(ref 狽.CalcContext)
#endif
	///<exclude/>
	internal void CollectValues(ref CalcEngine.CalcContext range)
	{
		if (range.EndCol >= ckf.Length)
		{
			range.EndCol = ckf.Length - 1;
		}
		if (range.StartRow == range.EndRow)
		{
			while (range.StartCol <= range.EndCol)
			{
				range.ParseCursor.SetRow(ckf[range.StartCol], range.StartRow).PushValue(ref range);
				range.StartCol++;
			}
		}
		else
		{
			while (range.StartCol <= range.EndCol)
			{
				ckf[range.StartCol].PushAll(ref range);
				range.StartCol++;
			}
		}
	}//void CollectValues(ref 狽.CalcContext)
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 빏(ref CalcEngine.CalcContext range) { 븹(ref range, ckf); }
	///<exclude/>
	internal void 븹(ref CalcEngine.CalcContext range, ref 壔.삋 result)
	{
		int lastColumn = Math.Min(range.EndCol,ckf.Length - 1);
		range.뼫();
		壔.凇 value = range.솈();
		for (int column = range.StartCol; column <= lastColumn; column++)
			ckf[column].WriteArray(ref range, value, ref result);
		range.뾃();
	}//void 븹(ref 狽.CalcContext,ref 壔.삋)
	///<exclude/>
	internal static void 븹(ref CalcEngine.CalcContext range, CellColumn[] columns)
	{
		int lastColumn = Math.Min(range.EndCol, columns.Length - 1);
		range.뼫();
		壔.凇 value = range.솈();
		壔.mu target = (壔.mu)range.Values.csg;
		for (int column = range.StartCol; column <= lastColumn; column++)
			columns[column].WriteArray(ref range, value, target);
		range.뾃();
	}//void 븹(ref 狽.CalcContext,慐[])
#endif
	///<exclude/>
	/// Clears count rows from row in the column (V0 sg_쏏.븹(row, count, notify) = V1 ClearRows).
	internal void ClearRows(int row, int column, int count, bool notify)
	{
		if (column < this.ckf.Length)
			this.ckf[column].ClearRows(row, count, notify);
	}
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 비(ref CalcEngine.CalcContext range)
	{
		foreach (CellColumn cells in ckf)
			cells.븹(ref range);
	}//void 비(ref 狽.CalcContext)
	///<exclude/>
	internal void 븹(ref CalcEngine.CalcContext range, 韁 source)
	{
		int index = source.뺧();
		if (range.StartRow == range.EndRow)
		{
			while (range.StartCol <= range.EndCol)
			{
				if (range.StartCol < ckf.Length)
				{
					range.ParseCursor.SetRow(ckf[range.StartCol], range.StartRow).븹(ref range, source.뺲(), index);
				}
				else
				{
					// Columns past the table still take the source values. The single-row case
					// consumes all remaining columns at once.
					range.AddResults(source.뺲(), index, range.EndCol - range.StartCol + 1);
					break;
				}
				index += source.뻩();
				range.StartCol++;
			}
		}
		else
		{
			while (range.StartCol <= range.EndCol)
			{
				if (range.StartCol < ckf.Length)
				{
					ckf[range.StartCol].CopyValues(ref range, source.뺲(), index);
				}
				else
				{
					range.AddResults(source.뺲(), index, range.EndRow - range.StartRow + 1);
				}
				index += source.뻩();
				range.StartCol++;
			}
		}
	}//void 븹(ref 狽.CalcContext,韁)
#endif
	///<exclude/>
	internal void 쀉(ref CalcEngine.CalcContext range, FormulaCore.FormulaResult value)
	{
		value.SetArraySize(range.EndRow - range.StartRow + 1, range.EndCol - range.StartCol + 1);
		this.뽔(ref range, value.GetArray(), 0, 0);
	}//void 쀉(ref 狽.CalcContext,壔.凇)
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 븹(ref CalcEngine.CalcContext range, 壔.凇 value, 陗 tracker, bool useWorksheet)
	{
		Worksheet worksheet = cke;
		if (worksheet != null)
		{
			tracker.븹(worksheet, range.StartRow, range.StartCol, range.EndRow, range.EndCol);
			if (useWorksheet)
			{
				worksheet.븹(ref range, value);
				return;
			}
		}
		쀉(ref range, value);
	}//void 븹(ref 狽.CalcContext,壔.凇,陗,bool)
#endif
	#region 븹
	///<exclude/>
	internal void 뽔(ref CalcEngine.CalcContext range, FormulaCore.ValueTable target, int targetRow, int targetColumn)
	{
		while (range.EndCol >= ckf.Length && range.EndCol >= range.StartCol)
		{
			// Columns beyond the table are emitted from the far end backwards, so doa shrinks to
			// the last stored column before the per-column loop runs.
			// A column past the stored ones holds no cell: its rows are empty values (as the
			// column walk's empty case, CellColumn.WriteValues).
			int emptyColumn = targetColumn + (range.EndCol - range.StartCol);
			for (int i = 0, rows = range.EndRow - range.StartRow + 1; i < rows; i++)
				target.GetItem(target.GetIndex(targetRow + i, emptyColumn)).SetEmpty();
			range.EndCol--;
		}
		for (int column = range.StartCol; column <= range.EndCol; column++)
			ckf[column].WriteValues(ref range, target, targetRow, targetColumn + (column - range.StartCol));
	}
	#endregion//븹
	///<exclude/>
	internal object GetObject(int row, int column) { return (column < ckf.Length)?ckf[column].GetObject(row):null; }
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal bool 븹(ref CalcEngine.CalcContext range, 壔.凇 cursor) { return 븹(ref range, ckf, cursor); }
	///<exclude/>
	internal static bool 븹(ref CalcEngine.CalcContext range, CellColumn[] columns, 壔.凇 cursor)
	{
		range.StartRow = cursor.cys;
		range.EndRow = cursor.cyu;
		for (int column = cursor.cyo, lastColumn = Math.Min(cursor.cyq, columns.Length - 1); column <= lastColumn; column++)
		{
			if (!columns[column].븹(ref range, cursor))
			{
				// Records where the walk stopped so a later call resumes at that column. Rows
				// restart at cyt after the first column.
				cursor.cyo = (short)column;
				return false;
			}
			range.StartRow = cursor.cyt;
		}
		return true;
	}//bool 븹(ref 狽.CalcContext,慐[],壔.凇)
#endif
	#region 비
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 빚()
	{
		foreach (CellColumn cells in ckf) { cells.비(); }
		return;
	}
#endif
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal void 븹(ref CalcEngine.CalcContext range)
	{
		if (range.EndCol >= ckf.Length) range.EndCol = ckf.Length - 1;
		if (range.StartRow == range.EndRow)
		{
			while (range.StartCol <= range.EndCol)
			{
				range.ParseCursor.SetRow(ckf[range.StartCol], range.StartRow).뺧(ref range);
				range.StartCol++;
			}
		}
		else
		{
			while (range.StartCol <= range.EndCol)
			{
				ckf[range.StartCol].CollectResults(ref range);
				range.StartCol++;
			}
		}
	}//void 븹(ref 狽.CalcContext)
#endif
	///<exclude/>
#if V0_NO_V1_CALLER // V0 method: no V1 caller (checked by renaming it: no call site broke); its body names V0 members
	internal bool 븹(GridRect area, Worksheet.jd.je visitor)
	{
		int lastColumn = area.MaxColumn;
		if (lastColumn >= ckf.Length)
		{
			// The visit extends one column past the stored table, which the indexer serves from
			// the empty fallback column, and never goes below the area's first column. Rows are
			// handled the same way.
			lastColumn = ckf.Length;
			if (lastColumn < area.MinColumn) lastColumn = area.MinColumn;
		}
		CellColumn cells; int lastRow, row;
		for (int column = area.MinColumn; column <= lastColumn; column++)
		{
			cells = 삾(column); lastRow = area.MaxRow;
			if (lastRow >= cells.GetRowLimit())
			{
				lastRow = cells.GetRowLimit();
				if (lastRow < area.MinRow) lastRow = area.MinRow;
			}
			for (row = area.MinRow; row <= lastRow; row++)
				if (!visitor.븹(cells, row)) return false;
		}
		return true;
	}//bool 븹(GridRect,堟.jd.je)
#endif
	#endregion//비
	#region 윾
	///<exclude/>
	internal int WriteCells(BiffRecordStream writer)
	{
		int start, end, r = 0, maxRows = 0, lastRun = 0;
		CellColumn[] columns = ckf;
		// This stream format holds at most 256 columns and 65536 rows, so anything beyond is not
		// written.
		end = Math.Min(columns.Length, 256);
		for (start = 0; start < end; start++)
			if (columns[start].GetRowLimit() > maxRows)
				maxRows = columns[start].GetRowLimit();
		if (maxRows > 65536)
			maxRows = 65536;
		start = 0;
		for (int row = 0; row < maxRows; row++)
		{
			// Trailing columns with no data in this row are dropped. Since rows only increase,
			// they stay dropped for later rows.
			while (end > 0 && columns[end - 1].GetRowLimit() <= row)
				end--;
			for (int column = start; column < end; column++)
			{
				FormulaCore.FormulaResult value = writer.RecordBuffer;
				CellColumn cells = columns[column];
				if (cells.TryCopyAt(row, value, false))
				{
					lastRun = column;
					// Neighbouring columns that hold values in this row are merged into one record
					// spanning column..lastRun. The loop below writes each value in that run.
					while (lastRun + 1 < end)
					{
						if (!columns[lastRun + 1].IsOccupied(row))
							break;
						lastRun++;
					}
					r++;
					writer.BeginRecord(BiffRecordStream.RecordType.Crn);
					writer.WriteByte(lastRun);
					writer.WriteByte(column);
					writer.WriteUInt16(row);
					while (true)
					{
						switch (value.GetKind())
						{
							case FormulaCore.FormulaValueKind.Number:
								writer.WriteByte(1);
								writer.WriteDouble(value.GetNumber());
								break;
							case FormulaCore.FormulaValueKind.Text:
								writer.WriteByte(2);
								writer.WriteString(ref value.dnp);
								break;
							case FormulaCore.FormulaValueKind.Error:
								writer.WriteByte(16);
								writer.WriteByte((int)Worksheet.ToErrorCode(value.GetErrorCode()));
								((BiffStreamBase)writer).WriteZeros(7);
								break;
							default:
								writer.WriteByte(4);
								writer.WriteByte(value.dnn ? 1 : 0);
								((BiffStreamBase)writer).WriteZeros(7);
								break;
						}
						if (++column > lastRun)
							break;
						FormulaCore.FormulaResult next = value;
						columns[column].TryCopyAt(row, next, false);
					}
					writer.EndRecord();
				}
				else
				{
					// A leading column whose data ends above this row is skipped from now on.
					if (column == start)
					{
						if (row >= cells.GetRowLimit())
							start++;
					}
				}
			}
		}
		return r;
	}//int 븹(屝)
	#endregion
	///<exclude/>
	internal void WriteCells(XmlPartWriter writer)
	{
		int maxRows = 0, i, end, length;
		FormulaCore.FormulaResult value = new FormulaCore.FormulaResult();
		GridRect reference;
		CellColumn[] columns = ckf;
		end = columns.Length;
		for (i = 0; i < end; i++)
			if ((length = columns[i].GetRowLimit()) > maxRows) maxRows = length;
		// 각 셀을 행 단위로 돌며 처리한다.
		int start = 0;
		for (int row = 0; row < maxRows; row++)
		{
			// row 의 셀 정보가 없는 끝쪽 慐 를 제외한다.
			while (end > 0 && columns[end - 1].GetRowLimit() <= row)
				end--;
			bool rowStarted = false;
			for (int column = start; column < end; column++)
			{
				if (columns[column].TryCopyAt(row, value, false))
				{
					if (!rowStarted)
					{
						writer.WriteStartElement("row");
						// Row numbers are written 1-based.
						writer.WriteIntAttribute("r", row + 1);
						rowStarted = true;
					}
					writer.WriteStartElement("cell");
					reference = new GridRect(row, column);
					writer.WriteRangeAttribute("r", ref reference);
					switch (value.GetKind())
					{
						case FormulaCore.FormulaValueKind.Number:
							writer.WriteDoubleElement("v", value.dno, false);
							break;
						case FormulaCore.FormulaValueKind.Text:
							writer.WriteAttribute("t", "str");
							writer.WriteBufferElement("v", ref value.dnp);
							break;
						case FormulaCore.FormulaValueKind.Error:
							writer.WriteAttribute("t", "e");
							writer.WriteTextElement("v", ckb.GetLocale().ErrorText(value.GetErrorCode()));
							break;
						default:
							writer.WriteAttribute("t", "b");
							writer.WriteTextElement("v", value.dnn ? "1" : "0");
							break;
					}
					writer.WriteEndElement();
				}
				else if (column == start)
				{
					if (row >= columns[column].GetRowLimit())
						start++;
				}
			}
			if (rowStarted)
				writer.WriteEndElement();
		}
	}
	#region 븶
	///<exclude/>
	[SpecialName]
	internal CellColumn.ChainLink[] GetChainLinks() { return ckb.GetChains(); }
	///<exclude/>
	[SpecialName]
	internal CalcEngine GetCalcEngine() { return ckb.calcEngine; }
	#endregion//븶
	#region 븹
	///<exclude/>
	internal static int GetGrownLength(int required, int current, int preferred, int maximum)
	{
		// Growth rule. The table grows by 1.75x with the low bit forced on, so the new length is
		// odd. The jump is capped at preferred the first time the table crosses it, then held
		// between required + 1 and maximum. For example, current 6, required 10 and preferred 256
		// give 11; current 200 gives 351, which is cut to 256.
		int r = (int)(current * 1.75) | 1;
		if (r > preferred && current < preferred)
			r = preferred;
		if (r < required + 1)
			r = required + 1;
		else if (r > maximum)
			r = maximum;
		return r;
	}//static int 뽔(int,int,int,int)
	///<exclude/>
	protected CellColumn[] AllocateColumns(CellColumn[] current, int required)
	{
		関.비(required, 関.dwa);
		return new CellColumn[GetGrownLength(required, current.Length, ckh, 関.dwa)];
	}//慐[] 븹(慐[],int)
	///<exclude/>
	internal CellColumn[] EnsureColumns(int column)
	{
		return (column < ckf.Length) ? ckf : GrowColumns(column);
	}
	///<exclude/>
	protected CellColumn[] GrowColumns(int column)
	{
		// The table is never grown to fewer than 7 columns (a minimum of 6 plus 1), so small first
		// writes don't trigger a chain of resizes.
		if (column < 6) column = 6;
		CellColumn[] columns = ckf;
		CellColumn[] r = AllocateColumns(columns, column);
		// Existing columns are carried over and every new slot gets its own 慐 holding its
		// index, so no entry in ckf is ever null after this.
		if (columns.Length != 0)
			ArrayUtil.Copy(columns, r, columns.Length);
		for (int i = columns.Length; i < r.Length; i++)
			r[i] = new CellColumn(this,i);
		ckf = r;
		return r;
	}//慐[] 븹(int)
	#endregion//븹
	#region 빏
	///<exclude/>
	private static void StoreError(ValueError error)
	{
		// Stores each error at row (code - 1) in column 0. Error codes start at 1, so the first
		// lands at row 0.
		bvf.SetError((int)error - 1, 0, error);
	}
	///<exclude/>
	internal static CellColumn MoveToErrorCell(ref CalcEngine.CalcContext range, ValueError error)
	{
		return range.ParseCursor.MoveTo(bvf, (int)error - 1, 0);
	}
	#endregion//빏
	/// <summary>
	/// Builds the shared instance bvf, which has no sheet. Each error code is stored at row (code -
	/// 1) in column 0, and false/true at rows 0 and 1 of column 1. The error lookup below depends
	/// on that layout, so the order of these calls matters only in that every entry must exist
	/// before lookups run.
	/// </summary>
	static CellTable()
	{
		// emptyColumns must be set before bvf is built, because the constructor copies it into ckf; built the
		// other way round, ckf would be null.
		emptyColumns = new CellColumn[0];
		bvf = new CellTable(new 꼖());
		StoreError(ValueError.Null);
		StoreError(ValueError.Div0);
		StoreError(ValueError.Value);
		StoreError(ValueError.Ref);
		StoreError(ValueError.Name);
		StoreError(ValueError.Num);
		StoreError(ValueError.NA);
		bvf.SetLogical(0, 1, false);
		bvf.SetLogical(1, 1, true);
	}//static 戅()
}//class 戅
#endregion
