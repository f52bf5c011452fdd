using System;
using SpreadsheetGear;

/// <summary>
/// Argument checks shared by the public members: row and column indexes, areas, casts of the
/// public interfaces to the library's own classes, and the limits on names, text and sizes. The
/// members named as conditions return whether the value is valid; the others throw.
/// </summary>
internal static class 関
{
	/// <summary>Rows in a worksheet.</summary>
	internal static readonly int 쪤 = 1048576;

	/// <summary>Columns in a worksheet (and the longest column array of a sheet).</summary>
	internal static readonly int dwa = 16384;

	private static int licensedRows = 쪤;

	private static int licensedColumns = dwa;

	private static bool limited;

	/// <summary>Columns that the licence allows.</summary>
	internal static int 줺 => licensedColumns;

	/// <summary>Rows that the licence allows.</summary>
	internal static int 뽔()
	{
		return licensedRows;
	}

	/// <summary>Records whether the licence check left the library in its limited state.</summary>
	internal static void 뽔(bool isLimited)
	{
		limited = isLimited;
	}

	/// <summary>Licence reset: back to the unlimited state with the full sheet size.</summary>
	internal static void 삾()
	{
		limited = false;
		licensedRows = 쪤;
		licensedColumns = dwa;
	}

	/// <summary>A row index inside the sheet.</summary>
	internal static bool 삾(int row)
	{
		return row >= 0 && row < 쪤;
	}

	/// <summary>Rows first to last, in order and inside the sheet (CellRange's A1 text parse).</summary>
	internal static bool 삾(int firstRow, int lastRow)
	{
		return firstRow >= 0 && firstRow <= lastRow && lastRow < 쪤;
	}

	/// <summary>A column index inside the sheet.</summary>
	internal static bool 식(int column)
	{
		return column >= 0 && column < dwa;
	}

	/// <summary>A column index inside the sheet.</summary>
	internal static bool 숨(int column)
	{
		return 식(column);
	}

	/// <summary>Columns first to last, in order and inside the sheet.</summary>
	internal static bool 숨(int firstColumn, int lastColumn)
	{
		return firstColumn >= 0 && firstColumn <= lastColumn && lastColumn < dwa;
	}

	/// <summary>Rows first to last cover whole columns.</summary>
	internal static bool 식(int firstRow, int lastRow)
	{
		return firstRow == 0 && lastRow == 쪤 - 1;
	}

	/// <summary>Columns first to last cover whole rows.</summary>
	internal static bool 쎒(int firstColumn, int lastColumn)
	{
		return firstColumn == 0 && lastColumn == dwa - 1;
	}

	/// <summary>A cell inside the sheet.</summary>
	internal static bool 셳(int row, int column)
	{
		return 삾(row) && 식(column);
	}

	/// <summary>An area inside the sheet with its first row and column before its last.</summary>
	internal static bool 뽔(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return firstRow >= 0 && firstRow <= lastRow && lastRow < 쪤 && firstColumn >= 0 && firstColumn <= lastColumn && lastColumn < dwa;
	}

	internal static bool 뽔(Calculation calculation)
	{
		return Enum.IsDefined(typeof(Calculation), calculation);
	}

	internal static bool 뽔(ReferenceStyle referenceStyle)
	{
		return Enum.IsDefined(typeof(ReferenceStyle), referenceStyle);
	}

	internal static bool 뽔(HAlign alignment)
	{
		return Enum.IsDefined(typeof(HAlign), alignment);
	}

	internal static bool 뽔(VAlign alignment)
	{
		return Enum.IsDefined(typeof(VAlign), alignment);
	}

	/// <summary>Throws unless the row index is inside the sheet.</summary>
	internal static void 쓼(int row)
	{
		if (!삾(row))
		{
			throw new ArgumentOutOfRangeException("row");
		}
	}

	/// <summary>Throws unless the column index is inside the sheet.</summary>
	internal static void 윛(int column)
	{
		if (!식(column))
		{
			throw new ArgumentOutOfRangeException("column");
		}
	}

	/// <summary>Throws unless the cell is inside the sheet.</summary>
	internal static void 쑇(int row, int column)
	{
		쓼(row);
		윛(column);
	}

	/// <summary>Throws unless the area is inside the sheet and in order.</summary>
	internal static void 쀉(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!뽔(firstRow, firstColumn, lastRow, lastColumn))
		{
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>Throws unless the row is below the given row count (the licensed rows).</summary>
	internal static void 쀉(int row, int rowCount)
	{
		if (row < 0 || row >= rowCount)
		{
			throw new ArgumentOutOfRangeException("row");
		}
	}

	/// <summary>Throws unless the required length is within the maximum.</summary>
	internal static void 비(int required, int maximum)
	{
		if (required < 0 || required > maximum)
		{
			throw new ArgumentOutOfRangeException("required");
		}
	}

	/// <summary>Throws unless the columns of a "col" element (first, last) are a column span.</summary>
	internal static void 梃(int firstColumn, int lastColumn)
	{
		if (!숨(firstColumn, lastColumn))
		{
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>Sheets in a new workbook: 1 to 255.</summary>
	internal static void 쎒(int count)
	{
		if (count < 1 || count > 255)
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}

	/// <summary>Formulas are at most 8192 characters.</summary>
	internal static void 왦(int length)
	{
		if (length > 8192)
		{
			throw new ArgumentException("Formula exceeds 8192 characters.");
		}
	}

	/// <summary>Cell text is at most 32767 characters.</summary>
	internal static void 쟐(int length)
	{
		if (length > 32767)
		{
			throw new ArgumentException("Text exceeds 32767 characters.");
		}
	}

	/// <summary>Indent levels 0 to 15.</summary>
	internal static void 얱(int indentLevel)
	{
		if (indentLevel < 0 || indentLevel > 15)
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}

	/// <summary>Column widths 0 to 255 characters.</summary>
	internal static void 삾(double width)
	{
		if (width < 0.0 || width > 255.0)
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}

	/// <summary>Font sizes in twentieths of a point: 1 to 409 points.</summary>
	internal static void 뽔(double twips)
	{
		if (twips < 20.0 || twips > 8180.0)
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}

	internal static void 뽔(Pattern pattern)
	{
		if (!Enum.IsDefined(typeof(Pattern), pattern))
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}

	/// <summary>A font name: not null, 1 to 31 characters.</summary>
	internal static void 쀉(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("value");
		}
		if (name.Length == 0 || name.Length > 31)
		{
			throw new ArgumentException("Invalid font name.");
		}
	}

	/// <summary>
	/// A sheet name: 1 to 31 characters, none of : \ / ? * [ ], and no apostrophe at either end.
	/// </summary>
	internal static void 셳(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("value");
		}
		if (name.Length == 0 || name.Length > 31 || name.IndexOfAny(new char[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0 || name[0] == '\'' || name[name.Length - 1] == '\'')
		{
			throw new ArgumentException("Invalid sheet name.");
		}
	}

	/// <summary>Optional text (a validation's prompt or message): null reads as empty.</summary>
	internal static string 뽔(string value)
	{
		return value ?? string.Empty;
	}

	internal static void 뽔(ISheet sheet, string paramName)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	/// <summary>The library's range behind a public range; throws on null or a foreign range.</summary>
	internal static Worksheet.CellRange 뽔(IRange range, string paramName)
	{
		if (range == null)
		{
			throw new ArgumentNullException(paramName);
		}
		Worksheet.CellRange cellRange = range as Worksheet.CellRange;
		if (cellRange == null)
		{
			throw new ArgumentException(paramName);
		}
		return cellRange;
	}

	internal static Worksheet.CellRange 뽔(IRange range)
	{
		return 뽔(range, "range");
	}

	internal static Worksheet.CellRange 븹(IRange range)
	{
		return 뽔(range, "range");
	}

	internal static Worksheet 뽔(IWorksheet worksheet)
	{
		return 븹(worksheet);
	}

	internal static Worksheet 븹(IWorksheet worksheet)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		Worksheet sheet = worksheet as Worksheet;
		if (sheet == null)
		{
			throw new ArgumentException("worksheet");
		}
		return sheet;
	}

	internal static Workbook 뽔(IWorkbook workbook)
	{
		if (workbook == null)
		{
			throw new ArgumentNullException("workbook");
		}
		Workbook book = workbook as Workbook;
		if (book == null)
		{
			throw new ArgumentException("workbook");
		}
		return book;
	}

	internal static 꼖 뽔(IWorkbookSet workbookSet)
	{
		if (workbookSet == null)
		{
			throw new ArgumentNullException("workbookSet");
		}
		꼖 set = workbookSet as 꼖;
		if (set == null)
		{
			throw new ArgumentException("workbookSet");
		}
		return set;
	}
}
