/*
 * Base for chart text elements laid out as a cell. Text comes from a text frame, or from a font
 * plus a string. Layout options then decide the fixed size, wrapping and overflow, and ApplyBounds
 * renders the cell to measure or place it. The ...At methods combine both steps. The background is
 * drawn from the element's Format only during a render command, and the IChartPainter members make
 * the element hit-testable and selectable by its Bounds.
 */
using System;
using System.Globalization;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal abstract class ChartElement : CellLayout.BufferedCellLayout, IChartPainter
{
    internal void ApplyTextFrame(ITextFrame textFrame, int orientation, TextLayoutOptions options)
    {
        base.BeginLayout();
        SetTextFrame(textFrame);
        ApplyOptions(orientation, options);
    }

    internal void ApplyFont(SpreadsheetGear.IFont font, string text, int orientation, TextLayoutOptions options)
    {
        base.BeginLayout();
        SetFont(font);
        SetText(text);
        ApplyOptions(orientation, options);
    }

    /// <summary>
    /// Text is centered horizontally and top-aligned. WrapText forces wrapping. With
    /// WrapIfBreakable, wrapping is chosen when the content has any whitespace or dash character:
    /// North-West wraps, while Revenue does not and then overflows if OverflowIfUnbreakable is set.
    /// A wrapping element, or one already fixed in width or height, is fixed in both dimensions.
    /// Overflow is allowed when the size is not fixed or overflow was requested.
    /// </summary>
    private void ApplyOptions(int orientation, TextLayoutOptions options)
    {
        SetHorizontalAlignment(SpreadsheetGear.HAlign.Center);
        SetVerticalAlignment(SpreadsheetGear.VAlign.Top);
        SetOrientation(orientation);
        bool fixedWidth = this.HasFixedWidth;
        bool fixedHeight = this.HasFixedHeight;
        bool wrap = false;
        bool overflow = (options & TextLayoutOptions.AllowOverflow) != 0;
        bool fixedSize;
        if ((options & TextLayoutOptions.WrapText) != 0)
        {
            wrap = true;
        }
        else if ((options & TextLayoutOptions.WrapIfBreakable) != 0)
        {
            string content = base.Content;
            int index = 0;
            while (!wrap && index < content.Length)
            {
                char ch = content[index++];
                if (char.IsWhiteSpace(ch))
                {
                    wrap = true;
                }
                else if (CharInfo.GetCategory(ch) == UnicodeCategory.DashPunctuation)
                {
                    wrap = true;
                }
            }
            if (!wrap && (options & TextLayoutOptions.OverflowIfUnbreakable) != 0)
            {
                overflow = true;
            }
        }
        fixedSize = wrap | fixedWidth | fixedHeight;
        SetFixedWidth(fixedSize);
        SetFixedHeight(fixedSize);
        SetOverflow(!fixedSize | overflow);
        SetShrink((options & TextLayoutOptions.Shrink) != 0);
        SetClip((options & TextLayoutOptions.Clip) != 0);
        // NoAutoScale turns auto-scaling off; without that flag it is on.
        SetAutoScale((options & TextLayoutOptions.NoAutoScale) == 0);
        SetWordWrap(wrap);
    }

    internal void ApplyBounds(RenderContext context, RenderTarget target, float limit, float angle)
    {
        // Limit and angle are stored only for a visible element.
        if (IsVisible)
        {
            SetLimit(limit);
            SetAngle(angle);
        }
        // Auto-fit is used when the element has no limits, or when both values are zero.
        SetAutoFit(!this.HasLimits || (limit == 0f && angle == 0f));
        RenderIfVisible(context, target);
        // An invisible element takes its size from the measured text, rounded up: a text width of
        // 42.3 gives 43.
        if (!IsVisible)
        {
            SetWidth((int)Math.Ceiling((double)this.TextWidth));
            SetHeight((int)Math.Ceiling((double)this.TextHeight));
        }
    }

    internal void ApplyTextFrameAt(RenderContext context, RenderTarget target, ITextFrame textFrame, int orientation, float limit, float angle, TextLayoutOptions options)
    {
        ApplyTextFrame(textFrame, orientation, options);
        ApplyBounds(context, target, limit, angle);
    }

    internal void ApplyFontAt(RenderContext context, RenderTarget target, SpreadsheetGear.IFont font, string text, int orientation, float limit, float angle, TextLayoutOptions options)
    {
        ApplyFont(font, text, orientation, options);
        ApplyBounds(context, target, limit, angle);
    }

    internal virtual void DrawBackground(ChartPainter painter)
    {
        IChartFormat format;
        DrawCommand command = painter.Command;
        // Only a render command paints the background; other commands return without reading
        // Format.
        if (command != DrawCommand.Render)
        {
            return;
        }
        format = this.Format;
        ApplyFillAndLine(painter, format.Fill, format.Line);
    }

    internal void ApplyFillAndLine(ChartPainter painter, IFillFormat fill, ILineFormat line)
    {
        RenderContext context = painter.Context;
        RenderTarget target = painter.Target;
        더 brush = painter.CreateFill(fill, Bounds, false);
        퉰 pen = painter.CreateLine(line);
        this.RenderWithFormat(context, target, brush, pen);
    }

    internal override void ApplyPlacement(RenderContext context, RenderTarget target)
    {
        // Buffering is switched off before delegating to the base cell rendering, here and in
        // RenderWithFormat.
        SetBuffered(false);
        base.RenderCell(context, target);
    }

    internal override void RenderWithFormat(RenderContext context, RenderTarget target, 더 brush, 퉰 pen)
    {
        SetBuffered(false);
        base.RenderWithFormat(context, target, brush, pen);
    }

    /// <summary>
    /// Returns null here. Elements with a background override it, since DrawBackground reads Fill
    /// and Line from it.
    /// </summary>
    protected virtual IChartFormat Format
    {
        get { return null; }
    }

    ChartElementType IChartPainter.ElementType
    {
        get { return this.HitType; }
    }

    void IChartPainter.DrawSelection(RenderContext context, SelectionPainter selection)
    {
        selection.DrawHandles(context, Bounds, HandleFlags.All, false);
    }

    /// <summary>
    /// Hit-testing is a plain check of the point against the element's Bounds.
    /// </summary>
    bool IChartPainter.HitTest(int x, int y)
    {
        return Bounds.Contains(x, y);
    }

    protected ChartElement()
    {
    }
}
