/*
 * Turns legacy VML drawing properties into attribute strings and writes them through the inherited
 * XmlWriter. Most attribute methods first clear the shared buffer, then append a value such as
 * points, colors, gradient stops or CSS-like style text, and pass the buffer to
 * WriteBufferAttribute. SetDrawing must run before the accessors, because it supplies the shape
 * collection and render device that GetWorkbook, GetDrawingModel and GetStandardSize read. Z-index
 * values come from the package's current shape registry, which SetDrawing resets.
 */
using System;
using System.IO;
using System.Xml;

/// <summary>
/// An <see cref="XmlPartWriter"/> specifically for writing legacy VML drawing content.
/// </summary>
class VmlShapeWriter : XmlPartWriter
{
    /// <summary>
    /// Shape collection set by SetDrawing; the workbook, palette and drawing version are all
    /// reached through it.
    /// </summary>
    ShapeFactory.ShapeImpl.ShapeCollection drawing;
    /// <summary>
    /// Render device taken from the drawing's workbook in SetDrawing and used to measure the
    /// default font height.
    /// </summary>
    RenderDevice sheet;
    /// <summary>
    /// Cached result of GetStandardSize; 0.0 means not yet computed.
    /// </summary>
    double standardSize;
    /// <summary>
    /// Scratch buffer that the attribute methods reset with SetLength(0), fill and then hand to
    /// WriteBufferAttribute.
    /// </summary>
    EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;

    internal VmlShapeWriter(OpenXmlPackage packageWriter, SpreadsheetGear.IO.Packaging.IPackagePart packagePart, XmlWriter xmlWriter, Stream output, int firstRelationshipId)
        : base(packageWriter, packagePart, xmlWriter, output, firstRelationshipId)
    {
    }

    /// <summary>
    /// Measures once and caches. Because 0.0 marks "not computed", a measured height of zero is
    /// measured again on every call.
    /// </summary>
    internal double GetStandardSize()
    {
        if (standardSize == 0.0)
        {
            FontRecord style = this.GetWorkbook().GetDefaultFont();
            // The measured height is scaled by 72/1440, which divides it by 20, so a measurement
            // of 300 becomes 15.
            standardSize = GetSheet().MeasureHeight(UIElementKind.숨, style) * 72.0 / 1440.0;
        }
        return standardSize;
    }

    internal RenderDevice GetSheet()
    {
        return sheet;
    }

    internal WorkbookFormat GetDrawingModel()
    {
        return this.GetDrawing().GetVersion();
    }

    internal ShapeFactory.ShapeImpl.ShapeCollection GetDrawing()
    {
        return drawing;
    }

    internal Workbook GetWorkbook()
    {
        return this.GetDrawing().GetWorkbook().GetWorkbook();
    }

    /// <summary>
    /// Appends the number followed by "pt", so 12.5 becomes "12.5pt".
    /// </summary>
    void AppendPoints(double points)
    {
        buffer.AppendXmlNumber(points);
        buffer.Append("pt");
    }

    /// <summary>
    /// Converts the raw property value with EmuToPoints and appends it. Returns false and appends
    /// nothing when the property is null, so callers can skip the attribute.
    /// </summary>
    bool AppendPoints(ShapeProperty property)
    {
        if (property != null)
        {
            double points = ShapeProperty.EmuToPoints(property.RawValue);
            this.AppendPoints(points);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes "first,second", such as "1.5,2". When both values are zero the attribute is still
    /// written, but its value is empty.
    /// </summary>
    internal void WritePairAttribute(string name, double first, double second)
    {
        this.buffer.SetLength(0);
        if ((first != 0 || second != 0))
        {
            this.buffer.AppendXmlNumber(first);
            this.buffer.Append(',');
            this.buffer.AppendXmlNumber(second);
        }
        this.WriteBufferAttribute(name, ref this.buffer);
    }

    internal void WriteFixedAttribute(string name, ShapeProperty property)
    {
        this.WriteFixedAttribute(null, name, 0, property);
    }

    /// <summary>
    /// Skips the attribute when the property is null or its raw value equals defaultValue. A
    /// nonzero value gets an 'f' suffix, so 65536 is written as "65536f". A zero value, which is
    /// written only when the default is nonzero, is written as plain "0".
    /// </summary>
    internal void WriteFixedAttribute(string prefix, string name, uint defaultValue, ShapeProperty property)
    {
        if (property != null)
        {
            uint value = property.RawValue;
            if (value != defaultValue)
            {
                this.buffer.SetLength(0);
                this.buffer.AppendInteger(value);
                if (value > 0)
                {
                    this.buffer.Append('f');
                }
                this.WriteBufferAttribute(prefix, name, null, ref this.buffer);
            }
        }
    }

    internal void WritePointsAttribute(string name, ShapeProperty property)
    {
        this.buffer.SetLength(0);
        if (this.AppendPoints(property))
        {
            this.WriteBufferAttribute(name, ref this.buffer);
        }
    }

    /// <summary>
    /// A zero percent writes nothing; 50 is written as "50%".
    /// </summary>
    internal void WritePercentAttribute(string name, int percent)
    {
        if (percent != 0)
        {
            this.buffer.SetLength(0);
            this.buffer.AppendInteger(percent);
            this.buffer.Append('%');
            this.WriteBufferAttribute(name, ref this.buffer);
        }
    }

    internal void WriteColorAttribute(string name, ShapeProperty property)
    {
        if (property != null)
        {
            this.buffer.SetLength(0);
            this.AppendColor(property.RawValue);
            this.WriteBufferAttribute(name, ref this.buffer);
        }
    }

    /// <summary>
    /// Reads the top byte as a flag. 0xFF means no color. A value equal to DefaultFlagValue means
    /// the low 24 bits are a palette index. Anything else is RGB, with red in the low byte. For
    /// example 0x00336699 gives R=0x99, G=0x66, B=0x33. A color that matches one of the named
    /// colors below, tested in order, is written by name; any other color is written as
    /// "#996633"-style hex.
    /// </summary>
    void AppendColor(uint colorValue)
    {
        if ((colorValue & 0xFF000000u) == 0xFF000000u)
        {
            this.buffer.Append("none");
        }
        else
        {
            bool isIndexed = (colorValue & 0xFF000000u) == ShapeProperty.DefaultFlagValue;
            SpreadsheetGear.Color color;
            if (isIndexed)
            {
                // Strips the flag byte so that only the palette index is left. That index is used
                // for the lookup and is appended again at the end as " [n]".
                colorValue = colorValue & 0x00FFFFFFu;
                color = this.GetWorkbook().GetPaletteColor((int)colorValue);
            }
            else
            {
                color = SpreadsheetGear.Color.FromArgb((int)(colorValue & 255), (int)((colorValue >> 8) & 255), (int)((colorValue >> 16) & 255));
            }
            if (color == SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.ButtonFace))
            {
                this.buffer.Append("buttonFace");
            }
            else if (color == SpreadsheetGear.Color.FromKnownColor(SpreadsheetGear.Color.KnownColor.Info))
            {
                this.buffer.Append("infoBackground");
            }
            else if (color == SpreadsheetGear.SystemColors.Transparent)
            {
                this.buffer.Append("none");
            }
            else if (color == SpreadsheetGear.SystemColors.Window)
            {
                this.buffer.Append("window");
            }
            else if (color == SpreadsheetGear.SystemColors.WindowText)
            {
                this.buffer.Append("windowText");
            }
            else if (color == SpreadsheetGear.Colors.Black)
            {
                this.buffer.Append("black");
            }
            else if (color == SpreadsheetGear.Colors.Silver)
            {
                this.buffer.Append("silver");
            }
            else if (color == SpreadsheetGear.Colors.Gray)
            {
                this.buffer.Append("gray");
            }
            else if (color == SpreadsheetGear.Colors.White)
            {
                this.buffer.Append("white");
            }
            else if (color == SpreadsheetGear.Colors.Maroon)
            {
                this.buffer.Append("maroon");
            }
            else if (color == SpreadsheetGear.Colors.Red)
            {
                this.buffer.Append("red");
            }
            else if (color == SpreadsheetGear.Colors.Purple)
            {
                this.buffer.Append("purple");
            }
            else if (color == SpreadsheetGear.Colors.Fuchsia)
            {
                this.buffer.Append("fuchsia");
            }
            else if (color == SpreadsheetGear.Colors.Green)
            {
                this.buffer.Append("green");
            }
            else if (color == SpreadsheetGear.Colors.Lime)
            {
                this.buffer.Append("lime");
            }
            else if (color == SpreadsheetGear.Colors.Olive)
            {
                this.buffer.Append("olive");
            }
            else if (color == SpreadsheetGear.Colors.Yellow)
            {
                this.buffer.Append("yellow");
            }
            else if (color == SpreadsheetGear.Colors.Navy)
            {
                this.buffer.Append("navy");
            }
            else if (color == SpreadsheetGear.Colors.Blue)
            {
                this.buffer.Append("blue");
            }
            else if (color == SpreadsheetGear.Colors.Teal)
            {
                this.buffer.Append("teal");
            }
            else if (color == SpreadsheetGear.Colors.Aqua)
            {
                this.buffer.Append("aqua");
            }
            else
            {
                this.buffer.Append("#");
                // Packs the channels into 0xRRGGBB and formats them as six lowercase hex digits,
                // so R=255, G=0, B=16 gives "ff0010".
                this.buffer.Append(((color.R << 16 | color.G << 8 | color.B).ToString("x6")));
            }
            // Indexed colors carry their palette index after the name or hex, for example "red
            // [10]".
            if (isIndexed)
            {
                this.buffer.Append(" [");
                this.buffer.AppendInteger(colorValue);
                this.buffer.Append("]");
            }
        }
    }

    /// <summary>
    /// Only complex properties are handled, because their table holds the stop records. Each stop
    /// becomes "position color", and stops are joined with ';'.
    /// </summary>
    internal void WriteGradientAttribute(string name, ShapeProperty property)
    {
        if (property != null && property.IsComplex)
        {
            ShapeProperty.BinaryTableReader entries = property.CreateTableReader();
            ShapeProperty.ColorOpacityRecord entry = new ShapeProperty.ColorOpacityRecord();
            this.buffer.SetLength(0);
            while (entries.TryRead(entry))
            {
                // The buffer was emptied before the loop, so a non-empty buffer means a stop has
                // already been written and a separator is needed.
                if (this.buffer.Length() > 0)
                {
                    this.buffer.Append(';');
                }
                // The record's Opacity field supplies the stop position. A fraction strictly
                // between 0 and 1 is written as a fixed-point integer from FloatToFixed plus "f";
                // 0, 1 and other values are truncated to int, so 1.0 gives "1 ".
                float position = entry.Opacity;
                if (position > 0 && position < 1)
                {
                    this.buffer.AppendInteger(ShapeProperty.FloatToFixed(position));
                    this.buffer.Append("f ");
                }
                else
                {
                    this.buffer.AppendInteger((int)position);
                    this.buffer.Append(' ');
                }
                this.AppendColor((uint)entry.Color);
            }
            this.WriteBufferAttribute(name, ref this.buffer);
        }
    }

    /// <summary>
    /// Builds the CSS-like style string. A child shape gets integer left, top, width and height
    /// from its child coordinates. A top-level shape gets margin-left, margin-top, width and height
    /// in points from its client anchor, plus a z-index.
    /// </summary>
    internal void WriteShapeStyleAttribute(string name, ShapeFactory.ShapeImpl shape, bool tightWrap)
    {
        this.buffer.SetLength(0);
        this.buffer.Append("position:absolute; ");
        if (shape.IsChild)
        {
            // Each child coordinate is multiplied by 127 (12700/100) and rounded, so 100 becomes
            // 12700.
            long left = ((long)Math.Round((shape.GetChildLeft(false) * 12700.0 / 100.0)));
            long top = ((long)Math.Round((shape.GetChildTop(false) * 12700.0 / 100.0)));
            long width = ((long)Math.Round((shape.ChildWidth * 12700.0 / 100.0)));
            long height = ((long)Math.Round((shape.ChildHeight * 12700.0 / 100.0)));
            this.buffer.Append("left:");
            this.buffer.AppendInteger(left);
            this.buffer.Append(";top:");
            this.buffer.AppendInteger(top);
            this.buffer.Append(";width:");
            this.buffer.AppendInteger(width);
            this.buffer.Append(";height:");
            this.buffer.AppendInteger(height);
        }
        else
        {
            ShapeFactory.ShapeImpl.ClientAnchor bounds = shape.GetClientAnchor();
            this.buffer.Append("margin-left:");
            this.AppendPoints(bounds.Left());
            this.buffer.Append(";margin-top:");
            this.AppendPoints(bounds.Top());
            this.buffer.Append(";width:");
            this.AppendPoints(bounds.Width());
            this.buffer.Append(";height:");
            this.AppendPoints(bounds.Height());
            this.buffer.Append(";z-index:");
            // Each top-level shape takes the next value from the current shape registry's counter.
            this.buffer.AppendInteger(this.GetDocument().NextCounter());
        }
        // Visibility is written only for comments or hidden shapes, and hidden takes precedence;
        // other shapes rely on the default.
        if (shape.IsComment || shape.Hidden)
        {
            this.buffer.Append(("; visibility:" + (shape.Hidden ? "hidden" : "visible")));
        }
        if (tightWrap)
        {
            this.buffer.Append("; mso-wrap-style:tight");
        }
        this.WriteBufferAttribute(name, ref this.buffer);
    }

    /// <summary>
    /// Any non-default text orientation emits layout-flow:vertical. Only Upward and Vertical add a
    /// flow direction. "mso-direction-alt:auto" is always present, so the optional fit-to-text
    /// entry can start with ';'.
    /// </summary>
    internal void WriteTextStyleAttribute(string name, ShapeFactory.ShapeImpl shape)
    {
        TextBody textFrame = shape.EnsureText();
        ShapeProperty.ShapePropertyList properties = shape.Properties;
        this.buffer.SetLength(0);
        SpreadsheetGear.Shapes.TextOrientation orientation = textFrame.Orientation;
        if (orientation != default(SpreadsheetGear.Shapes.TextOrientation))
        {
            this.buffer.Append("layout-flow:vertical;");
            if (orientation == SpreadsheetGear.Shapes.TextOrientation.Upward)
            {
                this.buffer.Append("mso-layout-flow-alt:bottom-to-top; ");
            }
            else if (orientation == SpreadsheetGear.Shapes.TextOrientation.Vertical)
            {
                this.buffer.Append("mso-layout-flow-alt:top-to-bottom; ");
            }
        }
        this.buffer.Append("mso-direction-alt:auto");
        if (properties.FitShapeToText)
        {
            this.buffer.Append(";mso-fit-shape-to-text:t");
        }
        this.WriteBufferAttribute(name, ref this.buffer);
    }

    /// <summary>
    /// Looks up four property ids into left, top, right and bottom. If at least one exists, writes
    /// all four separated by commas in that order. A missing one leaves an empty slot, so with only
    /// left present the value looks like "x,,,".
    /// </summary>
    internal void WriteInsetAttribute(string name, ShapeFactory.ShapeImpl shape)
    {
        ShapeProperty.ShapePropertyList properties = shape.Properties;
        ShapeProperty left = properties.Find((ShapeProperty.PropertyId)129);
        ShapeProperty top = properties.Find((ShapeProperty.PropertyId)130);
        ShapeProperty right = properties.Find((ShapeProperty.PropertyId)131);
        ShapeProperty bottom = properties.Find((ShapeProperty.PropertyId)132);
        if ((left != null || top != null || right != null || bottom != null))
        {
            this.buffer.SetLength(0);
            this.AppendPoints(left);
            this.buffer.Append(',');
            this.AppendPoints(top);
            this.buffer.Append(',');
            this.AppendPoints(right);
            this.buffer.Append(',');
            this.AppendPoints(bottom);
            this.WriteBufferAttribute(name, ref this.buffer);
        }
    }

    /// <summary>
    /// Always writes an attribute named "color". Automatic gives "auto", Indexed gives the stored
    /// index, and any other kind gives the display color as "#rrggbb".
    /// </summary>
    internal void WriteColorAttribute(string name, ref ColorSpec color)
    {
        switch (color.GetKind())
        {
            case ColorSpec.ColorKind.Automatic: /*Automatic*/
                this.WriteAttribute("color", "auto");
                break;
            case ColorSpec.ColorKind.Indexed: /*Indexed*/
                this.WriteIntAttribute("color", (int)color.GetStoredIndex());
                break;
            default:
                SpreadsheetGear.Color rgb = color.GetDisplayColor(this.GetWorkbook(), true);
                this.buffer.SetLength(0);
                this.buffer.Append("#");
                this.buffer.Append(((rgb.R << 16 | rgb.G << 8 | rgb.B).ToString("x6")));
                this.WriteBufferAttribute("color", ref this.buffer);
                break;
        }
    }

    /// <summary>
    /// Lists the 1-based positions of the non-null blocks whose drawing id equals id. For example,
    /// matches at indexes 0 and 2 give "1,3". With no matches the attribute is written empty.
    /// </summary>
    internal void WriteDataAttribute(ShapeFactory.IdBlock[] items, int id)
    {
        EscapedNameBuffer data = EscapedNameBuffer.SharedScratch;
        data.SetLength(0);
        for (int count = items.Length, index = 0; index < count; index++)
        {
            ShapeFactory.IdBlock item = items[index];
            if (item != null && item.GetDrawingId() == id)
            {
                if (data.Length() > 0)
                {
                    data.Append(',');
                }
                data.AppendInteger((index + 1));
            }
        }
        this.WriteBufferAttribute("data", ref data);
    }

    /// <summary>
    /// Must be called before the accessors that read drawing or sheet. It also calls Reset on the
    /// shape registry that supplies z-index values.
    /// </summary>
    internal void SetDrawing(ShapeFactory.ShapeImpl.ShapeCollection newDrawing)
    {
        drawing = newDrawing;
        sheet = newDrawing.GetWorkbook().getZoomState();
        this.GetDocument().Reset(false);
    }

    /// <summary>
    /// VML booleans are written as "t" and "f", not "1" and "0".
    /// </summary>
    internal void WriteVmlBool(string name, bool value)
    {
        this.GetXmlWriter().WriteAttributeString(name, (value ? "t" : "f"));
    }

    internal void WriteVmlBool(string prefix, string name, bool value)
    {
        this.GetXmlWriter().WriteAttributeString(prefix, name, null, (value ? "t" : "f"));
    }

    internal void WriteVmlFalse(string name, bool value)
    {
        if (!value)
        {
            this.GetXmlWriter().WriteAttributeString(name, "f");
        }
    }

    internal void WriteVmlTrue(string name, bool value)
    {
        if (value)
        {
            this.GetXmlWriter().WriteAttributeString(name, "t");
        }
    }

    internal void WriteFlagAttribute(ShapeTemplate defaults, string name, uint flags, uint defaultFlags, uint mask, bool writeWhen)
    {
        this.WriteFlagAttribute(defaults, null, name, flags, defaultFlags, mask, writeWhen);
    }

    /// <summary>
    /// With a template, the attribute is written only when the masked bit differs from the same bit
    /// in defaultFlags. Without one, it is written only when the bit equals writeWhen. For example,
    /// flags 0x4, mask 0x4 and defaultFlags 0 with a template give value true, written as "t".
    /// </summary>
    internal void WriteFlagAttribute(ShapeTemplate defaults, string prefix, string name, uint flags, uint defaultFlags, uint mask, bool writeWhen)
    {
        bool value = (flags & mask) != 0;
        bool write = defaults != null ? value != ((defaultFlags & mask) != 0) : value == writeWhen;
        if (write)
        {
            if (prefix != null)
            {
                this.WriteVmlBool(prefix, name, value);
            }
            else
            {
                this.WriteVmlBool(name, value);
            }
        }
    }

    /// <summary>
    /// Emits the element only when value is false, optionally with the text "False";
    /// WriteTrueElement below mirrors this for true and "True".
    /// </summary>
    internal void WriteFalseElement(string prefix, string name, bool value, bool writeText = true)
    {
        if (!value)
        {
            this.WriteStartElement(prefix, name);
            if (writeText)
            {
                this.GetXmlWriter().WriteValue("False");
            }
            this.WriteEndElement();
        }
    }

    internal void WriteTrueElement(string prefix, string name, bool value, bool writeText = true)
    {
        if (value)
        {
            this.WriteStartElement(prefix, name);
            if (writeText)
            {
                this.GetXmlWriter().WriteValue("True");
            }
            this.WriteEndElement();
        }
    }
}
