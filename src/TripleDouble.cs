/// <summary>
/// A value stored as three doubles, high to low, that are read as one number.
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
        // With both lower parts zero, the value equals the given number exactly.
        middle = (low = 0.0);
    }
    internal static void ThreeSum(ref double first, ref double second, ref double third) {
        왦.숨(first, second, out var s, out var err);
        왦.숨(third, s, out first, out var err3);
        왦.숨(err, err3, out second, out third);
    }
    /// <summary>
    /// Folds a fourth component into the three, starting from the lowest pair and moving up, then
    /// compacts so that zero parts are dropped.
    /// </summary>
    internal static void Renormalize(ref double first, ref double second, ref double third, double fourth) {
        double sum;
        왦.숨(third, fourth, out sum, out fourth);
        왦.숨(second, sum, out sum, out third);
        왦.숨(first, sum, out first, out second);
        if (second != 0.0) {
            왦.식(second, third, out second, out third);
            if (third != 0.0) {
                third += fourth;
            } else {
                왦.식(second, fourth, out second, out third);
            }
        } else {
            // When the middle part cancels to zero, the remaining parts shift up one place and the
            // lowest is cleared.
            왦.식(first, third, out first, out second);
            if (second != 0.0) {
                왦.식(second, fourth, out second, out third);
                return;
            }
            왦.식(first, fourth, out first, out second);
            third = 0.0;
        }
    }
    /// <summary>
    /// Scales every part in place. The lower results are gathered through ThreeSum, and the
    /// leftover goes into Renormalize as the fourth component.
    /// </summary>
    internal void Multiply(double number) {
        왦.삾(high, number, out high, out var err);
        왦.삾(middle, number, out middle, out var hi2);
        왦.삾(low, number, out var hi3, out var lo3);
        왦.숨(err, middle, out middle, out low);
        ThreeSum(ref low, ref hi2, ref hi3);
        왦.숨(hi2, lo3, out hi2, out lo3);
        Renormalize(ref high, ref middle, ref low, hi2);
    }
}
