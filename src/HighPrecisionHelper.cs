using System.Runtime.CompilerServices;

/// <summary>
/// Holds a lazily created random generator, so each copy of this struct keeps its own generator
/// state.
/// </summary>
internal struct HighPrecisionHelper {
    private WellRandom random;
    internal static 왦 Normalize(왦 value) {
        value.뽔();
        return value;
    }
    internal static 왦 ApplyExponent(왦 value, int exponent) {
        value.셳(exponent);
        return value;
    }
    /// <summary>
    /// No bounds check: the exponent must fit the tables. A negative exponent reads the inverse
    /// table, so -3 reads InversePowersOfTen[3].
    /// </summary>
    internal static 왦 PowerOfTen(int exponent) {
        if (exponent >= 0) {
            return 왦.PowersOfTen[exponent];
        }
        return 왦.InversePowersOfTen[-exponent];
    }
    /// <summary>
    /// Positive exponents beyond the table give PositiveInfinity and negative ones beyond it give
    /// Zero, so large magnitudes clamp instead of throwing.
    /// </summary>
    internal static 왦 PowerOfTenOrLimit(int exponent) {
        if (exponent >= 0) {
            if (exponent >= 왦.PowersOfTen.Length) {
                return 왦.PositiveInfinity;
            }
            return 왦.PowersOfTen[exponent];
        }
        if (-exponent >= 왦.InversePowersOfTen.Length) {
            return 왦.Zero;
        }
        return 왦.InversePowersOfTen[-exponent];
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double InversePowerOfTenAsDouble(int exponent) {
        return 왦.InversePowersOfTen[exponent].큌();
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double PowerOfTenAsDouble(int exponent) {
        return 왦.PowersOfTen[exponent].큌();
    }
    internal 왦 NextRandom() {
        // The generator is created on first use and stored back into the field; calling this on a
        // struct copy stores it only in that copy.
        WellRandom generator = random;
        if (generator == null) {
            generator = WellRandom.숨();
            random = generator;
        }
        왦 result = new 왦(generator.뽔());
        result.셳(generator.뽔() * 2.220446049250313E-16);
        return result;
    }
}
