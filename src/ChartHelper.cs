/*
 * Collects the chart layer's shared constants, argument checks and chart-type lookups as internal
 * static members. Callers pass values to the Validate overloads and Check methods, which compare a
 * value or an enum's integer ordinal with fixed bounds and raise through the Throw helpers, each
 * of which wraps a standard .NET exception. The GetPlotKind and GetAxisLayout families reduce a
 * public ChartType, chart, chart group or series to an internal plot kind or axis layout. They
 * prefer the answer of a ChartGroup or ChartSeries2 object when the interface is backed by one.
 * GetAxisPresence, HaveSameAxes and the two Is2D tests then work on those layouts. SnapQuotient
 * and SnapProduct round floating-point results that land a hair off an integer, using
 * MathUtil.Normalize.
 */
using System;
using SpreadsheetGear.Charts;

/// <summary>
/// Every member is const or static, so no instance is needed; the only shared mutable state is the
/// AutoMarkerStyles array.
/// </summary>
internal class ChartHelper {
	/// <summary>
	/// Several constants repeat one value under different names (ZeroValue through ZeroValue16,
	/// TwoValue through TwoValue8, PositionSplitTypeAlt, AreaSizeRepresentsAlt), so editing one
	/// copy leaves the others unchanged.
	/// </summary>
	internal const int MinAxisSeries = 2;
	internal const int MaxIntValue = int.MaxValue;
	internal const int MaxChartLimit = 32000;
	internal const int MaxColorValue = 255;
	internal const int MaxRgbValue = 255;
	/// <summary>
	/// Enum-typed constants name one or two members of each SpreadsheetGear chart enumeration so
	/// other code can use them as typed values.
	/// </summary>
	internal const AxisCrosses DefaultAxisCrosses = AxisCrosses.Automatic;
	internal const AxisCrosses MinimumAxisCrosses = AxisCrosses.Minimum;
	internal const SpreadsheetGear.Charts.AxisGroup PrimaryAxisGroup = SpreadsheetGear.Charts.AxisGroup.Primary;
	internal const SpreadsheetGear.Charts.AxisGroup SecondaryAxisGroup = SpreadsheetGear.Charts.AxisGroup.Secondary;
	internal const AxisType CategoryAxisType = AxisType.Category;
	internal const AxisType SeriesAxisType = AxisType.Series;
	internal const BarShape BoxBarShape = BarShape.Box;
	internal const BarShape PyramidToPointBarShape = BarShape.PyramidToPoint;
	internal const CategoryType AutomaticScaleCategoryType = CategoryType.AutomaticScale;
	internal const CategoryType TimeScaleCategoryType = CategoryType.TimeScale;
	internal const ChartType AreaChartType = ChartType.Area;
	internal const ChartType XYScatterSmoothNoMarkersChartType = ChartType.XYScatterSmoothNoMarkers;
	internal const ChartSplitType PositionSplitType = ChartSplitType.Position;
	internal const ChartSplitType PositionSplitTypeAlt = ChartSplitType.Position;
	internal const ChartSplitType CustomSplitType = ChartSplitType.Custom;
	internal const DataLabelPosition MixedDataLabelPosition = DataLabelPosition.Mixed;
	internal const DataLabelPosition CustomDataLabelPosition = DataLabelPosition.Custom;
	internal const DisplayBlanksAs NotPlottedDisplayBlanksAs = DisplayBlanksAs.NotPlotted;
	internal const DisplayBlanksAs InterpolatedDisplayBlanksAs = DisplayBlanksAs.Interpolated;
	internal const EndStyleCap NoCapEndStyle = EndStyleCap.NoCap;
	internal const EndStyleCap CapEndStyle = EndStyleCap.Cap;
	internal const ErrorBarDirection XErrorBarDirection = ErrorBarDirection.X;
	internal const ErrorBarDirection YErrorBarDirection = ErrorBarDirection.Y;
	internal const ErrorBarInclude NoneErrorBarInclude = ErrorBarInclude.None;
	internal const ErrorBarInclude BothErrorBarInclude = ErrorBarInclude.Both;
	internal const ErrorBarType PercentErrorBarType = ErrorBarType.Percent;
	internal const ErrorBarType StErrorErrorBarType = ErrorBarType.StError;
	internal const MarkerStyle AutomaticMarkerStyle = MarkerStyle.Automatic;
	internal const MarkerStyle PlusMarkerStyle = MarkerStyle.Plus;
	internal const LegendPosition BottomLegendPosition = LegendPosition.Bottom;
	internal const LegendPosition CustomLegendPosition = LegendPosition.Custom;
	internal const RowCol ColumnsRowCol = RowCol.Columns;
	internal const RowCol RowsRowCol = RowCol.Rows;
	internal const ScaleType LinearScaleType = ScaleType.Linear;
	internal const ScaleType LogScaleType = ScaleType.Logarithmic;
	internal const SizeRepresents AreaSizeRepresents = SizeRepresents.Area;
	internal const SizeRepresents AreaSizeRepresentsAlt = SizeRepresents.Area;
	internal const SizeRepresents WidthSizeRepresents = SizeRepresents.Width;
	internal const TickLabelPosition NoTickLabelPosition = TickLabelPosition.None;
	internal const TickLabelPosition NextToAxisTickLabelPosition = TickLabelPosition.NextToAxis;
	internal const TickMark NoTickMark = TickMark.None;
	internal const TickMark CrossTickMark = TickMark.Cross;
	internal const TimeUnit DaysTimeUnit = TimeUnit.Days;
	internal const TimeUnit YearsTimeUnit = TimeUnit.Years;
	internal const TrendlineType LinearTrendlineType = TrendlineType.Linear;
	internal const TrendlineType MovingAverageTrendlineType = TrendlineType.MovingAvg;
	internal const int MinOneValue = 1;
	internal const int DefaultOneValue = 1;
	internal const int MaxIntMinusOne = int.MaxValue - 1;
	/// <summary>
	/// ClampToChartLimit(double) caps at this value, while ClampToChartLimit(int) caps at
	/// ChartLimit.
	/// </summary>
	internal const int MaxChartLimitExclusive = 31999;
	internal const int ZeroValue = 0;
	internal const int TenValue = 10;
	internal const int TwoValue = 2;
	internal const int ThousandValue = 1000;
	internal const int OneValueAlt = 1;
	internal const int MaxDisplayLimit = 999999999;
	internal const int UnitStep = 1;
	internal const int UnitIncrement = 1;
	internal const int ThousandLimit = 1000;
	internal const int HundredValue = 100;
	internal const int ZeroIndex = 0;
	internal const int ThreeHundredValue = 300;
	internal const int HundredLimit = 100;
	internal const int OneMinimum = 1;
	internal const int TwoThousandValue = 2000;
	internal const int FiftyValue = 50;
	internal const int ZeroValue2 = 0;
	internal const int TenValue2 = 10;
	internal const int NinetyValue = 90;
	internal const int FifteenValue = 15;
	internal const int NegativeNinety = -90;
	internal const int ZeroValue3 = 0;
	internal const int NinetyValue2 = 90;
	internal const int ZeroValue4 = 0;
	internal const int TwentyFiveValue = 25;
	internal const int ZeroValue5 = 0;
	internal const int ZeroValue6 = 0;
	internal const int ZeroValue7 = 0;
	internal const int ThreeSixtyValue = 360;
	internal const int HundredFiftyValue = 150;
	internal const int ZeroValue8 = 0;
	internal const int FiveHundredValue = 500;
	internal const int HundredFiftyValue2 = 150;
	internal const int ThirtyThreeValue = 33;
	internal const int ZeroValue9 = 0;
	internal const int FiveHundredValue2 = 500;
	internal const int HundredValue2 = 100;
	internal const int FiveValue = 5;
	internal const int FiveHundredValue3 = 500;
	internal const int FiveValue2 = 5;
	internal const int TwoValue2 = 2;
	internal const int SeventyTwoValue = 72;
	internal const int ZeroValue10 = 0;
	internal const int NegativeTen = -10;
	internal const int NegativeHundred = -100;
	internal const int HundredValue3 = 100;
	internal const int ThirtyValue = 30;
	internal const int ZeroValue11 = 0;
	internal const int TwoHundredValue = 200;
	internal const int TwentyValue = 20;
	internal const int ZeroValue12 = 0;
	internal const int ThreeSixtyValue2 = 360;
	internal const int SeventyFiveValue = 75;
	internal const int FiveValue3 = 5;
	internal const int TwoHundredValue2 = 200;
	internal const int TenValue3 = 10;
	internal const int ZeroValue13 = 0;
	internal const int HundredValue4 = 100;
	internal const int TwoValue3 = 2;
	internal const int ZeroValue14 = 0;
	internal const int ChartLimit = 32000;
	internal const int TwoValue4 = 2;
	internal const int ZeroValue15 = 0;
	internal const int ZeroValue16 = 0;
	internal const int HundredValue5 = 100;
	internal const double ZeroDouble = 0.0;
	internal const double ZeroDouble2 = 0.0;
	internal const double HalfValue = 0.5;
	internal const double MaxDoubleValue = double.MaxValue;
	internal const double ZeroDouble3 = 0.0;
	internal const double ZeroDouble4 = 0.0;
	internal const double MaxDoubleValue2 = double.MaxValue;
	internal const double ZeroDouble5 = 0.0;
	internal const int TwoValue5 = 2;
	internal const int OneValue = 1;
	internal const int TwoValue6 = 2;
	internal const int SixValue = 6;
	internal const int TwoValue7 = 2;
	internal const int TwoValue8 = 2;
	/// <summary>
	/// ByteLimit (255) is the value tested by CheckSeriesCount, CheckTrendlineCount and
	/// CheckOrientation, and it is also printed in their messages, so the test and the text change
	/// together.
	/// </summary>
	internal const int ByteLimit = 255;
	/// <summary>
	/// GetElementName returns three of these names; for the chart title it returns an equal literal
	/// instead of a constant.
	/// </summary>
	internal const string AxisTitleName = "Axis Title";
	internal const string ChartTitleName = "Chart Title";
	internal const string ChartAreaName = "Chart Area";
	internal const string ChartTitleName2 = "Chart Title";
	internal const string LegendName = "Legend";
	internal const string PlotAreaName = "Plot Area";
	/// <summary>
	/// Exception texts; the ThrowInvalidFor helpers at the end of the class pass several of them to
	/// ThrowInvalidOperation, and this class does not reference the others.
	/// </summary>
	internal const string Not3DMessage = "This operation is not valid on 3-Dimensional charts.";
	internal const string Not2DMessage = "This operation is not valid on 2-Dimensional charts.";
	internal const string BubbleOnlyMessage = "This operation is only valid on Bubble charts.";
	internal const string InvalidAxisTypeMessage = "This operation is not valid on the current axis type.";
	internal const string CannotShareAxisMessage = "Unable to share axis with this series type.";
	internal const string PrimaryAxisRequiredMessage = "At least one series must remain on primary axis.";
	internal const string InvalidChartObjectMessage = "This operation is not valid on the current chart object.";
	internal const string InvalidChartTypeMessage = "This operation is not valid on the current chart type.";
	internal const string LogScaleOnlyMessage = "This operation is only valid on logarithmic scales.";
	internal const string InvalidTrendlineLabelMessage = "This operation is not valid on a trendline label.";
	internal const string InvalidTrendlineTypeMessage = "This operation is not valid on the current trendline type.";
	internal const string MainSeriesOnlyMessage = "This operation is only valid on the main chart series collection.";
	internal const string InvalidDataValueTypeMessage = "Invalid data value type.";
	internal const string InvalidFormulaMessage = "Invalid formula.";
	internal const string InvalidNumberFormatMessage = "Invalid number format.";
	internal const float ThreeQuarterValue = 0.75f;
	internal const float TwoAndQuarterValue = 2.25f;
	internal const float OneFloat = 1f;
	internal const float FourFloat = 4f;
	internal const short HundredFortyValue = 140;
	internal const short HundredShort = 100;
	internal const short SixtyValue = 60;

	/// <summary>
	/// Nine marker styles in a fixed order, held in a static array that is not readonly, so every
	/// user of the class sees one shared copy of its contents.
	/// </summary>
	internal static MarkerStyle[] AutoMarkerStyles = new MarkerStyle[] {
		MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star,
		MarkerStyle.Circle, MarkerStyle.Plus, MarkerStyle.Dot, MarkerStyle.Dash
	};

	internal static void CheckSeriesCount(int count) {
		// Throws InvalidOperationException only when count equals ByteLimit; for example, a count
		// of 255 gives "Number of series cannot exceed 255.".
		if (count == ChartHelper.ByteLimit) {
			ThrowInvalidOperation("Number of series cannot exceed " + ChartHelper.ByteLimit.ToString() + ".");
		}
	}
	internal static void CheckTrendlineCount(int count) {
		// Same test as CheckSeriesCount, with a trendline message built from the same ByteLimit
		// constant.
		if (count == ChartHelper.ByteLimit) {
			ThrowInvalidOperation("Number of trendlines cannot exceed " + ChartHelper.ByteLimit.ToString() + ".");
		}
	}
	internal static void CheckOrientation(int orientation) {
		// Accepts any value from -90 through 90, plus ByteLimit as the single value outside that
		// band. For example, 90 and 255 pass, and 91 and 254 raise ArgumentOutOfRangeException.
		if (orientation < -90 || orientation > 90) {
			if (orientation != ChartHelper.ByteLimit) {
				ThrowArgumentOutOfRange("Orientation");
			}
		}
	}
	internal static void CheckDataPointCount(int count) {
		// Only a count of exactly zero is rejected here.
		if (count == 0) {
			ThrowInvalidOperation("At least one data point is required.");
		}
	}
	internal static void Validate(AxisCrosses value) {
		// Each Validate overload in this class casts the enum to int and checks it against its
		// lowest and highest accepted ordinals. An out-of-range value, such as a cast integer,
		// raises ArgumentOutOfRangeException named after the enum. Overloads that name special
		// members test those members first, so they get a specific ArgumentException before the
		// generic range check runs.
		if ((int)value < 0 || (int)value > 3) {
			ThrowArgumentOutOfRange("AxisCrosses");
		}
	}
	internal static void Validate(SpreadsheetGear.Charts.AxisGroup value) {
		if ((int)value < 0 || (int)value > 1) {
			ThrowArgumentOutOfRange("AxisGroup");
		}
	}
	internal static void Validate(AxisType value) {
		if ((int)value < 0 || (int)value > 2) {
			ThrowArgumentOutOfRange("AxisType");
		}
	}
	internal static void Validate(BarShape value) {
		if ((int)value < 0 || (int)value > 5) {
			ThrowArgumentOutOfRange("BarShape");
		}
	}
	internal static void Validate(CategoryType value) {
		if ((int)value < 0 || (int)value > 2) {
			ThrowArgumentOutOfRange("CategoryType");
		}
	}
	internal static void Validate(ChartElementPosition value) {
		// Custom gets its own message. The next check then accepts ordinal 0 only, so every other
		// member is rejected as out of range.
		if (value == ChartElementPosition.Custom) {
			ThrowArgument("Custom chart element position is read only for manual positioned objects.");
		}
		if ((int)value != 0) {
			ThrowArgumentOutOfRange("ChartElementPosition");
		}
	}
	internal static void Validate(ChartType value, bool forSeries) {
		// Combination is always rejected, because it is built from per-series types. The four
		// stock types are rejected only when forSeries is true, by way of
		// ThrowInvalidForChartType.
		switch (value) {
			case ChartType.Combination:
				ThrowArgument("Combination charts are created by applying various chart types to individual series.");
				break;
			case ChartType.StockHLC:
			case ChartType.StockOHLC:
			case ChartType.StockVHLC:
			case ChartType.StockVOHLC:
				if (forSeries) {
					ThrowInvalidForChartType();
				}
				break;
		}
		// The bounds 0 through 73 match the ordinals that GetChartTypes enumerates.
		if ((int)value < 0 || (int)value > 73) {
			ThrowArgumentOutOfRange("ChartType");
		}
	}
	internal static void CheckSeriesCountForChartType(ChartType chartType, int seriesCount) {
		// The value -1 means no series count rule applies. The stock types demand an exact count:
		// 3 for HLC, 4 for OHLC and VHLC, 5 for VOHLC. Surface types demand at least 2.
		int required = -1;
		bool exact = true;
		switch (chartType) {
			case ChartType.StockHLC:
				required = 3;
				break;
			case ChartType.StockOHLC:
			case ChartType.StockVHLC:
				required = 4;
				break;
			case ChartType.StockVOHLC:
				required = 5;
				break;
			case ChartType.Surface:
			case ChartType.SurfaceTopView:
			case ChartType.SurfaceTopViewWireframe:
			case ChartType.SurfaceWireframe:
				required = 2;
				exact = false;
				break;
		}
		// For example, StockOHLC with 3 series fails the exact test with "Chart type requires
		// exactly 4 series.". Surface with 3 series passes, and Surface with 1 series fails the
		// at-least test.
		if (required != -1) {
			if (exact) {
				if (seriesCount != required) {
					ThrowInvalidOperation("Chart type requires exactly " + required.ToString() + " series.");
					return;
				}
			}
			else if (seriesCount < required) {
				ThrowInvalidOperation("Chart type requires at least " + required.ToString() + " series.");
			}
		}
	}
	internal static void Validate(ChartSplitType value) {
		if ((int)value < 0 || (int)value > 3) {
			ThrowArgumentOutOfRange("ChartSplitType");
		}
	}
	internal static void Validate(DataLabelPosition value) {
		switch (value) {
			// Mixed and Custom are rejected with their own messages before the range check, which
			// runs from -1 through 10.
			case DataLabelPosition.Mixed:
				ThrowArgument("Mixed data label position is read only.");
				break;
			case DataLabelPosition.Custom:
				ThrowArgument("Custom data label position is read only for manual positioned data labels.");
				break;
		}
		if ((int)value < -1 || (int)value > 10) {
			ThrowArgumentOutOfRange("DataLabelPosition");
		}
	}
	internal static void Validate(DisplayBlanksAs value) {
		if ((int)value < 0 || (int)value > 2) {
			ThrowArgumentOutOfRange("DisplayBlanksAs");
		}
	}
	internal static void Validate(EndStyleCap value) {
		if ((int)value < 0 || (int)value > 1) {
			ThrowArgumentOutOfRange("EndStyleCap");
		}
	}
	internal static void Validate(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, bool customRequired) {
		// Equality operators share precedence and group left to right, so this reads (type ==
		// Custom) != customRequired. For example, with customRequired true and type Percent, false
		// != true holds and the "only valid with custom" message is thrown. With customRequired
		// false and type Custom, the other message is thrown.
		if (type == ErrorBarType.Custom != customRequired) {
			if (customRequired) {
				ThrowArgument("This operation is only valid with custom error bar type.");
			}
			else {
				ThrowArgument("This operation is not valid with custom error bar type.");
			}
		}
		if ((int)direction < 0 || (int)direction > 1) {
			ThrowArgumentOutOfRange("ErrorBarDirection");
		}
		if ((int)include < 0 || (int)include > 3) {
			ThrowArgumentOutOfRange("ErrorBarInclude");
		}
		// The accepted type ordinals start at 1, not 0.
		if ((int)type < 1 || (int)type > 5) {
			ThrowArgumentOutOfRange("ErrorBarType");
		}
	}
	internal static void Validate(LegendPosition value) {
		// Custom is refused before the 0 through 7 range check, so it gets the read-only message.
		if (value == LegendPosition.Custom) {
			ThrowArgument("Custom legend position is read only for manual positioned legends.");
		}
		if ((int)value < 0 || (int)value > 7) {
			ThrowArgumentOutOfRange("LegendPosition");
		}
	}
	internal static void Validate(MarkerStyle value) {
		// MarkerStyle accepts ordinals from -1 through 9; TrendlineType below accepts -1 through
		// 4.
		if ((int)value < -1 || (int)value > 9) {
			ThrowArgumentOutOfRange("MarkerStyle");
		}
	}
	internal static void Validate(RowCol value) {
		if ((int)value < 0 || (int)value > 1) {
			ThrowArgumentOutOfRange("RowCol");
		}
	}
	internal static void Validate(ScaleType value) {
		if ((int)value < 0 || (int)value > 1) {
			ThrowArgumentOutOfRange("ScaleType");
		}
	}
	internal static void Validate(SizeRepresents value) {
		// SizeRepresents starts at ordinal 1, so 0 is rejected.
		if ((int)value < 1 || (int)value > 2) {
			ThrowArgumentOutOfRange("SizeRepresents");
		}
	}
	internal static void Validate(TickLabelPosition value) {
		if ((int)value < 0 || (int)value > 3) {
			ThrowArgumentOutOfRange("TickLabelPosition");
		}
	}
	internal static void Validate(TickMark value) {
		if ((int)value < 0 || (int)value > 3) {
			ThrowArgumentOutOfRange("TickMark");
		}
	}
	internal static void Validate(TimeUnit value) {
		if ((int)value < 0 || (int)value > 2) {
			ThrowArgumentOutOfRange("TimeUnit");
		}
	}
	internal static void Validate(TrendlineType value) {
		if ((int)value < -1 || (int)value > 4) {
			ThrowArgumentOutOfRange("TrendlineType");
		}
	}
	internal static void CheckPositive(double value, string name) {
		// Zero itself fails. For example, 0.0 throws with the text "name - Value must be greater
		// than zero".
		if (value <= 0.0) {
			ThrowArgumentOutOfRange(name + " - Value must be greater than zero");
		}
	}
	internal static void CheckMinimum(int value, int minimum, string name) {
		// The minimum is inclusive. For example, CheckMinimum(0, 1, name) throws, and
		// CheckMinimum(1, 1, name) passes.
		if (value < minimum) {
			ThrowArgumentOutOfRange(name + " - Value must be greater than or equal to " + minimum.ToString());
		}
	}
	internal static void CheckMinimum(double value, double minimum, string name) {
		if (value < minimum) {
			ThrowArgumentOutOfRange(name + " - Value must be greater than or equal to " + minimum.ToString());
		}
	}
	internal static void CheckRange(int value, int minimum, int maximum, string name) {
		// Both ends are inclusive. For example, with bounds 0 and 100, the value 100 passes and
		// 101 throws with "name - Value must be between 0 and 100".
		if (value < minimum || value > maximum) {
			ThrowArgumentOutOfRange(name + " - Value must be between " + minimum.ToString() + " and " + maximum.ToString());
		}
	}
	internal static void CheckRange(double value, double minimum, double maximum, string name) {
		// The double bounds are formatted with double.ToString, so the message follows the current
		// culture's number format.
		if (value < minimum || value > maximum) {
			ThrowArgumentOutOfRange(name + " - Value must be between " + minimum.ToString() + " and " + maximum.ToString());
		}
	}
	internal static bool AreEqual(ElementLayout first, ElementLayout second) {
		// Two nulls, or the same instance, compare equal. Exactly one null compares unequal.
		// Otherwise the result comes from IsSameAs (or FrameEquals for frame formats).
		return ReferenceEquals(first, second) || (first != null && second != null && first.IsSameAs(second));
	}
	internal static bool AreEqual(TextBody first, TextBody second) {
		return ReferenceEquals(first, second) || (first != null && second != null && first.IsSameAs(second));
	}
	internal static bool AreEqual(ChartFrameFormat first, ChartFrameFormat second) {
		return ReferenceEquals(first, second) || (first != null && second != null && first.FrameEquals(second));
	}
	internal static int ClampToChartLimit(double value) {
		// Math.Min caps the value at 31999, and the int cast then truncates toward zero. For
		// example, 40000.7 gives 31999, 12.9 gives 12 and -3.7 gives -3. Values below the cap are
		// not raised.
		return (int)Math.Min(value, ChartHelper.MaxChartLimitExclusive);
	}
	internal static int ClampToChartLimit(int value) {
		// Caps at ChartLimit (32000) and leaves smaller values, negatives included, unchanged.
		return Math.Min(value, ChartHelper.ChartLimit);
	}
	internal static bool IsExcludedChartType(ChartType chartType) {
		// Returns false whatever the type, so no chart type is excluded by this test.
		return false;
	}
	internal static bool IsFormula(string text) {
		// The text needs a leading "=" and at least one more character. For example, "=A1" is
		// true, while "=" alone, "" and null are false.
		return text != null && text.Length > 1 && text.StartsWith("=");
	}
	internal static bool UsesNewerVersionFeatures(Workbook item) {
		// True when the workbook's version flags contain either of the two flags; the other bits
		// are masked off.
		return (item.GetVersionFlags() & (Workbook.AppVersionFlags.Excel2007 | Workbook.AppVersionFlags.Excel2010)) != 0;
	}
	internal static double SnapQuotient(double value, double divisor) {
		// DoubleMath (Divide/Multiply/Normalize) is in no build: the check product is taken to 15
		// significant digits by MathUtil.Normalize, which the 0.3 / 0.1 example needs.
		double quotient = value / divisor;
		// Math.Round rounds half to even. For example, 0.3 / 0.1 gives 2.9999999999999996, which
		// rounds to 3. Then 0.1 * 3 is 0.30000000000000004, which normalizes to 0.3 and equals the
		// normalized 0.3, so the exact integer 3 is returned.
		int rounded = (int)Math.Round(quotient);
		double check = MathUtil.Normalize(divisor * rounded);
		// If multiplying back does not reproduce the value, the raw quotient is kept. For example,
		// 7 / 2 gives 3.5, which rounds to 4, and 2 * 4 = 8 is not 7, so 3.5 is returned.
		if (MathUtil.Normalize(value) == check) {
			quotient = rounded;
		}
		return quotient;
	}
	internal static double SnapProduct(double value, double factor) {
		// Mirrors SnapQuotient: the product is rounded, and the integer is accepted only when
		// dividing it by value gives back factor after normalization.
		double product = value * factor;
		int rounded = (int)Math.Round(product);
		double check = MathUtil.Normalize(rounded / value);
		// For example, 0.5 * 7 = 3.5 rounds to 4, and 4 / 0.5 = 8 is not 7, so 3.5 is kept. A
		// product that misses an integer only by float error divides back to factor and is
		// replaced by the integer.
		if (MathUtil.Normalize(factor) == check) {
			product = rounded;
		}
		return product;
	}
	/// <summary>
	/// The logarithm of value to the axis's log base.
	/// </summary>
	internal static double Log(double value, double logBase) {
		return MathUtil.Log(value, logBase);
	}
	/// <summary>
	/// The log base raised to exponent: the inverse of Log.
	/// </summary>
	internal static double Power(double logBase, double exponent) {
		return MathUtil.Power(logBase, exponent);
	}
	internal static ChartGroupType GetPlotKind(ChartType chartType) {
		// Maps each public chart type to its plot family. Surface, radar, area, bar or column
		// (including the cone, cylinder and pyramid shapes), scatter with bubble, pie with
		// doughnut, and line each form a group.
		switch (chartType) {
			case ChartType.SurfaceTopView:
			case ChartType.SurfaceWireframe:
			case ChartType.Surface:
			case ChartType.SurfaceTopViewWireframe:
				return ChartGroupType.Surface;
			case ChartType.RadarFilled:
			case ChartType.RadarMarkers:
			case ChartType.Radar:
				return ChartGroupType.Radar;
			case ChartType.AreaStacked1003D:
			case ChartType.AreaStacked3D:
			case ChartType.AreaStacked100:
			case ChartType.AreaStacked:
			case ChartType.Area3D:
			case ChartType.Area:
				return ChartGroupType.Area;
			case ChartType.BarStacked100:
			case ChartType.BarStacked3D:
			case ChartType.BarStacked1003D:
			case ChartType.BarStacked:
			case ChartType.BarClustered3D:
			case ChartType.BarClustered:
			case ChartType.ColumnStacked100:
			case ChartType.ColumnStacked3D:
			case ChartType.ColumnStacked1003D:
			case ChartType.ColumnStacked:
			case ChartType.Column3D:
			case ChartType.ColumnClustered3D:
			case ChartType.ColumnClustered:
			case ChartType.ConeBarStacked100:
			case ChartType.ConeBarStacked:
			case ChartType.ConeBarClustered:
			case ChartType.ConeColStacked100:
			case ChartType.ConeColStacked:
			case ChartType.ConeColClustered:
			case ChartType.ConeCol:
			case ChartType.CylinderBarStacked100:
			case ChartType.CylinderBarStacked:
			case ChartType.CylinderBarClustered:
			case ChartType.CylinderColStacked100:
			case ChartType.CylinderColStacked:
			case ChartType.CylinderColClustered:
			case ChartType.CylinderCol:
			case ChartType.PyramidBarStacked100:
			case ChartType.PyramidBarStacked:
			case ChartType.PyramidBarClustered:
			case ChartType.PyramidColStacked100:
			case ChartType.PyramidColStacked:
			case ChartType.PyramidColClustered:
			case ChartType.PyramidCol:
				return ChartGroupType.Bar;
			case ChartType.XYScatter:
			case ChartType.XYScatterLines:
			case ChartType.XYScatterLinesNoMarkers:
			case ChartType.XYScatterSmooth:
			case ChartType.XYScatterSmoothNoMarkers:
			case ChartType.Bubble:
			case ChartType.Bubble3DEffect:
				return ChartGroupType.Scatter;
			case ChartType.Pie3D:
			case ChartType.PieExploded3D:
			case ChartType.Doughnut:
			case ChartType.DoughnutExploded:
			case ChartType.Pie:
			case ChartType.PieExploded:
				return ChartGroupType.Pie;
			case ChartType.LineMarkersStacked100:
			case ChartType.LineMarkersStacked:
			case ChartType.LineMarkers:
			case ChartType.LineStacked100:
			case ChartType.LineStacked:
			// The two stock types without volume are grouped with line charts.
			case ChartType.StockHLC:
			case ChartType.StockOHLC:
			case ChartType.Line3D:
			case ChartType.Line:
				return ChartGroupType.Line;
			// Bar-of-pie and pie-of-pie share their own plot kind, separate from Pie.
			case ChartType.BarOfPie:
			case ChartType.PieOfPie:
				return ChartGroupType.BopPop;
			// The volume stock types and Combination map to Area explicitly, the same as the
			// default branch for any unlisted value.
			case ChartType.StockVHLC:
			case ChartType.StockVOHLC:
			case ChartType.Combination:
				return ChartGroupType.Area;
			default:
				return ChartGroupType.Area;
		}
	}
	internal static ChartTypeInternal GetAxisLayout(ChartType chartType) {
		// Same grouping idea as GetPlotKind, but 2-D and 3-D forms map to separate layouts, and
		// pies and doughnuts are split apart. Cone, cylinder and pyramid bars count as Bar3D, and
		// the column forms of those shapes count as Column3D.
		switch (chartType) {
			case ChartType.Area:
			case ChartType.AreaStacked:
			case ChartType.AreaStacked100:
				return ChartTypeInternal.Area;
			case ChartType.Area3D:
			case ChartType.AreaStacked1003D:
			case ChartType.AreaStacked3D:
				return ChartTypeInternal.Area3D;
			case ChartType.BarClustered:
			case ChartType.BarStacked:
			case ChartType.BarStacked100:
				return ChartTypeInternal.Bar;
			case ChartType.BarClustered3D:
			case ChartType.BarStacked1003D:
			case ChartType.BarStacked3D:
			case ChartType.ConeBarClustered:
			case ChartType.ConeBarStacked:
			case ChartType.ConeBarStacked100:
			case ChartType.CylinderBarClustered:
			case ChartType.CylinderBarStacked:
			case ChartType.CylinderBarStacked100:
			case ChartType.PyramidBarClustered:
			case ChartType.PyramidBarStacked:
			case ChartType.PyramidBarStacked100:
				return ChartTypeInternal.Bar3D;
			case ChartType.ColumnClustered:
			case ChartType.ColumnStacked:
			case ChartType.ColumnStacked100:
				return ChartTypeInternal.Column;
			case ChartType.Column3D:
			case ChartType.ColumnClustered3D:
			case ChartType.ColumnStacked1003D:
			case ChartType.ColumnStacked3D:
			case ChartType.ConeCol:
			case ChartType.ConeColClustered:
			case ChartType.ConeColStacked:
			case ChartType.ConeColStacked100:
			case ChartType.CylinderCol:
			case ChartType.CylinderColClustered:
			case ChartType.CylinderColStacked:
			case ChartType.CylinderColStacked100:
			case ChartType.PyramidCol:
			case ChartType.PyramidColClustered:
			case ChartType.PyramidColStacked:
			case ChartType.PyramidColStacked100:
				return ChartTypeInternal.Column3D;
			case ChartType.Bubble:
			case ChartType.Bubble3DEffect:
			case ChartType.XYScatter:
			case ChartType.XYScatterLines:
			case ChartType.XYScatterLinesNoMarkers:
			case ChartType.XYScatterSmooth:
			case ChartType.XYScatterSmoothNoMarkers:
				return ChartTypeInternal.Scatter;
			case ChartType.Doughnut:
			case ChartType.DoughnutExploded:
				return ChartTypeInternal.Doughnut;
			// Unlike GetPlotKind, bar-of-pie and pie-of-pie fall into the plain Pie layout.
			case ChartType.BarOfPie:
			case ChartType.Pie:
			case ChartType.PieExploded:
			case ChartType.PieOfPie:
				return ChartTypeInternal.Pie;
			case ChartType.Pie3D:
			case ChartType.PieExploded3D:
				return ChartTypeInternal.Pie3D;
			case ChartType.Line:
			case ChartType.LineMarkers:
			case ChartType.LineMarkersStacked:
			case ChartType.LineMarkersStacked100:
			case ChartType.LineStacked:
			case ChartType.LineStacked100:
			case ChartType.StockHLC:
			case ChartType.StockOHLC:
				return ChartTypeInternal.Line;
			case ChartType.Line3D:
				return ChartTypeInternal.Line3D;
			case ChartType.Radar:
			case ChartType.RadarFilled:
			case ChartType.RadarMarkers:
				return ChartTypeInternal.Radar;
			case ChartType.Surface:
			case ChartType.SurfaceTopView:
			case ChartType.SurfaceTopViewWireframe:
			case ChartType.SurfaceWireframe:
				return ChartTypeInternal.Surface;
			case ChartType.Combination:
			case ChartType.StockVHLC:
			case ChartType.StockVOHLC:
				return ChartTypeInternal.Area;
			default:
				return ChartTypeInternal.Area;
		}
	}
	internal static ChartTypeInternal GetAxisLayout(IChart chart, SpreadsheetGear.Charts.AxisGroup axisGroup) {
		// Takes the first chart group, in collection order, whose AxisGroup matches. A later group
		// on the same axis group is never consulted.
		IChartGroup found = null;
		IChartGroups groups = chart.ChartGroups;
		for (int i = 0; i < groups.Count; i++) {
			IChartGroup group = groups[i];
			if (group.AxisGroup == axisGroup) {
				found = group;
				break;
			}
		}
		if (found != null) {
			return GetAxisLayout(found);
		}
		// No group on that axis group, so the chart's overall ChartType decides the layout.
		return GetAxisLayout(chart.ChartType);
	}
	/// <summary>
	/// A ChartGroup answers for itself. Any other group uses its first series, and an empty
	/// group falls back to the chart type.
	/// </summary>
	internal static ChartTypeInternal GetAxisLayout(IChartGroup group) {
		ChartGroup impl = group as ChartGroup;
		if (impl != null) {
			return impl.GetChartFamily();
		}
		// Recurses into the ISeries overload, which may itself return the series' own chart
		// group's family when the series is a ChartSeries2.
		if (group.SeriesCollection.Count > 0) {
			return GetAxisLayout(group.SeriesCollection[0]);
		}
		return GetAxisLayout(group.Chart.ChartType);
	}
	internal static ChartTypeInternal GetAxisLayout(ISeries series) {
		// A ChartSeries2 answers through the chart group it belongs to, so all its group's series
		// share one layout. Any other series falls back to its own ChartType.
		ChartSeries2 impl = series as ChartSeries2;
		if (impl != null) {
			return impl.GetChartGroup().GetChartFamily();
		}
		return GetAxisLayout(series.ChartType);
	}
	internal static ChartGroupType GetPlotKind(IChartGroup group) {
		// Follows the same three-step fallback as GetAxisLayout(IChartGroup), but returns a plot
		// kind instead of a layout.
		ChartGroup impl = group as ChartGroup;
		if (impl != null) {
			return impl.GetPlotKind();
		}
		if (group.SeriesCollection.Count > 0) {
			return GetPlotKind(group.SeriesCollection[0]);
		}
		return GetPlotKind(group.Chart.ChartType);
	}
	internal static ChartGroupType GetPlotKind(ISeries series) {
		ChartSeries2 impl = series as ChartSeries2;
		if (impl != null) {
			return impl.GetChartGroup().GetPlotKind();
		}
		return GetPlotKind(series.ChartType);
	}
	internal static SimpleList<ChartType> GetChartTypes(bool skipAll) {
		// Walks every ordinal from 0 through 73 inclusive and casts each to ChartType. When
		// skipAll is true nothing is added, and the list comes back with no items.
		int first = 0;
		int last = 73;
		SimpleList<ChartType> list = new SimpleList<ChartType>(last - first);
		for (int value = first; value <= last; value++) {
			ChartType chartType = (ChartType)value;
			if (!skipAll) {
				list.Add(chartType);
			}
		}
		return list;
	}
	internal static string GetElementName(ChartElementKind kind) {
		// Only four element kinds have names. Any other kind gets an empty string.
		switch (kind) {
			case ChartElementKind.ChartArea:
				return ChartHelper.ChartAreaName;
			case ChartElementKind.ChartTitle:
				return "Chart Title";
			case ChartElementKind.Legend:
				return ChartHelper.LegendName;
			case ChartElementKind.PlotArea:
				return ChartHelper.PlotAreaName;
			default:
				return "";
		}
	}
	internal static float GetLineWidth(SpreadsheetGear.BorderWeight weight) {
		// Thin, Medium and Thick map to 1, 2 and 3. Every other weight falls to 0.25.
		switch (weight) {
			case SpreadsheetGear.BorderWeight.Thin:
				return 1f;
			case SpreadsheetGear.BorderWeight.Medium:
				return 2f;
			case SpreadsheetGear.BorderWeight.Thick:
				return 3f;
			default:
				return 0.25f;
		}
	}
	/// <summary>
	/// These helpers always throw, but they are declared void. The compiler cannot see that, so
	/// callers that must return a value still need a return or throw after the call.
	/// </summary>
	internal static void ThrowArgumentNull() {
		throw new ArgumentNullException();
	}
	internal static void ThrowArgument(string message) {
		throw new ArgumentException(message);
	}
	/// <summary>
	/// The single string goes to the ArgumentOutOfRangeException(string paramName) constructor.
	/// Texts built by CheckRange and the other checks therefore arrive as the parameter name, not
	/// as the message.
	/// </summary>
	internal static void ThrowArgumentOutOfRange(string name) {
		throw new ArgumentOutOfRangeException(name);
	}
	internal static void ThrowIndexOutOfRange() {
		throw new IndexOutOfRangeException();
	}
	internal static void ThrowInvalidOperation(string message) {
		throw new InvalidOperationException(message);
	}
	internal static void ThrowInvalidForAxisType() {
		// Each ThrowInvalidFor helper sends one of the message constants above through
		// ThrowInvalidOperation.
		ThrowInvalidOperation(ChartHelper.InvalidAxisTypeMessage);
	}
	internal static void ThrowInvalidForChartObject() {
		ThrowInvalidOperation(ChartHelper.InvalidChartObjectMessage);
	}
	internal static void ThrowInvalidForChartType() {
		ThrowInvalidOperation(ChartHelper.InvalidChartTypeMessage);
	}
	internal static void ThrowInvalidFor3D() {
		ThrowInvalidOperation(ChartHelper.Not3DMessage);
	}
	internal static void ThrowInvalidFor2D() {
		ThrowInvalidOperation(ChartHelper.Not2DMessage);
	}
	internal static void ThrowInvalidForTrendlineLabel() {
		ThrowInvalidOperation(ChartHelper.InvalidTrendlineLabelMessage);
	}
	internal static void ThrowInvalidForTrendlineType() {
		ThrowInvalidOperation(ChartHelper.InvalidTrendlineTypeMessage);
	}
	internal static void GetAxisPresence(ChartTypeInternal layout, out bool hasCategoryAxis, out bool hasValueAxis, out bool isHorizontal) {
		// All three outputs start false, so layouts with no case here, namely Pie, Pie3D and
		// Doughnut, report no axes at all.
		hasCategoryAxis = hasValueAxis = isHorizontal = false;
		switch (layout) {
			case ChartTypeInternal.Area:
			case ChartTypeInternal.Area3D:
			case ChartTypeInternal.Column:
			case ChartTypeInternal.Column3D:
			case ChartTypeInternal.Line:
			case ChartTypeInternal.Line3D:
			case ChartTypeInternal.Scatter:
			case ChartTypeInternal.Surface:
				hasCategoryAxis = hasValueAxis = true;
				break;
			case ChartTypeInternal.Bar:
			case ChartTypeInternal.Bar3D:
				hasCategoryAxis = hasValueAxis = isHorizontal = true;
				break;
			// Radar has a value axis but no category axis.
			case ChartTypeInternal.Radar:
				hasValueAxis = true;
				break;
		}
	}
	/// <summary>
	/// Layouts match when all three flags from GetAxisPresence agree. For example, Column and Line
	/// match, Column and Bar differ only in isHorizontal and so do not match, and Pie and Doughnut
	/// match because every flag is false for both.
	/// </summary>
	internal static bool HaveSameAxes(ChartTypeInternal first, ChartTypeInternal second) {
		bool firstCategory;
		bool firstValue;
		bool firstHorizontal;
		GetAxisPresence(first, out firstCategory, out firstValue, out firstHorizontal);
		bool secondCategory;
		bool secondValue;
		bool secondHorizontal;
		GetAxisPresence(second, out secondCategory, out secondValue, out secondHorizontal);
		return firstCategory == secondCategory && firstValue == secondValue && firstHorizontal == secondHorizontal;
	}
	internal static bool Is2DLayout(ChartTypeInternal layout) {
		// Surface counts as not 2-D, along with the explicit 3-D layouts. Any value with no case
		// returns false.
		switch (layout) {
			case ChartTypeInternal.Area3D:
			case ChartTypeInternal.Bar3D:
			case ChartTypeInternal.Column3D:
			case ChartTypeInternal.Line3D:
			case ChartTypeInternal.Pie3D:
			case ChartTypeInternal.Surface:
				return false;
			case ChartTypeInternal.Area:
			case ChartTypeInternal.Bar:
			case ChartTypeInternal.Column:
			case ChartTypeInternal.Doughnut:
			case ChartTypeInternal.Line:
			case ChartTypeInternal.Pie:
			case ChartTypeInternal.Radar:
			case ChartTypeInternal.Scatter:
				return true;
		}
		return false;
	}
	internal static bool Is2DNonScatterLayout(ChartTypeInternal layout) {
		// Same as Is2DLayout except that Scatter also returns false.
		switch (layout) {
			case ChartTypeInternal.Area3D:
			case ChartTypeInternal.Bar3D:
			case ChartTypeInternal.Column3D:
			case ChartTypeInternal.Line3D:
			case ChartTypeInternal.Pie3D:
			case ChartTypeInternal.Scatter:
			case ChartTypeInternal.Surface:
				return false;
			case ChartTypeInternal.Area:
			case ChartTypeInternal.Bar:
			case ChartTypeInternal.Column:
			case ChartTypeInternal.Doughnut:
			case ChartTypeInternal.Line:
			case ChartTypeInternal.Pie:
			case ChartTypeInternal.Radar:
				return true;
		}
		return false;
	}
}
