/*
 * Implements an arbitrary-size unsigned integer as a struct that holds either one inline 64-bit
 * value or an array of 64-bit words, least significant first. The field small does double duty: it
 * is the value itself while words is null and the count of used words otherwise, so nearly every
 * member branches on words first. Mutating methods take a copy flag; when it is true they allocate
 * or duplicate the array before writing, because struct copies share one array, and the operators
 * always pass true. Addition, multiplication, shifts and division build on one another, with
 * division estimating quotients through DoubleDouble and correcting them by multiplying back.
 * Shared static caches of powers of ten and of five grow under locks, and a nested per-thread
 * stack selects a cached power of ten by digit count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

[DebuggerDisplay("{DebuggerDisplay}")]
internal struct BigUnsigned : IComparable<BigUnsigned> {
    /// <summary>
    /// Holds the whole value when words is null; otherwise holds the number of used words, which
    /// may be fewer than words.Length.
    /// </summary>
    private ulong small;

    /// <summary>
    /// Little-endian word array with index 0 least significant. Several paths leave a one-word
    /// array in place rather than going inline, so code must accept a count of one with a non-null
    /// array.
    /// </summary>
    private ulong[] words;

    private const ulong LowBitsMask = 4398046511103UL;

    private const ulong RoundingBit = 2199023255552UL;

    private const int ExtraBits = 11;

    /// <summary>
    /// Least significant 64 bits in either form; for an array this is words[0] whatever the used
    /// count.
    /// </summary>
    internal ulong LowWord
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (words != null)
            {
                return words[0];
            }
            return small;
        }
    }

    /// <summary>
    /// Raises this to the given power by square-and-multiply. An exponent of zero leaves the value
    /// unchanged rather than setting it to one. For exponent 5 (binary 101) this starts at one,
    /// multiplies by x, squares twice to x^4, then multiplies by x^4.
    /// </summary>
    internal void Pow(int exponent, bool copy)
    {
        if (exponent != 0)
        {
            // square is a struct copy sharing the original array, so its first squaring copies
            // (copySquare) before writing.
            BigUnsigned square = this;
            // The result starts inline at one and is built up by the multiplies below.
            this = new BigUnsigned(1ul);
            bool copySquare = true;
            while (exponent != 0)
            {
                if ((exponent & 1) != 0)
                {
                    this.Multiply(square, copy);
                    // Only the first multiply honours the caller's copy flag; later ones run in
                    // place on the result.
                    copy = false;
                }
                // Stops before the final squaring, so no power is computed that would go unused.
                if ((exponent = exponent >> 1) == 0)
                {
                    break;
                }
                // Squares the running factor, giving x, x^2, x^4 and so on, one step per exponent
                // bit.
                square.Multiply(square, copySquare);
                copySquare = false;
            }
        }
    }

    /// <summary>
    /// The low six bits of exponent pick one factor from three tables laid end to end: the ulong
    /// table, then the UInt128 table, then largePow5. The bits above them are applied by
    /// square-and-multiply with factors from the shared pow5Squares cache, where entry k serves bit
    /// k of exponent &gt;&gt; 6.
    /// </summary>
    internal void MultiplyByPow5(int exponent, bool copy)
    {
        // Example: exponent 200 gives low 8, and after the shift below 3 (binary 11), which
        // multiplies by squares[0] and squares[1].
        int low = exponent & 63;
        if (low < MathUtil.Pow5Ulongs.Length)
        {
            // A low part of zero applies no table factor.
            if (low != 0)
            {
                this.Multiply(MathUtil.Pow5Ulongs[low], copy);
                copy = false;
            }
        }
        else if (low < MathUtil.Pow5Ulongs.Length + UInt128.LargePowers.Length)
        {
            // Indices past the ulong table continue into the UInt128 table, taken by reference so
            // the struct is not copied.
            ref UInt128 power = ref UInt128.LargePowers[low - MathUtil.Pow5Ulongs.Length];
            this.Multiply(power.High, power.Low, copy);
            copy = false;
        }
        else
        {
            ref BigUnsigned power = ref largePow5[low - MathUtil.Pow5Ulongs.Length - UInt128.LargePowers.Length];
            this.Multiply(power, copy);
            copy = false;
        }
        exponent >>= 6;
        if (exponent != 0)
        {
            // needed is the number of bits left in exponent, hence how many squares the cache must
            // hold. Example: 3 needs two.
            int needed = MathUtil.HighestBit((uint)exponent) + 1;
            BigUnsigned[] squares;
            int index;
            // The list is extended and copied out under the lock; the multiplies after it use the
            // copy, so another thread growing the list cannot disturb this loop.
            lock (pow5Squares)
            {
                if (needed > pow5Squares.Count)
                {
                    pow5Squares.EnsureCapacity(needed);
                    BigUnsigned next;
                    if (pow5Squares.Count != 0)
                    {
                        // Extends from the last cached entry by squaring it; copy true leaves the
                        // cached entry's buffer untouched.
                        next = pow5Squares[pow5Squares.Count - 1];
                        next.Multiply(next, true);
                    }
                    else
                    {
                        // An empty cache is seeded from the last largePow5 entry times five,
                        // copying so the static table is not written.
                        next = largePow5[largePow5.Length - 1];
                        next.Multiply(5ul, true);
                    }
                    while (true)
                    {
                        // Adds, then checks, so each pass stores one entry and squares again only
                        // when another is still needed.
                        pow5Squares.Add(next);
                        if (needed <= pow5Squares.Count)
                        {
                            break;
                        }
                        next.Multiply(next, true);
                    }
                }
                // The array copy holds the struct entries; their word arrays are still shared, and
                // the multiplies below only read them.
                squares = pow5Squares.ToArray();
            }
            index = 0;
            // Walks the remaining exponent bits from the lowest, multiplying in squares[index] for
            // each set bit.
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
    /// Top used word; with an array this relies on small being the used count.
    /// </summary>
    internal ulong HighWord
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (words != null)
            {
                return words[small - 1uL];
            }
            return small;
        }
    }

    /// <summary>
    /// Reads words[index] with no count check; for an inline value every index yields small.
    /// </summary>
    internal ulong this[uint index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (words != null)
            {
                return words[(int)index];
            }
            return small;
        }
    }

    /// <summary>
    /// Raw view of small as a count. It is meaningful only when words is non-null, and the setter
    /// never resizes the array.
    /// </summary>
    internal uint Length
    {
        get
        {
            return (uint)small;
        }
        set
        {
            small = value;
        }
    }

    internal ulong[] Words
    {
        get
        {
            return words;
        }
    }

    /// <summary>
    /// Same raw view of small as Length, used by the arithmetic paths; setting it only changes
    /// which words count as used.
    /// </summary>
    internal uint Count
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            return (uint)small;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set
        {
            small = value;
        }
    }

    /// <summary>
    /// Used word count in either form, with 1 for an inline value.
    /// </summary>
    internal uint WordCount
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (words != null)
            {
                return (uint)small;
            }
            return 1u;
        }
    }

    /// <summary>
    /// Builds the decimal text 18 digits at a time from the most significant end. Each pass divides
    /// by 10^(digits - 18), appends the quotient and continues with the remainder. Example: 40
    /// digits divide first by 10^22, then by 10^4, leaving a last chunk of 4 digits.
    /// </summary>
    public override string ToString()
    {
        if (words == null)
        {
            return small.ToString();
        }
        // A one-word array prints its only word directly.
        if (small < 2uL)
        {
            return words[0].ToString();
        }
        // digits is the total decimal digit count, taken from Log10.
        int digits = this.Log10 + 1;
        StringBuilder builder = new StringBuilder(digits);
        BigUnsigned remainder = default(BigUnsigned);
        // Works on a clone so that division in place with copy false cannot reach this value's
        // array. buffer is kept so that each remainder can be copied back into it.
        BigUnsigned value = this.Clone();
        ulong[] buffer = value.words;
        while (true)
        {
            if (digits > 18)
            {
                // Splits off the leading chunk: value becomes the top digits and remainder the
                // rest.
                value.Divide(PowerOfTen(digits - 18), out remainder, false);
            }
            ulong chunk = value.GetLowWord();
            // Chunks after the first are padded with zeros to their full width, because leading
            // zeros inside the number carry place value; the 10^17 test skips padding for a chunk
            // that already has 18 digits. Example: remainder 42 with 4 digits left is written as
            // 0042.
            if (builder.Length != 0 && chunk < 100000000000000000uL)
            {
                int chunkDigits = MathUtil.Log10Floor(chunk) + 1;
                int width = Math.Min(digits, 18);
                if (width > chunkDigits)
                {
                    builder.Append('0', width - chunkDigits);
                }
            }
            if (chunk != 0)
            {
                builder.Append(chunk);
            }
            if (digits <= 18)
            {
                break;
            }
            digits -= 18;
            // Points value back at the clone's own buffer and loads the remainder into it for the
            // next pass.
            value.words = buffer;
            if (remainder.words != null)
            {
                ArrayHelper<ulong>.Copy(remainder.words, buffer, (int)(value.small = remainder.small));
            }
            else
            {
                // An inline remainder is stored as a one-word array, so buffer stays in use.
                value.small = 1uL;
                value.words[0] = remainder.small;
            }
        }
        return builder.ToString();
    }

    internal string DebuggerDisplay
    {
        get
        {
            return this.ToString();
        }
    }

    /// <summary>
    /// Wraps or copies the first count words of source. A count below two gives an inline value
    /// from source[0], and a null source gives an inline value equal to count.
    /// </summary>
    internal BigUnsigned(ulong[] source, ulong count, bool copy = true)
    {
        small = count;
        words = null;
        if (source != null)
        {
            if (count < 2uL)
            {
                small = source[0];
                return;
            }
            small = count;
            if (copy)
            {
                words = new ulong[count];
                ArrayHelper<ulong>.Copy(source, words, (int)count);
                return;
            }
            // With copy false the struct adopts source itself, so later in-place writes reach the
            // caller's array.
            words = source;
        }
    }

    /// <summary>
    /// Copies count words into a new array of the given capacity, with count as the used length, so
    /// the value can grow in place. A null source with capacity above one gives a one-word array
    /// holding count as its value.
    /// </summary>
    internal BigUnsigned(ulong[] source, ulong count, uint capacity)
    {
        small = count;
        words = null;
        if (source != null)
        {
            // The value stays inline only when both count and capacity are below two.
            if (count < 2uL && capacity < 2u)
            {
                small = source[0];
                return;
            }
            words = new ulong[(int)capacity];
            // Words beyond count stay zero in the new array.
            ArrayHelper<ulong>.Copy(source, words, (int)count);
            return;
        }
        if (capacity > 1u)
        {
            words = new ulong[(int)capacity];
            words[0] = count;
            small = 1uL;
        }
    }

    /// <summary>
    /// Gives this value its own copy of the used words, so later in-place writes do not show
    /// through other struct copies. Because the copying constructor stores counts below two inline,
    /// a one-word array becomes inline here, and callers must test words again afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void MakeUnique()
    {
        if (words != null)
        {
            this = new BigUnsigned(words, small, true);
        }
    }

    /// <summary>
    /// Makes words an array of exactly length elements, reallocating it zero-filled when needed; it
    /// neither copies the old words nor changes small.
    /// </summary>
    internal void ResetBuffer(int length)
    {
        if (words == null || words.Length != length)
        {
            words = new ulong[length];
        }
    }

    /// <summary>
    /// Writes a 128-bit value into the existing array without allocating, so words must already be
    /// non-null with room for two words. A zero high half sets the count to one.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void AssignDualWord(UInt128 value)
    {
        ulong[] buffer = words;
        buffer[0] = value.Low;
        if (value.High != 0uL)
        {
            buffer[1] = value.High;
            small = 2uL;
        }
        else
        {
            small = 1uL;
        }
    }

    /// <summary>
    /// Replaces this with a copy whose array has capacity words, and sets the count to capacity so
    /// the extra top words are zero slots for carries. An inline value with capacity one is left
    /// alone.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Widen(uint capacity)
    {
        if (words != null || capacity > 1u)
        {
            this = new BigUnsigned(words, small, capacity);
            small = capacity;
        }
    }

    /// <summary>
    /// Assumes a normalised count: any array with more than one used word is larger than every
    /// ulong.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal int CompareTo(ulong value)
    {
        if (words == null)
        {
            if (small < value)
            {
                return -1;
            }
            if (small > value)
            {
                return 1;
            }
            return 0;
        }
        if (small == 1uL)
        {
            if (words[0] < value)
            {
                return -1;
            }
            if (words[0] > value)
            {
                return 1;
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Three-way comparison with a 128-bit value, word by word from the high end.
    /// </summary>
    internal int CompareTo(UInt128 value)
    {
        if (words == null)
        {
            if (value.High != 0uL)
            {
                return -1;
            }
            if (small > value.Low)
            {
                return 1;
            }
            if (small < value.Low)
            {
                return -1;
            }
            return 0;
        }
        // Relies on a normalised count. Three or more words always exceed a UInt128.
        switch (this.Count)
        {
        case 1:
            if (value.High != 0uL)
            {
                return -1;
            }
            if (words[0] > value.Low)
            {
                return 1;
            }
            if (words[0] < value.Low)
            {
                return -1;
            }
            return 0;
        case 2:
            if (words[1] > value.High)
            {
                return 1;
            }
            if (words[1] < value.High)
            {
                return -1;
            }
            if (words[0] > value.Low)
            {
                return 1;
            }
            if (words[0] < value.Low)
            {
                return -1;
            }
            return 0;
        default:
            return 1;
        }
    }

    /// <summary>
    /// Independent copy of the used words; a one-word array comes back inline.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal BigUnsigned Clone()
    {
        return new BigUnsigned(words, small, true);
    }

    /// <summary>
    /// Marked Conditional, so calls to it are compiled only in DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    internal void AssertValid()
    {
    }

    /// <summary>
    /// Stays inline when the high half is zero; otherwise uses a two-word array.
    /// </summary>
    internal BigUnsigned(UInt128 value)
    {
        if (value.High == 0uL)
        {
            small = value.Low;
            words = null;
        }
        else
        {
            small = 2uL;
            ulong[] buffer = new ulong[2L];
            buffer[0] = value.Low;
            buffer[1] = value.High;
            words = buffer;
        }
    }

    /// <summary>
    /// Builds a value from a 128-bit result and a separate carry. A non-zero carry adds a third
    /// word that holds 1 for carry 1 and ulong.MaxValue for any other non-zero carry.
    /// </summary>
    internal BigUnsigned(UInt128 value, int carry)
    {
        if (carry != 0)
        {
            small = 3uL;
            ulong[] buffer = new ulong[3L];
            buffer[0] = value.Low;
            buffer[1] = value.High;
            buffer[2] = (ulong)(carry == 1 ? 1L : -1L);
            words = buffer;
        }
        else if (value.High == 0uL)
        {
            small = value.Low;
            words = null;
        }
        else
        {
            small = 2uL;
            ulong[] buffer = new ulong[2L];
            buffer[0] = value.Low;
            buffer[1] = value.High;
            words = buffer;
        }
    }

    /// <summary>
    /// The success flag from TryFromDouble is dropped; the value is whatever that method wrote.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal BigUnsigned(double value)
    {
        TryFromDouble(value, out this);
    }

    public static implicit operator BigUnsigned(ulong value)
    {
        return new BigUnsigned(value);
    }

    public static implicit operator BigUnsigned(uint value)
    {
        return new BigUnsigned(value);
    }

    public static explicit operator BigUnsigned(double value)
    {
        return new BigUnsigned(value);
    }

    public static implicit operator BigUnsigned(UInt128 value)
    {
        return new BigUnsigned(value);
    }

    /// <summary>
    /// Keeps the low two words; higher words are dropped.
    /// </summary>
    public static explicit operator UInt128(BigUnsigned value)
    {
        return value.ToDualWord();
    }

    /// <summary>
    /// Narrowing conversions keep only the low word, and the int and uint forms keep only its low
    /// bits; higher words are dropped without a check.
    /// </summary>
    public static explicit operator ulong(BigUnsigned value)
    {
        return value.LowWord;
    }

    public static explicit operator long(BigUnsigned value)
    {
        return (long)value.LowWord;
    }

    public static explicit operator uint(BigUnsigned value)
    {
        return (uint)value.LowWord;
    }

    public static explicit operator int(BigUnsigned value)
    {
        return (int)value.LowWord;
    }

    public static explicit operator double(BigUnsigned value)
    {
        return value.ToDouble();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal UInt128 ToDualWord()
    {
        UInt128 result;
        this.ToDualWord(out result);
        return result;
    }

    /// <summary>
    /// Takes the low two words, with a high half of zero when only one word is used.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ToDualWord(out UInt128 result)
    {
        ulong[] buffer = words;
        if (buffer == null)
        {
            result.Low = small;
            result.High = 0uL;
        }
        else
        {
            result.Low = buffer[0];
            result.High = (small > 1uL) ? buffer[1] : 0UL;
        }
    }

    internal ulong GetLowWord()
    {
        return this.LowWord;
    }

    /// <summary>
    /// Builds a value from up to four words, choosing the count from the highest non-zero word so
    /// the result is normalised. Example: high zero and low.High non-zero gives two words.
    /// </summary>
    internal BigUnsigned(UInt128 high, UInt128 low)
    {
        int count = (high.High != 0uL) ? 4 : ((high.Low != 0uL) ? 3 : ((low.High != 0uL) ? 2 : 1));
        if (count == 1)
        {
            small = low.Low;
            words = null;
            return;
        }
        small = (ulong)count;
        ulong[] buffer = new ulong[count];
        words = buffer;
        buffer[0] = low.Low;
        buffer[1] = low.High;
        // buffer.Length equals count here, so the checks write only the words that fit.
        if (buffer.Length > 2)
        {
            buffer[2] = high.Low;
            if (buffer.Length > 3)
            {
                buffer[3] = high.High;
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal BigUnsigned(uint value)
    {
        small = value;
        words = null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal BigUnsigned(ulong value)
    {
        small = value;
        words = null;
    }

    internal NumberSign Sign
    {
        get
        {
            if (!this.IsNotZero)
            {
                return NumberSign.Zero;
            }
            return NumberSign.Positive;
        }
    }

    internal bool IsZero
    {
        get
        {
            return this.IsZeroCore;
        }
    }

    /// <summary>
    /// Zero is inline 0 or a one-word array holding 0; a longer array is never taken as zero, which
    /// relies on normalisation.
    /// </summary>
    private bool IsZeroCore
    {
        get
        {
            if (words != null)
            {
                return small == 1uL && words[0] == 0uL;
            }
            return small == 0uL;
        }
    }

    internal bool IsNotZero
    {
        get
        {
            return this.IsNotZeroCore;
        }
    }

    /// <summary>
    /// Mirror of IsZeroCore with the same reliance on a normalised count.
    /// </summary>
    private bool IsNotZeroCore
    {
        get
        {
            if (words != null)
            {
                return small != 1uL || words[0] != 0uL;
            }
            return small != 0uL;
        }
    }

    internal bool IsOdd
    {
        get
        {
            return (this.LowWord & 1uL) != 0uL;
        }
    }

    /// <summary>
    /// A negative input keeps its magnitude; the sign result from TryFromBigInteger is not
    /// returned.
    /// </summary>
    internal BigUnsigned(BigInteger value)
    {
        TryFromBigInteger(value, out this);
    }

    /// <summary>
    /// Returns false for a negative input, whose magnitude is stored. Values up to ulong.MaxValue
    /// take the inline path.
    /// </summary>
    internal static bool TryFromBigInteger(BigInteger value, out BigUnsigned result)
    {
        int sign = value.Sign;
        if (sign < 0)
        {
            value = -value;
        }
        if (value <= ulong.MaxValue)
        {
            result.small = (ulong)value;
            result.words = null;
        }
        else
        {
            // ToByteArray gives little-endian two's-complement bytes. After negation the value is
            // non-negative, so a zero top byte is only a sign byte and is trimmed.
            byte[] bytes = value.ToByteArray();
            int length = bytes.Length;
            while (length > 1 && bytes[length - 1] == 0)
            {
                length--;
            }
            // Rounds the byte count up to whole words. Example: 17 bytes give three words, the
            // last holding one byte.
            ulong[] buffer = new ulong[(length + 7) / 8];
            for (int i = 0; i < buffer.Length; i++)
            {
                int offset = i * 8;
                ulong word;
                // Full eight-byte groups are read directly; a final partial group is built byte by
                // byte.
                if (offset + 8 <= bytes.Length)
                {
                    word = BitConverter.ToUInt64(bytes, offset);
                }
                else
                {
                    word = bytes[offset];
                    for (int j = 1; offset + j < bytes.Length; j++)
                    {
                        word |= (ulong)bytes[offset + j] << j * 8;
                    }
                }
                buffer[i] = word;
            }
            result.small = (ulong)buffer.Length;
            result.words = buffer;
        }
        return sign >= 0;
    }

    public static explicit operator BigUnsigned(BigInteger value)
    {
        return new BigUnsigned(value);
    }

    /// <summary>
    /// Values with more than one word go through ToByteArray, which appends a zero byte when the
    /// top bit of the top byte is set, so BigInteger reads a positive number.
    /// </summary>
    public static explicit operator BigInteger(BigUnsigned value)
    {
        ulong[] buffer = value.words;
        if (buffer == null)
        {
            return new BigInteger(value.small);
        }
        if (value.small == 1uL)
        {
            return new BigInteger(buffer[0]);
        }
        return new BigInteger(value.ToByteArray());
    }

    /// <summary>
    /// Produces the little-endian bytes of the value, sized from Log2, plus one zero byte when the
    /// bit count is a multiple of eight. Example: a 72-bit value needs 9 bytes and gets a tenth,
    /// zero byte.
    /// </summary>
    internal byte[] ToByteArray()
    {
        int bits = this.Log2 + 1;
        int extra = ((bits & 7) == 0) ? 1 : 0;
        byte[] bytes = new byte[(bits + 7) / 8 + extra];
        ulong word = this.LowWord;
        int index = 0;
        while (true)
        {
            bytes[index] = (byte)word;
            // Stops at the last value byte; the extra byte, if there is one, stays zero from
            // allocation.
            if (index == bytes.Length - 1 - extra)
            {
                break;
            }
            index++;
            // Every eighth byte starts the next word; other bytes shift the current word down by
            // eight.
            if ((index & 7) != 0)
            {
                word >>= 8;
            }
            else
            {
                word = words[index >> 3];
            }
        }
        return bytes;
    }

    /// <summary>
    /// Binary operators call the mutating methods with copy true on their by-value operand and
    /// return it, relying on the copy flag to keep writes out of arrays shared with the caller's
    /// values.
    /// </summary>
    public static BigUnsigned operator |(BigUnsigned left, UInt128 right)
    {
        left.OrWith(right, true);
        return left;
    }

    public static BigUnsigned operator |(UInt128 left, BigUnsigned right)
    {
        right.OrWith(left, true);
        return right;
    }

    public static BigUnsigned operator |(BigUnsigned left, BigUnsigned right)
    {
        left.OrWith(right, true);
        return left;
    }

    public static BigUnsigned operator &(BigUnsigned left, UInt128 right)
    {
        left.AndWith(right, true);
        return left;
    }

    public static BigUnsigned operator &(UInt128 left, BigUnsigned right)
    {
        right.AndWith(left, true);
        return right;
    }

    public static BigUnsigned operator &(BigUnsigned left, BigUnsigned right)
    {
        left.AndWith(right, true);
        return left;
    }

    public static BigUnsigned operator ++(BigUnsigned value)
    {
        value.Increment(true);
        return value;
    }

    internal void Increment(bool copy = true)
    {
        this.Add(1uL, copy);
    }

    public static BigUnsigned operator --(BigUnsigned value)
    {
        value.Decrement(true);
        return value;
    }

    internal void Decrement(bool copy)
    {
        this.Subtract(1uL, copy);
    }

    public static BigUnsigned operator +(BigUnsigned left, ulong right)
    {
        left.Add(right, true);
        return left;
    }

    public static BigUnsigned operator +(ulong left, BigUnsigned right)
    {
        right.Add(left, true);
        return right;
    }

    public static BigUnsigned operator +(BigUnsigned left, UInt128 right)
    {
        left.Add(right, true);
        return left;
    }

    public static BigUnsigned operator +(UInt128 left, BigUnsigned right)
    {
        right.Add(left, true);
        return right;
    }

    public static BigUnsigned operator +(BigUnsigned left, BigUnsigned right)
    {
        left.Add(right, true);
        return left;
    }

    public static BigUnsigned operator -(BigUnsigned left, ulong right)
    {
        left.Subtract(right, true);
        return left;
    }

    public static BigUnsigned operator -(BigUnsigned left, UInt128 right)
    {
        left.Subtract(right, true);
        return left;
    }

    public static BigUnsigned operator -(BigUnsigned left, BigUnsigned right)
    {
        left.Subtract(right, true);
        return left;
    }

    public static BigUnsigned operator *(BigUnsigned left, ulong right)
    {
        left.Multiply(right, true);
        return left;
    }

    public static BigUnsigned operator *(ulong left, BigUnsigned right)
    {
        right.Multiply(left, true);
        return right;
    }

    public static BigUnsigned operator *(BigUnsigned left, UInt128 right)
    {
        left.Multiply(right, true);
        return left;
    }

    public static BigUnsigned operator *(UInt128 left, BigUnsigned right)
    {
        right.Multiply(left, true);
        return right;
    }

    public static BigUnsigned operator *(BigUnsigned left, BigUnsigned right)
    {
        left.Multiply(right, true);
        return left;
    }

    /// <summary>
    /// Remainder operators run the full division and return only the remainder.
    /// </summary>
    public static ulong operator %(BigUnsigned left, ulong right)
    {
        ulong remainder;
        left.Divide(right, out remainder, true);
        return remainder;
    }

    public static UInt128 operator %(BigUnsigned left, UInt128 right)
    {
        UInt128 remainder;
        left.Divide(right, out remainder, true);
        return remainder;
    }

    public static BigUnsigned operator %(BigUnsigned left, BigUnsigned right)
    {
        BigUnsigned remainder;
        left.Divide(right, out remainder, true);
        return remainder;
    }

    /// <summary>
    /// Division operators discard the remainder.
    /// </summary>
    public static BigUnsigned operator /(BigUnsigned left, ulong right)
    {
        ulong remainder;
        left.Divide(right, out remainder, true);
        return left;
    }

    public static BigUnsigned operator /(BigUnsigned left, UInt128 right)
    {
        UInt128 remainder;
        left.Divide(right, out remainder, true);
        return left;
    }

    public static BigUnsigned operator /(BigUnsigned left, BigUnsigned right)
    {
        BigUnsigned remainder;
        left.Divide(right, out remainder, true);
        return left;
    }

    public static BigUnsigned operator <<(BigUnsigned value, int shift)
    {
        value.ShiftLeft(shift, true);
        return value;
    }

    public static BigUnsigned operator >>(BigUnsigned value, int shift)
    {
        value.ShiftRight(shift, true);
        return value;
    }

    public static bool operator <(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator <=(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator ==(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) == 0;
    }

    public static bool operator !=(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) != 0;
    }

    public static bool operator >(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) > 0;
    }

    public static bool operator >=(BigUnsigned left, ulong right)
    {
        return left.CompareTo(right) >= 0;
    }

    /// <summary>
    /// The mirrored forms call CompareTo on the right operand and invert the test.
    /// </summary>
    public static bool operator <(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) > 0;
    }

    public static bool operator <=(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) >= 0;
    }

    public static bool operator ==(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) == 0;
    }

    public static bool operator !=(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) != 0;
    }

    public static bool operator >(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) < 0;
    }

    public static bool operator >=(ulong left, BigUnsigned right)
    {
        return right.CompareTo(left) <= 0;
    }

    public static bool operator <(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator <=(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator ==(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) == 0;
    }

    public static bool operator !=(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) != 0;
    }

    public static bool operator >(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) > 0;
    }

    public static bool operator >=(BigUnsigned left, UInt128 right)
    {
        return left.CompareTo(right) >= 0;
    }

    public static bool operator <(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) > 0;
    }

    public static bool operator <=(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) >= 0;
    }

    public static bool operator ==(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) == 0;
    }

    public static bool operator !=(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) != 0;
    }

    public static bool operator >(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) < 0;
    }

    public static bool operator >=(UInt128 left, BigUnsigned right)
    {
        return right.CompareTo(left) <= 0;
    }

    public static bool operator <(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator <=(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator ==(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) == 0;
    }

    public static bool operator !=(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) != 0;
    }

    public static bool operator >=(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) >= 0;
    }

    public static bool operator >(BigUnsigned left, BigUnsigned right)
    {
        return left.CompareTo(right) > 0;
    }

    /// <summary>
    /// Starts from the low word and mixes in each further used word, so a one-word array hashes
    /// like the same value held inline.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = this.LowWord.GetHashCode();
        if (words != null)
        {
            for (int i = 1; i < this.Count; i++)
            {
                hash = HashHelper.Combine(hash, words[i].GetHashCode());
            }
        }
        return hash;
    }

    /// <summary>
    /// Value equality through CompareTo, so an inline value and a one-word array holding the same
    /// number are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is BigUnsigned))
        {
            return false;
        }
        BigUnsigned other = (BigUnsigned)obj;
        return this == other;
    }

    /// <summary>
    /// An inline operand is delegated to CompareTo(ulong), negated when this is the array side. Two
    /// arrays compare by used count, then word by word from the top, which needs both counts
    /// normalised.
    /// </summary>
    public int CompareTo(BigUnsigned b)
    {
        if (b.words == null)
        {
            return this.CompareTo(b.small);
        }
        if (words == null)
        {
            return -b.CompareTo(small);
        }
        uint index = this.Count;
        if (index > b.Count)
        {
            return 1;
        }
        if (index < b.Count)
        {
            return -1;
        }
        do
        {
            index--;
            if (words[(int)index] != b.words[(int)index])
            {
                if (words[(int)index] > b.words[(int)index])
                {
                    return 1;
                }
                return -1;
            }
        }
        while (index != 0u);
        return 0;
    }

    /// <summary>
    /// Sets the used count to count. It reallocates when copy is set or the array is too small,
    /// copying at most the old used words; otherwise it zeroes the words between the old count and
    /// the new one in place. An inline value becomes an array whose first word is the old value.
    /// </summary>
    private void Resize(uint count, bool copy)
    {
        ulong[] buffer = words;
        if (buffer != null)
        {
            if (buffer.Length < count | copy)
            {
                buffer = new ulong[(int)count];
                ArrayHelper<ulong>.Copy(words, buffer, Math.Min((int)this.Count, buffer.Length));
                words = buffer;
            }
            else
            {
                for (uint i = this.Count; i < count; i++)
                {
                    buffer[(int)i] = 0uL;
                }
            }
        }
        else
        {
            words = new ulong[(int)count];
            words[0] = small;
        }
        this.Count = count;
    }

    /// <summary>
    /// A Resize that never shrinks: the count becomes the larger of count and the current word
    /// count.
    /// </summary>
    private void Grow(uint count, bool copy)
    {
        this.Resize(Math.Max(count, this.WordCount), copy);
    }

    /// <summary>
    /// Only the low word changes, so the count never grows.
    /// </summary>
    internal void OrWith(ulong value, bool copy = true)
    {
        if (words == null)
        {
            small |= value;
            return;
        }
        if (copy)
        {
            this.MakeUnique();
        }
        words[0] |= value;
    }

    /// <summary>
    /// A non-zero high half forces at least two words before both halves are or-ed in; otherwise
    /// only the low word changes.
    /// </summary>
    internal void OrWith(UInt128 value, bool copy = true)
    {
        if (value.High == 0uL)
        {
            if (copy)
            {
                this.MakeUnique();
            }
            // MakeUnique may have turned a one-word array inline, so the form is tested after it.
            if (words == null)
            {
                small |= value.Low;
            }
            else
            {
                words[0] |= value.Low;
            }
        }
        else
        {
            this.Grow(2u, copy);
            words[0] |= value.Low;
            words[1] |= value.High;
        }
    }

    /// <summary>
    /// The result fits in two words, so the count drops to at most two. With copy true a new
    /// two-word array or an inline value replaces the shared array.
    /// </summary>
    internal void AndWith(UInt128 value, bool copy = true)
    {
        if (words == null)
        {
            small &= value.Low;
            return;
        }
        ulong low = words[0] & value.Low;
        // A one-word array has no second word to mask.
        ulong high = (this.Count > 1u) ? (words[1] & value.High) : 0uL;
        if (high != 0uL)
        {
            if (copy)
            {
                words = new ulong[2L];
            }
            words[0] = low;
            words[1] = high;
            this.Count = 2u;
            return;
        }
        if (copy)
        {
            small = low;
            words = null;
            return;
        }
        // With copy false the array is reused with a count of one; stale words above it are no
        // longer counted.
        words[0] = low;
        this.Count = 1u;
    }

    /// <summary>
    /// A multi-word operand grows this to at least its length and or-s word by word; a one-word
    /// operand touches only the low word.
    /// </summary>
    internal void OrWith(BigUnsigned value, bool copy = true)
    {
        uint count = value.WordCount;
        if (count > 1u)
        {
            this.Grow(count, copy);
            for (int i = 0; i < count; i++)
            {
                words[i] |= value.words[i];
            }
            return;
        }
        if (copy)
        {
            this.MakeUnique();
        }
        ulong low = value.LowWord;
        if (words == null)
        {
            small |= low;
            return;
        }
        words[0] |= low;
    }

    /// <summary>
    /// The result is no longer than the shorter operand. The loop keeps the count at the highest
    /// non-zero word, so the result stays normalised.
    /// </summary>
    internal void AndWith(BigUnsigned value, bool copy = true)
    {
        if (copy)
        {
            this.MakeUnique();
        }
        if (value.words != null)
        {
            if (words != null)
            {
                uint count = Math.Min(this.Count, value.Count);
                // The count starts at one, so an all-zero result is a one-word zero.
                this.Count = 1u;
                for (uint i = 0u; i < count; i++)
                {
                    ref ulong word = ref words[(int)i];
                    if ((word &= value.words[(int)i]) != 0uL)
                    {
                        this.Count = i + 1u;
                    }
                }
            }
            else
            {
                small &= value.words[0];
            }
        }
        else if (words != null)
        {
            // An inline operand clears every word above the lowest, which the count of one
            // expresses without touching them.
            words[0] &= value.small;
            this.Count = 1u;
        }
        else
        {
            small &= value.small;
        }
    }

    /// <summary>
    /// The overflow test relies on unsigned wraparound: the sum is below the addend exactly when a
    /// carry came out. Example: inline ulong.MaxValue plus 2 leaves small at 1, then grows to the
    /// words 1 and 1.
    /// </summary>
    internal void Add(ulong value, bool copy)
    {
        ulong[] buffer = words;
        if (buffer == null)
        {
            if ((small += value) < value)
            {
                this.Resize(2u, copy);
                words[1] = 1uL;
            }
            return;
        }
        ulong sum = buffer[0] + value;
        if (sum >= value)
        {
            // No carry. With copy, a one-word array goes inline holding the sum and a longer one
            // is duplicated before the write; adding zero changes nothing, so no copy is made.
            if (copy)
            {
                if (this.Count == 1u)
                {
                    words = null;
                    small = sum;
                    return;
                }
                if (value != 0uL)
                {
                    this.MakeUnique();
                    words[0] = sum;
                    return;
                }
            }
            else
            {
                buffer[0] = sum;
            }
            return;
        }
        // Carry out of the low word: write it, then ripple the carry from word 1.
        if (copy)
        {
            this.MakeUnique();
        }
        words[0] = sum;
        this.PropagateCarry(1u);
    }

    /// <summary>
    /// Adds one from index upward while words wrap to zero. Reaching the used count appends a top
    /// word of one through Resize with copy false, so the caller must already own the array.
    /// Example: words 5 and MaxValue with a carry at index 1 become 5, 0, 1.
    /// </summary>
    private void PropagateCarry(uint index)
    {
        uint count = this.Count;
        ulong word;
        do
        {
            if (index == count)
            {
                this.Resize(index + 1u, false);
                words[(int)index] = 1uL;
                return;
            }
            ref ulong current = ref words[(int)index++];
            word = current + 1uL;
            current = word;
        }
        while (word == 0uL);
    }

    internal void Add(UInt128 value, bool copy)
    {
        if (value.High == 0uL)
        {
            this.Add(value.Low, copy);
            return;
        }
        // In inline form the sum is computed in a UInt128. Any carry becomes a third word.
        if (words == null)
        {
            int carry = value.AddOverflow(new UInt128(small)) ? 1 : 0;
            this = new BigUnsigned(value, carry);
            return;
        }
        if (copy)
        {
            // Sizes the copy ahead: two words at least, and three when both top bits are set,
            // because that sum must carry out. Other carries still go through PropagateCarry.
            this.Widen((this.Count == 2u && (words[1] & value.High & 9223372036854775808UL) != 0uL) ? 3u : Math.Max(2u, this.Count));
        }
        else if (this.Count == 1u)
        {
            // In place with a count of one, the second word is cleared before use, which needs an
            // array with at least two slots.
            words[1] = 0uL;
            this.Count = 2u;
        }
        ulong[] buffer = words;
        ref ulong lowWord = ref buffer[0];
        ulong sum;
        lowWord = (sum = lowWord + value.Low);
        bool carried;
        // A carry from the low halves goes into word 1 first; if that wraps, carried keeps it for
        // word 2.
        if (sum < value.Low)
        {
            ref ulong highWord = ref buffer[1];
            sum = highWord + 1uL;
            highWord = sum;
            carried = (sum == 0uL);
        }
        else
        {
            carried = false;
        }
        ref ulong high = ref buffer[1];
        high = (sum = high + value.High);
        // Either source of carry continues at word 2.
        if (carried | sum < value.High)
        {
            this.PropagateCarry(2u);
        }
    }

    /// <summary>
    /// Adds word by word over the operand's length, then ripples any final carry through the rest.
    /// </summary>
    internal void Add(BigUnsigned value, bool copy)
    {
        uint count = value.WordCount;
        if (count <= 1u)
        {
            this.Add(value.LowWord, copy);
            return;
        }
        uint length = this.WordCount;
        if (copy)
        {
            uint newLength;
            // Adds an extra word only when the lengths match and both top words have the top bit
            // set, the case where a carry out is certain.
            if (length != count || (words[(int)length - 1] & value.words[(int)length - 1] & 9223372036854775808UL) == 0uL)
            {
                newLength = Math.Max(length, count);
            }
            else
            {
                newLength = length + 1u;
            }
            this.Widen(newLength);
        }
        else if (count > length)
        {
            // In place, a longer operand first extends this with zero words.
            this.Resize(length = count, false);
        }
        bool carry = false;
        uint index = 0u;
        ulong[] target = words;
        ulong[] source = value.words;
        do
        {
            ulong word = target[(int)index];
            ulong addend = source[(int)index];
            // The incoming carry is added before the addend. If that wraps to zero the word
            // becomes zero, the second addition cannot overflow, and the carry stays set;
            // otherwise the second addition decides the carry.
            if (carry)
            {
                carry = (word = word + 1uL) == 0uL;
            }
            if ((target[(int)index] = word + addend) < addend)
            {
                carry = true;
            }
            index++;
        }
        while (index < count);
        if (carry)
        {
            this.PropagateCarry(index);
        }
    }

    /// <summary>
    /// Returns true when the result went below zero, leaving the wrapped bits in place.
    /// </summary>
    internal bool Subtract(ulong value, bool copy)
    {
        ulong[] buffer = words;
        ulong low;
        // The loop repeats only when copying turned a one-word array inline through MakeUnique, so
        // the inline branch finishes the work.
        do
        {
            if (buffer == null)
            {
                bool borrow = small < value;
                small -= value;
                return borrow;
            }
            low = buffer[0];
            if (low >= value)
            {
                low -= value;
                if (!copy)
                {
                    buffer[0] = low;
                }
                else if (value != 0uL)
                {
                    if (this.Count == 1u)
                    {
                        words = null;
                        small = low;
                    }
                    else
                    {
                        this.MakeUnique();
                        words[0] = low;
                    }
                }
                return false;
            }
            if (!copy)
            {
                break;
            }
            this.MakeUnique();
            buffer = words;
        }
        while (buffer == null);
        // Borrow out of the low word: decrement higher words while they wrap to all ones.
        buffer[0] = low - value;
        int index = 1;
        uint count = (uint)small;
        ulong word;
        do
        {
            // Running past the top word means the whole value went below zero.
            if (index == count)
            {
                return true;
            }
            ref ulong current = ref buffer[index++];
            word = current - 1uL;
            current = word;
        }
        while (word == ulong.MaxValue);
        // Drops top words that became zero, so the count stays normalised.
        while (small > 1uL && buffer[small - 1uL] == 0uL)
        {
            small--;
        }
        return false;
    }

    internal bool Subtract(UInt128 value, bool copy)
    {
        if (value.High == 0uL)
        {
            return this.Subtract(value.Low, copy);
        }
        ulong[] buffer = words;
        uint count;
        ulong low;
        // A one-word value is always smaller than a value with a non-zero high half, so the
        // wrapped 128-bit difference is stored and true is returned.
        if (buffer == null || (count = this.Count) == 1u)
        {
            low = (buffer != null) ? buffer[0] : small;
            value.Low = low - value.Low;
            // 0 - High, minus one more when the low half borrowed, forms the two's-complement high
            // word.
            value.High = 0uL - value.High;
            if (value.Low > low)
            {
                value.High--;
            }
            this.Assign(value, copy);
            return true;
        }
        if (copy)
        {
            this.MakeUnique();
            buffer = words;
        }
        low = buffer[0] - value.Low;
        ulong high = buffer[1] - value.High;
        // With a low borrow the high word is decremented again, and it borrows when the result is
        // not below the original; without one it borrows only when it grew.
        bool borrow = (low > buffer[0]) ? ((high = high - 1uL) >= buffer[1]) : (high > buffer[1]);
        buffer[0] = low;
        buffer[1] = high;
        int index = 2;
        while (borrow)
        {
            if (index == count)
            {
                return true;
            }
            ref ulong current = ref buffer[index++];
            ulong word = current - 1uL;
            current = word;
            borrow = (word == ulong.MaxValue);
        }
        while (small > 1uL && buffer[small - 1uL] == 0uL)
        {
            small--;
        }
        return false;
    }

    internal bool Subtract(BigUnsigned value, bool copy)
    {
        ulong[] source = value.words;
        if (source == null)
        {
            return this.Subtract(value.small, copy);
        }
        uint count = value.Count;
        if (count <= 1u)
        {
            return this.Subtract(source[0], copy);
        }
        uint length = this.WordCount;
        if (copy)
        {
            this.Widen(length = Math.Max(length, count));
        }
        else if (count > length)
        {
            this.Resize(length = count, false);
        }
        uint index = 0u;
        ulong[] target = words;
        bool borrow = false;
        do
        {
            ulong subtrahend = source[(int)index];
            ulong word = target[(int)index];
            // With an incoming borrow the word is decremented first and borrows again when it was
            // at most the subtrahend; without one it borrows only when strictly smaller.
            borrow = borrow ? (word-- <= subtrahend) : (word < subtrahend);
            target[(int)index] = word - subtrahend;
            index++;
        }
        while (index < count);
        while (borrow)
        {
            if (index == length)
            {
                return true;
            }
            ref ulong current = ref target[(int)index++];
            ulong word = current - 1uL;
            current = word;
            borrow = (word == ulong.MaxValue);
        }
        while (small > 1uL && target[small - 1uL] == 0uL)
        {
            small--;
        }
        return false;
    }

    /// <summary>
    /// Drops zero top words but keeps at least one; it needs a non-null array.
    /// </summary>
    private void Normalize()
    {
        while (small > 1uL && words[small - 1uL] == 0uL)
        {
            small--;
        }
    }

    /// <summary>
    /// With copy, the shared array is dropped for an inline value; without it, the array is reused
    /// as a one-word value.
    /// </summary>
    internal void Assign(ulong value, bool copy)
    {
        if (words == null)
        {
            small = value;
        }
        else if (copy)
        {
            small = value;
            words = null;
        }
        else
        {
            words[0] = value;
            small = 1uL;
        }
    }

    /// <summary>
    /// Resize with copy reallocates, so a shared array is not written.
    /// </summary>
    internal void Assign(UInt128 value, bool copy)
    {
        if (value.High == 0uL)
        {
            this.Assign(value.Low, copy);
            return;
        }
        this.Resize(2u, copy);
        words[1] = value.High;
        words[0] = value.Low;
    }

    /// <summary>
    /// A new array is made when copying, when this is inline, or when the current array is no
    /// longer than count; otherwise the existing array is overwritten. In the new-array case a
    /// one-word source goes inline.
    /// </summary>
    internal void Assign(BigUnsigned value, bool copy)
    {
        ulong[] source = value.words;
        if (source == null)
        {
            this.Assign(value.small, copy);
            return;
        }
        uint count = value.Count;
        if (copy || words == null || count >= words.Length)
        {
            if (count == 1u)
            {
                small = source[0];
                words = null;
                return;
            }
            words = new ulong[(int)count];
        }
        small = count;
        ArrayHelper<ulong>.Copy(source, words, (int)count);
    }

    /// <summary>
    /// Factors 0, 1 and 2 take shortcuts, counts up to three use fixed-width widening multiplies,
    /// and longer values use one schoolbook pass over the words, four at a time.
    /// </summary>
    internal void Multiply(ulong factor, bool copy)
    {
        switch (factor)
        {
        case 0uL:
            this.Assign(0uL, copy);
            return;
        case 1uL:
            return;
        case 2uL:
            this.ShiftLeftOne(copy);
            return;
        }
        ulong[] buffer = words;
        // Inline: the full 128-bit product either fits back into small or becomes a two-word
        // array.
        if (buffer == null)
        {
            ulong high;
            small = MathUtil.MultiplyFull(small, factor, out high);
            if (high != 0uL)
            {
                words = new ulong[] { small, high };
                this.Length = 2u;
            }
            return;
        }
        uint count = this.Count;
        switch (count)
        {
        case 1u:
        {
            ulong high;
            ulong low = MathUtil.MultiplyFull(buffer[0], factor, out high);
            if (high != 0uL)
            {
                this.Resize(2u, copy);
                words[1] = high;
                words[0] = low;
                return;
            }
            // Under copy a one-word array goes inline, so the shared array is not written.
            if (copy)
            {
                small = low;
                words = null;
            }
            else
            {
                buffer[0] = low;
            }
            return;
        }
        case 2u:
        {
            ulong top;
            ulong middle;
            // Multiplies the two words by factor into low, middle and top words; the count becomes
            // three only when top is non-zero.
            ulong low = UInt128.BigMul(buffer[1], buffer[0], factor, out top, out middle);
            if (top != 0uL)
            {
                this.Resize(3u, copy);
                words[2] = top;
            }
            else
            {
                this.Resize(2u, copy);
            }
            words[1] = middle;
            words[0] = low;
            return;
        }
        case 3u:
        {
            ulong top;
            ulong upper;
            ulong middle;
            ulong low = UInt128.Multiply192By64(buffer[2], buffer[1], buffer[0], factor, out top, out upper, out middle);
            if (top != 0uL)
            {
                this.Resize(4u, copy);
                words[3] = top;
            }
            else
            {
                this.Resize(3u, copy);
            }
            words[2] = upper;
            words[1] = middle;
            words[0] = low;
            return;
        }
        default:
        {
            // Room for the product from the bit lengths of both factors, rounded up to words.
            // Example: a 300-bit value (Log2 299) times a factor with HighestBit 9 needs (299 + 9
            // + 2 + 63) >> 6 = 5 words.
            uint length = (uint)(this.Log2 + MathUtil.HighestBit(factor) + 2 + 63 >> 6);
            this.Resize(length, copy);
            buffer = words;
            ulong carry = 0uL;
            uint index = 0u;
            ulong low0;
            ulong high0;
            // Each pass multiplies four words, chaining each high half into the next word's sum;
            // the last high half carries into the next pass. This branch has at least four words,
            // so the first pass stays in range.
            do
            {
                low0 = MathUtil.MultiplyFull(buffer[(int)index], factor, out high0);
                MathUtil.AddWithCarry(ref low0, carry, ref high0);
                ulong high1;
                ulong low1 = MathUtil.MultiplyFull(buffer[(int)index + 1], factor, out high1);
                MathUtil.AddWithCarry(ref high0, low1, ref high1);
                ulong high2;
                ulong low2 = MathUtil.MultiplyFull(buffer[(int)index + 2], factor, out high2);
                MathUtil.AddWithCarry(ref high1, low2, ref high2);
                ulong high3;
                ulong low3 = MathUtil.MultiplyFull(buffer[(int)index + 3], factor, out high3);
                MathUtil.AddWithCarry(ref high2, low3, ref high3);
                buffer[(int)index] = low0;
                buffer[(int)index + 1] = high0;
                buffer[(int)index + 2] = high1;
                buffer[(int)index + 3] = high2;
                carry = high3;
                index += 4u;
            }
            while (index + 4u <= count);
            // The words left over after the last group of four are finished one at a time.
            for (; index < count; index++)
            {
                low0 = MathUtil.MultiplyFull(buffer[(int)index], factor, out high0);
                MathUtil.AddWithCarry(ref low0, carry, ref high0);
                buffer[(int)index] = low0;
                carry = high0;
            }
            if (carry != 0uL)
            {
                buffer[(int)index++] = carry;
            }
            // The count is the number of words written, including a final carry word.
            this.Length = index;
            return;
        }
        }
    }

    /// <summary>
    /// Multiplies by the 128-bit value high:low, where high is expected to be non-zero. The caller
    /// Multiply(DualWord) routes zero-high values to the single-word path. Zero stays zero.
    /// </summary>
    private void Multiply(ulong high, ulong low, bool copy)
    {
        if (this.IsZero)
        {
            return;
        }
        ulong[] buffer = words;
        if (buffer == null)
        {
            ulong top;
            ulong middle;
            // Inline: the value times the 128-bit factor gives two or three words, three only when
            // top is non-zero.
            ulong first = UInt128.BigMul(high, low, small, out top, out middle);
            if (top != 0uL)
            {
                words = new ulong[] { first, middle, top };
                this.Length = 3u;
                return;
            }
            words = new ulong[] { first, middle };
            this.Length = 2u;
            return;
        }
        uint count = this.Count;
        if (count == 1u)
        {
            ulong top;
            ulong middle;
            ulong first = UInt128.BigMul(high, low, buffer[0], out top, out middle);
            if (top != 0uL)
            {
                this.Resize(3u, copy);
                words[2] = top;
            }
            else
            {
                this.Resize(2u, copy);
            }
            words[1] = middle;
            words[0] = first;
            return;
        }
        if (count == 2u)
        {
            ulong word3;
            ulong word2;
            ulong word1;
            // Two words times two words give up to four product words, word0 lowest.
            ulong word0 = UInt128.BigMul(buffer[1], buffer[0], high, low, out word3, out word2, out word1);
            if (word3 != 0uL)
            {
                this.Resize(4u, copy);
                words[3] = word3;
            }
            else
            {
                this.Resize(3u, copy);
            }
            words[2] = word2;
            words[1] = word1;
            words[0] = word0;
            return;
        }
        // Room for the product, with high sitting in the upper 64 bits of the factor. Example: a
        // 200-bit value (Log2 199) and high with HighestBit 5 need (199 + 69 + 2 + 63) >> 6 = 5
        // words.
        uint length = (uint)(this.Log2 + (MathUtil.HighestBit(high) + 64) + 2 + 63 >> 6);
        // This resize always copies, so for three or more words the caller's copy flag has no
        // effect.
        this.Resize(length, true);
        buffer = words;
        uint index = 0u;
        ulong carryLow = 0uL;
        ulong carryHigh = 0uL;
        ulong p0;
        ulong p1;
        ulong p2;
        // Three words per pass: each word times low lands in its own column and the next, and each
        // word times high lands one column further. The column sums and the two carry words from
        // the previous pass accumulate into p0 to p4.
        do
        {
            p0 = MathUtil.MultiplyFull(buffer[(int)index], low, out p1);
            MathUtil.AddWithCarry(ref p0, carryLow, ref p1);
            // p2 and p3 start at zero to gather carries, and the high halves x0High and x1High
            // are added after, so no carry lands on a word that may already be full.
            ulong x0High;
            ulong x0 = MathUtil.MultiplyFull(buffer[(int)index], high, out x0High);
            p2 = 0uL;
            MathUtil.AddWithCarry(ref p1, carryHigh, ref p2);
            MathUtil.AddWithCarry(ref p1, x0, ref p2);
            ulong y1High;
            ulong y1 = MathUtil.MultiplyFull(buffer[(int)index + 1], low, out y1High);
            MathUtil.AddWithCarry(ref p1, y1, ref p2);
            ulong p3 = 0uL;
            MathUtil.AddWithCarry(ref p2, x0High, ref p3);
            ulong x1High;
            ulong x1 = MathUtil.MultiplyFull(buffer[(int)index + 1], high, out x1High);
            MathUtil.AddWithCarry(ref p2, y1High, ref p3);
            MathUtil.AddWithCarry(ref p2, x1, ref p3);
            ulong y2High;
            ulong y2 = MathUtil.MultiplyFull(buffer[(int)index + 2], low, out y2High);
            MathUtil.AddWithCarry(ref p2, y2, ref p3);
            ulong p4;
            ulong x2 = MathUtil.MultiplyFull(buffer[(int)index + 2], high, out p4);
            MathUtil.AddWithCarry(ref p3, x1High, ref p4);
            MathUtil.AddWithCarry(ref p3, y2High, ref p4);
            MathUtil.AddWithCarry(ref p3, x2, ref p4);
            buffer[(int)index] = p0;
            buffer[(int)index + 1] = p1;
            buffer[(int)index + 2] = p2;
            carryLow = p3;
            carryHigh = p4;
            index += 3u;
        }
        while (index + 3u <= count);
        // Words left over after the groups of three are done one at a time, with the same two
        // carry words.
        while (index < count)
        {
            p0 = MathUtil.MultiplyFull(buffer[(int)index], low, out p1);
            ulong x0 = MathUtil.MultiplyFull(buffer[(int)index], high, out p2);
            if ((p0 = p0 + carryLow) < carryLow)
            {
                p1++;
            }
            if ((p1 = p1 + carryHigh) < carryHigh)
            {
                p2++;
            }
            if ((p1 = p1 + x0) < x0)
            {
                p2++;
            }
            buffer[(int)index++] = p0;
            carryLow = p1;
            carryHigh = p2;
        }
        // Writes the pending carries: both words when the high carry is non-zero, otherwise only a
        // non-zero low carry.
        if (carryHigh != 0uL)
        {
            buffer[(int)index++] = carryLow;
            buffer[(int)index++] = carryHigh;
        }
        else if (carryLow != 0uL)
        {
            buffer[(int)index++] = carryLow;
        }
        this.Length = index;
    }

    internal bool IsSingleWord
    {
        get
        {
            return this.WordCount <= 1u;
        }
    }

    internal bool IsAtMostTwoWords
    {
        get
        {
            return this.WordCount <= 2u;
        }
    }

    internal void Multiply(UInt128 value, bool copy)
    {
        if (value.High == 0uL)
        {
            this.Multiply(value.Low, copy);
            return;
        }
        this.Multiply(value.High, value.Low, copy);
    }

    /// <summary>
    /// Hands off to the narrower multiplies when either side has at most two words; otherwise it
    /// builds a full schoolbook product in a new array.
    /// </summary>
    internal void Multiply(BigUnsigned value, bool copy)
    {
        ulong[] other = value.words;
        if (other == null)
        {
            this.Multiply(value.small, copy);
            return;
        }
        uint otherCount = value.Count;
        if (otherCount == 1u)
        {
            this.Multiply(other[0], copy);
            return;
        }
        ulong[] mine = words;
        if (mine == null)
        {
            // An inline this multiplies a copy of the operand by its value and takes the result;
            // copy true guards the operand's array.
            value.Multiply(small, true);
            this = value;
            return;
        }
        uint myCount = this.Count;
        if (myCount == 1u)
        {
            value.Multiply(mine[0], true);
            this = value;
            return;
        }
        // Keeps the longer operand in mine so the inner loop runs over more words. A two-word this
        // against a longer operand uses the 128-bit path on the operand instead.
        if (myCount < otherCount)
        {
            if (otherCount == 2u)
            {
                value.Multiply(mine[1], mine[0], true);
                this = value;
                return;
            }
            Utilities.Swap<ulong[]>(ref mine, ref other);
            Utilities.Swap<uint>(ref myCount, ref otherCount);
        }
        else if (otherCount == 2u)
        {
            this.Multiply(other[1], other[0], copy);
            return;
        }
        // Product length from the summed bit lengths, rounded up. Example: two 130-bit values
        // (Log2 129) need (129 + 129 + 2 + 63) >> 6 = 5 words.
        ulong[] product = new ulong[this.Log2 + value.Log2 + 2 + 63 >> 6];
        uint index = 0u;
        // Row i adds mine times other[i] into product from column i, three words per step, with
        // shorter tails when one or two words remain.
        for (int i = 0; i < otherCount; i++)
        {
            ulong factor = other[i];
            ulong carry = 0uL;
            index = (uint)i;
            int j = 0;
            do
            {
                long remaining = myCount - j;
                if (remaining == 1L)
                {
                    ulong single = product[(int)index];
                    ulong singleHigh;
                    ulong singleLow = MathUtil.MultiplyFull(mine[j], factor, out singleHigh);
                    MathUtil.AddWithCarry(ref single, carry, ref singleHigh);
                    MathUtil.AddWithCarry(ref single, singleLow, ref singleHigh);
                    product[(int)index++] = single;
                    carry = singleHigh;
                    break;
                }
                else if (remaining == 2L)
                {
                    ulong first = product[(int)index];
                    carry = MathUtil.AddWithCarry(ref first, carry);
                    ulong second = product[(int)index + 1];
                    ulong firstHigh;
                    ulong firstLow = MathUtil.MultiplyFull(mine[j], factor, out firstHigh);
                    MathUtil.AddWithCarry(ref first, firstLow, ref carry);
                    product[(int)index] = first;
                    carry = MathUtil.AddWithCarry(ref second, carry);
                    ulong secondHigh;
                    ulong secondLow = MathUtil.MultiplyFull(mine[j + 1], factor, out secondHigh);
                    MathUtil.AddWithCarry(ref second, firstHigh, ref carry);
                    MathUtil.AddWithCarry(ref second, secondLow, ref carry);
                    product[(int)index + 1] = second;
                    carry += secondHigh;
                    index += 2u;
                    break;
                }
                else
                {
                    ulong sum0 = product[(int)index];
                    ulong sum1 = product[(int)index + 1];
                    ulong carry0 = MathUtil.AddWithCarry(ref sum0, carry);
                    ulong sum2 = product[(int)index + 2];
                    ulong high0;
                    ulong low0 = MathUtil.MultiplyFull(mine[j], factor, out high0);
                    MathUtil.AddWithCarry(ref sum0, low0, ref carry0);
                    product[(int)index] = sum0;
                    ulong carry1 = 0uL;
                    MathUtil.AddWithCarry(ref sum1, high0, ref carry1);
                    ulong high1;
                    ulong low1 = MathUtil.MultiplyFull(mine[j + 1], factor, out high1);
                    MathUtil.AddWithCarry(ref sum1, low1, ref carry1);
                    MathUtil.AddWithCarry(ref sum1, carry0, ref carry1);
                    product[(int)index + 1] = sum1;
                    ulong low2 = MathUtil.MultiplyFull(mine[j + 2], factor, out carry);
                    MathUtil.AddWithCarry(ref sum2, carry1, ref carry);
                    MathUtil.AddWithCarry(ref sum2, high1, ref carry);
                    MathUtil.AddWithCarry(ref sum2, low2, ref carry);
                    product[(int)index + 2] = sum2;
                    index += 3u;
                }
                j += 3;
            }
            while (j < myCount);
            // A row's final carry goes into the next column, which is still zero because earlier
            // rows reach only the column below it.
            if (carry != 0uL)
            {
                product[(int)index++] = carry;
            }
        }
        // index after the last row marks the product length; the new array replaces words, so
        // neither operand's array was written.
        words = product;
        this.Length = index;
    }

    /// <summary>
    /// Zero-based index of the highest set bit: (count - 1) * 64 plus the top word's bit index.
    /// Example: two words with top word 1 give 64.
    /// </summary>
    internal int Log2
    {
        get
        {
            if (words != null)
            {
                return (int)(small - 1uL << 6) + MathUtil.HighestBit(words[small - 1uL]);
            }
            return MathUtil.HighestBit(small);
        }
    }

    /// <summary>
    /// Counts leading zeros within the top used word only.
    /// </summary>
    internal int LeadingZeros
    {
        get
        {
            return MathUtil.LeadingZeroCount(this.HighWord);
        }
    }

    /// <summary>
    /// Counts whole zero words from the bottom, 64 bits each, then the zeros in the first non-zero
    /// word.
    /// </summary>
    internal int TrailingZeros
    {
        get
        {
            ulong[] buffer = words;
            if (buffer == null)
            {
                return MathUtil.TrailingZeroCount(small);
            }
            int zeros = 0;
            uint index = 0u;
            uint count = this.Count;
            do
            {
                ulong word = buffer[(int)index];
                if (word != 0uL)
                {
                    return zeros + MathUtil.TrailingZeroCount(word);
                }
                zeros += 64;
                index++;
            }
            while (index < count);
            return zeros;
        }
    }

    /// <summary>
    /// The static forms divide a by-value copy with copy true and return it as the quotient.
    /// </summary>
    internal static BigUnsigned DivRem(BigUnsigned value, ulong divisor, out ulong remainder)
    {
        value.Divide(divisor, out remainder, true);
        return value;
    }

    internal static BigUnsigned DivRem(BigUnsigned value, UInt128 divisor, out UInt128 remainder)
    {
        value.Divide(divisor, out remainder, true);
        return value;
    }

    internal static BigUnsigned DivRem(BigUnsigned value, BigUnsigned divisor, out BigUnsigned remainder)
    {
        value.Divide(divisor, out remainder, true);
        return value;
    }

    /// <summary>
    /// Scales the two-word estimate by 2^exponent; the negated test maps infinity and NaN to
    /// positive infinity.
    /// </summary>
    internal double ToDouble()
    {
        int exponent;
        double result = this.ToDouble(out exponent) * MathUtil.Pow2(exponent);
        if (!(result <= double.MaxValue))
        {
            return double.PositiveInfinity;
        }
        return result;
    }

    /// <summary>
    /// Approximates from the top two words only: top * 2^64 + next, with exponent counting the
    /// dropped words in bits. Example: four words give exponent 128.
    /// </summary>
    internal double ToDouble(out int exponent)
    {
        if (words == null)
        {
            exponent = 0;
            return small;
        }
        if (this.Count == 1u)
        {
            exponent = 0;
            return words[0];
        }
        uint count = this.Count;
        exponent = ((int)count - 2) * 64;
        return words[(int)count - 1] * MathUtil.Pow2(64) + words[(int)count - 2];
    }

    /// <summary>
    /// Reads the IEEE 754 fields: shift is the unbiased exponent minus 52 and the mantissa gains
    /// its implicit leading bit, so the value is mantissa * 2^shift. Example: 3.0 gives shift -51
    /// and mantissa 3 * 2^51, which shifts right to 3. Values below one give zero, and the return
    /// is false for negative values and NaN.
    /// </summary>
    internal static bool TryFromDouble(double value, out BigUnsigned result)
    {
        if (value >= 1)
        {
            ulong bits = MathUtil.DoubleToUInt64Bits(value);
            int shift = (int)(bits >> 52) - 1023 - 52;
            ulong mantissa = (bits | 4503599627370496UL) & 9007199254740991UL;
            if (shift > 0)
            {
                result = mantissa;
                result = result << shift;
                return true;
            }
            result = mantissa >> -shift;
            return true;
        }
        result = default(BigUnsigned);
        return value >= 0;
    }

    internal void Divide(BigUnsigned divisor, bool copy = true)
    {
        BigUnsigned remainder;
        this.Divide(divisor, out remainder, copy);
    }

    /// <summary>
    /// Produces a DoubleDouble and a binary exponent for the top bits of the value. The top two
    /// words are aligned as a 106-bit window, the width of two 53-bit mantissas.
    /// </summary>
    private void ToDoubleDouble(out DoubleDouble result, out int exponent, bool round)
    {
        ulong[] buffer = words;
        if (buffer == null)
        {
            result = DoubleDouble.FromUInt64(small);
            exponent = 0;
            return;
        }
        uint count = (uint)small;
        if (count == 1u)
        {
            result = DoubleDouble.FromUInt64(buffer[0]);
            exponent = 0;
            return;
        }
        ulong high = buffer[(int)count - 1];
        ulong low = buffer[(int)count - 2];
        // Example: two words with top word 1 hold 65 bits, so shift is 41 and exponent -41 before
        // the adjustment below.
        int shift = 106 - (128 - MathUtil.LeadingZeroCount(high));
        exponent = ((int)count - 2 << 6) - shift;
        if (shift > 0)
        {
            high = (high << shift | low >> 64 - shift);
            low <<= shift;
            // Bits from the third word fill the vacated low bits; with only two words nothing
            // below was lost, so rounding is skipped.
            if (count > 2u)
            {
                low |= buffer[(int)count - 3] >> 64 - shift;
            }
            else
            {
                round = false;
            }
        }
        else if (shift < 0)
        {
            shift = -shift;
            low = (high << 64 - shift | low >> shift);
            high >>= shift;
        }
        // Adding one unit of the last kept bit makes the estimate no smaller than the true value.
        if (round)
        {
            if ((low = low + 1uL) == 0uL)
            {
                high++;
            }
        }
        // top times 2^64 plus bottom equals the 106-bit window times 2^11, which this minus 11
        // undoes.
        exponent -= 11;
        ulong top = high << 11 | low >> 53;
        ulong bottom = low << 11;
        DoubleDouble.Create(top * 1.8446744073709552E+19, (double)bottom, out result);
    }

    /// <summary>
    /// Inline values and one- or two-word values divide directly; longer values use the general
    /// division with a one-word divisor.
    /// </summary>
    internal void Divide(ulong divisor, out ulong remainder, bool copy = true)
    {
        ulong[] buffer = words;
        if (buffer == null)
        {
            small = MathUtil.QuotientWithRemainder(small, divisor, out remainder);
            return;
        }
        switch (this.Count)
        {
        case 1u:
            this.Assign(MathUtil.QuotientWithRemainder(buffer[0], divisor, out remainder), copy);
            break;
        case 2u:
            this.Assign(UInt128.DivRem(new UInt128(buffer[1], buffer[0]), divisor, out remainder), copy);
            break;
        default:
        {
            BigUnsigned remainderValue;
            this.Divide(new BigUnsigned(divisor), out remainderValue, copy);
            remainder = remainderValue.LowWord;
            break;
        }
        }
    }

    /// <summary>
    /// Turns a DoubleDouble quotient estimate and a binary exponent into an integer quotient, backs
    /// it off until quotient * divisor is at most remainder, then subtracts that product from
    /// remainder. The high double's mantissa forms the top of a 106-bit integer, the low double's
    /// mantissa is added or subtracted beneath it, and the whole is shifted by the combined
    /// exponent.
    /// </summary>
    private static void EstimateQuotient(DoubleDouble estimate, int exponent, ref BigUnsigned quotient, bool copy, ref BigUnsigned remainder, ref BigUnsigned divisor)
    {
        ulong bits = MathUtil.DoubleToUInt64Bits(estimate.GetHigh());
        // Unbiased exponent minus 52, read from the top half of the IEEE 754 bit pattern; the
        // mantissa then gains its implicit leading bit.
        int shift = ((int)(bits >> 32) >> 20) - 1023 - 52;
        ulong mantissa = (bits | 4503599627370496UL) & 9007199254740991UL;
        UInt128 scaled;
        // scaled = mantissa * 2^53, a 106-bit integer with room for the low double beneath it.
        scaled.Low = mantissa << 53;
        scaled.High = mantissa >> 11;
        double lowPart = estimate.GetLow();
        if (lowPart != 0)
        {
            bool negative = false;
            if (lowPart < 0)
            {
                negative = true;
                lowPart = -lowPart;
            }
            ulong lowBits = MathUtil.DoubleToUInt64Bits(lowPart);
            int lowShift = ((int)(lowBits >> 32) >> 20) - 1023 - 52;
            ulong lowMantissa = (lowBits | 4503599627370496UL) & 9007199254740991UL;
            // gap is how far the low mantissa's last bit sits below scaled's last bit; at 53 or
            // more it contributes nothing.
            int gap = shift - lowShift - 53;
            if (gap < 53)
            {
                lowMantissa >>= gap;
                if (!negative)
                {
                    scaled.Low += lowMantissa;
                }
                else
                {
                    scaled.Sub(lowMantissa);
                }
            }
        }
        // Each unit of scaled is worth 2^(shift - 53), and the caller's exponent is added on.
        int totalShift = shift - 53 + exponent;
        quotient.Assign(scaled, copy);
        if (totalShift > 0)
        {
            quotient.ShiftLeft(totalShift, false);
        }
        else if (totalShift < 0)
        {
            quotient.ShiftRight(-totalShift, false);
        }
        // Callers pass a remainder of at least the divisor, so the quotient is at least one even
        // when the low-biased estimate falls just below one and truncates to zero.
        if (quotient.IsZero)
        {
            quotient.Assign(1uL, false);
        }
        // Multiplies back to test the estimate. An estimate too large is reduced by a step that
        // starts at one unit of its last bit and doubles each round, so few rounds are needed.
        BigUnsigned product = quotient * divisor;
        if (product > remainder)
        {
            BigUnsigned step = 1u;
            if (totalShift > 0)
            {
                step.ShiftLeft(totalShift, false);
            }
            while (true)
            {
                quotient.Subtract(step, false);
                product = quotient * divisor;
                if (product <= remainder)
                {
                    break;
                }
                step.ShiftLeftOne(false);
            }
        }
        // Subtracts the accepted product from remainder inside the assertion, whose argument
        // requires no borrow.
        DebugCheck.Assert(!remainder.Subtract(product, false));
    }

    /// <summary>
    /// Widens the divisor and uses the general division; the remainder is below the divisor and so
    /// fits in 128 bits.
    /// </summary>
    internal void Divide(UInt128 divisor, out UInt128 remainder, bool copy = true)
    {
        BigUnsigned remainderValue;
        this.Divide((BigUnsigned)divisor, out remainderValue, copy);
        remainder = (UInt128)remainderValue;
    }

    /// <summary>
    /// Divisors above two use direct division for dividends up to two words and
    /// estimate-and-correct division beyond that; a dividend below the divisor gives quotient zero
    /// and itself as remainder. A divisor of one keeps the value, two shifts right by one, and zero
    /// throws DivideByZeroException.
    /// </summary>
    internal void Divide(BigUnsigned divisor, out BigUnsigned remainder, bool copy = true)
    {
        if (divisor > 2uL)
        {
            if (this >= divisor)
            {
                ulong[] buffer = words;
                // The dividend has at least as many words as the divisor, since this >= divisor.
                ulong count = (words == null) ? 1uL : small;
                switch (count)
                {
                case 1uL:
                {
                    ulong rem;
                    this.Assign(MathUtil.QuotientWithRemainder(this.LowWord, divisor.LowWord, out rem), copy);
                    remainder = new BigUnsigned(rem);
                    break;
                }
                case 2uL:
                {
                    // value.DivRem leaves the quotient in value and returns the remainder through
                    // its out parameter.
                    UInt128 value = new UInt128(buffer[1], buffer[0]);
                    if (divisor.WordCount == 1u)
                    {
                        ulong rem;
                        value.DivRem(divisor.LowWord, out rem);
                        remainder = new BigUnsigned(rem);
                    }
                    else
                    {
                        UInt128 rem;
                        value.DivRem((UInt128)divisor, out rem);
                        remainder = new BigUnsigned(rem);
                    }
                    this.Assign(value, copy);
                    break;
                }
                default:
                {
                    // remainder starts as a private copy of the dividend, and EstimateQuotient
                    // subtracts from it in place.
                    remainder = this;
                    remainder.MakeUnique();
                    DoubleDouble divisorEstimate;
                    int divisorExponent;
                    // The divisor estimate is rounded up, then scaled by 2^-128 with its exponent
                    // raised by 128, so the represented divisor is unchanged.
                    divisor.ToDoubleDouble(out divisorEstimate, out divisorExponent, true);
                    divisorEstimate.MultiplyByPowerOfTwo(-128);
                    divisorExponent += 128;
                    DoubleDouble dividendEstimate;
                    int dividendExponent;
                    this.ToDoubleDouble(out dividendEstimate, out dividendExponent, false);
                    // The first estimate writes the quotient into this. Each later round estimates
                    // a correction from what is left in remainder and adds it, until remainder
                    // drops below the divisor.
                    EstimateQuotient(DoubleDouble.Divide(dividendEstimate, divisorEstimate), dividendExponent - divisorExponent, ref this, copy, ref remainder, ref divisor);
                    BigUnsigned correction = default(BigUnsigned);
                    while (remainder >= divisor)
                    {
                        remainder.ToDoubleDouble(out dividendEstimate, out dividendExponent, false);
                        EstimateQuotient(DoubleDouble.Divide(dividendEstimate, divisorEstimate), dividendExponent - divisorExponent, ref correction, false, ref remainder, ref divisor);
                        this.Add(correction, false);
                    }
                    break;
                }
                }
            }
            else
            {
                // Quotient zero; the remainder is the dividend and shares its array.
                remainder = this;
                this = default(BigUnsigned);
            }
            return;
        }
        // Only divisors of at most two reach here: 0, 1 and 2.
        ulong divisorValue = divisor.LowWord;
        if (divisorValue == 1uL)
        {
            remainder = default(BigUnsigned);
        }
        else
        {
            if (divisorValue == 2uL)
            {
                remainder = this.LowWord & 1uL;
                this.ShiftRightOne(copy);
                return;
            }
            throw new DivideByZeroException();
        }
    }

    /// <summary>
    /// Divides out factors of ten while the division is exact, adding one to exponent per removed
    /// zero; odd values cannot end in a decimal zero and return at once. A multi-word value tries
    /// the largest power 10^k with k at most its trailing binary zeros, because 10^k needs k
    /// factors of two. If that division is inexact, the end of the method recovers any smaller
    /// number of zeros that still divide.
    /// </summary>
    internal void StripTrailingDecimalZeros(ref int exponent, bool copy)
    {
        BigUnsigned quotient = this;
        bool copyQuotient = true;
        int zeros;
        ulong remainder;
        while (true)
        {
            ulong[] buffer = words;
            if (buffer == null)
            {
                small = MathUtil.StripTrailingZeros(small, ref exponent);
                return;
            }
            ulong low = buffer[0];
            if ((low & 1uL) != 0uL)
            {
                return;
            }
            if (this.Count == 1u)
            {
                low = MathUtil.StripTrailingZeros(low, ref exponent);
                if (low == buffer[0])
                {
                    return;
                }
                small = low;
                words = null;
                return;
            }
            // Example: a low word ending in five zero bits tries 10^5, subject to the table
            // length.
            zeros = Math.Min(MathUtil.TrailingZeroCount(low), MathUtil.Pow10Ulongs.Length - 1);
            ulong power = MathUtil.Pow10Ulongs[zeros];
            quotient.Divide(power, out remainder, copyQuotient);
            copyQuotient = false;
            if (remainder != 0uL)
            {
                break;
            }
            // Exact division: keep the quotient, count its zeros, and loop since more may remain.
            this.Assign(quotient, copy);
            copy = false;
            this = quotient;
            // this now shares the quotient's buffer, so the next division must copy it.
            copyQuotient = true;
            exponent += zeros;
        }
        // The division by 10^zeros left a remainder, and stripping zeros from it shows how many
        // lower powers still divide. The value is rebuilt as quotient * 10^(zeros - removed) +
        // remainder. Example: 12304500 with zeros 5 gives quotient 123 and remainder 4500;
        // stripping gives 45 with removed 2, so 123 * 10^3 + 45 = 123045.
        int removed = 0;
        remainder = MathUtil.StripTrailingZeros(remainder, ref removed);
        if (removed != 0)
        {
            this = quotient;
            this.Multiply(MathUtil.Pow10Ulongs[zeros - removed], false);
            this.Add(remainder, copy);
            exponent += removed;
        }
    }

    /// <summary>
    /// Shifts left by shift bits. Zero stays zero, and a shift of zero changes nothing. When the
    /// shift fits within the top word's leading zeros, the word count is unchanged.
    /// </summary>
    internal void ShiftLeft(int shift, bool copy)
    {
        ulong word;
        int leadingZeros;
        uint count;
        ulong[] source = words;
        ulong[] target = source;
        if (source == null)
        {
            word = small;
            if (word == 0uL)
            {
                return;
            }
            leadingZeros = MathUtil.LeadingZeroCount(word);
            // The shift fits in the inline word, so no array is needed.
            if (shift <= leadingZeros)
            {
                small = word << shift;
                return;
            }
            count = 1u;
        }
        else
        {
            count = (uint)small;
            word = source[(int)count - 1];
            if (word == 0uL || shift == 0)
            {
                return;
            }
            leadingZeros = MathUtil.LeadingZeroCount(word);
            // The shift fits in the top word's leading zeros, so the count stays the same. Each
            // word takes its own bits plus the bits shifted out of the word below, working from
            // the top down so in-place writes never overwrite a word still to be read.
            if (shift <= leadingZeros)
            {
                if (copy)
                {
                    target = new ulong[(int)count];
                    words = target;
                }
                while (true)
                {
                    if ((count = count - 1u) == 0u)
                    {
                        target[0] = word << shift;
                        return;
                    }
                    ulong next = source[(int)count - 1];
                    target[(int)count] = word << shift | next >> 64 - shift;
                    word = next;
                }
            }
        }
        // New length from the new bit length. Example: one word with 60 leading zeros shifted by
        // 70 has 4 + 70 = 74 bits, so two words, a word offset of 1 and an in-word shift of 6.
        uint newCount = (uint)((long)(count * 64uL) - leadingZeros + shift + 63L >> 6);
        int wordShift = (int)(newCount - count);
        // The remaining in-word shift can be negative when leading zeros absorb part of the shift.
        // Example: one word with 10 leading zeros shifted by 60 needs two words, so the word
        // offset is 1 and the bits move right by 4.
        shift -= wordShift << 6;
        // A new array is needed when copying, when this was inline, or when the array is too
        // short.
        if (copy || target == null || newCount > target.Length)
        {
            target = new ulong[(int)newCount];
            words = target;
        }
        small = (uint)((int)count + wordShift);
        if (shift == 0)
        {
            while (true)
            {
                count--;
                target[(int)count + wordShift] = word;
                if (count == 0u)
                {
                    break;
                }
                word = source[(int)count - 1];
            }
        }
        else if (shift > 0)
        {
            word <<= shift;
            while (true)
            {
                if ((count = count - 1u) == 0u)
                {
                    target[wordShift] = word;
                    break;
                }
                ulong next = source[(int)count - 1];
                target[(int)count + wordShift] = word | next >> 64 - shift;
                word = next << shift;
            }
        }
        else
        {
            // Negative in-word shift: each word's high part goes to its offset slot and its low
            // bits carry into the slot below. wordShift drops by one so that slot is not cleared
            // afterwards.
            shift = -shift;
            ulong carry = 0uL;
            while (true)
            {
                target[(int)(count = count - 1u) + wordShift] = carry | word >> shift;
                carry = word << 64 - shift;
                if (count == 0u)
                {
                    target[wordShift = wordShift - 1] = carry;
                    break;
                }
                word = source[(int)count - 1];
            }
        }
        // Words below the offset are cleared, since a reused array may hold old data.
        for (int i = 0; i < wordShift; i++)
        {
            target[i] = 0uL;
        }
    }

    /// <summary>
    /// Drops the low shift bits. The new length comes from the remaining bit count, and a shift
    /// that removes every bit gives zero.
    /// </summary>
    internal void ShiftRight(int shift, bool copy)
    {
        ulong[] source = words;
        ulong[] target = source;
        if (source == null)
        {
            // C# masks ulong shift counts to six bits, so shifts of 64 or more are handled
            // explicitly.
            small = (shift < 64) ? (small >> shift) : 0uL;
            return;
        }
        uint count = (uint)small;
        ulong top = source[(int)count - 1];
        if (top != 0uL)
        {
            int leadingZeros = MathUtil.LeadingZeroCount(top);
            // Example: two words with 3 leading zeros in the top word, shifted by 70, leave 128 -
            // 3 - 70 = 55 bits, so one word.
            long remainingBits = ((long)count << 6) - leadingZeros - shift;
            if (remainingBits <= 0L)
            {
                this.Assign(0uL, copy);
                return;
            }
            small = (ulong)(remainingBits + 63L >> 6);
            uint newCount = (uint)small;
            int wordShift = shift >> 6;
            shift -= wordShift << 6;
            ulong word = source[wordShift] >> shift;
            if (copy)
            {
                // Under copy a one-word result goes inline, taking in bits from the next source
                // word when there is one.
                if (newCount == 1u)
                {
                    words = null;
                    if (wordShift + 1 < count)
                    {
                        word |= source[wordShift + 1] << 64 - shift;
                    }
                    small = word;
                    return;
                }
                words = target = new ulong[(int)newCount];
            }
            // A word-aligned shift is a plain copy.
            if (shift == 0)
            {
                ArrayHelper<ulong>.Copy(source, wordShift, target, 0, (int)newCount);
                return;
            }
            // Joins each word's remaining high bits with the low bits of the word above, reading
            // ahead of the write so the in-place case works.
            int index = 0;
            while (true)
            {
                if (index + wordShift + 1 >= count)
                {
                    break;
                }
                top = source[index + wordShift + 1];
                target[index++] = top << 64 - shift | word;
                word = top >> shift;
            }
            // The last partial word is written only if it lies within the new count.
            if (index < newCount)
            {
                target[index] = word;
            }
        }
    }

    /// <summary>
    /// Doubles the value, moving each word's top bit into the next word and appending a word of one
    /// when the top bit overflows. Inline, Resize stores the shifted value as word 0.
    /// </summary>
    internal void ShiftLeftOne(bool copy)
    {
        if (words == null)
        {
            ulong value = small;
            small = value << 1;
            if ((value & 9223372036854775808UL) != 0uL)
            {
                this.Resize(2u, false);
                words[1] = 1uL;
            }
            return;
        }
        if (copy)
        {
            this.MakeUnique();
        }
        uint count = this.Count;
        uint index = 0u;
        ulong carry = 0uL;
        do
        {
            ulong word = words[(int)index];
            words[(int)index] = word << 1 | carry;
            carry = word >> 63;
            index++;
        }
        while (index < count);
        if (carry != 0uL)
        {
            this.Resize(index + 1u, false);
            words[(int)index] = 1uL;
        }
    }

    /// <summary>
    /// Halves the value from the top word down, moving each word's low bit into the top of the word
    /// below. The count drops by one when the top word becomes zero, keeping at least one word.
    /// </summary>
    internal void ShiftRightOne(bool copy)
    {
        if (words == null)
        {
            small >>= 1;
            return;
        }
        if (copy)
        {
            this.MakeUnique();
        }
        uint index = this.Count;
        ulong word = words[(int)(index = index - 1u)];
        ulong carry = word << 63;
        words[(int)index] = (word = word >> 1);
        if (word == 0uL && index > 0u)
        {
            small--;
        }
        while (index != 0u)
        {
            word = words[(int)(index = index - 1u)];
            words[(int)index] = word >> 1 | carry;
            carry = word << 63;
        }
    }

    /// <summary>
    /// Adopts the array itself and counts every element as used, so a zero top element leaves the
    /// value unnormalised.
    /// </summary>
    internal BigUnsigned(ulong[] source)
    {
        small = (ulong)source.Length;
        words = source;
    }

    /// <summary>
    /// Floor of the base-10 logarithm: Log10FromLog2 gives an estimate from the bit length, and one
    /// comparison with the next power of ten raises it by one when needed. A negative Log2 gives
    /// -1.
    /// </summary>
    internal int Log10
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            int log2 = this.Log2;
            if (log2 < 0)
            {
                return -1;
            }
            int estimate = MathUtil.Log10FromLog2(log2);
            BigUnsigned next = PowerOfTen(estimate + 1);
            if (!(this < next))
            {
                return estimate + 1;
            }
            return estimate;
        }
    }

    internal int DigitCount
    {
        get
        {
            return this.Log10 + 1;
        }
    }

    /// <summary>
    /// Returns 10^exponent from a shared table that grows by about a quarter at a time up to 309
    /// entries, or further when a larger exponent is asked for while growing. A new table array
    /// replaces the old one instead of being written in place, so readers outside the lock always
    /// see a complete array.
    /// </summary>
    internal static BigUnsigned PowerOfTen(int exponent)
    {
        BigUnsigned value;
        BigUnsigned[] powers = powersOfTen;
        int count = (powers != null) ? powers.Length : 0;
        while (exponent >= count)
        {
            // Past 309 entries, powers are built from cached ones without growing the table.
            // Example: 10^700 starts from 10^308, then multiplies by 10^308 and by 10^84.
            if (count >= 309)
            {
                value = powers[count - 1].Clone();
                exponent -= count - 1;
                while (exponent > 0)
                {
                    int step = Math.Min(exponent, count - 1);
                    value.Multiply(powers[step], false);
                    exponent -= step;
                }
                return value;
            }
            lock (powersOfTenLock)
            {
                // Another thread replaced the table while this one waited; retry with the newer
                // array.
                if (powers != powersOfTen)
                {
                    powers = powersOfTen;
                    count = powers.Length;
                    continue;
                }
                // Grows to five quarters of the current size capped at 309, but always far enough
                // to hold the requested exponent.
                int newCount = Math.Min(count * 5 / 4, 309);
                if (newCount < exponent + 1)
                {
                    newCount = exponent + 1;
                }
                powers = new BigUnsigned[newCount];
                if (count != 0)
                {
                    ArrayUtil.Copy((Array)powersOfTen, (Array)powers, count);
                }
                else
                {
                    // An empty table is seeded with one.
                    powers[0] = 1u;
                    count = 1;
                }
                // Each new entry is the previous one times ten; the clones keep stored entries
                // from sharing the working buffer.
                value = powers[count - 1].Clone();
                for (int i = count; i < powers.Length; i++)
                {
                    value.Multiply(10uL, false);
                    powers[i] = value.Clone();
                }
                powersOfTen = powers;
                count = newCount;
            }
        }
        return powersOfTen[exponent];
    }

    internal static readonly BigUnsigned Zero = default(BigUnsigned);

    internal static readonly BigUnsigned One = 1u;

    internal static readonly BigUnsigned MaxUlong = 18446744073709551615UL;

    internal static readonly BigUnsigned TenthOfUlongMax = 1844674407370955161UL;

    internal static readonly BigUnsigned SeedFirst = UInt128.Max;

    internal static readonly BigUnsigned SeedSecond = UInt128.MaxDiv10;

    /// <summary>
    /// Starts empty, and PowerOfTen fills it on first use.
    /// </summary>
    private static BigUnsigned[] powersOfTen = new BigUnsigned[0];

    /// <summary>
    /// Guards replacement of powersOfTen.
    /// </summary>
    private static object powersOfTenLock = new object();

    /// <summary>
    /// Three-word constants that MultiplyByPow5 indexes after the ulong and UInt128 tables; the
    /// last entry also seeds pow5Squares.
    /// </summary>
    private static BigUnsigned[] largePow5 = new BigUnsigned[]
    {
        new BigUnsigned(new ulong[] { 18430850031101218081UL, 1444662157788194045UL, 4UL }),
        new BigUnsigned(new ulong[] { 18367273860667883941UL, 7223310788940970229UL, 20UL }),
        new BigUnsigned(new ulong[] { 18049393008501213241UL, 17669809870995299533UL, 101UL }),
        new BigUnsigned(new ulong[] { 16459988747667859741UL, 14562073060138291205UL, 509UL }),
        new BigUnsigned(new ulong[] { 8512967443501092241UL, 17470133079562801181UL, 2548UL }),
        new BigUnsigned(new ulong[] { 5671349070086357973UL, 13563689102975799443UL, 12744UL }),
        new BigUnsigned(new ulong[] { 9910001276722238249UL, 12478213293750342368UL, 63723UL }),
        new BigUnsigned(new ulong[] { 12656518236192088013UL, 7050834247623056994UL, 318618UL })
    };

    /// <summary>
    /// Grows on demand under a lock on itself; each entry is the square of the one before, and the
    /// first is the last largePow5 entry times five.
    /// </summary>
    private static List<BigUnsigned> pow5Squares = new List<BigUnsigned>();

    /// <summary>
    /// Per-thread choice of a cached 10^Digits - 1 together with its tenth and bit length.
    /// Instances are shared across threads through a locked dictionary keyed by digit count, while
    /// Push and Pop keep a stack of earlier choices for each thread.
    /// </summary>
    internal sealed class PowerCache
    {
        internal readonly int Digits;

        internal readonly int ThresholdBits;

        internal readonly BigUnsigned Power;

        internal readonly BigUnsigned PowerOverTen;

        /// <summary>
        /// ThreadStatic, so each thread lazily gets its own slot, starting from Default.
        /// </summary>
        [ThreadStatic]
        private static ThreadCacheSlot slot;

        internal static PowerCache Current
        {
            get
            {
                return GetSlot().Current;
            }
        }

        private static ThreadCacheSlot GetSlot()
        {
            ThreadCacheSlot current = slot;
            if (current == null)
            {
                current = new ThreadCacheSlot(Default);
                slot = current;
            }
            return current;
        }

        /// <summary>
        /// Pushes a larger cache when bits exceeds the current ThresholdBits by more than one, and
        /// returns whether it pushed so the caller knows to Pop.
        /// </summary>
        internal static bool EnsureBits(int bits)
        {
            int threshold = Current.ThresholdBits;
            bool needed = threshold + 1 < bits;
            if (needed)
            {
                int digits = MathUtil.Log10FromLog2(bits);
                Push(digits);
            }
            return needed;
        }

        /// <summary>
        /// Saves the current choice before switching, so Pop restores it; calls must be paired on
        /// the same thread.
        /// </summary>
        internal static void Push(int digits)
        {
            ThreadCacheSlot current = GetSlot();
            current.Previous.Push(current.Current);
            PowerCache value;
            lock (cache)
            {
                // One instance per digit count is created and reused, since its fields are
                // readonly.
                if (!cache.TryGetValue(digits, out value))
                {
                    value = new PowerCache(digits);
                    cache.Add(digits, value);
                }
            }
            current.Current = value;
        }

        internal static void Pop()
        {
            ThreadCacheSlot current = GetSlot();
            current.Current = current.Previous.Pop();
        }

        /// <summary>
        /// The default choice uses 100 digits.
        /// </summary>
        private PowerCache() : this(100)
        {
        }

        internal PowerCache(int digits)
        {
            Digits = digits;
            // Power is 10^digits - 1, the largest number with that many digits, and ThresholdBits
            // is its Log2.
            Power = PowerOfTen(digits) - 1uL;
            PowerOverTen = Power / 10uL;
            ThresholdBits = Power.Log2;
        }

        internal static readonly PowerCache Default = new PowerCache();

        private static readonly Dictionary<int, PowerCache> cache = new Dictionary<int, PowerCache>();

        private sealed class ThreadCacheSlot
        {
            internal PowerCache Current;

            internal ValueStack<PowerCache> Previous;

            internal ThreadCacheSlot(PowerCache current)
            {
                Current = current;
                // ValueStack is a struct field, so Init runs on the field itself.
                Previous.Init();
            }
        }
    }
}
