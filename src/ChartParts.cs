internal class DateAxisScale
{
  private ChartAxis axis;

  private DateSerial endDate;

  private DateSerial startDate;

  private ChartSeries.ChartCache categoryData;

  private SpreadsheetGear.Charts.TimeUnit baseUnit;

  private double minimum;

  private double maximum;

  private int unitCount;

  private int pointCount;

  private bool date1904;

  private SpreadsheetGear.Charts.TimeUnit stepUnit;

  private double stepOrigin;

  private double stepIndex;

  private double stepScale;

  private double stepSize;

  internal DateAxisScale() => this.endDate = new DateSerial();

  internal ChartAxis.AxisOptions GetAxisOptions() => this.axis.GetOptions();

  internal SpreadsheetGear.Charts.TimeUnit GetBaseUnit() => this.baseUnit;

  internal int 쎒() => this.unitCount + 1;

  /// <summary>
  /// Copies every field, including the date holders by reference, so the two instances share
  /// startDate and endDate.
  /// </summary>
  internal void CopyFrom(DateAxisScale A_0)
  {
    this.axis = A_0.axis;
    this.endDate = A_0.endDate;
    this.startDate = A_0.startDate;
    this.categoryData = A_0.categoryData;
    this.baseUnit = A_0.baseUnit;
    this.minimum = A_0.minimum;
    this.maximum = A_0.maximum;
    this.unitCount = A_0.unitCount;
    this.pointCount = A_0.pointCount;
    this.date1904 = A_0.date1904;
    this.stepUnit = A_0.stepUnit;
    this.stepOrigin = A_0.stepOrigin;
    this.stepIndex = A_0.stepIndex;
    this.stepScale = A_0.stepScale;
    this.stepSize = A_0.stepSize;
  }

  internal ChartSeries.ChartCache GetCategoryData() => this.categoryData;

  internal int GetDataCount() => this.GetCategoryData().Count();

  internal bool IsSequence() => this.GetCategoryData().IsSequence();

  internal double GetMaximum() => this.maximum;

  internal double GetMinimum() => this.minimum;

  internal void 뽔(SortKey2 A_0)
  {
    if (!this.IsValidPoint(A_0.GetPrimaryKind()))
      return;
    double a = A_0.GetPrimaryB();
    int b = this.GetUnitIndex(a);
    A_0.SetPrimaryA((double) b);
  }

  internal int GetUnitIndex(double A_0) => this.CountUnits(this.minimum, A_0);

  /// <summary>
  /// Maps a serial to a unit position along the axis; a zero-width range maps everything to 0.
  /// </summary>
  internal double ToUnitPosition(double A_0)
  {
    double d = System.Math.Abs(this.maximum - this.minimum);
    double num = d > 0.0 ? (A_0 - this.minimum) / d : 0.0;
    return num * (double) this.unitCount;
  }

  internal double GetNumber(int A_0, out PointValueState A_1) => this.categoryData.GetNumber(A_0, out A_1);

  internal void GetRange(int A_0, out double A_1, out double A_2)
  {
    A_1 = this.minimum;
    A_2 = this.maximum;
  }

  /// <summary>
  /// Returns the serial reached after A_1 base units from A_0, truncated to the base unit.
  /// </summary>
  internal double AddUnits(double A_0, double A_1)
  {
    this.BeginSteps(this.baseUnit, A_0, (int) A_1);
    double value = this.NextStep();
    return this.TruncateToUnit(this.baseUnit, value);
  }

  /// <summary>
  /// Fills the list with one tick per step from minimum up to maximum inclusive. The loop stops
  /// when the next value does not grow, which ends it once the clamped maximum serial repeats.
  /// </summary>
  internal void FillTicks(FastList<FormulaCore.CalcValue> A_0, SpreadsheetGear.Charts.TimeUnit A_1, int A_2)
  {
    A_0.RemoveAll();
    this.BeginSteps(A_1, this.minimum, A_2);
    double value = this.minimum;
    while (value <= this.maximum)
    {
      FormulaCore.CalcValue tick = new FormulaCore.CalcValue(false);
      tick.SetValue(value);
      A_0.Add(tick);
      double next = this.NextStep();
      if (!(next > value))
        break;
      value = next;
    }
  }

  /// <summary>
  /// Prepares the stepper used by the parameterless overload. stepOrigin subtracts one stepScale
  /// because stepIndex starts at 1, so index 1 maps exactly to the start date. For Years the scale
  /// is 12 months per step and the origin is still counted in months.
  /// </summary>
  internal void BeginSteps(SpreadsheetGear.Charts.TimeUnit A_0, double A_1, int A_2)
  {
    this.startDate.SplitToMillisecond(A_1, this.date1904);
    this.stepSize = A_2;
    this.stepIndex = 1.0;
    this.stepScale = 1.0;
    switch (this.stepUnit = A_0)
    {
      case SpreadsheetGear.Charts.TimeUnit.Days:
      default:
        this.stepOrigin = (double) this.startDate.GetSerialDay() - this.stepScale;
        break;
      case SpreadsheetGear.Charts.TimeUnit.Months:
        this.stepOrigin = (double) GetMonthIndex(ref this.startDate) - this.stepScale;
        break;
      case SpreadsheetGear.Charts.TimeUnit.Years:
        this.stepScale *= 12.0;
        this.stepOrigin = (double) GetMonthIndex(ref this.startDate) - this.stepScale;
        break;
    }
  }

  /// <summary>
  /// Advances the stepper one step and returns the next tick date serial. stepIndex starts at 1 and
  /// grows by stepSize, so the first call yields start plus stepSize units. For months and years
  /// the position is a month count (year*12 + month-1); e.g. start March 2020 as Months with step 2
  /// gives origin 24242 and the first position 1+2+24242 = 24245, which is 2020*12+5, so June 2020.
  /// </summary>
  internal double NextStep()
  {
    this.stepIndex += this.stepSize;
    double value;
    double position = this.stepIndex * this.stepScale + this.stepOrigin;
    int day;
    int year;
    switch (this.stepUnit)
    {
      case SpreadsheetGear.Charts.TimeUnit.Months:
      case SpreadsheetGear.Charts.TimeUnit.Years:
        // The start date's day of month is kept on every step, with a floor of 1.
        day = System.Math.Max(this.startDate.GetDay(), 1);
        int months = (int) System.Math.Round(position);
        int month = months % 12;
        year = months / 12;
        // When the kept day does not exist in the target month the conversion gives a negative
        // value, so the day is lowered until it fits, but never below 28; a start on the 31st
        // steps to the 30th or the 28th/29th in short months.
        for (value = DateSerial.FromDate(year, month + 1, day, this.date1904, true); value < 0.0 && day > 28; value = DateSerial.FromDate(year, month + 1, day, this.date1904, true))
          --day;
        break;
      default:
        value = (double) (int) System.Math.Round(position);
        break;
    }
    // An out-of-range serial is clamped to 2958465 so callers still get a value that compares
    // greater than earlier ticks.
    if (!DateSerial.IsValid(value, this.date1904))
      value = 2958465.0;
    return value;
  }

  /// <summary>
  /// Truncates a serial down to the start of its unit: the same day, the first of the month, or the
  /// first of January.
  /// </summary>
  internal double TruncateToUnit(SpreadsheetGear.Charts.TimeUnit A_0, double A_1)
  {
    this.endDate.SplitToMillisecond(A_1, this.date1904);
    double num;
    switch (A_0)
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
  /// Binds the axis and series data and computes the range. When fewer points are plotted than the
  /// data holds, the range is rebuilt only from valid points among the first pointCount; with none
  /// valid it stays 0..0. Returns false when the range is not a valid date or the axis would have
  /// more than 32760 units.
  /// </summary>
  internal bool Bind(ChartAxis A_0, ChartSeries A_1, int A_2)
  {
    this.axis = A_0;
    this.categoryData = A_1.GetCache();
    this.pointCount = A_2;
    this.date1904 = this.axis.GetChart().GetWorkbook().Date1904;
    double minValue = this.GetCategoryData().GetMinimum();
    double maxValue = this.GetCategoryData().GetMaximum();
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
      // An automatic base unit picks from the data interval in days: below 28 gives days, 28 up to
      // 365 gives months, and 365 or more gives years.
      double interval = this.categoryData.GetMinInterval();
      this.baseUnit = interval >= 28.0 ? (interval >= 365.0 ? SpreadsheetGear.Charts.TimeUnit.Years : SpreadsheetGear.Charts.TimeUnit.Months) : SpreadsheetGear.Charts.TimeUnit.Days;
    }
    else
      this.baseUnit = this.GetAxisOptions().GetBaseUnit();
    return this.SetRange(minValue, maxValue) && this.쎒() <= 32760;
  }

  /// <summary>
  /// Applies manual minimum and maximum where set. If only one end is automatic and the data would
  /// cross the fixed end, the automatic end is pulled onto it so the range never inverts.
  /// </summary>
  internal void ApplyManualRange(double A_0, double A_1)
  {
    ChartAxis.AxisOptions scaling = this.axis.GetOptions();
    bool minAuto = scaling.GetMinimumScaleIsAuto();
    bool maxAuto = scaling.GetMaximumScaleIsAuto();
    double min = minAuto ? A_0 : scaling.GetMinimumScale();
    double max = maxAuto ? A_1 : scaling.GetMaximumScale();
    if (minAuto && !maxAuto && min > max)
      min = max;
    if (maxAuto && !minAuto && max < min)
      max = min;
    this.SetRange(min, max);
    // unitCount is capped so that unitCount + 1 in 빻 cannot overflow int; the maximum is then
    // recomputed from the capped count.
    if (this.unitCount <= 2147483646)
      return;
    this.unitCount = 2147483646;
    this.maximum = this.AddUnits(this.minimum, (double) this.unitCount);
  }

  /// <summary>
  /// Counts whole base units between two serials; it overwrites startDate and endDate as scratch.
  /// </summary>
  private int CountUnits(double A_0, double A_1)
  {
    this.startDate.SplitToMillisecond(A_0, this.date1904);
    this.endDate.SplitToMillisecond(A_1, this.date1904);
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
  /// Months since year zero: year*12 + month - 1, e.g. March 2020 gives 24242.
  /// </summary>
  internal static int GetMonthIndex(ref DateSerial A_0) => A_0.GetYear() * 12 + A_0.GetMonth() - 1;

  /// <summary>
  /// Rejects invalid date serials, swaps nothing but raises a maximum below the minimum to the
  /// minimum, then snaps both ends to the base unit.
  /// </summary>
  private bool SetRange(double A_0, double A_1)
  {
    if (!DateSerial.IsValid(A_0, this.date1904) || !DateSerial.IsValid(A_1, this.date1904))
      return false;
    if (A_1 < A_0)
      A_1 = A_0;
    this.minimum = this.TruncateToUnit(this.baseUnit, A_0);
    this.maximum = this.TruncateToUnit(this.baseUnit, A_1);
    this.unitCount = this.CountUnits(this.minimum, this.maximum);
    return true;
  }

  private bool IsValidPoint(PointValueState A_0) => A_0 == PointValueState.Plotted;
}
internal class ChartFrameFormat : ChartFormat.IFormatSource
{
  private ChartImpl chart;

  private ChartFormat format;

  private FrameOwnerKind kind;

  private FrameMode mode;

  private FrameOptions options;

  ChartImpl ChartFormat.IFormatSource.GetChart() => this.GetOwnerChart();

  ChartFormatParts ChartFormat.IFormatSource.GetParts() => ChartFormatParts.Fill | ChartFormatParts.Line;

  void ChartFormat.IFormatSource.Prepare(ChartFormatParts A_0)
  {
    if ((A_0 & ChartFormatParts.Fill) == 0 || this.GetOwnerKind() != FrameOwnerKind.PlotArea)
      return;
    this.GetOwnerChart().ᾏ();
  }

  void ChartFormat.IFormatSource.GetFillColorDefaults(out SpreadsheetGear.Color A_0, out ChartFillKind A_1)
  {
    A_0 = SpreadsheetGear.SystemColors.Window;
    A_1 = ChartFillKind.Solid;
  }

  void ChartFormat.IFormatSource.GetLineColorDefaults(out SpreadsheetGear.Color A_0, out ChartLinePattern A_1, out ChartLineWeight A_2)
  {
    A_0 = SpreadsheetGear.SystemColors.WindowText;
    A_1 = ChartLinePattern.Solid;
    A_2 = ChartLineWeight.Hairline;
  }

  void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor A_0, out ChartFillKind A_1)
  {
    A_0 = new ThemeColor(ThemeColor.SystemColorKind.Window);
    switch (this.GetOwnerKind())
    {
      case FrameOwnerKind.DataTable:
      case FrameOwnerKind.Legend:
      case FrameOwnerKind.DataLabel:
        A_1 = ChartFillKind.None;
        break;
      case FrameOwnerKind.PlotArea:
        A_1 = !this.GetOwnerChart().GetTypeState().HasAxesIn2D() ? ChartFillKind.None : ChartFillKind.Solid;
        break;
      default:
        A_1 = ChartFillKind.Solid;
        break;
    }
  }

  void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor A_0, out ChartLinePattern A_1, out float A_2)
  {
    A_0 = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
    switch (this.GetOwnerKind())
    {
      case FrameOwnerKind.PlotArea:
      case FrameOwnerKind.DataLabel:
      case FrameOwnerKind.Legend:
        A_1 = ChartLinePattern.None;
        break;
      default:
        A_1 = ChartLinePattern.Solid;
        break;
    }
    A_2 = 0.75f;
  }

  void ChartFormat.IFormatSource.OnChanged(PropertyCategory A_0)
  {
  }

  internal ChartFormat GetFormat() => this.format;

  internal ChartImpl GetOwnerChart() => this.chart;

  internal FrameOwnerKind GetOwnerKind() => this.kind;

  internal bool IsAutoPosition() => (this.options & FrameOptions.AutoPosition) != 0;

  internal bool IsAutoSize() => (this.options & FrameOptions.AutoSize) != 0;

  internal void SetAutoSize(bool A_0)
  {
    if (A_0)
      this.options |= FrameOptions.AutoSize;
    else
      this.options &= ~FrameOptions.AutoSize;
  }

  internal void CopyFrom(ChartFrameFormat A_0)
  {
    this.format.CopyFrom(A_0.format);
    this.mode = A_0.mode;
    this.options = A_0.options;
  }

  internal void Detach()
  {
    this.chart = (ChartImpl) null;
    this.format = (ChartFormat) null;
  }

  internal bool FrameEquals(ChartFrameFormat A_0) => this.options == A_0.options && this.mode == A_0.mode && this.format.FormatEquals(A_0.format);

  internal void ResetToDefaults()
  {
    this.format.ResetToAutomatic();
    this.mode = FrameMode.Regular;
    this.options = FrameOptions.AutoSize | FrameOptions.AutoPosition;
  }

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

  internal void ReadFrame(BiffRecordStream A_0)
  {
    this.mode = (FrameMode) ((BiffStreamBase) A_0).ReadUInt16();
    this.options = (FrameOptions) ((BiffStreamBase) A_0).ReadUInt16();
  }

  internal bool NeedsFrameRecord()
  {
    // The record is needed whenever mode or options differ from the defaults set in 빏; otherwise
    // it depends on the kind and on whether the format still holds its automatic fill and line.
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
  /// Writes nothing when 븹() says the area matches the defaults.
  /// </summary>
  internal void WriteFrame(BiffRecordStream A_0)
  {
    if (!this.NeedsFrameRecord())
      return;
    A_0.BeginRecord(BiffRecordStream.RecordType.Frame);
    ((BiffStreamBase) A_0).WriteUInt16((int) this.mode);
    ((BiffStreamBase) A_0).WriteUInt16((int) this.options);
    A_0.EndRecord();
    A_0.WriteBegin();
    this.format.Write(A_0);
    A_0.WriteEnd();
  }

  internal ChartFrameFormat(ChartImpl A_0, FrameOwnerKind A_1)
  {
    this.chart = A_0;
    this.kind = A_1;
    this.format = new ChartFormat((ChartFormat.IFormatSource) this);
  }
}
internal class ChartLegend : SpreadsheetGear.Charts.ILegend, DataLabelFormat.IDataLabelOptions, ElementLayout.ILayoutHost
{
  private ChartFrameFormat area;
  private ElementLayout layout;
  private DataLabelFormat text;
  private SpreadsheetGear.Charts.LegendPosition position;
  private bool isVertical;
  private bool extraFlag;

  public SpreadsheetGear.IFont Font => this.text.Font;

  public SpreadsheetGear.Charts.IChartFormat Format => (SpreadsheetGear.Charts.IChartFormat) this.GetFormat();

  public double Height
  {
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
    // A legend without an automatic layout position reports Custom rather than its stored
    // position.
    get => !this.GetLayout().IsSpecialCustom ? SpreadsheetGear.Charts.LegendPosition.Custom : this.GetPosition();
    set
    {
      // The chart is prepared before validating the value, and the change is then reported for
      // redraw.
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

  FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool A_0) => this.GetChart().ḥ();

  string DataLabelFormat.IDataLabelOptions.GetAutoText() => (string) null;

  bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool A_0) => false;

  bool DataLabelFormat.IDataLabelOptions.HasManualLayout { get => false; }

  bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation { get => false; }

  void DataLabelFormat.IDataLabelOptions.OnTextChanged()
  {
    this.GetChart().UpdateSeriesData();
    this.NotifyChanged(ChartChangeKind.Legend, ModifyTypeInternal.Layout | ModifyTypeInternal.Render);
  }

  void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord A_0)
  {
  }

  ChartImpl ElementLayout.ILayoutHost.Chart => this.GetChart();

  bool ElementLayout.ILayoutHost.IsXlsLayoutNeeded => true;

  bool ElementLayout.ILayoutHost.IsSizeKnown => true;

  internal ChartFormat GetFormat() => this.area.GetFormat();

  internal ChartImpl GetChart() => this.area.GetOwnerChart();

  internal ChartFrameFormat GetArea() => this.area;

  internal bool IsVertical() => this.isVertical;

  internal ElementLayout GetLayout() => this.layout;

  internal SpreadsheetGear.Charts.LegendPosition GetPosition() => this.position;

  internal DataLabelFormat GetText() => this.text;

  internal void ApplyRunFormat(FontRecord A_0) => this.text.ApplyRunFormat(A_0);

  internal void ResetText() => this.text.ResetText();

  internal void Release(Worksheet A_0)
  {
    this.area.Detach();
    this.layout.Reset();
    this.text.Dispose(A_0);
    this.area = (ChartFrameFormat) null;
    this.text = (DataLabelFormat) null;
    this.layout = (ElementLayout) null;
  }

  internal void UpdateReferences(FormulaCore.FormulaAdjuster A_0) => this.text.UpdateReferences(A_0);

  internal void ActivateSeries() => this.text.ActivateSeries();

  internal void DeactivateSeries() => this.text.DeactivateSeries();

  internal void CopyFrom(ChartLegend A_0, FormulaCore.CopyContext A_1)
  {
    this.position = A_0.position;
    this.extraFlag = A_0.extraFlag;
    this.isVertical = A_0.isVertical;
    this.area.CopyFrom(A_0.area);
    this.layout.CopyFrom(A_0.layout);
    this.text.CopyFrom(A_0.text, A_1);
  }

  internal void SetDefaults()
  {
    this.position = SpreadsheetGear.Charts.LegendPosition.Right;
    this.isVertical = true;
    this.extraFlag = this.area.GetOwnerKind() == FrameOwnerKind.DataTable;
    this.area.ResetToDefaults();
    this.layout.ClearPositionValues();
    this.text.SetDefaults(true);
  }

  internal void ReadXml(StyleElementReader A_0)
  {
    // Child elements of the XML legend; unknown ones and legend entries are skipped so reading
    // stays in step.
    A_0.ReadChildren(new SimpleCallback(() =>
    {
      switch (A_0.LocalName())
      {
        case "extLst":
          ((XmlPartReader) A_0).SkipElement();
          break;
        case "spPr":
          this.GetFormat().ReadShapeProperties(A_0);
          break;
        case "txPr":
          this.text.ReadTextProperties(A_0);
          break;
        case "legendPos":
          string code = ((XmlPartReader) A_0).ReadOptionalStringVal("r");
          SpreadsheetGear.Charts.LegendPosition newPosition = this.ParsePosition(A_0, code, (string) null);
          this.SetPosition(newPosition);
          break;
        case "layout":
          this.GetLayout().ReadLayoutXML(A_0);
          break;
        case "legendEntry":
          ((XmlPartReader) A_0).CheckAttributes();
          ((XmlPartReader) A_0).SkipElement();
          break;
        case "overlay":
          // The XML overlay flag is the inverse of IncludeInLayout.
          this.GetLayout().OverlayFlag = !A_0.ReadFlag();
          break;
        default:
          ((XmlPartReader) A_0).SkipIgnorable();
          break;
      }
    }));
  }

  /// <summary>
  /// Maps the XML position code; an unknown code is reported and falls back to Right. "r" with A_2
  /// "min" also means Corner, the reverse of GetPositionCodes with A_2 set.
  /// </summary>
  private SpreadsheetGear.Charts.LegendPosition ParsePosition(
    StyleElementReader A_0,
    string A_1,
    string A_2)
  {
    SpreadsheetGear.Charts.LegendPosition legendPosition = SpreadsheetGear.Charts.LegendPosition.Right;
    switch (A_1)
    {
      case "b":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Bottom;
        break;
      case "l":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Left;
        break;
      case "r":
        legendPosition = !string.Equals(A_2, "min") ? SpreadsheetGear.Charts.LegendPosition.Right : SpreadsheetGear.Charts.LegendPosition.Corner;
        break;
      case "t":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Top;
        break;
      case "tr":
        legendPosition = SpreadsheetGear.Charts.LegendPosition.Corner;
        break;
      default:
        ((XmlPartReader) A_0).CheckAttribute();
        break;
    }
    return legendPosition;
  }

  private void GetPositionCodes(out string A_0, out string A_1, bool A_2)
  {
    A_1 = "ctr";
    switch (this.position)
    {
      case SpreadsheetGear.Charts.LegendPosition.Left:
        A_0 = "l";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Corner:
        if (A_2)
        {
          A_0 = "r";
          A_1 = "min";
          break;
        }
        A_0 = "tr";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Top:
        A_0 = "t";
        break;
      case SpreadsheetGear.Charts.LegendPosition.Bottom:
        A_0 = "b";
        break;
      default:
        A_0 = "r";
        break;
    }
  }

  internal void WriteXml(XmlPartWriter A_0)
  {
    A_0.WriteStartElement("c", "legend");
    // XML always writes Corner as "tr", since false is passed here.
    this.GetPositionCodes(out string code, out string _, false);
    A_0.WriteValElement("c", "legendPos", code);
    this.GetLayout().WriteLayoutXML(A_0);
    this.GetLayout().SaveOverlayXML(A_0);
    this.GetFormat().WriteShapeProperties(A_0, false);
    this.text.WriteTextProperties(A_0, "txPr", false, false);
    A_0.WriteEndElement();
  }

  /// <summary>
  /// The binary read skips one field after the position; flags carry the vertical bit, the extra
  /// bit and any of three automatic-size bits.
  /// </summary>
  internal void ReadBiff(BiffRecordStream A_0)
  {
    this.GetLayout().ReadInnerAutoXLS(A_0);
    this.position = (SpreadsheetGear.Charts.LegendPosition) ((BiffStreamBase) A_0).ReadByte();
    ((BiffStreamBase) A_0).ReadByte();
    LegendFlags flags = (LegendFlags) ((BiffStreamBase) A_0).ReadUInt16();
    this.isVertical = (flags & LegendFlags.Vertical) != 0;
    this.extraFlag = (flags & LegendFlags.WasDataTable) != 0;
    this.GetLayout().IsSpecialXY = (flags & (LegendFlags.AutoPosition | LegendFlags.AutoPositionX | LegendFlags.AutoPositionY)) != 0;
  }

  internal void WriteBiff(BiffRecordStream A_0)
  {
    A_0.BeginRecord(BiffRecordStream.RecordType.Legend);
    this.GetLayout().WriteInnerValuesXLS(A_0, this.extraFlag);
    A_0.WriteByte((int) this.position);
    A_0.WriteByte(1);
    LegendFlags flags = LegendFlags.Reserved;
    // The vertical bit is written only while the layout also reports its automatic state.
    if (this.isVertical && this.GetLayout().IsSpecialWH)
      flags |= LegendFlags.Vertical;
    if (this.extraFlag)
      flags |= LegendFlags.WasDataTable;
    if (this.GetLayout().IsSpecialXY)
      flags |= LegendFlags.AutoPosition | LegendFlags.AutoPositionX | LegendFlags.AutoPositionY;
    ((BiffStreamBase) A_0).WriteUInt16((int) flags);
    A_0.EndRecord();
    A_0.WriteBegin();
    this.GetLayout().WriteXLS(A_0, this.extraFlag);
    this.text.WriteBiff(A_0);
    this.area.SetAutoSize(this.GetLayout().IsSpecialWH);
    this.area.WriteFrame(A_0);
    A_0.WriteEnd();
  }

  internal void 뽔() => this.GetChart().CheckReadable();

  private void NotifyChanged(ChartChangeKind A_0, ModifyTypeInternal A_1) => this.GetChart().NotifyChanged(A_0, A_1);

  /// <summary>
  /// Left, Right and Corner stack entries vertically; Top and Bottom lay them out horizontally.
  /// Other values keep the previous direction.
  /// </summary>
  private void SetPosition(SpreadsheetGear.Charts.LegendPosition A_0)
  {
    this.position = A_0;
    switch (A_0)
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

  internal ChartLegend(ChartImpl A_0, FrameOwnerKind A_1)
  {
    this.area = new ChartFrameFormat(A_0, A_1);
    this.text = new DataLabelFormat(A_0, (DataLabelFormat.IDataLabelOptions) this);
    this.layout = new ElementLayout((ElementLayout.ILayoutHost) this);
  }

  internal class akv : DataLabelFormat.IDataLabelOptions
  {
    private ChartImpl chart;
    private DataLabelFormat text;
    private bool marked;

    bool DataLabelFormat.IDataLabelOptions.VerticalText { get => false; set { } }

    int DataLabelFormat.IDataLabelOptions.DefaultRotation { get => 0; }

    FontRecord DataLabelFormat.IDataLabelOptions.GetDefaultRunFormat(bool A_0) => this.chart.GetLegend().text.TextRunFormat;

    string DataLabelFormat.IDataLabelOptions.GetAutoText() => (string) null;

    bool DataLabelFormat.IDataLabelOptions.ShouldSerialize(bool A_0) => false;

    bool DataLabelFormat.IDataLabelOptions.HasManualLayout { get => false; }

    bool DataLabelFormat.IDataLabelOptions.AlwaysWriteRotation { get => false; }

    void DataLabelFormat.IDataLabelOptions.OnTextChanged()
    {
    }

    void DataLabelFormat.IDataLabelOptions.SetDefaultRunFormat(FontRecord A_0)
    {
    }

    internal bool IsDeleted() => this.marked;

    internal bool HasText() => this.text != null;

    internal DataLabelFormat GetText() => this.text;

    internal void ApplyRunFormat(FontRecord A_0)
    {
      if (this.text == null)
        return;
      this.text.ApplyRunFormat(A_0);
    }

    internal void 삾(Worksheet A_0) => this.ReleaseText(A_0);

    internal void Release(Worksheet A_0)
    {
      this.ReleaseText(A_0);
      this.chart = (ChartImpl) null;
    }

    internal void UpdateReferences(FormulaCore.FormulaAdjuster A_0)
    {
      if (this.text == null)
        return;
      this.text.UpdateReferences(A_0);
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

    /// <summary>
    /// Copies the source text, creating one if needed, or releases ours when the source has none.
    /// </summary>
    internal void CopyFrom(ChartLegend.akv A_0, FormulaCore.CopyContext A_1)
    {
      DataLabelFormat source = A_0.text;
      if (source != null)
        this.EnsureText(false).CopyFrom(source, A_1);
      else
        this.ReleaseText(this.chart.GetSheet());
      this.marked = A_0.marked;
    }

    internal void Reset()
    {
      this.marked = false;
      this.text = (DataLabelFormat) null;
    }

    /// <summary>
    /// Bit 1 sets the marked flag and bit 2 means a text format follows, which is then created with
    /// defaults.
    /// </summary>
    internal DataLabelFormat ReadBiff(BiffRecordStream A_0)
    {
      ushort num = ((BiffStreamBase) A_0).ReadUInt16();
      this.marked = ((int) num & 1) != 0;
      if (((int) num & 2) != 0)
        this.EnsureText(true);
      return this.text;
    }

    /// <summary>
    /// The flag word mirrors the one read in 븹(屝); the text block is written only when bit 2 is
    /// set.
    /// </summary>
    internal void WriteBiff(BiffRecordStream A_0, int A_1)
    {
      A_0.BeginRecord(BiffRecordStream.RecordType.LegendException);
      ((BiffStreamBase) A_0).WriteUInt16(A_1);
      ushort num = 0;
      if (this.marked)
        num |= (ushort) 1;
      if (this.HasText())
        num |= (ushort) 2;
      ((BiffStreamBase) A_0).WriteUInt16((int) num);
      A_0.EndRecord();
      if (this.HasText())
      {
        A_0.WriteBegin();
        this.text.WriteBiff(A_0);
        A_0.WriteEnd();
      }
    }

    private void ReleaseText(Worksheet A_0)
    {
      if (this.text == null)
        return;
      this.text.Dispose(A_0);
      this.text = (DataLabelFormat) null;
    }

    /// <summary>
    /// Creates the text lazily; A_0 applies defaults only to a newly created one.
    /// </summary>
    private DataLabelFormat EnsureText(bool A_0)
    {
      if (this.text == null)
      {
        this.text = new DataLabelFormat(this.chart, (DataLabelFormat.IDataLabelOptions) this);
        if (A_0)
          this.text.SetDefaults(true);
      }
      return this.text;
    }

    internal akv(ChartImpl A_0) => this.chart = A_0;
  }
}
internal class LinesFormat : SpreadsheetGear.Charts.IDropLines, SpreadsheetGear.Charts.IGridlines, SpreadsheetGear.Charts.IHiLoLines, SpreadsheetGear.Charts.ILeaderLines, SpreadsheetGear.Charts.ISeriesLines, ChartFormat.IFormatSource
{
  private ChartImpl chart;

  private ChartFormat format;

  public SpreadsheetGear.Charts.IChartFormat Format => (SpreadsheetGear.Charts.IChartFormat) this.format;

  ChartImpl ChartFormat.IFormatSource.GetChart() => this.chart;

  ChartFormatParts ChartFormat.IFormatSource.GetParts() => ChartFormatParts.Line;

  void ChartFormat.IFormatSource.Prepare(ChartFormatParts A_0)
  {
  }

  void ChartFormat.IFormatSource.GetFillColorDefaults(out SpreadsheetGear.Color A_0, out ChartFillKind A_1)
  {
    A_0 = SpreadsheetGear.SystemColors.Window;
    A_1 = ChartFillKind.Solid;
  }

  void ChartFormat.IFormatSource.GetLineColorDefaults(out SpreadsheetGear.Color A_0, out ChartLinePattern A_1, out ChartLineWeight A_2)
  {
    A_0 = SpreadsheetGear.SystemColors.WindowText;
    A_1 = ChartLinePattern.Solid;
    A_2 = ChartLineWeight.Hairline;
  }

  void ChartFormat.IFormatSource.GetFillDefaults(out ThemeColor A_0, out ChartFillKind A_1)
  {
    A_0 = (ThemeColor) null;
    A_1 = ChartFillKind.None;
  }

  void ChartFormat.IFormatSource.GetLineDefaults(out ThemeColor A_0, out ChartLinePattern A_1, out float A_2)
  {
    A_0 = new ThemeColor(ThemeColor.SystemColorKind.WindowText);
    A_1 = ChartLinePattern.Solid;
    A_2 = 0.75f;
  }

  void ChartFormat.IFormatSource.OnChanged(PropertyCategory A_0)
  {
  }

  internal ChartFormat GetFormat() => this.format;

  internal void CopyFrom(LinesFormat A_0) => this.format.CopyFrom(A_0.format);

  internal void Dispose()
  {
    this.chart = (ChartImpl) null;
    this.format = (ChartFormat) null;
  }

  internal void Reset() => this.format.ResetToAutomatic();

  /// <summary>
  /// Only the shape properties element is read; other children are skipped.
  /// </summary>
  internal void Read(StyleElementReader A_0)
  {
    A_0.ReadChildren(new SimpleCallback(() =>
    {
      if (A_0.LocalName() == "spPr")
        this.format.ReadShapeProperties(A_0);
      else
        ((XmlPartReader) A_0).SkipIgnorable();
    }));
  }

  internal void Write(XmlPartWriter A_0, string A_1)
  {
    A_0.WriteStartElement("c", A_1);
    this.format.WriteShapeProperties(A_0, false);
    A_0.WriteEndElement();
  }

  internal void WriteBiff(BiffRecordStream A_0) => this.format.WriteLineFormat(A_0);

  internal LinesFormat(ChartImpl A_0)
  {
    this.chart = A_0;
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
  DataTable,
  Legend,
  DataLabel,
}
/// <summary>
/// The frame type word of the binary Frame record.
/// </summary>
internal enum FrameMode
{
  Regular,
}
/// <summary>
/// The option bits of the binary Frame record.
/// </summary>
[System.Flags]
internal enum FrameOptions
{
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
  Vertical = 16,
  WasDataTable = 32,
}
