/*
 * Implements fill, autofill, series, autofilter, autofit, clear, copy, paste, delete and trim
 * operations on js, the range type nested in sg_썀. Most public operations follow the same
 * sequence: CheckValid and usually CheckAccess, then a protection check through PrepareWrite or
 * cil.CheckWrite, then the work on the worksheet in cil, and finally DataRevisionEnd with the kind
 * of change made. The first area of a range is cin, and further areas come from GetArea or Areas()
 * up to AreaCount. Multi-step writes sit inside cil.undo BeginGroup/EndGroup so one undo step
 * reverts them, and the group is closed in a finally block even when a copy throws. Fill and paste
 * paths funnel into cil.CopyCells, while AutoFill hands non-copy fills to SeriesFiller.
 */
namespace SpreadsheetGear;

using System;

internal partial class sg_썀
{
	internal partial class js
	{
		/// <summary>
		/// Extends this range into destination, which must share a corner with the source and grow
		/// it in exactly one direction. vs ends up holding only the new cells, and the fill is done
		/// as a tiled copy, a format copy or a SeriesFiller run, depending on autoFillType.
		/// </summary>
		public void AutoFill(IRange destination, AutoFillType autoFillType)
		{
			CheckValid();
			CheckAccess();
			ValidateDestination(destination);
			js js = RangeHelper.ToRange(destination, "destination");
			js.CheckAccess();
			// vs starts as the whole destination and is cut down below to the cells outside the
			// source.
			RangeArea vs = js.cin;
			bool fillAdjacent = false;
			SeriesFiller.Direction direction = SeriesFiller.Direction.Down;
			// Matching top-left corners mean growth down or right. Example: source rows 0-2 and
			// destination rows 0-9 in the same columns give vs rows 3-9 and direction Down.
			// Growing down with a different last column leaves fillAdjacent false.
			if (cin.FirstRow() == vs.FirstRow() && cin.FirstColumn() == vs.FirstColumn())
			{
				if (vs.LastRow() > cin.LastRow())
				{
					vs.SetFirstRow(cin.LastRow() + 1);
					if (vs.LastColumn() == cin.LastColumn())
					{
						fillAdjacent = true;
					}
				}
				else if (vs.LastRow() == cin.LastRow() && vs.LastColumn() > cin.LastColumn())
				{
					// Same rows but wider to the right: vs becomes the columns after the source.
					vs.SetFirstColumn(cin.LastColumn() + 1);
					fillAdjacent = true;
					direction = SeriesFiller.Direction.Right;
				}
			}
			else if (cin.LastRow() == vs.LastRow() && cin.LastColumn() == vs.LastColumn())
			{
				// Matching bottom-right corners mean growth up or left, so vs is cut to the rows
				// above or the columns left of the source.
				if (vs.FirstRow() < cin.FirstRow())
				{
					vs.SetLastRow(cin.FirstRow() - 1);
					if (vs.FirstColumn() == cin.FirstColumn())
					{
						fillAdjacent = true;
					}
					direction = SeriesFiller.Direction.Up;
				}
				else if (vs.FirstRow() == cin.FirstRow() && vs.FirstColumn() < cin.FirstColumn())
				{
					vs.SetLastColumn(cin.FirstColumn() - 1);
					fillAdjacent = true;
					direction = SeriesFiller.Direction.Left;
				}
			}
			// Any other shape throws here, including a destination equal to the source or one that
			// grows both down and right.
			if (!fillAdjacent)
			{
				throw new ArgumentException("AutoFill destination must contain source and extend it either down or right.");
			}
			// Trend fills check and validate the source cells; every other type checks write
			// access on the new cells in vs and validates those.
			switch (autoFillType)
			{
			case AutoFillType.LinearTrend:
			case AutoFillType.GrowthTrend:
				PrepareWrite(true, false, false, true, ProtectionReason.None);
				cil.ValidateFillRange(cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn());
				break;
			default:
				cil.CheckWrite(true, false, false, true, ProtectionReason.None, vs.FirstRow(), vs.FirstColumn(), vs.LastRow(), vs.LastColumn());
				cil.ValidateFillRange(vs.FirstRow(), vs.FirstColumn(), vs.LastRow(), vs.LastColumn());
				break;
			}
			DataSeriesType type = DataSeriesType.AutoFill;
			DataSeriesDate date = DataSeriesDate.Day;
			bool afterFill = false;
			bool trend = false;
			switch (autoFillType)
			{
			// FillCopy repeats the source block across vs and sets afterFill so SeriesFiller is
			// skipped.
			case AutoFillType.FillCopy:
			{
				DataRevisions revisions = DataRevisions.None;
				switch (direction)
				{
				// Down and right tiling is a single CopyCells from the source into vs.
				case SeriesFiller.Direction.Down:
				case SeriesFiller.Direction.Right:
					cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), vs.FirstRow(), vs.FirstColumn(), vs.LastRow(), vs.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref revisions, false, true, true, true, false);
					break;
				case SeriesFiller.Direction.Up:
				{
					// Going up, full copies must stay aligned with the source's top edge. So whole
					// blocks fill the bottom of vs, and any partial block goes to its top, taken
					// from the source's last rows. Example: source rows 10-12 and vs rows 3-9 give
					// num = 7 % 3 = 1; rows 4-9 get two full copies and row 3 gets source row 12.
					int num = vs.RowCount() % cin.RowCount();
					// When vs is shorter than the source, num equals its row count, and only the
					// partial copy runs.
					if (vs.RowCount() > num)
					{
						cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), vs.FirstRow() + num, vs.FirstColumn(), vs.LastRow(), vs.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref revisions, false, true, true, true, false);
					}
					if (num != 0)
					{
						cil.CopyCells(cil, cin.FirstRow() + (cin.RowCount() - num), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), vs.FirstRow(), vs.FirstColumn(), vs.FirstRow() + num - 1, vs.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref revisions, false, true, true, true, false);
					}
					break;
				}
				default:
				{
					// Same alignment for leftward fills, using columns: full copies start num
					// columns into vs, and the first num columns get the source's last num
					// columns.
					int num = vs.ColumnCount() % cin.ColumnCount();
					if (vs.ColumnCount() > num)
					{
						cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), vs.FirstRow(), vs.FirstColumn() + num, vs.LastRow(), vs.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref revisions, false, true, true, true, false);
					}
					if (num != 0)
					{
						cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn() + (cin.ColumnCount() - num), cin.LastRow(), cin.LastColumn(), vs.FirstRow(), vs.FirstColumn(), vs.LastRow(), vs.FirstColumn() + num - 1, true, false, false, true, true, false, false, PasteOperation.None, false, ref revisions, false, true, true, true, false);
					}
					break;
				}
				}
				// Copy types finish here; only the series types reach SeriesFiller.
				afterFill = true;
				break;
			}
			case AutoFillType.FillDays:
				type = DataSeriesType.Chronological;
				date = DataSeriesDate.Day;
				break;
			case AutoFillType.FillDefault:
				type = DataSeriesType.AutoFill;
				break;
			case AutoFillType.FillFormats:
				// Formats are copied over the whole destination, source cells included, through
				// the PasteType.Formats path of Copy.
				Copy(destination, PasteType.Formats, PasteOperation.None, skipBlanks: false, transpose: false);
				afterFill = true;
				break;
			case AutoFillType.FillMonths:
				type = DataSeriesType.Chronological;
				date = DataSeriesDate.Month;
				break;
			case AutoFillType.FillSeries:
				type = DataSeriesType.DataSeriesLinear;
				break;
			case AutoFillType.FillValues:
				type = DataSeriesType.DataSeriesLinear;
				break;
			case AutoFillType.FillWeekdays:
				type = DataSeriesType.Chronological;
				date = DataSeriesDate.Weekday;
				break;
			case AutoFillType.FillYears:
				type = DataSeriesType.Chronological;
				date = DataSeriesDate.Year;
				break;
			case AutoFillType.GrowthTrend:
				type = DataSeriesType.Growth;
				trend = true;
				break;
			case AutoFillType.LinearTrend:
				type = DataSeriesType.DataSeriesLinear;
				trend = true;
				break;
			}
			if (!afterFill)
			{
				// vs is trimmed again whenever it still overlaps the source, so the filler writes
				// only cells outside the source.
				SeriesFiller filler = default(SeriesFiller);
				if (cin.Overlaps(vs))
				{
					switch (direction)
					{
					case SeriesFiller.Direction.Down:
						if (vs.LastRow() > cin.LastRow())
						{
							vs.SetFirstRow(cin.LastRow() + 1);
						}
						break;
					case SeriesFiller.Direction.Right:
						if (vs.LastColumn() > cin.LastColumn())
						{
							vs.SetFirstColumn(cin.LastColumn() + 1);
						}
						break;
					case SeriesFiller.Direction.Up:
						if (vs.FirstRow() < cin.FirstRow())
						{
							vs.SetLastRow(cin.FirstRow() - 1);
						}
						break;
					case SeriesFiller.Direction.Left:
						if (vs.FirstColumn() < cin.FirstColumn())
						{
							vs.SetLastColumn(cin.FirstColumn() - 1);
						}
						break;
					}
				}
				// SeriesFiller reads the start values from cin and writes the generated series
				// into vs.
				filler.Fill(cil, cin, vs, direction, type, date, trend);
			}
			// Invalidation and the revision use js.cin, the destination range, across all its
			// columns.
			cil.InvalidateColumns(js.cin.FirstColumn(), js.cin.LastColumn(), false);
			js.DataRevisionEnd(DataRevisions.Values);
		}

		/// <summary>
		/// Throws while cil.FilterMode is set; DataSeries calls it before writing.
		/// </summary>
		private void CheckNoFilterMode()
		{
			if (cil.FilterMode)
			{
				throw new InvalidOperationException("Operation cannot be performed on a worksheet with autofilters enabled.");
			}
		}

		/// <summary>
		/// Only cin is passed to the filler, so the series is built inside this range itself, along
		/// rows or columns as fillDown picks. step, stop, date and trend pass straight to
		/// SeriesFiller.
		/// </summary>
		public void DataSeries(bool fillDown, DataSeriesType type, DataSeriesDate date, double step, double stop, bool trend)
		{
			CheckValid();
			CheckAccess();
			CheckNoFilterMode();
			PrepareWrite(true, false, false, true, ProtectionReason.None);
			cil.ValidateFillRange(cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn());
			SeriesFiller filler = default(SeriesFiller);
			filler.Fill(cil, cin, fillDown ? SeriesFiller.Direction.Down : SeriesFiller.Direction.Right, type, date, step, stop, trend);
			cil.InvalidateColumns(cin.FirstColumn(), cin.LastColumn(), false);
			DataRevisionEnd(DataRevisions.Values);
		}

		/// <summary>
		/// Copies the first row into the rows below it. A one-row range takes the row above as its
		/// source instead: range row 5 alone gives num 4 and copies row 4 into row 5. A lone row 0
		/// leaves num equal to num2, so nothing happens.
		/// </summary>
		public void FillDown()
		{
			CheckValid();
			CheckAccess();
			int num = cin.FirstRow();
			int num2 = cin.LastRow();
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				FillFrom(num, cin.FirstColumn(), num, cin.LastColumn(), num + 1, cin.FirstColumn(), num2, cin.LastColumn(), true);
			}
		}

		/// <summary>
		/// Copies the last column into the columns to its left. A one-column range uses the column
		/// to its right as the source, unless it is column 16383, in which case nothing is filled.
		/// </summary>
		public void FillLeft()
		{
			CheckValid();
			CheckAccess();
			int num = cin.FirstColumn();
			int num2 = cin.LastColumn();
			if (num == num2 && num2 < 16383)
			{
				num2++;
			}
			if (num < num2)
			{
				FillFrom(cin.FirstRow(), num2, cin.LastRow(), num2, cin.FirstRow(), num, cin.LastRow(), num2 - 1, false);
			}
		}

		/// <summary>
		/// Mirror of FillDown along columns: the first column is the source, or the column to the
		/// left for a one-column range that is not column 0.
		/// </summary>
		public void FillRight()
		{
			CheckValid();
			CheckAccess();
			int num = cin.FirstColumn();
			int num2 = cin.LastColumn();
			if (num == num2 && num > 0)
			{
				num--;
			}
			if (num < num2)
			{
				FillFrom(cin.FirstRow(), num, cin.LastRow(), num, cin.FirstRow(), num + 1, cin.LastRow(), num2, false);
			}
		}

		/// <summary>
		/// Mirror of FillLeft along rows: the last row is the source, or the row below for a
		/// one-row range not on row 1048575. The target runs from the first row to the row just
		/// above the source.
		/// </summary>
		public void FillUp()
		{
			CheckValid();
			CheckAccess();
			int num = cin.FirstRow();
			int num2 = cin.LastRow();
			if (num == num2 && num2 < 1048575)
			{
				num2++;
			}
			if (num < num2)
			{
				FillFrom(num2, cin.FirstColumn(), num2, cin.LastColumn(), num, cin.FirstColumn(), num2 - 1, cin.LastColumn(), true);
			}
		}

		/// <summary>
		/// Works as a toggle. If the sheet already has an autofilter, it is cleared after a
		/// protection check, whatever this range is. Otherwise a new one is created on cin and
		/// applied.
		/// </summary>
		public void AutoFilter()
		{
			CheckValid();
			if (cil.autoFilter != null)
			{
				cil.CheckProtection(ProtectionReason.None);
				cil.ClearAutoFilter(true);
				return;
			}
			CheckAccess();
			PrepareWrite(false, false, false, true, ProtectionReason.None);
			cil.CreateAutoFilter(cin);
			// CreateAutoFilter can leave autoFilter null, and that case is reported as an
			// exception.
			if (cil.autoFilter != null)
			{
				cil.autoFilter.Apply();
				return;
			}
			throw new InvalidOperationException("Unable to apply an autofilter to the specified range.");
		}

		/// <summary>
		/// Sets criteria for one field of the sheet's autofilter on cin and then reapplies the
		/// filter.
		/// </summary>
		public void AutoFilter(int field, object criteria1, AutoFilterOperator op, object criteria2, bool visibleDropDown)
		{
			CheckValid();
			CheckAccess();
			// On a protected sheet, filtering must be allowed and an existing autofilter must
			// already contain this range, so this call never creates one on a protected sheet.
			if (cil.IsProtected())
			{
				if (!cil.IsAllowed(ProtectionReason.AutoFilter))
				{
					throw new InvalidOperationException(GetMessages().CellsAreProtected);
				}
				if (!cil.AutoFilterMode || !cil.autoFilter.Contains(cin))
				{
					throw new InvalidOperationException(GetMessages().AutoFiltersAreProtected);
				}
			}
			PrepareWrite(false, false, false, true, ProtectionReason.AutoFilter);
			cil.ApplyAutoFilter(cin, field, criteria1, op, criteria2, visibleDropDown);
			cil.autoFilter.Apply();
		}

		/// <summary>
		/// Gives AutoFit's scan of column its next stop row from cil.cellIndex.NextRow. When the
		/// autofilter header row lies in range, a header at startRow is returned at once. A header
		/// further down caps the search at the row before it, so the header itself becomes a later
		/// stop.
		/// </summary>
		private int NextStopRow(int startRow, int endRow, int column)
		{
			if (cil.autoFilter != null && cil.autoFilter.HeaderRow() >= startRow && cil.autoFilter.HeaderRow() <= endRow)
			{
				if (cil.autoFilter.HeaderRow() == startRow)
				{
					return startRow;
				}
				endRow = cil.autoFilter.HeaderRow() - 1;
			}
			return cil.cellIndex.NextRow(startRow, endRow, column);
		}

		/// <summary>
		/// Sets each column to the widest measured visible cell when the range has entire columns,
		/// and resets row heights when it has entire rows, for every area. A range with both does
		/// both.
		/// </summary>
		public void AutoFit()
		{
			CheckValid();
			EnsureUpdated();
			cil.CheckResize(HasEntireRows(), HasEntireColumns(), false, false);
			CheckResize(HasEntireRows(), HasEntireColumns(), false);
			// Text is measured on a DrawingSurface from a pooled measurer; graphics.Begin here
			// pairs with the End after the area loop.
			TextMeasurer measurer = cil.workbook.textMeasurers.Acquire();
			measurer.graphics.Begin();
			DrawingSurface surface = measurer.graphics.GetSurface();
			TextLayout layout = GetLayout();
			layout.Reset();
			RangeArea area = cin;
			int areaIndex = 0;
			double width;
			double height;
			// padding is added to each measured width and subtracted from the current width when
			// wrapped text is capped.
			double padding = layout.Unit() * 0.027777777777777776;
			bool rowsChanged = false;
			while (true)
			{
				// Asked once per area, so cells are checked with IsMerged only when merges exist.
				// Merged cells and CenterAcrossSelection cells are never measured.
				bool hasMergedCells = cil.HasMergedCells(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				if (HasEntireColumns())
				{
					cil.TrimArea(ref area, AreaTrim.Options.AutoFit);
					// Masks passed to columnFlags.SetBits for every column that receives a new
					// width.
					int clearMask = -105;
					int setBits = 96;
					for (int column = area.FirstColumn(); column <= area.LastColumn(); column++)
					{
						double maxWidth = 0d;
						CellColumn cells = ((戅)cil)[column];
						// Rows past the column's stored cells are not scanned, because
						// cells.Count() bounds lastRow.
						int lastRow = Math.Min(area.LastRow(), cells.Count() - 1);
						CellColumn.Cursor cursor = default(CellColumn.Cursor);
						int row = area.FirstRow();
						// Rows before nextStop take a fast path. A row at nextStop is measured
						// with conditional formatting and, for a filter header, the button width.
						int nextStop = NextStopRow(area.FirstRow(), lastRow, column);
						while (row <= lastRow)
						{
							// NextVisibleRows moves row to the next visible row after this one,
							// and the loop resumes there without row++. If no visible row remains,
							// the column's scan ends.
							if (cil.IsRowHidden(row))
							{
								int runEnd = 0;
								if (cil.NextVisibleRows(row + 1, lastRow, ref row, ref runEnd, true))
								{
									continue;
								}
								break;
							}
							CellFormat format = cil.GetFormat(row, column);
							if (!hasMergedCells || !cil.IsMerged(row, column))
							{
								if (format.HorizontalAlignment() != HAlign.CenterAcrossSelection)
								{
									cursor.MoveTo(cells, row);
									// Wrapped text in a normal, non-empty cell is measured with
									// its conditional font. Only text rotated to 90 degrees passes
									// the current row height to Measure.
									if (format.WrapText() && cursor.kind != CellColumn.EntryKind.Empty && cells.GetKind(ref cursor) == CellKind.Normal)
									{
										int rotation = format.Rotation();
										bool vertical = TextRotation.ToDegrees(rotation) == 90;
										int rowHeight = vertical ? layout.RowHeightToPoints(cil.rowHeights[row]) : 0;
										FontInfo font = format.Font();
										bool fontChanged = false;
										cil.ApplyConditionalFont(row, column, ref font, ref fontChanged);
										layout.Measure(cells, ref cursor, format, font, surface, rowHeight, out width, out height, true);
										// Other wrapped text, except rotation 255, cannot widen
										// the column: its width is capped at the current column
										// width minus padding.
										if (!vertical && rotation != 255)
										{
											width = Math.Min(layout.ColumnWidthToPoints((double)cil.columnWidths[column]) - padding, width);
										}
									}
									else if (row < nextStop)
									{
										// Empty entries are skipped in one step with
										// cells.NextRow, clamped to nextStop so a stop row is
										// never jumped over. continue avoids row++ because row
										// already points at the next row to examine.
										if (cursor.kind == CellColumn.EntryKind.Empty)
										{
											row = cells.NextRow(ref cursor);
											if (row > nextStop)
											{
												row = nextStop;
											}
											continue;
										}
										// Fast path: base font only, with no conditional format,
										// filter button or border added.
										layout.Measure(cells, ref cursor, format, format.Font(), surface, 0, out width, out height, true);
									}
									else
									{
										// At a stop row, conditional formatting can hide the cell
										// (width stays 0) or change its font and border.
										// Autofilter header cells add the filter button width, and
										// a conditional border adds the right border weight.
										CellFill fill = CellFill.None;
										CellBorder border = CellBorder.None;
										bool visible = true;
										bool changed = false;
										cil.GetConditionalFormat(row, column, ref fill, ref border, ref visible, ref changed);
										width = 0d;
										if (visible)
										{
											FontInfo font = format.Font();
											cil.ApplyConditionalFont(row, column, ref font, ref changed);
											layout.Measure(cells, ref cursor, format, font, surface, 0, out width, out height, true);
											AutoFilterState filter = cil.autoFilter;
											if (filter != null && filter.IsHeaderCell(row, column))
											{
												width += cil.FilterButtonWidth(layout, row, column, true);
											}
											if (border.IsSet())
											{
												width += cil.BorderWidth(layout, format.Borders().RightWeight());
											}
										}
										// Finds the next stop after this row, still bounded by
										// lastRow and the header row.
										nextStop = NextStopRow(row + 1, lastRow, column);
									}
									if (width > maxWidth)
									{
										maxWidth = width;
									}
								}
							}
							row++;
						}
						// A column whose widest measurement is zero keeps its width. Otherwise the
						// width converts back to column units with padding and is capped at 65280.
						if (maxWidth != 0d)
						{
							int columnWidth = layout.PointsToColumnWidth(maxWidth + padding);
							cil.columnWidths[column] = Math.Min(columnWidth, 65280);
							cil.columnFlags.SetBits(column, column, clearMask, setBits);
						}
					}
					// Raised once per area, after all of its columns are set.
					cil.OnColumnWidthsChanged();
				}
				if (HasEntireRows())
				{
					// Walks rowFlags one segment at a time. Segments with any bit of 296 set have
					// those bits cleared (-297 is ~296), and a set 8 bit marks rowsChanged.
					int row = area.FirstRow();
					int keepMask = -297;
					do
					{
						cil.rowFlags.GetSegment(row, out _, out int segmentEnd, out int flags);
						if ((flags & 296) != 0)
						{
							if ((flags & 8) != 0)
							{
								rowsChanged = true;
							}
							// segmentEnd is clamped so flags beyond the area stay untouched, and
							// the next segment starts just after it.
							if (segmentEnd > area.LastRow())
							{
								segmentEnd = area.LastRow();
							}
							cil.rowFlags.SetSegment(row, segmentEnd, flags & keepMask);
						}
						row = segmentEnd + 1;
					}
					while (row <= area.LastRow());
					// When the area spans entire columns as well, the default row flags are
					// cleared with the same mask.
					if (area.IsEntireColumns())
					{
						cil.rowFlags.SetDefault(cil.rowFlags.GetDefault() & keepMask);
					}
					// Row heights are reset here, not measured, and rowsAutoFitted records that.
					cil.rowHeights.Reset(area.FirstRow(), area.LastRow());
					cil.rowsAutoFitted = true;
				}
				// The first area is cin; later ones come from Areas() until AreaCount is reached.
				if (++areaIndex == AreaCount())
				{
					break;
				}
				area = Areas()[areaIndex];
			}
			measurer.graphics.End();
			// A column width change refreshes the whole layout. Otherwise only row heights are
			// refreshed, and only when a cleared segment had bit 8.
			if (HasEntireColumns())
			{
				cil.RefreshLayout();
			}
			else if (rowsChanged)
			{
				cil.RefreshRowHeights();
			}
			DataRevisionEnd(DataRevisions.Layout);
		}

		/// <summary>
		/// Invalidates every area of the range, starting with cin and continuing with GetArea from
		/// index 1.
		/// </summary>
		internal void InvalidateAreas()
		{
			int index = 0;
			RangeArea area = cin;
			while (true)
			{
				cil.InvalidateArea(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				if (++index == AreaCount())
				{
					break;
				}
				area = GetArea(index);
			}
		}

		public void Clear()
		{
			Clear(false);
		}

		/// <summary>
		/// Removes contents, formats, merges, validation and comments from each area. Formats are
		/// cleared as entire rows or columns when either the whole range or that area spans them.
		/// With compact set, Compact runs after all areas are cleared and before the revision.
		/// </summary>
		internal void Clear(bool compact)
		{
			CheckValid();
			PrepareWrite(true, false, true, true, ProtectionReason.None);
			AreaIterator iterator = new AreaIterator(this);
			RangeArea area;
			while (iterator.Next(out area))
			{
				cil.ClearContents(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true);
				cil.ClearFormats(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), HasEntireRows() || area.IsEntireRows(), HasEntireColumns() || area.IsEntireColumns(), true, false, true);
				cil.UnmergeCells(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				cil.ClearValidation(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				cil.ClearComments(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
			}
			if (compact)
			{
				Compact();
			}
			DataRevisionEnd(DataRevisions.Values);
			NotifyAutoFilter();
		}

		/// <summary>
		/// Tells the sheet's autofilter, when one exists, that this range changed; the clear
		/// operations call it after their revision.
		/// </summary>
		private void NotifyAutoFilter()
		{
			sg_썀 sheet = cil;
			if (sheet.autoFilter != null)
			{
				sheet.autoFilter.OnRangeChanged(this);
			}
		}

		/// <summary>
		/// Removes comments from every area. Unlike the other clears, it makes no PrepareWrite
		/// check and publishes no revision.
		/// </summary>
		public void ClearComments()
		{
			CheckValid();
			AreaIterator iterator = new AreaIterator(this);
			RangeArea area;
			while (iterator.Next(out area))
			{
				cil.ClearComments(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
			}
		}

		/// <summary>
		/// Removes outline levels. Entire rows narrow the row span and entire columns narrow the
		/// column span, while a plain cell range clears both dimensions across the whole sheet.
		/// Example: B2:C3 clears row levels 0-1048575 and column levels 0-16383; entire rows 5-9
		/// clear only those rows and leave columns alone.
		/// </summary>
		public void ClearOutline()
		{
			CheckValid();
			CheckAccess();
			int firstRow = 0;
			int lastRow = 1048575;
			int firstColumn = 0;
			int lastColumn = 16383;
			bool rows = HasEntireRows() | IsEntireRows;
			if (rows)
			{
				firstRow = cin.FirstRow();
				lastRow = cin.LastRow();
			}
			bool columns = HasEntireColumns() | IsEntireColumns;
			// FormatColumns protection is checked when the range has both entire rows and entire
			// columns, or neither. A range with only one of the two skips the check.
			if (columns)
			{
				if (rows)
				{
					cil.CheckProtection(ProtectionReason.FormatColumns);
				}
				firstColumn = cin.FirstColumn();
				lastColumn = cin.LastColumn();
			}
			else if (!rows)
			{
				cil.CheckProtection(ProtectionReason.FormatColumns);
			}
			// Row levels are cleared unless only entire columns were given; column levels are
			// cleared unless only entire rows were given.
			if (rows || !columns)
			{
				cil.ClearOutlineLevels(ref cil.rowFlags, firstRow, lastRow, cil.outline.rowLevels);
				cil.outline.SetRowsGrouped(false);
			}
			if (columns || !rows)
			{
				cil.ClearOutlineLevels(ref cil.columnFlags, firstColumn, lastColumn, cil.outline.columnLevels);
				cil.outline.SetColumnsGrouped(false);
			}
			cil.EndOutlineChange(OutlineChange.All);
		}

		/// <summary>
		/// Accumulates first and second from cil.editRanges over every area. Both start false and
		/// are passed by ref to GetState, so the result reflects all areas. With no editRanges both
		/// stay false.
		/// </summary>
		internal void GetEditRangeState(out bool first, out bool second)
		{
			first = second = false;
			EditRanges editRanges = cil.editRanges;
			if (editRanges != null)
			{
				int index = 0;
				do
				{
					RangeArea area = GetArea(index);
					editRanges.GetState(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), ref first, ref second);
				}
				while (++index < AreaCount());
			}
		}

		/// <summary>
		/// Applies value to every area through editRanges, and does nothing when the sheet has
		/// none.
		/// </summary>
		internal void SetEditRangeState(bool value)
		{
			EditRanges editRanges = cil.editRanges;
			if (editRanges != null)
			{
				int index = 0;
				do
				{
					RangeArea area = GetArea(index);
					editRanges.SetState(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), value);
				}
				while (++index < AreaCount());
			}
		}

		/// <summary>
		/// ClearContentsCore does the write check and the clearing; the Values revision and the
		/// autofilter notice follow.
		/// </summary>
		public void ClearContents()
		{
			CheckValid();
			ClearContentsCore();
			DataRevisionEnd(DataRevisions.Values);
			NotifyAutoFilter();
		}

		/// <summary>
		/// Clears contents in every area after the write check but publishes no revision, leaving
		/// DataRevisionEnd to the caller.
		/// </summary>
		internal void ClearContentsCore()
		{
			PrepareWrite(true, false, true, true, ProtectionReason.None);
			AreaIterator iterator = new AreaIterator(this);
			RangeArea area;
			while (iterator.Next(out area))
			{
				cil.ClearContents(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true);
			}
		}

		/// <summary>
		/// Needs FormatCells permission. In each area, merges are removed before formats are
		/// cleared, and the Formats revision follows.
		/// </summary>
		public void ClearFormats()
		{
			CheckValid();
			PrepareWrite(false, false, false, true, ProtectionReason.FormatCells);
			AreaIterator iterator = new AreaIterator(this);
			RangeArea area;
			while (iterator.Next(out area))
			{
				cil.UnmergeCells(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				cil.ClearFormats(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), HasEntireRows() || area.IsEntireRows(), HasEntireColumns() || area.IsEntireColumns(), true, false, true);
			}
			DataRevisionEnd(DataRevisions.Formats);
			NotifyAutoFilter();
		}

		/// <summary>
		/// Copies this range to every area of destination. The write check runs on the destination,
		/// and its flags select the merged-target path. The source is recalculated first when its
		/// sheet needs calculation.
		/// </summary>
		public void Copy(IRange destination)
		{
			CheckValid();
			CheckAccess();
			js js = RangeHelper.ToRange(destination, "destination");
			WriteFlags writeFlags = js.PrepareWrite(true, false, true, true, ProtectionReason.None);
			if (cil.needsCalculation)
			{
				Recalculate(true);
			}
			DataRevisions dataRevisions = DataRevisions.Default;
			// One undo group covers all areas and is closed in finally, even if a copy throws.
			cil.undo.BeginGroup();
			try
			{
				int num = js.AreaCount();
				for (int i = 0; i < num; i++)
				{
					RangeArea area = js.GetArea(i);
					// When the destination is a merged target and this range is a merged cell, the
					// first CopyCells writes to the area's top-left cell only. A second CopyCells
					// then covers the whole area with a different set of flags.
					if ((writeFlags & WriteFlags.MergedTarget) != 0 && IsMergedCell())
					{
						js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.FirstRow(), area.FirstColumn(), false, false, false, true, true, false, false, PasteOperation.None, false, ref dataRevisions, false, false, true, false, false);
						js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true, false, false, false, false, false, false, PasteOperation.None, false, ref dataRevisions, false, false, false, true, false);
					}
					else
					{
						// AdjustTarget can change area or ask for it to be skipped; when it
						// returns true, FinishTarget runs after the copy.
						bool restoreTarget = AdjustTarget(ref area, false, out var skipArea);
						if (!skipArea)
						{
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref dataRevisions, false, true, true, false, false);
							if (restoreTarget)
							{
								js.cil.FinishTarget(ref area, false);
							}
						}
					}
				}
			}
			finally
			{
				cil.undo.EndGroup();
			}
			// Every CopyCells call adds to dataRevisions through ref, and the total is published
			// on the destination.
			js.DataRevisionEnd(dataRevisions);
		}

		/// <summary>
		/// Passing null as cutSource means no CompleteMove follows the paste.
		/// </summary>
		public void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
		{
			CheckValid();
			PasteCore(destination, pasteType, pasteOperation, skipBlanks, transpose, null);
		}

		/// <summary>
		/// Calculates only the cells of cin.
		/// </summary>
		private void Recalculate(bool silent)
		{
			cil.CalculateRange(silent, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn());
		}

		/// <summary>
		/// Copies the parts of this range chosen by pasteType into each destination area. A
		/// non-null cutSource marks the paste as part of a cut, which CompleteMove finishes when
		/// both ranges share a workbook.
		/// </summary>
		internal void PasteCore(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose, js cutSource)
		{
			CheckAccess();
			js js = RangeHelper.ToRange(destination, "destination");
			PrepareWrite(false, false, true, false, ProtectionReason.None);
			bool fromCut = cutSource != null;
			ProtectionReason reason = ProtectionReason.None;
			// Formula types recalculate silently, and only when the sheet needs it and calculation
			// is automatic. Value types recalculate non-silently whenever calculation is not the
			// enum's default value. Width and format pastes only choose the protection reason for
			// the destination check.
			switch (pasteType)
			{
			case PasteType.All:
			case PasteType.AllExceptBorders:
			case PasteType.Formulas:
			case PasteType.FormulasAndNumberFormats:
				if (cil.needsCalculation && Workbook().GetCalculation() == Calculation.Automatic)
				{
					Recalculate(true);
				}
				break;
			case PasteType.Values:
			case PasteType.ValuesAndNumberFormats:
				if (Workbook().GetCalculation() != default(Calculation))
				{
					Recalculate(false);
				}
				break;
			case PasteType.ColumnWidths:
				reason = ProtectionReason.FormatColumns;
				break;
			case PasteType.Formats:
				reason = ProtectionReason.FormatCells;
				break;
			}
			DataRevisions dataRevisions = DataRevisions.Default;
			cil.undo.BeginGroup();
			try
			{
				// Two passes over the destination areas. The first only runs CheckWrite on each
				// adjusted area, so a protection failure throws before any cell changes. The
				// second pass does the copies.
				bool checkOnly = true;
				while (true)
				{
					int num = js.AreaCount();
					for (int i = 0; i < num; i++)
					{
						RangeArea area = js.GetArea(i);
						bool restoreTarget = AdjustTarget(ref area, transpose, out var skipArea);
						if (skipArea)
						{
							continue;
						}
						if (checkOnly)
						{
							// A non-default pasteOperation sets the second CheckWrite flag.
							js.Worksheet().CheckWrite(true, pasteOperation != default(PasteOperation), true, true, reason, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
							continue;
						}
						switch (pasteType)
						{
						case PasteType.All:
						case PasteType.AllExceptBorders:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true, false, pasteType == PasteType.AllExceptBorders, true, true, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, true, true, false, false);
							break;
						case PasteType.ColumnWidths:
							js.cil.CopyColumnWidths(cil, cin.FirstColumn(), cin.LastColumn(), area.FirstColumn(), area.LastColumn());
							// Column width pastes replace the revision kind with ColumnWidths.
							dataRevisions = DataRevisions.ColumnWidths;
							break;
						case PasteType.Comments:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, false, true, false, false);
							break;
						case PasteType.Formats:
							// Format pastes ignore pasteOperation and always pass
							// PasteOperation.None.
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), true, false, false, false, false, skipBlanks, transpose, PasteOperation.None, false, ref dataRevisions, fromCut, false, false, false, false);
							break;
						case PasteType.Formulas:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, false, false, true, true, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, false, false, false, false);
							break;
						case PasteType.FormulasAndNumberFormats:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, true, false, true, true, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, false, false, false, false);
							break;
						case PasteType.Validation:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, false, false, false, false, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, true, false, false, false);
							break;
						case PasteType.Values:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, false, false, false, true, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, false, false, false, false);
							break;
						case PasteType.ValuesAndNumberFormats:
							js.cil.CopyCells(cil, cin.FirstRow(), cin.FirstColumn(), cin.LastRow(), cin.LastColumn(), area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), false, true, false, false, true, skipBlanks, transpose, pasteOperation, false, ref dataRevisions, fromCut, false, false, false, false);
							break;
						}
						if (restoreTarget)
						{
							js.cil.FinishTarget(ref area, false);
						}
					}
					if (!checkOnly)
					{
						break;
					}
					checkOnly = false;
				}
			}
			finally
			{
				cil.undo.EndGroup();
			}
			// CompleteMove runs only when the cut source and the destination share a workbook,
			// compared by reference.
			if (cutSource != null && (object)js.Workbook() == (object)cutSource.Workbook())
			{
				js.CompleteMove(cutSource);
			}
			js.DataRevisionEnd(dataRevisions);
		}

		/// <summary>
		/// Copies the from block into the to block on this sheet for the Fill* methods, after
		/// write-checking both blocks with different flags. With filtering on, only visible
		/// destination rows are written.
		/// </summary>
		internal void FillFrom(int fromFirstRow, int fromFirstColumn, int fromLastRow, int fromLastColumn, int toFirstRow, int toFirstColumn, int toLastRow, int toLastColumn, bool vertical)
		{
			CheckAccess();
			cil.CheckWrite(true, false, true, false, ProtectionReason.None, fromFirstRow, fromFirstColumn, fromLastRow, fromLastColumn);
			cil.CheckWrite(true, false, true, true, ProtectionReason.None, toFirstRow, toFirstColumn, toLastRow, toLastColumn);
			DataRevisions dataRevisions = DataRevisions.Default;
			cil.undo.BeginGroup();
			try
			{
				if (!cil.FilterMode)
				{
					cil.CopyCells(cil, fromFirstRow, fromFirstColumn, fromLastRow, fromLastColumn, toFirstRow, toFirstColumn, toLastRow, toLastColumn, true, false, false, true, true, false, false, PasteOperation.None, false, ref dataRevisions, false, true, false, false, false);
				}
				else
				{
					// FilterMode is switched off for the copies and restored in finally. runEnd
					// begins one row above the target, so the first search for visible rows starts
					// at toFirstRow. Example: target rows 3-9 with rows 5-6 hidden give runs 3-4
					// and 7-9.
					cil.FilterMode = false;
					try
					{
						int runStart = 0;
						int runEnd = toFirstRow - 1;
						while (runEnd < toLastRow)
						{
							if (!cil.NextVisibleRows(runEnd + 1, toLastRow, ref runStart, ref runEnd, false))
							{
								break;
							}
							// Horizontal fills copy each run from the same rows of the source
							// column, while vertical fills copy the one source row into every run.
							if (!vertical)
							{
								fromFirstRow = runStart;
								fromLastRow = runEnd;
							}
							cil.CopyCells(cil, fromFirstRow, fromFirstColumn, fromLastRow, fromLastColumn, runStart, toFirstColumn, runEnd, toLastColumn, true, false, false, true, true, false, false, PasteOperation.None, false, ref dataRevisions, false, true, false, false, false);
						}
					}
					finally
					{
						cil.FilterMode = true;
					}
				}
			}
			finally
			{
				cil.undo.EndGroup();
			}
			DataRevisionEnd(dataRevisions);
		}

		public void CopyDown()
		{
			FillDown();
		}

		public void CopyRight()
		{
			FillRight();
		}

		/// <summary>
		/// Deletes entire rows (shifting up) or entire columns (shifting left). A range that is
		/// both, the whole sheet, needs both delete permissions. Any other range throws.
		/// </summary>
		public void Delete()
		{
			if (cin.IsEntireRows())
			{
				DeleteUnsafe(DeleteShiftDirection.Up, cin.IsEntireColumns() ? ProtectionReason.DeleteRows | ProtectionReason.DeleteColumns : ProtectionReason.DeleteRows);
				return;
			}
			if (cin.IsEntireColumns())
			{
				DeleteUnsafe(DeleteShiftDirection.Left, ProtectionReason.DeleteColumns);
				return;
			}
			throw new InvalidOperationException("IRange.Delete must be performed on entire rows, entire columns or an entire worksheet.");
		}

		/// <summary>
		/// A delete reason applies only when the range spans entire columns for a left shift, or
		/// entire rows for any other direction. Partial ranges are checked with
		/// ProtectionReason.None.
		/// </summary>
		public void Delete(DeleteShiftDirection shiftDirection)
		{
			ProtectionReason reason = ProtectionReason.None;
			switch (shiftDirection)
			{
			case DeleteShiftDirection.Left:
				if (cin.IsEntireColumns())
				{
					reason = ProtectionReason.DeleteColumns;
				}
				break;
			default:
				if (cin.IsEntireRows())
				{
					reason = ProtectionReason.DeleteRows;
				}
				break;
			}
			DeleteUnsafe(shiftDirection, reason);
		}

		/// <summary>
		/// Shared path for both Delete overloads: validity, access and protection checks, then the
		/// structural delete, then the Structure revision.
		/// </summary>
		private void DeleteUnsafe(DeleteShiftDirection shiftDirection, ProtectionReason reason)
		{
			CheckValid();
			CheckAccess();
			cil.CheckProtection(reason);
			DeleteUnsafe(shiftDirection);
			DataRevisionEnd(DataRevisions.Structure);
		}

		/// <summary>
		/// Clips each area spanning entire rows or columns to the used range, which is fetched once
		/// on first need. Entire columns take the used rows, and entire rows take the used columns.
		/// Valid results are written back to cin for area 0 and to Areas() when present. An area
		/// that becomes invalid is left unchanged and makes the result false. Example: A:B with
		/// used range C3:F10 becomes A3:B10.
		/// </summary>
		internal bool TrimToUsedRange()
		{
			bool result = true;
			js usedRange = null;
			for (int i = 0; i < AreaCount(); i++)
			{
				RangeArea area = GetArea(i);
				if (area.IsEntireColumns() | area.IsEntireRows())
				{
					if (usedRange == null)
					{
						usedRange = RangeHelper.ToRange(cil.GetUsedRange());
					}
					if (area.IsEntireColumns())
					{
						area.SetRows(usedRange.cin.FirstRow(), usedRange.cin.LastRow());
					}
					if (area.IsEntireRows())
					{
						area.SetColumns(usedRange.cin.FirstColumn(), usedRange.cin.LastColumn());
					}
					if (area.IsValid())
					{
						if (i == 0)
						{
							cin = area;
						}
						if (Areas() != null)
						{
							Areas()[i] = area;
						}
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}
	}
}
