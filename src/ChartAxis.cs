/*
 * Implements the chart axis object model. A ChartAxis subclass for each axis type (category,
 * value, series) hands its scale settings to an AxisOptions object, its tick marks and labels to a
 * TickLabelSet, and its title to an AxisTitleElement, while it holds the axis line and gridline
 * formats itself. Public setters share one sequence: check that the chart is writable, validate,
 * store through the options or tick labels, then notify the chart with a change kind and modify
 * flags. Options subclasses override only the settings their axis kind supports, and the base
 * versions of most settings throw the invalid-for-axis-type error. The same state is serialized
 * two ways: chart XML through Read and Write with the nested reader classes, and BIFF records
 * through SaveRecords, SaveTitle and the options' Save and Read*Range methods, with AdjustLoaded
 * converting raw loaded values afterwards.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal abstract class ChartAxis : IAxis
{
    /// <summary>
    /// Axis group that owns this axis; every chart, chart-group, usage and group-index lookup goes
    /// through it, so it must stay set until Detach has finished tearing down the title and
    /// gridlines.
    /// </summary>
    private ChartAxisGroup owner;
    /// <summary>
    /// Created in the constructor and cleared only by Detach; Write, SaveRecords and the tick mark
    /// properties use it without null checks, so the axis is unusable after Detach.
    /// </summary>
    private ChartAxis.TickLabelSet tickLabels;
    /// <summary>
    /// Line format of the axis line itself, returned by GetLines for AxisLine; its chart format
    /// also carries the axis-on flag that IsVisible and SetVisible read and write.
    /// </summary>
    private LinesFormat format;
    /// <summary>
    /// Null means the axis has no major gridlines; HasMajorGridlines tests exactly this, and Write
    /// and SaveRecords emit gridline output only when it is set.
    /// </summary>
    private LinesFormat majorGridlines;
    /// <summary>
    /// Same rule as the major gridlines: null means none, and GetLines creates the format on
    /// demand.
    /// </summary>
    private LinesFormat minorGridlines;
    /// <summary>
    /// Null means no title; created lazily by EnsureTitle or CreateTitle and cleared by
    /// RemoveTitle, which destroys it against the chart's sheet.
    /// </summary>
    private ChartAxis.AxisTitleElement axisTitle;

    public abstract AxisType Type { get; }

    /// <summary>
    /// Returns the concrete axis's options object; for a category axis this can switch between
    /// category and value options when the chart type changes, so callers fetch it each time rather
    /// than keep a reference.
    /// </summary>
    internal abstract ChartAxis.AxisOptions GetOptions();

    public bool AxisBetweenCategories
    {
        get
        {
            // Getter and setter both reject chart types whose axis usage reports no drop-line
            // support before touching the options; only the time-category options implement this
            // setting, so other axes throw from the options call.
            if (!this.GetAxisUsage().SupportsDropLines())
                ChartHelper.ThrowInvalidForChartType();
            return this.GetOptions().GetAxisBetweenCategories();
        }
        set
        {
            this.CheckWrite();
            if (!this.GetAxisUsage().SupportsDropLines())
                ChartHelper.ThrowInvalidForChartType();
            // On time-category options this does nothing unless the axis group reports clean
            // category data, yet the change notification below still fires.
            this.GetOptions().SetAxisBetweenCategories(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public AxisGroup AxisGroup
    {
        // The group index is cast directly to the AxisGroup enum, so the numbering of axis groups
        // and the enum values must line up.
        get { return (AxisGroup)this.GetAxisGroupIndex(); }
    }

    public IAxisTitle AxisTitle
    {
        get { return axisTitle; }
    }

    public TimeUnit BaseUnit
    {
        get
        {
            // CheckRead is told whether the base unit is automatic. Only time-category options
            // override the base unit, so on value or series axes the options call throws the
            // invalid-for-axis-type error.
            this.CheckRead(this.BaseUnitIsAuto);
            return this.GetOptions().GetBaseUnit();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            // SetBaseUnit also clears BaseUnitIsAuto, so assigning any unit makes the base unit
            // manual.
            this.GetOptions().SetBaseUnit(value);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public bool BaseUnitIsAuto
    {
        get
        {
            return this.GetOptions().GetBaseUnitIsAuto();
        }
        set
        {
            this.CheckWrite();
            // Turning auto on also resets the stored unit to Days; turning it off keeps whatever
            // unit was last stored.
            this.GetOptions().SetBaseUnitIsAuto(value);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public CategoryType CategoryType
    {
        get
        {
            return this.GetOptions().GetCategoryType();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            // Guards run in order: a valid enum value, a category-based chart type, then an axis
            // group whose categories are clean; only then is the type stored, and the notification
            // fires only when the type actually changes.
            if (!this.GetAxisUsage().IsCategoryBased())
                ChartHelper.ThrowInvalidForChartType();
            if (!this.GetAxisGroup(false).AreCategoriesClean())
                ChartHelper.ThrowInvalidForAxisType();
            if (this.GetOptions().GetCategoryType() != value)
            {
                this.GetOptions().SetCategoryType(value);
                this.OnChanged(ChartChangeKind.CategoryType, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
            }
        }
    }

    public AxisCrosses Crosses
    {
        get
        {
            // Only time-category and value options implement crossing, so reading or writing
            // Crosses on a series axis throws.
            return this.GetOptions().GetCrosses();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            this.GetOptions().SetCrosses(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Layout);
        }
    }

    public double CrossesAt
    {
        get
        {
            // CrossesAt counts as automatic unless Crosses is Custom, and CheckRead uses that to
            // decide whether to raise a change notification before returning the stored value.
            this.CheckRead(this.Crosses != AxisCrosses.Custom);
            return this.GetOptions().GetCrossesAt();
        }
        set
        {
            this.CheckWrite();
            // Passing true makes the options validate the value; both options classes that
            // implement this then switch Crosses to Custom, so setting CrossesAt leaves automatic
            // crossing implicitly.
            this.GetOptions().SetCrossesAt(value, true);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public IChartFormat Format
    {
        get
        {
            return format.GetFormat();
        }
    }

    public bool HasMajorGridlines
    {
        get
        {
            return majorGridlines != null;
        }
        set
        {
            this.CheckWrite();
            // Gridlines need chart groups; enabling creates a LinesFormat reset to defaults
            // through GetLines with initialize true, disabling disposes it, and nothing happens
            // when the state already matches.
            if (!this.GetAxisUsage().HasChartGroups())
                ChartHelper.ThrowInvalidForChartType();
            if (this.HasMajorGridlines != value)
            {
                if (value)
                    this.GetLines(AxisLineKind.MajorGridlines, true);
                else
                    this.RemoveLines(AxisLineKind.MajorGridlines);
                this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Appearance);
            }
        }
    }

    public bool HasMinorGridlines
    {
        get
        {
            return minorGridlines != null;
        }
        set
        {
            this.CheckWrite();
            if (!this.GetAxisUsage().HasChartGroups())
                ChartHelper.ThrowInvalidForChartType();
            if (this.HasMinorGridlines != value)
            {
                if (value)
                    this.GetLines(AxisLineKind.MinorGridlines, true);
                else
                    this.RemoveLines(AxisLineKind.MinorGridlines);
                this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Appearance);
            }
        }
    }

    public bool HasTitle
    {
        get
        {
            return axisTitle != null;
        }
        set
        {
            this.CheckWrite();
            // Titles require a usage that allows axis titles; a new title gets default label
            // settings, a bold font and a rotation chosen by whether the axis is vertical.
            if (!this.GetAxisUsage().HasAxisTitles())
                ChartHelper.ThrowInvalidForChartType();
            if (this.HasTitle != value)
            {
                if (value)
                    this.EnsureTitle(true, true);
                else
                    this.RemoveTitle();
                this.OnChanged(ChartChangeKind.AxisTitle, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            }
        }
    }

    public double LogBase
    {
        get
        {
            // Value options throw an invalid-operation error here unless the scale is logarithmic,
            // and category options throw the invalid-for-axis-type error.
            return this.GetOptions().GetLogBase();
        }
        set
        {
            this.CheckWrite();
            // Value options accept 2 to 1000; because the scale type is derived from the log base
            // being positive, assigning a base on a linear axis makes it logarithmic.
            this.GetOptions().SetLogBase(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public IGridlines MajorGridlines
    {
        get
        {
            return majorGridlines;
        }
    }

    public TickMark MajorTickMark
    {
        get
        {
            // Tick marks live in the tick label set rather than in the options, so they work on
            // every axis kind.
            return tickLabels.GetMajorTickMark();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            tickLabels.SetMajorTickMark(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Appearance);
        }
    }

    public double MajorUnit
    {
        get
        {
            // CheckRead is told whether the major unit is automatic; both options classes return
            // the stored unit, which may be an automatic value filled in by ApplyAutoValues.
            this.CheckRead(this.MajorUnitIsAuto);
            return this.GetOptions().GetMajorUnit();
        }
        set
        {
            this.CheckWrite();
            // With validation, value options require a positive unit that is at least the log base
            // on log scales, and make the minor unit automatic if it exceeds the new major;
            // time-category options accept 1 to 999999999 and truncate to an integer.
            this.GetOptions().SetMajorUnit(value, true);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public bool MajorUnitIsAuto
    {
        get
        {
            return this.GetOptions().GetMajorUnitIsAuto();
        }
        set
        {
            this.CheckWrite();
            // Time-category options also reset the major unit to 1 and its time unit to Days when
            // auto is switched on; value options only change the flag.
            this.GetOptions().SetMajorUnitIsAuto(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public TimeUnit MajorUnitScale
    {
        get
        {
            this.CheckRead(this.MajorUnitIsAuto);
            return this.GetOptions().GetMajorUnitScale();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            // Assigning a time unit for the major unit also makes the major unit manual on
            // time-category options.
            this.GetOptions().SetMajorUnitScale(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public double MaximumScale
    {
        get
        {
            this.CheckRead(this.MaximumScaleIsAuto);
            return this.GetOptions().GetMaximumScale();
        }
        set
        {
            this.CheckWrite();
            // On value options a log scale demands a positive maximum, and a maximum at or below
            // the minimum makes the minimum automatic: maximum 5 with a minimum of 8 leaves the
            // minimum to be recomputed. Time-category options require at least 1.
            this.GetOptions().SetMaximumScale(value, true);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public bool MaximumScaleIsAuto
    {
        get
        {
            return this.GetOptions().GetMaximumScaleIsAuto();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetMaximumScaleIsAuto(value);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public double MinimumScale
    {
        get
        {
            this.CheckRead(this.MinimumScaleIsAuto);
            return this.GetOptions().GetMinimumScale();
        }
        set
        {
            this.CheckWrite();
            // Mirror of MaximumScale: on value options a minimum at or above the maximum makes the
            // maximum automatic, and log scales demand a positive value.
            this.GetOptions().SetMinimumScale(value, true);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public bool MinimumScaleIsAuto
    {
        get
        {
            return this.GetOptions().GetMinimumScaleIsAuto();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetMinimumScaleIsAuto(value);
            this.OnChanged(ChartChangeKind.AxisScale, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        }
    }

    public IGridlines MinorGridlines
    {
        get
        {
            return minorGridlines;
        }
    }

    public TickMark MinorTickMark
    {
        get
        {
            return tickLabels.GetMinorTickMark();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            tickLabels.SetMinorTickMark(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Appearance);
        }
    }

    public double MinorUnit
    {
        get
        {
            this.CheckRead(this.MinorUnitIsAuto);
            return this.GetOptions().GetMinorUnit();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetMinorUnit(value, true);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public bool MinorUnitIsAuto
    {
        get
        {
            return this.GetOptions().GetMinorUnitIsAuto();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetMinorUnitIsAuto(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public TimeUnit MinorUnitScale
    {
        get
        {
            this.CheckRead(this.MinorUnitIsAuto);
            return this.GetOptions().GetMinorUnitScale();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            this.GetOptions().SetMinorUnitScale(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public bool ReversePlotOrder
    {
        get
        {
            // Reverse plot order is stored in the shared base options, so it works on every
            // options class; Write emits it as the scaling orientation.
            return this.GetOptions().GetReversePlotOrder();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetReversePlotOrder(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Layout);
        }
    }

    public ScaleType ScaleType
    {
        get
        {
            return this.GetOptions().GetScaleType();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            // Only value options implement this: switching to logarithmic sets log base 10 and
            // lifts any manual minimum or maximum that is zero or negative to 1; switching to
            // linear sets the base to 0.
            this.GetOptions().SetScaleType(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Layout);
        }
    }

    public TickLabelPosition TickLabelPosition
    {
        get
        {
            return tickLabels.GetPosition();
        }
        set
        {
            this.CheckWrite();
            ChartHelper.Validate(value);
            tickLabels.SetPosition(value);
            this.OnChanged(ChartChangeKind.AxisPosition, ModifyTypeInternal.Layout);
        }
    }

    public ITickLabels TickLabels
    {
        get
        {
            return tickLabels;
        }
    }

    public int TickLabelSpacing
    {
        get
        {
            this.CheckRead(this.TickLabelSpacingIsAuto);
            // Tick label spacing exists only on category-style options; the setter range-checks 1
            // to int.MaxValue - 1 and clears the auto flag.
            return this.GetOptions().GetTickLabelSpacing();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetTickLabelSpacing(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public bool TickLabelSpacingIsAuto
    {
        get
        {
            return this.GetOptions().GetTickLabelSpacingIsAuto();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetTickLabelSpacingIsAuto(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
        }
    }

    public int TickMarkSpacing
    {
        get
        {
            // Tick mark spacing has no auto flag; Write omits it when it equals the default of 1.
            return this.GetOptions().GetTickMarkSpacing();
        }
        set
        {
            this.CheckWrite();
            this.GetOptions().SetTickMarkSpacing(value);
            this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Appearance);
        }
    }

    /// <summary>
    /// These helpers all forward to the owning axis group, so they fail with a null reference once
    /// Detach has cleared owner.
    /// </summary>
    internal int GetAxisGroupIndex() { return owner.GetIndex(); }
    internal ChartImpl GetChart() { return owner.GetChart(); }
    internal ChartGroup GetChartGroup() { return owner.GetChartGroup(); }
    internal ChartGroup.ChartGroupCollection GetChartGroups() { return owner.GetChartGroups(); }
    internal ChartImpl.ChartTypeState.AxisUsage GetAxisUsage() { return owner.GetAxisUsage(); }
    internal ChartLayout.AxisGroup2 GetAxisGroup(bool create) { return owner.GetAxisGroupData(create); }
    internal bool IsView3DRightAngle() { return this.GetChart().IsView3DRightAngle(); }

    /// <summary>
    /// Pairs category and series axes with the value axis, and the value axis with the category
    /// axis; Write uses the result for crossAx and for the crossing settings it emits, and
    /// GetAxisPosition uses it for the side.
    /// </summary>
    internal ChartAxis GetCrossingAxis()
    {
        switch (this.Type)
        {
            case AxisType.Category:
            case AxisType.Series:
                return owner.GetAxis(AxisType.Value);
            case AxisType.Value:
                return owner.GetAxis(AxisType.Category);
            default:
                ChartHelper.ThrowInvalidForAxisType();
                return null;
        }
    }

    internal AxisScaleKind GetAxisKind()
    {
        // The time-category kind is kept only while the axis group has a category scale; otherwise
        // it falls back to Category, so a time-scale axis in a group without a category scale
        // reports Category.
        AxisScaleKind kind = this.GetOptions().GetKind();
        if (kind == AxisScaleKind.TimeCategory && !this.GetAxisGroup(false).HasCategoryScale())
            kind = AxisScaleKind.Category;
        return kind;
    }

    internal ChartAxis.TickLabelSet GetTickLabels() { return tickLabels; }

    internal bool IsVisible()
    {
        return format.GetFormat().GetAxisOn();
    }

    /// <summary>
    /// Showing the axis also switches its line to automatic, and hiding it removes the line, so
    /// visibility and line style always change together.
    /// </summary>
    internal void SetVisible(bool visible)
    {
        ChartFormat source = format.GetFormat();
        source.SetAxisOn(visible);
        if (visible)
            source.SetLineAutomatic(true);
        else
            source.SetNoLine();
    }

    /// <summary>
    /// Font changes always reach the tick labels, and reach the title only when one exists.
    /// </summary>
    internal void ApplyFont(FontRecord font)
    {
        tickLabels.ApplyFont(font);
        if (axisTitle != null)
            axisTitle.ApplyRunFormat(font);
    }

    internal void EnsureTitleFont()
    {
        if (axisTitle != null)
            axisTitle.EnsureFont();
    }

    /// <summary>
    /// After the cast reaches the base label's text reset, EnsureFont puts a bold default font back
    /// if the reset left the title without text properties.
    /// </summary>
    internal void ResetText()
    {
        tickLabels.ResetText();
        if (axisTitle != null)
        {
            ((ChartTextLabel)axisTitle).ResetLabelText();
            axisTitle.EnsureFont();
        }
    }

    /// <summary>
    /// Order matters: removing the title reaches the sheet through owner, so owner is cleared only
    /// after the tick labels, gridlines and title are torn down. Subclass overrides call this first
    /// and then release their options.
    /// </summary>
    internal virtual void Detach(Worksheet context)
    {
        tickLabels.Detach(context);
        this.RemoveLines(AxisLineKind.MajorGridlines);
        this.RemoveLines(AxisLineKind.MinorGridlines);
        this.RemoveTitle();
        owner = null;
        format = null;
        tickLabels = null;
    }

    /// <summary>
    /// Passes the formula adjuster to the tick label format and, when present, the title, so the
    /// references they hold are updated.
    /// </summary>
    internal void Apply(FormulaCore.FormulaAdjuster source)
    {
        tickLabels.Apply(source);
        if (axisTitle != null)
            axisTitle.UpdateReferences(source);
    }

    /// <summary>
    /// Refresh and Update are counterparts: one activates and the other deactivates the series
    /// behind the tick label format and the title.
    /// </summary>
    internal void Refresh()
    {
        tickLabels.Refresh();
        if (axisTitle != null)
            axisTitle.ActivateSeries();
    }

    internal void Update()
    {
        tickLabels.Update();
        if (axisTitle != null)
            axisTitle.DeactivateSeries();
    }

    internal bool IsVertical()
    {
        return this.IsVertical(this.GetAxisUsage().IsHorizontal());
    }

    /// <summary>
    /// Value axes are vertical unless bars run horizontally; category and series axes are the
    /// opposite. Example: with horizontalBars true the category axis is vertical and the value axis
    /// is horizontal.
    /// </summary>
    internal bool IsVertical(bool horizontalBars)
    {
        switch (this.Type)
        {
            case AxisType.Value:
                return !horizontalBars;
            default:
                return horizontalBars;
        }
    }

    /// <summary>
    /// AxisLine returns the always-present axis line format; gridline formats are created on
    /// demand, and initialize decides whether a new one is reset to defaults, which CopyFrom skips
    /// because it overwrites the format at once. Any other kind, such as walls and floor, yields
    /// null.
    /// </summary>
    internal LinesFormat GetLines(AxisLineKind which, bool initialize)
    {
        switch (which)
        {
            case AxisLineKind.AxisLine:
                return format;
            case AxisLineKind.MajorGridlines:
                if (majorGridlines == null)
                {
                    majorGridlines = new LinesFormat(this.GetChart());
                    if (initialize)
                        majorGridlines.Reset();
                }
                return majorGridlines;
            case AxisLineKind.MinorGridlines:
                if (minorGridlines == null)
                {
                    minorGridlines = new LinesFormat(this.GetChart());
                    if (initialize)
                        minorGridlines.Reset();
                }
                return minorGridlines;
            default:
                return null;
        }
    }

    /// <summary>
    /// Disposes and clears a gridline format; asking for a gridline that is already absent, or for
    /// any other line kind, does nothing.
    /// </summary>
    internal void RemoveLines(AxisLineKind which)
    {
        switch (which)
        {
            case AxisLineKind.MajorGridlines:
                if (majorGridlines != null)
                {
                    majorGridlines.Dispose();
                    majorGridlines = null;
                }
                break;
            case AxisLineKind.MinorGridlines:
                if (minorGridlines != null)
                {
                    minorGridlines.Dispose();
                    minorGridlines = null;
                }
                break;
        }
    }

    /// <summary>
    /// The base returns null, which a series axis keeps; the category axis creates value options on
    /// demand, and the value axis returns the options it already has.
    /// </summary>
    internal virtual ChartAxis.AxisOptions EnsureValueOptions(bool reset)
    {
        return null;
    }

    /// <summary>
    /// Creates the title only once; a later call returns the existing title and ignores the format
    /// passed in.
    /// </summary>
    internal ChartAxis.AxisTitleElement CreateTitle(DataLabelFormat titleFormat)
    {
        if (axisTitle == null)
            axisTitle = new ChartAxis.AxisTitleElement(this, titleFormat);
        return axisTitle;
    }

    /// <summary>
    /// Copies line formats, tick labels and title; optional parts missing in the source are removed
    /// here so the target ends up matching. Options are copied by the typed CopyFrom overloads in
    /// the subclasses.
    /// </summary>
    internal void CopyFrom(ChartAxis source, FormulaCore.CopyContext context)
    {
        format.CopyFrom(source.format);
        if (source.majorGridlines != null)
            this.GetLines(AxisLineKind.MajorGridlines, false).CopyFrom(source.majorGridlines);
        else
            this.RemoveLines(AxisLineKind.MajorGridlines);
        if (source.minorGridlines != null)
            this.GetLines(AxisLineKind.MinorGridlines, false).CopyFrom(source.minorGridlines);
        else
            this.RemoveLines(AxisLineKind.MinorGridlines);
        tickLabels.CopyFrom(source.tickLabels, context);
        if (source.axisTitle != null)
            this.EnsureTitle(false, false).CopyFrom((ChartTextLabel)source.axisTitle, context);
        else
            this.RemoveTitle();
    }

    /// <summary>
    /// Resets the axis line with the axis switched on and restores tick label defaults; gridlines
    /// and title become absent because their fields are cleared.
    /// </summary>
    internal virtual void SetDefaults()
    {
        format.Reset();
        format.GetFormat().SetAxisOn(true);
        tickLabels.SetDefaults();
        majorGridlines = null;
        minorGridlines = null;
        axisTitle = null;
    }

    /// <summary>
    /// On category axes radar types get major gridlines, and any other chart type on axis group
    /// index 1 hides the axis and makes it cross at the maximum. The options and tick labels then
    /// apply their own chart type rules, which overwrite tick marks and label position.
    /// </summary>
    internal virtual void ApplyChartType(ChartType chartType)
    {
        if (this.Type == AxisType.Category)
        {
            switch (chartType)
            {
                case ChartType.Radar:
                case ChartType.RadarFilled:
                case ChartType.RadarMarkers:
                    this.GetLines(AxisLineKind.MajorGridlines, true);
                    break;
                default:
                    if (this.GetAxisGroupIndex() == 1)
                    {
                        this.SetVisible(false);
                        this.GetOptions().SetCrosses(AxisCrosses.Maximum);
                    }
                    break;
            }
        }
        this.GetOptions().ApplyChartType(chartType);
        tickLabels.ApplyChartType(chartType);
    }

    /// <summary>
    /// Binds a child-element reader to this axis and to a converter adapter, then walks the
    /// element's children; any exception raised while reading is reported as a corrupt file, and
    /// EndAxis runs only when reading completes.
    /// </summary>
    internal void Read(StyleElementReader reader, AxisElementKind kind)
    {
        ChartAxis.AxisChildReader childReader = new ChartAxis.AxisChildReader();
        childReader.Element = reader;
        childReader.Axis = this;
        ChartConverter converter = childReader.Element.GetChartConverter();
        childReader.Adapter = converter.AddAxis(this);
        this.GetElementFlags(kind);
        try
        {
            childReader.Element.ReadElement(new SimpleCallback(childReader.ReadElement));
            childReader.Adapter.EndAxis();
        }
        catch
        {
            childReader.Element.ThrowCorrupt();
        }
    }

    /// <summary>
    /// Writes one axis element with its children in the sequence the chart schema expects; the
    /// element kind's flags decide which optional children appear, and the crossing settings come
    /// from the crossing axis's options rather than this axis's.
    /// </summary>
    internal void Write(XmlPartWriter writer)
    {
        AxisElementKind kind = this.GetElementKind();
        AxisChildElements flags = this.GetElementFlags(kind);
        ChartAxis crossAxis = this.GetCrossingAxis();
        ChartAxis.AxisOptions crossOptions = crossAxis.GetOptions();
        string elementName = this.GetElementName(kind);
        bool hasTimeUnits = (flags & AxisChildElements.TimeUnits) != 0;
        bool hasUnits = (flags & AxisChildElements.Units) != 0;
        bool visible = this.IsVisible();

        writer.WriteStartElement("c", elementName);
        this.WriteAxisId(writer);
        this.WriteScaling(writer, flags);
        // The delete flag is the inverse of visibility; hidden axes also skip shape and text
        // properties below.
        writer.WriteExplicitBoolElement("c", "delete", !visible);
        this.WriteAxisPosition(writer);

        if (majorGridlines != null)
            majorGridlines.Write(writer, "majorGridlines");
        if (minorGridlines != null)
            minorGridlines.Write(writer, "minorGridlines");
        if (axisTitle != null)
            axisTitle.WriteTitle(writer);

        // The number format comes from the series behind the tick label format.
        tickLabels.GetSeries().WriteNumberFormat(writer, false, false);

        this.WriteTickMark(writer, tickLabels.GetMajorTickMark(), "majorTickMark");
        this.WriteTickMark(writer, tickLabels.GetMinorTickMark(), "minorTickMark");

        string position;
        switch (tickLabels.GetPosition())
        {
            case TickLabelPosition.High:
                position = "high";
                break;
            case TickLabelPosition.Low:
                position = "low";
                break;
            case TickLabelPosition.NextToAxis:
                position = "nextTo";
                break;
            default:
                position = "none";
                break;
        }
        writer.WriteValElement("c", "tickLblPos", position);

        if (visible)
            format.GetFormat().WriteShapeProperties(writer, false);

        if (visible)
            tickLabels.GetFormat().WriteTextProperties(writer, "txPr", false, false);

        // crossAx carries the id GetAxisId computes for the crossing axis; reading skips this
        // element, since the same computation rebuilds it.
        writer.WriteCountValElement("c", "crossAx", crossAxis.GetAxisId());

        // A custom crossing writes crossesAt with its value; every other mode writes a named
        // value, with automatic written as autoZero.
        if ((flags & AxisChildElements.Crosses) != 0)
        {
            string crosses = null;
            double crossesAt = 0;

            switch (crossOptions.GetCrosses())
            {
                case AxisCrosses.Custom:
                    crossesAt = crossOptions.GetCrossesAt();
                    break;
                case AxisCrosses.Maximum:
                    crosses = "max";
                    break;
                case AxisCrosses.Minimum:
                    crosses = "min";
                    break;
                default:
                    crosses = "autoZero";
                    break;
            }

            if (crosses != null)
                writer.WriteValElement("c", "crosses", crosses);
            else
                writer.WriteDoubleValElement("c", "crossesAt", crossesAt);
        }
        if ((flags & AxisChildElements.CrossBetween) != 0)
        {
            bool between = crossOptions.GetCrossBetween();
            writer.WriteValElement("c", "crossBetween", between ? "between" : "midCat");
        }
        if ((flags & AxisChildElements.Auto) != 0)
        {
            writer.WriteExplicitBoolElement("c", "auto", this.GetOptions().GetCategoryType() == CategoryType.AutomaticScale);
        }
        // Label alignment and label offset are written as fixed values, and the reader skips both.
        if ((flags & AxisChildElements.LabelAlignment) != 0)
        {
            writer.WriteValElement("c", "lblAlgn", "ctr");
        }
        if ((flags & AxisChildElements.LabelOffset) != 0)
        {
            writer.WriteNumberValElement("c", "lblOffset", 100);
        }
        if ((flags & AxisChildElements.TickSkip) != 0)
        {
            // The tick label skip is written only when it is manual, and the tick mark skip only
            // when it differs from 1.
            if (!this.GetOptions().GetTickLabelSpacingIsAuto())
                writer.WriteNumberValElement("c", "tickLblSkip", this.GetOptions().GetTickLabelSpacing());
            if (this.GetOptions().GetTickMarkSpacing() != 1)
                writer.WriteNumberValElement("c", "tickMarkSkip", this.GetOptions().GetTickMarkSpacing());
        }

        // Date axes write time units and value and date axes write numeric units, each only when
        // not automatic, so a date axis with a manual major unit emits both majorUnit and
        // majorTimeUnit.
        if (hasTimeUnits && !this.GetOptions().GetBaseUnitIsAuto())
            this.WriteTimeUnit(writer, this.GetOptions().GetBaseUnit(), "baseTimeUnit");
        if (hasUnits && !this.GetOptions().GetMajorUnitIsAuto())
            writer.WriteDoubleValElement("c", "majorUnit", this.GetOptions().GetMajorUnit());
        if (hasTimeUnits && !this.GetOptions().GetMajorUnitIsAuto())
            this.WriteTimeUnit(writer, this.GetOptions().GetMajorUnitScale(), "majorTimeUnit");
        if (hasUnits && !this.GetOptions().GetMinorUnitIsAuto())
            writer.WriteDoubleValElement("c", "minorUnit", this.GetOptions().GetMinorUnit());
        if (hasTimeUnits && !this.GetOptions().GetMinorUnitIsAuto())
            this.WriteTimeUnit(writer, this.GetOptions().GetMinorUnitScale(), "minorTimeUnit");

        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the scaling child through ScalingReader, which calls the options setters without
    /// validation.
    /// </summary>
    private void ReadScaling(StyleElementReader reader)
    {
        ChartAxis.ScalingReader scalingReader = new ChartAxis.ScalingReader();
        scalingReader.Element = reader;
        scalingReader.Axis = this;
        scalingReader.Element.ReadElement(new SimpleCallback(scalingReader.ReadElement));
    }

    /// <summary>
    /// The log base is written only for value-axis elements with a logarithmic scale, the
    /// orientation always, and max and min only when the kind allows them and they are manual.
    /// </summary>
    private void WriteScaling(XmlPartWriter writer, AxisChildElements flags)
    {
        writer.WriteStartElement("c", "scaling");

        if ((flags & AxisChildElements.LogBase) != 0 && this.GetOptions().GetScaleType() == ScaleType.Logarithmic)
        {
            writer.WriteDoubleValElement("c", "logBase", this.GetOptions().GetLogBase());
        }

        writer.WriteValElement("c", "orientation", this.GetOptions().GetReversePlotOrder() ? "maxMin" : "minMax");

        if ((flags & AxisChildElements.MinMax) != 0)
        {
            if (!this.GetOptions().GetMaximumScaleIsAuto())
                writer.WriteDoubleValElement("c", "max", this.GetOptions().GetMaximumScale());
            if (!this.GetOptions().GetMinimumScaleIsAuto())
                writer.WriteDoubleValElement("c", "min", this.GetOptions().GetMinimumScale());
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A missing val attribute means cross; any value other than the four known ones is reported as
    /// corrupt.
    /// </summary>
    private TickMark ReadTickMark(StyleElementReader reader)
    {
        TickMark tickMark = TickMark.Cross;
        switch (((XmlPartReader)reader).ReadOptionalStringVal("cross"))
        {
            case "cross":
                tickMark = TickMark.Cross;
                break;
            case "in":
                tickMark = TickMark.Inside;
                break;
            case "none":
                tickMark = TickMark.None;
                break;
            case "out":
                tickMark = TickMark.Outside;
                break;
            default:
                reader.ThrowCorrupt();
                break;
        }
        return tickMark;
    }

    private void WriteTickMark(XmlPartWriter writer, TickMark tickMark, string elementName)
    {
        string value;
        switch (tickMark)
        {
            case TickMark.Cross:
                value = "cross";
                break;
            case TickMark.Inside:
                value = "in";
                break;
            case TickMark.None:
                value = "none";
                break;
            default:
                value = "out";
                break;
        }
        writer.WriteValElement("c", elementName, value);
    }

    /// <summary>
    /// A missing val attribute means days; values other than days, months or years are reported as
    /// corrupt.
    /// </summary>
    private TimeUnit ReadTimeUnit(StyleElementReader reader)
    {
        TimeUnit unit = TimeUnit.Days;
        switch (((XmlPartReader)reader).ReadOptionalStringVal("days"))
        {
            case "days":
                unit = TimeUnit.Days;
                break;
            case "months":
                unit = TimeUnit.Months;
                break;
            case "years":
                unit = TimeUnit.Years;
                break;
            default:
                reader.ThrowCorrupt();
                break;
        }
        return unit;
    }

    /// <summary>
    /// Any unit other than Days or Months is written as years.
    /// </summary>
    private void WriteTimeUnit(XmlPartWriter writer, TimeUnit unit, string elementName)
    {
        string value;
        switch (unit)
        {
            case TimeUnit.Days:
                value = "days";
                break;
            case TimeUnit.Months:
                value = "months";
                break;
            default:
                value = "years";
                break;
        }
        writer.WriteValElement("c", elementName, value);
    }

    internal void WriteAxisId(XmlPartWriter writer)
    {
        writer.WriteCountValElement("c", "axId", this.GetAxisId());
    }

    private void WriteAxisPosition(XmlPartWriter writer)
    {
        string position;
        switch (this.GetAxisPosition())
        {
            case AxisSide.Left:
                position = "l";
                break;
            case AxisSide.Top:
                position = "t";
                break;
            case AxisSide.Right:
                position = "r";
                break;
            default:
                position = "b";
                break;
        }
        writer.WriteValElement("c", "axPos", position);
    }

    /// <summary>
    /// Starts from flags common to all kinds and adds the optional children each element kind may
    /// carry: only ValAx gets LogBase and CrossBetween, only DateAx gets TimeUnits, and CatAx and
    /// SerAx get TickSkip.
    /// </summary>
    internal AxisChildElements GetElementFlags(AxisElementKind kind)
    {
        AxisChildElements flags = AxisChildElements.윛 | AxisChildElements.쟐 | AxisChildElements.짯;
        switch (kind)
        {
            case AxisElementKind.CatAx:
                flags |= AxisChildElements.Auto | AxisChildElements.Crosses | AxisChildElements.LabelAlignment | AxisChildElements.LabelOffset | AxisChildElements.왦 | AxisChildElements.TickSkip;
                break;
            case AxisElementKind.DateAx:
                flags |= AxisChildElements.Auto | AxisChildElements.Crosses | AxisChildElements.LabelOffset | AxisChildElements.Units | AxisChildElements.MinMax | AxisChildElements.TimeUnits;
                break;
            case AxisElementKind.SerAx:
                flags |= AxisChildElements.TickSkip;
                break;
            case AxisElementKind.ValAx:
                flags |= AxisChildElements.Crosses | AxisChildElements.CrossBetween | AxisChildElements.숨 | AxisChildElements.LogBase | AxisChildElements.Units | AxisChildElements.MinMax;
                break;
        }
        return flags;
    }

    /// <summary>
    /// Value and series axes map directly; a category axis maps by its options kind, so value
    /// options under a scatter or bubble type give valAx and time-scale options give dateAx.
    /// </summary>
    internal AxisElementKind GetElementKind()
    {
        switch (this.Type)
        {
            case AxisType.Value:
                return AxisElementKind.ValAx;
            case AxisType.Series:
                return AxisElementKind.SerAx;
        }

        switch (this.GetOptions().GetKind())
        {
            case AxisScaleKind.Value:
                return AxisElementKind.ValAx;
            case AxisScaleKind.TimeCategory:
                return AxisElementKind.DateAx;
            default:
                return AxisElementKind.CatAx;
        }
    }

    /// <summary>
    /// Unrecognized names, valAx included, are treated as value axes.
    /// </summary>
    internal static AxisElementKind ParseElementKind(string elementName)
    {
        switch (elementName)
        {
            case "catAx": return AxisElementKind.CatAx;
            case "dateAx": return AxisElementKind.DateAx;
            case "serAx": return AxisElementKind.SerAx;
            default: return AxisElementKind.ValAx;
        }
    }

    private string GetElementName(AxisElementKind kind)
    {
        switch (kind)
        {
            case AxisElementKind.CatAx:
                return "catAx";
            case AxisElementKind.DateAx:
                return "dateAx";
            case AxisElementKind.SerAx:
                return "serAx";
            default:
                return "valAx";
        }
    }

    /// <summary>
    /// Example: group index 1 and a type whose numeric value is 2 give 1 * 3 + 2 = 5; as long as
    /// type values stay below 3, ids from different groups never collide.
    /// </summary>
    private int GetAxisId()
    {
        return this.GetAxisGroupIndex() * 3 + (int)Type;
    }

    /// <summary>
    /// Starts from whether the crossing axis crosses at its maximum and flips that when the
    /// crossing axis is reversed, then picks right or left for vertical axes and top or bottom
    /// otherwise. Example: a vertical axis whose crossing axis crosses at the maximum in reversed
    /// order resolves to Left.
    /// </summary>
    private AxisSide GetAxisPosition()
    {
        ChartAxis.AxisOptions crossOptions = this.GetCrossingAxis().GetOptions();
        bool atMaximum = crossOptions.GetCrosses() == AxisCrosses.Maximum;
        if (crossOptions.GetReversePlotOrder())
            atMaximum = !atMaximum;

        if (this.IsVertical())
            return atMaximum ? AxisSide.Right : AxisSide.Left;
        else if (atMaximum)
            return AxisSide.Top;
        else
            return AxisSide.Bottom;
    }

    /// <summary>
    /// Writes the Axis record with the type and 16 zero bytes. Between the begin and end markers
    /// follow the options range record, the tick record, an AxisLine header plus format for the
    /// axis line and for each present gridline, and in right-angle 3-D views the back wall for a
    /// category axis or the floor for a value axis.
    /// </summary>
    internal void SaveRecords(BiffRecordStream writer)
    {
        writer.BeginRecord(BiffRecordStream.RecordType.Axis);
        ((BiffStreamBase)writer).WriteUInt16((int)this.Type);
        ((BiffStreamBase)writer).WriteZeros(16);
        writer.EndRecord();
        writer.WriteBegin();

        this.GetOptions().Save(writer);
        tickLabels.Save(writer);

        this.WriteLinesHeader(writer, AxisLineKind.AxisLine);
        format.WriteBiff(writer);

        if (majorGridlines != null)
        {
            this.WriteLinesHeader(writer, AxisLineKind.MajorGridlines);
            majorGridlines.WriteBiff(writer);
        }

        if (minorGridlines != null)
        {
            this.WriteLinesHeader(writer, AxisLineKind.MinorGridlines);
            minorGridlines.WriteBiff(writer);
        }

        if (this.IsView3DRightAngle())
        {
            switch (this.Type)
            {
                case AxisType.Category:
                    this.WriteLinesHeader(writer, AxisLineKind.WallsAndFloor);
                    this.GetChart().GetBackWall().GetFormat().Write(writer);
                    break;
                case AxisType.Value:
                    this.WriteLinesHeader(writer, AxisLineKind.WallsAndFloor);
                    this.GetChart().GetFloor().GetFormat().Write(writer);
                    break;
            }
        }

        writer.WriteEnd();
    }

    /// <summary>
    /// Chooses the text link target from the axis type; any type other than value or series counts
    /// as category.
    /// </summary>
    internal void SaveTitle(BiffRecordStream writer)
    {
        if (axisTitle != null)
        {
            TextLinkTarget kind;
            switch (this.Type)
            {
                case AxisType.Value:
                    kind = TextLinkTarget.ValueAxisTitle;
                    break;
                case AxisType.Series:
                    kind = TextLinkTarget.SeriesAxisTitle;
                    break;
                default:
                    kind = TextLinkTarget.CategoryAxisTitle;
                    break;
            }
            axisTitle.GetFormat().WriteBiff(writer, kind, 0, 0);
        }
    }

    /// <summary>
    /// Confirms the chart is readable; when the requested value is automatic it also fires a chart
    /// change before the caller reads the stored value.
    /// </summary>
    private void CheckRead(bool isAuto)
    {
        this.GetChart().CheckReadable();
        if (isAuto)
            this.GetChart().FireChanged(ChartRefreshReason.뽔);
    }

    private void CheckWrite()
    {
        this.GetChart().CheckWritable();
    }

    private void OnChanged(ChartChangeKind change, ModifyTypeInternal flags)
    {
        this.GetChart().NotifyChanged(change, flags);
    }

    /// <summary>
    /// With setDefaults a new title gets default label settings and its deleted flag set; with
    /// initialize it also gets a bold font and the rotation for the axis direction. An existing
    /// title is returned unchanged.
    /// </summary>
    private ChartAxis.AxisTitleElement EnsureTitle(bool setDefaults, bool initialize)
    {
        if (axisTitle == null)
        {
            DataLabelFormat titleFormat = new DataLabelFormat(this.GetChart());
            axisTitle = this.CreateTitle(titleFormat);
            if (setDefaults)
            {
                titleFormat.SetDefaults(false);
                titleFormat.SetDeleted(true);
            }
            if (initialize)
            {
                axisTitle.EnsureFont();
                axisTitle.ApplyOrientation();
            }
        }
        return axisTitle;
    }

    /// <summary>
    /// Destroys the title against the chart's sheet and clears the field; does nothing when there
    /// is no title.
    /// </summary>
    private void RemoveTitle()
    {
        if (axisTitle != null)
        {
            axisTitle.Destroy(this.GetChart().GetSheet());
            axisTitle = null;
        }
    }

    /// <summary>
    /// The AxisLine record holds only the line kind as a 16-bit value, telling the reader which
    /// format follows.
    /// </summary>
    private void WriteLinesHeader(BiffRecordStream writer, AxisLineKind which)
    {
        writer.BeginRecord(BiffRecordStream.RecordType.AxisLine);
        ((BiffStreamBase)writer).WriteUInt16((int)which);
        writer.EndRecord();
    }

    /// <summary>
    /// The tick label set looks up the chart through this axis, so owner is assigned first; the
    /// subclass constructors create the options after this runs.
    /// </summary>
    internal ChartAxis(ChartAxisGroup owner)
    {
        this.owner = owner;
        this.tickLabels = new ChartAxis.TickLabelSet(this);
        this.format = new LinesFormat(this.owner.GetChart());
    }

    /// <summary>
    /// Category axis that holds time-category options permanently, and value options only while the
    /// chart type is scatter or bubble.
    /// </summary>
    internal class CategoryAxis : ChartAxis
    {
        private ChartAxis.AxisOptions.CategoryAxisOptions.TimeCategoryOptions categoryOptions;
        private ChartAxis.AxisOptions.ValueAxisOptions valueOptions;

        internal override ChartAxis.AxisOptions GetOptions()
        {
            // Value options win whenever they exist, so every property and writer sees value-scale
            // behaviour for scatter and bubble charts.
            if (valueOptions != null)
                return valueOptions;
            return categoryOptions;
        }

        public override AxisType Type
        {
            get { return AxisType.Category; }
        }

        internal override void Detach(Worksheet context)
        {
            base.Detach(context);
            this.ReleaseCategoryOptions();
            this.ReleaseValueOptions();
        }

        /// <summary>
        /// Value options follow the source's presence, while category options are always copied.
        /// </summary>
        internal void CopyFrom(ChartAxis.CategoryAxis source, FormulaCore.CopyContext context)
        {
            base.CopyFrom(source, context);
            if (source.valueOptions != null)
            {
                this.EnsureValueOptions(false);
                valueOptions.CopyFrom(source.valueOptions);
            }
            else
                this.ReleaseValueOptions();
            categoryOptions.CopyFrom(source.categoryOptions);
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            valueOptions = null;
            categoryOptions.SetDefaults();
        }

        /// <summary>
        /// Value options must be created or released before the base runs, because the base applies
        /// crossing and options rules through GetOptions. Existing value options are kept without a
        /// reset while the type stays scatter or bubble.
        /// </summary>
        internal override void ApplyChartType(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    this.EnsureValueOptions(true);
                    break;
                default:
                    this.ReleaseValueOptions();
                    break;
            }
            base.ApplyChartType(chartType);
        }

        /// <summary>
        /// reset applies value defaults only to a newly created object; an existing one is returned
        /// unchanged.
        /// </summary>
        internal override ChartAxis.AxisOptions EnsureValueOptions(bool reset)
        {
            if (valueOptions == null)
            {
                valueOptions = new ChartAxis.AxisOptions.ValueAxisOptions(this);
                if (reset)
                    valueOptions.SetDefaults();
            }
            return valueOptions;
        }

        private void ReleaseCategoryOptions()
        {
            if (categoryOptions != null)
            {
                categoryOptions.Detach();
                categoryOptions = null;
            }
        }

        private void ReleaseValueOptions()
        {
            if (valueOptions != null)
            {
                valueOptions.Detach();
                valueOptions = null;
            }
        }

        internal CategoryAxis(ChartAxisGroup owner)
            : base(owner)
        {
            categoryOptions = new ChartAxis.AxisOptions.CategoryAxisOptions.TimeCategoryOptions(this);
        }
    }

    /// <summary>
    /// Value axis with one value options object for its whole life, until Detach releases it.
    /// </summary>
    internal class ValueAxis : ChartAxis
    {
        private ChartAxis.AxisOptions.ValueAxisOptions options;

        internal override ChartAxis.AxisOptions GetOptions()
        {
            return options;
        }

        public override AxisType Type
        {
            get { return AxisType.Value; }
        }

        internal override void Detach(Worksheet context)
        {
            base.Detach(context);
            this.ReleaseOptions();
        }

        internal void CopyFrom(ChartAxis.ValueAxis source, FormulaCore.CopyContext context)
        {
            base.CopyFrom(source, context);
            options.CopyFrom(source.options);
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            options.SetDefaults();
        }

        /// <summary>
        /// Options always exist here, so reset is ignored.
        /// </summary>
        internal override ChartAxis.AxisOptions EnsureValueOptions(bool reset)
        {
            return options;
        }

        private void ReleaseOptions()
        {
            if (options != null)
            {
                options.Detach();
                options = null;
            }
        }

        internal ValueAxis(ChartAxisGroup owner)
            : base(owner)
        {
            options = new ChartAxis.AxisOptions.ValueAxisOptions(this);
        }
    }

    /// <summary>
    /// Series axis using plain category options, so time, scale-bound and crossing settings throw
    /// on it.
    /// </summary>
    internal class SeriesAxis : ChartAxis
    {
        private ChartAxis.AxisOptions.CategoryAxisOptions options;

        internal override ChartAxis.AxisOptions GetOptions()
        {
            return options;
        }

        public override AxisType Type
        {
            get { return AxisType.Series; }
        }

        internal override void Detach(Worksheet context)
        {
            base.Detach(context);
            this.ReleaseOptions();
        }

        internal void CopyFrom(ChartAxis.SeriesAxis source, FormulaCore.CopyContext context)
        {
            base.CopyFrom(source, context);
            options.CopyFrom(source.options);
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            options.SetDefaults();
        }

        private void ReleaseOptions()
        {
            if (options != null)
            {
                options.Detach();
                options = null;
            }
        }

        internal SeriesAxis(ChartAxisGroup owner)
            : base(owner)
        {
            options = new ChartAxis.AxisOptions.CategoryAxisOptions(this);
        }
    }

    /// <summary>
    /// State shared by all options: crossing mode, crossing value and plot direction. Subclasses
    /// override the settings their axis supports.
    /// </summary>
    internal abstract class AxisOptions
    {
        private ChartAxis axis;
        /// <summary>
        /// Only time-category and value options expose these through GetCrosses and SetCrosses; the
        /// fields live here so CopyFrom and SetDefaults handle them in one place.
        /// </summary>
        private AxisCrosses crosses;
        private double crossesAt;
        private bool reversePlotOrder;

        internal abstract double GetCategoryOffset();

        internal abstract AxisScaleKind GetKind();

        internal abstract void ApplyChartType(ChartType chartType);

        internal abstract void Save(BiffRecordStream writer);

        internal int GetAxisGroupIndex()
        {
            return axis.GetAxisGroupIndex();
        }

        internal AxisType GetAxisType()
        {
            return axis.Type;
        }

        internal virtual TimeUnit GetBaseUnit() { ChartHelper.ThrowInvalidForAxisType(); return TimeUnit.Days; }
        internal virtual void SetBaseUnit(TimeUnit value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual bool GetBaseUnitIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetBaseUnitIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual CategoryType GetCategoryType() { ChartHelper.ThrowInvalidForAxisType(); return CategoryType.AutomaticScale; }
        internal virtual void SetCategoryType(CategoryType value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal ChartImpl GetChart()
        {
            return axis.GetChart();
        }

        internal ChartGroup.ChartGroupCollection GetChartGroups()
        {
            return axis.GetChartGroups();
        }

        internal ChartImpl.ChartTypeState.AxisUsage GetAxisUsage()
        {
            return axis.GetAxisUsage();
        }

        internal ChartLayout.AxisGroup2 GetAxisGroup(bool create)
        {
            return axis.GetAxisGroup(create);
        }

        internal virtual bool GetAxisBetweenCategories() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetAxisBetweenCategories(bool value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual AxisCrosses GetCrosses() { ChartHelper.ThrowInvalidForAxisType(); return AxisCrosses.Automatic; }
        internal virtual void SetCrosses(AxisCrosses value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual double GetCrossesAt() { ChartHelper.ThrowInvalidForAxisType(); return 0; }

        internal bool IsView3DRightAngle()
        {
            return axis.IsView3DRightAngle();
        }

        internal virtual bool IsValueScale()
        {
            return false;
        }

        /// <summary>
        /// The default comes from the axis group for this axis type; value options substitute the
        /// chart's percent format for 100% stacked layouts.
        /// </summary>
        internal virtual NumberFormat GetDefaultNumberFormat()
        {
            return this.GetAxisGroup(false).GetNumberFormat(this.GetAxisType());
        }

        internal virtual double GetLogBase() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual void SetLogBase(double value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual double GetMajorUnit() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual bool GetMajorUnitIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetMajorUnitIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual TimeUnit GetMajorUnitScale() { ChartHelper.ThrowInvalidForAxisType(); return TimeUnit.Days; }
        internal virtual void SetMajorUnitScale(TimeUnit value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual double GetMaximumScale() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual bool GetMaximumScaleIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetMaximumScaleIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual double GetMinimumScale() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual bool GetMinimumScaleIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetMinimumScaleIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual double GetMinorUnit() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual bool GetMinorUnitIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetMinorUnitIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual TimeUnit GetMinorUnitScale() { ChartHelper.ThrowInvalidForAxisType(); return TimeUnit.Days; }
        internal virtual void SetMinorUnitScale(TimeUnit value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual bool GetReversePlotOrder()
        {
            return reversePlotOrder;
        }

        internal virtual void SetReversePlotOrder(bool value)
        {
            reversePlotOrder = value;
        }

        internal virtual ScaleType GetScaleType() { ChartHelper.ThrowInvalidForAxisType(); return ScaleType.Linear; }
        internal virtual void SetScaleType(ScaleType value) { ChartHelper.ThrowInvalidForAxisType(); }

        internal virtual int GetTickLabelSpacing() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual void SetTickLabelSpacing(int value) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual bool GetTickLabelSpacingIsAuto() { ChartHelper.ThrowInvalidForAxisType(); return false; }
        internal virtual void SetTickLabelSpacingIsAuto(bool value) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual int GetTickMarkSpacing() { ChartHelper.ThrowInvalidForAxisType(); return 0; }
        internal virtual void SetTickMarkSpacing(int value) { ChartHelper.ThrowInvalidForAxisType(); }

        /// <summary>
        /// Copies only the shared fields; subclass overloads call this first and then copy their
        /// own.
        /// </summary>
        internal void CopyFrom(ChartAxis.AxisOptions source)
        {
            crossesAt = source.crossesAt;
            crosses = source.crosses;
            reversePlotOrder = source.reversePlotOrder;
        }

        internal virtual void Detach()
        {
            axis = null;
        }

        /// <summary>
        /// Defaults to automatic crossing at 0 with no reversal; category options then set
        /// crossesAt to 1, and time-category options set it back to 0.
        /// </summary>
        internal virtual void SetDefaults()
        {
            crossesAt = 0;
            crosses = AxisCrosses.Automatic;
            reversePlotOrder = false;
        }

        /// <summary>
        /// BIFF loading hooks: the Read*Range methods fill raw values from their record, and
        /// AdjustLoaded converts them once the chart group is known; the base versions do nothing,
        /// so each options class handles only its own record.
        /// </summary>
        internal virtual void AdjustLoaded(ChartGroup group)
        {
        }

        internal virtual void ReadCategoryRange(BiffRecordStream reader)
        {
        }

        internal virtual void ReadDateRange(BiffRecordStream reader)
        {
        }

        internal virtual void ReadValueRange(BiffRecordStream reader)
        {
        }

        /// <summary>
        /// The base throws; plain category options ignore the request, and time-category options
        /// implement it.
        /// </summary>
        internal virtual void ApplyCategoryType(CategoryType categoryType)
        {
            ChartHelper.ThrowInvalidForAxisType();
        }

        internal virtual void SetCrossesAt(double value, bool validate) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual void SetMajorUnit(double value, bool validate) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual void SetMaximumScale(double value, bool validate) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual void SetMinimumScale(double value, bool validate) { ChartHelper.ThrowInvalidForAxisType(); }
        internal virtual void SetMinorUnit(double value, bool validate) { ChartHelper.ThrowInvalidForAxisType(); }

        /// <summary>
        /// The base reports no between-categories crossing and ignores the setter; only
        /// time-category options read and store it.
        /// </summary>
        internal virtual bool GetCrossBetween()
        {
            return false;
        }

        internal virtual void SetCrossBetween(bool value)
        {
        }

        internal AxisOptions(ChartAxis axis)
        {
            this.axis = axis;
        }

        /// <summary>
        /// Options for category and series axes: tick label and tick mark spacing and the
        /// between-categories flag, saved in the CatSerRange record.
        /// </summary>
        internal class CategoryAxisOptions : ChartAxis.AxisOptions
        {
            private int tickLabelSpacing;
            private int tickMarkSpacing;
            private bool tickLabelSpacingIsAuto;
            /// <summary>
            /// True places the crossing between categories; GetCategoryOffset turns it into a
            /// half-category offset.
            /// </summary>
            private bool crossBetween;

            internal override int GetTickLabelSpacing()
            {
                return tickLabelSpacing;
            }

            internal override void SetTickLabelSpacing(int value)
            {
                ChartHelper.CheckRange(value, 1, int.MaxValue - 1, "TickLabelSpacing");
                tickLabelSpacing = value;
                tickLabelSpacingIsAuto = false;
            }

            internal override bool GetTickLabelSpacingIsAuto()
            {
                return tickLabelSpacingIsAuto;
            }

            internal override void SetTickLabelSpacingIsAuto(bool value)
            {
                tickLabelSpacingIsAuto = value;
            }

            internal override int GetTickMarkSpacing()
            {
                return tickMarkSpacing;
            }

            internal override void SetTickMarkSpacing(int value)
            {
                ChartHelper.CheckRange(value, 1, int.MaxValue - 1, "TickMarkSpacing");
                tickMarkSpacing = value;
            }

            /// <summary>
            /// Example: with crossBetween true the offset is 0.5, otherwise 0.
            /// </summary>
            internal override double GetCategoryOffset()
            {
                if (!crossBetween)
                    return 0;
                return 0.5;
            }

            internal override AxisScaleKind GetKind()
            {
                return AxisScaleKind.Category;
            }

            internal override void Detach()
            {
                base.Detach();
            }

            internal void CopyFrom(ChartAxis.AxisOptions.CategoryAxisOptions source)
            {
                base.CopyFrom(source);
                tickLabelSpacingIsAuto = source.tickLabelSpacingIsAuto;
                crossBetween = source.crossBetween;
                tickLabelSpacing = source.tickLabelSpacing;
                tickMarkSpacing = source.tickMarkSpacing;
            }

            /// <summary>
            /// Defaults: cross at category 1, label and tick spacing of 1, automatic label spacing,
            /// and crossing between categories.
            /// </summary>
            internal override void SetDefaults()
            {
                base.SetDefaults();
                crossesAt = 1.0;
                tickLabelSpacing = 1;
                tickMarkSpacing = 1;
                tickLabelSpacingIsAuto = true;
                crossBetween = true;
            }

            internal override void ApplyChartType(ChartType chartType)
            {
            }

            /// <summary>
            /// In right-angle 3-D views a loaded crossing is reset to automatic at category 1,
            /// matching Save, which never writes the maximum flag in that view.
            /// </summary>
            internal override void AdjustLoaded(ChartGroup group)
            {
                if (this.IsView3DRightAngle())
                {
                    crossesAt = 1.0;
                    crosses = AxisCrosses.Automatic;
                }
            }

            /// <summary>
            /// Reads the CatSerRange fields in the order Save writes them. A label spacing of 1 is
            /// taken as automatic; option bit 1 means between categories, bit 2 crossing at the
            /// maximum and bit 4 reversed order. A clear bit 2 leaves crosses unchanged.
            /// </summary>
            internal override void ReadCategoryRange(BiffRecordStream reader)
            {
                crossesAt = ((BiffStreamBase)reader).ReadUInt16();
                tickLabelSpacing = ((BiffStreamBase)reader).ReadUInt16();
                tickLabelSpacingIsAuto = tickLabelSpacing == 1;
                tickMarkSpacing = ((BiffStreamBase)reader).ReadUInt16();
                ushort options = ((BiffStreamBase)reader).ReadUInt16();
                crossBetween = (options & 1) != 0;
                if ((options & 2) != 0)
                    crosses = AxisCrosses.Maximum;
                reversePlotOrder = (options & 4) != 0;
            }

            /// <summary>
            /// Numeric fields pass through ClampToChartLimit before being written as 16-bit values,
            /// and the maximum flag is dropped in right-angle 3-D views.
            /// </summary>
            internal override void Save(BiffRecordStream writer)
            {
                writer.BeginRecord(BiffRecordStream.RecordType.CatSerRange);

                bool rightAngle = this.IsView3DRightAngle();
                bool crossesAtMaximum = false;

                if (crosses == AxisCrosses.Maximum)
                    crossesAtMaximum = !rightAngle;

                ((BiffStreamBase)writer).WriteUInt16(ChartHelper.ClampToChartLimit(crossesAt));
                ((BiffStreamBase)writer).WriteUInt16(ChartHelper.ClampToChartLimit((double)tickLabelSpacing));
                ((BiffStreamBase)writer).WriteUInt16(ChartHelper.ClampToChartLimit((double)tickMarkSpacing));
                ushort options = 0;
                if (crossBetween) options |= 1;
                if (crossesAtMaximum) options |= 2;
                if (reversePlotOrder) options |= 4;
                ((BiffStreamBase)writer).WriteUInt16((int)options);

                writer.EndRecord();
            }

            /// <summary>
            /// Category types do not apply to plain category options, so the request is ignored.
            /// </summary>
            internal override void ApplyCategoryType(CategoryType categoryType)
            {
            }

            internal CategoryAxisOptions(ChartAxis axis)
                : base(axis)
            {
            }

            /// <summary>
            /// Options for a category axis that may show a time scale: bounds, units and time units
            /// with their auto flags, plus the category type. They are saved in an AxcExt record
            /// after the base CatSerRange record.
            /// </summary>
            internal class TimeCategoryOptions : ChartAxis.AxisOptions.CategoryAxisOptions
            {
                private double minimumScale;
                private double maximumScale;
                private double majorUnit;
                private double minorUnit;
                private TimeUnit majorUnitScale;
                private TimeUnit minorUnitScale;
                private TimeUnit baseUnit;
                private bool minimumScaleIsAuto;
                private bool maximumScaleIsAuto;
                private bool majorUnitIsAuto;
                private bool minorUnitIsAuto;
                private bool baseUnitIsAuto;
                /// <summary>
                /// When autoCategoryType is set, IsTimeScale recomputes timeScale from the axis
                /// group; when it is clear, timeScale holds the explicit choice.
                /// </summary>
                private bool autoCategoryType;
                private bool timeScale;

                internal override TimeUnit GetBaseUnit()
                {
                    return baseUnit;
                }

                internal override void SetBaseUnit(TimeUnit value)
                {
                    baseUnit = value;
                    baseUnitIsAuto = false;
                }

                internal override bool GetBaseUnitIsAuto()
                {
                    return baseUnitIsAuto;
                }

                internal override void SetBaseUnitIsAuto(bool value)
                {
                    baseUnitIsAuto = value;
                    if (value)
                        baseUnit = TimeUnit.Days;
                }

                /// <summary>
                /// Automatic takes precedence over timeScale, which IsTimeScale may have refreshed.
                /// </summary>
                internal override CategoryType GetCategoryType()
                {
                    if (autoCategoryType)
                        return CategoryType.AutomaticScale;
                    else if (timeScale)
                        return CategoryType.TimeScale;
                    else
                        return CategoryType.CategoryScale;
                }

                internal override void SetCategoryType(CategoryType value)
                {
                    this.ApplyCategoryType(value);
                }

                internal override bool GetAxisBetweenCategories()
                {
                    return crossBetween;
                }

                /// <summary>
                /// Ignored unless the axis group reports clean category data.
                /// </summary>
                internal override void SetAxisBetweenCategories(bool value)
                {
                    if (this.GetAxisGroup(false).IsCategoryDataClean())
                        this.SetCrossBetween(value);
                }

                internal override AxisCrosses GetCrosses()
                {
                    return crosses;
                }

                internal override void SetCrosses(AxisCrosses value)
                {
                    crosses = value;
                }

                internal override double GetCrossesAt()
                {
                    return crossesAt;
                }

                internal override double GetMajorUnit()
                {
                    return majorUnit;
                }

                internal override bool GetMajorUnitIsAuto()
                {
                    return majorUnitIsAuto;
                }

                internal override void SetMajorUnitIsAuto(bool value)
                {
                    majorUnitIsAuto = value;
                    if (value)
                    {
                        majorUnitScale = TimeUnit.Days;
                        majorUnit = 1;
                    }
                }

                internal override TimeUnit GetMajorUnitScale()
                {
                    return majorUnitScale;
                }

                internal override void SetMajorUnitScale(TimeUnit value)
                {
                    majorUnitScale = value;
                    majorUnitIsAuto = false;
                }

                internal override double GetMaximumScale()
                {
                    return maximumScale;
                }

                internal override bool GetMaximumScaleIsAuto()
                {
                    return maximumScaleIsAuto;
                }

                internal override void SetMaximumScaleIsAuto(bool value)
                {
                    maximumScaleIsAuto = value;
                }

                internal override double GetMinimumScale()
                {
                    return minimumScale;
                }

                internal override bool GetMinimumScaleIsAuto()
                {
                    return minimumScaleIsAuto;
                }

                internal override void SetMinimumScaleIsAuto(bool value)
                {
                    minimumScaleIsAuto = value;
                }

                internal override double GetMinorUnit()
                {
                    return minorUnit;
                }

                internal override bool GetMinorUnitIsAuto()
                {
                    return minorUnitIsAuto;
                }

                internal override void SetMinorUnitIsAuto(bool value)
                {
                    minorUnitIsAuto = value;
                    if (value)
                    {
                        minorUnitScale = TimeUnit.Days;
                        minorUnit = 1;
                    }
                }

                internal override TimeUnit GetMinorUnitScale()
                {
                    return minorUnitScale;
                }

                internal override void SetMinorUnitScale(TimeUnit value)
                {
                    minorUnitScale = value;
                    minorUnitIsAuto = false;
                }

                /// <summary>
                /// Reports TimeCategory only while IsTimeScale holds, and otherwise the plain
                /// category kind.
                /// </summary>
                internal override AxisScaleKind GetKind()
                {
                    if (this.IsTimeScale())
                        return AxisScaleKind.TimeCategory;
                    return base.GetKind();
                }

                internal override void Detach()
                {
                    base.Detach();
                }

                internal void CopyFrom(ChartAxis.AxisOptions.CategoryAxisOptions.TimeCategoryOptions source)
                {
                    base.CopyFrom(source);
                    baseUnitIsAuto = source.baseUnitIsAuto;
                    baseUnit = source.baseUnit;
                    autoCategoryType = source.autoCategoryType;
                    majorUnitIsAuto = source.majorUnitIsAuto;
                    maximumScaleIsAuto = source.maximumScaleIsAuto;
                    minimumScaleIsAuto = source.minimumScaleIsAuto;
                    minorUnitIsAuto = source.minorUnitIsAuto;
                    timeScale = source.timeScale;
                    majorUnit = source.majorUnit;
                    majorUnitScale = source.majorUnitScale;
                    maximumScale = source.maximumScale;
                    minimumScale = source.minimumScale;
                    minorUnit = source.minorUnit;
                    minorUnitScale = source.minorUnitScale;
                }

                /// <summary>
                /// Applies the category defaults first, then sets crossesAt back to 0, overriding
                /// the 1 set there; every auto flag, the category type included, starts true.
                /// </summary>
                internal override void SetDefaults()
                {
                    base.SetDefaults();
                    minimumScale = 0.0;
                    maximumScale = 0.0;
                    majorUnit = 1.0;
                    majorUnitScale = TimeUnit.Days;
                    minorUnit = 1.0;
                    minorUnitScale = TimeUnit.Days;
                    baseUnit = TimeUnit.Days;
                    crossesAt = 0.0;
                    minimumScaleIsAuto = maximumScaleIsAuto = majorUnitIsAuto = minorUnitIsAuto = baseUnitIsAuto = autoCategoryType = true;
                    timeScale = false;
                }

                /// <summary>
                /// Surface charts force the automatic category type and clear the time scale.
                /// </summary>
                internal override void ApplyChartType(ChartType chartType)
                {
                    base.ApplyChartType(chartType);
                    switch (chartType)
                    {
                        case ChartType.Surface:
                        case ChartType.SurfaceTopView:
                        case ChartType.SurfaceTopViewWireframe:
                        case ChartType.SurfaceWireframe:
                            autoCategoryType = true;
                            timeScale = false;
                            break;
                    }
                }

                /// <summary>
                /// Turns month or year offsets read from the record back into date serials for
                /// manual bounds and for a custom crossing value; values in Days and automatic
                /// values stay as read.
                /// </summary>
                internal override void AdjustLoaded(ChartGroup group)
                {
                    base.AdjustLoaded(group);
                    minimumScale = this.FromUnitValue(baseUnit, minimumScale, minimumScaleIsAuto);
                    maximumScale = this.FromUnitValue(baseUnit, maximumScale, maximumScaleIsAuto);
                    crossesAt = this.FromUnitValue(baseUnit, crossesAt, crosses != AxisCrosses.Custom);
                }

                /// <summary>
                /// Reads the AxcExt fields in Save's order. Bit 64 is consulted only while crosses
                /// is still Automatic, so a Maximum already set from the category range record is
                /// kept; bit 128 restores the automatic category type.
                /// </summary>
                internal override void ReadDateRange(BiffRecordStream reader)
                {
                    minimumScale = ((BiffStreamBase)reader).ReadUInt16();
                    maximumScale = ((BiffStreamBase)reader).ReadUInt16();
                    majorUnit = ((BiffStreamBase)reader).ReadUInt16();
                    majorUnitScale = (TimeUnit)((BiffStreamBase)reader).ReadUInt16();
                    minorUnit = ((BiffStreamBase)reader).ReadUInt16();
                    minorUnitScale = (TimeUnit)((BiffStreamBase)reader).ReadUInt16();
                    baseUnit = (TimeUnit)((BiffStreamBase)reader).ReadUInt16();
                    crossesAt = ((BiffStreamBase)reader).ReadUInt16();

                    ushort options = ((BiffStreamBase)reader).ReadUInt16();
                    minimumScaleIsAuto = (options & 1) != 0;
                    maximumScaleIsAuto = (options & 2) != 0;
                    majorUnitIsAuto = (options & 4) != 0;
                    minorUnitIsAuto = (options & 8) != 0;
                    timeScale = (options & 16) != 0;
                    baseUnitIsAuto = (options & 32) != 0;
                    if (crosses == AxisCrosses.Automatic)
                    {
                        if ((options & 64) != 0)
                            crosses = AxisCrosses.Automatic;
                        else
                            crosses = AxisCrosses.Custom;
                    }
                    autoCategoryType = (options & 128) != 0;
                }

                /// <summary>
                /// Bounds and the crossing value go through ToUnitValue, and they and the units are
                /// cast to 16-bit unsigned values. The crossing counts as automatic unless it is
                /// custom outside a right-angle 3-D view.
                /// </summary>
                internal override void Save(BiffRecordStream writer)
                {
                    base.Save(writer);
                    writer.BeginRecord(BiffRecordStream.RecordType.AxcExt);

                    bool rightAngle = base.IsView3DRightAngle();
                    bool autoCrossesAt = true;
                    if (crosses == AxisCrosses.Custom && !rightAngle)
                        autoCrossesAt = false;

                    ((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.ToUnitValue(baseUnit, minimumScale));
                    ((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.ToUnitValue(baseUnit, maximumScale));
                    ((BiffStreamBase)writer).WriteUInt16((int)(ushort)majorUnit);
                    ((BiffStreamBase)writer).WriteUInt16((int)majorUnitScale);
                    ((BiffStreamBase)writer).WriteUInt16((int)(ushort)minorUnit);
                    ((BiffStreamBase)writer).WriteUInt16((int)minorUnitScale);
                    ((BiffStreamBase)writer).WriteUInt16((int)baseUnit);
                    ((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.ToUnitValue(baseUnit, crossesAt));

                    ushort options = 0;
                    if (minimumScaleIsAuto)
                        options |= 1;
                    if (maximumScaleIsAuto)
                        options |= 2;
                    if (majorUnitIsAuto)
                        options |= 4;
                    if (minorUnitIsAuto)
                        options |= 8;
                    if (timeScale)
                        options |= 16;
                    if (baseUnitIsAuto)
                        options |= 32;
                    if (autoCrossesAt)
                        options |= 64;
                    if (autoCategoryType)
                        options |= 128;

                    ((BiffStreamBase)writer).WriteUInt16((int)options);

                    writer.EndRecord();
                }

                /// <summary>
                /// Fills in computed automatic values, replacing only fields whose auto flag is set
                /// and the crossing value unless it is custom. The rotation is applied to the tick
                /// label format only when its orientation is automatic, and the crossing value is
                /// converted to a 16-bit unsigned value.
                /// </summary>
                internal void ApplyAutoValues(int autoTickLabelSpacing, int autoOrientation, double autoCrossesAt)
                {
                    if (tickLabelSpacingIsAuto)
                        tickLabelSpacing = autoTickLabelSpacing;
                    if (axis.GetTickLabels().IsAutoOrientation())
                        axis.GetTickLabels().GetFormat().Rotation = autoOrientation;
                    if (crosses != AxisCrosses.Custom)
                        crossesAt = (ushort)autoCrossesAt;
                }

                /// <summary>
                /// Same rule for the scale: bounds, major unit with its time unit, and base unit
                /// are replaced only when automatic, and the crossing value only when it is not
                /// custom.
                /// </summary>
                internal void ApplyAutoValues(double autoMinimum, double autoMaximum, double autoMajorUnit, double autoCrossesAt, TimeUnit autoMajorUnitScale, TimeUnit autoBaseUnit)
                {
                    if (minimumScaleIsAuto)
                        minimumScale = autoMinimum;
                    if (maximumScaleIsAuto)
                        maximumScale = autoMaximum;
                    if (majorUnitIsAuto)
                    {
                        majorUnit = autoMajorUnit;
                        majorUnitScale = autoMajorUnitScale;
                    }
                    if (baseUnitIsAuto)
                        baseUnit = autoBaseUnit;
                    if (crosses != AxisCrosses.Custom)
                        crossesAt = autoCrossesAt;
                }

                /// <summary>
                /// Automatic keeps the previous timeScale, which IsTimeScale then recomputes; the
                /// other two settings fix it.
                /// </summary>
                internal override void ApplyCategoryType(CategoryType categoryType)
                {
                    switch (categoryType)
                    {
                        case CategoryType.AutomaticScale:
                            autoCategoryType = true;
                            break;
                        case CategoryType.CategoryScale:
                            autoCategoryType = false;
                            timeScale = false;
                            break;
                        case CategoryType.TimeScale:
                            autoCategoryType = false;
                            timeScale = true;
                            break;
                    }
                }

                /// <summary>
                /// On a time scale the value need only be at least 1; otherwise it must lie in 1 to
                /// 2147483646. Either way the crossing becomes custom.
                /// </summary>
                internal override void SetCrossesAt(double value, bool validate)
                {
                    if (validate)
                    {
                        if (this.IsTimeScale())
                            ChartHelper.CheckMinimum(value, 1d, "CrossesAt");
                        else
                            ChartHelper.CheckRange(value, 1d, 2147483646d, "CrossesAt");
                    }
                    crossesAt = value;
                    crosses = AxisCrosses.Custom;
                }

                /// <summary>
                /// Example: 2.7 passes the range check and is stored as 2.
                /// </summary>
                internal override void SetMajorUnit(double value, bool validate)
                {
                    if (validate)
                        ChartHelper.CheckRange(value, 1d, 999999999.0, "MajorUnit");
                    majorUnit = (int)value;
                    majorUnitIsAuto = false;
                }

                /// <summary>
                /// A maximum below the current minimum makes the minimum automatic; unvalidated
                /// calls from the reader store the value unchecked.
                /// </summary>
                internal override void SetMaximumScale(double value, bool validate)
                {
                    if (validate)
                    {
                        ChartHelper.CheckMinimum(value, 1d, "MaximumScale");
                        if (value < minimumScale)
                            minimumScaleIsAuto = true;
                    }
                    maximumScale = value;
                    maximumScaleIsAuto = false;
                }

                internal override void SetMinimumScale(double value, bool validate)
                {
                    if (validate)
                    {
                        ChartHelper.CheckMinimum(value, 1d, "MinimumScale");
                        if (value > maximumScale)
                            maximumScaleIsAuto = true;
                    }
                    minimumScale = value;
                    minimumScaleIsAuto = false;
                }

                internal override void SetMinorUnit(double value, bool validate)
                {
                    if (validate)
                        ChartHelper.CheckRange(value, 1d, 999999999.0, "MinorUnit");
                    minorUnit = (int)value;
                    minorUnitIsAuto = false;
                }

                internal override bool GetCrossBetween()
                {
                    return crossBetween;
                }

                internal override void SetCrossBetween(bool value)
                {
                    crossBetween = value;
                }

                /// <summary>
                /// In automatic mode this refreshes the cached timeScale from the axis group on
                /// each call, and Save later writes that cached value as bit 16.
                /// </summary>
                private bool IsTimeScale()
                {
                    if (autoCategoryType)
                        timeScale = this.GetAxisGroup(false).HasCategoryScale();
                    return timeScale;
                }

                /// <summary>
                /// Months: a value of 30 gives year offset 30 / 12 = 2 from 1900 and month index 30
                /// % 12 = 6, passed as month 7, day 1. Years: the value is the offset from 1900
                /// with month 1. Negative values are clamped to 0, and the serial replaces the
                /// value unless DateSerial returns -1.
                /// </summary>
                private double FromUnitValue(TimeUnit unit, double value, bool isAuto)
                {
                    if (!isAuto && (unit == TimeUnit.Months || unit == TimeUnit.Years))
                    {
                        int year;
                        int month;

                        if (unit == TimeUnit.Months)
                        {
                            year = (int)Math.Max(0d, value / 12d) + 1900;
                            month = (int)Math.Max(0d, value % 12d);
                        }
                        else
                        {
                            year = (int)value + 1900;
                            month = 0;
                        }

                        int serial = DateSerial.FromDate(year, month + 1, 1, this.GetChart().GetWorkbook().Date1904, true);
                        if (serial != -1)
                            value = serial;
                    }
                    return value;
                }

                /// <summary>
                /// Inverse of FromUnitValue: a valid serial is split into a date and turned into
                /// years since 1900, clamped at 0, or into years * 12 + month - 1. Example: a date
                /// in month 7, two years after 1900, becomes 2 * 12 + 6 = 30. Invalid serials and
                /// Days units pass through.
                /// </summary>
                private double ToUnitValue(TimeUnit unit, double value)
                {
                    if (unit == TimeUnit.Months || unit == TimeUnit.Years)
                    {
                        bool date1904 = this.GetChart().GetWorkbook().Date1904;
                        if (DateSerial.IsValid(value, date1904))
                        {
                            DateSerial date = default(DateSerial);
                            date.SplitToMillisecond(value, date1904);
                            int years = Math.Max(0, date.GetYear() - 1900);
                            if (unit == TimeUnit.Months)
                            {
                                int month = date.GetMonth();
                                value = years * 12 + (month - 1);
                            }
                            else
                                value = years;
                        }
                    }
                    return value;
                }

                internal TimeCategoryOptions(ChartAxis axis)
                    : base(axis)
                {
                }
            }
        }

        /// <summary>
        /// Options for value scales: bounds, units and log base with their auto flags; a log base
        /// of 0 means linear.
        /// </summary>
        internal class ValueAxisOptions : ChartAxis.AxisOptions
        {
            private double minimumScale;
            private double maximumScale;
            private double majorUnit;
            private double minorUnit;
            private double logBase;
            private bool minimumScaleIsAuto;
            private bool maximumScaleIsAuto;
            private bool majorUnitIsAuto;
            private bool minorUnitIsAuto;

            internal override AxisCrosses GetCrosses()
            {
                return crosses;
            }

            internal override void SetCrosses(AxisCrosses value)
            {
                crosses = value;
            }

            internal override double GetCrossesAt()
            {
                return crossesAt;
            }

            internal override bool IsValueScale()
            {
                return true;
            }

            internal override NumberFormat GetDefaultNumberFormat()
            {
                // 100% stacked layouts use the chart's percent format in place of the group
                // default.
                if (this.GetUsageKind() == AxisSetKind.Stacked100)
                    return this.GetChart().GetPercentFormat();

                return base.GetDefaultNumberFormat();
            }

            internal override double GetLogBase()
            {
                if (this.GetScaleType() != ScaleType.Logarithmic)
                    ChartHelper.ThrowInvalidOperation("This operation is only valid on logarithmic scales.");
                return logBase;
            }

            internal override void SetLogBase(double value)
            {
                ChartHelper.CheckRange(value, 2d, 1000d, "LogBase");
                logBase = value;
            }

            internal override double GetMajorUnit()
            {
                return majorUnit;
            }

            internal override bool GetMajorUnitIsAuto()
            {
                return majorUnitIsAuto;
            }

            internal override void SetMajorUnitIsAuto(bool value)
            {
                majorUnitIsAuto = value;
            }

            internal override double GetMaximumScale()
            {
                return maximumScale;
            }

            internal override bool GetMaximumScaleIsAuto()
            {
                return maximumScaleIsAuto;
            }

            internal override void SetMaximumScaleIsAuto(bool value)
            {
                maximumScaleIsAuto = value;
            }

            internal override double GetMinimumScale()
            {
                return minimumScale;
            }

            internal override bool GetMinimumScaleIsAuto()
            {
                return minimumScaleIsAuto;
            }

            internal override void SetMinimumScaleIsAuto(bool value)
            {
                minimumScaleIsAuto = value;
            }

            internal override double GetMinorUnit()
            {
                return minorUnit;
            }

            internal override bool GetMinorUnitIsAuto()
            {
                return minorUnitIsAuto;
            }

            internal override void SetMinorUnitIsAuto(bool value)
            {
                minorUnitIsAuto = value;
            }

            /// <summary>
            /// The scale type is not stored; any positive log base means logarithmic.
            /// </summary>
            internal override ScaleType GetScaleType()
            {
                if (logBase > 0)
                    return ScaleType.Logarithmic;

                return ScaleType.Linear;
            }

            internal override void SetScaleType(ScaleType value)
            {
                if (this.GetScaleType() != value)
                {
                    if (value == ScaleType.Logarithmic)
                    {
                        logBase = 10;
                        if (!minimumScaleIsAuto && minimumScale <= 0)
                            minimumScale = 1;
                        if (!maximumScaleIsAuto && maximumScale <= 0)
                            maximumScale = 1;
                    }
                    else
                        logBase = 0;
                }
            }

            /// <summary>
            /// Returns double.MaxValue where category options return 0 or 0.5.
            /// </summary>
            internal override double GetCategoryOffset()
            {
                return double.MaxValue;
            }

            internal override AxisScaleKind GetKind()
            {
                return AxisScaleKind.Value;
            }

            internal override void Detach()
            {
                base.Detach();
            }

            internal void CopyFrom(ChartAxis.AxisOptions.ValueAxisOptions source)
            {
                base.CopyFrom(source);
                majorUnitIsAuto = source.majorUnitIsAuto;
                maximumScaleIsAuto = source.maximumScaleIsAuto;
                minimumScaleIsAuto = source.minimumScaleIsAuto;
                minorUnitIsAuto = source.minorUnitIsAuto;
                logBase = source.logBase;
                majorUnit = source.majorUnit;
                maximumScale = source.maximumScale;
                minimumScale = source.minimumScale;
                minorUnit = source.minorUnit;
            }

            internal override void SetDefaults()
            {
                base.SetDefaults();
                minimumScale = maximumScale = majorUnit = minorUnit = 0.0;
                minimumScaleIsAuto = maximumScaleIsAuto = majorUnitIsAuto = minorUnitIsAuto = true;
                logBase = 0;
            }

            internal override void ApplyChartType(ChartType chartType)
            {
            }

            /// <summary>
            /// Manual bounds and units, and a custom crossing value, become the log base raised to
            /// the stored value when logarithmic and are divided by 100 for 100% stacked groups. In
            /// right-angle 3-D views a maximum crossing becomes minimum; elsewhere a minimum
            /// becomes maximum, mirroring Save.
            /// </summary>
            internal override void AdjustLoaded(ChartGroup group)
            {
                bool logarithmic = this.GetScaleType() == ScaleType.Logarithmic;
                bool percent = group.IsStacked100();

                if (!minimumScaleIsAuto)
                    minimumScale = this.FromStoredValue(logarithmic, percent, minimumScale);
                if (!maximumScaleIsAuto)
                    maximumScale = this.FromStoredValue(logarithmic, percent, maximumScale);
                if (!majorUnitIsAuto)
                    majorUnit = this.FromStoredValue(logarithmic, percent, majorUnit);
                if (!minorUnitIsAuto)
                    minorUnit = this.FromStoredValue(logarithmic, percent, minorUnit);

                switch (crosses)
                {
                    case AxisCrosses.Custom:
                        crossesAt = this.FromStoredValue(logarithmic, percent, crossesAt);
                        break;
                    case AxisCrosses.Maximum:
                        if (base.IsView3DRightAngle())
                            crosses = AxisCrosses.Minimum;
                        break;
                    case AxisCrosses.Minimum:
                        if (!base.IsView3DRightAngle())
                            crosses = AxisCrosses.Maximum;
                        break;
                }
            }

            /// <summary>
            /// Reads five doubles, then option bits: 1 to 8 are the auto flags for min, max, major
            /// and minor, with a zero or negative unit also forcing auto; 16 means automatic
            /// crossing, otherwise custom; 32 sets log base 10; 64 reverses order; 128 means
            /// crossing at the maximum, overriding the bit 16 result.
            /// </summary>
            internal override void ReadValueRange(BiffRecordStream reader)
            {
                ((BiffStreamBase)reader).ReadDouble(ref minimumScale);
                ((BiffStreamBase)reader).ReadDouble(ref maximumScale);
                ((BiffStreamBase)reader).ReadDouble(ref majorUnit);
                ((BiffStreamBase)reader).ReadDouble(ref minorUnit);
                ((BiffStreamBase)reader).ReadDouble(ref crossesAt);

                ushort options = ((BiffStreamBase)reader).ReadUInt16();
                minimumScaleIsAuto = (options & 1) != 0;
                maximumScaleIsAuto = (options & 2) != 0;
                majorUnitIsAuto = (options & 4) != 0 || majorUnit <= 0;
                minorUnitIsAuto = (options & 8) != 0 || minorUnit <= 0;
                if ((options & 16) != 0)
                    crosses = AxisCrosses.Automatic;
                else
                    crosses = AxisCrosses.Custom;
                logBase = (options & 32) != 0 ? 10 : 0;
                reversePlotOrder = (options & 64) != 0;
                if ((options & 128) != 0)
                    crosses = AxisCrosses.Maximum;
            }

            /// <summary>
            /// The maximum bit is set for Maximum outside right-angle views and for Minimum inside
            /// them; automatic values are written as 0, and bit 256 is always set.
            /// </summary>
            internal override void Save(BiffRecordStream writer)
            {
                writer.BeginRecord(BiffRecordStream.RecordType.ValueRange);

                bool logarithmic = this.GetScaleType() == ScaleType.Logarithmic;
                bool percent = this.GetUsageKind() == AxisSetKind.Stacked100;
                bool rightAngle = base.IsView3DRightAngle();
                bool autoCrossesAt = true;
                bool crossesAtMaximum = false;

                switch (crosses)
                {
                    case AxisCrosses.Custom:
                        autoCrossesAt = false;
                        break;
                    case AxisCrosses.Maximum:
                        crossesAtMaximum = !rightAngle;
                        break;
                    case AxisCrosses.Minimum:
                        crossesAtMaximum = rightAngle;
                        break;
                }

                ((BiffStreamBase)writer).WriteDouble(minimumScaleIsAuto ? 0d : this.ToStoredValue(logarithmic, percent, false, minimumScale));
                ((BiffStreamBase)writer).WriteDouble(maximumScaleIsAuto ? 0d : this.ToStoredValue(logarithmic, percent, false, maximumScale));
                ((BiffStreamBase)writer).WriteDouble(majorUnitIsAuto ? 0d : this.ToStoredValue(logarithmic, percent, true, majorUnit));
                ((BiffStreamBase)writer).WriteDouble(minorUnitIsAuto ? 0d : this.ToStoredValue(logarithmic, percent, true, minorUnit));
                ((BiffStreamBase)writer).WriteDouble(autoCrossesAt ? 0d : this.ToStoredValue(logarithmic, percent, false, crossesAt));

                ushort options = 0;
                if (minimumScaleIsAuto) options |= 1;
                if (maximumScaleIsAuto) options |= 2;
                if (majorUnitIsAuto) options |= 4;
                if (minorUnitIsAuto) options |= 8;
                if (autoCrossesAt) options |= 16;
                if (logarithmic) options |= 32;
                if (reversePlotOrder) options |= 64;
                if (crossesAtMaximum) options |= 128;
                options |= 256;
                ((BiffStreamBase)writer).WriteUInt16((int)options);

                writer.EndRecord();
            }

            /// <summary>
            /// Fills in computed automatic values, replacing only fields whose auto flag is set and
            /// the crossing value unless it is custom.
            /// </summary>
            internal void ApplyAutoValues(double autoMinimum, double autoMaximum, double autoMajorUnit, double autoMinorUnit, double autoCrossesAt)
            {
                if (minimumScaleIsAuto)
                    minimumScale = autoMinimum;
                if (maximumScaleIsAuto)
                    maximumScale = autoMaximum;
                if (majorUnitIsAuto)
                    majorUnit = autoMajorUnit;
                if (minorUnitIsAuto)
                    minorUnit = autoMinorUnit;
                if (crosses != AxisCrosses.Custom)
                    crossesAt = autoCrossesAt;
            }

            /// <summary>
            /// Only log scales require a positive value; the crossing always becomes custom.
            /// </summary>
            internal override void SetCrossesAt(double value, bool validate)
            {
                if (validate && this.GetScaleType() == ScaleType.Logarithmic)
                {
                    ChartHelper.CheckPositive(value, "CrossesAt");
                }
                crossesAt = value;
                crosses = AxisCrosses.Custom;
            }

            /// <summary>
            /// Validated values must be positive and, on log scales, at least the log base, and a
            /// new major unit below the minor makes the minor automatic. Unvalidated log values are
            /// raised to the log base instead: with base 10, a value of 5 is stored as 10.
            /// </summary>
            internal override void SetMajorUnit(double value, bool validate)
            {
                if (validate)
                {
                    ChartHelper.CheckPositive(value, "MajorUnit");
                    if (this.GetScaleType() == ScaleType.Logarithmic)
                    {
                        ChartHelper.CheckMinimum(value, logBase, "MajorUnit");
                    }
                    if (value < minorUnit)
                    {
                        minorUnitIsAuto = true;
                    }
                }
                else if (this.GetScaleType() == ScaleType.Logarithmic)
                    value = Math.Max(value, logBase);

                majorUnit = value;
                majorUnitIsAuto = false;
            }

            internal override void SetMaximumScale(double value, bool validate)
            {
                if (validate)
                {
                    if (this.GetScaleType() == ScaleType.Logarithmic)
                    {
                        ChartHelper.CheckPositive(value, "MaximumScale");
                    }
                    if (value <= minimumScale)
                    {
                        minimumScaleIsAuto = true;
                    }
                }
                maximumScale = value;
                maximumScaleIsAuto = false;
            }

            internal override void SetMinimumScale(double value, bool validate)
            {
                if (validate)
                {
                    if (this.GetScaleType() == ScaleType.Logarithmic)
                    {
                        ChartHelper.CheckPositive(value, "MinimumScale");
                    }
                    if (value >= maximumScale)
                    {
                        maximumScaleIsAuto = true;
                    }
                }
                minimumScale = value;
                minimumScaleIsAuto = false;
            }

            /// <summary>
            /// Mirror of SetMajorUnit: a minor unit above the major makes the major automatic, and
            /// unvalidated log values are raised to the log base.
            /// </summary>
            internal override void SetMinorUnit(double value, bool validate)
            {
                if (validate)
                {
                    ChartHelper.CheckPositive(value, "MinorUnit");
                    if (this.GetScaleType() == ScaleType.Logarithmic)
                    {
                        ChartHelper.CheckMinimum(value, logBase, "MinorUnit");
                    }
                    if (value > majorUnit)
                    {
                        majorUnitIsAuto = true;
                    }
                }
                else if (this.GetScaleType() == ScaleType.Logarithmic)
                {
                    value = Math.Max(value, logBase);
                }
                minorUnit = value;
                minorUnitIsAuto = false;
            }

            private AxisSetKind GetUsageKind()
            {
                return this.GetAxisUsage().GetLayout();
            }

            /// <summary>
            /// Percent values are multiplied by 100; log values become a base-10 exponent rounded
            /// away from zero, with units first raised to at least 10. Example: a bound of 0.05
            /// gives about -1.30, floored to -2; a unit of 5 becomes 10 and then 1.
            /// </summary>
            private double ToStoredValue(bool logarithmic, bool percent, bool isUnit, double value)
            {
                if (percent) value *= 100d;
                if (logarithmic)
                {
                    if (isUnit) value = Math.Max(value, 10d);
                    value = Math.Log(value, 10d);
                    value = (value < 0) ? Math.Floor(value) : Math.Ceiling(value);
                }
                return value;
            }

            /// <summary>
            /// Reverses the stored form by raising the log base to the value, then dividing by 100
            /// for percent. Example: base 10, stored 2, percent gives 100 / 100 = 1.
            /// </summary>
            private double FromStoredValue(bool logarithmic, bool percent, double value)
            {
                if (logarithmic) value = Math.Pow(logBase, value);
                if (percent) value /= 100d;
                return value;
            }

            internal ValueAxisOptions(ChartAxis axis)
                : base(axis)
            {
            }
        }
    }

    /// <summary>
    /// Tick marks, label position and label text format of one axis; the DataLabelFormat it owns
    /// also carries the series whose number format the labels use, and this class answers that
    /// format's option callbacks.
    /// </summary>
    internal class TickLabelSet : ITickLabels, DataLabelFormat.IDataLabelOptions
    {
        private ChartAxis axis;
        private DataLabelFormat format;
        private TickMark majorTickMark;
        private TickMark minorTickMark;
        private TickLabelPosition position;
        /// <summary>
        /// Holds the automatic rotation bit plus other bits read from and saved to the Tick record.
        /// </summary>
        private TickLabelFlags flags;

        public IFont Font { get { return format.Font; } }

        public string NumberFormat
        {
            get
            {
                this.CheckRead();
                // Uses the series' own format or, when it has none, the options default, rendered
                // as a format code string.
                return this.GetChart().GetFormatCode(this.GetNumberFormat(), false).ToString();
            }
            set
            {
                this.CheckWrite();
                this.GetSeries().SetNumberFormat(this.GetChart().GetFormat(value));
                this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
            }
        }

        /// <summary>
        /// Linked means the series has no cached format. The setter acts only when the requested
        /// state differs: linking clears the format, and unlinking stores the interned default.
        /// Example: a cached format makes HasCachedValue true, so setting true clears it.
        /// </summary>
        public bool NumberFormatLinked
        {
            get
            {
                this.CheckRead();
                return !this.GetSeries().HasCachedValue();
            }
            set
            {
                this.CheckWrite();
                if (this.GetSeries().HasCachedValue() == value)
                {
                    if (value)
                        this.GetSeries().SetNumberFormat((NumberFormat)null);
                    else
                        this.GetSeries().SetNumberFormat(this.GetChart().InternFormat(this.GetDefaultNumberFormat()));
                    this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
                }
            }
        }

        /// <summary>
        /// int.MinValue means automatic orientation: it sets the auto flag and stores rotation 0;
        /// any other value clears the flag and must pass CheckOrientation.
        /// </summary>
        public int Orientation
        {
            get
            {
                return this.GetOrientation();
            }
            set
            {
                this.CheckWrite();
                int orientation = value;
                bool isAuto = value == int.MinValue;
                this.SetAutoOrientation(isAuto);
                if (isAuto)
                    orientation = 0;
                ChartHelper.CheckOrientation(orientation);
                format.Rotation = orientation;
                this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout);
            }
        }

        internal int GetOrientation()
        {
            if (this.IsAutoOrientation())
                return int.MinValue;
            return format.Rotation;
        }

        private NumberFormat GetDefaultNumberFormat()
        {
            return axis.GetOptions().GetDefaultNumberFormat();
        }

        internal NumberFormat GetNumberFormat()
        {
            NumberFormat numberFormat = this.GetSeries().GetNumberFormat();
            if (numberFormat == null)
                numberFormat = this.GetDefaultNumberFormat();
            return numberFormat;
        }

        /// <summary>
        /// Callbacks the label format makes into this set: vertical text maps to automatic
        /// orientation, the default rotation is 0, and text changes notify the chart as an axis
        /// layout change.
        /// </summary>
        bool DataLabelFormat.IDataLabelOptions.VerticalText { get { return this.IsAutoOrientation(); } set { this.SetAutoOrientation(value); } }
        int DataLabelFormat.IDataLabelOptions.DefaultRotation { get { return 0; } }
        FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool value) { return this.GetChart().ḥ(); }
        string DataLabelFormat.IDataLabelOptions.GetAutoText() { return null; }
        bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool value) { return false; }
        bool DataLabelFormat.IDataLabelOptions.HasManualLayout { get { return false; } }
        bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation { get { return true; } }
        void DataLabelFormat.IDataLabelOptions.OnTextChanged() { this.OnChanged(ChartChangeKind.Axis, ModifyTypeInternal.Layout); }
        void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord font) { }

        internal bool IsAutoOrientation() { return (flags & TickLabelFlags.AutoRotation) != 0; }

        internal void SetAutoOrientation(bool value)
        {
            if (value)
                flags |= TickLabelFlags.AutoRotation;
            else
                flags &= ~TickLabelFlags.AutoRotation;
        }

        internal ChartImpl GetChart() { return axis.GetChart(); }
        internal ChartSeries GetSeries() { return format.Series; }
        internal AxisType GetAxisType() { return axis.Type; }

        internal TickMark GetMajorTickMark() { return majorTickMark; }
        internal void SetMajorTickMark(TickMark value) { majorTickMark = value; }
        internal TickMark GetMinorTickMark() { return minorTickMark; }
        internal void SetMinorTickMark(TickMark value) { minorTickMark = value; }
        internal TickLabelPosition GetPosition() { return position; }
        internal void SetPosition(TickLabelPosition value) { position = value; }

        internal DataLabelFormat GetFormat() { return format; }

        internal void ApplyFont(FontRecord font)
        {
            format.ApplyRunFormat(font);
        }

        internal void ResetText()
        {
            format.ResetText();
        }

        /// <summary>
        /// Disposes the label format against the sheet context; the tick labels cannot be used
        /// afterwards.
        /// </summary>
        internal void Detach(Worksheet context)
        {
            format.Dispose(context);
            axis = null;
            format = null;
        }

        internal void Apply(FormulaCore.FormulaAdjuster source)
        {
            format.UpdateReferences(source);
        }

        internal void Refresh()
        {
            format.ActivateSeries();
        }

        internal void Update()
        {
            format.DeactivateSeries();
        }

        internal void CopyFrom(ChartAxis.TickLabelSet source, FormulaCore.CopyContext context)
        {
            flags = source.flags;
            majorTickMark = source.majorTickMark;
            minorTickMark = source.minorTickMark;
            format.CopyFrom(source.format, context);
            position = source.position;
        }

        internal void SetDefaults()
        {
            majorTickMark = TickMark.Cross;
            minorTickMark = TickMark.None;
            position = TickLabelPosition.NextToAxis;
            flags = TickLabelFlags.AutoRotation;
            format.SetDefaults(false);
        }

        /// <summary>
        /// Chart type rules replace tick marks and position but keep the label format and flags;
        /// surface top views hide value-axis labels.
        /// </summary>
        internal void ApplyChartType(ChartType chartType)
        {
            majorTickMark = TickMark.Outside;
            minorTickMark = TickMark.None;
            position = TickLabelPosition.NextToAxis;
            if ((chartType == ChartType.SurfaceTopView || chartType == ChartType.SurfaceTopViewWireframe) && this.GetAxisType() == AxisType.Value)
                position = TickLabelPosition.None;
        }

        /// <summary>
        /// Reads the Tick record: three enum bytes, the style index, 20 skipped bytes, flags, a
        /// color and the raw rotation. The AutoColor bit sits in the format's visible flag only
        /// long enough to decide whether the read color is replaced with the system window text
        /// color, and the flag is then cleared; AutoMode sets the overlay flag.
        /// </summary>
        internal void Load(BiffRecordStream reader)
        {
            majorTickMark = (TickMark)((BiffStreamBase)reader).ReadByte();
            minorTickMark = (TickMark)((BiffStreamBase)reader).ReadByte();
            position = (TickLabelPosition)((BiffStreamBase)reader).ReadByte();
            format.SetStyleIndex((ushort)((BiffStreamBase)reader).ReadByte());
            reader.Skip(4);
            reader.Skip(16);
            flags = (TickLabelFlags)((BiffStreamBase)reader).ReadUInt16();
            format.SetVisible((flags & TickLabelFlags.AutoColor) != 0);
            format.SetOverlay((flags & TickLabelFlags.AutoMode) != 0);
            format.TextColor = ((BiffStreamBase)reader).ReadColor().ToArgb();
            format.RawRotation = ((BiffStreamBase)reader).ReadUInt16();
            if (format.IsVisible())
            {
                format.SetVisible(false);
                format.TextColor = SystemColors.WindowText.ToArgb();
            }
        }

        /// <summary>
        /// Writes the series format record first, then the Tick record with AutoColor and AutoMode
        /// cleared from the flags and the two values from GetBiffTextColor in their slots, and last
        /// the label text records.
        /// </summary>
        internal void Save(BiffRecordStream writer)
        {
            this.GetSeries().WriteFormatRecord(writer);
            writer.BeginRecord(BiffRecordStream.RecordType.Tick);

            int firstValue;
            int secondValue;
            format.GetBiffTextColor(writer, out firstValue, out secondValue);

            TickLabelFlags savedFlags = flags;
            savedFlags &= ~TickLabelFlags.AutoColor;
            savedFlags &= ~TickLabelFlags.AutoMode;

            writer.WriteByte((int)(byte)majorTickMark);
            writer.WriteByte((int)(byte)minorTickMark);
            writer.WriteByte((int)(byte)position);
            writer.WriteByte((int)(byte)format.GetStyleIndex());
            ((BiffStreamBase)writer).WriteRgb(firstValue);
            ((BiffStreamBase)writer).WriteZeros(16);
            ((BiffStreamBase)writer).WriteUInt16((int)savedFlags);
            ((BiffStreamBase)writer).WriteUInt16(secondValue);
            ((BiffStreamBase)writer).WriteUInt16((int)format.RawRotation);
            writer.EndRecord();

            format.WriteTextRecords(writer);
        }

        private void CheckRead()
        {
            this.GetChart().CheckReadable();
        }

        private void CheckWrite()
        {
            this.GetChart().CheckWritable();
        }

        private void OnChanged(ChartChangeKind change, ModifyTypeInternal changeFlags)
        {
            this.GetChart().NotifyChanged(change, changeFlags);
        }

        internal TickLabelSet(ChartAxis axis)
        {
            this.axis = axis;
            this.format = new DataLabelFormat(axis.GetChart(), this);
        }
    }

    /// <summary>
    /// Axis title built on the shared text label type; it keeps the axis so it can compute its
    /// rotation and remove itself when given empty text.
    /// </summary>
    internal class AxisTitleElement : ChartTextLabel, IAxisTitle
    {
        private ChartAxis axis;

        public IFont Font
        {
            get { return this.GetFormat().Font; }
        }

        public IChartFormat Format
        {
            get { return this.GetChartFormat(); }
        }

        public bool IncludeInLayout
        {
            get { return this.GetLayout().IsOverlay; }
            set { this.GetLayout().IsOverlay = value; }
        }

        public double Left
        {
            get { return this.GetLayout().OffsetX; }
            set { this.GetLayout().OffsetX = value; }
        }

        public int Orientation
        {
            get { return this.GetTextRotation(); }
            set { base.SetTextRotation(value); }
        }

        public ChartElementPosition Position
        {
            get { return this.GetLayout().Position; }
            set { this.GetLayout().Position = value; }
        }

        /// <summary>
        /// Null or empty text removes the whole title through the axis's HasTitle setter, which
        /// destroys this object, so it must not be used afterwards.
        /// </summary>
        public string Text
        {
            get { return base.GetText(false); }
            set
            {
                if (value != null && value.Length > 0)
                    this.SetLabelText(value);
                else
                    axis.HasTitle = false;
            }
        }

        public double Top
        {
            get { return this.GetLayout().OffsetY; }
            set { this.GetLayout().OffsetY = value; }
        }

        internal override FontRecord GetDefaultFont(bool flag) { return this.GetModel().ḥ(); }

        /// <summary>
        /// Rotation follows the axis direction: 90 for a vertical axis, 0 otherwise.
        /// </summary>
        internal override int 曽() { return this.GetRotation(axis.IsVertical()); }
        internal override string GetDefaultText() { return "Axis Title"; }
        internal override bool HasDefaultText() { return true; }
        internal override bool ResolveAutoScale(bool flag) { return true; }

        internal string GetRawText()
        {
            return base.GetText(true);
        }

        internal void SetText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Returns true only when it had to add a font because the title format had no text
        /// properties; the new font's reference count is raised before the text body takes it.
        /// </summary>
        internal bool EnsureFont()
        {
            if (!this.GetFormat().HasTextProperties)
            {
                FontRecord font = this.CreateFont();
                ((SharedItem<FontRecord, FontRecord.FontTable>)font).AddReference();
                this.GetFormat().GetOrCreateTextBody().SetFont(font);
                return true;
            }
            return false;
        }

        internal void ApplyOrientation()
        {
            this.GetFormat().RawRotation = (ushort)this.曽();
        }

        /// <summary>
        /// Computes the rotation for a given bar direction rather than the chart's current one.
        /// </summary>
        internal void ApplyOrientation(bool horizontalBars)
        {
            bool vertical = axis.IsVertical(horizontalBars);
            this.GetFormat().RawRotation = (ushort)this.GetRotation(vertical);
        }

        internal override void Destroy(Worksheet context)
        {
            base.Destroy(context);
            axis = null;
        }

        internal override void OnFontChanged()
        {
            this.뽔(ChartChangeKind.AxisTitle, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }

        /// <summary>
        /// Titles default to bold without overriding an explicit bold setting.
        /// </summary>
        internal override void ApplyFontDefaults(FontRecord font)
        {
            if (!font.IsBoldSet())
            {
                font.SetBold(true);
                font.SetBoldSet(true);
            }
        }

        /// <summary>
        /// Takes a spare record from the workbook's font table, copies the font obtained from the
        /// chart into it, clears its explicit and differential flags, makes it bold and interns it,
        /// so equal fonts are shared.
        /// </summary>
        private FontRecord CreateFont()
        {
            ChartImpl chart = this.GetModel();
            FontRecord.FontTable fonts = chart.GetWorkbook().ᾏ();
            FontRecord font = fonts.TakeSpare();
            font.CopyFrom(chart.ḥ());
            font.ClearExplicitFlags();
            font.ClearDifferential();
            font.SetBold(true);
            return fonts.Intern(font);
        }

        private int GetRotation(bool vertical)
        {
            if (vertical)
                return 90;
            else
                return 0;
        }

        internal AxisTitleElement(ChartAxis axis, DataLabelFormat titleFormat)
            : base(titleFormat)
        {
            this.axis = axis;
        }
    }

    /// <summary>
    /// Callback state for reading an axis element's children; each call handles the current child
    /// by its local name.
    /// </summary>
    private sealed class AxisChildReader
    {
        public StyleElementReader Element;
        public ChartConverter.AxisAdapter Adapter;
        public ChartAxis Axis;

        public AxisChildReader()
        {
        }

        internal void ReadElement()
        {
            string name = Element.LocalName();
            switch (name)
            {
                // Position, crossing axis, label alignment, label offset and the multi-level flag
                // are rebuilt when writing, so they are skipped here.
                case "axPos":
                case "crossAx":
                case "lblAlgn":
                case "lblOffset":
                case "noMultiLvlLbl":
                    Element.SkipElement();
                    break;
                // Display units are checked for attributes but not kept.
                case "dispUnits":
                    ((XmlPartReader)Element).CheckAttributes();
                    Element.SkipElement();
                    break;
                // The id goes to the converter adapter, not to the axis.
                case "axId":
                    Adapter.SetId(Element.ReadSingleValInt());
                    break;
                case "scaling":
                    Axis.ReadScaling(Element);
                    break;
                case "delete":
                    // Only a true delete flag hides the axis; false leaves visibility as it is.
                    if (Element.ReadFlag())
                        Axis.SetVisible(false);
                    break;
                case "majorGridlines":
                    Axis.GetLines(AxisLineKind.MajorGridlines, true).Read(Element);
                    break;
                case "minorGridlines":
                    Axis.GetLines(AxisLineKind.MinorGridlines, true).Read(Element);
                    break;
                // The title is created with defaults but without a font or rotation, since the
                // element's content is read into it next; the adapter brackets the read.
                case "title":
                    {
                        ChartAxis.AxisTitleElement title = Axis.EnsureTitle(true, false);
                        ChartConverter.AxisAdapter.AxisTitleAdapter titleAdapter = Adapter.CreateTitle(title);
                        title.ReadTitle(Element);
                        titleAdapter.EndReading();
                        break;
                    }
                case "numFmt":
                    Axis.tickLabels.GetSeries().ReadNumberFormat(Element);
                    break;
                case "majorTickMark":
                    Axis.tickLabels.SetMajorTickMark(Axis.ReadTickMark(Element));
                    break;
                case "minorTickMark":
                    Axis.tickLabels.SetMinorTickMark(Axis.ReadTickMark(Element));
                    break;
                case "tickLblPos":
                    {
                        TickLabelPosition position = TickLabelPosition.NextToAxis;
                        switch (((XmlPartReader)Element).ReadOptionalStringVal("nextTo"))
                        {
                            case "high":
                                position = TickLabelPosition.High;
                                break;
                            case "low":
                                position = TickLabelPosition.Low;
                                break;
                            case "nextTo":
                                position = TickLabelPosition.NextToAxis;
                                break;
                            case "none":
                                position = TickLabelPosition.None;
                                break;
                            default:
                                Element.ThrowCorrupt();
                                break;
                        }
                        Axis.tickLabels.SetPosition(position);
                        break;
                    }
                case "spPr":
                    Axis.format.GetFormat().ReadShapeProperties(Element);
                    break;
                case "txPr":
                    Axis.tickLabels.GetFormat().ReadTextProperties(Element);
                    break;
                // Crossing settings are ignored on series axes and passed to the adapter for the
                // others; unknown values are reported as corrupt.
                case "crosses":
                    if (Axis.Type != AxisType.Series)
                    {
                        switch (((XmlPartReader)Element).ReadStringVal())
                        {
                            case "autoZero":
                                Adapter.SetCrosses(AxisCrosses.Automatic);
                                break;
                            case "max":
                                Adapter.SetCrosses(AxisCrosses.Maximum);
                                break;
                            case "min":
                                Adapter.SetCrosses(AxisCrosses.Minimum);
                                break;
                            default:
                                Element.ThrowCorrupt();
                                break;
                        }
                    }
                    break;
                case "crossesAt":
                    if (Axis.Type != AxisType.Series)
                        Adapter.SetCrossesAt(Element.ReadSingleValDouble());
                    break;
                // Between-categories also goes through the adapter; any value other than between
                // or midCat is reported as corrupt.
                case "crossBetween":
                    switch (((XmlPartReader)Element).ReadStringVal())
                    {
                        case "between":
                            Adapter.SetCrossBetween(true);
                            break;
                        case "midCat":
                            Adapter.SetCrossBetween(false);
                            break;
                        default:
                            Element.ThrowCorrupt();
                            break;
                    }
                    break;
                // Only a true flag changes the category type; false keeps the current one.
                case "auto":
                    if (Element.ReadFlag())
                        Axis.GetOptions().SetCategoryType(CategoryType.AutomaticScale);
                    break;
                case "tickLblSkip":
                    Axis.GetOptions().SetTickLabelSpacing(Element.ReadSingleValInt());
                    break;
                case "tickMarkSkip":
                    Axis.GetOptions().SetTickMarkSpacing(Element.ReadSingleValInt());
                    break;
                // Units are set without validation, so values from the XML are kept, apart from
                // value options raising log-scale units to the log base.
                case "majorUnit":
                    Axis.GetOptions().SetMajorUnit(Element.ReadSingleValDouble(), false);
                    break;
                case "minorUnit":
                    Axis.GetOptions().SetMinorUnit(Element.ReadSingleValDouble(), false);
                    break;
                // Each time unit setter also clears the matching auto flag on time-category
                // options.
                case "baseTimeUnit":
                    Axis.GetOptions().SetBaseUnit(Axis.ReadTimeUnit(Element));
                    break;
                case "majorTimeUnit":
                    Axis.GetOptions().SetMajorUnitScale(Axis.ReadTimeUnit(Element));
                    break;
                case "minorTimeUnit":
                    Axis.GetOptions().SetMinorUnitScale(Axis.ReadTimeUnit(Element));
                    break;
                case "extLst":
                    Element.SkipElement();
                    break;
                default:
                    ((XmlPartReader)Element).SkipIgnorable();
                    break;
            }
        }
    }

    /// <summary>
    /// Callback state for the scaling element's children.
    /// </summary>
    private sealed class ScalingReader
    {
        public StyleElementReader Element;
        public ChartAxis Axis;

        public ScalingReader()
        {
        }

        internal void ReadElement()
        {
            string name = Element.LocalName();
            switch (name)
            {
                // A log base read here makes value options logarithmic, since the scale type
                // follows the log base; on other options it throws.
                case "logBase":
                    Axis.GetOptions().SetLogBase(Element.ReadSingleValDouble());
                    break;
                case "orientation":
                    // A missing val attribute means minMax, the normal order.
                    switch (((XmlPartReader)Element).ReadOptionalStringVal("minMax"))
                    {
                        case "maxMin":
                            Axis.GetOptions().SetReversePlotOrder(true);
                            break;
                        case "minMax":
                            Axis.GetOptions().SetReversePlotOrder(false);
                            break;
                        default:
                            Element.ThrowCorrupt();
                            break;
                    }
                    break;
                // Bounds are stored without validation, so a maximum below the minimum in the XML
                // keeps both values manual.
                case "max":
                    Axis.GetOptions().SetMaximumScale(Element.ReadSingleValDouble(), false);
                    break;
                case "min":
                    Axis.GetOptions().SetMinimumScale(Element.ReadSingleValDouble(), false);
                    break;
                case "extLst":
                    Element.SkipElement();
                    break;
                default:
                    ((XmlPartReader)Element).SkipIgnorable();
                    break;
            }
        }
    }
}
