/*
 * Keeps a workbook's document properties and converts spreadsheet day serials to and from calendar
 * and clock fields. DocumentProperties holds properties in a list and in a name index that is
 * built on first use, and drops any entry whose name fails IsValidName or that the index does not
 * accept. SerialDateTime stores a value as day serial and milliseconds, or as date and time
 * fields, and a set of flags records which forms are current. The Ensure methods fill in a missing
 * form from the other, so getters can be called in any order after SetSerial or SetSerialSeconds.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
internal partial class DocumentProperties : IDocumentProperties
{
	/// <summary>
	/// Read hands both namespaces to the reader, and Write uses the first for the Properties
	/// element and the second for the "vt" prefix.
	/// </summary>
	private static readonly string[] PropertyNamespaces = new string[2]
	{
		sg_섄.사,
		sg_섄.쁪
	};

	private sg_쌵 workbook;

	private sg_솴<sg_쓁> items;

	/// <summary>
	/// Null until GetIndex builds it, and Clear sets it back to null.
	/// </summary>
	private sg_앦<sg_쓁>.gy index;

	/// <summary>
	/// A single reusable key for name lookups, so each search does not create a new object.
	/// </summary>
	private sg_쓁 lookupKey;

	internal DocumentProperties(sg_쌵 workbook)
	{
		this.workbook = workbook;
		items.빚();
	}

	internal sg_앦<sg_쓁>.gy GetIndex()
	{
		if (index == null)
		{
			index = new sg_앦<sg_쓁>.gy(1);
		}
		return index;
	}

	[SpecialName]
	internal int GetCount()
	{
		return items.빥();
	}

	internal sg_쓁 this[int position] => items[position];

	int IDocumentProperties.Count
	{
		get
		{
			VerifyAccess();
			return items.빥();
		}
	}

	IWorkbook IDocumentProperties.Parent => workbook;

	/// <summary>
	/// The index is rebuilt with capacity for every incoming property. An entry is kept only if its
	/// name is valid and the index call returns that same object, otherwise it is removed from the
	/// list.
	/// </summary>
	internal void SetProperties(sg_쓁[] properties, ref sg_솴<int> indexMap)
	{
		index = new sg_앦<sg_쓁>.gy(properties.Length);
		items.븹(properties);
		for (int i = 0; i < items.빥(); i++)
		{
			sg_쓁 property = items[i];
			if ((object)(IsValidName(property.뺆()) ? index.비(property) : null) != (object)property)
			{
				items.빏(i);
				// Stepping back one keeps the element that shifts into slot i from being skipped.
				i--;
			}
		}
	}

	internal void Detach()
	{
		workbook = null;
	}

	IDocumentProperty IDocumentProperties.this[int position]
	{
		get
		{
			VerifyAccess();
			// Out-of-range positions throw IndexOutOfRangeException rather than reaching the list.
			if (position < 0 || position >= items.빥())
			{
				throw new IndexOutOfRangeException();
			}
			return items[position];
		}
	}

	internal static bool NamesEqual(string first, string second)
	{
		return sg_웜.솓.븹(first, second);
	}

	internal sg_쓁 this[string name]
	{
		get
		{
			if (lookupKey == null)
			{
				lookupKey = new sg_쓁(this);
			}
			// The name is written into the shared key before the search, so the key's contents
			// change on every call.
			lookupKey.븹(name);
			return GetIndex()[lookupKey];
		}
	}

	internal void VerifyAccess()
	{
		workbook.삡();
	}

	internal void MarkModified()
	{
		workbook.비(sg_왹.罫);
	}

	internal void Remove(sg_쓁 property)
	{
		items.비(property);
		index.븹(property);
		property.비();
	}

	internal void ValidateNewName(string name)
	{
		ValidateName(name);
		if (빥(name))
		{
			ThrowAlreadyExists(name);
		}
	}

	internal static void ThrowAlreadyExists(string name)
	{
		throw new ArgumentException("Document property '" + name + "' already exists.");
	}

	/// <summary>
	/// Returns false for null, empty, or any name containing a character below a space, such as a
	/// tab or newline.
	/// </summary>
	internal static bool IsValidName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		string text = name;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] < ' ')
			{
				return false;
			}
		}
		return true;
	}

	internal static void ValidateName(string name)
	{
		if (!IsValidName(name))
		{
			throw new ArgumentException("'" + name + "' is not a valid document property name.");
		}
	}

	IDocumentProperty IDocumentProperties.Add(string name, object value)
	{
		VerifyAccess();
		ValidateNewName(name);
		sg_쓁.븹(ref value, false, true);
		// The new property takes over the object last held in lookupKey. Clearing the field means
		// later name lookups cannot rename the property just added.
		sg_쓁 property = lookupKey;
		lookupKey = null;
		property.비(value);
		items.븹(property);
		index.빏(property);
		MarkModified();
		return property;
	}

	void IDocumentProperties.Clear()
	{
		VerifyAccess();
		int count = items.빥();
		// Nothing happens for an empty collection, so clearing it does not mark the workbook
		// modified.
		if (count != 0)
		{
			for (int i = 0; i < count; i++)
			{
				items[i].비();
			}
			items.빚();
			// Dropping the index makes the next GetIndex call build a fresh one with capacity 1.
			index = null;
			MarkModified();
		}
	}

	internal void Read(sg_셆 reader)
	{
		if (reader.GetReader().ReadToFollowing("Properties", sg_섄.사))
		{
			reader.븹(PropertyNamespaces, delegate
			{
				sg_쓁 property = new sg_쓁(this, reader);
				// A property read from the file is added only if its name is valid, the value
				// returned by 빻 is not null and the index accepts that object.
				if (IsValidName(property.뺆()) && property.빻() != null && (object)GetIndex().비(property) == (object)property)
				{
					items.븹(property);
				}
			});
		}
	}

	internal void Write(XmlPartWriter writer)
	{
		writer.WriteStartElementInNamespace("Properties", sg_섄.사);
		writer.WriteAttribute("xmlns", "vt", null, sg_섄.쁪);
		int count = items.빥();
		for (int i = 0; i < count; i++)
		{
			// Positions start at 2, so the first property is written with 2, the second with 3,
			// and so on.
			items[i].븹(writer, i + 2);
		}
		writer.WriteEndElement();
	}
}
internal struct SerialDateTime
{
	/// <summary>
	/// Flag bits saying which representation is current: Serial and TimeOfDay for the serial form,
	/// Date and Time for the split fields.
	/// </summary>
	private enum Parts
	{
		Serial = 1,
		TimeOfDay,
		Date = 4,
		Time = 8
	}

	internal const int MaxSerial = 2958465;

	internal const int Offset1904 = 1462;

	internal const int MillisecondsPerDay = 86400000;

	internal const int SecondsPerDay = 86400;

	internal const long TicksAtEpoch = 599264352000000000L;

	internal const long TicksPerDay = 864000000000L;

	internal const long TicksPerSecond = 10000000L;

	internal const int TicksPerMillisecond = 10000;

	private int serialDays;

	private int milliseconds;

	/// <summary>
	/// SetSerial sets this to Serial and TimeOfDay, and each Ensure method adds the bit for the
	/// part it computes.
	/// </summary>
	private Parts valid;

	/// <summary>
	/// month and day are zero-based, and the getters add 1.
	/// </summary>
	private byte month;

	private short day;

	private ushort year;

	private byte hour;

	private byte minute;

	private byte second;

	private ushort millisecond;

	/// <summary>
	/// serialDays is always counted in the 1900 system, and this flag decides whether GetSerialDays
	/// shifts it by 1462.
	/// </summary>
	private bool date1904;

	private static byte[] DaysInMonth = new byte[12]
	{
		31, 28, 31, 30, 31, 30, 31, 31, 30, 31,
		30, 31
	};

	/// <summary>
	/// Running totals of days at the end of each month in a non-leap year, so index 1 (59) is the
	/// count through February.
	/// </summary>
	private static ushort[] CumulativeDays = new ushort[12]
	{
		31, 59, 90, 120, 151, 181, 212, 243, 273, 304,
		334, 365
	};

	private const int DaysInFirstCentury = 36525;

	private const int DaysPerCentury = 36524;

	private const int DaysPerFourYears = 1461;

	private const int DaysPerFourCenturies = 146097;

	private const int DaysInFirstYear = 366;

	private const int DaysIn201Years = 73416;

	[SpecialName]
	internal int GetSerialDays()
	{
		EnsureSerial();
		if (!date1904)
		{
			return serialDays;
		}
		return serialDays - 1462;
	}

	[SpecialName]
	internal int GetDay()
	{
		EnsureDateFields();
		// Returns 1 to 31 from the zero-based day field.
		return day + 1;
	}

	[SpecialName]
	internal int GetDaysInMonth()
	{
		EnsureDateFields();
		return DaysInMonthOf(month, year);
	}

	internal static int DaysInMonthOf(int monthIndex, int forYear)
	{
		if (monthIndex != 1 || !IsLeapYear(forYear))
		{
			return DaysInMonth[monthIndex];
		}
		return 29;
	}

	[SpecialName]
	internal bool IsLastDayOfMonth()
	{
		return GetDay() == GetDaysInMonth();
	}

	[SpecialName]
	internal int GetHour()
	{
		EnsureTimeFields();
		return hour;
	}

	[SpecialName]
	internal int GetTotalHours()
	{
		return (int)(GetSerial() * 24.0);
	}

	[SpecialName]
	internal int GetMillisecond()
	{
		EnsureTimeFields();
		return millisecond;
	}

	[SpecialName]
	internal int GetMinute()
	{
		EnsureTimeFields();
		return minute;
	}

	[SpecialName]
	internal int GetTotalMinutes()
	{
		return (int)(GetSerial() * 24.0 * 60.0);
	}

	[SpecialName]
	internal int GetMonth()
	{
		EnsureDateFields();
		return month + 1;
	}

	[SpecialName]
	internal int GetQuarter()
	{
		EnsureDateFields();
		// Month indexes 0 to 2 give quarter 1, and 9 to 11 give quarter 4.
		return month / 3 + 1;
	}

	[SpecialName]
	internal int GetSecond()
	{
		EnsureTimeFields();
		return second;
	}

	[SpecialName]
	internal int GetTotalSeconds()
	{
		return (int)(GetSerial() * 24.0 * 60.0 * 60.0);
	}

	[SpecialName]
	internal double GetSerial()
	{
		EnsureSerial();
		EnsureMilliseconds();
		return (double)GetSerialDays() + GetTimeOfDay();
	}

	internal void SetSerial(double serial, bool use1904)
	{
		// The assignment records the date system for later getters, and a 1904 serial is moved
		// into the 1900 count.
		if (date1904 = use1904)
		{
			serial += 1462.0;
		}
		// Rounding to whole milliseconds before the split gives, for 1.5, 129600000 ms, so
		// serialDays is 1 and milliseconds is 43200000.
		serial = RoundAway(serial * 86400000.0);
		serialDays = (int)(serial / 86400000.0);
		milliseconds = (int)(serial - (double)serialDays * 86400000.0);
		valid = Parts.Serial | Parts.TimeOfDay;
	}

	[SpecialName]
	internal double GetTimeOfDay()
	{
		EnsureMilliseconds();
		// The constant is 1/86400000, which turns milliseconds back into a fraction of a day.
		return (double)milliseconds * 1.1574074074074074E-08;
	}

	[SpecialName]
	internal int GetDayOfWeek()
	{
		EnsureSerial();
		// Serial 1 gives (7 % 7) + 1 = 1, and each later day adds one, wrapping after 7.
		return (serialDays + 6) % 7 + 1;
	}

	internal static int GetDayOfWeek(int serial)
	{
		return (serial + 6) % 7 + 1;
	}

	[SpecialName]
	internal int GetYear()
	{
		EnsureDateFields();
		return year;
	}

	/// <summary>
	/// Every year divisible by 4 up to 2096 counts as leap, including 1900. Later years follow full
	/// Gregorian rules. IsGregorianLeapYear returns false for 1900.
	/// </summary>
	internal static bool IsLeapYear(int forYear)
	{
		if ((forYear & 3) == 0)
		{
			if (forYear > 2096)
			{
				return forYear % 100 != 0 || forYear % 400 == 0;
			}
			return true;
		}
		return false;
	}

	internal static bool IsGregorianLeapYear(int forYear)
	{
		if ((forYear & 3) == 0)
		{
			if (forYear % 100 != 0)
			{
				return true;
			}
			return forYear % 400 == 0;
		}
		return false;
	}

	internal static bool IsValidDate(int forYear, int forMonth, int forDay, bool use1904)
	{
		if (forYear < 100 && forYear >= 0)
		{
			// Two-digit years below 30 become 20xx and the rest become 19xx.
			forYear = forYear + ((forYear < 30) ? 2000 : 1900);
		}
		if (forYear < (use1904 ? 1904 : 1900) || forYear > 9999 || forMonth < 1 || forMonth > 12 || forDay < 1)
		{
			return false;
		}
		if (forDay <= DaysInMonth[forMonth - 1])
		{
			return true;
		}
		if (forMonth == 2 && forDay == 29)
		{
			// Because IsLeapYear treats 1900 as leap, 29 February 1900 is accepted.
			return IsLeapYear(forYear);
		}
		return false;
	}

	internal static bool IsValidDaySerial(int serial, bool use1904)
	{
		if (use1904)
		{
			serial += 1462;
		}
		if (serial >= 1)
		{
			return serial <= 2958465;
		}
		return false;
	}

	internal static bool HasFraction(double value)
	{
		return Math.Floor(value) != value;
	}

	internal static bool IsValidDateSerial(double serial, bool use1904)
	{
		if (use1904)
		{
			serial += 1462.0;
		}
		if (serial >= 1.0)
		{
			return serial <= 2958465.0;
		}
		return false;
	}

	internal static bool IsValidDateTimeSerial(double serial, bool use1904)
	{
		if (use1904)
		{
			serial += 1462.0;
		}
		// Unlike the date checks, zero and fractions up to just below MaxSerial + 1 are allowed,
		// since a time may fall on the last day.
		if (serial >= 0.0)
		{
			return serial < 2958466.0;
		}
		return false;
	}

	internal void SetSerialSeconds(double serial, bool use1904)
	{
		if (date1904 = use1904)
		{
			serial += 1462.0;
		}
		serial = RoundAway(serial * 86400.0);
		serialDays = (int)(serial / 86400.0);
		// The seconds remainder is truncated to an int before being scaled, so the result is
		// always a whole number of seconds in milliseconds.
		milliseconds = (int)(serial - (double)serialDays * 86400.0) * 1000;
		valid = Parts.Serial | Parts.TimeOfDay;
	}

	internal static double RoundAway(double value)
	{
		return Math.Round(value, MidpointRounding.AwayFromZero);
	}

	internal static long ToTicks(double serial, bool use1904)
	{
		if (use1904)
		{
			serial += 1462.0;
		}
		else if (serial < 61.0)
		{
			serial += 1.0;
		}
		return (long)RoundAway(serial * 86400000.0) * 10000L + 599264352000000000L;
	}

	internal static double FromTicks(long ticks, bool use1904)
	{
		double num = (double)(ticks - 599264352000000000L) / 864000000000.0;
		if (use1904)
		{
			num -= 1462.0;
		}
		else if (num < 61.0)
		{
			num -= 1.0;
		}
		return num;
	}

	internal static int DateToSerial(int forYear, int forMonth, int forDay, bool use1904)
	{
		return DateToSerial(forYear, forMonth, forDay, use1904, false);
	}

	internal static int DateToSerial(int forYear, int forMonth, int forDay, bool use1904, bool twoDigitYearsAs1900)
	{
		if (IsValidDate(forYear, forMonth, forDay, use1904))
		{
			if (forYear < 100 && forYear >= 0)
			{
				// twoDigitYearsAs1900 maps every year from 0 to 99 into the 1900s, but IsValidDate
				// above still checked it with the 2000 mapping for years below 30.
				forYear += ((forYear >= 30 || twoDigitYearsAs1900) ? 1900 : 2000);
			}
			forMonth--;
			// Example: 1 March 1900 has month index 2, so forDay = 1 + 59 = 60. The leap day then
			// makes 61, and DaysBeforeYear(1900) is 0, so the result is 61.
			if (forMonth > 1)
			{
				forDay += CumulativeDays[forMonth - 1];
				if (IsLeapYear(forYear))
				{
					forDay++;
				}
			}
			else if (forMonth != 0)
			{
				forDay += 31;
			}
			int num = DaysBeforeYear(forYear) + forDay;
			if (!use1904)
			{
				return num;
			}
			return num - 1462;
		}
		// Invalid dates return -1 instead of throwing.
		return -1;
	}

	internal static int ComposeSerial(int forYear, int forMonth, int forDay, bool use1904)
	{
		// Years below 1900 are taken as offsets from 1900, so 5 becomes 1905.
		if (forYear < 1900)
		{
			forYear += 1900;
		}
		forMonth--;
		if (forMonth > 11)
		{
			forYear += forMonth / 12;
			forMonth %= 12;
		}
		else if (forMonth < 0)
		{
			forYear += (forMonth - 11) / 12;
			forMonth = 12 + forMonth % 12;
			if (forMonth == 12)
			{
				forMonth = 0;
			}
		}
		if (forMonth > 1)
		{
			forDay += CumulativeDays[forMonth - 1];
			if (IsLeapYear(forYear))
			{
				forDay++;
			}
		}
		else if (forMonth != 0)
		{
			forDay += 31;
		}
		if (forYear >= 1900 && forYear <= 9999)
		{
			int num = DaysBeforeYear(forYear) + forDay;
			// A result outside the range the date system allows returns -1. In 1904 mode that
			// range starts at 1462 in the 1900 count.
			if (num >= (use1904 ? 1462 : 0) && num <= 2958465)
			{
				if (!use1904)
				{
					return num;
				}
				return num - 1462;
			}
		}
		return -1;
	}

	/// <summary>
	/// Splits a 1900-based serial into a year and a zero-based day of year. Serial 1 gives 1900 and
	/// day 0, and serial 367 passes the 366-day first year to give 1901 and day 0.
	/// </summary>
	private static int YearFromDays(int serial, out int dayOfYear)
	{
		int years = 0;
		int quotient;
		int days = serial - 1;
		if (days >= DaysInFirstYear)
		{
			years++;
			days -= DaysInFirstYear;
			if (days >= DaysPerFourCenturies)
			{
				quotient = days / DaysPerFourCenturies;
				years += quotient * 400;
				days -= quotient * DaysPerFourCenturies;
			}
			// The first century after 1900 has 36525 days because 2000 is a leap year. Later
			// centuries in the block have 36524.
			if (days >= DaysInFirstCentury)
			{
				years += 100;
				days -= DaysInFirstCentury;
				while (days >= DaysPerCentury)
				{
					years += 100;
					days -= DaysPerCentury;
				}
			}
			quotient = days / DaysPerFourYears;
			years += quotient * 4;
			days -= quotient * DaysPerFourYears;
			if (days >= 365)
			{
				years++;
				days -= 365;
				if (days >= 365)
				{
					years++;
					days -= 365;
					if (days >= 365)
					{
						years++;
						days -= 365;
					}
				}
			}
		}
		dayOfYear = days;
		return years + 1900;
	}

	private void EnsureSerial()
	{
		if ((valid & Parts.Serial) == 0)
		{
			serialDays = 0;
			if ((valid & Parts.Date) != 0)
			{
				// Rebuilds the serial from the date fields, for example Jan 1 1900 becomes 0 + 0 +
				// 0 + 1 = 1. With no date fields it stays 0.
				serialDays = DaysBeforeYear(year) + (month != 0 ? CumulativeDays[month - 1] : 0) + day + 1;
				if (IsLeapYear(year) && month > 1)
				{
					serialDays++;
				}
			}
			valid |= Parts.Serial;
		}
	}

	private void EnsureTimeFields()
	{
		if ((valid & Parts.Time) != 0)
		{
			return;
		}
		if ((valid & Parts.TimeOfDay) == 0)
		{
			milliseconds = 0;
			valid |= Parts.TimeOfDay;
		}
		int i = milliseconds;
		millisecond = (ushort)(i % 1000);
		i /= 1000;
		second = (byte)(i % 60);
		i /= 60;
		minute = (byte)(i % 60);
		// Example: 43200000 ms gives millisecond 0, second 0, minute 0 and hour 12.
		hour = (byte)(i / 60);
		valid |= Parts.Time;
	}

	private void EnsureDateFields()
	{
		if ((valid & Parts.Date) != 0)
		{
			return;
		}
		if ((valid & Parts.Serial) == 0)
		{
			serialDays = 0;
			valid |= Parts.Serial;
		}
		year = (ushort)YearFromDays(serialDays, out var dayOfYear);
		bool isLeapDay = false;
		// Day 59 of a leap year is 29 February. Later days shift back by one so the non-leap
		// running totals apply.
		if (dayOfYear >= 59 && IsLeapYear(year))
		{
			if (dayOfYear == 59)
			{
				month = 1;
				day = 28;
				isLeapDay = true;
			}
			else
			{
				dayOfYear--;
			}
		}
		if (!isLeapDay)
		{
			// dayOfYear / 31 never overshoots the real month, and the loop walks forward from it.
			// For day 45 it starts at month 1, where 45 < 59, giving day index 14, which is 15
			// February.
			month = (byte)(dayOfYear / 31);
			int daysBeforeMonth = (month != 0) ? CumulativeDays[month - 1] : 0;
			while (dayOfYear >= CumulativeDays[month])
			{
				daysBeforeMonth = CumulativeDays[month];
				month++;
			}
			day = (short)(dayOfYear - daysBeforeMonth);
		}
		valid |= Parts.Date;
	}

	private void EnsureMilliseconds()
	{
		if ((valid & Parts.TimeOfDay) == 0)
		{
			milliseconds = 0;
			if ((valid & Parts.Time) != 0)
			{
				milliseconds = hour * 60 * 60 * 1000 + minute * 60 * 1000 + second * 1000 + millisecond;
			}
			valid |= Parts.TimeOfDay;
		}
	}

	/// <summary>
	/// Returns the serial of the day before 1 January of forYear, so 1900 gives 0 and 1901 gives
	/// 366. Before 2100 every fourth year adds a leap day, which matches IsLeapYear.
	/// </summary>
	private static int DaysBeforeYear(int forYear)
	{
		forYear -= 1900;
		int num = 0;
		if (forYear > 400)
		{
			int quotient = (forYear - 1) / 400;
			num = quotient * DaysPerFourCenturies;
			forYear -= quotient * 400;
		}
		while (forYear > 200)
		{
			num += DaysPerCentury;
			forYear -= 100;
		}
		num += forYear / 4 * 1461;
		switch (forYear & 3)
		{
		case 1:
			num += 366;
			break;
		case 2:
			num += 731;
			break;
		case 3:
			num += 1096;
			break;
		}
		return num;
	}
}
internal class DialogSheet : sg_잁, IDialogSheet, ISheet, IPrintable, IFactoryChild
{
	internal DialogSheet(sg_썀 owner)
		: base(owner)
	{
	}
}
