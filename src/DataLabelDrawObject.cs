using System;
using System.Globalization;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Text block for a chart label that can be selected. Subclasses choose the selection kind and may
/// supply the chart format used when painting.
/// </summary>
internal abstract class DataLabelDrawObject : TextBlock.GlyphBlock, ISelectable
{
    protected abstract ChartElementKind SelectionKind { get; }

    internal void Init(ITextFrame textFrame, int xm, TextFormatFlags alignments)
    {
        base.Initialize();
        LoadTextFrame(textFrame);
        Init(xm, alignments);
    }

    internal void Init(IFont font, string txt, int xm, TextFormatFlags alignments)
    {
        base.Initialize();
        LoadFont(font);
        SetText(txt);
        Init(xm, alignments);
    }

    /// <summary>
    /// Sets up alignment and wrapping for every Init overload. The element is centred horizontally,
    /// aligned to the top, and uses the given orientation.
    /// </summary>
    void Init(int xm, TextFormatFlags alignments)
    {
        SetHorizontalAlignment(HAlign.Center);
        SetVerticalAlignment(VAlign.Top);
        SetRotation(xm);

        bool smallRotation = HasSmallRotation(), autoRotation = IsAutoRotation();

        bool wordWrap = false;
        bool autoSize = (alignments & TextFormatFlags.AutoSize) != 0;
        // An explicit WordWrap flag always wraps. ShrinkToFit wraps only when the text has a break
        // point, which is whitespace or a dash. Text with no break point can grow only if AutoSize
        // is also set.
        if ((alignments & TextFormatFlags.WordWrap) != 0)
            wordWrap = true;
        else if ((alignments & TextFormatFlags.ShrinkToFit) != 0)
        {
            string s = Text();
            for (int i = 0; !wordWrap && i < s.Length; i++)
            {
                char c = s[i];
                if (Char.IsWhiteSpace(c))
                    wordWrap = true;
                else if (WorkbookCulture.GetCharCategory(c) == UnicodeCategory.DashPunctuation)
                    wordWrap = true;
            }

            if (!wordWrap && (alignments & TextFormatFlags.식) != 0)
                autoSize = true;
        }
        // A small or automatic rotation forces wrapping even when no flag asked for it. AutoText,
        // however, reflects only the flag-driven wrap.
        bool autoText = wordWrap || smallRotation || autoRotation;
        // The seven options in the V0 twin's order (ChartElement.ApplyTextFrame: fixed width, fixed
        // height, overflow, shrink, clip, auto-scale, word wrap). A, B, C and M are
        // certain; G, H, I follow the bit order after C (guess; cells set I
        // off, as text that does not scale with the chart).
        SetOptionA(autoText);
        SetOptionB(autoText);
        // Overflow stays on for text that does not wrap, or when auto-size was requested.
        SetOptionC(!autoText || autoSize);
        SetOptionG((alignments & TextFormatFlags.삾) != 0);
        SetOptionH((alignments & TextFormatFlags.셳) != 0);
        SetOptionI((alignments & TextFormatFlags.숨) == 0);
        SetOptionM(wordWrap);
    }

    internal void Init(RenderContext obj, ScanContext matrix, float width1000, float height1000)
    {
        if (IsOptionA())
        {
            SetTopSpread(width1000);
            SetTopValue(height1000);
        }
        // The width and height still need setting when there is no pre-measure, or when both
        // limits are zero.
        // V0 SetAutoFit(!HasLimits || both zero): auto size is TextBlock's own flag; the limits
        // test is taken as option B (fixed height, always equal to A for these labels; guess).
        SetAutoSize(!IsOptionB() || (width1000 == 0 && height1000 == 0));

        EnsureLayout(obj, matrix);

        // Outside option A, the size comes from the measured text. It is rounded up so fractional
        // extents are not cut off.
        if (!IsOptionA())
        {
            // LayoutElement bounds: w = column count, h = row count.
            SetColumnCount((int)Math.Ceiling(TopSpread()));
            SetRowCount((int)Math.Ceiling(TopValue()));
        }
    }

    internal void Init(
        RenderContext obj,
        ScanContext matrix,
        ITextFrame textFrame,
        int xm,
        float width1000,
        float height1000,
        TextFormatFlags alignments)
    {
        Init(textFrame, xm, alignments);
        Init(obj, matrix, width1000, height1000);
    }

    internal void Init(
        RenderContext obj,
        ScanContext matrix,
        IFont font,
        string text,
        int xm,
        float width1000,
        float height1000,
        TextFormatFlags alignments)
    {
        Init(font, text, xm, alignments);
        Init(obj, matrix, width1000, height1000);
    }

    internal virtual void Paint(ChartRenderState pass)
    {
        IChartFormat format;
        // Only the rendering phase paints; every other phase does nothing.
        if (pass.Phase != RenderPhase.Rendering)
            return;

        // The default GetChartFormat returns null, so a subclass painted through this overload
        // must override it.
        format = GetChartFormat();
        Paint(pass, format.Fill, format.Line);
    }

    internal void Paint(ChartRenderState pass, IFillFormat fill, ILineFormat defaultLine)
    {
        RenderContext surface = pass.Renderer;
        ScanContext matrix = pass.Target;
        RenderBrush drawFill = pass.CreateBrush(fill, GetPixelBox(), false);
        RenderPen drawLine = pass.CreatePen(defaultLine);
        Draw(surface, matrix, drawFill, drawLine);
    }

    internal override void Draw(RenderContext surface, ScanContext matrix)
    {
        // V0 twin: SetBuffered(false) before each direct render, so the label draws straight to
        // the target; V1's nearest flag is UIElement AddToDirty (guess).
        SetAddToDirty(false);
        base.Draw(surface, matrix);
    }
    
    internal override void Draw(RenderContext surface, ScanContext matrix, RenderBrush fill, RenderPen line)
    {
        SetAddToDirty(false);
        base.Draw(surface, matrix, fill, line);
    }

    protected virtual IChartFormat GetChartFormat() => null;

    ChartElementKind ISelectable.GetSelectionKind() => SelectionKind;

    void ISelectable.AddSelectionHandles(RenderContext context, SelectionHandles handles) => handles.Add(context, GetPixelBox(), HandleOptions.All, false);

    bool ISelectable.HitTest(int x, int y) => GetBounds().Contains(x, y);
}
