internal class 䟡 : 䋮, 䗂, 䑘
{
	private int anchor;

	private int first;

	private int last;

	private int position;

	private int extent;

	[System.Runtime.CompilerServices.SpecialName]
	internal int 숨()
	{
		return anchor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 숨(int value)
	{
		anchor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 셳()
	{
		return first;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 셳(int value)
	{
		first = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 삾()
	{
		return last;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 삾(int value)
	{
		last = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 쀉()
	{
		return position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 쀉(int value)
	{
		position = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 뽔()
	{
		return extent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 뽔(int value)
	{
		extent = value;
	}

	internal override void Move(int start, int delta)
	{
		base.Move(start, delta);
		// The base shift runs first, then the position moves by the same delta, so a segment
		// shifted along with its neighbours keeps its offset relative to them.
		쀉(쀉() + delta);
	}

	[System.Runtime.CompilerServices.SpecialName]
	int 䗂.쳃()
	{
		return this.숨();
	}

	[System.Runtime.CompilerServices.SpecialName]
	int 䗂.쵸()
	{
		return 셳();
	}

	[System.Runtime.CompilerServices.SpecialName]
	int 䗂.츭()
	{
		return 삾();
	}

	[System.Runtime.CompilerServices.SpecialName]
	䟡 䗂.쾗()
	{
		return this;
	}

	[System.Runtime.CompilerServices.SpecialName]
	CellEntry 䗂.컢()
	{
		// A segment built here never has an underlying entry, so callers that need one must test
		// for null.
		return null;
	}

	헹 䗂.큌()
	{
		return new 헹(base.Left, 쀉(), base.Width, 뽔());
	}

	bool 䗂.쪤(RenderPass state)
	{
		return this.Refresh(state, this.숨(), 쀉(), this.뽔());
	}

	void 䗂.뽔(RenderContext context, ScanContext target)
	{
		this.Draw(context, target, 쀉(), this.뽔());
	}

	internal class SegmentCollection : 咖<䗂>, 快, 㡎, 䙷
	{
		private FreeListArray<CharacterInfo, GlyphStoreLimits> values;

		private ScanContext owner;

		/// <summary>
		/// The value list is reset at construction so it is usable before the first append.
		/// </summary>
		internal SegmentCollection()
		{
			values.ResetAllocation();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal 䑘 삾()
		{
			// An empty collection returns null rather than throwing, for both the first and the
			// last segment.
			if (쓼() <= 0)
			{
				return null;
			}
			return this.셳(0);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal 䑘 쀉()
		{
			if (쓼() <= 0)
			{
				return null;
			}
			return this.셳(this.쓼() - 1);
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

		/// <summary>
		/// The owner is taken from the state and kept until the matching release call clears it, so
		/// calls that use Owner() must fall between the two.
		/// </summary>
		internal 快 쀉(RenderPass state)
		{
			Owner(state.GetScan());
			return Owner().SwapPrimaryCollector((快)this);
		}

		internal void 뽔(快 target)
		{
			Owner().SwapPrimaryCollector(target);
			Owner(null);
		}

		internal void 뽔(RenderPass state, CellEntry entry)
		{
			((䪵)entry).뽔(state);
			䗂 item;
			// When the test passes, the entry itself is appended; otherwise its fields are copied
			// into a new segment, which is then handed back to the entry with the owner.
			if (((䪵)entry).윛())
			{
				state.ReleaseSecondaryElement();
				item = entry;
			}
			else
			{
				RenderContext context = state.GetSelection();
				䟡 segment = new 䟡();
				segment.숨(((䪵)entry).쟐());
				((䋮)segment).Column = entry.픿();
				segment.셳(entry.삾());
				segment.삾(entry.쀉());
				((䋮)segment).Left = ((LayoutElement)entry).쀉();
				segment.쀉(((LayoutElement)entry).뽔());
				((䋮)segment).Width = ((LayoutElement)entry).삾();
				segment.뽔(((LayoutElement)entry).짯());
				((䋮)segment).Flags = entry.팠();
				entry.CollectText(context, Owner(), (TextCollector)segment);
				item = segment;
			}
			this.식(item);
		}

		internal CellEntry 뽔(RenderPass state)
		{
			CellEntry entry = state.GetSecondaryElement();
			Owner().UseSource((䑘)entry);
			return entry;
		}

		internal void 뽔(int start, int delta)
		{
			for (int i = 0; i < this.쓼(); i++)
			{
				this.셳(i).랒(start, delta);
			}
		}

		/// <summary>
		/// The count argument is ignored; the collection and its values are always cleared in full.
		/// </summary>
		internal void 뽔(int count)
		{
			base.식();
			values.ResetAllocation();
		}

		[System.Runtime.CompilerServices.SpecialName]
		bool 快.줺()
		{
			return true;
		}

		[System.Runtime.CompilerServices.SpecialName]
		䟡.SegmentCollection 䙷.쑇()
		{
			return this;
		}

		[System.Runtime.CompilerServices.SpecialName]
		CellEntry.EntryList 䙷.쓼()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		int 䙷.얱()
		{
			return this.쓼();
		}

		[System.Runtime.CompilerServices.SpecialName]
		䗂 䙷.쑇(int index)
		{
			return this.셳(index);
		}

		[System.Runtime.CompilerServices.SpecialName]
		void 䙷.쑇(int index, 䗂 item)
		{
			this.쀉(index, item);
		}

		int 快.줺(ref CharacterInfo value, int start, int offset)
		{
			// The returned count plus the offset gives the slot where the value is stored, so the
			// value lands right after the range the call reserved.
			int count = values.Resize(start, offset, offset + 1, (㡎)this);
			values[count + offset] = value;
			return count;
		}

		void 快.줺(int index, out CharacterInfo value)
		{
			value = values[index];
		}

		void 快.줺(int index, out int codePoint, out double number)
		{
			CharacterInfo[] items = values.Items;
			codePoint = items[index].CodePoint;
			number = items[index].NumericValue;
		}

		void 快.줺(int index, out ushort character, out double number)
		{
			CharacterInfo[] items = values.Items;
			character = items[index].CharValue;
			number = items[index].NumericValue;
		}

		void 快.줺(int index, out double number, out bool flag)
		{
			CharacterInfo[] items = values.Items;
			number = items[index].NumericValue;
			flag = items[index].IsNumeric();
		}

		void 快.줺(int start, int count)
		{
			values.Free(start, count);
		}

		int 快.줺(ref int position, ref int cursor, CharacterInfo[] buffer, int start, int count, ref int written, int first, int last)
		{
			return values.CopyBlock(ref position, ref cursor, buffer, start, count, ref written, first, last, true);
		}

		void 㡎.삾<TValue, TInfo>(ref FreeListArray<TValue, TInfo> list, TValue[] buffer, int position, int count, ref int written, int first, int last)
		{
			CharacterInfo[] items = (CharacterInfo[])(object)buffer;
			for (int i = 0; i < this.쓼(); i++)
			{
				position = ((䑘)this.셳(i)).쪤((快)this, items, position, count, ref written, first, last);
			}
			// After every segment has written into the buffer in order, the owner writes last,
			// continuing from the position the segments left.
			Owner().GetSource().쪤((快)this, items, position, count, ref written, first, last);
		}

		CellEntry 䙷.쑇(RenderPass state)
		{
			return this.뽔(state);
		}

		void 䙷.쑇(int start, int delta)
		{
			base.뽔(start, delta);
		}

		void 䙷.Reset(int count)
		{
			this.뽔(count);
		}
	}
}
