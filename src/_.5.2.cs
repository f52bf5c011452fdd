/*
 * Keeps a sheet's values at three levels: cell runs in bth (one sg_삋 per column), row runs in buf
 * and column entries in btk. A cell is resolved by checking those levels in that order, as 뺽 does.
 * 뼕 recomputes the cached bounding rectangles only when but is set. During that pass, 뼠 may move
 * wide blocks of cell runs into buf. The insert method shifts cells, runs, flags and dependent
 * collections right or down and fills the gap from its neighbours. Several change handlers reset
 * btu and set but before forwarding to bvi, so the next 뼕 call rebuilds the bounds.
 */
using System;
using System.Xml;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Charts;

internal partial class sg_썀 : sg_쏚, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, sg_옷, ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	/// <summary>
	/// Collapses wide, identical cell runs into row runs, and only when bth covers all 16384
	/// columns. For each set run in the last column, it walks left while each column holds a set
	/// run with the same value, cutting last to the shortest run. Returns true if any rows were
	/// moved into buf.
	/// </summary>
	private bool 뼠()
	{
		bool result = false;
		if (this.bth.Length == 16384)
		{
			int row = 0;
			while (row <= 1048575)
			{
				int first;
				int last;
				sg_졝 format;
				// An unset run in the last column cannot be collapsed, so scanning resumes after
				// it.
				if (!this.bth[16383].븹(row, out first, out last, out format))
				{
					row = last + 1;
					continue;
				}
				int column = 16383;
				bool differs = false;
				int runLast;
				sg_졝 runFormat;
				do
				{
					if (!this.bth[column - 1].븹(row, out first, out runLast, out runFormat) || runFormat != format)
					{
						// A block that stops at column 8192 or higher covers at most half the
						// columns and is left alone; scanning resumes after the run that broke the
						// match. Example: if columns 10000..16383 match and column 9999 differs,
						// column is 10000 and the rows are skipped. If the walk stops below 8192,
						// the block is collapsed instead.
						if (column >= 8192)
						{
							row = runLast + 1;
							differs = true;
						}
						break;
					}
					if (runLast < last)
					{
						last = runLast;
					}
					column--;
				}
				while (column != 0);
				if (differs)
				{
					continue;
				}
				// Columns 0..column-1 did not match, so they need explicit runs to keep their
				// resolved values once the shared value moves to buf. A run that already holds the
				// shared value is cleared. An unset run takes the old row value, or else the btk
				// entry, unless that equals the shared value.
				int start = row;
				do
				{
					int rowLast;
					sg_졝 rowFormat;
					// The block is handled in slices that each sit inside one buf run, so
					// rowFormat is constant per slice; end is the earlier of last and that run's
					// end.
					this.buf.븹(start, out first, out rowLast, out rowFormat);
					int end = Math.Min(last, rowLast);
					for (int j = 0; j < column; j++)
					{
						int current = start;
						while (current <= end)
						{
							this.bth[j].븹(current, out first, out runLast, out runFormat);
							int stop = Math.Min(end, runLast);
							if (runFormat == format)
							{
								this.bth[j].뺑(current, stop);
							}
							else if (runFormat == null)
							{
								runFormat = (rowFormat ?? this.btk[j]);
								if (runFormat != format)
								{
									this.bth[j].븹(current, stop, runFormat);
								}
							}
							current = stop + 1;
						}
					}
					start = end + 1;
				}
				while (start <= last);
				// The shared value becomes the row-level value for the block, and the matched
				// columns' cell runs are cleared because buf now supplies it.
				this.buf.븹(row, last, format);
				while (column < 16384)
				{
					this.bth[column++].뺑(row, last);
				}
				row = last + 1;
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Checks the column's last cell run. If it ends at row 1048575 and starts before row 524288,
	/// it covers more than half the rows, and its value is written through formats.븹 and stored in
	/// btk as the column-level entry.
	/// </summary>
	private void 븹(ref sg_삋 formats, int column)
	{
		int index = formats.빥(formats.뻞() - 1);
		if (formats.뺆()[index].비() == 1048575 && formats.뺆()[index].빏() < 524288)
		{
			sg_졝 format = formats.뺆()[index].븹();
			((sg_옡<sg_졝, sg_졝.xc>)format).빻();
			formats.븹(this, column, format);
			this.btk[column] = format;
			((sg_옡<sg_졝, sg_졝.xc>)format).빏();
		}
	}

	/// <summary>
	/// Returns the cached buu while but is clear; otherwise it clears but and buo and rebuilds the
	/// cached rectangles. bur bounds the bvk columns that hold entries. bus adds btt's extent and
	/// the cell runs. buq covers only runs for which bth[column].비 reports true. buv also adds the
	/// column and row stores and bug's area. The return value tells whether any extent was found.
	/// </summary>
	internal bool 뼕()
	{
		if (!this.but)
		{
			return this.buu;
		}
		this.buo = null;
		this.but = false;
		// The rectangle starts empty, with top and left past the grid and bottom and right at -1,
		// so any extent found replaces it; top <= bottom later tells whether anything was found.
		int top = 1048576;
		int left = 16384;
		int bottom = -1;
		int right = -1;
		sg_쏏[] columns = this.bvk;
		for (int i = 0; i < columns.Length; i++)
		{
			if (sg_썀.비(columns[i], ref top, ref bottom))
			{
				left = (right = i);
				int lastTop = 0;
				int lastBottom = 0;
				// Scanning right to left finds the last nonempty column, so only the columns
				// strictly between the two ends need the helper that merges their row spans.
				for (int k = columns.Length - 1; k > left; k--)
				{
					if (sg_썀.비(columns[k], ref lastTop, ref lastBottom))
					{
						right = k;
						if (lastTop < top)
						{
							top = lastTop;
						}
						if (lastBottom > bottom)
						{
							bottom = lastBottom;
						}
						for (int m = left + 1; m < right; m++)
						{
							sg_썀.븹(columns[m], ref top, ref bottom);
						}
						break;
					}
				}
				break;
			}
		}
		if (top <= bottom)
		{
			this.bur = new sg_읠(top, left, bottom, right);
		}
		else
		{
			this.bur = default(sg_읠);
		}
		// btt may widen the running bounds before cell runs are added. That result is saved so the
		// pass can restart from it.
		this.btt.비(ref top, ref left, ref bottom, ref right);
		int savedTop = top;
		int savedLeft = left;
		int savedBottom = bottom;
		int savedRight = right;
		bool retried = false;
		int formatTop;
		int formatLeft;
		int formatBottom;
		int formatRight;
		// Runs at most twice. If 뼠 moved runs into buf, the cell-run bounds from the first pass
		// are stale, so they are rebuilt once from the saved values.
		for (;;)
		{
			formatTop = top;
			formatLeft = left;
			formatBottom = bottom;
			formatRight = right;
			for (int column = 0; column < this.bth.Length; column++)
			{
				if (this.bth[column].뻞() != 0)
				{
					if (column < left)
					{
						left = column;
					}
					if (column > right)
					{
						right = column;
					}
					// Before each column's extent is added, its long bottom run may be promoted to
					// the column level.
					this.븹(ref this.bth[column], column);
					this.bth[column].빏(ref top, ref bottom);
					if (this.bth[column].비(ref formatTop, ref formatBottom))
					{
						if (column < formatLeft)
						{
							formatLeft = column;
						}
						if (column > formatRight)
						{
							formatRight = column;
						}
					}
				}
			}
			if (retried || !this.뼠())
			{
				break;
			}
			retried = true;
			top = savedTop;
			left = savedLeft;
			bottom = savedBottom;
			right = savedRight;
		}
		if (top <= bottom)
		{
			this.bus = new sg_읠(top, left, bottom, right);
		}
		else
		{
			this.bus = default(sg_읠);
		}
		if (formatTop <= formatBottom)
		{
			this.buq = new sg_읠(formatTop, formatLeft, formatBottom, formatRight);
		}
		else
		{
			this.buq = default(sg_읠);
		}
		// From here only buv's bounds grow, from btk, bti, buf and buc (the flag stores with 23),
		// and from bug's area after bug adjusts buq.
		this.btk.븹(ref left, ref right);
		this.bti.븹(ref left, ref right, 23);
		this.buf.빏(ref top, ref bottom);
		this.buc.븹(ref top, ref bottom, 23);
		if (this.bug != null)
		{
			this.bug.븹(ref this.buq);
			if (this.bug.bxj.빚 < top)
			{
				top = this.bug.bxj.빚;
			}
			if (this.bug.bxj.빰 < left)
			{
				left = this.bug.bxj.빰;
			}
			if (this.bug.bxj.빥 > bottom)
			{
				bottom = this.bug.bxj.빥;
			}
			if (this.bug.bxj.빻 > right)
			{
				right = this.bug.bxj.빻;
			}
		}
		// If only one dimension was found, the other is pinned to index 0. For example, a sheet
		// with only row entries gets a rectangle in column 0.
		if (bottom != -1 || right != -1)
		{
			if (bottom == -1)
			{
				top = (bottom = 0);
			}
			if (right == -1)
			{
				left = (right = 0);
			}
			this.buv = new sg_읠(top, left, bottom, right);
			return this.buu = true;
		}
		this.buv = default(sg_읠);
		return this.buu = false;
	}

	/// <summary>
	/// Resolves from the row level, then the column level, and ignores cell runs.
	/// </summary>
	internal sg_졝 뻈(int row, int column)
	{
		sg_졝 result;
		if ((result = this.buf[row]) == null)
		{
			result = this.btk[column];
		}
		return result;
	}

	/// <summary>
	/// Returns the cell value at (row, column) only when it differs from the value that buf or btk
	/// would supply. lastColumn is set to the last column to the right that shares the answer. If
	/// spans reports the column as not found, null is returned with that span's end. The scan stops
	/// at a different cell value, at a bvk entry reporting 뻞 for the row, or at the end of the btk
	/// run.
	/// </summary>
	internal sg_졝 븹(int row, int column, out int lastColumn, ref sg_쁪 spans)
	{
		int first;
		int last;
		bool found;
		spans.븹(column, out first, out last, out found);
		if (!found)
		{
			lastColumn = last;
			return null;
		}
		sg_졝 result = null;
		int current = column;
		first = 0;
		last = 16383;
		sg_졝 columnFormat = null;
		// btk's run limits only matter when the row has no row-level value; with one, the scan may
		// reach column 16383.
		sg_졝 rowFormat = this.buf[row];
		if (rowFormat == null)
		{
			this.btk.븹(column, out first, out last, out columnFormat);
		}
		if (column < this.bth.Length)
		{
			if (last > this.bth.Length - 1)
			{
				last = this.bth.Length - 1;
			}
			sg_졝 cellFormat = this.bth[column][row];
			result = cellFormat;
			if (result != null && result == (rowFormat ?? columnFormat))
			{
				result = null;
			}
			if (column < this.bvk.Length)
			{
				if (last > this.bvk.Length - 1)
				{
					last = this.bvk.Length - 1;
				}
				while (current < last && !this.bvk[current + 1].뻞(row))
				{
					if (cellFormat != this.bth[current + 1][row])
					{
						break;
					}
					current++;
				}
			}
			else
			{
				while (current < last && cellFormat == this.bth[current + 1][row])
				{
					current++;
				}
			}
		}
		else if (column < this.bvk.Length)
		{
			if (last > this.bvk.Length - 1)
			{
				last = this.bvk.Length - 1;
			}
			sg_쏏.qq state = default(sg_쏏.qq);
			while (current < last && !this.bvk[current + 1].빏(ref state, row))
			{
				current++;
			}
		}
		lastColumn = current;
		return result;
	}

	/// <summary>
	/// Returns the cell-run value only when it differs from the value inherited from buf or btk;
	/// otherwise it returns null. nextRow is the first row where the answer may change: the end of
	/// the cell run, cut to the end of the buf run when the cell value is set. Example: a cell run
	/// over rows 0..9 and a buf run over 0..4 give nextRow 5. Columns past bth give 1048576.
	/// </summary>
	internal sg_졝 비(int row, int column, out int nextRow)
	{
		if (column < this.bth.Length)
		{
			int first;
			int last;
			sg_졝 result;
			this.bth[column].븹(row, out first, out last, out result);
			nextRow = last + 1;
			if (result != null)
			{
				sg_졝 inherited;
				this.buf.븹(row, out first, out last, out inherited);
				if (last + 1 < nextRow)
				{
					nextRow = last + 1;
				}
				if (inherited == null)
				{
					inherited = this.btk[column];
				}
				if (result != inherited)
				{
					return result;
				}
			}
		}
		else
		{
			nextRow = 1048576;
		}
		return null;
	}

	/// <summary>
	/// Passes each run's value through update and writes the result back. When a new value equals
	/// the previous run's and the runs touch (previous end + 1 == start), the previous run is
	/// extended and this one removed. count and i then step back, so the run that slid into
	/// position i is handled next. Example: 0..4 A and 5..9 B, with B mapped to A, become 0..9 A.
	/// </summary>
	private void 븹(ref sg_삋 formats, sg_쟤 update)
	{
		int count = formats.뻞();
		sg_삋.bf[] runs = formats.뺆();
		sg_졝 previous = null;
		for (int i = 0; i < count; i++)
		{
			int index = formats.빥(i);
			sg_졝 format = runs[index].븹();
			update(ref format);
			runs[index].븹(format);
			if (previous == format)
			{
				int previousIndex = formats.빥(i - 1);
				if (runs[previousIndex].비() + 1 == runs[index].빏())
				{
					runs[previousIndex].븹(runs[index].비());
					formats.븹(i, 1, false);
					count--;
					i--;
				}
			}
			previous = format;
		}
		formats.뺑();
	}

	/// <summary>
	/// Applies update to the btk, buf and every bth column store.
	/// </summary>
	internal void 븹(sg_쟤 update)
	{
		this.븹(ref this.btk, update);
		this.븹(ref this.buf, update);
		for (int column = 0; column < this.bth.Length; column++)
		{
			this.븹(ref this.bth[column], update);
		}
	}

	/// <summary>
	/// Lookup order for a cell: its bth run, then buf's row value, then btk's column value. The
	/// insert code compares against this to decide whether an explicit cell value is needed.
	/// </summary>
	internal sg_졝 뺽(int row, int column)
	{
		if (column < this.bth.Length)
		{
			sg_졝 format;
			if ((format = this.bth[column][row]) != null)
			{
				return format;
			}
		}
		sg_졝 rowFormat;
		if ((rowFormat = this.buf[row]) != null)
		{
			return rowFormat;
		}
		return this.btk[column];
	}

	internal bool 븹(int row, out int lastRow, out sg_졝 format)
	{
		int firstRow;
		return this.buf.븹(row, out firstRow, out lastRow, out format);
	}

	internal sg_졝 뺑(int column)
	{
		return this.btk[column];
	}

	/// <summary>
	/// Same fallback order as 뺽, but through each store's 뺲 lookup.
	/// </summary>
	internal sg_졝 뺲(int row, int column)
	{
		if (column < this.bth.Length)
		{
			sg_졝 format;
			if ((format = this.bth[column].뺲(row)) != null)
			{
				return format;
			}
		}
		sg_졝 rowFormat;
		if ((rowFormat = this.buf.뺲(row)) != null)
		{
			return rowFormat;
		}
		return this.btk.뺲(column);
	}

	/// <summary>
	/// Resolves (row, column) and sets end to the last row, at most lastRow, over which that value
	/// holds. A set cell run wins. Otherwise lastRow is cut to the unset run's end, so a later cell
	/// run is not skipped, and the buf run or btk entry decides.
	/// </summary>
	internal sg_졝 븹(int row, int lastRow, int column, out int end)
	{
		if (column < this.bth.Length)
		{
			int first;
			int last;
			sg_졝 result;
			if (this.bth[column].븹(row, out first, out last, out result))
			{
				end = Math.Min(lastRow, last);
				return result;
			}
			if (last < lastRow)
			{
				lastRow = last;
			}
		}
		int rowFirst;
		int rowLast;
		sg_졝 format;
		this.buf.븹(row, out rowFirst, out rowLast, out format);
		if (format == null)
		{
			format = this.btk[column];
		}
		end = Math.Min(lastRow, rowLast);
		return format;
	}

	/// <summary>
	/// Moves row to the next row where the resolved value can change, which is the earlier of the
	/// cell-run boundary and buf's boundary. When the cell boundary is the very next row, buf need
	/// not be consulted.
	/// </summary>
	internal void 븹(ref int row, int column)
	{
		int next = 1048576;
		if (column < this.bth.Length)
		{
			next = this.bth[column].뺑(row);
			if (next == row + 1)
			{
				row = next;
				return;
			}
		}
		row = Math.Min(next, this.buf.뺑(row));
	}

	/// <summary>
	/// Widens top and bottom by the span that cells reports; 빥() minus one is taken as the last
	/// row, so a result of 0 leaves the bounds unchanged.
	/// </summary>
	private static void 븹(sg_쏏 cells, ref int top, ref int bottom)
	{
		int last = cells.빥() - 1;
		if (last >= 0)
		{
			if (last > bottom)
			{
				bottom = last;
			}
			int first = cells.빚();
			if (first < top)
			{
				top = first;
			}
		}
	}

	/// <summary>
	/// Adds delta to the level in the low three bits of each run over first..last, clamping to 0..7
	/// and keeping the other bits. Example: value 0x1D (level 5) with delta 4 clamps to level 7,
	/// giving 0x1F. Returns true if any level changed. The do-while handles one run even when first
	/// &gt; last.
	/// </summary>
	internal bool 븹(ref sg_삀 flags, int first, int last, int delta)
	{
		bool result = false;
		int current = first;
		do
		{
			int start;
			int end;
			int value;
			flags.븹(current, out start, out end, out value);
			if (end > last)
			{
				end = last;
			}
			int level = value & 7;
			int newLevel = level + delta;
			if (newLevel < 0)
			{
				newLevel = 0;
			}
			else if (newLevel > 7)
			{
				newLevel = 7;
			}
			if (level != newLevel)
			{
				result = true;
				flags.븹(current, end, (value & -8) | newLevel);
			}
			current = end + 1;
		}
		while (current <= last);
		return result;
	}

	private bool 뺧(int row, int column)
	{
		return column < this.bvk.Length && this.bvk[column].뻞(row);
	}

	private bool 뺜(int row, int column)
	{
		return column < this.bvk.Length && this.bvk[column].뻓(row);
	}

	/// <summary>
	/// True if any bvk column in the range reports entries in firstRow..lastRow; lastColumn is
	/// clamped so columns past bvk are ignored.
	/// </summary>
	private bool 빚(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (lastColumn >= this.bvk.Length)
		{
			lastColumn = this.bvk.Length - 1;
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			if (this.bvk[column].뺑(firstRow, lastRow))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if the cell has a bvk entry, or a cell value that differs from the inherited one.
	/// nextRow is lowered to the earliest row where either answer may change, so callers can skip
	/// ahead.
	/// </summary>
	private bool 븹(int row, int column, ref int nextRow)
	{
		if (column < this.bvk.Length)
		{
			int next;
			bool hasCell = this.bvk[column].븹(row, out next);
			if (next < nextRow)
			{
				nextRow = next;
			}
			if (hasCell)
			{
				return true;
			}
		}
		int formatNext;
		bool result = this.비(row, column, out formatNext) != null;
		if (formatNext < nextRow)
		{
			nextRow = formatNext;
		}
		return result;
	}

	/// <summary>
	/// True when the row is before the column's bvk end, or at or before the last row of its cell
	/// runs.
	/// </summary>
	private bool 뺑(int row, int column)
	{
		return (column < this.bvk.Length && row < this.bvk[column].빥()) || (column < this.bth.Length && row <= this.bth[column].뻈());
	}

	internal void 븹(sg_잗 name, SheetType type, SheetVisibility visibility, bool state)
	{
		this.btv = new sg_잗(ref name);
		this.븹(type);
		this.buw = visibility;
		this.btz = state;
	}

	internal void 븹(string name, SheetVisibility visibility)
	{
		this.btv = new sg_잗(name);
		this.buw = visibility;
	}

	internal void 비(SheetType type)
	{
		this.븹(type);
	}

	/// <summary>
	/// Forwards the area to bug with buj set for the duration of the call, then calls 뺧 unless bve
	/// is set.
	/// </summary>
	internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, bool affectsRows, bool affectsColumns, bool option)
	{
		if (this.bug != null)
		{
			this.buj = true;
			this.bug.븹(firstRow, firstColumn, lastRow, lastColumn, affectsRows, affectsColumns, option);
			this.buj = false;
		}
		if (!this.bve)
		{
			this.뺧();
		}
	}

	/// <summary>
	/// Returns the next column after column, capped at lastColumn + 1, where bti, btk, btj or bvk
	/// may change. Each store's 븹 advances next, and the smallest value wins. The bvk scan runs
	/// only when that leaves a gap, and it returns the first nonempty column inside it.
	/// </summary>
	internal int 뺆(int column, int lastColumn)
	{
		int result = lastColumn + 1;
		int next = column;
		if (this.bti.븹(ref next) && next < result)
		{
			result = next;
		}
		next = column;
		if (this.btk.븹(ref next) && next < result)
		{
			result = next;
		}
		next = column;
		if (this.btj.븹(ref next) && next < result)
		{
			result = next;
		}
		if (result > column + 1)
		{
			sg_쏏[] columns = this.bvk;
			for (;;)
			{
				column++;
				if (column >= columns.Length || column >= result)
				{
					break;
				}
				if (columns[column].빥() != 0)
				{
					return column;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Row counterpart for one column: the earliest next boundary among bth[column], buc, buf, bud
	/// and the column's cells, capped at lastRow + 1.
	/// </summary>
	internal int 븹(int column, int row, int lastRow)
	{
		int result = lastRow + 1;
		int next = row;
		if (column < this.bth.Length && this.bth[column].븹(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (this.buc.븹(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (this.buf.븹(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (this.bud.븹(ref next) && next < result)
		{
			result = next;
		}
		if (result > row + 1)
		{
			sg_쏏 cells = base[column];
			if (cells.빥() > row)
			{
				next = cells.뻩(row + 1);
				if (next < result)
				{
					result = next;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Opens firstRow..lastRow by firstColumn..lastColumn, shifting content right for
	/// InsertShiftDirection.Right and down otherwise. Whole-column or whole-row inserts also shift
	/// the column-level or row-level stores and their lists. Partial inserts move cells and rebuild
	/// cell runs so each resolved value follows its cell. Gap cells take the value before the gap,
	/// combined through 빥 with the value after it.
	/// </summary>
	internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, InsertShiftDirection direction)
	{
		int columnCount = lastColumn - firstColumn + 1;
		int rowCount = lastRow - firstRow + 1;
		int rowShift = 0;
		int columnShift = 0;
		if (direction == InsertShiftDirection.Right)
		{
			// The shift is reported over the affected rows out to column 32767 before anything
			// moves.
			this.븹(firstRow, firstColumn, lastRow, 32767, false, true, true);
			columnShift = columnCount;
			// rowCount 1048576 means whole columns are inserted, so the column-level stores shift
			// as well.
			if (rowCount == 1048576)
			{
				this.btj.뺆(firstColumn, columnCount);
				this.bti.뺆(firstColumn, columnCount);
				this.bti.븹(firstColumn, lastColumn, 8, false);
				this.btx.비(false);
				this.btk.븹(firstColumn, columnCount, this.bvi.뾤(), this.btk[firstColumn]);
				for (int i = 0; i < this.bup.뺜(); i++)
				{
					this.bup[i].비(firstColumn, columnCount);
				}
				this.bux.빚(firstColumn, columnCount);
				// Moves bvk entries right by columnCount, starting from the rightmost nonempty
				// column so nothing is overwritten. Each moved entry gets its dfh updated and
				// leaves a new sg_쏏 behind. base.븹 is called first when the target index is past
				// the array.
				for (int column = this.bvk.Length - 1; column >= firstColumn; column--)
				{
					if (this.bvk[column].빥() != 0)
					{
						if (column + columnCount >= this.bvk.Length)
						{
							base.븹(column + columnCount);
						}
						do
						{
							sg_쏏 cells = this.bvk[column];
							cells.dfh = column + columnCount;
							this.bvk[column + columnCount] = cells;
							this.bvk[column] = new sg_쏏(this, column);
							column--;
						}
						while (column >= firstColumn);
						break;
					}
				}
				bool copyFormats = false;
				// When bth[firstColumn-1].빻() is false, each new column copies the runs of the
				// column before it.
				if (firstColumn != 0 && firstColumn <= this.bth.Length && !this.bth[firstColumn - 1].빻())
				{
					this.비(lastColumn);
					copyFormats = true;
				}
				// Cell runs that would pass column 16383 have no destination; columns after
				// lastMoved get 뺲 and the rest are copied right. Example: with 16384 columns and 3
				// inserted, lastMoved is 16380.
				int lastMoved = this.bth.Length - 1;
				if (lastMoved + columnCount > 16383)
				{
					lastMoved = 16383 - columnCount;
				}
				for (int column = lastMoved + 1; column < this.bth.Length; column++)
				{
					this.bth[column].뺲();
				}
				if (lastMoved >= firstColumn)
				{
					this.비(lastColumn + 1 + (lastMoved - firstColumn));
					sg_쇠.븹((Array)this.bth, firstColumn, (Array)this.bth, lastColumn + 1, lastMoved - firstColumn + 1);
				}
				int lastInserted = Math.Min(this.bth.Length - 1, lastColumn);
				for (int column = firstColumn; column <= lastInserted; column++)
				{
					this.bth[column] = default(sg_삋);
					if (copyFormats)
					{
						this.bth[column].븹(ref this.bth[column - 1]);
						if (column == firstColumn)
						{
							int row = 0;
							while (row <= 1048575)
							{
								int end;
								// Walks the first new column run by run, with end set to the
								// shorter of the runs on both sides of the gap. Only combined
								// values that differ from the copied one are written.
								sg_졝 leftFormat = this.븹(row, 1048575, column, out end);
								int rightEnd;
								sg_졝 rightFormat = this.븹(row, 1048575, lastColumn + 1, out rightEnd);
								end = Math.Min(end, rightEnd);
								sg_졝 merged = leftFormat.빥(rightFormat);
								if (merged != leftFormat)
								{
									this.bth[column].븹(row, end, merged);
								}
								row = end + 1;
							}
						}
					}
					else
					{
						this.bth[column].븹(this.bvi.뾤(), (sg_졝)null, 1048575);
					}
				}
			}
			else
			{
				// Partial-height insert. bvk cells in columns after the gap are taken from column
				// - columnCount, working right to left. Rows the source did not fill are passed to
				// 븹.
				for (int column = Math.Min(this.bvk.Length + columnCount - 1, 16383); column > lastColumn; column--)
				{
					int moved = 0;
					sg_쏏 source = this.bvk[column - columnCount];
					int sourceLast = Math.Min(lastRow, source.빥() - 1);
					if (sourceLast >= firstRow && source.뺑(firstRow, sourceLast))
					{
						moved = sourceLast - firstRow + 1;
						sg_쏏 target = base.비(column)[column];
						target.븹(source, firstRow, firstRow, moved, moved, false, true, (sg_썋.쌔)null, false, false, true);
						target.빏(firstRow, sourceLast);
					}
					if (moved < rowCount && column < this.bvk.Length)
					{
						this.bvk[column].븹(firstRow + moved, rowCount - moved, false);
					}
				}
				// Rewrites cell runs in the shifted rows so each column resolves to what the
				// column columnCount before it resolved to. A value is written only where the
				// current result differs.
				for (int column = Math.Min(Math.Max(this.bth.Length - 1, this.btk.뻈()) + columnCount, 16383); column > lastColumn; column--)
				{
					if (column < this.bth.Length)
					{
						this.bth[column].뺑(firstRow, lastRow);
					}
					int row = firstRow;
					while (row <= lastRow)
					{
						int targetNext = row;
						this.븹(ref targetNext, column);
						int sourceNext = row;
						this.븹(ref sourceNext, column - columnCount);
						int next = Math.Min(targetNext, sourceNext);
						sg_졝 format = this.뺽(row, column - columnCount);
						if (this.뺽(row, column) != format)
						{
							this.비(column);
							this.bth[column].븹(row, Math.Min(next - 1, lastRow), format);
						}
						row = next;
					}
				}
				// Fills the gap. At column 0 it takes the row value or btk.뻓(); elsewhere it takes
				// the previous column's value, and the first gap column combines that with the
				// column after the gap.
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					if (column < this.bvk.Length)
					{
						this.bvk[column].븹(firstRow, rowCount, false);
					}
					if (column < this.bth.Length)
					{
						this.bth[column].뺑(firstRow, lastRow);
					}
					for (int row = firstRow; row <= lastRow; row++)
					{
						sg_졝 format;
						if (firstColumn == 0)
						{
							format = this.buf[row];
							if (format == null)
							{
								format = this.btk.뻓();
							}
						}
						else
						{
							format = this.뺽(row, column - 1);
							if (column == firstColumn)
							{
								format = format.빥(this.뺽(row, lastColumn + 1));
							}
						}
						if (this.뺽(row, column) != format)
						{
							this.비(column);
							this.bth[column][row] = format;
						}
					}
				}
			}
			this.btl.븹(firstRow, firstColumn, lastRow, 16383, rowShift, columnShift);
			this.btm.븹(firstRow, firstColumn, lastRow, 16383, rowShift, columnShift);
			new sg_썋.쌟(this, firstRow, firstColumn, lastRow, 16383, rowShift, columnShift).비();
			// btl and btm entries for the new cells are reset and then copied from the column
			// before the gap.
			if (firstColumn > 0)
			{
				this.btl.븹(firstRow, firstColumn, lastRow, lastColumn);
				this.btl.븹((sg_썋.쌔)null, this.btl, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
				this.btm.븹(firstRow, firstColumn, lastRow, lastColumn);
				this.btm.븹((sg_썋.쌔)null, this.btm, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
			}
			// A right shift affects everything to the end of those rows, so lastColumn widens to
			// 16383 for the calls that follow.
			lastColumn = 16383;
		}
		else
		{
			this.븹(firstRow, firstColumn, 1048575, lastColumn, true, false, true);
			rowShift = rowCount;
			// columnCount 16384 means whole rows are inserted, so the row-level stores and lists
			// shift as well.
			if (columnCount == 16384)
			{
				this.bud.뺆(firstRow, rowCount);
				this.buc.뺆(firstRow, rowCount);
				this.buc.븹(firstRow, lastRow, 8, false);
				this.btx.븹(false);
				sg_졝 rowFormat = this.buf[firstRow];
				if (rowFormat == null)
				{
					rowFormat = this.샘();
				}
				this.buf.븹(firstRow, rowCount, this.bvi.뾤(), rowFormat);
				for (int i = 0; i < this.bup.뺜(); i++)
				{
					this.bup[i].빚(firstRow, rowCount);
				}
				this.btq.빥(firstRow, rowCount);
			}
			int lastFormattedRow = this.buf.뻈();
			// When rows are whole or sit after every buf run, inserting rows into each column's
			// runs is enough, seeded with the value resolved at firstRow. Otherwise values are
			// moved down row by row.
			bool insertRuns = columnCount == 16384 || lastFormattedRow < 0 || lastFormattedRow < firstRow - 1;
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				if (insertRuns)
				{
					if (column < this.bth.Length)
					{
						this.bth[column].븹(firstRow, rowCount, this.bvi.뾤(), this.뺽(firstRow, column));
					}
				}
				else
				{
					// Copies resolved values down by rowCount, bottom-up from the last row in use
					// so no source is overwritten. Rows that would pass 1048575 are dropped. An
					// explicit value is set only where the destination would otherwise differ.
					int row = 1048575 - rowCount;
					int lastUsed = Math.Max((column < this.bth.Length) ? this.bth[column].뻈() : -1, lastFormattedRow);
					if (lastUsed < row)
					{
						row = lastUsed;
					}
					if (row >= firstRow)
					{
						this.비(column);
						do
						{
							sg_졝 format = this.뺽(row, column);
							this.bth[column][row + rowCount] = null;
							if (this.뺽(row + rowCount, column) != format)
							{
								this.bth[column][row + rowCount] = format;
							}
						}
						while (--row >= firstRow);
					}
					// Gap value: the value above (or btk's entry when firstRow is 0), combined
					// through 빥 with the value below the gap.
					sg_졝 fill = ((firstRow != 0) ? this.뺽(firstRow - 1, column) : this.btk[column]).빥(this.뺽(lastRow + 1, column));
					if (column < this.bth.Length)
					{
						this.bth[column].뺑(firstRow, lastRow);
					}
					for (row = firstRow; row <= lastRow; row++)
					{
						if (this.뺽(row, column) != fill)
						{
							this.비(column);
							this.bth[column][row] = fill;
						}
					}
				}
				if (column < this.bvk.Length && firstRow < this.bvk[column].빥())
				{
					this.bvk[column].븹(firstRow, rowShift);
				}
			}
			this.btl.븹(firstRow, firstColumn, 1048575, lastColumn, rowShift, columnShift);
			this.btm.븹(firstRow, firstColumn, 1048575, lastColumn, rowShift, columnShift);
			new sg_썋.쌟(this, firstRow, firstColumn, 1048575, lastColumn, rowShift, columnShift).비();
			if (firstRow > 0)
			{
				this.btl.븹(firstRow, firstColumn, lastRow, lastColumn);
				this.btl.븹((sg_썋.쌔)null, this.btl, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
				this.btm.븹(firstRow, firstColumn, lastRow, lastColumn);
				this.btm.븹((sg_썋.쌔)null, this.btm, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
			}
			lastRow = 1048575;
		}
		this.btt.븹(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		this.buz.븹(firstRow, firstColumn, lastRow, lastColumn, rowShift, columnShift);
		if (this.bsv != null)
		{
			this.bsv.븹(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1, rowShift, columnShift);
		}
		this.뾎(firstRow, lastRow);
		this.비(firstColumn, lastColumn, true);
	}

	/// <summary>
	/// True when no bvk column in the area has entries and btt.비 reports false.
	/// </summary>
	internal bool 빏(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int last = Math.Min(lastColumn, this.bvk.Length - 1);
		for (int column = firstColumn; column <= last; column++)
		{
			if (this.bvk[column].뺑(firstRow, lastRow))
			{
				return false;
			}
		}
		return !this.btt.비(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal bool 빻(int row, int column)
	{
		return this.빥(row) && this.빻(column);
	}

	internal bool 뺆(int column)
	{
		return (this.bti[column] & 8) != 0;
	}

	/// <summary>
	/// True when bit 8 of the column's bti value is clear and its btj value is nonzero.
	/// </summary>
	internal bool 빻(int column)
	{
		return (this.bti[column] & 8) == 0 && this.btj[column] != 0;
	}

	internal bool 빰(int firstColumn, int lastColumn)
	{
		return this.븹(ref this.bti, ref this.btj, firstColumn, lastColumn);
	}

	internal bool 빥(int firstRow, int lastRow)
	{
		return this.븹(ref this.buc, ref this.bud, firstRow, lastRow);
	}

	/// <summary>
	/// True if some index in first..last has bit 8 clear in flags and a nonzero entry in values.
	/// Flag runs with bit 8 set are skipped whole.
	/// </summary>
	private bool 븹(ref sg_삀 flags, ref sg_삀 values, int first, int last)
	{
		do
		{
			int start;
			int end;
			int value;
			flags.븹(first, out start, out end, out value);
			int current = first;
			first = end + 1;
			if ((value & 8) == 0)
			{
				int stop = Math.Min(last, end);
				do
				{
					values.븹(current, out start, out end, out value);
					if (value != 0)
					{
						return true;
					}
					current = end + 1;
				}
				while (current <= stop);
			}
		}
		while (first <= last);
		return false;
	}

	internal bool 빚(int row, int column)
	{
		return this.btt.빚(row, column);
	}

	internal bool 빏(int row, int column)
	{
		return this.btt.빏(row, column);
	}

	internal bool 비(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return this.btt.빏(firstRow, firstColumn, lastRow, lastColumn);
	}

	internal bool 비(int row, int column)
	{
		return this.btt.비(row, column);
	}

	internal bool 빰(int row)
	{
		return (this.buc[row] & 8) != 0;
	}

	internal bool 빥(int row)
	{
		return (this.buc[row] & 8) == 0;
	}

	internal void 븹(IChart chart, sg_왍 change)
	{
		this.btu = 0L;
		this.bvi.븹(chart, change);
	}

	/// <summary>
	/// but is set only when range.촁() is false. For 윙 and 빻 changes, the first area's 뽢() is given
	/// the range before bvi.
	/// </summary>
	internal void 븹(sg_퐂 range, sg_왣 change)
	{
		if (!range.촁())
		{
			this.btu = 0L;
			this.but = true;
		}
		if (change == sg_왣.윙 || change == sg_왣.빻)
		{
			range[0].뽢().비(range);
		}
		this.bvi.븹(range, change);
	}

	internal void 비(bool refresh)
	{
		this.btu = 0L;
		if (refresh && this.btz)
		{
			this.뻴();
		}
	}

	internal void 븹(sg_퐂 range, bool flag, sg_퐮.ane kind)
	{
		switch (kind)
		{
		case sg_퐮.ane.빏:
			this.빻((sg_팦.eu)(object)range);
			break;
		case sg_퐮.ane.빥:
			this.btm.비((sg_팦.eu)(object)range);
			break;
		}
		for (int i = 0; i < this.bup.뺜(); i++)
		{
			this.bup[i].븹(range, flag);
		}
	}

	internal void 븹(IRange range, sg_왘 change)
	{
		// Resetting btu and setting but makes the next 뼕 call rebuild the cached bounds.
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(range, change);
	}

	internal void 븹(IRange range)
	{
		this.뺲();
		this.븹(range, sg_왘.Exceptions);
	}

	internal void 뼊()
	{
		for (int i = 0; i < this.bup.뺜(); i++)
		{
			this.bup[i].빰();
		}
	}

	internal void 븹(sg_왮 change)
	{
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(this, change);
	}

	internal void 빥(int first, int last, bool flag)
	{
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(this, first, last, flag);
	}

	internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
	{
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(this, firstRow, firstColumn, lastRow, lastColumn, flag);
	}

	internal void 븹(ref sg_읠 area, bool flag)
	{
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(this, area.뺽(), area.뼕(), area.뺲(), area.뼊(), flag);
	}

	internal void 븹(sg_썀.li item, sg_욥 change)
	{
		this.btu = 0L;
		this.but = true;
		this.bvi.븹(item, change);
	}

	internal void 뻿()
	{
		// 65279 masks out bit 0x100 from buc entries. When the last row's entry differs from 뻓(),
		// buc.븹 is called with index 0 and that entry; bud is compared unmasked.
		int mask = 65279;
		if ((this.buc[1048575] & mask) != (this.buc.뻓() & mask))
		{
			this.buc.븹((sg_썀)null, 0, this.buc[1048575]);
		}
		if (this.bud[1048575] != this.bud.뻓())
		{
			this.bud.븹((sg_썀)null, 0, this.bud[1048575]);
		}
	}

	internal void 빚(sg_쎂 record)
	{
		// Takes the low 7 bits of 뻞(16). Only indices 8..63 are mapped through sg_쑴.빏 into bvb;
		// others leave it unchanged.
		int index = record.뻞(16) & 127;
		if (index >= 8)
		{
			if (index <= 63)
			{
				this.bvb = sg_쑴.빏(index);
			}
		}
	}

	internal void 뼊(sg_셆 reader)
	{
		sg_썀.ly state = new sg_썀.ly();
		state.cpe = reader;
		state.비 = this;
		// The sheet type is set to Chart before the chartsheet element is read through state's
		// callback.
		this.븹(SheetType.Chart);
		state.cpe.븹("chartsheet", sg_섄.쁟, new SimpleCallback(state.븹));
		state.cpe.뼶().븹((sg_팦.eu.ev.ew)this);
	}

	internal void 뼫(XmlPartWriter writer)
	{
		XmlWriter xmlWriter = writer.GetXmlWriter();
		xmlWriter.WriteStartElement("chartsheet", sg_섄.뽢);
		xmlWriter.WriteAttributeString("xmlns", "r", null, sg_섄.뿼);
		// 뼕 refreshes the cached bounds before the child elements are written.
		this.뼕();
		this.뼊(writer);
		this.뻿(writer);
		this.뻴(writer);
		this.뺧(writer);
		this.쁵().븹(writer, (string)null, true);
		this.쁵().븹(writer, (string)null);
		this.뺜(writer);
		this.뻩().븹(writer);
		xmlWriter.WriteEndElement();
		writer.GetPackageWriter().븹((sg_팦.eu.ev.ew)this);
	}

	internal void 븹(sg_셆 reader, bool state, sg_쌵.dw options)
	{
		sg_썀.lz context = new sg_썀.lz();
		context.cpf = reader;
		context.cpg = this;
		context.cph = options;
		((sg_윴)this).븹(true);
		this.btz = state;
		// buj stays set while the worksheet element is read, and is cleared once the reader's 뼶()
		// has received this sheet.
		this.buj = true;
		this.쀳();
		context.cpf.뽸();
		context.cpf.븹("worksheet", new string[]
		{
			sg_섄.쁟,
			sg_섄.뿱
		}, new SimpleCallback(context.빏));
		context.cpf.뼶().븹((sg_팦.eu.ev.ew)this);
		this.buj = false;
	}

	private void 뻿(sg_셆 reader)
	{
		sg_썀.ma context = new sg_썀.ma();
		context.cpi = reader;
		context.cpj = this;
		context.cpi.븹(new SimpleCallback(context.비));
	}

	private void 뼠(XmlPartWriter writer)
	{
		// Only a writer with a tracker emits this block. It writes an extLst/ext wrapper with the
		// x14 namespace and a fixed uri, and the tracker writes inside x14:conditionalFormattings.
		if (writer.HasTracker())
		{
			writer.WriteStartElement("extLst");
			writer.WriteStartElement("ext");
			writer.GetXmlWriter().WriteAttributeString("xmlns", "x14", null, sg_섄.뾺);
			writer.WriteAttribute("uri", "{78C0D931-6437-407d-A8EE-F0AAD7539E65}");
			writer.WriteStartElement("x14", "conditionalFormattings");
			writer.GetTracker().븹(writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
