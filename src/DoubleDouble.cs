/*
 * Stores a number as the unevaluated sum of two doubles, hi + lo, which gives roughly twice the
 * precision of a double. Conversions from integer and big-integer types put the nearest double in
 * hi and the exact remainder in lo. The arithmetic is built from error-free steps (QuickTwoSum,
 * TwoSum, TwoDifference, TwoProduct) combined in the static *Parts helpers. The instance methods
 * change the value in place, and the static wrappers apply them to a by-value copy. The shared
 * power-of-ten tables are filled once by the static constructor and read by ScaleByPowerOfTen.
 * Infinities and NaN keep NaN in the low part.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct DoubleDouble : System.IComparable<DoubleDouble>
{
	internal const int MantissaBits = 31;

	internal const int DigitLimit = 33;

	/// <summary>
	/// MaxValue and MinValue carry only a high part, so they equal the largest and smallest finite
	/// doubles with a zero low part.
	/// </summary>
	internal static readonly DoubleDouble MaxValue = FromDouble(double.MaxValue);

	internal static readonly DoubleDouble MinValue = FromDouble(double.MinValue);

	private const double SplitFactor = 134217729.0;

	private const double SplitScale = 268435456.0;

	internal const int MinDecimalExponent = -308;

	internal const int MaxDecimalExponent = 308;

	/// <summary>
	/// Each table holds MaxDecimalExponent + 2 entries. The static constructor fills slots 0 to 308
	/// with 10^i and its reciprocal, and puts PositiveInfinity in the last PowersOfTen slot.
	/// ScaleByPowerOfTen never indexes PowersOfTen above MaxDecimalExponent.
	/// </summary>
	internal static readonly DoubleDouble[] InversePowersOfTen = new DoubleDouble[MaxDecimalExponent + 2];

	internal static readonly DoubleDouble[] PowersOfTen = new DoubleDouble[MaxDecimalExponent + 2];

	internal static readonly DoubleDouble Zero = FromDouble(0.0);

	internal static readonly DoubleDouble Half = FromDouble(0.5);

	internal static readonly DoubleDouble One = FromDouble(1.0);

	internal static readonly DoubleDouble Two = FromDouble(2.0);

	/// <summary>
	/// The low part of these special values is NaN. IsNaN and IsInfinity are written so that an
	/// infinite high part with a NaN low part still counts as infinite and not as NaN.
	/// </summary>
	internal static readonly DoubleDouble PositiveInfinity = new DoubleDouble(double.PositiveInfinity, double.NaN);

	internal static readonly DoubleDouble NegativeInfinity = new DoubleDouble(double.NegativeInfinity, double.NaN);

	internal static readonly DoubleDouble NaN = new DoubleDouble(double.NaN, double.NaN);

	/// <summary>
	/// The value is hi + lo. Every arithmetic helper ends with QuickTwoSum, which leaves hi as the
	/// rounded sum and lo as the part that rounding dropped.
	/// </summary>
	private double hi;

	private double lo;

	[SpecialName]
	internal double GetHigh()
	{
		return hi;
	}

	[SpecialName]
	internal double GetLow()
	{
		return lo;
	}

	/// <summary>
	/// Every class other than the two infinities, finite classes included, produces NaN.
	/// </summary>
	internal DoubleDouble(FloatClass valueClass)
	{
		if (valueClass == FloatClass.NegativeInfinity)
		{
			this = NegativeInfinity;
		}
		else if (valueClass == FloatClass.PositiveInfinity)
		{
			this = PositiveInfinity;
		}
		else
		{
			this = NaN;
		}
	}

	internal DoubleDouble(double value)
	{
		hi = value;
		lo = 0.0;
	}

	internal DoubleDouble(double high, double low)
	{
		hi = high;
		lo = low;
	}

	internal DoubleDouble(int value)
	{
		hi = value;
		lo = 0.0;
	}

	internal DoubleDouble(uint value)
	{
		hi = value;
		lo = 0.0;
	}

	/// <summary>
	/// long.MinValue cannot be negated within long, so it is stored directly as its exact double
	/// value. Other negative values are built from their magnitude and then negated.
	/// </summary>
	internal DoubleDouble(long value)
	{
		if (value >= 0)
		{
			this = new DoubleDouble((ulong)value);
		}
		else if (value != long.MinValue)
		{
			this = new DoubleDouble((ulong)(-value));
			Negate();
		}
		else
		{
			hi = -9.2233720368547758E+18;
			lo = 0.0;
		}
	}

	/// <summary>
	/// Every integer up to this bound converts to double exactly, so no low part is needed. Larger
	/// values are split into the upper 32 bits (low bits cleared, so exactly representable) and the
	/// lower 32 bits. QuickTwoSum is valid here because the first part is at least 2^32 and so
	/// larger than the second. Example: 2^53 + 1 gives hi = 2^53 and lo = 1.
	/// </summary>
	internal DoubleDouble(ulong value)
	{
		if (value <= 9007199254740991uL)
		{
			hi = value;
			lo = 0.0;
		}
		else
		{
			QuickTwoSum((double)((value >> 32) << 32), (uint)value, out hi, out lo);
		}
	}

	[SpecialName]
	internal bool IsNegative()
	{
		return hi < 0.0;
	}

	/// <summary>
	/// The pair is NaN when hi is NaN, or when lo is NaN and hi is finite. So the (±infinity, NaN)
	/// encoding used by the infinity fields is reported as not NaN.
	/// </summary>
	[SpecialName]
	internal bool IsNaN()
	{
		if (!double.IsNaN(hi))
		{
			if (double.IsNaN(lo))
			{
				return !double.IsInfinity(hi);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// The pair is infinite when hi is infinite, or when lo is infinite and hi is not NaN.
	/// </summary>
	[SpecialName]
	internal bool IsInfinity()
	{
		if (!double.IsInfinity(hi))
		{
			if (double.IsInfinity(lo))
			{
				return !double.IsNaN(hi);
			}
			return false;
		}
		return true;
	}

	[SpecialName]
	public static DoubleDouble FromDouble(double value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	public static DoubleDouble FromInt32(int value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	public static DoubleDouble FromUInt32(uint value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	public static DoubleDouble FromInt64(long value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	public static DoubleDouble FromUInt64(ulong value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	public static DoubleDouble FromString(string text)
	{
		return new DoubleDouble(text);
	}

	/// <summary>
	/// Only the high part is returned; the low part is dropped.
	/// </summary>
	[SpecialName]
	public static double ToDouble(DoubleDouble value)
	{
		return value.hi;
	}

	/// <summary>
	/// ToInt32 and ToUInt32 cast only the high part, so the low part has no effect on the result.
	/// </summary>
	[SpecialName]
	public static int ToInt32(DoubleDouble value)
	{
		return (int)value.hi;
	}

	[SpecialName]
	public static uint ToUInt32(DoubleDouble value)
	{
		return (uint)value.hi;
	}

	/// <summary>
	/// Works on the magnitudes of both parts, truncated to whole numbers, then recombines them by
	/// sign case. A leftover fraction in the low part adjusts the result so the whole value
	/// truncates toward zero. Overflow in any case returns long.MinValue.
	/// </summary>
	[SpecialName]
	public static long ToInt64(DoubleDouble value)
	{
		double high = value.hi;
		double low = value.lo;
		if (low == 0.0)
		{
			return (long)high;
		}
		double absHigh = Math.Abs(high);
		double absLow = Math.Abs(low);
		ulong wholeHigh = (ulong)absHigh;
		ulong wholeLow = (ulong)absLow;
		// Magnitudes above 2^63 cannot fit, and long.MinValue doubles as the overflow result
		// throughout.
		if (wholeHigh > 9223372036854775808uL)
		{
			return long.MinValue;
		}
		if (high > 0.0)
		{
			if (low < 0.0)
			{
				ulong difference = wholeHigh - wholeLow;
				// Example: hi = 10, lo = -0.5 gives difference 10, and the fraction 0.5 lowers it
				// to 9, which is 9.5 truncated.
				if (absLow > (double)wholeLow)
				{
					difference--;
				}
				if (difference > wholeHigh || difference > long.MaxValue)
				{
					return long.MinValue;
				}
				return (long)difference;
			}
			ulong sum = wholeHigh + wholeLow;
			if (sum < wholeHigh || sum > long.MaxValue)
			{
				return long.MinValue;
			}
			return (long)sum;
		}
		// Example: hi = -10, lo = -0.5 sums the magnitudes to 10 and returns -10, which is -10.5
		// truncated toward zero.
		if (low < 0.0)
		{
			ulong negativeSum = wholeHigh + wholeLow;
			if (negativeSum < wholeHigh)
			{
				return long.MinValue;
			}
			if (absLow < (double)wholeLow)
			{
				negativeSum--;
			}
			if (negativeSum > long.MaxValue)
			{
				return long.MinValue;
			}
			return -(long)negativeSum;
		}
		ulong negativeDifference = wholeHigh - wholeLow;
		if (negativeDifference > wholeHigh)
		{
			return long.MinValue;
		}
		// Example: hi = -10, lo = 0.5 gives 10, the fraction lowers it to 9, and the result -9 is
		// -9.5 truncated.
		if (absLow > (double)wholeLow)
		{
			negativeDifference--;
		}
		if (negativeDifference > long.MaxValue)
		{
			return long.MinValue;
		}
		return -(long)negativeDifference;
	}

	/// <summary>
	/// The whole part of lo is added to or subtracted from the truncated high part. A fractional
	/// negative lo takes one more unit off. Example: hi = 10, lo = -0.5 gives 10 - 0 - 1 = 9.
	/// </summary>
	[SpecialName]
	public static ulong ToUInt64(DoubleDouble value)
	{
		if (value.lo == 0.0)
		{
			return (ulong)value.hi;
		}
		ulong result = (ulong)value.hi;
		if (value.lo >= 0.0)
		{
			result += (ulong)value.lo;
		}
		else
		{
			double negatedLow = 0.0 - value.lo;
			ulong wholeLow = (ulong)negatedLow;
			result -= wholeLow;
			if (wholeLow != negatedLow)
			{
				result--;
			}
		}
		return result;
	}

	/// <summary>
	/// Takes the nearest double, converts it back, and stores the signed gap to the exact value as
	/// the low part. Example: 2^64 + 1 rounds to 2^64, which is below the value, so lo = 1.
	/// </summary>
	internal DoubleDouble(UInt128 value)
	{
		double approximation = (double)value;
		UInt128 rounded = (UInt128)approximation;
		if (rounded < value)
		{
			if (!(value - rounded).IsZero)
			{
				double remainder = (double)(value - rounded);
				QuickTwoSum(approximation, remainder, out hi, out lo);
			}
			else
			{
				hi = approximation;
				lo = 0.0;
			}
		}
		else if (!(rounded - value).IsZero)
		{
			double remainder = (double)(rounded - value);
			QuickTwoSum(approximation, 0.0 - remainder, out hi, out lo);
		}
		else
		{
			hi = approximation;
			lo = 0.0;
		}
	}

	[SpecialName]
	public static DoubleDouble FromUInt128(UInt128 value)
	{
		return new DoubleDouble(value);
	}

	/// <summary>
	/// Zero, negative-zero and subnormal values give 0. For normal values the high part is
	/// converted and the whole part of lo is added or subtracted, with one more unit removed when a
	/// negative lo has a fraction.
	/// </summary>
	[SpecialName]
	public static UInt128 ToUInt128(DoubleDouble value)
	{
		switch (value.GetClass())
		{
		case FloatClass.Zero:
		case FloatClass.NegativeZero:
		case FloatClass.Subnormal:
			return (UInt128)0u;
		case FloatClass.Normal:
		{
			UInt128 result;
			if (UInt128.Create(value.GetHigh(), out result))
			{
				if (value.lo > 0.0)
				{
					result = result + (UInt128)value.lo;
				}
				else if (value.lo < 0.0)
				{
					double negatedLow = 0.0 - value.lo;
					UInt128 wholeLow = (UInt128)negatedLow;
					result = result - wholeLow;
					if ((double)wholeLow != negatedLow)
					{
						result--;
					}
				}
			}
			return result;
		}
		default:
		{
			ulong whole = ToUInt64(value);
			return new UInt128(whole, whole);
		}
		}
	}

	/// <summary>
	/// Uses the same nearest-double-plus-remainder scheme as the UInt128 constructor, with
	/// BigUnsigned arithmetic for the remainder.
	/// </summary>
	internal DoubleDouble(BigUnsigned value)
	{
		double approximation = value.ToDouble();
		BigUnsigned rounded = (BigUnsigned)approximation;
		if (rounded < value)
		{
			if ((value - rounded).IsNotZero)
			{
				double remainder = (value - rounded).ToDouble();
				QuickTwoSum(approximation, remainder, out hi, out lo);
			}
			else
			{
				hi = approximation;
				lo = 0.0;
			}
		}
		else if ((rounded - value).IsNotZero)
		{
			double remainder = (rounded - value).ToDouble();
			QuickTwoSum(approximation, 0.0 - remainder, out hi, out lo);
		}
		else
		{
			hi = approximation;
			lo = 0.0;
		}
	}

	[SpecialName]
	public static DoubleDouble FromLargeInteger(BigUnsigned value)
	{
		return new DoubleDouble(value);
	}

	/// <summary>
	/// A low part smaller than 1 in magnitude is ignored. Classes other than zero, subnormal and
	/// normal throw OverflowException.
	/// </summary>
	[SpecialName]
	public static BigUnsigned ToLargeInteger(DoubleDouble value)
	{
		switch (value.GetClass())
		{
		case FloatClass.Zero:
		case FloatClass.NegativeZero:
		case FloatClass.Subnormal:
			return (BigUnsigned)0u;
		case FloatClass.Normal:
		{
			BigUnsigned result = new BigUnsigned(value.hi);
			if (value.lo >= 1.0)
			{
				result.Add(new BigUnsigned(value.lo), false);
			}
			else if (value.lo <= -1.0)
			{
				result.Subtract(new BigUnsigned(value.lo), false);
			}
			return result;
		}
		default:
			throw new OverflowException();
		}
	}

	/// <summary>
	/// high is the nearest double. Subtracting its exact integer value leaves the remainder, which
	/// becomes the low part after normalization.
	/// </summary>
	internal DoubleDouble(BigInteger value)
	{
		double high = (double)value;
		value -= (BigInteger)high;
		double low = (double)value;
		QuickTwoSum(high, low, out hi, out lo);
	}

	[SpecialName]
	public static DoubleDouble FromBigInteger(BigInteger value)
	{
		return new DoubleDouble(value);
	}

	[SpecialName]
	internal BigInteger ToBigInteger()
	{
		return ToBigInteger(this);
	}

	/// <summary>
	/// The high part is converted first. The low part is added only when its magnitude reaches 1,
	/// since a smaller fraction would not change the integer.
	/// </summary>
	[SpecialName]
	public static BigInteger ToBigInteger(DoubleDouble value)
	{
		BigInteger bigInteger = new BigInteger(value.hi);
		if (Math.Abs(value.lo) >= 1.0)
		{
			bigInteger += new BigInteger(value.lo);
		}
		return bigInteger;
	}

	/// <summary>
	/// Parsing failure is turned into an ArgumentException.
	/// </summary>
	internal DoubleDouble(string text)
	{
		if (!TryParse(text, out this))
		{
			throw new ArgumentException("s");
		}
	}

	internal static bool TryParse(string text, out DoubleDouble result)
	{
		TextCursor cursor = new TextCursor(WorkbookCulture.Invariant, text);
		// DigitLimit is the decimal precision kept for text input.
		return cursor.TryParseExact<DoubleDouble, ulong>(out result, DigitLimit);
	}

	/// <summary>
	/// Shows the raw bit patterns of both parts in hex, so results that print alike but differ in
	/// their low bits can be told apart.
	/// </summary>
	internal string ToDebugString()
	{
		long highBits = MathUtil.DoubleToBits(hi);
		long lowBits = MathUtil.DoubleToBits(lo);
		return string.Format("{0}={1:X8} {2}={3:X8}", "hi", highBits, "lo", lowBits);
	}

	/// <summary>
	/// The struct parameter is a copy, so the in-place instance method changes only the copy, which
	/// is then returned. The caller's value is untouched. The other static wrappers below follow
	/// the same pattern.
	/// </summary>
	[SpecialName]
	public static DoubleDouble Add(DoubleDouble left, DoubleDouble right)
	{
		left.Add(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Add(DoubleDouble left, double right)
	{
		left.Add(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Add(double left, DoubleDouble right)
	{
		right.Add(left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Add(DoubleDouble left, int right)
	{
		left.Add((double)right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Add(int left, DoubleDouble right)
	{
		right.Add((double)left);
		return right;
	}

	/// <summary>
	/// The long is converted with FromInt64, so magnitudes past the exact-double range keep their
	/// low bits in the low part.
	/// </summary>
	[SpecialName]
	public static DoubleDouble Add(DoubleDouble left, long right)
	{
		left.Add(FromInt64(right));
		return left;
	}

	[SpecialName]
	public static DoubleDouble Add(long left, DoubleDouble right)
	{
		right.Add(FromInt64(left));
		return right;
	}

	[SpecialName]
	public static DoubleDouble Negate(DoubleDouble value)
	{
		value.Negate();
		return value;
	}

	[SpecialName]
	public static DoubleDouble Subtract(DoubleDouble left, DoubleDouble right)
	{
		left.Subtract(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Subtract(DoubleDouble left, double right)
	{
		left.Subtract(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Subtract(DoubleDouble left, int right)
	{
		left.Subtract((double)right);
		return left;
	}

	/// <summary>
	/// Negating both parts keeps a normalized pair normalized, since only the signs change.
	/// </summary>
	internal void Negate()
	{
		hi = 0.0 - hi;
		lo = 0.0 - lo;
	}

	internal void Square()
	{
		this = Multiply(this, this);
	}

	/// <summary>
	/// Exponents 0 to 10 use fixed chains of squarings and products; all other exponents use binary
	/// exponentiation.
	/// </summary>
	internal void Power(int exponent)
	{
		switch (exponent)
		{
		// NaN raised to the power 0 stays NaN; any other value becomes 1.
		case 0:
			if (!IsNaN())
			{
				this = FromInt32(1);
			}
			break;
		case 2:
			Square();
			break;
		case 3:
		{
			DoubleDouble factor = this;
			factor.Square();
			this.Multiply(factor);
			break;
		}
		case 4:
			Square();
			Square();
			break;
		case 5:
		{
			DoubleDouble factor = this;
			factor.Square();
			factor.Square();
			this.Multiply(factor);
			break;
		}
		// Computes (x·x·x)², that is x^6.
		case 6:
			this = Multiply(Multiply(this, this), this);
			this = Multiply(this, this);
			break;
		case 7:
		{
			// Computes x·x³·x³, that is x^7.
			DoubleDouble cube = Multiply(Multiply(this, this), this);
			this = Multiply(Multiply(this, cube), cube);
			break;
		}
		case 8:
			Square();
			Square();
			Square();
			break;
		case 9:
		{
			DoubleDouble factor = this;
			factor.Square();
			factor.Square();
			factor.Square();
			this.Multiply(factor);
			break;
		}
		case 10:
		{
			// After x is squared, factor becomes x^8, and x²·x^8 gives x^10.
			Square();
			DoubleDouble factor = this;
			factor.Square();
			factor.Square();
			this.Multiply(factor);
			break;
		}
		// Square-and-multiply on the absolute exponent. Example with 13 (binary 1101): bit 1 gives
		// x, factor becomes x², bit 0 skips, factor becomes x^4, bit 1 gives x^5, factor becomes
		// x^8, bit 1 gives x^13.
		default:
		{
			DoubleDouble factor = this;
			this = One;
			int remaining = ((exponent >= 0) ? exponent : (-exponent));
			while (true)
			{
				if ((remaining & 1) != 0)
				{
					this.Multiply(factor);
				}
				remaining >>= 1;
				if (remaining == 0)
				{
					break;
				}
				factor.Square();
			}
			// A negative exponent is handled by computing the positive power and taking its
			// reciprocal.
			if (exponent < 0)
			{
				this.Reciprocal();
			}
			break;
		}
		case 1:
			break;
		}
	}

	/// <summary>
	/// MathUtil.Pow2(power) is multiplied in through the double overload of Multiply.
	/// </summary>
	internal void MultiplyByPowerOfTwo(int power)
	{
		Multiply(MathUtil.Pow2(power));
	}

	/// <summary>
	/// left - right is computed as (-right) + left, reusing Add.
	/// </summary>
	[SpecialName]
	public static DoubleDouble Subtract(double left, DoubleDouble right)
	{
		right.Negate();
		right.Add(left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Subtract(int left, DoubleDouble right)
	{
		right.Negate();
		right.Add((double)left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Subtract(DoubleDouble left, long right)
	{
		left.Subtract((double)right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Subtract(long left, DoubleDouble right)
	{
		right.Negate();
		right.Add((double)left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Multiply(DoubleDouble left, DoubleDouble right)
	{
		left.Multiply(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Multiply(DoubleDouble left, double right)
	{
		left.Multiply(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Multiply(DoubleDouble left, int right)
	{
		left.Multiply((double)right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Multiply(double left, DoubleDouble right)
	{
		right.Multiply(left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Multiply(int left, DoubleDouble right)
	{
		right.Multiply((double)left);
		return right;
	}

	[SpecialName]
	public static DoubleDouble Divide(DoubleDouble left, DoubleDouble right)
	{
		left.Divide(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Divide(DoubleDouble left, double right)
	{
		left.Divide(right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Divide(DoubleDouble left, int right)
	{
		left.Divide((double)right);
		return left;
	}

	[SpecialName]
	public static DoubleDouble Divide(double left, DoubleDouble right)
	{
		DoubleDouble result = FromDouble(left);
		result.Divide(right);
		return result;
	}

	[SpecialName]
	public static DoubleDouble Divide(int left, DoubleDouble right)
	{
		DoubleDouble result = FromInt32(left);
		result.Divide(right);
		return result;
	}

	/// <summary>
	/// The high parts decide the comparison. On a tie the sign of lo breaks it, because the value
	/// is hi + lo. Example: hi = 1, lo = -2^-60 is less than 1.0.
	/// </summary>
	[SpecialName]
	public static bool LessThan(DoubleDouble left, double right)
	{
		if (!(left.hi < right))
		{
			return left.hi == right && left.lo < 0.0;
		}
		return true;
	}

	[SpecialName]
	public static bool LessThanOrEqual(DoubleDouble left, double right)
	{
		if (!(left.hi < right))
		{
			return left.hi == right && left.lo <= 0.0;
		}
		return true;
	}

	/// <summary>
	/// Equality with a double requires a zero low part, since any nonzero lo makes the sum differ
	/// from hi.
	/// </summary>
	[SpecialName]
	public static bool AreEqual(DoubleDouble left, double right)
	{
		if (left.hi == right)
		{
			return left.lo == 0.0;
		}
		return false;
	}

	[SpecialName]
	public static bool AreNotEqual(DoubleDouble left, double right)
	{
		if (left.hi == right)
		{
			return left.lo != 0.0;
		}
		return true;
	}

	[SpecialName]
	public static bool GreaterThan(DoubleDouble left, double right)
	{
		if (!(left.hi > right))
		{
			if (left.hi == right)
			{
				return left.lo > 0.0;
			}
			return false;
		}
		return true;
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(DoubleDouble left, double right)
	{
		if (!(left.hi > right))
		{
			return left.hi == right && left.lo >= 0.0;
		}
		return true;
	}

	[SpecialName]
	public static bool LessThan(double left, DoubleDouble right)
	{
		if (!(left < right.hi))
		{
			return left == right.hi && 0.0 < right.lo;
		}
		return true;
	}

	[SpecialName]
	public static bool LessThanOrEqual(double left, DoubleDouble right)
	{
		if (!(left < right.hi))
		{
			return left == right.hi && 0.0 <= right.lo;
		}
		return true;
	}

	[SpecialName]
	public static bool AreEqual(double left, DoubleDouble right)
	{
		if (left == right.hi)
		{
			return right.lo == 0.0;
		}
		return false;
	}

	[SpecialName]
	public static bool AreNotEqual(double left, DoubleDouble right)
	{
		if (left == right.hi)
		{
			return right.lo != 0.0;
		}
		return true;
	}

	[SpecialName]
	public static bool GreaterThan(double left, DoubleDouble right)
	{
		if (!(left > right.hi))
		{
			if (left == right.hi)
			{
				return 0.0 > right.lo;
			}
			return false;
		}
		return true;
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(double left, DoubleDouble right)
	{
		if (!(left > right.hi))
		{
			return left == right.hi && 0.0 >= right.lo;
		}
		return true;
	}

	/// <summary>
	/// Integer operands are promoted with FromUInt64 or FromInt64, so large integers take part in
	/// the comparison with both parts.
	/// </summary>
	[SpecialName]
	public static bool LessThan(DoubleDouble left, ulong right)
	{
		return LessThan(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool LessThanOrEqual(DoubleDouble left, ulong right)
	{
		return LessThanOrEqual(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool AreEqual(DoubleDouble left, ulong right)
	{
		return AreEqual(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool AreNotEqual(DoubleDouble left, ulong right)
	{
		return AreNotEqual(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool GreaterThan(DoubleDouble left, ulong right)
	{
		return GreaterThan(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(DoubleDouble left, ulong right)
	{
		return GreaterThanOrEqual(left, FromUInt64(right));
	}

	[SpecialName]
	public static bool LessThan(ulong left, DoubleDouble right)
	{
		return LessThan(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool LessThanOrEqual(ulong left, DoubleDouble right)
	{
		return LessThanOrEqual(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool AreEqual(ulong left, DoubleDouble right)
	{
		return AreEqual(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool AreNotEqual(ulong left, DoubleDouble right)
	{
		return AreNotEqual(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool GreaterThan(ulong left, DoubleDouble right)
	{
		return GreaterThan(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(ulong left, DoubleDouble right)
	{
		return GreaterThanOrEqual(FromUInt64(left), right);
	}

	[SpecialName]
	public static bool LessThan(DoubleDouble left, long right)
	{
		return LessThan(left, FromInt64(right));
	}

	[SpecialName]
	public static bool LessThanOrEqual(DoubleDouble left, long right)
	{
		return LessThanOrEqual(left, FromInt64(right));
	}

	[SpecialName]
	public static bool AreEqual(DoubleDouble left, long right)
	{
		return AreEqual(left, FromInt64(right));
	}

	[SpecialName]
	public static bool AreNotEqual(DoubleDouble left, long right)
	{
		return AreNotEqual(left, FromInt64(right));
	}

	[SpecialName]
	public static bool GreaterThan(DoubleDouble left, long right)
	{
		return GreaterThan(left, FromInt64(right));
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(DoubleDouble left, long right)
	{
		return GreaterThanOrEqual(left, FromInt64(right));
	}

	[SpecialName]
	public static bool LessThan(long left, DoubleDouble right)
	{
		return LessThan(FromInt64(left), right);
	}

	[SpecialName]
	public static bool LessThanOrEqual(long left, DoubleDouble right)
	{
		return LessThanOrEqual(FromInt64(left), right);
	}

	[SpecialName]
	public static bool AreEqual(long left, DoubleDouble right)
	{
		return AreEqual(FromInt64(left), right);
	}

	[SpecialName]
	public static bool AreNotEqual(long left, DoubleDouble right)
	{
		return AreNotEqual(FromInt64(left), right);
	}

	[SpecialName]
	public static bool GreaterThan(long left, DoubleDouble right)
	{
		return GreaterThan(FromInt64(left), right);
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(long left, DoubleDouble right)
	{
		return GreaterThanOrEqual(FromInt64(left), right);
	}

	/// <summary>
	/// Comparisons between two pairs go through CompareTo, which orders by hi and then by lo.
	/// </summary>
	[SpecialName]
	public static bool LessThan(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) < 0;
	}

	[SpecialName]
	public static bool LessThanOrEqual(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) <= 0;
	}

	[SpecialName]
	public static bool AreEqual(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) == 0;
	}

	[SpecialName]
	public static bool AreNotEqual(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) != 0;
	}

	[SpecialName]
	public static bool GreaterThanOrEqual(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) >= 0;
	}

	[SpecialName]
	public static bool GreaterThan(DoubleDouble left, DoubleDouble right)
	{
		return left.CompareTo(right) > 0;
	}

	/// <summary>
	/// The hash combines both parts through HashHelper.
	/// </summary>
	public override int GetHashCode()
	{
		return HashHelper.Combine(HashHelper.Combine(ref hi), ref lo);
	}

	/// <summary>
	/// Only a boxed DoubleDouble can be equal, and the test uses the same CompareTo as the
	/// operators.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is DoubleDouble)
		{
			DoubleDouble other = (DoubleDouble)obj;
			return AreEqual(this, other);
		}
		return false;
	}

	/// <summary>
	/// Uses the shared EscapedNameBuffer scratch buffer. When lo is nonzero, the value is formatted
	/// through BigDecimal with 33 significant digits and half-even rounding. Otherwise the high
	/// part alone is written as a double.
	/// </summary>
	public override string ToString()
	{
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		if (GetLow() != 0.0)
		{
			BigDecimal<UInt128> formatter = new BigDecimal<UInt128>(this);
			formatter.RoundToSignificantDigits(33, MathUtil.RoundingMode.HalfEven);
			buffer.Append(formatter.ToString());
		}
		else
		{
			buffer.AppendXmlNumber(GetHigh());
		}
		return buffer.ToString();
	}

	/// <summary>
	/// A pair is normalized when lo is zero, or when |hi| &gt; |lo| and QuickTwoSum reproduces the
	/// same pair. Example: (1, 2^-60) passes, but (1, 0.75) fails because the sum becomes 1.75. An
	/// infinite hi also counts as normalized.
	/// </summary>
	internal static bool IsNormalized(double high, double low)
	{
		if (low == 0.0)
		{
			return true;
		}
		if (Math.Abs(high) > Math.Abs(low))
		{
			QuickTwoSum(high, low, out var sumHigh, out var sumLow);
			if (high == sumHigh)
			{
				return low == sumLow;
			}
			return false;
		}
		if (double.IsInfinity(high))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Normalizes the pair with QuickTwoSum, so high should not be smaller in magnitude than low.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Create(double high, double low, out DoubleDouble result)
	{
		QuickTwoSum(high, low, out result.hi, out result.lo);
	}

	/// <summary>
	/// The error is exact only when |left| &gt;= |right|, or left is zero. Example: 2^53 + 1 rounds
	/// to sum = 2^53, and error = 1 - (2^53 - 2^53) = 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void QuickTwoSum(double left, double right, out double sum, out double error)
	{
		sum = left + right;
		error = right - (sum - left);
	}

	/// <summary>
	/// Has no ordering requirement. virtualRight is the part of right that reached the sum, and the
	/// two bracketed terms recover what rounding lost from each operand.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void TwoSum(double left, double right, out double sum, out double error)
	{
		sum = left + right;
		double virtualRight = sum - left;
		error = left - (sum - virtualRight) + (right - virtualRight);
	}

	/// <summary>
	/// The subtraction form of TwoSum: virtualRight is the negated part of right that reached the
	/// difference.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void TwoDifference(double left, double right, out double difference, out double error)
	{
		difference = left - right;
		double virtualRight = difference - left;
		error = left - (difference - virtualRight) - (right + virtualRight);
	}

	public int CompareTo(DoubleDouble b)
	{
		return Compare(hi, lo, b.hi, b.lo);
	}

	/// <summary>
	/// A lexicographic order on (hi, lo). It matches numeric order for normalized pairs, because lo
	/// never outweighs a difference between two high parts.
	/// </summary>
	internal static int Compare(double leftHigh, double leftLow, double rightHigh, double rightLow)
	{
		if (leftHigh < rightHigh)
		{
			return -1;
		}
		if (leftHigh > rightHigh)
		{
			return 1;
		}
		if (leftLow < rightLow)
		{
			return -1;
		}
		if (leftLow > rightLow)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Multiplying by SplitFactor and subtracting back keeps the upper half of the significand in
	/// high, leaving the rest in low. Magnitudes at or above this bound go to SplitLarge so the
	/// product cannot overflow.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Split(double value, out double high, out double low)
	{
		if (Math.Abs(value) < 6.6969287949141707E+299)
		{
			double scaled = SplitFactor * value;
			high = scaled - (scaled - value);
			low = value - high;
		}
		else
		{
			SplitLarge(value, out high, out low);
		}
	}

	/// <summary>
	/// Scales the value down before splitting, then scales both halves back up by SplitScale, so
	/// the split never overflows near the top of the double range.
	/// </summary>
	private static void SplitLarge(double value, out double high, out double low)
	{
		value *= 3.725290298461914E-09;
		double scaled = SplitFactor * value;
		high = scaled - (scaled - value);
		low = (value - high) * SplitScale;
		high *= SplitScale;
	}

	/// <summary>
	/// The fused multiply-add computes left·right - product with a single rounding, which yields
	/// the product's rounding error.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void TwoProduct(double left, double right, out double product, out double error)
	{
		product = left * right;
		error = Math.FusedMultiplyAdd(left, right, -product);
	}

	/// <summary>
	/// The high parts are summed with their exact error, the low parts are folded into that error,
	/// and QuickTwoSum renormalizes. This is valid because the error is far smaller than the
	/// rounded sum.
	/// </summary>
	internal static void AddParts(double leftHigh, double leftLow, double rightHigh, double rightLow, out double resultHigh, out double resultLow)
	{
		TwoSum(leftHigh, rightHigh, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + leftLow + rightLow, out resultHigh, out resultLow);
	}

	internal static void MultiplyAddParts(double high, double low, double factor, double addend, out double resultHigh, out double resultLow)
	{
		MultiplyParts(high, low, factor, out resultHigh, out resultLow);
		AddParts(high, resultLow, addend, out resultHigh, out resultLow);
	}

	/// <summary>
	/// Adds a plain double: TwoSum with the high part, then the old low part joins the error before
	/// renormalization.
	/// </summary>
	internal static void AddParts(double high, double low, double addend, out double resultHigh, out double resultLow)
	{
		TwoSum(high, addend, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + low, out resultHigh, out resultLow);
	}

	/// <summary>
	/// Subtracts with an exact TwoDifference on the high parts. The left low part is added to the
	/// error and the right low part subtracted before renormalization.
	/// </summary>
	internal static void SubtractParts(double leftHigh, double leftLow, double rightHigh, double rightLow, out double resultHigh, out double resultLow)
	{
		TwoDifference(leftHigh, rightHigh, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + leftLow - rightLow, out resultHigh, out resultLow);
	}

	internal static void SubtractParts(double high, double low, double subtrahend, out double resultHigh, out double resultLow)
	{
		TwoDifference(high, subtrahend, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + low, out resultHigh, out resultLow);
	}

	/// <summary>
	/// The exact product of the highs is joined by the two cross terms. leftLow·rightLow is left
	/// out, being below the precision of the result.
	/// </summary>
	internal static void MultiplyParts(double leftHigh, double leftLow, double rightHigh, double rightLow, out double resultHigh, out double resultLow)
	{
		TwoProduct(leftHigh, rightHigh, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + leftHigh * rightLow + leftLow * rightHigh, out resultHigh, out resultLow);
	}

	internal static void MultiplyParts(double high, double low, double factor, out double resultHigh, out double resultLow)
	{
		TwoProduct(high, factor, out resultHigh, out resultLow);
		QuickTwoSum(resultHigh, resultLow + low * factor, out resultHigh, out resultLow);
	}

	/// <summary>
	/// Long division in three steps. Each quotient estimate is hi/rightHigh, its product with the
	/// divisor is taken off the remainder, and the three estimates are summed. A divisor with zero
	/// low part takes the cheaper single-double path.
	/// </summary>
	internal static void DivideParts(double leftHigh, double leftLow, double rightHigh, double rightLow, out double resultHigh, out double resultLow)
	{
		if (rightLow == 0.0)
		{
			DivideParts(leftHigh, leftLow, rightHigh, out resultHigh, out resultLow);
			return;
		}
		double first = leftHigh / rightHigh;
		MultiplyParts(rightHigh, rightLow, first, out var remainderHigh, out var remainderLow);
		SubtractParts(leftHigh, leftLow, remainderHigh, remainderLow, out remainderHigh, out remainderLow);
		double second = remainderHigh / rightHigh;
		MultiplyParts(rightHigh, rightLow, second, out resultHigh, out resultLow);
		SubtractParts(remainderHigh, remainderLow, resultHigh, resultLow, out remainderHigh, out remainderLow);
		double third = remainderHigh / rightHigh;
		QuickTwoSum(first, second, out resultHigh, out resultLow);
		AddParts(resultHigh, resultLow, third, out resultHigh, out resultLow);
	}

	/// <summary>
	/// The first quotient's product with the divisor is formed exactly. The exact difference from
	/// high, plus low and minus the product error, gives a correction that is divided once more.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void DivideParts(double high, double low, double divisor, out double resultHigh, out double resultLow)
	{
		double first = high / divisor;
		TwoProduct(divisor, first, out resultHigh, out resultLow);
		TwoDifference(high, resultHigh, out var differenceHigh, out var differenceLow);
		double second = (differenceHigh + differenceLow + low - resultLow) / divisor;
		QuickTwoSum(first, second, out resultHigh, out resultLow);
	}

	/// <summary>
	/// hi and lo go in by value and come back out, so the helpers read the original parts even
	/// while writing into the same fields.
	/// </summary>
	internal void Add(DoubleDouble other)
	{
		AddParts(hi, lo, other.hi, other.lo, out hi, out lo);
	}

	internal void Add(double other)
	{
		AddParts(hi, lo, other, out hi, out lo);
	}

	internal void Subtract(DoubleDouble other)
	{
		SubtractParts(hi, lo, other.hi, other.lo, out hi, out lo);
	}

	internal void Subtract(double other)
	{
		SubtractParts(hi, lo, other, out hi, out lo);
	}

	internal void Multiply(DoubleDouble other)
	{
		MultiplyParts(hi, lo, other.hi, other.lo, out hi, out lo);
	}

	internal void Multiply(double other)
	{
		MultiplyParts(hi, lo, other, out hi, out lo);
	}

	internal void Divide(DoubleDouble other)
	{
		DivideParts(hi, lo, other.hi, other.lo, out hi, out lo);
	}

	internal void Divide(double other)
	{
		DivideParts(hi, lo, other, out hi, out lo);
	}

	/// <summary>
	/// Only hi is tested; in a normalized pair a zero hi implies a zero lo.
	/// </summary>
	[SpecialName]
	internal bool IsZero()
	{
		return hi == 0.0;
	}

	[SpecialName]
	internal bool IsNonZero()
	{
		return hi != 0.0;
	}

	internal int GetBinaryExponent()
	{
		return GetBinaryExponent(GetHigh(), GetLow());
	}

	/// <summary>
	/// Starts from the exponent of the high part. When lo is negative and
	/// MathUtil.HasZeroMantissa(high) holds, the result drops by one: a high part on a power of two
	/// with a negative low part lies just below that power.
	/// </summary>
	internal static int GetBinaryExponent(double high, double low)
	{
		int result = MathUtil.GetBinaryExponent(ref high);
		if (low < 0.0 && MathUtil.HasZeroMantissa(high))
		{
			result--;
		}
		return result;
	}

	internal int GetDecimalExponent()
	{
		return GetDecimalExponent(GetHigh(), GetLow());
	}

	/// <summary>
	/// Estimates the decimal exponent from the binary one, then corrects it against exact powers of
	/// ten from HighPrecisionHelper. Non-negative exponents can rise by at most one, while negative
	/// ones step down until the value is at least 10^result.
	/// </summary>
	internal static int GetDecimalExponent(double high, double low)
	{
		int binaryExponent = GetBinaryExponent(high, low);
		int result;
		if (binaryExponent >= 0)
		{
			result = MathUtil.Log10FromLog2(binaryExponent);
			DoubleDouble power = HighPrecisionHelper.PowerOfTen(result + 1);
			if (Compare(high, low, power.hi, power.lo) >= 0)
			{
				result++;
			}
		}
		else
		{
			result = -MathUtil.Log10FromLog2(-binaryExponent);
			while (true)
			{
				DoubleDouble power = HighPrecisionHelper.PowerOfTen(result);
				if (Compare(high, low, power.hi, power.lo) >= 0)
				{
					break;
				}
				result--;
			}
		}
		return result;
	}

	internal void StepUp()
	{
		StepUp(hi, lo, out hi, out lo);
	}

	internal static DoubleDouble StepUp(DoubleDouble value)
	{
		value.StepUp();
		return value;
	}

	/// <summary>
	/// Adds a power of two 105 binades below the value's leading bit to the low part, which moves
	/// the value up by one step at the pair's precision.
	/// </summary>
	internal static void StepUp(double high, double low, out double resultHigh, out double resultLow)
	{
		int exponent = GetBinaryExponent(high, low) - 105;
		QuickTwoSum(high, low + MathUtil.Pow2(exponent), out resultHigh, out resultLow);
	}

	/// <summary>
	/// Moves the value down by the same step that StepUp adds, through StepDown.
	/// </summary>
	internal void Floor()
	{
		StepDown(hi, lo, out hi, out lo);
	}

	internal static DoubleDouble Floor(DoubleDouble value)
	{
		value.Floor();
		return value;
	}

	internal static void StepDown(double high, double low, out double resultHigh, out double resultLow)
	{
		int exponent = GetBinaryExponent(high, low) - 105;
		QuickTwoSum(high, low - MathUtil.Pow2(exponent), out resultHigh, out resultLow);
	}

	/// <summary>
	/// Computes 1 / this with the double-by-pair Divide.
	/// </summary>
	internal void Reciprocal()
	{
		this = Divide(1.0, this);
	}

	internal void SetNaN()
	{
		this = NaN;
	}

	/// <summary>
	/// Rounds to digits decimal places by scaling by 10^digits, rounding, and scaling back. digits
	/// is capped so that exponent + digits stays at most 14. Example: 123.456 with digits 2 scales
	/// to 12345.6, rounds to 12346 and gives 123.46. With exponent 10 and digits 8, digits drops to
	/// 4.
	/// </summary>
	internal void RoundToDigits(int digits)
	{
		double magnitude = hi;
		if (magnitude != 0.0)
		{
			magnitude = Math.Abs(magnitude);
			MathUtil.NormalizeInPlace(ref magnitude);
			int exponent = GetDecimalExponent();
			if (exponent + digits >= 15)
			{
				digits = 14 - exponent;
			}
			if (digits != 0)
			{
				ScaleByPowerOfTen(digits);
				Round();
				ScaleByPowerOfTen(-digits);
			}
			else
			{
				Round();
			}
		}
	}

	/// <summary>
	/// Reports the low part's class only when the high part is a number and the low part is not.
	/// Otherwise the high part's class wins, so (infinity, NaN) reports as infinity.
	/// </summary>
	[SpecialName]
	internal FloatClass GetClass()
	{
		FloatClass highClass = MathUtil.ClassifyDetailed(hi);
		FloatClass lowClass = MathUtil.ClassifyDetailed(lo);
		if (!MathUtil.IsNumberClass(lowClass) && MathUtil.IsNumberClass(highClass))
		{
			return lowClass;
		}
		return highClass;
	}

	internal bool IsNormalized()
	{
		return IsNormalized(hi, lo);
	}

	[SpecialName]
	internal bool IsSpecial()
	{
		return MathUtil.IsNaNClass(GetClass());
	}

	[SpecialName]
	internal bool IsFinite()
	{
		return MathUtil.IsNumberClass(GetClass());
	}

	/// <summary>
	/// Finite pairs whose high magnitude is below this bound are flushed to zero in both parts, and
	/// the method returns true. Non-finite pairs get both parts set to the matching infinity or to
	/// NaN, and the method returns false.
	/// </summary>
	internal bool Sanitize()
	{
		double magnitude = Math.Abs(hi);
		if (magnitude <= double.MaxValue && Math.Abs(lo) <= double.MaxValue)
		{
			if (magnitude < 2.2250738585072014E-308)
			{
				hi = lo = 0.0;
			}
			return true;
		}
		switch (GetClass())
		{
		case FloatClass.NegativeInfinity:
			hi = lo = double.NegativeInfinity;
			break;
		case FloatClass.PositiveInfinity:
			hi = lo = double.PositiveInfinity;
			break;
		default:
			hi = lo = double.NaN;
			break;
		}
		return false;
	}

	/// <summary>
	/// Works in chunks because the table stops at 10^308. Example: power 400 multiplies by
	/// PowersOfTen[308] and then by PowersOfTen[92]. Negative powers divide by the same entries.
	/// Non-number classes, and the class equal to default(FloatClass), are left unchanged.
	/// </summary>
	internal void ScaleByPowerOfTen(int power)
	{
		FloatClass valueClass = GetClass();
		if (valueClass != default(FloatClass) && MathUtil.IsNumberClass(valueClass))
		{
			if (power > 0)
			{
				do
				{
					Multiply(PowersOfTen[Math.Min(MaxDecimalExponent, power)]);
					power -= MaxDecimalExponent;
				}
				while (power > 0);
			}
			else if (power < 0)
			{
				do
				{
					Divide(PowersOfTen[Math.Min(MaxDecimalExponent, -power)]);
					power += MaxDecimalExponent;
				}
				while (power < 0);
			}
		}
	}

	/// <summary>
	/// Adds one half and then truncates both parts.
	/// </summary>
	internal void Round()
	{
		Add(0.5);
		Truncate();
	}

	/// <summary>
	/// Each part is truncated toward zero on its own.
	/// </summary>
	internal void Truncate()
	{
		hi = Math.Truncate(hi);
		lo = Math.Truncate(lo);
	}

	/// <summary>
	/// The sign of the pair is the sign of hi, so negating both parts when hi is negative gives the
	/// magnitude.
	/// </summary>
	internal void Abs()
	{
		if (hi < 0.0)
		{
			Negate();
		}
	}

	/// <summary>
	/// Static field initializers run before this body, so PositiveInfinity is already set when it
	/// is stored. The powers are built with ExtendedDouble by repeated multiplication by ten, and
	/// each is converted to a pair with its reciprocal formed by division. The loop stops once
	/// index reaches the last slot, 309.
	/// </summary>
	static DoubleDouble()
	{
		ExtendedDouble power = new ExtendedDouble(1.0);
		int index = 0;
		while (true)
		{
			PowersOfTen[index] = (DoubleDouble)power;
			InversePowersOfTen[index] = Divide(1.0, PowersOfTen[index]);
			index++;
			if (index + 1 == PowersOfTen.Length)
			{
				PowersOfTen[index] = PositiveInfinity;
				break;
			}
			power.Multiply(10.0);
		}
	}
}
