/*
 * Reads pane and selection attributes for sheet handles, and fills a worksheet range from seed
 * cells, extending each row or column as a series. AutoFillSeries.Initialize stores the seed
 * range, target and series options, then calls Fill either once or once per row or column, after
 * finding where the seed ends. Fill splits each line's seed into FillRun segments through
 * FillRun.Add. It then cycles through those runs, and each FillTo writes at most one seed-length
 * block until the target is covered or a run returns false. FillRun keeps the mode, steps, list
 * position and case pattern of one segment, and uses the workbook's CurrentCellBuffer as scratch
 * text.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ISheetItem, SpreadsheetGear.ITab, IOrderedItem<Worksheet>
{
	internal partial class SheetHandle : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes
	{
		/// <summary>
		/// Scratch state for one pane or selection element. ReadAttribute is called once per
		/// attribute while the reader sits on it, so reader and worksheet must be set first,
		/// because activeCell and sqref are resolved against that worksheet.
		/// </summary>
		private sealed class PaneReadState
		{
			public XmlPartReader reader;

			public SectionId pane;

			public CellRange activeCell;

			public Worksheet worksheet;

			/// <summary>
			/// Set by either activeCellIndex or activeCellId; if both appear, the later one wins.
			/// </summary>
			public int activeIndex;

			public CellRange sqrefSelection;

			internal void ReadAttribute()
			{
				switch (reader.GetAttributeName())
				{
				case "pane":
					pane = ParsePane(reader.GetValue(), reader);
					return;
				case "activeCell":
					// The address is looked up through the worksheet's Cells indexer and the
					// result is cast back to the internal CellRange type.
					activeCell = (CellRange)((SpreadsheetGear.IWorksheet)worksheet).Cells[reader.GetValue()];
					return;
				case "activeCellIndex":
				case "activeCellId":
					activeIndex = reader.GetIntValue();
					return;
				case "sqref":
					sqrefSelection = CellRange.Parse(worksheet, reader.GetContext(), reader.GetValue());
					return;
				default:
					reader.SkipAttribute();
					return;
				}
			}
		}

		/// <summary>
		/// Bit flags for a sheet view; DefaultFlags and StandardFlags are preset combinations of
		/// the single-bit members.
		/// </summary>
		[Flags]
		internal enum SheetViewFlags : ushort
		{
			Flag1 = 1,
			Flag2 = 2,
			Flag4 = 4,
			Flag8 = 8,
			Flag16 = 0x10,
			Flag32 = 0x20,
			Flag64 = 0x40,
			Flag128 = 0x80,
			Flag256 = 0x100,
			Flag512 = 0x200,
			Flag1024 = 0x400,
			Flag2048 = 0x800,
			DefaultFlags = 0x1DF,
			StandardFlags = 0xB6
		}

		/// <summary>
		/// BottomRight has value 0, so a default SectionId, such as a pane field that was never
		/// assigned, means bottom-right.
		/// </summary>
		internal enum SectionId
		{
			BottomRight,
			TopRight,
			BottomLeft,
			TopLeft
		}
	}

	private partial struct AutoFillSeries
	{
		private Worksheet owner;

		/// <summary>
		/// Seed cells; the per-line Initialize narrows this to a single row or column before each
		/// Fill.
		/// </summary>
		private global::CellRange range;

		/// <summary>
		/// Cells to write; it starts equal to the source range and has its near edge moved just
		/// past the seed.
		/// </summary>
		private global::CellRange destination;

		private AutoFillDirection direction;

		private SpreadsheetGear.DataSeriesType seriesType;

		private SpreadsheetGear.DataSeriesDate dateUnit;

		/// <summary>
		/// Defaults to +1 forward or -1 backward, and takes the caller's step only for a non-trend
		/// data series.
		/// </summary>
		private double step;

		/// <summary>
		/// Stays NaN unless a non-trend data series supplies a stop. With NaN, the stop comparison
		/// in FillTo is always false, so the fill runs to the end of the target.
		/// </summary>
		private double stop;

		private bool trend;

		/// <summary>
		/// Recreated by each Fill call and cleared for each line; holds the seed's segments in
		/// reading order.
		/// </summary>
		private List<FillRun> runs;

		/// <summary>
		/// Any direction ordered at or before Right counts as forward; Fill treats Down and Right
		/// as forward.
		/// </summary>
		private static bool IsForward(AutoFillDirection fillDirection)
		{
			return fillDirection <= AutoFillDirection.Right;
		}

		/// <summary>
		/// Overload with an explicit target, filled in one Fill call with step ±1 and no stop; the
		/// default series type forces trend off.
		/// </summary>
		internal void Initialize(Worksheet sheet, global::CellRange sourceRange, global::CellRange targetRange, AutoFillDirection fillDirection, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, bool trendFlag)
		{
			owner = sheet;
			range = sourceRange;
			destination = targetRange;
			direction = fillDirection;
			seriesType = type;
			dateUnit = date;
			step = IsForward(fillDirection) ? 1d : -1d;
			stop = double.NaN;
			trend = type == default(SpreadsheetGear.DataSeriesType) ? false : trendFlag;
			Fill();
		}

		/// <summary>
		/// Fills inside the source range itself. For each column (Down, Up) or row (Right, Left),
		/// it splits the range into seed cells and cells to fill, narrows range and destination to
		/// that line, and calls Fill. Lines with no seed or nothing to fill are skipped.
		/// </summary>
		internal void Initialize(Worksheet sheet, global::CellRange sourceRange, AutoFillDirection fillDirection, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, double stepValue, double stopValue, bool trendFlag)
		{
			owner = sheet;
			range = sourceRange;
			destination = sourceRange;
			direction = fillDirection;
			seriesType = type;
			dateUnit = date;
			trend = false;
			step = IsForward(fillDirection) ? 1d : -1d;
			stop = double.NaN;
			// Only Linear or Growth can take trend; when trend is off, the caller's step and stop
			// replace the defaults.
			if (type != SpreadsheetGear.DataSeriesType.AutoFill)
			{
				if (type == SpreadsheetGear.DataSeriesType.DataSeriesLinear || type == SpreadsheetGear.DataSeriesType.Growth)
				{
					trend = trendFlag;
				}
				if (!trend)
				{
					step = stepValue;
					stop = stopValue;
				}
			}
			switch (fillDirection)
			{
			case AutoFillDirection.Down:
				for (int column = sourceRange.FirstColumn(); column <= sourceRange.LastColumn(); column++)
				{
					ColumnData data = sheet.GetColumnData(column);
					int lastRow = sourceRange.FirstRow();
					// trendFlag is the raw argument, so it selects this branch even for series
					// types whose trend field stayed false.
					if (type == SpreadsheetGear.DataSeriesType.AutoFill | trendFlag)
					{
						// Example: source rows 2 to 10 with RowCount 5 give lastRow 4, seed rows 2
						// to 4 and targets 5 to 10. RowCount 1 gives 0, which is below row 2, so
						// the column is skipped. RowCount 20 gives 10, which leaves nothing to
						// fill unless trending.
						lastRow = Math.Min(sourceRange.LastRow(), data.RowCount() - 1);
						if (lastRow < sourceRange.FirstRow())
						{
							continue;
						}
						if (lastRow >= sourceRange.LastRow() && !trendFlag)
						{
							continue;
						}
					}
					else if (sourceRange.FirstRow() >= data.RowCount() || !data.HasValue(sourceRange.FirstRow()))
					{
						// A plain data series seeds from the first row alone and needs a stored
						// value there.
						continue;
					}
					// destination keeps the source's last row as its end; only its start moves.
					range.SetLastRow(lastRow);
					destination.SetFirstRow(lastRow + 1);
					range.SetFirstColumn(column);
					range.SetLastColumn(column);
					destination.SetFirstColumn(column);
					destination.SetLastColumn(column);
					Fill();
				}
				return;
			case AutoFillDirection.Right:
				for (int row = sourceRange.FirstRow(); row <= sourceRange.LastRow(); row++)
				{
					int lastColumn = sourceRange.FirstColumn();
					if (type == SpreadsheetGear.DataSeriesType.AutoFill | trendFlag)
					{
						lastColumn = Math.Min(sourceRange.LastColumn(), sheet.Columns.Length - 1);
						// Walks left from the range end to the last occupied cell in the row, and
						// that cell ends the seed.
						while (lastColumn > sourceRange.FirstColumn() && !sheet.HasCell(row, lastColumn))
						{
							lastColumn--;
						}
						// Skipped when the range starts beyond the sheet's column array, or when
						// the seed already reaches the last column and there is no trend.
						if (lastColumn < sourceRange.FirstColumn() || (lastColumn >= sourceRange.LastColumn() && !trendFlag))
						{
							continue;
						}
					}
					else
					{
						lastColumn = sourceRange.FirstColumn();
					}
					range.SetLastColumn(lastColumn);
					destination.SetFirstColumn(lastColumn + 1);
					range.SetFirstRow(row);
					range.SetLastRow(row);
					destination.SetFirstRow(row);
					destination.SetLastRow(row);
					Fill();
				}
				return;
			case AutoFillDirection.Up:
				for (int column = sourceRange.FirstColumn(); column <= sourceRange.LastColumn(); column++)
				{
					ColumnData data = sheet.GetColumnData(column);
					int firstRow = sourceRange.LastRow();
					if (type == SpreadsheetGear.DataSeriesType.AutoFill | trendFlag)
					{
						// Mirror of Down: the seed runs from the first row holding a value to the
						// range's last row, and the rows above it are filled.
						int top = sourceRange.FirstRow();
						if (top >= data.RowCount())
						{
							continue;
						}
						firstRow = top;
						while (firstRow < sourceRange.LastRow() && !data.HasValue(firstRow))
						{
							firstRow++;
						}
						// A value in the top row leaves no empty rows above, so the column is
						// skipped unless trending.
						if (firstRow <= sourceRange.FirstRow() && !trendFlag)
						{
							continue;
						}
					}
					else if (sourceRange.FirstRow() >= data.RowCount() || !data.HasValue(sourceRange.LastRow()))
					{
						continue;
					}
					range.SetFirstRow(firstRow);
					destination.SetLastRow(firstRow - 1);
					range.SetFirstColumn(column);
					range.SetLastColumn(column);
					destination.SetFirstColumn(column);
					destination.SetLastColumn(column);
					Fill();
				}
				return;
			case AutoFillDirection.Left:
				for (int row = sourceRange.FirstRow(); row <= sourceRange.LastRow(); row++)
				{
					int firstColumn = sourceRange.LastColumn();
					if (type == SpreadsheetGear.DataSeriesType.AutoFill | trendFlag)
					{
						firstColumn = sourceRange.FirstColumn();
						if (firstColumn >= sheet.Columns.Length)
						{
							continue;
						}
						while (firstColumn < sourceRange.LastColumn() && !sheet.HasCell(row, firstColumn))
						{
							firstColumn++;
						}
						// Skipped, even with trend, when no occupied cell is found before the last
						// column.
						if (firstColumn >= sourceRange.LastColumn())
						{
							continue;
						}
					}
					else
					{
						firstColumn = sourceRange.LastColumn();
					}
					range.SetFirstColumn(firstColumn);
					destination.SetLastColumn(firstColumn - 1);
					range.SetFirstRow(row);
					range.SetLastRow(row);
					destination.SetFirstRow(row);
					destination.SetLastRow(row);
					Fill();
				}
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// For each line of range, reads the seed in fill order into FillRun segments, then cycles
		/// through the runs until the destination is covered or a FillTo returns false. cursor and
		/// runInfo are reused across every ReadCell call.
		/// </summary>
		internal void Fill()
		{
			ColumnData.RunInfo runInfo = default(ColumnData.RunInfo);
			ColumnData.CellCursor cursor = default(ColumnData.CellCursor);
			runs = new List<FillRun>();
			switch (direction)
			{
			case AutoFillDirection.Down:
				for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
				{
					runs.Clear();
					FillRun current = new FillRun();
					runs.Add(current);
					// Because AutoFillSeries is a struct, the run receives a copy of the series'
					// current fields.
					current.Initialize(this, column, true, true);
					ColumnData data = owner.GetColumnData(column);
					for (int row = range.FirstRow(); row <= range.LastRow(); row++)
					{
						data.ReadCell(row, ref cursor, ref runInfo);
						// Add returns the same run when the cell extends it, or a new run already
						// seeded with the cell when the pattern breaks.
						FillRun next = current.Add(row, data, ref cursor, ref runInfo, owner.GetFormatEntry(row, column).GetNumberFormat());
						if (next != current)
						{
							runs.Add(current = next);
						}
					}
					// Only the last run is completed here; Add completes each earlier run when it
					// starts the next one.
					current.Complete(runs.Count == 1);
					int runIndex = 0;
					// With trend, writing starts on the seed itself, so the seed cells are
					// rewritten; otherwise it starts just past the seed.
					int position = trend ? range.FirstRow() : destination.FirstRow();
					while (position <= destination.LastRow())
					{
						FillRun fillRun = runs[runIndex];
						// Round-robin: after the last run the index wraps to the first, so a mixed
						// seed repeats in its original order.
						if (++runIndex == runs.Count)
						{
							runIndex = 0;
						}
						// A Failed run, or one whose value passes the stop, ends this line's fill.
						if (!fillRun.FillTo(ref position, destination.LastRow(), runs.Count))
						{
							break;
						}
					}
				}
				return;
			case AutoFillDirection.Right:
				for (int row = range.FirstRow(); row <= range.LastRow(); row++)
				{
					runs.Clear();
					FillRun current = new FillRun();
					runs.Add(current);
					current.Initialize(this, row, false, true);
					for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
					{
						ColumnData data = owner.GetColumnData(column);
						data.ReadCell(row, ref cursor, ref runInfo);
						FillRun next = current.Add(column, data, ref cursor, ref runInfo, owner.GetFormatEntry(row, column).GetNumberFormat());
						if (next != current)
						{
							runs.Add(current = next);
						}
					}
					current.Complete(runs.Count == 1);
					int runIndex = 0;
					int position = trend ? range.FirstColumn() : destination.FirstColumn();
					while (position <= destination.LastColumn())
					{
						FillRun fillRun = runs[runIndex];
						if (++runIndex == runs.Count)
						{
							runIndex = 0;
						}
						if (!fillRun.FillTo(ref position, destination.LastColumn(), runs.Count))
						{
							break;
						}
					}
				}
				return;
			case AutoFillDirection.Up:
				for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
				{
					runs.Clear();
					FillRun current = new FillRun();
					runs.Add(current);
					current.Initialize(this, column, true, false);
					ColumnData data = owner.GetColumnData(column);
					// Backward directions read the seed from its last row toward its first, the
					// reverse of Down.
					for (int row = range.LastRow(); row >= range.FirstRow(); row--)
					{
						data.ReadCell(row, ref cursor, ref runInfo);
						FillRun next = current.Add(row, data, ref cursor, ref runInfo, owner.GetFormatEntry(row, column).GetNumberFormat());
						if (next != current)
						{
							runs.Add(current = next);
						}
					}
					current.Complete(runs.Count == 1);
					int runIndex = 0;
					int position = trend ? range.LastRow() : destination.LastRow();
					while (position >= destination.FirstRow())
					{
						FillRun fillRun = runs[runIndex];
						if (++runIndex == runs.Count)
						{
							runIndex = 0;
						}
						if (!fillRun.FillTo(ref position, destination.FirstRow(), runs.Count))
						{
							break;
						}
					}
				}
				return;
			case AutoFillDirection.Left:
				for (int row = range.FirstRow(); row <= range.LastRow(); row++)
				{
					runs.Clear();
					FillRun current = new FillRun();
					runs.Add(current);
					current.Initialize(this, row, false, false);
					for (int column = range.LastColumn(); column >= range.FirstColumn(); column--)
					{
						ColumnData data = owner.GetColumnData(column);
						data.ReadCell(row, ref cursor, ref runInfo);
						FillRun next = current.Add(column, data, ref cursor, ref runInfo, owner.GetFormatEntry(row, column).GetNumberFormat());
						if (next != current)
						{
							runs.Add(current = next);
						}
					}
					current.Complete(runs.Count == 1);
					int runIndex = 0;
					int position = trend ? range.LastColumn() : destination.LastColumn();
					while (position >= destination.FirstColumn())
					{
						FillRun fillRun = runs[runIndex];
						if (++runIndex == runs.Count)
						{
							runIndex = 0;
						}
						if (!fillRun.FillTo(ref position, destination.FirstColumn(), runs.Count))
						{
							break;
						}
					}
				}
				return;
			default:
				return;
			}
		}

		private partial class FillRun
		{
			/// <summary>
			/// A copy of the series struct taken at Initialize; trend, stop and seriesType are read
			/// from it.
			/// </summary>
			private AutoFillSeries owner;

			/// <summary>
			/// 0 means FillTo copies cells; byte values 1 to 3 compute numbers; Pending steps
			/// through customList; any other value rebuilds text around numberValue.
			/// </summary>
			private FillState fillMode;

			private List<int> indices;

			private List<double> values;

			/// <summary>
			/// Number format of the run's first cell. Later cells join only if compatible with it,
			/// and series fills merge it into copied formats.
			/// </summary>
			private NumberFormatData dataSeriesType;

			private DateTimeParts dateTimeParts;

			private double increment;

			private int startIndex;

			private int repeatCount;

			private bool allEndOfMonth;

			/// <summary>
			/// When set, an empty source cell gives an empty target in numeric modes; it is counted
			/// in skipped if countSkipped is set.
			/// </summary>
			private bool sourceHasBlanks;

			private bool countSkipped;

			private double currentValue;

			private double maxValue;

			private double growthFactor;

			private int skipped;

			/// <summary>
			/// Position and width of the number in the template text, with its current value and
			/// step; FillTo rebuilds the text as prefix, padded number, suffix.
			/// </summary>
			private int numberPosition;

			private int numberWidth;

			private long numberValue;

			private int numberStep;

			/// <summary>
			/// Current item in customList and the distance between consecutive seed items, taken
			/// modulo the list length.
			/// </summary>
			private int listIndex;

			private int listStep;

			private FillKind caseKind;

			private List<string> customList;

			private bool isVertical;

			private bool isForward;

			private int lineIndex;

			/// <summary>
			/// FillTo cycles source cells from sourceStart through LastIndex.
			/// </summary>
			private int sourceStart;

			private int sourceCount;

			private Worksheet Sheet
			{
				get
				{
					return owner.owner;
				}
			}

			/// <summary>
			/// Example: sourceStart 4 and sourceCount 3 give 6.
			/// </summary>
			private int LastIndex
			{
				get
				{
					return sourceStart + sourceCount - 1;
				}
			}

			internal void Initialize(AutoFillSeries series, int line, bool vertical, bool forward)
			{
				owner = series;
				lineIndex = line;
				isVertical = vertical;
				isForward = forward;
			}

			/// <summary>
			/// Identical flags match, and a Date format matches a General one in either order.
			/// Otherwise, if either has a bit in 0x180, they match when both or neither are Time or
			/// Elapsed; if either has 0x40, they match when both do. All other pairs fail,
			/// including Date against anything non-General.
			/// </summary>
			private bool IsCompatibleFormat(NumberFormatData format, NumberFormatData other)
			{
				NumberFormatData.NumberFormatFlags flags = format.GetFlags();
				NumberFormatData.NumberFormatFlags otherFlags = other.GetFlags();
				if (flags == otherFlags)
				{
					return true;
				}
				if ((flags & NumberFormatData.NumberFormatFlags.Date) != 0)
				{
					if ((otherFlags & NumberFormatData.NumberFormatFlags.General) != 0)
					{
						return true;
					}
				}
				else if ((otherFlags & NumberFormatData.NumberFormatFlags.Date) != 0)
				{
					if ((flags & NumberFormatData.NumberFormatFlags.General) != 0)
					{
						return true;
					}
				}
				else
				{
					if ((((ushort)flags | (ushort)otherFlags) & 0x180) != 0)
					{
						return ((flags & (NumberFormatData.NumberFormatFlags.Time | NumberFormatData.NumberFormatFlags.Elapsed)) != 0) == ((otherFlags & (NumberFormatData.NumberFormatFlags.Time | NumberFormatData.NumberFormatFlags.Elapsed)) != 0);
					}
					if ((((ushort)flags | (ushort)otherFlags) & 0x40) != 0)
					{
						return ((ushort)flags & 0x40) == ((ushort)otherFlags & 0x40);
					}
				}
				return false;
			}

			/// <summary>
			/// The first cell fixes the run's start, format, default step and mode. Each later cell
			/// extends the run only when compatible with it and consistent with its pattern;
			/// otherwise this run is completed and a new run seeded with the cell is returned.
			/// </summary>
			internal FillRun Add(int index, ColumnData column, ref ColumnData.CellCursor cursor, ref ColumnData.RunInfo runInfo, NumberFormatData format)
			{
				bool trendFlag = owner.trend;
				if (sourceCount == 0)
				{
					sourceStart = index;
					sourceCount = 1;
					dataSeriesType = format;
					numberStep = isForward ? 1 : -1;
					// Classify is given the run's own buffer, which stays as the template that
					// later cells are matched against and that FillTo rebuilds text from.
					fillMode = Classify(column, ref cursor, ref runInfo, ref buffer, out numberPosition, out numberWidth, out numberValue, out customList, out listIndex);
					// With trend, any first cell is treated as numeric; a Pending list item
					// records its step direction and its letter case.
					if (fillMode == FillState.Number)
					{
						AddNumber(runInfo.GetNumber());
					}
					else if (trendFlag)
					{
						fillMode = FillState.Number;
					}
					else if (fillMode == FillState.Pending)
					{
						listStep = numberStep;
						DetectCase(ref buffer);
					}
					return this;
				}
				// Trend admits any format. Classify then writes into the shared CurrentCellBuffer
				// so the template in buffer is kept.
				if (IsCompatibleFormat(format, dataSeriesType) | trendFlag)
				{
					int position;
					int width;
					long value;
					List<string> list;
					int itemIndex;
					Workbook book = Sheet.Book;
					FillState state = Classify(column, ref cursor, ref runInfo, ref book.CurrentCellBuffer, out position, out width, out value, out list, out itemIndex);
					if (state == fillMode)
					{
						switch (state)
						{
						// Mixed and Failed runs absorb any further cell in the same state.
						case FillState.Mixed:
						case FillState.Failed:
							sourceCount++;
							return this;
						case FillState.Number:
							sourceCount++;
							AddNumber(runInfo.GetNumber());
							return this;
						case FillState.Pending:
							// Only items from the same list object continue the run, and the
							// second item fixes the step.
							if (customList == list)
							{
								sourceCount++;
								if (sourceCount == 2)
								{
									// Repeating the same item gives no step, so the run falls back
									// to Mixed.
									if (listIndex == itemIndex)
									{
										fillMode = FillState.Mixed;
										return this;
									}
									if (listIndex < itemIndex)
									{
										listStep = itemIndex - listIndex;
									}
									else
									{
										// Wraps past the list end: with 7 items, listIndex 5 and
										// itemIndex 1 give listStep 7 - 4 = 3, and (5 + 3) % 7 is
										// 1.
										listStep = list.Count - (listIndex - itemIndex);
									}
								}
								if ((listIndex + listStep) % list.Count == itemIndex)
								{
									listIndex = itemIndex;
									// Backward runs take the case pattern again from each matched
									// item, so the last item read decides it.
									if (!isForward)
									{
										DetectCase(ref book.CurrentCellBuffer);
									}
									return this;
								}
								fillMode = FillState.Mixed;
								return this;
							}
							break;
						default:
							// The text must match the template, with its number at the same
							// position. The second cell sets the step: values 3 then 5 give step
							// 2, so a third cell must hold 7.
							if (book.CurrentCellBuffer.MatchesTemplate(ref buffer) && position == numberPosition)
							{
								sourceCount++;
								if (sourceCount == 2)
								{
									numberStep = (int)(value - numberValue);
								}
								if (value == numberValue + numberStep)
								{
									numberValue = value;
									return this;
								}
								fillMode = FillState.Mixed;
								return this;
							}
							break;
						}
					}
					else if (state == FillState.Done && fillMode == 0 && buffer.Length() + numberWidth != 0)
					{
						// A Done cell is absorbed by a copy-mode run whose template text or number
						// width is not empty.
						sourceCount++;
						return this;
					}
					else if (fillMode == FillState.Number && runInfo.IsBlank())
					{
						// Blanks inside a numeric run stay in it instead of splitting it.
						sourceCount++;
						return this;
					}
					else if (fillMode == FillState.Number & trendFlag)
					{
						sourceCount++;
						return this;
					}
				}
				// Any other cell ends this run; the new run seeds itself with the cell by calling
				// Add while it is still empty.
				Complete(false);
				FillRun next = new FillRun();
				next.Initialize(owner, lineIndex, isVertical, isForward);
				next.Add(index, column, ref cursor, ref runInfo, format);
				return next;
			}

			/// <summary>
			/// Any text whose characters are all upper gives AllUpper, including empty text, since
			/// 0 equals 0. Otherwise an upper first character gives FirstUpper, and anything else
			/// gives FirstLower. Digits and spaces are not upper, so ABC 1 gives FirstUpper.
			/// </summary>
			private void DetectCase(ref TextBuffer text)
			{
				bool firstUpper = false;
				int upperCount = 0;
				int length = text.Length();
				CharCaseInfo info = Sheet.Book.GetTextInfo();
				for (int i = 0; i < length; i++)
				{
					if (info.IsUpper(text.CharAt(i)))
					{
						upperCount++;
						if (i == 0)
						{
							firstUpper = true;
						}
					}
				}
				if (upperCount == length)
				{
					caseKind = FillKind.AllUpper;
					return;
				}
				if (firstUpper)
				{
					caseKind = FillKind.FirstUpper;
					return;
				}
				caseKind = FillKind.FirstLower;
			}

			/// <summary>
			/// Writes from position toward end and leaves position one step past the last cell
			/// written. The block is at most one seed long unless this is the only run and it is in
			/// copy mode. Returns false when the run is Failed or a value passes the stop.
			/// </summary>
			internal bool FillTo(ref int position, int end, int runCount)
			{
				if (fillMode == FillState.Failed)
				{
					return false;
				}
				int delta;
				if (isForward)
				{
					delta = 1;
					// Example: sourceCount 3, position 10 and end 20 cap end at 12.
					if (end - position + 1 > sourceCount && (runCount > 1 || fillMode != 0))
					{
						end = position + sourceCount - 1;
					}
				}
				else
				{
					delta = -1;
					if (position - end + 1 > sourceCount)
					{
						if (runCount > 1 || fillMode != 0)
						{
							end = position - sourceCount + 1;
						}
					}
				}
				// Copy mode passes the whole block to CopyRange instead of writing cell by cell.
				if (fillMode == 0)
				{
					global::CellRange source;
					global::CellRange target;
					if (isVertical)
					{
						source = new global::CellRange(sourceStart, lineIndex, LastIndex, lineIndex);
						if (isForward)
						{
							target = new global::CellRange(position, lineIndex, end, lineIndex);
						}
						else
						{
							target = new global::CellRange(end, lineIndex, position, lineIndex);
							// A backward target shorter than the seed takes only the seed's last
							// cells, as many as the target holds.
							if (target.RowCount() < source.RowCount())
							{
								source.SetFirstRow(source.LastRow() - target.RowCount() + 1);
							}
						}
					}
					else
					{
						source = new global::CellRange(lineIndex, sourceStart, lineIndex, LastIndex);
						if (isForward)
						{
							target = new global::CellRange(lineIndex, position, lineIndex, end);
						}
						else
						{
							target = new global::CellRange(lineIndex, end, lineIndex, position);
							if (target.ColumnCount() < source.ColumnCount())
							{
								source.SetFirstColumn(source.LastColumn() - target.ColumnCount() + 1);
							}
						}
					}
					CopyResult result = CopyResult.None;
					Sheet.CopyRange(Sheet, source.FirstRow(), source.FirstColumn(), source.LastRow(), source.LastColumn(), target.FirstRow(), target.FirstColumn(), target.LastRow(), target.LastColumn(), true, false, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref result, false, false, false, false, false);
					position = end + delta;
					return true;
				}
				// Computed modes start from the seed's first cell going forward or its last cell
				// going backward. sourceRow and sourceColumn are swapped for horizontal lines, and
				// formatRow and formatColumn stay on that starting cell.
				int sourceRow = isForward ? sourceStart : LastIndex;
				int sourceColumn = lineIndex;
				if (!isVertical)
				{
					sourceColumn = sourceRow;
					sourceRow = lineIndex;
				}
				int formatRow = sourceRow;
				int formatColumn = sourceColumn;
				while (isForward ? position <= end : position >= end)
				{
					int row = position;
					int column = lineIndex;
					if (!isVertical)
					{
						row = lineIndex;
						column = position;
					}
					Workbook book = Sheet.Book;
					FillState mode = fillMode;
					int kind = (byte)mode;
					if (kind >= 1 && kind <= 3)
					{
						// An empty source cell clears the matching target cell, and NextValue is
						// not called for it.
						if (sourceHasBlanks && !Sheet.HasCell(sourceRow, sourceColumn))
						{
							if (countSkipped)
							{
								skipped++;
							}
							Sheet.ClearCells(row, column, row, column, false);
						}
						else
						{
							double value = NextValue();
							if (!MathFunctions.IsValidNumber(ref value))
							{
								((WorksheetBase)Sheet).SetErrorValue(row, column, SpreadsheetGear.ValueError.Num);
							}
							else
							{
								// The sign of maxValue picks the comparison: rising past stop or
								// falling past it.
								if (maxValue >= 0d ? value > owner.stop : value < owner.stop)
								{
									return false;
								}
								((WorksheetBase)Sheet).SetNumberValue(row, column, value, true);
							}
						}
					}
					else if (mode == FillState.Pending)
					{
						listIndex = (listIndex + listStep) % customList.Count;
						// C# % keeps the sign of the dividend: with 7 items, listIndex 0 and step
						// -1 give -1, which is corrected to 6.
						while (listIndex < 0)
						{
							listIndex += customList.Count;
						}
						string item = customList[listIndex];
						book.CurrentCellBuffer.SetText(item);
						char first = book.CurrentCellBuffer.CharAt(0);
						CharCaseInfo info = book.GetTextInfo();
						bool isUpper = info.IsUpper(first);
						// The First cases change only the first letter; AllUpper uppercases the
						// whole item.
						switch (caseKind)
						{
						case FillKind.FirstLower:
							if (isUpper)
							{
								book.CurrentCellBuffer.SetChar(0, info.ToLower(first));
							}
							break;
						case FillKind.FirstUpper:
							if (!isUpper)
							{
								book.CurrentCellBuffer.SetChar(0, info.ToUpper(first));
							}
							break;
						case FillKind.AllUpper:
							book.CurrentCellBuffer.ToUpper(info);
							break;
						}
						Sheet.SetText(row, column, ref book.CurrentCellBuffer);
					}
					else
					{
						// Rebuilds the text from the template's prefix up to numberPosition, then
						// the next number, then the suffix.
						book.CurrentCellBuffer.AssignRange(ref buffer, 0, numberPosition);
						if (numberStep > 0)
						{
							// A positive step that would overflow leaves numberValue unchanged, so
							// the same number is written again.
							if (numberValue <= long.MaxValue - numberStep)
							{
								numberValue += numberStep;
							}
						}
						else
						{
							numberValue += numberStep;
							// Going below zero reflects the series: value 1 with step -2 gives -1,
							// then the step becomes 2 and the value 3.
							if (numberValue < 0L)
							{
								numberStep = Math.Abs(numberStep);
								numberValue += numberStep * 2;
							}
						}
						book.CurrentCellBuffer.AppendNumber(numberValue);
						// Zero-pads to the seed's width: width 3 and value 7 leave one digit after
						// the prefix, so two zeros are inserted, giving 007.
						int padding = numberWidth - (book.CurrentCellBuffer.Length() - numberPosition);
						if (padding > 0)
						{
							book.CurrentCellBuffer.InsertChars(numberPosition, '0', padding);
						}
						book.CurrentCellBuffer.AppendRange(ref buffer, numberPosition, buffer.Length() - numberPosition);
						Sheet.SetText(row, column, ref book.CurrentCellBuffer);
						// When the current source cell's format entry reports IsPrefixed, the
						// target gets the same cell flag.
						if (Sheet.GetFormatEntry(sourceRow, sourceColumn).IsPrefixed())
						{
							Sheet.SetCellFlag(row, column, true);
						}
					}
					// The default series type copies the format of each cycling source cell; other
					// types copy the first source cell's format combined with the run's format.
					if (owner.seriesType == default(SpreadsheetGear.DataSeriesType))
					{
						Sheet.CopyFormat(row, column, Sheet.GetFormatEntry(sourceRow, sourceColumn));
					}
					else
					{
						Sheet.CopyFormat(row, column, Sheet.GetFormatEntry(formatRow, formatColumn), dataSeriesType);
					}
					// Steps the source cell cyclically through the seed, for example rows 4, 5, 6,
					// 4, so blanks and formats repeat in the seed's pattern.
					if (isVertical)
					{
						if (isForward)
						{
							if (++sourceRow > LastIndex)
							{
								sourceRow = sourceStart;
							}
						}
						else if (--sourceRow < sourceStart)
						{
							sourceRow = LastIndex;
						}
					}
					else if (isForward)
					{
						if (++sourceColumn > LastIndex)
						{
							sourceColumn = sourceStart;
						}
					}
					else if (--sourceColumn < sourceStart)
					{
						sourceColumn = LastIndex;
					}
					position += delta;
				}
				return true;
			}
		}
	}
}
