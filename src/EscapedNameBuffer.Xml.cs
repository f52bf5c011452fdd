using System;
using System.Globalization;
using System.Text;
using System.Xml;

/// <summary>
/// Writing the buffer to XML and appending the numbers the XML writer puts in parts.
/// Characters that XML cannot hold are written as _xHHHH_, and a literal _xHHHH_ has
/// its underscore written as _x005f_ so that reading gives back the text.
/// </summary>
internal partial struct EscapedNameBuffer
{
	/// <summary>
	/// True for characters written as _xHHHH_: the controls below 32 other than tab and line feed
	/// (carriage return too), the surrogates 0xD800 to 0xDFFF, and 0xFFFE and 0xFFFF.
	/// </summary>
	internal static bool NeedsEscape(char ch)
	{
		if (ch <= 31)
		{
			return ch != 9 && ch != 10;
		}
		if (ch < 55296)
		{
			return false;
		}
		return ch <= 57343 || ch >= 65534;
	}

	private static bool IsHexDigit(char ch)
	{
		return (ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'F') || (ch >= 'a' && ch <= 'f');
	}

	/// <summary>True when a literal _xHHHH_ starts at index, with end the index past the text.</summary>
	private static bool IsEscapeAt(char[] text, int index, int end)
	{
		return text[index] == '_' && index + 7 <= end && text[index + 1] == 'x' && text[index + 6] == '_' && IsHexDigit(text[index + 2]) && IsHexDigit(text[index + 3]) && IsHexDigit(text[index + 4]) && IsHexDigit(text[index + 5]);
	}

	/// <summary>
	/// Decodes the _xHHHH_ escapes of the text in place, _x005f_ giving back '_':
	/// the reverse of Escape. The text never grows; a sequence with a bad hex digit is
	/// kept as it is.
	/// </summary>
	internal void Unescape()
	{
		Unescape(1);
	}

	/// <summary>As Unescape, from the character at index from on (1 the first).</summary>
	private void Unescape(int from)
	{
		char[] text = chars;
		int length = text[0];
		int target = from;
		int index = from;
		while (index <= length)
		{
			int code = -1;
			if (IsEscapeAt(text, index, length + 1))
			{
				code = 0;
				for (int digit = 2; digit < 6; digit++)
				{
					char ch = text[index + digit];
					code = code << 4 | (ch <= '9' ? ch - '0' : (ch <= 'F' ? ch - 'A' + 10 : ch - 'a' + 10));
				}
			}
			if (code >= 0)
			{
				text[target++] = (char)code;
				index += 7;
			}
			else
			{
				text[target++] = text[index++];
			}
		}
		text[0] = (char)(target - 1);
	}

	/// <summary>The text with its escapes made; the same string when none is needed.</summary>
	internal static string EscapeText(string text)
	{
		if (text == null)
		{
			return null;
		}
		char[] chars = text.ToCharArray();
		return Escape(chars, 0, chars.Length) ?? text;
	}

	/// <summary>The escaped form of chars[start, end), or null when nothing needs escaping.</summary>
	private static string Escape(char[] chars, int start, int end)
	{
		for (int i = start; i < end; i++)
		{
			if (NeedsEscape(chars[i]) || IsEscapeAt(chars, i, end))
			{
				StringBuilder result = new StringBuilder(end - start + 16);
				result.Append(chars, start, i - start);
				for (; i < end; i++)
				{
					char ch = chars[i];
					if (NeedsEscape(ch))
					{
						result.Append("_x").Append(((int)ch).ToString("x4", CultureInfo.InvariantCulture)).Append('_');
					}
					else if (IsEscapeAt(chars, i, end))
					{
						result.Append("_x005f_");
					}
					else
					{
						result.Append(ch);
					}
				}
				return result.ToString();
			}
		}
		return null;
	}

	/// <summary>Writes the characters as they are.</summary>
	internal void WriteTo(XmlWriter writer)
	{
		if (CharCount() != 0)
		{
			writer.WriteChars(chars, 1, CharCount());
		}
	}

	/// <summary>Writes count characters from offset as they are.</summary>
	internal void WriteTo(XmlWriter writer, int offset, int count)
	{
		if (count != 0)
		{
			writer.WriteChars(chars, offset + 1, count);
		}
	}

	/// <summary>Writes count characters from offset, escaped as XML text needs.</summary>
	internal void WriteEscaped(XmlWriter writer, int offset, int count)
	{
		if (count <= 0)
		{
			return;
		}
		string escaped = Escape(chars, offset + 1, offset + 1 + count);
		if (escaped != null)
		{
			writer.WriteString(escaped);
			return;
		}
		writer.WriteChars(chars, offset + 1, count);
	}

	/// <summary>Appends an unsigned integer in decimal digits.</summary>
	internal void AppendInteger(uint value)
	{
		식(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Appends a long in decimal digits, with '-' when negative.</summary>
	internal void AppendInteger(long value)
	{
		식(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Appends a number as XML holds it: the shortest text that reads back as the same double,
	/// with an exponent written as E+NN or E-NN.
	/// </summary>
	internal void AppendXmlNumber(double value)
	{
		식(value.ToString("R", CultureInfo.InvariantCulture));
	}
}
