/*
 * Implements a growable, length-prefixed character buffer as a struct. Its single array keeps the
 * logical length in slot 0 and the text in slots 1..Length, so every zero-based index is shifted
 * by one when it reaches the array. Growth goes through the Length setter, EnsureCapacity and
 * Grow, which carry the header and text into the new array. Allocate replaces the array without
 * copying, and the Set overloads refill it. On this storage sit XML escaping and decoding of the
 * _xHHHH_ form, number formatting, comparisons, trimming and case mapping. A nested Run and
 * RunList pair keeps arrays of position/data entries with their own equality and hashing.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

/// <summary>
/// Copying this struct copies only the array reference, so two copies see each other's in-place
/// edits until one of them grows into a new array; pass it by ref where edits must stay visible to
/// the caller.
/// </summary>
internal struct StringBuffer
{
	/// <summary>
	/// Pairs a sg_㪣 data reference with a position that is stored in 16 bits.
	/// </summary>
	internal struct Run
	{
		internal struct RunList
		{
			private Run[] runs;

			/// <summary>
			/// Seeds the hash with the item count and folds in each run's position and data hash
			/// through sg_䉔.裷; a null array throws on items.Length.
			/// </summary>
			internal static int ComputeHashCode(Run[] items)
			{
				int hash = items.Length;
				for (int i = 0; i < items.Length; i++)
				{
					hash = sg_䉔.裷(hash, (int)items[i].position, items[i].Data.GetHashCode());
				}
				return hash;
			}

			public override int GetHashCode()
			{
				return ComputeHashCode(runs);
			}

			/// <summary>
			/// Equal only when both arrays have the same length and each pair at the same index
			/// matches by Run.ContentEquals, which checks position first and then data.裷.
			/// </summary>
			internal static bool ItemsEqual(Run[] left, Run[] right)
			{
				if (left.Length != right.Length)
				{
					return false;
				}
				for (int i = 0; i < left.Length; i++)
				{
					if (!left[i].ContentEquals(ref right[i]))
					{
						return false;
					}
				}
				return true;
			}

			internal bool ContentEquals(ref RunList other)
			{
				return ItemsEqual(runs, other.runs);
			}

			internal RunList(Run[] items)
			{
				runs = items;
			}

			/// <summary>
			/// Gives this list its own array of other.Count slots, so later writes to either
			/// array's slots do not show in the other.
			/// </summary>
			internal RunList(ref RunList other)
			{
				runs = new Run[other.Count];
				sg_뤶.裷((Array)other.runs, (Array)runs, other.Count);
			}

			internal Run this[int index]
			{
				get
				{
					return runs[index];
				}
			}

			internal int Count
			{
				get
				{
					return runs.Length;
				}
			}

			internal Run[] Items
			{
				get
				{
					return runs;
				}
			}

			/// <summary>
			/// Leaves runs null, so Count and the indexer need an array assigned again before they
			/// are used.
			/// </summary>
			internal void Clear()
			{
				runs = null;
			}

			/// <summary>
			/// Returns the array to keep, which may be a new one. Example with [(0,A),(5,B)]:
			/// Add(5,C) overwrites the last slot in place and hands B to 푻, Add(7,C) returns a new
			/// three-slot array, and Add(9,B) returns the input unchanged because B is already the
			/// last run's data.
			/// </summary>
			internal static Run[] Add(Run[] items, int position, sg_㪣 value)
			{
				int count = items?.Length ?? 0;
				// A value that is the same reference as the last run's data leaves the array as it
				// is, whatever the position.
				if (count == 0 || !object.ReferenceEquals(items[count - 1].Data, value))
				{
					sg_㪣 replaced = null;
					// Same position as the last run: the slot is reused instead of growing, and
					// the old data is kept so it can be passed to 푻 afterwards.
					if (count != 0 && items[count - 1].position == position)
					{
						count--;
						replaced = items[count].data;
					}
					else
					{
						// Grows by exactly one slot per call, so each new position costs a full
						// array copy.
						Run[] grown = new Run[count + 1];
						if (items != null)
						{
							sg_뤶.裷((Array)items, (Array)grown, count);
						}
						items = grown;
					}
					items[count] = new Run(position, value);
					// 퉢 runs on the new value before 푻 runs on the replaced one; the order is part
					// of the behaviour.
					value.퉢();
					if (replaced != null)
					{
						replaced.푻();
					}
				}
				return items;
			}
		}

		private sg_㪣 data;

		/// <summary>
		/// Truncated to 16 bits on each store, so setting 70000 keeps 4464.
		/// </summary>
		private ushort position;

		internal sg_㪣 Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		internal int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = (ushort)value;
			}
		}

		/// <summary>
		/// Positions are compared first, so data.裷 runs only for runs at the same position.
		/// </summary>
		internal bool ContentEquals(ref Run other)
		{
			if (position == other.position)
			{
				return data.裷(other.data);
			}
			return false;
		}

		internal void Set(int newPosition, sg_㪣 newData)
		{
			position = (ushort)newPosition;
			data = newData;
		}

		internal Run(int newPosition, sg_㪣 newData)
		{
			position = (ushort)newPosition;
			data = newData;
		}
	}

	/// <summary>
	/// Slot 0 holds the length as a char, slots 1..Length hold the text, and later slots are spare
	/// capacity. The field is null only in a default-constructed struct, until EnsureAllocated or
	/// CopyFrom assigns it.
	/// </summary>
	private char[] chars;

	/// <summary>
	/// The largest length the 16-bit header slot can hold.
	/// </summary>
	internal const int MaxLength = 65535;

	/// <summary>
	/// One-slot array shared by empty buffers built here; its only slot is the header, so the first
	/// append of at least one char to such a buffer grows into a new array.
	/// </summary>
	private static readonly char[] EmptyData = new char[1];

	private static readonly byte[] NoBytes = new byte[0];

	private static readonly char[] NoChars = new char[0];

	/// <summary>
	/// Starts on EmptyData through the static constructor; UnescapeXml works on struct copies of
	/// it.
	/// </summary>
	internal static StringBuffer Shared;

	public static bool operator !=(StringBuffer left, StringBuffer right)
	{
		if (left.ContentEquals(right))
		{
			return false;
		}
		return true;
	}

	public static bool operator ==(StringBuffer left, StringBuffer right)
	{
		return left.ContentEquals(right);
	}

	/// <summary>
	/// Accepts byte[], char[] or another StringBuffer, the same forms ToCompactArray produces and
	/// Set(object) reads. Each byte is compared with the char code in the same position, and any
	/// other object type is unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is byte[] bytes)
		{
			return ContentEquals(bytes);
		}
		if (obj is char[] characters)
		{
			return ContentEquals(characters);
		}
		if (obj is StringBuffer other)
		{
			return other.ContentEquals(ref this);
		}
		return false;
	}

	/// <summary>
	/// Hashes only the logical characters, so spare capacity and stale chars past Length do not
	/// change the result.
	/// </summary>
	public override int GetHashCode()
	{
		return sg_䉔.裷(chars, 1, Length);
	}

	public override string ToString()
	{
		int length = Length;
		if (length <= 0)
		{
			return string.Empty;
		}
		return new string(chars, 1, length);
	}

	/// <summary>
	/// Sizes the array to length + 1 so the following Set fits without reallocating; each byte
	/// becomes the char with the same code.
	/// </summary>
	internal StringBuffer(byte[] bytes)
	{
		int length = bytes.Length;
		if (length != 0)
		{
			chars = new char[length + 1];
			Set(bytes);
		}
		else
		{
			chars = EmptyData;
		}
	}

	internal StringBuffer(char[] source)
	{
		int length = source.Length;
		if (length != 0)
		{
			chars = new char[length + 1];
			Set(source);
		}
		else
		{
			chars = EmptyData;
		}
	}

	internal StringBuffer(char[] source, int start, int count)
	{
		if (count != 0)
		{
			chars = new char[count + 1];
			Set(source, start, count);
		}
		else
		{
			chars = EmptyData;
		}
	}

	/// <summary>
	/// Starts on EmptyData so Set has an array to test; Allocate inside Set replaces it for
	/// non-empty input.
	/// </summary>
	internal StringBuffer(object value)
	{
		chars = EmptyData;
		Set(value);
	}

	/// <summary>
	/// Copies the header and text into an array of exactly length + 1 slots, so the copy has no
	/// spare capacity and shares no array with other.
	/// </summary>
	internal StringBuffer(ref StringBuffer other)
	{
		int length = other.Length;
		if (length != 0)
		{
			char[] array = new char[length + 1];
			Copy(other.chars, array, length + 1);
			chars = array;
		}
		else
		{
			chars = EmptyData;
		}
	}

	/// <summary>
	/// Copies the header slot and the first length chars of other into an array of exactly length +
	/// 1 slots.
	/// </summary>
	internal StringBuffer(ref StringBuffer other, int length)
	{
		if (length != 0)
		{
			char[] array = new char[length + 1];
			Copy(other.chars, array, length + 1);
			chars = array;
		}
		else
		{
			chars = EmptyData;
		}
	}

	/// <summary>
	/// The header is written by hand here, so no Set or Allocate call is involved.
	/// </summary>
	internal StringBuffer(string text)
	{
		int length = text.Length;
		if (length > 0)
		{
			chars = new char[length + 1];
			chars[0] = (char)length;
			text.CopyTo(0, chars, 1, length);
			return;
		}
		chars = EmptyData;
	}

	/// <summary>
	/// A new array is zero-filled, so the header reads 0 and the buffer starts empty with room for
	/// capacity chars.
	/// </summary>
	internal StringBuffer(int capacity)
	{
		chars = ((capacity != 0) ? new char[capacity + 1] : EmptyData);
	}

	/// <summary>
	/// Zero-based: index 0 reads chars[1]. Indexes are not checked against Length, so slots past
	/// Length return stale or zero chars while they are inside the array.
	/// </summary>
	internal char this[int index]
	{
		get
		{
			return chars[index + 1];
		}
		set
		{
			chars[index + 1] = value;
		}
	}

	/// <summary>
	/// Returns an array sized for length chars plus the header slot, with its header at 0.
	/// </summary>
	internal static char[] CreateBuffer(int length)
	{
		return new char[length + 1];
	}

	internal static bool IsInvalidXmlChar(char c)
	{
		if (c > '\u001f')
		{
			if (c < '\ud800')
			{
				return false;
			}
			if (c > '\udfff' && c < '\ufffe')
			{
				return false;
			}
			return true;
		}
		if (c == '\t' || c == '\n')
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when the seven chars from index form an underscore, 'x', four hex digits and an
	/// underscore, as in "_x0041_". text[index] is read before the bounds test, so index itself
	/// must lie inside text.
	/// </summary>
	internal static bool IsEscapeSequence(string text, int index)
	{
		return text[index] == '_' && index + 7 <= text.Length && text[index + 1] == 'x' && text[index + 6] == '_' && IsHexDigit(text[index + 2]) && IsHexDigit(text[index + 3]) && IsHexDigit(text[index + 4]) && IsHexDigit(text[index + 5]);
	}

	/// <summary>
	/// Writes the count chars from zero-based start. When any of them needs escaping, the whole
	/// range goes through ToEscapedString: on this buffer when the range is the full text,
	/// otherwise on a copy of the range. Only when nothing needs escaping are the chars written as
	/// they are.
	/// </summary>
	internal void WriteEscaped(XmlWriter writer, int start, int count)
	{
		int end = start + count;
		// i is an array index here, so the test i + 6 <= end keeps chars[i + 6] inside the range.
		for (int i = start + 1; i <= end; i++)
		{
			char c = chars[i];
			if (IsInvalidXmlChar(c) || (c == '_' && i + 6 <= end && chars[i + 1] == 'x' && chars[i + 6] == '_' && IsHexDigit(chars[i + 2]) && IsHexDigit(chars[i + 3]) && IsHexDigit(chars[i + 4]) && IsHexDigit(chars[i + 5])))
			{
				if (start == 0 && end == Length)
				{
					writer.WriteString(ToEscapedString());
				}
				else
				{
					writer.WriteString(new StringBuffer(chars, start + 1, end - start).ToEscapedString());
				}
				return;
			}
		}
		if (end > start)
		{
			writer.WriteChars(chars, start + 1, end - start);
		}
	}

	internal void WriteTo(XmlWriter writer)
	{
		int length = Length;
		if (length != 0)
		{
			writer.WriteChars(chars, 1, length);
		}
	}

	internal void WriteTo(XmlWriter writer, int start, int count)
	{
		if (count != 0)
		{
			writer.WriteChars(chars, start + 1, count);
		}
	}

	/// <summary>
	/// Returns the same string instance when NeedsEscaping finds nothing, so no copy is made.
	/// </summary>
	internal static string EscapeXml(string text)
	{
		if (!NeedsEscaping(text))
		{
			return text;
		}
		return new StringBuffer(text).ToEscapedString();
	}

	/// <summary>
	/// Text without "_x" comes back unchanged. Any other text is decoded by AppendUnescaped into a
	/// struct copy of Shared and returned as a new string.
	/// </summary>
	internal static string UnescapeXml(string text)
	{
		if (text.IndexOf("_x") < 0)
		{
			return text;
		}
		StringBuffer buffer = Shared;
		buffer.AppendUnescaped(text);
		return buffer.ToString();
	}

	/// <summary>
	/// Accepts only '0'-'9', 'A'-'F' and 'a'-'f'; each range is closed by a single upper or lower
	/// bound.
	/// </summary>
	internal static bool IsHexDigit(char c)
	{
		if (c >= 'a')
		{
			return c <= 'f';
		}
		if (c >= 'A')
		{
			return c <= 'F';
		}
		if (c <= '9')
		{
			return c >= '0';
		}
		return false;
	}

	/// <summary>
	/// Tests only the first and last chars with char.IsWhiteSpace; an empty buffer returns false.
	/// </summary>
	internal bool HasOuterWhiteSpace()
	{
		int length = Length;
		if (length != 0)
		{
			if (char.IsWhiteSpace(chars[1]))
			{
				return true;
			}
			if (char.IsWhiteSpace(chars[length]))
			{
				return true;
			}
		}
		return false;
	}

	internal static bool NeedsEscaping(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			if (IsInvalidXmlChar(text[i]) || IsEscapeSequence(text, i))
			{
				return true;
			}
		}
		return false;
	}

	internal string ToEscapedString()
	{
		for (int length = Length, i = 1; i <= length; i++)
		{
			char c = chars[i];
			if (IsInvalidXmlChar(c) || (c == '_' && i + 6 <= length && chars[i + 1] == 'x' && chars[i + 6] == '_' && IsHexDigit(chars[i + 2]) && IsHexDigit(chars[i + 3]) && IsHexDigit(chars[i + 4]) && IsHexDigit(chars[i + 5])))
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(chars, 1, i - 1);
				while (true)
				{
					if (IsInvalidXmlChar(c))
					{
						builder.Append("_x");
						builder.Append(ToHexDigit((int)c >> 12));
						builder.Append(ToHexDigit((int)(c >> 8) & 0xF));
						builder.Append(ToHexDigit((int)(c >> 4) & 0xF));
						builder.Append(ToHexDigit(c & 0xF));
						builder.Append('_');
					}
					else if (c == '_' && i + 6 <= length && chars[i + 1] == 'x' && chars[i + 6] == '_' && IsHexDigit(chars[i + 2]) && IsHexDigit(chars[i + 3]) && IsHexDigit(chars[i + 4]) && IsHexDigit(chars[i + 5]))
					{
						builder.Append("_x005f_");
					}
					else
					{
						builder.Append(c);
					}
					if (++i > length)
					{
						break;
					}
					c = chars[i];
				}
				return builder.ToString();
			}
		}
		return ToString();
	}

	/// <summary>
	/// Adds 48 for 0-9, so 0 gives '0', and 87 for 10-15, so 10 gives 'a'; other inputs give chars
	/// outside the hex set.
	/// </summary>
	private static char ToHexDigit(int value)
	{
		if (value < 10)
		{
			return (char)(48 + value);
		}
		return (char)(87 + value);
	}

	/// <summary>
	/// Returns 0 to 15 for a hex digit in either case and -1 for anything else. Callers OR the
	/// result into a left-shifted total, and a single -1 sets every bit, so the total stays
	/// negative through the remaining shifts.
	/// </summary>
	internal static int HexValue(char c)
	{
		int result = -1;
		if (c >= '0')
		{
			if (c <= '9')
			{
				result = c - 48;
			}
			else if (c <= 'F')
			{
				if (c >= 'A')
				{
					result = 10 + (c - 65);
				}
			}
			else if (c <= 'f' && c >= 'a')
			{
				result = 10 + (c - 97);
			}
		}
		return result;
	}

	/// <summary>
	/// Decodes _xHHHH_ sequences in place. The outer loop only skips ahead to the first candidate.
	/// The do-while then copies from read to write, turning each valid sequence into one char, and
	/// finally the header is set to the shorter length. Example: "a_x0041_b" (length 9) becomes
	/// "aAb" with header 3.
	/// </summary>
	internal void UnescapeInPlace()
	{
		char[] array = chars;
		int length = array[0];
		int read = 1;
		while (read + 6 <= length)
		{
			if (array[read] != '_' || array[read + 1] != 'x' || array[read + 6] != '_')
			{
				read++;
				continue;
			}
			int write = read;
			do
			{
				if (read + 6 <= length && array[read] == '_' && array[read + 1] == 'x' && array[read + 6] == '_')
				{
					// The four digits are shifted in one by one; any invalid digit leaves code
					// negative, so the underscore is copied as an ordinary char and scanning moves
					// on by one.
					int code = 0;
					for (int k = 2; k < 6; k++)
					{
						code = (code << 4) | HexValue(array[read + k]);
					}
					if (code >= 0)
					{
						array[write++] = (char)code;
						read += 7;
						continue;
					}
				}
				array[write++] = array[read++];
			}
			while (read <= length);
			// write is one past the last slot written, so write - 1 is the new length; read now
			// exceeds length, which ends the outer loop.
			array[0] = (char)(write - 1);
		}
	}

	/// <summary>
	/// Appends count chars of text from start and decodes _xHHHH_ sequences on the way. Plain
	/// stretches before each "_x" are block-copied. A valid sequence appends one char and skips 7,
	/// while an "_x" that does not start one is copied as those two chars and scanning resumes
	/// after them. Once fewer than 7 chars remain, or no "_x" starts early enough, the rest is
	/// copied unchanged.
	/// </summary>
	internal void AppendUnescaped(string text, int start, int count)
	{
		// length mirrors Length through the loop so that block copies can target chars directly
		// after the setter has grown the array.
		int length = Length;
		while (count != 0)
		{
			if (count >= 7)
			{
				// The search runs to the end of text, not just to start + count, so the next test
				// rejects a match whose seven chars would pass the end of the range.
				int found = text.IndexOf("_x", start);
				if (found >= 0 && found - start + 7 <= count)
				{
					int prefix = found - start;
					if (prefix != 0)
					{
						// Length is set before the copy because the setter may replace chars, and
						// the copy has to land in the new array.
						Length = length + prefix;
						text.CopyTo(start, chars, length + 1, prefix);
						start += prefix;
						count -= prefix;
						length += prefix;
					}
					// Example: "_x0041_" folds 0, 0, 4 and 1 into 0x41 and appends 'A'.
					if (text[found + 6] == '_')
					{
						int code = 0;
						for (int k = 2; k < 6; k++)
						{
							code = (code << 4) | HexValue(text[found + k]);
						}
						if (code >= 0)
						{
							Append((char)code);
							length++;
							start += 7;
							count -= 7;
							continue;
						}
					}
					Append("_x");
					start += 2;
					count -= 2;
					length += 2;
					continue;
				}
			}
			Length = length + count;
			text.CopyTo(start, chars, length + 1, count);
			break;
		}
	}

	internal void AppendUnescaped(string text)
	{
		AppendUnescaped(text, 0, text.Length);
	}

	internal char[] Buffer
	{
		get
		{
			return chars;
		}
		set
		{
			chars = value;
		}
	}

	/// <summary>
	/// ORs the chars together, four at a time, and compares the result with 255; a char above 255
	/// has a bit above the low byte, so it pushes the OR past 255. After the loop, end - i is the
	/// number of leftover chars minus one. For start 0 and count 6 the loop covers slots 1-4, i
	/// becomes 5, end - i is 1 and slots 5 and 6 are added. With nothing left over, end - i is -1
	/// and the default case applies, so count 0 returns true.
	/// </summary>
	internal bool IsLatin1(int start, int count)
	{
		int bits = 0;
		int end = start + count;
		int i;
		for (i = start + 1; i + 3 <= end; i += 4)
		{
			bits |= chars[i] | chars[i + 1] | chars[i + 2] | chars[i + 3];
		}
		switch (end - i)
		{
		case 0:
			return (bits | chars[i]) <= 255;
		case 1:
			return (bits | chars[i] | chars[i + 1]) <= 255;
		case 2:
			return (bits | chars[i] | chars[i + 1] | chars[i + 2]) <= 255;
		default:
			return bits <= 255;
		}
	}

	internal bool IsAllLatin1
	{
		get
		{
			return IsLatin1(0, Length);
		}
	}

	internal bool IsEmpty
	{
		get
		{
			return chars[0] == '\0';
		}
	}

	internal bool IsAllocated
	{
		get
		{
			return chars != null;
		}
	}

	/// <summary>
	/// A value below chars.Length only rewrites the header. Shrinking therefore leaves old chars in
	/// the spare slots, and growing within capacity exposes whatever those slots hold. A value at
	/// or past chars.Length reallocates to exactly value + 1 slots through GrowAndSetLength.
	/// </summary>
	internal int Length
	{
		get
		{
			return chars[0];
		}
		set
		{
			if (value < chars.Length)
			{
				chars[0] = (char)value;
			}
			else
			{
				GrowAndSetLength(value);
			}
		}
	}

	internal void Clear()
	{
		chars[0] = '\0';
	}

	/// <summary>
	/// Growth here is exact: each append past capacity reallocates to newLength + 1 slots.
	/// Reserving room with EnsureCapacity(capacity, false) first avoids one copy per char.
	/// </summary>
	internal void Append(char c)
	{
		char[] array = chars;
		int length = array[0];
		int newLength = length + 1;
		if (newLength < array.Length)
		{
			array[0] = (char)newLength;
			array[newLength] = c;
			return;
		}
		GrowAndSetLength(newLength);
		chars[newLength] = c;
	}

	/// <summary>
	/// Length is set first so that the fill loop writes into the grown array.
	/// </summary>
	internal void Append(char c, int count)
	{
		int length = Length;
		int end = length + count;
		Length = end;
		while (length++ < end)
		{
			chars[length] = c;
		}
	}

	internal void Append(char[] source, int start, int count)
	{
		int length = Length;
		Length = length + count;
		Copy(source, start, chars, length + 1, count);
	}

	/// <summary>
	/// Uses 15 significant digits, fixed notation for up to 21 integer digits and fewer than 20
	/// fraction digits.
	/// </summary>
	internal void AppendDouble(double value, sg_嚛 culture)
	{
		AppendDouble(value, 15, 21, 20, culture);
	}

	internal void AppendDouble(double value, int digits, sg_嚛 culture)
	{
		AppendDouble(value, digits, 20, 19, culture);
	}

	/// <summary>
	/// Writes value with the given number of significant digits. Bit 0x80000000 of the sg_贩.诃
	/// result decides the '-' written first, and a zero result writes "0". The rounded mantissa is
	/// appended as a long. A carry that adds a digit drops the last digit and raises exponent,
	/// trailing zeros are trimmed, and the digits are then laid out in fixed or exponent form.
	/// </summary>
	internal void AppendDouble(double value, int digits, int maxIntegerDigits, int maxFractionDigits, sg_嚛 culture)
	{
		uint bits = sg_贩.诃(ref value);
		if (bits != 0)
		{
			if ((bits & 0x80000000u) != 0)
			{
				bits &= 0x7FFFFFFFu;
				value = 0.0 - value;
				Append('-');
			}
			int exponent = sg_贩.裷(bits, ref value);
			sg_贩.謐(ref value, digits - (exponent + 1));
			// Adding 0.5 before the cast rounds the non-negative scaled value half up.
			long mantissa = (long)(value + 0.5);
			int start = Length;
			Append(mantissa);
			if (digits == Length - start - 1)
			{
				Length = Length - 1;
				exponent++;
			}
			int integerDigits = exponent + 1;
			// chars[start + digits] is the last kept digit. Zeros are trimmed only from the
			// fraction part, or from every position when the exponent form will be used.
			while ((digits > integerDigits || integerDigits >= maxIntegerDigits + 1) && chars[start + digits] == '0')
			{
				digits--;
			}
			Length = start + digits;
			int fractionDigits = digits - integerDigits;
			// Fixed layout. With exponent 20 and 15 digits, the mantissa 100000000000000 gives
			// integerDigits 21, so 6 zeros are padded to reach 21 digits; with exponent 3 the
			// digits trim to 1500 with no fraction and no padding.
			if (integerDigits <= maxIntegerDigits && fractionDigits < maxFractionDigits)
			{
				if (integerDigits > 0)
				{
					if (fractionDigits > 0)
					{
						Insert(Length - fractionDigits, culture.跜());
					}
					else if (integerDigits > digits)
					{
						Append('0', integerDigits - digits);
					}
					return;
				}
				// Values below 1: "0" and the culture char come first, then one '0' per missing
				// leading fraction place. Example: digits 123 with exponent -3 (integerDigits -2)
				// become "0.123", then "0.0123", then "0.00123".
				if (culture.跜() == '.')
				{
					Insert(start, "0.");
				}
				else
				{
					Insert(start, culture.跜());
					Insert(start, '0');
				}
				for (start += 2; integerDigits++ < 0; start++)
				{
					Insert(start, '0');
				}
				return;
			}
			// Exponent form: the culture char goes after the first digit when more than one digit
			// remains, then "E+" or "E-" and an exponent padded to at least two digits, as in
			// 1.5E+25 or 1E-07.
			if (digits > 1)
			{
				Insert(start + 1, culture.跜());
			}
			Append((exponent >= 0) ? "E+" : "E-");
			exponent = sg_뤶.裷(exponent);
			if (exponent < 10)
			{
				Append('0');
			}
			Append(exponent);
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// Follows the AppendDouble layout with 17 significant digits taken from a sg_贩.j value, '.' as
	/// the point with no culture involved, and fixed notation for up to 20 integer digits and fewer
	/// than 19 fraction digits. A mantissa of exactly 10^17 means rounding carried into an 18th
	/// digit, so it is divided by 10 and exponent is raised.
	/// </summary>
	internal void AppendRoundTrip(double value)
	{
		if (value != 0.0)
		{
			if (value < 0.0)
			{
				value = 0.0 - value;
				Append('-');
			}
			sg_贩.j decimalValue = sg_贩.j.裷(value);
			int exponent = decimalValue.轂();
			decimalValue.鋁(17 - (exponent + 1));
			decimalValue.驲();
			long mantissa = (long)decimalValue.ꎉ() >>> -decimalValue.跜();
			if (mantissa == 100000000000000000L)
			{
				mantissa /= 10;
				exponent++;
			}
			int start = Length;
			int digits = 17;
			Append(mantissa);
			int integerDigits = exponent + 1;
			while ((digits > integerDigits || integerDigits >= 21) && chars[start + digits] == '0')
			{
				digits--;
			}
			Length = start + digits;
			int fractionDigits = digits - integerDigits;
			if (integerDigits <= 20 && fractionDigits < 19)
			{
				if (integerDigits > 0)
				{
					if (fractionDigits > 0)
					{
						Insert(Length - fractionDigits, '.');
					}
					else if (integerDigits > digits)
					{
						Append('0', integerDigits - digits);
					}
					return;
				}
				Insert(start, "0.");
				for (start += 2; integerDigits++ < 0; start++)
				{
					Insert(start, '0');
				}
				return;
			}
			if (digits > 1)
			{
				Insert(start + 1, '.');
			}
			// The sign and value of the exponent come from integerDigits - 1, which equals
			// exponent after the carry check.
			Append((integerDigits > 0) ? "E+" : "E-");
			integerDigits--;
			integerDigits = sg_뤶.裷(integerDigits);
			if (integerDigits < 10)
			{
				Append('0');
			}
			Append(integerDigits);
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// Writes value rounded half up to a whole number. Up to exponent 14 the long holds every digit
	/// directly; beyond that only 15 leading digits are kept and the rest are written as zeros, so
	/// exponent 20 prints 15 digits followed by 6 zeros.
	/// </summary>
	internal void AppendWhole(double value)
	{
		uint bits = sg_贩.诃(ref value);
		if (bits != 0)
		{
			if ((bits & 0x80000000u) != 0)
			{
				bits &= 0x7FFFFFFFu;
				value = 0.0 - value;
				Append('-');
			}
			int exponent = sg_贩.裷(bits, ref value);
			if (exponent > 14)
			{
				sg_贩.謐(ref value, 14 - exponent);
			}
			long mantissa = (long)(value + 0.5);
			Append(mantissa);
			if (exponent > 14)
			{
				Append('0', exponent - 14);
			}
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// General layout with digits as the precision. Inside the magnitude window (1e-10 to 1e11 when
	/// digits is 10, otherwise bounds from sg_贩.詝), precision becomes digits + exponent. It is
	/// capped at digits, or digits + 1 when exponent equals digits, and floored at min(6, digits).
	/// Values outside the window, or whose layout needs too many places, go to AppendScientific
	/// with min(6, digits) digits.
	/// </summary>
	internal void AppendGeneral(double value, int digits, sg_嚛 culture)
	{
		int precision = digits;
		uint bits = sg_贩.诃(ref value);
		if (bits != 0)
		{
			if ((bits & 0x80000000u) != 0)
			{
				bits &= 0x7FFFFFFFu;
				value = 0.0 - value;
				Append('-');
			}
			int minimum = Math.Min(6, digits);
			if ((digits == 10) ? (value > 1E-10 && value < 1E+11) : (value > sg_贩.詝(-digits) && value < sg_贩.詝(digits + 1)))
			{
				double scaled = value;
				int exponent = sg_贩.裷(bits, ref value);
				// For negative exponents this keeps digits - 1 places after the point: with digits
				// 10 and exponent -3, precision 7 spreads the rounded mantissa over 9 fraction
				// places.
				precision += exponent;
				if (precision > digits)
				{
					precision = digits;
					if (exponent == digits)
					{
						precision = digits + 1;
					}
				}
				else if (precision < minimum)
				{
					precision = minimum;
				}
				sg_贩.謐(ref scaled, precision - (exponent + 1));
				long mantissa = (long)(scaled + 0.5);
				int start = Length;
				Append(mantissa);
				if (precision == Length - start - 1)
				{
					Length = Length - 1;
					exponent++;
				}
				int integerDigits = exponent + 1;
				while (precision > integerDigits && chars[start + precision] == '0')
				{
					precision--;
				}
				Length = start + precision;
				int fractionDigits = precision - integerDigits;
				if (integerDigits <= digits + 1 && fractionDigits < digits)
				{
					if (integerDigits > 0)
					{
						if (fractionDigits > 0)
						{
							Insert(Length - fractionDigits, culture.跜());
						}
						else if (integerDigits > precision)
						{
							Append('0', integerDigits - precision);
						}
					}
					else
					{
						if (culture.跜() == '.')
						{
							Insert(start, "0.");
						}
						else
						{
							Insert(start, culture.跜());
							Insert(start, '0');
						}
						for (start += 2; integerDigits++ < 0; start++)
						{
							Insert(start, '0');
						}
					}
					return;
				}
				// Discards the digits written here but keeps any '-' written before start, before
				// falling through to AppendScientific.
				Length = start;
			}
			AppendScientific(value, minimum, culture);
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// 15-digit general layout for 0.0001 &lt;= value &lt; 1e20. Exponents 0 and up use the same
	/// layout as the other overload, plus zero padding for 17 to 20 integer digits. Exponents -4 to
	/// -1 always end in fixed notation with 15 significant digits. Every other case is written by
	/// AppendScientific with 15 digits.
	/// </summary>
	internal void AppendGeneral(double value, sg_嚛 culture)
	{
		int maxDigits = 15;
		int precision = maxDigits;
		uint bits = sg_贩.诃(ref value);
		if (bits != 0)
		{
			if ((bits & 0x80000000u) != 0)
			{
				bits &= 0x7FFFFFFFu;
				value = 0.0 - value;
				Append('-');
			}
			if (value >= 0.0001 && value < 1E+20)
			{
				double scaled = value;
				int exponent = sg_贩.裷(bits, ref value);
				if (exponent >= 0)
				{
					precision += exponent;
					if (precision > maxDigits)
					{
						precision = maxDigits;
						if (exponent == maxDigits)
						{
							precision = maxDigits + 1;
						}
					}
					sg_贩.謐(ref scaled, precision - (exponent + 1));
					long mantissa = (long)(scaled + 0.5);
					int start = Length;
					Append(mantissa);
					if (precision == Length - start - 1)
					{
						Length = Length - 1;
						exponent++;
					}
					int integerDigits = exponent + 1;
					while (precision > integerDigits && chars[start + precision] == '0')
					{
						precision--;
					}
					Length = start + precision;
					int fractionDigits = precision - integerDigits;
					if (integerDigits <= maxDigits + 1 && fractionDigits < maxDigits)
					{
						if (integerDigits > 0)
						{
							if (fractionDigits > 0)
							{
								Insert(Length - fractionDigits, culture.跜());
							}
							else if (integerDigits > precision)
							{
								Append('0', integerDigits - precision);
							}
						}
						else
						{
							if (culture.跜() == '.')
							{
								Insert(start, "0.");
							}
							else
							{
								Insert(start, culture.跜());
								Insert(start, '0');
							}
							for (start += 2; integerDigits++ < 0; start++)
							{
								Insert(start, '0');
							}
						}
						return;
					}
					// Reached only for 17 to 20 integer digits, because fractionDigits is at most
					// 14 here. Example: exponent 18 gives integerDigits 19 and fractionDigits -4,
					// so 4 zeros follow the 15 kept digits.
					if (fractionDigits < 0 && precision - fractionDigits < 21)
					{
						while (fractionDigits++ < 0)
						{
							Append('0');
						}
						return;
					}
					Length = start;
				}
				else if (exponent >= -4)
				{
					precision = maxDigits;
					sg_贩.謐(ref scaled, maxDigits - (exponent + 1));
					long mantissa = (long)(scaled + 0.5);
					int start = Length;
					Append(mantissa);
					if (precision == Length - start - 1)
					{
						Length = Length - 1;
						exponent++;
					}
					int integerDigits = exponent + 1;
					while (precision > integerDigits && chars[start + precision] == '0')
					{
						precision--;
					}
					Length = start + precision;
					int fractionDigits = precision - integerDigits;
					// integerDigits is at most 1 in this branch, so this test always passes and no
					// fraction limit applies.
					if (integerDigits <= maxDigits + 1)
					{
						if (integerDigits > 0)
						{
							if (fractionDigits > 0)
							{
								Insert(Length - fractionDigits, culture.跜());
							}
							else if (integerDigits > precision)
							{
								Append('0', integerDigits - precision);
							}
						}
						else
						{
							if (culture.跜() == '.')
							{
								Insert(start, "0.");
							}
							else
							{
								Insert(start, culture.跜());
								Insert(start, '0');
							}
							for (start += 2; integerDigits++ < 0; start++)
							{
								Insert(start, '0');
							}
						}
						return;
					}
				}
			}
			AppendScientific(value, maxDigits, culture);
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// Exponent form with at most digits significant digits and trailing zeros removed. Example
	/// with digits 6: mantissa 123450 with exponent 4 trims to 12345 and is written as 1, the
	/// culture char, 2345 and "E+04".
	/// </summary>
	internal void AppendScientific(double value, int digits, sg_嚛 culture)
	{
		uint bits = sg_贩.诃(ref value);
		if (bits != 0)
		{
			if ((bits & 0x80000000u) != 0)
			{
				bits &= 0x7FFFFFFFu;
				value = 0.0 - value;
				Append('-');
			}
			int exponent = sg_贩.裷(bits, ref value);
			sg_贩.謐(ref value, digits - (exponent + 1));
			long mantissa = (long)(value + 0.5);
			int start = Length;
			Append(mantissa);
			if (digits == Length - start - 1)
			{
				Length = Length - 1;
				exponent++;
			}
			while (chars[start + digits] == '0')
			{
				digits--;
			}
			Length = start + digits;
			if (digits > 1)
			{
				Insert(start + 1, culture.跜());
			}
			Append((exponent >= 0) ? "E+" : "E-");
			exponent = sg_뤶.裷(exponent);
			if (exponent < 10)
			{
				Append('0');
			}
			Append(exponent);
		}
		else
		{
			Append('0');
		}
	}

	/// <summary>
	/// Reserves 10 slots, enough for every digit of an int. The digits are written lowest first
	/// straight into the array, the last slot written becomes the header (array index equals
	/// length), and that stretch is reversed. Example: 123 is stored as 3, 2, 1 and reversed to
	/// "123".
	/// </summary>
	internal void Append(int value)
	{
		if (value < 0)
		{
			Append('-');
			value = -value;
		}
		int start = Length;
		EnsureCapacity(start + 10);
		int end = WriteDigitsReversed(chars, start, value);
		chars[0] = (char)end;
		Reverse(start, end - start);
	}

	/// <summary>
	/// index is incremented before each write, so digits land after the given slot; the return
	/// value is the last slot written, and zero writes a single '0'.
	/// </summary>
	private static int WriteDigitsReversed(char[] target, int index, int value)
	{
		while (value >= 10)
		{
			int previous = value;
			value /= 10;
			target[++index] = (char)(previous - value * 10 + 48);
		}
		target[++index] = (char)(value + 48);
		return index;
	}

	/// <summary>
	/// Digits that do not fit an int are peeled off lowest first through Append(char). The
	/// remaining int is written reversed after them, and the whole run is reversed once. Example:
	/// 12345678901 peels '1', leaving 1234567890, writes "0987654321" after it, and reversing
	/// "10987654321" gives "12345678901".
	/// </summary>
	internal void Append(long value)
	{
		if (value < 0)
		{
			Append('-');
			value = -value;
		}
		int start = Length;
		while (value > int.MaxValue)
		{
			long previous = value;
			value /= 10;
			Append((char)((int)(previous - value * 10) + 48));
		}
		int end = Length;
		EnsureCapacity(end + 10);
		end = WriteDigitsReversed(chars, end, (int)value);
		chars[0] = (char)end;
		Reverse(start, end - start);
	}

	/// <summary>
	/// Wraps other's text in double quotes and doubles each embedded '"', so a"b becomes "a""b".
	/// The reserve covers the two outer quotes; doubled quotes grow the array through Append.
	/// </summary>
	internal void AppendQuoted(ref StringBuffer other)
	{
		int length = other.Length;
		char[] source = other.chars;
		EnsureCapacity(Length + length + 2);
		Append('"');
		for (int i = 1; i <= length; i++)
		{
			char c = source[i];
			Append(c);
			if (c == '"')
			{
				Append('"');
			}
		}
		Append('"');
	}

	internal void Append(ref StringBuffer other)
	{
		int length = other.Length;
		int start = Length;
		Length = start + length;
		Copy(other.chars, 1, chars, start + 1, length);
	}

	/// <summary>
	/// True when the text has more than six chars and starts with "_xlfn."; the header test keeps
	/// the reads of slots 1 to 6 inside the text.
	/// </summary>
	internal bool HasFunctionPrefix()
	{
		if (chars[0] > '\u0006' && chars[1] == '_' && chars[2] == 'x' && chars[3] == 'l' && chars[4] == 'f' && chars[5] == 'n')
		{
			return chars[6] == '.';
		}
		return false;
	}

	/// <summary>
	/// Copies other's text without a leading "_xlfn.", starting the copy at slot 7 and taking 6
	/// fewer chars.
	/// </summary>
	internal void AppendWithoutFunctionPrefix(ref StringBuffer other)
	{
		int sourceStart = 1;
		int length = other.Length;
		if (other.HasFunctionPrefix())
		{
			length -= 6;
			sourceStart = 7;
		}
		int start = Length;
		Length = start + length;
		Copy(other.chars, sourceStart, chars, start + 1, length);
	}

	internal void Append(ref StringBuffer other, int start, int count)
	{
		int length = Length;
		Length = length + count;
		Copy(other.chars, start + 1, chars, length + 1, count);
	}

	internal void Append(string text)
	{
		int start = Length;
		int length = text.Length;
		Length = start + length;
		text.CopyTo(0, chars, start + 1, length);
	}

	internal void Append(string text, int start, int count)
	{
		int length = Length;
		Length = length + count;
		text.CopyTo(start, chars, length + 1, count);
	}

	/// <summary>
	/// count is in chars: 2 * count bytes are read from offset as pairs, low byte first.
	/// </summary>
	internal void AppendUtf16(byte[] bytes, int offset, int count)
	{
		int length = Length;
		Length = length + count;
		for (int i = 1; i <= count; i++)
		{
			chars[length + i] = (char)(bytes[offset] | (bytes[offset + 1] << 8));
			offset += 2;
		}
	}

	/// <summary>
	/// offset is decremented once so that bytes[offset + i], with i starting at 1, reads from the
	/// original offset; each byte becomes the char with the same code.
	/// </summary>
	internal void AppendLatin1(byte[] bytes, int offset, int count)
	{
		int length = Length;
		Length = length + count;
		offset--;
		for (int i = 1; i <= count; i++)
		{
			chars[length + i] = (char)bytes[offset + i];
		}
	}

	/// <summary>
	/// Treats value as unsigned and writes uppercase hex without leading zeros, lowest nibble
	/// first, then reverses: 255 gives "FF", 0 gives "0" and -1 gives "FFFFFFFF".
	/// </summary>
	internal void AppendHex(int value)
	{
		uint remaining = (uint)value;
		int start = Length;
		do
		{
			uint digit = remaining & 0xFu;
			Append((char)((digit < 10) ? (digit + 48) : (digit - 10 + 65)));
			remaining >>= 4;
		}
		while (remaining != 0);
		Reverse(start, Length - start);
	}

	internal void AppendTo(StringBuilder builder)
	{
		int length = Length;
		if (length != 0)
		{
			builder.Append(chars, 1, length);
		}
	}

	/// <summary>
	/// Packs up to the first four chars into one uint, 8 bits apart with the first char lowest, and
	/// ignores chars past the fourth. It reverses SetPacked for chars up to 0xFF: "AB" gives
	/// 0x4241; larger chars overlap the next char's bits.
	/// </summary>
	internal uint ToUInt32()
	{
		switch (Length)
		{
		case 0:
			return 0u;
		case 1:
			return chars[1];
		case 2:
			return chars[1] | ((uint)chars[2] << 8);
		case 3:
			return chars[1] | ((uint)chars[2] << 8) | ((uint)chars[3] << 16);
		default:
			return chars[1] | ((uint)chars[2] << 8) | ((uint)chars[3] << 16) | ((uint)chars[4] << 24);
		}
	}

	internal int Capacity
	{
		get
		{
			return chars.Length - 1;
		}
	}

	/// <summary>
	/// When length does not fit, the array is replaced without copying, so the old header and text
	/// are lost and callers write both afterwards. (length + 2) &amp; -2 rounds length + 1 up to an
	/// even slot count: lengths 4 and 5 both get 6 slots.
	/// </summary>
	internal void Allocate(int length)
	{
		if (length >= chars.Length)
		{
			chars = new char[(length + 2) & -2];
		}
	}

	/// <summary>
	/// Reuses the current array when it already has length + 1 slots, and also works on a default
	/// struct whose array is null.
	/// </summary>
	internal void CopyFrom(ref StringBuffer other)
	{
		int length = other.Length;
		if (length != 0)
		{
			if (chars == null || chars.Length < length + 1)
			{
				chars = new char[length + 1];
			}
			Copy(other.chars, chars, length + 1);
		}
		else if (chars != null)
		{
			chars[0] = '\0';
		}
		else
		{
			chars = EmptyData;
		}
	}

	internal void EnsureAllocated()
	{
		if (chars == null)
		{
			chars = EmptyData;
		}
	}

	/// <summary>
	/// Removes chars that fail the category test below, compacting the survivors toward the front.
	/// An empty buffer returns at once.
	/// </summary>
	internal void RemoveControlChars()
	{
		int length = Length;
		int write = 0;
		int read = 1;
		char c;
		while (true)
		{
			if (read > length)
			{
				return;
			}
			c = chars[read];
			if (c < ' ' || c > '\u007f')
			{
				break;
			}
			write++;
			read++;
		}
		while (true)
		{
			if (c >= ' ' && c <= '\u007f')
			{
				chars[++write] = c;
			}
			else
			{
				switch (sg_嚛.贩(c = Buffer[read]))
				{
				case UnicodeCategory.UppercaseLetter:
				case UnicodeCategory.LowercaseLetter:
				case UnicodeCategory.TitlecaseLetter:
				case UnicodeCategory.ModifierLetter:
				case UnicodeCategory.OtherLetter:
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.SpacingCombiningMark:
				case UnicodeCategory.EnclosingMark:
				case UnicodeCategory.DecimalDigitNumber:
				case UnicodeCategory.LetterNumber:
				case UnicodeCategory.OtherNumber:
				case UnicodeCategory.SpaceSeparator:
				case UnicodeCategory.LineSeparator:
				case UnicodeCategory.ParagraphSeparator:
				case UnicodeCategory.Format:
				case UnicodeCategory.Surrogate:
				case UnicodeCategory.PrivateUse:
				case UnicodeCategory.ConnectorPunctuation:
				case UnicodeCategory.DashPunctuation:
				case UnicodeCategory.OpenPunctuation:
				case UnicodeCategory.ClosePunctuation:
				case UnicodeCategory.InitialQuotePunctuation:
				case UnicodeCategory.FinalQuotePunctuation:
				case UnicodeCategory.OtherPunctuation:
				case UnicodeCategory.MathSymbol:
				case UnicodeCategory.CurrencySymbol:
				case UnicodeCategory.ModifierSymbol:
				case UnicodeCategory.OtherSymbol:
				case UnicodeCategory.OtherNotAssigned:
					chars[++write] = c;
					break;
				}
			}
			if (read == length)
			{
				break;
			}
			read++;
			c = chars[read];
		}
		chars[0] = (char)write;
	}

	/// <summary>
	/// Returns -1, 0 or 1 from the first differing char code, then from the lengths, so a prefix
	/// sorts first: "ab" before "abc".
	/// </summary>
	internal int CompareOrdinal(ref StringBuffer other)
	{
		int length = Length;
		int otherLength = other.Length;
		int shorter = Math.Min(length, otherLength);
		for (int i = 1; i <= shorter; i++)
		{
			char c = chars[i];
			char otherChar = other.chars[i];
			if (c != otherChar)
			{
				if (c >= otherChar)
				{
					return 1;
				}
				return -1;
			}
		}
		if (length <= otherLength)
		{
			if (length >= otherLength)
			{
				return 0;
			}
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Passes both texts as array, offset 1 and length to culture.裷 and returns its result.
	/// </summary>
	internal static int Compare(ref StringBuffer left, ref StringBuffer right, sg_嚛 culture)
	{
		return culture.裷(left.chars, 1, left.Length, right.chars, 1, right.Length);
	}

	internal void Set(char c)
	{
		Allocate(1);
		chars[0] = '\u0001';
		chars[1] = c;
	}

	/// <summary>
	/// Widens each byte to the char with the same code, four per pass and then the remainder.
	/// </summary>
	internal void Set(byte[] bytes)
	{
		int length = bytes.Length;
		Allocate(length);
		chars[0] = (char)length;
		int i;
		for (i = 0; i + 4 <= length; i += 4)
		{
			chars[i + 1] = (char)bytes[i];
			chars[i + 2] = (char)bytes[i + 1];
			chars[i + 3] = (char)bytes[i + 2];
			chars[i + 4] = (char)bytes[i + 3];
		}
		for (; i < length; i++)
		{
			chars[i + 1] = (char)bytes[i];
		}
	}

	internal void Set(char[] source)
	{
		int length = source.Length;
		Allocate(length);
		chars[0] = (char)length;
		int i;
		for (i = 0; i + 4 <= length; i += 4)
		{
			chars[i + 1] = source[i];
			chars[i + 2] = source[i + 1];
			chars[i + 3] = source[i + 2];
			chars[i + 4] = source[i + 3];
		}
		for (; i < length; i++)
		{
			chars[i + 1] = source[i];
		}
	}

	internal void Set(char[] source, int start, int count)
	{
		Allocate(count);
		chars[0] = (char)count;
		sg_뤶.裷(source, start, chars, 1, count);
	}

	internal static void Copy(char[] source, char[] target, int count)
	{
		sg_뤶.裷(source, target, count);
	}

	internal static void Copy(char[] source, int sourceIndex, char[] target, int targetIndex, int count)
	{
		sg_뤶.裷(source, sourceIndex, target, targetIndex, count);
	}

	/// <summary>
	/// byte[] and char[] are copied element by element, and anything else is stored as its ToString
	/// text; a null value throws on the ToString call.
	/// </summary>
	internal void Set(object value)
	{
		if (value is byte[] bytes)
		{
			Set(bytes);
		}
		else if (value is char[] characters)
		{
			Set(characters);
		}
		else
		{
			Set(value.ToString());
		}
	}

	/// <summary>
	/// An empty other writes a zero header without allocating, which also works while chars is
	/// EmptyData.
	/// </summary>
	internal void Set(ref StringBuffer other)
	{
		int length = other.Length;
		if (length != 0)
		{
			Allocate(length);
			Copy(other.chars, chars, length + 1);
		}
		else
		{
			chars[0] = '\0';
		}
	}

	internal void Set(ref StringBuffer other, int start, int count)
	{
		Set(other.chars, start + 1, count);
	}

	internal void Set(StringBuffer other)
	{
		Set(ref other);
	}

	internal void Set(string text)
	{
		int length = text.Length;
		Allocate(length);
		chars[0] = (char)length;
		text.CopyTo(0, chars, 1, length);
	}

	/// <summary>
	/// Sets hasDigit for '0'-'9' and hasLineBreak for '\n'; both flags are only ever set, never
	/// cleared.
	/// </summary>
	internal static void Classify(char c, ref bool hasLineBreak, ref bool hasDigit)
	{
		if (c <= '9')
		{
			if (c >= '0')
			{
				hasDigit = true;
			}
			else if (c == '\n')
			{
				hasLineBreak = true;
			}
		}
	}

	/// <summary>
	/// Copies text up to, but not including, the first '\0', and the stored length ends there:
	/// "ab\0cd" stores "ab". Flags reflect only the copied chars, so callers start them false.
	/// </summary>
	internal void Set(string text, ref bool hasLineBreak, ref bool hasDigit)
	{
		int length = text.Length;
		Allocate(length);
		int i = 0;
		while (i < length)
		{
			char c = text[i];
			if (c != '\0')
			{
				chars[++i] = c;
				Classify(c, ref hasLineBreak, ref hasDigit);
				continue;
			}
			length = i;
			break;
		}
		chars[0] = (char)length;
	}

	/// <summary>
	/// Rejects lengths the 16-bit header cannot hold, since (ushort)length differs from length
	/// above 65535. A null string empties the buffer.
	/// </summary>
	internal void SetChecked(string text)
	{
		if (text != null)
		{
			int length = text.Length;
			if ((ushort)length != length)
			{
				throw new ArgumentException("String is too long.");
			}
			Allocate(length);
			chars[0] = (char)length;
			text.CopyTo(0, chars, 1, length);
		}
		else
		{
			chars[0] = '\0';
		}
	}

	internal void Set(StringBuilder builder)
	{
		int length = builder.Length;
		Allocate(length);
		chars[0] = (char)length;
		builder.CopyTo(0, chars, 1, length);
	}

	internal void Set(string text, int start, int count)
	{
		Allocate(count);
		chars[0] = (char)count;
		text.CopyTo(start, chars, 1, count);
	}

	internal void SetUtf16(byte[] bytes, int offset, int count)
	{
		Allocate(count);
		chars[0] = (char)count;
		for (int i = 1; i <= count; i++)
		{
			chars[i] = (char)(bytes[offset] | (bytes[offset + 1] << 8));
			offset += 2;
		}
	}

	internal void SetLatin1(byte[] bytes, int offset, int count)
	{
		Allocate(count);
		chars[0] = (char)count;
		offset--;
		for (int i = 1; i <= count; i++)
		{
			chars[i] = (char)bytes[offset + i];
		}
	}

	/// <summary>
	/// Unpacks count bytes of value into chars, the first char from the lowest byte; the last char
	/// takes every bit above its position, not just one byte. A count outside 1 to 4 sets the
	/// header but writes no chars. Example: 0x4241 with count 2 gives "AB".
	/// </summary>
	internal void SetPacked(uint value, int count)
	{
		Allocate(count);
		chars[0] = (char)count;
		switch (count)
		{
		case 1:
			chars[1] = (char)value;
			break;
		case 2:
			chars[1] = (char)(byte)value;
			chars[2] = (char)(value >> 8);
			break;
		case 3:
			chars[1] = (char)(byte)value;
			chars[2] = (char)(byte)(value >> 8);
			chars[3] = (char)(value >> 16);
			break;
		case 4:
			chars[1] = (char)(byte)value;
			chars[2] = (char)(byte)(value >> 8);
			chars[3] = (char)(byte)(value >> 16);
			chars[4] = (char)(value >> 24);
			break;
		}
	}

	/// <summary>
	/// Keeps only the low 8 bits of each char; target must hold at least Length bytes.
	/// </summary>
	internal void CopyTo(byte[] target)
	{
		int i;
		for (i = 0; i + 4 <= Length; i += 4)
		{
			target[i] = (byte)chars[i + 1];
			target[i + 1] = (byte)chars[i + 2];
			target[i + 2] = (byte)chars[i + 3];
			target[i + 3] = (byte)chars[i + 4];
		}
		for (; i < Length; i++)
		{
			target[i] = (byte)chars[i + 1];
		}
	}

	internal void CopyTo(char[] target)
	{
		int i;
		for (i = 0; i + 4 <= Length; i += 4)
		{
			target[i] = chars[i + 1];
			target[i + 1] = chars[i + 2];
			target[i + 2] = chars[i + 3];
			target[i + 3] = chars[i + 4];
		}
		for (; i < Length; i++)
		{
			target[i] = chars[i + 1];
		}
	}

	internal void CopyTo(int start, char[] target, int targetIndex, int count)
	{
		Copy(chars, start + 1, target, targetIndex, count);
	}

	internal void CopyTo(StringBuilder builder)
	{
		builder.Length = 0;
		int length = Length;
		if (length != 0)
		{
			builder.Append(chars, 1, length);
		}
	}

	/// <summary>
	/// Shrinks the header first, then shifts the chars after index left by one; length - index is
	/// the number of chars that follow index after the removal.
	/// </summary>
	internal void RemoveAt(int index)
	{
		int length = Length - 1;
		Length = length;
		Copy(chars, index + 2, chars, index + 1, length - index);
	}

	/// <summary>
	/// Same shape as RemoveAt for count chars: the tail after the removed range moves left by
	/// count.
	/// </summary>
	internal void Remove(int index, int count)
	{
		int length = Length - count;
		Length = length;
		Copy(chars, index + count + 1, chars, index + 1, length - index);
	}

	internal bool ContentEquals(byte[] bytes)
	{
		int length = Length;
		if (length != bytes.Length)
		{
			return false;
		}
		int i;
		for (i = 0; i + 4 <= length; i += 4)
		{
			if (bytes[i] != chars[i + 1] || bytes[i + 1] != chars[i + 2] || bytes[i + 2] != chars[i + 3] || bytes[i + 3] != chars[i + 4])
			{
				return false;
			}
		}
		for (; i < length; i++)
		{
			if (bytes[i] != chars[i + 1])
			{
				return false;
			}
		}
		return true;
	}

	internal bool ContentEquals(char[] source)
	{
		int length = Length;
		if (length != source.Length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (source[i] != chars[i + 1])
			{
				return false;
			}
		}
		return true;
	}

	internal bool ContentEquals(ref StringBuffer other)
	{
		int length = Length;
		if (length != other.Length)
		{
			return false;
		}
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] != other.chars[i])
			{
				return false;
			}
		}
		return true;
	}

	internal bool ContentEquals(StringBuffer other)
	{
		return ContentEquals(ref other);
	}

	internal bool ContentEquals(string text)
	{
		int length = Length;
		if (length != text.Length)
		{
			return false;
		}
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] != text[i - 1])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Maps each leading char through culture.鋁, the mapping MakeUpper applies, before comparing.
	/// prefix itself is not mapped, so it must already be in that form.
	/// </summary>
	internal bool StartsWithUpper(sg_嚛 culture, string prefix)
	{
		int length = prefix.Length;
		if (length > Length)
		{
			return false;
		}
		for (int i = 1; i <= length; i++)
		{
			if (culture.鋁(chars[i]) != prefix[i - 1])
			{
				return false;
			}
		}
		return true;
	}

	internal bool StartsWith(string prefix)
	{
		int length = prefix.Length;
		if (length > Length)
		{
			return false;
		}
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] != prefix[i - 1])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Skips leading ' ' on both sides and compares the rest exactly, so "  ab" equals " ab" while
	/// trailing spaces still count.
	/// </summary>
	internal bool EqualsIgnoringLeadingSpaces(string text)
	{
		int skipped = 0;
		int length = Length;
		while (skipped < length && chars[skipped + 1] == ' ')
		{
			skipped++;
		}
		int textSkipped = 0;
		while (textSkipped < text.Length && text[textSkipped] == ' ')
		{
			textSkipped++;
		}
		if (length - skipped != text.Length - textSkipped)
		{
			return false;
		}
		for (int i = 1; i + skipped <= length; i++)
		{
			if (chars[i + skipped] != text[i + textSkipped - 1])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// start and the result are zero-based; -1 when not found, including when start is at or past
	/// Length.
	/// </summary>
	internal int IndexOf(char c, int start)
	{
		for (int length = Length; start < length; start++)
		{
			if (chars[start + 1] == c)
			{
				return start;
			}
		}
		return -1;
	}

	/// <summary>
	/// Tries each start position in turn against every char of other; an empty other matches at
	/// start whenever start &lt;= Length.
	/// </summary>
	internal int IndexOf(ref StringBuffer other, int start)
	{
		int length = Length;
		int otherLength = other.Length;
		while (start + otherLength <= length)
		{
			int k = 1;
			while (true)
			{
				if (k <= otherLength)
				{
					if (chars[start + k] != other.chars[k])
					{
						break;
					}
					k++;
					continue;
				}
				return start;
			}
			start++;
		}
		return -1;
	}

	internal byte[] ToBytes()
	{
		int length = Length;
		if (length != 0)
		{
			byte[] array = new byte[length];
			CopyTo(array);
			return array;
		}
		return NoBytes;
	}

	/// <summary>
	/// Returns a byte[] when every char fits in a byte and a char[] otherwise; Set(object) and
	/// Equals(object) accept both forms.
	/// </summary>
	internal object ToCompactArray()
	{
		if (!IsAllLatin1)
		{
			return ToCharArray();
		}
		return ToBytes();
	}

	internal char[] ToCharArray()
	{
		int length = Length;
		if (length != 0)
		{
			char[] array = new char[length];
			CopyTo(array);
			return array;
		}
		return NoChars;
	}

	internal int ComputeHashCode(int start, int count)
	{
		return sg_䉔.裷(chars, start + 1, count);
	}

	internal int ComputeAlternateHashCode(int start, int count)
	{
		return sg_䉔.親(chars, start + 1, count);
	}

	internal int ComputeAlternateHashCode()
	{
		return sg_䉔.親(chars, 1, Length);
	}

	/// <summary>
	/// Counts only ' ' and stops at Length, so an all-space buffer returns Length.
	/// </summary>
	internal int CountTrailingSpaces()
	{
		int count;
		for (count = 0; count < Length && chars[Length - count] == ' '; count++)
		{
		}
		return count;
	}

	internal int CountLeadingSpaces()
	{
		int count;
		for (count = 0; count < Length && chars[count + 1] == ' '; count++)
		{
		}
		return count;
	}

	/// <summary>
	/// With exact false the new capacity is at least double the current array size, capped at
	/// MaxLength: an 11-slot array asked for capacity 12 grows to capacity 22, that is 23 slots.
	/// </summary>
	internal void EnsureCapacity(int capacity, bool exact)
	{
		if (capacity >= chars.Length)
		{
			if (!exact)
			{
				capacity = Math.Min(Math.Max(capacity, chars.Length * 2), MaxLength);
			}
			Grow(capacity);
		}
	}

	/// <summary>
	/// Length is raised before the shift because the setter may move the text into a larger array;
	/// the tail from index onward then moves right by one. An index equal to Length appends.
	/// </summary>
	internal void Insert(int index, char c)
	{
		int length = Length;
		Length = length + 1;
		if (index < length)
		{
			sg_뤶.裷(chars, index + 1, chars, index + 2, length - index);
		}
		chars[index + 1] = c;
	}

	internal void Insert(int index, char c, int count)
	{
		int length = Length;
		Length = length + count;
		if (index < length)
		{
			sg_뤶.裷(chars, index + 1, chars, index + count + 1, length - index);
		}
		while (count != 0)
		{
			chars[++index] = c;
			count--;
		}
	}

	internal void Insert(int index, ref StringBuffer other)
	{
		Insert(index, ref other, other.Length);
	}

	/// <summary>
	/// Copies count chars from the start of other's text into the gap opened at index.
	/// </summary>
	internal void Insert(int index, ref StringBuffer other, int count)
	{
		int length = Length;
		Length = length + count;
		if (index < length)
		{
			sg_뤶.裷(chars, index + 1, chars, index + count + 1, length - index);
		}
		Copy(other.chars, 1, chars, index + 1, count);
	}

	internal void Insert(int index, string text)
	{
		Insert(index, text, text.Length);
	}

	internal void Insert(int index, string text, int count)
	{
		int length = Length;
		Length = length + count;
		if (index < length)
		{
			sg_뤶.裷(chars, index + 1, chars, index + count + 1, length - index);
		}
		text.CopyTo(0, chars, index + 1, count);
	}

	internal void SetLength(int length)
	{
		Length = length;
	}

	internal void MakeLower(sg_嚛 culture)
	{
		int length = Length;
		for (int i = 1; i <= length; i++)
		{
			chars[i] = culture.鍴(chars[i]);
		}
	}

	internal void MakeProper(sg_嚛 culture)
	{
		bool inWord = false;
		int length = Length;
		for (int i = 1; i <= length; i++)
		{
			char c = chars[i];
			switch (sg_嚛.贩(c))
			{
			case UnicodeCategory.LowercaseLetter:
				if (!inWord)
				{
					chars[i] = culture.鋁(c);
					inWord = true;
				}
				break;
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.TitlecaseLetter:
				if (inWord)
				{
					chars[i] = culture.鍴(c);
				}
				else
				{
					inWord = true;
				}
				break;
			case UnicodeCategory.ModifierSymbol:
				if (c < '\u0080')
				{
					inWord = false;
				}
				break;
			case UnicodeCategory.OtherSymbol:
				if (c < '\u0100')
				{
					inWord = false;
				}
				break;
			case UnicodeCategory.ModifierLetter:
			case UnicodeCategory.OtherLetter:
				inWord = true;
				break;
			case UnicodeCategory.CurrencySymbol:
				if (c < '\u0100')
				{
					inWord = false;
				}
				break;
			case UnicodeCategory.OtherPunctuation:
				if (c != '\u00b7')
				{
					inWord = false;
				}
				break;
			default:
				inWord = false;
				break;
			}
		}
	}

	internal void Quote(char quote)
	{
		Quote(0, Length, quote);
	}

	/// <summary>
	/// Example: ab'c quoted with '\'' becomes 'ab''c'. Each embedded quote gets a second copy
	/// inserted before it; i and count then step past the pair, and the closing quote goes after
	/// the grown range.
	/// </summary>
	internal void Quote(int start, int count, char quote)
	{
		Insert(start++, quote);
		for (int i = start; i < start + count; i++)
		{
			if (this[i] == quote)
			{
				Insert(i, quote);
				i++;
				count++;
			}
		}
		Insert(start + count, quote);
	}

	/// <summary>
	/// Replaces count chars at zero-based start with replacement. After start++ makes start an
	/// array index, length - (start + count) + 1 is the number of chars after the replaced range.
	/// They move only when the lengths differ, and the header is written directly because
	/// EnsureCapacity already made room. Example: "abcdef" with start 1, count 2 and "XYZ" gives
	/// "aXYZdef".
	/// </summary>
	internal void Replace(int start, int count, ref StringBuffer replacement)
	{
		int length = Length;
		int replacementLength = replacement.Length;
		EnsureCapacity(length - count + replacementLength);
		start++;
		if (count != replacementLength)
		{
			sg_뤶.裷(chars, start + count, chars, start + replacementLength, length - (start + count) + 1);
			chars[0] = (char)(length - count + replacementLength);
		}
		Copy(replacement.chars, 1, chars, start, replacementLength);
	}

	internal void Replace(int start, int count, string replacement)
	{
		int length = Length;
		int replacementLength = replacement.Length;
		EnsureCapacity(length - count + replacementLength);
		start++;
		if (count != replacementLength)
		{
			sg_뤶.裷(chars, start + count, chars, start + replacementLength, length - (start + count) + 1);
			chars[0] = (char)(length - count + replacementLength);
		}
		replacement.CopyTo(0, chars, start, replacementLength);
	}

	internal void Replace(char oldChar, char newChar)
	{
		int length = Length;
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] == oldChar)
			{
				chars[i] = newChar;
			}
		}
	}

	/// <summary>
	/// Swaps chars pairwise from both ends of the zero-based range toward the middle.
	/// </summary>
	internal void Reverse(int start, int count)
	{
		start++;
		for (int end = start + count - 1; start < end; start++, end--)
		{
			char c = chars[start];
			chars[start] = chars[end];
			chars[end] = c;
		}
	}

	internal void KeepRight(int count)
	{
		KeepRange(Length - count, count);
	}

	/// <summary>
	/// Sets the header to count first and then moves the range to the front; with start 0 only the
	/// header changes.
	/// </summary>
	internal void KeepRange(int start, int count)
	{
		chars[0] = (char)count;
		if (start > 0)
		{
			sg_뤶.裷(chars, start + 1, chars, 1, count);
		}
	}

	/// <summary>
	/// The result gets its own exactly sized array, so later edits to either buffer do not show in
	/// the other.
	/// </summary>
	internal void Substring(out StringBuffer result, int start, int count)
	{
		result = new StringBuffer(chars, start + 1, count);
	}

	internal string ToString(int start)
	{
		return new string(chars, start + 1, Length - start);
	}

	internal string ToString(int start, int count)
	{
		return new string(chars, start + 1, count);
	}

	/// <summary>
	/// Trims ' ' at both ends and collapses each inner run of spaces to one, writing over the same
	/// array: "  a   b  " becomes "a b". Tabs and other whitespace are left alone.
	/// </summary>
	internal void TrimAndCollapseSpaces()
	{
		int end = Length;
		while (end > 0 && chars[end] == ' ')
		{
			end--;
		}
		int read = 1;
		while (read <= end && chars[read] == ' ')
		{
			read++;
		}
		int write = 0;
		while (read <= end)
		{
			char c = chars[read++];
			chars[++write] = c;
			if (c == ' ')
			{
				while (read <= end && chars[read] == ' ')
				{
					read++;
				}
			}
		}
		chars[0] = (char)write;
	}

	internal void TrimSpaces()
	{
		int end = Length;
		while (end > 0 && chars[end] == ' ')
		{
			end--;
		}
		int read = 1;
		while (read <= end && chars[read] == ' ')
		{
			read++;
		}
		int write = 0;
		while (read <= end)
		{
			char c = chars[read++];
			chars[++write] = c;
		}
		chars[0] = (char)write;
	}

	/// <summary>
	/// Same pass as TrimSpaces, but char.IsWhiteSpace decides what is trimmed, so tabs and line
	/// breaks at either end go too; inner whitespace is kept.
	/// </summary>
	internal void TrimWhiteSpace()
	{
		int end = Length;
		while (end > 0 && char.IsWhiteSpace(chars[end]))
		{
			end--;
		}
		int read = 1;
		while (read <= end && char.IsWhiteSpace(chars[read]))
		{
			read++;
		}
		int write = 0;
		while (read <= end)
		{
			char c = chars[read++];
			chars[++write] = c;
		}
		chars[0] = (char)write;
	}

	internal void MakeUpper(sg_嚛 culture)
	{
		int length = Length;
		for (int i = 1; i <= length; i++)
		{
			chars[i] = culture.鋁(chars[i]);
		}
	}

	/// <summary>
	/// new StringBuffer(0) puts Shared on EmptyData.
	/// </summary>
	static StringBuffer()
	{
		Shared = new StringBuffer(0);
	}

	/// <summary>
	/// Allocates exactly capacity + 1 slots and copies the header plus the current text, old[0] + 1
	/// slots; spare chars past the old length are not carried over.
	/// </summary>
	private void Grow(int capacity)
	{
		char[] old = chars;
		chars = new char[capacity + 1];
		sg_뤶.裷(old, chars, old[0] + 1);
	}

	internal void EnsureCapacity(int capacity)
	{
		if (capacity >= chars.Length)
		{
			Grow(capacity);
		}
	}

	/// <summary>
	/// Grow copies the old header, so the new length is written after it.
	/// </summary>
	private void GrowAndSetLength(int length)
	{
		Grow(length);
		chars[0] = (char)length;
	}
}
