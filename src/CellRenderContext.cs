/*
 * Holds the shared state for one cell-drawing pass. Attach binds a drawing surface and the owner's
 * worksheet. Prepare reads the row band, text angle and overflow width. BeginCell resets the
 * per-cell counters, and BeginItem and EndItem bracket each item drawn. Reset and ReleaseSurface
 * drop the bound objects between passes, while the state, render cache and helper built in the
 * constructor live as long as the context.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal class CellRenderContext
{
	private readonly sg_칖 owner;

	private readonly sg_츟 state;

	private readonly sg_켑 renderCache;

	private readonly sg_켆 helper;

	private sg_춼 primaryElements;

	private sg_춅 secondaryElements;

	private sg_즽 device;

	private sg_짞 surface;

	private sg_썀 worksheet;

	private IRange cells;

	private IValues values;

	private sg_캂 activeItem;

	private sg_죖 graphicsMode;

	/// <summary>
	/// Set by BeginItem when the whole sheet is flagged or the item's area meets an invalid range;
	/// EndItem clears it.
	/// </summary>
	private bool fullRedraw;

	/// <summary>
	/// Records whether BeginItem opened the active item, so that EndItem closes it only in that
	/// case.
	/// </summary>
	private bool itemOpened;

	private bool viewOptionA;

	private bool viewOptionB;

	private bool hasRows;

	private bool isRotated;

	private bool surfaceRestricted;

	private int index;

	private int overflowLimit;

	/// <summary>
	/// Zero unless the text is rotated; BeginCell sets it from the cell extent and the rotation
	/// tangent.
	/// </summary>
	private int rotatedOverflowLimit;

	private int firstRow;

	private int lastRow;

	/// <summary>
	/// Width already taken by overflow before the cell (direction &lt; 0); usedAfter is the same
	/// for the other side. BeginCell zeroes both.
	/// </summary>
	private int usedBefore;

	private int usedAfter;

	private double rotationTangent;

	private int currentRow;

	private int currentColumn;

	private int sequence;

	[SpecialName]
	internal IRange Cells()
	{
		return cells;
	}

	[SpecialName]
	internal sg_즽 Device()
	{
		return device;
	}

	[SpecialName]
	internal sg_짞 Surface()
	{
		return surface;
	}

	[SpecialName]
	internal sg_죖 GraphicsMode()
	{
		return graphicsMode;
	}

	[SpecialName]
	internal bool HasSurface()
	{
		return surface != null;
	}

	[SpecialName]
	internal bool HasRows()
	{
		return hasRows;
	}

	[SpecialName]
	internal bool IsRotated()
	{
		return isRotated;
	}

	[SpecialName]
	internal bool ViewOptionA()
	{
		return viewOptionA;
	}

	[SpecialName]
	internal bool ViewOptionB()
	{
		return viewOptionB;
	}

	[SpecialName]
	internal bool SurfaceRestricted()
	{
		return surfaceRestricted;
	}

	[SpecialName]
	internal bool FullRedraw()
	{
		return fullRedraw;
	}

	[SpecialName]
	internal sg_칷 InvalidRanges()
	{
		return Invalidation().InvalidRanges();
	}

	[SpecialName]
	internal sg_츟 State()
	{
		return state;
	}

	[SpecialName]
	internal int Index()
	{
		return index;
	}

	[SpecialName]
	internal void SetIndex(int value)
	{
		index = value;
	}

	[SpecialName]
	internal int OverflowLimit()
	{
		return overflowLimit;
	}

	[SpecialName]
	internal int RotatedOverflowLimit()
	{
		return rotatedOverflowLimit;
	}

	[SpecialName]
	internal sg_칖 Owner()
	{
		return owner;
	}

	[SpecialName]
	internal InvalidationTracker Invalidation()
	{
		return State().뺧();
	}

	[SpecialName]
	internal sg_칡 Layout()
	{
		return Owner().뺧();
	}

	[SpecialName]
	internal int CurrentRow()
	{
		return currentRow;
	}

	/// <summary>
	/// Post-increment: within one cell the calls return 0, 1, 2 and so on, until BeginCell sets the
	/// counter back to zero.
	/// </summary>
	[SpecialName]
	internal int NextSequence()
	{
		return sequence++;
	}

	[SpecialName]
	internal int LastRow()
	{
		return lastRow;
	}

	[SpecialName]
	internal int FirstRow()
	{
		return firstRow;
	}

	[SpecialName]
	internal sg_켑 RenderCache()
	{
		return renderCache;
	}

	[SpecialName]
	internal int UsedAfter()
	{
		return usedAfter;
	}

	[SpecialName]
	internal int UsedBefore()
	{
		return usedBefore;
	}

	[SpecialName]
	internal IValues Values()
	{
		return values;
	}

	[SpecialName]
	internal sg_쌵 Style()
	{
		return Worksheet().섥();
	}

	[SpecialName]
	internal sg_썀 Worksheet()
	{
		return worksheet;
	}

	internal CellRenderContext(sg_칖 owner)
	{
		this.owner = owner;
		state = new sg_츟();
		state.븹(sg_췝.빻, sg_쭔.빰, sg_챆.뻈);
		renderCache = new sg_켑();
		helper = new sg_켆();
	}

	/// <summary>
	/// Keeps the render cache; ResetAll also clears it.
	/// </summary>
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
		renderCache.빥();
	}

	/// <summary>
	/// Unlike Reset, this keeps the worksheet bound.
	/// </summary>
	internal void ReleaseSurface()
	{
		surface = null;
		device = null;
		cells = null;
		values = null;
	}

	internal int Measure(int column)
	{
		return Worksheet().빚(Device(), column);
	}

	internal int Overflow(int row, int column, int direction, bool rotated)
	{
		int result = column;
		// The budget is the limit for the text orientation minus what that side has used. Example:
		// limit 100 and usedAfter 30 give 70 for a forward call; if it moves the column and
		// reports 40 used, usedAfter becomes 70 and the next forward call gets 30.
		int remaining = ((!rotated) ? OverflowLimit() : RotatedOverflowLimit()) - ((direction < 0) ? usedBefore : usedAfter);
		if (remaining > 0)
		{
			int used;
			result = Worksheet().븹(Device(), row, column, direction, remaining, out used);
			// Usage is counted only when the returned column differs from the start column.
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

	/// <summary>
	/// Created once and then reused; each call empties it before returning, so earlier contents
	/// never carry over. After ReleasePrimaryElements the next call builds a new one.
	/// </summary>
	internal sg_춼 PrimaryElements()
	{
		if (primaryElements == null)
		{
			primaryElements = new sg_춼();
		}
		primaryElements.줍();
		primaryElements.ClearUIElements();
		return primaryElements;
	}

	internal sg_춅 SecondaryElements()
	{
		if (secondaryElements == null)
		{
			secondaryElements = new sg_춅();
		}
		secondaryElements.줍();
		secondaryElements.ClearUIElements();
		return secondaryElements;
	}

	internal sg_켆 Helper()
	{
		helper.븹();
		return helper;
	}

	internal void ReleasePrimaryElements()
	{
		primaryElements = null;
	}

	internal void ReleaseSecondaryElements()
	{
		secondaryElements = null;
	}

	internal IRange MapRange(IRange range)
	{
		return Worksheet().비(range);
	}

	/// <summary>
	/// Unlike the other mapping methods, this does nothing when no worksheet is attached.
	/// </summary>
	internal void MapCell(ref int row, ref int column)
	{
		if (worksheet != null)
		{
			Worksheet().븹(ref row, ref column);
		}
	}

	internal void MapRange(ref sg_읠 range)
	{
		Worksheet().비(ref range);
	}

	internal bool TestCell(int row, int column)
	{
		return Worksheet().뽗(row, column);
	}

	internal bool RowsHaveContent()
	{
		// Asks the worksheet about every column, 0 to 16383, across the layout's row span.
		sg_칬.abw rows = Layout().뾃();
		return Worksheet().빰(rows.빰(), 0, rows.빚(), 16383);
	}

	internal void Attach(sg_짞 target)
	{
		surface = target;
		if (surface != null)
		{
			device = surface.뺧();
			graphicsMode = surface.GetGraphicsMode(Owner().뽢());
			// Restricted when either of the surface's two checks returns false. With no surface,
			// the flag is false and the mode falls back to sg_죖.븹.
			surfaceRestricted = !surface.빻() || !surface.뺆();
		}
		else
		{
			surfaceRestricted = false;
			graphicsMode = sg_죖.븹;
		}
		worksheet = Owner().빰();
		cells = worksheet.Cells;
		// The worksheet itself serves as the IValues source.
		values = worksheet;
		viewOptionA = Owner().뺲().빏();
		viewOptionB = Owner().뺲().빚();
		// The cache is cleared before it takes the new graphics mode.
		renderCache.빥();
		renderCache.븹(graphicsMode);
	}

	internal void Prepare()
	{
		sg_칬.abw rows = Layout().뾎();
		int angle = Style().샘();
		firstRow = rows.빰();
		lastRow = rows.빚();
		hasRows = !rows.븹();
		// Only angles strictly between -90 and 90, other than 0, count as rotated. So 45 is
		// rotated, while 0 and 90 are not.
		isRotated = angle != 0 && (angle > -90 && angle < 90);
		if (isRotated)
		{
			double radians = sg_쬝.빏(sg_뻈.빥(angle));
			rotationTangent = Math.Tan(radians);
		}
		// With no surface, overflowLimit is zero, so Overflow never consumes any width.
		if (HasSurface())
		{
			overflowLimit = Device().비(5400.0);
		}
		else
		{
			overflowLimit = 0;
		}
	}

	internal void BeginCell(int row, int column, int extent)
	{
		if (IsRotated())
		{
			// Example: an extent of 40 with a tangent of 0.5 gives 80. rotationTangent is set only
			// in Prepare when the text is rotated.
			rotatedOverflowLimit = (int)((double)extent / Math.Abs(rotationTangent));
		}
		else
		{
			rotatedOverflowLimit = 0;
		}
		usedBefore = (usedAfter = 0);
		currentRow = row;
		currentColumn = column;
		sequence = 0;
	}

	/// <summary>
	/// Needs an attached surface. Every call should be matched by EndItem, which closes the item
	/// and restores the default mode.
	/// </summary>
	internal void BeginItem(sg_캂 item)
	{
		activeItem = item;
		graphicsMode = Surface().GetGraphicsMode(activeItem);
		renderCache.븹(graphicsMode);
		fullRedraw = Invalidation().IsFullyFlagged() || InvalidRanges().비(activeItem.븹());
		// The item is opened for a full redraw, or whenever the mode is sg_죖.빚.
		itemOpened = fullRedraw || graphicsMode == sg_죖.빚;
		if (itemOpened)
		{
			activeItem.븹(Surface(), A_1: true);
		}
	}

	internal void EndItem()
	{
		if (itemOpened)
		{
			activeItem.비(Surface(), A_1: true);
		}
		activeItem = null;
		graphicsMode = sg_죖.븹;
		fullRedraw = false;
		itemOpened = false;
	}
}
