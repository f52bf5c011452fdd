using System;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	internal partial class CellRange : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
	{
		public object Value
		{
			get
			{
				this.CheckAccess();
				if (area.IsSingleCell)
				{
					return ((CellTable)worksheet).GetObject(area.MinRow, area.MinColumn);
				}
				return GetValues();
			}
			set
			{
				this.CheckAccess();
				this.PrepareChange(true, false, false, true, SheetProtectionFlags.None);
				RangeChangeKind changes = RangeChangeKind.뽔;
				int row = area.MinRow;
				int column = area.MinColumn;
				bool changed;
				if (this.IsSingleCell)
				{
					worksheet.SetValue(row, column, value, out changed, this);
				}
				else if (value is object[,] array)
				{
					// The array is indexed by the range's own size. An array smaller than the
					// range throws IndexOutOfRangeException after some cells are already written.
					for (int i = 0; i < area.RowCount; i++)
					{
						for (int j = 0; j < area.ColumnCount; j++)
						{
							worksheet.SetValue(row + i, column + j, array[i, j], out changed, this);
						}
					}
				}
				else
				{
					// A non-array value for a multi-cell range is written into the top-left cell
					// and then copied to the rest of the range.
					worksheet.SetValue(row, column, value, out changed, this);
					this.CopyTopLeftFormula(changed, ref changes);
				}
				this.OnChanged(changes);
			}
		}

		public SpreadsheetGear.ValueType ValueType => ((CellTable)worksheet).GetColumn(Column).GetValueType(Row);

		public SpreadsheetGear.VAlign VerticalAlignment
		{
			get
			{
				return FormatAccess.VerticalAlignment();
			}
			set
			{
				this.CheckAccess();
				this.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
				if (関.뽔(value))
				{
					bool flag = false;
					CellCursor cursor = new CellCursor(this, false);
					while (cursor.GetCurrentCell() != null)
					{
						if (cursor.GetCurrentCell().VerticalAlignment() != value || !cursor.GetCurrentCell().ApplyAlignment())
						{
							CellFormat format = cursor.GetEditableCell();
							format.SetVerticalAlignment(value);
							format.SetApplyAlignment(true);
							flag = true;
						}
						cursor.MoveNext();
					}
					if (flag)
					{
						this.OnChanged(RangeChangeKind.셳);
					}
				}
				else
				{
					throw new System.ArgumentException("VerticalAlignment");
				}
			}
		}

		public bool VerticalAlignmentDefined => FormatAccess.IsVerticalAlignmentDefined();

		public double Width
		{
			get
			{
				this.CheckAccess();
				return worksheet.GetColumnsWidthPoints(worksheet.getZoomState(), area.MinColumn, area.MaxColumn);
			}
		}

		SpreadsheetGear.IWorkbookSet SpreadsheetGear.IRange.WorkbookSet => worksheet.GetWorkbookSet();

		[System.Runtime.CompilerServices.SpecialName]
		internal 꼖 GetWorkbookSet()
		{
			return worksheet.GetWorkbookSet();
		}

		SpreadsheetGear.IWorksheet SpreadsheetGear.IRange.Worksheet => worksheet;

		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet GetWorksheet()
		{
			return worksheet;
		}

		public bool WrapText
		{
			get
			{
				return FormatAccess.WrapText();
			}
			set
			{
				this.CheckAccess();
				this.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
				bool flag = false;
				CellCursor cursor = new CellCursor(this, false);
				while (cursor.GetCurrentCell() != null)
				{
					// Cells whose alignment is not yet explicitly defined are written even if the
					// value already matches, so the alignment becomes explicit.
					if (cursor.GetCurrentCell().WrapText() != value || !cursor.GetCurrentCell().ApplyAlignment())
					{
						CellFormat format = cursor.GetEditableCell();
						format.SetWrapText(value);
						format.SetApplyAlignment(true);
						flag = true;
					}
					cursor.MoveNext();
				}
				if (flag)
				{
					// Wrapping changes row heights, so auto row heights are recomputed before
					// change notification.
					this.InvalidateRows();
					this.OnChanged(RangeChangeKind.셳);
				}
			}
		}

		public bool WrapTextDefined => FormatAccess.IsWrapTextDefined();

		public void Activate()
		{
			this.CheckAccess();
			// The readable copy makes one more check here (CheckCanActivate; PrepareActivate in
			// this file) that no build declares: dropped.
			ActiveCellState state = worksheet.activeSelection;
			CellRange activeCell = state.GetActiveCell();
			int num = Row;
			int num2 = Column;
			// The selection changes only when the active cell moves or shapes are selected. The
			// existing selection is kept when it already contains the new active cell.
			if (activeCell.Row != num || activeCell.Column != num2 || state.SelectedShapes != null)
			{
				// The active cell is always a single cell: the top-left cell of this range.
				activeCell = ((!this.IsSingleCell) ? new CellRange(worksheet, num, num2) : this);
				CellRange selection = state.GetRangeSelection();
				int index = state.GetActiveCellAreaIndex();
				if (!selection.FindArea(num, num2, ref index))
				{
					selection = activeCell;
					index = 0;
				}
				state.ActivePane2.Select(selection, index, activeCell, true);
			}
			worksheet.OnActiveCellChanged(state, WindowChangeKind.Selection);
		}

		public SpreadsheetGear.IComment AddComment(string text)
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			// A cell holds at most one comment.
			if (Comment != null)
			{
				throw new System.InvalidOperationException(Address + " already contains a comment");
			}
			int row = Row;
			int column = Column;
			worksheet.GetCommentPosition(row, column, out var left, out var top, out var width, out var height);
			return worksheet.GetChartDrawing().AddComment(text, row, column, left, top, width, height);
		}

		public void AutoFill(SpreadsheetGear.IRange destination, SpreadsheetGear.AutoFillType autoFillType)
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			this.EnsureSameSheet(destination);
			CellRange target = 関.뽔(destination, "destination");
			target.EnsureSingleArea();
			GridRect rect = target.area;
			bool flag = false;
			DataSeriesFiller.FillDirection direction = DataSeriesFiller.FillDirection.Down;
			// The destination must share one corner with the source and extend it along a single
			// axis. When the top-left corners match, the fill goes down or right; when the
			// bottom-right corners match, it goes up or left. rect is trimmed to the cells outside
			// the source, and any other shape leaves flag false and throws.
			if (area.MinRow == rect.MinRow && area.MinColumn == rect.MinColumn)
			{
				if (rect.MaxRow > area.MaxRow)
				{
					rect.MinRow = area.MaxRow + 1;
					// A downward fill is accepted only when the column span is unchanged. If the
					// destination is wider as well as taller, flag stays false.
					if (rect.MaxColumn == area.MaxColumn)
					{
						flag = true;
					}
				}
				else if (rect.MaxRow == area.MaxRow && rect.MaxColumn > area.MaxColumn)
				{
					rect.MinColumn = area.MaxColumn + 1;
					flag = true;
					direction = DataSeriesFiller.FillDirection.Right;
				}
			}
			else if (area.MaxRow == rect.MaxRow && area.MaxColumn == rect.MaxColumn)
			{
				if (rect.MinRow < area.MinRow)
				{
					rect.MaxRow = area.MinRow - 1;
					if (rect.MinColumn == area.MinColumn)
					{
						flag = true;
					}
					direction = DataSeriesFiller.FillDirection.Up;
				}
				else if (rect.MinRow == area.MinRow && rect.MinColumn < area.MinColumn)
				{
					rect.MaxColumn = area.MinColumn - 1;
					flag = true;
					direction = DataSeriesFiller.FillDirection.Left;
				}
			}
			if (!flag)
			{
				throw new System.ArgumentException("AutoFill destination must contain source and extend it either down or right.");
			}
			// Trend fills rewrite the source cells themselves, so protection and array checks
			// cover the source. Every other fill type writes only to the trimmed destination rect.
			if (autoFillType == SpreadsheetGear.AutoFillType.LinearTrend || autoFillType == SpreadsheetGear.AutoFillType.GrowthTrend)
			{
				this.PrepareChange(true, false, false, true, SheetProtectionFlags.None);
				worksheet.CheckNotMerged(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
			}
			else
			{
				worksheet.PrepareRangeChange(true, false, false, true, SheetProtectionFlags.None, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				worksheet.CheckNotMerged(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
			}
			SpreadsheetGear.DataSeriesType type = SpreadsheetGear.DataSeriesType.AutoFill;
			SpreadsheetGear.DataSeriesDate date = SpreadsheetGear.DataSeriesDate.Day;
			bool flag2 = false;
			bool trend = false;
			switch (autoFillType)
			{
			case SpreadsheetGear.AutoFillType.FillCopy:
			{
				// The change kind starts as values and collects the kinds of the copies; target.OnChanged at
				// the end of the method reports them once.
				RangeChangeKind changes = RangeChangeKind.Values;
				if (direction == DataSeriesFiller.FillDirection.Down || direction == DataSeriesFiller.FillDirection.Right)
				{
					worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, true, false);
				}
				else if (direction == DataSeriesFiller.FillDirection.Up)
				{
					// Up fill copies whole source blocks into the lower part of the destination
					// and the last num source rows into its top, so the pattern stays in phase
					// with the source. Example: a source of 3 rows and a destination of 7 rows
					// give num = 1; rows 2..7 get two full copies and row 1 gets the source's last
					// row.
					int num = rect.RowCount % area.RowCount;
					if (rect.RowCount > num)
					{
						worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow + num, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, true, false);
					}
					if (num != 0)
					{
						worksheet.CopyRange(worksheet, area.MinRow + area.RowCount - num, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MinRow + num - 1, rect.MaxColumn, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, true, false);
					}
				}
				else
				{
					// Left fill mirrors the up case by columns: whole copies go to the right-hand
					// part of the destination, and the last num2 source columns go to its leftmost
					// columns. Example: 2 source columns and 5 destination columns give num2 = 1.
					int num2 = rect.ColumnCount % area.ColumnCount;
					if (rect.ColumnCount > num2)
					{
						worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn + num2, rect.MaxRow, rect.MaxColumn, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, true, false);
					}
					if (num2 != 0)
					{
						worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn + area.ColumnCount - num2, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MinColumn + num2 - 1, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, true, false);
					}
				}
				flag2 = true;
				break;
			}
			case SpreadsheetGear.AutoFillType.FillDays:
				type = SpreadsheetGear.DataSeriesType.Chronological;
				date = SpreadsheetGear.DataSeriesDate.Day;
				break;
			case SpreadsheetGear.AutoFillType.FillDefault:
				type = SpreadsheetGear.DataSeriesType.AutoFill;
				break;
			case SpreadsheetGear.AutoFillType.FillFormats:
				// Formats are copied to the whole destination, including the part that overlaps
				// the source. The trimmed rect is not used here.
				Copy(destination, SpreadsheetGear.PasteType.Formats, SpreadsheetGear.PasteOperation.None, skipBlanks: false, transpose: false);
				flag2 = true;
				break;
			case SpreadsheetGear.AutoFillType.FillMonths:
				type = SpreadsheetGear.DataSeriesType.Chronological;
				date = SpreadsheetGear.DataSeriesDate.Month;
				break;
			case SpreadsheetGear.AutoFillType.FillSeries:
				type = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				break;
			case SpreadsheetGear.AutoFillType.FillValues:
				type = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				break;
			case SpreadsheetGear.AutoFillType.FillWeekdays:
				type = SpreadsheetGear.DataSeriesType.Chronological;
				date = SpreadsheetGear.DataSeriesDate.Weekday;
				break;
			case SpreadsheetGear.AutoFillType.FillYears:
				type = SpreadsheetGear.DataSeriesType.Chronological;
				date = SpreadsheetGear.DataSeriesDate.Year;
				break;
			case SpreadsheetGear.AutoFillType.GrowthTrend:
				type = SpreadsheetGear.DataSeriesType.Growth;
				trend = true;
				break;
			case SpreadsheetGear.AutoFillType.LinearTrend:
				type = SpreadsheetGear.DataSeriesType.DataSeriesLinear;
				trend = true;
				break;
			}
			// flag2 marks that the switch already did the work. Only series types reach the
			// filler.
			if (!flag2)
			{
				DataSeriesFiller filler = default(DataSeriesFiller);
				// rect was trimmed when the direction was found, so it normally no longer overlaps
				// the source. Trimming it again keeps the filler from writing onto the source
				// cells if it still does.
				if (area.Intersects(rect))
				{
					switch (direction)
					{
					case DataSeriesFiller.FillDirection.Down:
						if (rect.MaxRow > area.MaxRow)
						{
							rect.MinRow = area.MaxRow + 1;
						}
						break;
					case DataSeriesFiller.FillDirection.Right:
						if (rect.MaxColumn > area.MaxColumn)
						{
							rect.MinColumn = area.MaxColumn + 1;
						}
						break;
					case DataSeriesFiller.FillDirection.Up:
						if (rect.MinRow < area.MinRow)
						{
							rect.MaxRow = area.MinRow - 1;
						}
						break;
					case DataSeriesFiller.FillDirection.Left:
						if (rect.MinColumn < area.MinColumn)
						{
							rect.MaxColumn = area.MinColumn - 1;
						}
						break;
					}
				}
				filler.Init(worksheet, area, rect, direction, type, date, trend);
			}
			worksheet.MarkColumnsChanged(target.area.MinColumn, target.area.MaxColumn, false);
			target.OnChanged(RangeChangeKind.Values);
		}

		private void CheckNoAutoFilter()
		{
			if (worksheet.autoFilterApplied)
			{
				throw new System.InvalidOperationException("Operation cannot be performed on a worksheet with autofilters enabled.");
			}
		}

		public void DataSeries(bool fillDown, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, double step, double stop, bool trend)
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			this.CheckNoAutoFilter();
			this.PrepareChange(true, false, false, true, SheetProtectionFlags.None);
			worksheet.CheckNotMerged(area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
			DataSeriesFiller filler = default(DataSeriesFiller);
			filler.InitSeries(worksheet, area, fillDown ? DataSeriesFiller.FillDirection.Down : DataSeriesFiller.FillDirection.Right, type, date, step, stop, trend);
			worksheet.MarkColumnsChanged(area.MinColumn, area.MaxColumn, false);
			this.OnChanged(RangeChangeKind.Values);
		}

		public void FillDown()
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			int num = area.MinRow;
			int num2 = area.MaxRow;
			// A one-row range fills from the row above it. In the top row there is nothing above,
			// so num == num2 and nothing is filled.
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				this.CopyArea(num, area.MinColumn, num, area.MaxColumn, num + 1, area.MinColumn, num2, area.MaxColumn, true);
			}
		}

		public void FillLeft()
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			int num = area.MinColumn;
			int num2 = area.MaxColumn;
			// A one-column range fills from the column to its right. 16383 is the last column
			// index, so a single cell in that column is left as is.
			if (num == num2 && num2 < 16383)
			{
				num2++;
			}
			if (num < num2)
			{
				this.CopyArea(area.MinRow, num2, area.MaxRow, num2, area.MinRow, num, area.MaxRow, num2 - 1, false);
			}
		}

		public void FillRight()
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			int num = area.MinColumn;
			int num2 = area.MaxColumn;
			// A one-column range fills from the column to its left. Column 0 has none, so nothing
			// happens there.
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				this.CopyArea(area.MinRow, num, area.MaxRow, num, area.MinRow, num + 1, area.MaxRow, num2, false);
			}
		}

		public void FillUp()
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			int num = area.MinRow;
			int num2 = area.MaxRow;
			// A one-row range fills from the row below it. 1048575 is the last row index, so a
			// one-row range in the last row is not filled.
			if (num == num2 && num2 < 1048575)
			{
				num2++;
			}
			if (num < num2)
			{
				this.CopyArea(num2, area.MinColumn, num2, area.MaxColumn, num, area.MinColumn, num2 - 1, area.MaxColumn, true);
			}
		}

		public void AutoFilter()
		{
			this.CheckAccess();
			// If an autofilter already exists, this call removes it and returns; otherwise it
			// applies one to this range. Removal needs only Contents permission and works for any
			// range.
			if (worksheet.autoFilter != null)
			{
				worksheet.CheckProtection(SheetProtectionFlags.None);
				worksheet.RemoveAutoFilter(true);
				return;
			}
			this.EnsureSingleArea();
			this.PrepareChange(false, false, false, true, SheetProtectionFlags.None);
			worksheet.CreateAutoFilter(area);
			// CreateAutoFilter can leave autoFilter null when the range cannot be filtered, so the
			// result is checked before NotifyChanged is called.
			if (worksheet.autoFilter == null)
			{
				throw new System.InvalidOperationException("Unable to apply an autofilter to the specified range.");
			}
			worksheet.autoFilter.NotifyChanged();
		}

		public void AutoFilter(int field, object criteria1, SpreadsheetGear.AutoFilterOperator op, object criteria2, bool visibleDropDown)
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			if (worksheet.GetProtectContents())
			{
				if (!worksheet.IsAllowed(SheetProtectionFlags.AllowFilter))
				{
					throw new System.InvalidOperationException(worksheet.getWorkbookHost().ezc);
				}
				// On a protected sheet, filtering may only change an autofilter that already
				// exists and covers this range. It may not create a new one.
				if (!worksheet.AutoFilterMode || !worksheet.autoFilter.IsRange(area))
				{
					throw new System.InvalidOperationException(worksheet.getWorkbookHost().ezc);
				}
			}
			this.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFilter);
			worksheet.ApplyAutoFilter(area, field, criteria1, op, criteria2, visibleDropDown);
			worksheet.autoFilter.NotifyChanged();
		}

		private int FindBlockEnd(int firstRow, int lastRow, int column)
		{
			// A block scan must not pass the autofilter header row. When the header is the first
			// row, the block is just that row. Otherwise the scan stops one row above the header.
			if (worksheet.autoFilter != null && worksheet.autoFilter.GetFirstRow() >= firstRow && worksheet.autoFilter.GetFirstRow() <= lastRow)
			{
				if (worksheet.autoFilter.GetFirstRow() == firstRow)
				{
					return firstRow;
				}
				lastRow = worksheet.autoFilter.GetFirstRow() - 1;
			}
			return worksheet.borderResolver.뽔(firstRow, lastRow, column);
		}

		public void AutoFit()
		{
			this.CheckAccess();
			if (this.WholeRowsOrColumns() is CellRange whole)
			{
				whole.AutoFit();
				return;
			}
			this.EnsureEntireRowsOrColumns();
			worksheet.CheckFormatPermission(this.IsRowRange(), this.IsColumnRange(), false, false);
			this.BeginChange(this.IsRowRange(), this.IsColumnRange(), false);
			CalcEngine.CompilerState compiler = worksheet.ckb.calcEngine.GetFrame();
			// Measuring formats each cell's value into a value slot of the calc frame, so one slot
			// is pushed for the whole loop and popped afterwards (the GetFrame/PushSlot pattern of
			// Worksheet.FormatRuns.cs GetCellText). An exception thrown inside the loop skips the PopSlot.
			compiler.state.PushSlot();
			FormulaCore.CalcValue value = (FormulaCore.CalcValue)compiler.state.ActiveSegment;
			RenderDevice metrics = worksheet.getZoomState();
			// The readable copies reset their measurer here. The device's ClearCache is not that
			// reset: it nulls the shared device's measurer and fitted text (DrawingDevice.cs), so
			// every later measure threw. Nothing is reset.
			GridRect rect = area;
			int num = 0;
			double width, height;
			// The padding is scaled by 1/36 into the units used for the point width measured
			// below.
			// guess: 1/36 inch (2 points) in pixels; the readable copies read a font unit here.
			double padding = metrics.GetDpiX() * 0.027777777777777776;
			bool flagsCleared = false;
			while (true)
			{
				bool hasMerges = worksheet.IsAreaMarked(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				if (this.IsColumnRange())
				{
					// guess: 22 (number formats, data bars, icons) as V1 AutoFitRows (WorksheetImpl.cs) uses.
					worksheet.ApplyAreaOperation(ref rect, (RuleComparer.AreaOperation)22);
					// keepMask -105 clears flag bits 8, 32 and 64, and setMask 96 then sets bits
					// 32 and 64. This records the column width as auto-fitted.
					int keepMask = -105;
					int setMask = 96;
					for (int i = rect.MinColumn; i <= rect.MaxColumn; i++)
					{
						double maxWidth = 0d;
						CellColumn cells = ((CellTable)worksheet).GetColumn(i);
						// Rows past the last stored cell in this column are empty, so the scan
						// stops at the smaller of the two limits.
						int lastRow = System.Math.Min(rect.MaxRow, cells.GetRowLimit() - 1);
						CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
						int row = rect.MinRow;
						int blockEnd = this.FindBlockEnd(rect.MinRow, lastRow, i);
						while (row <= lastRow)
						{
							// Hidden rows do not count toward the width. SkipHiddenRows moves row
							// past them, and a false result means no visible row is left.
							if (worksheet.IsRowHidden(row))
							{
								int skipped = 0;
								if (worksheet.NextVisibleRows(row + 1, lastRow, ref row, ref skipped, true))
								{
									continue;
								}
								break;
							}
							CellFormat format = worksheet.GetFormat(row, i);
							// Merged cells and center-across-selection cells span more than one
							// column, so they add nothing to this column's width.
							if (!hasMerges || !worksheet.IsCellSet(row, i))
							{
								if (format.HorizontalAlignment() != SpreadsheetGear.HAlign.CenterAcrossSelection)
								{
									// MoveTo only sets the row; Locate finds the segment and
									// the kind (as cursor.SetRow(column, row).Locate(ref cursor)
									// in CellRange.CellFormatAccess.cs).
									cursor.MoveTo(cells, row).Locate(ref cursor);
									if (format.WrapText() && cursor.Kind != CellColumn.CellKind.Empty && cells.GetAlignment(ref cursor) == CellAlignmentKind.Text)
									{
										int orientation = format.TextRotation();
										bool vertical = orientation == 90;
										int rowHeight = vertical ? metrics.TwipsToPixelsY(worksheet.columnHeights.Get(row)) : 0;
										NumberFormat numberFormat = format.NumberFormat();
										bool fontChanged = false;
										worksheet.ResolveFormat(row, i, ref numberFormat, ref fontChanged);
										metrics.MeasureCell(cells, ref cursor, format, numberFormat, value, rowHeight, out width, out height, true);
										// Horizontal wrapped text is capped at the current column
										// width minus padding. Without the cap, wrapped text would
										// widen the column instead of wrapping. Vertical text and
										// orientation 255 are not capped.
										if (!vertical && orientation != 255)
										{
											width = System.Math.Min(metrics.ColumnUnitsToPixelsExact((double)worksheet.columnWidths.Get(i)) - padding, width);
										}
									}
									else if (row < blockEnd)
									{
										if (cursor.Kind == CellColumn.CellKind.Empty)
										{
											row = cells.NextSegmentStart(ref cursor);
											if (row <= blockEnd)
											{
												continue;
											}
											// If the next non-empty cell lies past the block end,
											// the scan resumes at the block end. The row there is
											// then measured with the full conditional-display
											// path.
											row = blockEnd;
											continue;
										}
										metrics.MeasureCell(cells, ref cursor, format, format.NumberFormat(), value, 0, out width, out height, true);
									}
									else
									{
										CellDataBar display = CellDataBar.Default;
										CellIconState icon = CellIconState.Default;
										bool visible = true;
										bool fontChanged = false;
										worksheet.ResolveBorders(row, i, ref display, ref icon, ref visible, ref fontChanged);
										width = 0d;
										if (visible)
										{
											NumberFormat numberFormat = format.NumberFormat();
											worksheet.ResolveFormat(row, i, ref numberFormat, ref fontChanged);
											metrics.MeasureCell(cells, ref cursor, format, numberFormat, value, 0, out width, out height, true);
											AutoFilterImpl filter = worksheet.autoFilter;
											if (filter != null && filter.ShowsButtonAt(row, i))
											{
												width += worksheet.GetClippedRowHeight(metrics, row, i, true);
											}
											// CellIconState.HasIcon() = an icon is shown (CellTextLayout.cs ApplyCellStyle).
											if (icon.HasIcon())
											{
												width += worksheet.IconWidth(metrics, format.Font().GetSize());
											}
										}
										// The next block starts after the row just measured with
										// the full path.
										blockEnd = this.FindBlockEnd(row + 1, lastRow, i);
									}
									if (width > maxWidth)
									{
										maxWidth = width;
									}
								}
							}
							row++;
						}
						// Columns with no measurable content keep their width. The new width is
						// capped at 65280.
						if (maxWidth != 0d)
						{
							int columnWidth = metrics.PixelsToColumnUnits(maxWidth + padding);
							worksheet.columnWidths.Set(i, System.Math.Min(columnWidth, 65280));
							worksheet.columnFlags.Update(i, i, keepMask, setMask);
						}
					}
					// Ends the conditional-format evaluation ApplyAreaOperation started (as GetRangeText).
					worksheet.resetFormatting();
				}
				if (this.IsRowRange())
				{
					int row = rect.MinRow;
					// -297 clears bits 8, 32 and 256 (mask 296) on each row run, so row heights
					// return to automatic. Bit 8 being set means the row layout must be recomputed
					// afterwards.
					int clearMask = -297;
					do
					{
						worksheet.rowFlags.GetRun(row, out int runFirst, out int runLast, out int flags);
						if ((flags & 296) != 0)
						{
							if ((flags & 8) != 0)
							{
								flagsCleared = true;
							}
							// The last run can extend past the range, so it is clipped to the
							// range before flags are written.
							if (runLast > rect.MaxRow)
							{
								runLast = rect.MaxRow;
							}
							worksheet.rowFlags.SetRun(row, runLast, flags & clearMask);
						}
						row = runLast + 1;
					}
					while (row <= rect.MaxRow);
					// An entire-column range also resets the default row flags, so rows with no
					// stored run get automatic heights too.
					if (rect.SpansAllRows)
					{
						worksheet.rowFlags.SetDefault(worksheet.rowFlags.DefaultFlags() & clearMask);
					}
					worksheet.columnHeights.SetRange(rect.MinRow, rect.MaxRow, worksheet.columnHeights.GetDefault());
					worksheet.hasCustomLayout = true;
				}
				// Each area of a multi-area range is processed in turn. The first pass uses area.
				if (++num == GetAreaCount())
				{
					break;
				}
				rect = GetAreas()[num];
			}
			compiler.state.PopSlot();
			if (this.IsColumnRange())
			{
				worksheet.RefreshIfPending();
			}
			else if (flagsCleared)
			{
				worksheet.RefreshFiltersIfNeeded();
			}
			this.OnChanged(RangeChangeKind.Layout);
		}

#if V0_NO_V1_CALLER // no V1 caller (no file names RefreshAreas); the sheet has no 4-argument Invalidate in any build
		internal void RefreshAreas()
		{
			int num = 0;
			GridRect rect = area;
			while (true)
			{
				worksheet.Invalidate(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				if (++num == GetAreaCount())
				{
					break;
				}
				rect = this.삾(num);
			}
		}
#endif

		public void Clear()
		{
			this.ClearCore(false);
		}

		internal void ClearCore(bool removeHyperlinks)
		{
			this.CheckAccess();
			this.PrepareChange(true, false, true, true, SheetProtectionFlags.None);
			AreaEnumerator areas = new AreaEnumerator(this);
			while (areas.NextArea(out GridRect rect))
			{
				worksheet.ClearRangeContents(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true);
				// Row and column ranges, or entire rows and columns, also clear the row or column
				// level formats.
				worksheet.ClearCellsInternal(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, this.IsRowRange() || rect.SpansAllColumns, this.IsColumnRange() || rect.SpansAllRows, true, false, true);
				worksheet.UpdateRulesRange(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				worksheet.ClearCommentsRange(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				worksheet.NotifyShapesOfRange(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
			}
			if (removeHyperlinks)
			{
				((SpreadsheetGear.IHyperlinks)this).Delete();
			}
			this.OnChanged(RangeChangeKind.Values);
			this.UpdateAutoFilter();
		}

		private void UpdateAutoFilter()
		{
			Worksheet obj = worksheet;
			obj.autoFilter?.RecalcIfIntersects(this);
		}

		public void ClearComments()
		{
			this.CheckAccess();
			AreaEnumerator areas = new AreaEnumerator(this);
			while (areas.NextArea(out GridRect rect))
			{
				worksheet.NotifyShapesOfRange(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
			}
		}

		public void ClearOutline()
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			int num = 0;
			int lastRow = 1048575;
			int num2 = 0;
			int num3 = 16383;
			// Row ranges clear row outline levels, column ranges clear column levels, and any
			// other range clears both. Outlining permission is checked when both are cleared.
			bool flag = this.IsRowRange() || IsEntireRows;
			if (flag)
			{
				num = area.MinRow;
				lastRow = area.MaxRow;
			}
			bool flag2 = this.IsColumnRange() || IsEntireColumns;
			if (flag2)
			{
				if (flag)
				{
					worksheet.CheckProtection(SheetProtectionFlags.AllowFormatColumns);
				}
				num2 = area.MinColumn;
				num3 = area.MaxColumn;
			}
			else if (!flag)
			{
				worksheet.CheckProtection(SheetProtectionFlags.AllowFormatColumns);
			}
			if (flag || !flag2)
			{
				worksheet.ResetBlockFlags(ref worksheet.rowFlags, num, lastRow, worksheet.dirtyState.SummaryBelow);
				worksheet.dirtyState.MarkRowsChanged(false);
			}
			if (flag2 || !flag)
			{
				worksheet.ResetBlockFlags(ref worksheet.columnFlags, num2, num3, worksheet.dirtyState.ApplyStyles);
				worksheet.dirtyState.MarkColumnsChanged(false);
			}
			worksheet.OnSheetChanged(SheetChangeKind.OutlineOrPageBreaks);
		}

		internal void GetShapeFlags(out bool first, out bool second)
		{
			first = (second = false);
			ShapeFactory.ShapeImpl.ShapeCollection shapes = worksheet.chartDrawing;
			if (shapes != null)
			{
				int i = 0;
				while (i < GetAreaCount())
				{
					GridRect rect = this.GetAreaRect(i);
					shapes.GetComments().Check(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, ref first, ref second);
					int num = i + 1;
					i = num;
				}
			}
		}

		internal void SetShapeFlag(bool value)
		{
			ShapeFactory.ShapeImpl.ShapeCollection shapes = worksheet.chartDrawing;
			if (shapes != null)
			{
				int i = 0;
				while (i < GetAreaCount())
				{
					GridRect rect = this.GetAreaRect(i);
					shapes.GetComments().SetVisible(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, value);
					int num = i + 1;
					i = num;
				}
			}
		}

		public void ClearContents()
		{
			this.CheckAccess();
			this.ClearContentsCore();
			this.OnChanged(RangeChangeKind.Values);
			this.UpdateAutoFilter();
		}

		internal void ClearContentsCore()
		{
			this.PrepareChange(true, false, true, true, SheetProtectionFlags.None);
			AreaEnumerator areas = new AreaEnumerator(this);
			while (areas.NextArea(out GridRect rect))
			{
				worksheet.ClearRangeContents(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true);
			}
		}

		public void ClearFormats()
		{
			this.CheckAccess();
			this.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
			AreaEnumerator areas = new AreaEnumerator(this);
			while (areas.NextArea(out GridRect rect))
			{
				worksheet.UpdateRulesRange(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
				worksheet.ClearCellsInternal(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, this.IsRowRange() || rect.SpansAllColumns, this.IsColumnRange() || rect.SpansAllRows, true, false, true);
			}
			this.OnChanged(RangeChangeKind.셳);
			this.UpdateAutoFilter();
		}

		public void Copy(SpreadsheetGear.IRange destination)
		{
			this.CheckAccess();
			this.EnsureSingleArea();
			CellRange target = 関.뽔(destination, "destination");
			CopyFlags copyFlags = target.PrepareChange(true, false, true, true, SheetProtectionFlags.None);
			// Source values are recalculated first, so the copy does not carry stale results.
			if (worksheet.fullRecalcPending)
			{
				this.Recalculate(true);
			}
			RangeChangeKind changes = RangeChangeKind.뽔;
			// The batch scope is always ended, even when a copy throws.
			worksheet.ckd.BeginCopy();
			try
			{
				int count = target.GetAreaCount();
				for (int i = 0; i < count; i++)
				{
					GridRect rect = target.GetAreaRect(i);
					// A single source cell copied where CopyFlags allow a single-cell fill is done
					// in two passes. The first copies format data to the top-left cell only, and
					// the second fills values across the whole area.
					if ((copyFlags & CopyFlags.Single) != 0 && this.IsSingleCell)
					{
						target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MinRow, rect.MinColumn, false, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, false, true, false, false);
						target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true, false, false, false, false, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, false, false, true, false);
						continue;
					}
					bool skip;
					// FitDestination can resize rect to match the source, or mark the area to
					// be skipped. A resized rect is reported as a changed area after the copy.
					bool resized = this.FitDestination(ref rect, false, out skip);
					if (!skip)
					{
						target.worksheet.CopyRange(worksheet, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref changes, false, true, true, false, false);
						if (resized)
						{
							target.worksheet.OnAreaChanged(ref rect, false);
						}
					}
				}
			}
			finally
			{
				worksheet.ckd.EndCopy();
			}
			target.OnChanged(changes);
		}

		public void Copy(SpreadsheetGear.IRange destination, SpreadsheetGear.PasteType pasteType, SpreadsheetGear.PasteOperation pasteOperation, bool skipBlanks, bool transpose)
		{
			this.CheckAccess();
			this.CopySpecial(destination, pasteType, pasteOperation, skipBlanks, transpose, (CellRange)null);
		}

		private void Recalculate(bool value)
		{
			worksheet.InvalidateColumns(value, area.MinRow, area.MinColumn, area.MaxRow, area.MaxColumn);
		}
	}
}
