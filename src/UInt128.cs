/*
 * Implements unsigned 128-bit integer arithmetic on two 64-bit words, where the value is High
 * times 2^64 plus Low, and addition, subtraction and multiplication wrap modulo 2^128. Instance
 * methods such as Add, Mul, Shl and DivRem change the struct in place. The operators take their
 * operands by value, run those methods on the copy and return it, so the caller's operands stay
 * unchanged. Division of values wider than 64 bits estimates the quotient in double arithmetic
 * through GetDoubleF16 and DivideToZeroResult, then corrects the estimate with exact
 * multiply-and-subtract steps. A static constructor fills PowersOfTen and PowerEntries once, and
 * GetLog10 reads PowersOfTen.
 */
#nullable enable
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// A 128-bit unsigned type.
/// </summary>
internal struct UInt128 : IComparable<UInt128>
{
	/// <summary>
	/// Upper 64 bits of the value; both words are also written directly through ref and out
	/// parameters by many methods below.
	/// </summary>
	internal ulong High;
	internal ulong Low;

	internal static readonly UInt128 LowMax = (UInt128)ulong.MaxValue;
	internal static readonly UInt128 LowMaxDiv10 = (UInt128)1844674407370955161UL;
	internal static readonly UInt128 Max = new UInt128(ulong.MaxValue, ulong.MaxValue);
	internal static readonly UInt128 MaxDiv10 = new UInt128(1844674407370955161, 11068046444225730969);
	/// <summary>
	/// Filled by the static constructor with TableSize entries; GetLog10 compares against entry
	/// digits + 1, high word first.
	/// </summary>
	internal static readonly UInt128[] PowersOfTen;
	/// <summary>
	/// Parallel to PowersOfTen: entry i is initialized from PowersOfTen[i] for every i from 1 on,
	/// while entry 0 keeps its default value.
	/// </summary>
	internal static readonly DecimalDivider.ReciprocalDivisor[] PowerEntries;

	/// <summary>
	/// Handed out by GetPowerOfFive for exponents at or past the length of MathUtil.Pow5Ulongs;
	/// entry k serves exponent Pow5Ulongs.Length + k.
	/// </summary>
	internal static readonly UInt128[] LargePowers = 
	{
		new UInt128(2, 359414837200037393),
		new UInt128(10, 1797074186000186965),
		new UInt128(50, 8985370930000934825),
		new UInt128(252, 8033366502585570893),
		new UInt128(1262, 3273344365508751233),
		new UInt128(6310, 16366721827543756165),
		new UInt128(31554, 8046632842880574361),
		new UInt128(157772, 3339676066983768573),
		new UInt128(788860, 16698380334918842865),
		new UInt128(3944304, 9704925379756007861),
		new UInt128(19721522, 11631138751360936073),
		new UInt128(98607613, 2815461535676025517),
		new UInt128(493038065, 14077307678380127585),
		new UInt128(2465190328, 15046306170771983077),
		new UInt128(12325951644, 1444554559021708921),
		new UInt128(61629758220, 7222772795108544605),
		new UInt128(308148791101, 17667119901833171409),
		new UInt128(1540743955509, 14548623214327650581),
		new UInt128(7703719777548, 17402883850509598057),
		new UInt128(38518598887744, 13227442957709783821),
		new UInt128(192592994438723, 10796982567420264257),
		new UInt128(962964972193617, 17091424689682218053),
		new UInt128(4814824860968089, 11670147153572883801),
		new UInt128(24074124304840448, 3010503546735764157),
		new UInt128(120370621524202240, 15052517733678820785),
		new UInt128(601853107621011204, 1475612373555897461),
		new UInt128(3009265538105056020, 7378061867779487305),
		new UInt128(15046327690525280101, 18443565265187884909)
	};

	/// <summary>
	/// Length of both PowersOfTen and PowerEntries.
	/// </summary>
	internal const int TableSize = 39;
	internal const int SmallTableLimit = 38;

	internal static void GetPowerOfFive(int exponent, out UInt128 result)
	{
		GetPowerOfFive(exponent, out result.High, out result.Low);
	}

	/// <summary>
	/// Exponents below the length of MathUtil.Pow5Ulongs come from that 64-bit table with a zero
	/// high word; larger ones index LargePowers after subtracting that length, and an index past
	/// both tables throws from the array access.
	/// </summary>
	internal static void GetPowerOfFive(int exponent, out ulong high, out ulong low)
	{
		if (exponent < MathUtil.Pow5Ulongs.Length)
		{
			high = 0;
			low = MathUtil.Pow5Ulongs[exponent];
			return;
		}
		exponent -= MathUtil.Pow5Ulongs.Length;
		ref UInt128 power = ref LargePowers[exponent];
		high = power.High;
		low = power.Low;
	}

	/// <summary>
	/// Values that fit in 64 bits format directly; wider ones are formatted through the BigInteger
	/// conversion.
	/// </summary>
	public override string ToString()
	{
		if (High == 0)
			return Low.ToString();
		return ((BigInteger)this).ToString();
	}

	/// <summary>
	/// Runs once, before the type is first used. It copies the 64-bit powers of ten into the low
	/// words, then keeps multiplying the last power by ten until TableSize entries exist.
	/// Mul(ulong) wraps modulo 2^128, so every entry must fit in 128 bits. MathUtil.Pow10Ulongs
	/// must be non-empty because index i - 1 is read after the first loop.
	/// </summary>
	static UInt128()
	{
		UInt128[] powers = new UInt128[TableSize];
		DecimalDivider.ReciprocalDivisor[] divisors = new DecimalDivider.ReciprocalDivisor[TableSize];
		int i = 0;
		for (; i < MathUtil.Pow10Ulongs.Length; ++i)
		{
			powers[i].Low = MathUtil.Pow10Ulongs[i];
			if (i != 0)
				divisors[i].Initialize(powers[i]);
		}
		// Each pass of the next loop multiplies this running value by ten in place before storing
		// it, so powers[i] is ten times powers[i - 1].
		UInt128 powOf10 = powers[i - 1];
		for (; i < powers.Length; ++i)
		{
			powOf10.Mul(10u);
			powers[i] = powOf10;
			divisors[i].Initialize(powOf10);
		}
		PowersOfTen = powers;
		PowerEntries = divisors;
	}

	internal UInt128(UInt128 other)
	{
		this = other;
	}

	internal UInt128(ulong number)
	{
		this.Low = number;
		this.High = 0;
	}

	/// <summary>
	/// Truncates toward zero through Create and ignores its success flag, so negatives and NaN give
	/// zero, while 2^128 and above, infinity included, give Max.
	/// </summary>
	internal UInt128(double number)
	{
		Create(number, out this);
	}

	public static explicit operator UInt128(ulong value)
	{
		return new UInt128(value);
	}

	public static explicit operator UInt128(uint number)
	{
		return new UInt128(number);
	}

	public static explicit operator UInt128(double number)
	{
		return new UInt128(number);
	}

	/// <summary>
	/// The narrowing conversions to ulong, uint, long and int keep only bits of Low and drop High;
	/// a value with High = 1 and Low = 5 converts to 5.
	/// </summary>
	public static explicit operator ulong(UInt128 source)
	{
		return source.Low;
	}

	public static explicit operator uint(UInt128 source)
	{
		return (uint)source.Low;
	}

	public static explicit operator long(UInt128 source)
	{
		return (long)source.Low;
	}

	public static explicit operator int(UInt128 source)
	{
		return (int)source.Low;
	}

	public static explicit operator double(UInt128 source)
	{
		return source.GetDouble();
	}

	public static explicit operator BigInteger(UInt128 source)
	{
		BigInteger result = new BigInteger(source.Low);
		if (source.High != 0)
			return (new BigInteger(source.High) << 64) + result;
		return result;
	}

	/// <summary>
	/// Keeps only the low 128 bits: the first mask takes bits 0 to 63 and, after the shift, the
	/// second takes bits 64 to 127; higher bits are discarded.
	/// </summary>
	public static explicit operator UInt128(BigInteger source)
	{
		UInt128 result;
		result.Low = (ulong)(source & ulong.MaxValue);
		source >>= 64;
		result.High = (ulong)(source & ulong.MaxValue);
		return result;
	}

	internal UInt128(ulong high, ulong low)
	{
		High = high;
		Low = low;
	}

	/// <summary>
	/// Never reports a negative sign: only an all-zero value gives Zero, and every other value is
	/// Positive.
	/// </summary>
	internal NumberSign Sign
	{
		get
		{
			if ((High | Low) == 0)
				return NumberSign.Zero;
			return NumberSign.Positive;
		}
	}

	internal bool IsZero
	{
		get { return (High | Low) == 0; }
	}

	internal bool IsNonZero
	{
		get { return (High | Low) != 0; }
	}

	internal bool IsOdd
	{
		get { return (Low & 1) != 0; }
	}

	internal bool IsUInt64
	{
		get { return High == 0; }
	}

	/// <summary>
	/// The ulong overloads of | and &amp; act on Low. The | overloads leave High as it is, while
	/// &amp; clears High because the ulong operand has no upper bits.
	/// </summary>
	public static UInt128 operator |(UInt128 op1, ulong op2)
	{
		op1.Or(op2);
		return op1;
	}

	public static UInt128 operator |(ulong op1, UInt128 op2)
	{
		op2.Or(op1);
		return op2;
	}

	public static UInt128 operator |(UInt128 op1, UInt128 op2)
	{
		op1.Or(op2);
		return op1;
	}

	public static UInt128 operator &(UInt128 op1, ulong op2)
	{
		op1.And(op2);
		return op1;
	}

	public static UInt128 operator &(ulong op1, UInt128 op2)
	{
		op2.And(op1);
		return op2;
	}

	public static UInt128 operator &(UInt128 op1, UInt128 op2)
	{
		op1.And(op2);
		return op1;
	}

	/// <summary>
	/// Increment and decrement wrap, so Max plus one is zero and zero minus one is Max; IncOverflow
	/// and DecUnderflow report that wrap.
	/// </summary>
	public static UInt128 operator ++(UInt128 op)
	{
		op.Inc();
		return op;
	}

	public static UInt128 operator --(UInt128 op)
	{
		op.Dec();
		return op;
	}

	/// <summary>
	/// Addition, subtraction and multiplication below all wrap modulo 2^128 without signalling
	/// overflow.
	/// </summary>
	public static UInt128 operator +(UInt128 op1, ulong op2)
	{
		op1.Add(op2);
		return op1;
	}

	public static UInt128 operator +(ulong op1, UInt128 op2)
	{
		op2.Add(op1);
		return op2;
	}

	public static UInt128 operator +(UInt128 op1, UInt128 op2)
	{
		op1.Add(op2);
		return op1;
	}

	public static UInt128 operator -(UInt128 op1, ulong op2)
	{
		op1.Sub(op2);
		return op1;
	}

	public static UInt128 operator -(UInt128 op1, UInt128 op2)
	{
		op1.Sub(op2);
		return op1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator *(UInt128 op1, ulong op2)
	{
		op1.Mul(op2);
		return op1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator *(ulong op1, UInt128 op2)
	{
		op2.Mul(op1);
		return op2;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator *(UInt128 op1, UInt128 op2)
	{
		op1.Mul(op2);
		return op1;
	}

	/// <summary>
	/// Division and remainder run the instance DivRem on a copy. A zero divisor of either width
	/// ends in the case 0 branch of DivRem(ulong), which throws DivideByZeroException.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ulong operator %(UInt128 op1, ulong op2)
	{
		ulong result;
		op1.DivRem(op2, out result);
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator %(UInt128 op1, UInt128 op2)
	{
		UInt128 result;
		op1.DivRem(op2, out result);
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator /(UInt128 op1, ulong op2)
	{
		ulong remainder;
		op1.DivRem(op2, out remainder);
		return op1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator /(UInt128 op1, UInt128 op2)
	{
		UInt128 remainder;
		op1.DivRem(op2, out remainder);
		return op1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator <<(UInt128 op, int shift)
	{
		op.Shl(shift);
		return op;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static UInt128 operator >>(UInt128 op, int shift)
	{
		op.Shr(shift);
		return op;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <(UInt128 op1, ulong op2) { return op1.High == 0 && op1.Low < op2; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <=(UInt128 op1, ulong op2) { return op1.High == 0 && op1.Low <= op2; }

	/// <summary>
	/// Subtraction binds tighter than |, so this is High | (Low - op2), which is zero only when
	/// High is zero and Low equals op2; the other == and != overloads use the same pattern.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(UInt128 op1, ulong op2) { return (op1.High | op1.Low - op2) == 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(UInt128 op1, ulong op2) { return (op1.High | op1.Low - op2) != 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >(UInt128 op1, ulong op2) { return op1.High != 0 || op1.Low > op2; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >=(UInt128 op1, ulong op2) { return op1.High != 0 || op1.Low >= op2; }

	/// <summary>
	/// With the ulong on the left, only Low is compared unless High is nonzero, in which case the
	/// UInt128 exceeds every ulong.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <(ulong op1, UInt128 op2) { return op1 < op2.Low || op2.High != 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <=(ulong op1, UInt128 op2) { return op1 <= op2.Low || op2.High != 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(ulong op1, UInt128 op2) { return (op1 - op2.Low | op2.High) == 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(ulong op1, UInt128 op2) { return (op1 - op2.Low | op2.High) != 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >(ulong op1, UInt128 op2) { return op1 > op2.Low && op2.High == 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >=(ulong op1, UInt128 op2) { return op1 >= op2.Low && op2.High == 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <(UInt128 op1, UInt128 op2) { return op1.CompareTo(op2) < 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator <=(UInt128 op1, UInt128 op2) { return op1.CompareTo(op2) <= 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(UInt128 op1, UInt128 op2) { return (op1.Low - op2.Low | op1.High - op2.High) == 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(UInt128 op1, UInt128 op2) { return (op1.Low - op2.Low | op1.High - op2.High) != 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >=(UInt128 op1, UInt128 op2) { return op1.CompareTo(op2) >= 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator >(UInt128 op1, UInt128 op2) { return op1.CompareTo(op2) > 0; }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int GetHashCode()
	{
		return HashHelper.Combine(High.GetHashCode(), Low.GetHashCode());
	}

	/// <summary>
	/// Only a boxed UInt128 can compare equal; a boxed ulong holding the same number returns false.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (obj is UInt128 u128)
			return this == u128;
		return false;
	}

	/// <summary>
	/// Any nonzero High makes this value exceed every ulong, so 1 is returned before the low words
	/// are looked at.
	/// </summary>
	internal int CompareTo(ulong op2)
	{
		if (High != 0 || Low > op2)
			return 1;
		if (Low < op2)
			return -1;
		return 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int CompareTo(ulong high1, ulong low1, ulong high2, ulong low2)
	{
		if (high1 == high2)
		{
			if (low1 > low2)
				return 1;
			else if (low1 < low2)
				return -1;
			return 0;
		}
		else if (high1 < high2)
			return -1;
		return 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int CompareTo(UInt128 b)
	{
		return CompareTo(High, Low, b.High, b.Low);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int CompareTo(ulong high, ulong low)
	{
		return CompareTo(this.High, this.Low, high, low);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal bool Equals(ulong high, ulong low)
	{
		return (this.High - high | this.Low - low) == 0;
	}

	internal void Or(ulong other)
	{
		Low |= other;
	}

	internal void And(ulong other)
	{
		High = 0;
		Low &= other;
	}

	internal void Or(UInt128 other)
	{
		Low |= other.Low;
		High |= other.High;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void And(UInt128 other)
	{
		Low &= other.Low;
		High &= other.High;
	}

	internal void Inc()
	{
		if (++Low == 0)
			High++;
	}

	internal bool IncOverflow()
	{
		// Returns true only when the value was Max: Low wraps to zero, and then the incremented
		// High wraps as well.
		if (++Low == 0)
			return ++High == 0;
		return false;
	}

	internal void Dec()
	{
		if (Low-- == 0)
			High--;
	}

	internal bool DecUnderflow()
	{
		// Returns true only when the value was zero: Low wraps to ulong.MaxValue, and the borrow
		// makes High, which was already zero, wrap too, leaving Max.
		if (Low-- == 0)
			return High-- == 0;
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Add(ulong other)
	{
		// A wrapped sum smaller than the addend marks the carry into High; Low = ulong.MaxValue
		// plus 2 leaves Low = 1, which is below 2, so High grows by one.
		if ((Low += other) < other)
			High++;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Add(UInt128 other)
	{
		Low = Add(High, Low, other.High, other.Low, out High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Add(ulong high, ulong low)
	{
		Low = Add(High, Low, high, low, out High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong Add(ulong high1, ulong low1, ulong high2, ulong low2, out ulong resultHigh)
	{
		// The wrapped low sum is below low2 exactly when a carry occurred. The high words add with
		// no carry-out, so the result is modulo 2^128.
		low1 += low2;
		resultHigh = high1 + high2 + (low1 < low2 ? (ulong)1 : (ulong)0);
		return low1;
	}

	internal bool AddOverflow(UInt128 other)
	{
		Low += other.Low;
		// The high words are added first and the carry afterwards. Overflow is detected when
		// either step wraps the high word.
		ulong carry = Low < other.Low ? (ulong)1 : (ulong)0;
		High += other.High;
		bool overflow = High < other.High;
		// With both words at ulong.MaxValue, adding one gives carry 1 and no wrap in the first
		// high addition. Adding the carry then wraps High to 0, and High < carry reports the
		// overflow.
		High += carry;
		return overflow | (High < carry);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Sub(ulong other)
	{
		// A difference larger than the original Low means the subtraction wrapped, so one is
		// borrowed from High; Low = 3 minus 5 gives ulong.MaxValue - 1, which exceeds 3.
		ulong result = Low - other;
		High -= result > Low ? (ulong)1 : (ulong)0;
		Low = result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Sub(UInt128 other)
	{
		ulong result = Low - other.Low;
		High -= other.High + (result > Low ? (ulong)1 : (ulong)0);
		Low = result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Sub(ulong high, ulong low)
	{
		this.Low = Sub(this.High, this.Low, high, low, out this.High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong Sub(ulong high1, ulong low1, ulong high2, ulong low2, out ulong resultHigh)
	{
		// Here the borrow comes from comparing the inputs, low1 < low2, which gives the same
		// answer as the wrapped-difference test in the instance overloads.
		ulong result = low1 - low2;
		resultHigh = high1 - (high2 + (low1 < low2 ? (ulong)1 : (ulong)0));
		return result;
	}

	internal bool SubUnderflow(UInt128 other)
	{
		// DivideToZeroResult uses this after subtracting a trial product. It performs the wrapping
		// subtraction and reports a borrow when the new high word is greater than the old one.
		ulong result = Low - other.Low;
		ulong newHigh = High - (other.High + (Low < other.Low ? (ulong)1 : (ulong)0));
		bool borrowed = newHigh > High;
		High = newHigh;
		Low = result;
		return borrowed;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Mul(ulong other)
	{
		ulong high;
		Low = MathUtil.MultiplyFull(Low, other, out high);
		High = High * other + high;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Mul(UInt128 other)
	{
		Low = Mul(High, Low, other.High, other.Low, out High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong Mul(ulong high1, ulong low1, ulong high2, ulong low2, out ulong resultHigh)
	{
		ulong high;
		ulong result = MathUtil.MultiplyFull(low1, low2, out high);
		ulong cross1 = low1 * high2;
		ulong cross2 = high1 * low2;
		resultHigh = cross1 + cross2 + high;
		return result;
	}

	/// <summary>
	/// Index of the highest set bit: 127 when bit 127 is set, down to 0 for the value one.
	/// </summary>
	internal int Log2
	{
		get { return 127 - LeadingZeroCount; }
	}

	internal int Log10
	{
		get { return GetLog10(High, Low); }
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static int GetLog10(ulong high, ulong low)
	{
		if (high == 0)
			return MathUtil.Log10Floor(low);

		int digits = MathUtil.Log10FromLog2(MathUtil.HighestBit(high) + 64);
		if (digits + 1 < PowersOfTen.Length && high >= PowersOfTen[digits + 1].High)
		{
			// With equal high words the low words decide; a strictly larger high word already
			// means the value is at least that power.
			if (high != PowersOfTen[digits + 1].High || low >= PowersOfTen[digits + 1].Low)
				return digits + 1;
		}
		return digits;
	}

	internal int DigitCount
	{
		get { return Log10 + 1; }
	}

	/// <summary>
	/// When High is zero, all 64 of its bits count as leading zeros, plus the leading zeros of Low.
	/// </summary>
	internal int LeadingZeroCount
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			if (High == 0)
				return MathUtil.LeadingZeroCount(Low) + 64;
			return MathUtil.LeadingZeroCount(High);
		}
	}

	/// <summary>
	/// When Low is zero, all 64 of its bits count as trailing zeros, plus the trailing zeros of
	/// High.
	/// </summary>
	internal int TrailingZeroCount
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			if (Low == 0)
				return MathUtil.TrailingZeroCount(High) + 64;
			return MathUtil.TrailingZeroCount(Low);
		}
	}

	/// <summary>
	/// The static wrappers divide a copy, so the argument keeps its value; the quotient is returned
	/// and the remainder comes out through rem.
	/// </summary>
	internal static UInt128 DivRem(UInt128 value, ulong divisor, out ulong rem)
	{
		value.DivRem(divisor, out rem);
		return value;
	}

	internal static UInt128 DivRem(UInt128 value, UInt128 divisor, out UInt128 rem)
	{
		value.DivRem(divisor, out rem);
		return value;
	}

	/// <summary>
	/// (double)ulong.MaxValue already rounds to 2^64, and adding one leaves it there, so the factor
	/// is exactly 2^64. The conversions and the final addition each round to nearest.
	/// </summary>
	internal double GetDouble()
	{
		return ((double)High * ((double)ulong.MaxValue + 1)) + Low;
	}

	internal static double GetDouble(ulong value)
	{
		if (value > (1UL << 53) - 1)
		{
			int bit = MathUtil.HighestBit(value);
			value >>= bit - 52;
			return value * MathUtil.Pow2(bit - 52);
		}
		return value;
	}

	internal double GetDoubleF16()
	{
		if (High == 0)
			return GetDouble(Low);
		int leftMostBit = MathUtil.HighestBit(High) + 64;
		return ShrLow(leftMostBit - 52) * MathUtil.Pow2(leftMostBit - 52);
	}

	/// <summary>
	/// Turns a positive double quotient estimate into an integer quotient and subtracts quotient
	/// times divisor from a, leaving this step's remainder in a. The exponent and significand come
	/// straight from the IEEE 754 bits, with the implicit bit added. rightShift is how far the
	/// 53-bit significand must move to give the integer part.
	/// </summary>
	private static void DivideToZeroResult(double divResult, out UInt128 quotient, ref UInt128 a, ref UInt128 divisor)
	{
		ulong dividendBits = MathUtil.DoubleToUInt64Bits(divResult);
		int rightShift = (((int)(dividendBits >> 32)) >> 20) - 1023 - 52;
		ulong significand = (dividendBits | 0x0010_0000_0000_0000L) & 0x001F_FFFF_FFFF_FFFFL;
		quotient.High = 0;
		if (rightShift < 0)
		{
			quotient.Low = significand >> -rightShift;
			// When at most 43 bits are shifted out, the truncated quotient has at least ten bits
			// and is lowered by one more. The remainder then grows by one divisor, which the
			// callers' later steps take up.
			if (rightShift >= -43)
				quotient.Low--;
			// A too-large trial product makes a wrap below zero. Each pass then lowers the
			// quotient by one and adds the divisor back, until AddOverflow reports the carry out
			// of bit 127 that brings a back to a non-negative remainder.
			if (a.SubUnderflow(divisor * quotient.Low))
			{
				do
				{
					quotient.Low--;
				} while (!a.AddOverflow(divisor));
				return;
			}
		}
		else
		{
			UInt128 sub, over;
			// Large quotients are rebuilt as the significand less one, shifted into place. The
			// step repeats while the product still exceeds the remainder (a product past 128 bits
			// counts as exceeding it), so the quotient never overshoots and the remainder stays
			// non-negative.
			do
			{
				quotient.High = 0;
				quotient.Low = significand = significand - 1;
				quotient.Shl(rightShift);
				BigMul(divisor, quotient, out over, out sub);
			} while (over.IsNonZero || a < sub);
			// The loop only exits once sub is no larger than a, so this subtraction cannot wrap.
			a.Sub(sub);
		}
	}

	/// <summary>
	/// Converts by truncation toward zero and returns whether the input was in range. Example: 3.5
	/// has unbiased exponent 1, so rightShift is -51, and the significand 7 * 2^50 shifted right by
	/// 51 gives 3. Values below one give zero, and the flag is true only for non-negative inputs,
	/// so negatives and NaN return false.
	/// </summary>
	internal static bool Create(double number, out UInt128 result)
	{
		if (number >= 1.0)
		{
			ulong bits = MathUtil.DoubleToUInt64Bits(number);
			int rightShift = ((int)(bits >> 52)) - 1023 - 52;
			ulong significand = (bits | 0x10_0000_0000_0000UL) & 0x001F_FFFF_FFFF_FFFFUL;
			if (rightShift > 0)
			{
				// A 53-bit significand shifted left by at most 75 still fits in 128 bits, so a
				// larger shift means the value is at least 2^128.
				if (rightShift <= 75)
				{
					result.Low = significand;
					result.High = 0;
					result = result << rightShift;
					return true;
				}
				result = Max;
				return false;
			}
			result.Low = significand >> -rightShift;
			result.High = 0;
			return true;
		}
		result = default(UInt128);
		return number >= 0;
	}

	/// <summary>
	/// Divides out factors of ten while the remainder is zero, adding one to decimalExponent each
	/// time, so the value times 10^decimalExponent stays the same. While High is nonzero it stops
	/// at an odd value, since no odd number is a multiple of ten. Example: 10^20 becomes 10^19 with
	/// the exponent raised by one, then fits in 64 bits and goes to StripTrailingZeros.
	/// </summary>
	internal void RemoveTrailingZeros(ref int decimalExponent)
	{
		while (true)
		{
			if (High == 0)
			{
				Low = MathUtil.StripTrailingZeros(Low, ref decimalExponent);
				return;
			}
			if ((Low & 1) != 0)
				break;
			// The division runs on a copy, so this keeps its value when the remainder turns out
			// nonzero.
			UInt128 div10 = this;
			div10.DivRem(10, out ulong rem);
			if (rem != 0)
				break;
			this = div10;
			decimalExponent++;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void BigMul(UInt128 value, ulong multiplier, out UInt128 high, out UInt128 low)
	{
		high.High = 0;
		low.Low = BigMul(value.High, value.Low, multiplier, out high.Low, out low.High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong BigMul(ulong high, ulong low, ulong multiplier, out ulong top, out ulong middle)
	{
		ulong lowProductHigh;
		ulong result = MathUtil.MultiplyFull(low, multiplier, out lowProductHigh);
		ulong highProductLow, highProductHigh;
		highProductLow = MathUtil.MultiplyFull(high, multiplier, out highProductHigh);
		ulong carry = MathUtil.AddWithCarry(ref lowProductHigh, highProductLow);
		middle = lowProductHigh;
		carry = MathUtil.AddWithCarry(ref highProductHigh, carry);
		top = highProductHigh + carry;
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void MultiplyHigh(UInt128 value1, UInt128 value2, out UInt128 high)
	{
		high.Low = MultiplyHigh(value1.High, value1.Low, value2.High, value2.Low, out high.High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong MultiplyHigh(ulong high1, ulong low1, ulong high2, ulong low2, out ulong top)
	{
		ulong word1 = MathUtil.MultiplyHigh(low1, low2);
		ulong crossLow1, word2;
		crossLow1 = MathUtil.MultiplyFull(low1, high2, out word2);
		ulong carry = MathUtil.AddWithCarry(ref word1, crossLow1);
		ulong crossLow2, crossHigh2;
		crossLow2 = MathUtil.MultiplyFull(high1, low2, out crossHigh2);
		MathUtil.AddWithCarry(ref word1, crossLow2, ref carry);
		carry = MathUtil.AddWithCarry(ref word2, carry);
		MathUtil.AddWithCarry(ref word2, crossHigh2, ref carry);
		ulong highLow, highHigh;
		highLow = MathUtil.MultiplyFull(high1, high2, out highHigh);
		MathUtil.AddWithCarry(ref word2, highLow, ref carry);
		top = highHigh + carry;
		return word2;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void BigMul(UInt128 value1, UInt128 value2, out UInt128 high, out UInt128 low)
	{
		low.Low = BigMul(value1.High, value1.Low, value2.High, value2.Low, out high.High, out high.Low, out low.High);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong BigMul(ulong high1, ulong low1, ulong high2, ulong low2, out ulong word3, out ulong word2, out ulong word1)
	{
		ulong mid1;
		ulong result = MathUtil.MultiplyFull(low1, low2, out mid1);
		ulong crossLow1, mid2;
		crossLow1 = MathUtil.MultiplyFull(low1, high2, out mid2);
		ulong carry = MathUtil.AddWithCarry(ref mid1, crossLow1);
		ulong crossLow2, crossHigh2;
		crossLow2 = MathUtil.MultiplyFull(high1, low2, out crossHigh2);
		MathUtil.AddWithCarry(ref mid1, crossLow2, ref carry);
		word1 = mid1;
		carry = MathUtil.AddWithCarry(ref mid2, carry);
		MathUtil.AddWithCarry(ref mid2, crossHigh2, ref carry);
		ulong highLow, highHigh;
		highLow = MathUtil.MultiplyFull(high1, high2, out highHigh);
		MathUtil.AddWithCarry(ref mid2, highLow, ref carry);
		word2 = mid2;
		word3 = highHigh + carry;
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static ulong Multiply192By64(ulong top, ulong middle, ulong bottom, ulong multiplier, out ulong word3, out ulong word2, out ulong word1)
	{
		ulong mid1;
		ulong result = MathUtil.MultiplyFull(bottom, multiplier, out mid1);
		ulong middleLow, mid2;
		middleLow = MathUtil.MultiplyFull(middle, multiplier, out mid2);
		MathUtil.AddWithCarry(ref mid1, middleLow, ref mid2);
		ulong topLow, mid3;
		topLow = MathUtil.MultiplyFull(top, multiplier, out mid3);
		MathUtil.AddWithCarry(ref mid2, topLow, ref mid3);
		word1 = mid1;
		word2 = mid2;
		word3 = mid3;
		return result;
	}

	/// <summary>
	/// Divides in place, leaving the quotient in this and the remainder in rem. For a dividend
	/// wider than 64 bits, a double estimate of the quotient is taken and its product is subtracted
	/// from a copy. New estimates are taken while that remainder's high word is nonzero, and each
	/// partial quotient is added to this. One exact 64-bit division then handles a final remainder
	/// that still reaches the divisor.
	/// </summary>
	internal void DivRem(ulong divisor, out ulong rem)
	{
		switch(divisor)
		{
			case 0: throw new DivideByZeroException();
			case 1: rem = 0; return;
			// Halving is a one-bit right shift, and the bit shifted out is the remainder.
			case 2: rem = Low & 1; Shr1(); return;
		}
		
		if (High == 0)
		{
			Low = MathUtil.QuotientWithRemainder(Low, divisor, out rem);
			return;
		}

		UInt128 a = this;
		UInt128 divisor128 = (UInt128)divisor;

		// Converted once with the truncating GetDouble(ulong) and reused for every estimate in the
		// loop.
		double divisor_dbl = GetDouble(divisor);
		DivideToZeroResult(GetDoubleF16() / divisor_dbl, out this, ref a, ref divisor128);
		while (a.High != 0)
		{
			DivideToZeroResult(a.GetDoubleF16() / divisor_dbl, out UInt128 tmp, ref a, ref divisor128);
			Add(tmp);
		}
		rem = a.Low;
		if (rem >= divisor)
		{
			Add(MathUtil.QuotientWithRemainder(rem, divisor, out rem));
		}
	}

	/// <summary>
	/// A divisor below 2^64 takes the 64-bit path. Otherwise the divisor is at least 2^64, so the
	/// quotient is below 2^64. One estimate and one refining estimate build it, and the last loop
	/// removes any whole divisors still in the remainder one at a time, incrementing the quotient
	/// for each.
	/// </summary>
	internal void DivRem(UInt128 divisor, out UInt128 rem)
	{
		if (divisor.High == 0)
		{
			rem.High = 0;
			DivRem(divisor.Low, out rem.Low);
			return;
		}
		// rem starts as the dividend, so when this is below the divisor the remainder is already
		// right and only the quotient is cleared.
		rem = this;
		if (this < divisor)
		{
			this = default(UInt128);
			return;
		}
		double divisor_dbl = divisor.GetDoubleF16();
		DivideToZeroResult(GetDoubleF16() / divisor_dbl, out this, ref rem, ref divisor);
		if(rem >= divisor)
		{
			DivideToZeroResult(rem.GetDoubleF16() / divisor_dbl, out UInt128 tmp, ref rem, ref divisor);
			Add(tmp);
			while (rem >= divisor)
			{
				rem.Sub(divisor);
				Inc();
			}
		}
	}

	/// <summary>
	/// A zero shift is skipped because the first branch would compute Low &gt;&gt; 64, which C#
	/// masks to Low &gt;&gt; 0 and which would OR all of Low into High. Shifts of 128 or more clear
	/// the value.
	/// </summary>
	internal void Shl(int shift)
	{
		if (shift != 0)
		{
			if (shift < 64)
			{
				High = (High << shift) | (Low >> (64 - shift));
				Low = Low << shift;
			}
			else if (shift < 128)
			{
				High = Low << (shift - 64);
				Low = 0;
			}
			else
				Low = High = 0;
		}
	}

	/// <summary>
	/// Returns the low word of the value shifted right, without changing the value; the zero guard
	/// avoids the masked High &lt;&lt; 64, and shifts of 128 or more give zero.
	/// </summary>
	internal ulong ShrLow(int shift)
	{
		ulong result = Low;
		if (shift != 0)
		{
			if (shift < 64)
				result = (result >> shift) | (High << (64 - shift));
			else if (shift < 128)
				result = High >> (shift - 64);
			else
				result = 0;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Shr(int shift)
	{
		Shr(ref High, ref Low, shift);
	}

	/// <summary>
	/// Mirrors Shl in the other direction, with the same guard against a shift count of 64 that C#
	/// would mask to zero.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Shr(ref ulong high, ref ulong low, int shift)
	{
		if (shift != 0)
		{
			if (shift < 64)
			{
				low = (low >> shift) | (high << (64 - shift));
				high = high >> shift;
			}
			else if (shift < 128)
			{
				low = high >> (shift - 64);
				high = 0;
			}
			else
				low = high = 0;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Shl1()
	{
		Shl1(ref High, ref Low);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Shl1(ref ulong high, ref ulong low)
	{
		high = high << 1 | low >> 63;
		low = low << 1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void Shr1()
	{
		Shr1(ref High, ref Low);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static void Shr1(ref ulong high, ref ulong low)
	{
		low = low >> 1 | high << 63;
		high = high >> 1;
	}
}

/// <summary>
/// The sign of an unsigned value (UInt128.Sign, BigUnsigned.Sign): zero or positive.
/// </summary>
internal enum NumberSign
{
	Zero = 0,
	Positive = 1
}
