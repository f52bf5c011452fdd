/*
 * Stores one column's cells as a sorted list of row segments, each a run of consecutive rows of
 * one kind whose values sit contiguously at DataOffset in one of three arrays: DoubleValues for
 * numbers, IntValues for text ids and logical-or-error codes, and Cells with a parallel CellSlots
 * array for formulas. The segment list is a gap buffer, so lookups binary-search the part before
 * or after the gap, and walks step with NextPhysical. The whole-column loops start at logical
 * segment 1. CellCursor caches a row's segment and data index so Locate can start from them.
 * Writes go through AllocateSlot and AllocateSlots, which reuse, grow, clear or add segments
 * before values are stored; CopyRange builds on these to copy or tile rows from this or another
 * column.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear;

internal partial class CellColumn : IStorageRelocator
{
	/// <summary>
	/// Supplies the free-list capacity limits used as the TBlock argument for the Cells and
	/// IntValues arrays in this file; both values come from 関 and are only passed through here.
	/// </summary>
	internal struct Block : IFreeListLimits
	{
        [SpecialName]
        public int GetSoftCapacity()
		{
			return 関.뽔();
		}
        [SpecialName]
        public int GetMaxCapacity()
		{
			return 関.쪤;
		}
	}
	internal partial struct CellCursor
	{
		internal int Row;
		/// <summary>
		/// Index into the value array of the cell's kind, not a sheet column; IsValid requires it
		/// to equal the segment's GetDataIndex(Row).
		/// </summary>
		internal int Column;
		/// <summary>
		/// Physical index into Segments.Storage, so it can include the gap offset; it also serves
		/// as the search hint for the next Locate.
		/// </summary>
		internal int SegmentIndex;
		internal CellColumn.CellKind Kind;
		/// <summary>
		/// Starts the search from segment 0, so Locate gets no useful hint and falls back to a full
		/// binary search.
		/// </summary>
		internal CellCursor(CellColumn column, int row)
		{
			this.Row = row;
			this.SegmentIndex = 0;
			this.Column = 0;
			this.Kind = CellColumn.CellKind.Empty;
			column.Locate(ref this);
		}
		/// <summary>
		/// Column and Kind stay placeholders until a Locate call fills them in.
		/// </summary>
		internal CellCursor(int row, int segmentIndex)
		{
			this.Row = row;
			this.SegmentIndex = segmentIndex;
			this.Column = 0;
			this.Kind = CellColumn.CellKind.Empty;
		}
		internal void CopyFrom(ref CellColumn.CellCursor other)
		{
			this.Row = other.Row;
			this.SegmentIndex = other.SegmentIndex;
			this.Column = other.Column;
			this.Kind = other.Kind;
		}
		/// <summary>
		/// Only Row changes; SegmentIndex, Column and Kind still describe the old row until the
		/// cursor is located again.
		/// </summary>
		internal CellColumn SetRow(CellColumn column, int row)
		{
			this.Row = row;
			return column;
		}
		/// <summary>
		/// Moves the row and the data index in step, which matches the data only while the cursor
		/// stays inside one segment, because values are contiguous only within a segment.
		/// </summary>
		internal void Advance(int count)
		{
			this.Column += count;
			this.Row += count;
		}
		internal void Retreat(int count)
		{
			this.Column -= count;
			this.Row -= count;
		}
		internal void Advance()
		{
			this.Column++;
			this.Row++;
		}
		internal CellColumn Seek(CellColumn column, int row)
		{
			this.Row = row;
			column.Locate(ref this);
			return column;
		}
		/// <summary>
		/// Reads segmentIndex as the hint and writes the found index back, so a caller looping over
		/// rows can carry the hint from one call to the next.
		/// </summary>
		internal void SeekFrom(CellColumn column, ref int segmentIndex, int row)
		{
			this.Row = row;
			this.SegmentIndex = segmentIndex;
			column.Locate(ref this);
			segmentIndex = this.SegmentIndex;
		}
		internal CellColumn SeekFrom(CellColumn column, ref CellColumn.CellCursor hint, int row)
		{
			this.Row = row;
			this.SegmentIndex = hint.SegmentIndex;
			column.Locate(ref this);
			return column;
		}
		internal CellColumn MoveTo(CellTable sheet, int row, int column)
		{
			return this.SetRow(sheet.GetColumn(column), row);
		}
		internal CellColumn MoveTo(CellColumn column, int row)
		{
			return this.SetRow(column, row);
		}
		/// <summary>
		/// True only when the cached physical index is live, its segment covers Row, and Column is
		/// still that row's data index; data that has moved or a removed segment makes it false.
		/// </summary>
		internal bool IsValid(CellColumn column)
		{
			CellColumn.Segment[] segments = column.Segments.Storage;
			int index = this.SegmentIndex;
			return column.Segments.IsValidPhysical(index) && segments[index].Contains(this.Row) && segments[index].GetDataIndex(this.Row) == this.Column;
		}
	}
	/// <summary>
	/// VisitChainLinks returns true to ask for the next physical segment; the walk stops on false
	/// or when NextPhysical runs past the storage.
	/// </summary>
	internal void ForEachSegment(int row, int count, ChainLinkVisitor visitor)
	{
		int index = this.FindSegmentIndex(row);
		while (this.Segments.Storage[index].VisitChainLinks(this, row, count, visitor))
		{
			int next = this.Segments.NextPhysical(index);
			index = next;
			if (next >= this.Segments.Storage.Length)
			{
				return;
			}
		}
	}
	internal bool SegmentContains(int row, int segmentIndex)
	{
		return this.Segments.Storage[segmentIndex].Contains(row);
	}
	/// <summary>
	/// Returns the physical index of the last segment whose FirstIndex is at or below row, even
	/// when row lies past that segment's end. For example, with starts 0, 10 and 20 before the gap
	/// and 40 after it, row 15 searches the part before the gap and returns the segment starting at
	/// 10.
	/// </summary>
	internal int FindSegmentIndex(int row)
	{
		CellColumn.Segment[] segments = this.Segments.Storage;
		int low = this.Segments.GapStart + this.Segments.GapLength;
		int high = segments.Length - 1;
		// Segments after the gap hold the higher rows, so the part after the gap is searched only
		// when it is not empty and its first segment starts at or before row.
		if (low > high || row < segments[low].FirstIndex)
		{
			low = 0;
			high = this.Segments.GapStart - 1;
		}
		int mid;
		while (true)
		{
			// The midpoint is rounded up, so setting low = mid always makes progress and the loop
			// ends with mid as the last start not above row.
			mid = low + high + 1 >> 1;
			int first = segments[mid].FirstIndex;
			if (row < first)
			{
				high = mid - 1;
			}
			else
			{
				if (mid >= high)
				{
					break;
				}
				low = mid;
			}
		}
		return mid;
	}
	/// <summary>
	/// Returns the cell kind at cursor.Row and leaves SegmentIndex on the segment found, using the
	/// same convention as FindSegmentIndex. Before searching, it tries the cached segment and the
	/// one after it. Unlike FindSegmentIndex, high is exclusive here.
	/// </summary>
	internal CellColumn.CellKind Locate(ref CellColumn.CellCursor cursor)
	{
		CellColumn.Segment[] segments = this.Segments.Storage;
		int low = this.Segments.GapStart + this.Segments.GapLength;
		int high = segments.Length;
		int index = cursor.SegmentIndex;
		int row = cursor.Row;
		if (low >= high || row < segments[low].FirstIndex)
		{
			low = 0;
			high = this.Segments.GapStart;
		}
		// A hint is used only if it lies in the same part of the gap buffer as the row; otherwise
		// the plain search below runs.
		if (index >= low && index < high)
		{
			int comparison = segments[index].Locate(ref cursor);
			if (comparison == 0)
			{
				return cursor.Kind;
			}
			// A positive comparison means the row is past the hinted segment, which is common when
			// scanning downward, so the next segment is checked before a full search.
			if (comparison > 0)
			{
				index++;
				if (index == high)
				{
					return cursor.Kind = CellColumn.CellKind.Empty;
				}
				comparison = segments[index].Locate(ref cursor);
				// The row falls between the hinted segment and the next one, so it is empty;
				// SegmentIndex stays on the preceding segment.
				if (comparison < 0)
				{
					return cursor.Kind = CellColumn.CellKind.Empty;
				}
				if (comparison == 0)
				{
					cursor.SegmentIndex = index;
					return cursor.Kind;
				}
				low = index;
			}
			else
			{
				high = index;
			}
		}
		int mid;
		while (true)
		{
			// The search finds the last segment starting at or below row within [low, high); Seek
			// then fills Column and Kind for that segment.
			mid = low + high >> 1;
			if (row < segments[mid].FirstIndex)
			{
				high = mid;
			}
			else
			{
				if (mid + 1 >= high)
				{
					break;
				}
				low = mid;
			}
		}
		cursor.SegmentIndex = mid;
		return segments[mid].Seek(ref cursor);
	}
	internal SpreadsheetGear.Advanced.Cells.IValue GetValue(int row)
	{
		return this.Segments.Storage[this.FindSegmentIndex(row)].GetValue(this, row);
	}
	/// <summary>
	/// Returns the data index where row's single value of the given kind must be written. It reuses
	/// the row's slot, appends to the row's segment, extends the next segment's front, or adds a
	/// new segment. Example: a segment covering rows 10 to 14 at DataOffset 100 gives 102 for row
	/// 12; for row 15 it grows to 6 rows and returns the new offset plus 5.
	/// </summary>
	private int AllocateSlot<T, TBlock>(ref FreeListArray<T, TBlock> values, int row, CellColumn.CellKind kind, bool notify) where TBlock : struct, IFreeListLimits
	{
		関.쀉(row, 関.뽔());
		int index = this.FindSegmentIndex(row);
		CellColumn.Segment segment = this.Segments.Storage[index];
		int offset = row - segment.FirstIndex;
		if (segment.Kind == kind)
		{
			if (offset < segment.Length)
			{
				// With notify set, the old value in the reused slot is released before the caller
				// overwrites it.
				if (notify)
				{
					segment.ReleaseRange(this, row, 1);
				}
				return segment.DataOffset + offset;
			}
			if (offset == segment.Length)
			{
				// Resize can move the block, so the offset it returns is used instead of the
				// cached segment.DataOffset.
				return this.Segments.Storage[index].Resize<T, TBlock>(this, ref values, segment.Length + 1) + offset;
			}
		}
		else
		{
			if (offset < segment.Length)
			{
				// The row holds a value of another kind: it is cleared first, which ends or splits
				// that segment, and the retry runs with notify false because the clear has already
				// notified.
				this.ClearRows(row, 1, notify);
				return this.AllocateSlot<T, TBlock>(ref values, row, kind, false);
			}
			int next = this.Segments.NextPhysical(index);
			// An empty row just before a same-kind segment extends that segment backward instead
			// of adding a one-row segment next to it.
			if (next < this.Segments.Storage.Length && row + 1 == this.Segments.Storage[next].FirstIndex && this.Segments.Storage[next].Kind == kind)
			{
				return this.Segments.Storage[next].GrowFront<T, TBlock>(this, ref values, 1);
			}
		}
		return this.AddSegment<T, TBlock>(ref values, this.Segments.ToLogical(index) + 1, kind, row, 1);
	}
	/// <summary>
	/// Fills count target rows by repeating the same period source values from sourceOffset; with
	/// period 3 and count 7 it copies 3, 3 and then 1. Formula arrays also copy the matching
	/// CellSlots entries so both parallel arrays stay aligned.
	/// </summary>
	private void CopyRepeated<T, TBlock>(ref FreeListArray<T, TBlock> target, int row, int count, CellColumn.CellKind kind, bool notify, CellColumn source, ref FreeListArray<T, TBlock> sourceValues, int sourceRow, int sourceOffset, int period) where TBlock : struct, IFreeListLimits
	{
		int offset = this.AllocateSlots<T, TBlock>(ref target, row, count, kind, notify, notify);
		// A negative offset means the source position is looked up only after AllocateSlots, so
		// any data moved by that allocation in this column is reflected.
		if (sourceOffset < 0)
		{
			sourceOffset = source.GetDataIndex(sourceRow);
		}
		while (count > 0)
		{
			int chunk = Math.Min(count, period);
			ArrayHelper<T>.Copy(sourceValues.Items, sourceOffset, target.Items, offset, chunk);
			if (typeof(T) == typeof(Worksheet.ArrayGuard))
			{
				ArrayHelper<double>.Copy(source.CellSlots.Items, sourceOffset, this.CellSlots.Items, offset, chunk);
			}
			offset += chunk;
			count -= chunk;
		}
	}
	private void CopyBlock<T, TBlock>(ref FreeListArray<T, TBlock> target, int row, int count, CellColumn.CellKind kind, bool notify, CellColumn source, ref FreeListArray<T, TBlock> sourceValues, int sourceRow, int sourceOffset) where TBlock : struct, IFreeListLimits
	{
		int offset = this.AllocateSlots<T, TBlock>(ref target, row, count, kind, notify, notify);
		if (sourceOffset < 0)
		{
			sourceOffset = source.GetDataIndex(sourceRow);
		}
		ArrayHelper<T>.Copy(sourceValues.Items, sourceOffset, target.Items, offset, count);
		if (typeof(T) == typeof(Worksheet.ArrayGuard))
		{
			ArrayHelper<double>.Copy(source.CellSlots.Items, sourceOffset, this.CellSlots.Items, offset, count);
		}
	}
	/// <summary>
	/// Gives each target row a string id valid in this column's workbook, found through the string
	/// table's Copy, and registers one reference per row; position cycles through the period source
	/// rows.
	/// </summary>
	private void CopyStringsRepeated(ref FreeListArray<int, CellColumn.Block> target, int row, int count, CellColumn.CellKind kind, bool notify, CellColumn source, ref FreeListArray<int, CellColumn.Block> sourceValues, int sourceRow, int sourceOffset, int period, bool includeFormulas, FormulaCore.CopyContext context)
	{
		int offset = this.AllocateSlots<int, CellColumn.Block>(ref target, row, count, kind, notify, notify);
		if (sourceOffset < 0)
		{
			sourceOffset = source.GetDataIndex(sourceRow);
		}
		int position = 0;
		int[] targetItems = target.Items;
		int[] sourceItems = sourceValues.Items;
		for (int i = 0; i < count; i++)
		{
			int id = this.StringTable().Copy(this.Workbook(), source.Workbook(), sourceItems[sourceOffset + position]);
			this.StringTable().AddReference(id, this, row + i);
			targetItems[offset + i] = id;
			position++;
			if (position == period)
			{
				position = 0;
			}
		}
	}
	/// <summary>
	/// Copies formula cells one by one through the cell's own copy routines and groups them into
	/// chain links. A source cell joins the current target link while remaining is positive and its
	/// CellIndex matches the chain; otherwise it starts a new link. Slots are allocated with
	/// release false.
	/// </summary>
	private void CopyCells(int row, int count, bool notify, CellColumn source, int sourceRow, int sourceOffset, int period, FormulaCore.CopyContext context, bool adjust)
	{
		int offset = this.AllocateSlots<Worksheet.ArrayGuard, CellColumn.Block>(ref this.Cells, row, count, CellColumn.CellKind.Formula, notify, false);
		if (sourceOffset < 0)
		{
			sourceOffset = source.GetDataIndex(sourceRow);
		}
		int position = 0;
		Worksheet.ArrayGuard[] sourceCells = source.Cells.Items;
		double[] sourceSlots = source.CellSlots.Items;
		Worksheet.ArrayGuard[] targetCells = this.Cells.Items;
		double[] targetSlots = this.CellSlots.Items;
		int chain = 0;
		int link = 0;
		int remaining = 0;
		int copied = 0;
		while (true)
		{
			if (remaining != 0 && source.Cells[sourceOffset + position].CellIndex == chain)
			{
				sourceCells[sourceOffset + position].뽔(source, sourceRow + position, ref sourceSlots[sourceOffset + position], this, row + copied, ref targetCells[offset + copied], ref targetSlots[offset + copied], link);
				remaining--;
				copied++;
			}
			else
			{
				// Before a new link starts, the previous link's End is raised to the last row
				// copied into it.
				if (link != 0 && this.ChainLinks()[link].End < row + copied - 1)
				{
					this.ChainLinks()[link].End = row + copied - 1;
				}
				link = sourceCells[sourceOffset + position].뽔(source, sourceRow + position, ref sourceSlots[sourceOffset + position], this, row + copied, context, ref targetCells[offset + copied], offset + copied, adjust);
				copied++;
				if (copied == count)
				{
					break;
				}
				// Limits how many following rows may join the new link: the context's RowLimit
				// minus one, or the value 1048576 minus one without a context, and never more than
				// the rows left after this one.
				remaining = Math.Min(((context != null) ? context.RowLimit : 1048576) - 1, count - copied - 1);
				if (remaining > 0)
				{
					chain = source.Cells[sourceOffset + position].CellIndex;
				}
				else
				{
					remaining = 0;
					link = 0;
				}
			}
			position++;
			if (position == period)
			{
				position = 0;
			}
		}
	}
	private void CopyStrings(ref FreeListArray<int, CellColumn.Block> target, int row, int count, CellColumn.CellKind kind, bool notify, CellColumn source, ref FreeListArray<int, CellColumn.Block> sourceValues, int sourceRow, int sourceOffset, bool includeFormulas, FormulaCore.CopyContext context)
	{
		int offset = this.AllocateSlots<int, CellColumn.Block>(ref target, row, count, kind, notify, notify);
		if (sourceOffset < 0)
		{
			sourceOffset = source.GetDataIndex(sourceRow);
		}
		int[] sourceItems = sourceValues.Items;
		int[] targetItems = target.Items;
		for (int i = 0; i < count; i++)
		{
			int id = this.StringTable().Copy(this.Workbook(), source.Workbook(), sourceItems[sourceOffset + i]);
			this.StringTable().AddReference(id, this, row + i);
			targetItems[offset + i] = id;
		}
	}
	/// <summary>
	/// Range form of AllocateSlot: returns the data index for row, with count contiguous slots of
	/// the given kind following it. Example: a segment covering rows 10 to 14 and a call for rows
	/// 13 to 16 releases rows 13 and 14, clears rows 15 and 16, resizes the segment to 7 rows, and
	/// returns the new offset plus 3.
	/// </summary>
	private int AllocateSlots<T, TBlock>(ref FreeListArray<T, TBlock> values, int row, int count, CellColumn.CellKind kind, bool notify, bool release) where TBlock : struct, IFreeListLimits
	{
		関.쀉(row + count - 1, 関.뽔());
		int index = this.FindSegmentIndex(row);
		CellColumn.Segment segment = this.Segments.Storage[index];
		int offset = row - segment.FirstIndex;
		int next = 0;
		if (segment.Kind == kind && offset <= segment.Length)
		{
			if (release)
			{
				int overlap = Math.Min(offset + count, segment.Length) - offset;
				if (overlap != 0)
				{
					segment.ReleaseRange(this, row, overlap);
				}
			}
			int growth = offset + count - segment.Length;
			if (growth <= 0)
			{
				return segment.DataOffset + offset;
			}
			// The rows past the segment end may belong to other segments, so they are cleared
			// before the segment grows into them. Clearing can move segments within the gap
			// buffer, so the index is looked up again.
			this.ClearRows(segment.GetLastIndex() + 1, growth, notify);
			index = this.FindSegmentIndex(row);
			return this.Segments.Storage[index].Resize<T, TBlock>(this, ref values, segment.Length + growth) + offset;
		}
		if (offset >= segment.Length)
		{
			next = this.Segments.NextPhysical(index);
			// The range starts after this segment's end but reaches at most the end of a same-kind
			// next segment, and touches or overlaps its start. Example: with the next segment
			// covering rows 20 to 29, rows 17 to 21 release rows 20 and 21, grow the front by 3,
			// and return row 17's slot.
			if (next < this.Segments.Storage.Length && row + count >= this.Segments.Storage[next].FirstIndex && row + count - 1 <= this.Segments.Storage[next].GetLastIndex() && this.Segments.Storage[next].Kind == kind)
			{
				if (release)
				{
					int overlap = row + count - this.Segments.Storage[next].FirstIndex;
					if (overlap != 0)
					{
						this.Segments.Storage[next].ReleaseRange(this, this.Segments.Storage[next].FirstIndex, overlap);
					}
				}
				return this.Segments.Storage[next].GrowFront<T, TBlock>(this, ref values, this.Segments.Storage[next].FirstIndex - row);
			}
		}
		// The range starts inside a segment of another kind or runs into the next segment: it is
		// cleared, and the retry then reaches one of the simpler cases without releasing or
		// notifying a second time.
		if (offset < segment.Length || (next < this.Segments.Storage.Length && row + count - 1 >= this.Segments.Storage[next].FirstIndex))
		{
			this.ClearRows(row, count, notify);
			return this.AllocateSlots<T, TBlock>(ref values, row, count, kind, false, false);
		}
		return this.AddSegment<T, TBlock>(ref values, this.Segments.ToLogical(index) + 1, kind, row, count);
	}
	/// <summary>
	/// Returns true, with limit set to row, when row holds a shared string whose record carries
	/// entries (rich text runs, HasFormulas). Otherwise it may pull limit down to just before the next segment, so callers can skip
	/// the empty rows.
	/// </summary>
	internal bool SeekString(ref CellColumn.CellCursor cursor, int row, ref int limit)
	{
		cursor.Row = row;
		CellColumn.CellKind kind = this.Locate(ref cursor);
		int last = this.Segments.Storage[cursor.SegmentIndex].GetLastIndex();
		if (kind == CellColumn.CellKind.Text && row <= last)
		{
			SharedStringTable strings = this.StringTable();
			int id = this.IntValues.Items[cursor.Column];
			if (strings[id].Records[SharedStringTable.GetLocalIndex(id)].HasFormulas)
			{
				limit = row;
				return true;
			}
			// On a text row before its segment's last row the scan stops at row; on the last row,
			// limit is instead pulled back to just before the next segment.
			if (row < last)
			{
				limit = row;
				return false;
			}
		}
		int next = this.Segments.NextPhysical(cursor.SegmentIndex);
		if (next < this.Segments.Storage.Length)
		{
			int first = this.Segments.Storage[next].FirstIndex;
			if (limit >= first)
			{
				limit = first - 1;
			}
		}
		return false;
	}
	internal EscapedNameBuffer.NameEntry[] GetNameEntries(int row)
	{
		return this.Segments.Storage[this.FindSegmentIndex(row)].GetNameEntries(this, row);
	}
    [SpecialName] 
	internal int GetRowLimit()
	{
		// One past the last row of the final segment in storage order.
		return this.Segments.Storage[this.Segments.LastPhysicalIndex].GetLastIndex() + 1;
	}
	/// <summary>
	/// For an occupied row, returns its segment's last row. For an empty row, returns the row just
	/// before the next segment, or 1048575 when no segment follows.
	/// </summary>
	internal int GetRunEnd(int row)
	{
		int index = this.FindSegmentIndex(row);
		int last = this.Segments.Storage[index].GetLastIndex();
		int result;
		if (row <= last)
		{
			result = last;
			return result;
		}
		index = this.Segments.NextPhysical(index);
		result = ((index < this.Segments.Storage.Length) ? (this.Segments.Storage[index].FirstIndex - 1) : 1048575);
		return result;
	}
	/// <summary>
	/// Looks at row + 1, not row itself; returns 1048576 when nothing is occupied after row.
	/// </summary>
	internal int NextOccupiedRow(int row)
	{
		int result;
		row++;
		int index = this.FindSegmentIndex(row);
		if (row <= this.Segments.Storage[index].GetLastIndex())
		{
			result = row;
			return result;
		}
		index = this.Segments.NextPhysical(index);
		result = ((index < this.Segments.Storage.Length) ? this.Segments.Storage[index].FirstIndex : 1048576);
		return result;
	}
	internal int NextSegmentStart(ref CellColumn.CellCursor cursor)
	{
		int index = this.Segments.NextPhysical(cursor.SegmentIndex);
		if (index >= this.Segments.Storage.Length)
		{
			return 1048576;
		}
		return this.Segments.Storage[index].FirstIndex;
	}
	/// <summary>
	/// For an empty row this returns the first row of the empty run that contains it, which is the
	/// row after the preceding segment's end.
	/// </summary>
	internal int GetRunStart(int row)
	{
		int result;
		int index = this.FindSegmentIndex(row);
		int last = this.Segments.Storage[index].GetLastIndex();
		if (row <= last)
		{
			result = this.Segments.Storage[index].FirstIndex;
			return result;
		}
		result = last + 1;
		return result;
	}
	/// <summary>
	/// Logical segment 0 is skipped, so this is the first row of the first segment after it.
	/// </summary>
	internal int GetFirstRow()
	{
		return this.Segments.Storage[this.Segments.ToPhysical(1)].FirstIndex;
	}
	internal bool CheckCell(ref CalcEngine.CalcContext context)
	{
		// Only formula cells are checked; any other kind, including an empty cell, passes.
		return this.Locate(ref context.ParseCursor) != CellColumn.CellKind.Formula || this.Cells.Items[context.ParseCursor.Column].쑇(ref context);
	}
	/// <summary>
	/// Walks the runs from FirstRun and NextRun. In formula runs it checks one cell and then jumps
	/// past the rest of that cell's chain link. The first failing row is stored in failure and ends
	/// the walk with false.
	/// </summary>
	internal bool CheckRange(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult failure)
	{
		for (int count = this.FirstRun(ref context); count != 0; count = this.NextRun(ref context))
		{
			if (context.ParseCursor.Kind == CellColumn.CellKind.Formula)
			{
				Worksheet.ArrayGuard[] cells = this.Cells.Items;
				int i = 0;
				while (i < count)
				{
					if (!cells[context.ParseCursor.Column].쑇(ref context))
					{
						failure.dre = context.ParseCursor.Row;
						return false;
					}
					// The step goes to the row after the link's Cursor row, with a minimum of 1 so
					// the loop always advances.
					int step = Math.Max(this.ChainLinks()[cells[context.ParseCursor.Column].CellIndex].Cursor - context.ParseCursor.Row + 1, 1);
					context.ParseCursor.Advance(step);
					i += step;
				}
			}
			else
			{
				context.ParseCursor.Row += count;
			}
			if (context.ParseCursor.Row > context.EndRow)
			{
				break;
			}
		}
		return true;
	}
	/// <summary>
	/// Copies source rows only into this column's empty rows in the range and leaves occupied rows
	/// as they are. Example: with rows 5 to 7 occupied, a call for row 3 and count 6 copies rows 3
	/// and 4, skips rows 5 to 7, and then copies row 8.
	/// </summary>
	internal void FillGapsFrom(CellColumn source, int sourceRow, int row, int count, bool includeFormulas)
	{
		while (count > 0)
		{
			int index = this.FindSegmentIndex(row);
			int occupied = this.Segments.Storage[index].GetLastIndex() - row + 1;
			if (occupied > 0)
			{
				row += occupied;
				sourceRow += occupied;
				count -= occupied;
			}
			int next = this.Segments.NextPhysical(index);
			// Pieces are copied with period equal to their length, so no tiling occurs and each
			// target row gets its own source row.
			int free = Math.Min(count, ((next < this.Segments.Storage.Length) ? this.Segments.Storage[next].FirstIndex : 1048576) - row);
			if (free > 0)
			{
				this.CopyRange(source, sourceRow, row, free, free, true, includeFormulas, null, false, false, true);
				row += free;
				sourceRow += free;
				count -= free;
			}
		}
	}
	/// <summary>
	/// Copies a single row's cell within this column and returns true only when a formula cell was
	/// copied; an empty source row clears the target row. When both rows are in the same segment,
	/// the value is written in place without changing any segment.
	/// </summary>
	internal bool CopyCell(int fromRow, int toRow)
	{
		int index = this.FindSegmentIndex(fromRow);
		CellColumn.Segment segment = this.Segments.Storage[index];
		if (fromRow <= segment.GetLastIndex())
		{
			if (segment.Contains(toRow))
			{
				int dataOffset = segment.DataOffset;
				int target = dataOffset + (toRow - segment.FirstIndex);
				int source = dataOffset + (fromRow - segment.FirstIndex);
				switch (segment.Kind)
				{
				case CellColumn.CellKind.Number:
					this.DoubleValues.Items[target] = this.DoubleValues.Items[source];
					return false;
				case CellColumn.CellKind.Text:
				case CellColumn.CellKind.LogicalOrError:
					this.IntValues.Items[target] = this.IntValues.Items[source];
					return false;
				default:
					this.CellSlots.Items[target] = this.CellSlots.Items[source];
					this.Cells.Items[target] = this.Cells.Items[source];
					this.Cells.Items[target].뽔(this, toRow);
					return true;
				}
			}
			switch (segment.Kind)
			{
			case CellColumn.CellKind.Number:
				this.SetNumber(toRow, this.DoubleValues.Items[segment.DataOffset + (fromRow - segment.FirstIndex)], false);
				return false;
			case CellColumn.CellKind.Text:
				this.SetText(toRow, this.IntValues.Items[segment.DataOffset + (fromRow - segment.FirstIndex)], false);
				return false;
			case CellColumn.CellKind.LogicalOrError:
				this.SetCoded(toRow, this.IntValues.Items[segment.DataOffset + (fromRow - segment.FirstIndex)], false);
				return false;
			default:
			{
				int target = this.AllocateSlot<Worksheet.ArrayGuard, CellColumn.Block>(ref this.Cells, toRow, CellColumn.CellKind.Formula, false);
				// The source index is read after AllocateSlot because the allocation can move this
				// column's data.
				int source = this.GetDataIndex(fromRow);
				this.CellSlots.Items[target] = this.CellSlots.Items[source];
				this.Cells.Items[target] = this.Cells.Items[source];
				this.Cells.Items[target].뽔(this, toRow);
				return true;
			}
			}
		}
		this.ClearRows(toRow, 1, false);
		return false;
	}
	/// <summary>
	/// Copies count rows into row from source, tiling the source rows sourceRow to sourceRow +
	/// period - 1 as needed. It walks source segments piece by piece, clears target rows matching
	/// empty source rows when clearTarget is set, and sends each occupied piece to the routine for
	/// its kind. Returns true if any formula cells were copied as formulas.
	/// </summary>
	internal bool CopyRange(CellColumn source, int sourceRow, int row, int count, int period, bool deepCopy, bool includeFormulas, FormulaCore.CopyContext context, bool notify, bool adjust, bool clearTarget = true)
	{
		bool result = false;
		// A target that starts inside its source, below its first row, in this same column would
		// read rows already written: it is copied from its last rows up, in pieces that neither
		// wrap the source pattern nor reach their own source rows.
		if (this == source && row > sourceRow && row < sourceRow + period)
		{
			for (int end = count, length; end > 0; end -= length)
			{
				// Example: sourceRow 10, row 12, period 5 and count 7 copy, in order, rows 10 to
				// 11 into 17 to 18, rows 13 to 14 into 15 to 16, rows 11 to 12 into 13 to 14, and
				// finally row 10 into 12.
				length = Math.Min(row - sourceRow, (end - 1) % period + 1);
				result |= this.CopyRange(source, sourceRow + (end - length) % period, row + end - length, length, length, deepCopy, includeFormulas, context, notify, adjust, clearTarget);
			}
			return result;
		}
		int available = 0;
		int current = 0;
		int index = 0;
		CellColumn.Segment segment = default(CellColumn.Segment);
		bool sameColumn = this == source;
		bool relocate = false;
		while (true)
		{
			// available counts source rows left before the pattern wraps. Starting at 0 with
			// period 5 it becomes 5 with current = sourceRow; a value of -2 would become 3 with
			// current = sourceRow + 2.
			if (available <= 0)
			{
				do
				{
					available += period;
				}
				while (available <= 0);
				current = sourceRow + (period - available);
				if (available > count)
				{
					available = count;
				}
				relocate = true;
			}
			if (relocate)
			{
				index = source.FindSegmentIndex(current);
				// The segment found at logical 0 holds no rows to copy, so the search moves on to
				// the next segment.
				if (index == source.Segments.ToPhysical(0))
				{
					index = source.Segments.NextPhysical(index);
				}
			}
			// nextStart is the first occupied source row at or after current, or 1048576 when
			// there is none; the difference is the empty stretch to clear in the target.
			int nextStart = 1048576;
			if (index < source.Segments.Storage.Length)
			{
				segment = source.Segments.Storage[index];
				if (current <= segment.GetLastIndex())
				{
					nextStart = Math.Max(segment.FirstIndex, current);
				}
				else
				{
					int next = source.Segments.NextPhysical(index);
					if (next < source.Segments.Storage.Length)
					{
						nextStart = source.Segments.Storage[next].FirstIndex;
					}
				}
			}
			int gap = Math.Min(nextStart - current, available);
			if (gap > 0)
			{
				// The whole source pattern is empty, so the entire target is cleared in one call.
				if (gap == period)
				{
					if (clearTarget)
					{
						this.ClearRows(row, count, notify);
					}
					return false;
				}
				if (clearTarget)
				{
					this.ClearRows(row, gap, notify);
				}
				count -= gap;
				if (count == 0)
				{
					break;
				}
				current += gap;
				row += gap;
				available -= gap;
				// A copy within the same column may have changed the segments, and passing the
				// segment end also needs a new search.
				relocate = (sameColumn || current > segment.GetLastIndex());
			}
			else
			{
				int last = segment.GetLastIndex();
				if (last >= current + available)
				{
					last = current + available - 1;
				}
				int sourceOffset = segment.DataOffset + (current - segment.FirstIndex);
				int length = last - current + 1;
				// When one segment holds the whole pattern, a single repeated copy of count rows
				// fills the entire target and ends the loop.
				if (length == period)
				{
					length = count;
				}
				if (sameColumn)
				{
					// Within one column the offset is resolved after allocation. Pieces are cut at
					// the target row so that no piece reads rows it is writing.
					sourceOffset = -1;
					if (current + available - 1 >= row)
					{
						int distance = global::MathUtil.Abs(row - current);
						if (distance < length)
						{
							if ((segment.Kind != CellColumn.CellKind.Formula) | includeFormulas)
							{
								if (distance == 0)
								{
									// The piece would copy rows onto themselves, so it becomes a
									// no-op by marking the local copy of the segment empty; the
									// stored segment is unchanged.
									segment.Kind = CellColumn.CellKind.Empty;
									if (length > available)
									{
										length = available;
									}
								}
								else
								{
									length = distance;
								}
							}
							else if (row > current)
							{
								length = distance;
							}
						}
					}
				}
				switch (segment.Kind)
				{
				case CellColumn.CellKind.Number:
					if (length >= period)
					{
						this.CopyRepeated(ref this.DoubleValues, row, length, CellColumn.CellKind.Number, notify, source, ref source.DoubleValues, current, sourceOffset, period);
					}
					else
					{
						this.CopyBlock(ref this.DoubleValues, row, length, CellColumn.CellKind.Number, notify, source, ref source.DoubleValues, current, sourceOffset);
					}
					break;
				case CellColumn.CellKind.Formula:
					if (includeFormulas)
					{
						if (length >= period)
						{
							if (deepCopy)
							{
								this.CopyCells(row, length, notify, source, current, sourceOffset, period, context, adjust);
							}
							else
							{
								this.CopyRepeated(ref this.Cells, row, length, CellColumn.CellKind.Formula, notify, source, ref source.Cells, current, sourceOffset, period);
							}
						}
						else if (deepCopy)
						{
							this.CopyCells(row, length, notify, source, current, sourceOffset, length, context, adjust);
						}
						else
						{
							this.CopyBlock(ref this.Cells, row, length, CellColumn.CellKind.Formula, notify, source, ref source.Cells, current, sourceOffset);
						}
						result = true;
					}
					else
					{
						// Without formulas, each formula cell copies only its value. The source
						// row wraps back to sourceRow at the end of the pattern.
						int i = 0;
						int sourceIndex = current;
						while (i < length)
						{
							if (sourceIndex == sourceRow + period)
							{
								sourceIndex = sourceRow;
							}
							sourceOffset = source.GetDataIndex(sourceIndex);
							source.Cells.Items[sourceOffset].CopyValueToColumn(source, ref source.CellSlots.Items[sourceOffset], this, row + i, notify);
							i++;
							sourceIndex++;
						}
					}
					break;
				case CellColumn.CellKind.Text:
					if (length >= period)
					{
						if (deepCopy)
						{
							this.CopyStringsRepeated(ref this.IntValues, row, length, CellColumn.CellKind.Text, notify, source, ref source.IntValues, current, sourceOffset, period, includeFormulas, context);
						}
						else
						{
							this.CopyRepeated(ref this.IntValues, row, length, CellColumn.CellKind.Text, notify, source, ref source.IntValues, current, sourceOffset, period);
						}
					}
					else if (deepCopy)
					{
						this.CopyStrings(ref this.IntValues, row, length, CellColumn.CellKind.Text, notify, source, ref source.IntValues, current, sourceOffset, includeFormulas, context);
					}
					else
					{
						this.CopyBlock(ref this.IntValues, row, length, CellColumn.CellKind.Text, notify, source, ref source.IntValues, current, sourceOffset);
					}
					break;
				case CellColumn.CellKind.LogicalOrError:
					if (length >= period)
					{
						this.CopyRepeated(ref this.IntValues, row, length, CellColumn.CellKind.LogicalOrError, notify, source, ref source.IntValues, current, sourceOffset, period);
					}
					else
					{
						this.CopyBlock(ref this.IntValues, row, length, CellColumn.CellKind.LogicalOrError, notify, source, ref source.IntValues, current, sourceOffset);
					}
					break;
				}
				count -= length;
				if (count == 0)
				{
					break;
				}
				current += length;
				available -= length;
				row += length;
				// In the same column the next piece is found again by searching; otherwise the
				// walk moves to the next physical segment.
				relocate = sameColumn;
				if (!relocate)
				{
					index = source.Segments.NextPhysical(index);
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Releases the data of every segment from logical 1 upward; the segments themselves stay in
	/// the list.
	/// </summary>
	internal void ReleaseSegments()
	{
		int count = this.SegmentCount();
		for (int i = 1; i < count; i++)
		{
			this.Segments.Storage[this.Segments.ToPhysical(i)].ReleaseAll(this);
		}
	}
	internal void ClearRows(int row, int count, bool notify)
	{
		int index = this.FindSegmentIndex(row);
		// ClearRange returns true while the range continues into later segments; it can update
		// index through ref when it removes or splits segments.
		while (index < this.Segments.Storage.Length && this.Segments.Storage[index].ClearRange(this, row, count, ref index, notify))
		{
			index = this.Segments.NextPhysical(index);
		}
	}
	/// <summary>
	/// Walks formula segments that overlap firstRow to lastRow. Each cell's update returns the next
	/// row to process, and the walk stays in the same segment while that row is still inside it.
	/// </summary>
	internal void UpdateCells(int firstRow, int lastRow)
	{
		int current = firstRow;
		int index = this.FindSegmentIndex(current);
		while (index < this.Segments.Storage.Length)
		{
			int first = this.Segments.Storage[index].FirstIndex;
			int last = this.Segments.Storage[index].GetLastIndex();
			CellColumn.CellKind kind = this.Segments.Storage[index].Kind;
			if (current < first)
			{
				current = first;
			}
			if (current > lastRow)
			{
				break;
			}
			if (current <= last && kind == CellColumn.CellKind.Formula)
			{
				int offset = this.Segments.Storage[index].DataOffset + (current - first);
				current = this.Cells.Items[offset].뽔(this, firstRow, lastRow, this.Cells.Items, offset);
				if (current <= last)
				{
					continue;
				}
			}
			index = this.Segments.NextPhysical(index);
		}
	}
	internal void VisitSegments(ref CalcEngine.CalcContext context)
	{
		int count = this.SegmentCount();
		for (int i = 1; i < count; i++)
		{
			this.Segments.Storage[this.Segments.ToPhysical(i)].Evaluate(ref context, this);
		}
	}
	/// <summary>
	/// Relocation callback for a value array: copies, through CopyBlock, each segment's values that
	/// live in values into buffer and updates that segment's DataOffset and Length. Arrays are
	/// matched by reference, and text and logical-or-error share IntValues. For formula cells,
	/// CellSlots are copied in parallel into a new array with the same layout and then attached.
	/// </summary>
	private void Compact<T, TBlock>(ref FreeListArray<T, TBlock> values, T[] buffer, int start, int count, ref int position, int rangeStart, int rangeEnd) where TBlock : struct, IFreeListLimits
	{
		int segmentCount = this.SegmentCount();
		CellColumn.Segment[] segments = this.Segments.Storage;
		double[] slots = (typeof(T) == typeof(Worksheet.ArrayGuard)) ? new double[buffer.Length] : null;
		int slotStart = start;
		int slotOffset = 0;
		int slotLength = 0;
		int slotPosition = position;
		for (int i = 1; i < segmentCount; i++)
		{
			int slot = this.Segments.ToPhysical(i);
			if (segments[slot].Length != 0)
			{
				switch (segments[slot].Kind)
				{
				case CellColumn.CellKind.Number:
					if ((object)values.Items != (object)this.DoubleValues.Items)
					{
						continue;
					}
					break;
				case CellColumn.CellKind.Formula:
					if (slots == null)
					{
						continue;
					}
					// Offset and length are copied into locals so the slot pass does not change
					// the segment; the values pass on the next lines updates it.
					slotOffset = segments[slot].DataOffset;
					slotLength = segments[slot].Length;
					slotStart = this.CellSlots.CopyBlock(ref slotOffset, ref slotLength, slots, slotStart, count, ref slotPosition, rangeStart, rangeEnd, false);
					break;
				case CellColumn.CellKind.Text:
				case CellColumn.CellKind.LogicalOrError:
					if ((object)values.Items != (object)this.IntValues.Items)
					{
						continue;
					}
					break;
				default:
					continue;
				}
				start = values.CopyBlock(ref segments[slot].DataOffset, ref segments[slot].Length, buffer, start, count, ref position, rangeStart, rangeEnd, true);
			}
		}
		if (typeof(T) == typeof(Worksheet.ArrayGuard))
		{
			this.CellSlots.Attach<T, TBlock>(slots, ref values, position);
		}
	}
	internal static bool ToBoolean(int code)
	{
		return code != 0;
	}
	internal static ValueError ToValueError(int code)
	{
		return (ValueError)code;
	}
	/// <summary>
	/// Code 0 stores false, 255 stores true, and any other code is stored as the error of that
	/// value; EncodeBoolean and EncodeError produce these codes.
	/// </summary>
	private static void SetEncodedValue(꼖 owner, ref Worksheet.ArrayGuard cell, ref double slot, int code)
	{
		switch (code)
		{
		case 0:
			cell.SetLogical(owner, ref slot, false);
			return;
		case 255:
			cell.SetLogical(owner, ref slot, true);
			return;
		default:
			cell.SetError(owner, ref slot, (ValueError)code);
			return;
		}
	}
	private static string FormatEncodedValue(int code, WorkbookCulture formatter)
	{
		if (!CellColumn.IsBooleanCode(code))
		{
			return formatter.ErrorText(CellColumn.ToValueError(code));
		}
		return formatter.LogicalText(CellColumn.ToBoolean(code));
	}
	internal static bool IsBooleanCode(int code)
	{
		return code == 255 || code == 0;
	}
	internal static byte EncodeBoolean(bool value)
	{
		return (byte)(value ? 255 : 0);
	}
	internal static byte EncodeError(ValueError error)
	{
		return (byte)error;
	}
	internal void RestoreSegments()
	{
		int count = this.SegmentCount();
		for (int i = 1; i < count; i++)
		{
			this.Segments.Storage[this.Segments.ToPhysical(i)].UpdateFormulas(this);
		}
	}
	[Conditional("DEBUG")]
	internal void AssertValid()
	{
	}
	private void RemoveSegment(int index)
	{
		this.Segments.RemoveAt(index);
	}
	/// <summary>
	/// Starting at row's segment, ShiftAfterDelete runs on it and on every later segment; each call
	/// can change index through ref.
	/// </summary>
	internal void AdjustRows(int row, int delta)
	{
		int index = this.FindSegmentIndex(row);
		while (true)
		{
			this.Segments.Storage[index].ShiftAfterDelete(this, row, delta, ref index);
			int next = this.Segments.NextPhysical(index);
			index = next;
			if (next >= this.Segments.Storage.Length)
			{
				break;
			}
		}
	}
	internal void TrimExcess()
	{
		// Shrinks the segment storage, then compacts each value array, passing this column to each
		// array's Compact call.
		this.Segments.TrimExcess();
		this.DoubleValues.Compact(this);
		this.Cells.Compact(this);
		this.IntValues.Compact(this);
	}
	/// <summary>
	/// Moves every row at or after row by delta. Segments starting at or after row shift whole; a
	/// segment that spans row is split at row so that only its tail shifts.
	/// </summary>
	internal void ShiftRowsFrom(int row, int delta)
	{
		int index = this.FindSegmentIndex(row);
		if (index == this.Segments.ToPhysical(0))
		{
			index = this.Segments.NextPhysical(index);
		}
		while (index != this.Segments.Storage.Length)
		{
			CellColumn.Segment segment = this.Segments.Storage[index];
			int first = segment.FirstIndex;
			if (row <= first)
			{
				this.Segments.Storage[index].ShiftBy(this, delta);
			}
			else
			{
				int length = segment.Length;
				int last = first + length - 1;
				if (row <= last)
				{
					int offset = row - first;
					CellColumn.Segment tail = new CellColumn.Segment(segment.Kind, row);
					tail.DataOffset = segment.DataOffset + offset;
					tail.Length = last - row + 1;
					segment.Length -= tail.Length;
					// A formula chain link that begins before the split row is split too, with one
					// of two routines chosen by comparing the tail's length to the head's.
					if (segment.Kind == CellColumn.CellKind.Formula)
					{
						int link = this.Cells.Items[tail.DataOffset].CellIndex;
						if (this.ChainLinks()[link].Start < tail.FirstIndex)
						{
							if (tail.Length <= segment.Length)
							{
								this.ChainLinks()[link].SplitAfter(link, tail.FirstIndex, tail.FirstIndex - 1, index);
							}
							else
							{
								this.ChainLinks()[link].SplitBefore(link, tail.FirstIndex - 1, tail.FirstIndex, index);
							}
						}
					}
					// InsertSegment can move the gap, so the head's physical index is recovered
					// from its logical position before its stored Length is reduced.
					int position = this.Segments.ToLogical(index);
					this.InsertSegment(position + 1, tail);
					index = this.Segments.ToPhysical(position);
					int next = this.Segments.NextPhysical(index);
					this.Segments.Storage[index].Length -= tail.Length;
					this.Segments.Storage[next].ShiftBy(this, delta);
					index = next;
				}
			}
			index = this.Segments.NextPhysical(index);
		}
	}
	internal void CollectStatistics(ref long counter1, ref long counter2, ref long counter3, ref long counter4, ref long counter5, ref long counter6, ref long counter7, ref long counter8, ref long counter9, ref long counter10, ref long counter11, ref double total1, ref double total2)
	{
		int count = this.SegmentCount();
		for (int i = 1; i < count; i++)
		{
			this.Segments.Storage[this.Segments.ToPhysical(i)].CollectStatistics(this, ref counter1, ref counter2, ref counter3, ref counter4, ref counter5, ref counter6, ref counter7, ref counter8, ref counter9, ref counter10, ref counter11, ref total1, ref total2);
		}
	}
	internal void NotifyRow(int row)
	{
	}
	void IStorageRelocator.MoveItems<T, TBlock>(ref FreeListArray<T, TBlock> values, T[] buffer, int start, int count, ref int position, int rangeStart, int rangeEnd)
	{
		this.Compact<T, TBlock>(ref values, buffer, start, count, ref position, rangeStart, rangeEnd);
	}
	/// <summary>
	/// Locates the row first so SegmentIndex is correct, then lets that segment fill probe; returns
	/// the segment's answer.
	/// </summary>
	internal bool RunProbe(int row, ref CellColumn.CellCursor cursor, ref CellColumn.Probe probe)
	{
		cursor.Row = row;
		this.Locate(ref cursor);
		return this.Segments.Storage[cursor.SegmentIndex].TryGetProbe(this, row, ref probe);
	}
}
