using System;
using System.Runtime.CompilerServices;
using RENNOTIA;
using SG.Charts;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Base for every series plot. One instance handles one series at a time. The collection calls
/// Initialize first, then RenderSeries, then RenderForeground once for each surface.
/// </summary>
internal abstract class sg_촸
{
    /// <summary>The plots being rendered for the chart.</summary>
    private readonly sg_촸.aak plots;

    /// <summary>The current series DataLabels.</summary>
    private readonly sg_촸.aal.aam dataLabels;

    /// <summary>
    /// The current error bars if any - otherwise <code>null</code>.
    /// </summary>
    private sg_촸.aan.aao errorBars;

    /// <summary>
    /// The current trendlines if any - otherwise <code>null</code>.
    /// </summary>
    private sg_촸.aap.aaq trendlines;

    /// <summary>
    /// Index to the current series.  Points to either an existing series or the
    /// next series to add.
    /// </summary>
    private 鵮.빚 series;

    /// <summary>Renders the series background and foreground.</summary>
    internal abstract void 좵(sg_촁 rp);

    /// <summary>Renders the series foreground only.</summary>
    internal abstract void 죀(sg_촁 rp);

    /// <summary>
    /// Data labels are always created. Error bars and trendlines stay null until Initialize finds
    /// them on the series.
    /// </summary>
    internal sg_촸(sg_촸.aak plots)
    {
      this.plots = plots;
      this.dataLabels = new sg_촸.aal.aam(this);
    }

    /// <summary>Gets the chart formatting defaults.</summary>
    /// <value>The chart formatting defaults.</value>
    [SpecialName]
    internal sg_쿌 뻴() => this.plots.뺧();

    /// <summary>Gets the view point data.</summary>
    /// <value>The view point data.</value>
    [SpecialName]
    internal sg_쯹 뻩() => this.뺜().빥();

    /// <summary>Gets the chart data.</summary>
    /// <value>The chart data.</value>
    [SpecialName]
    internal 鵮.aex 뻞() => this.plots.뺆();

    /// <summary>Gets the current series format.</summary>
    /// <value>The current series format.</value>
    [SpecialName]
    internal sg_틙.agf 뻓() => this.빰().뻓();

    /// <summary>
    /// Gets the current series DataLabels.
    /// </summary>
    /// <value>The current series DataLabels.</value>
    [SpecialName]
    internal sg_촸.aal.aam 뻈() => this.dataLabels;

    /// <summary>Gets a value indicating whether missing data is not plotted.</summary>
    /// <value>
    ///   <see langword="true" /> if missing data is not plotted; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    internal bool 뺽() => this.뻴().쀇() == SpreadsheetGear.Charts.DisplayBlanksAs.NotPlotted;

    /// <summary>Gets a value indicating whether missing data is treated as zero.</summary>
    /// <value>
    ///   <see langword="true" /> if missing data is treated as zero; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    internal bool 뺲() => this.뻴().쀇() == SpreadsheetGear.Charts.DisplayBlanksAs.Zero;

    /// <summary>
    /// Gets the current error bars if any - otherwise <code>null</code>.
    /// </summary>
    /// <value>The current error bars if any - otherwise <code>null</code>.</value>
    [SpecialName]
    internal sg_촸.aan.aao 뺧() => this.errorBars;

    [SpecialName]
    internal sg_촗 뺜() => this.plots.빥();

    /// <summary>
    /// Gets the point data for the current series.
    /// </summary>
    /// <value>
    /// The point data for the current series.
    /// </value>
    [SpecialName]
    internal SortKey2.agc 뺑() => this.빥().뺲();

    /// <summary>Gets the current series data.</summary>
    /// <value>The current series data.</value>
    [SpecialName]
    internal sg_틙.agf.agg.agh 뺆() => this.뻓().빻();

    [SpecialName]
    internal int 빻() => this.plots.빻();

    /// <summary>Gets the current series visual formatting.</summary>
    /// <value>The current series visual formatting.</value>
    [SpecialName]
    internal sg_틙 빰() => this.빥().뺧();

    /// <summary>Gets the index to the current series.</summary>
    /// <value>
    /// Index to the current series.  Points to either an existing series
    /// or the next series to add.
    /// </value>
    [SpecialName]
    internal 鵮.빚 빥() => this.series;

    /// <summary>
    /// Gets the current trendlines if any - otherwise <code>null</code>.
    /// </summary>
    /// <value>The current trendlines if any - otherwise <code>null</code>.</value>
    [SpecialName]
    internal sg_촸.aap.aaq 빚() => this.trendlines;

    /// <summary>
    /// Gets a value indicating whether the current series has error bars.
    /// </summary>
    /// <value>
    ///   <see langword="true" /> if the current series has error bars; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    internal bool 빏() => this.errorBars != null;

    /// <summary>
    /// Gets a value indicating whether the current series has trendlines.
    /// </summary>
    /// <value>
    ///   <see langword="true" /> if the current series has trendlines; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    internal bool 비() => this.trendlines != null;

    /// <summary>Adjusts a data value as needed for the current chart.</summary>
    /// <param name="value">The data value.</param>
    /// <returns>The adjusted value.</returns>
    internal virtual double 죋(double value) => value;

    /// <summary>Initializes this plot for the given series.</summary>
    private void Initialize(鵮.빚 seriesIndex)
    {
      // The series index has to be set before the error bars and trendlines are built, because
      // both read their definitions through the plot's current series.
      this.series = seriesIndex;
      // Error bars are created only when the series has them, so the null check in 빏 works as the
      // "has error bars" test everywhere else.
      if (seriesIndex.뺆())
      {
        this.errorBars = new sg_촸.aan.aao(this);
        this.errorBars.븹();
      }
      // Trendlines follow the same rule: they stay null unless the series has any.
      if (!seriesIndex.빻())
        return;
      this.trendlines = new sg_촸.aap.aaq(this);
      this.trendlines.븹();
    }

    /// <summary>
    /// Renders the current series background and foreground.
    /// </summary>
    private void RenderSeries(sg_촁 rp)
    {
      // The series geometry is laid out first. Trendline calculation runs afterwards, because bar
      // plots shift trendline x values through 죋 using bar settings that 좵 sets.
      this.좵(rp);
      if (!this.비())
        return;
      this.trendlines.빏(rp);
    }

    /// <summary>
    /// Adds the error bars for the given data index.
    /// </summary>
    private void AddErrorBars(sg_촁 rp, int index, int x, int y) => this.errorBars.븹(rp, index, x, y);

    /// <summary>
    /// Renders the current series foreground for the current surface.
    /// </summary>
    private void RenderForeground(sg_촁 rp)
    {
      // Each surface draws one layer, so every foreground part ends up on exactly one surface.
      // Error bars use two surfaces because each error bar picks its own surface, and the error
      // bar renderer skips any surface that is not its own.
      switch (rp.뺽())
      {
        case 㤈.븹:
          this.뻈().븹(rp);
          break;
        case 㤈.비:
        case 㤈.빏:
          if (!this.빏())
            break;
          this.errorBars.븹(rp);
          break;
        case 㤈.빚:
        case 㤈.빥:
          this.죀(rp);
          break;
        case 㤈.빰:
          if (!this.비())
            break;
          this.trendlines.비(rp);
          break;
        case 㤈.빻:
          if (!this.비())
            break;
          this.trendlines.븹(rp);
          break;
      }
    }

    /// <summary>Prepares the formatting of all visible data labels.</summary>
    private void PrepareDataLabels()
    {
      // Only prepares the formatting of labels that are visible. These plots place no labels and
      // add no geometry here.
      咖<sg_틙.agf.agg> points = this.뺆().뼠();
      int count = points.빰();
      for (int i = 0; i < count; ++i)
      {
        // Points with no format of their own are null in this list and are skipped.
        if (points[i] != null)
        {
          sg_틙.agj label = points[i].뺧();
          if (label != null && label.비())
            label.뺧().뺲();
        }
      }
    }

    /// <summary>
    /// Plots drawn against category and value axes.
    /// </summary>
    internal abstract class aag : sg_촸
    {
      internal aag(sg_촸.aak plots)
        : base(plots)
      {
      }

      /// <summary>
      /// Step plot. It fills the band between each step and its base, split into runs wherever a
      /// point is not plotted.
      /// </summary>
      internal class 븹 : sg_촸.aag
      {
        /// <summary>The StepLine.</summary>
        private sg_쯍.yo stepLine;

        internal 븹(sg_촸.aak plots)
          : base(plots)
        {
          // A single StepLine holds every run. Each run is added with 븹(upper, lower) when the
          // loop breaks or ends.
          this.stepLine = new sg_쯍.yo(this);
        }

        /// <summary>
        /// Gets the StepLine.
        /// </summary>
        /// <value>The StepLine.</value>
        [SpecialName]
        internal sg_쯍.yo eyk() => this.stepLine;

        internal override void 좵(sg_촁 rp)
        {
          sg_쿌 defaults = this.뻴();
          sg_쯣 xAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Category);
          sg_쯣 yAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Value);
          SortKey2.agc points = this.뺑();
          bool blanksAsZero = this.뺲();
          bool useAxisBase = defaults.뽌();
          bool hasErrorBars = ((sg_촸) this).빏();
          bool checkPointType = xAxis.쁪();
          // This is the base the bands fall back to when a point has no baseline of its own.
          double baseValue = yAxis.븹(useAxisBase);
          int count = points.비();
          // The axis can limit how many points are shown, so the count is capped before buffers
          // are sized.
          count = xAxis.빚(count);
          // The two lists are working buffers from the render parameters, one with index 0 and one
          // with index 1. They hold the top and bottom edges of the current run.
          咖<팥> upper = rp.비(0, count);
          咖<팥> lower = rp.비(1, count);
          // Reset with room for one entry.
          this.stepLine.븹(1);
          this.dataLabels.븹(count);
          if (hasErrorBars)
            this.errorBars.븹(count);
          // Starts at int.MinValue so the first plotted point never counts as a repeat.
          int lastX = int.MinValue;
          int lastY = int.MinValue;
          int lastBase = int.MinValue;
          for (int i = 0; i < count; ++i)
          {
            SortKey2 point = points[i];
            // When the axis checks point type, only points of type 0 are plotted. A blank point
            // counts only when blanks are drawn as zero. Any other point falls through and ends
            // the current run.
            if ((!checkPointType || point.뺜() == 0) && (point.뺽() || blanksAsZero))
            {
              double xValue = point.뺆();
              double yValue = point.빚();
              double baseline = point.뺲() ? point.비() : baseValue;
              int x = xAxis.빏(xValue);
              int y = yAxis.빏(yValue);
              int yBase = yAxis.빏(baseline);
              // A point that maps to the same pixel column, value and base as the one before adds
              // nothing to the outline, so it is skipped, together with its error bar and label.
              if (lastX == x && lastY == y && lastBase == yBase)
                continue;
              upper.빚(new 팥(x, y));
              lower.빚(new 팥(x, yBase));
              lastX = x;
              lastY = y;
              lastBase = yBase;
              if (hasErrorBars)
                this.AddErrorBars(rp, i, x, y);
              // Labels go only on points that have a value or are blank. The flags are read from
              // the point as they stand.
              if (!point.뺽() && !point.뻞())
                continue;
              sg_촸.aal label = this.dataLabels.븹(rp, point);
              if (label == null)
                continue;
              int labelWidth = ((LayoutElement) label).빏();
              int labelHeight = ((LayoutElement) label).뺽();
              int centerX = x;
              // The label is centred halfway between the value and the base. For example, y 40 and
              // base 100 give a centre of 70.
              int centerY = (y + yBase) / 2;
              int labelX = centerX - labelWidth / 2;
              int labelY = centerY - labelHeight / 2;
              this.dataLabels.븹(label, labelX, labelY);
              continue;
            }
            // A point that is not plotted closes the current run. The buffers are then cleared so
            // the next run starts empty.
            this.stepLine.븹(upper, lower);
            upper.빚();
            lower.빚();
          }
          // Flushes the last run. An empty run reaches the StepLine just like any other.
          this.stepLine.븹(upper, lower);
        }

        internal override void 죀(sg_촁 rp)
        {
          // Nothing of the series body is drawn on surface 빥.
          if (rp.뺽() == 㤈.빥)
            return;
          switch (rp.뻴())
          {
            case sg_첈.비:
              this.stepLine.븹(rp);
              break;
          }
        }
      }

      /// <summary>
      /// Bar or column plot. Bars of different series sit side by side within each category slot,
      /// which is one unit wide.
      /// </summary>
      internal class 비 : sg_촸.aag
      {
        /// <summary>The vertical barline.</summary>
        private readonly sg_쯮.zl bars;
        /// <summary>The number of series in the plot.</summary>
        private int seriesCount;
        /// <summary>Index to the current series.</summary>
        private int seriesIndex;
        /// <summary>Gap Width as a percent of bar width.  Ex: bar width of 100 with gap width 50 results in 25 units of space between columns.</summary>
        private double gapWidth;
        /// <summary>Overlap as a percentage.  Ex: bar width of 100 with overlap 50 results in 150 total width for the main bar.</summary>
        private double overlap;
        /// <summary>Bar width.</summary>
        private double barWidth;
        /// <summary>
        /// Half the gap, in category units. It sits at the start of each slot, before the first
        /// bar.
        /// </summary>
        private double gapOffset;
        /// <summary>
        /// The shift between neighbouring bars, in category units. A negative value pulls them
        /// together.
        /// </summary>
        private double overlapOffset;

        internal 비(sg_촸.aak plots)
          : base(plots)
        {
          this.bars = new sg_쯮.zl(this);
        }

        /// <summary>Gets the bar implementation.</summary>
        /// <value>The bar implementation.</value>
        [SpecialName]
        internal sg_쯮.zl 븹() => this.bars;

        /// <summary>Adjusts a category value to the center of the current series bar.</summary>
        /// <param name="value">The category value.</param>
        /// <returns>The adjusted value.</returns>
        internal override double 죋(double value)
        {
          // With a single series the bar is already centred on the category, so no shift is
          // needed.
          if (this.seriesCount > 1)
          {
            double startX;
            double endX;
            this.GetBarRange(value, out startX, out endX);
            // Returns the midpoint of this series' bar, so trendlines and other x values line up
            // with the bar rather than the slot centre.
            value = (startX + endX) / 2.0;
          }
          return value;
        }

        internal override void 좵(sg_촁 rp)
        {
          sg_쿌 defaults = this.뻴();
          sg_쯣 xAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Category);
          sg_쯣 yAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Value);
          SortKey2.agc points = this.뺑();
          bool blanksAsZero = this.뺲();
          bool useAxisBase = defaults.뽌();
          bool horizontal = defaults.뼫();
          bool xReversed = xAxis.쀾();
          bool yReversed = yAxis.쀾();
          bool hasErrorBars = ((sg_촸) this).빏();
          double baseValue = yAxis.븹(useAxisBase);
          // The series count and index must be set before GetBarRange is called, including the
          // calls 죋 makes later while trendlines are calculated.
          this.seriesCount = this.빻();
          this.seriesIndex = ((sg_촸) this).빥().뺜();
          // Both settings are stored as fractions of one bar width. A gap width of 150 is stored
          // as 1.5.
          this.gapWidth = defaults.get_GapWidth() / 100.0;
          // The sign is flipped: a positive overlap setting becomes a negative shift. An overlap
          // of 50 gives −0.5.
          this.overlap = -(double) defaults.사() / 100.0;
          double seriesWidth = (double) this.seriesCount;
          double gapWidth = this.gapWidth;
          // Each of the seriesCount − 1 joins between bars adds one overlap. With 3 series and
          // overlap −0.5, this is −1.0.
          double overlapWidth = this.overlap * (double) (this.seriesCount - 1);
          // The slot width counted in bar widths. For example, 3 series, gap 150 and overlap 0
          // give 3 + 1.5 + 0 = 4.5, so barWidth is 1/4.5 ≈ 0.222 and gapOffset is ≈ 0.111.
          double totalWidth = seriesWidth + gapWidth + overlapWidth;
          this.barWidth = 1.0 / totalWidth;
          this.gapOffset = this.gapWidth * this.barWidth / 2.0;
          this.overlapOffset = this.overlap * this.barWidth;
          int count = points.비();
          count = xAxis.빚(count);
          this.bars.븹(count);
          if (hasErrorBars)
            this.errorBars.븹(count);
          this.dataLabels.븹(count);
          int labelOffset = rp.뽭();
          for (int i = 0; i < count; ++i)
          {
            SortKey2 point = points[i];
            // Blank points are drawn only when blanks count as zero. Points with a value are
            // always drawn.
            if (point.뺽() || point.뻞() && blanksAsZero)
            {
              double category = point.뺆();
              double value = point.빚();
              double baseline = point.뺲() ? point.비() : baseValue;
              double startX;
              double endX;
              this.GetBarRange(category, out startX, out endX);
              int x1 = xAxis.빏(startX);
              int x2 = xAxis.빏(endX);
              int yValue = yAxis.빏(value);
              int yBase = yAxis.빏(baseline);
              // A bar narrower than one pixel is widened to one pixel so it is still visible.
              if (x1 == x2)
                ++x2;
              int left;
              int right;
              int top;
              int bottom;
              // Horizontal bars swap the roles: the category axis runs vertically and the value
              // runs horizontally.
              if (horizontal)
              {
                left = yValue;
                right = yBase;
                top = x1;
                bottom = x2;
              }
              else
              {
                left = x1;
                right = x2;
                top = yValue;
                bottom = yBase;
              }
              // Min and absolute size make the rectangle valid whichever way round the value and
              // base are, and on a reversed axis.
              int rectX = Math.Min(left, right);
              int rectY = Math.Min(top, bottom);
              int width = sg_쇠.븹(right - left);
              int height = sg_쇠.븹(bottom - top);
              this.bars.븹(rectX, rectY, width, height, i);
              if (hasErrorBars)
                this.AddErrorBars(rp, i, (x1 + x2) / 2, yValue);
              sg_촸.aal label = this.dataLabels.븹(rp, point);
              if (label != null)
              {
                SpreadsheetGear.Charts.DataLabelPosition position = label.빏();
                int labelWidth = ((LayoutElement) label).빏();
                int labelHeight = ((LayoutElement) label).뺽();
                int centerX = rectX + width / 2;
                int centerY = rectY + height / 2;
                int labelX = centerX - labelWidth / 2;
                int labelY = centerY - labelHeight / 2;
                // By default the label sits at the middle of the bar in value terms. Value 10 and
                // base 0 give 5. This value is used only for the visibility test below.
                double labelValue = baseline + (value - baseline) / 2.0;
                if (position != SpreadsheetGear.Charts.DataLabelPosition.Center)
                {
                  int edge = 0;
                  // "before" means the value end faces the start of the value axis, which is also
                  // true for negative bars on an axis that is not reversed.
                  bool before = yReversed ? value >= baseline : value < baseline;
                  switch (position)
                  {
                    // The label sits at the base, inside the bar, so the smaller of value and base
                    // is what has to be on the axis.
                    case SpreadsheetGear.Charts.DataLabelPosition.InsideBase:
                      edge = yBase;
                      labelValue = Math.Min(value, baseline);
                      break;
                    case SpreadsheetGear.Charts.DataLabelPosition.InsideEnd:
                      edge = yValue;
                      labelValue = value;
                      // InsideEnd is placed on the opposite side of the same edge as OutsideEnd,
                      // which puts it inside the bar.
                      before = !before;
                      break;
                    case SpreadsheetGear.Charts.DataLabelPosition.OutsideEnd:
                      edge = yValue;
                      labelValue = value;
                      break;
                  }
                  if (horizontal)
                  {
                    if (before)
                      labelX = edge - labelOffset - labelWidth;
                    else
                      labelX = edge + labelOffset;
                  }
                  else if (before)
                    labelY = edge + labelOffset;
                  else
                    labelY = edge - labelOffset - labelHeight;
                }
                // On horizontal bars the axes swap, so the custom label offset is flipped using
                // the other axis's reversal.
                bool flipX = horizontal ? yReversed : xReversed;
                bool flipY = horizontal ? xReversed : yReversed;
                // A label is placed only when its reference value lies within the value axis
                // range.
                if (yAxis.븹(labelValue, true, true))
                  this.dataLabels.븹(label, labelX, labelY, flipX, flipY);
              }
            }
          }
        }

        internal override void 죀(sg_촁 rp)
        {
          if (rp.뺽() == 㤈.빥)
            return;
          switch (rp.뻴())
          {
            case sg_첈.비:
              this.bars.븹(rp);
              break;
          }
        }

        /// <summary>Converts a category to startX, endX.</summary>
        /// <param name="category">The category index.</param>
        /// <param name="startX">The starting x value of the bar.</param>
        /// <param name="endX">The ending x value of the bar.</param>
        private void GetBarRange(double category, out double startX, out double endX)
        {
          // The left edge of the slot after the half gap. For category 2 with gapOffset 0.111,
          // this is 1.611.
          double start = category - 0.5 + this.gapOffset;
          // Each earlier series moves this bar one bar width plus the overlap shift to the right.
          double offset = (this.barWidth + this.overlapOffset) * (double) this.seriesIndex;
          startX = start + offset;
          endX = startX + this.barWidth;
          // The last series is kept inside its slot. With no gap, it reaches exactly to the slot's
          // right edge so rounding leaves no sliver.
          if (this.seriesIndex == this.seriesCount - 1)
          {
            double end = start + 1.0;
            if (this.gapWidth == 0.0)
            {
              endX = end;
              return;
            }
            endX = Math.Min(end, endX);
          }
          else
          {
            // Where the next series' bar would start. The end is snapped to it with no overlap,
            // stretched to it when the overlap is negative, and otherwise kept no further than
            // that start.
            double nextOffset = (this.barWidth + this.overlapOffset) * (double) (this.seriesIndex + 1);
            double next = start + nextOffset;
            if (this.overlap == 0.0)
            {
              endX = next;
              return;
            }
            if (this.overlap < 0.0)
            {
              endX = Math.Max(next, endX);
              return;
            }
            endX = Math.Min(next, endX);
          }
        }
      }

      /// <summary>
      /// This plot only prepares its labels and draws nothing itself.
      /// </summary>
      internal class 빏 : sg_촸.aag
      {
        internal 빏(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      /// <summary>
      /// This plot only prepares its labels and draws nothing itself.
      /// </summary>
      internal class 빚 : sg_촸.aag
      {
        internal 빚(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      /// <summary>
      /// Scatter plot. It is also used for bubble charts, where the marker size comes from each
      /// point's size value.
      /// </summary>
      internal class 빥 : sg_촸.aag
      {
        /// <summary>The ScatterLine.</summary>
        private readonly sg_쳶.zs scatterLine;

        internal 빥(sg_촸.aak plots)
          : base(plots)
        {
          this.scatterLine = new sg_쳶.zs(this);
        }

        /// <summary>
        /// Gets the ScatterLine.
        /// </summary>
        /// <value>The ScatterLine.</value>
        [SpecialName]
        internal sg_쳶.zs 븹() => this.scatterLine;

        internal override void 좵(sg_촁 rp)
        {
          sg_쿌 defaults = this.뻴();
          RenderDevice formatting = rp.뿦();
          鵮.aex chartData = this.뻞();
          sg_쯣 xAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Category);
          sg_쯣 yAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Value);
          sg_틙 format = ((sg_촸) this).빰();
          SortKey2.agc points = this.뺑();
          sg_틙.agf.agg.agh seriesData = this.뺆();
          bool blanksAsZero = this.뺲();
          // Unless every point is wanted, the category axis caps the number of points shown.
          bool allPoints = defaults.뽭();
          bool isBubble = defaults.뾺();
          bool smooth = format.get_Smooth();
          bool hasErrorBars = ((sg_촸) this).빏();
          int count = points.비();
          if (!allPoints)
            count = xAxis.빚(count);
          bool sizeIsArea = defaults.쁉() == SpreadsheetGear.Charts.SizeRepresents.Area;
          bool showNegative = defaults.쁔();
          double bubbleScale = defaults.쁟();
          // The largest bubble size, which becomes 100 percent. The value read depends on whether
          // negative bubbles are shown.
          double maxSize = showNegative ? chartData.뺲() : chartData.뺽();
          double defaultBubbleSize = rp.뽌();
          int lastX = int.MinValue;
          int lastY = int.MinValue;
          int labelOffset = rp.뽭();
          sg_퉠 lastPointFormat = (sg_퉠) null;
          sg_퉠.aer defaultMarkerFormat = seriesData.빻().뺽();
          sg_챲 normal;
          sg_챲 blank;
          sg_챲 skipped;
          // For bubbles every point uses the same flag, so a gap never changes how the next bubble
          // is drawn. For lines, a blank point changes the flag only when missing data is not
          // plotted.
          if (isBubble)
          {
            normal = blank = skipped = sg_챲.븹;
          }
          else
          {
            normal = sg_챲.비;
            blank = this.뺽() ? sg_챲.븹 : sg_챲.비;
            skipped = sg_챲.비;
          }
          // The flag set by a skipped or blank point carries over to the next plotted point and is
          // then reset to normal.
          sg_챲 flags = normal;
          this.scatterLine.븹(count, isBubble, smooth);
          this.dataLabels.븹(count);
          if (hasErrorBars)
            this.errorBars.븹(count);
          for (int i = 0; i < count; ++i)
          {
            SortKey2 point = points[i];
            if (point.뻓())
            {
              flags = skipped;
            }
            else if (point.뻈())
            {
              flags = blank;
            }
            else if (point.뻞() && !blanksAsZero)
            {
              flags = blank;
            }
            else
            {
              bool render = false;
              bool visible = false;
              double xValue = point.뺆();
              double yValue = point.빚();
              int x = xAxis.빏(xValue);
              int y = yAxis.빏(yValue);
              int size = 0;
              SpreadsheetGear.Charts.MarkerStyle marker = SpreadsheetGear.Charts.MarkerStyle.None;
              if (isBubble)
              {
                marker = SpreadsheetGear.Charts.MarkerStyle.Circle;
                // A maximum of zero or less leaves every bubble unrendered, which also avoids
                // dividing by zero below.
                if (maxSize > 0.0)
                {
                  double bubbleSize = point.비();
                  // A negative size is drawn at its absolute size, with an extra flag. Negative
                  // sizes not shown fail the positive test and are skipped.
                  if (bubbleSize < 0.0 & showNegative)
                  {
                    bubbleSize = Math.Abs(bubbleSize);
                    flags |= sg_챲.빏;
                  }
                  if (bubbleSize > 0.0)
                  {
                    render = visible = true;
                    // For example, size 5 with a maximum of 10 gives 50 percent.
                    double percent = bubbleSize * 100.0 / maxSize;
                    double markerSize = defaultBubbleSize;
                    // For area sizing the diameter grows with the square root of the percent. For
                    // width sizing it grows linearly. With a default of 40 at 25 percent, area
                    // gives 20 and width gives 10.
                    markerSize = sizeIsArea ? this.GetMarkerSize(markerSize, percent) : markerSize * percent / 100.0;
                    // The chart's bubble scale is then applied as an area percent as well.
                    markerSize = this.GetMarkerSize(markerSize, bubbleScale);
                    size = (int) markerSize;
                  }
                }
              }
              else
              {
                sg_퉠 pointFormat = seriesData.비(i, false, true, true);
                // A marker is drawn again only if it lands on a different pixel or has a different
                // point format. Formats are compared by reference.
                if (lastX != x || lastY != y || (object) lastPointFormat != (object) pointFormat)
                {
                  render = true;
                  sg_퉠.aer markerFormat = pointFormat != null ? pointFormat.뺽() : defaultMarkerFormat;
                  int markerSize = markerFormat.뻩();
                  size = formatting.뺜(markerSize);
                  marker = markerFormat.뻓();
                  // A point outside either axis range is still added to the line with no marker,
                  // and gets no label.
                  visible = xAxis.븹(xValue, true, true) && yAxis.븹(yValue, true, true);
                  lastX = x;
                  lastY = y;
                  lastPointFormat = pointFormat;
                }
              }
              if (render)
              {
                if (!visible)
                  marker = SpreadsheetGear.Charts.MarkerStyle.None;
                this.scatterLine.븹(x, y, size, marker, i, flags);
                if (visible)
                {
                  sg_촸.aal label = this.dataLabels.븹(rp, point);
                  if (label != null)
                  {
                    SpreadsheetGear.Charts.DataLabelPosition position = label.빏();
                    int labelWidth = ((LayoutElement) label).빏();
                    int labelHeight = ((LayoutElement) label).뺽();
                    int labelX = x - labelWidth / 2;
                    int labelY = y - labelHeight / 2;
                    // Side labels clear the marker by half its size plus the standard offset.
                    int distance = size / 2 + labelOffset;
                    switch (position)
                    {
                      case SpreadsheetGear.Charts.DataLabelPosition.Left:
                        labelX = x - distance - labelWidth;
                        break;
                      case SpreadsheetGear.Charts.DataLabelPosition.Right:
                        labelX = x + distance;
                        break;
                      case SpreadsheetGear.Charts.DataLabelPosition.Above:
                        labelY = y - distance - labelHeight;
                        break;
                      case SpreadsheetGear.Charts.DataLabelPosition.Below:
                        labelY = y + distance;
                        break;
                    }
                    this.dataLabels.븹(label, labelX, labelY);
                  }
                }
              }
              // Error bars are added for every plotted point, including repeats and points outside
              // the axes.
              if (hasErrorBars)
                this.AddErrorBars(rp, i, x, y);
              flags = normal;
            }
          }
        }

        /// <summary>
        /// There is no surface check here, so scatter lines are drawn on surface 빥 too.
        /// </summary>
        internal override void 죀(sg_촁 rp)
        {
          switch (rp.뻴())
          {
            case sg_첈.비:
              this.scatterLine.븹(rp);
              break;
          }
        }

        /// <summary>
        /// Scales a marker size so that the marker area changes by the given percent.
        /// </summary>
        /// <param name="size">The marker size.</param>
        /// <param name="percent">The area percent to apply.</param>
        /// <returns>The scaled marker size.</returns>
        private double GetMarkerSize(double size, double percent)
        {
          // At 100 percent the size is returned untouched, without the integer truncation below.
          if (percent != 100.0)
          {
            // The size is truncated to whole units before scaling.
            size = (double) (int) size;
            double radius = size / 2.0;
            // Pi cancels out, so this equals size × √(percent / 100). Size 20 at 25 percent gives
            // 10.
            size = Math.Sqrt(Math.PI * sg_뻈.븹(radius, 2.0) * percent / 100.0 / Math.PI) * 2.0;
          }
          return size;
        }
      }

      /// <summary>
      /// Pie plot. The slices sweep from the first slice angle in proportion to each value's
      /// absolute share of the sum.
      /// </summary>
      internal class 빰 : sg_촸.aag
      {
        /// <summary>The Pie.</summary>
        private readonly sg_촌.zt pie;

        internal 빰(sg_촸.aak plots)
          : base(plots)
        {
          this.pie = new sg_촌.zt(this);
        }

        /// <summary>Gets the Pie.</summary>
        /// <value>The Pie.</value>
        [SpecialName]
        internal sg_촌.zt 븹() => this.pie;

        internal override void 좵(sg_촁 rp)
        {
          sg_쿌 defaults = this.뻴();
          sg_틙 format = ((sg_촸) this).빰();
          SortKey2.agc points = this.뺑();
          sg_틙.agf.agg.agh seriesData = this.뺆();
          bool blanksAsZero = this.뺲();
          헹 bounds = this.뺜().비();
          int centerX = (bounds.뺑() + bounds.빚()) / 2;
          int centerY = (bounds.뺆() + bounds.비()) / 2;
          // The plot area's half width gives the outer radius available.
          int radius = sg_쇠.븹(centerX - bounds.뺑());
          double explosion = (double) format.get_Explosion();
          double whole = 1.0;
          double explosionPart = explosion * 0.01;
          double total = whole + explosionPart;
          // The pie is shrunk so the exploded slices still fit. Explosion 25 gives a scale of
          // 1/1.25 = 0.8, so a radius of 100 gives a pie radius of 80.
          double scale = 1.0 / total;
          int pieRadius = (int) ((double) radius * scale);
          int diameter = pieRadius * 2;
          int count = points.비();
          double sum = 0.0;
          if (count > 0)
          {
            sum = ((sg_촸) this).빥().뺽().빏();
            // A sum of zero or less draws nothing at all. This also avoids dividing by zero in the
            // sweep below.
            if (sum <= 0.0)
              count = 0;
          }
          // Shifted by −90 degrees so that a first slice angle of 0 starts at the top.
          float angle = (float) (defaults.get_FirstSliceAngle() - 90.0);
          this.pie.븹(count);
          this.dataLabels.븹(count);
          for (int i = 0; i < count; ++i)
          {
            SortKey2 point = points[i];
            if (point.뺽() || point.뻞() && blanksAsZero)
            {
              // Absolute value divided by the sum: 25 of 100 sweeps 90 degrees.
              float sweep = (float) (Math.Abs(point.빚()) / sum * 360.0);
              int sliceX;
              int sliceY;
              int pointExplosion = seriesData.빰(i).뺲().빏();
              // An exploded slice keeps its size and moves its centre outward along the slice's
              // middle angle.
              if (pointExplosion > 0)
              {
                double distance = (double) pointExplosion / 100.0 * scale;
                this.GetPoint(distance, (double) radius, (double) angle, (double) sweep, centerX, centerY, out sliceX, out sliceY);
              }
              else
              {
                sliceX = centerX;
                sliceY = centerY;
              }
              int left = sliceX - pieRadius;
              int top = sliceY - pieRadius;
              // A pie too small to have a diameter places only its labels.
              if (diameter > 0)
                this.pie.븹(left, top, diameter, diameter, angle, sweep, i);
              sg_촸.aal label = this.dataLabels.븹(rp, point);
              if (label != null)
              {
                label.빏();
                int labelWidth = ((LayoutElement) label).빏();
                int labelHeight = ((LayoutElement) label).뺽();
                // Labels sit at half the shrunk radius from the slice centre, along the middle of
                // the slice.
                double labelDistance = 0.5 * scale;
                int labelCenterX;
                int labelCenterY;
                this.GetPoint(labelDistance, (double) radius, (double) angle, (double) sweep, sliceX, sliceY, out labelCenterX, out labelCenterY);
                int labelX = labelCenterX - labelWidth / 2;
                int labelY = labelCenterY - labelHeight / 2;
                this.dataLabels.븹(label, labelX, labelY);
              }
              // Only drawn slices advance the angle, so skipped points leave no gap.
              angle += sweep;
            }
          }
        }

        internal override void 죀(sg_촁 rp)
        {
          if (rp.뺽() == 㤈.빥)
            return;
          switch (rp.뻴())
          {
            case sg_첈.비:
              this.pie.븹(rp);
              break;
          }
        }

        /// <summary>
        /// Gets the center data location given radius, degree, and center point.
        /// </summary>
        /// <param name="distance">The distance from center as a fraction of the radius.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="firstSliceAngle">The first slice angle.</param>
        /// <param name="angle">The angle for the current slice.</param>
        /// <param name="centerX">The center X value.</param>
        /// <param name="centerY">The center Y value.</param>
        /// <param name="pointX">X coordinate of data.</param>
        /// <param name="pointY">Y coordinate of data.</param>
        private void GetPoint(
          double distance,
          double radius,
          double firstSliceAngle,
          double angle,
          int centerX,
          int centerY,
          out int pointX,
          out int pointY)
        {
          double length = distance * radius;
          // The angle is measured to the middle of the slice and mirrored with 360 − angle. Angles
          // then increase clockwise on screen.
          double degrees = 360.0 - (firstSliceAngle + angle / 2.0);
          double radians = Math.PI * degrees / 180.0;
          double sin = Math.Sin(radians);
          double cos = Math.Cos(radians);
          pointX = centerX + (int) (length * cos);
          // Y is subtracted because screen y grows downward.
          pointY = centerY - (int) (length * sin);
        }
      }

      /// <summary>
      /// Base for area and line plots. Their points are placed by the shared axes helper, which
      /// also returns the label anchor.
      /// </summary>
      internal abstract class aah : sg_촸.aag
      {
        internal aah(sg_촸.aak plots)
          : base(plots)
        {
        }

        /// <summary>Positions the data label for the given point if it is being displayed.</summary>
        private void RenderDataLabel(sg_촁 rp, SortKey2 point, int x, int y)
        {
          // Null means this point shows no label.
          sg_촸.aal label = this.dataLabels.븹(rp, point);
          if (label == null)
            return;
          label.빏();
          int labelWidth = ((LayoutElement) label).빏();
          int labelHeight = ((LayoutElement) label).뺽();
          int labelX = x - labelWidth / 2;
          int labelY = y - labelHeight / 2;
          this.dataLabels.븹(label, labelX, labelY);
        }

        internal class aai : sg_촸.aag.aah
        {
          /// <summary>The Area.</summary>
          private sg_쯍.yo area;

          internal aai(sg_촸.aak plots)
            : base(plots)
          {
            this.area = new sg_쯍.yo(this);
          }

          /// <summary>
          /// Gets the Area.
          /// </summary>
          /// <value>The Area.</value>
          [SpecialName]
          internal sg_쯍.yo 븹() => this.area;

          internal override void 좵(sg_촁 rp)
          {
            this.뻴();
            RenderContext surface = rp.뿛();
            sg_쯣.ys axes = rp.빏();
            SortKey2.agc points = this.뺑();
            bool blanksAsZero = this.뺲();
            int count = points.비();
            // The outline has the same buffer index used by the step plot, index 0. It goes to the
            // area as one shape.
            咖<팥> outline = rp.비(0, count);
            this.area.븹(1);
            this.dataLabels.븹(count);
            for (int i = 0; i < count; ++i)
            {
              SortKey2 point = points[i];
              // A point counts if it has a value or blanks are drawn as zero. Every other point is
              // left out of the single outline without breaking it.
              if (point.뺽() | blanksAsZero)
              {
                int x;
                int y;
                int labelX;
                int labelY;
                axes.븹(surface, i, point.빚(), out x, out y, out labelX, out labelY);
                outline.빚(new 팥(x, y));
                this.RenderDataLabel(rp, point, labelX, labelY);
              }
            }
            this.area.븹(outline);
          }

          internal override void 죀(sg_촁 rp)
          {
            if (rp.뺽() == 㤈.빥)
              return;
            switch (rp.뻴())
            {
              case sg_첈.비:
                this.area.븹(rp);
                break;
            }
          }
        }

        internal class 비 : sg_촸.aag.aah
        {
          /// <summary>The Line.</summary>
          private readonly sg_쳶.zs line;

          internal 비(sg_촸.aak plots)
            : base(plots)
          {
            this.line = new sg_쳶.zs(this);
          }

          /// <summary>
          /// Gets the Line.
          /// </summary>
          /// <value>The Line.</value>
          [SpecialName]
          internal sg_쳶.zs 븹() => this.line;

          internal override void 좵(sg_촁 rp)
          {
            this.뻴();
            RenderContext surface = rp.뿛();
            RenderDevice formatting = rp.뿦();
            sg_쯣.ys axes = rp.빏();
            sg_틙 format = ((sg_촸) this).빰();
            SortKey2.agc points = this.뺑();
            sg_틙.agf.agg.agh seriesData = this.뺆();
            bool blanksAsZero = this.뺲();
            bool smooth = format.get_Smooth();
            int count = points.비();
            // When the point count matches the axes value, the first point is repeated at the end
            // to close the line.
            bool closed = count == axes.뺽();
            if (closed)
              ++count;
            sg_퉠.aer defaultMarkerFormat = seriesData.빻().뺽();
            sg_챲 normal = sg_챲.비;
            sg_챲 blank = this.뺽() ? sg_챲.븹 : sg_챲.비;
            sg_챲 skipped = sg_챲.비;
            sg_챲 flags = normal;
            this.line.븹(count, false, smooth);
            this.dataLabels.븹(count);
            for (int i = 0; i < count; ++i)
            {
              // The closing point reuses index 0. It has no marker and no label, so the first
              // point is not drawn twice.
              bool isClosingPoint = closed && i == count - 1;
              int index = isClosingPoint ? 0 : i;
              SortKey2 point = points[index];
              if (point.뻓())
              {
                flags = skipped;
              }
              else if (point.뻈())
              {
                flags = blank;
              }
              else if (point.뻞() && !blanksAsZero)
              {
                flags = blank;
              }
              else
              {
                double value = point.빚();
                int x;
                int y;
                int labelX;
                int labelY;
                axes.븹(surface, index, value, out x, out y, out labelX, out labelY);
                int size;
                SpreadsheetGear.Charts.MarkerStyle marker;
                if (isClosingPoint)
                {
                  size = 0;
                  marker = SpreadsheetGear.Charts.MarkerStyle.None;
                }
                else
                {
                  sg_퉠 pointFormat = seriesData.비(index, false, true, true);
                  sg_퉠.aer markerFormat = pointFormat != null ? pointFormat.뺽() : defaultMarkerFormat;
                  int markerSize = markerFormat.뻩();
                  size = formatting.뺜(markerSize);
                  marker = markerFormat.뻓();
                  // A value outside the axis still joins the line but gets no marker and no label.
                  if (axes.븹(value, false, true))
                    this.RenderDataLabel(rp, point, labelX, labelY);
                  else
                    marker = SpreadsheetGear.Charts.MarkerStyle.None;
                }
                this.line.븹(x, y, size, marker, index, flags);
                flags = normal;
              }
            }
          }

          internal override void 죀(sg_촁 rp)
          {
            if (rp.뺽() == 㤈.빥)
              return;
            switch (rp.뻴())
            {
              case sg_첈.비:
                this.line.븹(rp);
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// These plots only prepare their labels and draw nothing themselves.
    /// </summary>
    internal abstract class aaj : sg_촸
    {
      internal aaj(sg_촸.aak plots)
        : base(plots)
      {
      }

      internal class 븹 : sg_촸.aaj
      {
        internal 븹(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      internal class 비 : sg_촸.aaj
      {
        internal 비(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      internal class 빏 : sg_촸.aaj
      {
        internal 빏(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      internal class 빚 : sg_촸.aaj
      {
        internal 빚(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      internal class 빥 : sg_촸.aaj
      {
        internal 빥(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }

      internal class 빰 : sg_촸.aaj
      {
        internal 빰(sg_촸.aak plots)
          : base(plots)
        {
        }

        internal override void 좵(sg_촁 rp) => this.PrepareDataLabels();

        internal override void 죀(sg_촁 rp)
        {
        }
      }
    }
    
    /// <summary>
    /// Holds one plot per series and the chart-wide flags for error bars and trendlines.
    /// </summary>
    internal class aak
  {
    /// <summary>The chart.</summary>
    private readonly sg_촭 chart;

    /// <summary>All the plots for the chart.</summary>
    private readonly 咖<sg_촸> plots;

    /// <summary>Will be set to <see langword="true" /> if any plot has X error bars.</summary>
    private bool hasXErrorBars;

    /// <summary>Will be set to <see langword="true" /> if any plot has Y error bars.</summary>
    private bool hasYErrorBars;

    /// <summary>Will be set to <see langword="true" /> if any plot has trendlines.</summary>
    private bool hasTrendlines;

    /// <summary>Initializes a new instance of the plot collection.</summary>
    /// <param name="chart">The chart to render.</param>
    internal aak(sg_촭 chart)
    {
      this.chart = chart;
      this.plots = new 咖<sg_촸>();
    }

    /// <summary>
    /// Gets the plot at the specified index.
    /// </summary>
    /// <value>The plot.</value>
    internal sg_촸 this[int index] => this.plots[index];

    [SpecialName]
    internal sg_쿌 뺧() => this.뺜().뺆();

    /// <summary>
    /// Gets the chart to render.
    /// </summary>
    /// <value>The chart to render.</value>
    [SpecialName]
    internal sg_촭 뺜() => this.chart;

    /// <summary>Gets the type of the chart.</summary>
    /// <value>The type of the chart.</value>
    [SpecialName]
    internal RENNOTIA.Charts.ChartTypeInternal 뺑() => this.뺜().빻();

    /// <summary>Gets the chart data.</summary>
    /// <value>The chart data.</value>
    [SpecialName]
    internal 鵮.aex 뺆() => this.뺜().빰();

    /// <summary>Gets the plot count.</summary>
    /// <value>The plot count.</value>
    [SpecialName]
    internal int 빻() => this.plots.빰();

    /// <summary>Gets a value indicating whether plots exist.</summary>
    /// <value>
    ///   <see langword="true" /> if plots exists; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    internal bool 빰() => this.빻() > 0;

    [SpecialName]
    internal sg_촗 빥() => this.뺜().비();

    /// <summary>
    /// Returns <see langword="true" /> if any plot has X error bars.
    /// </summary>
    [SpecialName]
    internal bool 빚() => this.hasXErrorBars;

    /// <summary>
    /// Returns <see langword="true" /> if any plot has Y error bars.
    /// </summary>
    [SpecialName]
    internal bool 빏() => this.hasYErrorBars;

    /// <summary>
    /// Returns <see langword="true" /> if any plot has trendlines.
    /// </summary>
    [SpecialName]
    internal bool 비() => this.hasTrendlines;

    /// <summary>Creates the plots for the chart series.</summary>
    internal void 븹()
    {
      this.plots.빚();
      // The flags are rebuilt from scratch on each call, so series that were removed leave no
      // stale flags.
      this.hasXErrorBars = this.hasYErrorBars = false;
      this.hasTrendlines = false;
      bool singleSeries = false;
      // Pie and doughnut plots show only the first series.
      switch (this.뺑())
      {
        case RENNOTIA.Charts.ChartTypeInternal.Pie:
        case RENNOTIA.Charts.ChartTypeInternal.Doughnut:
          singleSeries = true;
          break;
      }
      鵮.빚.afb seriesList = this.뺆().빥();
      int count = seriesList.빚();
      for (int i = 0; i < count; ++i)
      {
        鵮.빚 seriesIndex = seriesList[i];
        // A new plot object is made for every series.
        sg_촸 plot = this.뺜().좉();
        plot.Initialize(seriesIndex);
        if (plot.빏())
        {
          if (plot.뺧().빏())
            this.hasXErrorBars = true;
          if (plot.뺧().비())
            this.hasYErrorBars = true;
        }
        if (plot.비())
          this.hasTrendlines = true;
        this.plots.빚(plot);
        // Stops after the first series when only one series is shown.
        if (singleSeries)
          break;
      }
    }

    /// <summary>Renders the chart.</summary>
    /// <param name="rp">The rendering parameters.</param>
    internal void 븹(sg_촁 rp)
    {
      int count = this.plots.빰();
      for (int i = 0; i < count; ++i)
        this.plots[i].RenderSeries(rp);
    }

    /// <summary>Renders the chart.</summary>
    /// <param name="rp">The rendering parameters.</param>
    /// <param name="surfaceType">Surface for rendering.</param>
    internal void 븹(sg_촁 rp, 㤈 surfaceType)
    {
      // The surface has to be set on the render parameters before the plots read it back through
      // rp.뺽().
      rp.븹(surfaceType);
      int count = this.plots.빰();
      for (int i = 0; i < count; ++i)
        this.plots[i].RenderForeground(rp);
    }
  }
    /// <summary>
    /// One placed data label, tied to the index of its point.
    /// </summary>
    internal class aal : sg_쳕
  {
    private readonly sg_촸.aal.aam collection;
    private sg_틙.agj label;
    private int index;

    internal aal(sg_촸.aal.aam collection) => this.collection = collection;

    /// <summary>Gets the label.</summary>
    /// <value>The label.</value>
    [SpecialName]
    internal sg_틙.agj 빚() => this.label;

    /// <summary>Gets the position.</summary>
    /// <value>The position.</value>
    [SpecialName]
    internal SpreadsheetGear.Charts.DataLabelPosition 빏() => this.빚().비(false);

    internal override 샃 UIElementType => 샃.뽁;

    /// <summary>Positions this label, applying any custom offset.</summary>
    internal void 븹(int x, int y, bool flipX, bool flipY)
    {
      sg_쯹 viewPoint = this.ViewPoint();
      sg_튗 labelLayout = this.빚().뺧();
      // A custom layout offset is a fraction of the view point scale. It is mirrored on a reversed
      // axis so the label keeps the same visual side.
      if (!labelLayout.뽢())
      {
        double offsetX = labelLayout.뼊();
        double offsetY = labelLayout.뻿();
        if (flipX)
          offsetX = -offsetX;
        if (flipY)
          offsetY = -offsetY;
        x += (int) (offsetX * viewPoint.비());
        y += (int) (offsetY * viewPoint.뼶());
      }
      ((LayoutElement) this).비(x);
      ((LayoutElement) this).븹(y);
      // The label is registered with the view point only after its final position is known.
      viewPoint.븹((sg_쳕) this);
    }

    /// <summary>Store the current label and its data index.</summary>
    /// <param name="label">Data label to position.</param>
    /// <param name="index">DataLabel index.</param>
    internal void 븹(sg_틙.agj label, int index)
    {
      this.label = label;
      this.index = index;
    }

    [SpecialName]
    protected override sg_퇲 웽() => sg_퇲.빰;

    /// <summary>
    /// Gets the view point for the current DataLabel.
    /// </summary>
    /// <value>The view point for the current DataLabel.</value>
    [SpecialName]
    private sg_쯹 ViewPoint() => this.collection.빚();

    /// <summary>Gets the data label index for the current label.</summary>
    /// <value>The data label index for the current label.</value>
    [SpecialName]
    private int Index() => this.index;

    internal class aam
    {
      private readonly sg_촸 plot;
      private readonly 咖<sg_촸.aal> labels;

      internal aam(sg_촸 plot)
      {
        this.plot = plot;
        this.labels = new 咖<sg_촸.aal>();
      }

      /// <summary>Gets the view pt.</summary>
      /// <value>The view pt.</value>
      [SpecialName]
      internal sg_쯹 빚() => this.Plot().뻩();

      /// <summary>Gets the DataLabel count.</summary>
      [SpecialName]
      internal int 빏() => this.labels.빰();

      /// <summary>Clears the labels and reserves room for the given count.</summary>
      internal void 븹(int capacity)
      {
        // Clears all labels, so a fresh render never keeps labels from the previous one.
        this.Clear();
        this.labels.비(capacity);
      }

      /// <summary>Gets a DataLabel if being displayed.</summary>
      /// <param name="rp">The rendering parameters.</param>
      /// <param name="point">The point data.</param>
      internal sg_촸.aal 븹(sg_촁 rp, SortKey2 point) => this.븹(rp, (int) point.빰());

      /// <summary>Gets a DataLabel if being displayed.</summary>
      /// <param name="rp">The rendering parameters.</param>
      /// <param name="index">The index.</param>
      internal sg_촸.aal 븹(sg_촁 rp, int index)
      {
        sg_촸.aal dataLabel = (sg_촸.aal) null;
        sg_틙.agf.agg.agh seriesData = this.Plot().뺆();
        sg_틙.agj label = seriesData.빏(index);
        // Only labels whose format says they are shown get a text; all others return null.
        if (label != null && label.비())
        {
          label.뺧().뺲();
          DataLabelFormat labelFormat = label.뺑();
          SpreadsheetGear.Shapes.ITextFrame textFrame = (SpreadsheetGear.Shapes.ITextFrame) null;
          string text = (string) null;
          SpreadsheetGear.Color color = SpreadsheetGear.Colors.hav;
          // Three text sources, tried in order: series-computed text with its own colour, a rich
          // text frame, or plain label text.
          if (label.뻓())
            text = seriesData.븹(labelFormat, index, out color);
          else if (label.뻈())
            textFrame = ((sg_튌) label).븹();
          else
            text = ((sg_튌) label).븹(false);
          // Empty text with no text frame gives no label, so callers must treat null as "nothing
          // to place".
          if (!string.IsNullOrEmpty(text) || textFrame != null)
          {
            dataLabel = new sg_촸.aal(this);
            dataLabel.븹(label, index);
            RenderContext surface = rp.뿛();
            sg_켑 clipRects = rp.뺲();
            int textAngle = label.뺜();
            int layoutWidth = rp.뼶();
            int layoutHeight = rp.뽁();
            if (textFrame != null)
            {
              dataLabel.븹(surface, clipRects, textFrame, textAngle, (float) layoutWidth, (float) layoutHeight, TextFormatFlags.빻);
            }
            else
            {
              SpreadsheetGear.IFont font = labelFormat.뽌();
              dataLabel.븹(surface, clipRects, font, text, textAngle, (float) layoutWidth, (float) layoutHeight, TextFormatFlags.빻);
              // An empty colour keeps the font's own colour.
              if (!color.IsEmpty)
                ((sg_쬒) dataLabel).븹(color);
            }
          }
        }
        return dataLabel;
      }

      /// <summary>Positions and adds a label.</summary>
      internal void 븹(sg_촸.aal label, int x, int y) => this.븹(label, x, y, false, false);

      /// <summary>Positions and adds a label.</summary>
      internal void 븹(sg_촸.aal label, int x, int y, bool flipX, bool flipY)
      {
        label.븹(x, y, flipX, flipY);
        this.labels.빚(label);
      }

      /// <summary>Renders the labels.</summary>
      internal void 븹(sg_촁 rp)
      {
        int count = this.빏();
        if (count <= 0)
          return;
        sg_틙.agf.agg.agh seriesData = this.plot.뺆();
        SpreadsheetGear.Charts.IChartFormat defaultLabelFormat = seriesData.빰();
        SpreadsheetGear.Shapes.IFillFormat defaultFill = defaultLabelFormat != null ? defaultLabelFormat.Fill : (SpreadsheetGear.Shapes.IFillFormat) null;
        SpreadsheetGear.Shapes.ILineFormat defaultLine = defaultLabelFormat != null ? defaultLabelFormat.Line : (SpreadsheetGear.Shapes.ILineFormat) null;
        for (int i = 0; i < count; ++i)
        {
          sg_촸.aal dataLabel = this.labels[i];
          SpreadsheetGear.Shapes.IFillFormat fill;
          SpreadsheetGear.Shapes.ILineFormat line;
          // A per-label format takes priority. If there is none, the series-wide label fill and
          // line are used. Both can be null.
          SpreadsheetGear.Charts.IChartFormat dataLabelFormat = seriesData.빚(dataLabel.Index());
          if (dataLabelFormat != null)
          {
            fill = dataLabelFormat.Fill;
            line = dataLabelFormat.Line;
          }
          else
          {
            fill = defaultFill;
            line = defaultLine;
          }
          dataLabel.븹(rp, fill, line);
        }
      }

      /// <summary>Gets the plot.</summary>
      /// <value>The plot.</value>
      [SpecialName]
      private sg_촸 Plot() => this.plot;

      /// <summary>Clears the labels.</summary>
      private void Clear() => this.labels.빚();
    }
  }
    
    /// <summary>
    /// One error bar definition for a series. It gathers line segments and draws them on the
    /// surface that matches its direction.
    /// </summary>
    internal class aan
  {
    private readonly sg_촸.aan.aao collection;
    private readonly IntBounds.yc bars;
    private 鵮.빚.afc definition;
    private 㤈 surfaceType;
    private bool isVertical;
    private bool swapAxes;
    private int lastX1;
    private int lastY1;
    private int lastX2;
    private int lastY2;

    /// <summary>
    /// Initializes a new instance of the error bars.
    /// </summary>
    /// <param name="collection">The error bars collection.</param>
    internal aan(sg_촸.aan.aao collection)
    {
      this.collection = collection;
      this.bars = new IntBounds.yc();
    }

    /// <summary>Gets the current error bar array count.</summary>
    /// <value>The current error bar array count.</value>
    [SpecialName]
    internal int 빚() => this.bars.비();

    /// <summary>Gets the surface the error bars are rendered on.</summary>
    /// <value>The surface the error bars are rendered on.</value>
    [SpecialName]
    internal 㤈 빏() => this.surfaceType;

    [SpecialName]
    private sg_틙.agp Format() => this.definition.비();

    [SpecialName]
    private sg_촸 Plot() => this.collection.빚();

    /// <summary>Initializes the error bars from their definition.</summary>
    private void Initialize(鵮.빚.afc definition)
    {
      this.definition = definition;
      // Definition kinds 비 and 빏 run along x. Kinds 빚 and 빥 run along y. Any other kind keeps the
      // previous direction.
      switch (this.definition.비().빥())
      {
        case sg_턖.비:
        case sg_턖.빏:
          this.isVertical = false;
          break;
        case sg_턖.빚:
        case sg_턖.빥:
          this.isVertical = true;
          break;
      }
      this.swapAxes = this.Plot().뻴().뼫();
      // Vertical bars on an unswapped chart go on surface 빏. All others go on 비, so horizontal
      // charts draw y error bars with the x ones.
      this.surfaceType = this.isVertical && !this.swapAxes ? 㤈.빏 : 㤈.비;
    }

    /// <summary>
    /// Adds the error bar for the given data index.
    /// </summary>
    private void Add(sg_촁 rp, int index, int x, int y)
    {
      double from;
      double to;
      鈞 status;
      this.definition.븹(index, out from, out to, out status);
      // A point whose status is not 븹 gets no bar.
      if (status != 鈞.븹)
        return;
      int x1 = x;
      int y1 = y;
      int x2 = x;
      int y2 = y;
      if (this.isVertical)
      {
        y1 = rp.븹(from);
        y2 = rp.븹(to);
      }
      else
      {
        x1 = rp.비(from);
        x2 = rp.비(to);
      }
      // Horizontal charts swap screen x and y so the bar follows the swapped axes.
      if (this.swapAxes)
      {
        int temp1 = x1;
        x1 = y1;
        y1 = temp1;
        int temp2 = x2;
        x2 = y2;
        y2 = temp2;
      }
      // The same segment as the one before is not added again. The last values are still updated.
      if (this.lastX1 != x1 || this.lastY1 != y1 || this.lastX2 != x2 || this.lastY2 != y2)
        this.bars.븹(x1, y1, x2, y2);
      this.lastX1 = x1;
      this.lastY1 = y1;
      this.lastX2 = x2;
      this.lastY2 = y2;
    }

    /// <summary>Renders the error bars on their surface.</summary>
    internal void 븹(sg_촁 rp)
    {
      if (rp.뺽() != this.빏())
        return;
      RenderContext surface = rp.뿛();
      sg_틙.agp format = this.Format();
      퉰 pen = rp.븹((SpreadsheetGear.Charts.IChartFormat) format.뺜());
      // Only the Cap end style passes a cap size.
      if (format.빰() == SpreadsheetGear.Charts.EndStyleCap.Cap)
        this.bars.븹(surface, pen, rp.뽸());
      else
        this.bars.븹(surface, pen);
    }

    /// <summary>Clears the error bars.</summary>
    private void Clear(int capacity)
    {
      this.bars.븹(capacity);
      // Starts at int.MinValue so the first segment after a clear is always added.
      this.lastX1 = int.MinValue;
      this.lastY1 = int.MinValue;
      this.lastX2 = int.MinValue;
      this.lastY2 = int.MinValue;
    }

    internal class aao
    {
      private readonly sg_촸 plot;
      private readonly 咖<sg_촸.aan> errorBars;
      private bool hasXErrorBars;
      private bool hasYErrorBars;

      internal aao(sg_촸 plot)
      {
        this.plot = plot;
        this.errorBars = new 咖<sg_촸.aan>();
      }

      /// <summary>
      /// Gets the error bars count.
      /// </summary>
      /// <value>The error bars count.</value>
      [SpecialName]
      internal int 빻() => this.errorBars.빰();

      /// <summary>Gets the error bar collection.</summary>
      /// <value>The error bar collection.</value>
      [SpecialName]
      internal 咖<sg_촸.aan> 빰() => this.errorBars;

      [SpecialName]
      internal 鵮.빚 빥() => this.plot.빥();

      [SpecialName]
      internal sg_촸 빚() => this.plot;

      /// <summary>
      /// Gets a value indicating whether the X error bars are enabled.
      /// </summary>
      /// <value><see langword="true" /> if the X error bars are enabled; otherwise, <see langword="false" />.</value>
      [SpecialName]
      internal bool 빏() => this.hasXErrorBars;

      /// <summary>
      /// Gets a value indicating whether the Y error bars are enabled.
      /// </summary>
      /// <value><see langword="true" /> if the Y error bars are enabled; otherwise, <see langword="false" />.</value>
      [SpecialName]
      internal bool 비() => this.hasYErrorBars;

      /// <summary>Creates the error bars for the current series.</summary>
      internal void 븹()
      {
        // The flags are reset and rebuilt from this series' definitions. Repeated calls append
        // more error bars to the list.
        this.hasXErrorBars = this.hasYErrorBars = false;
        鵮.빚.afc.afd definitions = this.빥().뻴();
        int count = definitions.뺜();
        for (int i = 0; i < count; ++i)
        {
          鵮.빚.afc definition = definitions[i];
          sg_촸.aan errorBar = new sg_촸.aan(this);
          errorBar.Initialize(definition);
          switch (errorBar.빏())
          {
            case 㤈.비:
              this.hasXErrorBars = true;
              break;
            case 㤈.빏:
              this.hasYErrorBars = true;
              break;
          }
          this.errorBars.빚(errorBar);
        }
      }

      /// <summary>
      /// Adds the error bars for the given data index.
      /// </summary>
      internal void 븹(sg_촁 rp, int index, int x, int y)
      {
        int count = this.빻();
        for (int i = 0; i < count; ++i)
          this.errorBars[i].Add(rp, index, x, y);
      }

      /// <summary>Renders the error bars.</summary>
      internal void 븹(sg_촁 rp)
      {
        int count = this.빻();
        for (int i = 0; i < count; ++i)
          this.errorBars[i].븹(rp);
      }

      /// <summary>Clears the error bars.</summary>
      internal void 븹(int capacity)
      {
        int count = this.빻();
        for (int i = 0; i < count; ++i)
          this.errorBars[i].Clear(capacity);
      }
    }
  }
    
    /// <summary>
    /// One visible trendline of a series. Its screen points and label are calculated once, then
    /// drawn on the line and label surfaces.
    /// </summary>
    internal class aap
  {
    private readonly sg_촸.aap.aaq collection;
    private 鵮.빚.afe trendline;
    private sg_촸.aap.aar label;
    private sg_쯣 xAxis;
    private sg_쯣 yAxis;
    private sg_웧 values;
    private 팥[] points;
    private double lastXValue;
    private bool swapAxes;
    private bool adjustX;

    internal aap(sg_촸.aap.aaq collection) => this.collection = collection;

    /// <summary>Gets the view pt.</summary>
    /// <value>The view pt.</value>
    [SpecialName]
    internal sg_쯹 빰() => this.collection.빥();

    /// <summary>Gets a value indicating whether the trendline has a label.</summary>
    /// <value><see langword="true" /> if the trendline has a label; otherwise, <see langword="false" />.</value>
    [SpecialName]
    private bool HasLabel() => this.label != null;

    /// <summary>
    /// Gets a value indicating whether the trendline is being rendered.
    /// </summary>
    /// <value>
    ///   <see langword="true" /> if the trendline is being rendered; otherwise, <see langword="false" />.
    /// </value>
    [SpecialName]
    private bool HasPoints() => this.points != null && this.points.Length != 0;

    [SpecialName]
    private sg_촸 Plot() => this.collection.비();

    [SpecialName]
    private sg_틙.ags Format() => this.Trendline().빚();

    [SpecialName]
    private 鵮.빚.afe Trendline() => this.trendline;

    /// <summary>
    /// Gets the visual location for the given data index.
    /// </summary>
    /// <param name="index">The data index.</param>
    /// <param name="x">Visual x location of data.</param>
    /// <param name="y">Visual y location of data.</param>
    /// <returns>
    ///   <see langword="true" /> if data is within the axis min/max values and plottable;
    /// otherwise, <see langword="false" />.
    /// </returns>
    private bool TryGetPoint(int index, out int x, out int y)
    {
      // Column 0 holds x and column 1 holds y. NaN in either one leaves the point out.
      double xValue = this.values[index, 0];
      double yValue = this.values[index, 1];
      if (!double.IsNaN(xValue) && !double.IsNaN(yValue))
      {
        // For bar plots x is moved to the middle of the series bar, through 죋.
        if (this.adjustX)
          xValue = this.Plot().죋(xValue);
        if (this.xAxis.비(xValue) && this.yAxis.비(yValue))
        {
          // Remembers the last x that could be plotted, so the label can fall back to it.
          x = this.xAxis.빏(this.lastXValue = xValue);
          y = this.yAxis.빏(yValue);
          if (this.swapAxes)
          {
            int temp = x;
            x = y;
            y = temp;
          }
          return true;
        }
      }
      // The output is zeroed on failure, as the out parameters require.
      x = y = 0;
      return false;
    }

    /// <summary>Initializes the trendline from its definition.</summary>
    private void Initialize(鵮.빚.afe trendline) => this.trendline = trendline;

    /// <summary>
    /// Calculates the trendline points and label in the current graphics context.
    /// </summary>
    /// <param name="rp">The rendering parameters.</param>
    private void Calculate(sg_촁 rp)
    {
      // Pushes state on the shared object. The finally block always pops it, even when the
      // calculation throws.
      rp.뻿().븹();
      try
      {
        sg_틙.ags format = this.Format();
        sg_쯹 viewPoint = this.빰();
        sg_촗 pointData = viewPoint.뻓();
        sg_촸 plot = this.Plot();
        RenderContext surface = rp.뿛();
        RenderDevice formatting = rp.뿦();
        sg_켑 clipRects = rp.뺲();
        this.xAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Category);
        this.yAxis = rp.븹(SpreadsheetGear.Charts.AxisType.Value);
        this.adjustX = this.trendline.빰();
        this.swapAxes = this.Plot().뻴().뼫();
        // Without a curve, two points are enough for a straight line.
        int pointCount = 2;
        double start = this.Trendline().뻈();
        double end = this.Trendline().뻓();
        double rangeStart = start;
        double rangeEnd = end;
        if (this.Trendline().븹())
        {
          double min = this.Trendline().뺲();
          double max = this.Trendline().뺽();
          // The range from the trendline is replaced by the axis clamp of the start and end
          // values.
          if (this.xAxis.쁟())
          {
            this.xAxis.븹(ref rangeStart, ref rangeEnd);
            min = rangeStart;
            max = rangeEnd;
          }
          int minX = this.xAxis.빏(min);
          int width = sg_뻈.빥(this.xAxis.빏(max) - minX);
          int pixels = Math.Max(0, width);
          // One point per pixel across the range. Above 144 on the surface measure, the pixel
          // count is converted first. There are never fewer than 2 points.
          pointCount = surface.뺜() > 144.0 ? (int) formatting.빏(pixels) : pixels;
          pointCount = Math.Max(pointCount, 2);
        }
        this.values = this.Trendline().븹(rp.뻿(), pointCount, rangeStart, rangeEnd);
        int count = this.values.뺜();
        咖<팥> line = rp.비(0, count);
        int lastX = int.MinValue;
        int lastY = int.MinValue;
        for (int index = 0; index < count; ++index)
        {
          int x;
          int y;
          if (this.TryGetPoint(index, out x, out y))
          {
            // Repeated pixels are dropped. Points that fail TryGetPoint do not reset the last
            // pixel.
            if (lastX != x || lastY != y)
              line.빚(new 팥(x, y));
            lastX = x;
            lastY = y;
          }
        }
        // At least two distinct pixels are needed to draw a line. Otherwise points is null and
        // nothing is drawn.
        if (line.빰() > 1)
        {
          this.points = line.비();
          bool hasLabel = false;
          if (this.Trendline().빻())
          {
            sg_틙.agj labelData = format.뻈();
            if (labelData != null && labelData.비())
            {
              labelData.뺧().뺲();
              SpreadsheetGear.Color color;
              DataLabelFormat labelFormat = labelData.뺑();
              string text;
              if (labelFormat.뾤())
              {
                text = this.Trendline().븹(labelFormat, out color);
              }
              else
              {
                text = ((sg_튌) labelData).븹(false);
                color = SpreadsheetGear.Colors.hav;
              }
              if (!string.IsNullOrEmpty(text))
              {
                hasLabel = true;
                // The label object is reused across calculations and dropped only when no text is
                // shown.
                if (this.label == null)
                  this.label = new sg_촸.aap.aar(this);
                this.label.븹(labelData);
                SpreadsheetGear.IFont font = labelFormat.뽌();
                헹 bounds = pointData.비();
                bounds.뺑();
                int top = bounds.뺆();
                int layoutWidth = bounds.빻();
                int layoutHeight = bounds.빰();
                bounds.빚();
                int bottom = bounds.비();
                int textAngle = labelData.뺜();
                int labelLayoutWidth = layoutWidth;
                int labelLayoutHeight = layoutHeight;
                this.label.븹(surface, clipRects, font, text, textAngle, (float) labelLayoutWidth, (float) labelLayoutHeight, TextFormatFlags.빻);
                if (!color.IsEmpty)
                  ((sg_쬒) this.label).븹(color);
                double labelStart = start;
                // The label is anchored at the trendline end, moved to the bar centre when needed.
                double labelEnd = plot.죋(end);
                this.values = this.Trendline().븹(rp.뻿(), 2, labelStart, labelEnd);
                int endX;
                int endY;
                // If the end lies outside the axes, the last plottable x is used instead.
                if (!this.TryGetPoint(1, out endX, out endY))
                {
                  labelEnd = plot.죋(this.lastXValue);
                  this.values = this.Trendline().븹(rp.뻿(), 2, labelStart, labelEnd);
                  this.TryGetPoint(1, out endX, out endY);
                }
                int offset = rp.뽢();
                int labelWidth = ((LayoutElement) this.label).빏();
                int labelHeight = ((LayoutElement) this.label).뺽();
                // The label ends just left of the line end and is centred on it vertically.
                int labelX = endX - offset - labelWidth;
                int labelY = endY - labelHeight / 2;
                // The label is clamped to the plot area: first it is kept offset below the top,
                // then above the bottom. If it does not fit, the bottom clamp wins.
                labelY = Math.Max(labelY, top + offset);
                if (labelY + labelHeight > bottom)
                  labelY = bottom - labelHeight;
                ((LayoutElement) this.label).비(labelX);
                ((LayoutElement) this.label).븹(labelY);
                viewPoint.븹((sg_쳕) this.label);
                sg_튗 labelLayout = labelData.뺧();
                // The custom layout offset is applied after the default placement, and the label
                // is registered again at its new position.
                if (!labelLayout.뽢())
                {
                  double offsetX = labelLayout.뼊();
                  double offsetY = labelLayout.뻿();
                  LayoutElement rect = (LayoutElement) this.label;
                  rect.비(rect.비() + (int) (offsetX * viewPoint.비()));
                  LayoutElement rect2 = (LayoutElement) this.label;
                  rect2.븹(rect2.븹() + (int) (offsetY * viewPoint.뼶()));
                  viewPoint.븹((sg_쳕) this.label);
                }
              }
            }
          }
          // Keeps the label only when text was produced on this pass.
          if (hasLabel)
            return;
          this.label = (sg_촸.aap.aar) null;
        }
        else
          this.points = (팥[]) null;
      }
      finally
      {
        // The axes and values are only valid during this call. They are cleared so nothing holds
        // them between renders.
        this.xAxis = (sg_쯣) null;
        this.yAxis = (sg_쯣) null;
        this.values = (sg_웧) null;
        rp.뻿().비();
      }
    }

    /// <summary>Renders the trendline.</summary>
    private void RenderLine(sg_촁 rp)
    {
      if (!this.HasPoints())
        return;
      RenderContext surface = rp.뿛();
      // The trendline is drawn with the line settings of its own format.
      퉰 pen = rp.븹(this.Format().get_Format().Line, 1584f, sg_퍳.븹, sg_퍾.빏);
      surface.Lines(pen, this.points, 0, this.points.Length);
    }

    /// <summary>Renders the trendline label.</summary>
    private void RenderLabel(sg_촁 rp)
    {
      if (!this.HasLabel())
        return;
      SpreadsheetGear.Charts.IChartFormat chartFormat = this.Format().뻈().뼊();
      this.label.븹(rp, chartFormat.Fill, chartFormat.Line);
    }

    internal class aaq
    {
      private readonly sg_촸 plot;
      private readonly 咖<sg_촸.aap> trendlines;

      internal aaq(sg_촸 plot)
      {
        this.plot = plot;
        this.trendlines = new 咖<sg_촸.aap>();
      }

      /// <summary>Gets the view pt.</summary>
      /// <value>The view pt.</value>
      [SpecialName]
      internal sg_쯹 빥() => this.비().뻩();

      /// <summary>Gets the trendline count.</summary>
      /// <value>The trendline count.</value>
      [SpecialName]
      internal int 빚() => this.trendlines.빰();

      [SpecialName]
      internal 鵮.빚 빏() => this.plot.빥();

      [SpecialName]
      internal sg_촸 비() => this.plot;

      /// <summary>Creates the visible trendlines for the current series.</summary>
      internal void 븹()
      {
        鵮.빚.afe.aff definitions = this.빏().뺑();
        int count = definitions.빚();
        for (int i = 0; i < count; ++i)
        {
          鵮.빚.afe definition = definitions[i];
          // Only definitions marked visible get a trendline.
          if (definition.뺆())
          {
            sg_촸.aap trendline = new sg_촸.aap(this);
            trendline.Initialize(definition);
            this.trendlines.빚(trendline);
          }
        }
      }

      /// <summary>
      /// Calculates the trendlines.
      /// </summary>
      internal void 빏(sg_촁 rp)
      {
        int count = this.빚();
        for (int index = 0; index < count; ++index)
          this.trendlines[index].Calculate(rp);
      }

      /// <summary>Renders the trendlines.</summary>
      internal void 비(sg_촁 rp)
      {
        int count = this.빚();
        for (int index = 0; index < count; ++index)
          this.trendlines[index].RenderLine(rp);
      }

      /// <summary>Renders the trendline labels.</summary>
      internal void 븹(sg_촁 rp)
      {
        int count = this.빚();
        for (int index = 0; index < count; ++index)
          this.trendlines[index].RenderLabel(rp);
      }
    }

    /// <summary>
    /// The text element for a trendline label. It keeps the label data it shows.
    /// </summary>
    private class aar : sg_쳕
    {
      private readonly sg_촸.aap owner;
      private sg_틙.agj label;

      internal aar(sg_촸.aap owner) => this.owner = owner;

      internal override 샃 UIElementType => 샃.뽁;

      /// <summary>Stores the label data.</summary>
      internal void 븹(sg_틙.agj label) => this.label = label;

      [SpecialName]
      protected override sg_퇲 웽() => sg_퇲.뽌;
    }
  }
}
