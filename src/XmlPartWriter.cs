/*
 * Wraps an XmlWriter, its output stream and the package part being written, and offers helpers for
 * attributes, elements and numbers. Numbers and raw fragments are built in a scratch buffer and
 * written as characters, and a few helpers go through the workbook set's shared address buffer.
 * Relationship ids are drawn in sequence from a counter that starts at the id given to the
 * constructor. Writing child parts is handed to the owning package as jobs, with this part as the
 * source. Dispose disposes the XmlWriter and then closes the stream.
 */
using System;
using System.IO;
using System.Xml;

/// <summary>
/// Wraps an <see cref="XmlWriter"/>, a destination Stream and the IPackagePart being written, and
/// makes it easier to write and save xml parts.  Sometimes you'll need to access the XmlWriter
/// directly.
/// </summary>
class XmlPartWriter : IDisposable
{
    readonly OpenXmlPackage xml;
    readonly SpreadsheetGear.IO.Packaging.IPackagePart part;
    /// <summary>
    /// Nulled by Dispose, so no helper may be called after disposal.
    /// </summary>
    XmlWriter writer;
    Stream stream;
    PartStream packageStream;
    /// <summary>
    /// Next relationship number; NextRelationshipId returns it and then increments it.
    /// </summary>
    int rId;
    /// <summary>
    /// Scratch buffer for formatting numbers and raw element text. Each user clears it first.
    /// </summary>
    EscapedNameBuffer val;

    internal XmlPartWriter(OpenXmlPackage packageWriter, SpreadsheetGear.IO.Packaging.IPackagePart packagePart, XmlWriter xmlWriter, Stream output, int firstRelationshipId)
    {
        this.xml = packageWriter;
        this.part = packagePart;
        this.writer = xmlWriter;
        this.stream = output;
        // Null when the output is not a PartStream. FlushStream and WriteToStream then have no package
        // stream to use.
        this.packageStream = output as PartStream;
        this.rId = firstRelationshipId;
        this.val = EscapedNameBuffer.SharedScratch;
    }

    /// <summary>
    /// Flushes the XmlWriter so that its buffered output reaches the stream before the caller uses
    /// the returned package stream. Returns null when the output is not a PartStream.
    /// </summary>
    internal PartStream FlushStream()
    {
        this.GetXmlWriter().Flush();
        return this.packageStream;
    }

    internal void SetNextRelationshipId(int id)
    {
        this.rId = id;
    }

    /// <summary>
    /// Does nothing unless the package has a part context.
    /// </summary>
    internal void AdvanceTracker()
    {
        if (this.GetPackageWriter().HasPartContext)
        {
            this.GetPackageWriter().PartContext.BeginSheet();
        }
    }

    internal static void WriteXmlDeclaration(XmlWriter xmlWriter)
    {
        // <?xml version="1.0" encoding="UTF-8" standalone="yes"?>
        xmlWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"");
    }

    internal void WriteXmlDeclaration()
    {
        XmlPartWriter.WriteXmlDeclaration(this.writer);
    }

    /// <summary>
    /// True only when there is a part context and it holds at least one extension block.
    /// </summary>
    internal bool HasTracker()
    {
        return this.GetPackageWriter().HasPartContext && this.GetPackageWriter().PartContext.GetExtensionBlockCount() > 0;
    }

    internal PartContext GetTracker()
    {
        return this.GetPackageWriter().PartContext;
    }

    internal ChartConverter GetPackageData()
    {
        return this.GetPackageWriter().ChartConverter;
    }

    /// <summary>
    /// Always returns the invariant culture, whatever the workbook's settings are.
    /// </summary>
    internal WorkbookCulture GetSettings()
    {
        return WorkbookCulture.Invariant;
    }

    internal OpenXmlPackage GetPackageWriter()
    {
        return this.xml;
    }

    internal ShapeRegistry GetDocument()
    {
        return this.GetPackageWriter().CurrentShapeRegistry;
    }

    internal XmlWriter GetXmlWriter()
    {
        return this.writer;
    }

    internal void WriteBuffer(ref EscapedNameBuffer buffer)
    {
        buffer.WriteTo(writer);
    }

    internal void WriteBuffer(ref EscapedNameBuffer buffer, int start, int count)
    {
        buffer.WriteTo(writer, start, count);
    }

    internal void WriteBufferValue(EscapedNameBuffer buffer)
    {
        buffer.WriteTo(writer);
    }

    internal void WriteEncodedString(string text)
    {
        this.writer.WriteString(EscapedNameBuffer.EscapeText(text));
    }

    /// <summary>
    /// Uses the current number and then increments it, so a writer created with 1 returns "rId1"
    /// and then "rId2".
    /// </summary>
    internal string NextRelationshipId()
    {
        return FormatRelationshipId(rId++);
    }

    internal static string FormatRelationshipId(int id)
    {
        return "rId" + id;
    }

    /// <summary>
    /// Hands the write callback to the package as a job, with this writer's part as the source;
    /// this overload and the next differ only in the callback's writer type.
    /// </summary>
    internal void WritePart(string partName, string relationshipType, string contentType, string relationshipId, Action<XmlPartWriter> write)
    {
        this.xml.AddPartWriteJob(this.part, partName, relationshipType, contentType, relationshipId, write);
    }

    internal void WritePart(string partName, string relationshipType, string contentType, string relationshipId, Action<VmlShapeWriter> write)
    {
        this.xml.AddPartWriteJob(this.part, partName, relationshipType, contentType, relationshipId, write);
    }

    internal void CreateRelationship(Uri target, string relationshipType, string id)
    {
        this.part.CreateRelationship(target, relationshipType, id);
    }

    /// <summary>
    /// Formats as uppercase hex with no padding, so 255 gives "FF".
    /// </summary>
    internal static string ToHex(int value)
    {
        return string.Format("{0:X}", value);
    }

    internal static string ToLinkTarget(string path, string basePath)
    {
        if (path.Length >= 2)
        {
            char first = path[0];
            char second = path[1];
            if ((second == ':' && ((first >= 'a' && first <= 'z') || (first >= 'A' && first <= 'Z'))) || (first == '\\' && second == '\\'))
            {
                if ((basePath != null && basePath.Length >= 2 && first == basePath[0] && second == basePath[1] && second == ':'))
                {
                    path = path.Substring(2).Replace('\\', '/');
                }
                else
                {
                    path = "file:///" + path;
                }
            }
        }
        return path;
    }

    internal void CreateExternalRelationship(string target, string relationshipType, string id)
    {
        this.part.CreateExternalRelationship(target, relationshipType, id);
    }

    /// <summary>
    /// Takes the next relationship id from this writer's counter even though the source part is
    /// passed in separately.
    /// </summary>
    internal void WriteRelatedPart(SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, string partName, string contentType, string relationshipType, Action<XmlPartWriter> write)
    {
        this.xml.AddPartWriteJob(sourcePart, partName, contentType, relationshipType, NextRelationshipId(), write);
    }

    internal void WriteRelatedPart(SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, string partName, string contentType, string relationshipType, Action<Stream> write)
    {
        this.xml.AddPartWriteJob(sourcePart, partName, contentType, relationshipType, NextRelationshipId(), write);
    }

    /// <summary>
    /// Convenience method for writing an attribute with a boolean value.
    /// </summary>
    /// <param name="name">Name of the attribute.</param>
    /// <param name="value">The boolean value.</param>
    internal void WriteBoolAttribute(string name, bool value)
    {
        // Booleans are written as "1" or "0".
        this.writer.WriteAttributeString(name, (value ? "1" : "0"));
    }

    /// <summary>
    /// Written only if false.
    /// </summary>
    internal void WriteFalseAttribute(string name, bool value)
    {
        if (!value)
        {
            this.writer.WriteAttributeString(name, "0");
        }
    }

    /// <summary>
    /// Written only if true.
    /// </summary>
    internal void WriteTrueAttribute(string name, bool value)
    {
        if (value)
        {
            this.writer.WriteAttributeString(name, "1");
        }
    }

    internal void WriteAngleAttribute(string name, double degrees)
    {
        // Converts degrees to sixtieth-thousandths of a degree. Math.Round uses
        // round-half-to-even, so 45.5 gives 2730000.
        this.WriteIntAttribute(name, (int)Math.Round(degrees * 60000));
    }

    internal void WritePercentageAttribute(string name, double fraction)
    {
        // A fraction is scaled by 100000, so 0.25 gives 25000.
        this.WriteIntAttribute(name, (int)Math.Round(fraction * 100000));
    }

    /// <summary>
    /// Writes the formatted value straight to the package stream, bypassing the XmlWriter. It needs
    /// the output to be a PartStream, and its output lands in the right place only if the XmlWriter
    /// has been flushed first, as FlushStream does.
    /// </summary>
    internal void WriteToStream(uint value)
    {
        this.val.Clear();
        this.val.AppendInteger(value);
        this.packageStream.WriteEscapedText(ref val, 0, val.CharCount());
    }

    internal void WriteToStream(double value)
    {
        val.Clear();
        val.AppendXmlNumber(value);
        packageStream.WriteEscapedText(ref val, 0, val.CharCount());
    }

    internal void WriteNumber(int value)
    {
        val.Clear();
        val.AppendInteger(value);
        // Every GetCharArray read in this class starts at index 1 and spans CharCount()
        // characters.
        this.writer.WriteChars(val.GetCharArray(), 1, val.CharCount());
    }

    internal void WriteNumber(uint value)
    {
        val.Clear();
        val.AppendInteger(value);
        this.writer.WriteChars(val.GetCharArray(), 1, val.CharCount());
    }

    internal void WriteNumber(long value)
    {
        val.Clear();
        val.AppendInteger(value);
        this.writer.WriteChars(val.GetCharArray(), 1, val.CharCount());
    }

    internal void WriteNumber(double value)
    {
        val.Clear();
        val.AppendXmlNumber(value);
        this.writer.WriteChars(val.GetCharArray(), 1, val.CharCount());
    }

    internal void WriteRounded(double value, int digits)
    {
        val.Clear();
        // Rounds halves away from zero, so 0.125 with 2 digits gives 0.13 rather than 0.12.
        val.AppendXmlNumber(Math.Round(value, digits, MidpointRounding.AwayFromZero));
        this.writer.WriteChars(val.GetCharArray(), 1, val.CharCount());
    }

    /// <summary>
    /// Writes an attribute whose value is the specified int.
    /// </summary>
    internal void WriteIntAttribute(string name, int value)
    {
        this.writer.WriteStartAttribute(name);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Writes a prefixed attribute whose value is the specified int.
    /// </summary>
    internal void WriteIntAttribute(string prefix, string localName, int value)
    {
        this.writer.WriteStartAttribute(prefix, localName, null);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Start an attribute value with the specified name, and write the specified int value.
    /// </summary>
    internal void WriteIntAttribute(string prefix, string localName, string ns, int value)
    {
        this.writer.WriteStartAttribute(prefix, localName, ns);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Start an attribute value with the specified name, and write the specified number value.
    /// </summary>
    internal void WriteNumberAttribute(string name, uint value)
    {
        this.writer.WriteStartAttribute(name);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Start an attribute value with the specified name, and write the specified number value.
    /// </summary>
    internal void WriteNumberAttribute(string name, long value)
    {
        this.writer.WriteStartAttribute(name);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Convenience method for writing an attribute whose value is a hex string.
    /// </summary>
    internal void WriteHexAttribute(string name, int value)
    {
        // Pads to at least six uppercase hex digits, so 255 gives "0000FF".
        this.WriteAttribute(name, string.Format("{0:X6}", value));
    }

    /// <summary>
    /// Start an attribute value with the specified name, and write the specified number value.
    /// </summary>
    internal void WriteNumberAttribute(string name, double value)
    {
        this.writer.WriteStartAttribute(name);
        this.WriteNumber(value);
        this.writer.WriteEndAttribute();
    }

    internal void WriteRangeAttribute(string name, ref GridRect range)
    {
        // The formatting object and its addressBuffer belong to the workbook set and are shared,
        // so the buffer is emptied before the A1 address is appended and used right away.
        꼖 formatter = this.GetPackageWriter().WorkbookSet;
        formatter.addressBuffer.Resize(0);
        formatter.AppendRangeAddress(range.MinRow, range.MinColumn, range.MaxRow, range.MaxColumn, 0, 0, false, false, false, false, false, true, SpreadsheetGear.ReferenceStyle.A1, ref formatter.addressBuffer);
        this.WriteTextAttribute(name, ref formatter.addressBuffer);
    }

    internal void WriteRangeAttribute(string name, CellAddress range)
    {
        꼖 formatter = this.GetPackageWriter().WorkbookSet;
        formatter.addressBuffer.Resize(0);
        formatter.AppendCellAddress(range, 0, 0, false, false, false, false, SpreadsheetGear.ReferenceStyle.A1, ref formatter.addressBuffer);
        this.WriteTextAttribute(name, ref formatter.addressBuffer);
    }

    internal void WriteBufferAttribute(string name, ref EscapedNameBuffer buffer)
    {
        this.writer.WriteStartAttribute(name);
        buffer.WriteTo(writer);
        this.writer.WriteEndAttribute();
    }

    internal void WriteBufferAttribute(string prefix, string localName, string ns, ref EscapedNameBuffer buffer)
    {
        this.writer.WriteStartAttribute(prefix, localName, ns);
        buffer.WriteTo(writer);
        this.writer.WriteEndAttribute();
    }

    internal void WriteBufferAttributeValue(string name, EscapedNameBuffer buffer)
    {
        this.writer.WriteStartAttribute(name);
        buffer.WriteTo(this.writer);
        this.writer.WriteEndAttribute();
    }

    /// <summary>
    /// Convenience method for writing an attribute and its value
    /// </summary>
    internal void WriteAttribute(string name, string value)
    {
        this.writer.WriteAttributeString(name, value);
    }

    internal void WriteAttribute(string prefix, string localName, string ns, string value)
    {
        this.writer.WriteAttributeString(prefix, localName, ns, value);
    }

    /// <summary>
    /// Convenience method for writing an attribute and its encoded value
    /// </summary>
    internal void WriteEncodedAttribute(string name, string value)
    {
        this.writer.WriteAttributeString(name, EscapedNameBuffer.EscapeText(value));
    }

    internal void WriteTextAttribute(string name, EscapedNameBuffer buffer)
    {
        this.WriteTextAttribute(name, ref buffer);
    }

    /// <summary>
    /// Unlike WriteBufferAttribute, this goes through WriteEscaped over the buffer's first
    /// CharCount() characters.
    /// </summary>
    internal void WriteTextAttribute(string name, ref EscapedNameBuffer buffer)
    {
        writer.WriteStartAttribute(name);
        buffer.WriteEscaped(this.writer, 0, buffer.CharCount());
        writer.WriteEndAttribute();
    }

    /// <summary>
    /// A true value produces an empty element, and only false adds val="0"; the prefixed overload
    /// behaves the same way.
    /// </summary>
    internal void WriteBoolElement(string name, bool value)
    {
        this.WriteStartElement(name);
        if (!value)
        {
            this.WriteBoolAttribute("val", false);
        }
        this.WriteEndElement();
    }

    internal void WriteBoolElement(string prefix, string name, bool value)
    {
        this.WriteStartElement(prefix, name);
        if (!value)
        {
            this.WriteBoolAttribute("val", false);
        }
        this.WriteEndElement();
    }

    internal void WriteExplicitBoolElement(string prefix, string name, bool value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteBoolAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteSchemeElement(SpreadsheetGear.Themes.ThemeFont font)
    {
        this.writer.WriteStartElement("scheme");
        // Major maps to "major", Minor to "minor", and any other value to "none".
        this.writer.WriteAttributeString("val", font == SpreadsheetGear.Themes.ThemeFont.Major ? "major" : (font == SpreadsheetGear.Themes.ThemeFont.Minor ? "minor" : "none"));
        this.writer.WriteEndElement();
    }

    internal void WriteColorElement(string name, ColorSpec color, bool swapSystemColors)
    {
        this.WriteColorElement(null, name, color, swapSystemColors);
    }

    /// <summary>
    /// Writes one attribute according to the color's kind, and a kind not handled below gives an
    /// empty element. Index 82 is always written as 0. RGB colors are written as eight ARGB hex
    /// digits, so opaque red gives "FFFF0000". Theme indexes pass through SwapLightDark, and tint
    /// is written only when it is nonzero.
    /// </summary>
    internal void WriteColorElement(string prefix, string name, ColorSpec color, bool swapSystemColors)
    {
        this.WriteStartElement(prefix, name);
        switch (color.GetKind())
        {
            case ColorSpec.ColorKind.Automatic: /*Automatic*/
                {
                    this.WriteBoolAttribute("auto", true);
                    break;
                }
            case ColorSpec.ColorKind.Indexed: /*Indexed*/
                {
                    int index = (int)color.GetStoredIndex();
                    // If swapSystemColors is true, indexes 64 and 65 are swapped.
                    switch (index)
                    {
                        case 64:
                            {
                                if (swapSystemColors)
                                {
                                    index = 65;
                                }
                                break;
                            }
                        case 65:
                            {
                                if (swapSystemColors)
                                {
                                    index = 64;
                                }
                                break;
                            }
                        case 82:
                            {
                                index = 0;
                                break;
                            }
                    }
                    this.WriteIntAttribute("indexed", index);
                    break;
                }
            case ColorSpec.ColorKind.Rgb: /*Rgb*/
                this.WriteAttribute("rgb", color.GetColor().ToArgb().ToString("X8", System.Globalization.CultureInfo.InvariantCulture));
                break;
            case ColorSpec.ColorKind.Theme: /*Theme*/
                SpreadsheetGear.Themes.ColorSchemeIndex themeIndex = color.GetSchemeIndex();
                ColorSchemeMapper.SwapLightDark(ref themeIndex);
                this.WriteIntAttribute("theme", (int)themeIndex);
                double tint = color.GetTint();
                if (tint != 0)
                {
                    this.WriteNumberAttribute("tint", tint);
                }
                break;
        }
        this.WriteEndElement();
    }

    /// <summary>
    /// Write the <a> child element.
    /// </summary>
    internal void WriteColorChild(SpreadsheetGear.Color color)
    {
        // Keeps only the low 24 bits as six uppercase hex digits, which drops the alpha channel.
        string rgb = string.Format("{0:X6}", color.ToArgb() & 0xFFFFFF);
        // Only the Window and WindowText system colors become a sysClr element, with the RGB as
        // lastClr. Every other color, system or not, falls through to srgbClr.
        if (color.IsSystemColor)
        {
            bool isWindowText = (color == SpreadsheetGear.SystemColors.WindowText);
            if (isWindowText || color == SpreadsheetGear.SystemColors.Window)
            {
                this.WriteStartElement("a", "sysClr");
                this.WriteAttribute("val", isWindowText ? "windowText" : "window");
                this.WriteAttribute("lastClr", rgb);
                this.WriteEndElement();
                return;
            }
        }
        this.WriteStartElement("a", "srgbClr");
        this.WriteAttribute("val", rgb);
        this.WriteEndElement();
    }

    /// <summary>
    /// Returns a DrawingML/XLSX string corresponding to the specified underline style.
    /// </summary>
    internal static string GetUnderlineName(SpreadsheetGear.UnderlineStyle style)
    {
        // Any style without a case here maps to "none".
        switch (style)
        {
            case SpreadsheetGear.UnderlineStyle.Single: return "single";
            case SpreadsheetGear.UnderlineStyle.Double: return "double";
            case SpreadsheetGear.UnderlineStyle.SingleAccounting: return "singleAccounting";
            case SpreadsheetGear.UnderlineStyle.DoubleAccounting: return "doubleAccounting";
            case SpreadsheetGear.UnderlineStyle.None: return "none";
        }
        return "none";
    }

    internal void WriteIntValElement(string prefix, string name, int value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteIntAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteDoubleValElement(string prefix, string name, double value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteNumberAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteIntValElement(string name, int value)
    {
        this.WriteStartElement(name);
        this.WriteIntAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteIndexValElement(string prefix, string name, int value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteIntAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteCountValElement(string prefix, string name, int value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteIntAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteNumberValElement(string prefix, string name, int value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteIntAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteUnderlineElement(SpreadsheetGear.UnderlineStyle style)
    {
        this.WriteStartElement("u");
        // Single is written as a bare element with no val attribute.
        if (style != SpreadsheetGear.UnderlineStyle.Single)
        {
            this.WriteAttribute("val", GetUnderlineName(style));
        }
        this.WriteEndElement();
    }

    internal void WriteEncodedValElement(string name, string value)
    {
        this.WriteStartElement(name);
        this.WriteEncodedAttribute("val", value);
        this.WriteEndElement();
    }

    internal void WriteSizeElement(double size)
    {
        this.WriteStartElement("sz");
        this.WriteNumberAttribute("val", size);
        this.WriteEndElement();
    }

    internal void WriteStartElement(string name)
    {
        this.writer.WriteStartElement(name);
    }

    internal void WriteStartElementInNamespace(string localName, string ns)
    {
        this.writer.WriteStartElement(localName, ns);
    }

    internal void WriteStartElement(string prefix, string localName)
    {
        this.writer.WriteStartElement(prefix, localName, null);
    }

    /// <summary>
    /// A null prefix writes an unprefixed element instead of passing null through as a prefix.
    /// </summary>
    internal void WriteStartElementOptionalPrefix(string prefix, string localName)
    {
        if (prefix != null)
        {
            this.writer.WriteStartElement(prefix, localName, null);
        }
        else
        {
            this.writer.WriteStartElement(localName);
        }
    }

    internal void WriteStartElement(string prefix, string localName, string ns)
    {
        this.writer.WriteStartElement(prefix, localName, ns);
    }

    internal void WriteTextElement(string name, string text)
    {
        this.WriteStartElement(name);
        this.writer.WriteValue(text);
        this.WriteEndElement();
    }

    internal void WriteTextElement(string prefix, string name, string text)
    {
        this.WriteStartElement(prefix, name);
        this.writer.WriteValue(text);
        this.WriteEndElement();
    }

    internal void WriteBufferElement(string name, ref EscapedNameBuffer buffer)
    {
        this.WriteStartElement(name);
        this.WriteContent(ref buffer);
        this.WriteEndElement();
    }

    /// <summary>
    /// Writes an element containing the specified text, preserving leading and trailing spaces.
    /// </summary>
    internal void WritePreservedTextElement(string name, string text)
    {
        // Copies the text into the shared address buffer. WriteBufferElement then sets
        // xml:space="preserve" when the text starts or ends with whitespace.
        꼖 formatter = this.GetPackageWriter().WorkbookSet;
        formatter.addressBuffer.Resize(0);
        formatter.addressBuffer.식(text);
        this.WriteBufferElement(name, ref formatter.addressBuffer);
    }

    internal void WritePreservedTextElement(string prefix, string name, string text, bool preserveSpace)
    {
        꼖 formatter = this.GetPackageWriter().WorkbookSet;
        formatter.addressBuffer.Resize(0);
        formatter.addressBuffer.식(text);
        this.WriteBufferElement(prefix, name, ref formatter.addressBuffer, preserveSpace);
    }

    internal void WriteBufferElement(string prefix, string name, ref EscapedNameBuffer buffer)
    {
        this.WriteStartElement(prefix, name);
        this.WriteContent(ref buffer);
        this.WriteEndElement();
    }

    internal void WriteBufferElement(string prefix, string name, ref EscapedNameBuffer buffer, bool preserveSpace)
    {
        this.WriteStartElement(prefix, name);
        this.WriteContent(ref buffer, 0, buffer.CharCount(), preserveSpace);
        this.WriteEndElement();
    }

    internal void WriteBufferElement(string name, ref EscapedNameBuffer buffer, int start, int count)
    {
        this.WriteStartElement(name);
        this.WriteContent(ref buffer, start, count);
        this.WriteEndElement();
    }

    internal void WriteContent(ref EscapedNameBuffer buffer)
    {
        this.WriteContent(ref buffer, 0, buffer.CharCount());
    }

    internal void WriteContent(ref EscapedNameBuffer buffer, int start, int count)
    {
        this.WriteContent(ref buffer, start, count, true);
    }

    /// <summary>
    /// An empty span writes nothing, not even the xml:space attribute. The attribute has to be
    /// written before the escaped text because it belongs to the element already open, so " a" gets
    /// xml:space="preserve" and then its content.
    /// </summary>
    internal void WriteContent(ref EscapedNameBuffer buffer, int start, int count, bool preserveSpace)
    {
        if (count != 0)
        {
            if (preserveSpace)
            {
                // Only the first and last characters of the span are tested, so interior
                // whitespace alone does not trigger the attribute.
                if (XmlPartReader.IsXmlWhitespace(buffer.CharAt(start)) || XmlPartReader.IsXmlWhitespace(buffer.CharAt(start + count - 1)))
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }
            }
            buffer.WriteEscaped(this.writer, start, count);
        }
    }

    /// <summary>
    /// Convenience method for writing <name>value</name> as raw xml.
    /// </summary>
    internal void WriteDoubleElement(string name, double value, bool limitLength = false)
    {
        // Builds "<name>value</name>" in the scratch buffer and emits it with WriteRaw, which
        // skips XmlWriter escaping, so name must already be a valid element name.
        val.Clear();
        val.삾('<');
        val.식(name);
        val.삾('>');
        int valueStart = val.CharCount();
        val.AppendXmlNumber(value);
        // If the value needs more than 22 chars, adjust it and write it again.
        if (limitLength)
        {
            // When the formatted value is longer than 22 characters, it is rounded to 15
            // significant digits and rewritten over the same span starting at valueStart.
            if ((this.val.CharCount() - valueStart) > 22)
            {
                // G15 rounding followed by reparsing yields a double that formats more briefly,
                // and the second formatting pass replaces the first from valueStart.
                value = double.Parse(value.ToString("G15", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
                val.Resize(valueStart);
                val.AppendXmlNumber(value);
            }
        }
        val.식("</");
        val.식(name);
        val.삾('>');
        this.writer.WriteRaw(val.GetCharArray(), 1, val.CharCount());
    }

    /// <summary>
    /// Convenience method for writing an element whose content is the specified bool.
    /// </summary>
    internal void WriteBoolValueElement(string prefix, string name, bool value)
    {
        this.WriteStartElement(prefix, name);
        // XmlWriter.WriteValue(bool) writes "true" or "false", not the "1" or "0" used by
        // WriteBoolAttribute.
        this.writer.WriteValue(value);
        this.WriteEndElement();
    }

    /// <summary>
    /// Convenience method for writing an element whose content is the specified int.
    /// </summary>
    internal void WriteIntTextElement(string prefix, string name, int value)
    {
        this.WriteStartElement(prefix, name);
        this.WriteNumber(value);
        this.WriteEndElement();
    }

    /// <summary>
    /// Convenience method for writing an element with a "val" attribute.
    /// </summary>
    internal void WriteValElement(string prefix, string name, string value)
    {
        this.WriteAttributeElement(prefix, name, "val", value);
    }

    /// <summary>
    /// Convenience method for writing an element with a single attribute.
    /// </summary>
    internal void WriteAttributeElement(string prefix, string name, string attributeName, string value)
    {
        this.WriteStartElement(prefix, name);
        this.writer.WriteAttributeString(attributeName, value);
        this.WriteEndElement();
    }

    internal void WriteEndElement()
    {
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the four fields as l, t, r and b through WritePercentageAttribute, so 0.05 becomes
    /// 5000.
    /// </summary>
    internal void WriteInsets(RelativeInsets insets)
    {
        this.WritePercentageAttribute("l", insets.iti);
        this.WritePercentageAttribute("t", insets.itj);
        this.WritePercentageAttribute("r", insets.itk);
        this.WritePercentageAttribute("b", insets.itl);
    }

    internal void WriteTruncatedAttribute(string name, double value)
    {
        // The long cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
        this.WriteNumberAttribute(name, (long)value);
    }

    /// <summary>
    /// The writer is disposed before the stream is closed so that its pending output can still
    /// reach the open stream. The null checks and assignments make a second call do nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.writer != null)
        {
            writer.Dispose();
            this.writer = null;
        }
        if (this.stream != null)
        {
            this.stream.Close();
            this.stream = null;
        }
    }
}
