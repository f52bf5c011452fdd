/*
 * Computes binomial and hypergeometric point and cumulative probabilities, binomial coefficients,
 * and the smallest binomial count whose cumulative probability reaches a threshold. Each is a
 * static method returning double, with NaN for rejected arguments. The binomial and hypergeometric
 * routines use Combinations for small inputs and switch to ratio recurrences or LogGamma sums when
 * factorials or products would leave double range. CriticalBinomial calls BinomialCumulative
 * repeatedly, and HypergeometricCumulative builds on HypergeometricProbability and the private
 * term-ratio helpers. No state is shared between calls.
 */
namespace SpreadsheetGear
{
    using System;

    internal class DiscreteDistributions
    {
        /// <summary>
        /// Returns P(X ≤ successes) for X binomial over trials. Every term is scaled against the
        /// term at mode = floor(probability·trials), taken as 1, so the ratios never overflow.
        /// total sums all scaled terms, lower sums those at or below successes, and the result is
        /// lower / total. Example with trials 4, probability 0.5, successes 1: mode is 2; upper
        /// terms 2/3 and 1/6 give total 1.8333; terms for 1 and 0 (2/3, 1/6) make lower 0.8333 and
        /// total 2.6667; result 0.3125 = 5/16.
        /// </summary>
        internal static double BinomialCumulative(int successes, int trials, double probability)
        {
            if (successes < 0 || probability < 0.0 || probability > 1.0)
            {
                return double.NaN;
            }

            // successes equal to trials covers every outcome, so the answer is exactly 1. Any
            // larger count gives NaN, as does a negative trials value.
            if (successes >= trials)
            {
                if (successes == trials)
                {
                    return 1.0;
                }

                return double.NaN;
            }

            int mode = (int)(probability * trials);
            double total = 1.0;
            // The mode term belongs in the lower sum only when the mode does not exceed successes.
            double lower = mode <= successes ? 1.0 : 0.0;
            double failure = 1.0 - probability;
            double term = 1.0;
            double upperSum = 0.0;
            int k = mode + 1;

            // Walks up from the mode to successes using the ratio P(k)/P(k−1) =
            // (trials−k+1)·p/(k·(1−p)). These terms are at or below successes, so after the loop
            // they feed both sums. Once a term no longer changes the sum, k is set to trials,
            // which leaves the next loop at most one pass. With probability 0 the first term is 0,
            // so this happens at once and the result is 1.
            while (k <= successes)
            {
                term *= (trials - k + 1) * probability / (k * failure);
                double next = upperSum + term;
                if (next > upperSum)
                {
                    upperSum = next;
                    k++;
                }
                else
                {
                    k = trials;
                    break;
                }
            }

            total += upperSum;
            lower += upperSum;

            // Continues above successes toward trials, adding terms to total only. It stops when a
            // term is too small to change total, because the terms fall off past the peak.
            for (; k <= trials; k++)
            {
                term *= (trials - k + 1) * probability / (k * failure);
                double next = total + term;
                if (!(next > total))
                {
                    break;
                }
                total = next;
            }

            // Restarts from the mode term and walks down with the inverse ratio
            // (k+1)·(1−p)/((trials−k)·p). This first loop covers indices strictly above successes,
            // so it adds only to total.
            term = 1.0;
            k = mode - 1;
            bool negligible = false;

            while (k > successes)
            {
                term *= (k + 1) * failure / ((trials - k) * probability);
                k--;
                double next = total + term;
                if (!(next > total))
                {
                    negligible = true;
                    break;
                }
                total = next;
            }

            // When those terms stop registering, the remaining steps down to successes are
            // multiplied through without adding, so the lower sum starts from the correct scaled
            // value. If a term falls below the smallest normal double on the way, lower / total is
            // returned at once; lower is 0 here because no term at or below successes has been
            // added. With probability 1 the failure factor makes the first term 0, so any
            // successes below trials yields 0.
            if (negligible)
            {
                while (k > successes)
                {
                    term *= (k + 1) * failure / ((trials - k) * probability);
                    if (!(term >= 2.2250738585072014E-308))
                    {
                        return lower / total;
                    }
                    k--;
                }
            }

            // Adds the terms from successes downward to 0 into both sums; when the mode is at or
            // below successes, it starts from mode − 1 instead. It stops when a term falls below
            // the smallest normal double or no longer changes lower.
            for (; k >= 0; k--)
            {
                term *= (k + 1) * failure / ((trials - k) * probability);
                if (!(term >= 2.2250738585072014E-308))
                {
                    break;
                }
                double next = lower + term;
                if (!(next > lower))
                {
                    break;
                }
                lower = next;
                total += term;
            }

            return lower / total;
        }

        /// <summary>
        /// Returns the binomial coefficient C(count, chosen) as a double, or NaN when chosen is
        /// negative or exceeds count. It uses C(n, k) = C(n, n−k) to keep chosen at most half of
        /// count. It then uses factorials, an unrolled product or a plain running product depending
        /// on size.
        /// </summary>
        internal static double Combinations(int count, int chosen)
        {
            if (count > chosen)
            {
                // Example: count 10 with chosen 7 becomes chosen 3.
                if (count < chosen * 2)
                {
                    chosen = count - chosen;
                }

                if (chosen >= 2)
                {
                    // 170! is the largest factorial a double can hold, so the factorial ratio is
                    // formed only up to count 170.
                    if (count <= 170)
                    {
                        return MathUtil.Factorial(count) /
                            (MathUtil.Factorial(chosen) * MathUtil.Factorial(count - chosen));
                    }

                    // When count is above 170, a chosen above 514 after the swap falls through to
                    // NaN.
                    if (chosen <= 514)
                    {
                        // Starts from result = count and multiplies four numerator factors over
                        // four divisors per pass. The switch on chosen − divisor applies the last
                        // one to three factors. Example C(200, 6): result is 200; one pass
                        // multiplies by 199·198·197·196/(2·3·4·5), leaving divisor 6 and count
                        // 195; case 0 then multiplies by 195/6.
                        if (count <= 8192)
                        {
                            double result = count;
                            count--;
                            int divisor = 2;

                            while (true)
                            {
                                switch (chosen - divisor)
                                {
                                case -1:
                                    return result;
                                case 0:
                                    return (double)count / divisor * result;
                                case 1:
                                    return (double)count * (count - 1) /
                                        ((double)divisor * (divisor + 1)) * result;
                                case 2:
                                    return (double)count * (count - 1) * (count - 2) /
                                        ((double)divisor * (divisor + 1) * (divisor + 2)) * result;
                                }

                                result = (double)count * (count - 1) * (count - 2) * (count - 3) /
                                    ((double)divisor * (divisor + 1) * (divisor + 2) * (divisor + 3)) * result;
                                divisor += 4;
                                count -= 4;
                            }
                        }

                        // Above count 8192, each step multiplies by the next numerator factor and
                        // divides by i. After step i the product equals C(count, i).
                        double product = count;
                        for (int i = 2; i <= chosen; i++)
                        {
                            count--;
                            product *= (double)count / (double)i;
                        }

                        return product;
                    }
                }
                else if (chosen >= 0)
                {
                    if (chosen != 0)
                    {
                        return count;
                    }

                    return 1.0;
                }
            }
            else if (count == chosen && chosen >= 0)
            {
                return 1.0;
            }

            return double.NaN;
        }

        /// <summary>
        /// Returns P(X = successes) for X binomial over trials, or NaN for counts or probabilities
        /// out of range. Probabilities 0 and 1 are answered exactly. Otherwise it forms
        /// (1−p)^(trials−successes)·p^successes, switching to natural logarithms when either power
        /// or their product falls below the smallest normal double. The coefficient is then applied
        /// either directly or as a LogGamma difference.
        /// </summary>
        internal static double BinomialProbability(int successes, int trials, double probability)
        {
            if (successes < 0 || trials < successes || probability < 0.0 || probability > 1.0)
            {
                return double.NaN;
            }

            if (probability == 0.0)
            {
                if (successes != 0)
                {
                    return 0.0;
                }

                return 1.0;
            }

            if (probability == 1.0)
            {
                if (successes != trials)
                {
                    return 0.0;
                }

                return 1.0;
            }

            double failure = 1.0 - probability;
            double failurePart = Math.Pow(failure, trials - successes);
            double successPart = Math.Pow(probability, successes);

            // Powers below the smallest normal double are flushed to 0, which forces the
            // logarithmic path below.
            if (failurePart < 2.2250738585072014E-308)
            {
                failurePart = 0.0;
            }

            if (successPart < 2.2250738585072014E-308)
            {
                successPart = 0.0;
            }

            double value = 0.0;
            bool logarithmic = false;

            if (failurePart != 0.0 && successPart != 0.0)
            {
                value = failurePart * successPart;
            }

            // Covers both zero and underflowing products; value then holds the log of the product.
            if (value < 2.2250738585072014E-308)
            {
                failurePart = (double)(trials - successes) * Math.Log(failure);
                successPart = (double)successes * Math.Log(probability);
                value = failurePart + successPart;
                logarithmic = true;
            }

            // With fewer than 1030 trials, a positive value is scaled by Combinations. Otherwise,
            // including every log-form value that is zero or negative, the coefficient is added in
            // log space.
            if (value > 0.0 && trials < 1030)
            {
                if (logarithmic)
                {
                    return Math.Exp(value + Math.Log(Combinations(trials, successes)));
                }

                return value * Combinations(trials, successes);
            }

            // Equals the log of trials!/(successes!·(trials−successes)!) if LogGamma(m+1) gives ln
            // m!.
            double logCombinations =
                GammaFunctions.LogGamma((double)(trials + 1)) -
                GammaFunctions.LogGamma((double)(successes + 1)) -
                GammaFunctions.LogGamma((double)(trials - successes + 1));

            if (logarithmic)
            {
                value += logCombinations;
            }
            else
            {
                value = Math.Log(value) + logCombinations;
            }

            // A result whose log is below the log of the smallest normal double is returned as 0,
            // not as a subnormal.
            if (value < Math.Log(2.2250738585072014E-308))
            {
                value = 0.0;
            }
            else
            {
                value = Math.Exp(value);
            }

            return value;
        }

        /// <summary>
        /// Returns, as a double, the smallest count whose binomial cumulative probability is at
        /// least alpha. It returns NaN for invalid arguments or if any cumulative value leaves [0,
        /// 1]. The starting guess is floor(trials·p + z·sqrt(trials·p·(1−p))), with z from
        /// NormalDistribution.InverseCumulative(alpha), clamped to 0..trials; the count is then
        /// moved one step at a time. Example with trials 10, p 0.5, alpha 0.5: from a guess of 5
        /// the cumulative 0.623 already reaches alpha, the check at 4 gives 0.377, so 5 is
        /// returned.
        /// </summary>
        internal static double CriticalBinomial(int trials, double probability, double alpha)
        {
            if (trials <= 0 || probability < 0.0 || probability > 1.0 || alpha <= 0.0 || alpha >= 1.0)
            {
                return double.NaN;
            }

            int count = (int)Math.Floor(
                (double)trials * probability + NormalDistribution.InverseCumulative(alpha) *
                Math.Sqrt((double)trials * probability * (1.0 - probability)));

            if (count < 0)
            {
                count = 0;
            }
            else if (count > trials)
            {
                count = trials;
            }

            double cumulative = BinomialCumulative(count, trials, probability);

            // The negated comparisons make a NaN cumulative fail the range test as well.
            if (!(cumulative >= 0.0) || !(cumulative <= 1.0))
            {
                return double.NaN;
            }

            // If the guess is too low, step up until the cumulative reaches alpha, stopping at
            // trials.
            if (cumulative < alpha)
            {
                do
                {
                    if (count == trials)
                    {
                        return count;
                    }

                    cumulative = BinomialCumulative(++count, trials, probability);

                    if (!(cumulative >= 0.0) || !(cumulative <= 1.0))
                    {
                        return double.NaN;
                    }
                }
                while (cumulative < alpha);

                return count;
            }

            // If the guess is high enough, step down while the count below still reaches alpha,
            // stopping at 0.
            while (true)
            {
                if (count == 0)
                {
                    return 0.0;
                }

                cumulative = BinomialCumulative(count - 1, trials, probability);

                if (!(cumulative >= 0.0) || !(cumulative <= 1.0))
                {
                    return double.NaN;
                }

                if (!(cumulative >= alpha))
                {
                    break;
                }

                count--;
            }

            return count;
        }

        /// <summary>
        /// Returns P(X = successes) for a hypergeometric draw of sampleSize from populationSize
        /// items containing populationSuccesses, i.e. C(K, k)·C(N−K, n−k)/C(N, n). Up to 1010 items
        /// it divides Combinations results directly. Above that it multiplies the factors of all
        /// three coefficients into one running result, so no coefficient is formed on its own.
        /// </summary>
        internal static double HypergeometricProbability(int successes, int sampleSize, int populationSuccesses, int populationSize)
        {
            if (successes > populationSuccesses)
            {
                return 0.0;
            }

            if (populationSize <= 1010)
            {
                return
                    Combinations(populationSuccesses, successes) * Combinations(populationSize - populationSuccesses, sampleSize - successes) /
                    Combinations(populationSize, sampleSize);
            }

            // Negative sizes and int.MaxValue are rejected.
            if (populationSize >= int.MaxValue || populationSize < 0)
            {
                return double.NaN;
            }

            int successTop = populationSuccesses;
            int successChosen = successes;
            int failureTop = populationSize - populationSuccesses;
            int failureChosen = sampleSize - successes;
            int totalTop = populationSize;
            int totalChosen = sampleSize;
            double result = 1.0;

            // A coefficient with more chosen than available makes the result NaN.
            if (successTop < successChosen || failureTop < failureChosen || totalTop < totalChosen)
            {
                return double.NaN;
            }

            // Each coefficient is reduced by symmetry to its smaller chosen count.
            if (successTop < successChosen * 2)
            {
                successChosen = successTop - successChosen;
            }
            if (failureTop < failureChosen * 2)
            {
                failureChosen = failureTop - failureChosen;
            }
            if (totalTop < totalChosen * 2)
            {
                totalChosen = totalTop - totalChosen;
            }

            // The first factor of each coefficient is its top value, applied here. A chosen count
            // under 2 leaves nothing more, so it is set to −1 to mark that coefficient done. Tops
            // are then lowered by one and steps start at 2.
            if (successChosen > 0)
            {
                result *= successTop;
            }
            if (successChosen < 2)
            {
                successChosen = -1;
            }

            if (failureChosen > 0)
            {
                result *= failureTop;
            }
            if (failureChosen < 2)
            {
                failureChosen = -1;
            }

            if (totalChosen > 0)
            {
                result /= totalTop;
            }
            if (totalChosen < 2)
            {
                totalChosen = -1;
            }

            successTop--;
            failureTop--;
            totalTop--;
            int successStep = 2;
            int failureStep = 2;
            int totalStep = 2;

            // Each pass applies up to four factors of each unfinished coefficient, and a remainder
            // of one to three factors is finished in a single step. Numerator factors are held
            // back while result is 1e200 or more, so the denominator factors pull it down first
            // and the product stays within double range. Example with N 2000, K 1000, n 2, k 1:
            // the first factors give 1000·1000/2000 = 500, then the denominator's last factor
            // 2/1999 leaves 0.50025.
            while (successChosen - successStep >= 0 || failureChosen - failureStep >= 0 || totalChosen - totalStep >= 0)
            {
                if (result < 1E+200 && successChosen - successStep >= 0)
                {
                    int remaining = successChosen - successStep;
                    if (remaining == 0)
                    {
                        result *= (double)successTop / successStep;
                        successChosen = -1;
                    }
                    else if (remaining == 1)
                    {
                        result *= (double)successTop * (successTop - 1) /
                            ((double)successStep * (successStep + 1));
                        successChosen = -1;
                    }
                    else if (remaining == 2)
                    {
                        result *= (double)successTop * (successTop - 1) * (successTop - 2) /
                            ((double)successStep * (successStep + 1) * (successStep + 2));
                        successChosen = -1;
                    }
                    else
                    {
                        result *= (double)successTop * (successTop - 1) * (successTop - 2) * (successTop - 3) /
                            ((double)successStep * (successStep + 1) * (successStep + 2) * (successStep + 3));
                        successStep += 4;
                        successTop -= 4;
                    }
                }

                if (result < 1E+200 && failureChosen - failureStep >= 0)
                {
                    int remaining = failureChosen - failureStep;
                    if (remaining == 0)
                    {
                        result *= (double)failureTop / failureStep;
                        failureChosen = -1;
                    }
                    else if (remaining == 1)
                    {
                        result *= (double)failureTop * (failureTop - 1) /
                            ((double)failureStep * (failureStep + 1));
                        failureChosen = -1;
                    }
                    else if (remaining == 2)
                    {
                        result *= (double)failureTop * (failureTop - 1) * (failureTop - 2) /
                            ((double)failureStep * (failureStep + 1) * (failureStep + 2));
                        failureChosen = -1;
                    }
                    else
                    {
                        result *= (double)failureTop * (failureTop - 1) * (failureTop - 2) * (failureTop - 3) /
                            ((double)failureStep * (failureStep + 1) * (failureStep + 2) * (failureStep + 3));
                        failureStep += 4;
                        failureTop -= 4;
                    }
                }

                // Denominator factors enter as step/top ratios, the reciprocal of the numerator
                // form, so they divide by C(N, n).
                if (totalChosen - totalStep >= 0)
                {
                    int remaining = totalChosen - totalStep;
                    if (remaining == 0)
                    {
                        result *= (double)totalStep / totalTop;
                        totalChosen = -1;
                    }
                    else if (remaining == 1)
                    {
                        result *= (double)totalStep * (totalStep + 1) /
                            ((double)totalTop * (totalTop - 1));
                        totalChosen = -1;
                    }
                    else if (remaining == 2)
                    {
                        result *= (double)totalStep * (totalStep + 1) * (totalStep + 2) /
                            ((double)totalTop * (totalTop - 1) * (totalTop - 2));
                        totalChosen = -1;
                    }
                    else
                    {
                        result *= (double)totalStep * (totalStep + 1) * (totalStep + 2) * (totalStep + 3) /
                            ((double)totalTop * (totalTop - 1) * (totalTop - 2) * (totalTop - 3));
                        totalStep += 4;
                        totalTop -= 4;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns P(X ≤ successes) for the same hypergeometric distribution. It starts from
        /// P(successes) and reaches neighbouring probabilities with the ratio helpers. It sums
        /// downward when terms shrink in that direction; otherwise it sums the upper tail and
        /// subtracts it from 1.
        /// </summary>
        internal static double HypergeometricCumulative(int successes, int sampleSize, int populationSuccesses, int populationSize)
        {
            if (successes == 0)
            {
                return HypergeometricProbability(successes, sampleSize, populationSuccesses, populationSize);
            }

            // A successes value at least the sample size, or at least the population's success
            // count, covers every possible outcome.
            if (successes >= sampleSize || successes >= populationSuccesses)
            {
                return 1.0;
            }

            // Smallest feasible success count: a sample larger than the failure count must contain
            // some successes.
            int lowest = Math.Max(0, sampleSize - populationSize + populationSuccesses);
            double sum = HypergeometricProbability(successes, sampleSize, populationSuccesses, populationSize);
            double term;
            if (successes - 1 >= lowest)
            {
                term = PreviousTerm(sum, successes, sampleSize, populationSuccesses, populationSize);
            }
            else
            {
                term = 0.0;
            }

            // Only P(1) and P(0) need to be added here.
            if (successes == 1)
            {
                return sum + term;
            }

            // P(successes) underflowed to 0. If the log probability rises from successes − 1 to
            // successes, the lower tail is treated as negligible and 0 is returned; otherwise 1 is
            // returned.
            if (sum == 0.0)
            {
                double logCurrent = LogHypergeometricProbability(successes, sampleSize, populationSuccesses, populationSize);
                if (!(LogHypergeometricProbability(successes - 1, sampleSize, populationSuccesses, populationSize) < logCurrent))
                {
                    return 1.0;
                }
                return 0.0;
            }

            // A smaller previous term means terms fall off going down, so the lower tail is summed
            // directly. Summing stops when a term drops below 1e−16 of the sum, becomes 0, or the
            // count reaches 0.
            if (term < sum)
            {
                do
                {
                    sum += term;
                    successes--;
                    if (successes <= 0)
                    {
                        break;
                    }

                    if (successes >= lowest)
                    {
                        term = PreviousTerm(term, successes, sampleSize, populationSuccesses, populationSize);
                    }
                    else
                    {
                        term = 0.0;
                    }

                    if (!(term > 0.0))
                    {
                        break;
                    }
                }
                while (term > 1E-16 * sum);
            }
            else
            {
                // Otherwise terms fall off going up, so P(successes+1) onward is summed until a
                // term is below 1e−17 or the sample size is reached. The complement of that sum is
                // returned.
                double upperTerm = sum;
                sum = 0.0;
                do
                {
                    upperTerm = NextTerm(upperTerm, successes, sampleSize, populationSuccesses, populationSize);
                    sum += upperTerm;

                    if (upperTerm < 1E-17)
                    {
                        break;
                    }

                    successes++;
                }
                while (successes < sampleSize);
                sum = 1.0 - sum;
            }

            return sum;
        }

        /// <summary>
        /// Applies the ratio P(k+1)/P(k) = (n−k)(K−k)/((k+1)(N−n−K+k+1)) to term.
        /// </summary>
        private static double NextTerm(double term, int successes, int sampleSize, int populationSuccesses, int populationSize)
        {
            return term * (sampleSize - successes) * (populationSuccesses - successes) /
                ((double)(successes + 1) * (double)(populationSize - sampleSize - populationSuccesses + successes + 1));
        }

        /// <summary>
        /// Applies the ratio P(k−1)/P(k) = k(N−n−K+k)/((n−k+1)(K−k+1)) to term; a k of 0 is
        /// replaced by 1 in the first factor.
        /// </summary>
        private static double PreviousTerm(double term, int successes, int sampleSize, int populationSuccesses, int populationSize)
        {
            return term *
                ((successes > 0) ? successes : 1) *
                (populationSize - sampleSize - populationSuccesses + successes) /
                ((double)(sampleSize - successes + 1) * (double)(populationSuccesses - successes + 1));
        }

        /// <summary>
        /// Sums LogGamma values matching the log of C(K, k)·C(N−K, n−k)/C(N, n) when LogGamma(m+1)
        /// is ln m!. It is used to compare neighbouring probabilities that underflow as plain
        /// doubles.
        /// </summary>
        private static double LogHypergeometricProbability(int successes, int sampleSize, int populationSuccesses, int populationSize)
        {
            return
                GammaFunctions.LogGamma((double)(populationSuccesses + 1)) - GammaFunctions.LogGamma((double)(successes + 1)) - GammaFunctions.LogGamma((double)(populationSuccesses - successes + 1)) +
                GammaFunctions.LogGamma((double)(populationSize - populationSuccesses + 1)) - GammaFunctions.LogGamma((double)(sampleSize - successes + 1)) -
                GammaFunctions.LogGamma((double)(populationSize - populationSuccesses - (sampleSize - successes) + 1)) - GammaFunctions.LogGamma((double)(populationSize + 1)) + GammaFunctions.LogGamma((double)(sampleSize + 1)) +
                GammaFunctions.LogGamma((double)(populationSize - sampleSize + 1));
        }
    }
}
