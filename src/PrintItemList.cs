/*
 * Turns workbooks, sheets, ranges and charts into a list of PagePrinter items and prints them page
 * by page. AddPrintables and AddSheet expand a workbook into its visible sheets, and a worksheet
 * into its print area, used range or selection. A multi-area range becomes one printer per area,
 * and both methods throw when nothing was added. Printing tracks a current item, a page number
 * derived from the page setup, and a count of pages printed. When RenderPage returns false, the
 * next item is selected.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

internal class PrintItemList
{
	private readonly PrintContext context;

	private readonly List<PagePrinter> items;

	private PagePrinter currentItem;

	/// <summary>
	/// Index of currentItem in items; SelectItem keeps the two in step.
	/// </summary>
	private int currentIndex;

	private int pageNumber;

	private int pageCount;

	private int pagesPrinted;

	internal int GetPageNumber()
	{
		return pageNumber;
	}

	internal IPageSetup GetPageSetup()
	{
		return GetCurrentItem().GetPageSetup();
	}

	internal PagePrinter GetCurrentItem()
	{
		return currentItem;
	}

	internal int GetItemCount()
	{
		return items.Count;
	}

	internal PrintContext GetContext()
	{
		return context;
	}

	internal int GetPageCount()
	{
		return pageCount;
	}

	internal PrintItemList(PrintContext context)
	{
		this.context = context;
		items = new List<PagePrinter>();
	}

	/// <summary>
	/// Reads the first item, so it needs a non-empty list, which EnsureNotEmpty guarantees after
	/// each add call.
	/// </summary>
	internal 坪 GetWorkbook()
	{
		return items[0].GetWorkbookImpl();
	}

	internal string GetWorkbookName()
	{
		return GetWorkbook().Name;
	}

	internal void Reset()
	{
		GetWorkbook().섚().빻();
		SelectFirstItem().Reset();
		pagesPrinted = 0;
		// Each page increments pageNumber before rendering, so it starts one lower. For example,
		// FirstPageNumber 1 gives 0, and the first page gets 1. A value of 0 or less is kept, so 0
		// also yields 1 on the first page.
		pageNumber = GetPageSetup().FirstPageNumber;
		if (pageNumber > 0)
		{
			pageNumber--;
		}
	}

	internal void Finish()
	{
	}

	internal PagePrinter SelectFirstItem()
	{
		return SelectItem(0);
	}

	/// <summary>
	/// The newly selected item is reset so it renders from its start. At the last item it returns
	/// false and leaves the selection unchanged.
	/// </summary>
	internal bool MoveNextItem()
	{
		if (currentIndex + 1 < GetItemCount())
		{
			int value = currentIndex + 1;
			currentIndex = value;
			SelectItem(value).Reset();
			return true;
		}
		return false;
	}

	internal PagePrinter SelectItem(int index)
	{
		currentIndex = index;
		return currentItem = items[index];
	}

	internal void AddPrintables(ICollection<IPrintable> printables)
	{
		foreach (IPrintable item in printables)
		{
			AddPrintable(item);
		}
		EnsureNotEmpty();
	}

	internal void AddSheet(ISheet sheet, PrintWhat what)
	{
		if (what == PrintWhat.Workbook)
		{
			AddWorkbook(sheet.Workbook);
		}
		else
		{
			AddSheetContent(sheet, what);
		}
		EnsureNotEmpty();
	}

	internal void ResetPageCount()
	{
		pageCount = 0;
	}

	internal void CountPages(RenderContext graphics)
	{
		GetCurrentItem().Paginate(graphics);
		pageCount += GetCurrentItem().GetPageCount();
	}

	/// <summary>
	/// Both counters advance before rendering. A false result from RenderPage moves to the next
	/// item, and this returns false only when no item remains.
	/// </summary>
	internal bool PrintNextPage(RenderContext graphics)
	{
		pageNumber++;
		pagesPrinted++;
		if (!GetCurrentItem().RenderPage(graphics, false))
		{
			return MoveNextItem();
		}
		return true;
	}

	/// <summary>
	/// Starts over when nothing has been printed or the page is not past the pages printed. Skipped
	/// pages are then rendered with true before the target is rendered with false. For example,
	/// with 3 pages printed, page 6 renders pages 4 and 5 with true, then 6; page 2 resets and
	/// renders page 1 with true, then 2.
	/// </summary>
	internal bool PrintPage(RenderContext graphics, int page)
	{
		if (pagesPrinted == 0 || page <= pagesPrinted)
		{
			Reset();
		}
		while (page > pagesPrinted + 1)
		{
			pageNumber++;
			pagesPrinted++;
			if (!GetCurrentItem().RenderPage(graphics, true))
			{
				MoveNextItem();
			}
		}
		pageNumber++;
		pagesPrinted++;
		if (!GetCurrentItem().RenderPage(graphics, false))
		{
			return MoveNextItem();
		}
		return true;
	}

	/// <summary>
	/// The 坪 check must precede the others. Any printable that is none of these types is ignored
	/// without error.
	/// </summary>
	private void AddPrintable(IPrintable printable)
	{
		if (printable is 坪)
		{
			AddWorkbook((IWorkbook)printable);
			return;
		}
		if (printable is ISheet)
		{
			AddSheetContent((ISheet)printable, PrintWhat.Sheet);
			return;
		}
		if (printable is IRange)
		{
			AddRange((IRange)printable, false);
			return;
		}
		IChart chart = printable as IChart;
		if (chart != null)
		{
			AddChart(chart);
		}
	}

	private void AddWorkbook(IWorkbook workbook)
	{
		foreach (ISheet sheet in workbook.Sheets)
		{
			if (sheet.Visible == SheetVisibility.Visible)
			{
				AddSheetContent(sheet, PrintWhat.Sheet);
			}
		}
	}

	/// <summary>
	/// The sheet-level Print_Area name takes precedence. When it is missing or refers to no range,
	/// the used range is printed with usedRange set to true.
	/// </summary>
	private void AddWorksheet(IWorksheet worksheet)
	{
		IRange range = null;
		IName name = worksheet.Names["Print_Area"];
		bool usedRange = false;
		if (name != null)
		{
			range = name.RefersToRange;
		}
		if (range == null)
		{
			usedRange = true;
			range = 関.븹(worksheet).GetUsedRangeInternal();
		}
		AddRange(range, usedRange);
	}

	private void AddSheetContent(ISheet sheet, PrintWhat what)
	{
		switch (sheet.Type)
		{
		case SheetType.Worksheet:
		{
			IWorksheet worksheet = sheet as IWorksheet;
			switch (what)
			{
			case PrintWhat.Selection:
			{
				IWorksheetWindowInfo windowInfo = worksheet.WindowInfo;
				IShapeRange shapeSelection = windowInfo.ShapeSelection;
				// A shape selection wins over the cell selection. Only charts in it are added, so
				// a selection without charts adds nothing.
				if (shapeSelection != null)
				{
					foreach (IShape item in shapeSelection)
					{
						IChart chart = item.Chart;
						if (chart != null)
						{
							AddChart(chart);
						}
					}
					break;
				}
				// The cloned cell selection is added only when 뽗 returns true.
				Worksheet.CellRange selection = 関.븹(windowInfo.RangeSelection).Clone();
				if (selection.뽗())
				{
					AddRange((IRange)selection, false);
				}
				break;
			}
			case PrintWhat.Sheet:
				AddWorksheet(worksheet);
				break;
			}
			break;
		}
		case SheetType.Chart:
		{
			IChartSheet chartSheet = sheet as IChartSheet;
			if ((uint)what <= 1u)
			{
				AddChart(chartSheet.Chart);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Recursing over the areas gives every PagePrinter a single area, and each one inherits the
	/// same usedRange flag.
	/// </summary>
	private void AddRange(IRange range, bool usedRange)
	{
		((꼖)range.WorkbookSet).VerifyLock();
		if (range.AreaCount == 1)
		{
			AddItem(new PagePrinter.RangePagePrinter(range, GetContext(), usedRange));
			return;
		}
		for (int i = 0; i < range.AreaCount; i++)
		{
			AddRange(range.GetArea(i), usedRange);
		}
	}

	private void AddChart(IChart chart)
	{
		PagePrinter item = new PagePrinter.ChartPagePrinter(chart, GetContext());
		AddItem(item);
	}

	/// <summary>
	/// The first item added becomes the current item, so GetCurrentItem works before any explicit
	/// selection.
	/// </summary>
	private void AddItem(PagePrinter item)
	{
		items.Add(item);
		if (GetItemCount() == 1)
		{
			SelectItem(0);
		}
	}

	private void EnsureNotEmpty()
	{
		if (GetItemCount() == 0)
		{
			throw new InvalidOperationException("Nothing to print.");
		}
	}
}
