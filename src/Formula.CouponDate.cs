using System;
using SpreadsheetGear;

internal sealed partial class CalcEngine
{
	internal partial struct CalcContext
	{
		/// <summary>
		/// A function's result as it is returned: a number past the finite doubles (or NaN) is
		/// #NUM! (reported to the state, 0 returned); a subnormal one is 0. No build declares it;
		/// written from its callers (the bond and coupon functions).
		/// </summary>
		internal double CheckResult(double value)
		{
			double magnitude = Math.Abs(value);
			if (!(magnitude <= 1.7976931348623157E+308))
			{
				Error = ValueError.Num;
				return 0.0;
			}
			return magnitude < 2.2250738585072014E-308 ? 0.0 : value;
		}
	}
}

internal partial class FormulaCore
{
	/// <summary>
	/// A date of a bond's coupon schedule: its calendar parts and serial, and the schedule rules
	/// the coupon functions share. Coupon dates fall every 12 / frequency months back from
	/// maturity, on maturity's day of the month (the month's last day where the month is shorter,
	/// or where maturity is the last day of its month). No build declares it; written from its
	/// callers (Formula.CouponFunctions.cs, FunctionLibrary.cs), as the coupon functions are documented.
	/// </summary>
	internal struct CouponDate
	{
		/// <summary>The day count basis argument of the bond functions (0 to 4).</summary>
		internal enum DayCountBasis
		{
			Us30360,
			ActualActual,
			Actual360,
			Actual365,
			European30360
		}

		private int year;

		private int month;

		private int day;

		private int serial;

		internal void FromSerial(double value, bool use1904)
		{
			DateTimeUtil date = default(DateTimeUtil);
			date.SetValue(Math.Floor(value), use1904);
			year = date.Year;
			month = date.Month;
			day = date.Day;
			serial = (int)Math.Floor(value);
		}

		/// <summary>The date of the calendar parts; the serial is -1 where they are no date of the system.</summary>
		internal void Set(int year, int month, int day, bool use1904)
		{
			this.year = year;
			this.month = month;
			this.day = day;
			serial = DateTimeUtil.GetSerial(year, month, day, use1904);
		}

		internal int Serial()
		{
			return serial;
		}

		internal int Year()
		{
			return year;
		}

		internal int Month()
		{
			return month;
		}

		internal int Day()
		{
			return day;
		}

		internal int DaysInMonth()
		{
			return DaysInMonth(month, year);
		}

		/// <summary>Days in a month (1 to 12) of a year, in the serials' calendar.</summary>
		internal static int DaysInMonth(int month, int year)
		{
			return DateTimeUtil.DaysInMonth(month - 1, year);
		}

		internal static bool IsLeapYear(int year)
		{
			return DateTimeUtil.IsExcelLeapYear(year);
		}

		/// <summary>The schedule date months before maturity (after it where months is negative).</summary>
		private void SetMonthsBefore(CouponDate maturity, int months, bool use1904)
		{
			int total = maturity.year * 12 + maturity.month - 1 - months;
			int targetYear = total / 12;
			int targetMonth = total % 12 + 1;
			int last = DaysInMonth(targetMonth, targetYear);
			Set(targetYear, targetMonth, maturity.day == maturity.DaysInMonth() ? last : Math.Min(maturity.day, last), use1904);
		}

		/// <summary>
		/// The number of coupon periods from the last coupon date on or before settlement to
		/// maturity, which is the number of coupons payable after settlement.
		/// </summary>
		internal static int CouponCount(CouponDate settlement, CouponDate maturity, int frequency, bool use1904)
		{
			int months = 12 / frequency;
			CouponDate date = default(CouponDate);
			int periods = 0;
			do
			{
				periods++;
				date.SetMonthsBefore(maturity, periods * months, use1904);
			}
			while (date.serial > settlement.serial);
			return periods;
		}

		/// <summary>This date becomes the last coupon date on or before settlement.</summary>
		internal void SetPrevious(CouponDate settlement, CouponDate maturity, int frequency, bool use1904)
		{
			SetMonthsBefore(maturity, CouponCount(settlement, maturity, frequency, use1904) * (12 / frequency), use1904);
		}

		/// <summary>This date becomes the first coupon date after settlement.</summary>
		internal void SetNext(CouponDate settlement, CouponDate maturity, int frequency, bool use1904)
		{
			SetMonthsBefore(maturity, (CouponCount(settlement, maturity, frequency, use1904) - 1) * (12 / frequency), use1904);
		}

		/// <summary>
		/// This date becomes the coupon date one period after start (the month's last day where
		/// start is the last of its month); false past the year 9999.
		/// </summary>
		internal bool TryAdvance(CouponDate start, int frequency, bool use1904)
		{
			if ((start.year * 12 + start.month - 1 + 12 / frequency) / 12 > 9999)
			{
				return false;
			}
			SetMonthsBefore(start, -(12 / frequency), use1904);
			return true;
		}

		/// <summary>
		/// Days in the coupon period that holds this date (settlement): the actual days between
		/// its coupon dates for the actual/actual basis, 365 / frequency for actual/365, else
		/// 360 / frequency. The last flag changes nothing (guess: no caller shows it).
		/// </summary>
		internal double PeriodDays(CouponDate maturity, int frequency, DayCountBasis basis, bool use1904, bool flag)
		{
			switch (basis)
			{
			case DayCountBasis.ActualActual:
				CouponDate previous = default(CouponDate);
				CouponDate next = default(CouponDate);
				previous.SetPrevious(this, maturity, frequency, use1904);
				next.SetNext(this, maturity, frequency, use1904);
				return next.serial - previous.serial;
			case DayCountBasis.Actual365:
				return 365.0 / frequency;
			default:
				return 360.0 / frequency;
			}
		}

		/// <summary>
		/// Days from this date to another under the basis: 30-day months for the 30/360 bases
		/// (the US method, as DAYS360: a start on its month's last day and an end on the 31st
		/// after a start on the 30th or later count as the 30th; the European one, every 31st as
		/// the 30th), actual days for the others.
		/// </summary>
		internal int DaysUntil(CouponDate other, DayCountBasis basis)
		{
			int startDay = day;
			int endDay = other.day;
			switch (basis)
			{
			case DayCountBasis.Us30360:
				if (day == DaysInMonth())
				{
					startDay = 30;
				}
				if (endDay == 31 && startDay >= 30)
				{
					endDay = 30;
				}
				break;
			case DayCountBasis.European30360:
				startDay = Math.Min(startDay, 30);
				endDay = Math.Min(endDay, 30);
				break;
			default:
				return other.serial - serial;
			}
			return (other.year - year) * 360 + (other.month - month) * 30 + endDay - startDay;
		}

		/// <summary>Days from the last coupon date on or before settlement to settlement, under the basis.</summary>
		internal static int DaysFromPeriodStart(CouponDate settlement, CouponDate maturity, int frequency, DayCountBasis basis, bool use1904)
		{
			CouponDate previous = default(CouponDate);
			previous.SetPrevious(settlement, maturity, frequency, use1904);
			return previous.DaysUntil(settlement, basis);
		}

		/// <summary>
		/// Days from settlement to the next coupon date: counted under the basis where byBasis is
		/// set, else (guess: the 30/360 bases' price and yield) the period's days less those from
		/// its start.
		/// </summary>
		internal static double DaysToNextCoupon(CouponDate settlement, CouponDate maturity, int frequency, DayCountBasis basis, bool use1904, bool byBasis)
		{
			if (!byBasis)
			{
				return settlement.PeriodDays(maturity, frequency, basis, use1904, false) - DaysFromPeriodStart(settlement, maturity, frequency, basis, use1904);
			}
			CouponDate next = default(CouponDate);
			next.SetNext(settlement, maturity, frequency, use1904);
			return settlement.DaysUntil(next, basis);
		}
	}

	/// <summary>Day count helpers of the bond functions. No build declares it; written from its caller (ACCRINTM).</summary>
	internal static class BondHelper
	{
		/// <summary>
		/// The fraction of a year from start to end under the basis (as YEARFRAC): 30/360 days
		/// over 360 for the 30/360 bases, actual days over 360 or 365, and for actual/actual the
		/// actual days over the length of the year (366 where a 29 February lies in a span of a
		/// year or less, or both dates lie in one leap year), or over the average length of the
		/// years spanned.
		/// </summary>
		internal static double YearFraction(ref CalcEngine.CalcContext state, int start, int end, int basisCode, bool use1904)
		{
			CouponDate first = default(CouponDate);
			CouponDate last = default(CouponDate);
			first.FromSerial(Math.Min(start, end), use1904);
			last.FromSerial(Math.Max(start, end), use1904);
			CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
			int days = first.DaysUntil(last, basis);
			switch (basis)
			{
			case CouponDate.DayCountBasis.Actual360:
				return days / 360.0;
			case CouponDate.DayCountBasis.Actual365:
				return days / 365.0;
			case CouponDate.DayCountBasis.ActualActual:
				break;
			default:
				return days / 360.0;
			}
			bool withinYear = first.Year() == last.Year() || (last.Year() == first.Year() + 1 && (last.Month() < first.Month() || (last.Month() == first.Month() && last.Day() <= first.Day())));
			if (withinYear)
			{
				// Two dates of one leap year count 366 days, a 29 February between them or not.
				bool leapDay = first.Year() == last.Year() && CouponDate.IsLeapYear(first.Year());
				for (int y = first.Year(); y <= last.Year() && !leapDay; y++)
				{
					if (CouponDate.IsLeapYear(y))
					{
						int leap = DateTimeUtil.GetSerial(y, 2, 29, use1904);
						leapDay = leap >= first.Serial() && leap <= last.Serial();
					}
				}
				return days / (leapDay ? 366.0 : 365.0);
			}
			CouponDate yearStart = default(CouponDate);
			CouponDate yearEnd = default(CouponDate);
			yearStart.Set(first.Year(), 1, 1, use1904);
			yearEnd.Set(last.Year() + 1, 1, 1, use1904);
			return days / ((yearEnd.Serial() - yearStart.Serial()) / (double)(last.Year() - first.Year() + 1));
		}
	}
}
