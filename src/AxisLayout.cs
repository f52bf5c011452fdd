/*
 * Base layout for one chart axis, turning its settings and scale into pixel positions for the tick
 * band, ticks, gridlines, labels and title. Initialize reads the axis and its crossing axis, fixes
 * the orientation and label side, and builds the matching AxisScale. The chart then calls
 * LayoutPart to reserve margins, ProcessStage once per AxisStyleOptions stage to measure, fit and
 * place, and Draw once per layer. LayoutPart and ProcessStage refresh the cached bounds first.
 * Subclasses supply geometry through four abstract hooks, and ToPixel maps a scale fraction onto
 * the tick band held in the AxisTickLayout.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    private readonly AxisSet axisSet;
    private readonly AxisLabelMetrics labelMetrics;
    private readonly AxisTickLayout tickLayout;
    private readonly AxisLabelItem.AxisLabelLine.AxisLabelLineCollection labelLines;
    private ChartAxis axis;
    private AxisLayout crossAxis;
    /// <summary>
    /// scale is built by Initialize and is the one this axis fits and places. activeScale is used
    /// for value-to-pixel conversion and may be another axis's scale after ResolveSharedScale.
    /// </summary>
    private AxisScale scale;
    private AxisScale activeScale;
    private AxisTitleLayout titleLayout;
    private SpreadsheetGear.Charts.TickMark majorTickMark;
    private SpreadsheetGear.Charts.TickMark minorTickMark;
    private SpreadsheetGear.Charts.TickLabelPosition tickLabelPosition;
    /// <summary>
    /// Refreshed by UpdateBounds: plotBounds comes from the host, axisBounds from the render
    /// state's PlotBounds, and innerBounds is a centred square within axisBounds.
    /// </summary>
    private IntRect plotBounds;
    private IntRect axisBounds;
    private IntRect innerBounds;
    private bool isSuppressed;
    private bool isReversed;
    /// <summary>
    /// Far-side flags set by Initialize from the crossing axis. labelsOnFarSide chooses the side
    /// for labels and strips; crossesAtFarSide chooses which box edge carries the tick band.
    /// </summary>
    private bool labelsOnFarSide;
    private bool crossesAtFarSide;
    private bool isVertical;
    private bool isVisible;

    /// <summary>
    /// Geometry hooks for subclasses. fraction is a scale position as returned by the scale's
    /// fraction methods, turned into pixels with ToPixel where the subclass needs it.
    /// </summary>
    protected abstract IntRect GetLabelLineBounds(int offset, int thickness);

    protected abstract void GetGridlineSegment(double fraction, out int left, out int top, out int right, out int bottom);

    protected abstract void GetLabelAnchor(double fraction, out int x, out int y);

    protected abstract void GetTickAnchor(double fraction, out int x, out int y);

    internal AxisLayout(AxisSet axes)
    {
        axisSet = axes;
        labelMetrics = new AxisLabelMetrics();
        tickLayout = new AxisTickLayout();
        labelLines = new AxisLabelItem.AxisLabelLine.AxisLabelLineCollection(this);
    }

    internal ChartAxis GetAxis()
    {
        return axis;
    }

    internal bool IsDateAxis()
    {
        return GetActiveScale().GetScaleKind() == AxisScaleKind.TimeCategory;
    }

    internal bool IsLogAxis()
    {
        return GetActiveScale().GetScaleKind() == AxisScaleKind.Value;
    }

    internal AxisTickLayout GetTickLayout()
    {
        return tickLayout;
    }

    /// <summary>
    /// Returns the tick band's top coordinate; the label and tick code uses it as the band's top
    /// edge.
    /// </summary>
    internal int GetTickCount()
    {
        return GetTickLayout().GetTop();
    }

    internal void SetTickTop(int top)
    {
        GetTickLayout().SetTop(top);
    }

    internal bool GetIsReversed()
    {
        return isReversed;
    }

    internal bool IsVisible()
    {
        return isVisible;
    }

    internal AxisLabelItem.AxisLabelLine.AxisLabelLineCollection GetLabelLines()
    {
        return labelLines;
    }

    internal AxisTitleLayout GetTitleLayout()
    {
        return titleLayout;
    }

    /// <summary>
    /// Pixel width of one category step: the distance between the positions of value and value + 1 on
    /// the active scale. The difference goes through 㺫.뽔 so that a reversed axis still gives a
    /// usable size.
    /// </summary>
    internal int GetCategoryWidth(double value)
    {
        // Example: on a horizontal, non-reversed band from 0 to 400, fractions 0.25 and 0.5 map to
        // pixels 100 and 200, so the width is 100.
        AxisScale currentScale = GetActiveScale();
        double next = currentScale.ValueToFraction(value + 1.0);
        double current = currentScale.ValueToFraction(value);
        int nextPixel = ToPixel(next);
        return ArrayUtil.Abs(ToPixel(current) - nextPixel);
    }

    internal double GetScaleBound(bool barBase)
    {
        return GetActiveScale().GetScaleBound(barBase);
    }

    internal int ClampScaleIndex(int index)
    {
        return GetActiveScale().ClampScaleIndex(index);
    }

    internal void ClampScaleRange(ref double minimum, ref double maximum)
    {
        GetActiveScale().ClampScaleRange(ref minimum, ref maximum);
    }

    internal int ValueToPosition(double value)
    {
        double fraction = GetActiveScale().ValueToPointFraction(value);
        return ToPixel(fraction);
    }

    internal bool IsValidValue(double value)
    {
        return GetActiveScale().IsValidValue(value);
    }

    internal bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
    {
        return GetActiveScale().IsInRange(value, checkMinimum, checkMaximum);
    }

    internal void SetAxis(ChartAxis chartAxis)
    {
        axis = chartAxis;
    }

    /// <summary>
    /// SetAxis must be called first. Every flag is recomputed, so Initialize can run again on the
    /// same layout.
    /// </summary>
    internal void Initialize(ChartImpl.ChartTypeState.AxisUsage usage)
    {
        SpreadsheetGear.Charts.AxisType type = axis.Type;
        ChartAxis.AxisOptions options = axis.GetOptions();
        AxisScaleKind kind = axis.GetAxisKind();
        // When the usage reports horizontal, category axes run vertically and value axes
        // horizontally; series axes are always horizontal.
        bool categoryIsVertical = usage.IsHorizontal();
        isSuppressed = usage.HasRadarLabels();
        isReversed = options.GetReversePlotOrder();
        isVisible = axis.IsVisible();
        majorTickMark = axis.MajorTickMark;
        minorTickMark = axis.MinorTickMark;
        tickLabelPosition = axis.GetTickLabels().GetPosition();
        crossAxis = axisSet.OtherAxis(type);
        crossesAtFarSide = false;
        labelsOnFarSide = false;
        // Suppressed axes keep their labels next to the axis unless labels are off. They drop tick
        // marks where gridlines are drawn and never get a title.
        if (isSuppressed)
        {
            if (tickLabelPosition != SpreadsheetGear.Charts.TickLabelPosition.None)
            {
                tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
            }
            if (HasMajorGridlines())
            {
                majorTickMark = SpreadsheetGear.Charts.TickMark.None;
            }
            if (HasMinorGridlines())
            {
                minorTickMark = SpreadsheetGear.Charts.TickMark.None;
            }
            titleLayout = null;
        }
        else
        {
            if (crossAxis != null)
            {
                ChartAxis.AxisOptions crossOptions = crossAxis.GetAxis().GetOptions();
                bool crossesAtMaximum = crossOptions.GetCrosses() == SpreadsheetGear.Charts.AxisCrosses.Maximum;
                bool crossReversed = crossOptions.GetReversePlotOrder();
                bool labelsLow = tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.Low;
                bool labelsHigh = tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.High;
                // Labels go to the far side when the cross axis crosses at its maximum, unless
                // they are set Low; otherwise they go there only when set High. Example: crossing
                // at maximum with position NextToAxis puts the labels on the far side.
                crossesAtFarSide = crossesAtMaximum;
                labelsOnFarSide = (crossesAtMaximum ? (!labelsLow) : labelsHigh);
                // A reversed cross axis mirrors both sides. Low and High are swapped so that
                // GetLabelBaseX and GetLabelBaseY follow the mirrored edge.
                if (crossReversed)
                {
                    crossesAtFarSide = !crossesAtFarSide;
                    labelsOnFarSide = !labelsOnFarSide;
                    if (labelsLow)
                    {
                        tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.High;
                    }
                    else if (labelsHigh)
                    {
                        tickLabelPosition = SpreadsheetGear.Charts.TickLabelPosition.Low;
                    }
                }
            }
            if (axis.HasTitle)
            {
                // An existing title layout is reused across calls.
                if (titleLayout == null)
                {
                    titleLayout = new AxisTitleLayout(this);
                }
            }
            else
            {
                titleLayout = null;
            }
        }
        switch (type)
        {
        case SpreadsheetGear.Charts.AxisType.Category:
            isVertical = categoryIsVertical;
            break;
        case SpreadsheetGear.Charts.AxisType.Series:
            isVertical = false;
            break;
        case SpreadsheetGear.Charts.AxisType.Value:
            isVertical = !categoryIsVertical;
            break;
        }
        // Value axes get a linear or logarithmic scale according to the scale type. Time-category
        // axes get a DateScale. Category axes get a CategoryScale2 on the series axis and a
        // TickIntervalScale otherwise.
        switch (kind)
        {
        case AxisScaleKind.Value:
            switch (options.GetScaleType())
            {
            case SpreadsheetGear.Charts.ScaleType.Linear:
                scale = new AxisScale.NumericScaleBase.LinearScale(this);
                break;
            case SpreadsheetGear.Charts.ScaleType.Logarithmic:
                scale = new AxisScale.NumericScaleBase.LogarithmicScale(this);
                break;
            }
            break;
        case AxisScaleKind.TimeCategory:
            scale = new AxisScale.AxisScaleBase.DateScale(this);
            break;
        case AxisScaleKind.Category:
            if (type == SpreadsheetGear.Charts.AxisType.Series)
            {
                scale = new AxisScale.AxisScaleBase.CategoryScale2(this);
            }
            else
            {
                scale = new AxisScale.AxisScaleBase.TickIntervalScale(this);
            }
            break;
        }
        scale.SetOptions(options, kind);
        // Each Initialize returns to the axis's own scale; ResolveSharedScale must run afterwards
        // to switch to a shared one.
        activeScale = scale;
    }

    internal void ResolveSharedScale()
    {
        // When the axis group reports a shared index for this axis type, conversions use that
        // axis's scale. A missing axis at that index leaves the own scale active.
        if (GetAxisGroup().TryGetSharedIndex(GetAxisType(), out var index))
        {
            AxisLayout shared = GetAxisSet().GetAxis(index, GetAxisType());
            if (shared != null)
            {
                activeScale = shared.GetScale();
            }
        }
    }

    internal void LayoutPart(ChartRenderState context)
    {
        UpdateBounds(context);
        OnLayoutPart(context, context.Part);
    }

    protected virtual void OnLayoutPart(ChartRenderState context, ChartPart part)
    {
        // Title space is reserved only in the Value2 part.
        if (part == ChartPart.Value2 && HasTitle())
        {
            GetTitleLayout().ReserveSpace(context);
        }
    }

    internal void ProcessStage(ChartRenderState context)
    {
        UpdateBounds(context);
        OnProcessStage(context, context.AxisStyle);
    }

    protected virtual void OnProcessStage(ChartRenderState context, AxisStyleOptions stage)
    {
        switch (stage)
        {
        case AxisStyleOptions.MeasureLabels:
            // Metrics are measured before the scale loads its options, so the font and rotation
            // are known when labels are laid out later.
            labelMetrics.Measure(context, GetAxis(), IsVertical(), LabelsOnFarSide());
            scale.RunPhase(context, AxisScalePhase.LoadOptions);
            break;
        case AxisStyleOptions.ArrangeTitle:
            if (HasTitle())
            {
                GetTitleLayout().Arrange(context, AxisTitleLayoutStep.Measure);
            }
            break;
        case AxisStyleOptions.FitLogLabels:
        case AxisStyleOptions.FitLabels:
            // IsScaleStage lets only one of the two fit stages run per axis. The ticks are reset
            // and a first layout runs. After that, AdjustForLabels returns false whenever it
            // changed rotation or tick density, and labels are laid out again until it returns
            // true.
            if (IsScaleStage(stage))
            {
                scale.AdjustForLabels(context, AxisFitStep.ResetTicks);
                scale.RunPhase(context, AxisScalePhase.LayoutLabels);
                while (!scale.AdjustForLabels(context, AxisFitStep.AdjustToFit))
                {
                    scale.RunPhase(context, AxisScalePhase.LayoutLabels);
                }
            }
            break;
        case AxisStyleOptions.PlaceTicksAndLabels:
            // Placement runs first, then the line strips are computed, then the title is placed;
            // Reset drops the measured font afterwards.
            scale.RunPhase(context, AxisScalePhase.PlaceLabels);
            labelLines.ComputeBounds(context);
            if (HasTitle())
            {
                GetTitleLayout().Arrange(context, AxisTitleLayoutStep.Place);
            }
            labelMetrics.Reset();
            break;
        }
    }

    internal void Draw(ChartRenderState context)
    {
        if (context.Phase != RenderPhase.Rendering)
        {
            return;
        }
        OnDraw(context, context.LegendStyle);
    }

    protected virtual void OnDraw(ChartRenderState context, LegendStyleOptions layer)
    {
        switch (layer)
        {
        case LegendStyleOptions.Labels:
            labelLines.Draw(context);
            if (HasTitle())
            {
                GetTitleLayout().Paint(context);
            }
            break;
        case LegendStyleOptions.AxisLine:
            if (IsVisible())
            {
                RenderContext renderer = context.Renderer;
                RenderPen format = context.CreatePen(axis.Format);
                GetTickLayout().DrawAxisLine(renderer, format);
            }
            break;
        case LegendStyleOptions.Gridlines:
            // Minor gridlines are drawn before major ones, so the majors end up on top.
            if (HasMinorGridlines())
            {
                RenderContext renderer = context.Renderer;
                RenderPen minorFormat = context.CreatePen(axis.MinorGridlines.Format);
                GetTickLayout().DrawMinorGridlines(renderer, minorFormat);
            }
            if (HasMajorGridlines())
            {
                RenderContext renderer = context.Renderer;
                RenderPen majorFormat = context.CreatePen(axis.MajorGridlines.Format);
                GetTickLayout().DrawMajorGridlines(renderer, majorFormat);
            }
            break;
        }
    }

    private AxisSet GetAxisSet()
    {
        return axisSet;
    }

    private SpreadsheetGear.Charts.AxisType GetAxisType()
    {
        return axis.Type;
    }

    private int GetTickBottom()
    {
        return GetTickLayout().GetBottom();
    }

    private void SetTickBottom(int bottom)
    {
        GetTickLayout().SetBottom(bottom);
    }

    private int GetTickHeight()
    {
        return GetTickLayout().GetHeight();
    }

    private int GetTickLeft()
    {
        return GetTickLayout().GetLeft();
    }

    private void SetTickLeft(int left)
    {
        GetTickLayout().SetLeft(left);
    }

    private int GetTickRight()
    {
        return GetTickLayout().GetRight();
    }

    private void SetTickRight(int right)
    {
        GetTickLayout().SetRight(right);
    }

    private int GetTickWidth()
    {
        return GetTickLayout().GetWidth();
    }

    private ChartImpl GetChartState()
    {
        return GetChartContext().GetHost();
    }

    private ChartRenderer GetRenderer()
    {
        return GetChartContext().GetChartRenderer();
    }

    private int GetPlotBottom()
    {
        return plotBounds.GetBottom();
    }

    private int GetPlotHeight()
    {
        return plotBounds.GetHeight();
    }

    private int GetPlotLeft()
    {
        return plotBounds.GetLeft();
    }

    private int GetPlotRight()
    {
        return plotBounds.GetRight();
    }

    private int GetPlotTop()
    {
        return plotBounds.GetTop();
    }

    private int GetPlotWidth()
    {
        return plotBounds.GetWidth();
    }

    private ChartLayout.AxisGroup2 GetAxisGroup()
    {
        return GetAxis().GetAxisGroup(true);
    }

    /// <summary>
    /// Labels, major ticks and minor ticks all require a visible axis; gridlines do not.
    /// </summary>
    private bool HasTickLabels()
    {
        if (IsVisible())
        {
            return tickLabelPosition != SpreadsheetGear.Charts.TickLabelPosition.None;
        }
        return false;
    }

    private bool HasMajorGridlines()
    {
        return GetAxis().HasMajorGridlines;
    }

    private bool HasMajorTicks()
    {
        if (IsVisible())
        {
            return majorTickMark != SpreadsheetGear.Charts.TickMark.None;
        }
        return false;
    }

    private bool HasMinorGridlines()
    {
        return GetAxis().HasMinorGridlines;
    }

    private bool HasMinorTicks()
    {
        if (IsVisible())
        {
            return minorTickMark != SpreadsheetGear.Charts.TickMark.None;
        }
        return false;
    }

    private bool HasTitle()
    {
        return titleLayout != null;
    }

    private bool IsSuppressed()
    {
        return isSuppressed;
    }

    private bool LabelsOnFarSide()
    {
        return labelsOnFarSide;
    }

    private bool CrossesAtFarSide()
    {
        return crossesAtFarSide;
    }

    private bool LabelsNextToAxis()
    {
        return tickLabelPosition == SpreadsheetGear.Charts.TickLabelPosition.NextToAxis;
    }

    private bool IsVertical()
    {
        return isVertical;
    }

    private SpreadsheetGear.Charts.TickMark GetMajorTickMark()
    {
        return majorTickMark;
    }

    private SpreadsheetGear.Charts.TickMark GetMinorTickMark()
    {
        return minorTickMark;
    }

    private int GetAxisBottom()
    {
        return axisBounds.GetBottom();
    }

    private int GetAxisHeight()
    {
        return axisBounds.GetHeight();
    }

    private int GetAxisLeft()
    {
        return axisBounds.GetLeft();
    }

    private int GetAxisRight()
    {
        return axisBounds.GetRight();
    }

    private int GetAxisTop()
    {
        return axisBounds.GetTop();
    }

    private int GetAxisWidth()
    {
        return axisBounds.GetWidth();
    }

    private int GetInnerWidth()
    {
        return innerBounds.GetWidth();
    }

    private ChartFrame GetChartContext()
    {
        return GetAxisSet().Owner();
    }

    private AxisLabelMetrics GetLabelMetrics()
    {
        return labelMetrics;
    }

    /// <summary>
    /// Pixel where this axis meets the cross axis, computed on the cross axis's own scale and band;
    /// crossAxis must be set.
    /// </summary>
    private int GetCrossPosition()
    {
        AxisScale crossScale = crossAxis.GetScale();
        double crossesAt = crossScale.GetCrossesAt();
        double fraction = crossScale.ValueToFraction(crossesAt);
        return crossAxis.ToPixel(fraction);
    }

    private AxisScale GetScale()
    {
        return scale;
    }

    private AxisScale GetActiveScale()
    {
        return activeScale;
    }

    private ChartAxis.TickLabelSet GetTickLabels()
    {
        return GetAxis().GetTickLabels();
    }

    private int GetLabelBaseX()
    {
        // Low labels sit at the axis box's left edge, High labels at its right edge, and
        // NextToAxis labels at the tick band.
        return tickLabelPosition switch
        {
            SpreadsheetGear.Charts.TickLabelPosition.Low => GetAxisLeft(),
            SpreadsheetGear.Charts.TickLabelPosition.High => GetAxisRight(),
            _ => GetTickLeft(),
        };
    }

    private int GetLabelBaseY()
    {
        // Low maps to the box bottom, High to the box top, and any other position to the tick
        // band's top.
        return tickLabelPosition switch
        {
            SpreadsheetGear.Charts.TickLabelPosition.Low => GetAxisBottom(),
            SpreadsheetGear.Charts.TickLabelPosition.High => GetAxisTop(),
            _ => GetTickCount(),
        };
    }

    private bool IsScaleStage(AxisStyleOptions stage)
    {
        // FitLogLabels runs for axes whose active scale kind is Value (IsLogAxis); FitLabels runs
        // for all others.
        return stage switch
        {
            AxisStyleOptions.FitLabels => !IsLogAxis(),
            AxisStyleOptions.FitLogLabels => IsLogAxis(),
            _ => false,
        };
    }

    private bool IsLabelPart(ChartPart part)
    {
        // Value0 always counts, Value1 counts only when IsLogAxis, and every other part counts as
        // well.
        return part switch
        {
            ChartPart.Value0 => true,
            ChartPart.Value1 => IsLogAxis(),
            _ => true,
        };
    }

    private int ToPixel(double fraction)
    {
        // Vertical axes grow upward from the band bottom unless reversed. Example: a band from 50
        // to 350 with fraction 0.25 gives offset 75 and pixel 275, or 125 when reversed.
        // Horizontal axes grow rightward from the left edge unless reversed.
        if (IsVertical())
        {
            int top = GetTickCount();
            int bottom = GetTickBottom();
            int height = bottom - top;
            int offset = ScaleToPixels(height, fraction);
            if (GetIsReversed())
            {
                return top + offset;
            }
            return bottom - offset;
        }
        int left = GetTickLeft();
        int right = GetTickRight();
        int width = right - left;
        int horizontalOffset = ScaleToPixels(width, fraction);
        if (GetIsReversed())
        {
            return right - horizontalOffset;
        }
        return left + horizontalOffset;
    }

    private int ScaleToPixels(double length, double fraction)
    {
        // The result is rounded and clamped to plus or minus one million so that extreme fractions
        // stay in int range. Example: fraction 5000 on a 400-pixel band gives 2,000,000, which is
        // clamped to 1,000,000.
        double value = System.Math.Round(fraction * length);
        double lower = -1000000.0;
        double upper = 1000000.0;
        return (int)System.Math.Min(System.Math.Max(value, lower), upper);
    }

    private void UpdateBounds(ChartRenderState context)
    {
        // Bounds are re-read on every LayoutPart and ProcessStage, so each call works with the
        // render state's current boxes.
        plotBounds = context.Host.Bounds;
        axisBounds = context.PlotBounds;
        innerBounds = context.GetCenteredSquare(axisBounds);
    }
}
