/*
 * Tracks which parts of a worksheet image need repainting and turns them into rectangles and pixel
 * bounds. Callers record damage as cell areas, whole-sheet or whole-window invalidation,
 * update-kind flags and a padded row range. ResolveAreas and ResolveOverlay read the area grids
 * into rect lists, and ComputeBounds maps the invalid rects to pixels. While the state is Sheet,
 * no further areas are added; ResolveAreas or ResetInvalid clears that state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal class UpdateImage
{
	/// <summary>
	/// ResolveAreas walks this grid with a cursor; besides the adds, the only other call on it is 쀉
	/// in ResetInvalid.
	/// </summary>
	private AreaGrid invalidAreas;

	private AreaGrid overlayAreas;

	private RectList invalidRects;

	private RectList overlayRects;

	private List<PixelRect> invalidBounds;

	/// <summary>
	/// Areas resolves from invalidAreas; any other non-None state resolves to one full-sheet rect.
	/// </summary>
	private InvalidState invalidState;

	private UpdateKinds updateKinds;

	private bool hasOverlay;

	private bool hasRowRange;

	private int rowRangeStart;

	private int rowRangeEnd;

	internal UpdateImage()
	{
		invalidAreas = new AreaGrid(16383, 1048575);
		overlayAreas = new AreaGrid(16383, 1048575);
		invalidRects = new RectList(1);
		overlayRects = new RectList(1);
		invalidBounds = new List<PixelRect>(1);
		invalidState = InvalidState.None;
		updateKinds = UpdateKinds.None;
	}

	internal bool NeedsUpdate()
	{
		// Pending areas count only after ComputeBounds has turned them into pixel bounds.
		return IsLayoutRequested() || IsRedrawRequested() || GetInvalidBounds().Count > 0;
	}

	internal bool IsRedrawRequested()
	{
		return (updateKinds & UpdateKinds.Redraw) != 0;
	}

	internal bool IsLayoutRequested()
	{
		return (updateKinds & UpdateKinds.Layout) != 0;
	}

	internal bool IsInvalid()
	{
		return invalidState != InvalidState.None;
	}

	internal bool IsSheetInvalid()
	{
		return invalidState == InvalidState.Sheet;
	}

	internal bool IsWindowInvalid()
	{
		return invalidState == InvalidState.Window;
	}

	internal bool HasOverlay()
	{
		return hasOverlay;
	}

	internal bool HasInvalidAreas()
	{
		return invalidState == InvalidState.Areas;
	}

	internal RectList GetInvalidRects()
	{
		return invalidRects;
	}

	internal RectList GetOverlayRects()
	{
		return overlayRects;
	}

	internal List<PixelRect> GetInvalidBounds()
	{
		return invalidBounds;
	}

	internal void AddRect(GridRect rect)
	{
		AddArea(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
	}

	internal void AddArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Once the whole sheet is invalid, areas are dropped; any other state, Window included,
		// becomes Areas. The grid takes column before row, the reverse of this method's
		// parameters.
		if (!IsSheetInvalid())
		{
			invalidAreas.식(firstColumn, firstRow, lastColumn, lastRow);
			invalidState = InvalidState.Areas;
		}
	}

	internal void AddOverlayArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!IsSheetInvalid())
		{
			overlayAreas.식(firstColumn, firstRow, lastColumn, lastRow);
			hasOverlay = true;
		}
	}

	internal void ResolveAreas(UpdateImageImpl pass)
	{
		ResolveAreas(pass, pass.GetWorksheet());
	}

	internal void ResolveAreas(IWorksheet worksheet)
	{
		ResolveAreas(null, worksheet);
	}

	private void ResolveAreas(UpdateImageImpl pass, IWorksheet worksheet)
	{
		if (IsInvalid())
		{
			if (HasInvalidAreas())
			{
				// Expansion is skipped only when a pass reports no merges in the visible rows;
				// with no pass, every rect goes through MergeHelper.ExpandToMerges.
				bool expand = pass == null || pass.RowsHaveMerges();
				invalidRects.Reset(1);
				AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(invalidAreas);
				while (cursor.삾())
				{
					cursor.뽔(out GridRect rect);
					if (expand)
					{
						if (pass != null)
						{
							pass.AdjustRect(ref rect);
						}
						else
						{
							rect = MergeHelper.ExpandToMerges(worksheet, rect);
						}
					}
					invalidRects.Add(rect);
				}
			}
			else
			{
				// Sheet and Window states both become one rect over the whole sheet.
				invalidRects.Reset(1);
				invalidRects.Add(0, 0, 1048575, 16383);
			}
			// After this, IsWindowInvalid is false, so ComputeBounds takes its whole-window branch
			// only if it is called before this.
			invalidState = InvalidState.None;
		}
	}

	internal void ResolveOverlay()
	{
		if (HasOverlay())
		{
			overlayRects.Reset(1);
			AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(overlayAreas);
			while (cursor.삾())
			{
				cursor.뽔(out GridRect rect);
				overlayRects.Add(rect);
			}
			hasOverlay = false;
		}
	}

	internal void ComputeBounds(GridLayout layout)
	{
		if (IsWindowInvalid())
		{
			invalidBounds.Clear();
			invalidBounds.Add(new PixelRect(0, 0, int.MaxValue, int.MaxValue));
			return;
		}
		invalidBounds.Clear();
		for (int count = invalidRects.Count(), i = 0; i < count; i++)
		{
			GridRect rect = invalidRects.Get(i);
			PixelRect bounds = layout.ToPixels(rect, false, Axis.Both);
			if (!bounds.IsEmpty())
			{
				bounds.Intersect(layout.VisibleBounds());
				// After clipping, the right and bottom edges move out one pixel, so a right edge
				// of 99 becomes 100.
				int edge = bounds.GetRight();
				bounds.SetRight(edge + 1);
				edge = bounds.GetBottom();
				bounds.SetBottom(edge + 1);
				invalidBounds.Add(bounds);
			}
		}
	}

	/// <summary>
	/// The row range is kept; only InvalidateSheet, InvalidateWindow and ClearRows drop it.
	/// </summary>
	internal void ResetInvalid()
	{
		invalidState = InvalidState.None;
		updateKinds = UpdateKinds.None;
		invalidAreas.쀉();
		invalidRects.Reset(1);
		invalidBounds.Clear();
	}

	internal void ResetOverlay()
	{
		overlayAreas.쀉();
		overlayRects.Reset(1);
		hasOverlay = false;
	}

	internal void Reset()
	{
		ResetInvalid();
		ResetOverlay();
	}

	internal void AddUpdateKinds(UpdateKinds kinds)
	{
		updateKinds |= kinds;
	}

	internal void InvalidateSheet()
	{
		invalidState = InvalidState.Sheet;
		ClearRows();
	}

	internal void InvalidateWindow()
	{
		invalidState = InvalidState.Window;
		ClearRows();
	}

	internal void MergeRect(GridRect rect)
	{
		MergeArea(rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
	}

	internal void MergeArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!IsSheetInvalid())
		{
			invalidAreas.식(firstColumn, firstRow, lastColumn, lastRow);
			invalidState = InvalidState.Areas;
		}
	}

	internal void AddRow(int row)
	{
		// The range stays one row wider on each side than the added rows. Example: AddRow(10)
		// gives 9..11, AddRow(20) then moves the end to 21, and AddRow(5) moves the start to 4; a
		// row already inside changes nothing.
		if (hasRowRange)
		{
			if (row - 1 < rowRangeStart)
			{
				rowRangeStart = row - 1;
			}
			else if (row + 1 > rowRangeEnd)
			{
				rowRangeEnd = row + 1;
			}
		}
		else
		{
			hasRowRange = true;
			rowRangeStart = row - 1;
			rowRangeEnd = row + 1;
		}
	}

	internal void ClearRows()
	{
		hasRowRange = false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool ContainsRow(int row)
	{
		if (hasRowRange && row >= rowRangeStart)
		{
			return row <= rowRangeEnd;
		}
		return false;
	}

	internal bool HasRows()
	{
		return hasRowRange;
	}
}
