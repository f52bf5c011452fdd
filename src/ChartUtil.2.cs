/*
 * Validates chart arguments and enum values, maps public chart types to internal type and group
 * categories, and reports which axes each internal type uses. Every failed check goes through the
 * small throw helpers near the end, so each rule surfaces as ArgumentException,
 * ArgumentOutOfRangeException or InvalidOperationException. The type lookups for chart groups and
 * series first try the implementation classes and fall back to the static ChartType switches.
 * GetAxes feeds HaveSameAxes, and Is2D and Is2DNonScatter classify the same internal types.
 */
using System;
using SG = SpreadsheetGear;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

//-----------------------------------------------------------------------------
internal class ChartUtil
{
        //-----------------------------------------------------------------------------
        // Args
        //-----------------------------------------------------------------------------

    internal static void CheckSeriesCount(int count)
    {
        // Only a count equal to exactly 255 raises InvalidOperationException; 254 passes, and the
        // message states 255 as the ceiling.
        if (count == 255)
            ThrowInvalidOperation("Number of series cannot exceed " + 255.ToString() + ".");
    }

    /// <summary>
    /// Same rule as the series check: only the exact value 255 is rejected, with a message naming
    /// 255 as the limit.
    /// </summary>
    internal static void CheckTrendlineCount(int count)
    {
        if (count == 255)
            ThrowInvalidOperation("Number of trendlines cannot exceed " + 255.ToString() + ".");
    }

    internal static void CheckOrientation(int orientation)
    {
        // Accepts -90 through 90 inclusive, plus the single out-of-band value 255; for example 45
        // and 255 pass, while 91 and -91 throw.
        if (orientation < -90 || orientation > 90)
            if (orientation != 255) ThrowArgumentOutOfRange("Orientation");
    }

    internal static void CheckDataPointCount(int count)
    {
        // Only zero is rejected here.
        if (count == 0)
            ThrowInvalidOperation("At least one data point is required.");
    }

    /// <summary>
    /// Each CheckEnum overload casts to int and compares against inclusive bounds, so a value cast
    /// from an undeclared int (AxisCrosses 4, for instance) throws ArgumentOutOfRangeException with
    /// the enum name as its text.
    /// </summary>
    internal static void CheckEnum(AxisCrosses value) { if ((int)value < 0 || (int)value > 3) ThrowArgumentOutOfRange("AxisCrosses"); }
    internal static void CheckEnum(AxisGroup value) { if ((int)value < 0 || (int)value > 1) ThrowArgumentOutOfRange("AxisGroup"); }
    internal static void CheckEnum(AxisType value) { if ((int)value < 0 || (int)value > 2) ThrowArgumentOutOfRange("AxisType"); }
    internal static void CheckEnum(BarShape value) { if ((int)value < 0 || (int)value > 5) ThrowArgumentOutOfRange("BarShape"); }
    internal static void CheckEnum(CategoryType value) { if ((int)value < 0 || (int)value > 2) ThrowArgumentOutOfRange("CategoryType"); }
    /// <summary>
    /// Custom is tested first and gets an ArgumentException of its own. After that, any value whose
    /// int is not 0 is out of range, so 0 is the only value that passes.
    /// </summary>
    internal static void CheckEnum(ChartElementPosition value) { if (value == ChartElementPosition.Custom) ThrowArgument("Custom chart element position is read only for manual positioned objects."); if ((int)value != 0) ThrowArgumentOutOfRange("ChartElementPosition"); }
    /// <summary>
    /// Combination is rejected with ArgumentException before the range test. The four stock types
    /// throw InvalidOperationException only when rejectStock is true; otherwise they fall through
    /// to the 0..73 range check like any other value.
    /// </summary>
    internal static void CheckEnum(ChartType value, bool rejectStock) { if (value == ChartType.Combination) ThrowArgument("Combination charts are created by applying various chart types to individual series."); else if (value == ChartType.StockHLC || value == ChartType.StockOHLC || value == ChartType.StockVHLC || value == ChartType.StockVOHLC) { if (rejectStock) ThrowInvalidChartType(); } if ((int)value < 0 || (int)value > 73) ThrowArgumentOutOfRange("ChartType"); }
    /// <summary>
    /// Series-count rules that depend on the chart type. Stock types need an exact count and the
    /// four surface types need a minimum; every other type passes with any count.
    /// </summary>
    internal static void CheckSeriesCount(ChartType type, int seriesCount)
    {
        // -1 means no requirement; exact turns false only for the surface types, which changes the
        // test from equality to a minimum.
        int requiredCount = -1;
        bool exact = true;
        switch (type)
        {
            case ChartType.StockHLC: requiredCount = 3; break;
            case ChartType.StockOHLC: case ChartType.StockVHLC: requiredCount = 4; break;
            case ChartType.StockVOHLC: requiredCount = 5; break;
            case ChartType.Surface: case ChartType.SurfaceTopView: case ChartType.SurfaceTopViewWireframe: case ChartType.SurfaceWireframe: requiredCount = 2; exact = false; break;
        }
        // The else binds to if (exact), not to the outer if. Traces: StockOHLC with 3 series
        // throws "exactly 4"; Surface with 1 throws "at least 2"; Surface with 3 passes.
        if (requiredCount != -1)
            if (exact)
            {
                if (seriesCount != requiredCount)
                    ThrowInvalidOperation("Chart type requires exactly " + requiredCount.ToString() + " series.");
            }
            else if (seriesCount < requiredCount)
                ThrowInvalidOperation("Chart type requires at least " + requiredCount.ToString() + " series.");
    }
    /// <summary>
    /// Accepts 0..3 inclusive.
    /// </summary>
    internal static void CheckEnum(ChartSplitType value) { if ((int)value < 0 || (int)value > 3) ThrowArgumentOutOfRange("ChartSplitType"); }
    /// <summary>
    /// Mixed and Custom are rejected with separate ArgumentException messages before the range
    /// test. The range here starts at -1, so the accepted ints run from -1 to 10.
    /// </summary>
    internal static void CheckEnum(DataLabelPosition value) { if (value == DataLabelPosition.Mixed) ThrowArgument("Mixed data label position is read only."); else if (value == DataLabelPosition.Custom) ThrowArgument("Custom data label position is read only for manual positioned data labels."); if ((int)value < -1 || (int)value > 10) ThrowArgumentOutOfRange("DataLabelPosition"); }
    internal static void CheckEnum(DisplayBlanksAs value) { if ((int)value < 0 || (int)value > 2) ThrowArgumentOutOfRange("DisplayBlanksAs"); }
    internal static void CheckEnum(EndStyleCap value) { if ((int)value < 0 || (int)value > 1) ThrowArgumentOutOfRange("EndStyleCap"); }
    /// <summary>
    /// The comparison groups as (type == Custom) != custom, so it throws whenever the custom flag
    /// and the Custom type disagree, and the flag picks the message. After that, direction must be
    /// 0..1, include 0..3, and type 1..5.
    /// </summary>
    internal static void CheckEnum(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, bool custom) { if (type == ErrorBarType.Custom != custom) if (custom) ThrowArgument("This operation is only valid with custom error bar type."); else ThrowArgument("This operation is not valid with custom error bar type."); if ((int)direction < 0 || (int)direction > 1) ThrowArgumentOutOfRange("ErrorBarDirection"); if ((int)include < 0 || (int)include > 3) ThrowArgumentOutOfRange("ErrorBarInclude"); if ((int)type < 1 || (int)type > 5) ThrowArgumentOutOfRange("ErrorBarType"); }
    /// <summary>
    /// Custom is refused first as read only; the accepted range is 0..7.
    /// </summary>
    internal static void CheckEnum(LegendPosition value) { if (value == LegendPosition.Custom) ThrowArgument("Custom legend position is read only for manual positioned legends."); if ((int)value < 0 || (int)value > 7) ThrowArgumentOutOfRange("LegendPosition"); }
    /// <summary>
    /// Accepts -1 through 9 inclusive.
    /// </summary>
    internal static void CheckEnum(MarkerStyle value) { if ((int)value < -1 || (int)value > 9) ThrowArgumentOutOfRange("MarkerStyle"); }
    internal static void CheckEnum(RowCol value) { if ((int)value < 0 || (int)value > 1) ThrowArgumentOutOfRange("RowCol"); }
    internal static void CheckEnum(ScaleType value) { if ((int)value < 0 || (int)value > 1) ThrowArgumentOutOfRange("ScaleType"); }
    /// <summary>
    /// This range starts at 1, not 0, so an int of 0 throws.
    /// </summary>
    internal static void CheckEnum(SizeRepresents value) { if ((int)value < 1 || (int)value > 2) ThrowArgumentOutOfRange("SizeRepresents"); }
    internal static void CheckEnum(TickLabelPosition value) { if ((int)value < 0 || (int)value > 3) ThrowArgumentOutOfRange("TickLabelPosition"); }
    internal static void CheckEnum(TickMark value) { if ((int)value < 0 || (int)value > 3) ThrowArgumentOutOfRange("TickMark"); }
    internal static void CheckEnum(TimeUnit value) { if ((int)value < 0 || (int)value > 2) ThrowArgumentOutOfRange("TimeUnit"); }
    /// <summary>
    /// Accepts -1 through 4 inclusive.
    /// </summary>
    internal static void CheckEnum(TrendlineType value) { if ((int)value < -1 || (int)value > 4) ThrowArgumentOutOfRange("TrendlineType"); }

    /// <summary>
    /// Zero and negative values throw, and the parameter name is joined with the reason into one
    /// string.
    /// </summary>
    internal static void CheckPositive(double value, string name) { if (value <= 0.0) ThrowArgumentOutOfRange(name + " - Value must be greater than zero"); }
    /// <summary>
    /// The bound is inclusive, so a value equal to minimum passes. The message formats minimum with
    /// ToString(), which uses the current culture.
    /// </summary>
    internal static void CheckMinimum(double value, double minimum, string name) { if (value < minimum) ThrowArgumentOutOfRange(name + " - Value must be greater than or equal to " + minimum.ToString()); }
    /// <summary>
    /// Both bounds are inclusive; with 1..10, the values 1 and 10 pass and 0 and 11 throw.
    /// </summary>
    internal static void CheckRange(int value, int minimum, int maximum, string name) { if (value < minimum || value > maximum) ThrowArgumentOutOfRange(name + " - Value must be between " + minimum.ToString() + " and " + maximum.ToString()); }
    internal static void CheckRange(double value, double minimum, double maximum, string name) { if (value < minimum || value > maximum) ThrowArgumentOutOfRange(name + " - Value must be between " + minimum.ToString() + " and " + maximum.ToString()); }
    /// <summary>
    /// Returns true for the same reference, which includes both being null. It returns false when
    /// only one side is null, and otherwise defers to Matches.
    /// </summary>
    internal static bool AreEqual(ChartSourceRef first, ChartSourceRef second) { return object.ReferenceEquals(first, second) || first != null && second != null && first.Matches(second); }
    internal static bool AreEqual(ChartFormatRef first, ChartFormatRef second) { return object.ReferenceEquals(first, second) || first != null && second != null && first.Matches(second); }
    /// <summary>
    /// Math.Min caps the value at 31999.0, and the int cast then truncates toward zero: 40000.7
    /// gives 31999 and 123.9 gives 123. The int overload caps at 32000 instead.
    /// </summary>
    internal static int ClampToMax(double value) { return (int)Math.Min(value, 31999.0); }
    internal static int ClampToMax(int value) { return Math.Min(value, 32000); }
    /// <summary>
    /// Needs at least two characters and a leading '='. "=A1" is a formula, while "=" alone, the
    /// empty string and null are not.
    /// </summary>
    internal static bool IsFormula(String text) { return text != null && text.Length > 1 && text.StartsWith("="); }
    /// <summary>
    /// True when either the Primary or Secondary flag is set, or both; other flags are ignored.
    /// </summary>
    internal static bool IsFlagged(ChartElementState state) { return (state.GetFlags() & (ChartElementState.Flags.Primary | ChartElementState.Flags.Secondary)) != 0; }

    /// <summary>
    /// Derives a gap width from the pair and rounds it to an int. It then asks BarSpacing for the
    /// overlap that pairs with the second value at that rounded width. If the normalized first
    /// value equals that overlap, the rounded width replaces the unrounded one.
    /// </summary>
    internal static double AdjustGapWidth(double first, double second) // returns new gap_width.
    {
        double gap_width = BarSpacing.GapWidth(first, second);
        int siblings_overlap = (int)Math.Round(gap_width);
        double min_overlap = BarSpacing.Overlap(second, siblings_overlap);

        if (BarSpacing.Normalize(first) == min_overlap)
            gap_width = siblings_overlap;

        return gap_width;
    }

    /// <summary>
    /// Mirror of AdjustGapWidth with the roles swapped. The overlap is computed and rounded, the
    /// gap width for that rounded overlap is derived, and the rounded overlap is returned when the
    /// normalized second value equals that gap width.
    /// </summary>
    internal static double AdjustOverlap(double first, double second) // returns new overlap
    {
        double overlap = BarSpacing.Overlap(first, second);
        int siblings_gap_width = (int)Math.Round(overlap);
        double min_gap_width = BarSpacing.GapWidth(siblings_gap_width, first);

        if (BarSpacing.Normalize(second) == min_gap_width)
            overlap = siblings_gap_width;

        return overlap;
    }

    /// <summary>
    /// StockHLC and StockOHLC map to Line here. Combination, StockVHLC, StockVOHLC and any unlisted
    /// value fall to the default and map to Area. BarOfPie and PieOfPie get their own BopPop group.
    /// </summary>
    internal static SG.Charts.ChartGroupType GetChartGroupType(ChartType type)
    {
        switch (type)
        {
            case ChartType.Area: case ChartType.Area3D: case ChartType.AreaStacked: case ChartType.AreaStacked100: case ChartType.AreaStacked1003D: case ChartType.AreaStacked3D: return SG.Charts.ChartGroupType.Area;
            case ChartType.BarClustered: case ChartType.BarClustered3D: case ChartType.BarStacked: case ChartType.BarStacked100: case ChartType.BarStacked1003D: case ChartType.BarStacked3D:
            case ChartType.Column3D: case ChartType.ColumnClustered: case ChartType.ColumnClustered3D: case ChartType.ColumnStacked: case ChartType.ColumnStacked100: case ChartType.ColumnStacked1003D: case ChartType.ColumnStacked3D:
            case ChartType.ConeBarClustered: case ChartType.ConeBarStacked: case ChartType.ConeBarStacked100: case ChartType.ConeCol: case ChartType.ConeColClustered: case ChartType.ConeColStacked: case ChartType.ConeColStacked100:
            case ChartType.CylinderBarClustered: case ChartType.CylinderBarStacked: case ChartType.CylinderBarStacked100: case ChartType.CylinderCol: case ChartType.CylinderColClustered: case ChartType.CylinderColStacked: case ChartType.CylinderColStacked100:
            case ChartType.PyramidBarClustered: case ChartType.PyramidBarStacked: case ChartType.PyramidBarStacked100: case ChartType.PyramidCol: case ChartType.PyramidColClustered: case ChartType.PyramidColStacked: case ChartType.PyramidColStacked100: return SG.Charts.ChartGroupType.Bar;
            case ChartType.BarOfPie: case ChartType.PieOfPie: return SG.Charts.ChartGroupType.BopPop;
            case ChartType.Bubble: case ChartType.Bubble3DEffect: case ChartType.XYScatter: case ChartType.XYScatterLines: case ChartType.XYScatterLinesNoMarkers: case ChartType.XYScatterSmooth: case ChartType.XYScatterSmoothNoMarkers: return SG.Charts.ChartGroupType.Scatter;
            case ChartType.Doughnut: case ChartType.DoughnutExploded: case ChartType.Pie: case ChartType.Pie3D: case ChartType.PieExploded: case ChartType.PieExploded3D: return SG.Charts.ChartGroupType.Pie;
            case ChartType.Line: case ChartType.Line3D: case ChartType.LineMarkers: case ChartType.LineMarkersStacked: case ChartType.LineMarkersStacked100: case ChartType.LineStacked: case ChartType.LineStacked100: case ChartType.StockHLC: case ChartType.StockOHLC: return SG.Charts.ChartGroupType.Line;
            case ChartType.Radar: case ChartType.RadarFilled: case ChartType.RadarMarkers: return SG.Charts.ChartGroupType.Radar;
            case ChartType.Surface: case ChartType.SurfaceTopView: case ChartType.SurfaceTopViewWireframe: case ChartType.SurfaceWireframe: return SG.Charts.ChartGroupType.Surface;
            case ChartType.Combination: case ChartType.StockVHLC: case ChartType.StockVOHLC: default: return SG.Charts.ChartGroupType.Area;
        }
    }

    /// <summary>
    /// Unlike the group mapping, BarOfPie and PieOfPie map to Pie here. The 3D, cone, cylinder and
    /// pyramid variants collapse into Bar3D or Column3D, and unlisted values fall to Area.
    /// </summary>
    internal static ChartTypeInternal GetChartTypeInternal(ChartType type)
    {
        switch (type)
        {
            case ChartType.Area: case ChartType.AreaStacked: case ChartType.AreaStacked100: return ChartTypeInternal.Area;
            case ChartType.Area3D: case ChartType.AreaStacked1003D: case ChartType.AreaStacked3D: return ChartTypeInternal.Area3D;
            case ChartType.BarClustered: case ChartType.BarStacked: case ChartType.BarStacked100: return ChartTypeInternal.Bar;
            case ChartType.BarClustered3D: case ChartType.BarStacked1003D: case ChartType.BarStacked3D:
            case ChartType.ConeBarClustered: case ChartType.ConeBarStacked: case ChartType.ConeBarStacked100:
            case ChartType.CylinderBarClustered: case ChartType.CylinderBarStacked: case ChartType.CylinderBarStacked100:
            case ChartType.PyramidBarClustered: case ChartType.PyramidBarStacked: case ChartType.PyramidBarStacked100: return ChartTypeInternal.Bar3D;
            case ChartType.ColumnClustered: case ChartType.ColumnStacked: case ChartType.ColumnStacked100: return ChartTypeInternal.Column;
            case ChartType.Column3D: case ChartType.ColumnClustered3D: case ChartType.ColumnStacked1003D: case ChartType.ColumnStacked3D:
            case ChartType.ConeCol: case ChartType.ConeColClustered: case ChartType.ConeColStacked: case ChartType.ConeColStacked100:
            case ChartType.CylinderCol: case ChartType.CylinderColClustered: case ChartType.CylinderColStacked: case ChartType.CylinderColStacked100:
            case ChartType.PyramidCol: case ChartType.PyramidColClustered: case ChartType.PyramidColStacked: case ChartType.PyramidColStacked100: return ChartTypeInternal.Column3D;
            case ChartType.Bubble: case ChartType.Bubble3DEffect: case ChartType.XYScatter: case ChartType.XYScatterLines: case ChartType.XYScatterLinesNoMarkers: case ChartType.XYScatterSmooth: case ChartType.XYScatterSmoothNoMarkers: return ChartTypeInternal.Scatter;
            case ChartType.Doughnut: case ChartType.DoughnutExploded: return ChartTypeInternal.Doughnut;
            case ChartType.BarOfPie: case ChartType.Pie: case ChartType.PieExploded: case ChartType.PieOfPie: return ChartTypeInternal.Pie;
            case ChartType.Pie3D: case ChartType.PieExploded3D: return ChartTypeInternal.Pie3D;
            case ChartType.Line: case ChartType.LineMarkers: case ChartType.LineMarkersStacked: case ChartType.LineMarkersStacked100: case ChartType.LineStacked: case ChartType.LineStacked100: case ChartType.StockHLC: case ChartType.StockOHLC: return ChartTypeInternal.Line;
            case ChartType.Line3D: return ChartTypeInternal.Line3D;
            case ChartType.Radar: case ChartType.RadarFilled: case ChartType.RadarMarkers: return ChartTypeInternal.Radar;
            case ChartType.Surface: case ChartType.SurfaceTopView: case ChartType.SurfaceTopViewWireframe: case ChartType.SurfaceWireframe: return ChartTypeInternal.Surface;
            case ChartType.Combination: case ChartType.StockVHLC: case ChartType.StockVOHLC: default: return ChartTypeInternal.Area;
        }
    }

    /// <summary>
    /// Takes the first chart group whose AxisGroup matches, in collection order. When no group uses
    /// that axis group, the chart's own ChartType decides.
    /// </summary>
    internal static ChartTypeInternal GetChartTypeInternal(IChart chart, AxisGroup axisGroup)
    {
        IChartGroup result = null;

        IChartGroups CHART_GROUPS = chart.ChartGroups;
        for (int i = 0; i < CHART_GROUPS.Count; i++)
        {
            IChartGroup CHART_GROUP = CHART_GROUPS[i];
            if (CHART_GROUP.AxisGroup == axisGroup)
            {
                result = CHART_GROUP;
                break;
            }
        }

        return result != null ? GetChartTypeInternal(result) : GetChartTypeInternal(chart.ChartType);
    }

    /// <summary>
    /// Prefers the implementation's own answer. Otherwise it uses the first series, and for an
    /// empty group the chart's ChartType.
    /// </summary>
    internal static ChartTypeInternal GetChartTypeInternal(IChartGroup chartGroup)
    {
        ChartGroupImpl group = chartGroup as ChartGroupImpl;
        if (group != null)
            return group.GetChartTypeInternal();
        else if (chartGroup.SeriesCollection.Count > 0)
            return GetChartTypeInternal(chartGroup.SeriesCollection[0]);
        else
            return GetChartTypeInternal(chartGroup.Chart.ChartType);
    }

    /// <summary>
    /// Falls back to the static ChartType mapping when the series is not a SeriesImpl.
    /// </summary>
    internal static ChartTypeInternal GetChartTypeInternal(ISeries series)
    {
        SeriesImpl impl = series as SeriesImpl;
        return impl != null ? impl.GetChartTypeInternal() : GetChartTypeInternal(series.ChartType);
    }

    /// <summary>
    /// Same three-step resolution as GetChartTypeInternal(IChartGroup), but yields the group
    /// category.
    /// </summary>
    internal static ChartGroupType GetChartGroupType(IChartGroup chartGroup)
    {
        ChartGroupImpl group = chartGroup as ChartGroupImpl;
        if (group != null)
            return group.GetChartGroupType();
        else if (chartGroup.SeriesCollection.Count > 0)
            return GetChartGroupType(chartGroup.SeriesCollection[0]);
        else
            return GetChartGroupType(chartGroup.Chart.ChartType);
    }

    /// <summary>
    /// A SeriesImpl answers through its owning chart group rather than its own chart type.
    /// </summary>
    internal static ChartGroupType GetChartGroupType(ISeries series)
    {
        SeriesImpl impl = series as SeriesImpl;
        return impl != null ? impl.GetChartGroup().GetChartGroupType() : GetChartGroupType(series.ChartType);
    }

    /// <summary>
    /// With excludeAll true, the loop adds nothing and an empty list comes back. With false, it
    /// holds every int from 0 through 73 cast to ChartType, in ascending order.
    /// </summary>
    internal static ValueList<ChartType> GetChartTypes(bool excludeAll)
    {
        int
            min = 0,
            max = 73;

        ValueList<ChartType> result = new ValueList<ChartType>(max - min);
        for (int i = min; i <= max; ++i)
        {
            ChartType TYPE = (ChartType)i;
            if (!excludeAll)
                result.Add(TYPE);
        }

        return result;
    }

    /// <summary>
    /// Four kinds get display names; every other kind returns an empty string.
    /// </summary>
    internal static String GetObjectName(ChartObjectKind kind)
    {
        switch (kind)
        {
            case ChartObjectKind.ChartArea: return "Chart Area";
            case ChartObjectKind.ChartTitle: return "Chart Title";
            case ChartObjectKind.Legend: return "Legend";
            case ChartObjectKind.PlotArea: return "Plot Area";
        }

        return "";
    }

    /// <summary>
    /// Thin, Medium and Thick map to 1, 2 and 3; any other kind keeps the 0.25 default.
    /// </summary>
    internal static float GetLineWeight(LineWeightKind weight)
    {
        float result = 0.25F;
        switch (weight)
        {
            case LineWeightKind.Thin: result = 1; break;
            case LineWeightKind.Medium: result = 2; break;
            case LineWeightKind.Thick: result = 3; break;
        }

        return result;
    }

    /// <summary>
    /// Each helper throws exactly one exception type and never returns.
    /// ArgumentOutOfRangeException's single-string constructor stores its text as ParamName, so the
    /// texts built by the range checks above end up there.
    /// </summary>
    internal static void ThrowArgumentNull() { throw (new System.ArgumentNullException()); }
    internal static void ThrowArgument(String message) { throw (new System.ArgumentException(message)); }
    internal static void ThrowArgumentOutOfRange(String message) { throw (new System.ArgumentOutOfRangeException(message)); }
    internal static void ThrowIndexOutOfRange() { throw (new System.IndexOutOfRangeException()); }
    internal static void ThrowInvalidOperation(String message) { throw (new System.InvalidOperationException(message)); }

    /// <summary>
    /// Fixed-message wrappers over ThrowInvalidOperation, so that callers share identical wording.
    /// </summary>
    internal static void ThrowInvalidAxisType() { ThrowInvalidOperation("This operation is not valid on the current axis type."); }
    internal static void ThrowInvalidChartObject() { ThrowInvalidOperation("This operation is not valid on the current chart object."); }
    internal static void ThrowInvalidChartType() { ThrowInvalidOperation("This operation is not valid on the current chart type."); }
    internal static void ThrowInvalidFor2D() { ThrowInvalidOperation("This operation is not valid on 2-Dimensional charts."); }
    internal static void ThrowInvalidTrendlineLabel() { ThrowInvalidOperation("This operation is not valid on a trendline label."); }
    internal static void ThrowInvalidTrendlineType() { ThrowInvalidOperation("This operation is not valid on the current trendline type."); }

    /// <summary>
    /// All three outputs are reset to false first, so Pie, Pie3D, Doughnut and any other unlisted
    /// type report no axes at all. Radar reports only a value axis, and the Bar types are the only
    /// horizontal ones.
    /// </summary>
    internal static void GetAxes(ChartTypeInternal type, out bool hasCategoryAxis, out bool hasValueAxis, out bool isHorizontal)
    {
        hasCategoryAxis = hasValueAxis = isHorizontal = false;
        switch (type)
        {
            case ChartTypeInternal.Area:
            case ChartTypeInternal.Area3D:
            case ChartTypeInternal.Column:
            case ChartTypeInternal.Column3D:
            case ChartTypeInternal.Line:
            case ChartTypeInternal.Line3D:
            case ChartTypeInternal.Scatter:
            case ChartTypeInternal.Surface: hasCategoryAxis = hasValueAxis = true; break;

            case ChartTypeInternal.Bar:
            case ChartTypeInternal.Bar3D: hasCategoryAxis = hasValueAxis = isHorizontal = true; break;

            case ChartTypeInternal.Radar: hasValueAxis = true; break;
        }
    }

    /// <summary>
    /// Compares all three GetAxes flags. Column and Line match; Column and Bar differ only in
    /// isHorizontal; Pie and Doughnut match because both report all false.
    /// </summary>
    internal static bool HaveSameAxes(ChartTypeInternal first, ChartTypeInternal second)
    {
        bool
            firstCategory, firstValue, firstHorizontal,
            secondCategory, secondValue, secondHorizontal;

        GetAxes(first, out firstCategory, out firstValue, out firstHorizontal);
        GetAxes(second, out secondCategory, out secondValue, out secondHorizontal);

        return firstCategory == secondCategory && firstValue == secondValue && firstHorizontal == secondHorizontal;
    }

    /// <summary>
    /// The 3D types and Surface return false, along with anything else not listed.
    /// </summary>
    internal static bool Is2D(ChartTypeInternal type)
    {
        switch (type)
        {
            case ChartTypeInternal.Area:
            case ChartTypeInternal.Bar:
            case ChartTypeInternal.Column:
            case ChartTypeInternal.Doughnut:
            case ChartTypeInternal.Line:
            case ChartTypeInternal.Pie:
            case ChartTypeInternal.Radar:
            case ChartTypeInternal.Scatter: return true;

            default: return false;
        }
    }

    /// <summary>
    /// Same list as Is2D without Scatter, so Scatter returns false here.
    /// </summary>
    internal static bool Is2DNonScatter(ChartTypeInternal type)
    {
        switch (type)
        {
            case ChartTypeInternal.Area:
            case ChartTypeInternal.Bar:
            case ChartTypeInternal.Column:
            case ChartTypeInternal.Doughnut:
            case ChartTypeInternal.Line:
            case ChartTypeInternal.Pie:
            case ChartTypeInternal.Radar: return true;

            default: return false;
        }
    }

    /// <summary>
    /// Nine marker styles in a fixed order, Diamond first and Dash last.
    /// </summary>
    internal static MarkerStyle[] DefaultMarkerStyles = new MarkerStyle[]
    {
        MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star,
        MarkerStyle.Circle, MarkerStyle.Plus, MarkerStyle.Dot, MarkerStyle.Dash
    };
}
