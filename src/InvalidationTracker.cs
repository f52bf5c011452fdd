/*
 * Gathers the cell areas that need repainting and turns them into view rectangles. AddArea and
 * AddCells add areas to a grid of pending cells and mark the state Partial. Resolve turns that
 * grid, or the whole sheet, into invalidRanges, mapping each area through the render pass or the
 * worksheet. BuildRects then converts those ranges into rectangles clipped to the visible bounds.
 * A secondary grid follows the same path through ResolveSecondary without mapping. A separate row
 * or column band is kept alongside for InBand tests.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using SpreadsheetGear;

internal class InvalidationTracker
{
	/// <summary>
	/// Sized to the last column and row indexes, 16383 and 1048575, so callers pass the column
	/// before the row.
	/// </summary>
	private AreaGrid pendingCells;

	private AreaGrid pendingSecondary;

	private AreaList invalidRanges;

	private AreaList secondaryRanges;

	private List<IntRect> invalidRects;

	/// <summary>
	/// While Suspended, every Add method ignores its input. The state leaves Suspended only through
	/// Resolve, ClearPrimary or InvalidateAll.
	/// </summary>
	private PendingKind kind;

	private RedrawFlags flags;

	/// <summary>What is pending: nothing, nothing while suspended, the whole sheet, or the added areas.</summary>
	private enum PendingKind
	{
		None,
		Suspended,
		All,
		Partial
	}

	[System.Flags]
	private enum RedrawFlags
	{
		None = 0,
		Flagged = 1,
		Full = 2
	}

	private bool hasPendingSecondary;

	private bool hasBand;

	private int bandStart;

	private int bandEnd;

	/// <summary>
	/// True if either redraw flag is set or any invalid rectangle exists.
	/// </summary>
	[SpecialName]
	internal bool NeedsRedraw()
	{
		if (!IsFlagged())
		{
			if (!IsFullyFlagged())
			{
				return InvalidRects().Count > 0;
			}
			return true;
		}
		return true;
	}

	[SpecialName]
	internal bool IsFullyFlagged()
	{
		return (flags & RedrawFlags.Full) != 0;
	}

	[SpecialName]
	internal bool IsFlagged()
	{
		return (flags & RedrawFlags.Flagged) != 0;
	}

	[SpecialName]
	internal bool HasPending()
	{
		return kind != PendingKind.None;
	}

	[SpecialName]
	internal bool IsSuspended()
	{
		return kind == PendingKind.Suspended;
	}

	[SpecialName]
	internal bool IsAllInvalid()
	{
		return kind == PendingKind.All;
	}

	[SpecialName]
	internal bool HasPendingSecondary()
	{
		return hasPendingSecondary;
	}

	[SpecialName]
	internal bool IsPartial()
	{
		return kind == PendingKind.Partial;
	}

	[SpecialName]
	internal AreaList InvalidRanges()
	{
		return invalidRanges;
	}

	[SpecialName]
	internal AreaList SecondaryRanges()
	{
		return secondaryRanges;
	}

	[SpecialName]
	internal List<IntRect> InvalidRects()
	{
		return invalidRects;
	}

	internal InvalidationTracker()
	{
		pendingCells = new AreaGrid(16383, 1048575);
		pendingSecondary = new AreaGrid(16383, 1048575);
		invalidRanges = new AreaList(1);
		secondaryRanges = new AreaList(1);
		invalidRects = new List<IntRect>(1);
		kind = PendingKind.None;
		flags = RedrawFlags.None;
	}

	internal void AddArea(GridRect range)
	{
		AddArea(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	/// <summary>
	/// Arguments come in row-first order, but the grid takes them column-first.
	/// </summary>
	internal void AddArea(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			pendingCells.AddArea(column1, row1, column2, row2);
			kind = PendingKind.Partial;
		}
	}

	internal void AddSecondaryArea(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			pendingSecondary.AddArea(column1, row1, column2, row2);
			hasPendingSecondary = true;
		}
	}

	internal void Resolve(RenderPass context)
	{
		Resolve(context, context.GetWorksheet());
	}

	internal void Resolve(IWorksheet worksheet)
	{
		Resolve(null, worksheet);
	}

	/// <summary>
	/// Does nothing unless something is pending. A Partial state copies each pending area; any
	/// other pending kind becomes the single whole-sheet range. Either way, the kind returns to
	/// None afterwards.
	/// </summary>
	private void Resolve(RenderPass context, IWorksheet worksheet)
	{
		if (!HasPending())
		{
			return;
		}
		if (IsPartial())
		{
			// Areas are mapped when no render pass is given, or when the pass reports that its
			// rows have content; otherwise they are copied unchanged.
			bool map = context == null || context.RowsHaveContent();
			invalidRanges.Clear(1);
			AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(pendingCells);
			while (cursor.MoveNext())
			{
				cursor.GetCurrent(out var range);
				if (map)
				{
					if (context == null)
					{
						((Worksheet)worksheet).AdjustRange(ref range);
					}
					else
					{
						context.MapRange(ref range);
					}
				}
				invalidRanges.Add(range);
			}
		}
		else
		{
			invalidRanges.Clear(1);
			invalidRanges.Add(0, 0, 1048575, 16383);
		}
		kind = PendingKind.None;
	}

	/// <summary>
	/// Copies the pending secondary areas into secondaryRanges without mapping them, then clears
	/// the pending flag.
	/// </summary>
	internal void ResolveSecondary()
	{
		if (!HasPendingSecondary())
		{
			return;
		}
		secondaryRanges.Clear(1);
		AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(pendingSecondary);
		while (cursor.MoveNext())
		{
			cursor.GetCurrent(out var range);
			secondaryRanges.Add(range);
		}
		hasPendingSecondary = false;
	}

	/// <summary>
	/// Example: a range covering view pixels 10..50 by 10..30 inside larger visible bounds stays
	/// 10..50 by 10..30, and is then widened to 41 by 21. Ranges with empty bounds are skipped.
	/// </summary>
	internal void BuildRects(SheetViewLayout layout)
	{
		if (!IsAllInvalid())
		{
			invalidRects.Clear();
			int count = invalidRanges.GetCount();
			for (int i = 0; i < count; i++)
			{
				GridRect range = invalidRanges.GetItem(i);
				IntRect rect = layout.GetBounds(range, false, SheetViewLayout.Axis.View);
				if (!rect.IsEmpty())
				{
					IntRect view = layout.VisibleBounds();
					// Intersects the range's bounds with the visible bounds edge by edge.
					rect = IntRect.FromLTRB(System.Math.Max(rect.GetX(), view.GetX()), System.Math.Max(rect.GetY(), view.GetY()), System.Math.Min(rect.GetRight(), view.GetRight()), System.Math.Min(rect.GetBottom(), view.GetBottom()));
					int edge = rect.GetWidth();
					rect.SetWidth(edge + 1);
					edge = rect.GetHeight();
					rect.SetHeight(edge + 1);
					invalidRects.Add(rect);
				}
			}
		}
		else
		{
			// When everything is invalid, one rectangle from the origin to int.MaxValue on both
			// axes stands in for all ranges.
			invalidRects.Clear();
			invalidRects.Add(new IntRect(0, 0, int.MaxValue, int.MaxValue));
		}
	}

	internal void ClearPrimary()
	{
		kind = PendingKind.None;
		flags = RedrawFlags.None;
		pendingCells.Clear();
		invalidRanges.Clear(1);
		invalidRects.Clear();
	}

	internal void ClearSecondary()
	{
		pendingSecondary.Clear();
		secondaryRanges.Clear(1);
		hasPendingSecondary = false;
	}

	internal void Clear()
	{
		ClearPrimary();
		ClearSecondary();
	}

	/// <summary>
	/// Also drops the band, as InvalidateAll does.
	/// </summary>
	internal void Suspend()
	{
		kind = PendingKind.Suspended;
		ResetBand();
	}

	internal void InvalidateAll()
	{
		kind = PendingKind.All;
		ResetBand();
	}

	internal void AddCells(GridRect range)
	{
		AddCells(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn);
	}

	internal void AddCells(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			pendingCells.AddArea(column1, row1, column2, row2);
			kind = PendingKind.Partial;
		}
	}

	/// <summary>
	/// The first position starts a band one step on either side, so 10 gives 9..11. Later positions
	/// push out only one edge: 5 moves the start to 4, and 14 moves the end to 15.
	/// </summary>
	internal void ExtendBand(int position)
	{
		if (hasBand)
		{
			if (position - 1 < bandStart)
			{
				bandStart = position - 1;
			}
			else if (position + 1 > bandEnd)
			{
				bandEnd = position + 1;
			}
		}
		else
		{
			hasBand = true;
			bandStart = position - 1;
			bandEnd = position + 1;
		}
	}

	internal void ResetBand()
	{
		hasBand = false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool InBand(int position)
	{
		// Inclusive at both ends; false whenever there is no band.
		if (hasBand && position >= bandStart)
		{
			return position <= bandEnd;
		}
		return false;
	}

	[SpecialName]
	internal bool HasBand()
	{
		return hasBand;
	}
}
