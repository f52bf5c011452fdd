/*
 * Divides unsigned integers: fixed power-of-ten divisions of a ulong, plus a struct that keeps a
 * divisor of type sg_뻓 together with a Reciprocal and Shift worked out once from it. Each later
 * Divide or DivRem call reuses those stored values instead of recomputing them. Initialize has to
 * run on the struct before any of its division calls.
 */
using System.Runtime.CompilerServices;

namespace SpreadsheetGear.Internal {
	/// @cond INCLUDE_INTERNAL
	internal class IntegerDivision
	{
		/// <summary>
		/// Each helper truncates toward zero with a constant divisor, and AggressiveInlining asks
		/// the JIT to inline the call; for example DivideBy1E4(123456) gives 12.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy5(ulong value) { return value / 5UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy10(ulong value) { return value / 10UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy100(ulong value) { return value / 100UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1000(ulong value) { return value / 1000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E4(ulong value) { return value / 10000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E5(ulong value) { return value / 100000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E6(ulong value) { return value / 1000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E7(ulong value) { return value / 10000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E8(ulong value) { return value / 100000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E9(ulong value) { return value / 1000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E10(ulong value) { return value / 10000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E11(ulong value) { return value / 100000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E12(ulong value) { return value / 1000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E13(ulong value) { return value / 10000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E14(ulong value) { return value / 100000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E15(ulong value) { return value / 1000000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E16(ulong value) { return value / 10000000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E17(ulong value) { return value / 100000000000000000UL; }
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E18(ulong value) { return value / 1000000000000000000UL; }
		/// <summary>
		/// Ten to the nineteenth still fits in a ulong, so this returns 1 for any value at or above
		/// it and 0 below.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)] internal static ulong DivideBy1E19(ulong value) { return value / 10000000000000000000UL; }

		/// <summary>
		/// A default instance has Divisor, Reciprocal and Shift all zeroed, so Initialize must fill
		/// them before Divide or DivRem is used.
		/// </summary>
		internal struct ReciprocalDivider
		{
			internal sg_뻓 Divisor;
			internal sg_뻓 Reciprocal;
			internal int Shift;
			/// <summary>
			/// True when Initialize stored a nonzero shift.
			/// </summary>
			internal bool IsShifted { get { return Shift != 0; } }
			internal void Initialize(sg_뻓 divisor)
			{
				Divisor = divisor;
				int shift = divisor.뺑();
				sg_뻞 reciprocal = sg_뻞.비(1U);
				// The reciprocal is built from 1 with an adjustment that depends on the divisor's
				// shift, then combined with the divisor and with 1UL before being narrowed into
				// Reciprocal; the remainder from that step is discarded.
				reciprocal.비(shift + 1 + 128, false);
				sg_뻓 remainder;
				reciprocal.븹(divisor, out remainder, false);
				reciprocal.빚(1UL, false);
				this.Reciprocal = sg_뻞.뺑(reciprocal);
				this.Shift = shift;
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal void Divide(ref sg_뻓 value)
			{
				sg_뻓 product;
				sg_뻓.븹(value, Reciprocal, out product);
				value.빏(product);
				value.븹();
				value.빥(product);
				value.븹(Shift);
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal void DivRem(ref sg_뻓 value, out sg_뻓 remainder)
			{
				// The asr and ass halves are read into high and low before the call, so writing
				// quotientHigh back into value.asr does not change the input; value.ass gets the
				// returned low word afterwards.
				value.ass = DivRem(value.asr, value.ass, out remainder.asr, out remainder.ass, out value.asr);
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal ulong DivRem(ulong high, ulong low, out ulong remainderHigh, out ulong remainderLow, out ulong quotientHigh)
			{
				ulong productLow = sg_뻓.븹(high, low, Reciprocal.asr, Reciprocal.ass, out ulong productHigh);
				ulong differenceLow = sg_뻓.빏(high, low, productHigh, productLow, out ulong differenceHigh);
				sg_뻓.븹(ref differenceHigh, ref differenceLow);
				ulong quotientLow = sg_뻓.빚(differenceHigh, differenceLow, productHigh, productLow, out ulong quotientHighPart);
				sg_뻓.븹(ref quotientHighPart, ref quotientLow, Shift);
				ulong backLow = sg_뻓.비(quotientHighPart, quotientLow, Divisor.asr, Divisor.ass, out ulong backHigh);
				remainderLow = sg_뻓.빏(high, low, backHigh, backLow, out remainderHigh);
				quotientHigh = quotientHighPart;
				return quotientLow;
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			internal ulong DivRem(ulong high, ulong low, out ulong remainderLow, out ulong quotientHigh)
			{
				ulong productLow = sg_뻓.븹(high, low, Reciprocal.asr, Reciprocal.ass, out ulong productHigh);
				ulong differenceLow = sg_뻓.빏(high, low, productHigh, productLow, out ulong differenceHigh);
				sg_뻓.븹(ref differenceHigh, ref differenceLow);
				ulong quotientLow = sg_뻓.빚(differenceHigh, differenceLow, productHigh, productLow, out ulong quotientHighPart);
				sg_뻓.븹(ref quotientHighPart, ref quotientLow, Shift);
				quotientHigh = quotientHighPart;
				// The remainder is taken from low words only, and ulong arithmetic wraps, so this
				// gives the low 64 bits of the true remainder without forming the full product.
				remainderLow = low - quotientLow * Divisor.ass;
				return quotientLow;
			}
		}
	}
	/// @endcond
}
