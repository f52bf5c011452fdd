using System.Numerics;

internal partial struct BigDecimal<TDigit> where TDigit : struct
{
	/// <summary>
	/// Rounds the value in place to digits significant digits in the given mode (None leaves it
	/// as it is); the sign decides the direction of Floor and Ceiling.
	/// </summary>
	internal void RoundToSignificantDigits(int digits, MathUtil.RoundingMode mode)
	{
		if (mantissa.IsZero || mode == MathUtil.RoundingMode.None)
		{
			return;
		}
		int shift = exponent + digits - 1 - GetLeadingDigitExponent();
		if (shift >= 0)
		{
			return;
		}
		BigInteger divisor = BigInteger.Pow(10, -shift);
		BigInteger remainder;
		BigInteger quotient = BigInteger.DivRem(mantissa, divisor, out remainder);
		if (!remainder.IsZero)
		{
			bool up;
			switch (mode)
			{
			case MathUtil.RoundingMode.Floor:
				up = negative;
				break;
			case MathUtil.RoundingMode.Ceiling:
				up = !negative;
				break;
			case MathUtil.RoundingMode.TowardZero:
				up = false;
				break;
			case MathUtil.RoundingMode.AwayFromZero:
				up = true;
				break;
			case MathUtil.RoundingMode.HalfEven:
				int half = (remainder * 2).CompareTo(divisor);
				up = half > 0 || (half == 0 && !quotient.IsEven);
				break;
			default:
				up = remainder * 2 >= divisor;
				break;
			}
			if (up)
			{
				quotient += 1;
			}
		}
		mantissa = quotient;
		exponent -= shift;
		Normalize();
	}
}
