/*
 * Models one chart data series together with the error bars, trendlines, data points and data
 * labels attached to it. ChartSeries2 is the public series object. It owns a SeriesData that holds
 * four formula references (name, values, categories and bubble sizes), a series-level style and a
 * DataPointCollection. Each error bar and each trendline also gets its own SeriesData, so the
 * IStyleSet interface lets a SeriesData ask its owner which chart group, format kind and data
 * kinds apply. Public setters mostly follow one path: check the chart is writable, validate,
 * change the series style, copy the value onto points that already have their own style, then
 * notify the chart. The same object tree is read from chart XML by small reader classes whose Read
 * runs once per child element, and written both to XML and to binary records, where one running
 * index numbers series, then trendlines, then error bars.
 */
using System;
using System.Diagnostics;
using SpreadsheetGear.Charts;

/// <summary>
/// Public series object that also acts as the IStyleSet owner of its own SeriesData, so the data
/// can ask which chart group, format kind and data kinds apply. Most getters read the series style
/// held in SeriesData. Setters write the series style and then copy the same value onto every point
/// that already has its own style, because a point with its own style would otherwise keep the old
/// value and hide the change.
/// </summary>
internal class ChartSeries2 : ISeries, ChartSeries2.IStyleSet
{
    /// <summary>
    /// What series data belongs to: a series, an error bar or a trendline.
    /// </summary>
    internal interface IStyleSet
    {
        /// <summary>
        /// Series return the format kind of their chart group; error bars and trendlines return a
        /// fixed kind of their own (ErrorBar or Trendline), whatever group they sit in.
        /// </summary>
        SeriesFormatKind GetFormatStyle();

        /// <summary>
        /// Series resolve the group from their groupIndex. Error bars and trendlines forward to the
        /// series that owns their collection, so all three report the same group for one series.
        /// </summary>
        ChartGroup GetChartGroup();

        /// <summary>
        /// Source of the legend text for the owning data. Every implementation here ignores the
        /// index argument, and error bars return null because they have no legend text.
        /// </summary>
        string GetName(int index);

        /// <summary>
        /// Series defer to the chart group's data read options. Error bars report no options with a
        /// Value category kind, and trendlines report no options with an Auto category kind.
        /// </summary>
        void GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryKind);

        /// <summary>
        /// True only for ChartSeries2. DataPointCollection checks it before creating varied-colour
        /// point styles and before writing point style records, so error bar and trendline data
        /// stop after their series-level style.
        /// </summary>
        bool IsSeries();

        /// <summary>
        /// Backs ChartSeries.IChartHost.HasDefaultValues for the owned SeriesData. Series accept
        /// bubble sizes only in bubble groups, error bars accept only categories and values, and
        /// trendlines accept only the name.
        /// </summary>
        bool SupportsData(SeriesDataKind kind);

        /// <summary>
        /// Called by SeriesData.WriteRecords after the point style records and before the legend
        /// records, so each owner adds its own linking records inside the nested block of its data.
        /// </summary>
        void WriteRecords(BiffRecordStream stream);
    }

    /// <summary>
    /// Owning collection, used by GetIndex to find this series' position and by Delete to remove
    /// it. Dispose sets it to null.
    /// </summary>
    private SeriesCollection2 collection;
    /// <summary>
    /// Holds the four references, the series style and the points. Set once by the constructor and
    /// set to null by Dispose, so almost every member fails once the series has been disposed.
    /// </summary>
    private SeriesData data;
    /// <summary>
    /// Created in the constructor and never null until Dispose, unlike errorBars, so the members
    /// here call it without a null check.
    /// </summary>
    private Trendline.TrendlineCollection trendlines;
    /// <summary>
    /// Null whenever the series has no error bars. EnsureErrorBars creates it on demand, and
    /// ErrorBar and OnChartTypeChanged set it back to null once no slot holds a bar, so a null test
    /// is all HasErrorBars needs.
    /// </summary>
    private ErrorBar2.ErrorBarCollection errorBars;
    /// <summary>
    /// Cached result of looking up groupIndex in the chart's group list. SetGroupIndex, Initialize
    /// and CopyFrom clear it, so the next GetChartGroup looks the group up again.
    /// </summary>
    private ChartGroup chartGroup;
    /// <summary>
    /// Position of the chart group that plots this series. It is also written as the payload of the
    /// SerToCrt record in IStyleSet.WriteRecords.
    /// </summary>
    private int groupIndex;

    public AxisGroup AxisGroup
    {
        get
        {
            // The axis group belongs to the chart group, so every series in one group reports the
            // same value.
            return GetChartGroup().AxisGroup;
        }
        set
        {
            BeginEdit();
            ChartHelper.Validate(value);
            ChartGroup group = GetChartGroup();
            // Only series in a 2-D layout can move between axis groups; every other chart family
            // throws here.
            if (ChartHelper.Is2DLayout(group.GetChartFamily()))
            {
                // Setting the value the series already has does nothing and sends no notification.
                // Otherwise the series is reassigned, through the group collection, to a group of
                // the same chart type on the requested axis group.
                if (AxisGroup != value)
                {
                    // The AxisGroup value is cast to int and passed as the target axis group
                    // index; false is the last argument here, while SetChartType passes true.
                    GetGroups().SetSeriesChartType(this, group.GetChartType(), (int)value, false);
                    OnChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.All);
                }
            }
            else
            {
                ChartHelper.ThrowInvalidForChartType();
            }
        }
    }

    public BarShape BarShape
    {
        get
        {
            return GetStyle().GetBarShape().GetShape();
        }
        set
        {
            BeginEdit();
            ChartHelper.Validate(value);
            // In a stacked group all series share one bar shape, so the shape is stored on the
            // chart group. Otherwise only this series and those of its points that have their own
            // style change.
            if (GetChartGroup().IsStacked())
            {
                GetChartGroup().SetBarShape(value);
            }
            else
            {
                ApplyBarShape(value);
            }
            // The change is reported through the chart group with the Series invalidate scope,
            // whichever branch stored the shape.
            GetChartGroup().OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.ChartType, InvalidateScope.Series);
        }
    }

    public object BubbleSizes
    {
        get
        {
            BeginRead();
            // CheckDataKind rejects chart groups whose series have no bubble sizes before the
            // reference is touched.
            GetChartGroup().CheckDataKind(SeriesDataKind.BubbleSizes);
            // Returns the formula text of the reference, not the evaluated numbers.
            return data.GetBubbleSizesRef().GetFormulaText();
        }
        set
        {
            BeginEdit();
            GetChartGroup().CheckDataKind(SeriesDataKind.BubbleSizes);
            // Passes true as the second argument, as XValues does; Values passes false. The effect
            // of that flag lives in ChartSeries.SetValue.
            data.GetBubbleSizesRef().SetValue(value, true);
            OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
        }
    }

    public ChartType ChartType
    {
        get
        {
            // The series itself is passed, so the group can answer for this particular series
            // rather than for the group as a whole.
            return GetChartGroup().GetChartType(this);
        }
        set
        {
            // applyToChart is true, so a type that cannot be applied to this series alone is
            // applied to the whole chart instead of throwing; see SetChartType.
            SetChartType(value, true);
        }
    }

    public IDataLabels DataLabels
    {
        get
        {
            // The point collection itself implements IDataLabels, so it is returned directly when
            // labels are on. Callers get null when labels are off and must check for it.
            if (HasDataLabels)
            {
                return GetPoints();
            }
            return null;
        }
    }

    public IErrorBars ErrorBars
    {
        get
        {
            // Null when the series has no error bars, so callers must check for null or read
            // HasErrorBars first.
            return errorBars;
        }
    }

    public double Explosion
    {
        get
        {
            return GetStyle().GetExplosion().GetValue();
        }
        set
        {
            BeginEdit();
            // Negative values throw. The value is then rounded with Math.Round, which rounds
            // halves to even: 12.5 becomes 12 and 13.5 becomes 14.
            ChartHelper.CheckMinimum(value, 0d, "Explosion");
            int explosion = (int)Math.Round(value);
            GetStyle().GetExplosion().SetValue(explosion);
            // Points that already have their own style get the same explosion, and the shared
            // point style cache is cleared inside SetExplosion.
            GetPoints().SetExplosion(explosion);
            GetChartGroup().OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.ChartType, InvalidateScope.Series);
        }
    }

    public IChartFormat Format
    {
        get
        {
            // Each read builds a new format collection whose formats are the series format
            // followed by every point's own format (see LoadFormats), so a change made through it
            // reaches all of them.
            return GetPoints().CreateFormatCollection(SeriesFormatScope.Series);
        }
    }

    public bool Has3DEffect
    {
        get
        {
            // The bubble 3-D flag is stored on the smooth state of the style, next to the
            // smooth-line flag.
            return GetStyle().GetSmooth().IsBubble3D();
        }
        set
        {
            BeginEdit();
            GetStyle().GetSmooth().SetBubble3D(value);
            // Points with their own style get the same flag, so none of them keeps an older 3-D
            // setting.
            GetPoints().SetHas3DEffect(value);
            GetChartGroup().OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.ChartType, InvalidateScope.Series);
        }
    }

    public bool HasDataLabels
    {
        get
        {
            BeginRead();
            // True only when the group supports labels and the series-level default labels are
            // visible. Labels set on single points do not make this true.
            return GetChartGroup().SupportsLabels() && GetPoints().HasVisibleLabels();
        }
        set
        {
            GetChartGroup().SupportsLabels();
            BeginEdit();
            // SetHasDataLabels also disposes every point label, so switching series labels on or
            // off resets per-point label overrides.
            GetPoints().SetHasDataLabels(value);
            OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
        }
    }

    public bool HasErrorBars
    {
        get
        {
            return HasErrorBarCollection();
        }
        set
        {
            BeginEdit();
            ChartGroup group = GetChartGroup();
            // Each direction is asked separately, because some groups support only one of them.
            bool supportsX = group.GetFlags().SupportsErrorBars(ErrorBarDirection.X);
            bool supportsY = group.GetFlags().SupportsErrorBars(ErrorBarDirection.Y);
            if (!supportsX && !supportsY)
            {
                // Thrown before anything changes, even when the value is false.
                ChartHelper.ThrowInvalidForChartType();
            }
            // Turning on adds fixed-value bars of 0.5 on both sides for every supported direction.
            // Each ErrorBar call checks writability and sends its own change notice.
            if (value)
            {
                if (supportsX)
                {
                    ErrorBar(ErrorBarDirection.X, ErrorBarInclude.Both, ErrorBarType.FixedValue, 0.5);
                }
                if (supportsY)
                {
                    ErrorBar(ErrorBarDirection.Y, ErrorBarInclude.Both, ErrorBarType.FixedValue, 0.5);
                }
            }
            else
            {
                // Turning off disposes every bar with the sheet as context and sets errorBars to
                // null, so HasErrorBars then reads false.
                DisposeErrorBars();
                OnChanged(ChartChangeKind.ErrorBars, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
            }
        }
    }

    internal bool HasErrorBarCollection()
    {
        // A non-null collection always holds at least one bar here, because the code that empties
        // it also sets the field to null.
        return errorBars != null;
    }

    public bool HasLeaderLines
    {
        get
        {
            // Leader lines belong to the chart group, so this reads and writes state shared with
            // every other series in the group.
            return GetChartGroup().HasLeaderLines();
        }
        set
        {
            GetChartGroup().SetHasLeaderLines(value);
        }
    }

    public bool InvertIfNegative
    {
        get
        {
            // Reads the series style only; a point with its own style can differ.
            return GetStyle().GetFormat().GetInvertIfNegative();
        }
        set
        {
            BeginEdit();
            GetStyle().GetFormat().SetInvertIfNegative(value);
            // Points with their own style get the flag too, so each point follows the series after
            // this call.
            GetPoints().SetInvertIfNegative(value);
            OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
        }
    }

    public ILeaderLines LeaderLines
    {
        get
        {
            // Returns the group's leader lines object, shared by all series of the group.
            return GetChartGroup().GetLeaderLines();
        }
    }

    public SpreadsheetGear.Color MarkerBackgroundColor
    {
        get
        {
            // Marker colours are read from the series style's marker state; points with their own
            // style may differ.
            return GetStyle().GetMarker().GetBackColor();
        }
        set
        {
            BeginEdit();
            GetStyle().GetMarker().SetBackColor(value);
            // Copies the background colour onto points that have their own style, so every point
            // shows the new colour.
            GetPoints().SetMarkerBackgroundColor(value);
            OnChanged(ChartChangeKind.Marker, ModifyTypeInternal.Appearance);
        }
    }

    public SpreadsheetGear.Color MarkerForegroundColor
    {
        get
        {
            // The foreground colour comes from the same marker state as the background colour and
            // the size.
            return GetStyle().GetMarker().GetForeColor();
        }
        set
        {
            BeginEdit();
            GetStyle().GetMarker().SetForeColor(value);
            // As with the background colour, points with their own style receive the same value.
            GetPoints().SetMarkerForegroundColor(value);
            OnChanged(ChartChangeKind.Marker, ModifyTypeInternal.Appearance);
        }
    }

    public double MarkerSize
    {
        get
        {
            // The stored size is a whole number, because the setter rounds it.
            return GetStyle().GetMarker().GetSize();
        }
        set
        {
            BeginEdit();
            // Values outside 2 to 72 throw before anything changes. Rounding halves to even makes
            // 6.5 store 6 and 7.5 store 8.
            ChartHelper.CheckRange(value, 2d, 72d, "MarkerSize");
            int size = (int)Math.Round(value);
            GetStyle().GetMarker().SetSize(size);
            GetPoints().SetMarkerSize(size);
            OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
        }
    }

    public MarkerStyle MarkerStyle
    {
        get
        {
            // Read from the series marker state; individual points may override it.
            return GetStyle().GetMarker().GetStyle();
        }
        set
        {
            BeginEdit();
            // Invalid enum values throw before anything is stored.
            ChartHelper.Validate(value);
            GetStyle().GetMarker().SetStyle(value);
            GetPoints().SetMarkerStyle(value);
            // The change is reported through the chart group with the Series scope, like the other
            // style changes that can affect chart layout.
            GetChartGroup().OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.ChartType, InvalidateScope.Series);
        }
    }

    public string Name
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(SeriesDataKind.Name);
            // GetEvaluatedNameRef refreshes the reference first, so a name taken from a cell shows
            // the cell's current text.
            ChartSeries nameRef = data.GetEvaluatedNameRef();
            if (nameRef.HasTextValue() || nameRef.HasFormulaRef())
            {
                return nameRef.GetDisplayText();
            }
            // With neither literal text nor a formula, the name is built from the style's series
            // index plus one: index 0 gives "Series1" and index 4 gives "Series5". The position in
            // the collection is not used.
            return "Series" + (GetStyle().GetSeriesIndex() + 1).ToString();
        }
        set
        {
            BeginEdit();
            GetChartGroup().CheckDataKind(SeriesDataKind.Name);
            // A string that parses as a reference becomes a formula, other text is stored
            // literally; the method name says both are possible.
            data.GetNameRef().SetTextOrFormula(value, true);
            // Render is flagged as well as Layout, because the name appears in legend text.
            OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
        }
    }

    public int PlotLevel
    {
        get
        {
            BeginRead();
            return 0;
        }
        set
        {
            BeginEdit();
            GetChartGroup().OnChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType | ModifyTypeInternal.Render, InvalidateScope.Series);
        }
    }

    public IPoints Points
    {
        get
        {
            if (!GetChartGroup().SupportsTrendlineLabels())
            {
                return null;
            }
            return GetPoints();
        }
    }

    public bool Smooth
    {
        get
        {
            // Read from the smooth state of the series style; points with their own style can
            // differ.
            return GetStyle().GetSmooth().IsSmooth();
        }
        set
        {
            BeginEdit();
            GetStyle().GetSmooth().SetSmooth(value);
            // Points with their own style get the same smooth flag.
            GetPoints().SetSmooth(value);
            // Notified through the group with Layout, ChartType and Series flags, because the line
            // is drawn differently when smoothing changes.
            GetChartGroup().OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Layout | ModifyTypeInternal.ChartType | ModifyTypeInternal.Series, InvalidateScope.Series);
        }
    }

    public ITrendlines Trendlines
    {
        get
        {
            // Never null while the series is alive; the constructor creates it and only Dispose
            // clears it.
            return trendlines;
        }
    }

    public object Values
    {
        get
        {
            BeginRead();
            // CheckDataKind validates that the group has series values before the reference is
            // read.
            GetChartGroup().CheckDataKind(SeriesDataKind.Values);
            // Returns formula text, such as a range reference, not the evaluated numbers.
            return data.GetValuesRef().GetFormulaText();
        }
        set
        {
            GetChart().CheckUnprotected(false);
            GetChartGroup().CheckDataKind(SeriesDataKind.Values);
            // Passes false as the second argument, while categories, bubble sizes and the name
            // pass true.
            data.GetValuesRef().SetValue(value, false);
            OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
        }
    }

    public object XValues
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(SeriesDataKind.Categories);
            // The categories reference also holds the X values of scatter and bubble series;
            // WriteXml writes it as xVal in those cases.
            return data.GetCategoriesRef().GetFormulaText();
        }
        set
        {
            GetChart().CheckUnprotected(false);
            GetChartGroup().CheckDataKind(SeriesDataKind.Categories);
            // Same reference as the getter, with true as the second argument.
            data.GetCategoriesRef().SetValue(value, true);
            OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
        }
    }

    public void Delete()
    {
        // The chart is taken before Remove, because Remove disposes this series, and Dispose
        // clears data, which GetChart reads through.
        ChartImpl chart = GetChart();
        chart.CheckWritable();
        // Removing disposes this series, then invalidates and reorders all chart groups.
        collection.Remove(this);
        chart.NotifyChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
    }

    public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount)
    {
        BeginEdit();
        // Throws when the chart group does not support error bars in this direction.
        GetChartGroup().CheckErrorBars(direction);
        ChartHelper.Validate(direction, include, type, false);
        // With ErrorBarInclude.None, Set only removes the direction. The check that follows then
        // sets errorBars back to null if nothing is left, so HasErrorBars stays accurate.
        EnsureErrorBars().Set(direction, include, type, amount, null, null, true);
        if (!errorBars.HasAny())
        {
            errorBars = null;
        }
        OnChanged(ChartChangeKind.ErrorBars, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        // Returns null when the call removed the last bar.
        return errorBars;
    }

    public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, string plusValues, string minusValues)
    {
        BeginEdit();
        GetChartGroup().CheckErrorBars(direction);
        // Validate receives true in this overload and false in the fixed-amount overload.
        ChartHelper.Validate(direction, include, type, true);
        // The amount is 0. The plus and minus formulas are kept only when type is Custom; any
        // other type clears the bar's reference in SetValues.
        EnsureErrorBars().Set(direction, include, type, 0d, plusValues, minusValues, true);
        if (!errorBars.HasAny())
        {
            errorBars = null;
        }
        OnChanged(ChartChangeKind.ErrorBars, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
        return errorBars;
    }

    internal int GetAxisGroupIndex()
    {
        // Reads the axis group index from the chart group, so all series of one group share it.
        return GetChartGroup().GetAxisGroup();
    }

    internal ChartImpl GetChart()
    {
        // Goes through data, so this fails after Dispose has set data to null.
        return data.GetChart();
    }

    internal ChartGroup GetChartGroup()
    {
        if (chartGroup == null)
        {
            // The lookup uses the chart's current group list. Code that changes groupIndex must do
            // so through SetGroupIndex, Initialize or CopyFrom, which clear the cache; otherwise
            // the old group keeps being used.
            chartGroup = GetGroups().GetList().GetItem(groupIndex);
        }
        return chartGroup;
    }

    internal ChartGroup.ChartGroupCollection GetGroups()
    {
        return GetChart().GetChartGroups();
    }

    internal int GetGroupIndex()
    {
        return groupIndex;
    }

    internal void SetGroupIndex(int index)
    {
        groupIndex = index;
        // Clears the cached group so the next GetChartGroup looks up the new index.
        chartGroup = null;
    }

    internal ChartTypeInternal GetGroupKind()
    {
        return GetChartGroup().GetChartFamily();
    }

    internal ChartLayout.SeriesLayout GetLayout(bool create)
    {
        return GetChartGroup().GetSeriesLayout(create);
    }

    internal ChartLayout.DataSeries GetPlotLayout(bool create)
    {
        // Finds this series' entry in the layout's series list. When create is false the layout
        // may not exist yet.
        return GetLayout(create).GetSeriesList().Find(this);
    }

    internal SortKey2.KeyCollection2 GetSortKeys()
    {
        // The null-conditional returns null when the layout has no entry for this series.
        return GetPlotLayout(true)?.GetKeys();
    }

    internal DataSeriesFormat GetStyle()
    {
        return data.GetStyle();
    }

    internal SeriesData GetData()
    {
        return data;
    }

    internal ErrorBar2.ErrorBarCollection GetErrorBars()
    {
        return errorBars;
    }

    internal int GetIndex()
    {
        // Linear search on every call, and the result follows the current order of the collection,
        // not the style's series index.
        return collection.GetItems().IndexOf(this);
    }

    internal string GetBubbleSizesFormula()
    {
        // Unlike the BubbleSizes property, this internal accessor does not call CheckDataKind, so
        // it works for any group.
        BeginRead();
        return data.GetBubbleSizesRef().GetFormulaText();
    }

    internal void SetBubbleSizesFormula(string formula)
    {
        BeginEdit();
        // Stores formula text directly, with true as the flag, like the public setter.
        data.GetBubbleSizesRef().SetFormulaText(formula, true);
        OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
    }

    internal string GetNameFormula()
    {
        BeginRead();
        // Returns the formula when there is one and the literal text otherwise.
        return data.GetNameRef().GetFormulaOrText();
    }

    internal void SetNameFormula(string formula)
    {
        BeginEdit();
        // Uses the same text-or-formula rule as the public Name setter, without the data kind
        // check.
        data.GetNameRef().SetTextOrFormula(formula, true);
        OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
    }

    internal string GetXValuesFormula()
    {
        BeginRead();
        // No data kind check; the categories reference is read as it stands.
        return data.GetCategoriesRef().GetFormulaText();
    }

    internal void SetXValuesFormula(string formula)
    {
        BeginEdit();
        // Passes true for categories, matching the XValues setter.
        data.GetCategoriesRef().SetFormulaText(formula, true);
        OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
    }

    internal string GetValuesFormula()
    {
        BeginRead();
        // Formula text of the values reference, read without the data kind check.
        return data.GetValuesRef().GetFormulaText();
    }

    internal void SetValuesFormula(string formula)
    {
        BeginEdit();
        // Passes false, matching the Values property setter.
        data.GetValuesRef().SetFormulaText(formula, false);
        OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout);
    }

    internal SeriesData.DataPoint.DataPointCollection GetPoints()
    {
        return data.GetPoints();
    }

    internal Trendline.TrendlineCollection GetTrendlines()
    {
        return trendlines;
    }

    [Conditional("DEBUG")]
    internal void CheckState()
    {
        _ = errorBars;
    }

    internal void Dispose(Worksheet context)
    {
        // Error bars are disposed first, because DisposeErrorBars gets the sheet through GetChart,
        // which needs data. After data.Dispose the chart link is gone.
        DisposeErrorBars();
        trendlines.Dispose(context);
        data.Dispose(context);
        // All fields are set to null, so the object must not be used after this call.
        data = null;
        collection = null;
        trendlines = null;
        chartGroup = null;
    }

    internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
    {
        // Moves every stored formula reference after sheet edits. Data and trendlines always
        // exist, while error bars are optional and need the null check.
        data.UpdateReferences(update);
        if (errorBars != null)
        {
            errorBars.UpdateReferences(update);
        }
        trendlines.UpdateReferences(update);
    }

    internal void SaveState()
    {
        // SaveState and RestoreState walk the same parts in the same order: data, then any error
        // bars, then trendlines.
        data.SaveState();
        if (errorBars != null)
        {
            errorBars.SaveState();
        }
        trendlines.SaveState();
    }

    internal void RestoreState()
    {
        // Mirrors SaveState: each part's RestoreState is called where SaveState called SaveState.
        data.RestoreState();
        if (errorBars != null)
        {
            errorBars.RestoreState();
        }
        trendlines.RestoreState();
    }

    internal void ApplyDefaultFont(FontRecord font)
    {
        // Only the points and labels of the series data take the default font; trendlines and
        // error bars are not visited.
        data.ApplyDefaultFont(font);
    }

    internal void ReleaseLayouts()
    {
        // Releases cached layouts of labels and legend entries held under the points.
        data.ReleaseLayouts();
    }

    internal void ReleaseLegendEntries()
    {
        // Releases only legend entry state, leaving label layouts alone.
        data.ReleaseLegendEntries();
    }

    internal void FinishLoading(DataSeriesFormat defaultStyle)
    {
        // After loading, data that got a new style while reading takes defaultStyle, and pending
        // label flags become labels. Trendlines and error bars finish with no default style.
        data.FinishLoading(defaultStyle);
        trendlines.FinishLoading();
        if (errorBars != null)
        {
            errorBars.FinishLoading();
        }
    }

    internal void EvaluateReferences()
    {
        // Refreshes series and error bar references; trendline references are not refreshed here.
        data.EvaluateReferences();
        if (errorBars != null)
        {
            errorBars.EvaluateReferences();
        }
    }

    internal void ResetStyleCaches()
    {
        // Resets the automatic parts of the series style, then the same for every point that has
        // its own style.
        GetStyle().ResetAutomatic();
        GetPoints().ResetStyleCaches();
    }

    internal ChartAxis GetAxis(AxisType axisType)
    {
        // Axes belong to the chart group, so series in one group share them.
        return GetChartGroup().GetAxis(axisType);
    }

    internal void CopyFrom(ChartSeries2 source, FormulaCore.CopyContext context)
    {
        // groupIndex is replaced below, so the cached group is cleared to force a fresh lookup.
        chartGroup = null;
        groupIndex = source.groupIndex;
        // The source is copied part by part (data, trendlines, error bars), so this series ends up
        // a separate copy of it.
        data.CopyFrom(source.data, context);
        trendlines.CopyFrom(source.trendlines, context);
        if (source.errorBars != null)
        {
            // Creates this series' error bar collection if needed and copies every bar slot from
            // the source.
            EnsureErrorBars().CopyFrom(source.errorBars, context);
            return;
        }
        // The source has no error bars, so any error bars this series had are disposed.
        DisposeErrorBars();
    }

    internal void Initialize(int index)
    {
        // Used on new series: the group cache and any error bar collection are dropped. The old
        // collection is not disposed here.
        groupIndex = index;
        chartGroup = null;
        errorBars = null;
    }

    internal void OnChartTypeChanged(ChartType chartType, int axisGroupIndex)
    {
        // Uses the current chart group's flags to decide what the series may keep.
        ChartGroup group = GetChartGroup();
        data.OnChartTypeChanged(chartType);
        if (!group.IsBubble())
        {
            // Bubble sizes survive only in bubble groups; in any other group the reference is
            // cleared.
            data.GetBubbleSizesRef().Clear();
        }
        // Series and point styles are rebuilt for the new type and axis group.
        GetStyle().ApplyChartType(chartType, axisGroupIndex);
        GetPoints().OnChartTypeChanged(chartType, axisGroupIndex);
        ChartGroup.ChartGroupFlags flags = group.GetFlags();
        // Directions the new group cannot show are removed. For example, if the new group supports
        // only Y bars, XMinus and XPlus are disposed, and errorBars becomes null when no Y bar
        // existed.
        if (errorBars != null)
        {
            if (!flags.SupportsErrorBars(ErrorBarDirection.X))
            {
                errorBars.RemoveDirection(ErrorBarDirection.X);
            }
            if (!flags.SupportsErrorBars(ErrorBarDirection.Y))
            {
                errorBars.RemoveDirection(ErrorBarDirection.Y);
            }
            if (!errorBars.HasAny())
            {
                errorBars = null;
            }
        }
        if (!flags.SupportsTrendlines())
        {
            // Trendlines are cleared when the new group does not support them.
            trendlines.Clear(GetChart().GetSheet());
        }
    }

    internal void GetErrorBarSettings(ErrorBarDirection direction, out ErrorBarInclude include, out ErrorBarType type, out EndStyleCap endStyle, out double amount, out string plusValues, out string minusValues)
    {
        BeginRead();
        // Defaults when the series has no bars: include None, FixedValue, Cap, amount 1 and no
        // formulas. GetSettings overwrites only the values the bars supply.
        include = ErrorBarInclude.None;
        type = ErrorBarType.FixedValue;
        endStyle = EndStyleCap.Cap;
        amount = 1d;
        plusValues = minusValues = null;
        // HasErrorBars only tests for a collection; GetSettings then looks for bars in the
        // requested direction.
        if (HasErrorBars)
        {
            errorBars.GetSettings(direction, ref include, ref type, ref endStyle, ref amount, ref plusValues, ref minusValues);
        }
    }

    internal ErrorBar2.ErrorBarCollection EnsureErrorBars()
    {
        if (errorBars == null)
        {
            // Created on the first bar; code that empties it must set errorBars back to null (see
            // ErrorBar).
            errorBars = new ErrorBar2.ErrorBarCollection(this);
        }
        return errorBars;
    }

    internal ErrorBar2 AddErrorBar(ErrorBarSide side, SeriesData barData)
    {
        // Used while loading: puts a bar with ready-made data into the slot for side, or returns
        // the bar already in that slot.
        return EnsureErrorBars().GetOrAdd(side, barData);
    }

    private void DisposeErrorBars()
    {
        // Safe to call with no bars. GetChart must still work, so this runs before data is
        // released.
        if (errorBars != null)
        {
            errorBars.Dispose(GetChart().GetSheet());
            errorBars = null;
        }
    }

    internal void ReadXml(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter pointAdapter, ChartGroup group, SeriesXmlKind family)
    {
        SeriesReader seriesReader = new SeriesReader();
        seriesReader.reader = reader;
        seriesReader.series = this;
        seriesReader.pointAdapter = pointAdapter;
        seriesReader.chartGroup = group;
        seriesReader.family = family;
        // The element mask decides which child elements are read and which are skipped.
        seriesReader.elements = GetXmlElements(seriesReader.chartGroup, seriesReader.family);
        // isXY switches the reader between cat/val and xVal/yVal for categories and values.
        seriesReader.isXY = (seriesReader.elements & SeriesElements.XYValues) != 0;
        seriesReader.lineWidth = GetDefaultLineWidth(seriesReader.chartGroup, seriesReader.family);
        // Read is called once per child element, so the reader's fields carry state between
        // elements.
        seriesReader.reader.ReadChildren(new SimpleCallback(seriesReader.Read));
    }

    internal void WriteXml(XmlPartWriter writer, ChartGroup group, SeriesXmlKind family)
    {
        DataSeriesFormat style = GetStyle();
        DataSeriesFormat defaultStyle = group.GetSeriesFormat();
        ChartFormat format = style.GetFormat();
        SeriesElements elements = GetXmlElements(group, family);
        // Default line width for this family; point writers receive it too.
        double lineWidth = GetDefaultLineWidth(group, family);
        // Thin line is true when the default width is 0.75. That holds for every family except
        // Line (when IsView3DRightAngle is false), unfilled Radar and Scatter. 0.75 is exact in
        // both float and double, so this comparison is exact.
        bool isThinLine = lineWidth == 0.75;
        // References are refreshed first, so cached values and counts written below match current
        // cells.
        GetData().EvaluateReferences();
        writer.WriteStartElement("c", "ser");
        // idx is the style's series index and order is the position in the collection; after
        // reordering or deleting series the two can differ.
        writer.WriteIndexValElement("c", "idx", style.GetSeriesIndex());
        writer.WriteIndexValElement("c", "order", GetIndex());
        GetData().GetNameRef().WriteData(writer, SeriesElement.Text, "tx");
        // Shape properties are always written, whatever the mask holds.
        format.WriteShapeProperties(writer, isThinLine, true, lineWidth, false);
        if ((elements & SeriesElements.InvertIfNegative) != 0)
        {
            format.WriteInvertIfNegative(writer);
        }
        if ((elements & SeriesElements.PictureOptions) != 0)
        {
            format.WritePictureOptions(writer);
        }
        if ((elements & SeriesElements.Marker) != 0)
        {
            style.GetMarker().Write(writer, false);
        }
        if ((elements & SeriesElements.Explosion) != 0)
        {
            style.GetExplosion().Write(writer, false);
        }
        if ((elements & SeriesElements.DataPoints) != 0)
        {
            GetPoints().WriteDataPoints(writer, elements, isThinLine, lineWidth, false);
        }
        if ((elements & SeriesElements.DataLabels) != 0)
        {
            GetPoints().WriteDataLabels(writer, false);
        }
        if ((elements & SeriesElements.Trendlines) != 0)
        {
            trendlines.WriteXml(writer);
        }
        // Error bars are written only when the family allows them and a collection exists.
        if ((elements & SeriesElements.ErrorBars) != 0 && errorBars != null)
        {
            errorBars.WriteXml(writer, group);
        }
        // XY families write categories and values as xVal and yVal, all others as cat and val,
        // matching how SeriesReader reads them.
        if ((elements & SeriesElements.XYValues) != 0)
        {
            GetData().GetCategoriesRef().WriteData(writer, SeriesElement.Categories, "xVal");
            GetData().GetValuesRef().WriteData(writer, SeriesElement.Values, "yVal");
        }
        else
        {
            GetData().GetCategoriesRef().WriteData(writer, SeriesElement.Categories, "cat");
            GetData().GetValuesRef().WriteData(writer, SeriesElement.Values, "val");
        }
        if ((elements & SeriesElements.BubbleSize) != 0)
        {
            GetData().GetBubbleSizesRef().WriteData(writer, SeriesElement.Values, "bubbleSize");
        }
        if ((elements & SeriesElements.Bubble3D) != 0)
        {
            style.GetSmooth().WriteBubble3D(writer);
        }
        // A bar shape is written only when it differs from the group's default series shape, so a
        // shape taken from the group is not repeated for each series.
        if ((elements & SeriesElements.Shape) != 0 && defaultStyle.GetBarShape().GetShape() != style.GetBarShape().GetShape())
        {
            style.GetBarShape().Write(writer);
        }
        if ((elements & SeriesElements.Smooth) != 0)
        {
            // Smooth is read from the current series style; the element is emitted only for
            // families whose mask includes Smooth.
            GetStyle().GetSmooth().WriteSmooth(writer);
        }
        writer.WriteEndElement();
    }

    internal SeriesElements GetXmlElements(ChartGroup group, SeriesXmlKind family)
    {
        SeriesElements elements = SeriesElements.None;
        // Bubble3D is in every family's mask, including Surface, whose mask holds nothing else.
        elements |= SeriesElements.Bubble3D;
        // The IsView3DRightAngle result changes the mask for Area, Bar and Line.
        bool rightAngle = GetChart().IsView3DRightAngle();
        bool stacked = group.IsStacked();
        switch (family)
        {
            case SeriesXmlKind.Area:
                // Area: error bars are allowed only when IsView3DRightAngle is false, and
                // trendlines only when the group is also not stacked.
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.PictureOptions;
                if (!rightAngle)
                {
                    elements |= SeriesElements.ErrorBars;
                    if (!stacked)
                    {
                        elements |= SeriesElements.Trendlines;
                    }
                }
                break;
            case SeriesXmlKind.Bar:
                // Bar: when IsView3DRightAngle is true the series gets Shape. Otherwise it gets
                // ErrorBars, plus Trendlines when not stacked. A stacked bar series therefore
                // never gets trendlines.
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.InvertIfNegative | SeriesElements.PictureOptions;
                if (rightAngle)
                {
                    elements |= SeriesElements.Shape;
                }
                else
                {
                    elements |= SeriesElements.ErrorBars;
                    if (!stacked)
                    {
                        elements |= SeriesElements.Trendlines;
                    }
                }
                break;
            case SeriesXmlKind.Bubble:
                // Bubble series take both XY values and bubble sizes.
                elements |= SeriesElements.BubbleSize | SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.ErrorBars | SeriesElements.InvertIfNegative | SeriesElements.Trendlines | SeriesElements.XYValues;
                break;
            case SeriesXmlKind.Line:
                // Line: markers and smoothing always, error bars and trendlines under the same
                // view and stacking rules as Area.
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.Marker | SeriesElements.Smooth;
                if (!rightAngle)
                {
                    elements |= SeriesElements.ErrorBars;
                    if (!stacked)
                    {
                        elements |= SeriesElements.Trendlines;
                    }
                }
                break;
            case SeriesXmlKind.Pie:
                // Pie: labels, points and explosion only, with no error bars or trendlines.
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.Explosion;
                break;
            case SeriesXmlKind.Radar:
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints;
                // Filled radar series have no markers or smoothing.
                if (!group.IsFilled())
                {
                    elements |= SeriesElements.Marker | SeriesElements.Smooth;
                }
                break;
            case SeriesXmlKind.Scatter:
                // Scatter always allows error bars, trendlines and XY values, whatever the view.
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.ErrorBars | SeriesElements.Marker | SeriesElements.Smooth | SeriesElements.Trendlines | SeriesElements.XYValues;
                break;
            case SeriesXmlKind.Surface:
                break;
        }
        return elements;
    }

    private float GetDefaultLineWidth(ChartGroup group, SeriesXmlKind family)
    {
        // Everything that is not widened below keeps 0.75.
        float lineWidth = 0.75f;
        switch (family)
        {
            case SeriesXmlKind.Line:
                if (!GetChart().IsView3DRightAngle())
                {
                    // Line series get 2.25 only when IsView3DRightAngle is false.
                    lineWidth = 2.25f;
                }
                break;
            case SeriesXmlKind.Radar:
                if (!group.IsFilled())
                {
                    // Only unfilled radar series get the wider line.
                    lineWidth = 2.25f;
                }
                break;
            case SeriesXmlKind.Scatter:
                // Scatter always uses the wider line.
                lineWidth = 2.25f;
                break;
        }
        return lineWidth;
    }

    internal void SetChartType(ChartType chartType, bool applyToChart)
    {
        BeginEdit();
        // Invalid chart types throw before anything changes.
        ChartHelper.Validate(chartType, true);
        // With a single group holding a single series, changing this series is the same as
        // changing the chart, so the chart's type is set.
        if (GetChart().HasSingleChartGroup() && GetChart().HasSingleSeries())
        {
            GetChart().ChartType = chartType;
            return;
        }
        // 2-D non-scatter types can be mixed within one chart, so only this series moves into a
        // group of that type on its current axis group.
        if (ChartHelper.Is2DNonScatterLayout(ChartHelper.GetAxisLayout(chartType)))
        {
            GetGroups().SetSeriesChartType(this, chartType, GetAxisGroupIndex(), true);
            OnChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.All);
            return;
        }
        // For other types, such as scatter on a two-series column chart, the whole chart changes
        // when applyToChart is true; otherwise the call throws.
        if (applyToChart)
        {
            GetChart().ChartType = chartType;
            return;
        }
        ChartHelper.ThrowInvalidForChartType();
    }

    internal void SetRanges(SpreadsheetGear.IRange name, SpreadsheetGear.IRange xValues, SpreadsheetGear.IRange values, SpreadsheetGear.IRange bubbleSizes)
    {
        // Sets all four references from ranges, each with true as the flag. No writability check
        // is made and no change notice is sent here.
        data.GetNameRef().SetValue((object)name, true);
        data.GetCategoriesRef().SetValue((object)xValues, true);
        data.GetValuesRef().SetValue((object)values, true);
        data.GetBubbleSizesRef().SetValue((object)bubbleSizes, true);
    }

    internal void ApplyBarShape(BarShape shape)
    {
        // Changes only this series and its points that have their own style; BarShape decides when
        // the group should be used instead.
        GetStyle().GetBarShape().SetShape(shape);
        // The shared point style cache is cleared inside SetBarShape.
        GetPoints().SetBarShape(shape);
    }

    private void BeginRead()
    {
        // Every public getter that calls this throws when the chart cannot be read.
        GetChart().CheckReadable();
    }

    private void BeginEdit()
    {
        // Throws when the chart cannot be written, before any change is made.
        GetChart().CheckWritable();
    }

    private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
    {
        // Reports the change to the chart with the given kind and flags.
        GetChart().NotifyChanged(kind, flags);
    }

    SeriesFormatKind IStyleSet.GetFormatStyle()
    {
        // The format kind comes from the chart group, so it changes when the series moves to
        // another group.
        return GetChartGroup().GetChartFormat();
    }

    ChartGroup IStyleSet.GetChartGroup()
    {
        return GetChartGroup();
    }

    string IStyleSet.GetName(int index)
    {
        // The index is ignored; legend text is the public Name, which may be the generated
        // "SeriesN".
        return Name;
    }

    void IStyleSet.GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryKind)
    {
        // Reading options for this series' data come from its chart group.
        GetChartGroup().GetDataReadOptions(kind, out options, out categoryKind);
    }

    bool IStyleSet.IsSeries()
    {
        return true;
    }

    bool IStyleSet.SupportsData(SeriesDataKind kind)
    {
        // Bubble sizes are supported only in bubble groups; every other kind counts as supported.
        return kind != SeriesDataKind.BubbleSizes || GetChartGroup().IsBubble();
    }

    void IStyleSet.WriteRecords(BiffRecordStream stream)
    {
        stream.BeginRecord(BiffRecordStream.RecordType.SerToCrt);
        // The owner record of a series holds only the group index, as a 16-bit value.
        stream.WriteUInt16(groupIndex);
        stream.EndRecord();
    }

    internal ChartSeries2(SeriesCollection2 owner, SeriesData seriesData)
    {
        collection = owner;
        data = seriesData;
        // The series becomes the IStyleSet owner of seriesData, so the data resolves its group and
        // format kind through this series.
        data.SetOwner(this);
        // Trendlines always get a collection, while error bars wait for EnsureErrorBars.
        trendlines = new Trendline.TrendlineCollection(this);
    }

    /// <summary>
    /// Ordered list of a chart's series. Slots may briefly be null while loading (SetAt pads with
    /// nulls), and RemoveEmpty removes them afterwards.
    /// </summary>
    internal class SeriesCollection2 : ISeriesCollection
    {
        private ChartImpl chart;
        /// <summary>
        /// Order in this list is the series order used by GetIndex, the XML order element and
        /// record numbering.
        /// </summary>
        private FastList<ChartSeries2> items;

        public int Count
        {
            get
            {
                return items.GetCount();
            }
        }

        ISeries ISeriesCollection.this[int index]
        {
            get
            {
                // Indexes straight into the list, without any read check.
                return items.GetItem(index);
            }
        }

        ISeries ISeriesCollection.Add()
        {
            chart.CheckWritable();
            // Throws when the chart already has the maximum number of series.
            ChartHelper.CheckSeriesCount(Count);
            ChartSeries2 series, unused;
            // Adds one series at the end, in group 0; the second result is always null.
            AddSeries(Count, 0, out series, out unused);
            SeriesData seriesData = series.GetData();
            // A new series starts with the single constant value 1 and automatic categories.
            seriesData.GetValuesRef().SetNumber(1d);
            seriesData.GetCategoriesRef().SetAutomatic();
            OnChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            return series;
        }

        internal void RemoveEmpty()
        {
            // Walks backwards so removing an entry does not shift entries not yet visited.
            for (int i = items.GetCount() - 1; i >= 0; i--)
            {
                if (items.GetItem(i) == null)
                {
                    items.RemoveAt(i);
                }
            }
        }

        internal FastList<ChartSeries2> GetItems()
        {
            return items;
        }

        internal void ApplyDefaultFont(FontRecord font)
        {
            // Each series passes the font down to its points and labels.
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).ApplyDefaultFont(font);
            }
        }

        internal void ReleaseLayouts()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).ReleaseLayouts();
            }
        }

        internal void ReleaseLegendEntries()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).ReleaseLegendEntries();
            }
        }

        internal void Dispose(Worksheet context)
        {
            // Disposes every series, then sets the fields to null, so the collection cannot be
            // used afterwards.
            DisposeAll(context);
            items = null;
            chart = null;
        }

        internal void Remove(ChartSeries2 series)
        {
            // The position comes from a linear search of the list.
            int index = series.GetIndex();
            int removeCount = 1;
            ChartGroup.ChartGroupCollection groups = chart.GetChartGroups();
            // Written as a range, but removeCount is fixed at 1, so exactly one series is disposed
            // and removed.
            for (int end = index + removeCount, i = index; i < end; i++)
            {
                items.GetItem(i).Dispose(chart.GetSheet());
            }
            items.RemoveRange(index, removeCount);
            // Groups are invalidated and reordered after removal, because series positions feed
            // group layout.
            groups.Invalidate(InvalidateScope.All);
            groups.Reorder(false);
        }

        internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
        {
            // Forwards the adjuster to every series, which also covers its error bars and
            // trendlines.
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).UpdateReferences(update);
            }
        }

        internal void SaveState()
        {
            // SaveState on every series, in list order.
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).SaveState();
            }
        }

        internal void RestoreState()
        {
            // RestoreState on every series, in the same order as SaveState.
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).RestoreState();
            }
        }

        internal void EvaluateReferences()
        {
            // Refreshes every series' references and error bar references.
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).EvaluateReferences();
            }
        }

        internal void CopyFrom(SeriesCollection2 source, FormulaCore.CopyContext context)
        {
            // The old entries are dropped and a fresh series is built for each source entry.
            items.RemoveAll();
            FastList<ChartSeries2> sourceItems = source.items;
            int count = sourceItems.GetCount();
            items.EnsureCapacity(count);
            for (int i = 0; i < count; i++)
            {
                // Each source slot must hold a series, because CopyFrom reads its fields.
                ChartSeries2 sourceSeries = sourceItems.GetItem(i);
                ChartSeries2 series = CreateEmpty();
                series.CopyFrom(sourceSeries, context);
                items.Add(series);
            }
        }

        internal ChartSeries2 CreateSeries(int index)
        {
            // Data gets automatic categories and the series is bound to group index; no style is
            // created here.
            ChartSeries2 series = CreateEmpty();
            series.GetData().ResetReferences(true);
            series.Initialize(index);
            return series;
        }

        internal void Clear()
        {
            // Unlike Dispose, the list stays usable afterwards.
            DisposeAll(chart.GetSheet());
        }

        /// <summary>
        /// Smallest style series index no series uses, found by an O(n²) scan. Indices 0, 1 and 3
        /// give 2; indices 0, 1 and 2 give 3, the count. Every slot must hold a series with a
        /// style.
        /// </summary>
        internal int GetFirstUnusedIndex()
        {
            int count = items.GetCount();
            for (int index = 0; index < count; index++)
            {
                bool used = false;
                for (int i = 0; i < count; i++)
                {
                    if (items.GetItem(i).GetStyle().GetSeriesIndex() == index)
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                {
                    return index;
                }
            }
            return count;
        }

        /// <summary>
        /// One more than the highest style index, but never less than the count. Indices 0, 5 and 1
        /// give 6; indices 0, 1 and 2 give 3.
        /// </summary>
        internal int GetNextIndex()
        {
            int count = Count;
            int next = count;
            for (int i = 0; i < count; i++)
            {
                DataSeriesFormat style = items.GetItem(i).GetStyle();
                if (style.GetSeriesIndex() + 1 > next)
                {
                    next = style.GetSeriesIndex() + 1;
                }
            }
            return next;
        }

        internal void AddSeries(int index, int groupIndex, out ChartSeries2 series, out ChartSeries2 extra)
        {
            // The second result is always null.
            series = GetOrAdd(index, groupIndex);
            extra = null;
        }

        internal ChartSeries2 GetOrAdd(int index)
        {
            // Without a group index, new series go to the last chart group.
            return GetOrAdd(index, chart.GetChartGroups().Count - 1);
        }

        internal ChartSeries2 GetOrAdd(int index, int groupIndex)
        {
            // Appends until index exists: asking for index 4 on a list of two creates three series
            // (positions 2, 3 and 4), all in groupIndex.
            while (Count < index + 1)
            {
                Add(null, groupIndex);
            }
            return items.GetItem(index);
        }

        internal ChartSeries2 Add(SeriesData seriesData, int groupIndex)
        {
            bool created = false;
            ChartGroup.ChartGroupCollection groups = chart.GetChartGroups();
            ChartSeries2 series;
            // Null means a new series. Passing data means the series wraps data built elsewhere,
            // which is used as it is.
            if (seriesData == null)
            {
                seriesData = new SeriesData(chart);
                ChartGroup group = groups.GetList().GetItem(groupIndex);
                ChartGroupType plotKind = group.GetPlotKind();
                // Pie and BopPop groups copy the group's series format and use the current count
                // as the style index.
                if (plotKind == ChartGroupType.BopPop || plotKind == ChartGroupType.Pie)
                {
                    seriesData.CreateStyle(Count, group.GetSeriesFormat());
                }
                else
                {
                    // Other groups take the first unused style index, start from automatic
                    // defaults and apply the group's chart type and axis group.
                    seriesData.EnsureStyle(GetFirstUnusedIndex(), true).ApplyChartType(group.GetChartType(), group.GetAxisGroup());
                }
                seriesData.ResetReferences(true);
                created = true;
            }
            series = new ChartSeries2(this, seriesData);
            series.Initialize(groupIndex);
            items.Add(series);
            // Only a series with newly built data invalidates groups and marks the chart changed.
            if (created)
            {
                groups.Invalidate(InvalidateScope.All);
                chart.MarkChanged(ModifyTypeInternal.ChartType | ModifyTypeInternal.Series);
            }
            return series;
        }

        internal void SetAt(ChartSeries2 series, int position)
        {
            // Pads with nulls up to position, then stores the series there, overwriting whatever
            // was in that slot.
            EnsureCount(position + 1);
            items.SetItem(position, series);
        }

        internal void SetCount(int count)
        {
            // Grows through GetOrAdd, so new series go to the last chart group.
            while (Count < count)
            {
                GetOrAdd(Count);
            }
            // Shrinks by repeatedly removing the entry at position count; each removal disposes
            // that series and reorders the groups.
            while (count < Count)
            {
                Remove(items.GetItem(count));
            }
        }

        internal void WriteSeriesRecords(BiffRecordStream stream)
        {
            // One running index numbers all series first (0 to n-1), then every trendline, then
            // every error bar. For two series with one trendline on the second and Y bars on both
            // sides of the first: series 0 and 1, trendline 2, bars 3 and 4.
            int index = 0;
            int count = items.GetCount();
            for (int i = 0; i < count; i++)
            {
                items.GetItem(i).data.WriteRecords(stream, index++);
            }
            for (int i = 0; i < count; i++)
            {
                index = items.GetItem(i).trendlines.WriteRecords(stream, index);
            }
            for (int i = 0; i < count; i++)
            {
                ChartSeries2 series = items.GetItem(i);
                if (series.errorBars != null)
                {
                    index = series.errorBars.WriteRecords(stream, index);
                }
            }
        }

        internal void WriteLabelRecords(BiffRecordStream stream)
        {
            // Series and trendlines are numbered exactly as in WriteSeriesRecords, so each label
            // record matches its data record. Error bars come last there and have no labels, so
            // nothing is skipped.
            int index = 0;
            int count = items.GetCount();
            for (int i = 0; i < count; i++)
            {
                items.GetItem(i).GetPoints().WriteLabelRecords(stream, index++);
            }
            for (int i = 0; i < count; i++)
            {
                index = items.GetItem(i).trendlines.WriteLabelRecords(stream, index);
            }
        }

        private void EnsureCount(int count)
        {
            // Grows capacity once before padding with nulls.
            if (items.GetCount() < count)
            {
                items.EnsureCapacity(count);
            }
            while (items.GetCount() < count)
            {
                items.Add(null);
            }
        }

        private ChartSeries2 CreateEmpty()
        {
            // Data with no style and blank references; callers copy into it or initialise it.
            SeriesData seriesData = new SeriesData(chart);
            return new ChartSeries2(this, seriesData);
        }

        private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
        {
            // Collection-level changes are reported to the chart directly.
            chart.NotifyChanged(kind, flags);
        }

        private void DisposeAll(Worksheet context)
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.GetItem(i).Dispose(context);
            }
            // Items are removed after every series has been disposed.
            items.RemoveAll();
        }

        internal SeriesCollection2(ChartImpl owner)
        {
            chart = owner;
            // Starts empty; series come through Add, GetOrAdd, CopyFrom or SetAt.
            items = new FastList<ChartSeries2>();
        }
    }

    /// <summary>
    /// Data block shared by series, error bars and trendlines: four ChartSeries references, an
    /// optional series style and a point collection. The owner IStyleSet supplies the group, format
    /// kind and supported data kinds.
    /// </summary>
    internal class SeriesData : ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource, ChartSeries.IChartHost, DataSeriesFormat.ISeriesHost
    {
        /// <summary>
        /// Set through SetOwner by the series, error bar or trendline that wraps this data.
        /// </summary>
        private IStyleSet owner;
        private ChartImpl chart;
        private SeriesData.DataPoint.DataPointCollection points;
        private ChartSeries nameRef;
        private ChartSeries valuesRef;
        private ChartSeries categoriesRef;
        private ChartSeries bubbleSizesRef;
        /// <summary>
        /// Series-level style. It is null until EnsureStyle or CreateStyle runs, and CopyFrom sets
        /// it to null when the source has none.
        /// </summary>
        private DataSeriesFormat style;
        /// <summary>
        /// Set when EnsureStyle creates the style. FinishLoading then copies the default style into
        /// it once and clears the flag.
        /// </summary>
        private bool styleIsNew;

        DataSeriesFormat ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetHost(int index)
        {
            // The series-level legend entry uses the series style, whatever index is passed.
            return GetStyle();
        }

        string ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetText(int index)
        {
            // The legend text comes from the owner, such as the series name or trendline name.
            return owner.GetName(index);
        }

        ChartLegend.akv ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetEntryOptions(int index)
        {
            // Legend options come from the series legend entry held by the points.
            return GetPoints().GetLegendEntry();
        }

        SeriesFormatKind DataSeriesFormat.ISeriesHost.GetGroupType()
        {
            return GetFormatStyle();
        }

        ChartImpl DataSeriesFormat.ISeriesHost.GetPalette()
        {
            return chart;
        }

        /// <summary>
        /// The series-level host never reports a point count; the point collection and the points
        /// answer that question.
        /// </summary>
        bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
        {
            count = 0;
            return false;
        }

        void DataSeriesFormat.ISeriesHost.ApplyFillFormat(PropertyCategory change)
        {
            // A fill change on the series style drops the shared point style, so the next point
            // that uses it copies the new fill.
            GetPoints().ClearStyleCache();
        }

        ChartImpl ChartSeries.IChartHost.GetChart()
        {
            return chart;
        }

        string ChartSeries.IChartHost.GetSeriesText()
        {
            // This data keeps no separate series text, so the ChartSeries host calls get null and
            // do nothing.
            return null;
        }

        void ChartSeries.IChartHost.SetSeriesText(string name)
        {
        }

        ChartSeries ChartSeries.IChartHost.GetSeries(SeriesDataKind kind)
        {
            // Maps a data kind to one of the four references, or null for other kinds.
            return GetReference(kind);
        }

        void ChartSeries.IChartHost.GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryKind)
        {
            owner.GetCacheOptions(kind, out options, out categoryKind);
        }

        bool ChartSeries.IChartHost.HasDefaultValues(SeriesDataKind kind)
        {
            // Default values exist only for the kinds the owner supports.
            return owner.SupportsData(kind);
        }

        bool ChartSeries.IChartHost.StoresSeriesText(SeriesDataKind kind)
        {
            // Series text is never stored here.
            return false;
        }

        private SeriesFormatKind GetFormatStyle()
        {
            return owner.GetFormatStyle();
        }

        internal ChartGroup GetChartGroup()
        {
            return owner.GetChartGroup();
        }

        internal ChartImpl GetChart()
        {
            return chart;
        }

        internal ChartSeries GetBubbleSizesRef()
        {
            return bubbleSizesRef;
        }

        internal ChartSeries GetCategoriesRef()
        {
            return categoriesRef;
        }

        internal DataSeriesFormat GetStyle()
        {
            return style;
        }

        internal ChartSeries GetNameRef()
        {
            return nameRef;
        }

        internal ChartSeries GetEvaluatedNameRef()
        {
            // Refreshed before returning, so display text reflects current cells.
            nameRef.Refresh();
            return nameRef;
        }

        internal ChartSeries GetValuesRef()
        {
            return valuesRef;
        }

        internal ChartSeries GetEvaluatedValuesRef()
        {
            // Refreshed first, so counts and number formats read from it are current.
            valuesRef.Refresh();
            return valuesRef;
        }

        internal IStyleSet GetOwner()
        {
            return owner;
        }

        internal void SetOwner(IStyleSet value)
        {
            owner = value;
        }

        internal SeriesData.DataPoint.DataPointCollection GetPoints()
        {
            return points;
        }

        internal ChartSeries2 GetSeries()
        {
            // Throws InvalidCastException when the owner is an error bar or trendline.
            return (ChartSeries2)GetOwner();
        }

        internal bool IsStyleNew()
        {
            return styleIsNew;
        }

        internal void SetStyleNew(bool value)
        {
            styleIsNew = value;
        }

        [Conditional("DEBUG")]
        internal void CheckState()
        {
        }

        internal void Dispose(Worksheet context)
        {
            // Each reference is detached from the sheet context before the points are disposed.
            // The style is dropped but not disposed.
            nameRef.Detach(context);
            valuesRef.Detach(context);
            categoriesRef.Detach(context);
            bubbleSizesRef.Detach(context);
            points.Dispose(context);
            nameRef = null;
            valuesRef = null;
            categoriesRef = null;
            bubbleSizesRef = null;
            style = null;
            points = null;
            chart = null;
        }

        internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
        {
            nameRef.Remap(update);
            valuesRef.Remap(update);
            categoriesRef.Remap(update);
            bubbleSizesRef.Remap(update);
            points.UpdateReferences(update);
        }

        internal void SaveState()
        {
            // Resets each reference's calc count; the points then save their label and legend
            // state.
            valuesRef.ResetCalcCount();
            bubbleSizesRef.ResetCalcCount();
            categoriesRef.ResetCalcCount();
            nameRef.ResetCalcCount();
            points.SaveState();
        }

        internal void RestoreState()
        {
            // Updates each reference's sheet link; the points then restore their labels and legend
            // entries.
            valuesRef.UpdateSheetReference();
            bubbleSizesRef.UpdateSheetReference();
            categoriesRef.UpdateSheetReference();
            nameRef.UpdateSheetReference();
            points.RestoreState();
        }

        internal void ApplyDefaultFont(FontRecord font)
        {
            // Fonts go only to labels and legend entries; the series style has no font.
            points.ApplyDefaultFont(font);
        }

        internal void ReleaseLayouts()
        {
            points.ReleaseLayouts();
        }

        internal void ReleaseLegendEntries()
        {
            points.ReleaseLegendEntries();
        }

        internal void FinishLoading(DataSeriesFormat defaultStyle)
        {
            // Only a style created while loading is replaced, and only once. Error bars and
            // trendlines pass null and keep the automatic style they were given.
            if (styleIsNew)
            {
                if (defaultStyle != null)
                {
                    style.CopyFrom(defaultStyle);
                }
                styleIsNew = false;
            }
            // Turns label flags recorded on the style while loading into real label objects.
            points.ApplyPendingLabelFlags();
        }

        internal DataSeriesFormat CreateStyle(int index, DataSeriesFormat template)
        {
            // The style is created only once from template; later calls return the existing style
            // and ignore both arguments.
            if (style == null)
            {
                style = EnsureStyle(index, false);
                style.CopyFrom(template);
            }
            return style;
        }

        internal DataSeriesFormat EnsureStyle(int index, bool applyDefaults)
        {
            if (style == null)
            {
                // 65535 is passed as the point index of a series-level style; the three-argument
                // overload relies on the same value.
                style = new DataSeriesFormat(this, index, 65535);
                if (applyDefaults)
                {
                    // applyDefaults starts the new style from automatic settings.
                    style.MakeAutomatic();
                }
                // Flags the style so FinishLoading can replace it with the default style.
                styleIsNew = true;
            }
            return style;
        }

        internal DataSeriesFormat EnsureStyle(int index, int pointIndex, bool applyDefaults)
        {
            // A point index of 65535 selects the series style; any other index reaches that
            // point's own style, creating the point if needed.
            if (pointIndex == 65535)
            {
                return EnsureStyle(index, applyDefaults);
            }
            return points.GetOrCreate(pointIndex).EnsureStyle(index, pointIndex, applyDefaults);
        }

        internal ChartSeries GetReference(SeriesDataKind kind)
        {
            switch (kind)
            {
                case SeriesDataKind.Name:
                    return nameRef;
                case SeriesDataKind.Values:
                    return valuesRef;
                case SeriesDataKind.Categories:
                    return categoriesRef;
                case SeriesDataKind.BubbleSizes:
                    return bubbleSizesRef;
                // Unknown kinds give null.
                default:
                    return null;
            }
        }

        internal void EvaluateReferences()
        {
            // Refreshes all four references, so any order of reads afterwards sees current values.
            valuesRef.Refresh();
            bubbleSizesRef.Refresh();
            categoriesRef.Refresh();
            nameRef.Refresh();
        }

        internal void ClearCaches()
        {
            // Cleared after a chart type change, because cached values depend on the type.
            bubbleSizesRef.ClearCache();
            categoriesRef.ClearCache();
            valuesRef.ClearCache();
            nameRef.ClearCache();
        }

        internal void CopyFrom(SeriesData source, FormulaCore.CopyContext context)
        {
            // Copies the four references, the style and the points. styleIsNew is copied too, so a
            // copy taken during loading still receives the default style.
            bubbleSizesRef.CopyFrom(source.bubbleSizesRef, context);
            categoriesRef.CopyFrom(source.categoriesRef, context);
            nameRef.CopyFrom(source.nameRef, context);
            valuesRef.CopyFrom(source.valuesRef, context);
            DataSeriesFormat sourceStyle = source.style;
            if (sourceStyle != null)
            {
                // Creates a style with the source's series index, without defaults, and copies
                // every setting.
                EnsureStyle(sourceStyle.GetSeriesIndex(), false).CopyFrom(sourceStyle);
            }
            else
            {
                style = null;
            }
            points.CopyFrom(source.points, context);
            styleIsNew = source.styleIsNew;
        }

        internal void ShareReferences(SeriesData source)
        {
            // Values, categories and bubble sizes become the very same objects as in source, and
            // their host is moved to this data. The name reference stays separate.
            bubbleSizesRef = source.bubbleSizesRef;
            categoriesRef = source.categoriesRef;
            valuesRef = source.valuesRef;
            bubbleSizesRef.SetHost(this);
            categoriesRef.SetHost(this);
            valuesRef.SetHost(this);
        }

        internal void ResetReferences(bool defaultCategories)
        {
            nameRef.Reset();
            valuesRef.Reset();
            categoriesRef.Reset();
            bubbleSizesRef.Reset();
            // Automatic categories are set only when asked; error bars and trendlines pass false.
            if (defaultCategories)
            {
                categoriesRef.SetAutomatic();
            }
        }

        internal void OnChartTypeChanged(ChartType chartType)
        {
            // The chartType argument is not used; only the four reference caches are cleared.
            ClearCaches();
        }

        internal void ReadSeriesRecord(BiffRecordStream stream)
        {
            // Reads six 16-bit fields in the order WriteRecords writes them: category kind, value
            // kind, category count, value count, bubble-size kind and bubble-size count.
            ChartSeries.SeriesValueType categoriesKind = (ChartSeries.SeriesValueType)stream.ReadUInt16();
            ChartSeries.SeriesValueType valuesKind = (ChartSeries.SeriesValueType)stream.ReadUInt16();
            int categoriesCount = stream.ReadUInt16();
            int valuesCount = stream.ReadUInt16();
            ChartSeries.SeriesValueType bubbleSizesKind = (ChartSeries.SeriesValueType)stream.ReadUInt16();
            int bubbleSizesCount = stream.ReadUInt16();
            categoriesRef.InitCache(categoriesKind, categoriesCount);
            valuesRef.InitCache(valuesKind, valuesCount);
            // Each cache is sized from its count, so the cached values read next fit into it.
            bubbleSizesRef.InitCache(bubbleSizesKind, bubbleSizesCount);
        }

        internal void WriteRecords(BiffRecordStream stream, int seriesIndex)
        {
            // References are evaluated first, so data modes and counts describe current cells.
            EvaluateReferences();
            stream.BeginRecord(BiffRecordStream.RecordType.Series);
            stream.WriteUInt16((int)categoriesRef.GetDataMode());
            stream.WriteUInt16((int)valuesRef.GetDataMode());
            stream.WriteUInt16(categoriesRef.TotalCount());
            stream.WriteUInt16(valuesRef.TotalCount());
            stream.WriteUInt16((int)bubbleSizesRef.GetDataMode());
            stream.WriteUInt16(bubbleSizesRef.TotalCount());
            stream.EndRecord();
            // The references, point styles, owner record and legend records go inside a nested
            // begin/end block that follows the Series record.
            stream.WriteBegin();
            nameRef.Write(stream);
            valuesRef.Write(stream);
            categoriesRef.Write(stream);
            bubbleSizesRef.Write(stream);
            points.WriteStyleRecords(stream, seriesIndex);
            // The owner's record comes after the point styles: SerToCrt for series, SerParent plus
            // an auxiliary record for error bars and trendlines.
            owner.WriteRecords(stream);
            points.WriteLegendRecords(stream);
            stream.WriteEnd();
        }

        internal SeriesData(ChartImpl owner)
        {
            chart = owner;
            // All four references are created at once and never replaced except through
            // ShareReferences.
            nameRef = new ChartSeries(this, SeriesDataKind.Name);
            valuesRef = new ChartSeries(this, SeriesDataKind.Values);
            categoriesRef = new ChartSeries(this, SeriesDataKind.Categories);
            bubbleSizesRef = new ChartSeries(this, SeriesDataKind.BubbleSizes);
            points = new SeriesData.DataPoint.DataPointCollection(this);
        }

        /// <summary>
        /// One point of a series. A DataPoint exists only for points that were addressed. Its own
        /// style and label are optional overrides; when they are null the point uses the
        /// collection's shared style and default labels.
        /// </summary>
        internal class DataPoint : IPoint, IDataLabel, DataSeriesFormat.ISeriesHost
        {
            private SeriesData.DataPoint.DataPointCollection points;
            private DataSeriesFormat style;
            /// <summary>
            /// Own label, or null when the point follows the series default labels.
            /// </summary>
            private SeriesData.DataPoint.PointDataLabel label;
            private ChartLegend.akv legendEntry;
            /// <summary>
            /// Meaningful only in groups with a custom split; see SecondaryPlot.
            /// </summary>
            private bool inSecondaryPlot;
            /// <summary>
            /// Position of the point in the series; SetPoint keeps it equal to its slot in the
            /// collection.
            /// </summary>
            private int index;

            public IDataLabel DataLabel
            {
                get
                {
                    // Returns this point as its own IDataLabel when the label is visible,
                    // otherwise null.
                    if (HasDataLabel)
                    {
                        return this;
                    }
                    return null;
                }
            }

            public double Explosion
            {
                get
                {
                    // Effective value: the point's own style or the shared style copied from the
                    // series.
                    return GetStyle().GetExplosion().GetValue();
                }
                set
                {
                    BeginEdit();
                    ChartHelper.CheckMinimum(value, 0d, "Explosion");
                    int explosion = (int)Math.Round(value);
                    // The rounded value is compared first, so assigning the current value creates
                    // no own style and the point keeps following the series.
                    if (Explosion != explosion)
                    {
                        // GetOrCreateStyle copies the series style before the change, so the point
                        // keeps every other series setting.
                        GetOrCreateStyle().GetExplosion().SetValue(explosion);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public IChartFormat Format
            {
                get
                {
                    // Reading Format always gives the point its own style, even if nothing is
                    // changed afterwards.
                    return GetOrCreateStyle().GetFormat();
                }
            }

            public bool HasDataLabel
            {
                get
                {
                    BeginRead();
                    // Groups without label support always report false.
                    if (!GetChartGroup().SupportsLabels())
                    {
                        return false;
                    }
                    // An own label decides; otherwise the series default labels decide, and no
                    // defaults means no label.
                    if (label != null)
                    {
                        return label.IsVisible();
                    }
                    return points.GetDefaultLabels() != null && points.GetDefaultLabels().IsVisible();
                }
                set
                {
                    GetChartGroup().SupportsLabels();
                    BeginEdit();
                    // Only a real change creates a label. The new label is copied from the
                    // defaults before visibility is set.
                    if (HasDataLabel != value)
                    {
                        label = GetOrCreateLabel();
                        label.SetVisible(value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public bool InvertIfNegative
            {
                get
                {
                    return GetStyle().GetFormat().GetInvertIfNegative();
                }
                set
                {
                    BeginEdit();
                    // Compared with the effective value first, so an unchanged value does not
                    // split the point from the series.
                    if (InvertIfNegative != value)
                    {
                        GetOrCreateStyle().GetFormat().SetInvertIfNegative(value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public SpreadsheetGear.Color MarkerBackgroundColor
            {
                get
                {
                    return GetStyle().GetMarker().GetBackColor();
                }
                set
                {
                    BeginEdit();
                    // The colour is compared first; only a different colour creates the point's
                    // own style.
                    if (MarkerBackgroundColor != value)
                    {
                        GetOrCreateStyle().GetMarker().SetBackColor(value);
                        OnChanged(ChartChangeKind.Marker, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public SpreadsheetGear.Color MarkerForegroundColor
            {
                get
                {
                    return GetStyle().GetMarker().GetForeColor();
                }
                set
                {
                    BeginEdit();
                    // Same pattern as the background colour: compare, then create the own style
                    // only on change.
                    if (MarkerForegroundColor != value)
                    {
                        GetOrCreateStyle().GetMarker().SetForeColor(value);
                        OnChanged(ChartChangeKind.Marker, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public double MarkerSize
            {
                get
                {
                    return GetStyle().GetMarker().GetSize();
                }
                set
                {
                    BeginEdit();
                    // Same 2 to 72 range and rounding as the series property; 6.5 rounds to 6.
                    ChartHelper.CheckRange(value, 2d, 72d, "MarkerSize");
                    int size = (int)Math.Round(value);
                    // The rounded size is compared, so 6.4 on a point of size 6 changes nothing.
                    if (MarkerSize != size)
                    {
                        GetOrCreateStyle().GetMarker().SetSize(size);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public MarkerStyle MarkerStyle
            {
                get
                {
                    return GetStyle().GetMarker().GetStyle();
                }
                set
                {
                    BeginEdit();
                    ChartHelper.Validate(value);
                    // An own style is created only for a real change.
                    if (MarkerStyle != value)
                    {
                        GetOrCreateStyle().GetMarker().SetStyle(value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            public bool SecondaryPlot
            {
                get
                {
                    // Reads true only when the group uses a custom split and the point is flagged.
                    return GetChartGroup().SplitType == ChartSplitType.Custom && inSecondaryPlot;
                }
                set
                {
                    BeginEdit();
                    // With any other split type the setter does nothing and sends no notification.
                    if (GetChartGroup().SplitType == ChartSplitType.Custom)
                    {
                        inSecondaryPlot = value;
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            bool IDataLabel.AutoText
            {
                get
                {
                    // Here IsDeleted doubles as the auto-text flag: ResetText sets it and Text
                    // then builds the text from values.
                    return GetEffectiveLabel().IsDeleted;
                }
                set
                {
                    if (GetEffectiveLabel().IsDeleted != value)
                    {
                        GetOrCreateLabel().SetAutoText(value);
                    }
                }
            }

            SpreadsheetGear.IFont IDataLabel.Font
            {
                get
                {
                    // Reading the font creates the point's own label, copied from the series
                    // defaults.
                    return GetOrCreateLabel().GetFormat().Font;
                }
            }

            IChartFormat IDataLabel.Format
            {
                get
                {
                    // As with Font, reading the format gives the point its own label.
                    return GetOrCreateLabel().GetChartFormat();
                }
            }

            string IDataLabel.NumberFormat
            {
                get
                {
                    BeginRead();
                    // Shows the effective format: the label's own format, or else the number
                    // format of this point's value.
                    return GetChart().GetFormatCode(GetEffectiveNumberFormat(), false).ToString();
                }
                set
                {
                    BeginEdit();
                    // The format string is turned into a chart number format and stored on the
                    // point's own label.
                    GetOrCreateLabel().Series.SetNumberFormat(GetChart().GetFormat(value));
                    OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                }
            }

            bool IDataLabel.NumberFormatLinked
            {
                get
                {
                    BeginRead();
                    // Linked means the label stores no format of its own.
                    return !GetEffectiveLabel().Series.HasCachedValue();
                }
                set
                {
                    BeginEdit();
                    // This equality holds only when the state actually changes: value true while a
                    // format is stored, or false while none is.
                    if (GetEffectiveLabel().Series.HasCachedValue() == value)
                    {
                        DataLabelBase pointLabel = GetOrCreateLabel();
                        if (value)
                        {
                            // Linking clears the stored format, so the value's cell format shows.
                            pointLabel.Series.SetNumberFormat(null);
                        }
                        else
                        {
                            // Unlinking freezes the current value's format into the label.
                            pointLabel.Series.SetNumberFormat(GetChart().InternFormat(GetDefaultNumberFormat()));
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            private NumberFormat GetDefaultNumberFormat()
            {
                // The number format of this point's own value, read after a refresh.
                return points.GetData().GetEvaluatedValuesRef().FormatAt(index);
            }

            private NumberFormat GetEffectiveNumberFormat()
            {
                // Null when the label stores no format, in which case the value format is used.
                NumberFormat format = GetEffectiveLabel().Series.GetNumberFormat();
                if (format == null)
                {
                    format = GetDefaultNumberFormat();
                }
                return format;
            }

            int IDataLabel.Orientation
            {
                get
                {
                    // Effective label: the point's own label or the series defaults.
                    return GetEffectiveLabel().GetTextRotation();
                }
                set
                {
                    BeginEdit();
                    // true makes SetOrientation validate the angle.
                    GetOrCreateLabel().SetOrientation(value, true);
                    OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                }
            }

            DataLabelPosition IDataLabel.Position
            {
                get
                {
                    BeginRead();
                    // true asks GetPosition to turn a manual layout into Custom.
                    return GetEffectiveLabel().GetPosition(true);
                }
                set
                {
                    BeginEdit();
                    // Validated against the group, and the layout is marked IsSpecialCustom.
                    GetOrCreateLabel().SetPosition(value, true);
                    OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                }
            }

            bool IDataLabel.ShowBubbleSize
            {
                get
                {
                    return GetEffectiveLabel().GetFormat().ShowBubbleSize;
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetFormat().ShowBubbleSize != value)
                    {
                        // SetContent throws when the group cannot show bubble sizes.
                        GetOrCreateLabel().SetContent(LabelContent.BubbleSize, value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            bool IDataLabel.ShowCategoryName
            {
                get
                {
                    return GetEffectiveLabel().GetFormat().ShowCategoryName;
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetFormat().ShowCategoryName != value)
                    {
                        // The category name option is checked against the group the same way.
                        GetOrCreateLabel().SetContent(LabelContent.CategoryName, value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            bool IDataLabel.ShowLegendKey
            {
                get
                {
                    return GetEffectiveLabel().GetFormat().ShowLegendKey;
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetFormat().ShowLegendKey != value)
                    {
                        // Written straight to the format, without the group content check the
                        // other Show options get.
                        GetOrCreateLabel().GetFormat().ShowLegendKey = value;
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            bool IDataLabel.ShowPercentage
            {
                get
                {
                    return GetEffectiveLabel().GetFormat().ShowPercentage;
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetFormat().ShowPercentage != value)
                    {
                        // Percentage is checked against the group by SetContent.
                        GetOrCreateLabel().SetContent(LabelContent.Percentage, value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            bool IDataLabel.ShowValue
            {
                get
                {
                    return GetEffectiveLabel().GetFormat().ShowValue;
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetFormat().ShowValue != value)
                    {
                        // Showing the value goes through the same content check.
                        GetOrCreateLabel().SetContent(LabelContent.Value, value);
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }
            }

            string IDataLabel.Text
            {
                get
                {
                    BeginRead();
                    DataLabelBase effective = GetEffectiveLabel();
                    // A deleted label has no stored text, so text is built from the current
                    // values.
                    if (effective.IsDeleted)
                    {
                        return GetAutoText(effective.GetFormat());
                    }
                    return effective.GetText(false);
                }
                set
                {
                    BeginEdit();
                    // Null or empty text hides the point's label instead of storing empty text.
                    if (value != null && value.Length > 0)
                    {
                        GetOrCreateLabel().SetLabelText(value);
                        return;
                    }
                    HasDataLabel = false;
                }
            }

            internal ChartGroup GetChartGroup()
            {
                return points.GetChartGroup();
            }

            internal ChartImpl GetChart()
            {
                return points.GetChart();
            }

            internal DataSeriesFormat GetStyle()
            {
                // Without an own style, the result is the collection's shared style. That single
                // object is reused for every point and re-pointed at this index on each call, so
                // callers must not keep it.
                if (style != null)
                {
                    return style;
                }
                return points.GetSharedStyle(index);
            }

            internal DataLabelBase GetEffectiveLabel()
            {
                if (label != null)
                {
                    return label;
                }
                // Null when neither the point nor the series has labels.
                return points.GetDefaultLabels();
            }

            internal DataLabelBase GetLabel()
            {
                return label;
            }

            internal int GetIndex()
            {
                return index;
            }

            internal ChartLegend.akv GetLegendEntry()
            {
                return legendEntry;
            }

            internal Workbook GetSettings()
            {
                return GetChart().GetWorkbook();
            }

            SeriesFormatKind DataSeriesFormat.ISeriesHost.GetGroupType()
            {
                return points.GetData().GetFormatStyle();
            }

            ChartImpl DataSeriesFormat.ISeriesHost.GetPalette()
            {
                return GetChart();
            }

            bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
            {
                return points.TryGetPointCount(out count);
            }

            void DataSeriesFormat.ISeriesHost.ApplyFillFormat(PropertyCategory change)
            {
            }

            [Conditional("DEBUG")]
            internal void CheckState()
            {
                points.GetItems().IndexOf(this);
            }

            internal void ApplyFonts(FontRecord labelFont, FontRecord labelFallbackFont, FontRecord entryFont)
            {
                // The label gets the label font and a fallback; the legend entry gets its own
                // font.
                if (label != null)
                {
                    label.ApplyStyle(labelFont, labelFallbackFont);
                }
                if (legendEntry != null)
                {
                    legendEntry.ApplyRunFormat(entryFont);
                }
            }

            internal void ReleaseLayouts(Worksheet context)
            {
                // Releases both the label text layout and the legend entry.
                ReleaseLabelLayout();
                ReleaseLegendEntry(context);
            }

            internal void ReleaseLabelLayout()
            {
                if (label != null)
                {
                    // Only the label's laid-out text is reset; its settings stay.
                    label.ResetLabelText();
                }
            }

            internal void ReleaseLegendEntry(Worksheet context)
            {
                if (legendEntry != null)
                {
                    legendEntry.삾(context);
                }
            }

            internal void Dispose(Worksheet context)
            {
                // Label and legend entry are released with the sheet context before the links are
                // dropped.
                DisposeLabel(context);
                DisposeLegendEntry(context);
                style = null;
                points = null;
            }

            internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
            {
                if (label != null)
                {
                    label.UpdateReferences(update);
                }
                if (legendEntry != null)
                {
                    legendEntry.UpdateReferences(update);
                }
            }

            internal void SaveState()
            {
                if (label != null)
                {
                    // Mirrors the collection-level SaveState for this point's label and legend
                    // entry.
                    label.ActivateSeries();
                }
                if (legendEntry != null)
                {
                    legendEntry.ActivateSeries();
                }
            }

            internal void RestoreState()
            {
                // Reverses SaveState for the label and legend entry.
                if (label != null)
                {
                    label.DeactivateSeries();
                }
                if (legendEntry != null)
                {
                    legendEntry.DeactivateSeries();
                }
            }

            internal DataSeriesFormat EnsureStyle(int seriesIndex, int pointIndex, bool applyDefaults)
            {
                // Used while loading. Unlike GetOrCreateStyle it does not copy the series style or
                // reset the collection version.
                if (style == null)
                {
                    style = new DataSeriesFormat(this, seriesIndex, pointIndex);
                    if (applyDefaults)
                    {
                        style.MakeAutomatic();
                    }
                }
                return style;
            }

            internal SeriesData.DataPoint.PointDataLabel EnsureLabel(DataLabelFormat format)
            {
                // The given format is used only when the point has no label yet.
                if (label == null)
                {
                    label = new SeriesData.DataPoint.PointDataLabel(this, format);
                }
                return label;
            }

            internal ChartLegend.akv EnsureLegendEntry(bool applyDefaults)
            {
                if (legendEntry == null)
                {
                    // applyDefaults resets the new entry; loading passes false so loaded values
                    // are not overwritten.
                    legendEntry = new ChartLegend.akv(GetChart());
                    if (applyDefaults)
                    {
                        legendEntry.Reset();
                    }
                }
                return legendEntry;
            }

            internal void ReadXml(StyleElementReader reader, SeriesElements elements, double lineWidth)
            {
                SeriesData.DataPoint.DataPointReader pointReader = new SeriesData.DataPoint.DataPointReader();
                pointReader.reader = reader;
                pointReader.point = this;
                pointReader.elements = elements;
                pointReader.lineWidth = lineWidth;
                // The own style is created from the series style first, so every setting the
                // element leaves out matches the series.
                GetOrCreateStyle();
                pointReader.format = style.GetFormat();
                // The invert flag is then cleared, so the point starts at false whatever the
                // series has, and only its own invertIfNegative element can turn it on.
                pointReader.format.SetInvertIfNegative(false);
                // The point joins the collection only when its idx child is read; a dPt without
                // idx is read but never stored.
                pointReader.reader.ReadChildren(new SimpleCallback(pointReader.Read));
            }

            internal void WriteXml(XmlPartWriter writer, SeriesElements elements, DataSeriesFormat seriesStyle, bool isThinLine, double lineWidth)
            {
                // Points without their own style write nothing.
                if (style != null)
                {
                    ChartFormat format = style.GetFormat();
                    ChartFormat seriesFormat = seriesStyle.GetFormat();
                    bool writeInvert = false;
                    bool writeMarker = false;
                    bool writeExplosion = false;
                    bool writeShape = false;
                    bool writePicture = false;
                    if ((elements & SeriesElements.InvertIfNegative) != 0)
                    {
                        // Each write flag is set only for an element the family allows and that
                        // differs from the series.
                        writeInvert = !(format.GetInvertIfNegative() == seriesFormat.GetInvertIfNegative());
                    }
                    if ((elements & SeriesElements.Marker) != 0)
                    {
                        writeMarker = !style.GetMarker().IsSameAs(seriesStyle.GetMarker());
                    }
                    if ((elements & SeriesElements.Explosion) != 0)
                    {
                        writeExplosion = !(style.GetExplosion().GetValue() == seriesStyle.GetExplosion().GetValue());
                    }
                    // Any fill difference writes spPr.
                    writeShape = !format.FillEquals(seriesFormat);
                    // Line differences count only for thin-line families; with the wider default
                    // line, a point that differs only in line writes no spPr.
                    if (isThinLine && !writeShape)
                    {
                        writeShape = !format.LineEquals(seriesFormat);
                    }
                    if ((elements & SeriesElements.PictureOptions) != 0)
                    {
                        writePicture = format.HasPictureOptions();
                    }
                    // A dPt is written when any flag is set. For example, a point differing only
                    // in fill writes idx and spPr, plus invertIfNegative when the family allows
                    // it.
                    if (writeInvert | writeMarker | writeExplosion | writeShape | writePicture)
                    {
                        writer.WriteStartElement("c", "dPt");
                        writer.WriteIndexValElement("c", "idx", index);
                        // invertIfNegative is written whenever the family allows it, even when
                        // only another setting differs.
                        if ((elements & SeriesElements.InvertIfNegative) != 0)
                        {
                            format.WriteInvertIfNegative(writer);
                        }
                        if (writeMarker)
                        {
                            style.GetMarker().Write(writer, true);
                        }
                        if (writeExplosion)
                        {
                            style.GetExplosion().Write(writer, true);
                        }
                        if (writeShape)
                        {
                            format.WriteShapeProperties(writer, isThinLine, true, lineWidth, false);
                        }
                        if (writePicture)
                        {
                            format.WritePictureOptions(writer);
                        }
                        writer.WriteEndElement();
                    }
                }
            }

            internal void ReadLabelElement(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties info)
            {
                // Every child element needs the label, so it is created first (copied from
                // defaults if any).
                GetOrCreateLabel();
                switch (reader.LocalName())
                {
                    case "delete":
                        // delete hides the label and records that in info.
                        label.SetVisible(false);
                        info.SetDeleted(true);
                        return;
                    case "layout":
                        label.GetLayout().ReadLayoutXML(reader);
                        return;
                    case "tx":
                        if (label.ReadText(reader))
                        {
                            // info records text only when ReadText reports that some was read.
                            info.SetTextDefined(true);
                        }
                        return;
                    case "extLst":
                        reader.SkipElement();
                        return;
                    default:
                        // Any other element is a label option, read together with info.
                        label.ReadDataLabel(reader, info);
                        return;
                }
            }

            internal void WriteLabelXml(XmlPartWriter writer, DataLabelFormat defaultFormat, bool writeText)
            {
                writer.WriteStartElement("c", "dLbl");
                writer.WriteIndexValElement("c", "idx", index);
                // Hidden labels are written as delete=true only.
                if (label.IsVisible())
                {
                    label.GetLayout().WriteLayoutXML(writer);
                    // When the label writes its own text, defaultFormat is passed on as null.
                    if (label.WriteText(writer))
                    {
                        defaultFormat = null;
                    }
                    label.WriteDataLabelOptions(writer, defaultFormat, writeText);
                }
                else
                {
                    writer.WriteBoolElement("c", "delete", true);
                }
                writer.WriteEndElement();
            }

            private void BeginRead()
            {
                // Each public point getter that reads values checks readability here first.
                GetChart().CheckReadable();
            }

            private void BeginEdit()
            {
                // Each point setter checks writability here before any change.
                GetChart().CheckWritable();
            }

            private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
            {
                GetChart().NotifyChanged(kind, flags);
            }

            private void DisposeLabel(Worksheet context)
            {
                if (label != null)
                {
                    // The label is destroyed with the sheet context before the field is cleared.
                    label.Destroy(context);
                    label = null;
                }
            }

            private void DisposeLegendEntry(Worksheet context)
            {
                if (legendEntry != null)
                {
                    // Released with the sheet context, then dropped.
                    legendEntry.Release(context);
                    legendEntry = null;
                }
            }

            private void CopyFrom(SeriesData.DataPoint source, FormulaCore.CopyContext context)
            {
                ChartImpl chart = GetChart();
                Worksheet disposeContext = chart.GetSheet();
                // Index and split flag are copied first; style, label and legend entry follow.
                index = source.index;
                inSecondaryPlot = source.inSecondaryPlot;
                DataSeriesFormat sourceStyle = source.style;
                if (sourceStyle != null)
                {
                    // The style is rebuilt with the source's series and point indices.
                    EnsureStyle(sourceStyle.GetSeriesIndex(), sourceStyle.GetPointIndex(), false).CopyFrom(sourceStyle);
                }
                else
                {
                    style = null;
                }
                DataLabelBase sourceLabel = source.label;
                if (sourceLabel != null)
                {
                    // A fresh format is used, so this point's label shares nothing with the
                    // source.
                    DataLabelFormat format = new DataLabelFormat(chart);
                    label = new SeriesData.DataPoint.PointDataLabel(this, format);
                    label.CopyFrom(sourceLabel, context);
                }
                else
                {
                    // The source has no label, so this point's own label is removed.
                    DisposeLabel(disposeContext);
                }
                ChartLegend.akv sourceEntry = source.legendEntry;
                if (sourceEntry != null)
                {
                    EnsureLegendEntry(false).CopyFrom(sourceEntry, context);
                    return;
                }
                // The source has no legend entry, so this point's entry is released.
                DisposeLegendEntry(disposeContext);
            }

            private void Initialize(int pointIndex)
            {
                // Clears every override, so the point follows the series.
                index = pointIndex;
                style = null;
                label = null;
                legendEntry = null;
                inSecondaryPlot = false;
            }

            private string GetAutoText(DataLabelFormat format)
            {
                // References are refreshed before the text is built; the colour output is
                // discarded.
                points.GetData().EvaluateReferences();
                SpreadsheetGear.Color color;
                return points.BuildLabelText(format, index, out color);
            }

            private DataSeriesFormat GetOrCreateStyle()
            {
                if (style == null)
                {
                    DataSeriesFormat seriesStyle = points.GetData().GetStyle();
                    // The new style copies the series style, so the point starts identical to the
                    // series.
                    style = new DataSeriesFormat(this, seriesStyle.GetSeriesIndex(), index);
                    style.CopyFrom(seriesStyle);
                    // Resetting the version makes format collections built earlier see a new
                    // version on the next call: if GetVersion last returned 3, it now returns 4.
                    points.ResetVersion();
                }
                return style;
            }

            private SeriesData.DataPoint.PointDataLabel GetOrCreateLabel()
            {
                if (label == null)
                {
                    DataLabelFormat format = new DataLabelFormat(GetChart());
                    label = new SeriesData.DataPoint.PointDataLabel(this, format);
                    DataLabelBase defaults = points.GetDefaultLabels();
                    // A new point label copies the series defaults when they exist.
                    if (defaults != null)
                    {
                        label.CopyFrom(defaults, null);
                    }
                    else
                    {
                        // Without defaults the label starts from default settings marked deleted,
                        // so it has auto text and shows whatever content the defaults enable.
                        format.SetDefaults(false);
                        format.SetDeleted(true);
                    }
                    // The version is reset for the same reason as in GetOrCreateStyle.
                    points.ResetVersion();
                }
                return label;
            }

            internal DataPoint(SeriesData.DataPoint.DataPointCollection owner)
            {
                points = owner;
            }

            /// <summary>
            /// Points of one series, stored sparsely (null for untouched points), plus the series
            /// default labels, a series legend entry, one reusable shared style and a version
            /// counter used by format collections.
            /// </summary>
            internal class DataPointCollection : IPoints, IDataLabels, ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource, DataSeriesFormat.ISeriesHost, ChartFormat.ChartFormatCollection.IFormatOwner
            {
                private SeriesData data;
                private FastList<SeriesData.DataPoint> items;
                /// <summary>
                /// Default labels for every point; trendline data stores its single label here.
                /// </summary>
                private SeriesData.DataPoint.DataPointCollection.CollectionDataLabels labels;
                private ChartLegend.akv legendEntry;
                /// <summary>
                /// Scratch style copied from the series style. GetSharedStyle changes its point
                /// index on every call, and ClearStyleCache drops it whenever series or point
                /// formatting changes.
                /// </summary>
                private DataSeriesFormat sharedStyle;
                /// <summary>
                /// Zero means stale; GetVersion then issues versionCounter + 1. Issued numbers only
                /// grow.
                /// </summary>
                private long version;
                private long versionCounter;

                IPoint IPoints.this[int index]
                {
                    get
                    {
                        BeginRead();
                        // A valid index creates the DataPoint on first access.
                        return GetPointChecked(index);
                    }
                }

                int IPoints.Count
                {
                    get
                    {
                        BeginRead();
                        // The count is the number of cached values, not the number of stored
                        // slots.
                        return GetCheckedPointCount();
                    }
                }

                IDataLabel IDataLabels.this[int index]
                {
                    get
                    {
                        BeginRead();
                        // The label of that point, or null when it shows none.
                        return GetPointChecked(index).DataLabel;
                    }
                }

                int IDataLabels.Count
                {
                    get
                    {
                        BeginRead();
                        return GetCheckedPointCount();
                    }
                }

                private SeriesData.DataPoint GetPointChecked(int index)
                {
                    // Valid indices run from 0 to count - 1: with 5 values, index 5 throws.
                    if (index < 0 || index >= GetCheckedPointCount())
                    {
                        ChartHelper.ThrowIndexOutOfRange();
                    }
                    return GetOrCreate(index);
                }

                private int GetCheckedPointCount()
                {
                    // Checks protection, then returns the cached value count.
                    GetChart().CheckUnprotected(false);
                    return GetPointCount();
                }

                bool IDataLabels.AutoText
                {
                    get
                    {
                        // Default labels with IsDeleted set count as auto text.
                        return GetDefaultLabels().IsDeleted;
                    }
                    set
                    {
                        // Only true is accepted; false throws.
                        if (!value)
                        {
                            ChartHelper.ThrowArgument("Value must be true.");
                        }
                        BeginEdit();
                        // Resets the text of the defaults and of every point label.
                        GetDefaultLabels().ResetText();
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.ResetText();
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                SpreadsheetGear.IFont IDataLabels.Font
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().Font;
                    }
                }

                IChartFormat IDataLabels.Format
                {
                    get
                    {
                        return CreateFormatCollection(SeriesFormatScope.DataLabels);
                    }
                }

                string IDataLabels.NumberFormat
                {
                    get
                    {
                        BeginRead();
                        return GetChart().GetFormatCode(GetEffectiveNumberFormat(), false).ToString();
                    }
                    set
                    {
                        BeginEdit();
                        // The format string is converted once and shared by all labels.
                        NumberFormat format = GetChart().GetFormat(value);
                        // Defaults first, then every point that has its own label gets the same
                        // format.
                        GetDefaultLabels().Series.SetNumberFormat(format);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.Series.SetNumberFormat(format);
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.NumberFormatLinked
                {
                    get
                    {
                        BeginRead();
                        // Linked means the default labels store no format.
                        return !GetDefaultLabels().Series.HasCachedValue();
                    }
                    set
                    {
                        BeginEdit();
                        int count = items.GetCount();
                        NumberFormat format;
                        if (value)
                        {
                            format = null;
                        }
                        else
                        {
                            // Unlinking checks the stored slot count with CheckDataPointCount
                            // before freezing the format of the first value.
                            ChartHelper.CheckDataPointCount(count);
                            format = GetChart().InternFormat(GetDefaultNumberFormat());
                        }
                        // One format, or null, goes to the defaults and to every point label.
                        GetDefaultLabels().Series.SetNumberFormat(format);
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.Series.SetNumberFormat(format);
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                private NumberFormat GetDefaultNumberFormat()
                {
                    // The format of the first value stands for the whole series.
                    return GetData().GetEvaluatedValuesRef().FirstFormat();
                }

                private NumberFormat GetEffectiveNumberFormat()
                {
                    NumberFormat format = GetDefaultLabels().Series.GetNumberFormat();
                    if (format == null)
                    {
                        // Falls back to the first value's format when the defaults store none.
                        format = GetDefaultNumberFormat();
                    }
                    return format;
                }

                int IDataLabels.Orientation
                {
                    get
                    {
                        return GetDefaultLabels().GetTextRotation();
                    }
                    set
                    {
                        BeginEdit();
                        // Validated once on the defaults, then applied to point labels without
                        // validation.
                        GetDefaultLabels().SetOrientation(value, true);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    // false skips validation, which already ran on the defaults.
                                    pointLabel.SetOrientation(value, false);
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                DataLabelPosition IDataLabels.Position
                {
                    get
                    {
                        BeginRead();
                        // The defaults' position, with a manual layout reported as Custom.
                        return GetDefaultLabels().GetPosition(true);
                    }
                    set
                    {
                        BeginEdit();
                        // Validates against the group and marks the layout IsSpecialCustom.
                        GetDefaultLabels().SetPosition(value, true);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    // false skips the check already made for the defaults.
                                    pointLabel.SetPosition(value, false);
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.ShowBubbleSize
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().ShowBubbleSize;
                    }
                    set
                    {
                        BeginEdit();
                        // The defaults change through SetContent, which checks the group, and only
                        // when different.
                        if (GetDefaultLabels().GetFormat().ShowBubbleSize != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.BubbleSize, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    // Point labels are set directly every time, without the group
                                    // check.
                                    pointLabel.GetFormat().ShowBubbleSize = value;
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.ShowCategoryName
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().ShowCategoryName;
                    }
                    set
                    {
                        BeginEdit();
                        // Same pattern: checked change on the defaults, direct assignment on point
                        // labels.
                        if (GetDefaultLabels().GetFormat().ShowCategoryName != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.CategoryName, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetFormat().ShowCategoryName = value;
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.ShowLegendKey
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().ShowLegendKey;
                    }
                    set
                    {
                        BeginEdit();
                        // The legend key is set without any content check, on the defaults and on
                        // every point label.
                        GetDefaultLabels().GetFormat().ShowLegendKey = value;
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetFormat().ShowLegendKey = value;
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.ShowPercentage
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().ShowPercentage;
                    }
                    set
                    {
                        BeginEdit();
                        // Percentage changes on the defaults go through the group check.
                        if (GetDefaultLabels().GetFormat().ShowPercentage != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.Percentage, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetFormat().ShowPercentage = value;
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                bool IDataLabels.ShowValue
                {
                    get
                    {
                        return GetDefaultLabels().GetFormat().ShowValue;
                    }
                    set
                    {
                        BeginEdit();
                        // Value display follows the same rule as the other Show options.
                        if (GetDefaultLabels().GetFormat().ShowValue != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.Value, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetFormat().ShowValue = value;
                                }
                            }
                        }
                        OnChanged(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }
                }

                internal void SetBarShape(BarShape shape)
                {
                    // Only points with their own style need the value; the others follow the
                    // series style.
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetBarShape().SetShape(shape);
                            }
                        }
                    }
                    // The shared style is dropped, so the next use copies the new series shape.
                    ClearStyleCache();
                }

                internal ChartGroup GetChartGroup()
                {
                    return data.GetChartGroup();
                }

                internal ChartImpl GetChart()
                {
                    return data.GetChart();
                }

                internal int GetPointCount()
                {
                    // Refreshes values, then returns the cached count.
                    return data.GetEvaluatedValuesRef().CachedCount();
                }

                internal int GetRecordCount()
                {
                    // Refreshes values, then returns TotalCount, which sizes binary records.
                    return data.GetEvaluatedValuesRef().TotalCount();
                }

                internal SeriesData GetData()
                {
                    return data;
                }

                internal DataLabelBase GetDefaultLabels()
                {
                    return labels;
                }

                internal DataLabelBase GetTrendlineLabel()
                {
                    // Trendline data keeps its single label in the same labels field.
                    return labels;
                }

                internal ChartFormat GetLabelsShapeFormat()
                {
                    // Null when the series has no default labels.
                    if (labels == null)
                    {
                        return null;
                    }
                    return labels.GetChartFormat();
                }

                internal void SetExplosion(int explosion)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetExplosion().SetValue(explosion);
                            }
                        }
                    }
                    // The shared style is recopied on its next use.
                    ClearStyleCache();
                }

                internal void SetHas3DEffect(bool value)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetSmooth().SetBubble3D(value);
                            }
                        }
                    }
                    // The cache is cleared after the flag has been copied to each point style.
                    ClearStyleCache();
                }

                internal bool HasVisibleLabels()
                {
                    // Only the series defaults are checked.
                    if (labels != null && labels.IsVisible())
                    {
                        return true;
                    }
                    return false;
                }

                internal void SetHasDataLabels(bool value)
                {
                    Worksheet context = GetChart().GetSheet();
                    if (value)
                    {
                        // Turning on makes series-scope labels visible, creating them from the
                        // group defaults if needed.
                        EnsureLabels(DataLabelScope.Series).SetVisible(true);
                    }
                    else
                    {
                        DisposeLabels(context);
                    }
                    // On and off alike, every point's own label is disposed, so afterwards all
                    // points follow the series setting.
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.DisposeLabel(context);
                        }
                    }
                }

                internal void SetInvertIfNegative(bool value)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                // Points with their own style get the invert flag.
                                pointStyle.GetFormat().SetInvertIfNegative(value);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal int GetStoredCount()
                {
                    // Stored slots, including null ones; this can exceed or fall short of the
                    // value count.
                    return items.GetCount();
                }

                /// <summary>
                /// True when no point below the point count has a label of its own; labels stored on
                /// points past the end do not count (the legend gives a single-series chart an entry
                /// per point only when one has).
                /// </summary>
                internal bool HasNoPointLabels()
                {
                    // For example, with 3 values and a label stored on point 5, the result is
                    // true. GetCheckedPointCount also checks protection.
                    int count = System.Math.Min(GetCheckedPointCount(), items.GetCount());
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null && point.label != null)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                internal FastList<SeriesData.DataPoint> GetItems()
                {
                    return items;
                }

                internal ChartLegend.akv GetLegendEntry()
                {
                    return legendEntry;
                }

                internal void SetMarkerBackgroundColor(SpreadsheetGear.Color color)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                // Copies the colour onto each point that has its own style.
                                pointStyle.GetMarker().SetBackColor(color);
                            }
                        }
                    }
                    // Clearing the cache makes the shared style copy the new series colour.
                    ClearStyleCache();
                }

                internal void SetMarkerForegroundColor(SpreadsheetGear.Color color)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetForeColor(color);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetMarkerSize(int size)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetSize(size);
                            }
                        }
                    }
                    // Each point with its own style takes the rounded size chosen by the series
                    // setter.
                    ClearStyleCache();
                }

                internal void SetMarkerStyle(MarkerStyle markerStyle)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetStyle(markerStyle);
                            }
                        }
                    }
                    // The marker style reaches points with their own style; the others follow the
                    // series.
                    ClearStyleCache();
                }

                internal void SetSmooth(bool value)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetSmooth().SetSmooth(value);
                            }
                        }
                    }
                    // After the smooth flag reaches point styles, the cache is cleared.
                    ClearStyleCache();
                }

                internal bool VaryColors()
                {
                    // Whether the group colours each point differently.
                    return GetChartGroup().VariesColors();
                }

                internal bool TryGetPointCount(out int count)
                {
                    bool varies = VaryColors();
                    // A count is reported only when colours vary by point; otherwise the count is
                    // 0 and the result false.
                    count = varies ? GetPointCount() : 0;
                    return varies;
                }

                internal Workbook GetSettings()
                {
                    return GetChart().GetWorkbook();
                }

                DataSeriesFormat ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetHost(int index)
                {
                    // A point legend entry uses the point's own or varied style, and the series
                    // style when neither exists.
                    DataSeriesFormat pointStyle = GetVariedStyle(index, true, true, true);
                    if (pointStyle == null)
                    {
                        pointStyle = GetSeriesStyle();
                    }
                    return pointStyle;
                }

                string ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetText(int index)
                {
                    // The legend text for a point is its formatted category value.
                    ChartSeries.ChartCache cache = data.GetCategoriesRef().GetCache();
                    FormulaCore.CalcValue value = null;
                    NumberFormat format = null;
                    if (cache != null)
                    {
                        value = cache.GetValue(index);
                        // The number format is read only for a present value; a null value is
                        // formatted with a null format.
                        if (value != null)
                        {
                            format = cache.GetNumberFormat(index);
                        }
                    }
                    return GetChart().FormatValue(value, format).ToString();
                }

                ChartLegend.akv ChartLayout.LegendLayout.LegendEntry.ILegendEntrySource.GetEntryOptions(int index)
                {
                    // Null for points that were never stored.
                    SeriesData.DataPoint point = TryGetPoint(index);
                    if (point == null)
                    {
                        return null;
                    }
                    return point.GetLegendEntry();
                }

                SeriesFormatKind DataSeriesFormat.ISeriesHost.GetGroupType()
                {
                    return GetData().GetFormatStyle();
                }

                ChartImpl DataSeriesFormat.ISeriesHost.GetPalette()
                {
                    return GetChart();
                }

                bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
                {
                    return TryGetPointCount(out count);
                }

                void DataSeriesFormat.ISeriesHost.ApplyFillFormat(PropertyCategory change)
                {
                }

                ChartImpl ChartFormat.ChartFormatCollection.IFormatOwner.GetChart()
                {
                    return GetChart();
                }

                long ChartFormat.ChartFormatCollection.IFormatOwner.GetVersion()
                {
                    // Returns the same number until ResetVersion marks it stale.
                    if (version != 0L)
                    {
                        return version;
                    }
                    // A new number is issued so format collections can tell their cached formats
                    // are outdated.
                    long next = versionCounter + 1L;
                    versionCounter = next;
                    version = next;
                    return next;
                }

                void ChartFormat.ChartFormatCollection.IFormatOwner.LoadFormats(FastList<ChartFormat> formats, SeriesFormatScope target)
                {
                    switch (target)
                    {
                        // DataLabels scope: default labels first, then each point label. Other
                        // scopes add nothing.
                        case SeriesFormatScope.DataLabels:
                            if (labels != null)
                            {
                                formats.Add(labels.GetChartFormat());
                            }
                            for (int count = items.GetCount(), i = 0; i < count; i++)
                            {
                                SeriesData.DataPoint point = items.GetItem(i);
                                if (point != null)
                                {
                                    DataLabelBase pointLabel = point.label;
                                    if (pointLabel != null)
                                    {
                                        formats.Add(pointLabel.GetChartFormat());
                                    }
                                }
                            }
                            return;
                        case SeriesFormatScope.Series:
                            // Series scope: the series format, then each point's own format.
                            formats.Add(GetData().GetStyle().GetFormat());
                            for (int count = items.GetCount(), i = 0; i < count; i++)
                            {
                                SeriesData.DataPoint point = items.GetItem(i);
                                if (point != null)
                                {
                                    DataSeriesFormat pointStyle = point.style;
                                    if (pointStyle != null)
                                    {
                                        formats.Add(pointStyle.GetFormat());
                                    }
                                }
                            }
                            return;
                    }
                }

                void ChartFormat.ChartFormatCollection.IFormatOwner.OnChanged(PropertyCategory change, SeriesFormatScope target)
                {
                    if (target == SeriesFormatScope.Series)
                    {
                        // Only series-scope changes drop the shared style.
                        ClearStyleCache();
                    }
                }

                internal void ResetVersion()
                {
                    // Marks the version stale; see GetVersion.
                    version = 0L;
                }

                [Conditional("DEBUG")]
                internal void CheckState()
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        items.GetItem(i);
                    }
                }

                internal void Dispose(Worksheet context)
                {
                    // Labels and the legend entry are released first, then each stored point.
                    DisposeLabels(context);
                    DisposeLegendEntry(context);
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.Dispose(context);
                        }
                    }
                    // Items are emptied and the links cleared, so the collection cannot be used
                    // afterwards.
                    items.RemoveAll();
                    items = null;
                    data = null;
                    sharedStyle = null;
                }

                internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
                {
                    // Moves formula references in labels, the legend entry and every point.
                    if (labels != null)
                    {
                        labels.UpdateReferences(update);
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.UpdateReferences(update);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.UpdateReferences(update);
                        }
                    }
                }

                internal void SaveState()
                {
                    // Saves defaults and the legend entry before the points.
                    if (labels != null)
                    {
                        labels.ActivateSeries();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.ActivateSeries();
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.SaveState();
                        }
                    }
                }

                internal void RestoreState()
                {
                    // Restores in the same order as SaveState.
                    if (labels != null)
                    {
                        labels.DeactivateSeries();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.DeactivateSeries();
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.RestoreState();
                        }
                    }
                }

                internal void CopyFrom(SeriesData.DataPoint.DataPointCollection source, FormulaCore.CopyContext context)
                {
                    // Points are rebuilt; null source slots stay null.
                    items.RemoveAll();
                    FastList<SeriesData.DataPoint> sourceItems = source.items;
                    int count = sourceItems.GetCount();
                    items.EnsureCapacity(count);
                    ChartImpl chart;
                    Worksheet disposeContext;
                    DataLabelBase sourceLabels;
                    ChartLegend.akv sourceEntry;
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint sourcePoint = sourceItems.GetItem(i);
                        SeriesData.DataPoint point = null;
                        if (sourcePoint != null)
                        {
                            // Each non-null source point gets a new point that copies it.
                            point = CreatePoint();
                            point.CopyFrom(sourcePoint, context);
                        }
                        items.Add(point);
                    }
                    chart = GetChart();
                    disposeContext = chart.GetSheet();
                    sourceLabels = source.labels;
                    if (sourceLabels != null)
                    {
                        // The default labels are recreated on a fresh format and copied from the
                        // source.
                        DataLabelFormat format = new DataLabelFormat(chart);
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        labels.CopyFrom(sourceLabels, context);
                    }
                    else
                    {
                        // The source has no default labels, so this collection's are destroyed.
                        DisposeLabels(disposeContext);
                    }
                    sourceEntry = source.legendEntry;
                    if (sourceEntry != null)
                    {
                        EnsureLegendEntry(false).CopyFrom(sourceEntry, context);
                    }
                    else
                    {
                        DisposeLegendEntry(disposeContext);
                    }
                    // The shared style and version are reset, because the styles changed
                    // wholesale.
                    ClearStyleCache();
                    ResetVersion();
                }

                internal bool HasNoPointStyles()
                {
                    GetData().GetStyle();
                    // Only points below both the stored slot count and the value count matter:
                    // with 10 slots, 4 values and an own style only on point 7, the result is
                    // true.
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null && point.style != null)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                internal void ApplyDefaultFont(FontRecord font)
                {
                    // All three fonts start as the given font.
                    FontRecord labelFont = font;
                    FontRecord labelFallbackFont = font;
                    FontRecord entryFont = font;
                    // When the series labels carry text properties, point labels use their run
                    // format if UsesNewerVersionFeatures is true, and otherwise get no fallback
                    // font.
                    if (labels != null && labels.GetFormat().HasTextProperties)
                    {
                        if (ChartHelper.UsesNewerVersionFeatures(GetSettings()))
                        {
                            labelFont = labels.GetFormat().TextRunFormat;
                        }
                        else
                        {
                            labelFallbackFont = null;
                        }
                    }
                    if (legendEntry != null)
                    {
                        // The series legend entry takes the given font.
                        legendEntry.ApplyRunFormat(font);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.ApplyFonts(labelFont, labelFallbackFont, entryFont);
                        }
                    }
                    if (labels != null)
                    {
                        // Series labels get the given font last, after the points have used their
                        // format.
                        labels.ApplyRunFormat(font);
                    }
                }

                internal void ReleaseLayouts()
                {
                    Worksheet context = GetChart().GetSheet();
                    if (labels != null)
                    {
                        // Resets the laid-out text of the default labels.
                        labels.ResetLabelText();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.삾(context);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            // Each point releases its label layout and legend entry.
                            point.ReleaseLayouts(context);
                        }
                    }
                }

                internal void ReleaseLegendEntries()
                {
                    Worksheet context = GetChart().GetSheet();
                    if (legendEntry != null)
                    {
                        // Only legend state is released here, for the series entry and each point
                        // entry.
                        legendEntry.삾(context);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.ReleaseLegendEntry(context);
                        }
                    }
                }

                internal void ReleaseLabelLayouts()
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            // Only point labels are reset, not the defaults;
                            // CollectionDataLabels.OnFontChanged relies on this.
                            point.ReleaseLabelLayout();
                        }
                    }
                }

                internal void ResetStyleCaches()
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                // Resets the automatic parts of each own point style.
                                pointStyle.ResetAutomatic();
                            }
                        }
                    }
                }

                internal ChartFormat.ChartFormatCollection CreateFormatCollection(SeriesFormatScope target)
                {
                    // A new collection bound to this owner and scope; it loads its formats through
                    // LoadFormats.
                    return new ChartFormat.ChartFormatCollection(this, target);
                }

                internal SeriesData.DataPoint CreatePoint()
                {
                    // An unattached point; it joins items only through SetPoint or GetOrCreate.
                    return new SeriesData.DataPoint(this);
                }

                internal SeriesData.DataPoint TryGetPoint(int index)
                {
                    // Indices past the stored slots give null, and stored slots may be null as
                    // well.
                    if (index >= items.GetCount())
                    {
                        return null;
                    }
                    return items.GetItem(index);
                }

                internal DataSeriesFormat GetPointStyle(int index)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    if (point != null)
                    {
                        DataSeriesFormat pointStyle = point.style;
                        if (pointStyle != null)
                        {
                            return pointStyle;
                        }
                    }
                    // Without an own style this returns the shared style, re-pointed at index.
                    return GetSharedStyle(index);
                }

                internal DataSeriesFormat GetVariedStyle(int index, bool varyFill, bool varyLine, bool varyMarker)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    DataSeriesFormat result;
                    if (point != null)
                    {
                        // A point's own style always wins.
                        DataSeriesFormat pointStyle = point.style;
                        if (pointStyle != null)
                        {
                            return pointStyle;
                        }
                    }
                    result = null;
                    // Without colour variation, the result is null.
                    if (VaryColors())
                    {
                        DataSeriesFormat seriesStyle = GetData().GetStyle();
                        // Each automatic part of the series is marked automatic again on the
                        // shared style. For example, with automatic fill, fixed line and varyLine
                        // true, only the fill is re-marked and the line stays copied from the
                        // series.
                        if (varyFill && seriesStyle.GetFormat().IsFillAutomatic())
                        {
                            result = GetSharedStyle(index);
                            result.GetFormat().SetFillAutomatic(true);
                        }
                        if (varyLine && seriesStyle.GetFormat().IsLineAutomatic())
                        {
                            result = GetSharedStyle(index);
                            result.GetFormat().SetLineAutomatic(true);
                        }
                        if (varyMarker)
                        {
                            DataSeriesFormat.MarkerState seriesMarker = seriesStyle.GetMarker();
                            ChartFormat markerFormat = seriesMarker.GetFormat();
                            bool autoMarker = seriesMarker.IsAutomatic();
                            bool autoFill = markerFormat.IsFillAutomatic();
                            bool autoLine = markerFormat.IsLineAutomatic();
                            // The marker is handled when the series marker itself, its fill or its
                            // line is automatic.
                            if (autoMarker | autoFill | autoLine)
                            {
                                result = GetSharedStyle(index);
                                DataSeriesFormat.MarkerState marker = result.GetMarker();
                                ChartFormat format = marker.GetFormat();
                                if (autoMarker)
                                {
                                    marker.SetAutomatic(true);
                                }
                                if (autoFill)
                                {
                                    format.SetFillAutomatic(true);
                                }
                                if (autoLine)
                                {
                                    format.SetLineAutomatic(true);
                                }
                            }
                        }
                    }
                    return result;
                }

                internal ChartFormat GetVariedFormat(int index, bool varyFill, bool varyLine, bool varyMarker)
                {
                    // The format of the varied style, or null when nothing varies.
                    DataSeriesFormat pointStyle = GetVariedStyle(index, varyFill, varyLine, varyMarker);
                    if (pointStyle == null)
                    {
                        return null;
                    }
                    return pointStyle.GetFormat();
                }

                internal DataSeriesFormat GetSharedStyle(int index)
                {
                    // Created on first use as a copy of the series style; after that only its
                    // point index changes.
                    if (sharedStyle == null)
                    {
                        DataSeriesFormat seriesStyle = GetData().GetStyle();
                        sharedStyle = new DataSeriesFormat(this, seriesStyle.GetSeriesIndex(), index);
                        sharedStyle.CopyFrom(seriesStyle);
                    }
                    // The same object is returned for every index, so a later call overwrites the
                    // index of an earlier result.
                    sharedStyle.SetPointIndex(index);
                    return sharedStyle;
                }

                internal void ClearStyleCache()
                {
                    // The next GetSharedStyle copies the series style afresh.
                    sharedStyle = null;
                }

                internal ChartFormat GetSeriesFormat()
                {
                    return GetSeriesStyle().GetFormat();
                }

                internal DataSeriesFormat GetSeriesStyle()
                {
                    // The series style of the owning data.
                    return GetData().GetStyle();
                }

                internal IChartFormat GetLabelsChartFormat()
                {
                    // Same as GetLabelsShapeFormat, typed as IChartFormat.
                    return GetLabelsShapeFormat();
                }

                internal IChartFormat GetPointLabelFormat(int index)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    if (point != null)
                    {
                        DataLabelBase pointLabel = point.label;
                        if (pointLabel != null)
                        {
                            // Format of the point's own label, or null.
                            return pointLabel.GetChartFormat();
                        }
                    }
                    return null;
                }

                internal DataLabelBase GetEffectiveLabel(int index)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    if (point != null && point.label != null)
                    {
                        // An own label wins; otherwise the defaults, which may be null.
                        return point.label;
                    }
                    return labels;
                }

                internal string BuildLabelText(DataLabelFormat format, int index, out SpreadsheetGear.Color color)
                {
                    ChartImpl chart = GetChart();
                    // The buffer belongs to the workbook set. It is cleared on entry and the
                    // result is copied out with ToString before returning.
                    EscapedNameBuffer buffer = chart.GetWorkbookSet().addressBuffer;
                    buffer.SetLength(0);
                    NumberFormat numberFormat = format.Series.GetNumberFormat();
                    color = SpreadsheetGear.Colors.Empty;
                    string separator = ", ";
                    // Without a label number format, each part uses its source cell format. A
                    // format found for one part stays for later parts unless they find their own.
                    bool useSourceFormat = numberFormat == null;
                    bool showCategory = format.ShowCategoryName;
                    bool showValue = format.ShowValue;
                    bool showBubbleSize = format.ShowBubbleSize;
                    bool showPercentage = format.ShowPercentage;
                    bool hasText = false;
                    // Parts are joined in a fixed order (category, value, bubble size,
                    // percentage), separated by ", ".
                    if (showCategory)
                    {
                        ChartSeries categories = data.GetCategoriesRef();
                        ChartSeries.ChartCache categoryCache = categories.GetCache();
                        FormulaCore.CalcValue categoryValue = categoryCache.GetValue(index);
                        bool isText = categories.GetDataMode() == ChartSeries.SeriesValueType.String;
                        // The category cell's format is used only when the label has no format and
                        // a value exists.
                        if (useSourceFormat && categoryValue != null)
                        {
                            numberFormat = categoryCache.GetNumberFormat(index);
                        }
                        chart.AppendFormattedValue(categoryValue, numberFormat, isText, ref buffer, ref color);
                        hasText = true;
                    }
                    if (showValue)
                    {
                        if (hasText)
                        {
                            buffer.Append(separator);
                        }
                        ChartSeries.ChartCache valueCache = data.GetValuesRef().GetCache();
                        FormulaCore.CalcValue value = valueCache.GetValue(index);
                        bool isText = true;
                        if (useSourceFormat && value != null)
                        {
                            numberFormat = valueCache.GetNumberFormat(index);
                        }
                        // The value is formatted with the same overload as the category, with
                        // isText fixed at true.
                        chart.AppendFormattedValue(value, numberFormat, isText, ref buffer, ref color);
                        hasText = true;
                    }
                    if (showBubbleSize)
                    {
                        if (hasText)
                        {
                            buffer.Append(separator);
                        }
                        ChartSeries.ChartCache bubbleCache = data.GetBubbleSizesRef().GetCache();
                        FormulaCore.CalcValue bubbleSize = bubbleCache.GetValue(index);
                        if (useSourceFormat && bubbleSize != null)
                        {
                            numberFormat = bubbleCache.GetNumberFormat(index);
                        }
                        // Bubble sizes use the overload without text or colour arguments.
                        chart.AppendFormattedValue(bubbleSize, numberFormat, ref buffer);
                        hasText = true;
                    }
                    if (showPercentage)
                    {
                        if (hasText)
                        {
                            // The separator is written before the sum is checked, so a series
                            // whose sum is not positive ends with a trailing ", " and no
                            // percentage.
                            buffer.Append(separator);
                        }
                        ChartSeries.ChartCache valueCache = data.GetValuesRef().GetCache();
                        double total = valueCache.GetSum();
                        if (total > 0d)
                        {
                            PointValueState kind;
                            // Percentage is |value| divided by the cache sum. With values 10, 30
                            // and 60, index 1 gives 30 / 100 = 0.3, formatted with the chart's
                            // percent format unless the label has a format.
                            double percentage = Math.Abs(valueCache.GetNumber(index, out kind)) / total;
                            if (useSourceFormat)
                            {
                                numberFormat = chart.GetPercentFormat();
                            }
                            chart.AppendFormattedNumber(percentage, numberFormat, 11, ref buffer);
                        }
                        hasText = true;
                    }
                    return buffer.ToString();
                }

                internal SeriesData.DataPoint GetOrCreate(int index)
                {
                    // Pads with nulls up to index: GetOrCreate(3) on an empty list leaves slots 0
                    // to 2 null.
                    EnsureCount(index + 1);
                    SeriesData.DataPoint point = items.GetItem(index);
                    if (point == null)
                    {
                        point = CreatePoint();
                        // The new point starts with no overrides.
                        point.Initialize(index);
                        items.SetItem(index, point);
                    }
                    return point;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels EnsureLabels(DataLabelScope kind)
                {
                    if (labels == null)
                    {
                        DataLabelFormat format = new DataLabelFormat(GetChart());
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        // New series labels copy the group's label defaults for kind and are then
                        // marked as not linked to the source.
                        DataLabelFormat defaults = GetChartGroup().GetLabels(kind);
                        format.CopyFrom(defaults, null);
                        format.SetSourceLinked(false);
                    }
                    return labels;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels SetLabelFormat(DataLabelFormat format)
                {
                    if (labels == null)
                    {
                        // A loaded format is wrapped in new labels, or attached to the existing
                        // ones.
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                    }
                    else
                    {
                        labels.Attach(format);
                    }
                    return labels;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels EnsureTrendlineLabel()
                {
                    if (labels == null)
                    {
                        DataLabelFormat format = new DataLabelFormat(GetChart());
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        // A trendline label starts from defaults marked deleted, so it has auto
                        // text, with the category name shown.
                        format.SetDefaults(false);
                        format.SetDeleted(true);
                        format.ShowCategoryName = true;
                    }
                    return labels;
                }

                internal void DeleteLabels()
                {
                    // Destroys the default labels; point labels stay.
                    DisposeLabels(GetChart().GetSheet());
                }

                internal ChartLegend.akv EnsureLegendEntry(bool applyDefaults)
                {
                    if (legendEntry == null)
                    {
                        // The series legend entry is created once; applyDefaults resets it.
                        legendEntry = new ChartLegend.akv(GetChart());
                        if (applyDefaults)
                        {
                            legendEntry.Reset();
                        }
                    }
                    return legendEntry;
                }

                internal void OnChartTypeChanged(ChartType chartType, int axisGroupIndex)
                {
                    if (labels != null)
                    {
                        // Defaults, then each point style and label, are adjusted to the new type.
                        labels.OnChartTypeChanged(chartType);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.ApplyChartType(chartType, axisGroupIndex);
                            }
                            DataLabelBase pointLabel = point.label;
                            if (pointLabel != null)
                            {
                                pointLabel.OnChartTypeChanged(chartType);
                            }
                        }
                    }
                    // The shared style is dropped, because the series style was rebuilt for the
                    // new type.
                    ClearStyleCache();
                }

                internal void SetPoint(SeriesData.DataPoint point, int index)
                {
                    // Whatever the slot held is overwritten.
                    EnsureCount(index + 1);
                    items.SetItem(index, point);
                    point.index = index;
                    // The style's point index is kept equal to the slot.
                    if (point.style != null)
                    {
                        point.style.SetPointIndex(index);
                    }
                }

                internal void ReadCustomSplit(StyleElementReader reader)
                {
                    SeriesData.DataPoint.DataPointCollection.PieSplitReader splitReader = new SeriesData.DataPoint.DataPointCollection.PieSplitReader();
                    splitReader.reader = reader;
                    splitReader.points = this;
                    // Each child goes to PieSplitReader.Read.
                    splitReader.reader.ReadChildren(new SimpleCallback(splitReader.Read));
                }

                internal void WriteCustomSplit(XmlPartWriter writer)
                {
                    writer.WriteStartElement("c", "custSplit");
                    // Lists every point in the secondary plot as secondPiePt, only below both the
                    // stored slot count and the value count.
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null && point.inSecondaryPlot)
                        {
                            writer.WriteIndexValElement("c", "secondPiePt", point.GetIndex());
                        }
                    }
                    writer.WriteEndElement();
                }

                internal void ReadDataLabels(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter, ChartGroup group)
                {
                    SeriesData.DataPoint.DataPointCollection.DataLabelsReader labelsReader = new SeriesData.DataPoint.DataPointCollection.DataLabelsReader();
                    labelsReader.reader = reader;
                    labelsReader.points = this;
                    labelsReader.groupAdapter = groupAdapter;
                    labelsReader.chartGroup = group;
                    // Defined properties come from the group adapter and are updated while
                    // series-level options are read.
                    labelsReader.info = labelsReader.groupAdapter.GetDefinedProperties();
                    labelsReader.reader.ReadChildren(new SimpleCallback(labelsReader.Read));
                }

                internal void WriteDataLabels(XmlPartWriter writer, bool chartEx = false)
                {
                    int count = Math.Min(GetStoredCount(), GetPointCount());
                    // Series labels count only when visible.
                    bool hasDefaults = labels != null && labels.IsVisible();
                    DataLabelFormat defaultFormat = labels != null ? labels.GetFormat() : null;
                    bool hasAny = hasDefaults;
                    // Without visible defaults, the element is written only if some stored point
                    // has a visible label.
                    if (!hasAny)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null && point.label != null && point.label.IsVisible())
                            {
                                hasAny = true;
                                break;
                            }
                        }
                    }
                    if (hasAny)
                    {
                        if (chartEx)
                        {
                            writer.WriteStartElement("cx", "dataLabels");
                        }
                        else
                        {
                            writer.WriteStartElement("c", "dLbls");
                        }
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    DataLabelFormat pointFormat = pointLabel.GetFormat();
                                    // A point label equal to the defaults is skipped. writeText is
                                    // set when defaults exist but the text body differs.
                                    if (defaultFormat == null || !defaultFormat.IsEqual(pointFormat))
                                    {
                                        bool writeText = defaultFormat != null && !defaultFormat.IsTextBodyEqual(pointFormat);
                                        point.WriteLabelXml(writer, defaultFormat, writeText);
                                    }
                                }
                            }
                        }
                        // Classic charts then write the defaults' options and leader lines, or
                        // delete=true when only point labels are visible; chartEx output writes
                        // neither.
                        if (hasDefaults)
                        {
                            if (!chartEx)
                            {
                                labels.WriteDataLabelOptions(writer, null, false);
                                GetChartGroup().WriteLeaderLines(writer);
                            }
                        }
                        else if (!chartEx)
                        {
                            writer.WriteBoolElement("c", "delete", true);
                        }
                        writer.WriteEndElement();
                    }
                }

                internal void ReadDataLabel(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter)
                {
                    SeriesData.DataPoint.DataPointCollection.DataLabelIndexReader labelReader = new SeriesData.DataPoint.DataPointCollection.DataLabelIndexReader();
                    labelReader.reader = reader;
                    labelReader.points = this;
                    labelReader.groupAdapter = groupAdapter;
                    labelReader.point = null;
                    labelReader.info = null;
                    labelReader.reader.ReadChildren(new SimpleCallback(labelReader.Read));
                    // After reading, a point label that was not customised is hidden.
                    if (labelReader.point != null)
                    {
                        SeriesData.DataPoint.PointDataLabel pointLabel = labelReader.point.label;
                        if (pointLabel != null && !pointLabel.IsCustomized)
                        {
                            pointLabel.SetVisible(false);
                        }
                    }
                    else
                    {
                        // With no idx child, SkipElement is called here.
                        labelReader.reader.SkipElement();
                    }
                }

                internal void WriteDataPoints(XmlPartWriter writer, SeriesElements elements, bool isThinLine, double lineWidth, bool chartEx = false)
                {
                    // Each point is compared with the series style when written.
                    DataSeriesFormat seriesStyle = GetData().GetStyle();
                    // Only points below both the slot count and the value count are written.
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            point.WriteXml(writer, elements, seriesStyle, isThinLine, lineWidth);
                        }
                    }
                }

                internal void ReadSplitRecord(BiffRecordStream stream)
                {
                    int count = stream.ReadUInt16();
                    byte[] bits = stream.ReadBytes(stream.RemainingLength());
                    // The flags fill the last count bits of the array, most significant bit first.
                    // With count 10 and 2 bytes the offset is (16 - 10) % 8 = 6, so point 0 is
                    // mask 0x02 of byte 0, point 1 mask 0x01, and point 2 mask 0x80 of byte 1.
                    int offset = (bits.Length * 8 - count) % 8;
                    for (int i = 0; i < count; i++)
                    {
                        int bitIndex = offset + i;
                        int byteIndex = bitIndex / 8;
                        int bitInByte = bitIndex - byteIndex * 8;
                        bool secondary = (bits[byteIndex] << bitInByte & 128) != 0;
                        // Every point from 0 to count - 1 is created, including those not in the
                        // secondary plot.
                        GetOrCreate(i).inSecondaryPlot = secondary;
                    }
                }

                internal void WriteSplitRecord(BiffRecordStream stream)
                {
                    stream.BeginRecord(BiffRecordStream.RecordType.BopPopCustom);
                    // Points below both the stored slot count and the record count are written.
                    int count = Math.Min(GetStoredCount(), GetRecordCount());
                    stream.WriteUInt16(count);
                    // count / 8 + 1 bytes: 10 points give 2 bytes with offset 6, as in
                    // ReadSplitRecord; 8 points give 2 bytes with offset 0, so the second byte
                    // stays zero.
                    byte[] bits = new byte[count / 8 + 1];
                    int offset = (bits.Length * 8 - count) % 8;
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null && point.inSecondaryPlot)
                        {
                            int bitIndex = offset + i;
                            int byteIndex = bitIndex / 8;
                            int bitInByte = bitIndex - byteIndex * 8;
                            bits[byteIndex] |= (byte)(128 >> bitInByte);
                        }
                    }
                    stream.Write(bits);
                    stream.EndRecord();
                }

                internal void ApplyPendingLabelFlags()
                {
                    DataSeriesFormat seriesStyle;
                    AttachedLabelFlags flags;
                    // Only real series in groups that vary colours get point styles at load time.
                    if (data.owner.IsSeries() && VaryColors())
                    {
                        DataSeriesFormat style = GetData().GetStyle();
                        // With automatic or missing fill, each point up to the value total gets
                        // its own style copied from the series, plus one extra when the group has
                        // split settings. For 5 values in such a group that is points 0 to 5.
                        if (style == null || style.GetFormat().IsFillAutomatic())
                        {
                            int count = GetData().GetValuesRef().TotalCount();
                            if (GetChartGroup().HasSplitSettings())
                            {
                                count++;
                            }
                            for (int i = 0; i < count; i++)
                            {
                                GetOrCreate(i).GetOrCreateStyle();
                            }
                        }
                    }
                    seriesStyle = data.style;
                    flags = seriesStyle.GetKind();
                    // Label flags recorded on the series style while loading become default
                    // labels.
                    if (flags != AttachedLabelFlags.None)
                    {
                        bool categoryAndPercentage = (flags & AttachedLabelFlags.CategoryAndPercentage) != 0;
                        bool showBubbleSize = (flags & AttachedLabelFlags.BubbleSize) != 0;
                        // CategoryAndPercentage turns on both category and percentage. For
                        // example, it alone gives labels with category name and percentage but no
                        // value.
                        bool showCategory = categoryAndPercentage || (flags & AttachedLabelFlags.CategoryName) != 0;
                        bool showPercentage = categoryAndPercentage || (flags & AttachedLabelFlags.Percentage) != 0;
                        bool showValue = (flags & AttachedLabelFlags.Value) != 0;
                        if (showBubbleSize | showPercentage | showValue | showCategory)
                        {
                            DataLabelScope kind;
                            // Any category flag takes the Group defaults; the rest take the Series
                            // defaults.
                            if (showCategory)
                            {
                                kind = DataLabelScope.Group;
                            }
                            else
                            {
                                kind = DataLabelScope.Series;
                            }
                            DataLabelFormat format = EnsureLabels(kind).GetFormat();
                            format.ShowBubbleSize = showBubbleSize;
                            format.ShowCategoryName = showCategory;
                            format.ShowPercentage = showPercentage;
                            format.ShowValue = showValue;
                        }
                        // The flags are cleared so this runs only once.
                        seriesStyle.SetKind(AttachedLabelFlags.None);
                    }
                }

                internal void WriteStyleRecords(BiffRecordStream stream, int seriesIndex)
                {
                    ChartGroup group = GetChartGroup();
                    bool writeAll;
                    DataSeriesFormat seriesStyle;
                    ChartTypeInternal kind = group.GetChartFamily();
                    // Pie and doughnut groups write style records with writeAll false; every other
                    // family writes them with true.
                    if (kind == ChartTypeInternal.Pie || kind == ChartTypeInternal.Doughnut)
                    {
                        writeAll = false;
                    }
                    else
                    {
                        writeAll = true;
                    }
                    seriesStyle = GetData().GetStyle();
                    seriesStyle.Write(stream, seriesIndex, writeAll);
                    // Error bar and trendline data stop after the series style.
                    if (data.owner.IsSeries())
                    {
                        // Surface groups write no point styles.
                        if (group.GetFlags().IsSurface())
                        {
                            return;
                        }
                        // Groups that vary colours write a varied style for each record index that
                        // has one.
                        if (VaryColors())
                        {
                            for (int count = GetRecordCount(), i = 0; i < count; i++)
                            {
                                DataSeriesFormat pointStyle = GetVariedStyle(i, true, true, true);
                                if (pointStyle != null)
                                {
                                    pointStyle.Write(stream, seriesIndex, writeAll);
                                }
                            }
                            return;
                        }
                        for (int count = Math.Min(GetStoredCount(), GetRecordCount()), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.GetItem(i);
                            if (point != null)
                            {
                                DataSeriesFormat pointStyle = point.style;
                                // Otherwise only own point styles that differ from the series are
                                // written.
                                if (pointStyle != null && !pointStyle.IsIdentical(seriesStyle))
                                {
                                    pointStyle.Write(stream, seriesIndex, writeAll);
                                }
                            }
                        }
                    }
                }

                internal void WriteLabelRecords(BiffRecordStream stream, int seriesIndex)
                {
                    DataLabelFormat defaultFormat = labels != null ? labels.GetFormat() : null;
                    // Series defaults use point index 65535 and are written only when visible.
                    if (defaultFormat != null && labels.IsVisible())
                    {
                        defaultFormat.WriteBiff(stream, TextLinkTarget.DataLabel, seriesIndex, 65535);
                    }
                    for (int count = Math.Min(GetStoredCount(), GetRecordCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            DataLabelFormat pointFormat = point.label != null ? point.label.GetFormat() : null;
                            if (pointFormat != null)
                            {
                                // Point labels equal to the defaults are skipped.
                                if (defaultFormat == null || !defaultFormat.IsEqual(pointFormat))
                                {
                                    pointFormat.WriteBiff(stream, TextLinkTarget.DataLabel, seriesIndex, point.index);
                                }
                            }
                        }
                    }
                }

                internal void WriteLegendRecords(BiffRecordStream stream)
                {
                    int count = Math.Min(GetStoredCount(), GetRecordCount());
                    // Surface groups write no point legend entries.
                    if (GetChartGroup().GetFlags().IsSurface())
                    {
                        count = 0;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.GetItem(i);
                        if (point != null)
                        {
                            ChartLegend.akv entry = point.legendEntry;
                            if (entry != null)
                            {
                                entry.WriteBiff(stream, i);
                            }
                        }
                    }
                    if (legendEntry != null)
                    {
                        // The series entry comes last, under index 65535.
                        legendEntry.WriteBiff(stream, 65535);
                    }
                }

                private void EnsureCount(int count)
                {
                    // Capacity is grown once before padding with nulls.
                    if (items.GetCount() < count)
                    {
                        items.EnsureCapacity(count);
                    }
                    while (items.GetCount() < count)
                    {
                        items.Add(null);
                    }
                }

                private void BeginRead()
                {
                    // Throws when the chart cannot be read.
                    GetChart().CheckReadable();
                }

                private void BeginEdit()
                {
                    // Throws when the chart cannot be written.
                    GetChart().CheckWritable();
                }

                private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
                {
                    // Collection-level label and point changes are reported to the chart.
                    GetChart().NotifyChanged(kind, flags);
                }

                private void DisposeLabels(Worksheet context)
                {
                    if (labels != null)
                    {
                        // Destroyed with the sheet context, then cleared.
                        labels.Destroy(context);
                        labels = null;
                    }
                }

                private void DisposeLegendEntry(Worksheet context)
                {
                    if (legendEntry != null)
                    {
                        // Released with the sheet context, then cleared.
                        legendEntry.Release(context);
                        legendEntry = null;
                    }
                }

                internal DataPointCollection(SeriesData owner)
                {
                    data = owner;
                    // Starts with no points, labels, legend entry or shared style.
                    items = new FastList<SeriesData.DataPoint>();
                    labels = null;
                    legendEntry = null;
                    sharedStyle = null;
                }

                /// <summary>
                /// Default labels for a whole series, also used as the single label of a trendline.
                /// They never have default text of their own.
                /// </summary>
                internal class CollectionDataLabels : DataLabelBase
                {
                    private SeriesData.DataPoint.DataPointCollection points;

                    internal override ChartGroup GetChartGroup()
                    {
                        return points.GetChartGroup();
                    }

                    internal override FontRecord GetDefaultFont(bool ignoreDefaults)
                    {
                        return GetModel().ḥ();
                    }

                    internal override string GetDefaultText()
                    {
                        return null;
                    }

                    internal override bool HasDefaultText()
                    {
                        return false;
                    }

                    internal override bool ResolveAutoScale(bool value)
                    {
                        return false;
                    }

                    internal override void OnFontChanged()
                    {
                        // A font change on the defaults also resets every point label's text
                        // layout, because point labels can take their font from the defaults.
                        points.ReleaseLabelLayouts();
                        뽔(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                    }

                    internal override void ApplyFontDefaults(FontRecord font)
                    {
                    }

                    internal CollectionDataLabels(SeriesData.DataPoint.DataPointCollection owner, DataLabelFormat format) : base(format)
                    {
                        points = owner;
                    }
                }

                private sealed class PieSplitReader
                {
                    public StyleElementReader reader;
                    public SeriesData.DataPoint.DataPointCollection points;

                    internal void Read()
                    {
                        // Only secondPiePt is read; the named point is created and flagged. Points
                        // not listed keep their flag.
                        if (reader.LocalName() == "secondPiePt")
                        {
                            int index = reader.ReadSingleValInt();
                            points.GetOrCreate(index).inSecondaryPlot = true;
                            return;
                        }
                        reader.SkipIgnorable();
                    }
                }

                private sealed class DataLabelsReader
                {
                    public StyleElementReader reader;
                    public SeriesData.DataPoint.DataPointCollection points;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter;
                    public ChartGroup chartGroup;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties info;

                    internal void Read()
                    {
                        switch (reader.LocalName())
                        {
                            case "dLbl":
                                // Each dLbl is read for its own point.
                                points.ReadDataLabel(reader, groupAdapter);
                                return;
                            case "delete":
                                // delete destroys the series default labels.
                                points.DeleteLabels();
                                return;
                            case "showLeaderLines":
                            case "leaderLines":
                                // Leader line elements belong to the chart group.
                                chartGroup.ReadLeaderLines(reader);
                                return;
                            case "extLst":
                                reader.SkipElement();
                                return;
                            default:
                                DataLabelScope kind = DataLabelScope.Series;
                                // Any other element is a series-level option; the first one
                                // creates Series-scope labels.
                                points.EnsureLabels(kind).ReadDataLabel(reader, info);
                                return;
                        }
                    }
                }

                private sealed class DataLabelIndexReader
                {
                    public StyleElementReader reader;
                    public SeriesData.DataPoint point;
                    public SeriesData.DataPoint.DataPointCollection points;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties info;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter;

                    internal void Read()
                    {
                        if (reader.LocalName() == "idx")
                        {
                            if (point != null)
                            {
                                reader.SkipElement();
                            }
                            int index = reader.ReadSingleValInt();
                            // idx creates or finds the point and registers its label with the
                            // adapter; elements before idx are ignored.
                            point = points.GetOrCreate(index);
                            info = groupAdapter.AddLabel(point).GetDefinedProperties();
                            return;
                        }
                        if (point != null)
                        {
                            // Later elements go to the point, together with the defined-properties
                            // info.
                            point.ReadLabelElement(reader, info);
                        }
                    }
                }
            }

            internal class PointDataLabel : DataLabelBase
            {
                private SeriesData.DataPoint point;

                internal override ChartGroup GetChartGroup()
                {
                    return point.GetChartGroup();
                }

                internal override FontRecord GetDefaultFont(bool ignoreDefaults)
                {
                    // Visible series labels supply the font unless ignoreDefaults is set.
                    if (!ignoreDefaults)
                    {
                        DataLabelBase defaults = point.points.GetDefaultLabels();
                        if (defaults != null && defaults.IsVisible())
                        {
                            return defaults.GetFormat().TextRunFormat;
                        }
                    }
                    return GetModel().ḥ();
                }

                internal override string GetDefaultText()
                {
                    // Default text is the auto text built from this point's values.
                    return point.GetAutoText(GetFormat());
                }

                internal override bool HasDefaultText()
                {
                    return true;
                }

                internal override bool ResolveAutoScale(bool value)
                {
                    return false;
                }

                internal override void OnFontChanged()
                {
                    뽔(ChartChangeKind.SeriesFormat, ModifyTypeInternal.Appearance);
                }

                internal override void ApplyFontDefaults(FontRecord font)
                {
                }

                internal PointDataLabel(SeriesData.DataPoint owner, DataLabelFormat format) : base(format)
                {
                    point = owner;
                }
            }

            private sealed class DataPointReader
            {
                public StyleElementReader reader;
                public SeriesData.DataPoint point;
                public SeriesElements elements;
                public ChartFormat format;
                public double lineWidth;

                internal void Read()
                {
                    switch (reader.LocalName())
                    {
                        case "idx":
                            int index = reader.ReadSingleValInt();
                            // idx places the point in its slot; until then the point is not in the
                            // collection.
                            point.points.SetPoint(point, index);
                            return;
                        case "invertIfNegative":
                            if ((elements & SeriesElements.InvertIfNegative) != 0)
                            {
                                format.ReadInvertIfNegative(reader);
                                return;
                            }
                            reader.SkipElement();
                            return;
                        case "marker":
                            if ((elements & SeriesElements.Marker) != 0)
                            {
                                // point.style exists because DataPoint.ReadXml created it before
                                // reading the children.
                                point.style.GetMarker().Read(reader);
                                return;
                            }
                            reader.SkipElement();
                            return;
                        case "bubble3D":
                            if ((elements & SeriesElements.Bubble3D) != 0)
                            {
                                point.style.GetSmooth().ReadBubble3D(reader);
                                return;
                            }
                            reader.SkipElement();
                            return;
                        case "explosion":
                            if ((elements & SeriesElements.Explosion) != 0)
                            {
                                point.style.GetExplosion().Read(reader);
                                return;
                            }
                            reader.SkipElement();
                            return;
                        case "spPr":
                            // spPr is always read, whatever the mask, with the family's default
                            // line width.
                            format.ReadShapeProperties(reader, lineWidth);
                            return;
                        case "pictureOptions":
                            if ((elements & SeriesElements.PictureOptions) != 0)
                            {
                                format.ReadPictureOptions(reader);
                                return;
                            }
                            reader.SkipElement();
                            return;
                        case "extLst":
                            reader.SkipElement();
                            return;
                        default:
                            reader.SkipIgnorable();
                            return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Label behaviour shared by point, series and trendline labels. A label is visible when it
    /// shows any content or is not deleted.
    /// </summary>
    internal abstract class DataLabelBase : ChartTextLabel
    {
        internal abstract ChartGroup GetChartGroup();

        internal bool ShowsAnyContent()
        {
            DataLabelFormat format = GetFormat();
            return format.ShowValue | format.ShowCategoryName | format.ShowPercentage | format.ShowBubbleSize;
        }

        internal void SetShowsContent(bool value)
        {
            DataLabelFormat format = GetFormat();
            // true turns on the value only when nothing is shown yet; false turns all four parts
            // off.
            if (value)
            {
                if (!ShowsAnyContent())
                {
                    format.ShowValue = true;
                }
            }
            else
            {
                format.ShowBubbleSize = false;
                format.ShowPercentage = false;
                format.ShowCategoryName = false;
                format.ShowValue = false;
            }
        }

        internal bool IsVisible()
        {
            return ShowsAnyContent() || !IsDeleted;
        }

        internal void SetVisible(bool value)
        {
            // Showing a deleted label only adds content (the value). Showing a label that is not
            // deleted changes nothing.
            if (value)
            {
                if (IsDeleted)
                {
                    SetShowsContent(true);
                }
                return;
            }
            // Hiding sets IsDeleted, clears every part and marks the format deleted.
            IsDeleted = true;
            SetShowsContent(false);
            GetFormat().SetDeleted(true);
        }

        internal void OnChartTypeChanged(ChartType chartType)
        {
            // Keeps only what the new group allows: an invalid position becomes Automatic, and
            // bubble size and percentage are cleared. Category name and value stay.
            ChartGroup group = GetChartGroup();
            if (!group.IsLabelPositionValid(GetFormat().Position))
            {
                GetFormat().Position = DataLabelPosition.Automatic;
            }
            if (!group.IsLabelContentValid(LabelContent.BubbleSize))
            {
                GetFormat().ShowBubbleSize = false;
            }
            if (!group.IsLabelContentValid(LabelContent.Percentage))
            {
                GetFormat().ShowPercentage = false;
            }
        }

        internal DataLabelPosition GetPosition(bool resolveCustom)
        {
            DataLabelPosition position = GetFormat().Position;
            // With resolveCustom, a layout not marked IsSpecialCustom reports Custom; otherwise
            // Automatic resolves to the group's default position.
            if (resolveCustom && !GetFormat().Layout.IsSpecialCustom)
            {
                position = DataLabelPosition.Custom;
            }
            else if (position == DataLabelPosition.Automatic)
            {
                position = GetChartGroup().GetDataLabelPosition();
            }
            return position;
        }

        internal void ResetText()
        {
            // Marks the label deleted (auto text), turns on the value if nothing is shown, and
            // drops rich text.
            IsDeleted = true;
            SetShowsContent(true);
            ClearRichText();
            OnFontChanged();
        }

        internal void SetAutoText(bool value)
        {
            BeginChange();
            if (value)
            {
                ResetText();
            }
            else if (IsDeleted)
            {
                SetTextCore(GetDefaultText());
            }
            OnFontChanged();
        }

        internal void SetOrientation(int orientation, bool validate)
        {
            // validate false is used when series values are copied onto point labels, after the
            // defaults were checked.
            if (validate)
            {
                ChartHelper.CheckOrientation(orientation);
            }
            GetFormat().Rotation = orientation;
        }

        internal void SetPosition(DataLabelPosition position, bool validate)
        {
            if (validate)
            {
                ChartHelper.Validate(position);
                // A valid enum value can still be wrong for the group.
                if (!GetChartGroup().IsLabelPositionValid(position))
                {
                    ChartHelper.ThrowInvalidForChartType();
                }
            }
            GetFormat().Position = position;
            // Marking the layout lets GetPosition report the stored position instead of Custom.
            GetFormat().Layout.IsSpecialCustom = true;
        }

        internal void SetContent(LabelContent content, bool value)
        {
            // Throws for content the group cannot show.
            if (!GetChartGroup().IsLabelContentValid(content))
            {
                ChartHelper.ThrowInvalidForChartType();
            }
            switch (content)
            {
                case LabelContent.BubbleSize:
                    GetFormat().ShowBubbleSize = value;
                    return;
                case LabelContent.CategoryName:
                    GetFormat().ShowCategoryName = value;
                    return;
                case LabelContent.Percentage:
                    GetFormat().ShowPercentage = value;
                    return;
                case LabelContent.Value:
                    GetFormat().ShowValue = value;
                    return;
                default:
                    return;
            }
        }

        internal DataLabelBase(DataLabelFormat format) : base(format)
        {
        }
    }

    /// <summary>
    /// One side of an error bar (X or Y, plus or minus) with its own SeriesData for style and
    /// custom values. X bars keep custom values in the categories reference, Y bars in the values
    /// reference.
    /// </summary>
    internal class ErrorBar2 : IStyleSet
    {
        private ErrorBar2.ErrorBarCollection collection;
        private SeriesData data;
        /// <summary>
        /// Fixed when the bar is created or copied; it decides the slot and which reference holds
        /// values.
        /// </summary>
        private ErrorBarSide side;
        private ErrorBarType barType;
        private EndStyleCap endStyle;
        private double amount;

        internal ChartFormat GetFormat()
        {
            return GetStyle().GetFormat();
        }

        internal DataSeriesFormat GetStyle()
        {
            return data.GetStyle();
        }

        internal ChartSeries GetReference()
        {
            ErrorBarSide barSide = side;
            // X sides use categories.
            if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.XMinus)
            {
                return data.GetCategoriesRef();
            }
            if (barSide == ErrorBarSide.YPlus || barSide == ErrorBarSide.YMinus)
            {
                return data.GetValuesRef();
            }
            // Null for any other side.
            return null;
        }

        internal ChartSeries GetEvaluatedReference()
        {
            ChartSeries reference = GetReference();
            // Refreshed so counts and written data are current.
            reference.Refresh();
            return reference;
        }

        [Conditional("DEBUG")]
        internal void CheckState()
        {
        }

        internal void Dispose(Worksheet context)
        {
            // Disposes the bar's data, then drops its links.
            data.Dispose(context);
            data = null;
            collection = null;
        }

        internal EndStyleCap GetEndStyle()
        {
            return endStyle;
        }

        internal void SetEndStyle(EndStyleCap value)
        {
            endStyle = value;
        }

        internal ErrorBarSide GetSide()
        {
            return side;
        }

        internal ErrorBarType GetBarType()
        {
            return barType;
        }

        internal void SetBarType(ErrorBarType value)
        {
            barType = value;
        }

        internal double GetAmount()
        {
            return amount;
        }

        internal void SetAmount(double value)
        {
            amount = value;
        }

        internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
        {
            data.UpdateReferences(update);
        }

        internal void SaveState()
        {
            data.SaveState();
        }

        internal void RestoreState()
        {
            data.RestoreState();
        }

        internal void ReadRecord(BiffRecordStream stream)
        {
            // Field order: type byte, end style byte, one skipped byte, amount double, value
            // count.
            barType = (ErrorBarType)stream.ReadByte();
            endStyle = (EndStyleCap)stream.ReadByte();
            stream.Skip(1);
            stream.ReadDouble(ref amount);
            int count = stream.ReadUInt16();
            if (barType == ErrorBarType.Custom)
            {
                // The count sizes a numeric cache only for custom bars.
                GetReference().InitCache(ChartSeries.SeriesValueType.Number, count);
            }
        }

        void IStyleSet.WriteRecords(BiffRecordStream stream)
        {
            stream.BeginRecord(BiffRecordStream.RecordType.SerParent);
            // The parent series is numbered from 1: the series at position 0 writes 1.
            stream.WriteUInt16(collection.GetSeries().GetIndex() + 1);
            stream.EndRecord();
            stream.BeginRecord(BiffRecordStream.RecordType.SerAuxErrBar);
            stream.WriteByte((byte)side);
            stream.WriteByte((byte)barType);
            stream.WriteByte((byte)endStyle);
            // A constant 1 byte is written where ReadRecord skips a byte.
            stream.WriteByte(1);
            stream.WriteDouble(amount);
            if (barType == ErrorBarType.Custom)
            {
                // Custom bars write the total count of their reference, others write 1.
                stream.WriteUInt16(GetEvaluatedReference().TotalCount());
            }
            else
            {
                stream.WriteUInt16(1);
            }
            stream.EndRecord();
        }

        string IStyleSet.GetName(int index)
        {
            // Error bars have no legend text.
            return null;
        }

        void IStyleSet.GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryKind)
        {
            options = CacheOptions.None;
            categoryKind = CategoryKind.Value;
        }

        bool IStyleSet.IsSeries()
        {
            return false;
        }

        bool IStyleSet.SupportsData(SeriesDataKind kind)
        {
            if (kind == SeriesDataKind.BubbleSizes)
            {
                return false;
            }
            // Only categories and values are supported, because custom values live there.
            return kind == SeriesDataKind.Categories || kind == SeriesDataKind.Values;
        }

        SeriesFormatKind IStyleSet.GetFormatStyle()
        {
            return SeriesFormatKind.ErrorBar;
        }

        ChartGroup IStyleSet.GetChartGroup()
        {
            // The group is that of the owning series.
            return collection.GetSeries().GetChartGroup();
        }

        private void CopyFrom(ErrorBar2 source, FormulaCore.CopyContext context)
        {
            // The data is copied first, then the scalar settings.
            data.CopyFrom(source.data, context);
            endStyle = source.endStyle;
            side = source.side;
            barType = source.barType;
            amount = source.amount;
        }

        private void Initialize(ErrorBarSide barSide)
        {
            // New bars default to fixed value, cap and amount 0.
            side = barSide;
            barType = ErrorBarType.FixedValue;
            endStyle = EndStyleCap.Cap;
            amount = 0d;
        }

        private void SetValues(double value, string customValues)
        {
            amount = value;
            // Custom bars store customValues as formula text in their reference; any other type
            // clears the reference and keeps only amount.
            if (barType == ErrorBarType.Custom)
            {
                GetReference().SetFormulaText(customValues, false);
                return;
            }
            GetReference().Clear();
        }

        internal ErrorBar2(ErrorBar2.ErrorBarCollection owner, SeriesData barData)
        {
            collection = owner;
            data = barData;
            data.SetOwner(this);
        }

        /// <summary>
        /// Bars kept in slots indexed by (int)side - 1, so each side has at most one bar; empty
        /// slots are null.
        /// </summary>
        internal class ErrorBarCollection : IErrorBars, ChartFormat.ChartFormatCollection.IFormatOwner
        {
            private ChartSeries2 series;
            private FastList<ErrorBar2> bars;
            private long version;
            private long versionCounter;

            EndStyleCap IErrorBars.EndStyle
            {
                get
                {
                    // The first non-null slot supplies the value for all bars.
                    return GetFirst().GetEndStyle();
                }
                set
                {
                    GetChart().CheckWritable();
                    ChartHelper.Validate(value);
                    // Every bar gets the same end style.
                    for (int count = bars.GetCount(), i = 0; i < count; i++)
                    {
                        ErrorBar2 bar = bars.GetItem(i);
                        if (bar != null)
                        {
                            bar.SetEndStyle(value);
                        }
                    }
                    OnChanged(ChartChangeKind.ErrorBars, ModifyTypeInternal.Appearance);
                }
            }

            IChartFormat IErrorBars.Format
            {
                get
                {
                    // Null when no bar exists; see CreateFormatCollection.
                    return CreateFormatCollection(SeriesFormatScope.ErrorBars);
                }
            }

            internal ChartImpl GetChart()
            {
                return series.GetChart();
            }

            internal int GetSlotCount()
            {
                return bars.GetCount();
            }

            internal ErrorBar2 GetFirst()
            {
                // Null when all slots are empty.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        return bar;
                    }
                }
                return null;
            }

            internal FastList<ErrorBar2> GetItems()
            {
                return bars;
            }

            internal ChartSeries2 GetSeries()
            {
                return series;
            }

            ChartImpl ChartFormat.ChartFormatCollection.IFormatOwner.GetChart()
            {
                return GetChart();
            }

            long ChartFormat.ChartFormatCollection.IFormatOwner.GetVersion()
            {
                // The same versioning scheme as DataPointCollection.GetVersion.
                if (version != 0L)
                {
                    return version;
                }
                long next = versionCounter + 1L;
                versionCounter = next;
                version = next;
                return next;
            }

            void ChartFormat.ChartFormatCollection.IFormatOwner.LoadFormats(FastList<ChartFormat> formats, SeriesFormatScope target)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        bool include = false;
                        ErrorBarSide barSide = bar.GetSide();
                        // ErrorBars takes every bar; XErrorBars and YErrorBars take only bars of
                        // that direction.
                        if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.XMinus)
                        {
                            include = target == SeriesFormatScope.ErrorBars || target == SeriesFormatScope.XErrorBars;
                        }
                        else if (barSide == ErrorBarSide.YPlus || barSide == ErrorBarSide.YMinus)
                        {
                            include = target == SeriesFormatScope.ErrorBars || target == SeriesFormatScope.YErrorBars;
                        }
                        if (include)
                        {
                            formats.Add(bar.GetFormat());
                        }
                    }
                }
            }

            /// <summary>
            /// Error bar formats need no cache reset, so the change callback does nothing.
            /// </summary>
            void ChartFormat.ChartFormatCollection.IFormatOwner.OnChanged(PropertyCategory change, SeriesFormatScope target)
            {
            }

            internal ChartFormat.ChartFormatCollection CreateFormatCollection(SeriesFormatScope target)
            {
                // No collection is built when no bar matches the target.
                if (HasFormatTarget(target))
                {
                    return new ChartFormat.ChartFormatCollection(this, target);
                }
                return null;
            }

            private void ResetVersion()
            {
                version = 0L;
            }

            [Conditional("DEBUG")]
            internal void CheckState()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    bars.GetItem(i);
                }
            }

            internal void Dispose(Worksheet context)
            {
                // Each bar is disposed, then the list is emptied and cleared.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        bar.Dispose(context);
                    }
                }
                bars.RemoveAll();
                bars = null;
                series = null;
            }

            internal void Remove(ErrorBarSide barSide)
            {
                // (int)side - 1 gives the slot, so a side whose value is 1 uses slot 0.
                // Out-of-range or empty slots are ignored.
                int slot = (int)barSide - 1;
                if (slot < GetSlotCount())
                {
                    ErrorBar2 bar = bars.GetItem(slot);
                    if (bar != null)
                    {
                        bar.Dispose(GetChart().GetSheet());
                        bars.SetItem(slot, null);
                        // Format collections are told the bars changed.
                        ResetVersion();
                    }
                }
            }

            internal void RemoveDirection(ErrorBarDirection direction)
            {
                // Both sides of the direction are removed; any other direction does nothing.
                switch (direction)
                {
                    case ErrorBarDirection.X:
                        Remove(ErrorBarSide.XMinus);
                        Remove(ErrorBarSide.XPlus);
                        return;
                    case ErrorBarDirection.Y:
                        Remove(ErrorBarSide.YMinus);
                        Remove(ErrorBarSide.YPlus);
                        return;
                }
            }

            internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
            {
                // Each existing bar moves its formula references.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        bar.UpdateReferences(update);
                    }
                }
            }

            internal void SaveState()
            {
                // SaveState for every existing bar, in slot order.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        bar.SaveState();
                    }
                }
            }

            internal void RestoreState()
            {
                // RestoreState in the same slot order.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        bar.RestoreState();
                    }
                }
            }

            internal void CopyFrom(ErrorBar2.ErrorBarCollection source, FormulaCore.CopyContext context)
            {
                // Slots are rebuilt, and null source slots stay null.
                bars.RemoveAll();
                FastList<ErrorBar2> sourceBars = source.bars;
                int count = sourceBars.GetCount();
                bars.EnsureCapacity(count);
                for (int i = 0; i < count; i++)
                {
                    ErrorBar2 sourceBar = sourceBars.GetItem(i);
                    ErrorBar2 bar = null;
                    if (sourceBar != null)
                    {
                        bar = CreateEmpty();
                        bar.CopyFrom(sourceBar, context);
                    }
                    bars.Add(bar);
                }
                // The version is reset so format collections reload.
                ResetVersion();
            }

            internal void FinishLoading()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        // Bars finish loading with no default style.
                        bar.data.FinishLoading(null);
                    }
                }
            }

            internal void EvaluateReferences()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        // Only the reference used by each bar's side is refreshed.
                        bar.GetReference().Refresh();
                    }
                }
            }

            internal void GetSettings(ErrorBarDirection direction, ref ErrorBarInclude include, ref ErrorBarType type, ref EndStyleCap endStyle, ref double amount, ref string plusValues, ref string minusValues)
            {
                ErrorBar2 plusBar = null;
                ErrorBar2 minusBar = null;
                int count = bars.GetCount();
                for (int i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        // Collects the plus and minus bars of the requested direction.
                        switch (bar.GetSide())
                        {
                            case ErrorBarSide.XMinus:
                                if (direction == ErrorBarDirection.X)
                                {
                                    minusBar = bar;
                                }
                                break;
                            case ErrorBarSide.XPlus:
                                if (direction == ErrorBarDirection.X)
                                {
                                    plusBar = bar;
                                }
                                break;
                            case ErrorBarSide.YMinus:
                                if (direction == ErrorBarDirection.Y)
                                {
                                    minusBar = bar;
                                }
                                break;
                            case ErrorBarSide.YPlus:
                                if (direction == ErrorBarDirection.Y)
                                {
                                    plusBar = bar;
                                }
                                break;
                        }
                    }
                }
                bool hasPlus = plusBar != null;
                bool hasMinus = minusBar != null;
                if (hasPlus | hasMinus)
                {
                    // Type, end style and amount come from the plus bar when present, else the
                    // minus bar. For example, only a YMinus percent bar of 5 gives MinusValues,
                    // Percent and amount 5.
                    ErrorBar2 first = hasPlus ? plusBar : minusBar;
                    if (hasPlus & hasMinus)
                    {
                        include = ErrorBarInclude.Both;
                    }
                    else if (hasPlus)
                    {
                        include = ErrorBarInclude.PlusValues;
                    }
                    else
                    {
                        include = ErrorBarInclude.MinusValues;
                    }
                    type = first.GetBarType();
                    endStyle = first.GetEndStyle();
                    ErrorBarType barType = type;
                    // StError leaves amount at the caller's default.
                    if (barType == ErrorBarType.FixedValue || barType == ErrorBarType.Percent || barType == ErrorBarType.StDev)
                    {
                        amount = first.GetAmount();
                    }
                    else if (barType == ErrorBarType.Custom)
                    {
                        // Custom bars return each side's formula.
                        if (hasPlus)
                        {
                            plusValues = plusBar.GetReference().GetFormulaText();
                        }
                        if (hasMinus)
                        {
                            minusValues = minusBar.GetReference().GetFormulaText();
                        }
                    }
                }
            }

            internal bool HasAny()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    if (bars.GetItem(i) != null)
                    {
                        return true;
                    }
                }
                return false;
            }

            internal bool HasFormatTarget(SeriesFormatScope target)
            {
                switch (target)
                {
                    case SeriesFormatScope.ErrorBars:
                        // ErrorBars needs any bar; the direction scopes need a bar of that
                        // direction.
                        return HasAny();
                    case SeriesFormatScope.XErrorBars:
                        return HasDirection(ErrorBarDirection.X);
                    case SeriesFormatScope.YErrorBars:
                        return HasDirection(ErrorBarDirection.Y);
                    default:
                        return false;
                }
            }

            internal bool HasDirection(ErrorBarDirection direction)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        ErrorBarSide barSide = bar.GetSide();
                        if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.XMinus)
                        {
                            if (direction == ErrorBarDirection.X)
                            {
                                return true;
                            }
                        }
                        else if (barSide == ErrorBarSide.YPlus || barSide == ErrorBarSide.YMinus)
                        {
                            if (direction == ErrorBarDirection.Y)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }

            internal ErrorBar2 GetOrAdd(ErrorBarSide barSide, SeriesData barData)
            {
                // Slot from (int)side - 1; the list is padded with nulls to reach it.
                int slot = (int)barSide - 1;
                EnsureCount(slot + 1);
                ErrorBar2 bar = bars.GetItem(slot);
                // An existing bar is returned unchanged and barData is not attached.
                if (bar == null)
                {
                    bar = new ErrorBar2(this, barData);
                    bar.Initialize(barSide);
                    bars.SetItem(slot, bar);
                    // Format collections see a new version after a bar is added.
                    ResetVersion();
                }
                return bar;
            }

            internal FastList<ErrorBar2> Set(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount, string plusValues, string minusValues, bool applyValues)
            {
                FastList<ErrorBar2> created = new FastList<ErrorBar2>();
                // None removes both sides of the direction and returns an empty list.
                if (include == ErrorBarInclude.None)
                {
                    RemoveDirection(direction);
                    return created;
                }
                ErrorBarSide minusSide;
                ErrorBarSide plusSide;
                switch (direction)
                {
                    case ErrorBarDirection.X:
                        minusSide = ErrorBarSide.XMinus;
                        plusSide = ErrorBarSide.XPlus;
                        break;
                    case ErrorBarDirection.Y:
                        minusSide = ErrorBarSide.YMinus;
                        plusSide = ErrorBarSide.YPlus;
                        break;
                    default:
                        // An unknown direction changes nothing.
                        return created;
                }
                // Both sides are on unless include picks one.
                bool includeMinus = true;
                bool includePlus = true;
                switch (include)
                {
                    case ErrorBarInclude.MinusValues:
                        includePlus = false;
                        break;
                    case ErrorBarInclude.PlusValues:
                        includeMinus = false;
                        break;
                }
                if (includeMinus)
                {
                    ErrorBar2 minusBar = Create(minusSide, type);
                    if (applyValues)
                    {
                        // applyValues false, used when reading XML, leaves amount and formulas for
                        // the reader to fill in.
                        minusBar.SetValues(amount, minusValues);
                    }
                    created.Add(minusBar);
                }
                else
                {
                    // For example, Y with PlusValues removes YMinus and creates or retypes YPlus.
                    Remove(minusSide);
                }
                if (includePlus)
                {
                    ErrorBar2 plusBar = Create(plusSide, type);
                    if (applyValues)
                    {
                        plusBar.SetValues(amount, plusValues);
                    }
                    created.Add(plusBar);
                }
                else
                {
                    Remove(plusSide);
                }
                return created;
            }

            internal void ReadXml(StyleElementReader reader, ChartGroup group, SeriesXmlKind family)
            {
                ErrorBar2.ErrorBarCollection.ErrorBarReader barReader = new ErrorBar2.ErrorBarCollection.ErrorBarReader();
                barReader.reader = reader;
                barReader.collection = this;
                barReader.isHorizontal = group.IsHorizontal();
                // X is allowed only for bubble and scatter families or horizontal groups.
                barReader.allowX = false;
                if (family == SeriesXmlKind.Bubble || family == SeriesXmlKind.Scatter)
                {
                    barReader.allowX = true;
                }
                else
                {
                    barReader.allowX = barReader.isHorizontal;
                }
                barReader.created = null;
                // Defaults used when elements are missing: Y, both sides, fixed value.
                barReader.direction = ErrorBarDirection.Y;
                barReader.include = ErrorBarInclude.Both;
                barReader.type = ErrorBarType.FixedValue;
                barReader.reader.ReadChildren(new SimpleCallback(barReader.Read));
                // Bars are created when errValType is read. Without it nothing is created, and
                // SkipElement is called here.
                if (barReader.created == null)
                {
                    barReader.reader.SkipElement();
                }
            }

            internal void WriteXml(XmlPartWriter writer, ChartGroup group)
            {
                ErrorBar2 xFirst = null;
                ErrorBar2 xPlus = null;
                ErrorBar2 xMinus = null;
                ErrorBar2 yFirst = null;
                ErrorBar2 yPlus = null;
                ErrorBar2 yMinus = null;
                ErrorBarInclude xInclude = ErrorBarInclude.None;
                ErrorBarInclude yInclude = ErrorBarInclude.None;
                // Bars are grouped by direction and include is worked out per direction. The last
                // bar of each direction in slot order becomes the one that supplies shared
                // settings.
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        switch (bar.GetSide())
                        {
                            case ErrorBarSide.XMinus:
                                xFirst = xMinus = bar;
                                xInclude = xInclude == ErrorBarInclude.None ? ErrorBarInclude.MinusValues : ErrorBarInclude.Both;
                                break;
                            case ErrorBarSide.XPlus:
                                xFirst = xPlus = bar;
                                xInclude = xInclude == ErrorBarInclude.None ? ErrorBarInclude.PlusValues : ErrorBarInclude.Both;
                                break;
                            case ErrorBarSide.YMinus:
                                yFirst = yMinus = bar;
                                yInclude = yInclude == ErrorBarInclude.None ? ErrorBarInclude.MinusValues : ErrorBarInclude.Both;
                                break;
                            case ErrorBarSide.YPlus:
                                yFirst = yPlus = bar;
                                yInclude = yInclude == ErrorBarInclude.None ? ErrorBarInclude.PlusValues : ErrorBarInclude.Both;
                                break;
                        }
                    }
                }
                // X is written first, then Y, each only when it has bars.
                WriteErrorBarsXml(writer, group, ErrorBarDirection.X, xInclude, xFirst, xPlus, xMinus);
                WriteErrorBarsXml(writer, group, ErrorBarDirection.Y, yInclude, yFirst, yPlus, yMinus);
            }

            private void WriteErrorBarsXml(XmlPartWriter writer, ChartGroup group, ErrorBarDirection direction, ErrorBarInclude include, ErrorBar2 first, ErrorBar2 plusBar, ErrorBar2 minusBar)
            {
                if (include == ErrorBarInclude.None)
                {
                    return;
                }
                writer.WriteStartElement("c", "errBars");
                // In horizontal groups errDir is always written as x; the reader maps any errDir
                // in a horizontal group to internal Y.
                if (group.IsHorizontal())
                {
                    direction = ErrorBarDirection.X;
                }
                string directionText = direction == ErrorBarDirection.Y ? "y" : "x";
                writer.WriteValElement("c", "errDir", directionText);
                bool hasPlus = false;
                bool hasMinus = false;
                string includeText;
                switch (include)
                {
                    case ErrorBarInclude.MinusValues:
                        includeText = "minus";
                        hasMinus = true;
                        break;
                    case ErrorBarInclude.PlusValues:
                        includeText = "plus";
                        hasPlus = true;
                        break;
                    default:
                        includeText = "both";
                        hasPlus = hasMinus = true;
                        break;
                }
                writer.WriteValElement("c", "errBarType", includeText);
                bool writeAmount = false;
                bool writePlus = false;
                bool writeMinus = false;
                string typeText;
                // The type mapping matches the reader's errValType cases; any type not listed is
                // written as cust.
                switch (first.GetBarType())
                {
                    case ErrorBarType.Percent:
                        typeText = "percentage";
                        writeAmount = true;
                        break;
                    case ErrorBarType.FixedValue:
                        typeText = "fixedVal";
                        writeAmount = true;
                        break;
                    case ErrorBarType.StDev:
                        typeText = "stdDev";
                        writeAmount = true;
                        break;
                    case ErrorBarType.StError:
                        typeText = "stdErr";
                        break;
                    default:
                        typeText = "cust";
                        // Custom bars write plus and minus formulas only for the sides present.
                        writePlus = hasPlus;
                        writeMinus = hasMinus;
                        break;
                }
                writer.WriteValElement("c", "errValType", typeText);
                writer.WriteBoolElement("c", "noEndCap", first.GetEndStyle() == EndStyleCap.NoCap);
                if (writePlus)
                {
                    plusBar.GetEvaluatedReference().WriteData(writer, SeriesElement.Values, "plus");
                }
                if (writeMinus)
                {
                    minusBar.GetEvaluatedReference().WriteData(writer, SeriesElement.Values, "minus");
                }
                if (writeAmount)
                {
                    writer.WriteDoubleValElement("c", "val", first.GetAmount());
                }
                // One spPr, from the bar supplying settings, stands for both sides.
                first.GetFormat().WriteShapeProperties(writer, false);
                writer.WriteEndElement();
            }

            internal int WriteRecords(BiffRecordStream stream, int index)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.GetItem(i);
                    if (bar != null)
                    {
                        // Each existing bar takes the next index.
                        bar.data.WriteRecords(stream, index);
                        index++;
                    }
                }
                return index;
            }

            private void EnsureCount(int count)
            {
                if (bars.GetCount() < count)
                {
                    // Capacity is grown once before padding with nulls.
                    bars.EnsureCapacity(count);
                }
                while (bars.GetCount() < count)
                {
                    bars.Add(null);
                }
            }

            private ErrorBar2 CreateEmpty()
            {
                // Blank data for CopyFrom to fill.
                SeriesData barData = new SeriesData(GetChart());
                return new ErrorBar2(this, barData);
            }

            private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
            {
                // Reports error bar changes to the chart.
                GetChart().NotifyChanged(kind, flags);
            }

            private ErrorBar2 Create(ErrorBarSide barSide, ErrorBarType type)
            {
                SeriesData barData = new SeriesData(GetChart());
                // New bar data gets an automatic style with the series' style index, and
                // references without automatic categories.
                barData.EnsureStyle(series.GetStyle().GetSeriesIndex(), true);
                barData.ResetReferences(false);
                // When the slot already holds a bar, that bar is kept, and only its type changes.
                ErrorBar2 bar = GetOrAdd(barSide, barData);
                bar.SetBarType(type);
                return bar;
            }

            internal ErrorBarCollection(ChartSeries2 owner)
            {
                series = owner;
                bars = new FastList<ErrorBar2>();
            }

            private sealed class ErrorBarReader
            {
                public StyleElementReader reader;
                public bool allowX;
                public ErrorBarDirection direction;
                public bool isHorizontal;
                public ErrorBarInclude include;
                public ErrorBarType type;
                /// <summary>
                /// Bars returned by Set when errValType was read; null until then.
                /// </summary>
                public FastList<ErrorBar2> created;
                public ErrorBar2.ErrorBarCollection collection;

                internal void Read()
                {
                    switch (reader.LocalName())
                    {
                        case "errDir":
                            switch (reader.ReadValAttribute())
                            {
                                case "x":
                                    // x outside allowX is skipped, and direction keeps its earlier
                                    // value.
                                    if (allowX)
                                    {
                                        direction = ErrorBarDirection.X;
                                        break;
                                    }
                                    reader.SkipElement();
                                    break;
                                case "y":
                                    direction = ErrorBarDirection.Y;
                                    break;
                                default:
                                    reader.SkipElement();
                                    break;
                            }
                            // Any errDir in a horizontal group ends as Y.
                            if (isHorizontal)
                            {
                                direction = ErrorBarDirection.Y;
                            }
                            return;
                        case "errBarType":
                            // An unknown value is skipped, and include keeps its earlier value.
                            switch (reader.ReadOptionalStringAttribute("val", "both"))
                            {
                                case "both":
                                    include = ErrorBarInclude.Both;
                                    return;
                                case "minus":
                                    include = ErrorBarInclude.MinusValues;
                                    return;
                                case "plus":
                                    include = ErrorBarInclude.PlusValues;
                                    return;
                                default:
                                    reader.SkipElement();
                                    return;
                            }
                        case "errValType":
                            // An unknown type is skipped but the bars are still created, with the
                            // previous type.
                            switch (reader.ReadOptionalStringAttribute("val", "fixedVal"))
                            {
                                case "cust":
                                    type = ErrorBarType.Custom;
                                    break;
                                case "fixedVal":
                                    type = ErrorBarType.FixedValue;
                                    break;
                                case "percentage":
                                    type = ErrorBarType.Percent;
                                    break;
                                case "stdDev":
                                    type = ErrorBarType.StDev;
                                    break;
                                case "stdErr":
                                    type = ErrorBarType.StError;
                                    break;
                                default:
                                    reader.SkipElement();
                                    break;
                            }
                            // errDir and errBarType must come before this element, because the
                            // bars are built from them here.
                            created = collection.Set(direction, include, type, 0d, null, null, false);
                            return;
                        case "noEndCap":
                            // noEndCap before errValType, or false, changes nothing.
                            if (created == null || !reader.ReadBool())
                            {
                                return;
                            }
                            for (int i = 0; i < created.GetCount(); i++)
                            {
                                created.GetItem(i).SetEndStyle(EndStyleCap.NoCap);
                            }
                            return;
                        case "plus":
                            {
                                // plus formulas go to every newly created custom plus-side bar;
                                // when there is none the element is skipped.
                                if (created == null)
                                {
                                    return;
                                }
                                int readCount = 0;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.GetItem(i);
                                    if (bar.GetBarType() == ErrorBarType.Custom)
                                    {
                                        ErrorBarSide barSide = bar.GetSide();
                                        if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.YPlus)
                                        {
                                            bar.GetReference().ReadData(reader, SeriesElement.Values);
                                            readCount++;
                                        }
                                    }
                                }
                                if (readCount == 0)
                                {
                                    reader.SkipElement();
                                }
                                return;
                            }
                        case "minus":
                            {
                                // minus formulas are handled the same way for minus-side bars.
                                if (created == null)
                                {
                                    return;
                                }
                                int readCount = 0;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.GetItem(i);
                                    if (bar.GetBarType() == ErrorBarType.Custom)
                                    {
                                        ErrorBarSide barSide = bar.GetSide();
                                        if (barSide == ErrorBarSide.XMinus || barSide == ErrorBarSide.YMinus)
                                        {
                                            bar.GetReference().ReadData(reader, SeriesElement.Values);
                                            readCount++;
                                        }
                                    }
                                }
                                if (readCount == 0)
                                {
                                    reader.SkipElement();
                                }
                                return;
                            }
                        case "val":
                            {
                                if (created == null)
                                {
                                    return;
                                }
                                bool applied = false;
                                double value = reader.ReadSingleValDouble();
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.GetItem(i);
                                    ErrorBarType barType = bar.GetBarType();
                                    // The amount applies only to fixed, percent and standard
                                    // deviation bars.
                                    if (barType == ErrorBarType.FixedValue || barType == ErrorBarType.Percent || barType == ErrorBarType.StDev)
                                    {
                                        bar.SetAmount(value);
                                        applied = true;
                                    }
                                }
                                if (!applied)
                                {
                                    reader.SkipElement();
                                }
                                return;
                            }
                        case "spPr":
                            {
                                if (created == null)
                                {
                                    return;
                                }
                                // The first bar reads the shape properties; the other bars copy
                                // that format.
                                ChartFormat format = null;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.GetItem(i);
                                    if (format == null)
                                    {
                                        format = bar.GetFormat();
                                        format.ReadShapeProperties(reader);
                                    }
                                    else
                                    {
                                        bar.GetFormat().CopyFrom(format);
                                    }
                                }
                                return;
                            }
                        case "extLst":
                            reader.SkipElement();
                            return;
                        default:
                            reader.SkipIgnorable();
                            return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A trendline on a series, with its own SeriesData for name, style and label. A linear
    /// trendline is stored as polynomial of order 1, and Type maps it back to Linear. orderOrPeriod
    /// holds the polynomial order or the moving-average period.
    /// </summary>
    internal class Trendline : ITrendline, IDataLabel, IStyleSet
    {
        private Trendline.TrendlineCollection collection;
        private SeriesData data;
        private TrendlineType trendlineType;
        /// <summary>
        /// Polynomial order or moving-average period, depending on the type.
        /// </summary>
        private byte orderOrPeriod;
        /// <summary>
        /// Set when the trendline is created; Remove does not renumber the others.
        /// </summary>
        private int index;
        private double forward;
        private double backward;
        private double intercept;
        /// <summary>
        /// When true the intercept reads as 0, and the binary form writes fixed words instead of
        /// the value.
        /// </summary>
        private bool interceptIsAuto;
        private bool displayEquation;
        private bool displayRSquared;

        public double Backward
        {
            get
            {
                return backward;
            }
            set
            {
                BeginEdit();
                // Limited to 0 up to the category axis offset from GetMaximumBackward.
                ChartHelper.CheckRange(value, 0d, GetMaximumBackward(), "Backward");
                backward = value;
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
            }
        }

        public IDataLabel DataLabel
        {
            get
            {
                // Returns this trendline as its own label only when the label exists and shows an
                // equation or R².
                if (HasLabel())
                {
                    return this;
                }
                return null;
            }
        }

        public bool DisplayEquation
        {
            get
            {
                return displayEquation;
            }
            set
            {
                BeginEdit();
                // Turning on either the equation or R² creates the label; turning both off deletes
                // it.
                SetDisplayEquation(value);
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Appearance);
            }
        }

        public bool DisplayRSquared
        {
            get
            {
                return displayRSquared;
            }
            set
            {
                BeginEdit();
                SetDisplayRSquared(value);
                // Same label rule as DisplayEquation, with a Series change notice.
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Series);
            }
        }

        public IChartFormat Format
        {
            get
            {
                // The format of the trendline's own style.
                return GetFormat();
            }
        }

        public double Forward
        {
            get
            {
                return forward;
            }
            set
            {
                BeginEdit();
                // Negative values throw; there is no upper limit.
                ChartHelper.CheckMinimum(value, 0d, "Forward");
                forward = value;
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public double Intercept
        {
            get
            {
                // An automatic intercept reads 0.
                if (interceptIsAuto)
                {
                    return 0d;
                }
                return intercept;
            }
            set
            {
                BeginEdit();
                int typeValue = (int)Type;
                // Takes effect only when (int)Type is below 2 or above 3; for those two values the
                // assignment is ignored without notice.
                if (typeValue < 2 || typeValue > 3)
                {
                    intercept = value;
                    interceptIsAuto = false;
                    OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
                }
            }
        }

        public bool InterceptIsAuto
        {
            get
            {
                return interceptIsAuto;
            }
            set
            {
                BeginEdit();
                int typeValue = (int)Type;
                // The same type test as Intercept applies. Turning auto on also sets the stored
                // intercept to 0.
                if (typeValue < 2 || typeValue > 3)
                {
                    interceptIsAuto = value;
                    if (interceptIsAuto)
                    {
                        intercept = 0d;
                    }
                    OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
                }
            }
        }

        public string Name
        {
            get
            {
                BeginRead();
                // A custom name is shown as evaluated.
                if (!NameIsAuto)
                {
                    return GetCustomName();
                }
                string name;
                // An automatic name joins a type word and the series name: a moving average of
                // period 3 on series "Sales" gives "3 per. Mov. Avg. (Sales)", and a polynomial of
                // order 1 gives "Linear (Sales)".
                switch (Type)
                {
                    case TrendlineType.Exponential:
                        name = "Expon.";
                        break;
                    case TrendlineType.Logarithmic:
                        name = "Log.";
                        break;
                    case TrendlineType.MovingAvg:
                        name = string.Concat(Period.ToString(), " per. Mov. Avg.");
                        break;
                    case TrendlineType.Polynomial:
                        name = "Poly.";
                        break;
                    case TrendlineType.Power:
                        name = "Power";
                        break;
                    default:
                        name = "Linear";
                        break;
                }
                name = string.Concat(name, " (", collection.GetSeries().Name, ")");
                return name;
            }
            set
            {
                BeginEdit();
                // Stored as literal text, which also makes NameIsAuto false.
                GetNameRef().SetLiteralText(value);
                OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            }
        }

        public bool NameIsAuto
        {
            get
            {
                // Automatic means the name reference holds no text value.
                return !GetNameRef().HasTextValue();
            }
            set
            {
                BeginEdit();
                if (NameIsAuto != value)
                {
                    // Clearing the reference makes the name automatic again; turning auto off
                    // stores null literal text. A notice is sent even when the value is unchanged.
                    if (value)
                    {
                        GetNameRef().Clear();
                    }
                    else
                    {
                        GetNameRef().SetLiteralText(null);
                    }
                }
                OnChanged(ChartChangeKind.SeriesData, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
            }
        }

        public int Order
        {
            get
            {
                // Non-polynomial types read 2.
                if (Type == TrendlineType.Polynomial)
                {
                    return orderOrPeriod;
                }
                return 2;
            }
            set
            {
                BeginEdit();
                switch (Type)
                {
                    case TrendlineType.Polynomial:
                        // Polynomial accepts 2 to 6. A moving average throws, and any other type,
                        // including Linear (polynomial of order 1), ignores the value.
                        ChartHelper.CheckRange(value, 2, 6, "Order");
                        orderOrPeriod = (byte)value;
                        OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
                        return;
                    case TrendlineType.MovingAvg:
                        ChartHelper.ThrowInvalidForTrendlineType();
                        return;
                }
            }
        }

        public int Period
        {
            get
            {
                // Types other than moving average read 2.
                if (Type == TrendlineType.MovingAvg)
                {
                    return orderOrPeriod;
                }
                return 2;
            }
            set
            {
                BeginEdit();
                if (Type == TrendlineType.MovingAvg)
                {
                    // Accepts 2 up to min(255, point count - 1): with 10 points, 2 to 9. Other
                    // types throw.
                    ChartHelper.CheckRange(value, 2, GetMaximumPeriod(), "Period");
                    orderOrPeriod = (byte)value;
                    OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series);
                    return;
                }
                ChartHelper.ThrowInvalidForTrendlineType();
            }
        }

        public TrendlineType Type
        {
            get
            {
                // Polynomial of order 1 reports Linear; see ApplyType.
                if (trendlineType == TrendlineType.Polynomial && orderOrPeriod == 1)
                {
                    return TrendlineType.Linear;
                }
                return trendlineType;
            }
            set
            {
                // reset true clears intercept, display flags, forward and backward.
                SetType(value, true);
            }
        }

        public void Delete()
        {
            // The chart is taken before Remove, because Remove disposes the trendline's data.
            ChartImpl chart = GetChart();
            chart.CheckWritable();
            collection.Remove(this);
            chart.NotifyChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render);
        }

        bool IDataLabel.AutoText
        {
            get
            {
                // As for point labels, IsDeleted serves as the auto-text flag.
                return GetLabel().IsDeleted;
            }
            set
            {
                if (GetLabel().IsDeleted != value)
                {
                    GetLabel().SetAutoText(value);
                }
            }
        }

        SpreadsheetGear.IFont IDataLabel.Font
        {
            get
            {
                // The label's font; this trendline must already have a label.
                return GetLabel().GetFormat().Font;
            }
        }

        IChartFormat IDataLabel.Format
        {
            get
            {
                return GetLabel().GetChartFormat();
            }
        }

        string IDataLabel.NumberFormat
        {
            get
            {
                BeginRead();
                // The default for trendline labels is the chart's General format, not a value
                // format.
                return GetChart().GetFormatCode(GetEffectiveNumberFormat(), false).ToString();
            }
            set
            {
                BeginEdit();
                GetLabel().Series.SetNumberFormat(GetChart().GetFormat(value));
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Appearance);
            }
        }

        bool IDataLabel.NumberFormatLinked
        {
            get
            {
                BeginRead();
                return !GetLabel().Series.HasCachedValue();
            }
            set
            {
                BeginEdit();
                // Equal only when the state changes, as for point labels.
                if (GetLabel().Series.HasCachedValue() == value)
                {
                    if (value)
                    {
                        GetLabel().Series.SetNumberFormat(null);
                    }
                    else
                    {
                        GetLabel().Series.SetNumberFormat(GetChart().InternFormat(GetDefaultNumberFormat()));
                    }
                    OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Appearance);
                }
            }
        }

        private NumberFormat GetDefaultNumberFormat()
        {
            return GetChart().GetGeneralFormat();
        }

        private NumberFormat GetEffectiveNumberFormat()
        {
            NumberFormat format = GetLabel().Series.GetNumberFormat();
            if (format == null)
            {
                format = GetDefaultNumberFormat();
            }
            return format;
        }

        int IDataLabel.Orientation
        {
            get
            {
                return GetLabel().GetTextRotation();
            }
            set
            {
                BeginEdit();
                GetLabel().SetOrientation(value, true);
                OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Appearance);
            }
        }

        DataLabelPosition IDataLabel.Position
        {
            get
            {
                // Trendline labels have no position or content options, so these members throw.
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return DataLabelPosition.Automatic;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        bool IDataLabel.ShowBubbleSize
        {
            get
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return false;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        bool IDataLabel.ShowCategoryName
        {
            get
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return false;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        bool IDataLabel.ShowLegendKey
        {
            get
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return false;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        bool IDataLabel.ShowPercentage
        {
            get
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return false;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        bool IDataLabel.ShowValue
        {
            get
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
                return false;
            }
            set
            {
                ChartHelper.ThrowInvalidForTrendlineLabel();
            }
        }

        string IDataLabel.Text
        {
            get
            {
                BeginRead();
                DataLabelBase label = GetLabel();
                // A deleted label means auto text.
                if (label.IsDeleted)
                {
                    // Moving averages have no auto text.
                    if (Type == TrendlineType.MovingAvg)
                    {
                        return "";
                    }
                    // The text comes from the trendline model in the plot layout, created if
                    // needed, or is empty when no model exists.
                    ChartLayout.DataSeries.TrendlineModel model = GetModel(true);
                    if (model != null)
                    {
                        SpreadsheetGear.Color color;
                        return model.GetLabelText(label.GetFormat(), out color);
                    }
                    return "";
                }
                return label.GetText(false);
            }
            set
            {
                BeginEdit();
                if (value != null && value.Length > 0)
                {
                    // Non-empty text is stored; null or empty text removes the label and both
                    // display flags.
                    GetLabel().SetLabelText(value);
                    return;
                }
                SetHasLabel(false);
            }
        }

        internal ChartFormat GetFormat()
        {
            return GetStyle().GetFormat();
        }

        internal ChartGroup GetChartGroup()
        {
            return collection.GetChartGroup();
        }

        internal ChartImpl GetChart()
        {
            return collection.GetChart();
        }

        internal ChartLayout.DataSeries.TrendlineModel GetModel(bool create)
        {
            // The layout entry belongs to the parent series, and the model is looked up in it.
            ChartLayout.DataSeries plot = GetSeries().GetPlotLayout(create);
            if (plot != null)
            {
                return plot.GetTrendlines().Find(this);
            }
            return null;
        }

        internal DataSeriesFormat GetStyle()
        {
            return data.GetStyle();
        }

        internal DataLabelBase GetLabel()
        {
            // The trendline label is kept as the labels of the trendline's own point collection.
            return GetPoints().GetTrendlineLabel();
        }

        internal ChartSeries GetNameRef()
        {
            return data.GetNameRef();
        }

        internal ChartSeries GetEvaluatedNameRef()
        {
            return data.GetEvaluatedNameRef();
        }

        internal bool HasLabel()
        {
            // The label counts only while an equation or R² is shown.
            return (DisplayEquation || DisplayRSquared) && GetLabel() != null;
        }

        internal void SetHasLabel(bool value)
        {
            if (value)
            {
                GetPoints().EnsureTrendlineLabel();
                return;
            }
            // Turning the label off also clears both display flags.
            displayEquation = displayRSquared = false;
            GetPoints().DeleteLabels();
        }

        internal double GetMaximumBackward()
        {
            // Read from the category axis options.
            return GetSeries().GetAxis(AxisType.Category).GetOptions().GetCategoryOffset();
        }

        internal int GetMaximumPeriod()
        {
            // Uses the parent series' point count, not the trendline's.
            return Math.Min(255, collection.GetSeries().GetPoints().GetPointCount() - 1);
        }

        internal SeriesData.DataPoint.DataPointCollection GetPoints()
        {
            return data.GetPoints();
        }

        internal ChartSeries2 GetSeries()
        {
            return collection.GetSeries();
        }

        internal void Dispose(Worksheet context)
        {
            data.Dispose(context);
            data = null;
            collection = null;
        }

        internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
        {
            data.UpdateReferences(update);
        }

        internal void SaveState()
        {
            data.SaveState();
        }

        internal void RestoreState()
        {
            data.RestoreState();
        }

        internal void SetType(TrendlineType type, bool reset)
        {
            BeginEdit();
            ChartHelper.Validate(type);
            // Validated first; the type then replaces order or period, and reset clears the other
            // settings.
            ApplyType(type, reset);
            OnChanged(ChartChangeKind.Trendline, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render);
        }

        internal void ReadXml(StyleElementReader reader)
        {
            Trendline.TrendlineReader trendlineReader = new Trendline.TrendlineReader();
            trendlineReader.reader = reader;
            trendlineReader.trendline = this;
            // Each child goes to TrendlineReader.Read.
            trendlineReader.reader.ReadChildren(new SimpleCallback(trendlineReader.Read));
        }

        internal void WriteXml(XmlPartWriter writer)
        {
            writer.WriteStartElement("c", "trendline");
            // A custom name is written as text; automatic names are not written.
            if (!NameIsAuto)
            {
                writer.WriteTextElement("c", "name", GetCustomName());
            }
            GetFormat().WriteShapeProperties(writer, false);
            string typeText;
            TrendlineType type = Type;
            switch (type)
            {
                case TrendlineType.Linear:
                    typeText = "linear";
                    break;
                case TrendlineType.Polynomial:
                    typeText = "poly";
                    break;
                case TrendlineType.Logarithmic:
                    typeText = "log";
                    break;
                case TrendlineType.Power:
                    typeText = "power";
                    break;
                case TrendlineType.MovingAvg:
                    typeText = "movingAvg";
                    break;
                default:
                    typeText = "exp";
                    break;
            }
            writer.WriteValElement("c", "trendlineType", typeText);
            // Order and period share one field, so only the one matching the type is written.
            if (type == TrendlineType.Polynomial)
            {
                writer.WriteIntValElement("c", "order", (int)orderOrPeriod);
            }
            if (type == TrendlineType.MovingAvg)
            {
                writer.WriteIntValElement("c", "period", (int)orderOrPeriod);
            }
            // Zero forward, zero backward and an automatic intercept are left out.
            if (forward != 0d)
            {
                writer.WriteDoubleValElement("c", "forward", forward);
            }
            if (backward != 0d)
            {
                writer.WriteDoubleValElement("c", "backward", backward);
            }
            if (!InterceptIsAuto)
            {
                writer.WriteDoubleValElement("c", "intercept", intercept);
            }
            // R² is written before the equation flag.
            writer.WriteBoolElement("c", "dispRSqr", displayRSquared);
            writer.WriteBoolElement("c", "dispEq", displayEquation);
            if (HasLabel())
            {
                // The label element is written only while an equation or R² is shown.
                GetLabel().WriteTrendlineLabel(writer);
            }
            writer.WriteEndElement();
        }

        internal void ReadRecord(BiffRecordStream stream)
        {
            trendlineType = (TrendlineType)stream.ReadByte();
            orderOrPeriod = stream.ReadByte();
            // A double that cannot be read marks the intercept as automatic.
            if (stream.TryReadDouble())
            {
                intercept = stream.DoubleValue;
                interceptIsAuto = false;
            }
            else
            {
                intercept = 0d;
                interceptIsAuto = true;
            }
            // Any byte other than 1 reads as false.
            displayEquation = stream.ReadByte() == 1;
            displayRSquared = stream.ReadByte() == 1;
            stream.ReadDouble(ref forward);
            stream.ReadDouble(ref backward);
        }

        void IStyleSet.WriteRecords(BiffRecordStream stream)
        {
            stream.BeginRecord(BiffRecordStream.RecordType.SerParent);
            // The parent series is numbered from 1.
            stream.WriteUInt16(GetSeries().GetIndex() + 1);
            stream.EndRecord();
            stream.BeginRecord(BiffRecordStream.RecordType.SerAuxTrend);
            stream.WriteByte((byte)trendlineType);
            stream.WriteByte(orderOrPeriod);
            // An automatic intercept is written as two fixed 32-bit words in place of the double.
            if (interceptIsAuto)
            {
                stream.WriteUInt32(uint.MaxValue);
                stream.WriteUInt32(4294902016u);
            }
            else
            {
                stream.WriteDouble(intercept);
            }
            stream.WriteByte(displayEquation ? 1 : 0);
            stream.WriteByte(displayRSquared ? 1 : 0);
            stream.WriteDouble(forward);
            stream.WriteDouble(backward);
            stream.EndRecord();
        }

        string IStyleSet.GetName(int index)
        {
            // The legend uses the trendline name, automatic or custom.
            return Name;
        }

        void IStyleSet.GetCacheOptions(SeriesDataKind kind, out CacheOptions options, out CategoryKind categoryKind)
        {
            options = CacheOptions.None;
            categoryKind = CategoryKind.Auto;
        }

        bool IStyleSet.IsSeries()
        {
            return false;
        }

        bool IStyleSet.SupportsData(SeriesDataKind kind)
        {
            if (kind == SeriesDataKind.BubbleSizes)
            {
                return false;
            }
            // Trendlines store only a name reference.
            return kind == SeriesDataKind.Name;
        }

        SeriesFormatKind IStyleSet.GetFormatStyle()
        {
            return SeriesFormatKind.Trendline;
        }

        ChartGroup IStyleSet.GetChartGroup()
        {
            return GetChartGroup();
        }

        private void SetDisplayEquation(bool value)
        {
            displayEquation = value;
            // Creates or deletes the label to match the flags. The XML reader calls it too.
            UpdateLabel();
        }

        private void SetDisplayRSquared(bool value)
        {
            displayRSquared = value;
            UpdateLabel();
        }

        private string GetCustomName()
        {
            // The custom name text, after the reference has been refreshed.
            return GetEvaluatedNameRef().GetDisplayText();
        }

        private void UpdateLabel()
        {
            // The label exists exactly while the equation or R² is shown.
            SetHasLabel(displayEquation || displayRSquared);
        }

        private void BeginRead()
        {
            GetChart().CheckReadable();
        }

        private void BeginEdit()
        {
            GetChart().CheckWritable();
        }

        private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
        {
            GetChart().NotifyChanged(kind, flags);
        }

        private void CopyFrom(Trendline source, FormulaCore.CopyContext context)
        {
            // The data is copied first, then every scalar, including index.
            data.CopyFrom(source.data, context);
            backward = source.backward;
            displayEquation = source.displayEquation;
            displayRSquared = source.displayRSquared;
            forward = source.forward;
            index = source.index;
            intercept = source.intercept;
            interceptIsAuto = source.interceptIsAuto;
            orderOrPeriod = source.orderOrPeriod;
            trendlineType = source.trendlineType;
        }

        private void Initialize(int trendlineIndex, TrendlineType type, bool applyType)
        {
            index = trendlineIndex;
            // applyType false leaves type and settings as they are.
            if (applyType)
            {
                ApplyType(type, true);
            }
        }

        private void ApplyType(TrendlineType type, bool reset)
        {
            trendlineType = type;
            // Linear is stored as polynomial of order 1. Every other type sets orderOrPeriod to 2,
            // so ApplyType(MovingAvg) gives period 2.
            if (trendlineType == TrendlineType.Linear)
            {
                trendlineType = TrendlineType.Polynomial;
                orderOrPeriod = 1;
            }
            else
            {
                orderOrPeriod = 2;
            }
            // Without reset, intercept, display flags, forward and backward are kept, although
            // orderOrPeriod has already changed.
            if (reset)
            {
                intercept = 0d;
                interceptIsAuto = true;
                displayEquation = false;
                displayRSquared = false;
                forward = 0d;
                backward = 0d;
            }
        }

        internal Trendline(Trendline.TrendlineCollection owner, SeriesData trendlineData)
        {
            collection = owner;
            data = trendlineData;
            // The trendline becomes the owner of its data.
            data.SetOwner(this);
        }

        /// <summary>
        /// The trendlines of one series, in order; Index values are fixed when each one is added.
        /// </summary>
        internal class TrendlineCollection : ITrendlines
        {
            private ChartSeries2 series;
            private FastList<Trendline> items;

            public int Count
            {
                get
                {
                    return items.GetCount();
                }
            }

            ITrendline ITrendlines.this[int index]
            {
                get
                {
                    return items.GetItem(index);
                }
            }

            ITrendline ITrendlines.Add(TrendlineType type)
            {
                GetChart().CheckWritable();
                // Checks writability, group support, type and the count limit before adding.
                GetChartGroup().CheckTrendlines();
                ChartHelper.Validate(type);
                ChartHelper.CheckTrendlineCount(Count);
                Trendline trendline = Add(null, type, true);
                OnChanged(ChartChangeKind.SeriesList, ModifyTypeInternal.Layout | ModifyTypeInternal.Series | ModifyTypeInternal.Render);
                return trendline;
            }

            internal ChartGroup GetChartGroup()
            {
                return GetSeries().GetChartGroup();
            }

            internal ChartImpl GetChart()
            {
                return series.GetChart();
            }

            internal FastList<Trendline> GetItems()
            {
                return items;
            }

            internal ChartSeries2 GetSeries()
            {
                return series;
            }

            internal void Remove(Trendline trendline)
            {
                // Disposes, then removes; the remaining trendlines keep their Index.
                trendline.Dispose(GetChart().GetSheet());
                items.Remove(trendline);
            }

            internal void Clear(Worksheet context)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    // Each trendline is disposed before the list is emptied.
                    items.GetItem(i).Dispose(context);
                }
                items.RemoveAll();
            }

            internal void Dispose(Worksheet context)
            {
                // Clears, then drops the links.
                Clear(context);
                items = null;
                series = null;
            }

            internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.GetItem(i).UpdateReferences(update);
                }
            }

            internal void SaveState()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.GetItem(i).SaveState();
                }
            }

            internal void RestoreState()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.GetItem(i).RestoreState();
                }
            }

            internal void CopyFrom(Trendline.TrendlineCollection source, FormulaCore.CopyContext context)
            {
                items.RemoveAll();
                FastList<Trendline> sourceItems = source.items;
                int count = sourceItems.GetCount();
                items.EnsureCapacity(count);
                for (int i = 0; i < count; i++)
                {
                    Trendline sourceTrendline = sourceItems.GetItem(i);
                    // Each source trendline is copied into fresh data.
                    Trendline trendline = CreateEmpty();
                    trendline.CopyFrom(sourceTrendline, context);
                    items.Add(trendline);
                }
            }

            internal void FinishLoading()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    // Trendlines finish loading with no default style.
                    items.GetItem(i).data.FinishLoading(null);
                }
            }

            internal Trendline Add(SeriesData trendlineData, TrendlineType type, bool applyType)
            {
                if (trendlineData == null)
                {
                    // New data gets an automatic style whose series index is the current count,
                    // and references without automatic categories.
                    trendlineData = new SeriesData(GetChart());
                    trendlineData.EnsureStyle(Count, true);
                    trendlineData.ResetReferences(false);
                }
                Trendline trendline = new Trendline(this, trendlineData);
                // The trendline's Index is the count before adding.
                trendline.Initialize(Count, type, applyType);
                items.Add(trendline);
                return trendline;
            }

            internal Trendline AddDefault()
            {
                // Used by the XML reader; the trendlineType element then replaces the type.
                return Add(null, TrendlineType.Linear, true);
            }

            internal void WriteXml(XmlPartWriter writer)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.GetItem(i).WriteXml(writer);
                }
            }

            internal int WriteRecords(BiffRecordStream stream, int index)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    // Each trendline takes the next index.
                    items.GetItem(i).data.WriteRecords(stream, index);
                    index++;
                }
                return index;
            }

            internal int WriteLabelRecords(BiffRecordStream stream, int index)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    // The index advances per trendline even when no label is written, keeping
                    // numbers in step with WriteRecords.
                    items.GetItem(i).GetPoints().WriteLabelRecords(stream, index);
                    index++;
                }
                return index;
            }

            private Trendline CreateEmpty()
            {
                // Blank data for CopyFrom to fill.
                SeriesData trendlineData = new SeriesData(GetChart());
                return new Trendline(this, trendlineData);
            }

            private void OnChanged(ChartChangeKind kind, ModifyTypeInternal flags)
            {
                // Reports trendline list changes to the chart.
                GetChart().NotifyChanged(kind, flags);
            }

            internal TrendlineCollection(ChartSeries2 owner)
            {
                series = owner;
                items = new FastList<Trendline>();
            }
        }

        private sealed class TrendlineReader
        {
            public StyleElementReader reader;
            public Trendline trendline;

            internal void Read()
            {
                switch (reader.LocalName())
                {
                    case "name":
                        string name = reader.ReadText();
                        // The name is stored as literal text.
                        trendline.GetNameRef().SetLiteralText(name);
                        return;
                    case "spPr":
                        trendline.GetFormat().ReadShapeProperties(reader);
                        return;
                    case "trendlineType":
                        TrendlineType type = TrendlineType.Linear;
                        switch (reader.ReadOptionalStringAttribute("val", "linear"))
                        {
                            case "exp":
                                type = TrendlineType.Exponential;
                                break;
                            case "linear":
                                type = TrendlineType.Linear;
                                break;
                            case "log":
                                type = TrendlineType.Logarithmic;
                                break;
                            case "movingAvg":
                                type = TrendlineType.MovingAvg;
                                break;
                            case "poly":
                                type = TrendlineType.Polynomial;
                                break;
                            case "power":
                                type = TrendlineType.Power;
                                break;
                            default:
                                reader.SkipElement();
                                break;
                        }
                        // ApplyType with reset clears intercept, forward, backward and display
                        // flags and sets orderOrPeriod to 2, so those elements must follow
                        // trendlineType.
                        trendline.ApplyType(type, true);
                        return;
                    case "order":
                        // ReadOptionalIntVal gets 2, 6, 2 here and 2, 255, 2 for period, the same
                        // limits the Order setter and the Period cap use.
                        trendline.orderOrPeriod = (byte)reader.ReadOptionalIntVal(2, 6, 2);
                        return;
                    case "period":
                        trendline.orderOrPeriod = (byte)reader.ReadOptionalIntVal(2, 255, 2);
                        return;
                    case "forward":
                        double forwardValue = reader.ReadSingleValDouble();
                        // Negative forward and backward values are raised to 0.
                        trendline.forward = Math.Max(0d, forwardValue);
                        return;
                    case "backward":
                        double backwardValue = reader.ReadSingleValDouble();
                        trendline.backward = Math.Max(0d, backwardValue);
                        return;
                    case "intercept":
                        // An intercept element turns automatic intercept off.
                        trendline.interceptIsAuto = false;
                        trendline.intercept = reader.ReadSingleValDouble();
                        return;
                    case "dispRSqr":
                        // Reading either display flag creates or deletes the label at once.
                        trendline.SetDisplayRSquared(reader.ReadBool());
                        return;
                    case "dispEq":
                        trendline.SetDisplayEquation(reader.ReadBool());
                        return;
                    case "trendlineLbl":
                        // The label is read into labels created hidden with auto text.
                        trendline.GetPoints().EnsureTrendlineLabel().ReadTrendlineLabel(reader);
                        return;
                    case "extLst":
                        reader.SkipElement();
                        return;
                    default:
                        reader.SkipIgnorable();
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Reads one ser element. Read runs once per child and relies on idx coming first, because
    /// later elements write into the style idx creates.
    /// </summary>
    private sealed class SeriesReader
    {
        public StyleElementReader reader;
        public ChartSeries2 series;
        public double lineWidth;
        public SeriesElements elements;
        public ChartConverter.SeriesAdapter.DataPointAdapter pointAdapter;
        public ChartGroup chartGroup;
        public SeriesXmlKind family;
        public bool isXY;

        internal void Read()
        {
            switch (reader.LocalName())
            {
                case "idx":
                    int index = reader.ReadSingleValInt();
                    // idx creates the series style with that index and automatic defaults, marked
                    // new for FinishLoading.
                    series.GetData().EnsureStyle(index, true);
                    return;
                case "order":
                    int order = reader.ReadSingleValInt();
                    // The series is stored at the slot given by order; see SetAt.
                    series.collection.SetAt(series, order);
                    return;
                case "tx":
                    series.GetData().GetNameRef().ReadData(reader, SeriesElement.Text);
                    return;
                case "spPr":
                    // spPr is read with the family's default line width.
                    series.GetStyle().GetFormat().ReadShapeProperties(reader, lineWidth);
                    return;
                case "invertIfNegative":
                    if ((elements & SeriesElements.InvertIfNegative) != 0)
                    {
                        series.GetStyle().GetFormat().ReadInvertIfNegative(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "pictureOptions":
                    if ((elements & SeriesElements.PictureOptions) != 0)
                    {
                        series.GetStyle().GetFormat().ReadPictureOptions(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "marker":
                    if ((elements & SeriesElements.Marker) != 0)
                    {
                        series.GetStyle().GetMarker().Read(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "explosion":
                    if ((elements & SeriesElements.Explosion) != 0)
                    {
                        series.GetStyle().GetExplosion().Read(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "dPt":
                    if ((elements & SeriesElements.DataPoints) != 0)
                    {
                        // Each dPt builds an unattached point, which joins the collection when its
                        // idx is read.
                        series.GetPoints().CreatePoint().ReadXml(reader, elements, lineWidth);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "dLbls":
                    if ((elements & SeriesElements.DataLabels) != 0)
                    {
                        ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter labelGroup = pointAdapter.CreateLabelGroup();
                        // Labels read here are registered with a new label group from the point
                        // adapter.
                        series.GetPoints().ReadDataLabels(reader, labelGroup, chartGroup);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "trendline":
                    if ((elements & SeriesElements.Trendlines) != 0)
                    {
                        // Each trendline element adds a default linear trendline and then reads
                        // into it.
                        series.trendlines.AddDefault().ReadXml(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "errBars":
                    if ((elements & SeriesElements.ErrorBars) != 0)
                    {
                        // X and Y bars arrive as separate errBars elements, all added to the same
                        // collection.
                        series.EnsureErrorBars().ReadXml(reader, chartGroup, family);
                        return;
                    }
                    reader.SkipElement();
                    return;
                // cat and val are read only outside XY families, xVal and yVal only inside them.
                case "cat":
                    if (!isXY)
                    {
                        series.GetData().GetCategoriesRef().ReadData(reader, SeriesElement.Categories);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "val":
                    if (!isXY)
                    {
                        series.GetData().GetValuesRef().ReadData(reader, SeriesElement.Values);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "xVal":
                    if (isXY)
                    {
                        series.GetData().GetCategoriesRef().ReadData(reader, SeriesElement.Categories);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "yVal":
                    if (isXY)
                    {
                        series.GetData().GetValuesRef().ReadData(reader, SeriesElement.Values);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "bubbleSize":
                    if ((elements & SeriesElements.BubbleSize) != 0)
                    {
                        series.GetData().GetBubbleSizesRef().ReadData(reader, SeriesElement.Values);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "bubble3D":
                    if ((elements & SeriesElements.Bubble3D) != 0)
                    {
                        series.GetStyle().GetSmooth().ReadBubble3D(reader);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "shape":
                    if ((elements & SeriesElements.Shape) != 0)
                    {
                        // The shape read is also passed to the point adapter.
                        BarShape shape = series.GetStyle().GetBarShape().Read(reader);
                        pointAdapter.SetBarShape(shape);
                        return;
                    }
                    reader.SkipElement();
                    return;
                case "smooth":
                    if ((elements & SeriesElements.Smooth) == 0)
                    {
                        break;
                    }
                    series.GetStyle().GetSmooth().ReadSmooth(reader);
                    return;
                case "extLst":
                    reader.SkipElement();
                    return;
                default:
                    reader.SkipIgnorable();
                    break;
            }
        }
    }
}
