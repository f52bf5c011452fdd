/// <summary>
/// The members of the culture that read from a text cursor.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>
	/// Skips a month name, full or abbreviated, in this culture, ignoring case; month is 1 to 12.
	/// Full names are tried first, so "March" is not read as "Mar".
	/// </summary>
	internal bool TryParseMonth(ref TextCursor cursor, out int month, out bool abbreviated)
	{
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoreCase(MonthName(month)))
			{
				abbreviated = false;
				return true;
			}
		}
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoreCase(AbbreviatedMonthName(month)))
			{
				abbreviated = true;
				return true;
			}
		}
		month = 0;
		abbreviated = false;
		return false;
	}
	/// <summary>
	/// The loose month-name read of a date text: as TryParseMonth(ref, out, out), but each name is
	/// matched by TextCursor.TrySkipIgnoringSeparators, so white space and the culture's group
	/// separator in the input are passed over ("Sep, 2020", "Mar. 5"). Full names first.
	/// </summary>
	internal bool TryParseMonth(ref TextCursor cursor, out int month, out bool abbreviated, char groupSeparator)
	{
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoringSeparators(MonthName(month), groupSeparator))
			{
				abbreviated = false;
				return true;
			}
		}
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoringSeparators(AbbreviatedMonthName(month), groupSeparator))
			{
				abbreviated = true;
				return true;
			}
		}
		month = 0;
		abbreviated = false;
		return false;
	}
}
