#pragma warning disable IDE0019, IDE0060, IDE1006, CA1304, CA1311, CA1707, CA1720, CA1822, CA1833, CA1861

using System;
using System.Runtime.CompilerServices;


#region NumberMath<T>.cs


/// <summary>
/// One set of numeric operations over ulong, UInt128 and BigUnsigned. Each branch tests typeof(T), which the JIT
/// folds away per instantiation, so only the matching branch survives. Any other T throws
/// NotSupported.
/// </summary>
internal struct
    NumberMath<T>

    where T :
    struct,
    IComparable<T>
{
    #region Properties

    /// <summary>
    /// Zero is never assigned and stays default(T); One is filled by the static constructor.
    /// </summary>
    internal static readonly T
        Zero,


        One;


    private static readonly Exception
        NotSupported;

    static NumberMath()
    {
        // NotSupported is set before One because FromDouble throws it for an unsupported T. In
        // that case the throw happens during type initialization and surfaces as a
        // TypeInitializationException. The same exception object is thrown by every method
        // afterwards.
        NotSupported =
            new NotSupportedException(
                "Math<T> only supports T of UInt64 or UInt128 and BigUInt");

        One =
            FromDouble(1D);
    }

    #endregion


    #region Methods

    /// <summary>
    /// Indexes the 64-bit and 128-bit power tables directly, so exponent must be within table range;
    /// only the BigUnsigned path computes the power.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        Pow10(int exponent)
    {
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)(MathUtil.Pow10Ulongs[exponent]);

        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(UInt128.PowersOfTen[exponent]);

        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)BigUnsigned.PowerOfTen(exponent);

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        MaxBitIndex()
    {
        // Index of the top bit: 63 for ulong and 127 for UInt128. For BigUnsigned it is the
        // current cache's ThresholdBits, read on each call.
        if (typeof(T) == typeof(ulong))

            return
                63;

        if (typeof(T) == typeof(UInt128))

            return
                127;

        if (typeof(T) == typeof(BigUnsigned))

            return
                BigUnsigned.PowerCache.Current.ThresholdBits;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static T
        MaxValue()
    {
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)(ulong.MaxValue);

        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(UInt128.Max);

        // For BigUnsigned the current cache's Power is returned as the maximum, so the result
        // follows that cache.
        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)(BigUnsigned.PowerCache.Current.Power);


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static T
        UInt64Max()
    {
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)(ulong.MaxValue);

        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)new UInt128(ulong.MaxValue);

        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)new BigUnsigned(ulong.MaxValue);


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static T
        MaxDiv10()
    {
        // This is ulong.MaxValue / 10 rounded down. 1844674407370955161 × 10 =
        // 18446744073709551610 still fits in a ulong, while one more would overflow.
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)(1844674407370955161UL);

        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(UInt128.MaxDiv10);

        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)(BigUnsigned.PowerCache.Current.PowerOverTen);


        throw NotSupported;
    }








    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        LeadingZeroCount(
            T value)
    {
        if (typeof(T) == typeof(ulong))

            return
                 MathUtil.LeadingZeroCount((ulong)(object)value);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).LeadingZeroCount;


        // For BigUnsigned, the count is measured against the cache's threshold width, not the value's own
        // storage.
        if (typeof(T) == typeof(BigUnsigned))

            return
                MaxBitIndex()
                - ((BigUnsigned)(object)value).Log2;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        TrailingZeroCount(
            T value)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.TrailingZeroCount((ulong)(object)value);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).TrailingZeroCount;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).TrailingZeros;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        ReverseBitIndex(
            T value,
            int index)
    {
        // Mirrors a bit index across the fixed width, so index 0 becomes 63 for ulong and 127 for
        // UInt128. value is read only in the BigUnsigned case.
        if (typeof(T) == typeof(ulong))

            return
                63 - index;

        if (typeof(T) == typeof(UInt128))

            return
                127 - index;

        // For BigUnsigned, the index is reversed within the value's current word count times 64. For
        // example, two words and index = 5 gives 128 - 1 - 5 = 122.
        if (typeof(T) == typeof(BigUnsigned))

            return
                (int)((BigUnsigned)(object)value).WordCount * 64 - 1 - index;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyBy(
            ref BigUnsigned target,
            T factor,
            bool copy)
    {
        // copy is forwarded unchanged to the Multiply overload that matches the factor's concrete
        // type.
        if (typeof(T) == typeof(ulong))
        {
            target.Multiply((ulong)(object)factor, copy);

            return;
        }

        if (typeof(T) == typeof(UInt128))
        {
            target.Multiply((UInt128)(object)factor, copy);

            return;
        }

        // Anything that is not ulong or UInt128 is cast to BigUnsigned, so an unsupported T fails at the cast
        // instead of throwing NotSupported.
        target.Multiply((BigUnsigned)(object)factor, copy);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        DivRem(
            T dividend,
            T divisor,
            out T remainder)
    {
        // ulong goes through MathUtil and the two wider types through their own static DivRem. In
        // each case the quotient is returned and the remainder comes back through remainder.
        if (typeof(T) == typeof(ulong))
        {
            ulong rem;

            ulong quotient =
                MathUtil.QuotientWithRemainder((ulong)(object)dividend, (ulong)(object)divisor, out rem);

            remainder = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        if (typeof(T) == typeof(UInt128))
        {
            UInt128 rem;

            UInt128 quotient =
                UInt128.DivRem((UInt128)(object)dividend, (UInt128)(object)divisor, out rem);

            remainder = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        if (typeof(T) == typeof(BigUnsigned))
        {
            BigUnsigned rem;

            BigUnsigned quotient =
                BigUnsigned.DivRem((BigUnsigned)(object)dividend, (BigUnsigned)(object)divisor, out rem);

            remainder = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        throw NotSupported;
    }

    /// <summary>
    /// Counts decimal digits as Log10 + 1, so 999 gives 3 and 1000 gives 4 when Log10 is the floor.
    /// Unlike DigitCount it does not clamp the result, and Format checks for zero before calling
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        WordCount(
            T value) =>
        Log10(value) + 1;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        FromDouble(
            double value)
    {
        // The ulong cast drops any fraction, so 2.9 becomes 2.
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)((ulong)value);


        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(new UInt128(value));


        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)((BigUnsigned)value);


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double
        ToDouble(
            T value)
    {
        // ulong converts to double implicitly. Above 2^53 this yields the nearest double, so
        // neighbouring values can become equal after conversion.
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)value;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).GetDouble();

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).ToDouble();


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool AreEqual(T left, T right)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)left ==
                (ulong)(object)right;


        if (typeof(T) == typeof(UInt128))

            return
                (UInt128)(object)left == (UInt128)(object)right;


        if (typeof(T) == typeof(BigUnsigned))

            return
                (BigUnsigned)(object)left == (BigUnsigned)(object)right;


        throw NotSupported;
    }

    /// <summary>
    /// Negative exponents give default together with FloatClass.Zero. Exponents of MaxDigits or more give
    /// MaxValue with FloatClass.PositiveInfinity. BigUnsigned accepts any non-negative exponent.
    /// </summary>
    internal static FloatClass
        TryPow10(
            int exponent,
            out T power)
    {
        var
        result =
            FloatClass.Normal;

        if (exponent >= 0)
        {
            // BigUnsigned has no table bound and so computes any power. For ulong MaxDigits is 20,
            // so exponent 19 reaches Pow10 while 20 returns ulong.MaxValue with PositiveInfinity.
            if (typeof(T) == typeof(BigUnsigned))

                power =
                    Pow10(exponent);

            else if (exponent < MaxDigits())

                power =
                    Pow10(exponent);

            else
            {
                power =

                    MaxValue();

                result =
                    FloatClass

                    .PositiveInfinity;
            }
        }
        else
        {
            result =
                FloatClass.Zero;

            power =
                    default;
        }

        return
            result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyByPow10(
            ref T value,
            int exponent,
            bool copy,
            bool A_3 = default)
    {
        // No overflow test is made on these products, so callers must keep value × 10^exponent
        // within the type. copy reaches only the BigUnsigned Multiply.
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                (MathUtil.Pow10Ulongs[exponent]
                * ((ulong)(object)value));


        else if (typeof(T) == typeof(UInt128))

            value =

                (T)(object)(UInt128.PowersOfTen[exponent] *
                (UInt128)(object)value);


        else if (typeof(T) == typeof(BigUnsigned))
        {
            // x is an unboxed copy, so the multiplied result must be boxed back into value or it
            // is lost.
            var x = (BigUnsigned)(object)value;

            x.Multiply(BigUnsigned.PowerOfTen(exponent), copy);


            value =

                (T)(object)x;
        }
        else
            throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        BitLength(
            T value)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.HighestBit((ulong)(object)value);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).Log2;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).Log2;

        throw NotSupported;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        AppendTo(
            T value,
            ref EscapedNameBuffer buffer,
            int digitCount)
    {
        // Only ulong honours digitCount and pads with leading zeros. The other types append their
        // ToString digits whatever digitCount is.
        if (typeof(T) == typeof(ulong))

            buffer.AppendZeroPadded((ulong)(object)value, digitCount);

        else
            buffer.식(value.ToString());
    }

    /// <summary>
    /// Divides a number by 10.
    /// </summary>
    /// <param name="value">
    /// The number to divide by 10.
    /// </param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideBy10(
            ref T value)
    {
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                ((ulong)(object)value / 10);

        else if (typeof(T) == typeof(UInt128))

            value = (T)(object)((UInt128)(object)value / 10UL);

        else if (typeof(T) == typeof(BigUnsigned))

            value = (T)(object)((BigUnsigned)(object)value / 10UL);

        else
            throw NotSupported;
    }

    /// <summary>
    /// Multiplies a number by 10.
    /// </summary>
    /// <param name="value">
    /// The number to multiply by 10.
    /// </param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyBy10(
            ref T value)
    {
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)
                ((ulong)(object)value * 10);

        else if (typeof(T) == typeof(UInt128))

            value = (T)(object)((UInt128)(object)value * 10UL);

        else if (typeof(T) == typeof(BigUnsigned))

            value = (T)(object)((BigUnsigned)(object)value * 10UL);

        else
            throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        Log10(
            T value)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.Log10Floor((ulong)(object)value);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).Log10;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).Log10;

        throw NotSupported;
    }

    /// <summary>
    /// Clamps to at least 1, so a zero value still counts as one digit whatever Log10 returns for
    /// zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        DigitCount(
            T value) =>
        Math.Max(
            1,
            Log10(value) + 1);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        MaxDigits()
    {
        // 20 and 39 are the digit counts of ulong.MaxValue and of the largest UInt128, so TryPow10
        // treats exponents from these upward as overflow.
        if (typeof(T) == typeof(ulong))

            return
                20;

        if (typeof(T) == typeof(UInt128))

            return
                39;

        if (typeof(T) == typeof(BigUnsigned))

            return
                BigUnsigned.PowerCache.Current.Digits;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        SafeDigits()
    {
        // One fewer than MaxDigits. Every 19-digit number is below 10^19 and so fits in a ulong,
        // and every 38-digit number fits in UInt128, whereas some 20- and 39-digit numbers do not.
        // For BigUnsigned the two limits are the same.
        if (typeof(T) == typeof(ulong))

            return
                19;

        if (typeof(T) == typeof(UInt128))

            return
                38;

        if (typeof(T) == typeof(BigUnsigned))

            return
                BigUnsigned.PowerCache.Current.Digits;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static FloatClass
        Classify(
            T value)
    {
        // ulong has only two outcomes, Zero or Normal. The wider types cast their Sign straight to
        // FloatClass, so the result is whichever member has that number.
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)value == default
                ? FloatClass

                .Zero
                : FloatClass

                .Normal;

        if (typeof(T) == typeof(UInt128))

            return
                (FloatClass)((UInt128)(object)value).Sign;

        if (typeof(T) == typeof(BigUnsigned))

            return
                (FloatClass)((BigUnsigned)(object)value).Sign;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsZero(T value)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)value == 0;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).IsZero;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).IsZero;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsOdd(T value)
    {
        // Tests the lowest bit, so 7 is odd and 10 is not.
        if (typeof(T) == typeof(ulong))

            return
                ((ulong)(object)value &
                1) != default;


        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).IsOdd;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).IsOdd;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong
        LowWord(
            T value)
    {
        // The low 64 bits; for ulong, the whole value.
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)value;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).Low;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value)

                .GetLowWord();

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool
        IsSmall(
            T value)
    {
        // True when the value fits in one 64-bit word, which every ulong does.
        if (typeof(T) == typeof(ulong))

            return
                true;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)value).IsUInt64;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)value).IsSingleWord;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        ShiftLeft(
            ref T value,
            int shift = 1,
            bool copy = true)
    {
        // C# masks a ulong shift count to its low six bits, so shift 64 leaves the value unchanged
        // and 65 acts like 1.
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                ((ulong)(object)value <<
                shift);

        else if (typeof(T) == typeof(UInt128))

            value = (T)(object)((UInt128)(object)value << shift);

        else if (typeof(T) == typeof(BigUnsigned))
        {
            // BigUnsigned shifts an unboxed copy and stores it back, because without that
            // assignment the shift would be lost. An unsupported T matches no branch and leaves
            // value untouched, with no exception.
            var x = (BigUnsigned)(object)value;

            x.ShiftLeft(shift, copy);

            value = (T)(object)x;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        ShiftRight(
            ref T value,
            int shift = 1,
            bool copy = true)
    {
        // The same six-bit masking applies to the ulong count here, and copy matters only for
        // BigUnsigned.
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                ((ulong)(object)value >>
                shift);

        else if (typeof(T) == typeof(UInt128))

            value = (T)(object)((UInt128)(object)value >> shift);

        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)value;

            x.ShiftRight(shift, copy);

            value = (T)(object)x;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        Increment(
            ref T value)
    {
        // As with the shifts, an unsupported T leaves value unchanged instead of throwing.
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                ((ulong)(object)value + 1);

        else if (typeof(T) == typeof(UInt128))

            value = (T)(object)((UInt128)(object)value + 1UL);

        else if (typeof(T) == typeof(BigUnsigned))

            value = (T)(object)((BigUnsigned)(object)value + 1UL);
    }

    /// <summary>
    /// Prints the digits of value with an optional exponent exponent and a minus sign when negative is set.
    /// Values with more than 8 digits get a two-significant-digit scientific summary before the
    /// full digits, shown in parentheses.
    /// </summary>
    internal static string
        Format(
            T value,
            int exponent,
            bool negative = default)
    {
        // Zero returns "0" early, with no minus sign even when negative is set, so WordCount never
        // sees zero here.
        if (IsZero(value))

            return
                "0";

        // The digit count drives both the short-value shortcut and the choice to show a summary.
        int
        cb_chars =

            WordCount(value);


        string
        result =

            value.ToString();

        // Values of at most three digits with no exponent skip the shared buffer and return the
        // plain digits, prefixed with "-" when negative.
        if (cb_chars <= 3 &&

            exponent == 0)
        {
            if (!negative)

                return
                    result;

            return
                "-" + result;
        }


        EscapedNameBuffer
        bt =

            EscapedNameBuffer.SharedScratch;

        if (negative)

            bt.삾('-');


        if (cb_chars > 8)
        {
            // Dividing by 10^(digits - 2) with half-away rounding leaves the two leading digits:
            // 123456789 has 9 digits, so it is divided by 10^7 and becomes 12.
            int
            tmp2 =

                cb_chars - 2;

            T
            tmp =

                value;

            DivideByPow10
                (ref tmp,
                tmp2,
                MathUtil.RoundingMode.HalfAwayFromZero,
                true);

            // The conversion is exact because the rounded quotient is at most 100.
            double
            f =

                ToDouble(tmp);

            // Rounding can carry into a third digit. 995000000 becomes 99.5, rounds to 100, and is
            // rescaled to 10 with the power raised by one, giving "1" and e9 in the summary.
            if (f == 100)
            {
                f = 10;

                tmp2++;
            }

            // double.ToString uses the current culture, so the decimal separator in the summary
            // can differ between machines.
            bt.식((f / 10).ToString());


            // One is added because f / 10 places the decimal point after the first digit. For
            // 123456789 with exponent = 0 the summary is "1.2e8".
            tmp2 +=
                exponent
                + 1;

            // A summary power of zero is left out, so no e0 is printed.
            if (tmp2 != 0)

                bt.식($"e{tmp2}");


            bt.식(" (");

            if (negative)

                bt.삾('-');
        }

        // shift marks where the full digits begin, after any summary, parenthesis and minus sign,
        // so InsertGroupSeparators groups only the full digits.
        int
        shift =

            bt.CharCount();

        bt.식(result);


        bt.InsertGroupSeparators(shift);


        // The exponent is appended after grouping, so its digits stay ungrouped.
        if (exponent != 0)

            bt.식($"e{exponent}");


        // Closes the parenthesis opened after the summary.
        if (cb_chars > 8)

            bt.삾(')');

        return
            bt.ToString();
    }


    /// <summary>
    /// Shorter form that always rounds half to even.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideByPow10(
            ref T value,
            int exponent,
            bool copy = true) =>
        DivideByPow10
        (ref value,
        exponent,
        MathUtil.RoundingMode.HalfEven,

        copy);


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideByPow10(
            ref T value,
            int exponent,
            MathUtil.RoundingMode mode = MathUtil.RoundingMode.HalfEven,

            bool copy = true)
    {
        if (typeof(T) == typeof(ulong))
        {
            // HalfEven and HalfAwayFromZero have their own MathUtil routines; Floor and every
            // other mode fall to the default case and call MathUtil.DivideByPow10.
            switch (mode)
            {
                case MathUtil.RoundingMode.HalfEven:

                    value =

                        (T)(object)

                        MathUtil.DivideByPow10RoundHalfEven((ulong)(object)value, exponent);

                    return;

                case MathUtil.RoundingMode.HalfAwayFromZero:

                    value =

                        (T)(object)

                        MathUtil.DivideByPow10RoundHalfUp((ulong)(object)value, exponent);

                    return;

                default:

                    value =

                        (T)(object)

                        MathUtil.DivideByPow10((ulong)(object)value, exponent);

                    return;
            }
        }
        else if (typeof(T) == typeof(UInt128))
        {
            var x = (UInt128)(object)value;


            // Exponents past the end of the powers table give zero, whatever the mode.
            if (exponent < UInt128.PowersOfTen.Length)
            {
                // Floor uses the table entry's Divide and never computes the remainder.
                if (mode == MathUtil.RoundingMode.Floor)


                    UInt128

                        .PowerEntries[exponent]

                        .Divide(

                        ref x);


                else
                {
                    UInt128

                        .PowerEntries[exponent]

                        .DivideRem(

                        ref x,

                        out UInt128
                        tmp);


                    // Doubling the remainder lets it be compared with the whole divisor instead of
                    // half of it, which for 10^0 = 1 would not be an integer.
                    tmp.Shl1();


                    // With exponent 1, value 25 gives quotient 2 and a doubled remainder of 10,
                    // equal to 10, so HalfEven keeps 2 and HalfAwayFromZero gives 3. Value 35
                    // gives the odd quotient 3, which rounds to 4 in either mode.
                    var
                    compare =

                        tmp.CompareTo

                        (UInt128.PowersOfTen[exponent]);


                    // Above half always rounds up. At exactly half, mode HalfAwayFromZero rounds up, and
                    // otherwise the quotient rounds up only when IsOdd holds, which reads as
                    // round-half-to-even.
                    if (compare > 0 ||

                        (compare == 0

                        && (mode == MathUtil.RoundingMode.HalfAwayFromZero ||
                        x.IsOdd)))

                        x.Inc();
                }
                // Assigning x back is what stores the result, since x is an unboxed copy.
                value = (T)(object)x;

            }
            else
                value = default;
        }
        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)value;


            // BigUnsigned computes the power for any exponent, so unlike the 128-bit branch there
            // is no table bound.
            var tmp =

                BigUnsigned.PowerOfTen(exponent);


            // The caller's copy flag goes only to Divide; the later ShiftLeftOne and Increment
            // calls pass false.
            if (mode == MathUtil.RoundingMode.Floor)


                x.Divide

                (tmp,

                copy);


            else
            {
                x.Divide

                (tmp,

                out BigUnsigned
                fraction,

                copy);

                // Same doubling test as in the 128-bit branch, with the BigUnsigned remainder.
                fraction.ShiftLeftOne(false);

                var compare =

                    fraction.CompareTo(tmp);

                if (compare > 0 ||

                    (compare == 0 &&

                    (mode == MathUtil.RoundingMode.HalfAwayFromZero ||
                    x.IsOdd)))
                    x.Increment(false);
            }

            value = (T)(object)x;
        }
        else
            throw NotSupported;
    }


    /// <summary>
    /// The exponent exponent is passed by reference, so the type-specific routine can change the value
    /// and its exponent together.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        Normalize(
            ref T value,
            ref int exponent,
            bool copy)
    {
        // copy is used only by the BigUnsigned routine; the ulong and UInt128 paths ignore it.
        if (typeof(T) == typeof(ulong))

            value =

                (T)(object)

                MathUtil.StripTrailingZeros((ulong)(object)value,

                ref exponent);


        else if (typeof(T) == typeof(UInt128))
        {
            var x = (UInt128)(object)value;

            x.RemoveTrailingZeros(ref exponent);


            value = (T)(object)x;
        }
        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)value;

            x.StripTrailingDecimalZeros(ref exponent, copy);

            value = (T)(object)x;
        }
        else
            throw NotSupported;
    }
    #endregion
}


#endregion
