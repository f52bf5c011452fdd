/*
 * Lays out, draws and hit-tests a chart area inside a host, and hosts the chart's shapes. A
 * ChartPainter holds the dirty state. SetLayoutSize and other changes invalidate flags, and
 * UpdateLayout rebuilds each dirty part in a fixed order and completes its flag. Render either
 * draws after UpdateLayout or hit-tests the same elements in the same order. The title, legend and
 * shapes collection are created and dropped to match the chart's HasTitle, HasLegend and
 * HasShapes. Element positions are computed in pixels, written back to each model's ManualLayout
 * as fractions of the layout size, and clamped inside the layout box.
 */
using System.Threading.Tasks;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class ChartCanvas : ObjectModel.ObjectBase.ChartElementBase, IChartPainter, IShapeHost, IShapeVisitor
{
    private IChartHost host;
    private ChartPainter painter;
    /// <summary>
    /// Rebuilt by UpdateLayout when the style is dirty, as a perspective or flat variant depending
    /// on the chart's Is3D. Axes, chart groups, plot bounds and the main drawing all go through it.
    /// </summary>
    private TextStyle textStyle;
    /// <summary>
    /// Null while the chart has no legend; UpdateLegendElement creates and removes it.
    /// </summary>
    private ChartLayoutRenderer legendElement;
    private TitleElement titleElement;
    /// <summary>
    /// Null while the chart has no shapes; UpdatePlotAreaElement creates and removes it.
    /// </summary>
    private ShapeModel.ShapeCollection plotAreaElement;
    private LayoutBox layout;
    /// <summary>
    /// Starts true; SyncSelection only reconciles the selection while it is set.
    /// </summary>
    private bool needsRefresh;

    internal ChartCanvas(IChartHost host)
    {
        this.host = host;
        painter = new ChartPainter(this);
        layout = new LayoutBox();
        needsRefresh = true;
    }

    /// <summary>
    /// Returns the layout box's bottom edge, which the clamping methods use as the lower limit for
    /// vertical positions.
    /// </summary>
    internal int RightLimit
    {
        get { return layout.Bottom; }
    }

    internal IChart Chart
    {
        get { return this.Owner.Chart; }
    }

    internal IChartArea ChartAreaItem
    {
        get { return Chart.ChartArea; }
    }

    internal ChartModel.AreaModel ChartAreaView
    {
        // Assumes the chart area object is an AreaModel; the cast throws InvalidCastException
        // otherwise, and the other view properties make the same assumption.
        get { return (ChartModel.AreaModel)ChartAreaItem; }
    }

    internal ChartModel ChartView
    {
        get { return (ChartModel)Chart; }
    }

    internal IChartHost Owner
    {
        get { return host; }
    }

    internal IChartTitle ChartTitle
    {
        get { return Chart.ChartTitle; }
    }

    internal ChartModel.TitleModel TitleView
    {
        get { return (ChartModel.TitleModel)this.ChartTitle; }
    }

    internal bool NeedsRefresh
    {
        get { return needsRefresh; }
        set { needsRefresh = value; }
    }

    internal bool HasLegendElement
    {
        get { return this.LegendElement != null; }
    }

    internal bool HasPlotElement
    {
        get { return PlotAreaElement != null; }
    }

    internal bool HasTitleElement
    {
        get { return TitleBlock != null; }
    }

    internal int LayoutHeight
    {
        get { return layout.Height; }
    }

    internal ChartDirtyState DrawState
    {
        get { return painter.State; }
    }

    internal int LayoutLeft
    {
        get { return layout.Left; }
    }

    internal ILegend LegendObject
    {
        get { return Chart.Legend; }
    }

    internal LegendModel LegendView
    {
        get { return (LegendModel)LegendObject; }
    }

    internal ChartLayoutRenderer LegendElement
    {
        get { return legendElement; }
    }

    internal ChartPainter DrawContext
    {
        get { return painter; }
    }

    internal IPlotArea PlotAreaObject
    {
        get { return Chart.PlotArea; }
    }

    internal ChartModel.PlotAreaModel PlotAreaView
    {
        get { return (ChartModel.PlotAreaModel)this.PlotAreaObject; }
    }

    internal TextStyle AxesElement
    {
        get { return textStyle; }
    }

    internal 헹 CurrentBounds
    {
        get { return layout.Bounds; }
    }

    internal int LayoutRight
    {
        get { return layout.Right; }
    }

    internal SelectionState SeriesState
    {
        get { return painter.SeriesState; }
    }

    internal ShapeModel.ShapeCollection PlotAreaElement
    {
        get { return plotAreaElement; }
    }

    internal TitleElement TitleBlock
    {
        get { return titleElement; }
    }

    internal int LayoutTop
    {
        get { return layout.Top; }
    }

    internal override ObjectKind ElementKind
    {
        get { return ObjectKind.Chart; }
    }

    internal int LayoutWidth
    {
        get { return layout.Width; }
    }

    /// <summary>
    /// Works on a local copy because ClampBounds takes its value by ref, then writes the clamped
    /// copy back to the element.
    /// </summary>
    internal void ClampElementBounds(ChartElement element)
    {
        헹 bounds = element.Bounds;
        ClampBounds(ref bounds);
        element.SetBounds(bounds);
    }

    /// <summary>
    /// Unlike ClampRect, it never shrinks bounds that are larger than the layout box. Each
    /// over-limit case is handled by a setter call on bounds, using either the overshoot subtracted
    /// from a value read from bounds or the limit itself. The four compared values are read once
    /// before any change, so later checks see the original positions.
    /// </summary>
    internal void ClampBounds(ref 헹 bounds)
    {
        int left = bounds.숨();
        int top = bounds.삾();
        int right = bounds.셳();
        int bottom = bounds.쀉();
        if (right > LayoutRight)
        {
            bounds.식(bounds.쓼() - (right - LayoutRight));
        }
        if (left < LayoutLeft)
        {
            bounds.식(LayoutLeft);
        }
        if (bottom > RightLimit)
        {
            bounds.숨(bounds.쑇() - (bottom - RightLimit));
        }
        if (top < LayoutTop)
        {
            bounds.숨(LayoutTop);
        }
    }

    /// <summary>
    /// Fits rect inside the layout box. A dimension larger than the box is shrunk to the box and
    /// placed at 0. Otherwise the rect is shifted back by any overshoot past the right or bottom
    /// limit, then pinned to the left or top limit. Edges are truncated to int before comparing.
    /// Example: box 0 to 400 wide, rect X 350 and width 100 gives right 450, so X becomes 300.
    /// </summary>
    internal void ClampRect(ref LayoutRect rect)
    {
        int left = (int)rect.Left;
        int top = (int)rect.Top;
        int right = (int)rect.Right;
        int bottom = (int)rect.Bottom;
        int width = (int)rect.Width;
        int height = (int)rect.Height;
        if (width > LayoutWidth)
        {
            rect.SetX(0f);
            rect.SetWidth((float)LayoutWidth);
        }
        else
        {
            if (right > LayoutRight)
            {
                rect.SetX(rect.X - (right - LayoutRight));
            }
            if (left < LayoutLeft)
            {
                rect.SetX((float)LayoutLeft);
            }
        }
        if (height > LayoutHeight)
        {
            rect.SetY(0f);
            rect.SetHeight((float)LayoutHeight);
            // The horizontal handling is already finished above, so returning here only skips the
            // vertical shift checks, which a full-height rect no longer needs.
            return;
        }
        if (bottom > RightLimit)
        {
            rect.SetY(rect.Y - (bottom - RightLimit));
        }
        if (top < LayoutTop)
        {
            rect.SetY((float)LayoutTop);
        }
    }

    /// <summary>
    /// Brings the layout up to date without drawing, because Render is not called. Begin and End
    /// bracket the painter's pass and stay paired.
    /// </summary>
    internal void RenderChartArea(RenderContext context)
    {
        painter.Begin(context, false);
        UpdateLayout(painter);
        painter.End();
    }

    /// <summary>
    /// Returns null when there is no shapes collection. Otherwise shapes are loaded only while the
    /// shape flags are dirty, awaited under the request, and the same collection is returned in
    /// both cases.
    /// </summary>
    internal async Task<ShapeModel.ShapeCollection> LoadPlotAreaAsync(RenderRequest request, RenderContext context)
    {
        if (!HasPlotElement)
        {
            return null;
        }
        if (DrawState.ShapesDirty)
        {
            await AsyncRunner.WithRequest(request, PlotAreaElement.AddShapesAsync(request, context));
        }
        return PlotAreaElement;
    }

    internal void ResetPlotArea(RenderContext context)
    {
        painter.Reset();
        if (HasPlotElement)
        {
            PlotAreaElement.ClearShapes(context, true);
        }
    }

    internal bool ContainsLayoutPoint(int x, int y)
    {
        return layout.Contains(x, y);
    }

    /// <summary>
    /// Runs the full Render pass inside a painter Begin/End pair, unlike RenderChartArea, which
    /// stops after UpdateLayout.
    /// </summary>
    internal override void RefreshLayout(RenderContext context)
    {
        painter.Begin(context, true);
        Render(painter);
        painter.End();
    }

    /// <summary>
    /// Acts only while NeedsRefresh is set. If the host's selection has a different element type
    /// from the one recorded in the series state, a select-mode hit-test pass at (0, 0) runs for
    /// that type. If the host has no selection, the recorded state is cleared. A matching type
    /// leaves the state untouched.
    /// </summary>
    internal void SyncSelection(RenderContext context)
    {
        SelectionState state = SeriesState;
        if (this.NeedsRefresh)
        {
            ChartModel.SelectionModel selection = this.Owner.Selection;
            if (selection != null)
            {
                if (selection.ElementType != state.SelectedType)
                {
                    HitTestRender(HitTestMode.Select, selection.ElementType, 0, 0);
                    return;
                }
            }
            else
            {
                state.Clear();
            }
        }
    }

    /// <summary>
    /// Puts the painter into hit-test mode and reuses the drawing traversal, so elements are tested
    /// in drawing order. The result is whatever the painter recorded as found.
    /// </summary>
    internal bool HitTestRender(HitTestMode mode, ChartElementType type, int x, int y)
    {
        painter.BeginHitTest(mode, type, x, y);
        Render(painter);
        return painter.HitFound;
    }

    /// <summary>
    /// Only a changed size invalidates anything. It marks axis scales, layout, title and legend,
    /// plus shape bounds, so the next UpdateLayout recomputes them. Setting the same size twice
    /// does no work.
    /// </summary>
    internal void SetLayoutSize(int width, int height)
    {
        헹 bounds = new 헹(0, 0, width, height);
        if (!CurrentBounds.Equals((object)bounds))
        {
            layout.SetBounds(bounds);
            DrawState.Invalidate(LayoutFlags.AxisScales | LayoutFlags.Layout | LayoutFlags.Title | LayoutFlags.Legend, ShapeFlags.Bounds);
        }
    }

    /// <summary>
    /// Recomputes each dirty part in a fixed order and completes its flag so a later pass skips it.
    /// Steps that affect sizes (style, legend, title, axis scales) invalidate Layout, and because
    /// the layout step comes after them it is redone in the same pass. Workbook calculation is
    /// suspended for the whole pass and restored at the end, and chart.BeginLayout and EndLayout
    /// bracket the work.
    /// </summary>
    private void UpdateLayout(ChartPainter painter)
    {
        RenderContext context = painter.Context;
        WorkbookScope workbook = painter.Workbook;
        SpreadsheetGear.Calculation calculation = workbook.WorkbookSet.SuspendCalculation();
        ChartDirtyState state = painter.State;
        ChartModel chart = ChartView;
        // The canvas joins the context's object tree only when the painter keeps one.
        if (painter.HasObjectTree)
        {
            this.Attach(context);
        }
        chart.BeginLayout();
        // The style object is replaced and initialized. Layout is then invalidated so the layout
        // step below runs in this same pass.
        if (state.StyleDirty)
        {
            if (chart.Is3D)
            {
                textStyle = new TextStyle.Perspective(this);
            }
            else
            {
                textStyle = new TextStyle.Flat(this);
            }
            textStyle.Initialize();
            state.Invalidate(LayoutFlags.Layout);
            state.Complete(LayoutFlags.Style);
        }
        if (state.AxesDirty)
        {
            textStyle.Axes.Refresh(chart.Axes);
            state.Complete(LayoutFlags.Axes);
        }
        if (state.ChartGroupsDirty)
        {
            textStyle.Groups.Refresh(chart.ChartGroups);
            state.Complete(LayoutFlags.ChartGroups);
        }
        if (state.SeriesDirty)
        {
            textStyle.Groups.Refresh();
            state.Complete(LayoutFlags.Series);
        }
        // Both legend steps first create or drop the legend element to match Chart.HasLegend,
        // since either flag can be dirty without the other.
        if (state.LegendEntriesDirty)
        {
            UpdateLegendElement(painter);
            if (this.HasLegendElement)
            {
                this.LegendElement.RefreshLegend(Chart.Legend);
            }
            state.Complete(LayoutFlags.LegendEntries);
        }
        if (state.LegendDirty)
        {
            UpdateLegendElement(painter);
            if (this.HasLegendElement)
            {
                this.LegendElement.ApplyLayoutMode(painter, LayoutAction.Format);
            }
            state.Invalidate(LayoutFlags.Layout);
            state.Complete(LayoutFlags.Legend);
        }
        // The title and every later step up to the paint flag run inside this
        // BeginUpdate/EndUpdate pair.
        BeginUpdate(context, false);
        if (state.TitleDirty)
        {
            UpdateTitleElement();
            if (HasTitleElement)
            {
                TitleBlock.DrawTitle(painter);
            }
            state.Invalidate(LayoutFlags.Layout);
            state.Complete(LayoutFlags.Title);
        }
        if (state.AxisScalesDirty)
        {
            textStyle.Axes.Layout(painter, AxisUpdateKind.Scales);
            state.Invalidate(LayoutFlags.Layout);
            state.Complete(LayoutFlags.AxisScales);
        }
        // Places title, legend and plot area in pixels. The plot rect starts as the whole box
        // inset by spacing on every side, and each element that reserves space pushes one plot
        // edge inward. Example: a 400 by 300 box with spacing 8 starts the plot at 8,8 to 392,292.
        if (state.LayoutDirty)
        {
            int width = LayoutWidth;
            int height = LayoutHeight;
            // Tells the chart area model its current size in points, converted from the pixel
            // layout size.
            ChartAreaView.SetSize(workbook.PixelsToPointsX(width), workbook.PixelsToPointsY(height));
            bool titleReserves = false;
            bool legendReserves = false;
            int spacing = painter.Spacing;
            int margin = painter.Margin;
            int titleTop = painter.Margin;
            int plotTop = spacing;
            int plotLeft = spacing;
            int plotRight = width - spacing;
            int plotBottom = height - spacing;
            int titleBottom = 0;
            LayoutRect plotRect;
            ManualLayout plotLayout;
            bool usesDefaultPosition;
            LayoutRect plotBounds;
            if (HasTitleElement)
            {
                ManualLayout titleLayout = this.TitleView.Layout;
                titleLayout.Normalize();
                titleReserves = titleLayout.ReservesSpace;
                int titleWidth = TitleBlock.Width;
                int titleHeight = ((LayoutBox)TitleBlock).Height;
                int top = titleTop;
                // The title is centered horizontally: width 400 and title width 100 give left 150
                // and right 250.
                int left = (width - titleWidth) / 2;
                int right = left + titleWidth;
                titleBottom = top + titleHeight;
                LayoutRect titleRect;
                // An automatic title keeps the computed rect and records it in the model as
                // fractions. A manual title takes its position from the model but keeps the
                // measured title size.
                if (titleLayout.IsAutomatic)
                {
                    titleRect = LayoutRect.FromEdges((float)left, (float)top, (float)right, (float)titleBottom);
                    FromPixelRect(titleLayout, titleRect);
                }
                else
                {
                    titleRect = ToPixelRect(titleLayout);
                    titleRect.SetWidth((float)titleWidth);
                    titleRect.SetHeight((float)titleHeight);
                }
                ClampRect(ref titleRect);
                TitleBlock.SetBounds(titleRect);
                // Only a space-reserving title pushes the plot top below it, by spacing.
                if (titleReserves)
                {
                    plotTop = titleBottom + spacing;
                }
            }
            if (this.HasLegendElement)
            {
                LegendModel legend = LegendView;
                ManualLayout legendLayout = legend.Layout;
                legendLayout.Normalize();
                legendReserves = legendLayout.ReservesSpace;
                // The legend is measured first so its size is known before placement, and arranged
                // last once its final bounds are set.
                this.LegendElement.ApplyLayoutMode(painter, LayoutAction.Measure);
                int legendWidth = this.LegendElement.Width;
                int legendHeight = this.LegendElement.BoundsWidth;
                int legendLeft, legendTop;
                // A legend with zero width or height is placed at 0,0 and takes no space from the
                // plot.
                if (legendWidth > 0 && legendHeight > 0)
                {
                    // Each position places the legend margin pixels in from its edge. If the
                    // legend reserves space, the facing plot edge moves past it by spacing. Corner
                    // and Top also drop below a space-reserving title. Example for the default
                    // right-hand case: width 400, margin 5 and legend width 80 give legendLeft
                    // 315, and plotRight becomes 315 minus spacing.
                    switch (legend.Position)
                    {
                        case LegendPosition.Bottom:
                            legendLeft = (width - legendWidth) / 2;
                            legendTop = height - margin - legendHeight;
                            if (legendReserves)
                            {
                                plotBottom = legendTop - spacing;
                            }
                            break;
                        case LegendPosition.Corner:
                            legendLeft = width - margin - legendWidth;
                            legendTop = margin;
                            if (titleReserves)
                            {
                                legendTop += titleBottom;
                            }
                            if (legendReserves)
                            {
                                plotRight = legendLeft - spacing;
                            }
                            break;
                        case LegendPosition.Left:
                            legendLeft = margin;
                            legendTop = (height - legendHeight) / 2;
                            if (legendReserves)
                            {
                                plotLeft = legendLeft + legendWidth + spacing;
                            }
                            break;
                        case LegendPosition.Top:
                            legendLeft = (width - legendWidth) / 2;
                            legendTop = margin;
                            if (titleReserves)
                            {
                                legendTop += titleBottom;
                            }
                            if (legendReserves)
                            {
                                plotTop = legendTop + legendHeight + spacing;
                            }
                            break;
                        default:
                            legendLeft = width - margin - legendWidth;
                            legendTop = (height - legendHeight) / 2;
                            if (legendReserves)
                            {
                                plotRight = legendLeft - spacing;
                            }
                            break;
                    }
                }
                else
                {
                    legendLeft = legendTop = 0;
                }
                int legendRight = legendLeft + legendWidth;
                int legendBottom = legendTop + legendHeight;
                LayoutRect legendRect;
                if (legendLayout.IsAutomatic)
                {
                    legendRect = LayoutRect.FromEdges((float)legendLeft, (float)legendTop, (float)legendRight, (float)legendBottom);
                }
                else
                {
                    legendRect = ToPixelRect(legendLayout);
                    // Auto-size keeps the model's position but replaces its size with the measured
                    // one.
                    if (legendLayout.IsAutoSize)
                    {
                        legendRect.SetWidth((float)legendWidth);
                        legendRect.SetHeight((float)legendHeight);
                    }
                }
                // Unlike the title, the legend rect is written back to the model in both the
                // automatic and manual cases. This happens before clamping, so the model keeps the
                // unclamped position.
                FromPixelRect(legendLayout, legendRect);
                ClampRect(ref legendRect);
                this.LegendElement.SetBounds(legendRect);
                this.LegendElement.ApplyLayoutMode(painter, LayoutAction.Arrange);
            }
            // The plot rect is handed to the painter before the axes are measured against it.
            plotRect = LayoutRect.FromEdges((float)plotLeft, (float)plotTop, (float)plotRight, (float)plotBottom);
            painter.SetPlotBounds(plotRect);
            plotLayout = this.PlotAreaView.InnerLayout;
            plotLayout.Normalize();
            bool automatic = plotLayout.IsAutomatic;
            usesDefaultPosition = plotLayout.UsesDefaultPosition;
            // For an automatic inner plot, the painter's inner state is reset, the axes are
            // measured, and the painter then adjusts plotRect in place.
            if (automatic)
            {
                painter.ResetPlotInner();
                textStyle.Axes.Layout(painter, AxisLayoutPass.Measure);
                painter.AdjustPlotBounds(ref plotRect, true);
            }
            // Automatic and default-position layouts use the computed rect; only a fully manual
            // layout takes the model's fractions.
            if (automatic | usesDefaultPosition)
            {
                plotBounds = plotRect;
            }
            else
            {
                plotBounds = ToPixelRect(plotLayout);
            }
            FromPixelRect(plotLayout, plotBounds);
            ClampRect(ref plotBounds);
            textStyle.SetPlotBounds(plotBounds);
            state.Complete(LayoutFlags.Layout);
        }
        // The commit and the Paint flag run on every call, not only when something was dirty.
        textStyle.Commit(painter);
        state.Complete(LayoutFlags.Paint);
        EndUpdate(context, false);
        // Shapes are loaded synchronously by waiting on the async call with no request. Without a
        // shapes collection, all shape flags are completed so ShapesDirty does not stay set.
        if (state.ShapesDirty)
        {
            UpdatePlotAreaElement(painter);
            if (HasPlotElement)
            {
                // The shapes collection always covers the whole layout box.
                PlotAreaElement.SetBounds(0, 0, LayoutWidth, LayoutHeight);
                AsyncRunner.Wait(PlotAreaElement.AddShapesAsync((RenderRequest)null, context));
            }
            else
            {
                state.Complete(ShapeFlags.All);
            }
        }
        chart.EndLayout();
        // Restores the calculation state captured at the start of the method.
        workbook.WorkbookSet.RestoreCalculation(calculation);
    }

    /// <summary>
    /// Scales the model's fractional position and size by the layout size, after normalizing it: X
    /// 0.25 in a 400-pixel-wide box gives x 100.
    /// </summary>
    internal LayoutRect ToPixelRect(ManualLayout manualLayout)
    {
        manualLayout.Normalize();
        double width = LayoutWidth;
        double height = LayoutHeight;
        float x = (float)(manualLayout.X * width);
        float y = (float)(manualLayout.Y * height);
        float w = (float)(manualLayout.Width * width);
        float h = (float)(manualLayout.Height * height);
        return new LayoutRect(x, y, w, h);
    }

    /// <summary>
    /// The inverse of ToPixelRect: stores rect as fractions of the layout size and applies them. It
    /// is skipped when either dimension is zero, since dividing by zero would store infinite or NaN
    /// fractions.
    /// </summary>
    internal void FromPixelRect(ManualLayout manualLayout, LayoutRect rect)
    {
        double width = LayoutWidth;
        double height = LayoutHeight;
        if (width > 0d && height > 0d)
        {
            manualLayout.SetX(rect.Left / width);
            manualLayout.SetWidth(rect.Width / width);
            manualLayout.SetY(rect.Top / height);
            manualLayout.SetHeight(rect.Height / height);
            manualLayout.Apply();
        }
    }

    /// <summary>
    /// An existing element is reused, so repeated calls with an unchanged HasLegend do nothing.
    /// Attach and detach only happen when the painter keeps an object tree; otherwise the field is
    /// just set or cleared.
    /// </summary>
    private void UpdateLegendElement(ChartPainter painter)
    {
        if (Chart.HasLegend)
        {
            if (!this.HasLegendElement)
            {
                legendElement = new ChartLayoutRenderer(this);
                if (painter.HasObjectTree)
                {
                    legendElement.Attach(painter.Context, 1);
                }
            }
        }
        else if (this.HasLegendElement)
        {
            if (painter.HasObjectTree)
            {
                legendElement.Detach(painter.Context, DetachReason.Removed);
            }
            legendElement = null;
        }
    }

    /// <summary>
    /// When the collection is created, its traversal is attached as well. On removal, the shapes
    /// are cleared and the traversal is detached before the collection itself. Without an object
    /// tree, the collection is simply dropped.
    /// </summary>
    private void UpdatePlotAreaElement(ChartPainter painter)
    {
        if (ChartView.HasShapes)
        {
            if (!HasPlotElement)
            {
                plotAreaElement = new ShapeModel.ShapeCollection(this);
                if (painter.HasObjectTree)
                {
                    plotAreaElement.Attach(painter.Context);
                    plotAreaElement.ShapeTraversal.Attach(painter.Context);
                }
            }
        }
        else if (HasPlotElement)
        {
            if (painter.HasObjectTree)
            {
                plotAreaElement.ClearShapes(painter.Context, true);
                plotAreaElement.ShapeTraversal.Detach(painter.Context, DetachReason.Removed);
                plotAreaElement.Detach(painter.Context, DetachReason.Removed);
            }
            plotAreaElement = null;
        }
    }

    /// <summary>
    /// The title element is never attached to the object tree, so it is just created or set to
    /// null.
    /// </summary>
    private void UpdateTitleElement()
    {
        if (Chart.HasTitle)
        {
            if (!HasTitleElement)
            {
                titleElement = new TitleElement(this);
            }
        }
        else
        {
            titleElement = null;
        }
    }

    /// <summary>
    /// Shared by drawing and hit-testing. The redraw decision is taken before UpdateLayout, because
    /// that call completes the dirty flags. When nothing was dirty and no redraw is forced, the
    /// layout is refreshed but nothing is painted. In hit-test mode, the chart area itself is
    /// tested first, then the title and legend in their drawing order.
    /// </summary>
    private void Render(ChartPainter painter)
    {
        RenderContext context = null;
        IChartFormat format = null;
        bool drawing = painter.IsDrawing;
        if (drawing)
        {
            context = painter.Context;
            bool redraw = painter.ForceRedraw || DrawState.IsDirty;
            UpdateLayout(painter);
            if (!redraw)
            {
                return;
            }
            BeginUpdate(context, true);
            context.BeginFrame();
            format = ChartAreaItem.Format;
            더 brush = painter.CreateFill(format, CurrentBounds, false);
            context.FillRect(brush, CurrentBounds);
            painter.BeginContent();
        }
        else
        {
            painter.TestElement((IChartPainter)this);
        }
        if (drawing)
        {
            // The style object draws only in drawing mode; the hit-test pass skips it.
            textStyle.Draw(painter);
        }
        if (HasTitleElement)
        {
            TitleBlock.DrawBackground(painter);
        }
        if (this.HasLegendElement)
        {
            this.LegendElement.Draw(painter);
        }
        if (drawing)
        {
            painter.EndContent();
            // The border is drawn after the content, so it lies over it. Shapes are drawn after
            // EndUpdate, and the call waits synchronously for them.
            퉰 pen = painter.CreateLine(format);
            context.DrawRect(pen, CurrentBounds);
            EndUpdate(context, true);
            if (HasPlotElement)
            {
                AsyncRunner.Wait(PlotAreaElement.DrawShapesAsync(null, context));
            }
        }
    }

    ChartElementType IChartPainter.ElementType
    {
        get { return ChartElementType.ChartArea; }
    }

    /// <summary>
    /// Handles surround the whole chart area and are marked locked when the chart protects
    /// formatting.
    /// </summary>
    void IChartPainter.DrawSelection(RenderContext context, SelectionPainter selection)
    {
        HandleFlags flags = HandleFlags.All;
        if (Chart.ProtectFormatting)
        {
            flags |= HandleFlags.Locked;
        }
        selection.DrawHandles(context, CurrentBounds, flags);
    }

    bool IChartPainter.HitTest(int x, int y)
    {
        return ContainsLayoutPoint(x, y);
    }

    void IShapeHost.Complete(LayoutFlags flags)
    {
        DrawState.Complete(flags);
    }

    void IShapeHost.Complete(ShapeFlags flags)
    {
        DrawState.Complete(flags);
    }

    void IShapeHost.NotifyAdded(object item)
    {
        this.Owner.NotifyAdded(item);
    }

    void IShapeHost.NotifyRemoved(object item)
    {
        this.Owner.NotifyRemoved(item);
    }

    ShapeChange IShapeHost.ShapeAdded(ShapeModel.ShapeCollection shapes, IShape shape)
    {
        return this.Owner.ShapeAdded(shapes, shape);
    }

    ShapeChange IShapeHost.ShapeRemoved(ShapeModel.ShapeCollection shapes, IShape shape)
    {
        return this.Owner.ShapeRemoved(shapes, shape);
    }

    헹 IShapeHost.ResolveBounds(헹 bounds, ShapeAnchor anchor)
    {
        return this.Owner.ResolveBounds(bounds, anchor);
    }

    WorkbookScope IShapeHost.AcquireWorkbook()
    {
        return this.Owner.AcquireWorkbook();
    }

    bool IShapeHost.IsReadOnly(IShape shape)
    {
        // Shapes are never read-only for this host.
        return false;
    }

    ShapeServices IShapeHost.Services()
    {
        return this.Owner.Services;
    }

    LayoutFlags IShapeHost.PendingLayoutFlags()
    {
        return DrawState.PendingLayoutFlags;
    }

    IChartHost IShapeHost.Host()
    {
        return host;
    }

    Task<ShapeFlags> IShapeHost.GetPendingShapeFlagsAsync(RenderRequest request)
    {
        // Returns an already completed task holding the current pending flags.
        return AsyncRunner.FromResult<ShapeFlags>(DrawState.PendingShapeFlags);
    }

    ShapeFlags IShapeHost.PendingShapeFlags()
    {
        return DrawState.PendingShapeFlags;
    }

    /// <summary>
    /// Visits the chart's shapes with this canvas as the visitor and holds the workbook only for
    /// the visit. The finally matches every acquire with a release even if a visit throws.
    /// </summary>
    void IShapeHost.ReloadShapes(bool force)
    {
        WorkbookScope workbook = this.Owner.AcquireWorkbook();
        try
        {
            ChartView.VisitShapes((IShapeVisitor)this, workbook);
        }
        finally
        {
            this.Owner.ReleaseWorkbook();
        }
    }

    bool IShapeHost.IsPrintable(IShape shape)
    {
        return shape.PrintObject;
    }

    void IShapeHost.ReleaseWorkbook()
    {
        this.Owner.ReleaseWorkbook();
    }

    /// <summary>
    /// Change events are ignored; only the bounds overload adds shapes.
    /// </summary>
    void IShapeVisitor.Visit(WorkbookScope workbook, IShape shape, ShapeEvent change)
    {
    }

    /// <summary>
    /// Forwards each visited shape, with its old and new bounds, to the shapes collection.
    /// </summary>
    void IShapeVisitor.Visit(WorkbookScope workbook, IShape shape, 헹 oldBounds, 헹 newBounds)
    {
        PlotAreaElement.AddShape(shape, oldBounds, newBounds);
    }

    /// <summary>
    /// The chart title as a laid-out text element, reading its model and format through the owning
    /// canvas.
    /// </summary>
    internal class TitleElement : ChartElement
    {
        private ChartCanvas owner;

        internal TitleElement(ChartCanvas owner)
        {
            this.owner = owner;
        }

        internal override ObjectKind ElementKind
        {
            get { return ObjectKind.ChartTitle; }
        }

        /// <summary>
        /// Lays out the title's text frame with wrapping forced, using the model's orientation and
        /// the painter's text limit and angle.
        /// </summary>
        internal void DrawTitle(ChartPainter painter)
        {
            RenderContext context = painter.Context;
            RenderTarget target = painter.Target;
            ChartModel.TitleModel title = TitleView;
            int orientation = title.Orientation;
            int limit = painter.TextLimit;
            int angle = painter.TextAngle;
            ITextFrame textFrame = title.TextFrame;
            ApplyTextFrameAt(context, target, textFrame, orientation, (float)limit, (float)angle, TextLayoutOptions.WrapText);
        }

        protected override IChartFormat Format
        {
            get { return ChartTitle.Format; }
        }

        protected override ChartElementType HitType
        {
            get { return ChartElementType.ChartTitle; }
        }

        private IChartTitle ChartTitle
        {
            get { return owner.ChartTitle; }
        }

        private ChartModel.TitleModel TitleView
        {
            get { return owner.TitleView; }
        }
    }
}
