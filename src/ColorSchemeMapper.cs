using System;
using System.Globalization;

/// <summary>
/// A workbook's theme: its colour scheme, by ColorSchemeIndex, and its theme fonts. A new theme
/// holds the default Office colours and fonts.
/// </summary>
internal partial class ColorSchemeMapper
{
	/// <summary>One colour of the colour scheme.</summary>
	internal class ThemeColor2
	{
		private readonly SpreadsheetGear.Color rgb;

		private readonly SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex;

		internal ThemeColor2(SpreadsheetGear.Color rgb, SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
		{
			this.rgb = rgb;
			this.schemeIndex = schemeIndex;
		}

		/// <summary>An RGB value in six hexadecimal digits, as srgbClr's val gives it.</summary>
		internal ThemeColor2(string hex, SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
			: this(SpreadsheetGear.Color.FromArgb(unchecked((int)0xFF000000) | int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture)), schemeIndex)
		{
		}

		internal SpreadsheetGear.Color RGB => rgb;

		internal SpreadsheetGear.Themes.ColorSchemeIndex SchemeIndex => schemeIndex;
	}

	private readonly ThemeColor2[] colors = new ThemeColor2[12];

	private readonly string majorFontName = "Cambria";

	private readonly string minorFontName = "Calibri";

	internal ColorSchemeMapper()
	{
		string[] defaults = { "000000", "FFFFFF", "1F497D", "EEECE1", "4F81BD", "C0504D", "9BBB59", "8064A2", "4BACC6", "F79646", "0000FF", "800080" };
		colors[0] = new ThemeColor2(SpreadsheetGear.SystemColors.WindowText, SpreadsheetGear.Themes.ColorSchemeIndex.Text1);
		colors[1] = new ThemeColor2(SpreadsheetGear.SystemColors.Window, SpreadsheetGear.Themes.ColorSchemeIndex.Background1);
		for (int i = 2; i < colors.Length; i++)
		{
			colors[i] = new ThemeColor2(defaults[i], (SpreadsheetGear.Themes.ColorSchemeIndex)i);
		}
	}

	/// <summary>
	/// Files number the first four theme colours light 1, dark 1, light 2, dark 2, the reverse of
	/// ColorSchemeIndex in each pair; this swaps them, both when reading and when writing.
	/// </summary>
	internal static void SwapLightDark(ref SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
	{
		if (schemeIndex >= SpreadsheetGear.Themes.ColorSchemeIndex.Text1 && schemeIndex <= SpreadsheetGear.Themes.ColorSchemeIndex.Background2)
		{
			schemeIndex ^= (SpreadsheetGear.Themes.ColorSchemeIndex)1;
		}
	}

	/// <summary>The scheme's colour at schemeIndex.</summary>
	internal ThemeColor2 GetColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
	{
		return colors[(int)schemeIndex];
	}

	/// <summary>The name of the major or minor theme font; null for None.</summary>
	internal string GetFontName(SpreadsheetGear.Themes.ThemeFont themeFont)
	{
		switch (themeFont)
		{
		case SpreadsheetGear.Themes.ThemeFont.Major:
			return majorFontName;
		case SpreadsheetGear.Themes.ThemeFont.Minor:
			return minorFontName;
		default:
			return null;
		}
	}

	/// <summary>The scheme name of a theme font as a font reference writes it: "major", "minor" or "none".</summary>
	internal static string FontSchemeName(SpreadsheetGear.Themes.ThemeFont themeFont)
	{
		switch (themeFont)
		{
		case SpreadsheetGear.Themes.ThemeFont.Major:
			return "major";
		case SpreadsheetGear.Themes.ThemeFont.Minor:
			return "minor";
		default:
			return "none";
		}
	}

	/// <summary>A font's scheme attribute: "major", "minor", anything else None.</summary>
	internal static SpreadsheetGear.Themes.ThemeFont ParseFontScheme(string value)
	{
		switch (value)
		{
		case "major":
			return SpreadsheetGear.Themes.ThemeFont.Major;
		case "minor":
			return SpreadsheetGear.Themes.ThemeFont.Minor;
		default:
			return SpreadsheetGear.Themes.ThemeFont.None;
		}
	}
}
