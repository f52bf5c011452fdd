using System.Threading.Tasks;
using SpreadsheetGear;

/// <summary>
/// The host of one sheet view (V1 GridView; V0 sg_칖, V6 낣, readable GridView): it owns the view's layout,
/// scroll state, header metrics, window settings and gridline painter, and knows where the view
/// stands on its surface. No build declares it; written from its callers (SheetViewLayout.cs,
/// OutlineRenderer.cs, WPFGridlinesDrawingBrush.cs, CellEntryAppearance.cs, ShapeMarkerLayer.cs, RenderPass.cs). As the
/// readable copy (WorksheetRenderer.cs) is, it is the host of the sheet's shapes layer and the sink
/// the sheet places its shapes into.
/// </summary>
internal class GridView : ShapeBoundsSink, IViewHost
{
	private readonly Worksheet worksheet;

	private readonly IWorksheetViewHost window;

	private readonly ViewChangeState scroller;

	private readonly SheetViewLayout layout;

	private readonly HeaderLayout header;

	private readonly GridlinesAppearance gridlines;

	private readonly RenderPass pass;

	private readonly RowElement.ElementList rowElements;

	private readonly ShapeBase.ShapeCollection shapes;

	private readonly LayoutElement.GridCellList fills;

	private int originX;

	private int originY;

	private int contentLeft;

	private int contentTop;

	private int availableWidth;

	private int availableHeight;

	private int rightReserve;

	private int bottomReserve;

	private int selectionOffsetX;

	private int selectionOffsetY;

	internal GridView(Worksheet worksheet, IWorksheetViewHost window)
	{
		this.worksheet = worksheet;
		this.window = window;
		scroller = new ViewChangeState();
		layout = new SheetViewLayout(this);
		header = new HeaderLayout(this);
		gridlines = new GridlinesAppearance(this);
		pass = new RenderPass(this);
		rowElements = new RowElement.ElementList();
		shapes = new ShapeBase.ShapeCollection(this);
		fills = new LayoutElement.GridCellList();
		// A new view has everything to do: layout, shapes and parts (V0's pass state is made so,
		// CellRenderContext's constructor).
		scroller.AddFlags(InvalidatedViewParts.Layout, ChangeFlags.All, (PendingParts)InvalidateFlags.All);
	}

	/// <summary>The worksheet shown.</summary>
	internal Worksheet GetWorksheet()
	{
		return worksheet;
	}

	/// <summary>The window settings of the view (top row, left column, limits, gridlines).</summary>
	internal IWorksheetViewHost GetWindow()
	{
		return window;
	}

	/// <summary>The scroll and invalidation state of the view.</summary>
	internal ViewChangeState GetScroller()
	{
		return scroller;
	}

	/// <summary>The cell areas that wait to be drawn again (the scroll state's).</summary>
	internal InvalidationTracker GetPendingAreas()
	{
		return scroller.GetState();
	}

	/// <summary>The layout of the visible rows and columns.</summary>
	internal SheetViewLayout GetLayout()
	{
		return layout;
	}

	/// <summary>The header metrics of the view.</summary>
	internal HeaderLayout GetHeader()
	{
		return header;
	}

	/// <summary>The gridline painter of the view.</summary>
	internal GridlinesAppearance GetGridlines()
	{
		return gridlines;
	}

	/// <summary>The left of the view on its surface.</summary>
	internal int GetOriginX()
	{
		return originX;
	}

	/// <summary>A view x turned into a surface x.</summary>
	internal int ToSurfaceX(int x)
	{
		return x + originX;
	}

	/// <summary>The top of the view on its surface.</summary>
	internal int GetOriginY()
	{
		return originY;
	}

	/// <summary>A view y turned into a surface y.</summary>
	internal int ToSurfaceY(int y)
	{
		return y + originY;
	}

	/// <summary>The left of the cell area (past the row headers).</summary>
	internal int GetContentLeft()
	{
		return contentLeft;
	}

	/// <summary>The top of the cell area (below the column headers).</summary>
	internal int GetContentTop()
	{
		return contentTop;
	}

	/// <summary>The height available to rows.</summary>
	internal int GetAvailableHeight()
	{
		return availableHeight;
	}

	/// <summary>The width available to columns.</summary>
	internal int GetAvailableWidth()
	{
		return availableWidth;
	}

	/// <summary>The height kept free below the rows (a full row must end above it).</summary>
	internal int GetBottomReserve()
	{
		return bottomReserve;
	}

	/// <summary>The width kept free right of the columns.</summary>
	internal int GetRightReserve()
	{
		return rightReserve;
	}

	/// <summary>
	/// Places the view on its surface (readable copy: Arrange): the shapes layer takes the cell
	/// area from the view's origin, and the whole view waits to be drawn again.
	/// </summary>
	internal void SetBounds(int x, int y, int left, int top, int width, int height)
	{
		originX = x;
		originY = y;
		contentLeft = left;
		contentTop = top;
		availableWidth = width;
		availableHeight = height;
		shapes.SetBounds(left - x, top - y, left - x + width, top - y + height);
		pass.GetInvalidationTracker().InvalidateAll();
	}

	/// <summary>
	/// The shift of the header strips in the selection pass (HeaderLayout.RenderPrint; V6 qxu/qxv,
	/// V0 owner.뾃()/뽸()); zero until a caller sets it.
	/// </summary>
	internal int SelectionOffsetX()
	{
		return selectionOffsetX;
	}

	internal int SelectionOffsetY()
	{
		return selectionOffsetY;
	}

	internal void SetSelectionOffset(int x, int y)
	{
		selectionOffsetX = x;
		selectionOffsetY = y;
	}

	internal void SetReserves(int right, int bottom)
	{
		rightReserve = right;
		bottomReserve = bottom;
	}

	/// <summary>
	/// Lays the view out and tells whether every column up to the window's last column fits fully
	/// (the printer widens its print area while this holds).
	/// </summary>
	internal bool FitsInViewport(RenderContext context)
	{
		layout.UpdateLayout(context.GetDevice());
		return layout.GetNextColumn() > window.GetLastColumnLimit();
	}

	/// <summary>The drawing pass of the view.</summary>
	internal RenderPass Pass()
	{
		return pass;
	}

	/// <summary>
	/// Lays the view's cells out for a surface (readable copy: WorksheetRenderer.Prepare and
	/// PrepareCore): the pass is attached, its invalid areas resolved into cell ranges and into
	/// rectangles of the layout, and the cells inside them laid out. The copy's other cell layers
	/// (cell fills but the solid ones DrawCells draws, merged cells, adorners, headers, outline)
	/// stand in no build and are not joined.
	/// The pass shows formulas and zeros as the sheet's window says (V0 reads both from its view).
	/// The layout is brought up to date first (the copy's grid.Update), as the page printer
	/// invalidates a region's view and paints it without laying it out. The cells are laid out
	/// with the conditional formats of the visible rows in force (the copy's BeginVisibleCalc and
	/// EndVisibleCalc: SetCalcRange over all columns, ClearCalcRange).
	/// </summary>
	internal void Prepare(RenderContext context)
	{
		pass.Attach(context, null, worksheet.GetWindowInfo().DisplayFormulas, worksheet.GetWindowInfo().DisplayZeros);
		layout.UpdateLayout(context.GetDevice());
		pass.Prepare(0);
		pass.GetInvalidationTracker().Resolve(pass);
		pass.GetInvalidationTracker().BuildRects(layout);
		worksheet.ApplyAreaOperation(layout.FirstRow(), 0, layout.LastRow(), 16383, Worksheet.RuleComparer.AreaOperation.줺);
		DrawCells(pass);
		worksheet.resetFormatting();
	}

	/// <summary>
	/// Lays out and draws the view's cells, then its shapes, onto a surface (readable copy:
	/// WorksheetRenderer.PaintCore, the rows and PaintShapesAsync); the invalid areas are cleared
	/// only after painting. The gridline painter takes the edges of the laid-out cells before the
	/// rows are drawn (a row clears the edges under its overflowing text, CellTextLayout.cs) and draws the
	/// gridlines and borders left after them.
	/// </summary>
	internal void Paint(RenderContext context)
	{
		Prepare(context);
		gridlines.뽔(pass);
		rowElements.Paint(pass);
		gridlines.Paint(context);
		TaskHelpers.Wait(shapes.PaintAsync(null, context));
		pass.GetInvalidationTracker().Clear();
		pass.ReleaseSurface();
	}

	/// <summary>
	/// Walks the visible rows and columns, accumulating the pixel position from each line's size,
	/// lays out each cell inside the invalid areas in its row, and draws each cell's solid fill
	/// (readable copy: WorksheetRenderer.DrawCells, the cells that are not merged).
	/// </summary>
	private void DrawCells(RenderPass pass)
	{
		fills.Trim(0);
		rowElements.BeginDraw(pass);
		IRange visibleRange = pass.GetCellRange();
		Interval.IntervalList rowSpans = layout.RowIntervals();
		Interval.IntervalList columnSpans = layout.ColumnIntervals();
		AreaList mask = pass.InvalidRanges();
		int rowCount = rowSpans.GetCount();
		int columnCount = columnSpans.GetCount();
		int top = layout.ViewTop();
		for (int visibleRowIndex = 0; visibleRowIndex < rowCount; visibleRowIndex++)
		{
			Interval rowBounds = rowSpans.GetAt(visibleRowIndex);
			int row = rowBounds.GetIndex();
			int left = layout.ViewLeft();
			int height = rowBounds.GetSize();
			RowElement rowElement = rowElements[visibleRowIndex];
			rowElement.Begin(pass, row, top, height);
			int width;
			for (int visibleColumnIndex = 0; visibleColumnIndex < columnCount; left += width, visibleColumnIndex++)
			{
				Interval columnBounds = columnSpans.GetAt(visibleColumnIndex);
				int column = columnBounds.GetIndex();
				width = columnBounds.GetSize();
				IRange range = visibleRange[row, column];
				// A cell inside a merged area is drawn with its merge, whose layer is not joined.
				if (!pass.IsInMergedArea(row, column) && mask.Contains(row, column))
				{
					IntRect cellClientBounds = new IntRect(left, top, width, height);
					rowElement.DrawCell(pass, range, column, ref cellClientBounds);
				}
				// A solid fill grows a pixel right and down over the trailing gridlines (the copy's
				// background layer, which stands in no build, is drawn under the rows: drawn here).
				if (range.Interior.Pattern == SpreadsheetGear.Pattern.Solid)
				{
					fills.AddCell(pass.GetSurface(), pass.GetSurface().CreateSolidBrush(range.Interior.Color, false), left, top, width + 1, height + 1);
				}
			}
			rowElement.End(pass);
			top += height;
		}
	}

	/// <summary>
	/// A comment's indicator cell (readable copy: the shape elements layer, which stands in no
	/// build): not drawn.
	/// </summary>
	internal override void Add(RenderDevice scale, ShapeFactory.ShapeImpl shape, GridRect cell)
	{
	}

	/// <summary>A shape placed by the sheet: added to (or refreshed in) the shapes layer.</summary>
	internal override void Add(RenderDevice scale, ShapeFactory.ShapeImpl shape, IntRect bounds, IntRect outerBounds)
	{
		shapes.AddShape(shape, bounds, outerBounds);
	}

	// The shapes layer's host (readable copy: WorksheetRenderer's IViewHost): the view's change
	// state is the scroll state's, as the printer raises it.
	void IViewHost.Invalidate(InvalidateFlags flags)
	{
		scroller.ClearUpdateFlags((PendingParts)flags);
	}

	void IViewHost.Invalidate(ChangeFlags flags)
	{
		scroller.ClearChangeFlags(flags);
	}

	void IViewHost.Attach(object target)
	{
	}

	void IViewHost.Detach(object target)
	{
	}

	LockableShapeTool IViewHost.CreateTool(ShapeBase.ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape)
	{
		return null;
	}

	LockableShapeTool IViewHost.CreateLockedTool(ShapeBase.ShapeCollection collection, SpreadsheetGear.Shapes.IShape shape)
	{
		return null;
	}

	IntRect IViewHost.Transform(IntRect rect, ShapeViewArea mapping)
	{
		return rect;
	}

	RenderDevice IViewHost.GetMetrics()
	{
		return window.Ớ();
	}

	bool IViewHost.IsVisible(SpreadsheetGear.Shapes.IShape shape)
	{
		return false;
	}

	ShapeSelection2 IViewHost.GetSelection()
	{
		return null;
	}

	InvalidateFlags IViewHost.GetPendingInvalidation()
	{
		return (InvalidateFlags)scroller.GetUpdateFlags();
	}

	IChartHost IViewHost.GetChartHost()
	{
		return null;
	}

	Task<ChangeFlags> IViewHost.ProcessAsync(LockedObject lockedObject)
	{
		return TaskHelpers.FromResult(scroller.GetChangeFlags());
	}

	ChangeFlags IViewHost.GetChanges()
	{
		return scroller.GetChangeFlags();
	}

	/// <summary>
	/// Lays the sheet's shapes out over the visible cells (readable copy: LayoutShapes): the sheet
	/// places each one into this view (Add) with the window's device, which is given back after.
	/// </summary>
	void IViewHost.SetSuspended(bool suspended)
	{
		GridRect visibleRange = default(GridRect);
		if (layout.GetVisibleRange(ref visibleRange, SheetViewLayout.Axis.View))
		{
			RenderDevice device = window.Ớ();
			try
			{
				GridRect expandedRange = visibleRange;
				worksheet.DrawShapes(this, device, ref visibleRange, ref expandedRange, suspended);
			}
			finally
			{
				window.ᾏ();
			}
		}
	}

	/// <summary>
	/// Whether a shape prints (readable copy: IsShapePrinted): a comment prints in place only when
	/// the page setup says so; any other shape by its own print flag.
	/// </summary>
	bool IViewHost.IsSelected(SpreadsheetGear.Shapes.IShape shape)
	{
		if (shape.Type != SpreadsheetGear.Shapes.ShapeType.Comment)
		{
			return shape.PrintObject;
		}
		return window.bmj().PageSetup.PrintComments == PrintLocation.InPlace;
	}

	void IViewHost.Refresh()
	{
		window.ᾏ();
	}
}

/// <summary>
/// The host of a sheet view's window (V1 IWorksheetViewHost; V0 쬳; readable IWorksheetViewHost): first row and
/// column shown, the row and column limits, the measuring device and the gridline settings. The
/// page printer implements it for each printed region; SheetWindow is the on-screen settings.
/// </summary>
internal interface IWorksheetViewHost
{
	SpreadsheetGear.IWorksheet bmj();

	RenderDevice Ớ();

	void ᾏ();

	int GetTopRow();

	void SetTopRow(int row);

	int GetLeftColumn();

	void SetLeftColumn(int column);

	int GetTopRow(bool scrollable);

	int GetLeftColumn(bool scrollable);

	int bmc();

	int GetLastRowLimit();

	int GetFirstColumnLimit();

	int GetLastColumnLimit();

	void ᰆ();

	void bmi();

	int bmg();

	int bmh();

	LastLineFit bmd();

	void GetGridlineSettings(out SpreadsheetGear.Color color, out int colorIndex, out bool show);
}

/// <summary>
/// The window settings of a sheet view (the IWorksheetViewHost of a view on a surface): first row and column shown, the row and
/// column limits, header sizes, the fit mode of the last line, the gridline settings and the
/// measuring device. No build declares it; written from its callers (SheetViewLayout.cs,
/// WPFGridlinesDrawingBrush.cs, ViewTracker.cs).
/// </summary>
internal class SheetWindow : IWorksheetViewHost
{
	private readonly SpreadsheetGear.IWorksheet worksheet;

	private readonly RenderDevice device;

	private int topRow;

	private int leftColumn;

	private int firstRowLimit;

	private int lastRowLimit = 1048575;

	private int firstColumnLimit;

	private int lastColumnLimit = 16383;

	private int headerWidth;

	private int headerHeight;

	private LastLineFit fitMode = LastLineFit.WholeLinesOnly;

	private SpreadsheetGear.Color gridColor;

	private int gridColorIndex = -1;

	private bool showGridlines = true;

	internal SheetWindow(SpreadsheetGear.IWorksheet worksheet, RenderDevice device)
	{
		this.worksheet = worksheet;
		this.device = device;
	}

	/// <summary>The worksheet of the window.</summary>
	public SpreadsheetGear.IWorksheet bmj()
	{
		return worksheet;
	}

	/// <summary>The device to measure with; ᾏ() gives it back.</summary>
	public RenderDevice Ớ()
	{
		return device;
	}

	public void ᾏ()
	{
	}

	/// <summary>The first row shown.</summary>
	public int GetTopRow()
	{
		return topRow;
	}

	public void SetTopRow(int row)
	{
		topRow = Clamp(row, firstRowLimit, lastRowLimit);
	}

	/// <summary>The first column shown.</summary>
	public int GetLeftColumn()
	{
		return leftColumn;
	}

	public void SetLeftColumn(int column)
	{
		leftColumn = Clamp(column, firstColumnLimit, lastColumnLimit);
	}

	/// <summary>The first row shown (scrollable: past the row limit when asked).</summary>
	public int GetTopRow(bool scrollable)
	{
		return scrollable ? System.Math.Max(topRow, firstRowLimit) : topRow;
	}

	/// <summary>The first column shown (scrollable: past the column limit when asked).</summary>
	public int GetLeftColumn(bool scrollable)
	{
		return scrollable ? System.Math.Max(leftColumn, firstColumnLimit) : leftColumn;
	}

	/// <summary>The first row the view may show.</summary>
	public int bmc()
	{
		return firstRowLimit;
	}

	/// <summary>The last row the view may show.</summary>
	public int GetLastRowLimit()
	{
		return lastRowLimit;
	}

	/// <summary>The first column the view may show.</summary>
	public int GetFirstColumnLimit()
	{
		return firstColumnLimit;
	}

	/// <summary>The last column the view may show.</summary>
	public int GetLastColumnLimit()
	{
		return lastColumnLimit;
	}

	internal void SetLimits(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		firstRowLimit = firstRow;
		firstColumnLimit = firstColumn;
		lastRowLimit = lastRow;
		lastColumnLimit = lastColumn;
		ᰆ();
		bmi();
	}

	/// <summary>Brings the first row back inside the row limits.</summary>
	public void ᰆ()
	{
		topRow = Clamp(topRow, firstRowLimit, lastRowLimit);
	}

	/// <summary>Brings the first column back inside the column limits.</summary>
	public void bmi()
	{
		leftColumn = Clamp(leftColumn, firstColumnLimit, lastColumnLimit);
	}

	/// <summary>The width of the row headers.</summary>
	public int bmg()
	{
		return headerWidth;
	}

	/// <summary>The height of the column headers.</summary>
	public int bmh()
	{
		return headerHeight;
	}

	internal void SetHeaderSize(int width, int height)
	{
		headerWidth = width;
		headerHeight = height;
	}

	/// <summary>How the last partly visible line is fitted.</summary>
	public LastLineFit bmd()
	{
		return fitMode;
	}

	internal void SetFitMode(LastLineFit mode)
	{
		fitMode = mode;
	}

	/// <summary>The gridline settings: colour, colour index (-1: automatic) and whether they show.</summary>
	public void GetGridlineSettings(out SpreadsheetGear.Color color, out int colorIndex, out bool show)
	{
		color = gridColor;
		colorIndex = gridColorIndex;
		show = showGridlines;
	}

	internal void SetGridlines(SpreadsheetGear.Color color, int colorIndex, bool show)
	{
		gridColor = color;
		gridColorIndex = colorIndex;
		showGridlines = show;
	}

	private static int Clamp(int value, int minimum, int maximum)
	{
		if (value < minimum)
		{
			return minimum;
		}
		return (value > maximum) ? maximum : value;
	}
}
