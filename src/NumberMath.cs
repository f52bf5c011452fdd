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

    internal static readonly T
        Zero,


        One;


    private static readonly Exception
        NotSupported;

    /// <summary>
    /// The exception is created before One, because FromDouble throws it for unsupported T. Zero is
    /// left at its default value.
    /// </summary>
    static NumberMath()
    {
        NotSupported =
            new NotSupportedException(
                "Math<T> only supports T of UInt64 or UInt128 and BigUInt");

        One =
            FromDouble(1D);
    }

    #endregion


    #region Methods

    /// <summary>
    /// Indexes the 64-bit and 128-bit power tables directly, so A_0 must be within table range;
    /// only the BigUnsigned path computes the power.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        Pow10(int A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)(MathUtil.Pow10Ulongs[A_0]);

        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(UInt128.PowersOfTen[A_0]);

        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)BigUnsigned.PowerOfTen(A_0);

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        MaxBitIndex()
    {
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

    /// <summary>
    /// Equals ulong.MaxValue / 10: 18446744073709551615 / 10 = 1844674407370955161. A value above
    /// this overflows when multiplied by 10.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static T
        MaxDiv10()
    {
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
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                 MathUtil.LeadingZeroCount((ulong)(object)A_0);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).LeadingZeroCount;


        // For BigUnsigned, the count is measured against the cache's threshold width, not the value's own
        // storage.
        if (typeof(T) == typeof(BigUnsigned))

            return
                MaxBitIndex()
                - ((BigUnsigned)(object)A_0).Log2;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        TrailingZeroCount(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.TrailingZeroCount((ulong)(object)A_0);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).TrailingZeroCount;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).TrailingZeros;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        ReverseBitIndex(
            T A_0,
            int A_1)
    {
        if (typeof(T) == typeof(ulong))

            return
                63 - A_1;

        if (typeof(T) == typeof(UInt128))

            return
                127 - A_1;

        // For BigUnsigned, the index is reversed within the value's current word count times 64. For
        // example, two words and A_1 = 5 gives 128 - 1 - 5 = 122.
        if (typeof(T) == typeof(BigUnsigned))

            return
                (int)((BigUnsigned)(object)A_0).WordCount * 64 - 1 - A_1;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyBy(
            ref BigUnsigned A_0,
            T A_1,
            bool A_2)
    {
        if (typeof(T) == typeof(ulong))
        {
            A_0.Multiply((ulong)(object)A_1, A_2);

            return;
        }

        if (typeof(T) == typeof(UInt128))
        {
            A_0.Multiply((UInt128)(object)A_1, A_2);

            return;
        }

        // Anything that is not ulong or UInt128 is cast to BigUnsigned, so an unsupported T fails at the cast
        // instead of throwing NotSupported.
        A_0.Multiply((BigUnsigned)(object)A_1, A_2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        DivRem(
            T A_0,
            T A_1,
            out T A_2)
    {
        if (typeof(T) == typeof(ulong))
        {
            ulong rem;

            ulong quotient =
                MathUtil.QuotientWithRemainder((ulong)(object)A_0, (ulong)(object)A_1, out rem);

            A_2 = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        if (typeof(T) == typeof(UInt128))
        {
            UInt128 rem;

            UInt128 quotient =
                UInt128.DivRem((UInt128)(object)A_0, (UInt128)(object)A_1, out rem);

            A_2 = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        if (typeof(T) == typeof(BigUnsigned))
        {
            BigUnsigned rem;

            BigUnsigned quotient =
                BigUnsigned.DivRem((BigUnsigned)(object)A_0, (BigUnsigned)(object)A_1, out rem);

            A_2 = (T)(object)rem;

            return
                (T)(object)quotient;
        }

        throw NotSupported;
    }

    /// <summary>
    /// Equal to Log10 + 1 with no lower bound; DigitCount below clamps the result to at least 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        WordCount(
            T A_0) =>
        Log10(A_0) + 1;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static T
        FromDouble(
            double A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (T)(object)((ulong)A_0);


        if (typeof(T) == typeof(UInt128))

            return
                (T)(object)(new UInt128(A_0));


        if (typeof(T) == typeof(BigUnsigned))

            return
                (T)(object)((BigUnsigned)A_0);


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double
        ToDouble(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)A_0;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).GetDouble();

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).ToDouble();


        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool AreEqual(T A_0, T A_1)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)A_0 ==
                (ulong)(object)A_1;


        if (typeof(T) == typeof(UInt128))

            return
                (UInt128)(object)A_0 == (UInt128)(object)A_1;


        if (typeof(T) == typeof(BigUnsigned))

            return
                (BigUnsigned)(object)A_0 == (BigUnsigned)(object)A_1;


        throw NotSupported;
    }

    /// <summary>
    /// Negative exponents give default together with FloatClass.Zero. Exponents of MaxDigits or more give
    /// MaxValue with FloatClass.PositiveInfinity. BigUnsigned accepts any non-negative exponent.
    /// </summary>
    internal static FloatClass
        TryPow10(
            int A_0,
            out T A_1)
    {
        var
        result =
            FloatClass.Normal;

        if (A_0 >= 0)
        {
            if (typeof(T) == typeof(BigUnsigned))

                A_1 =
                    Pow10(A_0);

            else if (A_0 < MaxDigits())

                A_1 =
                    Pow10(A_0);

            else
            {
                A_1 =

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

            A_1 =
                    default;
        }

        return
            result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyByPow10(
            ref T A_0,
            int A_1,
            bool A_2,
            bool A_3 = default)
    {
        // ulong multiplication here is unchecked and wraps, so the caller must keep the power and
        // the product in range.
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                (MathUtil.Pow10Ulongs[A_1]
                * ((ulong)(object)A_0));


        else if (typeof(T) == typeof(UInt128))

            A_0 =

                (T)(object)(UInt128.PowersOfTen[A_1] *
                (UInt128)(object)A_0);


        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)A_0;

            x.Multiply(BigUnsigned.PowerOfTen(A_1), A_2);


            A_0 =

                (T)(object)x;
        }
        else
            throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        BitLength(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.HighestBit((ulong)(object)A_0);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).Log2;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).Log2;

        throw NotSupported;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        AppendTo(
            T A_0,
            ref EscapedNameBuffer A_1,
            int A_2)
    {
        if (typeof(T) == typeof(ulong))

            A_1.AppendZeroPadded((ulong)(object)A_0, A_2);

        else
            A_1.식(A_0.ToString());
    }

    /// <summary>
    /// Divides a number by 10.
    /// </summary>
    /// <param name="A_0">
    /// The number to divide by 10.
    /// </param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideBy10(
            ref T A_0)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                ((ulong)(object)A_0 / 10);

        else if (typeof(T) == typeof(UInt128))

            A_0 = (T)(object)((UInt128)(object)A_0 / 10UL);

        else if (typeof(T) == typeof(BigUnsigned))

            A_0 = (T)(object)((BigUnsigned)(object)A_0 / 10UL);

        else
            throw NotSupported;
    }

    /// <summary>
    /// Multiplies a number by 10.
    /// </summary>
    /// <param name="A_0">
    /// The number to multiply by 10.
    /// </param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        MultiplyBy10(
            ref T A_0)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)
                ((ulong)(object)A_0 * 10);

        else if (typeof(T) == typeof(UInt128))

            A_0 = (T)(object)((UInt128)(object)A_0 * 10UL);

        else if (typeof(T) == typeof(BigUnsigned))

            A_0 = (T)(object)((BigUnsigned)(object)A_0 * 10UL);

        else
            throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        Log10(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                MathUtil.Log10Floor((ulong)(object)A_0);

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).Log10;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).Log10;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int
        DigitCount(
            T A_0) =>
        Math.Max(
            1,
            Log10(A_0) + 1);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        MaxDigits()
    {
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

    /// <summary>
    /// One digit fewer than MaxDigits for fixed widths: every 19-digit ulong and every 38-digit
    /// 128-bit value fits, while not every 20- or 39-digit value does.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [SpecialName]
    internal static int
        SafeDigits()
    {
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
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)A_0 == default
                ? FloatClass

                .Zero
                : FloatClass

                .Normal;

        if (typeof(T) == typeof(UInt128))

            return
                (FloatClass)((UInt128)(object)A_0).Sign;

        if (typeof(T) == typeof(BigUnsigned))

            return
                (FloatClass)((BigUnsigned)(object)A_0).Sign;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsZero(T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)A_0 == 0;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).IsZero;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).IsZero;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool IsOdd(T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                ((ulong)(object)A_0 &
                1) != default;


        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).IsOdd;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).IsOdd;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ulong
        LowWord(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                (ulong)(object)A_0;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).Low;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0)

                .GetLowWord();

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool
        IsSmall(
            T A_0)
    {
        if (typeof(T) == typeof(ulong))

            return
                true;

        if (typeof(T) == typeof(UInt128))

            return
                ((UInt128)(object)A_0).IsUInt64;

        if (typeof(T) == typeof(BigUnsigned))

            return
                ((BigUnsigned)(object)A_0).IsSingleWord;

        throw NotSupported;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        ShiftLeft(
            ref T A_0,
            int A_1 = 1,
            bool A_2 = true)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                ((ulong)(object)A_0 <<
                A_1);

        else if (typeof(T) == typeof(UInt128))

            A_0 = (T)(object)((UInt128)(object)A_0 << A_1);

        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)A_0;

            x.ShiftLeft(A_1, A_2);

            A_0 = (T)(object)x;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        ShiftRight(
            ref T A_0,
            int A_1 = 1,
            bool A_2 = true)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                ((ulong)(object)A_0 >>
                A_1);

        else if (typeof(T) == typeof(UInt128))

            A_0 = (T)(object)((UInt128)(object)A_0 >> A_1);

        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)A_0;

            x.ShiftRight(A_1, A_2);

            A_0 = (T)(object)x;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        Increment(
            ref T A_0)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                ((ulong)(object)A_0 + 1);

        else if (typeof(T) == typeof(UInt128))

            A_0 = (T)(object)((UInt128)(object)A_0 + 1UL);

        else if (typeof(T) == typeof(BigUnsigned))

            A_0 = (T)(object)((BigUnsigned)(object)A_0 + 1UL);
    }

    /// <summary>
    /// Prints the digits of A_0 with an optional exponent A_1 and a minus sign when A_2 is set.
    /// Values with more than 8 digits get a two-significant-digit scientific summary before the
    /// full digits, shown in parentheses.
    /// </summary>
    internal static string
        Format(
            T A_0,
            int A_1,
            bool A_2 = default)
    {
        if (IsZero(A_0))

            return
                "0";

        int
        cb_chars =

            WordCount(A_0);


        string
        result =

            A_0.ToString();

        // Short values without an exponent skip the shared buffer entirely.
        if (cb_chars <= 3 &&

            A_1 == 0)
        {
            if (!A_2)

                return
                    result;

            return
                "-" + result;
        }


        // The buffer is shared scratch, so the string must be taken with ToString before this
        // method returns and it must not be re-entered.
        EscapedNameBuffer
        bt =

            EscapedNameBuffer.SharedScratch;

        if (A_2)

            bt.삾('-');


        if (cb_chars > 8)
        {
            int
            tmp2 =

                cb_chars - 2;

            T
            tmp =

                A_0;

            // Keeps the top two digits, rounded. For example, 123456789 has 9 digits, so tmp2 = 7,
            // and dividing by 10^7 with rounding gives 12.
            DivideByPow10
                (ref tmp,
                tmp2,
                MathUtil.RoundingMode.HalfAwayFromZero,
                true);

            double
            f =

                ToDouble(tmp);

            // Rounding can carry to three digits, as with 99500000000 becoming 100. The lead is
            // then 1.0, so the exponent goes up by one.
            if (f == 100)
            {
                f = 10;

                tmp2++;
            }

            bt.식((f / 10).ToString());


            // One is added because f / 10 places the decimal point after the first digit. For
            // 123456789 with A_1 = 0 the summary is "1.2e8".
            tmp2 +=
                A_1
                + 1;

            if (tmp2 != 0)

                bt.식($"e{tmp2}");


            bt.식(" (");

            if (A_2)

                bt.삾('-');
        }

        // The position is saved before the digits are written so that 얱 can process what follows.
        int
        shift =

            bt.CharCount();

        bt.식(result);


        bt.InsertGroupSeparators(shift);


        if (A_1 != 0)

            bt.식($"e{A_1}");


        if (cb_chars > 8)

            bt.삾(')');

        return
            bt.ToString();
    }


    /// <summary>
    /// Convenience overload that uses the 셳 rounding mode.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideByPow10(
            ref T A_0,
            int A_1,
            bool A_2 = true) =>
        DivideByPow10
        (ref A_0,
        A_1,
        MathUtil.RoundingMode.HalfEven,

        A_2);


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        DivideByPow10(
            ref T A_0,
            int A_1,
            MathUtil.RoundingMode A_2 = MathUtil.RoundingMode.HalfEven,

            bool A_3 = true)
    {
        if (typeof(T) == typeof(ulong))
        {
            switch (A_2)
            {
                case MathUtil.RoundingMode.HalfEven:

                    A_0 =

                        (T)(object)

                        MathUtil.DivideByPow10RoundHalfEven((ulong)(object)A_0, A_1);

                    return;

                case MathUtil.RoundingMode.HalfAwayFromZero:

                    A_0 =

                        (T)(object)

                        MathUtil.DivideByPow10RoundHalfUp((ulong)(object)A_0, A_1);

                    return;

                default:

                    A_0 =

                        (T)(object)

                        MathUtil.DivideByPow10((ulong)(object)A_0, A_1);

                    return;
            }
        }
        else if (typeof(T) == typeof(UInt128))
        {
            var x = (UInt128)(object)A_0;


            // A power beyond the 128-bit table always makes the quotient zero, so the value is
            // simply cleared.
            if (A_1 < UInt128.PowersOfTen.Length)
            {
                if (A_2 == MathUtil.RoundingMode.Floor)


                    UInt128

                        .PowerEntries[A_1]

                        .Divide(

                        ref x);


                else
                {
                    UInt128

                        .PowerEntries[A_1]

                        .DivideRem(

                        ref x,

                        out UInt128
                        tmp);


                    // The remainder is doubled (a one-bit left shift) and compared with the full
                    // power, which tests it against half without a division. For example, with
                    // divisor 100 and remainder 50, doubling gives 100, a tie.
                    tmp.Shl1();


                    var
                    compare =

                        tmp.CompareTo

                        (UInt128.PowersOfTen[A_1]);


                    // Above half always rounds up. At exactly half, mode HalfAwayFromZero rounds up, and
                    // otherwise the quotient rounds up only when IsOdd holds, which reads as
                    // round-half-to-even.
                    if (compare > 0 ||

                        (compare == 0

                        && (A_2 == MathUtil.RoundingMode.HalfAwayFromZero ||
                        x.IsOdd)))

                        x.Inc();
                }
                A_0 = (T)(object)x;

            }
            else
                A_0 = default;
        }
        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)A_0;


            var tmp =

                BigUnsigned.PowerOfTen(A_1);


            if (A_2 == MathUtil.RoundingMode.Floor)


                x.Divide

                (tmp,

                A_3);


            else
            {
                x.Divide

                (tmp,

                out BigUnsigned
                fraction,

                A_3);

                // Same doubling test as in the 128-bit branch, with the BigUnsigned remainder.
                fraction.ShiftLeftOne(false);

                var compare =

                    fraction.CompareTo(tmp);

                if (compare > 0 ||

                    (compare == 0 &&

                    (A_2 == MathUtil.RoundingMode.HalfAwayFromZero ||
                    x.IsOdd)))
                    x.Increment(false);
            }

            A_0 = (T)(object)x;
        }
        else
            throw NotSupported;
    }


    /// <summary>
    /// The exponent A_1 is passed by reference, so the type-specific routine can change the value
    /// and its exponent together.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void
        Normalize(
            ref T A_0,
            ref int A_1,
            bool A_2)
    {
        if (typeof(T) == typeof(ulong))

            A_0 =

                (T)(object)

                MathUtil.StripTrailingZeros((ulong)(object)A_0,

                ref A_1);


        else if (typeof(T) == typeof(UInt128))
        {
            var x = (UInt128)(object)A_0;

            x.RemoveTrailingZeros(ref A_1);


            A_0 = (T)(object)x;
        }
        else if (typeof(T) == typeof(BigUnsigned))
        {
            var x = (BigUnsigned)(object)A_0;

            x.StripTrailingDecimalZeros(ref A_1, A_2);

            A_0 = (T)(object)x;
        }
        else
            throw NotSupported;
    }
    #endregion
}


#endregion
