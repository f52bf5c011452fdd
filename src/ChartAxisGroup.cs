/*
 * Groups a chart's axes by axis group. Each ChartAxisGroup owns one category, one value and one
 * series axis and passes copy, relocate, refresh, update and release calls on to all three.
 * AxisGroups keeps the list of groups for one ChartImpl and exposes them through the IAxes and
 * IHasAxis indexers. Whether an axis exists is decided by the chart's AxisUsage for the group
 * index, not by the axis object, which every live group holds. Groups are created on demand by
 * GetOrCreate and numbered by their list position, and that stored index is what links a group to
 * its chart group, its usage and its layout data.
 */
using System.Reflection;

using SpreadsheetGear.Charts;

#pragma warning disable 1591

[DefaultMember("Item")]
internal class ChartAxisGroup
{
    /// <summary>
    /// The collection that created this group; GetChart goes through it, and Release clears it.
    /// </summary>
    private ChartAxisGroup.AxisGroups _owner;
    private ChartAxis.CategoryAxis _categoryAxis;
    private ChartAxis.ValueAxis _valueAxis;
    private ChartAxis.SeriesAxis _seriesAxis;
    /// <summary>
    /// Position of this group in the owner's list, the same number FindAxisForRead gets by casting
    /// an AxisGroup value; GetOrCreate, SetIndex and CopyFrom set it.
    /// </summary>
    private int _index;

    /// <summary>
    /// Returns null for any AxisType other than the three handled, and also after Release has
    /// cleared the axis fields.
    /// </summary>
    internal ChartAxis GetAxis(AxisType axisType)
    {
        switch (axisType)
        {
            case AxisType.Category:
                return _categoryAxis;

            case AxisType.Value:
                return _valueAxis;

            case AxisType.Series:
                return _seriesAxis;
        }

        return null;
    }

    internal int GetIndex()
    {
        return _index;
    }

    internal ChartImpl GetChart()
    {
        return _owner.GetChart();
    }

    /// <summary>
    /// Looks the chart group up by this group's index; the result can be null, which
    /// AttachChartGroup checks before using it.
    /// </summary>
    internal ChartGroup GetChartGroup()
    {
        return GetChartGroups().FindInAxisGroup(GetIndex());
    }

    internal ChartGroup.ChartGroupCollection GetChartGroups()
    {
        return GetChart().GetChartGroups();
    }

    internal ChartImpl.ChartTypeState.AxisUsage GetAxisUsage()
    {
        return GetChart().GetAxisUsage(GetIndex());
    }

    internal ChartLayout.AxisGroup2 GetAxisGroupData(bool create)
    {
        return GetChart().GetAxisGroup(GetIndex(), create);
    }

    /// <summary>
    /// Detaches all three axes from the given worksheet and drops every reference; most members
    /// here use the axis fields without a null check, so the group must not be used after this.
    /// </summary>
    internal void Release(Worksheet context)
    {
        _categoryAxis.Detach(context);
        _valueAxis.Detach(context);
        _seriesAxis.Detach(context);
        _categoryAxis = null;
        _valueAxis = null;
        _seriesAxis = null;
        _owner = null;
    }

    internal void Relocate(FormulaCore.FormulaAdjuster relocator)
    {
        _categoryAxis.Apply(relocator);
        _valueAxis.Apply(relocator);
        _seriesAxis.Apply(relocator);
    }

    internal void Invalidate()
    {
        _categoryAxis.Refresh();
        _valueAxis.Refresh();
        _seriesAxis.Refresh();
    }

    internal void Update()
    {
        _categoryAxis.Update();
        _valueAxis.Update();
        _seriesAxis.Update();
    }

    /// <summary>
    /// Takes the source's index and passes map on to each axis copy; the axes stay owned by this
    /// group, not by the source.
    /// </summary>
    internal void CopyFrom(ChartAxisGroup source, FormulaCore.CopyContext map)
    {
        _index = source._index;
        _categoryAxis.CopyFrom(source._categoryAxis, map);
        _valueAxis.CopyFrom(source._valueAxis, map);
        _seriesAxis.CopyFrom(source._seriesAxis, map);
    }

    /// <summary>
    /// The axes need no notice: ChartAxis.GetAxisGroupIndex() reads the index from this group on
    /// every call (the readable copy told each axis through an OnIndexChanged that no build holds).
    /// </summary>
    internal void SetIndex(int index)
    {
        _index = index;
    }

    internal void ApplyChartType(ChartType chartType)
    {
        _categoryAxis.ApplyChartType(chartType);
        _valueAxis.ApplyChartType(chartType);
        _seriesAxis.ApplyChartType(chartType);
    }

    internal void ApplyDefaults(FontRecord defaults)
    {
        _categoryAxis.ApplyFont(defaults);
        _valueAxis.ApplyFont(defaults);
        _seriesAxis.ApplyFont(defaults);
    }

    internal void Suspend()
    {
        _categoryAxis.EnsureTitleFont();
        _valueAxis.EnsureTitleFont();
        _seriesAxis.EnsureTitleFont();
    }

    internal void Resume()
    {
        _categoryAxis.ResetText();
        _valueAxis.ResetText();
        _seriesAxis.ResetText();
    }

    /// <summary>
    /// When no chart group uses this index, the loaded axis options are left as they are.
    /// </summary>
    internal void AttachChartGroup()
    {
        ChartGroup chartGroup = GetChartGroup();

        if (chartGroup != null)
        {
            _categoryAxis.GetOptions().AdjustLoaded(chartGroup);
            _valueAxis.GetOptions().AdjustLoaded(chartGroup);
            _seriesAxis.GetOptions().AdjustLoaded(chartGroup);

            // A bar plot's rotated axes are not recorded on the axis: the renderer (AxisSet.Initialize,
            // ChartAxis.IsVertical) reads the orientation from the chart's AxisUsage. The decompiled
            // "rotated layout" call on the category axis had no V1 member and was dropped (guess).
        }
    }

    /// <summary>
    /// Writes the axes present in this group's usage. A category axis is also written when the
    /// usage requires one. Group 0 writes category, value, series; group 1 writes value before
    /// category and never a series axis; then the titles of the axes written. Other indexes write
    /// nothing.
    /// </summary>
    internal void WriteRecords(BiffRecordStream writer)
    {
        // This is the same usage the public indexers consult, so the axes written are the ones
        // those indexers can report.
        ChartImpl.ChartTypeState.AxisUsage usage = GetAxisUsage();

        bool hasCategory = usage.HasAxis(AxisType.Category, false);
        bool hasValue = usage.HasAxis(AxisType.Value, false);
        bool hasSeries = usage.HasAxis(AxisType.Series, false);
        // When the usage reports IsRadar, the category axis is written even if HasAxis reports
        // none.
        bool requiresCategory = usage.IsRadar();
        bool writeCategory = hasCategory | requiresCategory;

        // Example: a usage with category and value but no series axis writes, for group 0,
        // category, value, category title, value title; for group 1, value, category, category
        // title, value title.
        switch (GetIndex())
        {
            case 0:
                if (writeCategory)
                {
                    _categoryAxis.SaveRecords(writer);
                }

                if (hasValue)
                {
                    _valueAxis.SaveRecords(writer);
                }

                if (hasSeries)
                {
                    _seriesAxis.SaveRecords(writer);
                }
                break;

            case 1:
                if (hasValue)
                {
                    _valueAxis.SaveRecords(writer);
                }

                if (writeCategory)
                {
                    _categoryAxis.SaveRecords(writer);
                }
                break;

            // Groups past index 1 stop here, so they write neither axes nor titles.
            default:
                return;
        }

        // The axis titles follow the group's axes, where the reader takes a title's ObjectLink
        // for this group's axis.
        if (writeCategory)
        {
            _categoryAxis.SaveTitle(writer);
        }

        if (hasValue)
        {
            _valueAxis.SaveTitle(writer);
        }

        // The index check keeps the titles in step with the switch, which writes no series axis
        // for group 1.
        if (hasSeries && GetIndex() == 0)
        {
            _seriesAxis.SaveTitle(writer);
        }
    }

    /// <summary>
    /// Every index writes here: only index 1 puts the value axis first, and every other index
    /// writes category, value, series in that order when the usage has them.
    /// </summary>
    internal void WriteXml(XmlPartWriter writer)
    {
        ChartImpl.ChartTypeState.AxisUsage usage = GetAxisUsage();

        bool hasCategory = usage.HasAxis(AxisType.Category, false);
        bool hasValue = usage.HasAxis(AxisType.Value, false);
        bool hasSeries = usage.HasAxis(AxisType.Series, false);
        bool requiresCategory = usage.IsRadar();

        // As WriteRecords: the secondary group writes its value axis before its category axis,
        // the order in which ReadAxisXml takes a secondary group's axes.
        if (GetIndex() == 1 && hasValue)
        {
            _valueAxis.Write(writer);
        }

        if (hasCategory | requiresCategory)
        {
            _categoryAxis.Write(writer);
        }

        if (GetIndex() != 1 && hasValue)
        {
            _valueAxis.Write(writer);
        }

        // The series axis is written for whichever group's usage reports one.
        if (hasSeries)
        {
            _seriesAxis.Write(writer);
        }

        // The axis id references belong to the chart groups (ChartGroup's AxisIds part): the plot
        // area holds none after its axes.
    }

    /// <summary>
    /// Every group starts with all three axes, all three built before any SetDefaults runs; whether
    /// an axis shows is decided later by the usage and IsVisible.
    /// </summary>
    internal ChartAxisGroup(ChartAxisGroup.AxisGroups owner)
    {
        _owner = owner;
        _categoryAxis = new ChartAxis.CategoryAxis(this);
        _valueAxis = new ChartAxis.ValueAxis(this);
        _seriesAxis = new ChartAxis.SeriesAxis(this);
        _categoryAxis.SetDefaults();
        _valueAxis.SetDefaults();
        _seriesAxis.SetDefaults();
    }

    /// <summary>
    /// The list of axis groups for one chart, where a group's list position is the number an
    /// AxisGroup value casts to; it starts empty.
    /// </summary>
    internal class AxisGroups : IAxes, IHasAxis
    {
        private ChartImpl _chart;
        private FastList<ChartAxisGroup> _groups;

        public IAxis this[AxisType type]
        {
            get
            {
                // The one-argument forms default to the primary group.
                return this[type, SpreadsheetGear.Charts.AxisGroup.Primary];
            }
        }

        public IAxis this[AxisType type, SpreadsheetGear.Charts.AxisGroup group]
        {
            get
            {
                bool hasAxis;
                ChartAxis axis = FindAxisForRead(type, group, out hasAxis);

                // An axis is returned only when the group's usage has it, the group exists in the
                // list and the axis is visible; in every other case the result is null.
                if (hasAxis && axis != null && axis.IsVisible())
                {
                    return axis;
                }

                return null;
            }
        }

        bool IHasAxis.this[AxisType index]
        {
            get
            {
                return ((IHasAxis)this)[index, SpreadsheetGear.Charts.AxisGroup.Primary];
            }
            set
            {
                ((IHasAxis)this)[index, SpreadsheetGear.Charts.AxisGroup.Primary] = value;
            }
        }

        bool IHasAxis.this[AxisType index, SpreadsheetGear.Charts.AxisGroup group]
        {
            get
            {
                bool hasAxis;

                ChartAxis axis = FindAxisForRead(index, group, out hasAxis);

                return hasAxis && axis != null && axis.IsVisible();
            }
            set
            {
                bool hasAxis;

                // Setting an axis that the usage lacks, or one in a group not yet created, finds
                // no axis, so nothing changes and no change is raised.
                ChartAxis axis = FindAxisForWrite(index, group, out hasAxis);

                if (axis != null)
                {
                    bool visible;
                    axis.SetVisible(visible = value);

                    // Showing the secondary category axis also sets the axis it crosses to cross
                    // at the maximum.
                    if (visible && index == AxisType.Category && group == SpreadsheetGear.Charts.AxisGroup.Secondary)
                    {
                        axis.GetCrossingAxis().GetOptions().SetCrosses(AxisCrosses.Maximum);
                    }

                    // Any assignment on an existing axis raises a layout change, even when the
                    // visibility was already the value assigned.
                    OnChanged(ModifyTypeInternal.Layout);
                }
            }
        }

        internal ChartAxisGroup GetGroup(int index)
        {
            return _groups.GetItem(index);
        }

        internal ChartImpl GetChart()
        {
            return _chart;
        }

        internal int GetCount()
        {
            return _groups.GetCount();
        }

        internal bool IsView3DRightAngle()
        {
            return _chart.IsView3DRightAngle();
        }

        internal FastList<ChartAxisGroup> GetGroups()
        {
            return _groups;
        }

        internal void ApplyDefaults(FontRecord defaults)
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).ApplyDefaults(defaults);
            }
        }

        internal void Suspend()
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Suspend();
            }
        }

        internal void Resume()
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Resume();
            }
        }

        internal void Release(Worksheet context)
        {
            ReleaseAll(context);
            _groups = null;
            _chart = null;
        }

        internal void Relocate(FormulaCore.FormulaAdjuster relocator)
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Relocate(relocator);
            }
        }

        internal void Invalidate()
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Invalidate();
            }
        }

        internal void Update()
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Update();
            }
        }

        /// <summary>
        /// A groupIndex past the end gives null, so asking for a secondary group before it is
        /// created is not an error.
        /// </summary>
        internal ChartAxis GetAxis(AxisType axisType, int groupIndex)
        {
            if (groupIndex < GetCount())
            {
                return _groups.GetItem(groupIndex).GetAxis(axisType);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the list with new groups owned by this collection; each takes its index and
        /// axis state from the source group at the same position.
        /// </summary>
        internal void CopyFrom(AxisGroups source, FormulaCore.CopyContext map)
        {
            _groups.RemoveAll();
            FastList<ChartAxisGroup> sourceGroups = source._groups;
            int count = sourceGroups.GetCount();
            _groups.EnsureCapacity(count);

            for (int i = 0; i < count; ++i)
            {
                ChartAxisGroup sourceGroup = sourceGroups.GetItem(i);
                ChartAxisGroup group = new ChartAxisGroup(this);
                group.CopyFrom(sourceGroup, map);
                _groups.Add(group);
            }
        }

        /// <summary>
        /// Grows by appending groups numbered by position. Shrinks by removing the item at position
        /// count again and again, since each removal shifts the next group into that slot. Example:
        /// going from 3 groups to 1 releases the group at 1, then the former group 2, which is now
        /// at 1.
        /// </summary>
        internal void SetCount(int count)
        {
            while (GetCount() < count)
            {
                GetOrCreate(GetCount());
            }

            while (count < GetCount())
            {
                Remove(_groups.GetItem(count));
            }
        }

        /// <summary>
        /// Afterwards exactly one group exists, index 0, with freshly defaulted axes.
        /// </summary>
        internal void Reset()
        {
            ReleaseAll(_chart.GetSheet());
            GetOrCreate(0);
        }

        /// <summary>
        /// Cross-between is set on every group's category axis from the whole chart: true as soon
        /// as any chart group is a Line or Bar plot, otherwise false. Only the group at groupIndex
        /// then gets the chart type, and it must already exist, because GetGroup does not create
        /// it.
        /// </summary>
        internal void ApplyChartType(ChartType chartType, int groupIndex)
        {
            bool betweenCategories = false;
            ChartGroup.ChartGroupCollection chartGroups = GetChart().GetChartGroups();

            for (int i = 0; i < chartGroups.Count; ++i)
            {
                switch (chartGroups.GetList().GetItem(i).GetPlotKind())
                {
                    case ChartGroupType.Line:
                    case ChartGroupType.Bar:
                        betweenCategories = true;
                        break;
                }
            }

            for (int j = 0; j < _groups.GetCount(); ++j)
            {
                _groups.GetItem(j).GetAxis(AxisType.Category).GetOptions().SetCrossBetween(betweenCategories);
            }

            GetGroup(groupIndex).ApplyChartType(chartType);
        }

        internal void ApplyRadarLayout()
        {
            // Nothing to record: a radar chart's radial axes are not kept on the axes. The renderer
            // picks the radar layout from the chart's AxisUsage (AxisSet.Initialize, usage.얱()).
            // The decompiled body ("rotated, then radial layout" on each group's axes when any
            // chart group is a radar) had no V1 member on the axis and was dropped (guess); the
            // BIFF chart read still calls this after its groups are normalized.
        }

        /// <summary>
        /// Appends groups until index is in range, numbering each by its position. Example: with
        /// one group, GetOrCreate(1) adds group 1, while GetOrCreate(0) adds nothing.
        /// </summary>
        internal ChartAxisGroup GetOrCreate(int index)
        {
            while (GetCount() < index + 1)
            {
                ChartAxisGroup group = new ChartAxisGroup(this);
                group.SetIndex(GetCount());
                _groups.Add(group);
            }

            return _groups.GetItem(index);
        }

        /// <summary>
        /// Routes one axis element to a group and an axis slot, sets up the axis's scale, then lets
        /// the axis read the element.
        /// </summary>
        internal void ReadAxisXml(StyleElementReader reader)
        {
            // Guess: the decompile's first call on the base reader is XmlPartReader's debug-only
            // state check ([Conditional("DEBUG")] CheckNotEof); no build declares ElementReader.
            ((XmlPartReader)reader).CheckNotEof();
            ChartImpl chart = GetChart();
            AxisType axisType;
            AxisScaleKind scaleKind;
            AxisElementKind elementKind = ChartAxis.ParseElementKind(reader.LocalName());

            // The element name picks both slot and scale: catAx and serAx get a category scale,
            // dateAx a time scale in the category slot, and valAx or any other kind a value scale
            // in the value slot.
            switch (elementKind)
            {
                case AxisElementKind.CatAx:
                    axisType = AxisType.Category;
                    scaleKind = AxisScaleKind.Category;
                    break;

                case AxisElementKind.DateAx:
                    axisType = AxisType.Category;
                    scaleKind = AxisScaleKind.TimeCategory;
                    break;

                case AxisElementKind.SerAx:
                    axisType = AxisType.Series;
                    scaleKind = AxisScaleKind.Category;
                    break;

                case AxisElementKind.ValAx:
                default:
                    axisType = AxisType.Value;
                    scaleKind = AxisScaleKind.Value;
                    break;
            }

            int groupIndex;

            // In a right-angle 3D view every axis goes to the primary group.
            if (chart.IsView3DRightAngle())
            {
                groupIndex = 0;
            }
            else
            {
                // Otherwise the axis goes to the last existing group, or to group 1 once the
                // converter already holds more than one axis. Example: with only group 0 present
                // and converter counts 0, 1, 2, 3 for four elements, the first two land in group 0
                // and the other two in group 1.
                groupIndex = GetCount() - 1;
                ChartConverter converter = reader.GetChartConverter();
                int axisCount = converter.GetAxes().GetCount();

                if (axisCount > 1)
                {
                    groupIndex = 1;
                }

                if (elementKind == AxisElementKind.SerAx)
                {
                    // A series axis exists only in a 3D chart and belongs to the primary group; read
                    // after the category and value axes it would otherwise land in group 1 (guess
                    // for the decompile's reader.MarkSeriesAxis(), which no build declares).
                    groupIndex = 0;
                }
                else if (elementKind == AxisElementKind.ValAx)
                {
                    // A value axis read first in a scatter chart, or as the fourth axis with fewer
                    // than two category axes (a secondary scatter group's x axis), is stored as the
                    // category axis.
                    if (axisCount == 0)
                    {
                        if (converter.HasSeparateScatterGroup())
                        {
                            axisType = AxisType.Category;
                        }
                    }
                    else if (axisCount == 3 && converter.GetCategoryAxisCount() < 2)
                    {
                        axisType = AxisType.Category;
                    }
                }
            }

            ChartAxis axis = GetOrCreate(groupIndex).GetAxis(axisType);
            // The tick mark and the scale type are set before axis.Read parses the element.
            axis.GetTickLabels().SetMajorTickMark(TickMark.Outside);

            switch (scaleKind)
            {
                case AxisScaleKind.Category:
                    axis.GetOptions().ApplyCategoryType(CategoryType.CategoryScale);
                    break;

                case AxisScaleKind.TimeCategory:
                    axis.GetOptions().ApplyCategoryType(CategoryType.TimeScale);
                    break;

                case AxisScaleKind.Value:
                    axis.EnsureValueOptions(true);
                    break;
            }

            axis.Read(reader, elementKind);
        }

        internal void WriteXml(XmlPartWriter writer)
        {
            for (int count = _groups.GetCount(), i = 0; i < count; ++i)
            {
                _groups.GetItem(i).WriteXml(writer);
            }
        }

        internal void WriteRecords(BiffRecordStream writer)
        {
            for (int count = _groups.GetCount(), i = 0; i < count; ++i)
            {
                _groups.GetItem(i).WriteRecords(writer);
            }
        }

        /// <summary>
        /// The AxisGroup value is cast straight to a list index. When the usage has no axis of that
        /// type, null is returned before the list is consulted, and GetAxis covers a group that was
        /// never created.
        /// </summary>
        private ChartAxis FindAxisForRead(AxisType axisType, SpreadsheetGear.Charts.AxisGroup group, out bool hasAxis)
        {
            _chart.CheckReadable();
            ChartHelper.Validate(group);
            ChartHelper.Validate(axisType);
            int groupIndex = (int)group;
            hasAxis = _chart.GetAxisUsage(groupIndex).HasAxis(axisType, false);

            if (!hasAxis)
            {
                return null;
            }

            return GetAxis(axisType, groupIndex);
        }

        /// <summary>
        /// The same lookup as FindAxisForRead, except that it requires the chart to be writable.
        /// </summary>
        private ChartAxis FindAxisForWrite(AxisType axisType, SpreadsheetGear.Charts.AxisGroup group, out bool hasAxis)
        {
            _chart.CheckWritable();
            ChartHelper.Validate(group);
            ChartHelper.Validate(axisType);
            int groupIndex = (int)group;
            hasAxis = _chart.GetAxisUsage(groupIndex).HasAxis(axisType, false);

            if (!hasAxis)
            {
                return null;
            }

            return GetAxis(axisType, groupIndex);
        }

        /// <summary>
        /// Each group is released against context before the list is cleared; the chart reference
        /// is kept, so Reset can create group 0 again.
        /// </summary>
        private void ReleaseAll(Worksheet context)
        {
            for (int i = 0; i < _groups.GetCount(); ++i)
            {
                _groups.GetItem(i).Release(context);
            }

            _groups.RemoveAll();
        }

        /// <summary>
        /// The group is detached from the chart's own sheet before it leaves the list.
        /// </summary>
        private void Remove(ChartAxisGroup group)
        {
            group.Release(_chart.GetSheet());
            _groups.Remove(group);
        }

        private void OnChanged(ModifyTypeInternal flags)
        {
            _chart.MarkChanged(flags);
        }

        /// <summary>
        /// Starts with no groups; they come from GetOrCreate, SetCount, Reset or CopyFrom.
        /// </summary>
        internal AxisGroups(ChartImpl chart)
        {
            _chart = chart;
            _groups = new FastList<ChartAxisGroup>();
        }
    }
}
