/*
 * Computes pixel bounds for a chart's title, legend and plot area inside the chart's own box and
 * keeps them in step with the chart model. The work is incremental: SetBounds and other callers
 * raise flags in the shared layout context, and Layout brackets one PerformLayout pass with Begin
 * and End on that context. The pass handles each flag in a fixed order and rebuilds only the parts
 * it names. Most size changes raise the Position flag, so the same pass then places the title,
 * legend and plot area. Manual layout settings are fractions of the chart size, converted both
 * ways by GetLayoutBounds and SetLayoutBounds, and Clamp pulls placed rectangles back inside the
 * box.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Drawing.CustomShapes;

namespace SpreadsheetGear.Drawing.Layout
{
    internal class ChartLayout : LayoutElement.Group.Member, ILayoutItem
    {
        private readonly ChartShape chartShape;
        /// <summary>
        /// Shared by every layout step; holds the change flags that decide what PerformLayout
        /// recomputes.
        /// </summary>
        private readonly ChartLayoutContext layoutContext;
        /// <summary>
        /// Assigned only when the plot type changes, as a 3D or 2D layout depending on the chart.
        /// </summary>
        private PlotAreaLayout plotLayout;
        /// <summary>
        /// Null while no legend layout exists; UpdateLegendLayout creates or drops it to match the
        /// chart.
        /// </summary>
        private ChartLegendLayout legendLayout;
        /// <summary>
        /// Null while no title layout exists; UpdateTitleLayout creates or drops it to match the
        /// chart.
        /// </summary>
        private Title titleLayout;
        /// <summary>
        /// Chart bounds in pixels; every edge, size and clamp below reads this box.
        /// </summary>
        private LayoutBox box;
        private bool isEnabled;

        internal ChartLayout(ChartShape chartShape)
        {
            this.chartShape = chartShape;
            layoutContext = new ChartLayoutContext(this);
            box = new LayoutBox();
            isEnabled = true;
        }

        internal int Bottom => box.GetBottom();

        internal IChart Chart => ChartShape.GetChart();

        internal IChartArea ChartArea => Chart.ChartArea;

        /// <summary>
        /// These casts throw InvalidCastException if the chart hands back some other implementation
        /// of the interface.
        /// </summary>
        internal ChartImpl.ChartAreaImpl InternalChartArea => (ChartImpl.ChartAreaImpl)ChartArea;

        internal ChartImpl InternalChart => (ChartImpl)Chart;

        internal ChartShape ChartShape => chartShape;

        internal IChartTitle ChartTitle => Chart.ChartTitle;

        internal ChartImpl.TitleImpl InternalChartTitle => (ChartImpl.TitleImpl)ChartTitle;

        /// <summary>
        /// True when a legend layout object exists, not when the chart has a legend; the two are
        /// brought in line only by UpdateLegendLayout during a layout pass.
        /// </summary>
        internal bool HasLegend => LegendLayout != null;

        internal bool HasTitle => TitleLayout != null;

        internal int Height => box.GetHeight();

        internal ChartLayoutChanges Changes => layoutContext.GetChanges();

        internal int Left => box.GetLeft();

        internal ILegend Legend => Chart.Legend;

        internal LegendImpl InternalLegend => (LegendImpl)Legend;

        internal ChartLegendLayout LegendLayout => legendLayout;

        internal IPlotArea PlotArea => Chart.PlotArea;

        internal ChartImpl.PlotAreaImpl InternalPlotArea => (ChartImpl.PlotAreaImpl)PlotArea;

        internal PlotAreaLayout PlotLayout => plotLayout;

        internal LayoutRect Bounds => box.GetBounds();

        internal int Right => box.GetRight();

        internal Title TitleLayout => titleLayout;

        internal int Top => box.GetTop();

        internal override LayoutKind Kind => LayoutKind.Chart;

        internal int Width => box.GetWidth();

        /// <summary>
        /// Clamps a measured text item's bounds into the chart box and writes them back; its
        /// position may change, its size does not.
        /// </summary>
        internal void FitInside(TextFrameMinimumSize item)
        {
            LayoutRect bounds = item.GetBounds();
            Clamp(ref bounds);
            item.SetBounds(bounds);
        }

        /// <summary>
        /// Shifts the rectangle left and up by however far it passes the right and bottom edges,
        /// then snaps it to the left and top edges if it starts before them; size never changes.
        /// Both tests use the edges read before any shift. Example: with a box of 0 to 100, a
        /// rectangle at X 80 with width 40 ends at 120, so X becomes 60.
        /// </summary>
        internal void Clamp(ref LayoutRect rect)
        {
            int left = rect.Left;
            int top = rect.Top;
            int right = rect.Right;
            int bottom = rect.Bottom;
            if (right > Right)
                rect.X = rect.X - (right - Right);
            if (left < Left)
                rect.X = Left;
            if (bottom > Bottom)
                rect.Y = rect.Y - (bottom - Bottom);
            if (top < Top)
                rect.Y = Top;
        }

        /// <summary>
        /// Works like the integer overload, but edges are truncated to int for the tests, and a
        /// rectangle wider or taller than the chart is shrunk to the chart size at coordinate 0.
        /// Example: on a chart 400 wide, width 450.3 gives X 0 and width 400, while width 400.7
        /// truncates to 400 and is only shifted.
        /// </summary>
        internal void Clamp(ref LayoutRectF rect)
        {
            int left = (int)rect.Left;
            int top = (int)rect.Top;
            int right = (int)rect.Right;
            int bottom = (int)rect.Bottom;
            int width = (int)rect.Width;
            int height = (int)rect.Height;
            if (width > Width)
            {
                rect.X = 0f;
                rect.Width = Width;
            }
            else
            {
                if (right > Right)
                    rect.X = rect.X - (right - Right);
                if (left < Left)
                    rect.X = Left;
            }
            if (height > Height)
            {
                rect.Y = 0f;
                rect.Height = Height;
                // Height was forced to fit, so the remaining vertical shifts are skipped.
                return;
            }
            if (bottom > Bottom)
                rect.Y = rect.Y - (bottom - Bottom);
            if (top < Top)
                rect.Y = Top;
        }

        /// <summary>
        /// Begin and End bracket the pass on the shared context, which supplies the drawing context
        /// and change flags to every step.
        /// </summary>
        internal void Layout(DrawingContext drawingContext)
        {
            layoutContext.Begin(drawingContext);
            PerformLayout(layoutContext);
            layoutContext.End();
        }

        internal bool Contains(int x, int y)
        {
            return box.Contains(x, y);
        }

        internal void SetBounds(LayoutRect bounds)
        {
            // Unchanged bounds raise no flags, so repeating the same rectangle causes no relayout.
            // A real change forces axis sizes, title, legend size and positions to be recomputed.
            if (!Bounds.Equals(bounds))
            {
                box.SetBounds(bounds);
                Changes.Set(ChartLayoutFlags.AxisSize | ChartLayoutFlags.Position | ChartLayoutFlags.Title | ChartLayoutFlags.LegendSize);
            }
        }

        internal void SetSize(int width, int height)
        {
            // The box always starts at 0,0, so Left and Top are zero after this call.
            SetBounds(new LayoutRect(0, 0, width, height));
        }

        private void PerformLayout(ChartLayoutContext context)
        {
            DrawingContext drawingContext = context.GetDrawingContext();
            SheetView view = context.GetView();
            // Calculation is suspended for the whole pass, and the saved state is restored at the
            // end.
            SpreadsheetGear.Calculation savedCalculation = view.GetWorkbookSet().SuspendCalculation();
            ChartLayoutChanges changes = context.GetChanges();
            ChartImpl chart = InternalChart;
            chart.BeginLayout();
            // Later steps call into plotLayout, which is assigned only here. A new plot layout
            // raises Position so it gets placed in this same pass.
            if (changes.IsPlotTypeChanged())
            {
                if (chart.Is3D())
                    plotLayout = new PlotAreaLayout.ThreeD(this);
                else
                    plotLayout = new PlotAreaLayout.TwoD(this);
                plotLayout.Initialize();
                changes.Set(ChartLayoutFlags.Position);
                changes.Clear(ChartLayoutFlags.PlotType);
            }
            if (changes.AreAxesChanged())
            {
                plotLayout.GetAxesLayout().Initialize(chart.Axes);
                changes.Clear(ChartLayoutFlags.Axes);
            }
            if (changes.AreChartGroupsChanged())
            {
                plotLayout.GetChartGroupsLayout().Initialize(chart.ChartGroups);
                changes.Clear(ChartLayoutFlags.ChartGroups);
            }
            // A series change only refreshes the existing chart groups rather than initializing
            // them again.
            if (changes.AreSeriesChanged())
            {
                plotLayout.GetChartGroupsLayout().Refresh();
                changes.Clear(ChartLayoutFlags.Series);
            }
            // The legend layout is created or dropped to match the chart before it is loaded with
            // entries.
            if (changes.AreLegendEntriesChanged())
            {
                UpdateLegendLayout(context);
                if (HasLegend)
                    LegendLayout.Initialize(Chart.Legend);
                changes.Clear(ChartLayoutFlags.LegendEntries);
            }
            // Prepare runs now; the Measure and Arrange steps follow during positioning, once the
            // legend's place is known.
            if (changes.IsLegendSizeChanged())
            {
                UpdateLegendLayout(context);
                if (HasLegend)
                    LegendLayout.Layout(context, LegendLayoutStep.Prepare);
                changes.Set(ChartLayoutFlags.Position);
                changes.Clear(ChartLayoutFlags.LegendSize);
            }
            // Attached here and detached after EndLayout, so the title, axis and positioning steps
            // and the final plot layout all run in between.
            Attach(drawingContext, false);
            if (changes.IsTitleChanged())
            {
                UpdateTitleLayout();
                if (HasTitle)
                    TitleLayout.Layout(context);
                changes.Set(ChartLayoutFlags.Position);
                changes.Clear(ChartLayoutFlags.Title);
            }
            // New axis sizes change the space around the plot, so they also force repositioning.
            if (changes.IsAxisSizeChanged())
            {
                plotLayout.GetAxesLayout().Measure(context, AxisMeasureStep.Size);
                changes.Set(ChartLayoutFlags.Position);
                changes.Clear(ChartLayoutFlags.AxisSize);
            }
            if (changes.IsPositionChanged())
            {
                // The plot rectangle starts as the chart box inset by the margin on every side,
                // and the title and legend then push its edges in when they reserve space.
                // Example: a 400 by 300 chart with margin 5 starts at 5,5 to 395,295.
                int width = Width;
                int height = Height;
                // Chart area size is set in points, so the pixel size is converted through the
                // view.
                InternalChartArea.SetSize(view.PixelsToPointsX(width), view.PixelsToPointsY(height));
                bool titleReservesSpace = false;
                bool legendReservesSpace = false;
                int margin = context.GetMargin();
                int padding = context.GetPadding();
                int titleTop = context.GetPadding();
                int plotTop = margin;
                int plotLeft = margin;
                int plotRight = width - margin;
                int plotBottom = height - margin;
                int titleBottom = 0;
                if (HasTitle)
                {
                    ManualLayout titleManualLayout = InternalChartTitle.GetManualLayout();
                    titleManualLayout.Refresh();
                    titleReservesSpace = titleManualLayout.ReservesSpace();
                    int titleWidth = TitleLayout.GetWidth();
                    int titleHeight = TitleLayout.GetHeight();
                    int top = titleTop;
                    // The title is centred horizontally and sits padding pixels below the top. For
                    // example, a chart width of 400 and a title width of 120 give left 140 and
                    // right 260.
                    int left = (width - titleWidth) / 2;
                    int right = left + titleWidth;
                    titleBottom = top + titleHeight;
                    LayoutRectF titleBounds;
                    // An automatic title writes its computed place back to the model as fractions.
                    // A manual one takes its position from the model but keeps its measured size.
                    if (titleManualLayout.IsAutomatic())
                    {
                        titleBounds = LayoutRectF.FromLTRB(left, top, right, titleBottom);
                        SetLayoutBounds(titleManualLayout, titleBounds);
                    }
                    else
                    {
                        titleBounds = GetLayoutBounds(titleManualLayout);
                        titleBounds.Width = titleWidth;
                        titleBounds.Height = titleHeight;
                    }
                    Clamp(ref titleBounds);
                    TitleLayout.SetBounds(titleBounds);
                    // Only a space-reserving title moves the plot top below it.
                    if (titleReservesSpace)
                        plotTop = titleBottom + margin;
                }
                if (HasLegend)
                {
                    LegendImpl legend = InternalLegend;
                    ManualLayout legendManualLayout = legend.GetManualLayout();
                    legendManualLayout.Refresh();
                    legendReservesSpace = legendManualLayout.ReservesSpace();
                    LegendLayout.Layout(context, LegendLayoutStep.Measure);
                    int legendWidth = LegendLayout.GetPreferredWidth();
                    int legendHeight = LegendLayout.GetPreferredHeight();
                    int legendLeft, legendTop;
                    // A legend with zero width or height is parked at the origin instead of being
                    // positioned.
                    if (legendWidth > 0 && legendHeight > 0)
                    {
                        // Each position sets the legend corner and, when the legend reserves
                        // space, moves the facing plot edge to leave a margin. Example for Bottom:
                        // height 300, padding 5 and legend height 40 give a top of 255, so
                        // plotBottom becomes 255 minus the margin.
                        switch (legend.GetPosition())
                        {
                            case LegendPosition.Bottom:
                                legendLeft = (width - legendWidth) / 2;
                                legendTop = height - padding - legendHeight;
                                if (legendReservesSpace)
                                    plotBottom = legendTop - margin;
                                break;
                            case LegendPosition.Corner:
                                legendLeft = width - padding - legendWidth;
                                legendTop = padding;
                                // Top and Corner legends move down by the title's bottom edge when
                                // the title reserves space.
                                if (titleReservesSpace)
                                    legendTop += titleBottom;
                                if (legendReservesSpace)
                                    plotRight = legendLeft - margin;
                                break;
                            case LegendPosition.Left:
                                legendLeft = padding;
                                legendTop = (height - legendHeight) / 2;
                                if (legendReservesSpace)
                                    plotLeft = legendLeft + legendWidth + margin;
                                break;
                            case LegendPosition.Top:
                                legendLeft = (width - legendWidth) / 2;
                                legendTop = padding;
                                if (titleReservesSpace)
                                    legendTop += titleBottom;
                                if (legendReservesSpace)
                                    plotTop = legendTop + legendHeight + margin;
                                break;
                            // Any other position places the legend at the right edge, centred
                            // vertically.
                            default:
                                legendLeft = width - padding - legendWidth;
                                legendTop = (height - legendHeight) / 2;
                                if (legendReservesSpace)
                                    plotRight = legendLeft - margin;
                                break;
                        }
                    }
                    else
                    {
                        legendLeft = legendTop = 0;
                    }
                    int legendRight = legendLeft + legendWidth;
                    int legendBottom = legendTop + legendHeight;
                    LayoutRectF legendBounds;
                    // A manual legend keeps its own position and, when its size is automatic,
                    // takes the measured size.
                    if (legendManualLayout.IsAutomatic())
                    {
                        legendBounds = LayoutRectF.FromLTRB(legendLeft, legendTop, legendRight, legendBottom);
                    }
                    else
                    {
                        legendBounds = GetLayoutBounds(legendManualLayout);
                        if (legendManualLayout.IsSizeAutomatic())
                        {
                            legendBounds.Width = legendWidth;
                            legendBounds.Height = legendHeight;
                        }
                    }
                    // Bounds are written back to the model before clamping, so the stored
                    // fractions can lie outside the chart while the drawn legend stays inside.
                    SetLayoutBounds(legendManualLayout, legendBounds);
                    Clamp(ref legendBounds);
                    LegendLayout.SetBounds(legendBounds);
                    // Arrange lays out the entries within the final, clamped bounds.
                    LegendLayout.Layout(context, LegendLayoutStep.Arrange);
                }
                LayoutRectF plotBounds = LayoutRectF.FromLTRB(plotLeft, plotTop, plotRight, plotBottom);
                // The context receives the provisional plot rectangle before any axis fitting.
                context.SetPlotBounds(plotBounds);
                ManualLayout plotManualLayout = InternalPlotArea.GetManualLayout();
                plotManualLayout.Refresh();
                bool plotIsAutomatic = plotManualLayout.IsAutomatic();
                bool plotUsesAutomaticBounds = plotManualLayout.UsesAutomaticBounds();
                // For an automatic plot, insets are reset and the axes fitted inside; the context
                // then adjusts the rectangle for the fitted axes.
                if (plotIsAutomatic)
                {
                    context.ResetPlotInsets();
                    plotLayout.GetAxesLayout().Fit(context, AxisFitMode.Inside);
                    context.AdjustPlotBounds(ref plotBounds, true);
                }
                LayoutRectF plotAreaBounds;
                // Manual bounds apply only when the plot is neither automatic nor using automatic
                // bounds.
                if (plotIsAutomatic || plotUsesAutomaticBounds)
                    plotAreaBounds = plotBounds;
                else
                    plotAreaBounds = GetLayoutBounds(plotManualLayout);
                SetLayoutBounds(plotManualLayout, plotAreaBounds);
                Clamp(ref plotAreaBounds);
                plotLayout.SetBounds(plotAreaBounds);
                changes.Clear(ChartLayoutFlags.Position);
            }
            // Plot contents are laid out on every pass, whatever flags were set.
            plotLayout.Layout(context);
            changes.Clear(ChartLayoutFlags.Content);
            chart.EndLayout();
            Detach(drawingContext, false);
            view.GetWorkbookSet().RestoreCalculation(savedCalculation);
        }

        internal LayoutRectF GetLayoutBounds(ManualLayout layout)
        {
            // Model values are fractions of the chart size, so X 0.25 on a 400-pixel-wide chart
            // gives 100. Refresh runs first so the current model values are read.
            layout.Refresh();
            double width = Width;
            double height = Height;
            float x = (float)(layout.GetX() * width);
            float y = (float)(layout.GetY() * height);
            float w = (float)(layout.GetWidth() * width);
            float h = (float)(layout.GetHeight() * height);
            return new LayoutRectF(x, y, w, h);
        }

        internal void SetLayoutBounds(ManualLayout layout, LayoutRectF bounds)
        {
            double width = Width;
            double height = Height;
            // Skipped for a zero-width or zero-height chart, so no fraction is computed from a
            // zero divisor. Otherwise this is the inverse of GetLayoutBounds: a left of 100 on 400
            // pixels stores 0.25, and Apply then commits the values.
            if (width > 0d && height > 0d)
            {
                layout.SetX(bounds.Left / width);
                layout.SetWidth(bounds.Width / width);
                layout.SetY(bounds.Top / height);
                layout.SetHeight(bounds.Height / height);
                layout.Apply();
            }
        }

        private void UpdateLegendLayout(ChartLayoutContext context)
        {
            if (Chart.HasLegend)
            {
                // An existing legend layout is kept rather than rebuilt.
                if (!HasLegend)
                    legendLayout = new ChartLegendLayout(this);
            }
            else
            {
                // The old legend layout is told it was removed before it is dropped.
                if (HasLegend)
                    LegendLayout.Notify(context.GetDrawingContext(), LayoutChange.Removed);
                legendLayout = null;
            }
        }

        private void UpdateTitleLayout()
        {
            if (Chart.HasTitle)
            {
                if (!HasTitle)
                    titleLayout = new Title(this);
            }
            else
            {
                // The title layout is dropped without a removal notice.
                titleLayout = null;
            }
        }

        /// <summary>
        /// Measures the chart title as a minimum-size text frame, using the context's limits on
        /// title height and width.
        /// </summary>
        internal class Title : TextFrameMinimumSize
        {
            private readonly ChartLayout owner;

            internal Title(ChartLayout owner)
            {
                this.owner = owner;
            }

            internal override LayoutKind Kind => LayoutKind.ChartTitle;

            internal void Layout(ChartLayoutContext context)
            {
                DrawingContext drawingContext = context.GetDrawingContext();
                MeasureContext measureContext = context.GetMeasureContext();
                ChartImpl.TitleImpl title = Model;
                int orientation = title.Orientation;
                int maxHeight = context.GetMaxTitleHeight();
                int maxWidth = context.GetMaxTitleWidth();
                SpreadsheetGear.Shapes.ITextFrame textFrame = title.GetTextFrame();
                // The Width flag marks words as visible, so auto-size and word wrap are set on for
                // the title.
                Init(drawingContext, measureContext, textFrame, orientation, maxHeight, maxWidth, TextFrameMinimumSizeFlags.Width);
            }

            /// <summary>
            /// Read through the owner on each use, so it always reflects the chart's current title
            /// object.
            /// </summary>
            private ChartImpl.TitleImpl Model => owner.InternalChartTitle;
        }
    }
}
