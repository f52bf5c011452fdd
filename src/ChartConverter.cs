/*
 * Collects the axes, series, data points and data labels of one chart as they are read, records
 * which settings were given, and writes them into the chart model in one pass at the end. Adders
 * such as AddAxis, AddSeries, AddPoint and AddLabel build a tree of adapters, and setters set flag
 * bits so that Apply later writes only values that were read. Complete links each series to its
 * axes by group index, assigns axis groups, then applies all axes before all series.
 * GetPlaceholderShape lazily builds notice shapes in one shared workbook, and Reset clears
 * per-chart state so one converter can handle several charts.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class ChartConverter
{
  /// <summary>
  /// Placeholder shapes are created on demand by GetPlaceholderShape and kept across Reset;
  /// IsPlaceholderShape matches by reference against all three.
  /// </summary>
  private ShapeFactory.ShapeImpl worksheetShape;
  private ShapeFactory.ShapeImpl chartShape;
  private ShapeFactory.ShapeImpl chartPlaceholderShape;
  /// <summary>
  /// Every series in AddSeries order; Complete and FindSeriesByGroup walk this list, so order
  /// decides the fallback series and the last axis group seen.
  /// </summary>
  private readonly FastList<ChartConverter.SeriesAdapter> series;
  private readonly FastList<ChartConverter.AxisAdapter> axes;
  /// <summary>
  /// Created on first Area, Bar or Line series; the null check in HasStandardSeries covers a chart
  /// that never had one.
  /// </summary>
  private FastList<ChartConverter.SeriesAdapter> standardSeries;
  private FastList<ChartConverter.SeriesAdapter> scatterSeries;
  /// <summary>
  /// Keyed by chart format index and created on first AddSeriesData; Reset clears it but keeps the
  /// instance.
  /// </summary>
  private Dictionary<int, ChartSeries2.SeriesData> seriesDataByFormatIndex;
  /// <summary>
  /// Axis that MarkAxisTitleExplicit targets; AddAxis sets it and AxisAdapter.EndAxis clears it.
  /// </summary>
  private ChartConverter.AxisAdapter currentAxis;
  private int categoryAxisCount;
  private int valueAxisCount;
  /// <summary>
  /// A value of -1 means no chart index; Reset sets -1, while the constructor leaves the default 0.
  /// </summary>
  private short chartIndex;

  internal FastList<ChartConverter.AxisAdapter> GetAxes() => this.axes;

  internal int GetCategoryAxisCount() => this.categoryAxisCount;

  internal int GetValueAxisCount() => this.valueAxisCount;

  internal bool HasChartIndex() => this.chartIndex != -1;

  internal bool HasScatterSeries()
  {
    return this.scatterSeries != null && this.scatterSeries.GetCount() > 0;
  }

  internal bool HasStandardSeries() => this.standardSeries != null && this.standardSeries.GetCount() > 0;

  /// <summary>
  /// True when scatter series exist and no standard series holds the first group index of the first
  /// scatter series. For example, scatter groups {2} and standard groups {0,1} give true; standard
  /// groups {0,2} give false. With no standard series it is true whenever any scatter series
  /// exists.
  /// </summary>
  internal bool HasSeparateScatterGroup()
  {
    if (!this.HasScatterSeries())
      return false;
    if (this.HasStandardSeries())
    {
      ChartConverter.SeriesAdapter scatter = this.scatterSeries.GetItem(0);
      for (int index = 0; index < this.standardSeries.GetCount(); ++index)
      {
        if (this.standardSeries.GetItem(index).ContainsGroup(scatter.GetFirstGroupIndex()))
          return false;
      }
    }
    return true;
  }

  internal short GetChartIndex() => this.chartIndex;

  /// <summary>
  /// Dictionary.Add throws ArgumentException if the same chart format index is added twice before a
  /// Reset.
  /// </summary>
  internal void AddSeriesData(int chartFormatIndex, ChartSeries2.SeriesData seriesData)
  {
    if (this.seriesDataByFormatIndex == null)
      this.seriesDataByFormatIndex = new Dictionary<int, ChartSeries2.SeriesData>();
    this.seriesDataByFormatIndex.Add(chartFormatIndex, seriesData);
  }

  /// <summary>
  /// Before any AddSeriesData the map is null, so the out value is null and the result false.
  /// </summary>
  internal bool TryGetSeriesData(int chartFormatIndex, out ChartSeries2.SeriesData seriesData)
  {
    if (this.seriesDataByFormatIndex != null)
      return this.seriesDataByFormatIndex.TryGetValue(chartFormatIndex, out seriesData);
    seriesData = null;
    return false;
  }

  /// <summary>
  /// Matches by reference, so a group equal in value but not the same instance is not found.
  /// </summary>
  internal ChartConverter.SeriesAdapter FindSeries(ChartGroup plot)
  {
    int count = this.series.GetCount();
    for (int index = 0; index < count; ++index)
    {
      ChartConverter.SeriesAdapter adapter = this.series.GetItem(index);
      if (ReferenceEquals(adapter.GetSource(), plot))
        return adapter;
    }
    return null;
  }

  /// <summary>
  /// Returns the first series holding the group index; when none does, the first series in list
  /// order is returned instead of null.
  /// </summary>
  internal ChartConverter.SeriesAdapter FindSeriesByGroup(int groupIndex)
  {
    int count = this.series.GetCount();
    for (int index = 0; index < count; ++index)
    {
      ChartConverter.SeriesAdapter adapter = this.series.GetItem(index);
      if (adapter.ContainsGroup(groupIndex))
        return adapter;
    }
    return this.series.GetItem(0);
  }

  internal bool IsPlaceholderShape(ShapeFactory.ShapeImpl shapeImpl)
  {
    return ReferenceEquals(shapeImpl, this.worksheetShape) || ReferenceEquals(shapeImpl, this.chartShape) || ReferenceEquals(shapeImpl, this.chartPlaceholderShape);
  }

  /// <summary>
  /// Returns the chart-sheet shape when chart is true and a zero-size worksheet rectangle
  /// otherwise. Each is built once and reused, and the second one goes into the workbook of the
  /// first, so both share a workbook.
  /// </summary>
  internal ShapeFactory.ShapeImpl GetPlaceholderShape(bool chart)
  {
    bool hasChartShape = this.chartShape != null;
    bool hasWorksheetShape = this.worksheetShape != null;
    if (chart)
    {
      if (!hasChartShape)
      {
        IWorkbook workbook;
        if (!hasWorksheetShape)
          workbook = Factory.GetWorkbook();
        else
          workbook = this.worksheetShape.Workbook;
        // A new chart sheet holds the placeholder; its own shape, not the rectangle, is what gets
        // returned.
        ChartImpl chartModel = workbook.ChartSheets.Add().Chart as ChartImpl;
        // The rectangle is kept in chartPlaceholderShape so IsPlaceholderShape can recognise it as
        // well as the returned chart shape.
        this.chartPlaceholderShape = chartModel.Shapes.AddShape(AutoShapeType.Rectangle, 0.0, 0.0, 1.0, 1.0) as ShapeFactory.ShapeImpl;
        this.InitializePlaceholder(this.chartPlaceholderShape);
        // The anchor is set to bounds 0,0 to 1,1 after styling, matching the size given to
        // AddShape.
        this.chartPlaceholderShape.GetClientAnchor().SetBounds(0.0, 0.0, 1.0, 1.0);
        GridRect bounds = default(GridRect);
        // An empty GridRect is passed by reference to reset the user-shape layout for the new
        // placeholder.
        chartModel.ResetUserShapeLayout(ref bounds);
        this.chartShape = chartModel.GetShape();
      }
      return this.chartShape;
    }
    if (!hasWorksheetShape)
    {
      IWorkbook workbook;
      if (!hasChartShape)
        workbook = Factory.GetWorkbook();
      else
        workbook = this.chartShape.Workbook;
      // Always goes on the first worksheet, with zero width and height.
      this.worksheetShape = workbook.Worksheets[0].Shapes.AddShape(AutoShapeType.Rectangle, 0.0, 0.0, 0.0, 0.0) as ShapeFactory.ShapeImpl;
      this.InitializePlaceholder(this.worksheetShape);
    }
    return this.worksheetShape;
  }

  /// <summary>
  /// ClearStyle runs first so that the notice text, black outline and white fill are applied to a
  /// clean format rather than merged with earlier formatting.
  /// </summary>
  private void InitializePlaceholder(ShapeFactory.ShapeImpl shapeImpl)
  {
    shapeImpl.ClearStyle();
    // The notice text shown in place of the chart; a newline pair separates its two sentences.
    shapeImpl.TextFrame.Characters.Text = "This chart isn't available in your version of Excel.\n\nEditing this shape or saving this workbook into a different file format will permanently break the chart.";
    ShapeProperty.ShapePropertyList properties = shapeImpl.Properties;
    LineFormatImpl line = properties.GetLine();
    ShapeFill fill = properties.GetFill();
    // A solid black outline and a solid white fill (fill mode 1 = solid).
    line.GetFill().SetSolid(ThemeColor.PresetColor.Black);
    fill.SetSolid(ThemeColor.PresetColor.White);
  }

  /// <summary>
  /// Each call makes the new axis current and appends it, so FindAxis returns the earliest axis
  /// with a given id. Only category and value axes are counted; axes of other types are stored but
  /// change neither counter.
  /// </summary>
  internal ChartConverter.AxisAdapter AddAxis(ChartAxis axis)
  {
    this.currentAxis = new ChartConverter.AxisAdapter(this, axis);
    switch (axis.Type)
    {
      case AxisType.Category:
        ++this.categoryAxisCount;
        break;
      case AxisType.Value:
        ++this.valueAxisCount;
        break;
    }
    this.axes.Add(this.currentAxis);
    return this.currentAxis;
  }

  /// <summary>
  /// Area, Bar and Line groups go to the standard list and Scatter to the scatter list; every kind,
  /// listed or not, is appended to series.
  /// </summary>
  internal ChartConverter.SeriesAdapter AddSeries(ChartGroup plot)
  {
    ChartConverter.SeriesAdapter adapter = new ChartConverter.SeriesAdapter(this, plot);
    switch (plot.GetPlotKind())
    {
      case ChartGroupType.Area:
      case ChartGroupType.Bar:
      case ChartGroupType.Line:
        if (this.standardSeries == null)
          this.standardSeries = new FastList<ChartConverter.SeriesAdapter>();
        this.standardSeries.Add(adapter);
        break;
      case ChartGroupType.Scatter:
        if (this.scatterSeries == null)
          this.scatterSeries = new FastList<ChartConverter.SeriesAdapter>();
        this.scatterSeries.Add(adapter);
        break;
    }
    this.series.Add(adapter);
    return adapter;
  }

  internal void SetChartIndex(short index) => this.chartIndex = index;

  /// <summary>
  /// Order matters: ResolveAxes sets each axis's title overlay before axes apply, and axes are
  /// applied before series so point settings land on finished axes.
  /// </summary>
  internal void Complete(StyleElementReader reader)
  {
    int seriesCount = this.series.GetCount();
    // With no series the reader is marked unsupported, but the method goes on; only the axis loop
    // then does work.
    if (seriesCount < 1)
      reader.MarkUnsupported();
    int lastAxisGroup = -1;
    for (int index = 0; index < seriesCount; ++index)
    {
      ChartConverter.SeriesAdapter adapter = this.series.GetItem(index);
      // After this, a series whose group indices matched an axis takes the group of its first
      // matched axis, and lastAxisGroup keeps the value of the last such series.
      adapter.ResolveAxes();
      if (adapter.HasAxes())
      {
        int axisGroup = adapter.GetPrimaryAxis().GetAxisGroup();
        adapter.GetSource().SetAxisGroup(axisGroup);
        lastAxisGroup = axisGroup;
      }
    }
    // The group is 1 when the last resolved series used group 0, and 0 otherwise. For example,
    // last group 0 gives 1, while no resolved series (-1) or last group 1 gives 0.
    int defaultAxisGroup = lastAxisGroup == 0 ? 1 : 0;
    for (int index = 0; index < seriesCount; ++index)
    {
      ChartConverter.SeriesAdapter adapter = this.series.GetItem(index);
      // Only series with no group indices get the default; a series with indices that matched no
      // axis keeps its group unchanged.
      if (!adapter.HasGroupIndices())
        adapter.GetSource().SetAxisGroup(defaultAxisGroup);
    }
    int axisCount = this.axes.GetCount();
    for (int index = 0; index < axisCount; ++index)
      this.axes.GetItem(index).Apply();
    for (int index = 0; index < seriesCount; ++index)
      this.series.GetItem(index).Apply();
  }

  /// <summary>
  /// Has no effect outside an axis, that is before the first AddAxis or after EndAxis.
  /// </summary>
  internal void MarkAxisTitleExplicit()
  {
    if (this.currentAxis == null)
      return;
    this.currentAxis.MarkTitleExplicit();
  }

  /// <summary>
  /// Linear search by the id set through SetId; the first match wins and null means no axis has
  /// that id.
  /// </summary>
  internal ChartConverter.AxisAdapter FindAxis(int id)
  {
    int count = this.axes.GetCount();
    for (int index = 0; index < count; ++index)
    {
      ChartConverter.AxisAdapter axis = this.axes.GetItem(index);
      if (axis.GetId() == id)
        return axis;
    }
    return null;
  }

  /// <summary>
  /// Clears per-chart adapters, counters and series data but leaves placeholder shapes and lists in
  /// place for reuse.
  /// </summary>
  internal void Reset()
  {
    this.axes.RemoveAll();
    this.series.RemoveAll();
    this.currentAxis = null;
    if (this.standardSeries != null)
      this.standardSeries.RemoveAll();
    if (this.scatterSeries != null)
      this.scatterSeries.RemoveAll();
    if (this.seriesDataByFormatIndex != null)
      this.seriesDataByFormatIndex.Clear();
    this.categoryAxisCount = 0;
    this.valueAxisCount = 0;
    this.chartIndex = -1;
  }

  internal ChartConverter()
  {
    this.series = new FastList<ChartConverter.SeriesAdapter>();
    this.axes = new FastList<ChartConverter.AxisAdapter>();
  }

  /// <summary>
  /// Wraps one chart axis and holds crossing, visibility and title-overlay values until Apply; the
  /// flags record which of them were actually set.
  /// </summary>
  internal class AxisAdapter
  {
    private readonly ChartConverter owner;
    private readonly ChartAxis axis;
    private ChartConverter.AxisAdapter.AxisTitleAdapter title;
    private int id;
    /// <summary>
    /// One bit per setter, so Apply writes a value only if its setter ran, even when the value
    /// equals the default.
    /// </summary>
    private ChartConverter.AxisAdapter.AxisFlags flags;
    private AxisCrosses crosses;
    private double crossesAt;
    private bool visible;
    private bool titleOverlay;
    private bool crossBetween;

    internal ChartAxis GetAxis() => this.axis;

    internal int GetAxisGroup() => this.axis.GetAxisGroupIndex();

    internal int GetId() => this.id;

    internal void SetId(int id) => this.id = id;

    internal void SetVisible(bool visible)
    {
      this.visible = visible;
      this.flags |= ChartConverter.AxisAdapter.AxisFlags.Visible;
    }

    internal void SetCrosses(AxisCrosses crossing)
    {
      this.crosses = crossing;
      this.flags |= ChartConverter.AxisAdapter.AxisFlags.Crosses;
    }

    internal void SetCrossesAt(double position)
    {
      this.crossesAt = position;
      this.flags |= ChartConverter.AxisAdapter.AxisFlags.CrossesAt;
    }

    /// <summary>
    /// c:crossBetween of this axis; the crossing axis's options hold it (as the writer reads it).
    /// </summary>
    internal void SetCrossBetween(bool between)
    {
      this.crossBetween = between;
      this.flags |= ChartConverter.AxisAdapter.AxisFlags.CrossBetween;
    }

    internal bool GetTitleOverlay() => this.titleOverlay;

    internal void SetTitleOverlay(bool value) => this.titleOverlay = value;

    internal AxisType GetAxisType() => this.axis.Type;

    internal ChartConverter.AxisAdapter.AxisTitleAdapter CreateTitle(ChartAxis.AxisTitleElement titleElement)
    {
      return this.title = new ChartConverter.AxisAdapter.AxisTitleAdapter(this, titleElement);
    }

    /// <summary>
    /// Crossing and visibility settings apply only to category and value axes; the title is applied
    /// for an axis of any type.
    /// </summary>
    internal void Apply()
    {
      AxisType axisType = this.GetAxisType();
      if (axisType == AxisType.Category || axisType == AxisType.Value)
      {
        // c:crosses and c:crossesAt of this axis tell where the crossing axis meets it: the
        // crossing axis's options hold them (as the writer reads them, as for crossBetween).
        ChartAxis.AxisOptions options = this.axis.GetCrossingAxis().GetOptions();
        // Visibility is the one setting written to this axis itself rather than to the crossing
        // axis's options.
        if ((this.flags & ChartConverter.AxisAdapter.AxisFlags.Visible) != ChartConverter.AxisAdapter.AxisFlags.None)
          this.axis.SetVisible(this.visible);
        if ((this.flags & ChartConverter.AxisAdapter.AxisFlags.CrossesAt) != ChartConverter.AxisAdapter.AxisFlags.None)
          options.SetCrossesAt(this.crossesAt, false);
        if ((this.flags & ChartConverter.AxisAdapter.AxisFlags.Crosses) != ChartConverter.AxisAdapter.AxisFlags.None)
          options.SetCrosses(this.crosses);
        if ((this.flags & ChartConverter.AxisAdapter.AxisFlags.CrossBetween) != ChartConverter.AxisAdapter.AxisFlags.None)
          options.SetCrossBetween(this.crossBetween);
      }
      // No title is applied unless CreateTitle was called for this axis.
      if (this.title == null)
        return;
      this.title.Apply();
    }

    /// <summary>
    /// Marks only the most recently created title, and only while it is still being read.
    /// </summary>
    internal void MarkTitleExplicit()
    {
      if (this.title == null)
        return;
      this.title.MarkExplicit();
    }

    internal void EndAxis()
    {
      this.owner.currentAxis = null;
    }

    internal AxisAdapter(ChartConverter owner, ChartAxis axis)
    {
      this.owner = owner;
      this.axis = axis;
      this.flags = ChartConverter.AxisAdapter.AxisFlags.None;
    }

    /// <summary>
    /// Holds one axis title and decides in Apply whether the overlay from the axis should be
    /// written.
    /// </summary>
    internal class AxisTitleAdapter
    {
      private readonly ChartConverter.AxisAdapter owner;
      private readonly ChartAxis.AxisTitleElement titleElement;
      private ChartConverter.AxisAdapter.AxisTitleAdapter.TitleFlags flags;
      private bool isReading;

      /// <summary>
      /// An explicit title keeps its own overlay; otherwise the overlay comes from the owning axis,
      /// which ResolveAxes set from the last series linked to that axis.
      /// </summary>
      internal void Apply()
      {
        if ((this.flags & ChartConverter.AxisAdapter.AxisTitleAdapter.TitleFlags.Explicit) != ChartConverter.AxisAdapter.AxisTitleAdapter.TitleFlags.None)
          return;
        this.titleElement.GetFormat().SetOverlay(this.owner.GetTitleOverlay());
      }

      /// <summary>
      /// Once EndReading has run, this call is ignored, so only marks made during reading count.
      /// </summary>
      internal void MarkExplicit()
      {
        if (!this.isReading)
          return;
        this.flags |= ChartConverter.AxisAdapter.AxisTitleAdapter.TitleFlags.Explicit;
      }

      internal void EndReading() => this.isReading = false;

      internal AxisTitleAdapter(ChartConverter.AxisAdapter owner, ChartAxis.AxisTitleElement titleElement)
      {
        this.owner = owner;
        this.titleElement = titleElement;
        this.flags = ChartConverter.AxisAdapter.AxisTitleAdapter.TitleFlags.None;
        this.isReading = true;
      }

      [System.Flags]
      private enum TitleFlags
      {
        None = 0,
        Explicit = 1,
      }
    }

    [System.Flags]
    private enum AxisFlags
    {
      None = 0,
      Crosses = 1,
      CrossesAt = 2,
      Visible = 4,
      CrossBetween = 8,
    }
  }

  /// <summary>
  /// Wraps one chart group with its data points, the group indices gathered from them, and the axes
  /// those indices resolve to.
  /// </summary>
  internal class SeriesAdapter
  {
    private readonly ChartConverter owner;
    private readonly ChartGroup source;
    private readonly FastList<ChartConverter.SeriesAdapter.DataPointAdapter> points;
    /// <summary>
    /// Not checked for duplicates here; DataPointAdapter.AddGroupIndex filters them before adding.
    /// </summary>
    private readonly FastList<int> groupIndices;
    /// <summary>
    /// Rebuilt by each ResolveAxes; element 0 is the primary axis that decides the series' axis
    /// group.
    /// </summary>
    private readonly FastList<ChartConverter.AxisAdapter> axes;
    private ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties labelProperties;
    private ChartConverter.SeriesAdapter.ShapeFlags flags;
    private BarShape barShape;

    internal FastList<int> GetGroupIndices() => this.groupIndices;

    internal void SetBarShape(BarShape value)
    {
      this.barShape = value;
      this.flags |= ChartConverter.SeriesAdapter.ShapeFlags.BarShape;
    }

    internal ChartGroup GetSource() => this.source;

    /// <summary>
    /// Assumes HasAxes is true; Complete checks it before calling.
    /// </summary>
    internal ChartConverter.AxisAdapter GetPrimaryAxis() => this.axes.GetItem(0);

    /// <summary>
    /// Returns -1 when there are no group indices, which ContainsGroup then fails to match.
    /// </summary>
    internal int GetFirstGroupIndex()
    {
      if (!this.HasGroupIndices())
        return -1;
      return this.groupIndices.GetItem(0);
    }

    internal bool HasGroupIndices() => this.groupIndices.GetCount() > 0;

    internal bool HasAxes() => this.axes.GetCount() > 0;

    internal void AddGroupIndex(int groupIndex) => this.groupIndices.Add(groupIndex);

    internal void ResolveAxes()
    {
      // Cleared first so that running Complete again does not add the same axes twice.
      this.axes.RemoveAll();
      int count = this.groupIndices.GetCount();
      for (int index = 0; index < count; ++index)
      {
        int groupIndex = this.groupIndices.GetItem(index);
        ChartConverter.AxisAdapter axis = this.owner.FindAxis(groupIndex);
        if (axis != null)
        {
          // If several series share an axis, the one resolved last sets its overlay.
          axis.SetTitleOverlay(this.GetSource().IsHorizontal());
          this.axes.Add(axis);
        }
      }
    }

    /// <summary>
    /// Created lazily; DataPointAdapter.Apply reads the field directly, so series without label
    /// settings leave it null.
    /// </summary>
    internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties GetLabelProperties()
    {
      if (this.labelProperties == null)
        this.labelProperties = new ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties();
      return this.labelProperties;
    }

    internal ChartConverter.SeriesAdapter.DataPointAdapter AddPoint(ChartSeries2 chartSeries)
    {
      ChartConverter.SeriesAdapter.DataPointAdapter point = new ChartConverter.SeriesAdapter.DataPointAdapter(this, chartSeries);
      this.points.Add(point);
      return point;
    }

    /// <summary>
    /// Series-level work is done by its points, in the order they were added.
    /// </summary>
    internal void Apply()
    {
      int count = this.points.GetCount();
      for (int index = 0; index < count; ++index)
        this.points.GetItem(index).Apply();
    }

    internal bool ContainsGroup(int id)
    {
      for (int index = 0; index < this.groupIndices.GetCount(); ++index)
      {
        if (this.groupIndices.GetItem(index) == id)
          return true;
      }
      return false;
    }

    internal SeriesAdapter(ChartConverter owner, ChartGroup source)
    {
      this.owner = owner;
      this.source = source;
      this.groupIndices = new FastList<int>();
      this.axes = new FastList<ChartConverter.AxisAdapter>();
      this.points = new FastList<ChartConverter.SeriesAdapter.DataPointAdapter>();
      this.flags = ChartConverter.SeriesAdapter.ShapeFlags.None;
    }

    /// <summary>
    /// Wraps one chart series within a group; in Apply it takes its settings from the parent series
    /// and writes its labels.
    /// </summary>
    internal class DataPointAdapter
    {
      private readonly ChartConverter.SeriesAdapter series;
      private readonly ChartSeries2 chartSeries;
      private ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter labelGroup;
      private ChartConverter.SeriesAdapter.ShapeFlags flags;
      private BarShape barShape;

      internal void SetBarShape(BarShape value)
      {
        this.barShape = value;
        this.flags |= ChartConverter.SeriesAdapter.ShapeFlags.BarShape;
      }

      internal ChartConverter.SeriesAdapter GetSeries() => this.series;

      /// <summary>
      /// Skips indices the series already holds, so each group index appears once per series.
      /// </summary>
      internal void AddGroupIndex(int groupIndex)
      {
        if (this.series.ContainsGroup(groupIndex))
          return;
        this.series.AddGroupIndex(groupIndex);
      }

      internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter CreateLabelGroup()
      {
        this.labelGroup = new ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter(this);
        return this.labelGroup;
      }

      internal void Apply()
      {
        ChartConverter.SeriesAdapter.ShapeFlags seriesFlags = this.series.flags;
        // The series bar shape is copied only if the series set one and this point did not set its
        // own.
        if (seriesFlags != ChartConverter.SeriesAdapter.ShapeFlags.None && (this.flags & ChartConverter.SeriesAdapter.ShapeFlags.BarShape) == ChartConverter.SeriesAdapter.ShapeFlags.None && (seriesFlags & ChartConverter.SeriesAdapter.ShapeFlags.BarShape) != ChartConverter.SeriesAdapter.ShapeFlags.None)
          this.chartSeries.GetStyle().GetBarShape().SetShape(this.series.barShape);
        // A label group takes precedence; series-level label properties are used only when the
        // point has no group.
        if (this.labelGroup != null)
        {
          this.labelGroup.Apply();
        }
        else
        {
          ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties seriesLabelProperties = this.series.labelProperties;
          if (seriesLabelProperties == null || !seriesLabelProperties.IsShowOptionsDefined())
            return;
          // With series show options defined, series-scope labels are made visible; number format,
          // text and geometry are not copied here.
          this.chartSeries.GetPoints().EnsureLabels(DataLabelScope.Series).SetVisible(true);
        }
      }

      internal DataPointAdapter(ChartConverter.SeriesAdapter series, ChartSeries2 chartSeries)
      {
        this.series = series;
        this.chartSeries = chartSeries;
        this.flags = ChartConverter.SeriesAdapter.ShapeFlags.None;
      }

      /// <summary>
      /// Holds one point's label and what it defined, so it can inherit the rest from its group's
      /// default label.
      /// </summary>
      internal class DataLabelAdapter
      {
        private readonly ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter group;
        private readonly ChartSeries2.SeriesData.DataPoint point;
        private ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties definedProperties;

        internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties GetDefinedProperties() => this.definedProperties;

        /// <summary>
        /// Each property is inherited only if the label left it undefined and the group defined it.
        /// For example, with the label defining text and the group defining text and geometry, only
        /// geometry is copied.
        /// </summary>
        private void Apply(ChartSeries2.DataLabelBase source, ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties groupProperties)
        {
          // A deleted label gets no inherited properties at all.
          if (this.definedProperties.IsDeleted())
            return;
          DataLabelFormat sourceFormat = source.GetFormat();
          DataLabelFormat targetFormat = this.point.GetLabel().GetFormat();
          // The five show flags move together as one property.
          if (!this.definedProperties.IsShowOptionsDefined() && groupProperties.IsShowOptionsDefined())
          {
            targetFormat.ShowLegendKey = sourceFormat.ShowLegendKey;
            targetFormat.ShowValue = sourceFormat.ShowValue;
            targetFormat.ShowCategoryName = sourceFormat.ShowCategoryName;
            // No series-name flag: DataLabelFormat skips showSerName when it reads (V1 keeps none).
            targetFormat.ShowPercentage = sourceFormat.ShowPercentage;
            targetFormat.ShowBubbleSize = sourceFormat.ShowBubbleSize;
          }
          if (!this.definedProperties.IsNumberFormatDefined() && groupProperties.IsNumberFormatDefined())
            targetFormat.Series.SetNumberFormat(sourceFormat.Series.GetNumberFormat());
          // Text is read from the source label and passed through true before SetTextCore writes
          // it.
          if (!this.definedProperties.IsTextDefined() && groupProperties.IsTextDefined())
            this.point.GetLabel().SetTextCore(source.GetText(true));
          if (this.definedProperties.IsGeometryDefined() || !groupProperties.IsGeometryDefined())
            return;
          targetFormat.GetGeometry().CopyFrom(sourceFormat.GetGeometry());
        }

        internal DataLabelAdapter(ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelGroupAdapter group, ChartSeries2.SeriesData.DataPoint point)
        {
          this.group = group;
          this.point = point;
          this.definedProperties = new ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties();
        }

        /// <summary>
        /// Groups the labels of one point and holds the properties the group defined, which serve
        /// as the inheritance source.
        /// </summary>
        internal class LabelGroupAdapter
        {
          private readonly ChartConverter.SeriesAdapter.DataPointAdapter owner;
          private readonly FastList<ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter> labels;
          private ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties definedProperties;

          internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties GetDefinedProperties() => this.definedProperties;

          internal ChartConverter.SeriesAdapter.DataPointAdapter GetOwner() => this.owner;

          internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter AddLabel(ChartSeries2.SeriesData.DataPoint point)
          {
            ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter label = new ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter(this, point);
            this.labels.Add(label);
            return label;
          }

          internal void Apply()
          {
            // Nothing is inherited if the group defined nothing or was deleted.
            if (!this.definedProperties.IsAnyDefined() || this.definedProperties.IsDeleted())
              return;
            // The series' default labels supply the values; without them no label is changed.
            ChartSeries2.DataLabelBase defaultLabel = this.owner.chartSeries.GetPoints().GetDefaultLabels();
            if (defaultLabel == null)
              return;
            int count = this.labels.GetCount();
            for (int index = 0; index < count; ++index)
              this.labels.GetItem(index).Apply(defaultLabel, this.definedProperties);
          }

          internal LabelGroupAdapter(ChartConverter.SeriesAdapter.DataPointAdapter owner)
          {
            this.owner = owner;
            this.labels = new FastList<ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter>();
            this.definedProperties = new ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties();
          }
        }

        /// <summary>
        /// Bit set of label properties that were given explicitly. Each setter adds its bit
        /// whatever its argument is, and nothing clears a bit, so a property once defined stays
        /// defined.
        /// </summary>
        internal class DefinedProperties
        {
          private ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty flags;

          internal ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty GetFlags() => this.flags;

          internal bool IsAnyDefined() => this.flags != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal bool IsDeleted() => (this.flags & ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Deleted) != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal void SetDeleted(bool defined)
          {
            this.flags |= ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Deleted;
          }

          internal bool IsShowOptionsDefined() => (this.flags & ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.ShowOptions) != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal void SetShowOptionsDefined(bool defined)
          {
            this.flags |= ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.ShowOptions;
          }

          internal bool IsNumberFormatDefined() => (this.flags & ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.NumberFormat) != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal void SetNumberFormatDefined(bool defined)
          {
            this.flags |= ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.NumberFormat;
          }

          internal bool IsTextDefined() => (this.flags & ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Text) != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal void SetTextDefined(bool defined)
          {
            this.flags |= ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Text;
          }

          internal bool IsGeometryDefined() => (this.flags & ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Geometry) != ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;

          internal void SetGeometryDefined(bool defined)
          {
            this.flags |= ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.Geometry;
          }

          internal DefinedProperties() => this.flags = ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.LabelProperty.None;
        }

        /// <summary>
        /// Distinct bits so several properties combine in one value; None means nothing was
        /// defined.
        /// </summary>
        [System.Flags]
        internal enum LabelProperty
        {
          None = 0,
          Deleted = 1,
          ShowOptions = 2,
          NumberFormat = 4,
          Geometry = 8,
          Text = 16,
        }
      }
    }

    /// <summary>
    /// BarShape is the only shape setting tracked, for series and points alike.
    /// </summary>
    [System.Flags]
    private enum ShapeFlags
    {
      None = 0,
      BarShape = 1,
    }
  }
}
