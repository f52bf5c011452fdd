/*
 * Holds the per-pass drawing state for a worksheet view and hands out shared helpers to the
 * drawing code. SetSelection loads the worksheet, value set and display settings. PrepareLayout
 * derives the visible column span, rotation and overflow budget, and BeginPass resets the per-pass
 * counters. BeginTarget and EndTarget bracket drawing into each target, and invalid rects come
 * from the UpdateImage of the owned image buffer, so those rects must be resolved before
 * BeginTarget reads them.
 */
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal class UpdateImageImpl
{
	private readonly WorksheetView view;

	private readonly ImageBuffer imageBuffer;

	private readonly StyleCache styleCache;

	private readonly TextLayout textLayout;

	private PathBuilder pathBuilder;

	private BorderBuilder borderBuilder;

	private ValueSet valueSet;

	private RenderContext selection;

	private Worksheet worksheet;

	private IRange cells;

	private IValues values;

	private DrawingTarget target;

	private SelectionKind selectionKind;

	private bool forceRedraw;

	private bool targetBegun;

	private bool drawGridlines;

	private bool drawHeadings;

	private bool isWrapped;

	private bool isRotated;

	private bool isPartial;

	private int drawFlags;

	private int maxOverflow;

	private int rotatedOverflow;

	private int firstColumn;

	private int lastColumn;

	private int leftOverflowUsed;

	private int rightOverflowUsed;

	private double rotationTangent;

	private int originX;

	private int originY;

	/// <summary>
	/// BeginPass restarts this at 0, and NextSequence returns the value before incrementing, so its
	/// first call returns 0.
	/// </summary>
	private int sequence;

	internal UpdateImageImpl(WorksheetView view)
	{
		this.view = view;
		imageBuffer = new ImageBuffer();
		imageBuffer.Initialize(ImageFormat.Rgba, ChangeFlags.All, ImageUsage.Screen);
		styleCache = new StyleCache();
		textLayout = new TextLayout();
	}

	internal IRange GetCellRange()
	{
		return cells;
	}

	internal ValueSet GetValueSet()
	{
		return valueSet;
	}

	internal RenderContext GetSelection()
	{
		return selection;
	}

	internal SelectionKind GetSelectionKind()
	{
		return selectionKind;
	}

	internal bool HasSelection()
	{
		return selection != null;
	}

	internal bool IsWrapped()
	{
		return isWrapped;
	}

	internal bool IsRotated()
	{
		return isRotated;
	}

	internal bool DrawGridlines()
	{
		return drawGridlines;
	}

	internal bool DrawHeadings()
	{
		return drawHeadings;
	}

	internal bool IsPartial()
	{
		return isPartial;
	}

	internal bool IsForcedRedraw()
	{
		return forceRedraw;
	}

	internal RectList GetInvalidRects()
	{
		return GetUpdateImage().GetInvalidRects();
	}

	internal ImageBuffer GetImageBuffer()
	{
		return imageBuffer;
	}

	internal int GetDrawFlags()
	{
		return drawFlags;
	}

	internal void SetDrawFlags(int flags)
	{
		drawFlags = flags;
	}

	internal int GetMaxOverflow()
	{
		return maxOverflow;
	}

	internal int GetRotatedOverflow()
	{
		return rotatedOverflow;
	}

	internal WorksheetView GetView()
	{
		return view;
	}

	internal UpdateImage GetUpdateImage()
	{
		return GetImageBuffer().GetUpdateImage();
	}

	internal GridLayout GetLayout()
	{
		return GetView().GetLayout();
	}

	internal int GetOriginX()
	{
		return originX;
	}

	internal int GetOriginY()
	{
		return originY;
	}

	internal int NextSequence()
	{
		return sequence++;
	}

	internal int GetLastColumn()
	{
		return lastColumn;
	}

	internal int GetFirstColumn()
	{
		return firstColumn;
	}

	internal StyleCache GetStyleCache()
	{
		return styleCache;
	}

	internal int GetRightOverflowUsed()
	{
		return rightOverflowUsed;
	}

	internal int GetLeftOverflowUsed()
	{
		return leftOverflowUsed;
	}

	internal IValues GetValues()
	{
		return values;
	}

	internal SheetOptions GetSheetOptions()
	{
		return GetWorksheet().GetOptions();
	}

	internal Worksheet GetWorksheet()
	{
		return worksheet;
	}

	internal void Reset()
	{
		worksheet = null;
		selection = null;
		valueSet = null;
		cells = null;
		values = null;
	}

	/// <summary>
	/// Unlike Reset, this also clears the style cache.
	/// </summary>
	internal void ResetAll()
	{
		Reset();
		styleCache.Clear();
	}

	internal void ClearSelection()
	{
		selection = null;
		valueSet = null;
		cells = null;
		values = null;
	}

	internal int MeasureColumn(int column)
	{
		return GetWorksheet().MeasureColumn(GetValueSet(), column);
	}

	internal int MeasureCell(int row, int column)
	{
		return GetWorksheet().MeasureCell(GetValueSet(), row, column);
	}

	internal int ExtendOverflow(int row, int column, int direction, bool rotated)
	{
		int result = column;
		// Rotated and plain overflow have separate budgets but charge the same left and right
		// counters. Example: maxOverflow 300 with rightOverflowUsed 120 leaves 180; if
		// MeasureOverflow moves to another column using 50, rightOverflowUsed becomes 170. A
		// direction of zero counts as right.
		int available = ((!rotated) ? GetMaxOverflow() : GetRotatedOverflow());
		available -= ((direction >= 0) ? rightOverflowUsed : leftOverflowUsed);
		if (available > 0)
		{
			int used;
			result = GetWorksheet().MeasureOverflow(GetValueSet(), row, column, direction, available, out used);
			// Only a move to another column is charged; with no budget left, the column comes back
			// unchanged.
			if (result != column)
			{
				if (direction < 0)
				{
					leftOverflowUsed += used;
				}
				else
				{
					rightOverflowUsed += used;
				}
			}
		}
		return result;
	}

	internal PathBuilder GetPathBuilder()
	{
		// One builder is reused and cleared on each call, so two callers cannot hold it at once;
		// ReleasePathBuilder makes the next call create a new one.
		if (pathBuilder == null)
		{
			pathBuilder = new PathBuilder();
		}
		pathBuilder.Clear();
		pathBuilder.Prepare();
		return pathBuilder;
	}

	internal BorderBuilder GetBorderBuilder()
	{
		if (borderBuilder == null)
		{
			borderBuilder = new BorderBuilder();
		}
		borderBuilder.Clear();
		borderBuilder.Prepare();
		return borderBuilder;
	}

	internal TextLayout GetTextLayout()
	{
		textLayout.Reset();
		return textLayout;
	}

	internal void ReleasePathBuilder()
	{
		pathBuilder = null;
	}

	internal void ReleaseBorderBuilder()
	{
		borderBuilder = null;
	}

	internal IRange ResolveRange(IRange range)
	{
		return GetWorksheet().ResolveRange(range);
	}

	internal void AdjustCell(ref int row, ref int column)
	{
		// Only this adjust call checks for a missing worksheet; AdjustRect and the other worksheet
		// calls need SetSelection to have run.
		if (worksheet != null)
		{
			GetWorksheet().AdjustCell(ref row, ref column);
		}
	}

	internal void AdjustRect(ref GridRect rect)
	{
		GetWorksheet().AdjustRect(ref rect);
	}

	internal bool IsMergedCell(int row, int column)
	{
		return GetWorksheet().IsMergedCell(row, column);
	}

	internal bool RowsHaveMerges()
	{
		IntervalList rows = GetLayout().GetVisibleRows();
		// Covers every column over the visible row span; when this is false, ResolveAreas skips
		// merge expansion.
		return GetWorksheet().HasMerges(rows.GetFirst(), 0, rows.GetLast(), 16383);
	}

	internal void SetSelection(RenderContext context)
	{
		selection = context;
		if (selection != null)
		{
			valueSet = selection.GetValueSet();
			selectionKind = selection.GetSelectionKind(GetView().GetActiveTarget());
			isPartial = !(selection.IsVisible() && selection.IsOpaque());
		}
		else
		{
			isPartial = false;
			selectionKind = SelectionKind.None;
		}
		worksheet = GetView().GetWorksheet();
		cells = worksheet.Cells;
		values = worksheet;
		drawGridlines = GetView().GetDisplaySettings().GetShowGridlines();
		drawHeadings = GetView().GetDisplaySettings().GetShowHeadings();
		// The style cache is cleared on each selection change; BeginTarget later replaces its
		// selection kind per target.
		styleCache.Clear();
		styleCache.SetSelectionKind(selectionKind);
	}

	internal void PrepareLayout()
	{
		IntervalList columns = GetLayout().GetVisibleColumns();
		int rotation = GetSheetOptions().GetRotation();
		firstColumn = columns.GetFirst();
		lastColumn = columns.GetLast();
		isWrapped = !columns.IsSimple();
		// Only angles strictly between -90 and 90, other than 0, count as rotated, and only then
		// is the tangent recomputed.
		isRotated = rotation != 0 && rotation > -90 && rotation < 90;
		if (isRotated)
		{
			double radians = MathHelper.DegreesToRadians(NumberHelper.ToDouble(rotation));
			rotationTangent = System.Math.Tan(radians);
		}
		maxOverflow = (HasSelection() ? GetValueSet().ToPixels(5400.0) : 0);
	}

	internal void BeginPass(int x, int y, int height)
	{
		// This is the horizontal run of a slanted line across the pass height: height 200 at 45
		// degrees gives 200, and at 30 degrees 200 / 0.577 gives 346. PrepareLayout must run
		// first.
		rotatedOverflow = (IsRotated() ? ((int)((double)height / System.Math.Abs(rotationTangent))) : 0);
		leftOverflowUsed = (rightOverflowUsed = 0);
		originX = x;
		originY = y;
		sequence = 0;
	}

	internal void BeginTarget(DrawingTarget target)
	{
		this.target = target;
		selectionKind = GetSelection().GetSelectionKind(this.target);
		styleCache.SetSelectionKind(selectionKind);
		// Redraw is forced by a pending redraw flag or by any invalid rect that touches this
		// target's bounds.
		forceRedraw = GetUpdateImage().IsRedrawRequested() || GetInvalidRects().Intersects(this.target.GetBounds());
		// The target is begun only when redraw is forced or the selection kind is Full; EndTarget
		// ends it under the same flag.
		targetBegun = forceRedraw || selectionKind == SelectionKind.Full;
		if (targetBegun)
		{
			this.target.Begin(GetSelection(), true);
		}
	}

	internal void EndTarget()
	{
		if (targetBegun)
		{
			target.End(GetSelection(), true);
		}
		// The selection kind drops to None here, not back to the value SetSelection set.
		target = null;
		selectionKind = SelectionKind.None;
		forceRedraw = false;
		targetBegun = false;
	}
}
