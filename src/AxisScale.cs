/*
 * Maps axis values to fractions along the axis and builds tick values, label texts, and tick and
 * gridline segments for one axis. AxisScale holds the shared state and RunPhase. LoadOptions reads
 * the axis settings, LayoutLabels formats and measures each label line, and PlaceLabels positions
 * labels, fills the owner's AxisTickLayout and calls SaveScaleData. AxisScaleBase covers category
 * and date axes. NumericScaleBase computes bounds and units for linear and logarithmic axes.
 * AdjustForLabels returns false after changing rotation or tick density, so the owner repeats
 * layout. AxisTitleLayout measures and places the title.
 */
using SpreadsheetGear;

internal abstract partial class AxisLayout
{
    internal abstract class AxisScale
    {
        /// <summary>
        /// Base for category-like scales. Items sit at integer positions 0..GetLastIndex. With
        /// betweenCategories set, one extra slot is added so each category is centred between two
        /// tick positions.
        /// </summary>
        internal abstract class AxisScaleBase : AxisScale
        {
            /// <summary>
            /// Items between major ticks. PlaceLabels adds a tick when tickIndex * spacing equals
            /// the value index, so spacing 2 gives ticks at 0, 2 and 4.
            /// </summary>
            private int intervalSpacing;

            private int labelStep;

            /// <summary>
            /// When set, AdjustForLabels may raise the label step to thin crowded labels.
            /// </summary>
            private bool autoLabelStep;

            /// <summary>
            /// Adds one item slot and shifts centre fractions by half an item. LoadOptions sets it
            /// to true, and subclasses may override it.
            /// </summary>
            private bool betweenCategories;

            /// <summary>
            /// Item count before the between-categories slot: 2 for CategoryScale2, the category
            /// count for TickIntervalScale, and a value from the date range for DateScale.
            /// </summary>
            protected abstract int GetBaseItemCount();

            internal AxisScaleBase(AxisLayout axisLayout)
                : base(axisLayout)
            {
            }

            protected override int GetItemCount()
            {
                // Example: 5 categories give 6 items with betweenCategories set and 5 without. The
                // floor of 2 keeps GetLastIndex at 1 or more, so the fraction methods never divide
                // by 0.
                int count = GetBaseItemCount();
                if (betweenCategories)
                {
                    count++;
                }
                return System.Math.Max(count, 2);
            }

            /// <summary>
            /// Lowers the label count to at most maxCount. The base does nothing, so CategoryScale2
            /// never thins its labels.
            /// </summary>
            protected virtual void AdjustTickCount(int maxCount)
            {
            }

            internal override bool AdjustForLabels(ChartRenderState renderState, AxisFitStep fitStep)
            {
                switch (fitStep)
                {
                case AxisFitStep.ResetTicks:
                    // A reset caps the labels at 100 before the first layout.
                    AdjustTickCount(100);
                    break;
                case AxisFitStep.AdjustToFit:
                {
                    // Nothing can change unless labels may auto-rotate or the label step is
                    // automatic.
                    if (!CanRotateLabels() && !IsAutoLabelStep())
                    {
                        break;
                    }
                    if (!GetOwner().GetLabelLines().HasLines())
                    {
                        break;
                    }
                    AxisLabelItem.AxisLabelLine line = GetOwner().GetLabelLines().GetFirst();
                    int count = line.GetCount();
                    // A single label never needs fitting.
                    if (count <= 1)
                    {
                        break;
                    }
                    int size;
                    int available;
                    // size is one label's length along the axis. Slanted text uses the slanted
                    // extent; otherwise it is the largest label height on vertical axes or the
                    // largest width on horizontal ones.
                    if (IsVertical())
                    {
                        available = GetOwner().GetTickHeight();
                        if (GetLabelMetrics().IsSlanted())
                        {
                            size = GetLabelMetrics().GetSlantedExtent();
                        }
                        else
                        {
                            size = line.GetMaxHeight();
                        }
                    }
                    else
                    {
                        available = GetOwner().GetTickWidth();
                        if (GetLabelMetrics().IsSlanted())
                        {
                            size = GetLabelMetrics().GetSlantedExtent();
                        }
                        else
                        {
                            size = line.GetMaxWidth();
                        }
                    }
                    // The labels fit when size times count stays within the band. Example: 12
                    // labels of 40 pixels need 480, which fits a 500-pixel band. A band of 0 or
                    // less also ends fitting, so the loop in OnProcessStage terminates.
                    if (available <= 0 || size * count <= available)
                    {
                        break;
                    }
                    // Auto-rotation climbs from 0 to 45 to 90, one step per pass. Each step
                    // returns false so labels are measured again at the new angle; at 90 the
                    // rotation stops.
                    if (CanRotateLabels())
                    {
                        int labelRotation = GetLabelMetrics().GetRotation();
                        if (labelRotation < 90)
                        {
                            labelRotation += 45;
                            GetLabelMetrics().SetRotation(labelRotation, IsVertical(), LabelsOnFarSide());
                            return false;
                        }
                    }
                    if (!IsAutoLabelStep())
                    {
                        break;
                    }
                    // Once rotation is used up, labels go back to level before the label step is
                    // raised.
                    if (CanRotateLabels())
                    {
                        GetLabelMetrics().SetRotation(0, IsVertical(), LabelsOnFarSide());
                    }
                    // size is above 0 here, because a size of 0 would have passed the fit test.
                    // Example: a 500-pixel band with 40-pixel labels allows 12 labels.
                    int maxLabels = available / size;
                    AdjustTickCount(maxLabels);
                    return false;
                }
                }
                return true;
            }

            protected override void GetLabelLayout(RenderContext context, int lineIndex, out TextFormatFlags flags, out float width, out float height)
            {
                flags = TextFormatFlags.AutoSize | TextFormatFlags.셳;
                width = (height = 0f);
                if (lineIndex != 0)
                {
                    return;
                }
                GetOwner().GetLabelLines().GetFirst();
                int itemCount = GetTickItemCount(lineIndex);
                if (itemCount <= 0)
                {
                    return;
                }
                bool vertical = IsVertical();
                bool fitToPlot = GetChartContext().GetPlotAreaImpl().GetLayout().IsInnerTarget;
                if (vertical)
                {
                    // Each label gets an equal share of the band along the axis: 300 pixels over
                    // 12 labels give 25. The integer division happens before the float conversion.
                    height = GetOwner().GetTickHeight() / itemCount;
                    // With an inner-target plot layout, the depth limit is the room between the
                    // plot edge and either the crossing position (labels next to the axis) or the
                    // renderer's edge. One font size is subtracted, the result is never below 0,
                    // and it is at most half the plot size. Otherwise the limit is half the axis
                    // box.
                    if (fitToPlot)
                    {
                        IntRect rendererBounds = GetOwner().GetRenderer().Bounds;
                        int fontPixels = GetLabelMetrics().GetFontSizePixels(context.GetDevice());
                        if (LabelsOnFarSide())
                        {
                            int edge = GetOwner().LabelsNextToAxis() ? GetOwner().GetCrossPosition() : rendererBounds.GetRight();
                            width = System.Math.Max(0, GetOwner().GetPlotRight() - edge - fontPixels);
                        }
                        else
                        {
                            int edge = GetOwner().LabelsNextToAxis() ? GetOwner().GetCrossPosition() : rendererBounds.GetLeft();
                            width = System.Math.Max(0, edge - GetOwner().GetPlotLeft() - fontPixels);
                        }
                        width = System.Math.Min((float)(GetOwner().GetPlotWidth() / 2), width);
                    }
                    else
                    {
                        width = GetOwner().GetAxisWidth() / 2;
                    }
                }
                else
                {
                    width = GetOwner().GetTickWidth() / itemCount;
                    if (fitToPlot)
                    {
                        IntRect rendererBounds = GetOwner().GetRenderer().Bounds;
                        int fontPixels = GetLabelMetrics().GetFontSizePixels(context.GetDevice());
                        if (LabelsOnFarSide())
                        {
                            int edge = GetOwner().LabelsNextToAxis() ? GetOwner().GetCrossPosition() : rendererBounds.GetTop();
                            height = System.Math.Max(0, edge - GetOwner().GetPlotTop() - fontPixels);
                        }
                        else
                        {
                            int edge = GetOwner().LabelsNextToAxis() ? GetOwner().GetCrossPosition() : rendererBounds.GetBottom();
                            height = System.Math.Max(0, GetOwner().GetPlotBottom() - edge - fontPixels);
                        }
                        height = System.Math.Min((float)(GetOwner().GetPlotHeight() / 2), height);
                    }
                    else
                    {
                        height = GetOwner().GetAxisHeight() / 2;
                    }
                }
                // Slanted labels are limited along their own diagonal: the full plot size replaces
                // the share along the axis, the diagonal comes from GetRotatedDiagonal, the slant
                // indent is taken off, and the height is cleared. Upright rotated labels keep the
                // box and let FitRotatedSize adapt it to the angle.
                if (GetLabelMetrics().IsRotated())
                {
                    int labelRotation = GetLabelMetrics().GetRotation();
                    if (GetLabelMetrics().IsSlanted())
                    {
                        if (vertical)
                        {
                            height = GetOwner().GetPlotHeight();
                        }
                        else
                        {
                            width = GetOwner().GetPlotWidth();
                        }
                        width = ChartUtil.ToFloat(ChartUtil.GetRotatedDiagonal((double)labelRotation, (double)width, (double)height));
                        width = width - GetLabelMetrics().GetSlantIndent();
                        height = 0f;
                    }
                    else
                    {
                        // Classic charts add wrapping or shrinking flags depending on orientation;
                        // other charts keep the base flags.
                        if (GetLabelMetrics().IsClassicChart())
                        {
                            if (vertical)
                            {
                                flags |= TextFormatFlags.식 | TextFormatFlags.ShrinkToFit;
                            }
                            else
                            {
                                flags |= TextFormatFlags.WordWrap;
                            }
                        }
                        ChartUtil.FitRotatedSize((double)labelRotation, ref width, ref height);
                    }
                }
                else if (GetLabelMetrics().IsStacked())
                {
                    // Stacked text drops the base flags and keeps only AutoSize, plus one extra
                    // flag on vertical axes.
                    flags = TextFormatFlags.AutoSize;
                    if (vertical)
                    {
                        flags |= TextFormatFlags.숨;
                    }
                }
                else if (GetLabelMetrics().IsClassicChart())
                {
                    if (vertical)
                    {
                        flags |= TextFormatFlags.WordWrap;
                    }
                    else
                    {
                        flags |= TextFormatFlags.ShrinkToFit;
                    }
                }
                // The width is kept at 1 pixel or more.
                width = System.Math.Max(width, 1f);
            }

            internal override double GetCrossesAt()
            {
                // crossesAt holds a 1-based category number, and the returned value is 0-based.
                // Example with 5 items: Maximum stores 5 and returns 4; a Custom value of 7 is
                // clamped to 5 and also returns 4; the default returns 0.
                switch (options.GetCrosses())
                {
                case SpreadsheetGear.Charts.AxisCrosses.Custom:
                    crossesAt = options.GetCrossesAt();
                    crossesAt = System.Math.Max(crossesAt, 1.0);
                    crossesAt = System.Math.Min(crossesAt, (double)(GetLastIndex() + 1));
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                    crossesAt = GetLastIndex() + 1;
                    break;
                default:
                    crossesAt = 1.0;
                    break;
                }
                return crossesAt - 1.0;
            }

            internal override double ValueToCenterFraction(double value)
            {
                // Example with 4 categories and betweenCategories set: there are 5 items and last
                // index 4. Category 0 centres at 0.5 / 4 = 0.125 and category 3 at 0.875, midway
                // between tick positions.
                if (betweenCategories)
                {
                    value += 0.5;
                }
                return value / GetLastIndex();
            }

            internal override double ValueToFraction(double value)
            {
                // Edge fraction of an item: with last index 4, item 1 sits at 0.25.
                return value / GetLastIndex();
            }

            internal override double ValueToPointFraction(double value)
            {
                return ValueToCenterFraction(value);
            }

            protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
            {
                // A fixed label spacing is used as it is; an automatic one starts at 1 and grows
                // in AdjustForLabels.
                intervalSpacing = options.GetTickMarkSpacing();
                autoLabelStep = options.GetTickLabelSpacingIsAuto();
                labelStep = (autoLabelStep ? 1 : options.GetTickLabelSpacing());
                betweenCategories = true;
            }

            private int GetLastIndex()
            {
                return GetItemCount() - 1;
            }

            private bool IsAutoLabelStep()
            {
                return autoLabelStep;
            }

            /// <summary>
            /// Only auto-oriented labels on horizontal axes may be rotated by fitting.
            /// </summary>
            private bool CanRotateLabels()
            {
                if (GetLabelMetrics().IsAutoRotated())
                {
                    return !IsVertical();
                }
                return false;
            }

            /// <summary>
            /// Fixed two-item scale that labels its items with 1-based numbers in the tick label
            /// format and never adjusts for labels.
            /// </summary>
            internal class CategoryScale2 : AxisScaleBase
            {
                private NumberFormat labelFormat;

                internal CategoryScale2(AxisLayout axisLayout)
                    : base(axisLayout)
                {
                }

                protected override int GetBaseItemCount()
                {
                    return 2;
                }

                internal override bool AdjustForLabels(ChartRenderState renderState, AxisFitStep fitStep)
                {
                    return true;
                }

                internal override double GetMinorValue(int index)
                {
                    return 0.0;
                }

                internal override double GetItemValue(int index)
                {
                    return index;
                }

                /// <summary>
                /// A new value object is created on every call, so each label keeps its own.
                /// </summary>
                protected override void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format)
                {
                    value = new FormulaCore.CalcValue(false);
                    value.SetValue((double)(index + 1));
                    format = labelFormat;
                }

                protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
                {
                    base.LoadOptions(usage, group);
                    labelFormat = GetTickLabels().GetNumberFormat();
                }

                protected override void SaveScaleData()
                {
                }
            }

            /// <summary>
            /// Category scale for ordinary category axes. It reads labels from AxisLabelSource and
            /// supports several label lines for multi-level categories.
            /// </summary>
            internal class TickIntervalScale : AxisScaleBase
            {
                private readonly AxisLabelSource labelSource;

                /// <summary>
                /// Number of label lines: 1, or the category level count for multi-level data.
                /// </summary>
                private int lineCount;

                private int categoryCount;

                internal TickIntervalScale(AxisLayout axisLayout)
                    : base(axisLayout)
                {
                    labelSource = new AxisLabelSource();
                }

                protected override int GetBaseItemCount()
                {
                    return categoryCount;
                }

                /// <summary>
                /// One label line per category level.
                /// </summary>
                protected override int GetTickCountBase()
                {
                    return lineCount;
                }

                /// <summary>
                /// Minor positions fall on every half item. Last index 4 gives 9 positions, which
                /// GetMinorValue reads as 0, 0.5, 1 ... 4.
                /// </summary>
                protected override int GetExtraTicks()
                {
                    return GetLastIndex() * 2 + 1;
                }

                protected override int GetIntervalSpacing()
                {
                    return intervalSpacing;
                }

                /// <summary>
                /// Raises labelStep until at most maxCount labels remain. It jumps straight to count /
                /// maxCount when that is larger, and otherwise steps by 1 so the loop always progresses.
                /// </summary>
                protected override void AdjustTickCount(int maxCount)
                {
                    // Example: 100 labels with maxCount 12. Step 100 / 12 = 8 gives 13 labels,
                    // still too many, so the step becomes 9, which gives 12. maxCount is raised to
                    // at least 1, so the division is always defined.
                    maxCount = System.Math.Max(maxCount, 1);
                    while (GetTickItemCount(0) > maxCount)
                    {
                        int step = GetLabelCount() / maxCount;
                        if (labelStep >= step)
                        {
                            labelStep++;
                        }
                        else
                        {
                            labelStep = step;
                        }
                    }
                }

                internal override int ClampScaleIndex(int index)
                {
                    // Indices beyond the category count are capped at it.
                    return System.Math.Min(index, categoryCount);
                }

                protected override int GetTickItemCount(int lineIndex)
                {
                    int count = GetLabelCount();
                    if (lineIndex == 0 && labelStep > 1)
                    {
                        int steps = count / labelStep;
                        if ((steps - 1) * labelStep + labelStep < count)
                        {
                            steps++;
                        }
                        count = steps;
                    }
                    return count;
                }

                protected override int GetTickItemStep(int lineIndex)
                {
                    if (lineIndex == 0)
                    {
                        return labelStep;
                    }
                    return 1;
                }

                internal override double GetMinorValue(int index)
                {
                    // Index 5 gives 2 + 0.5 = 2.5.
                    return (double)(index / 2) + (double)(index % 2) * 0.5;
                }

                internal override double GetItemValue(int index)
                {
                    return index;
                }

                protected override void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format)
                {
                    // The line index serves as the category level for multi-level labels.
                    labelSource.GetLabel(lineIndex, index, out value, out format);
                }

                protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
                {
                    // Base options come first, then the label source decides lineCount.
                    // Multi-level data forces ticks and labels onto every item.
                    base.LoadOptions(usage, group);
                    labelSource.Load(GetAxis());
                    lineCount = 1;
                    if (labelSource.IsMultiLevel())
                    {
                        lineCount = group.GetCategoryLevels();
                        intervalSpacing = 1;
                        labelStep = 1;
                    }
                    // Only usages that support drop lines, with clean category data, use the
                    // axis's own between-categories setting; all others keep the true set by the
                    // base.
                    if (usage.SupportsDropLines() && group.IsCategoryDataClean())
                    {
                        betweenCategories = options.GetAxisBetweenCategories();
                    }
                    // The category count comes from the group's maximum category index.
                    categoryCount = group.GetMaxCategoryIndex();
                }

                protected override void SaveScaleData()
                {
                    ((ChartAxis.AxisOptions.CategoryAxisOptions.TimeCategoryOptions)options).ApplyAutoValues(labelStep, GetLabelMetrics().GetRotation(), crossesAt);
                }

                private int GetLabelCount()
                {
                    // There is one label per category, so the extra between-categories slot is
                    // removed. Because of the floor of 2 in GetItemCount, even zero categories
                    // yield 1 or 2 labels.
                    int count = GetItemCount();
                    if (betweenCategories)
                    {
                        count--;
                    }
                    return count;
                }
            }

            /// <summary>
            /// Date category scale. Tick dates come from the group's date range, filled at the
            /// current step and unit, and positions are unit indices within that range.
            /// </summary>
            internal class DateScale : AxisScaleBase
            {
                /// <summary>
                /// Tick dates as values, filled by dateRange.FillTicks. Labels and positions read
                /// this list, so PlaceLabels iterates dates rather than base items.
                /// </summary>
                private readonly FastList<FormulaCore.CalcValue> dateValues;

                private DateAxisScale dateRange;

                private NumberFormat labelFormat;

                /// <summary>
                /// Current automatic step and unit; ResetTicks returns them to 1 of the range's
                /// base unit.
                /// </summary>
                private SpreadsheetGear.Charts.TimeUnit stepUnit;

                /// <summary>
                /// User-set major unit and its time unit, used when the major unit is fixed.
                /// </summary>
                private SpreadsheetGear.Charts.TimeUnit majorUnitScale;

                private int step;

                private int majorUnit;

                private bool autoMajorUnit;

                internal DateScale(AxisLayout axisLayout)
                    : base(axisLayout)
                {
                    dateValues = new FastList<FormulaCore.CalcValue>();
                }

                protected override int GetBaseItemCount()
                {
                    return dateRange.쎒();
                }

                protected override int GetTickValueCount()
                {
                    return dateValues.GetCount();
                }

                /// <summary>
                /// Makes the date step coarser until at most maxCount dates remain. With a fixed major
                /// unit, the user's step is applied once. Days go 1 → 2 → 7 → 14 → 21 → next unit,
                /// months go up to 11 and then to years, and years grow by one.
                /// </summary>
                protected override void AdjustTickCount(int maxCount)
                {
                    maxCount = System.Math.Max(maxCount, 1);
                    // The loop also runs while the list is empty. The first call after a reset
                    // therefore fills it at the current step without changing the step, because an
                    // empty count is never above maxCount. With a fixed unit only that one fill
                    // happens, using the user's unit.
                    while (GetTickValueCount() == 0 || (autoMajorUnit && GetTickValueCount() > maxCount))
                    {
                        if (!autoMajorUnit)
                        {
                            step = majorUnit;
                            stepUnit = majorUnitScale;
                        }
                        else if (GetTickValueCount() > maxCount)
                        {
                            switch (stepUnit)
                            {
                            case SpreadsheetGear.Charts.TimeUnit.Days:
                                switch (step)
                                {
                                case 1:
                                    step++;
                                    break;
                                case 2:
                                    step = 7;
                                    break;
                                case 7:
                                case 14:
                                    step += 7;
                                    break;
                                default:
                                    step = 1;
                                    stepUnit = stepUnit + 1;
                                    break;
                                }
                                break;
                            case SpreadsheetGear.Charts.TimeUnit.Months:
                                if (step < 11)
                                {
                                    step++;
                                    break;
                                }
                                step = 1;
                                stepUnit = stepUnit + 1;
                                break;
                            case SpreadsheetGear.Charts.TimeUnit.Years:
                                step++;
                                break;
                            }
                        }
                        dateRange.FillTicks(dateValues, stepUnit, step);
                    }
                }

                internal override bool AdjustForLabels(ChartRenderState renderState, AxisFitStep fitStep)
                {
                    if (fitStep == AxisFitStep.ResetTicks)
                    {
                        // A reset returns to steps of 1 base unit and empties the dates; the base
                        // then calls AdjustTickCount(100), which refills them.
                        step = 1;
                        stepUnit = GetBaseUnit();
                        dateValues.RemoveAll();
                    }
                    return base.AdjustForLabels(renderState, fitStep);
                }

                internal override double GetCrossesAt()
                {
                    // crossesAt keeps the date in date units for SaveScaleData, while the returned
                    // value is an index. Maximum adds one index past the last date's position, and
                    // the index is clamped to 0..GetLastIndex.
                    SpreadsheetGear.Charts.AxisCrosses crosses = options.GetCrosses();
                    switch (crosses)
                    {
                    case SpreadsheetGear.Charts.AxisCrosses.Custom:
                        crossesAt = options.GetCrossesAt();
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                        crossesAt = GetMaxDate();
                        break;
                    default:
                        crossesAt = GetMinDate();
                        break;
                    }
                    double position = ToDateIndex(crossesAt);
                    if (crosses == SpreadsheetGear.Charts.AxisCrosses.Maximum)
                    {
                        position += 1.0;
                    }
                    position = System.Math.Max(position, 0.0);
                    position = System.Math.Min(position, (double)GetLastIndex());
                    return position;
                }

                internal override double GetMinorValue(int index)
                {
                    // Date scales report no extra ticks, so the minor loop in PlaceLabels never
                    // asks for a position.
                    return 0.0;
                }

                internal override double GetItemValue(int index)
                {
                    // Tick dates are turned into positions through the date range's unit index.
                    return ToDateIndex(dateValues.GetItem(index).GetNumber());
                }

                protected override void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format)
                {
                    value = dateValues.GetItem(index);
                    format = labelFormat;
                }

                protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
                {
                    // Labels step by 1 and ticks sit on every date. Automatic label stepping
                    // follows an automatic major unit, because thinning here works by coarsening
                    // the date step.
                    base.LoadOptions(usage, group);
                    labelFormat = GetTickLabels().GetNumberFormat();
                    dateRange = group.GetCategoryScale();
                    autoMajorUnit = options.GetMajorUnitIsAuto();
                    majorUnit = (int)options.GetMajorUnit();
                    majorUnitScale = options.GetMajorUnitScale();
                    labelStep = 1;
                    intervalSpacing = 1;
                    autoLabelStep = autoMajorUnit;
                    if (usage.SupportsDropLines() && group.IsCategoryDataClean())
                    {
                        betweenCategories = options.GetAxisBetweenCategories();
                    }
                }

                /// <summary>
                /// Writes back the date range, the chosen step and unit, the crossing date and the
                /// base unit.
                /// </summary>
                protected override void SaveScaleData()
                {
                    ((ChartAxis.AxisOptions.CategoryAxisOptions.TimeCategoryOptions)options).ApplyAutoValues(GetMinDate(), GetMaxDate(), (double)step, crossesAt, stepUnit, GetBaseUnit());
                }

                private SpreadsheetGear.Charts.TimeUnit GetBaseUnit()
                {
                    return dateRange.GetBaseUnit();
                }

                private double GetMaxDate()
                {
                    return dateRange.GetMaximum();
                }

                private double GetMinDate()
                {
                    return dateRange.GetMinimum();
                }

                private double ToDateIndex(double date)
                {
                    return dateRange.GetUnitIndex(date);
                }
            }
        }

        /// <summary>
        /// Base for value scales. Bounds and units are computed in scale units (log units for
        /// LogarithmicScale), tick values double as label values, and AdjustForLabels thins labels
        /// by raising majorMultiplier.
        /// </summary>
        internal abstract class NumericScaleBase : AxisScale
        {
            /// <summary>
            /// Major tick values, each in its own value object so that GetLabelSource can return
            /// them directly.
            /// </summary>
            private readonly FastList<FormulaCore.CalcValue> tickValues;

            private readonly FastList<double> minorValues;

            private AxisSetKind chartKind;

            private NumberFormat labelFormat;

            /// <summary>
            /// Data extent from the axis group, the starting point for automatic bounds.
            /// </summary>
            private double dataMinimum;

            private double dataMaximum;

            /// <summary>
            /// User-fixed bounds and units, used wherever the matching auto flag is off.
            /// </summary>
            private double minimumScale;

            private double maximumScale;

            private double majorUnit;

            private double minorUnit;

            /// <summary>
            /// Computed scale in scale units; every fraction and tick comes from these.
            /// </summary>
            private double scaleMin;

            private double scaleMax;

            private double scaleMajor;

            private double scaleMinor;

            private bool autoMinimum;

            private bool autoMaximum;

            private bool autoMajor;

            private bool autoMinor;

            /// <summary>
            /// Multiplier on the automatic major unit. It is 1 after a reset and is raised through
            /// NextTickCount up to GetNumericMaxTicks.
            /// </summary>
            private int majorMultiplier;

            /// <summary>
            /// Padding share used for bubble charts. Example: a group value of 100 gives 100 *
            /// 0.165 / 100 = 0.165.
            /// </summary>
            private double paddingRatio;

            protected abstract int GetNumericMaxTicks();

            protected abstract int NextTickCount(int multiplier);

            protected abstract void ComputeNumericTicks();

            internal NumericScaleBase(AxisLayout axisLayout)
                : base(axisLayout)
            {
                tickValues = new FastList<FormulaCore.CalcValue>();
                minorValues = new FastList<double>();
            }

            protected override int GetExtraTicks()
            {
                return minorValues.GetCount();
            }

            protected override int GetItemCount()
            {
                return tickValues.GetCount();
            }

            internal override bool AdjustForLabels(ChartRenderState renderState, AxisFitStep fitStep)
            {
                switch (fitStep)
                {
                case AxisFitStep.ResetTicks:
                    // A reset recomputes the ticks at the finest automatic unit.
                    majorMultiplier = 1;
                    ComputeNumericTicks();
                    break;
                case AxisFitStep.AdjustToFit:
                {
                    // Only an automatic major unit can be thinned.
                    if (!autoMajor || !GetOwner().GetLabelLines().HasLines())
                    {
                        break;
                    }
                    AxisLabelItem.AxisLabelLine line = GetOwner().GetLabelLines().GetFirst();
                    int count = line.GetCount();
                    // Thinning stops at the subclass cap: 10 for linear scales, 100 for
                    // logarithmic ones.
                    if (majorMultiplier >= GetNumericMaxTicks())
                    {
                        break;
                    }
                    int size;
                    int available;
                    // A level label counts as at least the width of the six-digit sample text.
                    int minimumSize = (int)GetLabelMetrics().GetSampleWidth();
                    if (IsVertical())
                    {
                        available = GetOwner().GetTickHeight();
                        int maxHeight = line.GetMaxHeight();
                        if (GetLabelMetrics().IsRotated())
                        {
                            if (GetLabelMetrics().IsSlanted())
                            {
                                size = GetLabelMetrics().GetSlantedExtent();
                            }
                            else
                            {
                                size = System.Math.Max(maxHeight, minimumSize);
                            }
                        }
                        else
                        {
                            // Level labels on a vertical axis lose one label height of room,
                            // except on suppressed axes.
                            if (!GetOwner().IsSuppressed())
                            {
                                available -= maxHeight;
                            }
                            size = maxHeight;
                        }
                    }
                    else
                    {
                        available = GetOwner().GetTickWidth();
                        int maxWidth = line.GetMaxWidth();
                        // On horizontal axes, upright rotated labels lose one label width of room,
                        // and level labels count at least the sample width.
                        if (GetLabelMetrics().IsRotated())
                        {
                            if (GetLabelMetrics().IsSlanted())
                            {
                                size = GetLabelMetrics().GetSlantedExtent();
                            }
                            else
                            {
                                available -= maxWidth;
                                size = maxWidth;
                            }
                        }
                        else
                        {
                            size = System.Math.Max(maxWidth, minimumSize);
                        }
                    }
                    // Example: 11 labels of 30 pixels need 330, more than a 300-pixel band, so the
                    // multiplier rises and the ticks are recomputed before the next layout pass.
                    if (available > 0 && size * count > available)
                    {
                        majorMultiplier = NextTickCount(majorMultiplier);
                        ComputeNumericTicks();
                        return false;
                    }
                    break;
                }
                }
                return true;
            }

            internal override double GetCrossesAt()
            {
                // Any setting other than Custom, Maximum or Minimum crosses at 0, and custom
                // values are converted into scale units first. The result is clamped to the scale,
                // so a 10..50 scale crossing at 0 crosses at 10.
                switch (options.GetCrosses())
                {
                case SpreadsheetGear.Charts.AxisCrosses.Custom:
                    crossesAt = ToScaleValue(options.GetCrossesAt());
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                    crossesAt = scaleMax;
                    break;
                case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                    crossesAt = scaleMin;
                    break;
                default:
                    crossesAt = 0.0;
                    break;
                }
                if (crossesAt < scaleMin)
                {
                    crossesAt = scaleMin;
                }
                else if (crossesAt > scaleMax)
                {
                    crossesAt = scaleMax;
                }
                return crossesAt;
            }

            internal override double GetMinorValue(int index)
            {
                return minorValues.GetItem(index);
            }

            internal override double ValueToCenterFraction(double value)
            {
                return ToFraction(value);
            }

            internal override double ValueToFraction(double value)
            {
                return ToFraction(value);
            }

            internal override double ValueToPointFraction(double value)
            {
                return ToFraction(value);
            }

            internal override double GetItemValue(int index)
            {
                return tickValues.GetItem(index).GetNumber();
            }

            internal override void ClampScaleRange(ref double minimum, ref double maximum)
            {
                // Narrows a data range to the scale range, converted back to data units.
                minimum = System.Math.Max(minimum, FromScaleValue(scaleMin));
                maximum = System.Math.Min(maximum, FromScaleValue(scaleMax));
            }

            /// <summary>
            /// With atMinimum true this returns the value-axis base for bars and areas: scaleMin if
            /// positive, otherwise 0 capped at scaleMax. With atMinimum false it returns the crossing
            /// value.
            /// </summary>
            internal override double GetScaleBound(bool atMinimum)
            {
                if (atMinimum)
                {
                    // Examples: scale -40..100 gives base 0, scale 10..50 gives 10, and scale
                    // -50..-10 gives -10.
                    if (!(scaleMin > 0.0))
                    {
                        return System.Math.Min(0.0, scaleMax);
                    }
                    return scaleMin;
                }
                return crossesAt;
            }

            internal override bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
            {
                return IsWithinScale(value, checkMinimum, checkMaximum);
            }

            protected override void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format)
            {
                value = tickValues.GetItem(index);
                format = labelFormat;
            }

            protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
            {
                SpreadsheetGear.Charts.AxisType type = options.GetAxisType();
                // Series axes have no data range here, so both ends start at 0.
                switch (type)
                {
                case SpreadsheetGear.Charts.AxisType.Category:
                    dataMinimum = group.GetMinCategory();
                    dataMaximum = group.GetMaxCategory();
                    break;
                case SpreadsheetGear.Charts.AxisType.Value:
                    dataMinimum = group.GetMinValue();
                    dataMaximum = group.GetMaxValue();
                    break;
                default:
                    dataMaximum = (dataMinimum = 0.0);
                    break;
                }
                labelFormat = GetTickLabels().GetNumberFormat();
                autoMinimum = options.GetMinimumScaleIsAuto();
                autoMaximum = options.GetMaximumScaleIsAuto();
                autoMajor = options.GetMajorUnitIsAuto();
                autoMinor = options.GetMinorUnitIsAuto();
                minimumScale = options.GetMinimumScale();
                maximumScale = options.GetMaximumScale();
                majorUnit = options.GetMajorUnit();
                minorUnit = options.GetMinorUnit();
                // chartKind selects the padding rules used in GetPaddedBound and the bubble
                // padding.
                paddingRatio = group.GetChartGroupValue() * 0.165 / 100.0;
                chartKind = usage.GetLayout();
            }

            protected virtual double ToScaleValue(double value)
            {
                return value;
            }

            protected virtual double FromScaleValue(double value)
            {
                return value;
            }

            /// <summary>
            /// Values are converted back to data units before they are stored, so a logarithmic
            /// axis stores powers of its base.
            /// </summary>
            protected override void SaveScaleData()
            {
                ((ChartAxis.AxisOptions.ValueAxisOptions)options).ApplyAutoValues(FromScaleValue(scaleMin), FromScaleValue(scaleMax), FromScaleValue(scaleMajor), FromScaleValue(scaleMinor), FromScaleValue(crossesAt));
            }

            private double GetScaleSpan()
            {
                return scaleMax - scaleMin;
            }

            private void AddTickValue(double number)
            {
                FormulaCore.CalcValue value = new FormulaCore.CalcValue(false);
                value.SetValue(number);
                tickValues.Add(value);
            }

            private void AddMinorValue(double value)
            {
                minorValues.Add(value);
            }

            /// <summary>
            /// Walks from scaleMin by scaleMajor while the value stays within scaleMax. Example: 0
            /// to 100 with major 20 gives 0, 20, 40, 60, 80 and 100. The loop stops when a step
            /// fails to advance, so a zero or non-number unit yields a single tick.
            /// </summary>
            private void BuildTickValues()
            {
                ClearTickValues();
                double value = scaleMin;
                while (value <= scaleMax)
                {
                    AddTickValue(value);
                    double next = NextMajor(value);
                    if (!(next > value))
                    {
                        break;
                    }
                    value = next;
                }
            }

            private void EnsureValidScale(ref double minimum, ref double maximum, ref double major, ref double minor, bool logarithmic)
            {
                // Any non-number bound, span or unit replaces the whole set with 0..1, major 0.2
                // (1 for logarithmic) and minor equal to major.
                if (!global::MathUtil.IsNumber(minimum) || !global::MathUtil.IsNumber(maximum) || !global::MathUtil.IsNumber(maximum - minimum) || !global::MathUtil.IsNumber(major) || !global::MathUtil.IsNumber(minor))
                {
                    minimum = 0.0;
                    maximum = 1.0;
                    major = (logarithmic ? 1.0 : 0.2);
                    minor = major;
                }
            }

            private void ClearTickValues()
            {
                tickValues.RemoveAll();
            }

            private void ClearMinorValues()
            {
                minorValues.RemoveAll();
            }

            private double NextMajor(double value)
            {
                // A sum that is not a number returns the input, which the callers' advance checks
                // treat as the end.
                double next = value + scaleMajor;
                if (global::MathUtil.IsNumber(next))
                {
                    return global::MathUtil.Normalize(next);
                }
                return value;
            }

            private double NextMinor(double value)
            {
                double next = value + scaleMinor;
                if (global::MathUtil.IsNumber(next))
                {
                    return global::MathUtil.Normalize(next);
                }
                return value;
            }

            /// <summary>
            /// checkMinimum and checkMaximum turn the minimum and maximum checks on or off.
            /// </summary>
            private bool IsWithinScale(double value, bool checkMinimum, bool checkMaximum)
            {
                // The value is normalized the same way the scale bounds are before it is compared.
                value = global::MathUtil.Normalize(value);
                if (!checkMinimum || value >= scaleMin)
                {
                    if (checkMaximum)
                    {
                        return value <= scaleMax;
                    }
                    return true;
                }
                return false;
            }

            private double ToFraction(double value)
            {
                // Example: on scale 10..50, value 20 gives 10 / 40 = 0.25.
                return (value - scaleMin) / GetScaleSpan();
            }

            /// <summary>
            /// Linear value scale. It picks automatic bounds around the data and an automatic major
            /// unit of 1, 2 or 5 times a power of ten.
            /// </summary>
            internal class LinearScale : NumericScaleBase
            {
                internal LinearScale(AxisLayout axisLayout)
                    : base(axisLayout)
                {
                }

                protected override int GetNumericMaxTicks()
                {
                    return 10;
                }

                protected override int NextTickCount(int multiplier)
                {
                    // Integer division gives the sequence 1, 2, 3, 5, 10. For 3, 10 / 4 = 2 and 10
                    // / 2 = 5; for 5, 10 / 6 = 1 and 10 / 1 = 10.
                    return 10 / (10 / (multiplier + 1));
                }

                protected override void ComputeNumericTicks()
                {
                    // The starting range is the data extent or the fixed bound, chosen separately
                    // for each end.
                    double min = (autoMinimum ? dataMinimum : minimumScale);
                    double max = (autoMaximum ? dataMaximum : maximumScale);
                    // Reversed bounds are swapped; a swap also rules out the narrow-range branch
                    // below.
                    bool swapped = max < min;
                    if (swapped)
                    {
                        double temp = max;
                        max = min;
                        min = temp;
                    }
                    if (autoMinimum || autoMaximum)
                    {
                        bool allNegative = min < 0.0 && max < 0.0;
                        bool allPositive = min > 0.0 && max > 0.0;
                        bool bothZero = min == 0.0 && max == 0.0;
                        double span = System.Math.Abs(max - min);
                        // extent is the larger of the span and the biggest magnitude, and it is
                        // the padding reference when 0 lies inside the range.
                        double largest = System.Math.Max(System.Math.Abs(min), System.Math.Abs(max));
                        double extent = System.Math.Max(span, largest);
                        bool padded = chartKind == AxisSetKind.Bubble;
                        double newMin = min;
                        double newMax = max;
                        // All-zero data: an automatic maximum becomes 1. An automatic minimum
                        // stays 0 (or -paddingRatio for bubbles) when the maximum is also
                        // automatic, and becomes -1 when the maximum is fixed.
                        if (bothZero)
                        {
                            if (autoMaximum)
                            {
                                newMax = 1.0;
                            }
                            if (autoMinimum)
                            {
                                if (autoMaximum)
                                {
                                    if (padded)
                                    {
                                        newMin = -paddingRatio;
                                    }
                                }
                                else
                                {
                                    newMin = -1.0;
                                }
                            }
                        }
                        else if ((allPositive || allNegative) && !swapped && span > 0.0 && span <= largest / 6.0)
                        {
                            // Same-sign data whose span is at most a sixth of its largest
                            // magnitude is not anchored at 0. Example: 100..110 has span 10 <= 110
                            // / 6, so the default rules give min 100 - 10 * 0.5 = 95 and then max
                            // 110 + 15 * 0.05 = 110.75. Negative data is mirrored to positive,
                            // padded, then mirrored back.
                            if (allNegative)
                            {
                                newMin = System.Math.Abs(max);
                                newMax = System.Math.Abs(min);
                            }
                            if (padded)
                            {
                                newMin -= span * paddingRatio;
                            }
                            newMin = GetPaddedBound(newMin, newMax, false);
                            if (padded)
                            {
                                newMax += span * paddingRatio;
                            }
                            newMax = GetPaddedBound(newMin, newMax, true);
                            if (allNegative)
                            {
                                double temp = newMax;
                                newMax = -newMin;
                                newMin = -temp;
                            }
                        }
                        else
                        {
                            // Otherwise the range includes 0. Example under the default rules:
                            // -20..80 has extent 100, so min becomes -(20 + 100 * 0.05) = -25 and
                            // max 80 + 5 = 85. A positive minimum or a negative maximum snaps to
                            // 0.
                            if (padded)
                            {
                                newMin -= extent * paddingRatio;
                            }
                            if (newMin < 0.0)
                            {
                                newMin = -GetPaddedBound(newMin - extent, newMin, true);
                            }
                            else
                            {
                                newMin = 0.0;
                            }
                            if (padded)
                            {
                                newMax += extent * paddingRatio;
                            }
                            if (newMax > 0.0)
                            {
                                newMax = GetPaddedBound(newMax - extent, newMax, true);
                            }
                            else
                            {
                                newMax = 0.0;
                            }
                        }
                        if (autoMinimum)
                        {
                            min = newMin;
                        }
                        if (autoMaximum)
                        {
                            max = newMax;
                        }
                    }
                    double major;
                    if (autoMajor)
                    {
                        // The span's mantissa, 10 raised to the fractional part of log10(span),
                        // times majorMultiplier is bucketed to 1, 2, 5 or 10 tenths and scaled
                        // back by the span's power of ten. Example: span 110 gives exponent 2.04,
                        // mantissa 1.1 and major 20. Span 0.5 gives exponent -0.30, which
                        // truncates to 0, mantissa 0.5 and major 0.05.
                        double exponent = global::MathUtil.Log(System.Math.Abs(max - min)) / global::MathUtil.Log(10.0);
                        major = global::MathUtil.Power(10.0, exponent - (int)exponent);
                        major *= majorMultiplier;
                        if (major <= 0.1)
                        {
                            major = 0.01;
                        }
                        else if (major <= 0.2)
                        {
                            major = 0.02;
                        }
                        else if (major <= 0.5)
                        {
                            major = 0.05;
                        }
                        else if (major <= 1.0)
                        {
                            major = 0.1;
                        }
                        else if (major <= 2.0)
                        {
                            major = 0.2;
                        }
                        else if (major <= 5.0)
                        {
                            major = 0.5;
                        }
                        else if (major <= 10.0)
                        {
                            major = 1.0;
                        }
                        else if (major <= 20.0)
                        {
                            major = 2.0;
                        }
                        else if (major <= 50.0)
                        {
                            major = 5.0;
                        }
                        else
                        {
                            major = 10.0;
                        }
                        major *= global::MathUtil.Power(10.0, (int)exponent);
                    }
                    else
                    {
                        major = majorUnit;
                    }
                    double minor;
                    if (autoMinor)
                    {
                        // The automatic minor unit is a fifth of the major unit.
                        minor = major * 20.0 / 100.0;
                    }
                    else
                    {
                        minor = minorUnit;
                    }
                    // A fixed minor unit larger than the automatic major lifts the major to it.
                    if (autoMajor && !autoMinor && major < minor)
                    {
                        major = minor;
                    }
                    EnsureValidScale(ref min, ref max, ref major, ref minor, false);
                    if (autoMinimum)
                    {
                        // Automatic bounds snap outward to whole major units: -25 and 85 with
                        // major 20 become -40 and 100.
                        min = major * (long)System.Math.Floor(min / major);
                    }
                    else
                    {
                        min = minimumScale;
                    }
                    if (autoMaximum)
                    {
                        max = major * (long)System.Math.Ceiling(max / major);
                    }
                    else
                    {
                        max = maximumScale;
                    }
                    // Every computed bound and unit is normalized before it is compared or
                    // stepped.
                    scaleMin = global::MathUtil.Normalize(min);
                    scaleMax = global::MathUtil.Normalize(max);
                    scaleMajor = global::MathUtil.Normalize(major);
                    scaleMinor = global::MathUtil.Normalize(minor);
                    // With one fixed end, the automatic end is re-derived in whole major steps
                    // from the fixed end so the ticks line up with it. One more step is added if
                    // that still misses the data. Example: fixed max 95, min -40 and major 20 give
                    // 135 / 20 + 0.5, or 7 steps, so min becomes 95 - 140 = -45.
                    if (autoMinimum && !autoMaximum)
                    {
                        int count = (int)((scaleMax - scaleMin) / scaleMajor + 0.5);
                        count = System.Math.Max(count, 1);
                        double adjustedMin = global::MathUtil.Normalize(scaleMax - count * scaleMajor);
                        if (adjustedMin > dataMinimum)
                        {
                            adjustedMin = global::MathUtil.Normalize(scaleMax - (count + 1) * scaleMajor);
                        }
                        scaleMin = adjustedMin;
                    }
                    else if (autoMaximum && !autoMinimum)
                    {
                        int count = (int)((scaleMax - scaleMin) / scaleMajor + 0.5);
                        count = System.Math.Max(count, 1);
                        double adjustedMax = global::MathUtil.Normalize(scaleMin + count * scaleMajor);
                        if (adjustedMax < dataMaximum)
                        {
                            adjustedMax = global::MathUtil.Normalize(scaleMin + (count + 1) * scaleMajor);
                        }
                        scaleMax = adjustedMax;
                    }
                    // Both units are limited to about 500 intervals across the span.
                    LimitTickDensity(ref scaleMajor);
                    LimitTickDensity(ref scaleMinor);
                    // A collapsed or non-advancing scale is rebuilt as one major interval around
                    // scaleMin. Example: min = max = 50 gives margin 0.085, major 0.17, min 49.915
                    // and max 50.085.
                    if (scaleMin >= scaleMax || (autoMajor && scaleMin >= NextMajor(scaleMin)) || (autoMinor && scaleMin >= NextMinor(scaleMin)))
                    {
                        double margin = System.Math.Abs(scaleMax * 0.0017);
                        double lower = scaleMin - margin;
                        double upper = scaleMax + margin;
                        scaleMajor = global::MathUtil.Normalize(System.Math.Abs(upper - lower));
                        scaleMinor = scaleMajor;
                        scaleMin = global::MathUtil.Normalize(scaleMin - scaleMajor / 2.0);
                        scaleMax = NextMajor(scaleMin);
                    }
                    // A last validity check, after which ticks and minors are rebuilt from the
                    // final scale.
                    EnsureValidScale(ref scaleMin, ref scaleMax, ref scaleMajor, ref scaleMinor, false);
                    BuildTickValues();
                    BuildMinorValues();
                }

                private void BuildMinorValues()
                {
                    ClearMinorValues();
                    // Minor values are built only when minor ticks or minor gridlines are shown.
                    if (GetOwner().HasMinorTicks() || GetOwner().HasMinorGridlines())
                    {
                        double value = scaleMin;
                        while (value <= scaleMax)
                        {
                            AddMinorValue(value);
                            double next = NextMinor(value);
                            if (!(next > value))
                            {
                                break;
                            }
                            value = next;
                        }
                    }
                }

                private double GetPaddedBound(double minimum, double maximum, bool forMaximum)
                {
                    // ratio is the padding share of the span. Bubbles get none; stacked-100 and
                    // radar pad only the minimum, by half; scatter pads both ends by 0.05; other
                    // kinds pad the minimum by 0.5 and the maximum by 0.05.
                    double small = 0.05;
                    double large = 0.5;
                    double ratio;
                    switch (chartKind)
                    {
                    case AxisSetKind.Bubble:
                        ratio = 0.0;
                        break;
                    case AxisSetKind.Stacked100:
                    case AxisSetKind.Radar:
                        ratio = (forMaximum ? 0.0 : large);
                        break;
                    case AxisSetKind.Scatter:
                        ratio = small;
                        break;
                    default:
                        ratio = (forMaximum ? small : large);
                        break;
                    }
                    double padding = System.Math.Abs(maximum - minimum) * ratio;
                    // Works on magnitudes, so callers mirror negative ranges themselves. Example:
                    // 100..110 on the minimum side with ratio 0.5 returns 100 - 5 = 95.
                    if (!forMaximum)
                    {
                        return System.Math.Abs(minimum) - padding;
                    }
                    return System.Math.Abs(maximum) + padding;
                }

                private void LimitTickDensity(ref double unit)
                {
                    double span = scaleMax - scaleMin;
                    // Example: span 1000 with unit 1 gives 1000.5 intervals, above 500, so the
                    // unit becomes 2.
                    if (span / unit + 0.5 > 500.0)
                    {
                        unit = global::MathUtil.Normalize(span / 500.0);
                    }
                }
            }

            /// <summary>
            /// Logarithmic value scale. Bounds and units live in log units of logBase, labels are
            /// converted back to data values, and only positive data is valid.
            /// </summary>
            internal class LogarithmicScale : NumericScaleBase
            {
                /// <summary>
                /// One value object reused for every label. GetLabelSource rewrites it on each
                /// call, so each label must be formatted before the next request.
                /// </summary>
                private readonly FormulaCore.CalcValue labelValue;

                private double logBase;

                internal LogarithmicScale(AxisLayout axisLayout)
                    : base(axisLayout)
                {
                    labelValue = new FormulaCore.CalcValue(false);
                }

                protected override int GetNumericMaxTicks()
                {
                    return 100;
                }

                protected override int NextTickCount(int multiplier)
                {
                    // Each thinning pass adds one log unit to the automatic major step.
                    return multiplier + 1;
                }

                internal override double GetScaleBound(bool atMinimum)
                {
                    // The result is converted back to data units: with base 10, a scaleMin of 0
                    // returns 1.
                    double value = (atMinimum ? scaleMin : crossesAt);
                    return FromScaleValue(value);
                }

                internal override double ValueToPointFraction(double value)
                {
                    return ToFraction(ToScaleValue(value));
                }

                internal override bool IsValidValue(double value)
                {
                    return value > 0.0;
                }

                internal override bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
                {
                    return IsWithinScale(ToScaleValue(value), checkMinimum, checkMaximum);
                }

                protected override void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format)
                {
                    // The tick value is in log units, and the label shows the base raised to it: 2
                    // with base 10 shows 100.
                    base.GetLabelSource(lineIndex, index, out value, out format);
                    labelValue.SetValue(FromScaleValue(value.GetNumber()));
                    value = labelValue;
                }

                protected override void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group)
                {
                    base.LoadOptions(usage, group);
                    logBase = options.GetLogBase();
                }

                protected override void ComputeNumericTicks()
                {
                    // Example with base 10 and data 3..4500: the log values are 0.48..3.65. The
                    // automatic minimum floors to 0 and is capped at 0, and the automatic maximum
                    // ceils to 4, so ticks fall at 1, 10, 100, 1000 and 10000.
                    double min = ToScaleValue(autoMinimum ? dataMinimum : minimumScale);
                    double max = ToScaleValue(autoMaximum ? dataMaximum : maximumScale);
                    if (max < min)
                    {
                        double temp = max;
                        max = min;
                        min = temp;
                    }
                    if (autoMinimum)
                    {
                        min = (int)System.Math.Floor(min);
                        min = System.Math.Min(0.0, min);
                    }
                    if (autoMaximum)
                    {
                        max = (int)System.Math.Ceiling(max);
                        max = System.Math.Max(0.0, max);
                    }
                    double major;
                    if (autoMajor)
                    {
                        // The automatic major is majorMultiplier log units. When one step would
                        // overshoot the span, it is capped to the whole span, with a floor of 1.
                        // Example: span 4 with multiplier 5 gives 4.
                        major = majorMultiplier;
                        if (min + major > max)
                        {
                            major = System.Math.Max((int)(max - min), 1);
                        }
                    }
                    else
                    {
                        // A fixed unit is at least the base and is converted to log units: 100
                        // with base 10 gives 2.
                        major = System.Math.Max(majorUnit, logBase);
                        major = ToScaleValue(major);
                    }
                    if (autoMaximum && chartKind == AxisSetKind.Bubble)
                    {
                        double span = System.Math.Abs(max - min);
                        span = System.Math.Max(span, 1.0);
                        double factor = FromScaleValue(max);
                        double padded = (dataMaximum - max + span * paddingRatio) * factor;
                        max = ToScaleValue(padded);
                    }
                    scaleMin = global::MathUtil.Normalize(min);
                    scaleMax = global::MathUtil.Normalize(max);
                    scaleMajor = global::MathUtil.Normalize(major);
                    // A collapsed range falls back to one unit, from 0 to 1.
                    if (scaleMin >= scaleMax)
                    {
                        scaleMin = 0.0;
                        scaleMax = 1.0;
                        scaleMajor = 1.0;
                    }
                    double minor;
                    if (autoMinor)
                    {
                        minor = scaleMajor;
                    }
                    else
                    {
                        minor = System.Math.Max(minorUnit, logBase);
                        minor = ToScaleValue(minor);
                    }
                    scaleMinor = global::MathUtil.Normalize(minor);
                    EnsureValidScale(ref scaleMin, ref scaleMax, ref scaleMajor, ref scaleMinor, true);
                    BuildTickValues();
                    BuildMinorValues();
                }

                protected override double ToScaleValue(double value)
                {
                    // Non-positive values map to 0, the log position of 1.
                    if (value > 0.0)
                    {
                        return ChartHelper.Log(value, logBase);
                    }
                    return 0.0;
                }

                protected override double FromScaleValue(double value)
                {
                    // Base raised to the value, the inverse of ToScaleValue for positive inputs.
                    return ChartHelper.Power(logBase, value);
                }

                private void BuildMinorValues()
                {
                    ClearMinorValues();
                    if (GetOwner().HasMinorTicks() || GetOwner().HasMinorGridlines())
                    {
                        // For each major interval, minors start from the last minor added (or from
                        // the tick itself) and add log(step * j) for j up to the base. Example:
                        // base 10 with equal units gives step 1, so the first decade gets 0,
                        // 0.301, 0.477 ... 1. The next decade starts again at 1, and AddTickAt
                        // skips that exact repeat.
                        int lastIndex = tickValues.GetCount() - 1;
                        double minorSize = FromScaleValue(scaleMinor);
                        double majorSize = FromScaleValue(scaleMajor);
                        double step = global::MathUtil.Normalize(minorSize / majorSize);
                        for (int i = 0; i < lastIndex; i++)
                        {
                            double tick = tickValues.GetItem(i).GetNumber();
                            int minorCount = minorValues.GetCount();
                            double start = ((minorCount > 0) ? minorValues.GetItem(minorCount - 1) : tick);
                            int steps = (int)logBase;
                            for (int j = 1; j <= steps; j++)
                            {
                                double value = global::MathUtil.Normalize(start + ToScaleValue(step * j));
                                if (value >= tick && value <= scaleMax)
                                {
                                    AddMinorValue(value);
                                }
                            }
                        }
                    }
                }
            }
        }

        private readonly AxisLayout owner;

        /// <summary>
        /// Axis options set by SetOptions; LoadOptions reads them and SaveScaleData writes back to
        /// them.
        /// </summary>
        private ChartAxis.AxisOptions options;

        private AxisScaleKind scaleKind;

        /// <summary>
        /// Crossing value from the last GetCrossesAt call, in the subclass's units; GetScaleBound
        /// and SaveScaleData reuse it.
        /// </summary>
        private double crossesAt;

        /// <summary>
        /// Lists that AddTickAt fills, chosen by PrepareTicks; each is null when that kind of tick
        /// or gridline is off.
        /// </summary>
        private IntBounds.BoundsList tickMarks;

        private IntBounds.BoundsList gridlines;

        /// <summary>
        /// Tick length on each side of the anchor, set by PrepareTicks.
        /// </summary>
        private int tickLeftExtent;

        private int tickTopExtent;

        private int tickRightExtent;

        private int tickBottomExtent;

        /// <summary>
        /// Previous segment added, kept for the duplicate check. PrepareTicks sets these to
        /// int.MinValue, so the first segment is always added.
        /// </summary>
        private int lastGridLeft;

        private int lastGridTop;

        private int lastGridRight;

        private int lastGridBottom;

        private int lastTickLeft;

        private int lastTickTop;

        private int lastTickRight;

        private int lastTickBottom;

        protected abstract int GetItemCount();

        internal abstract bool AdjustForLabels(ChartRenderState renderState, AxisFitStep fitStep);

        internal abstract double GetCrossesAt();

        internal abstract double GetMinorValue(int index);

        internal abstract double ValueToCenterFraction(double value);

        internal abstract double ValueToFraction(double value);

        internal abstract double ValueToPointFraction(double value);

        internal abstract double GetItemValue(int index);

        protected abstract void GetLabelSource(int lineIndex, int index, out FormulaCore.CalcValue value, out NumberFormat format);

        protected abstract void LoadOptions(ChartImpl.ChartTypeState.AxisUsage usage, ChartLayout.AxisGroup2 group);

        protected abstract void SaveScaleData();

        internal AxisScale(AxisLayout axisLayout)
        {
            owner = axisLayout;
        }

        internal AxisScaleKind GetScaleKind()
        {
            return scaleKind;
        }

        internal virtual double GetScaleBound(bool atMinimum)
        {
            return 0.0;
        }

        internal virtual int ClampScaleIndex(int index)
        {
            return index;
        }

        internal virtual void ClampScaleRange(ref double minimum, ref double maximum)
        {
        }

        internal virtual bool IsValidValue(double value)
        {
            return true;
        }

        internal virtual bool IsInRange(double value, bool checkMinimum, bool checkMaximum)
        {
            return true;
        }

        internal void SetOptions(ChartAxis.AxisOptions axisOptions, AxisScaleKind kind)
        {
            options = axisOptions;
            scaleKind = kind;
        }

        /// <summary>
        /// LayoutLabels must run before PlaceLabels, which reads the line offsets and label sizes
        /// it stored.
        /// </summary>
        internal void RunPhase(ChartRenderState renderState, AxisScalePhase phase)
        {
            switch (phase)
            {
            case AxisScalePhase.LoadOptions:
                LoadOptions(GetUsage(), GetAxisGroup());
                break;
            case AxisScalePhase.LayoutLabels:
            {
                AxisLabelItem.AxisLabelLine.AxisLabelLineCollection lines = GetOwner().GetLabelLines();
                // With labels off, the lines are cleared so that nothing is measured, placed or
                // drawn.
                if (!GetOwner().HasTickLabels())
                {
                    lines.Clear();
                    break;
                }
                Workbook state = GetChartState().GetWorkbook();
                RenderContext renderer = renderState.Renderer;
                ScanContext style = renderState.Target;
                RenderDevice units = renderState.DataIsEmpty;
                SpreadsheetGear.IFont font = GetLabelMetrics().GetFont();
                bool vertical = IsVertical();
                // The gap between the axis and each label line is the font size in pixels.
                int gap = GetLabelMetrics().GetFontSizePixels(units);
                int rotation = GetLabelMetrics().GetRotation();
                int lineCount = GetTickCountBase();
                int offset = 0;
                // Resize reuses existing lines and items; each label is then re-initialized with
                // new text.
                lines.Resize(lineCount);
                for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
                {
                    AxisLabelItem.AxisLabelLine line = lines.GetItem(lineIndex);
                    int itemCount = GetTickItemCount(lineIndex);
                    int step = GetTickItemStep(lineIndex);
                    GetLabelLayout(renderer, lineIndex, out var flags, out var width, out var height);
                    line.Resize(itemCount);
                    int maxWidth = 0;
                    int maxHeight = 0;
                    for (int i = 0; i < itemCount; i++)
                    {
                        AxisLabelItem label = line.GetItem(i);
                        // Item i takes source index i * step, so step 3 labels items 0, 3 and 6.
                        GetLabelSource(lineIndex, i * step, out var value, out var format);
                        // The formatted text and any color are written into the label's
                        // lineLayout, and a color from the format becomes the label's fill color.
                        format.FormatValue(state, value, ref label.lineLayout, 11, true);
                        string text = label.lineLayout.GetText().ToString();
                        label.Init(renderer, style, font, text, rotation, width, height, flags);
                        if (label.lineLayout.HasColor())
                        {
                            label.SetFillColor(label.lineLayout.GetColor());
                        }
                        maxWidth = System.Math.Max(label.GetWidth(), maxWidth);
                        maxHeight = System.Math.Max(label.GetHeight(), maxHeight);
                    }
                    // Depth is the width on vertical axes and the height on horizontal ones, plus
                    // the gap. Example: gap 8 and a tallest label of 14 give thickness 22, and the
                    // next line starts at offset 22.
                    int thickness = gap + (vertical ? maxWidth : maxHeight);
                    line.SetMetrics(offset, thickness, gap, maxWidth, maxHeight);
                    offset += thickness;
                }
                break;
            }
            case AxisScalePhase.PlaceLabels:
            {
                AxisLabelItem.AxisLabelLine.AxisLabelLineCollection lines = GetOwner().GetLabelLines();
                bool vertical = IsVertical();
                bool hasLabels = GetOwner().HasTickLabels();
                bool hasMajorTicks = GetOwner().HasMajorTicks();
                bool hasMajorGridlines = GetOwner().HasMajorGridlines();
                int valueCount = GetTickValueCount();
                int spacing = GetIntervalSpacing();
                // Major lists are prepared even when nothing is placed, so the lists for hidden
                // ticks get cleared.
                PrepareTicks(renderState, valueCount, true);
                if (hasLabels || hasMajorTicks || hasMajorGridlines)
                {
                    bool farSide = GetOwner().LabelsOnFarSide();
                    // Without labels there is still one pass, to place major ticks and gridlines.
                    int lineCount = (hasLabels ? lines.GetCount() : 1);
                    for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
                    {
                        bool placeTicks = lineIndex == 0 && (hasMajorTicks || hasMajorGridlines);
                        int tickIndex = 0;
                        int labelIndex = 0;
                        AxisLabelItem.AxisLabelLine line;
                        int itemCount;
                        int step;
                        int labelOffset;
                        if (hasLabels)
                        {
                            line = lines.GetItem(lineIndex);
                            itemCount = GetTickItemCount(lineIndex);
                            step = GetTickItemStep(lineIndex);
                            // labelOffset places this line's labels beyond the lines before it.
                            labelOffset = line.GetLabelOffset();
                        }
                        else
                        {
                            line = null;
                            itemCount = 0;
                            step = 1;
                            labelOffset = 0;
                        }
                        for (int valueIndex = 0; valueIndex < valueCount; valueIndex++)
                        {
                            double value = GetItemValue(valueIndex);
                            // Ticks and labels are matched to values by counting from 0. With
                            // spacing 2 and step 3, ticks go on values 0, 2 and 4, and labels on
                            // 0, 3 and 6.
                            if (placeTicks && tickIndex * spacing == valueIndex)
                            {
                                AddTickAt(ValueToFraction(value));
                                tickIndex++;
                            }
                            if (hasLabels && labelIndex < itemCount && labelIndex * step == valueIndex)
                            {
                                // Label anchors use the centre fraction while ticks use the edge
                                // fraction, so category labels sit between their ticks when
                                // betweenCategories is set.
                                GetOwner().GetLabelAnchor(ValueToCenterFraction(value), out var anchorX, out var anchorY);
                                LayoutElement label = line.GetItem(labelIndex);
                                int width = label.GetWidth();
                                int height = label.GetHeight();
                                int x;
                                int y;
                                if (vertical)
                                {
                                    // On vertical axes, far-side labels start labelOffset to the
                                    // right of the anchor and near-side labels end labelOffset to
                                    // its left. Along the axis, SplitExtent centres them or shifts
                                    // slanted ones by their overhang. Example: anchor y 200,
                                    // height 20 and no slant give y 190.
                                    if (farSide)
                                    {
                                        x = anchorX + labelOffset;
                                    }
                                    else
                                    {
                                        x = anchorX - (width + labelOffset);
                                    }
                                    GetLabelMetrics().SplitExtent(height, out var before, out _);
                                    y = anchorY - before;
                                }
                                else
                                {
                                    // On horizontal axes, far-side labels end labelOffset above
                                    // the anchor and near-side labels start labelOffset below it.
                                    if (farSide)
                                    {
                                        y = anchorY - (height + labelOffset);
                                    }
                                    else
                                    {
                                        y = anchorY + labelOffset;
                                    }
                                    GetLabelMetrics().SplitExtent(width, out var before, out _);
                                    x = anchorX - before;
                                }
                                label.SetX(x);
                                label.SetY(y);
                                labelIndex++;
                            }
                        }
                    }
                }
                bool hasMinorTicks = GetOwner().HasMinorTicks();
                bool hasMinorGridlines = GetOwner().HasMinorGridlines();
                int minorCount = GetExtraTicks();
                // Minor lists are prepared even when hidden, so stale segments get cleared.
                PrepareTicks(renderState, minorCount, false);
                if (hasMinorTicks || hasMinorGridlines)
                {
                    int minorIndex = 0;
                    for (int i = 0; i < minorCount; i++)
                    {
                        // Minor positions use the same interval spacing as the majors.
                        if (minorIndex * spacing == i)
                        {
                            double minorValue = GetMinorValue(i);
                            AddTickAt(ValueToFraction(minorValue));
                            minorIndex++;
                        }
                    }
                }
                // The chosen bounds, units and crossing are written back to the axis options after
                // placement.
                SaveScaleData();
                break;
            }
            }
        }

        protected AxisSet GetAxisSet()
        {
            return GetOwner().GetAxisSet();
        }

        protected AxisLayout GetOwner()
        {
            return owner;
        }

        protected ChartAxis GetAxis()
        {
            return GetOwner().GetAxis();
        }

        protected ChartAxis.AxisOptions GetOptions()
        {
            return options;
        }

        protected ChartImpl GetChartState()
        {
            return GetChartContext().GetHost();
        }

        protected ChartImpl.ChartTypeState.AxisUsage GetUsage()
        {
            return GetOptions().GetAxisUsage();
        }

        protected ChartLayout.AxisGroup2 GetAxisGroup()
        {
            return GetOptions().GetAxisGroup(true);
        }

        protected bool LabelsOnFarSide()
        {
            return GetOwner().LabelsOnFarSide();
        }

        protected bool IsVertical()
        {
            return GetOwner().IsVertical();
        }

        /// <summary>
        /// Defaults: one label line, ticks on every item, and no minor positions.
        /// </summary>
        protected virtual int GetTickCountBase()
        {
            return 1;
        }

        protected virtual int GetTickValueCount()
        {
            return GetItemCount();
        }

        protected virtual int GetExtraTicks()
        {
            return 0;
        }

        protected ChartFrame GetChartContext()
        {
            return GetOwner().GetChartContext();
        }

        protected AxisLabelMetrics GetLabelMetrics()
        {
            return GetOwner().GetLabelMetrics();
        }

        protected virtual int GetIntervalSpacing()
        {
            return 1;
        }

        protected ChartAxis.TickLabelSet GetTickLabels()
        {
            return GetOwner().GetTickLabels();
        }

        protected virtual void GetLabelLayout(RenderContext context, int lineIndex, out TextFormatFlags flags, out float width, out float height)
        {
            // Default: auto-sized labels with no size limit.
            flags = TextFormatFlags.AutoSize | TextFormatFlags.숨;
            width = (height = 0f);
        }

        /// <summary>
        /// By default every tick value gets a label on every line.
        /// </summary>
        protected virtual int GetTickItemCount(int lineIndex)
        {
            return GetTickValueCount();
        }

        protected virtual int GetTickItemStep(int lineIndex)
        {
            return 1;
        }

        /// <summary>
        /// Adds a tick and a gridline at fraction fraction. An exact repeat of the previous segment is
        /// skipped, so rounding never stacks duplicate lines.
        /// </summary>
        private void AddTickAt(double fraction)
        {
            if (tickMarks != null)
            {
                // Example: a vertical tick at anchor (100, 300) with 4 pixels on both sides is
                // stored as 96, 300, 104, 300. Only consecutive repeats are filtered, so the same
                // segment can still appear again later.
                GetOwner().GetTickAnchor(fraction, out var x, out var y);
                int left = x - tickLeftExtent;
                int top = y - tickTopExtent;
                int right = x + tickRightExtent;
                int bottom = y + tickBottomExtent;
                if (lastTickLeft != left || lastTickTop != top || lastTickRight != right || lastTickBottom != bottom)
                {
                    tickMarks.Add(left, top, right, bottom);
                    lastTickLeft = left;
                    lastTickTop = top;
                    lastTickRight = right;
                    lastTickBottom = bottom;
                }
            }
            if (gridlines != null)
            {
                GetOwner().GetGridlineSegment(fraction, out var gridLeft, out var gridTop, out var gridRight, out var gridBottom);
                if (lastGridLeft != gridLeft || lastGridTop != gridTop || lastGridRight != gridRight || lastGridBottom != gridBottom)
                {
                    gridlines.Add(gridLeft, gridTop, gridRight, gridBottom);
                    lastGridLeft = gridLeft;
                    lastGridTop = gridTop;
                    lastGridRight = gridRight;
                    lastGridBottom = gridBottom;
                }
            }
        }

        /// <summary>
        /// Chooses the target lists for majors (isMajor true) or minors and clears lists that are
        /// turned off. It resets the duplicate filter and sets the tick lengths: 30% of the font
        /// size for majors, 20% for minors.
        /// </summary>
        private void PrepareTicks(ChartRenderState renderState, int count, bool isMajor)
        {
            // Each list in use gets capacity for count segments.
            AxisTickLayout layout = GetOwner().GetTickLayout();
            tickMarks = null;
            gridlines = null;
            tickBottomExtent = 0;
            tickLeftExtent = 0;
            tickRightExtent = 0;
            tickTopExtent = 0;
            lastGridLeft = int.MinValue;
            lastGridTop = int.MinValue;
            lastGridRight = int.MinValue;
            lastGridBottom = int.MinValue;
            lastTickLeft = int.MinValue;
            lastTickTop = int.MinValue;
            lastTickRight = int.MinValue;
            lastTickBottom = int.MinValue;
            SpreadsheetGear.Charts.TickMark tickMark;
            double lengthPercent;
            if (isMajor)
            {
                if (GetOwner().HasMajorTicks())
                {
                    tickMarks = layout.GetMajorTicks();
                    tickMarks.SetCapacity(count);
                }
                else
                {
                    layout.GetMajorTicks().Clear();
                }
                if (GetOwner().HasMajorGridlines())
                {
                    gridlines = layout.GetMajorGridlines();
                    gridlines.SetCapacity(count);
                }
                else
                {
                    layout.GetMajorGridlines().Clear();
                }
                tickMark = GetOwner().GetMajorTickMark();
                lengthPercent = 30.0;
            }
            else
            {
                if (GetOwner().HasMinorTicks())
                {
                    tickMarks = layout.GetMinorTicks();
                    tickMarks.SetCapacity(count);
                }
                else
                {
                    layout.GetMinorTicks().Clear();
                }
                if (GetOwner().HasMinorGridlines())
                {
                    gridlines = layout.GetMinorGridlines();
                    gridlines.SetCapacity(count);
                }
                else
                {
                    layout.GetMinorGridlines().Clear();
                }
                tickMark = GetOwner().GetMinorTickMark();
                lengthPercent = 20.0;
            }
            // Example: a 10-point font gives 3-point majors and 2-point minors, converted to
            // pixels on the device.
            double fontSize = GetLabelMetrics().GetFontSize();
            double length = lengthPercent * fontSize / 100.0;
            int tickLength = renderState.DataIsEmpty.PointsToPixelsX(length);
            // Cross marks draw on both sides, Inside marks only inside, and Outside marks only
            // outside. When the axis sits at the far edge, the two sides swap. On vertical axes
            // inside is to the right; on horizontal axes it is above.
            bool drawInside = tickMark != SpreadsheetGear.Charts.TickMark.Outside;
            bool drawOutside = tickMark != SpreadsheetGear.Charts.TickMark.Inside;
            if (GetOwner().CrossesAtFarSide())
            {
                bool temp = drawInside;
                drawInside = drawOutside;
                drawOutside = temp;
            }
            if (IsVertical())
            {
                if (drawInside)
                {
                    tickRightExtent = tickLength;
                }
                if (drawOutside)
                {
                    tickLeftExtent = tickLength;
                }
            }
            else
            {
                if (drawInside)
                {
                    tickTopExtent = tickLength;
                }
                if (drawOutside)
                {
                    tickBottomExtent = tickLength;
                }
            }
        }
    }

    /// <summary>
    /// One axis line with its tick and gridline segments. The standard layout uses one; the radar
    /// layout uses one per spoke.
    /// </summary>
    internal class AxisTickLayout
    {
        internal class AxisTickLayoutCollection
        {
            private FastList<AxisTickLayout> items;

            internal AxisTickLayoutCollection()
            {
                items = new FastList<AxisTickLayout>();
            }

            internal AxisTickLayout GetItem(int index)
            {
                return items.GetItem(index);
            }

            internal int GetCount()
            {
                return items.GetCount();
            }

            internal AxisTickLayout Add()
            {
                AxisTickLayout item = new AxisTickLayout();
                items.Add(item);
                return item;
            }

            internal void Clear()
            {
                items.RemoveAll();
            }

            internal void DrawAxisLines(RenderContext context, RenderPen pen)
            {
                // A null pen draws nothing.
                if (pen != null)
                {
                    int count = items.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        items.GetItem(i).DrawAxisLine(context, pen);
                    }
                }
            }

            internal void DrawMajorGridlines(RenderContext context, RenderPen pen)
            {
                if (pen != null)
                {
                    int count = items.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        items.GetItem(i).DrawMajorGridlines(context, pen);
                    }
                }
            }

            internal void DrawMinorGridlines(RenderContext context, RenderPen pen)
            {
                if (pen != null)
                {
                    int count = items.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        items.GetItem(i).DrawMinorGridlines(context, pen);
                    }
                }
            }

            /// <summary>
            /// Clears the items and reserves room for capacity new ones.
            /// </summary>
            internal void Reset(int capacity)
            {
                Clear();
                items.EnsureCapacity(capacity);
            }
        }

        private readonly IntBounds.BoundsList majorTicks;

        private readonly IntBounds.BoundsList minorTicks;

        private readonly IntBounds.BoundsList majorGridlines;

        private readonly IntBounds.BoundsList minorGridlines;

        /// <summary>
        /// Start and end of the axis line: X and Y hold the start point, and Width and Height hold
        /// the end point, as the getters show.
        /// </summary>
        private IntBounds bounds;

        internal AxisTickLayout()
        {
            majorTicks = new IntBounds.BoundsList();
            minorTicks = new IntBounds.BoundsList();
            majorGridlines = new IntBounds.BoundsList();
            minorGridlines = new IntBounds.BoundsList();
        }

        internal int GetBottom()
        {
            return bounds.Height;
        }

        internal void SetBottom(int bottom)
        {
            bounds.Height = bottom;
        }

        internal int GetHeight()
        {
            // Absolute, so the result stays positive whichever end is lower.
            return ArrayUtil.Abs(GetBottom() - GetTop());
        }

        internal int GetLeft()
        {
            return bounds.X;
        }

        internal void SetLeft(int left)
        {
            bounds.X = left;
        }

        internal int GetRight()
        {
            return bounds.Width;
        }

        internal void SetRight(int right)
        {
            bounds.Width = right;
        }

        internal int GetTop()
        {
            return bounds.Y;
        }

        internal void SetTop(int top)
        {
            bounds.Y = top;
        }

        internal int GetWidth()
        {
            return ArrayUtil.Abs(GetRight() - GetLeft());
        }

        internal IntBounds.BoundsList GetMajorGridlines()
        {
            return majorGridlines;
        }

        internal IntBounds.BoundsList GetMajorTicks()
        {
            return majorTicks;
        }

        internal IntBounds.BoundsList GetMinorGridlines()
        {
            return minorGridlines;
        }

        internal IntBounds.BoundsList GetMinorTicks()
        {
            return minorTicks;
        }

        internal void DrawAxisLine(RenderContext context, RenderPen pen)
        {
            // Minor ticks, major ticks and the line itself are drawn with the same pen, the line
            // last.
            minorTicks.Draw(context, pen);
            majorTicks.Draw(context, pen);
            context.DrawLine(pen, bounds);
        }

        internal void DrawMajorGridlines(RenderContext context, RenderPen pen)
        {
            majorGridlines.Draw(context, pen);
        }

        internal void DrawMinorGridlines(RenderContext context, RenderPen pen)
        {
            minorGridlines.Draw(context, pen);
        }
    }

    /// <summary>
    /// Axis title as a drawable text object. ReserveSpace adds margin for it, and Arrange measures
    /// it and later places it.
    /// </summary>
    internal class AxisTitleLayout : DataLabelDrawObject
    {
        private readonly AxisLayout owner;

        internal AxisTitleLayout(AxisLayout axisLayout)
        {
            owner = axisLayout;
        }

        internal override UIElementKind GetElementKind()
        {
            return UIElementKind.AxisTitle;
        }

        internal void ReserveSpace(ChartRenderState renderState)
        {
            ChartAxis.AxisTitleElement title = GetTitle();
            title.GetLayout().CheckLayout();
            // A title excluded from layout takes no margin.
            if (!title.IncludeInLayout)
            {
                return;
            }
            // The margin is the label offset plus the title's size across the axis, on the edge
            // where the tick band sits. Example: a near-side vertical axis with offset 6 and title
            // width 20 asks for a left margin of 26.
            int offset = GetLabelOffset(renderState);
            if (IsVertical())
            {
                int size = offset + GetWidth();
                if (CrossesAtFarSide())
                {
                    renderState.EnsureRightMargin(size);
                }
                else
                {
                    renderState.EnsureLeftMargin(size);
                }
                return;
            }
            int height = offset + GetHeight();
            if (CrossesAtFarSide())
            {
                renderState.EnsureTopMargin(height);
            }
            else
            {
                renderState.EnsureBottomMargin(height);
            }
        }

        internal void Arrange(ChartRenderState renderState, AxisTitleLayoutStep step)
        {
            switch (step)
            {
            case AxisTitleLayoutStep.Place:
            {
                ChartRenderer renderer = GetRenderer();
                ChartFrame context = GetChartContext();
                IntRect tickBounds = renderState.ChartBounds;
                IntRect plotBounds = renderState.PlotBounds;
                ChartAxis.AxisTitleElement title = GetTitle();
                ElementLayout layout = title.GetLayout();
                layout.CheckLayout();
                float width = GetWidth();
                float height = GetHeight();
                FloatRect rect;
                // When layout.IsSpecialCustom is set, the title is positioned beside the tick
                // band, centred along the plot box, and stored back through StoreLayout. Otherwise
                // the stored layout rectangle is used with the measured size.
                if (layout.IsSpecialCustom)
                {
                    // included decides both whether the offset applies and which side of the band
                    // edge the title takes.
                    bool included = title.IncludeInLayout || !context.GetPlotAreaImpl().GetLayout().IsSpecialCustom;
                    float offset = (included ? GetLabelOffset(renderState) : 0);
                    float left;
                    float top;
                    if (IsVertical())
                    {
                        bool outward;
                        float edge;
                        // A vertical far-side title goes right of the band when included and left
                        // of it when not. A near-side title goes left when included and right when
                        // not. Example: near side, edge 100, width 20 and offset 6 give left 74.
                        if (CrossesAtFarSide())
                        {
                            outward = included;
                            edge = tickBounds.GetRight();
                        }
                        else
                        {
                            outward = !included;
                            edge = tickBounds.GetLeft();
                        }
                        if (outward)
                        {
                            left = edge + offset;
                        }
                        else
                        {
                            left = edge - width - offset;
                        }
                        top = plotBounds.GetTop() + (plotBounds.GetHeight() - height) / 2f;
                    }
                    else
                    {
                        bool outward;
                        float edge;
                        // Horizontal titles follow the same rule, with the top edge on the far
                        // side and the bottom edge on the near side.
                        if (CrossesAtFarSide())
                        {
                            outward = !included;
                            edge = tickBounds.GetTop();
                        }
                        else
                        {
                            outward = included;
                            edge = tickBounds.GetBottom();
                        }
                        if (outward)
                        {
                            top = edge + offset;
                        }
                        else
                        {
                            top = edge - height - offset;
                        }
                        left = plotBounds.GetLeft() + (plotBounds.GetWidth() - width) / 2f;
                    }
                    float right = left + width;
                    float bottom = top + height;
                    rect = FloatRect.FromLTRB(left, top, right, bottom);
                    renderer.StoreLayout(layout, rect);
                }
                else
                {
                    rect = renderer.ToRect(layout);
                    rect.SetWidth(width);
                    rect.SetHeight(height);
                }
                // The rectangle is kept within the renderer's bounds before it becomes the pixel
                // box.
                renderer.ClampToBounds(ref rect);
                SetPixelBox(IntRect.FromRect(rect));
                break;
            }
            case AxisTitleLayoutStep.Measure:
            {
                RenderContext context = renderState.Renderer;
                ScanContext style = renderState.Target;
                ChartAxis.AxisTitleElement title = GetTitle();
                int orientation = title.Orientation;
                bool vertical = IsVertical();
                // The size limits depend on orientation; the title's text frame is measured
                // word-wrapped within them at the title's orientation.
                int maxWidth = renderState.GetMaxWidth(vertical);
                int maxHeight = renderState.GetMaxHeight(vertical);
                SpreadsheetGear.Shapes.ITextFrame textFrame = ((ChartTextLabel)title).CreateTextFrame();
                Init(context, style, textFrame, orientation, (float)maxWidth, (float)maxHeight, TextFormatFlags.WordWrap);
                break;
            }
            }
        }

        protected override SpreadsheetGear.Charts.IChartFormat GetChartFormat()
        {
            return GetAxisTitle().Format;
        }

        protected override ChartElementKind SelectionKind
        {
            get
            {
                return ChartElementKind.AxisTitle;
            }
        }

        private ChartAxis GetOwnerAxis()
        {
            return GetOwner().GetAxis();
        }

        private AxisLayout GetOwner()
        {
            return owner;
        }

        private SpreadsheetGear.Charts.IAxisTitle GetAxisTitle()
        {
            return GetOwnerAxis().AxisTitle;
        }

        private ChartAxis.AxisTitleElement GetTitle()
        {
            return (ChartAxis.AxisTitleElement)GetAxisTitle();
        }

        private ChartRenderer GetRenderer()
        {
            return GetOwner().GetRenderer();
        }

        private bool LabelsOnFarSide()
        {
            return GetOwner().LabelsOnFarSide();
        }

        private bool CrossesAtFarSide()
        {
            return GetOwner().CrossesAtFarSide();
        }

        private bool IsVertical()
        {
            return GetOwner().IsVertical();
        }

        private ChartFrame GetChartContext()
        {
            return GetOwner().GetChartContext();
        }

        private int GetLabelOffset(ChartRenderState renderState)
        {
            // The extra gap applies only when tick labels are shown on the same side as the tick
            // band, so the title clears them.
            if (GetOwner().HasTickLabels() && CrossesAtFarSide() == LabelsOnFarSide())
            {
                return renderState.LargeGap;
            }
            return 0;
        }
    }
}
