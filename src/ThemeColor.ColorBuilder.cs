/*
 * Holds the mutable working copy of a theme color and the DrawingML reader that fills it. A
 * ColorBuilder carries the same fields as ThemeColor: a kind, an overloaded index, three float
 * components and an ordered list of transforms. Build hands these fields to the ThemeColor
 * constructor through GetValues. The nested ColorParser dispatches on the color element name to a
 * reader for that form. Each reader walks the attributes with a handler object that holds the
 * partial result, then calls ReadTransforms to append each child transform in document order.
 * Transform order matters, because GetColor later applies the list from first to last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class ThemeColor
{
    /// <summary>
    /// A mutable struct, so a copy made by assignment or by passing a value shares the modifier
    /// list reference until CopyModifiers is used.
    /// </summary>
    internal struct ColorBuilder
    {
        private ColorKind _kind;
        private List<ColorTransform> _modifiers;
        /// <summary>
        /// Overloaded by kind: it holds a scheme index, a legacy palette index, a preset color or a
        /// system color. The private wrapper properties below give each view.
        /// </summary>
        private short _index;
        /// <summary>
        /// The three components are red, green and blue for RGB kinds and hue, saturation and
        /// luminance for Hsl. Each lies in 0..1, and hue is a fraction of a full turn.
        /// </summary>
        private float _component1;
        private float _component2;
        private float _component3;

        internal ColorBuilder(ThemeColor source)
        {
            _kind = source._kind;
            // The modifier list is duplicated, so changes made through this builder never reach
            // the source color's list.
            _modifiers = CopyModifiers(source._modifiers);
            _index = source._index;
            _component1 = source._component1;
            _component2 = source._component2;
            _component3 = source._component3;
        }

        public static ColorBuilder From(ThemeColor source)
        {
            return new ColorBuilder(source);
        }
        public static ColorBuilder From(SpreadsheetGear.Color source)
        {
            return new ColorBuilder(source);
        }

        /// <summary>
        /// The non-RGB constructors zero the components, so unused components stay at 0 for
        /// equality and hashing.
        /// </summary>
        internal ColorBuilder(SystemColorKind systemColor)
        {
            _kind = ColorKind.SystemColor;
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            SystemColorValue = systemColor;
        }

        internal ColorBuilder(PresetColor presetColor)
        {
            _kind = ColorKind.Preset;
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            PresetColorValue = presetColor;
        }

        internal ColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex schemeColor)
        {
            _kind = ColorKind.Scheme;
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            SchemeIndex = schemeColor;
        }

        internal ColorBuilder(SpreadsheetGear.Color color)
        {
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            // An empty input color becomes kind Empty with no components. Any other color is
            // stored as 8-bit channels scaled to 0..1.
            if (color.IsEmpty)
            {
                _kind = ColorKind.Empty;
                return;
            }
            _kind = ColorKind.Rgb;
            SetColor(color);
        }
        /// <summary>
        /// SetArgb finishes through SetRgb, which sets the kind to Rgb. The color therefore ends as
        /// an Rgb color whose channels come from the low 24 bits of argb.
        /// </summary>
        internal ColorBuilder(int argb)
        {
            _kind = ColorKind.ScRgb;
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            SetArgb(argb);
        }

        internal ColorBuilder(ShapeProperty.RgbColorValue colorModel)
        {
            _modifiers = null;
            _index = 0;
            _component1 = _component2 = _component3 = 0f;
            // An indexed value keeps only its palette index. Otherwise its red, green and blue are
            // scaled to 0..1.
            if (colorModel.IsIndexed)
            {
                _kind = ColorKind.Indexed;
                IndexValue = colorModel.Index;
                return;
            }
            _kind = ColorKind.Rgb;
            SetColor(ref colorModel);
        }
        internal ColorBuilder(ColorBuilder colorData)
        {
            _kind = colorData._kind;
            _index = colorData._index;
            _component1 = colorData._component1;
            _component2 = colorData._component2;
            _component3 = colorData._component3;
            _modifiers = CopyModifiers(colorData._modifiers);
        }
        /// <summary>
        /// Build passes this builder to the private ThemeColor constructor, which pulls the fields
        /// through GetValues. The finished color gets its own modifier list.
        /// </summary>
        internal ThemeColor Build()
        {
            return new ThemeColor(this);
        }

        internal void GetValues(out ColorKind kind, out List<ColorTransform> modifiers, out short index,
                      out float component1, out float component2, out float component3)
        {
            kind = _kind;
            // A fresh list is handed out, so the built ThemeColor and this builder never share a
            // list.
            modifiers = CopyModifiers(_modifiers);
            index = _index;
            component1 = _component1;
            component2 = _component2;
            component3 = _component3;
        }
        #region Wrappers

        // Type of color represented by the theme color.
        internal ColorKind Kind
        {
            get { return _kind; }
        }

        // The color scheme index if the kind is Scheme.
        internal SpreadsheetGear.Themes.ColorSchemeIndex ColorSchemeIndex
        {
            get { return SchemeIndex; }
        }

        // Transparency is stored as an alpha transform.
        internal double Transparency
        {
            get { return ThemeColor.GetTransparency(_modifiers); }
            // An Alpha transform stores opacity, so a transparency of 0.3 becomes Alpha 0.7. Any
            // existing Alpha is replaced in place.
            set { SetModifier(ColorTransform.TransformKind.Alpha, 1d - value); }
        }

        // Returns false if there is no alpha transform.
        internal bool TryGetTransparency(out double transparency)
        {
            return ThemeColor.TryGetTransparency(_modifiers, out transparency);
        }

        // A value between -1.0 and 1.0: negative for a shade, positive for a tint.
        internal double Tint
        {
            get { return ThemeColor.GetTint(_modifiers); }
            set
            {
                // Negative values become a Shade factor of 1 + value (-0.25 gives 0.75), and
                // positive values become a Tint factor of 1 - value (0.25 gives 0.75). A value of
                // 0 sets neither flag, so every shade and tint is removed and nothing is added.
                List<ColorTransform> transforms = _modifiers;
                bool tint = value > 0d;
                bool shade = value < 0d;
                // The first existing modifier of the matching kind is overwritten in place,
                // keeping its position in the ordered list. Each later Shade or Tint is removed.
                ColorTransform newModifier = default(ColorTransform);
                if (shade)
                    newModifier = new ColorTransform(ColorTransform.TransformKind.Shade, (float)(1d + value));
                else if (tint)
                    newModifier = new ColorTransform(ColorTransform.TransformKind.Tint, (float)(1d - value));
                if (transforms != null)
                {
                    for (int i = 0; i < transforms.Count; i++)
                    {
                        ColorTransform.TransformKind ttype = transforms[i].Kind;
                        // After RemoveAt the index steps back, so the element that shifted into
                        // slot i is examined next.
                        if (ttype == ColorTransform.TransformKind.Shade)
                        {
                            if (shade)
                            {
                                // Clearing the flag makes a second Shade in the list take the
                                // removal branch. It also stops the append below.
                                transforms[i] = newModifier;
                                shade = false;
                            }
                            else
                                transforms.RemoveAt(i--);
                        }
                        else if (ttype == ColorTransform.TransformKind.Tint)
                        {
                            if (tint)
                            {
                                transforms[i] = newModifier;
                                tint = false;
                            }
                            else
                                transforms.RemoveAt(i--);
                        }
                    }
                }
                // Appends at the end only when no existing modifier of the needed kind was found
                // to overwrite.
                if (tint | shade)
                    AddModifier(newModifier);
            }
        }

        #endregion
        #region Modifiable interface

        // Replaces the transform of the given type, or adds it.
        internal void SetModifier(ColorTransform.TransformKind type, double value)
        {
            // Only the first transform of the given kind is replaced, and its list position is
            // kept. If none exists, the new transform goes to the end.
            List<ColorTransform> transforms = _modifiers;
            if (transforms != null)
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    if (transforms[i].Kind == type)
                    {
                        transforms[i] = new ColorTransform(type, (float)value);
                        return;
                    }
                }
            }
            AddModifier(new ColorTransform(type, (float)value));
        }

        internal void AddModifier(ColorTransform modifier)
        {
            // The list is created lazily, so a builder without transforms keeps a null list.
            EnsureModifiers().Add(modifier);
        }
        internal void AddModifiers(List<ColorTransform> modifiers)
        {
            // Appends after any existing transforms, so the added ones are applied later.
            EnsureModifiers().AddRange(modifiers);
        }

        /// <summary>
        /// Encodes a tint in -1..1 as luminance transforms, the pattern that TryGetLuminanceTint
        /// recognizes. For example -0.25 gives LumMod 0.75, and 0.4 gives LumMod 0.6 followed by
        /// LumOff 0.4. A value of 0 adds nothing.
        /// </summary>
        internal void AddLuminanceTint(float newTint)
        {
            if (newTint < 0f)
            {
                AddModifier(new ColorTransform(ColorTransform.TransformKind.LumMod, 1f + newTint));
                return;
            }
            if (newTint > 0f)
            {
                AddModifier(new ColorTransform(ColorTransform.TransformKind.LumMod, 1f - newTint));
                AddModifier(new ColorTransform(ColorTransform.TransformKind.LumOff, newTint));
            }
        }
        /// <summary>
        /// Drops all modifiers. The components are left as they were.
        /// </summary>
        internal void SetSchemeColor(SpreadsheetGear.Themes.ColorSchemeIndex index)
        {
            _kind = ColorKind.Scheme;
            SchemeIndex = index;
            _modifiers = null;
        }

        /// <summary>
        /// Drops all modifiers and zeroes the components, so only the palette index describes the
        /// color.
        /// </summary>
        internal void SetLegacyIndex(int value)
        {
            _kind = ColorKind.Indexed;
            IndexValue = value;
            _modifiers = null;
            _component1 = _component2 = _component3 = 0f;
        }

        internal void SetColor(SpreadsheetGear.Color color)
        {
            SetRgb(color.R, color.G, color.B);
        }
        internal void SetColor(ref ShapeProperty.RgbColorValue color)
        {
            SetRgb(color.Red, color.Green, color.Blue);
        }
        internal void SetArgb(int argb)
        {
            // Takes bits 16-23 as red, 8-15 as green and 0-7 as blue, and ignores the alpha byte.
            // For example 0x00FF8000 gives 255, 128 and 0.
            SetRgb((argb & 0xff0000) >> 16, (argb & 0xff00) >> 8, argb & 0xff);
        }
        /// <summary>
        /// Sets the kind to Rgb and clears modifiers, so it must run before any transforms are
        /// added. For example r8 = 128 becomes about 0.502.
        /// </summary>
        internal void SetRgb(int r8, int g8, int b8)
        {
            _kind = ColorKind.Rgb;
            Red = r8 * (1 / (float)0xff);
            Green = g8 * (1 / (float)0xff);
            Blue = b8 * (1 / (float)0xff);
            _modifiers = null;
        }
        #endregion

        #region Internal
        /// <summary>
        /// A list that exists but is empty counts as having no modifiers.
        /// </summary>
        internal bool HasModifiers
        {
            get { return _modifiers != null && _modifiers.Count != 0; }
        }

        private SpreadsheetGear.Themes.ColorSchemeIndex SchemeIndex
        {
            get { return (SpreadsheetGear.Themes.ColorSchemeIndex)_index; }
            set { _index = (short)value; }
        }

        private int IndexValue
        {
            get { return _index; }
            set { _index = (short)value; }
        }

        private PresetColor PresetColorValue
        {
            // Preset and system colors pass through byte on both get and set, matching their byte
            // enums.
            get { return (PresetColor)(byte)_index; }
            set { _index = (byte)value; }
        }

        private SystemColorKind SystemColorValue
        {
            get { return (SystemColorKind)(byte)_index; }
            set { _index = (byte)value; }
        }

        private float Red
        {
            get { return _component1; }
            set { _component1 = value; }
        }

        private float Green
        {
            get { return _component2; }
            set { _component2 = value; }
        }

        private float Blue
        {
            get { return _component3; }
            set { _component3 = value; }
        }

        private float Hue
        {
            get { return _component1; }
            set { _component1 = value; }
        }

        private float Saturation
        {
            get { return _component2; }
            set { _component2 = value; }
        }

        private float Luminance
        {
            get { return _component3; }
            set { _component3 = value; }
        }

        /// <summary>
        /// Creates the list on first use and returns the same instance afterward, so callers can
        /// add to it directly.
        /// </summary>
        private List<ColorTransform> EnsureModifiers()
        {
            if (_modifiers != null)
                return _modifiers;
            _modifiers = new List<ColorTransform>();
            return _modifiers;
        }
        #endregion

        #region Reading code
        internal class ColorParser
        {
            // Call this method after getting just inside any of the color property tags
            // which serialize DrawingML colors.
            internal static ColorBuilder ReadColor(StyleElementReader reader, bool unknownAsWindowText, bool windowAsWhite)
            {
                // Handler objects carry the state, because the SimpleCallback delegate takes no
                // arguments. The reader invokes the callback once per child element and the
                // handler stores into its Result field.
                ColorElementHandler handler = new ColorElementHandler();
                handler.Element = reader;
                handler.UnknownAsWindowText = unknownAsWindowText;
                handler.WindowAsWhite = windowAsWhite;
                // If no recognized color child is present, the result stays default(ColorBuilder):
                // kind Hsl (value 0), zero components and no modifiers.
                handler.Result = default(ColorBuilder);
                handler.Element.ReadChildren(new SimpleCallback(handler.Handle));
                return handler.Result;
            }

            internal static ColorBuilder ReadScRgb(StyleElementReader reader)
            {
                RgbChannelHandler handler = new RgbChannelHandler();
                handler.Element = reader;
                handler.Result = default(ColorBuilder);
                // The kind is set before attributes are read. Missing r, g or b attributes leave
                // that component at 0.
                handler.Result._kind = ColorKind.ScRgb;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                // Attributes are read first, then ReadTransforms walks the same element's children
                // for transforms.
                return ReadTransforms(handler.Result, handler.Element);
            }

            internal static ColorBuilder ReadTransforms(ColorBuilder color, StyleElementReader reader)
            {
                ColorTransformHandler handler = new ColorTransformHandler();
                handler.Result = color;
                handler.Reader = reader;
                // One callback per child element. Each known name adds one transform in document
                // order, and unknown children are skipped.
                handler.Reader.ReadChildren(new SimpleCallback(handler.Handle));
                return handler.Result;
            }

            internal static ColorBuilder ReadSrgb(StyleElementReader reader)
            {
                // Index starts at -1 as the marker for "no legacy index attribute seen".
                LegacyIndexHandler handler = new LegacyIndexHandler();
                handler.Element = reader;
                ColorBuilder color = default(ColorBuilder);
                handler.Index = -1;
                handler.Value = null;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                // When both attributes are present, the legacy palette index wins and val is
                // ignored. This mirrors WriteSrgb, which writes both attributes for indexed
                // colors.
                if (handler.Index >= 0)
                {
                    color.SetLegacyIndex(handler.Index);
                }
                else
                {
                    // The val attribute holds six hex digits, and OR-ing in 0xff000000 makes the
                    // color opaque. For example FF8000 becomes 0xFFFF8000, which SetArgb turns
                    // into 1, about 0.502 and 0.
                    uint argb = uint.Parse(handler.Value, NumberStyles.HexNumber) | 0xff000000;
                    color.SetArgb((int)argb);
                }
                // The color is set before the transforms are read, because SetArgb and
                // SetLegacyIndex both clear the modifier list.
                return ReadTransforms(color, handler.Element);
            }

            internal static ColorBuilder ReadHsl(StyleElementReader reader)
            {
                HslHandler handler = new HslHandler();
                handler.Element = reader;
                handler.Result = default(ColorBuilder);
                // Hue arrives as an angle and is stored as a fraction of a turn by HslHandler.
                handler.Result._kind = ColorKind.Hsl;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                return ReadTransforms(handler.Result, handler.Element);
            }

            /// <summary>
            /// Only window and windowText are recognized. Any other name maps to WindowText when
            /// unknownAsWindowText is set, and to Window otherwise.
            /// </summary>
            internal static SystemColorKind ParseSystemColor(StyleElementReader reader, string name, bool unknownAsWindowText)
            {
                switch (name)
                {
                    case "window":
                        return SystemColorKind.Window;
                    case "windowText":
                        return SystemColorKind.WindowText;
                    default:
                        if (!unknownAsWindowText)
                            return SystemColorKind.Window;
                        break;
                }
                return SystemColorKind.WindowText;
            }

            internal static ColorBuilder ReadSystemColor(StyleElementReader reader, bool unknownAsWindowText, bool windowAsWhite)
            {
                SystemColorHandler handler = new SystemColorHandler();
                handler.Element = reader;
                handler.WindowAsWhite = windowAsWhite;
                handler.UnknownAsWindowText = unknownAsWindowText;
                handler.Result = default(ColorBuilder);
                // The kind is set to SystemColor here, but SystemColorHandler may replace it with
                // Rgb when windowAsWhite applies.
                handler.Result._kind = ColorKind.SystemColor;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                return ReadTransforms(handler.Result, handler.Element);
            }

            /// <summary>
            /// Both the background/text aliases and the light/dark names map to the same index.
            /// phClr and any unknown name give None, which later code treats as a placeholder for a
            /// parent color.
            /// </summary>
            internal static SpreadsheetGear.Themes.ColorSchemeIndex ParseSchemeColor(string val)
            {
                switch (val)
                {
                    case "bg1":
                    case "lt1": return SpreadsheetGear.Themes.ColorSchemeIndex.Background1;
                    case "bg2":
                    case "lt2": return SpreadsheetGear.Themes.ColorSchemeIndex.Background2;
                    case "tx1":
                    case "dk1": return SpreadsheetGear.Themes.ColorSchemeIndex.Text1;
                    case "tx2":
                    case "dk2": return SpreadsheetGear.Themes.ColorSchemeIndex.Text2;
                    case "accent1": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent1;
                    case "accent2": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent2;
                    case "accent3": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent3;
                    case "accent4": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent4;
                    case "accent5": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent5;
                    case "accent6": return SpreadsheetGear.Themes.ColorSchemeIndex.Accent6;
                    case "hlink": return SpreadsheetGear.Themes.ColorSchemeIndex.Hyperlink;
                    case "folHlink": return SpreadsheetGear.Themes.ColorSchemeIndex.FollowedHyperlink;
                    case "phClr": return SpreadsheetGear.Themes.ColorSchemeIndex.None;
                }
                return SpreadsheetGear.Themes.ColorSchemeIndex.None;
            }

            internal static ColorBuilder ReadSchemeColor(StyleElementReader reader)
            {
                SchemeColorHandler handler = new SchemeColorHandler();
                handler.Element = reader;
                handler.Result = default(ColorBuilder);
                handler.Result._kind = ColorKind.Scheme;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                return ReadTransforms(handler.Result, handler.Element);
            }

            internal static PresetColor ParsePresetColor(string name)
            {
                // A direct dictionary lookup, so a name outside the preset table raises
                // KeyNotFoundException.
                return _presetByName[name];
            }

            internal static ColorBuilder ReadPresetColor(StyleElementReader reader)
            {
                ValHandler handler = new ValHandler();
                handler.Element = reader;
                handler.Result = default(ColorBuilder);
                handler.Result._kind = ColorKind.Preset;
                handler.Element.ForEachAttribute(new SimpleCallback(handler.Handle));
                return ReadTransforms(handler.Result, handler.Element);
            }

            /// <summary>
            /// Each recognized color element overwrites Result, so if several appear the last one
            /// wins.
            /// </summary>
            private sealed class ColorElementHandler
            {
                public StyleElementReader Element;
                public ColorBuilder Result;
                public bool UnknownAsWindowText;
                public bool WindowAsWhite;

                internal void Handle()
                {
                    switch (Element.LocalName())
                    {
                        case "scrgbClr":
                            Result = ReadScRgb(Element);
                            return;
                        case "srgbClr":
                            Result = ReadSrgb(Element);
                            return;
                        case "hslClr":
                            Result = ReadHsl(Element);
                            return;
                        case "sysClr":
                            Result = ReadSystemColor(Element, UnknownAsWindowText, WindowAsWhite);
                            return;
                        case "schemeClr":
                            Result = ReadSchemeColor(Element);
                            return;
                        case "prstClr":
                            Result = ReadPresetColor(Element);
                            return;
                        // Unrecognized children are skipped with their whole subtree, so reading
                        // continues at the next sibling.
                        default:
                            ((XmlPartReader)Element).SkipElement();
                            return;
                    }
                }
            }

            private sealed class ValHandler
            {
                public StyleElementReader Element;
                public ColorBuilder Result;

                internal void Handle()
                {
                    // Only val is meaningful here. Any other attribute is passed to
                    // CheckAttribute.
                    if (Element.CurrentLocalName() == "val")
                    {
                        Result.PresetColorValue = ParsePresetColor(Element.GetReader().Value);
                        return;
                    }
                    ((XmlPartReader)Element).CheckAttribute();
                }
            }

            private sealed class RgbChannelHandler
            {
                public StyleElementReader Element;
                public ColorBuilder Result;

                /// <summary>
                /// r, g and b are read as percentages into 0..1 components.
                /// </summary>
                internal void Handle()
                {
                    switch (Element.CurrentLocalName())
                    {
                        case "r":
                            Result.Red = Element.ReadPercentage();
                            return;
                        case "g":
                            Result.Green = Element.ReadPercentage();
                            return;
                        case "b":
                            Result.Blue = Element.ReadPercentage();
                            return;
                        default:
                            ((XmlPartReader)Element).CheckAttribute();
                            return;
                    }
                }
            }

            /// <summary>
            /// Handles one child element of a color per call, appending to Result's modifier list.
            /// </summary>
            private sealed class ColorTransformHandler
            {
                public ColorBuilder Result;
                public StyleElementReader Reader;

                internal void Handle()
                {
                    // The list is created even when the child turns out to be skipped, so a color
                    // with only unknown children ends with an empty, non-null list.
                    List<ColorTransform> transforms = Result.EnsureModifiers();
                    switch (Reader.LocalName())
                    {
                        case "alpha":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Alpha, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "alphaMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.AlphaMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "alphaOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.AlphaOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "blue":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Blue, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "blueMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.BlueMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "blueOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.BlueOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        // Complement, gamma, gray, inverse and inverse-gamma transforms carry no
                        // value and store 0.
                        case "comp":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Comp));
                            return;
                        case "gamma":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Gamma));
                            return;
                        case "gray":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Gray));
                            return;
                        case "green":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Green, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "greenMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.GreenMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "greenOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.GreenOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "hue":
                            // The hue transform's angle is scaled by 1/360 to a fraction of a
                            // turn, so 90 degrees becomes 0.25. The writer multiplies by 360 on
                            // output.
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Hue, (float)(Reader.ReadAngleAttribute("val") * (1.0 / 360))));
                            return;
                        case "hueMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.HueMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "hueOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.HueOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "inv":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Inv));
                            return;
                        case "invGamma":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.InvGamma));
                            return;
                        case "lum":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Lum, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "lumMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.LumMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "lumOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.LumOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "red":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Red, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "redMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.RedMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "redOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.RedOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "sat":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Sat, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "satMod":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.SatMod, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "satOff":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.SatOff, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "shade":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Shade, Reader.ReadPercentageAttribute("val")));
                            return;
                        case "tint":
                            transforms.Add(new ColorTransform(ColorTransform.TransformKind.Tint, Reader.ReadPercentageAttribute("val")));
                            return;
                        default:
                            ((XmlPartReader)Reader).SkipElement();
                            return;
                    }
                }
            }

            private sealed class LegacyIndexHandler
            {
                public StyleElementReader Element;
                public string Value;
                public int Index;

                /// <summary>
                /// Collects the raw hex string and the optional legacy index; ReadSrgb decides
                /// between them afterward.
                /// </summary>
                internal void Handle()
                {
                    switch (Element.CurrentLocalName())
                    {
                        case "val":
                            Value = ((XmlPartReader)Element).GetValue();
                            return;
                        case "legacySpreadsheetColorIndex":
                            Index = ((XmlPartReader)Element).ReadInt();
                            return;
                        default:
                            ((XmlPartReader)Element).CheckAttribute();
                            return;
                    }
                }
            }

            private sealed class HslHandler
            {
                public StyleElementReader Element;
                public ColorBuilder Result;

                internal void Handle()
                {
                    switch (Element.CurrentLocalName())
                    {
                        case "hue":
                            // The angle is divided by 360, so hue 180 degrees is stored as 0.5.
                            Result.Hue = (float)(Element.ReadAngle() * (1.0 / 360));
                            return;
                        case "sat":
                            Result.Saturation = Element.ReadPercentage();
                            return;
                        case "lum":
                            Result.Luminance = Element.ReadPercentage();
                            return;
                        default:
                            ((XmlPartReader)Element).CheckAttribute();
                            return;
                    }
                }
            }

            private sealed class SystemColorHandler
            {
                public StyleElementReader Element;
                public bool WindowAsWhite;
                public ColorBuilder Result;
                public bool UnknownAsWindowText;

                internal void Handle()
                {
                    switch (Element.CurrentLocalName())
                    {
                        case "val":
                            string name = ((XmlPartReader)Element).GetValue();
                            // With windowAsWhite, the window system color is replaced by opaque
                            // white stored as an Rgb color, and it no longer round-trips as
                            // sysClr.
                            if (WindowAsWhite && name == "window")
                            {
                                Result.SetRgb(255, 255, 255);
                                return;
                            }
                            Result.SystemColorValue = ParseSystemColor(Element, name, UnknownAsWindowText);
                            return;
                        // The cached last color attribute is accepted and ignored, so the system
                        // color resolves from the current system palette.
                        case "lastClr":
                            break;
                        default:
                            ((XmlPartReader)Element).CheckAttribute();
                            break;
                    }
                }
            }

            private sealed class SchemeColorHandler
            {
                public StyleElementReader Element;
                public ColorBuilder Result;

                /// <summary>
                /// Sets only the scheme index. The kind was set to Scheme by ReadSchemeColor before
                /// attributes were walked.
                /// </summary>
                internal void Handle()
                {
                    if (Element.CurrentLocalName() == "val")
                    {
                        Result.SchemeIndex = ParseSchemeColor(Element.GetReader().Value);
                        return;
                    }
                    ((XmlPartReader)Element).CheckAttribute();
                }
            }
        }
        #endregion
    }
}
