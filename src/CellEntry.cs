/// <summary>
/// A cell layout which also serves as a layout entry over a span of columns.
/// </summary>
internal class CellEntry : CellLayout, ILayoutEntry, ILayoutItem
{
	private int firstColumn;
	private int lastColumn;

	internal int FirstColumn
	{
		get { return firstColumn; }
		set { firstColumn = value; }
	}

	internal int LastColumn
	{
		get { return lastColumn; }
		set { lastColumn = value; }
	}

	/// <summary>
	/// Cast to LayoutElement to get the base bounds, so this call cannot be redirected through the
	/// ILayoutEntry.GetBounds implementation.
	/// </summary>
	internal Rect GetEntryBounds()
	{
		return ((LayoutElement)this).GetBounds();
	}

	internal override bool IsLayoutEntry
	{
		get { return true; }
	}

	int ILayoutEntry.Row
	{
		get { return base.GetRow(); }
	}

	int ILayoutEntry.FirstColumn
	{
		get { return FirstColumn; }
	}

	int ILayoutEntry.LastColumn
	{
		get { return LastColumn; }
	}

	Segment ILayoutEntry.Segment
	{
		// Cell entries carry no segment; callers must handle null.
		get { return null; }
	}

	CellEntry ILayoutEntry.Entry
	{
		get { return this; }
	}

	Rect ILayoutEntry.GetBounds()
	{
		return GetEntryBounds();
	}

	bool ILayoutEntry.Contains(CellPoint point)
	{
		return Contains(point);
	}

	void ILayoutEntry.Render(RenderContext context, BlockRenderer renderer)
	{
		Render(context, renderer);
	}

	/// <summary>
	/// A list of cell entries kept as UI elements.
	/// </summary>
	internal class EntryList : UIElement.UIList<CellEntry>, ILayoutEntryList
	{
		ILayoutEntry ILayoutEntryList.this[int index]
		{
			get { return this[index]; }
			// Setting null stores null; any other value stores its CellEntry, so entries from
			// other lists can be placed here.
			set { this[index] = value != null ? value.Entry : null; }
		}

		Segment.SegmentCollection ILayoutEntryList.Segments
		{
			// This list keeps no segments; the Segments view is always null.
			get { return null; }
		}

		CellEntry.EntryList ILayoutEntryList.Entries
		{
			get { return this; }
		}

		int ILayoutEntryList.Count
		{
			get { return Count; }
		}

		internal override UIElement CreateUIElement()
		{
			return new CellEntry();
		}

		internal CellEntry Add(CellPoint point)
		{
			// The point is ignored; a fresh entry comes from the pooled Add, and callers must set
			// its cell themselves.
			return Add();
		}

		CellEntry ILayoutEntryList.Add(CellPoint point)
		{
			return Add(point);
		}

		void ILayoutEntryList.RemoveRange(int index, int count)
		{
			RemoveRange(index, count);
		}

		void ILayoutEntryList.Reset(int capacity)
		{
			Reset(capacity);
		}
	}
}
