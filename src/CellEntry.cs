/// <summary>
/// A cell layout which also serves as a row block over a span of columns (V1 䜬; joined from the
/// V6 copy of this file, base and interfaces under V1's names: 䪵 = the cell layout, 䗂 = a row
/// block, 䙷 = a row's block list; V0 sg_춅 : sg_춼 in sg__.2.7.cs has the same members).
/// The span's first and last columns hide LayoutElement's X/width accessors (V1 callers cast to
/// LayoutElement for those: ThisFileGetsRenamed.cs SegmentCollection.뽔(另, CellEntry)).
/// </summary>
internal class CellEntry : 䪵, 䗂, 䑘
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
	internal new int 삾()
	{
		return firstColumn;
	}

	/// <summary>Sets the span's first column (V0 비(int); _.4.2.cs sets it after the cell).</summary>
	internal new void 쀉(int value)
	{
		firstColumn = value;
	}

	/// <summary>The span's last column (V0 비()).</summary>
	internal new int 쀉()
	{
		return lastColumn;
	}

	/// <summary>Sets the span's last column (V0 븹(int)).</summary>
	internal new void 뽔(int value)
	{
		lastColumn = value;
	}

	/// <summary>
	/// Cast to LayoutElement to get the base bounds, so this call cannot be redirected through the
	/// block's own bounds accessor.
	/// </summary>
	internal 헹 GetEntryBounds()
	{
		return ((LayoutElement)this).윛();
	}

	/// <summary>A cell entry is a layout entry (V0 죖() override).</summary>
	internal override bool 뛝()
	{
		return true;
	}

	int 䗂.쳃()
	{
		return 쟐();
	}

	int 䗂.쵸()
	{
		return 삾();
	}

	int 䗂.츭()
	{
		return 쀉();
	}

	䟡 䗂.쾗()
	{
		// Cell entries carry no segment; callers must handle null.
		return null;
	}

	CellEntry 䗂.컢()
	{
		return this;
	}

	헹 䗂.큌()
	{
		return GetEntryBounds();
	}

	bool 䗂.쪤(RenderPass state)
	{
		return 삾(state);
	}

	void 䗂.뽔(RenderContext context, ScanContext target)
	{
		Draw(context, target);
	}

	/// <summary>
	/// A row's cell entries kept as UI elements (V1 䜬.EntryList; V0 sg_춅.aaw).
	/// </summary>
	internal class EntryList : UIElement.UIList<CellEntry>, 䙷
	{
		䗂 䙷.쑇(int index)
		{
			return this[index];
		}

		void 䙷.쑇(int index, 䗂 item)
		{
			// Setting null stores null; any other value stores its entry, so entries from other
			// lists can be placed here.
			this[index] = item != null ? item.컢() : null;
		}

		䟡.SegmentCollection 䙷.쑇()
		{
			// This list keeps no segments; the segment view is always null.
			return null;
		}

		CellEntry.EntryList 䙷.쓼()
		{
			return this;
		}

		int 䙷.얱()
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

		CellEntry 䙷.쑇(RenderPass state)
		{
			return Add(state);
		}

		/// <summary>Trims count entries off the end (_.4.2.cs after compacting).</summary>
		void 䙷.쑇(int index, int count)
		{
			RemoveRange(index, count);
		}

		/// <summary>Drops the entries down to count (_.4.2.cs Reset(0): all at once).</summary>
		void 䙷.Reset(int count)
		{
			Truncate(count);
		}
	}
}
