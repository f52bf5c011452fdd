/*
 * Holds a shape's four theme style references, for line, fill, effect and font, each an index into
 * the workbook theme plus an optional color. Load reads them from a drawing style element through
 * small dispatcher objects and checks each index against the theme's style counts; Save writes
 * them back. GetFillStyle and GetLineStyle turn the fill and line indexes into theme styles,
 * falling back to static defaults. The Apply methods copy a resolved style, together with the
 * reference's color, into a target.
 */
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal class ShapeStyle
{
    /// <summary>
    /// Fallback fill for index 0 or 1000: a solid transparent fill at full transparency, built once
    /// in the static constructor.
    /// </summary>
    static ShapeFill defaultFill;
    static LineFormatImpl defaultLine;
    /// <summary>
    /// StyleRef is a struct, so a new ShapeStyle starts with every index at 0 and no color until
    /// Load, CopyFrom or InitDefault runs. Calls such as lnRef.Set change the field itself, not a
    /// copy.
    /// </summary>
    private StyleRef effectRef;
    private StyleRef fillRef;
    private StyleRef fontRef;
    private StyleRef lnRef;

    internal ShapeStyle()
    {
    }

    internal ShapeStyle(ShapeStyle style)
    {
        CopyFrom(style);
    }

    internal void CopyFrom(ShapeStyle style)
    {
        // Each StyleRef constructor builds a new ThemeColor from the source color instead of
        // sharing the reference; a null color stays null.
        this.effectRef = new StyleRef(style.effectRef);
        this.fillRef = new StyleRef(style.fillRef);
        this.fontRef = new StyleRef(style.fontRef);
        this.lnRef = new StyleRef(style.lnRef);
    }

    /// <summary>
    /// Only the fill and line references supply colors (the group's colour id names its property
    /// set); any other group returns false with an empty color.
    /// </summary>
    internal bool TryGetColor(ShapeProperty.PropertyGroup group, out ThemeColor color, ColorSchemeMapper theme)
    {
        switch (ShapeProperty.GetSet(group.ColorId))
        {
            case ShapeProperty.PropertySet.Fill:
                return fillRef.TryGetColor(out color, theme);
            case ShapeProperty.PropertySet.Line:
                return lnRef.TryGetColor(out color, theme);
            default:
                color = new ThemeColor();
                return false;
        }
    }

    internal ThemeColor GetColor(ShapeProperty.PropertyGroup group, ColorSchemeMapper theme)
    {
        ThemeColor color;
        // The out value is used even when TryGetColor fails. It is black for a fill or line
        // reference without a color, and an empty ThemeColor for other groups.
        TryGetColor(group, out color, theme);
        return color;
    }

    /// <summary>
    /// The theme is fetched after the element's attributes are checked and before the children,
    /// because the index range checks in Read need the theme's style counts.
    /// </summary>
    internal void Load(StyleElementReader reader)
    {
        StyleRefDispatcher dispatcher = new StyleRefDispatcher();
        dispatcher.Reader = reader;
        dispatcher.Style = this;
        dispatcher.Reader.CheckAttributes();
        dispatcher.Theme = dispatcher.Reader.GetPackage().Workbook.GetThemeInternal();
        // dispatcher.Read is called for each child element. SimpleCallback takes no arguments, so
        // the reader, target style and theme travel in the dispatcher's fields.
        dispatcher.Reader.ReadChildren(OpenXmlPackage.DrawingNamespace, new SimpleCallback(dispatcher.Read));
    }

    internal void Save(XmlPartWriter archive, string prefix)
    {
        // Children are written in the DrawingML sequence lnRef, fillRef, effectRef, fontRef. Only
        // fontRef writes its idx as a font scheme name.
        archive.WriteStartElement(prefix, "style");
        this.lnRef.Save(archive, "lnRef", false);
        this.fillRef.Save(archive, "fillRef", false);
        this.effectRef.Save(archive, "effectRef", false);
        this.fontRef.Save(archive, "fontRef", true);
        archive.WriteEndElement();
    }

    internal void InitDefault(bool isLine)
    {
        // Lines get line style 1 and fill style 0. Other shapes get line style 2, with Accent1
        // shaded by 0.15, and fill style 1. The effect and font references are the same for both.
        if (isLine)
        {
            this.lnRef.Set(1, new ThemeColor(ColorSchemeIndex.Accent1));
            this.fillRef.Set(0, new ThemeColor(ColorSchemeIndex.Accent1));
        }
        else
        {
            ThemeColor.ColorBuilder builder = new ThemeColor.ColorBuilder(ColorSchemeIndex.Accent1);
            builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Shade, 0.15f));
            this.lnRef.Set(2, builder.Build());
            this.fillRef.Set(1, new ThemeColor(ColorSchemeIndex.Accent1));
        }
        this.effectRef.Set(0, new ThemeColor(ColorSchemeIndex.Accent1));
        this.fontRef.Set(ThemeFont.Minor, new ThemeColor(ColorSchemeIndex.Background1));
    }

    internal void ApplyFillColor(ShapeProperty.ShapePropertyList properties)
    {
        ThemeColor color;
        // Prefers the fill reference's color, then the color already in properties. The color is
        // written first and then passed, with the theme fill style, to WriteProperties.
        if (!TryGetColor(ShapeProperty.PropertyGroup.Fill, out color, properties.Workbook.GetThemeInternal()))
            color = properties.GetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill);
        properties.SetColor(properties.Workbook, ShapeProperty.PropertyGroup.Fill, color, null, false);
        GetFillStyle(properties.Workbook.GetThemeInternal()).WriteProperties(properties, color);
    }

    static ShapeStyle()
    {
        defaultFill = new ShapeFill();
        defaultLine = new LineFormatImpl();
        defaultFill.SetSolid(Colors.Transparent);
        defaultFill.SetTransparency(1d);
    }

    internal ShapeFill GetFillStyle(ColorSchemeMapper theme)
    {
        // An index from 1 to 999 picks fill style index-1, and one above 1000 picks background
        // fill index-1001; 0 and 1000 give defaultFill. Example: 3 maps to GetFillStyles()[2] and
        // 1002 to GetBackgroundFillStyles()[1].
        int index = this.fillRef.Index;
        if (index > 0)
        {
            if (index < 1000)
                return theme.GetFillStyles()[index - 1];
            if (index > 1000)
                return theme.GetBackgroundFillStyles()[index - 1001];
        }
        return defaultFill;
    }

    internal void ApplyFillStyle(ColorSchemeMapper theme, ShapeFill fillStyle)
    {
        fillStyle.CopyFrom(this.GetFillStyle(theme), this.fillRef.Color);
    }

    internal LineFormatImpl GetLineStyle(ColorSchemeMapper theme)
    {
        // Any nonzero index maps to line style index-1; Load limits the index to the theme's line
        // style count.
        if (this.lnRef.Index != 0)
            return theme.GetLineStyles()[this.lnRef.Index - 1];
        return defaultLine;
    }

    internal void ApplyLineStyle(ColorSchemeMapper theme, LineFormatImpl lineStyle)
    {
        lineStyle.CopyFrom(this.GetLineStyle(theme), this.lnRef.Color);
    }

    private struct StyleRef
    {
        private int index;
        private ThemeColor color;

        internal ThemeColor Color
        {
            get { return color; }
        }

        internal int Index
        {
            get { return index; }
        }

        internal StyleRef(StyleRef other)
        {
            index = other.index;
            color = other.color != null ? new ThemeColor(other.color) : null;
        }

        internal void Set(int index, ThemeColor color)
        {
            this.index = index;
            this.color = color;
        }

        internal void Set(ThemeFont index, ThemeColor color)
        {
            this.index = (int) index;
            this.color = color;
        }

        internal bool TryGetColor(out ThemeColor color, ColorSchemeMapper theme)
        {
            // With no stored color the result is black and false; theme is not consulted.
            if (this.color != null)
            {
                color = this.color;
                return true;
            }
            color = new ThemeColor(Colors.Black);
            return false;
        }

        internal void Load(StyleElementReader reader, int maxIndex, int maxBackgroundIndex, bool hasBackgroundRange, bool isFont, bool allowNoColor)
        {
            IndexReader indexReader = new IndexReader();
            indexReader.Reader = reader;
            indexReader.IsFont = isFont;
            // Starting at -1 makes a missing idx attribute fail the range check below.
            indexReader.Index = -1;
            indexReader.Reader.ForEachAttribute(new SimpleCallback(indexReader.Read));
            if (hasBackgroundRange)
            {
                // Example with 3 fill and 3 background styles: 3 and 1003 pass, 4 and 1004 throw,
                // and 1000 passes but later resolves to defaultFill.
                if (indexReader.Index < 0 || (indexReader.Index < 1000 && indexReader.Index > maxIndex || indexReader.Index > 1000 && indexReader.Index - 1000 > maxBackgroundIndex))
                    indexReader.Reader.ThrowCorrupt();
            }
            else if (indexReader.Index < 0 || indexReader.Index > maxIndex)
                indexReader.Reader.ThrowCorrupt();
            index = indexReader.Index;
            ThemeColor col = null;
            // An empty element leaves color null, clearing any earlier value.
            if (!indexReader.Reader.GetReader().IsEmptyElement)
                col = ThemeColor.ColorSerializer.ReadColor(indexReader.Reader, allowNoColor, false);
            color = col;
        }

        internal void Save(XmlPartWriter archive, string name, bool isFont)
        {
            archive.WriteStartElement("a", name, OpenXmlPackage.DrawingNamespace);
            if (!isFont)
                archive.WriteIntAttribute("idx", index);
            else
                archive.WriteAttribute("idx", ColorSchemeMapper.FontSchemeName((ThemeFont) index));
            if (color != null)
                ThemeColor.ColorSerializer.Write(color, archive);
            archive.WriteEndElement();
        }

        private sealed class IndexReader
        {
            public StyleElementReader Reader;
            public bool IsFont;
            public int Index;

            internal void Read()
            {
                // Called once per attribute; any attribute other than idx goes to CheckAttribute.
                if (Reader.CurrentLocalName() == "idx")
                {
                    if (!IsFont)
                    {
                        Index = Reader.ReadInt();
                        return;
                    }
                    // Font references carry a scheme name, which is parsed and stored as its
                    // ThemeFont value.
                    Index = (int) ColorSchemeMapper.ParseFontScheme(Reader.GetValue());
                    return;
                }
                Reader.CheckAttribute();
            }
        }
    }

    private sealed class StyleRefDispatcher
    {
        public StyleElementReader Reader;
        public ShapeStyle Style;
        public ColorSchemeMapper Theme;

        internal void Read()
        {
            // Line references are bounded by the line style count, and fill references by the fill
            // and background counts; effect and font references have no upper bound. Only lnRef
            // and fontRef pass allowNoColor as true. Unknown children are skipped.
            switch (Reader.LocalName())
            {
                case "lnRef":
                    Style.lnRef.Load(Reader, Theme.GetLineStyles().Count, int.MaxValue, false, false, true);
                    return;
                case "fillRef":
                    Style.fillRef.Load(Reader, Theme.GetFillStyles().Count, Theme.GetBackgroundFillStyles().Count, true, false, false);
                    return;
                case "effectRef":
                    Style.effectRef.Load(Reader, int.MaxValue, int.MaxValue, false, false, false);
                    return;
                case "fontRef":
                    Style.fontRef.Load(Reader, int.MaxValue, int.MaxValue, false, true, true);
                    return;
                default:
                    Reader.SkipElement();
                    return;
            }
        }
    }
}
