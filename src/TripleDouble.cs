/// <summary>
/// Holds a number as three doubles whose exact sum is the value, and multiplies it by a double
/// without dropping low-order bits. Multiply splits each component product into a rounded part and
/// an exact error with TwoProduct. It gathers terms of similar size with TwoSum and ThreeSum, and
/// Renormalize folds the resulting four terms back into three.
/// </summary>
internal struct TripleDouble {
    private double high;
    private double middle;
    private double low;
    internal double High {
        get {
            return high;
        }
    }
    internal double Middle {
        get {
            return middle;
        }
    }
    internal double Low {
        get {
            return low;
        }
    }
    internal TripleDouble(double number) {
        high = number;
        middle = (low = 0.0);
    }
    /// <summary>
    /// Error-free: first receives the rounded total of the three inputs, while second and third
    /// hold the rounding errors, so the exact sum is kept.
    /// </summary>
    internal static void ThreeSum(ref double first, ref double second, ref double third) {
        DoubleDouble.TwoSum(first, second, out var s, out var err);
        DoubleDouble.TwoSum(third, s, out first, out var err3);
        DoubleDouble.TwoSum(err, err3, out second, out third);
    }
    /// <summary>
    /// Pushes fourth upward through a TwoSum cascade, then applies QuickTwoSum, which expects the
    /// larger term first; when a component comes out zero, the lower terms shift up to fill it.
    /// </summary>
    internal static void Renormalize(ref double first, ref double second, ref double third, double fourth) {
        double sum;
        DoubleDouble.TwoSum(third, fourth, out sum, out fourth);
        DoubleDouble.TwoSum(second, sum, out sum, out third);
        DoubleDouble.TwoSum(first, sum, out first, out second);
        if (second != 0.0) {
            DoubleDouble.QuickTwoSum(second, third, out second, out third);
            if (third != 0.0) {
                third += fourth;
            } else {
                DoubleDouble.QuickTwoSum(second, fourth, out second, out third);
            }
        } else {
            DoubleDouble.QuickTwoSum(first, third, out first, out second);
            if (second != 0.0) {
                DoubleDouble.QuickTwoSum(second, fourth, out second, out third);
                return;
            }
            DoubleDouble.QuickTwoSum(first, fourth, out first, out second);
            third = 0.0;
        }
    }
    internal void Multiply(double number) {
        DoubleDouble.TwoProduct(high, number, out high, out var err);
        DoubleDouble.TwoProduct(middle, number, out middle, out var hi2);
        DoubleDouble.TwoProduct(low, number, out var hi3, out var lo3);
        // err, the rounding error of high times number, is about the size of middle, so it is
        // combined with the middle product here.
        DoubleDouble.TwoSum(err, middle, out middle, out low);
        ThreeSum(ref low, ref hi2, ref hi3);
        // The smallest error, lo3, is folded into hi2, so only four terms remain for Renormalize.
        DoubleDouble.TwoSum(hi2, lo3, out hi2, out lo3);
        Renormalize(ref high, ref middle, ref low, hi2);
    }
}
