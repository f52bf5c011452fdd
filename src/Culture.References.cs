/// <summary>
/// The characters of cell reference syntax and the character classes of defined names that the
/// formula text cursor reads with.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>Marks an absolute row or column: $A$1.</summary>
	internal char AbsoluteMarker
	{
		get { return '$'; }
	}

	/// <summary>Separates the two ends of a range: A1:B2.</summary>
	internal char RangeSeparator
	{
		get { return ':'; }
	}

	/// <summary>Starts the row part of an R1C1 reference.</summary>
	internal char RowPrefix
	{
		get { return 'R'; }
	}

	/// <summary>Starts the column part of an R1C1 reference.</summary>
	internal char ColumnPrefix
	{
		get { return 'C'; }
	}

	/// <summary>Follows the sheet name in a reference: Sheet1!A1.</summary>
	internal char eyz
	{
		get { return '!'; }
	}

	/// <summary>
	/// Separates the columns of an array constant: {1,2}. It is the list separator where that is
	/// a comma, else a period, or a backslash when the period is the decimal separator.
	/// </summary>
	internal char ArrayColumnSeparator()
	{
		if (ListSeparator() == ',')
		{
			return ',';
		}
		return DecimalSeparator() == '.' ? '\\' : '.';
	}

	/// <summary>Separates the rows of an array constant: {1,2;3,4}.</summary>
	internal char ArrayRowSeparator()
	{
		return ';';
	}

	/// <summary>The row separator as the formula lexer reads it outside a list.</summary>
	internal char 쎒()
	{
		return ArrayRowSeparator();
	}

	internal static bool IsDigit(char c)
	{
		return c >= '0' && c <= '9';
	}

	internal static bool IsBlank(char c)
	{
		return c == ' ';
	}

	/// <summary>A defined name starts with a letter, '_' or '\'.</summary>
	internal static bool IsNameStart(char c)
	{
		return char.IsLetter(c) || c == '_' || c == '\\';
	}

	/// <summary>After its first character a defined name may also hold digits, '.' and '?'.</summary>
	internal static bool IsNameChar(char c)
	{
		return IsNameStart(c) || char.IsDigit(c) || c == '.' || c == '?';
	}

	/// <summary>The 0-25 index of a column letter in either case, or -1.</summary>
	internal static int ColumnLetterIndex(char c)
	{
		if (c >= 'A' && c <= 'Z')
		{
			return c - 'A';
		}
		if (c >= 'a' && c <= 'z')
		{
			return c - 'a';
		}
		return -1;
	}

	/// <summary>Whether c is an upper-case letter.</summary>
	internal bool IsUpper(char c)
	{
		return char.IsUpper(c);
	}

	/// <summary>Whether c is a lower-case letter.</summary>
	internal bool IsLower(char c)
	{
		return char.IsLower(c);
	}
}
