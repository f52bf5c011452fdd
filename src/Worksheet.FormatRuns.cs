internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// Moves position to the far end of its run of equal flags in the walk direction, but only
	/// where the position lies past lastUsed, where no cells can exist. Going forward, position 120
	/// in run 100..200 with lastUsed 50 becomes 200. Going backward, the walk stops at lastUsed + 1
	/// so that no column holding cells is passed: position 120 in run 100..200 with lastUsed 110
	/// becomes max(100, 111) = 111. Positions at or before lastUsed are returned unchanged.
	/// </summary>
	private int SkipUnusedRun(int position, int direction, int runStart, int runEnd, int lastUsed)
	{
		if (direction > 0)
		{
			if (position < runEnd && position > lastUsed)
			{
				position = runEnd;
			}
		}
		else if (position > runStart && position > lastUsed)
		{
			position = System.Math.Max(runStart, lastUsed + 1);
		}
		return position;
	}

	/// <summary>
	/// Finds the column a jump along a row lands on. Starting on a value, the walk continues over
	/// adjacent values and returns the last one before a gap. Starting on a blank, or when the
	/// first step meets a blank, it returns the first value found. If no value is found, it returns
	/// the last visible column reached, which is 16383 going forward or 0 going backward. Hidden
	/// columns are crossed but never returned.
	/// </summary>
	private int FindEdgeInRow(int row, int column, int direction)
	{
		bool startOnValue = this.HasCellValue(row, column);
		bool firstStep = true;
		int result = column;
		// Columns at or beyond ckf.Length have no CellColumn, so they hold no values and can be
		// skipped by whole flag runs.
		int lastUsed = ckf.Length - 1;
		while (true)
		{
			int next = column + direction;
			// 0 and 16383 are the first and last column indexes, so the walk ends at the sheet
			// edge.
			if (next < 0 || next > 16383)
			{
				break;
			}
			columnFlags.GetRun(next, out var runStart, out var runEnd, out var flags);
			// Bit 8 is the bit that IsColumnHidden tests. Only columns without it can become the
			// result.
			if ((flags & 8) == 0)
			{
				if (this.HasCellValue(row, next))
				{
					if (!startOnValue)
					{
						result = next;
						break;
					}
				}
				else
				{
					// When the start holds a value, a blank met after at least one step ends the
					// walk at the previous value. A blank met on the very first step switches the
					// search to finding the next value instead.
					if (startOnValue)
					{
						if (!firstStep)
						{
							break;
						}
						startOnValue = false;
					}
					// Blank columns past the last CellColumn are jumped by whole runs. The landing
					// column becomes the provisional result.
					next = this.SkipUnusedRun(next, direction, runStart, runEnd, lastUsed);
				}
				result = next;
				firstStep = false;
			}
			else
			{
				// A hidden run is jumped in one step without updating result.
				next = this.SkipUnusedRun(next, direction, runStart, runEnd, lastUsed);
			}
			column = next;
		}
		return result;
	}

	/// <summary>
	/// Walks from column in the given direction and adds up the pixel widths of the visible columns
	/// crossed. It stops at the first column holding a value and returns that column, with its
	/// width included in width. It also stops once width exceeds maxWidth, or at the sheet edge. In
	/// both of those cases it returns the starting column, and width holds the total measured so
	/// far, which may already exceed maxWidth.
	/// </summary>
	internal int FindColumnWithinWidth(RenderDevice metrics, int row, int column, int direction, int maxWidth, out int width)
	{
		width = 0;
		int result = column;
		int lastUsed = ckf.Length - 1;
		while (true)
		{
			int next = column + direction;
			if (next < 0 || next > 16383)
			{
				break;
			}
			columnFlags.GetRun(next, out var runStart, out var runEnd, out var flags);
			if ((flags & 8) == 0)
			{
				width += metrics.ColumnUnitsToPixels(columnWidths.GetValue(next));
				if (this.HasCellValue(row, next))
				{
					result = next;
					break;
				}
				// If SkipUnusedRun jumps ahead, column is stepped back by one. The next iteration
				// then lands exactly on the run's far end, and that column's width is added there.
				column = this.SkipUnusedRun(next, direction, runStart, runEnd, lastUsed);
				if (column != next)
				{
					column -= direction;
				}
				// Adds the widths of the jumped columns that lie strictly between next and the
				// stepped-back column. Forward from next 60 in run 55..100, column becomes 99, and
				// columns 61..99 are measured here, with 100 measured on the next pass. Each
				// column is counted once.
				if (column != next && column > 0 && column < 16383)
				{
					int firstSkipped;
					int lastSkipped;
					if (direction > 0)
					{
						firstSkipped = next + direction;
						lastSkipped = column;
					}
					else
					{
						firstSkipped = column;
						lastSkipped = next + direction;
					}
					width += this.GetColumnsWidthPixels(metrics, firstSkipped, lastSkipped);
				}
				// The check follows the width addition, so a long jumped run can push width well
				// past maxWidth in one step.
				if (width > maxWidth)
				{
					break;
				}
				continue;
			}
			// A hidden run adds no width. column is placed on the run's end so that the next step
			// leaves the run.
			if (direction > 0)
			{
				column = runEnd;
			}
			else
			{
				column = runStart;
			}
		}
		return result;
	}

	/// <summary>
	/// The row counterpart of 삾(row, column, direction). SkipUnusedRows may skip over empty rows of this
	/// column as well as over runs of equal row flags.
	/// </summary>
	private int FindRowEdge(int row, int column, int direction)
	{
		CellColumn cells = base.GetColumn(column);
		bool startOnValue = cells.HasValueAt(row);
		bool firstStep = true;
		int result = row;
		while (true)
		{
			int next = row + direction;
			if (next < 0 || next > 1048575)
			{
				break;
			}
			// Rows with bit 8 set in rowFlags are crossed without becoming the result, as hidden
			// columns are in FindEdgeInRow.
			rowFlags.GetRun(next, out var runStart, out var runEnd, out var flags);
			if ((flags & 8) == 0)
			{
				if (cells.HasValueAt(next))
				{
					if (!startOnValue)
					{
						result = next;
						break;
					}
				}
				else if (startOnValue)
				{
					if (!firstStep)
					{
						break;
					}
					startOnValue = false;
				}
				// Unlike the row walk, ClampToCell is applied whether or not the current row holds
				// a value.
				next = this.ClampToCell(next, direction, runStart, runEnd, cells);
				result = next;
				firstStep = false;
			}
			else
			{
				next = this.ClampToCell(next, direction, runStart, runEnd, cells);
			}
			row = next;
		}
		return result;
	}

	internal FontRecord GetFont(int row, int column)
	{
		return GetFormat(row, column).Font();
	}

	internal string GetDisplayText(int row, int column)
	{
		return GetDisplayText(row, column, DisplayMode.Display);
	}

	internal string GetDisplayText(int row, int column, DisplayMode mode)
	{
		// When the cell holds no value, the text is EscapedNameBuffer.SharedScratch converted to a
		// string.
		TryGetDisplayText(row, column, mode, out EscapedNameBuffer text);
		return text.ToString();
	}

	internal bool TryGetDisplayText(int row, int column, out EscapedNameBuffer text)
	{
		return TryGetDisplayText(row, column, DisplayMode.Display, out text);
	}

	internal bool TryGetDisplayText(int row, int column, DisplayMode mode, out EscapedNameBuffer text)
	{
		// The cell value is copied into the calc engine frame's active segment. It is then
		// formatted into ckb.formatOutput using the number format chosen for mode. PushSlot and
		// PopSlot bracket this use of the segment and must stay balanced. Returns false, with
		// SharedScratch as text, when TryCopyAt finds nothing.
		CalcEngine.CompilerState compiler = base.GetCalcEngine().GetFrame();
		compiler.state.PushSlot();
		FormulaCore.FormulaResult value = compiler.state.ActiveSegment;
		bool found = base.TryCopyAt(row, column, value, true);
		if (found)
		{
			GetNumberFormat(row, column, mode).FormatValue(ckd, value, ref ckb.formatOutput, 11, activeSelection.DisplayZeros);
			text = ckb.formatOutput.GetText();
		}
		else
		{
			text = EscapedNameBuffer.SharedScratch;
		}
		compiler.state.PopSlot();
		return found;
	}

	/// <summary>
	/// Builds the range's text with tab-separated columns and CRLF-separated rows, with no trailing
	/// separator. A 2x2 range of a, b, c, d gives "a\tb\r\nc\td". Empty cells add nothing, but
	/// their separators remain. Values use the Clipboard number format.
	/// </summary>
	internal string GetRangeText(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		CalcEngine.CompilerState compiler = base.GetCalcEngine().GetFrame();
		compiler.state.PushSlot();
		// guess: 식 (16) = the conditional number formats (RuleComparer.뽔(row, column, ref NumberFormat, ref bool)).
		ApplyAreaOperation(firstRow, firstColumn, lastRow, lastColumn, RuleComparer.AreaOperation.식);
		try
		{
			FormulaCore.FormulaResult value = compiler.state.ActiveSegment;
			int row = firstRow;
			while (true)
			{
				int column = firstColumn;
				while (true)
				{
					// The same value segment is reused for every cell, and the IsEmpty check stops
					// a blank cell from producing text.
					base.GetColumn(column).TryCopyAt(row, value, true);
					if (!value.IsEmpty())
					{
						GetNumberFormat(row, column, DisplayMode.Clipboard).FormatValue(ckd, value, ref ckb.formatOutput, 11, activeSelection.DisplayZeros);
						ckb.formatOutput.GetText().AppendTo(stringBuilder);
					}
					if (++column > lastColumn)
					{
						break;
					}
					stringBuilder.Append("\t");
				}
				if (++row > lastRow)
				{
					break;
				}
				stringBuilder.Append("\r\n");
			}
			return stringBuilder.ToString();
		}
		finally
		{
			// resetFormatting undoes the area operation applied before the loop. Running it in
			// finally, together with PopSlot, keeps both undone even if formatting throws.
			resetFormatting();
			compiler.state.PopSlot();
		}
	}

	internal string GetFormulaText(int row, int column, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		// The shared formula buffer is emptied first, so text left over from an earlier call
		// cannot leak into the result. A cell that writes nothing yields "".
		ckb.formulaBuffer.Resize(0);
		base.GetColumn(column).FormatCell(ref ckb.calcEngine.GetFrame().state, row, ref ckb.formulaBuffer, referenceStyle, false);
		if (ckb.formulaBuffer.CharCount() == 0)
		{
			return "";
		}
		return ckb.formulaBuffer.ToString();
	}

	internal void ShareName(ref EscapedNameBuffer buffer)
	{
		buffer = formatKey;
	}

	/// <summary>
	/// Only ranges spanning all rows or all columns are shrunk, and only along the spanning axis,
	/// down to the used dimension. Taking the Max with the minimum keeps the range from inverting.
	/// Rows 10..1048575 with dimension.MaxRow 4 become 10..10.
	/// </summary>
	internal void ClipToDimension(ref GridRect range)
	{
		if (range.SpansAllRows | range.SpansAllColumns)
		{
			RefreshUsedRanges();
			if (range.SpansAllRows && dimension.MaxRow < range.MaxRow)
			{
				range.MaxRow = System.Math.Max(range.MinRow, dimension.MaxRow);
			}
			if (range.SpansAllColumns && dimension.MaxColumn < range.MaxColumn)
			{
				range.MaxColumn = System.Math.Max(range.MinColumn, dimension.MaxColumn);
			}
		}
	}

	/// <summary>
	/// Needs all 16384 cell blocks. For each run of rows where column 16383 has a cell format, it
	/// walks left while each neighbour holds the same format object, narrowing end to the shortest
	/// shared run. If the shared stretch reaches down to column 8192, the format becomes the row
	/// format for those rows. Cell formats in the shared columns are then dropped, and the other
	/// columns are rewritten so that every cell's effective format is unchanged. Returns whether
	/// anything moved.
	/// </summary>
	private bool MoveSharedFormatsToRows()
	{
		bool changed = false;
		if (cellBlocks.Length == 16384)
		{
			int row = 0;
			while (row <= 1048575)
			{
				// Rows where the last column has no cell format are skipped up to the end of that
				// gap.
				if (!cellBlocks[16383].TryGetRun(row, out var start, out var end, out var format))
				{
					row = end + 1;
					continue;
				}
				int column = 16383;
				bool shared = true;
				do
				{
					if (!cellBlocks[column - 1].TryGetRun(row, out start, out var otherEnd, out var otherFormat) || (object)otherFormat != format)
					{
						// A mismatch at column 8192 or above means fewer than half the columns
						// share the format, so these rows are left alone. A mismatch below 8192
						// keeps the columns from column to 16383 as the shared stretch.
						if (column >= 8192)
						{
							row = otherEnd + 1;
							shared = false;
						}
						break;
					}
					if (otherEnd < end)
					{
						end = otherEnd;
					}
					column--;
				}
				while (column != 0);
				if (!shared)
				{
					continue;
				}
				int blockRow = row;
				do
				{
					// The rows are handled in chunks that end where the current row-format run
					// ends, so rowFormat is constant within each chunk.
					cellFormats.TryGetRun(blockRow, out start, out var rowEnd, out var rowFormat);
					int stop = System.Math.Min(end, rowEnd);
					for (int i = 0; i < column; i++)
					{
						ref CellBlock block = ref cellBlocks[i];
						int j = blockRow;
						while (j <= stop)
						{
							block.TryGetRun(j, out start, out var runEnd, out var current);
							int runStop = System.Math.Min(stop, runEnd);
							// Cells equal to the shared format become redundant once it is the row
							// format, so they are cleared.
							if ((object)current == format)
							{
								block.ClearRange(j, runStop);
							}
							else if (current == null)
							{
								// A cell that inherited from the old row format or column style
								// gets that format set explicitly, so the new row format does not
								// change its look.
								current = rowFormat ?? columnStyles.GetValue(i);
								if ((object)current != format)
								{
									block.SetRange(j, runStop, current);
								}
							}
							j = runStop + 1;
						}
					}
					blockRow = stop + 1;
				}
				while (blockRow <= end);
				cellFormats.SetRange(row, end, format);
				// Formats in the shared columns now come from the row format.
				while (column < 16384)
				{
					cellBlocks[column++].ClearRange(row, end);
				}
				row = end + 1;
				changed = true;
			}
		}
		return changed;
	}

	/// <summary>
	/// If a block's last run reaches the final row (1048575) and starts before row 524288, so that
	/// it covers more than half the column, its format becomes the column's default and its style
	/// in columnStyles. An extra reference is held across the two calls and released after them.
	/// The block must not be empty, since its last entry is read unconditionally.
	/// </summary>
	private void PromoteTrailingFormat(ref CellBlock block, int column)
	{
		CellBlock.Entry[] entries = block.Entries();
		int count = block.Count();
		CellBlock.Entry last = entries[block.IndexAt(count - 1)];
		if (last.End() == 1048575 && last.Start() < 524288)
		{
			CellFormat format = last.Value();
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).AddReference();
			block.ReplaceDefault(this, column, format);
			columnStyles.SetValue(column, format);
			((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).Release();
		}
	}

	/// <summary>
	/// Recomputes the cached bounds only when dirty is set. lastRange covers cell values. dataRange
	/// adds cellStore areas and cell-block formats. storedRange holds the bounds widened by blocks
	/// whose TryExtendBounds reports true. dimension adds column styles, row formats, row and
	/// column flags and chart layout. The result says whether dimension is non-empty, and it is
	/// cached in pendingRefresh for calls made while clean.
	/// </summary>
	internal bool RefreshUsedRanges()
	{
		if (dirty)
		{
			sharedRangeBackup = null;
			dirty = false;
			// These sentinels are one past the last row and column and one before the first, so
			// firstRow <= lastRow holds only once some bound has been found.
			int firstRow = 1048576;
			int firstColumn = 16384;
			int lastRow = -1;
			int lastColumn = -1;
			CellColumn[] cells = ckf;
			// Stops at the first non-empty column. It then scans from the right for the last
			// non-empty column and reads the columns in between, so each column's bounds are read
			// at most once.
			for (int first = 0; first < cells.Length; first++)
			{
				if (!TryGetRowBounds(cells[first], ref firstRow, ref lastRow))
				{
					continue;
				}
				firstColumn = (lastColumn = first);
				int otherFirstRow = 0;
				int otherLastRow = 0;
				for (int last = cells.Length - 1; last > firstColumn; last--)
				{
					if (TryGetRowBounds(cells[last], ref otherFirstRow, ref otherLastRow))
					{
						lastColumn = last;
						if (otherFirstRow < firstRow)
						{
							firstRow = otherFirstRow;
						}
						if (otherLastRow > lastRow)
						{
							lastRow = otherLastRow;
						}
						for (int middle = firstColumn + 1; middle < lastColumn; middle++)
						{
							ExtendRowBounds(cells[middle], ref firstRow, ref lastRow);
						}
						break;
					}
				}
				break;
			}
			if (firstRow <= lastRow)
			{
				lastRange = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
			}
			else
			{
				lastRange = default(GridRect);
			}
			// From here on the bounds grow beyond cell values, and lastRange already holds the
			// value-only rectangle.
			cellStore.ExtendBoundsToAll(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn);
			int savedFirstRow = firstRow;
			int savedFirstColumn = firstColumn;
			int savedLastRow = lastRow;
			int savedLastColumn = lastColumn;
			bool retried = false;
			int explicitFirstRow;
			int explicitFirstColumn;
			int explicitLastRow;
			int explicitLastColumn;
			// Runs at most twice. If MoveSharedFormatsToRows changes the blocks, the bounds are
			// reset to the values saved before the loop, and the blocks are measured again in
			// their new shape.
			while (true)
			{
				explicitFirstRow = firstRow;
				explicitFirstColumn = firstColumn;
				explicitLastRow = lastRow;
				explicitLastColumn = lastColumn;
				for (int column = 0; column < cellBlocks.Length; column++)
				{
					if (cellBlocks[column].Count() == 0)
					{
						continue;
					}
					if (column < firstColumn)
					{
						firstColumn = column;
					}
					if (column > lastColumn)
					{
						lastColumn = column;
					}
					// Promotion happens before the block's bounds are read, so the read sees the
					// block after any format has moved to the column style.
					this.PromoteTrailingFormat(ref cellBlocks[column], column);
					cellBlocks[column].ExtendBounds(ref firstRow, ref lastRow);
					if (cellBlocks[column].TryExtendBounds(ref explicitFirstRow, ref explicitLastRow))
					{
						if (column < explicitFirstColumn)
						{
							explicitFirstColumn = column;
						}
						if (column > explicitLastColumn)
						{
							explicitLastColumn = column;
						}
					}
				}
				if (retried || !MoveSharedFormatsToRows())
				{
					break;
				}
				retried = true;
				firstRow = savedFirstRow;
				firstColumn = savedFirstColumn;
				lastRow = savedLastRow;
				lastColumn = savedLastColumn;
			}
			if (firstRow <= lastRow)
			{
				dataRange = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
			}
			else
			{
				dataRange = default(GridRect);
			}
			if (explicitFirstRow <= explicitLastRow)
			{
				storedRange = new GridRect(explicitFirstRow, explicitFirstColumn, explicitLastRow, explicitLastColumn);
			}
			else
			{
				storedRange = default(GridRect);
			}
			columnStyles.ExtendNonDefaultBounds(ref firstColumn, ref lastColumn);
			columnFlags.ExtendBounds(ref firstColumn, ref lastColumn, 23);
			cellFormats.ExtendBounds(ref firstRow, ref lastRow);
			rowFlags.ExtendBounds(ref firstRow, ref lastRow, 23);
			// storedRange is passed to the chart layout reset. The layout's bounds then widen
			// dimension.
			if (chartDrawing != null)
			{
				chartDrawing.ResetLayout(ref storedRange);
				if (chartDrawing.LayoutState.MinRow < firstRow)
				{
					firstRow = chartDrawing.LayoutState.MinRow;
				}
				if (chartDrawing.LayoutState.MinColumn < firstColumn)
				{
					firstColumn = chartDrawing.LayoutState.MinColumn;
				}
				if (chartDrawing.LayoutState.MaxRow > lastRow)
				{
					lastRow = chartDrawing.LayoutState.MaxRow;
				}
				if (chartDrawing.LayoutState.MaxColumn > lastColumn)
				{
					lastColumn = chartDrawing.LayoutState.MaxColumn;
				}
			}
			// If only one axis has bounds, for example only column styles are set, the other axis
			// is collapsed to 0..0 so that dimension stays a valid rectangle.
			if (lastRow != -1 || lastColumn != -1)
			{
				if (lastRow == -1)
				{
					firstRow = (lastRow = 0);
				}
				if (lastColumn == -1)
				{
					firstColumn = (lastColumn = 0);
				}
				dimension = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
				return pendingRefresh = true;
			}
			dimension = default(GridRect);
			return pendingRefresh = false;
		}
		return pendingRefresh;
	}

	/// <summary>
	/// A row format takes precedence over the column style.
	/// </summary>
	internal CellFormat GetRowOrColumnFormat(int row, int column)
	{
		CellFormat result = cellFormats.GetValue(row);
		if (result != null)
		{
			return result;
		}
		return columnStyles.GetValue(column);
	}

	/// <summary>
	/// Returns the cell-level format at row and column, or null when there is none or it is the
	/// same object as the inherited row or column format. lastColumn is set to the last column over
	/// which that answer holds. When column falls in an unselected interval of selection, the
	/// result is null and lastColumn is the end of that interval. Only the starting column is
	/// checked against the selection.
	/// </summary>
	internal CellFormat GetFormatAcross(int row, int column, out int lastColumn, ref RangeBitSet selection)
	{
		selection.GetInterval(column, out var runStart, out var runEnd, out var selected);
		if (selected)
		{
			CellFormat result = null;
			int current = column;
			// With a row format, the run may extend to column 16383. Without one, it is limited to
			// the column-style run around column.
			runStart = 0;
			runEnd = 16383;
			CellFormat columnFormat = null;
			CellFormat rowFormat = cellFormats.GetValue(row);
			if (rowFormat == null)
			{
				columnStyles.TryGetRun(column, out runStart, out runEnd, out columnFormat);
			}
			if (column < cellBlocks.Length)
			{
				if (runEnd > cellBlocks.Length - 1)
				{
					runEnd = cellBlocks.Length - 1;
				}
				CellFormat cellFormat = cellBlocks[column].GetValue(row);
				result = cellFormat;
				if (result != null)
				{
					CellFormat inherited = rowFormat;
					if (inherited == null)
					{
						inherited = columnFormat;
					}
					// An explicit format identical to the inherited one counts as no format.
					if ((object)result == (object)inherited)
					{
						result = null;
					}
				}
				if (column < ckf.Length)
				{
					if (runEnd > ckf.Length - 1)
					{
						runEnd = ckf.Length - 1;
					}
					// runEnd was clamped to both array lengths, so current + 1 always indexes
					// valid entries. The run grows while the next column has no value at row and
					// holds the same cell-format object.
					while (current < runEnd && !ckf[current + 1].HasValueAt(row) && (object)cellFormat == cellBlocks[current + 1].GetValue(row))
					{
						current++;
					}
				}
				else
				{
					while (current < runEnd && (object)cellFormat == cellBlocks[current + 1].GetValue(row))
					{
						current++;
					}
				}
			}
			else if (column < ckf.Length)
			{
				if (runEnd > ckf.Length - 1)
				{
					runEnd = ckf.Length - 1;
				}
				CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
				// Past the cell blocks, a column has no cell formats, so the run grows while the
				// next column has no cell at row.
				while (current < runEnd && !ckf[current + 1].TrySeek(ref cursor, row))
				{
					current++;
				}
			}
			lastColumn = current;
			return result;
		}
		lastColumn = runEnd;
		return null;
	}

	/// <summary>
	/// Returns the cell format at row and column only when it differs from the row format or column
	/// style it would otherwise inherit, and null otherwise. nextRow is the first row where this
	/// answer may change. It is the end of the cell-block run plus one, lowered to the row-format
	/// run's end plus one when a cell format exists. Columns past the cell blocks give null and
	/// 1048576, one past the last row.
	/// </summary>
	internal CellFormat GetExplicitFormat(int row, int column, out int nextRow)
	{
		if (column < cellBlocks.Length)
		{
			cellBlocks[column].TryGetRun(row, out var _, out var end, out var format);
			nextRow = end + 1;
			if (format != null)
			{
				cellFormats.TryGetRun(row, out var _, out end, out var inherited);
				if (end + 1 < nextRow)
				{
					nextRow = end + 1;
				}
				if (inherited == null)
				{
					inherited = columnStyles.GetValue(column);
				}
				if ((object)format != inherited)
				{
					return format;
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
	/// Lets the visitor replace each run's format in place. Adjacent runs that end up with the same
	/// format object and touch (the previous end plus one equals the next start) are merged. Runs
	/// 0..4 A and 5..9 B, with B mapped to A, become one run 0..9 A. After a removal, i is
	/// decremented so the entry that moved into slot i is visited next.
	/// </summary>
	private void VisitFormats(ref CellBlock block, StyleVisitor visitor)
	{
		int count = block.Count();
		CellBlock.Entry[] entries = block.Entries();
		CellFormat previous = null;
		for (int i = 0; i < count; i++)
		{
			int index = block.IndexAt(i);
			CellFormat format = entries[index].Value();
			visitor(ref format);
			entries[index].SetValue(format);
			if ((object)previous == format)
			{
				int previousIndex = block.IndexAt(i - 1);
				if (entries[previousIndex].End() + 1 == entries[index].Start())
				{
					entries[previousIndex].SetEnd(entries[index].End());
					block.RemoveAt(i, 1, false);
					count--;
					i--;
				}
			}
			previous = format;
		}
		block.Compact();
	}

	/// <summary>
	/// Visits column styles, row formats and then every cell block.
	/// </summary>
	internal void VisitFormats(StyleVisitor visitor)
	{
		VisitFormats(ref columnStyles, visitor);
		VisitFormats(ref cellFormats, visitor);
		for (int i = 0; i < cellBlocks.Length; i++)
		{
			VisitFormats(ref cellBlocks[i], visitor);
		}
	}

	/// <summary>
	/// Precedence is cell format, then row format, then column style.
	/// </summary>
	internal CellFormat GetFormat(int row, int column)
	{
		if (column < cellBlocks.Length)
		{
			CellFormat cellFormat = cellBlocks[column].GetValue(row);
			if (cellFormat != null)
			{
				return cellFormat;
			}
		}
		CellFormat rowFormat = cellFormats.GetValue(row);
		if (rowFormat != null)
		{
			return rowFormat;
		}
		return columnStyles.GetValue(column);
	}

	internal bool TryGetRowFormat(int row, out int lastRow, out CellFormat format)
	{
		return cellFormats.TryGetRun(row, out int firstRow, out lastRow, out format);
	}

	internal CellFormat GetColumnFormat(int column)
	{
		return columnStyles.GetValue(column);
	}

	/// <summary>
	/// Same precedence as GetFormat, but read through PeekValue.
	/// </summary>
	internal CellFormat FindFormat(int row, int column)
	{
		if (column < cellBlocks.Length)
		{
			CellFormat cellFormat = cellBlocks[column].PeekValue(row);
			if (cellFormat != null)
			{
				return cellFormat;
			}
		}
		CellFormat rowFormat = cellFormats.PeekValue(row);
		if (rowFormat != null)
		{
			return rowFormat;
		}
		return columnStyles.PeekValue(column);
	}

	/// <summary>
	/// Returns the effective format at row and sets lastRow to the last row, no later than maxRow,
	/// over which that format stays the same. With maxRow 100, a cell-block gap ending at row 40
	/// and a row-format run ending at 60, the result comes from the row format or column style, and
	/// lastRow is 40.
	/// </summary>
	internal CellFormat GetFormatRun(int row, int maxRow, int column, out int lastRow)
	{
		int start;
		int end;
		CellFormat format;
		if (column < cellBlocks.Length)
		{
			if (cellBlocks[column].TryGetRun(row, out start, out end, out format))
			{
				lastRow = System.Math.Min(maxRow, end);
				return format;
			}
			// When TryGetRun finds no cell format, end is the end of the gap. The inherited format
			// is valid only up to there.
			if (end < maxRow)
			{
				maxRow = end;
			}
		}
		cellFormats.TryGetRun(row, out start, out end, out format);
		if (format == null)
		{
			format = columnStyles.GetValue(column);
		}
		lastRow = System.Math.Min(maxRow, end);
		return format;
	}

	/// <summary>
	/// Advances row to the next row where the cell block or the row formats change. 1048576 stands
	/// for no change when the column has no cell block. The next row is returned at once when the
	/// cell block already changes there.
	/// </summary>
	internal void NextFormatChange(ref int row, int column)
	{
		int next = 1048576;
		if (column < cellBlocks.Length)
		{
			next = cellBlocks[column].NextChange(row);
			if (next == row + 1)
			{
				row = next;
				return;
			}
		}
		row = System.Math.Min(next, cellFormats.NextChange(row));
	}

	/// <summary>
	/// Sets firstRow and lastRow to the column's own row bounds; false (bounds untouched) when the
	/// column holds no cell.
	/// </summary>
	private static bool TryGetRowBounds(CellColumn cells, ref int firstRow, ref int lastRow)
	{
		int last = cells.GetRowLimit() - 1;
		if (last < 0)
		{
			return false;
		}
		firstRow = cells.GetFirstRow();
		lastRow = last;
		return true;
	}

	/// <summary>
	/// Only widens the bounds, and skips a column that holds no cell.
	/// </summary>
	private static void ExtendRowBounds(CellColumn cells, ref int firstRow, ref int lastRow)
	{
		int last = cells.GetRowLimit() - 1;
		if (last >= 0)
		{
			if (last > lastRow)
			{
				lastRow = last;
			}
			int first = cells.GetFirstRow();
			if (first < firstRow)
			{
				firstRow = first;
			}
		}
	}

	/// <summary>
	/// The low 3 bits of each run hold a level from 0 to 7. delta is added and the result clamped.
	/// The other bits are kept through value &amp; -8. A run with value 11 (level 3 with bit 8) and
	/// delta -5 becomes 8. Runs are clipped at last. The do-while handles index first even when
	/// first &gt; last. Returns whether any run changed.
	/// </summary>
	internal bool AdjustOutlineLevels(ref BlockSet flags, int first, int last, int delta)
	{
		bool changed = false;
		int index = first;
		do
		{
			flags.GetRun(index, out var _, out var end, out var value);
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
				changed = true;
				flags.SetRange(index, end, (value & -8) | newLevel);
			}
			index = end + 1;
		}
		while (index <= last);
		return changed;
	}

	/// <summary>
	/// Columns at or beyond ckf.Length have no CellColumn and report no value.
	/// </summary>
	private bool HasCellValue(int row, int column)
	{
		if (column < ckf.Length)
		{
			return ckf[column].HasValueAt(row);
		}
		return false;
	}

	private bool HasCellEntry(int row, int column)
	{
		if (column < ckf.Length)
		{
			return ckf[column].IsOccupied(row);
		}
		return false;
	}

	/// <summary>
	/// lastColumn is clamped to the existing CellColumns before scanning. The scan stops at the
	/// first column with any cell in the row band.
	/// </summary>
	private bool AnyCellsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (lastColumn >= ckf.Length)
		{
			lastColumn = ckf.Length - 1;
		}
		for (int i = firstColumn; i <= lastColumn; i++)
		{
			if (ckf[i].HasAny(firstRow, lastRow))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports whether the cell has a cell entry or an explicit format. nextRow is lowered to the
	/// nearest row where that answer may change. When a cell entry is found, only the cell run's
	/// end is considered, and GetExplicitFormat is not called.
	/// </summary>
	private bool 뽔(int row, int column, ref int nextRow)
	{
		if (column < ckf.Length)
		{
			bool hasCell = ckf[column].TryGetRunEnd(row, out var cellNext);
			if (cellNext < nextRow)
			{
				nextRow = cellNext;
			}
			if (hasCell)
			{
				return true;
			}
		}
		if (GetExplicitFormat(row, column, out var formatNext) != null)
		{
			if (formatNext < nextRow)
			{
				nextRow = formatNext;
			}
			return true;
		}
		if (formatNext < nextRow)
		{
			nextRow = formatNext;
		}
		return false;
	}

	/// <summary>
	/// True when row falls within the column's row limit or within the cell block's last index.
	/// Whether the cell itself is occupied is not checked.
	/// </summary>
	private bool 쓼(int row, int column)
	{
		if (column < ckf.Length && row < ckf[column].GetRowLimit())
		{
			return true;
		}
		if (column < cellBlocks.Length && row <= cellBlocks[column].LastIndex())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// formatKey is built from the passed buffer, and sheet kind, visibility and recalculation mode
	/// are set.
	/// </summary>
	internal void Initialize(EscapedNameBuffer name, SpreadsheetGear.SheetType sheetType, SpreadsheetGear.SheetVisibility sheetVisibility, bool recalculate)
	{
		formatKey = new EscapedNameBuffer(ref name);
		SetSheetKind(sheetType);
		visibility = sheetVisibility;
		autoRecalc = recalculate;
	}

	/// <summary>
	/// This overload leaves sheet kind and the recalculation setting unchanged.
	/// </summary>
	internal void Initialize(string name, SpreadsheetGear.SheetVisibility sheetVisibility)
	{
		formatKey = new EscapedNameBuffer(name);
		visibility = sheetVisibility;
	}

	internal void ChangeSheetType(SpreadsheetGear.SheetType sheetType)
	{
		SetSheetKind(sheetType);
	}

	/// <summary>
	/// V1 name of AdjustShapes, as V1 callers use it before a row height or column width change
	/// (WorksheetImpl.cs AutoFitRows, CellRange.FormatConditionCollection.cs RangeNode).
	/// </summary>
	internal void 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn, bool shiftDown, bool shiftRight, bool notify)
	{
		AdjustShapes(firstRow, firstColumn, lastRow, lastColumn, shiftDown, shiftRight, notify);
	}

	/// <summary>
	/// IsDirty is set while chart positions are updated and set to false afterwards. The sheet is
	/// invalidated unless drawingBusy is set.
	/// </summary>
	internal void AdjustShapes(int firstRow, int firstColumn, int lastRow, int lastColumn, bool shiftDown, bool shiftRight, bool notify)
	{
		if (chartDrawing != null)
		{
			IsDirty = true;
			chartDrawing.UpdatePositions(firstRow, firstColumn, lastRow, lastColumn, shiftDown, shiftRight, notify);
			IsDirty = false;
		}
		if (!drawingBusy)
		{
			Invalidate(false);
		}
	}

	/// <summary>
	/// Finds the lowest column after column where column flags, styles or widths change, capped at
	/// lastColumn + 1. If that is beyond column + 1, it instead returns the first later column
	/// holding any cells. The capped value is returned only when no such column exists.
	/// </summary>
	internal int NextColumnChange(int column, int lastColumn)
	{
		int result = lastColumn + 1;
		int next = column;
		if (columnFlags.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		next = column;
		if (columnStyles.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		next = column;
		if (columnWidths.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		if (result > column + 1)
		{
			CellColumn[] cells = ckf;
			while (true)
			{
				column++;
				if (column < cells.Length)
				{
					if (cells[column].GetRowLimit() == 0)
					{
						continue;
					}
					return column;
				}
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Finds the lowest row after row where the column's cell block, row flags, row formats or
	/// columnHeights change, capped at lastRow + 1. When that is beyond row + 1, the next occupied
	/// cell of the column may bring it closer.
	/// </summary>
	internal int NextRowChange(int column, int row, int lastRow)
	{
		int result = lastRow + 1;
		int next = row;
		if (column < cellBlocks.Length && cellBlocks[column].TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (rowFlags.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (cellFormats.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		next = row;
		if (columnHeights.TryNextChange(ref next) && next < result)
		{
			result = next;
		}
		if (result > row + 1)
		{
			CellColumn cells = base.GetColumn(column);
			if (cells.GetRowLimit() > row)
			{
				next = cells.NextOccupied(row + 1);
				if (next < result)
				{
					result = next;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Shifts cells, formats, borders, comments, stored areas and rules right or down by the size
	/// of the inserted band, then fills the band from its neighbours. rowOffset and columnOffset
	/// carry the shift: inserting rows 5..7 moves row 5 to row 8.
	/// </summary>
	internal void InsertCells(int firstRow, int firstColumn, int lastRow, int lastColumn, SpreadsheetGear.InsertShiftDirection shiftDirection)
	{
		int columnCount = lastColumn - firstColumn + 1;
		int rowCount = lastRow - firstRow + 1;
		int rowOffset = 0;
		int columnOffset = 0;
		if (shiftDirection == SpreadsheetGear.InsertShiftDirection.Right)
		{
			AdjustShapes(firstRow, firstColumn, lastRow, 32767, false, true, true);
			columnOffset = columnCount;
			// A band spanning every row is a whole-column insert. Column widths, flags, styles,
			// listeners and data validations shift as well, and the new columns have bit 8
			// cleared.
			if (rowCount == 1048576)
			{
				columnWidths.InsertRange(firstColumn, columnCount);
				columnFlags.InsertRange(firstColumn, columnCount);
				columnFlags.SetBits(firstColumn, lastColumn, 8, false);
				dirtyState.MarkColumnsChanged(false);
				// The new columns take the style of the column currently at firstColumn.
				columnStyles.Insert(firstColumn, columnCount, ckd.GetCellFormats(), columnStyles.GetValue(firstColumn));
				for (int i = 0; i < listeners.GetCount(); i++)
				{
					listeners.GetItem(i).OnColumnsInserted(firstColumn, columnCount);
				}
				dataValidations.InsertColumns(firstColumn, columnCount);
				// From the rightmost column holding cells down to firstColumn, each CellColumn
				// moves columnCount places right, and a new empty column takes its old slot.
				for (int column = ckf.Length - 1; column >= firstColumn; column--)
				{
					if (ckf[column].GetRowLimit() == 0)
					{
						continue;
					}
					if (column + columnCount >= ckf.Length)
					{
						base.GrowColumns(column + columnCount);
					}
					do
					{
						CellColumn moved = ckf[column];
						// The moved column keeps its object and its chain but takes its new index,
						// and a fresh empty column fills the vacated slot.
						moved.Epoch = column + columnCount;
						MoveChain(ckb, column, column + columnCount);
						ckf[column + columnCount] = moved;
						ckf[column] = new CellColumn(this, column);
						column--;
					}
					while (column >= firstColumn);
					break;
				}
				// When the column left of the band has cell formats, the new columns copy them.
				// Otherwise they start empty.
				bool copyLeft = false;
				if (firstColumn != 0 && firstColumn <= cellBlocks.Length && !cellBlocks[firstColumn - 1].IsEmpty())
				{
					EnsureCellBlocks(lastColumn);
					copyLeft = true;
				}
				// Blocks that would move past column 16383 are reset rather than moved.
				int lastMoved = cellBlocks.Length - 1;
				if (lastMoved + columnCount > 16383)
				{
					lastMoved = 16383 - columnCount;
				}
				int dropped = lastMoved;
				while (++dropped < cellBlocks.Length)
				{
					cellBlocks[dropped].Reset();
				}
				if (lastMoved >= firstColumn)
				{
					EnsureCellBlocks(lastColumn + 1 + (lastMoved - firstColumn));
					ArrayUtil.Copy(cellBlocks, firstColumn, cellBlocks, lastColumn + 1, lastMoved - firstColumn + 1);
				}
				int lastCleared = System.Math.Min(cellBlocks.Length - 1, lastColumn);
				for (int column = firstColumn; column <= lastCleared; column++)
				{
					cellBlocks[column] = default(CellBlock);
					if (copyLeft)
					{
						// Each new column copies the one before it. The first one then takes the
						// borders of the column right of the band (lastColumn + 1 after the
						// shift). Later columns copy that merged result, so all of them get those
						// borders.
						cellBlocks[column].CopyFrom(ref cellBlocks[column - 1]);
						if (column != firstColumn)
						{
							continue;
						}
						int row = 0;
						while (row <= 1048575)
						{
							CellFormat leftFormat = GetFormatRun(row, 1048575, column, out var runEnd);
							CellFormat rightFormat = GetFormatRun(row, 1048575, lastColumn + 1, out var rightEnd);
							runEnd = System.Math.Min(runEnd, rightEnd);
							CellFormat merged = leftFormat.WithBordersOf(rightFormat);
							if ((object)merged != leftFormat)
							{
								cellBlocks[column].SetRange(row, runEnd, merged);
							}
							row = runEnd + 1;
						}
					}
					else
					{
						cellBlocks[column].Initialize(ckd.GetCellFormats(), null, 1048575);
					}
				}
			}
			else
			{
				// Partial-height insert: cells in the row band are copied right to left, so each
				// source is read before it is overwritten. Cells that would pass column 16383 are
				// dropped.
				for (int target = System.Math.Min(ckf.Length + columnCount - 1, 16383); target > lastColumn; target--)
				{
					int copied = 0;
					CellColumn source = ckf[target - columnCount];
					int sourceLast = System.Math.Min(lastRow, source.GetRowLimit() - 1);
					if (sourceLast >= firstRow && source.HasAny(firstRow, sourceLast))
					{
						copied = sourceLast - firstRow + 1;
						CellColumn[] cells = base.EnsureColumns(target);
						cells[target].CopyRange(source, firstRow, firstRow, copied, copied, false, true, null, false, false, true);
						cells[target].InvalidateRange(firstRow, sourceLast);
					}
					// Rows of the band that received no copied cells are cleared in the target.
					if (copied < rowCount && target < ckf.Length)
					{
						ckf[target].ClearRows(firstRow + copied, rowCount - copied, false);
					}
				}
				// For each target column, formats in the band are rebuilt from the source column
				// columnCount to the left, segment by segment where either column's format
				// changes. An explicit format is set only where it differs from what the target
				// would inherit.
				for (int target = System.Math.Min(System.Math.Max(cellBlocks.Length - 1, columnStyles.LastIndex()) + columnCount, 16383); target > lastColumn; target--)
				{
					if (target < cellBlocks.Length)
					{
						cellBlocks[target].ClearRange(firstRow, lastRow);
					}
					int row = firstRow;
					int next;
					for (; row <= lastRow; row = next)
					{
						int targetNext = row;
						NextFormatChange(ref targetNext, target);
						int sourceNext = row;
						NextFormatChange(ref sourceNext, target - columnCount);
						next = System.Math.Min(targetNext, sourceNext);
						CellFormat sourceFormat = GetFormat(row, target - columnCount);
						if ((object)GetFormat(row, target) != sourceFormat)
						{
							EnsureCellBlocks(target);
							cellBlocks[target].SetRange(row, System.Math.Min(next - 1, lastRow), sourceFormat);
						}
					}
				}
				// The inserted cells are cleared. Each row then takes the format of the cell to
				// its left, and the first column also takes the borders of the cell to the right
				// of the band. At column 0, each row takes its row format or the column default.
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					if (column < ckf.Length)
					{
						ckf[column].ClearRows(firstRow, rowCount, false);
					}
					if (column < cellBlocks.Length)
					{
						cellBlocks[column].ClearRange(firstRow, lastRow);
					}
					for (int row = firstRow; row <= lastRow; row++)
					{
						CellFormat format;
						if (firstColumn != 0)
						{
							format = GetFormat(row, column - 1);
							if (column == firstColumn)
							{
								format = format.WithBordersOf(GetFormat(row, lastColumn + 1));
							}
						}
						else
						{
							format = cellFormats.GetValue(row);
							if (format == null)
							{
								format = columnStyles.DefaultValue();
							}
						}
						if ((object)GetFormat(row, column) != format)
						{
							EnsureCellBlocks(column);
							cellBlocks[column].SetValue(row, format);
						}
					}
				}
			}
			// These steps run after the shift, so borders and comments are offset across the whole
			// width to the sheet edge. The band then copies borders and comments from the column
			// left of it.
			borderResolver.OffsetAreas(firstRow, firstColumn, lastRow, 16383, rowOffset, columnOffset);
			comments.OffsetAreas(firstRow, firstColumn, lastRow, 16383, rowOffset, columnOffset);
			new FormulaCore.CellMoveChange(this, firstRow, firstColumn, lastRow, 16383, rowOffset, columnOffset).Apply();
			if (firstColumn > 0)
			{
				borderResolver.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				borderResolver.CopyRange((FormulaCore.CopyContext)null, borderResolver, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
				comments.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				comments.CopyRange((FormulaCore.CopyContext)null, comments, firstRow, firstColumn - 1, lastRow, firstColumn - 1, firstRow, firstColumn, lastRow, lastColumn);
			}
			// Widened so that the shared steps below cover everything that moved, up to the last
			// column.
			lastColumn = 16383;
		}
		else
		{
			AdjustShapes(firstRow, firstColumn, 1048575, lastColumn, true, false, true);
			rowOffset = rowCount;
			// A band spanning every column is a whole-row insert. Heights, flags, row formats,
			// listeners and page breaks shift as well. The new rows have bit 8 cleared and are
			// filled with the row format at firstRow, or the column default.
			if (columnCount == 16384)
			{
				columnHeights.InsertRange(firstRow, rowCount);
				rowFlags.InsertRange(firstRow, rowCount);
				rowFlags.SetBits(firstRow, lastRow, 8, false);
				dirtyState.MarkRowsChanged(false);
				CellFormat fill = cellFormats.GetValue(firstRow) ?? columnStyles.DefaultValue();
				cellFormats.Insert(firstRow, rowCount, ckd.GetCellFormats(), fill);
				for (int i = 0; i < listeners.GetCount(); i++)
				{
					listeners.GetItem(i).OnRowsInserted(firstRow, rowCount);
				}
				horizontalBreaks.InsertRows(firstRow, rowCount);
			}
			int lastFormattedRow = cellFormats.LastIndex();
			// Row formats do not move in a partial insert. When some row format lies at or below
			// firstRow - 1, each column's effective formats are shifted down explicitly. Otherwise
			// a plain block insert is enough.
			bool fillOnly = columnCount == 16384 || lastFormattedRow < 0 || lastFormattedRow < firstRow - 1;
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				if (fillOnly)
				{
					if (column < cellBlocks.Length)
					{
						cellBlocks[column].Insert(firstRow, rowCount, ckd.GetCellFormats(), GetFormat(firstRow, column));
					}
				}
				else
				{
					// Working from the bottom up, each row's effective format is written as an
					// explicit format rowCount rows lower, unless that row already inherits the
					// same format. Working upwards keeps sources from being overwritten, and rows
					// moved past 1048575 are lost.
					int row = 1048575 - rowCount;
					int lastUsed = System.Math.Max((column < cellBlocks.Length) ? cellBlocks[column].LastIndex() : (-1), lastFormattedRow);
					if (lastUsed < row)
					{
						row = lastUsed;
					}
					if (row >= firstRow)
					{
						EnsureCellBlocks(column);
						do
						{
							CellFormat format = GetFormat(row, column);
							cellBlocks[column].SetValue(row + rowCount, null);
							if ((object)GetFormat(row + rowCount, column) != format)
							{
								cellBlocks[column].SetValue(row + rowCount, format);
							}
							row--;
						}
						while (row >= firstRow);
					}
					// Inserted rows take the format of the row above, with the borders of the row
					// below the band. At row 0 they take the column style.
					CellFormat neighbour = ((firstRow != 0) ? GetFormat(firstRow - 1, column) : columnStyles.GetValue(column));
					neighbour = neighbour.WithBordersOf(GetFormat(lastRow + 1, column));
					if (column < cellBlocks.Length)
					{
						cellBlocks[column].ClearRange(firstRow, lastRow);
					}
					row = firstRow;
					while (row <= lastRow)
					{
						if ((object)GetFormat(row, column) != neighbour)
						{
							EnsureCellBlocks(column);
							cellBlocks[column].SetValue(row, neighbour);
						}
						row++;
					}
				}
				if (column < ckf.Length && firstRow < ckf[column].GetRowLimit())
				{
					ckf[column].ShiftRowsFrom(firstRow, rowOffset);
				}
			}
			borderResolver.OffsetAreas(firstRow, firstColumn, 1048575, lastColumn, rowOffset, columnOffset);
			comments.OffsetAreas(firstRow, firstColumn, 1048575, lastColumn, rowOffset, columnOffset);
			new FormulaCore.CellMoveChange(this, firstRow, firstColumn, 1048575, lastColumn, rowOffset, columnOffset).Apply();
			if (firstRow > 0)
			{
				borderResolver.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				borderResolver.CopyRange((FormulaCore.CopyContext)null, borderResolver, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
				comments.RemoveArea(firstRow, firstColumn, lastRow, lastColumn);
				comments.CopyRange((FormulaCore.CopyContext)null, comments, firstRow - 1, firstColumn, firstRow - 1, lastColumn, firstRow, firstColumn, lastRow, lastColumn);
			}
			// Widened so that the shared steps below cover every row that moved.
			lastRow = 1048575;
		}
		cellStore.OffsetAreas(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset);
		cellRules.Shift(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset);
		if (autoFilter != null)
		{
			// The auto filter gets the original band extent, because lastRow or lastColumn has
			// just been widened to the sheet edge.
			autoFilter.InsertCells(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1, rowOffset, columnOffset);
		}
		ClearRowHeightFlags(firstRow, lastRow);
		MarkColumnsChanged(firstColumn, lastColumn, true);
	}

	/// <summary>
	/// Only cell entries and cellStore areas count. Formats do not make a range non-empty.
	/// </summary>
	internal bool IsRangeEmpty(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int last = System.Math.Min(lastColumn, ckf.Length - 1);
		for (int i = firstColumn; i <= last; i++)
		{
			if (ckf[i].HasAny(firstRow, lastRow))
			{
				return false;
			}
		}
		if (cellStore.Intersects(firstRow, firstColumn, lastRow, lastColumn))
		{
			return false;
		}
		return true;
	}

	internal bool IsCellVisible(int row, int column)
	{
		if (IsRowVisible(row))
		{
			return IsColumnVisible(column);
		}
		return false;
	}

	internal bool IsColumnHidden(int column)
	{
		return (columnFlags.GetValue(column) & 8) != 0;
	}

	/// <summary>
	/// A column is visible only when bit 8 is clear and its width is not zero.
	/// </summary>
	internal bool IsColumnVisible(int column)
	{
		if ((columnFlags.GetValue(column) & 8) == 0)
		{
			return columnWidths.GetValue(column) != 0;
		}
		return false;
	}

	internal bool AnyColumnVisible(int firstColumn, int lastColumn)
	{
		return HasFlagsInVisibleRows(ref columnFlags, ref columnWidths, firstColumn, lastColumn);
	}

	internal bool AnyRowVisible(int firstRow, int lastRow)
	{
		return HasFlagsInVisibleRows(ref rowFlags, ref columnHeights, firstRow, lastRow);
	}
}
