/*
 * Converts between spreadsheet serial date numbers and calendar or clock parts using Excel's day
 * counting, where 1900 counts as a leap year. DateTimeUtil keeps up to four representations of one
 * moment: a day serial always counted in the 1900 base, milliseconds since midnight, year with
 * zero-based month and day, and hour, minute, second and millisecond. SetValue and SetValueSeconds
 * set the serial and time and clear the other flags. Each getter then calls EnsureSerial,
 * EnsureDate, EnsureTime or EnsureClock, which derive a missing representation and mark it valid.
 * Static helpers validate dates, build serials from year, month and day, and convert serials to
 * and from DateTime ticks.
 */
using System;
using SpreadsheetGear;

internal struct DateTimeUtil
{
    /// <summary>
    /// Upper bound for serials in the 1900 base; 1904-base checks add Date1904Offset before
    /// comparing with it.
    /// </summary>
    internal const int MaxDays = 2958465;
    /// <summary>
    /// GetSerial(1904, 1, 1, false) traces to DaysBeforeYear 1461 plus day 1, so 1 January 1904 is
    /// 1900-base serial 1462.
    /// </summary>
    internal const int Date1904Offset = 1462;
    internal const int MillisecondsPerDay = 86400000;
    internal const int SecondsPerDay = 86400;
    /// <summary>
    /// Tick count that serial zero maps to in ToTicks, after its adjustments.
    /// </summary>
    internal const long ZeroTicks = 599264352000000000L;
    internal const long TicksPerDay = 864000000000L;
    internal const long TicksPerSecond = 10000000L;
    internal const int TicksPerMillisecond = 10000;

    /// <summary>
    /// Always in the 1900 base, even when is1904 is set; SerialDay converts back.
    /// </summary>
    private int serial;
    /// <summary>
    /// For non-negative input SetValue leaves this between 0 and 86,399,999.
    /// </summary>
    private int milliseconds;
    private DateFlags flags;
    /// <summary>
    /// Month and day are zero-based; Month and Day add one.
    /// </summary>
    private byte month;
    private short day;
    private ushort year;
    private byte hour;
    private byte minute;
    private byte second;
    private ushort millisecond;
    private bool is1904;

    private const int DaysPer100YearsLeap = 36525;
    private const int DaysPer100Years = 36524;
    private const int DaysPer4Years = 1461;
    private const int DaysPer400Years = 146097;
    private const int DaysPerLeapYear = 366;
    private const int FirstSerialOf2101 = 73416;

    internal int SerialDay {
        get {
            EnsureSerial();
            if (!is1904)
                return serial;
            return serial - Date1904Offset;
        }
    }

    internal int Day {
        get {
            EnsureDate();
            return day + 1;
        }
    }

    internal int MonthLength {
        get {
            EnsureDate();
            return DaysInMonth(month, year);
        }
    }

    /// <summary>
    /// month is zero-based here (1 is February), unlike IsValidDate, so it must be 0 to 11.
    /// </summary>
    internal static int DaysInMonth(int month, int year) {
        if (month != 1 || !IsExcelLeapYear(year))
            return daysInMonths[month];
        return 29;
    }

    internal bool IsLastDayOfMonth {
        get {
            return Day == MonthLength;
        }
    }

    internal int Hour {
        get {
            EnsureClock();
            return hour;
        }
    }

    internal int TotalHours {
        get {
            // Truncates toward zero, so a Value of 1.75 gives 42.
            return (int)(Value * 24);
        }
    }

    internal int Millisecond {
        get {
            EnsureClock();
            return millisecond;
        }
    }

    internal int Minute {
        get {
            EnsureClock();
            return minute;
        }
    }

    internal int TotalMinutes {
        get {
            return (int)(Value * 24 * 60);
        }
    }

    internal int Month {
        get {
            EnsureDate();
            return month + 1;
        }
    }

    internal int Quarter {
        get {
            EnsureDate();
            return month / 3 + 1;
        }
    }

    internal int Second {
        get {
            EnsureClock();
            return second;
        }
    }

    internal int TotalSeconds {
        get {
            return (int)(Value * 24 * 60 * 60);
        }
    }

    internal double Value {
        get {
            EnsureSerial();
            EnsureTime();
            // Uses SerialDay, so the result is in the caller's base.
            return SerialDay + TimeFraction;
        }
    }

    internal void SetValue(double value, bool date1904) {
        // The assignment inside the condition stores the base and tests it in one step.
        if (is1904 = date1904)
            value += Date1904Offset;
        // Rounds to whole milliseconds before splitting; 1.5 gives 129,600,000 ms, so serial 1 and
        // 43,200,000 ms.
        value = Round(value * 8.64e7);
        serial = (int)(value / 8.64e7);
        milliseconds = (int)(value - serial * 8.64e7);
        // Assigning rather than OR-ing drops stale date and clock parts.
        flags = DateFlags.SerialValid | DateFlags.TimeValid;
    }

    internal double TimeFraction {
        get {
            EnsureTime();
            // The factor is 1 / 86,400,000, so 43,200,000 ms gives 0.5.
            return milliseconds * 1.1574074074074074E-08;
        }
    }

    internal int Weekday {
        get {
            EnsureSerial();
            // Uses the 1900-base serial so both bases agree; serial 1 gives 7 % 7 + 1 = 1, serial
            // 7 gives 7 and serial 8 gives 1 again.
            return (serial + 6) % 7 + 1;
        }
    }

    internal static int GetWeekday(int serialDay) {
        return (serialDay + 6) % 7 + 1;
    }

    internal int Year {
        get {
            EnsureDate();
            return year;
        }
    }

    /// <summary>
    /// 1900 and 2096 count as leap years; 2100 does not (above 2096, divisible by 100 but not 400),
    /// while 2400 does.
    /// </summary>
    internal static bool IsExcelLeapYear(int year) {
        return (year & 3) == 0 // Years divisible by four are leap years, 1900 included as in Excel,
            && (year <= 2096
                || year % 100 != 0 // years divisible by 100 are not leap years,
                || year % 400 == 0); // but years divisible by 400 are leap years.
    }

    internal static bool IsLeapYear(int year) {
        return (year & 3) == 0
            && (year % 100 != 0
                || year % 400 == 0);
    }

    internal static bool IsValidDate(int year, int month, int day, bool date1904) {
        // Two-digit years 0 to 29 become 2000 to 2029 and 30 to 99 become 1930 to 1999, so 45 is
        // 1945.
        if (year < 100 && year >= 0)
            year += year < 30 ? 2000 : 1900;
        if (year < (date1904 ? 1904 : 1900)
            || year > 9999
            || month < 1
            || month > 12
            || day < 1)
            return false;
        // month is one-based here; 29 February passes in any Excel leap year, 1900 included.
        return day <= daysInMonths[month - 1]
            || month == 2 && day == 29 && IsExcelLeapYear(year);
    }

    internal static bool IsValidSerial(int serialDay, bool date1904) {
        if (date1904)
            serialDay += Date1904Offset;
        // In the 1904 base, serial 0 shifts to 1462 and is valid.
        return serialDay >= 1 && !(serialDay > MaxDays);
    }

    internal static bool HasFraction(double value) {
        return !(Math.Floor(value) == value);
    }

    internal static bool IsValidDateValue(double value, bool date1904) {
        if (date1904)
            value += Date1904Offset;
        return value >= 1 && value <= MaxDays;
    }

    internal static bool IsInRange(double value, bool date1904) {
        if (date1904)
            value += Date1904Offset;
        // Unlike IsValidDateValue, this accepts 0 and fractions below MaxDays + 1, such as a time
        // on the last valid day.
        return value >= 0 && value < MaxDays + 1;
    }

    internal void SetValueSeconds(double value, bool date1904) {
        if (is1904 = date1904)
            value += Date1904Offset;
        value = Round(value * SecondsPerDay);
        serial = (int)(value / SecondsPerDay);
        // The remainder is truncated to whole seconds before scaling, so milliseconds is always a
        // multiple of 1000.
        milliseconds = (int)(value - serial * (double)SecondsPerDay) * 1000;
        flags = DateFlags.SerialValid | DateFlags.TimeValid;
    }

    internal static double Round(double value) {
        // Round 5 to next greater magnitude instead of towards even.
        return Math.Round(value, MidpointRounding.AwayFromZero);
    }

    internal static long ToTicks(double value, bool date1904) {
        if (date1904)
            value += Date1904Offset;
        else if (value < 61)
            ++value; // skip the nonexistent 29 February 1900
        // Rounded to whole milliseconds before scaling, so the result holds no sub-millisecond
        // ticks.
        return (long)Round(value * 8.64e7) * TicksPerMillisecond + ZeroTicks;
    }

    internal static double FromTicks(long ticks, bool date1904) {
        // 8.64e11 equals TicksPerDay, giving days with a fraction; in the 1900 base values below
        // 61 move back one day, so serial 59 goes out as 60 days and comes back as 59.
        double ret = (ticks - ZeroTicks) / 8.64e11;
        if (date1904)
            ret -= Date1904Offset;
        else if (ret < 61)
            --ret;
        return ret;
    }

    internal static int GetSerial(int year, int month, int day, bool date1904) {
        return GetSerial(year, month, day, date1904, false);
    }

    /// <summary>
    /// Returns -1 for any date IsValidDate rejects; validation expands two-digit years to the 2000s
    /// for 0 to 29, and only the expansion below honours force1900s.
    /// </summary>
    internal static int GetSerial(int year, int month, int day, bool date1904, bool force1900s) {
        if (IsValidDate(year, month, day, date1904)) {
            if (year < 100 && year >= 0)
                year += year < 30 && !force1900s ? 2000 : 1900;
            --month; // Convert to 0 based month
            // For 1 March 1900, month becomes 2, day 1 + 59 = 60, plus 1900's leap day gives 61,
            // and DaysBeforeYear(1900) is 0, so the serial is 61.
            if (month > 1) {
                day += cumulativeDays[month - 1];
                if (IsExcelLeapYear(year))
                    ++day;
            } else if (month != 0)
                day += 31;
            int number = DaysBeforeYear(year) + day;
            if (!date1904)
                return number;
            return number - Date1904Offset;
        }
        return -1;
    }

    /// <summary>
    /// Rolls month overflow into the year instead of rejecting it, and day is never range-checked,
    /// so day 0 or 32 lands in a neighbouring month. Years below 1900 are offsets, so 124 becomes
    /// 2024.
    /// </summary>
    internal static int GetSerialWrapped(int year, int month, int day, bool date1904) {
        if (year < 1900)
            year += 1900;
        --month;
        if (month > 11) {
            year += month / 12;
            month %= 12;
        } else if (month < 0) {
            // Month 0 becomes -1, year drops by one, 12 + (-1 % 12) = 11, December of the previous
            // year; month -11 becomes -12, the truncating -23 / 12 gives -1, and 12 + 0 resets to
            // 0, January of the previous year.
            year += (month - 11) / 12;
            month = 12 + month % 12;
            if (month == 12)
                month = 0;
        }
        if (month > 1) {
            day += cumulativeDays[month - 1];
            if (IsExcelLeapYear(year))
                ++day;
        } else if (month != 0)
            day += 31;
        if (year >= 1900 && year <= 9999) {
            int number = DaysBeforeYear(year) + day;
            // The 1900 base accepts 0; the 1904 base rejects numbers below 1462, which would turn
            // negative after the shift.
            if ((number >= (date1904 ? Date1904Offset : 0)) && number <= MaxDays) {
                if (!date1904)
                    return number;
                return number - Date1904Offset;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the calendar year and zero-based dayOfYear. Peels off 366-day 1900, then counts from
    /// 1901 in 400-year blocks, a first century of 36525 days, later centuries of 36524, 1461-day
    /// blocks whose leap year is last, and up to three 365-day years. Serial 367 gives n = 366, so
    /// 1901 with dayOfYear 0; serial 0 gives 1900 with dayOfYear -1.
    /// </summary>
    private static int YearFromSerial(int serialDay, out int dayOfYear) {
        int ret = 0;
        int count;
        int n = serialDay - 1;
        if (n >= DaysPerLeapYear) {
            ret++;
            n -= DaysPerLeapYear;
            if (n >= DaysPer400Years) {
                count = n / DaysPer400Years;
                ret += count * 400;
                n -= count * DaysPer400Years;
            }
            if (n >= DaysPer100YearsLeap) {
                ret += 100;
                n -= DaysPer100YearsLeap;
                while (n >= DaysPer100Years) {
                    ret += 100;
                    n -= DaysPer100Years;
                }
            }
            count = n / DaysPer4Years;
            ret += count * 4;
            n -= count * DaysPer4Years;
            if (n >= 365) {
                ret++;
                n -= 365;
                if (n >= 365) {
                    ret++;
                    n -= 365;
                    if (n >= 365) {
                        ret++;
                        n -= 365;
                    }
                }
            }
        }
        dayOfYear = n;
        return ret + 1900;
    }

    private void EnsureSerial() {
        if ((flags & DateFlags.SerialValid) == 0) {
            // With neither serial nor date parts set, the serial falls back to 0.
            serial = 0;
            if ((flags & DateFlags.DateValid) != 0) {
                // Month and day are zero based here, so this adds whole days before the month plus
                // the one-based day.
                serial = DaysBeforeYear(year) + (month != 0 ? cumulativeDays[month - 1] : 0) + day + 1;
                if (IsExcelLeapYear(year) && month > 1)
                    ++serial;
            }
            flags |= DateFlags.SerialValid;
        }
    }

    private void EnsureClock() {
        if ((flags & DateFlags.ClockValid) == 0) {
            // No time set means midnight.
            if ((flags & DateFlags.TimeValid) == 0) {
                milliseconds = 0;
                flags |= DateFlags.TimeValid;
            }
            // 3,723,004 ms splits into 4 ms, 3 s, 2 min and hour 1, so 01:02:03.004.
            int rest = milliseconds;
            millisecond = (ushort)(rest % 1000);
            rest /= 1000;
            second = (byte)(rest % 60);
            rest /= 60;
            minute = (byte)(rest % 60);
            hour = (byte)(rest / 60);
            flags |= DateFlags.ClockValid;
        }
    }

    private void EnsureDate() {
        if ((flags & DateFlags.DateValid) == 0) {
            if ((flags & DateFlags.SerialValid) == 0) {
                serial = 0;
                flags |= DateFlags.SerialValid;
            }
            int dayOfYear;
            year = (ushort)YearFromSerial(serial, out dayOfYear);
            // In an Excel leap year zero-based day 59 is 29 February; later days drop by one so
            // the non-leap table applies.
            if (dayOfYear == 59 && IsExcelLeapYear(year)) {
                month = 1;
                day = 28;
            } else {
                if (dayOfYear > 59 && IsExcelLeapYear(year))
                    --dayOfYear;
                // No month exceeds 31 days, so dayOfYear / 31 never overshoots and the loop only
                // moves forward. For dayOfYear 59 in a non-leap year, month starts at 1, reaching
                // cumulativeDays[1] = 59 moves it to 2 and day is 0, so 1 March. Serial 0's
                // dayOfYear -1 gives month 0 and day -1, so Day returns 0.
                month = (byte)(dayOfYear / 31);
                int i, j;
                if (month != 0)
                    j = cumulativeDays[month - 1];
                else
                    j = 0;
                i = j;
                while (dayOfYear >= cumulativeDays[month])
                    i = cumulativeDays[month++];
                day = (short)(dayOfYear - i);
            }
            flags |= DateFlags.DateValid;
        }
    }

    private void EnsureTime() {
        if ((flags & DateFlags.TimeValid) == 0) {
            milliseconds = 0;
            // Without clock parts the time stays midnight.
            if ((flags & DateFlags.ClockValid) != 0)
                milliseconds = hour * 60 * 60 * 1000 + minute * 60 * 1000 + second * 1000 + millisecond;
            flags |= DateFlags.TimeValid;
        }
    }

    /// <summary>
    /// Days from 1 January 1900 to 1 January of year, counting 1900 as 366 days. Remainders 1, 2
    /// and 3 add 366, 731 and 1096 because each cycle starts with the leap year. 1901 gives 366,
    /// 1904 gives 1461, and 2101 gives 36524 + 25 * 1461 + 366 = 73415.
    /// </summary>
    private static int DaysBeforeYear(int year) {
        year -= 1900;
        int dn = 0;
        int n;
        if (year > 400) {
            n = (year - 1) / 400;
            dn = n * DaysPer400Years;
            year -= n * 400;
        }
        while (year > 200) {
            dn += DaysPer100Years;
            year -= 100;
        }
        dn += year / 4 * DaysPer4Years;
        switch (year & 3) {
        case 1:
            dn += DaysPerLeapYear;
            break;
        case 2:
            dn += 731;
            break;
        case 3:
            dn += 1096;
            break;
        default:
            break;
        }
        return dn;
    }

    /// <summary>
    /// Zero-based months with February at 28; callers add leap days.
    /// </summary>
    private static byte[] daysInMonths = {
        31, 28, 31, 30,
        31, 30, 31, 31,
        30, 31, 30, 31};

    /// <summary>
    /// Entry i totals months 0 to i, so it is the day count before month i + 1 in a non-leap year;
    /// entry 11 is 365.
    /// </summary>
    private static ushort[] cumulativeDays = {
        31,
        31 + 28,
        31 + 28 + 31,
        31 + 28 + 31 + 30,
        31 + 28 + 31 + 30 + 31,
        31 + 28 + 31 + 30 + 31 + 30,
        31 + 28 + 31 + 30 + 31 + 30 + 31,
        31 + 28 + 31 + 30 + 31 + 30 + 31 + 31,
        31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30,
        31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31,
        31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31 + 30,
        31 + 28 + 31 + 30 + 31 + 30 + 31 + 31 + 30 + 31 + 30 + 31,
    };

    /// <summary>
    /// Each bit marks one representation as current.
    /// </summary>
    [Flags]
    private enum DateFlags : int
    {
        SerialValid = 1,
        TimeValid = 2,
        DateValid = 4,
        ClockValid = 8,
    }
}

internal class SizeLimits
{
    internal const int Small = 164;
    internal const int Large = 2340;
    /// <summary>
    /// 255 is the largest value a byte holds.
    /// </summary>
    internal const int MaxByte = 255;
}

