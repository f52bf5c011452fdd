/*
 * Lays out, paints and hit-tests one chart inside a host, keeping its frame, title, legend and
 * user shapes in step with the chart model. Render, UpdateLayout and Select each open the shared
 * ChartRenderState pass, run PerformLayout or Process through it, and then close it. PerformLayout
 * works through the pending dirty bits in a fixed order and clears each bit it handles. Title,
 * legend and plot-area boxes are stored back into their layouts as fractions of the chart size.
 * Shape callbacks clear change bits through IViewHost.
 */
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class ChartRenderer : UIElement.Appearance.AppearanceVariant, ISelectable, IViewHost
{
    /// <summary>
    /// The host that supplies the chart, its format state, metrics and shape tools; most IViewHost
    /// members forward straight to it.
    /// </summary>
    private readonly IChartHost _container;
    /// <summary>
    /// One pass object is reused for every render, layout and hit test, and it also holds the dirty
    /// state and hit tester read through Dirty and Selection.
    /// </summary>
    private readonly ChartRenderState _pass;
    /// <summary>
    /// Stays null until the layout step that clears PendingParts.Frame has run, so the axis, group
    /// and paint calls on it depend on that step having run at least once.
    /// </summary>
    private ChartFrame _frame;
    /// <summary>
    /// The legend, title and shape fields are null while the chart has none; HasLegend, HasTitle
    /// and HasShapes test exactly these fields.
    /// </summary>
    private LegendPanel _legend;
    private TitleRenderer _title;
    private ShapeBase.ShapeCollection _shapes;
    /// <summary>
    /// The pixel box of the whole chart, set by SetSize with its origin at 0,0; Left, Top, Right,
    /// Width, Height and Contains all read it.
    /// </summary>
    private LayoutElement _layout;
    /// <summary>
    /// Starts true, and SyncSelection follows the host's format state only while it stays set.
    /// </summary>
    private bool _checkFormatState;

    internal ChartRenderer(IChartHost container)
    {
        _container = container;
        _pass = new ChartRenderState(this);
        _layout = new LayoutElement();
        _checkFormatState = true;
    }

    /// <summary>
    /// Returns the layout's bottom edge, which the ClampToBounds overloads use as the lower limit.
    /// </summary>
    internal int GetModelWidth() => _layout.GetBottom();

    internal IChart Chart => Container.GetChart();

    internal IChartArea ChartArea => Chart.ChartArea;

    internal ChartImpl.ChartAreaImpl ChartAreaInternal => (ChartImpl.ChartAreaImpl)ChartArea;

    internal ChartImpl ChartInternal => (ChartImpl)Chart;

    internal IChartHost Container => _container;

    internal IChartTitle ChartTitle => Chart.ChartTitle;

    internal ChartImpl.ChartTitleImpl ChartTitleInternal => (ChartImpl.ChartTitleImpl)ChartTitle;

    internal bool CheckFormatState
    {
        get => _checkFormatState;
        set => _checkFormatState = value;
    }

    internal bool HasLegend => LegendView != null;

    internal bool HasShapes => Shapes != null;

    internal bool HasTitle => Title != null;

    internal int Height => _layout.GetHeight();

    internal PendingChanges Dirty => _pass.GetDirtyState();

    internal int Left => _layout.GetLeft();

    internal ILegend Legend => Chart.Legend;

    internal ChartLegend LegendInternal => (ChartLegend)Legend;

    internal LegendPanel LegendView => _legend;

    internal ChartRenderState Pass => _pass;

    internal IPlotArea PlotArea => Chart.PlotArea;

    internal ChartImpl.PlotAreaImpl PlotAreaInternal => (ChartImpl.PlotAreaImpl)PlotArea;

    internal ChartFrame Frame => _frame;

    internal IntRect Bounds => _layout.GetPixelBox();

    internal int Right => _layout.GetRight();

    internal HitTester Selection => _pass.HitTester;

    internal ShapeBase.ShapeCollection Shapes => _shapes;

    internal TitleRenderer Title => _title;

    internal int Top => _layout.GetTop();

    internal int Width => _layout.GetWidth();

    /// <summary>
    /// Clamps a label's pixel box with the integer overload and writes the moved box back to the
    /// label.
    /// </summary>
    internal void ClampToBounds(DataLabelDrawObject element)
    {
        IntRect bounds = element.GetPixelBox();
        ClampToBounds(ref bounds);
        element.SetPixelBox(bounds);
    }

    /// <summary>
    /// Moves the box inside the chart without resizing it: the far edge is pulled back first, then
    /// the near edge is pinned. Both tests use the edges read before any shift. Example: Left 0,
    /// Right 400 and a box at x 350 with width 100 give right 450, so x becomes 300.
    /// </summary>
    internal void ClampToBounds(ref IntRect bounds)
    {
        int left = bounds.GetLeft();
        int top = bounds.GetTop();
        int right = bounds.GetRight();
        int bottom = bounds.GetBottom();
        if (right > Right)
            bounds.SetX(bounds.GetX() - (right - Right));
        if (left < Left)
            bounds.SetX(Left);
        if (bottom > GetModelWidth())
            bounds.SetY(bounds.GetY() - (bottom - GetModelWidth()));
        if (top < Top)
            bounds.SetY(Top);
    }

    /// <summary>
    /// Edges are truncated to int before comparing. A rect wider than the chart is set to x 0 with
    /// the chart width; one taller is set to y 0 with the chart height, and the early return then
    /// skips the vertical shift.
    /// </summary>
    internal void ClampToBounds(ref FloatRect rect)
    {
        int left = (int)rect.GetX();
        int top = (int)rect.GetY();
        int right = (int)(rect.GetX() + rect.GetWidth());
        int bottom = (int)(rect.GetY() + rect.GetHeight());
        int width = (int)rect.GetWidth();
        int height = (int)rect.GetHeight();
        if (width > Width)
        {
            rect.SetX(0f);
            rect.SetWidth(Width);
        }
        else
        {
            if (right > Right)
                rect.SetX(rect.GetX() - (right - Right));
            if (left < Left)
                rect.SetX(Left);
        }
        if (height > Height)
        {
            rect.SetY(0f);
            rect.SetHeight(Height);
            return;
        }
        if (bottom > GetModelWidth())
            rect.SetY(rect.GetY() - (bottom - GetModelWidth()));
        if (top < Top)
            rect.SetY(Top);
    }

    /// <summary>
    /// Runs only the layout steps, with the pass opened for a non-drawing run, so sizes and
    /// positions are ready without painting.
    /// </summary>
    internal void UpdateLayout(RenderContext context)
    {
        _pass.BeginRender(context, false);
        PerformLayout(_pass);
        _pass.EndRender();
    }

    /// <summary>
    /// Returns null when there are no shapes; otherwise it updates the shapes first only while
    /// change bits are pending, tracking that update task against the lock.
    /// </summary>
    internal async Task<ShapeBase.ShapeCollection> GetShapesAsync(LockedObject locked, RenderContext context)
    {
        if (!HasShapes)
            return null;
        if (Dirty.HasChangeFlags())
            await TaskHelpers.Track(locked, Shapes.UpdateShapesAsync(locked, context));
        return Shapes;
    }

    /// <summary>
    /// Releases the pass and clears the shapes so they are laid out again; with no shapes, only the
    /// pass is released.
    /// </summary>
    internal void InvalidateShapes(RenderContext context)
    {
        _pass.Release();
        if (HasShapes)
            Shapes.Clear(context, true);
    }

    internal bool Contains(int x, int y) => _layout.Contains(x, y);

    /// <summary>
    /// Process lays out before it draws, and EndRender still closes the pass when Process returns
    /// early.
    /// </summary>
    internal void Render(RenderContext context)
    {
        _pass.BeginRender(context, true);
        Process(_pass);
        _pass.EndRender();
    }

    /// <summary>
    /// Re-selects by element kind when the host's reported style differs from the current
    /// selection, and clears the selection when the host reports no format state. The coordinates
    /// are 0 because the selection is made by kind, not by position.
    /// </summary>
    internal void SyncSelection(RenderContext context)
    {
        HitTester selection = Selection;
        if (CheckFormatState)
        {
            ChartImpl.ChartFormatState state = Container.GetFormatState();
            if (state != null)
            {
                if (state.GetStyle() != selection.GetSelectedKind())
                    Select(HitTestMode.Element, state.GetStyle(), 0, 0);
            }
            else
                selection.Clear();
        }
    }

    /// <summary>
    /// Runs Process in hit-test mode, where layout and drawing are skipped and only the chart area,
    /// title and legend are offered the pass.
    /// </summary>
    internal bool Select(HitTestMode action, ChartElementKind kind, int x, int y)
    {
        _pass.BeginHitTest(action, kind, x, y);
        Process(_pass);
        return _pass.EndHitTest();
    }

    internal void SetSize(int width, int height)
    {
        // The new box always starts at 0,0, so only a change of size counts; an equal size leaves
        // the dirty state untouched.
        IntRect bounds = new IntRect(0, 0, width, height);
        if (!Bounds.Equals(bounds))
        {
            _layout.SetPixelBox(bounds);
            // A size change raises the bit the chart's shapes (ShapeBase) read as Layout: Value4
            // (from the V0 twin's member order; Value8 = Rebuild).
            Dirty.Add(PendingParts.얱 | PendingParts.PlotAreaLayout | PendingParts.Title | PendingParts.LegendLayout, ChangeFlags.Value4);
        }
    }

    /// <summary>
    /// Each step below is guarded by its own dirty bit, and any step that can move things adds
    /// PlotAreaLayout so that the frame lays out again. The run is bracketed by chart.hdt and
    /// chart.hds.
    /// </summary>
    private void PerformLayout(ChartRenderState pass)
    {
        RenderContext context = pass.Renderer;
        Workbook workbook = ChartInternal.GetWorkbook();
        // Kept so that RestoreCalculation at the end can put calculation back as it was before
        // layout.
        Calculation calculation = workbook.workbookSet.SuspendCalculation();
        PendingChanges dirty = pass.GetDirtyState();
        ChartImpl chart = ChartInternal;
        if (pass.IsKindC)
            AddUIElement(context);
        chart.hdt();
        // A 3D right-angle view gets a chart-area frame and any other chart a plot-area frame; a
        // newly made frame always asks for fresh plot-area layout.
        if (dirty.HasFlag1())
        {
            if (chart.IsView3DRightAngle())
                _frame = new ChartFrame.ChartAreaFrame(this);
            else
                _frame = new ChartFrame.PlotAreaFrame(this);
            _frame.Invalidate();
            dirty.Add(PendingParts.PlotAreaLayout);
            dirty.Clear(PendingParts.Frame);
        }
        // Axes and chart groups are built from the chart model into the current frame, so these
        // steps depend on the frame step having run.
        if (dirty.HasFlag2())
        {
            _frame.GetAxes().Rebuild(chart.Axes);
            dirty.Clear(PendingParts.Axes);
        }
        if (dirty.HasFlag3())
        {
            _frame.GetGroupRenderers().Build(chart.ChartGroups);
            dirty.Clear(PendingParts.ChartGroups);
        }
        if (dirty.HasFlag4())
        {
            _frame.GetGroupRenderers().Reset();
            dirty.Clear(PendingParts.숨);
        }
        // The legend panel is created or dropped to match the chart before the legend model is
        // loaded into it.
        if (dirty.HasFlag5())
        {
            EnsureLegend(pass);
            if (HasLegend)
                LegendView.Load(Chart.Legend);
            dirty.Clear(PendingParts.Legend);
        }
        // Measuring the legend also forces plot-area layout, because a change in legend size
        // changes the rectangle left for the plot.
        if (dirty.HasFlag6())
        {
            EnsureLegend(pass);
            if (HasLegend)
                LegendView.Update(pass, LegendLayoutStep.Measure);
            dirty.Add(PendingParts.PlotAreaLayout);
            dirty.Clear(PendingParts.LegendLayout);
        }
        // SetSurface and ResetSurface bracket the title, axis, positioning and frame layout steps.
        SetSurface(context, false);
        // This step only measures the title text; the title is positioned in the later positioning
        // step.
        if (dirty.HasFlag7())
        {
            EnsureTitle();
            if (HasTitle)
                Title.Layout(pass);
            dirty.Add(PendingParts.PlotAreaLayout);
            dirty.Clear(PendingParts.Title);
        }
        // Axis labels are measured here, ahead of the positioning step, and plot-area layout is
        // requested again.
        if (dirty.HasFlag9())
        {
            _frame.GetAxes().Draw(pass, AxisStyleOptions.MeasureLabels);
            dirty.Add(PendingParts.PlotAreaLayout);
            dirty.Clear(PendingParts.얱);
        }
        // Positions the title, legend and plot area in pixels, starting from a plot rectangle
        // inset by one LargeGap on every side. Before that, the chart area's size is stored in
        // points.
        if (dirty.HasFlag8())
        {
            int width = Width;
            int height = Height;
            ChartAreaInternal.SetSize(pass.DataIsEmpty.PixelsToPointsX(width), pass.DataIsEmpty.PixelsToPointsY(height));
            bool titleInLayout = false;
            bool legendInLayout = false;
            int margin = pass.LargeGap;
            int padding = pass.LargeGap;
            int titleTop = pass.LargeGap;
            int plotTop = margin;
            int plotLeft = margin;
            int plotRight = width - margin;
            int plotBottom = height - margin;
            int titleBottom = 0;
            if (HasTitle)
            {
                ElementLayout titleLayout = ChartTitleInternal.GetLayout();
                titleLayout.CheckLayout();
                titleInLayout = titleLayout.IsOverlay;
                int titleWidth = Title.GetWidth();
                int titleHeight = Title.GetHeight();
                // An automatic title is centred and sits one gap below the top: a width of 400 and
                // a title width of 100 give left 150. When IsOverlay is set, the plot top moves
                // below the title plus a margin.
                int titleLeft = (width - titleWidth) / 2;
                int titleRight = titleLeft + titleWidth;
                titleBottom = titleTop + titleHeight;
                FloatRect titleRect;
                // An automatic title stores its computed box back as fractions; a manual one takes
                // its position from the stored fractions but keeps the measured size.
                if (titleLayout.Position == ChartElementPosition.Automatic)
                {
                    titleRect = FloatRect.FromLTRB(titleLeft, titleTop, titleRight, titleBottom);
                    StoreLayout(titleLayout, titleRect);
                }
                else
                {
                    titleRect = ToRect(titleLayout);
                    titleRect.SetWidth(titleWidth);
                    titleRect.SetHeight(titleHeight);
                }
                ClampToBounds(ref titleRect);
                Title.SetPixelBox(IntRect.FromRect(titleRect));
                if (titleInLayout)
                    plotTop = titleBottom + margin;
            }
            if (HasLegend)
            {
                ChartLegend legend = LegendInternal;
                ElementLayout legendLayout = legend.GetLayout();
                legendLayout.CheckLayout();
                legendInLayout = legendLayout.IsOverlay;
                LegendView.Update(pass, LegendLayoutStep.Size);
                int legendWidth = LegendView.GetWidth();
                int legendHeight = LegendView.GetHeight();
                int legendLeft, legendTop;
                // A legend with zero width or height is placed at 0,0. Otherwise its position
                // picks the edge, and with IsOverlay set the plot edge on that side moves one
                // margin past the legend. Corner and Top legends drop below the title when the
                // title's IsOverlay is set.
                if (legendWidth > 0 && legendHeight > 0)
                {
                    switch (legend.GetPosition())
                    {
                        case LegendPosition.Bottom:
                            legendLeft = (width - legendWidth) / 2;
                            legendTop = height - padding - legendHeight;
                            if (legendInLayout)
                                plotBottom = legendTop - margin;
                            break;
                        case LegendPosition.Corner:
                            legendLeft = width - padding - legendWidth;
                            legendTop = padding;
                            if (titleInLayout)
                                legendTop += titleBottom;
                            if (legendInLayout)
                                plotRight = legendLeft - margin;
                            break;
                        case LegendPosition.Left:
                            legendLeft = padding;
                            legendTop = (height - legendHeight) / 2;
                            if (legendInLayout)
                                plotLeft = legendLeft + legendWidth + margin;
                            break;
                        case LegendPosition.Top:
                            legendLeft = (width - legendWidth) / 2;
                            legendTop = padding;
                            if (titleInLayout)
                                legendTop += titleBottom;
                            if (legendInLayout)
                                plotTop = legendTop + legendHeight + margin;
                            break;
                        // Any other position sits at the right edge and is centred vertically: a
                        // width of 400, a legend 80 wide and a gap of 8 give left 312.
                        default:
                            legendLeft = width - padding - legendWidth;
                            legendTop = (height - legendHeight) / 2;
                            if (legendInLayout)
                                plotRight = legendLeft - margin;
                            break;
                    }
                }
                else
                    legendLeft = legendTop = 0;
                int legendRight = legendLeft + legendWidth;
                int legendBottom = legendTop + legendHeight;
                FloatRect legendRect;
                // A manual legend keeps its stored size unless IsSpecialWH asks for the measured
                // one.
                if (legendLayout.Position == ChartElementPosition.Automatic)
                    legendRect = FloatRect.FromLTRB(legendLeft, legendTop, legendRight, legendBottom);
                else
                {
                    legendRect = ToRect(legendLayout);
                    if (legendLayout.IsSpecialWH)
                    {
                        legendRect.SetWidth(legendWidth);
                        legendRect.SetHeight(legendHeight);
                    }
                }
                // Unlike the title, the legend's box is stored back in both the automatic and the
                // manual case, and this happens before clamping, so the layout keeps the unclamped
                // box.
                StoreLayout(legendLayout, legendRect);
                ClampToBounds(ref legendRect);
                LegendView.SetBounds(legendRect);
                // Arrange runs after SetBounds, so it works inside the final clamped box.
                LegendView.Update(pass, LegendLayoutStep.Arrange);
            }
            FloatRect plotRect = FloatRect.FromLTRB(plotLeft, plotTop, plotRight, plotBottom);
            // The plot rectangle left over by the title and legend goes to the pass before any
            // axis margin is applied.
            pass.PlotArea = plotRect;
            // The plot area's own layout: ChartFrame.Layout reads its outer box from it.
            ElementLayout plotLayout = PlotAreaInternal.GetLayout();
            plotLayout.CheckLayout();
            bool automatic = plotLayout.Position == ChartElementPosition.Automatic;
            bool useDefault = plotLayout.IsCustom;
            FloatRect innerRect;
            // For an automatic plot area, the axes are drawn in a margin-collecting mode and the
            // collected margins are taken off the plot rectangle.
            if (automatic)
            {
                pass.ResetMargins();
                _frame.GetAxes().Draw(pass, ChartPart.Value2);
                pass.ApplyMargins(ref plotRect, true);
            }
            // Automatic or IsCustom layouts use the computed rectangle; any other layout takes its
            // box from its stored fractions.
            if (automatic | useDefault)
                innerRect = plotRect;
            else
                innerRect = ToRect(plotLayout);
            StoreLayout(plotLayout, innerRect);
            ClampToBounds(ref innerRect);
            _frame.SetClientBounds(innerRect);
        }
        // The frame lays itself out while PendingParts.PlotAreaLayout is pending and clears it (ChartFrame.Layout).
        _frame.Layout(pass);
        dirty.Clear(PendingParts.윛);
        ResetSurface(context, false);
        // Shapes are laid out after Leave, synchronously, over the whole chart. When there are no
        // shapes, the pending change bits are validated so they do not stay pending. Any change
        // bit means the shapes are dirty (the shape layer clears the bits it handled through
        // IViewHost.Invalidate(ChangeFlags)).
        if (dirty.HasChangeFlags())
        {
            EnsureShapes(pass);
            if (HasShapes)
            {
                Shapes.SetBounds(0, 0, Width, Height);
                TaskHelpers.Wait(Shapes.UpdateShapesAsync(null, context));
            }
            else
                dirty.Clear(ChangeFlags.All);
        }
        // Closes the bracket opened by chart.hdt, then puts calculation back.
        chart.hds();
        workbook.workbookSet.RestoreCalculation(calculation);
    }

    /// <summary>
    /// Turns stored fractions into pixels of the current chart size: an XFactor of 0.25 on a width
    /// of 400 gives x 100.
    /// </summary>
    internal FloatRect ToRect(ElementLayout layout)
    {
        layout.CheckLayout();
        double width = Width;
        double height = Height;
        float x = (float)(layout.XFactor * width);
        float y = (float)(layout.YFactor * height);
        float w = (float)(layout.WidthFactor * width);
        float h = (float)(layout.HeightFactor * height);
        return new FloatRect(x, y, w, h);
    }

    /// <summary>
    /// Does the reverse of ToRect. When the width or height is zero, nothing is written and no
    /// division takes place. Example: x 100 on a width of 400 stores 0.25.
    /// </summary>
    internal void StoreLayout(ElementLayout layout, FloatRect rect)
    {
        double width = Width;
        double height = Height;
        if (width > 0d && height > 0d)
        {
            layout.XFactor = rect.GetX() / width;
            layout.WidthFactor = rect.GetWidth() / width;
            layout.YFactor = rect.GetY() / height;
            layout.HeightFactor = rect.GetHeight() / height;
            layout.CheckFactors();
        }
    }

    /// <summary>
    /// Keeps the legend panel in step with Chart.HasLegend. Only an IsKindC pass inserts or removes
    /// its UI element; other passes only create or drop the object.
    /// </summary>
    private void EnsureLegend(ChartRenderState pass)
    {
        if (Chart.HasLegend)
        {
            if (!HasLegend)
            {
                _legend = new LegendPanel(this);
                if (pass.IsKindC)
                    _legend.InsertUIElement(pass.Renderer, 1);
            }
        }
        else if (HasLegend)
        {
            if (pass.IsKindC)
                _legend.RemoveUIElements(pass.Renderer, UIElementsMode.PageBreaks);
            _legend = null;
        }
    }

    /// <summary>
    /// Follows the same pattern for user shapes, where both the collection and its drawer carry UI
    /// elements.
    /// </summary>
    private void EnsureShapes(ChartRenderState pass)
    {
        if (ChartInternal.HasUserShapes())
        {
            if (!HasShapes)
            {
                _shapes = new ShapeBase.ShapeCollection(this);
                if (pass.IsKindC)
                {
                    _shapes.AddUIElement(pass.Renderer);
                    _shapes.GetDrawer().AddUIElement(pass.Renderer);
                }
            }
        }
        else if (HasShapes)
        {
            // Shapes are invalidated first, then the overlay (the shape drawer) is detached before the
            // collection itself. Detaching for good is the release mode that resets every live slot
            // (UIElementsMode.PageBreaks, UIList.ReleaseForPageBreaks); the mode's name at each
            // decompiled caller differs.
            if (pass.IsKindC)
            {
                _shapes.Clear(pass.Renderer, true);
                _shapes.GetDrawer().RemoveUIElements(pass.Renderer, UIElementsMode.PageBreaks);
                _shapes.RemoveUIElements(pass.Renderer, UIElementsMode.PageBreaks);
            }
            _shapes = null;
        }
    }

    /// <summary>
    /// The title has no UI element to add or remove, so it is only created or dropped.
    /// </summary>
    private void EnsureTitle()
    {
        if (Chart.HasTitle)
        {
            if (!HasTitle)
                _title = new TitleRenderer(this);
        }
        else
            _title = null;
    }

    /// <summary>
    /// Shared by rendering and hit testing. When rendering, layout runs first, and nothing is drawn
    /// unless the pass is IsKindB or HasFlag10 is pending. Then the background is filled, drawing
    /// is clipped to the chart, the frame, title and legend paint, and the outline is drawn after
    /// the clip is reset.
    /// </summary>
    private void Process(ChartRenderState pass)
    {
        RenderContext context = null;
        // The format is read only in the rendering branch, where it is set before the outline uses
        // it.
        IChartFormat format = null;
        bool rendering = pass.IsRendererPhase;
        if (rendering)
        {
            context = pass.Renderer;
            bool drawBackground = pass.IsKindB || Dirty.HasFlag10();
            PerformLayout(pass);
            if (!drawBackground)
                return;
            SetSurface(context, true);
            context.BeginGroup();
            format = ChartArea.Format;
            RenderBrush fill = pass.CreateBrush(format, Bounds, false);
            context.FillArea(fill, Bounds);
            pass.ClipToChart();
        }
        else
            pass.HitTest(this);
        if (rendering)
            _frame.Paint(pass);
        // In hit testing, the title's Paint returns at once, because it acts only in the rendering
        // phase.
        if (HasTitle)
            Title.Paint(pass);
        if (HasLegend)
            LegendView.Render(pass);
        if (rendering)
        {
            pass.ResetClip();
            RenderPen line = pass.CreatePen(format);
            context.DrawOutline(line, Bounds);
            ResetSurface(context, true);
            // Shapes are drawn last, on top of the chart, outside the SetSurface and ResetSurface group.
            if (HasShapes)
                TaskHelpers.Wait(Shapes.PaintAsync(null, context));
        }
    }

    ChartElementKind ISelectable.GetSelectionKind() => ChartElementKind.ChartArea;

    /// <summary>
    /// Handles cover the whole chart and are marked locked while the chart protects its formatting.
    /// </summary>
    void ISelectable.AddSelectionHandles(RenderContext context, SelectionHandles handles)
    {
        HandleOptions options = HandleOptions.All;
        if (Chart.ProtectFormatting)
            options |= HandleOptions.Locked;
        handles.Add(context, Bounds, options);
    }

    bool ISelectable.HitTest(int x, int y) => Contains(x, y);

    /// <summary>
    /// Both Invalidate overloads clear the bits the caller reports as handled; they do not add new
    /// ones.
    /// </summary>
    void IViewHost.Invalidate(InvalidateFlags parts) => Dirty.Clear((PendingParts)parts);

    void IViewHost.Invalidate(ChangeFlags changes) => Dirty.Clear(changes);

    void IViewHost.Attach(object listener) => Container.Attach(listener);

    void IViewHost.Detach(object listener) => Container.Detach(listener);

    LockableShapeTool IViewHost.CreateTool(ShapeBase.ShapeCollection shapes, IShape shape) => Container.CreateTool(shapes, shape);

    LockableShapeTool IViewHost.CreateLockedTool(ShapeBase.ShapeCollection shapes, IShape shape) => Container.CreateLockedTool(shapes, shape);

    IntRect IViewHost.Transform(IntRect bounds, ShapeViewArea mode) => Container.Transform(bounds, mode);

    /// <summary>
    /// Shapes measure with the pass's device rather than with the host's.
    /// </summary>
    RenderDevice IViewHost.GetMetrics() => _pass.DataIsEmpty;

    bool IViewHost.IsVisible(IShape shape) => false;

    ShapeSelection2 IViewHost.GetSelection() => Container.GetSelection();

    InvalidateFlags IViewHost.GetPendingInvalidation() => (InvalidateFlags)Dirty.GetState();

    IChartHost IViewHost.GetChartHost() => _container;

    /// <summary>
    /// Does no work; it returns the pending change bits as an already finished task.
    /// </summary>
    Task<ChangeFlags> IViewHost.ProcessAsync(LockedObject locked) => TaskHelpers.FromResult<ChangeFlags>(Dirty.GetChangeFlags());

    ChangeFlags IViewHost.GetChanges() => Dirty.GetChangeFlags();

    /// <summary>
    /// Loads the chart's shapes into the shape list (ShapeBase's Reload calls this as LoadShapes;
    /// V0 ChartCanvas IShapeHost.ReloadShapes). The host's device is taken for the visit and given
    /// back in finally (V0 AcquireWorkbook/ReleaseWorkbook stand where IChartHost has GetMetrics
    /// and Refresh).
    /// </summary>
    void IViewHost.SetSuspended(bool value)
    {
        RenderDevice device = Container.GetMetrics();
        try
        {
            ChartInternal.VisitShapes(this, device);
        }
        finally
        {
            Container.Refresh();
        }
    }

    /// <summary>
    /// One visited shape: added to (or refreshed in) the shape list with its frame and clip frame
    /// (V0 IShapeVisitor.Visit(workbook, shape, oldBounds, newBounds)).
    /// </summary>
    internal void PlaceShape(IShape shape, IntRect frame, IntRect clipFrame) => Shapes.AddShape(shape, frame, clipFrame);

    bool IViewHost.IsSelected(IShape shape) => shape.PrintObject;

    void IViewHost.Refresh() => Container.Refresh();

    // The shape sink interface of this decompile (OnShapeChanged(workbook, shape, GridRect): nothing;
    // OnShapeMoved(workbook, shape, old, new): add to the shape list) is declared by no build; it is
    // V0's IShapeVisitor (ChartCanvas.Visit x2). Its one used callback is PlaceShape below, which
    // ChartImpl.VisitShapes calls directly.

    internal class TitleRenderer : DataLabelDrawObject
    {
        private readonly ChartRenderer _renderer;

        internal TitleRenderer(ChartRenderer renderer)
        {
            _renderer = renderer;
        }

        internal override UIElementKind GetElementKind() => UIElementKind.AxisTitle;

        /// <summary>
        /// Measures the title text through the shared Init, wrapping within the pass's maximum
        /// title width and height.
        /// </summary>
        internal void Layout(ChartRenderState pass)
        {
            RenderContext context = pass.Renderer;
            ScanContext matrix = pass.Target;
            ChartTextLabel text = TitleInternal;
            // The title's orientation is passed on as the label's rotation.
            int xm = TitleInternal.Orientation;
            int maxWidth = pass.MaxTitleWidth;
            int maxHeight = pass.MaxTitleHeight;
            ITextFrame textFrame = text.CreateTextFrame();
            // WordWrap turns on auto text, so option A is set and the width and height limits are
            // applied before the layout is ensured.
            Init(context, matrix, textFrame, xm, maxWidth, maxHeight, TextFormatFlags.WordWrap);
        }

        protected override IChartFormat GetChartFormat() => ChartTitle.Format;

        protected override ChartElementKind SelectionKind => ChartElementKind.ChartTitle;

        private IChartTitle ChartTitle => _renderer.ChartTitle;

        private ChartImpl.ChartTitleImpl TitleInternal => _renderer.ChartTitleInternal;
    }
}
