/*
 * Models one font as a pooled, shared record and converts it to and from SpreadsheetML font and
 * run-property XML, legacy VML font markup and binary BIFF font records. The record holds size in
 * twips, a packed flag word, color, name, underline, theme font, family and charset. The nested
 * FontTable is the pool. Readers take a spare record, fill it through Initialize or ReadXml, call
 * Intern, and keep the record Intern returns; writers walk the pool or a run list. Rich text is
 * kept as one text buffer plus an array of run entries, each pairing a start position with an
 * interned font.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class FontRecord : SharedItem<FontRecord, FontRecord.FontTable>, IBaseEquatable<FontRecord> {
    /// <summary>
    /// Maps an upper-cased font name to the family and charset that ResolveMetrics fills in; it is
    /// populated by the static constructor and only read afterward.
    /// </summary>
    private static Dictionary<string, FontMetrics> fontMetrics;
    internal static ColorSpec DefaultTextColor;
    internal static ColorSpec DefaultIndexedColor;
    /// <summary>
    /// Packed FontFlags word holding style bits, the Frozen and MetricsResolved bookkeeping bits,
    /// per-property set bits and the Differential bit; the enum at the end of the class describes
    /// the layout.
    /// </summary>
    private FontFlags flags;
    private byte charset;
    /// <summary>
    /// Render data held by this record; Reset and OnLastRelease release it and set the field to
    /// null, while CopyFrom and Initialize leave it as it is.
    /// </summary>
    private FontRenderData extraData;
    private byte family;
    /// <summary>
    /// Font height in twips, twenty per point; the XML, markup and BIFF readers clamp it to at
    /// least 20, so one point is the smallest size they produce.
    /// </summary>
    private ushort size;
    private string name;
    private ColorSpec color;
    /// <summary>
    /// Underline style and theme font are stored as bytes and converted to and from their enums
    /// only through the private Get/Set...Value helpers.
    /// </summary>
    private byte underline;
    private byte themeFont;
    /// <summary>
    /// Hashes the comparable flags, color, case-insensitive name and size, which are a subset of
    /// what IsEquivalent compares; records that differ only in underline or theme font get the same
    /// hash and are told apart by BaseEquals.
    /// </summary>
    public override int GetHashCode() {
        return HashHelper.Combine((int)this.GetComparableFlags(), this.color.GetHashCode(), HashHelper.HashIgnoreCase(this.name), this.size);
    }
    /// <summary>
    /// Chooses the flag bits that count for equality. A full font compares only its style bits
    /// (CoreMask, bits 0 to 13), while a differential font also compares Differential and its
    /// explicit set bits. Two differential fonts with the same style but different stated
    /// properties therefore differ. Frozen and MetricsResolved are excluded in both cases.
    /// </summary>
    private FontFlags GetComparableFlags() {
        if ((this.flags & FontFlags.Differential) == 0) {
            return this.flags & FontFlags.CoreMask;
        }
        return this.flags & (FontFlags.CoreMask | FontFlags.Differential | FontFlags.ExplicitMask);
    }
    internal bool IsBold() {
        return this.GetBoldBit();
    }
    internal void SetBold(bool value) {
        this.SetBoldBit(value);
    }
    internal byte GetCharset() {
        return this.charset;
    }
    internal FontRenderData GetExtraData() {
        return this.extraData;
    }
    internal void SetExtraData(FontRenderData value) {
        this.extraData = value;
    }
    internal int GetSize() {
        return this.size;
    }
    /// <summary>
    /// The ushort cast keeps only the low 16 bits, so 65556 would be stored as 20; unlike the
    /// readers, this setter applies no minimum.
    /// </summary>
    internal void SetSize(int value) {
        this.size = (ushort)value;
    }
    internal bool IsItalic() {
        return this.GetItalicBit();
    }
    internal void SetItalic(bool value) {
        this.SetItalicBit(value);
    }
    internal override FontRecord GetSelf() {
        return this;
    }
    internal string GetName() {
        return this.name;
    }
    /// <summary>
    /// Setting a literal name clears the theme font first, so afterwards the record no longer
    /// reports or writes a font scheme.
    /// </summary>
    internal void SetName(string value) {
        this.SetThemeFontValue(SpreadsheetGear.Themes.ThemeFont.None);
        this.name = value;
    }
    internal bool IsOutline() {
        return this.GetOutlineBit();
    }
    internal void SetOutline(bool value) {
        this.SetOutlineBit(value);
    }
    internal ColorSpec GetColor() {
        return this.color;
    }
    internal void SetColor(ColorSpec value) {
        this.color = value;
    }
    /// <summary>
    /// Asks the color for its palette index in this record's workbook; WriteBiff writes the result.
    /// </summary>
    private int GetColorIndex() {
        return this.color.GetFilePaletteIndex(base.GetWorkbook(), true);
    }
    internal bool IsShadow() {
        return this.GetShadowBit();
    }
    internal void SetShadow(bool value) {
        this.SetShadowBit(value);
    }
    internal bool IsStrikethrough() {
        return this.GetStrikethroughBit();
    }
    internal void SetStrikethrough(bool value) {
        this.SetStrikethroughBit(value);
    }
    internal bool IsSubscript() {
        return this.GetSubscriptBit();
    }
    /// <summary>
    /// Subscript and superscript are kept exclusive here: turning one on clears the other, while
    /// turning it off leaves the other unchanged.
    /// </summary>
    internal void SetSubscript(bool value) {
        this.SetSubscriptBit(value);
        if (value) {
            this.SetSuperscriptBit(false);
        }
    }
    internal bool IsSuperscript() {
        return this.GetSuperscriptBit();
    }
    internal void SetSuperscript(bool value) {
        this.SetSuperscriptBit(value);
        if (value) {
            this.SetSubscriptBit(false);
        }
    }
    internal SpreadsheetGear.Themes.ThemeFont GetThemeFont() {
        return this.GetThemeFontValue();
    }
    /// <summary>
    /// Does nothing when the value is unchanged. For Minor or Major the name is replaced by the
    /// workbook theme's font name for that slot; any other value, including None, keeps the current
    /// name.
    /// </summary>
    internal void SetThemeFont(SpreadsheetGear.Themes.ThemeFont value) {
        if (this.GetThemeFontValue() != value) {
            this.SetThemeFontValue(value);
            if (value == SpreadsheetGear.Themes.ThemeFont.Minor || value == SpreadsheetGear.Themes.ThemeFont.Major) {
                this.name = base.GetWorkbook().GetThemeInternal().GetFontName(value);
            }
        }
    }
    internal SpreadsheetGear.UnderlineStyle GetUnderline() {
        return this.GetUnderlineValue();
    }
    internal void SetUnderline(SpreadsheetGear.UnderlineStyle value) {
        this.SetUnderlineValue(value);
    }
    /// <summary>
    /// Adds this font's share of a format attribute group: the text color only when ColorSet is on,
    /// and a FontScheme attribute only when a name was set and a theme font is in use.
    /// </summary>
    internal void CollectAttributes(CellFormat.CellFormatAttribute.AttributeGroup group) {
        if (this.IsColorSet()) {
            this.color.AddTo(group, CellFormat.AttributeKind.TextColor);
        }
        if (this.IsNameSet() && this.GetThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None) {
            group.Add(new CellFormat.CellFormatAttribute(CellFormat.AttributeKind.FontScheme, this.GetThemeFontValue()));
        }
    }
    /// <summary>
    /// Unlike CollectAttributes, adds the text color whatever the ColorSet bit says, and adds
    /// FontScheme whenever a theme font is present.
    /// </summary>
    internal void ApplyAttributes(CellFormat attributes, ref CellFormat.AttributeGroupList groups, int index) {
        this.color.AddTo(attributes, ref groups, index, CellFormat.AttributeKind.TextColor);
        if (this.GetThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None) {
            groups.Add(attributes, index, new CellFormat.CellFormatAttribute(CellFormat.AttributeKind.FontScheme, this.GetThemeFontValue()));
        }
    }
    /// <summary>
    /// Empties the name, releases and drops the render data, and clears every flag except
    /// Differential, so a differential record stays differential when it is reused. Size, color,
    /// family, charset, underline and theme font are not touched here.
    /// </summary>
    internal override void Reset() {
        base.Reset();
        this.name = "";
        if (this.extraData != null) {
            this.extraData.Release();
            this.extraData = null;
        }
        this.flags &= FontFlags.Differential;
    }
    /// <summary>
    /// Copies all formatting, including the whole flag word with Frozen and Differential. The color
    /// is converted from the other record's workbook to this one's through
    /// ColorSpec.ConvertToWorkbook. Render data is not copied.
    /// </summary>
    internal override void CopyFrom(FontRecord other) {
        this.size = other.size;
        this.flags = other.flags;
        this.color = ColorSpec.ConvertToWorkbook(other.color, base.GetWorkbook(), other.GetWorkbook());
        this.SetUnderlineValue(other.GetUnderlineValue());
        this.SetThemeFontValue(other.GetThemeFontValue());
        this.family = other.family;
        this.charset = other.charset;
        this.name = other.name;
        base.MarkModified();
    }
    /// <summary>
    /// Equivalence used through BaseEquals compares size, comparable flags, color, underline, theme
    /// font, and the name under the workbook culture's NamesEqual. Family, charset and render data
    /// are ignored, so records that differ only there are equivalent.
    /// </summary>
    internal bool IsEquivalent(FontRecord other) {
        return other.size == this.size && other.GetComparableFlags() == this.GetComparableFlags() && ColorSpec.AreEqual(other.color, this.color) && other.GetUnderlineValue() == this.GetUnderlineValue() && other.GetThemeFontValue() == this.GetThemeFontValue() && base.GetCulture().NamesEqual(other.name, this.name);
    }
    /// <summary>
    /// Pool equality hook; it delegates to IsEquivalent.
    /// </summary>
    bool IBaseEquatable<FontRecord>.BaseEquals(FontRecord other) {
        return this.IsEquivalent(other);
    }
    /// <summary>
    /// Seeds the metrics table with two names, each mapped to family 2 and charset 0. It also
    /// builds the default text color from theme slot Text1 with a second argument of 0, and the
    /// default indexed color from palette index 81.
    /// </summary>
    static FontRecord() {
        fontMetrics = new Dictionary<string, FontMetrics>();
        DefaultTextColor = ColorSpec.FromTheme(SpreadsheetGear.Themes.ColorSchemeIndex.Text1, 0);
        DefaultIndexedColor = ColorSpec.FromPaletteIndex(81);
        fontMetrics.Add("CALIBRI", new FontMetrics(2, 0));
        fontMetrics.Add("CAMBRIA", new FontMetrics(2, 0));
    }
    /// <summary>
    /// Sets every formatting field at once. The existing Differential bit is kept and the passed
    /// flags are ORed onto it; the rest of the old flag word is discarded. For example, a
    /// differential record initialized with Bold ends up with Differential | Bold.
    /// </summary>
    internal void Initialize(int size, FontFlags flags, ColorSpec color, SpreadsheetGear.UnderlineStyle underline, SpreadsheetGear.Themes.ThemeFont themeFont, byte family, byte charset, string name) {
        this.size = (ushort)size;
        this.flags = this.flags & FontFlags.Differential | flags;
        this.color = color;
        this.SetUnderlineValue(underline);
        this.SetThemeFontValue(themeFont);
        this.family = family;
        this.charset = charset;
        this.name = name;
        base.MarkModified();
    }
    /// <summary>
    /// Fills in properties that this record lacks from other. (other ^ this) &amp; other equals
    /// other &amp; ~this, so c holds the bits set in other but not here, and each set bit in c
    /// copies its value. Example: this has BoldSet and other has BoldSet | ItalicSet, so c holds
    /// ItalicSet; only italic is copied and the local bold is kept.
    /// </summary>
    internal void MergeFrom(FontRecord other) {
        FontFlags c = (other.flags ^ this.flags) & other.flags;
        if ((c & FontFlags.SizeSet) != 0) {
            this.size = other.size;
        }
        if ((c & FontFlags.SchemeSet) != 0) {
            this.SetThemeFontValue(other.GetThemeFontValue());
        }
        if ((c & FontFlags.NameSet) != 0) {
            this.name = other.name;
        }
        if ((c & FontFlags.BoldSet) != 0) {
            this.SetBoldBit(other.GetBoldBit());
        }
        if ((c & FontFlags.ItalicSet) != 0) {
            this.SetItalicBit(other.GetItalicBit());
        }
        if ((c & FontFlags.ColorSet) != 0) {
            this.color = other.color;
        }
        if ((c & FontFlags.CharsetSet) != 0) {
            this.charset = other.charset;
        }
        if ((c & FontFlags.FamilySet) != 0) {
            this.family = other.family;
        }
        if ((c & FontFlags.UnderlineSet) != 0) {
            this.SetUnderlineValue(other.GetUnderlineValue());
        }
        if ((c & FontFlags.StrikethroughSet) != 0) {
            this.SetStrikethroughBit(other.GetStrikethroughBit());
        }
        // Subscript and superscript share one set bit, so both are copied together and the pair
        // stays consistent with the source.
        if ((c & FontFlags.VerticalAlignSet) != 0) {
            this.SetSubscriptBit(other.GetSubscriptBit());
            this.SetSuperscriptBit(other.GetSuperscriptBit());
        }
        if ((c & FontFlags.OutlineSet) != 0) {
            this.SetOutlineBit(other.GetOutlineBit());
        }
        if ((c & FontFlags.ShadowSet) != 0) {
            this.SetShadowBit(other.GetShadowBit());
        }
        if ((c & FontFlags.CondenseSet) != 0) {
            this.SetCondenseBit(other.GetCondenseBit());
        }
        if ((c & FontFlags.ExtendSet) != 0) {
            this.SetExtendBit(other.GetExtendBit());
        }
        // Only the newly gained set bits are added, so a property filled by one merge is not
        // overwritten by later merges.
        this.flags |= c & FontFlags.ExplicitMask;
    }
    /// <summary>
    /// Parses a font or rPr element. It first initializes from workbook-set defaults while keeping
    /// Differential, using palette index 64 and the default theme font. Each child then overwrites
    /// one property and sets that property's set bit, and unknown children are skipped. isRun
    /// selects which name element is honored: name for style fonts, rFont for runs; the other is
    /// skipped.
    /// </summary>
    internal void ReadXml(StyleElementReader reader, bool isRun) {
        꼖 settings = base.GetWorkbookSet();
        this.Initialize(settings.GetDefaultFontSizeTwips(), FontFlags.None, ColorSpec.FromPaletteIndex(64), SpreadsheetGear.UnderlineStyle.None, settings.GetDefaultThemeFont(), 0, 0, settings.DefaultFontName);
        reader.ReadElement(() => {
            string localName = reader.LocalName();
            switch (localName) {
            case "sz":
                // sz is given in points and stored in twips: 11 becomes 220 and 10.5 becomes 210,
                // while 0.5 would give 10 and is raised to 20.
                this.size = (ushort)Math.Round(reader.ReadDoubleVal() * 20d);
                if (this.size < 20) {
                    this.size = 20;
                }
                this.flags |= FontFlags.SizeSet;
                break;
            case "name":
                // A name element clears the theme font unless a scheme element came earlier. If
                // scheme comes later it sets the theme font again, so the final theme font does
                // not depend on element order.
                if ((this.flags & FontFlags.SchemeSet) == 0) {
                    this.SetThemeFontValue(SpreadsheetGear.Themes.ThemeFont.None);
                }
                if (!isRun) {
                    this.name = reader.ReadStringVal();
                    this.flags |= FontFlags.NameSet;
                    // An empty name falls back to the workbook set's default font name, so the
                    // name is not left empty after reading.
                    if (string.IsNullOrEmpty(this.name)) {
                        this.name = settings.DefaultFontName;
                    }
                } else {
                    ((XmlPartReader)reader).SkipElement();
                }
                break;
            case "rFont":
                if ((this.flags & FontFlags.SchemeSet) == 0) {
                    this.SetThemeFontValue(SpreadsheetGear.Themes.ThemeFont.None);
                }
                if (isRun) {
                    this.name = reader.ReadStringVal();
                    this.flags |= FontFlags.NameSet;
                    if (string.IsNullOrEmpty(this.name)) {
                        this.name = settings.DefaultFontName;
                    }
                } else {
                    ((XmlPartReader)reader).SkipElement();
                }
                break;
            case "b":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Bold;
                }
                this.flags |= FontFlags.BoldSet;
                break;
            case "i":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Italic;
                }
                this.flags |= FontFlags.ItalicSet;
                break;
            case "color":
                // The color read from the element is adjusted by ResolveAutomaticAsBackground
                // before it is stored.
                this.color = reader.ReadColor(true, false);
                this.color.ResolveAutomaticAsBackground();
                this.flags |= FontFlags.ColorSet;
                break;
            case "charset":
                this.charset = (byte)reader.ReadIntVal();
                this.flags |= FontFlags.CharsetSet;
                break;
            case "family":
                this.family = (byte)reader.ReadIntVal();
                this.flags |= FontFlags.FamilySet;
                break;
            case "u":
                this.SetUnderlineValue(reader.ReadUnderline());
                this.flags |= FontFlags.UnderlineSet;
                break;
            case "strike":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Strikethrough;
                }
                this.flags |= FontFlags.StrikethroughSet;
                break;
            case "vertAlign":
                // A missing attribute gives null, which falls to default; that case and any
                // unknown value report the file as corrupt. Baseline sets only VerticalAlignSet.
                switch (reader.GetReader().GetAttribute("val")) {
                case "subscript":
                    this.flags |= FontFlags.Subscript;
                    break;
                case "superscript":
                    this.flags |= FontFlags.Superscript;
                    break;
                case "baseline":
                    break;
                default:
                    reader.ThrowCorrupt();
                    break;
                }
                this.flags |= FontFlags.VerticalAlignSet;
                break;
            case "outline":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Outline;
                }
                this.flags |= FontFlags.OutlineSet;
                break;
            case "shadow":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Shadow;
                }
                this.flags |= FontFlags.ShadowSet;
                break;
            case "condense":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Condense;
                }
                this.flags |= FontFlags.CondenseSet;
                break;
            case "extend":
                if (reader.ReadFlag()) {
                    this.flags |= FontFlags.Extend;
                }
                this.flags |= FontFlags.ExtendSet;
                break;
            case "scheme":
                this.SetThemeFontValue(ColorSchemeMapper.ParseFontScheme(reader.GetReader().GetAttribute("val")));
                this.flags |= FontFlags.SchemeSet;
                break;
            default:
                ((XmlPartReader)reader).SkipElement();
                break;
            }
        });
        // A theme font takes its name from the workbook theme, replacing any name element. This
        // also applies when no name, rFont or scheme element appeared, because the default theme
        // font from Initialize is still in effect. If the workbook has no theme, the name read
        // from the element is kept.
        if (this.GetThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None) {
            ColorSchemeMapper theme = base.GetWorkbook().GetThemeInternal();
            if (theme != null) {
                this.name = theme.GetFontName(this.GetThemeFontValue());
                if (string.IsNullOrEmpty(this.name)) {
                    this.name = settings.DefaultFontName;
                }
            }
        }
    }
    /// <summary>
    /// Fills family and charset from the metrics table only when both are zero, and at most once
    /// per record. MetricsResolved is set even when the name is not found, so later calls skip the
    /// lookup. The name is upper-cased with the workbook culture first, so a font named Calibri
    /// gets family 2 and charset 0.
    /// </summary>
    internal void ResolveMetrics() {
        if (this.family == 0 && this.charset == 0 && (this.flags & FontFlags.MetricsResolved) == 0) {
            FontMetrics metrics;
            if (fontMetrics.TryGetValue(base.GetCulture().GetCultureInfo().TextInfo.ToUpper(this.name), out metrics)) {
                this.family = metrics.Family;
                this.charset = metrics.Charset;
            }
            this.flags |= FontFlags.MetricsResolved;
        }
    }
    /// <summary>
    /// Writes a font element for the style table or an rPr element for runs. a is true for full
    /// fonts, which always write size and name, write the color unless it is automatic, and resolve
    /// metrics; differential fonts write these only when mask holds the matching bit. Boolean
    /// properties are written when true or when mask asks for them, so mask can force an explicit
    /// false. The order of the checks fixes the element order.
    /// </summary>
    internal void WriteXml(XmlPartWriter writer, bool isRun, FontFlags mask) {
        writer.WriteStartElement(isRun ? "rPr" : "font");
        bool a = (this.flags & FontFlags.Differential) == 0;
        if (this.IsBold() || (mask & FontFlags.BoldSet) != 0) {
            writer.WriteBoolElement("b", this.IsBold());
        }
        if (this.IsItalic() || (mask & FontFlags.ItalicSet) != 0) {
            writer.WriteBoolElement("i", this.IsItalic());
        }
        if (this.IsStrikethrough() || (mask & FontFlags.StrikethroughSet) != 0) {
            writer.WriteBoolElement("strike", this.IsStrikethrough());
        }
        if ((this.flags & FontFlags.Condense) != 0 || (mask & FontFlags.CondenseSet) != 0) {
            writer.WriteBoolElement("condense", (this.flags & FontFlags.Condense) != 0);
        }
        if ((this.flags & FontFlags.Extend) != 0 || (mask & FontFlags.ExtendSet) != 0) {
            writer.WriteBoolElement("extend", (this.flags & FontFlags.Extend) != 0);
        }
        if (this.IsOutline() || (mask & FontFlags.OutlineSet) != 0) {
            writer.WriteBoolElement("outline", this.IsOutline());
        }
        if (this.IsShadow() || (mask & FontFlags.ShadowSet) != 0) {
            writer.WriteBoolElement("shadow", this.IsShadow());
        }
        if (this.GetUnderline() != SpreadsheetGear.UnderlineStyle.None || (mask & FontFlags.UnderlineSet) != 0) {
            writer.WriteUnderlineElement(this.GetUnderline());
        }
        // Subscript is tested first, so a record with both bits writes subscript; with neither bit
        // but VerticalAlignSet in mask, it writes baseline.
        if (this.IsSubscript() || this.IsSuperscript() || (mask & FontFlags.VerticalAlignSet) != 0) {
            writer.WriteStartElement("vertAlign");
            writer.WriteAttribute("val", this.IsSubscript() ? "subscript" : this.IsSuperscript() ? "superscript" : "baseline");
            writer.WriteEndElement();
        }
        if (a || (mask & FontFlags.SizeSet) != 0) {
            // Converts twips back to points, so 220 is written as 11.
            writer.WriteSizeElement(this.size / 20d);
        }
        if (a || (mask & FontFlags.ColorSet) != 0) {
            // A full font omits an automatic color; a differential font with ColorSet in mask
            // always writes it.
            if (!a || !this.color.IsAutomatic()) {
                writer.WriteColorElement("color", this.color, false);
            }
        }
        if (a || (mask & FontFlags.NameSet) != 0) {
            writer.WriteEncodedValElement(isRun ? "rFont" : "name", this.name);
        }
        // Only full fonts resolve metrics, and they do so before family and charset are tested, so
        // a Calibri font with zero family writes family 2.
        if (a) {
            this.ResolveMetrics();
        }
        if (this.family != 0 || (mask & FontFlags.FamilySet) != 0) {
            // Family values above 5 are not written, even when set or requested by mask.
            if (this.family <= 5) {
                writer.WriteIntValElement("family", this.family);
            }
        }
        if (this.charset != 0 || (mask & FontFlags.CharsetSet) != 0) {
            writer.WriteIntValElement("charset", this.charset);
        }
        // A full font writes scheme whenever a theme font is set. A differential font writes it
        // only when mask carries SchemeSet, whatever the theme font value is, None included.
        if (a ? this.GetThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None : (mask & FontFlags.SchemeSet) != 0) {
            writer.WriteSchemeElement(this.GetThemeFontValue());
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Applies one nested VML markup tag to this font. Each known tag turns its style on together
    /// with its set bit, and u sets underline to Single. Unknown tags change nothing, and nothing
    /// here turns a style off.
    /// </summary>
    private void ApplyMarkupElement(DrawingPartReader reader) {
        string a = reader.LocalName();
        switch (a) {
        case "b":
            this.flags |= FontFlags.Bold | FontFlags.BoldSet;
            break;
        case "i":
            this.flags |= FontFlags.Italic | FontFlags.ItalicSet;
            break;
        case "s":
            this.flags |= FontFlags.Strikethrough | FontFlags.StrikethroughSet;
            break;
        case "sub":
            this.flags |= FontFlags.Subscript | FontFlags.VerticalAlignSet;
            break;
        case "sup":
            this.flags |= FontFlags.Superscript | FontFlags.VerticalAlignSet;
            break;
        case "u":
            this.SetUnderlineValue(SpreadsheetGear.UnderlineStyle.Single);
            this.flags |= FontFlags.UnderlineSet;
            break;
        }
    }
    /// <summary>
    /// Also called by FontTable.ReleaseAll. It releases the render data and sets the field to null,
    /// so a second call does nothing.
    /// </summary>
    internal override void OnLastRelease() {
        if (this.extraData != null) {
            this.extraData.Release();
            this.extraData = null;
        }
    }
    /// <summary>
    /// Writes a BIFF Font record in this order: size in twips; attribute bits (italic 0x2,
    /// strikethrough 0x8, outline 0x10, shadow 0x20); color index; weight 700 for bold or 400
    /// otherwise; escapement (subscript 2, superscript 1); the underline byte; family; charset; a
    /// zero byte; and the name as length, high-byte flag and characters. FontTable.ReadBiff reads
    /// the same layout.
    /// </summary>
    internal void WriteBiff(BiffRecordStream stream) {
        stream.BeginRecord(BiffRecordStream.RecordType.Font);
        ((BiffStreamBase)stream).WriteUInt16(this.GetSize());
        int value = 0;
        if (this.IsItalic()) {
            value |= 0x2;
        }
        if (this.IsStrikethrough()) {
            value |= 0x8;
        }
        if (this.IsOutline()) {
            value |= 0x10;
        }
        if (this.IsShadow()) {
            value |= 0x20;
        }
        ((BiffStreamBase)stream).WriteUInt16(value);
        // A palette index of 64 is written as 32767; when reading, ReadBiff passes the stored
        // value through ColorIndexConverter.
        value = this.GetColorIndex();
        if (value == 64) {
            value = 32767;
        }
        ((BiffStreamBase)stream).WriteUInt16(value);
        ((BiffStreamBase)stream).WriteUInt16(this.IsBold() ? 700 : 400);
        value = 0;
        if (this.IsSubscript()) {
            value |= 0x2;
        }
        if (this.IsSuperscript()) {
            value |= 0x1;
        }
        ((BiffStreamBase)stream).WriteUInt16(value);
        // Underline values of 3 and up are written as the value minus 2 with bit 0x20 set, so 3
        // becomes 0x21 and 4 becomes 0x22. ReadBiff adds 2 back when it sees 0x20 with a nonzero
        // low part.
        value = (int)this.GetUnderline();
        if (value >= 3) {
            value = value - 2 | 0x20;
        }
        stream.WriteByte(value);
        stream.WriteByte(this.family);
        stream.WriteByte(this.charset);
        stream.WriteByte(0);
        // The name length is written as a single byte. The high-byte flag is 1 only when the text
        // builder reports the name as not compressible, and WriteStringChars uses the flag to
        // choose the character encoding.
        int length = this.name.Length;
        stream.TextBuilder.SetText(this.name);
        stream.WriteByte(length);
        int highByte = !stream.TextBuilder.IsCompressible() ? 1 : 0;
        stream.WriteByte(highByte);
        stream.WriteStringChars(ref stream.TextBuilder, length, highByte);
        stream.EndRecord();
    }
    internal void ResetToDefault() {
        this.Initialize(base.GetWorkbookSet());
    }
    /// <summary>
    /// Default state for a workbook set: default size and name, DefaultTextColor, the default theme
    /// font, no underline, family and charset zero, and no style flags.
    /// </summary>
    internal void Initialize(꼖 settings) {
        this.Initialize(settings.GetDefaultFontSizeTwips(), FontFlags.None, DefaultTextColor, SpreadsheetGear.UnderlineStyle.None, settings.GetDefaultThemeFont(), 0, 0, settings.DefaultFontName);
    }
    /// <summary>
    /// Creates a record that belongs to no pool (null table) and is already in the default state.
    /// </summary>
    internal FontRecord(꼖 settings) : base(null) {
        this.Initialize(settings);
    }
    /// <summary>
    /// Resets to defaults and then replaces the whole flag word with flags, so any Differential,
    /// Frozen or set bits come only from the argument.
    /// </summary>
    internal FontRecord(FontTable table, FontFlags flags) : base(table) {
        this.ResetToDefault();
        this.flags = flags;
    }
    /// <summary>
    /// Bare record produced by CreateItem; only the name is given a value here, the empty string.
    /// </summary>
    private FontRecord(FontTable table) : base(table) {
        this.name = "";
    }
    private bool GetBoldBit() {
        return this.HasFlag(FontFlags.Bold);
    }
    private void SetBoldBit(bool value) {
        this.SetFlag(FontFlags.Bold, value);
    }
    private bool GetItalicBit() {
        return this.HasFlag(FontFlags.Italic);
    }
    private void SetItalicBit(bool value) {
        this.SetFlag(FontFlags.Italic, value);
    }
    private bool GetOutlineBit() {
        return this.HasFlag(FontFlags.Outline);
    }
    private void SetOutlineBit(bool value) {
        this.SetFlag(FontFlags.Outline, value);
    }
    private bool GetShadowBit() {
        return this.HasFlag(FontFlags.Shadow);
    }
    private void SetShadowBit(bool value) {
        this.SetFlag(FontFlags.Shadow, value);
    }
    private bool GetCondenseBit() {
        return this.HasFlag(FontFlags.Condense);
    }
    private void SetCondenseBit(bool value) {
        this.SetFlag(FontFlags.Condense, value);
    }
    private bool GetExtendBit() {
        return this.HasFlag(FontFlags.Extend);
    }
    private void SetExtendBit(bool value) {
        this.SetFlag(FontFlags.Extend, value);
    }
    private bool GetStrikethroughBit() {
        return this.HasFlag(FontFlags.Strikethrough);
    }
    private void SetStrikethroughBit(bool value) {
        this.SetFlag(FontFlags.Strikethrough, value);
    }
    private bool GetSubscriptBit() {
        return this.HasFlag(FontFlags.Subscript);
    }
    private void SetSubscriptBit(bool value) {
        this.SetFlag(FontFlags.Subscript, value);
    }
    private bool GetSuperscriptBit() {
        return this.HasFlag(FontFlags.Superscript);
    }
    private void SetSuperscriptBit(bool value) {
        this.SetFlag(FontFlags.Superscript, value);
    }
    /// <summary>
    /// HasFlag and SetFlag are where style bits are tested and toggled; SetFlag clears with the
    /// complement, so only the named bits change.
    /// </summary>
    private bool HasFlag(FontFlags flag) {
        return (this.flags & flag) != 0;
    }
    private void SetFlag(FontFlags flag, bool value) {
        if (value) {
            this.flags |= flag;
        } else {
            this.flags &= ~flag;
        }
    }
    private SpreadsheetGear.UnderlineStyle GetUnderlineValue() {
        return (SpreadsheetGear.UnderlineStyle)this.underline;
    }
    private void SetUnderlineValue(SpreadsheetGear.UnderlineStyle value) {
        this.underline = (byte)value;
    }
    private SpreadsheetGear.Themes.ThemeFont GetThemeFontValue() {
        return (SpreadsheetGear.Themes.ThemeFont)this.themeFont;
    }
    private void SetThemeFontValue(SpreadsheetGear.Themes.ThemeFont value) {
        this.themeFont = (byte)value;
    }
    /// <summary>
    /// Returns only bits 16 to 30 (ExplicitMask), which are the per-property set bits.
    /// </summary>
    internal FontFlags GetExplicitFlags() {
        return this.flags & FontFlags.ExplicitMask;
    }
    /// <summary>
    /// A null record counts as having no explicit bits, so null matches a record whose ExplicitMask
    /// bits are all clear, and two nulls match.
    /// </summary>
    internal static bool HaveSameExplicitFlags(FontRecord first, FontRecord second) {
        FontFlags firstFlags = first != null ? first.GetExplicitFlags() : FontFlags.None;
        FontFlags secondFlags = second != null ? second.GetExplicitFlags() : FontFlags.None;
        return firstFlags == secondFlags;
    }
    /// <summary>
    /// The Is...Set and Set...Set pairs below read or toggle one explicit bit each without changing
    /// the property value itself.
    /// </summary>
    internal bool IsBoldSet() {
        return (this.flags & FontFlags.BoldSet) != 0;
    }
    internal void SetBoldSet(bool value) {
        if (value) {
            this.flags |= FontFlags.BoldSet;
        } else {
            this.flags &= ~FontFlags.BoldSet;
        }
    }
    internal bool IsBoldOrItalicSet() {
        return (this.flags & (FontFlags.BoldSet | FontFlags.ItalicSet)) != 0;
    }
    internal bool IsItalicSet() {
        return (this.flags & FontFlags.ItalicSet) != 0;
    }
    internal void SetItalicSet(bool value) {
        if (value) {
            this.flags |= FontFlags.ItalicSet;
        } else {
            this.flags &= ~FontFlags.ItalicSet;
        }
    }
    internal bool IsColorSet() {
        return (this.flags & FontFlags.ColorSet) != 0;
    }
    internal void SetColorSet(bool value) {
        if (value) {
            this.flags |= FontFlags.ColorSet;
        } else {
            // The mask keeps every defined bit except ColorSet (bit 25). AppearanceSet covers
            // every other set bit except SchemeSet, and SchemeSet is listed on its own, so the
            // result is the same as clearing ColorSet alone.
            this.flags &= FontFlags.CoreMask | FontFlags.Frozen | FontFlags.MetricsResolved | FontFlags.SchemeSet | FontFlags.AppearanceSet | FontFlags.Differential;
        }
    }
    internal bool IsSizeSet() {
        return (this.flags & FontFlags.SizeSet) != 0;
    }
    internal void SetSizeSet(bool value) {
        if (value) {
            this.flags |= FontFlags.SizeSet;
        } else {
            this.flags &= ~FontFlags.SizeSet;
        }
    }
    internal bool IsNameSet() {
        return (this.flags & FontFlags.NameSet) != 0;
    }
    internal void SetNameSet(bool value) {
        if (value) {
            this.flags |= FontFlags.NameSet;
        } else {
            this.flags &= ~FontFlags.NameSet;
        }
    }
    internal bool IsStrikethroughSet() {
        return (this.flags & FontFlags.StrikethroughSet) != 0;
    }
    internal void SetStrikethroughSet(bool value) {
        if (value) {
            this.flags |= FontFlags.StrikethroughSet;
        } else {
            this.flags &= ~FontFlags.StrikethroughSet;
        }
    }
    internal bool IsUnderlineSet() {
        return (this.flags & FontFlags.UnderlineSet) != 0;
    }
    internal void SetUnderlineSet(bool value) {
        if (value) {
            this.flags |= FontFlags.UnderlineSet;
        } else {
            this.flags &= ~FontFlags.UnderlineSet;
        }
    }
    internal bool IsVerticalAlignSet() {
        return (this.flags & FontFlags.VerticalAlignSet) != 0;
    }
    internal void SetVerticalAlignSet(bool value) {
        if (value) {
            this.flags |= FontFlags.VerticalAlignSet;
        } else {
            this.flags &= ~FontFlags.VerticalAlignSet;
        }
    }
    internal FontFlags GetFlags() {
        return this.flags;
    }
    /// <summary>
    /// Frozen is bit 14, outside both CoreMask and ExplicitMask, so toggling it does not affect
    /// equivalence, hashing or MergeFrom.
    /// </summary>
    internal bool IsFrozen() {
        return (this.flags & FontFlags.Frozen) != 0;
    }
    internal void Unfreeze() {
        this.flags &= ~FontFlags.Frozen;
    }
    internal void Freeze() {
        this.flags |= FontFlags.Frozen;
    }
    /// <summary>
    /// Differential changes how GetComparableFlags and WriteXml treat the record; Reset and
    /// Initialize both keep it.
    /// </summary>
    internal void MarkDifferential() {
        this.flags |= FontFlags.Differential;
    }
    internal void ClearDifferential() {
        this.flags &= ~FontFlags.Differential;
    }
    /// <summary>
    /// Clears every set bit while keeping style values, Frozen, MetricsResolved and Differential.
    /// </summary>
    internal void ClearExplicitFlags() {
        this.flags &= ~FontFlags.ExplicitMask;
    }
    /// <summary>
    /// Pool of shared font records for one workbook; the workbook and 23 are passed to the base
    /// pool. It also reads and writes font tables and rich-text runs, taking spare records and
    /// interning them.
    /// </summary>
    internal class FontTable : SharedItem<FontRecord, FontRecord.FontTable>.Pool {
        internal FontTable(Workbook workbook) : base(workbook, 23) {
        }
        internal void ReleaseFont(FontRecord font) {
            font.OnLastRelease();
        }
        /// <summary>
        /// Calls OnLastRelease on every pooled font, in no particular order, which releases their
        /// render data.
        /// </summary>
        internal void ReleaseAll() {
            this.ForEachUnordered(new Action<FontRecord>(this.ReleaseFont));
        }
        /// <summary>
        /// Builds a new run array with the same positions, each font passed through Share into this
        /// pool. When retain is true, each shared font gets an extra reference. The input array is
        /// left unchanged.
        /// </summary>
        internal EscapedNameBuffer.NameEntry[] CopyRuns(EscapedNameBuffer.NameEntry[] runs, Workbook source, bool retain) {
            EscapedNameBuffer.NameEntry[] newRuns = new EscapedNameBuffer.NameEntry[runs.Length];
            for (int i = 0; i < runs.Length; i++) {
                int cch = runs[i].GetPosition();
                FontRecord font = this.Share(runs[i].GetFont());
                newRuns[i] = new EscapedNameBuffer.NameEntry(cch, font);
                if (retain) {
                    font.AddReference();
                }
            }
            return newRuns;
        }
        internal FontRecord GetFont(int size, FontFlags flags, string name) {
            return this.GetFont(size, flags, FontRecord.DefaultTextColor, 0, name);
        }
        /// <summary>
        /// Takes a spare record and fills it with no underline, no theme font and family 0. Callers
        /// must use the record that Intern returns, not the spare.
        /// </summary>
        internal FontRecord GetFont(int size, FontFlags flags, ColorSpec color, byte charset, string name) {
            FontRecord temp = this.TakeSpare();
            temp.Initialize(size, flags, color, SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.Themes.ThemeFont.None, 0, charset, name);
            return this.Intern(temp);
        }
        internal override FontRecord CreateItem() {
            return new FontRecord(this);
        }
        /// <summary>
        /// Inverse of FontRecord.WriteBiff: the same bit positions map back to style flags, a
        /// weight of 700 or more means bold, and a height below 20 twips is raised to 20. An empty
        /// name falls back to the document's default font name.
        /// </summary>
        internal FontRecord ReadBiff(BiffRecordStream stream) {
            ushort dyHeight = ((BiffStreamBase)stream).ReadUInt16();
            ushort grbit = ((BiffStreamBase)stream).ReadUInt16();
            FontFlags fontflags = FontFlags.None;
            if ((grbit & 0x2) != 0) {
                fontflags |= FontFlags.Italic;
            }
            if ((grbit & 0x8) != 0) {
                fontflags |= FontFlags.Strikethrough;
            }
            if ((grbit & 0x10) != 0) {
                fontflags |= FontFlags.Outline;
            }
            if ((grbit & 0x20) != 0) {
                fontflags |= FontFlags.Shadow;
            }
            ushort icv = (ushort)SpreadsheetGear.ColorIndexConverter.PaletteIndexOrAutomatic(((BiffStreamBase)stream).ReadUInt16());
            if (((BiffStreamBase)stream).ReadUInt16() >= 700) {
                fontflags |= FontFlags.Bold;
            }
            grbit = ((BiffStreamBase)stream).ReadUInt16();
            if ((grbit & 0x2) != 0) {
                fontflags |= FontFlags.Subscript;
            }
            if ((grbit & 0x1) != 0) {
                fontflags |= FontFlags.Superscript;
            }
            grbit = ((BiffStreamBase)stream).ReadByte();
            SpreadsheetGear.UnderlineStyle underline = (SpreadsheetGear.UnderlineStyle)(grbit & 0x3);
            // The underline low part is only raised when it is nonzero: 0x22 has low part 2 and
            // bit 0x20 set, so it yields 4, while 0x20 alone stays None.
            if (underline != SpreadsheetGear.UnderlineStyle.None && (grbit & 0x20) != 0) {
                underline = (SpreadsheetGear.UnderlineStyle)((int)underline + 2);
            }
            byte bFamily = ((BiffStreamBase)stream).ReadByte();
            byte bCharSet = ((BiffStreamBase)stream).ReadByte();
            stream.Skip(1);
            int cch = ((BiffStreamBase)stream).ReadByte();
            int highByte = ((BiffStreamBase)stream).ReadByte();
            // The name characters are read into the document's shared address buffer, which is
            // converted with ToString just below.
            stream.ReadStringChars(cch, highByte, ref stream.Document.addressBuffer);
            FontRecord font = this.TakeSpare();
            if (dyHeight < 20) {
                dyHeight = 20;
            }
            string name = stream.Document.addressBuffer.ToString();
            if (string.IsNullOrEmpty(name)) {
                name = stream.Document.DefaultFontName;
            }
            font.Initialize(dyHeight, fontflags, ColorSpec.FromPaletteIndex(icv), underline, SpreadsheetGear.Themes.ThemeFont.None, bFamily, bCharSet, name);
            // The interned record is added to the stream's font list with a reference, so the list
            // follows the file's record order.
            font = this.Intern(font);
            stream.Cache.FontList.AddAndReference(font);
            return font;
        }
        /// <summary>
        /// count, when present, only pre-sizes the pool; the fonts actually read are the font
        /// children that appear.
        /// </summary>
        internal void ReadFontTable(StyleElementReader reader) {
            int count;
            if (reader.TryGetIntAttribute("count", out count)) {
                this.CheckGrowSize(count);
            }
            reader.ReadChildren(() => {
                if (reader.LocalName() == "font") {
                    this.ReadFont(reader);
                } else {
                    ((XmlPartReader)reader).SkipElement();
                }
            });
        }
        /// <summary>
        /// Reads a SpreadsheetML rich string into text and runs. Lambdas cannot capture ref
        /// parameters, so the buffer and run array are kept in locals during the callback and
        /// copied back at the end. Plain t elements append text with no run entry, r elements go
        /// through ReadRun, and phonetic elements are skipped. runs stays null when no run carries
        /// properties.
        /// </summary>
        internal void ReadRichText(StyleElementReader reader, ref EscapedNameBuffer text, out EscapedNameBuffer.NameEntry[] runs) {
            EscapedNameBuffer buffer = text;
            buffer.SetLength(0);
            EscapedNameBuffer.NameEntry[] entries = null;
            reader.ReadElement(() => {
                string localName = reader.LocalName();
                switch (localName) {
                case "t":
                    if (reader.GetReader().IsEmptyElement) {
                        break;
                    }
                    bool preserveSpace = false;
                    ((XmlPartReader)reader).ReadAttributes(ref preserveSpace);
                    if (!((XmlPartReader)reader).ReadToTextOrSignificantWhitespace()) {
                        break;
                    }
                    reader.CopyValue(ref buffer, preserveSpace);
                    break;
                case "r":
                    this.ReadRun(reader, ref buffer, ref entries);
                    break;
                case "rPh":
                case "phoneticPr":
                    reader.SkipElement();
                    break;
                default:
                    ((XmlPartReader)reader).SkipElement();
                    break;
                }
            });
            text = buffer;
            runs = entries;
        }
        /// <summary>
        /// Without runs, the whole buffer goes into one t element. Otherwise each r covers from
        /// offset up to the next run start or the end of the text. Example: HelloWorld with runs at
        /// 0 and 5 writes two r elements holding Hello and World, each with its rPr. With a single
        /// run at 3, the first r holds three characters and has no rPr.
        /// </summary>
        internal void WriteRichText(XmlPartWriter writer, string elementName, ref EscapedNameBuffer text, EscapedNameBuffer.NameEntry[] runs) {
            writer.WriteStartElement(elementName);
            if (runs == null) {
                writer.WriteBufferElement("t", ref text);
            } else {
                int offset = 0;
                int run_i = 0;
                while (offset < text.Length()) {
                    writer.WriteStartElement("r");
                    if (run_i < runs.Length && offset == runs[run_i].GetPosition()) {
                        runs[run_i].GetFont().WriteXml(writer, true, FontFlags.None);
                        run_i++;
                    }
                    int run_end = run_i < runs.Length ? runs[run_i].GetPosition() : text.Length();
                    writer.WriteBufferElement("t", ref text, offset, run_end - offset);
                    offset = run_end;
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Reads one r element. An rPr starts from a copy of the default font, is parsed as run
        /// properties and is interned. The next t appends its text and records a run at that text's
        /// start position. runFont is then cleared, so a t without a preceding rPr adds text but no
        /// run entry.
        /// </summary>
        private void ReadRun(StyleElementReader reader, ref EscapedNameBuffer text, ref EscapedNameBuffer.NameEntry[] runs) {
            FontRecord runFont = null;
            EscapedNameBuffer buffer = text;
            EscapedNameBuffer.NameEntry[] entries = runs;
            reader.ReadChildren(() => {
                switch (reader.LocalName()) {
                case "t":
                    int start = buffer.Length();
                    bool preserveSpace = false;
                    ((XmlPartReader)reader).ReadAttributes(ref preserveSpace);
                    if (!reader.GetReader().IsEmptyElement && ((XmlPartReader)reader).ReadToTextOrSignificantWhitespace()) {
                        reader.CopyValue(ref buffer, preserveSpace);
                    }
                    if (runFont == null) {
                        break;
                    }
                    entries = EscapedNameBuffer.NameEntry.NameEntryArray.Append(entries, start, runFont);
                    runFont = null;
                    break;
                case "rPr":
                    runFont = this.CreateCopy(this.GetWorkbook().GetDefaultFont());
                    runFont.ReadXml(reader, true);
                    runFont = this.Intern(runFont);
                    break;
                default:
                    ((XmlPartReader)reader).SkipElement();
                    break;
                }
            });
            text = buffer;
            runs = entries;
        }
        /// <summary>
        /// Writes the count attribute and then every font, in list order, as a full style font with
        /// no mask, so position in the list is the font's index in the written table.
        /// </summary>
        internal void WriteFontTable(XmlPartWriter writer, List<FontRecord> fonts) {
            writer.WriteStartElement("fonts");
            int count = fonts.Count;
            writer.WriteIntAttribute("count", count);
            for (int i = 0; i < count; i++) {
                fonts[i].WriteXml(writer, false, FontFlags.None);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Reads one style-table font, interns it, and adds it with a reference to the package's
        /// font list, so fonts are indexed in the order they are read.
        /// </summary>
        internal void ReadFont(StyleElementReader reader) {
            FontRecord font = this.TakeSpare();
            font.Initialize(this.GetWorkbookSet().GetDefaultFontSizeTwips(), FontFlags.None, FontRecord.DefaultTextColor, SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.Themes.ThemeFont.None, 0, 0, this.GetWorkbookSet().DefaultFontName);
            font.ReadXml(reader, false);
            font = this.Intern(font);
            reader.GetPackage().StyleTables.FontList.AddAndReference(font);
        }
        /// <summary>
        /// Writes the default font four times to fill slots 0 to 3 and gives it slot index 0. Every
        /// other pooled font follows in pool order from slot 4. Example: the default plus two more
        /// fonts produce six records, and the two others get slots 4 and 5.
        /// </summary>
        internal void WriteBiff(BiffRecordStream stream) {
            FontRecord target = this.GetWorkbook().GetDefaultFont();
            ((IndexedItem<FontRecord>)target).SetSlotIndex(0);
            for (int i = 0; i < 4; i++) {
                target.WriteBiff(stream);
            }
            int nextIndex = 4;
            this.ForEachOrdered(delegate (FontRecord font) {
                // The reference comparison skips only the default record, which has already been
                // written.
                if ((object)font != (object)target) {
                    ((IndexedItem<FontRecord>)font).SetSlotIndex(nextIndex++);
                    font.WriteBiff(stream);
                }
            });
        }
        /// <summary>
        /// Reads VML rich text in which each font child becomes one run and other children are
        /// skipped. It uses the same local-copy pattern as the XML reader, because ref parameters
        /// cannot be used inside the lambda.
        /// </summary>
        internal void ReadRichText(DrawingPartReader reader, ref EscapedNameBuffer text, out EscapedNameBuffer.NameEntry[] runs) {
            EscapedNameBuffer buffer = text;
            buffer.SetLength(0);
            EscapedNameBuffer.NameEntry[] entries = null;
            reader.ReadChildren((string)null, () => {
                if (reader.LocalName() == "font") {
                    this.ReadMarkupFont(reader, ref buffer, ref entries);
                } else {
                    reader.SkipElement();
                }
            });
            text = buffer;
            runs = entries;
        }
        /// <summary>
        /// Builds a run font from a copy of the default font plus the face, size and color
        /// attributes. size is taken directly as twips and clamped to at least 20. color accepts
        /// auto, a # hex value or a palette index, and an empty value keeps the default color. The
        /// element's content then adds text and styles, and the font is interned and appended as a
        /// run starting where this element's text began.
        /// </summary>
        private void ReadMarkupFont(DrawingPartReader reader, ref EscapedNameBuffer text, ref EscapedNameBuffer.NameEntry[] runs) {
            꼖 settings = this.GetWorkbookSet();
            FontRecord font = this.CreateCopy(this.GetWorkbook().GetDefaultFont());
            reader.ForEachAttribute(() => {
                switch (reader.CurrentLocalName()) {
                case "face":
                    string face = reader.GetValue();
                    if (string.IsNullOrEmpty(face)) {
                        face = settings.DefaultFontName;
                    }
                    font.name = face;
                    font.flags |= FontFlags.NameSet;
                    break;
                case "size":
                    ushort d = (ushort)reader.ReadInt();
                    if (d < 20) {
                        d = 20;
                    }
                    font.size = d;
                    font.flags |= FontFlags.SizeSet;
                    break;
                case "color":
                    string value = reader.GetValue();
                    if (value.Length > 0) {
                        if (value == "auto") {
                            font.color = ColorSpec.eef;
                        } else if (value[0] == '#') {
                            font.color = ColorSpec.FromHex(value.Substring(1));
                        } else {
                            int index = reader.ReadInt();
                            font.color = ColorSpec.FromPaletteIndex(index);
                        }
                    }
                    break;
                default:
                    reader.NoOp();
                    break;
                }
            });
            int start = text.Length();
            this.ReadMarkupContent(reader, font, ref text);
            font = this.Intern(font);
            runs = EscapedNameBuffer.NameEntry.NameEntryArray.Append(runs, start, font);
        }
        /// <summary>
        /// Walks the font element's content one node per recursive call. Text is appended, start
        /// tags apply their style to the whole run font, and end tags other than font continue the
        /// walk. Because of this, text inside a b tag and text after it share one font. The walk
        /// stops at the font end tag, on an empty element once its style is applied, and on any
        /// other node type such as whitespace, since the switch has no default.
        /// </summary>
        private void ReadMarkupContent(DrawingPartReader reader, FontRecord font, ref EscapedNameBuffer text) {
            XmlReader xmlReader = reader.GetReader();
            if (!xmlReader.IsEmptyElement) {
                reader.ReadNext();
                switch (xmlReader.NodeType) {
                case XmlNodeType.Text:
                    text.Append(xmlReader.Value);
                    this.ReadMarkupContent(reader, font, ref text);
                    break;
                case XmlNodeType.Element:
                    font.ApplyMarkupElement(reader);
                    this.ReadMarkupContent(reader, font, ref text);
                    break;
                case XmlNodeType.EndElement:
                    if (xmlReader.LocalName != "font") {
                        this.ReadMarkupContent(reader, font, ref text);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Writes VML font markup only when runs exist; with no runs it writes nothing. Each
        /// segment opens a font element with face, size in twips and color, then one nested element
        /// per active style, and writes the escaped text. It then closes as many elements as it
        /// opened, counted in ancestor_count, which starts at 1 for the font element itself.
        /// </summary>
        internal void WriteRichText(VmlShapeWriter writer, ref EscapedNameBuffer text, EscapedNameBuffer.NameEntry[] runs) {
            if (runs != null) {
                int offset = 0;
                int run_i = 0;
                while (offset < text.Length()) {
                    writer.WriteStartElement("font");
                    int ancestor_count = 1;
                    // Text before the first run start is written in the workbook's default font,
                    // which a font element's missing attributes also read back as.
                    FontRecord font = run_i < runs.Length && offset == runs[run_i].GetPosition() ? runs[run_i++].GetFont() : this.GetWorkbook().GetDefaultFont();
                    writer.WriteAttribute("face", font.name);
                    ((XmlPartWriter)writer).WriteIntAttribute("size", (int)font.size);
                    writer.WriteColorAttribute("color", ref font.color);
                    if (font.GetBoldBit()) {
                        writer.WriteStartElement("b");
                        ancestor_count++;
                    }
                    if (font.GetItalicBit()) {
                        writer.WriteStartElement("i");
                        ancestor_count++;
                    }
                    if (font.GetUnderlineValue() != SpreadsheetGear.UnderlineStyle.None) {
                        writer.WriteStartElement("u");
                        ancestor_count++;
                    }
                    if (font.GetStrikethroughBit()) {
                        writer.WriteStartElement("s");
                        ancestor_count++;
                    }
                    // Subscript wins when both bits are set, matching WriteXml.
                    if (font.GetSubscriptBit()) {
                        writer.WriteStartElement("sub");
                        ancestor_count++;
                    } else if (font.GetSuperscriptBit()) {
                        writer.WriteStartElement("sup");
                        ancestor_count++;
                    }
                    int run_end = run_i < runs.Length ? runs[run_i].GetPosition() : text.Length();
                    text.WriteEscaped(((XmlPartWriter)writer).GetXmlWriter(), offset, run_end - offset);
                    offset = run_end;
                    for (int j = 0; j < ancestor_count; j++) {
                        ((XmlPartWriter)writer).WriteEndElement();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Family and charset pair for the metrics table; the int arguments are cast to bytes.
    /// </summary>
    private class FontMetrics {
        internal readonly byte Family;
        internal readonly byte Charset;
        internal FontMetrics(int family, int charset) {
            this.Family = (byte)family;
            this.Charset = (byte)charset;
        }
    }
    /// <summary>
    /// Bits 0 to 13 (CoreMask) hold style values, bit 14 is Frozen, bit 15 is MetricsResolved, bits
    /// 16 to 30 (ExplicitMask) are the per-property set bits, and bit 31 is Differential.
    /// AppearanceSet groups every set bit except ColorSet and SchemeSet, and
    /// BoldItalicStrikethrough is 1 | 2 | 8.
    /// </summary>
    [Flags]
    internal enum FontFlags : uint {
        None = 0u,
        Bold = 1u,
        Italic = 2u,
        Strikethrough = 8u,
        Outline = 16u,
        Shadow = 32u,
        Subscript = 64u,
        Superscript = 128u,
        Condense = 256u,
        Extend = 512u,
        BoldItalicStrikethrough = 11u,
        CoreMask = 16383u,
        Frozen = 16384u,
        MetricsResolved = 32768u,
        NameSet = 65536u,
        CharsetSet = 131072u,
        FamilySet = 262144u,
        BoldSet = 524288u,
        ItalicSet = 1048576u,
        StrikethroughSet = 2097152u,
        ShadowSet = 4194304u,
        CondenseSet = 8388608u,
        ExtendSet = 16777216u,
        ColorSet = 33554432u,
        SizeSet = 67108864u,
        UnderlineSet = 134217728u,
        VerticalAlignSet = 268435456u,
        SchemeSet = 536870912u,
        OutlineSet = 1073741824u,
        AppearanceSet = 1576992768u,
        Differential = 2147483648u,
        ExplicitMask = 2147418112u,
    }
}
