using System;
using System.Globalization;
using System.Text;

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
	internal bool TextEquals(string text)
	{
		int length = CharCount();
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
	internal void RemoveRange(int start, int count)
	{
		int length = CharCount();
		Array.Copy(chars, start + count + 1, chars, start + 1, length - start - count);
		chars[0] = (char)(length - count);
	}

	/// <summary>
	/// Appends a number rounded to digits significant digits, as a value shown in General form
	/// (a number taken as text: 匬.FormatTo gives 15 digits): fixed notation while it has at most
	/// 20 integer digits and fewer than 19 fraction digits, else scientific with an exponent of at
	/// least two digits (1.5E+21); trailing fraction zeros are dropped, the culture's decimal
	/// separator is used. The digits come from the runtime's rounding to digits places.
	/// </summary>
	internal void AppendDouble(double value, int digits, WorkbookCulture culture)
	{
		AppendDouble(value, digits, 20, 19, culture);
	}

	internal void AppendDouble(double value, int digits, int maxIntegerDigits, int maxFractionDigits, WorkbookCulture culture)
	{
		if (value == 0.0 || double.IsNaN(value) || double.IsInfinity(value))
		{
			식(value == 0.0 ? "0" : value.ToString(CultureInfo.InvariantCulture));
			return;
		}
		StringBuilder text = new StringBuilder(32);
		if (value < 0.0)
		{
			text.Append('-');
			value = -value;
		}
		string scientific = value.ToString("E" + (digits - 1).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		int marker = scientific.IndexOf('E');
		string mantissa = scientific.Substring(0, marker).Replace(".", "");
		int exponent = int.Parse(scientific.Substring(marker + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
		int integerDigits = exponent + 1;
		int count = mantissa.Length;
		// Trailing zeros of the fraction go; a number shown in scientific form loses them too.
		while (count > 1 && (count > integerDigits || integerDigits >= maxIntegerDigits + 1) && mantissa[count - 1] == '0')
		{
			count--;
		}
		int fractionDigits = count - integerDigits;
		char separator = culture.DecimalSeparator();
		if (integerDigits <= maxIntegerDigits && fractionDigits < maxFractionDigits)
		{
			if (integerDigits > 0)
			{
				if (fractionDigits > 0)
				{
					text.Append(mantissa, 0, integerDigits).Append(separator).Append(mantissa, integerDigits, fractionDigits);
				}
				else
				{
					text.Append(mantissa, 0, count).Append('0', integerDigits - count);
				}
			}
			else
			{
				// Exponent -3 with digit 5 gives 0.005.
				text.Append('0').Append(separator).Append('0', -integerDigits).Append(mantissa, 0, count);
			}
		}
		else
		{
			text.Append(mantissa[0]);
			if (count > 1)
			{
				text.Append(separator).Append(mantissa, 1, count - 1);
			}
			text.Append(exponent >= 0 ? "E+" : "E-");
			int magnitude = Math.Abs(exponent);
			if (magnitude < 10)
			{
				text.Append('0');
			}
			text.Append(magnitude.ToString(CultureInfo.InvariantCulture));
		}
		식(text.ToString());
	}
}
