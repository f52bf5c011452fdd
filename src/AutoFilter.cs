/*
 * Implements the gradient fill objects of a color filter criterion and the dynamic filter
 * criterion. A gradient wrapper checks, before every read or write, that the interior still holds
 * a gradient of its own pattern, and it makes each change inside a callback passed to bxy.査 that
 * receives the interior. A color stop keeps only its gradient and an index, so it revalidates on
 * each access, and Delete detaches it. CriteriaList holds a dynamic criterion with start and end
 * values: 浜 recomputes those values from the current date or a column average, 测 tests a cell
 * value against them, and the other members copy, read and write the criterion.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class Worksheet : 戅, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<Worksheet>
{
	internal partial class AutoFilter : IAutoFilter
	{
		internal partial class Filter : SpreadsheetGear.IFilter
		{
			internal partial class ColorCriteria : FilterCriteria, sg_琑, IInterior
			{
				internal abstract partial class Gradient : IGradient, IColorStops
				{
					/// <summary>
					/// Validates first, then inside the write callback asks the gradient data for
					/// an index for this position and passes that index back to it. The index is
					/// captured from the callback, so the returned stop wraps that index and stays
					/// -1 if the callback never runs.
					/// </summary>
					IColorStop IColorStops.Add(double position)
					{
						ValidateGradient();
						int index = -1;
						bxy.査(delegate (sg_狎 interior)
						{
							index = interior.栿().桲(position);
							interior.栿().査(index);
						});
						return CreateColorStop(index);
					}

					/// <summary>
					/// Removes all stops through the same write callback once the gradient has been
					/// validated.
					/// </summary>
					void IColorStops.Clear()
					{
						ValidateGradient();
						bxy.査(delegate (sg_狎 interior)
						{
							interior.栿().梃();
						});
					}

					private ColorStop CreateColorStop(int index)
					{
						return new ColorStop(this, index);
					}

					/// <summary>
					/// Calls bxy.査() and fetches the interior, then throws unless gradient data
					/// exists and the interior's pattern equals this subclass's 渨. For example, a
					/// LinearGradient wrapper starts throwing once the interior is switched to a
					/// rectangular gradient. Returns the gradient data for reads.
					/// </summary>
					private sg_狎.wm ValidateGradient()
					{
						bxy.査();
						sg_狎 interior = bxy.栝();
						if (interior.栿() == null || interior.桐() != 渨)
						{
							throw new InvalidOperationException("Invalid gradient object.");
						}
						return interior.栿();
					}

					/// <summary>
					/// Holds a reference to its gradient and a position in its stop list rather
					/// than a copy of the color. Every member goes through GetGradientData, so it
					/// fails once the gradient or the stop is gone.
					/// </summary>
					internal class ColorStop : IColorStop
					{
						private Gradient gradient;
						private int index;

						internal ColorStop(Gradient gradient, int index)
						{
							this.gradient = gradient;
							this.index = index;
						}

						SpreadsheetGear.Color IColorStop.Color
						{
							get
							{
								return GetGradientData().栮(index);
							}
							set
							{
								// The result is discarded; the call only validates the gradient
								// and the index before the write.
								GetGradientData();
								gradient.bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().査(index, sg_牗.査(value));
								});
							}
						}

						double IColorStop.Position
						{
							get
							{
								return GetGradientData().栿(index);
							}
							set
							{
								GetGradientData();
								// The value is checked by sg_狎.wm.査 before anything is changed.
								sg_狎.wm.査(value);
								gradient.bxy.査(delegate (sg_狎 interior)
								{
									// The write returns an index, and the stop stores it so that
									// it follows its entry to wherever the data reports it now
									// sits.
									index = interior.栿().査(index, value);
								});
							}
						}

						ColorSchemeIndex IColorStop.ThemeColor
						{
							get
							{
								return GetGradientData().栝(index).棇();
							}
							set
							{
								GetGradientData();
								gradient.bxy.査(delegate (sg_狎 interior)
								{
									// The theme color is resolved through the workbook to an RGB
									// value, and that plain color is stored at the index.
									SpreadsheetGear.Color rgb = Workbook.椭().査(value).RGB;
									interior.栿().査(index, sg_牗.査(rgb));
								});
							}
						}

						double IColorStop.TintAndShade
						{
							get
							{
								return GetGradientData().栝(index).栝();
							}
							set
							{
							}
						}

						void IColorStop.Delete()
						{
							GetGradientData();
							// Removes the entry at this index, then clears gradient so that any
							// later access throws "Invalid color stop."
							gradient.bxy.査(new Action<sg_狎>(RemoveStop));
							gradient = null;
						}

						internal sg_灻 Workbook
						{
							get
							{
								return gradient.bxy.栌();
							}
						}

						/// <summary>
						/// Throws for a deleted stop, revalidates the gradient, and requires index
						/// to be below the stop count that the data reports.
						/// </summary>
						private sg_狎.wm GetGradientData()
						{
							if (gradient == null)
							{
								throw new InvalidOperationException("Invalid color stop.");
							}
							sg_狎.wm data = gradient.ValidateGradient();
							if (index >= data.査())
							{
								throw new InvalidOperationException("Invalid color stop index.");
							}
							return data;
						}

						private void RemoveStop(sg_狎 interior)
						{
							interior.栿().栌(index);
						}
					}

					/// <summary>
					/// Its 渨 returns LinearGradient, so ValidateGradient accepts it only while the
					/// interior uses that pattern.
					/// </summary>
					internal class LinearGradient : Gradient, ILinearGradient, IGradient
					{
						internal LinearGradient(ColorCriteria owner) : base(owner)
						{
						}

						double ILinearGradient.Degree
						{
							get
							{
								return ValidateGradient().栌();
							}
							set
							{
								ValidateGradient();
								// The new angle is written inside the interior callback, after the
								// gradient has been validated.
								bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().栝(value);
								});
							}
						}

						protected override Pattern 渨
						{
							get
							{
								return Pattern.LinearGradient;
							}
						}
					}

					/// <summary>
					/// Its 渨 returns RectangularGradient. Each rectangle setter checks its value
					/// with sg_狎.wm.栌 before writing it inside the interior callback.
					/// </summary>
					internal class RectangularGradient : Gradient, IRectangularGradient, IGradient
					{
						internal RectangularGradient(ColorCriteria owner) : base(owner)
						{
						}

						double IRectangularGradient.RectangleBottom
						{
							get
							{
								return ValidateGradient().栝();
							}
							set
							{
								ValidateGradient();
								sg_狎.wm.栌(value);
								bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().栮(value);
								});
							}
						}

						double IRectangularGradient.RectangleLeft
						{
							get
							{
								return ValidateGradient().栮();
							}
							set
							{
								ValidateGradient();
								sg_狎.wm.栌(value);
								bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().栿(value);
								});
							}
						}

						double IRectangularGradient.RectangleRight
						{
							get
							{
								return ValidateGradient().栿();
							}
							set
							{
								ValidateGradient();
								sg_狎.wm.栌(value);
								bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().桐(value);
								});
							}
						}

						double IRectangularGradient.RectangleTop
						{
							get
							{
								return ValidateGradient().桐();
							}
							set
							{
								ValidateGradient();
								sg_狎.wm.栌(value);
								bxy.査(delegate (sg_狎 interior)
								{
									interior.栿().桡(value);
								});
							}
						}

						protected override Pattern 渨
						{
							get
							{
								return Pattern.RectangularGradient;
							}
						}
					}
				}
			}

			internal partial class CriteriaList : FilterCriteria
			{
				#region Instance Fields

				/// <summary>
				/// The dynamic criterion kind, which selects the branch that 涏, 测 and 浜 take.
				/// </summary>
				private DynamicFilterCriteria criteria;

				/// <summary>
				/// dynamicFilter val.  NaN indicates n/a
				/// </summary>
				private double startValue;

				/// <summary>
				/// dynamicFilter maxVal.  NaN indicates n/a
				/// </summary>
				private double endValue;

				#endregion


				#region Constructors

				/// <summary>
				/// Leaves criteria at its default and both values at 0.0 rather than NaN, so 浾
				/// writes them.
				/// </summary>
				internal CriteriaList( AutoFilter.Filter filter ) : base( filter ) { }

				internal CriteriaList( AutoFilter.Filter filter, DynamicFilterCriteria criteria ) : base(filter)
				{
					this.criteria = criteria;
					this.startValue = Double.NaN;
					this.endValue = Double.NaN;
				}

				internal CriteriaList(
					AutoFilter.Filter filter,
					DynamicFilterCriteria criteria,
					sg_炝.瀕 start,
					sg_炝.瀕 end
				) : this(filter, criteria)
				{
					// A bound is taken only when it is present and 樬() holds, otherwise it stays
					// NaN.
					if (start != null && start.樬())
						startValue = start.檁();
					if (end != null && end.樬())
						endValue = end.檁();
				}

				#endregion


				#region Instance Methods

				/// <summary>
				/// Copies the criterion and both values into a new instance bound to the given
				/// filter.
				/// </summary>
				internal override FilterCriteria 洘(AutoFilter.Filter filter)
				{
					return new CriteriaList(filter, criteria)
					{
						startValue = startValue,
						endValue = endValue
					};
				}

				/// <summary>
				/// Handles each attribute in turn: "type" is mapped to the enum through the
				/// workbook lookup, "val" and "maxVal" are read only when 欉() holds, and unknown
				/// attributes are skipped with 檒. 櫧 runs after all the attributes.
				/// </summary>
				internal void 査(sg_殳 reader)
				{
					reader.査(delegate
					{
						switch(reader.槆())
						{
							case "type":
								criteria = (DynamicFilterCriteria)reader.梃().avk.梥.査(reader.欼());
								break;

							case "val":
								if (reader.欉())
								{
									startValue = reader.欷();
								}
								break;

							case "maxVal":
								if (reader.欉())
								{
									endValue = reader.欷();
								}
								break;

							default:
								reader.檒();
								break;
						}
					}
					);
					reader.櫧();
				}

				internal override bool 洇
				{
					get
					{
						return true;
					}
				}

				internal override AutoFilterOperator 洩
				{
					get
					{
						return AutoFilterOperator.Dynamic;
					}
				}

				internal override object 洺()
				{
					return criteria;
				}

				/// <summary>
				/// Writes one condition for above or below average, two for the relative date
				/// periods (start and end), and none for any other criterion. The header fields
				/// come before the conditions.
				/// </summary>
				internal override void 涏(sg_烲 stream)
				{
					int count = 0;
					ki row1 = ki.栌;
					ki row2 = ki.栌;
					switch (criteria)
					{
						case DynamicFilterCriteria.AboveAverage:
							row1 = ki.栮;
							count = 1;
							break;

						case DynamicFilterCriteria.BelowAverage:
							row1 = ki.査;
							count = 1;
							break;

						case DynamicFilterCriteria.Today:
						case DynamicFilterCriteria.Yesterday:
						case DynamicFilterCriteria.Tomorrow:
						case DynamicFilterCriteria.ThisWeek:
						case DynamicFilterCriteria.LastWeek:
						case DynamicFilterCriteria.NextWeek:
						case DynamicFilterCriteria.ThisMonth:
						case DynamicFilterCriteria.LastMonth:
						case DynamicFilterCriteria.NextMonth:
						case DynamicFilterCriteria.ThisQuarter:
						case DynamicFilterCriteria.LastQuarter:
						case DynamicFilterCriteria.NextQuarter:
						case DynamicFilterCriteria.ThisYear:
						case DynamicFilterCriteria.LastYear:
						case DynamicFilterCriteria.NextYear:
						case DynamicFilterCriteria.YearToDate:
							row1 = ki.桐;
							row2 = ki.栝;
							count = 2;
							break;
					}
					stream.榓(0);
					stream.榓(AutoFilter.査(criteria));
					stream.榓(count);
					stream.榓(0);
					stream.概(8);
					stream.榓(0);
					stream.栌(uint.MaxValue);
					stream.槆(16);
					// Each condition carries the autofilter range bounds, then a comparison code
					// and a value: the first uses row1 and startValue, the second row2 and
					// endValue. For ThisMonth that means ki.桐 with the month start, then ki.栝 with
					// the next month's start.
					for (int i = 0; i < count; i++)
					{
						stream.梥();
						stream.査(sg_烲.uw.桲);
						stream.榵(2175);
						stream.榵(1);
						stream.榵(filter.bwr.bwp.梶());
						stream.榵(filter.bwr.bwp.棇());
						stream.榵(filter.bwr.bwp.栮());
						stream.榵(filter.bwr.bwp.栿());
						double value = (i == 0) ? startValue : endValue;
						ki comparison = (i == 0) ? row1 : row2;
						stream.楱(4);
						stream.楱((int)comparison);
						stream.査(value);
					}
				}

				/// <summary>
				/// Above and below average return at once against startValue, and the default
				/// criterion accepts everything, so these three skip the final check. The period
				/// ranges are half-open: with startValue 45000 and endValue 45031, 45030.5 passes
				/// and 45031 fails.
				/// </summary>
				internal override bool 测(int worksheetIndex, int filterColumnZeroBased, double value)
				{
					bool result = false;
					switch (criteria)
					{
						case DynamicFilterCriteria.AboveAverage:
							return value > startValue;

						case DynamicFilterCriteria.BelowAverage:
							return value < startValue;

						case default(DynamicFilterCriteria):
							return true;

						case DynamicFilterCriteria.Today:
						case DynamicFilterCriteria.Yesterday:
						case DynamicFilterCriteria.Tomorrow:
						case DynamicFilterCriteria.ThisWeek:
						case DynamicFilterCriteria.LastWeek:
						case DynamicFilterCriteria.NextWeek:
						case DynamicFilterCriteria.ThisMonth:
						case DynamicFilterCriteria.LastMonth:
						case DynamicFilterCriteria.NextMonth:
						case DynamicFilterCriteria.ThisQuarter:
						case DynamicFilterCriteria.LastQuarter:
						case DynamicFilterCriteria.NextQuarter:
						case DynamicFilterCriteria.ThisYear:
						case DynamicFilterCriteria.LastYear:
						case DynamicFilterCriteria.NextYear:
						case DynamicFilterCriteria.YearToDate:
							result = (value >= startValue) && (value < endValue);
							break;

						case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
						case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
						case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
						case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
							{
								bool date = filter.bwr.bwo.coj.Date1904;
								// Values that 栌 rejects for this date system leave the result
								// false.
								if (sg_牨.栌(value, date))
								{
									sg_牨 serialDate = default(sg_牨);
									serialDate.栮(value, date);
									// The expected quarter is the criterion minus 17 plus one, so
									// a criterion valued 17 requires 棺() to return 1.
									result = (serialDate.棺() == (int)(criteria - 17 + 1));
								}
								break;
							}

						case DynamicFilterCriteria.AllDatesInPeriodJanuary:
						case DynamicFilterCriteria.AllDatesInPeriodFebruary:
						case DynamicFilterCriteria.AllDatesInPeriodMarch:
						case DynamicFilterCriteria.AllDatesInPeriodApril:
						case DynamicFilterCriteria.AllDatesInPeriodMay:
						case DynamicFilterCriteria.AllDatesInPeriodJune:
						case DynamicFilterCriteria.AllDatesInPeriodJuly:
						case DynamicFilterCriteria.AllDatesInPeriodAugust:
						case DynamicFilterCriteria.AllDatesInPeriodSeptember:
						case DynamicFilterCriteria.AllDatesInPeriodOctober:
						case DynamicFilterCriteria.AllDatesInPeriodNovember:
						case DynamicFilterCriteria.AllDatesInPeriodDecember:
							{
								bool date2 = filter.bwr.bwo.coj.Date1904;
								if (sg_牨.栌(value, date2))
								{
									sg_牨 serialDate2 = default(sg_牨);
									serialDate2.栮(value, date2);
									// The month is found the same way with base 21, so a criterion
									// valued 21 requires 棩() to return 1.
									result = (serialDate2.棩() == (int)(criteria - 21 + 1));
								}
								break;
							}
					}
					// Any value that passes the date tests must also pass the worksheet's 梃()
					// check for this sheet and column.
					return result && filter.bwr.bwo.棘(worksheetIndex, filterColumnZeroBased).梃();
				}

				private enum Offset
				{
					Day,
					Week,
					Month,
					Quarter,
					Year
				}

				/// <summary>
				/// Converts ticks to a serial number under the workbook's 1904 setting and floors
				/// it, which drops the time of day.
				/// </summary>
				private double ToSerialDay(DateTime date)
				{
					bool date1904 = filter.bwr.bwo.coj.Date1904;
					return Math.Floor(sg_牨.査(date.Ticks, date1904));
				}

				/// <summary>
				/// Works from local DateTime.Now, and each case sets both bounds as a half-open
				/// span. Day: offset -1 gives yesterday's serial and that value plus one. Week: on
				/// a Wednesday (DayOfWeek 3) with offset -1 the shift is -7-3 = -10, the previous
				/// Sunday, and the span is seven days. On a Sunday nothing is subtracted.
				/// </summary>
				private void SetRange(Offset offset, int capOffset)
				{
					DateTime now = DateTime.Now;
					switch (offset)
					{
						case Offset.Day:
							{
								DateTime start = now.AddDays(capOffset);
								startValue = ToSerialDay(start);
								endValue = startValue + 1.0;
								break;
							}

						case Offset.Week:
							{
								int dayOfWeek = (int)now.DayOfWeek;
								capOffset *= 7;
								if (dayOfWeek != 0)
									capOffset -= dayOfWeek;
								DateTime start = now.AddDays(capOffset);
								startValue = ToSerialDay(start);
								endValue = startValue + 7.0;
								break;
							}

						case Offset.Month:
							{
								// Steps back to the first of the month, so a date on the 15th
								// moves back 14 days before the month offset is added.
								int day = now.Day - 1;
								if (day != 0)
									now = now.AddDays(-day);
								now = now.AddMonths(capOffset);
								startValue = ToSerialDay(now);
								endValue = ToSerialDay(now.AddMonths(1));
								break;
							}

						case Offset.Quarter:
							{
								int day = now.Day - 1;
								if (day != 0)
									now = now.AddDays(-day);
								capOffset *= 3;
								// Moves back to the quarter's first month: in May, (5-1)%3 = 1, so
								// offset 0 gives April 1 through July 1.
								capOffset -= (now.Month - 1) % 3;
								now = now.AddMonths(capOffset);
								startValue = ToSerialDay(now);
								endValue = ToSerialDay(now.AddMonths(3));
								break;
							}

						default:
							{
								// Year spans run from January 1 of the shifted year to January 1
								// of the following year.
								int year = now.Year + capOffset;
								startValue = ToSerialDay(new DateTime(year, 1, 1));
								endValue = ToSerialDay(new DateTime(year + 1, 1, 1));
								break;
							}
					}
				}

				/// <summary>
				/// Recomputes the bounds before filtering. Criteria without a case here, such as
				/// the quarter and month periods, keep their values.
				/// </summary>
				internal override void 浜()
				{
					AutoFilter autoFilter = filter.bwr;
					Worksheet worksheet = autoFilter.bwo;
					switch (criteria)
					{
						case DynamicFilterCriteria.AboveAverage:
						case DynamicFilterCriteria.BelowAverage:
							// Sets only startValue, from the worksheet average over the range's
							// 栮() plus the filter's bws offset, from 梶()+1 to 棇(). endValue stays
							// as it was.
							startValue = worksheet.栿(autoFilter.bwp.栮() + filter.bws, autoFilter.bwp.梶() + 1, autoFilter.bwp.棇());
							break;

						case DynamicFilterCriteria.Tomorrow:
							SetRange(Offset.Day, 1);
							break;

						case DynamicFilterCriteria.Today:
							SetRange(Offset.Day, 0);
							break;

						case DynamicFilterCriteria.Yesterday:
							SetRange(Offset.Day, -1);
							break;

						case DynamicFilterCriteria.NextWeek:
							SetRange(Offset.Week, 1);
							break;

						case DynamicFilterCriteria.ThisWeek:
							SetRange(Offset.Week, 0);
							break;

						case DynamicFilterCriteria.LastWeek:
							SetRange(Offset.Week, -1);
							break;

						case DynamicFilterCriteria.NextMonth:
							SetRange(Offset.Month, 1);
							break;

						case DynamicFilterCriteria.ThisMonth:
							SetRange(Offset.Month, 0);
							break;

						case DynamicFilterCriteria.LastMonth:
							SetRange(Offset.Month, -1);
							break;

						case DynamicFilterCriteria.NextQuarter:
							SetRange(Offset.Quarter, 1);
							break;

						case DynamicFilterCriteria.ThisQuarter:
							SetRange(Offset.Quarter, 0);
							break;

						case DynamicFilterCriteria.LastQuarter:
							SetRange(Offset.Quarter, -1);
							break;

						case DynamicFilterCriteria.NextYear:
							SetRange(Offset.Year, 1);
							break;

						case DynamicFilterCriteria.ThisYear:
							SetRange(Offset.Year, 0);
							break;

						case DynamicFilterCriteria.LastYear:
							SetRange(Offset.Year, -1);
							break;

						case DynamicFilterCriteria.YearToDate:
							{
								// Runs from January 1 of this year up to the start of tomorrow,
								// because ToSerialDay floors now plus one day.
								DateTime now = DateTime.Now;
								int year = now.Year;
								startValue = ToSerialDay(new DateTime(year, 1, 1));
								endValue = ToSerialDay(now.AddDays(1.0));
								break;
							}
					}
				}

				/// <summary>
				/// Writes a dynamicFilter element with its type. val and maxVal are left out while
				/// they hold NaN.
				/// </summary>
				internal override void 浾(sg_毄 stream)
				{
					stream.栌("dynamicFilter");
					stream.栌("type", 査(stream, criteria));
					if (!Double.IsNaN(startValue))
						stream.栝("val", startValue);
					if (!Double.IsNaN(endValue))
						stream.栝("maxVal", endValue);
					stream.桲();
				}

				#endregion Instance Methods
			}
		}
	}
}
