/*
 * An immutable theme color: a kind, an overloaded index, three components and an ordered list of
 * transforms. Instances are made through ColorBuilder or the convenience constructors, and any
 * change is made by copying into a builder and rebuilding. GetColor resolves the base color from
 * the workbook palette, the theme, a preset table, a system color or the stored components. It
 * then runs each modifier in list order through a ColorAccumulator. Equality compares components
 * after rounding plus the modifier sequence, and the hash is computed once and cached. A static
 * table maps preset names to enum values and opaque ARGB values.
 */
using System;
using System.Collections.Generic;

internal partial class ThemeColor
{
    /// <summary>
    /// The instance fields are readonly apart from the hash cache, so a built color never changes
    /// its value.
    /// </summary>
    private readonly ColorKind _kind;
    private readonly List<ColorTransform> _modifiers;
    /// <summary>
    /// Holds a scheme index, palette index, preset or system color depending on _kind. The private
    /// properties below give each view.
    /// </summary>
    private readonly short _index;
    private readonly float _component1;
    private readonly float _component2;
    private readonly float _component3;
    /// <summary>
    /// 0 means "not yet computed". GetHashCode always stores a value with the low bit set, so a
    /// computed hash is never 0.
    /// </summary>
    private short _hashCode;
    /// <summary>
    /// These three are indexed by the preset's byte value and filled once by the static
    /// constructor.
    /// </summary>
    private static string[] _presetNames;
    private static int[] _presetArgb;
    private static Dictionary<string, PresetColor> _presetByName;
    internal ThemeColor() { }
    #region Constructors
    /// <summary>
    /// Copies all fields including the cached hash, and gives the copy its own modifier list.
    /// </summary>
    internal ThemeColor(ThemeColor source)
    {
        _kind = source._kind;
        _modifiers = CopyModifiers(source._modifiers);
        _index = source._index;
        _component1 = source._component1;
        _component2 = source._component2;
        _component3 = source._component3;
        _hashCode = source._hashCode;
    }

    private ThemeColor(ColorBuilder data)
    {
        // The out parameters write straight into the readonly fields, which C# allows inside a
        // constructor.
        data.GetValues(out _kind, out _modifiers, out _index,
                       out _component1, out _component2, out _component3);
    }

    internal ThemeColor(SystemColorKind color) : this(new ColorBuilder(color)) { }

    internal ThemeColor(PresetColor color) : this(new ColorBuilder(color)) { }

    internal ThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex color) : this(new ColorBuilder(color)) { }

    internal ThemeColor(SpreadsheetGear.Color color) : this(new ColorBuilder(color)) { }

    /// <summary>
    /// The builder's int path leaves an Rgb color whose channels come from the low 24 bits of
    /// value.
    /// </summary>
    internal ThemeColor(int value) : this(new ColorBuilder(value)) { }

    #endregion

    #region Equality
    /// <summary>
    /// Compares kind and base value only, not modifiers. Callers that need full equality also
    /// compare the modifier sequences, as Equals does.
    /// </summary>
    internal bool ValuesEqual(ThemeColor other)
    {
        if (_kind != other._kind)
            return false;
        switch (_kind)
        {
            case ColorKind.Hsl:
            case ColorKind.Rgb:
                // The three differences are OR-ed, so the result is zero only when every component
                // matches at that scale. Rgb and Hsl are compared at 255 steps, ScRgb at 100000.
                if ((ArrayUtil.RoundedScaleDifference(_component1, other._component1, 255) |
                     ArrayUtil.RoundedScaleDifference(_component2, other._component2, 255) |
                     ArrayUtil.RoundedScaleDifference(_component3, other._component3, 255)) != 0)
                    return false;
                break;
            case ColorKind.ScRgb:
                if ((ArrayUtil.RoundedScaleDifference(_component1, other._component1, 100000) |
                     ArrayUtil.RoundedScaleDifference(_component2, other._component2, 100000) |
                     ArrayUtil.RoundedScaleDifference(_component3, other._component3, 100000)) != 0)
                    return false;
                break;
            case ColorKind.Preset:
            case ColorKind.Scheme:
            case ColorKind.SystemColor:
            case ColorKind.Indexed:
                // For index-based kinds the whole stored index decides equality.
                if (_index != other._index)
                    return false;
                break;
            case ColorKind.Empty:
                break;
            // Kinds outside the enum are never value-equal.
            default:
                return false;
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // Requires the exact runtime type, so a derived type never equals a base instance.
        if (null == obj || GetType() != obj.GetType())
        {
            return false;
        }
        ThemeColor other = (ThemeColor)obj;
        // Modifiers must match in order as well as in content.
        return ValuesEqual(other) && ArrayUtil.SequenceEqual<ColorTransform>(_modifiers, other._modifiers);
    }

    public override int GetHashCode()
    {
        // Computed lazily on first call. The cache lives in a mutable field of an otherwise
        // immutable object.
        if (_hashCode == 0)
        {
            _hashCode = (byte)_kind;
            switch (_kind)
            {
                case ColorKind.Hsl:
                case ColorKind.ScRgb:
                // Component sums are scaled by 100 and truncated to short. For example an Rgb
                // color (1, 0, 0) adds 100 to the kind value 4.
                case ColorKind.Rgb: _hashCode += (short)((_component1 + _component2 + _component3) * 100f); break;
                case ColorKind.Preset:
                case ColorKind.Scheme:
                case ColorKind.SystemColor:
                case ColorKind.Indexed: _hashCode += _index; break;
            }
            // Each modifier adds its value times 100, so the order of modifiers does not affect
            // the hash.
            if (_modifiers != null)
                foreach (ColorTransform modifier in _modifiers)
                    _hashCode += (short)(modifier.Value * 100f);
            _hashCode |= 1; // make sure we don't have zero
        }
        return _hashCode;
    }
    #endregion

    #region Internal helpers

    // A placeholder scheme color takes the parent color, keeping its own modifiers.
    internal ThemeColor ResolvePlaceholder(ThemeColor parentColor)
    {
        // Only a scheme color with index None (read from phClr) acts as a placeholder. A null
        // parent leaves the placeholder unchanged.
        if (null != parentColor && _kind == ColorKind.Scheme &&
            SchemeIndex == SpreadsheetGear.Themes.ColorSchemeIndex.None)
        {
            if (!HasModifiers)
                return parentColor;
            // The parent's modifiers come first and this color's are appended, so they apply after
            // the parent's.
            ColorBuilder builder = ColorBuilder.From(parentColor);
            builder.AddModifiers(_modifiers);
            return builder.Build();
        }
        return this;
    }

    // Returns this color fully opaque.
    internal ThemeColor WithoutTransparency()
    {
        double transparency;
        // A color without an Alpha transform is already opaque and is returned as is.
        if (TryGetTransparency(out transparency))
        {
            ColorBuilder builder = ColorBuilder.From(this);
            // Setting transparency 0 rewrites the Alpha transform to 1 in place rather than
            // removing it.
            builder.Transparency = 0d;
            return builder.Build();
        }
        return this;
    }

    // Applies the transparency of this color to the given color.
    internal ThemeColor ApplyTransparency(ThemeColor color)
    {
        double transparency;
        // Only an explicit Alpha on this color is copied. Without one, the target is returned
        // unchanged.
        if (TryGetTransparency(out transparency))
        {
            ColorBuilder builder = ColorBuilder.From(color);
            builder.Transparency = transparency;
            return builder.Build();
        }
        return color;
    }

    // Return a variation of this color with the new transparency.
    internal ThemeColor WithTransparency(double transparency)
    {
        // A color with no Alpha reports transparency 0, so asking for 0 returns the same instance.
        if (transparency != Transparency)
        {
            ColorBuilder builder = ColorBuilder.From(this);
            builder.Transparency = transparency;
            return builder.Build();
        }
        return this; // unchanged if equal.
    }
    #endregion

    #region Accessors
    /// <summary>
    /// Exposes the internal list itself, not a copy, so callers must not modify it.
    /// </summary>
    internal List<ColorTransform> Modifiers { get { return _modifiers; } }

    internal ColorKind Kind { get { return _kind; } }

    internal SpreadsheetGear.Themes.ColorSchemeIndex ColorSchemeIndex { get { return SchemeIndex; } }

    private static bool TryGetTransparency(List<ColorTransform> modifiers, out double transparency)
    {
        // The first Alpha transform is used. Its absence yields the default alpha 1, which makes
        // transparency 0.
        bool ret = TryGetModifier(modifiers, ColorTransform.TransformKind.Alpha, 1d, out transparency);
        // Alpha 0.7 becomes transparency 0.3.
        transparency = 1d - transparency;
        return ret;
    }
    private static double GetTransparency(List<ColorTransform> modifiers)
    {
        double transparency;
        TryGetTransparency(modifiers, out transparency);
        return transparency;
    }

    // Transparency is one minus the alpha transform.
    internal double Transparency { get { return GetTransparency(_modifiers); } }

    // Returns false if there is no alpha transform.
    internal bool TryGetTransparency(out double transparency)
    {
        return TryGetTransparency(_modifiers, out transparency);
    }

    /// <summary>
    /// Only the first Shade or Tint is read. Shade 0.75 gives -0.25, and Tint 0.75 gives 0.25.
    /// </summary>
    private static double GetTint(List<ColorTransform> modifiers)
    {
        if (modifiers != null)
        {
            for (int i = 0; i < modifiers.Count; i++)
            {
                ColorTransform modifier = modifiers[i];
                ColorTransform.TransformKind type = modifier.Kind;
                if (type == ColorTransform.TransformKind.Shade)
                    return modifier.Value - 1d;
                else if (type == ColorTransform.TransformKind.Tint)
                    return 1d - modifier.Value;
            }
        }
        return 0d;
    }

    // A value between -1.0 and 1.0: negative for a shade, positive for a tint.
    internal double Tint { get { return GetTint(_modifiers); } }

    // Get the setting of a transform based on its type.
    // If the transform doesn't exist, the default value is returned and the result is false.
    private static bool TryGetModifier(List<ColorTransform> transforms, ColorTransform.TransformKind type, double defaultValue, out double value)
    {
        // A linear scan that returns the first transform of the requested kind. A null list gives
        // the default.
        if (transforms != null)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                ColorTransform transform = transforms[i];
                if (transform.Kind == type)
                {
                    value = transform.Value;
                    return true;
                }
            }
        }
        value = defaultValue;
        return false;
    }
    #endregion

    #region Resolving
    /// <summary>
    /// Converts to the workbook's color reference form. Indexed and scheme colors keep their
    /// indirection, and everything else resolves to a fixed opaque color.
    /// </summary>
    internal ColorSpec ToColorRef(Workbook context)
    {
        float tint;
        switch (_kind)
        {
            case ColorKind.Indexed:
                return ColorSpec.FromPaletteIndex(IndexValue);
            case ColorKind.Scheme:
                // A scheme color becomes a theme reference with a scaled tint only when its
                // modifiers are a plain luminance tint. Otherwise the tint is 0.
                if (TryGetLuminanceTint(out tint))
                    return ColorSpec.FromTheme(SchemeIndex, ColorSpec.ScaleTint((double)tint));
                return ColorSpec.FromTheme(SchemeIndex, 0);
            case ColorKind.SystemColor:
                // Window and WindowText map to two fixed ColorSpec values, eeh and eei.
                if (SystemColorValue == SystemColorKind.Window)
                    return ColorSpec.eeh;
                return ColorSpec.eei;
            case ColorKind.Empty:
                return ColorSpec.eeg;
            default:
                // Preset, Hsl, ScRgb and Rgb colors are resolved with all modifiers applied, then
                // made opaque.
                return ColorSpec.FromColor(GetOpaqueColor(context), true);
        }
    }

    // Returns true if the modifiers of a scheme color are a plain luminance tint.
    internal bool TryGetLuminanceTint(out float tint)
    {
        // A scheme color with no modifiers counts as a plain tint of 0.
        tint = 0f;
        if (Kind != ColorKind.Scheme)
            return false;
        if (HasModifiers)
        {
            switch (ModifierCount)
            {
                case 1:
                    {
                        // A single LumMod in 0..1 is a shade: the tint is lumMod - 1, scaled by
                        // 100000, offset by 0.5, truncated and scaled back.
                        if (GetModifierKind(0) != ColorTransform.TransformKind.LumMod)
                            return false;
                        float lumMod = GetModifierValue(0);
                        if (lumMod < 0f || lumMod > 1f)
                            return false;
                        tint = (int)((lumMod - 1f) * 100000f + 0.5) / 100000f;
                        break;
                    }
                case 2:
                    {
                        // A LumMod followed by a LumOff is a tint only when 1 - lumMod matches
                        // lumOff at five decimals. For example LumMod 0.6 and LumOff 0.4 give tint
                        // 0.4. This is the pair AddLuminanceTint writes.
                        if (GetModifierKind(0) != ColorTransform.TransformKind.LumMod || GetModifierKind(1) != ColorTransform.TransformKind.LumOff)
                            return false;
                        float lumMod = GetModifierValue(0);
                        if (lumMod < 0f || lumMod > 1f)
                            return false;
                        float lumOff = GetModifierValue(1);
                        if ((int)((1f - lumMod) * 100000f + 0.5) != (int)(lumOff * 100000f + 0.5))
                            return false;
                        tint = lumOff;
                        break;
                    }
                // Three or more modifiers are never treated as a simple tint.
                default:
                    return false;
            }
        }
        return true;
    }

    internal SpreadsheetGear.Color GetOpaqueColor(Workbook context)
    {
        SpreadsheetGear.Color color = GetColor(context);
        // Empty colors are returned untouched, so their emptiness is kept.
        if (color.A == 255 || _kind == ColorKind.Empty)
            return color;
        // The color is rebuilt from its red, green and blue only, dropping the alpha that
        // transforms produced.
        return SpreadsheetGear.Color.FromArgb(color.R, color.G, color.B);
    }

    internal SpreadsheetGear.Color GetColor(Workbook context)
    {
        return GetColor(context, null);
    }

    /// <summary>
    /// The placeholder is the color substituted for a scheme color with index None. Resolving it
    /// passes null, so substitution goes only one level deep.
    /// </summary>
    internal SpreadsheetGear.Color GetColor(Workbook context, ThemeColor placeholder)
    {
        ColorAccumulator accumulator = default(ColorAccumulator);
        // Without modifiers each branch returns its base color directly and the accumulator is
        // never used.
        bool hasModifiers = HasModifiers;
        switch (_kind)
        {
            case ColorKind.Hsl:
                accumulator.SetHsl(Hue, Saturation, Luminance);
                break;
            case ColorKind.Indexed:
                {
                    // Indexed colors resolve through the workbook palette, so the result follows
                    // palette changes.
                    SpreadsheetGear.Color indexed = context.GetPaletteColor(IndexValue);
                    if (!hasModifiers)
                        return indexed;
                    accumulator.SetArgb(indexed.ToArgb());
                    break;
                }
            case ColorKind.Preset:
                // Presets use the opaque ARGB value stored by AddPreset.
                if (!hasModifiers)
                    return SpreadsheetGear.Color.FromArgb(_presetArgb[(byte)PresetColorValue]);
                accumulator.SetArgb(_presetArgb[(byte)PresetColorValue]);
                break;
            case ColorKind.ScRgb:
            case ColorKind.Rgb:
                // Components are scaled to 0..255 and rounded; 0.5 gives 127.5, which rounds to
                // 128.
                if (!hasModifiers)
                    return SpreadsheetGear.Color.FromArgb((int)Math.Round(Red * 255d), (int)Math.Round(Green * 255d), (int)Math.Round(Blue * 255d));
                accumulator.SetRgb(Red, Green, Blue);
                break;
            case ColorKind.Scheme:
                {
                    SpreadsheetGear.Color schemeColor;
                    // A placeholder without a substitute resolves to the empty color, even when
                    // modifiers are present.
                    if (SchemeIndex == SpreadsheetGear.Themes.ColorSchemeIndex.None)
                    {
                        if (placeholder == null)
                            return SpreadsheetGear.Colors.Empty;
                        schemeColor = placeholder.GetColor(context, null);
                    }
                    else
                    {
                        // Normal scheme colors read the RGB of that slot from the workbook's
                        // current theme.
                        schemeColor = context.GetThemeInternal().GetColor(SchemeIndex).RGB;
                    }
                    if (!hasModifiers)
                        return schemeColor;
                    accumulator.SetArgb(schemeColor.ToArgb());
                    break;
                }
            case ColorKind.Empty:
                return SpreadsheetGear.Colors.Empty;
            // Every kind not handled above is treated as a system color, and anything other than
            // Window resolves as WindowText.
            default:
                if (SystemColorValue == SystemColorKind.Window)
                {
                    if (!hasModifiers)
                        return SpreadsheetGear.SystemColors.Window;
                    accumulator.SetArgb(SpreadsheetGear.SystemColors.Window.ToArgb());
                }
                else
                {
                    if (!hasModifiers)
                        return SpreadsheetGear.SystemColors.WindowText;
                    accumulator.SetArgb(SpreadsheetGear.SystemColors.WindowText.ToArgb());
                }
                break;
        }
        if (hasModifiers)
        {
            // Modifiers run in list order, so later transforms act on the results of earlier ones.
            for (int i = 0; i < _modifiers.Count; i++)
                _modifiers[i].Apply(ref accumulator);
        }
        return accumulator.ToColor();
    }

    internal int GetColorIndex(Workbook context)
    {
        if (_kind == ColorKind.Indexed)
            return IndexValue;
        // Non-indexed colors are resolved fully, then matched to the closest palette entry.
        return context.GetNearestPaletteIndex(GetColor(context));
    }
    #endregion

    #region Modifier access
    internal bool HasModifiers { get { return _modifiers != null && _modifiers.Count != 0; } }

    internal int ModifierCount { get { return _modifiers == null ? 0 : _modifiers.Count; } }

    internal ColorTransform.TransformKind GetModifierKind(int index) { return _modifiers[index].Kind; }

    internal float GetModifierValue(int index) { return _modifiers[index].Value; }

    // True if this RGB color is the other color with one more shade or tint.
    internal bool IsShadeOrTintOf(ThemeColor other)
    {
        // This color must be Rgb with the same base value. It must also have at least as many
        // modifiers as other, and other's modifiers must form an exact prefix of its own.
        if (_kind != ColorKind.Rgb || !ValuesEqual(other) || ModifierCount < other.ModifierCount)
            return false;
        for (int i = 0; i < other.ModifierCount; i++)
            if (!_modifiers[i].IsSameAs(other._modifiers[i]))
                return false;
        // Identical modifier lists count as a match, with no extra shade or tint required.
        if (ModifierCount == other.ModifierCount)
            return true;
        bool found = false;
        // The extra modifiers may include any number of Gamma and InvGamma, and exactly one Shade
        // or Tint. For example other [Alpha 0.5] against this [Alpha 0.5, InvGamma, Shade 0.8,
        // Gamma] returns true.
        for (int i = other.ModifierCount; i < ModifierCount; i++)
        {
            ColorTransform.TransformKind type = _modifiers[i].Kind;
            switch (type)
            {
                case ColorTransform.TransformKind.Gamma:
                case ColorTransform.TransformKind.InvGamma:
                    continue;
                case ColorTransform.TransformKind.Shade:
                case ColorTransform.TransformKind.Tint:
                    // A second shade or tint among the extras fails the match.
                    if (found)
                        return false;
                    found = true;
                    break;
                default:
                    return false;
            }
        }
        // Extras made only of gamma transforms give false, because no shade or tint was found.
        return found;
    }

    private SpreadsheetGear.Themes.ColorSchemeIndex SchemeIndex { get { return (SpreadsheetGear.Themes.ColorSchemeIndex)_index; } }

    internal int IndexValue { get { return _index; } }

    private PresetColor PresetColorValue { get { return (PresetColor)(byte)_index; } }

    private SystemColorKind SystemColorValue { get { return (SystemColorKind)(byte)_index; } }

    private float Red { get { return _component1; } }

    private float Green { get { return _component2; } }

    private float Blue { get { return _component3; } }

    private float Hue { get { return _component1; } }

    private float Saturation { get { return _component2; } }

    private float Luminance { get { return _component3; } }
    #endregion

    #region Preset colors
    /// <summary>
    /// Fills all three tables at the enum's byte index, so the name, the ARGB value and the reverse
    /// lookup stay aligned.
    /// </summary>
    private static void AddPreset(string name, int r, int g, int b, PresetColor presetColor)
    {
        _presetNames[(byte)presetColor] = name;
        // OR-ing in -16777216 sets the top byte to 0xFF, so every preset is stored opaque.
        _presetArgb[(byte)presetColor] = -16777216 | r << 16 | g << 8 | b;
        _presetByName[name] = presetColor;
    }

    static ThemeColor()
    {
        // The array sizes match PresetColor.Count. Aqua and cyan, and fuchsia and magenta, are
        // separate entries with identical ARGB values.
        _presetNames = new string[140];
        _presetArgb = new int[140];
        _presetByName = new Dictionary<string, PresetColor>(140);
        AddPreset("aliceBlue", 240, 248, 255, PresetColor.AliceBlue);
        AddPreset("antiqueWhite", 250, 235, 215, PresetColor.AntiqueWhite);
        AddPreset("aqua", 0, 255, 255, PresetColor.Aqua);
        AddPreset("aquamarine", 127, 255, 212, PresetColor.Aquamarine);
        AddPreset("azure", 240, 255, 255, PresetColor.Azure);
        AddPreset("beige", 245, 245, 220, PresetColor.Beige);
        AddPreset("bisque", 255, 228, 196, PresetColor.Bisque);
        AddPreset("black", 0, 0, 0, PresetColor.Black);
        AddPreset("blanchedAlmond", 255, 235, 205, PresetColor.BlanchedAlmond);
        AddPreset("blue", 0, 0, 255, PresetColor.Blue);
        AddPreset("blueViolet", 138, 43, 226, PresetColor.BlueViolet);
        AddPreset("brown", 165, 42, 42, PresetColor.Brown);
        AddPreset("burlyWood", 222, 184, 135, PresetColor.BurlyWood);
        AddPreset("cadetBlue", 95, 158, 160, PresetColor.CadetBlue);
        AddPreset("chartreuse", 127, 255, 0, PresetColor.Chartreuse);
        AddPreset("chocolate", 210, 105, 30, PresetColor.Chocolate);
        AddPreset("coral", 255, 127, 80, PresetColor.Coral);
        AddPreset("cornflowerBlue", 100, 149, 237, PresetColor.CornflowerBlue);
        AddPreset("cornsilk", 255, 248, 220, PresetColor.Cornsilk);
        AddPreset("crimson", 220, 20, 60, PresetColor.Crimson);
        AddPreset("cyan", 0, 255, 255, PresetColor.Cyan);
        AddPreset("deepPink", 255, 20, 147, PresetColor.DeepPink);
        AddPreset("deepSkyBlue", 0, 191, 255, PresetColor.DeepSkyBlue);
        AddPreset("dimGray", 105, 105, 105, PresetColor.DimGray);
        AddPreset("dkBlue", 0, 0, 139, PresetColor.DarkBlue);
        AddPreset("dkCyan", 0, 139, 139, PresetColor.DarkCyan);
        AddPreset("dkGoldenrod", 184, 134, 11, PresetColor.DarkGoldenrod);
        AddPreset("dkGray", 169, 169, 169, PresetColor.DarkGray);
        AddPreset("dkGreen", 0, 100, 0, PresetColor.DarkGreen);
        AddPreset("dkKhaki", 189, 183, 107, PresetColor.DarkKhaki);
        AddPreset("dkMagenta", 139, 0, 139, PresetColor.DarkMagenta);
        AddPreset("dkOliveGreen", 85, 107, 47, PresetColor.DarkOliveGreen);
        AddPreset("dkOrange", 255, 140, 0, PresetColor.DarkOrange);
        AddPreset("dkOrchid", 153, 50, 204, PresetColor.DarkOrchid);
        AddPreset("dkRed", 139, 0, 0, PresetColor.DarkRed);
        AddPreset("dkSalmon", 233, 150, 122, PresetColor.DarkSalmon);
        AddPreset("dkSeaGreen", 143, 188, 139, PresetColor.DarkSeaGreen);
        AddPreset("dkSlateBlue", 72, 61, 139, PresetColor.DarkSlateBlue);
        AddPreset("dkSlateGray", 47, 79, 79, PresetColor.DarkSlateGray);
        AddPreset("dkTurquoise", 0, 206, 209, PresetColor.DarkTurquoise);
        AddPreset("dkViolet", 148, 0, 211, PresetColor.DarkViolet);
        AddPreset("dodgerBlue", 30, 144, 255, PresetColor.DodgerBlue);
        AddPreset("firebrick", 178, 34, 34, PresetColor.Firebrick);
        AddPreset("floralWhite", 255, 250, 240, PresetColor.FloralWhite);
        AddPreset("forestGreen", 34, 139, 34, PresetColor.ForestGreen);
        AddPreset("fuchsia", 255, 0, 255, PresetColor.Fuchsia);
        AddPreset("gainsboro", 220, 220, 220, PresetColor.Gainsboro);
        AddPreset("ghostWhite", 248, 248, 255, PresetColor.GhostWhite);
        AddPreset("gold", 255, 215, 0, PresetColor.Gold);
        AddPreset("goldenrod", 218, 165, 32, PresetColor.Goldenrod);
        AddPreset("gray", 128, 128, 128, PresetColor.Gray);
        AddPreset("green", 0, 128, 0, PresetColor.Green);
        AddPreset("greenYellow", 173, 255, 47, PresetColor.GreenYellow);
        AddPreset("honeydew", 240, 255, 240, PresetColor.Honeydew);
        AddPreset("hotPink", 255, 105, 180, PresetColor.HotPink);
        AddPreset("indianRed", 205, 92, 92, PresetColor.IndianRed);
        AddPreset("indigo", 75, 0, 130, PresetColor.Indigo);
        AddPreset("ivory", 255, 255, 240, PresetColor.Ivory);
        AddPreset("khaki", 240, 230, 140, PresetColor.Khaki);
        AddPreset("lavender", 230, 230, 250, PresetColor.Lavender);
        AddPreset("lavenderBlush", 255, 240, 245, PresetColor.LavenderBlush);
        AddPreset("lawnGreen", 124, 252, 0, PresetColor.LawnGreen);
        AddPreset("lemonChiffon", 255, 250, 205, PresetColor.LemonChiffon);
        AddPreset("lime", 0, 255, 0, PresetColor.Lime);
        AddPreset("limeGreen", 50, 205, 50, PresetColor.LimeGreen);
        AddPreset("linen", 250, 240, 230, PresetColor.Linen);
        AddPreset("ltBlue", 173, 216, 230, PresetColor.LightBlue);
        AddPreset("ltCoral", 240, 128, 128, PresetColor.LightCoral);
        AddPreset("ltCyan", 224, 255, 255, PresetColor.LightCyan);
        AddPreset("ltGoldenrodYellow", 250, 250, 210, PresetColor.LightGoldenrodYellow);
        AddPreset("ltGray", 211, 211, 211, PresetColor.LightGray);
        AddPreset("ltGreen", 144, 238, 144, PresetColor.LightGreen);
        AddPreset("ltPink", 255, 182, 193, PresetColor.LightPink);
        AddPreset("ltSalmon", 255, 160, 122, PresetColor.LightSalmon);
        AddPreset("ltSeaGreen", 32, 178, 170, PresetColor.LightSeaGreen);
        AddPreset("ltSkyBlue", 135, 206, 250, PresetColor.LightSkyBlue);
        AddPreset("ltSlateGray", 119, 136, 153, PresetColor.LightSlateGray);
        AddPreset("ltSteelBlue", 176, 196, 222, PresetColor.LightSteelBlue);
        AddPreset("ltYellow", 255, 255, 224, PresetColor.LightYellow);
        AddPreset("magenta", 255, 0, 255, PresetColor.Magenta);
        AddPreset("maroon", 128, 0, 0, PresetColor.Maroon);
        AddPreset("medAquamarine", 102, 205, 170, PresetColor.MediumAquamarine);
        AddPreset("medBlue", 0, 0, 205, PresetColor.MediumBlue);
        AddPreset("medOrchid", 186, 85, 211, PresetColor.MediumOrchid);
        AddPreset("medPurple", 147, 112, 219, PresetColor.MediumPurple);
        AddPreset("medSeaGreen", 60, 179, 113, PresetColor.MediumSeaGreen);
        AddPreset("medSlateBlue", 123, 104, 238, PresetColor.MediumSlateBlue);
        AddPreset("medSpringGreen", 0, 250, 154, PresetColor.MediumSpringGreen);
        AddPreset("medTurquoise", 72, 209, 204, PresetColor.MediumTurquoise);
        AddPreset("medVioletRed", 199, 21, 133, PresetColor.MediumVioletRed);
        AddPreset("midnightBlue", 25, 25, 112, PresetColor.MidnightBlue);
        AddPreset("mintCream", 245, 255, 250, PresetColor.MintCream);
        AddPreset("mistyRose", 255, 228, 225, PresetColor.MistyRose);
        AddPreset("moccasin", 255, 228, 181, PresetColor.Moccasin);
        AddPreset("navajoWhite", 255, 222, 173, PresetColor.NavajoWhite);
        AddPreset("navy", 0, 0, 128, PresetColor.Navy);
        AddPreset("oldLace", 253, 245, 230, PresetColor.OldLace);
        AddPreset("olive", 128, 128, 0, PresetColor.Olive);
        AddPreset("oliveDrab", 107, 142, 35, PresetColor.OliveDrab);
        AddPreset("orange", 255, 165, 0, PresetColor.Orange);
        AddPreset("orangeRed", 255, 69, 0, PresetColor.OrangeRed);
        AddPreset("orchid", 218, 112, 214, PresetColor.Orchid);
        AddPreset("paleGoldenrod", 238, 232, 170, PresetColor.PaleGoldenrod);
        AddPreset("paleGreen", 152, 251, 152, PresetColor.PaleGreen);
        AddPreset("paleTurquoise", 175, 238, 238, PresetColor.PaleTurquoise);
        AddPreset("paleVioletRed", 219, 112, 147, PresetColor.PaleVioletRed);
        AddPreset("papayaWhip", 255, 239, 213, PresetColor.PapayaWhip);
        AddPreset("peachPuff", 255, 218, 185, PresetColor.PeachPuff);
        AddPreset("peru", 205, 133, 63, PresetColor.Peru);
        AddPreset("pink", 255, 192, 203, PresetColor.Pink);
        AddPreset("plum", 221, 160, 221, PresetColor.Plum);
        AddPreset("powderBlue", 176, 224, 230, PresetColor.PowderBlue);
        AddPreset("purple", 128, 0, 128, PresetColor.Purple);
        AddPreset("red", 255, 0, 0, PresetColor.Red);
        AddPreset("rosyBrown", 188, 143, 143, PresetColor.RosyBrown);
        AddPreset("royalBlue", 65, 105, 225, PresetColor.RoyalBlue);
        AddPreset("saddleBrown", 139, 69, 19, PresetColor.SaddleBrown);
        AddPreset("salmon", 250, 128, 114, PresetColor.Salmon);
        AddPreset("sandyBrown", 244, 164, 96, PresetColor.SandyBrown);
        AddPreset("seaGreen", 46, 139, 87, PresetColor.SeaGreen);
        AddPreset("seaShell", 255, 245, 238, PresetColor.SeaShell);
        AddPreset("sienna", 160, 82, 45, PresetColor.Sienna);
        AddPreset("silver", 192, 192, 192, PresetColor.Silver);
        AddPreset("skyBlue", 135, 206, 235, PresetColor.SkyBlue);
        AddPreset("slateBlue", 106, 90, 205, PresetColor.SlateBlue);
        AddPreset("slateGray", 112, 128, 144, PresetColor.SlateGray);
        AddPreset("snow", 255, 250, 250, PresetColor.Snow);
        AddPreset("springGreen", 0, 255, 127, PresetColor.SpringGreen);
        AddPreset("steelBlue", 70, 130, 180, PresetColor.SteelBlue);
        AddPreset("tan", 210, 180, 140, PresetColor.Tan);
        AddPreset("teal", 0, 128, 128, PresetColor.Teal);
        AddPreset("thistle", 216, 191, 216, PresetColor.Thistle);
        AddPreset("tomato", 255, 99, 71, PresetColor.Tomato);
        AddPreset("turquoise", 64, 224, 208, PresetColor.Turquoise);
        AddPreset("violet", 238, 130, 238, PresetColor.Violet);
        AddPreset("wheat", 245, 222, 179, PresetColor.Wheat);
        AddPreset("white", 255, 255, 255, PresetColor.White);
        AddPreset("whiteSmoke", 245, 245, 245, PresetColor.WhiteSmoke);
        AddPreset("yellow", 255, 255, 0, PresetColor.Yellow);
        AddPreset("yellowGreen", 154, 205, 50, PresetColor.YellowGreen);
    }
    #endregion

    #region static helpers
    /// <summary>
    /// A null list stays null. Otherwise a new list gets the same entries, and because
    /// ColorTransform is a struct the two lists are fully independent.
    /// </summary>
    private static List<ColorTransform> CopyModifiers(List<ColorTransform> modifiers)
    {
        if (modifiers == null)
            return null;
        List<ColorTransform> ret = new List<ColorTransform>(modifiers.Count);
        ret.AddRange(modifiers);
        return ret;
    }
    #endregion

    #region Enumerations
    /// <summary>
    /// The byte values feed GetHashCode directly. Hsl is 0, so a default ColorBuilder has kind Hsl.
    /// </summary>
    internal enum ColorKind : byte
    {
        Hsl = 0,
        Preset = 1,
        Scheme = 2,
        ScRgb = 3,
        Rgb = 4,
        SystemColor = 5,
        Indexed = 6,
        Empty = 7,
    }

    internal enum SystemColorKind : byte
    {
        Window = 0,
        WindowText = 1,
    }

    /// <summary>
    /// The values double as indexes into the preset tables, so they must stay contiguous from 0 up
    /// to Count.
    /// </summary>
    internal enum PresetColor : byte
    {
        AliceBlue = 0,
        AntiqueWhite = 1,
        Aqua = 2,
        Aquamarine = 3,
        Azure = 4,
        Beige = 5,
        Bisque = 6,
        Black = 7,
        BlanchedAlmond = 8,
        Blue = 9,
        BlueViolet = 10,
        Brown = 11,
        BurlyWood = 12,
        CadetBlue = 13,
        Chartreuse = 14,
        Chocolate = 15,
        Coral = 16,
        CornflowerBlue = 17,
        Cornsilk = 18,
        Crimson = 19,
        Cyan = 20,
        DeepPink = 21,
        DeepSkyBlue = 22,
        DimGray = 23,
        DarkBlue = 24,
        DarkCyan = 25,
        DarkGoldenrod = 26,
        DarkGray = 27,
        DarkGreen = 28,
        DarkKhaki = 29,
        DarkMagenta = 30,
        DarkOliveGreen = 31,
        DarkOrange = 32,
        DarkOrchid = 33,
        DarkRed = 34,
        DarkSalmon = 35,
        DarkSeaGreen = 36,
        DarkSlateBlue = 37,
        DarkSlateGray = 38,
        DarkTurquoise = 39,
        DarkViolet = 40,
        DodgerBlue = 41,
        Firebrick = 42,
        FloralWhite = 43,
        ForestGreen = 44,
        Fuchsia = 45,
        Gainsboro = 46,
        GhostWhite = 47,
        Gold = 48,
        Goldenrod = 49,
        Gray = 50,
        Green = 51,
        GreenYellow = 52,
        Honeydew = 53,
        HotPink = 54,
        IndianRed = 55,
        Indigo = 56,
        Ivory = 57,
        Khaki = 58,
        Lavender = 59,
        LavenderBlush = 60,
        LawnGreen = 61,
        LemonChiffon = 62,
        Lime = 63,
        LimeGreen = 64,
        Linen = 65,
        LightBlue = 66,
        LightCoral = 67,
        LightCyan = 68,
        LightGoldenrodYellow = 69,
        LightGray = 70,
        LightGreen = 71,
        LightPink = 72,
        LightSalmon = 73,
        LightSeaGreen = 74,
        LightSkyBlue = 75,
        LightSlateGray = 76,
        LightSteelBlue = 77,
        LightYellow = 78,
        Magenta = 79,
        Maroon = 80,
        MediumAquamarine = 81,
        MediumBlue = 82,
        MediumOrchid = 83,
        MediumPurple = 84,
        MediumSeaGreen = 85,
        MediumSlateBlue = 86,
        MediumSpringGreen = 87,
        MediumTurquoise = 88,
        MediumVioletRed = 89,
        MidnightBlue = 90,
        MintCream = 91,
        MistyRose = 92,
        Moccasin = 93,
        NavajoWhite = 94,
        Navy = 95,
        OldLace = 96,
        Olive = 97,
        OliveDrab = 98,
        Orange = 99,
        OrangeRed = 100,
        Orchid = 101,
        PaleGoldenrod = 102,
        PaleGreen = 103,
        PaleTurquoise = 104,
        PaleVioletRed = 105,
        PapayaWhip = 106,
        PeachPuff = 107,
        Peru = 108,
        Pink = 109,
        Plum = 110,
        PowderBlue = 111,
        Purple = 112,
        Red = 113,
        RosyBrown = 114,
        RoyalBlue = 115,
        SaddleBrown = 116,
        Salmon = 117,
        SandyBrown = 118,
        SeaGreen = 119,
        SeaShell = 120,
        Sienna = 121,
        Silver = 122,
        SkyBlue = 123,
        SlateBlue = 124,
        SlateGray = 125,
        Snow = 126,
        SpringGreen = 127,
        SteelBlue = 128,
        Tan = 129,
        Teal = 130,
        Thistle = 131,
        Tomato = 132,
        Turquoise = 133,
        Violet = 134,
        Wheat = 135,
        White = 136,
        WhiteSmoke = 137,
        Yellow = 138,
        YellowGreen = 139,
        Count = 140,
    }
    #endregion
}
