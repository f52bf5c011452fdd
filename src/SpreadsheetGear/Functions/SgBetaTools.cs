/*
 * Provides numerics for the beta distribution and for statistics that reduce to it. A private
 * struct instance holds alpha, beta, logGamma (ln Γ(α+β) − ln Γ(α) − ln Γ(β), the log of 1/B(α,β))
 * and switchPoint (α+1)/(α+β+2). Distribution evaluates the regularized incomplete beta I_x(α,β)
 * with the continued fraction in BetaFunction. It works directly below switchPoint and through the
 * symmetry 1 − I_{1−x}(β,α) above it. BetaInvFunc inverts Distribution: it starts from a
 * normal-quantile estimate, brackets the answer by bisection, then takes Newton steps checked
 * against the bracket. The remaining helpers map statistics onto BetaDist, or evaluate closed-form
 * densities with gamma functions, switching to log-gamma when direct gamma products would
 * overflow.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SpreadsheetGear.Functions
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Beta", Justification = "Intentionally uppercase B for Beta function.")]
    internal struct SgBetaTools
    {
        private double alpha;
        private double beta;
        private double logGamma;
        private double switchPoint;

        internal static double BetaDist(double x, double alpha, double beta)
        {
            SgBetaTools beta_calc = new SgBetaTools(alpha, beta);
            return beta_calc.Distribution(x);
        }

        internal static double BetaDistribution(double x, double alpha, double beta, double lowerLimit, double upperLimit)
        {
            // pdf_num is ln B(α,β), so the result is x^(α−1)(1−x)^(β−1)/B divided by the interval
            // width. The log terms are skipped when an exponent is 1, which avoids 0·ln 0 = NaN at
            // x = 0 or x = 1.
            double pdf_num = SgGammTools.GammLn(alpha) + SgGammTools.GammLn(beta) - SgGammTools.GammLn(alpha + beta);
            double pdf_exp = 0.0;
            if (alpha != 1.0)
                pdf_exp = (Math.Log(x) * (alpha - 1.0));
            if (beta != 1.0)
                pdf_exp += (Math.Log(1.0 - x) * (beta - 1.0));
            double pdfBeta = (Math.Exp(pdf_exp - pdf_num) / (upperLimit - lowerLimit));
            return pdfBeta;
        }

        /// <summary>
        /// Modified Lentz evaluation of the continued fraction. 2.2250738585072014E-308 is the
        /// smallest normal double, and it stands in for zero denominators so their reciprocals stay
        /// finite.
        /// </summary>
        private static double BetaFunction(double x, double alpha, double beta)
        {
            double beta_add = alpha + beta;
            double alpha_add = alpha + 1.0;
            double alpha_less = alpha - 1.0;
            double AM = 1.0;
            double BM = 1.0 - beta_add * x / alpha_add;
            if (Math.Abs(BM) < 2.2250738585072014E-308)
                BM = 4.49423283715579E+307;
            else
                BM = 1.0 / BM;

            double AOLD = BM;

            int m = 0;
            double num;
            do
            {
                m++;
                int num2 = m * 2;
                // Even step coefficient m(β−m)x / ((α−1+2m)(α+2m)). The odd step below uses
                // −(α+m)(α+β+m)x / ((α+2m)(α+1+2m)).
                double dm1 = m * (beta - m) * x / ((alpha_less + num2) * (alpha + num2));
                BM = 1.0 + dm1 * BM;
                BM = Math.Abs(BM) < 2.2250738585072014E-308 ? 4.49423283715579E+307 : 1.0 / BM;
                AM = 1.0 + dm1 / AM;
                if (Math.Abs(AM) < 2.2250738585072014E-308)
                    AM = 2.2250738585072014E-308;
                AOLD *= BM * AM;
                double dm2 = -(alpha + m) * (beta_add + m) * x / ((alpha + num2) * (alpha_add + num2));
                BM = 1.0 + dm2 * BM;
                BM = Math.Abs(BM) < 2.2250738585072014E-308 ? 4.49423283715579E+307 : 1.0 / BM;
                AM = 1.0 + dm2 / AM;
                if (Math.Abs(AM) < 2.2250738585072014E-308)
                    AM = 2.2250738585072014E-308;
                double dZ = BM * AM;
                AOLD *= dZ;
                num = Math.Abs(dZ - 1.0);
            }
            while (num > 2.2204460492503131E-16 && num <= double.MaxValue);
            return AOLD;
        }

        internal static double BetaInvFunc(double probability, double alpha, double beta)
        {
            // A probability of exactly 0 maps to 0 and exactly 1 maps to 1; anything outside [0,1]
            // gives NaN.
            if (probability <= 0.0)
            {
                if (probability == 0.0)
                    return 0.0;
                else
                    return double.NaN;
            }
            else if (probability >= 1.0)
            {
                if (probability == 1.0)
                    return 1.0;
                else
                    return double.NaN;
            }

            // The starting bracket lies just inside the open interval (0,1), so Log(x) and
            // Log(1−x) stay finite.
            double lower_limit = 1.1125369292536007E-308;
            double upper_limit = 0.99999999999999978;
            double x_value = double.NaN;
            double r;
            int iteration = 0;
            bool passing_half = false;

            // Upper-tail probabilities are solved as 1−p with the shapes swapped, using I_x(α,β) =
            // 1 − I_{1−x}(β,α); passing_half makes the result be returned as 1−x.
            if (probability > 0.5)
            {
                probability = 1.0 - probability;

                double temp = alpha;
                alpha = beta;
                beta = temp;
                passing_half = true;
            }

            SgBetaTools beta_calc = new SgBetaTools(alpha, beta);

            while (true)
            {
                if (iteration == 0)
                {
                    // Only the first pass uses the normal-quantile estimate, mapped into (0,1)
                    // through α/(α+β·e^w). Later passes bisect the current bracket, and a
                    // collapsed bracket gives NaN.
                    double t = -SgNormsInvTools.NormSInv(probability);
                    double y = (t * t - 3.0) / 6.0;
                    double yx = 2.0 / (1.0 / (2.0 * alpha - 1.0) + 1.0 / (2.0 + beta - 1.0));
                    x_value = 2.0 * (t * Math.Sqrt(yx + y) / yx - (1.0 / (2.0 * beta - 1.0) - 1.0 / (2.0 * alpha - 1.0)) * (y + 5.0 / 6.0 - 2.0 / (3.0 * yx)));
                    x_value = alpha / (alpha + beta * Math.Exp(x_value));
                    iteration++;
                }
                else
                {
                    if (lower_limit >= upper_limit)
                        return double.NaN;
                    else
                        x_value = (lower_limit + upper_limit) * 0.5;
                }

                // A guess outside the bracket is not evaluated, so the next pass bisects instead.
                // A distribution value of 0 or less raises the lower limit, and a value of 1 or
                // more lowers the upper limit.
                if (x_value >= lower_limit && x_value <= upper_limit)
                {
                    r = beta_calc.Distribution(x_value);
                    if (r > 0.0)
                    {
                        if (r >= 1.0)
                        {
                            upper_limit = x_value;
                        }
                        else if (r < probability)
                        {
                            lower_limit = x_value;
                            break;
                        }
                        else if (r > probability)
                        {
                            upper_limit = x_value;
                            break;
                        }
                        else if (!passing_half)
                            return x_value;
                        else
                            return 1.0 - x_value;
                    }
                    else
                    {
                        lower_limit = x_value;
                    }
                }
            }

            iteration = 0;

            // Each case-0 Newton step that lands inside the bracket resets iteration to 0. A step
            // outside falls to case 1, which bisects. If the midpoint is also outside, as with a
            // bracket collapsed onto a limit, the default case finishes.
            while (true)
            {
                bool finish = false;
                switch (iteration++)
                {
                    case 0:
                        double sum = 0.0;

                        if (alpha != 1)
                            sum += (alpha - 1.0) * Math.Log(x_value);
                        if (beta != 1)
                            sum += (beta - 1.0) * Math.Log(1.0 - x_value);

                        // The derivative of I_x is x^(α−1)(1−x)^(β−1)/B = exp(sum + logGamma), so
                        // this is one Newton step toward r = p.
                        double xDiff = x_value - (r - probability) / Math.Exp(sum + beta_calc.logGamma);
                        if (xDiff != x_value)
                        {
                            x_value = xDiff;
                        }
                        else
                        {
                            // The step no longer moves x at this precision, so x is nudged by one
                            // epsilon toward the target side, the bracket is tightened, and the
                            // search stops.
                            if (r < probability)
                            {
                                x_value *= 1.0 + 2.2204460492503131E-16;
                                if (x_value < upper_limit)
                                    upper_limit = x_value;
                            }
                            else
                            {
                                x_value *= 1.0 - 2.2204460492503131E-16;
                                if (x_value > lower_limit)
                                    lower_limit = x_value;
                            }
                            finish = true;
                        }
                        break;

                    case 1:
                        x_value = (lower_limit + upper_limit) * 0.5;
                        break;

                    default:
                        finish = true;
                        break;
                }

                if (finish)
                {
                    // On finishing, the code compares the bound on r's side with the opposite
                    // limit and keeps whichever distribution value lies closer to p.
                    if (lower_limit != upper_limit)
                    {
                        double limit;
                        if (r < probability)
                        {
                            x_value = lower_limit;
                            limit = upper_limit;
                        }
                        else
                        {
                            x_value = upper_limit;
                            limit = lower_limit;
                        }

                        double rValue = beta_calc.Distribution(limit);

                        if (Math.Abs(rValue - probability) < Math.Abs(r - probability))
                        {
                            x_value = limit;
                            r = rValue;
                        }
                    }
                    // A result is accepted only if its distribution value is within 3e-7 of p;
                    // otherwise the function returns NaN.
                    if (Math.Abs(r - probability) < 3.0E-7)
                    {
                        if (!passing_half)
                            return x_value;
                        else
                            return 1.0 - x_value;
                    }
                    return double.NaN;
                }

                if (x_value > lower_limit && x_value < upper_limit)
                {
                    iteration = 0;
                    r = beta_calc.Distribution(x_value);
                    // This rejects NaN and any value outside [−1,1]. An exact match ends the loop
                    // and takes the return below.
                    if (!(Math.Abs(r) <= 1.0))
                        return double.NaN;
                    else if (r < probability)
                        lower_limit = x_value;
                    else if (r > probability)
                        upper_limit = x_value;
                    else
                        break;
                }
            }

            if (!passing_half)
                return x_value;
            else
                return 1.0 - x_value;
        }

        internal static double BinomDist(double probSuccess, double numTrials, double numSuccess)
        {
            // Returns I_x with x = numSuccess/(numSuccess + numTrials·probSuccess) and shapes
            // numSuccess/2 and numTrials/2.
            return BetaDist(numSuccess / (numSuccess + numTrials * probSuccess), numSuccess * 0.5, numTrials * 0.5);
        }

        internal static double ChisqrDistribution(double chisq, double degFreedom1, double degFreedom2)
        {
            double freq_result = double.NaN;

            // Evaluates Γ((d1+d2)/2)/(Γ(d1/2)Γ(d2/2)) · (d1/d2)^(d1/2) · x^(d1/2−1) ·
            // (1+d1·x/d2)^(−(d1+d2)/2) directly for small degree sums.
            if (degFreedom1 + degFreedom2 < 150)
            {
                double pdf1 = SgGammTools.Gamma((degFreedom1 + degFreedom2) / 2.0) /
                    (SgGammTools.Gamma(degFreedom1 / 2.0) * SgGammTools.Gamma(degFreedom2 / 2.0));
                double pdf2 = Math.Pow(degFreedom1 / degFreedom2, degFreedom1 / 2.0);
                double pdf3 = Math.Pow(chisq, degFreedom1 / 2.0 - 1.0);
                double pdf4 = Math.Pow(1.0 + degFreedom1 * chisq / degFreedom2, -0.5 * (degFreedom1 + degFreedom2));
                freq_result = pdf1 * pdf2 * pdf3 * pdf4;
            }

            // The log form is used for large degree sums, and also whenever the direct result is
            // NaN, negative or infinite; !(freq_result >= 0.0) is true for NaN.
            if (degFreedom1 + degFreedom2 >= 150 || !(freq_result >= 0.0) || !(freq_result <= double.MaxValue))
            {
                double log1 = SgGammTools.GammLn((degFreedom1 + degFreedom2) / 2.0) -
                    (SgGammTools.GammLn(degFreedom1 / 2.0) + SgGammTools.GammLn(degFreedom2 / 2.0));
                double log2 = Math.Log(degFreedom1 / degFreedom2) * (degFreedom1 / 2.0);
                double log3 = Math.Log(chisq) * (degFreedom1 / 2.0 - 1.0);
                double log4 = Math.Log(1.0 + degFreedom1 * chisq / degFreedom2) * (-0.5 * (degFreedom1 + degFreedom2));
                freq_result = Math.Exp(log1 + log2 + log3 + log4);
            }
            return freq_result;
        }

        internal static double ChitestDistribution(double chisq, double degFreedom, int tailType)
        {
            // I_{d/(d+c²)}(d/2, 1/2) is the two-tailed Student t tail area for statistic c, and
            // tailType 1 halves it. For example, c = 0 gives I_1 = 1, or 0.5 for one tail.
            double result = BetaDist(degFreedom / (degFreedom + chisq * chisq), degFreedom * 0.5, 0.5);
            return tailType == 1 ? result * 0.5 : result;
        }

        internal static double fDist(double F, double deg1)
        {
            double numerator = (deg1 * 0.5);
            // With α = β = d/2, x = (F+√(F²+d))/(2√(F²+d)) gives the Student t cumulative value. F
            // = 0 gives x = 0.5 and a result of 0.5; negative F has 1 subtracted from the result.
            double result = BetaDist((F + Math.Sqrt(F * F + deg1)) / (2.0 * Math.Sqrt(F * F + deg1)),
                numerator, numerator);
            return F < 0.0 ? result + -1.0 : result;
        }

        internal static double tDist(double T, double degrees)
        {
            double pdf1;

            // Student t density: the gamma ratio is taken directly below 300 degrees and through
            // log-gamma above, where Gamma itself would overflow.
            if (degrees < 300)
                pdf1 = SgGammTools.Gamma((degrees + 1.0) / 2.0) /
                    (Math.Sqrt(degrees * Math.PI) * SgGammTools.Gamma(degrees / 2.0));
            else
                pdf1 = Math.Exp(SgGammTools.GammLn((degrees + 1.0) / 2.0) - SgGammTools.GammLn(degrees / 2.0)) / Math.Sqrt(degrees * Math.PI);

            double pdf2 = Math.Pow(1.0 + T * T / degrees, -0.5 * (degrees + 1.0));
            return pdf1 * pdf2;
        }

        private SgBetaTools(double alpha, double beta)
        {
            this.alpha = alpha;
            this.beta = beta;
            // Precomputed once per instance, so the many Distribution calls made by BetaInvFunc
            // reuse these values.
            logGamma = SgGammTools.GammLn(alpha + beta) - SgGammTools.GammLn(alpha) - SgGammTools.GammLn(beta);
            switchPoint = (alpha + 1.0) / (alpha + beta + 2.0);
        }

        private double Distribution(double x)
        {
            double front;
            // Values outside [0,1], and NaN, give NaN. At x = 0 or x = 1 the prefactor is 0, so
            // the result is 0 or 1 depending on which side of switchPoint x lies.
            if (x > 0.0 && x < 1.0)
                front = Math.Exp(logGamma + alpha * Math.Log(x) + beta * Math.Log(1.0 - x));
            else if (x >= 0.0 && x <= 1.0)
                front = 0.0;
            else
                return double.NaN;

            // The continued fraction converges quickly only below switchPoint, so higher x is
            // evaluated through the symmetric form with the shapes swapped.
            if (x < switchPoint)
                return front * BetaFunction(x, alpha, beta) / alpha;
            return 1.0 - front * BetaFunction(1.0 - x, beta, alpha) / beta;
        }
    }
}
