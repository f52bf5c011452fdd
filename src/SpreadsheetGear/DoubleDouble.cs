/*
 * Represents a number as the unevaluated sum of two doubles, hi and lo, giving roughly twice the
 * precision of one double. Each static arithmetic operator copies its struct operand, runs an
 * in-place method such as AddValue or MultiplyBy on the copy, and returns it. Those in-place
 * methods call static routines that work on raw hi/lo doubles and end with QuickTwoSum to
 * renormalize the pair. The exact primitives TwoSum, TwoDiff, TwoProduct and Split recover the
 * rounding error of a single double operation, and that error becomes the low part. Conversions to
 * and from integers, large-integer types, strings and number states sit around this core. A table
 * of powers of ten is built once at type load and drives decimal scaling and rounding.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace SpreadsheetGear
{
	/// <summary>
	/// Provides a simple mechanism for expressing numbers between Double.MinValue and Double.MaxValue
	/// using approximately 31 decimal digits of precision</summary>
	internal struct DoubleDouble : IComparable<DoubleDouble>
	{
		internal const int DecimalDigits = 31;
		/// <summary>
		/// 33 is the digit count that TryParse passes to the parser and ToString passes to the
		/// formatter, both as literals.
		/// </summary>
		internal const int MaxDigits = 33;
		internal static readonly DoubleDouble MaxValue = FromDouble(double.MaxValue);
		internal static readonly DoubleDouble MinValue = FromDouble(double.MinValue);
		internal static readonly DoubleDouble Zero = FromDouble(0.0);
		internal static readonly DoubleDouble Half = FromDouble(0.5);
		internal static readonly DoubleDouble One = FromDouble(1.0);
		internal static readonly DoubleDouble Two = FromDouble(2.0);
		/// <summary>
		/// Infinities and NaN store NaN in lo. IsNaN and IsInfinity test hi first, so these pairs
		/// are classified by hi. ClampToRange writes a different encoding, with both parts set to
		/// the special value, which the same tests also recognise.
		/// </summary>
		internal static readonly DoubleDouble PositiveInfinity = new DoubleDouble(double.PositiveInfinity, double.NaN);
		internal static readonly DoubleDouble NegativeInfinity = new DoubleDouble(double.NegativeInfinity, double.NaN);
		internal static readonly DoubleDouble NaN = new DoubleDouble(double.NaN, double.NaN);
		/// <summary>
		/// Same value as the 2^27 + 1 multiplier written literally in Split and SplitLarge;
		/// SplitScale equals the 2^28 rescaling factor used in SplitLarge.
		/// </summary>
		private const double SplitFactor = 1.34217729e8;
		private const double SplitScale = 2.68435456e8;
		/// <summary>
		/// ±308 matches the largest table power of ten that ScaleByPowerOfTen applies in one step.
		/// </summary>
		internal const int MinDecimalExponent = -308;
		internal const int MaxDecimalExponent = 308;
		/// <summary>
		/// Both tables have 310 entries, filled by the static constructor. Index k holds ten to the
		/// k, or its reciprocal, for k from 0 to 308. PowersOfTen[309] is positive infinity, and
		/// InversePowersOfTen[309] keeps the default zero pair.
		/// </summary>
		internal static readonly DoubleDouble[] InversePowersOfTen;
		internal static readonly DoubleDouble[] PowersOfTen;
		/// <summary>
		/// hi holds the value rounded to a double and lo holds the remainder. The arithmetic keeps
		/// the pair normalized, so that QuickTwoSum(hi, lo) gives back (hi, lo). Comparisons,
		/// IsZero and IsNegative rely on this.
		/// </summary>
		private double hi;
		private double lo;

		
		[SpecialName]
		internal double High()
		{
			return this.hi;
		}

		
		[SpecialName]
		internal double Low()
		{
			return this.lo;
		}

		
		/// <summary>
		/// Only the two infinity states map to an infinite value; every other state produces NaN.
		/// </summary>
		internal DoubleDouble(RENNOTIA.NumberState state)
		{
			switch (state)
			{
			case RENNOTIA.NumberState.NegativeInfinity:
				this = DoubleDouble.NegativeInfinity;
				return;
			case RENNOTIA.NumberState.PositiveInfinity:
				this = DoubleDouble.PositiveInfinity;
				return;
			default:
				this = DoubleDouble.NaN;
				return;
			}
		}

		
		internal DoubleDouble(double value)
		{
			this.hi = value;
			this.lo = 0.0;
		}

		
		internal DoubleDouble(double high, double low)
		{
			this.hi = high;
			this.lo = low;
		}

		
		internal DoubleDouble(int value)
		{
			this.hi = (double)value;
			this.lo = 0.0;
		}

		
		internal DoubleDouble(uint value)
		{
			this.hi = (double)value;
			this.lo = 0.0;
		}

		
		internal DoubleDouble(long value)
		{
			// Nonnegative values reuse the ulong constructor, which keeps all bits of magnitudes
			// above 2^53.
			if (value >= 0L)
			{
				this = new DoubleDouble((ulong)value);
				return;
			}
			// long.MinValue cannot be negated in 64 bits. It is -2^63, which a double holds
			// exactly, so it is stored directly.
			if (value == -9223372036854775808L)
			{
				this.hi = -9223372036854775808.0;
				this.lo = 0.0;
				return;
			}
			// Other negatives are built from their magnitude and then both parts are negated.
			// Exact negation keeps the pair normalized.
			this = new DoubleDouble((ulong)(-value));
			this.NegateValue();
		}

		
		internal DoubleDouble(ulong value)
		{
			// Every integer up to 2^53 - 1 is exact in a single double, so lo stays zero.
			if (value <= 9007199254740991UL)
			{
				this.hi = (double)value;
				this.lo = 0.0;
				return;
			}
			// Larger values are split into the upper 32 bits times 2^32 and the lower 32 bits.
			// Both are exact doubles, and the first is the larger, as QuickTwoSum requires. For
			// 2^64 - 1: a = 2^64 - 2^32 and b = 2^32 - 1. The sum rounds to 2^64, and the error is
			// b - 2^32 = -1, giving hi = 2^64 and lo = -1.
			DoubleDouble.QuickTwoSum((double)(value >> 32) * 4294967296.0, (double)((uint)value), out this.hi, out this.lo);
		}

		
		[SpecialName]
		internal bool IsNegative()
		{
			return this.hi < 0.0;
		}

		
		[SpecialName]
		internal bool IsNaN()
		{
			// A NaN lo counts only when hi is finite, because the infinity constants also store
			// NaN in lo.
			return double.IsNaN(this.hi) || (double.IsNaN(this.lo) && !double.IsInfinity(this.hi));
		}

		
		[SpecialName]
		internal bool IsInfinity()
		{
			// A finite hi with an infinite lo counts as infinite, but a NaN hi takes precedence
			// and makes the pair NaN instead.
			return double.IsInfinity(this.hi) || (double.IsInfinity(this.lo) && !double.IsNaN(this.hi));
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

		
		[SpecialName]
		public static double ToDouble(DoubleDouble value)
		{
			// Returns hi alone. For a normalized pair this equals hi + lo rounded to the nearest
			// double.
			return value.hi;
		}

		
		[SpecialName]
		public static int ToInt32(DoubleDouble value)
		{
			// The low part is dropped, and the cast truncates hi toward zero.
			return (int)value.hi;
		}

		
		[SpecialName]
		public static uint ToUInt32(DoubleDouble value)
		{
			return (uint)value.hi;
		}

		
		[SpecialName]
		public static long ToInt64(DoubleDouble value)
		{
			double high = value.hi;
			double low = value.lo;
			// When lo is zero, hi is the whole value and a plain cast truncates it.
			if (low == 0.0)
			{
				return (long)high;
			}
			// Otherwise both parts are handled as magnitudes truncated to ulong. long.MinValue is
			// returned for any result that does not fit.
			double absHigh = Math.Abs(high);
			double absLow = Math.Abs(low);
			ulong highPart = (ulong)absHigh;
			ulong lowPart = (ulong)absLow;
			// A magnitude above 2^63 does not fit even as a negative long.
			if (highPart > 9223372036854775808UL)
			{
				return -9223372036854775808L;
			}
			if (high > 0.0)
			{
				if (low >= 0.0)
				{
					// Unsigned wraparound shows up as a sum smaller than highPart.
					ulong sum = highPart + lowPart;
					if (sum >= highPart && sum <= 9223372036854775807UL)
					{
						return (long)sum;
					}
					return -9223372036854775808L;
				}
				else
				{
					ulong difference = highPart - lowPart;
					// Truncating |lo| dropped a fraction of a negative lo, so the true value lies
					// just below highPart - lowPart. One more is taken off so that the whole value
					// truncates toward zero. For hi = 2^60 and lo = -0.5, this gives 2^60 - 1.
					if (absLow > (double)lowPart)
					{
						difference -= 1UL;
					}
					if (difference <= highPart && difference <= 9223372036854775807UL)
					{
						return (long)difference;
					}
					return -9223372036854775808L;
				}
			}
			else
			{
				if (low >= 0.0)
				{
					ulong difference = highPart - lowPart;
					if (difference <= highPart)
					{
						// With hi negative and lo positive, the magnitude is |hi| - lo. A
						// fractional lo again removes one more unit, so the negative result
						// truncates toward zero. For hi = -2^60 and lo = 0.5, this gives -(2^60 -
						// 1).
						if (absLow > (double)lowPart)
						{
							difference -= 1UL;
						}
						if (difference <= 9223372036854775807UL)
						{
							return -(long)difference;
						}
					}
					return -9223372036854775808L;
				}
				// When both parts are negative, their magnitudes add. The same wraparound and
				// range checks apply before the result is negated.
				ulong total = highPart + lowPart;
				if (total >= highPart)
				{
					if (absLow < (double)lowPart)
					{
						total -= 1UL;
					}
					if (total <= 9223372036854775807UL)
					{
						return -(long)total;
					}
				}
				return -9223372036854775808L;
			}
		}

		
		[SpecialName]
		public static ulong ToUInt64(DoubleDouble value)
		{
			if (value.lo == 0.0)
			{
				return (ulong)value.hi;
			}
			// Uses the same scheme as ToInt64 for a nonnegative hi, without range checks. A
			// negative lo with a fractional part removes one extra unit so the result truncates
			// toward zero.
			ulong result = (ulong)value.hi;
			if (value.lo >= 0.0)
			{
				result += (ulong)value.lo;
			}
			else
			{
				double negatedLow = -value.lo;
				ulong lowPart = (ulong)negatedLow;
				result -= lowPart;
				if ((double)lowPart != negatedLow)
				{
					result -= 1UL;
				}
			}
			return result;
		}

		
		internal DoubleDouble(sg_뻓 value)
		{
			// The high part is the double nearest to the value sg_뻓.뺧 yields. Converting it back
			// with sg_뻓.븹 and subtracting recovers what that rounding left out.
			ulong truncated = sg_뻓.뺧(value);
			double high = (double)truncated;
			sg_뻓 highValue = sg_뻓.븹(high);
			bool positive;
			// sg_뻓.빰 decides the subtraction order, and positive records which order was used. The
			// remainder is then given that sign when it is folded in.
			if (sg_뻓.빰(highValue, value))
			{
				value = sg_뻓.뺜(value, highValue);
				positive = true;
			}
			else
			{
				value = sg_뻓.뺜(highValue, value);
				positive = false;
			}
			// The remainder is converted and combined through QuickTwoSum only when value.뻞()
			// holds; otherwise lo is zero.
			if (value.뻞())
			{
				double remainder = (double)sg_뻓.뺧(value);
				DoubleDouble.QuickTwoSum(high, positive ? remainder : (-remainder), out this.hi, out this.lo);
				return;
			}
			this.hi = high;
			this.lo = 0.0;
		}

		
		[SpecialName]
		public static DoubleDouble FromUInt128(sg_뻓 value)
		{
			return new DoubleDouble(value);
		}

		
		[SpecialName]
		public static sg_뻓 ToUInt128(DoubleDouble value)
		{
			switch (value.GetNumberState())
			{
			// Zero, underflow and negative zero all convert to zero.
			case RENNOTIA.NumberState.Zero:
			case RENNOTIA.NumberState.Underflow:
			case RENNOTIA.NumberState.NegativeZero:
				return sg_뻓.븹(0U);
			case RENNOTIA.NumberState.PositiveNumber:
			{
				sg_뻓 result;
				// If sg_뻓.븹 rejects hi, result is returned as that call left it, without lo
				// applied.
				if (sg_뻓.븹(value.High(), out result))
				{
					// A positive lo is added. A negative lo is subtracted by magnitude, and one
					// more is taken off when that magnitude had a dropped fraction, as in
					// ToUInt64.
					if (value.lo > 0.0)
					{
						result = sg_뻓.뺧(result, sg_뻓.븹(value.lo));
					}
					else if (value.lo < 0.0)
					{
						double negatedLow = -value.lo;
						sg_뻓 lowValue = sg_뻓.븹(negatedLow);
						result = sg_뻓.뺜(result, lowValue);
						if ((double)sg_뻓.뺧(lowValue) != negatedLow)
						{
							result = sg_뻓.뺆(result);
						}
					}
				}
				return result;
			}
			default:
			{
				// Every other state goes through ToUInt64, and its 64-bit result is passed as both
				// arguments of the sg_뻓 constructor.
				ulong bits = DoubleDouble.ToUInt64(value);
				return new sg_뻓(bits, bits);
			}
			}
		}

		
		internal DoubleDouble(sg_뻞 value)
		{
			// Uses the same high-plus-remainder split as the sg_뻓 constructor, with the matching
			// sg_뻞 members.
			double high = (double)sg_뻞.빚(value);
			sg_뻞 highValue = sg_뻞.븹(high);
			bool positive;
			if (sg_뻞.빰(highValue, value))
			{
				value = sg_뻞.뺜(value, highValue);
				positive = true;
			}
			else
			{
				value = sg_뻞.뺜(highValue, value);
				positive = false;
			}
			if (value.뺽())
			{
				double remainder = (double)sg_뻞.빚(value);
				DoubleDouble.QuickTwoSum(high, positive ? remainder : (-remainder), out this.hi, out this.lo);
				return;
			}
			this.hi = high;
			this.lo = 0.0;
		}

		
		[SpecialName]
		public static DoubleDouble FromLargeInteger(sg_뻞 value)
		{
			return new DoubleDouble(value);
		}

		
		[SpecialName]
		public static sg_뻞 ToLargeInteger(DoubleDouble value)
		{
			switch (value.GetNumberState())
			{
			case RENNOTIA.NumberState.Zero:
			case RENNOTIA.NumberState.Underflow:
			case RENNOTIA.NumberState.NegativeZero:
				return sg_뻞.비(0U);
			case RENNOTIA.NumberState.PositiveNumber:
			{
				sg_뻞 result = new sg_뻞(value.hi);
				// lo values strictly between -1 and 1 are not added to the integer result.
				if (value.lo >= 1.0)
				{
					result.빥(new sg_뻞(value.lo), false);
				}
				else if (value.lo <= -1.0)
				{
					result.빚(new sg_뻞(value.lo), false);
				}
				return result;
			}
			default:
				// Every state not listed above throws OverflowException.
				throw new OverflowException();
			}
		}

		
		internal DoubleDouble(BigInteger value)
		{
			// hi is the value rounded to a double. The exact remainder from the BigInteger
			// subtraction is rounded again to give lo, and QuickTwoSum renormalizes the pair. Bits
			// beyond what two doubles hold are lost.
			double high = (double)value;
			value -= (BigInteger)high;
			double low = (double)value;
			DoubleDouble.QuickTwoSum(high, low, out this.hi, out this.lo);
		}

		
		[SpecialName]
		public static DoubleDouble FromBigInteger(BigInteger value)
		{
			return new DoubleDouble(value);
		}

		
		[SpecialName]
		internal BigInteger BigIntegerValue()
		{
			return DoubleDouble.ToBigInteger(this);
		}

		
		[SpecialName]
		public static BigInteger ToBigInteger(DoubleDouble value)
		{
			// new BigInteger(double) truncates hi toward zero. lo is added, also truncated, only
			// when its magnitude is at least one.
			BigInteger bigInteger = new BigInteger(value.hi);
			if (Math.Abs(value.lo) >= 1.0)
			{
				bigInteger += new BigInteger(value.lo);
			}
			return bigInteger;
		}

		
		internal DoubleDouble(string text)
		{
			// A failed parse throws ArgumentException rather than leaving a default value in
			// place.
			if (!DoubleDouble.TryParse(text, out this))
			{
				throw new ArgumentException("s");
			}
		}

		
		internal static bool TryParse(string text, out DoubleDouble result)
		{
			// The parser is built over the text and asked for at most 33 digits, the MaxDigits
			// value.
			sg_잢 parser = new sg_잢(sg_웜.솩, text);
			return parser.븹<DoubleDouble, ulong>(out result, 33);
		}

		
		internal string ToBitsString()
		{
			long highBits = sg_뻈.뻓(this.hi);
			long lowBits = sg_뻈.뻓(this.lo);
			// X8 pads each 64-bit pattern to at least eight hex digits; wider patterns print in
			// full.
			return string.Format("hi={0:X8} lo={1:X8}", highBits, lowBits);
		}

		
		[SpecialName]
		public static DoubleDouble Add(DoubleDouble left, DoubleDouble right)
		{
			// Operands arrive by value, so the in-place AddValue changes only this copy and the
			// caller's value is untouched. Every arithmetic wrapper here follows the same pattern.
			left.AddValue(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Add(DoubleDouble left, double right)
		{
			left.AddValue(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Add(double left, DoubleDouble right)
		{
			right.AddValue(left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Add(DoubleDouble left, int right)
		{
			left.AddValue((double)right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Add(int left, DoubleDouble right)
		{
			right.AddValue((double)left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Add(DoubleDouble left, long right)
		{
			// long operands go through FromInt64 so that values beyond 2^53 keep all their bits.
			left.AddValue(DoubleDouble.FromInt64(right));
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Add(long left, DoubleDouble right)
		{
			right.AddValue(DoubleDouble.FromInt64(left));
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Negate(DoubleDouble value)
		{
			value.NegateValue();
			return value;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(DoubleDouble left, DoubleDouble right)
		{
			left.SubtractValue(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(DoubleDouble left, double right)
		{
			left.SubtractValue(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(DoubleDouble left, int right)
		{
			left.SubtractValue((double)right);
			return left;
		}

		
		internal void NegateValue()
		{
			this.hi = -this.hi;
			this.lo = -this.lo;
		}

		
		internal void Square()
		{
			this = DoubleDouble.Multiply(this, this);
		}

		
		internal void Power(int exponent)
		{
			// Exponents 1 to 10 use fixed chains of squarings and multiplications. An exponent of
			// 0 yields one, except that NaN stays NaN.
			if (exponent == 1)
			{
				return;
			}
			if (exponent == 0)
			{
				if (this.IsNaN())
				{
					return;
				}
				this = DoubleDouble.FromInt32(1);
				return;
			}
			else
			{
				if (exponent == 2)
				{
					this.Square();
					return;
				}
				if (exponent == 3)
				{
					DoubleDouble square = this;
					square.Square();
					this.MultiplyBy(square);
					return;
				}
				if (exponent == 4)
				{
					this.Square();
					this.Square();
					return;
				}
				if (exponent == 5)
				{
					DoubleDouble fourth = this;
					fourth.Square();
					fourth.Square();
					this.MultiplyBy(fourth);
					return;
				}
				if (exponent == 6)
				{
					// Cubing and then squaring gives x^6 in three multiplications.
					this = DoubleDouble.Multiply(DoubleDouble.Multiply(this, this), this);
					this = DoubleDouble.Multiply(this, this);
					return;
				}
				if (exponent == 7)
				{
					DoubleDouble cube = DoubleDouble.Multiply(DoubleDouble.Multiply(this, this), this);
					// x times x^3 times x^3 gives x^7.
					this = DoubleDouble.Multiply(DoubleDouble.Multiply(this, cube), cube);
					return;
				}
				if (exponent == 8)
				{
					this.Square();
					this.Square();
					this.Square();
					return;
				}
				if (exponent == 9)
				{
					DoubleDouble eighth = this;
					eighth.Square();
					eighth.Square();
					eighth.Square();
					this.MultiplyBy(eighth);
					return;
				}
				if (exponent == 10)
				{
					// x^2 times (x^2)^4 gives x^10.
					this.Square();
					DoubleDouble fourth = this;
					fourth.Square();
					fourth.Square();
					this.MultiplyBy(fourth);
					return;
				}
				// Other exponents use binary exponentiation over the exponent's magnitude. factor
				// is squared at each step and multiplied into the result for each set bit. For 13
				// (binary 1101), the result collects x, x^4 and x^8.
				DoubleDouble factor = this;
				this = DoubleDouble.One;
				int remaining = (exponent >= 0) ? exponent : (-exponent);
				while (true)
				{
					if ((remaining & 1) != 0)
					{
						this.MultiplyBy(factor);
					}
					if ((remaining = remaining >> 1) == 0)
					{
						break;
					}
					factor.Square();
				}
				// A negative exponent, including -1 to -10 which skip the fixed chains, is applied
				// by inverting the positive power.
				if (exponent < 0)
				{
					this.Invert();
				}
			}
		}

		
		internal void MultiplyByPowerOfTwo(int exponent)
		{
			this.MultiplyBy(sg_뻈.비(exponent));
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(double left, DoubleDouble right)
		{
			// Computed as -right + left; the negation is exact.
			right.NegateValue();
			right.AddValue(left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(int left, DoubleDouble right)
		{
			right.NegateValue();
			right.AddValue((double)left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(DoubleDouble left, long right)
		{
			left.SubtractValue((double)right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Subtract(long left, DoubleDouble right)
		{
			right.NegateValue();
			right.AddValue((double)left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Multiply(DoubleDouble left, DoubleDouble right)
		{
			left.MultiplyBy(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Multiply(DoubleDouble left, double right)
		{
			left.MultiplyBy(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Multiply(DoubleDouble left, int right)
		{
			left.MultiplyBy((double)right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Multiply(double left, DoubleDouble right)
		{
			right.MultiplyBy(left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Multiply(int left, DoubleDouble right)
		{
			right.MultiplyBy((double)left);
			return right;
		}

		
		[SpecialName]
		public static DoubleDouble Divide(DoubleDouble left, DoubleDouble right)
		{
			left.DivideBy(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Divide(DoubleDouble left, double right)
		{
			left.DivideBy(right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Divide(DoubleDouble left, int right)
		{
			left.DivideBy((double)right);
			return left;
		}

		
		[SpecialName]
		public static DoubleDouble Divide(double left, DoubleDouble right)
		{
			DoubleDouble result = DoubleDouble.FromDouble(left);
			result.DivideBy(right);
			return result;
		}

		
		[SpecialName]
		public static DoubleDouble Divide(int left, DoubleDouble right)
		{
			DoubleDouble result = DoubleDouble.FromInt32(left);
			result.DivideBy(right);
			return result;
		}

		
		[SpecialName]
		public static bool LessThan(DoubleDouble left, double right)
		{
			// lo decides the result only when hi equals right. For right = 1.0, the pair (1.0,
			// -1e-20) counts as less.
			return left.hi < right || (left.hi == right && left.lo < 0.0);
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(DoubleDouble left, double right)
		{
			// Equal hi parts fall back to the sign of lo, so a value whose hi equals right but lo
			// is positive tests as greater.
			return left.hi < right || (left.hi == right && left.lo <= 0.0);
		}

		
		[SpecialName]
		public static bool AreEqual(DoubleDouble left, double right)
		{
			// Equality with a double requires a zero low part, so (1.0, 1e-20) is not equal to
			// 1.0.
			return left.hi == right && left.lo == 0.0;
		}

		
		[SpecialName]
		public static bool NotEqual(DoubleDouble left, double right)
		{
			return left.hi != right || left.lo != 0.0;
		}

		
		[SpecialName]
		public static bool GreaterThan(DoubleDouble left, double right)
		{
			return left.hi > right || (left.hi == right && left.lo > 0.0);
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(DoubleDouble left, double right)
		{
			return left.hi > right || (left.hi == right && left.lo >= 0.0);
		}

		
		[SpecialName]
		public static bool LessThan(double left, DoubleDouble right)
		{
			return left < right.hi || (left == right.hi && 0.0 < right.lo);
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(double left, DoubleDouble right)
		{
			return left <= right.hi || (left == right.hi && 0.0 <= right.lo);
		}

		
		[SpecialName]
		public static bool AreEqual(double left, DoubleDouble right)
		{
			return left == right.hi && right.lo == 0.0;
		}

		
		[SpecialName]
		public static bool NotEqual(double left, DoubleDouble right)
		{
			return left != right.hi || right.lo != 0.0;
		}

		
		[SpecialName]
		public static bool GreaterThan(double left, DoubleDouble right)
		{
			return left > right.hi || (left == right.hi && 0.0 > right.lo);
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(double left, DoubleDouble right)
		{
			return left >= right.hi || (left == right.hi && 0.0 >= right.lo);
		}

		
		[SpecialName]
		public static bool LessThan(DoubleDouble left, ulong right)
		{
			// The ulong operand is converted to a pair first, so values above 2^53 compare on all
			// their bits rather than on a rounded double.
			return DoubleDouble.LessThan(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(DoubleDouble left, ulong right)
		{
			return DoubleDouble.LessThanOrEqual(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool AreEqual(DoubleDouble left, ulong right)
		{
			return DoubleDouble.AreEqual(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool NotEqual(DoubleDouble left, ulong right)
		{
			return DoubleDouble.NotEqual(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool GreaterThan(DoubleDouble left, ulong right)
		{
			return DoubleDouble.GreaterThan(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(DoubleDouble left, ulong right)
		{
			return DoubleDouble.GreaterThanOrEqual(left, DoubleDouble.FromUInt64(right));
		}

		
		[SpecialName]
		public static bool LessThan(ulong left, DoubleDouble right)
		{
			return DoubleDouble.LessThan(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(ulong left, DoubleDouble right)
		{
			return DoubleDouble.LessThanOrEqual(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool AreEqual(ulong left, DoubleDouble right)
		{
			return DoubleDouble.AreEqual(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool NotEqual(ulong left, DoubleDouble right)
		{
			return DoubleDouble.NotEqual(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool GreaterThan(ulong left, DoubleDouble right)
		{
			return DoubleDouble.GreaterThan(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(ulong left, DoubleDouble right)
		{
			return DoubleDouble.GreaterThanOrEqual(DoubleDouble.FromUInt64(left), right);
		}

		
		[SpecialName]
		public static bool LessThan(DoubleDouble left, long right)
		{
			// As with ulong, the long operand is converted exactly through FromInt64 before
			// comparing.
			return DoubleDouble.LessThan(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(DoubleDouble left, long right)
		{
			return DoubleDouble.LessThanOrEqual(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool AreEqual(DoubleDouble left, long right)
		{
			return DoubleDouble.AreEqual(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool NotEqual(DoubleDouble left, long right)
		{
			return DoubleDouble.NotEqual(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool GreaterThan(DoubleDouble left, long right)
		{
			return DoubleDouble.GreaterThan(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(DoubleDouble left, long right)
		{
			return DoubleDouble.GreaterThanOrEqual(left, DoubleDouble.FromInt64(right));
		}

		
		[SpecialName]
		public static bool LessThan(long left, DoubleDouble right)
		{
			return DoubleDouble.LessThan(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool LessThanOrEqual(long left, DoubleDouble right)
		{
			return DoubleDouble.LessThanOrEqual(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool AreEqual(long left, DoubleDouble right)
		{
			return DoubleDouble.AreEqual(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool NotEqual(long left, DoubleDouble right)
		{
			return DoubleDouble.NotEqual(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool GreaterThan(long left, DoubleDouble right)
		{
			return DoubleDouble.GreaterThan(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool GreaterThanOrEqual(long left, DoubleDouble right)
		{
			return DoubleDouble.GreaterThanOrEqual(DoubleDouble.FromInt64(left), right);
		}

		
		[SpecialName]
		public static bool LessThan(DoubleDouble left, DoubleDouble right)
		{
			// These pair-to-pair comparisons, and Equals, all go through CompareTo.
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
		public static bool NotEqual(DoubleDouble left, DoubleDouble right)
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

		public override int GetHashCode()
		{
			return sg_앱.븹(sg_앱.븹(ref this.hi), ref this.lo);
		}

		public override bool Equals(object obj)
		{
			// Only a boxed DoubleDouble can compare equal; any other type, including a boxed
			// double, gives false.
			return obj is DoubleDouble && DoubleDouble.AreEqual(this, (DoubleDouble)obj);
		}

		public override string ToString()
		{
			sg_잗 builder = sg_잗.dzn;
			// A pair with a nonzero lo is formatted to 33 digits through the sg_빥 formatter.
			// Otherwise hi is passed to the builder on its own.
			if (this.Low() != 0.0)
			{
				sg_빥<sg_뻓> formatter = new sg_빥<sg_뻓>(this);
				formatter.븹(33, sg_뻈.l.빚);
				builder.비<sg_뻓>(formatter);
			}
			else
			{
				builder.비(this.High());
			}
			return builder.ToString();
		}

		
		internal static bool IsNormalized(double high, double low)
		{
			// A pair is normalized when running QuickTwoSum on it changes nothing, meaning hi is
			// hi + lo rounded. When |lo| is at least |hi|, only an infinite hi passes.
			if (low == 0.0)
			{
				return true;
			}
			if (Math.Abs(high) > Math.Abs(low))
			{
				double sum;
				double error;
				DoubleDouble.QuickTwoSum(high, low, out sum, out error);
				return high == sum && low == error;
			}
			return double.IsInfinity(high);
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void FromSum(double high, double low, out DoubleDouble result)
		{
			// Goes through QuickTwoSum, so high should have the larger magnitude for the split to
			// be exact.
			DoubleDouble.QuickTwoSum(high, low, out result.hi, out result.lo);
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void QuickTwoSum(double a, double b, out double sum, out double error)
		{
			// This is exact only when |a| is at least |b| or a is zero. error then holds the part
			// of a + b that sum rounded away. For a = 1 and b = 2^-60: sum = 1 and error = 2^-60.
			sum = a + b;
			error = b - (sum - a);
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void TwoSum(double a, double b, out double sum, out double error)
		{
			// Needs no ordering of a and b. virtualB is the part of b that reached sum, and the
			// two bracketed terms collect what was lost from a and from b.
			sum = a + b;
			double virtualB = sum - a;
			error = a - (sum - virtualB) + (b - virtualB);
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void TwoDiff(double a, double b, out double difference, out double error)
		{
			// Mirrors TwoSum for a - b. Here virtualB approximates -b, the part of the subtrahend
			// that reached difference.
			difference = a - b;
			double virtualB = difference - a;
			error = a - (difference - virtualB) - (b + virtualB);
		}

		
		public int CompareTo(DoubleDouble other)
		{
			return DoubleDouble.Compare(this.hi, this.lo, other.hi, other.lo);
		}

		
		internal static int Compare(double aHigh, double aLow, double bHigh, double bLow)
		{
			// The ordering is lexicographic on (hi, lo): with normalized pairs hi dominates and lo
			// breaks ties. Pairs equal in both parts, including 0 against -0, return zero.
			if (aHigh < bHigh)
			{
				return -1;
			}
			if (aHigh > bHigh)
			{
				return 1;
			}
			if (aLow < bLow)
			{
				return -1;
			}
			if (aLow > bLow)
			{
				return 1;
			}
			return 0;
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void Split(double value, out double high, out double low)
		{
			// Multiplying by 2^27 + 1 and subtracting back leaves high with the upper half of the
			// significand and low with the rest. Each half-by-half product in TwoProduct is then
			// exact. Above this threshold the scaled product could overflow, so SplitLarge is used
			// instead.
			if (Math.Abs(value) < 6.69692879491417E+299)
			{
				double scaled = 134217729.0 * value;
				high = scaled - (scaled - value);
				low = value - high;
				return;
			}
			DoubleDouble.SplitLarge(value, out high, out low);
		}

		
		private static void SplitLarge(double value, out double high, out double low)
		{
			// Scales by 2^-28 so the split product stays finite, splits, then scales both halves
			// back by 2^28. Power-of-two scaling is exact.
			value *= 3.7252902984619141E-09;
			double scaled = 134217729.0 * value;
			high = scaled - (scaled - value);
			low = (value - high) * 2.68435456E+08;
			high *= 2.68435456E+08;
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void TwoProduct(double a, double b, out double product, out double error)
		{
			// product is the rounded a·b. Expanding the four half products and subtracting product
			// first, in this order, yields the rounding error of a·b, barring overflow or
			// underflow.
			product = a * b;
			DoubleDouble.Split(a, out double aHigh, out double aLow);
			DoubleDouble.Split(b, out double bHigh, out double bLow);
			error = aHigh * bHigh - product + aHigh * bLow + aLow * bHigh + aLow * bLow;
		}

		
		internal static void AddParts(double aHigh, double aLow, double bHigh, double bLow, out double resultHigh, out double resultLow)
		{
			// Sums the high parts exactly, adds both low parts into the error, then renormalizes
			// once. This single-correction form does not give the exact sum of all four doubles.
			DoubleDouble.TwoSum(aHigh, bHigh, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + aLow + bLow, out resultHigh, out resultLow);
		}

		
		internal static void MultiplyAddParts(double high, double low, double factor, double addend, out double resultHigh, out double resultLow)
		{
			// Computes (high, low) · factor + addend as a pair, rounding after the multiply and
			// again after the add.
			DoubleDouble.MultiplyParts(high, low, factor, out resultHigh, out resultLow);
			DoubleDouble.AddParts(resultHigh, resultLow, addend, out resultHigh, out resultLow);
		}

		
		internal static void AddParts(double high, double low, double value, out double resultHigh, out double resultLow)
		{
			// Adds a plain double: the exact sum of hi and value, with the old lo folded into the
			// error before renormalizing.
			DoubleDouble.TwoSum(high, value, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + low, out resultHigh, out resultLow);
		}

		
		internal static void SubtractParts(double aHigh, double aLow, double bHigh, double bLow, out double resultHigh, out double resultLow)
		{
			// Same shape as the pair AddParts, using TwoDiff; the low parts enter as aLow - bLow.
			DoubleDouble.TwoDiff(aHigh, bHigh, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + aLow - bLow, out resultHigh, out resultLow);
		}

		
		internal static void SubtractParts(double high, double low, double value, out double resultHigh, out double resultLow)
		{
			DoubleDouble.TwoDiff(high, value, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + low, out resultHigh, out resultLow);
		}

		
		internal static void MultiplyParts(double aHigh, double aLow, double bHigh, double bLow, out double resultHigh, out double resultLow)
		{
			// The hi·hi product is taken exactly and the two cross terms are added to its error.
			// lo·lo is left out because it lies below the result's low part.
			DoubleDouble.TwoProduct(aHigh, bHigh, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + aHigh * bLow + aLow * bHigh, out resultHigh, out resultLow);
		}

		
		internal static void MultiplyParts(double high, double low, double value, out double resultHigh, out double resultLow)
		{
			// Pair times double: the exact hi·value, with lo·value added into the error term.
			DoubleDouble.TwoProduct(high, value, out resultHigh, out resultLow);
			DoubleDouble.QuickTwoSum(resultHigh, resultLow + low * value, out resultHigh, out resultLow);
		}

		
		internal static void DivideParts(double aHigh, double aLow, double bHigh, double bLow, out double resultHigh, out double resultLow)
		{
			// A divisor whose lo is zero takes the cheaper single-double path.
			if (bLow == 0.0)
			{
				DoubleDouble.DivideParts(aHigh, aLow, bHigh, out resultHigh, out resultLow);
				return;
			}
			// Works as long division. Each quotient digit is the running remainder's hi divided by
			// bHigh. The remainder is then reduced by the divisor times that digit, using pair
			// arithmetic.
			double firstQuotient = aHigh / bHigh;
			DoubleDouble.MultiplyParts(bHigh, bLow, firstQuotient, out double remainderHigh, out double remainderLow);
			DoubleDouble.SubtractParts(aHigh, aLow, remainderHigh, remainderLow, out remainderHigh, out remainderLow);
			double secondQuotient = remainderHigh / bHigh;
			DoubleDouble.MultiplyParts(bHigh, bLow, secondQuotient, out resultHigh, out resultLow);
			DoubleDouble.SubtractParts(remainderHigh, remainderLow, resultHigh, resultLow, out remainderHigh, out remainderLow);
			double thirdQuotient = remainderHigh / bHigh;
			// The first two digits are combined with QuickTwoSum, and the third is added only as a
			// final correction.
			DoubleDouble.QuickTwoSum(firstQuotient, secondQuotient, out resultHigh, out resultLow);
			DoubleDouble.AddParts(resultHigh, resultLow, thirdQuotient, out resultHigh, out resultLow);
		}

		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void DivideParts(double high, double low, double divisor, out double resultHigh, out double resultLow)
		{
			// quotient is a first estimate. TwoProduct gives divisor·quotient exactly, and TwoDiff
			// gives the exact gap between high and that product. The leftover, including low minus
			// the product's error, divided by divisor, corrects the estimate.
			double quotient = high / divisor;
			DoubleDouble.TwoProduct(divisor, quotient, out resultHigh, out resultLow);
			DoubleDouble.TwoDiff(high, resultHigh, out double differenceHigh, out double differenceLow);
			double correction = (differenceHigh + differenceLow + low - resultLow) / divisor;
			DoubleDouble.QuickTwoSum(quotient, correction, out resultHigh, out resultLow);
		}

		
		internal void AddValue(DoubleDouble value)
		{
			// The current parts are passed by value before hi and lo are overwritten through the
			// out arguments, so each routine computes from the old value. This holds even when
			// value is a copy of this.
			DoubleDouble.AddParts(this.hi, this.lo, value.hi, value.lo, out this.hi, out this.lo);
		}

		
		internal void AddValue(double value)
		{
			DoubleDouble.AddParts(this.hi, this.lo, value, out this.hi, out this.lo);
		}

		
		internal void SubtractValue(DoubleDouble value)
		{
			DoubleDouble.SubtractParts(this.hi, this.lo, value.hi, value.lo, out this.hi, out this.lo);
		}

		
		internal void SubtractValue(double value)
		{
			DoubleDouble.SubtractParts(this.hi, this.lo, value, out this.hi, out this.lo);
		}

		
		internal void MultiplyBy(DoubleDouble value)
		{
			DoubleDouble.MultiplyParts(this.hi, this.lo, value.hi, value.lo, out this.hi, out this.lo);
		}

		
		internal void MultiplyBy(double value)
		{
			DoubleDouble.MultiplyParts(this.hi, this.lo, value, out this.hi, out this.lo);
		}

		
		internal void DivideBy(DoubleDouble value)
		{
			DoubleDouble.DivideParts(this.hi, this.lo, value.hi, value.lo, out this.hi, out this.lo);
		}

		
		internal void DivideBy(double value)
		{
			DoubleDouble.DivideParts(this.hi, this.lo, value, out this.hi, out this.lo);
		}

		
		[SpecialName]
		internal bool IsZero()
		{
			// Only hi is tested, since a normalized pair with zero hi also has zero lo. Negative
			// zero counts as zero.
			return this.hi == 0.0;
		}

		
		[SpecialName]
		internal bool IsNonZero()
		{
			return this.hi != 0.0;
		}

		
		internal int BinaryExponent()
		{
			return DoubleDouble.GetBinaryExponent(this.High(), this.Low());
		}

		
		internal static int GetBinaryExponent(double high, double low)
		{
			// The exponent comes from sg_뻈.빰 applied to hi. A negative lo puts the true value just
			// below hi, so when sg_뻈.뺽 holds for hi the exponent is lowered by one.
			int exponent = sg_뻈.빰(ref high);
			if (low < 0.0 && sg_뻈.뺽(high))
			{
				exponent--;
			}
			return exponent;
		}

		
		internal int DecimalExponent()
		{
			return DoubleDouble.GetDecimalExponent(this.High(), this.Low());
		}

		
		internal static int GetDecimalExponent(double high, double low)
		{
			int binaryExponent = DoubleDouble.GetBinaryExponent(high, low);
			// For a nonnegative binary exponent, sg_뻈.빰 gives a first decimal estimate. One
			// comparison with sg_뺧.빚 of the next exponent may raise it by one.
			if (binaryExponent >= 0)
			{
				int decimalExponent = sg_뻈.빰(binaryExponent);
				DoubleDouble nextPower = sg_뺧.빚(decimalExponent + 1);
				if (DoubleDouble.Compare(high, low, nextPower.High(), nextPower.Low()) >= 0)
				{
					decimalExponent++;
				}
				return decimalExponent;
			}
			// For a negative binary exponent, the estimate from its magnitude is negated. The loop
			// then lowers it until the pair compares at or above sg_뺧.빚 of the current exponent.
			int exponent = -sg_뻈.빰(-binaryExponent);
			while (true)
			{
				DoubleDouble power = sg_뺧.빚(exponent);
				if (DoubleDouble.Compare(high, low, power.High(), power.Low()) >= 0)
				{
					break;
				}
				exponent--;
			}
			return exponent;
		}

		
		internal void IncrementUlp()
		{
			DoubleDouble.NextUp(this.hi, this.lo, out this.hi, out this.lo);
		}

		
		internal static DoubleDouble NextUp(DoubleDouble value)
		{
			value.IncrementUlp();
			return value;
		}

		
		internal static void NextUp(double high, double low, out double resultHigh, out double resultLow)
		{
			// The step is what sg_뻈.비 returns for 105 below the binary exponent. It is added to lo
			// and the pair is renormalized.
			int exponent = DoubleDouble.GetBinaryExponent(high, low) - 105;
			DoubleDouble.QuickTwoSum(high, low + sg_뻈.비(exponent), out resultHigh, out resultLow);
		}

		
		internal void DecrementUlp()
		{
			DoubleDouble.NextDown(this.hi, this.lo, out this.hi, out this.lo);
		}

		
		internal static DoubleDouble NextDown(DoubleDouble value)
		{
			value.DecrementUlp();
			return value;
		}

		
		internal static void NextDown(double high, double low, out double resultHigh, out double resultLow)
		{
			// Subtracts the same step that NextUp adds.
			int exponent = DoubleDouble.GetBinaryExponent(high, low) - 105;
			DoubleDouble.QuickTwoSum(high, low - sg_뻈.비(exponent), out resultHigh, out resultLow);
		}

		
		internal void Invert()
		{
			// Goes through the double-by-pair Divide, passing 1.0 as the dividend.
			this = DoubleDouble.Divide(1.0, this);
		}

		
		internal void SetNaN()
		{
			this = DoubleDouble.NaN;
		}

		
		internal void RoundToDigits(int digits)
		{
			double magnitude = this.hi;
			// Zero is left unchanged.
			if (magnitude != 0.0)
			{
				magnitude = Math.Abs(magnitude);
				sg_뻈.빥(ref magnitude);
				int exponent = this.DecimalExponent();
				// digits counts places after the decimal point. It is capped so that exponent +
				// digits stays at 14. For 1234.5 (exponent 3) with 20 digits, digits becomes 11.
				// For 1.23e20 with 0 digits it becomes -6, which rounds at the millions.
				if (exponent + digits >= 15)
				{
					digits = 14 - exponent;
				}
				if (digits == 0)
				{
					this.Round();
					return;
				}
				// Rounds by scaling by 10^digits, rounding to an integer, and scaling back. For
				// 3.14159 with 2 digits: 314.159, then 314, then 3.14. A negative digits value
				// divides first, so rounding happens at tens, hundreds and so on.
				this.ScaleByPowerOfTen(digits);
				this.Round();
				this.ScaleByPowerOfTen(-digits);
			}
		}

		
		[SpecialName]
		internal RENNOTIA.NumberState GetNumberState()
		{
			// Reports hi's state, unless sg_뻈.빚, the test IsOrdinary uses, accepts hi's state but
			// not lo's; in that case lo's state is reported.
			RENNOTIA.NumberState highState = sg_뻈.뺜(this.hi);
			RENNOTIA.NumberState lowState = sg_뻈.뺜(this.lo);
			if (!sg_뻈.빚(lowState) && sg_뻈.빚(highState))
			{
				return lowState;
			}
			return highState;
		}

		
		internal bool IsNormalized()
		{
			return DoubleDouble.IsNormalized(this.hi, this.lo);
		}

		
		[SpecialName]
		internal bool IsSpecial()
		{
			return sg_뻈.빥(this.GetNumberState());
		}

		
		[SpecialName]
		internal bool IsOrdinary()
		{
			return sg_뻈.빚(this.GetNumberState());
		}

		
		internal bool ClampToRange()
		{
			// A pair whose parts are both within double range passes and returns true. If hi is
			// also below the smallest normal double, the pair is flushed to zero. NaN parts fail
			// this range test.
			double magnitude = Math.Abs(this.hi);
			if (magnitude <= 1.7976931348623157E+308 && Math.Abs(this.lo) <= 1.7976931348623157E+308)
			{
				if (magnitude < 2.2250738585072014E-308)
				{
					this.lo = 0.0;
					this.hi = 0.0;
				}
				return true;
			}
			// Pairs that fail become an infinity or NaN according to GetNumberState, with both
			// parts set to that value, and the method returns false.
			switch (this.GetNumberState())
			{
			case RENNOTIA.NumberState.NegativeInfinity:
				this.lo = double.NegativeInfinity;
				this.hi = double.NegativeInfinity;
				break;
			case RENNOTIA.NumberState.PositiveInfinity:
				this.lo = double.PositiveInfinity;
				this.hi = double.PositiveInfinity;
				break;
			default:
				this.lo = double.NaN;
				this.hi = double.NaN;
				break;
			}
			return false;
		}

		
		internal void ScaleByPowerOfTen(int exponent)
		{
			// Only nonzero values accepted by sg_뻈.빚 are scaled; zero and other states are left
			// unchanged.
			RENNOTIA.NumberState numberState = this.GetNumberState();
			if (numberState != RENNOTIA.NumberState.Zero && sg_뻈.빚(numberState))
			{
				// Exponents above 308 are applied in steps of at most 308, so the index stays on
				// finite table entries. For example, 400 applies 10^308 and then 10^92. Negative
				// exponents divide by the same entries.
				if (exponent > 0)
				{
					do
					{
						this.MultiplyBy(DoubleDouble.PowersOfTen[Math.Min(308, exponent)]);
						exponent -= 308;
					}
					while (exponent > 0);
					return;
				}
				if (exponent < 0)
				{
					do
					{
						this.DivideBy(DoubleDouble.PowersOfTen[Math.Min(308, -exponent)]);
						exponent += 308;
					}
					while (exponent < 0);
				}
			}
		}

		
		internal void Round()
		{
			// Adding 0.5 and taking the floor rounds half up, so -2.5 becomes -2; truncation goes
			// toward zero, so a result raised by truncation is stepped down by one.
			this.AddValue(0.5);
			// shifted keeps the value after the half was added, for comparison with its
			// truncation. For 2.5 - 1e-17: adding 0.5 gives hi = 3 with a negative lo. Truncation
			// gives 3, which exceeds shifted, so the result becomes 2.
			DoubleDouble shifted = this;
			this.Truncate();
			if (DoubleDouble.LessThan(shifted, this))
			{
				this.SubtractValue(1.0);
			}
		}

		
		internal void Truncate()
		{
			// Each part is truncated separately, and any lo smaller than one in magnitude becomes
			// zero. So (3.0, -1e-17) truncates to 3.0, above the true value; Round checks for that
			// case.
			this.hi = Math.Truncate(this.hi);
			this.lo = Math.Truncate(this.lo);
		}

		
		internal void MakeAbsolute()
		{
			// A pair's sign is hi's sign, so negating both parts when hi is negative gives the
			// magnitude.
			if (this.hi < 0.0)
			{
				this.NegateValue();
			}
		}

		
		static DoubleDouble()
		{
			// Builds both tables once at type load. Entry i takes both parts from the sg_뺲
			// accumulator, which starts at 1.0 and is advanced by power.븹(10.0) between entries.
			// Each inverse is 1 divided by the entry.
			DoubleDouble.PowersOfTen = new DoubleDouble[310];
			DoubleDouble.InversePowersOfTen = new DoubleDouble[310];
			sg_뺲 power = new sg_뺲(1.0);
			int i = 0;
			while (true)
			{
				DoubleDouble.PowersOfTen[i].hi = power.빏();
				DoubleDouble.PowersOfTen[i].lo = power.비();
				DoubleDouble.InversePowersOfTen[i] = DoubleDouble.Divide(1.0, DoubleDouble.PowersOfTen[i]);
				// The loop stops when i reaches 309, so entries 0 to 308 are filled.
				// PositiveInfinity, already set by its field initializer, then fills the last
				// PowersOfTen slot.
				if (++i + 1 == DoubleDouble.PowersOfTen.Length)
				{
					break;
				}
				power.븹(10.0);
			}
			DoubleDouble.PowersOfTen[i] = DoubleDouble.PositiveInfinity;
		}
	}
}
