/*
 * Stores a number as a double Value plus a ulong Bits word in one of three forms. Bits of zero is
 * a plain double, even Bits hold the raw pattern of a low-order double paired with Value, and odd
 * Bits hold a 3-bit tag, a residual mantissa field and a signed power-of-ten offset, or a packed
 * special class. Conversions to DoubleDouble and double normalize the tagged form by scaling it by
 * ten to the offset and repacking it as an exact pair. Multiplication dispatches on the forms of
 * both operands, and comparison and formatting go through DoubleDouble.
 */
using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

internal partial struct ExtendedDouble : IComparable<ExtendedDouble>
{
	const int MaxOffset = 512, MinOffset = -511;
	/// <summary>
	/// Bits 54 to 63 hold the signed decimal offset, which ExponentOffset reads back with an
	/// arithmetic shift.
	/// </summary>
	const int OffsetShift = 54;
	const int ResidualShift = 2, KindShift = 3;
	const int ResidualPrecision = 50;
	const uint ExtendedFlag = 0x1;
	/// <summary>
	/// Covers bits 3 to 53, the residual field just above the 3-bit tag.
	/// </summary>
	const ulong ResidualMask = 0x3FFFFFFFFFFFF8;
	const ulong OffsetMask = 0xFFC0000000000000UL;

	/// <summary>
	/// In the tagged form this is the high part before scaling by the power-of-ten offset.
	/// </summary>
	internal double Value;
	internal ulong Bits;
	internal const int SignificantDigits = 30;

	/// <summary>
	/// Every tag is odd, so bit 0 doubles as the extended flag; Error and Special share one value.
	/// </summary>
	private enum Tag : int { Positive = 0x1, Negative = 0x3, Zero = 0x5, Special = 0x7, Error = 0x7 }

	public override string ToString() => ((DoubleDouble)this).ToString();

	public int CompareTo(ExtendedDouble other) => ((DoubleDouble)this).CompareTo((DoubleDouble)other);

	internal bool IsExact
	{
		[MethodImpl(AggressiveInlining)]
		get => IsExactBits(Bits);
	}

	internal FloatClass Kind
	{
		[MethodImpl(AggressiveInlining)]
		get
		{
			// Only a tagged special value carries its class in Bits; every other form is
			// classified from Value alone.
			if (!IsExact && GetTag(Bits) == Tag.Special)
				return UnpackKind(Bits);
			return MathUtil.ClassifyDetailed(Value);
		}
	}

	/// <summary>
	/// True for Bits == 0 as well, so plain doubles count as exact.
	/// </summary>
	static bool IsExactBits(ulong x) => (x & 0x1) == 0;
	static bool AreBothExact(ulong a, ulong b) => ((a | b) & 0x1) == 0;
	static bool AreBothExtended(ulong a, ulong b) => (a & b & 0x1) == 0x1;

	public bool IsExtended
	{
		[MethodImpl(AggressiveInlining)]
		get => IsExtendedBits(Bits);
	}

	static bool IsExtendedBits(ulong x) => (x & 0x1) != 0;

	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(DoubleDouble number) => new ExtendedDouble(number);
	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(double number) => new ExtendedDouble(number);
	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(long number) => new ExtendedDouble(number);
	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(ulong number) => new ExtendedDouble(number);
	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(int number) => new ExtendedDouble(number);
	[MethodImpl(AggressiveInlining)]
	public static implicit operator ExtendedDouble(uint number) => new ExtendedDouble(number);

	[MethodImpl(AggressiveInlining)]
	public static explicit operator long(ExtendedDouble number) => DoubleDouble.ToInt64((DoubleDouble)number);
	[MethodImpl(AggressiveInlining)]
	public static explicit operator ulong(ExtendedDouble number) => DoubleDouble.ToUInt64((DoubleDouble)number);
	[MethodImpl(AggressiveInlining)]
	public static explicit operator int(ExtendedDouble number) => DoubleDouble.ToInt32((DoubleDouble)number);
	[MethodImpl(AggressiveInlining)]
	public static explicit operator uint(ExtendedDouble number) => DoubleDouble.ToUInt32((DoubleDouble)number);

	[MethodImpl(AggressiveInlining)]
	public static explicit operator DoubleDouble(ExtendedDouble number)
	{
		// For finite values a successful Normalize leaves even Bits, so the next pass takes the
		// exact branch.
		while (true)
		{
			if (number.Bits == 0)
				return DoubleDouble.FromDouble(number.Value);
			if (number.IsExact)
				return new DoubleDouble(number.Value, Residual(number.Bits));
			if (!number.Normalize())
				return new DoubleDouble(UnpackKind(number.Bits));
		}
	}

	[MethodImpl(AggressiveInlining)]
	public static explicit operator double(ExtendedDouble number)
	{
		// The exact form returns only the high part and drops the residual.
		if (number.IsExact)
			return number.Value;
		number.Normalize();
		return number.Value;
	}

	[MethodImpl(AggressiveInlining)]
	public static ExtendedDouble operator *(ExtendedDouble left, ExtendedDouble right)
	{
		// left is a by-value copy, so updating it in place leaves the caller's operand unchanged.
		left.Multiply(right);
		return left;
	}

	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(DoubleDouble number) { Pack(number.GetHigh(), number.GetLow(), out Value, out Bits); }
	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(long number)
	{
		Value = number;
		Bits = 0UL;
		// A long that does not survive the round trip becomes a double-double: 9007199254740993
		// reads back as 9007199254740992, so it takes this path.
		if ((long)Value != number)
			this = DoubleDouble.FromInt64(number);
	}
	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(ulong number)
	{
		Value = (double)number;
		Bits = 0ul;
		if ((ulong)Value != number)
			this = DoubleDouble.FromUInt64(number);
	}

	internal void Rescale(int scale)
	{
		// An exact or plain value is moved into the tagged form, with scale as its starting
		// offset.
		if (IsExact)
		{
			Rescale(Value, Bits, scale, out Value, out Bits);
			return;
		}
		// A tagged finite value only needs its offset shifted; special kinds keep their bits.
		if (GetTag(Bits) != Tag.Special)
			Bits = WithExponentOffset(Bits, ExponentOffset(Bits) + scale);
	}

	internal static ulong WithExponentOffset(ulong x, int scale)
	{
		// The low 54 bits (tag and residual) are kept; the cast sign-extends scale, so -1 sets all
		// ten offset bits.
		return (x & 0x3FFFFFFFFFFFFF) | ((ulong)scale << 54);
	}

	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(int number) { Value = (double)number; Bits = 0UL; }
	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(uint number) { Value = (double)number; Bits = 0UL; }
	[MethodImpl(AggressiveInlining)]
	internal ExtendedDouble(double number) { Value = number; Bits = 0UL; }

	[MethodImpl(AggressiveInlining)]
	internal static void Pack(double high, double low, out double value, out ulong bits)
	{
		value = high;
		bits = MathUtil.DoubleToUInt64Bits(low);
		// An odd low pattern would read as the tagged form, so it is moved to a neighbouring
		// pattern.
		if ((bits & 0x1) != 0)
		{
			ulong rounded = bits + 1;
			// If the step carries into the sign or exponent bits, NextUp is used, which for a
			// negative low steps toward zero instead.
			if ((rounded & 0xFFF0000000000000UL) != (bits & 0xFFF0000000000000UL))
				rounded = (ulong)BitConverter.DoubleToInt64Bits(MathUtil.NextUp(low));
			bits = rounded;
		}
	}

	[MethodImpl(AggressiveInlining)]
	internal static void PackKind(FloatClass kind, out double value, out ulong bits)
	{
		value = MathUtil.ClassToDouble(kind);
		// The sign-extended class sits above the Special tag with a zero offset; UnpackKind shifts
		// right three and reads the low byte as signed.
		bits = unchecked((uint)((sbyte)kind << 3 | (int)Tag.Special));
	}

	[MethodImpl(AggressiveInlining)]
	internal static FloatClass UnpackKind(ulong bits) => (FloatClass)(sbyte)((uint)bits >> 3);

	[MethodImpl(AggressiveInlining)]
	internal static void PackScaled(double high, double low, int scale, out double value, out ulong bits)
	{
		ulong highBits = MathUtil.DoubleToUInt64Bits(high);
		uint highExponent = (uint)(highBits >> 52) & 0x7FFu;
		int highPower = (int)highExponent - 1023 - 52;
		// Zero and subnormal highs collapse to a plain zero, dropping low and scale.
		if (highExponent == 0x0)
		{
			value = 0.0;
			bits = 0ul;
			return;
		}
		if (highExponent == 0x7FFu)
		{
			PackKind((highBits & 0xFFFFFFFFFFFFFUL) != 0 ? FloatClass.NaN : high == double.PositiveInfinity ? FloatClass.PositiveInfinity : FloatClass.NegativeInfinity, out value, out bits);
			return;
		}
		ulong lowBits = MathUtil.DoubleToUInt64Bits(low);
		uint lowExponent = (uint)(lowBits >> 52) & 0x7FFu;
		int lowPower = (int)lowExponent - 1023 - 52;
		// The implicit leading bit is restored and the sign dropped; the sign is kept in the tag
		// instead.
		ulong residual = (lowBits | 0x10000000000000) & 0x1FFFFFFFFFFFFFUL;
		// A zero or subnormal low becomes a Zero tag that still records the offset.
		if (lowExponent == 0x0)
		{
			value = high;
			bits = ((ulong)scale << 54) | (ulong)Tag.Zero;
			return;
		}
		if (lowExponent == 0x7FFu)
		{
			PackKind((FloatClass)6, out value, out bits);
			return;
		}
		if (residual != 0UL)
		{
			// Aligns low's mantissa relative to high: for high 1.0 (highPower -52) and low 2^-60
			// (lowPower -112) the shift is 10, leaving residual 2^42.
			int shift = highPower - lowPower - 50;
			// Shifts of 53 or more would leave no bits, so such a low falls through to a Zero tag.
			if (shift < 53)
			{
				residual >>= shift;
				value = high;
				// The residual moves up two places into the masked field, and the sign of low
				// picks the Positive or Negative tag.
				bits = (ulong)(((long)scale << 54) | (((long)residual << 2) & (long)ResidualMask)) | (ulong)(low >= 0.0 ? Tag.Positive : Tag.Negative);
				return;
			}
		}
		value = high;
		bits = ((ulong)scale << 54) | (ulong)Tag.Zero;
	}

	[MethodImpl(AggressiveInlining)]
	internal void Multiply(ExtendedDouble other)
	{
		Multiply(Value, Bits, other.Value, other.Bits, out Value, out Bits);
	}

	[MethodImpl(AggressiveInlining)]
	private static bool TryUnpack(double value, ulong bits, out double high, out double low)
	{
		double residual;
		if (TryGetResidual(value, bits, out residual))
		{
			DoubleDouble scaled = new DoubleDouble(value, residual);
			// The unscaled pair is multiplied by ten to the offset, so an offset of 3 turns 1.5
			// into 1500.
			scaled.ScaleByPowerOfTen(ExponentOffset(bits));
			high = scaled.GetHigh();
			low = scaled.GetLow();
			return true;
		}
		// A special tag yields the class's DoubleDouble and false, so callers can pass the kind
		// through.
		DoubleDouble special = new DoubleDouble(UnpackKind(bits));
		high = special.GetHigh();
		low = special.GetLow();
		return false;
	}

	[MethodImpl(AggressiveInlining)]
	private bool Normalize()
	{
		return Normalize(Value, Bits, out Value, out Bits);
	}

	[MethodImpl(AggressiveInlining)]
	private static bool Normalize(double value, ulong bits, out double resultValue, out ulong resultBits)
	{
		double high, low;
		if (TryUnpack(value, bits, out high, out low))
		{
			// Pack leaves Bits even or zero, so the value now reads as exact.
			Pack(high, low, out resultValue, out resultBits);
			return true;
		}
		PackKind(UnpackKind(bits), out resultValue, out resultBits);
		return false;
	}

	[MethodImpl(AggressiveInlining)]
	private static void Rescale(double value, ulong bits, int scale, out double resultValue, out ulong resultBits)
	{
		// For a plain double Residual(0) is 0.0, which PackScaled turns into a Zero tag carrying
		// scale.
		PackScaled(value, Residual(bits), scale, out resultValue, out resultBits);
	}

	[MethodImpl(AggressiveInlining)]
	private static Tag GetTag(ulong bits) => (Tag)((int)bits & 7);

	[MethodImpl(AggressiveInlining)]
	private static int ExponentOffset(ulong bits) => (int)((long)bits >> 54);

	[MethodImpl(AggressiveInlining)]
	private static double Residual(ulong bits) => MathUtil.UInt64BitsToDouble(bits);

	[MethodImpl(AggressiveInlining)]
	private static bool TryGetResidual(double value, ulong bits, out double residual)
	{
		switch (GetTag(bits))
		{
			case Tag.Positive:
				{
					// The residual's exponent comes from Value's binary exponent, so the field
					// stores only mantissa bits.
					int exponent = MathUtil.GetBinaryExponent(ref value) - 53;
					// Masking the residual field and shifting right by 2 is meant to recover the residual
					// mantissa field before the exponent is attached.
					bits = ((bits & ResidualMask) >> 2) | ((ulong)(exponent + 1023) << 52);
					residual = MathUtil.BitsToDouble((long)bits);
					return true;
				}
			case Tag.Negative:
				{
					int exponent = MathUtil.GetBinaryExponent(ref value) - 53;
					bits = 0x8000000000000000UL | ((bits & ResidualMask) >> 2) | ((ulong)(exponent + 1023) << 52);
					residual = MathUtil.BitsToDouble((long)bits);
					return true;
				}
			case Tag.Zero:
				residual = 0.0;
				return true;
			// Special tags report the class's double and false.
			default:
				residual = MathUtil.ClassToDouble(UnpackKind(bits));
				return false;
		}
	}

	[MethodImpl(AggressiveInlining)]
	internal static void Multiply(double leftValue, ulong leftBits, double rightValue, ulong rightBits, out double resultValue, out ulong resultBits)
	{
		double high, low;
		// Dispatch on forms: zero Bits is a plain double, even Bits an exact pair, odd Bits the
		// tagged form.
		if (leftBits == 0)
		{
			if (rightBits == 0)
			{
				DoubleDouble.TwoProduct(leftValue, rightValue, out high, out low);
			}
			else if (IsExactBits(rightBits))
			{
				DoubleDouble.MultiplyParts(rightValue, Residual(rightBits), leftValue, out high, out low);
			}
			else
			{
				double rightLow;
				// A tagged operand is first scaled into a real double-double; a special one
				// decides the result by itself.
				if (!TryUnpack(rightValue, rightBits, out rightValue, out rightLow))
				{
					PackKind(UnpackKind(rightBits), out resultValue, out resultBits);
					return;
				}
				DoubleDouble.MultiplyParts(rightValue, rightLow, leftValue, out high, out low);
			}
		}
		else if (rightBits == 0)
		{
			if (IsExactBits(leftBits))
			{
				DoubleDouble.MultiplyParts(leftValue, Residual(leftBits), rightValue, out high, out low);
			}
			else
			{
				double leftLow;
				if (!TryUnpack(leftValue, leftBits, out leftValue, out leftLow))
				{
					PackKind(UnpackKind(leftBits), out resultValue, out resultBits);
					return;
				}
				DoubleDouble.MultiplyParts(leftValue, leftLow, rightValue, out high, out low);
			}
		}
		else
		{
			// Two tagged operands are multiplied unscaled and their offsets added, so offsets 2
			// and 3 give 5; the left operand's kind is checked first.
			if (AreBothExtended(leftBits, rightBits))
			{
				double leftResidual, rightResidual;
				if (!TryGetResidual(leftValue, leftBits, out leftResidual))
				{
					PackKind(UnpackKind(leftBits), out resultValue, out resultBits);
					return;
				}
				if (!TryGetResidual(rightValue, rightBits, out rightResidual))
				{
					PackKind(UnpackKind(rightBits), out resultValue, out resultBits);
					return;
				}
				DoubleDouble.MultiplyParts(leftValue, leftResidual, rightValue, rightResidual, out leftValue, out leftResidual);
				PackScaled(leftValue, leftResidual, ExponentOffset(leftBits) + ExponentOffset(rightBits), out resultValue, out resultBits);
				return;
			}
			// With one tagged and one exact operand, the tagged side is scaled out and the exact
			// side uses its stored residual.
			double leftPart;
			if (IsExtendedBits(leftBits))
			{
				if (!TryUnpack(leftValue, leftBits, out leftValue, out leftPart))
				{
					PackKind(UnpackKind(leftBits), out resultValue, out resultBits);
					return;
				}
			}
			else
			{
				leftPart = Residual(leftBits);
			}
			double rightPart;
			if (IsExtendedBits(rightBits))
			{
				if (!TryUnpack(rightValue, rightBits, out rightValue, out rightPart))
				{
					PackKind(UnpackKind(rightBits), out resultValue, out resultBits);
					return;
				}
			}
			else
			{
				rightPart = Residual(rightBits);
			}
			DoubleDouble.MultiplyParts(leftValue, leftPart, rightValue, rightPart, out high, out low);
		}
		// Every non-special path ends in the exact form.
		Pack(high, low, out resultValue, out resultBits);
	}

	[MethodImpl(AggressiveInlining)]
	internal static void Multiply(double value, ulong bits, double factor, out double resultValue, out ulong resultBits)
	{
		double high, low;
		// Same dispatch as the two-operand overload, with a plain double as the factor.
		if (bits == 0)
		{
			DoubleDouble.TwoProduct(value, factor, out high, out low);
		}
		else if (IsExactBits(bits))
		{
			DoubleDouble.MultiplyParts(value, Residual(bits), factor, out high, out low);
		}
		else
		{
			double lowPart;
			if (!TryUnpack(value, bits, out value, out lowPart))
			{
				PackKind(UnpackKind(bits), out resultValue, out resultBits);
				return;
			}
			DoubleDouble.MultiplyParts(value, lowPart, factor, out high, out low);
		}
		Pack(high, low, out resultValue, out resultBits);
	}
}
