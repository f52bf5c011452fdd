/*
 * Converts between pixel or point distances and row positions, sums row heights, and places a
 * cell's comment box. It also implements the worksheet's side of its shape collection, runs the
 * sheet-protection checks, and parses or evaluates reference and formula text against the active
 * cell. The rest finds visible rows and columns and shows or hides outline detail groups. Row
 * heights are kept in twips in columnHeights, and per-row bits are kept in rowFlags or
 * columnFlags. Bit 8 marks hidden, bits 0-7 hold the outline level, bit 0x10 marks collapsed, and
 * bit 0x100 is set once AutoFitRows has fitted a row. Height readers fit rows lazily before they
 * read them.
 */
#pragma warning disable
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	/// <summary>
	/// Returns the fractional row at which a pixel distance from the top of row 0 ends. For
	/// example, if rows 0-9 are each 20 px, a height of 50 gives 2.5. The result is capped just
	/// below 1048576, one past the last row index.
	/// </summary>
	internal double HeightToRow(RenderDevice measurer, double height)
	{
		if (height <= 0.0)
		{
			return 0.0;
		}
		int row = 0;
		int visibleEnd = 0;
		while (true)
		{
			// Each step covers a run that is uniform in both stored height and flags, so next is
			// clamped to whichever run ends first.
			columnHeights.FindRun(row, out var first, out var last, out var rowHeight);
			int next = last + 1;
			rowFlags.FindRun(row, out first, out last, out var flags);
			if (next > last + 1)
			{
				next = last + 1;
			}
			// If the run has none of the bits in 0x128 (including the fitted bit 0x100), it is
			// fitted first. The loop then reads the same row again, now with bit 0x100 set, so
			// that pass takes the else branch.
			if (!IsDirty && (flags & 0x128) == 0)
			{
				AutoFitRows(row, next - 1, last);
			}
			else
			{
				// Hidden runs and zero-height runs take up no distance.
				if ((flags & 8) == 0 && rowHeight != 0)
				{
					visibleEnd = next;
					int count = next - row;
					double size = measurer.TwipsToPixelsY(rowHeight);
					double total = size * count;
					height -= total;
					// If the run overshoots, whole rows are given back. Tracing 50 px over ten 20
					// px rows: height is -150 and overshoot is -7, so count becomes 3, total 60
					// and height -10. That returns 3 + (-10/60)*3 = 2.5.
					if (height <= 0.0)
					{
						int overshoot = (int)(height / size);
						count += overshoot;
						double back = overshoot * size;
						total += back;
						height -= back;
						if (total != 0.0)
						{
							return Math.Min(row + count + height / total * count, 1048575.99609375);
						}
						return row + count;
					}
				}
				else if (next > 1048575 && visibleEnd < 1048575.99609375)
				{
					return visibleEnd;
				}
				if ((row = next) > 1048575)
				{
					break;
				}
			}
		}
		return 1048575.99609375;
	}

	/// <summary>
	/// Same walk as HeightToRow, but the distance is in points and stays in twips throughout.
	/// Because it fits every unfitted run it passes, it is also used only for that side effect.
	/// </summary>
	internal double PointsToRow(double points)
	{
		if (points <= 0.0)
		{
			return 0.0;
		}
		// Row heights are stored in twips, 20 per point.
		points *= 20.0;
		int row = 0;
		int visibleEnd = 0;
		while (true)
		{
			columnHeights.FindRun(row, out var first, out var last, out var rowHeight);
			int next = last + 1;
			rowFlags.FindRun(row, out first, out last, out var flags);
			if (next > last + 1)
			{
				next = last + 1;
			}
			if (!IsDirty && (flags & 0x128) == 0)
			{
				AutoFitRows(row, next - 1, last);
			}
			else
			{
				if ((flags & 8) == 0 && rowHeight != 0)
				{
					visibleEnd = next;
					int count = next - row;
					double total = (double)rowHeight * (double)count;
					points -= total;
					if (points <= 0.0)
					{
						int overshoot = (int)(points / rowHeight);
						count += overshoot;
						double back = (double)overshoot * (double)rowHeight;
						total += back;
						points -= back;
						if (total != 0.0)
						{
							return Math.Min(row + count + points / total * count, 1048575.99609375);
						}
						return row + count;
					}
				}
				else if (next > 1048575 && visibleEnd < 1048575.99609375)
				{
					return visibleEnd;
				}
				if ((row = next) > 1048575)
				{
					break;
				}
			}
		}
		return 1048575.99609375;
	}

	/// <summary>
	/// Sums the visible heights of rows firstRow through lastRow in twips, then converts to points.
	/// For example, five rows of 300 twips with one of them hidden give 1200 twips, which is 60
	/// points. The rows are fitted first so that every stored height is current.
	/// </summary>
	internal double RowsHeightInPoints(int firstRow, int lastRow)
	{
		AutoFitRows(firstRow, lastRow);
		double total = 0.0;
		int next;
		do
		{
			// A step ends at lastRow or at the end of the height run or the flag run, whichever
			// comes first. This keeps each multiplication over rows that share one height and one
			// hidden state.
			int end = lastRow + 1;
			columnHeights.FindRun(firstRow, out var first, out var last, out var height);
			if (last + 1 < end)
			{
				end = last + 1;
			}
			rowFlags.FindRun(firstRow, out first, out last, out var flags);
			if (last + 1 < end)
			{
				end = last + 1;
			}
			if ((flags & 8) == 0)
			{
				total += (double)height * (double)(end - firstRow);
			}
			next = end;
			firstRow = next;
		}
		while (next <= lastRow);
		return total / 20.0;
	}

	/// <summary>
	/// Returns the fitted height in twips, or 0 for a hidden row.
	/// </summary>
	internal int GetRowHeight(int row)
	{
		AutoFitRows(row, row);
		if (!IsRowHidden(row))
		{
			return columnHeights.GetValueAt(row);
		}
		return 0;
	}

	/// <summary>
	/// Twips version of RowsHeightInPoints, using integer sums and no division.
	/// </summary>
	internal int RowsHeightInTwips(int firstRow, int lastRow)
	{
		AutoFitRows(firstRow, lastRow);
		int total = 0;
		int next;
		do
		{
			int end = lastRow + 1;
			columnHeights.FindRun(firstRow, out var first, out var last, out int height);
			if (last + 1 < end)
			{
				end = last + 1;
			}
			rowFlags.FindRun(firstRow, out first, out last, out var flags);
			if (last + 1 < end)
			{
				end = last + 1;
			}
			if ((flags & 8) == 0)
			{
				total += height * (end - firstRow);
			}
			next = end;
			firstRow = next;
		}
		while (next <= lastRow);
		return total;
	}

	/// <summary>
	/// The top of row 0 is 0 and needs no sum. Any other row's top is the height of all rows above
	/// it.
	/// </summary>
	internal double RowTopInPoints(int row)
	{
		if (row != 0)
		{
			return RowsHeightInPoints(0, row - 1);
		}
		return 0.0;
	}

	/// <summary>
	/// Gives the default comment box size in points (86.4 by 54) and its offset, with the whole
	/// sheet as both origin and bounds. The cell is first widened to its merged area so that the
	/// box clears the merge.
	/// </summary>
	internal void GetCommentPosition(int row, int column, out double left, out double top, out double width, out double height)
	{
		GridRect cell = new GridRect(row, column);
		ExpandMerged(ref cell);
		width = 86.39999999999999;
		height = 54.0;
		GridRect sheet = new GridRect(0, 0, 1048575, 16383);
		GetCommentOffset(width, height, ref cell, ref sheet, ref sheet, out left, out top);
	}

	/// <summary>
	/// Picks the horizontal position first. The box goes right of the cell if the visible columns
	/// there give width plus a 9-point gap, otherwise left of the cell, otherwise at the first
	/// column of bounds. Rows are handled the same way, with a 5-point lift. The result is measured
	/// from origin's top-left corner.
	/// </summary>
	internal void GetCommentOffset(double width, double height, ref GridRect cell, ref GridRect origin, ref GridRect bounds, out double left, out double top)
	{
		int firstColumn = bounds.MinColumn;
		int lastColumn = bounds.MaxColumn;
		int column = cell.MaxColumn + 1;
		int start = column;
		int first = column;
		int last = column;
		double total = 0.0;
		bool found = false;
		RenderDevice measurer = getZoomState();
		// Adds up visible column runs right of the cell until they are wide enough for the box
		// plus the gap.
		while (NextVisibleColumns(start, lastColumn, ref first, ref last, true))
		{
			total += GetColumnsWidthPoints(measurer, first, last);
			if (total >= width + 9.0)
			{
				found = true;
				break;
			}
			start = last + 1;
		}
		if (found)
		{
			// The box starts 9 points past the left edge of the first column after the cell.
			left = activeSelection.ColumnToPoints(column) + 9.0;
		}
		else
		{
			column = cell.MinColumn - 1;
			start = column;
			first = column;
			last = column;
			total = 0.0;
			while (PreviousVisibleColumns(start, firstColumn, ref first, ref last, true))
			{
				total += GetColumnsWidthPoints(measurer, first, last);
				if (total >= width + 9.0)
				{
					found = true;
					break;
				}
				start = first - 1;
			}
			if (found)
			{
				// column is the first column left of the cell, so column + 1 is the cell's left
				// edge. The box then ends 9 points before that edge.
				left = activeSelection.ColumnToPoints(column + 1) - (width + 9.0);
			}
			else
			{
				left = activeSelection.ColumnToPoints(firstColumn);
			}
		}
		left -= activeSelection.ColumnToPoints(origin.MinColumn);
		int firstRow = bounds.MinRow;
		int lastRow = bounds.MaxRow;
		int row = cell.MinRow;
		int rowStart = row;
		int rowFirst = row;
		int rowLast = row;
		double rowTotal = 0.0;
		bool rowFound = false;
		// Starting at the cell's own top row, the box fits if the rows from there down reach
		// height - 5. This is because the box is raised 5 points.
		while (NextVisibleRows(rowStart, lastRow, ref rowFirst, ref rowLast, true))
		{
			rowTotal += RowsHeightInPoints(rowFirst, rowLast);
			if (rowTotal >= height + -5.0)
			{
				rowFound = true;
				break;
			}
			rowStart = rowLast + 1;
		}
		if (rowFound)
		{
			// The box top is 5 points above the cell's top row, but never above 2 points.
			top = Math.Max(activeSelection.RowToPoints(row) + -5.0, 2.0);
		}
		else
		{
			row = cell.MinRow - 1;
			rowStart = row;
			rowFirst = row;
			rowLast = row;
			rowTotal = 0.0;
			while (PreviousVisibleRows(rowStart, firstRow, ref rowFirst, ref rowLast, true))
			{
				rowTotal += RowsHeightInPoints(rowFirst, rowLast);
				if (rowTotal >= height + 5.0)
				{
					rowFound = true;
					break;
				}
				rowStart = rowFirst - 1;
			}
			if (rowFound)
			{
				// The box is placed above the cell so that its bottom sits 5 points above the
				// cell's top edge.
				top = activeSelection.RowToPoints(row + 1) - (height + 5.0);
			}
			else
			{
				top = activeSelection.RowToPoints(firstRow);
			}
		}
		top -= activeSelection.RowToPoints(origin.MinRow);
	}

	/// <summary>
	/// The worksheet acts as the client of its own shape collection. It reports itself as a
	/// worksheet client in the Biff format, and both Owner and Shapes resolve to the same lazily
	/// created collection.
	/// </summary>
	ShapeFactory.ShapeClientKind ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.ClientType
	{
		get { return ShapeFactory.ShapeClientKind.Worksheet; }
	}

	WorkbookFormat ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Format
	{
		get { return WorkbookFormat.Biff; }
	}

	ShapeFactory.ShapeImpl.ShapeCollection ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Owner
	{
		get { return GetChartDrawing(); }
	}

	SpreadsheetGear.Shapes.IShapes ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Shapes
	{
		get { return GetChartDrawing(); }
	}

	Worksheet ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Worksheet
	{
		get { return this; }
	}

	/// <summary>
	/// Each Update overload forwards to a worksheet handler: invalidation, shape-list change, shape
	/// change, or row fitting.
	/// </summary>
	void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(bool value)
	{
		Invalidate(value);
	}

	ShapeFactory ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.GetFactory(bool create)
	{
		return ckd.GetShapeFactory(WorkbookFormat.Biff, create);
	}

	void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(IShapeList shape, bool value, ObjRecord.ValueSourceKind source)
	{
		OnShapeListChanged(shape, value, source);
	}

	void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(IShapeList shape, ShapeChange value)
	{
		OnShapeChanged(shape, value);
	}

	void ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle.Update(double points)
	{
		EnsureRowHeights(points);
	}

	/// <summary>
	/// Fits rows down to the given depth in points. PointsToRow's result is dropped, because only
	/// its fitting side effect is wanted.
	/// </summary>
	internal void EnsureRowHeights(double points)
	{
		PointsToRow(points);
	}

	/// <summary>
	/// Created on first use and cached in chartDrawing, so every caller gets the same collection.
	/// </summary>
	internal ShapeFactory.ShapeImpl.ShapeCollection GetChartDrawing()
	{
		if (chartDrawing != null)
		{
			return chartDrawing;
		}
		return chartDrawing = new ShapeFactory.ShapeImpl.ShapeCollection(this);
	}

	/// <summary>
	/// Same lazy caching, but this collection is built around the page setup rather than the
	/// worksheet.
	/// </summary>
	internal ShapeFactory.ShapeImpl.ShapeCollection GetChartManager()
	{
		if (chartManager != null)
		{
			return chartManager;
		}
		return chartManager = new ShapeFactory.ShapeImpl.ShapeCollection(GetPageSetup());
	}

	/// <summary>
	/// Sets the fitted height of rows firstRow through lastRow, working run by run. A run ends at
	/// limitRow or wherever any format, cell or merge lookup ends sooner, so each stored height
	/// covers rows that measure alike. Each run starts from the row format's font height and rises
	/// to the tallest font, wrapped text, rotated text or measured value found across all columns.
	/// </summary>
	private void AutoFitRows(int firstRow, int lastRow, int limitRow)
	{
		CellStore.MergeAreaCursor mergedCells = default(CellStore.MergeAreaCursor);
		RuleComparer.CellChange change = default(RuleComparer.CellChange);
		bool changeStarted = false;
		RenderDevice measurer = getZoomState();
		mergedCells.Start(cellStore, firstRow);
		int row = firstRow;
		int endRow;
		int blockCount = cellBlocks.Length;
		// Trailing cellBlocks columns whose data ends above firstRow are left out of the
		// per-column lookup.
		while (blockCount != 0 && cellBlocks[blockCount - 1].GetLastIndex() < firstRow)
		{
			blockCount--;
		}
		// ckf holds one entry per column that can have cells. Columns at or past its length have
		// none.
		int lastColumn = ckf.Length - 1;
		CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
		// V0 twin (Worksheet.17.cs): measurer.질() && strings.비(); 질() is taken as the device's one
		// abstract bool (IsPrinting) and the string table's 비() (extra runs held) is V1
		// HasPendingArguments (guesses by the twin's shape).
		bool measureValues = measurer.IsPrinting() && ckc.HasPendingArguments;
		int next;
		do
		{
			cellFormats.GetRun(row, out var first, out var last, out CellFormat format);
			endRow = limitRow;
			if (last < endRow)
			{
				endRow = last;
			}
			if (format == null)
			{
				format = columnStyles.GetDefaultFormat();
			}
			FontRecord font = format.Font();
			int height = measurer.MeasureHeight(UIElementKind.Cell, format.Font());
			// Columns whose cells all lie above this row are dropped from the end, so only columns
			// that can still hold a cell here are measured.
			while (lastColumn >= 0 && row >= ckf[lastColumn].GetRowLimit())
			{
				lastColumn--;
			}
			for (int column = 0; column <= 16383; column++)
			{
				bool merged = false;
				// When MoveToCovering returns true, the cell is covered by a merge and adds
				// nothing, and the run shrinks to this one row. Otherwise, merged may still be
				// set, and it widens wrapped text below.
				if (row < mergedCells.NextStart || !mergedCells.MoveToCovering(row, column, ref merged))
				{
					format = null;
					// Format lookup goes from the per-column block, to the row format, to the
					// column style. Each lookup that returns a shorter run also shortens endRow.
					if (column < blockCount)
					{
						cellBlocks[column].GetRun(row, out first, out last, out format);
						if (last < endRow)
						{
							endRow = last;
						}
					}
					if (format == null)
					{
						cellFormats.GetRun(row, out first, out last, out format);
						if (last < endRow)
						{
							endRow = last;
						}
					}
					if (format == null)
					{
						format = columnStyles.GetFormat(column);
					}
					if (column <= lastColumn)
					{
						bool hasValue = measureValues && ckf[column].SeekString(ref cursor, row, ref endRow);
						// A cell that needs measuring pins the run to this row, because its height
						// does not carry over to the rows below.
						if (hasValue | format.WrapText() | format.HasTextRotation())
						{
							endRow = row;
							CellColumn cells = ckf[column];
							if (cells.TrySeek(ref cursor, row))
							{
								if (format.WrapText() && cells.GetAlignment(ref cursor) == CellAlignmentKind.Text)
								{
									int width;
									// Rotated text is measured with width 0. Wrapped text is
									// measured at the column's width, extended across a merge's
									// columns or across following empty cells that are also
									// center-across-selection. Hidden columns add nothing.
									if (format.HasTextRotation())
									{
										width = 0;
									}
									else
									{
										int mergedWidth = measurer.ColumnUnitsToPixels(columnWidths.GetValueAt(column));
										if (merged)
										{
											mergedCells.GetColumnSpan(row, column, out var mergeFirst, out var mergeLast);
											if (IsColumnHidden(column))
											{
												mergedWidth = 0;
											}
											while (column < mergeLast)
											{
												column++;
												if (!IsColumnHidden(column))
												{
													mergedWidth += measurer.ColumnUnitsToPixels(columnWidths.GetValueAt(column));
												}
											}
										}
										else if (format.HorizontalAlignment() == HAlign.CenterAcrossSelection)
										{
											if (IsColumnHidden(column))
											{
												mergedWidth = 0;
											}
											while (column < 16383 && !base.GetColumn(column + 1).IsOccupied(row) && GetFormat(row, column + 1).HorizontalAlignment() == HAlign.CenterAcrossSelection)
											{
												column++;
												if (!IsColumnHidden(column))
												{
													mergedWidth += measurer.ColumnUnitsToPixels(columnWidths.GetValueAt(column));
												}
											}
										}
										width = mergedWidth;
									}
									// The change value is obtained once, before the first
									// measurement over the whole area, and CommitChange runs at
									// the end only if it was obtained.
									if (!changeStarted)
									{
										뽔(firstRow, 0, lastRow, lastColumn, (RuleComparer.AreaOperation)22, out change);
										changeStarted = true;
									}
									NumberFormat textStyle = format.NumberFormat();
									bool adjusted = false;
									뽔(row, column, ref textStyle, ref adjusted);
									double textWidth;
									double textHeight;
									measurer.MeasureCell(cells, ref cursor, format, textStyle, width, out textWidth, out textHeight, false);
									int fitHeight = measurer.PixelsToTwipsY(textHeight);
									if (fitHeight > height)
									{
										height = fitHeight;
									}
									// A measured cell has already set its height, so the font-only
									// check below is skipped.
									continue;
								}
								if (hasValue || format.HasTextRotation())
								{
									if (!changeStarted)
									{
										뽔(firstRow, 0, lastRow, lastColumn, (RuleComparer.AreaOperation)22, out change);
										changeStarted = true;
									}
									CellDataBar valueKind = CellDataBar.Default;
									CellIconState displayKind = CellIconState.Default;
									bool visible = true;
									bool flag = false;
									뽔(row, column, ref valueKind, ref displayKind, ref visible, ref flag);
									// A value that is not shown adds no height.
									if (!visible)
									{
										continue;
									}
									double valueWidth;
									double valueHeight;
									NumberFormat valueStyle = format.NumberFormat();
									뽔(row, column, ref valueStyle, ref flag);
									measurer.MeasureCell(cells, ref cursor, format, valueStyle, 0, out valueWidth, out valueHeight, false);
									int valueFitHeight = measurer.PixelsToTwipsY(Math.Ceiling(valueHeight));
									if (valueFitHeight > height)
									{
										height = valueFitHeight;
									}
									continue;
								}
							}
						}
					}
					FontRecord cellFont = format.Font();
					// Fonts are compared by reference, so only a font object different from the
					// last one seen is measured again.
					if (!ReferenceEquals(cellFont, font))
					{
						int fontHeight = measurer.MeasureHeight(UIElementKind.Cell, format.Font());
						if (fontHeight > height)
						{
							height = fontHeight;
						}
						font = cellFont;
					}
					// Past both the blocks and the cell columns, only column styles matter, so the
					// scan jumps to the end of the current style run.
					if (column >= blockCount && column > lastColumn)
					{
						column = columnStyles.GetRunEnd(column) - 1;
					}
				}
				else
				{
					endRow = row;
				}
			}
			// The fitted height is capped at 8180 twips, which is 409 points.
			int newHeight = Math.Min(height, 8180);
			// The run must not reach past the merged-area scan limit, which may be known only up
			// to mergedCells.NextStart.
			if (endRow >= mergedCells.NextStart)
			{
				endRow = Math.Max(mergedCells.NextStart - 1, row);
			}
			// Heights are rewritten only when the stored run does not already hold this height
			// over the whole range.
			if (!HasRowHeight(row, endRow, newHeight))
			{
				뽔(row, 0, endRow, 16383, true, false, false);
				// A fit covering every row resets the default height instead of storing one run.
				if (row == 0 && endRow == 1048575)
				{
					columnHeights.ClearRuns();
					columnHeights.SetDefaultValue(newHeight);
				}
				else
				{
					columnHeights.FillRange(row, endRow, newHeight);
				}
			}
			next = endRow + 1;
			row = next;
		}
		while (next <= lastRow);
		// Sets bit 0x100 from firstRow to the last run's end, which can go past lastRow up to
		// limitRow. Callers test this bit to skip rows that are already fitted.
		rowFlags.SetOrClearBits(firstRow, endRow, 256, true);
		if (changeStarted)
		{
			CommitChange(ref change);
		}
	}

	/// <summary>
	/// True only when one stored height run covers row through lastRow with exactly this height.
	/// </summary>
	private bool HasRowHeight(int row, int lastRow, int height)
	{
		columnHeights.FindRun(row, out var first, out var last, out var current);
		if (lastRow <= last)
		{
			return current == height;
		}
		return false;
	}

	/// <summary>
	/// Throws only when contents are protected and the given permission is not allowed.
	/// </summary>
	private void CheckProtection(SheetProtectionFlags permission)
	{
		if (GetProtectContents() && !IsAllowed(permission))
		{
			throw new InvalidOperationException(cjn().ezc);
		}
	}

	[SpecialName]
	private bool AreObjectsProtected()
	{
		return getProtection().Matches(SheetProtectionFlags.ProtectDrawingObjects);
	}

	/// <summary>
	/// Applies only when rows or columns are requested, contents are protected, and either quiet is
	/// set or UserInterfaceOnly is not allowed. Rows map to permission bit 4 and columns to bit 2,
	/// and both must be allowed. A refusal throws unless quiet is set, and throwAlways makes it
	/// throw even then.
	/// </summary>
	internal bool CheckFormatPermission(bool rows, bool columns, bool quiet = false, bool throwAlways = false)
	{
		bool allowed = true;
		if ((columns | rows) & GetProtectContents() & (quiet | !IsAllowed(SheetProtectionFlags.UserInterfaceOnly)))
		{
			SheetProtectionFlags permission = (SheetProtectionFlags)((uint)(rows ? 4 : 0) | (uint)(columns ? 2 : 0));
			allowed &= IsAllowed(permission);
			if (!allowed && (!quiet || throwAlways))
			{
				throw new InvalidOperationException(cjn().ezc);
			}
		}
		return allowed;
	}

	/// <summary>
	/// Returns false, or throws when throwIfLocked is set, if protected contents include any locked
	/// cell in the rectangle.
	/// </summary>
	internal bool CheckRangeEditable(int top, int left, int bottom, int right, bool throwIfLocked = false)
	{
		if (GetProtectContents() && HasLockedCells(top, left, bottom, right))
		{
			if (throwIfLocked)
			{
				throw new InvalidOperationException(cjn().RangeLockedOnProtectedSheet);
			}
			return false;
		}
		return true;
	}

	internal void CheckObjectsEditable()
	{
		if (AreObjectsProtected())
		{
			throw new InvalidOperationException(cjn().eze);
		}
	}

	/// <summary>
	/// Internal controls and unlocked shapes stay editable under object protection.
	/// </summary>
	internal void CheckShapeEditable(ShapeFactory.ShapeImpl shape)
	{
		if (AreObjectsProtected() && !shape.IsInternalControl && shape.Locked)
		{
			throw new InvalidOperationException(cjn().ezd);
		}
	}

	/// <summary>
	/// A range whose lock state is undefined is treated as locked.
	/// </summary>
	internal void CheckShapeEditable(ShapeRange shape)
	{
		if (AreObjectsProtected() && (shape.Locked || !shape.LockedDefined))
		{
			throw new InvalidOperationException(cjn().ezd);
		}
	}

	/// <summary>
	/// A shape whose client type is 0 is rejected before the protection test.
	/// </summary>
	internal void CheckShapeClient(ShapeFactory.ShapeImpl shape)
	{
		if ((byte)shape.ClientType == 0)
		{
			throw new InvalidOperationException(cjn().ShapeInChartNotSupported);
		}
		if (AreObjectsProtected())
		{
			throw new InvalidOperationException(cjn().ezf);
		}
	}

	/// <summary>
	/// Under object protection, a shape with no text is refused as well as one whose text is
	/// locked.
	/// </summary>
	internal void CheckTextEditable(ShapeFactory.ShapeImpl shape)
	{
		if (AreObjectsProtected() && (!shape.HasText || shape.EnsureText().LockText))
		{
			throw new InvalidOperationException(cjn().ezd);
		}
	}

	/// <summary>
	/// As with the lock check, an undefined text lock counts as locked.
	/// </summary>
	internal void CheckTextEditable(ShapeRange shape)
	{
		if (AreObjectsProtected())
		{
			SpreadsheetGear.Shapes.ITextFrame textFrame = shape.TextFrame;
			if (textFrame.LockText || !textFrame.LockTextDefined)
			{
				throw new InvalidOperationException(cjn().ezd);
			}
		}
	}

	/// <summary>
	/// Without contents protection any area can be selected. With it, a selection setting of 0
	/// allows any area, UnlockedCells allows areas with no locked cells, and any other setting
	/// refuses.
	/// </summary>
	internal bool CanSelect(GridRect area)
	{
		if (GetProtectContents())
		{
			if (!((int)getEnableSelection() != 0))
			{
				return true;
			}
			return getEnableSelection() == SpreadsheetGear.EnableSelection.UnlockedCells && !HasLockedCells(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
		}
		return true;
	}

	/// <summary>
	/// Returns null unless the whole text is one reference. For example, "A1:B2" parses, but "A1:B2
	/// x" gives null because of the trailing text.
	/// </summary>
	internal SpreadsheetGear.IRange ParseRange(string text, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		// The shared formula buffer of the set, as Worksheet.cs's EvaluateRanges/EvaluateValue use it.
		ckb.formulaBuffer.SetText(text);
		TextCursor cursor = new TextCursor(cjn(), ckb.formulaBuffer);
		SpreadsheetGear.IRange range = ParseRange(ref cursor, (CalcEngine.FormulaParser.ExecState)2, referenceStyle);
		if (range != null)
		{
			cursor.SkipWhitespace();
			if (!cursor.AtEnd)
			{
				range = null;
			}
		}
		return range;
	}

	/// <summary>
	/// The parsed formula is pinned with AddUse while it is turned into a range. The finally block
	/// always ends the parse and releases the formula, even when resolution throws.
	/// </summary>
	private SpreadsheetGear.IRange ParseRange(ref TextCursor cursor, CalcEngine.FormulaParser.ExecState state, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		FormulaCore.Formula2 formula = null;
		CalcEngine parser = base.GetCalcEngine();
		try
		{
			// Relative references resolve against the active cell.
			GetActiveCell(out var row, out var column);
			formula = parser.Parse(ref cursor, this, row, column, FormulaScope.Default, referenceStyle, this, state, true, false, false, false);
			if (formula != null)
			{
				formula.AddUse();
				FormulaCore.DefinedNameNode name = formula as FormulaCore.DefinedNameNode;
				// A defined name resolves through its own range, and any other formula is
				// evaluated at the active cell.
				return name != null ? name.GetDefinedName().GetRange(this) : ToRange(parser, this, formula, row, column);
			}
		}
		finally
		{
			parser.EndParse();
			if (formula != null)
			{
				formula.ReleaseUse(parser);
			}
		}
		return null;
	}

	/// <summary>
	/// The range a reference result names, or null for any other result. (This copy called a
	/// hidden 凇 member 삾() no build declares; written as 另.뽔(Worksheet) in
	/// Formula.DefinedName.cs turns its evaluated reference into a range.)
	/// </summary>
	private static SpreadsheetGear.IRange ToRange(FormulaCore.FormulaResult value)
	{
		if (value != null && value.IsReference())
		{
			Worksheet target = value.GetCells()?.cke;
			// drf and drb give the top-left indexes, and the counts extend them to the
			// bottom-right corner.
			if (target != null)
				return ((SpreadsheetGear.IWorksheet)target).Cells[value.drf, value.drb, value.drf + value.GetRowCount() - 1, value.drb + value.GetColumnCount() - 1];
		}
		return null;
	}

	/// <summary>
	/// The range a formula names: a union gives the areas of both its operands, on one sheet; any
	/// other formula is evaluated as above.
	/// </summary>
	internal static SpreadsheetGear.IRange ToRange(CalcEngine parser, Worksheet sheet, FormulaCore.Formula2 formula, int row, int column)
	{
		if (!(formula is FormulaCore.UnionNode))
			return ToRange(parser.Evaluate(sheet, formula, row, column, false));
		SpreadsheetGear.IRange first = ToRange(parser, sheet, formula.GetChild(0), row, column);
		SpreadsheetGear.IRange second = ToRange(parser, sheet, formula.GetChild(1), row, column);
		if (first == null || second == null || first.Worksheet != second.Worksheet)
			return null;
		System.Collections.Generic.List<GridRect> areas = new System.Collections.Generic.List<GridRect>();
		foreach (SpreadsheetGear.IRange range in new[] { first, second })
		{
			foreach (SpreadsheetGear.IRange area in range.Areas)
				areas.Add(new GridRect(area.Row, area.Column, area.Row + area.RowCount - 1, area.Column + area.ColumnCount - 1));
		}
		return CellRange.Create((Worksheet)first.Worksheet, areas);
	}

	/// <summary>
	/// The result as an API value: a simple value (null when empty), or object[rows, columns] of
	/// the values of an array or a multi-cell reference. (This copy called a hidden 凇 member
	/// 쓼(ref state) no build declares; written from the 凇 members for size and items.)
	/// </summary>
	private static object ToObject(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult value)
	{
		if (value == null)
			return null;
		int rows = 1;
		int columns = 1;
		value.GetSize(ref rows, ref columns);
		FormulaCore.CalcValue item = new FormulaCore.CalcValue(false);
		if (rows == 1 && columns == 1)
		{
			value.GetItem(ref state, 0, 0, item);
			return item.IsEmpty() ? null : item.ToObject();
		}
		object[,] result = new object[rows, columns];
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				value.GetItem(ref state, r, c, item);
				result[r, c] = item.IsEmpty() ? null : item.ToObject();
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike ParseRange, this uses cell scope and the workbook's reference style. Its result comes
	/// from the evaluation frame taken before parsing.
	/// </summary>
	private object EvaluateFormula(ref TextCursor cursor, CalcEngine.FormulaParser.ExecState state)
	{
		FormulaCore.Formula2 formula = null;
		CalcEngine parser = base.GetCalcEngine();
		CalcEngine.CompilerState compilerState = parser.GetFrame();
		try
		{
			// Relative references resolve against the active cell.
			GetActiveCell(out var row, out var column);
			formula = parser.Parse(ref cursor, this, row, column, FormulaScope.Cell, ckb.GetReferenceStyle(), this, state, true, false, false, false);
			if (formula != null)
			{
				formula.AddUse();
				return ToObject(ref compilerState.state, parser.Evaluate(this, formula, row, column, false));
			}
		}
		finally
		{
			parser.EndParse();
			if (formula != null)
			{
				formula.ReleaseUse(parser);
			}
		}
		return null;
	}

	/// <summary>
	/// Grows the area to the block of data around it. Each pass steps diagonally in all four
	/// directions while the corner cell holds a value. It then takes one step outward where the
	/// adjacent row or column has data, and adds adjacent areas, until a pass changes nothing.
	/// Finally it widens to whole merged areas until that too is stable.
	/// </summary>
	private void ExpandCurrentRegion(ref GridRect area)
	{
		// With no cell columns, the growth loop is skipped and only the merge widening runs.
		int lastColumn = ckf.Length - 1;
		while (lastColumn >= 0)
		{
			int top = area.MinRow;
			int left = area.MinColumn;
			int bottom = area.MaxRow;
			int right = area.MaxColumn;
			while ((top > 0 || left > 0) && HasCellValue(Math.Max(0, top - 1), Math.Max(left - 1, 0)))
			{
				if (top > 0)
				{
					top--;
				}
				if (left > 0)
				{
					left--;
				}
			}
			while ((bottom < 1048575 || right < lastColumn) && HasCellValue(Math.Min(bottom + 1, 1048575), Math.Min(right + 1, lastColumn)))
			{
				if (bottom < 1048575)
				{
					bottom++;
				}
				if (right < lastColumn)
				{
					right++;
				}
			}
			while ((top > 0 || right < lastColumn) && HasCellValue(Math.Max(top - 1, 0), Math.Min(right + 1, lastColumn)))
			{
				if (top > 0)
				{
					top--;
				}
				if (right < lastColumn)
				{
					right++;
				}
			}
			while ((bottom < 1048575 || left > 0) && HasCellValue(Math.Min(bottom + 1, 1048575), Math.Max(left - 1, 0)))
			{
				if (bottom < 1048575)
				{
					bottom++;
				}
				if (left > 0)
				{
					left--;
				}
			}
			if (top > 0 && RowHasData(ckf, top - 1, left, right))
			{
				top--;
			}
			if (bottom < 1048575 && RowHasData(ckf, bottom + 1, left, right))
			{
				bottom++;
			}
			if (left > 0 && ColumnHasData(ckf, left - 1, top, bottom))
			{
				left--;
			}
			if (right < lastColumn && ColumnHasData(ckf, right + 1, top, bottom))
			{
				right++;
			}
			cellStore.ExtendWithAdjacent(ref top, ref left, ref bottom, ref right);
			if (area.IsSameAs(top, left, bottom, right))
			{
				break;
			}
			area.Set(top, left, bottom, right);
		}
		GridRect previous;
		// Covering one merge can reach another, so this repeats until the area stops changing.
		do
		{
			previous = area;
			cellStore.ExpandToCover(ref area);
		}
		while (!area.IsSameAs(previous));
	}

	internal bool ExpandMerged(ref GridRect area)
	{
		return cellStore.ExpandToCover(ref area);
	}

	/// <summary>
	/// Picks the row or column flags and searches forward for an outline level.
	/// </summary>
	internal int FindNextOutline(int index, int last, int level, bool matchLevel, bool rows)
	{
		BlockSet flags = (rows ? rowFlags : columnFlags);
		return FindNextLevel(ref flags, index, last, level, matchLevel);
	}

	internal bool PreviousVisibleRows(int index, int limit, ref int first, ref int last, bool single)
	{
		return PreviousVisibleRange(ref rowFlags, index, limit, ref first, ref last, single);
	}

	internal bool PreviousVisibleColumns(int index, int limit, ref int first, ref int last, bool single)
	{
		return PreviousVisibleRange(ref columnFlags, index, limit, ref first, ref last, single);
	}

	/// <summary>
	/// Walks backward from index, run by run, down to limit. first and last receive the nearest
	/// visible run, clipped to limit. Unless single is set, earlier adjacent visible runs are
	/// joined on. Returns false when no visible index remains.
	/// </summary>
	private bool PreviousVisibleRange(ref BlockSet flags, int index, int limit, ref int first, ref int last, bool single)
	{
		while (index >= limit)
		{
			flags.FindRun(index, out var blockFirst, out var blockLast, out var value);
			first = Math.Max(limit, blockFirst);
			last = index;
			index = first - 1;
			if ((value & 8) == 0)
			{
				if (!single)
				{
					while (index >= limit)
					{
						flags.FindRun(index, out blockFirst, out blockLast, out value);
						if ((value & 8) != 0)
						{
							break;
						}
						first = Math.Max(limit, blockFirst);
						index = first - 1;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The found row comes back through the first parameter. int.MaxValue means there is no visible
	/// row after row up to limit, and PreviousVisibleRow uses int.MinValue for none.
	/// </summary>
	internal int NextVisibleRow(int row, int limit)
	{
		int last = 0;
		if (!NextVisibleRows(row + 1, limit, ref row, ref last, true))
		{
			return int.MaxValue;
		}
		return row;
	}

	internal int PreviousVisibleRow(int row, int limit)
	{
		int first = 0;
		if (!PreviousVisibleRows(row - 1, limit, ref first, ref row, true))
		{
			return int.MinValue;
		}
		return row;
	}

	internal int NextVisibleColumn(int column, int limit)
	{
		int last = 0;
		if (!NextVisibleColumns(column + 1, limit, ref column, ref last, true))
		{
			return int.MaxValue;
		}
		return column;
	}

	internal int PreviousVisibleColumn(int column, int limit)
	{
		int first = 0;
		if (!PreviousVisibleColumns(column - 1, limit, ref first, ref column, true))
		{
			return int.MinValue;
		}
		return column;
	}

	internal bool NextVisibleRows(int index, int limit, ref int first, ref int last, bool single)
	{
		return NextVisibleRange(ref rowFlags, index, limit, ref first, ref last, single);
	}

	internal bool NextVisibleRowBlock(int index, int limit, ref int first, ref int last)
	{
		return NextVisibleBlock(ref rowFlags, index, limit, ref first, ref last);
	}

	internal bool NextVisibleColumns(int index, int limit, ref int first, ref int last, bool single)
	{
		return NextVisibleRange(ref columnFlags, index, limit, ref first, ref last, single);
	}

	/// <summary>
	/// Forward twin of PreviousVisibleRange. first is the starting index itself, and last extends
	/// to the end of the visible run, or the joined runs, clipped to limit.
	/// </summary>
	private bool NextVisibleRange(ref BlockSet flags, int index, int limit, ref int first, ref int last, bool single)
	{
		while (index <= limit)
		{
			flags.FindRun(index, out var blockFirst, out var blockLast, out var value);
			first = index;
			last = Math.Min(limit, blockLast);
			index = last + 1;
			if ((value & 8) == 0)
			{
				if (!single)
				{
					while (index <= limit)
					{
						flags.FindRun(index, out blockFirst, out blockLast, out value);
						if ((value & 8) != 0)
						{
							break;
						}
						last = Math.Min(limit, blockLast);
						index = last + 1;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Jumps back one run at a time to the nearest visible index before index. For example, from 10
	/// with rows 7-9 hidden, it reads run 7-9, moves to 7, and returns 6 if row 6 is visible. If
	/// none is found, index itself is returned.
	/// </summary>
	private int PreviousVisibleIndex(ref BlockSet flags, int index)
	{
		int i = index;
		int first;
		for (; i > 0; i = first)
		{
			flags.FindRun(i - 1, out first, out var last, out var value);
			if ((value & 8) == 0)
			{
				return i - 1;
			}
		}
		return index;
	}

	internal int VisibleRowBefore(int row)
	{
		return PreviousVisibleIndex(ref rowFlags, row);
	}

	internal int VisibleColumnBefore(int column)
	{
		return PreviousVisibleIndex(ref columnFlags, column);
	}

	/// <summary>
	/// Forward twin: steps to each run's end and tests the next index. Returns index if nothing
	/// visible follows.
	/// </summary>
	private int NextVisibleIndex(ref BlockSet flags, int index)
	{
		int last;
		for (int i = index; i < flags.GetMaxIndex(); i = last)
		{
			flags.FindRun(i + 1, out var first, out last, out var value);
			if ((value & 8) == 0)
			{
				return i + 1;
			}
		}
		return index;
	}

	internal int VisibleRowAfter(int row)
	{
		return NextVisibleIndex(ref rowFlags, row);
	}

	internal int VisibleColumnAfter(int column)
	{
		return NextVisibleIndex(ref columnFlags, column);
	}

	/// <summary>
	/// Like NextVisibleRange with single set, but it reads runs through a position cursor kept
	/// across steps.
	/// </summary>
	private bool NextVisibleBlock(ref BlockSet flags, int index, int limit, ref int first, ref int last)
	{
		int position = 0;
		BlockSet.FormatBlockEntry entry = default(BlockSet.FormatBlockEntry);
		while (index <= limit)
		{
			flags.ReadRun(index, ref position, ref entry);
			first = index;
			last = Math.Min(limit, entry.GetEnd());
			if ((entry.GetValue() & 8) == 0)
			{
				return true;
			}
			index = last + 1;
		}
		return false;
	}

	internal int CountVisibleRows(int firstRow, int lastRow)
	{
		return CountVisible(ref rowFlags, firstRow, lastRow);
	}

	/// <summary>
	/// Level 0 means no outline group, reported as int.MinValue. Otherwise it returns the first
	/// index in the given direction whose level is below level. That can be -1 or one past the
	/// maximum index.
	/// </summary>
	private int FindLevelBoundary(ref BlockSet flags, int index, int level, bool forward)
	{
		if (level != 0)
		{
			if (forward)
			{
				while (index <= flags.GetMaxIndex())
				{
					flags.FindRun(index, out var first, out var last, out var value);
					if ((value & 7) < level)
					{
						break;
					}
					index = last + 1;
				}
			}
			else
			{
				while (index >= 0)
				{
					flags.FindRun(index, out var first, out var last, out var value);
					if ((value & 7) < level)
					{
						break;
					}
					index = first - 1;
				}
			}
			return index;
		}
		return int.MinValue;
	}

	/// <summary>
	/// If index starts or ends its run next to a deeper level on the detail side, index is itself
	/// the summary. Otherwise the summary is the first index past the group whose level drops below
	/// this one.
	/// </summary>
	private int FindSummaryIndex(ref BlockSet flags, int index, bool summaryAfter)
	{
		flags.FindRun(index, out var first, out var last, out var value);
		int level = value & 7;
		if (summaryAfter)
		{
			if (index != 0 && index == first && (flags.GetValueAt(index - 1) & 7) > level)
			{
				return index;
			}
			return FindLevelBoundary(ref flags, last + 1, level, true);
		}
		if (index < flags.GetMaxIndex() && index == last && (flags.GetValueAt(index + 1) & 7) > level)
		{
			return index;
		}
		return FindLevelBoundary(ref flags, first - 1, level, false);
	}

	/// <summary>
	/// Bit 0x10 set on an entry means its detail is collapsed.
	/// </summary>
	private bool IsExpanded(ref BlockSet flags, int index, bool summaryAfter)
	{
		return (flags.GetValueAt(index) & 0x10) == 0;
	}

	/// <summary>
	/// Sets or clears the hidden bit on every run at this level, walking in one direction until a
	/// shallower level is reached, and returns that boundary. Deeper runs are handled recursively
	/// and are shown only if the last group at this level was not collapsed.
	/// </summary>
	private int SetDetailVisible(ref BlockSet flags, int index, int level, bool backward, bool show)
	{
		bool collapsed = !show;
		bool changed = false;
		do
		{
			flags.FindRun(index, out var first, out var last, out var value);
			int blockLevel = value & 7;
			if (blockLevel == level)
			{
				// The refresh runs once, on the first run whose hidden state actually changes.
				if ((((value & 8) == 0) != show) & !changed)
				{
					changed = true;
					// As Worksheet.cs's hide walk (and the V0 twin): the row set refreshes the
					// filters, the column set the pending refresh.
					if (IsRowSet(ref flags))
					{
						RefreshFiltersIfNeeded();
					}
					else
					{
						RefreshIfPending();
					}
				}
				flags.SetOrClearBits(first, last, 8, !show);
				index = (backward ? first - 1 : last + 1);
				collapsed = (value & 0x10) != 0;
				continue;
			}
			if (blockLevel < level)
			{
				if (!backward)
				{
					return first;
				}
				return last;
			}
			index = SetDetailVisible(ref flags, index, level + 1, backward, (!collapsed) & show);
		}
		while (index >= 0 && index <= flags.GetMaxIndex());
		return index;
	}

	/// <summary>
	/// A level-0 index has no group, so it throws. A summary index outside the flags (from
	/// FindLevelBoundary) leaves value at 0, so the walk starts at level 1.
	/// </summary>
	private void ShowDetail(ref BlockSet flags, int index, bool summaryAfter, bool show)
	{
		int summary = FindSummaryIndex(ref flags, index, summaryAfter);
		if (summary == int.MinValue)
		{
			throw new InvalidOperationException("No detail to show or hide.");
		}
		int value = 0;
		if (summary >= 0 && summary <= flags.GetMaxIndex())
		{
			value = flags.GetValueAt(summary);
			if (show)
			{
				// -17 is ~0x10, so this clears the collapsed bit.
				value &= -17;
			}
			else
			{
				value |= 0x10;
			}
			flags.SetValueAt(summary, value);
		}
		// The walk starts next to the summary, on the detail side, one level deeper than the
		// summary.
		SetDetailVisible(ref flags, summaryAfter ? summary - 1 : summary + 1, (value & 7) + 1, summaryAfter, show);
	}

	/// <summary>
	/// Stored levels are one lower than level, hence the +1. Depending on matchLevel, returns the
	/// first index after index, up to last, whose level equals level or differs from it. Returns -1
	/// when none is found, skipping to each run's end.
	/// </summary>
	internal int FindNextLevel(ref BlockSet flags, int index, int last, int level, bool matchLevel)
	{
		while (true)
		{
			index++;
			if (index > last)
			{
				break;
			}
			flags.FindRun(index, out var blockFirst, out var blockLast, out var value);
			int blockLevel = (value & 7) + 1;
			if (matchLevel)
			{
				if (blockLevel == level)
				{
					return index;
				}
			}
			else if (blockLevel != level)
			{
				return index;
			}
			index = blockLast;
		}
		return -1;
	}

	internal int FindPreviousOutline(int index, int first, int level, bool matchLevel, bool rows)
	{
		BlockSet flags = (rows ? rowFlags : columnFlags);
		return FindPreviousLevel(ref flags, index, first, level, matchLevel);
	}

	/// <summary>
	/// Backward twin of FindNextLevel, stopping below first.
	/// </summary>
	internal int FindPreviousLevel(ref BlockSet flags, int index, int first, int level, bool matchLevel)
	{
		while (true)
		{
			index--;
			if (index < first)
			{
				break;
			}
			flags.FindRun(index, out var blockFirst, out var blockLast, out var value);
			int blockLevel = (value & 7) + 1;
			if (matchLevel)
			{
				if (blockLevel == level)
				{
					return index;
				}
			}
			else if (blockLevel != level)
			{
				return index;
			}
			index = blockFirst;
		}
		return -1;
	}

	/// <summary>
	/// For a column with cells, index gets its last row and value its first row. An empty column
	/// returns false and leaves both as they were.
	/// </summary>
	private static bool TryGetLastCell(CellColumn cells, ref int value, ref int index)
	{
		int last = cells.GetRowLimit() - 1;
		if (last >= 0)
		{
			index = last;
			value = cells.GetFirstRow();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves index to the end of its run when going forward, or the start when going back, held
	/// within min and max.
	/// </summary>
	private int ClampToCell(int index, int direction, int min, int max, CellColumn cells)
	{
		if (direction > 0)
		{
			if (index < max)
			{
				index = Math.Min(max, cells.GetRunEnd(index));
			}
		}
		else if (index > min)
		{
			index = Math.Max(min, cells.GetRunStart(index));
		}
		return index;
	}
}
