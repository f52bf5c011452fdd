using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// The state of one drawing pass over a sheet view: the surface drawn on and its device, the
/// worksheet and its cells, the per-cell overflow budgets and the reusable cell elements.
/// V1's 另, joined from V0's copy (CellRenderContext.cs) with V1's names where V1's callers use
/// them (CellTextLayout.cs, CellEntryAppearance.cs, CellTextSegment.cs, WPFGridlinesDrawingBrush.cs, OutlineRenderer.cs);
/// the readable copy is UpdateImageImpl.cs (Out).
/// </summary>
internal class RenderPass
{
	private readonly GridView owner;

	private readonly ViewChangeState state;

	private readonly ScanContext scan;

	private CellTextLayout primaryElement;

	private CellEntry secondaryElement;

	private RenderContext surface;

	private RenderDevice device;

	private Worksheet worksheet;

	private IRange cells;

	private IValues values;

	private UIElement.Appearance activeItem;

	private RenderPassState graphicsState;

	private bool fullRedraw;

	private bool itemOpened;

	private bool showFormulas;

	private bool showZeros;

	private bool hasColumns;

	private bool isRotated;

	private bool restricted;

	private int overflowLimit;

	private int rotatedOverflowLimit;

	private int firstColumn;

	private int lastColumn;

	private int usedBefore;

	private int usedAfter;

	private double rotationTangent;

	private int currentColumn;

	private int currentRow;

	private int sequence;

	internal RenderPass(GridView owner)
	{
		this.owner = owner;
		state = new ViewChangeState();
		scan = new ScanContext();
	}

	/// <summary>The cells of the worksheet drawn.</summary>
	internal IRange GetCellRange()
	{
		return cells;
	}

	/// <summary>The device of the surface (null while no surface is attached).</summary>
	internal RenderDevice GetDevice()
	{
		return device;
	}

	/// <summary>The surface drawn on.</summary>
	internal RenderContext GetSurface()
	{
		return surface;
	}

	/// <summary>The surface's state for the item being drawn (areas 2 and 3 draw every cell).</summary>
	internal RenderPassState GetGraphicsState()
	{
		return graphicsState;
	}

	internal bool HasSurface()
	{
		return surface != null;
	}

	internal bool HasColumns()
	{
		return hasColumns;
	}

	internal bool IsRotated()
	{
		return isRotated;
	}

	/// <summary>Formulas are shown instead of values (cells then ignore their formatting).</summary>
	internal bool ShowFormulas()
	{
		return showFormulas;
	}

	/// <summary>The second display option of the view, passed on to the cell formatting.</summary>
	internal bool ShowZeros()
	{
		return showZeros;
	}

	/// <summary>The surface draws only part of what it is given (V0: not both of its two flags).</summary>
	internal bool IsRestricted()
	{
		return restricted;
	}

	/// <summary>The item being drawn is drawn whole (everything flagged, or it meets an invalid area).</summary>
	internal bool IsFullRedraw()
	{
		return fullRedraw;
	}

	/// <summary>The areas that wait to be drawn again.</summary>
	internal AreaList InvalidRanges()
	{
		return GetInvalidationTracker().InvalidRanges();
	}

	internal ViewChangeState GetState()
	{
		return state;
	}

	/// <summary>The overflow budget of unrotated text, in pixels.</summary>
	internal int OverflowLimit()
	{
		return overflowLimit;
	}

	internal int RotatedOverflowLimit()
	{
		return rotatedOverflowLimit;
	}

	/// <summary>The sheet host the pass draws for.</summary>
	internal GridView GetOwner()
	{
		return owner;
	}

	/// <summary>The invalid areas of the pass state.</summary>
	internal InvalidationTracker GetInvalidationTracker()
	{
		return state.GetState();
	}

	/// <summary>The layout of the view drawn.</summary>
	internal SheetViewLayout GetLayout()
	{
		return owner.GetLayout();
	}

	/// <summary>The column of the cell being drawn (set by BeginCell).</summary>
	internal int CurrentColumn()
	{
		return currentColumn;
	}

	internal int CurrentRow()
	{
		return currentRow;
	}

	/// <summary>The next insertion index; BeginCell restarts it at 0.</summary>
	internal int NextSequence()
	{
		return sequence++;
	}

	internal int LastColumn()
	{
		return lastColumn;
	}

	internal int FirstColumn()
	{
		return firstColumn;
	}

	/// <summary>The scan state that collects what the pass draws; kept across passes.</summary>
	internal ScanContext GetScan()
	{
		return scan;
	}

	internal int UsedAfter()
	{
		return usedAfter;
	}

	internal int UsedBefore()
	{
		return usedBefore;
	}

	/// <summary>The values of the worksheet drawn.</summary>
	internal IValues GetValues()
	{
		return values;
	}

	/// <summary>The worksheet drawn.</summary>
	internal Worksheet GetWorksheet()
	{
		return worksheet;
	}

	/// <summary>Keeps the scan state; ResetAll also clears it.</summary>
	internal void Reset()
	{
		worksheet = null;
		surface = null;
		device = null;
		cells = null;
		values = null;
	}

	internal void ResetAll()
	{
		Reset();
		scan.Reset();
	}

	internal void ReleaseSurface()
	{
		surface = null;
		device = null;
		cells = null;
		values = null;
	}

	/// <summary>The width of a column in pixels.</summary>
	internal int GetColumnWidthPixels(int column)
	{
		return GetWorksheet().GetColumnWidthPixels(GetDevice(), column);
	}

	/// <summary>
	/// The column that text of this cell reaches in a direction (negative is left), or the same
	/// column when the budget of that side is spent; the width taken is charged to that side only.
	/// </summary>
	internal int Overflow(int row, int column, int direction, bool rotated)
	{
		int result = column;
		int remaining = (rotated ? rotatedOverflowLimit : overflowLimit) - ((direction < 0) ? usedBefore : usedAfter);
		if (remaining > 0)
		{
			int used;
			result = GetWorksheet().FindColumnWithinWidth(GetDevice(), row, column, direction, remaining, out used);
			if (result != column)
			{
				if (direction < 0)
				{
					usedBefore += used;
				}
				else
				{
					usedAfter += used;
				}
			}
		}
		return result;
	}

	/// <summary>The reusable cell element, cleared on every call.</summary>
	internal CellTextLayout GetPrimaryElement()
	{
		if (primaryElement == null)
		{
			primaryElement = new CellTextLayout();
		}
		primaryElement.Reset();
		primaryElement.ClearUIElements();
		return primaryElement;
	}

	/// <summary>The reusable spill element, cleared on every call.</summary>
	internal CellEntry GetSecondaryElement()
	{
		if (secondaryElement == null)
		{
			secondaryElement = new CellEntry();
		}
		secondaryElement.Reset();
		secondaryElement.ClearUIElements();
		return secondaryElement;
	}

	internal void ReleasePrimaryElement()
	{
		primaryElement = null;
	}

	/// <summary>The spill element was handed on (kept by its list): the next 쎒() makes a new one.</summary>
	internal void ReleaseSecondaryElement()
	{
		secondaryElement = null;
	}

	internal IRange ResolveRange(IRange range)
	{
		return GetWorksheet().ResolveRange(range);
	}

	internal void AdjustPosition(ref int row, ref int column)
	{
		if (worksheet != null)
		{
			GetWorksheet().AdjustPosition(ref row, ref column);
		}
	}

	/// <summary>Whether the cell stands in a merged area (the worksheet's merged-cell store).</summary>
	internal bool IsInMergedArea(int row, int column)
	{
		return GetWorksheet().HasCell(row, column);
	}

	/// <summary>Trims a cell area as the worksheet's cell store does for ranges (the ref twin of ResolveRange).</summary>
	internal void MapRange(ref GridRect range)
	{
		GetWorksheet().AdjustRange(ref range);
	}

	/// <summary>Whether the laid-out rows hold any cell, in any column (0 through 16383).</summary>
	internal bool RowsHaveContent()
	{
		Interval.IntervalList rows = GetLayout().RowIntervals();
		return GetWorksheet().HasCellsIn(rows.GetFirstIndex(), 0, rows.GetLastIndex(), 16383);
	}

	/// <summary>
	/// Attaches a surface (or none): the worksheet, cells, values and view options are read from
	/// the host every time, and the scan state is cleared and given the surface's state.
	/// </summary>
	internal void Attach(RenderContext target, UIElement item, bool showFormulas, bool showZeros)
	{
		surface = target;
		if (surface != null)
		{
			device = surface.GetDevice();
			graphicsState = surface.GetGraphicsState(item);
			restricted = surface.IsCompact();
		}
		else
		{
			restricted = false;
			graphicsState = RenderPassState.뽔;
		}
		worksheet = owner.GetWorksheet();
		cells = worksheet.Cells;
		values = worksheet;
		this.showFormulas = showFormulas;
		this.showZeros = showZeros;
		scan.Reset();
		scan.SetMode(graphicsState);
	}

	/// <summary>
	/// Reads the visible columns and the text rotation (degrees) of the pass. Only angles strictly
	/// between -90 and 90, other than 0, count as rotated. Without a surface overflow is off.
	/// </summary>
	internal void Prepare(int rotation)
	{
		Interval.IntervalList columns = GetLayout().ColumnIntervals();
		firstColumn = columns.GetFirstIndex();
		lastColumn = columns.GetLastIndex();
		hasColumns = !columns.IsEmpty();
		isRotated = rotation != 0 && rotation > -90 && rotation < 90;
		if (isRotated)
		{
			rotationTangent = Math.Tan(AngleMath.ToRadians(rotation));
		}
		overflowLimit = HasSurface() ? GetDevice().PointsToPixelsX(5400.0) : 0;
	}

	/// <summary>
	/// Starts a cell: rotated text may reach the height divided by the tangent of its angle (at 45
	/// degrees a height of 20 reaches 20). Budgets, position and the insertion index restart.
	/// </summary>
	internal void BeginCell(int column, int row, int height)
	{
		rotatedOverflowLimit = IsRotated() ? ((int)((double)height / rotationTangent)) : 0;
		usedBefore = (usedAfter = 0);
		currentColumn = column;
		currentRow = row;
		sequence = 0;
	}

	/// <summary>
	/// Starts an item: it is opened (drawn whole) when everything is flagged, when it meets an
	/// invalid area, or when the surface draws it in state 셳; EndItem closes only what was opened.
	/// </summary>
	internal void BeginItem(UIElement.Appearance item, bool invalid)
	{
		activeItem = item;
		graphicsState = GetSurface().GetGraphicsState(activeItem);
		scan.SetMode(graphicsState);
		// V0 also tests the item's bounds against the invalid areas; the caller passes that test.
		fullRedraw = GetInvalidationTracker().IsFullyFlagged() || invalid;
		itemOpened = fullRedraw || graphicsState == RenderPassState.셳;
		if (itemOpened)
		{
			activeItem.SetSurface(GetSurface(), true);
		}
	}

	internal void EndItem()
	{
		if (itemOpened)
		{
			activeItem.ResetSurface(GetSurface(), true);
		}
		activeItem = null;
		graphicsState = RenderPassState.뽔;
		fullRedraw = false;
		itemOpened = false;
	}
}
