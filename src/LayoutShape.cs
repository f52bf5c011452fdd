/*
 * Represents a header shape: a rectangle that fills, draws its collected text and outlines itself,
 * exposed to HeaderLayout through HeaderItem. Text arrives through TextCollector.Add as a segment
 * plus an anchor relative to the rectangle's top-left corner. LayoutShapeList holds the shapes for
 * HeaderLayout and also acts as the glyph store whose indexes those segments use, so shapes and
 * glyphs are cleared together.
 */
using System.Runtime.CompilerServices;

internal class LayoutShape : TextCollector, HeaderLayout.HeaderItem
{
    private IntRect rect;
    private int offsetX;
    private int offsetY;
    private double anchorX;
    private double anchorY;
    /// <summary>
    /// Most recent segment passed to Add, drawn by DrawShape when it is not empty.
    /// </summary>
    private TextBlock.TextSegment run;

    [SpecialName]
    internal int Left() => rect.GetLeft();

    [SpecialName]
    internal void SetLeft(int value) => rect.SetLeft(value);

    [SpecialName]
    internal int Top() => rect.GetTop();

    [SpecialName]
    internal void SetTop(int value) => rect.SetTop(value);

    [SpecialName]
    internal int Width() => rect.GetWidth();

    [SpecialName]
    internal void SetWidth(int value) => rect.SetWidth(value);

    [SpecialName]
    internal int Height() => rect.GetHeight();

    [SpecialName]
    internal void SetHeight(int value) => rect.SetHeight(value);

    [SpecialName]
    internal int Bottom() => rect.GetBottom();

    [SpecialName]
    internal int Right() => rect.GetRight();

    [SpecialName]
    internal IntRect Rect() => rect;

    [SpecialName]
    internal int OffsetX() => offsetX;

    [SpecialName]
    internal void SetOffsetX(int value) => offsetX = value;

    [SpecialName]
    internal int OffsetY() => offsetY;

    [SpecialName]
    internal void SetOffsetY(int value) => offsetY = value;

    [SpecialName]
    internal double AnchorX() => anchorX;

    [SpecialName]
    internal void SetAnchorX(double value) => anchorX = value;

    [SpecialName]
    internal double AnchorY() => anchorY;

    [SpecialName]
    internal void SetAnchorY(double value) => anchorY = value;

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemOffsetY() => OffsetY();

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemOffsetX() => OffsetX();

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemLeft() => Left();

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemRight() => Right();

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemTop() => Top();

    [SpecialName]
    int HeaderLayout.HeaderItem.GetItemBottom() => Bottom();

    [SpecialName]
    IntRect HeaderLayout.HeaderItem.GetItemRect() => Rect();

    internal void DrawShape(RenderContext context, ScanContext measurer, RenderBrush fill, RenderPen pen)
    {
        int left = Left();
        int top = Top();
        int width = Width();
        int height = Height();
        // Fill goes first and the outline last, so the text lies between them and the border stays
        // on top.
        context.FillBox(fill, left, top, width, height);
        // The glyphs of the run were collected into the scan's primary collector (the shape list,
        // HeaderLayout.AddStaticShape), where the segment's glyph indexes point.
        if (!run.IsEmpty)
            run.Draw(context, measurer.GetPrimaryCollector(), left + AnchorX(), top + AnchorY());
        context.DrawBox(pen, left, top, width, height);
    }

    internal void SetOffset(int x, int y)
    {
        SetOffsetX(x);
        SetOffsetY(y);
    }

    internal void SetRect(IntRect value)
    {
        rect = value;
    }

    /// <summary>
    /// Each call overwrites the segment and anchors, so a shape keeps only the latest text it was
    /// given; DrawShape draws it at Left()/Top() plus these anchors.
    /// </summary>
    void TextCollector.Add(TextBlock.TextSegment segment, double x, double y, bool clipped)
    {
        run = segment;
        SetAnchorX(x);
        SetAnchorY(y);
    }

    void HeaderLayout.HeaderItem.SetItemRect(IntRect value)
    {
        SetRect(value);
    }

    [SpecialName]
    LayoutShape HeaderLayout.HeaderItem.AsLayoutShape() => this;

    [SpecialName]
    CellTextLayout HeaderLayout.HeaderItem.AsCellLayout() => null;

    /// <summary>
    /// Holds the shapes of one header layout plus every glyph collected for their text; the glyph
    /// indexes in their segments refer to positions in glyphs.
    /// </summary>
    internal class LayoutShapeList : FastList<LayoutShape>, IGlyphStore, HeaderLayout.HeaderCollection
    {
        private ValueList<CharacterInfo> glyphs;

        internal LayoutShapeList()
        {
            glyphs.SetEmpty();
        }

        internal void Clear()
        {
            // Both are emptied together so glyph indexes restart at 0 for the shapes collected
            // next.
            RemoveAll();
            glyphs.Clear();
        }

        internal void ClearAt(int index)
        {
            Clear();
        }

        [SpecialName]
        bool IGlyphStore.KeepsGlyphs() => false;

        [SpecialName]
        int HeaderLayout.HeaderCollection.GetItemCount() => GetCount();

        [SpecialName]
        HeaderLayout.HeaderItem HeaderLayout.HeaderCollection.GetHeaderItem(int index) => GetItem(index);

        int IGlyphStore.AddGlyph(ref CharacterInfo glyph, int index, int mode)
        {
            // Appends every glyph; with mode 0 it returns the new slot, such as 4 when 4 glyphs
            // were already stored, and otherwise returns the index the caller passed in.
            glyphs.Push(glyph);
            if (mode != 0)
                return index;
            return glyphs.Count - 1;
        }

        void IGlyphStore.GetGlyph(int index, out CharacterInfo glyph)
        {
            glyph = glyphs[index];
        }

        void IGlyphStore.GetGlyph(int index, out int charIndex, out double advance)
        {
            // These GetGlyph and GetWidth overloads read the glyph at index straight from the
            // backing array: CodePoint, CharValue, NumericValue as the advance, and whether it is
            // whitespace.
            CharacterInfo[] buffer = glyphs.AllItems;
            charIndex = buffer[index].CodePoint;
            advance = buffer[index].NumericValue;
        }

        void IGlyphStore.GetGlyph(int index, out ushort glyphId, out double advance)
        {
            CharacterInfo[] buffer = glyphs.AllItems;
            glyphId = buffer[index].CharValue;
            advance = buffer[index].NumericValue;
        }

        void IGlyphStore.GetWidth(int index, out double advance, out bool isSpace)
        {
            CharacterInfo[] buffer = glyphs.AllItems;
            advance = buffer[index].NumericValue;
            isSpace = buffer[index].IsWhitespace();
        }

        void IGlyphStore.ReleaseRun(int start, int length)
        {
        }

        int IGlyphStore.CopyRun(ref int start, ref int end, CharacterInfo[] buffer, int offset, int count, ref int position, int flags, int limit)
        {
            return -1;
        }

        /// <summary>
        /// Goes through ClearAt, which empties both the shapes and the glyphs.
        /// </summary>
        void HeaderLayout.HeaderCollection.Reset(int count)
        {
            ClearAt(count);
        }

        [SpecialName]
        LayoutShapeList HeaderLayout.HeaderCollection.AsShapeList() => this;

        [SpecialName]
        CellTextLayout.CellLayoutList HeaderLayout.HeaderCollection.AsCellLayoutList() => null;
    }
}

/// <summary>
/// Receives the laid-out text of a text element (TextBlock.CollectText): its first segment and the
/// text origin relative to the element's top-left corner, and whether the text needs clipping.
/// Declared by no build under a readable name; written from its two sides (TextBlock.CollectText
/// calls Add, LayoutShape keeps the segment; the readable copies CellText/SimpleCellText name the
/// same callback ITextReceiver.SetText(segment, offsetX, offsetY, clip)).
/// </summary>
internal interface TextCollector
{
    void Add(TextBlock.TextSegment segment, double x, double y, bool clipped);
}
