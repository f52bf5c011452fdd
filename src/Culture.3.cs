/// <summary>
/// The members of the culture that read from a text cursor.
/// </summary>
internal partial class 霌
{
	/// <summary>
	/// Skips a month name, full or abbreviated, in this culture, ignoring case; month is 1 to 12.
	/// Full names are tried first, so "March" is not read as "Mar".
	/// </summary>
	internal bool TryParseMonth(ref TextCursor cursor, out int month, out bool abbreviated)
	{
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoreCase(숨(month)))
			{
				abbreviated = false;
				return true;
			}
		}
		for (month = 1; month <= 12; month++)
		{
			if (cursor.TrySkipIgnoreCase(삾(month)))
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
