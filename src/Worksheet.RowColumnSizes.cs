using global::System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal void CopyConditionalRules(Worksheet source, int srcTop, int srcLeft, int srcBottom, int srcRight, int dstTop, int dstLeft, int dstBottom, int dstRight)
	{
		for (int i = 0; i < ((Hyperlink.RuleList<Hyperlink>)source.cellRules).GetCount(); i++)
		{
			Hyperlink rule = source.cellRules.GetItem(i);
			if (rule.GetArea().Intersects(srcTop, srcLeft, srcBottom, srcRight))
			{
				// Tiles the source block over the destination in steps of the source height and
				// width, so a 2x3 source copied to a 4x6 area is applied four times.
				for (int row = dstTop; row <= dstBottom; row += srcBottom - srcTop + 1)
				{
					for (int col = dstLeft; col <= dstRight; col += srcRight - srcLeft + 1)
					{
						// Each tile starts from the rule's full area, clipped to the source block
						// and then shifted by the tile offset.
						GridRect area = rule.GetArea();
						if (area.MinRow < srcTop)
						{
							area.MinRow = srcTop;
						}
						if (area.MinColumn < srcLeft)
						{
							area.MinColumn = srcLeft;
						}
						if (area.MaxRow > srcBottom)
						{
							area.MaxRow = srcBottom;
						}
						if (area.MaxColumn > srcRight)
						{
							area.MaxColumn = srcRight;
						}
						area.Offset(row - srcTop, col - srcLeft);
						cellRules.AddCopy(rule, area);
					}
				}
			}
		}
	}

	private void MergeBorder(ref BorderLine current, BorderLine candidate, ref bool empty, bool first)
	{
		// Keeps current when the two borders agree. A differing empty candidate marks the side
		// empty; a differing non-empty one replaces current only on the first cell or when current
		// is still empty, and otherwise the side is mixed and treated as empty.
		if (!current.IsSameAs(ref candidate))
		{
			if (candidate.Style == BorderLineStyle.None)
			{
				empty = true;
			}
			else if (current.Style == BorderLineStyle.None || first)
			{
				current = candidate;
			}
			else
			{
				empty = true;
			}
		}
	}

	internal void ApplyOutlineBorders(int top, int left, int bottom, int right)
	{
		BorderLine[] borders = null;
		CellFormat cell = GetFormat(top, left);
		BorderLine leftBorder = cell.Borders()[0];
		BorderLine rightBorder = cell.Borders()[1];
		BorderLine topBorder = cell.Borders()[2];
		BorderLine bottomBorder = cell.Borders()[3];
		bool leftEmpty = leftBorder.Style == BorderLineStyle.None;
		bool topEmpty = topBorder.Style == BorderLineStyle.None;
		bool rightEmpty = false;
		bool bottomEmpty = false;
		BorderLine border = default(BorderLine);
		for (int col = left; col <= right; col++)
		{
			cell = GetFormat(top, col);
			MergeBorder(ref topBorder, cell.Borders()[2], ref topEmpty, col == left);
			if (top != bottom)
			{
				cell = GetFormat(bottom, col);
			}
			MergeBorder(ref bottomBorder, cell.Borders()[3], ref bottomEmpty, col == left);
		}
		int row = top;
		while (row <= bottom)
		{
			int blockEnd;
			CellFormat edge = GetFormatRun(row, bottom, left, out blockEnd);
			MergeBorder(ref leftBorder, edge.Borders()[0], ref leftEmpty, row == top);
			if (left != right)
			{
				int rightEnd;
				edge = GetFormatRun(row, bottom, right, out rightEnd);
				// The left and right edge runs may end at different rows; the shorter run bounds
				// the block so neither edge is read past a format change.
				if (rightEnd < blockEnd)
				{
					blockEnd = rightEnd;
				}
			}
			MergeBorder(ref rightBorder, edge.Borders()[1], ref rightEmpty, row == top);
			// The first row is always handled alone, and when a run reaches the bottom the row
			// just before the bottom is stepped one at a time, so the bottom row gets its own pass
			// and its bottom edge is checked separately.
			if (row == top || (blockEnd == bottom && row < bottom))
			{
				row++;
			}
			else
			{
				row = blockEnd + 1;
			}
		}
		// A side that ended as mixed or blank is forced to the empty border so all four sides are
		// written uniformly below.
		if (leftEmpty)
		{
			leftBorder = BorderLine.Empty;
		}
		else if (leftBorder.Style == BorderLineStyle.None)
		{
			leftEmpty = true;
		}
		if (rightEmpty)
		{
			rightBorder = BorderLine.Empty;
		}
		else if (rightBorder.Style == BorderLineStyle.None)
		{
			rightEmpty = true;
		}
		if (topEmpty)
		{
			topBorder = BorderLine.Empty;
		}
		else if (topBorder.Style == BorderLineStyle.None)
		{
			topEmpty = true;
		}
		if (bottomEmpty)
		{
			bottomBorder = BorderLine.Empty;
		}
		else if (bottomBorder.Style == BorderLineStyle.None)
		{
			bottomEmpty = true;
		}
		bool allEmpty = leftEmpty && rightEmpty && topEmpty && bottomEmpty;
		for (int col = left; col <= right; col++)
		{
			int current = top;
			do
			{
				cell = GetFormat(top, left);
				cell.Borders().GetSideCount();
				int runEnd;
				CellFormat existing = GetFormatRun(current, bottom, col, out runEnd);
				// Mirrors the row stepping of the edge scan: the top row is written alone and the
				// bottom row is kept apart, so top and bottom borders land only on their own rows.
				if (current == top)
				{
					runEnd = top;
				}
				else if (runEnd == bottom && current < bottom)
				{
					runEnd--;
				}
				CellFormat updated = cell;
				// When every outline side is empty and the cell has no borders to clear, the write
				// is skipped.
				if (!allEmpty || existing.Borders().GetSideCount() != 0)
				{
					if (borders == null)
					{
						borders = new BorderLine[4];
					}
					for (int side = 0; side < 4; side++)
					{
						bool clear = true;
						switch (side)
						{
						case 0:
							if (col == left)
							{
								clear = leftEmpty;
								border = leftBorder;
							}
							break;
						case 1:
							if (col == right)
							{
								clear = rightEmpty;
								border = rightBorder;
							}
							break;
						case 2:
							if (current == top)
							{
								clear = topEmpty;
								border = topBorder;
							}
							break;
						case 3:
							if (current == bottom)
							{
								clear = bottomEmpty;
								border = bottomBorder;
							}
							break;
						}
						borders[side] = (clear ? BorderLine.Empty : border);
					}
					updated = cell.WithBorders(borders);
				}
				// Writes only when the format actually changes, so unchanged runs are not
				// rewritten.
				if (!object.ReferenceEquals(existing, updated))
				{
					SetAreaFormat(current, col, runEnd, col, updated);
				}
				current = runEnd + 1;
			}
			while (current <= bottom);
		}
	}

	internal void DeleteCells(int top, int left, int bottom, int right, DeleteShiftDirection shift)
	{
		int columnCount = right - left + 1;
		int rowCount = bottom - top + 1;
		int rowOffset = 0;
		int columnOffset = 0;
		// A left shift moves later columns left by the deleted width; any other direction moves
		// later rows up by the deleted height.
		if (shift == DeleteShiftDirection.Left)
		{
			columnOffset = -columnCount;
		}
		else
		{
			rowOffset = -rowCount;
		}
		this.ClearRangeContents(top, left, bottom, right, false);
		this.UpdateRulesRange(top, left, bottom, right);
		this.ClearCommentsRange(top, left, bottom, right);
		this.NotifyShapesOfRange(top, left, bottom, right);
		if (shift == DeleteShiftDirection.Left)
		{
			this.AdjustShapes(top, left, bottom, 16383, false, true, true);
			// Only when whole columns are deleted are column widths, flags, styles, validations
			// and column storage shifted; a partial column delete moves cells only within the rows
			// given.
			if (rowCount == 1048576)
			{
				columnWidths.DeleteRange(left, columnCount);
				columnFlags.DeleteRange(left, columnCount);
				dirtyState.MarkColumnsChanged(false);
				columnStyles.Delete(left, columnCount);
				for (int i = 0; i < listeners.GetCount(); i++)
				{
					listeners.GetItem(i).OnColumnsDeleted(left, columnCount);
				}
				dataValidations.DeleteColumns(left, columnCount);
				int remaining = ckf.Length - 1 - right;
				int col;
				if (remaining > 0)
				{
					// Column objects past the deleted block are moved down with their chains and
					// renumbered, and the freed tail gets fresh columns, so ckf keeps its length.
					for (col = left; col < left + remaining; col++)
					{
						CellColumn column = ckf[col + columnCount];
						column.Epoch = col;
						MoveChain(ckb, col + columnCount, col);
						ckf[col] = column;
					}
					for (; col < ckf.Length; col++)
					{
						ckf[col] = new CellColumn(this, col);
					}
				}
				col = left;
				while (col <= right && col < cellBlocks.Length)
				{
					cellBlocks[col].Clear();
					col++;
				}
				int moved = cellBlocks.Length - (right + 1);
				if (moved > 0)
				{
					global::ArrayUtil.Copy(cellBlocks, right + 1, cellBlocks, left, moved);
				}
				// Blocks left at the tail after the copy still duplicate moved ones; they are
				// cleared and then reset to empty blocks covering all rows.
				for (col = Math.Max(cellBlocks.Length - columnCount, left); col <= right; col++)
				{
					if (col >= cellBlocks.Length)
					{
						break;
					}
					cellBlocks[col].Clear();
				}
				while (col < cellBlocks.Length)
				{
					cellBlocks[col] = default(CellBlock);
					cellBlocks[col].InitializeStore(ckd.GetCellFormats(), null, 1048575);
					col++;
				}
			}
			else
			{
				for (int col = left; col < ckf.Length; col++)
				{
					int copied = 0;
					if (col + columnCount < ckf.Length)
					{
						CellColumn source = ckf[col + columnCount];
						int lastRow = Math.Min(bottom, source.GetRowLimit() - 1);
						if (lastRow >= top && source.HasAny(top, lastRow))
						{
							copied = lastRow - top + 1;
							CellColumn target = ckf[col];
							target.CopyRange(source, top, top, copied, copied, false, true, null, false, false, true);
							target.InvalidateRange(top, lastRow);
						}
					}
					if (copied < rowCount)
					{
						ckf[col].ClearRows(top + copied, rowCount - copied, false);
					}
				}
				int lastColumn = Math.Max(cellBlocks.Length - 1, columnStyles.GetLastIndex());
				for (int col = left; col <= lastColumn; col++)
				{
					if (col < cellBlocks.Length)
					{
						cellBlocks[col].ResetRange(top, bottom);
					}
					for (int row = top; row <= bottom; row++)
					{
						// Columns beyond the last grid column have no neighbour to shift from and
						// take the default format instead.
						CellFormat format = ((col > 16383) ? defaultRange() : GetFormat(row, col + columnCount));
						if (!object.ReferenceEquals(GetFormat(row, col), format))
						{
							EnsureCellBlocks(col);
							cellBlocks[col].SetFormatAt(row, format);
						}
					}
				}
			}
			// The affected area now reaches the last column because everything to the right of the
			// deletion moved.
			right = 16383;
		}
		else
		{
			this.AdjustShapes(top, left, 1048575, right, true, false, true);
			// Row heights, row flags and row formats shift only for full-row deletes, or when the
			// active auto filter covers the deleted area.
			if (columnCount == 16384 || (autoFilterApplied && autoFilter.IsShiftAllowed(top, left, bottom, right)))
			{
				columnHeights.DeleteRange(top, rowCount);
				rowFlags.DeleteRange(top, rowCount);
				dirtyState.MarkRowsChanged(false);
				cellFormats.Delete(top, rowCount);
			}
			if (columnCount == 16384)
			{
				for (int i = 0; i < listeners.GetCount(); i++)
				{
					listeners.GetItem(i).OnRowsDeleted(top, rowCount);
				}
				horizontalBreaks.DeleteRows(top, rowCount);
			}
			int lastColumn = Math.Max(ckf.Length, cellBlocks.Length) - 1;
			lastColumn = Math.Max(lastColumn, columnStyles.GetLastIndex());
			if (lastColumn > right)
			{
				lastColumn = right;
			}
			for (int col = left; col <= lastColumn; col++)
			{
				if (columnCount == 16384 || cellFormats.IsAllDefault(top, 1048575))
				{
					if (col < cellBlocks.Length)
					{
						cellBlocks[col].Delete(top, rowCount);
					}
				}
				else
				{
					EnsureCellBlocks(col);
					int row = top;
					while (true)
					{
						CellFormat replacement;
						// Formats pulled up from below the last row fall back to the column style.
						if (row + rowCount > 1048575)
						{
							replacement = columnStyles.GetFormat(col);
						}
						else
						{
							replacement = GetFormat(row + rowCount, col);
						}
						CellFormat rowFormat = cellFormats.GetFormat(row);
						if (rowFormat == null)
						{
							rowFormat = columnStyles.GetFormat(col);
						}
						int runEnd = row;
						NextFormatChange(ref runEnd, col);
						int runLength = runEnd - row;
						int sourceEnd = row + rowCount;
						if (sourceEnd < 1048576)
						{
							NextFormatChange(ref sourceEnd, col);
							// A run is cut to the shorter of the target run and the source run
							// below, so one replacement format never spans two source formats.
							if (runLength > sourceEnd - (row + rowCount))
							{
								runLength = sourceEnd - (row + rowCount);
							}
						}
						// A moved format equal to the row or column default is stored as null
						// rather than duplicated.
						cellBlocks[col].SetFormat(row, row + runLength - 1, object.ReferenceEquals(rowFormat, replacement) ? null : replacement);
						if (runEnd == 1048576)
						{
							break;
						}
						row += runLength;
					}
				}
				if (col < ckf.Length)
				{
					int removed = Math.Min(bottom + 1, ckf[col].GetRowLimit()) - top;
					if (removed > 0)
					{
						ckf[col].AdjustRows(top, removed);
					}
				}
			}
			// Everything below the deletion moved up, so the affected area now runs to the last
			// row.
			bottom = 1048575;
		}
		// Stores, rules, border overrides and comments are shifted only after the cell data, with
		// the same offsets, so they stay aligned with the moved cells.
		cellStore.OffsetAreas(top, left, bottom, right, rowOffset, columnOffset);
		cellRules.ShiftForDelete(top, left, bottom, right, rowOffset, columnOffset);
		borderResolver.OffsetAreas(top, left, bottom, right, rowOffset, columnOffset);
		comments.OffsetAreas(top, left, bottom, right, rowOffset, columnOffset);
		if (autoFilter != null)
		{
			autoFilter.DeleteCells(top, left, top + rowCount - 1, left + columnCount - 1, rowOffset, columnOffset);
		}
		new FormulaCore.CellMoveChange(this, top, left, bottom, right, rowOffset, columnOffset).Apply();
		this.ClearRowHeightFlags(top, bottom);
		MarkColumnsChanged(left, right, true);
	}

	internal bool LookupFormatKey(ref EscapedNameBuffer key)
	{
		return ckb.GetLocale().EqualsIgnoreCase(ref formatKey, ref key);
	}

	internal bool MatchesFormatKey(EscapedNameBuffer key)
	{
		return ckb.GetLocale().EqualsIgnoreCase(ref formatKey, ref key);
	}

	internal bool CursorMatches(TextCursor cursor)
	{
		if (cursor.TrySkipIgnoreCase(ref formatKey))
		{
			return cursor.AtEnd;
		}
		return false;
	}

	internal static ValueError ToValueError(CellErrorCode error)
	{
		return error switch
		{
			CellErrorCode.Div0 => ValueError.Div0, 
			CellErrorCode.NA => ValueError.NA, 
			CellErrorCode.Name => ValueError.Name, 
			CellErrorCode.Null => ValueError.Null, 
			CellErrorCode.Num => ValueError.Num, 
			CellErrorCode.Ref => ValueError.Ref, 
			CellErrorCode.Value => ValueError.Value, 
			_ => ValueError.NA, 
		};
	}

	internal void ApplyToDrawings(FormulaCore.FormulaAdjuster context)
	{
		if (chartDrawing != null)
		{
			chartDrawing.Visit(context);
		}
		borderResolver.AdjustFormulas(context);
		comments.AdjustFormulas(context);
	}

	internal void GetActiveCell(out int row, out int column)
	{
		activeSelection.GetActiveCell().GetTopLeft(out row, out column);
	}

	internal int QueryCellCount(int top, int left, int bottom, int right, bool flag)
	{
		return cellStore.뽔(top, left, bottom, right, flag);
	}

	internal IRange ResolveRange(IRange range)
	{
		return cellStore.GetMergeArea(range);
	}

	internal void AdjustPosition(ref int row, ref int column)
	{
		cellStore.MoveToTopLeft(ref row, ref column);
	}

	/// <summary>Widens range over every merged area it touches (the ref-range twin of AdjustPosition).</summary>
	internal void AdjustRange(ref GridRect range)
	{
		cellStore.ExpandToCover(ref range);
	}

	internal bool HasCell(int row, int column)
	{
		return cellStore.IsMerged(row, column);
	}

	internal bool HasCellsIn(int top, int left, int bottom, int right)
	{
		return cellStore.Intersects(top, left, bottom, right);
	}

	internal void GetGridlineBorders(int row, int column, int rowAbove, int columnLeft, bool showGridlines, Color gridlineColor, Color automaticColor, bool hideUnderFill, out BorderLineStyle topStyle, out Color topColor, out BorderLineStyle leftStyle, out Color leftColor, ref bool resolved)
	{
		bool topGrid = showGridlines;
		bool leftGrid = showGridlines;
		BorderLine topBorder = default(BorderLine);
		BorderLine leftBorder = default(BorderLine);
		bool topFlag = false;
		bool leftFlag = false;
		if (row <= 1048575 && column <= 16383)
		{
			CellFormat cell = GetFormat(row, column);
			Pattern pattern = cell.Fill().GetPattern();
			topBorder = cell.Borders()[BordersIndex.EdgeTop];
			leftBorder = cell.Borders()[BordersIndex.EdgeLeft];
			borderResolver.뽔(row, column, ref topBorder, ref topFlag, ref leftBorder, ref leftFlag, ref pattern, ref resolved);
			if (hideUnderFill && pattern != 0)
			{
				leftGrid = (topGrid = false);
			}
		}
		if (rowAbove >= 0 && column <= 16383)
		{
			CellFormat above = GetFormat(rowAbove, column);
			Pattern abovePattern = above.Fill().GetPattern();
			BorderLine bottomBorder = above.Borders()[BordersIndex.EdgeBottom];
			bool bottomFlag = false;
			borderResolver.쀉(rowAbove, column, ref bottomBorder, ref bottomFlag, ref abovePattern, ref resolved);
			// Where two cells share an edge, the neighbour's border wins only when the comparison
			// ranks it above this cell's own border.
			if (bottomBorder.Compare(bottomFlag, topBorder, topFlag, ckd) > 0)
			{
				topBorder = bottomBorder;
			}
			if (hideUnderFill && abovePattern != 0)
			{
				topGrid = false;
			}
		}
		if (columnLeft >= 0 && row <= 1048575)
		{
			CellFormat beside = GetFormat(row, columnLeft);
			Pattern besidePattern = beside.Fill().GetPattern();
			BorderLine rightBorder = beside.Borders()[BordersIndex.EdgeRight];
			bool rightFlag = false;
			borderResolver.뽔(row, columnLeft, ref rightBorder, ref rightFlag, ref besidePattern, ref resolved);
			if (rightBorder.Compare(rightFlag, leftBorder, leftFlag, ckd) > 0)
			{
				leftBorder = rightBorder;
			}
			if (hideUnderFill && besidePattern != 0)
			{
				leftGrid = false;
			}
		}
		topColor = ((!topBorder.HasColorFlag) ? topBorder.GetColor(ckd) : automaticColor);
		leftColor = ((!leftBorder.HasColorFlag) ? leftBorder.GetColor(ckd) : automaticColor);
		topStyle = topBorder.Style;
		// With gridlines on, a side with no border draws a gridline, or a hidden style where fill
		// hides the grid.
		if (topStyle == BorderLineStyle.None & showGridlines)
		{
			topStyle = ((!topGrid) ? BorderLineStyle.NoBorderHiddenGridline : BorderLineStyle.NoBorderGridline);
			topColor = gridlineColor;
		}
		leftStyle = leftBorder.Style;
		if (leftStyle == BorderLineStyle.None & showGridlines)
		{
			leftStyle = ((!leftGrid) ? BorderLineStyle.NoBorderHiddenGridline : BorderLineStyle.NoBorderGridline);
			leftColor = gridlineColor;
		}
	}

	internal int GetColumnOutlineLevel(int column)
	{
		// The low three flag bits hold the outline level, shown one-based.
		return (columnFlags.GetValueAt(column) & 7) + 1;
	}

	internal int GetOutlineColumnLevelCount()
	{
		return dirtyState.ColumnLevels;
	}

	internal int GetClippedRowHeight(RenderDevice metrics, int row, int column, bool ignoreColumn)
	{
		int rowHeight = GetRowHeightPixels(metrics, row);
		int limit = Math.Min(ignoreColumn ? rowHeight : GetColumnWidthPixels(metrics, column), rowHeight);
		FontRecord font = columnStyles.GetDefaultFormat().Font();
		int fontHeight = metrics.MeasureHeight(UIElementKind.Cell, font);
		int fontPixels = metrics.TwipsToPixelsY(fontHeight);
		// Never exceeds the row height, the column width unless ignored, or the default font
		// height, and never goes below zero.
		return Math.Max(Math.Min(limit, fontPixels), 0);
	}

	/// <summary>
	/// Width in pixels of a cell's icon-set icon for a font of fontTwips: the font height plus 24
	/// twips.
	/// </summary>
	internal int IconWidth(RenderDevice metrics, int fontTwips)
	{
		return metrics.TwipsToPixelsY(fontTwips + 24);
	}

	/// <summary>V1 name of ResolveFont (the conditional-format font override), as the grid renderer (CellTextLayout.cs) calls it.</summary>
	internal void 뽔(int row, int column, ref FontRecord.FontFlags fontFlags, ref SpreadsheetGear.UnderlineStyle underline, ref SpreadsheetGear.Color color, ref bool overridden, ref bool rowDirty)
	{
		ResolveFont(row, column, ref fontFlags, ref underline, ref color, ref overridden, ref rowDirty);
	}

	/// <summary>V1 name of IconWidth, as the grid renderer (CellTextLayout.cs) calls it.</summary>
	internal int 식(RenderDevice metrics, int fontTwips)
	{
		return IconWidth(metrics, fontTwips);
	}

	internal int GetPaddedHeight(RenderDevice metrics, int height)
	{
		// Adds 24 raw height units before converting to pixels.
		return metrics.TwipsToPixelsY(height + 24);
	}

	internal int GetColumnWidthRaw(int column)
	{
		return columnWidths.GetValueAt(column);
	}

	internal int GetColumnWidthPixels(RenderDevice metrics, int column)
	{
		if (column != 16384 && !this.IsColumnHidden(column))
		{
			return metrics.ColumnUnitsToPixels(columnWidths.GetValueAt(column));
		}
		return 0;
	}

	internal int GetColumnsWidthPixels(RenderDevice metrics, int first, int last)
	{
		int total = 0;
		while (true)
		{
			int next = last + 1;
			columnWidths.FindRun(first, out var _, out var blockEnd, out var width);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			columnFlags.FindRun(first, out var _, out blockEnd, out var flags);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			if ((flags & 8) == 0)
			{
				total += metrics.ColumnUnitsToPixels(width) * (next - first);
			}
			if (next > last)
			{
				break;
			}
			first = next;
		}
		return total;
	}

	internal double GetColumnWidthPoints(RenderDevice metrics, int column)
	{
		if (column != 16384 && !this.IsColumnHidden(column))
		{
			return metrics.ColumnUnitsToPoints(columnWidths.GetValueAt(column));
		}
		return 0.0;
	}

	internal double GetColumnWidthPointsIncludingHidden(RenderDevice metrics, int column)
	{
		if (column != 16384)
		{
			return metrics.ColumnUnitsToPoints(columnWidths.GetValueAt(column));
		}
		return 0.0;
	}

	internal double GetColumnsWidthPoints(RenderDevice metrics, int first, int last)
	{
		int total = 0;
		while (true)
		{
			int next = last + 1;
			columnWidths.FindRun(first, out var _, out var blockEnd, out var width);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			columnFlags.FindRun(first, out var _, out blockEnd, out var flags);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			if ((flags & 8) == 0)
			{
				total += width * (next - first);
			}
			if (next > last)
			{
				break;
			}
			first = next;
		}
		return metrics.ColumnUnitsToPoints(total);
	}

	internal double GetColumnOffsetPoints(RenderDevice metrics, int column)
	{
		if (column != 0)
		{
			return GetColumnsWidthPoints(metrics, 0, column - 1);
		}
		return 0.0;
	}

	internal string GetCellText(int row, int column, bool formatted)
	{
		EscapedNameBuffer text;
		FormatCellText(row, column, formatted, out text);
		if (text.CharCount() == 0)
		{
			return "";
		}
		return text.ToString();
	}

	internal void FormatCellText(int row, int column, bool formatted, out EscapedNameBuffer text)
	{
		base.GetColumn(column).FormatCell(row, formatted, out text);
	}

	internal void FormatNumber(NumberFormat format, double value, out EscapedNameBuffer result)
	{
		NumberFormat timeFormat = null;
		ckb.formulaBuffer.Resize(0);
		// A date-like format on a value in the date range is shown as date, time or both; other
		// values fall through to general number text.
		if (format.IsDateOrTime() && DateSerial.IsValid(value, ckd.Date1904))
		{
			if (format.IsTime() || DateSerial.HasTimeOfDay(value))
			{
				timeFormat = ckd.Ớ().GetItem(19);
			}
			if (timeFormat == null || format.IsDate() || DateSerial.HasDatePart(value, ckd.Date1904))
			{
				format = ckd.Ớ().GetItem(14);
			}
			else
			{
				format = timeFormat;
				timeFormat = null;
			}
		}
		else
		{
			// A percent format shows the value times 100 with a trailing '%' when the scaled value
			// passes the check, e.g. 0.25 shows as 25%.
			if (format.IsPercent() && global::MathUtil.IsNumber(value * 100.0))
			{
				value *= 100.0;
				ckb.formulaBuffer.AppendRoundTripNumber(value, cjn());
				ckb.formulaBuffer.삾('%');
				result = ckb.formulaBuffer;
				return;
			}
			ckb.formulaBuffer.AppendRoundTripNumber(value, cjn());
			result = ckb.formulaBuffer;
			return;
		}
		CalcEngine.CompilerState compiler = base.GetCalcEngine().GetFrame();
		compiler.state.PushSlot();
		FormulaCore.CalcValue operand = compiler.state.ActiveSegment;
		operand.SetValue(value);
		format.FormatValue(ckd, operand, ref ckb.formatOutput, 11, true);
		// For date and time together, the date text is saved, two spaces are appended, then the
		// time text is formatted after it.
		if (timeFormat != null)
		{
			operand.dnp.SetText(ref ckb.formatOutput.text);
			operand.dnp.식("  ");
			timeFormat.FormatValue(ckd, operand, ref ckb.formatOutput, 11, true);
			ckb.formatOutput.text.Insert(0, operand.dnp.ToString());
		}
		compiler.state.PopSlot();
		result = ckb.formatOutput.GetText();
	}

	private void AccumulateColumns(int top, int left, int bottom, int right, ref double total, ref int count)
	{
		// The range is clipped to allocated columns; columns past them hold no cells.
		if (right >= ckf.Length)
		{
			right = ckf.Length - 1;
		}
		while (left <= right)
		{
			ckf[left].Aggregate(top, bottom, ref total, ref count);
			left++;
		}
	}

	internal void VisitColumns(int top, int left, int bottom, int right, INumberSink visitor)
	{
		if (right >= ckf.Length)
		{
			right = ckf.Length - 1;
		}
		while (left <= right)
		{
			ckf[left].Visit(top, bottom, visitor);
			left++;
		}
	}

	internal void VisitColumns(int top, int left, int bottom, int right, INonNumericValueVisitor visitor)
	{
		if (right >= ckf.Length)
		{
			right = ckf.Length - 1;
		}
		while (left <= right)
		{
			ckf[left].Visit(top, bottom, visitor);
			left++;
		}
	}

	internal void VisitAreas(AreaGrid areas, INumberSink visitor)
	{
		AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(areas);
		while (cursor.MoveNext())
		{
			cursor.GetCurrent(out GridRect area);
			VisitColumns(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, visitor);
		}
	}

	internal void VisitAreas(AreaGrid areas, INonNumericValueVisitor visitor)
	{
		AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(areas);
		while (cursor.MoveNext())
		{
			cursor.GetCurrent(out GridRect area);
			VisitColumns(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, visitor);
		}
	}

	/// <summary>
	/// Counts rows or columns in first..last whose block lacks the hidden flag 8, clipping blocks
	/// to the range. At least one block is always read, even when first &gt; last.
	/// </summary>
	internal int CountVisible(ref BlockSet flags, int first, int last)
	{
		int count = 0;
		do
		{
			flags.FindRun(first, out var blockStart, out var blockEnd, out var blockFlags);
			if (blockStart < first)
			{
				blockStart = first;
			}
			if (blockEnd > last)
			{
				blockEnd = last;
			}
			if ((blockFlags & 8) == 0)
			{
				count += blockEnd - blockStart + 1;
			}
			first = blockEnd + 1;
		}
		while (first <= last);
		return count;
	}

	internal void EvaluateVisible(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult target)
	{
		int startRow = context.StartRow;
		int endRow = context.EndRow;
		int startCol = context.StartCol;
		int endCol = context.EndCol;
		int visibleRows = CountVisible(ref rowFlags, startRow, endRow);
		int visibleCols = CountVisible(ref columnFlags, startCol, endCol);
		// Hidden rows or columns exist, so the target is sized to the visible count and each
		// visible block is evaluated into its packed position.
		if (visibleRows != endRow - startRow + 1 || visibleCols != endCol - startCol + 1)
		{
			target.CreateArray(visibleRows, visibleCols);
			// With no visible rows or columns there is nothing to fill.
			if (visibleRows * visibleCols == 0)
			{
				return;
			}
			int row = startRow;
			int rowIndex = 0;
			do
			{
				rowFlags.FindRun(row, out var rowStart, out var rowEnd, out var rowBlockFlags);
				if (rowStart < row)
				{
					rowStart = row;
				}
				if (rowEnd > endRow)
				{
					rowEnd = endRow;
				}
				if ((rowBlockFlags & 8) == 0)
				{
					int col = startCol;
					int colIndex = 0;
					do
					{
						columnFlags.FindRun(col, out var colStart, out var colEnd, out var colBlockFlags);
						if (colStart < col)
						{
							colStart = col;
						}
						if (colEnd > endCol)
						{
							colEnd = endCol;
						}
						if ((colBlockFlags & 8) == 0)
						{
							context.StartRow = rowStart;
							context.EndRow = rowEnd;
							context.StartCol = colStart;
							context.EndCol = colEnd;
							뽔(ref context, target.GetArray(), rowIndex, colIndex);
							colIndex += colEnd - colStart + 1;
						}
						col = colEnd + 1;
					}
					while (col <= endCol);
					rowIndex += rowEnd - rowStart + 1;
				}
				row = rowEnd + 1;
			}
			while (row <= endRow);
		}
		else
		{
			쀉(ref context, target);
		}
	}

#if V0_NO_V1_CALLER // no V1 caller (no file names it); its body names members no build holds
	internal bool HasHyperlink(int row, int column)
	{
		try
		{
			壔.Formula2 formula = base.삾(column).FindFormula(row);
			if (formula is 壔.HyperlinkFunction)
			{
				return true;
			}
			羷.ConditionalRules rules = cellRules;
			int index = ((羷.RuleList<羷>)rules).쀉();
			while (index != 0)
			{
				index--;
				if (rules.뽔(index).뽔(row, column))
				{
					return true;
				}
			}
			ShapeFactory.ShapeImpl.ShapeCollection shapes = chartDrawing;
			if (shapes != null)
			{
				return shapes.뽔(row, column) != null;
			}
		}
		catch
		{
			return true;
		}
		return false;
	}

#endif

	internal Hyperlink GetHyperlink(int row, int column)
	{
		FormulaCore.Formula2 formula = base.GetColumn(column).GetFormula(row);
		if (formula is FormulaCore.HyperlinkFunction)
		{
			string text = base.GetCalcEngine().EvaluateToText(this, formula, row, column);
			string subAddress = null;
			if (text != null)
			{
				// Text after '#' is the sub-address. A leading '[' form takes the text between the
				// brackets as the address and what follows ']' as the sub-address.
				int index = text.IndexOf('#');
				if (index >= 0)
				{
					subAddress = text.Substring(index + 1, text.Length - (index + 1));
					text = text.Substring(0, index);
				}
				else if (text.Length > 0 && text[0] == '[')
				{
					index = text.IndexOf(']');
					if (index >= 0)
					{
						subAddress = text.Substring(index + 1, text.Length - (index + 1));
						text = text.Substring(1, index - 1);
					}
				}
			}
			return new Hyperlink(cellRules, new GridRect(row, column), null, false, null, subAddress, text, null);
		}
		int count = ((Hyperlink.RuleList<Hyperlink>)cellRules).GetCount();
		// Rules are scanned last to first, so the most recently added matching link wins.
		while (count != 0)
		{
			count--;
			Hyperlink link = cellRules.GetItem(count);
			if (link.Contains(row, column))
			{
				return link;
			}
		}
		return null;
	}

	internal NumberFormat GetNumberFormat(int row, int column)
	{
		return GetNumberFormat(row, column, DisplayMode.None);
	}

	internal NumberFormat GetNumberFormat(int row, int column, DisplayMode mode)
	{
		bool changed = false;
		return GetNumberFormat(row, column, mode, ref changed);
	}

	internal NumberFormat GetNumberFormat(int row, int column, DisplayMode mode, ref bool changed)
	{
		NumberFormat format = this.GetFormat(row, column).NumberFormat();
		if ((mode & DisplayMode.Display) != 0)
		{
			changed = false;
			ResolveFormat(row, column, ref format, ref changed);
		}
		return format;
	}

#if V0_NO_V1_CALLER // no V1 caller (no file names it); its body names members no build holds
	internal double GetColumnPadding(int column)
	{
		if (!refreshPending)
		{
			refreshPending = true;
		}
		if ((columnFlags.찎(column) & 8) == 0)
		{
			// Scales the raw width and returns padding only for the part above a fixed threshold;
			// hidden columns get none.
			double width = columnWidths.찎(column) * 0.029904678463935852;
			if (width > 6.222220738728841)
			{
				return global::MathUtil.쀉((width - 6.222220738728841) * 0.1306233740219217);
			}
		}
		return 0.0;
	}

#endif

	internal NumberFormat GetDisplayNumberFormat(int row, int column)
	{
		return GetFormat(row, column).NumberFormat();
	}

	internal void CreateCursor(out TextCursor cursor)
	{
		cursor = new TextCursor(ckb.GetLocale(), formatKey);
	}

	internal int GetRowOutlineLevel(int row)
	{
		return (rowFlags.GetValueAt(row) & 7) + 1;
	}

	internal int GetOutlineRowLevelCount()
	{
		return dirtyState.RowLevels;
	}

	internal int GetRowHeightRaw(int row)
	{
		// Pending row heights are refreshed for this row before they are read.
		AutoFitRows(row, row);
		if (!this.IsRowHidden(row))
		{
			return columnHeights.GetValueAt(row);
		}
		return 0;
	}

	internal int GetRowHeightPixels(RenderDevice metrics, int row)
	{
		if (row != 1048576)
		{
			AutoFitRows(row, row);
			if (!this.IsRowHidden(row))
			{
				return metrics.TwipsToPixelsY(columnHeights.GetValueAt(row));
			}
		}
		return 0;
	}

	internal int GetRowsHeightPixels(RenderDevice metrics, int first, int last)
	{
		AutoFitRows(first, last);
		int total = 0;
		while (true)
		{
			int next = last + 1;
			columnHeights.FindRun(first, out var _, out var blockEnd, out var height);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			rowFlags.FindRun(first, out var _, out blockEnd, out var flags);
			if (blockEnd + 1 < next)
			{
				next = blockEnd + 1;
			}
			if ((flags & 8) == 0)
			{
				total += metrics.TwipsToPixelsY(height) * (next - first);
			}
			if (next > last)
			{
				break;
			}
			first = next;
		}
		return total;
	}

	internal double GetRowHeightPoints(int row)
	{
		if (row != 1048576)
		{
			AutoFitRows(row, row);
			if (!this.IsRowHidden(row))
			{
				// Raw heights are stored in twentieths of a point, so 300 becomes 15 points.
				return (double)columnHeights.GetValueAt(row) / 20.0;
			}
		}
		return 0.0;
	}

	internal double GetRowHeightPointsIncludingHidden(int row)
	{
		if (row != 1048576)
		{
			AutoFitRows(row, row);
			return (double)columnHeights.GetValueAt(row) / 20.0;
		}
		return 0.0;
	}

	internal double GetColumnFromPixels(RenderDevice metrics, double offset)
	{
		if (offset <= 0.0)
		{
			return 0.0;
		}
		int column = 0;
		int lastVisible = 0;
		while (true)
		{
			// Walks column runs from column 0, subtracting each visible run's pixel span from
			// offset until the offset falls inside a run.
			columnWidths.FindRun(column, out var _, out var blockEnd, out var width);
			int next = blockEnd + 1;
			columnFlags.FindRun(column, out var _, out blockEnd, out var flags);
			// Widths and flags are stored as separate block runs, so a step may only go as far as
			// the shorter of the two runs; otherwise a width could be applied across a flag
			// change.
			if (next > blockEnd + 1)
			{
				next = blockEnd + 1;
			}
			if ((flags & 8) == 0 && width != 0)
			{
				lastVisible = next;
				double unit = metrics.ColumnUnitsToPixels(width);
				int count = next - column;
				double span = unit * (double)count;
				offset -= span;
				if (offset <= 0.0)
				{
					// offset is zero or negative here, so back is zero or negative and steps count
					// back over whole columns the offset overshot, leaving offset within the last
					// counted column.
					int back = (int)(offset / unit);
					count += back;
					double adjust = (double)back * unit;
					span += adjust;
					offset -= adjust;
					// Interpolates inside the last partly covered column: e.g. column 3, count 2,
					// span 40, offset -10 gives back 0 and result 3 + 2 - 10/40*2 = 4.5. The
					// result is capped just below 16384 so it never reaches a column past the
					// grid.
					double result = ((!(span != 0.0)) ? ((double)(column + count)) : Math.Min((double)column + (double)count + offset / span * (double)count, 16383.9990234375));
					return result;
				}
			}
			else if (next > 16383 && (double)lastVisible < 16383.9990234375)
			{
				return lastVisible;
			}
			column = next;
			if (next > 16383)
			{
				break;
			}
		}
		return 16383.9990234375;
	}

	internal double GetColumnFromPoints(RenderDevice metrics, double offset)
	{
		if (offset <= 0.0)
		{
			return 0.0;
		}
		int column = 0;
		int lastVisible = 0;
		while (true)
		{
			columnWidths.FindRun(column, out var _, out var blockEnd, out var width);
			int next = blockEnd + 1;
			columnFlags.FindRun(column, out var _, out blockEnd, out var flags);
			if (next > blockEnd + 1)
			{
				next = blockEnd + 1;
			}
			if ((flags & 8) == 0 && width != 0)
			{
				lastVisible = next;
				double unit = metrics.ColumnUnitsToPoints(width);
				int count = next - column;
				double span = unit * (double)count;
				offset -= span;
				if (offset <= 0.0)
				{
					// Same back-stepping as the pixel version, in points instead of pixels.
					int back = (int)(offset / unit);
					count += back;
					double adjust = (double)back * unit;
					span += adjust;
					offset -= adjust;
					double result = ((!(span != 0.0)) ? ((double)(column + count)) : Math.Min((double)column + (double)count + offset / span * (double)count, 16383.9990234375));
					return result;
				}
			}
			else if (next > 16383 && (double)lastVisible < 16383.9990234375)
			{
				return lastVisible;
			}
			column = next;
			if (next > 16383)
			{
				break;
			}
		}
		return 16383.9990234375;
	}
}
