/*
 * Records which element of a chart to act on as a kind plus plain indexes (axis type and group,
 * series, trendline and chart group), so the element can be found again later in any IChart
 * instead of holding the object itself. A Create overload or an Init call fills the fields, always
 * starting from Reset. The get and set methods then switch on the kind, call a private locator
 * that walks the given chart to the element, and read or write orientation, format, font or number
 * format on it. Locators that go through a series, chart group or axis return null when it is
 * missing, and the public methods then keep their defaults or do nothing.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

#pragma warning disable 1634, 1691
#pragma warning disable 618  // 'type or member' is obsolete

/// <summary>
/// An instance can be retargeted by calling an Init overload again; each Init starts with Reset, so
/// the kind, axis, series and chart group fields of the previous target are cleared first.
/// </summary>
internal class ChartElementTarget
{
    /// <summary>
    /// Which element the indexes point at; ChartElementKind.None after Reset, which HasTarget
    /// reports as no target.
    /// </summary>
    private ChartElementKind kind;

    /// <summary>
    /// Together with axisGroup this identifies an axis for the Axis, AxisTitle and gridline kinds.
    /// </summary>
    private AxisType axisType;

    /// <summary>
    /// Kept as an int and cast back to AxisGroup in GetAxis, or passed as is to the ChartImpl
    /// lookup in FindAxis.
    /// </summary>
    private int axisGroup;

    /// <summary>
    /// Position in chart.SeriesCollection, used by the Series, error bar and trendline kinds;
    /// GetSeries returns null when it is past the end.
    /// </summary>
    private int seriesIndex;

    /// <summary>
    /// Position of the trendline in its series' Trendlines collection, taken from ITrendline.Index.
    /// </summary>
    private int trendlineIndex;

    /// <summary>
    /// Position in chart.ChartGroups for up and down bars, drop lines, high-low lines and radar
    /// axis labels; only the series Init sets it, the other overloads leave it at 0.
    /// </summary>
    private int chartGroupIndex;

    /// <summary>
    /// Starts with no target, so HasTarget is false until an Init call.
    /// </summary>
    internal ChartElementTarget()
    {
        Reset();
    }

    /// <summary>
    /// Reset stores ChartElementKind.None; this check treats any kind whose underlying value is non-zero as a real
    /// target.
    /// </summary>
    internal bool HasTarget()
    {
        return (uint)kind != 0u;
    }

    internal ChartElementKind GetKind()
    {
        return kind;
    }

    /// <summary>
    /// Reads text orientation for Axis (its tick labels), AxisTitle, ChartTitle and
    /// RadarAxisLabels. The return value and found are always set together, so both are false for a
    /// ChartEx chart, a kind without orientation or a missing element, and orientation is then 0.
    /// </summary>
    internal bool TryGetOrientation(IChart chart, out int orientation, out bool found)
    {
        bool result = false;
        orientation = 0;
        found = false;
        // ChartEx charts are skipped entirely, so even an Axis target reports not found on them.
        if (!IsChartEx(chart))
        {
            switch (kind)
            {
                case ChartElementKind.Axis:
                    {
                        IAxis axis = GetAxis(chart);
                        if (axis != null)
                        {
                            // For an axis the orientation comes from its tick labels, not from its
                            // title.
                            orientation = axis.TickLabels.Orientation;
                            found = true;
                            result = true;
                        }
                        break;
                    }
                case ChartElementKind.AxisTitle:
                    {
                        IAxisTitle axisTitle = GetAxisTitle(chart);
                        if (axisTitle != null)
                        {
                            orientation = axisTitle.Orientation;
                            found = true;
                            result = true;
                        }
                        break;
                    }
                case ChartElementKind.ChartTitle:
                    {
                        IChartTitle chartTitle = GetChartTitle(chart);
                        if (chartTitle != null)
                        {
                            orientation = chartTitle.Orientation;
                            found = true;
                            result = true;
                        }
                        break;
                    }
                case ChartElementKind.RadarAxisLabels:
                    {
                        ITickLabels tickLabels = GetRadarAxisLabels(chart);
                        if (tickLabels != null)
                        {
                            orientation = tickLabels.Orientation;
                            found = true;
                            result = true;
                        }
                        break;
                    }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the line and fill format of the target, or null when the kind has no case here (such
    /// as RadarAxisLabels or None) or the element cannot be located.
    /// </summary>
    internal IChartFormat GetFormat(IChart chart)
    {
        IChartFormat result = null;
        switch (kind)
        {
            case ChartElementKind.Axis:
                {
                    IAxis axis = GetAxis(chart);
                    if (axis != null)
                    {
                        result = axis.Format;
                    }
                    break;
                }
            case ChartElementKind.AxisTitle:
                {
                    IAxisTitle axisTitle = GetAxisTitle(chart);
                    if (axisTitle != null)
                    {
                        result = axisTitle.Format;
                    }
                    break;
                }
            case ChartElementKind.ChartArea:
                result = GetChartArea(chart).Format;
                break;
            case ChartElementKind.ChartTitle:
                {
                    IChartTitle chartTitle = GetChartTitle(chart);
                    if (chartTitle != null)
                    {
                        result = chartTitle.Format;
                    }
                    break;
                }
            case ChartElementKind.DownBars:
                {
                    IDownBars downBars = GetDownBars(chart);
                    if (downBars != null)
                    {
                        result = downBars.Format;
                    }
                    break;
                }
            case ChartElementKind.DropLines:
                {
                    IDropLines dropLines = GetDropLines(chart);
                    if (dropLines != null)
                    {
                        result = dropLines.Format;
                    }
                    break;
                }
            case ChartElementKind.XErrorBars:
            case ChartElementKind.YErrorBars:
                {
                    // Both error bar kinds share the series' error bar collection; the kind only
                    // decides which of two scope values CreateFormatCollection receives, one for X
                    // and the other for Y.
                    ChartSeries2.ErrorBar2.ErrorBarCollection errorBars = GetErrorBars(chart);
                    if (errorBars != null)
                    {
                        result = errorBars.CreateFormatCollection((kind == ChartElementKind.XErrorBars) ? ((SeriesFormatScope)2) : ((SeriesFormatScope)3));
                    }
                    break;
                }
            case ChartElementKind.MajorGridlines:
            case ChartElementKind.MinorGridlines:
                {
                    // GetGridlines itself checks the kind to choose the major or minor gridlines
                    // of the stored axis.
                    IGridlines gridlines = GetGridlines(chart);
                    if (gridlines != null)
                    {
                        result = gridlines.Format;
                    }
                    break;
                }
            case ChartElementKind.HighLowLines:
                {
                    IHiLoLines hiLoLines = GetHiLoLines(chart);
                    if (hiLoLines != null)
                    {
                        result = hiLoLines.Format;
                    }
                    break;
                }
            case ChartElementKind.Legend:
                {
                    ILegend legend = GetLegend(chart);
                    if (legend != null)
                    {
                        result = legend.Format;
                    }
                    break;
                }
            case ChartElementKind.PlotArea:
                result = GetPlotArea(chart).Format;
                break;
            case ChartElementKind.Series:
                {
                    ISeries series = GetSeries(chart);
                    if (series != null)
                    {
                        result = series.Format;
                    }
                    break;
                }
            case ChartElementKind.Trendline:
                {
                    ITrendline trendline = GetTrendline(chart);
                    if (trendline != null)
                    {
                        result = trendline.Format;
                    }
                    break;
                }
            case ChartElementKind.UpBars:
                {
                    IUpBars upBars = GetUpBars(chart);
                    if (upBars != null)
                    {
                        result = upBars.Format;
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Returns the font for text-bearing kinds: tick labels for Axis, the axis or chart title, the
    /// chart area, the legend or radar axis labels; any other kind, or a missing element, gives
    /// null.
    /// </summary>
    internal IFont GetFont(IChart chart)
    {
        IFont result = null;
        switch (kind)
        {
            case ChartElementKind.Axis:
                {
                    IAxis axis = GetAxis(chart);
                    if (axis != null)
                    {
                        result = axis.TickLabels.Font;
                    }
                    break;
                }
            case ChartElementKind.AxisTitle:
                {
                    IAxisTitle axisTitle = GetAxisTitle(chart);
                    if (axisTitle != null)
                    {
                        result = axisTitle.Font;
                    }
                    break;
                }
            case ChartElementKind.ChartArea:
                result = GetChartArea(chart).Font;
                break;
            case ChartElementKind.ChartTitle:
                {
                    IChartTitle chartTitle = GetChartTitle(chart);
                    if (chartTitle != null)
                    {
                        result = chartTitle.Font;
                    }
                    break;
                }
            case ChartElementKind.Legend:
                {
                    ILegend legend = GetLegend(chart);
                    if (legend != null)
                    {
                        result = legend.Font;
                    }
                    break;
                }
            case ChartElementKind.RadarAxisLabels:
                {
                    ITickLabels tickLabels = GetRadarAxisLabels(chart);
                    if (tickLabels != null)
                    {
                        result = tickLabels.Font;
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Only axis tick labels and radar axis labels carry a number format; for any other kind or a
    /// missing element, numberFormat stays null and linked and found stay false.
    /// </summary>
    internal void GetNumberFormat(IChart chart, out string numberFormat, out bool linked, out bool found)
    {
        numberFormat = null;
        linked = false;
        found = false;
        switch (kind)
        {
            case ChartElementKind.Axis:
                {
                    IAxis axis = GetAxis(chart);
                    if (axis == null)
                    {
                        break;
                    }
                    numberFormat = axis.TickLabels.NumberFormat;
                    // The string and the linked flag are both returned so a caller can pass them
                    // back to SetNumberFormat later.
                    linked = axis.TickLabels.NumberFormatLinked;
                    found = true;
                    break;
                }
            case ChartElementKind.RadarAxisLabels:
                {
                    ITickLabels tickLabels = GetRadarAxisLabels(chart);
                    if (tickLabels != null)
                    {
                        numberFormat = tickLabels.NumberFormat;
                        linked = tickLabels.NumberFormatLinked;
                        found = true;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Each Create overload builds a new object and runs the matching Init, so the result shares no
    /// state with another target.
    /// </summary>
    internal static ChartElementTarget Create(ChartElementKind targetKind)
    {
        ChartElementTarget obj = new ChartElementTarget();
        obj.Init(targetKind);
        return obj;
    }

    /// <summary>
    /// Only the axis's type and group are stored; the IAxis object itself is not kept.
    /// </summary>
    internal static ChartElementTarget Create(ChartElementKind targetKind, IAxis axis)
    {
        ChartElementTarget obj = new ChartElementTarget();
        obj.Init(targetKind, axis);
        return obj;
    }

    internal static ChartElementTarget Create(ChartElementKind targetKind, ISeries series)
    {
        ChartElementTarget obj = new ChartElementTarget();
        obj.Init(targetKind, series);
        return obj;
    }

    internal static ChartElementTarget Create(ChartElementKind targetKind, ITrendline trendline)
    {
        ChartElementTarget obj = new ChartElementTarget();
        obj.Init(targetKind, trendline);
        return obj;
    }

    /// <summary>
    /// Sets the kind to None, the axis to Category with group 0, and the series and chart group
    /// indexes to 0.
    /// </summary>
    internal void Reset()
    {
        kind = ChartElementKind.None;
        axisType = AxisType.Category;
        axisGroup = (seriesIndex = 0);
        chartGroupIndex = 0;
    }

    /// <summary>
    /// Clears earlier indexes before setting the kind, so a kind that uses none of them still
    /// starts from known values.
    /// </summary>
    internal void Init(ChartElementKind targetKind)
    {
        Reset();
        kind = targetKind;
    }

    internal void Init(ChartElementKind targetKind, IAxis axis)
    {
        Init(targetKind);
        axisType = axis.Type;
        axisGroup = (int)axis.AxisGroup;
    }

    internal void Init(ChartElementKind targetKind, ISeries series)
    {
        Init(targetKind);
        // The cast needs the concrete ChartSeries2; any other ISeries implementation throws
        // InvalidCastException here.
        ChartSeries2 obj = (ChartSeries2)(object)series;
        // Both the series position and the value from GetGroupIndex are kept; GetChartGroup later
        // uses the latter as an index into chart.ChartGroups.
        seriesIndex = obj.GetIndex();
        chartGroupIndex = obj.GetGroupIndex();
    }

    internal void Init(ChartElementKind targetKind, ITrendline trendline)
    {
        Init(targetKind);
        // The trendline is cast to ChartSeries2.Trendline to reach its owning series, whose index
        // GetTrendline uses to find that series again.
        ChartSeries2.Trendline impl = (ChartSeries2.Trendline)(object)trendline;
        seriesIndex = impl.GetSeries().GetIndex();
        trendlineIndex = trendline.Index;
    }

    /// <summary>
    /// Writes orientation to the same four kinds TryGetOrientation reads; other kinds and missing
    /// elements are ignored without an error.
    /// </summary>
    internal void SetOrientation(IChart chart, int orientation)
    {
        switch (kind)
        {
            case ChartElementKind.Axis:
                {
                    IAxis axis = GetAxis(chart);
                    if (axis != null)
                    {
                        axis.TickLabels.Orientation = orientation;
                    }
                    break;
                }
            case ChartElementKind.AxisTitle:
                {
                    IAxisTitle axisTitle = GetAxisTitle(chart);
                    if (axisTitle != null)
                    {
                        axisTitle.Orientation = orientation;
                    }
                    break;
                }
            case ChartElementKind.ChartTitle:
                {
                    IChartTitle chartTitle = GetChartTitle(chart);
                    if (chartTitle != null)
                    {
                        chartTitle.Orientation = orientation;
                    }
                    break;
                }
            case ChartElementKind.RadarAxisLabels:
                {
                    ITickLabels tickLabels = GetRadarAxisLabels(chart);
                    if (tickLabels != null)
                    {
                        tickLabels.Orientation = orientation;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// A null numberFormat changes only the linked flag; a non-null string is assigned as the
    /// format and linked is ignored. For example, passing null and true links an axis's tick
    /// labels, while passing "0.00" with either flag only assigns NumberFormat.
    /// </summary>
    internal void SetNumberFormat(IChart chart, string numberFormat, bool linked)
    {
        switch (kind)
        {
            case ChartElementKind.Axis:
                {
                    IAxis axis = GetAxis(chart);
                    if (axis == null)
                    {
                        break;
                    }
                    if (numberFormat == null)
                    {
                        axis.TickLabels.NumberFormatLinked = linked;
                        break;
                    }
                    axis.TickLabels.NumberFormat = numberFormat;
                    break;
                }
            case ChartElementKind.RadarAxisLabels:
                {
                    ITickLabels tickLabels = GetRadarAxisLabels(chart);
                    if (tickLabels != null)
                    {
                        if (numberFormat == null)
                        {
                            tickLabels.NumberFormatLinked = linked;
                        }
                        else
                        {
                            tickLabels.NumberFormat = numberFormat;
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Looks the axis up through the public Axes indexer by the stored type and group.
    /// </summary>
    private IAxis GetAxis(IChart chart)
    {
        return chart.Axes[axisType, (AxisGroup)axisGroup];
    }

    /// <summary>
    /// Looks the axis up through the ChartImpl GetAxes collection instead of the public indexer;
    /// the title and gridline locators use this path and handle a null result.
    /// </summary>
    private IAxis FindAxis(IChart chart)
    {
        return ((ChartImpl)(object)chart).GetAxes().GetAxis(axisType, axisGroup);
    }

    private IAxisTitle GetAxisTitle(IChart chart)
    {
        IAxis axis = FindAxis(chart);
        if (axis != null)
        {
            return axis.AxisTitle;
        }
        return null;
    }

    private IChartArea GetChartArea(IChart chart)
    {
        return chart.ChartArea;
    }

    /// <summary>
    /// Returns null when the stored index is at or past the group count; with two groups, index 1
    /// gives the second group and index 2 gives null.
    /// </summary>
    private IChartGroup GetChartGroup(IChart chart)
    {
        if (chart.ChartGroups.Count > chartGroupIndex)
        {
            return chart.ChartGroups[chartGroupIndex];
        }
        return null;
    }

    private IChartTitle GetChartTitle(IChart chart)
    {
        return chart.ChartTitle;
    }

    private IDownBars GetDownBars(IChart chart)
    {
        IChartGroup chartGroup = GetChartGroup(chart);
        if (chartGroup != null)
        {
            return chartGroup.DownBars;
        }
        return null;
    }

    private IDropLines GetDropLines(IChart chart)
    {
        IChartGroup chartGroup = GetChartGroup(chart);
        if (chartGroup != null)
        {
            return chartGroup.DropLines;
        }
        return null;
    }

    /// <summary>
    /// A null series from GetSeries stays null through the cast, so an out-of-range series index
    /// yields null here too.
    /// </summary>
    private ChartSeries2.ErrorBar2.ErrorBarCollection GetErrorBars(IChart chart)
    {
        ChartSeries2 obj = (ChartSeries2)(object)GetSeries(chart);
        if (obj != null)
        {
            return obj.GetErrorBars();
        }
        return null;
    }

    /// <summary>
    /// Chooses major or minor by the current kind; for any other kind it returns null even when the
    /// axis exists.
    /// </summary>
    private IGridlines GetGridlines(IChart chart)
    {
        IAxis axis = FindAxis(chart);
        if (axis != null)
        {
            switch (kind)
            {
                case ChartElementKind.MajorGridlines:
                    return axis.MajorGridlines;
                case ChartElementKind.MinorGridlines:
                    return axis.MinorGridlines;
            }
        }
        return null;
    }

    private IHiLoLines GetHiLoLines(IChart chart)
    {
        IChartGroup chartGroup = GetChartGroup(chart);
        if (chartGroup != null)
        {
            return chartGroup.HiLoLines;
        }
        return null;
    }

    private ILegend GetLegend(IChart chart)
    {
        return chart.Legend;
    }

    private IPlotArea GetPlotArea(IChart chart)
    {
        return chart.PlotArea;
    }

    private ITickLabels GetRadarAxisLabels(IChart chart)
    {
        IChartGroup chartGroup = GetChartGroup(chart);
        if (chartGroup != null)
        {
            return chartGroup.RadarAxisLabels;
        }
        return null;
    }

    /// <summary>
    /// Bounds-checked like GetChartGroup: index 3 on a chart with three series gives null.
    /// </summary>
    private ISeries GetSeries(IChart chart)
    {
        if (chart.SeriesCollection.Count > seriesIndex)
        {
            return chart.SeriesCollection[seriesIndex];
        }
        return null;
    }

    /// <summary>
    /// Finds the series first, then indexes its Trendlines by the stored trendline index.
    /// </summary>
    private ITrendline GetTrendline(IChart chart)
    {
        ISeries series = GetSeries(chart);
        if (series != null)
        {
            return series.Trendlines[trendlineIndex];
        }
        return null;
    }

    private IUpBars GetUpBars(IChart chart)
    {
        IChartGroup chartGroup = GetChartGroup(chart);
        if (chartGroup != null)
        {
            return chartGroup.UpBars;
        }
        return null;
    }

    /// <summary>
    /// Casts to ChartImpl, so it needs the library's concrete chart type.
    /// </summary>
    private bool IsChartEx(IChart chart)
    {
        return ((ChartImpl)(object)chart).IsChartEx();
    }
}
