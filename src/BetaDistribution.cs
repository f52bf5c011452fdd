using System;

internal struct BetaDistribution
{
  /// <summary>
  /// Cumulative Beta Distribution (regularized incomplete beta function) for given Beta Distribution Parameters at a specific value.
  /// </summary>
  /// <param name="x">Specific Value</param>
  /// <param name="alpha">First Beta Distribution Parameter</param>
  /// <param name="beta">Second Beta Distribution Parameter</param>
  /// <returns>Value of the Cumulative Beta Distribution</returns>
  internal static double Cumulative(double x, double alpha, double beta)
  {
    BetaDistribution distribution = new BetaDistribution(alpha, beta);
    return distribution.Cumulative(x);
  }

  /// <summary>
  /// Probability Density Function (PDF) of Beta Random Variable for given Beta Distribution Parameters and Upper/Lower Value Limits.
  /// </summary>
  /// <param name="x">Specific Value</param>
  /// <param name="alpha">First Beta Distribution Parameter</param>
  /// <param name="beta">Second Beta Distribution Parameter</param>
  /// <param name="minX">Lower Specific Value Limit</param>
  /// <param name="maxX">Upper Specific Value Limit</param>
  /// <returns>Value of Beta PDF in range</returns>
  internal static double Density(double x, double alpha, double beta, double minX, double maxX)
  {
    double logBeta = GammaFunctions.LogGamma(alpha) + GammaFunctions.LogGamma(beta) - GammaFunctions.LogGamma(alpha + beta);
    double logDensity = 0.0;
    // Exponents of 1 are skipped so that x = 0 or x = 1 gives log(0) times zero only when needed;
    // skipping avoids 0 * -Infinity turning into NaN at the ends.
    if (alpha != 1)
      logDensity += Math.Log(x) * (alpha - 1.0);
    if (beta != 1)
      logDensity += Math.Log(1.0 - x) * (beta - 1.0);
    // Dividing by (maxX - minX) rescales the density from [0, 1] to the caller's interval; equal
    // limits divide by zero.
    return Math.Exp(logDensity - logBeta) / (maxX - minX);
  }

  /// <summary>
  /// Incomplete Beta Function evaluated by means of a Continued Fraction Expansion
  /// </summary>
  /// <param name="x">Specific Value</param>
  /// <param name="alpha">Distribution Parameter</param>
  /// <param name="beta">Distribution Parameter</param>
  /// <returns>Value of the Continued Fraction</returns>
  private static double ContinuedFraction(double x, double alpha, double beta)
  {
    double sum = alpha + beta;
    double alphaPlusOne = alpha + 1.0;
    double alphaMinusOne = alpha - 1.0;
    double c = 1.0;
    double d = 1.0 - sum * x / alphaPlusOne;
    // Values of d closer to zero than the smallest normal double are replaced by a huge finite
    // value so that 1/d never becomes Infinity and the product stays finite (modified Lentz
    // scheme).
    double start = (Math.Abs(d) < 2.2250738585072014E-308) ? 4.49423283715579E+307 : (1.0 / d);
    d = start;
    double result = start;
    int m = 0;
    int twoM;
    double term, delta;
    do
    {
      // Each pass applies the even and the odd term of the continued fraction, so m counts pairs
      // of terms and twoM is 2m.
      twoM = (m = m + 1) * 2;
      term = ((double)m * (beta - (double)m)) * x / ((alphaMinusOne + (double)twoM) * (alpha + (double)twoM));
      d = 1.0 + term * d;
      d = Math.Abs(d) < 2.2250738585072014E-308 ? 4.49423283715579E+307 : (1.0 / d);
      c = 1.0 + term / c;
      // c is clamped away from zero for the same reason as d: the next term / c must stay finite.
      if (Math.Abs(c) < 2.2250738585072014E-308)
        c = 2.2250738585072014E-308;
      result *= d * c;
      term = -(alpha + (double)m) * (sum + (double)m) * x / ((alpha + (double)twoM) * (alphaPlusOne + (double)twoM));
      d = 1.0 + term * d;
      d = Math.Abs(d) < 2.2250738585072014E-308 ? 4.49423283715579E+307 : 1.0 / d;
      c = 1.0 + term / c;
      if (Math.Abs(c) < 2.2250738585072014E-308)
        c = 2.2250738585072014E-308;
      delta = d * c;
      result *= delta;
      delta = Math.Abs(delta - 1.0);
    }
    while (delta > 2.220446049250313E-16 && delta <= double.MaxValue);
    return result;
  }

  /// <summary>
  /// Inverse Cumulative Distribution Function (ICDF) of Beta Random Variable for given Beta Distribution Parameters.
  /// </summary>
  /// <param name="probability">Cumulative Probability</param>
  /// <param name="alpha">Distribution Parameter</param>
  /// <param name="beta">Distribution Parameter</param>
  /// <returns>Inverse Cumulative Beta Distribution given Parameters</returns>
  internal static double InverseCumulative(double probability, double alpha, double beta)
  {
    // Probability 0 maps to 0 and 1 maps to 1; anything outside [0, 1] returns NaN.
    if (probability <= 0.0)
      return probability == 0.0 ? 0.0 : double.NaN;
    if (probability >= 1.0)
      return probability == 1.0 ? 1.0 : double.NaN;
    // The bracket stays strictly inside (0, 1) so that Log(x) and Log(1 - x) in the Newton step
    // stay finite.
    double low = 1.1125369292536007E-308;
    double high = 1.0 - 2.220446049250313E-16;
    double x = double.NaN;
    double cumulative;
    int step = 0;
    bool swapped = false;
    // Solving in the lower tail keeps the target probability at 0.5 or below; swapping alpha and
    // beta uses I(1-x; b, a) = 1 - I(x; a, b), and the answer is mirrored back with 1 - x.
    if (probability > 0.5)
    {
      probability = 1.0 - probability;
      double temp = alpha;
      alpha = beta;
      beta = temp;
      swapped = true;
    }
    BetaDistribution distribution = new BetaDistribution(alpha, beta);
    // The first pass tries an analytic estimate; later passes bisect the bracket until some x
    // gives a cumulative strictly between 0 and 1 that is not above or below by rounding, so the
    // Newton phase starts with a usable value.
    while (true)
    {
      // estimates used to minimize number of iterations
      if (step == 0)
      {
        double z = -NormalDistribution.InverseCumulative(probability);
        double lambda = ((z * z) - 3.0) / 6.0;
        x = 2.0 / ((1.0 / ((2.0 * alpha) - 1.0)) + (1.0 / ((2.0 + beta) - 1.0)));
        x = 2.0 * ((z * Math.Sqrt(x + lambda) / x) - ((1.0 / (2.0 * beta - 1.0)) - (1.0 / (2.0 * alpha - 1.0))) * (lambda + (5.0 / 6.0) - (2.0 / (3.0 * x))));
        x = alpha / (alpha + beta * Math.Exp(x));
        step++;
      }
      else if (low >= high)
        return double.NaN;
      else
        x = (low + high) * 0.5;
      if (x >= low && x <= high)
      {
        cumulative = distribution.Cumulative(x);
        if (cumulative > 0.0)
        {
          if (cumulative >= 1.0)
          {
            // A cumulative that rounds to 1 gives no slope information, so x only narrows the
            // bracket from above.
            high = x;
          }
          else if (cumulative < probability)
          {
            low = x;
            break;
          }
          else if (cumulative > probability)
          {
            high = x;
            break;
          }
          else
          {
            return swapped ? (1.0 - x) : x;
          }
        }
        else
        {
          low = x;
        }
      }
    }
    // The refinement alternates Newton steps with bisection; step is reset to 0 after every
    // accepted point, so a bisection runs only when the Newton step leaves the bracket.
    step = 0;
    while (true)
    {
      bool evaluate = false;
      switch (step++)
      {
        case 0:
          {
            // Newton-Raphson Method
            double logDensity = 0.0;
            if (alpha != 1.0)
              logDensity += (alpha - 1.0) * Math.Log(x);
            if (beta != 1.0)
              logDensity += (beta - 1.0) * Math.Log(1.0 - x);
            // Newton update x - (F(x) - p) / f(x), with the density taken from the cached log of
            // 1/B(alpha, beta).
            double next = x - (cumulative - probability) / Math.Exp(logDensity + distribution.logInverseBeta);
            if (next != x)
            {
              x = next;
              evaluate = true;
            }
            else
            {
              // When the Newton step no longer moves x, x is nudged by one relative epsilon and
              // the bracket is pulled in, so the bisection that follows can still make progress.
              if (cumulative < probability)
              {
                x *= 1.0 + 2.220446049250313E-16;
                if (x < high)
                  high = x;
              }
              else
              {
                x *= 1.0 - 2.220446049250313E-16;
                if (x > low)
                  low = x;
              }
            }
            break;
          }
        case 1:
          {
            // Bisection Method if Newton-Raphson did not give us an answer
            x = (low + high) * 0.5;
            evaluate = true;
            break;
          }
      }
      // No new point to evaluate means the bracket has collapsed; the better of the two ends is
      // taken.
      if (!evaluate)
      {
        if (low != high)
        {
          double other;
          if (cumulative < probability)
          {
            x = low;
            other = high;
          }
          else
          {
            x = high;
            other = low;
          }
          double otherCumulative = distribution.Cumulative(other);
          if (Math.Abs(otherCumulative - probability) < Math.Abs(cumulative - probability))
          {
            x = other;
            cumulative = otherCumulative;
          }
        }
        // The result is accepted only within 3E-07 of the target probability; otherwise NaN is
        // returned instead of a poor root.
        if (Math.Abs(cumulative - probability) < 3E-07)
          return swapped ? 1.0 - x : x;
        return double.NaN;
      }
      // Points that land on or outside the bracket are not evaluated, and the next pass bisects
      // instead.
      if (x > low && x < high)
      {
        step = 0;
        cumulative = distribution.Cumulative(x);
        // The negated test also rejects NaN from Cumulative.
        if (!(Math.Abs(cumulative) <= 1.0))
          return double.NaN;
        if (cumulative < probability)
        {
          low = x;
        }
        else if (cumulative > probability)
        {
          high = x;
        }
        else
        {
          return swapped ? 1.0 - x : x;
        }
      }
    }
  }

  /// <summary>
  /// Right tail probability of the F Distribution evaluated at a specific X given DF1 and DF2.
  /// </summary>
  /// <param name="x">Specific Value</param>
  /// <param name="degreesOfFreedom1">F Distribution Degrees of Freedom 1</param>
  /// <param name="degreesOfFreedom2">F Distribution Degrees of Freedom 2</param>
  /// <returns>F Distribution right tail probability for given X.</returns>
  internal static double FDistributionRightTail(double x, double degreesOfFreedom1, double degreesOfFreedom2)
  {
    // The right tail of F(d1, d2) at x equals I(d2 / (d2 + d1 x); d2/2, d1/2), so no 1 - p
    // subtraction loses precision for small tails.
    return Cumulative(degreesOfFreedom2 / (degreesOfFreedom2 + degreesOfFreedom1 * x), degreesOfFreedom2 * 0.5, degreesOfFreedom1 * 0.5);
  }

  /// <param name="x">Specific X Value</param>
  /// <param name="degreesOfFreedom1">F Distribution Degrees of Freedom 1</param>
  /// <param name="degreesOfFreedom2">F Distribution Degrees of Freedom 2</param>
  /// <returns>F Distribution PDF evaluated at X.</returns>
  internal static double FDistributionDensity(double x, double degreesOfFreedom1, double degreesOfFreedom2)
  {
    double result = double.NaN;
    // Below 150 total degrees of freedom the direct gamma ratio is used; above that, or whenever
    // the direct result is negative, NaN or infinite, the log form is used instead to avoid
    // overflow.
    if (degreesOfFreedom1 + degreesOfFreedom2 < 150.0)
    {
      double gammaRatio = GammaFunctions.Gamma((degreesOfFreedom1 + degreesOfFreedom2) / 2.0) / (GammaFunctions.Gamma(degreesOfFreedom1 / 2.0) * GammaFunctions.Gamma(degreesOfFreedom2 / 2.0));
      double scale = Math.Pow(degreesOfFreedom1 / degreesOfFreedom2, degreesOfFreedom1 / 2.0);
      double power = Math.Pow(x, degreesOfFreedom1 / 2.0 - 1.0);
      double tail = Math.Pow(1.0 + (degreesOfFreedom1 * x / degreesOfFreedom2), -0.5 * (degreesOfFreedom1 + degreesOfFreedom2));
      result = gammaRatio * scale * power * tail;
    }
    if (degreesOfFreedom1 + degreesOfFreedom2 >= 150.0 || !(result >= 0.0 && result <= double.MaxValue))
    {
      double logGammaRatio = GammaFunctions.LogGamma((degreesOfFreedom1 + degreesOfFreedom2) / 2.0) - (GammaFunctions.LogGamma(degreesOfFreedom1 / 2.0) + GammaFunctions.LogGamma(degreesOfFreedom2 / 2.0));
      double logScale = Math.Log(degreesOfFreedom1 / degreesOfFreedom2) * (degreesOfFreedom1 / 2.0);
      double logPower = Math.Log(x) * (degreesOfFreedom1 / 2.0 - 1.0);
      double logTail = Math.Log(1.0 + (degreesOfFreedom1 * x / degreesOfFreedom2)) * (-0.5 * (degreesOfFreedom1 + degreesOfFreedom2));
      result = Math.Exp(logGammaRatio + logScale + logPower + logTail);
    }
    return result;
  }

  /// <summary>
  /// Tail probability of the T Distribution for one or two tails.
  /// </summary>
  /// <param name="x">Specific X Value</param>
  /// <param name="degreesOfFreedom">T Distribution Degrees of Freedom</param>
  /// <param name="tails">Number of tails</param>
  /// <returns>T Distribution tail probability evaluated at X.</returns>
  internal static double TDistributionTail(double x, double degreesOfFreedom, int tails)
  {
    // This gives the two-tailed probability P(|T| > |x|) = I(df / (df + x^2); df/2, 1/2); halving
    // gives one tail.
    double result = Cumulative(degreesOfFreedom / (degreesOfFreedom + x * x), degreesOfFreedom * 0.5, 0.5);
    return tails == 1 ? (result * 0.5) : result;
  }

  internal static double TDistributionCumulative(double x, double degreesOfFreedom)
  {
    double half = degreesOfFreedom * 0.5;
    // The argument (x + sqrt(x^2 + df)) / (2 sqrt(x^2 + df)) lies in (0, 1) and is below 1/2 for
    // negative x; with equal shapes df/2 this yields the t cumulative.
    double result = Cumulative((x + Math.Sqrt(x * x + degreesOfFreedom)) / (2.0 * Math.Sqrt(x * x + degreesOfFreedom)), half, half);
    return result;
  }

  /// <summary>
  /// Probability Density Function (PDF) of the T Distribution evaluated at a specific X given some Degrees of Freedom.
  /// </summary>
  /// <param name="x">Specific X Value</param>
  /// <param name="degreesOfFreedom">T Distribution Degrees of Freedom</param>
  /// <returns>T Distribution PDF evaluated at X.</returns>
  internal static double TDistributionDensity(double x, double degreesOfFreedom)
  {
    double factor;
    // Below 300 degrees of freedom the gamma values are formed directly; above that, their ratio
    // is taken in log space because each gamma alone would overflow.
    if (degreesOfFreedom < 300.0)
      factor = GammaFunctions.Gamma((degreesOfFreedom + 1.0) / 2.0) / (Math.Sqrt(degreesOfFreedom * 3.141592653589793) * GammaFunctions.Gamma(degreesOfFreedom / 2.0));
    else
      factor = Math.Exp(GammaFunctions.LogGamma((degreesOfFreedom + 1.0) / 2.0) - GammaFunctions.LogGamma(degreesOfFreedom / 2.0)) / Math.Sqrt(degreesOfFreedom * 3.141592653589793);
    double power = Math.Pow(1.0 + (x * x / degreesOfFreedom), -0.5 * (degreesOfFreedom + 1.0));
    return factor * power;
  }

  // Private instance fields set in constructor for better performance.
  double shapeAlpha;
  double shapeBeta;
  double logInverseBeta;
  double switchPoint;

  /// <summary>
  /// Constructor for a Beta Distribution with fixed parameters. Constructing an instance
  /// is faster for repeated evaluations with the same parameters.
  /// </summary>
  private BetaDistribution(double alpha, double beta)
  {
    shapeAlpha = alpha;
    shapeBeta = beta;
    logInverseBeta = GammaFunctions.LogGamma(alpha + beta) - GammaFunctions.LogGamma(alpha) - GammaFunctions.LogGamma(beta);
    // Below (alpha + 1) / (alpha + beta + 2) the continued fraction converges quickly as is; above
    // it the symmetric form in 1 - x is used.
    switchPoint = (alpha + 1.0) / ((alpha + beta) + 2.0);
  }

  /// <summary>
  /// Faster than the static Cumulative function for repeated calls with the same parameters.
  /// </summary>
  private double Cumulative(double x)
  {
    double front;
    if (x > 0.0 && x < 1.0)
      front = Math.Exp(logInverseBeta + shapeAlpha * Math.Log(x) + shapeBeta * Math.Log(1.0 - x));
    else if (x >= 0.0 && x <= 1.0)
      front = 0.0;
    else
      return double.NaN;
    return x < switchPoint ? (front * ContinuedFraction(x, shapeAlpha, shapeBeta) / shapeAlpha) : (1.0 - (front * ContinuedFraction(1.0 - x, shapeBeta, shapeAlpha) / shapeBeta));
  }
}
