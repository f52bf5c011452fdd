/*
 * Builds auto-fill and series values for a worksheet and reads worksheet and chartsheet XML parts.
 * SeriesFiller collects seed cells through AddValue and ClassifyCell, then Prepare picks a fill
 * mode and works out a start value and a step, and NextValue turns those into each generated
 * value. The XML reader classes each hold an XmlPartReader and the target Worksheet, and their
 * ReadElement or ReadAttribute methods are passed as callbacks that route each element or
 * attribute to a worksheet setter or skip it. ArrayFormulaWriter keeps a rectangle and rejects
 * writes that would cover only part of an array formula or data table.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet
{
	private partial struct AutoFillSeries
	{
		private partial class SeriesFiller
		{
			private StringSlice buffer = StringSlice.Empty;

			/// <summary>
			/// Must run after every seed has gone through AddValue. While fillMode is Initial it
			/// chooses a mode and sets the fields NextValue reads: currentValue (start or
			/// intercept), maxValue (step, slope or growth power), skipped (steps already taken)
			/// and, for some modes, increment, startIndex, repeatCount and growthFactor. With a
			/// single seed, currentValue is moved one step back and skipped is 1, so NextValue's
			/// first count of 2 gives seed plus one step. Example: seed 5, step 1 gives
			/// currentValue 4, and the first output is 2*1+4 = 6.
			/// </summary>
			internal void Prepare(bool allowCopy)
			{
				if (!ascending)
				{
					// When filling toward lower positions, the count is measured from the current
					// position rather than from the start.
					targetCount = targetCount - position + 1;
				}
				if (fillMode == FillState.Initial)
				{
					// No numeric seed was added, so there is nothing to extend.
					if (values == null)
					{
						fillMode = FillState.Failed;
						return;
					}
					currentValue = values[0];
					maxValue = owner.step;
					skipped = values.Count;
					if (skipped == 1)
					{
						if (indices != null && owner.seriesType == SpreadsheetGear.DataSeriesType.DataSeriesLinear)
						{
							// A linear series from one seed is shifted back by the seed's offset
							// from position 1. Example: seed 10 at index 3 becomes 8.
							currentValue -= indices[0] - 1;
						}
						switch (owner.seriesType)
						{
						case SpreadsheetGear.DataSeriesType.AutoFill:
							if (dataSeriesType.IsDateFormat())
							{
								if (dataSeriesType.IsTimeFormat())
								{
									// Time-formatted seeds step by a fixed 1/24, and the sign
									// follows the fill direction.
									maxValue = (ascending ? 0.041666666666666664 : (-0.041666666666666664));
								}
							}
							else if (position > 1 && owner.seriesType == SpreadsheetGear.DataSeriesType.AutoFill)
							{
								// A lone plain number that does not sit at position 1 is continued
								// with the step. At position 1 it is copied only when the caller
								// allows copying.
								usedRegression = true;
							}
							else if (allowCopy)
							{
								fillMode = FillState.Copy;
							}
							currentValue -= maxValue;
							break;
						case SpreadsheetGear.DataSeriesType.Chronological:
							dateTimeParts.SetSerial(currentValue, GetSheet().Owner.Date1904);
							switch (owner.dateUnit)
							{
							case SpreadsheetGear.DataSeriesDate.Day:
								currentValue -= maxValue;
								break;
							case SpreadsheetGear.DataSeriesDate.Month:
								fillMode = FillState.Monthly;
								// Keeps the seed's time of day, rounded to whole seconds, so it
								// can be added back to each generated month date.
								increment = Math.Round((currentValue - Math.Floor(currentValue)) * 24.0 * 60.0 * 60.0) / 86400.0;
								// From here on the series is counted in months, and NextValue
								// converts each month index back into a date.
								currentValue = ToMonthIndex(ref dateTimeParts) - maxValue;
								break;
							case SpreadsheetGear.DataSeriesDate.Weekday:
								// Only values in [0,1) or valid dates are filled by weekdays.
								// Anything else falls through to a plain day step.
								if ((currentValue >= 0.0 && currentValue < 1.0) || DateParts.IsValidDate(currentValue, GetSheet().Owner.Date1904))
								{
									// The added constant shifts the value before it is split into
									// a week number (startIndex) and a day within the week
									// (repeatCount). NextValue subtracts the same constant.
									currentValue += 7000005.0;
									fillMode = FillState.Weekdays;
									startIndex = (int)(currentValue / 7.0);
									repeatCount = (int)currentValue % 7;
									// Days 5 and 6 of the week are moved to day 4 of the same week
									// when stepping forward, or to day 0 of the next week when
									// stepping back, so the series starts from a weekday.
									if (repeatCount > 4)
									{
										if (maxValue >= 0.0)
										{
											repeatCount = 4;
										}
										else
										{
											repeatCount = 0;
											startIndex++;
										}
									}
									// Weekday counts start from zero, because NextValue adds whole
									// steps on top of startIndex and repeatCount.
									skipped = 0;
								}
								else
								{
									currentValue -= maxValue;
								}
								break;
							case SpreadsheetGear.DataSeriesDate.Year:
								fillMode = FillState.Monthly;
								increment = Math.Round((currentValue - Math.Floor(currentValue)) * 24.0 * 60.0 * 60.0) / 86400.0;
								// Years are filled as months, so the step is scaled to twelve
								// months per year.
								maxValue *= 12.0;
								currentValue = ToMonthIndex(ref dateTimeParts) - maxValue;
								break;
							}
							break;
						default:
							currentValue -= maxValue;
							break;
						}
					}
					else
					{
						// For several date seeds, checks whether they share a day of month (or all
						// fall on month ends) and a constant month gap. If they do, they are
						// filled by months. Otherwise they must have a constant serial difference,
						// or the seeds are copied.
						if (!owner.trend && dataSeriesType.IsDateFormat())
						{
							bool date1904 = GetSheet().Owner.Date1904;
							dateTimeParts.SetSerial(values[0], date1904);
							DateParts next = default(DateParts);
							next.SetSerial(values[1], date1904);
							int monthStep = 0;
							int dayDifference = next.GetDay() - dateTimeParts.GetDay();
							allEndOfMonth = next.IsLastDayOfMonth() && dateTimeParts.IsLastDayOfMonth();
							if (allEndOfMonth)
							{
								// Month-end seeds such as the last days of two months of different
								// length count as the same day, so the month gap is still
								// measured.
								dayDifference = 0;
							}
							double valueDifference = next.GetValue() - dateTimeParts.GetValue();
							if (dayDifference == 0)
							{
								monthStep = ToMonthIndex(ref next) - ToMonthIndex(ref dateTimeParts);
							}
							for (int i = 2; i < values.Count; i++)
							{
								int previousMonth = ToMonthIndex(ref next);
								int previousDay = next.GetDay();
								double previousValue = next.GetValue();
								next.SetSerial(values[i], date1904);
								if (monthStep != 0)
								{
									// The month pattern still holds for this seed, so the
									// constant-difference check is skipped for it.
									if ((next.GetDay() == previousDay || (allEndOfMonth && next.IsLastDayOfMonth())) && ToMonthIndex(ref next) - previousMonth == monthStep)
									{
										continue;
									}
									monthStep = 0;
								}
								if (next.GetValue() - previousValue != valueDifference)
								{
									// Seeds that fit neither a month pattern nor an equal spacing
									// are repeated as they are.
									fillMode = FillState.Copy;
									return;
								}
							}
							if (monthStep != 0)
							{
								for (int j = 0; j < values.Count; j++)
								{
									next.SetSerial(values[j], date1904);
									// Replaces the date serials with month indices so the linear
									// fit below works in months.
									values[j] = ToMonthIndex(ref next);
								}
								fillMode = FillState.Monthly;
							}
						}
						if (owner.seriesType == SpreadsheetGear.DataSeriesType.Growth)
						{
							for (int k = 0; k < values.Count; k++)
							{
								// A growth series is fitted on logarithms, so the linear fit gives
								// the log of the ratio and of the scale.
								values[k] = Math.Log(values[k]);
							}
						}
						// Fits values against their recorded positions. The slope goes into
						// maxValue and the intercept into currentValue.
						MathFunctions.LinearFit(indices, values, out maxValue, out currentValue);
						if (owner.seriesType == SpreadsheetGear.DataSeriesType.Growth)
						{
							maxValue = Math.Exp(maxValue);
							// Turns the log fit back into a ratio. currentValue is held one ratio
							// lower here, and the Growth block below adds the ratio back. Example:
							// seeds 2 and 4 at indices 1 and 2 give ratio 2 and scale 1, so
							// currentValue is 0 here and 2 after that block.
							currentValue = Math.Exp(currentValue) * maxValue - maxValue;
						}
						else if (owner.seriesType == SpreadsheetGear.DataSeriesType.AutoFill && position != indices.Count)
						{
							// When the fill position differs from the seed count, the seeds are
							// also fitted against the plain positions 1..n, and the fit that lies
							// closer to the seeds on more of them is kept.
							List<int> positions = new List<int>(indices.Count);
							for (int l = 1; l <= indices.Count; l++)
							{
								positions.Add(l);
							}
							MathFunctions.LinearFit(positions, values, out double altSlope, out double altIntercept);
							int fitWins = 0;
							int altWins = 0;
							bool fitIsWhole = Math.Floor(maxValue) == maxValue && Math.Floor(currentValue) == currentValue;
							bool altIsWhole = Math.Floor(altSlope) == altSlope && Math.Floor(altIntercept) == altIntercept;
							for (int m = 0; m < positions.Count; m++)
							{
								double fitted = currentValue + indices[m] * maxValue;
								double alternative = altIntercept + positions[m] * altSlope;
								double actual = values[m];
								if (MathFunctions.IsFinite(ref fitted))
								{
									if (MathFunctions.IsFinite(ref alternative))
									{
										// A negative difference means the position-based fit is
										// closer for this seed. On an exact tie, each fit whose
										// slope and intercept are both whole numbers gets the
										// point.
										double difference = Math.Abs(fitted - actual) - Math.Abs(alternative - actual);
										if (difference < 0.0)
										{
											fitWins++;
										}
										else if (difference > 0.0)
										{
											altWins++;
										}
										else
										{
											if (fitIsWhole)
											{
												fitWins++;
											}
											if (altIsWhole)
											{
												altWins++;
											}
										}
									}
									else
									{
										// A fit that gives a finite value beats one that does not.
										fitWins++;
									}
								}
								else if (MathFunctions.IsFinite(ref alternative))
								{
									altWins++;
								}
							}
							usedRegression = true;
							if (altWins > fitWins)
							{
								maxValue = altSlope;
								currentValue = altIntercept;
							}
							else
							{
								// The original positions are kept, and counting resumes from the
								// fill position.
								keepPositions = true;
								skipped = position;
							}
						}
						// A fit that produces an infinite or NaN slope or intercept cannot drive
						// the fill.
						if (!MathFunctions.IsFinite(ref maxValue) || !MathFunctions.IsFinite(ref currentValue))
						{
							fillMode = FillState.Failed;
							return;
						}
					}
					if (owner.trend)
					{
						// Trend fills count from the fitted intercept, so no steps are treated as
						// already taken.
						skipped = 0;
					}
					if (owner.seriesType == SpreadsheetGear.DataSeriesType.Growth)
					{
						currentValue += maxValue;
						growthFactor = maxValue;
						// NextValue multiplies currentValue by maxValue and then multiplies
						// maxValue by growthFactor. Raising the ratio to skipped makes the first
						// output come one step after the seeds. In the 2, 4 example: skipped 2
						// gives maxValue 4, and the first value is 2*4 = 8.
						maxValue = MathFunctions.Power(maxValue, skipped);
					}
				}
				else if (owner.seriesType == SpreadsheetGear.DataSeriesType.Chronological)
				{
					// A chronological series needs a numeric seed, so any other starting state
					// fails.
					fillMode = FillState.Failed;
				}
			}

			/// <summary>
			/// Counts months from year zero, so consecutive months differ by 1 across year ends.
			/// Example: year 10, month 3 gives 10*12+2 = 122.
			/// </summary>
			internal static int ToMonthIndex(ref DateParts date)
			{
				return date.GetYear() * 12 + date.GetMonth() - 1;
			}

			/// <summary>
			/// Lists are created on the first call. Positions are recorded next to each value only
			/// for AutoFill or trend fills, because only those fits use indices.
			/// </summary>
			internal void AddValue(double value)
			{
				if (values == null)
				{
					values = new List<double>();
					if (owner.seriesType == SpreadsheetGear.DataSeriesType.AutoFill || owner.trend)
					{
						indices = new List<int>();
					}
				}
				values.Add(value);
				if (indices != null)
				{
					indices.Add(position);
				}
			}

			/// <summary>
			/// Decides how one seed cell takes part in a fill. Empty or non-numeric cells are
			/// copied, numbers and logicals start a numeric series (Initial), text holding an
			/// integer returns Done with the prefix, number and its span, and text found in a
			/// custom list returns Pending with that list and index. Outputs are reset first so
			/// every return path leaves them defined.
			/// </summary>
			private FillState ClassifyCell(CellEvaluator evaluator, ref CellEvaluator.CellCursor cursor, ref CellEvaluator.RunInfo info, ref StringSlice prefix, out int numberStart, out int numberLength, out long number, out List<string> customList, out int listIndex)
			{
				numberStart = 0;
				numberLength = 0;
				number = 0L;
				customList = null;
				listIndex = 0;
				if (info.IsEmpty())
				{
					return FillState.Copy;
				}
				if (cursor.NeedsCalculation())
				{
					// An AutoFill copies a cell that still needs calculating instead of evaluating
					// it. Other series types calculate it and refresh the run info before reading
					// its kind.
					if (owner.seriesType == SpreadsheetGear.DataSeriesType.AutoFill)
					{
						return FillState.Copy;
					}
					cursor.Calculate(evaluator);
					evaluator.Refresh(cursor.dti, ref cursor, ref info);
				}
				switch (info.GetKind())
				{
				case CellKind.Number:
				case CellKind.Logical:
					return FillState.Initial;
				case CellKind.Text:
					break;
				default:
					return FillState.Copy;
				}
				if (owner.seriesType != SpreadsheetGear.DataSeriesType.AutoFill)
				{
					// Only AutoFill can continue a series from text, so text seeds make other
					// series types fail.
					return FillState.Failed;
				}
				StringSlice text = info.GetText(evaluator, ref cursor, ref GetSheet().Book.scratchBuffer, false);
				NumberParser parser = new NumberParser(GetSheet().GetFormatProvider(), text, 0, text.GetLength());
				int start = parser.SkipWhitespace();
				// A leading integer counts only when it ends the text or is followed by a space.
				// numberLength is set only when nothing but whitespace follows. Otherwise it stays
				// 0, and the prefix becomes the text before the number plus the text after it.
				if (parser.TryParseInteger(out number) && (parser.AtEnd() || parser.Current() == ' '))
				{
					int end = parser.Position();
					parser.SkipWhitespace();
					if (parser.AtEnd())
					{
						numberLength = end - start;
					}
					else
					{
						parser.SetPosition(end);
					}
					prefix.Assign(ref text, 0, numberStart = start);
					parser.CopyRest(ref prefix);
					return FillState.Done;
				}
				// Otherwise the text is scanned from the end for a trailing digit run, skipping
				// trailing whitespace and stopping at the first other character. Example: "Item
				// 12" gives numberStart 5, number 12 and prefix "Item ".
				for (int last = text.GetLength() - 1; last >= 0; last--)
				{
					char c = text.GetChar(last);
					if (CharClass.IsDigit(c))
					{
						numberStart = last;
						while (numberStart > 0 && CharClass.IsDigit(text.GetChar(numberStart - 1)))
						{
							numberStart--;
						}
						parser = new NumberParser(GetSheet().GetFormatProvider(), text, numberStart, last + 1);
						if (parser.TryParseInteger(out number))
						{
							numberLength = parser.Position() - numberStart;
							prefix.Assign(ref text, 0, numberStart);
							return FillState.Done;
						}
					}
					else if (!char.IsWhiteSpace(c))
					{
						break;
					}
				}
				if (text.GetLength() != 0)
				{
					// Text with no usable number can still continue a custom list, such as a list
					// of names, starting from the matching entry.
					GetSheet().GetCustomLists().Find(ref text, out customList, out listIndex);
					if (customList != null)
					{
						prefix.Assign(ref text);
						return FillState.Pending;
					}
				}
				return FillState.Copy;
			}

			/// <summary>
			/// Produces the next value of the prepared series, or NaN when it cannot be formed.
			/// Each call advances skipped for additive modes, or multiplies the growth power, so
			/// calls must be made in fill order.
			/// </summary>
			private double NextValue()
			{
				bool date1904 = GetSheet().Owner.Date1904;
				if (fillMode == FillState.Weekdays)
				{
					int count = ++skipped;
					double days = count * maxValue;
					double result;
					if (days >= 0.0)
					{
						// Splits the step count into whole five-day weeks plus leftover weekdays,
						// then carries into the next week when the leftover passes the last
						// weekday. Example: starting on day 4 with step 1 gives days 1+4 = 5,
						// which moves to day 0 of the next week, skipping two days.
						double weeks = Math.Floor(days / 5.0);
						days = days - weeks * 5.0 + repeatCount;
						weeks += startIndex;
						if (days >= 5.0)
						{
							weeks += 1.0;
							days -= 5.0;
						}
						// Adds back the seed's fractional part and removes the offset added in
						// Prepare.
						result = weeks * 7.0 + days + (currentValue - Math.Floor(currentValue)) - 7000005.0;
					}
					else
					{
						// Mirrors the forward case, borrowing a week when the day would fall
						// before day 0.
						days = 0.0 - days;
						double weeksBack = Math.Floor(days / 5.0);
						days = 0.0 - (days - weeksBack * 5.0) + repeatCount;
						weeksBack = startIndex - weeksBack;
						if (days < 0.0)
						{
							weeksBack -= 1.0;
							days += 5.0;
						}
						result = weeksBack * 7.0 + days + (currentValue - Math.Floor(currentValue)) - 7000005.0;
					}
					return result;
				}
				double value;
				if (owner.seriesType != SpreadsheetGear.DataSeriesType.Growth)
				{
					int count = ++skipped;
					// Additive modes use count*step plus the shifted start, so values do not drift
					// from repeated addition.
					value = count * maxValue + currentValue;
				}
				else
				{
					value = currentValue * maxValue;
					maxValue *= growthFactor;
				}
				if (!MathFunctions.IsFinite(ref value))
				{
					return double.NaN;
				}
				if (fillMode == FillState.Monthly)
				{
					if (DateParts.IsValidDate(value, date1904))
					{
						// currentValue holds a month index here. The seed's day of month is
						// reused, or the month's last day when all seeds were month ends.
						int day = Math.Max(dateTimeParts.GetDay(), 1);
						int months = (int)Math.Round(value);
						int month = months % 12;
						int year = months / 12;
						if (allEndOfMonth)
						{
							day = DateParts.DaysInMonth(month, year);
						}
						int serial = DateParts.ToSerial(year, month + 1, day, date1904, true);
						// Days past the end of a shorter month are reduced one at a time until the
						// date converts, stopping at 28. Example: day 31 into a 30-day month
						// becomes 30.
						while (serial < 0 && day > 28)
						{
							day--;
							serial = DateParts.ToSerial(year, month + 1, day, date1904, true);
						}
						if (serial >= 0)
						{
							return serial + increment;
						}
					}
					return double.NaN;
				}
				if (!dataSeriesType.IsDateFormat())
				{
					// Plain numbers are rounded to 15 digits, which hides binary rounding noise
					// from repeated steps.
					return MathFunctions.Round15(value);
				}
				// A backward time fill that goes below zero is wrapped forward by one whole unit.
				if (value < 0.0 && dataSeriesType.IsTimeFormat() && maxValue == -0.041666666666666664)
				{
					value += 1.0;
				}
				return value;
			}

			/// <summary>
			/// Fill state of a SeriesFiller. Copy repeats seeds, Initial marks numeric seeds still
			/// to be prepared, Monthly and Weekdays are date modes set by Prepare, Done and Pending
			/// are ClassifyCell results for text with a number or a custom-list entry, and Failed
			/// stops the fill.
			/// </summary>
			private enum FillState : byte
			{
				Copy,
				Initial,
				Monthly,
				Weekdays,
				Done,
				Pending,
				Failed
			}

			private enum FillKind : byte
			{
				First,
				Second,
				Third,
				Fourth
			}
		}

		internal enum AutoFillDirection
		{
			Down,
			Right,
			Up,
			Left
		}
	}

	/// <summary>
	/// The four fields are the inclusive rows and columns of the area being written, and
	/// VerifyNotPartial compares each cell's array range with them.
	/// </summary>
	private sealed class ArrayFormulaWriter
	{
		public int rowStart;

		public int columnStart;

		public int rowEnd;

		public int columnEnd;

		/// <summary>
		/// Returns without action for cells that are not part of an array. A data table's range is
		/// first grown by one row and one column. If the range is not wholly inside the area, an
		/// InvalidOperationException is thrown.
		/// </summary>
		internal void VerifyNotPartial(坪 context, ref CellValue2 cell)
		{
			FormulaTokens.ArgumentInfo info = cell.GetArgumentInfo(context);
			FormulaTokens.ArgumentInfo.NodeState state = info.GetState();
			if (!FormulaTokens.ArgumentInfo.IsArray(state))
			{
				return;
			}
			global::CellRange range = info.GetRange();
			if ((state & FormulaTokens.ArgumentInfo.NodeState.DataTable) != 0)
			{
				int last = range.GetLastColumn();
				range.SetLastColumn(last + 1);
				last = range.GetLastRow();
				range.SetLastRow(last + 1);
			}
			if (!range.IsWithin(rowStart, columnStart, rowEnd, columnEnd))
			{
				throw new InvalidOperationException("Operation is not valid for a partial array formula or data table.");
			}
		}
	}

	private sealed class ChartsheetReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// Handles one child element of a chartsheet part. Known but unused elements are skipped,
		/// and any unknown element goes to ReadUnexpectedElement.
		/// </summary>
		internal void ReadElement()
		{
			switch (reader.GetElementName())
			{
			case "sheetPr":
				sheet.SetHeader(reader);
				break;
			case "sheetViews":
				sheet.ReadChartSheetViews(reader);
				break;
			case "sheetProtection":
				sheet.SetProtection(reader);
				break;
			case "customSheetViews":
				reader.SkipElement();
				break;
			case "pageMargins":
				sheet.SetPageMargins(reader);
				break;
			case "pageSetup":
				sheet.GetPageSetUp().ReadPageSetup(reader);
				break;
			case "headerFooter":
				sheet.GetPageSetUp().ReadHeaderFooter(reader);
				break;
			case "drawing":
				sheet.SetDrawing(reader);
				break;
			case "legacyDrawing":
			case "legacyDrawingHF":
			case "picture":
			case "webPublishItems":
			case "extLst":
				reader.SkipElement();
				break;
			default:
				reader.ReadUnexpectedElement();
				break;
			}
		}
	}

	private sealed class WorksheetChildReader
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		public WorkbookReader.LoadFlags options;

		/// <summary>
		/// Handles one child element of a worksheet part. The load flags decide whether cell values
		/// and formatting-related parts are kept.
		/// </summary>
		internal void ReadElement()
		{
			switch (reader.GetElementName())
			{
			case "sheetPr":
				sheet.ReadSheetProperties(reader);
				break;
			case "dimension":
				sheet.SetDimension(reader);
				break;
			case "sheetViews":
				sheet.ReadSheetViews(reader);
				break;
			case "sheetFormatPr":
				sheet.ReadSheetFormat(reader);
				break;
			case "cols":
				sheet.ReadColumns(reader);
				break;
			case "sheetData":
				// A self-closing sheetData has no rows, so the data read and TrimColumns run only
				// when the element has content.
				if (!reader.GetXmlReader().IsEmptyElement)
				{
					sheet.ReadSheetData(reader, (options & WorkbookReader.LoadFlags.Values) != 0);
					sheet.TrimColumns();
				}
				break;
			case "sheetCalcPr":
			case "protectedRanges":
			case "scenarios":
			case "customSheetViews":
				reader.SkipElement();
				break;
			case "sheetProtection":
				sheet.SetSheetProtection(reader);
				break;
			case "autoFilter":
				// autoFilter is loaded only when auto filters are enabled workbook-wide, and is
				// skipped otherwise.
				if (WorkbookCore.AutoFilterEnabled)
				{
					sheet.SetAutoFilter(reader);
					break;
				}
				reader.SkipElement();
				break;
			case "sortState":
			case "dataConsolidate":
				reader.SkipElement();
				break;
			case "mergeCells":
				sheet.ReadMergeCells(reader);
				break;
			case "phoneticPr":
				reader.SkipElement();
				break;
			case "conditionalFormatting":
				sheet.mergeCells.Read(reader, (options & WorkbookReader.LoadFlags.Formatting) != 0);
				break;
			case "dataValidations":
				sheet.dataValidations.Read(reader, (options & WorkbookReader.LoadFlags.Formatting) != 0);
				break;
			case "hyperlinks":
				sheet.noteTable.Read(reader);
				break;
			case "printOptions":
				sheet.GetPageSetUp().ReadPrintOptions(reader);
				break;
			case "pageMargins":
				sheet.SetPageMargins(reader);
				break;
			case "pageSetup":
				sheet.GetPageSetUp().ReadPageSetup(reader);
				break;
			case "headerFooter":
				sheet.GetPageSetUp().ReadHeaderFooter(reader);
				break;
			case "rowBreaks":
				sheet.printOptions.Read(reader, true);
				break;
			case "colBreaks":
				sheet.viewSettings.Read(reader, false);
				break;
			case "customProperties":
			case "cellWatches":
			case "ignoredErrors":
			case "smartTags":
				reader.SkipElement();
				break;
			case "drawing":
				sheet.SetDrawing(reader);
				break;
			case "legacyDrawing":
			case "legacyDrawingHF":
			case "picture":
			case "oleObjects":
			case "controls":
			case "webPublishItems":
			case "tableParts":
				reader.SkipElement();
				break;
			case "extLst":
				sheet.ReadExtensionsList(reader);
				break;
			default:
				reader.ReadUnexpectedElement();
				break;
			}
		}
	}

	private sealed class ExtLstReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// A new ExtensionUriReader is made for each element. Only an ext whose uri attribute
		/// matches the one recognised identifier has its children read, in the X14Main namespace.
		/// </summary>
		internal void ReadElement()
		{
			ExtensionUriReader uriReader = new ExtensionUriReader();
			uriReader.owner = this;
			if (reader.GetElementName() == "ext")
			{
				uriReader.extensionKind = ReadMode.Ignore;
				reader.ReadAttributes(new XmlCallback(uriReader.ReadAttribute));
				if (uriReader.extensionKind == ReadMode.ConditionalFormattings)
				{
					reader.ReadChildren(XmlNamespaces.X14Main, new XmlCallback(ReadExtensionElement));
					return;
				}
				reader.SkipElement();
				return;
			}
			reader.ReadUnexpectedElement();
		}

		/// <summary>
		/// Only conditionalFormattings inside a recognised extension is loaded, and any other child
		/// is skipped.
		/// </summary>
		internal void ReadExtensionElement()
		{
			if (reader.GetElementName() == "conditionalFormattings")
			{
				sheet.mergeCells.ReadExtended(reader);
				return;
			}
			reader.SkipUnknownElement();
		}
	}

	private sealed class ExtensionUriReader
	{
		/// <summary>
		/// Set to Ignore by the caller before the attributes are read, and changed only when the
		/// uri matches.
		/// </summary>
		public ReadMode extensionKind;

		public ExtLstReadState owner;

		internal void ReadAttribute()
		{
			string text = owner.reader.GetAttributeName();
			if (text == "uri")
			{
				text = owner.reader.GetAttributeValue();
				if (text == "{78C0D931-6437-407d-A8EE-F0AAD7539E65}")
				{
					extensionKind = ReadMode.ConditionalFormattings;
					return;
				}
				owner.reader.SkipAttribute();
				return;
			}
			owner.reader.SkipUnknownAttribute();
		}
	}

	private sealed class SheetPropertiesReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// The codeName is stored only when the workbook reads VBA. published is accepted without
		/// storing anything.
		/// </summary>
		internal void ReadAttribute()
		{
			string text = reader.GetAttributeName();
			if (text == "published")
			{
				return;
			}
			if (text == "codeName")
			{
				if (sheet.Book.ReadVBA)
				{
					sheet.SheetName.Assign(reader.GetAttributeValue());
				}
			}
			else
			{
				reader.SkipUnknownAttribute();
			}
		}

		internal void ReadElement()
		{
			if (reader.GetElementName() == "tabColor")
			{
				sheet.Protection = reader.GetColorValue(false, false);
				return;
			}
			reader.SkipUnknownElement();
		}
	}

	private sealed class SheetPrChildReader
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// The listed sync, published, filterMode and calculation attributes are accepted without
		/// storing anything, and the rest are skipped as unknown.
		/// </summary>
		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "transitionEvaluation":
				sheet.isRightToLeft = reader.GetBooleanValue();
				break;
			case "transitionEntry":
				sheet.isCompact = reader.GetBooleanValue();
				break;
			case "codeName":
				if (sheet.Book.ReadVBA)
				{
					sheet.SheetName.Assign(reader.GetAttributeValue());
				}
				break;
			case "syncHorizontal":
			case "syncVertical":
			case "syncRef":
			case "published":
			case "filterMode":
			case "enableFormatConditionsCalculation":
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}

		internal void ReadElement()
		{
			switch (reader.GetElementName())
			{
			case "tabColor":
				sheet.Protection = reader.GetColorValue(false, false);
				break;
			case "outlinePr":
				sheet.ReadOutlineProperties(reader);
				break;
			case "pageSetUpPr":
				sheet.ReadPageSetUpProperties(reader);
				break;
			default:
				reader.SkipUnknownElement();
				break;
			}
		}
	}

	private sealed class PageSetUpPrReader
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "autoPageBreaks":
				sheet.isSelected = reader.GetBooleanValue();
				break;
			case "fitToPage":
				sheet.GetPageSetUp().FitToPagesEnabled = reader.GetBooleanValue();
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}
	}

	private sealed class OutlinePrReader
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "applyStyles":
				sheet.windowOptions.HasOutline = reader.GetBooleanValue();
				break;
			case "summaryBelow":
				sheet.windowOptions.SummaryRowBelow = reader.GetBooleanValue();
				break;
			case "summaryRight":
				sheet.windowOptions.SummaryColumnRight = reader.GetBooleanValue();
				break;
			case "showOutlineSymbols":
				sheet.sheetOptions.SetShowOutlineSymbols(reader.GetBooleanValue());
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}
	}

	private sealed class SheetProtectionReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// Collects password hash parts while attributes are read, so they are all available once
		/// the element's attributes are done.
		/// </summary>
		public ushort passwordHash;

		public string algorithmName;

		public byte[] hashValue;

		public byte[] saltValue;

		public uint spinCount;

		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "password":
				// Any password attribute marks the sheet as protected, whatever the value of the
				// content or sheet attributes.
				sheet.IsFrozen = true;
				passwordHash = XmlPartReader.ParseLegacyPasswordHash(reader.GetAttributeValue());
				break;
			case "content":
			case "sheet":
				sheet.IsFrozen = reader.GetBooleanValue();
				break;
			case "algorithmName":
				algorithmName = reader.GetStringValue();
				break;
			case "hashValue":
				// Convert.FromBase64String throws FormatException on text that is not valid
				// Base64, and that error propagates out of the read.
				hashValue = Convert.FromBase64String(reader.GetAttributeValue());
				break;
			case "saltValue":
				saltValue = Convert.FromBase64String(reader.GetAttributeValue());
				break;
			case "spinCount":
				spinCount = reader.GetUIntValue();
				break;
			case "objects":
			case "scenarios":
			case "formatCells":
			case "formatColumns":
			case "formatRows":
			case "insertColumns":
			case "insertRows":
			case "insertHyperlinks":
			case "deleteColumns":
			case "deleteRows":
			case "selectLockedCells":
			case "sort":
			case "autoFilter":
			case "pivotTables":
			case "selectUnlockedCells":
				// Permission attributes are consumed but not stored.
				reader.SkipAttribute();
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}
	}

	private sealed class AutoFilterReader
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		internal void ReadAttribute()
		{
			if (reader.GetAttributeName() == "ref")
			{
				// The ref range creates the filter object that later filterColumn elements are
				// read into, so ref must be read before the children.
				reader.GetRangeValue(out global::CellRange range);
				sheet.drawingLayer = new AutoFilterImpl(sheet, range);
				return;
			}
			reader.SkipUnknownAttribute();
		}

		internal void ReadElement()
		{
			switch (reader.GetElementName())
			{
			case "filterColumn":
				sheet.drawingLayer.ReadFilterColumn(reader);
				break;
			case "sortState":
			case "extLst":
				reader.SkipElement();
				break;
			default:
				reader.SkipUnknownElement();
				break;
			}
		}
	}

	private sealed class PageMarginsReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "left":
				sheet.GetPageSetUp().LeftMarginInches = reader.GetDoubleValue();
				break;
			case "right":
				sheet.GetPageSetUp().RightMarginInches = reader.GetDoubleValue();
				break;
			case "top":
				sheet.GetPageSetUp().TopMarginInches = reader.GetDoubleValue();
				break;
			case "bottom":
				sheet.GetPageSetUp().BottomMarginInches = reader.GetDoubleValue();
				break;
			case "header":
				sheet.GetPageSetUp().HeaderMarginInches = reader.GetDoubleValue();
				break;
			case "footer":
				sheet.GetPageSetUp().FooterMarginInches = reader.GetDoubleValue();
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}
	}

	private sealed class DrawingReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		internal void ReadAttribute()
		{
			if (reader.GetAttributeName() == "id")
			{
				string relationshipId = reader.GetAttributeValue();
				if (sheet.Book.ReadObjects)
				{
					// The id is a relationship id. The related drawing part is opened only when
					// objects are loaded, and the using block disposes its reader afterwards.
					XmlPartReader drawingReader = reader.OpenRelationship(relationshipId);
					using (drawingReader)
					{
						DrawingSupport.DrawingObject.DrawingList.DrawingRenderer.Load(sheet.GetCachedNotifier(), drawingReader);
					}
				}
			}
			else
			{
				reader.SkipUnknownAttribute();
			}
		}
	}

	private sealed class SheetViewsReadState
	{
		public XmlPartReader reader;

		public int viewIndex;

		public Worksheet sheet;

		internal void ReadElement()
		{
			switch (reader.GetElementName())
			{
			case "sheetView":
				// Each sheetView fills the next window info in order. Views beyond the existing
				// window count are not read into any window.
				if (viewIndex < sheet.windowInfos.GetCount())
				{
					sheet.windowInfos.Get(viewIndex++).Read(reader);
				}
				break;
			case "extLst":
				reader.SkipElement();
				break;
			default:
				reader.SkipUnknownElement();
				break;
			}
		}
	}

	private sealed class SheetFormatReadState
	{
		public XmlPartReader reader;

		public bool defaultWidthSet;

		public Worksheet sheet;

		public ColumnFlags2 widthFlags;

		public ExtendedColumnFlags rowFlags;

		/// <summary>
		/// The width attributes depend on order. Once defaultColWidth is set, a later baseColWidth
		/// is ignored, but a defaultColWidth read after baseColWidth replaces it.
		/// </summary>
		internal void ReadAttribute()
		{
			switch (reader.GetAttributeName())
			{
			case "baseColWidth":
				if (defaultWidthSet)
				{
					break;
				}
				// Column widths are stored in 1/256 units with a fixed padding added. Example:
				// base 8 gives round(9.42578125*256) = 2413.
				sheet.ColumnFormats.SetDefault((int)Math.Round((reader.GetDoubleValue() + 1.42578125) * 256.0));
				sheet.hasSelectionRange = true;
				break;
			case "defaultColWidth":
			{
				int width = (int)Math.Round(reader.GetDoubleValue() * 256.0);
				if (width != 0)
				{
					sheet.ColumnFormats.SetDefault(width);
					sheet.hasSelectionRange = true;
					defaultWidthSet = true;
					break;
				}
				// A default width of zero stores nothing and only marks default columns as hidden.
				widthFlags |= ColumnFlags2.Hidden;
				break;
			}
			case "defaultRowHeight":
			{
				// Row heights are stored in twentieths. Example: 15 gives 300, and zero marks rows
				// hidden instead.
				int height = (int)Math.Round(reader.GetDoubleValue() * 20.0);
				if (height != 0)
				{
					sheet.ColumnFlags.SetDefault(height);
					break;
				}
				rowFlags |= ExtendedColumnFlags.Hidden;
				break;
			}
			case "customHeight":
				if (reader.GetBooleanValue())
					rowFlags |= ExtendedColumnFlags.CustomHeight;
				break;
			case "zeroHeight":
				if (reader.GetBooleanValue())
					rowFlags |= ExtendedColumnFlags.Hidden;
				break;
			case "thickTop":
				if (reader.GetBooleanValue())
					rowFlags |= ExtendedColumnFlags.BestFit;
				break;
			case "thickBottom":
				if (reader.GetBooleanValue())
					rowFlags |= ExtendedColumnFlags.Phonetic;
				break;
			case "outlineLevelRow":
				// The level is range-checked from 0 to 7, but only the fact that outlining is
				// present is recorded.
				reader.ReadRangedValue(0, 7);
				sheet.windowOptions.SetRowOutlined(true);
				break;
			case "outlineLevelCol":
				reader.ReadRangedValue(0, 7);
				sheet.windowOptions.SetColumnOutlined(true);
				break;
			default:
				reader.SkipUnknownAttribute();
				break;
			}
		}
	}

	private sealed class ColumnsReadState
	{
		public XmlPartReader reader;

		public Worksheet sheet;

		/// <summary>
		/// The first column after the last col element read. Gaps before the next element are reset
		/// to the default style.
		/// </summary>
		public int nextColumn;

		internal void ReadElement()
		{
			if (reader.GetElementName() == "col")
			{
				ColumnReader column = new ColumnReader();
				column.Context = this;
				// -1 marks min, max and width as absent until ReadAttribute sets them.
				column.MinColumn = -1;
				column.MaxColumn = -1;
				column.Width = -1;
				column.Flags = 0;
				column.StyleIndex = 0;
				reader.ReadAttributes(new XmlCallback(column.ReadAttribute));
				SheetBounds.CheckColumns(column.MinColumn, column.MaxColumn);
				// A zero width means a hidden column. The width is reset to -1 so no width is
				// stored.
				if (column.Width == 0)
				{
					column.Flags |= ColumnFlags2.Hidden;
					column.Width = -1;
				}
				StyleFormat style = reader.GetLoadContext().Styles.CellFormats.Get(column.StyleIndex);
				if (column.MinColumn > nextColumn)
				{
					sheet.cellStyles.SetRange(nextColumn, column.MinColumn - 1, sheet.cellStyles.GetDefault());
				}
				// A col element ending at the last column index sets the sheet's default style
				// rather than a range style.
				if (column.MaxColumn == 16383)
				{
					sheet.cellStyles.SetDefault(style);
				}
				else
				{
					sheet.cellStyles.SetRange(column.MinColumn, column.MaxColumn, style);
				}
				// Widths and flags are stored only where they differ from the sheet defaults,
				// which keeps the ranges sparse.
				if (column.Width > 0 && column.Width != sheet.ColumnFormats.GetDefault())
				{
					sheet.ColumnFormats.SetRange(column.MinColumn, column.MaxColumn, column.Width);
				}
				if (column.Flags != sheet.GetDefaultColumnFlags())
				{
					sheet.columnFlags.SetRange(column.MinColumn, column.MaxColumn, (ushort)column.Flags);
				}
				nextColumn = column.MaxColumn + 1;
				return;
			}
			reader.SkipUnknownElement();
		}
	}

	private sealed partial class ColumnReader
	{
		/// <summary>
		/// Holds the attributes of one col element while ReadAttribute runs. MinColumn, MaxColumn
		/// and Width stay -1 when their attributes are missing.
		/// </summary>
		public int MinColumn;

		public int MaxColumn;

		public int Width;

		public int StyleIndex;

		public ColumnFlags2 Flags;

		public ColumnsReadState Context;
	}
}
