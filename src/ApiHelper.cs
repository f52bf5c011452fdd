/// <summary>
/// Static helpers that adapt SpreadsheetGear interface objects to the internal worksheet, locale
/// and grid-rectangle types, mostly by casting an interface to its concrete class (Worksheet,
/// Worksheet.PageSetup2, FormulaCore.DefinedName) and calling an internal method on it. The
/// rectangle helpers are the bridge: ToGridRect turns an IRange into inclusive min and max row and
/// column bounds. GetAreas, IsWithin, CountValues and ExpandToMergeArea build on ToGridRect, while
/// GetRange and GetAddress turn rectangles back into ranges or A1 text. Lookups (page breaks,
/// workbooks, indexes, unused names) scan linearly and return null or -1 when nothing matches.
/// </summary>
internal class ApiHelper : RenderColors
{
	internal static string GetBareName(SpreadsheetGear.IName name)
	{
		// Keeps only the text after the first "!", so a sheet-scoped name such as "Sheet1!Total"
		// becomes "Total". A name without "!" is returned unchanged.
		string text = name.Name;
		int num = text.IndexOf("!");
		if (num != -1)
		{
			text = text.Substring(num + 1);
		}
		return text;
	}

	internal static SpreadsheetGear.IRange EvaluateRange(SpreadsheetGear.IRange range, string reference)
	{
		return EvaluateRange((SpreadsheetGear.ISheet)range.Worksheet, reference);
	}

	internal static SpreadsheetGear.IRange EvaluateRange(SpreadsheetGear.ISheet sheet, string reference)
	{
		// A null reference yields null rather than being passed to the sheet.
		if (reference == null)
		{
			return null;
		}
		SpreadsheetGear.IRange result = sheet.EvaluateRange(reference);
		return result;
	}

	internal static SpreadsheetGear.IHPageBreak FindHPageBreak(SpreadsheetGear.IRange range)
	{
		SpreadsheetGear.IHPageBreaks horizontalPageBreaks = range.Worksheet.HPageBreaks;
		for (int i = 0; i < horizontalPageBreaks.Count; i++)
		{
			SpreadsheetGear.IHPageBreak result = horizontalPageBreaks[i];
			// Only the range's top row is compared, so the first break on that row is returned
			// whatever the range's height. FindVPageBreak below does the same with the left
			// column.
			if (result.Location.Row == range.Row)
			{
				return result;
			}
		}
		return null;
	}

	internal static SpreadsheetGear.IVPageBreak FindVPageBreak(SpreadsheetGear.IRange range)
	{
		SpreadsheetGear.IVPageBreaks verticalPageBreaks = range.Worksheet.VPageBreaks;
		for (int i = 0; i < verticalPageBreaks.Count; i++)
		{
			SpreadsheetGear.IVPageBreak result = verticalPageBreaks[i];
			if (result.Location.Column == range.Column)
			{
				return result;
			}
		}
		return null;
	}

	internal static SpreadsheetGear.IWorkbook FindWorkbook(SpreadsheetGear.IWorkbooks workbooks, string name, bool matchFullName)
	{
		SpreadsheetGear.IWorkbook workbook = ((name == null) ? null : workbooks[name]);
		// When matchFullName is set, a hit by name is kept only if the workbook's FullName also
		// equals the given name under the locale comparison. Otherwise null is returned even
		// though the lookup succeeded.
		if (workbook == null || !matchFullName)
		{
			return workbook;
		}
		if (!Workbook.NamesEqual(((꼖)workbook.WorkbookSet).GetLocale(), workbook.FullName, name, true))
		{
			return null;
		}
		return workbook;
	}

	internal static string GetErrorText(SpreadsheetGear.IWorkbookSet workbookSet, SpreadsheetGear.ValueError error)
	{
		return ((꼖)workbookSet).GetLocale().ErrorText(error);
	}

	internal static string GetCellText(SpreadsheetGear.IRange range, bool formatted)
	{
		return GetCellText(range.Worksheet, range.Row, range.Column, formatted);
	}

	internal static string GetCellText(SpreadsheetGear.IWorksheet worksheet, int row, int column, bool formatted)
	{
		return ((Worksheet)worksheet).GetCellText(row, column, formatted);
	}

	internal static NumberFormat GetNumberFormat(SpreadsheetGear.IRange range)
	{
		return GetCellFormat(range).NumberFormat();
	}

	internal static CellFormat GetCellFormat(SpreadsheetGear.IRange range)
	{
		return ((Worksheet)range.Worksheet).GetFormat(range.Row, range.Column);
	}

	internal static SpreadsheetGear.IPageSetup GetPageSetup(SpreadsheetGear.IWorksheet worksheet)
	{
		return InitializePrinterDefaults(worksheet.PageSetup);
	}

	internal static SpreadsheetGear.IPageSetup InitializePrinterDefaults(SpreadsheetGear.IPageSetup pageSetup)
	{
		((Worksheet.PageSetup2)pageSetup).InitializePrinterDefaults(true);
		return pageSetup;
	}

	internal static SpreadsheetGear.Advanced.Cells.IValue GetValue(SpreadsheetGear.IRange range)
	{
		SpreadsheetGear.Advanced.Cells.IValues values = (SpreadsheetGear.Advanced.Cells.IValues)range.Worksheet;
		return values[range.Row, range.Column];
	}

	internal static int CountValues(SpreadsheetGear.IRange range)
	{
		int num = 0;
		SpreadsheetGear.Advanced.Cells.IValues values = (SpreadsheetGear.Advanced.Cells.IValues)range.Worksheet;
		GridRect rect = ToGridRect(range);
		// Walks every cell of the rectangle from ToGridRect and counts cells whose stored value is
		// non-null. Cells that have never been set add nothing.
		for (int i = rect.MinRow; i <= rect.MaxRow; i++)
		{
			for (int j = rect.MinColumn; j <= rect.MaxColumn; j++)
			{
				if (values[i, j] != null)
				{
					num++;
				}
			}
		}
		return num;
	}

	internal static int IndexOf(SpreadsheetGear.IWorkbooks workbooks, SpreadsheetGear.IWorkbook workbook)
	{
		for (int i = 0; i < workbooks.Count; i++)
		{
			// Interface == compares references, so only the same workbook object matches. The
			// result is -1 when it is absent.
			if (workbooks[i] == workbook)
			{
				return i;
			}
		}
		return -1;
	}

	internal static string GetUnusedName(SpreadsheetGear.INames names, bool forSheet)
	{
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		string text;
		int num = 1;
		// Tries "SheetName1", "SheetName2", … (or "BookName" plus a number) until the names
		// collection has no entry. The text is copied out with ToString before the lookup because
		// the scratch buffer is shared.
		while (true)
		{
			buffer.SetText(forSheet ? "SheetName" : "BookName");
			buffer.AppendInteger(num);
			text = buffer.ToString();
			if (names[text] == null)
			{
				break;
			}
			num++;
		}
		return text;
	}

	internal static bool IsNewlyCreated(SpreadsheetGear.IWorkbook workbook)
	{
		return 関.뽔(workbook).IsNewlyCreatedInternal();
	}

	internal static bool IsBuiltIn(SpreadsheetGear.IName name)
	{
		return ((FormulaCore.DefinedName)name).IsBuiltIn();
	}

	internal static bool 뽔(SpreadsheetGear.IName name, SpreadsheetGear.IWorksheet worksheet)
	{
		// The object casts force a reference comparison: true only when the defined name's sheet
		// is this very worksheet object.
		return (object)((FormulaCore.DefinedName)name).GetSheet() == (object)worksheet;
	}

	internal static string GetRelativeAddress(SpreadsheetGear.IRange range)
	{
		return range.GetAddress(false, false, SpreadsheetGear.ReferenceStyle.A1, false, null);
	}

	internal static string GetExternalAddress(SpreadsheetGear.IRange range)
	{
		return range.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, true, null);
	}

	internal static GridRect ToGridRect(SpreadsheetGear.IRange range)
	{
		// Bounds are inclusive. A range at row 1, column 1 with 4 rows and 3 columns gives max row
		// 1+4-1=4 and max column 1+3-1=3.
		GridRect result = new GridRect(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1);
		return result;
	}

	internal static void GetAreas(SpreadsheetGear.IRange range, AreaList areas)
	{
		int areaCount = range.AreaCount;
		// The list is cleared to the area count first, then receives one rectangle per area in
		// area order.
		areas.Clear(areaCount);
		for (int i = 0; i < areaCount; i++)
		{
			areas.Add(ToGridRect(range.GetArea(i)));
		}
	}

	internal static bool IsWithin(SpreadsheetGear.IRange inner, SpreadsheetGear.IRange outer)
	{
		GridRect first = ToGridRect(inner);
		GridRect second = ToGridRect(outer);
		return second.Contains(first);
	}

	internal static SpreadsheetGear.IRange GetBottomRightCell(SpreadsheetGear.IRange range)
	{
		// Indexing is relative to the range, so [RowCount-1, ColumnCount-1] is its last cell.
		SpreadsheetGear.IRange result = range[range.RowCount - 1, range.ColumnCount - 1];
		return result;
	}

	internal static string GetAddress(SpreadsheetGear.IWorkbookSet workbookSet, SpreadsheetGear.IWorksheet worksheet, AreaList areas, bool includeWorkbook, bool rowAbsolute, bool columnAbsolute)
	{
		string text = "";
		for (int i = 0; i < areas.GetCount(); i++)
		{
			// Areas are joined with the workbook set's locale list separator, with no separator
			// before the first.
			if (i != 0)
			{
				text += 関.뽔(workbookSet).GetLocale().ListSeparator().ToString();
			}
			text += GetAddress(workbookSet, worksheet, areas.GetItem(i), includeWorkbook, rowAbsolute, columnAbsolute);
		}
		return text;
	}

	internal static SpreadsheetGear.IRange GetRange(SpreadsheetGear.IWorksheet worksheet, AreaList areas)
	{
		// The address is built absolute and without a sheet prefix (worksheet null), then resolved
		// against this worksheet's cells.
		string address = GetAddress(worksheet.WorkbookSet, null, areas, false, true, true);
		return worksheet.Cells[address];
	}

	internal static string GetAddress(SpreadsheetGear.IWorkbookSet workbookSet, SpreadsheetGear.IWorksheet worksheet, GridRect rect, bool includeWorkbook, bool rowAbsolute, bool columnAbsolute)
	{
		// The row and column absolute flags apply to both corners alike.
		string text = workbookSet.GetAddress(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn, 0, 0, rowAbsolute, columnAbsolute, rowAbsolute, columnAbsolute, false, SpreadsheetGear.ReferenceStyle.A1);
		if (worksheet != null)
		{
			// The sheet name, with the workbook when includeWorkbook is set, is prefixed only when
			// a worksheet is given.
			text = 関.뽔(workbookSet).GetSheetName(関.뽔(worksheet), includeWorkbook) + text;
		}
		return text;
	}

	internal static SpreadsheetGear.IRange GetCell(SpreadsheetGear.IWorksheet worksheet, CellAddress address)
	{
		return worksheet.Cells[address.GetRow(), address.GetColumn()];
	}

	internal static SpreadsheetGear.IRange GetRange(SpreadsheetGear.IWorksheet worksheet, GridRect rect)
	{
		return worksheet.Cells[rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn];
	}

	internal static GridRect ExpandToMergeArea(SpreadsheetGear.IWorksheet worksheet, GridRect rect)
	{
		// The rectangle grows to cover every merged area its range touches.
		SpreadsheetGear.IRange range = GetRange(worksheet, rect).EntireMergeArea;
		rect = ToGridRect(range);
		return rect;
	}
}
