using System;
using System.Diagnostics;
using SpreadsheetGear.Charts;

internal class ChartSeries2 : ISeries, IStyleSet
{
    private SeriesCollection2 collection;
    private SeriesData data;
    private Trendline.TrendlineCollection trendlines;
    private ErrorBar2.ErrorBarCollection errorBars;
    private ChartGroup chartGroup;
    private int groupIndex;

    public AxisGroup AxisGroup
    {
        get
        {
            return GetChartGroup().AxisGroup;
        }
        set
        {
            BeginEdit();
            Guard.CheckEnum(value);
            ChartGroup group = GetChartGroup();
            if (Guard.SupportsSecondaryAxis(group.GetGroupKind()))
            {
                if (AxisGroup != value)
                {
                    GetGroups().MoveSeries(this, group.GetChartType(), (int)value, false);
                    OnChanged(跛.SeriesList, ChangeFlags.Groups);
                }
            }
            else
            {
                Guard.ThrowNotSupported();
            }
        }
    }

    public BarShape BarShape
    {
        get
        {
            return GetStyle().GetShape().Get();
        }
        set
        {
            BeginEdit();
            Guard.CheckEnum(value);
            if (GetChartGroup().IsStacked())
            {
                GetChartGroup().SetBarShape(value);
            }
            else
            {
                ApplyBarShape(value);
            }
            GetChartGroup().NotifyChanged(跛.SeriesFormat, ChangeFlags.Layout, InvalidateScope.Series);
        }
    }

    public object BubbleSizes
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(DataKind.BubbleSizes);
            return data.GetBubbleSizesRef().GetFormula();
        }
        set
        {
            BeginEdit();
            GetChartGroup().CheckDataKind(DataKind.BubbleSizes);
            data.GetBubbleSizesRef().SetValue(value, true);
            OnChanged(跛.SeriesData, ChangeFlags.Data);
        }
    }

    public ChartType ChartType
    {
        get
        {
            return GetChartGroup().GetChartType(this);
        }
        set
        {
            SetChartType(value, true);
        }
    }

    public IDataLabels DataLabels
    {
        get
        {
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
            return errorBars;
        }
    }

    public double Explosion
    {
        get
        {
            return GetStyle().GetExplosion().Get();
        }
        set
        {
            BeginEdit();
            Guard.CheckMinimum(value, 0d, "Explosion");
            int explosion = (int)Math.Round(value);
            GetStyle().GetExplosion().Set(explosion);
            GetPoints().SetExplosion(explosion);
            GetChartGroup().NotifyChanged(跛.SeriesFormat, ChangeFlags.Layout, InvalidateScope.Series);
        }
    }

    public IChartFormat Format
    {
        get
        {
            return GetPoints().CreateFormatCollection(FormatTarget.Series);
        }
    }

    public bool Has3DEffect
    {
        get
        {
            return GetStyle().GetOptions().GetBubble3D();
        }
        set
        {
            BeginEdit();
            GetStyle().GetOptions().SetBubble3D(value);
            GetPoints().SetHas3DEffect(value);
            GetChartGroup().NotifyChanged(跛.SeriesFormat, ChangeFlags.Layout, InvalidateScope.Series);
        }
    }

    public bool HasDataLabels
    {
        get
        {
            BeginRead();
            return GetChartGroup().SupportsDataLabels() && GetPoints().HasVisibleLabels();
        }
        set
        {
            GetChartGroup().SupportsDataLabels();
            BeginEdit();
            GetPoints().SetHasDataLabels(value);
            OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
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
            bool supportsX = group.GetFlags().SupportsErrorBars(ErrorBarDirection.X);
            bool supportsY = group.GetFlags().SupportsErrorBars(ErrorBarDirection.Y);
            if (!supportsX && !supportsY)
            {
                Guard.ThrowNotSupported();
            }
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
                DisposeErrorBars();
                OnChanged(跛.ErrorBars, ChangeFlags.Data | ChangeFlags.Legend);
            }
        }
    }

    internal bool HasErrorBarCollection()
    {
        return errorBars != null;
    }

    public bool HasLeaderLines
    {
        get
        {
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
            return GetStyle().GetFormat().GetInvertIfNegative();
        }
        set
        {
            BeginEdit();
            GetStyle().GetFormat().SetInvertIfNegative(value);
            GetPoints().SetInvertIfNegative(value);
            OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
        }
    }

    public ILeaderLines LeaderLines
    {
        get
        {
            return GetChartGroup().GetLeaderLines();
        }
    }

    public SpreadsheetGear.Color MarkerBackgroundColor
    {
        get
        {
            return GetStyle().GetMarker().GetBackgroundColor();
        }
        set
        {
            BeginEdit();
            GetStyle().GetMarker().SetBackgroundColor(value);
            GetPoints().SetMarkerBackgroundColor(value);
            OnChanged(跛.Marker, ChangeFlags.Redraw);
        }
    }

    public SpreadsheetGear.Color MarkerForegroundColor
    {
        get
        {
            return GetStyle().GetMarker().GetForegroundColor();
        }
        set
        {
            BeginEdit();
            GetStyle().GetMarker().SetForegroundColor(value);
            GetPoints().SetMarkerForegroundColor(value);
            OnChanged(跛.Marker, ChangeFlags.Redraw);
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
            Guard.CheckRange(value, 2d, 72d, "MarkerSize");
            int size = (int)Math.Round(value);
            GetStyle().GetMarker().SetSize(size);
            GetPoints().SetMarkerSize(size);
            OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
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
            Guard.CheckEnum(value);
            GetStyle().GetMarker().SetStyle(value);
            GetPoints().SetMarkerStyle(value);
            GetChartGroup().NotifyChanged(跛.SeriesFormat, ChangeFlags.Layout, InvalidateScope.Series);
        }
    }

    public string Name
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(DataKind.Name);
            ChartSeries nameRef = data.GetEvaluatedNameRef();
            if (nameRef.HasTextValue() || nameRef.HasFormulaRef())
            {
                return nameRef.GetText();
            }
            return "Series" + (GetStyle().GetSeriesIndex() + 1).ToString();
        }
        set
        {
            BeginEdit();
            GetChartGroup().CheckDataKind(DataKind.Name);
            data.GetNameRef().SetText(value, true);
            OnChanged(跛.SeriesData, ChangeFlags.Data | ChangeFlags.Names);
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
            GetChartGroup().NotifyChanged(跛.SeriesList, ChangeFlags.Data | ChangeFlags.Layout | ChangeFlags.Names, InvalidateScope.Series);
        }
    }

    public IPoints Points
    {
        get
        {
            if (!GetChartGroup().SupportsPoints())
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
            return GetStyle().GetOptions().GetSmooth();
        }
        set
        {
            BeginEdit();
            GetStyle().GetOptions().SetSmooth(value);
            GetPoints().SetSmooth(value);
            GetChartGroup().NotifyChanged(跛.SeriesFormat, ChangeFlags.Data | ChangeFlags.Layout | ChangeFlags.Legend, InvalidateScope.Series);
        }
    }

    public ITrendlines Trendlines
    {
        get
        {
            return trendlines;
        }
    }

    public object Values
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(DataKind.Values);
            return data.GetValuesRef().GetFormula();
        }
        set
        {
            GetChart().CheckWritable(false);
            GetChartGroup().CheckDataKind(DataKind.Values);
            data.GetValuesRef().SetValue(value, false);
            OnChanged(跛.SeriesData, ChangeFlags.Data);
        }
    }

    public object XValues
    {
        get
        {
            BeginRead();
            GetChartGroup().CheckDataKind(DataKind.Categories);
            return data.GetCategoriesRef().GetFormula();
        }
        set
        {
            GetChart().CheckWritable(false);
            GetChartGroup().CheckDataKind(DataKind.Categories);
            data.GetCategoriesRef().SetValue(value, true);
            OnChanged(跛.SeriesData, ChangeFlags.Data);
        }
    }

    public void Delete()
    {
        沥 chart = GetChart();
        chart.CheckWritable();
        collection.Remove(this);
        chart.OnChanged(跛.SeriesList, ChangeFlags.Data | ChangeFlags.Names);
    }

    public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount)
    {
        BeginEdit();
        GetChartGroup().CheckErrorBarDirection(direction);
        Guard.CheckErrorBar(direction, include, type, false);
        EnsureErrorBars().Set(direction, include, type, amount, null, null, true);
        if (!errorBars.HasAny())
        {
            errorBars = null;
        }
        OnChanged(跛.ErrorBars, ChangeFlags.Data | ChangeFlags.Legend);
        return errorBars;
    }

    public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, string plusValues, string minusValues)
    {
        BeginEdit();
        GetChartGroup().CheckErrorBarDirection(direction);
        Guard.CheckErrorBar(direction, include, type, true);
        EnsureErrorBars().Set(direction, include, type, 0d, plusValues, minusValues, true);
        if (!errorBars.HasAny())
        {
            errorBars = null;
        }
        OnChanged(跛.ErrorBars, ChangeFlags.Data | ChangeFlags.Legend);
        return errorBars;
    }

    internal int GetAxisGroupIndex()
    {
        return GetChartGroup().GetAxisGroupIndex();
    }

    internal 沥 GetChart()
    {
        return data.GetChart();
    }

    internal ChartGroup GetChartGroup()
    {
        if (chartGroup == null)
        {
            chartGroup = GetGroups().GetItems().Get(groupIndex);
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
        chartGroup = null;
    }

    internal GroupKind GetGroupKind()
    {
        return GetChartGroup().GetGroupKind();
    }

    internal ChartLayout.SeriesLayout GetLayout(bool create)
    {
        return GetChartGroup().GetLayout(create);
    }

    internal ChartLayout.PlotSeries GetPlotLayout(bool create)
    {
        return GetLayout(create).GetPlotSeries().Find(this);
    }

    internal SortKey2.KeyCollection2 GetSortKeys()
    {
        return GetPlotLayout(true)?.GetSortKeys();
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
        return collection.GetItems().IndexOf(this);
    }

    internal string GetBubbleSizesFormula()
    {
        BeginRead();
        return data.GetBubbleSizesRef().GetFormula();
    }

    internal void SetBubbleSizesFormula(string formula)
    {
        BeginEdit();
        data.GetBubbleSizesRef().SetFormula(formula, true);
        OnChanged(跛.SeriesData, ChangeFlags.Data);
    }

    internal string GetNameFormula()
    {
        BeginRead();
        return data.GetNameRef().GetNameFormula();
    }

    internal void SetNameFormula(string formula)
    {
        BeginEdit();
        data.GetNameRef().SetText(formula, true);
        OnChanged(跛.SeriesData, ChangeFlags.Data | ChangeFlags.Names);
    }

    internal string GetXValuesFormula()
    {
        BeginRead();
        return data.GetCategoriesRef().GetFormula();
    }

    internal void SetXValuesFormula(string formula)
    {
        BeginEdit();
        data.GetCategoriesRef().SetFormula(formula, true);
        OnChanged(跛.SeriesData, ChangeFlags.Data);
    }

    internal string GetValuesFormula()
    {
        BeginRead();
        return data.GetValuesRef().GetFormula();
    }

    internal void SetValuesFormula(string formula)
    {
        BeginEdit();
        data.GetValuesRef().SetFormula(formula, false);
        OnChanged(跛.SeriesData, ChangeFlags.Data);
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

    internal void Dispose(DisposeContext context)
    {
        DisposeErrorBars();
        trendlines.Dispose(context);
        data.Dispose(context);
        data = null;
        collection = null;
        trendlines = null;
        chartGroup = null;
    }

    internal void UpdateReferences(Core.ReferenceUpdate update)
    {
        data.UpdateReferences(update);
        if (errorBars != null)
        {
            errorBars.UpdateReferences(update);
        }
        trendlines.UpdateReferences(update);
    }

    internal void SaveState()
    {
        data.SaveState();
        if (errorBars != null)
        {
            errorBars.SaveState();
        }
        trendlines.SaveState();
    }

    internal void RestoreState()
    {
        data.RestoreState();
        if (errorBars != null)
        {
            errorBars.RestoreState();
        }
        trendlines.RestoreState();
    }

    internal void ApplyDefaultFont(FontInfo font)
    {
        data.ApplyDefaultFont(font);
    }

    internal void ReleaseLayouts()
    {
        data.ReleaseLayouts();
    }

    internal void ReleaseLegendEntries()
    {
        data.ReleaseLegendEntries();
    }

    internal void FinishLoading(DataSeriesFormat defaultStyle)
    {
        data.FinishLoading(defaultStyle);
        trendlines.FinishLoading();
        if (errorBars != null)
        {
            errorBars.FinishLoading();
        }
    }

    internal void EvaluateReferences()
    {
        data.EvaluateReferences();
        if (errorBars != null)
        {
            errorBars.EvaluateReferences();
        }
    }

    internal void ResetStyleCaches()
    {
        GetStyle().ResetCache();
        GetPoints().ResetStyleCaches();
    }

    internal ChartAxis GetAxis(AxisType axisType)
    {
        return GetChartGroup().GetAxis(axisType);
    }

    internal void CopyFrom(ChartSeries2 source, Core.CopyContext context)
    {
        chartGroup = null;
        groupIndex = source.groupIndex;
        data.CopyFrom(source.data, context);
        trendlines.CopyFrom(source.trendlines, context);
        if (source.errorBars != null)
        {
            EnsureErrorBars().CopyFrom(source.errorBars, context);
            return;
        }
        DisposeErrorBars();
    }

    internal void Initialize(int index)
    {
        groupIndex = index;
        chartGroup = null;
        errorBars = null;
    }

    internal void OnChartTypeChanged(ChartType chartType, int axisGroupIndex)
    {
        ChartGroup group = GetChartGroup();
        data.OnChartTypeChanged(chartType);
        if (!group.SupportsBubbleSizes())
        {
            data.GetBubbleSizesRef().Clear();
        }
        GetStyle().OnChartTypeChanged(chartType, axisGroupIndex);
        GetPoints().OnChartTypeChanged(chartType, axisGroupIndex);
        ChartGroup.ChartGroupFlags flags = group.GetFlags();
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
            trendlines.Clear(GetChart().GetDisposeContext());
        }
    }

    internal void GetErrorBarSettings(ErrorBarDirection direction, out ErrorBarInclude include, out ErrorBarType type, out EndStyleCap endStyle, out double amount, out string plusValues, out string minusValues)
    {
        BeginRead();
        include = ErrorBarInclude.None;
        type = ErrorBarType.FixedValue;
        endStyle = EndStyleCap.Cap;
        amount = 1d;
        plusValues = minusValues = null;
        if (HasErrorBars)
        {
            errorBars.GetSettings(direction, ref include, ref type, ref endStyle, ref amount, ref plusValues, ref minusValues);
        }
    }

    internal ErrorBar2.ErrorBarCollection EnsureErrorBars()
    {
        if (errorBars == null)
        {
            errorBars = new ErrorBar2.ErrorBarCollection(this);
        }
        return errorBars;
    }

    internal ErrorBar2 AddErrorBar(ErrorBarSide side, SeriesData barData)
    {
        return EnsureErrorBars().GetOrAdd(side, barData);
    }

    private void DisposeErrorBars()
    {
        if (errorBars != null)
        {
            errorBars.Dispose(GetChart().GetDisposeContext());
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
        seriesReader.elements = GetXmlElements(seriesReader.chartGroup, seriesReader.family);
        seriesReader.isXY = (seriesReader.elements & SeriesElements.XYValues) != 0;
        seriesReader.lineWidth = GetDefaultLineWidth(seriesReader.chartGroup, seriesReader.family);
        seriesReader.reader.ReadChildren(new ElementHandler(seriesReader.Read));
    }

    internal void WriteXml(ChartXmlWriter writer, ChartGroup group, SeriesXmlKind family)
    {
        DataSeriesFormat style = GetStyle();
        DataSeriesFormat defaultStyle = group.GetDefaultStyle();
        ShapeFormat format = style.GetFormat();
        SeriesElements elements = GetXmlElements(group, family);
        double lineWidth = GetDefaultLineWidth(group, family);
        bool isThinLine = lineWidth == 0.75;
        GetData().EvaluateReferences();
        writer.StartElement("c", "ser");
        writer.WriteIndexElement("c", "idx", style.GetSeriesIndex());
        writer.WriteIndexElement("c", "order", GetIndex());
        GetData().GetNameRef().Write(writer, RefKind.Text, "tx");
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
        if ((elements & SeriesElements.ErrorBars) != 0 && errorBars != null)
        {
            errorBars.WriteXml(writer, group);
        }
        if ((elements & SeriesElements.XYValues) != 0)
        {
            GetData().GetCategoriesRef().Write(writer, RefKind.Categories, "xVal");
            GetData().GetValuesRef().Write(writer, RefKind.Numbers, "yVal");
        }
        else
        {
            GetData().GetCategoriesRef().Write(writer, RefKind.Categories, "cat");
            GetData().GetValuesRef().Write(writer, RefKind.Numbers, "val");
        }
        if ((elements & SeriesElements.BubbleSize) != 0)
        {
            GetData().GetBubbleSizesRef().Write(writer, RefKind.Numbers, "bubbleSize");
        }
        if ((elements & SeriesElements.Bubble3D) != 0)
        {
            style.GetOptions().WriteBubble3D(writer);
        }
        if ((elements & SeriesElements.Shape) != 0 && defaultStyle.GetShape().Get() != style.GetShape().Get())
        {
            style.GetShape().Write(writer);
        }
        if ((elements & SeriesElements.Smooth) != 0)
        {
            GetStyle().GetOptions().WriteSmooth(writer);
        }
        writer.EndElement();
    }

    internal SeriesElements GetXmlElements(ChartGroup group, SeriesXmlKind family)
    {
        SeriesElements elements = SeriesElements.None;
        elements |= SeriesElements.Bubble3D;
        bool rightAngle = GetChart().IsView3DRightAngle();
        bool stacked = group.IsStacked();
        switch (family)
        {
            case SeriesXmlKind.Area:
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
                elements |= SeriesElements.BubbleSize | SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.ErrorBars | SeriesElements.InvertIfNegative | SeriesElements.Trendlines | SeriesElements.XYValues;
                break;
            case SeriesXmlKind.Line:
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
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.Explosion;
                break;
            case SeriesXmlKind.Radar:
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints;
                if (!group.IsFilled())
                {
                    elements |= SeriesElements.Marker | SeriesElements.Smooth;
                }
                break;
            case SeriesXmlKind.Scatter:
                elements |= SeriesElements.DataLabels | SeriesElements.DataPoints | SeriesElements.ErrorBars | SeriesElements.Marker | SeriesElements.Smooth | SeriesElements.Trendlines | SeriesElements.XYValues;
                break;
            case SeriesXmlKind.Surface:
                break;
        }
        return elements;
    }

    private float GetDefaultLineWidth(ChartGroup group, SeriesXmlKind family)
    {
        float lineWidth = 0.75f;
        switch (family)
        {
            case SeriesXmlKind.Line:
                if (!GetChart().IsView3DRightAngle())
                {
                    lineWidth = 2.25f;
                }
                break;
            case SeriesXmlKind.Radar:
                if (!group.IsFilled())
                {
                    lineWidth = 2.25f;
                }
                break;
            case SeriesXmlKind.Scatter:
                lineWidth = 2.25f;
                break;
        }
        return lineWidth;
    }

    internal void SetChartType(ChartType chartType, bool applyToChart)
    {
        BeginEdit();
        Guard.CheckChartType(chartType, true);
        if (GetChart().IsSingleGroup() && GetChart().IsUniformType())
        {
            GetChart().ChartType = chartType;
            return;
        }
        if (Guard.SupportsSeriesChartType(Guard.GetGroupKind(chartType)))
        {
            GetGroups().MoveSeries(this, chartType, GetAxisGroupIndex(), true);
            OnChanged(跛.SeriesList, ChangeFlags.Groups);
            return;
        }
        if (applyToChart)
        {
            GetChart().ChartType = chartType;
            return;
        }
        Guard.ThrowNotSupported();
    }

    internal void SetRanges(SpreadsheetGear.IRange name, SpreadsheetGear.IRange xValues, SpreadsheetGear.IRange values, SpreadsheetGear.IRange bubbleSizes)
    {
        data.GetNameRef().SetValue((object)name, true);
        data.GetCategoriesRef().SetValue((object)xValues, true);
        data.GetValuesRef().SetValue((object)values, true);
        data.GetBubbleSizesRef().SetValue((object)bubbleSizes, true);
    }

    internal void ApplyBarShape(BarShape shape)
    {
        GetStyle().GetShape().Set(shape);
        GetPoints().SetBarShape(shape);
    }

    private void BeginRead()
    {
        GetChart().CheckReadable();
    }

    private void BeginEdit()
    {
        GetChart().CheckWritable();
    }

    private void OnChanged(跛 kind, ChangeFlags flags)
    {
        GetChart().OnChanged(kind, flags);
    }

    ChartFormatStyle IStyleSet.GetFormatStyle()
    {
        return GetChartGroup().GetChartFormat();
    }

    ChartGroup IStyleSet.GetChartGroup()
    {
        return GetChartGroup();
    }

    string IStyleSet.GetName(int index)
    {
        return Name;
    }

    void IStyleSet.GetDataSourceInfo(DataKind kind, out SourceKind sourceKind, out DataValueKind valueKind)
    {
        GetChartGroup().GetDataSourceInfo(kind, out sourceKind, out valueKind);
    }

    bool IStyleSet.IsSeries()
    {
        return true;
    }

    bool IStyleSet.SupportsData(DataKind kind)
    {
        return kind != DataKind.BubbleSizes || GetChartGroup().SupportsBubbleSizes();
    }

    void IStyleSet.WriteRecords(RecordStream stream)
    {
        stream.BeginRecord(RecordStream.RecordType.SeriesToChartGroup);
        stream.WriteInt32(groupIndex);
        stream.EndRecord();
    }

    internal ChartSeries2(SeriesCollection2 owner, SeriesData seriesData)
    {
        collection = owner;
        data = seriesData;
        data.SetOwner(this);
        trendlines = new Trendline.TrendlineCollection(this);
    }

    internal class SeriesCollection2 : ISeriesCollection
    {
        private 沥 chart;
        private ItemList<ChartSeries2> items;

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
                return items.Get(index);
            }
        }

        ISeries ISeriesCollection.Add()
        {
            chart.CheckWritable();
            Guard.CheckSeriesCount(Count);
            ChartSeries2 series, unused;
            AddSeries(Count, 0, out series, out unused);
            SeriesData seriesData = series.GetData();
            seriesData.GetValuesRef().SetConstant(1d);
            seriesData.GetCategoriesRef().SetDefaultCategories();
            OnChanged(跛.SeriesList, ChangeFlags.Data | ChangeFlags.Names);
            return series;
        }

        internal void RemoveEmpty()
        {
            for (int i = items.GetCount() - 1; i >= 0; i--)
            {
                if (items.Get(i) == null)
                {
                    items.RemoveAt(i);
                }
            }
        }

        internal ItemList<ChartSeries2> GetItems()
        {
            return items;
        }

        internal void ApplyDefaultFont(FontInfo font)
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).ApplyDefaultFont(font);
            }
        }

        internal void ReleaseLayouts()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).ReleaseLayouts();
            }
        }

        internal void ReleaseLegendEntries()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).ReleaseLegendEntries();
            }
        }

        internal void Dispose(DisposeContext context)
        {
            DisposeAll(context);
            items = null;
            chart = null;
        }

        internal void Remove(ChartSeries2 series)
        {
            int index = series.GetIndex();
            int removeCount = 1;
            ChartGroup.ChartGroupCollection groups = chart.GetChartGroups();
            for (int end = index + removeCount, i = index; i < end; i++)
            {
                items.Get(i).Dispose(chart.GetDisposeContext());
            }
            items.RemoveRange(index, removeCount);
            groups.Invalidate(InvalidateScope.All);
            groups.SetDirty(false);
        }

        internal void UpdateReferences(Core.ReferenceUpdate update)
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).UpdateReferences(update);
            }
        }

        internal void SaveState()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).SaveState();
            }
        }

        internal void RestoreState()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).RestoreState();
            }
        }

        internal void EvaluateReferences()
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).EvaluateReferences();
            }
        }

        internal void CopyFrom(SeriesCollection2 source, Core.CopyContext context)
        {
            items.Clear();
            ItemList<ChartSeries2> sourceItems = source.items;
            int count = sourceItems.GetCount();
            items.EnsureCapacity(count);
            for (int i = 0; i < count; i++)
            {
                ChartSeries2 sourceSeries = sourceItems.Get(i);
                ChartSeries2 series = CreateEmpty();
                series.CopyFrom(sourceSeries, context);
                items.Add(series);
            }
        }

        internal ChartSeries2 CreateSeries(int index)
        {
            ChartSeries2 series = CreateEmpty();
            series.GetData().ResetReferences(true);
            series.Initialize(index);
            return series;
        }

        internal void Clear()
        {
            DisposeAll(chart.GetDisposeContext());
        }

        internal int GetFirstUnusedIndex()
        {
            int count = items.GetCount();
            for (int index = 0; index < count; index++)
            {
                bool used = false;
                for (int i = 0; i < count; i++)
                {
                    if (items.Get(i).GetStyle().GetSeriesIndex() == index)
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

        internal int GetNextIndex()
        {
            int count = Count;
            int next = count;
            for (int i = 0; i < count; i++)
            {
                DataSeriesFormat style = items.Get(i).GetStyle();
                if (style.GetSeriesIndex() + 1 > next)
                {
                    next = style.GetSeriesIndex() + 1;
                }
            }
            return next;
        }

        internal void AddSeries(int index, int groupIndex, out ChartSeries2 series, out ChartSeries2 extra)
        {
            series = GetOrAdd(index, groupIndex);
            extra = null;
        }

        internal ChartSeries2 GetOrAdd(int index)
        {
            return GetOrAdd(index, chart.GetChartGroups().Count - 1);
        }

        internal ChartSeries2 GetOrAdd(int index, int groupIndex)
        {
            while (Count < index + 1)
            {
                Add(null, groupIndex);
            }
            return items.Get(index);
        }

        internal ChartSeries2 Add(SeriesData seriesData, int groupIndex)
        {
            bool created = false;
            ChartGroup.ChartGroupCollection groups = chart.GetChartGroups();
            ChartSeries2 series;
            if (seriesData == null)
            {
                seriesData = new SeriesData(chart);
                ChartGroup group = groups.GetGroup(groupIndex);
                ChartGroupType plotKind = group.GetPlotKind();
                if (plotKind == ChartGroupType.BopPop || plotKind == ChartGroupType.Pie)
                {
                    seriesData.CreateStyle(Count, group.GetDefaultStyle());
                }
                else
                {
                    seriesData.EnsureStyle(GetFirstUnusedIndex(), true).OnChartTypeChanged(group.GetChartType(), group.GetAxisGroupIndex());
                }
                seriesData.ResetReferences(true);
                created = true;
            }
            series = new ChartSeries2(this, seriesData);
            series.Initialize(groupIndex);
            items.Add(series);
            if (created)
            {
                groups.Invalidate(InvalidateScope.All);
                chart.OnChanged(ChangeFlags.Layout | ChangeFlags.Legend);
            }
            return series;
        }

        internal void SetAt(ChartSeries2 series, int position)
        {
            EnsureCount(position + 1);
            items.Set(position, series);
        }

        internal void SetCount(int count)
        {
            while (Count < count)
            {
                GetOrAdd(Count);
            }
            while (count < Count)
            {
                Remove(items.Get(count));
            }
        }

        internal void WriteSeriesRecords(RecordStream stream)
        {
            int index = 0;
            int count = items.GetCount();
            for (int i = 0; i < count; i++)
            {
                items.Get(i).data.WriteRecords(stream, index++);
            }
            for (int i = 0; i < count; i++)
            {
                index = items.Get(i).trendlines.WriteRecords(stream, index);
            }
            for (int i = 0; i < count; i++)
            {
                ChartSeries2 series = items.Get(i);
                if (series.errorBars != null)
                {
                    index = series.errorBars.WriteRecords(stream, index);
                }
            }
        }

        internal void WriteLabelRecords(RecordStream stream)
        {
            int index = 0;
            int count = items.GetCount();
            for (int i = 0; i < count; i++)
            {
                items.Get(i).GetPoints().WriteLabelRecords(stream, index++);
            }
            for (int i = 0; i < count; i++)
            {
                index = items.Get(i).trendlines.WriteLabelRecords(stream, index);
            }
        }

        private void EnsureCount(int count)
        {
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
            SeriesData seriesData = new SeriesData(chart);
            return new ChartSeries2(this, seriesData);
        }

        private void OnChanged(跛 kind, ChangeFlags flags)
        {
            chart.OnChanged(kind, flags);
        }

        private void DisposeAll(DisposeContext context)
        {
            for (int count = items.GetCount(), i = 0; i < count; i++)
            {
                items.Get(i).Dispose(context);
            }
            items.Clear();
        }

        internal SeriesCollection2(沥 owner)
        {
            chart = owner;
            items = new ItemList<ChartSeries2>();
        }
    }

    internal class SeriesData : ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource, ChartSeries.IChartHost, DataSeriesFormat.ISeriesHost
    {
        private IStyleSet owner;
        private 沥 chart;
        private SeriesData.DataPoint.DataPointCollection points;
        private ChartSeries nameRef;
        private ChartSeries valuesRef;
        private ChartSeries categoriesRef;
        private ChartSeries bubbleSizesRef;
        private DataSeriesFormat style;
        private bool styleIsNew;

        DataSeriesFormat ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetStyle(int index)
        {
            return GetStyle();
        }

        string ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetEntryName(int index)
        {
            return owner.GetName(index);
        }

        ChartLegend.LegendEntry ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetLegendEntry(int index)
        {
            return GetPoints().GetLegendEntry();
        }

        ChartFormatStyle DataSeriesFormat.ISeriesHost.GetFormatStyle()
        {
            return GetFormatStyle();
        }

        沥 DataSeriesFormat.ISeriesHost.GetChart()
        {
            return chart;
        }

        bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
        {
            count = 0;
            return false;
        }

        void DataSeriesFormat.ISeriesHost.OnStyleChanged(StyleChange change)
        {
            GetPoints().ClearStyleCache();
        }

        沥 ChartSeries.IChartHost.GetChart()
        {
            return chart;
        }

        string ChartSeries.IChartHost.GetNameOverride()
        {
            return null;
        }

        void ChartSeries.IChartHost.SetNameOverride(string name)
        {
        }

        ChartSeries ChartSeries.IChartHost.GetReference(DataKind kind)
        {
            return GetReference(kind);
        }

        void ChartSeries.IChartHost.GetDataSourceInfo(DataKind kind, out SourceKind sourceKind, out DataValueKind valueKind)
        {
            owner.GetDataSourceInfo(kind, out sourceKind, out valueKind);
        }

        bool ChartSeries.IChartHost.SupportsData(DataKind kind)
        {
            return owner.SupportsData(kind);
        }

        bool ChartSeries.IChartHost.IsFixed(DataKind kind)
        {
            return false;
        }

        private ChartFormatStyle GetFormatStyle()
        {
            return owner.GetFormatStyle();
        }

        internal ChartGroup GetChartGroup()
        {
            return owner.GetChartGroup();
        }

        internal 沥 GetChart()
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
            nameRef.Evaluate();
            return nameRef;
        }

        internal ChartSeries GetValuesRef()
        {
            return valuesRef;
        }

        internal ChartSeries GetEvaluatedValuesRef()
        {
            valuesRef.Evaluate();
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

        internal void Dispose(DisposeContext context)
        {
            nameRef.Dispose(context);
            valuesRef.Dispose(context);
            categoriesRef.Dispose(context);
            bubbleSizesRef.Dispose(context);
            points.Dispose(context);
            nameRef = null;
            valuesRef = null;
            categoriesRef = null;
            bubbleSizesRef = null;
            style = null;
            points = null;
            chart = null;
        }

        internal void UpdateReferences(Core.ReferenceUpdate update)
        {
            nameRef.UpdateReferences(update);
            valuesRef.UpdateReferences(update);
            categoriesRef.UpdateReferences(update);
            bubbleSizesRef.UpdateReferences(update);
            points.UpdateReferences(update);
        }

        internal void SaveState()
        {
            valuesRef.SaveState();
            bubbleSizesRef.SaveState();
            categoriesRef.SaveState();
            nameRef.SaveState();
            points.SaveState();
        }

        internal void RestoreState()
        {
            valuesRef.RestoreState();
            bubbleSizesRef.RestoreState();
            categoriesRef.RestoreState();
            nameRef.RestoreState();
            points.RestoreState();
        }

        internal void ApplyDefaultFont(FontInfo font)
        {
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
            if (styleIsNew)
            {
                if (defaultStyle != null)
                {
                    style.CopyFrom(defaultStyle);
                }
                styleIsNew = false;
            }
            points.ApplyPendingLabelFlags();
        }

        internal DataSeriesFormat CreateStyle(int index, DataSeriesFormat template)
        {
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
                style = new DataSeriesFormat(this, index, 65535);
                if (applyDefaults)
                {
                    style.ApplyDefaults();
                }
                styleIsNew = true;
            }
            return style;
        }

        internal DataSeriesFormat EnsureStyle(int index, int pointIndex, bool applyDefaults)
        {
            if (pointIndex == 65535)
            {
                return EnsureStyle(index, applyDefaults);
            }
            return points.GetOrCreate(pointIndex).EnsureStyle(index, pointIndex, applyDefaults);
        }

        internal ChartSeries GetReference(DataKind kind)
        {
            switch (kind)
            {
                case DataKind.Name:
                    return nameRef;
                case DataKind.Values:
                    return valuesRef;
                case DataKind.Categories:
                    return categoriesRef;
                case DataKind.BubbleSizes:
                    return bubbleSizesRef;
                default:
                    return null;
            }
        }

        internal void EvaluateReferences()
        {
            valuesRef.Evaluate();
            bubbleSizesRef.Evaluate();
            categoriesRef.Evaluate();
            nameRef.Evaluate();
        }

        internal void ClearCaches()
        {
            bubbleSizesRef.ClearCache();
            categoriesRef.ClearCache();
            valuesRef.ClearCache();
            nameRef.ClearCache();
        }

        internal void CopyFrom(SeriesData source, Core.CopyContext context)
        {
            bubbleSizesRef.CopyFrom(source.bubbleSizesRef, context);
            categoriesRef.CopyFrom(source.categoriesRef, context);
            nameRef.CopyFrom(source.nameRef, context);
            valuesRef.CopyFrom(source.valuesRef, context);
            DataSeriesFormat sourceStyle = source.style;
            if (sourceStyle != null)
            {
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
            if (defaultCategories)
            {
                categoriesRef.SetDefaultCategories();
            }
        }

        internal void OnChartTypeChanged(ChartType chartType)
        {
            ClearCaches();
        }

        internal void ReadSeriesRecord(RecordStream stream)
        {
            ReferenceKind categoriesKind = (ReferenceKind)stream.ReadInt32();
            ReferenceKind valuesKind = (ReferenceKind)stream.ReadInt32();
            int categoriesCount = stream.ReadInt32();
            int valuesCount = stream.ReadInt32();
            ReferenceKind bubbleSizesKind = (ReferenceKind)stream.ReadInt32();
            int bubbleSizesCount = stream.ReadInt32();
            categoriesRef.SetReference(categoriesKind, categoriesCount);
            valuesRef.SetReference(valuesKind, valuesCount);
            bubbleSizesRef.SetReference(bubbleSizesKind, bubbleSizesCount);
        }

        internal void WriteRecords(RecordStream stream, int seriesIndex)
        {
            EvaluateReferences();
            stream.BeginRecord(RecordStream.RecordType.Series);
            stream.WriteInt32((int)categoriesRef.GetDataMode());
            stream.WriteInt32((int)valuesRef.GetDataMode());
            stream.WriteInt32(categoriesRef.GetCount());
            stream.WriteInt32(valuesRef.GetCount());
            stream.WriteInt32((int)bubbleSizesRef.GetDataMode());
            stream.WriteInt32(bubbleSizesRef.GetCount());
            stream.EndRecord();
            stream.WriteBeginBlock();
            nameRef.WriteRecords(stream);
            valuesRef.WriteRecords(stream);
            categoriesRef.WriteRecords(stream);
            bubbleSizesRef.WriteRecords(stream);
            points.WriteStyleRecords(stream, seriesIndex);
            owner.WriteRecords(stream);
            points.WriteLegendRecords(stream);
            stream.WriteEndBlock();
        }

        internal SeriesData(沥 owner)
        {
            chart = owner;
            nameRef = new ChartSeries(this, DataKind.Name);
            valuesRef = new ChartSeries(this, DataKind.Values);
            categoriesRef = new ChartSeries(this, DataKind.Categories);
            bubbleSizesRef = new ChartSeries(this, DataKind.BubbleSizes);
            points = new SeriesData.DataPoint.DataPointCollection(this);
        }

        internal class DataPoint : IPoint, IDataLabel, DataSeriesFormat.ISeriesHost
        {
            private SeriesData.DataPoint.DataPointCollection points;
            private DataSeriesFormat style;
            private SeriesData.DataPoint.PointDataLabel label;
            private ChartLegend.LegendEntry legendEntry;
            private bool inSecondaryPlot;
            private int index;

            public IDataLabel DataLabel
            {
                get
                {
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
                    return GetStyle().GetExplosion().Get();
                }
                set
                {
                    BeginEdit();
                    Guard.CheckMinimum(value, 0d, "Explosion");
                    int explosion = (int)Math.Round(value);
                    if (Explosion != explosion)
                    {
                        GetOrCreateStyle().GetExplosion().Set(explosion);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            public IChartFormat Format
            {
                get
                {
                    return GetOrCreateStyle().GetFormat();
                }
            }

            public bool HasDataLabel
            {
                get
                {
                    BeginRead();
                    if (!GetChartGroup().SupportsDataLabels())
                    {
                        return false;
                    }
                    if (label != null)
                    {
                        return label.IsVisible();
                    }
                    return points.GetDefaultLabels() != null && points.GetDefaultLabels().IsVisible();
                }
                set
                {
                    GetChartGroup().SupportsDataLabels();
                    BeginEdit();
                    if (HasDataLabel != value)
                    {
                        label = GetOrCreateLabel();
                        label.SetVisible(value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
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
                    if (InvertIfNegative != value)
                    {
                        GetOrCreateStyle().GetFormat().SetInvertIfNegative(value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            public SpreadsheetGear.Color MarkerBackgroundColor
            {
                get
                {
                    return GetStyle().GetMarker().GetBackgroundColor();
                }
                set
                {
                    BeginEdit();
                    if (MarkerBackgroundColor != value)
                    {
                        GetOrCreateStyle().GetMarker().SetBackgroundColor(value);
                        OnChanged(跛.Marker, ChangeFlags.Redraw);
                    }
                }
            }

            public SpreadsheetGear.Color MarkerForegroundColor
            {
                get
                {
                    return GetStyle().GetMarker().GetForegroundColor();
                }
                set
                {
                    BeginEdit();
                    if (MarkerForegroundColor != value)
                    {
                        GetOrCreateStyle().GetMarker().SetForegroundColor(value);
                        OnChanged(跛.Marker, ChangeFlags.Redraw);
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
                    Guard.CheckRange(value, 2d, 72d, "MarkerSize");
                    int size = (int)Math.Round(value);
                    if (MarkerSize != size)
                    {
                        GetOrCreateStyle().GetMarker().SetSize(size);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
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
                    Guard.CheckEnum(value);
                    if (MarkerStyle != value)
                    {
                        GetOrCreateStyle().GetMarker().SetStyle(value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            public bool SecondaryPlot
            {
                get
                {
                    return GetChartGroup().SplitType == ChartSplitType.Custom && inSecondaryPlot;
                }
                set
                {
                    BeginEdit();
                    if (GetChartGroup().SplitType == ChartSplitType.Custom)
                    {
                        inSecondaryPlot = value;
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            bool IDataLabel.AutoText
            {
                get
                {
                    return GetEffectiveLabel().IsAutoText();
                }
                set
                {
                    if (GetEffectiveLabel().IsAutoText() != value)
                    {
                        GetOrCreateLabel().SetAutoText(value);
                    }
                }
            }

            SpreadsheetGear.IFont IDataLabel.Font
            {
                get
                {
                    return GetOrCreateLabel().GetLabelFormat().GetFont();
                }
            }

            IChartFormat IDataLabel.Format
            {
                get
                {
                    return GetOrCreateLabel().GetChartFormat();
                }
            }

            string IDataLabel.NumberFormat
            {
                get
                {
                    BeginRead();
                    return GetChart().FormatNumberFormat(GetEffectiveNumberFormat(), false).ToString();
                }
                set
                {
                    BeginEdit();
                    GetOrCreateLabel().GetNumberFormatRef().SetNumberFormat(GetChart().ParseNumberFormat(value));
                    OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                }
            }

            bool IDataLabel.NumberFormatLinked
            {
                get
                {
                    BeginRead();
                    return !GetEffectiveLabel().GetNumberFormatRef().HasCachedValue();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetNumberFormatRef().HasCachedValue() == value)
                    {
                        DataLabelBase pointLabel = GetOrCreateLabel();
                        if (value)
                        {
                            pointLabel.GetNumberFormatRef().SetNumberFormat(null);
                        }
                        else
                        {
                            pointLabel.GetNumberFormatRef().SetNumberFormat(GetChart().ParseNumberFormat(GetDefaultNumberFormat()));
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            private NumberFormat GetDefaultNumberFormat()
            {
                return points.GetData().GetEvaluatedValuesRef().GetNumberFormat(index);
            }

            private NumberFormat GetEffectiveNumberFormat()
            {
                NumberFormat format = GetEffectiveLabel().GetNumberFormatRef().GetNumberFormat();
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
                    return GetEffectiveLabel().GetOrientation();
                }
                set
                {
                    BeginEdit();
                    GetOrCreateLabel().SetOrientation(value, true);
                    OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                }
            }

            DataLabelPosition IDataLabel.Position
            {
                get
                {
                    BeginRead();
                    return GetEffectiveLabel().GetPosition(true);
                }
                set
                {
                    BeginEdit();
                    GetOrCreateLabel().SetPosition(value, true);
                    OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                }
            }

            bool IDataLabel.ShowBubbleSize
            {
                get
                {
                    return GetEffectiveLabel().GetLabelFormat().ShowBubbleSize();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetLabelFormat().ShowBubbleSize() != value)
                    {
                        GetOrCreateLabel().SetContent(LabelContent.BubbleSize, value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            bool IDataLabel.ShowCategoryName
            {
                get
                {
                    return GetEffectiveLabel().GetLabelFormat().ShowCategoryName();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetLabelFormat().ShowCategoryName() != value)
                    {
                        GetOrCreateLabel().SetContent(LabelContent.CategoryName, value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            bool IDataLabel.ShowLegendKey
            {
                get
                {
                    return GetEffectiveLabel().GetLabelFormat().ShowLegendKey();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetLabelFormat().ShowLegendKey() != value)
                    {
                        GetOrCreateLabel().GetLabelFormat().SetShowLegendKey(value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            bool IDataLabel.ShowPercentage
            {
                get
                {
                    return GetEffectiveLabel().GetLabelFormat().ShowPercentage();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetLabelFormat().ShowPercentage() != value)
                    {
                        GetOrCreateLabel().SetContent(LabelContent.Percentage, value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            bool IDataLabel.ShowValue
            {
                get
                {
                    return GetEffectiveLabel().GetLabelFormat().ShowValue();
                }
                set
                {
                    BeginEdit();
                    if (GetEffectiveLabel().GetLabelFormat().ShowValue() != value)
                    {
                        GetOrCreateLabel().SetContent(LabelContent.Value, value);
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }
            }

            string IDataLabel.Text
            {
                get
                {
                    BeginRead();
                    DataLabelBase effective = GetEffectiveLabel();
                    if (effective.IsAutoText())
                    {
                        return GetAutoText(effective.GetLabelFormat());
                    }
                    return effective.GetText(false);
                }
                set
                {
                    BeginEdit();
                    if (value != null && value.Length > 0)
                    {
                        GetOrCreateLabel().SetText(value);
                        return;
                    }
                    HasDataLabel = false;
                }
            }

            internal ChartGroup GetChartGroup()
            {
                return points.GetChartGroup();
            }

            internal 沥 GetChart()
            {
                return points.GetChart();
            }

            internal DataSeriesFormat GetStyle()
            {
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

            internal ChartLegend.LegendEntry GetLegendEntry()
            {
                return legendEntry;
            }

            internal ChartSettings GetSettings()
            {
                return GetChart().GetSettings();
            }

            ChartFormatStyle DataSeriesFormat.ISeriesHost.GetFormatStyle()
            {
                return points.GetData().GetFormatStyle();
            }

            沥 DataSeriesFormat.ISeriesHost.GetChart()
            {
                return GetChart();
            }

            bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
            {
                return points.TryGetPointCount(out count);
            }

            void DataSeriesFormat.ISeriesHost.OnStyleChanged(StyleChange change)
            {
            }

            [Conditional("DEBUG")]
            internal void CheckState()
            {
                points.GetItems().IndexOf(this);
            }

            internal void ApplyFonts(FontInfo labelFont, FontInfo labelFallbackFont, FontInfo entryFont)
            {
                if (label != null)
                {
                    label.ApplyFonts(labelFont, labelFallbackFont);
                }
                if (legendEntry != null)
                {
                    legendEntry.ApplyFont(entryFont);
                }
            }

            internal void ReleaseLayouts(DisposeContext context)
            {
                ReleaseLabelLayout();
                ReleaseLegendEntry(context);
            }

            internal void ReleaseLabelLayout()
            {
                if (label != null)
                {
                    label.ReleaseLayout();
                }
            }

            internal void ReleaseLegendEntry(DisposeContext context)
            {
                if (legendEntry != null)
                {
                    legendEntry.Release(context);
                }
            }

            internal void Dispose(DisposeContext context)
            {
                DisposeLabel(context);
                DisposeLegendEntry(context);
                style = null;
                points = null;
            }

            internal void UpdateReferences(Core.ReferenceUpdate update)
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
                    label.SaveState();
                }
                if (legendEntry != null)
                {
                    legendEntry.SaveState();
                }
            }

            internal void RestoreState()
            {
                if (label != null)
                {
                    label.RestoreState();
                }
                if (legendEntry != null)
                {
                    legendEntry.RestoreState();
                }
            }

            internal DataSeriesFormat EnsureStyle(int seriesIndex, int pointIndex, bool applyDefaults)
            {
                if (style == null)
                {
                    style = new DataSeriesFormat(this, seriesIndex, pointIndex);
                    if (applyDefaults)
                    {
                        style.ApplyDefaults();
                    }
                }
                return style;
            }

            internal SeriesData.DataPoint.PointDataLabel EnsureLabel(DataLabelFormat format)
            {
                if (label == null)
                {
                    label = new SeriesData.DataPoint.PointDataLabel(this, format);
                }
                return label;
            }

            internal ChartLegend.LegendEntry EnsureLegendEntry(bool applyDefaults)
            {
                if (legendEntry == null)
                {
                    legendEntry = new ChartLegend.LegendEntry(GetChart());
                    if (applyDefaults)
                    {
                        legendEntry.ApplyDefaults();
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
                GetOrCreateStyle();
                pointReader.format = style.GetFormat();
                pointReader.format.SetInvertIfNegative(false);
                pointReader.reader.ReadChildren(new ElementHandler(pointReader.Read));
            }

            internal void WriteXml(ChartXmlWriter writer, SeriesElements elements, DataSeriesFormat seriesStyle, bool isThinLine, double lineWidth)
            {
                if (style != null)
                {
                    ShapeFormat format = style.GetFormat();
                    ShapeFormat seriesFormat = seriesStyle.GetFormat();
                    bool writeInvert = false;
                    bool writeMarker = false;
                    bool writeExplosion = false;
                    bool writeShape = false;
                    bool writePicture = false;
                    if ((elements & SeriesElements.InvertIfNegative) != 0)
                    {
                        writeInvert = !(format.GetInvertIfNegative() == seriesFormat.GetInvertIfNegative());
                    }
                    if ((elements & SeriesElements.Marker) != 0)
                    {
                        writeMarker = !style.GetMarker().IsSameAs(seriesStyle.GetMarker());
                    }
                    if ((elements & SeriesElements.Explosion) != 0)
                    {
                        writeExplosion = !(style.GetExplosion().Get() == seriesStyle.GetExplosion().Get());
                    }
                    writeShape = !format.HasSameFill(seriesFormat);
                    if (isThinLine && !writeShape)
                    {
                        writeShape = !format.HasSameLine(seriesFormat);
                    }
                    if ((elements & SeriesElements.PictureOptions) != 0)
                    {
                        writePicture = format.HasPictureOptions();
                    }
                    if (writeInvert | writeMarker | writeExplosion | writeShape | writePicture)
                    {
                        writer.StartElement("c", "dPt");
                        writer.WriteIndexElement("c", "idx", index);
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
                        writer.EndElement();
                    }
                }
            }

            internal void ReadLabelElement(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelInfo info)
            {
                GetOrCreateLabel();
                switch (reader.LocalName())
                {
                    case "delete":
                        label.SetVisible(false);
                        info.SetDeleted(true);
                        return;
                    case "layout":
                        label.GetLayout().Read(reader);
                        return;
                    case "tx":
                        if (label.ReadText(reader) && reader.GetContext().HasRichText())
                        {
                            info.SetRichText(true);
                        }
                        return;
                    case "extLst":
                        reader.SkipExtensions();
                        return;
                    default:
                        label.ReadElement(reader, info);
                        return;
                }
            }

            internal void WriteLabelXml(ChartXmlWriter writer, DataLabelFormat defaultFormat, bool writeText)
            {
                writer.StartElement("c", "dLbl");
                writer.WriteIndexElement("c", "idx", index);
                if (label.IsVisible())
                {
                    label.GetLayout().Write(writer);
                    if (label.WriteText(writer))
                    {
                        defaultFormat = null;
                    }
                    label.WriteProperties(writer, defaultFormat, writeText);
                }
                else
                {
                    writer.WriteElement("c", "delete", true);
                }
                writer.EndElement();
            }

            private void BeginRead()
            {
                GetChart().CheckReadable();
            }

            private void BeginEdit()
            {
                GetChart().CheckWritable();
            }

            private void OnChanged(跛 kind, ChangeFlags flags)
            {
                GetChart().OnChanged(kind, flags);
            }

            private void DisposeLabel(DisposeContext context)
            {
                if (label != null)
                {
                    label.Dispose(context);
                    label = null;
                }
            }

            private void DisposeLegendEntry(DisposeContext context)
            {
                if (legendEntry != null)
                {
                    legendEntry.Dispose(context);
                    legendEntry = null;
                }
            }

            private void CopyFrom(SeriesData.DataPoint source, Core.CopyContext context)
            {
                沥 chart = GetChart();
                DisposeContext disposeContext = chart.GetDisposeContext();
                index = source.index;
                inSecondaryPlot = source.inSecondaryPlot;
                DataSeriesFormat sourceStyle = source.style;
                if (sourceStyle != null)
                {
                    EnsureStyle(sourceStyle.GetSeriesIndex(), sourceStyle.GetPointIndex(), false).CopyFrom(sourceStyle);
                }
                else
                {
                    style = null;
                }
                DataLabelBase sourceLabel = source.label;
                if (sourceLabel != null)
                {
                    DataLabelFormat format = new DataLabelFormat(chart);
                    label = new SeriesData.DataPoint.PointDataLabel(this, format);
                    label.CopyFrom(sourceLabel, context);
                }
                else
                {
                    DisposeLabel(disposeContext);
                }
                ChartLegend.LegendEntry sourceEntry = source.legendEntry;
                if (sourceEntry != null)
                {
                    EnsureLegendEntry(false).CopyFrom(sourceEntry, context);
                    return;
                }
                DisposeLegendEntry(disposeContext);
            }

            private void Initialize(int pointIndex)
            {
                index = pointIndex;
                style = null;
                label = null;
                legendEntry = null;
                inSecondaryPlot = false;
            }

            private string GetAutoText(DataLabelFormat format)
            {
                points.GetData().EvaluateReferences();
                SpreadsheetGear.Color color;
                return points.BuildLabelText(format, index, out color);
            }

            private DataSeriesFormat GetOrCreateStyle()
            {
                if (style == null)
                {
                    DataSeriesFormat seriesStyle = points.GetData().GetStyle();
                    style = new DataSeriesFormat(this, seriesStyle.GetSeriesIndex(), index);
                    style.CopyFrom(seriesStyle);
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
                    if (defaults != null)
                    {
                        label.CopyFrom(defaults, null);
                    }
                    else
                    {
                        format.SetVisibleByDefault(false);
                        format.SetAutoText(true);
                    }
                    points.ResetVersion();
                }
                return label;
            }

            internal DataPoint(SeriesData.DataPoint.DataPointCollection owner)
            {
                points = owner;
            }

            internal class DataPointCollection : IPoints, IDataLabels, ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource, DataSeriesFormat.ISeriesHost, ShapeFormat.ChartFormatCollection.IFormatOwner
            {
                private SeriesData data;
                private ItemList<SeriesData.DataPoint> items;
                private SeriesData.DataPoint.DataPointCollection.CollectionDataLabels labels;
                private ChartLegend.LegendEntry legendEntry;
                private DataSeriesFormat sharedStyle;
                private long version;
                private long versionCounter;

                IPoint IPoints.this[int index]
                {
                    get
                    {
                        BeginRead();
                        return GetPointChecked(index);
                    }
                }

                int IPoints.Count
                {
                    get
                    {
                        BeginRead();
                        return GetCheckedPointCount();
                    }
                }

                IDataLabel IDataLabels.this[int index]
                {
                    get
                    {
                        BeginRead();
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
                    if (index < 0 || index >= GetCheckedPointCount())
                    {
                        Guard.ThrowIndexOutOfRange();
                    }
                    return GetOrCreate(index);
                }

                private int GetCheckedPointCount()
                {
                    GetChart().CheckWritable(false);
                    return GetPointCount();
                }

                bool IDataLabels.AutoText
                {
                    get
                    {
                        return GetDefaultLabels().IsAutoText();
                    }
                    set
                    {
                        if (!value)
                        {
                            Guard.ThrowArgument("Value must be true.");
                        }
                        BeginEdit();
                        GetDefaultLabels().ResetText();
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.ResetText();
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                SpreadsheetGear.IFont IDataLabels.Font
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().GetFont();
                    }
                }

                IChartFormat IDataLabels.Format
                {
                    get
                    {
                        return CreateFormatCollection(FormatTarget.DataLabels);
                    }
                }

                string IDataLabels.NumberFormat
                {
                    get
                    {
                        BeginRead();
                        return GetChart().FormatNumberFormat(GetEffectiveNumberFormat(), false).ToString();
                    }
                    set
                    {
                        BeginEdit();
                        NumberFormat format = GetChart().ParseNumberFormat(value);
                        GetDefaultLabels().GetNumberFormatRef().SetNumberFormat(format);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetNumberFormatRef().SetNumberFormat(format);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.NumberFormatLinked
                {
                    get
                    {
                        BeginRead();
                        return !GetDefaultLabels().GetNumberFormatRef().HasCachedValue();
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
                            Guard.CheckPointCount(count);
                            format = GetChart().ParseNumberFormat(GetDefaultNumberFormat());
                        }
                        GetDefaultLabels().GetNumberFormatRef().SetNumberFormat(format);
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetNumberFormatRef().SetNumberFormat(format);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                private NumberFormat GetDefaultNumberFormat()
                {
                    return GetData().GetEvaluatedValuesRef().GetSeriesNumberFormat();
                }

                private NumberFormat GetEffectiveNumberFormat()
                {
                    NumberFormat format = GetDefaultLabels().GetNumberFormatRef().GetNumberFormat();
                    if (format == null)
                    {
                        format = GetDefaultNumberFormat();
                    }
                    return format;
                }

                int IDataLabels.Orientation
                {
                    get
                    {
                        return GetDefaultLabels().GetOrientation();
                    }
                    set
                    {
                        BeginEdit();
                        GetDefaultLabels().SetOrientation(value, true);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.SetOrientation(value, false);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                DataLabelPosition IDataLabels.Position
                {
                    get
                    {
                        BeginRead();
                        return GetDefaultLabels().GetPosition(true);
                    }
                    set
                    {
                        BeginEdit();
                        GetDefaultLabels().SetPosition(value, true);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.SetPosition(value, false);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.ShowBubbleSize
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().ShowBubbleSize();
                    }
                    set
                    {
                        BeginEdit();
                        if (GetDefaultLabels().GetLabelFormat().ShowBubbleSize() != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.BubbleSize, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetLabelFormat().SetShowBubbleSize(value);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.ShowCategoryName
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().ShowCategoryName();
                    }
                    set
                    {
                        BeginEdit();
                        if (GetDefaultLabels().GetLabelFormat().ShowCategoryName() != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.CategoryName, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetLabelFormat().SetShowCategoryName(value);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.ShowLegendKey
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().ShowLegendKey();
                    }
                    set
                    {
                        BeginEdit();
                        GetDefaultLabels().GetLabelFormat().SetShowLegendKey(value);
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetLabelFormat().SetShowLegendKey(value);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.ShowPercentage
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().ShowPercentage();
                    }
                    set
                    {
                        BeginEdit();
                        if (GetDefaultLabels().GetLabelFormat().ShowPercentage() != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.Percentage, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetLabelFormat().SetShowPercentage(value);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                bool IDataLabels.ShowValue
                {
                    get
                    {
                        return GetDefaultLabels().GetLabelFormat().ShowValue();
                    }
                    set
                    {
                        BeginEdit();
                        if (GetDefaultLabels().GetLabelFormat().ShowValue() != value)
                        {
                            GetDefaultLabels().SetContent(LabelContent.Value, value);
                        }
                        for (int count = items.GetCount(), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    pointLabel.GetLabelFormat().SetShowValue(value);
                                }
                            }
                        }
                        OnChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }
                }

                internal void SetBarShape(BarShape shape)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetShape().Set(shape);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal ChartGroup GetChartGroup()
                {
                    return data.GetChartGroup();
                }

                internal 沥 GetChart()
                {
                    return data.GetChart();
                }

                internal int GetPointCount()
                {
                    return data.GetEvaluatedValuesRef().GetValueCount();
                }

                internal int GetRecordCount()
                {
                    return data.GetEvaluatedValuesRef().GetCount();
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
                    return labels;
                }

                internal ShapeFormat GetLabelsShapeFormat()
                {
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
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetExplosion().Set(explosion);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetHas3DEffect(bool value)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetOptions().SetBubble3D(value);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal bool HasVisibleLabels()
                {
                    if (labels != null && labels.IsVisible())
                    {
                        return true;
                    }
                    return false;
                }

                internal void SetHasDataLabels(bool value)
                {
                    DisposeContext context = GetChart().GetDisposeContext();
                    if (value)
                    {
                        EnsureLabels(LabelDefaultKind.Basic).SetVisible(true);
                    }
                    else
                    {
                        DisposeLabels(context);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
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
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetFormat().SetInvertIfNegative(value);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal int GetStoredCount()
                {
                    return items.GetCount();
                }

                internal ItemList<SeriesData.DataPoint> GetItems()
                {
                    return items;
                }

                internal ChartLegend.LegendEntry GetLegendEntry()
                {
                    return legendEntry;
                }

                internal void SetMarkerBackgroundColor(SpreadsheetGear.Color color)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetBackgroundColor(color);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetMarkerForegroundColor(SpreadsheetGear.Color color)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetForegroundColor(color);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetMarkerSize(int size)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetSize(size);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetMarkerStyle(MarkerStyle markerStyle)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetMarker().SetStyle(markerStyle);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetSmooth(bool value)
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.GetOptions().SetSmooth(value);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal bool VaryColors()
                {
                    return GetChartGroup().VaryColorsByPoint();
                }

                internal bool TryGetPointCount(out int count)
                {
                    bool varies = VaryColors();
                    count = varies ? GetPointCount() : 0;
                    return varies;
                }

                internal ChartSettings GetSettings()
                {
                    return GetChart().GetSettings();
                }

                DataSeriesFormat ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetStyle(int index)
                {
                    DataSeriesFormat pointStyle = GetVariedStyle(index, true, true, true);
                    if (pointStyle == null)
                    {
                        pointStyle = GetSeriesStyle();
                    }
                    return pointStyle;
                }

                string ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetEntryName(int index)
                {
                    ChartSource.ChartCache cache = data.GetCategoriesRef().GetCache();
                    Core.CellValue value = null;
                    NumberFormat format = null;
                    if (cache != null)
                    {
                        value = cache.GetValue(index);
                        if (value != null)
                        {
                            format = cache.GetNumberFormat(index);
                        }
                    }
                    return GetChart().FormatValue(value, format).ToString();
                }

                ChartLegend.LegendEntry ChartLayout.LegendLayout.EntryLayout.ILegendEntrySource.GetLegendEntry(int index)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    if (point == null)
                    {
                        return null;
                    }
                    return point.GetLegendEntry();
                }

                ChartFormatStyle DataSeriesFormat.ISeriesHost.GetFormatStyle()
                {
                    return GetData().GetFormatStyle();
                }

                沥 DataSeriesFormat.ISeriesHost.GetChart()
                {
                    return GetChart();
                }

                bool DataSeriesFormat.ISeriesHost.TryGetPointCount(out int count)
                {
                    return TryGetPointCount(out count);
                }

                void DataSeriesFormat.ISeriesHost.OnStyleChanged(StyleChange change)
                {
                }

                沥 ShapeFormat.ChartFormatCollection.IFormatOwner.GetChart()
                {
                    return GetChart();
                }

                long ShapeFormat.ChartFormatCollection.IFormatOwner.GetVersion()
                {
                    if (version != 0L)
                    {
                        return version;
                    }
                    long next = versionCounter + 1L;
                    versionCounter = next;
                    version = next;
                    return next;
                }

                void ShapeFormat.ChartFormatCollection.IFormatOwner.CollectFormats(ItemList<ShapeFormat> formats, FormatTarget target)
                {
                    switch (target)
                    {
                        case FormatTarget.DataLabels:
                            if (labels != null)
                            {
                                formats.Add(labels.GetChartFormat());
                            }
                            for (int count = items.GetCount(), i = 0; i < count; i++)
                            {
                                SeriesData.DataPoint point = items.Get(i);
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
                        case FormatTarget.Series:
                            formats.Add(GetData().GetStyle().GetFormat());
                            for (int count = items.GetCount(), i = 0; i < count; i++)
                            {
                                SeriesData.DataPoint point = items.Get(i);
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

                void ShapeFormat.ChartFormatCollection.IFormatOwner.OnFormatChanged(StyleChange change, FormatTarget target)
                {
                    if (target == FormatTarget.Series)
                    {
                        ClearStyleCache();
                    }
                }

                internal void ResetVersion()
                {
                    version = 0L;
                }

                [Conditional("DEBUG")]
                internal void CheckState()
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        items.Get(i);
                    }
                }

                internal void Dispose(DisposeContext context)
                {
                    DisposeLabels(context);
                    DisposeLegendEntry(context);
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.Dispose(context);
                        }
                    }
                    items.Clear();
                    items = null;
                    data = null;
                    sharedStyle = null;
                }

                internal void UpdateReferences(Core.ReferenceUpdate update)
                {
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
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.UpdateReferences(update);
                        }
                    }
                }

                internal void SaveState()
                {
                    if (labels != null)
                    {
                        labels.SaveState();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.SaveState();
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.SaveState();
                        }
                    }
                }

                internal void RestoreState()
                {
                    if (labels != null)
                    {
                        labels.RestoreState();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.RestoreState();
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.RestoreState();
                        }
                    }
                }

                internal void CopyFrom(SeriesData.DataPoint.DataPointCollection source, Core.CopyContext context)
                {
                    items.Clear();
                    ItemList<SeriesData.DataPoint> sourceItems = source.items;
                    int count = sourceItems.GetCount();
                    items.EnsureCapacity(count);
                    沥 chart;
                    DisposeContext disposeContext;
                    DataLabelBase sourceLabels;
                    ChartLegend.LegendEntry sourceEntry;
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint sourcePoint = sourceItems.Get(i);
                        SeriesData.DataPoint point = null;
                        if (sourcePoint != null)
                        {
                            point = CreatePoint();
                            point.CopyFrom(sourcePoint, context);
                        }
                        items.Add(point);
                    }
                    chart = GetChart();
                    disposeContext = chart.GetDisposeContext();
                    sourceLabels = source.labels;
                    if (sourceLabels != null)
                    {
                        DataLabelFormat format = new DataLabelFormat(chart);
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        labels.CopyFrom(sourceLabels, context);
                    }
                    else
                    {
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
                    ClearStyleCache();
                    ResetVersion();
                }

                internal bool HasNoPointStyles()
                {
                    GetData().GetStyle();
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null && point.style != null)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                internal void ApplyDefaultFont(FontInfo font)
                {
                    FontInfo labelFont = font;
                    FontInfo labelFallbackFont = font;
                    FontInfo entryFont = font;
                    if (labels != null && labels.GetLabelFormat().HasFont())
                    {
                        if (Guard.UsesLegacyLabelFonts(GetSettings()))
                        {
                            labelFont = labels.GetLabelFormat().GetFontInfo();
                        }
                        else
                        {
                            labelFallbackFont = null;
                        }
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.ApplyFont(font);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.ApplyFonts(labelFont, labelFallbackFont, entryFont);
                        }
                    }
                    if (labels != null)
                    {
                        labels.ApplyFont(font);
                    }
                }

                internal void ReleaseLayouts()
                {
                    DisposeContext context = GetChart().GetDisposeContext();
                    if (labels != null)
                    {
                        labels.ReleaseLayout();
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.Release(context);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.ReleaseLayouts(context);
                        }
                    }
                }

                internal void ReleaseLegendEntries()
                {
                    DisposeContext context = GetChart().GetDisposeContext();
                    if (legendEntry != null)
                    {
                        legendEntry.Release(context);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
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
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.ReleaseLabelLayout();
                        }
                    }
                }

                internal void ResetStyleCaches()
                {
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.ResetCache();
                            }
                        }
                    }
                }

                internal ShapeFormat.ChartFormatCollection CreateFormatCollection(FormatTarget target)
                {
                    return new ShapeFormat.ChartFormatCollection(this, target);
                }

                internal SeriesData.DataPoint CreatePoint()
                {
                    return new SeriesData.DataPoint(this);
                }

                internal SeriesData.DataPoint TryGetPoint(int index)
                {
                    if (index >= items.GetCount())
                    {
                        return null;
                    }
                    return items.Get(index);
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
                    return GetSharedStyle(index);
                }

                internal DataSeriesFormat GetVariedStyle(int index, bool varyFill, bool varyLine, bool varyMarker)
                {
                    SeriesData.DataPoint point = TryGetPoint(index);
                    DataSeriesFormat result;
                    if (point != null)
                    {
                        DataSeriesFormat pointStyle = point.style;
                        if (pointStyle != null)
                        {
                            return pointStyle;
                        }
                    }
                    result = null;
                    if (VaryColors())
                    {
                        DataSeriesFormat seriesStyle = GetData().GetStyle();
                        if (varyFill && seriesStyle.GetFormat().IsAutoFill())
                        {
                            result = GetSharedStyle(index);
                            result.GetFormat().SetAutoFill(true);
                        }
                        if (varyLine && seriesStyle.GetFormat().IsAutoLine())
                        {
                            result = GetSharedStyle(index);
                            result.GetFormat().SetAutoLine(true);
                        }
                        if (varyMarker)
                        {
                            DataSeriesFormat.MarkerState seriesMarker = seriesStyle.GetMarker();
                            ShapeFormat markerFormat = seriesMarker.GetFormat();
                            bool autoMarker = seriesMarker.IsAutomatic();
                            bool autoFill = markerFormat.IsAutoFill();
                            bool autoLine = markerFormat.IsAutoLine();
                            if (autoMarker | autoFill | autoLine)
                            {
                                result = GetSharedStyle(index);
                                DataSeriesFormat.MarkerState marker = result.GetMarker();
                                ShapeFormat format = marker.GetFormat();
                                if (autoMarker)
                                {
                                    marker.SetAutomatic(true);
                                }
                                if (autoFill)
                                {
                                    format.SetAutoFill(true);
                                }
                                if (autoLine)
                                {
                                    format.SetAutoLine(true);
                                }
                            }
                        }
                    }
                    return result;
                }

                internal ShapeFormat GetVariedFormat(int index, bool varyFill, bool varyLine, bool varyMarker)
                {
                    DataSeriesFormat pointStyle = GetVariedStyle(index, varyFill, varyLine, varyMarker);
                    if (pointStyle == null)
                    {
                        return null;
                    }
                    return pointStyle.GetFormat();
                }

                internal DataSeriesFormat GetSharedStyle(int index)
                {
                    if (sharedStyle == null)
                    {
                        DataSeriesFormat seriesStyle = GetData().GetStyle();
                        sharedStyle = new DataSeriesFormat(this, seriesStyle.GetSeriesIndex(), index);
                        sharedStyle.CopyFrom(seriesStyle);
                    }
                    sharedStyle.SetPointIndex(index);
                    return sharedStyle;
                }

                internal void ClearStyleCache()
                {
                    sharedStyle = null;
                }

                internal ShapeFormat GetSeriesFormat()
                {
                    return GetSeriesStyle().GetFormat();
                }

                internal DataSeriesFormat GetSeriesStyle()
                {
                    return GetData().GetStyle();
                }

                internal IChartFormat GetLabelsChartFormat()
                {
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
                        return point.label;
                    }
                    return labels;
                }

                internal string BuildLabelText(DataLabelFormat format, int index, out SpreadsheetGear.Color color)
                {
                    沥 chart = GetChart();
                    EscapedNameBuffer buffer = chart.GetWorkbookState().NameBuffer;
                    buffer.SetLength(0);
                    NumberFormat numberFormat = format.GetNumberFormatRef().GetNumberFormat();
                    color = SpreadsheetGear.Colors.Empty;
                    string separator = ", ";
                    bool useSourceFormat = numberFormat == null;
                    bool showCategory = format.ShowCategoryName();
                    bool showValue = format.ShowValue();
                    bool showBubbleSize = format.ShowBubbleSize();
                    bool showPercentage = format.ShowPercentage();
                    bool hasText = false;
                    if (showCategory)
                    {
                        ChartSeries categories = data.GetCategoriesRef();
                        ChartSource.ChartCache categoryCache = categories.GetCache();
                        Core.CellValue categoryValue = categoryCache.GetValue(index);
                        bool isText = categories.GetValueKind() == DataValueKind.Text;
                        if (useSourceFormat && categoryValue != null)
                        {
                            numberFormat = categoryCache.GetNumberFormat(index);
                        }
                        chart.AppendValue(categoryValue, numberFormat, isText, ref buffer, ref color);
                        hasText = true;
                    }
                    if (showValue)
                    {
                        if (hasText)
                        {
                            buffer.Append(separator);
                        }
                        ChartSource.ChartCache valueCache = data.GetValuesRef().GetCache();
                        Core.CellValue value = valueCache.GetValue(index);
                        bool isText = true;
                        if (useSourceFormat && value != null)
                        {
                            numberFormat = valueCache.GetNumberFormat(index);
                        }
                        chart.AppendValue(value, numberFormat, isText, ref buffer, ref color);
                        hasText = true;
                    }
                    if (showBubbleSize)
                    {
                        if (hasText)
                        {
                            buffer.Append(separator);
                        }
                        ChartSource.ChartCache bubbleCache = data.GetBubbleSizesRef().GetCache();
                        Core.CellValue bubbleSize = bubbleCache.GetValue(index);
                        if (useSourceFormat && bubbleSize != null)
                        {
                            numberFormat = bubbleCache.GetNumberFormat(index);
                        }
                        chart.AppendBubbleSize(bubbleSize, numberFormat, ref buffer);
                        hasText = true;
                    }
                    if (showPercentage)
                    {
                        if (hasText)
                        {
                            buffer.Append(separator);
                        }
                        ChartSource.ChartCache valueCache = data.GetValuesRef().GetCache();
                        double total = valueCache.GetSum();
                        if (total > 0d)
                        {
                            NumberKind kind;
                            double percentage = Math.Abs(valueCache.GetNumber(index, out kind)) / total;
                            if (useSourceFormat)
                            {
                                numberFormat = chart.GetPercentFormat();
                            }
                            chart.AppendNumber(percentage, numberFormat, 11, ref buffer);
                        }
                        hasText = true;
                    }
                    return buffer.ToString();
                }

                internal SeriesData.DataPoint GetOrCreate(int index)
                {
                    EnsureCount(index + 1);
                    SeriesData.DataPoint point = items.Get(index);
                    if (point == null)
                    {
                        point = CreatePoint();
                        point.Initialize(index);
                        items.Set(index, point);
                    }
                    return point;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels EnsureLabels(LabelDefaultKind kind)
                {
                    if (labels == null)
                    {
                        DataLabelFormat format = new DataLabelFormat(GetChart());
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        DataLabelFormat defaults = GetChartGroup().GetDefaultLabelFormat(kind);
                        format.CopyFrom(defaults, null);
                        format.SetLinkedToGroup(false);
                    }
                    return labels;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels SetLabelFormat(DataLabelFormat format)
                {
                    if (labels == null)
                    {
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                    }
                    else
                    {
                        labels.SetLabelFormat(format);
                    }
                    return labels;
                }

                internal SeriesData.DataPoint.DataPointCollection.CollectionDataLabels EnsureTrendlineLabel()
                {
                    if (labels == null)
                    {
                        DataLabelFormat format = new DataLabelFormat(GetChart());
                        labels = new SeriesData.DataPoint.DataPointCollection.CollectionDataLabels(this, format);
                        format.SetVisibleByDefault(false);
                        format.SetAutoText(true);
                        format.SetShowCategoryName(true);
                    }
                    return labels;
                }

                internal void DeleteLabels()
                {
                    DisposeLabels(GetChart().GetDisposeContext());
                }

                internal ChartLegend.LegendEntry EnsureLegendEntry(bool applyDefaults)
                {
                    if (legendEntry == null)
                    {
                        legendEntry = new ChartLegend.LegendEntry(GetChart());
                        if (applyDefaults)
                        {
                            legendEntry.ApplyDefaults();
                        }
                    }
                    return legendEntry;
                }

                internal void OnChartTypeChanged(ChartType chartType, int axisGroupIndex)
                {
                    if (labels != null)
                    {
                        labels.OnChartTypeChanged(chartType);
                    }
                    for (int count = items.GetCount(), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataSeriesFormat pointStyle = point.style;
                            if (pointStyle != null)
                            {
                                pointStyle.OnChartTypeChanged(chartType, axisGroupIndex);
                            }
                            DataLabelBase pointLabel = point.label;
                            if (pointLabel != null)
                            {
                                pointLabel.OnChartTypeChanged(chartType);
                            }
                        }
                    }
                    ClearStyleCache();
                }

                internal void SetPoint(SeriesData.DataPoint point, int index)
                {
                    EnsureCount(index + 1);
                    items.Set(index, point);
                    point.index = index;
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
                    splitReader.reader.ReadChildren(new ElementHandler(splitReader.Read));
                }

                internal void WriteCustomSplit(ChartXmlWriter writer)
                {
                    writer.StartElement("c", "custSplit");
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null && point.inSecondaryPlot)
                        {
                            writer.WriteIndexElement("c", "secondPiePt", point.GetIndex());
                        }
                    }
                    writer.EndElement();
                }

                internal void ReadDataLabels(StyleElementReader reader, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter, ChartGroup group)
                {
                    SeriesData.DataPoint.DataPointCollection.DataLabelsReader labelsReader = new SeriesData.DataPoint.DataPointCollection.DataLabelsReader();
                    labelsReader.reader = reader;
                    labelsReader.points = this;
                    labelsReader.groupAdapter = groupAdapter;
                    labelsReader.chartGroup = group;
                    labelsReader.info = labelsReader.groupAdapter.GetGroupLabelInfo();
                    labelsReader.reader.ReadChildren(new ElementHandler(labelsReader.Read));
                }

                internal void WriteDataLabels(ChartXmlWriter writer, bool chartEx = false)
                {
                    int count = Math.Min(GetStoredCount(), GetPointCount());
                    bool hasDefaults = labels != null && labels.IsVisible();
                    DataLabelFormat defaultFormat = labels != null ? labels.GetLabelFormat() : null;
                    bool hasAny = hasDefaults;
                    if (!hasAny)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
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
                            writer.StartElement("cx", "dataLabels");
                        }
                        else
                        {
                            writer.StartElement("c", "dLbls");
                        }
                        for (int i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataLabelBase pointLabel = point.label;
                                if (pointLabel != null)
                                {
                                    DataLabelFormat pointFormat = pointLabel.GetLabelFormat();
                                    if (defaultFormat == null || !defaultFormat.IsSameAs(pointFormat))
                                    {
                                        bool writeText = defaultFormat != null && !defaultFormat.HasSameText(pointFormat);
                                        point.WriteLabelXml(writer, defaultFormat, writeText);
                                    }
                                }
                            }
                        }
                        if (hasDefaults)
                        {
                            if (!chartEx)
                            {
                                labels.WriteProperties(writer, null, false);
                                GetChartGroup().WriteLeaderLines(writer);
                            }
                        }
                        else if (!chartEx)
                        {
                            writer.WriteElement("c", "delete", true);
                        }
                        writer.EndElement();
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
                    labelReader.reader.ReadChildren(new ElementHandler(labelReader.Read));
                    if (labelReader.point != null)
                    {
                        SeriesData.DataPoint.PointDataLabel pointLabel = labelReader.point.label;
                        if (pointLabel != null && !pointLabel.HasContent())
                        {
                            pointLabel.SetVisible(false);
                        }
                    }
                    else
                    {
                        labelReader.reader.Skip();
                    }
                }

                internal void WriteDataPoints(ChartXmlWriter writer, SeriesElements elements, bool isThinLine, double lineWidth, bool chartEx = false)
                {
                    DataSeriesFormat seriesStyle = GetData().GetStyle();
                    for (int count = Math.Min(GetStoredCount(), GetPointCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            point.WriteXml(writer, elements, seriesStyle, isThinLine, lineWidth);
                        }
                    }
                }

                internal void ReadSplitRecord(RecordStream stream)
                {
                    int count = stream.ReadInt32();
                    byte[] bits = stream.ReadBytes(stream.GetRemainingLength());
                    int offset = (bits.Length * 8 - count) % 8;
                    for (int i = 0; i < count; i++)
                    {
                        int bitIndex = offset + i;
                        int byteIndex = bitIndex / 8;
                        int bitInByte = bitIndex - byteIndex * 8;
                        bool secondary = (bits[byteIndex] << bitInByte & 128) != 0;
                        GetOrCreate(i).inSecondaryPlot = secondary;
                    }
                }

                internal void WriteSplitRecord(RecordStream stream)
                {
                    stream.BeginRecord(RecordStream.RecordType.CustomSplit);
                    int count = Math.Min(GetStoredCount(), GetRecordCount());
                    stream.WriteInt32(count);
                    byte[] bits = new byte[count / 8 + 1];
                    int offset = (bits.Length * 8 - count) % 8;
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null && point.inSecondaryPlot)
                        {
                            int bitIndex = offset + i;
                            int byteIndex = bitIndex / 8;
                            int bitInByte = bitIndex - byteIndex * 8;
                            bits[byteIndex] |= (byte)(128 >> bitInByte);
                        }
                    }
                    stream.WriteBytes(bits);
                    stream.EndRecord();
                }

                internal void ApplyPendingLabelFlags()
                {
                    DataSeriesFormat seriesStyle;
                    PendingLabelFlags flags;
                    if (data.owner.IsSeries() && VaryColors())
                    {
                        DataSeriesFormat style = GetData().GetStyle();
                        if (style == null || style.GetFormat().IsAutomatic())
                        {
                            int count = GetData().GetValuesRef().GetRecordCount();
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
                    flags = seriesStyle.GetPendingLabelFlags();
                    if (flags != PendingLabelFlags.None)
                    {
                        bool categoryAndPercentage = (flags & PendingLabelFlags.CategoryAndPercentage) != 0;
                        bool showBubbleSize = (flags & PendingLabelFlags.BubbleSize) != 0;
                        bool showCategory = categoryAndPercentage || (flags & PendingLabelFlags.CategoryName) != 0;
                        bool showPercentage = categoryAndPercentage || (flags & PendingLabelFlags.Percentage) != 0;
                        bool showValue = (flags & PendingLabelFlags.Value) != 0;
                        if (showBubbleSize | showPercentage | showValue | showCategory)
                        {
                            LabelDefaultKind kind;
                            if (showCategory)
                            {
                                kind = LabelDefaultKind.Full;
                            }
                            else
                            {
                                kind = LabelDefaultKind.Basic;
                            }
                            DataLabelFormat format = EnsureLabels(kind).GetLabelFormat();
                            format.SetShowBubbleSize(showBubbleSize);
                            format.SetShowCategoryName(showCategory);
                            format.SetShowPercentage(showPercentage);
                            format.SetShowValue(showValue);
                        }
                        seriesStyle.SetPendingLabelFlags(PendingLabelFlags.None);
                    }
                }

                internal void WriteStyleRecords(RecordStream stream, int seriesIndex)
                {
                    ChartGroup group = GetChartGroup();
                    bool writeAll;
                    DataSeriesFormat seriesStyle;
                    GroupKind kind = group.GetGroupKind();
                    if (kind == GroupKind.Pie || kind == GroupKind.Doughnut)
                    {
                        writeAll = false;
                    }
                    else
                    {
                        writeAll = true;
                    }
                    seriesStyle = GetData().GetStyle();
                    seriesStyle.WriteRecords(stream, seriesIndex, writeAll);
                    if (data.owner.IsSeries())
                    {
                        if (group.GetFlags().HidesPointFormats())
                        {
                            return;
                        }
                        if (VaryColors())
                        {
                            for (int count = GetRecordCount(), i = 0; i < count; i++)
                            {
                                DataSeriesFormat pointStyle = GetVariedStyle(i, true, true, true);
                                if (pointStyle != null)
                                {
                                    pointStyle.WriteRecords(stream, seriesIndex, writeAll);
                                }
                            }
                            return;
                        }
                        for (int count = Math.Min(GetStoredCount(), GetRecordCount()), i = 0; i < count; i++)
                        {
                            SeriesData.DataPoint point = items.Get(i);
                            if (point != null)
                            {
                                DataSeriesFormat pointStyle = point.style;
                                if (pointStyle != null && !pointStyle.IsSameAs(seriesStyle))
                                {
                                    pointStyle.WriteRecords(stream, seriesIndex, writeAll);
                                }
                            }
                        }
                    }
                }

                internal void WriteLabelRecords(RecordStream stream, int seriesIndex)
                {
                    DataLabelFormat defaultFormat = labels != null ? labels.GetLabelFormat() : null;
                    if (defaultFormat != null && labels.IsVisible())
                    {
                        defaultFormat.WriteRecords(stream, LabelOwner.Series, seriesIndex, 65535);
                    }
                    for (int count = Math.Min(GetStoredCount(), GetRecordCount()), i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            DataLabelFormat pointFormat = point.label != null ? point.label.GetLabelFormat() : null;
                            if (pointFormat != null)
                            {
                                if (defaultFormat == null || !defaultFormat.IsSameAs(pointFormat))
                                {
                                    pointFormat.WriteRecords(stream, LabelOwner.Series, seriesIndex, point.index);
                                }
                            }
                        }
                    }
                }

                internal void WriteLegendRecords(RecordStream stream)
                {
                    int count = Math.Min(GetStoredCount(), GetRecordCount());
                    if (GetChartGroup().GetFlags().HidesPointFormats())
                    {
                        count = 0;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        SeriesData.DataPoint point = items.Get(i);
                        if (point != null)
                        {
                            ChartLegend.LegendEntry entry = point.legendEntry;
                            if (entry != null)
                            {
                                entry.WriteRecords(stream, i);
                            }
                        }
                    }
                    if (legendEntry != null)
                    {
                        legendEntry.WriteRecords(stream, 65535);
                    }
                }

                private void EnsureCount(int count)
                {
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
                    GetChart().CheckReadable();
                }

                private void BeginEdit()
                {
                    GetChart().CheckWritable();
                }

                private void OnChanged(跛 kind, ChangeFlags flags)
                {
                    GetChart().OnChanged(kind, flags);
                }

                private void DisposeLabels(DisposeContext context)
                {
                    if (labels != null)
                    {
                        labels.Dispose(context);
                        labels = null;
                    }
                }

                private void DisposeLegendEntry(DisposeContext context)
                {
                    if (legendEntry != null)
                    {
                        legendEntry.Dispose(context);
                        legendEntry = null;
                    }
                }

                internal DataPointCollection(SeriesData owner)
                {
                    data = owner;
                    items = new ItemList<SeriesData.DataPoint>();
                    labels = null;
                    legendEntry = null;
                    sharedStyle = null;
                }

                internal class CollectionDataLabels : DataLabelBase
                {
                    private SeriesData.DataPoint.DataPointCollection points;

                    internal override ChartGroup GetChartGroup()
                    {
                        return points.GetChartGroup();
                    }

                    internal override FontInfo GetLabelFont(bool ignoreDefaults)
                    {
                        return GetOwnerChart().GetDefaultFont();
                    }

                    internal override string GetAutoText()
                    {
                        return null;
                    }

                    internal override bool IsPointLabel()
                    {
                        return false;
                    }

                    internal override bool IsLinked(bool value)
                    {
                        return false;
                    }

                    internal override void OnLabelChanged()
                    {
                        points.ReleaseLabelLayouts();
                        NotifyChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                    }

                    internal override void OnFontChanged(FontInfo font)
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
                        if (reader.LocalName() == "secondPiePt")
                        {
                            int index = reader.ReadIntValue();
                            points.GetOrCreate(index).inSecondaryPlot = true;
                            return;
                        }
                        reader.SkipUnknown();
                    }
                }

                private sealed class DataLabelsReader
                {
                    public StyleElementReader reader;
                    public SeriesData.DataPoint.DataPointCollection points;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter;
                    public ChartGroup chartGroup;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelInfo info;

                    internal void Read()
                    {
                        switch (reader.LocalName())
                        {
                            case "dLbl":
                                points.ReadDataLabel(reader, groupAdapter);
                                return;
                            case "delete":
                                points.DeleteLabels();
                                return;
                            case "showLeaderLines":
                            case "leaderLines":
                                chartGroup.ReadLeaderLines(reader);
                                return;
                            case "extLst":
                                reader.SkipExtensions();
                                return;
                            default:
                                LabelDefaultKind kind = LabelDefaultKind.Basic;
                                points.EnsureLabels(kind).ReadElement(reader, info);
                                return;
                        }
                    }
                }

                private sealed class DataLabelIndexReader
                {
                    public StyleElementReader reader;
                    public SeriesData.DataPoint point;
                    public SeriesData.DataPoint.DataPointCollection points;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelInfo info;
                    public ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter groupAdapter;

                    internal void Read()
                    {
                        if (reader.LocalName() == "idx")
                        {
                            if (point != null)
                            {
                                reader.Skip();
                            }
                            int index = reader.ReadIntValue();
                            point = points.GetOrCreate(index);
                            info = groupAdapter.GetAdapter(point).GetLabelInfo();
                            return;
                        }
                        if (point != null)
                        {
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

                internal override FontInfo GetLabelFont(bool ignoreDefaults)
                {
                    if (!ignoreDefaults)
                    {
                        DataLabelBase defaults = point.points.GetDefaultLabels();
                        if (defaults != null && defaults.IsVisible())
                        {
                            return defaults.GetLabelFormat().GetFontInfo();
                        }
                    }
                    return GetOwnerChart().GetDefaultFont();
                }

                internal override string GetAutoText()
                {
                    return point.GetAutoText(GetLabelFormat());
                }

                internal override bool IsPointLabel()
                {
                    return true;
                }

                internal override bool IsLinked(bool value)
                {
                    return false;
                }

                internal override void OnLabelChanged()
                {
                    NotifyChanged(跛.SeriesFormat, ChangeFlags.Redraw);
                }

                internal override void OnFontChanged(FontInfo font)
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
                public ShapeFormat format;
                public double lineWidth;

                internal void Read()
                {
                    switch (reader.LocalName())
                    {
                        case "idx":
                            int index = reader.ReadIntValue();
                            point.points.SetPoint(point, index);
                            return;
                        case "invertIfNegative":
                            if ((elements & SeriesElements.InvertIfNegative) != 0)
                            {
                                format.ReadInvertIfNegative(reader);
                                return;
                            }
                            reader.Skip();
                            return;
                        case "marker":
                            if ((elements & SeriesElements.Marker) != 0)
                            {
                                point.style.GetMarker().Read(reader);
                                return;
                            }
                            reader.Skip();
                            return;
                        case "bubble3D":
                            if ((elements & SeriesElements.Bubble3D) != 0)
                            {
                                point.style.GetOptions().ReadBubble3D(reader);
                                return;
                            }
                            reader.Skip();
                            return;
                        case "explosion":
                            if ((elements & SeriesElements.Explosion) != 0)
                            {
                                point.style.GetExplosion().Read(reader);
                                return;
                            }
                            reader.Skip();
                            return;
                        case "spPr":
                            format.ReadShapeProperties(reader, lineWidth);
                            return;
                        case "pictureOptions":
                            if ((elements & SeriesElements.PictureOptions) != 0)
                            {
                                format.ReadPictureOptions(reader);
                                return;
                            }
                            reader.Skip();
                            return;
                        case "extLst":
                            reader.SkipExtensions();
                            return;
                        default:
                            reader.SkipUnknown();
                            return;
                    }
                }
            }
        }
    }

    internal abstract class DataLabelBase : TextLabel
    {
        internal abstract ChartGroup GetChartGroup();

        internal bool ShowsAnyContent()
        {
            DataLabelFormat format = GetLabelFormat();
            return format.ShowValue() | format.ShowCategoryName() | format.ShowPercentage() | format.ShowBubbleSize();
        }

        internal void SetShowsContent(bool value)
        {
            DataLabelFormat format = GetLabelFormat();
            if (value)
            {
                if (!ShowsAnyContent())
                {
                    format.SetShowValue(true);
                }
            }
            else
            {
                format.SetShowBubbleSize(false);
                format.SetShowPercentage(false);
                format.SetShowCategoryName(false);
                format.SetShowValue(false);
            }
        }

        internal bool IsVisible()
        {
            return ShowsAnyContent() || !IsAutoText();
        }

        internal void SetVisible(bool value)
        {
            if (value)
            {
                if (IsAutoText())
                {
                    SetShowsContent(true);
                }
                GetLabelFormat().SetDeleted(false);
                return;
            }
            SetAutoTextFlag(true);
            SetShowsContent(false);
            GetLabelFormat().SetDeleted(true);
        }

        internal void OnChartTypeChanged(ChartType chartType)
        {
            ChartGroup group = GetChartGroup();
            if (!group.SupportsLabelPosition(GetLabelFormat().GetPosition()))
            {
                GetLabelFormat().SetPosition(DataLabelPosition.Automatic);
            }
            if (!group.SupportsLabelContent(LabelContent.BubbleSize))
            {
                GetLabelFormat().SetShowBubbleSize(false);
            }
            if (!group.SupportsLabelContent(LabelContent.Percentage))
            {
                GetLabelFormat().SetShowPercentage(false);
            }
        }

        internal DataLabelPosition GetPosition(bool resolveCustom)
        {
            DataLabelPosition position = GetLabelFormat().GetPosition();
            if (resolveCustom && !GetLabelFormat().GetLayout().IsAutomatic())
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
            SetAutoTextFlag(true);
            SetShowsContent(true);
            ClearText();
            Invalidate();
        }

        internal void SetAutoText(bool value)
        {
            BeginTextChange();
            if (value)
            {
                ResetText();
            }
            else if (IsAutoText())
            {
                SetAutoTextValue(GetAutoText());
            }
            OnLabelChanged();
        }

        internal void SetOrientation(int orientation, bool validate)
        {
            if (validate)
            {
                Guard.CheckOrientation(orientation);
            }
            GetLabelFormat().SetOrientation(orientation);
        }

        internal void SetPosition(DataLabelPosition position, bool validate)
        {
            if (validate)
            {
                Guard.CheckEnum(position);
                if (!GetChartGroup().SupportsLabelPosition(position))
                {
                    Guard.ThrowNotSupported();
                }
            }
            GetLabelFormat().SetPosition(position);
            GetLabelFormat().GetLayout().SetAutomatic(true);
        }

        internal void SetContent(LabelContent content, bool value)
        {
            if (!GetChartGroup().SupportsLabelContent(content))
            {
                Guard.ThrowNotSupported();
            }
            switch (content)
            {
                case LabelContent.BubbleSize:
                    GetLabelFormat().SetShowBubbleSize(value);
                    return;
                case LabelContent.CategoryName:
                    GetLabelFormat().SetShowCategoryName(value);
                    return;
                case LabelContent.Percentage:
                    GetLabelFormat().SetShowPercentage(value);
                    return;
                case LabelContent.Value:
                    GetLabelFormat().SetShowValue(value);
                    return;
                default:
                    return;
            }
        }

        internal DataLabelBase(DataLabelFormat format) : base(format)
        {
        }
    }

    internal class ErrorBar2 : IStyleSet
    {
        private ErrorBar2.ErrorBarCollection collection;
        private SeriesData data;
        private ErrorBarSide side;
        private ErrorBarType barType;
        private EndStyleCap endStyle;
        private double amount;

        internal ShapeFormat GetFormat()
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
            if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.XMinus)
            {
                return data.GetCategoriesRef();
            }
            if (barSide == ErrorBarSide.YPlus || barSide == ErrorBarSide.YMinus)
            {
                return data.GetValuesRef();
            }
            return null;
        }

        internal ChartSeries GetEvaluatedReference()
        {
            ChartSeries reference = GetReference();
            reference.Evaluate();
            return reference;
        }

        [Conditional("DEBUG")]
        internal void CheckState()
        {
        }

        internal void Dispose(DisposeContext context)
        {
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

        internal void UpdateReferences(Core.ReferenceUpdate update)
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

        internal void ReadRecord(RecordStream stream)
        {
            barType = (ErrorBarType)stream.ReadByte();
            endStyle = (EndStyleCap)stream.ReadByte();
            stream.Skip(1);
            stream.ReadDouble(ref amount);
            int count = stream.ReadInt32();
            if (barType == ErrorBarType.Custom)
            {
                GetReference().SetReference(ReferenceKind.Formula, count);
            }
        }

        void IStyleSet.WriteRecords(RecordStream stream)
        {
            stream.BeginRecord(RecordStream.RecordType.SeriesParent);
            stream.WriteInt32(collection.GetSeries().GetIndex() + 1);
            stream.EndRecord();
            stream.BeginRecord(RecordStream.RecordType.ErrorBar);
            stream.WriteByte((byte)side);
            stream.WriteByte((byte)barType);
            stream.WriteByte((byte)endStyle);
            stream.WriteByte(1);
            stream.WriteDouble(amount);
            if (barType == ErrorBarType.Custom)
            {
                stream.WriteInt32(GetEvaluatedReference().GetCount());
            }
            else
            {
                stream.WriteInt32(1);
            }
            stream.EndRecord();
        }

        string IStyleSet.GetName(int index)
        {
            return null;
        }

        void IStyleSet.GetDataSourceInfo(DataKind kind, out SourceKind sourceKind, out DataValueKind valueKind)
        {
            sourceKind = SourceKind.Literal;
            valueKind = DataValueKind.Numeric;
        }

        bool IStyleSet.IsSeries()
        {
            return false;
        }

        bool IStyleSet.SupportsData(DataKind kind)
        {
            if (kind == DataKind.BubbleSizes)
            {
                return false;
            }
            return kind == DataKind.Categories || kind == DataKind.Values;
        }

        ChartFormatStyle IStyleSet.GetFormatStyle()
        {
            return ChartFormatStyle.ErrorBar;
        }

        ChartGroup IStyleSet.GetChartGroup()
        {
            return collection.GetSeries().GetChartGroup();
        }

        private void CopyFrom(ErrorBar2 source, Core.CopyContext context)
        {
            data.CopyFrom(source.data, context);
            endStyle = source.endStyle;
            side = source.side;
            barType = source.barType;
            amount = source.amount;
        }

        private void Initialize(ErrorBarSide barSide)
        {
            side = barSide;
            barType = ErrorBarType.FixedValue;
            endStyle = EndStyleCap.Cap;
            amount = 0d;
        }

        private void SetValues(double value, string customValues)
        {
            amount = value;
            if (barType == ErrorBarType.Custom)
            {
                GetReference().SetFormula(customValues, false);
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

        internal class ErrorBarCollection : IErrorBars, ShapeFormat.ChartFormatCollection.IFormatOwner
        {
            private ChartSeries2 series;
            private ItemList<ErrorBar2> bars;
            private long version;
            private long versionCounter;

            EndStyleCap IErrorBars.EndStyle
            {
                get
                {
                    return GetFirst().GetEndStyle();
                }
                set
                {
                    GetChart().CheckWritable();
                    Guard.CheckEnum(value);
                    for (int count = bars.GetCount(), i = 0; i < count; i++)
                    {
                        ErrorBar2 bar = bars.Get(i);
                        if (bar != null)
                        {
                            bar.SetEndStyle(value);
                        }
                    }
                    OnChanged(跛.ErrorBars, ChangeFlags.Redraw);
                }
            }

            IChartFormat IErrorBars.Format
            {
                get
                {
                    return CreateFormatCollection(FormatTarget.ErrorBars);
                }
            }

            internal 沥 GetChart()
            {
                return series.GetChart();
            }

            internal int GetSlotCount()
            {
                return bars.GetCount();
            }

            internal ErrorBar2 GetFirst()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        return bar;
                    }
                }
                return null;
            }

            internal ItemList<ErrorBar2> GetItems()
            {
                return bars;
            }

            internal ChartSeries2 GetSeries()
            {
                return series;
            }

            沥 ShapeFormat.ChartFormatCollection.IFormatOwner.GetChart()
            {
                return GetChart();
            }

            long ShapeFormat.ChartFormatCollection.IFormatOwner.GetVersion()
            {
                if (version != 0L)
                {
                    return version;
                }
                long next = versionCounter + 1L;
                versionCounter = next;
                version = next;
                return next;
            }

            void ShapeFormat.ChartFormatCollection.IFormatOwner.CollectFormats(ItemList<ShapeFormat> formats, FormatTarget target)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bool include = false;
                        ErrorBarSide barSide = bar.GetSide();
                        if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.XMinus)
                        {
                            include = target == FormatTarget.ErrorBars || target == FormatTarget.XErrorBars;
                        }
                        else if (barSide == ErrorBarSide.YPlus || barSide == ErrorBarSide.YMinus)
                        {
                            include = target == FormatTarget.ErrorBars || target == FormatTarget.YErrorBars;
                        }
                        if (include)
                        {
                            formats.Add(bar.GetFormat());
                        }
                    }
                }
            }

            void ShapeFormat.ChartFormatCollection.IFormatOwner.OnFormatChanged(StyleChange change, FormatTarget target)
            {
            }

            internal ShapeFormat.ChartFormatCollection CreateFormatCollection(FormatTarget target)
            {
                if (HasFormatTarget(target))
                {
                    return new ShapeFormat.ChartFormatCollection(this, target);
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
                    bars.Get(i);
                }
            }

            internal void Dispose(DisposeContext context)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.Dispose(context);
                    }
                }
                bars.Clear();
                bars = null;
                series = null;
            }

            internal void Remove(ErrorBarSide barSide)
            {
                int slot = (int)barSide - 1;
                if (slot < GetSlotCount())
                {
                    ErrorBar2 bar = bars.Get(slot);
                    if (bar != null)
                    {
                        bar.Dispose(GetChart().GetDisposeContext());
                        bars.Set(slot, null);
                        ResetVersion();
                    }
                }
            }

            internal void RemoveDirection(ErrorBarDirection direction)
            {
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

            internal void UpdateReferences(Core.ReferenceUpdate update)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.UpdateReferences(update);
                    }
                }
            }

            internal void SaveState()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.SaveState();
                    }
                }
            }

            internal void RestoreState()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.RestoreState();
                    }
                }
            }

            internal void CopyFrom(ErrorBar2.ErrorBarCollection source, Core.CopyContext context)
            {
                bars.Clear();
                ItemList<ErrorBar2> sourceBars = source.bars;
                int count = sourceBars.GetCount();
                bars.EnsureCapacity(count);
                for (int i = 0; i < count; i++)
                {
                    ErrorBar2 sourceBar = sourceBars.Get(i);
                    ErrorBar2 bar = null;
                    if (sourceBar != null)
                    {
                        bar = CreateEmpty();
                        bar.CopyFrom(sourceBar, context);
                    }
                    bars.Add(bar);
                }
                ResetVersion();
            }

            internal void FinishLoading()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.data.FinishLoading(null);
                    }
                }
            }

            internal void EvaluateReferences()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
                        bar.GetReference().Evaluate();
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
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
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
                    if (barType == ErrorBarType.FixedValue || barType == ErrorBarType.Percent || barType == ErrorBarType.StDev)
                    {
                        amount = first.GetAmount();
                    }
                    else if (barType == ErrorBarType.Custom)
                    {
                        if (hasPlus)
                        {
                            plusValues = plusBar.GetReference().GetFormula();
                        }
                        if (hasMinus)
                        {
                            minusValues = minusBar.GetReference().GetFormula();
                        }
                    }
                }
            }

            internal bool HasAny()
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    if (bars.Get(i) != null)
                    {
                        return true;
                    }
                }
                return false;
            }

            internal bool HasFormatTarget(FormatTarget target)
            {
                switch (target)
                {
                    case FormatTarget.ErrorBars:
                        return HasAny();
                    case FormatTarget.XErrorBars:
                        return HasDirection(ErrorBarDirection.X);
                    case FormatTarget.YErrorBars:
                        return HasDirection(ErrorBarDirection.Y);
                    default:
                        return false;
                }
            }

            internal bool HasDirection(ErrorBarDirection direction)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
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
                int slot = (int)barSide - 1;
                EnsureCount(slot + 1);
                ErrorBar2 bar = bars.Get(slot);
                if (bar == null)
                {
                    bar = new ErrorBar2(this, barData);
                    bar.Initialize(barSide);
                    bars.Set(slot, bar);
                    ResetVersion();
                }
                return bar;
            }

            internal ItemList<ErrorBar2> Set(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount, string plusValues, string minusValues, bool applyValues)
            {
                ItemList<ErrorBar2> created = new ItemList<ErrorBar2>();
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
                        return created;
                }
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
                        minusBar.SetValues(amount, minusValues);
                    }
                    created.Add(minusBar);
                }
                else
                {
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
                barReader.direction = ErrorBarDirection.Y;
                barReader.include = ErrorBarInclude.Both;
                barReader.type = ErrorBarType.FixedValue;
                barReader.reader.ReadChildren(new ElementHandler(barReader.Read));
                if (barReader.created == null)
                {
                    barReader.reader.Skip();
                }
            }

            internal void WriteXml(ChartXmlWriter writer, ChartGroup group)
            {
                ErrorBar2 xFirst = null;
                ErrorBar2 xPlus = null;
                ErrorBar2 xMinus = null;
                ErrorBar2 yFirst = null;
                ErrorBar2 yPlus = null;
                ErrorBar2 yMinus = null;
                ErrorBarInclude xInclude = ErrorBarInclude.None;
                ErrorBarInclude yInclude = ErrorBarInclude.None;
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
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
                WriteErrorBarsXml(writer, group, ErrorBarDirection.X, xInclude, xFirst, xPlus, xMinus);
                WriteErrorBarsXml(writer, group, ErrorBarDirection.Y, yInclude, yFirst, yPlus, yMinus);
            }

            private void WriteErrorBarsXml(ChartXmlWriter writer, ChartGroup group, ErrorBarDirection direction, ErrorBarInclude include, ErrorBar2 first, ErrorBar2 plusBar, ErrorBar2 minusBar)
            {
                if (include == ErrorBarInclude.None)
                {
                    return;
                }
                writer.StartElement("c", "errBars");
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
                        writePlus = hasPlus;
                        writeMinus = hasMinus;
                        break;
                }
                writer.WriteValElement("c", "errValType", typeText);
                writer.WriteElement("c", "noEndCap", first.GetEndStyle() == EndStyleCap.NoCap);
                if (writePlus)
                {
                    plusBar.GetEvaluatedReference().Write(writer, RefKind.Numbers, "plus");
                }
                if (writeMinus)
                {
                    minusBar.GetEvaluatedReference().Write(writer, RefKind.Numbers, "minus");
                }
                if (writeAmount)
                {
                    writer.WriteElement("c", "val", first.GetAmount());
                }
                first.GetFormat().Write(writer, false);
                writer.EndElement();
            }

            internal int WriteRecords(RecordStream stream, int index)
            {
                for (int count = bars.GetCount(), i = 0; i < count; i++)
                {
                    ErrorBar2 bar = bars.Get(i);
                    if (bar != null)
                    {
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
                    bars.EnsureCapacity(count);
                }
                while (bars.GetCount() < count)
                {
                    bars.Add(null);
                }
            }

            private ErrorBar2 CreateEmpty()
            {
                SeriesData barData = new SeriesData(GetChart());
                return new ErrorBar2(this, barData);
            }

            private void OnChanged(跛 kind, ChangeFlags flags)
            {
                GetChart().OnChanged(kind, flags);
            }

            private ErrorBar2 Create(ErrorBarSide barSide, ErrorBarType type)
            {
                SeriesData barData = new SeriesData(GetChart());
                barData.EnsureStyle(series.GetStyle().GetSeriesIndex(), true);
                barData.ResetReferences(false);
                ErrorBar2 bar = GetOrAdd(barSide, barData);
                bar.SetBarType(type);
                return bar;
            }

            internal ErrorBarCollection(ChartSeries2 owner)
            {
                series = owner;
                bars = new ItemList<ErrorBar2>();
            }

            private sealed class ErrorBarReader
            {
                public StyleElementReader reader;
                public bool allowX;
                public ErrorBarDirection direction;
                public bool isHorizontal;
                public ErrorBarInclude include;
                public ErrorBarType type;
                public ItemList<ErrorBar2> created;
                public ErrorBar2.ErrorBarCollection collection;

                internal void Read()
                {
                    switch (reader.LocalName())
                    {
                        case "errDir":
                            switch (reader.ReadStringValue())
                            {
                                case "x":
                                    if (allowX)
                                    {
                                        direction = ErrorBarDirection.X;
                                        break;
                                    }
                                    reader.Skip();
                                    break;
                                case "y":
                                    direction = ErrorBarDirection.Y;
                                    break;
                                default:
                                    reader.Skip();
                                    break;
                            }
                            if (isHorizontal)
                            {
                                direction = ErrorBarDirection.Y;
                            }
                            return;
                        case "errBarType":
                            switch (reader.ReadStringValue("both"))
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
                                    reader.Skip();
                                    return;
                            }
                        case "errValType":
                            switch (reader.ReadStringValue("fixedVal"))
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
                                    reader.Skip();
                                    break;
                            }
                            created = collection.Set(direction, include, type, 0d, null, null, false);
                            return;
                        case "noEndCap":
                            if (created == null || !reader.ReadBoolValue())
                            {
                                return;
                            }
                            for (int i = 0; i < created.GetCount(); i++)
                            {
                                created.Get(i).SetEndStyle(EndStyleCap.NoCap);
                            }
                            return;
                        case "plus":
                            {
                                if (created == null)
                                {
                                    return;
                                }
                                int readCount = 0;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.Get(i);
                                    if (bar.GetBarType() == ErrorBarType.Custom)
                                    {
                                        ErrorBarSide barSide = bar.GetSide();
                                        if (barSide == ErrorBarSide.XPlus || barSide == ErrorBarSide.YPlus)
                                        {
                                            bar.GetReference().Read(reader, RefKind.Numbers);
                                            readCount++;
                                        }
                                    }
                                }
                                if (readCount == 0)
                                {
                                    reader.SkipExtensions();
                                }
                                return;
                            }
                        case "minus":
                            {
                                if (created == null)
                                {
                                    return;
                                }
                                int readCount = 0;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.Get(i);
                                    if (bar.GetBarType() == ErrorBarType.Custom)
                                    {
                                        ErrorBarSide barSide = bar.GetSide();
                                        if (barSide == ErrorBarSide.XMinus || barSide == ErrorBarSide.YMinus)
                                        {
                                            bar.GetReference().Read(reader, RefKind.Numbers);
                                            readCount++;
                                        }
                                    }
                                }
                                if (readCount == 0)
                                {
                                    reader.SkipExtensions();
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
                                double value = reader.ReadDoubleValue();
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.Get(i);
                                    ErrorBarType barType = bar.GetBarType();
                                    if (barType == ErrorBarType.FixedValue || barType == ErrorBarType.Percent || barType == ErrorBarType.StDev)
                                    {
                                        bar.SetAmount(value);
                                        applied = true;
                                    }
                                }
                                if (!applied)
                                {
                                    reader.Skip();
                                }
                                return;
                            }
                        case "spPr":
                            {
                                if (created == null)
                                {
                                    return;
                                }
                                ShapeFormat format = null;
                                for (int i = 0; i < created.GetCount(); i++)
                                {
                                    ErrorBar2 bar = created.Get(i);
                                    if (format == null)
                                    {
                                        format = bar.GetFormat();
                                        format.Read(reader);
                                    }
                                    else
                                    {
                                        bar.GetFormat().CopyFrom(format);
                                    }
                                }
                                return;
                            }
                        case "extLst":
                            reader.SkipExtensions();
                            return;
                        default:
                            reader.SkipUnknown();
                            return;
                    }
                }
            }
        }
    }

    internal class Trendline : ITrendline, IDataLabel, IStyleSet
    {
        private Trendline.TrendlineCollection collection;
        private SeriesData data;
        private TrendlineType trendlineType;
        private byte orderOrPeriod;
        private int index;
        private double forward;
        private double backward;
        private double intercept;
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
                Guard.CheckRange(value, 0d, GetMaximumBackward(), "Backward");
                backward = value;
                OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
            }
        }

        public IDataLabel DataLabel
        {
            get
            {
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
                SetDisplayEquation(value);
                OnChanged(跛.Trendline, ChangeFlags.Redraw);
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
                OnChanged(跛.Trendline, ChangeFlags.Legend);
            }
        }

        public IChartFormat Format
        {
            get
            {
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
                Guard.CheckMinimum(value, 0d, "Forward");
                forward = value;
                OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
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
                if (typeValue < 2 || typeValue > 3)
                {
                    intercept = value;
                    interceptIsAuto = false;
                    OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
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
                if (typeValue < 2 || typeValue > 3)
                {
                    interceptIsAuto = value;
                    if (interceptIsAuto)
                    {
                        intercept = 0d;
                    }
                    OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
                }
            }
        }

        public string Name
        {
            get
            {
                BeginRead();
                if (!NameIsAuto)
                {
                    return GetCustomName();
                }
                string name;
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
                GetNameRef().SetLiteral(value);
                OnChanged(跛.SeriesData, ChangeFlags.Data | ChangeFlags.Names);
            }
        }

        public bool NameIsAuto
        {
            get
            {
                return !GetNameRef().HasTextValue();
            }
            set
            {
                BeginEdit();
                if (NameIsAuto != value)
                {
                    if (value)
                    {
                        GetNameRef().Clear();
                    }
                    else
                    {
                        GetNameRef().SetLiteral(null);
                    }
                }
                OnChanged(跛.SeriesData, ChangeFlags.Data | ChangeFlags.Names);
            }
        }

        public int Order
        {
            get
            {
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
                        Guard.CheckRange(value, 2, 6, "Order");
                        orderOrPeriod = (byte)value;
                        OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
                        return;
                    case TrendlineType.MovingAvg:
                        Guard.ThrowInvalidOperation();
                        return;
                }
            }
        }

        public int Period
        {
            get
            {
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
                    Guard.CheckRange(value, 2, GetMaximumPeriod(), "Period");
                    orderOrPeriod = (byte)value;
                    OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend);
                    return;
                }
                Guard.ThrowInvalidOperation();
            }
        }

        public TrendlineType Type
        {
            get
            {
                if (trendlineType == TrendlineType.Polynomial && orderOrPeriod == 1)
                {
                    return TrendlineType.Linear;
                }
                return trendlineType;
            }
            set
            {
                SetType(value, true);
            }
        }

        public void Delete()
        {
            沥 chart = GetChart();
            chart.CheckWritable();
            collection.Remove(this);
            chart.OnChanged(跛.SeriesList, ChangeFlags.Data | ChangeFlags.Legend | ChangeFlags.Names);
        }

        bool IDataLabel.AutoText
        {
            get
            {
                return GetLabel().IsAutoText();
            }
            set
            {
                if (GetLabel().IsAutoText() != value)
                {
                    GetLabel().SetAutoText(value);
                }
            }
        }

        SpreadsheetGear.IFont IDataLabel.Font
        {
            get
            {
                return GetLabel().GetLabelFormat().GetFont();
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
                return GetChart().FormatNumberFormat(GetEffectiveNumberFormat(), false).ToString();
            }
            set
            {
                BeginEdit();
                GetLabel().GetNumberFormatRef().SetNumberFormat(GetChart().ParseNumberFormat(value));
                OnChanged(跛.Trendline, ChangeFlags.Redraw);
            }
        }

        bool IDataLabel.NumberFormatLinked
        {
            get
            {
                BeginRead();
                return !GetLabel().GetNumberFormatRef().HasCachedValue();
            }
            set
            {
                BeginEdit();
                if (GetLabel().GetNumberFormatRef().HasCachedValue() == value)
                {
                    if (value)
                    {
                        GetLabel().GetNumberFormatRef().SetNumberFormat(null);
                    }
                    else
                    {
                        GetLabel().GetNumberFormatRef().SetNumberFormat(GetChart().ParseNumberFormat(GetDefaultNumberFormat()));
                    }
                    OnChanged(跛.Trendline, ChangeFlags.Redraw);
                }
            }
        }

        private NumberFormat GetDefaultNumberFormat()
        {
            return GetChart().GetGeneralNumberFormat();
        }

        private NumberFormat GetEffectiveNumberFormat()
        {
            NumberFormat format = GetLabel().GetNumberFormatRef().GetNumberFormat();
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
                return GetLabel().GetOrientation();
            }
            set
            {
                BeginEdit();
                GetLabel().SetOrientation(value, true);
                OnChanged(跛.Trendline, ChangeFlags.Redraw);
            }
        }

        DataLabelPosition IDataLabel.Position
        {
            get
            {
                Guard.ThrowNotApplicable();
                return DataLabelPosition.Automatic;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        bool IDataLabel.ShowBubbleSize
        {
            get
            {
                Guard.ThrowNotApplicable();
                return false;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        bool IDataLabel.ShowCategoryName
        {
            get
            {
                Guard.ThrowNotApplicable();
                return false;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        bool IDataLabel.ShowLegendKey
        {
            get
            {
                Guard.ThrowNotApplicable();
                return false;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        bool IDataLabel.ShowPercentage
        {
            get
            {
                Guard.ThrowNotApplicable();
                return false;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        bool IDataLabel.ShowValue
        {
            get
            {
                Guard.ThrowNotApplicable();
                return false;
            }
            set
            {
                Guard.ThrowNotApplicable();
            }
        }

        string IDataLabel.Text
        {
            get
            {
                BeginRead();
                DataLabelBase label = GetLabel();
                if (label.IsAutoText())
                {
                    if (Type == TrendlineType.MovingAvg)
                    {
                        return "";
                    }
                    ChartLayout.PlotSeries.TrendlineModel model = GetModel(true);
                    if (model != null)
                    {
                        SpreadsheetGear.Color color;
                        return model.GetLabelText(label.GetLabelFormat(), out color);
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
                    GetLabel().SetText(value);
                    return;
                }
                SetHasLabel(false);
            }
        }

        internal ShapeFormat GetFormat()
        {
            return GetStyle().GetFormat();
        }

        internal ChartGroup GetChartGroup()
        {
            return collection.GetChartGroup();
        }

        internal 沥 GetChart()
        {
            return collection.GetChart();
        }

        internal ChartLayout.PlotSeries.TrendlineModel GetModel(bool create)
        {
            ChartLayout.PlotSeries plot = GetSeries().GetPlotLayout(create);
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
            return (DisplayEquation || DisplayRSquared) && GetLabel() != null;
        }

        internal void SetHasLabel(bool value)
        {
            if (value)
            {
                GetPoints().EnsureTrendlineLabel();
                return;
            }
            displayEquation = displayRSquared = false;
            GetPoints().DeleteLabels();
        }

        internal double GetMaximumBackward()
        {
            return GetSeries().GetAxis(AxisType.Category).GetScaling().GetMaximum();
        }

        internal int GetMaximumPeriod()
        {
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

        internal void Dispose(DisposeContext context)
        {
            data.Dispose(context);
            data = null;
            collection = null;
        }

        internal void UpdateReferences(Core.ReferenceUpdate update)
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
            Guard.CheckEnum(type);
            ApplyType(type, reset);
            OnChanged(跛.Trendline, ChangeFlags.Data | ChangeFlags.Legend | ChangeFlags.Names);
        }

        internal void ReadXml(StyleElementReader reader)
        {
            Trendline.TrendlineReader trendlineReader = new Trendline.TrendlineReader();
            trendlineReader.reader = reader;
            trendlineReader.trendline = this;
            trendlineReader.reader.ReadChildren(new ElementHandler(trendlineReader.Read));
        }

        internal void WriteXml(ChartXmlWriter writer)
        {
            writer.StartElement("c", "trendline");
            if (!NameIsAuto)
            {
                writer.WriteElement("c", "name", GetCustomName());
            }
            GetFormat().Write(writer, false);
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
            if (type == TrendlineType.Polynomial)
            {
                writer.WriteElement("c", "order", (int)orderOrPeriod);
            }
            if (type == TrendlineType.MovingAvg)
            {
                writer.WriteElement("c", "period", (int)orderOrPeriod);
            }
            if (forward != 0d)
            {
                writer.WriteElement("c", "forward", forward);
            }
            if (backward != 0d)
            {
                writer.WriteElement("c", "backward", backward);
            }
            if (!InterceptIsAuto)
            {
                writer.WriteElement("c", "intercept", intercept);
            }
            writer.WriteElement("c", "dispRSqr", displayRSquared);
            writer.WriteElement("c", "dispEq", displayEquation);
            if (HasLabel())
            {
                GetLabel().WriteTrendlineLabel(writer);
            }
            writer.EndElement();
        }

        internal void ReadRecord(RecordStream stream)
        {
            trendlineType = (TrendlineType)stream.ReadByte();
            orderOrPeriod = stream.ReadByte();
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
            displayEquation = stream.ReadByte() == 1;
            displayRSquared = stream.ReadByte() == 1;
            stream.ReadDouble(ref forward);
            stream.ReadDouble(ref backward);
        }

        void IStyleSet.WriteRecords(RecordStream stream)
        {
            stream.BeginRecord(RecordStream.RecordType.SeriesParent);
            stream.WriteInt32(GetSeries().GetIndex() + 1);
            stream.EndRecord();
            stream.BeginRecord(RecordStream.RecordType.Trendline);
            stream.WriteByte((byte)trendlineType);
            stream.WriteByte(orderOrPeriod);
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
            return Name;
        }

        void IStyleSet.GetDataSourceInfo(DataKind kind, out SourceKind sourceKind, out DataValueKind valueKind)
        {
            sourceKind = SourceKind.Literal;
            valueKind = DataValueKind.Label;
        }

        bool IStyleSet.IsSeries()
        {
            return false;
        }

        bool IStyleSet.SupportsData(DataKind kind)
        {
            if (kind == DataKind.BubbleSizes)
            {
                return false;
            }
            return kind == DataKind.Name;
        }

        ChartFormatStyle IStyleSet.GetFormatStyle()
        {
            return ChartFormatStyle.Trendline;
        }

        ChartGroup IStyleSet.GetChartGroup()
        {
            return GetChartGroup();
        }

        private void SetDisplayEquation(bool value)
        {
            displayEquation = value;
            UpdateLabel();
        }

        private void SetDisplayRSquared(bool value)
        {
            displayRSquared = value;
            UpdateLabel();
        }

        private string GetCustomName()
        {
            return GetEvaluatedNameRef().GetText();
        }

        private void UpdateLabel()
        {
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

        private void OnChanged(跛 kind, ChangeFlags flags)
        {
            GetChart().OnChanged(kind, flags);
        }

        private void CopyFrom(Trendline source, Core.CopyContext context)
        {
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
            if (applyType)
            {
                ApplyType(type, true);
            }
        }

        private void ApplyType(TrendlineType type, bool reset)
        {
            trendlineType = type;
            if (trendlineType == TrendlineType.Linear)
            {
                trendlineType = TrendlineType.Polynomial;
                orderOrPeriod = 1;
            }
            else
            {
                orderOrPeriod = 2;
            }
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
            data.SetOwner(this);
        }

        internal class TrendlineCollection : ITrendlines
        {
            private ChartSeries2 series;
            private ItemList<Trendline> items;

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
                    return items.Get(index);
                }
            }

            ITrendline ITrendlines.Add(TrendlineType type)
            {
                GetChart().CheckWritable();
                GetChartGroup().CheckWritable();
                Guard.CheckEnum(type);
                Guard.CheckTrendlineCount(Count);
                Trendline trendline = Add(null, type, true);
                OnChanged(跛.SeriesList, ChangeFlags.Data | ChangeFlags.Legend | ChangeFlags.Names);
                return trendline;
            }

            internal ChartGroup GetChartGroup()
            {
                return GetSeries().GetChartGroup();
            }

            internal 沥 GetChart()
            {
                return series.GetChart();
            }

            internal ItemList<Trendline> GetItems()
            {
                return items;
            }

            internal ChartSeries2 GetSeries()
            {
                return series;
            }

            internal void Remove(Trendline trendline)
            {
                trendline.Dispose(GetChart().GetDisposeContext());
                items.Remove(trendline);
            }

            internal void Clear(DisposeContext context)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).Dispose(context);
                }
                items.Clear();
            }

            internal void Dispose(DisposeContext context)
            {
                Clear(context);
                items = null;
                series = null;
            }

            internal void UpdateReferences(Core.ReferenceUpdate update)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).UpdateReferences(update);
                }
            }

            internal void SaveState()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).SaveState();
                }
            }

            internal void RestoreState()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).RestoreState();
                }
            }

            internal void CopyFrom(Trendline.TrendlineCollection source, Core.CopyContext context)
            {
                items.Clear();
                ItemList<Trendline> sourceItems = source.items;
                int count = sourceItems.GetCount();
                items.EnsureCapacity(count);
                for (int i = 0; i < count; i++)
                {
                    Trendline sourceTrendline = sourceItems.Get(i);
                    Trendline trendline = CreateEmpty();
                    trendline.CopyFrom(sourceTrendline, context);
                    items.Add(trendline);
                }
            }

            internal void FinishLoading()
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).data.FinishLoading(null);
                }
            }

            internal Trendline Add(SeriesData trendlineData, TrendlineType type, bool applyType)
            {
                if (trendlineData == null)
                {
                    trendlineData = new SeriesData(GetChart());
                    trendlineData.EnsureStyle(Count, true);
                    trendlineData.ResetReferences(false);
                }
                Trendline trendline = new Trendline(this, trendlineData);
                trendline.Initialize(Count, type, applyType);
                items.Add(trendline);
                return trendline;
            }

            internal Trendline AddDefault()
            {
                return Add(null, TrendlineType.Linear, true);
            }

            internal void WriteXml(ChartXmlWriter writer)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).WriteXml(writer);
                }
            }

            internal int WriteRecords(RecordStream stream, int index)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).data.WriteRecords(stream, index);
                    index++;
                }
                return index;
            }

            internal int WriteLabelRecords(RecordStream stream, int index)
            {
                for (int count = items.GetCount(), i = 0; i < count; i++)
                {
                    items.Get(i).GetPoints().WriteLabelRecords(stream, index);
                    index++;
                }
                return index;
            }

            private Trendline CreateEmpty()
            {
                SeriesData trendlineData = new SeriesData(GetChart());
                return new Trendline(this, trendlineData);
            }

            private void OnChanged(跛 kind, ChangeFlags flags)
            {
                GetChart().OnChanged(kind, flags);
            }

            internal TrendlineCollection(ChartSeries2 owner)
            {
                series = owner;
                items = new ItemList<Trendline>();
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
                        trendline.GetNameRef().SetLiteral(name);
                        return;
                    case "spPr":
                        trendline.GetFormat().Read(reader);
                        return;
                    case "trendlineType":
                        TrendlineType type = TrendlineType.Linear;
                        switch (reader.ReadStringValue("linear"))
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
                                reader.Skip();
                                break;
                        }
                        trendline.ApplyType(type, true);
                        return;
                    case "order":
                        trendline.orderOrPeriod = (byte)reader.ReadIntValue(2, 6, 2);
                        return;
                    case "period":
                        trendline.orderOrPeriod = (byte)reader.ReadIntValue(2, 255, 2);
                        return;
                    case "forward":
                        double forwardValue = reader.ReadDoubleValue();
                        trendline.forward = Math.Max(0d, forwardValue);
                        return;
                    case "backward":
                        double backwardValue = reader.ReadDoubleValue();
                        trendline.backward = Math.Max(0d, backwardValue);
                        return;
                    case "intercept":
                        trendline.interceptIsAuto = false;
                        trendline.intercept = reader.ReadDoubleValue();
                        return;
                    case "dispRSqr":
                        trendline.SetDisplayRSquared(reader.ReadBoolValue());
                        return;
                    case "dispEq":
                        trendline.SetDisplayEquation(reader.ReadBoolValue());
                        return;
                    case "trendlineLbl":
                        trendline.GetPoints().EnsureTrendlineLabel().ReadTrendlineLabel(reader);
                        return;
                    case "extLst":
                        reader.SkipExtensions();
                        return;
                    default:
                        reader.SkipUnknown();
                        return;
                }
            }
        }
    }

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
                    int index = reader.ReadIntValue();
                    series.GetData().EnsureStyle(index, true);
                    return;
                case "order":
                    int order = reader.ReadIntValue();
                    series.collection.SetAt(series, order);
                    return;
                case "tx":
                    series.GetData().GetNameRef().Read(reader, RefKind.Text);
                    return;
                case "spPr":
                    series.GetStyle().GetFormat().ReadShapeProperties(reader, lineWidth);
                    return;
                case "invertIfNegative":
                    if ((elements & SeriesElements.InvertIfNegative) != 0)
                    {
                        series.GetStyle().GetFormat().ReadInvertIfNegative(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "pictureOptions":
                    if ((elements & SeriesElements.PictureOptions) != 0)
                    {
                        series.GetStyle().GetFormat().ReadPictureOptions(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "marker":
                    if ((elements & SeriesElements.Marker) != 0)
                    {
                        series.GetStyle().GetMarker().Read(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "explosion":
                    if ((elements & SeriesElements.Explosion) != 0)
                    {
                        series.GetStyle().GetExplosion().Read(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "dPt":
                    if ((elements & SeriesElements.DataPoints) != 0)
                    {
                        series.GetPoints().CreatePoint().ReadXml(reader, elements, lineWidth);
                        return;
                    }
                    reader.Skip();
                    return;
                case "dLbls":
                    if ((elements & SeriesElements.DataLabels) != 0)
                    {
                        ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter labelGroup = pointAdapter.GetLabelGroup();
                        series.GetPoints().ReadDataLabels(reader, labelGroup, chartGroup);
                        return;
                    }
                    reader.Skip();
                    return;
                case "trendline":
                    if ((elements & SeriesElements.Trendlines) != 0)
                    {
                        series.trendlines.AddDefault().ReadXml(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "errBars":
                    if ((elements & SeriesElements.ErrorBars) != 0)
                    {
                        series.EnsureErrorBars().ReadXml(reader, chartGroup, family);
                        return;
                    }
                    reader.Skip();
                    return;
                case "cat":
                    if (!isXY)
                    {
                        series.GetData().GetCategoriesRef().Read(reader, RefKind.Categories);
                        return;
                    }
                    reader.Skip();
                    return;
                case "val":
                    if (!isXY)
                    {
                        series.GetData().GetValuesRef().Read(reader, RefKind.Numbers);
                        return;
                    }
                    reader.Skip();
                    return;
                case "xVal":
                    if (isXY)
                    {
                        series.GetData().GetCategoriesRef().Read(reader, RefKind.Categories);
                        return;
                    }
                    reader.Skip();
                    return;
                case "yVal":
                    if (isXY)
                    {
                        series.GetData().GetValuesRef().Read(reader, RefKind.Numbers);
                        return;
                    }
                    reader.Skip();
                    return;
                case "bubbleSize":
                    if ((elements & SeriesElements.BubbleSize) != 0)
                    {
                        series.GetData().GetBubbleSizesRef().Read(reader, RefKind.Numbers);
                        return;
                    }
                    reader.Skip();
                    return;
                case "bubble3D":
                    if ((elements & SeriesElements.Bubble3D) != 0)
                    {
                        series.GetStyle().GetOptions().ReadBubble3D(reader);
                        return;
                    }
                    reader.Skip();
                    return;
                case "shape":
                    if ((elements & SeriesElements.Shape) != 0)
                    {
                        BarShape shape = series.GetStyle().GetShape().Read(reader);
                        pointAdapter.SetBarShape(shape);
                        return;
                    }
                    reader.Skip();
                    return;
                case "smooth":
                    if ((elements & SeriesElements.Smooth) == 0)
                    {
                        break;
                    }
                    series.GetStyle().GetOptions().ReadSmooth(reader);
                    return;
                case "extLst":
                    reader.SkipExtensions();
                    return;
                default:
                    reader.SkipUnknown();
                    break;
            }
        }
    }
}
