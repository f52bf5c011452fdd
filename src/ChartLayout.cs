/*
 * Computes the layout data a chart needs before drawing: per-point sort keys, stacked values,
 * value and category ranges, and the lines, bars, error bars, trendlines and legend entries that
 * depend on them. ChartLayout owns one SeriesLayout per chart group (each holding a DataSeries per
 * plotted series), exactly two AxisGroup2 objects for axis-group indices 0 and 1, and, when the
 * chart has a legend, a LegendEntryList. Construction only gathers series and picks category data
 * and formats; the heavy work runs once, lazily, the first time an accessor is called with compute
 * set to true. That pass runs in a fixed order: series ranges and keys, then per-axis-group range
 * union and sharing, then date-scale conversion, then legend entries. One LayoutContext carries
 * the current series layout, series and axis group, the running min/max ranges (in log space where
 * an axis is logarithmic) and two matrix pools through every step.
 */
using System;
using SpreadsheetGear.Charts;

/// <summary>
/// Root of the layout model for one chart; nested types reach the chart and each other through this
/// object, and its computed flag ensures the expensive pass runs at most once per instance.
/// </summary>
internal class ChartLayout
{
    private readonly ChartImpl chart;
    private readonly SeriesLayout.SeriesLayoutList seriesLayouts;
    private readonly AxisGroup2.AxisGroupList axisGroups;
    private readonly LegendLayout.LegendEntry.LegendEntryList legendEntries;
    /// <summary>
    /// False until EnsureComputed starts its pass; it is set before the work begins so calls made
    /// during the pass skip the pass instead of starting it again.
    /// </summary>
    private bool computed;

    /// <summary>
    /// Series layouts must be built and initialized before the axis groups, because
    /// AxisGroup2.Initialize walks every series layout and its series list to choose the category
    /// and value series for its index.
    /// </summary>
    internal ChartLayout(ChartImpl chart)
    {
        this.chart = chart;
        seriesLayouts = new SeriesLayout.SeriesLayoutList(this);
        axisGroups = new AxisGroup2.AxisGroupList(this);
        seriesLayouts.Initialize();
        axisGroups.Initialize();
        // Without a legend the entry list stays null, so GetLegendEntries returns null and callers
        // must handle that.
        if (chart.HasLegend)
            legendEntries = new LegendLayout.LegendEntry.LegendEntryList(this);
        else
            legendEntries = null;
        computed = false;
    }

    /// <summary>
    /// Index must be 0 or 1, the only groups AxisGroupList creates. With compute false the group is
    /// returned as initialized, so its ranges are still at their defaults unless the layout pass
    /// has already run.
    /// </summary>
    internal AxisGroup2 GetAxisGroup(int index, bool compute)
    {
        EnsureComputed(compute);
        return axisGroups[index];
    }

    internal SeriesLayout GetSeriesLayout(int index, bool compute)
    {
        EnsureComputed(compute);
        return seriesLayouts[index];
    }

    /// <summary>
    /// May return null when the chart has no legend; with compute true the entries are built during
    /// the first layout pass.
    /// </summary>
    internal LegendLayout.LegendEntry.LegendEntryList GetLegendEntries(bool compute)
    {
        EnsureComputed(compute);
        return legendEntries;
    }

    /// <summary>
    /// Runs the whole layout pass at most once. A call with compute false never triggers it, and
    /// once computed is set every later call returns immediately.
    /// </summary>
    private void EnsureComputed(bool compute)
    {
        if (!compute || computed)
            return;
        // Setting the flag first matters: SeriesLayout.GetAxisGroup, called from
        // LayoutContext.BeginSeriesLayout during the pass, asks for its axis group with compute
        // true, and that nested EnsureComputed must return at once rather than recurse.
        computed = true;
        // A fresh context per pass, so running ranges, log bases and pooled matrices never leak
        // from one chart layout into another.
        LayoutContext context = new LayoutContext();
        // Series ranges come first because the axis groups' ComputeRanges only unions the
        // per-layout ranges stored here; date-scale conversion follows the merged category range,
        // and the legend is built last.
        seriesLayouts.ComputeRanges(context);
        axisGroups.ComputeRanges(context);
        axisGroups.ApplyCategoryScales(context);
        if (legendEntries != null)
            legendEntries.Build(context);
    }

    private ChartImpl GetChart() => chart;

    private SeriesLayout.SeriesLayoutList GetSeriesLayouts() => seriesLayouts;

    /// <summary>
    /// Per axis-group index (0 or 1), picks which series supply category labels, value formatting
    /// and scatter x values, decides whether the category axis uses a date scale, and holds the
    /// union of the value and category ranges of every chart group mapped to that index. It also
    /// records the index of the other group when one of its hidden axes borrows the other group's
    /// axis.
    /// </summary>
    internal class AxisGroup2
    {
        private readonly AxisGroupList owner;
        private readonly int index;
        /// <summary>
        /// Categories of the first scatter series mapped to this group; when set, its format wins
        /// as the category format.
        /// </summary>
        private ChartSeries scatterXData;
        /// <summary>
        /// Values of the first series of any chart group mapped to this group; supplies the value
        /// format and the orientation used to align dirty category caches.
        /// </summary>
        private ChartSeries valueData;
        /// <summary>
        /// Category series chosen for labels: the first non-scatter series' categories, possibly
        /// replaced by a later referenced series, or copied from the other group when the category
        /// axis is shared.
        /// </summary>
        private ChartSeries categoryData;
        /// <summary>
        /// Reset to null whenever a category series is first chosen; otherwise only changed through
        /// SetCategoryCache.
        /// </summary>
        private ChartSeries.ChartCache categoryCache;
        private NumberFormat categoryFormat;
        private NumberFormat valueFormat;
        private NumberFormat seriesFormat;
        /// <summary>
        /// Non-null only when a date scale was requested and bound successfully, or copied from a
        /// shared group; HasCategoryScale tests exactly this.
        /// </summary>
        private DateAxisScale categoryScale;
        private double maxValue;
        private double minValue;
        private double maxCategory;
        private double minCategory;
        /// <summary>
        /// Bubble scale of the last chart group seen in ComputeRanges; when several groups map
        /// here, the later one overwrites the earlier.
        /// </summary>
        private double chartGroupValue;
        private bool dirtyCategories;
        /// <summary>
        /// False when no chart group maps to this index, in which case all four range fields are
        /// zero after ComputeRanges.
        /// </summary>
        private bool hasRange;
        private int maxPointCount;
        private int categoryLevels;
        /// <summary>
        /// Both shared indices are -1 when the axis is not linked to the other group;
        /// LinkSharedAxis sets them to the other group's index.
        /// </summary>
        private int sharedCategoryIndex;
        private int sharedValueIndex;

        internal AxisGroup2(AxisGroupList owner, int index)
        {
            this.owner = owner;
            this.index = index;
        }

        internal int GetIndex() => index;

        internal double GetChartGroupValue() => chartGroupValue;

        internal SeriesLayout.SeriesLayoutList GetSeriesLayouts() => owner.GetLayout().GetSeriesLayouts();

        internal ChartImpl GetChart() => owner.GetChart();

        internal ChartSeries GetCategoryData() => categoryData;

        internal ChartSeries.ChartCache GetCategoryCache() => categoryCache;

        internal void SetCategoryCache(ChartSeries.ChartCache cache) => categoryCache = cache;

        /// <summary>
        /// Zero when no non-scatter series supplied categories; otherwise the category series'
        /// TotalCount.
        /// </summary>
        internal int GetCategoryCount()
        {
            if (GetCategoryData() == null)
                return 0;
            return GetCategoryData().TotalCount();
        }

        internal double GetMaxCategory() => maxCategory;

        /// <summary>
        /// Clamps to 2147483646 before rounding so the int cast cannot overflow on a huge category
        /// maximum. Math.Round rounds halves to even, so 3.5 gives 4 and 2.5 gives 2.
        /// </summary>
        internal int GetMaxCategoryIndex() => (int)Math.Round(Math.Min(2147483646.0, maxCategory));

        internal double GetMinCategory() => minCategory;

        internal double GetMaxValue() => maxValue;

        internal double GetMinValue() => minValue;

        internal DateAxisScale GetCategoryScale() => categoryScale;

        internal bool HasRange() => hasRange;

        internal bool HasCategoryScale() => categoryScale != null;

        internal bool HasScatterData() => scatterXData != null;

        internal bool AreCategoriesDirty() => dirtyCategories;

        internal int GetCategoryLevels() => categoryLevels;

        /// <summary>
        /// True only for a bound date scale that is not a plain sequence; DataSeries.ComputeRanges
        /// uses this to decide whether point keys need sorting.
        /// </summary>
        internal bool HasActiveCategoryScale() => HasCategoryScale() && !categoryScale.IsSequence();

        internal bool AreCategoriesClean() => !dirtyCategories;

        internal bool IsCategoryDataClean() => !dirtyCategories;

        /// <summary>
        /// Used when this group's category axis is hidden and shares the other group's axis. The
        /// other group's scale is applied with CopyFrom to this group's own DateAxisScale instance
        /// (created on demand) instead of taking its reference; value, scatter and cache fields are
        /// left alone.
        /// </summary>
        internal void CopyCategoriesFrom(AxisGroup2 other)
        {
            categoryData = other.categoryData;
            if (other.categoryScale != null)
            {
                if (categoryScale == null)
                    categoryScale = new DateAxisScale();
                categoryScale.CopyFrom(other.categoryScale);
            }
            else
            {
                categoryScale = null;
            }
            categoryLevels = other.categoryLevels;
            categoryFormat = other.categoryFormat;
            dirtyCategories = other.dirtyCategories;
        }

        /// <summary>
        /// Returns false with -1 for the series axis and for any axis that is not linked; Category
        /// and Value return the stored index.
        /// </summary>
        internal bool TryGetSharedIndex(AxisType axisType, out int sharedIndex)
        {
            switch (axisType)
            {
                case AxisType.Category:
                    sharedIndex = sharedCategoryIndex;
                    break;
                case AxisType.Value:
                    sharedIndex = sharedValueIndex;
                    break;
                default:
                    sharedIndex = -1;
                    break;
            }
            return sharedIndex != -1;
        }

        /// <summary>
        /// Precondition: category data and its cache exist. The value comes from the given level
        /// and point of the category cache with that point's own number format, and the buffer is
        /// emptied with Resize(0) first so it holds only this label.
        /// </summary>
        internal void FormatCategoryLabel(int level, int pointIndex, ref EscapedNameBuffer text)
        {
            ChartSeries.ChartCache cache = GetCategoryData().GetCache();
            FormulaCore.CalcValue value = cache.GetValue(level, pointIndex);
            NumberFormat format = cache.GetNumberFormat(pointIndex);
            text.Resize(0);
            GetChart().AppendFormattedValue(value, format, ref text);
        }

        /// <summary>
        /// With a date scale, start is the scale's number for the point and end is that number
        /// truncated to the scale's base unit. Without one, both are the point index and the point
        /// always counts as plotted: point 3 gives start = end = 3.
        /// </summary>
        internal void GetCategoryPosition(int pointIndex, out double start, out double end, out PointValueState state)
        {
            if (HasCategoryScale())
            {
                start = categoryScale.GetNumber(pointIndex, out state);
                end = categoryScale.TruncateToUnit(categoryScale.GetBaseUnit(), start);
                return;
            }
            start = end = pointIndex;
            state = PointValueState.Plotted;
        }

        /// <summary>
        /// Without a date scale the range is 1-based: 12 points give 1..12, and zero points still
        /// give 1..1 because of the Math.Max.
        /// </summary>
        internal void GetCategoryRange(int pointCount, out double min, out double max)
        {
            if (HasCategoryScale())
            {
                categoryScale.GetRange(pointCount, out min, out max);
                return;
            }
            min = 1.0;
            max = Math.Max(1, pointCount);
        }

        /// <summary>
        /// Returns null for axis types other than category, value and series.
        /// </summary>
        internal NumberFormat GetNumberFormat(AxisType axisType)
        {
            switch (axisType)
            {
                case AxisType.Category:
                    return categoryFormat;
                case AxisType.Value:
                    return valueFormat;
                case AxisType.Series:
                    return seriesFormat;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Chooses this group's data from the chart groups mapped to its index: the value series,
        /// category or scatter-x series, formats, category levels, maximum point count, and whether
        /// a date scale should be bound. Must run after every SeriesLayout is initialized, and
        /// before LinkSharedAxis, which copies these choices between groups.
        /// </summary>
        internal void Initialize()
        {
            SeriesLayout.SeriesLayoutList layouts = GetSeriesLayouts();
            ChartAxis axis = null;
            // Every format starts as the chart's general format, so a group with no series still
            // answers GetNumberFormat with a non-null value.
            NumberFormat format = GetChart().GetGeneralFormat();
            categoryFormat = format;
            valueFormat = format;
            seriesFormat = format;
            dirtyCategories = false;
            categoryLevels = 1;
            // -1 marks an unshared axis; LinkSharedAxis may overwrite these after both groups
            // exist.
            sharedCategoryIndex = sharedValueIndex = -1;
            int maxPoints = 0;
            bool useScale = false;
            int layoutCount = layouts.GetCount();
            for (int i = 0; i < layoutCount; i++)
            {
                SeriesLayout seriesLayout = layouts[i];
                ChartGroup group = seriesLayout.GetChartGroup();
                // Chart groups belonging to the other axis-group index are ignored here and in
                // every later per-group loop.
                if (group.GetAxisGroup() != GetIndex())
                    continue;
                DataSeries.DataSeriesList seriesList = seriesLayout.GetSeriesList();
                // Maximum point count over every series list mapped here; passed to the date
                // scale's Bind.
                maxPoints = Math.Max(maxPoints, seriesList.GetMaxPointCount());
                bool isScatter = group.IsScatter();
                int seriesCount = seriesList.GetCount();
                for (int j = 0; j < seriesCount; j++)
                {
                    ChartSeries2.SeriesData data = seriesList[j].GetChartSeries().GetData();
                    ChartSeries values = data.GetValuesRef();
                    ChartSeries categories = data.GetCategoriesRef();
                    // The first series in chart-group order supplies the value series, whatever
                    // its chart type.
                    if (valueData == null)
                        valueData = values;
                    // Scatter series never supply category labels; only the first scatter series'
                    // categories become the x data.
                    if (isScatter)
                    {
                        if (scatterXData == null)
                            scatterXData = categories;
                    }
                    else if (categoryData == null)
                    {
                        categoryCache = null;
                        categoryData = categories;
                        axis = group.GetCategoryAxis();
                        ChartAxis.AxisOptions options = axis.GetOptions();
                        // Any of these skips the scale decision but keeps the chosen category
                        // series: a value-scale or non-category axis, an explicit category-scale
                        // type, categories not read from a reference, non-numeric data or no
                        // numbers at all, or a dirty cache. The continue moves to the next series.
                        if (options.IsValueScale() || !options.GetAxisUsage().IsCategoryBased() || options.GetCategoryType() == CategoryType.CategoryScale || categories.GetSourceMode() != ChartSeries.SourceMode.Reference || categories.GetDataMode() != ChartSeries.SeriesValueType.Number || (categories.GetValueKinds() & ChartSeries.ValueKinds.Number) == 0 || categories.HasDirtyCache())
                            continue;
                        // AutomaticScale turns the date scale on only when the categories' first
                        // format is a date; TimeScale forces it; any other category type leaves it
                        // off.
                        switch (options.GetCategoryType())
                        {
                            case CategoryType.AutomaticScale:
                                useScale = categories.FirstFormat().IsDate();
                                break;
                            case CategoryType.TimeScale:
                                useScale = true;
                                break;
                        }
                    }
                    else if (!useScale && categories.GetSourceMode() == ChartSeries.SourceMode.Reference && categoryData.GetSourceMode() != ChartSeries.SourceMode.Reference)
                    {
                        categoryData = categories;
                    }
                }
            }
            maxPointCount = maxPoints;
            // Value format is the first format of the chosen value series; without one it stays
            // general.
            if (valueData != null)
                valueFormat = valueData.FirstFormat();
            // Scatter x data takes priority over category labels for the category-axis format.
            if (scatterXData != null)
                categoryFormat = scatterXData.FirstFormat();
            else if (categoryData != null)
                categoryFormat = categoryData.FirstFormat();
            if (categoryData != null)
            {
                // For a dirty category cache, its direction is matched to the value cache's
                // orientation, defaulting to vertical when there is no value cache, and the level
                // count is taken from the series; a clean cache keeps one level.
                dirtyCategories = categoryData.HasDirtyCache();
                if (dirtyCategories)
                {
                    bool flag = true;
                    if (valueData != null)
                    {
                        ChartSeries.ChartCache valueCache = valueData.GetCache();
                        if (valueCache != null)
                            flag = valueCache.IsVertical();
                    }
                    ChartSeries.ChartCache categoriesCache = categoryData.GetCache();
                    if (categoriesCache != null)
                        categoriesCache.MatchValueDirection(flag);
                    categoryLevels = categoryData.LevelCount();
                }
            }
            // axis is non-null here because useScale is only set in the branch that assigned it.
            // If Bind fails the scale is dropped, and category positions fall back to plain point
            // indices.
            if (useScale)
            {
                categoryScale = new DateAxisScale();
                if (!categoryScale.Bind(axis, categoryData, maxPointCount))
                    categoryScale = null;
            }
        }

        /// <summary>
        /// Unions the ranges of every series layout mapped to this index, so it must run after
        /// SeriesLayout.ComputeRanges. The first matching layout seeds all four bounds; later ones
        /// only widen them. Example: a layout with values 0..10 and one with -5..8 give -5..10.
        /// </summary>
        internal void ComputeRanges(LayoutContext context)
        {
            SeriesLayout.SeriesLayoutList layouts = GetSeriesLayouts();
            // Reset before the loop so a group with no mapped layouts reports no range and zeros.
            hasRange = false;
            double minV = 0.0;
            double maxV = 0.0;
            double minC = 0.0;
            double maxC = 0.0;
            int layoutCount = layouts.GetCount();
            for (int i = 0; i < layoutCount; i++)
            {
                SeriesLayout seriesLayout = layouts[i];
                ChartGroup group = seriesLayout.GetChartGroup();
                if (group.GetAxisGroup() != GetIndex())
                    continue;
                double layoutMinValue = seriesLayout.GetMinValue();
                double layoutMaxValue = seriesLayout.GetMaxValue();
                double layoutMinCategory = seriesLayout.GetMinCategory();
                double layoutMaxCategory = seriesLayout.GetMaxCategory();
                if (hasRange)
                {
                    if (layoutMinValue < minV)
                        minV = layoutMinValue;
                    if (layoutMaxValue > maxV)
                        maxV = layoutMaxValue;
                    if (layoutMinCategory < minC)
                        minC = layoutMinCategory;
                    if (layoutMaxCategory > maxC)
                        maxC = layoutMaxCategory;
                }
                else
                {
                    minV = layoutMinValue;
                    maxV = layoutMaxValue;
                    minC = layoutMinCategory;
                    maxC = layoutMaxCategory;
                    hasRange = true;
                }
                chartGroupValue = group.GetBubbleScale();
            }
            minValue = minV;
            maxValue = maxV;
            minCategory = minC;
            maxCategory = maxC;
        }

        /// <summary>
        /// Only groups with a date scale do anything. The scale first gets the merged category
        /// range through ApplyManualRange, then each mapped series layout converts its keys through
        /// that scale.
        /// </summary>
        internal void ApplyCategoryScale(LayoutContext context)
        {
            if (!HasCategoryScale())
                return;
            categoryScale.ApplyManualRange(minCategory, maxCategory);
            SeriesLayout.SeriesLayoutList layouts = GetSeriesLayouts();
            int layoutCount = layouts.GetCount();
            for (int i = 0; i < layoutCount; i++)
            {
                SeriesLayout seriesLayout = layouts[i];
                if (seriesLayout.GetChartGroup().GetAxisGroup() == GetIndex())
                {
                    // The context's axis group is what LayoutContext.GetCategoryScale reads, so it
                    // must point at this group before the series layouts ask for the scale.
                    context.SetAxisGroup(this);
                    seriesLayout.ApplyCategoryScale(context);
                }
            }
        }

        /// <summary>
        /// Owns exactly two axis groups, indices 0 and 1, and links a hidden axis of one group to
        /// the matching axis of the other.
        /// </summary>
        internal class AxisGroupList
        {
            private readonly ChartLayout layout;
            private readonly FastList<AxisGroup2> groups;

            internal AxisGroupList(ChartLayout layout)
            {
                this.layout = layout;
                groups = new FastList<AxisGroup2>();
            }

            internal AxisGroup2 this[int index] => groups.GetItem(index);

            internal ChartImpl GetChart() => layout.GetChart();

            internal int GetCount() => groups.GetCount();

            internal ChartLayout GetLayout() => layout;

            /// <summary>
            /// Links a group's hidden axis of the given type to the other group. Nothing happens
            /// when the axis is missing or visible. Group 0 borrows only from a visible axis of
            /// group 1, while group 1 borrows from any existing axis of group 0. Both axes must
            /// carry this axis type, share orientation and share the radar-label state.
            /// </summary>
            private void LinkSharedAxis(int index, AxisType axisType)
            {
                ChartAxis axis = GetChart().GetAxes().GetAxis(axisType, index);
                if (axis == null || axis.IsVisible())
                    return;
                AxisGroup2 other = null;
                ChartAxis otherAxis;
                if (index == 0)
                {
                    otherAxis = GetChart().GetAxes().GetAxis(axisType, 1);
                    if (otherAxis != null && otherAxis.IsVisible())
                        other = groups.GetItem(1);
                }
                else
                {
                    otherAxis = GetChart().GetAxes().GetAxis(axisType, 0);
                    if (otherAxis != null)
                        other = groups.GetItem(0);
                }
                if (other == null)
                    return;
                ChartImpl.ChartTypeState.AxisUsage usage = axis.GetAxisUsage();
                ChartImpl.ChartTypeState.AxisUsage otherUsage = otherAxis.GetAxisUsage();
                if (!usage.HasAxis(axisType, false) || !otherUsage.HasAxis(axisType, false) || usage.IsHorizontal() != otherUsage.IsHorizontal() || usage.HasRadarLabels() != otherUsage.HasRadarLabels())
                    return;
                AxisGroup2 group = groups.GetItem(index);
                switch (axisType)
                {
                    case AxisType.Category:
                        // Category axes link only when both groups are scatter or both are not.
                        if (group.HasScatterData() != other.HasScatterData())
                            return;
                        // For scatter groups only the index is recorded; no category data is
                        // copied.
                        if (group.HasScatterData())
                        {
                            group.sharedCategoryIndex = other.index;
                            return;
                        }
                        // When either group uses a date scale, a group with more categories than
                        // the other is not linked. Example: group 1 with 5 categories can share
                        // group 0's 8; with 8 against 5 it keeps its own.
                        if ((group.HasCategoryScale() || other.HasCategoryScale()) && group.GetCategoryCount() > other.GetCategoryCount())
                            return;
                        // The link also copies the other group's category series, scale, levels
                        // and format, so both axes label the same categories.
                        group.sharedCategoryIndex = other.index;
                        group.CopyCategoriesFrom(other);
                        return;
                    case AxisType.Value:
                        // Value axes only record the index; ComputeRanges later widens both groups
                        // to a common value range.
                        group.sharedValueIndex = other.index;
                        break;
                }
            }

            internal void Initialize()
            {
                // Both groups are created and initialized before any linking, since linking index
                // 0 reads group 1.
                for (int i = 0; i < 2; i++)
                {
                    AxisGroup2 group = new AxisGroup2(this, i);
                    group.Initialize();
                    groups.Add(group);
                }
                for (int index = 0; index < GetCount(); index++)
                {
                    LinkSharedAxis(index, AxisType.Category);
                    LinkSharedAxis(index, AxisType.Value);
                }
            }

            /// <summary>
            /// Each group first unions its own layouts' ranges; then any group linked through a
            /// hidden axis and holding a range widens itself and the shared group to their common
            /// union. Example: group 1 with values 10..50 linked to group 0 with 0..100 leaves both
            /// at 0..100. A shared group without a range contributes its zeros, so 10..50 joined
            /// with an empty group gives 0..50.
            /// </summary>
            internal void ComputeRanges(LayoutContext context)
            {
                for (int i = 0; i < GetCount(); i++)
                    groups.GetItem(i).ComputeRanges(context);
                for (int i = 0; i < GetCount(); i++)
                {
                    AxisGroup2 group = groups.GetItem(i);
                    int sharedIndex;
                    if (group.TryGetSharedIndex(AxisType.Category, out sharedIndex) && group.HasRange())
                    {
                        AxisGroup2 shared = groups.GetItem(sharedIndex);
                        group.minCategory = shared.minCategory = Math.Min(group.minCategory, shared.minCategory);
                        group.maxCategory = shared.maxCategory = Math.Max(group.maxCategory, shared.maxCategory);
                    }
                    if (group.TryGetSharedIndex(AxisType.Value, out sharedIndex) && group.HasRange())
                    {
                        AxisGroup2 shared = groups.GetItem(sharedIndex);
                        group.minValue = shared.minValue = Math.Min(group.minValue, shared.minValue);
                        group.maxValue = shared.maxValue = Math.Max(group.maxValue, shared.maxValue);
                    }
                }
            }

            /// <summary>
            /// Runs after ComputeRanges, because each group hands its merged category range to its
            /// date scale.
            /// </summary>
            internal void ApplyCategoryScales(LayoutContext context)
            {
                for (int i = 0; i < GetCount(); i++)
                    groups.GetItem(i).ApplyCategoryScale(context);
            }
        }
    }

    /// <summary>
    /// Layout data for one chart group: its DataSeries list, the value and category ranges after
    /// stacking, and per-point keys for drop lines, high-low lines and up-down bars.
    /// Percent-stacked totals live only during ComputeRanges.
    /// </summary>
    internal class SeriesLayout
    {
        private readonly SeriesLayoutList owner;
        private readonly ChartGroup chartGroup;
        private readonly DataSeries.DataSeriesList seriesList;
        /// <summary>
        /// One key per point: its secondary C holds the lowest plotted value across series at that
        /// point and its secondary A the highest; used for both high-low lines and drop lines.
        /// </summary>
        private SortKey2.KeyCollection2 hiLoKeys;
        /// <summary>
        /// One key per point: secondary A holds the first series' value and secondary C the last
        /// series' value.
        /// </summary>
        private SortKey2.KeyCollection2 upDownKeys;
        /// <summary>
        /// Allocated from the context's matrix pool only for percent-stacked groups: one row per
        /// point, column 0 the sum of absolute plotted values. Cleared in ComputeRanges' finally
        /// block, so ScaleToPercent only works while that method runs.
        /// </summary>
        private Matrix stackTotals;
        private bool hasDropLines;
        private bool hasHiLoLines;
        private bool hasUpDownBars;
        private double maxValue;
        private double minValue;
        private double maxCategory;
        private double minCategory;
        /// <summary>
        /// Size range from the context, filled by DataSeries.ComputeRanges for bubble sizes.
        /// </summary>
        private double sizeLow;
        private double sizeHigh;

        internal SeriesLayout(SeriesLayoutList owner, ChartGroup chartGroup)
        {
            this.owner = owner;
            this.chartGroup = chartGroup;
            seriesList = new DataSeries.DataSeriesList(this);
        }

        /// <summary>
        /// Asks with compute true; during the layout pass the computed flag is already set, so this
        /// only looks the group up.
        /// </summary>
        internal AxisGroup2 GetAxisGroup() => GetLayout().GetAxisGroup(GetChartGroup().GetAxisGroup(), true);

        internal ChartGroup GetChartGroup() => chartGroup;

        internal ChartImpl GetChart() => owner.GetChart();

        internal ChartLayout GetLayout() => owner.GetLayout();

        internal double GetSizeLow() => sizeLow;

        internal double GetSizeHigh() => sizeHigh;

        internal double GetMaxCategory() => maxCategory;

        internal double GetMinCategory() => minCategory;

        internal double GetMaxValue() => maxValue;

        internal double GetMinValue() => minValue;

        internal int GetMaxPointCount() => seriesList.GetMaxPointCount();

        internal SortKey2.KeyCollection2 GetHiLoKeys() => hiLoKeys;

        internal SortKey2.KeyCollection2 GetUpDownKeys() => upDownKeys;

        internal DataSeries.DataSeriesList GetSeriesList() => seriesList;

        internal bool HasDropLines() => hasDropLines;

        internal bool HasHiLoLines() => hasHiLoLines;

        internal bool HasUpDownBars() => hasUpDownBars;

        /// <summary>
        /// Divides by the point's stack total and returns true when that total is positive; with a
        /// zero total the value is left unchanged and false is returned. Example: 30 against a
        /// total of 120 becomes 0.25. Requires stackTotals, so only usable inside ComputeRanges for
        /// percent-stacked groups.
        /// </summary>
        internal bool ScaleToPercent(int pointIndex, ref double value)
        {
            double total = stackTotals[pointIndex, 0];
            if (total > 0.0)
            {
                value = value / total;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only keys of kind D are scaled: secondary A and, when present, secondary C are both
        /// divided by the point's total. A null key, another kind, or a non-positive total leaves
        /// the key and returns false.
        /// </summary>
        internal bool ScaleKeyToPercent(int pointIndex, SortKey2 key)
        {
            if (key != null && key.IsKindD())
            {
                double total = stackTotals[pointIndex, 0];
                if (total > 0.0)
                {
                    key.SetSecondaryA(key.GetSecondaryA() / total);
                    if (key.HasSecondaryC())
                        key.SetSecondaryC(key.GetSecondaryC() / total);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes on whatever TryGetItem returns, so callers check the result for null.
        /// </summary>
        internal SortKey2 GetKey(int seriesIndex, int pointIndex) => seriesList[seriesIndex].GetKeys().TryGetItem(pointIndex);

        internal void Initialize() => seriesList.Initialize();

        /// <summary>
        /// Fills the context from this group's series, then stacks values, builds high-low and
        /// up-down keys, rescales percent stacks, stores the resulting ranges, and finally lets
        /// series statistics, error bars and trendlines extend them. The matrix pool is pushed here
        /// and popped in finally, so stackTotals and anything else pooled at this level are
        /// released even on the early return.
        /// </summary>
        internal void ComputeRanges(LayoutContext context)
        {
            // Resets the context's ranges and log bases and points it at this layout and its axis
            // group before any series adds to them.
            context.BeginSeriesLayout(this);
            context.GetMatrixPool().Push();
            try
            {
                // Per-series ranges and point keys must exist before stacking, which reads each
                // series' keys.
                seriesList.ComputeRanges(context);
                int pointCount = seriesList.GetMaxPointCount();
                // With no points the ranges stored on this layout keep their earlier values (zero
                // on a first pass); the finally block still releases the pool.
                if (pointCount <= 0)
                    return;
                int seriesCount = seriesList.GetCount();
                // Extended chart types skip drop lines, high-low lines, up-down bars and stacking
                // entirely.
                if (!GetChart().IsChartEx())
                {
                    // Drop lines need at least one series; high-low lines and up-down bars need at
                    // least two, since they join values across series.
                    bool hasSeries = seriesCount > 0;
                    bool hasSeveralSeries = seriesCount > 1;
                    bool blanksAsZero = chartGroup.GetEffectiveDisplayBlanksAs() == DisplayBlanksAs.Zero;
                    ChartGroup.ChartGroupFlags flags = chartGroup.GetFlags();
                    hasDropLines = hasSeries && chartGroup.HasDropLines && flags.SupportsDropLines();
                    hasHiLoLines = hasSeveralSeries && chartGroup.HasHiLoLines && flags.SupportsHiLoLines();
                    hasUpDownBars = hasSeveralSeries && chartGroup.HasUpDownBars && flags.SupportsUpDownBars();
                    // For groups that support bar shapes, positive and negative values stack
                    // separately: a value only sits on an earlier top of the same sign.
                    bool separateSigns = flags.SupportsBarShape();
                    // On a logarithmic value axis the first series is never used as a zero base,
                    // since zero has no logarithm.
                    bool valueLog = context.HasValueLogScale();
                    bool percentStacked = chartGroup.IsStacked100();
                    bool stacked = chartGroup.IsAnyStacked();
                    bool needsHiLo = hasHiLoLines || hasDropLines;
                    bool needsUpDown = hasUpDownBars;
                    if (stacked | needsHiLo | needsUpDown)
                    {
                        if (stacked)
                        {
                            // Stacked groups throw away the raw value range gathered by the
                            // series; only stacked tops and bases re-enter it below.
                            context.ResetValueRange();
                            if (percentStacked)
                                stackTotals = context.GetMatrixPool().AllocMatrix(pointCount, 1);
                        }
                        if (needsHiLo)
                        {
                            hiLoKeys = new SortKey2.KeyCollection2();
                            hiLoKeys.RemoveAt(pointCount);
                        }
                        if (needsUpDown)
                        {
                            upDownKeys = new SortKey2.KeyCollection2();
                            upDownKeys.RemoveAt(pointCount);
                        }
                        // Series are visited in order, outer loop first, so when series s is
                        // processed every earlier series already holds its stacked top at each
                        // point.
                        for (int s = 0; s < seriesCount; s++)
                        {
                            SortKey2.KeyCollection2 keys = seriesList[s].GetKeys();
                            bool isFirst = s == 0;
                            bool isLast = s == seriesCount - 1;
                            for (int p = 0; p < pointCount; p++)
                            {
                                SortKey2 key = keys.TryGetItem(p);
                                PointValueState state;
                                double value;
                                // A point without a key counts as a blank with value 0.
                                if (key != null)
                                {
                                    state = key.GetEffectiveKind();
                                    value = key.GetSecondaryA();
                                }
                                else
                                {
                                    state = PointValueState.Blank;
                                    value = 0.0;
                                }
                                bool plotted;
                                // Blank and non-numeric points are plotted as zero only when
                                // blanks display as zero; otherwise they become NaN and unplotted.
                                // Excluded points are never plotted; every other state is plotted
                                // with its value.
                                switch (state)
                                {
                                    case PointValueState.Blank:
                                    case PointValueState.NonNumeric:
                                        if (blanksAsZero)
                                        {
                                            plotted = true;
                                        }
                                        else
                                        {
                                            plotted = false;
                                            value = double.NaN;
                                        }
                                        break;
                                    case PointValueState.Excluded:
                                        plotted = false;
                                        value = double.NaN;
                                        break;
                                    default:
                                        plotted = true;
                                        break;
                                }
                                if (stacked)
                                {
                                    // Keys not of kind D have their secondary part reset before
                                    // stacking.
                                    if (key != null && !key.IsKindD())
                                        key.ResetSecondary();
                                    if (plotted)
                                    {
                                        // The first series is not stacked on anything; for percent
                                        // stacks it seeds the point's total with its absolute
                                        // value.
                                        if (isFirst)
                                        {
                                            if (percentStacked)
                                                stackTotals[p, 0] = Math.Abs(value);
                                        }
                                        else
                                        {
                                            if (percentStacked)
                                                stackTotals[p, 0] = stackTotals[p, 0] + Math.Abs(value);
                                            // Walks back from the nearest earlier series and uses
                                            // the first one that can serve as a base: a key of
                                            // kind D gives its stacked top, and series 0 without
                                            // kind D gives a zero base unless the value axis is
                                            // logarithmic. Missing keys and other kinds are
                                            // skipped.
                                            int prior = s;
                                            while (prior-- > 0)
                                            {
                                                SortKey2 priorKey = GetKey(prior, p);
                                                if (priorKey == null)
                                                    continue;
                                                bool priorStacked = priorKey.IsKindD();
                                                bool baseFromZero = prior == 0 && !priorStacked && !valueLog;
                                                if (!(priorStacked | baseFromZero))
                                                    continue;
                                                double baseValue = priorStacked ? priorKey.GetSecondaryA() : 0.0;
                                                // The operator precedence makes this (!separateSigns
                                                // | baseFromZero) || same sign. A base is accepted
                                                // when signs are not separated, when it is the zero
                                                // base, or when value and base share a sign, zero
                                                // counting as positive. Example: if the previous key
                                                // is of kind D with top 5 and this value is 4, the
                                                // new top is 9 and the bottom 5.
                                                if (!separateSigns | baseFromZero || (value >= 0.0 && baseValue >= 0.0 || value < 0.0 && baseValue < 0.0))
                                                {
                                                    value += baseValue;
                                                    if (key != null)
                                                    {
                                                        key.SetSecondaryA(value);
                                                        key.SetSecondaryC(baseValue);
                                                        if (baseFromZero)
                                                            context.AddValueRange(baseValue, baseValue);
                                                    }
                                                    // Only the nearest accepted base is used; deeper
                                                    // series are already folded into its top.
                                                    break;
                                                }
                                            }
                                        }
                                        // Plotted values, stacked or not, widen the value range;
                                        // unplotted NaN values never reach it.
                                        context.AddValueRange(value, value);
                                    }
                                }
                                // High-low keys use the value after stacking. The first plotted
                                // series seeds both bounds and marks the key plotted; later ones
                                // widen them. Example: values 4, 9, 6 at a point give low 4 and
                                // high 9. Each plotted key's primary part is copied, so the last
                                // plotted series supplies it.
                                if (needsHiLo)
                                {
                                    SortKey2 hiLoKey = hiLoKeys.GetOrAdd(p);
                                    if (plotted)
                                    {
                                        if (key != null)
                                            hiLoKey.CopyPrimaryFrom(key);
                                        if (hiLoKey.GetSecondaryKind() == PointValueState.Plotted)
                                        {
                                            if (value < hiLoKey.GetSecondaryC())
                                                hiLoKey.SetSecondaryC(value);
                                            if (value > hiLoKey.GetSecondaryA())
                                                hiLoKey.SetSecondaryA(value);
                                        }
                                        else
                                        {
                                            hiLoKey.SetSecondaryC(value);
                                            hiLoKey.SetSecondaryA(value);
                                            hiLoKey.SetSecondaryKind(PointValueState.Plotted);
                                        }
                                    }
                                }
                                if (needsUpDown)
                                {
                                    SortKey2 upDownKey = upDownKeys.GetOrAdd(p);
                                    // Non-numeric points never take part in up-down bars, even
                                    // when blanks display as zero.
                                    if (state == PointValueState.NonNumeric)
                                        plotted = false;
                                    // The first series opens the bar with its value; if it is not
                                    // plotted the key is never marked plotted and the last series
                                    // is ignored at that point.
                                    if (isFirst && plotted)
                                    {
                                        if (key != null)
                                            upDownKey.CopyPrimaryFrom(key);
                                        upDownKey.SetSecondaryA(value);
                                        upDownKey.SetSecondaryKind(PointValueState.Plotted);
                                    }
                                    // The last series closes the bar with its value, or clears the
                                    // key when it is not plotted. Example: first 10 and last 7
                                    // give A = 10 and C = 7.
                                    if (isLast && upDownKey.GetSecondaryKind() == PointValueState.Plotted)
                                    {
                                        if (plotted)
                                        {
                                            if (key != null)
                                                upDownKey.CopyPrimaryFrom(key);
                                            upDownKey.SetSecondaryC(value);
                                        }
                                        else
                                        {
                                            upDownKey.ResetSecondary();
                                        }
                                    }
                                }
                            }
                        }
                        // For percent stacks the value range is rebuilt from the scaled keys only:
                        // tops 2 and 5 at a point whose total is 5 become 0.4 and 1.0, and each
                        // bottom that exists is added as well. High-low and up-down keys are
                        // scaled with the same totals.
                        if (percentStacked)
                        {
                            context.ResetValueRange();
                            for (int s = 0; s < seriesCount; s++)
                            {
                                for (int p = 0; p < pointCount; p++)
                                {
                                    SortKey2 key = GetKey(s, p);
                                    if (ScaleKeyToPercent(p, key))
                                    {
                                        double top = key.GetSecondaryA();
                                        context.AddValueRange(top, top);
                                        if (key.HasSecondaryC())
                                        {
                                            double bottom = key.GetSecondaryC();
                                            context.AddValueRange(bottom, bottom);
                                        }
                                    }
                                }
                            }
                            if (needsHiLo)
                                ScaleKeysToPercent(hiLoKeys);
                            if (needsUpDown)
                                ScaleKeysToPercent(upDownKeys);
                        }
                    }
                }
                // The raw range is captured before TransformRanges moves the context into log
                // space; it stands unless statistics extend the range afterwards.
                minValue = context.GetMinValue();
                maxValue = context.GetMaxValue();
                minCategory = context.GetMinCategory();
                maxCategory = context.GetMaxCategory();
                sizeLow = context.GetSizeLow();
                sizeHigh = context.GetSizeHigh();
                // From here the context ranges are in axis space, so smoothing samples, error-bar
                // ends and trendline points extend them in the same units the axis uses.
                context.TransformRanges();
                seriesList.ComputeStatistics(context);
                // Only dimensions that were actually extended overwrite the stored range,
                // converted back out of log space.
                context.GetExtendedRanges(ref minValue, ref maxValue, ref minCategory, ref maxCategory);
            }
            finally
            {
                stackTotals = null;
                context.GetMatrixPool().Pop();
            }
        }

        /// <summary>
        /// Runs only for groups with a date scale, after AxisGroup2 has set the context's axis
        /// group. Setting the series layout lets each series reach this group's chart group through
        /// the context. Every series key, then every high-low and up-down key, is passed to the
        /// scale's member.
        /// </summary>
        internal void ApplyCategoryScale(LayoutContext context)
        {
            context.SetSeriesLayout(this);
            seriesList.ApplyCategoryScale(context);
            if (hiLoKeys != null)
            {
                DateAxisScale scale = context.GetCategoryScale();
                for (int i = 0; i < hiLoKeys.GetCount(); i++)
                {
                    SortKey2 key = hiLoKeys.GetItem(i);
                    scale.뽔(key);
                }
            }
            if (upDownKeys != null)
            {
                DateAxisScale scale = context.GetCategoryScale();
                for (int i = 0; i < upDownKeys.GetCount(); i++)
                {
                    SortKey2 key = upDownKeys.GetItem(i);
                    scale.뽔(key);
                }
            }
        }

        /// <summary>
        /// Key position equals point index, so each key is scaled by its own point's total; keys
        /// not of kind D are left as they are. Needs stackTotals, so it is only called inside
        /// ComputeRanges.
        /// </summary>
        internal void ScaleKeysToPercent(SortKey2.KeyCollection2 keys)
        {
            for (int i = 0; i < keys.GetCount(); i++)
            {
                SortKey2 key = keys.GetItem(i);
                ScaleKeyToPercent(i, key);
            }
        }

        /// <summary>
        /// One SeriesLayout per chart group, in the chart's group order, so an index here matches
        /// the chart group list.
        /// </summary>
        internal class SeriesLayoutList
        {
            private readonly ChartLayout layout;
            private readonly FastList<SeriesLayout> items;

            internal SeriesLayoutList(ChartLayout layout)
            {
                this.layout = layout;
                items = new FastList<SeriesLayout>();
            }

            internal SeriesLayout this[int index] => items.GetItem(index);

            internal ChartImpl GetChart() => layout.GetChart();

            internal int GetCount() => items.GetCount();

            internal ChartLayout GetLayout() => layout;

            internal SeriesLayout GetFirst() => items.GetItem(0);

            /// <summary>
            /// Each layout's series list is initialized as it is created, so AxisGroup2.Initialize
            /// can read series and point counts right afterwards.
            /// </summary>
            internal void Initialize()
            {
                ChartGroup.ChartGroupCollection groups = GetChart().GetChartGroups();
                int count = groups.Count;
                for (int index = 0; index < count; index++)
                {
                    ChartGroup chartGroup = groups.GetList().GetItem(index);
                    SeriesLayout seriesLayout = new SeriesLayout(this, chartGroup);
                    seriesLayout.Initialize();
                    items.Add(seriesLayout);
                }
            }

            internal void ComputeRanges(LayoutContext context)
            {
                for (int index = 0; index < GetCount(); index++)
                    items.GetItem(index).ComputeRanges(context);
            }
        }
    }

    /// <summary>
    /// Container for the legend entry types; it holds no state of its own.
    /// </summary>
    internal class LegendLayout
    {
        /// <summary>
        /// One legend row: a source object plus the entry's position in the whole list. Host, text
        /// and options are all requested from the source with that position.
        /// </summary>
        internal class LegendEntry
        {
            private readonly LegendEntryList list;
            private ILegendEntrySource source;
            /// <summary>
            /// Position in the full entry list, not within the source. For per-point entries, built
            /// into an empty list, it also equals the point index.
            /// </summary>
            private readonly int index;

            internal LegendEntry(LegendEntryList list, ILegendEntrySource source, int index)
            {
                this.list = list;
                this.source = source;
                this.index = index;
            }

            internal DataSeriesFormat GetHost() => source.GetHost(index);

            /// <summary>
            /// An entry counts as removed only when the source returns options and they report
            /// deletion; no options means it is shown.
            /// </summary>
            internal bool IsRemoved()
            {
                ChartLegend.akv options = source.GetEntryOptions(index);
                return options != null && options.IsDeleted();
            }

            internal ChartLegend GetLegend() => list.GetLegend();

            internal ILegendEntrySource GetSource() => source;

            internal string GetText() => source.GetText(index);

            /// <summary>
            /// Uses the entry's own text format when the source returns options that carry one;
            /// otherwise falls back to the legend's text format.
            /// </summary>
            internal DataLabelFormat FontSource()
            {
                ChartLegend.akv options = source.GetEntryOptions(index);
                if (options != null)
                {
                    DataLabelFormat format = options.GetText();
                    if (format != null)
                        return format;
                }
                return GetLegend().GetText();
            }

            /// <summary>
            /// Builds the legend's entries from the chart groups once per layout pass: either one
            /// entry per data point of a single series, or one entry per series followed by one per
            /// trendline.
            /// </summary>
            internal class LegendEntryList
            {
                private readonly ChartLayout layout;
                private readonly FastList<LegendEntry> entries;

                internal LegendEntryList(ChartLayout layout)
                {
                    this.layout = layout;
                    entries = new FastList<LegendEntry>();
                }

                internal ChartImpl GetChart() => layout.GetChart();

                internal int GetCount() => entries.GetCount();

                internal FastList<LegendEntry> GetEntries() => entries;

                internal ChartLegend GetLegend() => GetChart().GetLegend();

                /// <summary>
                /// Must run after the series layouts exist; it reads only their groups and series
                /// lists, not computed ranges.
                /// </summary>
                internal void Build(LayoutContext context)
                {
                    ChartLegend legend = GetLegend();
                    SeriesLayout.SeriesLayoutList layouts = layout.GetSeriesLayouts();
                    int groupCount = layouts.GetCount();
                    bool multipleGroups = groupCount > 1;
                    bool entryPerPoint = false;
                    // Decides between per-point and per-series entries. Every handled plot kind
                    // assigns the flag, so among groups supporting effects the last one with a
                    // handled kind decides; other plot kinds leave it unchanged.
                    for (int i = 0; i < groupCount; i++)
                    {
                        SeriesLayout seriesLayout = layouts[i];
                        ChartGroup group = seriesLayout.GetChartGroup();
                        if (!group.SupportsEffects())
                            continue;
                        switch (group.GetPlotKind())
                        {
                            // Area groups always get per-series entries.
                            case ChartGroupType.Area:
                                entryPerPoint = false;
                                break;
                            case ChartGroupType.Bar:
                            case ChartGroupType.Line:
                            case ChartGroupType.Radar:
                            case ChartGroupType.Scatter:
                            {
                                entryPerPoint = false;
                                // Bar, line, radar and scatter groups get per-point entries only
                                // when they are the chart's only group, are not filled, and hold
                                // exactly one series.
                                if (multipleGroups || group.IsFilled())
                                    break;
                                DataSeries.DataSeriesList seriesList = seriesLayout.GetSeriesList();
                                if (seriesList.GetCount() != 1)
                                    break;
                                DataSeries onlySeries = seriesList.GetFirst();
                                // With VaryByCategories a single series gets per-point entries
                                // only when it has no trendlines; otherwise only when its points
                                // do not report HasNoPointLabels.
                                if (group.VaryByCategories)
                                    entryPerPoint = !onlySeries.HasTrendlines();
                                else
                                    entryPerPoint = !onlySeries.GetChartSeries().GetPoints().HasNoPointLabels();
                                break;
                            }
                            case ChartGroupType.Pie:
                                // Pie groups get per-point entries when they are the only group.
                                entryPerPoint = !multipleGroups;
                                break;
                        }
                    }
                    // Per-point mode adds one entry per point of the first series of the first
                    // layout, all pointing at the same point collection; the entries' own indices,
                    // 0 to n−1, select the point.
                    if (entryPerPoint)
                    {
                        SeriesLayout first = layouts.GetFirst();
                        if (first.GetChartGroup().SupportsEffects())
                        {
                            DataSeries series = first.GetSeriesList().GetFirst();
                            if (series != null)
                            {
                                ChartSeries2.SeriesData.DataPoint.DataPointCollection points = series.GetChartSeries().GetData().GetPoints();
                                int pointCount = series.GetPointCount();
                                for (int i = 0; i < pointCount; i++)
                                    AddEntry(points);
                            }
                        }
                    }
                    else
                    {
                        // Per-series mode: one entry per series, group by group, in list order
                        // unless the group's series are reversed.
                        for (int i = 0; i < groupCount; i++)
                        {
                            SeriesLayout seriesLayout = layouts[i];
                            ChartGroup group = seriesLayout.GetChartGroup();
                            DataSeries.DataSeriesList seriesList = seriesLayout.GetSeriesList();
                            if (!group.SupportsEffects())
                                continue;
                            bool reverse = false;
                            switch (group.GetPlotKind())
                            {
                                case ChartGroupType.Area:
                                case ChartGroupType.Bar:
                                case ChartGroupType.Line:
                                    // Horizontal area, bar and line groups list series in reverse
                                    // unless stacked or plotted in reverse order. Vertical ones
                                    // reverse only stacked groups, and only when the legend sits
                                    // neither at the top nor at the bottom. Example: a vertical
                                    // stacked column group with series A, B, C and the legend on
                                    // the right lists C, B, A.
                                    if (group.IsHorizontal())
                                    {
                                        reverse = !group.IsAnyStacked() && !group.GetCategoryAxis().GetOptions().GetReversePlotOrder();
                                    }
                                    else
                                    {
                                        LegendPosition position = legend.GetPosition();
                                        if (position != LegendPosition.Bottom && position != LegendPosition.Top)
                                            reverse = group.IsAnyStacked();
                                    }
                                    break;
                            }
                            int seriesCount = seriesList.GetCount();
                            if (reverse)
                            {
                                int k = seriesCount;
                                while (k-- > 0)
                                {
                                    ChartSeries2 chartSeries = seriesList[k].GetChartSeries();
                                    AddEntry(chartSeries.GetData());
                                }
                            }
                            else
                            {
                                for (int k = 0; k < seriesCount; k++)
                                {
                                    ChartSeries2 chartSeries = seriesList[k].GetChartSeries();
                                    AddEntry(chartSeries.GetData());
                                }
                            }
                        }
                        // Trendline entries come after all series entries, ordered by group, then
                        // series, then trendline.
                        for (int i = 0; i < groupCount; i++)
                        {
                            SeriesLayout seriesLayout = layouts[i];
                            if (!seriesLayout.GetChartGroup().SupportsEffects())
                                continue;
                            DataSeries.DataSeriesList seriesList = seriesLayout.GetSeriesList();
                            int seriesCount = seriesList.GetCount();
                            for (int k = 0; k < seriesCount; k++)
                            {
                                DataSeries series = seriesList[k];
                                if (!series.HasTrendlines())
                                    continue;
                                DataSeries.TrendlineModel.TrendlineList trendlines = series.GetTrendlines();
                                int trendlineCount = trendlines.GetCount();
                                for (int t = 0; t < trendlineCount; t++)
                                {
                                    ChartSeries2.Trendline trendline = trendlines[t].GetTrendline();
                                    AddEntry(trendline.GetSeries().GetData());
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// The entry's index is the list count before adding, so indices run 0, 1, 2 in the
                /// order entries are added.
                /// </summary>
                private void AddEntry(ILegendEntrySource source)
                {
                    int index = entries.GetCount();
                    LegendEntry entry = new LegendEntry(this, source, index);
                    entries.Add(entry);
                }
            }

            /// <summary>
            /// Anything that can stand behind a legend row answers for the entry's position in the
            /// full list.
            /// </summary>
            internal interface ILegendEntrySource
            {
                DataSeriesFormat GetHost(int index);

                string GetText(int index);

                ChartLegend.akv GetEntryOptions(int index);
            }
        }
    }

    /// <summary>
    /// Layout data for one plotted series: cache handles, a sort key per point, error bars,
    /// trendlines, range and mean statistics, and the x, y and stacked matrices that exist only
    /// while ComputeStatistics runs.
    /// </summary>
    internal class DataSeries
    {
        private readonly DataSeriesList owner;
        private readonly ChartSeries2 chartSeries;
        private readonly SortKey2.KeyCollection2 keys;
        private readonly ErrorBarSet.ErrorBarList errorBars;
        private readonly TrendlineModel.TrendlineList trendlines;
        private readonly int index;
        private ChartSeries.ChartCache valuesCache;
        private ChartSeries.ChartCache categoriesCache;
        private ChartSeries.ChartCache sizesCache;
        /// <summary>
        /// x, y and stacked matrices come from the context's pool in ComputeStatistics and are
        /// cleared in its finally block; GetPoint and the error-bar and trendline code that reads
        /// them only work inside that window.
        /// </summary>
        private Matrix xMatrix;
        private Matrix yMatrix;
        private Matrix stackedMatrix;
        private bool isStacked;
        private bool hasSizes;
        /// <summary>
        /// When the group has a value-type category axis, scatter x values keep their value;
        /// otherwise ComputeRanges stores x minus one in the key.
        /// </summary>
        private bool preserveX;
        private bool isCategoryBased;
        private double minX;
        private double maxX;
        private double minY;
        private double maxY;
        private double sizeLow;
        private double sizeHigh;
        /// <summary>
        /// Means over plotted points: x and the stacked y, filled by ComputeStatistics only when
        /// error bars or trendlines need matrices.
        /// </summary>
        private double meanX;
        private double meanY;
        private int pointCount;
        /// <summary>
        /// Counts points plotted in ComputeStatistics; error-bar statistics and trendlines require
        /// at least two.
        /// </summary>
        private int validCount;

        internal DataSeries(DataSeriesList owner, ChartSeries2 chartSeries, int index)
        {
            this.owner = owner;
            this.chartSeries = chartSeries;
            this.index = index;
            keys = new SortKey2.KeyCollection2();
            errorBars = new ErrorBarSet.ErrorBarList(this);
            trendlines = new TrendlineModel.TrendlineList(this);
        }

        internal SeriesLayout GetSeriesLayout() => owner.GetSeriesLayout();

        internal double GetMeanX() => meanX;

        internal double GetMeanY() => meanY;

        internal bool IsCategoryBased() => isCategoryBased;

        internal double GetMaxX() => maxX;

        internal double GetMaxY() => maxY;

        internal double GetMinX() => minX;

        internal double GetMinY() => minY;

        internal double GetSizeLow() => sizeLow;

        internal double GetSizeHigh() => sizeHigh;

        internal ErrorBarSet.ErrorBarList GetErrorBars() => errorBars;

        internal bool HasValidPoints() => GetValidCount() > 0;

        internal bool HasMultipleValidPoints() => GetValidCount() > 1;

        /// <summary>
        /// True whenever some points were not counted as plotted; BuildRegressionInput then
        /// compacts its input.
        /// </summary>
        internal bool HasMissingPoints() => GetPointCount() != GetValidCount();

        internal bool HasPoints() => GetPointCount() > 0;

        internal ChartSeries.ChartCache GetValuesCache() => valuesCache;

        internal SortKey2.KeyCollection2 GetKeys() => keys;

        internal ChartSeries2 GetChartSeries() => chartSeries;

        internal int GetIndex() => index;

        internal TrendlineModel.TrendlineList GetTrendlines() => trendlines;

        internal bool HasErrorBars() => errorBars.HasErrorBars();

        internal bool HasTrendlines() => trendlines.HasTrendlines();

        internal int GetPointCount() => pointCount;

        internal int GetValidCount() => validCount;

        internal Matrix ValueMatrix() => xMatrix;

        internal Matrix GetYMatrix() => yMatrix;

        internal Matrix GetStackedMatrix() => stackedMatrix;

        /// <summary>
        /// Only valid while ComputeStatistics holds the matrices. A NaN in either coordinate
        /// reports a blank, so unplotted points drop out of averages, statistics and regressions.
        /// </summary>
        internal void GetPoint(int pointIndex, out double x, out double y, out PointValueState state)
        {
            x = ValueMatrix()[pointIndex, 0];
            y = GetYMatrix()[pointIndex, 0];
            if (double.IsNaN(x) || double.IsNaN(y))
            {
                state = PointValueState.Blank;
                return;
            }
            state = PointValueState.Plotted;
        }

        /// <summary>
        /// When the group is not stacked the stacked matrix is the y matrix itself, so stacked
        /// equals y.
        /// </summary>
        internal void GetPoint(int pointIndex, out double x, out double y, out double stacked, out PointValueState state)
        {
            GetPoint(pointIndex, out x, out y, out state);
            stacked = GetStackedMatrix()[pointIndex, 0];
        }

        /// <summary>
        /// Produces the x and y matrices for a trendline regression. When no transform is needed
        /// and no point is missing, the series' own matrices are returned unchanged. Otherwise only
        /// plotted points are copied: column p holds x raised to p + 1, and an optional final
        /// column of ones serves as the constant. Returns false when a log transform meets a
        /// non-positive x or y, which leaves the trendline without a fit.
        /// </summary>
        internal bool BuildRegressionInput(LayoutContext context, out Matrix xValues, out Matrix yValues, double intercept, bool fitIntercept, bool addConstant, bool logX, bool logY, int order)
        {
            AxisGroup2 axisGroup = context.GetAxisGroup();
            Matrix sourceX = ValueMatrix();
            Matrix sourceY = GetYMatrix();
            xValues = sourceX;
            yValues = sourceY;
            bool polynomial = order > 1;
            // A fixed intercept of zero needs no y shift, so it is treated like no fixed
            // intercept.
            bool fixedIntercept = !fitIntercept && intercept != 0.0;
            // Category series without a date scale regress on 1-based positions, so point index 0
            // becomes x = 1; EvaluateCurve subtracts the one back when it builds the drawn curve.
            bool offsetX = IsCategoryBased() && !axisGroup.HasCategoryScale();
            if (offsetX | polynomial | addConstant | fixedIntercept | logX | logY || HasMissingPoints())
            {
                int count = GetPointCount();
                int valid = GetValidCount();
                // Example: order 2 with a constant column and plotted category points 0, 1, 2 give
                // rows [1, 1, 1], [2, 4, 1], [3, 9, 1].
                int columns = addConstant ? order + 1 : order;
                int yColumns = 1;
                if (fixedIntercept)
                {
                    // Under a log y transform the fixed intercept is logged as well; a
                    // non-positive intercept becomes zero, which removes the shift.
                    if (logY)
                    {
                        if (intercept > 0.0)
                            intercept = global::MathUtil.Log(intercept);
                        else
                            intercept = 0.0;
                    }
                }
                else
                {
                    intercept = 0.0;
                }
                // x comes from the secondary pool and y from the primary pool; the caller pushes
                // and pops both around the regression.
                xValues = context.GetSecondaryMatrixPool().AllocMatrix(valid, columns);
                yValues = context.GetMatrixPool().AllocMatrix(valid, yColumns);
                // The outer loop runs per power, revisiting every point each time; row restarts at
                // zero so each column fills the same compact rows in point order.
                for (int power = 0; power < order; power++)
                {
                    int row = 0;
                    for (int i = 0; i < count; i++)
                    {
                        GetPoint(i, out double x, out double y, out PointValueState state);
                        if (state != PointValueState.Plotted)
                            continue;
                        if (offsetX)
                            x++;
                        // Higher powers are computed from the offset but unlogged x; log
                        // transforms and the y column are handled only in the first pass.
                        if (power > 0)
                        {
                            x = global::MathUtil.Power(x, power + 1.0);
                        }
                        else
                        {
                            if (logX)
                            {
                                if (x > 0.0)
                                    x = global::MathUtil.Log(x);
                                else
                                    return false;
                            }
                            if (logY)
                            {
                                if (y > 0.0)
                                    y = global::MathUtil.Log(y);
                                else
                                    return false;
                            }
                            if (fixedIntercept)
                                y -= intercept;
                            yValues[row, power] = y;
                        }
                        xValues[row, power] = x;
                        row++;
                    }
                }
                // The constant column sits after the order power columns and is filled with ones
                // over every compact row.
                if (addConstant)
                    xValues.FillCol(order, 0, valid - 1, 1.0);
            }
            return true;
        }

        /// <summary>
        /// Reads cache handles and chart-group flags once. The point count comes from the value
        /// cache, so a series without one has zero points and skips range and key building.
        /// </summary>
        internal void Initialize()
        {
            ChartGroup group = GetSeriesLayout().GetChartGroup();
            ChartSeries2.SeriesData data = chartSeries.GetData();
            valuesCache = data.GetValuesRef().GetCache();
            categoriesCache = data.GetCategoriesRef().GetCache();
            sizesCache = data.GetBubbleSizesRef().GetCache();
            preserveX = group.HasValueCategoryAxis();
            isCategoryBased = !group.IsScatter();
            isStacked = group.IsAnyStacked();
            hasSizes = group.IsBubble();
            pointCount = valuesCache != null ? valuesCache.Count() : 0;
        }

        /// <summary>
        /// Adds this series' value, category and size ranges to the context and rebuilds one sort
        /// key per point. Category-based series take x from their point index and the axis group's
        /// category positions; scatter series take x from the category cache. Error bars and
        /// trendlines are then created, even when there is no value cache.
        /// </summary>
        internal void ComputeRanges(LayoutContext context)
        {
            // The context's current series is what the nested error-bar and trendline code reads
            // through the context.
            context.SetSeries(this);
            if (valuesCache != null)
            {
                AxisGroup2 axisGroup = context.GetAxisGroup();
                minY = valuesCache.GetMinimum();
                maxY = valuesCache.GetMaximum();
                if (isCategoryBased)
                {
                    // Category-based series take their x range from the axis group, 1..n without a
                    // date scale, instead of from the category values.
                    axisGroup.GetCategoryRange(pointCount, out minX, out maxX);
                }
                else if (categoriesCache != null)
                {
                    minX = categoriesCache.GetMinimum();
                    maxX = categoriesCache.GetMaximum();
                }
                if (sizesCache != null)
                {
                    sizeLow = sizesCache.GetMaximum();
                    sizeHigh = sizesCache.GetMaxAbs();
                }
                context.AddValueRange(minY, maxY);
                context.AddCategoryRange(minX, maxX);
                context.AddSizeRange(sizeLow, sizeHigh);
                // The key collection is brought to the point count before one key per point is
                // added.
                keys.RemoveAt(pointCount);
                for (int i = 0; i < pointCount; i++)
                {
                    SortKey2 key = keys.Add();
                    PointValueState xState;
                    PointValueState yState;
                    double x;
                    double xEnd;
                    double position = i;
                    double xStart;
                    double y = valuesCache.GetNumber(i, out yState);
                    double stacked = y;
                    double size = double.NaN;
                    // For category series the key's x is the point index and its start/end come
                    // from the date scale when there is one. For scatter, x is the category value,
                    // shifted down by one unless preserveX: an x of 5 stores 4 as x while start
                    // and end stay 5.
                    if (isCategoryBased)
                    {
                        axisGroup.GetCategoryPosition(i, out xStart, out xEnd, out xState);
                        x = i;
                    }
                    else
                    {
                        xState = PointValueState.Blank;
                        double xValue = categoriesCache != null ? categoriesCache.GetNumber(i, out xState) : 0.0;
                        xStart = xValue;
                        xEnd = xValue;
                        x = xValue;
                        if (!preserveX)
                            x--;
                        // Bubble sizes are read only for scatter-type series in bubble groups.
                        if (hasSizes)
                            size = sizesCache.GetNumber(i, out _);
                    }
                    key.Set(x, xEnd, position, xStart, stacked, y, size, xState, yState);
                }
                // With an active date scale, keys are sorted with the default mode after being
                // built in point order.
                if (isCategoryBased && axisGroup.HasActiveCategoryScale())
                    keys.Sort(SortKey2.SortMode.Default);
            }
            errorBars.CreateErrorBars(context);
            trendlines.CreateTrendlines(context);
        }

        /// <summary>
        /// Scatter series are left alone. Each key of a category series is passed to the scale's
        /// member, then the series' trendlines convert their positions.
        /// </summary>
        internal void ApplyCategoryScale(LayoutContext context)
        {
            if (!isCategoryBased)
                return;
            DateAxisScale scale = context.GetCategoryScale();
            for (int i = 0; i < pointCount; i++)
            {
                SortKey2 key = keys.GetItem(i);
                scale.뽔(key);
            }
            trendlines.ApplyCategoryScale(context);
        }

        /// <summary>
        /// Runs after TransformRanges, so range extensions here are in axis space. Builds the x, y
        /// and stacked matrices and the plotted-point means when error bars or trendlines exist,
        /// and for smoothed lines extends the ranges with spline samples. Error bars and trendlines
        /// are computed inside this call, while the pooled matrices still exist.
        /// </summary>
        internal void ComputeStatistics(LayoutContext context)
        {
            if (!HasPoints())
                return;
            ChartGroup group = context.GetChartGroup();
            ChartGroup.ChartGroupFlags flags = group.GetFlags();
            bool hasErrorBars = HasErrorBars();
            bool hasTrendlines = HasTrendlines();
            // Smoothing applies only when the series asks for it and its group supports markers.
            bool smooth = chartSeries.Smooth && flags.SupportsMarkers();
            bool needsMatrices = hasErrorBars | hasTrendlines;
            if (!(needsMatrices | smooth))
                return;
            context.GetMatrixPool().Push();
            try
            {
                DisplayBlanksAs blanks = group.GetEffectiveDisplayBlanksAs();
                int count = GetPointCount();
                double sumX = 0.0;
                double sumY = 0.0;
                if (needsMatrices)
                {
                    xMatrix = context.GetMatrixPool().AllocMatrix(count, 1);
                    yMatrix = context.GetMatrixPool().AllocMatrix(count, 1);
                    if (isStacked)
                        stackedMatrix = context.GetMatrixPool().AllocMatrix(count, 1);
                }
                double x0 = 0.0;
                double y0 = 0.0;
                double x1 = 0.0;
                double y1 = 0.0;
                double x2 = 0.0;
                double y2 = 0.0;
                double x3 = 0.0;
                double y3 = 0.0;
                int run = 0;
                for (int i = 0; i < count; i++)
                {
                    SortKey2 key = GetKeys().GetItem(i);
                    double x = key.GetPrimaryB();
                    double y = key.GetSecondaryB();
                    double stacked = key.GetSecondaryA();
                    bool plotted;
                    bool breaksLine;
                    // Blanks are plotted only when displayed as zero, and break the line only when
                    // not plotted. Non-numeric points are neither plotted nor line breaks.
                    // Excluded points count as plotted and break the line only when blanks are not
                    // plotted.
                    switch (key.GetEffectiveKind())
                    {
                        case PointValueState.Blank:
                            plotted = blanks == DisplayBlanksAs.Zero;
                            breaksLine = blanks == DisplayBlanksAs.NotPlotted;
                            break;
                        case PointValueState.NonNumeric:
                            plotted = breaksLine = false;
                            break;
                        case PointValueState.Excluded:
                            plotted = true;
                            breaksLine = blanks == DisplayBlanksAs.NotPlotted;
                            break;
                        default:
                            plotted = true;
                            breaksLine = false;
                            break;
                    }
                    if (needsMatrices)
                    {
                        double matrixX = x;
                        double matrixY = y;
                        double matrixStacked = stacked;
                        // Plotted points add to the sums for the means, using the stacked y. For
                        // unplotted points each coordinate whose key part is not plotted is stored
                        // as NaN, so GetPoint reports them as blank.
                        if (plotted)
                        {
                            sumX += x;
                            sumY += stacked;
                            validCount++;
                        }
                        else
                        {
                            if (key.GetPrimaryKind() != PointValueState.Plotted)
                                matrixX = double.NaN;
                            if (key.GetSecondaryKind() != PointValueState.Plotted)
                            {
                                matrixY = double.NaN;
                                matrixStacked = double.NaN;
                            }
                        }
                        xMatrix[i, 0] = matrixX;
                        yMatrix[i, 0] = matrixY;
                        if (isStacked)
                            stackedMatrix[i, 0] = matrixStacked;
                    }
                    // Keeps the last four plotted points, transformed into axis space, as a
                    // sliding window. From the third plotted point on, the segment between the two
                    // middle points is sampled. For plotted points P1, P2, P3, P4: at P3 the
                    // segment P1–P2 is sampled with P1 doubled as its outer neighbour, and at P4
                    // the segment P2–P3.
                    if (smooth)
                    {
                        if (plotted)
                        {
                            x0 = x1;
                            y0 = y1;
                            x1 = x2;
                            y1 = y2;
                            x2 = x3;
                            y2 = y3;
                            x3 = x;
                            y3 = stacked;
                            context.TransformCategory(ref x3);
                            context.TransformValue(ref y3);
                            if (run > 1)
                            {
                                if (run == 2)
                                    ExtendSpline(context, x1, y1, x1, y1, x2, y2, x3, y3);
                                else
                                    ExtendSpline(context, x0, y0, x1, y1, x2, y2, x3, y3);
                            }
                            run++;
                        }
                        // A line break flushes the last segment with its end point doubled and
                        // restarts the window, so no spline crosses the gap; a run of fewer than
                        // three plotted points extends nothing.
                        if (breaksLine)
                        {
                            if (run > 2)
                                ExtendSpline(context, x1, y1, x2, y2, x3, y3, x3, y3);
                            run = 0;
                        }
                    }
                }
                // Closes the final run the same way as a line break: with P2, P3, P4 in the
                // window, the segment P3–P4 is sampled with P4 doubled.
                if (run > 2)
                    ExtendSpline(context, x1, y1, x2, y2, x3, y3, x3, y3);
                if (needsMatrices)
                {
                    // Non-stacked groups use the y matrix as the stacked matrix, so error bars and
                    // statistics read the same column either way.
                    if (stackedMatrix == null)
                        stackedMatrix = yMatrix;
                    // Means are only computed with at least one plotted point, which avoids
                    // dividing by zero.
                    if (HasValidPoints())
                    {
                        meanX = sumX / validCount;
                        meanY = sumY / validCount;
                    }
                }
                if (hasErrorBars)
                    errorBars.Compute(context);
                if (hasTrendlines)
                    trendlines.Compute(context);
            }
            finally
            {
                // The matrices are dropped in finally, so nothing outside this call can read
                // pooled data after the pool is popped; error-bar points and moving averages use
                // their own matrices and survive.
                stackedMatrix = null;
                xMatrix = yMatrix = null;
                context.GetMatrixPool().Pop();
            }
        }

        /// <summary>
        /// Samples the segment at parameters from 0.1 upward in steps of 0.1 while not past 0.9,
        /// leaving out the end points, which are real data. Points are already in axis space, so
        /// they are not transformed again, and growth is limited so the curve only stretches a
        /// range by more than one percent.
        /// </summary>
        private void ExtendSpline(LayoutContext context, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double first = 0.1;
            double last = 0.9;
            double step = 0.1;
            double t = first;
            while (t <= last)
            {
                InterpolateSpline(x0, y0, x1, y1, x2, y2, x3, y3, t, out double x, out double y);
                context.ExtendPoint(x, y, false, true);
                t += step;
            }
        }

        /// <summary>
        /// Catmull-Rom interpolation between (x1, y1) and (x2, y2), with the outer points shaping
        /// the tangents: t = 0 returns (x1, y1) and t = 1 returns (x2, y2).
        /// </summary>
        private void InterpolateSpline(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double t, out double x, out double y)
        {
            double t2 = t * t;
            double t3 = t2 * t;
            x = 0.5 * (2.0 * x1 + (-x0 + x2) * t + (2.0 * x0 - 5.0 * x1 + 4.0 * x2 - x3) * t2 + (-x0 + 3.0 * x1 - 3.0 * x2 + x3) * t3);
            y = 0.5 * (2.0 * y1 + (-y0 + y2) * t + (2.0 * y0 - 5.0 * y1 + 4.0 * y2 - y3) * t2 + (-y0 + 3.0 * y1 - 3.0 * y2 + y3) * t3);
        }

        /// <summary>
        /// The series of one chart group that are actually plotted, with consecutive indices, plus
        /// the largest point count among them.
        /// </summary>
        internal class DataSeriesList
        {
            private readonly SeriesLayout seriesLayout;
            private readonly FastList<DataSeries> items;
            private int maxPointCount;

            internal DataSeriesList(SeriesLayout seriesLayout)
            {
                this.seriesLayout = seriesLayout;
                items = new FastList<DataSeries>();
            }

            internal DataSeries this[int index] => items.GetItem(index);

            internal ChartGroup GetChartGroup() => GetSeriesLayout().GetChartGroup();

            internal SeriesLayout GetSeriesLayout() => seriesLayout;

            internal ChartImpl GetChart() => GetSeriesLayout().GetChart();

            internal int GetCount() => items.GetCount();

            internal int GetMaxPointCount() => maxPointCount;

            internal void SetMaxPointCount(int value) => maxPointCount = value;

            internal DataSeries GetFirst() => GetCount() > 0 ? items.GetItem(0) : null;

            /// <summary>
            /// Matches by reference, not by content; returns null when the chart series is not
            /// plotted in this group.
            /// </summary>
            internal DataSeries Find(ChartSeries2 chartSeries)
            {
                int count = GetCount();
                for (int index = 0; index < count; index++)
                {
                    DataSeries series = items.GetItem(index);
                    if (ReferenceEquals(series.GetChartSeries(), chartSeries))
                        return series;
                }
                return null;
            }

            /// <summary>
            /// When the chart plots visible cells only, series without values are skipped entirely,
            /// so list indices count only the kept series. Each kept series is initialized before
            /// its point count feeds the maximum.
            /// </summary>
            internal void Initialize()
            {
                FastList<ChartSeries2> list = GetChartGroup().GetSeries().GetList();
                bool visibleOnly = GetChart().GetPlotVisibleOnly();
                int maxPoints = 0;
                int count = list.GetCount();
                for (int index = 0; index < count; index++)
                {
                    ChartSeries2 chartSeries = list.GetItem(index);
                    if (!visibleOnly || chartSeries.GetData().GetValuesRef().HasValues())
                    {
                        DataSeries series = new DataSeries(this, chartSeries, GetCount());
                        series.Initialize();
                        maxPoints = Math.Max(maxPoints, series.GetPointCount());
                        items.Add(series);
                    }
                }
                maxPointCount = maxPoints;
            }

            internal void ComputeRanges(LayoutContext context)
            {
                for (int index = 0; index < GetCount(); index++)
                    items.GetItem(index).ComputeRanges(context);
            }

            internal void ComputeStatistics(LayoutContext context)
            {
                for (int index = 0; index < GetCount(); index++)
                    items.GetItem(index).ComputeStatistics(context);
            }

            internal void ApplyCategoryScale(LayoutContext context)
            {
                for (int index = 0; index < GetCount(); index++)
                    items.GetItem(index).ApplyCategoryScale(context);
            }
        }

        /// <summary>
        /// One error-bar definition applied to a series: per point, the start and end of the bar
        /// along x or y. Its points matrix is allocated directly, not from a pool, so it outlives
        /// ComputeStatistics.
        /// </summary>
        internal class ErrorBarSet
        {
            private readonly ErrorBarList list;
            private ChartSeries2.ErrorBar2 errorBar;
            private Matrix points;

            internal ErrorBarSet(ErrorBarList list) => this.list = list;

            internal ChartSeries2.ErrorBar2 GetErrorBar() => errorBar;

            internal DataSeries GetSeries() => list.GetSeries();

            /// <summary>
            /// A NaN start marks a point without a bar; it is reported as blank with both ends
            /// zero.
            /// </summary>
            internal void GetPoint(int pointIndex, out double start, out double end, out PointValueState state)
            {
                start = points[pointIndex, 0];
                if (double.IsNaN(start))
                {
                    start = end = 0.0;
                    state = PointValueState.Blank;
                    return;
                }
                end = points[pointIndex, 1];
                state = PointValueState.Plotted;
            }

            internal void SetErrorBar(ChartSeries2.ErrorBar2 errorBar) => this.errorBar = errorBar;

            /// <summary>
            /// Computes every point's bar from the series matrices, so it must run inside
            /// DataSeries.ComputeStatistics and, for standard deviation or error, after
            /// ErrorBarList has computed the statistics. Each bar end widens the value or category
            /// range in axis space without a growth limit.
            /// </summary>
            internal void Compute(LayoutContext context)
            {
                DataSeries series = GetSeries();
                ChartGroup group = context.GetChartGroup();
                SeriesLayout seriesLayout = context.GetSeriesLayout();
                ChartSeries.ChartCache customValues = errorBar.GetReference().GetCache();
                int count = series.GetPointCount();
                bool hasStatistics = series.HasMultipleValidPoints();
                double meanX = series.GetMeanX();
                double meanY = series.GetMeanY();
                double stdDevX = list.GetStdDevX();
                double stdDevY = list.GetStdDevY();
                double stdErrX = list.GetStdErrX();
                double stdErrY = list.GetStdErrY();
                points = new Matrix(count, 2);
                bool percentStacked = group.IsStacked100();
                ErrorBarSide direction = errorBar.GetSide();
                ErrorBarType type = errorBar.GetBarType();
                double amount = errorBar.GetAmount();
                bool alongY = true;
                bool positive = true;
                // The default is a positive bar along y; YMinus flips the sign, XPlus moves the
                // bar to the x axis, and XMinus does both.
                switch (direction)
                {
                    case ErrorBarSide.YMinus:
                        positive = false;
                        break;
                    case ErrorBarSide.XPlus:
                        alongY = false;
                        break;
                    case ErrorBarSide.XMinus:
                        alongY = positive = false;
                        break;
                }
                // Percent-stacked groups scale fixed, percent and custom amounts by the point's
                // total; standard deviation and standard error are never scaled.
                bool scaleToPercent = percentStacked;
                if (type == ErrorBarType.StDev || type == ErrorBarType.StError)
                    scaleToPercent = false;
                for (int i = 0; i < count; i++)
                {
                    double start = double.NaN;
                    double end = double.NaN;
                    series.GetPoint(i, out double x, out double y, out double stacked, out PointValueState state);
                    if (state == PointValueState.Plotted)
                    {
                        PointValueState valid = PointValueState.Blank;
                        double origin = 0.0;
                        double delta = 0.0;
                        switch (type)
                        {
                            // Percent bars start at the stacked value but size the delta from the
                            // point's own y: y = 40, stacked top 100 and 10 percent give a bar
                            // from 100 to 104.
                            case ErrorBarType.Percent:
                                if (alongY)
                                {
                                    origin = stacked;
                                    delta = y * amount / 100.0;
                                }
                                else
                                {
                                    origin = x;
                                    delta = x * amount / 100.0;
                                }
                                valid = PointValueState.Plotted;
                                break;
                            // Standard-deviation bars are anchored at the series mean, not at the
                            // point, and span amount times the standard deviation; with fewer than
                            // two plotted points there is no bar.
                            case ErrorBarType.StDev:
                                if (!hasStatistics)
                                    break;
                                if (alongY)
                                {
                                    origin = meanY;
                                    delta = stdDevY;
                                }
                                else
                                {
                                    origin = meanX;
                                    delta = stdDevX;
                                }
                                delta *= amount;
                                valid = PointValueState.Plotted;
                                break;
                            // Standard-error bars start at the point and span one standard error;
                            // amount is not applied.
                            case ErrorBarType.StError:
                                if (!hasStatistics)
                                    break;
                                if (alongY)
                                {
                                    origin = stacked;
                                    delta = stdErrY;
                                }
                                else
                                {
                                    origin = x;
                                    delta = stdErrX;
                                }
                                valid = PointValueState.Plotted;
                                break;
                            // Custom bars read a per-point amount from the reference's cache; a
                            // missing cache or an unplotted cell leaves the point without a bar.
                            case ErrorBarType.Custom:
                                if (customValues != null)
                                {
                                    double customValue = customValues.GetNumber(i, out valid);
                                    if (valid == PointValueState.Plotted)
                                    {
                                        origin = alongY ? stacked : x;
                                        delta = customValue;
                                    }
                                }
                                break;
                            // Any other type uses amount as a fixed delta from the point.
                            default:
                                origin = alongY ? stacked : x;
                                delta = amount;
                                valid = PointValueState.Plotted;
                                break;
                        }
                        // A zero or negative stack total leaves the point without a bar instead of
                        // an unscaled one.
                        if (scaleToPercent && !seriesLayout.ScaleToPercent(i, ref delta))
                            valid = PointValueState.Blank;
                        if (valid == PointValueState.Plotted)
                        {
                            if (!positive)
                                delta = -delta;
                            start = origin;
                            end = start + delta;
                            if (alongY)
                                context.ExtendValue(end, true, false);
                            else
                                context.ExtendCategory(end, true, false);
                        }
                    }
                    points[i, 0] = start;
                    points[i, 1] = end;
                }
            }

            /// <summary>
            /// The error-bar definitions of one series plus the series statistics they share: x and
            /// y standard deviations and standard errors, computed once per layout pass.
            /// </summary>
            internal class ErrorBarList
            {
                private readonly DataSeries dataSeries;
                private readonly FastList<ErrorBarSet> errorBars;
                private double stdDevX;
                private double stdDevY;
                private double stdErrX;
                private double stdErrY;
                private bool hasStdDev;
                private bool hasStdError;

                internal ErrorBarList(DataSeries dataSeries)
                {
                    this.dataSeries = dataSeries;
                    errorBars = new FastList<ErrorBarSet>();
                }

                internal ErrorBarSet this[int index] => errorBars.GetItem(index);

                internal int GetCount() => errorBars.GetCount();

                internal double GetStdDevX() => stdDevX;

                internal double GetStdDevY() => stdDevY;

                internal double GetStdErrX() => stdErrX;

                internal double GetStdErrY() => stdErrY;

                internal bool HasErrorBars() => GetCount() > 0;

                internal ChartSeries2 GetChartSeries() => GetSeries().GetChartSeries();

                internal DataSeries GetSeries() => dataSeries;

                internal bool HasStdDev() => hasStdDev;

                internal bool HasStdError() => hasStdError;

                /// <summary>
                /// One ErrorBarSet per non-null definition, and only when the series has points.
                /// The flags record whether any set needs standard deviation or standard error, so
                /// Compute gathers those statistics once.
                /// </summary>
                internal void CreateErrorBars(LayoutContext context)
                {
                    ChartSeries2 chartSeries = GetChartSeries();
                    if (!chartSeries.HasErrorBarCollection() || !GetSeries().HasPoints())
                        return;
                    FastList<ChartSeries2.ErrorBar2> list = chartSeries.GetErrorBars().GetItems();
                    int count = list.GetCount();
                    for (int index = 0; index < count; index++)
                    {
                        ChartSeries2.ErrorBar2 errorBar = list.GetItem(index);
                        if (errorBar == null)
                            continue;
                        ErrorBarSet set = new ErrorBarSet(this);
                        set.SetErrorBar(errorBar);
                        errorBars.Add(set);
                        switch (errorBar.GetBarType())
                        {
                            case ErrorBarType.StDev:
                                hasStdDev = true;
                                break;
                            case ErrorBarType.StError:
                                hasStdError = true;
                                break;
                        }
                    }
                }

                /// <summary>
                /// Sample standard deviation with an n − 1 divisor, over plotted points only, using
                /// x and the stacked y; standard error is that value over √n. Example: stacked
                /// values 2, 4, 6 give mean 4, squares 4 + 0 + 4 = 8, standard deviation √(8 / 2) =
                /// 2 and standard error 2 / √3 ≈ 1.155. With fewer than two plotted points the
                /// statistics stay zero and those bars are skipped.
                /// </summary>
                internal void Compute(LayoutContext context)
                {
                    if (HasStdDev() || HasStdError())
                    {
                        DataSeries series = GetSeries();
                        if (series.HasMultipleValidPoints())
                        {
                            int validCount = series.GetValidCount();
                            int count = series.GetPointCount();
                            double meanX = series.GetMeanX();
                            double meanY = series.GetMeanY();
                            double sumX = 0.0;
                            double sumY = 0.0;
                            for (int index = 0; index < count; index++)
                            {
                                series.GetPoint(index, out double x, out double _, out double stacked, out PointValueState state);
                                if (state == PointValueState.Plotted)
                                {
                                    double deltaX = x - meanX;
                                    double deltaY = stacked - meanY;
                                    sumX += deltaX * deltaX;
                                    sumY += deltaY * deltaY;
                                }
                            }
                            int degrees = validCount - 1;
                            stdDevX = Math.Sqrt(sumX / degrees);
                            stdDevY = Math.Sqrt(sumY / degrees);
                            stdErrX = stdDevX / Math.Sqrt(validCount);
                            stdErrY = stdDevY / Math.Sqrt(validCount);
                        }
                    }
                    int setCount = GetCount();
                    for (int index = 0; index < setCount; index++)
                        errorBars.GetItem(index).Compute(context);
                }
            }
        }

        /// <summary>
        /// One trendline of a series: fits a moving average or a regression curve, extends the axis
        /// ranges with the curve, converts positions through the date scale, and formats the
        /// equation and R² label.
        /// </summary>
        internal class TrendlineModel
        {
            private readonly TrendlineList list;
            private ChartSeries2.Trendline trendline;
            /// <summary>
            /// Rows of (x, average) for moving averages, allocated directly rather than pooled, so
            /// it outlives the layout pass and GetCurve can return it as is.
            /// </summary>
            private Matrix movingAverage;
            /// <summary>
            /// Polynomial coefficients for powers 1 to n, lowest first; the constant term is kept
            /// in intercept.
            /// </summary>
            private Matrix.Vector coefficients;
            /// <summary>
            /// Regression domain in data units, including forward and backward extension;
            /// scaledStart and scaledEnd begin as copies and become unit positions on a date scale.
            /// </summary>
            private double start;
            private double end;
            private double scaledStart;
            private double scaledEnd;
            private double slope;
            private double intercept;
            private double rSquared;
            /// <summary>
            /// Set only when a fit succeeds; every early return in Compute leaves it as it was.
            /// </summary>
            private bool hasFit;
            /// <summary>
            /// True when the curve needs many samples; plain linear fits on linear axes are drawn
            /// from their two end points.
            /// </summary>
            private bool isSmooth;

            internal TrendlineModel(TrendlineList list) => this.list = list;

            internal ChartImpl GetChart() => GetTrendline().GetChart();

            internal double GetEnd() => end;

            internal double GetStart() => start;

            internal double GetScaledEnd() => scaledEnd;

            internal double GetScaledStart() => scaledStart;

            internal bool ShowsEquation() => GetTrendline().DisplayEquation && GetTrendline().HasLabel();

            internal bool ShowsRSquared() => GetTrendline().DisplayRSquared && GetTrendline().HasLabel();

            internal bool RequiresFitStatistics() => ShowsRSquared() && GetTrendline().GetLabel().GetFormat().IsDeleted();

            internal bool HasFit() => hasFit;

            /// <summary>
            /// Moving averages never show an equation or R² label.
            /// </summary>
            internal bool ShowsLabel() => GetTrendlineType() != TrendlineType.MovingAvg && (ShowsEquation() || ShowsRSquared());

            internal bool IsMovingAverage() => GetTrendlineType() == TrendlineType.MovingAvg;

            internal DataSeries GetSeries() => list.GetSeries();

            /// <summary>
            /// Whether the drawn curve's x values go through the element's GetCategoryCenter (the
            /// bar centre for bar charts): true for category-based (not scatter) series. A guess from
            /// the callers: V0 reads a model flag here whose body no build's copy shows.
            /// </summary>
            internal bool UsesCategoryCenter => GetSeries().IsCategoryBased();

            /// <summary>
            /// Sum of count products a[aOffset + i*aStride] * b[bOffset + i*bStride] (V1 巇.쀉, declared
            /// nowhere): one design-matrix row times the solution vector.
            /// </summary>
            private static double StridedDot(int count, double[] a, int aOffset, int aStride, double[] b, int bOffset, int bStride)
            {
                double sum = 0.0;
                // Example: count 2, a row [3, 4] with stride 1 and b = [2, 5] gives 3 × 2 + 4 × 5
                // = 26.
                for (int i = 0; i < count; i++)
                    sum += a[aOffset + i * aStride] * b[bOffset + i * bStride];
                return sum;
            }

            internal ChartSeries2.Trendline GetTrendline() => trendline;

            internal TrendlineType GetTrendlineType()
            {
                return GetTrendline().Type;
            }

            /// <summary>
            /// The trendline type with underlying value 0 is treated as linear when the series has
            /// two or fewer valid points.
            /// </summary>
            internal TrendlineType GetEffectiveType()
            {
                TrendlineType type = GetTrendlineType();
                if ((int)type == 0 && GetSeries().GetValidCount() <= 2)
                    type = TrendlineType.Linear;
                return type;
            }

            internal bool IsSmooth() => isSmooth;

            /// <summary>
            /// Moving averages return their stored matrix and ignore count and range. Other types
            /// allocate count rows of (x, y) from the caller's pool, so the caller must keep that
            /// pool level alive while it uses the curve.
            /// </summary>
            internal Matrix GetCurve(Matrix.MatrixPool pool, int count, double curveStart, double curveEnd)
            {
                if (GetTrendlineType() == TrendlineType.MovingAvg)
                    return movingAverage;
                Matrix curve = pool.AllocMatrix(count, 2);
                EvaluateCurve(null, curve, count, curveStart, curveEnd);
                return curve;
            }

            /// <summary>
            /// Builds the label in the chart's shared buffer, emptied first; the result is returned
            /// as a string so it survives later reuse of that buffer. Numbers use the label's
            /// number format, or the chart's general format when the label has none. The equation
            /// comes first, then R², with a line break between them when both are shown.
            /// </summary>
            internal string GetLabelText(DataLabelFormat labelFormat, out SpreadsheetGear.Color color)
            {
                TrendlineType trendlineType = GetEffectiveType();
                ChartImpl chart = GetChart();
                EscapedNameBuffer richText = chart.GetWorkbookSet().addressBuffer;
                richText.Resize(0);
                NumberFormat format = labelFormat.Series.GetNumberFormat() ?? chart.GetGeneralFormat();
                color = SpreadsheetGear.Colors.Empty;
                bool flag = false;
                if (ShowsEquation())
                {
                    bool hasSlope = slope != 0.0;
                    bool hasIntercept = intercept != 0.0;
                    bool negativeIntercept = intercept < 0.0;
                    richText.식("y = ");
                    switch (trendlineType)
                    {
                        case TrendlineType.Exponential:
                            // Exponential form: the coefficient is left out when it is zero, or
                            // when it is exactly 1 and there is an exponent term; a zero slope
                            // drops the exponent term, and a slope of exactly 1 gets no number.
                            if (hasIntercept && (intercept != 1.0 || !hasSlope))
                                AppendNumber(intercept, format, ref richText);
                            if (hasSlope)
                            {
                                richText.식("e^");
                                if (slope != 1.0)
                                    AppendNumber(slope, format, true, ref richText);
                                richText.식("x");
                            }
                            break;
                        // Linear form: a slope of 1 gets no number and a zero slope drops the x
                        // term. A negative intercept is given as its absolute value after the
                        // minus separator; a positive one gets the plus separator only when an x
                        // term precedes it.
                        case TrendlineType.Linear:
                            if (hasSlope)
                            {
                                if (slope != 1.0)
                                    AppendNumber(slope, format, ref richText);
                                richText.식("x");
                            }
                            if (hasIntercept)
                            {
                                if (negativeIntercept)
                                {
                                    richText.식(" - ");
                                    AppendNumber(Math.Abs(intercept), format, ref richText);
                                }
                                else
                                {
                                    if (hasSlope)
                                        richText.식(" + ");
                                    AppendNumber(intercept, format, ref richText);
                                }
                            }
                            break;
                        // Logarithmic form follows the linear rules with ln(x) in place of x, and
                        // formats the slope compactly.
                        case TrendlineType.Logarithmic:
                            if (hasSlope)
                            {
                                if (slope != 1.0)
                                    AppendNumber(slope, format, true, ref richText);
                                richText.식("ln(x)");
                            }
                            if (hasIntercept)
                            {
                                if (negativeIntercept)
                                {
                                    richText.식(" - ");
                                    AppendNumber(Math.Abs(intercept), format, ref richText);
                                }
                                else
                                {
                                    if (hasSlope)
                                        richText.식(" + ");
                                    AppendNumber(intercept, format, ref richText);
                                }
                            }
                            break;
                        // Polynomial terms run from the highest power down to x; zero coefficients
                        // are skipped, a coefficient of exactly 1 gets no number, and the power is
                        // shown only above 1. After the first term, negative coefficients use the
                        // minus separator with their absolute value.
                        case TrendlineType.Polynomial:
                            bool flag2 = false;
                            int term = coefficients.length;
                            while (term-- > 0)
                            {
                                double power = term + 1;
                                double coefficient = coefficients[term];
                                if (coefficient != 0.0)
                                {
                                    if (coefficient != 1.0)
                                    {
                                        bool negative = coefficient < 0.0;
                                        if (flag2)
                                        {
                                            if (negative)
                                            {
                                                richText.식(" - ");
                                                AppendNumber(Math.Abs(coefficient), format, ref richText);
                                            }
                                            else
                                            {
                                                richText.식(" + ");
                                                AppendNumber(coefficient, format, ref richText);
                                            }
                                        }
                                        else
                                            AppendNumber(coefficient, format, ref richText);
                                    }
                                    richText.식("x");
                                    if (power > 1.0)
                                        richText.식("^" + power.ToString());
                                    flag2 = true;
                                }
                            }
                            if (hasIntercept)
                            {
                                if (negativeIntercept)
                                {
                                    richText.식(" - ");
                                    AppendNumber(Math.Abs(intercept), format, ref richText);
                                }
                                else
                                {
                                    if (flag2)
                                        richText.식(" + ");
                                    AppendNumber(intercept, format, ref richText);
                                }
                            }
                            break;
                        // Power form: the coefficient is left out when it is 0 or 1, x is always
                        // present, and the exponent is shown only for a non-zero slope other than
                        // 1.
                        case TrendlineType.Power:
                            if (hasIntercept && intercept != 1.0)
                                AppendNumber(intercept, format, ref richText);
                            richText.식("x");
                            if (hasSlope && slope != 1.0)
                            {
                                richText.식("^");
                                AppendNumber(slope, format, true, ref richText);
                            }
                            break;
                    }
                    flag = true;
                }
                if (ShowsRSquared())
                {
                    if (flag)
                        richText.식("\r\n");
                    richText.식("R^2 = ");
                    // A zero R² gets no number.
                    if (rSquared != 0.0)
                        AppendNumber(rSquared, format, true, ref richText);
                }
                return richText.ToString();
            }

            internal void SetTrendline(ChartSeries2.Trendline trendline) => this.trendline = trendline;

            /// <summary>
            /// Fits this trendline over the series' plotted points; it must run inside
            /// DataSeries.ComputeStatistics, because it reads the series matrices and the context's
            /// pools. Fewer than two valid points, too few moving-average rows, a single x value,
            /// or a failed log transform leave it without a fit.
            /// </summary>
            internal void Compute(LayoutContext context)
            {
                DataSeries series = GetSeries();
                int validCount = series.GetValidCount();
                if (validCount < 2)
                    return;
                int pointCount = series.GetPointCount();
                TrendlineType type = GetEffectiveType();
                // Moving average over a window of period points. Each output row pairs the x of
                // the window's last point with the mean of its non-NaN y values, or NaN when all
                // are missing. Example: period 3 and y = 2, 4, NaN, 8 give rows (x₂, 3) and (x₃,
                // 6).
                if (type == TrendlineType.MovingAvg)
                {
                    double sum = 0.0;
                    int missing = 0;
                    int period = GetTrendline().Period;
                    int lag = period - 1;
                    int resultCount = pointCount - lag;
                    // pointCount − (period − 1) rows are produced, so a period of 5 over 5 points
                    // yields one row and no moving average.
                    if (resultCount < 2)
                        return;
                    movingAverage = new Matrix(resultCount, 2);
                    isSmooth = false;
                    int produced = 0;
                    for (int i = 0; i < pointCount; i++)
                    {
                        series.GetPoint(i, out double x, out double y, out PointValueState _);
                        if (!double.IsNaN(y))
                            sum += y;
                        else
                            missing++;
                        // target is the first point of the window that ends at i; once it exists,
                        // that point's value leaves the running sum after the row is written.
                        int target = i - lag;
                        if (target >= 0)
                        {
                            int available = period - missing;
                            double averageX;
                            double averageY;
                            if (available > 0)
                            {
                                averageX = x;
                                averageY = sum / available;
                                produced++;
                            }
                            else
                                averageX = averageY = double.NaN;
                            movingAverage[target, 0] = averageX;
                            movingAverage[target, 1] = averageY;
                            series.GetPoint(target, out x, out y, out _);
                            if (!double.IsNaN(y))
                                sum -= y;
                            else
                                missing--;
                        }
                    }
                    // A fit needs at least two rows with an average; rows for fully missing
                    // windows do not count.
                    hasFit = produced > 1;
                    return;
                }
                double minX = series.GetMinX();
                double maxX = series.GetMaxX();
                // A series whose plotted x values are all equal cannot be regressed.
                if (minX >= maxX)
                    return;
                // Negative forward or backward extensions count as zero. Example: x range 1..10
                // with forward 2 gives a domain of 1..12.
                double backward = Math.Max(0.0, GetTrendline().Backward);
                double forward = Math.Max(0.0, GetTrendline().Forward);
                start = minX - backward;
                end = maxX + forward;
                AxisGroup2 axisGroup = context.GetAxisGroup();
                // With a date scale backward extension is dropped, and the forward extension is
                // added in the scale's units through AddUnits instead of as a plain number.
                if (axisGroup.HasCategoryScale())
                {
                    start = minX;
                    if (forward > 0.0)
                        end = axisGroup.GetCategoryScale().AddUnits(maxX, forward);
                }
                double span = Math.Abs(end - start);
                isSmooth = true;
                bool logX = false;
                bool logY = false;
                bool expIntercept = false;
                bool fitIntercept = GetTrendline().InterceptIsAuto;
                double fixedIntercept = GetTrendline().Intercept;
                int order = 1;
                switch (type)
                {
                    // Exponential fits ln y linearly; expIntercept turns the fitted constant back
                    // into a multiplier afterwards.
                    case TrendlineType.Exponential:
                        logY = expIntercept = true;
                        break;
                    case TrendlineType.Linear:
                        // A straight line stays straight only on linear axes; if either axis is
                        // logarithmic it is sampled as a smooth curve.
                        isSmooth = context.HasLogScale();
                        break;
                    // Logarithmic fits use ln x and always fit the intercept. A domain reaching
                    // zero or below moves to span / 100 while keeping its width: 0..10 becomes
                    // 0.1..10.1.
                    case TrendlineType.Logarithmic:
                        logX = fitIntercept = true;
                        if (start <= 0.0)
                        {
                            start = span / 100.0;
                            end = start + span;
                        }
                        break;
                    case TrendlineType.Polynomial:
                        // Polynomial order is capped at one less than the plotted point count:
                        // order 4 over 3 points fits order 2.
                        order = Math.Min(GetTrendline().Order, validCount - 1);
                        break;
                    // Power fits ln y against ln x with a fitted, exponentiated intercept.
                    case TrendlineType.Power:
                        expIntercept = true;
                        fitIntercept = true;
                        logY = true;
                        logX = true;
                        break;
                }
                // Both pools are pushed here and popped in finally, so every regression matrix and
                // vector is released whichever way the fit ends.
                context.GetMatrixPool().Push();
                context.GetSecondaryMatrixPool().Push();
                try
                {
                    bool linearFit = order < 2;
                    bool needsStatistics = RequiresFitStatistics();
                    // Precedence makes this fitIntercept && (!linearFit | needsStatistics): a
                    // column of ones is added only when an intercept is fitted and either a
                    // polynomial is being solved or R² has to be computed.
                    bool addConstant = fitIntercept && !linearFit | needsStatistics;
                    if (!series.BuildRegressionInput(context, out Matrix xValues, out Matrix yValues, fixedIntercept, fitIntercept, addConstant, logX, logY, order))
                        return;
                    int rows = xValues.Rows;
                    int columns = xValues.Cols;
                    int termCount = addConstant ? columns - 1 : columns;
                    Matrix design = xValues;
                    Matrix observed = null;
                    Matrix.Vector solution;
                    double constant = 0.0;
                    // On the solver and statistics paths design is a separate pooled copy of the x
                    // input; on the plain linear path it is the input itself.
                    if (!linearFit | needsStatistics)
                    {
                        design = context.GetMatrixPool().AllocMatrix(rows, columns);
                        design.Copy(xValues);
                    }
                    // Observed y values are copied aside before the y column is filled with fitted
                    // values for R².
                    if (needsStatistics)
                    {
                        observed = context.GetMatrixPool().AllocMatrix(rows, 1);
                        observed.Copy(yValues);
                    }
                    bool[] dropped = null;
                    if (linearFit)
                    {
                        if (fitIntercept)
                        {
                            // The solution vector holds [slope, intercept] for the statistics
                            // step, and constant keeps the intercept in the fitted (possibly log)
                            // space before exponential and power fits turn it into a multiplier.
                            Matrix.LinearFit(xValues, yValues, out slope, out intercept);
                            solution = context.GetMatrixPool().AllocVector(2);
                            solution[0] = slope;
                            solution[1] = intercept;
                            constant = intercept;
                            if (expIntercept)
                                intercept = Math.Exp(intercept);
                        }
                        else
                        {
                            // Without a fitted intercept the line passes through the origin of the
                            // shifted data, and the reported intercept is the fixed value.
                            Matrix.ProportionalFit(xValues, yValues, out slope);
                            solution = context.GetMatrixPool().AllocVector(1);
                            solution[0] = slope;
                            intercept = fixedIntercept;
                        }
                    }
                    else
                    {
                        solution = context.GetMatrixPool().AllocVector(columns);
                        // Terms the solver marks as dropped get coefficient zero; the others take
                        // solution entries in order, skipping no slots, and values failing
                        // IsNormalOrZero become zero. The constant, when fitted, sits at the index
                        // after the term columns.
                        Matrix.LeastAngleSolver.Solve(design, xValues, yValues, ref solution, out dropped, fitIntercept, context.GetMatrixPool());
                        int constantIndex = design.Cols - (columns - termCount);
                        constant = fitIntercept ? solution[constantIndex] : 0.0;
                        intercept = fitIntercept ? solution[constantIndex] : fixedIntercept;
                        coefficients = new Matrix.Vector(termCount);
                        int source = 0;
                        for (int k = 0; k < termCount; k++)
                        {
                            if (dropped != null && dropped[k])
                            {
                                coefficients[k] = 0.0;
                            }
                            else
                            {
                                double coefficient = solution[source++];
                                if (!global::MathUtil.IsNormalOrZero(ref coefficient))
                                    coefficient = 0.0;
                                coefficients[k] = coefficient;
                            }
                        }
                    }
                    // Non-finite slopes and intercepts become zero, so labels and curve samples
                    // stay finite.
                    if (!global::MathUtil.IsNormalOrZero(ref slope))
                        slope = 0.0;
                    if (!global::MathUtil.IsNormalOrZero(ref intercept))
                        intercept = 0.0;
                    int designColumns = design.Cols;
                    int predictorCount = designColumns - (columns - termCount);
                    // Smooth curves are sampled at 36 points and straight lines at their two ends;
                    // each sample extends the context ranges in axis space.
                    int steps = isSmooth ? 36 : 2;
                    EvaluateCurve(context, null, steps, start, end);
                    // R² compares observed y with fitted values, computed per row as the first
                    // predictorCount design columns times the solution plus the constant. For a
                    // linear fit with a constant column this is slope × x + intercept.
                    if (needsStatistics)
                    {
                        Matrix.Vector residuals = context.GetMatrixPool().AllocVector(designColumns);
                        Matrix.Vector fitted = yValues.Col(0);
                        for (int row = 0; row < rows; row++)
                            fitted[row] = StridedDot(predictorCount, design.Values, design.UnsafeRefAt(row, 0), design.Stride, solution.data, solution.offset, 1) + constant;
                        Matrix.LeastAngleSolver.FitStatistics statistics = new Matrix.LeastAngleSolver.FitStatistics(rows, designColumns, design, observed.Col(0), ref solution, ref fitted, ref residuals, context.GetMatrixPool(), fitIntercept);
                        rSquared = statistics.RSquared;
                    }
                    hasFit = true;
                }
                finally
                {
                    context.GetMatrixPool().Pop();
                    context.GetSecondaryMatrixPool().Pop();
                }
                // Scaled copies start equal to the domain and are converted by ApplyCategoryScale
                // only when a date scale exists.
                scaledStart = start;
                scaledEnd = end;
            }

            /// <summary>
            /// Runs only for fitted trendlines. Moving-average x values are converted to scale unit
            /// indices in place, row by row, skipping rows with a NaN; regression curves only
            /// convert their start and end.
            /// </summary>
            internal void ApplyCategoryScale(LayoutContext context)
            {
                if (!HasFit())
                    return;
                DateAxisScale scale = context.GetCategoryScale();
                if (GetTrendlineType() == TrendlineType.MovingAvg)
                {
                    int rows = movingAverage.Rows;
                    for (int index = 0; index < rows; index++)
                    {
                        double x = movingAverage[index, 0];
                        double y = movingAverage[index, 1];
                        if (!double.IsNaN(x) && !double.IsNaN(y))
                            movingAverage[index, 0] = scale.GetUnitIndex(x);
                    }
                    return;
                }
                scaledStart = scale.GetUnitIndex(scaledStart);
                scaledEnd = scale.GetUnitIndex(scaledEnd);
            }

            /// <summary>
            /// Samples count evenly spaced x values from curveStart, forcing the last to exactly
            /// curveEnd so rounding cannot cut the curve short: count 2 over 1..10 gives x = 1 and
            /// 10. With no target matrix each sample only extends the context ranges, transformed
            /// into axis space without a growth limit.
            /// </summary>
            private void EvaluateCurve(LayoutContext context, Matrix curve, int count, double curveStart, double curveEnd)
            {
                DataSeries series = GetSeries();
                DateAxisScale scale = series.GetSeriesLayout().GetAxisGroup().GetCategoryScale();
                TrendlineType type = GetEffectiveType();
                double span = Math.Abs(curveEnd - curveStart);
                int intervals = count - 1;
                double step = span / intervals;
                bool categoryBased = series.IsCategoryBased();
                for (int i = 0; i < count; i++)
                {
                    double x;
                    if (i == count - 1)
                        x = curveEnd;
                    else
                        x = curveStart + step * i;
                    double y;
                    switch (type)
                    {
                        case TrendlineType.Exponential:
                            y = intercept * global::MathUtil.Power(Math.E, slope * x);
                            break;
                        case TrendlineType.Linear:
                            y = slope * x + intercept;
                            break;
                        case TrendlineType.Logarithmic:
                            y = slope * global::MathUtil.Log(x) + intercept;
                            break;
                        // Polynomial value is intercept plus coefficient k times x to the power k
                        // + 1: coefficients [2, 0.5] with intercept 1 at x = 2 give 1 + 4 + 2 = 7.
                        case TrendlineType.Polynomial:
                            y = intercept;
                            for (int term = 0, termCount = coefficients.length; term < termCount; term++)
                            {
                                double power = term + 1;
                                double coefficient = coefficients[term];
                                y += coefficient * global::MathUtil.Power(x, power);
                            }
                            break;
                        case TrendlineType.Power:
                            y = intercept * global::MathUtil.Power(x, slope);
                            break;
                        default:
                            y = 0.0;
                            break;
                    }
                    if (curve != null)
                    {
                        // Drawn x values for category series go back to axis positions: through
                        // the date scale when there is one, otherwise minus one to undo the
                        // 1-based positions used in the regression.
                        if (categoryBased)
                        {
                            if (scale != null)
                                x = scale.ToUnitPosition(x);
                            else
                                x--;
                        }
                        curve[i, 0] = x;
                        curve[i, 1] = y;
                    }
                    else
                        context.ExtendPoint(x, y, true, false);
                }
            }

            private void AppendNumber(double value, NumberFormat format, ref EscapedNameBuffer text)
            {
                AppendNumber(value, format, false, ref text);
            }

            /// <summary>
            /// Passes 11 digits for explicit formats. For the General format it passes 6 and first
            /// rounds the value to 5 significant digits (4 when compact and negative), fewer for
            /// magnitudes below 1 or at least 10 000, never fewer than one.
            /// </summary>
            private void AppendNumber(double value, NumberFormat format, bool compact, ref EscapedNameBuffer text)
            {
                int digits = 11;
                // Format id 0 is the built-in General format (V1 종() read as NumberFormat.GetFormatId()).
                if (format.GetFormatId() == 0)
                {
                    digits = 6;
                    int numDigits = compact && value < 0.0 ? 4 : 5;
                    double magnitude = Math.Log10(Math.Abs(value));
                    if (magnitude < 0.0)
                    {
                        // Small magnitudes lose ceil(|log10|) digits: 0.012345 has log10 ≈ −1.91,
                        // so 5 − 2 = 3 digits give 0.0123.
                        numDigits -= (int)Math.Ceiling(Math.Abs(magnitude));
                    }
                    else if (magnitude >= 4.0)
                    {
                        // From 10 000 up, floor(log10 − 3) digits are dropped: 123456 has log10 ≈
                        // 5.09, so 5 − 2 = 3 digits give 123000, while 1234.5678 keeps 5 and
                        // becomes 1234.6.
                        numDigits -= (int)Math.Floor(magnitude - 3.0);
                    }

                    numDigits = Math.Max(numDigits, 1);
                    global::MathUtil.RoundSignificant(ref value, numDigits);
                }
                GetChart().AppendFormattedNumber(value, format, digits, ref text);
            }

            /// <summary>
            /// The trendline models of one series, created during the range pass and computed
            /// during statistics.
            /// </summary>
            internal class TrendlineList
            {
                private readonly DataSeries series;
                private readonly FastList<TrendlineModel> items;

                internal TrendlineList(DataSeries series)
                {
                    this.series = series;
                    items = new FastList<TrendlineModel>();
                }

                internal TrendlineModel this[int index] => items.GetItem(index);

                internal int GetCount() => items.GetCount();

                internal bool HasTrendlines() => GetCount() > 0;

                internal ChartSeries2 GetChartSeries() => GetSeries().GetChartSeries();

                internal DataSeries GetSeries() => series;

                /// <summary>
                /// Matches by reference; returns null when the trendline has no model in this
                /// series.
                /// </summary>
                internal TrendlineModel Find(ChartSeries2.Trendline trendline)
                {
                    int count = GetCount();
                    for (int index = 0; index < count; index++)
                    {
                        TrendlineModel model = items.GetItem(index);
                        if (ReferenceEquals(model.GetTrendline(), trendline))
                            return model;
                    }
                    return null;
                }

                /// <summary>
                /// Groups whose flags do not support trendlines get no models, so their trendlines
                /// are neither fitted nor listed in the legend.
                /// </summary>
                internal void CreateTrendlines(LayoutContext context)
                {
                    if (!context.GetChartGroup().GetFlags().SupportsTrendlines())
                        return;
                    FastList<ChartSeries2.Trendline> list = GetChartSeries().GetTrendlines().GetItems();
                    int count = list.GetCount();
                    if (count <= 0)
                        return;
                    for (int index = 0; index < count; index++)
                    {
                        ChartSeries2.Trendline trendline = list.GetItem(index);
                        TrendlineModel model = new TrendlineModel(this);
                        model.SetTrendline(trendline);
                        items.Add(model);
                    }
                }

                internal void Compute(LayoutContext context)
                {
                    int count = GetCount();
                    for (int index = 0; index < count; index++)
                        items.GetItem(index).Compute(context);
                }

                internal void ApplyCategoryScale(LayoutContext context)
                {
                    for (int index = 0; index < GetCount(); index++)
                        items.GetItem(index).ApplyCategoryScale(context);
                }
            }
        }
    }

    /// <summary>
    /// Working state shared by every step of one layout pass: the current series layout, series and
    /// axis group, the running value, category and size ranges, the axis log bases, and two matrix
    /// pools that callers push and pop around their work. Ranges are reset per series layout in
    /// BeginSeriesLayout and switch to log space in TransformRanges.
    /// </summary>
    internal class LayoutContext
    {
        private SeriesLayout seriesLayout;
        private AxisGroup2 axisGroup;
        private DataSeries series;
        private Matrix.MatrixPool matrixPool;
        private Matrix.MatrixPool secondaryMatrixPool;
        /// <summary>
        /// Log bases are zero for linear axes; any positive value makes Transform take logarithms
        /// in that base.
        /// </summary>
        private double categoryLogBase;
        private double valueLogBase;
        private double minValue;
        private double maxValue;
        private double minCategory;
        private double maxCategory;
        private double sizeLow;
        private double sizeHigh;
        private double spacing;
        private bool hasValueRange;
        private bool hasCategoryRange;
        private bool hasSizeRange;
        /// <summary>
        /// Set when an Extend call moves a bound after TransformRanges; GetExtendedRanges copies
        /// back only the dimensions flagged here.
        /// </summary>
        private bool valueRangeExtended;
        private bool categoryRangeExtended;

        internal AxisGroup2 GetAxisGroup() => axisGroup;

        internal ChartGroup GetChartGroup() => GetSeriesLayout().GetChartGroup();

        internal SeriesLayout GetSeriesLayout() => seriesLayout;

        internal ChartImpl GetChart() => GetSeriesLayout().GetChart();

        internal DateAxisScale GetCategoryScale() => GetAxisGroup().GetCategoryScale();

        internal bool HasLogScale() => HasCategoryLogScale() || HasValueLogScale();

        internal bool HasCategoryLogScale() => categoryLogBase > 0.0;

        internal bool HasValueLogScale() => valueLogBase > 0.0;

        /// <summary>
        /// Created on first use and kept for the whole pass, so pushes and pops from different
        /// steps share one pool.
        /// </summary>
        internal Matrix.MatrixPool GetMatrixPool()
        {
            matrixPool ??= new Matrix.MatrixPool();
            return matrixPool;
        }

        internal Matrix.MatrixPool GetSecondaryMatrixPool()
        {
            secondaryMatrixPool ??= new Matrix.MatrixPool();
            return secondaryMatrixPool;
        }

        internal double GetSizeLow() => sizeLow;

        internal double GetSizeHigh() => sizeHigh;

        internal double GetMinCategory() => minCategory;

        internal double GetMaxCategory() => maxCategory;

        internal double GetMinValue() => minValue;

        internal double GetMaxValue() => maxValue;

        internal ChartSeries2 GetChartSeries() => GetSeries().GetChartSeries();

        internal DataSeries GetSeries() => series;

        internal double Spacing() => spacing;

        internal void SetSpacing(double value) => spacing = value;

        /// <summary>
        /// The first call seeds both fields; later calls keep the larger value for each, so both
        /// only grow.
        /// </summary>
        internal void AddSizeRange(double low, double high)
        {
            if (hasSizeRange)
            {
                if (low > sizeLow)
                    sizeLow = low;
                if (high > sizeHigh)
                    sizeHigh = high;
            }
            else
            {
                sizeLow = low;
                sizeHigh = high;
                hasSizeRange = true;
            }
        }

        /// <summary>
        /// The first call after a reset seeds both bounds; later calls only widen them.
        /// </summary>
        internal void AddCategoryRange(double min, double max)
        {
            if (hasCategoryRange)
            {
                if (min < minCategory)
                    minCategory = min;
                if (max > maxCategory)
                    maxCategory = max;
            }
            else
            {
                minCategory = min;
                maxCategory = max;
                hasCategoryRange = true;
            }
        }

        internal void AddValueRange(double min, double max)
        {
            if (hasValueRange)
            {
                if (min < minValue)
                    minValue = min;
                if (max > maxValue)
                    maxValue = max;
            }
            else
            {
                minValue = min;
                maxValue = max;
                hasValueRange = true;
            }
        }

        /// <summary>
        /// Takes logarithms of both coordinates when asked; a point with a non-positive coordinate
        /// on a log axis is ignored entirely rather than extending only one range.
        /// </summary>
        internal void ExtendPoint(double x, double y, bool transform, bool limitGrowth)
        {
            if (transform && (!TransformCategory(ref x) || !TransformValue(ref y)))
                return;
            ExtendCategory(x, limitGrowth);
            ExtendValue(y, limitGrowth);
        }

        internal void ExtendCategory(double value, bool transform, bool limitGrowth)
        {
            if (transform && !TransformCategory(ref value))
                return;
            ExtendCategory(value, limitGrowth);
        }

        /// <summary>
        /// Compares against the current bounds without a has-range check, so it relies on a range
        /// already seeded by the series' Add calls. With limitGrowth a bound moves only when the
        /// change is significant.
        /// </summary>
        internal void ExtendCategory(double value, bool limitGrowth)
        {
            if (value < minCategory && (!limitGrowth || IsSignificantGrowth(maxCategory, minCategory, value)))
            {
                minCategory = value;
                categoryRangeExtended = true;
            }
            if (value > maxCategory && (!limitGrowth || IsSignificantGrowth(minCategory, maxCategory, value)))
            {
                maxCategory = value;
                categoryRangeExtended = true;
            }
        }

        internal void ExtendValue(double value, bool transform, bool limitGrowth)
        {
            if (transform && !TransformValue(ref value))
                return;
            ExtendValue(value, limitGrowth);
        }

        internal void ExtendValue(double value, bool limitGrowth)
        {
            if (value < minValue && (!limitGrowth || IsSignificantGrowth(maxValue, minValue, value)))
            {
                minValue = value;
                valueRangeExtended = true;
            }
            if (value > maxValue && (!limitGrowth || IsSignificantGrowth(minValue, maxValue, value)))
            {
                maxValue = value;
                valueRangeExtended = true;
            }
        }

        /// <summary>
        /// Outputs stay untouched unless their dimension was extended; extended bounds are
        /// converted back from log space.
        /// </summary>
        internal void GetExtendedRanges(ref double minValue, ref double maxValue, ref double minCategory, ref double maxCategory)
        {
            if (valueRangeExtended)
            {
                minValue = UntransformValue(this.minValue);
                maxValue = UntransformValue(this.maxValue);
            }
            if (categoryRangeExtended)
            {
                minCategory = UntransformCategory(this.minCategory);
                maxCategory = UntransformCategory(this.maxCategory);
            }
        }

        /// <summary>
        /// Must be called before any series of the layout adds ranges: it resolves the axis group,
        /// reads the log bases from the group's category and value axes, and clears all three
        /// ranges.
        /// </summary>
        internal void BeginSeriesLayout(SeriesLayout layout)
        {
            seriesLayout = layout;
            axisGroup = layout.GetAxisGroup();
            ChartAxis.AxisOptions categoryOptions = GetChartGroup().GetCategoryAxis().GetOptions();
            ChartAxis.AxisOptions valueOptions = GetChartGroup().GetValueAxis().GetOptions();
            categoryLogBase = GetLogBase(categoryOptions);
            valueLogBase = GetLogBase(valueOptions);
            ResetValueRange();
            ResetCategoryRange();
            ResetSizeRange();
        }

        internal void SetSeries(DataSeries series) => this.series = series;

        /// <summary>
        /// Converts the current ranges into log space in place and clears the extended flags, so
        /// only later extensions count. A non-positive bound on a log axis becomes zero.
        /// </summary>
        internal void TransformRanges()
        {
            TransformValue(ref minValue);
            TransformValue(ref maxValue);
            TransformCategory(ref minCategory);
            TransformCategory(ref maxCategory);
            categoryRangeExtended = valueRangeExtended = false;
        }

        internal void SetAxisGroup(AxisGroup2 axisGroup) => this.axisGroup = axisGroup;

        internal void SetSeriesLayout(SeriesLayout layout) => seriesLayout = layout;

        internal void ResetSizeRange()
        {
            sizeLow = sizeHigh = 0.0;
            hasSizeRange = false;
        }

        internal void ResetCategoryRange()
        {
            minCategory = maxCategory = 0.0;
            hasCategoryRange = false;
        }

        internal void ResetValueRange()
        {
            minValue = maxValue = 0.0;
            hasValueRange = false;
        }

        internal bool TransformCategory(ref double value) => Transform(ref value, categoryLogBase);

        internal bool TransformValue(ref double value) => Transform(ref value, valueLogBase);

        internal double UntransformCategory(double value) => Untransform(value, categoryLogBase);

        internal double UntransformValue(double value) => Untransform(value, valueLogBase);

        /// <summary>
        /// Accepts a move beyond the current bound only when it grows the span by more than one
        /// percent. Example: for 0..100, a candidate of 100.5 fails (100.5 is not above 101) and
        /// 102 passes; a zero-width range accepts any real growth.
        /// </summary>
        private bool IsSignificantGrowth(double anchor, double current, double candidate)
        {
            double range = Math.Abs(current - anchor);
            double growth = Math.Abs(candidate - current);
            return growth > 0.0 && range + growth > range * 1.01;
        }

        /// <summary>
        /// Only value-scale axes with a logarithmic scale type report a base; every other axis
        /// gives 0, meaning linear.
        /// </summary>
        private double GetLogBase(ChartAxis.AxisOptions options)
        {
            if (options.IsValueScale() && options.GetScaleType() == ScaleType.Logarithmic)
                return options.GetLogBase();
            return 0.0;
        }

        /// <summary>
        /// On a log axis a non-positive value becomes 0 and false is returned, so callers can drop
        /// the point; on a linear axis the value passes through and true is returned.
        /// </summary>
        private bool Transform(ref double value, double logBase)
        {
            if (logBase > 0.0)
            {
                if (value <= 0.0)
                {
                    value = 0.0;
                    return false;
                }
                value = ChartHelper.Log(value, logBase);
            }
            return true;
        }

        /// <summary>
        /// Inverse of Transform: raises the base to the value on log axes, and returns it unchanged
        /// on linear ones.
        /// </summary>
        private double Untransform(double value, double logBase)
        {
            if (logBase > 0.0)
                value = ChartHelper.Power(logBase, value);
            return value;
        }
    }
}
