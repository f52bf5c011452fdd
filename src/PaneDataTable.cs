using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// A position and a length along an axis.
/// </summary>
class Chunk
{
	/// <summary>
	/// Position and length are plain fields so that Set can copy values between chunk objects that
	/// stay in their array slots.
	/// </summary>
	int position;
	int length;

	/// <summary>
	/// Gets the position of the chunk.
	/// </summary>
	public int Position
	{
		get { return position; }
	}

	/// <summary>
	/// Gets the length of the chunk.
	/// </summary>
	public int Length 
	{ 
		get { return length; } 
	}

	/// <summary>
	/// Sets a new position and length.
	/// </summary>
	public void Set (Chunk chunk)
	{
		// Copies the values only. The argument stays a separate object, so later changes to it do
		// not reach this chunk.
		Set (chunk.position, chunk.length);
	}

	/// <summary>
	/// Sets a new position and length.
	/// </summary>
	public void Set (int position, int length)
	{
		this.position = position;
		this.length = length;
	}

	/// <summary>
	/// A growable list of chunks along an axis.
	/// </summary>
	internal class IntervalList
	{
		/// <summary>
		/// Only the first _count slots are live. Slots past it may still hold chunk objects that
		/// NextChunk hands out again.
		/// </summary>
		int _count;
		Chunk [] _chunks;
		internal readonly AxisView owner;
		internal readonly bool allowSplit;
		List<Chunk> _saved;
		int _version;

		/// <summary>
		/// Construct a chunk list of the specified size.
		/// </summary>
		internal IntervalList (AxisView owner, int capacity, bool allowSplit)
		{
			this.owner = owner;
			_chunks = new Chunk [capacity];
			this.allowSplit = allowSplit;
		}

		/// <summary>
		/// Ensures the specified capacity and empties the list.
		/// </summary>
		public void Reset (int capacity)
		{
			// Existing chunk objects are kept and reused. Only the count drops to zero.
			EnsureCapacity (capacity);
			_count = 0;
		}

		/// <summary>
		/// Allocate and return the next chunk.
		/// </summary>
		public Chunk NextChunk ()
		{
			// The returned chunk may hold stale values from earlier use, so the caller must Set
			// it.
			return this.GetChunk (_count++);
		}

		/// <summary>
		/// Retrieves the chunk at the specified index.  If the capacity is not large enough, EnsureCapacity is called
		/// to create a new one.
		/// </summary>
		Chunk GetChunk (int index) 
		{ 
			if (index >= Capacity)
				EnsureCapacity (index + 1);

			// A slot gets its chunk lazily, on first use, and keeps it for later reuse.
			return (_chunks [index] ?? (_chunks [index] = new Chunk ()));
		}

		/// <summary>
		/// Drops the chunks that start before the specified position and moves the others to the front.
		/// </summary>
		internal void RemoveBefore (int position, out int shift, out int removedCount, out int keptCount, out int keptLength)
		{
			// Compacts in place by copying values forward. shift is the negative sum of the
			// removed lengths. Example: positions 3, 4, 5, each 20 long, with position 5 gives
			// shift -40, removedCount 2, keptCount 1 and keptLength 20.
			shift = 0;
			removedCount = 0;
			keptCount = 0;
			keptLength = 0;
			for (int i = 0; i < _count; i++)
			{
				Chunk chunk = _chunks [i];
				int length = chunk.Length;
				if (chunk.Position >= position)
				{
					// keptCount never passes i, so this write only touches a slot that has already
					// been read.
					_chunks [keptCount++].Set (chunk);
					keptLength += length;
				}
				else
				{
					shift -= length;
					removedCount++;
				}
			}
			_count = keptCount;
		}

		/// <summary>
		/// Keeps a copy of the current chunks for Restore.
		/// </summary>
		internal void Save ()
		{
			// Copies are taken because the live chunk objects get overwritten by later NextChunk
			// and Set calls.
			_saved = new List<Chunk> (Count);
			for (int i = 0; i < Count; i++)
			{
				Chunk copy = new Chunk ();
				copy.Set (_chunks [i]);
				_saved.Add (copy);
			}
		}

		/// <summary>
		/// Appends the saved chunks until the limit is reached and returns the total length appended.
		/// </summary>
		internal int Restore (ref int extent, int limit, OverflowMode mode)
		{
			// This must follow Save, since _saved is cleared at the end and is read without a
			// check.
			int index = 0;
			int total = 0;
			while (extent < limit && index < _saved.Count)
			{
				Chunk chunk = _saved [index++];
				int length = chunk.Length;
				int next = extent + length;
				// With OverflowMode.None a chunk that would pass the limit is dropped, unless
				// nothing has been placed yet. Example: extent 0, limit 30, lengths 20 and 20. The
				// first goes in and extent becomes 20; the second would reach 40, so the loop
				// stops and returns 20. Any other mode appends it and returns 40.
				if (next > limit && extent != 0 && mode == OverflowMode.None)
					break;

				this.NextChunk ().Set (chunk);
				extent = next;
				total += length;
			}
			// The saved copies can be restored only once.
			_saved = null;
			return total;
		}

		/// <summary>
		/// A list indexer
		/// </summary>
		public Chunk this [int index] 
		{
			get { return _chunks [index]; }
		}

		/// <summary>
		/// Number of chunks
		/// </summary>
		public int Count
		{
			get { return _count; }
		}

		/// <summary>
		/// The size of the underlying array.
		/// </summary>
		int Capacity 
		{ 
			get { return _chunks.Length; }
		}

		/// <summary>
		/// Ensures that we have the specified capacity
		/// </summary>
		/// <param name="capacity">The minimum capacity you would like.</param>
		void EnsureCapacity (int capacity)
		{
			if (capacity > _chunks.Length)
			{
				// Grows to the largest of the request, 11, or four thirds of the current size.
				// Example: 12 slots grow to 16, and 2 slots grow to 11.
				Chunk [] temp = new Chunk [Math.Max (capacity, Math.Max (11, (_chunks.Length * 4) / 3))];
				Array.Copy (_chunks, temp, _chunks.Length);
				_chunks = temp;
			}
		}

		/// <summary>
		/// The first chunk in our collection.
		/// </summary>
		public Chunk First
		{
			get { return IsEmpty ? null : _chunks [0]; }
		}

		/// <summary>
		/// The first position in our collection (or -1)
		/// </summary>
		public int FirstIndex
		{
			// Returns -1 when empty, so End is then 0.
			get { return IsEmpty ? -1 : First.Position; }
		}

		/// <summary>
		/// The last chunk in our collection.
		/// </summary>
		public Chunk Last
		{
			get { return IsEmpty ? null : _chunks [_count - 1]; }
		}

		/// <summary>
		/// The last position in our collection (or -1 if we are empty)
		/// </summary>
		public int LastIndex
		{
			get { return IsEmpty ? -1 : Last.Position; }
		}

		/// <summary>
		/// Returns LastIndex + 1
		/// </summary>
		public int End
		{
			get { return LastIndex + 1; }
		}

		/// <summary>
		/// Gets or sets the version of the list.
		/// </summary>
		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// True if we are empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return _count == 0; }
		}

		/// <summary>
		/// Finds the chunk that starts at the specified position.
		/// </summary>
		public Chunk GetChunkAt (int position)
		{
			// Linear scan. With duplicate positions the earliest chunk wins, and null means no
			// chunk starts at that position.
			for (int i = 0; i < _count; i++)
			{
				Chunk line = _chunks [i];
				if (line.Position == position)
					return line;
			}
			return null;
		}
	}

} // Chunk

/// <summary>
/// A row of cells, including the text that spills into neighbouring cells.
/// </summary>
class PaneDataTable : UIElement.Appearance.AppearanceVariant
{
	/// <summary>
	/// Table1 and Table2 are always of the same list kind, because EnsureTable drops Table2 when
	/// the kind changes.
	/// </summary>
	CellList table1;
	CellList table2;
	bool dirty;
	int row;
	int rowTop;
	int rowHeight;

	/// <summary>
	/// The cells of the row.
	/// </summary>
	internal CellList Table1 
	{ 
		get { return table1; } 
	}

	/// <summary>
	/// Cells outside the view whose text spills into it.
	/// </summary>
	internal CellList Table2
	{ 
		get { return table2; }
	}

	/// <summary>
	/// Height of the row.
	/// </summary>
	internal int RowHeight
	{
		get { return rowHeight; }
	}

	/// <summary>
	/// Top of the row.
	/// </summary>
	internal int RowTop
	{
		get { return rowTop; }
	}

	/// <summary>
	/// Row
	/// </summary>
	internal int Row 
	{ 
		get { return row; } 
	}

	/// <summary>
	/// The kind of this element.
	/// </summary>
	internal override ElementKind Kind
	{
		get { return ElementKind.Row; }
	}

	/// <summary>
	/// Resets the element and its cells.
	/// </summary>
	internal override void Reset ()
	{
		base.Reset ();
		this.ResetTable ();
	}

	/// <summary>
	/// Resets all the cells of the row.
	/// </summary>
	internal override void ResetTable ()
	{
		// Resetting to 0 keeps the cell elements for reuse. Only the counts are emptied.
		if (table1 != null)
			table1.Reset (0);
		if (table2 != null)
			table2.Reset (0);
	}

	/// <summary>
	/// Makes sure that the cell list is of the kind the render context needs.
	/// </summary>
	internal void EnsureTable (bool direct)
	{
		if (direct)
		{
			// Direct rendering needs block lists and other rendering needs layout lists. Switching
			// kind discards both lists.
			if (!(table1 is CellBlock.CellBlockList))
			{
				table1 = new CellBlock.CellBlockList ();
				table2 = null;
			}
		}
		else if (!(table1 is CellLayout.CellLayoutList))
		{
			table1 = new CellLayout.CellLayoutList ();
			table2 = null;
		}
	}

	/// <summary>
	/// Prepares the row for layout.
	/// </summary>
	internal void Initialize (LayoutContext layout, int row, int top, int height)
	{
		RenderContext context = layout.GetSelection ();
		this.Attach (context);
		this.SetSurface (context, false);
		// The list kind has to match the context before Begin is called on it.
		this.EnsureTable (context.IsDirect ());
		this.row = row;
		this.rowTop = top;
		this.rowHeight = height;
		dirty = false;
		// Begin runs after the row fields are set, so that BeginRow gets the column range of the
		// prepared list.
		table1.Begin (layout);
		layout.BeginRow (table1.FirstColumn (), table1.LastColumn (), height);
	}

	/// <summary>
	/// Completes the layout of the row, including the text spilling in from outside the view.
	/// </summary>
	internal void Arrange (LayoutContext layout)
	{
		RenderContext context = layout.GetSelection ();
		// The row's own cells must be complete first, because the overflow search compares against
		// the first and last column of Table1.
		table1.Complete ();
		this.LayoutOverflow (layout);
		if (!context.IsDirect ())
		{
			// Only layout lists own UI elements. Those not reused in this pass are removed.
			table1.AsLayoutList ().RemoveUIElements (context, RemoveMode.Unused);
			table2?.AsLayoutList ().RemoveUIElements (context, RemoveMode.Unused);
		}
		this.ResetSurface (context, false);
	}

	/// <summary>
	/// True if the row holds a cell in the specified column.
	/// </summary>
	internal bool HasColumn (int column)
	{
		for (int i = 0; i < table1.ItemCount (); i++)
		{
			if (table1.GetItem (i).Column () == column)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Adds the cell in the specified column if it holds a value.
	/// </summary>
	internal void AddCell (LayoutContext layout, IRange range, int column, ref CellBounds bounds)
	{
		// Empty cells get no element. Their space stays free for text spilling in from neighbours.
		IValue value = layout.GetValues () [row, column];
		if (value != null)
		{
			CellLayout cell = table1.GetOrCreate (layout, column);
			cell.SetCell (row, column);
			cell.SetBounds (bounds.Left (), bounds.Top (), bounds.Width (), bounds.Height ());
			cell.Load (layout, range, value);
			// SpanAcross runs before Spill because it records LastCellColumn, which Spill uses as
			// the start for the centered right extension.
			this.SpanAcross (layout, cell);
			cell.Measure (layout, range);
			this.Spill (layout, cell);
			if (layout.GetSelection ().IsDirect ())
				table1.AsBlockList ().Add (layout, cell, true);
		}
	}

	/// <summary>
	/// Moves all the cells of the row.
	/// </summary>
	internal override void Offset (int dx, int dy)
	{
		table1.Offset (dx, dy);
		if (table2 != null)
			table2.Offset (dx, dy);
	}

	/// <summary>
	/// Adds the cells left and right of the view whose text spills into it.
	/// </summary>
	void LayoutOverflow (LayoutContext layout)
	{
		// Clears the count but keeps the old elements, so AddOverflow can reuse them through Next.
		if (table2 != null)
			table2.Reset (0);

		this.AddOverflow (layout, layout.FirstColumn (), table1.FirstColumn (), -1);
		this.AddOverflow (layout, layout.LastColumn (), table1.LastColumn (), 1);
	}

	/// <summary>
	/// Walks away from the view in the given direction and keeps the cells whose text reaches into the view.
	/// </summary>
	void AddOverflow (LayoutContext layout, int edgeColumn, int listColumn, int direction)
	{
		// Nothing spills in from outside when the layout is not wrapped.
		if (!layout.IsWrapped ())
			return;

		bool atEdge = edgeColumn == listColumn;
		bool full = layout.IsFullLayout ();
		// Uses the non-short-circuit OR on purpose. The search runs when the row's cells do not
		// reach the view edge, or on a full layout.
		if (!atEdge | full)
		{
			AxisView axis = layout.GetAxis ();
			int viewLeft = axis.ViewLeft ();
			int viewRight = axis.ViewRight ();
			bool direct = layout.GetSelection ().IsDirect ();
			while (true)
			{
				// NextOverflowColumn returns edgeColumn itself when there is no further candidate,
				// and that ends the walk.
				int column = layout.NextOverflowColumn (row, edgeColumn, direction, atEdge);
				if (column == edgeColumn)
					break;

				IRange range = layout.GetCellRange () [row, column];
				IValue value = layout.GetValues () [row, column];
				// A fresh cell is used for measuring. In layout mode it may take over a recycled
				// element from Table2.
				CellLayout cell = layout.CreateCell ();
				if (!direct && table2 != null)
				{
					CellLayout recycled = table2.AsLayoutList ().Next ();
					if (recycled != null)
						cell.Reuse (recycled);
				}

				if (direction < 0)
					cell.SetLeftOfView (true);
				else
					cell.SetRightOfView (true);

				cell.SetAtEdge (atEdge);
				cell.SetCell (row, column);
				cell.Load (layout, range, value);
				if (cell.HasContent ())
				{
					int width = layout.ColumnWidth (column);
					// The cell is laid out at x = 0 and moved only after measuring, so that its
					// spill is computed in its own coordinates.
					cell.SetBounds (0, rowTop, width, rowHeight);
					this.SpanAcross (layout, cell);
					cell.Measure (layout, range);
					this.Spill (layout, cell);

					bool visible = false;
					if (cell.IsSpilling ())
					{
						if (direction < 0)
						{
							// Shifts the cell so that its measured extent lines up against the
							// left side of the view. It counts as visible only if it then reaches
							// past viewLeft.
							cell.Offset (viewLeft - layout.LeftOffset (), 0);
							visible = cell.Right () > viewLeft;
						}
						else
						{
							// Mirrors the left case: the cell's left edge is placed just beyond
							// the right side of the view.
							cell.Offset (viewRight + layout.RightOffset () - width, 0);
							visible = cell.Left () < viewRight;
						}
					}

					if (visible)
					{
						if (table2 == null)
						{
							if (direct)
								table2 = new CellBlock.CellBlockList ();
							else
								table2 = new CellLayout.CellLayoutList ();
						}

						if (direct)
						{
							cell.SetOverflowing (true);
							CellBlock.CellBlockList blocks = table2.AsBlockList ();
							blocks.Begin (layout);
							blocks.Add (layout, cell, false);
							blocks.End ();
						}
						else
						{
							CellLayout copy = table2.AsLayoutList ().Add ();
							bool updating = copy.IsUpdating ();
							// Marks the copy as updating only when it already holds a loaded,
							// attached element. The previous flag is restored afterwards.
							copy.SetUpdating (copy.IsAttached () && copy.IsLoaded ());
							copy.CopyLayout (cell);
							copy.SetUpdating (updating);
						}
					}
					else if (cell.IsClipped ())
					{
						// A clipped cell that is not shown still changes what the row must look
						// like, so the next NeedsInvalidate forces a redraw.
						dirty = true;
					}
				}

				// In layout mode the measuring cell is given back. Its content lives on only in
				// the copy that was added.
				if (!direct)
					cell.Release ();

				// Without a full layout only the nearest candidate on each side is examined.
				if (!full)
					break;

				// Continues outward from the column just examined.
				edgeColumn = column;
				atEdge = true;
			}
		}
	}

	/// <summary>
	/// True if the row has to be laid out again.
	/// </summary>
	bool NeedsLayout (LayoutContext layout)
	{
		// Only wrapped layouts depend on the neighbours outside the view, so only they can force a
		// relayout here.
		if (layout.IsWrapped ())
		{
			if (layout.IsFullLayout ())
				return true;
			if (layout.FirstColumn () != table1.FirstColumn ())
				return true;
			if (layout.LastColumn () != table1.LastColumn ())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Widens a cell that is centered across the selection and records its last column.
	/// </summary>
	void SpanAcross (LayoutContext layout, CellLayout cell)
	{
		int lastColumn;
		if (cell.SpansSelection ())
		{
			int column = cell.Column ();
			int right = cell.Right ();
			// The span stops at the first visible column that holds a value, has another alignment
			// or is merged.
			this.FindSpanEnd (layout, column, right, cell.HorizontalAlignment (), out lastColumn, out int newRight);
			if (right != newRight)
			{
				cell.SetSpillsRight (true);
				cell.SetExtendedRight (true);
				// Only the width grows. The left edge stays on the cell's own column.
				cell.SetWidth (newRight - cell.Left ());
			}
		}
		else
		{
			lastColumn = cell.Column ();
		}
		layout.SetLastCellColumn (lastColumn);
	}

	/// <summary>
	/// Widens a cell whose text is wider than the cell into its empty neighbours, depending on the alignment.
	/// </summary>
	void Spill (LayoutContext layout, CellLayout cell)
	{
		if (!cell.CanSpill ())
			return;

		cell.MeasureText (layout);
		// TopSpread is truncated to whole pixels. A cell whose text fits is left alone.
		int textWidth = (int)cell.TopSpread ();
		if (textWidth <= cell.Width ())
			return;

		switch (cell.HorizontalAlignment ())
		{
			case HAlign.Right:
			{
				cell.SetSpillsLeft (true);
				bool rotated = cell.HasSmallRotation ();
				int column = cell.Column ();
				int left = cell.Left ();
				int right = cell.Right ();
				// Right-aligned text grows to the left until its left edge reaches right minus
				// textWidth, or until a blocking column is hit.
				this.ExtendLeft (layout, column, left, right - textWidth, rotated, out _, out int newLeft);
				if (left != newLeft)
				{
					cell.SetExtendedLeft (true);
					cell.SetLeft (newLeft);
					cell.SetWidth (right - newLeft);
				}
				return;
			}

			case HAlign.Left:
			{
				cell.SetSpillsRight (true);
				bool rotated = cell.HasSmallRotation ();
				int column = cell.Column ();
				int left = cell.Left ();
				int right = cell.Right ();
				// Left-aligned text grows to the right until its right edge reaches left plus
				// textWidth.
				this.ExtendRight (layout, column, right, left + textWidth, rotated, out _, out int newRight);
				if (right != newRight)
				{
					cell.SetExtendedRight (true);
					cell.SetWidth (newRight - left);
				}
				return;
			}

			case HAlign.Center:
			case HAlign.CenterAcrossSelection:
				break;

			default:
				return;
		}

		cell.SetSpillsLeft (true);
		cell.SetSpillsRight (true);
		bool centerRotated = cell.HasSmallRotation ();
		int centerColumn = cell.Column ();
		int oldLeft = cell.Left ();
		int oldRight = cell.Right ();
		// Example: left 100 and right 164 give center 132. A textWidth of 100 gives half 50, so
		// the targets are 82 on the left and 182 on the right.
		int center = (oldLeft + oldRight) / 2;
		int half = textWidth / 2;
		this.ExtendLeft (layout, centerColumn, oldLeft, center - half, centerRotated, out _, out int extendedLeft);
		if (oldLeft != extendedLeft)
		{
			cell.SetExtendedLeft (true);
			// The center is stored before the edges move, so the text stays centered on the
			// original cell and not on the widened one.
			cell.SetCenter (center);
			cell.SetLeft (extendedLeft);
			cell.SetWidth (oldRight - extendedLeft);
		}

		// Starts from LastCellColumn, so any columns already covered by SpanAcross are not counted
		// twice.
		this.ExtendRight (layout, layout.LastCellColumn (), oldRight, center + half, centerRotated, out _, out int extendedRight);
		if (oldRight != extendedRight)
		{
			cell.SetExtendedRight (true);
			cell.SetCenter (center);
			// Reads Left again because the left extension above may already have moved it.
			cell.SetWidth (extendedRight - cell.Left ());
		}
	}

	/// <summary>
	/// True if a cell of the row reaches beyond the right edge of the view.
	/// </summary>
	bool ExceedsView (LayoutContext layout)
	{
		int viewRight = layout.GetAxis ().ViewRight ();
		// Only the last cell of Table1 is checked, since it lies furthest to the right among the
		// row's own cells.
		CellItem last = table1.LastItem ();
		if (last != null && last.HasContent ())
		{
			if (last.GetBounds (rowTop, rowHeight).Right () > viewRight)
				return true;
		}

		if (table2 != null)
		{
			for (int i = 0; i < table2.ItemCount (); i++)
			{
				CellItem item = table2.GetItem (i);
				if (item.HasContent ())
				{
					if (item.GetBounds (rowTop, rowHeight).Right () > viewRight)
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if the row has to be redrawn.
	/// </summary>
	bool NeedsInvalidate (LayoutContext layout)
	{
		// Set by AddOverflow when a clipped neighbour was hidden. It skips the per-cell check.
		if (dirty)
			return true;

		bool invalid = false;
		RenderContext context = layout.GetSelection ();
		// IsInvalid reads the surface, so it is set around the check and reset in every case.
		this.SetSurface (context, false);
		if (table1.IsInvalid (layout, row, rowTop, rowHeight) || table2 != null && table2.IsInvalid (layout, row, rowTop, rowHeight))
			invalid = true;

		this.ResetSurface (context, false);
		return invalid;
	}

	/// <summary>
	/// Finds how far the empty cells with the same alignment reach to the right.
	/// </summary>
	void FindSpanEnd (LayoutContext layout, int column, int right, HAlign alignment, out int lastColumn, out int newRight)
	{
		IRange cells = layout.GetCellRange ();
		IValues values = layout.GetValues ();
		// The highest column index this search goes to.
		int maxColumn = 16383;
		for (column++; column <= maxColumn; column++)
		{
			int width = layout.ColumnWidth (column);
			if (width > 0)
			{
				// Hidden columns of width 0 are skipped without stopping the span.
				if (values [row, column] != null || cells [row, column].HorizontalAlignment != alignment || layout.IsMerged (row, column))
				{
					// Steps back so that column is the last one included and not the one that
					// blocked.
					column--;
					break;
				}
				right += width;
			}
		}
		lastColumn = Math.Min (column, maxColumn);
		newRight = right;
	}

	/// <summary>
	/// Extends the right edge over empty columns until the target is reached.
	/// </summary>
	void ExtendRight (LayoutContext layout, int column, int right, int target, bool rotated, out int lastColumn, out int newRight)
	{
		IValues values = layout.GetValues ();
		int maxColumn = 16383;
		for (column++; target > right && column <= maxColumn; column++)
		{
			int width = layout.ColumnWidth (column);
			if (width > 0)
			{
				// && binds tighter than ||. Values block only unrotated text, while merged cells
				// always block.
				if (!rotated && values [row, column] != null || layout.IsMerged (row, column))
				{
					column--;
					break;
				}
				right += width;
			}
		}
		lastColumn = Math.Min (column, maxColumn);
		newRight = right;
		// At the last column the edge still reaches the target, so text can run past the final
		// column.
		if (lastColumn == maxColumn)
			newRight = Math.Max (newRight, target);
	}

	/// <summary>
	/// Extends the left edge over empty columns until the target is reached.
	/// </summary>
	void ExtendLeft (LayoutContext layout, int column, int left, int target, bool rotated, out int firstColumn, out int newLeft)
	{
		IValues values = layout.GetValues ();
		int minColumn = 0;
		// Mirrors ExtendRight, walking toward column 0.
		for (column--; target < left && column >= minColumn; column--)
		{
			int width = layout.ColumnWidth (column);
			if (width > 0)
			{
				if (!rotated && values [row, column] != null || layout.IsMerged (row, column))
				{
					column++;
					break;
				}
				left -= width;
			}
		}
		firstColumn = Math.Max (column, minColumn);
		newLeft = left;
		// At column 0 the left edge still goes to the target, so text can run past the first
		// column.
		if (firstColumn == minColumn)
			newLeft = Math.Min (newLeft, target);
	}

	/// <summary>
	/// Draws the cells of the row.
	/// </summary>
	void Draw (LayoutContext layout)
	{
		RenderContext context = layout.GetSelection ();
		this.Prepare (context);
		layout.BeginElement (this);
		// Table2 is drawn after Table1, so text spilling in from outside is painted over the row's
		// own cells.
		table1.Draw (layout, rowTop, rowHeight);
		if (table2 != null)
			table2.Draw (layout, rowTop, rowHeight);
		layout.EndElement ();
	}

	/// <summary>
	/// The row elements of a pane.
	/// </summary>
	internal class ElementList : UIElement.UIList<PaneDataTable>.SurfaceList
	{
		GridPane pane;

		internal ElementList (GridPane pane)
		{
			this.pane = pane;
		}

		/// <summary>
		/// The first row (or -1)
		/// </summary>
		internal int FirstRow
		{
			get
			{
				// Returns -1 when the list is empty.
				if (Count <= 0)
					return -1;
				return First.Row;
			}
		}

		/// <summary>
		/// The last row (or -1)
		/// </summary>
		internal int LastRow
		{
			get
			{
				if (Count <= 0)
					return -1;
				return Last.Row;
			}
		}

		/// <summary>
		/// Invalidates the rows that changed or need to be redrawn.
		/// </summary>
		internal bool InvalidateChanged (LayoutContext layout)
		{
			AxisView rows = this.Rows;
			ChangeSet changes = layout.GetChangedRows ();
			bool invalidated = false;
			for (int i = 0; i < Count; i++)
			{
				PaneDataTable element = this [i];
				int row = element.Row;
				// Rows in the change set, or with their own pending redraw, invalidate the full
				// column range of their row.
				if (changes.Contains (row) || element.NeedsInvalidate (layout))
				{
					if (rows.Invalidate (changes, row, 0, row, 16383, false))
						invalidated = true;
				}
			}
			// The change set is used up here. InvalidateLayout leaves it untouched.
			changes.Clear ();
			return invalidated;
		}

		/// <summary>
		/// Invalidates the changed rows that have to be laid out again.
		/// </summary>
		internal bool InvalidateLayout (LayoutContext layout)
		{
			AxisView rows = this.Rows;
			ChangeSet changes = layout.GetChangedRows ();
			GridRectList rects = changes.GetRects ();
			bool invalidated = false;
			for (int i = 0; i < Count; i++)
			{
				PaneDataTable element = this [i];
				int row = element.Row;
				// All three conditions must hold. Invalidate runs only for rows that need a new
				// layout.
				if (rects.ContainsRow (row) && element.NeedsLayout (layout) && rows.Invalidate (changes, row, 0, row, 16383, false))
					invalidated = true;
			}
			return invalidated;
		}

		internal override UIElement CreateUIElement ()
		{
			return new PaneDataTable ();
		}

		/// <summary>
		/// True if a row reaches beyond the right edge of the view.
		/// </summary>
		internal bool ExceedsView (LayoutContext layout)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this [i].ExceedsView (layout))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Moves, recycles or resets the rows after the view scrolled or changed.
		/// </summary>
		internal void Update (LayoutContext layout)
		{
			RenderContext context = layout.GetSelection ();
			AxisView axis = layout.GetAxis ();
			ScrollState scroll = axis.GetScrollState ();
			SetUIElementSurface (context, false);
			if (scroll.HasScrolled ())
			{
				ScrollState.AxisTracker tracker = scroll.GetTracker ();
				if (tracker.IsShift ())
				{
					int shift = tracker.ShiftCount ();
					int offset = tracker.ShiftOffset ();
					// A negative offset moves rows toward index 0. The first shift elements drop
					// out and are recycled, and later ones take their slots.
					if (offset < 0)
					{
						for (int i = 0; i < Count; i++)
						{
							int source = i + shift;
							if (i < shift)
								AddRecyclable (this [i]);

							if (source < Count)
							{
								PaneDataTable element = this [source];
								this [i] = element;
								element.Offset (0, offset);
							}
							else
							{
								this [i] = null;
							}
						}
						// Count follows the new interval count only after the move. AssureItems
						// then fills the null slots.
						this.UpdateCount ();
						AssureItems ();
						return;
					}

					// When moving the other way, Count is updated first so the walk from the end
					// covers the new slots. The last shift elements are recycled.
					this.UpdateCount ();
					int last = Count - 1;
					for (int i = last; i >= 0; i--)
					{
						int source = i - shift;
						if (i > last - shift)
							AddRecyclable (this [i]);

						if (source >= 0)
						{
							PaneDataTable element = this [source];
							this [i] = element;
							element.Offset (0, offset);
						}
						else
						{
							this [i] = null;
						}
					}
					AssureItems ();
					return;
				}

				// Without a plain shift, rows beyond the new interval count are recycled. The kept
				// rows are laid out again through AssureItems.
				for (int i = axis.Intervals ().Count; i < Count; i++)
				{
					AddRecyclable (this [i]);
					this [i] = null;
				}
				this.UpdateCount ();
				AssureItems ();
				return;
			}

			GridRectList changed = layout.GetChangedRects ();
			bool all = changed.IsEntireSheet;
			int column = axis.AnchorColumn ();
			for (int i = 0; i < Count; i++)
			{
				PaneDataTable element = this [i];
				int row = element.Row;
				// Resets a row's cells when the whole sheet changed, when the row is no longer
				// visible, or when the anchor column of the row changed.
				if (all || !axis.IsVisible (row, row, AxisView.Axis.Any) || changed.Contains (row, column))
					element.ResetTable ();
			}
			this.UpdateCount ();
		}

		/// <summary>
		/// Removes the UI elements of all rows.
		/// </summary>
		internal void RemoveAll (LayoutContext layout)
		{
			RenderContext context = layout.GetSelection ();
			RemoveUIElements (context, RemoveMode.Unused);
			ResetUIElementSurface (context, false);
		}

		/// <summary>
		/// Draws all rows.
		/// </summary>
		internal void Draw (LayoutContext layout)
		{
			RenderContext context = layout.GetSelection ();
			// The surface is set for the whole loop and reset once afterwards.
			SetUIElementSurface (context, true);
			for (int i = 0; i < Count; i++)
				this [i].Draw (layout);
			ResetUIElementSurface (context, true);
		}

		AxisView Rows
		{
			get { return pane.GetRowAxis (); }
		}

		Chunk.IntervalList Intervals
		{
			get { return this.Rows.Intervals (); }
		}

		void UpdateCount ()
		{
			SetCount (this.Intervals.Count);
		}
	}

} // PaneDataTable
