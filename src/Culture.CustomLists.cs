internal partial class WorkbookCulture
{
	/// <summary>
	/// Adds this culture's built-in custom lists to the set's parsed lists, in Excel's order:
	/// abbreviated day names, full day names, abbreviated month names, full month names (the set
	/// makes room for these four before its own lists, WorkbookSet.cs GetParsedCustomLists). No build
	/// holds the body; written from that caller.
	/// </summary>
	internal void AddBuiltInCustomLists(꼖 set)
	{
		string[] abbreviatedDays = new string[7];
		string[] days = new string[7];
		for (int i = 0; i < 7; i++)
		{
			abbreviatedDays[i] = AbbreviatedDayName(i);
			days[i] = DayName(i);
		}
		string[] abbreviatedMonths = new string[12];
		string[] months = new string[12];
		for (int i = 0; i < 12; i++)
		{
			abbreviatedMonths[i] = AbbreviatedMonthName(i + 1);
			months[i] = MonthName(i + 1);
		}
		set.AddCustomLists(abbreviatedDays);
		set.AddCustomLists(days);
		set.AddCustomLists(abbreviatedMonths);
		set.AddCustomLists(months);
	}
}
