/*
 * Keeps the laid-out text of one row's cells for a grid renderer. CellBlockList holds the row's
 * items and owns the pooled glyph store their text indexes into. Each item is either a full
 * CellTextLayout or a light CellTextElement built from a measured layout's text. Begin makes the
 * list the scan context's primary collector and End clears it, so AddLayout, CreateLayout and
 * Render need to run between them; Render wraps itself in that pair. Update shifts or trims items
 * when the visible columns scroll, Refresh asks each item whether its text changed, and Render
 * draws the items and reports spilling ones to the gridlines.
 */
using System;

class CellTextElement : ICellLayoutItem, TextCollector
{
    /// <summary>
    /// The list stores the items, and its glyphs field is the store their text segments point into,
    /// so an item's glyphs are released and copied back through this list's IGlyphStore.
    /// </summary>
    internal class CellBlockList : FastList<ICellLayoutItem>, IGlyphStore, IStorageRelocator, ICellBlock
    {
        /// <summary>
        /// Pooled glyph entries for the row: AddGlyph grows runs, ReleaseRun frees them and
        /// ResetAllocation drops them all at once.
        /// </summary>
        FreeListArray<CharacterInfo, GlyphStoreLimits> glyphs;
        /// <summary>
        /// Set by Begin and cleared to null by End; AddLayout, CreateLayout, Render and MoveItems
        /// read it and need it set.
        /// </summary>
        ScanContext cache;
        internal CellBlockList()
        {
            glyphs.ResetAllocation();
        }
        /// <summary>
        /// On an empty list the column properties return -1 and the element ones null; otherwise
        /// they read the first and last slots, not a minimum or maximum over all items.
        /// </summary>
        internal int FirstColumn { get { return this.GetCount() <= 0 ? -1 : this.GetItem(0).GetItemColumn(); } }
        internal int LastColumn { get { return this.GetCount() <= 0 ? -1 : this.GetItem(this.GetCount() - 1).GetItemColumn(); } }
        internal ICellLayoutItem FirstElement { get { return this.GetCount() <= 0 ? null : this.GetItem(0); } }
        internal ICellLayoutItem LastElement { get { return this.GetCount() <= 0 ? null : this.GetItem(this.GetCount() - 1); } }

        ScanContext Cache { get { return this.cache; } set { this.cache = value; } }

        /// <summary>
        /// Reconciles the items with a horizontal scroll reported by the column tracker. A negative
        /// offset drops items left of the new start column, a positive one drops items right of the
        /// new end column, and zero trims to the layout's interval count. Kept items are moved by
        /// the offset, and dropped ones release their glyphs first so the pool can reuse them.
        /// </summary>
        internal void Update(RenderPass renderer)
        {
            // Begin runs before the early return, so the list stays the primary collector even
            // when nothing has moved.
            this.Begin(renderer);
            ViewTracker.AxisTracker tracker = renderer.GetLayout().Tracker().GetColumnTracker();
            if (!tracker.HasMoved()) return;

            int first = tracker.GetCurrentStart();
            int last = tracker.GetCurrentEnd();
            int delta = tracker.GetOffset();

            int kept;
            int index;
            // Example: items at columns 3, 4, 5, 6 with first 5. Items 3 and 4 are released and
            // nulled, 5 and 6 are copied down into slots 0 and 1 and moved, kept ends at 2, and
            // RemoveRange(2, 2) drops the tail.
            if (delta < 0)
            {
                kept = 0;
                for (index = 0; index < this.GetCount(); index++)
                {
                    ICellLayoutItem element = this.GetItem(index);
                    if (element.GetItemColumn() >= first)
                    {
                        int target = kept++;
                        ICellLayoutItem moved = this.GetItem(target);
                        // When the target slot already holds this element, nothing is copied;
                        // otherwise the element moves down and its old slot is nulled so the
                        // trailing range can be removed.
                        if (!object.ReferenceEquals(moved, element))
                        {
                            moved = element;
                            this.SetItem(target, element);
                            this.SetItem(index, null);
                        }
                        moved.MoveItem(delta, 0);
                    }
                    else
                    {
                        element.ReleaseItemGlyphs((IGlyphStore)this);
                        this.SetItem(index, null);
                    }
                }
                this.RemoveRange(kept, this.GetCount() - kept);
            }
            else if (delta > 0)
            {
                // Walking from the end keeps indices stable while nulling. Only the last removed
                // slots are dropped, so the items past last must be the trailing ones, as they are
                // when items run in ascending column order.
                index = this.GetCount() - 1;
                int removed = 0;
                for (; index >= 0; index--)
                {
                    ICellLayoutItem element = this.GetItem(index);
                    if (element.GetItemColumn() <= last)
                        element.MoveItem(delta, 0);
                    else
                    {
                        element.ReleaseItemGlyphs((IGlyphStore)this);
                        this.SetItem(index, null);
                        removed++;
                    }
                }
                this.RemoveRange(this.GetCount() - removed, removed);
            }
            else
            {
                // Example: 3 intervals and 5 items releases items 3 and 4 and removes them with
                // RemoveRange(3, 2); a count at or below the limit changes nothing.
                int limit = renderer.GetLayout().ColumnIntervals().GetCount();
                if (limit < this.GetCount())
                {
                    for (int i = limit; i < this.GetCount(); i++)
                    {
                        this.GetItem(i).ReleaseItemGlyphs((IGlyphStore)this);
                        this.SetItem(i, null);
                    }
                    this.RemoveRange(limit, this.GetCount() - limit);
                }
            }
        }

        /// <summary>
        /// Points the list at this pass's scan context and swaps the list in as primary collector,
        /// so glyphs collected from then on go into this list's store.
        /// </summary>
        internal void Begin(RenderPass renderer)
        {
            this.Cache = renderer.GetScan();
            this.Cache.SwapPrimaryCollector(this);
        }

        internal void End()
        {
            this.Cache.ClearPrimaryCollector();
            this.Cache = null;
        }

        /// <summary>
        /// Measures the layout with the scan source set to it. It then stores either the layout
        /// itself, when it needs a full layout, or a new CellTextElement carrying the cell's
        /// column, left, width, state flags and collected text.
        /// </summary>
        internal void AddLayout(RenderPass renderer, CellTextLayout layout, bool insert)
        {
            this.Cache.UseSource(layout);
            layout.Measure(renderer);
            ICellLayoutItem element;
            if (layout.NeedsFullLayout())
            {
                renderer.ReleaseSecondaryElement();
                element = layout;
            }
            else
            {
                RenderContext context = renderer.GetSurface();
                CellTextElement text = new CellTextElement();
                text.Column = layout.GetCellColumn();
                text.Left = ((LayoutElement)layout).GetLeft();
                text.Width = ((LayoutElement)layout).GetWidth();
                text.Flags = layout.GetStateFlags();
                // The new element is passed as the text collector; its TextCollector.Add keeps the
                // segment, offsets and clip flag.
                layout.CollectText(context, this.Cache, text);
                element = text;
            }
            // When insert is set, items for columns before the renderer's current column go in at
            // the renderer's next sequence position; all others are appended.
            if (insert && element.GetItemColumn() < renderer.CurrentColumn())
                this.Insert(renderer.NextSequence(), element);
            else
                this.Add(element);
        }

        /// <summary>
        /// Puts the element at index and moves the later ones up by one.
        /// </summary>
        void Insert(int index, ICellLayoutItem element)
        {
            // Example: [A,B,C] with index 1. Add gives [A,B,C,X], Array.Copy moves two items to
            // give [A,B,B,C], and the write gives [A,X,B,C]. An index above the old count makes
            // the copy length negative, and Array.Copy throws.
            this.Add(element);
            ICellLayoutItem[] items = this.GetItems();
            Array.Copy(items, index, items, index + 1, this.GetCount() - 1 - index);
            items[index] = element;
        }

        /// <summary>
        /// Makes the renderer's primary layout the scan source before returning it, so MoveItems
        /// copies that layout's glyphs too when the table relocates.
        /// </summary>
        internal CellTextLayout CreateLayout(RenderPass renderer, int row)
        {
            CellTextLayout layout = renderer.GetPrimaryElement();
            this.Cache.UseSource(layout);
            return layout;
        }

        internal bool Refresh(RenderPass renderer, int row, int top, int height)
        {
            bool changed = false;

            ScanContext glyphCache = renderer.GetScan();
            // This list is the secondary store for the whole loop (its elements' glyphs live here,
            // while a rebuilt layout writes into the primary one), cleared after it even when the
            // loop exits early.
            glyphCache.UseSecondaryCollector(this);
            // The loop stops at the first item that reports a change, since one true already
            // decides the result.
            for (int i = 0; i < this.GetCount(); i++)
            {
                if (this.GetItem(i).RefreshItem(renderer, row, top, height))
                {
                    changed = true;
                    break;
                }
            }
            glyphCache.ClearSecondaryCollector();

            return changed;
        }

        internal void Move(int dx, int dy)
        {
            for (int i = 0; i < this.GetCount(); i++)
                this.GetItem(i).MoveItem(dx, dy);
        }

        /// <summary>
        /// Draws items only when the pass is a full redraw. Spilling items skip the invalid-range
        /// check, and their bounds always go to the gridlines' 뽔 call, even when nothing is drawn.
        /// Other items are drawn only when the pass draws all or their cell lies in the invalid
        /// ranges.
        /// </summary>
        internal void Render(RenderPass renderer, int top, int height)
        {
            this.Begin(renderer);

            RenderContext context = renderer.GetSurface();
            GridlinesAppearance clip = renderer.GetOwner().GetGridlines();
            AreaList visible = renderer.InvalidRanges();

            bool draw = renderer.IsFullRedraw();
            bool drawAll;
            int drawTop;
            // For the two graphics states matched below, every item is drawn at top 0. Otherwise
            // items are drawn at the row's own top and filtered by the invalid ranges.
            switch(renderer.GetGraphicsState())
            {
            case (RenderPassState)2:
            case (RenderPassState)3:
                drawAll = true;
                drawTop = 0;
                break;
            default:
                drawAll = false;
                drawTop = top;
                break;
            }

            for (int i =0; i < this.GetCount(); i++)
            {
                ICellLayoutItem element = this.GetItem(i);
                if (element.ItemSpills())
                {
                    if (draw)
                    {
                        element.DrawItem(context, this.Cache, drawTop, height);
                    }
                    // These bounds use the row's top, not drawTop.
                    clip.뽔(renderer, element.GetItemBounds(top, height));
                }
                else if (draw)
                {
                    if (drawAll || visible.Contains(renderer.CurrentRow(), element.GetItemColumn()))
                        element.DrawItem(context, this.Cache, drawTop, height);
                }
            }

            this.End();
        }

        internal void Reset(int row)
        {
            // Items are dropped without releasing their glyphs one by one because the whole glyph
            // pool is reset right after.
            base.RemoveAll();
            glyphs.ResetAllocation();
        }

        bool IGlyphStore.KeepsGlyphs() { return true; }
        int ICellBlock.GetFirstColumn() { return this.FirstColumn; }
        int ICellBlock.GetLastColumn() { return this.LastColumn; }
        ICellLayoutItem ICellBlock.GetLastElement() { return this.LastElement; }
        int ICellBlock.GetCount() { return this.GetCount(); }
        ICellLayoutItem ICellBlock.GetItem(int index) { return this.GetItem(index); }

        /// <summary>
        /// Grows the run that starts at index to offset + 1 entries and writes the entry at
        /// position offset within it. Example: a run's third glyph has offset 2, so the run is
        /// sized to 3 and the entry lands at slot + 2. The run start from Resize is returned for
        /// the caller to keep.
        /// </summary>
        int IGlyphStore.AddGlyph(ref CharacterInfo entry, int index, int offset)
        {
            int slot = glyphs.Resize(index, offset, offset + 1, this);
            glyphs[slot + offset] = entry;
            return slot;
        }

        void IGlyphStore.GetGlyph(int index, out CharacterInfo entry)
        {
            entry = glyphs[index];
        }

        void IGlyphStore.GetGlyph(int index, out int codePoint, out double value)
        {
            CharacterInfo[] items = glyphs.Items;
            codePoint = items[index].CodePoint;
            value = items[index].NumericValue;
        }

        void IGlyphStore.GetGlyph(int index, out ushort charValue, out double value)
        {
            CharacterInfo[] items = glyphs.Items;
            charValue = items[index].CharValue;
            value = items[index].NumericValue;
        }

        void IGlyphStore.GetWidth(int index, out double value, out bool hasValue)
        {
            CharacterInfo[] items = glyphs.Items;
            value = items[index].NumericValue;
            hasValue = items[index].IsNumeric();
        }

        void IGlyphStore.ReleaseRun(int start, int count)
        {
            glyphs.Free(start, count);
        }

        int IGlyphStore.CopyRun(ref int start, ref int count, CharacterInfo[] items, int offset, int length, ref int position, int first, int last)
        {
            return glyphs.CopyBlock(ref start, ref count, items, offset, length, ref position, first, last, true);
        }

        /// <summary>
        /// Resize is handed this list, so relocation comes back here. Each item's glyphs are copied
        /// into entries, then the current scan source's, threading the next start through every
        /// call. The cast requires TItem to be CharacterInfo, and Cache must be set, so this works
        /// only between Begin and End.
        /// </summary>
        void IStorageRelocator.MoveItems<TItem, TTag>(ref FreeListArray<TItem, TTag> table, TItem[] items, int start, int count, ref int position, int first, int last)
        {
            CharacterInfo[] entries = (CharacterInfo[])(object)items;
            for (int i = 0; i < this.GetCount(); i++)
                start = this.GetItem(i).CopyItemGlyphs((IGlyphStore)this, entries, start, count, ref position, first, last);

            start = this.Cache.GetSource().CopyItemGlyphs((IGlyphStore)this, entries, start, count, ref position, first, last);
        }

        void ICellBlock.Reset(int row) { this.Reset(row); }
        void ICellBlock.UpdateItems(RenderPass renderer) { this.Update(renderer); }
        void ICellBlock.EndItems() { this.End(); }
        CellTextLayout ICellBlock.CreateItemLayout(RenderPass renderer, int row) { return this.CreateLayout(renderer, row); }
        /// <summary>
        /// This list answers the two As methods with itself as a block list and null as a layout
        /// list, which is how callers tell the concrete kind.
        /// </summary>
        CellTextLayout.CellLayoutList ICellBlock.AsLayoutList() { return null; }
        CellTextElement.CellBlockList ICellBlock.AsBlockList() { return this; }
        void ICellBlock.MoveItems(int dx, int dy) { this.Move(dx, dy); }
        bool ICellBlock.RefreshItems(RenderPass renderer, int row, int top, int height) { return this.Refresh(renderer, row, top, height); }
        void ICellBlock.RenderItems(RenderPass renderer, int top, int height) { this.Render(renderer, top, height); }
    }

    int column;
    int left;
    int width;
    䭪 flags;
    double offsetX;
    double offsetY;

    /// <summary>
    /// Text segment collected for the cell; its glyph runs live in the owning list's store, and
    /// Draw skips the element while it is empty.
    /// </summary>
    internal TextBlock.TextSegment evaluator;

    internal int Column { get { return this.column; } set { this.column = value; } }
    internal int Left { get { return this.left; } set { this.left = value; } }
    internal int Width { get { return this.width; } set { this.width = value; } }
    internal 䭪 Flags { get { return this.flags; } set { this.flags = value; } }
    internal bool HasOverflow { get { return (this.Flags & 䭪.쀉) != 0; } }
    internal bool IsFormula { get { return (this.Flags & 䭪.윛) != 0; } }
    internal double OffsetX { get { return this.offsetX; } set { this.offsetX = value; } }
    internal double OffsetY { get { return this.offsetY; } set { this.offsetY = value; } }
    internal bool Spills { get { return this.SpillsLeft || this.SpillsRight; } }
    internal bool SpillsLeft { get { return (this.Flags & 䭪.숨) != 0; } }
    internal bool SpillsRight { get { return (this.Flags & 䭪.셳) != 0; } }
    /// <summary>
    /// The setter sets or clears only the Clip bit and leaves the other flag bits as they are.
    /// </summary>
    internal bool Clipped { get { return (this.Flags & 䭪.Clip) != 0; } set { this.Flags = value ? (this.Flags | 䭪.Clip) : (this.Flags & ~(䭪.Clip)); } }
    /// <summary>
    /// The rectangle uses the element's own Left and Width with the caller's top and height, since
    /// the element stores no vertical position.
    /// </summary>
    internal IntRect GetBounds(int top, int height) { return new IntRect(this.Left, top, this.Width, height); }

    /// <summary>
    /// For formula cells, re-evaluates the current value and lays its text out again. It returns
    /// true when the new text differs, so the whole row is redone, and otherwise returns true only
    /// if the renderer marks this row as changed.
    /// </summary>
    internal bool Refresh(RenderPass renderer, int row, int top, int height)
    {
        if (this.IsFormula)
        {
            // The value is looked up by row and this element's column; cells without a formula go
            // straight to the band check.
            SpreadsheetGear.Advanced.Cells.IValue value = renderer.GetValues()[row, this.Column];
            if (value != null && value.HasFormula)
            {
                SpreadsheetGear.IRange range = renderer.GetCellRange()[row, this.Column];

                // The primary layout is given this cell's position and bounds before alignment and
                // text layout run on it.
                CellTextLayout layout = renderer.GetPrimaryElement();
                layout.SetCell(row, this.Column);
                layout.SetBounds(this.Left, top, this.Width, height);

                layout.ApplyAlignment(renderer, range, value);

                layout.LayoutText(renderer, range);

                // The rebuilt text's glyphs are in the primary store and this element's in the
                // secondary one (this row's list); a mismatch means the text changed.
                ScanContext cache = renderer.GetScan();
                IGlyphStore primary = cache.GetPrimaryCollector(), secondary = cache.GetSecondaryCollector();
                if (!layout.GetFirstSegment().Matches(primary, secondary, ref evaluator))
                    return true;
            }
        }
        return renderer.GetInvalidationTracker().InBand(row);
    }

    /// <summary>
    /// Only Left is stored, so dy has no effect; the vertical position comes from the top passed to
    /// Draw and GetBounds.
    /// </summary>
    internal virtual void Move(int dx, int dy)
    {
        this.Left = this.Left + dx;
    }

    /// <summary>
    /// Text is placed at Left + OffsetX and top + OffsetY and read from the scan context's primary
    /// collector, which Render's Begin sets to the owning list. A clipped element limits drawing to
    /// its bounds and resets the clip afterwards.
    /// </summary>
    internal void Draw(RenderContext context, ScanContext cache, int top, int height)
    {
        if (!evaluator.IsEmpty)
        {
            if (this.Clipped)
                context.SetClip(this.GetBounds(top, height));

            evaluator.Draw(context, cache.GetPrimaryCollector(), this.Left + this.OffsetX, top + this.OffsetY);

            if (this.Clipped)
                context.ResetClip();
        }
    }

    int ICellLayoutItem.GetItemColumn() { return this.Column; }
    bool ICellLayoutItem.HasItemOverflow() { return this.HasOverflow; }
    bool ICellLayoutItem.ItemSpills() { return this.Spills; }
    IntRect ICellLayoutItem.GetItemBounds(int top, int height) { return this.GetBounds(top, height); }
    bool ICellLayoutItem.RefreshItem(RenderPass renderer, int row, int top, int height) { return this.Refresh(renderer, row, top, height); }
    void ICellLayoutItem.MoveItem(int dx, int dy) { this.Move(dx, dy); }
    void ICellLayoutItem.DrawItem(RenderContext context, ScanContext cache, int top, int height) { this.Draw(context, cache, top, height); }
    void ICellLayoutItem.ReleaseItemGlyphs(IGlyphStore store) { evaluator.ReleaseGlyphs(store); }
    int ICellLayoutItem.CopyItemGlyphs(IGlyphStore store, CharacterInfo[] items, int start, int count, ref int position, int first, int last) { return evaluator.CopyGlyphs(store, items, start, count, ref position, first, last); }

    /// <summary>
    /// The clip argument is stored through Clipped, so only the Clip flag bit changes.
    /// </summary>
    void TextCollector.Add(TextBlock.TextSegment segment, double offsetX, double offsetY, bool clip)
    {
        this.evaluator = segment;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
        this.Clipped = clip;
    }
}
