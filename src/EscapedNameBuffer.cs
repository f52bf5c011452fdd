using System;
using System.Globalization;
using System.Numerics;

/// <summary>
/// A growable run of UTF-16 text held in a char array whose slot 0 stores the length and slots
/// 1..length hold the characters. The array grows by doubling and is made on the first write, so
/// a default buffer is empty. A copy shares the array, and so the length in slot 0, until one of
/// the two grows it, so a copy that is written to is assigned back by the callers.
/// </summary>
internal partial struct EscapedNameBuffer
{
	private char[] chars;

	internal EscapedNameBuffer(string text)
	{
		chars = new char[text.Length + 1];
		chars[0] = (char)text.Length;
		text.CopyTo(0, chars, 1, text.Length);
	}

	/// <summary>An empty buffer with room for capacity characters.</summary>
	internal EscapedNameBuffer(int capacity)
	{
		chars = new char[capacity + 1];
	}

	/// <summary>A buffer holding a copy of source's text.</summary>
	internal EscapedNameBuffer(ref EscapedNameBuffer source)
	{
		int length = source.CharCount();
		chars = null;
		if (length != 0)
		{
			chars = new char[length + 1];
			Array.Copy(source.chars, chars, length + 1);
		}
	}

	/// <summary>An empty buffer to start from; its array is made on the first write.</summary>
	internal static EscapedNameBuffer SharedScratch
	{
		get
		{
			return default(EscapedNameBuffer);
		}
	}

	/// <summary>Makes room for extra more characters past the length.</summary>
	private void Reserve(int extra)
	{
		int length = CharCount();
		if (chars == null || length + extra >= chars.Length)
		{
			char[] larger = new char[Math.Max(length + extra, Math.Max(16, length * 2)) + 1];
			if (length != 0)
			{
				Array.Copy(chars, larger, length + 1);
			}
			chars = larger;
		}
	}

	/// <summary>The number of characters, held in slot 0.</summary>
	internal int CharCount()
	{
		return chars == null ? 0 : chars[0];
	}

	internal int GetLength()
	{
		return CharCount();
	}

	/// <summary>The array that holds the text: slot 0 the length, the characters at 1..찎().</summary>
	internal char[] GetCharArray()
	{
		return chars;
	}

	internal char[] GetChars()
	{
		return chars;
	}

	/// <summary>The character at index, counted from 0.</summary>
	internal char GetChar(int index)
	{
		return chars[index + 1];
	}

	internal char CharAt(int index)
	{
		return chars[index + 1];
	}

	/// <summary>Whether the array has been made (on the first write).</summary>
	internal bool IsAllocated()
	{
		return chars != null;
	}

	/// <summary>Whether there is any text.</summary>
	internal bool HasText()
	{
		return CharCount() != 0;
	}

	/// <summary>Cuts or extends the text to a length; extending keeps what the array holds.</summary>
	internal void Resize(int newLength)
	{
		Reserve(newLength - CharCount());
		chars[0] = (char)newLength;
	}

	internal void Clear()
	{
		if (chars != null)
		{
			chars[0] = '\0';
		}
	}

	internal void 삾(char c)
	{
		Reserve(1);
		int length = chars[0] + 1;
		chars[0] = (char)length;
		chars[length] = c;
	}

	/// <summary>Replaces the text with one character (V0's 비).</summary>
	internal void SetText(char c)
	{
		Clear();
		삾(c);
	}

	internal void 식(string text)
	{
		Reserve(text.Length);
		int length = chars[0];
		text.CopyTo(0, chars, length + 1, text.Length);
		chars[0] = (char)(length + text.Length);
	}

	internal void AppendText(ref EscapedNameBuffer other)
	{
		AppendText(other.chars, 1, other.CharCount());
	}

	/// <summary>Appends count characters of other's text from start.</summary>
	internal void AppendText(ref EscapedNameBuffer other, int start, int count)
	{
		AppendText(other.chars, start + 1, count);
	}

	/// <summary>
	/// Appends count characters of a string from start, each _xHHHH_ escape of the package text
	/// decoded to its character (Unescape, over the appended part; V0's sg_잗 빏).
	/// </summary>
	internal void AppendUnescaped(string text, int start, int count)
	{
		Reserve(count);
		int length = chars[0];
		text.CopyTo(start, chars, length + 1, count);
		chars[0] = (char)(length + count);
		Unescape(length + 1);
	}

	/// <summary>
	/// Appends a number in the fewest digits that read back as the same value, with the
	/// culture's decimal separator.
	/// </summary>
	internal void AppendRoundTripNumber(double value, WorkbookCulture culture)
	{
		string text = value.ToString("R", CultureInfo.InvariantCulture);
		if (culture.DecimalSeparator() != '.')
		{
			text = text.Replace('.', culture.DecimalSeparator());
		}
		식(text);
	}

	/// <summary>Appends count characters of source from start.</summary>
	internal void AppendText(char[] source, int start, int count)
	{
		Reserve(count);
		int length = chars[0];
		if (count != 0)
		{
			Array.Copy(source, start, chars, length + 1, count);
		}
		chars[0] = (char)(length + count);
	}

	/// <summary>Appends c count times.</summary>
	internal void AppendRepeated(char c, int count)
	{
		Reserve(count);
		int length = chars[0];
		for (int i = 1; i <= count; i++)
		{
			chars[length + i] = c;
		}
		chars[0] = (char)(length + count);
	}

	/// <summary>Replaces the character at index.</summary>
	internal void SetChar(int index, char c)
	{
		chars[index + 1] = c;
	}

	/// <summary>Replaces the text with a copy of other's.</summary>
	internal void SetText(ref EscapedNameBuffer other)
	{
		int count = other.CharCount();
		Clear();
		AppendText(other.chars, 1, count);
	}

	/// <summary>Replaces the text with a string.</summary>
	internal void SetText(string text)
	{
		Clear();
		식(text);
	}

	/// <summary>Replaces the text with a string; null leaves the text as it is.</summary>
	internal void SetTextIfNotNull(string text)
	{
		if (text != null)
		{
			// The length must fit in the count slot, up to 65535.
			if ((ushort)text.Length != text.Length)
			{
				throw new ArgumentException("String is too long.");
			}
			SetText(text);
		}
	}

	/// <summary>Replaces the text with a builder's characters.</summary>
	internal void SetText(System.Text.StringBuilder builder)
	{
		int length = builder.Length;
		Clear();
		Reserve(length);
		builder.CopyTo(0, chars, 1, length);
		chars[0] = (char)length;
	}

	/// <summary>Appends the text to a builder.</summary>
	internal void AppendTo(System.Text.StringBuilder builder)
	{
		int length = CharCount();
		if (length != 0)
		{
			builder.Append(chars, 1, length);
		}
	}

	/// <summary>Notes whether a character is a digit or a line feed; the flags are only ever set.</summary>
	internal static void NoteCharKind(char c, ref bool hasNewLine, ref bool hasDigit)
	{
		if (c <= '9')
		{
			if (c >= '0')
			{
				hasDigit = true;
				return;
			}
			if (c == '\n')
			{
				hasNewLine = true;
			}
		}
	}

	/// <summary>
	/// Replaces the text with a string, up to its first NUL character, and notes whether it holds
	/// a line feed or a digit. The flags are only ever set, so callers reset them first.
	/// </summary>
	internal void SetTextAndScan(string text, ref bool hasNewLine, ref bool hasDigit)
	{
		int length = text.Length;
		Clear();
		Reserve(length);
		int index = 0;
		while (index < length)
		{
			char c = text[index];
			if (c != '\0')
			{
				chars[++index] = c;
				NoteCharKind(c, ref hasNewLine, ref hasDigit);
			}
			else
			{
				length = index;
				break;
			}
		}
		chars[0] = (char)length;
	}

	/// <summary>True when the text starts or ends with white space; an empty buffer gives false.</summary>
	internal bool HasOuterWhiteSpace()
	{
		int length = CharCount();
		if (length != 0)
		{
			if (char.IsWhiteSpace(chars[1]) || char.IsWhiteSpace(chars[length]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Drops the white space (char.IsWhiteSpace) at both ends; inner runs stay.</summary>
	internal void TrimWhiteSpace()
	{
		int last = CharCount();
		while (last > 0 && char.IsWhiteSpace(chars[last]))
		{
			last--;
		}
		int first = 1;
		while (first <= last && char.IsWhiteSpace(chars[first]))
		{
			first++;
		}
		int length = 0;
		while (first <= last)
		{
			chars[++length] = chars[first++];
		}
		if (chars != null)
		{
			chars[0] = (char)length;
		}
	}

	/// <summary>Replaces the text with count characters of other's text from start.</summary>
	internal void SetText(ref EscapedNameBuffer other, int start, int count)
	{
		Clear();
		AppendText(other.chars, start + 1, count);
	}

	/// <summary>Inserts c count times at index.</summary>
	internal void Insert(int index, char c, int count)
	{
		Reserve(count);
		int length = chars[0];
		Array.Copy(chars, index + 1, chars, index + count + 1, length - index);
		for (int i = 1; i <= count; i++)
		{
			chars[index + i] = c;
		}
		chars[0] = (char)(length + count);
	}

	internal void Insert(int index, char c)
	{
		Insert(index, c, 1);
	}

	/// <summary>Replaces every oldChar with newChar.</summary>
	internal void Replace(char oldChar, char newChar)
	{
		int length = chars[0];
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] == oldChar)
			{
				chars[i] = newChar;
			}
		}
	}

	/// <summary>
	/// Puts ',' between groups of three digits, from start to the end; the first group takes the
	/// remainder, or 3 when there is none ("1234567" becomes "1,234,567").
	/// </summary>
	internal void InsertGroupSeparators(int start)
	{
		int position = (CharCount() - start) % 3;
		if (position == 0)
			position += 3;
		while (start + position < CharCount())
		{
			Insert(start + position, ',');
			position += 4;
		}
	}

	/// <summary>Inserts text at index.</summary>
	internal void Insert(int index, string text)
	{
		Reserve(text.Length);
		int length = chars[0];
		Array.Copy(chars, index + 1, chars, index + text.Length + 1, length - index);
		text.CopyTo(0, chars, index + 1, text.Length);
		chars[0] = (char)(length + text.Length);
	}

	/// <summary>The count of spaces (' ') at the start of the text; an all-space text gives its length.</summary>
	internal int CountLeadingSpaces()
	{
		int length = CharCount();
		int count = 0;
		while (count < length && chars[count + 1] == ' ')
		{
			count++;
		}
		return count;
	}

	/// <summary>The count of spaces (' ') at the end of the text; an all-space text gives its length.</summary>
	internal int CountTrailingSpaces()
	{
		int length = CharCount();
		int count = 0;
		while (count < length && chars[length - count] == ' ')
		{
			count++;
		}
		return count;
	}

	/// <summary>Removes the character at index.</summary>
	internal void RemoveAt(int index)
	{
		int length = chars[0] - 1;
		chars[0] = (char)length;
		Array.Copy(chars, index + 2, chars, index + 1, length - index);
	}

	/// <summary>Whether both hold the same text.</summary>
	internal bool TextEquals(ref EscapedNameBuffer other)
	{
		int length = CharCount();
		if (length != other.CharCount())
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

	/// <summary>Appends an integer in decimal digits, with '-' when negative.</summary>
	internal void AppendInteger(int value)
	{
		식(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Appends an integer in upper-case hexadecimal digits, as in a locale id.</summary>
	internal void AppendHex(int value)
	{
		식(value.ToString("X", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Appends the digits of a whole, non-negative number, rounded to 15 significant digits as
	/// values are shown: 0 gives "0".
	/// </summary>
	internal void AppendWholeNumber(double value)
	{
		식(new BigDecimal<ulong>(value, true).Round(0).ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Appends the digits of a number's magnitude rounded, halves away from zero, to places
	/// digits after the decimal point, with no point and no leading zeros: 1234.5678 with 2
	/// places gives "123457", with -2 places "12"; a result of zero appends nothing.
	/// </summary>
	internal void AppendRoundedDigits(BigDecimal<ulong> value, WorkbookCulture culture, int places)
	{
		BigInteger digits = value.Round(places);
		if (!digits.IsZero)
		{
			식(digits.ToString(CultureInfo.InvariantCulture));
		}
	}

	internal static EscapedNameBuffer EmptyValue
	{
		get
		{
			return default(EscapedNameBuffer);
		}
	}

	internal int Length()
	{
		return CharCount();
	}

	internal bool IsEmpty()
	{
		return CharCount() == 0;
	}

	internal void SetLength(int newLength)
	{
		Resize(newLength);
	}

	internal void Append(char c)
	{
		삾(c);
	}

	internal void Append(string text)
	{
		식(text);
	}

	/// <summary>Replaces the text with a copy of other's.</summary>
	internal void Assign(ref EscapedNameBuffer other)
	{
		SetText(ref other);
	}

	internal void CopyFrom(EscapedNameBuffer other)
	{
		SetText(ref other);
	}

	internal bool ContentEquals(ref EscapedNameBuffer other)
	{
		return TextEquals(ref other);
	}

	/// <summary>The index of c at or after start, or -1.</summary>
	internal int IndexOf(char c, int start)
	{
		for (int i = start; i < CharCount(); i++)
		{
			if (chars[i + 1] == c)
			{
				return i;
			}
		}
		return -1;
	}

	internal string Substring(int start, int count)
	{
		return new string(chars, start + 1, count);
	}

	/// <summary>
	/// Decodes the escapes of file text: each "_xHHHH_", with four hexadecimal digits, stands for
	/// the character of that code.
	/// </summary>
	internal static string UnescapeText(string text)
	{
		if (text == null || text.IndexOf("_x", StringComparison.Ordinal) < 0)
		{
			return text;
		}
		System.Text.StringBuilder result = new System.Text.StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			int code;
			if (i + 7 <= text.Length && text[i] == '_' && text[i + 1] == 'x' && text[i + 6] == '_' && int.TryParse(text.Substring(i + 2, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
			{
				result.Append((char)code);
				i += 7;
			}
			else
			{
				result.Append(text[i]);
				i++;
			}
		}
		return result.ToString();
	}

	public override int GetHashCode()
	{
		// Hashes only the live characters, so two buffers with equal text hash alike whatever
		// their spare capacity.
		return HashHelper.HashChars(chars, 1, CharCount());
	}

	public override string ToString()
	{
		if (CharCount() == 0)
		{
			return string.Empty;
		}
		return new string(chars, 1, CharCount());
	}
}
