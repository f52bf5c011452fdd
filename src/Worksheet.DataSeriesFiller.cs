internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
	private partial struct DataSeriesFiller
	{
		/// <summary>
		/// For each source line (a column for Down and Up, a row for Right and Left), the source
		/// cells are split into segments by walking them in fill order. The last segment is then
		/// completed, and the segments are used in turn to write the target cells until the line is
		/// full or a segment stops it. The probe and cursor declared below are shared by every
		/// RunProbe call, and Add and Classify receive them by ref.
		/// </summary>
		internal void Fill()
		{
			CellColumn.Probe probe = default(CellColumn.Probe);
			CellColumn.CellCursor cursor = default(CellColumn.CellCursor);
			// One list is reused for every line. Each line clears it first, so segments from the
			// previous line never join this line's cycle.
			this.series = new System.Collections.Generic.List<SeriesSegment>();
			switch (this.direction)
			{
				// An unknown direction writes nothing.
				default:
					return;
				case FillDirection.Down:
				{
					for (int column = sourceRange.MinColumn; column <= sourceRange.MaxColumn; column++)
					{
						this.series.Clear();
						SeriesSegment segment = new SeriesSegment();
						this.series.Add(segment);
						// Init must come before the first Add, because Add reads the direction and
						// the executor from the segment.
						segment.Init(this, column, true, true);
						CellColumn cells = ((CellTable)worksheet).GetColumn(column);
						for (int row = sourceRange.MinRow; row <= sourceRange.MaxRow; row++)
						{
							cells.RunProbe(row, ref cursor, ref probe);
							// Add returns the same segment when the cell extends it. Otherwise it
							// completes the old segment and returns a new one already seeded with
							// this cell, so only the last segment still needs Complete below.
							SeriesSegment next = segment.Add(row, cells, ref cursor, ref probe, worksheet.GetFormat(row, column).NumberFormat());
							if (next != segment)
								this.series.Add(segment = next);
						}

						// True is passed only when the line gave exactly one segment. In AutoFill,
						// a lone number that is not a date and has no extra cells can then turn
						// into a plain copy.
						segment.Complete(this.series.Count == 1);
						int index = 0;
						// With trend, writing starts at the first source cell, so the fitted
						// values replace the source as well as filling the target. For example,
						// with source rows 1 to 3 and target rows 4 to 10, the position starts at
						// 1.
						int position = this.trend ? sourceRange.MinRow : this.targetRange.MinRow;
						// The segments are used round robin: index moves on before Fill and wraps
						// to 0. Fill moves position past the cells it wrote and returns false to
						// end this line. For example, segments of 2 and 3 cells over 12 target
						// rows write 2, 3, 2, 3, 2.
						while (position <= this.targetRange.MaxRow)
						{
							SeriesSegment current = this.series[index];
							if (++index == this.series.Count)
								index = 0;
							if (!current.Fill(ref position, this.targetRange.MaxRow, this.series.Count))
								break;
						}
					}

					return;
				}

				// This mirrors Down with rows and columns swapped. The column is fetched for each
				// cell because cells are stored by column.
				case FillDirection.Right:
				{
					for (int row = sourceRange.MinRow; row <= sourceRange.MaxRow; row++)
					{
						this.series.Clear();
						SeriesSegment segment = new SeriesSegment();
						this.series.Add(segment);
						segment.Init(this, row, false, true);
						for (int column = sourceRange.MinColumn; column <= sourceRange.MaxColumn; column++)
						{
							CellColumn cells = ((CellTable)worksheet).GetColumn(column);
							cells.RunProbe(row, ref cursor, ref probe);
							SeriesSegment next = segment.Add(column, cells, ref cursor, ref probe, worksheet.GetFormat(row, column).NumberFormat());
							if (next != segment)
								this.series.Add(segment = next);
						}

						segment.Complete(this.series.Count == 1);
						int index = 0;
						int position = this.trend ? sourceRange.MinColumn : this.targetRange.MinColumn;
						while (position <= this.targetRange.MaxColumn)
						{
							SeriesSegment current = this.series[index];
							if (++index == this.series.Count)
								index = 0;
							if (!current.Fill(ref position, this.targetRange.MaxColumn, this.series.Count))
								break;
						}
					}

					return;
				}

				// Source cells are walked from the bottom up, so each segment's start is its
				// bottom row until Complete converts it. Filling then moves upward from the
				// target's last row, or from the source's last row when trend is set.
				case FillDirection.Up:
				{
					for (int column = sourceRange.MinColumn; column <= sourceRange.MaxColumn; column++)
					{
						this.series.Clear();
						SeriesSegment segment = new SeriesSegment();
						this.series.Add(segment);
						segment.Init(this, column, true, false);
						CellColumn cells = ((CellTable)worksheet).GetColumn(column);
						for (int row = sourceRange.MaxRow; row >= sourceRange.MinRow; row--)
						{
							cells.RunProbe(row, ref cursor, ref probe);
							SeriesSegment next = segment.Add(row, cells, ref cursor, ref probe, worksheet.GetFormat(row, column).NumberFormat());
							if (next != segment)
								this.series.Add(segment = next);
						}

						segment.Complete(this.series.Count == 1);
						int index = 0;
						int position = this.trend ? sourceRange.MaxRow : this.targetRange.MaxRow;
						while (position >= this.targetRange.MinRow)
						{
							SeriesSegment current = this.series[index];
							if (++index == this.series.Count)
								index = 0;
							if (!current.Fill(ref position, this.targetRange.MinRow, this.series.Count))
								break;
						}
					}

					return;
				}

				// This mirrors Up along a row: cells run from right to left and positions count
				// down toward targetRange.MinColumn.
				case FillDirection.Left:
				{
					for (int row = sourceRange.MinRow; row <= sourceRange.MaxRow; row++)
					{
						this.series.Clear();
						SeriesSegment segment = new SeriesSegment();
						this.series.Add(segment);
						segment.Init(this, row, false, false);
						for (int column = sourceRange.MaxColumn; column >= sourceRange.MinColumn; column--)
						{
							CellColumn cells = ((CellTable)worksheet).GetColumn(column);
							cells.RunProbe(row, ref cursor, ref probe);
							SeriesSegment next = segment.Add(column, cells, ref cursor, ref probe, worksheet.GetFormat(row, column).NumberFormat());
							if (next != segment)
								this.series.Add(segment = next);
						}

						segment.Complete(this.series.Count == 1);
						int index = 0;
						int position = this.trend ? sourceRange.MaxColumn : this.targetRange.MaxColumn;
						while (position >= this.targetRange.MinColumn)
						{
							SeriesSegment current = this.series[index];
							if (++index == this.series.Count)
								index = 0;
							if (!current.Fill(ref position, this.targetRange.MinColumn, this.series.Count))
								break;
						}
					}

					return;
				}
			}
		}

		internal enum FillDirection
		{
			Down,
			Right,
			Up,
			Left,
		}

		/// <summary>
		/// Holds a run of neighbouring source cells on one line that share a kind and a compatible
		/// number format. After Complete it holds what is needed to generate its share of the
		/// target cells.
		/// </summary>
		private class SeriesSegment
		{
			/// <summary>
			/// Only Complete sets Monthly and Weekday. Skip makes Fill return false, which ends the
			/// whole line.
			/// </summary>
			private enum SeriesState : byte
			{
				Copy,
				Numeric,
				Monthly,
				Weekday,
				TextNumber,
				TextList,
				Skip,
			}

			private enum BlankMode : byte
			{
				Capitalized,
				LowerCase,
				UpperCase,
				Other,
			}

			private DataSeriesFiller executor;
			private SeriesState state;
			/// <summary>
			/// Holds the position of each numeric value within the segment, taken from count when
			/// the value was added. Blank cells leave gaps. The list exists only for type 0 or
			/// trend and gives the x values for the regression.
			/// </summary>
			private System.Collections.Generic.List<int> indices;
			/// <summary>
			/// Stays null until a numeric cell is added. Complete turns a Numeric segment with no
			/// values into Skip.
			/// </summary>
			private System.Collections.Generic.List<double> values;
			private NumberFormat format;
			private DateSerial startDate;
			private double timeFraction;
			private int week;
			private int weekday;
			/// <summary>
			/// Added to intercept before it is split into a week and a weekday, and subtracted
			/// again in NextValue.
			/// </summary>
			private const double WeekdayOffset = 7000005;
			/// <summary>
			/// Set when the first two dates both fall on the last day of their months. Month steps
			/// then land on the last day of each month.
			/// </summary>
			private bool endOfMonth;
			/// <summary>
			/// When set, a target cell whose cycling source cell does not hold a double is cleared
			/// rather than given a value. countSkipped makes such cells still advance counter.
			/// </summary>
			private bool numericOnly;
			private bool countSkipped;
			/// <summary>
			/// Generated values are intercept + counter * step, with counter increased before each
			/// use. For Growth, each value is intercept * step, and step is then multiplied by
			/// growthRatio.
			/// </summary>
			private double intercept;
			private double step;
			private double growthRatio;
			private int counter;
			/// <summary>
			/// For TextNumber this holds the first cell's text around its number, and for TextList
			/// the first cell's text. Classify writes the first cell into it. Later cells go to the
			/// workbook buffer so that this copy can still be compared.
			/// </summary>
			private EscapedNameBuffer template = EscapedNameBuffer.SharedScratch;
			/// <summary>
			/// numberPosition is the offset in template where the number goes. digitWidth is the
			/// minimum digit count, padded with zeros. number is the last number seen or written.
			/// </summary>
			private int numberPosition;
			private int digitWidth;
			private long number;
			/// <summary>
			/// Starts as +1 or -1 by direction. For TextNumber it is replaced by the difference
			/// between the first two numbers.
			/// </summary>
			private int increment;
			private int listIndex;
			private int listStep;
			private BlankMode caseMode;
			private System.Collections.Generic.List<string> list;
			private bool vertical;
			private bool forward;
			/// <summary>
			/// vertical means line is a column and positions are rows. For backward segments, start
			/// is the first index visited (the largest) until Complete rebases it to the smallest.
			/// </summary>
			private int line;
			private int start;
			private int count;

			private Worksheet Worksheet
			{
				get { return executor.worksheet; }
			}

			/// <summary>
			/// Only valid after Complete has rebased start for backward segments.
			/// </summary>
			private int LastIndex
			{
				get { return this.start + this.count - 1; }
			}

			internal void Init(DataSeriesFiller filler, int line, bool vertical, bool forward)
			{
				this.executor = filler;
				this.line = line;
				this.vertical = vertical;
				this.forward = forward;
			}

			/// <summary>
			/// Identical flags always match. General matches a format with the Number flag, in
			/// either order. If either format has date or time flags, both must have them. If
			/// either has the Text flag, the Text bits must be equal. Every other case does not
			/// match.
			/// </summary>
			private bool AreCompatible(NumberFormat cellFormat, NumberFormat segmentFormat)
			{
				NumberFormat.SectionFlags first = cellFormat.GetFlags();
				NumberFormat.SectionFlags second = segmentFormat.GetFlags();
				if (first == second)
					return true;
				if ((first & NumberFormat.SectionFlags.General) != 0)
				{
					if ((second & NumberFormat.SectionFlags.Number) != 0)
						return true;
				}
				else if ((second & NumberFormat.SectionFlags.General) != 0)
				{
					if ((first & NumberFormat.SectionFlags.Number) != 0)
						return true;
				}
				else
				{
					if (((first | second) & (NumberFormat.SectionFlags.Date | NumberFormat.SectionFlags.Time)) != 0)
						return ((first & (NumberFormat.SectionFlags.Date | NumberFormat.SectionFlags.Time)) != 0) == ((second & (NumberFormat.SectionFlags.Date | NumberFormat.SectionFlags.Time)) != 0);
					if (((first | second) & NumberFormat.SectionFlags.Text) != 0)
						return (first & NumberFormat.SectionFlags.Text) == (second & NumberFormat.SectionFlags.Text);
				}

				return false;
			}

			/// <summary>
			/// The first call seeds the segment. Later calls classify the cell and extend the
			/// segment while the kind and pattern continue. Otherwise this segment is completed and
			/// a new one is started from the same cell.
			/// </summary>
			internal SeriesSegment Add(int index, CellColumn cells, ref CellColumn.CellCursor cursor, ref CellColumn.Probe probe, NumberFormat numberFormat)
			{
				bool trend = executor.trend;
				if (this.count == 0)
				{
					this.start = index;
					this.count = 1;
					this.format = numberFormat;
					this.increment = this.forward ? 1 : -1;
					this.state = this.Classify(cells, ref cursor, ref probe, ref this.template, out this.numberPosition, out this.digitWidth, out this.number, out this.list, out this.listIndex);
					// With trend, a non-numeric first cell still becomes Numeric, but it adds no
					// value.
					if (this.state == SeriesState.Numeric)
						this.AddValue(probe.GetNumber());
					else if (trend)
						this.state = SeriesState.Numeric;
					else if (this.state == SeriesState.TextList)
					{
						// A single list item steps one entry through the list in the fill
						// direction.
						this.listStep = this.increment;
						this.DetectCase(ref this.template);
					}

					return this;
				}

				// Trend ignores number formats, so every cell can join.
				if (this.AreCompatible(numberFormat, this.format) || trend)
				{
					int position;
					int width;
					long value;
					System.Collections.Generic.List<string> items;
					int itemIndex;
					// Later cells are classified into the workbook's shared formula buffer, so
					// template keeps the first cell's text for comparison.
					꼖 buffers = this.Worksheet.ckb;
					SeriesState next = this.Classify(cells, ref cursor, ref probe, ref buffers.formulaBuffer, out position, out width,
						out value, out items, out itemIndex);
					if (next == this.state)
					{
						switch (next)
						{
							case SeriesState.Copy:
							case SeriesState.Skip:
								this.count++;
								return this;
							case SeriesState.Numeric:
								this.count++;
								this.AddValue(probe.GetNumber());
								return this;
							// Only items from the same custom list continue the segment. A
							// different list falls through and starts a new segment.
							case SeriesState.TextList:
								if (this.list != items)
									break;

								this.count++;
								// The second item fixes the step. For example, with a list of 7
								// items and indices 5 then 1, the step is 7 - (5 - 1) = 3, and (5
								// + 3) % 7 = 1 matches. An equal index turns the segment into a
								// copy.
								if (2 == this.count)
								{
									if (this.listIndex == itemIndex)
									{
										this.state = SeriesState.Copy;
										return this;
									}
									else if (this.listIndex < itemIndex)
										this.listStep = itemIndex - this.listIndex;
									else
										this.listStep = items.Count - (this.listIndex - itemIndex);
								}

								// Later items must keep the same step modulo the list length. A
								// break turns the whole segment into Copy, but it still takes this
								// cell.
								if ((this.listIndex + this.listStep) % items.Count == itemIndex)
								{
									this.listIndex = itemIndex;
									// Backward runs detect the case again from each matching cell,
									// so the case follows the last cell visited.
									if (!this.forward)
										this.DetectCase(ref buffers.formulaBuffer);
									return this;
								}

								this.state = SeriesState.Copy;
								return this;
							default:
							{
								// Text numbers continue only with the same surrounding text and
								// the same number position. For example, "Item 3" then "Item 5"
								// gives an increment of 2, and the next cell must then be "Item
								// 7".
								if (!buffers.formulaBuffer.ContentEquals(ref this.template) || position != this.numberPosition)
									break;

								this.count++;
								if (2 == this.count)
								{
									this.increment = (int) (value - this.number);
								}

								if (value == (this.number + this.increment))
								{
									this.number = value;
									return this;
								}

								this.state = SeriesState.Copy;
								return this;
							}
						}
					}
					else
					{
						// A text-with-number cell joins a Copy segment when template length plus
						// digit width is not zero. Such cells stay in the copied run and do not
						// start a new series.
						if (next == SeriesState.TextNumber && this.state == SeriesState.Copy
							&& 0 != (this.template.Length() + this.digitWidth))
						{
							this.count++;
							return this;
						}

						// A blank cell inside a numeric run adds to count but adds no value. The
						// gap this leaves between count and indices drives the regression choice
						// in Complete.
						if (this.state == SeriesState.Numeric && probe.IsBlank())
						{
							this.count++;
							return this;
						}

						if (this.state == SeriesState.Numeric && trend)
						{
							this.count++;
							return this;
						}
					}
				}

				// The old segment is completed first. The new segment is seeded with the current
				// cell through the count == 0 path of Add.
				this.Complete(false);
				SeriesSegment segment = new SeriesSegment();
				segment.Init(executor, this.line, this.vertical, this.forward);
				segment.Add(index, cells, ref cursor, ref probe, numberFormat);
				return segment;
			}

			/// <summary>
			/// Sets the case mode: all upper case gives UpperCase (empty text counts too, since 0
			/// equals 0), an upper-case first letter gives Capitalized, and anything else gives
			/// LowerCase. For example, "JAN" is upper, "Jan" is capitalized and "jAN" is lower.
			/// </summary>
			private void DetectCase(ref EscapedNameBuffer text)
			{
				bool firstUpper = false;
				int upperCount = 0;
				int length = text.Length();
				WorkbookCulture mapper = this.Worksheet.ckb.GetLocale();
				for (int i = 0; i < length; i++)
				{
					if (mapper.IsUpper(text.CharAt(i)))
					{
						upperCount++;
						if (0 == i)
						{
							firstUpper = true;
						}
					}
				}

				if (upperCount == length)
					this.caseMode = BlankMode.UpperCase;
				else if (firstUpper)
					this.caseMode = BlankMode.Capitalized;
				else
					this.caseMode = BlankMode.LowerCase;
			}

			/// <summary>
			/// Writes cells from position toward end, at most count cells unless this is the only
			/// segment and it copies. Position is moved past the cells written. Returning false
			/// stops the line.
			/// </summary>
			internal bool Fill(ref int position, int end, int segmentCount)
			{
				if (this.state == SeriesState.Skip)
					return false;
				int delta;
				if (this.forward)
				{
					delta = 1;
					// For example, with position 5, end 20, count 3 and two segments, end becomes
					// 7.
					if (((end - position) + 1) > this.count && (1 < segmentCount || this.state != SeriesState.Copy))
					{
						end = (position + this.count) - 1;
					}
				}
				else
				{
					delta = -1;
					if (((position - end) + 1) > this.count)
					{
						if (1 < segmentCount || this.state != SeriesState.Copy)
						{
							end = (position - this.count) + 1;
						}
					}
				}

				// Copy segments use one CopyRange from the segment's cells into the target span.
				if (this.state == SeriesState.Copy)
				{
					GridRect source;
					GridRect target;
					if (this.vertical)
					{
						source = new GridRect(this.start, this.line, this.LastIndex, this.line);
						if (this.forward)
						{
							target = new GridRect(position, this.line, end, this.line);
						}
						else
						{
							target = new GridRect(end, this.line, position, this.line);
							// When the backward target is shorter, only the source cells nearest
							// the end are kept. For example, source rows 3 to 6 into 2 rows gives
							// source rows 5 and 6.
							if (target.RowCount < source.RowCount)
								source.MinRow = source.MaxRow - target.RowCount + 1;
						}
					}
					else
					{
						source = new GridRect(this.line, this.start, this.line, this.LastIndex);
						if (this.forward)
						{
							target = new GridRect(this.line, position, this.line, end);
						}
						else
						{
							target = new GridRect(this.line, end, this.line, position);
							if (target.ColumnCount < source.ColumnCount)
								source.MinColumn = source.MaxColumn - target.ColumnCount + 1;
						}
					}

					RangeChangeKind outcome = RangeChangeKind.Default;
					this.Worksheet.CopyRange(this.Worksheet, source.MinRow, source.MinColumn, source.MaxRow, source.MaxColumn,
						target.MinRow, target.MinColumn, target.MaxRow, target.MaxColumn, true, false, false, true, true,
						false, false, SpreadsheetGear.PasteOperation.None, false, ref outcome, false, false, false, false, false);
					position = end + delta;
					return true;
				}

				// The source cell starts at the segment's first cell in fill order and cycles
				// through the segment, one step per written cell. It gives the format, the quote
				// prefix and the numericOnly test.
				int sourceRow = this.forward ? this.start : this.LastIndex;
				int sourceColumn = this.line;
				if (!this.vertical)
				{
					sourceColumn = sourceRow;
					sourceRow = this.line;
				}

				// Unlike sourceRow and sourceColumn, these stay on the first source cell. They are
				// used only when type is not 0.
				int formatRow = sourceRow;
				int formatColumn = sourceColumn;
				while (this.forward ? position <= end : position >= end)
				{
					int row = position;
					int column = this.line;
					if (!this.vertical)
					{
						row = this.line;
						column = position;
					}

					꼖 buffers = this.Worksheet.ckb;
					switch (this.state)
					{
						case SeriesState.Numeric:
						case SeriesState.Monthly:
						case SeriesState.Weekday:
						{
							if (this.numericOnly && !(((CellTable) this.Worksheet).GetObject(sourceRow, sourceColumn) is double))
							{
								if (this.countSkipped)
								{
									this.counter++;
								}

								this.Worksheet.ClearRangeContents(row, column, row, column, false);
								break;
							}

							// A non-finite result, including the NaN from NextValue, writes #NUM!
							// and filling goes on.
							double value = this.NextValue();
							if (!MathUtil.IsNormalOrZero(ref value))
							{
								((CellTable) this.Worksheet).SetError(row, column, SpreadsheetGear.ValueError.Num);
								break;
							}

							// The sign of step picks the comparison. Passing stopValue ends the
							// line before this cell is written.
							if (0 <= this.step ? (value > executor.stopValue) : (value < executor.stopValue))
							{
								return false;
							}

							((CellTable) this.Worksheet).SetNumber(row, column, value, true);
							break;
						}
						case SeriesState.TextList:
						{
							// listStep can be negative, and C# % keeps the sign of the dividend,
							// so the loop below brings the index back into range.
							this.listIndex = (this.listIndex + this.listStep) % this.list.Count;
							// If the modulus comes out negative, just add the count
							// to make it positive.
							while (this.listIndex < 0)
								this.listIndex += this.list.Count;
							string item = this.list[this.listIndex];
							buffers.formulaBuffer.SetText(item);
							char first = buffers.formulaBuffer.CharAt(0);
							WorkbookCulture mapper = buffers.GetLocale();
							bool upper = mapper.IsUpper(first);
							switch (this.caseMode)
							{
								case BlankMode.LowerCase:
								{
									if (upper)
									{
										buffers.formulaBuffer.SetChar(0, mapper.ToLower(first));
									}

									break;
								}

								case BlankMode.Capitalized:
								{
									if (!upper)
									{
										buffers.formulaBuffer.SetChar(0, mapper.ToUpper(first));
									}

									break;
								}

								case BlankMode.UpperCase:
								{
									for (int i = 0; i < buffers.formulaBuffer.CharCount(); i++)
										buffers.formulaBuffer.SetChar(i, mapper.ToUpper(buffers.formulaBuffer.GetChar(i)));
									break;
								}
							}

							this.Worksheet.SetTextCell(row, column, ref buffers.formulaBuffer);
							break;
						}
						default:
						{
							// The text is rebuilt as the template prefix, then the number, then
							// any zero padding inserted at numberPosition, then the rest of the
							// template.
							buffers.formulaBuffer.SetText(ref this.template, 0, this.numberPosition);
							// A positive increment stops growing the number near long.MaxValue, so
							// the value repeats. A negative increment that goes below zero flips
							// its sign and reflects. For example, 5 with -2 gives 3, 1, then -1
							// becomes 3, and so on: 3, 1, 3, 5.
							if (0 < this.increment)
							{
								if (this.number <= long.MaxValue - this.increment)
								{
									this.number += this.increment;
								}
							}
							else
							{
								this.number += this.increment;
								if (this.number < 0)
								{
									this.increment = -this.increment;
									this.number += this.increment * 2;
								}
							}

							buffers.formulaBuffer.AppendRoundTripNumber(this.number, buffers.GetLocale());
							// For example, with digitWidth 3 and number 8, the text "8" is one
							// digit long, so two zeros are inserted to give "008".
							int padding = this.digitWidth - (buffers.formulaBuffer.Length() - this.numberPosition);
							if (0 < padding)
							{
								buffers.formulaBuffer.Insert(this.numberPosition, '0', padding);
							}

							buffers.formulaBuffer.AppendText(ref this.template, this.numberPosition, this.template.Length() - this.numberPosition);
							this.Worksheet.SetTextCell(row, column, ref buffers.formulaBuffer);
							if (this.Worksheet.GetFormat(sourceRow, sourceColumn).QuotePrefix())
							{
								this.Worksheet.SetQuotePrefix(row, column, true);
							}

							break;
						}
					}

					// Type 0 copies the whole format of the cycling source cell. Other types pass
					// the first source cell's format and the segment's number format to
					// SetCellNumberFormat.
					if (executor.type == 0)
					{
						this.Worksheet.SetCellFormat(row, column, this.Worksheet.GetFormat(sourceRow, sourceColumn));
					}
					else
					{
						this.Worksheet.SetCellNumberFormat(row, column, this.Worksheet.GetFormat(formatRow, formatColumn), this.format);
					}

					// Moves the source cell one step in the fill direction, wrapping at the
					// segment's ends.
					if (this.vertical)
					{
						if (this.forward)
						{
							if (++sourceRow > this.LastIndex)
								sourceRow = this.start;
						}
						else if (--sourceRow < this.start)
							sourceRow = this.LastIndex;
					}
					else if (this.forward)
					{
						if (++sourceColumn > this.LastIndex)
							sourceColumn = this.start;
					}
					else if (--sourceColumn < this.start)
						sourceColumn = this.LastIndex;

					position += delta;
				}

				return true;
			}

			/// <summary>
			/// For numeric segments, this derives intercept, step and counter. Chronological
			/// segments that are not numeric become Skip.
			/// </summary>
			internal void Complete(bool onlySegment)
			{
				// For example, a backward run over rows 10, 9, 8 has start 10 and count 3, and
				// becomes start 8.
				if (!this.forward)
					this.start = (this.start - this.count) + 1;
				if (this.state == SeriesState.Numeric)
				{
					if (this.values == null)
					{
						this.state = SeriesState.Skip;
						return;
					}

					this.intercept = this.values[0];
					this.step = executor.step;
					this.counter = this.values.Count;
					// With one value, the step comes from the executor and intercept becomes value
					// - step. Counter is 1, so the first NextValue gives 2 * step + value - step,
					// which is value + step.
					if (1 == this.counter)
					{
						if (null != this.indices && executor.type == SpreadsheetGear.DataSeriesType.DataSeriesLinear)
						{
							this.intercept -= this.indices[0] - 1;
						}

						switch (executor.type)
						{
							case SpreadsheetGear.DataSeriesType.AutoFill:
							{
								if (this.format.IsDateOrTime())
								{
									if (this.format.IsTime())
									{
										// For time formats the step is 1/24 of a day, with its
										// sign set by the fill direction.
										this.step = (this.forward) ? (0.041666666666666664) : (-0.041666666666666664);
									}
								}
								else if (1 < this.count && executor.type == 0)
								{
									this.numericOnly = true;
								}
								else if (onlySegment)
								{
									this.state = SeriesState.Copy;
								}

								this.intercept -= this.step;
								break;
							}

							case SpreadsheetGear.DataSeriesType.Chronological:
							{
								this.startDate.SplitToMillisecond(this.intercept, this.Worksheet.ckd.Date1904);
								switch (executor.dateUnit)
								{
									case SpreadsheetGear.DataSeriesDate.Day:
									{
										this.intercept -= this.step;
										break;
									}

									case SpreadsheetGear.DataSeriesDate.Month:
									{
										this.state = SeriesState.Monthly;
										// The time of day is rounded to whole seconds (fraction
										// times 86400, rounded, divided by 86400), so month steps
										// keep it. The intercept is then counted in months from
										// MonthIndex.
										this.timeFraction = System.Math.Round((this.intercept - System.Math.Floor(this.intercept))
												* 24 * 60 * 60) / (24 * 60 * 60);
										this.intercept = MonthIndex(ref this.startDate) - this.step;
										break;
									}

									case SpreadsheetGear.DataSeriesDate.Weekday:
									{
										if ((0 <= this.intercept && 1 > this.intercept) || DateSerial.IsValid(this.intercept
												, this.Worksheet.ckd.Date1904))
										{
											this.intercept += WeekdayOffset;
											this.state = SeriesState.Weekday;
											// The shifted serial is split into a week number and a
											// remainder. Remainders 5 and 6 become 4 when the step
											// is not negative. Otherwise they become 0 of the next
											// week.
											this.week = (int) (this.intercept / 7);
											this.weekday = ((int) this.intercept) % 7;
											if (4 < this.weekday)
											{
												if (0 <= this.step)
												{
													this.weekday = 4;
												}
												else
												{
													this.weekday = 0;
													this.week++;
												}
											}

											// Counter starts at 0, so the first NextValue offsets
											// by one step from the start day.
											this.counter = 0;
										}
										else
										{
											this.intercept -= this.step;
										}

										break;
									}

									case SpreadsheetGear.DataSeriesDate.Year:
									{
										this.state = SeriesState.Monthly;
										this.timeFraction = System.Math.Round((this.intercept - System.Math.Floor(this.intercept))
												* 24 * 60 * 60) / (24 * 60 * 60);
										// Years are handled as monthly steps of 12 months each.
										this.step *= 12;
										this.intercept = MonthIndex(ref this.startDate) - this.step;
										break;
									}
								}

								break;
							}

							default:
							{
								this.intercept -= this.step;
								break;
							}
						}
					}
					else
					{
						// With several date values, the code checks whether they move by whole
						// months. For example, Jan 15 then Mar 15 gives monthStep 2. Later dates
						// must keep the same day (or both fall on month ends) and add 2 months. If
						// the pattern breaks, monthStep is reset and the time-of-day differences
						// must all match, or the segment becomes Copy.
						if (!executor.trend && this.format.IsDateOrTime())
						{
							bool date1904 = this.Worksheet.ckd.Date1904;
							this.startDate.SplitToMillisecond(this.values[0], date1904);
							DateSerial next = default(DateSerial);
							next.SplitToMillisecond(this.values[1], date1904);
							int monthStep = 0;
							int dayDifference = next.GetDay() - this.startDate.GetDay();
							this.endOfMonth = next.IsLastDay() && this.startDate.IsLastDay();
							if (this.endOfMonth)
							{
								dayDifference = 0;
							}

							double timeDifference = next.TimeOfDay() - this.startDate.TimeOfDay();
							if (0 == dayDifference)
							{
								monthStep = MonthIndex(ref next) - MonthIndex(ref this.startDate);
							}

							for (int i = 2; i < this.values.Count; i++)
							{
								int previousMonth = MonthIndex(ref next);
								int previousDay = next.GetDay();
								double previousTime = next.TimeOfDay();
								next.SplitToMillisecond(this.values[i], date1904);
								if (0 != monthStep)
								{
									if ((next.GetDay() == previousDay || (this.endOfMonth && next.IsLastDay()))
										&& MonthIndex(ref next) - previousMonth == monthStep)
									{
										continue;
									}

									monthStep = 0;
								}

								if (next.TimeOfDay() - previousTime != timeDifference)
								{
									this.state = SeriesState.Copy;
									return;
								}
							}

							// The values become month indices, so the regression below runs in
							// month units and NextValue converts back.
							if (0 != monthStep)
							{
								for (int i = 0; i < this.values.Count; i++)
								{
									next.SplitToMillisecond(this.values[i], date1904);
									this.values[i] = MonthIndex(ref next);
								}

								this.state = SeriesState.Monthly;
							}
						}

						// Growth fits a line to the logarithms of the values, and the results are
						// turned back with Exp below.
						if (executor.type == SpreadsheetGear.DataSeriesType.Growth)
						{
							for (int i = 0; i < this.values.Count; i++)
							{
								this.values[i] = System.Math.Log(this.values[i]);
							}
						}

						MathUtil.LinearRegression(this.indices, this.values, out this.step, out this.intercept);
						if (executor.type == SpreadsheetGear.DataSeriesType.Growth)
						{
							this.step = System.Math.Exp(this.step);
							this.intercept = (System.Math.Exp(this.intercept) * this.step) - this.step;
						}
						else if (executor.type == 0 && this.count != this.indices.Count)
						{
							System.Collections.Generic.List<int> sequence = new System.Collections.Generic.List<int>
									(this.indices.Count);
							for (int i = 1; i <= this.indices.Count; i++)
							{
								sequence.Add(i);
							}

							double sequenceStep, sequenceIntercept;
							MathUtil.LinearRegression(sequence, this.values, out sequenceStep, out sequenceIntercept);
							int positionalHits = 0;
							int sequenceHits = 0;
							bool positionalWhole = System.Math.Floor(this.step) == this.step
									&& System.Math.Floor(this.intercept) == this.intercept;
							bool sequenceWhole = System.Math.Floor(sequenceStep) == sequenceStep
									&& System.Math.Floor(sequenceIntercept) == sequenceIntercept;
							for (int i = 0; i < sequence.Count; i++)
							{
								double positional = this.intercept + this.indices[i] * this.step;
								double sequential = sequenceIntercept + sequence[i] * sequenceStep;
								double actual = this.values[i];
								if (MathUtil.IsNormalOrZero(ref positional))
								{
									if (MathUtil.IsNormalOrZero(ref sequential))
									{
										double difference = System.Math.Abs(positional - actual) - System.Math.Abs(sequential - actual);
										if (difference < 0)
										{
											positionalHits++;
										}
										else if (difference > 0)
										{
											sequenceHits++;
										}
										else
										{
											if (positionalWhole)
												positionalHits++;
											if (sequenceWhole)
												sequenceHits++;
										}
									}
									else
									{
										positionalHits++;
									}
								}
								else if (MathUtil.IsNormalOrZero(ref sequential))
								{
									sequenceHits++;
								}
							}

							this.numericOnly = true;
							if (sequenceHits > positionalHits)
							{
								this.step = sequenceStep;
								this.intercept = sequenceIntercept;
							}
							else
							{
								// The positional fit is kept, and counter starts at count so that
								// non-numeric target cells still advance along it.
								this.countSkipped = true;
								this.counter = this.count;
							}
						}

						// A non-finite step or intercept makes the segment Skip, which stops the
						// line.
						if (!MathUtil.IsNormalOrZero(ref this.step) || !MathUtil.IsNormalOrZero(ref this.intercept))
						{
							this.state = SeriesState.Skip;
							return;
						}
					}

					// With trend, counter starts at 0 and position at the first source cell. The
					// first value is then intercept + 1 * step, the fitted value at index 1.
					if (executor.trend)
					{
						this.counter = 0;
					}

					// growthRatio keeps the ratio, and step becomes the ratio raised to counter.
					// NextValue returns intercept * step and then multiplies step by growthRatio.
					if (executor.type == SpreadsheetGear.DataSeriesType.Growth)
					{
						this.intercept += this.step;
						this.growthRatio = this.step;
						this.step = MathUtil.Power(this.step, this.counter);
					}
				}
				else if (executor.type == SpreadsheetGear.DataSeriesType.Chronological)
				{
					this.state = SeriesState.Skip;
				}
			}

			/// <summary>
			/// Counts months from year 0. For example, year 10, month 3 gives 120 + 3 - 1 = 122.
			/// </summary>
			internal static int MonthIndex(ref DateSerial date)
			{
				return ((date.GetYear() * 12) + date.GetMonth()) - 1;
			}

			/// <summary>
			/// The lists are created on first use. Each index is the segment's count at that
			/// moment, so it is 1-based and skips blanks.
			/// </summary>
			internal void AddValue(double value)
			{
				if (this.values == null)
				{
					this.values = new System.Collections.Generic.List<double>();
					if (executor.type == 0 || executor.trend)
					{
						this.indices = new System.Collections.Generic.List<int>();
					}
				}

				this.values.Add(value);
				if (this.indices != null)
				{
					this.indices.Add(this.count);
				}
			}

			/// <summary>
			/// A non-blank formula cell is Copy for type 0. For other types, pending cells are
			/// calculated and the probe is run again to read the result. Numbers and logicals are
			/// Numeric. Text is Skip unless type is 0. Otherwise text is tested for a leading
			/// number, then a trailing number, then a custom list, and falls back to Copy. Blank
			/// cells are Copy.
			/// </summary>
			private SeriesState Classify(CellColumn cells, ref CellColumn.CellCursor cursor, ref CellColumn.Probe probe, ref EscapedNameBuffer buffer, out int position, out int width,
					out long number, out System.Collections.Generic.List<string> items, out int itemIndex)
			{
				position = 0;
				width = 0;
				number = 0;
				items = null;
				itemIndex = 0;
				if (!probe.IsBlank())
				{
					if (cursor.Kind == CellColumn.CellKind.Formula)
					{
						if (executor.type == 0)
						{
							return SeriesState.Copy;
						}

						if (cells.HasPendingCells(false, cursor.Row, cursor.Row, false))
							this.Worksheet.ckb.calcEngine.CalculatePending(false);
						cells.RunProbe(cursor.Row, ref cursor, ref probe);
					}

					switch (probe.GetValueKind())
					{
						case CellAlignmentKind.Number:
						case CellAlignmentKind.Logical:
						{
							return SeriesState.Numeric;
						}

						case CellAlignmentKind.Text:
						{
							if (executor.type != 0)
							{
								return SeriesState.Skip;
							}

							EscapedNameBuffer text = probe.GetText(cells, ref cursor, ref this.Worksheet.ckb.addressBuffer, false);
							TextCursor reader = new TextCursor(this.Worksheet.cjn(), text, 0, text.Length());
							// A leading integer counts only when the text ends after it or a space
							// follows it. Width is set only when the number is the whole text. The
							// buffer gets the text before the number plus the text after it. For
							// example, "3 apples" gives position 0, width 0 and the text "
							// apples".
							int numberStart = reader.SkipWhitespace();
							if (reader.TryReadInteger(out number))
							{
								if (reader.AtEnd || (' ' == reader.Current))
								{
									int numberEnd = reader.Position;
									reader.SkipWhitespace();
									if (reader.AtEnd)
									{
										width = numberEnd - numberStart;
									}
									else
									{
										reader.Position = numberEnd;
									}

									buffer.SetText(ref text, 0, position = numberStart);
									buffer.AppendText(ref text, reader.Position, reader.End - reader.Position);
									return SeriesState.TextNumber;
								}
							}

							// Scans back over trailing whitespace to the last run of digits. For
							// example, "Week 12" gives position 5, number 12, width 2 and the
							// buffer "Week ". Any text after the digits is not kept.
							for (int end = text.Length(); 0 <= --end;)
							{
								char c = text.CharAt(end);
								if (WorkbookCulture.IsDigit(c))
								{
									position = end;
									while (0 < position && WorkbookCulture.IsDigit(text.CharAt(position - 1)))
									{
										--position;
									}

									reader = new TextCursor(this.Worksheet.cjn(), text, position, end + 1);
									if (reader.TryReadInteger(out number))
									{
										width = reader.Position - position;
										buffer.SetText(ref text, 0, position);
										return SeriesState.TextNumber;
									}
								}
								else if (!char.IsWhiteSpace(c))
								{
									break;
								}
							}

							// Text with no number is looked up in the workbook set's custom lists.
							// No match gives Copy.
							if (0 != text.Length())
							{
								this.Worksheet.GetWorkbookSet().FindCustomList(ref text, out items, out itemIndex);
								if (null != items)
								{
									buffer.Assign(ref text);
									return SeriesState.TextList;
								}
							}

							return SeriesState.Copy;
						}
					}
				}

				return SeriesState.Copy;
			}

			/// <summary>
			/// Returns the next generated value. It returns NaN when the value is not finite or is
			/// not a valid month date.
			/// </summary>
			private double NextValue()
			{
				bool date1904 = this.Worksheet.ckd.Date1904;
				double value;
				if (SeriesState.Weekday == this.state)
				{
					double result;
					// The step offset counts workdays. Whole groups of 5 become weeks, and the
					// rest is added to the start weekday, rolling into the next week past 4. For
					// example, weekday 3 with offset 3 gives offset 6, then week + 1 and offset 1.
					double offset = ++this.counter * this.step;
					if (offset >= 0)
					{
						double weeks = System.Math.Floor(offset / 5);
						offset = offset - weeks * 5 + this.weekday;
						weeks += this.week;
						if (offset >= 5)
						{
							weeks++;
							offset -= 5;
						}

						result = weeks * 7 + offset + (this.intercept - System.Math.Floor(this.intercept)) - WeekdayOffset;
					}
					else
					{
						// Negative offsets are mirrored: whole weeks are taken away, and a weekday
						// below 0 borrows a week.
						offset = -offset;
						double weeks = System.Math.Floor(offset / 5);
						offset = -(offset - weeks * 5) + this.weekday;
						weeks = this.week - weeks;
						if (offset < 0)
						{
							weeks--;
							offset += 5;
						}

						result = weeks * 7 + offset + (this.intercept - System.Math.Floor(this.intercept)) - WeekdayOffset;
					}

					return result;
				}

				if (SpreadsheetGear.DataSeriesType.Growth != executor.type)
				{
					value = (++this.counter * this.step) + this.intercept;
				}
				else
				{
					value = this.intercept * this.step;
					this.step *= this.growthRatio;
				}

				if (!MathUtil.IsNormalOrZero(ref value))
				{
					return System.Double.NaN;
				}

				if (SeriesState.Monthly == this.state)
				{
					if (DateSerial.IsValid(value, date1904))
					{
						// The value is a month index. The day comes from the start date (at least
						// 1), or from the month's length when endOfMonth is set. The day is then
						// lowered toward 28 until FromDate accepts it. For example, day 31 into a
						// 30-day month falls to 30.
						int day = System.Math.Max(this.startDate.GetDay(), 1);
						int months = (int) System.Math.Round(value);
						int month = months % 12;
						int year = months / 12;
						if (this.endOfMonth)
						{
							day = DateSerial.DaysInMonth(month, year);
						}

						int serial = DateSerial.FromDate(year, month + 1, day, date1904, true);
						while (serial < 0 && day > 28)
						{
							day--;
							serial = DateSerial.FromDate(year, month + 1, day, date1904, true);
						}

						if (0 <= serial)
						{
							return serial + this.timeFraction;
						}
					}

					return System.Double.NaN;
				}

				if (!this.format.IsDateOrTime())
				{
					return MathUtil.Normalize(value);
				}

				// A backward time series that steps by -1/24 and passes zero wraps into the
				// previous day. For example, -1/24 becomes 23/24.
				if (0 > value && this.format.IsTime() && -0.041666666666666664 == this.step)
				{
					value += 1;
				}

				return value;
			}
		}
	}

	/// <summary>
	/// Holds a rectangle. Verify throws when an array formula or data table reaches outside it.
	/// </summary>
	private sealed class ArrayFormulaCheck
	{
		public int firstRow;
		public int firstColumn;
		public int lastRow;
		public int lastColumn;

		internal void Verify(꼖 engine, ref ArrayGuard guard)
		{
			FormulaCore.Formula2 formula = guard.GetFormula(engine);
			FormulaCore.Formula2.ArrayFormulaFlags flags = formula.GetArrayFormulaFlags();
			if (FormulaCore.Formula2.IsArrayOrDataTable(flags))
			{
				GridRect range = formula.GetRange();
				// The data table's range is tested without its first row and first column.
				if ((flags & FormulaCore.Formula2.ArrayFormulaFlags.DataTable) != 0)
				{
					int value;
					value = range.MinRow;
					range.MinRow = value + 1;
					value = range.MinColumn;
					range.MinColumn = value + 1;
				}

				if (!range.IsWithin(this.firstRow, this.firstColumn, this.lastRow, this.lastColumn))
				{
					throw new System.InvalidOperationException(
							"Operation is not valid for a partial array formula or data table.");
				}
			}
		}
	}

	private sealed partial class DeferredAction
	{
		public System.Action<BucketVisit> Callback;
		public BucketVisit Visit;
	}
}
