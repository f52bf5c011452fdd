/// <summary>
/// Keeps the laid-out cell text entries a GridView draws. Entries live in a
/// CellTextSegment.SegmentCollection when the render surface is compact and in a
/// CellEntry.EntryList otherwise, and the list is null until 뽔(bool) first creates it. At the start
/// of a pass, 숨 picks the list kind and then either moves entries that are still in view after
/// scrolling or drops stale ones. 뽔 with cell arguments adds an entry for each cell not yet
/// present, 삾 draws them, 식 refreshes them and reports visible changes, and 셳 releases painted
/// elements. Work on segments is bracketed by collection.쀉(pass) and a later collection.뽔 with that
/// result, and surface work by SetSurface and ResetSurface.
/// </summary>
internal class 剼 : UIElement.Appearance.AppearanceVariant
{
	private readonly GridView owner;

	private ILayoutBlockList entries;

	internal 剼(GridView view)
	{
		owner = view;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ILayoutBlockList 뽔()
	{
		return entries;
	}

	/// <summary>
	/// Widens the caller's top and bottom over all entries. For example, top=10 and bottom=12 with
	/// one entry anchored at row 8 whose 쵸 is 15 gives top=8 and bottom=15. A null list leaves both
	/// unchanged.
	/// </summary>
	internal void 뽔(ref int top, ref int bottom)
	{
		ILayoutBlockList list = this.entries;
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.GetCount(); i++)
		{
			ILayoutBlock entry = list.GetItem(i);
			int num = entry.GetAnchorRow();
			int num2 = entry.쵸();
			if (num < top)
			{
				top = num;
			}
			if (num2 > bottom)
			{
				bottom = num2;
			}
		}
	}

	internal bool 식(RenderPass pass)
	{
		SheetViewLayout grid = owner.GetLayout();
		InvalidationTracker state = pass.GetInvalidationTracker();
		ScanContext segments = null;
		// In compact mode the scan uses the entries' segments as its secondary collector for the
		// loop, and the collector is cleared again before returning.
		if (pass.GetSurface().IsCompact())
		{
			segments = pass.GetScan();
			segments.UseSecondaryCollector((IGlyphStore)entries.GetSegments());
		}
		bool result = false;
		for (int i = 0; i < entries.GetCount(); i++)
		{
			ILayoutBlock entry = entries.GetItem(i);
			// Every entry is refreshed, with no early exit. The result is true if any refreshed
			// entry's bounds made ClipToVisible return true.
			if (entry.RefreshBlock(pass))
			{
				int top = entry.GetAnchorRow();
				int bottom = entry.쵸();
				int left = ((ICellLayoutItem)entry).GetItemColumn();
				int right = entry.츭();
				if (grid.ClipToVisible(state, top, left, bottom, right, false))
				{
					result = true;
				}
			}
		}
		segments?.ClearSecondaryCollector();
		return result;
	}

	internal void 뽔(bool compact)
	{
		// The list is replaced only when its type does not match the mode, so repeated calls in
		// one mode keep existing entries, while switching mode discards them.
		if (compact)
		{
			if (!(entries is CellTextSegment.SegmentCollection))
			{
				entries = new CellTextSegment.SegmentCollection();
			}
		}
		else if (!(entries is CellEntry.EntryList))
		{
			entries = new CellEntry.EntryList();
		}
	}

	internal void 숨(RenderPass pass)
	{
		RenderContext context = pass.GetSurface();
		this.SetSurface(context, false);
		this.뽔(context.IsCompact());
		CellTextSegment.SegmentCollection collection = entries.GetSegments();
		IGlyphStore saved = ((!(collection != null)) ? null : collection.쀉(pass));
		// If the view tracker reports movement, entries are repositioned; otherwise only stale
		// ones are removed.
		if (pass.GetLayout().Tracker().HasMoved())
		{
			this.ScrollEntries(pass);
		}
		else
		{
			this.RemoveStaleEntries(pass);
		}
		collection?.뽔(saved);
		this.ResetSurface(context, false);
	}

	internal void 셳(RenderPass pass)
	{
		RenderContext context = pass.GetSurface();
		this.SetSurface(context, false);
		if (!context.IsCompact())
		{
			entries.GetEntries().Release(context, UIElementsMode.Paint);
		}
		this.ResetSurface(context, false);
	}

	internal void 뽔(RenderPass pass, SpreadsheetGear.IRange range, int row, int column, int firstColumn, int lastColumn, ref IntRect bounds)
	{
		// A cell that already has an entry makes the call a no-op, so entries are never
		// duplicated.
		if (this.FindEntry(row, column) == null)
		{
			pass.GetSurface();
			CellTextSegment.SegmentCollection collection = entries.GetSegments();
			IGlyphStore saved = ((!(collection != null)) ? null : collection.쀉(pass));
			SpreadsheetGear.Advanced.Cells.IValue value = pass.GetValues()[row, column];
			CellEntry entry = entries.AcquireEntry(pass);
			entry.SetCell(row, column);
			entry.SetSpanFirstColumn(firstColumn);
			entry.SetSpanLastColumn(lastColumn);
			entry.SetPixelBox(bounds);
			// An empty cell still gets an entry with its span and pixel box, but alignment and
			// text layout run only for a non-null value.
			if (value != null)
			{
				entry.ApplyAlignment(pass, range, value);
				entry.LayoutText(pass, range);
			}
			if (collection != null)
			{
				collection.AddEntry(pass, entry);
				collection.뽔(saved);
			}
		}
	}

	private ILayoutBlock FindEntry(int row, int column)
	{
		for (int i = 0; i < entries.GetCount(); i++)
		{
			ILayoutBlock entry = entries.GetItem(i);
			if (entry.GetAnchorRow() == row && ((ICellLayoutItem)entry).GetItemColumn() == column)
			{
				return entry;
			}
		}
		return null;
	}

	internal void 삾(RenderPass pass)
	{
		RenderContext context = pass.GetSurface();
		ScanContext segments = pass.GetScan();
		GridlinesAppearance painter = owner.GetGridlines();
		CellTextSegment.SegmentCollection collection = entries.GetSegments();
		IGlyphStore saved = ((!(collection != null)) ? null : collection.쀉(pass));
		this.SetSurface(context, true);
		for (int i = 0; i < entries.GetCount(); i++)
		{
			ILayoutBlock entry = entries.GetItem(i);
			entry.DrawBlock(context, segments);
			// After each entry is drawn, the gridline painter receives that entry's outer bounds.
			painter.뽔(pass, entry.GetOuterBounds());
		}
		this.ResetSurface(context, true);
		collection?.뽔(saved);
	}

	private void ScrollEntries(RenderPass pass)
	{
		ViewTracker scroll = pass.GetLayout().Tracker();
		RenderContext context = pass.GetSurface();
		int num = scroll.GetRowTracker().GetOffset();
		int num2 = scroll.GetColumnTracker().GetOffset();
		GridRect result = default(GridRect);
		// The returned bool is ignored; result keeps its default if nothing is filled in.
		scroll.TryGetRange(ref result, false, false);
		int num3 = 0;
		int num4 = 0;
		int i = entries.GetCount();
		for (; num3 < i; num3++)
		{
			ILayoutBlock entry = entries.GetItem(num3);
			// Entries overlapping the visible range are moved by the column and row offsets and
			// shifted down over any removed slots. For example, with [A keep, B drop, C keep], C
			// moves to index 1 and its old slot is set to null.
			if (result.Intersects(entry.GetAnchorRow(), ((ICellLayoutItem)entry).GetItemColumn(), entry.쵸(), entry.츭()))
			{
				entry.MoveItem(num2, num);
				if (num4 > 0)
				{
					int index = num3 - num4;
					entries.SetItem(index, entry);
					entries.SetItem(num3, (ILayoutBlock)null);
				}
			}
			else
			{
				// A dropped entry gives its glyphs back to the segment store in compact mode and
				// otherwise removes its UI elements.
				if (context.IsCompact())
				{
					((ICellLayoutItem)entry).ReleaseItemGlyphs((IGlyphStore)entries.GetSegments());
				}
				else
				{
					entry.GetEntry().RemoveUIElements(context, (UIElementsMode)3);
				}
				num4++;
			}
		}
		// The removed count equals the number of slots left behind at the end, so cutting that
		// many from i-num4 keeps the list dense.
		entries.RemoveBlocks(i - num4, num4);
	}

	/// <summary>
	/// When the dirty set is the whole sheet, all entries are dropped at once. Otherwise an entry is
	/// removed if it lies outside the visible rectangle or overlaps a dirty region.
	/// </summary>
	private void RemoveStaleEntries(RenderPass pass)
	{
		AreaList dirty = pass.GetInvalidationTracker().InvalidRanges();
		if (dirty.IsEntireSheet())
		{
			entries.Reset(0);
			return;
		}
		RenderContext context = pass.GetSurface();
		GridRect result = default(GridRect);
		pass.GetLayout().GetVisibleRange(ref result, SheetViewLayout.Axis.View);
		int num = 0;
		int num2 = 0;
		int i = entries.GetCount();
		for (; num < i; num++)
		{
			ILayoutBlock entry = entries.GetItem(num);
			int num3 = entry.GetAnchorRow();
			int num4 = ((ICellLayoutItem)entry).GetItemColumn();
			int num5 = entry.쵸();
			int num6 = entry.츭();
			if (!result.Intersects(num3, num4, num5, num6) || dirty.Intersects(num3, num4, num5, num6))
			{
				if (context.IsCompact())
				{
					((ICellLayoutItem)entry).ReleaseItemGlyphs((IGlyphStore)entries.GetSegments());
				}
				else
				{
					entry.GetEntry().RemoveUIElements(context, (UIElementsMode)3);
				}
				num2++;
			}
			else if (num2 > 0)
			{
				int index = num - num2;
				entries.SetItem(index, entry);
				entries.SetItem(num, (ILayoutBlock)null);
			}
		}
		entries.RemoveBlocks(i - num2, num2);
	}
}
