using System;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// Returns the next accepted cell right of (row, column), continuing at column 0 of later rows
	/// and at row 0 after the last row; after a full circuit with no other cell accepted it returns
	/// (row, column) itself. nextRow is where to go once the current row is done: row + 1 at first,
	/// then 1048576 lowered to the end of every format run met, so a block of identical rows is
	/// passed in one step once one of them is wholly rejected. Example: rows 10-19 share one row
	/// format, no cell block has a run boundary inside them and every cell of row 10 is locked: the
	/// walk goes straight from row 10 to row 20.
	/// </summary>
	internal CellAddress NextCellInRow(int row, int column)
	{
		int currentRow = row;
		int currentColumn = column;
		// Locked cells are only rejected while GetProtectContents is true; otherwise only the
		// bit-8 flags are tested.
		bool checkLocked = this.GetProtectContents();
		int first;
		int last;
		int nextRow = currentRow + 1;
		CellFormat rowStyle = null;
		// Columns above lastBlock have no cell-block runs at or after the current row and are
		// judged by the row format or the column style alone.
		int lastBlock = -1;
		if (checkLocked)
		{
			lastBlock = cellBlocks.Length - 1;
			rowStyle = cellFormats.GetFormat(currentRow);
		}
		// wrapped is set once the walk passes the end of the sheet, so the start can only be
		// reached again after it.
		bool wrapped = false;
		while (true)
		{
			int candidate = currentColumn + 1;
			if (candidate > 16383)
			{
				candidate = 0;
				// After a wrap, finishing a row block that holds the starting row means every
				// other cell was rejected.
				if (wrapped && currentRow <= row && nextRow > row)
				{
					return new CellAddress(row, column);
				}
				currentRow = nextRow;
				nextRow = 1048576;
				if (currentRow <= 1048575)
				{
					// Rows only grow until the next wrap, so cell-block columns that end above the
					// new row can be dropped for good.
					while (lastBlock >= 0 && cellBlocks[lastBlock].GetLastIndex() < currentRow)
					{
						lastBlock--;
					}
				}
				else
				{
					// Past the last row the walk restarts at row 0, where every cell-block column
					// counts again.
					currentRow = 0;
					wrapped = true;
					if (checkLocked)
					{
						lastBlock = cellBlocks.Length - 1;
					}
				}
				if (checkLocked)
				{
					// The row-format run gives the row format and the last row that shares it,
					// which caps nextRow.
					cellFormats.GetRun(currentRow, out first, out last, out rowStyle);
					if (last + 1 < nextRow)
					{
						nextRow = last + 1;
					}
				}
			}
			currentColumn = candidate;
			if (checkLocked)
			{
				CellFormat style;
				// A cell-level format decides first; without one the row format applies, and
				// without that the column style.
				if (currentColumn <= lastBlock)
				{
					cellBlocks[currentColumn].GetRun(currentRow, out first, out last, out style);
					if (last + 1 < nextRow)
					{
						nextRow = last + 1;
					}
					if (style != null)
					{
						if (style.Locked())
						{
							continue;
						}
					}
					else
					{
						style = rowStyle;
						if (style == null)
						{
							columnStyles.GetRun(currentColumn, out first, out last, out style);
						}
						if (style.Locked())
						{
							continue;
						}
					}
				}
				else if (rowStyle != null)
				{
					// Beyond lastBlock every remaining column resolves to this row format, so a
					// locked one rejects the rest of the row: column 16383 makes the next step
					// move to the next row.
					if (rowStyle.Locked())
					{
						currentColumn = 16383;
						continue;
					}
				}
				else
				{
					// Without a row format, a locked column-style run is rejected as a whole by
					// jumping to its last column.
					columnStyles.GetRun(currentColumn, out first, out last, out style);
					if (style.Locked())
					{
						currentColumn = last;
						continue;
					}
				}
			}
			int flags;
			// A row with bit 8 set in rowFlags ends the row and sends nextRow past its whole flag
			// run; a column with bit 8 set jumps to the end of its flag run.
			rowFlags.FindRun(currentRow, out first, out last, out flags);
			if ((flags & 8) == 0)
			{
				columnFlags.FindRun(currentColumn, out first, out last, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				currentColumn = last;
			}
			else
			{
				nextRow = last + 1;
				currentColumn = 16383;
			}
		}
		return new CellAddress(currentRow, currentColumn);
	}

	/// <summary>
	/// Mirror of NextCellInRow moving left: it continues at column 16383 of earlier rows and at row
	/// 1048575 above row 0, and returns (row, column) after a fruitless full circuit. nextRow
	/// counts down, starting at row - 1, reset to -1 on each row change and raised to first - 1 of
	/// every run met. It does not trim cellBlocks per row; columns are compared with
	/// cellBlocks.Length instead.
	/// </summary>
	internal CellAddress PreviousCellInRow(int row, int column)
	{
		int currentRow = row;
		int currentColumn = column;
		bool checkLocked = this.GetProtectContents();
		int first;
		int last;
		int nextRow = currentRow - 1;
		CellFormat rowStyle = null;
		if (checkLocked)
		{
			rowStyle = cellFormats.GetFormat(currentRow);
		}
		// Set when the walk passes above row 0; only then may the starting row end the search.
		bool wrapped = false;
		while (true)
		{
			int candidate = currentColumn - 1;
			if (candidate < 0)
			{
				candidate = 16383;
				// After a wrap, a finished row block that contains the starting row ends the
				// search at the start.
				if (wrapped && currentRow >= row && nextRow < row)
				{
					return new CellAddress(row, column);
				}
				currentRow = nextRow;
				nextRow = -1;
				if (currentRow < 0)
				{
					currentRow = 1048575;
					wrapped = true;
				}
				if (checkLocked)
				{
					cellFormats.GetRun(currentRow, out first, out last, out rowStyle);
					if (first - 1 > nextRow)
					{
						nextRow = first - 1;
					}
				}
			}
			currentColumn = candidate;
			if (checkLocked)
			{
				CellFormat style;
				bool decided = false;
				// Only columns inside cellBlocks can carry a cell-level format; decided records
				// that one was found and was not locked.
				if (currentColumn < cellBlocks.Length)
				{
					cellBlocks[currentColumn].GetRun(currentRow, out first, out last, out style);
					if (first - 1 > nextRow)
					{
						nextRow = first - 1;
					}
					if (style != null)
					{
						if (style.Locked())
						{
							continue;
						}
						decided = true;
					}
				}
				if (!decided)
				{
					if (rowStyle != null)
					{
						if (rowStyle.Locked())
						{
							// Columns at or past cellBlocks.Length all resolve to this locked row
							// format, so the walk jumps back to cellBlocks.Length. Example: with
							// 40 block columns and currentColumn 9000, the next candidate is
							// column 39.
							if (currentColumn > cellBlocks.Length)
							{
								currentColumn = cellBlocks.Length;
							}
							continue;
						}
					}
					else
					{
						columnStyles.GetRun(currentColumn, out first, out last, out style);
						if (style.Locked())
						{
							if (currentColumn > cellBlocks.Length)
							{
								// A locked column-style run is skipped down to its first column,
								// but never below cellBlocks.Length, since cell-level formats can
								// differ there.
								currentColumn = Math.Max(first, cellBlocks.Length);
							}
							continue;
						}
					}
				}
			}
			int flags;
			// A row with bit 8 set moves nextRow above its flag run and ends the row through
			// column 0; a column with bit 8 set jumps to the first column of its run.
			rowFlags.FindRun(currentRow, out first, out last, out flags);
			if ((flags & 8) == 0)
			{
				columnFlags.FindRun(currentColumn, out first, out last, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				currentColumn = first;
			}
			else
			{
				nextRow = first - 1;
				currentColumn = 0;
			}
		}
		return new CellAddress(currentRow, currentColumn);
	}

	/// <summary>
	/// Returns the next accepted cell below (row, column), continuing at row 0 of later columns and
	/// at column 0 after the last column, or (row, column) itself after a fruitless full circuit.
	/// nextRow is the next row to test and jumps past runs rejected as a whole. nextColumn is where
	/// to go when the column ends; for columns without cell blocks it is lowered to the end of
	/// their column-style run, so such columns, all resolving alike, are passed together.
	/// </summary>
	internal CellAddress NextCellInColumn(int row, int column)
	{
		int currentRow = row;
		int nextRow = currentRow + 1;
		int currentColumn = column;
		bool checkLocked = this.GetProtectContents();
		int first;
		int last;
		CellFormat columnStyle = null;
		// Row at which the column's cellBlocks entry must be read again; 1048576 means never, as
		// for columns past lastBlock or when contents are not protected.
		int blockRow = 1048576;
		bool wrapped = false;
		int lastBlock = -1;
		int nextColumn = currentColumn + 1;
		if (checkLocked)
		{
			lastBlock = cellBlocks.Length - 1;
			if (currentColumn <= lastBlock)
			{
				blockRow = 0;
			}
			columnStyle = columnStyles.GetFormat(currentColumn);
		}
		while (true)
		{
			currentRow = nextRow;
			if (currentRow > 1048575)
			{
				currentRow = 0;
				// After a wrap, finishing a column block that holds the starting column means
				// every other cell was rejected.
				if (wrapped && currentColumn <= column && nextColumn > column)
				{
					return new CellAddress(row, column);
				}
				currentColumn = nextColumn;
				nextColumn = 16384;
				if (currentColumn > 16383)
				{
					currentColumn = 0;
					wrapped = true;
				}
				if (checkLocked)
				{
					// A column with cell blocks is left one column at a time, since its cells can
					// differ from those of its neighbours.
					if (currentColumn <= lastBlock)
					{
						blockRow = 0;
						nextColumn = currentColumn + 1;
					}
					else
					{
						blockRow = 1048576;
					}
					columnStyles.GetRun(currentColumn, out first, out last, out columnStyle);
					if (last + 1 < nextColumn)
					{
						nextColumn = last + 1;
					}
				}
			}
			if (checkLocked)
			{
				CellFormat style;
				bool decided = false;
				// Once currentRow reaches blockRow the block run here is read and blockRow moved
				// past it. A locked run is skipped whole through nextRow; an unlocked one is
				// accepted, and blockRow drops to the next row so that the following step reads
				// the block again.
				if (currentRow >= blockRow)
				{
					cellBlocks[currentColumn].GetRun(currentRow, out first, out last, out style);
					blockRow = last + 1;
					if (style != null)
					{
						nextRow = blockRow;
						if (style.Locked())
						{
							continue;
						}
						blockRow = currentRow + 1;
						decided = true;
					}
				}
				if (!decided)
				{
					// Without a cell-level format the row-format run decides, then the column
					// style; nextRow goes to whichever of the block run or the row run ends first.
					cellFormats.GetRun(currentRow, out first, out last, out style);
					nextRow = Math.Min(blockRow, last + 1);
					if (style != null)
					{
						if (style.Locked())
						{
							continue;
						}
					}
					else if (columnStyle.Locked())
					{
						continue;
					}
				}
			}
			int flags;
			// A column with bit 8 set ends at once (nextRow 1048576) and nextColumn moves past its
			// flag run; a row run with bit 8 set is skipped through nextRow.
			columnFlags.FindRun(currentColumn, out first, out last, out flags);
			if ((flags & 8) == 0)
			{
				rowFlags.FindRun(currentRow, out first, out last, out flags);
				nextRow = last + 1;
				if ((flags & 8) != 0)
				{
					continue;
				}
				break;
			}
			nextColumn = last + 1;
			nextRow = 1048576;
		}
		return new CellAddress(currentRow, currentColumn);
	}

	/// <summary>
	/// Mirror of NextCellInColumn moving up: rows count down from row - 1, the walk continues at
	/// row 1048575 of earlier columns and at column 16383 before column 0, and returns (row,
	/// column) after a fruitless full circuit. blockRow is the row at which the column's cellBlocks
	/// entry must be read again as currentRow falls; -1 means never.
	/// </summary>
	internal CellAddress PreviousCellInColumn(int row, int column)
	{
		int currentRow = row;
		int nextRow = currentRow - 1;
		int currentColumn = column;
		bool checkLocked = this.GetProtectContents();
		int first;
		int last;
		CellFormat columnStyle = null;
		int blockRow = -1;
		int nextColumn = currentColumn - 1;
		int lastBlock = -1;
		bool wrapped = false;
		if (checkLocked)
		{
			columnStyle = columnStyles.GetFormat(currentColumn);
			lastBlock = cellBlocks.Length - 1;
			if (currentColumn <= lastBlock)
			{
				blockRow = 1048575;
			}
		}
		while (true)
		{
			currentRow = nextRow;
			if (currentRow < 0)
			{
				currentRow = 1048575;
				// After a wrap, finishing a column block that holds the starting column ends the
				// search at the start.
				if (wrapped && currentColumn >= column && nextColumn < column)
				{
					return new CellAddress(row, column);
				}
				currentColumn = nextColumn;
				nextColumn = -1;
				if (currentColumn < 0)
				{
					currentColumn = 16383;
					wrapped = true;
				}
				if (checkLocked)
				{
					// Leaving a column without blocks, nextColumn becomes the larger of lastBlock
					// and the column before the style run. Example: with lastBlock 5 and column
					// 20, a style run from column 12 leads to column 11, while one from column 3
					// leads to column 5.
					if (currentColumn <= lastBlock)
					{
						blockRow = 1048575;
						nextColumn = currentColumn - 1;
					}
					else
					{
						blockRow = -1;
						nextColumn = lastBlock;
					}
					columnStyles.GetRun(currentColumn, out first, out last, out columnStyle);
					if (first - 1 > nextColumn)
					{
						nextColumn = first - 1;
					}
				}
			}
			if (checkLocked)
			{
				CellFormat style;
				bool decided = false;
				// Once currentRow falls to blockRow the block run is read and blockRow moved above
				// it; a locked run is skipped whole, an unlocked one is accepted and forces a
				// fresh read on the next step.
				if (currentRow <= blockRow)
				{
					cellBlocks[currentColumn].GetRun(currentRow, out first, out last, out style);
					blockRow = first - 1;
					if (style != null)
					{
						nextRow = blockRow;
						if (style.Locked())
						{
							continue;
						}
						blockRow = currentRow - 1;
						decided = true;
					}
				}
				if (!decided)
				{
					// Without a cell-level format the row-format run and then the column style
					// decide; nextRow goes to whichever run starts later.
					cellFormats.GetRun(currentRow, out first, out last, out style);
					nextRow = Math.Max(blockRow, first - 1);
					if (style != null)
					{
						if (style.Locked())
						{
							continue;
						}
					}
					else if (columnStyle.Locked())
					{
						continue;
					}
				}
			}
			int flags;
			// A column with bit 8 set ends at once and nextColumn moves before its flag run; a row
			// with bit 8 set moves nextRow above its flag run.
			columnFlags.FindRun(currentColumn, out first, out last, out flags);
			if ((flags & 8) == 0)
			{
				rowFlags.FindRun(currentRow, out first, out last, out flags);
				if ((flags & 8) == 0)
				{
					break;
				}
				nextRow = first - 1;
			}
			else
			{
				nextColumn = first - 1;
				nextRow = -1;
			}
		}
		return new CellAddress(currentRow, currentColumn);
	}

	/// <summary>
	/// byColumns walks down or up a column, otherwise along a row; reverse picks the upward or
	/// leftward walker.
	/// </summary>
	internal CellAddress FindNextCell(int row, int column, bool byColumns, bool reverse)
	{
		CellAddress result;
		if (byColumns)
		{
			if (reverse)
			{
				result = PreviousCellInColumn(row, column);
			}
			else
			{
				result = NextCellInColumn(row, column);
			}
		}
		else if (reverse)
		{
			result = PreviousCellInRow(row, column);
		}
		else
		{
			result = NextCellInRow(row, column);
		}
		return result;
	}

	/// <summary>
	/// Copies only the visible rows of the source, one run at a time, to consecutive target rows,
	/// or to consecutive target columns when transposing. Each run is the one NextVisibleRows
	/// reports after the previous run; when none is left it starts again at sourceTop, so a target
	/// longer than the visible rows repeats them. A run that would pass the target end is cut
	/// short. Example: visible rows 2-3 and 6-8 copied to rows 10-14 give 2-3 to 10-11 and 6-8 to
	/// 12-14; copied to rows 10-12, the second run is cut to row 6 going to row 12.
	/// </summary>
	internal void CopyRangeInSegments(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight, ItemFlags flags, SpreadsheetGear.PasteOperation operation, ref RangeChangeKind result)
	{
		// Cleared so that the nested CopyRange calls copy each run directly instead of splitting
		// it again; the finally block sets it back to true even if a copy throws.
		source.autoFilterApplied = false;
		try
		{
			int segmentTop = 0;
			// Starting one row above sourceTop makes the first search begin at sourceTop.
			int segmentBottom = sourceTop - 1;
			if ((flags & ItemFlags.Transpose) == 0)
			{
				while (targetTop <= targetBottom)
				{
					if (!source.NextVisibleRows(segmentBottom + 1, sourceBottom, ref segmentTop, ref segmentBottom, false))
					{
						source.NextVisibleRows(sourceTop, sourceBottom, ref segmentTop, ref segmentBottom, false);
					}
					int segmentEnd = targetTop + (segmentBottom - segmentTop);
					if (segmentEnd > targetBottom)
					{
						segmentEnd = targetBottom;
						segmentBottom = segmentTop + (targetBottom - targetTop);
					}
					CopyRange(source, segmentTop, sourceLeft, segmentBottom, sourceRight, targetTop, targetLeft, segmentEnd, targetRight, flags, operation, ref result);
					targetTop = segmentEnd + 1;
				}
				return;
			}
			// Transposed: each run of source rows fills target columns, over the full target row
			// span.
			while (targetLeft <= targetRight)
			{
				if (!source.NextVisibleRows(segmentBottom + 1, sourceBottom, ref segmentTop, ref segmentBottom, false))
				{
					source.NextVisibleRows(sourceTop, sourceBottom, ref segmentTop, ref segmentBottom, false);
				}
				int segmentEnd = targetLeft + (segmentBottom - segmentTop);
				if (segmentEnd > targetRight)
				{
					segmentEnd = targetRight;
					segmentBottom = segmentTop + (targetRight - targetLeft);
				}
				CopyRange(source, segmentTop, sourceLeft, segmentBottom, sourceRight, targetTop, targetLeft, targetBottom, segmentEnd, flags, operation, ref result);
				targetLeft = segmentEnd + 1;
			}
		}
		finally
		{
			source.autoFilterApplied = true;
		}
	}

	/// <summary>
	/// Packs each switch into its ItemFlags bit and forwards to the ItemFlags overload.
	/// </summary>
	internal void CopyRange(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight, bool formats, bool pasteFormats, bool mergeFormats, bool adjustFormulas, bool values, bool skipBlanks, bool transpose, SpreadsheetGear.PasteOperation operation, bool moveCells, ref RangeChangeKind result, bool contextOption, bool copyComments, bool copyShapes, bool skipCellStore, bool skipConditionalFormats)
	{
		ItemFlags flags = default(ItemFlags);
		if (formats)
		{
			flags |= ItemFlags.Formats;
		}
		if (pasteFormats)
		{
			flags |= ItemFlags.PasteFormats;
		}
		if (mergeFormats)
		{
			flags |= ItemFlags.MergeFormats;
		}
		if (adjustFormulas)
		{
			flags |= ItemFlags.AdjustFormulas;
		}
		if (values)
		{
			flags |= ItemFlags.Values;
		}
		if (skipBlanks)
		{
			flags |= ItemFlags.SkipBlanks;
		}
		if (transpose)
		{
			flags |= ItemFlags.Transpose;
		}
		if (moveCells)
		{
			flags |= ItemFlags.MoveCells;
		}
		if (contextOption)
		{
			flags |= ItemFlags.ContextOption;
		}
		if (copyComments)
		{
			flags |= ItemFlags.CopyComments;
		}
		if (copyShapes)
		{
			flags |= ItemFlags.CopyShapes;
		}
		if (skipCellStore)
		{
			flags |= ItemFlags.SkipCellStore;
		}
		if (skipConditionalFormats)
		{
			flags |= ItemFlags.SkipConditionalFormats;
		}
		CopyRange(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight, flags, operation, ref result);
	}

	/// <summary>
	/// Copies cell contents column by column for the fast path of CopyRange and returns whether any
	/// target column reported a change. Each target column takes its source column modulo the
	/// source width; CellColumn.CopyRange gets both the target and the source height. A source
	/// column with nothing in the rows clears those target rows instead, when the target column
	/// exists in ckf.
	/// </summary>
	internal bool CopyCellValues(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight, bool adjustFormulas, FormulaCore.CopyContext context)
	{
		bool changed = false;
		if (sourceRight - sourceLeft == targetRight - targetLeft)
		{
			// With equal widths, trailing columns past both sheets' ckf arrays are dropped from
			// both ranges, and the target is then grown once up to the last column whose source
			// column lies within source.ckf. Example: source 5-9 with source.ckf.Length 8 into
			// target 20-24 with ckf.Length 30 drops nothing, and columns up to 22 are ensured.
			int excess = Math.Min(sourceRight + 1 - source.ckf.Length, targetRight + 1 - ckf.Length);
			if (excess > 0)
			{
				sourceRight -= excess;
				targetRight -= excess;
			}
			int lastNeeded = targetRight;
			excess = Math.Min(sourceRight - sourceLeft + 1, sourceRight + 1 - source.ckf.Length);
			if (excess > 0)
			{
				lastNeeded -= excess;
			}
			if (lastNeeded >= targetLeft)
			{
				base.EnsureColumns(lastNeeded);
			}
		}
		// A target at or right of its source on this sheet is walked from its last column, so that
		// no source column is read after it is written.
		bool back = source == this && targetLeft >= sourceLeft;
		for (int i = targetLeft; i <= targetRight; i++)
		{
			int targetColumn = back ? targetLeft + targetRight - i : i;
			CellColumn sourceCells = ((CellTable)source).GetColumn(sourceLeft + (targetColumn - targetLeft) % (sourceRight - sourceLeft + 1));
			if (sourceCells.HasAny(sourceTop, sourceBottom))
			{
				CellColumn targetCells = base.EnsureColumns(targetColumn)[targetColumn];
				changed |= targetCells.CopyRange(sourceCells, sourceTop, targetTop, targetBottom - targetTop + 1, sourceBottom - sourceTop + 1, true, adjustFormulas, context, true, true, true);
			}
			else if (targetColumn < ckf.Length)
			{
				ckf[targetColumn].ClearRows(targetTop, targetBottom - targetTop + 1, true);
			}
		}
		return changed;
	}

	/// <summary>
	/// Copies resolved cell formats for the fast path of CopyRange, tiling the source both ways and
	/// writing each target column in runs. A run ends where the target's own formatting changes
	/// (NextFormatChange), where the source rows end or wrap, or where the source formatting
	/// changes. Formats are shared into this sheet's collection when there is one, and become an
	/// unlocked version when contents are protected and the source format is locked.
	/// </summary>
	internal void CopyCellFormats(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight)
	{
		// A target that starts inside its source, below its first row, would read formats already
		// written: it is copied from its last rows up, in pieces that neither wrap the source nor
		// reach their own source rows (as the column copy does).
		if (source == this && targetTop > sourceTop && targetTop <= sourceBottom)
		{
			// Example: source rows 10-14 into target rows 12-18 give pieces 10-11 to 17-18, 13-14
			// to 15-16, 11-12 to 13-14, then 10 to 12. Since a piece is never longer than
			// targetTop - sourceTop, no piece enters this branch again.
			for (int end = targetBottom - targetTop + 1, length; end > 0; end -= length)
			{
				length = Math.Min(targetTop - sourceTop, (end - 1) % (sourceBottom - sourceTop + 1) + 1);
				int top = sourceTop + (end - length) % (sourceBottom - sourceTop + 1);
				CopyCellFormats(source, top, sourceLeft, top + length - 1, sourceRight, targetTop + end - length, targetLeft, targetTop + end - 1, targetRight);
			}
			return;
		}
		CellFormat lastSourceFormat = null;
		CellFormat currentFormat = null;
		CellFormat formatToApply = null;
		CellFormat.CellFormatCollection formats = ckd.GetCellFormats();
		int targetColumnCount = targetRight - targetLeft + 1;
		int targetRowCount = targetBottom - targetTop + 1;
		int sourceRowCount = sourceBottom - sourceTop + 1;
		int sourceColumnCount = sourceRight - sourceLeft + 1;
		int runLength = 0;
		// A target at or right of its source on this sheet is walked from its last column, as the
		// values are (CopyCellValues).
		bool back = source == this && targetLeft >= sourceLeft;
		for (int columnIndex = 0; columnIndex < targetColumnCount; columnIndex++)
		{
			int targetColumn = back ? targetRight - columnIndex : targetLeft + columnIndex;
			int sourceColumn = sourceLeft + (targetColumn - targetLeft) % sourceColumnCount;
			// sourceRow is pre-incremented, so it starts one above sourceTop; blockEnd equal to
			// targetTop forces the first target run to be read.
			int sourceRow = sourceTop - 1;
			int blockStart = 0;
			int blockEnd = targetTop;
			for (int rowIndex = 0; rowIndex < targetRowCount; rowIndex++)
			{
				int targetRow = targetTop + rowIndex;
				// blockStart to blockEnd is the current target run of unchanged formatting, cut at
				// targetBottom + 1.
				if (blockEnd == targetRow)
				{
					blockStart = blockEnd;
					this.NextFormatChange(ref blockEnd, targetColumn);
					if (blockEnd > targetBottom + 1)
					{
						blockEnd = targetBottom + 1;
					}
				}
				runLength = Math.Min(targetRowCount - rowIndex, blockEnd - targetRow);
				if ((sourceRow = sourceRow + 1) > sourceBottom)
				{
					sourceRow = sourceTop;
					// When the source wraps and the current target run began at least one source
					// height back, the period just written is repeated over the rest of the run
					// (CopyRepeated on the target column's cell block, if it has one) and those
					// rows are skipped. If that repeat covers all rows after the first period,
					// runLength becomes targetRowCount, so the column test below sees one run.
					if (blockStart <= targetRow - sourceRowCount)
					{
						if (targetColumn < cellBlocks.Length)
						{
							cellBlocks[targetColumn].CopyRepeated(ref cellBlocks[targetColumn], targetRow - sourceRowCount, targetRow - 1, targetRow, targetRow + runLength - 1);
						}
						rowIndex += runLength - 1;
						sourceRow = sourceTop + (runLength - 1) % sourceRowCount;
						if (targetRowCount - sourceRowCount == runLength)
						{
							runLength = targetRowCount;
						}
						continue;
					}
				}
				CellFormat sourceFormat = source.GetFormat(sourceRow, sourceColumn);
				// The sharing and reference counting below run only when the source format object
				// changes, not for each cell.
				if (!object.ReferenceEquals(lastSourceFormat, sourceFormat))
				{
					lastSourceFormat = sourceFormat;
					CellFormat format;
					if (!this.GetProtectContents() || !sourceFormat.Locked())
					{
						if (formats == null)
						{
							format = sourceFormat;
						}
						else
						{
							format = formats.Share(sourceFormat);
						}
					}
					else
					{
						format = ckd.GetCellFormats().Unlocked(sourceFormat);
					}
					((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).AddReference();
					if (currentFormat != null)
					{
						((SharedItem<CellFormat, CellFormat.CellFormatCollection>)currentFormat).Release();
					}
					currentFormat = format;
				}
				formatToApply = currentFormat;
				// A format equal to the row format, or to the column style when the row has none,
				// is written as null.
				CellFormat existingFormat = cellFormats.GetFormat(targetRow);
				if (existingFormat == null)
				{
					existingFormat = columnStyles.GetFormat(targetColumn);
				}
				if (object.ReferenceEquals(formatToApply, existingFormat))
				{
					formatToApply = null;
				}
				// With one source row the run is just the target run. Otherwise it is cut at the
				// source bottom and at the source's next format change; if it still spans the
				// whole source height, every period has the same format and the run returns to the
				// full target run. Example: source rows 0-2 sharing one format into a 9-row target
				// run are set in one call.
				if (sourceRowCount != 1)
				{
					if (sourceBottom - sourceRow + 1 < runLength)
					{
						runLength = sourceBottom - sourceRow + 1;
					}
					if (runLength != 1)
					{
						int sourceBlockEnd = sourceRow;
						source.NextFormatChange(ref sourceBlockEnd, sourceColumn);
						if (sourceBlockEnd - sourceRow < runLength)
						{
							runLength = sourceBlockEnd - sourceRow;
						}
						if (runLength == sourceRowCount)
						{
							runLength = Math.Min(targetRowCount - rowIndex, blockEnd - targetRow);
						}
					}
				}
				this.SetCellFormatRange(targetRow, targetColumn, targetRow + runLength - 1, formatToApply);
				rowIndex += runLength - 1;
				sourceRow += runLength - 1;
			}
			// A column written forward in a single run, with no cell blocks in source or target,
			// lets the loop skip the next columns that lie in the same column-style run in both
			// sheets, capped at the source columns left in this period; the -1 allows for the loop
			// increment.
			if (!back && runLength == targetRowCount && sourceColumn >= source.cellBlocks.Length && targetColumn >= cellBlocks.Length)
			{
				int sourceStyleEnd = source.columnStyles.GetRunEnd(sourceColumn);
				int targetStyleEnd = columnStyles.GetRunEnd(targetColumn);
				int span = Math.Min(sourceStyleEnd - sourceColumn, targetStyleEnd - targetColumn);
				columnIndex += Math.Min(span, sourceColumnCount - (sourceColumn - sourceLeft)) - 1;
			}
		}
		if (currentFormat != null)
		{
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)currentFormat).Release();
		}
	}

	/// <summary>
	/// Copies the source rectangle into this sheet's target rectangle as the flags ask. Side data
	/// comes first: conditional formats, merged areas, rules, comments, shapes, and for whole rows
	/// or columns their layout and row or column formats. Cells then go through the column-wise
	/// fast path or the cell-by-cell loop; result becomes Layout when row or column layout is
	/// copied.
	/// </summary>
	internal void CopyRange(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight, ItemFlags flags, SpreadsheetGear.PasteOperation operation, ref RangeChangeKind result)
	{
		int sourceRowCount = sourceBottom - sourceTop + 1;
		// A partly filtered source that is not being moved is copied in visible-row segments; with
		// no rows or all rows visible it is copied directly.
		if (source.autoFilterApplied && (flags & ItemFlags.MoveCells) == 0)
		{
			int visibleRows = source.CountVisible(ref source.rowFlags, sourceTop, sourceBottom);
			if (visibleRows != 0 && visibleRows != sourceRowCount)
			{
				CopyRangeInSegments(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight, flags, operation, ref result);
				return;
			}
		}
		// The formula copy context exists only when formulas are adjusted; otherwise null is
		// passed along.
		FormulaCore.CopyContext context = (flags & ItemFlags.AdjustFormulas) != 0 ? new FormulaCore.CopyContext(source, this, (flags & ItemFlags.Transpose) != 0, new GridRect(sourceTop, sourceLeft, sourceBottom, sourceRight), new GridRect(targetTop, targetLeft, targetBottom, targetRight), (flags & ItemFlags.MoveCells) != 0, (flags & ItemFlags.ContextOption) != 0) : null;
		if ((flags & ItemFlags.MoveCells) != 0)
		{
			ckd.GetDefinedNamesInternal().CopySheetNames(source, this, context);
		}
		int sourceColumnCount = sourceRight - sourceLeft + 1;
		int targetColumnCount = targetRight - targetLeft + 1;
		int targetRowCount = targetBottom - targetTop + 1;
		int sourceRow = 0;
		int sourceColumn = 0;
		CellColumn.CellCursor sourceCursor = default(CellColumn.CellCursor);
		CellColumn.Probe sourceProbe = default(CellColumn.Probe);
		CellColumn.CellCursor targetCursor = default(CellColumn.CellCursor);
		CellColumn.Probe targetProbe = default(CellColumn.Probe);
		CellColumn.Probe resultProbe = default(CellColumn.Probe);
		bool hasSource = false;
		CellFormat lastSourceFormat = null;
		CellFormat currentFormat = null;
		CellFormat formatToApply = null;
		CellFormat.CellFormatCollection targetFormats = null;
		// A paste operation (Add, Subtract, Multiply, or division for any other non-default value)
		// combines source and target instead of copying values, so the Values bit is cleared; this
		// also skips the rule copying under Values below.
		bool pasteOperation = (flags & ItemFlags.Values) != 0 && operation != default(SpreadsheetGear.PasteOperation);
		if (pasteOperation)
		{
			flags &= ~ItemFlags.Values;
		}
		if ((flags & ItemFlags.Formats) != 0)
		{
			// Conditional formats are brought over unless skipped, and merged cells in the target
			// are cleared before the source areas are copied in.
			if ((flags & ItemFlags.SkipConditionalFormats) == 0)
			{
				this.UpdateRulesRange(targetTop, targetLeft, targetBottom, targetRight);
				CopyConditionalFormats(context, source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
			}
			if ((flags & ItemFlags.SkipCellStore) == 0)
			{
				this.ClearMergedCells(targetTop, targetLeft, targetBottom, targetRight);
				cellStore.CopyAreas(source.cellStore, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
			}
		}
		if ((flags & ItemFlags.Values) != 0)
		{
			this.ClearRuleArea(targetTop, targetLeft, targetBottom, targetRight);
			this.CopyConditionalRules(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
		}
		if ((flags & ItemFlags.CopyComments) != 0)
		{
			this.ClearCommentsRange(targetTop, targetLeft, targetBottom, targetRight);
			CopyComments(context, source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
		}
		if ((flags & ItemFlags.CopyShapes) != 0)
		{
			this.NotifyShapesOfRange(targetTop, targetLeft, targetBottom, targetRight);
			CopyShapes(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight, (flags & ItemFlags.Transpose) != 0);
		}
		// A source spanning columns 0-16383 counts as whole rows, and one spanning rows 0-1048575
		// as whole columns; a whole-sheet copy is both.
		bool entireRows = sourceRight - sourceLeft == 16383;
		bool entireColumns = sourceBottom - sourceTop == 1048575;
		if (entireRows)
		{
			if ((flags & ItemFlags.Formats) != 0)
			{
				// Row heights and row flags for the source rows go to the target rows, and the
				// change is reported as Layout.
				columnHeights.CopyFrom(ref source.columnHeights, sourceTop, sourceBottom, targetTop, targetBottom);
				rowFlags.CopyFrom(ref source.rowFlags, sourceTop, sourceBottom, targetTop, targetBottom);
				dirtyState.MarkRowsChanged(source.dirtyState.RowLevelsChanged);
				result = RangeChangeKind.Layout;
			}
			if ((flags & (ItemFlags.Formats | ItemFlags.PasteFormats)) != 0)
			{
				if (entireColumns)
				{
					CellFormat defaultFormat = ckd.GetCellFormats().Share(source.columnStyles.GetDefaultFormat());
					columnStyles.SetDefault(defaultFormat);
				}
				// Row formats are copied with the source repeated over the target rows; target
				// rows left at default then get the source's shared default, unless the whole
				// sheet was copied, where it became the target's column default above.
				cellFormats.CopyRepeated(ref source.cellFormats, sourceTop, sourceBottom, targetTop, targetBottom);
				if (!entireColumns && cellFormats.HasDefaultIn(targetTop, targetBottom))
				{
					CellFormat defaultFormat = ckd.GetCellFormats().Share(source.columnStyles.GetDefaultFormat());
					cellFormats.SetWhereDefault(targetTop, targetBottom, defaultFormat);
				}
			}
		}
		if (entireColumns)
		{
			if ((flags & ItemFlags.Formats) != 0)
			{
				// Column widths and column flags go to the target columns, and the change is
				// reported as Layout.
				columnWidths.CopyFrom(ref source.columnWidths, sourceLeft, sourceRight, targetLeft, targetRight);
				columnFlags.CopyFrom(ref source.columnFlags, sourceLeft, sourceRight, targetLeft, targetRight);
				dirtyState.MarkColumnsChanged(source.dirtyState.AutoStyle);
				result = RangeChangeKind.Layout;
			}
			if ((flags & (ItemFlags.Formats | ItemFlags.PasteFormats)) != 0)
			{
				columnStyles.CopyRepeated(ref source.columnStyles, sourceLeft, sourceRight, targetLeft, targetRight);
			}
		}
		// copyFormats marks a full format copy. PasteFormats alone also sets the Formats bit
		// below, but then only the number format is taken over through WithNumberFormat.
		bool copyFormats = false;
		if ((flags & ItemFlags.Formats) != 0)
		{
			copyFormats = true;
			this.ClearRowHeightFlags(targetTop, targetBottom);
		}
		if ((flags & ItemFlags.PasteFormats) != 0)
		{
			flags |= ItemFlags.Formats;
		}
		// Formats from a sheet whose ckd differs are shared into this sheet's collection.
		if ((flags & ItemFlags.Formats) != 0 && !object.ReferenceEquals(source.ckd, ckd))
		{
			targetFormats = ckd.GetCellFormats();
		}
		bool changed = false;
		if ((flags & (ItemFlags.PasteFormats | ItemFlags.MergeFormats | ItemFlags.SkipBlanks | ItemFlags.Transpose)) == 0 && !pasteOperation)
		{
			if ((flags & ItemFlags.Values) != 0)
			{
				changed = CopyCellValues(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight, (flags & ItemFlags.AdjustFormulas) != 0, context);
			}
			if ((flags & ItemFlags.Formats) != 0)
			{
				CopyCellFormats(source, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
			}
		}
		else
		{
			// Cell-by-cell copy. With Transpose the target column index picks the source row and
			// the target row index the source column, each modulo the source size; otherwise both
			// map straight across, also modulo.
			for (int columnIndex = 0; columnIndex < targetColumnCount; columnIndex++)
			{
				int targetColumn = targetLeft + columnIndex;
				if ((flags & ItemFlags.Transpose) == 0)
				{
					sourceColumn = sourceLeft + columnIndex % sourceColumnCount;
				}
				else
				{
					sourceRow = sourceTop + columnIndex % sourceRowCount;
				}
				for (int rowIndex = 0; rowIndex < targetRowCount; rowIndex++)
				{
					int targetRow = targetTop + rowIndex;
					bool skipped = false;
					if ((flags & ItemFlags.Transpose) == 0)
					{
						sourceRow = sourceTop + rowIndex % sourceRowCount;
					}
					else
					{
						sourceColumn = sourceLeft + rowIndex % sourceColumnCount;
					}
					CellColumn sourceCells = ((CellTable)source).GetColumn(sourceColumn);
					// RunProbe reports whether a source cell is present and loads it into
					// sourceProbe; with SkipBlanks an absent one leaves the target cell untouched.
					hasSource = sourceCells.RunProbe(sourceRow, ref sourceCursor, ref sourceProbe);
					if (!hasSource && (flags & ItemFlags.SkipBlanks) != 0)
					{
						skipped = true;
					}
					else
					{
						if ((flags & ItemFlags.Formats) != 0)
						{
							CellFormat sourceFormat = source.GetFormat(sourceRow, sourceColumn);
							if (!object.ReferenceEquals(lastSourceFormat, sourceFormat))
							{
								lastSourceFormat = sourceFormat;
								CellFormat format;
								// A number-format-only paste rebuilds from each target cell's
								// current format, so lastSourceFormat is cleared to keep the
								// result from being reused for another cell; the unlocked
								// substitution applies only to full format copies.
								if (!this.GetProtectContents() || !sourceFormat.Locked() || !copyFormats)
								{
									if (targetFormats == null)
									{
										if (copyFormats)
										{
											format = sourceFormat;
										}
										else
										{
											lastSourceFormat = null;
											format = ckd.GetCellFormats().WithNumberFormat(this.GetFormat(targetRow, targetColumn), sourceFormat.NumberFormat());
										}
									}
									else if (copyFormats)
									{
										format = targetFormats.Share(sourceFormat);
									}
									else
									{
										lastSourceFormat = null;
										format = targetFormats.WithNumberFormat(this.GetFormat(targetRow, targetColumn), ckd.Ớ().Intern(sourceFormat.NumberFormat()));
									}
								}
								else
								{
									format = ckd.GetCellFormats().Unlocked(sourceFormat);
								}
								((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).AddReference();
								if (currentFormat != null)
								{
									((SharedItem<CellFormat, CellFormat.CellFormatCollection>)currentFormat).Release();
								}
								currentFormat = format;
								// MergeFormats keeps the target's borders: when they differ, a
								// copy of the new format takes the target borders and is interned,
								// and the reference moves to it.
								if ((flags & ItemFlags.MergeFormats) != 0)
								{
									lastSourceFormat = null;
									CellFormat targetFormat = this.GetFormat(targetRow, targetColumn);
									if (!targetFormat.SharesBorders(currentFormat))
									{
										CellFormat mergedFormat = ckd.GetCellFormats().CreateCopy(currentFormat);
										mergedFormat.CopyBordersFrom(targetFormat);
										format = ckd.GetCellFormats().Intern(mergedFormat);
										((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).AddReference();
										((SharedItem<CellFormat, CellFormat.CellFormatCollection>)currentFormat).Release();
										currentFormat = format;
									}
								}
							}
							formatToApply = currentFormat;
							CellFormat existingFormat = cellFormats.GetFormat(targetRow);
							if (existingFormat == null)
							{
								existingFormat = columnStyles.GetFormat(targetColumn);
							}
							if (object.ReferenceEquals(formatToApply, existingFormat))
							{
								formatToApply = null;
							}
						}
						// A present source cell is copied through its probe; an absent one clears
						// the target cell.
						if ((flags & ItemFlags.Values) != 0)
						{
							if (hasSource)
							{
								CellColumn targetCells = base.EnsureColumns(targetColumn)[targetColumn];
								changed |= sourceProbe.CopyTo(sourceCells, sourceRow, targetCells, targetRow, (flags & ItemFlags.AdjustFormulas) != 0, context, true, copyFormats);
							}
							else
							{
								base.ClearRows(targetRow, targetColumn, 1, true);
							}
						}
						else if (pasteOperation)
						{
							CellColumn targetCells = base.GetColumn(targetColumn);
							bool hasTarget = targetCells.RunProbe(targetRow, ref targetCursor, ref targetProbe);
							FormulaCore.Formula2 sourceFormula = null;
							FormulaCore.Formula2 targetFormula = null;
							if ((flags & ItemFlags.AdjustFormulas) != 0)
							{
								if (hasSource && sourceProbe.IsFormula())
								{
									sourceFormula = sourceProbe.GetFormula(((CellTable)source).GetChainLinks()).GetOperand();
								}
								if (hasTarget && targetProbe.IsFormula())
								{
									targetFormula = targetProbe.GetFormula(base.GetChainLinks()).GetOperand();
								}
							}
							// Without formulas on either side (always so when AdjustFormulas is
							// off) the value is computed here. A missing source counts as 0 only
							// if a target cell exists, and a source of default kind counts as 0;
							// any other non-number kind on either side leaves the target
							// unchanged. Example: Subtract with source 5 into target 12 stores 7,
							// while a text source stores nothing.
							if (sourceFormula == null && targetFormula == null)
							{
								double sourceValue = 0d;
								bool numeric;
								if (hasSource)
								{
									CellAlignmentKind sourceKind = sourceProbe.GetValueKind();
									numeric = sourceKind == CellAlignmentKind.Number || sourceKind == default(CellAlignmentKind);
									if (sourceKind == CellAlignmentKind.Number)
									{
										sourceValue = sourceProbe.GetNumber();
									}
								}
								else
								{
									numeric = hasTarget;
								}
								double targetValue = 0d;
								if (numeric && hasTarget)
								{
									CellAlignmentKind targetKind = targetProbe.GetValueKind();
									if (targetKind == CellAlignmentKind.Number)
									{
										targetValue = targetProbe.GetNumber();
									}
									else if (targetKind != default(CellAlignmentKind))
									{
										numeric = false;
									}
								}
								if (numeric)
								{
									bool divideByZero = false;
									switch (operation)
									{
									case SpreadsheetGear.PasteOperation.Add:
										targetValue += sourceValue;
										break;
									case SpreadsheetGear.PasteOperation.Multiply:
										targetValue *= sourceValue;
										break;
									case SpreadsheetGear.PasteOperation.Subtract:
										targetValue -= sourceValue;
										break;
									// The default branch divides; a zero divisor gives a Div0
									// error.
									default:
										if (sourceValue != 0d)
										{
											targetValue /= sourceValue;
										}
										else
										{
											resultProbe.SetError(SpreadsheetGear.ValueError.Div0);
											divideByZero = true;
										}
										break;
									}
									if (!divideByZero)
									{
										// An infinite or NaN result fails the MaxValue test and
										// becomes a Num error; a magnitude below
										// 2.2250738585072014E-308, the smallest normal double, is
										// stored as 0. Example: 3e-308 divided by 2 stores 0.
										double magnitude = Math.Abs(targetValue);
										if (magnitude <= double.MaxValue)
										{
											if (magnitude >= 2.2250738585072014E-308)
											{
												resultProbe.SetNumber(targetValue);
											}
											else
											{
												resultProbe.SetNumber(0d);
											}
										}
										else
										{
											resultProbe.SetError(SpreadsheetGear.ValueError.Num);
										}
									}
									// The computed value is written from resultProbe, with -1 as
									// its source row, into the target cell.
									resultProbe.CopyTo(sourceCells, -1, base.EnsureColumns(targetColumn)[targetColumn], targetRow, true, context, true, copyFormats);
								}
							}
							else
							{
								// With a formula on either side a formula is built instead: a
								// source formula is moved to the target position by the copy
								// context and parenthesized, a plain value or a blank becomes a
								// constant formula, and the operation joins the two before the
								// target cell receives the wrapped result.
								if (sourceFormula != null)
								{
									bool isShared;
									FormulaScope sourceFormulaInfo = sourceCells.Cells.Items[sourceCursor.Column].GetDependencyKind(GetWorkbookSet(), out isShared);
									sourceFormula = new FormulaCore.ParenNode(context.CopyFormula(sourceFormula, sourceRow, sourceColumn, targetRow, targetColumn, sourceFormulaInfo, this, isShared));
								}
								else if (hasSource)
								{
									sourceFormula = sourceProbe.ToFormula(sourceCells, ckd);
								}
								else
								{
									sourceFormula = base.GetCalcEngine().blankValue;
								}
								sourceFormula = base.GetCalcEngine().Intern(sourceFormula);
								if (targetFormula != null)
								{
									targetFormula = new FormulaCore.ParenNode(targetFormula);
								}
								else if (hasTarget)
								{
									targetFormula = targetProbe.ToFormula(targetCells, ckd);
								}
								else
								{
									targetFormula = base.GetCalcEngine().blankValue;
								}
								targetFormula = base.GetCalcEngine().Intern(targetFormula);
								// Both operands sit in the first two slots of the calc engine's
								// cells array while the operation is built and are cleared
								// afterwards.
								FormulaCore.Formula2[] operands = base.GetCalcEngine().cells;
								operands[0] = targetFormula;
								operands[1] = sourceFormula;
								switch (operation)
								{
								case SpreadsheetGear.PasteOperation.Add:
									targetFormula = base.GetCalcEngine().BuildAddition(targetFormula, sourceFormula, 0);
									break;
								case SpreadsheetGear.PasteOperation.Multiply:
									targetFormula = base.GetCalcEngine().CreateScaledOperation(targetFormula, sourceFormula, 0);
									break;
								case SpreadsheetGear.PasteOperation.Subtract:
									targetFormula = base.GetCalcEngine().CreateOrderedOperation(targetFormula, sourceFormula, 0);
									break;
								default:
									targetFormula = base.GetCalcEngine().BuildDivision(targetFormula, sourceFormula, 0);
									break;
								}
								targetFormula = base.GetCalcEngine().Intern(targetFormula);
								operands[0] = operands[1] = null;
								targetFormula = base.GetCalcEngine().WrapResult(targetFormula, FormulaScope.Cell, true);
								this.SetFormulaCell(targetRow, targetColumn, targetFormula);
								changed = true;
							}
						}
					}
					// With no source cell, no transpose and more source rows left, the rows up to
					// the next change form one run, limited by the rest of the source rows, by the
					// next format change in source and target when formats are written, and by the
					// next occupied row in both columns when values are written, combined or
					// skipped. As rowIndex is compared with the source height itself, this happens
					// only within the first source period. Example: a 4-row source empty from
					// rowIndex 1 allows a run of up to 3 rows.
					if (!hasSource && (flags & ItemFlags.Transpose) == 0 && sourceRowCount - rowIndex > 1)
					{
						int runLength = sourceRowCount - rowIndex;
						if ((flags & ItemFlags.Formats) != 0 && !skipped)
						{
							int sourceBlockEnd = sourceRow;
							source.NextFormatChange(ref sourceBlockEnd, sourceColumn);
							int targetBlockEnd = targetRow;
							this.NextFormatChange(ref targetBlockEnd, targetColumn);
							int span = Math.Min(sourceBlockEnd - sourceRow, targetBlockEnd - targetRow);
							if (span < runLength)
							{
								runLength = span;
							}
						}
						if ((flags & ItemFlags.Values) != 0 || pasteOperation || skipped)
						{
							int emptySpan = Math.Min(base.GetColumn(targetColumn).NextOccupiedRow(targetRow) - targetRow, ((CellTable)source).GetColumn(sourceColumn).NextOccupiedRow(sourceRow) - sourceRow);
							if (emptySpan < runLength)
							{
								runLength = emptySpan;
							}
						}
						if ((flags & ItemFlags.Formats) != 0 && !skipped)
						{
							this.SetCellFormatRange(targetRow, targetColumn, targetRow + runLength - 1, formatToApply);
						}
						rowIndex += runLength - 1;
						// A run covering the whole target height with a null format, in columns
						// past every column array of both sheets, lets the loop skip the next
						// columns in the same column-style run in both sheets, capped at the
						// source columns left.
						if (runLength == targetRowCount && formatToApply == null && sourceColumn >= source.ckf.Length && sourceColumn >= source.cellBlocks.Length && targetColumn >= ckf.Length && targetColumn >= cellBlocks.Length)
						{
							int sourceStyleEnd = source.columnStyles.GetRunEnd(sourceColumn);
							int targetStyleEnd = columnStyles.GetRunEnd(targetColumn);
							int span = Math.Min(sourceStyleEnd - sourceColumn, targetStyleEnd - targetColumn);
							columnIndex += Math.Min(span, sourceColumnCount - (sourceColumn - sourceLeft)) - 1;
						}
					}
					else if ((flags & ItemFlags.Formats) != 0 && !skipped)
					{
						this.SetCellFormat(targetRow, targetColumn, formatToApply);
					}
				}
			}
			if (currentFormat != null)
			{
				((SharedItem<CellFormat, CellFormat.CellFormatCollection>)currentFormat).Release();
			}
		}
		// Columns are marked changed only when values were copied or combined; changed tells
		// whether any cell content changed.
		if ((flags & ItemFlags.Values) != 0 || pasteOperation)
		{
			this.MarkColumnsChanged(targetLeft, targetRight, changed);
		}
	}

	/// <summary>
	/// Copies column widths and column flags for the given column spans; no cell data is touched.
	/// </summary>
	internal void CopyColumnInfo(Worksheet source, int sourceLeft, int sourceRight, int targetLeft, int targetRight)
	{
		columnWidths.CopyFrom(ref source.columnWidths, sourceLeft, sourceRight, targetLeft, targetRight);
		columnFlags.CopyFrom(ref source.columnFlags, sourceLeft, sourceRight, targetLeft, targetRight, 104);
	}

	/// <summary>
	/// Does nothing when the source has no chartDrawing collection; otherwise this sheet's
	/// collection from GetChartDrawing receives the source collection, both rectangles and the
	/// transpose switch.
	/// </summary>
	internal void CopyShapes(Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight, bool transpose)
	{
		ShapeFactory.ShapeImpl.ShapeCollection shapes = source.chartDrawing;
		if (shapes != null)
		{
			this.GetChartDrawing().CopyComments(shapes, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight, transpose);
		}
	}

	/// <summary>
	/// Forwards to borderResolver.CopyRange with the source sheet's borderResolver and the copy
	/// context, which is null when formulas are not adjusted.
	/// </summary>
	internal void CopyConditionalFormats(FormulaCore.CopyContext context, Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight)
	{
		borderResolver.CopyRange(context, source.borderResolver, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
	}

	/// <summary>
	/// Forwards to comments.CopyRange with the source sheet's comments and the copy context, which
	/// is null when formulas are not adjusted.
	/// </summary>
	internal void CopyComments(FormulaCore.CopyContext context, Worksheet source, int sourceTop, int sourceLeft, int sourceBottom, int sourceRight, int targetTop, int targetLeft, int targetBottom, int targetRight)
	{
		comments.CopyRange(context, source.comments, sourceTop, sourceLeft, sourceBottom, sourceRight, targetTop, targetLeft, targetBottom, targetRight);
	}
}
