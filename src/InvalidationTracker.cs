using System.Runtime.CompilerServices;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// Collects changed cell areas until Resolve turns them into ranges and BuildRects into pixel
/// rectangles. While suspended, added areas are ignored.
/// </summary>
internal class InvalidationTracker
{
	private sg_쁵 pendingCells;

	private sg_쁵 pendingSecondary;

	private sg_칷 invalidRanges;

	private sg_칷 secondaryRanges;

	private List<sg_쪃> invalidRects;

	private sg_췒 kind;

	private sg_췇 flags;

	private bool hasPendingSecondary;

	private bool hasBand;

	private int bandStart;

	private int bandEnd;

	[SpecialName]
	internal bool NeedsRedraw()
	{
		// A redraw is needed when either flag is set or any invalid rectangle remains.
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
		return (flags & sg_췇.빏) != 0;
	}

	[SpecialName]
	internal bool IsFlagged()
	{
		return (flags & sg_췇.비) != 0;
	}

	[SpecialName]
	internal bool HasPending()
	{
		return kind != sg_췒.븹;
	}

	[SpecialName]
	internal bool IsSuspended()
	{
		return kind == sg_췒.비;
	}

	[SpecialName]
	internal bool IsAllInvalid()
	{
		return kind == sg_췒.빏;
	}

	[SpecialName]
	internal bool HasPendingSecondary()
	{
		return hasPendingSecondary;
	}

	[SpecialName]
	internal bool IsPartial()
	{
		return kind == sg_췒.빚;
	}

	[SpecialName]
	internal sg_칷 InvalidRanges()
	{
		return invalidRanges;
	}

	[SpecialName]
	internal sg_칷 SecondaryRanges()
	{
		return secondaryRanges;
	}

	[SpecialName]
	internal List<sg_쪃> InvalidRects()
	{
		return invalidRects;
	}

	internal InvalidationTracker()
	{
		// Capacity covers the full grid, 16384 columns by 1048576 rows; note the pending sets take
		// column before row.
		pendingCells = new sg_쁵(16383, 1048575);
		pendingSecondary = new sg_쁵(16383, 1048575);
		invalidRanges = new sg_칷(1);
		secondaryRanges = new sg_칷(1);
		invalidRects = new List<sg_쪃>(1);
		kind = sg_췒.븹;
		flags = sg_췇.븹;
	}

	internal void AddArea(sg_읠 range)
	{
		AddArea(range.뺽(), range.뼕(), range.뺲(), range.뼊());
	}

	internal void AddArea(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			// Arguments are passed column first, the reverse of this method's parameters.
			pendingCells.빚(column1, row1, column2, row2);
			kind = sg_췒.빚;
		}
	}

	internal void AddSecondaryArea(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			pendingSecondary.빚(column1, row1, column2, row2);
			hasPendingSecondary = true;
		}
	}

	internal void Resolve(CellRenderContext context)
	{
		Resolve(context, context.Worksheet());
	}

	internal void Resolve(IWorksheet worksheet)
	{
		Resolve(null, worksheet);
	}

	private void Resolve(CellRenderContext context, IWorksheet worksheet)
	{
		if (!HasPending())
		{
			return;
		}
		if (IsPartial())
		{
			// Mapping is skipped when a context exists but its rows have no content; without a
			// context the worksheet always maps.
			bool map = context == null || context.RowsHaveContent();
			invalidRanges.빥(1);
			sg_쁵.bd cursor = new sg_쁵.bd(pendingCells);
			while (cursor.빏())
			{
				cursor.븹(out var range);
				if (map)
				{
					if (context == null)
					{
						range = sg_췳.븹(worksheet, range);
					}
					else
					{
						context.MapRange(ref range);
					}
				}
				invalidRanges.비(range);
			}
		}
		else
		{
			// Any pending state that is not partial resolves to the whole sheet.
			invalidRanges.빥(1);
			invalidRanges.비(0, 0, 1048575, 16383);
		}
		// Pending work is consumed, so a second Resolve without new areas keeps the previous
		// ranges.
		kind = sg_췒.븹;
	}

	internal void ResolveSecondary()
	{
		if (!HasPendingSecondary())
		{
			return;
		}
		secondaryRanges.빥(1);
		sg_쁵.bd cursor = new sg_쁵.bd(pendingSecondary);
		while (cursor.빏())
		{
			cursor.븹(out var range);
			secondaryRanges.비(range);
		}
		hasPendingSecondary = false;
	}

	internal void BuildRects(sg_칡 layout)
	{
		if (!IsAllInvalid())
		{
			invalidRects.Clear();
			int count = invalidRanges.비();
			for (int i = 0; i < count; i++)
			{
				sg_읠 range = invalidRanges[i];
				sg_쪃 rect = layout.븹(range, A_1: false, sg_칡.abv.븹);
				// Ranges that map to an empty rectangle are dropped.
				if (!rect.븹())
				{
					// Each rectangle is widened by one unit to the right and bottom so its edge
					// pixels are included.
					rect.비(layout.삋());
					int edge = rect.빻();
					rect.빚(edge + 1);
					edge = rect.빰();
					rect.빏(edge + 1);
					invalidRects.Add(rect);
				}
			}
		}
		else
		{
			invalidRects.Clear();
			// Everything invalid is represented by a single unbounded rectangle.
			invalidRects.Add(new sg_쪃(0, 0, int.MaxValue, int.MaxValue));
		}
	}

	internal void ClearPrimary()
	{
		kind = sg_췒.븹;
		flags = sg_췇.븹;
		pendingCells.비();
		invalidRanges.빥(1);
		invalidRects.Clear();
	}

	internal void ClearSecondary()
	{
		pendingSecondary.비();
		secondaryRanges.빥(1);
		hasPendingSecondary = false;
	}

	internal void Clear()
	{
		ClearPrimary();
		ClearSecondary();
	}

	internal void Suspend()
	{
		kind = sg_췒.비;
		// A new invalidation mode discards any current band.
		ResetBand();
	}

	internal void InvalidateAll()
	{
		kind = sg_췒.빏;
		ResetBand();
	}

	internal void AddCells(sg_읠 range)
	{
		AddCells(range.뺽(), range.뼕(), range.뺲(), range.뼊());
	}

	internal void AddCells(int row1, int column1, int row2, int column2)
	{
		if (!IsSuspended())
		{
			pendingCells.븹(column1, row1, column2, row2);
			kind = sg_췒.빚;
		}
	}

	internal void ExtendBand(int position)
	{
		if (hasBand)
		{
			// The band grows only on one side per call; the first position opens a band one unit
			// either side of it.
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
