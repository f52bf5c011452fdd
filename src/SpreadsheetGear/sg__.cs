/*
 * Implements an unsigned 128-bit integer as a value type made of two 64-bit words, with the high
 * word in asr and the low word in ass. Addition, subtraction and multiplication wrap modulo 2^128.
 * Each SpecialName static method works the same way: it takes its operands by value, calls an
 * instance method that changes the copy in place, and returns that copy. Division takes a quotient
 * estimate from double arithmetic, then corrects it by multiplying back and subtracting until the
 * remainder is in range. The static constructor fills the asz, asx and asy tables. The index
 * lookup and the digit-count method read those tables, and the sg_뻈 helpers do the 64-bit word
 * work.
 */
using System;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear
{
	internal struct @sg_뻓 : IComparable<@sg_뻓>
	{
		/// <summary>
		/// The value is asr·2^64 + ass. asr is the high word, and every method treats a zero asr as
		/// the case where the value fits in 64 bits.
		/// </summary>
		internal ulong asr;

		internal ulong ass;

		internal static readonly sg_뻓 ast;

		internal static readonly sg_뻓 asu;

		/// <summary>
		/// Has both words set to all ones. The double conversion returns it when the value is too
		/// large, so that conversion saturates instead of wrapping.
		/// </summary>
		internal static readonly sg_뻓 asv;

		internal static readonly sg_뻓 asw;

		/// <summary>
		/// Holds 39 entries. The first entries copy sg_뻈.ash, and each later entry is the one
		/// before it multiplied by 10. The digit-count method uses it to round an estimate up by
		/// one.
		/// </summary>
		internal static readonly sg_뻓[] asx;

		/// <summary>
		/// Runs parallel to asx: entry i is built from asx[i] through h.븹. Entry 0 is never set and
		/// stays default.
		/// </summary>
		internal static readonly sg_빰.h[] asy;

		/// <summary>
		/// Holds 28 fixed 128-bit entries. In the index lookup they follow the 64-bit entries of
		/// sg_뻈.asi.
		/// </summary>
		internal static readonly sg_뻓[] asz;

		/// <summary>
		/// Equals the length of the asx and asy tables built in the static constructor.
		/// </summary>
		internal const int ata = 39;

		internal const int atb = 38;

		internal static void 븹(int index, out sg_뻓 result)
		{
			@sg_뻓.븹(index, out result.asr, out result.ass);
		}

		/// <summary>
		/// Looks up one table that spans both sources. An index below sg_뻈.asi.Length reads a
		/// 64-bit entry and returns a zero high word. A higher index reads asz at the offset past
		/// that length. The index must therefore be below asi.Length + 28.
		/// </summary>
		internal static void 븹(int index, out ulong high, out ulong low)
		{
			if (index < sg_뻈.asi.Length)
			{
				high = 0uL;
				low = sg_뻈.asi[index];
			}
			else
			{
				int num = index - sg_뻈.asi.Length;
				ref sg_뻓 reference = ref asz[num];
				high = reference.asr;
				low = reference.ass;
			}
		}

		/// <summary>
		/// Values that fit in 64 bits are formatted directly. Wider values are converted through
		/// sg_뻞 first.
		/// </summary>
		public override string ToString()
		{
			if (asr == 0)
			{
				return ass.ToString();
			}
			return sg_뻞.븹(this).ToString();
		}

		static @sg_뻓()
		{
			@sg_뻓.ast = @sg_뻓.뺆(18446744073709551615uL);
			@sg_뻓.asu = @sg_뻓.뺆(1844674407370955161uL);
			asz = new sg_뻓[28]
			{
				new sg_뻓(2uL, 359414837200037393uL),
				new sg_뻓(10uL, 1797074186000186965uL),
				new sg_뻓(50uL, 8985370930000934825uL),
				new sg_뻓(252uL, 8033366502585570893uL),
				new sg_뻓(1262uL, 3273344365508751233uL),
				new sg_뻓(6310uL, 16366721827543756165uL),
				new sg_뻓(31554uL, 8046632842880574361uL),
				new sg_뻓(157772uL, 3339676066983768573uL),
				new sg_뻓(788860uL, 16698380334918842865uL),
				new sg_뻓(3944304uL, 9704925379756007861uL),
				new sg_뻓(19721522uL, 11631138751360936073uL),
				new sg_뻓(98607613uL, 2815461535676025517uL),
				new sg_뻓(493038065uL, 14077307678380127585uL),
				new sg_뻓(2465190328uL, 15046306170771983077uL),
				new sg_뻓(12325951644uL, 1444554559021708921uL),
				new sg_뻓(61629758220uL, 7222772795108544605uL),
				new sg_뻓(308148791101uL, 17667119901833171409uL),
				new sg_뻓(1540743955509uL, 14548623214327650581uL),
				new sg_뻓(7703719777548uL, 17402883850509598057uL),
				new sg_뻓(38518598887744uL, 13227442957709783821uL),
				new sg_뻓(192592994438723uL, 10796982567420264257uL),
				new sg_뻓(962964972193617uL, 17091424689682218053uL),
				new sg_뻓(4814824860968089uL, 11670147153572883801uL),
				new sg_뻓(24074124304840448uL, 3010503546735764157uL),
				new sg_뻓(120370621524202240uL, 15052517733678820785uL),
				new sg_뻓(601853107621011204uL, 1475612373555897461uL),
				new sg_뻓(3009265538105056020uL, 7378061867779487305uL),
				new sg_뻓(15046327690525280101uL, 18443565265187884909uL)
			};
			@sg_뻓.asv = new sg_뻓(18446744073709551615uL, 18446744073709551615uL);
			@sg_뻓.asw = new sg_뻓(1844674407370955161uL, 11068046444225730969uL);
			// The first loop copies sg_뻈.ash into low words. The second loop extends from the last
			// copied entry by multiplying by 10 until 39 entries exist. sg_뻈.ash must have between
			// 1 and 39 entries, or the array index at array[num - 1] fails.
			sg_뻓[] array = new sg_뻓[39];
			sg_빰.h[] array2 = new sg_빰.h[39];
			int num;
			for (num = 0; num < sg_뻈.ash.Length; num++)
			{
				array[num].ass = sg_뻈.ash[num];
				if (num != 0)
				{
					array2[num].븹(array[num]);
				}
			}
			sg_뻓 b = array[num - 1];
			for (; num < array.Length; num++)
			{
				b.비(10uL);
				array[num] = b;
				array2[num].븹(b);
			}
			@sg_뻓.asx = array;
			@sg_뻓.asy = array2;
		}

		internal sg_뻓(sg_뻓 other)
		{
			this = other;
		}

		internal sg_뻓(ulong value)
		{
			ass = value;
			asr = 0uL;
		}

		/// <summary>
		/// Ignores the success flag of the double conversion. Negative values and NaN become zero,
		/// and values above range become asv.
		/// </summary>
		internal sg_뻓(double value)
		{
			@sg_뻓.븹(value, out this);
		}

		[SpecialName]
		public static sg_뻓 뺆(ulong value)
		{
			return new sg_뻓(value);
		}

		[SpecialName]
		public static sg_뻓 븹(uint value)
		{
			return new sg_뻓(value);
		}

		[SpecialName]
		public static sg_뻓 븹(double value)
		{
			return new sg_뻓(value);
		}

		/// <summary>
		/// This narrowing conversion and the three after it keep only the low word and drop the
		/// high word without checking it.
		/// </summary>
		[SpecialName]
		public static ulong 뻓(sg_뻓 value)
		{
			return value.ass;
		}

		[SpecialName]
		public static uint 뻈(sg_뻓 value)
		{
			return (uint)value.ass;
		}

		[SpecialName]
		public static long 뺽(sg_뻓 value)
		{
			return (long)value.ass;
		}

		[SpecialName]
		public static int 뺲(sg_뻓 value)
		{
			return (int)value.ass;
		}

		[SpecialName]
		public static double 뺧(sg_뻓 value)
		{
			return value.빚();
		}

		[SpecialName]
		public static System.Numerics.BigInteger 뺜(sg_뻓 number)
		{
			System.Numerics.BigInteger value = new System.Numerics.BigInteger(number.ass);
			if (number.asr != 0)
			{
				return sg_뻞.빏(sg_뻞.비(new sg_뻞(number.asr), 64)) + value;
			}
			return value;
		}

		[SpecialName]
		public static sg_뻓 븹(System.Numerics.BigInteger value)
		{
			sg_뻓 result = default(sg_뻓);
			result.ass = (ulong)(value & ulong.MaxValue);
			value >>= 64;
			result.asr = (ulong)(value & ulong.MaxValue);
			return result;
		}

		internal sg_뻓(ulong high, ulong low)
		{
			asr = high;
			ass = low;
		}

		[SpecialName]
		internal RENNOTIA.NumberState 뻴()
		{
			if ((asr | ass) != 0)
			{
				return RENNOTIA.NumberState.PositiveNumber;
			}
			return RENNOTIA.NumberState.Zero;
		}

		[SpecialName]
		internal bool 뻩()
		{
			return (asr | ass) == 0;
		}

		[SpecialName]
		internal bool 뻞()
		{
			return (asr | ass) != 0;
		}

		/// <summary>
		/// Tests bit 0 of the low word, which is true for odd values.
		/// </summary>
		[SpecialName]
		internal bool 뻓()
		{
			return (1uL & ass) != 0;
		}

		/// <summary>
		/// True when the value fits in 64 bits.
		/// </summary>
		[SpecialName]
		internal bool 뻈()
		{
			return asr == 0;
		}

		/// <summary>
		/// These two overloads are a bitwise OR with a 64-bit mask, and only the low word changes.
		/// </summary>
		[SpecialName]
		public static sg_뻓 뺽(sg_뻓 left, ulong right)
		{
			left.빰(right);
			return left;
		}

		[SpecialName]
		public static sg_뻓 뺜(ulong left, sg_뻓 right)
		{
			right.빰(left);
			return right;
		}

		[SpecialName]
		public static sg_뻓 뺽(sg_뻓 left, sg_뻓 right)
		{
			left.빻(right);
			return left;
		}

		/// <summary>
		/// A bitwise AND with a 64-bit mask clears the high word, because the mask has no high
		/// bits.
		/// </summary>
		[SpecialName]
		public static sg_뻓 뺲(sg_뻓 left, ulong right)
		{
			left.빥(right);
			return left;
		}

		[SpecialName]
		public static sg_뻓 뺑(ulong left, sg_뻓 right)
		{
			right.빥(left);
			return right;
		}

		[SpecialName]
		public static sg_뻓 뺲(sg_뻓 left, sg_뻓 right)
		{
			left.빰(right);
			return left;
		}

		/// <summary>
		/// Increments with carry and wraps from all ones to zero. The next method decrements with
		/// borrow.
		/// </summary>
		[SpecialName]
		public static sg_뻓 뺑(sg_뻓 value)
		{
			value.뺽();
			return value;
		}

		[SpecialName]
		public static sg_뻓 뺆(sg_뻓 value)
		{
			value.뺧();
			return value;
		}

		/// <summary>
		/// Adds with a carry into the high word. The two overloads after it subtract.
		/// </summary>
		[SpecialName]
		public static sg_뻓 뺧(sg_뻓 left, ulong right)
		{
			left.빚(right);
			return left;
		}

		[SpecialName]
		public static sg_뻓 뺆(ulong left, sg_뻓 right)
		{
			right.빚(left);
			return right;
		}

		[SpecialName]
		public static sg_뻓 뺧(sg_뻓 left, sg_뻓 right)
		{
			left.빥(right);
			return left;
		}

		[SpecialName]
		public static sg_뻓 뺜(sg_뻓 left, ulong right)
		{
			left.빏(right);
			return left;
		}

		[SpecialName]
		public static sg_뻓 뺜(sg_뻓 left, sg_뻓 right)
		{
			left.빏(right);
			return left;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 뺑(sg_뻓 left, ulong right)
		{
			left.비(right);
			return left;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 빻(ulong left, sg_뻓 right)
		{
			right.비(left);
			return right;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 뺑(sg_뻓 left, sg_뻓 right)
		{
			left.븹(right);
			return left;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static ulong 뺆(sg_뻓 dividend, ulong divisor)
		{
			dividend.븹(divisor, out var remainder);
			return remainder;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 뺆(sg_뻓 dividend, sg_뻓 divisor)
		{
			dividend.븹(divisor, out var remainder);
			return remainder;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 빻(sg_뻓 dividend, ulong divisor)
		{
			dividend.븹(divisor, out var _);
			return dividend;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 빻(sg_뻓 dividend, sg_뻓 divisor)
		{
			dividend.븹(divisor, out var _);
			return dividend;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 비(sg_뻓 value, int shift)
		{
			value.빏(shift);
			return value;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static sg_뻓 븹(sg_뻓 value, int shift)
		{
			value.븹(shift);
			return value;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빰(sg_뻓 left, ulong right)
		{
			if (left.asr == 0)
			{
				return left.ass < right;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빥(sg_뻓 left, ulong right)
		{
			if (left.asr == 0)
			{
				return left.ass <= right;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빚(sg_뻓 left, ulong right)
		{
			// Branch-free: (ass - right) is zero only when the two are equal, so OR-ing it with
			// the high word is zero only when the value equals right.
			return (left.asr | (left.ass - right)) == 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빏(sg_뻓 left, ulong right)
		{
			return (left.asr | (left.ass - right)) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 비(sg_뻓 left, ulong right)
		{
			if (left.asr == 0)
			{
				return left.ass > right;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 븹(sg_뻓 left, ulong right)
		{
			if (left.asr == 0)
			{
				return left.ass >= right;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빰(ulong left, sg_뻓 right)
		{
			if (left >= right.ass)
			{
				return right.asr != 0;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빥(ulong left, sg_뻓 right)
		{
			if (left > right.ass)
			{
				return right.asr != 0;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빚(ulong left, sg_뻓 right)
		{
			return (left - right.ass | right.asr) == 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빏(ulong left, sg_뻓 right)
		{
			return (left - right.ass | right.asr) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 비(ulong left, sg_뻓 right)
		{
			if (left > right.ass)
			{
				return right.asr == 0;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 븹(ulong left, sg_뻓 right)
		{
			if (left >= right.ass)
			{
				return right.asr == 0;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빰(sg_뻓 left, sg_뻓 right)
		{
			return left.CompareTo(right) < 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빥(sg_뻓 left, sg_뻓 right)
		{
			return left.CompareTo(right) <= 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빚(sg_뻓 left, sg_뻓 right)
		{
			return (left.ass - right.ass | (left.asr - right.asr)) == 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 빏(sg_뻓 left, sg_뻓 right)
		{
			return (left.ass - right.ass | (left.asr - right.asr)) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 비(sg_뻓 left, sg_뻓 right)
		{
			return left.CompareTo(right) >= 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		public static bool 븹(sg_뻓 left, sg_뻓 right)
		{
			return left.CompareTo(right) > 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode()
		{
			// Mixes the hash codes of both words through sg_앱.븹. Values that Equals treats as
			// equal have equal words, so their hashes match.
			return sg_앱.븹(asr.GetHashCode(), ass.GetHashCode());
		}

		public override bool Equals(object obj)
		{
			if (obj is @sg_뻓 b)
			{
				return 빚(this, b);
			}
			return false;
		}

		/// <summary>
		/// Returns 1 as soon as any high bit is set; otherwise it compares low words.
		/// </summary>
		internal int 빻(ulong other)
		{
			if (asr != 0 || ass > other)
			{
				return 1;
			}
			if (ass < other)
			{
				return -1;
			}
			return 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int 븹(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow)
		{
			if (leftHigh == rightHigh)
			{
				if (leftLow > rightLow)
				{
					return 1;
				}
				if (leftLow >= rightLow)
				{
					return 0;
				}
				return -1;
			}
			if (leftHigh > rightHigh)
			{
				return 1;
			}
			return -1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int CompareTo(sg_뻓 b)
		{
			return @sg_뻓.븹(asr, ass, b.asr, b.ass);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int 빥(ulong high, ulong low)
		{
			return @sg_뻓.븹(asr, ass, high, low);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool 빚(ulong high, ulong low)
		{
			return (asr - high | (ass - low)) == 0;
		}

		internal void 빰(ulong mask)
		{
			ass |= mask;
		}

		/// <summary>
		/// Clears asr because a 64-bit mask has no high bits to keep.
		/// </summary>
		internal void 빥(ulong mask)
		{
			asr = 0uL;
			ass &= mask;
		}

		internal void 빻(sg_뻓 other)
		{
			ass |= other.ass;
			asr |= other.asr;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빰(sg_뻓 other)
		{
			ass &= other.ass;
			asr &= other.asr;
		}

		internal void 뺽()
		{
			ref sg_뻓 reference = ref this;
			ulong num = ass + 1;
			reference.ass = num;
			if (num == 0L)
			{
				asr++;
			}
		}

		/// <summary>
		/// Returns true only when the increment wraps all ones to zero.
		/// </summary>
		internal bool 뺲()
		{
			ref sg_뻓 reference = ref this;
			ulong num = ass + 1;
			reference.ass = num;
			if (num == 0L)
			{
				ref sg_뻓 reference2 = ref this;
				num = asr + 1;
				reference2.asr = num;
				return num == 0;
			}
			return false;
		}

		internal void 뺧()
		{
			ref sg_뻓 reference = ref this;
			ulong num = ass;
			reference.ass = num - 1;
			if (num == 0L)
			{
				asr--;
			}
		}

		/// <summary>
		/// Returns true only when the value was zero, so both words wrap to all ones.
		/// </summary>
		internal bool 뺜()
		{
			ref sg_뻓 reference = ref this;
			ulong num = ass;
			reference.ass = num - 1;
			if (num == 0L)
			{
				ref sg_뻓 reference2 = ref this;
				num = asr;
				reference2.asr = num - 1;
				return num == 0;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빚(ulong addend)
		{
			// Detects the carry by the wrapped sum being smaller than the addend. For example, low
			// = 2^64−1 plus 1 gives 0 < 1, so the high word grows by one.
			if ((ass += addend) < addend)
			{
				asr++;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빥(sg_뻓 addend)
		{
			ass = @sg_뻓.빚(asr, ass, addend.asr, addend.ass, out asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빏(ulong high, ulong low)
		{
			ass = @sg_뻓.빚(asr, ass, high, low, out asr);
		}

		/// <summary>
		/// Adds the low words and carries one into the high-word sum when the low sum wrapped. The
		/// high sum itself wraps silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 빚(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow, out ulong resultHigh)
		{
			leftLow += rightLow;
			resultHigh = leftHigh + rightHigh + ((leftLow < rightLow) ? 1uL : 0uL);
			return leftLow;
		}

		internal bool 빚(sg_뻓 addend)
		{
			// The carry is added to the local copy of addend.asr. The result is true when the
			// high-word sum comes out below that adjusted addend high word.
			ass += addend.ass;
			if (ass < addend.ass)
			{
				addend.asr++;
			}
			asr += addend.asr;
			return asr < addend.asr;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빏(ulong subtrahend)
		{
			// A borrow shows as the new low word exceeding the old low word, and it takes one from
			// the high word.
			ulong num = ass - subtrahend;
			asr -= (ulong)((num > ass) ? 1 : 0);
			ass = num;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 빏(sg_뻓 subtrahend)
		{
			ulong num = ass - subtrahend.ass;
			asr -= subtrahend.asr + ((num > ass) ? 1uL : 0uL);
			ass = num;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 비(ulong high, ulong low)
		{
			ass = @sg_뻓.빏(asr, ass, high, low, out asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 빏(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow, out ulong resultHigh)
		{
			ulong num = leftLow - rightLow;
			resultHigh = leftHigh - (rightHigh + ((num > leftLow) ? 1uL : 0uL));
			return num;
		}

		/// <summary>
		/// Reports true when the new high word is larger than the old one, which is how a borrow
		/// out of the top shows. The quotient estimator depends on this flag to spot a quotient
		/// guess that was too large.
		/// </summary>
		internal bool 비(sg_뻓 subtrahend)
		{
			ulong num = ass - subtrahend.ass;
			ulong num2 = asr - (subtrahend.asr + ((num > ass) ? 1uL : 0uL));
			bool result = num2 > asr;
			asr = num2;
			ass = num;
			return result;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 비(ulong multiplier)
		{
			ulong carry;
			ass = sg_뻈.비(ass, multiplier, out carry);
			asr = asr * multiplier + carry;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 븹(sg_뻓 multiplier)
		{
			ass = @sg_뻓.비(asr, ass, multiplier.asr, multiplier.ass, out asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 비(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow, out ulong resultHigh)
		{
			ulong low = sg_뻈.비(leftLow, rightLow, out var carry);
			resultHigh = leftLow * rightHigh + leftHigh * rightLow + carry;
			return low;
		}

		[SpecialName]
		internal int 뺑()
		{
			return 127 - 빰();
		}

		[SpecialName]
		internal int 뺆()
		{
			return @sg_뻓.븹(asr, ass);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static int 븹(ulong high, ulong low)
		{
			if (high == 0)
			{
				return sg_뻈.비(low);
			}
			int num = sg_뻈.빰(sg_뻈.빏(high) + 64);
			if (num + 1 < asx.Length && high >= asx[num + 1].asr && (high != asx[num + 1].asr || low >= asx[num + 1].ass))
			{
				return num + 1;
			}
			return num;
		}

		[SpecialName]
		internal int 빻()
		{
			return 뺆() + 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		internal int 빰()
		{
			if (asr == 0)
			{
				return sg_뻈.빚(ass) + 64;
			}
			return sg_뻈.빚(asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SpecialName]
		internal int 빥()
		{
			if (ass == 0)
			{
				return sg_뻈.빥(asr) + 64;
			}
			return sg_뻈.빥(ass);
		}

		internal static sg_뻓 븹(sg_뻓 dividend, ulong divisor, out ulong remainder)
		{
			dividend.븹(divisor, out remainder);
			return dividend;
		}

		internal static sg_뻓 비(sg_뻓 dividend, sg_뻓 divisor, out sg_뻓 remainder)
		{
			dividend.븹(divisor, out remainder);
			return dividend;
		}

		internal double 빚()
		{
			// Weights the high word by 2^64 and adds the low word. Each conversion and the sum can
			// round.
			return (double)asr * 1.8446744073709552E+19 + (double)ass;
		}

		internal static double 븹(ulong value)
		{
			// At or below 2^53−1 the value converts exactly. Above that, the low num−52 bits are
			// dropped before conversion, and the result is scaled back by sg_뻈.비 of the same
			// count, so rounding is by truncation.
			if (value > 9007199254740991L)
			{
				int num = sg_뻈.빏(value);
				value >>= num - 52;
				return (double)value * sg_뻈.비(num - 52);
			}
			return value;
		}

		internal double 빏()
		{
			// Uses the same truncate-and-scale approach. 비(exp − 52) supplies the shifted-down
			// word without changing the value.
			if (asr == 0)
			{
				return @sg_뻓.븹(ass);
			}
			int exp = sg_뻈.빏(asr) + 64;
			return this.비(exp - 52) * sg_뻈.비(exp - 52);
		}

		/// <summary>
		/// Turns a double quotient estimate into an integer quotient, removes quotient·divisor from
		/// remainder, and leaves any shortfall for the caller.
		/// </summary>
		private static void 븹(double estimate, out sg_뻓 quotient, ref sg_뻓 remainder, ref sg_뻓 divisor)
		{
			ulong num = sg_뻈.뻈(estimate);
			// Reads the IEEE 754 exponent field minus the bias of 1023 and the 52 fraction bits.
			// The significand below, with its implicit leading bit restored, is a 53-bit integer
			// worth significand·2^exp.
			int exp = ((int)(num >> 32) >> 20) - 1023 - 52;
			ulong num2 = (num | 0x10000000000000L) & 0x1FFFFFFFFFFFFFL;
			quotient.asr = 0uL;
			if (exp < 0)
			{
				quotient.ass = num2 >> -exp;
				// From exp −43 upward, the quotient's top bit is at position 9 or higher (at least
				// 512), and it is lowered by one before the check.
				if (exp >= -43)
				{
					quotient.ass--;
				}
				// If subtracting divisor·quotient borrowed, the guess was too high. The loop
				// lowers the guess and adds the divisor back until that addition carries, which
				// brings the remainder back to a non-negative value.
				if (remainder.비(뺑(divisor, quotient.ass)))
				{
					while (true)
					{
						quotient.ass--;
						if (remainder.빚(divisor))
						{
							break;
						}
					}
				}
				return;
			}
			sg_뻓 product, overflow;
			// For large quotients the significand is lowered by one on each pass and shifted back
			// up until the product no longer exceeds the remainder (a product past 128 bits counts
			// as exceeding it). The result can still be below the true quotient, so callers keep
			// dividing the remainder.
			do
			{
				quotient.asr = 0uL;
				quotient.ass = num2 = num2 - 1;
				quotient.빏(exp);
				// Forms the full 256-bit product. Any nonzero upper half means the guess is far
				// too large.
				@sg_뻓.븹(quotient, divisor, out overflow, out product);
			}
			while (overflow.뻞() || !빥(product, remainder));
			remainder.빏(product);
		}

		internal static bool 븹(double value, out sg_뻓 result)
		{
			// Values below 1.0 become zero. The flag is true for values in [0, 1) and false for
			// negatives and NaN.
			if (value >= 1.0)
			{
				ulong num = sg_뻈.뻈(value);
				int num2 = (int)(num >> 52) - 1023 - 52;
				ulong ass = (num | 0x10000000000000L) & 0x1FFFFFFFFFFFFFL;
				// Example: 10.0 has exponent field 1026, so num2 = −49; the significand 5·2^50
				// shifted right by 49 gives 10. A shift up to 75 fits, because 53 + 75 = 128 bits;
				// anything more saturates.
				if (num2 > 0)
				{
					if (num2 <= 75)
					{
						result.ass = ass;
						result.asr = 0uL;
						result = @sg_뻓.비(result, num2);
						return true;
					}
					result = asv;
					return false;
				}
				result.ass = ass >> -num2;
				result.asr = 0uL;
				return true;
			}
			result = default(sg_뻓);
			return value >= 0.0;
		}

		/// <summary>
		/// Removes trailing decimal zeros while raising exponent once per zero. Once the high word
		/// is empty, the rest is handed to sg_뻈.븹.
		/// </summary>
		internal void 븹(ref int exponent)
		{
			while (true)
			{
				if (asr == 0)
				{
					ass = sg_뻈.븹(ass, ref exponent);
					break;
				}
				// An odd value can't be divisible by 10, so the loop stops without dividing.
				if ((1uL & ass) != 0)
				{
					break;
				}
				// Divides a copy so the value stays unchanged when the remainder isn't zero.
				// Example: high 10, low 0 becomes high 1 with exponent +1; then 2^64 leaves
				// remainder 6, so the loop stops.
				sg_뻓 result = this;
				result.븹(10uL, out var remainder);
				if (remainder != 0)
				{
					break;
				}
				this = result;
				exponent++;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 븹(sg_뻓 value, ulong multiplier, out sg_뻓 high, out sg_뻓 low)
		{
			high.asr = 0uL;
			low.ass = @sg_뻓.븹(value.asr, value.ass, multiplier, out high.ass, out low.asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 븹(ulong high, ulong low, ulong multiplier, out ulong top, out ulong middle)
		{
			ulong lowHigh;
			ulong num = sg_뻈.비(low, multiplier, out lowHigh);
			ulong highLow = sg_뻈.비(high, multiplier, out var highHigh);
			ulong num2 = sg_뻈.븹(ref lowHigh, highLow);
			middle = lowHigh;
			num2 = sg_뻈.븹(ref highHigh, num2);
			top = highHigh + num2;
			return num;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 븹(sg_뻓 left, sg_뻓 right, out sg_뻓 result)
		{
			result.ass = @sg_뻓.븹(left.asr, left.ass, right.asr, right.ass, out result.asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 븹(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow, out ulong resultHigh)
		{
			ulong num = sg_뻈.비(leftLow, rightLow);
			ulong crossLow = sg_뻈.비(leftLow, rightHigh, out var crossHigh);
			ulong num2 = sg_뻈.븹(ref num, crossLow);
			ulong otherCrossLow = sg_뻈.비(leftHigh, rightLow, out var otherCrossHigh);
			sg_뻈.븹(ref num, otherCrossLow, ref num2);
			num2 = sg_뻈.븹(ref crossHigh, num2);
			sg_뻈.븹(ref crossHigh, otherCrossHigh, ref num2);
			ulong topLow = sg_뻈.비(leftHigh, rightHigh, out var topHigh);
			sg_뻈.븹(ref crossHigh, topLow, ref num2);
			resultHigh = topHigh + num2;
			return crossHigh;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 븹(sg_뻓 left, sg_뻓 right, out sg_뻓 high, out sg_뻓 low)
		{
			low.ass = @sg_뻓.비(left.asr, left.ass, right.asr, right.ass, out high.asr, out high.ass, out low.asr);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 비(ulong leftHigh, ulong leftLow, ulong rightHigh, ulong rightLow, out ulong topHigh, out ulong topLow, out ulong bottomHigh)
		{
			ulong lowHigh;
			ulong result = sg_뻈.비(leftLow, rightLow, out lowHigh);
			ulong crossLow = sg_뻈.비(leftLow, rightHigh, out var crossHigh);
			ulong num = sg_뻈.븹(ref lowHigh, crossLow);
			ulong otherCrossLow = sg_뻈.비(leftHigh, rightLow, out var otherCrossHigh);
			sg_뻈.븹(ref lowHigh, otherCrossLow, ref num);
			bottomHigh = lowHigh;
			num = sg_뻈.븹(ref crossHigh, num);
			sg_뻈.븹(ref crossHigh, otherCrossHigh, ref num);
			ulong highLow = sg_뻈.비(leftHigh, rightHigh, out var highHigh);
			sg_뻈.븹(ref crossHigh, highLow, ref num);
			topLow = crossHigh;
			topHigh = highHigh + num;
			return result;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static ulong 븹(ulong high, ulong middle, ulong low, ulong multiplier, out ulong resultTop, out ulong resultUpper, out ulong resultLower)
		{
			ulong lowHigh;
			ulong result = sg_뻈.비(low, multiplier, out lowHigh);
			ulong middleLow = sg_뻈.비(middle, multiplier, out var middleHigh);
			sg_뻈.븹(ref lowHigh, middleLow, ref middleHigh);
			ulong highLow = sg_뻈.비(high, multiplier, out var highHigh);
			sg_뻈.븹(ref middleHigh, highLow, ref highHigh);
			resultLower = lowHigh;
			resultUpper = middleHigh;
			resultTop = highHigh;
			return result;
		}

		/// <summary>
		/// Divides in place and returns the remainder through the out parameter. A divisor of 0
		/// throws, and 1 and 2 take shortcuts.
		/// </summary>
		internal void 븹(ulong divisor, out ulong remainder)
		{
			switch (divisor)
			{
			case 0uL:
				throw new DivideByZeroException();
			case 1uL:
				remainder = 0uL;
				return;
			// Example: 7 gives remainder 1 and becomes 3 after the one-bit right shift.
			case 2uL:
				remainder = 1uL & ass;
				븹();
				return;
			}
			if (asr == 0)
			{
				ass = sg_뻈.빏(ass, divisor, out remainder);
				return;
			}
			sg_뻓 rest = this;
			sg_뻓 divisorValue = @sg_뻓.뺆(divisor);
			double num = @sg_뻓.븹(divisor);
			// A double holds only 53 bits, so the first estimate can fall short. While the
			// remainder still has a high word, further estimates add partial quotients.
			@sg_뻓.븹(빏() / num, out this, ref rest, ref divisorValue);
			while (rest.asr != 0)
			{
				@sg_뻓.븹(rest.빏() / num, out var partial, ref rest, ref divisorValue);
				this.빥(partial);
			}
			remainder = rest.ass;
			// Once the remainder fits in 64 bits, one exact 64-bit division finishes the job, and
			// its quotient is added in.
			if (remainder >= divisor)
			{
				빚(sg_뻈.빏(remainder, divisor, out remainder));
			}
		}

		internal void 븹(sg_뻓 divisor, out sg_뻓 remainder)
		{
			// A divisor that fits in 64 bits takes the path above, and its remainder's high word
			// is set to zero.
			if (divisor.asr == 0)
			{
				remainder.asr = 0uL;
				븹(divisor.ass, out remainder.ass);
				return;
			}
			remainder = this;
			// A dividend smaller than the divisor gives quotient zero and keeps the whole value as
			// the remainder.
			if (빰(this, divisor))
			{
				this = default(sg_뻓);
				return;
			}
			double num = divisor.빏();
			@sg_뻓.븹(빏() / num, out this, ref remainder, ref divisor);
			// After a second estimate, the remainder can still be at least the divisor. Repeated
			// subtraction finishes, adding one to the quotient for each pass.
			if (비(remainder, divisor))
			{
				@sg_뻓.븹(remainder.빏() / num, out var partial, ref remainder, ref divisor);
				this.빥(partial);
				while (비(remainder, divisor))
				{
					remainder.빏(divisor);
					this.뺽();
				}
			}
		}

		internal void 빏(int shift)
		{
			// A count of zero must skip the shift. C# masks a ulong shift count to 6 bits, so ass
			// >> 64 would be ass and would OR the whole low word into the high word.
			if (shift != 0)
			{
				if (shift < 64)
				{
					asr = (asr << shift) | (ass >> 64 - shift);
					ass <<= shift;
				}
				else if (shift < 128)
				{
					asr = ass << shift - 64;
					ass = 0uL;
				}
				else
				{
					asr = (ass = 0uL);
				}
			}
		}

		/// <summary>
		/// Returns the low word of the value shifted right by shift and leaves the value unchanged.
		/// The same zero-count guard applies.
		/// </summary>
		internal ulong 비(int shift)
		{
			ulong result = ass;
			if (shift != 0)
			{
				if (shift < 64)
				{
					result = (result >> shift) | (asr << 64 - shift);
				}
				else if (shift < 128)
				{
					result = asr >> shift - 64;
				}
				else
				{
					result = 0uL;
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 븹(int shift)
		{
			@sg_뻓.븹(ref asr, ref ass, shift);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 븹(ref ulong high, ref ulong low, int shift)
		{
			if (shift != 0)
			{
				if (shift < 64)
				{
					low = (low >> shift) | (high << 64 - shift);
					high >>= shift;
				}
				else if (shift < 128)
				{
					low = high >> shift - 64;
					high = 0uL;
				}
				else
				{
					low = (high = 0uL);
				}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 비()
		{
			@sg_뻓.비(ref asr, ref ass);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 비(ref ulong high, ref ulong low)
		{
			high = (high << 1) | (low >> 63);
			low <<= 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void 븹()
		{
			@sg_뻓.븹(ref asr, ref ass);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static void 븹(ref ulong high, ref ulong low)
		{
			low = (low >> 1) | (high << 63);
			high >>= 1;
		}
	}
}
