using System;
using System.Globalization;
using Xunit;

public class FormatsTests
{
	[Fact]
	public void DateSerial1900CountsItsLeapDayAndDayZero()
	{
		浕 date = default(浕);
		date.숨(60.0, false);
		Assert.Equal((1900, 2, 29), (date.식(), date.쟐(), date.쵸()));
		date.숨(61.0, false);
		Assert.Equal((1900, 3, 1, 4), (date.식(), date.쟐(), date.쵸(), date.쎒()));
		date.숨(0.0, false);
		Assert.Equal((1900, 1, 0, 6), (date.식(), date.쟐(), date.쵸(), date.쎒()));
		date.숨(0.0, true);
		Assert.Equal((1904, 1, 1, 5), (date.식(), date.쟐(), date.쵸(), date.쎒()));
	}

	[Fact]
	public void DateSerialTimeRoundsToTheSecondOrMillisecond()
	{
		浕 date = default(浕);
		date.쀉(0.99999999, false);
		Assert.Equal((1900, 1, 1, 0, 0, 0), (date.식(), date.쟐(), date.쵸(), date.쭙(), date.줺(), date.왦()));
		date.숨(45000.5 + 1.5 / 86400.0, false);
		Assert.Equal((2023, 3, 15, 12, 0, 1, 500), (date.식(), date.쟐(), date.쵸(), date.쭙(), date.줺(), date.왦(), date.짯()));
		Assert.Equal(1, date.윛());
	}

	[Fact]
	public void DateSerialFromTicksAndFromParts()
	{
		Assert.Equal(61.0, 浕.뽔(new DateTime(1900, 3, 1).Ticks, false));
		Assert.Equal(59.0, 浕.뽔(new DateTime(1900, 2, 28).Ticks, false));
		Assert.Equal(-1, 浕.뽔(2023, 2, 29, false, false));
		Assert.Equal(9137, 浕.뽔(25, 1, 5, false, true));
		Assert.False(浕.삾(2958466.0, false));
		Assert.False(浕.삾(-1.0, true));
	}

	[Fact]
	public void DigitsAreRoundedHalfAwayAfterFifteenSignificantDigits()
	{
		BigDecimal<ulong> value;
		BigDecimal<ulong>.뽔(2.675, out value);
		EscapedNameBuffer digits = default(EscapedNameBuffer);
		digits.뽔(value, 霌.屝, 2);
		Assert.Equal("268", digits.ToString());
		BigDecimal<ulong>.뽔(1234.5678, out value);
		digits.쭙();
		digits.뽔(value, 霌.屝, -2);
		Assert.Equal("12", digits.ToString());
		BigDecimal<ulong>.뽔(0.004, out value);
		digits.쭙();
		digits.뽔(value, 霌.屝, 2);
		Assert.False(digits.쪤());
	}

	[Fact]
	public void DecimalScalingIsExactAndKnowsItsLeadingDigit()
	{
		BigDecimal<ulong> value = new BigDecimal<ulong>(0.07, true);
		value.ShiftScale(2);
		Assert.Equal(7.0, value.ToDouble());
		Assert.Equal(-3, new BigDecimal<ulong>(0.00123, true).톶());
		Assert.Equal(2, new BigDecimal<ulong>(123.4, true).톶());
		Assert.False(new BigDecimal<ulong>(0.0, true).컢());
	}

	[Fact]
	public void BuiltInFormatCodesUseTheCultureSeparators()
	{
		霌 german = 霌.뽔(new CultureInfo("de-DE"));
		EscapedNameBuffer code = default(EscapedNameBuffer);
		german.쀉(ref code, 4);
		Assert.Equal("#.##0,00", code.ToString());
		german.쀉(ref code, 23);
		Assert.Equal(0, code.찎());
		Assert.True(霌.뽔(new CultureInfo("fr-FR")).IsGroupSeparator(' '));
		Assert.False(霌.屝.IsGroupSeparator(' '));
	}

	[Fact]
	public void TextBufferInsertsRemovesAndAppends()
	{
		EscapedNameBuffer text = new EscapedNameBuffer("abc");
		text.뽔(1, 'x', 2);
		text.쎒(0);
		text.쀉('-', 2);
		text.왦(-12);
		text.쓼(0x409);
		Assert.Equal("xxbc---12409", text.ToString());
		// Slot 0 holds the length and the characters sit at 1..length, as the callers that write
		// the array directly expect.
		Assert.Equal((char)12, text.컢()[0]);
		text.윛(13);
		text.컢()[13] = '!';
		Assert.Equal("xxbc---12409!", text.ToString());
	}

	[Fact]
	public void TypedDatePartsAreReorderedToMonthDayYear()
	{
		int first = 13, second = 5, third = 2024, firstLength = 2, secondLength = 1, thirdLength = 4;
		霌.뽔(new CultureInfo("de-DE")).ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
		Assert.Equal((5, 13, 2024, 1, 2, 4), (first, second, third, firstLength, secondLength, thirdLength));
		first = 2024;
		second = 5;
		third = 13;
		霌.뽔(new CultureInfo("ja-JP")).ReorderDateParts(ref first, ref second, ref third, ref firstLength, ref secondLength, ref thirdLength);
		Assert.Equal((5, 13, 2024), (first, second, third));
		Assert.Equal(';', 霌.뽔(new CultureInfo("de-DE")).ListSeparator());
	}

	[Fact]
	public void FileTextEscapesAreDecoded()
	{
		Assert.Equal("a\tb_x00zz_", EscapedNameBuffer.쓼("a_x0009_b_x00zz_"));
		Assert.Equal("plain", EscapedNameBuffer.쓼("plain"));
	}

	[Fact]
	public void ColorTintsScaleAsymmetricallyAndEmptyDiffersFromAutomatic()
	{
		Assert.Equal((short)32767, 毫.뽔(1.0));
		Assert.Equal((short)-32768, 毫.뽔(-1.0));
		毫 theme = 毫.뽔(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, 毫.뽔(-0.25));
		Assert.Equal(-0.25, theme.짯());
		Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.None, 毫.삾(10).식());
		Assert.True(毫.뽔(毫.eeg, 毫.eef));
		Assert.True(毫.eeg.쓼() && !毫.eef.쓼() && 毫.eef.윛());
		Assert.True(毫.쀉(毫.쀉(-1), 毫.eei));
		Assert.True(毫.쀉(毫.뽔(-1), 毫.eeh));
	}

	[Fact]
	public void RgbColorsAreMadeOpaqueUnlessTransparencyIsAllowed()
	{
		SpreadsheetGear.Color clear = SpreadsheetGear.Colors.Transparent;
		Assert.Equal(255, 毫.뽔(clear, false).셳().A);
		Assert.Equal(0, 毫.뽔(clear, true).셳().A);
		Assert.Equal(unchecked((int)0xFF336699), 毫.뽔("336699").셳().ToArgb());
		Assert.Equal(0x00336699, 毫.뽔("00336699").셳().ToArgb());
	}

	[Fact]
	public void ThemeIndexesSwapLightAndDarkPairs()
	{
		SpreadsheetGear.Themes.ColorSchemeIndex index = SpreadsheetGear.Themes.ColorSchemeIndex.Text1;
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
		毫 solid = 毫.eef;
		solid.ResolveAutomaticAsForeground();
		Assert.True(毫.쀉(solid, 毫.eeh));
		毫 font = 毫.eef;
		font.ResolveAutomaticAsBackground();
		Assert.True(毫.쀉(font, 毫.eei));
		毫 rgb = 毫.뽔(1, 2, 3);
		rgb.ResolveAutomaticAsForeground();
		Assert.True(毫.쀉(rgb, 毫.뽔(1, 2, 3)));
		毫 empty = 毫.eeg;
		empty.ResolveAutomaticAsBackground();
		Assert.True(empty.쓼());
	}

	[Fact]
	public void ColumnLettersAndNameCharactersFollowReferenceSyntax()
	{
		Assert.Equal((0, 25, 2, -1), (霌.ColumnLetterIndex('A'), 霌.ColumnLetterIndex('z'), 霌.ColumnLetterIndex('c'), 霌.ColumnLetterIndex('1')));
		Assert.True(霌.IsNameStart('_') && 霌.IsNameStart('\\') && !霌.IsNameStart('1'));
		Assert.True(霌.IsNameChar('1') && 霌.IsNameChar('.') && 霌.IsNameChar('?') && !霌.IsNameChar('!'));
	}

	[Fact]
	public void TextBufferAssignsAPartButAppendsAnother()
	{
		EscapedNameBuffer source = new EscapedNameBuffer("abcdef");
		EscapedNameBuffer target = new EscapedNameBuffer("xyz");
		target.쀉(ref source, 1, 3);
		Assert.Equal("bcd", target.ToString());
		target.삾(ref source, 4, 2);
		Assert.Equal("bcdef", target.ToString());
		target.셳(null);
		Assert.Equal("bcdef", target.ToString());
		Assert.Throws<ArgumentException>(() => target.셳(new string('a', 70000)));
	}
}
