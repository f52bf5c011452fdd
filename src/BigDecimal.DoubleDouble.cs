using System.Globalization;
using System.Numerics;

internal partial struct BigDecimal<TDigit> where TDigit : struct
{
	/// <summary>The exact decimal of a double-double: the sum of the exact decimals of its parts.</summary>
	internal BigDecimal(DoubleDouble value)
	{
		this = default(BigDecimal<TDigit>);
		BigDecimal<TDigit> low = Exact(value.GetLow());
		this = Exact(value.GetHigh());
		AlignExponents(ref low, true);
		mantissa = (negative ? -mantissa : mantissa) + (low.negative ? -low.mantissa : low.mantissa);
		negative = mantissa.Sign < 0;
		mantissa = BigInteger.Abs(mantissa);
		Normalize();
	}

	/// <summary>A finite double as mantissa times ten to a power, with no rounding.</summary>
	private static BigDecimal<TDigit> Exact(double value)
	{
		BigDecimal<TDigit> result = default(BigDecimal<TDigit>);
		long bits = MathUtil.DoubleToBits(value);
		int binary = (int)((bits >> 52) & 0x7FF);
		long fraction = bits & 0xFFFFFFFFFFFFFL;
		result.negative = bits < 0;
		result.mantissa = binary == 0 ? fraction : fraction | 0x10000000000000L;
		binary = (binary == 0 ? 1 : binary) - 1075;
		if (binary >= 0)
		{
			result.mantissa <<= binary;
		}
		else
		{
			// m / 2^n = m * 5^n / 10^n.
			result.mantissa *= BigInteger.Pow(5, -binary);
			result.exponent = binary;
		}
		result.Normalize();
		return result;
	}

	/// <summary>The digits in scientific form, as 1.2345E+3; "0" for zero.</summary>
	public override string ToString()
	{
		string digits = mantissa.ToString(CultureInfo.InvariantCulture);
		string text = digits.Length > 1 ? digits.Substring(0, 1) + "." + digits.Substring(1) : digits;
		if (!mantissa.IsZero)
		{
			text += "E" + (GetLeadingDigitExponent() >= 0 ? "+" : "") + GetLeadingDigitExponent().ToString(CultureInfo.InvariantCulture);
		}
		return negative ? "-" + text : text;
	}
}
