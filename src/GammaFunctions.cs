using System;

/// <summary>
/// Gamma function and its logarithm (Lanczos approximation, g = 7, nine terms).
/// </summary>
internal static class GammaFunctions
{
  static readonly double[] lanczos = new double[]
  {
    0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
    -176.61502916214059, 12.507343278686905, -0.13857109526572012, 9.9843695780195716E-6,
    1.5056327351493116E-7
  };

  /// <summary>
  /// Natural log of |Gamma(x)|; below 0.5 the reflection formula is used.
  /// </summary>
  internal static double LogGamma(double x)
  {
    // Gamma(x)Gamma(1-x) = π/sin(πx) moves small and negative arguments into the range where the
    // series is accurate; the absolute value matches the |Gamma| contract.
    if (x < 0.5)
      return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - LogGamma(1.0 - x);
    // The series approximates Gamma(x+1), so shifting down by one yields Gamma of the caller's x.
    x -= 1.0;
    double sum = lanczos[0];
    for (int i = 1; i < lanczos.Length; i++)
      sum += lanczos[i] / (x + i);
    // t is x + g + 0.5 with g = 7.
    double t = x + 7.5;
    // 0.91893853320467274 is ln(sqrt(2π)); this is the log of sqrt(2π) · t^(x+0.5) · e^-t · sum.
    return 0.91893853320467274 + (x + 0.5) * Math.Log(t) - t + Math.Log(sum);
  }

  /// <summary>
  /// Gamma(x); below 0.5 the reflection formula is used.
  /// </summary>
  internal static double Gamma(double x)
  {
    // Reflection here keeps the sign, which exp of LogGamma loses; Gamma(-0.5) comes out as -2√π.
    if (x < 0.5)
      return Math.PI / (Math.Sin(Math.PI * x) * Gamma(1.0 - x));
    return Math.Exp(LogGamma(x));
  }
}

/// <summary>
/// Standard normal distribution.
/// </summary>
internal static class NormalDistribution
{
  /// <summary>
  /// Standard normal cumulative distribution (Hart's rational approximation as given by West,
  /// about double precision); 0 below -37 and 1 above 37.
  /// </summary>
  internal static double Cumulative(double x)
  {
    // Only the upper tail of |x| is computed; the sign is applied when returning.
    double z = Math.Abs(x);
    double tail = 0.0;
    // Beyond 37 the tail is left at zero.
    if (z <= 37.0)
    {
      double e = Math.Exp(-z * z / 2.0);
      // 7.07106781186547 is 10/√2; below it the rational form is used, above it the continued
      // fraction.
      if (z < 7.07106781186547)
      {
        double n = (((((0.0352624965998911 * z + 0.700383064443688) * z + 6.37396220353165) * z + 33.912866078383) * z
          + 112.079291497871) * z + 221.213596169931) * z + 220.206867912376;
        double d = ((((((0.0883883476483184 * z + 1.75566716318264) * z + 16.064177579207) * z + 86.7807322029461) * z
          + 296.564248779674) * z + 637.333633378831) * z + 793.826512519948) * z + 440.413735824752;
        tail = e * n / d;
      }
      else
      {
        double b = z + 1.0 / (z + 2.0 / (z + 3.0 / (z + 4.0 / (z + 0.65))));
        // 2.506628274631 is √(2π).
        tail = e / b / 2.506628274631;
      }
    }
    // For x ≤ 0 the upper tail of |x| already equals the lower-tail probability.
    return x > 0.0 ? 1.0 - tail : tail;
  }

  /// <summary>
  /// Inverse of the standard normal cumulative distribution (Wichura, AS241); NaN outside (0, 1).
  /// </summary>
  internal static double InverseCumulative(double probability)
  {
    // The negated test also sends NaN to the NaN result.
    if (!(probability > 0.0 && probability < 1.0))
      return probability == 0.0 ? double.NegativeInfinity : probability == 1.0 ? double.PositiveInfinity : double.NaN;
    double q = probability - 0.5;
    double r;
    // The central region covers p in [0.075, 0.925]; 0.180625 is 0.425².
    if (Math.Abs(q) <= 0.425)
    {
      r = 0.180625 - q * q;
      return q * (((((((r * 2509.0809287301226727 + 33430.575583588128105) * r + 67265.770927008700853) * r
        + 45921.953931549871457) * r + 13731.693765509461125) * r + 1971.5909503065514427) * r + 133.14166789178437745) * r
        + 3.387132872796366608)
        / (((((((r * 5226.495278852545925 + 28729.085735721942674) * r + 39307.89580009271061) * r
        + 21213.794301586595867) * r + 5394.1960214247511077) * r + 687.1870074920579083) * r + 42.313330701600911252) * r + 1.0);
    }
    // The smaller of p and 1-p is used so tail precision is not lost to 1 - p rounding.
    r = Math.Sqrt(-Math.Log(q < 0.0 ? probability : 1.0 - probability));
    double value;
    // r = 5 corresponds to a tail probability of e^-25, about 1.4e-11; smaller ones use the
    // far-tail fit.
    if (r <= 5.0)
    {
      r -= 1.6;
      value = (((((((r * 7.7454501427834140764E-4 + 0.0227238449892691845833) * r + 0.24178072517745061177) * r
        + 1.27045825245236838258) * r + 3.64784832476320460504) * r + 5.7694972214606914055) * r + 4.6303378461565452959) * r
        + 1.42343711074968357734)
        / (((((((r * 1.05075007164441684324E-9 + 5.475938084995344946E-4) * r + 0.0151986665636164571966) * r
        + 0.14810397642748007459) * r + 0.68976733498510000455) * r + 1.6763848301838038494) * r + 2.05319162663775882187) * r + 1.0);
    }
    else
    {
      r -= 5.0;
      value = (((((((r * 2.01033439929228813265E-7 + 2.71155556874348757815E-5) * r + 0.0012426609473880784386) * r
        + 0.026532189526576123093) * r + 0.29656057182850489123) * r + 1.7848265399172913358) * r + 5.4637849111641143699) * r
        + 6.6579046435011037772)
        / (((((((r * 2.04426310338993978564E-15 + 1.4215117583164458887E-7) * r + 1.8463183175100546818E-5) * r
        + 7.868691311456132591E-4) * r + 0.0148753612908506148525) * r + 0.13692988092273580531) * r + 0.59983220655588793769) * r + 1.0);
    }
    // By symmetry, probabilities below one half give negative quantiles.
    return q < 0.0 ? -value : value;
  }
}
