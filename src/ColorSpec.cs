using System;
using System.Globalization;

/// <summary>
/// A colour as cell formats, fonts, borders and tabs store it: empty (not set), automatic, a
/// palette index, an ARGB value, or a theme colour with a tint. A theme tint is kept as a signed
/// 16-bit number: positive tints are scaled by 32767 and negative ones by 32768.
/// </summary>
internal partial struct 毫
{
	/// <summary>The kinds in the order of the BIFF12 colour type: automatic, indexed, rgb, theme.</summary>
	internal enum ColorKind : byte
	{
		뽔,
		쀉,
		삾,
		셳
	}

	/// <summary>Automatic.</summary>
	internal static readonly 毫 eef = new 毫(ColorKind.뽔, 0, 0);

	/// <summary>Empty: no colour set.</summary>
	internal static readonly 毫 eeg = default(毫);

	/// <summary>Palette index 65, the system background.</summary>
	internal static readonly 毫 eeh = new 毫(ColorKind.쀉, 65, 0);

	/// <summary>Palette index 64, the system foreground.</summary>
	internal static readonly 毫 eei = new 毫(ColorKind.쀉, 64, 0);

	/// <summary>The palette index, the ARGB value or the colour scheme index, by kind.</summary>
	private readonly int value;

	private readonly short tint;

	private readonly ColorKind kind;

	private readonly bool defined;

	private 毫(ColorKind kind, int value, short tint)
	{
		this.kind = kind;
		this.value = value;
		this.tint = tint;
		defined = true;
	}

	/// <summary>A palette index as files store it (8 to 63, 64 and 65 for the system colours).</summary>
	internal static 毫 삾(int paletteIndex)
	{
		return new 毫(ColorKind.쀉, paletteIndex, 0);
	}

	/// <summary>A zero-based colour index as callers give it, -1 being the automatic foreground.</summary>
	internal static 毫 쀉(int colorIndex)
	{
		return 삾(SpreadsheetGear.ColorIndexConverter.ToForegroundIndex(colorIndex));
	}

	/// <summary>A zero-based colour index as callers give it, -1 being the automatic background.</summary>
	internal static 毫 뽔(int colorIndex)
	{
		return 삾(SpreadsheetGear.ColorIndexConverter.ToBackgroundIndex(colorIndex));
	}

	internal static 毫 뽔(SpreadsheetGear.Color color)
	{
		return new 毫(ColorKind.삾, color.ToArgb(), 0);
	}

	/// <summary>Without bAllowTransparent the colour is made opaque.</summary>
	internal static 毫 뽔(SpreadsheetGear.Color color, bool bAllowTransparent)
	{
		if (!bAllowTransparent && color.A != 255)
		{
			color = SpreadsheetGear.Color.FromArgb(255, color);
		}
		return 뽔(color);
	}

	internal static 毫 뽔(int red, int green, int blue)
	{
		return 뽔(SpreadsheetGear.Color.FromArgb(red, green, blue));
	}

	/// <summary>An ARGB value in hexadecimal; six digits give an opaque colour.</summary>
	internal static 毫 뽔(string hex)
	{
		uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		if (hex.Length <= 6)
		{
			argb |= 0xFF000000u;
		}
		return new 毫(ColorKind.삾, (int)argb, 0);
	}

	/// <summary>A theme colour with a scaled tint (see 뽔(double)).</summary>
	internal static 毫 뽔(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex, int scaledTint)
	{
		return new 毫(ColorKind.셳, (int)schemeIndex, (short)scaledTint);
	}

	/// <summary>Scales a tint of -1 to 1 to the stored 16-bit form.</summary>
	internal static short 뽔(double tintAndShade)
	{
		if (tintAndShade > 0)
		{
			return (short)Math.Round(tintAndShade * 32767);
		}
		return (short)Math.Round(tintAndShade * 32768);
	}

	/// <summary>True when the two colours are the same.</summary>
	internal static bool 쀉(毫 a, 毫 b)
	{
		return a.defined == b.defined && a.kind == b.kind && a.value == b.value && a.tint == b.tint;
	}

	/// <summary>True when the two colours differ.</summary>
	internal static bool 뽔(毫 a, 毫 b)
	{
		return !쀉(a, b);
	}

	internal ColorKind 쑇()
	{
		return kind;
	}

	/// <summary>True for the empty colour.</summary>
	internal bool 쓼()
	{
		return !defined;
	}

	/// <summary>True for the automatic colour.</summary>
	internal bool 윛()
	{
		return defined && kind == ColorKind.뽔;
	}

	/// <summary>The theme colour's scheme index; None for other kinds.</summary>
	internal SpreadsheetGear.Themes.ColorSchemeIndex 식()
	{
		if (!defined || kind != ColorKind.셳)
		{
			return SpreadsheetGear.Themes.ColorSchemeIndex.None;
		}
		return (SpreadsheetGear.Themes.ColorSchemeIndex)value;
	}

	/// <summary>The stored index, palette or scheme, as the BIFF12 writer puts it.</summary>
	internal SpreadsheetGear.Themes.ColorSchemeIndex 쎒()
	{
		return (SpreadsheetGear.Themes.ColorSchemeIndex)value;
	}

	/// <summary>The tint, -1 to 1.</summary>
	internal double 짯()
	{
		if (tint > 0)
		{
			return tint / 32767.0;
		}
		return tint / 32768.0;
	}

	/// <summary>The tint in its stored 16-bit form.</summary>
	internal short 줺()
	{
		return tint;
	}

	/// <summary>The ARGB colour of an rgb colour.</summary>
	internal SpreadsheetGear.Color 셳()
	{
		return SpreadsheetGear.Color.FromArgb(value);
	}

	/// <summary>
	/// An automatic colour becomes palette index 65, as a solid fill's colour and a pattern colour
	/// keep it (the BIFF reader gives a solid foreground 65 too).
	/// </summary>
	internal void ResolveAutomaticAsForeground()
	{
		if (윛())
		{
			this = eeh;
		}
	}

	/// <summary>An automatic colour becomes palette index 64, as a font and a patterned fill's colour keep it.</summary>
	internal void ResolveAutomaticAsBackground()
	{
		if (윛())
		{
			this = eei;
		}
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(defined, kind, value, tint);
	}
}
