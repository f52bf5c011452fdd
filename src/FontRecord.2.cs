/*
 * Holds one font's formatting (size, flag bits, color, underline, theme font, family, charset and
 * name) and moves it between binary font records, SpreadsheetML font and rich-text XML, and an
 * HTML-like font markup. The nested Collection creates records, fills a freshly initialized record
 * from each format and then continues with the instance its own 빏 call returns. For rich text it
 * also splits text into runs at each run start. A single flags field packs style values, two
 * bookkeeping bits, a set of specified bits that mark which properties a partial font carries, and
 * the Differential bit itself. Equality and hashing look only at the flag subset chosen by
 * ComparableFlags, so the bookkeeping bits never make otherwise equal fonts differ.
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Records are compared through EqualsFont, reached by the sg_앛 interface member, and hashed by
/// GetHashCode. Family and charset take part in neither, so two records that differ only there are
/// treated as equal.
/// </summary>
internal class FontRecord : sg_옡<FontRecord, FontRecord.Collection>, sg_앛<FontRecord>
{
    /// <summary>
    /// Every reader in this collection fills a record and then uses the instance returned by this.빏
    /// from then on, so callers receive that returned instance rather than the one first built.
    /// </summary>
    internal class Collection : sg_옡<FontRecord, FontRecord.Collection>.nj
    {
        internal Collection(sg_쌵 owner) : base(owner, 23)
        {
        }
        
        /// <summary>
        /// Only forwards to the font's 숢, which disposes the render cache and clears the reference
        /// when there is one, and does nothing otherwise.
        /// </summary>
        internal void ReleaseCache(FontRecord font)
        {
            font.숢();
        }
        
        internal void ReleaseCaches()
        {
            ((sg_앦<FontRecord>.gy)this).븹(new Action<FontRecord>(this.ReleaseCache));
        }
        
        /// <summary>
        /// Returns a new array of the same length and leaves the input array unmodified. Each entry
        /// keeps the source run's start and takes the font that this.비 gives for the source run's
        /// font. When clearRetained is true, 빻 is called on each resulting font as it is stored. An
        /// empty input gives an empty array.
        /// </summary>
        internal sg_잗.ug[] CopyRuns(sg_잗.ug[] runs, sg_쌵 owner, bool clearRetained)
        {
            sg_잗.ug[] array = new sg_잗.ug[runs.Length];
            for (int i = 0; i < runs.Length; i++)
            {
                int start = runs[i].븹();
                FontRecord font = this.비(runs[i].비());
                array[i] = new sg_잗.ug(start, font);
                if (clearRetained)
                {
                    font.빻();
                }
            }
            return array;
        }
        
        /// <summary>
        /// Builds a record with no underline, no theme font and family 0. Because Initialize keeps
        /// only the Differential bit of the old flags, every other bit comes from fontFlags alone.
        /// </summary>
        internal FontRecord GetOrCreate(int fontSize, FontFlags fontFlags, sg_쑴 fontColor, byte fontCharset, string fontName)
        {
            FontRecord font = base.븹();
            font.Initialize(fontSize, fontFlags, fontColor, SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.Themes.ThemeFont.None, 0, fontCharset, fontName);
            return this.빏(font);
        }
        
        /// <summary>
        /// Supplies new records through the private constructor, whose only setup is an empty name.
        /// </summary>
        internal override FontRecord 숭()
        {
            return new FontRecord(this);
        }
        
        /// <summary>
        /// Reads the fields in a fixed order: size, option bits, color index, weight,
        /// vertical-position bits, underline, family, charset, one skipped byte, name length, name
        /// options and the name. Each call consumes the next field, so the reads cannot be
        /// reordered. WriteBiff writes the same layout, so a change here needs the matching change
        /// there.
        /// </summary>
        internal FontRecord ReadBiff(sg_쎂 reader)
        {
            ushort num = ((sg_썷)reader).빰();
            ushort num2 = ((sg_썷)reader).빰();
            FontFlags fontFlags = FontFlags.None;
            // Option bits are 2 for italic, 8 for strikethrough, 16 for outline and 32 for shadow.
            // Other bits are ignored, and WriteBiff sets exactly these four.
            if ((num2 & 2) != 0)
            {
                fontFlags |= FontFlags.Italic;
            }
            if ((num2 & 8) != 0)
            {
                fontFlags |= FontFlags.Strikethrough;
            }
            if ((num2 & 16) != 0)
            {
                fontFlags |= FontFlags.Outline;
            }
            if ((num2 & 32) != 0)
            {
                fontFlags |= FontFlags.Shadow;
            }
            // The raw color index goes through sg_윈.빏 and is kept for sg_쑴.빏 below.
            ushort num3 = (ushort)sg_윈.빏(((sg_썷)reader).빰());
            // Only the threshold matters: a weight of 700 or more reads as bold, so a weight such
            // as 600 reads as regular and WriteBiff later writes 400 for it.
            if (((sg_썷)reader).빰() >= 700)
            {
                fontFlags |= FontFlags.Bold;
            }
            // Vertical position uses bit 2 for subscript and bit 1 for superscript. If both are
            // set, both flags are set, and WriteXml and WriteHtmlRichText then treat the font as
            // subscript.
            num2 = ((sg_썷)reader).빰();
            if ((num2 & 2) != 0)
            {
                fontFlags |= FontFlags.Subscript;
            }
            if ((num2 & 1) != 0)
            {
                fontFlags |= FontFlags.Superscript;
            }
            num2 = ((sg_썷)reader).뺲();
            // The low two bits give the style directly, and bit 32 on a nonzero style raises it by
            // two. For example, 33 gives 1 and then 3, and 34 gives 4. WriteBiff reverses this by
            // writing any style of 3 or more as the style minus 2, with bit 32 set.
            SpreadsheetGear.UnderlineStyle underlineStyle = (SpreadsheetGear.UnderlineStyle)(num2 & 3);
            if (underlineStyle != SpreadsheetGear.UnderlineStyle.None && (num2 & 32) != 0)
            {
                underlineStyle += 2;
            }
            byte fontFamily = ((sg_썷)reader).뺲();
            byte fontCharset = ((sg_썷)reader).뺲();
            // Skips the one byte that WriteBiff writes as 0 after the charset.
            reader.뺜(1);
            int nameLength = ((sg_썷)reader).뺲();
            int nameOptions = ((sg_썷)reader).뺲();
            // The name lands in reader.뻩().efc and is turned into a string only after the record
            // has been obtained.
            reader.빏(nameLength, nameOptions, ref reader.뻩().efc);
            FontRecord font = base.븹();
            // Sizes below 20 are raised to 20, the same floor the XML and HTML readers apply.
            if (num < 20)
            {
                num = 20;
            }
            string text = reader.뻩().efc.ToString();
            // A name that sg_웆.빏 rejects falls back to the settings' default font name.
            if (!sg_웆.빏(text))
            {
                text = reader.뻩().get_DefaultFontName();
            }
            font.Initialize((int)num, fontFlags, sg_쑴.빏((int)num3), underlineStyle, SpreadsheetGear.Themes.ThemeFont.None, fontFamily, fontCharset, text);
            // From here on the returned instance is used, including for the registration on
            // reader.dcr below.
            font = this.빏(font);
            reader.dcr.뺆.비(font);
            return font;
        }
        
        /// <summary>
        /// The optional count attribute is passed to this.빥 before any font is read, and nothing is
        /// passed when it is absent. Each font child becomes one record through ReadFontXml, in
        /// document order, and other children are skipped.
        /// </summary>
        internal void ReadFontsXml(sg_셆 reader)
        {
            int count;
            if (reader.븹("count", out count))
            {
                this.빥(count);
            }
            reader.븹(new SimpleCallback(() =>
            {
                if (reader.LocalName() == "font")
                {
                    this.ReadFontXml(reader);
                    return;
                }
                ((XmlPartReader)reader).SkipIgnorable();
            }));
        }
        
        /// <summary>
        /// The ref text is copied into a local because C# lambdas cannot capture ref parameters,
        /// and the local is written back only after the whole element has been read. runs comes
        /// back null when no run carried an rPr, which WriteRichTextXml then treats as plain text.
        /// </summary>
        internal void ReadRichTextXml(sg_셆 reader, ref sg_잗 text, out sg_잗.ug[] runs)
        {
            sg_잗 value = text;
            value.뺲(0);
            sg_잗.ug[] fontRuns = null;
            reader.비(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                // An empty t element, or one that reaches no text or significant whitespace, adds
                // nothing. Otherwise its text is appended, and whitespace is kept when the
                // preserve attribute was set.
                case "t":
                    if (reader.GetReader().IsEmptyElement)
                    {
                        break;
                    }
                    bool preserve = false;
                    ((XmlPartReader)reader).ReadAttributes(ref preserve);
                    if (!((XmlPartReader)reader).ReadToTextOrSignificantWhitespace())
                    {
                        break;
                    }
                    reader.븹(ref value, preserve);
                    return;
                // Runs append to the same local text, so their starts are offsets into the
                // combined string.
                case "r":
                    this.ReadRunXml(reader, ref value, ref fontRuns);
                    return;
                // Phonetic elements are skipped whole, so their text never reaches the returned
                // text.
                case "rPh":
                case "phoneticPr":
                    ((XmlPartReader)reader).SkipElement();
                    return;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
                }
            }));
            text = value;
            runs = fontRuns;
        }
        
        /// <summary>
        /// With null runs, the whole text goes into one t element. Otherwise the text is cut at
        /// each run start into r elements, and a segment gets an rPr only when it begins exactly at
        /// the next unconsumed run start. For text of length 10 with starts 3 and 7, the output is
        /// an r with t[0,3), then an r with rPr and t[3,7), then an r with rPr and t[7,10). The
        /// loop relies on starts being ascending and no greater than the text length.
        /// </summary>
        internal void WriteRichTextXml(XmlPartWriter writer, string elementName, ref sg_잗 text, sg_잗.ug[] runs)
        {
            writer.WriteStartElement(elementName);
            if (runs == null)
            {
                writer.븹("t", ref text);
            }
            else
            {
                int i = 0;
                int num = 0;
                while (i < text.뻿())
                {
                    writer.WriteStartElement("r");
                    if (num < runs.Length && i == runs[num].븹())
                    {
                        runs[num].비().WriteXml(writer, true, FontFlags.None);
                        num++;
                    }
                    // A segment ends at the next unconsumed run start, or at the text end after
                    // the last run.
                    int num2 = (num < runs.Length) ? runs[num].븹() : text.뻿();
                    writer.븹("t", ref text, i, num2 - i);
                    i = num2;
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Handles one r element. An rPr sets the pending font, and the next t both appends its
        /// text and records a run at the length the text had before that append. A t seen with no
        /// pending font adds text but no run. The pending font is cleared after one use, so an rPr
        /// that follows its t is not applied.
        /// </summary>
        private void ReadRunXml(sg_셆 reader, ref sg_잗 text, ref sg_잗.ug[] runs)
        {
            FontRecord runFont = null;
            sg_잗 value = text;
            sg_잗.ug[] fontRuns = runs;
            reader.븹(new SimpleCallback(() =>
            {
                switch (reader.LocalName())
                {
                case "t":
                    // The start is taken before appending, so the run begins at this t element's
                    // first character.
                    int start = value.뻿();
                    bool preserve = false;
                    ((XmlPartReader)reader).ReadAttributes(ref preserve);
                    if (!reader.GetReader().IsEmptyElement && ((XmlPartReader)reader).ReadToTextOrSignificantWhitespace())
                    {
                        reader.븹(ref value, preserve);
                    }
                    if (runFont == null)
                    {
                        break;
                    }
                    // The run is recorded even when the t element was empty or had no text, which
                    // gives a zero-length run at start.
                    fontRuns = sg_잗.ug.uh.븹(fontRuns, start, runFont);
                    runFont = null;
                    return;
                case "rPr":
                    // The run font starts from this.빥 applied to this.빰().쁔() and is then read by
                    // ReadXml in rich-text mode. ReadXml begins by calling Initialize with
                    // settings defaults, so any property the rPr leaves out ends up at those
                    // defaults.
                    runFont = this.빥(this.빰().쁔());
                    runFont.ReadXml(reader, true);
                    runFont = this.빏(runFont);
                    return;
                default:
                    ((XmlPartReader)reader).SkipIgnorable();
                    break;
                }
            }));
            text = value;
            runs = fontRuns;
        }
        
        /// <summary>
        /// count is the list length, and fonts are written in list order as non-rich font elements
        /// with nothing forced. A differential entry therefore writes only the style elements that
        /// are on, plus a nonzero family or charset.
        /// </summary>
        internal void WriteFontsXml(XmlPartWriter writer, List<FontRecord> fonts)
        {
            writer.WriteStartElement("fonts");
            int count = fonts.Count;
            writer.WriteIntAttribute("count", count);
            for (int i = 0; i < count; i++)
            {
                fonts[i].WriteXml(writer, false, FontFlags.None);
            }
            writer.WriteEndElement();
        }
        
        internal void ReadFontXml(sg_셆 reader)
        {
            FontRecord font = base.븹();
            font.Initialize(this.빥().뾺(), FontFlags.None, FontRecord.DefaultColor, SpreadsheetGear.UnderlineStyle.None, SpreadsheetGear.Themes.ThemeFont.None, 0, 0, this.빥().get_DefaultFontName());
            // isRichText is false, so a name child supplies the face name and an rFont child is
            // skipped.
            font.ReadXml(reader, false);
            font = this.빏(font);
            reader.뼶().bfk.뺆.비(font);
        }
        
        /// <summary>
        /// The default font is given index 0 and written four times, so the first four records
        /// written are all the default font. Every other font is then numbered from 4 upward, in
        /// the order the collection's 븹 visits them, and the default font is skipped in that pass.
        /// </summary>
        internal void WriteFontsBiff(sg_쎂 writer)
        {
            FontRecord defaultFont = this.빰().쁔();
            ((sg_옖<FontRecord>)defaultFont).븹(0);
            for (int i = 0; i < 4; i++)
            {
                defaultFont.WriteBiff(writer);
            }
            int index = 4;
            this.븹(new Action<FontRecord>(font =>
            {
                if (defaultFont != font)
                {
                    ((sg_옖<FontRecord>)font).븹(index++);
                    font.WriteBiff(writer);
                }
            }));
        }
        
        /// <summary>
        /// Mirrors ReadRichTextXml for the HTML-like markup: only font elements add text and runs,
        /// and any other node goes to reader.뻩(). The local copy is needed again because lambdas
        /// cannot capture ref parameters. runs stays null when no font element was found.
        /// </summary>
        internal void ReadHtmlRichText(sg_섰 reader, ref sg_잗 text, out sg_잗.ug[] runs)
        {
            sg_잗 value = text;
            value.뺲(0);
            sg_잗.ug[] fontRuns = null;
            reader.비(null, new SimpleCallback(() =>
            {
                if (reader.뾤() == "font")
                {
                    this.ReadHtmlFont(reader, ref value, ref fontRuns);
                    return;
                }
                reader.뻩();
            }));
            text = value;
            runs = fontRuns;
        }
        
        /// <summary>
        /// Starts from a copy that this.빥 makes of this.빰().쁔() and applies the font element's
        /// attributes. It then reads the element's content into the text and only after that
        /// obtains the final instance, so style tags inside the content still change the font
        /// first. One run is added for each font element, starting where that element's text began.
        /// </summary>
        private void ReadHtmlFont(sg_섰 reader, ref sg_잗 text, ref sg_잗.ug[] runs)
        {
            sg_졇 settings = this.빥();
            FontRecord font = this.빥(this.빰().쁔());
            sg_잗 value = text;
            sg_잗.ug[] fontRuns = runs;
            reader.빏(new SimpleCallback(() =>
            {
                switch (reader.뾯())
                {
                // An empty or rejected face falls back to the default font name, and NameSpecified
                // is set either way.
                case "face":
                    {
                        string faceName = reader.빻();
                        if (!sg_웆.빏(faceName))
                        {
                            faceName = settings.get_DefaultFontName();
                        }
                        font.name = faceName;
                        font.flags |= FontFlags.NameSpecified;
                        return;
                    }
                case "size":
                    {
                        // The attribute value is cut to 16 bits and then raised to at least 20,
                        // matching the floor used by the other readers.
                        ushort fontSize = (ushort)reader.뺧();
                        if (fontSize < 20)
                        {
                            fontSize = 20;
                        }
                        font.size = fontSize;
                        font.flags |= FontFlags.SizeSpecified;
                        return;
                    }
                // Color accepts four forms: an empty value is ignored, auto gives sg_쑴.dif, a
                // leading # passes the rest to sg_쑴.븹, and anything else goes through reader.뺧 and
                // sg_쑴.빏. Unlike face and size, this sets no ColorSpecified bit.
                case "color":
                    {
                        string colorText = reader.빻();
                        if (colorText.Length == 0)
                        {
                            return;
                        }
                        if (colorText == "auto")
                        {
                            font.color = sg_쑴.dif;
                            return;
                        }
                        if (colorText[0] == '#')
                        {
                            font.color = sg_쑴.븹(colorText.Substring(1));
                            return;
                        }
                        int argb = reader.뺧();
                        font.color = sg_쑴.빏(argb);
                        return;
                    }
                }
                // Attributes other than face, size and color go to reader.뽸().
                reader.뽸();
            }));
            int start = value.뻿();
            this.ReadHtmlContent(reader, font, ref value);
            font = this.빏(font);
            fontRuns = sg_잗.ug.uh.븹(fontRuns, start, font);
            text = value;
            runs = fontRuns;
        }
        
        /// <summary>
        /// Reads one node per call and recurses until it meets the end of a font element or a node
        /// type it does not handle. Text nodes are appended. Each start element is applied to the
        /// whole font through ReadLegacyElement, so a b tag anywhere inside makes the entire run
        /// bold. Each node read adds one level of recursion.
        /// </summary>
        private void ReadHtmlContent(sg_섰 reader, FontRecord font, ref sg_잗 text)
        {
            XmlReader xmlReader = reader.뾎();
            // A self-closing font element has no content, so nothing is read.
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            reader.뽢();
            switch (xmlReader.NodeType)
            {
            case XmlNodeType.Text:
                text.빰(xmlReader.Value);
                this.ReadHtmlContent(reader, font, ref text);
                return;

            case XmlNodeType.Element:
                font.ReadLegacyElement(reader);
                this.ReadHtmlContent(reader, font, ref text);
                return;

            // Only a closing font tag ends the run; closing b, i and similar tags are passed over.
            case XmlNodeType.EndElement:
                if (xmlReader.LocalName != "font")
                {
                    this.ReadHtmlContent(reader, font, ref text);
                }
                return;

            // Any other node type, such as whitespace or a comment, stops the recursion for this
            // run.
            default:
                return;
            }
        }
        
        /// <summary>
        /// Each segment between run starts becomes one font element with face, size and color
        /// attributes. The b, i, u, s and sub or sup elements are nested inside it, and the text
        /// goes in the innermost one. For a bold italic segment, the writer opens font, b and i,
        /// writes the text, then closes three elements.
        /// </summary>
        internal void WriteHtmlRichText(sg_섻 writer, ref sg_잗 text, sg_잗.ug[] runs)
        {
            // A null runs array writes nothing at all.
            if (runs != null)
            {
                int i = 0;
                int num = 0;
                while (i < text.뻿())
                {
                    writer.븹("font");
                    // Counts the elements opened for this segment, starting with the font element
                    // itself, so the loop below closes exactly that many.
                    int num2 = 1;
                    // Text before the first run start is written in the workbook's default font,
                    // which a font element's missing attributes also read back as.
                    FontRecord font = num < runs.Length && i == runs[num].븹() ? runs[num++].비() : this.빰().쁔();
                    // Attributes are written on the font element before any child is opened,
                    // because an XML writer accepts attributes only while their element has no
                    // content yet.
                    writer.뺆("face", font.name);
                    ((XmlPartWriter)writer).WriteIntAttribute("size", (int)font.size);
                    writer.븹("color", ref font.color);
                    if (font.BoldBit())
                    {
                        writer.븹("b");
                        num2++;
                    }
                    if (font.ItalicBit())
                    {
                        writer.븹("i");
                        num2++;
                    }
                    // Every underline style other than None is written as a plain u element, so
                    // the specific style is lost; ReadLegacyElement reads u back as Single.
                    if (font.UnderlineValue() != SpreadsheetGear.UnderlineStyle.None)
                    {
                        writer.븹("u");
                        num2++;
                    }
                    if (font.StrikethroughBit())
                    {
                        writer.븹("s");
                        num2++;
                    }
                    // Subscript wins when both bits are set, so at most one of sub and sup is
                    // written.
                    if (font.SubscriptBit())
                    {
                        writer.븹("sub");
                        num2++;
                    }
                    else if (font.SuperscriptBit())
                    {
                        writer.븹("sup");
                        num2++;
                    }
                    // Uses the same segment rule as WriteRichTextXml: the segment ends at the next
                    // run start, or at the text end.
                    int num3 = (num < runs.Length) ? runs[num].븹() : text.뻿();
                    text.븹(((XmlPartWriter)writer).GetXmlWriter(), i, num3 - i);
                    i = num3;
                    for (int j = 0; j < num2; j++)
                    {
                        ((XmlPartWriter)writer).WriteEndElement();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Pairs a family and a charset for a known font name; the int arguments are cut to bytes.
    /// </summary>
    private class FamilyCharset
    {
        internal FamilyCharset(int family, int charset)
        {
            this.Family = (byte)family;
            this.Charset = (byte)charset;
        }
        
        internal readonly byte Family;
        
        internal readonly byte Charset;
    }
    
    /// <summary>
    /// Bits 0-13 (ValueMask) hold style values. Bit 14 is Retained, and bit 15 records that
    /// ResolveFamilyAndCharset has run. Bits 16-30 (SpecifiedMask) record which properties a
    /// partial font sets, and bit 31 marks the record as Differential. BasicStyles is Bold, Italic
    /// and Strikethrough together. SpecifiedExceptColorAndScheme is SpecifiedMask without
    /// ColorSpecified and SchemeSpecified.
    /// </summary>
    [Flags]
    internal enum FontFlags : uint
    {
        None = 0U,
        Bold = 1U,
        Italic = 2U,
        Strikethrough = 8U,
        Outline = 16U,
        Shadow = 32U,
        Subscript = 64U,
        Superscript = 128U,
        Condense = 256U,
        Extend = 512U,
        BasicStyles = 11U,
        ValueMask = 16383U,
        Retained = 16384U,
        FamilyCharsetResolved = 32768U,
        NameSpecified = 65536U,
        CharsetSpecified = 131072U,
        FamilySpecified = 262144U,
        BoldSpecified = 524288U,
        ItalicSpecified = 1048576U,
        StrikethroughSpecified = 2097152U,
        ShadowSpecified = 4194304U,
        CondenseSpecified = 8388608U,
        ExtendSpecified = 16777216U,
        ColorSpecified = 33554432U,
        SizeSpecified = 67108864U,
        UnderlineSpecified = 134217728U,
        VerticalAlignSpecified = 268435456U,
        SchemeSpecified = 536870912U,
        OutlineSpecified = 1073741824U,
        SpecifiedExceptColorAndScheme = 1576992768U,
        Differential = 2147483648U,
        SpecifiedMask = 2147418112U
    }


    /// <summary>
    /// Hashes the same flag subset that EqualsFont compares, plus color, name and size. Underline
    /// and theme font are compared by EqualsFont but not hashed, and family and charset are in
    /// neither.
    /// </summary>
    public override int GetHashCode() 
    {
        return sg_앱.븹((int)this.ComparableFlags(), this.color.GetHashCode(), sg_앱.븹(this.name), (int)this.size);
    }
    
    /// <summary>
    /// For a full font only bits 0-13 count, so Retained, FamilyCharsetResolved and the specified
    /// bits never make two fonts differ. For a differential font, the specified bits and bit 31
    /// count as well, so a full font and a differential font never match.
    /// </summary>
    private FontFlags ComparableFlags()
    {
        if ((this.flags & FontFlags.Differential) == (FontFlags)0)
        {
            return this.flags & FontFlags.ValueMask;
        }
        return this.flags & (FontFlags.ValueMask | FontFlags.Differential | FontFlags.SpecifiedMask);
    }
    
    internal bool GetBold()
    {
        return this.BoldBit();
    }
    
    /// <summary>
    /// Changes only the Bold value bit; BoldSpecified is left as it was, as with the other plain
    /// setters.
    /// </summary>
    internal void SetBold(bool value)
    {
        this.SetBoldBit(value);
    }
    
    internal byte GetCharset()
    {
        return this.charset;
    }
    
    internal sg_쥻 GetRenderCache()
    {
        return this.renderCache;
    }
    
    internal void SetRenderCache(sg_쥻 value)
    {
        this.renderCache = value;
    }
    
    internal int GetSize()
    {
        return (int)this.size;
    }
    
    /// <summary>
    /// No floor of 20 is applied here, unlike the readers, and the value is cut to 16 bits.
    /// </summary>
    internal void SetSize(int value)
    {
        this.size = (ushort)value;
    }
    
    internal bool GetItalic()
    {
        return this.ItalicBit();
    }
    
    internal void SetItalic(bool value)
    {
        this.SetItalicBit(value);
    }
    
    internal override FontRecord 쇶()
    {
        return this;
    }
    
    internal string GetName()
    {
        return this.name;
    }
    
    /// <summary>
    /// An explicit name drops any theme font link, so a full font no longer writes a scheme
    /// element.
    /// </summary>
    internal void SetName(string value)
    {
        this.StoreThemeFont(SpreadsheetGear.Themes.ThemeFont.None);
        this.name = value;
    }
    
    internal bool GetOutline()
    {
        return this.OutlineBit();
    }
    
    internal void SetOutline(bool value)
    {
        this.SetOutlineBit(value);
    }
    
    internal sg_쑴 GetColor()
    {
        return this.color;
    }
    
    internal void SetColor(sg_쑴 value)
    {
        this.color = value;
    }
    
    /// <summary>
    /// Delegates to the color with base.뺑() and true; WriteBiff then maps a result of 64 to 32767.
    /// </summary>
    private int GetColorIndex()
    {
        return this.color.븹(base.뺑(), true);
    }
    
    internal bool GetShadow()
    {
        return this.ShadowBit();
    }
    
    internal void SetShadow(bool value)
    {
        this.SetShadowBit(value);
    }
    
    internal bool GetStrikethrough()
    {
        return this.StrikethroughBit();
    }
    
    internal void SetStrikethrough(bool value)
    {
        this.SetStrikethroughBit(value);
    }

    internal bool GetSubscript()
    {
        return this.SubscriptBit();
    }
    
    /// <summary>
    /// Setting subscript on clears superscript, so the two stay exclusive; setting it off leaves
    /// superscript alone.
    /// </summary>
    internal void SetSubscript(bool value)
    {
        this.SetSubscriptBit(value);
        if (value)
        {
            this.SetSuperscriptBit(false);
        }
    }
    
    internal bool GetSuperscript()
    {
        return this.SuperscriptBit();
    }
    
    /// <summary>
    /// Setting superscript on clears subscript; setting it off leaves subscript alone.
    /// </summary>
    internal void SetSuperscript(bool value)
    {
        this.SetSuperscriptBit(value);
        if (value)
        {
            this.SetSubscriptBit(false);
        }
    }
    
    /// <summary>
    /// Does nothing when the value is unchanged. For Major or Minor, the name is replaced by what
    /// base.뺑().삷() gives for that theme font; any other value keeps the current name.
    /// </summary>
    internal void SetThemeFont(SpreadsheetGear.Themes.ThemeFont value)
    {
        if (this.ThemeFontValue() != value)
        {
            this.StoreThemeFont(value);
            if (value == SpreadsheetGear.Themes.ThemeFont.Major || value == SpreadsheetGear.Themes.ThemeFont.Minor)
            {
                this.name = base.뺑().삷().븹(value);
            }
        }
    }
    
    internal SpreadsheetGear.UnderlineStyle GetUnderline()
    {
        return this.UnderlineValue();
    }
    
    internal void SetUnderline(SpreadsheetGear.UnderlineStyle value)
    {
        this.StoreUnderline(value);
    }
    
    /// <summary>
    /// Adds the color's items only when ColorSpecified is set, and adds a theme font item only when
    /// a name is specified and a theme font is set.
    /// </summary>
    internal void CollectThemeItems(sg_졝.xf.xg items)
    {
        if (this.IsColorSpecified())
        {
            this.color.븹(items, sg_졝.xe.xs);
        }
        if (this.IsNameSpecified() && this.ThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None)
        {
            items.븹(new sg_졝.xf(sg_졝.xe.xt, this.ThemeFontValue()));
        }
    }
    
    /// <summary>
    /// Unlike the other overload, this ignores the specified bits: the color is always passed on,
    /// and the theme font is added whenever it is not None.
    /// </summary>
    internal void CollectThemeItems(sg_졝 theme, ref sg_졝.xh items, int index)
    {
        this.color.븹(theme, ref items, index, sg_졝.xe.xs);
        if (this.ThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None)
        {
            items.븹(theme, index, new sg_졝.xf(sg_졝.xe.xt, this.ThemeFontValue()));
        }
    }
    
    /// <summary>
    /// Clears name to empty, disposes and drops the render cache, and keeps only the Differential
    /// bit of flags. Size, color, underline, theme font, family and charset are left as they were.
    /// </summary>
    internal override void 숌()
    {
        base.숌();
        this.name = "";
        if (this.renderCache != null)
        {
            this.renderCache.쥄();
            this.renderCache = null;
        }
        this.flags &= FontFlags.Differential;
    }
    
    /// <summary>
    /// Copies every property field and all flag bits, Retained and Differential included, but not
    /// the render cache. The color goes through sg_쑴.븹 with both records' 뺑() values instead of
    /// being assigned directly.
    /// </summary>
    internal override void 숗(FontRecord other)
    {
        this.size = other.size;
        this.flags = other.flags;
        this.color = sg_쑴.븹(other.color, base.뺑(), other.뺑());
        this.StoreUnderline(other.UnderlineValue());
        this.StoreThemeFont(other.ThemeFontValue());
        this.family = other.family;
        this.charset = other.charset;
        this.name = other.name;
        base.비();
    }
    
    /// <summary>
    /// other must not be null, since its fields are read directly. Names are compared with the
    /// comparer from base.뺆().뼕(). Family, charset and the bookkeeping bits are ignored.
    /// </summary>
    internal bool EqualsFont(FontRecord other)
    {
        return other.size == this.size && other.ComparableFlags() == this.ComparableFlags() && sg_쑴.비(other.color, this.color) && other.UnderlineValue() == this.UnderlineValue() && other.ThemeFontValue() == this.ThemeFontValue() && base.뺆().뼕().븹(other.name, this.name);
    }
    
    bool sg_앛<FontRecord>.썷(FontRecord other)
    {
        return this.EqualsFont(other);
    }
    /// <summary>
    /// Two names are registered, both with family 2 and charset 0. The keys are upper case because
    /// ResolveFamilyAndCharset upper-cases the name before looking it up.
    /// </summary>
    static FontRecord()
    {
        FontRecord.FamilyCharsetByName = new Dictionary<string, FontRecord.FamilyCharset>();
        FontRecord.DefaultColor = sg_쑴.븹(SpreadsheetGear.Themes.ColorSchemeIndex.Text1, 0);
        FontRecord.SystemTextColor = sg_쑴.빏(81);
        FontRecord.FamilyCharsetByName.Add("CALIBRI", new FontRecord.FamilyCharset(2, 0));
        FontRecord.FamilyCharsetByName.Add("CAMBRIA", new FontRecord.FamilyCharset(2, 0));
    }
    
    /// <summary>
    /// Keeps only the Differential bit of the existing flags and takes every other bit from
    /// fontFlags. For example, a differential record initialized with Bold ends up with
    /// Differential and Bold only, so Retained, FamilyCharsetResolved and all specified bits are
    /// cleared unless fontFlags carries them. The render cache is left untouched.
    /// </summary>
    internal void Initialize(int fontSize, FontFlags fontFlags, sg_쑴 fontColor, SpreadsheetGear.UnderlineStyle underlineStyle, SpreadsheetGear.Themes.ThemeFont themeFontValue, byte fontFamily, byte fontCharset, string fontName)
    {
        this.size = (ushort)fontSize;
        this.flags = (this.flags & FontFlags.Differential | fontFlags);
        this.color = fontColor;
        this.StoreUnderline(underlineStyle);
        this.StoreThemeFont(themeFontValue);
        this.family = fontFamily;
        this.charset = fontCharset;
        this.name = fontName;
        base.비();
    }
    
    /// <summary>
    /// missing holds the bits that other has and this lacks. Each property that other specifies and
    /// this does not is copied over, and then those specified bits are added here. Properties this
    /// already specifies always win. For example, if this specifies Bold and other specifies Bold
    /// and Size, only the size is copied and SizeSpecified is added.
    /// </summary>
    internal void MergeFrom(FontRecord other)
    {
        FontFlags missing = other.flags ^ (this.flags & other.flags);
        if ((missing & FontFlags.SizeSpecified) != (FontFlags)0)
        {
            this.size = other.size;
        }
        if ((missing & FontFlags.SchemeSpecified) != (FontFlags)0)
        {
            this.StoreThemeFont(other.ThemeFontValue());
        }
        if ((missing & FontFlags.NameSpecified) != (FontFlags)0)
        {
            this.name = other.name;
        }
        if ((missing & FontFlags.BoldSpecified) != (FontFlags)0)
        {
            this.SetBoldBit(other.BoldBit());
        }
        if ((missing & FontFlags.ItalicSpecified) != (FontFlags)0)
        {
            this.SetItalicBit(other.ItalicBit());
        }
        if ((missing & FontFlags.ColorSpecified) != (FontFlags)0)
        {
            this.color = other.color;
        }
        if ((missing & FontFlags.CharsetSpecified) != (FontFlags)0)
        {
            this.charset = other.charset;
        }
        if ((missing & FontFlags.FamilySpecified) != (FontFlags)0)
        {
            this.family = other.family;
        }
        if ((missing & FontFlags.UnderlineSpecified) != (FontFlags)0)
        {
            this.StoreUnderline(other.UnderlineValue());
        }
        if ((missing & FontFlags.StrikethroughSpecified) != (FontFlags)0)
        {
            this.SetStrikethroughBit(other.StrikethroughBit());
        }
        // Vertical alignment copies both bits together, so this ends with other's subscript and
        // superscript values exactly.
        if ((missing & FontFlags.VerticalAlignSpecified) != (FontFlags)0)
        {
            this.SetSubscriptBit(other.SubscriptBit());
            this.SetSuperscriptBit(other.SuperscriptBit());
        }
        if ((missing & FontFlags.OutlineSpecified) != (FontFlags)0)
        {
            this.SetOutlineBit(other.OutlineBit());
        }
        if ((missing & FontFlags.ShadowSpecified) != (FontFlags)0)
        {
            this.SetShadowBit(other.ShadowBit());
        }
        if ((missing & FontFlags.CondenseSpecified) != (FontFlags)0)
        {
            this.SetCondenseBit(other.CondenseBit());
        }
        if ((missing & FontFlags.ExtendSpecified) != (FontFlags)0)
        {
            this.SetExtendBit(other.ExtendBit());
        }
        // Only specified bits are added directly. Value bits come across only through the setters
        // above, so a value bit that other has without its specified bit is not copied.
        this.flags |= (missing & FontFlags.SpecifiedMask);
    }
    
    /// <summary>
    /// Starts from settings defaults: settings size, sg_쑴.빏(64) as color, the settings.셆() theme
    /// font and the default name. Each child element then overrides one property and sets its
    /// specified bit. isRichText chooses rFont instead of name as the element that carries the face
    /// name. After all children are read, a set theme font replaces the name when base.뺑().삷() is
    /// not null.
    /// </summary>
    internal void ReadXml(sg_셆 reader, bool isRichText)
    {
        sg_졇 settings = base.뺆();
        this.Initialize(settings.뾺(), FontFlags.None, sg_쑴.빏(64), SpreadsheetGear.UnderlineStyle.None, settings.셆(), 0, 0, settings.get_DefaultFontName());
        reader.비(new SimpleCallback(() =>
        {
            switch (reader.LocalName())
            {
            case "sz":
                // sz is scaled by 20 and rounded, with a floor of 20: 11 gives 220, 10.5 gives 210
                // and 0.5 gives 20.
                this.size = (ushort)Math.Round(reader.뻩() * 20d);
                if (this.size < 20)
                {
                    this.size = 20;
                }
                this.flags |= FontFlags.SizeSpecified;
                return;
            case "name":
                // A name clears the theme font unless a scheme element came first, so the theme
                // survives only when scheme precedes name. A later scheme sets it again either
                // way.
                if ((this.flags & FontFlags.SchemeSpecified) == (FontFlags)0)
                {
                    this.StoreThemeFont(SpreadsheetGear.Themes.ThemeFont.None);
                }
                if (!isRichText)
                {
                    this.name = reader.뻿();
                    this.flags |= FontFlags.NameSpecified;
                    if (!sg_웆.빏(this.name))
                    {
                        this.name = settings.get_DefaultFontName();
                    }
                    return;
                }
                // In rich text a name element is not taken and falls through to SkipIgnorable;
                // rFont below is the mirror case.
                break;
            case "rFont":
                if ((this.flags & FontFlags.SchemeSpecified) == (FontFlags)0)
                {
                    this.StoreThemeFont(SpreadsheetGear.Themes.ThemeFont.None);
                }
                if (isRichText)
                {
                    this.name = reader.뻿();
                    this.flags |= FontFlags.NameSpecified;
                    if (!sg_웆.빏(this.name))
                    {
                        this.name = settings.get_DefaultFontName();
                    }
                    return;
                }
                break;
            // Boolean elements set the value bit only when reader.뻈() is true and always set the
            // specified bit. Initialize started from no flags, so a false value simply leaves the
            // bit off.
            case "b":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Bold;
                }
                this.flags |= FontFlags.BoldSpecified;
                return;
            case "i":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Italic;
                }
                this.flags |= FontFlags.ItalicSpecified;
                return;
            case "color":
                // The color is read, 뺧 is called on the stored value, and then ColorSpecified is
                // set.
                this.color = reader.븹(true, false);
                this.color.뺧();
                this.flags |= FontFlags.ColorSpecified;
                return;
            case "charset":
                this.charset = (byte)reader.뺧();
                this.flags |= FontFlags.CharsetSpecified;
                return;
            case "family":
                this.family = (byte)reader.뺧();
                this.flags |= FontFlags.FamilySpecified;
                return;
            case "u":
                this.StoreUnderline(reader.뺜());
                this.flags |= FontFlags.UnderlineSpecified;
                return;
            case "strike":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Strikethrough;
                }
                this.flags |= FontFlags.StrikethroughSpecified;
                return;
            case "vertAlign":
                // A val of subscript or superscript sets that bit and baseline sets neither. Any
                // other value, including a missing attribute, goes to reader.뻴().
                // VerticalAlignSpecified is set in every case.
                switch (reader.GetReader().GetAttribute("val"))
                {
                case "subscript":
                    this.flags |= FontFlags.Subscript;
                    break;
                case "superscript":
                    this.flags |= FontFlags.Superscript;
                    break;
                case "baseline":
                    break;
                default:
                    reader.뻴();
                    break;
                }
                this.flags |= FontFlags.VerticalAlignSpecified;
                return;
            case "outline":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Outline;
                }
                this.flags |= FontFlags.OutlineSpecified;
                return;
            case "shadow":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Shadow;
                }
                this.flags |= FontFlags.ShadowSpecified;
                return;
            case "condense":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Condense;
                }
                this.flags |= FontFlags.CondenseSpecified;
                return;
            case "extend":
                if (reader.뻈())
                {
                    this.flags |= FontFlags.Extend;
                }
                this.flags |= FontFlags.ExtendSpecified;
                return;
            case "scheme":
                this.StoreThemeFont(sg_쁉.븹(reader.GetReader().GetAttribute("val")));
                this.flags |= FontFlags.SchemeSpecified;
                return;
            }
            ((XmlPartReader)reader).SkipIgnorable();
        }));
        // The theme font's name replaces whatever name or rFont supplied, and an empty or rejected
        // result falls back to the default name. When the scheme object is null, the name that was
        // read stays.
        if (this.ThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None)
        {
            sg_쁉 scheme = base.뺑().삷();
            if (scheme != null)
            {
                this.name = scheme.븹(this.ThemeFontValue());
                if (!sg_웆.빏(this.name))
                {
                    this.name = settings.get_DefaultFontName();
                }
            }
        }
    }
    
    /// <summary>
    /// Runs the lookup only when family and charset are both 0 and FamilyCharsetResolved is clear.
    /// The flag is set afterwards even if the name is not in the table, so the lookup is not
    /// repeated. For example, Calibri upper-cases to CALIBRI and gets family 2 and charset 0, while
    /// an unknown name stays at 0 and 0. Initialize clears the flag unless fontFlags carries it.
    /// </summary>
    internal void ResolveFamilyAndCharset()
    {
        if ((this.family | this.charset) == (byte)0 && (this.flags & FontFlags.FamilyCharsetResolved) == (FontFlags)0)
        {
            FontRecord.FamilyCharset familyCharset;
            if (FontRecord.FamilyCharsetByName.TryGetValue(base.뺲().븹().ToUpper(this.name), out familyCharset))
            {
                this.family = familyCharset.Family;
                this.charset = familyCharset.Charset;
            }
            this.flags |= FontFlags.FamilyCharsetResolved;
        }
    }
    
    /// <summary>
    /// Writes children in a fixed order: b, i, strike, condense, extend, outline, shadow, u,
    /// vertAlign, sz, color, name or rFont, family, charset, scheme. Style elements appear when
    /// they are on or forced. A full font always writes size and name, and usually color. A
    /// differential font writes those three only when forced names them, since this record's own
    /// specified bits are not consulted here.
    /// </summary>
    internal void WriteXml(XmlPartWriter writer, bool isRichText, FontFlags forced)
    {
        writer.WriteStartElement(isRichText ? "rPr" : "font");
        // flag is true for a full font and false for a differential one.
        bool flag = (this.flags & FontFlags.Differential) == (FontFlags)0;
        if (this.GetBold() || (forced & FontFlags.BoldSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("b", this.GetBold());
        }
        if (this.GetItalic() || (forced & FontFlags.ItalicSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("i", this.GetItalic());
        }
        if (this.GetStrikethrough() || (forced & FontFlags.StrikethroughSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("strike", this.GetStrikethrough());
        }
        if ((this.flags & FontFlags.Condense) != (FontFlags)0 || (forced & FontFlags.CondenseSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("condense", (this.flags & FontFlags.Condense) != (FontFlags)0);
        }
        if ((this.flags & FontFlags.Extend) != (FontFlags)0 || (forced & FontFlags.ExtendSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("extend", (this.flags & FontFlags.Extend) != (FontFlags)0);
        }
        if (this.GetOutline() || (forced & FontFlags.OutlineSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("outline", this.GetOutline());
        }
        if (this.GetShadow() || (forced & FontFlags.ShadowSpecified) != (FontFlags)0)
        {
            writer.WriteBoolElement("shadow", this.GetShadow());
        }
        if (this.GetUnderline() != SpreadsheetGear.UnderlineStyle.None || (forced & FontFlags.UnderlineSpecified) != (FontFlags)0)
        {
            writer.WriteUnderlineElement(this.GetUnderline());
        }
        if (this.GetSubscript() || this.GetSuperscript() || (forced & FontFlags.VerticalAlignSpecified) != (FontFlags)0)
        {
            writer.WriteStartElement("vertAlign");
            // Subscript wins when both bits are set.
            writer.WriteAttribute("val", this.GetSubscript() ? "subscript" : (this.GetSuperscript() ? "superscript" : "baseline"));
            writer.WriteEndElement();
        }
        if (flag || (forced & FontFlags.SizeSpecified) != (FontFlags)0)
        {
            // Size goes back as the stored value divided by 20, so 220 writes 11.
            writer.븹((double)this.size / 20.0);
        }
        if (flag || (forced & FontFlags.ColorSpecified) != (FontFlags)0)
        {
            // A full font skips color when this.color.뺽() is true; a differential font with forced
            // color always writes it.
            if (!flag || !this.color.뺽())
            {
                writer.WriteColorElement("color", this.color, false);
            }
        }
        if (flag || (forced & FontFlags.NameSpecified) != (FontFlags)0)
        {
            writer.빰(isRichText ? "rFont" : "name", this.name);
        }
        if (flag)
        {
            // Resolved before the family and charset tests, so a full font with a known name and
            // no stored family gets them written.
            this.ResolveFamilyAndCharset();
        }
        if (this.family != 0 || (forced & FontFlags.FamilySpecified) != (FontFlags)0)
        {
            // Family values above 5 are never written, even when forced; charset has no such
            // limit.
            if (this.family <= 5)
            {
                writer.WriteIntValElement("family", (int)this.family);
            }
        }
        if (this.charset != 0 || (forced & FontFlags.CharsetSpecified) != (FontFlags)0)
        {
            writer.WriteIntValElement("charset", (int)this.charset);
        }
        // A full font writes scheme when it has a theme font. A differential font writes it only
        // when forced, and then even when the theme font is None.
        if (flag ? this.ThemeFontValue() != SpreadsheetGear.Themes.ThemeFont.None : (forced & FontFlags.SchemeSpecified) != (FontFlags)0)
        {
            writer.WriteSchemeElement(this.ThemeFontValue());
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Maps one nested style tag to a value bit plus its specified bit, and u always means Single.
    /// Unknown tags, including a nested font, change nothing. Nothing here clears a bit, so sub
    /// followed by sup leaves both set.
    /// </summary>
    private void ReadLegacyElement(sg_섰 reader)
    {
        string text = reader.뾤();
        switch (text)
        {
        case "b":
            this.flags |= (FontFlags.Bold | FontFlags.BoldSpecified);
            return;
        case "i":
            this.flags |= (FontFlags.Italic | FontFlags.ItalicSpecified);
            return;
        case "s":
            this.flags |= (FontFlags.Strikethrough | FontFlags.StrikethroughSpecified);
            return;
        case "sub":
            this.flags |= (FontFlags.Subscript | FontFlags.VerticalAlignSpecified);
            return;
        case "sup":
            this.flags |= (FontFlags.Superscript | FontFlags.VerticalAlignSpecified);
            return;
        case "u":
            this.StoreUnderline(SpreadsheetGear.UnderlineStyle.Single);
            this.flags |= FontFlags.UnderlineSpecified;
            return;
        default:
            return;
        }
    }
    
    /// <summary>
    /// Disposes the render cache through 쥄 and clears the reference; with no cache it does nothing.
    /// </summary>
    internal override void 숢()
    {
        if (this.renderCache != null)
        {
            this.renderCache.쥄();
            this.renderCache = null;
        }
    }
    
    /// <summary>
    /// Writes, field for field, the layout ReadBiff reads: size, option bits, color index, weight,
    /// vertical-position bits, underline, family, charset, a zero byte, name length, name option
    /// and the name. Family and charset are written as stored, without calling
    /// ResolveFamilyAndCharset.
    /// </summary>
    internal void WriteBiff(sg_쎂 writer)
    {
        writer.비(sg_쎂.qg.삷);
        ((sg_썷)writer).빚(this.GetSize());
        int num = 0;
        if (this.GetItalic())
        {
            num |= 2;
        }
        if (this.GetStrikethrough())
        {
            num |= 8;
        }
        if (this.GetOutline())
        {
            num |= 16;
        }
        if (this.GetShadow())
        {
            num |= 32;
        }
        ((sg_썷)writer).빚(num);
        // A color index of 64 is written as 32767, and other indexes are written as they are. The
        // weight written next is 700 for bold and 400 otherwise, so a weight such as 600 read by
        // ReadBiff is not kept.
        num = this.GetColorIndex();
        if (num == 64)
        {
            num = 32767;
        }
        ((sg_썷)writer).빚(num);
        ((sg_썷)writer).빚(this.GetBold() ? 700 : 400);
        num = 0;
        if (this.GetSubscript())
        {
            num |= 2;
        }
        if (this.GetSuperscript())
        {
            num |= 1;
        }
        ((sg_썷)writer).빚(num);
        num = (int)this.GetUnderline();
        // Styles of 3 or more are written as the style minus 2 with bit 32 set: 3 becomes 33 and 4
        // becomes 34, which ReadBiff maps back to 3 and 4.
        if (num >= 3)
        {
            num = (num - 2 | 32);
        }
        writer.뺆(num);
        writer.뺆((int)this.family);
        writer.뺆((int)this.charset);
        writer.뺆(0);
        // The length is taken from the name before the name is handed to writer.dcx. The option
        // byte is 1 when writer.dcx.뼠() is false and 0 when it is true, and both values are passed
        // to the string write.
        int length = this.name.Length;
        writer.dcx.빥(this.name);
        writer.뺆(length);
        int unicodeFlag = !writer.dcx.뼠() ? 1 : 0;
        writer.뺆(unicodeFlag);
        writer.븹(ref writer.dcx, length, unicodeFlag);
        writer.빏();
    }
    
    /// <summary>
    /// Takes the settings from base.뺆(), the same source ReadXml uses.
    /// </summary>
    internal void ResetToDefault()
    {
        this.InitializeDefault(base.뺆());
    }
    
    /// <summary>
    /// Gives the default record: settings size, DefaultColor, the settings theme font, the default
    /// name, no style bits, and family and charset 0. Initialize keeps the Differential bit as
    /// always.
    /// </summary>
    internal void InitializeDefault(sg_졇 settings)
    {
        this.Initialize(settings.뾺(), FontFlags.None, FontRecord.DefaultColor, SpreadsheetGear.UnderlineStyle.None, settings.셆(), 0, 0, settings.get_DefaultFontName());
    }
    
    /// <summary>
    /// Builds a record with no owner, initialized from the given settings.
    /// </summary>
    internal FontRecord(sg_졇 settings) : base(null)
    {
        this.InitializeDefault(settings);
    }
    
    /// <summary>
    /// After the defaults are applied, flags is replaced wholesale by initialFlags, so a bit that
    /// Initialize kept, such as Differential, is dropped unless initialFlags has it.
    /// </summary>
    internal FontRecord(FontRecord.Collection owner, FontFlags initialFlags) : base(owner)
    {
        this.ResetToDefault();
        this.flags = initialFlags;
    }
    
    /// <summary>
    /// Leaves every field except name at its default value, with no flags set.
    /// </summary>
    private FontRecord(FontRecord.Collection owner) : base(owner)
    {
        this.name = "";
    }

    private bool BoldBit()
    {
        return this.HasFlag(FontFlags.Bold);
    }
    
    private void SetBoldBit(bool value)
    {
        this.SetFlag(FontFlags.Bold, value);
    }
    
    private bool ItalicBit()
    {
        return this.HasFlag(FontFlags.Italic);
    }
    
    private void SetItalicBit(bool value)
    {
        this.SetFlag(FontFlags.Italic, value);
    }
    
    private bool OutlineBit()
    {
        return this.HasFlag(FontFlags.Outline);
    }
    
    private void SetOutlineBit(bool value)
    {
        this.SetFlag(FontFlags.Outline, value);
    }
    
    private bool ShadowBit()
    {
        return this.HasFlag(FontFlags.Shadow);
    }
    
    private void SetShadowBit(bool value)
    {
        this.SetFlag(FontFlags.Shadow, value);
    }
    
    private bool CondenseBit()
    {
        return this.HasFlag(FontFlags.Condense);
    }
    
    private void SetCondenseBit(bool value)
    {
        this.SetFlag(FontFlags.Condense, value);
    }
    
    private bool ExtendBit()
    {
        return this.HasFlag(FontFlags.Extend);
    }
    
    private void SetExtendBit(bool value)
    {
        this.SetFlag(FontFlags.Extend, value);
    }
    
    private bool StrikethroughBit()
    {
        return this.HasFlag(FontFlags.Strikethrough);
    }
    
    private void SetStrikethroughBit(bool value)
    {
        this.SetFlag(FontFlags.Strikethrough, value);
    }
    
    private bool SubscriptBit()
    {
        return this.HasFlag(FontFlags.Subscript);
    }
    
    private void SetSubscriptBit(bool value)
    {
        this.SetFlag(FontFlags.Subscript, value);
    }
    
    private bool SuperscriptBit()
    {
        return this.HasFlag(FontFlags.Superscript);
    }
    
    private void SetSuperscriptBit(bool value)
    {
        this.SetFlag(FontFlags.Superscript, value);
    }
    
    /// <summary>
    /// True when any bit of flag is set; every caller here passes a single bit.
    /// </summary>
    private bool HasFlag(FontFlags flag)
    {
        return (this.flags & flag) != (FontFlags)0;
    }
    
    /// <summary>
    /// Sets or clears the given bits and leaves all other bits alone.
    /// </summary>
    private void SetFlag(FontFlags flag, bool value)
    {
        if (value)
        {
            this.flags |= flag;
            return;
        }
        this.flags &= ~flag;
    }
    
    private SpreadsheetGear.UnderlineStyle UnderlineValue()
    {
        return (SpreadsheetGear.UnderlineStyle)this.underline;
    }
    
    /// <summary>
    /// Stored as a byte, so the enum value is cut to 8 bits.
    /// </summary>
    private void StoreUnderline(SpreadsheetGear.UnderlineStyle value)
    {
        this.underline = (byte)value;
    }
    
    private SpreadsheetGear.Themes.ThemeFont ThemeFontValue()
    {
        return (SpreadsheetGear.Themes.ThemeFont)this.themeFont;
    }

    /// <summary>
    /// Stored as a byte, so the enum value is cut to 8 bits.
    /// </summary>
    private void StoreThemeFont(SpreadsheetGear.Themes.ThemeFont value)
    {
        this.themeFont = (byte)value;
    }
    
    internal FontFlags GetSpecifiedFlags()
    {
        return this.flags & FontFlags.SpecifiedMask;
    }
    
    /// <summary>
    /// A null record counts as having no specified bits, so null and a record with none specified
    /// compare equal, and so do two nulls.
    /// </summary>
    internal static bool SameSpecifiedFlags(FontRecord first, FontRecord second)
    {
        uint num = (first != null) ? (uint)first.GetSpecifiedFlags() : 0U;
        FontFlags specified = (FontFlags)((second != null) ? (uint)second.GetSpecifiedFlags() : 0U);
        return num == (uint)specified;
    }
    
    internal bool IsBoldSpecified()
    {
        return (this.flags & FontFlags.BoldSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// Clearing removes only BoldSpecified: the mask lists every other bit, including the value
    /// bits and Differential.
    /// </summary>
    internal void SetBoldSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.BoldSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.ItalicSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.UnderlineSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal bool IsBoldOrItalicSpecified()
    {
        return (this.flags & (FontFlags.BoldSpecified | FontFlags.ItalicSpecified)) != (FontFlags)0;
    }
    
    internal bool IsItalicSpecified()
    {
        return (this.flags & FontFlags.ItalicSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// As with SetBoldSpecified, clearing removes only ItalicSpecified.
    /// </summary>
    internal void SetItalicSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.ItalicSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.UnderlineSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal bool IsColorSpecified()
    {
        return (this.flags & FontFlags.ColorSpecified) != (FontFlags)0;
    }
    
    internal void SetColorSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.ColorSpecified;
            return;
        }
        // Here the mask is written as SpecifiedExceptColorAndScheme plus SchemeSpecified, which
        // still keeps every bit except ColorSpecified.
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.SchemeSpecified | FontFlags.SpecifiedExceptColorAndScheme | FontFlags.Differential);
    }
    
    internal bool IsSizeSpecified()
    {
        return (this.flags & FontFlags.SizeSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// Clearing removes only SizeSpecified, so WriteXml still writes the size of a full font.
    /// </summary>
    internal void SetSizeSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.SizeSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.ItalicSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.UnderlineSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal bool IsNameSpecified()
    {
        return (this.flags & FontFlags.NameSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// Clearing removes only NameSpecified, which also stops CollectThemeItems from adding the
    /// theme font item.
    /// </summary>
    internal void SetNameSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.NameSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.ItalicSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.UnderlineSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal bool IsStrikethroughSpecified()
    {
        return (this.flags & FontFlags.StrikethroughSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// Clearing removes only StrikethroughSpecified.
    /// </summary>
    internal void SetStrikethroughSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.StrikethroughSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.ItalicSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.UnderlineSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal bool IsUnderlineSpecified()
    {
        return (this.flags & FontFlags.UnderlineSpecified) != (FontFlags)0;
    }
    
    /// <summary>
    /// Clearing removes only UnderlineSpecified; the stored underline style is kept.
    /// </summary>
    internal void SetUnderlineSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.UnderlineSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.ItalicSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.VerticalAlignSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    /// <summary>
    /// Clearing removes only VerticalAlignSpecified; the subscript and superscript bits are kept.
    /// </summary>
    internal void SetVerticalAlignSpecified(bool value)
    {
        if (value)
        {
            this.flags |= FontFlags.VerticalAlignSpecified;
            return;
        }
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.NameSpecified | FontFlags.CharsetSpecified | FontFlags.FamilySpecified | FontFlags.BoldSpecified | FontFlags.ItalicSpecified | FontFlags.StrikethroughSpecified | FontFlags.ShadowSpecified | FontFlags.CondenseSpecified | FontFlags.ExtendSpecified | FontFlags.ColorSpecified | FontFlags.SizeSpecified | FontFlags.UnderlineSpecified | FontFlags.SchemeSpecified | FontFlags.OutlineSpecified | FontFlags.Differential);
    }
    
    internal FontFlags GetFlags()
    {
        return this.flags;
    }

    internal bool IsRetained()
    {
        return (this.flags & FontFlags.Retained) != (FontFlags)0;
    }
    
    /// <summary>
    /// Removes only Retained.
    /// </summary>
    internal void ClearRetained()
    {
        this.flags &= (FontFlags.ValueMask | FontFlags.FamilyCharsetResolved | FontFlags.Differential | FontFlags.SpecifiedMask);
    }
    
    internal void SetRetained()
    {
        this.flags |= FontFlags.Retained;
    }
    
    internal void MarkDifferential()
    {
        this.flags |= FontFlags.Differential;
    }
    
    /// <summary>
    /// Removes only the Differential bit, so ComparableFlags then ignores this record's specified
    /// bits and WriteXml treats it as a full font.
    /// </summary>
    internal void ClearDifferential()
    {
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.SpecifiedMask);
    }
    
    /// <summary>
    /// Removes all specified bits, 16-30, and keeps the values, Retained, FamilyCharsetResolved and
    /// Differential.
    /// </summary>
    internal void ClearSpecified()
    {
        this.flags &= (FontFlags.ValueMask | FontFlags.Retained | FontFlags.FamilyCharsetResolved | FontFlags.Differential);
    }
    
    /// <summary>
    /// Keyed by upper-case font name and filled once in the static constructor.
    /// </summary>
    private static Dictionary<string, FontRecord.FamilyCharset> FamilyCharsetByName;
    
    /// <summary>
    /// Built from the Text1 scheme color with 0 as the second argument. InitializeDefault and
    /// ReadFontXml use it as the starting color.
    /// </summary>
    internal static sg_쑴 DefaultColor;
    
    internal static sg_쑴 SystemTextColor;
    
    /// <summary>
    /// Packs style values, Retained, FamilyCharsetResolved, the specified bits and Differential, as
    /// laid out in FontFlags.
    /// </summary>
    private FontFlags flags;
    
    /// <summary>
    /// A charset of 0 together with a family of 0 lets ResolveFamilyAndCharset fill both from the
    /// name table.
    /// </summary>
    private byte charset;
    
    /// <summary>
    /// 숢 and 숌 dispose it through 쥄 and set it to null, and 숗 does not copy it.
    /// </summary>
    private sg_쥻 renderCache;
    
    private byte family;
    
    /// <summary>
    /// Held as 20 times the XML sz value. Every read path applies a floor of 20, but SetSize and
    /// Initialize apply none.
    /// </summary>
    private ushort size;
    
    private string name;
    
    private sg_쑴 color;
    
    /// <summary>
    /// Holds the UnderlineStyle value as a byte, read and written only through UnderlineValue and
    /// StoreUnderline.
    /// </summary>
    private byte underline;
    
    /// <summary>
    /// Holds the ThemeFont value as a byte, read and written only through ThemeFontValue and
    /// StoreThemeFont.
    /// </summary>
    private byte themeFont;
}
