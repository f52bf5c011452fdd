/*
 * Draws a cell's conditional-format decoration, which is a data bar, an icon, or both, laid out
 * against the host cell that ICellAlignment supplies. DrawStyle and DrawIcon only store the
 * requested bar style and icon state in renderers created on first use; the stored state clears
 * any cached geometry. Paint asks each renderer to lay itself out when nothing is cached, then
 * draws the bar first and the icon shapes over it. Geometry is kept relative to the cell's own
 * origin and shifted by the cell's position only for the duration of a draw. Icon geometry is
 * written in unit coordinates (0 to 1) and scaled into a square pixel box by the IconShape
 * subclasses, which also build their own fills and strokes.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The conditional-format decoration of a cell (V1 䥋, V0 sg_춦): its data bar and its icon set,
/// laid out against the host cell (ICellAlignment) and drawn under the cell text.
/// </summary>
internal partial class CellDecoration : UIElement.Appearance
{
    /// <summary>
    /// Flags of the host cell (V0 sg_춦.aba). VerticalOffset: in print state the decoration is also
    /// shifted by the cell's top (V0 aba.비, bit 1).
    /// </summary>
    [Flags]
    internal enum AlignmentFlags
    {
        None = 0,
        VerticalOffset = 1
    }
    /// <summary>
    /// The cell a decoration sits in (V0 sg_춦.abb; V1's cell CellTextLayout implements it).
    /// </summary>
    internal interface ICellAlignment
    {
        AlignmentFlags GetFlags();
        /// <summary>
        /// Layout reads only the width and height of this rectangle, while Paint reads its left and
        /// top as the drawing shift.
        /// </summary>
        IntRect GetBounds();
        HAlign GetHorizontalAlign();
        VAlign GetVerticalAlign();
    }
    /// <summary>
    /// Supplied once by the constructor and consulted on every layout and paint, so the decoration
    /// follows the cell's current bounds and alignment.
    /// </summary>
    private ICellAlignment cellFormat;
    /// <summary>
    /// Stays null until EnsureIconSet runs; HasIconSet tests exactly this null check.
    /// </summary>
    private IconSetRenderer iconSet;
    /// <summary>
    /// Stays null until EnsureDataBar runs; HasDataBar tests exactly this null check.
    /// </summary>
    private DataBarRenderer dataBar;

    internal CellDecoration(ICellAlignment format)
    {
        cellFormat = format;
    }
    internal DataBarRenderer DataBar()
    {
        return dataBar;
    }
    internal IconSetRenderer IconSet()
    {
        return iconSet;
    }
    internal bool HasDataBar()
    {
        return dataBar != null;
    }
    internal bool HasIconSet()
    {
        return iconSet != null;
    }
    /// <summary>
    /// Returns 0 when no icon renderer exists. Otherwise it returns the stored icon width, which
    /// IconSetRenderer.Layout uses as the icon size before it subtracts its margin.
    /// </summary>
    internal int IconSize()
    {
        if (!this.HasIconSet())
        {
            return 0;
        }
        return iconSet.IconLevel();
    }
    internal IntRect CellBounds()
    {
        return CellFormat().GetBounds();
    }
    internal ICellAlignment CellFormat()
    {
        return cellFormat;
    }
    internal AlignmentFlags RenderFlags()
    {
        return CellFormat().GetFlags();
    }
    internal HAlign HorizontalAlign()
    {
        return CellFormat().GetHorizontalAlign();
    }
    internal VAlign VerticalAlign()
    {
        return CellFormat().GetVerticalAlign();
    }
    /// <summary>
    /// The element kind: V0 sg_쥏.비 = 1, which UIElementKind does not name yet.
    /// </summary>
    internal override UIElementKind GetElementKind()
    {
        return (UIElementKind)1;
    }
    /// <summary>
    /// Resets the renderers but does not drop them, so HasDataBar and HasIconSet still report true
    /// afterwards. A reset renderer lays out and draws nothing until a new style or state is
    /// stored.
    /// </summary>
    internal void ClearStyles()
    {
        if (this.HasDataBar())
        {
            dataBar.ResetState();
        }
        if (this.HasIconSet())
        {
            iconSet.Reset();
        }
    }
    internal override void CopyFrom(UIElement other)
    {
        base.CopyFrom(other);
        // This assumes other is a 䥋. Any other type gives a null source, which fails
        // on the next call.
        CellDecoration source = other as CellDecoration;
        // When the source has no bar, the field is set to null rather than reset, so HasDataBar
        // ends up matching the source.
        if (source.HasDataBar())
        {
            // Reuses an existing renderer if there is one. Only the style is copied, and the
            // layout is computed again on the next paint against this decoration's own cell.
            EnsureDataBar().CopyFrom(source.dataBar);
        }
        else
        {
            dataBar = null;
        }
        // The icon follows the same rule as the bar: copy the state into a renderer created on
        // demand, or drop the renderer when the source has none.
        if (source.HasIconSet())
        {
            EnsureIconSet().CopyFrom(source.iconSet);
            return;
        }
        iconSet = null;
    }
    internal override void Reset()
    {
        ClearStyles();
    }
    /// <summary>
    /// Draws nothing itself. It wraps the icon and its size in a default icon state and hands them
    /// to DrawStyle, which stores them. The level argument becomes the state's width, which
    /// IconLevel later reads back as the icon size.
    /// </summary>
    internal void DrawIcon(RenderContext context, Icon icon, int level)
    {
        CellDataBar style = CellDataBar.Default;
        CellIconState state = CellIconState.Default;
        state.icon = icon;
        state.width = level;
        DrawStyle(context, ref style, ref state);
    }
    /// <summary>
    /// Only stores the style and state; Paint does the drawing. A bar that is not shown, or a state
    /// without an icon, leaves any previously stored renderer untouched, so an earlier bar or icon
    /// is kept rather than removed.
    /// </summary>
    internal void DrawStyle(RenderContext context, ref CellDataBar style, ref CellIconState state)
    {
        // Storing a style through SetStyle clears the bar's cached rectangle and axis, so the next
        // Draw lays the bar out again.
        if (style.IsShown())
        {
            EnsureDataBar().SetStyle(style);
        }
        if (state.HasIcon())
        {
            EnsureIconSet().SetState(state);
        }
    }
    /// <summary>
    /// Cached geometry is relative to the cell's origin and is shifted only inside Paint, so there
    /// is no stored position to move here.
    /// </summary>
    internal override void Offset(int dx, int dy)
    {
    }
    internal override void Paint(RenderContext context)
    {
        int offsetX = 0;
        int offsetY = 0;
        bool isolated = false;
        // The render pass state selects the shift. In the 삾 state x moves by the cell's left, and
        // y moves by its top only when the VerticalOffset flag is set. The Skip state shifts by
        // both. The 셳 state does not shift but isolates the drawing. Any other state draws at
        // cell-relative coordinates. Example: a cell at (100, 40) in the 삾 state with the flag
        // clear gives a shift of (100, 0).
        switch (context.GetGraphicsState(this))
        {
            case RenderPassState.삾:
                offsetX = CellBounds().GetLeft();
                if ((RenderFlags() & AlignmentFlags.VerticalOffset) != 0)
                {
                    offsetY = CellBounds().GetTop();
                }
                break;
            case RenderPassState.Skip:
                offsetX = CellBounds().GetLeft();
                offsetY = CellBounds().GetTop();
                break;
            case RenderPassState.셳:
                isolated = true;
                break;
        }
        if (isolated)
        {
            // The element, surface and group are set up before any shape is drawn so that the bar
            // and icon go into them; ResetSurface below pairs with this SetSurface.
            AddUIElement(context);
            SetSurface(context, true);
            context.BeginGroup();
        }
        // The bar is drawn before the icon, so the icon paints over the bar where the two overlap.
        if (this.HasDataBar())
        {
            dataBar.Draw(context, offsetX, offsetY);
        }
        if (this.HasIconSet())
        {
            iconSet.DrawShapes(context, offsetX, offsetY);
        }
        if (isolated)
        {
            ResetSurface(context, true);
        }
    }
    /// <summary>
    /// A bar whose start lies past its end grows from the right (V0 sg_좔.빏(), a method of the bar
    /// settings beside its fields; read as start &gt; end, guess).
    /// </summary>
    internal static bool IsReversed(CellDataBar style)
    {
        // Example: min 0.7 with max 0.2 gives true. Equal values give false, so a zero-length bar
        // is handled as a forward bar.
        return style.min > style.max;
    }
    internal static FloatRect ToRectF(IntRect rect)
    {
        // Gradient brushes take a float region, and this keeps the same left, top, width and
        // height as the integer rectangle.
        return new FloatRect(rect.GetLeft(), rect.GetTop(), rect.GetWidth(), rect.GetHeight());
    }
    /// <summary>
    /// Creates the renderer on first use and passes this decoration to it, because the renderer
    /// needs the cell's bounds and the current render pass state.
    /// </summary>
    private DataBarRenderer EnsureDataBar()
    {
        if (!this.HasDataBar())
        {
            dataBar = new DataBarRenderer(this);
        }
        return dataBar;
    }
    private IconSetRenderer EnsureIconSet()
    {
        if (!this.HasIconSet())
        {
            iconSet = new IconSetRenderer(this);
        }
        return iconSet;
    }
    /// <summary>
    /// Turns the style's min and max fractions into a bar rectangle and an optional vertical axis
    /// line, caches them relative to the cell origin, and draws them. The cache is empty after
    /// ResetState and is filled by Layout on the first Draw. It lasts until the next SetStyle,
    /// CopyFrom or ResetState.
    /// </summary>
    internal class DataBarRenderer
    {
        private CellDecoration owner;
        /// <summary>
        /// The filled bar in cell-relative pixels; a default rectangle means no layout has been
        /// done yet.
        /// </summary>
        private IntRect barBounds;
        /// <summary>
        /// The axis as the two end points of a vertical line, handed directly to DrawLine. It is
        /// empty when the style has no axis.
        /// </summary>
        private IntBounds barBorder;
        private CellDataBar barStyle;

        internal DataBarRenderer(CellDecoration decoration)
        {
            owner = decoration;
        }
        internal bool HasBorder()
        {
            return !barBorder.IsEmpty;
        }
        internal bool HasBarBounds()
        {
            return !barBounds.IsEmpty();
        }
        /// <summary>
        /// Layout uses this as its "already laid out" test. A layout that yields an empty rectangle
        /// and no axis is therefore computed again on every draw.
        /// </summary>
        internal bool HasFill()
        {
            return HasBorder() || HasBarBounds();
        }
        internal bool HasStyle()
        {
            return barStyle.IsShown();
        }
        internal void ResetState()
        {
            barBounds = default(IntRect);
            barBorder = IntBounds.Empty;
            barStyle = CellDataBar.Default;
        }
        /// <summary>
        /// The cached geometry is not copied, because it was measured against the source's cell
        /// rather than this owner's cell.
        /// </summary>
        internal void CopyFrom(DataBarRenderer source)
        {
            ResetState();
            barStyle = source.barStyle;
        }
        internal void SetStyle(CellDataBar style)
        {
            ResetState();
            barStyle = style;
        }
        /// <summary>
        /// The cached geometry is shifted in place for this draw and shifted back at the end, so
        /// the cache stays cell-relative between paints.
        /// </summary>
        internal void Draw(RenderContext context, int offsetX, int offsetY)
        {
            Layout(context);
            bool offset = offsetX != 0 || offsetY != 0;
            if (offset)
            {
                barBounds.Offset(offsetX, offsetY);
                barBorder.Offset(offsetX, offsetY);
            }
            if (HasBorder())
            {
                context.DrawLine(CreateAxisPen(context), barBorder);
            }
            // The size test skips degenerate bars, such as one whose min equals its max and so has
            // zero width.
            if (HasBarBounds() && barBounds.GetWidth() > 0 && barBounds.GetHeight() > 0)
            {
                context.FillArea(CreateFillBrush(context), barBounds);
                if (barStyle.hasBorder)
                {
                    // The outline is one pixel narrower and shorter than the fill. Example: a
                    // 50x13 bar is outlined as 49x12, and a bar only 1 pixel wide or tall shrinks
                    // to zero and gets no outline.
                    IntRect outline = barBounds;
                    int length = outline.GetWidth();
                    outline.SetWidth(length - 1);
                    length = outline.GetHeight();
                    outline.SetHeight(length - 1);
                    if (outline.GetWidth() > 0 && outline.GetHeight() > 0)
                    {
                        context.DrawOutline(CreateBorderPen(context), outline);
                    }
                }
            }
            if (offset)
            {
                barBounds.Offset(-offsetX, -offsetY);
                barBorder.Offset(-offsetX, -offsetY);
            }
        }
        private RenderPen CreateAxisPen(RenderContext context)
        {
            // The axis is drawn as a dashed line one unit wide in the style's axis colour.
            return context.CreateStyledPen(barStyle.axisColor, 1d, PenLineCap.Round, (LineJoinStyle)0, LineDashStyle.SysDash);
        }
        private RenderPen CreateBorderPen(RenderContext context)
        {
            return context.CreatePen(barStyle.borderColor);
        }
        private RenderBrush CreateFillBrush(RenderContext context)
        {
            // A solid fill in the bar colour is used unless the style asks for a gradient.
            Color fill = barStyle.barColor;
            if (barStyle.gradient)
            {
                // The gradient runs from the bar colour at stop 0 towards white at stop 1.25,
                // which lies past the end of the unit range.
                GradientBrushStop[] stops = new GradientBrushStop[] { new GradientBrushStop(fill, 0f), new GradientBrushStop(Colors.White, 1.25f) };
                // A reversed bar turns the gradient by 180 degrees, so the bar colour starts at
                // the edge the bar grows from.
                int angle = IsReversed(barStyle) ? 180 : 0;
                // V0: new sg_즧(unit rect, sg_풑.aob.빥 (pad, 4), degrees, sg_즧.xx.비 (absolute angle, 1)).
                GradientGeometry gradient = new GradientGeometry(new FloatRect(0f, 0f, 1f, 1f), 4, angle, 1);
                FloatRect region = ToRectF(barBounds);
                // The fit flag is false only in the owner's 삾 state. The bar region is passed as
                // both rectangles of the geometry data.
                bool fitToShape = context.GetGraphicsState(Owner()) != RenderPassState.삾;
                ShapeGeometry.Data area = new ShapeGeometry.Data(region, region, fitToShape);
                return context.CreateGradientBrush(ShapeFill.GradientPathKind.LINEAR, stops, gradient, area);
            }
            return context.CreateSolidBrush(fill, false);
        }
        private CellDecoration Owner()
        {
            return owner;
        }
        private void Layout(RenderContext context)
        {
            // Runs only when a style is shown and nothing is cached. Worked example for a 60x20
            // cell, min 0, max 0.5, no axis: barWidth = 60 - 4 + 1 = 57, barHeight = 17, start 0,
            // end 28.5, which gives left 2, right (int)30.5 = 30, top 2, bottom 19.
            if (HasStyle() && !HasFill())
            {
                int margin = 2;
                int axisTop = 1;
                IntRect cell = Owner().CellBounds();
                int cellWidth = cell.GetWidth();
                int cellHeight = cell.GetHeight();
                int barWidth = cellWidth - margin * 2 + 1;
                int barHeight = cellHeight - margin * 2 + 1;
                // min and max are fractions of the inner bar width, and they are scaled here
                // before the margin is added.
                double start = barWidth * barStyle.min;
                double end = barWidth * barStyle.max;
                bool showAxis = barStyle.hasAxis;
                bool reversed = IsReversed(barStyle);
                // A reversed bar swaps its ends so that left stays below right. Example: min 0.75
                // and max 0.25 on width 57 give start 14.25 and end 42.75, and so left 16 and
                // right 44.
                if (reversed)
                {
                    double swap = start;
                    start = end;
                    end = swap;
                }
                // The casts truncate towards zero, so the bar's fractional edges are dropped.
                int left = (int)(margin + start);
                int top = margin;
                int right = (int)(margin + end);
                int bottom = top + barHeight;
                if (showAxis)
                {
                    // The axis sits at the edge the bar grows from: the left edge of a forward
                    // bar, or the right edge of a reversed one. It runs from y 1 down to the full
                    // cell height.
                    int axisX = reversed ? right : left;
                    barBorder = new IntBounds(axisX, axisTop, axisX, cellHeight);
                    // A forward bar moves one pixel right so that its fill does not cover the axis
                    // line at its left edge. A reversed bar ends at the axis and is not moved.
                    if (!reversed)
                    {
                        left++;
                        right++;
                    }
                }
                // Clamping keeps the bar within the inner area even when min or max lies outside 0
                // to 1. Example: max 1.2 on width 57 gives end 68.4, and so right 70, which is
                // clamped to 2 + 57 = 59.
                left = Math.Max(left, margin);
                right = Math.Min(right, margin + barWidth);
                barBounds = IntRect.FromLTRB(left, top, right, bottom);
            }
        }
    }
    internal partial class IconSetRenderer
    {
        /// <summary>
        /// A fixed palette, assigned by the static constructor, that the icon builders pass in as
        /// fill, gradient-end and stroke colours.
        /// </summary>
        private static readonly Color Red;
        private static readonly Color PinkRed;
        private static readonly Color RedMid;
        private static readonly Color DarkRed;
        private static readonly Color PaleYellow;
        private static readonly Color Yellow;
        private static readonly Color DarkYellow;
        private static readonly Color PaleGreen;
        private static readonly Color Green;
        private static readonly Color DarkGreen;
        private static readonly Color LightRed;
        private static readonly Color DarkMaroon;
        private static readonly Color SteelBlue;
        private static readonly Color DeepBlue;
        private static readonly Color NavyBlue;
        private static readonly Color White2;
        private static readonly Color LightGray;
        private static readonly Color Silver;
        private static readonly Color Gray;
        private static readonly Color DarkGray;
        private static readonly Color Charcoal;
        private static readonly Color Black2;

        private CellDecoration owner;
        /// <summary>
        /// Shapes in paint order; each one later in the list draws over those before it.
        /// </summary>
        private List<IconShape> shapes;
        private CellIconState state;
        /// <summary>
        /// The icon's square box in cell-relative pixels. Layout sets it before building any shape,
        /// because each Add method reads it through Bounds.
        /// </summary>
        private IntRect bounds;
        /// <summary>
        /// Serves as the stroke width of every icon shape, and Layout also adds it to the edge
        /// margin.
        /// </summary>
        private int spacing;

        internal IconSetRenderer(CellDecoration decoration)
        {
            owner = decoration;
            shapes = new List<IconShape>();
        }
        private int ShapeCount()
        {
            return shapes.Count;
        }
        internal bool HasItems()
        {
            return ShapeCount() > 0;
        }
        internal Icon IconKind()
        {
            return state.icon;
        }
        /// <summary>
        /// Reads the stored width as an integer; Layout subtracts the margin from it to get the
        /// icon's side length.
        /// </summary>
        internal int IconLevel()
        {
            return (int)state.width;
        }
        internal bool IsSet()
        {
            return state.HasIcon();
        }
        internal void Reset()
        {
            shapes.Clear();
            bounds = default(IntRect);
            state = CellIconState.Default;
            spacing = 0;
        }
        internal void CopyFrom(IconSetRenderer source)
        {
            Reset();
            state = source.state;
        }
        internal void SetState(CellIconState newState)
        {
            Reset();
            state = newState;
        }
        /// <summary>
        /// The shift is applied to each shape just for its own draw and then undone, so the cached
        /// shapes stay cell-relative.
        /// </summary>
        internal void DrawShapes(RenderContext context, int offsetX, int offsetY)
        {
            Layout(context);
            bool offset = offsetX != 0 || offsetY != 0;
            for (int i = 0; i < ShapeCount(); i++)
            {
                IconShape shape = shapes[i];
                if (offset)
                {
                    shape.Offset(offsetX, offsetY);
                }
                shape.Draw(context);
                if (offset)
                {
                    shape.Offset(-offsetX, -offsetY);
                }
            }
        }
        private CellDecoration Owner()
        {
            return owner;
        }
        private int Spacing()
        {
            return spacing;
        }
        private IntRect Bounds()
        {
            return bounds;
        }
        private void Layout(RenderContext context)
        {
            // Runs only when an icon is set and no shapes are cached. Example: if the device
            // returns 2 and the level is 19, then size is 17, rounded down to 16, spacing is
            // max(round(0.64), 1) = 1, and margin becomes 3. In an 80x20 cell, right alignment
            // with bottom alignment gives x = 80 - 16 - 3 = 61 and y = 20 - 16 - 3 = 1.
            if (IsSet() && !HasItems())
            {
                // V0 asks the context's metrics object for 24 units in pixels (null metrics give 0);
                // V1's context holds only its device, and 24 is read as twips (guess).
                RenderDevice device = context.GetDevice();
                // With no device, the margin starts at 0 and only the spacing is added to it.
                int margin = device != null ? device.TwipsToPixelsX(24) : 0;
                int size = IconLevel() - margin;
                // Clearing the lowest bit rounds the size down to an even number: 17 becomes 16,
                // and 16 stays 16.
                size &= -2;
                // The stroke width is 4% of the icon size, rounded and at least 1. Example: a size
                // of 40 gives 1.6, which rounds to 2.
                spacing = Math.Max((int)Math.Round(size * 0.04), 1);
                IntRect cell = Owner().CellBounds();
                margin += spacing;
                int x;
                int y;
                HAlign horizontal = Owner().HorizontalAlign();
                // Centring ignores the margin. Every horizontal alignment other than Center and
                // Right places the icon at the left margin.
                switch (horizontal)
                {
                    case HAlign.Center:
                        x = (cell.GetWidth() - size) / 2;
                        break;
                    case HAlign.Right:
                        x = cell.GetWidth() - size - margin;
                        break;
                    default:
                        x = margin;
                        break;
                }
                VAlign vertical = Owner().VerticalAlign();
                // Every vertical alignment other than Top and Center places the icon against the
                // bottom margin.
                switch (vertical)
                {
                    case VAlign.Top:
                        y = margin;
                        break;
                    case VAlign.Center:
                        y = (cell.GetHeight() - size) / 2;
                        break;
                    default:
                        y = cell.GetHeight() - size - margin;
                        break;
                }
                bounds = new IntRect(x, y, size, size);
                // Each case appends its shapes in the order they are painted. An icon kind with no
                // case adds nothing, so HasItems stays false and this layout runs again on every
                // draw.
                switch (IconKind())
                {
                    case Icon.GrayUpArrow:
                        AddArrow(LightGray, Gray, DarkGray, 0d);
                        break;
                    case Icon.GrayUpInclineArrow:
                        AddArrow(LightGray, Gray, DarkGray, 45d);
                        break;
                    case Icon.GraySideArrow:
                        AddArrow(LightGray, Gray, DarkGray, 90d);
                        break;
                    case Icon.GrayDownInclineArrow:
                        AddArrow(LightGray, Gray, DarkGray, 135d);
                        break;
                    case Icon.GrayDownArrow:
                        AddArrow(LightGray, Gray, DarkGray, 180d);
                        break;
                    case Icon.GreenUpArrow:
                        AddArrow(PaleGreen, Green, DarkGreen, 0d);
                        break;
                    case Icon.YellowUpInclineArrow:
                        AddArrow(PaleYellow, Yellow, DarkYellow, 45d);
                        break;
                    case Icon.YellowSideArrow:
                        AddArrow(PaleYellow, Yellow, DarkYellow, 90d);
                        break;
                    case Icon.YellowDownInclineArrow:
                        AddArrow(PaleYellow, Yellow, DarkYellow, 135d);
                        break;
                    case Icon.RedDownArrow:
                        AddArrow(PinkRed, RedMid, DarkRed, 180d);
                        break;
                    // The black circle is filled and stroked in black with no gradient, because
                    // its gradient colour is null.
                    case Icon.BlackCircle:
                        AddCircle(Black2, null, Black2);
                        break;
                    case Icon.BlackCircleWithBorder:
                        AddCircle(Gray, Black2, Black2);
                        break;
                    case Icon.GrayCircle:
                        AddCircle(Silver, null, Silver);
                        break;
                    case Icon.GreenCircle:
                        AddCircle(PaleGreen, Green, DarkGreen);
                        break;
                    case Icon.PinkCircle:
                        AddCircle(LightRed, null, LightRed);
                        break;
                    case Icon.RedCircle:
                        AddCircle(Red, null, Red);
                        break;
                    case Icon.RedCircleWithBorder:
                        AddCircle(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.YellowCircle:
                        AddCircle(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.RedDiamond:
                        AddDiamond(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.YellowTriangle:
                        AddTriangle(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.GreenTrafficLight:
                        AddTrafficLight(PaleGreen, Green, DarkGreen);
                        break;
                    case Icon.YellowTrafficLight:
                        AddTrafficLight(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.RedTrafficLight:
                        AddTrafficLight(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.GreenFlag:
                        AddFlag(PaleGreen, Green, DarkGreen);
                        break;
                    case Icon.YellowFlag:
                        AddFlag(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.RedFlag:
                        AddFlag(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.GreenCheck:
                        AddCheck(PaleGreen, Green, DarkGreen);
                        break;
                    case Icon.GreenCheckSymbol:
                        AddCheckSymbol(PaleGreen, Green, DarkGreen);
                        break;
                    case Icon.YellowExclamation:
                        AddExclamation(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.YellowExclamationSymbol:
                        AddExclamationSymbol(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.RedCross:
                        AddCross(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.RedCrossSymbol:
                        AddCrossSymbol(PinkRed, RedMid, DarkRed);
                        break;
                    case Icon.ZeroBars:
                        AddBars(0);
                        break;
                    case Icon.OneBar:
                        AddBars(1);
                        break;
                    case Icon.TwoBars:
                        AddBars(2);
                        break;
                    case Icon.ThreeBars:
                        AddBars(3);
                        break;
                    case Icon.FourBars:
                        AddBars(4);
                        break;
                    case Icon.ZeroFilledBoxes:
                        AddBoxes(0);
                        break;
                    case Icon.OneFilledBox:
                        AddBoxes(1);
                        break;
                    case Icon.TwoFilledBoxes:
                        AddBoxes(2);
                        break;
                    case Icon.ThreeFilledBoxes:
                        AddBoxes(3);
                        break;
                    case Icon.FourFilledBoxes:
                        AddBoxes(4);
                        break;
                    case Icon.CircleWithOneWhiteQuarter:
                        AddQuarters(180f, 90f);
                        break;
                    case Icon.CircleWithTwoWhiteQuarters:
                        AddQuarters(90f, 180f);
                        break;
                    case Icon.CircleWithThreeWhiteQuarters:
                        AddQuarters(0f, 270f);
                        break;
                    case Icon.WhiteCircleAllWhiteQuarters:
                        AddCircle(White2, null, Black2);
                        break;
                    case Icon.SilverStar:
                        AddStar(White2, null, Silver, false);
                        break;
                    case Icon.HalfGoldStar:
                        // The half gold star is a full outline-coloured star with a half star
                        // drawn over it, so the gold half covers the left side of the silver one.
                        AddStar(White2, null, Silver, false);
                        AddStar(PaleYellow, Yellow, DarkYellow, true);
                        break;
                    case Icon.GoldStar:
                        AddStar(PaleYellow, Yellow, DarkYellow, false);
                        break;
                    case Icon.GreenUpTriangle:
                        AddTriangleArrow(PaleGreen, Green, DarkGreen, false);
                        break;
                    case Icon.YellowDash:
                        AddDash(PaleYellow, Yellow, DarkYellow);
                        break;
                    case Icon.RedDownTriangle:
                        AddTriangleArrow(PinkRed, RedMid, DarkRed, true);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// The points trace an upward arrow in the unit square, with its tip at (0.5, 0) and its
        /// shaft from x 0.32 to 0.68. Rotating it about the centre with y pointing down turns it
        /// clockwise: 90 moves the tip to (1, 0.5), pointing right, and 180 makes it point down.
        /// </summary>
        private void AddArrow(Color? fill, Color? gradient, Color? stroke, double angle)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.5f, 1f), new UnitPoint(0.32f, 1f), new UnitPoint(0.32f, 0.5f), new UnitPoint(0.02f, 0.5f), new UnitPoint(0.5f, 0f), new UnitPoint(0.98f, 0.5f), new UnitPoint(0.68f, 0.5f), new UnitPoint(0.68f, 1f) };
            if (angle != 0d)
            {
                Rotate(points, angle, 0.5, 0.5);
            }
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddBoxes(int filled)
        {
            int count = 4;
            float boxSize = 0.45f;
            // The offset is 0.45 + (1 - 0.9) = 0.55, which places the second box of each pair
            // after a 0.1 gap.
            float offset = boxSize + (1f - boxSize * 2f);
            for (int i = 0; i < count; i++)
            {
                // The order runs bottom-left (0, 0.55), bottom-right (0.55, 0.55), top-left (0, 0)
                // and top-right (0.55, 0). A filled count of 2 therefore colours the bottom row.
                float left = i % 2 > 0 ? offset : 0f;
                float top = i < 2 ? offset : 0f;
                FloatRect box = new FloatRect(left, top, boxSize, boxSize);
                Color fill = filled > i ? SteelBlue : LightGray;
                Color gradient = filled > i ? DeepBlue : LightGray;
                Color stroke = filled > i ? NavyBlue : Gray;
                // The angle of 90 replaces the default 45 as this shape's gradient angle.
                AddEllipse(box, fill, gradient, stroke).SetAngle(90f);
            }
        }
        private void AddCircle(Color? fill, Color? gradient, Color? stroke)
        {
            // A radius of 0.45 around the centre leaves a 0.05 gap on each side of the box.
            AddArc(new UnitPoint(0.5f, 0.5f), 0.45, 0.45, fill, gradient, stroke);
        }
        private void AddCrossSymbol(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.5f, 0.59656477f), new UnitPoint(0.6944496f, 0.7910144f), new UnitPoint(0.7910144f, 0.6944496f), new UnitPoint(0.59656477f, 0.5f), new UnitPoint(0.7910144f, 0.30555043f), new UnitPoint(0.6944496f, 0.20898564f), new UnitPoint(0.5f, 0.40343523f), new UnitPoint(0.30555043f, 0.20898564f), new UnitPoint(0.20898564f, 0.30555043f), new UnitPoint(0.40343523f, 0.5f), new UnitPoint(0.20898564f, 0.6944496f), new UnitPoint(0.30555043f, 0.7910144f) };
            // A full-size disk is drawn first, and the white cross drawn after it sits on top.
            AddArc(new UnitPoint(0.5f, 0.5f), 0.5, 0.5, fill, gradient, stroke);
            AddPolygon(points, White2, null, null);
        }
        private void AddCross(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0f, 0.86870766f), new UnitPoint(0.13129233f, 1f), new UnitPoint(0.5f, 0.63129234f), new UnitPoint(0.86870766f, 1f), new UnitPoint(1f, 0.86870766f), new UnitPoint(0.63129234f, 0.5f), new UnitPoint(1f, 0.13129233f), new UnitPoint(0.86870766f, 0f), new UnitPoint(0.5f, 0.3687077f), new UnitPoint(0.13129233f, 0f), new UnitPoint(0f, 0.13129233f), new UnitPoint(0.3687077f, 0.5f) };
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddCheckSymbol(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.1f, 0.56f), new UnitPoint(0.22f, 0.44f), new UnitPoint(0.35f, 0.57f), new UnitPoint(0.74f, 0.18f), new UnitPoint(0.86f, 0.3f), new UnitPoint(0.35f, 0.82f) };
            // As with the cross symbol, the coloured disk comes first and the white tick is
            // painted over it.
            AddArc(new UnitPoint(0.5f, 0.5f), 0.5, 0.5, fill, gradient, stroke);
            AddPolygon(points, White2, null, null);
        }
        private void AddCheck(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0f, 0.57f), new UnitPoint(0.17f, 0.4f), new UnitPoint(0.33f, 0.57f), new UnitPoint(0.83f, 0.07f), new UnitPoint(1f, 0.23f), new UnitPoint(0.33f, 0.9f) };
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddDiamond(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.5f, 0f), new UnitPoint(1f, 0.5f), new UnitPoint(0.5f, 1f), new UnitPoint(0f, 0.5f) };
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddExclamationSymbol(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.37f, 0.12f), new UnitPoint(0.63f, 0.12f), new UnitPoint(0.58f, 0.6f), new UnitPoint(0.42f, 0.6f) };
            AddArc(new UnitPoint(0.5f, 0.5f), 0.5, 0.5, fill, gradient, stroke);
            // The white bar and dot keep the icon's stroke colour, so they are outlined against
            // the disk.
            AddPolygon(points, White2, null, stroke);
            AddArc(new UnitPoint(0.5f, 0.8f), 0.11, 0.11, White2, null, stroke);
        }
        private void AddExclamation(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.35f, 0f), new UnitPoint(0.65f, 0f), new UnitPoint(0.6f, 0.6f), new UnitPoint(0.4f, 0.6f) };
            AddPolygon(points, fill, gradient, stroke);
            // The dot sits below the bar, which ends at y 0.6, and uses the same colours as the
            // bar.
            AddArc(new UnitPoint(0.5f, 0.85f), 0.12, 0.12, fill, gradient, stroke);
        }
        private void AddFlag(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.2f, 0f), new UnitPoint(1f, 0.25f), new UnitPoint(0.2f, 0.5f) };
            // The pole is a black vertical line at x 0.1. The pennant starts at x 0.2 and spans
            // the upper half of the box.
            AddLine(new UnitPoint(0.1f, 0f), new UnitPoint(0.1f, 1f), Black2);
            // The angle of 0 replaces the default 45 as the pennant's gradient angle.
            AddPolygon(points, fill, gradient, stroke).SetAngle(0f);
        }
        /// <summary>
        /// Draws a black disk, then a white pie from startAngle sweeping sweepAngle clockwise (y
        /// down), then an unfilled black circle on top. For example, (180, 90) whitens the quarter
        /// from the left point to the top, (90, 180) whitens the left half, and (0, 270) leaves
        /// only the top-right quarter black.
        /// </summary>
        private void AddQuarters(float startAngle, float sweepAngle)
        {
            AddCircle(Black2, null, null);
            AddRectangle(new FloatRect(0f, 0f, 1f, 1f), White2, null, null, startAngle, sweepAngle);
            AddCircle(null, null, Black2);
        }
        private void AddBars(int filled)
        {
            int count = 4;
            int gaps = count - 1;
            float barWidth = 0.16f;
            // gapWidth = round((1 - 0.64) / 3, 2) = 0.12, so the bars start at x 0, 0.28, 0.56 and
            // 0.84, and the last one ends at 1.
            float gapWidth = (float)Math.Round((1f - barWidth * count) / gaps, 2);
            float minHeight = 0.2f;
            float step = (1f - minHeight) / gaps;
            for (int i = 0; i < count; i++)
            {
                // Heights climb from 0.2 in steps of 0.8 / 3, rounded to two places: 0.2, 0.47,
                // 0.73 and 1. Each bar's top is at 1 minus its height, so all the bars stand on
                // the bottom edge.
                float height = (float)Math.Round(minHeight + i * step, 2);
                FloatRect bar = new FloatRect(i * (barWidth + gapWidth), 1f - height, barWidth, height);
                Color fill = filled > i ? SteelBlue : LightGray;
                Color gradient = filled > i ? DeepBlue : LightGray;
                Color stroke = filled > i ? NavyBlue : Gray;
                AddEllipse(bar, fill, gradient, stroke).SetAngle(90f);
            }
        }
        private void AddFullEllipse(Color? fill, Color? gradient, Color? stroke)
        {
            AddEllipse(new FloatRect(0f, 0f, 1f, 1f), fill, gradient, stroke);
        }
        /// <summary>
        /// Points alternate between radius 1 and 0.5 every 36 degrees, starting at the top, and are
        /// mapped into the unit square by x * 0.5 + 0.5. A full star takes 11 points, the last
        /// returning to the top. A half star takes 6 points, mirrored in x by the pi shift so they
        /// run down the left side, and closes along the vertical centre line from (0.5, 0.75).
        /// </summary>
        private void AddStar(Color? fill, Color? gradient, Color? stroke, bool half)
        {
            int tips = 5;
            int count = (half ? tips : tips * 2) + 1;
            double startAngle = -Math.PI / 2;
            double step = 2 * Math.PI / tips * 0.5;
            UnitPoint[] points = new UnitPoint[count];
            for (int i = 0; i < count; i++)
            {
                double angle = startAngle + step * i;
                double radius = i % 2 == 0 ? 1d : 0.5;
                double x = radius * Math.Cos(angle - (half ? Math.PI : 0d));
                double y = radius * Math.Sin(angle);
                points[i] = new UnitPoint((float)(x * 0.5 + 0.5), (float)(y * 0.5 + 0.5));
            }
            AddPolygon(points, fill, gradient, stroke).SetLineStyle(LineJoinStyle.Round);
        }
        private void AddTrafficLight(Color? fill, Color? gradient, Color? stroke)
        {
            // The housing is a black ellipse filling the whole box with a dark grey stroke; the
            // coloured lamp of radius 0.4 is drawn on top.
            AddFullEllipse(Black2, null, DarkGray);
            AddArc(new UnitPoint(0.5f, 0.5f), 0.4, 0.4, fill, gradient, stroke);
        }
        private void AddTriangle(Color? fill, Color? gradient, Color? stroke)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.5f, 0.07f), new UnitPoint(1f, 0.93f), new UnitPoint(0f, 0.93f) };
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddTriangleArrow(Color? fill, Color? gradient, Color? stroke, bool pointsDown)
        {
            UnitPoint[] points = new UnitPoint[] { new UnitPoint(0.5f, 0.27f), new UnitPoint(1f, 0.73f), new UnitPoint(0f, 0.73f) };
            if (pointsDown)
            {
                // The 180-degree turn about the centre maps (0.5, 0.27) to (0.5, 0.73), which
                // makes the triangle point down.
                Rotate(points, 180d, 0.5, 0.5);
            }
            AddPolygon(points, fill, gradient, stroke);
        }
        private void AddDash(Color? fill, Color? gradient, Color? stroke)
        {
            // The dash is a band across the full width, 0.2 tall, centred vertically.
            FloatRect dash = new FloatRect(0f, 0.4f, 1f, 0.2f);
            AddEllipse(dash, fill, gradient, stroke);
        }
        /// <summary>
        /// Each Add method measures its shape against the current Bounds and appends it to the
        /// list, so the call order sets the paint order, and Layout must set bounds first.
        /// </summary>
        private IconShape.ArcShape AddArc(UnitPoint center, double radiusX, double radiusY, Color? fill, Color? gradient, Color? stroke)
        {
            IconShape.ArcShape shape = new IconShape.ArcShape(this, center, radiusX, radiusY, fill, gradient, stroke, Bounds());
            shapes.Add(shape);
            return shape;
        }
        private IconShape.LineShape AddLine(UnitPoint start, UnitPoint end, Color? stroke)
        {
            IconShape.LineShape shape = new IconShape.LineShape(this, start, end, stroke, Bounds());
            shapes.Add(shape);
            return shape;
        }
        private IconShape.RectangleShape AddRectangle(FloatRect area, Color? fill, Color? gradient, Color? stroke, float roundX, float roundY)
        {
            IconShape.RectangleShape shape = new IconShape.RectangleShape(this, area, fill, gradient, stroke, Bounds(), roundX, roundY);
            shapes.Add(shape);
            return shape;
        }
        private IconShape.PolygonShape AddPolygon(UnitPoint[] points, Color? fill, Color? gradient, Color? stroke)
        {
            IconShape.PolygonShape shape = new IconShape.PolygonShape(this, points, fill, gradient, stroke, Bounds());
            shapes.Add(shape);
            return shape;
        }
        private IconShape.EllipseShape AddEllipse(FloatRect area, Color? fill, Color? gradient, Color? stroke)
        {
            IconShape.EllipseShape shape = new IconShape.EllipseShape(this, fill, gradient, stroke, area, Bounds());
            shapes.Add(shape);
            return shape;
        }
        /// <summary>
        /// This rotates in place about the given centre using the standard rotation formula. With
        /// screen y pointing down, a positive angle appears clockwise.
        /// </summary>
        private static void Rotate(UnitPoint[] points, double degrees, double centerX, double centerY)
        {
            degrees = degrees * Math.PI / 180d;
            double sin = Math.Sin(degrees);
            double cos = Math.Cos(degrees);
            for (int i = 0; i < points.Length; i++)
            {
                double dx = points[i].X() - centerX;
                double dy = points[i].Y() - centerY;
                points[i].SetX((float)(dx * cos - dy * sin + centerX));
                points[i].SetY((float)(dx * sin + dy * cos + centerY));
            }
        }
        static IconSetRenderer()
        {
            Red = Color.FromArgb(255, 0, 0);
            PinkRed = Color.FromArgb(255, 191, 201);
            RedMid = Color.FromArgb(235, 85, 88);
            DarkRed = Color.FromArgb(164, 0, 5);
            PaleYellow = Color.FromArgb(255, 245, 212);
            Yellow = Color.FromArgb(254, 213, 70);
            DarkYellow = Color.FromArgb(216, 133, 3);
            PaleGreen = Color.FromArgb(181, 250, 200);
            Green = Color.FromArgb(68, 178, 99);
            DarkGreen = Color.FromArgb(0, 100, 0);
            LightRed = Color.FromArgb(255, 127, 127);
            DarkMaroon = Color.FromArgb(100, 0, 0);
            SteelBlue = Color.FromArgb(122, 152, 183);
            DeepBlue = Color.FromArgb(48, 95, 143);
            NavyBlue = Color.FromArgb(0, 46, 95);
            White2 = Color.FromArgb(255, 255, 255);
            LightGray = Color.FromArgb(213, 213, 213);
            Silver = Color.FromArgb(187, 187, 187);
            Gray = Color.FromArgb(128, 128, 128);
            DarkGray = Color.FromArgb(64, 64, 64);
            Charcoal = Color.FromArgb(32, 32, 32);
            Black2 = Color.FromArgb(0, 0, 0);
        }
        internal abstract partial class IconShape
        {
            private IconSetRenderer owner;
            private Color? primaryColor;
            private Color? secondaryColor;
            private Color? tertiaryColor;
            private float angle;
            private LineJoinStyle lineStyle;

            internal abstract void Offset(int dx, int dy);
            internal abstract void Draw(RenderContext context);
            /// <summary>
            /// The bounding box of a point list (V0 sg_쥚.븹&lt;sg_쩢&gt;), for the polygon's gradient.
            /// </summary>
            protected static IntRect PointBounds(PixelPoint[] points)
            {
                // An empty list gives a default rectangle.
                if (points.Length == 0)
                {
                    return default(IntRect);
                }
                int left = points[0].GetX();
                int top = points[0].GetY();
                int right = left;
                int bottom = top;
                for (int i = 1; i < points.Length; i++)
                {
                    left = Math.Min(left, points[i].GetX());
                    top = Math.Min(top, points[i].GetY());
                    right = Math.Max(right, points[i].GetX());
                    bottom = Math.Max(bottom, points[i].GetY());
                }
                // The extreme coordinates are inclusive, so the box touches the outermost points.
                return IntRect.FromLTRB(left, top, right, bottom);
            }
            /// <summary>
            /// A pie as GDI draws it: angles in degrees, clockwise from the x axis (y down).
            /// </summary>
            protected static PixelPoint[] PiePoints(IntRect rect, float startAngle, float sweepAngle)
            {
                double rx = rect.GetWidth() / 2d;
                double ry = rect.GetHeight() / 2d;
                double cx = rect.GetLeft() + rx;
                double cy = rect.GetTop() + ry;
                // The arc is split into steps of at most 5 degrees. Example: a sweep of 90 gives
                // 18 steps and 20 points, namely the centre plus 19 arc points, while a sweep of 0
                // still takes one step and returns 3 points.
                int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweepAngle) / 5d));
                PixelPoint[] points = new PixelPoint[steps + 2];
                points[0] = new PixelPoint((int)Math.Round(cx), (int)Math.Round(cy));
                for (int i = 0; i <= steps; i++)
                {
                    double a = (startAngle + sweepAngle * i / steps) * Math.PI / 180d;
                    points[i + 1] = new PixelPoint((int)Math.Round(cx + rx * Math.Cos(a)), (int)Math.Round(cy + ry * Math.Sin(a)));
                }
                return points;
            }
            internal IconShape(IconSetRenderer renderer, Color? primary, Color? secondary, Color? tertiary)
            {
                owner = renderer;
                primaryColor = primary;
                secondaryColor = secondary;
                tertiaryColor = tertiary;
                // 45 is the default gradient angle, which a shape keeps unless SetAngle changes
                // it.
                angle = 45f;
                lineStyle = (LineJoinStyle)0;
            }
            internal float Angle()
            {
                return angle;
            }
            internal void SetAngle(float value)
            {
                angle = value;
            }
            internal LineJoinStyle LineStyle()
            {
                return lineStyle;
            }
            internal void SetLineStyle(LineJoinStyle value)
            {
                lineStyle = value;
            }
            protected IconSetRenderer Owner()
            {
                return owner;
            }
            protected Color? PrimaryColor()
            {
                return primaryColor;
            }
            protected Color? SecondaryColor()
            {
                return secondaryColor;
            }
            protected Color? TertiaryColor()
            {
                return tertiaryColor;
            }
            protected RenderBrush CreateFillForRect(RenderContext context, IntRect rect)
            {
                return CreateFillForRegion(context, ToRectF(rect));
            }
            protected RenderBrush CreateFillForRegion(RenderContext context, FloatRect region)
            {
                // The fit flag is false only in the decoration's 삾 state. The decoration is
                // reached through the icon renderer's own owner.
                bool fitToShape = context.GetGraphicsState(Owner().Owner()) != RenderPassState.삾;
                return CreateGradientFill(context, new ShapeGeometry.Data(region, region, fitToShape));
            }
            /// <summary>
            /// Returns null when there is no fill colour. It returns a solid brush when the
            /// gradient colour is missing or equals the fill colour. Otherwise it returns a linear
            /// gradient from the fill to the gradient colour at this shape's angle.
            /// </summary>
            protected RenderBrush CreateGradientFill(RenderContext context, ShapeGeometry.Data area)
            {
                if (PrimaryColor().HasValue)
                {
                    Color start = PrimaryColor().Value;
                    if (SecondaryColor().HasValue)
                    {
                        Color end = SecondaryColor().Value;
                        if (end != start)
                        {
                            GradientBrushStop[] stops = new GradientBrushStop[] { new GradientBrushStop(start, 0f), new GradientBrushStop(end, 1f) };
                            // V0: the same gradient with the angle mode (sg_즧.xx)5 (scaled with the shape).
                            GradientGeometry gradient = new GradientGeometry(new FloatRect(0f, 0f, 1f, 1f), 4, Angle(), 5);
                            return context.CreateGradientBrush(ShapeFill.GradientPathKind.LINEAR, stops, gradient, area);
                        }
                    }
                    return context.CreateSolidBrush(start, false);
                }
                return null;
            }
            /// <summary>
            /// The stroke width is the renderer's spacing. With no stroke colour, this returns
            /// null.
            /// </summary>
            protected RenderPen CreateStroke(RenderContext context)
            {
                if (TertiaryColor().HasValue)
                {
                    return context.CreateStyledPen(TertiaryColor().Value, Owner().Spacing(), PenLineCap.Round, LineStyle(), LineDashStyle.Solid);
                }
                return null;
            }
            internal class ArcShape : IconShape
            {
                private IntRect bounds;

                /// <summary>
                /// Each side of the box is inset by the circle's distance from that edge of the
                /// unit square, truncated to whole pixels, with both axes scaled by the area's
                /// width. A centre of 0.5 with radius 0.5 gives zero insets, so the ellipse fills
                /// the whole box.
                /// </summary>
                internal ArcShape(IconSetRenderer renderer, UnitPoint center, double radiusX, double radiusY, Color? fill, Color? gradient, Color? stroke, IntRect area) : base(renderer, fill, gradient, stroke)
                {
                    double size = area.GetWidth();
                    float centerX = center.X();
                    float centerY = center.Y();
                    double left = centerX - radiusX;
                    double top = centerY - radiusY;
                    double right = 1d - (centerX + radiusX);
                    double bottom = 1d - (centerY + radiusY);
                    int x1 = area.GetLeft() + (int)(left * size);
                    int y1 = area.GetTop() + (int)(top * size);
                    int x2 = area.GetRight() - (int)(right * size);
                    int y2 = area.GetBottom() - (int)(bottom * size);
                    bounds = IntRect.FromLTRB(x1, y1, x2, y2);
                }
                internal override void Offset(int dx, int dy)
                {
                    bounds.Offset(dx, dy);
                }
                internal override void Draw(RenderContext context)
                {
                    try
                    {
                        // PushState and PopState are paired through the finally block, so the
                        // brush and pen setup does not leak into the next shape's state.
                        context.PushState();
                        context.FillAndDrawEllipse(CreateFillForRect(context, bounds), CreateStroke(context), bounds);
                    }
                    finally
                    {
                        context.PopState();
                    }
                }
            }
            internal class LineShape : IconShape
            {
                private PixelPoint startPoint;
                private PixelPoint endPoint;

                /// <summary>
                /// A line has no fill or gradient, only a stroke. Its end points are rounded to the
                /// nearest pixel rather than truncated.
                /// </summary>
                internal LineShape(IconSetRenderer renderer, UnitPoint start, UnitPoint end, Color? stroke, IntRect area) : base(renderer, null, null, stroke)
                {
                    int size = area.GetWidth();
                    startPoint = new PixelPoint(area.GetLeft() + (int)Math.Round(start.X() * size), area.GetTop() + (int)Math.Round(start.Y() * size));
                    endPoint = new PixelPoint(area.GetLeft() + (int)Math.Round(end.X() * size), area.GetTop() + (int)Math.Round(end.Y() * size));
                }
                internal override void Offset(int dx, int dy)
                {
                    startPoint.Offset(dx, dy);
                    endPoint.Offset(dx, dy);
                }
                internal override void Draw(RenderContext context)
                {
                    context.DrawLine(CreateStroke(context), startPoint.GetX(), startPoint.GetY(), endPoint.GetX(), endPoint.GetY());
                }
            }
            internal class RectangleShape : IconShape
            {
                private IntRect bounds;
                private float roundX;
                private float roundY;

                /// <summary>
                /// The roundX and roundY fields receive the start and sweep angles, which Draw
                /// passes on to PiePoints.
                /// </summary>
                internal RectangleShape(IconSetRenderer renderer, FloatRect shapeArea, Color? fill, Color? gradient, Color? stroke, IntRect area, float startAngle, float sweepAngle) : base(renderer, fill, gradient, stroke)
                {
                    int size = area.GetWidth();
                    bounds = new IntRect(area.GetLeft() + (int)Math.Round(shapeArea.GetX() * size), area.GetTop() + (int)Math.Round(shapeArea.GetY() * size), (int)Math.Round(shapeArea.GetWidth() * size), (int)Math.Round(shapeArea.GetHeight() * size));
                    roundX = startAngle;
                    roundY = sweepAngle;
                }
                internal override void Offset(int dx, int dy)
                {
                    bounds.Offset(dx, dy);
                }
                internal override void Draw(RenderContext context)
                {
                    // V0 fills and outlines a pie path (AddPie); V1's path has no pie, so the pie is
                    // drawn as a polygon: the centre, then the arc in steps of at most 5 degrees.
                    PixelPoint[] points = PiePoints(bounds, roundX, roundY);
                    try
                    {
                        context.PushState();
                        context.FillAndDrawPolygon(CreateFillForRect(context, bounds), CreateStroke(context), points, 0, points.Length);
                    }
                    finally
                    {
                        context.PopState();
                    }
                }
            }
            internal class PolygonShape : IconShape
            {
                private PixelPoint[] points;

                /// <summary>
                /// Each unit point becomes a pixel point by scaling by the box width and rounding,
                /// then adding the box's left and top.
                /// </summary>
                internal PolygonShape(IconSetRenderer renderer, UnitPoint[] shapePoints, Color? fill, Color? gradient, Color? stroke, IntRect area) : base(renderer, fill, gradient, stroke)
                {
                    int size = area.GetWidth();
                    points = new PixelPoint[shapePoints.Length];
                    for (int i = 0; i < shapePoints.Length; i++)
                    {
                        points[i] = new PixelPoint(area.GetLeft() + (int)Math.Round(shapePoints[i].X() * size), area.GetTop() + (int)Math.Round(shapePoints[i].Y() * size));
                    }
                }
                internal override void Offset(int dx, int dy)
                {
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].Offset(dx, dy);
                    }
                }
                internal override void Draw(RenderContext context)
                {
                    try
                    {
                        context.PushState();
                        // The gradient spans the polygon's own bounding box rather than the icon
                        // box, so the fill stretches across the shape that is actually drawn.
                        context.FillAndDrawPolygon(CreateFillForRect(context, PointBounds(points)), CreateStroke(context), points, 0, points.Length);
                    }
                    finally
                    {
                        context.PopState();
                    }
                }
            }
            internal class EllipseShape : IconShape
            {
                private IntRect bounds;

                /// <summary>
                /// The rectangle is scaled and rounded like the other shapes. Bars, boxes and the
                /// dash are all drawn through this class.
                /// </summary>
                internal EllipseShape(IconSetRenderer renderer, Color? fill, Color? gradient, Color? stroke, FloatRect shapeArea, IntRect area) : base(renderer, fill, gradient, stroke)
                {
                    int size = area.GetWidth();
                    bounds = new IntRect(area.GetLeft() + (int)Math.Round(shapeArea.GetX() * size), area.GetTop() + (int)Math.Round(shapeArea.GetY() * size), (int)Math.Round(shapeArea.GetWidth() * size), (int)Math.Round(shapeArea.GetHeight() * size));
                }
                internal override void Offset(int dx, int dy)
                {
                    bounds.Offset(dx, dy);
                }
                internal override void Draw(RenderContext context)
                {
                    // The fill and stroke come from the shared base-class helpers, so a null fill
                    // or null stroke colour yields a null brush or pen here.
                    context.FillShape(CreateFillForRect(context, bounds), CreateStroke(context), bounds);
                }
            }
        }
    }
}
