// Stand-in for the print device that the page printer (PagePrinter, src/PagePrinter.cs) prints
// through: the library's callers hand it a printing document whose pages come from a printer
// driver, which does not exist here. This class prints nothing: it gives the printer a render
// context (a recording SystemDrawingRenderContext), a fixed page area with its hard margins, the
// current page number and the page count, and counts the layout invalidations the printer asks
// for. Not part of the original code.

internal class PrintDocumentContext : PrintContext
{
	private readonly RenderContext context;

	private readonly IntRect pageArea;

	private readonly int hardMarginX;

	private readonly int hardMarginY;

	internal int PageNumber = 1;

	internal int PageCount;

	internal int LayoutInvalidations;

	internal PrintDocumentContext(RenderContext context, IntRect pageArea, int hardMarginX, int hardMarginY)
	{
		this.context = context;
		this.pageArea = pageArea;
		this.hardMarginX = hardMarginX;
		this.hardMarginY = hardMarginY;
	}

	public RenderContext GetRenderContext()
	{
		return context;
	}

	public bool IsCancellationRequested()
	{
		return false;
	}

	public bool IgnoresHardMargins()
	{
		return false;
	}

	public int GetPageNumber()
	{
		return PageNumber;
	}

	public int GetPageCount()
	{
		return PageCount;
	}

	public void GetPageArea(out IntRect area, out int hardMarginX, out int hardMarginY)
	{
		area = pageArea;
		hardMarginX = this.hardMarginX;
		hardMarginY = this.hardMarginY;
	}

	public void InvalidateLayout()
	{
		LayoutInvalidations++;
	}
}
