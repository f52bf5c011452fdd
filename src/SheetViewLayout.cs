/*
 * Lays out a sheet view along two axes, rows and columns. Each axis keeps an interval list of line
 * indices with pixel sizes. Relayout fills these lists from the worksheet's visible lines until
 * the host's available height or width is used up. It also records the extent and scroll offset
 * and reports the new first line back to the window. The query, hit-test, bounds and scroll
 * methods all read these lists. Scroll does not change them itself: it sends actions to Scroller,
 * and UpdateLayout applies them later.
 */
using System;

internal class SheetViewLayout
{
	private const int OffscreenExtent = 10;  // estimated size used for cells outside the laid out area

	/// <summary>
	/// Horizontal extent of the laid-out columns; Relayout sets it on its column pass, capped at
	/// the available width unless overflow is allowed. Reset to 0 when the first axis is reset from
	/// the window.
	/// </summary>
	private int rowScrollOffset;
	/// <summary>
	/// Vertical extent of the laid-out rows; set by Relayout's row pass and capped the same way.
	/// ScrolledTop and ColumnsStartY read it.
	/// </summary>
	private int columnScrollOffset;
	/// <summary>
	/// Laid-out rows in display order: each interval pairs a row index with its height in pixels.
	/// </summary>
	private Interval.IntervalList rowIntervals;
	private Interval.IntervalList columnIntervals;
	private ViewTracker tracker;
	internal readonly GridView SheetHost;
	/// <summary>
	/// X and Y come from the header edges when an axis is reset from the window; width and height
	/// hold the unclipped extent that Relayout computed.
	/// </summary>
	private IntRect visibleBounds = IntRect.fvz;

	#region Constructor
	/// <summary>
	/// Both interval lists are created empty, with the flag telling the list whether it holds rows.
	/// So every "first" or "last" query falls back to the OrDefault variants until UpdateLayout has
	/// run.
	/// </summary>
	internal SheetViewLayout(GridView host)
	{
		SheetHost = host;
		rowIntervals = new Interval.IntervalList(this, 0, true);
		columnIntervals = new Interval.IntervalList(this, 0, false);
		tracker = new ViewTracker(this);
	}
	#endregion Constructor

	#region Internal Properties
	internal IntRect VisibleBounds()
	{
		return visibleBounds;
	}

	internal int ViewLeft()
	{
		return visibleBounds.GetX();
	}

	internal int ViewTop()
	{
		return visibleBounds.GetY();
	}

	internal int RowScrollOffset()
	{
		return rowScrollOffset;
	}

	/// <summary>
	/// Returns the laid-out width, not an edge coordinate; ViewRightEdge adds the X origin.
	/// </summary>
	internal int ViewRight()
	{
		return visibleBounds.GetWidth();
	}

	internal int ColumnScrollOffset()
	{
		return columnScrollOffset;
	}

	/// <summary>
	/// Returns the laid-out height; ViewBottomEdge adds the Y origin.
	/// </summary>
	internal int ViewBottom()
	{
		return visibleBounds.GetHeight();
	}

	/// <summary>
	/// View top plus the clipped vertical extent, for example Y 20 and offset 300 give 320;
	/// ContainsScrolledPoint uses it as its exclusive bottom.
	/// </summary>
	internal int ScrolledTop()
	{
		return visibleBounds.GetY() + ColumnScrollOffset();
	}

	/// <summary>
	/// View left plus the clipped horizontal extent.
	/// </summary>
	internal int ScrolledLeft()
	{
		return visibleBounds.GetX() + RowScrollOffset();
	}

	internal int ViewBottomEdge()
	{
		return visibleBounds.GetY() + ViewBottom();
	}

	internal int ViewRightEdge()
	{
		return visibleBounds.GetX() + ViewRight();
	}

	/// <summary>
	/// The width and height are the header size plus the clipped extent, measured from the content
	/// origin.
	/// </summary>
	internal IntRect ContentBounds()
	{
		return new IntRect(this.ContentLeft(), ContentTop(), RowsStartX(), ColumnsStartY());
	}

	internal int ContentLeft()
	{
		return SheetHost.GetContentLeft();
	}

	internal int ContentTop()
	{
		return SheetHost.GetContentTop();
	}

	internal int HeaderWidth()
	{
		return this.SheetWindow().bmg();
	}

	internal int HeaderHeight()
	{
		return this.SheetWindow().bmh();
	}

	/// <summary>
	/// Clipped column extent plus header width: the horizontal span from the content left edge to
	/// the end of the laid-out columns.
	/// </summary>
	internal int RowsStartX()
	{
		return RowScrollOffset() + this.HeaderWidth();
	}

	internal int ColumnsStartY()
	{
		return ColumnScrollOffset() + HeaderHeight();
	}

	internal int ContentBottom()
	{
		return ContentTop() + ColumnsStartY();
	}

	internal int ContentRight()
	{
		return this.ContentLeft() + RowsStartX();
	}

	/// <summary>
	/// Uses the unclipped height, so this can be larger than ColumnsStartY when the last row
	/// overflows.
	/// </summary>
	internal int BottomWithHeader()
	{
		return ViewBottom() + HeaderHeight();
	}

	internal int RightWithHeader()
	{
		return ViewRight() + this.HeaderWidth();
	}

	/// <summary>
	/// Content top plus header height plus the unclipped row extent; GetBounds uses it as the
	/// default bottom on the Content axis.
	/// </summary>
	internal int ContentBottomLimit()
	{
		return ContentTop() + BottomWithHeader();
	}

	internal int ContentRightLimit()
	{
		return this.ContentLeft() + RightWithHeader();
	}
	#endregion Internal Properties

	#region Point tests
	/// <summary>
	/// Half-open test: the top and left edges are inside, the scrolled bottom and right edges are
	/// not.
	/// </summary>
	internal bool ContainsScrolledPoint(int x, int y)
	{
		return y >= ViewTop() && y < ScrolledTop() && x >= ViewLeft() && x < ScrolledLeft();
	}

	/// <summary>
	/// Half-open test over the header plus the clipped laid-out area, starting at the content
	/// origin.
	/// </summary>
	internal bool ContainsContentPoint(int x, int y)
	{
		return y >= ContentTop() && y < ContentBottom() && x >= this.ContentLeft() && x < ContentRight();
	}
	#endregion Point tests

	#region Rows
	internal Interval.IntervalList ColumnIntervals()
	{
		return columnIntervals;
	}

	internal Interval.IntervalList RowIntervals()
	{
		return rowIntervals;
	}

	internal int FirstRow()
	{
		return rowIntervals.GetFirstIndex();
	}

	/// <summary>
	/// True when either list is empty, in which case no cell grid is laid out.
	/// </summary>
	internal bool HasEmptyAxis()
	{
		return rowIntervals.IsEmpty() || columnIntervals.IsEmpty();
	}

	/// <summary>
	/// Returns the first row whose running offset is already non-negative before that row's own
	/// height is added. The offset starts at HeaderHeight. For example, a start of -25 with heights
	/// 20 and 20 gives -25, then -5, so the third row is returned. It returns -1 if no row
	/// qualifies.
	/// </summary>
	internal int FirstFullRow()
	{
		int offset = HeaderHeight();
		Interval.IntervalList list = rowIntervals;
		for (int i = 0; i < list.GetCount(); i++)
		{
			Interval interval = list.GetAt(i);
			if (offset >= 0)
				return interval.GetIndex();
			offset += interval.GetSize();
		}
		return -1;
	}

	/// <summary>
	/// Adds each height before testing, so a partly shown row counts. With a start of -25 and
	/// heights 20 and 20, the offset becomes -5 and then 15, so the second row is returned.
	/// FirstFullRow would return the third.
	/// </summary>
	internal int FirstShownRow()
	{
		int offset = HeaderHeight();
		Interval.IntervalList list = rowIntervals;
		for (int i = 0; i < list.GetCount(); i++)
		{
			Interval interval = list.GetAt(i);
			offset += interval.GetSize();
			if (offset > 0)
				return interval.GetIndex();
		}
		return -1;
	}

	/// <summary>
	/// A negative index from the list falls back to the window's top row, so callers always get a
	/// usable row.
	/// </summary>
	internal int FirstRowOrDefault()
	{
		int row = this.FirstRow();
		if (row >= 0)
			return row;
		return this.SheetWindow().GetTopRow();
	}

	internal int FirstFullRowOrDefault()
	{
		int row = this.FirstFullRow();
		if (row >= 0)
			return row;
		return this.SheetWindow().GetTopRow();
	}
	#endregion Rows

	#region Columns
	internal int FirstColumn()
	{
		return columnIntervals.GetFirstIndex();
	}

	/// <summary>
	/// Column twin of FirstFullRow, starting from the header width.
	/// </summary>
	internal int FirstFullColumn()
	{
		int offset = this.HeaderWidth();
		Interval.IntervalList list = columnIntervals;
		for (int i = 0; i < list.GetCount(); i++)
		{
			Interval interval = list.GetAt(i);
			if (offset >= 0)
				return interval.GetIndex();
			offset += interval.GetSize();
		}
		return -1;
	}

	/// <summary>
	/// Column twin of FirstShownRow; a partly shown leading column counts.
	/// </summary>
	internal int FirstShownColumn()
	{
		int offset = this.HeaderWidth();
		Interval.IntervalList list = columnIntervals;
		for (int i = 0; i < list.GetCount(); i++)
		{
			Interval interval = list.GetAt(i);
			offset += interval.GetSize();
			if (offset > 0)
				return interval.GetIndex();
		}
		return -1;
	}

	internal int FirstColumnOrDefault()
	{
		int column = this.FirstColumn();
		if (column >= 0)
			return column;
		return this.SheetWindow().GetLeftColumn();
	}

	internal int FirstFullColumnOrDefault()
	{
		int column = this.FirstFullColumn();
		if (column >= 0)
			return column;
		return this.SheetWindow().GetLeftColumn();
	}
	#endregion Columns

	#region Last rows
	internal int LastRow()
	{
		return rowIntervals.GetLastIndex();
	}

	/// <summary>The row after the last laid-out row (where the next printed page starts).</summary>
	internal int GetNextRow()
	{
		return rowIntervals.GetEnd();
	}

	internal int LastRowOrDefault()
	{
		int row = this.LastRow();
		if (row >= 0)
			return row;
		return this.SheetWindow().GetTopRow();
	}

	internal int AnchorRow()
	{
		return rowIntervals.쀉();
	}

	internal int LastShownRowOrDefault()
	{
		int row = this.LastShownRow();
		if (row >= 0)
			return row;
		return this.SheetWindow().GetTopRow();
	}

	/// <summary>
	/// Walks backward from the last interval with the space left after the bottom reserve. It
	/// returns the first row reached once that space is at or below zero. For example, with 30
	/// pixels and three trailing rows 7, 8, 9 of 20 each: 9 leaves 10, 8 leaves -10, and row 7 is
	/// returned. Returns -1 if the space never runs out.
	/// </summary>
	internal int LastFullRow()
	{
		int result = -1;
		int remaining = BottomWithHeader() - SheetHost.GetBottomReserve();
		int i = rowIntervals.GetCount();
		while (i-- != 0)
		{
			Interval interval = rowIntervals.GetAt(i);
			if (remaining <= 0)
			{
				result = interval.GetIndex();
				break;
			}
			remaining -= interval.GetSize();
		}
		return result;
	}

	/// <summary>
	/// Subtracts before testing and needs a strictly negative result. With the same 30 pixels and
	/// rows 7, 8, 9 of 20 each, 9 leaves 10 and 8 leaves -10, so row 8 is returned.
	/// </summary>
	internal int LastShownRow()
	{
		int result = -1;
		int remaining = BottomWithHeader() - SheetHost.GetBottomReserve();
		int i = rowIntervals.GetCount();
		while (i-- != 0)
		{
			Interval interval = rowIntervals.GetAt(i);
			remaining -= interval.GetSize();
			if (remaining < 0)
			{
				result = interval.GetIndex();
				break;
			}
		}
		return result;
	}

	internal int LastFullRowOrDefault()
	{
		int row = this.LastFullRow();
		if (row >= 0)
			return row;
		return this.SheetWindow().GetTopRow();
	}
	#endregion Last rows

	#region Last columns
	internal int LastColumn()
	{
		return columnIntervals.GetLastIndex();
	}

	/// <summary>The column after the last laid-out column (where the next printed page starts).</summary>
	internal int GetNextColumn()
	{
		return columnIntervals.GetEnd();
	}

	internal int LastColumnOrDefault()
	{
		int column = this.LastColumn();
		if (column >= 0)
			return column;
		return this.SheetWindow().GetLeftColumn();
	}

	internal int AnchorColumn()
	{
		return columnIntervals.쀉();
	}

	/// <summary>
	/// Column twin of LastFullRow, using the right reserve and the width plus the header.
	/// </summary>
	internal int LastFullColumn()
	{
		int result = -1;
		int remaining = RightWithHeader() - SheetHost.GetRightReserve();
		int i = columnIntervals.GetCount();
		while (i-- != 0)
		{
			Interval interval = columnIntervals.GetAt(i);
			if (remaining <= 0)
			{
				result = interval.GetIndex();
				break;
			}
			remaining -= interval.GetSize();
		}
		return result;
	}

	/// <summary>
	/// Column twin of LastShownRow.
	/// </summary>
	internal int LastShownColumn()
	{
		int result = -1;
		int remaining = RightWithHeader() - SheetHost.GetRightReserve();
		int i = columnIntervals.GetCount();
		while (i-- != 0)
		{
			Interval interval = columnIntervals.GetAt(i);
			remaining -= interval.GetSize();
			if (remaining < 0)
			{
				result = interval.GetIndex();
				break;
			}
		}
		return result;
	}

	internal int LastShownColumnOrDefault()
	{
		int column = this.LastShownColumn();
		if (column >= 0)
			return column;
		return this.SheetWindow().GetLeftColumn();
	}

	internal int LastFullColumnOrDefault()
	{
		int column = this.LastFullColumn();
		if (column >= 0)
			return column;
		return this.SheetWindow().GetLeftColumn();
	}
	#endregion Last columns

	#region Collaborators
	internal ViewChangeState Scroller()
	{
		return SheetHost.GetScroller();
	}

	internal ViewTracker Tracker()
	{
		return tracker;
	}

	internal IWorksheetViewHost SheetWindow()
	{
		return SheetHost.GetWindow();
	}

	internal SpreadsheetGear.IWorksheet Worksheet()
	{
		return this.SheetWindow().bmj();
	}

	/// <summary>
	/// The cast throws InvalidCastException if the worksheet from bmj is not this Worksheet type.
	/// </summary>
	internal Worksheet WorksheetImpl()
	{
		return (Worksheet)this.Worksheet();
	}
	#endregion Collaborators

	#region Visible range and bounds
	/// <summary>
	/// Leaves range untouched and returns false if either axis is empty. The Content axis uses the
	/// partly shown first and last lines; the View axis uses the full laid-out span.
	/// </summary>
	internal bool GetVisibleRange(ref GridRect range, SheetViewLayout.Axis axis)
	{
		if (!columnIntervals.IsEmpty() && !rowIntervals.IsEmpty())
		{
			if (axis == SheetViewLayout.Axis.Content)
			{
				range.MinRow = this.FirstShownRow();
				range.MinColumn = this.FirstShownColumn();
				range.MaxRow = this.LastShownRow();
				range.MaxColumn = this.LastShownColumn();
			}
			else
			{
				range.MinRow = this.FirstRow();
				range.MinColumn = this.FirstColumn();
				range.MaxRow = this.LastRow();
				range.MaxColumn = this.LastColumn();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Converts the range's counts to an inclusive last row and column. For example, Row 4 with
	/// RowCount 3 gives rows 4 to 6.
	/// </summary>
	internal IntRect GetBounds(SpreadsheetGear.IRange range, bool exact, SheetViewLayout.Axis axis)
	{
		return this.GetBounds(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, exact, axis);
	}

	internal IntRect GetBounds(GridRect range, bool exact, SheetViewLayout.Axis axis)
	{
		return this.GetBounds(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn, exact, axis);
	}

	internal IntRect GetBounds(CellAddress cell, bool exact, SheetViewLayout.Axis axis)
	{
		return this.GetBounds(cell.GetRow(), cell.GetColumn(), cell.GetRow(), cell.GetColumn(), exact, axis);
	}

	/// <summary>
	/// Computes pixel bounds for an inclusive cell block. Lines inside the laid-out lists use their
	/// stored sizes. Lines outside use real worksheet sizes when exact is true, or OffscreenExtent
	/// when it is false.
	/// </summary>
	internal IntRect GetBounds(int firstRowIndex, int firstColumnIndex, int lastRowIndex, int lastColumnIndex, bool exact, SheetViewLayout.Axis axis)
	{
		IntRect bounds;
		// When exact is false, a block that misses the laid-out area on either axis gets
		// IntRect.fvz without any measuring.
		if (exact || this.RowsIntersect(firstRowIndex, lastRowIndex, axis) && this.ColumnsIntersect(firstColumnIndex, lastColumnIndex, axis))
		{
			// A render device is only fetched for exact measuring. The finally block pairs the Ớ
			// call with ᾏ.
			RenderDevice access = exact ? this.SheetWindow().Ớ() : null;
			try
			{
				int left = ViewLeft();
				int top = ViewTop();
				// On the Content axis the origin moves past the headers, so offsets are measured
				// from the first cell rather than the view origin.
				if (axis == SheetViewLayout.Axis.Content)
				{
					left = this.ContentLeft() + this.HeaderWidth();
					top = ContentTop() + HeaderHeight();
				}
				int right = left;
				int columnEdge = left;
				int bottom = top;
				int rowEdge = top;

				int firstRow = this.FirstRow();
				int lastRow = this.LastRow();
				// For rows above the first laid-out row, top moves up by their real total height,
				// or by a fixed 10 pixels when not exact.
				if (firstRowIndex < firstRow)
				{
					if (exact)
						top -= this.WorksheetImpl().GetRowsHeightPixels(access, firstRowIndex, firstRow - 1);
					else
						top -= OffscreenExtent;
				}
				// The whole block lies above the laid-out rows, so its height comes entirely from
				// the worksheet and the interval walk is skipped.
				if (lastRowIndex < firstRow && exact)
				{
					bottom = top + this.WorksheetImpl().GetRowsHeightPixels(access, firstRowIndex, lastRowIndex);
				}
				else
				{
					// The default bottom is the far edge of the view, kept if the walk reaches the
					// end of the list without meeting lastRowIndex.
					bottom = axis == SheetViewLayout.Axis.View ? this.ViewBottomEdge() : this.ContentBottomLimit();
					for (int i = 0; i < rowIntervals.GetCount(); i++)
					{
						Interval interval = rowIntervals.GetAt(i);
						int index = interval.GetIndex();
						int size = interval.GetSize();
						int end = rowEdge + size;
						// Top snaps to the start of the matching interval. If firstRowIndex is
						// past an interval, top moves to that interval's end, so a block starting
						// in a hidden gap begins at the next laid-out edge.
						if (firstRowIndex == index)
							top = rowEdge;
						else if (firstRowIndex > index)
							top = end;
						// Example: intervals for rows 5, 6 and 7 of 20 pixels each, starting at
						// 100, and a block of row 6 alone. Row 5 sets top to 120; row 6 keeps top
						// at 120 and sets bottom to 140, so the height is 20.
						if (lastRowIndex == index)
						{
							bottom = end;
							break;
						}
						// The last row falls between laid-out intervals, so the bottom stops at
						// the start of the next shown interval.
						if (lastRowIndex < index)
						{
							bottom = rowEdge;
							break;
						}
						rowEdge += size;
					}
					// The block starts more than one row past the laid-out rows. Its top adds the
					// real height of the skipped rows to the end edge, then its own rows give the
					// height.
					if (firstRowIndex > lastRow + 1 && exact)
					{
						top = rowEdge + this.WorksheetImpl().GetRowsHeightPixels(access, lastRow + 1, firstRowIndex - 1);
						bottom = top + this.WorksheetImpl().GetRowsHeightPixels(access, firstRowIndex, lastRowIndex);
					}
					else if (lastRowIndex > lastRow)
					{
						// The block starts inside the list but runs past it. Its tail height is
						// added from the end edge, measured or fixed at 10.
						if (exact)
							bottom = rowEdge + this.WorksheetImpl().GetRowsHeightPixels(access, lastRow + 1, lastRowIndex);
						else
							bottom = rowEdge + OffscreenExtent;
					}
				}

				// Columns repeat the row steps on the horizontal axis, with columnEdge tracking
				// the running left edge.
				int firstColumn = this.FirstColumn();
				int lastColumn = this.LastColumn();
				if (firstColumnIndex < firstColumn)
				{
					if (exact)
						left -= this.WorksheetImpl().GetColumnsWidthPixels(access, firstColumnIndex, firstColumn - 1);
					else
						left -= OffscreenExtent;
				}
				if (lastColumnIndex < firstColumn && exact)
				{
					right = left + this.WorksheetImpl().GetColumnsWidthPixels(access, firstColumnIndex, lastColumnIndex);
				}
				else
				{
					right = axis == SheetViewLayout.Axis.View ? this.ViewRightEdge() : this.ContentRightLimit();
					for (int i = 0; i < columnIntervals.GetCount(); i++)
					{
						Interval interval = columnIntervals.GetAt(i);
						int index = interval.GetIndex();
						int size = interval.GetSize();
						int end = columnEdge + size;
						if (firstColumnIndex == index)
							left = columnEdge;
						else if (firstColumnIndex > index)
							left = end;
						if (lastColumnIndex == index)
						{
							right = end;
							break;
						}
						if (lastColumnIndex < index)
						{
							right = columnEdge;
							break;
						}
						columnEdge += size;
					}
					if (firstColumnIndex > lastColumn + 1 && exact)
					{
						left = columnEdge + this.WorksheetImpl().GetColumnsWidthPixels(access, lastColumn + 1, firstColumnIndex - 1);
						right = left + this.WorksheetImpl().GetColumnsWidthPixels(access, firstColumnIndex, lastColumnIndex);
					}
					else if (lastColumnIndex > lastColumn)
					{
						if (exact)
							right = columnEdge + this.WorksheetImpl().GetColumnsWidthPixels(access, lastColumn + 1, lastColumnIndex);
						else
							right = columnEdge + OffscreenExtent;
					}
				}
				// Width and height come from edge differences, so a block that starts in a gap and
				// ends before the next interval can come out with zero size.
				bounds = new IntRect(left, top, right - left, bottom - top);
			}
			finally
			{
				// ᾏ runs only when Ớ was called, that is on the exact path.
				if (access != null)
					this.SheetWindow().ᾏ();
			}
		}
		else
		{
			// The non-exact miss case returns early, before the try block.
			return IntRect.fvz;
		}
		return bounds;
	}
	#endregion Visible range and bounds

	#region Intersection
	internal bool Intersects(SpreadsheetGear.IRange range, SheetViewLayout.Axis axis)
	{
		return this.Intersects(range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, axis);
	}

	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn, SheetViewLayout.Axis axis)
	{
		return this.RowsIntersect(firstRow, lastRow, axis) && this.ColumnsIntersect(firstColumn, lastColumn, axis);
	}

	/// <summary>
	/// The View axis compares against the full laid-out span; the Content axis uses the shown-row
	/// limits, which depend on headers and reserves.
	/// </summary>
	internal bool RowsIntersect(int firstRow, int lastRow, SheetViewLayout.Axis axis)
	{
		if (axis == SheetViewLayout.Axis.View)
			return this.FirstRow() <= lastRow && !(this.LastRow() < firstRow);
		return this.FirstShownRow() <= lastRow && !(this.LastShownRow() < firstRow);
	}

	internal bool ColumnsIntersect(int firstColumn, int lastColumn, SheetViewLayout.Axis axis)
	{
		if (axis == SheetViewLayout.Axis.View)
			return this.FirstColumn() <= lastColumn && !(this.LastColumn() < firstColumn);
		return this.FirstShownColumn() <= lastColumn && !(this.LastShownColumn() < firstColumn);
	}

	/// <summary>
	/// Marks the visible part of a block in target. Rows are clipped to the laid-out rows. Columns
	/// are always replaced by the full laid-out column span, so the column arguments only affect
	/// the intersection test.
	/// </summary>
	internal bool ClipToVisible(InvalidationTracker target, int firstRow, int firstColumn, int lastRow, int lastColumn, bool widen)
	{
		// Widening adds one row on each side, clamped to 0 and 1048575.
		if (widen)
		{
			firstRow = Math.Max(0, firstRow - 1);
			lastRow = Math.Min(1048575, lastRow + 1);
		}
		if (this.Intersects(firstRow, firstColumn, lastRow, lastColumn, SheetViewLayout.Axis.View))
		{
			firstRow = Math.Max(firstRow, this.FirstRow());
			lastRow = Math.Min(lastRow, this.LastRow());
			// The full width is used even when the block covers only some columns.
			firstColumn = this.FirstColumn();
			lastColumn = this.LastColumn();
			target.AddArea(firstRow, firstColumn, lastRow, lastColumn);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds whole rows, columns 0 to 16383, for the clipped span. It does nothing when no columns
	/// are laid out or the rows miss the view.
	/// </summary>
	internal void ClipRowsToVisible(InvalidationTracker target, int firstRow, int lastRow)
	{
		if (!this.ColumnIntervals().IsEmpty() && this.RowsIntersect(firstRow, lastRow, SheetViewLayout.Axis.View))
		{
			firstRow = Math.Max(firstRow, this.FirstRow());
			lastRow = Math.Min(lastRow, this.LastRow());
			target.AddCells(firstRow, 0, lastRow, 16383);
		}
	}

	/// <summary>
	/// Compares each stored row height with the worksheet's current pixel height and returns true
	/// at the first mismatch. A true result means the row list no longer matches the sheet.
	/// </summary>
	internal bool RowSizesChanged(RenderDevice access)
	{
		Worksheet worksheet = this.WorksheetImpl();
		for (int i = 0; i < rowIntervals.GetCount(); i++)
		{
			Interval interval = rowIntervals.GetAt(i);
			if (worksheet.GetRowHeightPixels(access, interval.GetIndex()) != interval.GetSize())
				return true;
		}
		return false;
	}
	#endregion Intersection

	#region Hit testing
	internal CellAddress HitTest(int x, int y)
	{
		IntRect cellBounds;
		return this.HitTest(x, y, out cellBounds);
	}

	/// <summary>
	/// The point is mapped to surface coordinates for the hit test, and the cell bounds are shifted
	/// back by the same offset. For example, x 10 mapped to 40 turns a bounds X of 45 into 15.
	/// </summary>
	internal CellAddress HitTestClient(int x, int y, out IntRect cellBounds)
	{
		int hostX = SheetHost.ToSurfaceX(x);
		int hostY = SheetHost.ToSurfaceY(y);
		CellAddress cell = this.HitTest(hostX, hostY, out cellBounds);
		cellBounds.SetX(cellBounds.GetX() - (hostX - x));
		cellBounds.SetY(cellBounds.GetY() - (hostY - y));
		return cell;
	}

	internal CellAddress HitTestClient(int x, int y)
	{
		IntRect cellBounds;
		return this.HitTestClient(x, y, out cellBounds);
	}

	/// <summary>
	/// Maps a point to a cell. Each axis is resolved on its own. cellBounds keeps fvz values on any
	/// axis where no interval contains the point.
	/// </summary>
	internal CellAddress HitTest(int x, int y, out IntRect cellBounds)
	{
		cellBounds = IntRect.fvz;
		int top = ContentTop();
		int row, left, column;
		// A point above the content maps to the first full row, or to the window's top row if
		// there is none.
		if (y < top)
		{
			row = this.FirstFullRowOrDefault();
		}
		else
		{
			top += HeaderHeight();
			// A point below every interval falls back to the last shown row.
			row = this.LastShownRowOrDefault();
			for (int i = 0; i < rowIntervals.GetCount(); i++)
			{
				Interval interval = rowIntervals.GetAt(i);
				int size = interval.GetSize();
				int bottom = top + size;
				// Both ends are inclusive, so a point on a shared boundary belongs to the earlier
				// row.
				if (y >= top && y <= bottom)
				{
					row = interval.GetIndex();
					cellBounds.SetY(top);
					cellBounds.SetHeight(size);
					break;
				}
				top += size;
			}
		}

		// Columns are resolved like rows, starting after the header width.
		left = this.ContentLeft();
		if (x < left)
		{
			column = this.FirstFullColumnOrDefault();
		}
		else
		{
			left += this.HeaderWidth();
			column = this.LastShownColumnOrDefault();
			for (int i = 0; i < columnIntervals.GetCount(); i++)
			{
				Interval interval = columnIntervals.GetAt(i);
				int size = interval.GetSize();
				int right = left + size;
				if (x >= left && x <= right)
				{
					column = interval.GetIndex();
					cellBounds.SetX(left);
					cellBounds.SetWidth(size);
					break;
				}
				left += size;
			}
		}
		return new CellAddress(row, column);
	}
	#endregion Hit testing

	#region Scrolling
	/// <summary>
	/// Turns a scroll request into one Scroller action for a single axis; the layout changes only
	/// on the next UpdateLayout. The tracker state is saved first, before any early return.
	/// </summary>
	internal void Scroll(bool vertical, AxisScrollKind kind, bool byPage, int amount, bool fullLines)
	{
		tracker.Save();
		if (vertical)
		{
			// Nothing happens when the axis has no laid-out lines and no space to lay any out.
			if (!rowIntervals.IsEmpty() || SheetHost.GetAvailableHeight() > 0)
			{
				int first = fullLines ? this.FirstFullRowOrDefault() : this.FirstRowOrDefault();
				int last = this.LastRowOrDefault();
				// An absolute target becomes a relative one. With first at 10, ToIndex 4 becomes
				// Back by 6, and ToIndex 15 becomes Forward by 5.
				if (kind == AxisScrollKind.ToIndex)
				{
					if (amount < first)
					{
						kind = AxisScrollKind.Back;
						amount = first - amount;
					}
					else
					{
						amount -= first;
						kind = AxisScrollKind.Forward;
					}
				}
				// Forward does nothing once first has reached the window's last-row limit.
				if (kind == AxisScrollKind.Forward)
				{
					int limit = this.SheetWindow().GetLastRowLimit();
					if (first < limit)
					{
						int target = first + amount;
						// A target past the laid-out rows restarts the layout there. Paging
						// forward starts at the last laid-out row. A short step within the view
						// shifts the existing intervals instead.
						if (target > last)
							this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, true, target, fullLines);
						else if (byPage)
							this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, true, last, fullLines);
						else
							this.Scroller().SetAxis(this, AxisLayoutAction.ShiftTo, true, target, fullLines);
					}
				}
				else if (kind == AxisScrollKind.Back)
				{
					// Back does nothing when first is already at or below the bmc limit.
					int minimum = this.SheetWindow().bmc();
					if (first > minimum)
					{
						// The search begins one row below target. For example, first 10 and amount
						// 3 give target 8, so the search starts from row 7. The lower bound keeps
						// the search above bmc.
						int target = Math.Max(first - amount + 1, minimum + 1);
						RenderDevice access = this.SheetWindow().Ớ();
						try
						{
							Interval interval = this.PreviousVisibleRow(access, target);
							if (interval == null)
							{
								// If no visible row lies in that range, the first visible row
								// after the limit is used, but only if it lies before first.
								Interval next = this.NextVisibleRow(access, minimum);
								if (next != null && next.GetIndex() < first)
									interval = next;
							}
							if (interval != null)
							{
								int start = interval.GetIndex();
								if (start >= minimum)
								{
									if (byPage)
									{
										// Paging back looks for the earliest row from which the
										// rows up to start still fit the available height.
										int pageStart = this.FirstRowFitting(access, start);
										this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, true, pageStart, fullLines);
										return;
									}
									// With a single laid-out row a plain restart is used.
									// Otherwise StartBackAt lays out backward from start and
									// merges with the saved layout.
									if (first == last)
									{
										this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, true, start, fullLines);
										return;
									}
									this.Scroller().SetAxis(this, AxisLayoutAction.StartBackAt, true, start, fullLines);
								}
							}
						}
						finally
						{
							this.SheetWindow().ᾏ();
						}
					}
				}
				else
				{
					// ToEnd maps to 식, and any other kind maps to Relayout, with index 0.
					this.Scroller().SetAxis(this, kind == AxisScrollKind.ToEnd ? AxisLayoutAction.식 : AxisLayoutAction.Relayout, true, 0, fullLines);
				}
			}
		}
		else
		{
			// The column branch mirrors the row branch, but uses the column limits and returns
			// right after each action.
			if (!columnIntervals.IsEmpty() || SheetHost.GetAvailableWidth() > 0)
			{
				int first = fullLines ? this.FirstFullColumnOrDefault() : this.FirstColumnOrDefault();
				int last = this.LastColumnOrDefault();
				if (kind == AxisScrollKind.ToIndex)
				{
					if (amount < first)
					{
						kind = AxisScrollKind.Back;
						amount = first - amount;
					}
					else
					{
						amount -= first;
						kind = AxisScrollKind.Forward;
					}
				}
				if (kind == AxisScrollKind.Forward)
				{
					int limit = this.SheetWindow().GetLastColumnLimit();
					if (first < limit)
					{
						int target = first + amount;
						if (target > last)
						{
							this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, false, target, fullLines);
							return;
						}
						if (byPage)
						{
							this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, false, last, fullLines);
							return;
						}
						this.Scroller().SetAxis(this, AxisLayoutAction.ShiftTo, false, target, fullLines);
						return;
					}
				}
				else if (kind == AxisScrollKind.Back)
				{
					// Column backward scrolling uses GetFirstColumnLimit where the row branch uses
					// bmc.
					int minimum = this.SheetWindow().GetFirstColumnLimit();
					if (first > minimum)
					{
						int target = Math.Max(first - amount + 1, minimum + 1);
						RenderDevice access = this.SheetWindow().Ớ();
						try
						{
							Interval interval = this.PreviousVisibleColumn(access, target);
							if (interval == null)
							{
								Interval next = this.NextVisibleColumn(access, minimum);
								if (next != null && next.GetIndex() < first)
									interval = next;
							}
							if (interval != null)
							{
								int start = interval.GetIndex();
								if (start >= minimum)
								{
									if (byPage)
									{
										int pageStart = this.FirstColumnFitting(access, start);
										this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, false, pageStart, fullLines);
										return;
									}
									if (first == last)
									{
										this.Scroller().SetAxis(this, AxisLayoutAction.StartAt, false, start, fullLines);
										return;
									}
									this.Scroller().SetAxis(this, AxisLayoutAction.StartBackAt, false, start, fullLines);
								}
							}
						}
						finally
						{
							this.SheetWindow().ᾏ();
						}
					}
				}
				else
				{
					this.Scroller().SetAxis(this, kind == AxisScrollKind.ToEnd ? AxisLayoutAction.식 : AxisLayoutAction.Relayout, false, 0, fullLines);
				}
			}
		}
	}
	#endregion Scrolling

	#region Layout
	/// <summary>
	/// Rows are laid out before columns. The Layout and 식 flags are cleared only after both passes.
	/// </summary>
	internal void UpdateLayout(RenderDevice access)
	{
		this.UpdateRows(access);
		this.UpdateColumns(access);
		this.Scroller().ClearInvalidateFlags(InvalidatedViewParts.Layout | InvalidatedViewParts.식);
	}

	/// <summary>
	/// Runs only when Scroller's 쪤 check passes; the row pass reads the second-axis settings.
	/// </summary>
	internal void UpdateRows(RenderDevice access)
	{
		if (this.Scroller().쪤())
		{
			// A reset re-reads the origin and height from the header and host, clears the vertical
			// offset, and seeds the start index from the window's top row.
			if (this.Scroller().GetSecondAxisMode() == AxisLayoutAction.ResetFromWindow)
			{
				visibleBounds.SetY(SheetHost.GetHeader().RowHeaderRight());
				visibleBounds.SetHeight(SheetHost.GetAvailableHeight());
				columnScrollOffset = 0;
				this.Scroller().SetSecondAxisIndex(this.SheetWindow().GetTopRow());
			}
			// Reset runs after Relayout because Relayout reads the pending mode and index. A
			// negative result leaves the window's top row unchanged.
			int topRow = this.Relayout(access, true);
			this.Scroller().ResetSecondAxis();
			if (topRow >= 0)
				this.SheetWindow().SetTopRow(topRow);
		}
	}

	/// <summary>
	/// Column twin of UpdateRows, driven by the first-axis settings and Scroller's 쭙 check.
	/// </summary>
	internal void UpdateColumns(RenderDevice access)
	{
		if (this.Scroller().쭙())
		{
			if (this.Scroller().GetFirstAxisMode() == AxisLayoutAction.ResetFromWindow)
			{
				visibleBounds.SetX(SheetHost.GetHeader().ColumnHeaderRight());
				visibleBounds.SetWidth(SheetHost.GetAvailableWidth());
				rowScrollOffset = 0;
				this.Scroller().SetFirstAxisIndex(this.SheetWindow().GetLeftColumn());
			}
			int leftColumn = this.Relayout(access, false);
			this.Scroller().ResetFirstAxis();
			if (leftColumn >= 0)
				this.SheetWindow().SetLeftColumn(leftColumn);
		}
	}

	/// <summary>
	/// Rebuilds one interval list according to the pending action. It then fills the list with
	/// visible lines until the available size is used. It records extent, scroll offset and tracker
	/// areas, and returns the first line, the limit when nothing fit but space exists, or -1.
	/// </summary>
	private int Relayout(RenderDevice access, bool vertical)
	{
		Worksheet worksheet = this.WorksheetImpl();
		LastLineFit fitMode = this.SheetWindow().bmd();
		int extent = 0;
		AxisLayoutAction action;
		int index, last, available;
		Interval.IntervalList list;
		ViewTracker.AxisTracker axisTracker;
		if (vertical)
		{
			action = this.Scroller().GetSecondAxisMode();
			index = this.Scroller().GetSecondAxisIndex();
			if (this.Scroller().GetSecondAxisFlag())
				this.SheetWindow().ᰆ();
			last = this.SheetWindow().GetLastRowLimit();
			available = SheetHost.GetAvailableHeight();
			list = rowIntervals;
			axisTracker = tracker.GetRowTracker();
		}
		else
		{
			action = this.Scroller().GetFirstAxisMode();
			index = this.Scroller().GetFirstAxisIndex();
			if (this.Scroller().GetFirstAxisFlag())
				this.SheetWindow().bmi();
			last = this.SheetWindow().GetLastColumnLimit();
			available = SheetHost.GetAvailableWidth();
			list = columnIntervals;
			axisTracker = tracker.GetColumnTracker();
		}

		// ShiftTo keeps the intervals from index onward. RemoveBefore reports the shifted extent,
		// a shift index, a change count, and the extent still used. That extent seeds the fill
		// loop.
		if (action == AxisLayoutAction.ShiftTo)
		{
			int shiftExtent, shiftIndex, changeCount;
			list.RemoveBefore(index, out shiftExtent, out shiftIndex, out changeCount, out extent);
			if (vertical)
			{
				int left = SheetHost.GetHeader().ColumnHeaderLeft();
				int limit = SheetHost.GetHeader().RowHeaderRight() + 1;
				int width = SheetHost.GetHeader().ColumnHeaderHeight() + RowScrollOffset();
				int scrolledTop = ScrolledTop();
				// Example: scrolledTop 300, limit 21 and shiftExtent 60 give top -39 and height
				// 339.
				int top = Math.Min(scrolledTop, limit - shiftExtent);
				int height = scrolledTop - top;
				tracker.SetPosition(new IntRect(left, top, width, height));
			}
			else
			{
				int limit = SheetHost.GetHeader().ColumnHeaderRight() + 1;
				int top = SheetHost.GetHeader().RowHeaderLeft();
				int scrolledLeft = ScrolledLeft();
				int height = SheetHost.GetHeader().RowHeaderWidth() + ColumnScrollOffset();
				int left = Math.Min(scrolledLeft, limit - shiftExtent);
				int width = scrolledLeft - left;
				tracker.SetPosition(new IntRect(left, top, width, height));
			}
			axisTracker.SetOffset(shiftExtent);
			axisTracker.SetPending(shiftIndex);
			axisTracker.ChangeCount = changeCount;
			// The fill continues from the end of the kept intervals instead of from index.
			index = list.GetEnd();
		}
		else if (action == AxisLayoutAction.StartBackAt || action == AxisLayoutAction.식)
		{
			// StartBackAt fills from index up to just before the old first line. 식 starts at the
			// old first line itself.
			if (action == AxisLayoutAction.식)
				index = list.GetFirstIndex();
			// GetFirst is read before Reset, which needs a non-empty list; the old list is saved
			// so Restore can merge it after the fill.
			last = list.GetFirst().GetIndex() - 1;
			list.Save();
			list.Reset(0);
		}
		else if (action == AxisLayoutAction.Relayout)
		{
			// Relayout keeps every interval and only appends if the current extent leaves room.
			extent = vertical ? ViewBottom() : ViewRight();
			int left = SheetHost.GetHeader().ColumnHeaderLeft();
			int top = SheetHost.GetHeader().RowHeaderLeft();
			int width = SheetHost.GetHeader().ColumnHeaderHeight() + RowScrollOffset();
			int height = SheetHost.GetHeader().RowHeaderWidth() + ColumnScrollOffset();
			tracker.SetPosition(new IntRect(left, top, width, height));
			axisTracker.ChangeCount = list.GetCount();
			index = list.GetEnd();
		}
		else
		{
			// Every other action starts a fresh list at the given index, with extent 0.
			list.Reset(0);
		}

		// Each step finds the next visible line at or after index, up to last. When none is found,
		// index is set to last + 1 so later checks see the end was reached.
		while (extent < available)
		{
			int size;
			bool found;
			if (vertical)
				found = ChartUtil.FindNextVisibleRow(access, worksheet, index, last, out index, out size);
			else
				found = ChartUtil.FindNextVisibleColumn(access, worksheet, index, last, out index, out size);
			if (!found)
			{
				index = last + 1;
				break;
			}
			int grown = extent + size;
			// Under WholeLinesOnly a line that would overflow is dropped unless the list is still
			// empty. For example, with available 100 and extent 90, a 20-pixel line stops the
			// fill; a single 150-pixel first line is still taken.
			if (grown > available && extent != 0 && fitMode == LastLineFit.WholeLinesOnly)
				break;
			list.NextInterval().Set(index, size);
			extent = grown;
			index++;
		}

		// The backward fill's extent and count are recorded before Restore merges the saved
		// intervals. ChangeCount becomes the number of lines Restore added.
		if (action == AxisLayoutAction.StartBackAt || action == AxisLayoutAction.식)
		{
			int startExtent = extent;
			int startCount = list.GetCount();
			axisTracker.SetOffset(startExtent);
			axisTracker.SetPending(startCount);
			int edge = list.Restore(ref extent, available, fitMode);
			axisTracker.ChangeCount = list.GetCount() - startCount;
			if (vertical)
			{
				int left = SheetHost.GetHeader().ColumnHeaderLeft();
				int width = SheetHost.GetHeader().ColumnHeaderHeight() + RowScrollOffset();
				int top, height;
				if (action == AxisLayoutAction.StartBackAt)
				{
					top = SheetHost.GetHeader().RowHeaderRight() + 1;
					height = edge;
				}
				else
				{
					top = SheetHost.GetHeader().RowHeaderLeft();
					height = SheetHost.GetHeader().RowHeaderWidth() + ColumnScrollOffset();
				}
				tracker.SetPosition(new IntRect(left, top, width, height));
			}
			else
			{
				int left, width;
				if (action == AxisLayoutAction.StartBackAt)
				{
					left = SheetHost.GetHeader().ColumnHeaderRight() + 1;
					width = edge;
				}
				else
				{
					left = SheetHost.GetHeader().ColumnHeaderLeft();
					width = SheetHost.GetHeader().ColumnHeaderHeight() + RowScrollOffset();
				}
				int top = SheetHost.GetHeader().RowHeaderLeft();
				int height = SheetHost.GetHeader().RowHeaderWidth() + ColumnScrollOffset();
				tracker.SetPosition(new IntRect(left, top, width, height));
			}
			index = list.GetEnd();
			// Last returns to the real sheet limit. If the merged list still leaves space, index
			// is pushed past the limit to mark the end of the sheet.
			last = vertical ? this.SheetWindow().GetLastRowLimit() : this.SheetWindow().GetLastColumnLimit();
			if (extent < available)
				index = last + 1;
		}

		list.쀉(index);
		int anchor = list.GetFirstIndex();
		axisTracker.SetCurrentStart(anchor);
		axisTracker.SetCurrentEnd(list.GetLastIndex());
		// When the sheet end was reached and overflow is allowed or space remains, the extent
		// grows by one pixel.
		if (fitMode == LastLineFit.AllowOverflow || extent < available)
		{
			if (index > last)
				extent++;
		}

		int result = -1;
		if (vertical)
		{
			visibleBounds.SetHeight(extent);
			// The offset is capped at available unless the line fits or overflow is allowed. For
			// example, the single 150-pixel line with 100 available keeps height 150 but offset
			// 100.
			columnScrollOffset = extent <= available || fitMode == LastLineFit.AllowOverflow ? extent : available;
			if (anchor >= 0)
				result = anchor;
			else if (available > 0)
				result = last;
		}
		else
		{
			visibleBounds.SetWidth(extent);
			rowScrollOffset = extent <= available || fitMode == LastLineFit.AllowOverflow ? extent : available;
			if (anchor >= 0)
				result = anchor;
			else if (available > 0)
				result = last;
		}
		return result;
	}
	#endregion Layout

	#region Hidden and visible lines
	/// <summary>
	/// Looks at the line just before index. It returns a zero-size interval only when that line is
	/// at or above the first limit and has zero size; otherwise it returns null.
	/// </summary>
	internal Interval HiddenLineBefore(RenderDevice access, int index, bool rows)
	{
		index--;
		if (index >= (rows ? this.SheetWindow().bmc() : this.SheetWindow().GetFirstColumnLimit()))
		{
			int size = rows ? this.WorksheetImpl().GetRowHeightPixels(access, index) : this.WorksheetImpl().GetColumnWidthPixels(access, index);
			if (size == 0)
			{
				Interval interval = new Interval();
				interval.Set(index, size);
				return interval;
			}
		}
		return null;
	}

	/// <summary>
	/// The search starts one column before column and stops at the first-column limit. It returns
	/// null when no visible column is found.
	/// </summary>
	internal Interval PreviousVisibleColumn(RenderDevice access, int column)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int minimum = this.SheetWindow().GetFirstColumnLimit();
		int size;
		if (ChartUtil.FindPreviousVisibleColumn(access, worksheet, column - 1, minimum, out column, out size))
		{
			Interval interval = new Interval();
			interval.Set(column, size);
			return interval;
		}
		return null;
	}

	internal Interval NextVisibleColumn(RenderDevice access, int column)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int maximum = this.SheetWindow().GetLastColumnLimit();
		int size;
		if (ChartUtil.FindNextVisibleColumn(access, worksheet, column + 1, maximum, out column, out size))
		{
			Interval interval = new Interval();
			interval.Set(column, size);
			return interval;
		}
		return null;
	}

	/// <summary>
	/// Row twin of PreviousVisibleColumn, bounded below by bmc.
	/// </summary>
	internal Interval PreviousVisibleRow(RenderDevice access, int row)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int minimum = this.SheetWindow().bmc();
		int size;
		if (ChartUtil.FindPreviousVisibleRow(access, worksheet, row - 1, minimum, out row, out size))
		{
			Interval interval = new Interval();
			interval.Set(row, size);
			return interval;
		}
		return null;
	}

	internal Interval NextVisibleRow(RenderDevice access, int row)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int maximum = this.SheetWindow().GetLastRowLimit();
		int size;
		if (ChartUtil.FindNextVisibleRow(access, worksheet, row + 1, maximum, out row, out size))
		{
			Interval interval = new Interval();
			interval.Set(row, size);
			return interval;
		}
		return null;
	}

	internal int FirstColumnFitting(RenderDevice access, int column)
	{
		return this.FirstColumnFitting(access, column, SheetHost.GetAvailableWidth());
	}

	/// <summary>
	/// Walks backward from column, adding widths until the next one would exceed available, and
	/// returns the earliest column that still fits.
	/// </summary>
	internal int FirstColumnFitting(RenderDevice access, int column, int available)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int minimum = this.SheetWindow().GetFirstColumnLimit();
		int extent = 0;
		int size;
		while (ChartUtil.FindPreviousVisibleColumn(access, worksheet, column, minimum, out column, out size))
		{
			int grown = extent + size;
			if (grown > available)
			{
				// If some columns already fit, the result moves back up by one past the rejected
				// column. A single column wider than available is kept alone.
				if (extent > 0)
					column++;
				break;
			}
			extent = grown;
			column--;
		}
		return Math.Max(minimum, column);
	}

	internal int FirstRowFitting(RenderDevice access, int row)
	{
		return this.FirstRowFitting(access, row, SheetHost.GetAvailableHeight());
	}

	/// <summary>
	/// Example with available 50 and rows 10, 9, 8 found visible at 20 pixels each: 10 and 9 give
	/// 40; row 8 would give 60, so the row becomes 9. The rows 9 to 10 fit.
	/// </summary>
	internal int FirstRowFitting(RenderDevice access, int row, int available)
	{
		Worksheet worksheet = this.WorksheetImpl();
		int minimum = this.SheetWindow().bmc();
		int extent = 0;
		int size;
		while (ChartUtil.FindPreviousVisibleRow(access, worksheet, row, minimum, out row, out size))
		{
			int grown = extent + size;
			if (grown > available)
			{
				if (extent > 0)
					row++;
				break;
			}
			extent = grown;
			row--;
		}
		return Math.Max(minimum, row);
	}

	internal int ClampColumn(int column)
	{
		return Clamp(this.SheetWindow().GetFirstColumnLimit(), column, this.SheetWindow().GetLastColumnLimit());
	}

	internal int ClampRow(int row)
	{
		return Clamp(this.SheetWindow().bmc(), row, this.SheetWindow().GetLastRowLimit());
	}

	/// <summary>
	/// Values below minimum return minimum and values above maximum return maximum; the minimum
	/// test runs first.
	/// </summary>
	private static int Clamp(int minimum, int value, int maximum)
	{
		if (value >= minimum)
		{
			if (value <= maximum)
				return value;
			return maximum;
		}
		return minimum;
	}
	#endregion Hidden and visible lines

	/// <summary>
	/// Selects the coordinate frame. View uses the view origin and the full laid-out lines. Content
	/// uses the content origin past the headers and the partly shown lines.
	/// </summary>
	internal enum Axis : int
	{
		View = 0,
		Content = 1,
	}
}
