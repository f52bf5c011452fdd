using System;
using System.Globalization;

/// <summary>
/// A colour as cell formats, fonts, borders and tabs store it: empty (not set), automatic, a
/// palette index, an ARGB value, or a theme colour with a tint. A theme tint is kept as a signed
/// 16-bit number: positive tints are scaled by 32767 and negative ones by 32768.
/// </summary>
internal partial struct ColorSpec
{
	/// <summary>The kinds in the order of the BIFF12 colour type: automatic, indexed, rgb, theme.</summary>
	internal enum ColorKind : byte
	{
		Automatic,
		Indexed,
		Rgb,
		Theme
	}

	/// <summary>Automatic.</summary>
	internal static readonly ColorSpec eef = new ColorSpec(ColorKind.Automatic, 0, 0);

	/// <summary>Empty: no colour set.</summary>
	internal static readonly ColorSpec eeg = default(ColorSpec);

	/// <summary>Palette index 65, the system background.</summary>
	internal static readonly ColorSpec eeh = new ColorSpec(ColorKind.Indexed, 65, 0);

	/// <summary>Palette index 64, the system foreground.</summary>
	internal static readonly ColorSpec eei = new ColorSpec(ColorKind.Indexed, 64, 0);

	/// <summary>The palette index, the ARGB value or the colour scheme index, by kind.</summary>
	private readonly int value;

	private readonly short tint;

	private readonly ColorKind kind;

	private readonly bool defined;

	private ColorSpec(ColorKind kind, int value, short tint)
	{
		this.kind = kind;
		this.value = value;
		this.tint = tint;
		defined = true;
	}

	/// <summary>A palette index as files store it (8 to 63, 64 and 65 for the system colours).</summary>
	internal static ColorSpec FromPaletteIndex(int paletteIndex)
	{
		return new ColorSpec(ColorKind.Indexed, paletteIndex, 0);
	}

	/// <summary>A zero-based colour index as callers give it, -1 being the automatic foreground.</summary>
	internal static ColorSpec FromForegroundColorIndex(int colorIndex)
	{
		return FromPaletteIndex(SpreadsheetGear.ColorIndexConverter.ToForegroundIndex(colorIndex));
	}

	/// <summary>A zero-based colour index as callers give it, -1 being the automatic background.</summary>
	internal static ColorSpec FromBackgroundColorIndex(int colorIndex)
	{
		return FromPaletteIndex(SpreadsheetGear.ColorIndexConverter.ToBackgroundIndex(colorIndex));
	}

	internal static ColorSpec FromColor(SpreadsheetGear.Color color)
	{
		return new ColorSpec(ColorKind.Rgb, color.ToArgb(), 0);
	}

	/// <summary>Without bAllowTransparent the colour is made opaque.</summary>
	internal static ColorSpec FromColor(SpreadsheetGear.Color color, bool bAllowTransparent)
	{
		if (!bAllowTransparent && color.A != 255)
		{
			color = SpreadsheetGear.Color.FromArgb(255, color);
		}
		return FromColor(color);
	}

	internal static ColorSpec FromRgb(int red, int green, int blue)
	{
		return FromColor(SpreadsheetGear.Color.FromArgb(red, green, blue));
	}

	/// <summary>An ARGB value in hexadecimal; six digits give an opaque colour.</summary>
	internal static ColorSpec FromHex(string hex)
	{
		uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		if (hex.Length <= 6)
		{
			argb |= 0xFF000000u;
		}
		return new ColorSpec(ColorKind.Rgb, (int)argb, 0);
	}

	/// <summary>A theme colour with a scaled tint (see 뽔(double)).</summary>
	internal static ColorSpec FromTheme(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex, int scaledTint)
	{
		return new ColorSpec(ColorKind.Theme, (int)schemeIndex, (short)scaledTint);
	}

	/// <summary>Scales a tint of -1 to 1 to the stored 16-bit form.</summary>
	internal static short ScaleTint(double tintAndShade)
	{
		if (tintAndShade > 0)
		{
			return (short)Math.Round(tintAndShade * 32767);
		}
		return (short)Math.Round(tintAndShade * 32768);
	}

	/// <summary>True when the two colours are the same.</summary>
	internal static bool AreEqual(ColorSpec a, ColorSpec b)
	{
		return a.defined == b.defined && a.kind == b.kind && a.value == b.value && a.tint == b.tint;
	}

	/// <summary>True when the two colours differ.</summary>
	internal static bool AreDifferent(ColorSpec a, ColorSpec b)
	{
		return !AreEqual(a, b);
	}

	internal ColorKind GetKind()
	{
		return kind;
	}

	/// <summary>True for the empty colour.</summary>
	internal bool IsEmpty()
	{
		return !defined;
	}

	/// <summary>True for the automatic colour.</summary>
	internal bool IsAutomatic()
	{
		return defined && kind == ColorKind.Automatic;
	}

	/// <summary>The theme colour's scheme index; None for other kinds.</summary>
	internal SpreadsheetGear.Themes.ColorSchemeIndex GetSchemeIndex()
	{
		if (!defined || kind != ColorKind.Theme)
		{
			return SpreadsheetGear.Themes.ColorSchemeIndex.None;
		}
		return (SpreadsheetGear.Themes.ColorSchemeIndex)value;
	}

	/// <summary>The stored index, palette or scheme, as the BIFF12 writer puts it.</summary>
	internal SpreadsheetGear.Themes.ColorSchemeIndex GetStoredIndex()
	{
		return (SpreadsheetGear.Themes.ColorSchemeIndex)value;
	}

	/// <summary>The tint, -1 to 1.</summary>
	internal double GetTint()
	{
		if (tint > 0)
		{
			return tint / 32767.0;
		}
		return tint / 32768.0;
	}

	/// <summary>The tint in its stored 16-bit form.</summary>
	internal short GetScaledTint()
	{
		return tint;
	}

	/// <summary>The ARGB colour of an rgb colour.</summary>
	internal SpreadsheetGear.Color GetColor()
	{
		return SpreadsheetGear.Color.FromArgb(value);
	}

	/// <summary>
	/// An automatic colour becomes palette index 65, as a solid fill's colour and a pattern colour
	/// keep it (the BIFF reader gives a solid foreground 65 too).
	/// </summary>
	internal void ResolveAutomaticAsForeground()
	{
		if (IsAutomatic())
		{
			this = eeh;
		}
	}

	/// <summary>An automatic colour becomes palette index 64, as a font and a patterned fill's colour keep it.</summary>
	internal void ResolveAutomaticAsBackground()
	{
		if (IsAutomatic())
		{
			this = eei;
		}
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(defined, kind, value, tint);
	}
}
