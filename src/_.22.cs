/*
 * Stores a number as a high double plus a 64-bit word, and converts it to and from sg_뺜, integers
 * and double. The word either holds the bit pattern of a second, low double (bit 0 clear, with 0
 * meaning the high double alone) or a packed form with a tag, a signed count and a truncated error
 * mantissa (bit 0 set). PackRelative builds the packed form and Pack builds the unpacked one.
 * TryExpand and TryNormalize turn packed words back into pairs through sg_뺜. Combine merges two
 * values and stays packed only when both inputs are packed; a Special tag short-circuits to a
 * stored NumberState.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// Attribute with no members; it is applied to itself and to StateMarkerAttribute below.
/// </summary>
[CodeMarker]
internal sealed class CodeMarkerAttribute : System.Attribute
{
}

[CodeMarker]
internal sealed class StateMarkerAttribute : System.Attribute
{
}

internal partial struct CompensatedDouble : System.IComparable<CompensatedDouble>
{
	/// <summary>
	/// Tag held in the low three bits of a packed word. Every tag is odd, so bit 0 alone tells
	/// packed from unpacked words. Special and NonFinite share the value 7.
	/// </summary>
	private enum PackedState
	{
		Positive = 1,       // packed error, error >= 0
		Negative = 3,       // packed error, error < 0
		Zero = 5,           // packed error is negligible
		Special = 7,        // value holds a NumberState
		NonFinite = 7,
	}

	private const int EXPONENT_BIAS = 512;
	private const int MIN_EXPONENT = -511;
	/// <summary>
	/// Lowest bit of the count field, which spans bits 54 to 63.
	/// </summary>
	private const int MIN_EXPONENT_BIT = 54;
	private const int NUMBER_TYPE_BIT_COUNT = 2;
	private const int NUMBER_TYPE_BIT_COUNT_SHIFTED = NUMBER_TYPE_BIT_COUNT + 1; // 2 + 1 = 3
	/// <summary>
	/// PackRelative shifts the error mantissa right by the exponent gap minus this offset, so a gap
	/// of 103 or more leaves the error marked Zero.
	/// </summary>
	private const int PRECISION_CHECK_EXPONENT_OFFSET = 50;
	private const uint PRECISION_REQUIRED = 1U;
	/// <summary>
	/// Bits 3 to 53 of a packed word: the kept part of the error mantissa, stored shifted left by
	/// two.
	/// </summary>
	private const ulong PRECISION_RESET_MASK = 0x003FFFFF_FFFFFFF8;
	private const ulong PRECISION_SET_MASK = 0xFFC00000_00000000;

	internal double _value;
	/// <summary>
	/// If bit 0 is clear, this is the pattern Pack made from a low double, or 0 for none. If bit 0
	/// is set, bits 0-2 are the tag, 3-53 the error mantissa and 54-63 the count; a Special word
	/// instead holds a NumberState shifted left by three in its low 32 bits.
	/// </summary>
	internal ulong _bits;
	internal const int MaxPendingCount = 30;

	public override string ToString()
	{
		return ToDoubleDouble(this).ToString();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsUnpacked()
	{
		return IsUnpacked(_bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	internal RENNOTIA.NumberState GetNumberState()
	{
		if (!IsUnpacked() && GetPackedState(_bits) == PackedState.Special)
		{
			return StateFromBits(_bits);
		}
		// All other cases, packed non-special words included, read the state from the high double
		// alone.
		return sg_뻈.뺜(_value);
	}

	private static bool IsUnpacked(ulong bits)
	{
		return (bits & 0x1) == 0;
	}

	private static bool AreBothUnpacked(ulong x, ulong y)
	{
		return ((x | y) & 0x1) == 0;
	}

	private static bool AreBothPacked(ulong x, ulong y)
	{
		return (x & y & 0x1) == 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPacked()
	{
		return IsPacked(_bits);
	}

	private static bool IsPacked(ulong bits)
	{
		return (bits & 0x1) != 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromDoubleDouble(sg_뺜 A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromDouble(double A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromInt64(long A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromUInt64(ulong A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromInt32(int A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble FromUInt32(uint A_0)
	{
		return new CompensatedDouble(A_0);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static long ToInt64(CompensatedDouble A_0)
	{
		return sg_뺜.뺲(ToDoubleDouble(A_0));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static ulong ToUInt64(CompensatedDouble A_0)
	{
		return sg_뺜.뺧(ToDoubleDouble(A_0));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static int ToInt32(CompensatedDouble A_0)
	{
		return sg_뺜.뻈(ToDoubleDouble(A_0));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static uint ToUInt32(CompensatedDouble A_0)
	{
		return sg_뺜.뺽(ToDoubleDouble(A_0));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static sg_뺜 ToDoubleDouble(CompensatedDouble A_0)
	{
		// A packed word is normalized, and the loop runs again on the result. In the ordinary case
		// Pack's increment has cleared bit 0, so the next pass returns the pair, or the high
		// double alone for an all-zero word. A Special tag returns the stored state instead.
		while (A_0._bits != 0)
		{
			if (!A_0.IsUnpacked())
			{
				if (!A_0.Normalize())
				{
					return new sg_뺜(StateFromBits(A_0._bits));
				}
				continue;
			}
			return new sg_뺜(A_0._value, BitsToDouble(A_0._bits));
		}
		return sg_뺜.빥(A_0._value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static double ToDouble(CompensatedDouble A_0)
	{
		// A_0 is a copy, so the caller's value stays packed. After a failed Normalize, _value is
		// what PackState wrote for the Special state.
		if (A_0.IsUnpacked())
		{
			return A_0._value;
		}
		A_0.Normalize();
		return A_0._value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	[System.Runtime.CompilerServices.SpecialName]
	public static CompensatedDouble Combine(CompensatedDouble A_0, CompensatedDouble A_1)
	{
		// Works on the by-value copy A_0 and returns it, leaving both arguments unchanged.
		A_0.Combine(A_1);
		return A_0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(sg_뺜 A_0)
	{
		Pack(A_0.뽁(), A_0.뼶(), out _value, out _bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(long A_0)
	{
		_value = A_0;
		_bits = 0uL;
		// Longs beyond 2^53 in magnitude may not survive the trip through double. For example,
		// 2^53+1 converts to 2^53, the check fails, and the value is rebuilt through sg_뺜.븹.
		if ((long)_value != A_0)
		{
			this = FromDoubleDouble(sg_뺜.븹(A_0));
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(ulong A_0)
	{
		_value = A_0;
		_bits = 0uL;
		if ((ulong)_value != A_0)
		{
			this = FromDoubleDouble(sg_뺜.븹(A_0));
		}
	}

	internal void ApplyCount(int A_0)
	{
		// Unpacked values, including a bare double, are repacked by PackRelative with A_0 as the
		// count. Special words are left as they are.
		if (IsUnpacked())
		{
			ApplyCount(_value, _bits, A_0, out var value, out var bits);
			_value = value;
			_bits = bits;
		}
		else if (GetPackedState(_bits) != PackedState.Special)
		{
			// A packed value keeps its error and tag; the count is added to the stored one.
			_bits = WithCount(_bits, GetCount(_bits) + A_0);
		}
	}

	internal static ulong WithCount(ulong A_0, int A_1)
	{
		// Keeps bits 0-53 and replaces the count field. A count outside -512..511 loses its high
		// bits; for example, 512 reads back through GetCount as -512.
		return (A_0 & 0x003FFFFF_FFFFFFFFuL) | ((ulong)A_1 << MIN_EXPONENT_BIT);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(int A_0)
	{
		// Every int and uint is exact in a double, so no low part is needed.
		_value = A_0;
		_bits = 0uL;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(uint A_0)
	{
		_value = A_0;
		_bits = 0uL;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal CompensatedDouble(double A_0)
	{
		_value = A_0;
		_bits = 0uL;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Pack(double A_0, double A_1, out double A_2, out ulong A_3)
	{
		A_2 = A_0;
		A_3 = sg_뻈.뻈(A_1);

		// A set bit 0 would be read as a packed tag, so the pattern is raised by one, which clears
		// it. For example, a pattern ending in binary 011 becomes 100.
		if ((A_3 & 0x1) != 0)
		{
			var count = A_3 + 1;

			// If the carry reaches the top twelve bits (sign and exponent), the pattern of sg_뻈.빚
			// of the low part is used instead.
			if ((count & 0xFFF0000000000000uL) != (A_3 & 0xFFF0000000000000uL))
			{
				count = (ulong)System.BitConverter.DoubleToInt64Bits(sg_뻈.빚(A_1));
			}
			A_3 = count;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void PackState(RENNOTIA.NumberState A_0, out double A_1, out ulong A_2)
	{
		A_1 = sg_뻈.븹(A_0);
		// Tag 7 goes in the low three bits with the state above it. The uint cast keeps a negative
		// state's sign extension within the low 32 bits, and StateFromBits reverses this through
		// the same casts.
		A_2 = (uint)(((sbyte)A_0 << 3) | 0x7);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static RENNOTIA.NumberState StateFromBits(ulong A_0)
	{
		return (RENNOTIA.NumberState)(sbyte)((uint)A_0 >> 3);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void PackRelative(double A_0, double A_1, int A_2, out double A_3, out ulong A_4)
	{
		var bits = sg_뻈.뻈(A_0);
		var num2 = (uint)(bits >> 52) & 0x7FF;
		// Unbiased exponent of the high part minus 52.
		var num3 = (int)num2 - 1023 - 52;
		// A zero or subnormal high part yields a plain 0.0 with no low part.
		if (num2 == 0)
		{
			A_3 = 0.0;
			A_4 = 0uL;
			return;
		}
		// An all-ones exponent with a non-zero fraction is NaN; otherwise the sign picks an
		// infinity. Either is stored as a Special word.
		if (num2 == 0x7FF)
		{
			RENNOTIA.NumberState state = ((bits & 0xFFFFFFFFFFFFFuL) != 0uL) ? RENNOTIA.NumberState.NaN : ((A_0 != double.PositiveInfinity) ? RENNOTIA.NumberState.NegativeInfinity : RENNOTIA.NumberState.PositiveInfinity);
			PackState(state, out A_3, out A_4);
			return;
		}
		var num4 = sg_뻈.뻈(A_1);
		var num5 = (uint)(num4 >> 52) & 0x7FF;
		var num6 = (int)num5 - 1023 - 52;
		// Sets the implicit leading bit and clears sign and exponent, leaving a 53-bit mantissa.
		num4 |= 0x0010000000000000uL;
		num4 &= 0x001FFFFFFFFFFFFFuL;
		// A zero or subnormal low part is dropped, and the high part is kept unpacked.
		if (num5 == 0)
		{
			A_3 = A_0;
			A_4 = 0uL;
			return;
		}
		if (num5 == 0x7FF)
		{
			PackState((RENNOTIA.NumberState)(sbyte)6, out A_3, out A_4);
			return;
		}
		if (num4 != 0uL)
		{
			// val is the exponent gap between the parts minus 50. With high 1.0 and low 2^-60 it
			// is 60 - 50 = 10, so the mantissa 2^52 becomes 2^42 and is stored as 2^44, inside
			// bits 3 to 53.
			var val = num3 - num6 - PRECISION_CHECK_EXPONENT_OFFSET;
			if (val < 53)
			{
				num4 >>= val;
				A_3 = A_0;
				// The mask clears bits 0-2 and 54-63 before the count and tag are OR-ed in. The
				// tag is Positive or Negative according to the low part's sign.
				A_4 = (ulong)(((long)A_2 << MIN_EXPONENT_BIT) | (((long)num4 << 2) & (long)PRECISION_RESET_MASK)) | ((A_1 >= 0.0) ? PRECISION_REQUIRED : 0x3u);
				return;
			}
		}
		// Gap too wide: only the count and the Zero tag remain, so the error reads back as 0.0.
		A_3 = A_0;
		A_4 = ((ulong)A_2 << MIN_EXPONENT_BIT) | 0x5uL;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Combine(CompensatedDouble A_0)
	{
		Combine(_value, _bits, A_0._value, A_0._bits, out _value, out _bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryExpand(double A_0, ulong bits, out double A_2, out double A_3)
	{
		// The rebuilt error and the high part form an sg_뺜, which gets sg_뺜.븹 with the stored
		// count, and its two parts are returned. A Special word returns the parts of the stored
		// state and false.
		if (TryGetError(A_0, bits, out var error))
		{
			var number = new sg_뺜(A_0, error);
			number.븹(GetCount(bits));
			A_2 = number.뽁();
			A_3 = number.뼶();
			return true;
		}
		var special = new sg_뺜(StateFromBits(bits));
		A_2 = special.뽁();
		A_3 = special.뼶();
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool Normalize()
	{
		return TryNormalize(_value, _bits, out _value, out _bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryNormalize(double A_0, ulong bits, out double A_2, out ulong A_3)
	{
		if (TryExpand(A_0, bits, out var high, out var low))
		{
			// Pack re-encodes the pair in unpacked form, so a normalized value no longer carries a
			// count.
			Pack(high, low, out A_2, out A_3);
			return true;
		}
		PackState(StateFromBits(bits), out A_2, out A_3);
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void ApplyCount(double A_0, ulong bits, int A_2, out double A_3, out ulong A_4)
	{
		PackRelative(A_0, BitsToDouble(bits), A_2, out A_3, out A_4);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static PackedState GetPackedState(ulong bits)
	{
		return (PackedState)((int)bits & 0x7);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int GetCount(ulong bits)
	{
		// The arithmetic shift of the signed word sign-extends the ten count bits, so -1 is stored
		// as ten set bits.
		return (int)((long)bits >> MIN_EXPONENT_BIT);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static double BitsToDouble(ulong bits)
	{
		return sg_뻈.빰(bits);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool TryGetError(double A_0, ulong bits, out double A_2)
	{
		// Reverses PackRelative. The stored mantissa, shifted back by two, becomes the fraction of
		// a new double. Its exponent comes from sg_뻈.빰 on the high part minus 53, and Negative
		// adds the sign bit.
		switch (GetPackedState(bits))
		{
			// For a packed word only the Special tag reaches here, since the other odd tags have
			// their own cases.
			default:
				A_2 = sg_뻈.븹(StateFromBits(bits));
				return false;

			case PackedState.Positive:
			{
				int num = sg_뻈.빰(ref A_0) - 53;
				bits = ((bits & PRECISION_RESET_MASK) >> 2) | ((ulong)(num + 1023) << 52);
				A_2 = sg_뻈.비((long)bits);
				return true;
			}
			case PackedState.Negative:
			{
				int num = sg_뻈.빰(ref A_0) - 53;
				bits = 0x8000000000000000uL | ((bits & PRECISION_RESET_MASK) >> 2) | ((ulong)(num + 1023) << 52);
				A_2 = sg_뻈.비((long)bits);
				return true;
			}
			case PackedState.Zero:
				A_2 = 0.0;
				return true;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Combine(double A_0, ulong A_1, double A_2, ulong A_3, out double A_4, out ulong A_5)
	{
		double A_6;
		double A_7;
		// If both words are zero, two bare doubles go to sg_뺜.빏. If only one word is zero, that
		// bare double is combined with the other operand's pair, which is first expanded if
		// packed. Any Special operand makes the result that operand's state.
		if (A_1 == 0)
		{
			if (A_3 == 0L)
			{
				sg_뺜.빏(A_0, A_2, out A_6, out A_7);
			}
			else if (IsUnpacked(A_3))
			{
				sg_뺜.비(A_2, BitsToDouble(A_3), A_0, out A_6, out A_7);
			}
			else if (TryExpand(A_2, A_3, out A_2, out var A_8))
			{
				sg_뺜.비(A_2, A_8, A_0, out A_6, out A_7);
			}
			else
			{
				PackState(StateFromBits(A_3), out A_4, out A_5);
				return;
			}
		}
		else if (A_3 == 0L)
		{
			if (IsUnpacked(A_1))
			{
				sg_뺜.비(A_0, BitsToDouble(A_1), A_2, out A_6, out A_7);
			}
			else if (TryExpand(A_0, A_1, out A_0, out var A_9))
			{
				sg_뺜.비(A_0, A_9, A_2, out A_6, out A_7);
			}
			else
			{
				PackState(StateFromBits(A_1), out A_4, out A_5);
				return;
			}
		}
		else
		{
			// With both packed, the result stays packed: both errors are rebuilt, combined through
			// sg_뺜.비, and repacked by PackRelative with the counts added. The first operand's
			// Special tag is checked first.
			if (AreBothPacked(A_1, A_3))
			{
				double A_10;
				double A_11;
				if (!TryGetError(A_0, A_1, out A_10))
				{
					PackState(StateFromBits(A_1), out A_4, out A_5);
				}
				else if (!TryGetError(A_2, A_3, out A_11))
				{
					PackState(StateFromBits(A_3), out A_4, out A_5);
				}
				else
				{
					sg_뺜.비(A_0, A_10, A_2, A_11, out A_0, out A_10);
					PackRelative(A_0, A_10, GetCount(A_1) + GetCount(A_3), out A_4, out A_5);
				}
				return;
			}
			// Mixed forms: each packed side is expanded to a pair, the pairs are combined, and
			// Pack stores the result unpacked.
			double A_12;
			if (IsPacked(A_1))
			{
				if (!TryExpand(A_0, A_1, out A_0, out A_12))
				{
					PackState(StateFromBits(A_1), out A_4, out A_5);
					return;
				}
			}
			else
			{
				A_12 = BitsToDouble(A_1);
			}
			double A_13;
			if (IsPacked(A_3))
			{
				if (!TryExpand(A_2, A_3, out A_2, out A_13))
				{
					PackState(StateFromBits(A_3), out A_4, out A_5);
					return;
				}
			}
			else
			{
				A_13 = BitsToDouble(A_3);
			}
			sg_뺜.비(A_0, A_12, A_2, A_13, out A_6, out A_7);
		}
		Pack(A_6, A_7, out A_4, out A_5);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Combine(double A_0, ulong A_1, double A_2, out double A_3, out ulong A_4)
	{
		double A_5;
		double A_6;
		// Same cases as the four-word overload, with a bare double as the second operand.
		if (A_1 == 0)
		{
			sg_뺜.빏(A_0, A_2, out A_5, out A_6);
		}
		else if (IsUnpacked(A_1))
		{
			sg_뺜.비(A_0, BitsToDouble(A_1), A_2, out A_5, out A_6);
		}
		else if (TryExpand(A_0, A_1, out A_0, out var A_7))
		{
			sg_뺜.비(A_0, A_7, A_2, out A_5, out A_6);
		}
		else
		{
			PackState(StateFromBits(A_1), out A_3, out A_4);
			return;
		}
		Pack(A_5, A_6, out A_3, out A_4);
	}
}
