using System;

internal partial struct EscapedNameBuffer
{
	/// <summary>
	/// A new buffer holding count characters of this text from start (TextCursor.SliceBuffer; V0's
	/// buffer made the same slice).
	/// </summary>
	internal void Slice(out EscapedNameBuffer result, int start, int count)
	{
		result = new EscapedNameBuffer(count);
		Array.Copy(chars, start + 1, result.chars, 1, count);
		result.chars[0] = (char)count;
	}

	/// <summary>
	/// Whether the text is exactly text, character for character (a validation list's literal
	/// item against the value; items from cells go through the culture's comparison).
	/// </summary>
	internal bool 뽔(string text)
	{
		int length = 찎();
		if (length != text.Length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (chars[i + 1] != text[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes count characters out of the text at start; the characters after them move up (a
	/// copied sheet's name cut to 31 characters before its " (n)" suffix).
	/// </summary>
	internal void 식(int start, int count)
	{
		int length = 찎();
		Array.Copy(chars, start + count + 1, chars, start + 1, length - start - count);
		chars[0] = (char)(length - count);
	}
}
