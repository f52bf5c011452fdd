/*
 * Arbitrary-size unsigned integer arithmetic in a struct that holds its value either inline in one
 * 64-bit field or as an array of 64-bit words, least significant first. Every arithmetic routine
 * changes the struct in place and takes a copy flag. Copying the struct copies only the array
 * reference, so a true flag makes the routine build its own array before writing, and the
 * operators always pass true so the caller's operands stay untouched. Multiplication and shifts
 * size their result from bit indices, while general division estimates the quotient with
 * double-double reciprocals and corrects it against the remainder. Powers of ten and of five are
 * cached in static tables grown under locks, and a nested per-thread precision context derives
 * digit limits from those powers.
 */
using System;
using System.Diagnostics;
using System.Numerics;

namespace SpreadsheetGear
{
	/// <summary>
	/// With _words null the value is _valueOrLength itself; otherwise the array holds it and
	/// _valueOrLength counts the words in use, which may be fewer than the array holds. Comparisons
	/// and the fits checks treat a longer used count as a larger value, so array forms are expected
	/// to carry no zero words above the top used one.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay}")]
	internal struct UnsignedBigInteger : IComparable<UnsignedBigInteger>
	{
		/// <summary>
		/// Holds the whole value when no array is attached and the used word count when one is, so
		/// every write here has to match the current state of _words.
		/// </summary>
		private ulong _valueOrLength;

		/// <summary>
		/// Null for the inline form. After a struct assignment several values may point at the same
		/// array, which is why writers check the copy flag before changing it in place.
		/// </summary>
		private ulong[] _words;

		/// <summary>
		/// (1ul << 42) - 1.
		/// </summary>
		private const ulong LowBitsMask = 4398046511103ul;

		/// <summary>
		/// 1ul << 41.
		/// </summary>
		private const ulong RoundingBit = 2199023255552ul;

		private const int ExtraBits = 11;

		/// <summary>
		/// Word 0 of the array form, or the inline value; the explicit integer conversions and
		/// ToUInt64 return only this, dropping every higher word.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal ulong LowWord()
		{
			if (_words != null)
			{
				return _words[0];
			}
			return _valueOrLength;
		}

		/// <summary>
		/// Binary exponentiation: power starts as the original value and is squared once per
		/// exponent bit, and each set bit multiplies the running result by it, so the result is the
		/// original value raised to exponent + 1. Example with value x and exponent 3: bit 0 gives
		/// x·x = x^2 and power becomes x^2, then bit 1 gives x^2·x^2 = x^4 = x·x^3. Exponent zero
		/// leaves the value unchanged.
		/// </summary>
		internal void MultiplyBySelfPower(int exponent, bool copy)
		{
			if (exponent != 0)
			{
				// power begins sharing this value's array, so its first squaring passes copy true
				// to leave that array alone; later squarings work on the array power got then.
				UnsignedBigInteger power = this;
				bool copyPower = true;
				while (exponent != 0)
				{
					if ((exponent & 1) != 0)
					{
						this.Multiply(power, copy);
						// copy is cleared after the first product, treating this value's array as
						// its own from then on.
						copy = false;
					}
					// Stopping here skips a final squaring whose result would never be used.
					if ((exponent = exponent >> 1) == 0)
					{
						break;
					}
					power.Multiply(power, copyPower);
					copyPower = false;
				}
			}
		}

		/// <summary>
		/// Multiplies by 5^exponent in two parts: the low six bits (0 to 63) pick one precomputed
		/// factor from the ulong table, the UInt128 table or LargePowersOfFive, searched in that
		/// order by index, and the remaining bits select cached repeated squares. Example: exponent
		/// 200 splits into 200 &amp; 63 = 8 for a table factor and 200 &gt;&gt; 6 = 3, whose bits 0
		/// and 1 multiply by squares 0 and 1.
		/// </summary>
		internal void MultiplyByPowerOfFive(int exponent, bool copy)
		{
			int lowBits = exponent & 63;
			if (lowBits < MathHelper.PowersOfFive.Length)
			{
				// Index zero would mean a factor of one, so nothing is multiplied.
				if (lowBits != 0)
				{
					this.Multiply(MathHelper.PowersOfFive[lowBits], copy);
					copy = false;
				}
			}
			else if (lowBits < MathHelper.PowersOfFive.Length + UInt128.PowersOfFive.Length)
			{
				// Indices past the first table continue into the second, offset by the first
				// table's length.
				ref UInt128 factor = ref UInt128.PowersOfFive[lowBits - MathHelper.PowersOfFive.Length];
				this.Multiply(factor.High, factor.Low, copy);
				copy = false;
			}
			else
			{
				// Indices beyond both tables go to LargePowersOfFive with both lengths subtracted,
				// so the three tables together must cover every value from 0 to 63.
				ref UnsignedBigInteger factor = ref LargePowersOfFive[lowBits - MathHelper.PowersOfFive.Length - UInt128.PowersOfFive.Length];
				this.Multiply(factor, copy);
				copy = false;
			}
			// For the product to come out as 5^exponent, entry k of _powerOfFiveSquares must be
			// five to the power 64·2^k, and bit k of the high part multiplies by it.
			exponent >>= 6;
			if (exponent != 0)
			{
				// One square per bit up to the highest set bit of the high part; for example a
				// high part of 5 (binary 101) needs three entries.
				int count = MathHelper.HighestBitIndex(exponent) + 1;
				UnsignedBigInteger[] squares;
				int index;
				// The shared square list is grown only inside this lock, so two threads cannot
				// extend it at once; the items are read into a local array so the multiplication
				// loop below runs without holding the lock.
				lock (_powerOfFiveSquares)
				{
					if (count > _powerOfFiveSquares.Count())
					{
						_powerOfFiveSquares.EnsureCapacity(count);
						UnsignedBigInteger square;
						// Growth continues from the last cached square by squaring it; an empty
						// list starts from the last large table entry times five, which has to be
						// 5^64 for the rule above to hold.
						if (_powerOfFiveSquares.Count() != 0)
						{
							square = _powerOfFiveSquares[_powerOfFiveSquares.Count() - 1];
							square.Multiply(square, true);
						}
						else
						{
							square = LargePowersOfFive[LargePowersOfFive.Length - 1];
							square.Multiply(5ul, true);
						}
						while (true)
						{
							_powerOfFiveSquares.Add(square);
							if (count <= _powerOfFiveSquares.Count())
							{
								break;
							}
							// Each stored square shares its array with the list entry just added,
							// so the next squaring passes copy true to leave the stored one
							// untouched.
							square.Multiply(square, true);
						}
					}
					// The snapshot is taken while the lock is held; the loop below reads only
					// indices up to count - 1, all filled by this point.
					squares = _powerOfFiveSquares.GetItems();
				}
				index = 0;
				// Each set bit k of the high part multiplies by squares[k]; the cached squares
				// only appear as the factor and are not written.
				while (exponent != 0)
				{
					if ((exponent & 1) != 0)
					{
						this.Multiply(squares[index], false);
					}
					if ((exponent = exponent >> 1) == 0)
					{
						break;
					}
					index++;
				}
			}
		}

		/// <summary>
		/// Top used word, or the inline value; LeadingZeroCount reads it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal ulong HighWord()
		{
			if (_words != null)
			{
				return _words[_valueOrLength - 1];
			}
			return _valueOrLength;
		}

		/// <summary>
		/// In the inline form every index returns the single value, so callers must bound the index
		/// by UsedWords themselves.
		/// </summary>
		internal ulong this[uint index]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				if (_words != null)
				{
					return _words[index];
				}
				return _valueOrLength;
			}
		}

		/// <summary>
		/// Returns the raw field, which is a word count only while an array is attached; for inline
		/// values it is the value itself.
		/// </summary>
		internal uint WordCount()
		{
			return (uint)_valueOrLength;
		}

		/// <summary>
		/// Changes only the count; the caller must already have filled that many words.
		/// </summary>
		internal void SetWordCount(uint count)
		{
			_valueOrLength = count;
		}

		internal ulong[] Words()
		{
			return _words;
		}

		/// <summary>
		/// Like WordCount, meaningful only in the array form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal uint Length()
		{
			return (uint)_valueOrLength;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal void SetLength(uint length)
		{
			_valueOrLength = length;
		}

		/// <summary>
		/// Gives 1 for inline values, so it is the count to use when the form is not known.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal uint UsedWords()
		{
			if (_words != null)
			{
				return (uint)_valueOrLength;
			}
			return 1u;
		}

		/// <summary>
		/// Prints base ten in chunks of up to 18 digits, most significant first: each round divides
		/// by 10^(digits - 18) so the quotient is the top chunk and the remainder carries the rest.
		/// Example for a 40-digit value: divide by 10^22 for the first 18 digits, then by 10^4 for
		/// the next 18, then print the last 4.
		/// </summary>
		public override string ToString()
		{
			if (_words == null)
			{
				return _valueOrLength.ToString();
			}
			// An array holding one word prints as that word.
			if (_valueOrLength < 2)
			{
				return _words[0].ToString();
			}
			int digits = this.Log10() + 1;
			var builder = new System.Text.StringBuilder(digits);
			var remainder = default(UnsignedBigInteger);
			// The quotient works on a cloned array so the value being printed is not divided in
			// place; buffer keeps that array for reuse each round.
			var quotient = this.Clone();
			var buffer = quotient._words;
			while (true)
			{
				if (digits > 18)
				{
					quotient.DivRem(PowerOfTen(digits - 18), out remainder, false);
				}
				ulong chunk = quotient.ToUInt64();
				// Every chunk after the first must fill its full width, so a chunk below 10^17
				// (fewer than 18 digits) gets leading zeros up to the digits still expected,
				// capped at 18.
				if (builder.Length != 0 && chunk < 100000000000000000ul)
				{
					int chunkDigits = MathHelper.Log10(chunk) + 1;
					var expectedDigits = System.Math.Min(digits, 18);
					if (expectedDigits > chunkDigits)
					{
						builder.Append('0', expectedDigits - chunkDigits);
					}
				}
				// A zero chunk is not appended as a number; it shows up only through the padding
				// above.
				if (chunk != 0ul)
				{
					builder.Append(chunk);
				}
				if (digits <= 18)
				{
					break;
				}
				digits -= 18;
				// DivRem with copy false may have replaced or dropped the quotient's array, so the
				// saved buffer is restored before the remainder is copied in as the next dividend.
				quotient._words = buffer;
				if (remainder._words != null)
				{
					ArrayHelper<ulong>.Copy(remainder._words, buffer, (int)(quotient._valueOrLength = remainder._valueOrLength));
				}
				else
				{
					// An inline remainder is stored as a one-word array value so the next DivRem
					// still works on the buffer.
					quotient._valueOrLength = 1;
					quotient._words[0] = remainder._valueOrLength;
				}
			}
			return builder.ToString();
		}

		internal string DebuggerDisplay
		{
			get
			{
				return DebugFormatter<UnsignedBigInteger>.Format(this, 0, false);
			}
		}

		/// <summary>
		/// Builds a value from a word array: a length below 2 collapses to the inline form holding
		/// words[0], and copy false adopts the caller's array instead of copying it. When words is
		/// null the length argument itself becomes the inline value.
		/// </summary>
		internal UnsignedBigInteger(ulong[] words, ulong length, bool copy = true)
		{
			_valueOrLength = length;
			_words = null;
			if (words != null)
			{
				if (length < 2)
				{
					_valueOrLength = words[0];
					return;
				}
				_valueOrLength = length;
				if (copy)
				{
					_words = new ulong[length];
					ArrayHelper<ulong>.Copy(words, _words, (int)length);
					return;
				}
				_words = words;
			}
		}

		/// <summary>
		/// Allocates an array of capacity words, copies length of them and keeps the count at
		/// length. With no array and capacity above one, length is treated as a value and placed in
		/// word 0 with a count of one, which CopyWithCapacity relies on for inline values.
		/// </summary>
		internal UnsignedBigInteger(ulong[] words, ulong length, uint capacity)
		{
			_valueOrLength = length;
			_words = null;
			if (words != null)
			{
				if (length < 2 && capacity < 2)
				{
					_valueOrLength = words[0];
					return;
				}
				_words = new ulong[capacity];
				ArrayHelper<ulong>.Copy(words, _words, (int)length);
				return;
			}
			if (capacity > 1)
			{
				_words = new ulong[capacity];
				_words[0] = length;
				_valueOrLength = 1;
			}
		}

		/// <summary>
		/// Gives this value a private copy of its used words; a count below 2 turns it back into
		/// the inline form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal void MakeUnique()
		{
			if (_words != null)
				this = new UnsignedBigInteger(_words, _valueOrLength, true);
		}

		/// <summary>
		/// Replaces the array with a zeroed one of exactly count words unless the current one
		/// already has that length; the count field is left as it was.
		/// </summary>
		internal void AllocateWords(int count)
		{
			if (_words == null || _words.Length != count)
			{
				_words = new ulong[count];
			}
		}

		/// <summary>
		/// Writes a 128-bit value into the existing array, which must already hold at least two
		/// words; the count becomes 1 or 2.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal void SetWords(UInt128 value)
		{
			var words = _words;
			words[0] = value.Low;
			if (value.High != 0)
			{
				words[1] = value.High;
				_valueOrLength = 2;
			}
			else
				_valueOrLength = 1;
		}

		/// <summary>
		/// Moves the value into a fresh array of capacity words and sets the count to capacity, so
		/// words above the old top read as zero until the caller fills them. Inline values with
		/// capacity 1 or less stay inline.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private void CopyWithCapacity(uint capacity)
		{
			if (_words != null || capacity > 1)
			{
				this = new UnsignedBigInteger(_words, _valueOrLength, capacity);
				_valueOrLength = capacity;
			}
		}

		/// <summary>
		/// Any array form with more than one used word counts as larger, relying on the count
		/// having no zero top words.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal int CompareTo(ulong other)
		{
			if (_words == null)
				return _valueOrLength >= other ? (_valueOrLength > other ? 1 : 0) : -1;
			else if (_valueOrLength == 1)
				return _words[0] >= other ? (_words[0] > other ? 1 : 0) : -1;
			else
				return 1;
		}

		/// <summary>
		/// Counts of 1 and 2 compare word by word from the top and anything longer is larger.
		/// Example: a two-word value whose top word is 5 against a UInt128 whose High is 5 is
		/// decided by the low words.
		/// </summary>
		internal int CompareTo(UInt128 other)
		{
			if (_words == null)
				return other.High == 0 ? (_valueOrLength <= other.Low ? (_valueOrLength >= other.Low ? 0 : -1) : 1) : -1;
			switch (Length())
			{
				case 1:
					return other.High == 0 ? (_words[0] <= other.Low ? (_words[0] >= other.Low ? 0 : -1) : 1) : -1;
				case 2:
					if (_words[1] <= other.High)
						return _words[1] >= other.High ? (_words[0] <= other.Low ? (_words[0] >= other.Low ? 0 : -1) : 1) : -1;
					// Reached when the top word exceeds other.High, so the value is larger.
					break;
			}
			return 1;
		}

		/// <summary>
		/// The new value has its own copy of the used words, so in-place changes to either no
		/// longer affect the other.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal UnsignedBigInteger Clone()
		{
			return new UnsignedBigInteger(_words, _valueOrLength, true);
		}

		[Conditional("DEBUG")]
		internal void Validate()
		{
		}

		/// <summary>
		/// Values whose high half is zero stay inline; others get a two-word array.
		/// </summary>
		internal UnsignedBigInteger(UInt128 value)
		{
			if (value.High == 0)
			{
				_valueOrLength = value.Low;
				_words = null;
				return;
			}
			var words = (_words = new ulong[2]);
			words[0] = value.Low;
			words[1] = value.High;
			_valueOrLength = 2;
		}

		/// <summary>
		/// A non-zero carry adds a third word: 1 when carry is 1, otherwise -1 converted to ulong.
		/// Add(UInt128) passes the carry out of a 128-bit sum here.
		/// </summary>
		internal UnsignedBigInteger(UInt128 value, int carry)
		{
			if (carry != 0)
			{
				var words = (_words = new ulong[3]);
				words[0] = value.Low;
				words[1] = value.High;
				words[2] = (ulong)(carry == 1 ? 1 : -1);
				_valueOrLength = 3;
			}
			else if (value.High == 0)
			{
				_valueOrLength = value.Low;
				_words = null;
			}
			else
			{
				var words = (_words = new ulong[2]);
				words[0] = value.Low;
				words[1] = value.High;
				_valueOrLength = 2;
			}
		}

		/// <summary>
		/// Keeps only the integer part of the double; FromDouble decides how fractional and
		/// negative inputs end up.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal UnsignedBigInteger(double value)
		{
			FromDouble(value, out this);
		}

		public static implicit operator UnsignedBigInteger(ulong value)
		{
			return new UnsignedBigInteger(value);
		}

		public static implicit operator UnsignedBigInteger(uint value)
		{
			return new UnsignedBigInteger(value);
		}

		public static explicit operator UnsignedBigInteger(double value)
		{
			return new UnsignedBigInteger(value);
		}

		public static explicit operator UnsignedBigInteger(UInt128 value)
		{
			return new UnsignedBigInteger(value);
		}

		/// <summary>
		/// Truncates to the low 128 bits.
		/// </summary>
		public static explicit operator UInt128(UnsignedBigInteger value)
		{
			return value.ToUInt128();
		}

		/// <summary>
		/// These narrowing conversions read only the low word, so any higher words are lost, and
		/// the int and uint forms keep only the low bits of that word.
		/// </summary>
		public static explicit operator ulong(UnsignedBigInteger value)
		{
			return value.LowWord();
		}

		public static explicit operator long(UnsignedBigInteger value)
		{
			return (long)value.LowWord();
		}

		public static explicit operator uint(UnsignedBigInteger value)
		{
			return (uint)value.LowWord();
		}

		public static explicit operator int(UnsignedBigInteger value)
		{
			return (int)value.LowWord();
		}

		public static explicit operator double(UnsignedBigInteger value)
		{
			return value.ToDouble();
		}

		/// <summary>
		/// Converts the current integer to a 128-bit value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal UInt128 ToUInt128()
		{
			UInt128 result;
			this.ToUInt128(out result);
			return result;
		}

		/// <summary>
		/// Converts the current integer to a 128-bit value.
		/// </summary>
		/// <param name="result">The low 128 bits.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal void ToUInt128(out UInt128 result)
		{
			var words = _words;
			if (words == null)
			{
				result.Low = _valueOrLength;
				result.High = 0;
			}
			else
			{
				result.Low = words[0];
				// A one-word array has no word 1, so High is zero.
				result.High = _valueOrLength > 1 ? words[1] : 0;
			}
		}

		internal ulong ToUInt64()
		{
			return LowWord();
		}

		/// <summary>
		/// Packs four words, low to high, choosing the count from the highest non-zero one so no
		/// zero top word is kept. Example: zero high and non-zero low.High give two words; a value
		/// with only low.Low set stays inline.
		/// </summary>
		internal UnsignedBigInteger(UInt128 high, UInt128 low)
		{
			int length = high.High != 0 ? 4 :
											high.Low != 0 ? 3 :
											low.High != 0 ? 2 : 1;
			if (length == 1)
			{
				_valueOrLength = low.Low;
				_words = null;
			}
			else
			{
				_valueOrLength = (ulong)length;
				var words = new ulong[length];
				(_words = words)[0] = low.Low;
				words[1] = low.High;
				if (words.Length > 2)
				{
					words[2] = high.Low;
					if (words.Length > 3)
						words[3] = high.High;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal UnsignedBigInteger(uint value)
		{
			_valueOrLength = value;
			_words = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal UnsignedBigInteger(ulong value)
		{
			_valueOrLength = value;
			_words = null;
		}

		/// <summary>
		/// Return sign of the current value.
		/// </summary>
		internal RENNOTIA.NumberState Sign()
		{
			if (!IsPositive())
			{
				return RENNOTIA.NumberState.Zero;
			}
			return RENNOTIA.NumberState.PositiveNumber;
		}

		/// <summary>
		/// Whether integer equals zero.
		/// </summary>
		internal bool IsZero()
		{
			return IsZeroCore();
		}

		/// <summary>
		/// Whether integer equals zero.
		/// </summary>
		private bool IsZeroCore()
		{
			// The array form is zero only as a single used word equal to 0; a longer count counts
			// as non-zero without its words being read.
			if (_words != null)
			{
				return _valueOrLength == 1 && _words[0] == 0UL;
			}
			return _valueOrLength == 0UL;
		}

		/// <summary>
		/// Whether integer is greater than zero.
		/// </summary>
		internal bool IsPositive()
		{
			return this.IsPositiveCore();
		}

		/// <summary>
		/// Whether integer is greater than zero.
		/// </summary>
		private bool IsPositiveCore()
		{
			if (_words != null)
			{
				return _valueOrLength != 1 || _words[0] != 0UL;
			}
			return _valueOrLength != 0UL;
		}

		/// <summary>
		/// Whether integer is an odd number.
		/// </summary>
		internal bool IsOdd()
		{
			// Parity depends only on the low word.
			return (LowWord() & 1UL) != 0;
		}

		/// <summary>
		/// The sign reported by FromBigInteger is dropped here, so a negative input becomes its
		/// absolute value.
		/// </summary>
		internal UnsignedBigInteger(System.Numerics.BigInteger value)
		{
			FromBigInteger(value, out this);
		}

		/// <summary>
		/// Stores the absolute value and returns whether the input was not negative. Large values
		/// go through the little-endian two's complement bytes of BigInteger.ToByteArray: trailing
		/// zero bytes, such as the sign byte of a positive number, are trimmed and the rest packed
		/// eight per word.
		/// </summary>
		internal static bool FromBigInteger(System.Numerics.BigInteger value, out UnsignedBigInteger result)
		{
			bool isNonNegative = value.Sign >= 0;
			if (!isNonNegative)
				value = System.Numerics.BigInteger.Negate(value);
			if (value <= ulong.MaxValue)
			{
				result._valueOrLength = (ulong)value;
				result._words = null;
			}
			else
			{
				var bytes = value.ToByteArray();
				int byteCount = bytes.Length;
				// The trimmed byte count sets the word count; for example 9 significant bytes give
				// (9 + 7) / 8 = 2 words.
				for (; byteCount > 1 && bytes[byteCount - 1] == 0; byteCount--)
				{
				}
				var words = new ulong[(byteCount + 7) / 8];
				for (int index = 0; index < words.Length; index++)
				{
					ulong word;
					int offset = index * 8;
					// A full 8-byte group converts directly; the last partial group is assembled
					// byte by byte, and any bytes past byteCount are zero.
					if (offset + 8 <= bytes.Length)
						word = System.BitConverter.ToUInt64(bytes, offset);
					else
					{
						word = bytes[offset];
						for (int shift = 1; offset + shift < bytes.Length; shift++)
							word |= (ulong)(bytes[offset + shift]) << (shift * 8);
					}
					words[index] = word;
				}
				result._valueOrLength = (ulong)words.Length;
				result._words = words;
			}
			return isNonNegative;
		}

		public static implicit operator UnsignedBigInteger(System.Numerics.BigInteger value)
		{
			return new UnsignedBigInteger(value);
		}

		/// <summary>
		/// Multi-word values go through ToByteArray, which adds a zero byte when needed so
		/// BigInteger reads them as positive.
		/// </summary>
		public static implicit operator System.Numerics.BigInteger(UnsignedBigInteger value)
		{
			var words = value._words;
			if (words == null)
				return new System.Numerics.BigInteger(value._valueOrLength);
			if (value._valueOrLength == 1)
				return new System.Numerics.BigInteger(words[0]);
			return new System.Numerics.BigInteger(value.ToByteArray());
		}

		/// <summary>
		/// Little-endian bytes sized for BigInteger: the bit count rounded up to bytes, plus one
		/// zero byte when the top bit ends a byte, because BigInteger would otherwise read that bit
		/// as the sign. Example: 2^71 has 72 bits, so 9 data bytes plus a sign byte make 10.
		/// </summary>
		internal byte[] ToByteArray()
		{
			int bitCount = this.HighestBitIndex() + 1;
			int signByte = ((bitCount & 7) == 0) ? 1 : 0;
			byte[] bytes = new byte[(bitCount + 7) / 8 + signByte];

			ulong word = LowWord();
			int index = 0;
			while (true)
			{
				bytes[index] = (byte)word;
				if (index == bytes.Length - 1 - signByte)
					break;
				index++;
				// Every eighth byte loads the next word, and in between the current word shifts
				// down by one byte; an inline value has at most 8 data bytes, so it never reaches
				// the array load.
				word = (index & 7) != 0 ? word >> 8 : _words[index >> 3];
			}
			return bytes;
		}

		public static UnsignedBigInteger operator |(UnsignedBigInteger left, UInt128 right)
		{
			// The struct parameter is a copy sharing the caller's array, so copy true keeps the
			// caller's value intact; the other operators follow the same pattern.
			left.Or(right, true);
			return left;
		}

		public static UnsignedBigInteger operator |(UInt128 left, UnsignedBigInteger right)
		{
			right.Or(left, true);
			return right;
		}

		public static UnsignedBigInteger operator |(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			left.Or(right, true);
			return left;
		}

		public static UnsignedBigInteger operator &(UnsignedBigInteger left, UInt128 right)
		{
			left.And(right, true);
			return left;
		}

		public static UnsignedBigInteger operator &(UInt128 left, UnsignedBigInteger right)
		{
			right.And(left, true);
			return right;
		}

		public static UnsignedBigInteger operator &(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			left.And(right, true);
			return left;
		}

		public static UnsignedBigInteger operator ++(UnsignedBigInteger value)
		{
			value.Increment(true);
			return value;
		}

		/// <summary>
		/// Increments current unsigned number.
		/// </summary>
		internal void Increment(bool copy = true)
		{
			this.Add(1ul, copy);
		}

		public static UnsignedBigInteger operator --(UnsignedBigInteger value)
		{
			value.Decrement(true);
			return value;
		}

		/// <summary>
		/// Decrements current unsigned number.
		/// </summary>
		internal void Decrement(bool copy)
		{
			this.Subtract(1ul, copy);
		}

		public static UnsignedBigInteger operator +(UnsignedBigInteger left, ulong right)
		{
			left.Add(right, true);
			return left;
		}

		public static UnsignedBigInteger operator +(ulong left, UnsignedBigInteger right)
		{
			right.Add(left, true);
			return right;
		}

		public static UnsignedBigInteger operator +(UnsignedBigInteger left, UInt128 right)
		{
			left.Add(right, true);
			return left;
		}

		public static UnsignedBigInteger operator +(UInt128 left, UnsignedBigInteger right)
		{
			right.Add(left, true);
			return right;
		}

		public static UnsignedBigInteger operator +(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			left.Add(right, true);
			return left;
		}

		public static UnsignedBigInteger operator -(UnsignedBigInteger left, ulong right)
		{
			left.Subtract(right, true);
			return left;
		}

		public static UnsignedBigInteger operator -(UnsignedBigInteger left, UInt128 right)
		{
			left.Subtract(right, true);
			return left;
		}

		public static UnsignedBigInteger operator -(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			left.Subtract(right, true);
			return left;
		}

		public static UnsignedBigInteger operator *(UnsignedBigInteger left, ulong right)
		{
			left.Multiply(right, true);
			return left;
		}

		public static UnsignedBigInteger operator *(ulong left, UnsignedBigInteger right)
		{
			right.Multiply(left, true);
			return right;
		}

		public static UnsignedBigInteger operator *(UnsignedBigInteger left, UInt128 right)
		{
			left.Multiply(right, true);
			return left;
		}

		public static UnsignedBigInteger operator *(UInt128 left, UnsignedBigInteger right)
		{
			right.Multiply(left, true);
			return right;
		}

		public static UnsignedBigInteger operator *(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			left.Multiply(right, true);
			return left;
		}

		public static ulong operator %(UnsignedBigInteger left, ulong right)
		{
			// The modulo operators return only the remainder and the division operators only the
			// quotient, both from the same DivRem call.
			ulong remainder;
			left.DivRem(right, out remainder, true);
			return remainder;
		}

		public static UInt128 operator %(UnsignedBigInteger left, UInt128 right)
		{
			UInt128 remainder;
			left.DivRem(right, out remainder, true);
			return remainder;
		}

		public static UnsignedBigInteger operator %(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			UnsignedBigInteger remainder;
			left.DivRem(right, out remainder, true);
			return remainder;
		}

		public static UnsignedBigInteger operator /(UnsignedBigInteger left, ulong right)
		{
			ulong remainder;
			left.DivRem(right, out remainder, true);
			return left;
		}

		public static UnsignedBigInteger operator /(UnsignedBigInteger left, UInt128 right)
		{
			UInt128 remainder;
			left.DivRem(right, out remainder, true);
			return left;
		}

		public static UnsignedBigInteger operator /(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			UnsignedBigInteger remainder;
			left.DivRem(right, out remainder, true);
			return left;
		}

		public static UnsignedBigInteger operator <<(UnsignedBigInteger value, int shift)
		{
			value.ShiftLeft(shift, true);
			return value;
		}

		public static UnsignedBigInteger operator >>(UnsignedBigInteger value, int shift)
		{
			value.ShiftRight(shift, true);
			return value;
		}

		public static bool operator <(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator ==(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) == 0;
		}

		public static bool operator !=(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) != 0;
		}

		public static bool operator >(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(UnsignedBigInteger left, ulong right)
		{
			return left.CompareTo(right) >= 0;
		}

		/// <summary>
		/// With the integer on the left the comparison is flipped, so left &lt; right becomes
		/// right.CompareTo(left) &gt; 0.
		/// </summary>
		public static bool operator <(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) > 0;
		}

		public static bool operator <=(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) >= 0;
		}

		public static bool operator ==(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) == 0;
		}

		public static bool operator !=(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) != 0;
		}

		public static bool operator >(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) < 0;
		}

		public static bool operator >=(ulong left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) <= 0;
		}

		public static bool operator <(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator ==(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) == 0;
		}

		public static bool operator !=(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) != 0;
		}

		public static bool operator >(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(UnsignedBigInteger left, UInt128 right)
		{
			return left.CompareTo(right) >= 0;
		}

		public static bool operator <(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) > 0;
		}

		public static bool operator <=(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) >= 0;
		}

		public static bool operator ==(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) == 0;
		}

		public static bool operator !=(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) != 0;
		}

		public static bool operator >(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) < 0;
		}

		public static bool operator >=(UInt128 left, UnsignedBigInteger right)
		{
			return right.CompareTo(left) <= 0;
		}

		public static bool operator <(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator ==(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) == 0;
		}

		public static bool operator !=(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) != 0;
		}

		public static bool operator >=(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) >= 0;
		}

		public static bool operator >(UnsignedBigInteger left, UnsignedBigInteger right)
		{
			return left.CompareTo(right) > 0;
		}

		/// <summary>
		/// A one-word array hashes like the same value held inline, so equal values hash alike in
		/// either form; longer values mix the count with each used word.
		/// </summary>
		public override int GetHashCode()
		{
			if (_words != null && Length() == 1)
				return _words[0].GetHashCode();
			int hash = _valueOrLength.GetHashCode();
			if (_words != null)
				for (int index = 0; index < Length(); index++)
					hash = HashHelper.Combine(hash, _words[index].GetHashCode());
			return hash;
		}

		public override bool Equals(object obj)
		{
			// Only boxed UnsignedBigInteger values can be equal; a boxed ulong or UInt128 gives
			// false.
			if (obj is UnsignedBigInteger)
			{
				var other = (UnsignedBigInteger)obj;
				return this == other;
			}
			return false;
		}

		/// <summary>
		/// An inline operand is compared through the ulong overload, negated when it is this one.
		/// Otherwise the longer count wins and equal counts compare words from the top down; for
		/// example [1, 5] against [9, 4] (low word first) is decided by 5 &gt; 4 and returns 1.
		/// </summary>
		public int CompareTo(UnsignedBigInteger b)
		{
			if (b._words == null)
				return this.CompareTo(b._valueOrLength);
			if (_words == null)
				return -b.CompareTo(_valueOrLength);
			uint length = Length();
			if (length > b.Length())
				return 1;
			if (length < b.Length())
				return -1;
			do
			{
				--length;
				if (_words[length] != b._words[length])
					return _words[length] <= b._words[length] ? -1 : 1;
			}
			while (length != 0);
			return 0;
		}

		/// <param name="length">Number of words required.</param>
		private void Resize(uint length, bool copy)
		{
			// Sets the used count to length, reallocating when the array is too short or copy is
			// set and otherwise zeroing the words between the old and new count so stale data
			// above the old top cannot reappear. An inline value moves into word 0 of a new array,
			// and a length below the current count keeps only the lower words.
			var words = _words;
			if (words != null)
			{
				if (words.Length < length || copy)
				{
					words = new ulong[length];
					ArrayHelper<ulong>.Copy(_words, words, System.Math.Min((int)Length(), words.Length));
					_words = words;
				}
				else
				{
					for (uint index = Length(); index < length; index++)
						words[index] = 0;
				}
			}
			else
			{
				(_words = new ulong[length])[0] = _valueOrLength;
			}
			this.SetLength(length);
		}

		/// <param name="length">Number of words required.</param>
		private void EnsureLength(uint length, bool copy)
		{
			// Never shrinks: the target is at least the words already used.
			this.Resize(System.Math.Max(length, UsedWords()), copy);
		}

		/// <summary>
		/// Only word 0 changes, so the count stays as it was.
		/// </summary>
		internal void Or(ulong value, bool copy = true)
		{
			if (_words == null)
				_valueOrLength |= value;
			else
			{
				if (copy)
					this.MakeUnique();
				_words[0] |= value;
			}
		}

		/// <summary>
		/// A non-zero high half needs word 1, so EnsureLength makes room, with a private array when
		/// copy is set.
		/// </summary>
		internal void Or(UInt128 value, bool copy = true)
		{
			if (value.High == 0)
			{
				if (copy)
					this.MakeUnique();
				if (_words == null)
					_valueOrLength |= value.Low;
				else
					_words[0] |= value.Low;
			}
			else
			{
				this.EnsureLength(2u, copy);
				_words[0] |= value.Low;
				_words[1] |= value.High;
			}
		}

		/// <summary>
		/// Keeps at most two words since the mask has none above. With copy true a result that fits
		/// one word goes inline and a two-word result gets a fresh array; with copy false the
		/// existing array is written.
		/// </summary>
		internal void And(UInt128 value, bool copy = true)
		{
			if (_words == null)
				_valueOrLength &= value.Low;
			else
			{
				ulong low = _words[0] & value.Low;
				ulong high = Length() > 1 ? _words[1] & value.High : 0;
				if (high != 0)
				{
					if (copy)
						_words = new ulong[2];
					_words[0] = low;
					_words[1] = high;
					this.SetLength(2);
				}
				else if (copy)
				{
					_valueOrLength = low;
					_words = null;
				}
				else
				{
					_words[0] = low;
					this.SetLength(1);
				}
			}
		}

		/// <summary>
		/// Grows to the other's count first so each of its words has a slot; words above that count
		/// are left as they were.
		/// </summary>
		internal void Or(UnsignedBigInteger other, bool copy = true)
		{
			uint otherLength = other.UsedWords();
			if (otherLength > 1)
			{
				this.EnsureLength(otherLength, copy);
				for (int index = 0; index < otherLength; index++)
					_words[index] |= other._words[index];
			}
			else
			{
				if (copy)
					this.MakeUnique();
				ulong otherWord = other.LowWord();
				if (_words == null)
					_valueOrLength |= otherWord;
				else
					_words[0] |= otherWord;
			}
		}

		/// <summary>
		/// Keeps only words present in both, and the count follows the highest non-zero result
		/// word, dropping zero top words; a zero result keeps a count of one.
		/// </summary>
		internal void And(UnsignedBigInteger other, bool copy = true)
		{
			if (copy)
				this.MakeUnique();
			if (other._words != null)
			{
				if (_words != null)
				{
					uint length = System.Math.Min(Length(), other.Length());
					this.SetLength(1);
					for (uint index = 0; index < length; index++)
					{
						if ((_words[index] &= other._words[index]) != 0)
							this.SetLength(index + 1);
					}
				}
				else
				{
					_valueOrLength &= other._words[0];
				}
			}
			else
			{
				// An inline mask can only leave word 0 set.
				if (_words != null)
				{
					_words[0] &= other._valueOrLength;
					this.SetLength(1);
				}
				else
					_valueOrLength &= other._valueOrLength;
			}
		}

		/// <summary>
		/// An unsigned wrap of the inline sum (sum below the addend) means a carry into a new
		/// second word; in the array form a carry is pushed upward by PropagateCarry from word 1.
		/// Example: ulong.MaxValue + 2 wraps to 1 and becomes words [1, 1].
		/// </summary>
		internal void Add(ulong value, bool copy)
		{
			var words = _words;
			if (words == null)
			{
				if ((_valueOrLength += value) < value)
				{
					this.Resize(2u, copy);
					_words[1] = 1;
				}
			}
			else
			{
				ulong sum = words[0] + value;
				if (sum >= value)
				{
					// With copy true a shared array is not written: a one-word value goes inline,
					// and a longer one is copied first unless adding zero leaves it as it is.
					if (copy)
					{
						if (Length() == 1)
						{
							_words = null;
							_valueOrLength = sum;
							return;
						}
						if (value != 0)
						{
							this.MakeUnique();
							_words[0] = sum;
						}
					}
					else
						words[0] = sum;
				}
				else
				{
					if (copy)
						this.MakeUnique();
					_words[0] = sum;
					this.PropagateCarry(1u);
				}
			}
		}

		/// <summary>
		/// Adds one at word index and moves up while words wrap to zero; passing the top appends a
		/// new word holding 1. Words change in place, so the caller must already own the array.
		/// Example: [5, MaxValue, MaxValue] from index 1 becomes [5, 0, 0, 1].
		/// </summary>
		private void PropagateCarry(uint index)
		{
			for (uint length = Length(); ; index++)
			{
				if (index == length)
				{
					this.Resize(index + 1, false);
					_words[index] = 1;
					break;
				}
				if (++_words[index] != 0)
					break;
			}
		}

		/// <summary>
		/// Inline values add as 128-bit numbers, the bool returned by UInt128.Add becoming the
		/// carry word. Array values first get room: a third word when a two-word value and the
		/// addend both have their top bit set, since that sum must carry, otherwise at least two
		/// words.
		/// </summary>
		internal void Add(UInt128 value, bool copy)
		{
			if (value.High == 0)
			{
				this.Add(value.Low, copy);
				return;
			}
			if (_words == null)
			{
				int carry = value.Add(UInt128.FromUInt64(_valueOrLength)) ? 1 : 0;
				this = new UnsignedBigInteger(value, carry);
			}
			else
			{
				if (copy)
					this.CopyWithCapacity(Length() == 2 && (_words[1] & value.High & 1UL << 63) != 0 ? 3u : System.Math.Max(2u, Length()));
				else
				{
					// With copy false a one-word array must already have a slot for word 1, which
					// is zeroed before the addition.
					if (Length() == 1)
					{
						_words[1] = 0;
						this.SetLength(2);
					}
				}
				var words = _words;
				bool carry = false;
				// A carry from the low words bumps word 1 first; if that wraps, or adding the high
				// half wraps, the carry continues above word 1.
				if ((words[0] += value.Low) < value.Low)
					carry = ++words[1] == 0;
				if ((words[1] += value.High) < value.High || carry)
					this.PropagateCarry(2u);
			}
		}

		/// <summary>
		/// Adds word by word with a running carry through the other's count, then PropagateCarry
		/// pushes any final carry into this value's higher words or a new word. With copy true the
		/// new array gets one extra word only when both counts match and both top bits are set, the
		/// case where the top sum must carry.
		/// </summary>
		internal void Add(UnsignedBigInteger other, bool copy)
		{
			var otherLength = other.UsedWords();
			if (otherLength <= 1)
				this.Add(other.LowWord(), copy);
			else
			{
				uint length = UsedWords();
				if (copy)
					this.CopyWithCapacity((length != otherLength || (_words[length - 1] & other._words[length - 1] & (1UL << 63)) == 0) ? System.Math.Max(length, otherLength) : length + 1);
				else if (otherLength > length)
					this.Resize(otherLength, false);
				bool carry = false;
				uint index = 0;
				var words = _words;
				var otherWords = other._words;
				do
				{
					ulong word = words[index];
					ulong otherWord = otherWords[index];
					// If the incoming carry wraps the word to 0, the sum below cannot wrap and the
					// carry set by the increment stands; otherwise the carry comes from the sum
					// alone.
					if (carry)
						carry = ++word == 0;
					if ((words[index] = word + otherWord) < otherWord)
						carry = true;
					index++;
				}
				while (index < otherLength);
				if (carry)
					this.PropagateCarry(index);
			}
		}

		/// <summary>
		/// Returns true when the result would go below zero: inline values wrap as ulong, and array
		/// values return true once the borrow runs past the top word. Otherwise zero top words left
		/// by borrowing are trimmed.
		/// </summary>
		internal bool Subtract(ulong value, bool copy)
		{
			var words = _words;
			ulong low;
			// The loop repeats because MakeUnique can collapse a one-word array to the inline
			// form, which the inline branch then handles on the next pass.
			do
			{
				if (words == null)
				{
					ulong original = _valueOrLength;
					_valueOrLength -= value;
					return _valueOrLength > original;
				}
				low = words[0];
				// No borrow: with copy false the word is written in place; with copy true a
				// one-word value goes inline and longer ones are unshared first, while subtracting
				// zero changes nothing.
				if (low >= value)
				{
					low -= value;
					if (!copy)
						words[0] = low;
					else if (value != 0)
					{
						if (Length() == 1)
						{
							_words = null;
							_valueOrLength = low;
						}
						else
						{
							this.MakeUnique();
							_words[0] = low;
						}
					}
					return false;
				}
				if (!copy)
					break;
				this.MakeUnique();
				words = _words;
			}
			while (words == null);
			// Word 0 takes the wrapped difference, then one is borrowed from each higher word
			// until a word does not wrap from 0 to ulong.MaxValue. Example: [3, 0, 2] minus 5
			// gives [MaxValue - 1, MaxValue, 1].
			words[0] = low - value;
			int index = 1;
			uint length = (uint)_valueOrLength;
			ulong word;
			do
			{
				if (index == length)
					return true;
				word = --words[index++];
			}
			while (word == ulong.MaxValue);
			while (_valueOrLength > 1 && words[_valueOrLength - 1] == 0)
				--_valueOrLength;
			return false;
		}

		/// <summary>
		/// A single-word value is always below a subtrahend with a non-zero high half, so it gets
		/// the wrapped 128-bit difference and the call returns true.
		/// </summary>
		internal bool Subtract(UInt128 value, bool copy)
		{
			if (value.High == 0)
				return this.Subtract(value.Low, copy);
			var words = _words;
			uint length;
			ulong low;
			if (words == null || (length = Length()) == 1)
			{
				low = words != null ? words[0] : _valueOrLength;
				value.Low = low - value.Low;
				value.High = 0 - value.High;
				if (value.Low > low)
					--value.High;
				this.Assign(value, copy);
				return true;
			}
			if (copy)
			{
				this.MakeUnique();
				words = _words;
			}
			ulong originalLow = words[0];
			ulong originalHigh = words[1];
			low = originalLow - value.Low;
			ulong high = originalHigh - value.High;
			// Borrow out of word 1: after a low borrow the extra decrement has wrapped when high
			// is not below originalHigh; without one, high wraps when it ends above originalHigh.
			bool borrow = low > originalLow ? --high >= originalHigh : high > originalHigh;
			words[0] = low;
			words[1] = high;
			int index = 2;
			while (borrow)
			{
				// Running past the top word means the subtrahend was larger; the call returns true
				// with the wrapped words left in place.
				if (index == length)
					return true;
				borrow = --words[index++] == ulong.MaxValue;
			}
			while (_valueOrLength > 1 && words[_valueOrLength - 1] == 0)
				--_valueOrLength;
			return false;
		}

		/// <summary>
		/// Single-word subtrahends go to the ulong overload. Otherwise this value is widened to at
		/// least the other's count, words are subtracted with a running borrow, and the borrow
		/// continues into higher words; a borrow out of the top returns true.
		/// </summary>
		internal bool Subtract(UnsignedBigInteger other, bool copy)
		{
			var otherWords = other._words;
			if (otherWords == null)
				return this.Subtract(other._valueOrLength, copy);
			var otherLength = other.Length();
			if (otherLength <= 1)
				return this.Subtract(otherWords[0], copy);
			uint length = UsedWords();
			if (copy)
				this.CopyWithCapacity(length = System.Math.Max(length, otherLength));
			else if (otherLength > length)
				this.Resize(length = otherLength, false);
			var words = _words;
			bool borrow = false;
			uint index = 0;
			do
			{
				ulong otherWord = otherWords[index];
				ulong word = words[index];
				// With a borrow in, the word drops by one and borrows again when it was at most
				// otherWord; for example word 4, otherWord 4 and a borrow in give MaxValue and a
				// new borrow.
				borrow = borrow ? word-- <= otherWord : word < otherWord;
				words[index] = word - otherWord;
				index++;
			}
			while (index < otherLength);
			while (borrow)
			{
				if (index == length)
					return true;
				borrow = --words[index++] == ulong.MaxValue;
			}
			while (_valueOrLength > 1 && words[_valueOrLength - 1] == 0)
				--_valueOrLength;
			return false;
		}

		/// <summary>
		/// Removes high order zero words.
		/// </summary>
		private void Trim()
		{
			// At least one word is kept, so zero stays a one-word array.
			while (_valueOrLength > 1 && _words[_valueOrLength - 1] == 0)
				_valueOrLength--;
		}

		/// <summary>
		/// With copy true the shared array is dropped and the value goes inline; with copy false it
		/// is written into word 0 of the current array.
		/// </summary>
		internal void Assign(ulong value, bool copy)
		{
			if (_words == null)
				_valueOrLength = value;
			else
				if (copy)
				{
					_valueOrLength = value;
					_words = null;
				}
				else
				{
					_words[0] = value;
					_valueOrLength = 1;
				}
		}

		/// <summary>
		/// Two-word values go through Resize, which reuses or reallocates the array and sets the
		/// count to 2.
		/// </summary>
		internal void Assign(UInt128 value, bool copy)
		{
			if (value.High == 0)
			{
				this.Assign(value.Low, copy);
				return;
			}
			this.Resize(2u, copy);
			_words[1] = value.High;
			_words[0] = value.Low;
		}

		/// <summary>
		/// The current array is reused only when copy is false and it has more slots than the
		/// other's count; otherwise a new exact-size array is made, or the value goes inline when
		/// the other has one word.
		/// </summary>
		internal void Assign(UnsignedBigInteger other, bool copy)
		{
			var otherWords = other._words;
			if (otherWords == null)
				this.Assign(other._valueOrLength, copy);
			else
			{
				uint otherLength = other.Length();
				if (copy || _words == null || otherLength >= _words.Length)
				{
					if (otherLength == 1)
					{
						_valueOrLength = otherWords[0];
						_words = null;
						return;
					}
					_words = new ulong[otherLength];
				}
				_valueOrLength = otherLength;
				ArrayHelper<ulong>.Copy(otherWords, _words, (int)otherLength);
			}
		}

		/// <summary>
		/// Factors 0, 1 and 2 take shortcuts: clear, no change, or a one-bit shift. Inline values
		/// use a full 64 by 64 product that spills into a second word when needed, one to three
		/// words use dedicated multipliers, and longer values run a four-way unrolled loop with one
		/// word of carry.
		/// </summary>
		internal void Multiply(ulong factor, bool copy)
		{
			switch (factor)
			{
				case 0:
					this.Assign(0UL, copy);
					return;
				case 1:
					return;
				case 2:
					this.ShiftLeftOne(copy);
					return;
			}
			var words = _words;
			if (words == null)
			{
				ulong high;
				_valueOrLength = MathHelper.MultiplyFull(_valueOrLength, factor, out high);
				if (high != 0)
				{
					_words = new ulong[] { _valueOrLength, high };
					this.SetWordCount(2u);
				}
				return;
			}
			switch (Length())
			{
				case 1:
					{
						ulong high;
						ulong low = MathHelper.MultiplyFull(words[0], factor, out high);
						if (high != 0)
						{
							this.Resize(2u, copy);
							_words[1] = high;
							_words[0] = low;
						}
						else if (copy)
						{
							_valueOrLength = low;
							_words = null;
						}
						else
							words[0] = low;
					}
					break;
				case 2:
					{
						ulong top, middle;
						ulong low = UInt128.MultiplyByWord(words[1], words[0], factor, out top, out middle);
						if (top != 0)
						{
							this.Resize(3u, copy);
							_words[2] = top;
						}
						else
							this.Resize(2u, copy);
						_words[1] = middle;
						_words[0] = low;
					}
					break;
				case 3:
					{
						ulong top, word2, word1;
						ulong low = UInt128.MultiplyByWord(words[2], words[1], words[0], factor, out top, out word2, out word1);
						if (top != 0)
						{
							this.Resize(4u, copy);
							_words[3] = top;
						}
						else
							this.Resize(3u, copy);
						_words[2] = word2;
						_words[1] = word1;
						_words[0] = low;
					}
					break;
				default:
					{
						uint length = Length();
						// The product has at most (top bit index + 1) + (factor's top bit index +
						// 1) bits, rounded up to words. Example: highest bit index 255 times a
						// factor with highest bit index 3 needs 260 bits, so (260 + 63) >> 6 = 5
						// words.
						uint newLength = (uint)(this.HighestBitIndex() + MathHelper.HighestBitIndex(factor) + 2 + 63 >> 6);
						this.Resize(newLength, copy);
						words = _words;
						ulong carry = 0;
						uint index = 0;
						// This case has at least four words, so the first unrolled pass reads
						// valid indices; the tail loop finishes the remaining one to three words.
						do
						{
							ulong word1, word2, word3, word4;
							ulong word0 = MathHelper.MultiplyFull(words[index], factor, out word1);
							MathHelper.AddWithCarry(ref word0, carry, ref word1);
							ulong low1 = MathHelper.MultiplyFull(words[index + 1], factor, out word2);
							MathHelper.AddWithCarry(ref word1, low1, ref word2);
							ulong low2 = MathHelper.MultiplyFull(words[index + 2], factor, out word3);
							MathHelper.AddWithCarry(ref word2, low2, ref word3);
							ulong low3 = MathHelper.MultiplyFull(words[index + 3], factor, out word4);
							MathHelper.AddWithCarry(ref word3, low3, ref word4);
							words[index] = word0;
							words[index + 1] = word1;
							words[index + 2] = word2;
							words[index + 3] = word3;
							carry = word4;
							index += 4;
						}
						while (index + 4 <= length);
						for (; index < length; index++)
						{
							ulong high;
							ulong low = MathHelper.MultiplyFull(words[index], factor, out high);
							MathHelper.AddWithCarry(ref low, carry, ref high);
							words[index] = low;
							carry = high;
						}
						// A non-zero final carry becomes the new top word, which the size computed
						// above leaves room for.
						if (carry != 0)
						{
							words[index++] = carry;
						}
						// The count comes from the words written, so a zero top slot reserved by
						// the size bound is not counted.
						this.SetWordCount(index);
					}
					break;
			}
		}

		/// <summary>
		/// Multiplies by the 128-bit factor high:low, and zero stays zero. When high is non-zero an
		/// inline or one-word value yields at least two words and a two-word value at least three,
		/// so only the topmost extra word needs testing.
		/// </summary>
		private void Multiply(ulong high, ulong low, bool copy)
		{
			if (this.IsZero())
				return;
			var words = _words;
			if (words == null)
			{
				ulong top, middle;
				var result = UInt128.MultiplyByWord(high, low, _valueOrLength, out top, out middle);
				if (top != 0)
				{
					_words = new ulong[] { result, middle, top };
					this.SetWordCount(3u);
				}
				else
				{
					_words = new ulong[] { result, middle };
					this.SetWordCount(2u);
				}
			}
			else
			{
				uint length = Length();
				if (length == 1)
				{
					ulong top, middle;
					var result = UInt128.MultiplyByWord(high, low, words[0], out top, out middle);
					if (top != 0)
					{
						this.Resize(3u, copy);
						_words[2] = top;
					}
					else
						this.Resize(2u, copy);
					_words[1] = middle;
					_words[0] = result;
				}
				else if (length == 2)
				{
					ulong word3, word2, word1;
					var result = UInt128.MultiplyWide(words[1], words[0], high, low, out word3, out word2, out word1);
					if (word3 != 0)
					{
						this.Resize(4u, copy);
						_words[3] = word3;
					}
					else
						this.Resize(3u, copy);
					_words[2] = word2;
					_words[1] = word1;
					_words[0] = result;
				}
				else
				{
					// Longer values size the result from bit indices as in Multiply(ulong),
					// counting the factor as 64 bits plus the top bit index of high, and always
					// copy into a new array.
					uint newLength = (uint)(this.HighestBitIndex() + (MathHelper.HighestBitIndex(high) + 64) + 2 + 63 >> 6);
					this.Resize(newLength, true);
					words = _words;
					uint index = 0;
					ulong carry0 = 0, carry1 = 0;
					// Three words per pass, each leaving two words of pending carry in carry0 and
					// carry1, because a word times a two-word factor spans three words; values
					// here have at least three words, so the first pass stays in bounds.
					do
					{
						ulong word1, word2 = 0, word3 = 0, word4;
						ulong word0 = MathHelper.MultiplyFull(words[index], low, out word1);
						MathHelper.AddWithCarry(ref word0, carry0, ref word1);
						// word2 and word3 start at zero to gather carries, and the high halves
						// highHigh0 and highHigh1 are added after, so no carry lands on a full word.
						ulong highHigh0;
						ulong highLow0 = MathHelper.MultiplyFull(words[index], high, out highHigh0);
						MathHelper.AddWithCarry(ref word1, carry1, ref word2);
						MathHelper.AddWithCarry(ref word1, highLow0, ref word2);
						ulong lowHigh1;
						ulong lowLow1 = MathHelper.MultiplyFull(words[index + 1], low, out lowHigh1);
						MathHelper.AddWithCarry(ref word1, lowLow1, ref word2);
						MathHelper.AddWithCarry(ref word2, highHigh0, ref word3);
						ulong highHigh1;
						ulong highLow1 = MathHelper.MultiplyFull(words[index + 1], high, out highHigh1);
						MathHelper.AddWithCarry(ref word2, lowHigh1, ref word3);
						MathHelper.AddWithCarry(ref word2, highLow1, ref word3);
						ulong lowHigh2;
						ulong lowLow2 = MathHelper.MultiplyFull(words[index + 2], low, out lowHigh2);
						MathHelper.AddWithCarry(ref word2, lowLow2, ref word3);
						ulong highLow2 = MathHelper.MultiplyFull(words[index + 2], high, out word4);
						MathHelper.AddWithCarry(ref word3, highHigh1, ref word4);
						MathHelper.AddWithCarry(ref word3, lowHigh2, ref word4);
						MathHelper.AddWithCarry(ref word3, highLow2, ref word4);
						words[index] = word0;
						words[index + 1] = word1;
						words[index + 2] = word2;
						carry0 = word3;
						carry1 = word4;
						index += 3;
					}
					while (index + 3 <= length);
					// Remaining words go one at a time, each word's products with low and high
					// adding into the two carries.
					while (index < length)
					{
						ulong word1, word2;
						ulong word0 = MathHelper.MultiplyFull(words[index], low, out word1);
						ulong highLow = MathHelper.MultiplyFull(words[index], high, out word2);
						if ((word0 = word0 + carry0) < carry0) word1++;
						if ((word1 = word1 + carry1) < carry1) word2++;
						if ((word1 = word1 + highLow) < highLow) word2++;
						words[index++] = word0;
						carry0 = word1;
						carry1 = word2;
					}
					// Non-zero carries are appended; carry0 is written even when zero if carry1
					// sits above it.
					if (carry1 != 0)
					{
						words[index++] = carry0;
						words[index++] = carry1;
					}
					else if (carry0 != 0)
						words[index++] = carry0;
					this.SetWordCount(index);
				}
			}
		}

		/// <summary>
		/// Whether integer is unsigned 64 bit.
		/// </summary>
		internal bool FitsInUInt64()
		{
			return UsedWords() <= 1;
		}

		/// <summary>
		/// Whether integer is unsigned 128 bit.
		/// </summary>
		internal bool FitsInUInt128()
		{
			return UsedWords() <= 2;
		}

		internal void Multiply(UInt128 factor, bool copy)
		{
			if (factor.High == 0)
				this.Multiply(factor.Low, copy);
			else
				this.Multiply(factor.High, factor.Low, copy);
		}

		/// <summary>
		/// Single- and two-word operands go to the narrower multipliers, multiplying the shorter
		/// side into the longer with copy true so the other operand's array is left alone. Longer
		/// pairs use schoolbook multiplication into a fresh product array, so neither input array
		/// is written.
		/// </summary>
		internal void Multiply(UnsignedBigInteger other, bool copy)
		{
			var otherWords = other._words;
			if (otherWords == null)
				this.Multiply(other._valueOrLength, copy);
			else
			{
				uint otherLength = other.Length();
				if (otherLength == 1)
					this.Multiply(otherWords[0], copy);
				else
				{
					var words = _words;
					if (words == null)
					{
						other.Multiply(_valueOrLength, true);
						this = other;
						return;
					}
					var length = Length();
					if (length == 1)
					{
						other.Multiply(words[0], true);
						this = other;
						return;
					}
					if (length < otherLength)
					{
						if (otherLength == 2)
						{
							other.Multiply(words[1], words[0], true);
							this = other;
							return;
						}
						// After the swap the outer loop runs over the shorter operand and the
						// inner loop over the longer one.
						SwapHelper.Swap(ref words, ref otherWords);
						SwapHelper.Swap(ref length, ref otherLength);
					}
					else if (otherLength == 2)
					{
						this.Multiply(otherWords[1], otherWords[0], copy);
						return;
					}
					// Sized by the same bit-count bound as Multiply(ulong); the array starts
					// zeroed, which the accumulation below relies on.
					var product = new ulong[this.HighestBitIndex() + other.HighestBitIndex() + 2 + 63 >> 6];
					uint position = 0;
					for (int outer = 0; outer < otherLength; outer++)
					{
						ulong multiplier = otherWords[outer];
						ulong carry = 0;
						// Row outer starts at product word outer and adds multiplier times the
						// longer operand onto what earlier rows left there.
						position = (uint)outer;
						int inner = 0;
						do
						{
							long remaining = length - inner;
							// The inner loop takes three words per step and ends with a one- or
							// two-word step when fewer remain.
							if (remaining == 1)
							{
								ulong word = product[position];
								ulong high;
								ulong low = MathHelper.MultiplyFull(words[inner], multiplier, out high);
								MathHelper.AddWithCarry(ref word, carry, ref high);
								MathHelper.AddWithCarry(ref word, low, ref high);
								product[position++] = word;
								carry = high;
								break;
							}
							if (remaining == 2)
							{
								ulong word0 = product[position];
								carry = MathHelper.AddWithCarry(ref word0, carry);
								ulong word1 = product[position + 1];
								ulong high0;
								ulong low0 = MathHelper.MultiplyFull(words[inner], multiplier, out high0);
								MathHelper.AddWithCarry(ref word0, low0, ref carry);
								product[position] = word0;
								carry = MathHelper.AddWithCarry(ref word1, carry);
								ulong high1;
								ulong low1 = MathHelper.MultiplyFull(words[inner + 1], multiplier, out high1);
								MathHelper.AddWithCarry(ref word1, high0, ref carry);
								MathHelper.AddWithCarry(ref word1, low1, ref carry);
								product[position + 1] = word1;
								carry = carry + high1;
								position += 2;
								break;
							}
							ulong first = product[position];
							ulong second = product[position + 1];
							ulong firstCarry = MathHelper.AddWithCarry(ref first, carry);
							ulong third = product[position + 2];
							ulong highA;
							ulong lowA = MathHelper.MultiplyFull(words[inner], multiplier, out highA);
							MathHelper.AddWithCarry(ref first, lowA, ref firstCarry);
							product[position] = first;
							ulong secondCarry = 0ul;
							MathHelper.AddWithCarry(ref second, highA, ref secondCarry);
							ulong highB;
							ulong lowB = MathHelper.MultiplyFull(words[inner + 1], multiplier, out highB);
							MathHelper.AddWithCarry(ref second, lowB, ref secondCarry);
							MathHelper.AddWithCarry(ref second, firstCarry, ref secondCarry);
							product[position + 1] = second;
							var lowC = MathHelper.MultiplyFull(words[inner + 2], multiplier, out carry);
							MathHelper.AddWithCarry(ref third, secondCarry, ref carry);
							MathHelper.AddWithCarry(ref third, highB, ref carry);
							MathHelper.AddWithCarry(ref third, lowC, ref carry);
							product[position + 2] = third;
							position += 3;
							inner += 3;
						}
						while (inner < length);
						// The row's final carry lands one past the row's top, a slot no earlier
						// row has written, so a plain store is enough.
						if (carry != 0)
							product[position++] = carry;
					}
					_words = product;
					// The count is one past the last slot the final row wrote.
					this.SetWordCount(position);
				}
			}
		}

		/// <summary>
		/// Returns the zero based index of the most significant set bit.
		/// </summary>
		internal int HighestBitIndex()
		{
			// Example: a two-word value whose top word is 1 gives 64 + 0 = 64.
			if (_words != null)
				return (int)((_valueOrLength - 1) << 6) + MathHelper.HighestBitIndex(_words[_valueOrLength - 1]);
			return MathHelper.HighestBitIndex(_valueOrLength);
		}

		/// <summary>
		/// Returns the number of leading zero bits of the most significant word.
		/// </summary>
		internal int LeadingZeroCount()
		{
			return MathHelper.LeadingZeroCount(HighWord());
		}

		/// <summary>
		/// Returns zero based least significant bit index.
		/// </summary>
		internal int TrailingZeroCount()
		{
			// Each zero word adds 64, so an all-zero array returns 64 times its count.
			var words = _words;
			if (words == null)
				return MathHelper.TrailingZeroCount(_valueOrLength);
			int bits = 0;
			uint index = 0;
			uint length = Length();
			do
			{
				ulong word = words[index];
				if (word != 0)
					return bits + MathHelper.TrailingZeroCount(word);
				bits += 64;
				index++;
			}
			while (index < length);
			return bits;
		}

		/// <summary>
		/// remainder contains remainder.
		/// </summary>
		/// <param name="dividend">lhs.</param>
		/// <param name="divisor">rhs.</param>
		/// <param name="remainder">Remainder.</param>
		internal static UnsignedBigInteger DivideWithRemainder(UnsignedBigInteger dividend, ulong divisor, out ulong remainder)
		{
			// The dividend parameter is a copy sharing the caller's array, so copy true leaves the
			// caller's value intact while it becomes the quotient.
			dividend.DivRem(divisor, out remainder, true);
			return dividend;
		}

		/// <summary>
		/// remainder contains remainder.
		/// </summary>
		/// <param name="dividend">lhs.</param>
		/// <param name="divisor">rhs.</param>
		/// <param name="remainder">Remainder.</param>
		internal static UnsignedBigInteger DivideWithRemainder(UnsignedBigInteger dividend, UInt128 divisor, out UInt128 remainder)
		{
			dividend.DivRem(divisor, out remainder, true);
			return dividend;
		}

		/// <summary>
		/// remainder contains remainder.
		/// </summary>
		/// <param name="dividend">lhs.</param>
		/// <param name="divisor">rhs.</param>
		/// <param name="remainder">Remainder.</param>
		internal static UnsignedBigInteger DivideWithRemainder(UnsignedBigInteger dividend, UnsignedBigInteger divisor, out UnsignedBigInteger remainder)
		{
			dividend.DivRem(divisor, out remainder, true);
			return dividend;
		}

		/// <summary>
		/// Returns the integer converted to double.
		/// </summary>
		/// <returns>The integer converted to double.</returns>
		internal double ToDouble()
		{
			// Anything not at most double.MaxValue after scaling, NaN included, becomes positive
			// infinity.
			int exponent;
			double result = this.ToDouble(out exponent);
			result *= MathHelper.PowerOfTwo(exponent);
			if (!(result <= double.MaxValue))
				return double.PositiveInfinity;
			return result;
		}

		/// <summary>
		/// Returns the integer converted to double.
		/// </summary>
		/// <param name="exponent">Base 2 exponent</param>
		/// <returns>Base 2 mantissa.</returns>
		internal double ToDouble(out int exponent)
		{
			// Inline and one-word values convert directly. Longer values use only the top two
			// words, with exponent (length - 2) · 64 standing in for the dropped lower words; for
			// example three words give exponent 64 and words[2] · 2^64 + words[1].
			var words = _words;
			if (words == null)
			{
				exponent = 0;
				return _valueOrLength;
			}
			if (Length() == 1)
			{
				exponent = 0;
				return words[0];
			}
			int length = (int)Length();
			exponent = (length - 2) << 6;
			return words[length - 1] * MathHelper.PowerOfTwo(64) + words[length - 2];
		}

		/// <param name="value">The double to convert.</param>
		/// <param name="result">The integer part of the double.</param>
		/// <returns>True if the double is not negative, otherwise false.</returns>
		internal static bool FromDouble(double value, out UnsignedBigInteger result)
		{
			// Values of one or more are split into their 53-bit significand, with the implicit
			// leading bit restored, and a power of two, then shifted into an integer. Example: 3.0
			// has biased exponent 1024, so exponent is 1024 - 1075 = -51 and 3 · 2^51 >> 51 = 3.
			// Anything below one gives zero and reports whether the input was at least zero, so
			// NaN reports false.
			if (value >= 1)
			{
				ulong bits = MathHelper.DoubleToBits(value);
				int exponent = (int)(bits >> 52) - (1023 + 52);
				ulong mantissa = (bits | 1UL << 52) & ((1UL << 53) - 1);
				if (exponent > 0)
				{
					// Assigning the mantissa uses the implicit ulong conversion; the shift then
					// grows it to as many words as needed.
					result = mantissa;
					result = result << exponent;
					return true;
				}
				else
				{
					result = mantissa >> -exponent;
					return true;
				}
			}
			result = default(UnsignedBigInteger);
			return value >= 0;
		}

		/// <summary>
		/// Keeps the quotient and discards the remainder.
		/// </summary>
		internal void Divide(UnsignedBigInteger divisor, bool copy = true)
		{
			UnsignedBigInteger remainder;
			this.DivRem(divisor, out remainder, copy);
		}

		/// <summary>
		/// Produces a double-double and an exponent so the value is about result · 2^exponent. The
		/// top two words are shifted so exactly 106 significant bits remain, filling from a third
		/// word when shifting left; roundUp then adds one to the lowest kept bit, giving an upper
		/// bound for divisors. The 106 bits are split into two 53-bit halves, the upper one scaled
		/// by 2^64.
		/// </summary>
		private void ToDoubleDouble(out DoubleDouble result, out int exponent, bool roundUp)
		{
			var words = _words;
			if (words == null)
			{
				result = DoubleDouble.FromUInt64(_valueOrLength);
				exponent = 0;
				return;
			}
			uint length = (uint)_valueOrLength;
			if (length == 1)
			{
				result = DoubleDouble.FromUInt64(words[0]);
				exponent = 0;
				return;
			}
			ulong high = words[length - 1];
			ulong low = words[length - 2];
			// Example: three words with a top word of 1 hold 65 bits in the top two, so shift is
			// 106 - 65 = 41 and exponent starts at 64 - 41 = 23.
			int shift = 106 - (128 - MathHelper.LeadingZeroCount(high));
			exponent = ((int)length - 2 << 6) - shift;
			if (shift > 0)
			{
				high = high << shift | low >> 64 - shift;
				low <<= shift;
				// A left shift of a two-word value drops no bits, so rounding is switched off
				// there.
				if (length > 2)
					low |= words[length - 3] >> 64 - shift;
				else
					roundUp = false;
			}
			else if (shift < 0)
			{
				shift = -shift;
				low = high << 64 - shift | low >> shift;
				high >>= shift;
			}
			if (roundUp)
				if ((++low) == 0)
					++high;
			// high:low now holds 106 bits, 42 of them in high; moving 11 bits up puts 53 bits in
			// upper and the other 53 at the top of lower, so the pair equals the value times 2^11
			// and the exponent drops by 11.
			exponent = exponent - 11;
			ulong upper = high << 11 | low >> 53;
			ulong lower = low << 11;
			DoubleDouble.Create(upper * 1.8446744073709552e+19, (double)lower, out result);
		}

		/// <summary>
		/// Inline, one- and two-word values divide directly; longer ones use the general division
		/// and keep the remainder's low word, which holds all of it since it is below the divisor.
		/// </summary>
		internal void DivRem(ulong divisor, out ulong remainder, bool copy = true)
		{
			var words = _words;
			if (words == null)
				_valueOrLength = MathHelper.DivRem(_valueOrLength, divisor, out remainder);
			else
				switch (this.Length())
				{
					case 1:
						this.Assign(MathHelper.DivRem(words[0], divisor, out remainder), copy);
						break;
					case 2:
						this.Assign(UInt128.Divide(new UInt128(words[1], words[0]), divisor, out remainder), copy);
						break;
					default:
						UnsignedBigInteger wideRemainder;
						this.DivRem(new UnsignedBigInteger(divisor), out wideRemainder, copy);
						remainder = wideRemainder.LowWord();
						break;
				}
		}

		/// <param name="estimate">Mantissa.</param>
		/// <param name="exponent">Exponent.</param>
		private static void EstimateQuotient(DoubleDouble estimate, int exponent, ref UnsignedBigInteger quotient, bool copy, ref UnsignedBigInteger remainder, ref UnsignedBigInteger divisor)
		{
			// Turns the double-double estimate into a 128-bit integer: the high part's 53-bit
			// significand shifted up by 53, plus the low part's significand aligned to the same
			// units, added or subtracted by its sign and skipped when the shift is 53 or more. The
			// quotient is that integer times 2^scale.
			ulong bits = MathHelper.DoubleToBits(estimate.High());
			int highExponent = ((int)(bits >> 32) >> 20) - 1023 - 52;
			ulong mantissa = (bits | 1UL << 52) & ((1UL << 53) - 1);
			var value = new UInt128(mantissa >> (64 - 53), mantissa << 53);
			double low = estimate.Low();
			if (low != 0)
			{
				bool negative = false;
				if (low < 0)
				{
					negative = true;
					low = -low;
				}
				ulong lowBits = MathHelper.DoubleToBits(low);
				int lowExponent = ((int)(lowBits >> 32) >> 20) - 1023 - 52;
				ulong lowMantissa = (lowBits | 1UL << 52) & ((1UL << 53) - 1);
				int shift = highExponent - lowExponent - 53;
				if (shift < 64 - 11)
				{
					lowMantissa >>= shift;
					if (!negative)
						value.Low += lowMantissa;
					else
						value.Subtract(lowMantissa);
				}
			}
			// scale turns the 2^(highExponent - 53) units of value into bits and adds the exponent
			// supplied by the caller.
			int scale = highExponent - 53 + exponent;
			quotient.Assign(value, copy);
			if (scale > 0)
				quotient.ShiftLeft(scale, false);
			else if (scale < 0)
				quotient.ShiftRight(-scale, false);
			// Callers pass a remainder of at least the divisor, so the quotient is at least one
			// even when the low-biased estimate falls just below one and truncates to zero.
			if (quotient.IsZero())
				quotient.Assign(1ul, false);
			var product = quotient * divisor;
			// An estimate above the true quotient is lowered by a step that starts at 2^scale (or
			// 1) and doubles on each retry, until quotient times divisor fits in the remainder.
			if (product > remainder)
			{
				UnsignedBigInteger step = 1u;
				if (scale > 0)
					step.ShiftLeft(scale, false);
				while (true)
				{
					quotient.Subtract(step, false);
					product = quotient * divisor;
					if (product <= remainder)
						break;
					step.ShiftLeftOne(false);
				}
			}
			// The subtraction of the accepted product from the remainder is the assertion's
			// argument and must not borrow, which holds because the product is at most the
			// remainder here.
			DebugHelper.Assert(!remainder.Subtract(product, false));
		}

		/// <summary>
		/// The remainder is below the divisor, so truncating it to 128 bits loses nothing.
		/// </summary>
		internal void DivRem(UInt128 divisor, out UInt128 remainder, bool copy = true)
		{
			UnsignedBigInteger wideRemainder;
			this.DivRem((UnsignedBigInteger)divisor, out wideRemainder, copy);
			remainder = (UInt128)wideRemainder;
		}

		/// <summary>
		/// The quotient replaces this value and the remainder comes out. Divisors 0, 1 and 2 are
		/// handled separately, and a dividend below the divisor gives quotient 0. Dividends of one
		/// or two words use native division; longer ones use a double-double reciprocal of the
		/// rounded-up divisor to estimate the quotient, then keep estimating the quotient of what
		/// remains and adding it until the remainder falls below the divisor.
		/// </summary>
		internal void DivRem(UnsignedBigInteger divisor, out UnsignedBigInteger remainder, bool copy = true)
		{
			if (divisor > 2ul)
			{
				if (this >= divisor)
				{
					var words = _words;
					var length = _words == null ? 1 : _valueOrLength;
					switch (length)
					{
						case 1:
							ulong smallRemainder;
							this.Assign(MathHelper.DivRem(LowWord(), divisor.LowWord(), out smallRemainder), copy);
							remainder = new UnsignedBigInteger(smallRemainder);
							break;
						case 2:
							var value = new UInt128(words[1], words[0]);
							if (divisor.UsedWords() == 1)
							{
								ulong wordRemainder;
								value.DivRem(divisor.LowWord(), out wordRemainder);
								remainder = new UnsignedBigInteger(wordRemainder);
							}
							else
							{
								UInt128 wideRemainder;
								value.DivRem((UInt128)divisor, out wideRemainder);
								remainder = new UnsignedBigInteger(wideRemainder);
							}
							this.Assign(value, copy);
							break;
						default:
							// The remainder starts as a private copy of the dividend, since
							// EstimateQuotient lowers it in place while this value becomes the
							// quotient.
							remainder = this;
							remainder.MakeUnique();
							DoubleDouble reciprocal;
							int divisorExponent;
							// Rounding the divisor up while the dividend is truncated tends to
							// keep each estimate at or below the true quotient; overshoots are
							// still corrected inside EstimateQuotient.
							divisor.ToDoubleDouble(out reciprocal, out divisorExponent, true);
							reciprocal.Reciprocal(-128);
							divisorExponent += 128;
							DoubleDouble mantissa;
							int exponent;
							this.ToDoubleDouble(out mantissa, out exponent, false);
							EstimateQuotient(DoubleDouble.Multiply(mantissa, reciprocal), exponent - divisorExponent, ref this, copy, ref remainder, ref divisor);
							var correction = default(UnsignedBigInteger);
							// Each pass estimates the quotient of the current remainder, subtracts
							// its product inside EstimateQuotient and adds it to the running
							// quotient.
							while (remainder >= divisor)
							{
								remainder.ToDoubleDouble(out mantissa, out exponent, false);
								EstimateQuotient(DoubleDouble.Multiply(mantissa, reciprocal), exponent - divisorExponent, ref correction, false, ref remainder, ref divisor);
								this.Add(correction, false);
							}
							break;
					}
				}
				else
				{
					// A dividend below the divisor is entirely remainder, with quotient zero.
					remainder = this;
					this = new UnsignedBigInteger();
				}
			}
			else
			{
				var smallDivisor = divisor.LowWord();
				// Dividing by one leaves the quotient as it is with remainder zero; by two, the
				// low bit is the remainder and a one-bit shift gives the quotient; zero throws.
				if (smallDivisor == 1)
					remainder = new UnsignedBigInteger();
				else if (smallDivisor == 2)
				{
					remainder = LowWord() & 1;
					this.ShiftRightOne(copy);
				}
				else
					throw new DivideByZeroException();
			}
		}

		/// <summary>
		/// Removes trailing decimal zeros.  exponent is incremented by the number of
		/// removed zeros so that this * 10^exponent keeps its value.
		/// </summary>
		/// <param name="exponent">Decimal exponent adjustment.</param>
		internal void RemoveTrailingZeros(ref int exponent, bool copy)
		{
			// quotient starts out sharing this value's array, so the first DivRem passes copy
			// true; after each accepted division this and quotient share again and the flag is set
			// back.
			var quotient = this;
			bool copyQuotient = true;
			while (true)
			{
				var words = _words;
				if (words == null)
				{
					_valueOrLength = MathHelper.RemoveTrailingZeros(_valueOrLength, ref exponent);
					return;
				}
				ulong low = words[0];
				// An odd value cannot end in a decimal zero, so it is returned unchanged.
				if ((low & 1) == 0)
				{
					if (Length() == 1)
					{
						low = MathHelper.RemoveTrailingZeros(low, ref exponent);
						if (low != words[0])
						{
							_valueOrLength = low;
							_words = null;
						}
						return;
					}
					// A multiple of 10^k is a multiple of 2^k, so the low word's trailing binary
					// zeros bound how many decimal zeros one division can remove, capped by the
					// ulong power table.
					int zeros = System.Math.Min(MathHelper.TrailingZeroCount(low), MathHelper.PowersOfTen.Length - 1);
					ulong divisor = MathHelper.PowersOfTen[zeros];
					ulong remainder;
					quotient.DivRem(divisor, out remainder, copyQuotient);
					copyQuotient = false;
					if (remainder == 0)
					{
						this.Assign(quotient, copy);
						copy = false;
						this = quotient;
						copyQuotient = true;
						exponent = exponent + zeros;
						continue;
					}
					// A non-zero remainder can still end in zeros: if it equals r · 10^removed,
					// the value is divisible by 10^removed and is rebuilt as quotient · 10^(zeros
					// - removed) + r. Example: zeros 3 and remainder 500 give r = 5 and removed =
					// 2, so the value becomes quotient · 10 + 5 and the exponent rises by 2.
					int removed = 0;
					remainder = MathHelper.RemoveTrailingZeros(remainder, ref removed);
					if (removed != 0)
					{
						this = quotient;
						this.Multiply(MathHelper.PowersOfTen[zeros - removed], false);
						this.Add(remainder, copy);
						exponent = exponent + removed;
					}
					return;
				}
				return;
			}
		}

		/// <summary>
		/// When the shift fits in the top word's leading zeros the count is unchanged. Otherwise
		/// newLength = ceil((used bits + shift) / 64) and wordShift = newLength - length; the
		/// leftover shift is negative when the bits spill into fewer new words than whole-word
		/// movement implies, and then each word moves right into the slot below.
		/// </summary>
		internal void ShiftLeft(int shift, bool copy)
		{
			var source = _words;
			var target = source;
			ulong top;
			int leadingZeros;
			uint length;
			if (source == null)
			{
				top = _valueOrLength;
				// Zero stays zero.
				if (top == 0)
					return;
				leadingZeros = MathHelper.LeadingZeroCount(top);
				if (shift <= leadingZeros)
				{
					_valueOrLength = top << shift;
					return;
				}
				length = 1;
			}
			else
			{
				length = (uint)_valueOrLength;
				top = source[length - 1];
				// A zero top word or a zero shift leaves the value unchanged.
				if (top == 0 || shift == 0)
					return;
				leadingZeros = MathHelper.LeadingZeroCount(top);
				if (shift <= leadingZeros)
				{
					if (copy)
						_words = target = new ulong[length];
					// Words are written from the top down so that, when shifting in place, each
					// source word is read before its slot is overwritten.
					while (true)
					{
						if (--length == 0)
						{
							target[0] = top << shift;
							return;
						}
						ulong next = source[length - 1];
						target[length] = top << shift | next >> 64 - shift;
						top = next;
					}
				}
			}
			// Example: one word holding 1 shifted by 100 uses 1 bit, so newLength = (64 - 63 + 100
			// + 63) >> 6 = 2, wordShift = 1 and the leftover shift is 36, placing 1 << 36 in word
			// 1.
			uint newLength = (uint)((long)(length * 64ul) - leadingZeros + shift + 63L >> 6);
			int wordShift = (int)(newLength - length);
			shift -= wordShift << 6;
			// The current array is reused only when copy is false and it is large enough; the
			// top-down order below keeps in-place writes from overwriting words not yet read.
			if (copy || target == null || newLength > target.Length)
				_words = target = new ulong[newLength];
			_valueOrLength = (uint)((int)length + wordShift);
			if (shift == 0)
			{
				while (true)
				{
					length--;
					target[length + wordShift] = top;
					if (length == 0)
						break;
					top = source[length - 1];
				}
			}
			else if (shift > 0)
			{
				top <<= shift;
				while (true)
				{
					if (--length == 0)
					{
						target[wordShift] = top;
						break;
					}
					ulong next = source[length - 1];
					target[length + wordShift] = top | next >> 64 - shift;
					top = next << shift;
				}
			}
			else
			{
				// Example: one word 2^63 shifted by 65 gives newLength 3, wordShift 2 and a
				// leftover of -63, so word 2 gets 1, the carry stored in word 1 is 0, and
				// wordShift drops to 1 for the zero fill.
				shift = -shift;
				ulong carry = 0;
				while (true)
				{
					target[--length + wordShift] = carry | top >> shift;
					carry = top << 64 - shift;
					if (length == 0)
					{
						target[--wordShift] = carry;
						break;
					}
					top = source[length - 1];
				}
			}
			// Words below the shifted value are cleared, since a reused array may still hold old
			// data there.
			for (int index = 0; index < wordShift; index++)
				target[index] = 0;
		}

		/// <summary>
		/// Inline shifts of 64 or more give zero explicitly, because C# masks a ulong shift count
		/// to its low six bits. Array values compute the surviving bit count; none left gives zero,
		/// and a one-word result with copy true goes inline.
		/// </summary>
		internal void ShiftRight(int shift, bool copy)
		{
			var source = _words;
			var target = source;
			if (source == null)
			{
				_valueOrLength = shift < 64 ? _valueOrLength >> shift : 0ul;
				return;
			}
			uint length = (uint)_valueOrLength;
			ulong top = source[length - 1];
			if (top != 0)
			{
				int leadingZeros = MathHelper.LeadingZeroCount(top);
				long remainingBits = ((long)length << 6) - leadingZeros - shift;
				if (remainingBits <= 0)
				{
					this.Assign(0ul, copy);
					return;
				}
				// Example: three words with 10 leading zeros in the top one, shifted by 100, keep
				// 192 - 10 - 100 = 82 bits, so two words, wordShift 1 and a bit shift of 36.
				_valueOrLength = (ulong)(remainingBits + 63 >> 6);
				uint newLength = (uint)_valueOrLength;
				int wordShift = shift >> 6;
				shift -= wordShift << 6;
				ulong current = source[wordShift] >> shift;
				if (copy)
				{
					if (newLength == 1)
					{
						_words = null;
						if (wordShift + 1 < length)
							current |= source[wordShift + 1] << 64 - shift;
						_valueOrLength = current;
						return;
					}
					_words = target = new ulong[newLength];
				}
				if (shift == 0)
				{
					ArrayHelper<ulong>.Copy(source, wordShift, target, 0, (int)newLength);
					return;
				}
				int index = 0;
				// Writing upward works in place because each target index is below the source
				// indices it reads.
				while (index + wordShift + 1 < length)
				{
					top = source[index + wordShift + 1];
					target[index++] = top << 64 - shift | current;
					current = top >> shift;
				}
				// The last partial word is stored only when it falls inside the new count.
				if (index < newLength)
					target[index] = current;
			}
		}

		/// <summary>
		/// Doubles the value; a bit carried out of the top word becomes a new top word holding 1.
		/// </summary>
		internal void ShiftLeftOne(bool copy)
		{
			if (_words == null)
			{
				ulong value = _valueOrLength;
				_valueOrLength = value << 1;
				if ((value & (1UL << (64 - 1))) != 0)
				{
					this.Resize(2u, false);
					_words[1] = 1;
				}
			}
			else
			{
				if (copy)
					this.MakeUnique();
				uint length = Length();
				uint index = 0;
				ulong carry = 0;
				do
				{
					ulong word = _words[index];
					_words[index] = word << 1 | carry;
					carry = word >> 64 - 1;
				}
				while (++index < length);
				if (carry != 0)
				{
					this.Resize(index + 1, false);
					_words[index] = 1;
				}
			}
		}

		/// <summary>
		/// Halves the value, carrying each word's low bit into the top of the word below, and
		/// lowers the count by one when the top word becomes zero while keeping at least one word.
		/// </summary>
		internal void ShiftRightOne(bool copy)
		{
			if (_words == null)
				_valueOrLength >>= 1;
			else
			{
				if (copy)
					this.MakeUnique();
				uint index = Length();
				ulong word = _words[--index];
				ulong carry = word << (64 - 1);
				_words[index] = word >>= 1;
				if (word == 0 && index > 0)
					--_valueOrLength;
				while (index != 0)
				{
					word = _words[--index];
					_words[index] = word >> 1 | carry;
					carry = word << 64 - 1;
				}
			}
		}

		/// <summary>
		/// Adopts the array as it is and counts all of its words, even for a single word, so the
		/// array should have no zero top words when the value will be compared.
		/// </summary>
		internal UnsignedBigInteger(ulong[] words)
		{
			_valueOrLength = (ulong)words.Length;
			_words = words;
		}

		/// <summary>
		/// Returns the number of decimal digits minus one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal int Log10()
		{
			// The bit-index estimate is checked against 10^(estimate + 1) and raised by one when
			// the value reaches that power; a negative bit index gives -1. Example: 1000 has
			// highest bit index 9; with an estimate of 2, 1000 is not below 10^3, so the result is
			// 3.
			int bitIndex = this.HighestBitIndex();
			if (bitIndex >= 0)
			{
				int estimate = MathHelper.DecimalExponentFromBitIndex(bitIndex);
				UnsignedBigInteger power = PowerOfTen(estimate + 1);
				if (this < power)
					return estimate;
				else
					return estimate + 1;
			}
			else
				return -1;
		}

		internal int DigitCount()
		{
			return this.Log10() + 1;
		}

		/// <summary>
		/// The cache grows by about a quarter at a time, capped at 309 entries unless the requested
		/// exponent needs more; once it holds 309 or more, larger exponents are built by
		/// multiplying a clone of the top entry by cached powers. Cached values are returned as
		/// they are, sharing their arrays, so callers must change them only with copy true.
		/// </summary>
		internal static UnsignedBigInteger PowerOfTen(int exponent)
		{
			UnsignedBigInteger result;
			var cache = _powersOfTen;
			int count = cache != null ? cache.Length : 0;
			while (exponent >= count)
			{
				if (count >= 309)
				{
					result = cache[count - 1].Clone();
					// Example with a 309-entry cache: 10^400 starts from 10^308 and multiplies
					// once by 10^92.
					exponent -= count - 1;
					while (exponent > 0)
					{
						int step = System.Math.Min(exponent, count - 1);
						result.Multiply(cache[step], false);
						exponent -= step;
					}
					return result;
				}
				lock (_powersOfTenLock)
				{
					// Another thread may have stored a larger cache while this one waited; the
					// loop then retries with it instead of building again.
					if (cache != _powersOfTen)
					{
						cache = _powersOfTen;
						count = cache.Length;
						continue;
					}
					// Example: growing from 100 entries gives 125, unless the exponent needs more.
					int newCount = System.Math.Min((count * 5) / 4, 309);
					if (newCount < exponent + 1)
						newCount = exponent + 1;
					cache = new UnsignedBigInteger[newCount];
					if (count != 0)
						ArrayUtility.Copy(_powersOfTen, cache, count);
					else
					{
						// An empty cache is seeded with 10^0 = 1.
						cache[0] = 1u;
						count = 1;
					}
					result = cache[count - 1].Clone();
					for (int index = count; index < cache.Length; index++)
					{
						result.Multiply(10ul, false);
						cache[index] = result.Clone();
					}
					// The new array is assigned to the field only after all its entries are
					// filled.
					_powersOfTen = cache;
					count = newCount;
				}
			}
			return _powersOfTen[exponent];
		}

		internal static readonly UnsignedBigInteger Zero = default(UnsignedBigInteger);

		internal static readonly UnsignedBigInteger One = 1u;

		internal static readonly UnsignedBigInteger UInt64MaxValue = 18446744073709551615ul;

		/// <summary>
		/// The largest ulong divided by ten, rounded down.
		/// </summary>
		internal static readonly UnsignedBigInteger UInt64MaxValueDividedByTen = 1844674407370955161ul;

		internal static readonly UnsignedBigInteger UInt128MaxValue = (UnsignedBigInteger)UInt128.MaxValue;

		internal static readonly UnsignedBigInteger UInt128MaxValueDividedByTen = (UnsignedBigInteger)UInt128.MaxValueDividedByTen;

		/// <summary>
		/// Starts empty so the first PowerOfTen call builds the cache.
		/// </summary>
		private static UnsignedBigInteger[] _powersOfTen = new UnsignedBigInteger[0];

		private static object _powersOfTenLock = new object();

		/// <summary>
		/// Three-word constants built with the adopting constructor; MultiplyByPowerOfFive indexes
		/// them after the ulong and UInt128 tables, and its repeated squares start from the last
		/// entry times five.
		/// </summary>
		private static UnsignedBigInteger[] LargePowersOfFive = new UnsignedBigInteger[]
		{
			new UnsignedBigInteger(new ulong[] { 18430850031101218081ul, 1444662157788194045ul, 4ul }),
			new UnsignedBigInteger(new ulong[] { 18367273860667883941ul, 7223310788940970229ul, 20ul }),
			new UnsignedBigInteger(new ulong[] { 18049393008501213241ul, 17669809870995299533ul, 101ul }),
			new UnsignedBigInteger(new ulong[] { 16459988747667859741ul, 14562073060138291205ul, 509ul }),
			new UnsignedBigInteger(new ulong[] { 8512967443501092241ul, 17470133079562801181ul, 2548ul }),
			new UnsignedBigInteger(new ulong[] { 5671349070086357973ul, 13563689102975799443ul, 12744ul }),
			new UnsignedBigInteger(new ulong[] { 9910001276722238249ul, 12478213293750342368ul, 63723ul }),
			new UnsignedBigInteger(new ulong[] { 12656518236192088013ul, 7050834247623056994ul, 318618ul })
		};

		/// <summary>
		/// Grown only under a lock on itself in MultiplyByPowerOfFive; its entries are read as
		/// multiplication factors and not written.
		/// </summary>
		private static GrowableList<UnsignedBigInteger> _powerOfFiveSquares = new GrowableList<UnsignedBigInteger>();

		/// <summary>
		/// Digit limits for a precision of Digits decimal digits, with a per-thread current context
		/// that Push and Pop change in nested pairs. Example: 3 digits give MaxValue 999,
		/// MaxValueDividedByTen 99 and MaxBitIndex 9.
		/// </summary>
		internal sealed class PrecisionContext
		{
			internal readonly int Digits;

			internal readonly int MaxBitIndex;

			internal readonly UnsignedBigInteger MaxValue;

			internal readonly UnsignedBigInteger MaxValueDividedByTen;

			/// <summary>
			/// Each thread gets its own state, created on first use with Default as the current
			/// context.
			/// </summary>
			[System.ThreadStatic]
			private static ThreadState _threadState;

			internal static PrecisionContext GetCurrent()
			{
				return GetThreadState().Current;
			}

			private static ThreadState GetThreadState()
			{
				ThreadState state = _threadState;
				if (state == null)
				{
					_threadState = state = new ThreadState(Default);
				}
				return state;
			}

			/// <summary>
			/// Saves the current context on this thread's stack and makes the one for digits
			/// current; contexts are shared across threads through the cache, so each digit count
			/// is built once under its lock.
			/// </summary>
			internal static void Push(int digits)
			{
				ThreadState state = GetThreadState();
				state.Stack.Push(state.Current);
				PrecisionContext context;
				lock (_cache)
				{
					if (!_cache.TryGetValue(digits, out context))
					{
						context = new PrecisionContext(digits);
						_cache.Add(digits, context);
					}
				}
				state.Current = context;
			}

			/// <summary>
			/// Restores the context saved by the last Push on this thread, so each call must pair
			/// with a Push on the same thread.
			/// </summary>
			internal static void Pop()
			{
				ThreadState state = GetThreadState();
				state.Current = state.Stack.Pop();
			}

			/// <summary>
			/// The default precision is 100 digits.
			/// </summary>
			private PrecisionContext() : this(100)
			{
			}

			internal PrecisionContext(int digits)
			{
				Digits = digits;
				// MaxValue is the largest number with digits decimal digits, 10^digits - 1.
				MaxValue = PowerOfTen(digits) - 1ul;
				MaxValueDividedByTen = MaxValue / 10ul;
				MaxBitIndex = MaxValue.HighestBitIndex();
			}

			internal static readonly PrecisionContext Default = new PrecisionContext();

			/// <summary>
			/// Shared by all threads and touched only under a lock on itself.
			/// </summary>
			private static readonly System.Collections.Generic.Dictionary<int, PrecisionContext> _cache = new System.Collections.Generic.Dictionary<int, PrecisionContext>();

			/// <summary>
			/// Holds one thread's current context and the contexts saved by Push.
			/// </summary>
			private sealed class ThreadState
			{
				internal PrecisionContext Current;

				internal ValueStack<PrecisionContext> Stack;

				internal ThreadState(PrecisionContext current)
				{
					Current = current;
					Stack.Initialize();
				}
			}
		}
	}
}
