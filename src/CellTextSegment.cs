/// <summary>
/// Records a text run for one cell: its anchor row, a first and last column span, and its own top
/// and height. Left, width, column and flags live on the CellTextElement base. Through ILayoutBlock
/// the segment stands in for a full CellEntry, returning itself from GetSegment and null from
/// GetEntry. The nested SegmentCollection holds such blocks and is also a glyph store backed by a
/// free-list array. Callers run 쀉 to install the collection as the scan context's primary
/// collector, add entries with AddEntry, and finish with 뽔(IGlyphStore), which swaps a collector
/// back and clears the owner.
/// </summary>
internal class CellTextSegment : CellTextElement, ILayoutBlock, ICellLayoutItem
{
	private int anchor;

	private int first;

	private int last;

	private int position;

	private int extent;

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetAnchor()
	{
		return anchor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAnchor(int value)
	{
		anchor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFirst()
	{
		return first;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirst(int value)
	{
		first = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLast()
	{
		return last;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLast(int value)
	{
		last = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTop()
	{
		return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTop(int value)
	{
		position = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetHeight()
	{
		return extent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeight(int value)
	{
		extent = value;
	}

	/// <summary>
	/// Only the base receives start; the top shifts by delta unconditionally, so a segment at top
	/// 40 moved by 15 ends at 55.
	/// </summary>
	internal override void Move(int start, int delta)
	{
		base.Move(start, delta);
		SetTop(GetTop() + delta);
	}

	[System.Runtime.CompilerServices.SpecialName]
	int ILayoutBlock.GetAnchorRow()
	{
		return this.GetAnchor();
	}

	[System.Runtime.CompilerServices.SpecialName]
	int ILayoutBlock.쵸()
	{
		return GetFirst();
	}

	[System.Runtime.CompilerServices.SpecialName]
	int ILayoutBlock.츭()
	{
		return GetLast();
	}

	[System.Runtime.CompilerServices.SpecialName]
	CellTextSegment ILayoutBlock.GetSegment()
	{
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	CellEntry ILayoutBlock.GetEntry()
	{
		return null;
	}

	/// <summary>
	/// Horizontal position and width come from the base element, while vertical position and height
	/// come from this segment's own fields.
	/// </summary>
	IntRect ILayoutBlock.GetOuterBounds()
	{
		return new IntRect(base.Left, GetTop(), base.Width, GetHeight());
	}

	bool ILayoutBlock.RefreshBlock(RenderPass state)
	{
		// Refresh and Draw are given the stored row and vertical span, so anchor, top and height
		// must be set before the block is refreshed or drawn.
		return this.Refresh(state, this.GetAnchor(), GetTop(), this.GetHeight());
	}

	void ILayoutBlock.DrawBlock(RenderContext context, ScanContext target)
	{
		this.Draw(context, target, GetTop(), this.GetHeight());
	}

	internal class SegmentCollection : FastList<ILayoutBlock>, IGlyphStore, IStorageRelocator, ILayoutBlockList
	{
		/// <summary>
		/// Glyph storage shared by every segment in this collection. It is reset on construction
		/// and by 뽔(int), and grown through Resize with this collection as the relocator.
		/// </summary>
		private FreeListArray<CharacterInfo, GlyphStoreLimits> values;

		/// <summary>
		/// Set by 쀉 and cleared by 뽔(IGlyphStore). AddEntry, 뽔(RenderPass) and MoveItems all
		/// dereference it, so they only work between those two calls.
		/// </summary>
		private ScanContext owner;

		internal SegmentCollection()
		{
			values.ResetAllocation();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ICellLayoutItem GetFirstElement()
		{
			if (GetCount() <= 0)
			{
				return null;
			}
			return this.GetItem(0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ICellLayoutItem GetLastElement()
		{
			if (GetCount() <= 0)
			{
				return null;
			}
			return this.GetItem(this.GetCount() - 1);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private ScanContext Owner()
		{
			return owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void Owner(ScanContext value)
		{
			owner = value;
		}

		internal IGlyphStore 쀉(RenderPass state)
		{
			Owner(state.GetScan());
			// Hands this collection to SwapPrimaryCollector and returns whatever it gives back;
			// the caller passes that value to 뽔(IGlyphStore) when done.
			return Owner().SwapPrimaryCollector((IGlyphStore)this);
		}

		internal void 뽔(IGlyphStore target)
		{
			Owner().SwapPrimaryCollector(target);
			Owner(null);
		}

		internal void AddEntry(RenderPass state, CellEntry entry)
		{
			((CellTextLayout)entry).Measure(state);
			ILayoutBlock item;
			// Measure runs first because NeedsFullLayout is asked right after it.
			if (((CellTextLayout)entry).NeedsFullLayout())
			{
				// Entries that need full layout are kept whole and the state's secondary element
				// is released; all others are copied into a lighter segment.
				state.ReleaseSecondaryElement();
				item = entry;
			}
			else
			{
				RenderContext context = state.GetSurface();
				CellTextSegment segment = new CellTextSegment();
				segment.SetAnchor(((CellTextLayout)entry).GetCellRow());
				((CellTextElement)segment).Column = entry.GetCellColumn();
				segment.SetFirst(entry.GetSpanFirstColumn());
				segment.SetLast(entry.GetSpanLastColumn());
				((CellTextElement)segment).Left = ((LayoutElement)entry).GetX();
				segment.SetTop(((LayoutElement)entry).GetY());
				((CellTextElement)segment).Width = ((LayoutElement)entry).GetWidth();
				segment.SetHeight(((LayoutElement)entry).GetHeight());
				((CellTextElement)segment).Flags = entry.GetStateFlags();
				// Text is gathered into the new segment using the owner scan context, so 쀉 must
				// already have run.
				entry.CollectText(context, Owner(), (TextCollector)segment);
				item = segment;
			}
			this.Add(item);
		}

		internal CellEntry 뽔(RenderPass state)
		{
			CellEntry entry = state.GetSecondaryElement();
			// Registers the state's secondary element as the owner's source, which MoveItems later
			// reaches through GetSource.
			Owner().UseSource((ICellLayoutItem)entry);
			return entry;
		}

		internal void ShiftItems(int start, int delta)
		{
			for (int i = 0; i < this.GetCount(); i++)
			{
				this.GetItem(i).MoveItem(start, delta);
			}
		}

		internal void 뽔(int count)
		{
			// The block list and the glyph allocation are cleared together, so the store starts
			// empty along with the blocks.
			base.RemoveAll();
			values.ResetAllocation();
		}

		[System.Runtime.CompilerServices.SpecialName]
		bool IGlyphStore.KeepsGlyphs()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		CellTextSegment.SegmentCollection ILayoutBlockList.GetSegments()
		{
			return this;
		}

		[System.Runtime.CompilerServices.SpecialName]
		CellEntry.EntryList ILayoutBlockList.GetEntries()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		int ILayoutBlockList.GetCount()
		{
			return this.GetCount();
		}

		[System.Runtime.CompilerServices.SpecialName]
		ILayoutBlock ILayoutBlockList.GetItem(int index)
		{
			return this.GetItem(index);
		}

		[System.Runtime.CompilerServices.SpecialName]
		void ILayoutBlockList.SetItem(int index, ILayoutBlock item)
		{
			this.SetItem(index, item);
		}

		int IGlyphStore.AddGlyph(ref CharacterInfo value, int start, int offset)
		{
			// Resize makes room for offset + 1 slots in the run beginning at start and returns the
			// run's base index. The glyph lands at base + offset, so a base of 32 with offset 3
			// writes slot 35, and the base is returned for the caller to keep.
			int count = values.Resize(start, offset, offset + 1, (IStorageRelocator)this);
			values[count + offset] = value;
			return count;
		}

		void IGlyphStore.GetGlyph(int index, out CharacterInfo value)
		{
			value = values[index];
		}

		void IGlyphStore.GetGlyph(int index, out int codePoint, out double number)
		{
			CharacterInfo[] items = values.Items;
			codePoint = items[index].CodePoint;
			number = items[index].NumericValue;
		}

		void IGlyphStore.GetGlyph(int index, out ushort character, out double number)
		{
			CharacterInfo[] items = values.Items;
			character = items[index].CharValue;
			number = items[index].NumericValue;
		}

		void IGlyphStore.GetWidth(int index, out double number, out bool flag)
		{
			CharacterInfo[] items = values.Items;
			number = items[index].NumericValue;
			flag = items[index].IsNumeric();
		}

		void IGlyphStore.ReleaseRun(int start, int count)
		{
			values.Free(start, count);
		}

		int IGlyphStore.CopyRun(ref int position, ref int cursor, CharacterInfo[] buffer, int start, int count, ref int written, int first, int last)
		{
			return values.CopyBlock(ref position, ref cursor, buffer, start, count, ref written, first, last, true);
		}

		void IStorageRelocator.MoveItems<TValue, TInfo>(ref FreeListArray<TValue, TInfo> list, TValue[] buffer, int position, int count, ref int written, int first, int last)
		{
			// The buffer is treated as CharacterInfo[], the element type of this collection's own
			// store.
			CharacterInfo[] items = (CharacterInfo[])(object)buffer;
			for (int i = 0; i < this.GetCount(); i++)
			{
				// Each block copies its glyphs and returns the next write position, which is
				// threaded into the following block; the owner's source copies last.
				position = ((ICellLayoutItem)this.GetItem(i)).CopyItemGlyphs((IGlyphStore)this, items, position, count, ref written, first, last);
			}
			Owner().GetSource().CopyItemGlyphs((IGlyphStore)this, items, position, count, ref written, first, last);
		}

		CellEntry ILayoutBlockList.AcquireEntry(RenderPass state)
		{
			return this.뽔(state);
		}

		void ILayoutBlockList.RemoveBlocks(int start, int delta)
		{
			base.RemoveRange(start, delta);
		}

		void ILayoutBlockList.Reset(int count)
		{
			this.뽔(count);
		}
	}
}
