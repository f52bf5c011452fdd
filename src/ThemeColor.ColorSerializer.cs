/*
 * Connects ThemeColor to DrawingML XML and defines the transform type that colors carry. ReadColor
 * parses through ColorBuilder.ColorParser and builds an immutable ThemeColor. Write does the
 * reverse: it picks an element by color kind, writes that kind's attributes, then writes each
 * modifier as a child element in list order. ColorTransform pairs a TransformKind with a float
 * value. Its Apply method forwards to the matching ColorAccumulator method when a color is
 * resolved, and TransformXmlWriter maps each kind back to its element name.
 */
using System;

internal partial class ThemeColor
{
    internal class ColorSerializer
    {
        internal static ThemeColor ReadColor(StyleElementReader reader, bool unknownAsWindowText, bool windowAsWhite)
        {
            // Parsing produces a mutable builder, and Build copies it into an immutable
            // ThemeColor.
            return ColorBuilder.ColorParser.ReadColor(reader, unknownAsWindowText, windowAsWhite).Build();
        }

        internal static void Write(ThemeColor color, XmlPartWriter writer)
        {
            // Rgb and Indexed share the srgbClr element. Empty and any unlisted kind write
            // nothing.
            switch (color._kind)
            {
                case ColorKind.ScRgb: WriteScRgb(color, writer); return;
                case ColorKind.Rgb:
                case ColorKind.Indexed: WriteSrgb(color, writer); return;
                case ColorKind.Hsl: WriteHsl(color, writer); return;
                case ColorKind.SystemColor: WriteSystemColor(color, writer); return;
                case ColorKind.Scheme: WriteSchemeColor(color, writer); return;
                case ColorKind.Preset: WritePresetColor(color, writer); return;
                default: return;
            }
        }

        /// <summary>
        /// Components are written as percentages, the same scale ReadScRgb reads back.
        /// </summary>
        internal static void WriteScRgb(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "scrgbClr");
            writer.WritePercentageAttribute("r", (double)color.Red);
            writer.WritePercentageAttribute("g", (double)color.Green);
            writer.WritePercentageAttribute("b", (double)color.Blue);
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }

        // Serializes the modifier collection of a color inside its tag.
        internal static void WriteTransforms(ThemeColor color, XmlPartWriter writer)
        {
            // Written in list order, so reading the file back rebuilds the same transform
            // sequence.
            if (color._modifiers != null)
                for (int i = 0; i < color._modifiers.Count; i++)
                    ColorTransform.TransformXmlWriter.Write(color._modifiers[i], writer);
        }

        internal static void WriteSrgb(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "srgbClr");
            ColorKind type = color._kind;
            // Components in 0..1 are scaled to 0..255 and rounded. For example (1, 0.5, 0) gives
            // 255, 128 (127.5 rounds to even) and 0, written as FF8000.
            if (type == ColorKind.Rgb || type == ColorKind.Empty)
            {
                int rgb = (int)Math.Round((double)(color.Red * 255f)) << 16 |
                          (int)Math.Round((double)(color.Green * 255f)) << 8 |
                          (int)Math.Round((double)(color.Blue * 255f));
                writer.WriteHexAttribute("val", rgb);
            }
            else // legacy indexed colors
            {
                // Indexed colors write the resolved palette color as val for readers that ignore
                // the extension. The legacy index goes in an a14 attribute declared ignorable
                // through mc:Ignorable, and ReadSrgb prefers that index when reading the file
                // back.
                int legacyIndex = color.IndexValue;
                // Resolving needs the workbook's palette, which is reached through the package
                // writer.
                SpreadsheetGear.Color fixedColor = color.GetOpaqueColor(writer.GetPackageWriter().Workbook);
                int fixedRgb = fixedColor.R << 16 | fixedColor.G << 8 | fixedColor.B;
                writer.WriteHexAttribute("val", fixedRgb);
                writer.WriteAttribute("mc", "Ignorable", OpenXmlPackage.MarkupCompatibilityNamespace, "a14");
                writer.WriteIntAttribute("a14", "legacySpreadsheetColorIndex", OpenXmlPackage.A14Namespace, legacyIndex);
            }
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }

        internal static void WriteHsl(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "hslClr");
            // Hue is stored as a fraction of a turn and written as degrees, so 0.25 is written as
            // 90.
            writer.WriteAngleAttribute("hue", color.Hue * 360d);
            writer.WritePercentageAttribute("sat", (double)color.Saturation);
            writer.WritePercentageAttribute("lum", (double)color.Luminance);
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }

        internal static void WriteSystemColor(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "sysClr");
            writer.WriteAttribute("val", SystemColorName(color.SystemColorValue));
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Any system color other than the two known kinds is written as window.
        /// </summary>
        internal static string SystemColorName(SystemColorKind systemColor)
        {
            switch (systemColor)
            {
                case SystemColorKind.Window: return "window";
                case SystemColorKind.WindowText: return "windowText";
            }
            return "window";
        }

        /// <summary>
        /// Writes the light/dark names, which ParseSchemeColor maps back to the same indexes. None
        /// and any unknown index become phClr, the placeholder that reads back as None.
        /// </summary>
        internal static string SchemeColorName(SpreadsheetGear.Themes.ColorSchemeIndex colorSchemeIndex)
        {
            switch (colorSchemeIndex)
            {
                case SpreadsheetGear.Themes.ColorSchemeIndex.Background1: return "lt1";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Background2: return "lt2";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Text1: return "dk1";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Text2: return "dk2";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent1: return "accent1";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent2: return "accent2";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent3: return "accent3";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent4: return "accent4";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent5: return "accent5";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Accent6: return "accent6";
                case SpreadsheetGear.Themes.ColorSchemeIndex.Hyperlink: return "hlink";
                case SpreadsheetGear.Themes.ColorSchemeIndex.FollowedHyperlink: return "folHlink";
                case SpreadsheetGear.Themes.ColorSchemeIndex.None: return "phClr";
                default: return "phClr";
            }
        }

        internal static void WriteSchemeColor(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "schemeClr");
            writer.WriteAttribute("val", SchemeColorName(color.SchemeIndex));
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }

        internal static string PresetColorName(PresetColor color)
        {
            // The array is indexed by the preset's byte value, filled by the ThemeColor static
            // constructor.
            return _presetNames[(byte)color];
        }
        internal static void WritePresetColor(ThemeColor color, XmlPartWriter writer)
        {
            writer.WriteStartElement("a", "prstClr");
            writer.WriteAttribute("val", PresetColorName(color.PresetColorValue));
            WriteTransforms(color, writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A single color transform: its kind plus one float. Kinds without a value store 0.
    /// </summary>
    internal struct ColorTransform
    {
        private TransformKind _kind;
        private float _value;

        #region Comparison testing
        /// <summary>
        /// Exact float equality on both fields. IsShadeOrTintOf uses it to match shared modifier
        /// prefixes.
        /// </summary>
        internal bool IsSameAs(ColorTransform other)
        {
            return _kind == other._kind && _value == other._value;
        }

        internal ColorTransform(TransformKind type, float value)
        {
            _kind = type;
            _value = value;
        }
        internal ColorTransform(TransformKind type)
        {
            _kind = type;
            _value = 0f;
        }

        internal TransformKind Kind { get { return _kind; } }
        #endregion
        #region Helpers
        internal float Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Maps each kind to one accumulator method. The default branch handles Tint, the last kind
        /// of the enum.
        /// </summary>
        internal void Apply(ref ColorAccumulator colorData)
        {
            switch (_kind)
            {
                case TransformKind.Alpha: colorData.SetAlpha(_value); return;
                case TransformKind.AlphaMod: colorData.MultiplyAlpha(_value); return;
                case TransformKind.AlphaOff: colorData.OffsetAlpha(_value); return;
                case TransformKind.Blue: colorData.SetBlue(_value); return;
                case TransformKind.BlueMod: colorData.MultiplyBlue(_value); return;
                case TransformKind.BlueOff: colorData.OffsetBlue(_value); return;
                case TransformKind.Comp: colorData.Complement(); return;
                case TransformKind.Gamma: colorData.ApplyGamma(); return;
                case TransformKind.Gray: colorData.ToGray(); return;
                case TransformKind.Green: colorData.SetGreen(_value); return;
                case TransformKind.GreenMod: colorData.MultiplyGreen(_value); return;
                case TransformKind.GreenOff: colorData.OffsetGreen(_value); return;
                case TransformKind.Hue: colorData.SetHue(_value); return;
                case TransformKind.HueMod: colorData.MultiplyHue(_value); return;
                case TransformKind.HueOff: colorData.OffsetHue(_value); return;
                case TransformKind.Inv: colorData.Invert(); return;
                case TransformKind.InvGamma: colorData.ApplyInverseGamma(); return;
                case TransformKind.Lum: colorData.SetLuminance(_value); return;
                case TransformKind.LumMod: colorData.MultiplyLuminance(_value); return;
                case TransformKind.LumOff: colorData.OffsetLuminance(_value); return;
                case TransformKind.Red: colorData.SetRed(_value); return;
                case TransformKind.RedMod: colorData.MultiplyRed(_value); return;
                case TransformKind.RedOff: colorData.OffsetRed(_value); return;
                // Saturation, shade and tint values are widened to double before the call.
                case TransformKind.Sat: colorData.SetSaturation((double)_value); return;
                case TransformKind.SatMod: colorData.MultiplySaturation((double)_value); return;
                case TransformKind.SatOff: colorData.OffsetSaturation((double)_value); return;
                case TransformKind.Shade: colorData.Shade((double)_value); return;
                default: colorData.Tint((double)_value); return;
            }
        }
        #endregion

        internal class TransformXmlWriter
        {
            /// <summary>
            /// Writes a single-attribute element whose val holds the value as a percentage, the
            /// form ColorTransformHandler reads back with ReadPercentageAttribute.
            /// </summary>
            internal static void Write(ColorTransform transform, XmlPartWriter writer, string name)
            {
                writer.WriteStartElement("a", name);
                writer.WritePercentageAttribute("val", (double)transform._value);
                writer.WriteEndElement();
            }

            internal static void Write(ColorTransform transform, XmlPartWriter writer)
            {
                switch (transform._kind)
                {
                    case TransformKind.Alpha: Write(transform, writer, "alpha"); return;
                    case TransformKind.AlphaMod: Write(transform, writer, "alphaMod"); return;
                    case TransformKind.AlphaOff: Write(transform, writer, "alphaOff"); return;
                    case TransformKind.Blue: Write(transform, writer, "blue"); return;
                    case TransformKind.BlueMod: Write(transform, writer, "blueMod"); return;
                    case TransformKind.BlueOff: Write(transform, writer, "blueOff"); return;
                    // Valueless transforms are written as empty elements, matching the reader,
                    // which takes no attribute for them.
                    case TransformKind.Comp: writer.WriteStartElement("a", "comp"); writer.WriteEndElement(); return;
                    case TransformKind.Gamma: writer.WriteStartElement("a", "gamma"); writer.WriteEndElement(); return;
                    case TransformKind.Gray: writer.WriteStartElement("a", "gray"); writer.WriteEndElement(); return;
                    case TransformKind.Green: Write(transform, writer, "green"); return;
                    case TransformKind.GreenMod: Write(transform, writer, "greenMod"); return;
                    case TransformKind.GreenOff: Write(transform, writer, "greenOff"); return;
                    case TransformKind.Hue: writer.WriteStartElement("a", "hue");
                        // Hue is the only transform written as an angle: the stored fraction is
                        // multiplied by 360, reversing the read side.
                        writer.WriteAngleAttribute("val", transform._value * 360d);
                        writer.WriteEndElement(); return;
                    case TransformKind.HueMod: Write(transform, writer, "hueMod"); return;
                    case TransformKind.HueOff: Write(transform, writer, "hueOff"); return;
                    case TransformKind.Inv: writer.WriteStartElement("a", "inv"); writer.WriteEndElement(); return;
                    case TransformKind.InvGamma: writer.WriteStartElement("a", "invGamma"); writer.WriteEndElement(); return;
                    case TransformKind.Lum: Write(transform, writer, "lum"); return;
                    case TransformKind.LumMod: Write(transform, writer, "lumMod"); return;
                    case TransformKind.LumOff: Write(transform, writer, "lumOff"); return;
                    case TransformKind.Red: Write(transform, writer, "red"); return;
                    case TransformKind.RedMod: Write(transform, writer, "redMod"); return;
                    case TransformKind.RedOff: Write(transform, writer, "redOff"); return;
                    case TransformKind.Sat: Write(transform, writer, "sat"); return;
                    case TransformKind.SatMod: Write(transform, writer, "satMod"); return;
                    case TransformKind.SatOff: Write(transform, writer, "satOff"); return;
                    case TransformKind.Shade: Write(transform, writer, "shade"); return;
                    // The default branch writes tint, mirroring Apply's default.
                    default: Write(transform, writer, "tint"); return;
                }
            }
        }

        /// <summary>
        /// The values are used in switch statements only. Apply and TransformXmlWriter both rely on
        /// Tint being reached through their default branches.
        /// </summary>
        internal enum TransformKind : int
        {
            Alpha = 0,
            AlphaMod = 1,
            AlphaOff = 2,
            Blue = 3,
            BlueMod = 4,
            BlueOff = 5,
            Comp = 6,
            Gamma = 7,
            Gray = 8,
            Green = 9,
            GreenMod = 10,
            GreenOff = 11,
            Hue = 12,
            HueMod = 13,
            HueOff = 14,
            Inv = 15,
            InvGamma = 16,
            Lum = 17,
            LumMod = 18,
            LumOff = 19,
            Red = 20,
            RedMod = 21,
            RedOff = 22,
            Sat = 23,
            SatMod = 24,
            SatOff = 25,
            Shade = 26,
            Tint = 27,
        }
    }
}
