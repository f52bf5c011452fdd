/// <summary>
/// A cell layout which also serves as a row block over a span of columns (V1 䜬; joined from the
/// V6 copy of this file, base and interfaces under V1's names: CellTextLayout = the cell layout, ILayoutBlock = a row
/// block, ILayoutBlockList = a row's block list; V0 sg_춅 : sg_춼 in sg__.2.7.cs has the same members).
/// The span's first and last columns hide LayoutElement's X/width accessors (V1 callers cast to
/// LayoutElement for those: CellTextSegment.cs SegmentCollection.뽔(另, CellEntry)).
/// </summary>
internal class CellEntry : CellTextLayout, ILayoutBlock, ICellLayoutItem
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

	/// <summary>The span's first column (V0 빏()).</summary>
	internal new int GetSpanFirstColumn()
	{
		return firstColumn;
	}

	/// <summary>Sets the span's first column (V0 비(int); CellEntryAppearance.cs sets it after the cell).</summary>
	internal new void SetSpanFirstColumn(int value)
	{
		firstColumn = value;
	}

	/// <summary>The span's last column (V0 비()).</summary>
	internal new int GetSpanLastColumn()
	{
		return lastColumn;
	}

	/// <summary>Sets the span's last column (V0 븹(int)).</summary>
	internal new void SetSpanLastColumn(int value)
	{
		lastColumn = value;
	}

	/// <summary>
	/// Cast to LayoutElement to get the base bounds, so this call cannot be redirected through the
	/// block's own bounds accessor.
	/// </summary>
	internal IntRect GetEntryBounds()
	{
		return ((LayoutElement)this).GetPixelBox();
	}

	/// <summary>A cell entry is a layout entry (V0 죖() override).</summary>
	internal override bool 뛝()
	{
		return true;
	}

	int ILayoutBlock.GetAnchorRow()
	{
		return GetCellRow();
	}

	int ILayoutBlock.쵸()
	{
		return GetSpanFirstColumn();
	}

	int ILayoutBlock.츭()
	{
		return GetSpanLastColumn();
	}

	CellTextSegment ILayoutBlock.GetSegment()
	{
		// Cell entries carry no segment; callers must handle null.
		return null;
	}

	CellEntry ILayoutBlock.GetEntry()
	{
		return this;
	}

	IntRect ILayoutBlock.GetOuterBounds()
	{
		return GetEntryBounds();
	}

	bool ILayoutBlock.RefreshBlock(RenderPass state)
	{
		return HasChanged(state);
	}

	void ILayoutBlock.DrawBlock(RenderContext context, ScanContext target)
	{
		Draw(context, target);
	}

	/// <summary>
	/// A row's cell entries kept as UI elements (V1 䜬.EntryList; V0 sg_춅.aaw).
	/// </summary>
	internal class EntryList : UIElement.UIList<CellEntry>, ILayoutBlockList
	{
		ILayoutBlock ILayoutBlockList.GetItem(int index)
		{
			return this[index];
		}

		void ILayoutBlockList.SetItem(int index, ILayoutBlock item)
		{
			// Setting null stores null; any other value stores its entry, so entries from other
			// lists can be placed here.
			this[index] = item != null ? item.GetEntry() : null;
		}

		CellTextSegment.SegmentCollection ILayoutBlockList.GetSegments()
		{
			// This list keeps no segments; the segment view is always null.
			return null;
		}

		CellEntry.EntryList ILayoutBlockList.GetEntries()
		{
			return this;
		}

		int ILayoutBlockList.GetCount()
		{
			return Count();
		}

		internal override UIElement CreateUIElement()
		{
			return new CellEntry();
		}

		/// <summary>
		/// The pass is not used; a fresh entry comes from the pooled Acquire, and callers set its
		/// cell themselves.
		/// </summary>
		internal CellEntry Add(RenderPass state)
		{
			return Acquire();
		}

		CellEntry ILayoutBlockList.AcquireEntry(RenderPass state)
		{
			return Add(state);
		}

		/// <summary>Trims count entries off the end (CellEntryAppearance.cs after compacting).</summary>
		void ILayoutBlockList.RemoveBlocks(int index, int count)
		{
			RemoveRange(index, count);
		}

		/// <summary>Drops the entries down to count (CellEntryAppearance.cs Reset(0): all at once).</summary>
		void ILayoutBlockList.Reset(int count)
		{
			Truncate(count);
		}
	}
}
