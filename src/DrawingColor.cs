/*
 * Models a drawing color as an immutable value. The base color (preset, theme, system,
 * palette-indexed, RGB, scRGB or HSL) is stored in one short index and three float components,
 * followed by an ordered list of modifiers. New or changed colors are made through the nested
 * Builder struct, and Build copies the modifier list so later builder edits never reach a built
 * color. Builder.Reader parses color elements and their modifier children into a Builder, and
 * ColorXml writes them back with the same element names. GetColor resolves a color by loading its
 * base into a ColorAdjuster and then applying each modifier in list order, switching between RGB
 * and HSL form as each step needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// An immutable drawing color: a preset, theme, system, indexed, RGB, scRGB or HSL
/// color with an optional list of modifiers.
/// </summary>
internal class DrawingColor
{
	/// <summary>
	/// The base kind of color decides whether index or the three float components carry meaning,
	/// and every switch in this file branches on it.
	/// </summary>
	private readonly ColorType type;
	/// <summary>
	/// Ordered modifier list, null or empty when there are none; GetColor applies it front to back,
	/// and each constructor takes its own copy so no two colors share a list.
	/// </summary>
	private readonly List<ColorModifier> modifiers;
	/// <summary>
	/// Holds the scheme, preset, system or palette index, depending on type. Preset and system
	/// values are read back through a byte cast, and the RGB, scRGB and HSL kinds do not use it.
	/// </summary>
	private readonly short index;
	/// <summary>
	/// The three components are red, green and blue for RGB and scRGB, or hue, saturation and
	/// luminance for HSL. Hue is kept as a fraction of a full turn, so 90 degrees is stored as
	/// 0.25.
	/// </summary>
	private readonly float redOrHue;
	private readonly float greenOrSaturation;
	private readonly float blueOrLuminance;
	/// <summary>
	/// Lazily computed hash where 0 means not yet computed, which is why GetHashCode forces the low
	/// bit on.
	/// </summary>
	private short hashCode;

	/// <summary>
	/// The preset tables are indexed by the byte value of PresetColorIndex and filled once by the
	/// static constructor. presetsByName maps the exact element name back to its preset.
	/// </summary>
	private static string[] presetNames;
	private static int[] presetArgb;
	private static Dictionary<string, PresetColorIndex> presetsByName;

	/// <summary>
	/// Leaves every field at its default: type 0, which is HSL, zero components, index 0 and a null
	/// modifier list.
	/// </summary>
	internal DrawingColor()
	{
	}

	/// <summary>
	/// Copies every part, including the cached hash. The modifier list is cloned so the two colors
	/// stay independent.
	/// </summary>
	internal DrawingColor(DrawingColor model)
	{
		this.type = model.type;
		this.modifiers = CloneModifiers(model.modifiers);
		this.index = model.index;
		this.redOrHue = model.redOrHue;
		this.greenOrSaturation = model.greenOrSaturation;
		this.blueOrLuminance = model.blueOrLuminance;
		this.hashCode = model.hashCode;
	}

	private DrawingColor(Builder builder)
	{
		// GetParts clones the builder's list, so editing or reusing the builder after Build does
		// not change this color.
		builder.GetParts(out this.type, out this.modifiers, out this.index, out this.redOrHue, out this.greenOrSaturation, out this.blueOrLuminance);
	}

	/// <summary>
	/// Starts with no modifiers, and the system value is stored through a byte cast into the index.
	/// </summary>
	internal DrawingColor(SystemColorIndex systemColor)
		:
		this(new Builder(systemColor))
	{
	}

	/// <summary>
	/// A theme color built with ColorSchemeIndex.None is the placeholder that ResolvePlaceholder
	/// and GetColor substitute.
	/// </summary>
	internal DrawingColor(ColorSchemeIndex themeColor)
		:
		this(new Builder(themeColor))
	{
	}

	/// <summary>
	/// An empty Color becomes ColorType.Empty. Any other color keeps only R, G and B, each divided
	/// by 255, so its alpha is not kept.
	/// </summary>
	internal DrawingColor(Color color)
		:
		this(new Builder(color))
	{
	}

	/// <summary>
	/// The int is split into its three low bytes as red, green and blue, and higher bits are
	/// ignored.
	/// </summary>
	internal DrawingColor(int rgb)
		:
		this(new Builder(rgb))
	{
	}

	/// <summary>
	/// Tests equality of the colors without looking at their modifiers.
	/// </summary>
	/// <param name="other">The other color.</param>
	/// <returns>True if the two colors are equal.</returns>
	internal bool EqualsIgnoringModifiers(DrawingColor other)
	{
		// Colors of different kinds never compare equal here, even when they resolve alike. For
		// example, the red preset and RGB (1, 0, 0) both give 255, 0, 0 but are unequal.
		if (this.type != other.type)
			return false;

		switch (this.type)
		{
			case ColorType.HSL:
			case ColorType.RGB:
				// Each component pair is passed with a third argument of 255 for RGB and HSL and
				// 100000 for scRGB. The colors are equal only when all three calls return 0.
				return 
					sg_쇠.븹(this.redOrHue, other.redOrHue, 255) == 0 &&
					sg_쇠.븹(this.greenOrSaturation, other.greenOrSaturation, 255) == 0 &&
					sg_쇠.븹(this.blueOrLuminance, other.blueOrLuminance, 255) == 0;

			case ColorType.ScRGB:
				return
					sg_쇠.븹(this.redOrHue, other.redOrHue, 100000) == 0 &&
					sg_쇠.븹(this.greenOrSaturation, other.greenOrSaturation, 100000) == 0 &&
					sg_쇠.븹(this.blueOrLuminance, other.blueOrLuminance, 100000) == 0;

			case ColorType.PresetColor:
			case ColorType.ThemeColor:
			case ColorType.SystemColor:
			case ColorType.IndexedColor:
				// Index-based kinds compare only the stored index, so two theme colors with
				// different scheme entries are unequal even if both entries hold the same RGB.
				return this.index == other.index;

			case ColorType.Empty:
				// Empty colors compare equal whatever their float fields hold.
				return true;

			default:
				// An unlisted type value returns false here, so such a color equals another only
				// through the reference check in Equals.
				return false;
		}
	}

	public override bool Equals(object obj)
	{
		// The reference check comes first, which also lets a color whose type falls into the
		// default case above equal itself.
		if ((object)this == obj)
			return true;

		// Requires the exact runtime type, so an instance of a derived class never equals a
		// DrawingColor.
		if ((obj == null) || (this.GetType() != obj.GetType()))
			return false;

		DrawingColor model = (DrawingColor)obj;

		// Base parts are compared first, and the modifier lists are passed to sg_쇠.븹 only when
		// those match.
		return
			this.EqualsIgnoringModifiers(model) &&
			sg_쇠.븹<ColorModifier>(this.modifiers, model.modifiers);
	}

	public override int GetHashCode()
	{
		// The result is cached in a short field. Each compound assignment casts back to short, so
		// large sums wrap around instead of failing.
		if (hashCode == 0)
		{
			hashCode = (byte)type;
			switch (type)
			{
				case ColorType.HSL: 
				case ColorType.ScRGB: 
				case ColorType.RGB: 
					// Components are summed and scaled by 100 before truncation. RGB (1, 0.5, 0)
					// gives type 4 plus 150, which is 154, so colors whose components differ only
					// slightly can share a hash.
					hashCode += (short)((this.redOrHue + this.greenOrSaturation + this.blueOrLuminance) * 100f);
					break;

				case ColorType.PresetColor: 
				case ColorType.ThemeColor: 
				case ColorType.SystemColor: 
				case ColorType.IndexedColor: 
					// Index kinds add the raw index to the type value. For example, a theme color
					// with scheme index 5 gives 2 + 5 = 7 before the low bit is set.
					hashCode += this.index;
					break;
			}

			// Each modifier adds 100 times its amount, so an alpha of 0.75 adds 75. The modifier
			// type itself does not affect the hash.
			if (modifiers != null)
				foreach (ColorModifier modifier in modifiers)
					hashCode += (short)(modifier.Amount * 100f);
			
			// Setting the low bit keeps the cached value non-zero, so the check above never
			// recomputes it: 154 becomes 155 and 7 stays 7.
			hashCode |= 1;
		}

		return hashCode;
	}

	/// <summary>
	/// Replaces a placeholder theme color by <paramref name="other"/>, keeping this color's modifiers.
	/// </summary>
	/// <param name="other">The color to use in place of the placeholder.</param>
	/// <returns>The resolved color, or this color if it is not a placeholder.</returns>
	internal DrawingColor ResolvePlaceholder(DrawingColor other)
	{
		// Only a theme color with ColorSchemeIndex.None is a placeholder. A null other, or any
		// other kind of color, returns this color unchanged.
		if (
			other != null &&
			this.type == ColorType.ThemeColor &&
			this.SchemeIndex == ColorSchemeIndex.None)
		{
			// Without modifiers of its own, the placeholder is replaced by the other color as is,
			// with no builder copy.
			if (!HasModifiers)
				return other;

			// The other color's modifiers come first and this color's are appended, so GetColor
			// applies the placeholder's adjustments after the substituted color's own.
			Builder builder = Builder.From(other);
			builder.AddModifiers(this.modifiers);
			return builder.Build();
		}

		return this;
	}

	/// <summary>
	/// Returns the color with a transparency of 0.
	/// </summary>
	internal DrawingColor WithoutTransparency()
	{
		double transparency;
		// Only a color that already has an alpha modifier is rebuilt. The modifier stays, but its
		// amount becomes 1, which reads back as transparency 0. A color without one already reads
		// as 0 and is returned unchanged.
		if (this.TryGetTransparency(out transparency))
		{
			Builder builder = Builder.From(this);
			builder.Transparency = 0d;
			return builder.Build();
		}

		return this;
	}

	/// <summary>
	/// Returns the specified color with this color's transparency, if present.
	/// </summary>
	/// <param name="color">The color.</param>
	internal DrawingColor ApplyTransparencyTo(DrawingColor color)
	{
		double transparency;
		// When this color has an alpha modifier, the given color takes its transparency, replacing
		// its first alpha or appending one at the end. Otherwise the given color is returned
		// untouched.
		if (this.TryGetTransparency(out transparency))
		{
			Builder builder = Builder.From(color);
			builder.Transparency = transparency;
			return builder.Build();
		}

		return color;
	}

	/// <summary>
	/// Returns a color with the specified transparency.  
	/// </summary>
	/// <param name="transparency">The transparency for the color.</param>
	internal DrawingColor WithTransparency(double transparency)
	{
		// Exact comparison against the current value. With no alpha modifier the current value is
		// 0, so asking for 0 returns this color without adding a modifier.
		if (transparency != this.Transparency)
		{
			Builder builder = Builder.From(this);
			builder.Transparency = transparency;
			return builder.Build();
		}
		
		return this;
	}

	internal ColorType Type
	{
		get { return type; }
	}

	internal ColorSchemeIndex ThemeColorIndex
	{
		get { return SchemeIndex; }
	}

	/// <summary>
	/// Transparency is 1 minus the first alpha modifier's amount. With no alpha modifier, the
	/// default amount of 1 yields transparency 0 and a false result. An alpha of 0.7 gives about
	/// 0.3, with float rounding.
	/// </summary>
	private static bool TryGetTransparency(List<ColorModifier> modifiers, out double transparency)
	{
		bool value = TryGetModifierAmount(modifiers, ColorModifier.ModifierType.Alpha, 1d, out transparency);
		transparency = 1d - transparency;
		return value;
	}

	private static double GetTransparency(List<ColorModifier> modifiers)
	{
		double ret;
		TryGetTransparency(modifiers, out ret);
		return ret;
	}

	/// <summary>
	/// Reads 0 when there is no alpha modifier, so it cannot tell "no alpha" from "fully opaque
	/// alpha"; TryGetTransparency can.
	/// </summary>
	internal double Transparency
	{
		get { return GetTransparency(modifiers); }
	}

	internal bool TryGetTransparency(out double transparency)
	{
		return TryGetTransparency(modifiers, out transparency);
	}

	/// <summary>
	/// Only the first shade or tint found counts, and it is reported on one signed scale. A shade
	/// amount of 0.75 gives -0.25, a tint amount of 0.6 gives 0.4, and neither gives 0.
	/// Builder.TintAndShade's setter writes the inverse of this mapping.
	/// </summary>
	private static double GetTintAndShade(List<ColorModifier> modifiers)
	{
		if (modifiers != null)
			for (int i = 0; i < modifiers.Count; i++)
			{
				ColorModifier m = modifiers[i];
				switch (m.Type)
				{
					case ColorModifier.ModifierType.Shade:
						return m.Amount - 1d;
					case ColorModifier.ModifierType.Tint:
						return 1d - m.Amount;
				}
			}

		return 0d;
	}

	internal double TintAndShade
	{
		get { return GetTintAndShade(modifiers); }
	}

	/// <summary>
	/// Returns the first modifier of the given type, ignores later duplicates, and treats a null
	/// list like an empty one.
	/// </summary>
	private static bool TryGetModifierAmount(List<ColorModifier> modifiers, ColorModifier.ModifierType modifierType, double defaultAmount, out double amount)
	{
		if (modifiers != null)
			for (int i = 0; i < modifiers.Count; i++)
			{
				ColorModifier modifier = modifiers[i];
				if (modifier.Type == modifierType)
				{
					amount = modifier.Amount;
					return true;
				}
			}

		amount = defaultAmount;
		return false;
	}

	/// <summary>
	/// Converts this color to a spreadsheet color reference.
	/// </summary>
	/// <param name="colors">Required since this color can reference palette and theme colors.</param>
	internal sg_쑴 ToColorReference(sg_쌵 colors)
	{
		// Palette, theme, system and empty colors keep their symbolic form in the reference. Every
		// other kind goes through GetOpaqueColor, so its modifiers are applied and the result is
		// fixed as plain RGB.
		switch (type)
		{
			case ColorType.IndexedColor:
				return sg_쑴.빏(Index);

			case ColorType.ThemeColor:
			{
				float tint;
				// The tint goes through two sg_쑴.rb conversions before the int cast. When
				// TryGetThemeTint rejects the modifiers, the reference gets tint 0, and those
				// modifiers are not carried over.
				if (this.TryGetThemeTint(out tint))
					return sg_쑴.븹(SchemeIndex, (int)sg_쑴.rb.비(sg_쑴.rb.븹((double)tint)));
				return sg_쑴.븹(SchemeIndex, 0);
			}

			case ColorType.SystemColor:
				// Any system index other than Window takes the dii reference.
				if (SystemColor == SystemColorIndex.Window)
					return sg_쑴.dih;
				return sg_쑴.dii;

			case ColorType.Empty:
				return sg_쑴.dig;

			default:
				return sg_쑴.븹(GetOpaqueColor(colors), true);
		}
	}

	/// <summary>
	/// Tries to get the tint of a theme color from its luminance modifiers.
	/// </summary>
	/// <param name="tint">The tint, from -1 to 1.</param>
	/// <returns>True if the color is a theme color whose modifiers express a tint otherwise false.</returns>
	internal bool TryGetThemeTint(out float tint)
	{
		// The tint starts at 0 so that a false return still leaves a defined value.
		tint = 0f;

		if (Type != ColorType.ThemeColor)
			return false;

		// A theme color with no modifiers counts as an untinted theme color and returns true with
		// tint 0.
		if (HasModifiers)
		{
			int i = ModifierCount;
			switch (i)
			{
				// A single LumMod between 0 and 1 is a darkening. The tint is the amount minus 1,
				// rounded to five decimals: 0.8f gives -19999.9988 - 0.5, which truncates to
				// -20000, so the tint is -0.2 without float noise.
				case 1:
				{
					if (GetModifierType(0) != ColorModifier.ModifierType.LumMod)
						return false;

					float amount = GetModifierAmount(0);
					if (amount < 0f || amount > 1f)
						return false;

					tint = (int)((amount - 1f) * 100000f - 0.5) / 100000f;
				}
				break;

				// A LumMod then LumOff pair counts as a lightening only when the offset equals 1
				// minus the factor at five decimals. LumMod 0.6 with LumOff 0.4 passes and yields
				// tint 0.4, while LumMod 0.6 with LumOff 0.3 fails.
				case 2:
				{
					if (GetModifierType(0) != ColorModifier.ModifierType.LumMod || GetModifierType(1) != ColorModifier.ModifierType.LumOff)
						return false;
					
					float lumMod = GetModifierAmount(0);
					if (lumMod < 0f || lumMod > 1f)
						return false;

					float lumOff = GetModifierAmount(1);

					if ((int)((1f - lumMod) * 100000f + 0.5) != (int)(lumOff * 100000f + 0.5))
						return false;

					tint = lumOff;
				}
				break;

				default:
					// Three or more modifiers, or any other type or order, cannot be expressed as
					// a single tint.
					return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Resolves through GetColor. Unless the alpha is already 255 or the color is Empty, it
	/// rebuilds the result from red, green and blue only, so the alpha from alpha modifiers is not
	/// passed on.
	/// </summary>
	internal Color GetOpaqueColor(sg_쌵 colors)
	{
		Color ret = GetColor(colors);
		if (ret.A == 255 || type == ColorType.Empty)
			return ret;

		return Color.FromArgb(ret.R, ret.G, ret.B);
	}

	/// <summary>
	/// Passes no fallback, so a placeholder theme color takes the value GetColor returns when
	/// fallback is null.
	/// </summary>
	internal Color GetColor(sg_쌵 colors)
	{
		return GetColor(colors, null);
	}
	
	/// <summary>
	/// Works in two stages: the base color is loaded into a ColorAdjuster, then the modifiers are
	/// applied. Each base kind except HSL returns early when there are no modifiers, skipping the
	/// adjuster and its conversions.
	/// </summary>
	internal Color GetColor(sg_쌵 colors, DrawingColor fallback)
	{
		ColorAdjuster adjuster = default(ColorAdjuster);
		bool mods = HasModifiers;
		switch (type)
		{
			case ColorType.HSL:
				// HSL has no early return, so even an unmodified HSL color goes through the
				// adjuster's HSL-to-color conversion.
				adjuster.SetHsl(Hue, Saturation, Luminance);
				break;

			case ColorType.IndexedColor:
			{
				// Palette colors are looked up in colors by index before any modifier is applied.
				Color c = colors.비(Index);
				if (!mods)
					return c;

				adjuster.SetArgb(c.ToArgb());
				break;
			}

			case ColorType.PresetColor:
				// Preset colors read their ARGB from the static table, where every entry has alpha
				// 255.
				if (!mods)
					return Color.FromArgb(presetArgb[(byte)PresetColor]);
				 
				adjuster.SetArgb(presetArgb[(byte)PresetColor]); 
				break;

			case ColorType.ScRGB: 
			case ColorType.RGB: 
				// scRGB and RGB share this path. The stored 0-to-1 components are scaled by 255
				// and rounded, so 0.5 gives 127.5, which Math.Round takes to the even value 128.
				if (!mods)
					return Color.FromArgb(
						(int)Math.Round(Red * 255d),
						(int)Math.Round(Green * 255d),
						(int)Math.Round(Blue * 255d));

				adjuster.SetRgb(Red, Green, Blue); 
				break;

			case ColorType.ThemeColor:
			{
				Color c;
				if (SchemeIndex == ColorSchemeIndex.None)
				{
					// A placeholder color takes the color passed in, or black if nothing was passed in.
					if (fallback == null)
						return SpreadsheetGear.Colors.hav;
					// The fallback is resolved with a null fallback of its own, so a placeholder
					// used as fallback ends at the null-fallback value instead of recursing
					// further.
					c = fallback.GetColor(colors, null);
				}
				else
					c = colors.삷()[SchemeIndex].RGB;
				
				if (!mods)
					return c; 
			
				adjuster.SetArgb(c.ToArgb()); 
				break;
			}

			case ColorType.Empty:
				return SpreadsheetGear.Colors.hav;

			default:
				// Any type not listed above lands here and is read as a system color. Every system
				// index other than Window is treated as window text.
				if (SystemColor == SystemColorIndex.Window)
				{
					if (!mods)
						return SpreadsheetGear.SystemColors.Window;
					adjuster.SetArgb(SpreadsheetGear.SystemColors.Window.ToArgb());
				}
				else
				{
					if (!mods)
						return SpreadsheetGear.SystemColors.WindowText;
					adjuster.SetArgb(SpreadsheetGear.SystemColors.WindowText.ToArgb());
				}
				break;
		}
		
		// Modifiers run in list order against one adjuster, so order changes the result. A
		// luminance of 0.6 with LumMod 0.5 then LumOff 0.2 ends at 0.5, while the reverse order
		// ends at 0.4.
		if (mods)
			for (int i = 0; i < modifiers.Count; i++)
				modifiers[i].Apply(ref adjuster);

		return adjuster.ToColor();
	}

	internal int GetColorIndex(sg_쌵 colors)
	{
		// Palette colors return their stored index without resolving. Others are first resolved
		// with GetColor, modifiers included, and the resulting color is passed to colors.븹.
		if (type == ColorType.IndexedColor)
			return Index;
		else
			return colors.븹(GetColor(colors));
	}

	/// <summary>
	/// Determines if this color has modifiers.
	/// </summary>
	internal bool HasModifiers
	{
		// An empty list counts as no modifiers. This matters because the reader creates a list
		// even when no child element is a recognized modifier.
		get { return modifiers != null && modifiers.Count != 0; }
	}

	/// <summary>
	/// Returns the number of modifiers in this color.
	/// </summary>
	internal int ModifierCount
	{
		get
		{
			if (modifiers != null)
				return modifiers.Count;
			else
				return 0;
		}
	}

	/// <summary>
	/// Returns the type of the modifier at the specified index.
	/// </summary>
	/// <param name="index">The modifier index.</param>
	internal ColorModifier.ModifierType GetModifierType(int index)
	{
		// index must be below ModifierCount; on a color with a null list, any call fails with a
		// NullReferenceException.
		return modifiers[index].Type;
	}

	/// <summary>
	/// Returns the amount of the modifier at the specified index.
	/// </summary>
	/// <param name="index">The modifier index.</param>
	internal float GetModifierAmount(int index)
	{
		return modifiers[index].Amount;
	}

	internal bool MatchesPrefix(DrawingColor prefix)
	{
		// Accepts only RGB colors whose base equals the prefix's and whose modifier list is at
		// least as long. The prefix must not be null.
		if (type != ColorType.RGB || !EqualsIgnoringModifiers(prefix) || ModifierCount < prefix.ModifierCount)
			return false;

		// The leading modifiers must match the prefix's modifiers.
		for (int i = 0; i < prefix.ModifierCount; i++)
			if (!modifiers[i].IsSameAs(prefix.modifiers[i]))
				return false;

		if (ModifierCount == prefix.ModifierCount)
			return true;

		// Beyond the prefix only gamma modifiers and at most one shade or tint are accepted.
		bool sawShadeOrTint = false;
		for (int i = prefix.ModifierCount; i < ModifierCount; i++)
		{
			ColorModifier.ModifierType t = modifiers[i].Type;
			switch (t)
			{
				case ColorModifier.ModifierType.Gamma:
					continue;
				case ColorModifier.ModifierType.InvGamma:
					continue;
				case ColorModifier.ModifierType.Shade: 
				case ColorModifier.ModifierType.Tint:
				{
					if (sawShadeOrTint)
						return false;
					sawShadeOrTint = true;
					break;
				}
				default:
					return false;
			}
		}

		// The tail must hold exactly one shade or tint. For prefix [Alpha 0.5], the list [Alpha
		// 0.5, Gamma, Shade 0.8, InvGamma] matches, while [Alpha 0.5, Gamma] or [Alpha 0.5, Tint
		// 0.9, Shade 0.8] do not.
		return sawShadeOrTint;
	}

	/// <summary>
	/// These typed views read the shared index and components. type decides which view applies, and
	/// nothing here checks it.
	/// </summary>
	private ColorSchemeIndex SchemeIndex
	{
		get { return (ColorSchemeIndex)index; }
	}

	internal int Index
	{
		get { return index; }
	}

	private PresetColorIndex PresetColor
	{
		get { return (PresetColorIndex)(byte)index; }
	}

	private SystemColorIndex SystemColor
	{
		get { return (SystemColorIndex)(byte)index; }
	}

	private float Red
	{
		get { return redOrHue; }
	}

	private float Green
	{
		get { return greenOrSaturation; }
	}

	private float Blue
	{
		get { return blueOrLuminance; }
	}

	private float Hue
	{
		get { return redOrHue; }
	}

	private float Saturation
	{
		get { return greenOrSaturation; }
	}

	private float Luminance
	{
		get { return blueOrLuminance; }
	}

	/// <summary>
	/// Packs the components into ARGB with the top byte set, so alpha is 255; red 240, green 248
	/// and blue 255 become 0xFFF0F8FF. Adding a name twice would overwrite its dictionary entry.
	/// </summary>
	private static void AddPreset(string name, int red, int green, int blue, PresetColorIndex preset)
	{
		presetNames[(byte)preset] = name;
		presetArgb[(byte)preset] = -16777216 | red << 16 | green << 8 | blue;
		presetsByName[name] = preset;
	}

	/// <summary>
	/// Fills all 140 preset slots, one call per PresetColorIndex member before Count. Names are
	/// stored per member, so aqua and cyan, or fuchsia and magenta, share an ARGB value but keep
	/// their own names for writing back.
	/// </summary>
	static DrawingColor()
	{
		// The arrays are sized 140 and indexed by the preset's byte value, so they must stay at
		// least PresetColorIndex.Count long.
		presetNames = new string[140];
		presetArgb = new int[140];
		presetsByName = new Dictionary<string, PresetColorIndex>(140);
		AddPreset("aliceBlue", 240, 248, 255, PresetColorIndex.AliceBlue);
		AddPreset("antiqueWhite", 250, 235, 215, PresetColorIndex.AntiqueWhite);
		AddPreset("aqua", 0, 255, 255, PresetColorIndex.Aqua);
		AddPreset("aquamarine", 127, 255, 212, PresetColorIndex.Aquamarine);
		AddPreset("azure", 240, 255, 255, PresetColorIndex.Azure);
		AddPreset("beige", 245, 245, 220, PresetColorIndex.Beige);
		AddPreset("bisque", 255, 228, 196, PresetColorIndex.Bisque);
		AddPreset("black", 0, 0, 0, PresetColorIndex.Black);
		AddPreset("blanchedAlmond", 255, 235, 205, PresetColorIndex.BlanchedAlmond);
		AddPreset("blue", 0, 0, 255, PresetColorIndex.Blue);
		AddPreset("blueViolet", 138, 43, 226, PresetColorIndex.BlueViolet);
		AddPreset("brown", 165, 42, 42, PresetColorIndex.Brown);
		AddPreset("burlyWood", 222, 184, 135, PresetColorIndex.BurlyWood);
		AddPreset("cadetBlue", 95, 158, 160, PresetColorIndex.CadetBlue);
		AddPreset("chartreuse", 127, 255, 0, PresetColorIndex.Chartreuse);
		AddPreset("chocolate", 210, 105, 30, PresetColorIndex.Chocolate);
		AddPreset("coral", 255, 127, 80, PresetColorIndex.Coral);
		AddPreset("cornflowerBlue", 100, 149, 237, PresetColorIndex.CornflowerBlue);
		AddPreset("cornsilk", 255, 248, 220, PresetColorIndex.Cornsilk);
		AddPreset("crimson", 220, 20, 60, PresetColorIndex.Crimson);
		AddPreset("cyan", 0, 255, 255, PresetColorIndex.Cyan);
		AddPreset("deepPink", 255, 20, 147, PresetColorIndex.DeepPink);
		AddPreset("deepSkyBlue", 0, 191, 255, PresetColorIndex.DeepSkyBlue);
		AddPreset("dimGray", 105, 105, 105, PresetColorIndex.DimGray);
		AddPreset("dkBlue", 0, 0, 139, PresetColorIndex.DarkBlue);
		AddPreset("dkCyan", 0, 139, 139, PresetColorIndex.DarkCyan);
		AddPreset("dkGoldenrod", 184, 134, 11, PresetColorIndex.DarkGoldenrod);
		AddPreset("dkGray", 169, 169, 169, PresetColorIndex.DarkGray);
		AddPreset("dkGreen", 0, 100, 0, PresetColorIndex.DarkGreen);
		AddPreset("dkKhaki", 189, 183, 107, PresetColorIndex.DarkKhaki);
		AddPreset("dkMagenta", 139, 0, 139, PresetColorIndex.DarkMagenta);
		AddPreset("dkOliveGreen", 85, 107, 47, PresetColorIndex.DarkOliveGreen);
		AddPreset("dkOrange", 255, 140, 0, PresetColorIndex.DarkOrange);
		AddPreset("dkOrchid", 153, 50, 204, PresetColorIndex.DarkOrchid);
		AddPreset("dkRed", 139, 0, 0, PresetColorIndex.DarkRed);
		AddPreset("dkSalmon", 233, 150, 122, PresetColorIndex.DarkSalmon);
		AddPreset("dkSeaGreen", 143, 188, 139, PresetColorIndex.DarkSeaGreen);
		AddPreset("dkSlateBlue", 72, 61, 139, PresetColorIndex.DarkSlateBlue);
		AddPreset("dkSlateGray", 47, 79, 79, PresetColorIndex.DarkSlateGray);
		AddPreset("dkTurquoise", 0, 206, 209, PresetColorIndex.DarkTurquoise);
		AddPreset("dkViolet", 148, 0, 211, PresetColorIndex.DarkViolet);
		AddPreset("dodgerBlue", 30, 144, 255, PresetColorIndex.DodgerBlue);
		AddPreset("firebrick", 178, 34, 34, PresetColorIndex.Firebrick);
		AddPreset("floralWhite", 255, 250, 240, PresetColorIndex.FloralWhite);
		AddPreset("forestGreen", 34, 139, 34, PresetColorIndex.ForestGreen);
		AddPreset("fuchsia", 255, 0, 255, PresetColorIndex.Fuchsia);
		AddPreset("gainsboro", 220, 220, 220, PresetColorIndex.Gainsboro);
		AddPreset("ghostWhite", 248, 248, 255, PresetColorIndex.GhostWhite);
		AddPreset("gold", 255, 215, 0, PresetColorIndex.Gold);
		AddPreset("goldenrod", 218, 165, 32, PresetColorIndex.Goldenrod);
		AddPreset("gray", 128, 128, 128, PresetColorIndex.Gray);
		AddPreset("green", 0, 128, 0, PresetColorIndex.Green);
		AddPreset("greenYellow", 173, 255, 47, PresetColorIndex.GreenYellow);
		AddPreset("honeydew", 240, 255, 240, PresetColorIndex.Honeydew);
		AddPreset("hotPink", 255, 105, 180, PresetColorIndex.HotPink);
		AddPreset("indianRed", 205, 92, 92, PresetColorIndex.IndianRed);
		AddPreset("indigo", 75, 0, 130, PresetColorIndex.Indigo);
		AddPreset("ivory", 255, 255, 240, PresetColorIndex.Ivory);
		AddPreset("khaki", 240, 230, 140, PresetColorIndex.Khaki);
		AddPreset("lavender", 230, 230, 250, PresetColorIndex.Lavender);
		AddPreset("lavenderBlush", 255, 240, 245, PresetColorIndex.LavenderBlush);
		AddPreset("lawnGreen", 124, 252, 0, PresetColorIndex.LawnGreen);
		AddPreset("lemonChiffon", 255, 250, 205, PresetColorIndex.LemonChiffon);
		AddPreset("lime", 0, 255, 0, PresetColorIndex.Lime);
		AddPreset("limeGreen", 50, 205, 50, PresetColorIndex.LimeGreen);
		AddPreset("linen", 250, 240, 230, PresetColorIndex.Linen);
		AddPreset("ltBlue", 173, 216, 230, PresetColorIndex.LightBlue);
		AddPreset("ltCoral", 240, 128, 128, PresetColorIndex.LightCoral);
		AddPreset("ltCyan", 224, 255, 255, PresetColorIndex.LightCyan);
		AddPreset("ltGoldenrodYellow", 250, 250, 210, PresetColorIndex.LightGoldenrodYellow);
		AddPreset("ltGray", 211, 211, 211, PresetColorIndex.LightGray);
		AddPreset("ltGreen", 144, 238, 144, PresetColorIndex.LightGreen);
		AddPreset("ltPink", 255, 182, 193, PresetColorIndex.LightPink);
		AddPreset("ltSalmon", 255, 160, 122, PresetColorIndex.LightSalmon);
		AddPreset("ltSeaGreen", 32, 178, 170, PresetColorIndex.LightSeaGreen);
		AddPreset("ltSkyBlue", 135, 206, 250, PresetColorIndex.LightSkyBlue);
		AddPreset("ltSlateGray", 119, 136, 153, PresetColorIndex.LightSlateGray);
		AddPreset("ltSteelBlue", 176, 196, 222, PresetColorIndex.LightSteelBlue);
		AddPreset("ltYellow", 255, 255, 224, PresetColorIndex.LightYellow);
		AddPreset("magenta", 255, 0, 255, PresetColorIndex.Magenta);
		AddPreset("maroon", 128, 0, 0, PresetColorIndex.Maroon);
		AddPreset("medAquamarine", 102, 205, 170, PresetColorIndex.MediumAquamarine);
		AddPreset("medBlue", 0, 0, 205, PresetColorIndex.MediumBlue);
		AddPreset("medOrchid", 186, 85, 211, PresetColorIndex.MediumOrchid);
		AddPreset("medPurple", 147, 112, 219, PresetColorIndex.MediumPurple);
		AddPreset("medSeaGreen", 60, 179, 113, PresetColorIndex.MediumSeaGreen);
		AddPreset("medSlateBlue", 123, 104, 238, PresetColorIndex.MediumSlateBlue);
		AddPreset("medSpringGreen", 0, 250, 154, PresetColorIndex.MediumSpringGreen);
		AddPreset("medTurquoise", 72, 209, 204, PresetColorIndex.MediumTurquoise);
		AddPreset("medVioletRed", 199, 21, 133, PresetColorIndex.MediumVioletRed);
		AddPreset("midnightBlue", 25, 25, 112, PresetColorIndex.MidnightBlue);
		AddPreset("mintCream", 245, 255, 250, PresetColorIndex.MintCream);
		AddPreset("mistyRose", 255, 228, 225, PresetColorIndex.MistyRose);
		AddPreset("moccasin", 255, 228, 181, PresetColorIndex.Moccasin);
		AddPreset("navajoWhite", 255, 222, 173, PresetColorIndex.NavajoWhite);
		AddPreset("navy", 0, 0, 128, PresetColorIndex.Navy);
		AddPreset("oldLace", 253, 245, 230, PresetColorIndex.OldLace);
		AddPreset("olive", 128, 128, 0, PresetColorIndex.Olive);
		AddPreset("oliveDrab", 107, 142, 35, PresetColorIndex.OliveDrab);
		AddPreset("orange", 255, 165, 0, PresetColorIndex.Orange);
		AddPreset("orangeRed", 255, 69, 0, PresetColorIndex.OrangeRed);
		AddPreset("orchid", 218, 112, 214, PresetColorIndex.Orchid);
		AddPreset("paleGoldenrod", 238, 232, 170, PresetColorIndex.PaleGoldenrod);
		AddPreset("paleGreen", 152, 251, 152, PresetColorIndex.PaleGreen);
		AddPreset("paleTurquoise", 175, 238, 238, PresetColorIndex.PaleTurquoise);
		AddPreset("paleVioletRed", 219, 112, 147, PresetColorIndex.PaleVioletRed);
		AddPreset("papayaWhip", 255, 239, 213, PresetColorIndex.PapayaWhip);
		AddPreset("peachPuff", 255, 218, 185, PresetColorIndex.PeachPuff);
		AddPreset("peru", 205, 133, 63, PresetColorIndex.Peru);
		AddPreset("pink", 255, 192, 203, PresetColorIndex.Pink);
		AddPreset("plum", 221, 160, 221, PresetColorIndex.Plum);
		AddPreset("powderBlue", 176, 224, 230, PresetColorIndex.PowderBlue);
		AddPreset("purple", 128, 0, 128, PresetColorIndex.Purple);
		AddPreset("red", 255, 0, 0, PresetColorIndex.Red);
		AddPreset("rosyBrown", 188, 143, 143, PresetColorIndex.RosyBrown);
		AddPreset("royalBlue", 65, 105, 225, PresetColorIndex.RoyalBlue);
		AddPreset("saddleBrown", 139, 69, 19, PresetColorIndex.SaddleBrown);
		AddPreset("salmon", 250, 128, 114, PresetColorIndex.Salmon);
		AddPreset("sandyBrown", 244, 164, 96, PresetColorIndex.SandyBrown);
		AddPreset("seaGreen", 46, 139, 87, PresetColorIndex.SeaGreen);
		AddPreset("seaShell", 255, 245, 238, PresetColorIndex.SeaShell);
		AddPreset("sienna", 160, 82, 45, PresetColorIndex.Sienna);
		AddPreset("silver", 192, 192, 192, PresetColorIndex.Silver);
		AddPreset("skyBlue", 135, 206, 235, PresetColorIndex.SkyBlue);
		AddPreset("slateBlue", 106, 90, 205, PresetColorIndex.SlateBlue);
		AddPreset("slateGray", 112, 128, 144, PresetColorIndex.SlateGray);
		AddPreset("snow", 255, 250, 250, PresetColorIndex.Snow);
		AddPreset("springGreen", 0, 255, 127, PresetColorIndex.SpringGreen);
		AddPreset("steelBlue", 70, 130, 180, PresetColorIndex.SteelBlue);
		AddPreset("tan", 210, 180, 140, PresetColorIndex.Tan);
		AddPreset("teal", 0, 128, 128, PresetColorIndex.Teal);
		AddPreset("thistle", 216, 191, 216, PresetColorIndex.Thistle);
		AddPreset("tomato", 255, 99, 71, PresetColorIndex.Tomato);
		AddPreset("turquoise", 64, 224, 208, PresetColorIndex.Turquoise);
		AddPreset("violet", 238, 130, 238, PresetColorIndex.Violet);
		AddPreset("wheat", 245, 222, 179, PresetColorIndex.Wheat);
		AddPreset("white", 255, 255, 255, PresetColorIndex.White);
		AddPreset("whiteSmoke", 245, 245, 245, PresetColorIndex.WhiteSmoke);
		AddPreset("yellow", 255, 255, 0, PresetColorIndex.Yellow);
		AddPreset("yellowGreen", 154, 205, 50, PresetColorIndex.YellowGreen);
	}

	/// <summary>
	/// A null list stays null, so the no-modifier case stays cheap. ColorModifier is a struct and
	/// is copied by value, so the clone shares no state with the source.
	/// </summary>
	private static List<ColorModifier> CloneModifiers(List<ColorModifier> modifiers)
	{
		if (modifiers == null)
			return null;
		List<ColorModifier> ret = new List<ColorModifier>(modifiers.Count);
		ret.AddRange(modifiers);
		return ret;
	}

	/// <summary>
	/// Mutable builder for immutable colors.
	/// </summary>
	internal struct Builder
	{
		/// <summary>
		/// Holds the same parts as DrawingColor, but mutable. Because Builder is a struct,
		/// assigning one builder to another shares this list; use the Builder(Builder) constructor
		/// for an independent copy.
		/// </summary>
		private ColorType type;
		private List<ColorModifier> modifiers;
		private short index;
		private float redOrHue;
		private float greenOrSaturation;
		private float blueOrLuminance;

		internal Builder(DrawingColor model)
		{
			this.type = model.type;
			// Cloning keeps edits through this builder from reaching the immutable source color.
			this.modifiers = DrawingColor.CloneModifiers(model.modifiers);
			this.index = model.index;
			this.redOrHue = model.redOrHue;
			this.greenOrSaturation = model.greenOrSaturation;
			this.blueOrLuminance = model.blueOrLuminance;
		}

		public static Builder From(DrawingColor model)
		{
			return new Builder(model);
		}

		public static Builder From(Color color)
		{
			return new Builder(color);
		}

		/// <summary>
		/// Creates a builder based on a system color.
		/// </summary>
		internal Builder(SystemColorIndex systemColor)
		{
			this.type = ColorType.SystemColor;
			this.modifiers = null;
			// All fields must be assigned before a property setter can run on this in a struct
			// constructor. That is why index and the components are zeroed before the typed setter
			// below.
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			this.SystemColor = systemColor;
		}

		/// <summary>
		/// Creates a builder based on a preset color.
		/// </summary>
		internal Builder(PresetColorIndex presetColor)
		{
			this.type = ColorType.PresetColor;
			this.modifiers = null;
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			this.PresetColor = presetColor;
		}

		/// <summary>
		/// Creates a builder based on a theme color.
		/// </summary>
		internal Builder(ColorSchemeIndex themeColor)
		{
			this.type = ColorType.ThemeColor;
			this.modifiers = null;
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			this.SchemeIndex = themeColor;
		}

		internal Builder(Color color)
		{
			// Empty colors keep zero components. Others take R, G and B only, and SetRgb sets type
			// to RGB again.
			this.modifiers = null;
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			if (color.IsEmpty)
			{
				this.type = ColorType.Empty;
				return;
			}
			this.type = ColorType.RGB;
			this.SetRgb(color);
		}

		internal Builder(int rgb)
		{
			this.type = ColorType.ScRGB;
			this.modifiers = null;
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			this.SetRgb(rgb);
		}

		internal Builder(sg_팼.뺲 color)
		{
			this.modifiers = null;
			this.index = 0;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
			// A value whose 빥() returns true becomes a palette color with index 빚(). Any other
			// value is read as RGB through SetRgb(ref color).
			if (color.빥())
			{
				this.type = ColorType.IndexedColor;
				this.Index = color.빚();
				return;
			}
			this.type = ColorType.RGB;
			this.SetRgb(ref color);
		}

		internal Builder(Builder other)
		{
			this.type = other.type;
			this.index = other.index;
			this.redOrHue = other.redOrHue;
			this.greenOrSaturation = other.greenOrSaturation;
			this.blueOrLuminance = other.blueOrLuminance;
			// Unlike plain struct assignment, this constructor clones the modifier list, so the
			// two builders can be edited separately.
			this.modifiers = DrawingColor.CloneModifiers(other.modifiers);
		}

		internal DrawingColor Build()
		{
			// Build can be called repeatedly, and each call takes its own copy of the modifier
			// list.
			return new DrawingColor(this);
		}

		internal void GetParts(out ColorType type, out List<ColorModifier> modifiers, out short index, out float redOrHue, out float greenOrSaturation, out float blueOrLuminance)
		{
			type = this.type;
			modifiers = DrawingColor.CloneModifiers(this.modifiers);
			index = this.index;
			redOrHue = this.redOrHue;
			greenOrSaturation = this.greenOrSaturation;
			blueOrLuminance = this.blueOrLuminance;
		}

		internal ColorType Type
		{
			get { return type; }
		}

		internal ColorSchemeIndex ThemeColorIndex
		{
			get { return SchemeIndex; }
		}

		internal double Transparency
		{
			get { return DrawingColor.GetTransparency(modifiers); }
			// The setter stores 1 minus the value as an alpha modifier, replacing the first
			// existing alpha in place or appending one: transparency 0.3 becomes alpha 0.7.
			set { this.SetModifier(ColorModifier.ModifierType.Alpha, 1d - value); }
		}

		internal bool TryGetTransparency(out double transparency)
		{
			return DrawingColor.TryGetTransparency(modifiers, out transparency);
		}

		internal double TintAndShade
		{
			get { return DrawingColor.GetTintAndShade(modifiers); }
			set
			{
				// Existing tints and shades are replaced or removed.
				List<ColorModifier> list = this.modifiers;
				// Positive values become a tint of 1 - value and negative ones a shade of 1 +
				// value, so -0.25 gives Shade 0.75 and 0.4 gives Tint 0.6. A value of 0 creates
				// neither and removes both.
				bool hasTint = value > 0d;
				bool hasShade = value < 0d;
				ColorModifier s = default(ColorModifier);
				if (hasShade)
					s = new ColorModifier(ColorModifier.ModifierType.Shade, (float)(1d + value));
				else if (hasTint)
					s = new ColorModifier(ColorModifier.ModifierType.Tint, (float)(1d - value));

				// The first existing modifier of the wanted kind is replaced in place, keeping its
				// position in the order. Every other shade or tint is removed, and i is stepped
				// back so the element after a removal is not skipped.
				if (list != null)
					for (int i = 0; i < list.Count; i++)
					{
						ColorModifier m = list[i];
						switch (m.Type)
						{
							case ColorModifier.ModifierType.Shade:
							{
								if (hasShade)
								{
									list[i] = s;
									hasShade = false;
								}
								else
									list.RemoveAt(i--);
								break;
							}
							case ColorModifier.ModifierType.Tint:
							{
								if (hasTint)
								{
									list[i] = s;
									hasTint = false;
								}
								else
									list.RemoveAt(i--);
								break;
							}
						}
					}

				// The new modifier is appended only when no existing one of the wanted kind was
				// replaced, so it then runs after all the others.
				if (hasTint || hasShade)
					this.AddModifier(s);
			}
		}

		/// <summary>
		/// Only the first modifier of the given type is replaced, and it keeps its position.
		/// Without one, the new modifier goes last and is applied after all others.
		/// </summary>
		internal void SetModifier(ColorModifier.ModifierType modifierType, double amount)
		{
			List<ColorModifier> list = this.modifiers;
			if (list != null)
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].Type == modifierType)
					{
						list[i] = new ColorModifier(modifierType, (float)amount);
						return;
					}
				}

			this.AddModifier(new ColorModifier(modifierType, (float)amount));
		}

		internal void AddModifier(ColorModifier modifier)
		{
			this.GetModifiers().Add(modifier);
		}

		internal void AddModifiers(List<ColorModifier> modifiers)
		{
			this.GetModifiers().AddRange(modifiers);
		}

		/// <summary>
		/// Writes the LumMod and LumOff patterns that TryGetThemeTint reads back: -0.25 adds LumMod
		/// 0.75, 0.4 adds LumMod 0.6 and LumOff 0.4, and 0 adds nothing. Because they are appended,
		/// TryGetThemeTint recognizes them only on a builder that started without modifiers.
		/// </summary>
		internal void AddBrightness(float brightness)
		{
			if (brightness < 0f)
			{
				this.AddModifier(new ColorModifier(ColorModifier.ModifierType.LumMod, 1f + brightness));
				return;
			}
			if (brightness > 0f)
			{
				this.AddModifier(new ColorModifier(ColorModifier.ModifierType.LumMod, 1f - brightness));
				this.AddModifier(new ColorModifier(ColorModifier.ModifierType.LumOff, brightness));
			}
		}

		/// <summary>
		/// Switching to a theme color drops all modifiers but leaves the float components as they
		/// were, so any modifiers must be added afterwards.
		/// </summary>
		internal void SetThemeColor(ColorSchemeIndex themeColor)
		{
			this.type = ColorType.ThemeColor;
			this.SchemeIndex = themeColor;
			this.modifiers = null;
		}

		/// <summary>
		/// Clears the modifiers and components so the palette color carries only its index.
		/// </summary>
		internal void SetIndexedColor(int colorIndex)
		{
			this.type = ColorType.IndexedColor;
			this.Index = colorIndex;
			this.modifiers = null;
			this.redOrHue = this.greenOrSaturation = this.blueOrLuminance = 0f;
		}

		internal void SetRgb(Color color)
		{
			this.SetRgb(color.R, color.G, color.B);
		}

		internal void SetRgb(ref sg_팼.뺲 color)
		{
			this.SetRgb(color.빏(), color.비(), color.븹());
		}

		internal void SetRgb(int rgb)
		{
			// Only the three low bytes are used, and every bit above bit 23 is masked off.
			this.SetRgb((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
		}

		/// <summary>
		/// Each byte becomes a 0-to-1 float, so 128 becomes about 0.502. The modifiers are cleared,
		/// which is why ReadSrgb and the other callers add modifiers only after this call.
		/// </summary>
		internal void SetRgb(int red, int green, int blue)
		{
			this.type = ColorType.RGB;
			this.Red = red * (1f / 255f);
			this.Green = green * (1f / 255f);
			this.Blue = blue * (1f / 255f);
			this.modifiers = null;
		}

		internal bool HasModifiers
		{
			get { return this.modifiers != null && this.modifiers.Count != 0; }
		}

		/// <summary>
		/// Scheme and palette indexes use the full short. The preset and system setters store
		/// through a byte, so only the low byte of their value survives.
		/// </summary>
		private ColorSchemeIndex SchemeIndex
		{
			get { return (ColorSchemeIndex)index; }
			set { this.index = (short)value; }
		}

		private int Index
		{
			get { return this.index; }
			set { this.index = (short)value; }
		}

		private PresetColorIndex PresetColor
		{
			get { return (PresetColorIndex)(byte)this.index; }
			set { this.index = (byte)value; }
		}

		private SystemColorIndex SystemColor
		{
			get { return (SystemColorIndex)(byte)this.index; }
			set { this.index = (byte)value; }
		}

		private float Red
		{
			get { return this.redOrHue; }
			set { this.redOrHue = value; }
		}

		private float Green
		{
			get { return this.greenOrSaturation; }
			set { this.greenOrSaturation = value; }
		}

		private float Blue
		{
			get { return this.blueOrLuminance; }
			set { this.blueOrLuminance = value; }
		}

		private float Hue
		{
			get { return this.redOrHue; }
			set { this.redOrHue = value; }
		}

		private float Saturation
		{
			get { return this.greenOrSaturation; }
			set { this.greenOrSaturation = value; }
		}

		private float Luminance
		{
			get { return this.blueOrLuminance; }
			set { this.blueOrLuminance = value; }
		}

		/// <summary>
		/// Creates the list on first use and stores it in the field. This only sticks when called
		/// on the builder variable itself, since a struct copy would get its own field.
		/// </summary>
		private List<ColorModifier> GetModifiers()
		{
			if (this.modifiers != null)
				return this.modifiers;
			return this.modifiers = new List<ColorModifier>();
		}

		/// <summary>
		/// Each Read method starts from default(Builder) and sets the type. It fills the color's
		/// own values in a callback keyed on CurrentLocalName, then hands the builder to
		/// ReadModifiers and returns what ReadModifiers returns.
		/// </summary>
		internal class Reader
		{
			internal static Builder ReadColor(sg_셆 reader, bool defaultToWindowText, bool windowAsWhite)
			{
				// default(Builder) has type 0, which is HSL with zero components. If no recognized
				// color child is found, that HSL value is the result.
				Builder builder = default(Builder);
				reader.븹(new SimpleCallback(() =>
				{
					// Each recognized child replaces the whole builder with the result of its own
					// reader. Other children are passed to SkipIgnorable.
					switch (reader.LocalName())
					{
						case "scrgbClr": builder = ReadScRgb(reader); return;
						case "srgbClr": builder = ReadSrgb(reader); return;
						case "hslClr": builder = ReadHsl(reader); return;
						case "sysClr": builder = ReadSystemColor(reader, defaultToWindowText, windowAsWhite); return;
						case "schemeClr": builder = ReadSchemeColor(reader); return;
						case "prstClr": builder = ReadPresetColor(reader); return;
						default: ((XmlPartReader)reader).SkipIgnorable(); return;
					}
				}));
				return builder;
			}

			internal static Builder ReadScRgb(sg_셆 reader)
			{
				Builder builder = default(Builder);
				// The type is set before the callback because ReadModifiers keeps whatever type
				// the builder already has.
				builder.type = ColorType.ScRGB;
				reader.빏(new SimpleCallback(() =>
				{
					switch (reader.CurrentLocalName())
					{
						case "r": builder.Red = reader.빏(); return;
						case "g": builder.Green = reader.빏(); return;
						case "b": builder.Blue = reader.빏(); return;
						default: ((XmlPartReader)reader).CheckAttribute(); return;
					}
				}));
				return ReadModifiers(builder, reader);
			}

			/// <summary>
			/// builder is a copy passed by value, and the lambda captures this parameter. The list
			/// made by GetModifiers therefore belongs to the copy that is returned, so callers must
			/// use the return value.
			/// </summary>
			internal static Builder ReadModifiers(Builder builder, sg_셆 reader)
			{
				reader.븹(new SimpleCallback(() =>
				{
					// GetModifiers runs before the element name is checked, so even an ignorable
					// child leaves an empty list behind. HasModifiers treats that list as no
					// modifiers.
					List<ColorModifier> list = builder.GetModifiers();
					switch (reader.LocalName())
					{
						case "alpha": list.Add(new ColorModifier(ColorModifier.ModifierType.Alpha, reader.비("val"))); return;
						case "alphaMod": list.Add(new ColorModifier(ColorModifier.ModifierType.AlphaMod, reader.비("val"))); return;
						case "alphaOff": list.Add(new ColorModifier(ColorModifier.ModifierType.AlphaOff, reader.비("val"))); return;
						case "blue": list.Add(new ColorModifier(ColorModifier.ModifierType.Blue, reader.비("val"))); return;
						case "blueMod": list.Add(new ColorModifier(ColorModifier.ModifierType.BlueMod, reader.비("val"))); return;
						case "blueOff": list.Add(new ColorModifier(ColorModifier.ModifierType.BlueOff, reader.비("val"))); return;
						// comp, gamma, gray, inv and invGamma carry no value and keep amount 0.
						case "comp": list.Add(new ColorModifier(ColorModifier.ModifierType.Comp)); return;
						case "gamma": list.Add(new ColorModifier(ColorModifier.ModifierType.Gamma)); return;
						case "gray": list.Add(new ColorModifier(ColorModifier.ModifierType.Gray)); return;
						case "green": list.Add(new ColorModifier(ColorModifier.ModifierType.Green, reader.비("val"))); return;
						case "greenMod": list.Add(new ColorModifier(ColorModifier.ModifierType.GreenMod, reader.비("val"))); return;
						case "greenOff": list.Add(new ColorModifier(ColorModifier.ModifierType.GreenOff, reader.비("val"))); return;
						// Hue is read with a different accessor and scaled by 1/360 into turns, so
						// 90 becomes 0.25. This matches the hue attribute of hslClr.
						case "hue": list.Add(new ColorModifier(ColorModifier.ModifierType.Hue, (float)(reader.빏("val") * (1d / 360d)))); return;
						case "hueMod": list.Add(new ColorModifier(ColorModifier.ModifierType.HueMod, reader.비("val"))); return;
						case "hueOff": list.Add(new ColorModifier(ColorModifier.ModifierType.HueOff, reader.비("val"))); return;
						case "inv": list.Add(new ColorModifier(ColorModifier.ModifierType.Inv)); return;
						case "invGamma": list.Add(new ColorModifier(ColorModifier.ModifierType.InvGamma)); return;
						case "lum": list.Add(new ColorModifier(ColorModifier.ModifierType.Lum, reader.비("val"))); return;
						case "lumMod": list.Add(new ColorModifier(ColorModifier.ModifierType.LumMod, reader.비("val"))); return;
						case "lumOff": list.Add(new ColorModifier(ColorModifier.ModifierType.LumOff, reader.비("val"))); return;
						case "red": list.Add(new ColorModifier(ColorModifier.ModifierType.Red, reader.비("val"))); return;
						case "redMod": list.Add(new ColorModifier(ColorModifier.ModifierType.RedMod, reader.비("val"))); return;
						case "redOff": list.Add(new ColorModifier(ColorModifier.ModifierType.RedOff, reader.비("val"))); return;
						case "sat": list.Add(new ColorModifier(ColorModifier.ModifierType.Sat, reader.비("val"))); return;
						case "satMod": list.Add(new ColorModifier(ColorModifier.ModifierType.SatMod, reader.비("val"))); return;
						case "satOff": list.Add(new ColorModifier(ColorModifier.ModifierType.SatOff, reader.비("val"))); return;
						case "shade": list.Add(new ColorModifier(ColorModifier.ModifierType.Shade, reader.비("val"))); return;
						case "tint": list.Add(new ColorModifier(ColorModifier.ModifierType.Tint, reader.비("val"))); return;
						default: ((XmlPartReader)reader).SkipIgnorable(); return;
					}
				}));
				return builder;
			}

			internal static Builder ReadSrgb(sg_셆 reader)
			{
				Builder builder = default(Builder);
				// -1 marks an absent palette index. Any non-negative value wins over val and makes
				// the color a palette color.
				int legacyIndex = -1;
				string value = null;
				reader.빏(new SimpleCallback(() =>
				{
					switch (reader.CurrentLocalName())
					{
						case "val": value = ((XmlPartReader)reader).GetValue(); return;
						case "legacySpreadsheetColorIndex": legacyIndex = ((XmlPartReader)reader).ReadInt(); return;
						default: ((XmlPartReader)reader).CheckAttribute(); return;
					}
				}));
				// This pairs with WriteSrgb, which writes both val and the palette index for
				// palette colors, so they read back as palette colors rather than RGB.
				if (legacyIndex >= 0)
					builder.SetIndexedColor(legacyIndex);
				else
				{
					// val is parsed as hex, so "FF8000" gives 255, 128 and 0. The OR only sets the
					// top byte, which SetRgb masks away. A missing val with no palette index makes
					// uint.Parse throw.
					uint argb = uint.Parse(value, NumberStyles.HexNumber) | 0xFF000000u;
					builder.SetRgb((int)argb);
				}
				// Modifiers are read after SetIndexedColor or SetRgb because both of those clear
				// the list.
				return ReadModifiers(builder, reader);
			}

			internal static Builder ReadHsl(sg_셆 reader)
			{
				Builder builder = default(Builder);
				builder.type = ColorType.HSL;
				reader.빏(new SimpleCallback(() =>
				{
					switch (reader.CurrentLocalName())
					{
						// The hue attribute is scaled by 1/360 into turns; saturation and
						// luminance are stored as read.
						case "hue": builder.Hue = (float)(reader.빚() * (1d / 360d)); return;
						case "sat": builder.Saturation = reader.빏(); return;
						case "lum": builder.Luminance = reader.빏(); return;
						default: ((XmlPartReader)reader).CheckAttribute(); return;
					}
				}));
				return ReadModifiers(builder, reader);
			}

			/// <summary>
			/// Names other than window and windowText map to WindowText or Window depending on the
			/// flag. The reader argument is not consulted.
			/// </summary>
			internal static SystemColorIndex ParseSystemColor(sg_셆 reader, string name, bool defaultToWindowText)
			{
				switch (name)
				{
					case "window": return SystemColorIndex.Window;
					case "windowText": return SystemColorIndex.WindowText;
					default: return defaultToWindowText ? SystemColorIndex.WindowText : SystemColorIndex.Window;
				}
			}

			internal static Builder ReadSystemColor(sg_셆 reader, bool defaultToWindowText, bool windowAsWhite)
			{
				Builder builder = default(Builder);
				builder.type = ColorType.SystemColor;
				reader.빏(new SimpleCallback(() =>
				{
					switch (reader.CurrentLocalName())
					{
						case "val":
						{
							string name = ((XmlPartReader)reader).GetValue();
							// With windowAsWhite, a window system color becomes RGB white, so
							// Write later emits it as srgbClr rather than sysClr.
							if (windowAsWhite && name == "window")
							{
								builder.SetRgb(255, 255, 255);
								return;
							}
							builder.SystemColor = ParseSystemColor(reader, name, defaultToWindowText);
							return;
						}
						// lastClr is accepted without being stored or checked.
						case "lastClr":
							break;
						default:
							((XmlPartReader)reader).CheckAttribute();
							break;
					}
				}));
				return ReadModifiers(builder, reader);
			}

			/// <summary>
			/// Two names map to each of the four base entries, so bg1 and lt1 read alike and
			/// GetName writes both back as lt1. phClr and any unknown name give None, the
			/// placeholder.
			/// </summary>
			internal static ColorSchemeIndex ParseSchemeColor(string name)
			{
				switch (name)
				{
					case "bg1": case "lt1": return ColorSchemeIndex.Background1;
					case "bg2": case "lt2": return ColorSchemeIndex.Background2;
					case "tx1": case "dk1": return ColorSchemeIndex.Text1;
					case "tx2": case "dk2": return ColorSchemeIndex.Text2;
					case "accent1": return ColorSchemeIndex.Accent1;
					case "accent2": return ColorSchemeIndex.Accent2;
					case "accent3": return ColorSchemeIndex.Accent3;
					case "accent4": return ColorSchemeIndex.Accent4;
					case "accent5": return ColorSchemeIndex.Accent5;
					case "accent6": return ColorSchemeIndex.Accent6;
					case "hlink": return ColorSchemeIndex.Hyperlink;
					case "folHlink": return ColorSchemeIndex.FollowedHyperlink;
					case "phClr": return ColorSchemeIndex.None;
					default: return ColorSchemeIndex.None;
				}
			}

			internal static Builder ReadSchemeColor(sg_셆 reader)
			{
				Builder builder = default(Builder);
				builder.type = ColorType.ThemeColor;
				reader.빏(new SimpleCallback(() =>
				{
					if (reader.CurrentLocalName() == "val")
					{
						builder.SchemeIndex = ParseSchemeColor(reader.GetReader().Value);
						return;
					}
					((XmlPartReader)reader).CheckAttribute();
				}));
				return ReadModifiers(builder, reader);
			}

			internal static PresetColorIndex ParsePresetColor(string name)
			{
				// The dictionary uses the default string comparer, so the lookup is
				// case-sensitive, and an unknown name throws KeyNotFoundException.
				return DrawingColor.presetsByName[name];
			}

			internal static Builder ReadPresetColor(sg_셆 reader)
			{
				Builder builder = default(Builder);
				// If the val attribute is missing, the index stays 0, which is
				// PresetColorIndex.AliceBlue.
				builder.type = ColorType.PresetColor;
				reader.빏(new SimpleCallback(() =>
				{
					if (reader.CurrentLocalName() == "val")
					{
						builder.PresetColor = ParsePresetColor(reader.GetReader().Value);
						return;
					}
					((XmlPartReader)reader).CheckAttribute();
				}));
				return ReadModifiers(builder, reader);
			}
		}
	}

	internal class ColorXml
	{
		/// <summary>
		/// Parses one color element and freezes the resulting builder into a DrawingColor.
		/// </summary>
		internal static DrawingColor Read(sg_셆 reader, bool defaultToWindowText, bool windowAsWhite)
		{
			return Builder.Reader.ReadColor(reader, defaultToWindowText, windowAsWhite).Build();
		}

		internal static void Write(DrawingColor color, XmlPartWriter writer)
		{
			// Empty colors and any unlisted type write nothing. RGB and palette colors share the
			// srgbClr element.
			switch (color.type)
			{
				case ColorType.ScRGB: WriteScRgb(color, writer); break;
				case ColorType.RGB:
				case ColorType.IndexedColor: WriteSrgb(color, writer); break;
				case ColorType.HSL: WriteHsl(color, writer); break;
				case ColorType.SystemColor: WriteSystemColor(color, writer); break;
				case ColorType.ThemeColor: WriteSchemeColor(color, writer); break;
				case ColorType.PresetColor: WritePresetColor(color, writer); break;
			}
		}

		internal static void WriteScRgb(DrawingColor color, XmlPartWriter writer)
		{
			// The scRGB components are written as percentage attributes, followed by the modifier
			// children inside the same element.
			writer.WriteStartElement("a", "scrgbClr");
			writer.WritePercentageAttribute("r", (double)color.Red);
			writer.WritePercentageAttribute("g", (double)color.Green);
			writer.WritePercentageAttribute("b", (double)color.Blue);
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}

		internal static void WriteModifiers(DrawingColor color, XmlPartWriter writer)
		{
			if (color.modifiers != null)
				for (int i = 0; i < color.modifiers.Count; i++)
					ColorModifier.Writer.Write(color.modifiers[i], writer);
		}

		internal static void WriteSrgb(DrawingColor color, XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "srgbClr");
			ColorType t = color.type;
			// RGB components are scaled to bytes and rounded, so 0.5 becomes 128 under
			// Math.Round's ties-to-even rule.
			if (t == ColorType.RGB || t == ColorType.Empty)
			{
				int v = ((int)Math.Round((double)(color.Red * 255f)) << 16) |
					((int)Math.Round((double)(color.Green * 255f)) << 8) |
					(int)Math.Round((double)(color.Blue * 255f));
				writer.WriteHexAttribute("val", v);
			}
			else
			{
				// Palette colors write their resolved opaque RGB as val. The palette index goes
				// under the a14 prefix, which the mc Ignorable attribute names, and ReadSrgb
				// prefers that index when present.
				int legacy = color.Index;
				Color c = color.GetOpaqueColor(writer.GetPackageWriter().뼶());
				int v = (c.R << 16) | (c.G << 8) | c.B;
				writer.WriteHexAttribute("val", v);
				writer.WriteAttribute("mc", "Ignorable", sg_섄.뿱, "a14");
				writer.WriteIntAttribute("a14", "legacySpreadsheetColorIndex", sg_섄.뿐, legacy);
			}
			
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}

		internal static void WriteHsl(DrawingColor color, XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "hslClr");
			// Hue is stored in turns and written in degrees, the inverse of the 1/360 scaling in
			// ReadHsl.
			writer.WriteAngleAttribute("hue", color.Hue * 360d);
			writer.WritePercentageAttribute("sat", (double)color.Saturation);
			writer.WritePercentageAttribute("lum", (double)color.Luminance);
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}

		internal static void WriteSystemColor(DrawingColor color, XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "sysClr");
			writer.WriteAttribute("val", GetName(color.SystemColor));
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only WindowText gets its own name. Every other system index is written as window.
		/// </summary>
		internal static string GetName(SystemColorIndex systemColor)
		{
			switch (systemColor)
			{
				case SystemColorIndex.WindowText: return "windowText";
				default: return "window";
			}
		}

		/// <summary>
		/// Background and text entries are written with lt and dk names. None and any unknown value
		/// are written as phClr, which ParseSchemeColor reads back as None.
		/// </summary>
		internal static string GetName(ColorSchemeIndex themeColor)
		{
			switch (themeColor)
			{
				case ColorSchemeIndex.Background1: return "lt1";
				case ColorSchemeIndex.Background2: return "lt2";
				case ColorSchemeIndex.Text1: return "dk1";
				case ColorSchemeIndex.Text2: return "dk2";
				case ColorSchemeIndex.Accent1: return "accent1";
				case ColorSchemeIndex.Accent2: return "accent2";
				case ColorSchemeIndex.Accent3: return "accent3";
				case ColorSchemeIndex.Accent4: return "accent4";
				case ColorSchemeIndex.Accent5: return "accent5";
				case ColorSchemeIndex.Accent6: return "accent6";
				case ColorSchemeIndex.Hyperlink: return "hlink";
				case ColorSchemeIndex.FollowedHyperlink: return "folHlink";
				case ColorSchemeIndex.None: return "phClr";
				default: return "phClr";
			}
		}

		internal static void WriteSchemeColor(DrawingColor color, XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "schemeClr");
			writer.WriteAttribute("val", GetName(color.SchemeIndex));
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Indexes the static name table by the preset's byte value; Count or anything larger is
		/// outside the table and throws IndexOutOfRangeException.
		/// </summary>
		internal static string GetName(PresetColorIndex presetColor)
		{
			return DrawingColor.presetNames[(byte)presetColor];
		}

		internal static void WritePresetColor(DrawingColor color, XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "prstClr");
			writer.WriteAttribute("val", GetName(color.PresetColor));
			WriteModifiers(color, writer);
			writer.WriteEndElement();
		}
	}

	internal struct ColorModifier
	{
		/// <summary>
		/// A modifier is a type plus one float amount. Being a struct, it is copied whenever it is
		/// read from a list, so changes go back through list[i] assignment, as Builder does.
		/// </summary>
		private ModifierType type;
		private float amount;

		internal bool IsSameAs(ColorModifier other)
		{
			// Exact comparison of type and float amount with no tolerance; MatchesPrefix depends
			// on this.
			return type == other.type && amount == other.amount;
		}

		internal ColorModifier(ModifierType type, float amount)
		{
			this.type = type;
			this.amount = amount;
		}

		internal ColorModifier(ModifierType type)
		{
			this.type = type;
			this.amount = 0f;
		}

		internal ModifierType Type
		{
			get { return type; }
		}

		internal float Amount
		{
			get { return amount; }
			set { this.amount = value; }
		}

		internal void Apply(ref ColorAdjuster adjuster)
		{
			// Maps each modifier type to one ColorAdjuster step. The default branch handles Tint
			// and any value outside the enum.
			switch (type)
			{
				case ModifierType.Alpha: adjuster.SetAlpha(amount); return;
				case ModifierType.AlphaMod: adjuster.MultiplyAlpha(amount); return;
				case ModifierType.AlphaOff: adjuster.OffsetAlpha(amount); return;
				case ModifierType.Blue: adjuster.SetBlue(amount); return;
				case ModifierType.BlueMod: adjuster.MultiplyBlue(amount); return;
				case ModifierType.BlueOff: adjuster.OffsetBlue(amount); return;
				case ModifierType.Comp: adjuster.Complement(); return;
				case ModifierType.Gamma: adjuster.ApplyGamma(); return;
				case ModifierType.Gray: adjuster.Grayscale(); return;
				case ModifierType.Green: adjuster.SetGreen(amount); return;
				case ModifierType.GreenMod: adjuster.MultiplyGreen(amount); return;
				case ModifierType.GreenOff: adjuster.OffsetGreen(amount); return;
				case ModifierType.Hue: adjuster.SetHue(amount); return;
				case ModifierType.HueMod: adjuster.MultiplyHue(amount); return;
				case ModifierType.HueOff: adjuster.OffsetHue(amount); return;
				case ModifierType.Inv: adjuster.Invert(); return;
				case ModifierType.InvGamma: adjuster.ApplyInverseGamma(); return;
				case ModifierType.Lum: adjuster.SetLuminance(amount); return;
				case ModifierType.LumMod: adjuster.MultiplyLuminance(amount); return;
				case ModifierType.LumOff: adjuster.OffsetLuminance(amount); return;
				case ModifierType.Red: adjuster.SetRed(amount); return;
				case ModifierType.RedMod: adjuster.MultiplyRed(amount); return;
				case ModifierType.RedOff: adjuster.OffsetRed(amount); return;
				case ModifierType.Sat: adjuster.SetSaturation(amount); return;
				case ModifierType.SatMod: adjuster.MultiplySaturation(amount); return;
				case ModifierType.SatOff: adjuster.OffsetSaturation(amount); return;
				case ModifierType.Shade: adjuster.ApplyShade(amount); return;
				default: adjuster.ApplyTint(amount); return;
			}
		}

		internal class Writer
		{
			internal static void WriteValue(ColorModifier modifier, XmlPartWriter writer, string name)
			{
				// Writes a child element whose val attribute is the amount written as a
				// percentage.
				writer.WriteStartElement("a", name);
				writer.WritePercentageAttribute("val", (double)modifier.amount);
				writer.WriteEndElement();
			}

			internal static void Write(ColorModifier modifier, XmlPartWriter writer)
			{
				// Element names mirror ReadModifiers. Valueless modifiers write empty elements,
				// and hue is converted back from turns to degrees.
				switch (modifier.type)
				{
					case ModifierType.Alpha: WriteValue(modifier, writer, "alpha"); return;
					case ModifierType.AlphaMod: WriteValue(modifier, writer, "alphaMod"); return;
					case ModifierType.AlphaOff: WriteValue(modifier, writer, "alphaOff"); return;
					case ModifierType.Blue: WriteValue(modifier, writer, "blue"); return;
					case ModifierType.BlueMod: WriteValue(modifier, writer, "blueMod"); return;
					case ModifierType.BlueOff: WriteValue(modifier, writer, "blueOff"); return;
					case ModifierType.Comp: writer.WriteStartElement("a", "comp"); writer.WriteEndElement(); return;
					case ModifierType.Gamma: writer.WriteStartElement("a", "gamma"); writer.WriteEndElement(); return;
					case ModifierType.Gray: writer.WriteStartElement("a", "gray"); writer.WriteEndElement(); return;
					case ModifierType.Green: WriteValue(modifier, writer, "green"); return;
					case ModifierType.GreenMod: WriteValue(modifier, writer, "greenMod"); return;
					case ModifierType.GreenOff: WriteValue(modifier, writer, "greenOff"); return;
					case ModifierType.Hue: writer.WriteStartElement("a", "hue"); writer.WriteAngleAttribute("val", modifier.amount * 360d); writer.WriteEndElement(); return;
					case ModifierType.HueMod: WriteValue(modifier, writer, "hueMod"); return;
					case ModifierType.HueOff: WriteValue(modifier, writer, "hueOff"); return;
					case ModifierType.Inv: writer.WriteStartElement("a", "inv"); writer.WriteEndElement(); return;
					case ModifierType.InvGamma: writer.WriteStartElement("a", "invGamma"); writer.WriteEndElement(); return;
					case ModifierType.Lum: WriteValue(modifier, writer, "lum"); return;
					case ModifierType.LumMod: WriteValue(modifier, writer, "lumMod"); return;
					case ModifierType.LumOff: WriteValue(modifier, writer, "lumOff"); return;
					case ModifierType.Red: WriteValue(modifier, writer, "red"); return;
					case ModifierType.RedMod: WriteValue(modifier, writer, "redMod"); return;
					case ModifierType.RedOff: WriteValue(modifier, writer, "redOff"); return;
					case ModifierType.Sat: WriteValue(modifier, writer, "sat"); return;
					case ModifierType.SatMod: WriteValue(modifier, writer, "satMod"); return;
					case ModifierType.SatOff: WriteValue(modifier, writer, "satOff"); return;
					case ModifierType.Shade: WriteValue(modifier, writer, "shade"); return;
					default: WriteValue(modifier, writer, "tint"); return;
				}
			}
		}

		internal enum ModifierType : int
		{
			/// <summary>
			/// Alpha = X.
			/// </summary>
			Alpha = 0,
			/// <summary>
			/// Alpha = Alpha x X.
			/// </summary>
			AlphaMod = 1,
			/// <summary>
			/// Alpha = Alpha + X.
			/// </summary>
			AlphaOff = 2,
			/// <summary>
			/// Blue = X.
			/// </summary>
			Blue = 3,
			/// <summary>
			/// Blue = Blue x X.
			/// </summary>
			BlueMod = 4,
			/// <summary>
			/// Blue = Blue + X.
			/// </summary>
			BlueOff = 5,
			/// <summary>
			/// Each component = min + max - component.
			/// </summary>
			Comp = 6,
			/// <summary>
			/// Converts linear components to sRGB gamma.
			/// </summary>
			Gamma = 7,
			/// <summary>
			/// Red, Green and Blue set to their weighted gray value.
			/// </summary>
			Gray = 8,
			/// <summary>
			/// Green = X.
			/// </summary>
			Green = 9,
			/// <summary>
			/// Green = Green x X.
			/// </summary>
			GreenMod = 10,
			/// <summary>
			/// Green = Green + X.
			/// </summary>
			GreenOff = 11,
			/// <summary>
			/// Hue = X.
			/// </summary>
			Hue = 12,
			/// <summary>
			/// Hue = Hue x X.
			/// </summary>
			HueMod = 13,
			/// <summary>
			/// Hue = Hue + X.
			/// </summary>
			HueOff = 14,
			/// <summary>
			/// Each component = 1 - component.
			/// </summary>
			Inv = 15,
			/// <summary>
			/// Converts sRGB gamma components to linear.
			/// </summary>
			InvGamma = 16,
			/// <summary>
			/// Lum = X.
			/// </summary>
			Lum = 17,
			/// <summary>
			/// Lum = Lum x X.
			/// </summary>
			LumMod = 18,
			/// <summary>
			/// Lum = Lum + X.
			/// </summary>
			LumOff = 19,
			/// <summary>
			/// Red = X.
			/// </summary>
			Red = 20,
			/// <summary>
			/// Red = Red x X.
			/// </summary>
			RedMod = 21,
			/// <summary>
			/// Red = Red + X.
			/// </summary>
			RedOff = 22,
			/// <summary>
			/// Sat = X.
			/// </summary>
			Sat = 23,
			/// <summary>
			/// Sat = Sat x X.
			/// </summary>
			SatMod = 24,
			/// <summary>
			/// Sat = Sat + X.
			/// </summary>
			SatOff = 25,
			/// <summary>
			/// Darkens the color toward black by X.
			/// </summary>
			Shade = 26,
			/// <summary>
			/// Lightens the color toward white by X.
			/// </summary>
			Tint = 27,
		}
	}

	/// <summary>
	/// Applies color modifiers in RGB or HSL space.
	/// </summary>
	internal struct ColorAdjuster
	{
		/// <summary>
		/// isRgb says whether rgb or hsl currently holds the color, and the other form may be
		/// stale. alpha is kept apart and is never converted between forms.
		/// </summary>
		private bool isRgb;
		private double alpha;
		private sg_쑞 hsl;
		private sg_쑩 rgb;

		/// <summary>
		/// Each Set method starts a new color and resets alpha to 1, so it must run before any
		/// modifier step, as GetColor does.
		/// </summary>
		internal void SetRgb(double red, double green, double blue)
		{
			this.isRgb = true;
			this.rgb.빚(red);
			this.rgb.빏(green);
			this.rgb.비(blue);
			this.alpha = 1d;
		}

		internal void SetHsl(double hue, double saturation, double luminance)
		{
			this.isRgb = false;
			this.hsl.빻(hue);
			this.hsl.빰(saturation);
			this.hsl.빥(luminance);
			this.alpha = 1d;
		}

		internal void SetArgb(int argb)
		{
			this.isRgb = true;
			// The whole ARGB value goes to rgb, but the alpha field is reset to 1 whatever the top
			// byte of argb holds.
			this.rgb.비(argb);
			this.alpha = 1d;
		}

		internal Color ToColor()
		{
			// The result is built from whichever form is current, with the separate alpha passed
			// along.
			if (this.isRgb)
				return this.rgb.븹(this.alpha);
			return this.hsl.빚(this.alpha);
		}

		internal void SetAlpha(double value)
		{
			// Unlike MultiplyAlpha and OffsetAlpha, this does not clamp the value.
			this.alpha = value;
		}

		internal void MultiplyAlpha(double value)
		{
			this.alpha = Multiply(this.alpha, value);
		}

		internal void OffsetAlpha(double value)
		{
			this.alpha = Add(this.alpha, value);
		}

		internal void SetBlue(double value)
		{
			// Channel steps convert to RGB first, so after a hue or luminance step the HSL form is
			// turned back into RGB before the channel changes.
			this.ToRgb();
			this.rgb.비(value);
		}

		internal void MultiplyBlue(double value)
		{
			this.ToRgb();
			this.rgb.비(Multiply(rgb.빏(), value));
		}

		internal void OffsetBlue(double value)
		{
			this.ToRgb();
			this.rgb.비(Add(rgb.빏(), value));
		}

		internal void Complement()
		{
			this.ToRgb();
			// The minimum and maximum start at the first component read and are widened by the
			// other two. For components 0.2, 0.5 and 0.9 their sum is 1.1, the value each result
			// is taken from.
			double min = rgb.빥();
			double max = min;
			double value = rgb.빚();
			if (value < min)
				min = value;
			else if (value > max)
				max = value;
			
			value = rgb.빏();
			if (value < min)
				min = value;
			else if (value > max)
				max = value;

			value = min + max;
			rgb.빚(value - rgb.빥());
			rgb.빏(value - rgb.빚());
			rgb.비(value - rgb.빏());
		}

		internal void ApplyGamma()
		{
			this.ToRgb();
			rgb.빚(ToGammaSpace(rgb.빥()));
			rgb.빏(ToGammaSpace(rgb.빚()));
			rgb.비(ToGammaSpace(rgb.빏()));
		}

		internal void Grayscale()
		{
			this.ToRgb();
			// The weights 0.3, 0.59 and 0.11 add up to 1, so a gray whose three components are
			// equal keeps its value.
			double gray = rgb.빥() * 0.3 + rgb.빚() * 0.59 + rgb.빏() * 0.11;
			rgb.빚(gray);
			rgb.빏(gray);
			rgb.비(gray);
		}

		internal void SetGreen(double value)
		{
			this.ToRgb();
			rgb.빏(value);
		}

		internal void MultiplyGreen(double value)
		{
			this.ToRgb();
			rgb.빏(Multiply(rgb.빚(), value));
		}

		internal void OffsetGreen(double value)
		{
			this.ToRgb();
			rgb.빏(Add(rgb.빚(), value));
		}

		internal void SetHue(double value)
		{
			// Hue steps convert to HSL first, and the hue is a fraction of a turn, as the reader
			// stores it.
			this.ToHsl();
			hsl.빻(value);
		}

		internal void MultiplyHue(double value)
		{
			this.ToHsl();
			hsl.빻(Multiply(hsl.빥(), value));
		}

		internal void OffsetHue(double value)
		{
			// Hue offsets go through Add, so they clamp at 0 and 1 rather than wrapping: 0.9 plus
			// 0.2 ends at 1.
			this.ToHsl();
			hsl.빻(Add(hsl.빥(), value));
		}

		internal void Invert()
		{
			this.ToRgb();
			rgb.빚(InvertComponent(rgb.빥()));
			rgb.빏(InvertComponent(rgb.빚()));
			rgb.비(InvertComponent(rgb.빏()));
		}

		internal void ApplyInverseGamma()
		{
			this.ToRgb();
			rgb.빚(ToLinearSpace(rgb.빥()));
			rgb.빏(ToLinearSpace(rgb.빚()));
			rgb.비(ToLinearSpace(rgb.빏()));
		}

		internal void SetLuminance(double value)
		{
			this.ToHsl();
			hsl.빥(value);
		}

		internal void MultiplyLuminance(double value)
		{
			this.ToHsl();
			hsl.빥(Multiply(hsl.빏(), value));
		}

		internal void OffsetLuminance(double value)
		{
			this.ToHsl();
			hsl.빥(Add(hsl.빏(), value));
		}

		internal void SetRed(double value)
		{
			this.ToRgb();
			rgb.빚(value);
		}

		internal void MultiplyRed(double value)
		{
			this.ToRgb();
			rgb.빚(Multiply(rgb.빥(), value));
		}

		internal void OffsetRed(double value)
		{
			this.ToRgb();
			rgb.빚(Add(rgb.빥(), value));
		}

		internal void SetSaturation(double value)
		{
			this.ToHsl();
			hsl.빰(value);
		}

		internal void MultiplySaturation(double value)
		{
			this.ToHsl();
			hsl.빰(Multiply(hsl.빚(), value));
		}

		internal void OffsetSaturation(double value)
		{
			this.ToHsl();
			hsl.빰(Add(hsl.빚(), value));
		}

		internal void ApplyShade(double value)
		{
			// Shade works in linear light: each component is linearized, scaled by the amount and
			// re-encoded. An amount of 0.5 on a full component gives ToGammaSpace(0.5), about
			// 0.735, rather than 0.5.
			this.ToRgb();
			rgb.빚(ToGammaSpace(ToLinearSpace(rgb.빥()) * value));
			rgb.빏(ToGammaSpace(ToLinearSpace(rgb.빚()) * value));
			rgb.비(ToGammaSpace(ToLinearSpace(rgb.빏()) * value));
		}

		internal void ApplyTint(double value)
		{
			this.ToRgb();
			// Tint blends toward 1 in linear light, as the linear value times the amount plus 1
			// minus the amount. An amount of 0.5 on a zero component gives ToGammaSpace(0.5),
			// about 0.735.
			double amt = 1d - value;
			rgb.빚(ToGammaSpace(ToLinearSpace(rgb.빥()) * value + amt));
			rgb.빏(ToGammaSpace(ToLinearSpace(rgb.빚()) * value + amt));
			rgb.비(ToGammaSpace(ToLinearSpace(rgb.빏()) * value + amt));
		}

		internal static double ToGammaSpace(double value)
		{
			// This is the sRGB encoding curve: linear below 0.0031308 and a 1/2.4 power above it.
			// Linear 0.5 encodes to about 0.735.
			if (value > 0.0031308)
				return 1.055 * Math.Pow(value, 1d / 2.4) - 0.055;
			else
				return value * 12.92;
		}

		internal static double InvertComponent(double value)
		{
			return 1d - value;
		}

		internal static double ToLinearSpace(double value)
		{
			// Inverse of ToGammaSpace, with the break at 0.04045. An encoded 0.5 decodes to about
			// 0.214.
			if (value > 0.04045)
				return Math.Pow((value + 0.055) * (1d / 1.055), 2.4);

			return value * (1d / 12.92);
		}

		internal void ToRgb()
		{
			// Converts only when the wanted form is not current, so a run of RGB steps, or of HSL
			// steps, costs no extra conversion.
			if (!this.isRgb)
			{
				this.rgb = this.hsl.비();
				this.isRgb = true;
			}
		}

		internal void ToHsl()
		{
			if (this.isRgb)
			{
				this.hsl = this.rgb.븹();
				this.isRgb = false;
			}
		}

		private static double Multiply(double value, double factor)
		{
			// Clamps only the upper end, so 0.8 times 1.5 gives 1, while a negative factor can
			// leave a value below 0.
			value *= factor;
			if (value > 1d)
				return 1d;
			return value;
		}

		private static double Add(double value, double offset)
		{
			// Clamps both ends: 0.3 plus -0.5 gives 0, and 0.8 plus 0.5 gives 1.
			value += offset;
			if (value < 0d)
				return 0d;
			if (value > 1d)
				return 1d;
			return value;
		}
	}

	/// <summary>
	/// These values seed GetHashCode. Value 0, HSL, is the type of a default Builder and of a color
	/// made by the parameterless constructor.
	/// </summary>
	internal enum ColorType : byte
	{
		/// <summary>
		/// Hue, saturation and luminance stored in the three components.
		/// </summary>
		HSL = 0,
		/// <summary>
		/// Preset color, the index holds the preset color.
		/// </summary>
		PresetColor = 1,
		/// <summary>
		/// Theme color, the index holds the scheme color or ColorSchemeIndex.None.
		/// </summary>
		ThemeColor = 2,
		/// <summary>
		/// scRGB color, the index remains 0.
		/// </summary>
		ScRGB = 3,
		/// <summary>
		/// RGB color, the index remains 0.
		/// </summary>
		RGB = 4,
		/// <summary>
		/// System color, the index holds the system color.
		/// </summary>
		SystemColor = 5,
		/// <summary>
		/// Palette color, the index holds the palette index.
		/// </summary>
		IndexedColor = 6,
		/// <summary>
		/// No color.
		/// </summary>
		Empty = 7,
	}

	/// <summary>
	/// Only these two system colors are modeled, and the readers map every other system color name
	/// to one of them.
	/// </summary>
	internal enum SystemColorIndex : byte
	{
		Window = 0,
		WindowText = 1,
	}

	internal enum PresetColorIndex : byte
	{
		AliceBlue,
		AntiqueWhite,
		Aqua,
		Aquamarine,
		Azure,
		Beige,
		Bisque,
		Black,
		BlanchedAlmond,
		Blue,
		BlueViolet,
		Brown,
		BurlyWood,
		CadetBlue,
		Chartreuse,
		Chocolate,
		Coral,
		CornflowerBlue,
		Cornsilk,
		Crimson,
		Cyan,
		DeepPink,
		DeepSkyBlue,
		DimGray,
		DarkBlue,
		DarkCyan,
		DarkGoldenrod,
		DarkGray,
		DarkGreen,
		DarkKhaki,
		DarkMagenta,
		DarkOliveGreen,
		DarkOrange,
		DarkOrchid,
		DarkRed,
		DarkSalmon,
		DarkSeaGreen,
		DarkSlateBlue,
		DarkSlateGray,
		DarkTurquoise,
		DarkViolet,
		DodgerBlue,
		Firebrick,
		FloralWhite,
		ForestGreen,
		Fuchsia,
		Gainsboro,
		GhostWhite,
		Gold,
		Goldenrod,
		Gray,
		Green,
		GreenYellow,
		Honeydew,
		HotPink,
		IndianRed,
		Indigo,
		Ivory,
		Khaki,
		Lavender,
		LavenderBlush,
		LawnGreen,
		LemonChiffon,
		Lime,
		LimeGreen,
		Linen,
		LightBlue,
		LightCoral,
		LightCyan,
		LightGoldenrodYellow,
		LightGray,
		LightGreen,
		LightPink,
		LightSalmon,
		LightSeaGreen,
		LightSkyBlue,
		LightSlateGray,
		LightSteelBlue,
		LightYellow,
		Magenta,
		Maroon,
		MediumAquamarine,
		MediumBlue,
		MediumOrchid,
		MediumPurple,
		MediumSeaGreen,
		MediumSlateBlue,
		MediumSpringGreen,
		MediumTurquoise,
		MediumVioletRed,
		MidnightBlue,
		MintCream,
		MistyRose,
		Moccasin,
		NavajoWhite,
		Navy,
		OldLace,
		Olive,
		OliveDrab,
		Orange,
		OrangeRed,
		Orchid,
		PaleGoldenrod,
		PaleGreen,
		PaleTurquoise,
		PaleVioletRed,
		PapayaWhip,
		PeachPuff,
		Peru,
		Pink,
		Plum,
		PowderBlue,
		Purple,
		Red,
		RosyBrown,
		RoyalBlue,
		SaddleBrown,
		Salmon,
		SandyBrown,
		SeaGreen,
		SeaShell,
		Sienna,
		Silver,
		SkyBlue,
		SlateBlue,
		SlateGray,
		Snow,
		SpringGreen,
		SteelBlue,
		Tan,
		Teal,
		Thistle,
		Tomato,
		Turquoise,
		Violet,
		Wheat,
		White,
		WhiteSmoke,
		Yellow,
		YellowGreen,
		/// <summary>
		/// Count is 140, the size of the preset arrays. Adding a member needs a matching AddPreset
		/// call and larger arrays.
		/// </summary>
		Count,
	}
}
