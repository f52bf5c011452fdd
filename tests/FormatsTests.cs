using System;
using System.Globalization;
using Xunit;

public class FormatsTests
{
	[Fact]
	public void DateSerial1900CountsItsLeapDayAndDayZero()
	{
		DateSerial date = default(DateSerial);
		// Serial 60 is 29 February 1900, a day the calendar lacks; 61 is 1 March, a Thursday, with
		// days counted from Sunday as 0.
		date.SplitToMillisecond(60.0, false);
		Assert.Equal((1900, 2, 29), (date.GetYear(), date.GetMonth(), date.GetDay()));
		date.SplitToMillisecond(61.0, false);
		Assert.Equal((1900, 3, 1, 4), (date.GetYear(), date.GetMonth(), date.GetDay(), date.GetDayOfWeek()));
		// Serial 0 shows as day 0 of January 1900; in the 1904 system serial 0 is 1 January 1904.
		date.SplitToMillisecond(0.0, false);
		Assert.Equal((1900, 1, 0, 6), (date.GetYear(), date.GetMonth(), date.GetDay(), date.GetDayOfWeek()));
		date.SplitToMillisecond(0.0, true);
		Assert.Equal((1904, 1, 1, 5), (date.GetYear(), date.GetMonth(), date.GetDay(), date.GetDayOfWeek()));
	}

	[Fact]
	public void DateSerialTimeRoundsToTheSecondOrMillisecond()
	{
		DateSerial date = default(DateSerial);
		// 0.99999999 days is 86399.999136 seconds, which rounds up to a whole day, so the result
		// is serial 1 at midnight.
		date.SplitToSecond(0.99999999, false);
		Assert.Equal((1900, 1, 1, 0, 0, 0), (date.GetYear(), date.GetMonth(), date.GetDay(), date.GetHour(), date.GetMinute(), date.GetSecond()));
		date.SplitToMillisecond(45000.5 + 1.5 / 86400.0, false);
		Assert.Equal((2023, 3, 15, 12, 0, 1, 500), (date.GetYear(), date.GetMonth(), date.GetDay(), date.GetHour(), date.GetMinute(), date.GetSecond(), date.GetMillisecond()));
		Assert.Equal(1, date.GetQuarter());
	}

	[Fact]
	public void DateSerialFromTicksAndFromParts()
	{
		// DateTime has no 29 February 1900, so 28 February maps to 59 and 1 March skips to 61.
		Assert.Equal(61.0, DateSerial.FromTicks(new DateTime(1900, 3, 1).Ticks, false));
		Assert.Equal(59.0, DateSerial.FromTicks(new DateTime(1900, 2, 28).Ticks, false));
		// An impossible date gives -1.
		Assert.Equal(-1, DateSerial.FromDate(2023, 2, 29, false, false));
		// Year 25 is taken as 1925: 25 * 365 days plus 7 leap days (1900 counted) plus 5 gives
		// 9137.
		Assert.Equal(9137, DateSerial.FromDate(25, 1, 5, false, true));
		Assert.False(DateSerial.IsValid(2958466.0, false));
		Assert.False(DateSerial.IsValid(-1.0, true));
	}

	[Fact]
	public void DigitsAreRoundedHalfAwayAfterFifteenSignificantDigits()
	{
		BigDecimal<ulong> value;
		// 2.675 as a double lies just below 2.675; rounding to 15 significant digits first gives
		// 2.675 exactly, which then rounds half away to 2.68.
		BigDecimal<ulong>.FromDouble(2.675, out value);
		EscapedNameBuffer digits = default(EscapedNameBuffer);
		digits.AppendRoundedDigits(value, WorkbookCulture.Invariant, 2);
		Assert.Equal("268", digits.ToString());
		BigDecimal<ulong>.FromDouble(1234.5678, out value);
		digits.Clear();
		// A negative count rounds left of the point: 1234.5678 to hundreds is 1200, digits "12".
		digits.AppendRoundedDigits(value, WorkbookCulture.Invariant, -2);
		Assert.Equal("12", digits.ToString());
		BigDecimal<ulong>.FromDouble(0.004, out value);
		digits.Clear();
		// 0.004 to two places is zero, which yields no digits at all.
		digits.AppendRoundedDigits(value, WorkbookCulture.Invariant, 2);
		Assert.False(digits.HasText());
	}

	[Fact]
	public void DecimalScalingIsExactAndKnowsItsLeadingDigit()
	{
		BigDecimal<ulong> value = new BigDecimal<ulong>(0.07, true);
		// Scaling by 10^2 in decimal gives exactly 7, with none of the error of 0.07 * 100 in
		// binary.
		value.ShiftScale(2);
		Assert.Equal(7.0, value.ToDouble());
		// 0.00123 is 1.23 × 10^-3 and 123.4 is 1.234 × 10^2.
		Assert.Equal(-3, new BigDecimal<ulong>(0.00123, true).GetLeadingDigitExponent());
		Assert.Equal(2, new BigDecimal<ulong>(123.4, true).GetLeadingDigitExponent());
		Assert.False(new BigDecimal<ulong>(0.0, true).IsPositive());
	}

	[Fact]
	public void BuiltInFormatCodesUseTheCultureSeparators()
	{
		WorkbookCulture german = WorkbookCulture.FromCultureInfo(new CultureInfo("de-DE"));
		EscapedNameBuffer code = default(EscapedNameBuffer);
		// The group and decimal marks come from the culture: German swaps '.' and ','.
		german.GetBuiltInFormat(ref code, 4);
		Assert.Equal("#.##0,00", code.ToString());
		german.GetBuiltInFormat(ref code, 23);
		Assert.Equal(0, code.CharCount());
		Assert.True(WorkbookCulture.FromCultureInfo(new CultureInfo("fr-FR")).IsGroupSeparator(' '));
		Assert.False(WorkbookCulture.Invariant.IsGroupSeparator(' '));
	}

	[Fact]
	public void TextBufferInsertsRemovesAndAppends()
	{
		EscapedNameBuffer text = new EscapedNameBuffer("abc");
		// "abc" becomes "axxbc" and then "xxbc", after which "--", "-12" and hex 409 follow.
		text.Insert(1, 'x', 2);
		text.RemoveAt(0);
		text.AppendRepeated('-', 2);
		text.AppendInteger(-12);
		text.AppendHex(0x409);
		Assert.Equal("xxbc---12409", text.ToString());
		// Slot 0 holds the length and the characters sit at 1..length, as the callers that write
		// the array directly expect.
		Assert.Equal((char)12, text.GetCharArray()[0]);
		// Resize sets the length to 13, so index 13 is the last character slot.
		text.Resize(13);
		text.GetCharArray()[13] = '!';
		Assert.Equal("xxbc---12409!", text.ToString());
	}

	[Fact]
	public void TypedDatePartsAreReorderedToMonthDayYear()
	{
		int first = 13, second = 5, third = 2024, firstLength = 2, secondLength = 1, thirdLength = 4;
		// A German date is day first, so 13.5.2024 moves to month 5, day 13; each length moves
		// with its part.
		WorkbookCulture.FromCultureInfo(new CultureInfo("de-DE")).ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
		Assert.Equal((5, 13, 2024, 1, 2, 4), (first, second, third, firstLength, secondLength, thirdLength));
		first = 2024;
		second = 5;
		third = 13;
		// Japanese order is year, month, day.
		WorkbookCulture.FromCultureInfo(new CultureInfo("ja-JP")).ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
		Assert.Equal((5, 13, 2024), (first, second, third));
		Assert.Equal(';', WorkbookCulture.FromCultureInfo(new CultureInfo("de-DE")).ListSeparator());
	}

	[Fact]
	public void FileTextEscapesAreDecoded()
	{
		// "_x00zz_" does not hold four hex digits and stays as it is.
		Assert.Equal("a\tb_x00zz_", EscapedNameBuffer.UnescapeText("a_x0009_b_x00zz_"));
		Assert.Equal("plain", EscapedNameBuffer.UnescapeText("plain"));
	}

	[Fact]
	public void ColorTintsScaleAsymmetricallyAndEmptyDiffersFromAutomatic()
	{
		// Positive tints scale by 32767 and negative ones by 32768, so -0.25 becomes exactly -8192
		// and reads back unchanged.
		Assert.Equal((short)32767, ColorSpec.ScaleTint(1.0));
		Assert.Equal((short)-32768, ColorSpec.ScaleTint(-1.0));
		ColorSpec theme = ColorSpec.FromTheme(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, ColorSpec.ScaleTint(-0.25));
		Assert.Equal(-0.25, theme.GetTint());
		Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.None, ColorSpec.FromPaletteIndex(10).GetSchemeIndex());
		Assert.True(ColorSpec.AreDifferent(ColorSpec.eeg, ColorSpec.eef));
		Assert.True(ColorSpec.eeg.IsEmpty() && !ColorSpec.eef.IsEmpty() && ColorSpec.eef.IsAutomatic());
		Assert.True(ColorSpec.AreEqual(ColorSpec.FromForegroundColorIndex(-1), ColorSpec.eei));
		Assert.True(ColorSpec.AreEqual(ColorSpec.FromBackgroundColorIndex(-1), ColorSpec.eeh));
	}

	[Fact]
	public void RgbColorsAreMadeOpaqueUnlessTransparencyIsAllowed()
	{
		SpreadsheetGear.Color clear = SpreadsheetGear.Colors.Transparent;
		Assert.Equal(255, ColorSpec.FromColor(clear, false).GetColor().A);
		Assert.Equal(0, ColorSpec.FromColor(clear, true).GetColor().A);
		// Six hex digits get an opaque alpha of 0xFF; with eight, the first pair is the alpha.
		Assert.Equal(unchecked((int)0xFF336699), ColorSpec.FromHex("336699").GetColor().ToArgb());
		Assert.Equal(0x00336699, ColorSpec.FromHex("00336699").GetColor().ToArgb());
	}

	[Fact]
	public void ThemeIndexesSwapLightAndDarkPairs()
	{
		SpreadsheetGear.Themes.ColorSchemeIndex index = SpreadsheetGear.Themes.ColorSchemeIndex.Text1;
		// Text and background pairs swap; accents have no pair and stay.
		ColorSchemeMapper.SwapLightDark(ref index);
		Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.Background1, index);
		index = SpreadsheetGear.Themes.ColorSchemeIndex.Background2;
		ColorSchemeMapper.SwapLightDark(ref index);
		Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.Text2, index);
		index = SpreadsheetGear.Themes.ColorSchemeIndex.Accent1;
		ColorSchemeMapper.SwapLightDark(ref index);
		Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, index);
		Assert.Equal(SpreadsheetGear.Themes.ThemeFont.None, ColorSchemeMapper.ParseFontScheme("none"));
		Assert.Equal(unchecked((int)0xFF4F81BD), new ColorSchemeMapper().GetColor(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1).RGB.ToArgb());
	}

	[Fact]
	public void OnlyAnAutomaticColourResolvesToASystemPaletteIndex()
	{
		ColorSpec solid = ColorSpec.eef;
		// Resolving as foreground and as background give different values; colours that are not
		// automatic, and empty ones, are left as they are.
		solid.ResolveAutomaticAsForeground();
		Assert.True(ColorSpec.AreEqual(solid, ColorSpec.eeh));
		ColorSpec font = ColorSpec.eef;
		font.ResolveAutomaticAsBackground();
		Assert.True(ColorSpec.AreEqual(font, ColorSpec.eei));
		ColorSpec rgb = ColorSpec.FromRgb(1, 2, 3);
		rgb.ResolveAutomaticAsForeground();
		Assert.True(ColorSpec.AreEqual(rgb, ColorSpec.FromRgb(1, 2, 3)));
		ColorSpec empty = ColorSpec.eeg;
		empty.ResolveAutomaticAsBackground();
		Assert.True(empty.IsEmpty());
	}

	[Fact]
	public void ColumnLettersAndNameCharactersFollowReferenceSyntax()
	{
		// Column letters ignore case; a non-letter gives -1.
		Assert.Equal((0, 25, 2, -1), (WorkbookCulture.ColumnLetterIndex('A'), WorkbookCulture.ColumnLetterIndex('z'), WorkbookCulture.ColumnLetterIndex('c'), WorkbookCulture.ColumnLetterIndex('1')));
		Assert.True(WorkbookCulture.IsNameStart('_') && WorkbookCulture.IsNameStart('\\') && !WorkbookCulture.IsNameStart('1'));
		Assert.True(WorkbookCulture.IsNameChar('1') && WorkbookCulture.IsNameChar('.') && WorkbookCulture.IsNameChar('?') && !WorkbookCulture.IsNameChar('!'));
	}

	[Fact]
	public void TextBufferAssignsAPartButAppendsAnother()
	{
		EscapedNameBuffer source = new EscapedNameBuffer("abcdef");
		EscapedNameBuffer target = new EscapedNameBuffer("xyz");
		target.SetText(ref source, 1, 3);
		Assert.Equal("bcd", target.ToString());
		target.AppendText(ref source, 4, 2);
		Assert.Equal("bcdef", target.ToString());
		target.SetTextIfNotNull(null);
		Assert.Equal("bcdef", target.ToString());
		// 70000 is more than the 65535 a char can count, and the length lives in char slot 0.
		Assert.Throws<ArgumentException>(() => target.SetTextIfNotNull(new string('a', 70000)));
	}
}
