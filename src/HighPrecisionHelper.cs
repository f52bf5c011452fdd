/*
 * Supplies DoubleDouble helpers: sanitizing and decimal scaling, power-of-ten lookups in
 * DoubleDouble's precomputed tables, and random DoubleDouble values from a lazily created
 * generator. The static methods change their by-value parameter and return it, so the caller's
 * variable is left as it was.
 */
using System.Runtime.CompilerServices;

internal struct HighPrecisionHelper {
    private MathUtil.WellRandom random;
    internal static DoubleDouble Normalize(DoubleDouble value) {
        value.Sanitize();
        return value;
    }
    internal static DoubleDouble ApplyExponent(DoubleDouble value, int exponent) {
        value.ScaleByPowerOfTen(exponent);
        return value;
    }
    /// <summary>
    /// The exponent's magnitude must be a valid index into the matching table, or the array access
    /// throws IndexOutOfRangeException; for example, -3 reads InversePowersOfTen[3].
    /// </summary>
    internal static DoubleDouble PowerOfTen(int exponent) {
        if (exponent >= 0) {
            return DoubleDouble.PowersOfTen[exponent];
        }
        return DoubleDouble.InversePowersOfTen[-exponent];
    }
    /// <summary>
    /// Saturates instead of throwing: an exponent past the positive table gives PositiveInfinity,
    /// and one past the inverse table gives Zero.
    /// </summary>
    internal static DoubleDouble PowerOfTenOrLimit(int exponent) {
        if (exponent >= 0) {
            if (exponent >= DoubleDouble.PowersOfTen.Length) {
                return DoubleDouble.PositiveInfinity;
            }
            return DoubleDouble.PowersOfTen[exponent];
        }
        if (-exponent >= DoubleDouble.InversePowersOfTen.Length) {
            return DoubleDouble.Zero;
        }
        return DoubleDouble.InversePowersOfTen[-exponent];
    }
    /// <summary>
    /// Takes a non-negative index into the inverse table and returns only the high double of that
    /// entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double InversePowerOfTenAsDouble(int exponent) {
        return DoubleDouble.InversePowersOfTen[exponent].GetHigh();
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double PowerOfTenAsDouble(int exponent) {
        return DoubleDouble.PowersOfTen[exponent].GetHigh();
    }
    /// <summary>
    /// The generator is created on first use and kept in the field; a second draw, scaled by the
    /// constant, is added to the first using DoubleDouble addition.
    /// </summary>
    internal DoubleDouble NextRandom() {
        MathUtil.WellRandom generator = random;
        if (generator == null) {
            generator = MathUtil.WellRandom.Create();
            random = generator;
        }
        DoubleDouble result = new DoubleDouble(generator.NextDoubleFine());
        result.Add(generator.NextDoubleFine() * 2.220446049250313E-16);
        return result;
    }
}
