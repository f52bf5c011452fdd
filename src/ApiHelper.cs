internal class ApiHelper : RenderColors
{
	internal static string GetBareName(SpreadsheetGear.IName A_0)
	{
		string text = A_0.Name;
		// Only the text after the first "!" is kept, so a sheet-qualified name yields its bare
		// name. A name without "!" is returned unchanged.
		int num = text.IndexOf("!");
		if (num != -1)
		{
			text = text.Substring(num + 1);
		}
		return text;
	}

	internal static SpreadsheetGear.IRange EvaluateRange(SpreadsheetGear.IRange A_0, string A_1)
	{
		return EvaluateRange((SpreadsheetGear.ISheet)A_0.Worksheet, A_1);
	}

	/// <summary>
	/// A null reference yields null rather than being evaluated.
	/// </summary>
	internal static SpreadsheetGear.IRange EvaluateRange(SpreadsheetGear.ISheet A_0, string A_1)
	{
		if (A_1 == null)
		{
			return null;
		}
		SpreadsheetGear.IRange result = A_0.EvaluateRange(A_1);
		return result;
	}

	/// <summary>
	/// This returns the first horizontal break whose row equals the range's top row, or null when
	/// there is none. It does a linear scan over all breaks.
	/// </summary>
	internal static SpreadsheetGear.IHPageBreak FindHPageBreak(SpreadsheetGear.IRange A_0)
	{
		SpreadsheetGear.IHPageBreaks horizontalPageBreaks = A_0.Worksheet.HPageBreaks;
		for (int i = 0; i < horizontalPageBreaks.Count; i++)
		{
			SpreadsheetGear.IHPageBreak result = horizontalPageBreaks[i];
			if (result.Location.Row == A_0.Row)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// This returns the first vertical break whose column equals the range's left column, or null.
	/// </summary>
	internal static SpreadsheetGear.IVPageBreak FindVPageBreak(SpreadsheetGear.IRange A_0)
	{
		SpreadsheetGear.IVPageBreaks verticalPageBreaks = A_0.Worksheet.VPageBreaks;
		for (int i = 0; i < verticalPageBreaks.Count; i++)
		{
			SpreadsheetGear.IVPageBreak result = verticalPageBreaks[i];
			if (result.Location.Column == A_0.Column)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// A null name yields null. When the flag is set, a workbook that is found is also checked by
	/// the call below, and null is returned if that check fails.
	/// </summary>
	internal static SpreadsheetGear.IWorkbook FindWorkbook(SpreadsheetGear.IWorkbooks A_0, string A_1, bool A_2)
	{
		SpreadsheetGear.IWorkbook workbook = ((A_1 == null) ? null : A_0[A_1]);
		if (workbook == null || !A_2)
		{
			return workbook;
		}
		if (!Workbook.NamesEqual(((꼖)workbook.WorkbookSet).GetLocale(), workbook.FullName, A_1, true))
		{
			return null;
		}
		return workbook;
	}

	internal static string GetErrorText(SpreadsheetGear.IWorkbookSet A_0, SpreadsheetGear.ValueError A_1)
	{
		return ((꼖)A_0).GetLocale().ErrorText(A_1);
	}

	internal static string GetCellText(SpreadsheetGear.IRange A_0, bool A_1)
	{
		return GetCellText(A_0.Worksheet, A_0.Row, A_0.Column, A_1);
	}

	internal static string GetCellText(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2, bool A_3)
	{
		return ((Worksheet)A_0).GetCellText(A_1, A_2, A_3);
	}

	internal static NumberFormat GetNumberFormat(SpreadsheetGear.IRange A_0)
	{
		return GetCellFormat(A_0).NumberFormat();
	}

	internal static CellFormat GetCellFormat(SpreadsheetGear.IRange A_0)
	{
		return ((Worksheet)A_0.Worksheet).GetFormat(A_0.Row, A_0.Column);
	}

	internal static SpreadsheetGear.IPageSetup GetPageSetup(SpreadsheetGear.IWorksheet A_0)
	{
		return InitializePrinterDefaults(A_0.PageSetup);
	}

	/// <summary>
	/// Casting requires that this be the engine's own page setup implementation; any other type
	/// throws.
	/// </summary>
	internal static SpreadsheetGear.IPageSetup InitializePrinterDefaults(SpreadsheetGear.IPageSetup A_0)
	{
		((Worksheet.PageSetup2)A_0).InitializePrinterDefaults(true);
		return A_0;
	}

	internal static SpreadsheetGear.Advanced.Cells.IValue GetValue(SpreadsheetGear.IRange A_0)
	{
		SpreadsheetGear.Advanced.Cells.IValues values = (SpreadsheetGear.Advanced.Cells.IValues)A_0.Worksheet;
		return values[A_0.Row, A_0.Column];
	}

	/// <summary>
	/// This counts non-null cells in the bounding rectangle row by row, so the cost is rows times
	/// columns.
	/// </summary>
	internal static int CountValues(SpreadsheetGear.IRange A_0)
	{
		int num = 0;
		SpreadsheetGear.Advanced.Cells.IValues values = (SpreadsheetGear.Advanced.Cells.IValues)A_0.Worksheet;
		GridRect rect = ToGridRect(A_0);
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

	/// <summary>
	/// Reference equality is used. The result is -1 when the workbook is not in the collection.
	/// </summary>
	internal static int IndexOf(SpreadsheetGear.IWorkbooks A_0, SpreadsheetGear.IWorkbook A_1)
	{
		for (int i = 0; i < A_0.Count; i++)
		{
			if (A_0[i] == A_1)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// This tries SheetName1, SheetName2, and so on (or BookName1, ...) and returns the first that
	/// has no existing name. The loop ends only when such a free name is found. It uses a shared
	/// scratch buffer, so it is not reentrant.
	/// </summary>
	internal static string GetUnusedName(SpreadsheetGear.INames A_0, bool A_1)
	{
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		string text;
		int num = 1;
		while (true)
		{
			buffer.SetText(A_1 ? "SheetName" : "BookName");
			buffer.AppendInteger(num);
			text = buffer.ToString();
			if (A_0[text] == null)
			{
				break;
			}
			num++;
		}
		return text;
	}

	internal static bool IsNewlyCreated(SpreadsheetGear.IWorkbook A_0)
	{
		return 関.뽔(A_0).IsNewlyCreatedInternal();
	}

	internal static bool IsBuiltIn(SpreadsheetGear.IName A_0)
	{
		return ((FormulaCore.DefinedName)A_0).IsBuiltIn();
	}

	internal static bool 뽔(SpreadsheetGear.IName A_0, SpreadsheetGear.IWorksheet A_1)
	{
		return (object)((FormulaCore.DefinedName)A_0).GetSheet() == (object)A_1;
	}

	internal static string GetRelativeAddress(SpreadsheetGear.IRange A_0)
	{
		return A_0.GetAddress(false, false, SpreadsheetGear.ReferenceStyle.A1, false, null);
	}

	internal static string GetExternalAddress(SpreadsheetGear.IRange A_0)
	{
		return A_0.GetAddress(true, true, SpreadsheetGear.ReferenceStyle.A1, true, null);
	}

	/// <summary>
	/// Ends are inclusive: a range at row 2, column 3 spanning 4 rows and 2 columns gives rows 2–5
	/// and columns 3–4.
	/// </summary>
	internal static GridRect ToGridRect(SpreadsheetGear.IRange A_0)
	{
		GridRect result = new GridRect(A_0.Row, A_0.Column, A_0.Row + A_0.RowCount - 1, A_0.Column + A_0.ColumnCount - 1);
		return result;
	}

	/// <summary>
	/// Areas are added in order after the target has been given the area count.
	/// </summary>
	internal static void GetAreas(SpreadsheetGear.IRange A_0, AreaList A_1)
	{
		int areaCount = A_0.AreaCount;
		A_1.Clear(areaCount);
		for (int i = 0; i < areaCount; i++)
		{
			A_1.Add(ToGridRect(A_0.GetArea(i)));
		}
	}

	internal static bool IsWithin(SpreadsheetGear.IRange A_0, SpreadsheetGear.IRange A_1)
	{
		GridRect first = ToGridRect(A_0);
		GridRect second = ToGridRect(A_1);
		return second.Contains(first);
	}

	/// <summary>
	/// This is the bottom-right cell of the first area, using zero-based offsets.
	/// </summary>
	internal static SpreadsheetGear.IRange GetBottomRightCell(SpreadsheetGear.IRange A_0)
	{
		SpreadsheetGear.IRange result = A_0[A_0.RowCount - 1, A_0.ColumnCount - 1];
		return result;
	}

	/// <summary>
	/// Areas are joined with a separator obtained from the workbook set; no separator is placed
	/// before the first area.
	/// </summary>
	internal static string GetAddress(SpreadsheetGear.IWorkbookSet A_0, SpreadsheetGear.IWorksheet A_1, AreaList A_2, bool A_3, bool A_4, bool A_5)
	{
		string text = "";
		for (int i = 0; i < A_2.GetCount(); i++)
		{
			if (i != 0)
			{
				text += 関.뽔(A_0).GetLocale().ListSeparator().ToString();
			}
			text += GetAddress(A_0, A_1, A_2.GetItem(i), A_3, A_4, A_5);
		}
		return text;
	}

	internal static SpreadsheetGear.IRange GetRange(SpreadsheetGear.IWorksheet A_0, AreaList A_1)
	{
		// The address is built unqualified and with both absolute flags set to true, then resolved
		// against the sheet's cells.
		string address = GetAddress(A_0.WorkbookSet, null, A_1, false, true, true);
		return A_0.Cells[address];
	}

	internal static string GetAddress(SpreadsheetGear.IWorkbookSet A_0, SpreadsheetGear.IWorksheet A_1, GridRect A_2, bool A_3, bool A_4, bool A_5)
	{
		// The first flag applies to both rows and the second to both columns.
		string text = A_0.GetAddress(A_2.MinRow, A_2.MinColumn, A_2.MaxRow, A_2.MaxColumn, 0, 0, A_4, A_5, A_4, A_5, false, SpreadsheetGear.ReferenceStyle.A1);
		if (A_1 != null)
		{
			text = 関.뽔(A_0).GetSheetName(関.뽔(A_1), A_3) + text;
		}
		return text;
	}

	internal static SpreadsheetGear.IRange GetCell(SpreadsheetGear.IWorksheet A_0, CellAddress A_1)
	{
		return A_0.Cells[A_1.GetRow(), A_1.GetColumn()];
	}

	internal static SpreadsheetGear.IRange GetRange(SpreadsheetGear.IWorksheet A_0, GridRect A_1)
	{
		return A_0.Cells[A_1.MinRow, A_1.MinColumn, A_1.MaxRow, A_1.MaxColumn];
	}

	/// <summary>
	/// This expands the rectangle to the full merge area covering it.
	/// </summary>
	internal static GridRect ExpandToMergeArea(SpreadsheetGear.IWorksheet A_0, GridRect A_1)
	{
		SpreadsheetGear.IRange range = GetRange(A_0, A_1).EntireMergeArea;
		A_1 = ToGridRect(range);
		return A_1;
	}
}
