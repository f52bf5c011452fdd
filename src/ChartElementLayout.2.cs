/*
 * Stores a chart element's placement as fractions of the chart area, either automatic or manual,
 * and converts it to and from chart units, a binary record format and the XML manualLayout
 * element. The getters and setters scale the stored fractions by the chart area's size. Setters
 * also clamp the values with Constrain and report each change to the chart through NotifyChanged.
 * Binary reads keep raw integers in a label or plot-area ManualRecord until FinalizeParse turns
 * them into fractions the next time the layout is queried or written as XML. When layoutTarget
 * selects the inner layout, the coordinates live in a nested ChartElementLayout, while the
 * automatic flags and the target stay on the outer one.
 */
using System;
using SpreadsheetGear.Charts;

internal class ChartElementLayout
{
  /// <summary>
  /// Supplies the chart and tells FinalizeParse and WriteRect whether manual values apply.
  /// CreateInner hands the same host to the nested layout.
  /// </summary>
  private ILayoutHost host;

  /// <summary>
  /// Nested layout that holds the coordinates when layoutTarget selects the inner target. It is
  /// created on demand by CreateInner and emptied by ClearInner.
  /// </summary>
  private ChartElementLayout inner;

  /// <summary>
  /// Raw binary data waiting for FinalizeParse. When both records exist, FinalizeParse uses the
  /// label record and ignores the plot-area one. Both are nulled afterwards.
  /// </summary>
  private ManualRecord labelRecord;

  private ManualRecord plotAreaRecord;

  /// <summary>
  /// When the underlying value is 0, Constrain keeps x inside the chart. Any other value leaves x
  /// unclamped. XML "edge" reads as 裷 and "factor" reads as 親.
  /// </summary>
  private sg_뻊 xMode;

  private sg_뻊 yMode;

  private sg_뽽 layoutTarget;

  /// <summary>
  /// x, y, width and height are fractions of the chart area, not chart units. For example, a width
  /// of 0.5 on a chart area 400 wide reads back as 200.
  /// </summary>
  private double x;

  private double y;

  private double width;

  private double height;

  /// <summary>
  /// GetMode reports Automatic only when both automaticPosition and automaticSize are true.
  /// </summary>
  private bool automaticPosition;

  private bool automaticSize;

  /// <summary>
  /// Written to XML inverted, as the overlay element.
  /// </summary>
  private bool includeInLayout;

  internal ChartElementPosition GetMode()
  {
    // Applies any pending binary record first, so the mode reflects data read from a stream.
    this.FinalizeParse();
    if (!this.GetAutomatic())
    {
      return ChartElementPosition.Custom;
    }
    return ChartElementPosition.Automatic;
  }

  internal void SetMode(ChartElementPosition value)
  {
    // Setting the current mode again does nothing and sends no notification.
    if (this.GetMode() != value)
    {
      sg_흃.裷(value);
      // An underlying value of 0 turns both automatic flags on and resets the inner layout. Any
      // other value turns both flags off and keeps the current fractions as the manual values.
      if ((int) value == 0)
      {
        this.SetAutomatic(true);
        this.ClearInner();
      }
      else
      {
        this.SetAutomatic(false);
      }
      this.NotifyChanged((sg_䳑) 9, sg_딀.親 | sg_딀.诃);
    }
  }

  internal double GetHeight()
  {
    this.EnsureLayout();
    // Multiplies by the raw chart height, while SetHeight divides by the safe height of at least
    // 1.
    return this.height * this.GetChartHeight();
  }

  internal void SetHeight(double value)
  {
    this.EnsureLayout();
    // For example, with a chart height of 300, SetHeight(150) stores 0.5. ClearInner then points
    // layoutTarget back at the outer layout, so XML output uses this instance's fractions.
    double chartHeight = this.GetSafeChartHeight();
    this.height = value / chartHeight;
    this.automaticSize = false;
    this.ClearInner();
    this.Constrain();
    this.NotifyChanged((sg_䳑) 10, sg_딀.親);
  }

  internal bool GetIncludeInLayout()
  {
    return this.IsIncludedInLayout();
  }

  internal void SetIncludeInLayout(bool value)
  {
    this.EnsureChart();
    this.SetIncludedInLayout(value);
    this.NotifyChanged((sg_䳑) 9, sg_딀.親 | sg_딀.诃);
  }

  internal double GetX()
  {
    this.EnsureLayout();
    // The chart area's 鍴 value is subtracted here and added back in SetX. For example, with a
    // width of 400, an offset of 10 and x = 0.25, the result is 90.
    return this.x * this.GetChartWidth() - this.GetChartArea().鍴();
  }

  internal void SetX(double value)
  {
    this.EnsureLayout();
    double chartWidth = this.GetSafeChartWidth();
    double offset = this.GetChartArea().鍴();
    // This is the inverse of GetX. With a width of 400 and an offset of 10, SetX(90) gives 90/400
    // + 10/400 = 0.25.
    this.x = value / chartWidth;
    this.x += offset / chartWidth;
    this.automaticPosition = false;
    this.ClearInner();
    this.Constrain();
    this.NotifyChanged((sg_䳑) 10, sg_딀.親);
  }

  internal double GetY()
  {
    this.EnsureLayout();
    return this.y * this.GetChartHeight() - this.GetChartArea().鐧();
  }

  internal void SetY(double value)
  {
    this.EnsureLayout();
    double chartHeight = this.GetSafeChartHeight();
    double offset = this.GetChartArea().鐧();
    // Mirrors SetX, using the chart area's 鐧 offset and its height.
    this.y = value / chartHeight;
    this.y += offset / chartHeight;
    this.automaticPosition = false;
    this.ClearInner();
    this.Constrain();
    this.NotifyChanged((sg_䳑) 10, sg_딀.親);
  }

  internal double GetWidth()
  {
    this.EnsureLayout();
    return this.width * this.GetChartWidth();
  }

  internal void SetWidth(double value)
  {
    this.EnsureLayout();
    double chartWidth = this.GetSafeChartWidth();
    // Values wider than the chart are clamped by Constrain. For example, 500 on a chart 400 wide
    // gives 1.25, which is stored as 1.0.
    this.width = value / chartWidth;
    this.automaticSize = false;
    this.ClearInner();
    this.Constrain();
    this.NotifyChanged((sg_䳑) 10, sg_딀.親);
  }

  internal bool HasLabel()
  {
    return this.labelRecord != null;
  }

  internal bool HasPlotArea()
  {
    return this.plotAreaRecord != null;
  }

  internal bool HasLabelOrPlotArea()
  {
    return this.HasLabel() || this.HasPlotArea();
  }

  internal bool HasInner()
  {
    return this.inner != null;
  }

  internal bool IsIncludedInLayout()
  {
    return this.includeInLayout;
  }

  internal void SetIncludedInLayout(bool value)
  {
    this.includeInLayout = value;
  }

  internal bool GetAutomatic()
  {
    return this.automaticPosition && this.automaticSize;
  }

  internal void SetAutomatic(bool value)
  {
    this.automaticPosition = (this.automaticSize = value);
  }

  internal bool GetAutomaticPosition()
  {
    return this.automaticPosition;
  }

  internal void SetAutomaticPosition(bool value)
  {
    this.automaticPosition = value;
  }

  internal bool GetAutomaticSize()
  {
    return this.automaticSize;
  }

  internal void SetAutomaticSize(bool value)
  {
    this.automaticSize = value;
  }

  internal bool IsDefaultPosition()
  {
    // Exact zero comparison. Clear sets all four fractions to 0.0, so a cleared layout counts as
    // default.
    return this.x == 0.0 && this.y == 0.0;
  }

  internal bool IsDefaultSize()
  {
    return this.width == 0.0 && this.height == 0.0;
  }

  /// <summary>
  /// The inner branches read this.inner without a null check, so a layout that is automatic or
  /// targets inner needs an inner layout before this is called.
  /// </summary>
  internal bool IsDefault()
  {
    // The result is true if either the position check or the size check finds default values.
    bool result = false;
    if (this.GetAutomaticPosition())
    {
      result |= (this.IsDefaultPosition() || this.inner.IsDefaultPosition());
    }
    else if (!this.UseInnerLayoutTarget())
    {
      result |= this.IsDefaultPosition();
    }
    else
    {
      result |= this.inner.IsDefaultPosition();
    }
    if (this.GetAutomaticSize())
    {
      result |= (this.IsDefaultSize() || this.inner.IsDefaultSize());
    }
    else if (!this.UseInnerLayoutTarget())
    {
      result |= this.IsDefaultSize();
    }
    else
    {
      result |= this.inner.IsDefaultSize();
    }
    return result;
  }

  internal bool UseInnerLayoutTarget()
  {
    // 裷 is the value ReadLayoutTarget returns for "inner".
    return this.layoutTarget == sg_뽽.裷;
  }

  internal ChartElementLayout GetInner()
  {
    return this.inner;
  }

  internal double GetHeightInner()
  {
    // The Inner accessors read and write the raw fractions, with no chart scaling, clamping or
    // notification.
    return this.height;
  }

  internal void SetHeightInner(double value)
  {
    this.height = value;
  }

  internal double GetXInner()
  {
    return this.x;
  }

  internal void SetXInner(double value)
  {
    this.x = value;
  }

  internal double GetYInner()
  {
    return this.y;
  }

  internal void SetYInner(double value)
  {
    this.y = value;
  }

  internal double GetWidthInner()
  {
    return this.width;
  }

  internal void SetWidthInner(double value)
  {
    this.width = value;
  }

  internal void Constrain()
  {
    // For example, width 0.3 and x 0.9 with xMode 0 give x = min(0.9, 0.7) = 0.7.
    this.width = Math.Min(this.width, 1.0);
    this.width = Math.Max(this.width, 0.0);
    this.height = Math.Min(this.height, 1.0);
    this.height = Math.Max(this.height, 0.0);
    if ((int) this.xMode == 0)
    {
      this.x = Math.Min(this.x, 1.0 - this.width);
      this.x = Math.Max(this.x, 0.0);
    }
    if ((int) this.yMode == 0)
    {
      this.y = Math.Min(this.y, 1.0 - this.height);
      this.y = Math.Max(this.y, 0.0);
    }
  }

  internal void CopyFrom(ChartElementLayout other)
  {
    // Records and the inner layout are copied into this instance's own objects, which belong to
    // this layout and its host. When other lacks one of them, it is dropped here.
    this.automaticPosition = other.automaticPosition;
    this.automaticSize = other.automaticSize;
    this.includeInLayout = other.includeInLayout;
    this.x = other.x;
    this.y = other.y;
    this.width = other.width;
    this.height = other.height;
    this.xMode = other.xMode;
    this.yMode = other.yMode;
    this.layoutTarget = other.layoutTarget;
    if (other.HasLabel())
    {
      this.GetOrCreateLabel().CopyFrom(other.labelRecord);
    }
    else
    {
      this.labelRecord = null;
    }
    if (other.HasPlotArea())
    {
      this.GetOrCreatePlotArea().CopyFrom(other.plotAreaRecord);
    }
    else
    {
      this.plotAreaRecord = null;
    }
    if (other.HasInner())
    {
      this.CreateInner().CopyFrom(other.inner);
      return;
    }
    this.inner = null;
  }

  internal void ClearPrevious()
  {
    // Drops pending records, the host and the whole inner chain, leaving this layout detached from
    // any chart.
    this.ClearParse();
    this.host = null;
    if (this.HasInner())
    {
      this.inner.ClearPrevious();
      this.inner = null;
    }
  }

  internal void Clear()
  {
    this.labelRecord = null;
    this.plotAreaRecord = null;
    // Resets to fully automatic, included in layout, with zero fractions and the outer target. The
    // host and the inner layout are left untouched.
    this.automaticPosition = (this.automaticSize = (this.includeInLayout = true));
    this.x = (this.y = (this.width = (this.height = 0.0)));
    this.xMode = (this.yMode = (sg_뻊) 0);
    this.layoutTarget = sg_뽽.親;
  }

  internal ChartElementLayout CreateInner()
  {
    if (!this.HasInner())
    {
      // Reuses an existing inner layout; a new one shares this host.
      this.inner = new ChartElementLayout(this.host);
    }
    return this.inner;
  }

  internal void ClearParse()
  {
    this.labelRecord = null;
    this.plotAreaRecord = null;
  }

  internal void FinalizeParse()
  {
    if (this.HasLabelOrPlotArea())
    {
      // The label record wins when both are present.
      ManualRecord record = this.labelRecord ?? this.plotAreaRecord;
      // When the host does not use manual layout, the record's numbers are discarded and the
      // layout becomes automatic.
      if (this.host.UsesManualLayout())
      {
        double chartWidth = this.GetSafeChartWidth();
        double chartHeight = this.GetSafeChartHeight();
        // Records use a 0 to 4000 scale with a 4-unit margin on each side. For example, on a chart
        // 400 wide, left 1000 gives x = 0.25 + 0.01 = 0.26.
        double margin = 4.0;
        double marginX = margin / chartWidth;
        double marginY = margin / chartHeight;
        int left = record.GetLeft();
        int top = record.GetTop();
        int recordWidth = record.GetWidth();
        int recordHeight = record.GetHeight();
        this.x = (double) left / 4000.0 + marginX;
        this.y = (double) top / 4000.0 + marginY;
        sg_컟 sizeMode = record.GetSizeMode();
        // Size mode 親 reads the size in chart units. Any other mode reads it on the 4000 scale
        // minus both margins, so 2000 on a chart 400 wide gives 0.5 - 0.02 = 0.48.
        if (sizeMode != sg_컟.親)
        {
          this.width = (double) recordWidth / 4000.0 - marginX * 2.0;
          this.height = (double) recordHeight / 4000.0 - marginY * 2.0;
        }
        else
        {
          this.width = (double) recordWidth / chartWidth;
          this.height = (double) recordHeight / chartHeight;
        }
        this.Constrain();
      }
      else
      {
        this.SetAutomatic(true);
      }
      // Dropping the records makes later calls skip this conversion.
      this.ClearParse();
    }
    if (this.HasInner())
    {
      // The inner layout is finalized even when this one had no record.
      this.inner.FinalizeParse();
    }
  }

  internal void ReadLabelRecord(xk stream)
  {
    this.GetOrCreateLabel().Read(stream);
  }

  internal void ReadLabelRect(xk stream)
  {
    this.GetOrCreateLabel().ReadRect(stream);
  }

  internal void WriteLabelRect(xk stream)
  {
    // A record that is still pending is written back unchanged. Otherwise the rectangle is rebuilt
    // from the fractions.
    if (this.HasLabel())
    {
      this.labelRecord.WriteRect(stream);
      return;
    }
    this.WriteRect(stream);
  }

  internal void ReadPlotAreaRect(xk stream)
  {
    this.GetOrCreatePlotArea().ReadRect(stream);
  }

  internal void WritePlotAreaRect(xk stream, bool writeEmpty)
  {
    if (this.HasPlotArea())
    {
      this.plotAreaRecord.WriteRect(stream);
      return;
    }
    // writeEmpty takes precedence over the computed rectangle.
    if (writeEmpty)
    {
      stream.鯘(16);
      return;
    }
    this.WriteRect(stream);
  }

  internal void WriteLabelSizeRecord(xk stream, bool writeEmpty)
  {
    if (this.HasLabel())
    {
      this.labelRecord.Write(stream);
      return;
    }
    if (writeEmpty)
    {
      WriteEmptyRecord(stream, sg_컟.謐, sg_컟.詝);
      return;
    }
    sg_컟 sizeMode;
    // Automatic size gives 詝. Manual size gives 親, which FinalizeParse reads as chart units,
    // matching the 親 size unit passed below.
    if (this.GetAutomaticSize())
    {
      sizeMode = sg_컟.詝;
    }
    else
    {
      sizeMode = sg_컟.親;
    }
    // The size is left zero when automatic, but the position is always written.
    this.WriteRecord(stream, sg_컟.诃, sizeMode, sg_쾒.詝, sg_쾒.親, false, true);
  }

  internal void WriteLabelPositionRecord(xk stream, bool writeRect)
  {
    if (this.HasLabel())
    {
      this.labelRecord.Write(stream);
      return;
    }
    if (writeRect)
    {
      this.WriteRecord(stream, sg_컟.詝, sg_컟.詝, sg_쾒.詝, sg_쾒.詝, false, false);
      return;
    }
    WriteEmptyRecord(stream, sg_컟.詝, sg_컟.詝);
  }

  internal void ReadInnerRect(xk stream)
  {
    this.GetOrCreatePlotArea().ReadRect(stream);
  }

  internal void WriteInnerRect(xk stream, bool writeRect)
  {
    if (this.HasPlotArea())
    {
      this.plotAreaRecord.WriteRect(stream);
      return;
    }
    if (writeRect)
    {
      this.WriteRect(stream);
      return;
    }
    // Fixed values written when there is no pending record and writeRect is false.
    stream.馿(-55);
    stream.馿(-79);
    stream.鯘(8);
  }

  internal void WriteInnerRecord(xk stream, bool writeRect)
  {
    if (this.HasLabel())
    {
      this.labelRecord.Write(stream);
      return;
    }
    if (writeRect)
    {
      // Both position and size are skipped when automatic. The position uses the 裷 unit.
      this.WriteRecord(stream, sg_컟.詝, sg_컟.詝, sg_쾒.裷, sg_쾒.詝, true, true);
      return;
    }
    WriteEmptyRecord(stream, sg_컟.詝, sg_컟.詝);
  }

  private void WriteRecord(xk stream, sg_컟 positionMode, sg_컟 sizeMode, sg_쾒 positionUnit, sg_쾒 sizeUnit, bool skipAutomaticPosition, bool skipAutomaticSize)
  {
    // The record is framed by the stream's 裷 and 迵 calls, with the two modes written before the
    // rectangle.
    stream.裷(xk.xl.栖);
    stream.鬥((int) positionMode);
    stream.鬥((int) sizeMode);
    this.WriteRect(stream, positionUnit, sizeUnit, skipAutomaticPosition, skipAutomaticSize, true);
    stream.迵();
  }

  private static void WriteEmptyRecord(xk stream, sg_컟 positionMode, sg_컟 sizeMode)
  {
    // Same framing and modes as WriteRecord, with stream.鯘(16) in place of the rectangle.
    stream.裷(xk.xl.栖);
    stream.鬥((int) positionMode);
    stream.鬥((int) sizeMode);
    stream.鯘(16);
    stream.迵();
  }

  private void WriteRect(xk stream)
  {
    // No parts are skipped and the host is not consulted. Both units use 詝.
    this.WriteRect(stream, sg_쾒.詝, sg_쾒.詝, false, false, false);
  }

  private void WriteRect(xk stream, sg_쾒 positionUnit, sg_쾒 sizeUnit, bool skipAutomaticPosition, bool skipAutomaticSize, bool checkHost)
  {
    int left = 0;
    int top = 0;
    int rectWidth = 0;
    int rectHeight = 0;
    // A part is written when it is not skipped or is not automatic. Otherwise it stays zero.
    bool writePosition = !skipAutomaticPosition || !this.GetAutomaticPosition();
    bool writeSize = !skipAutomaticSize || !this.GetAutomaticSize();
    if (writePosition || writeSize)
    {
      // Only WriteRecord asks the host. When the host refuses, all four values are written as
      // zero.
      if (!checkHost || this.host.WritesManualSize())
      {
        double chartWidth = this.GetSafeChartWidth();
        double chartHeight = this.GetSafeChartHeight();
        double margin = 4.0;
        double marginX = margin / chartWidth;
        double marginY = margin / chartHeight;
        if (writePosition)
        {
          // A nonzero unit writes the position on the 4000 scale minus the margin, clamped at 0.
          // For example, x 0.26 on a chart 400 wide gives 1000. Unit 0 writes x * 1000 with no
          // margin.
          if ((int) positionUnit != 0)
          {
            left = Math.Max(0, (int) ((this.x - marginX) * 4000.0));
            top = Math.Max(0, (int) ((this.y - marginY) * 4000.0));
          }
          else
          {
            left = (int) (this.x * 1000.0);
            top = (int) (this.y * 1000.0);
          }
        }
        if (writeSize)
        {
          // The 4000 scale adds both margins and is capped at 4000, so 0.48 on a chart 400 wide
          // gives 2000. Unit 親 writes chart units.
          if (sizeUnit != sg_쾒.親)
          {
            rectWidth = Math.Min(4000, (int) ((this.width + marginX * 2.0) * 4000.0));
            rectHeight = Math.Min(4000, (int) ((this.height + marginY * 2.0) * 4000.0));
          }
          else
          {
            rectWidth = (int) (this.width * chartWidth);
            rectHeight = (int) (this.height * chartHeight);
          }
        }
      }
    }
    // Written in the same order that ManualRecord reads and writes: left, top, width, height.
    stream.馿(left);
    stream.馿(top);
    stream.馿(rectWidth);
    stream.馿(rectHeight);
  }

  internal void ReadXml(StyleElementReader reader)
  {
    reader.親(new sg_좘(() =>
    {
      // Only manualLayout children change the layout. extLst and other elements go to the reader's
      // own handlers.
      switch (reader.鲋())
      {
      case "manualLayout":
        this.ReadManualLayout(reader);
        return;
      case "extLst":
        reader.ꀊ();
        return;
      default:
        reader.aow();
        return;
      }
    }));
  }

  internal void WriteXml(sg_냒 writer)
  {
    this.FinalizeParse();
    // Nothing is written when fully automatic. A layout with manual size but automatic position
    // still gets a manualLayout with only w and h.
    if (!this.GetAutomatic())
    {
      writer.诃("c", "layout");
      this.WriteManualLayout(writer);
      writer.跜();
    }
  }

  internal void WriteXmlOverlay(sg_냒 writer)
  {
    // overlay is true when the element is excluded from layout.
    writer.親("c", "overlay", !this.IsIncludedInLayout());
  }

  private void ReadManualLayout(StyleElementReader reader)
  {
    // Starts as this layout and switches to the inner one when layoutTarget selects it.
    ChartElementLayout target = this;
    // Defaults for values missing from the XML. An absent xMode or yMode reads as 親, which
    // WriteMode omits.
    sg_뻊 readYMode = sg_뻊.親;
    sg_뻊 readXMode = sg_뻊.親;
    double readX = 0.0;
    double readY = 0.0;
    double readWidth = 0.0;
    double readHeight = 0.0;
    reader.親(new sg_좘(() =>
    {
      switch (reader.鲋())
      {
      case "layoutTarget":
        this.layoutTarget = this.ReadLayoutTarget(reader);
        // An underlying value of 0 is the inner target, so the values read go to a nested layout.
        if ((int) this.layoutTarget != 0)
        {
          break;
        }
        target = this.CreateInner();
        return;
      case "xMode":
        readXMode = this.ReadMode(reader);
        return;
      case "yMode":
        readYMode = this.ReadMode(reader);
        return;
      case "wMode":
      case "hMode":
        reader.ꀊ();
        return;
      case "x":
        readX = reader.鐧();
        // The automatic flags are set on this layout even when the values go to the inner one.
        this.automaticPosition = false;
        return;
      case "y":
        readY = reader.鐧();
        this.automaticPosition = false;
        return;
      case "w":
        readWidth = reader.鐧();
        this.automaticSize = false;
        return;
      case "h":
        readHeight = reader.鐧();
        this.automaticSize = false;
        return;
      case "extLst":
        reader.ꀊ();
        return;
      default:
        reader.aow();
        break;
      }
    }));
    // Values are applied only after all children are read, so the order of elements, including
    // layoutTarget, does not matter.
    target.xMode = readXMode;
    target.yMode = readYMode;
    target.x = readX;
    target.y = readY;
    target.width = readWidth;
    target.height = readHeight;
    target.Constrain();
  }

  private void WriteManualLayout(sg_냒 writer)
  {
    // The inner target takes its coordinates from the nested layout. The flags and the target
    // still come from this layout.
    ChartElementLayout source = (int) this.layoutTarget == 0 ? this.inner : this;
    writer.诃("c", "manualLayout");
    this.WriteLayoutTarget(writer, this.layoutTarget);
    if (!this.automaticPosition)
    {
      this.WriteMode(writer, source.xMode, "xMode");
      this.WriteMode(writer, source.yMode, "yMode");
      writer.裷("c", "x", source.x);
      writer.裷("c", "y", source.y);
    }
    if (!this.automaticSize)
    {
      writer.裷("c", "w", source.width);
      writer.裷("c", "h", source.height);
    }
    writer.跜();
  }

  private sg_뻊 ReadMode(StyleElementReader reader)
  {
    sg_뻊 result = sg_뻊.親;
    // "edge" and "factor" map to modes. Any other value calls reader.诃() and returns 親.
    switch (reader.酛("factor"))
    {
    case "edge":
      result = sg_뻊.裷;
      break;
    case "factor":
      result = sg_뻊.親;
      break;
    default:
      reader.诃();
      break;
    }
    return result;
  }

  private void WriteMode(sg_냒 writer, sg_뻊 mode, string elementName)
  {
    // 親 is not written, and ReadManualLayout's defaults turn its absence back into 親.
    if (mode != sg_뻊.親)
    {
      writer.謐("c", elementName, "edge");
    }
  }

  private sg_뽽 ReadLayoutTarget(StyleElementReader reader)
  {
    sg_뽽 result = sg_뽽.親;
    switch (reader.酛("outer"))
    {
    case "inner":
      result = sg_뽽.裷;
      break;
    case "outer":
      result = sg_뽽.親;
      break;
    default:
      reader.诃();
      break;
    }
    return result;
  }

  private void WriteLayoutTarget(sg_냒 writer, sg_뽽 target)
  {
    // The outer target 親 is omitted. Only "inner" is written.
    if (target != sg_뽽.親)
    {
      writer.謐("c", "layoutTarget", "inner");
    }
  }

  private sg_ꪃ.aip GetChartArea()
  {
    return this.GetChart().豶();
  }

  private double GetChartHeight()
  {
    return this.GetChartArea().鈎();
  }

  private double GetSafeChartHeight()
  {
    // Keeps divisors at least 1, so a chart area of height 0 divides by 1 in the setters,
    // FinalizeParse and WriteRect.
    return Math.Max(1.0, this.GetChartHeight());
  }

  private double GetChartWidth()
  {
    return this.GetChartArea().鋁();
  }

  private double GetSafeChartWidth()
  {
    return Math.Max(1.0, this.GetChartWidth());
  }

  private sg_ꪃ GetChart()
  {
    return this.host.GetChart();
  }

  private void EnsureLayout()
  {
    this.EnsureChart();
    // Called before any chart area size is read, so the getters and setters work on an up-to-date
    // chart.
    this.GetChart().裷(sg_롿.親);
  }

  private void EnsureChart()
  {
    this.GetChart().ꂽ();
  }

  private void ClearInner()
  {
    // Resets the inner layout only if one exists. Its object is kept but cleared, and the target
    // goes back to outer.
    if (this.HasInner())
    {
      this.inner.Clear();
      this.layoutTarget = sg_뽽.親;
    }
  }

  private ManualRecord GetOrCreateLabel()
  {
    if (!this.HasLabel())
    {
      // Records are created on first read and owned by this layout.
      this.labelRecord = new ManualRecord(this);
    }
    return this.labelRecord;
  }

  private ManualRecord GetOrCreatePlotArea()
  {
    if (!this.HasPlotArea())
    {
      this.plotAreaRecord = new ManualRecord(this);
    }
    return this.plotAreaRecord;
  }

  private void NotifyChanged(sg_䳑 change, sg_딀 flags)
  {
    // Setters of size and position send change 10 with 親. Mode and inclusion changes send 9 with
    // both flags.
    this.GetChart().裷(change, flags);
  }

  internal ChartElementLayout(ILayoutHost host)
  {
    this.host = host;
  }

  /// <summary>
  /// Raw binary layout values held until FinalizeParse converts them. The size mode decides whether
  /// FinalizeParse reads the size as chart units or on the 4000 scale.
  /// </summary>
  private class ManualRecord
  {
    private ChartElementLayout owner;

    private sg_컟 positionMode;

    private sg_컟 sizeMode;

    private int left;

    private int top;

    private int width;

    private int height;

    internal sg_컟 GetSizeMode()
    {
      return this.sizeMode;
    }

    internal int GetLeft()
    {
      return this.left;
    }

    internal int GetWidth()
    {
      return this.width;
    }

    internal int GetTop()
    {
      return this.top;
    }

    internal int GetHeight()
    {
      return this.height;
    }

    internal void CopyFrom(ManualRecord other)
    {
      this.positionMode = other.positionMode;
      this.sizeMode = other.sizeMode;
      this.left = other.left;
      this.top = other.top;
      this.width = other.width;
      this.height = other.height;
    }

    internal void Read(xk stream)
    {
      // Reads two modes with 麤, then left, top, width and height with 鴾. Write emits the same
      // order inside the framing calls.
      this.positionMode = (sg_컟) stream.麤();
      this.sizeMode = (sg_컟) stream.麤();
      this.left = stream.鴾();
      this.top = stream.鴾();
      this.width = stream.鴾();
      this.height = stream.鴾();
    }

    internal void Write(xk stream)
    {
      stream.裷(xk.xl.栖);
      stream.鬥((int) this.positionMode);
      stream.鬥((int) this.sizeMode);
      stream.馿(this.left);
      stream.馿(this.top);
      stream.馿(this.width);
      stream.馿(this.height);
      stream.迵();
    }

    internal void ReadRect(xk stream)
    {
      // A bare rectangle has no modes, so both are set to 詝. FinalizeParse then reads its size on
      // the 4000 scale.
      this.positionMode = sg_컟.詝;
      this.sizeMode = sg_컟.詝;
      this.left = stream.鴾();
      this.top = stream.鴾();
      this.width = stream.鴾();
      this.height = stream.鴾();
    }

    internal void WriteRect(xk stream)
    {
      stream.馿(this.left);
      stream.馿(this.top);
      stream.馿(this.width);
      stream.馿(this.height);
    }

    internal ManualRecord(ChartElementLayout owner)
    {
      this.owner = owner;
    }
  }

  /// <summary>
  /// UsesManualLayout is checked in FinalizeParse, and WritesManualSize in WriteRect when
  /// WriteRecord asks for the host check.
  /// </summary>
  internal interface ILayoutHost
  {
    sg_ꪃ GetChart();

    bool UsesManualLayout();

    bool WritesManualSize();
  }
}
