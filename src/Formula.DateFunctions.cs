using System;
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// DATE(year, month, day) in the book's date system: years below 1900 count from 1900, months
	/// and days past their range carry over; a date outside the system is #NUM!.
	/// </summary>
	internal sealed class DateFunction : VariableArgumentFunction
	{
		private readonly bool date1904;

		/// <summary>Nodes of books in different date systems differ.</summary>
		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((DateFunction)other).date1904 == date1904;
		}

		internal DateFunction(FormulaTokens.FormulaTokenCode kind, Formula2 year, Formula2 month, Formula2 day, bool date1904)
			: base(kind, (NodeFlags)16512, new Formula2[] { year, month, day }, 65)
		{
			this.date1904 = date1904;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: DATE spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double year = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double month = Math.Floor(state.SegmentArray[index + 1].ToNumber(ref state));
			double day = Math.Floor(state.SegmentArray[index + 2].ToNumber(ref state));
			if (!state.HasError)
			{
				int serial = -1;
				if (year >= 0.0 && year < 10000.0 && Math.Abs(month) < 1E6 && Math.Abs(day) < 1E8)
				{
					serial = DateTimeUtil.GetSerialWrapped((int)year, (int)month, (int)day, date1904);
				}
				if (serial < 0)
				{
					state.Error = ValueError.Num;
				}
				else
				{
					target.SetNumber(ref state, serial);
					return;
				}
			}
			target.SetErrorFrom(ref state);
		}

		/// <summary>The operands are mapped; a changed one makes a new DATE in the target book.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			if (arguments == dji)
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(GetCode(), 65, arguments[0], arguments[1], arguments[2], default(FormulaScope), context.GetTargetWorkbook()));
		}
	}

	/// <summary>
	/// TIME(hour, minute, second): the fraction of a day of the whole parts, past 24 hours
	/// wrapped; a negative time or a part past 32767 is #NUM!.
	/// </summary>
	internal sealed class TimeFunction : VariableArgumentFunction
	{
		internal TimeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 hour, Formula2 minute, Formula2 second, bool date1904)
			: base(kind, (NodeFlags)16512, new Formula2[] { hour, minute, second }, 66)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: TIME spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double hour = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double minute = Math.Floor(state.SegmentArray[index + 1].ToNumber(ref state));
			double second = Math.Floor(state.SegmentArray[index + 2].ToNumber(ref state));
			if (!state.HasError)
			{
				double seconds = hour * 3600.0 + minute * 60.0 + second;
				if (hour > 32767.0 || minute > 32767.0 || second > 32767.0 || seconds < 0.0)
				{
					state.Error = ValueError.Num;
				}
				else
				{
					target.SetNumber(ref state, (seconds % DateTimeUtil.SecondsPerDay) / DateTimeUtil.SecondsPerDay);
					return;
				}
			}
			target.SetErrorFrom(ref state);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			if (arguments == dji)
			{
				return this;
			}
			return context.Intern(context.GetTargetEngine().CreateFunction(GetCode(), 66, arguments[0], arguments[1], arguments[2], default(FormulaScope), context.GetTargetWorkbook()));
		}
	}

	/// <summary>
	/// A part of a date serial: DAY (67), MONTH (68), YEAR (69), HOUR (71), MINUTE (72) or
	/// SECOND (73), in the book's date system; a serial outside the system is #NUM!.
	/// </summary>
	internal sealed class DatePartFunction : uw
	{
		private readonly int functionId;

		private readonly bool date1904;

		/// <summary>Nodes of books in different date systems differ.</summary>
		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((DatePartFunction)other).date1904 == date1904;
		}

		internal DatePartFunction(FormulaTokens.FormulaTokenCode kind, Formula2 serial, int functionId, bool date1904)
			: base(kind, (NodeFlags)16512, serial)
		{
			this.functionId = functionId;
			this.date1904 = date1904;
		}

		internal override int GetFunctionNumber()
		{
			return functionId;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: the part spread over an array of serials (柸 for each item).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromValue(ref CalcEngine.CalcContext state, FormulaResult operand, CalcValue target)
		{
			double value = operand.ToNumber(ref state);
			if (!state.HasError)
			{
				if (!DateTimeUtil.IsInRange(value, date1904))
				{
					state.Error = ValueError.Num;
				}
				else
				{
					DateTimeUtil date = default(DateTimeUtil);
					// The clock parts are taken to the nearest second, the date parts as they stand.
					if (functionId >= 71)
					{
						date.SetValueSeconds(value, date1904);
					}
					else
					{
						date.SetValue(value, date1904);
					}
					int part;
					switch (functionId)
					{
					case 67:
						part = date.Day;
						break;
					case 68:
						part = date.Month;
						break;
					case 69:
						part = date.Year;
						break;
					case 71:
						part = date.Hour;
						break;
					case 72:
						part = date.Minute;
						break;
					default:
						part = date.Second;
						break;
					}
					target.SetNumber(ref state, part);
					return;
				}
			}
			target.SetErrorFrom(ref state);
		}
	}

	/// <summary>
	/// WEEKDAY(serial [, type]): type 1 (the default) counts Sunday 1 to Saturday 7, type 2
	/// Monday 1 to Sunday 7, type 3 Monday 0 to Sunday 6, types 11 to 17 from 1 on Monday to
	/// Sunday in turn (as WEEKNUM's); another type or a serial outside the date system is #NUM!.
	/// </summary>
	internal sealed class WeekdayFunction : VariableArgumentFunction
	{
		private readonly bool date1904;

		/// <summary>Nodes of books in different date systems differ.</summary>
		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((WeekdayFunction)other).date1904 == date1904;
		}

		internal WeekdayFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, bool date1904)
			: base(kind, (NodeFlags)16512, arguments, 70)
		{
			this.date1904 = date1904;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: WEEKDAY spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double value = state.SegmentArray[index].ToNumber(ref state);
			double type = dji.Length > 1 ? Math.Floor(state.SegmentArray[index + 1].ToNumber(ref state)) : 1.0;
			if (!state.HasError)
			{
				if (!DateTimeUtil.IsInRange(value, date1904) || type < 1.0 || type > 17.0 || (type > 3.0 && type < 11.0))
				{
					state.Error = ValueError.Num;
				}
				else
				{
					int serial = (int)Math.Floor(value) + (date1904 ? DateTimeUtil.Date1904Offset : 0);
					int weekday = DateTimeUtil.GetWeekday(serial);
					if (type == 2.0)
					{
						weekday = (weekday + 5) % 7 + 1;
					}
					else if (type == 3.0)
					{
						weekday = (weekday + 5) % 7;
					}
					else if (type >= 11.0)
					{
						// The week's first day (1 Sunday to 7 Saturday) counts 1: 11 Monday ... 17 Sunday.
						weekday = (weekday - ((int)type - 10) % 7 + 6) % 7 + 1;
					}
					target.SetNumber(ref state, weekday);
					return;
				}
			}
			target.SetErrorFrom(ref state);
		}
	}
	/// <summary>
	/// DATEDIF(start, end, unit): whole years ("Y"), months ("M") or days ("D") from start to end,
	/// or the days ("MD") or months ("YM") past whole months or years, or the days past whole
	/// years ("YD"); an end before the start or another unit is #NUM!.
	/// </summary>
	internal sealed class DateDifFunction : VariableArgumentFunction
	{
		private readonly bool date1904;

		/// <summary>Nodes of books in different date systems differ.</summary>
		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((DateDifFunction)other).date1904 == date1904;
		}

		internal DateDifFunction(FormulaTokens.FormulaTokenCode kind, Formula2 start, Formula2 end, Formula2 unit, bool date1904)
			: base(kind, (NodeFlags)16512, new Formula2[] { start, end, unit }, 351)
		{
			this.date1904 = date1904;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: DATEDIF spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double startValue = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double endValue = Math.Floor(state.SegmentArray[index + 1].ToNumber(ref state));
			EscapedNameBuffer text = default(EscapedNameBuffer);
			state.SegmentArray[index + 2].ToText(ref state, ref text);
			string unit = text.ToString().ToUpperInvariant();
			if (!state.HasError)
			{
				if (startValue > endValue || !DateTimeUtil.IsInRange(startValue, date1904) || !DateTimeUtil.IsInRange(endValue, date1904))
				{
					state.Error = ValueError.Num;
				}
				else
				{
					DateTimeUtil start = default(DateTimeUtil);
					start.SetValue(startValue, date1904);
					DateTimeUtil end = default(DateTimeUtil);
					end.SetValue(endValue, date1904);
					int months = (end.Year - start.Year) * 12 + end.Month - start.Month - (end.Day < start.Day ? 1 : 0);
					double result;
					switch (unit)
					{
					case "D":
						result = endValue - startValue;
						break;
					case "M":
						result = months;
						break;
					case "Y":
						result = months / 12;
						break;
					case "YM":
						result = months % 12;
						break;
					case "MD":
						// Days past the last whole month: counted into the month before the end's.
						result = end.Day >= start.Day ? end.Day - start.Day : DateTimeUtil.DaysInMonth((end.Month + 10) % 12, end.Month == 1 ? end.Year - 1 : end.Year) - start.Day + end.Day;
						break;
					case "YD":
						{
							// The end's month and day in the start's year, or the year after when that falls before the start.
							int sameYear = DateTimeUtil.GetSerialWrapped(start.Year, end.Month, end.Day, date1904);
							if (sameYear < startValue)
							{
								sameYear = DateTimeUtil.GetSerialWrapped(start.Year + 1, end.Month, end.Day, date1904);
							}
							result = sameYear - startValue;
							break;
						}
					default:
						state.Error = ValueError.Num;
						result = 0.0;
						break;
					}
					if (!state.HasError)
					{
						target.SetNumber(ref state, result);
						return;
					}
				}
			}
			target.SetErrorFrom(ref state);
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}
	}

	/// <summary>
	/// A function of no arguments whose value changes from one calculation to the next (NOW, TODAY,
	/// RAND): its node is marked volatile (NodeFlags.삾, one of the bits Formula2.IsVolatile tests).
	/// </summary>
	internal abstract class VolatileFunction : FixedArgumentFunction
	{
		internal VolatileFunction(FormulaTokens.FormulaTokenCode kind)
			: base(kind, (NodeFlags)16512 | NodeFlags.삾, 0, 0)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}
	}

	/// <summary>NOW (74): the date and time serial of the calculation's clock.</summary>
	internal sealed class NowFunction : VolatileFunction
	{
		internal NowFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 74; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetNumber(ref state, state.DateSerial); }
	}

	/// <summary>TODAY (221): the date serial of the calculation's clock, without the time.</summary>
	internal sealed class TodayFunction : VolatileFunction
	{
		internal TodayFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 221; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetNumber(ref state, Math.Floor(state.DateSerial)); }
	}

	/// <summary>RAND (63): a number at least 0 and less than 1.</summary>
	internal sealed class RandFunction : VolatileFunction
	{
		private static readonly Random random = new Random();

		internal RandFunction(FormulaTokens.FormulaTokenCode kind) : base(kind) { }
		internal override int GetFunctionNumber() { return 63; }
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target) { target.SetNumber(ref state, random.NextDouble()); }
	}
}
