/// <summary>
/// Computes a date category axis scale and carries frame, legend and line formatting through chart
/// XML and binary records. DateAxisScale binds to an axis and a series cache, truncates the data
/// range to whole days, months or years, and steps through that range with BeginSteps and NextStep
/// to place ticks and turn serials into unit indexes. ChartFrameFormat and LinesFormat serve as
/// format sources that give a ChartFormat its defaults, and ChartFrameFormat decides when a Frame
/// record must be written. ChartLegend combines a frame, a layout and a text format, maps positions
/// to and from XML codes, and writes a Legend record followed by nested layout, text and frame
/// blocks. Its nested akv class holds an optional text format and a marked flag, which it writes as
/// a LegendException record with an index.
/// </summary>
internal class DateAxisScale
{
  /// <summary>
  /// Source of the axis options, and through its chart of the workbook's Date1904 setting read in
  /// Bind.
  /// </summary>
  private ChartAxis axis;

  /// <summary>
  /// Scratch date overwritten by TruncateToUnit and CountUnits; it holds no state between calls.
  /// </summary>
  private DateSerial endDate;

  /// <summary>
  /// Set by BeginSteps and read by NextStep for the day of month. CountUnits also overwrites it, so
  /// a GetUnitIndex call between BeginSteps and NextStep changes the day that stepping keeps.
  /// </summary>
  private DateSerial startDate;

  private ChartSeries.ChartCache categoryData;

  private SpreadsheetGear.Charts.TimeUnit baseUnit;

  /// <summary>
  /// Minimum and maximum are serials already truncated to the base unit by SetRange.
  /// </summary>
  private double minimum;

  private double maximum;

  /// <summary>
  /// Whole base units between minimum and maximum as counted by CountUnits.
  /// </summary>
  private int unitCount;

  /// <summary>
  /// Number of leading points Bind scans when it is smaller than the cache's count.
  /// </summary>
  private int pointCount;

  private bool date1904;

  /// <summary>
  /// Stepping state: a step position is stepIndex × stepScale + stepOrigin, measured in serial days
  /// for Days and in month indexes for Months and Years.
  /// </summary>
  private SpreadsheetGear.Charts.TimeUnit stepUnit;

  private double stepOrigin;

  private double stepIndex;

  private double stepScale;

  private double stepSize;

  internal DateAxisScale() => this.endDate = new DateSerial();

  internal ChartAxis.AxisOptions GetAxisOptions() => this.axis.GetOptions();

  internal SpreadsheetGear.Charts.TimeUnit GetBaseUnit() => this.baseUnit;

  /// <summary>
  /// Slot count, one more than the unit count: a range of one unit (minimum equal to maximum) gives
  /// 1. Bind rejects a scale when this exceeds 32760.
  /// </summary>
  internal int 쎒() => this.unitCount + 1;

  /// <summary>
  /// Copies all fields, including the scratch dates and the stepping state.
  /// </summary>
  internal void CopyFrom(DateAxisScale source)
  {
    this.axis = source.axis;
    this.endDate = source.endDate;
    this.startDate = source.startDate;
    this.categoryData = source.categoryData;
    this.baseUnit = source.baseUnit;
    this.minimum = source.minimum;
    this.maximum = source.maximum;
    this.unitCount = source.unitCount;
    this.pointCount = source.pointCount;
    this.date1904 = source.date1904;
    this.stepUnit = source.stepUnit;
    this.stepOrigin = source.stepOrigin;
    this.stepIndex = source.stepIndex;
    this.stepScale = source.stepScale;
    this.stepSize = source.stepSize;
  }

  internal ChartSeries.ChartCache GetCategoryData() => this.categoryData;

  internal int GetDataCount() => this.GetCategoryData().Count();

  internal bool IsSequence() => this.GetCategoryData().IsSequence();

  internal double GetMaximum() => this.maximum;

  internal double GetMinimum() => this.minimum;

  /// <summary>
  /// Replaces a plotted key's primary A value with the whole-unit index of its primary B serial;
  /// keys in any other state are left unchanged.
  /// </summary>
  internal void 뽔(SortKey2 key)
  {
    if (!this.IsValidPoint(key.GetPrimaryKind()))
      return;
    double a = key.GetPrimaryB();
    // For example, with Months, a minimum of 1 January and a B serial in mid April, the index is
    // 3.
    int b = this.GetUnitIndex(a);
    key.SetPrimaryA((double) b);
  }

  internal int GetUnitIndex(double serial) => this.CountUnits(this.minimum, serial);

  /// <summary>
  /// Linear fraction of the serial range scaled to the unit count, not a calendar count. For
  /// example, minimum 100, maximum 130 and unitCount 30 map serial 115 to 0.5 × 30 = 15.
  /// </summary>
  internal double ToUnitPosition(double serial)
  {
    double d = System.Math.Abs(this.maximum - this.minimum);
    // A zero-width range gives 0 instead of dividing by zero.
    double num = d > 0.0 ? (serial - this.minimum) / d : 0.0;
    return num * (double) this.unitCount;
  }

  internal double GetNumber(int index, out PointValueState state) => this.categoryData.GetNumber(index, out state);

  internal void GetRange(int A_0, out double minimumValue, out double maximumValue)
  {
    minimumValue = this.minimum;
    maximumValue = this.maximum;
  }

  /// <summary>
  /// Returns the serial reached after units base units from serial, truncated to the base unit.
  /// </summary>
  internal double AddUnits(double serial, double units)
  {
    // The cast truncates fractional units. The single NextStep lands units base units past serial;
    // for example, Months from 15 March with 2 units gives 15 May, which the next line truncates
    // to 1 May.
    this.BeginSteps(this.baseUnit, serial, (int) units);
    double value = this.NextStep();
    return this.TruncateToUnit(this.baseUnit, value);
  }

  /// <summary>
  /// Fills ticks with serials from minimum up to and including maximum, step units of unit apart.
  /// The first tick is minimum itself.
  /// </summary>
  internal void FillTicks(FastList<FormulaCore.CalcValue> ticks, SpreadsheetGear.Charts.TimeUnit unit, int step)
  {
    ticks.RemoveAll();
    this.BeginSteps(unit, this.minimum, step);
    double value = this.minimum;
    while (value <= this.maximum)
    {
      FormulaCore.CalcValue tick = new FormulaCore.CalcValue(false);
      tick.SetValue(value);
      ticks.Add(tick);
      double next = this.NextStep();
      // Stops when stepping does not advance, as with a step of 0 or when NextStep returns the
      // same fallback serial again. Either way the loop ends.
      if (!(next > value))
        break;
      value = next;
    }
  }

  /// <summary>
  /// Sets up stepping so that the n-th NextStep returns start plus n × step units. stepIndex starts
  /// at 1 and the origin is the start position less one scale; for example, Days from serial day
  /// 500 with step 7 gives origin 499 and a first position of 8 + 499 = 507.
  /// </summary>
  internal void BeginSteps(SpreadsheetGear.Charts.TimeUnit unit, double start, int step)
  {
    // Splits start into startDate; NextStep later takes the day of month from it.
    this.startDate.SplitToMillisecond(start, this.date1904);
    this.stepSize = step;
    this.stepIndex = 1.0;
    this.stepScale = 1.0;
    switch (this.stepUnit = unit)
    {
      case SpreadsheetGear.Charts.TimeUnit.Days:
      // Units other than Months and Years step like days.
      default:
        this.stepOrigin = (double) this.startDate.GetSerialDay() - this.stepScale;
        break;
      case SpreadsheetGear.Charts.TimeUnit.Months:
        this.stepOrigin = (double) GetMonthIndex(ref this.startDate) - this.stepScale;
        break;
      case SpreadsheetGear.Charts.TimeUnit.Years:
        // Years step in months scaled by 12: a step of 1 from month index M gives 2 × 12 + (M −
        // 12) = M + 12.
        this.stepScale *= 12.0;
        this.stepOrigin = (double) GetMonthIndex(ref this.startDate) - this.stepScale;
        break;
    }
  }

  internal double NextStep()
  {
    // Advances the index by one step and converts the new position back to a serial.
    this.stepIndex += this.stepSize;
    double value;
    double position = this.stepIndex * this.stepScale + this.stepOrigin;
    int day;
    int year;
    switch (this.stepUnit)
    {
      case SpreadsheetGear.Charts.TimeUnit.Months:
      case SpreadsheetGear.Charts.TimeUnit.Years:
        // Keeps the start's day of month; Max guards against a day of 0.
        day = System.Math.Max(this.startDate.GetDay(), 1);
        int months = (int) System.Math.Round(position);
        // Splits the month index back into year and zero-based month. For example, 24253 gives
        // year 2021 and month 1, passed as month 2.
        int month = months % 12;
        year = months / 12;
        // While FromDate gives a negative result for a day past the month's end, the loop steps
        // the day down, but not below 28. Starting from 31 January, February tries 31, 30 and 29
        // in a non-leap year, then takes 28.
        for (value = DateSerial.FromDate(year, month + 1, day, this.date1904, true); value < 0.0 && day > 28; value = DateSerial.FromDate(year, month + 1, day, this.date1904, true))
          --day;
        break;
      default:
        // Day positions are rounded to a whole serial day.
        value = (double) (int) System.Math.Round(position);
        break;
    }
    // A serial outside the valid date range is replaced with a fixed serial. FillTicks stops when
    // this value repeats.
    if (!DateSerial.IsValid(value, this.date1904))
      value = 2958465.0;
    return value;
  }

  /// <summary>
  /// Drops finer parts of serial: Days keeps the serial day without time of day, Months gives the
  /// first of the month and Years gives 1 January. Unknown units act as Days.
  /// </summary>
  internal double TruncateToUnit(SpreadsheetGear.Charts.TimeUnit unit, double serial)
  {
    this.endDate.SplitToMillisecond(serial, this.date1904);
    double num;
    switch (unit)
    {
      case SpreadsheetGear.Charts.TimeUnit.Days:
        num = (double) this.endDate.GetSerialDay();
        break;
      case SpreadsheetGear.Charts.TimeUnit.Months:
        num = DateSerial.FromDate(this.endDate.GetYear(), this.endDate.GetMonth(), 1, this.date1904, true);
        break;
      case SpreadsheetGear.Charts.TimeUnit.Years:
        num = DateSerial.FromDate(this.endDate.GetYear(), 1, 1, this.date1904, true);
        break;
      default:
        num = (double) this.endDate.GetSerialDay();
        break;
    }
    return num;
  }

  /// <summary>
  /// Binds to the axis and the series cache, finds the data range, picks the base unit and then
  /// sets the range. Returns false when the range cannot be set.
  /// </summary>
  internal bool Bind(ChartAxis chartAxis, ChartSeries series, int count)
  {
    this.axis = chartAxis;
    this.categoryData = series.GetCache();
    this.pointCount = count;
    this.date1904 = this.axis.GetChart().GetWorkbook().Date1904;
    double minValue = this.GetCategoryData().GetMinimum();
    double maxValue = this.GetCategoryData().GetMaximum();
    // When fewer points are plotted than the cache holds, the range is taken from the first
    // pointCount points instead of from the cache's minimum and maximum. If none of them is
    // plotted, the range stays 0 to 0.
    if (this.pointCount < this.GetDataCount())
    {
      minValue = 0.0;
      maxValue = 0.0;
      bool found = false;
      for (int index = 0; index < this.pointCount; ++index)
      {
        double value = this.GetNumber(index, out PointValueState status);
        if (this.IsValidPoint(status))
        {
          // The first plotted value seeds both ends; later values only widen them.
          if (found)
          {
            if (value < minValue)
              minValue = value;
            if (value > maxValue)
              maxValue = value;
          }
          else
          {
            minValue = maxValue = value;
            found = true;
          }
        }
      }
    }
    if (this.GetAxisOptions().GetBaseUnitIsAuto())
    {
      // Picks the unit from the smallest gap in days: below 28 gives Days, 28 to below 365 gives
      // Months, and 365 or more gives Years. For example, monthly data whose smallest gap is 28
      // (February) gives Months.
      double interval = this.categoryData.GetMinInterval();
      this.baseUnit = interval >= 28.0 ? (interval >= 365.0 ? SpreadsheetGear.Charts.TimeUnit.Years : SpreadsheetGear.Charts.TimeUnit.Months) : SpreadsheetGear.Charts.TimeUnit.Days;
    }
    else
      this.baseUnit = this.GetAxisOptions().GetBaseUnit();
    // Because of short-circuit evaluation, the 32760 slot limit is checked only after SetRange has
    // succeeded.
    return this.SetRange(minValue, maxValue) && this.쎒() <= 32760;
  }

  internal void ApplyManualRange(double dataMinimum, double dataMaximum)
  {
    // Fixed ends from the axis options replace the data ends wherever the matching auto flag is
    // off.
    ChartAxis.AxisOptions scaling = this.axis.GetOptions();
    bool minAuto = scaling.GetMinimumScaleIsAuto();
    bool maxAuto = scaling.GetMaximumScaleIsAuto();
    double min = minAuto ? dataMinimum : scaling.GetMinimumScale();
    double max = maxAuto ? dataMaximum : scaling.GetMaximumScale();
    // If only the maximum is fixed and it lies below the data minimum, the minimum drops to it;
    // data 100..200 with a fixed maximum of 50 gives 50..50. The next check mirrors this for a
    // fixed minimum.
    if (minAuto && !maxAuto && min > max)
      min = max;
    if (maxAuto && !minAuto && max < min)
      max = min;
    // When either end is not a valid serial, SetRange returns false and the range fields keep
    // their previous values.
    this.SetRange(min, max);
    // Caps the unit count at 2147483646 so the slot count (unit count + 1) still fits in an int.
    // The maximum is then recomputed as that many units past the minimum, keeping the two
    // consistent.
    if (this.unitCount <= 2147483646)
      return;
    this.unitCount = 2147483646;
    this.maximum = this.AddUnits(this.minimum, (double) this.unitCount);
  }

  /// <summary>
  /// Counts calendar units, not elapsed time. For example, Months from November 2020 to February
  /// 2021 gives 24253 − 24250 = 3, and Years from 31 December 2020 to 1 January 2021 gives 1.
  /// </summary>
  private int CountUnits(double start, double end)
  {
    this.startDate.SplitToMillisecond(start, this.date1904);
    this.endDate.SplitToMillisecond(end, this.date1904);
    switch (this.baseUnit)
    {
      case SpreadsheetGear.Charts.TimeUnit.Days:
      default:
        return this.endDate.GetSerialDay() - this.startDate.GetSerialDay();
      case SpreadsheetGear.Charts.TimeUnit.Months:
        return GetMonthIndex(ref this.endDate) - GetMonthIndex(ref this.startDate);
      case SpreadsheetGear.Charts.TimeUnit.Years:
        return this.endDate.GetYear() - this.startDate.GetYear();
    }
  }

  /// <summary>
  /// Zero-based month count, year × 12 + month − 1; for example, March 2021 gives 24254.
  /// </summary>
  internal static int GetMonthIndex(ref DateSerial date) => date.GetYear() * 12 + date.GetMonth() - 1;

  private bool SetRange(double min, double max)
  {
    if (!DateSerial.IsValid(min, this.date1904) || !DateSerial.IsValid(max, this.date1904))
      return false;
    // A reversed range collapses to min.
    if (max < min)
      max = min;
    // Both ends are truncated before counting, so unitCount is always a whole count between unit
    // starts.
    this.minimum = this.TruncateToUnit(this.baseUnit, min);
    this.maximum = this.TruncateToUnit(this.baseUnit, max);
    this.unitCount = this.CountUnits(this.minimum, this.maximum);
    return true;
  }

  /// <summary>
  /// Only points in the Plotted state count for range scanning and key rewriting.
  /// </summary>
  private bool IsValidPoint(PointValueState state) => state == PointValueState.Plotted;
}
/// <summary>
/// Frame formatting of one chart element. It is the format source for its own ChartFormat,
/// supplying defaults chosen by the owner kind, and it stores the mode and option words of the
/// binary Frame record.
/// </summary>
internal class ChartFrameFormat : ChartFormat.IFormatSource
{
  private ChartImpl chart;

  private ChartFormat format;

  /// <summary>
  /// Fixed at construction; CopyFrom does not change it.
  /// </summary>
  private FrameOwnerKind kind;

  private FrameMode mode;

  private FrameOptions options;

  ChartImpl ChartFormat.IFormatSource.GetChart() => this.GetOwnerChart();

  ChartFormatParts ChartFormat.IFormatSource.GetParts() => ChartFormatParts.Fill | ChartFormatParts.Line;

  void ChartFormat.IFormatSource.Prepare(ChartFormatParts parts)
  {
    // Acts only when fill is requested for a plot-area frame; every other case does nothing.
    if ((parts & ChartFormatParts.Fill) == 0 || this.GetOwnerKind() != FrameOwnerKind.PlotArea)
      return;
    this.GetOwnerChart().ᾏ();
  }

  void ChartFormat.IFormatSource.GetFillColorDefaults(out SpreadsheetGear.Color color, out ChartFillKind fillKind)
  {
    // These system-color defaults do not depend on the owner kind, unlike GetFillDefaults and
    // GetLineDefaults.
    color = SpreadsheetGear.SystemColors.Window;
    fillKind = ChartFillKind.Solid;
  }

  void ChartFormat.IFormatSource.GetLineColorDefaults(out SpreadsheetGear.Color color, out ChartLinePattern pattern, out ChartLineWeight weight)
  {
    color = SpreadsheetGear.SystemColors.WindowText;
    pattern = ChartLinePattern.Solid;
    weight = ChartLineWeight.Hairline;
  }

  void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor color, out ChartFillKind fillKind)
  {
    color = new ThemeColor(ThemeColor.SystemColorKind.Window);
    switch (this.GetOwnerKind())
    {
      case FrameOwnerKind.DataTable:
      case FrameOwnerKind.Legend:
      case FrameOwnerKind.DataLabel:
        fillKind = ChartFillKind.None;
        break;
      case FrameOwnerKind.PlotArea:
        // A plot area gets a solid fill only when the chart type state reports axes in 2D.
        fillKind = !this.GetOwnerChart().GetTypeState().HasAxesIn2D() ? ChartFillKind.None : ChartFillKind.Solid;
        break;
      default:
        fillKind = ChartFillKind.Solid;
        break;
    }
  }

  void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor color, out ChartLinePattern pattern, out float width)
  {
    color = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
    switch (this.GetOwnerKind())
    {
      case FrameOwnerKind.PlotArea:
      case FrameOwnerKind.DataLabel:
      case FrameOwnerKind.Legend:
        pattern = ChartLinePattern.None;
        break;
      default:
        pattern = ChartLinePattern.Solid;
        break;
    }
    // The width is 0.75 for every kind, even when the pattern is None.
    width = 0.75f;
  }

  void ChartFormat.IFormatSource.OnChanged(PropertyCategory category)
  {
  }

  internal ChartFormat GetFormat() => this.format;

  internal ChartImpl GetOwnerChart() => this.chart;

  internal FrameOwnerKind GetOwnerKind() => this.kind;

  internal bool IsAutoPosition() => (this.options & FrameOptions.AutoPosition) != 0;

  internal bool IsAutoSize() => (this.options & FrameOptions.AutoSize) != 0;

  internal void SetAutoSize(bool value)
  {
    if (value)
      this.options |= FrameOptions.AutoSize;
    else
      this.options &= ~FrameOptions.AutoSize;
  }

  /// <summary>
  /// Copies the format, mode and options; the chart and owner kind stay those of this frame.
  /// </summary>
  internal void CopyFrom(ChartFrameFormat source)
  {
    this.format.CopyFrom(source.format);
    this.mode = source.mode;
    this.options = source.options;
  }

  /// <summary>
  /// After this, GetFormat and GetOwnerChart return null, and any member that dereferences them
  /// throws NullReferenceException.
  /// </summary>
  internal void Detach()
  {
    this.chart = (ChartImpl) null;
    this.format = (ChartFormat) null;
  }

  /// <summary>
  /// Compares options, mode and format only; the owner kind and chart are not compared.
  /// </summary>
  internal bool FrameEquals(ChartFrameFormat other) => this.options == other.options && this.mode == other.mode && this.format.FormatEquals(other.format);

  /// <summary>
  /// Resets the format to automatic and sets the mode and both auto flags, so NeedsFrameRecord's
  /// first test yields false.
  /// </summary>
  internal void ResetToDefaults()
  {
    this.format.ResetToAutomatic();
    this.mode = FrameMode.Regular;
    this.options = FrameOptions.AutoSize | FrameOptions.AutoPosition;
  }

  /// <summary>
  /// Kinds not listed in the switch are left unchanged.
  /// </summary>
  internal void ApplyKindDefaults()
  {
    switch (this.GetOwnerKind())
    {
      case FrameOwnerKind.ChartArea:
      case FrameOwnerKind.PlotArea:
      case FrameOwnerKind.DataLabel:
        this.format.ClearFillAutomatic();
        this.format.SetNoLine();
        break;
      case FrameOwnerKind.DataTable:
      case FrameOwnerKind.Legend:
        this.format.SetAutomaticDefaults();
        break;
    }
  }

  /// <summary>
  /// Reads mode then options, the order in which WriteFrame writes them.
  /// </summary>
  internal void ReadFrame(BiffRecordStream reader)
  {
    this.mode = (FrameMode) ((BiffStreamBase) reader).ReadUInt16();
    this.options = (FrameOptions) ((BiffStreamBase) reader).ReadUInt16();
  }

  /// <summary>
  /// For example, a default legend frame still needs a record, while a chart-area frame with
  /// default mode and flags and automatic fill and line needs none.
  /// </summary>
  internal bool NeedsFrameRecord()
  {
    bool result = this.mode != 0 || !this.IsAutoPosition() || !this.IsAutoSize();
    if (!result)
    {
      switch (this.GetOwnerKind())
      {
        case FrameOwnerKind.DataTable:
        case FrameOwnerKind.Legend:
          result = true;
          break;
        case FrameOwnerKind.ChartArea:
        case FrameOwnerKind.PlotArea:
        case FrameOwnerKind.DataLabel:
          result = !this.format.IsFillAutomatic() || !this.format.IsLineAutomatic();
          break;
      }
    }
    return result;
  }

  /// <summary>
  /// Writes the Frame record, then a begin/end block holding the format's records. Nothing is
  /// written when no record is needed.
  /// </summary>
  internal void WriteFrame(BiffRecordStream writer)
  {
    if (!this.NeedsFrameRecord())
      return;
    writer.BeginRecord(BiffRecordStream.RecordType.Frame);
    ((BiffStreamBase) writer).WriteUInt16((int) this.mode);
    ((BiffStreamBase) writer).WriteUInt16((int) this.options);
    writer.EndRecord();
    writer.WriteBegin();
    this.format.Write(writer);
    writer.WriteEnd();
  }

  internal ChartFrameFormat(ChartImpl chart, FrameOwnerKind kind)
  {
    this.chart = chart;
    this.kind = kind;
    // The format takes this frame as its source, so its defaults follow the kind passed here.
    this.format = new ChartFormat((ChartFormat.IFormatSource) this);
  }
}
/// <summary>
/// Chart legend that combines a frame format, an element layout and a text format, exposes them
/// through ILegend, and reads and writes them as XML and as a binary Legend record.
/// </summary>
internal class ChartLegend : SpreadsheetGear.Charts.ILegend, DataLabelFormat.IDataLabelOptions, ElementLayout.ILayoutHost
{
  private ChartFrameFormat area;
  private ElementLayout layout;
  private DataLabelFormat text;
  private SpreadsheetGear.Charts.LegendPosition position;
  private bool isVertical;
  /// <summary>
  /// Set by SetDefaults only for a DataTable owner. Read and written as the WasDataTable bit, and
  /// passed to the layout's binary writers.
  /// </summary>
  private bool extraFlag;

  public SpreadsheetGear.IFont Font => this.text.Font;

  public SpreadsheetGear.Charts.IChartFormat Format => (SpreadsheetGear.Charts.IChartFormat) this.GetFormat();

  public double Height
  {
    // Size and offsets live in the layout, not in the legend.
    get => this.GetLayout().Height;
    set => this.GetLayout().Height = value;
  }

  public bool IncludeInLayout
  {
    get => this.GetLayout().IsOverlay;
    set => this.GetLayout().IsOverlay = value;
  }

  public double Left
  {
    get => this.GetLayout().OffsetX;
    set => this.GetLayout().OffsetX = value;
  }

  public SpreadsheetGear.Charts.LegendPosition Position
  {
    // Returns Custom unless the layout's IsSpecialCustom is set. SetPosition sets that flag, so
    // after an assignment the getter returns the stored position.
    get => !this.GetLayout().IsSpecialCustom ? SpreadsheetGear.Charts.LegendPosition.Custom : this.GetPosition();
    set
    {
      // Checks readability, validates, stores, then raises a Legend change with Layout and Render.
      this.뽔();
      ChartHelper.Validate(value);
      this.SetPosition(value);
      this.NotifyChanged(ChartChangeKind.Legend, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
    }
  }

  public double Top
  {
    get => this.GetLayout().OffsetY;
    set => this.GetLayout().OffsetY = value;
  }

  public double Width
  {
    get => this.GetLayout().Width;
    set => this.GetLayout().Width = value;
  }

  bool DataLabelFormat.IDataLabelOptions.VerticalText { get => false; set { } }

  int DataLabelFormat.IDataLabelOptions.DefaultRotation { get => 0; }

  FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool forSerialization) => this.GetChart().ḥ();

  string DataLabelFormat.IDataLabelOptions.GetAutoText() => (string) null;

  bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool keepTextFormatPr) => false;

  bool DataLabelFormat.IDataLabelOptions.HasManualLayout { get => false; }

  bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation { get => false; }

  void DataLabelFormat.IDataLabelOptions.OnTextChanged()
  {
    // Text changes refresh the chart's series data before raising a Legend change.
    this.GetChart().UpdateSeriesData();
    this.NotifyChanged(ChartChangeKind.Legend, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
  }

  void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord format)
  {
  }

  ChartImpl ElementLayout.ILayoutHost.Chart => this.GetChart();

  /// <summary>
  /// The layout host always reports that binary layout is needed and that its size is known.
  /// </summary>
  bool ElementLayout.ILayoutHost.IsXlsLayoutNeeded => true;

  bool ElementLayout.ILayoutHost.IsSizeKnown => true;

  internal ChartFormat GetFormat() => this.area.GetFormat();

  internal ChartImpl GetChart() => this.area.GetOwnerChart();

  internal ChartFrameFormat GetArea() => this.area;

  internal bool IsVertical() => this.isVertical;

  internal ElementLayout GetLayout() => this.layout;

  internal SpreadsheetGear.Charts.LegendPosition GetPosition() => this.position;

  internal DataLabelFormat GetText() => this.text;

  internal void ApplyRunFormat(FontRecord font) => this.text.ApplyRunFormat(font);

  internal void ResetText() => this.text.ResetText();

  /// <summary>
  /// Detaches the frame, resets the layout and disposes the text against the sheet, then drops all
  /// three references. Members that use them then throw NullReferenceException.
  /// </summary>
  internal void Release(Worksheet sheet)
  {
    this.area.Detach();
    this.layout.Reset();
    this.text.Dispose(sheet);
    this.area = (ChartFrameFormat) null;
    this.text = (DataLabelFormat) null;
    this.layout = (ElementLayout) null;
  }

  internal void UpdateReferences(FormulaCore.FormulaAdjuster adjuster) => this.text.UpdateReferences(adjuster);

  internal void ActivateSeries() => this.text.ActivateSeries();

  internal void DeactivateSeries() => this.text.DeactivateSeries();

  /// <summary>
  /// Copies position and the flags directly rather than through SetPosition, so isVertical comes
  /// from the source rather than being recomputed.
  /// </summary>
  internal void CopyFrom(ChartLegend source, FormulaCore.CopyContext context)
  {
    this.position = source.position;
    this.extraFlag = source.extraFlag;
    this.isVertical = source.isVertical;
    this.area.CopyFrom(source.area);
    this.layout.CopyFrom(source.layout);
    this.text.CopyFrom(source.text, context);
  }

  /// <summary>
  /// Defaults to a vertical legend on the right, with the frame, layout positions and text reset.
  /// </summary>
  internal void SetDefaults()
  {
    this.position = SpreadsheetGear.Charts.LegendPosition.Right;
    this.isVertical = true;
    this.extraFlag = this.area.GetOwnerKind() == FrameOwnerKind.DataTable;
    this.area.ResetToDefaults();
    this.layout.ClearPositionValues();
    this.text.SetDefaults(true);
  }

  internal void ReadXml(StyleElementReader reader)
  {
    reader.ReadChildren(new SimpleCallback(() =>
    {
      // Dispatches on each child element name; unknown children go to SkipIgnorable.
      switch (reader.LocalName())
      {
        case "extLst":
          ((XmlPartReader) reader).SkipElement();
          break;
        case "spPr":
          this.GetFormat().ReadShapeProperties(reader);
          break;
        case "txPr":
          this.text.ReadTextProperties(reader);
          break;
        case "legendPos":
          string code = ((XmlPartReader) reader).ReadOptionalStringVal("r");
          // The alignment passed is null, so "r" always becomes Right here.
          SpreadsheetGear.Charts.LegendPosition newPosition = this.ParsePosition(reader, code, (string) null);
          // Unlike ReadBiff, this goes through SetPosition, which also updates isVertical and
          // marks the layout.
          this.SetPosition(newPosition);
          break;
        case "layout":
          this.GetLayout().ReadLayoutXML(reader);
          break;
        case "legendEntry":
          ((XmlPartReader) reader).CheckAttributes();
          ((XmlPartReader) reader).SkipElement();
          break;
        case "overlay":
          // The stored flag is the inverse of the overlay value read.
          this.GetLayout().OverlayFlag = !reader.ReadFlag();
          break;
        default:
          ((XmlPartReader) reader).SkipIgnorable();
          break;
      }
    }));
  }

  /// <summary>
  /// Maps the XML position code; an unknown code is reported and falls back to Right. "r" with alignment
  /// "min" also means Corner, the reverse of GetPositionCodes with cornerAsRight set.
  /// </summary>
  private SpreadsheetGear.Charts.LegendPosition ParsePosition(
    StyleElementReader reader,
    string code,
    string alignment)
  {
    SpreadsheetGear.Charts.LegendPosition legendPosition = SpreadsheetGear.Charts.LegendPosition.Right;
    switch (code)
    {
      case "b":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Bottom;
        break;
      case "l":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Left;
        break;
      case "r":
        legendPosition = !string.Equals(alignment, "min") ? SpreadsheetGear.Charts.LegendPosition.Right : SpreadsheetGear.Charts.LegendPosition.Corner;
        break;
      case "t":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Top;
        break;
      case "tr":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Corner;
        break;
      // An unknown code is passed to CheckAttribute and the result stays Right.
      default:
        ((XmlPartReader) reader).CheckAttribute();
        break;
    }
    return legendPosition;
  }

  /// <summary>
  /// The alignment is "ctr" except for Corner with cornerAsRight, which writes "r" with "min".
  /// Custom and any other value write "r".
  /// </summary>
  private void GetPositionCodes(out string code, out string alignment, bool cornerAsRight)
  {
    alignment = "ctr";
    switch (this.position)
    {
      case SpreadsheetGear.Charts.LegendPosition.Left:
        code = "l";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Corner:
        if (cornerAsRight)
        {
          code = "r";
          alignment = "min";
          break;
        }
        code = "tr";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Top:
        code = "t";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Bottom:
        code = "b";
        break;
      default:
        code = "r";
        break;
    }
  }

  internal void WriteXml(XmlPartWriter writer)
  {
    writer.WriteStartElement("c", "legend");
    // cornerAsRight is false, so Corner is written as "tr"; the alignment is discarded.
    this.GetPositionCodes(out string code, out string _, false);
    writer.WriteValElement("c", "legendPos", code);
    this.GetLayout().WriteLayoutXML(writer);
    this.GetLayout().SaveOverlayXML(writer);
    this.GetFormat().WriteShapeProperties(writer, false);
    this.text.WriteTextProperties(writer, "txPr", false, false);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Field order: layout values, position byte, one ignored byte, flags word. This matches
  /// WriteBiff, which writes 1 for the ignored byte.
  /// </summary>
  internal void ReadBiff(BiffRecordStream reader)
  {
    this.GetLayout().ReadInnerAutoXLS(reader);
    // Stored directly, so isVertical comes from the flags word and the layout's IsSpecialCustom is
    // not touched.
    this.position = (SpreadsheetGear.Charts.LegendPosition) ((BiffStreamBase) reader).ReadByte();
    ((BiffStreamBase) reader).ReadByte();
    LegendFlags flags = (LegendFlags) ((BiffStreamBase) reader).ReadUInt16();
    this.isVertical = (flags & LegendFlags.Vertical) != 0;
    this.extraFlag = (flags & LegendFlags.WasDataTable) != 0;
    // Any one of the three auto-position bits sets IsSpecialXY; WriteBiff writes all three
    // together.
    this.GetLayout().IsSpecialXY = (flags & (LegendFlags.AutoPosition | LegendFlags.AutoPositionX | LegendFlags.AutoPositionY)) != 0;
  }

  /// <summary>
  /// Writes the Legend record, then a block containing layout, text and frame in that order.
  /// </summary>
  internal void WriteBiff(BiffRecordStream writer)
  {
    writer.BeginRecord(BiffRecordStream.RecordType.Legend);
    this.GetLayout().WriteInnerValuesXLS(writer, this.extraFlag);
    writer.WriteByte((int) this.position);
    writer.WriteByte(1);
    LegendFlags flags = LegendFlags.Reserved;
    // Vertical is written only when the layout's IsSpecialWH is also set.
    if (this.isVertical && this.GetLayout().IsSpecialWH)
      flags |= LegendFlags.Vertical;
    if (this.extraFlag)
      flags |= LegendFlags.WasDataTable;
    if (this.GetLayout().IsSpecialXY)
      flags |= LegendFlags.AutoPosition | LegendFlags.AutoPositionX | LegendFlags.AutoPositionY;
    ((BiffStreamBase) writer).WriteUInt16((int) flags);
    writer.EndRecord();
    writer.WriteBegin();
    this.GetLayout().WriteXLS(writer, this.extraFlag);
    this.text.WriteBiff(writer);
    // The frame's AutoSize is made to mirror IsSpecialWH before it is written, which also feeds
    // into NeedsFrameRecord.
    this.area.SetAutoSize(this.GetLayout().IsSpecialWH);
    this.area.WriteFrame(writer);
    writer.WriteEnd();
  }

  /// <summary>
  /// Used by the Position setter before any change.
  /// </summary>
  internal void 뽔() => this.GetChart().CheckReadable();

  private void NotifyChanged(ChartChangeKind change, ModifyTypeInternal flags) => this.GetChart().NotifyChanged(change, flags);

  private void SetPosition(SpreadsheetGear.Charts.LegendPosition value)
  {
    this.position = value;
    // Left, Right and Corner make the legend vertical; Top and Bottom make it horizontal; other
    // values such as Custom leave isVertical unchanged.
    switch (value)
    {
      case SpreadsheetGear.Charts.LegendPosition.Left:
      case SpreadsheetGear.Charts.LegendPosition.Right:
      case SpreadsheetGear.Charts.LegendPosition.Corner:
        this.isVertical = true;
        break;
      case SpreadsheetGear.Charts.LegendPosition.Top:
      case SpreadsheetGear.Charts.LegendPosition.Bottom:
        this.isVertical = false;
        break;
    }
    this.GetLayout().IsSpecialCustom = true;
  }

  internal ChartLegend(ChartImpl chart, FrameOwnerKind kind)
  {
    // The frame is created first because GetChart and ILayoutHost.Chart read the chart through it.
    this.area = new ChartFrameFormat(chart, kind);
    this.text = new DataLabelFormat(chart, (DataLabelFormat.IDataLabelOptions) this);
    this.layout = new ElementLayout((ElementLayout.ILayoutHost) this);
  }

  /// <summary>
  /// Options host for an optional text format tied to a chart, plus a marked flag. The text exists
  /// only after EnsureText, so its members check for null.
  /// </summary>
  internal class akv : DataLabelFormat.IDataLabelOptions
  {
    private ChartImpl chart;
    private DataLabelFormat text;
    private bool marked;

    bool DataLabelFormat.IDataLabelOptions.VerticalText { get => false; set { } }

    int DataLabelFormat.IDataLabelOptions.DefaultRotation { get => 0; }

    /// <summary>
    /// The default run format comes from the chart legend's text, so this text follows the legend's
    /// font.
    /// </summary>
    FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool forSerialization) => this.chart.GetLegend().text.TextRunFormat;

    string DataLabelFormat.IDataLabelOptions.GetAutoText() => (string) null;

    bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool keepTextFormatPr) => false;

    bool DataLabelFormat.IDataLabelOptions.HasManualLayout { get => false; }

    bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation { get => false; }

    void DataLabelFormat.IDataLabelOptions.OnTextChanged()
    {
    }

    void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord format)
    {
    }

    internal bool IsDeleted() => this.marked;

    internal bool HasText() => this.text != null;

    internal DataLabelFormat GetText() => this.text;

    internal void ApplyRunFormat(FontRecord font)
    {
      if (this.text == null)
        return;
      this.text.ApplyRunFormat(font);
    }

    /// <summary>
    /// Releases the text but keeps the chart reference, unlike Release.
    /// </summary>
    internal void 삾(Worksheet sheet) => this.ReleaseText(sheet);

    internal void Release(Worksheet sheet)
    {
      this.ReleaseText(sheet);
      this.chart = (ChartImpl) null;
    }

    internal void UpdateReferences(FormulaCore.FormulaAdjuster adjuster)
    {
      if (this.text == null)
        return;
      this.text.UpdateReferences(adjuster);
    }

    internal void ActivateSeries()
    {
      if (this.text == null)
        return;
      this.text.ActivateSeries();
    }

    internal void DeactivateSeries()
    {
      if (this.text == null)
        return;
      this.text.DeactivateSeries();
    }

    internal void CopyFrom(ChartLegend.akv other, FormulaCore.CopyContext context)
    {
      DataLabelFormat source = other.text;
      // The text is created without defaults because CopyFrom then overwrites it. If other has no
      // text, this one's text is disposed against the chart's sheet.
      if (source != null)
        this.EnsureText(false).CopyFrom(source, context);
      else
        this.ReleaseText(this.chart.GetSheet());
      this.marked = other.marked;
    }

    /// <summary>
    /// Drops the text reference without calling Dispose, unlike ReleaseText.
    /// </summary>
    internal void Reset()
    {
      this.marked = false;
      this.text = (DataLabelFormat) null;
    }

    /// <summary>
    /// Bit 1 sets marked; bit 2 creates the text with defaults if it is missing. Returns the
    /// current text for the caller to fill, or null when none exists.
    /// </summary>
    internal DataLabelFormat ReadBiff(BiffRecordStream reader)
    {
      ushort num = ((BiffStreamBase) reader).ReadUInt16();
      this.marked = ((int) num & 1) != 0;
      if (((int) num & 2) != 0)
        this.EnsureText(true);
      return this.text;
    }

    /// <summary>
    /// The flag word mirrors the one read in 븹(屝); the text block is written only when bit 2 is
    /// set.
    /// </summary>
    internal void WriteBiff(BiffRecordStream writer, int index)
    {
      writer.BeginRecord(BiffRecordStream.RecordType.LegendException);
      ((BiffStreamBase) writer).WriteUInt16(index);
      ushort num = 0;
      if (this.marked)
        num |= (ushort) 1;
      if (this.HasText())
        num |= (ushort) 2;
      ((BiffStreamBase) writer).WriteUInt16((int) num);
      writer.EndRecord();
      if (this.HasText())
      {
        writer.WriteBegin();
        this.text.WriteBiff(writer);
        writer.WriteEnd();
      }
    }

    /// <summary>
    /// Disposes the text against the sheet before dropping it; does nothing when there is no text.
    /// </summary>
    private void ReleaseText(Worksheet sheet)
    {
      if (this.text == null)
        return;
      this.text.Dispose(sheet);
      this.text = (DataLabelFormat) null;
    }

    /// <summary>
    /// Creates the text lazily; applyDefaults applies defaults only to a newly created one.
    /// </summary>
    private DataLabelFormat EnsureText(bool applyDefaults)
    {
      if (this.text == null)
      {
        this.text = new DataLabelFormat(this.chart, (DataLabelFormat.IDataLabelOptions) this);
        if (applyDefaults)
          this.text.SetDefaults(true);
      }
      return this.text;
    }

    /// <summary>
    /// No text is created until it is needed.
    /// </summary>
    internal akv(ChartImpl chart) => this.chart = chart;
  }
}
/// <summary>
/// Line-only format source shared by drop lines, gridlines, high-low lines, leader lines and series
/// lines. It reports only the Line part and defaults to a solid 0.75 window-text line with no fill.
/// </summary>
internal class LinesFormat : SpreadsheetGear.Charts.IDropLines, SpreadsheetGear.Charts.IGridlines, SpreadsheetGear.Charts.IHiLoLines, SpreadsheetGear.Charts.ILeaderLines, SpreadsheetGear.Charts.ISeriesLines, ChartFormat.IFormatSource
{
  private ChartImpl chart;

  private ChartFormat format;

  public SpreadsheetGear.Charts.IChartFormat Format => (SpreadsheetGear.Charts.IChartFormat) this.format;

  ChartImpl ChartFormat.IFormatSource.GetChart() => this.chart;

  ChartFormatParts ChartFormat.IFormatSource.GetParts() => ChartFormatParts.Line;

  void ChartFormat.IFormatSource.Prepare(ChartFormatParts parts)
  {
  }

  void ChartFormat.IFormatSource.GetFillColorDefaults(out SpreadsheetGear.Color color, out ChartFillKind fillKind)
  {
    color = SpreadsheetGear.SystemColors.Window;
    fillKind = ChartFillKind.Solid;
  }

  void ChartFormat.IFormatSource.GetLineColorDefaults(out SpreadsheetGear.Color color, out ChartLinePattern pattern, out ChartLineWeight weight)
  {
    color = SpreadsheetGear.SystemColors.WindowText;
    pattern = ChartLinePattern.Solid;
    weight = ChartLineWeight.Hairline;
  }

  void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor color, out ChartFillKind fillKind)
  {
    // Fill defaults are a null color and no fill, since only lines are formatted.
    color = (ThemeColor) null;
    fillKind = ChartFillKind.None;
  }

  void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor color, out ChartLinePattern pattern, out float width)
  {
    color = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
    pattern = ChartLinePattern.Solid;
    width = 0.75f;
  }

  void ChartFormat.IFormatSource.OnChanged(PropertyCategory category)
  {
  }

  internal ChartFormat GetFormat() => this.format;

  internal void CopyFrom(LinesFormat source) => this.format.CopyFrom(source.format);

  internal void Dispose()
  {
    this.chart = (ChartImpl) null;
    this.format = (ChartFormat) null;
  }

  internal void Reset() => this.format.ResetToAutomatic();

  /// <summary>
  /// Only spPr is read; any other child is skipped.
  /// </summary>
  internal void Read(StyleElementReader reader)
  {
    reader.ReadChildren(new SimpleCallback(() =>
    {
      if (reader.LocalName() == "spPr")
        this.format.ReadShapeProperties(reader);
      else
        ((XmlPartReader) reader).SkipIgnorable();
    }));
  }

  /// <summary>
  /// The caller supplies the element name because one class serves several kinds of line.
  /// </summary>
  internal void Write(XmlPartWriter writer, string elementName)
  {
    writer.WriteStartElement("c", elementName);
    this.format.WriteShapeProperties(writer, false);
    writer.WriteEndElement();
  }

  /// <summary>
  /// The binary form carries only the line format.
  /// </summary>
  internal void WriteBiff(BiffRecordStream writer) => this.format.WriteLineFormat(writer);

  internal LinesFormat(ChartImpl chart)
  {
    this.chart = chart;
    this.format = new ChartFormat((ChartFormat.IFormatSource) this);
  }
}
/// <summary>
/// The element a frame or legend belongs to; legends of kind 삾 keep the extra flag set.
/// </summary>
internal enum FrameOwnerKind
{
  ChartArea,
  PlotArea,
  /// <summary>
  /// A legend owned as DataTable starts with its extra flag set by SetDefaults, which WriteBiff
  /// writes as WasDataTable.
  /// </summary>
  DataTable,
  Legend,
  DataLabel,
}
/// <summary>
/// The frame type word of the binary Frame record.
/// </summary>
internal enum FrameMode
{
  /// <summary>
  /// NeedsFrameRecord treats any mode other than this zero value as needing a Frame record.
  /// </summary>
  Regular,
}
/// <summary>
/// The option bits of the binary Frame record.
/// </summary>
[System.Flags]
internal enum FrameOptions
{
  /// <summary>
  /// ResetToDefaults sets both bits; clearing either makes NeedsFrameRecord return true.
  /// </summary>
  AutoSize = 1,
  AutoPosition = 2,
}
/// <summary>
/// The flag word of the binary Legend record; Reserved is always written.
/// </summary>
[System.Flags]
internal enum LegendFlags
{
  AutoPosition = 1,
  Reserved = 2,
  AutoPositionX = 4,
  AutoPositionY = 8,
  /// <summary>
  /// WriteBiff sets this only when the legend is vertical and the layout's IsSpecialWH is set.
  /// </summary>
  Vertical = 16,
  WasDataTable = 32,
}
