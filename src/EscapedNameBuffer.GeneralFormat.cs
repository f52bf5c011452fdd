using System;
using System.Globalization;

/// <summary>
/// The General number format of a cell value, written into a text buffer.
/// </summary>
internal partial struct EscapedNameBuffer
{
	/// <summary>
	/// Appends the magnitude of format.locale in the General format, in at most
	/// format.GetGeneralDigits() characters: plain digits from 0.0001 up to the width, with the
	/// decimals rounded to fit and trailing zeros dropped, else scientific, as 1.23457E+11 or
	/// 1E-05. The value is not zero.
	/// </summary>
	internal void AppendGeneralNumber(WorkbookCulture culture, ref NumberFormat.FormatOutput format)
	{
		int width = format.GetGeneralDigits();
		BigDecimal<ulong> value = format.locale;
		int exponent = value.GetLeadingDigitExponent();
		string digits;
		if (exponent >= -4 && exponent < width && value.Round(0).ToString(CultureInfo.InvariantCulture).Length <= width)
		{
			int places = width - Math.Max(exponent + 1, 1) - 1;
			if (places < 0)
			{
				places = 0;
			}
			digits = value.Round(places).ToString(CultureInfo.InvariantCulture);
			if (places > 0 && digits.Length - places > Math.Max(exponent + 1, 1))
			{
				places--;
				digits = value.Round(places).ToString(CultureInfo.InvariantCulture);
			}
			int integerLength = digits.Length - places;
			if (integerLength <= 0)
			{
				digits = new string('0', 1 - integerLength) + digits;
				integerLength = 1;
			}
			int end = digits.Length;
			while (end > integerLength && digits[end - 1] == '0')
			{
				end--;
			}
			식(digits.Substring(0, integerLength));
			if (end > integerLength)
			{
				삾(culture.DecimalSeparator());
				식(digits.Substring(integerLength, end - integerLength));
			}
			return;
		}
		int places2 = Math.Max(width - ((exponent <= -100 || exponent >= 100) ? 7 : 6), 0);
		digits = value.Round(places2 - exponent).ToString(CultureInfo.InvariantCulture);
		if (digits.Length > places2 + 1)
		{
			exponent++;
			digits = value.Round(places2 - exponent).ToString(CultureInfo.InvariantCulture);
		}
		int last = digits.Length;
		while (last > 1 && digits[last - 1] == '0')
		{
			last--;
		}
		삾(digits[0]);
		if (last > 1)
		{
			삾(culture.DecimalSeparator());
			식(digits.Substring(1, last - 1));
		}
		삾('E');
		삾(exponent < 0 ? '-' : '+');
		식(Math.Abs(exponent).ToString("00", CultureInfo.InvariantCulture));
	}
}
