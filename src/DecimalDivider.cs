/*
 * Offers two ways to divide unsigned integers: ulong helpers that divide by 5 or by a fixed power
 * of ten, and ReciprocalDivisor, which holds a 128-bit divisor with a precomputed reciprocal and
 * shift. With those, later divisions use a multiply-high, a subtract, an add and shifts instead of
 * a hardware division. Initialize must run before any Divide or DivideRem call, because those read
 * Reciprocal, Shift and Divisor. The ref DivideRem forwards to the five-output word overload, and
 * the four-output overload skips the 128-bit multiply that the full remainder needs.
 */
using System.Runtime.CompilerServices;

#pragma warning disable IDE0049, IDE1006, IDE0060, CA2208, CA1822, CA1303, CA1051

internal class 
 DecimalDivider

{
    #region Divide by uint64 methods

    /// <summary>
    /// Every helper in this group divides by a literal and truncates, so 17 / 5 gives 3. With the
    /// inlining hint the constant divisor stays visible at each call site, where the JIT can
    /// compile a division by a known constant.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy5(
            ulong value)
    {
        return
            value / 5;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10(
            ulong value)
    {
        return
            value / 10;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100(
            ulong value)
    {
        return
            value / 100;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000(
            ulong value)
    {
        return
            value / 1000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000(
            ulong value)
    {
        return
            value / 10000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100000(
            ulong value)
    {
        return
            value / 100000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000000(
            ulong value)
    {
        return
            value / 1000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000000(
            ulong value)
    {
        return
            value / 10000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100000000(
            ulong value)
    {
        return
            value / 100000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000000000(
            ulong value)
    {
        return
            value / 1000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000000000(
            ulong value)
    {
        return
            value / 10000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100000000000(
            ulong value)
    {
        return
            value / 100000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000000000000(
            ulong value)
    {
        return
            value / 1000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000000000000(
            ulong value)
    {
        return
            value / 10000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100000000000000(
            ulong value)
    {
        return
            value / 100000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000000000000000(
            ulong value)
    {
        return
            value / 1000000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000000000000000(
            ulong value)
    {
        return
            value / 10000000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy100000000000000000(
            ulong value)
    {
        return
            value / 100000000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy1000000000000000000(
            ulong value)
    {
        return
            value / 1000000000000000000;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static ulong
        DivideBy10000000000000000000(
            ulong value)
    {
        // The divisor is 10^19 and ulong.MaxValue is about 1.8 × 10^19, so the result is only ever
        // 0 or 1: 9999999999999999999 gives 0 and 10000000000000000000 gives 1.
        return
            value / 10000000000000000000;
    }

    #endregion


    #region Barrett reduction

    /// <summary>
    /// Holds what is needed to divide by one fixed divisor again and again. A default instance has
    /// all fields zero and must be set up with Initialize before any division.
    /// </summary>
    internal struct
        ReciprocalDivisor
    {
        #region Constants

        /// <summary>
        /// Kept so the DivideRem overloads can multiply the quotient back by it and subtract the
        /// product to form the remainder.
        /// </summary>
        internal UInt128
            Divisor;

        #endregion


        #region Variables

        /// <summary>
        /// Multiplier whose product with the dividend, keeping only the high 128 bits, approximates
        /// the quotient before the halving correction and the final shift.
        /// </summary>
        internal UInt128
            Reciprocal;

        /// <summary>
        /// Right shift applied last; Initialize sets it to the divisor's Log2.
        /// </summary>
        internal int
            Shift;

        #endregion


        #region Methods

        [SpecialName]
        internal
            bool IsInitialized()
        {
            // A fresh struct has Shift 0, so this reports false until Initialize stores a non-zero
            // Log2.
            return
                Shift != 0;
        }

        internal void
            Initialize(
                UInt128 divisor)
        {
            Divisor = divisor;

            // k becomes Shift at the end, so the reciprocal and the final right shift are scaled
            // to the same power of two.
            int k = divisor.Log2;


            BigUnsigned base_pow_k = new BigUnsigned(1u);

            // Builds 2^(k + 129) in arbitrary precision, because that power does not fit in 128
            // bits.
            base_pow_k.ShiftLeft(k + 1 + 128, false);

            UInt128 q;
            base_pow_k.Divide(divisor, out q, false);

            // Runs after Divide, so the subtraction applies to whatever Divide left in base_pow_k;
            // ToDualWord then keeps 128 bits of it as the Reciprocal.
            base_pow_k.Subtract(1ul, false);

            Reciprocal = base_pow_k.ToDualWord();

            Shift = k;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void
            Divide(
                ref UInt128 value)
        {
            UInt128 tmp;
            // tmp is the high half of value × Reciprocal. Since Reciprocal is below 2^128, tmp
            // never exceeds value, so the subtraction below cannot wrap.
            UInt128.MultiplyHigh(value, Reciprocal, out tmp);

            value.Sub(tmp);

            // Halving the difference and adding tmp back forms (value + tmp) / 2 without the
            // 129-bit intermediate that adding value and tmp directly would need.
            value.Shr1();

            value.Add(tmp);

            // The shift by Shift turns the scaled estimate into the quotient, left in value.
            value.Shr(Shift);
        }

        /// <summary>
        /// On return, value holds the quotient and remainder the remainder. The word-level overload writes
        /// both halves of each through its out and return values.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void
            DivideRem(
                ref UInt128 value,
                out UInt128 remainder)
        {
            // value.High and value.Low are passed by value, so the dividend is read before the out
            // arguments overwrite value.High and remainder; the returned low quotient word is
            // stored last.
            value.Low =

                DivideRem(value.High, value.Low, out remainder.High, out remainder.Low, out value.High);
        }


        /// <summary>
        /// Takes the dividend as two 64-bit halves (high high, low low). Returns the low word of the
        /// quotient, puts its high word in quotientHigh, and puts the remainder's high and low words in remainderHigh
        /// and remainderLow.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ulong
            DivideRem(
                ulong high,
                ulong low,
                out ulong remainderHigh,
                out ulong remainderLow,
                out ulong quotientHigh)
        {
            ulong
                tmp0,
                tmp1;

            // The first steps repeat Divide on word pairs: tmp1:tmp0 becomes the high 128 bits of
            // the dividend times Reciprocal.
            tmp0 =
                UInt128.MultiplyHigh(high, low, Reciprocal.High, Reciprocal.Low, out tmp1);

            ulong
                tmp2,
                tmp3;

            tmp2 =
                UInt128.Sub(high, low, tmp1, tmp0, out tmp3);

            UInt128.Shr1(ref tmp3, ref tmp2);

            tmp2 =
                UInt128.Add(tmp3, tmp2
                , tmp1, tmp0
                , out tmp3);

            // After this shift, tmp3:tmp2 holds the quotient.
            UInt128.Shr(ref tmp3, ref tmp2, Shift);

            // The quotient times Divisor, subtracted from the dividend, gives the remainder; a
            // quotient of 4 for dividend 47 and divisor 10 leaves 47 - 40 = 7.
            tmp0 =
                UInt128.Mul(tmp3, tmp2, Divisor.High, Divisor.Low,
                    out tmp1);

            remainderLow =

                UInt128.Sub(high, low
                , tmp1, tmp0
                , out remainderHigh);

            quotientHigh = tmp3;

            return
                tmp2;
        }

        /// <summary>
        /// Narrow form: the remainder is computed from the low words only, so it is exact only when
        /// the divisor and remainder fit in 64 bits. remainderLow receives the high word of the quotient.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ulong
            DivideRem(
                ulong high,
                ulong low,
                out ulong remainderHigh,
                out ulong remainderLow)
        {
            ulong
                tmp0,
                tmp1;

            // Same quotient computation as the five-output overload, up to and including the
            // shift.
            tmp0 =
                UInt128.MultiplyHigh(high, low, Reciprocal.High, Reciprocal.Low, out tmp1);

            ulong
                tmp2,
                tmp3;

            tmp2 =
                UInt128.Sub(high, low, tmp1, tmp0, out tmp3);

            UInt128.Shr1(ref tmp3, ref tmp2);

            tmp2 =
                UInt128.Add(tmp3, tmp2
                , tmp1, tmp0
                , out tmp3);

            UInt128.Shr(ref tmp3, ref tmp2, Shift);

            remainderLow = tmp3;

            // The 64-bit multiply and subtract wrap modulo 2^64, so only the low words take part;
            // for low 47, quotient 4 and Divisor.Low 10 this gives 47 - 40 = 7.
            remainderHigh = low - tmp2 * Divisor.Low;


            return
                tmp2;
        }
        #endregion
    }

    #endregion

}
