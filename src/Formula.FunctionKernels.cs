using System;

internal sealed partial class CalcEngine {
  internal partial struct CalcContext {
    /// <summary>
    /// CEILING(number, significance) (V3 黌): up, away from zero, to a multiple of the
    /// significance; a zero significance gives 0, a positive number with a negative significance
    /// #NUM!.
    /// </summary>
    internal double Ceiling(double number, double significance) {
      if (significance == 0d)
        return 0d;
      if (number > 0d && significance < 0d) {
        Error = SpreadsheetGear.ValueError.Num;
        return 0d;
      }
      // A quotient within rounding noise of a whole number counts as that number, as FLOOR does.
      double quotient = number / significance;
      double whole = Math.Round(quotient);
      if (Math.Abs(quotient - whole) <= 1E-12 * Math.Max(1d, Math.Abs(quotient)))
        quotient = whole;
      return Math.Ceiling(quotient) * significance;
    }

    /// <summary>
    /// A number of places or the like as a whole number, its fraction dropped (V0 TruncateToInt);
    /// beyond the int range the nearest end of it.
    /// </summary>
    internal int TruncateToInt(double value) {
      if (value >= int.MaxValue)
        return int.MaxValue;
      if (!(value > int.MinValue))
        return int.MinValue;
      return (int)value;
    }

    /// <summary>INT(number) (V3 딴): down to the whole number below.</summary>
    internal double Int(double number) {
      return Math.Floor(number);
    }

    /// <summary>
    /// The degrees of freedom of CHIDIST/CHIINV (V3 곍): the number truncated; below 1 or from
    /// 10^10 up #NUM!.
    /// </summary>
    internal long DegreesOfFreedom(double degrees) {
      if (!(degrees >= 1d && degrees < 1E10)) {
        Error = SpreadsheetGear.ValueError.Num;
        return 1;
      }
      return (long)degrees;
    }

    /// <summary>CHIDIST(x, degrees) (V3 鳮): the upper tail of the chi-squared distribution; #NUM! for x &lt; 0.</summary>
    internal double ChiDist(double x, long degrees) {
      if (x < 0d) {
        Error = SpreadsheetGear.ValueError.Num;
        return 0d;
      }
      return 1d - FormulaCore.IncompleteGamma(degrees * 0.5, x * 0.5);
    }

    /// <summary>
    /// CHIINV(probability, degrees) (V3 龻): the x whose upper tail is the probability, by
    /// bisection; #NUM! for a probability outside (0, 1].
    /// </summary>
    internal double ChiInv(double probability, long degrees) {
      if (!(probability > 0d && probability <= 1d)) {
        Error = SpreadsheetGear.ValueError.Num;
        return 0d;
      }
      double alpha = degrees * 0.5;
      double lower = 1d - probability;
      double low = 0d;
      double high = Math.Max(alpha, 1d);
      while (FormulaCore.IncompleteGamma(alpha, high) < lower) {
        low = high;
        high *= 2d;
        if (high > 1E300) {
          Error = SpreadsheetGear.ValueError.Num;
          return 0d;
        }
      }
      for (int i = 0; i < 200 && high - low > high * 1E-16; i++) {
        double middle = (low + high) * 0.5;
        if (FormulaCore.IncompleteGamma(alpha, middle) < lower)
          low = middle;
        else
          high = middle;
      }
      return low + high;
    }
  }
}
