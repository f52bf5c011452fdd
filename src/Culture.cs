using System;
using System.Globalization;

/// <summary>
/// A workbook set's culture: separators, month and day names, the localized built-in number
/// format codes, and culture-aware case and name comparison. Other parts may add members in
/// further partial parts.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Built-in number formats by id (ECMA-376 Part 1, 18.8.30), written with ',' for the group
	/// separator and '.' for the decimal point; ids with no entry are not built in.
	/// </summary>
	private static readonly string[] BuiltInFormats = CreateBuiltInFormats();

	/// <summary>The invariant culture, used for file contents.</summary>
	internal static readonly WorkbookCulture Invariant = new WorkbookCulture(CultureInfo.InvariantCulture);

	/// <summary>The culture of a workbook set made without one: the current culture.</summary>
	internal static readonly WorkbookCulture Default = new WorkbookCulture(CultureInfo.CurrentCulture);

	private readonly CultureInfo culture;

	private readonly char decimalSeparator;

	private readonly char groupSeparator;

	private WorkbookCulture(CultureInfo culture)
	{
		this.culture = culture;
		string text = culture.NumberFormat.NumberDecimalSeparator;
		decimalSeparator = text.Length == 1 ? text[0] : '.';
		text = culture.NumberFormat.NumberGroupSeparator;
		groupSeparator = text.Length == 1 ? text[0] : ',';
	}

	private static string[] CreateBuiltInFormats()
	{
		string[] formats = new string[50];
		formats[0] = "General";
		formats[1] = "0";
		formats[2] = "0.00";
		formats[3] = "#,##0";
		formats[4] = "#,##0.00";
		formats[5] = "\"$\"#,##0_);(\"$\"#,##0)";
		formats[6] = "\"$\"#,##0_);[Red](\"$\"#,##0)";
		formats[7] = "\"$\"#,##0.00_);(\"$\"#,##0.00)";
		formats[8] = "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)";
		formats[9] = "0%";
		formats[10] = "0.00%";
		formats[11] = "0.00E+00";
		formats[12] = "# ?/?";
		formats[13] = "# ??/??";
		formats[14] = "m/d/yyyy";
		formats[15] = "d-mmm-yy";
		formats[16] = "d-mmm";
		formats[17] = "mmm-yy";
		formats[18] = "h:mm AM/PM";
		formats[19] = "h:mm:ss AM/PM";
		formats[20] = "h:mm";
		formats[21] = "h:mm:ss";
		formats[22] = "m/d/yyyy h:mm";
		formats[37] = "#,##0_);(#,##0)";
		formats[38] = "#,##0_);[Red](#,##0)";
		formats[39] = "#,##0.00_);(#,##0.00)";
		formats[40] = "#,##0.00_);[Red](#,##0.00)";
		formats[41] = "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)";
		formats[42] = "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)";
		formats[43] = "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)";
		formats[44] = "_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00);_(\"$\"* \"-\"??_);_(@_)";
		formats[45] = "mm:ss";
		formats[46] = "[h]:mm:ss";
		formats[47] = "mm:ss.0";
		formats[48] = "##0.0E+0";
		formats[49] = "@";
		return formats;
	}

	internal static WorkbookCulture FromCultureInfo(CultureInfo culture)
	{
		return new WorkbookCulture(culture);
	}

	/// <summary>The culture of a Windows locale id.</summary>
	internal static WorkbookCulture FromLcid(int lcid)
	{
		return new WorkbookCulture(CultureInfo.GetCultureInfo(lcid));
	}

	internal CultureInfo GetCultureInfo()
	{
		return culture;
	}

	/// <summary>The Windows locale id.</summary>
	internal int GetLcid()
	{
		return culture.LCID;
	}

	internal char DecimalSeparator()
	{
		return decimalSeparator;
	}

	internal char GroupSeparator()
	{
		return groupSeparator;
	}

	internal string CurrencySymbol()
	{
		return culture.NumberFormat.CurrencySymbol;
	}

	internal char DateSeparator()
	{
		string text = culture.DateTimeFormat.DateSeparator;
		return text.Length == 1 ? text[0] : '/';
	}

	internal char TimeSeparator()
	{
		string text = culture.DateTimeFormat.TimeSeparator;
		return text.Length == 1 ? text[0] : ':';
	}

	/// <summary>The separator of function arguments and list items.</summary>
	internal char ListSeparator()
	{
		string text = culture.TextInfo.ListSeparator;
		if (text.Length != 1 || text[0] == decimalSeparator)
		{
			return decimalSeparator == ',' ? ';' : ',';
		}
		return text[0];
	}

	internal string TrueText
	{
		get
		{
			return "TRUE";
		}
	}

	internal string FalseText
	{
		get
		{
			return "FALSE";
		}
	}

	/// <summary>The text of an error value, as "#DIV/0!"; empty for ValueError.None.</summary>
	internal string ErrorText(SpreadsheetGear.ValueError error)
	{
		switch (error)
		{
		case SpreadsheetGear.ValueError.Null:
			return "#NULL!";
		case SpreadsheetGear.ValueError.Div0:
			return "#DIV/0!";
		case SpreadsheetGear.ValueError.Value:
			return "#VALUE!";
		case SpreadsheetGear.ValueError.Ref:
			return "#REF!";
		case SpreadsheetGear.ValueError.Name:
			return "#NAME?";
		case SpreadsheetGear.ValueError.Num:
			return "#NUM!";
		case SpreadsheetGear.ValueError.NA:
			return "#N/A";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Puts the three numbers of a typed date, read in the order of this culture's short date
	/// pattern, into the order month, day, year.
	/// </summary>
	internal void ReorderDateParts(ref int first, ref int second, ref int third, ref int firstLength, ref int secondLength, ref int thirdLength)
	{
		string pattern = culture.DateTimeFormat.ShortDatePattern;
		int day = pattern.IndexOf('d');
		int month = pattern.IndexOf('M');
		int year = pattern.IndexOf('y');
		if (day < 0 || month < 0 || year < 0)
		{
			return;
		}
		int[] values = new int[3] { first, second, third };
		int[] lengths = new int[3] { firstLength, secondLength, thirdLength };
		int monthSlot = (month > day ? 1 : 0) + (month > year ? 1 : 0);
		int daySlot = (day > month ? 1 : 0) + (day > year ? 1 : 0);
		int yearSlot = 3 - monthSlot - daySlot;
		first = values[monthSlot];
		firstLength = lengths[monthSlot];
		second = values[daySlot];
		secondLength = lengths[daySlot];
		third = values[yearSlot];
		thirdLength = lengths[yearSlot];
	}

	/// <summary>
	/// Compares two runs of characters ignoring case, in this culture: below, at or above 0.
	/// </summary>
	internal int Compare(char[] first, int firstStart, int firstLength, char[] second, int secondStart, int secondLength)
	{
		return string.Compare(new string(first, firstStart, firstLength), new string(second, secondStart, secondLength), culture, CompareOptions.IgnoreCase);
	}

	/// <summary>
	/// A space stands for a no-break group separator, as such separators are typed as spaces.
	/// </summary>
	internal bool IsGroupSeparator(char c)
	{
		if (c == groupSeparator)
		{
			return true;
		}
		if (c == ' ')
		{
			return groupSeparator == '\u00a0' || groupSeparator == '\u202f';
		}
		return false;
	}

	internal bool IsWhitespace(char c)
	{
		return char.IsWhiteSpace(c);
	}

	internal char ToUpper(char c)
	{
		return culture.TextInfo.ToUpper(c);
	}

	internal char ToLower(char c)
	{
		return culture.TextInfo.ToLower(c);
	}

	/// <summary>Full month name; month is 1 to 12.</summary>
	internal string MonthName(int month)
	{
		return culture.DateTimeFormat.GetMonthName(month);
	}

	/// <summary>Abbreviated month name; month is 1 to 12.</summary>
	internal string AbbreviatedMonthName(int month)
	{
		return culture.DateTimeFormat.GetAbbreviatedMonthName(month);
	}

	/// <summary>Full day name; 0 is Sunday.</summary>
	internal string DayName(int dayOfWeek)
	{
		return culture.DateTimeFormat.GetDayName((DayOfWeek)dayOfWeek);
	}

	/// <summary>Abbreviated day name; 0 is Sunday.</summary>
	internal string AbbreviatedDayName(int dayOfWeek)
	{
		return culture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)dayOfWeek);
	}

	/// <summary>
	/// Whether a one-character literal of a number format is written without quotes: the
	/// currency symbol, which a format may hold bare.
	/// </summary>
	internal bool IsCurrencySymbol(char c)
	{
		return CurrencySymbol().Length == 1 && CurrencySymbol()[0] == c;
	}

	/// <summary>The text of a logical value.</summary>
	internal string LogicalText(bool value)
	{
		return value ? "TRUE" : "FALSE";
	}

	/// <summary>Whether an id below 164 has a built-in number format.</summary>
	internal bool IsBuiltInFormat(int index)
	{
		return index >= 0 && index < BuiltInFormats.Length && BuiltInFormats[index] != null;
	}

	/// <summary>Compares two names ignoring case, in this culture.</summary>
	internal int CompareIgnoreCase(string first, string second)
	{
		return string.Compare(first, second, culture, CompareOptions.IgnoreCase);
	}

	internal bool NamesEqual(string first, string second)
	{
		return CompareIgnoreCase(first, second) == 0;
	}

	internal static bool EqualsOrdinal(string first, string second)
	{
		return string.Equals(first, second);
	}

	internal static UnicodeCategory GetCharCategory(char c)
	{
		return CharUnicodeInfo.GetUnicodeCategory(c);
	}

	internal static UnicodeCategory GetCodePointCategory(int codePoint)
	{
		return CharUnicodeInfo.GetUnicodeCategory(codePoint);
	}
}
