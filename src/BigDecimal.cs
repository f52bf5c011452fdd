using System;
using System.Globalization;
using System.Numerics;

/// <summary>
/// An exact decimal number: a sign, a whole mantissa and a power of ten, so that scaling by
/// powers of ten and rounding to decimal places are exact. TDigit names the digit store of the
/// callers; the mantissa is held whole.
/// </summary>
internal partial struct BigDecimal<TDigit> where TDigit : struct
{
	private BigInteger mantissa;

	private int exponent;

	private bool negative;

	/// <summary>
	/// Set only for a value that is not a finite number (NegativeInfinity, PositiveInfinity or
	/// NaN, read from text such as "INF" or "NaN"); the default, Zero, means finite.
	/// </summary>
	private FloatClass special;

	/// <summary>The infinite or NaN value of the given class (any other class gives NaN), as DoubleDouble(FloatClass).</summary>
	internal BigDecimal(FloatClass valueClass)
	{
		mantissa = BigInteger.Zero;
		exponent = 0;
		negative = valueClass == FloatClass.NegativeInfinity;
		special = valueClass == FloatClass.NegativeInfinity || valueClass == FloatClass.PositiveInfinity ? valueClass : FloatClass.NaN;
	}

	/// <summary>
	/// The class of the value, as DoubleDouble.GetClass(): infinite or NaN when so made, else Zero,
	/// NegativeZero, Normal or NegativeNormal (a decimal has no subnormal values).
	/// </summary>
	internal FloatClass GetStatus()
	{
		if (special != FloatClass.Zero)
		{
			return special;
		}
		if (mantissa.IsZero)
		{
			return negative ? FloatClass.NegativeZero : FloatClass.Zero;
		}
		return negative ? FloatClass.NegativeNormal : FloatClass.Normal;
	}

	/// <summary>
	/// The decimal of a double: rounded to 15 significant digits, as values are shown, or else
	/// the shortest decimal that reads back as the same double.
	/// </summary>
	internal BigDecimal(double value, bool round15)
	{
		mantissa = BigInteger.Zero;
		exponent = 0;
		negative = value < 0.0;
		string text = Math.Abs(value).ToString(round15 ? "E14" : "R", CultureInfo.InvariantCulture);
		int e = text.IndexOfAny(new char[2] { 'E', 'e' });
		string digits = e < 0 ? text : text.Substring(0, e);
		int scale = e < 0 ? 0 : int.Parse(text.Substring(e + 1), CultureInfo.InvariantCulture);
		int point = digits.IndexOf('.');
		if (point >= 0)
		{
			scale -= digits.Length - point - 1;
			digits = digits.Remove(point, 1);
		}
		mantissa = BigInteger.Parse(digits, CultureInfo.InvariantCulture);
		exponent = scale;
		Normalize();
	}

	/// <summary>The decimal of a double, rounded to 15 significant digits.</summary>
	internal static void FromDouble(double value, out BigDecimal<TDigit> result)
	{
		result = new BigDecimal<TDigit>(value, true);
	}

	internal static BigDecimal<TDigit> FromUInt64(ulong value)
	{
		BigDecimal<TDigit> result = default(BigDecimal<TDigit>);
		result.mantissa = value;
		return result;
	}

	/// <summary>mantissa times ten to the power of exponent, rounded once to a double.</summary>
	internal static double ScaleToDouble(ulong mantissa, int exponent, bool negative)
	{
		double value = double.Parse(mantissa.ToString(CultureInfo.InvariantCulture) + "E" + exponent.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
		return negative ? -value : value;
	}

	/// <summary>Drops trailing zeros of the mantissa into the exponent; zero gets exponent 0.</summary>
	private void Normalize()
	{
		if (mantissa.IsZero)
		{
			exponent = 0;
			return;
		}
		BigInteger remainder;
		BigInteger quotient = BigInteger.DivRem(mantissa, 10, out remainder);
		while (remainder.IsZero)
		{
			mantissa = quotient;
			exponent++;
			quotient = BigInteger.DivRem(mantissa, 10, out remainder);
		}
	}

	/// <summary>Multiplies by ten to the power of places.</summary>
	internal void ShiftScale(int places)
	{
		if (!mantissa.IsZero)
		{
			exponent += places;
		}
	}

	internal void Add(ulong value)
	{
		BigInteger other = value;
		if (exponent > 0)
		{
			mantissa *= BigInteger.Pow(10, exponent);
			exponent = 0;
		}
		else if (exponent < 0)
		{
			other *= BigInteger.Pow(10, -exponent);
		}
		mantissa = negative ? mantissa - other : mantissa + other;
		if (mantissa.Sign < 0)
		{
			mantissa = -mantissa;
			negative = !negative;
		}
		Normalize();
	}

	internal void Negate()
	{
		negative = !negative;
		if (special == FloatClass.NegativeInfinity || special == FloatClass.PositiveInfinity)
		{
			special = negative ? FloatClass.NegativeInfinity : FloatClass.PositiveInfinity;
		}
	}

	/// <summary>Sets the sign: positive or negative.</summary>
	internal void SetSign(bool positive)
	{
		negative = !positive;
	}

	/// <summary>Rounds to a whole number, halves away from zero.</summary>
	internal void RoundToInteger()
	{
		mantissa = Round(0);
		exponent = 0;
		Normalize();
	}

	/// <summary>
	/// Brings both numbers to the smaller of their two powers of ten, so that their mantissas
	/// (헴) compare as the numbers' magnitudes do.
	/// </summary>
	internal void AlignExponents(ref BigDecimal<TDigit> other, bool exact)
	{
		if (mantissa.IsZero)
		{
			exponent = other.exponent;
		}
		else if (other.mantissa.IsZero)
		{
			other.exponent = exponent;
		}
		else if (exponent > other.exponent)
		{
			mantissa *= BigInteger.Pow(10, exponent - other.exponent);
			exponent = other.exponent;
		}
		else if (other.exponent > exponent)
		{
			other.mantissa *= BigInteger.Pow(10, other.exponent - exponent);
			other.exponent = exponent;
		}
	}

	/// <summary>The mantissa: the magnitude over ten to the power of the exponent.</summary>
	internal BigInteger GetMantissa()
	{
		return mantissa;
	}

	internal double ToDouble()
	{
		if (special != FloatClass.Zero)
		{
			return special == FloatClass.NaN ? double.NaN : (negative ? double.NegativeInfinity : double.PositiveInfinity);
		}
		double value = double.Parse(mantissa.ToString(CultureInfo.InvariantCulture) + "E" + exponent.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
		return negative ? -value : value;
	}

	/// <summary>Whether the value is zero.</summary>
	internal bool IsZero()
	{
		return mantissa.IsZero;
	}

	/// <summary>Whether the value is above zero.</summary>
	internal bool IsPositive()
	{
		if (!negative)
		{
			return !mantissa.IsZero;
		}
		return false;
	}

	/// <summary>
	/// The power of ten of the first significant digit: 2 for 123.4, -3 for 0.00123; 0 for zero.
	/// </summary>
	internal int GetLeadingDigitExponent()
	{
		if (mantissa.IsZero)
		{
			return 0;
		}
		return exponent + mantissa.ToString(CultureInfo.InvariantCulture).Length - 1;
	}

	/// <summary>
	/// The magnitude rounded, halves away from zero, to a whole count of units of ten to the
	/// power of -places: for 1234.5678, 2 places give 123457 and -2 places give 12.
	/// </summary>
	internal BigInteger Round(int places)
	{
		int shift = exponent + places;
		if (shift >= 0)
		{
			return mantissa * BigInteger.Pow(10, shift);
		}
		BigInteger divisor = BigInteger.Pow(10, -shift);
		BigInteger remainder;
		BigInteger quotient = BigInteger.DivRem(mantissa, divisor, out remainder);
		if (remainder * 2 >= divisor)
		{
			quotient += 1;
		}
		return quotient;
	}
}
