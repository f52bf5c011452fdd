/*
 * Holds a cell's text together with its own box, row and column, and draws it as a filled box,
 * then the text, then a border. SimpleCellBlockList keeps these entries alongside a flat glyph
 * list that only grows. AddGlyph appends, Release does nothing and Merge is not supported, so
 * glyph space comes back only when ClearAll or Reset empties both lists together. Both types
 * answer the CellEntry interfaces with themselves for the simple-text accessor and null for the
 * layout one.
 */
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Drawing;

class SimpleCellText : ITextReceiver, CellEntry.IEntry
{
    internal class SimpleCellBlockList : ElementList<SimpleCellText>, IGlyphStore, CellEntry.IEntryCollection
    {
        ValueList<GlyphEntry> glyphs;

        internal SimpleCellBlockList()
        {
            glyphs.Initialize();
        }

        /// <summary>
        /// Entries and glyphs are cleared together, since the entries' segments index into this
        /// glyph list.
        /// </summary>
        internal void ClearAll()
        {
            this.Clear();
            glyphs.Clear();
        }

        internal void Reset(int row)
        {
            this.ClearAll();
        }

        bool IGlyphStore.SupportsMerge { get { return false; } }
        int CellEntry.IEntryCollection.Count { get { return this.Count; } }
        CellEntry.IEntry CellEntry.IEntryCollection.this[int index] { get { return this[index]; } }

        /// <summary>
        /// A run's glyphs are appended one after another. The first, at offset 0, returns its own
        /// index as the run start, and later ones return the start they were given. Example: with 5
        /// glyphs stored, offset 0 lands at 5 and returns 5; the next, offset 1 with index 5, lands
        /// at 6 and also returns 5.
        /// </summary>
        int IGlyphStore.AddGlyph(ref GlyphEntry entry, int index, int offset)
        {
            glyphs.Add(entry);
            return (offset == 0) ? (glyphs.Count - 1) : index;
        }

        void IGlyphStore.GetGlyph(int index, out GlyphEntry entry)
        {
            entry = glyphs.Get(index);
        }

        void IGlyphStore.GetCodePoint(int index, out int codePoint, out double value)
        {
            GlyphEntry[] items = glyphs.GetArray();
            codePoint = items[index].CodePoint;
            value = items[index].NumericValue;
        }

        void IGlyphStore.GetChar(int index, out ushort charValue, out double value)
        {
            GlyphEntry[] items = glyphs.GetArray();
            charValue = items[index].CharValue;
            value = items[index].NumericValue;
        }

        void IGlyphStore.GetValue(int index, out double value, out bool hasValue)
        {
            GlyphEntry[] items = glyphs.GetArray();
            value = items[index].NumericValue;
            hasValue = items[index].HasValue();
        }

        /// <summary>
        /// Nothing is freed here; space is reclaimed only when ClearAll empties the whole list.
        /// </summary>
        void IGlyphStore.Release(int start, int count) { }

        /// <summary>
        /// Reports -1 without copying anything, in line with SupportsMerge being false.
        /// </summary>
        int IGlyphStore.Merge(ref int start, ref int count, GlyphEntry[] items, int offset, int length, ref int position, int first, int last)
        {
            return -1;
        }

        void CellEntry.IEntryCollection.Reset(int row) { this.Reset(row); }
        SimpleCellText.SimpleCellBlockList CellEntry.IEntryCollection.SimpleBlocks { get { return this; } }
        CellLayout.CellLayoutList CellEntry.IEntryCollection.Layouts { get { return null; } }
    }

    헹 bounds;
    int row;
    int column;
    double offsetX;
    double offsetY;

    internal TextLayout.TextSegment evaluator;

    internal int Left { get { return this.bounds.숨(); } set { this.bounds.SetLeft(value); } }
    internal int Top { get { return this.bounds.삾(); } set { this.bounds.SetTop(value); } }
    internal int Width { get { return this.bounds.쎒(); } set { this.bounds.셳(value); } }
    internal int Height { get { return this.bounds.식(); } set { this.bounds.삾(value); } }
    internal int Right { get { return this.bounds.셳(); } }
    internal int Bottom { get { return this.bounds.쀉(); } }
    internal 헹 Bounds { get { return this.bounds; } }

    internal int Row { get { return this.row; } set { this.row = value; } }
    internal int Column { get { return this.column; } set { this.column = value; } }
    internal double OffsetX { get { return this.offsetX; } set { this.offsetX = value; } }
    internal double OffsetY { get { return this.offsetY; } set { this.offsetY = value; } }

    int CellEntry.IEntry.Column { get { return this.Column; } }
    int CellEntry.IEntry.Row { get { return this.Row; } }
    int CellEntry.IEntry.Left { get { return this.Left; } }
    int CellEntry.IEntry.Bottom { get { return this.Bottom; } }
    int CellEntry.IEntry.Top { get { return this.Top; } }
    int CellEntry.IEntry.Right { get { return this.Right; } }
    헹 CellEntry.IEntry.Bounds { get { return this.Bounds; } }

    /// <summary>
    /// Drawing order matters: the fill goes first, then the text, and the border last so it sits
    /// over the fill and any text reaching the edge.
    /// </summary>
    internal void Draw(RenderContext context, GlyphCache cache, FillStyle fill, LineStyle border)
    {
        int left = this.Left;
        int top = this.Top;
        int width = this.Width;
        int height = this.Height;
        context.FillBox(fill, left, top, width, height);

        // The text is placed at the box's left and top plus the stored offsets, with glyphs read
        // from the cache's active store.
        if (!evaluator.IsEmpty())
            evaluator.Draw(context, cache.GetActiveStore(), left + this.OffsetX, top + this.OffsetY);

        context.DrawBox(border, left, top, width, height);
    }

    internal void SetCell(int row, int column)
    {
        this.Row = row;
        this.Column = column;
    }

    internal void SetBounds(헹 bounds) { this.bounds = bounds; }

    /// <summary>
    /// Stores the collected segment and its offsets for Draw to use.
    /// </summary>
    void ITextReceiver.SetText(TextLayout.TextSegment segment, double offsetX, double offsetY, bool clip)
    {
        this.evaluator = segment;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
    }

    /// <summary>
    /// Like the block list, the entry answers SimpleText with itself and Layout with null, which is
    /// how callers tell the concrete kind.
    /// </summary>
    void CellEntry.IEntry.SetBounds(헹 bounds) { this.SetBounds(bounds); }
    SimpleCellText CellEntry.IEntry.SimpleText { get { return this; } }
    CellLayout CellEntry.IEntry.Layout { get { return null; } }
}
