using System;
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A call of an add-in or newer function (function code 255, its name node before the
	/// arguments; CalcEngine.ATFuncNum) that the engine calculates itself: the number-base
	/// conversions (DEC2BIN ... HEX2OCT), EDATE and EOMONTH, IFERROR, SUMIFS, COUNTIFS,
	/// AVERAGEIF and AVERAGEIFS, GCD, LCM, MROUND, QUOTIENT, ISEVEN, ISODD, DELTA, GESTEP,
	/// RANDBETWEEN, ERF, ERFC, XOR, WEEKNUM (ISOWEEKNUM as its type 21) and YEARFRAC, and WORKDAY
	/// and NETWORKDAYS (through their .INTL nodes). The text, tokens and copies are those of the
	/// call by name (CustomFunctionCall). No build holds these functions; written from the id-255 factory path
	/// (ResolveNamedFunction), as the functions are documented to behave. Create also makes the
	/// add-in nodes of Formula.WorkdayFunctions.cs and those of the coupon and
	/// bond functions (Formula.CouponFunctions.cs, FunctionLibrary.cs) and of the collecting functions
	/// of Formula.CollectingFunctions.cs. PERCENTRANK.EXC and .INC, RANK.AVG and .EQ, MODE.SNGL and
	/// T.TEST are calculated by the node of the function they vary (Formula.RankAndTestFunctions.cs, Formula.RankFunction.cs),
	/// ISO.CEILING by CEILING.PRECISE's.
	/// </summary>
	internal sealed class AddInFunctionCall : CustomFunctionCall
	{
		private readonly CalcEngine.ATFuncNum function;

		/// <summary>WORKDAY, NETWORKDAYS: the .INTL node that calculates the call; PERCENTRANK.EXC and .INC, RANK.AVG and .EQ, MODE.SNGL, T.TEST: the node of the function they vary.</summary>
		private Formula2 intl;

		internal AddInFunctionCall(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 nameNode, CalcEngine.ATFuncNum function)
			: base(engine, kind, arguments, nameNode)
		{
			this.function = function;
			if (function == CalcEngine.ATFuncNum.RANDBETWEEN)
			{
				// A new number at each calculation, as RAND (VolatileFunction).
				options |= NodeFlags.삾;
			}
		}

		/// <summary>The node of an add-in function the engine calculates, or null (the call stays a call by name).</summary>
		internal static Formula2 Create(Workbook book, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 nameNode, CalcEngine.ATFuncNum function)
		{
			CalcEngine engine = book.ḥ();
			switch (function)
			{
			case CalcEngine.ATFuncNum.WORKDAY_INTL:
				return new WorkdayFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.NETWORKDAYS_INTL:
				return new NetworkDaysFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.FLOOR_PRECISE:
				return new FloorPreciseFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.CEILING_PRECISE:
			case CalcEngine.ATFuncNum.ISO_CEILING:
				return new CeilingPreciseFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.COUPDAYBS:
				return new CouponDaysFromStartFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.COUPDAYS:
				return new CouponPeriodDaysFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.COUPDAYSNC:
				return new CouponDaysToNextFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.COUPNCD:
				return new NextCouponDateFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.COUPNUM:
				return new CouponCountFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.COUPPCD:
				return new PreviousCouponDateFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.ACCRINT:
				return new AccruedInterestFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.ACCRINTM:
				return new AccruedInterestMaturityFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.CUMIPMT:
				return new CumulativeInterestFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.CUMPRINC:
				return new CumulativePrincipalFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.PRICE:
				return new PriceFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.YIELD:
				return new YieldFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.ODDFPRICE:
				return new OddFirstPriceFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.ODDFYIELD:
				return new OddFirstYieldFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.ODDLPRICE:
				return new OddLastPriceFunction(engine, kind, arguments, nameNode, book.Date1904);
			case CalcEngine.ATFuncNum.MODE_MULT:
				return new ModeListFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.PERCENTILE_EXC:
			case CalcEngine.ATFuncNum.PERCENTILE_INC:
			case CalcEngine.ATFuncNum.QUARTILE_EXC:
			case CalcEngine.ATFuncNum.QUARTILE_INC:
				return new PercentileFunction(engine, kind, arguments, nameNode, (int)function);
			case CalcEngine.ATFuncNum.Z_TEST:
				return new TStatisticFunction(engine, kind, arguments, nameNode);
			case CalcEngine.ATFuncNum.PERCENTRANK_EXC:
			case CalcEngine.ATFuncNum.PERCENTRANK_INC:
			case CalcEngine.ATFuncNum.RANK_AVG:
			case CalcEngine.ATFuncNum.RANK_EQ:
			case CalcEngine.ATFuncNum.MODE_SNGL:
			case CalcEngine.ATFuncNum.T_TEST:
			{
				// The call keeps its own text and tokens; the built-in's node calculates it.
				AddInFunctionCall call = new AddInFunctionCall(engine, kind, arguments, nameNode, function);
				call.intl = function == CalcEngine.ATFuncNum.T_TEST ? new TTestFunction(kind, arguments) : function == CalcEngine.ATFuncNum.MODE_SNGL ? new ModeFunction(kind, arguments) : function <= CalcEngine.ATFuncNum.PERCENTRANK_INC ? (Formula2)new PercentRankFunction(kind, arguments, (int)function) : new RankFunction(kind, arguments, (int)function);
				return call;
			}
			case CalcEngine.ATFuncNum.BIN2DEC:
			case CalcEngine.ATFuncNum.BIN2HEX:
			case CalcEngine.ATFuncNum.BIN2OCT:
			case CalcEngine.ATFuncNum.DEC2BIN:
			case CalcEngine.ATFuncNum.DEC2HEX:
			case CalcEngine.ATFuncNum.DEC2OCT:
			case CalcEngine.ATFuncNum.HEX2BIN:
			case CalcEngine.ATFuncNum.HEX2DEC:
			case CalcEngine.ATFuncNum.HEX2OCT:
			case CalcEngine.ATFuncNum.OCT2BIN:
			case CalcEngine.ATFuncNum.OCT2DEC:
			case CalcEngine.ATFuncNum.OCT2HEX:
			case CalcEngine.ATFuncNum.EDATE:
			case CalcEngine.ATFuncNum.EOMONTH:
			case CalcEngine.ATFuncNum.IFERROR:
			case CalcEngine.ATFuncNum.SUMIFS:
			case CalcEngine.ATFuncNum.COUNTIFS:
			case CalcEngine.ATFuncNum.AVERAGEIF:
			case CalcEngine.ATFuncNum.AVERAGEIFS:
			case CalcEngine.ATFuncNum.GCD:
			case CalcEngine.ATFuncNum.LCM:
			case CalcEngine.ATFuncNum.XOR:
			case CalcEngine.ATFuncNum.MROUND:
			case CalcEngine.ATFuncNum.QUOTIENT:
			case CalcEngine.ATFuncNum.ISEVEN:
			case CalcEngine.ATFuncNum.ISODD:
			case CalcEngine.ATFuncNum.DELTA:
			case CalcEngine.ATFuncNum.GESTEP:
			case CalcEngine.ATFuncNum.RANDBETWEEN:
			case CalcEngine.ATFuncNum.ERF:
			case CalcEngine.ATFuncNum.ERF_PRECISE:
			case CalcEngine.ATFuncNum.ERFC:
			case CalcEngine.ATFuncNum.ERFC_PRECISE:
			case CalcEngine.ATFuncNum.WEEKNUM:
			case CalcEngine.ATFuncNum.ISOWEEKNUM:
			case CalcEngine.ATFuncNum.YEARFRAC:
				return new AddInFunctionCall(engine, kind, arguments, nameNode, function);
			case CalcEngine.ATFuncNum.WORKDAY:
			case CalcEngine.ATFuncNum.NETWORKDAYS:
			{
				// The .INTL node over these arguments, its weekend left empty (Saturday and Sunday)
				// and the holidays after it; the call keeps its own text and tokens.
				Formula2[] intlArguments = arguments.Length > 2 ? new Formula2[] { arguments[0], arguments[1], engine.blankValue, arguments[2] } : arguments;
				AddInFunctionCall call = new AddInFunctionCall(engine, kind, arguments, nameNode, function);
				call.intl = function == CalcEngine.ATFuncNum.WORKDAY ? (Formula2)new WorkdayFunction(engine, kind, intlArguments, nameNode, book.Date1904) : new NetworkDaysFunction(engine, kind, intlArguments, nameNode, book.Date1904);
				return call;
			}
			default:
				return null;
			}
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			switch (function)
			{
			case CalcEngine.ATFuncNum.IFERROR:
				IfError(ref state, result);
				break;
			case CalcEngine.ATFuncNum.SUMIFS:
			case CalcEngine.ATFuncNum.COUNTIFS:
			case CalcEngine.ATFuncNum.AVERAGEIF:
			case CalcEngine.ATFuncNum.AVERAGEIFS:
				// As COUNTIF's: a criterion's error is kept as the value compared with, an array of criteria spread over.
				CalcFromArguments(ref state, true, result);
				break;
			case CalcEngine.ATFuncNum.GCD:
			case CalcEngine.ATFuncNum.LCM:
				Divisors(ref state, result);
				break;
			case CalcEngine.ATFuncNum.XOR:
				ExclusiveOr(ref state, result);
				break;
			default:
				// The node that calculates the call (intl), or a function of one value per argument: its
				// item form (CalcFromStack) over the arguments' slots.
				if (intl != null)
				{
					intl.Calc(ref state, result);
				}
				else
				{
					CalcFromArguments(ref state, false, result);
				}
				break;
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
		}

		/// <summary>The item form of the functions of one value per argument: the function on one place's items, the first at index.</summary>
		private void OfOneValues(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			switch (function)
			{
			case CalcEngine.ATFuncNum.EDATE:
			case CalcEngine.ATFuncNum.EOMONTH:
				AddMonths(ref state, index, result);
				break;
			case CalcEngine.ATFuncNum.MROUND:
			case CalcEngine.ATFuncNum.QUOTIENT:
			case CalcEngine.ATFuncNum.ISEVEN:
			case CalcEngine.ATFuncNum.ISODD:
			case CalcEngine.ATFuncNum.DELTA:
			case CalcEngine.ATFuncNum.GESTEP:
			case CalcEngine.ATFuncNum.RANDBETWEEN:
			case CalcEngine.ATFuncNum.ERF:
			case CalcEngine.ATFuncNum.ERF_PRECISE:
			case CalcEngine.ATFuncNum.ERFC:
			case CalcEngine.ATFuncNum.ERFC_PRECISE:
				OfNumbers(ref state, index, result);
				break;
			case CalcEngine.ATFuncNum.WEEKNUM:
			case CalcEngine.ATFuncNum.ISOWEEKNUM:
				WeekNumber(ref state, index, result);
				break;
			case CalcEngine.ATFuncNum.YEARFRAC:
				YearFraction(ref state, index, result);
				break;
			default:
				// The conversions are named X2Y: X the base converted from, Y the base converted to.
				string name = function.ToString();
				ConvertBase(ref state, index, result, BaseOf(name[0]), BaseOf(name[4]));
				break;
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
		}

		/// <summary>The number base a conversion's name letter stands for (B, O, D, H).</summary>
		private static int BaseOf(char letter)
		{
			return letter == 'B' ? 2 : letter == 'O' ? 8 : letter == 'D' ? 10 : 16;
		}

		/// <summary>
		/// X2Y(number [, places]): the number (text of at most 10 digits of base from, the tenth
		/// digit's top bit the sign, or a decimal number) written in base to; a negative number as
		/// 10 digits of two's complement, a positive one padded to places digits. A digit of
		/// another base, a number past the 10 digits of base to, or too few places is #NUM!.
		/// </summary>
		private void ConvertBase(ref CalcEngine.CalcContext state, int index, CalcValue result, int from, int to)
		{
			double number;
			if (from == 10)
			{
				number = Math.Truncate(state.SegmentArray[index].ToNumber(ref state));
			}
			else
			{
				EscapedNameBuffer buffer = default(EscapedNameBuffer);
				state.SegmentArray[index].ToText(ref state, ref buffer);
				string text = buffer.ToString().Trim();
				number = 0.0;
				if (text.Length > 10)
				{
					state.Error = ValueError.Num;
				}
				for (int i = 0; i < text.Length && !state.HasError; i++)
				{
					int digit = Uri.IsHexDigit(text[i]) ? Uri.FromHex(text[i]) : from;
					if (digit >= from)
					{
						state.Error = ValueError.Num;
					}
					number = number * from + digit;
				}
				if (text.Length == 10 && number >= Math.Pow(from, 10) / 2)
				{
					number -= Math.Pow(from, 10);
				}
			}
			if (state.HasError)
			{
				return;
			}
			if (to == 10)
			{
				result.SetNumber(ref state, number);
				return;
			}
			double limit = Math.Pow(to, 10) / 2;
			if (number < -limit || number >= limit)
			{
				state.Error = ValueError.Num;
				return;
			}
			string digits = Convert.ToString(number < 0 ? (long)(number + 2 * limit) : (long)number, to).ToUpperInvariant();
			if (dji.Length > 1 && number >= 0)
			{
				double places = Math.Truncate(state.SegmentArray[index + 1].ToNumber(ref state));
				if (state.HasError)
				{
					return;
				}
				if (places < digits.Length || places > 10)
				{
					state.Error = ValueError.Num;
					return;
				}
				digits = digits.PadLeft((int)places, '0');
			}
			result.SetValue(digits);
		}

		/// <summary>
		/// EDATE(start, months): the date months whole months from start, its day cut to the month's
		/// last; EOMONTH(start, months): the last day of that month. A start or a result outside the
		/// book's date system is #NUM!.
		/// </summary>
		private void AddMonths(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double start = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double months = Math.Truncate(state.SegmentArray[index + 1].ToNumber(ref state));
			if (state.HasError)
			{
				return;
			}
			if (!DateTimeUtil.IsInRange(start, state.IsDate1904) || Math.Abs(months) > 120000.0)
			{
				state.Error = ValueError.Num;
				return;
			}
			DateTimeUtil date = default(DateTimeUtil);
			date.SetValue(start, state.IsDate1904);
			int total = date.Year * 12 + date.Month - 1 + (int)months;
			int year = total / 12;
			int month = total % 12;
			int last = DateTimeUtil.DaysInMonth(month, year);
			int day = function == CalcEngine.ATFuncNum.EOMONTH ? last : Math.Min(date.Day, last);
			// Serial 0 is day 0 of January 1900: its day stays 0, the last day of the month before.
			int serial = year < 10000 ? DateTimeUtil.GetSerialWrapped(year, month + 1, day, state.IsDate1904) : -1;
			if (total < 0 || serial < 0)
			{
				state.Error = ValueError.Num;
				return;
			}
			result.SetNumber(ref state, serial);
		}

		/// <summary>
		/// The values of the arguments (GCD, LCM, XOR): an argument's value, or
		/// each item of the range or array it gives, empty items left out. As numbers, truncated
		/// (a logical is #VALUE!), or as logicals, 1 or 0 (a text of a range or array left out).
		/// An error is the result.
		/// </summary>
		private System.Collections.Generic.List<double> Values(ref CalcEngine.CalcContext state, bool logical)
		{
			System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
			state.PushSlot();
			FormulaResult argument = state.ActiveSegment;
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			for (int i = 0; i < dji.Length && !state.HasError; i++)
			{
				dji[i].CalcArray(ref state, argument);
				bool many = argument.IsReference() || argument.GetKind() == FormulaValueKind.Array;
				int rows = 1;
				int columns = 1;
				argument.GetSize(ref rows, ref columns);
				for (int column = 0; column < columns && !state.HasError; column++)
				{
					int used = ConditionalAggregateFunction.UsedRows(argument, column, rows);
					for (int row = 0; row < used && !state.HasError; row++)
					{
						argument.GetItem(ref state, row, column, item);
						FormulaValueKind kind = item.GetKind();
						if (kind == FormulaValueKind.Error)
						{
							state.Error = item.GetErrorCode();
						}
						else if (kind == FormulaValueKind.Logical && !logical)
						{
							state.Error = ValueError.Value;
						}
						else if (kind != FormulaValueKind.Empty && (kind != FormulaValueKind.Text || !many || !logical))
						{
							values.Add(logical ? (item.ToBool(ref state) ? 1.0 : 0.0) : Math.Truncate(item.ToNumber(ref state)));
						}
					}
				}
			}
			state.PopSlots(2);
			return values;
		}

		/// <summary>
		/// GCD(number1, ...): the greatest common divisor of the numbers (0 for none); LCM(number1,
		/// ...): their least common multiple (0 where one is 0). A number below 0 or from 2^53 on,
		/// or a multiple from 2^53 on, is #NUM!.
		/// </summary>
		private void Divisors(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			System.Collections.Generic.List<double> numbers = Values(ref state, false);
			bool gcd = function == CalcEngine.ATFuncNum.GCD;
			double value = gcd ? 0.0 : 1.0;
			for (int i = 0; i < numbers.Count && !state.HasError; i++)
			{
				double a = value;
				double b = numbers[i];
				if (b < 0.0 || b >= 9007199254740992.0)
				{
					state.Error = ValueError.Num;
				}
				while (b != 0.0)
				{
					double rest = a % b;
					a = b;
					b = rest;
				}
				value = gcd ? a : (a == 0.0 ? 0.0 : value / a * numbers[i]);
			}
			if (value >= 9007199254740992.0)
			{
				state.Error = ValueError.Num;
			}
			if (!state.HasError)
			{
				result.SetNumber(ref state, value);
			}
		}

		/// <summary>XOR(logical1, ...): TRUE where an odd number of the values is TRUE; no value is #VALUE!.</summary>
		private void ExclusiveOr(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			System.Collections.Generic.List<double> values = Values(ref state, true);
			if (!state.HasError && values.Count == 0)
			{
				state.Error = ValueError.Value;
			}
			if (!state.HasError)
			{
				double count = 0.0;
				foreach (double value in values)
				{
					count += value;
				}
				result.SetValue(count % 2.0 == 1.0);
			}
		}

		/// <summary>
		/// The functions of one or two numbers (the second 0 where it is left out): ISEVEN and ISODD
		/// of the number truncated; DELTA (1 where the numbers are equal) and GESTEP (1 where the
		/// number is at least the step); MROUND, the number rounded to the nearest multiple (half
		/// away from 0; numbers of different signs #NUM!); QUOTIENT, the whole part of the quotient
		/// (#DIV/0! by 0); RANDBETWEEN, a whole number from bottom to top (none #NUM!); ERF, the
		/// error function from 0 to the number, or from the first to the second; ERFC, 1 less ERF.
		/// </summary>
		private void OfNumbers(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double number = state.SegmentArray[index].ToNumber(ref state);
			double other = dji.Length > 1 ? state.SegmentArray[index + 1].ToNumber(ref state) : 0.0;
			if (state.HasError)
			{
				return;
			}
			switch (function)
			{
			case CalcEngine.ATFuncNum.ISEVEN:
			case CalcEngine.ATFuncNum.ISODD:
				result.SetValue((Math.Truncate(number) % 2.0 == 0.0) == (function == CalcEngine.ATFuncNum.ISEVEN));
				break;
			case CalcEngine.ATFuncNum.DELTA:
				result.SetValue(number == other ? 1.0 : 0.0);
				break;
			case CalcEngine.ATFuncNum.GESTEP:
				result.SetValue(number >= other ? 1.0 : 0.0);
				break;
			case CalcEngine.ATFuncNum.MROUND:
				if (number * other < 0.0)
				{
					state.Error = ValueError.Num;
					break;
				}
				result.SetNumber(ref state, other == 0.0 ? 0.0 : Math.Round(number / other, MidpointRounding.AwayFromZero) * other);
				break;
			case CalcEngine.ATFuncNum.QUOTIENT:
				if (other == 0.0)
				{
					state.Error = ValueError.Div0;
					break;
				}
				result.SetNumber(ref state, Math.Truncate(number / other));
				break;
			case CalcEngine.ATFuncNum.RANDBETWEEN:
				double bottom = Math.Ceiling(number);
				double top = Math.Floor(other);
				if (bottom > top)
				{
					state.Error = ValueError.Num;
					break;
				}
				result.SetNumber(ref state, bottom + Math.Floor(state.NextRandom() * (top - bottom + 1.0)));
				break;
			case CalcEngine.ATFuncNum.ERFC:
			case CalcEngine.ATFuncNum.ERFC_PRECISE:
				result.SetNumber(ref state, ComplementaryError(number));
				break;
			default:
				result.SetNumber(ref state, dji.Length > 1 ? ComplementaryError(number) - ComplementaryError(other) : 1.0 - ComplementaryError(number));
				break;
			}
		}

		/// <summary>The complementary error function, erfc(x) = 2 Φ(-x √2), from the standard normal distribution.</summary>
		private static double ComplementaryError(double x)
		{
			return 2.0 * StandardNormalDistribution(-x * Math.Sqrt(2.0));
		}

		/// <summary>
		/// WEEKNUM(date [, type]): the week of the date in its year, the weeks starting on the day
		/// the type names (1 or 17 Sunday, 2 or 11 Monday, 12 to 16 Tuesday to Saturday) and the
		/// first holding 1 January; type 21 the ISO week (from Monday, the year of its Thursday). A
		/// date outside the book's dates or another type is #NUM!. ISOWEEKNUM(date): type 21.
		/// </summary>
		private void WeekNumber(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double serial = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double type = function == CalcEngine.ATFuncNum.ISOWEEKNUM ? 21.0 : dji.Length > 1 ? Math.Truncate(state.SegmentArray[index + 1].ToNumber(ref state)) : 1.0;
			if (state.HasError)
			{
				return;
			}
			// The week's first day as a weekday (1 Sunday to 7 Saturday), 0 for no type.
			int first = type == 1.0 || type == 2.0 ? (int)type : type >= 11.0 && type <= 17.0 ? (int)(type - 10.0) % 7 + 1 : type == 21.0 ? 2 : 0;
			if (first == 0 || !DateTimeUtil.IsInRange(serial, state.IsDate1904))
			{
				state.Error = ValueError.Num;
				return;
			}
			DateTimeUtil date = default(DateTimeUtil);
			date.SetValue(serial, state.IsDate1904);
			int weekStart = (int)serial - (date.Weekday - first + 7) % 7;
			if (type == 21.0)
			{
				date.SetValue(weekStart + 3, state.IsDate1904);
				result.SetNumber(ref state, (weekStart + 3 - DateTimeUtil.GetSerial(date.Year, 1, 1, state.IsDate1904)) / 7 + 1);
				return;
			}
			result.SetNumber(ref state, Math.Max(0, weekStart - DateTimeUtil.GetSerial(date.Year, 1, 1, state.IsDate1904) + 6) / 7 + 1);
		}

		/// <summary>
		/// YEARFRAC(start, end [, basis]): the fraction of a year between the whole dates under the
		/// basis (0 US 30/360, 1 actual/actual, 2 actual/360, 3 actual/365, 4 European 30/360;
		/// BondHelper.YearFraction). A date outside the book's dates or another basis is #NUM!.
		/// </summary>
		private void YearFraction(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			double start = Math.Floor(state.SegmentArray[index].ToNumber(ref state));
			double end = Math.Floor(state.SegmentArray[index + 1].ToNumber(ref state));
			double basis = dji.Length > 2 ? Math.Truncate(state.SegmentArray[index + 2].ToNumber(ref state)) : 0.0;
			if (state.HasError)
			{
				return;
			}
			if (!DateTimeUtil.IsInRange(start, state.IsDate1904) || !DateTimeUtil.IsInRange(end, state.IsDate1904) || basis < 0.0 || basis > 4.0)
			{
				state.Error = ValueError.Num;
				return;
			}
			result.SetNumber(ref state, BondHelper.YearFraction(ref state, (int)start, (int)end, (int)basis, state.IsDate1904));
		}

		/// <summary>IFERROR(value, value_if_error): the value (a reference gives its cell's), or the second argument's where the value is an error.</summary>
		private void IfError(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			dji[0].Calc(ref state, result);
			result.ResolveToSingleValue(ref state);
			if (state.HasError || result.IsError())
			{
				state.ResetStatus();
				dji[1].Calc(ref state, result);
				result.ResolveToSingleValue(ref state);
			}
		}

		/// <summary>
		/// The array form: IFERROR and the functions of one value per argument spread over an array
		/// value (CalcFromStack for each place's items; CalcFromItems also over a range), WORKDAY
		/// and NETWORKDAYS through their .INTL node's item form; the functions over ranges through Calc
		/// (SUMIFS ... AVERAGEIFS spread over their criteria, GCD, LCM and XOR take theirs whole).
		/// </summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			switch (function)
			{
			case CalcEngine.ATFuncNum.SUMIFS:
			case CalcEngine.ATFuncNum.COUNTIFS:
			case CalcEngine.ATFuncNum.AVERAGEIF:
			case CalcEngine.ATFuncNum.AVERAGEIFS:
			case CalcEngine.ATFuncNum.GCD:
			case CalcEngine.ATFuncNum.LCM:
			case CalcEngine.ATFuncNum.XOR:
				Calc(ref state, result);
				return;
			case CalcEngine.ATFuncNum.IFERROR:
				CalcFromArguments(ref state, true, result);
				return;
			}
			if (intl != null)
			{
				intl.CalcArray(ref state, result);
				return;
			}
			CalcFromItems(ref state, result);
		}

		/// <summary>IFERROR on one place's items: the value, or the value if error where the value is an error; SUMIFS and its kin on one place's criteria; the other functions through OfOneValues.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			switch (function)
			{
			case CalcEngine.ATFuncNum.IFERROR:
				break;
			case CalcEngine.ATFuncNum.SUMIFS:
			case CalcEngine.ATFuncNum.COUNTIFS:
			case CalcEngine.ATFuncNum.AVERAGEIF:
			case CalcEngine.ATFuncNum.AVERAGEIFS:
				Aggregate(ref state, index, result);
				return;
			default:
				OfOneValues(ref state, index, result);
				return;
			}
			state.SegmentArray[state.SegmentArray[index].IsError() ? index + 1 : index].CopyTo(ref state, result);
		}

		/// <summary>SUMIFS, COUNTIFS, AVERAGEIF and AVERAGEIFS take their ranges whole (their criteria are spread over); the other functions none.</summary>
		internal override bool SupportsOperator(int index)
		{
			if (function != CalcEngine.ATFuncNum.SUMIFS && function != CalcEngine.ATFuncNum.COUNTIFS && function != CalcEngine.ATFuncNum.AVERAGEIF && function != CalcEngine.ATFuncNum.AVERAGEIFS)
			{
				return false;
			}
			int first = function == CalcEngine.ATFuncNum.COUNTIFS || function == CalcEngine.ATFuncNum.AVERAGEIF ? 0 : 1;
			return (index - first) % 2 != 1;
		}

		/// <summary>
		/// SUMIFS(sum_range, range1, criterion1, ...), COUNTIFS(range1, criterion1, ...),
		/// AVERAGEIF(range, criterion [, average_range]) and AVERAGEIFS(average_range, range1,
		/// criterion1, ...): the places where every range meets its criterion (a criterion as SUMIF
		/// takes it, ConditionalAggregateFunction.Criterion) are counted, or the numbers at those
		/// places of the sum or average range are summed or averaged (no number to average is
		/// #DIV/0!). Ranges of another size than the first are #VALUE!; an error summed is the result.
		/// The arguments stand in the slots from index on.
		/// </summary>
		private void Aggregate(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			bool averageIf = function == CalcEngine.ATFuncNum.AVERAGEIF;
			int first = function == CalcEngine.ATFuncNum.COUNTIFS || averageIf ? 0 : 1;
			int pairs = averageIf ? 1 : (dji.Length - first) / 2;
			FormulaResult[] ranges = new FormulaResult[pairs];
			ConditionalAggregateFunction.Criterion[] tests = new ConditionalAggregateFunction.Criterion[pairs];
			int rows = 1;
			int columns = 1;
			for (int i = 0; i < pairs; i++)
			{
				ranges[i] = state.SegmentArray[index + first + i * 2];
				FormulaResult criterion = state.SegmentArray[index + first + i * 2 + 1];
				criterion.ResolveToSingleValue(ref state);
				if (criterion.IsError())
				{
					// An error criterion is a value the cells compare with, not the result (as COUNTIF's).
					state.ResetStatus();
				}
				tests[i] = new ConditionalAggregateFunction.Criterion(ref state, criterion);
				int rangeRows = 1;
				int rangeColumns = 1;
				ranges[i].GetSize(ref rangeRows, ref rangeColumns);
				if (i == 0)
				{
					rows = rangeRows;
					columns = rangeColumns;
				}
				else if (rangeRows != rows || rangeColumns != columns)
				{
					state.Error = ValueError.Value;
				}
			}
			FormulaResult values = null;
			if (function != CalcEngine.ATFuncNum.COUNTIFS && (!averageIf || dji.Length > 2))
			{
				values = state.SegmentArray[index + (averageIf ? 2 : 0)];
				int valueRows = 1;
				int valueColumns = 1;
				values.GetSize(ref valueRows, ref valueColumns);
				if (averageIf && values.IsReference())
				{
					GridRect area = new GridRect(values.drf, values.drb, values.drf + rows - 1, values.drb + columns - 1);
					values.SetReference(values.GetCells(), ref area);
				}
				else if (valueRows != rows || valueColumns != columns)
				{
					state.Error = ValueError.Value;
				}
			}
			else if (averageIf)
			{
				values = ranges[0];
			}
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			double total = 0.0;
			int count = 0;
			int numbers = 0;
			for (int column = 0; column < columns && state.IsSuccess(); column++)
			{
				// Rows past the last used cell of every range are empty: they are counted at once.
				int used = values != null ? ConditionalAggregateFunction.UsedRows(values, column, rows) : 0;
				for (int i = 0; i < pairs; i++)
				{
					used = Math.Max(used, ConditionalAggregateFunction.UsedRows(ranges[i], column, rows));
				}
				used = Math.Min(used, rows);
				bool emptyMatches = true;
				item.SetEmpty();
				for (int i = 0; i < pairs && emptyMatches; i++)
				{
					emptyMatches = tests[i].Matches(ref state, item);
				}
				if (emptyMatches)
				{
					count += rows - used;
				}
				for (int row = 0; row < used && state.IsSuccess(); row++)
				{
					bool matches = true;
					for (int i = 0; i < pairs && matches; i++)
					{
						ranges[i].GetItem(ref state, row, column, item);
						if (item.IsError())
						{
							// An error read from a range is a value its criterion compares, not the result.
							state.ResetStatus();
						}
						matches = tests[i].Matches(ref state, item);
					}
					if (!matches)
					{
						continue;
					}
					count++;
					if (values != null)
					{
						values.GetItem(ref state, row, column, item);
						if (item.IsError())
						{
							state.Error = item.GetErrorCode();
						}
						else if (item.IsNumberValue())
						{
							total += item.GetNumber();
							numbers++;
						}
					}
				}
			}
			state.PopSlot();
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
				return;
			}
			if (function == CalcEngine.ATFuncNum.COUNTIFS)
			{
				result.SetValue((double)count);
			}
			else if (function == CalcEngine.ATFuncNum.SUMIFS)
			{
				result.SetValue(total);
			}
			else if (numbers == 0)
			{
				result.SetError(ref state, ValueError.Div0);
			}
			else
			{
				result.SetValue(total / numbers);
			}
		}
	}
}
