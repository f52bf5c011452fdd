/*
 * Stores one border edge as a style byte plus a ColorSpec, and converts it between three forms:
 * the internal BorderLineStyle, the SpreadsheetGear LineStyle and BorderWeight pair, and the style
 * names used in XML. ApplyColor and ApplyStyle keep style and color in step, so a visible style
 * gets a color and a None style loses it. Compare and CompareStyles rank two borders by StyleRanks
 * first and then by color brightness, returning a signed difference. ReadXml first calls Clear and
 * keeps a color only when a style other than None was read.
 */
using System;

internal struct BorderLine
{
    /// <summary>
    /// Holds a BorderLineStyle as a byte; Compare uses it directly as an index into StyleRanks, so
    /// any value of 16 or more would throw IndexOutOfRangeException there.
    /// </summary>
    private byte style;

    private ColorSpec color;

    /// <summary>
    /// Rank table indexed by style value; Compare and CompareStyles use only the difference between
    /// two entries, so a style with a higher entry makes the result positive.
    /// </summary>
    internal static readonly byte[] StyleRanks = new byte[16]
    {
        0,
        24,
        34,
        23,
        22,
        41,
        40,
        10,
        33,
        21,
        32,
        20,
        31,
        30,
        1,
        2
    };

    /// <summary>
    /// None style with ColorSpec.eeg: the same state Clear produces and the only state IsEmpty
    /// accepts.
    /// </summary>
    internal static readonly BorderLine Empty = new BorderLine(BorderLineStyle.None, ColorSpec.eeg);

    public override int GetHashCode()
    {
        // Hashes the raw style byte and the color hash, the same two parts that IsSameAs compares.
        return HashHelper.Combine((int)style, color.GetHashCode());
    }

    internal bool IsSameAs(ref BorderLine other)
    {
        if (style == other.style)
        {
            // Styles match, so the result rests on ColorSpec.AreEqual alone.
            return ColorSpec.AreEqual(color, other.color);
        }
        return false;
    }

    internal static BorderLine Create(BorderLineStyle lineStyle, int colorIndex)
    {
        // A None line drops colorIndex entirely, so every None line built here equals Empty.
        if (lineStyle == BorderLineStyle.None)
        {
            return Empty;
        }
        return new BorderLine(lineStyle, colorIndex);
    }

    internal BorderLine(BorderLineStyle lineStyle, int colorIndex)
    {
        style = (byte)lineStyle;
        color = ColorSpec.FromPaletteIndex(colorIndex);
    }

    internal BorderLine(BorderLineStyle lineStyle, ColorSpec lineColor)
    {
        style = (byte)lineStyle;
        color = lineColor;
    }

    internal BorderLineStyle Style
    {
        get
        {
            return (BorderLineStyle)style;
        }
        set
        {
            style = (byte)value;
        }
    }

    internal ColorSpec LineColor
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
        }
    }

    internal bool IsEmpty
    {
        get
        {
            // Both parts must match Empty; a None style that still has some other color is not
            // empty.
            return Style == BorderLineStyle.None && ColorSpec.AreEqual(color, ColorSpec.eeg);
        }
    }

    internal void Clear()
    {
        Style = BorderLineStyle.None;
        color = ColorSpec.eeg;
    }

    internal SpreadsheetGear.LineStyle LineStyle
    {
        get
        {
            return ToLineStyle(Style);
        }
    }

    internal SpreadsheetGear.Color GetColor(Workbook palette)
    {
        return color.GetDisplayColor(palette, true);
    }

    internal int GetMappedColorCode(Workbook palette)
    {
        // Hands the palette index from GetColorCode to ToIndexWithZeroAsNone, so both methods read
        // the same palette.
        return SpreadsheetGear.ColorIndexConverter.ToIndexWithZeroAsNone(this.GetColorCode(palette));
    }

    internal int GetColorCode(Workbook palette)
    {
        return color.GetFilePaletteIndex(palette, true);
    }

    internal bool HasColorFlag
    {
        get
        {
            return color.IsAutomatic();
        }
    }

    /// <summary>
    /// ApplyStyle calls this to give a visible style a color; it stores palette index 64 rather
    /// than ColorSpec.eeg.
    /// </summary>
    internal void SetAutomaticColor()
    {
        color = ColorSpec.FromPaletteIndex(64);
    }

    /// <summary>
    /// Keeps style and color consistent: a non-empty color on a None line turns the style into
    /// Thin, an empty color turns any style into None, and otherwise the style is kept.
    /// </summary>
    internal void ApplyColor(ColorSpec newColor)
    {
        color = newColor;
        if (!newColor.IsEmpty())
        {
            if (Style == BorderLineStyle.None)
            {
                Style = BorderLineStyle.Thin;
            }
        }
        else if (Style != BorderLineStyle.None)
        {
            Style = BorderLineStyle.None;
        }
    }

    /// <summary>
    /// Mirror of ApplyColor: a visible style with an empty color gets SetAutomaticColor, and a None
    /// style drops any color through ResetColor.
    /// </summary>
    internal void ApplyStyle(BorderLineStyle newStyle)
    {
        Style = newStyle;
        if (newStyle != BorderLineStyle.None)
        {
            if (color.IsEmpty())
            {
                SetAutomaticColor();
            }
        }
        else if (!color.IsEmpty())
        {
            ResetColor();
        }
    }

    internal void ResetColor()
    {
        color = ColorSpec.eeg;
    }

    internal SpreadsheetGear.BorderWeight Weight
    {
        get
        {
            return ToBorderWeight(Style);
        }
    }

    /// <summary>
    /// Orders two borders where each may be absent; a present border always beats an absent one (1
    /// or -1), then style rank decides, then color.
    /// </summary>
    internal int Compare(bool present, BorderLine other, bool otherPresent, Workbook palette)
    {
        int num = 0;
        if (present != otherPresent)
        {
            num = (present ? 1 : (-1));
            return num;
        }
        // Rank difference only; when the ranks differ, color is never looked at, even if the
        // colors differ.
        num = StyleRanks[style] - StyleRanks[other.style];
        if (num == 0 && ColorSpec.AreDifferent(color, other.color))
        {
            SpreadsheetGear.Color color1 = color.GetDisplayColor(palette, true);
            SpreadsheetGear.Color color2 = other.color.GetDisplayColor(palette, true);
            // A fully transparent color on this side loses to any visible one: the result is minus
            // the other's alpha, so two transparent colors give 0.
            if (color1.A == 0)
            {
                return -color2.A;
            }
            if (color2.A == 0)
            {
                return 1;
            }
            // Weighted brightness of the other color minus this one, with weights 30, 59 and 11;
            // darker beats lighter. Example: this black (0,0,0) against other white (255,255,255)
            // gives 255*100 - 0 = 25500, positive, so black wins.
            num = color2.R * 30 + color2.G * 59 + color2.B * 11 - (color1.R * 30 + color1.G * 59 + color1.B * 11);
        }
        return num;
    }

    internal static bool IsWide(BorderLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case BorderLineStyle.Medium:
            case BorderLineStyle.Thick:
            case BorderLineStyle.Double:
            case BorderLineStyle.MediumDashed:
            case BorderLineStyle.MediumDashDot:
            case BorderLineStyle.MediumDashDotDot:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsThickOrDouble(BorderLineStyle lineStyle)
    {
        return lineStyle == BorderLineStyle.Thick || lineStyle == BorderLineStyle.Double;
    }

    /// <summary>
    /// Same rank-first ordering as Compare, but on styles and colors already resolved, with no
    /// absence check.
    /// </summary>
    internal static int CompareStyles(BorderLineStyle firstStyle, SpreadsheetGear.Color firstColor, BorderLineStyle secondStyle, SpreadsheetGear.Color secondColor)
    {
        int num = StyleRanks[(int)firstStyle] - StyleRanks[(int)secondStyle];
        if (num == 0 && firstColor != secondColor)
        {
            // Alpha times the plain RGB sum, other minus first. Example: first opaque black scores
            // 255*0 = 0, second opaque white 255*765 = 195075, so the result is 195075 and the
            // darker first color wins.
            num = (int)((double)secondColor.A * (double)(secondColor.R + secondColor.G + secondColor.B) - (double)firstColor.A * (double)(firstColor.R + firstColor.G + firstColor.B));
        }
        return num;
    }

    /// <summary>
    /// Case-sensitive match on the XML style names; "none", any unknown text and a different case
    /// all give None.
    /// </summary>
    internal static BorderLineStyle ParseStyle(string text)
    {
        switch (text)
        {
            case "thin":
                return BorderLineStyle.Thin;
            case "medium":
                return BorderLineStyle.Medium;
            case "dashed":
                return BorderLineStyle.Dashed;
            case "dotted":
                return BorderLineStyle.Dotted;
            case "thick":
                return BorderLineStyle.Thick;
            case "double":
                return BorderLineStyle.Double;
            case "hair":
                return BorderLineStyle.Hair;
            case "mediumDashed":
                return BorderLineStyle.MediumDashed;
            case "dashDot":
                return BorderLineStyle.DashDot;
            case "mediumDashDot":
                return BorderLineStyle.MediumDashDot;
            case "dashDotDot":
                return BorderLineStyle.DashDotDot;
            case "mediumDashDotDot":
                return BorderLineStyle.MediumDashDotDot;
            case "slantDashDot":
                return BorderLineStyle.SlantedDashDot;
            default:
                return BorderLineStyle.None;
        }
    }

    /// <summary>
    /// Inverse of ParseStyle for the thirteen named styles; any other value, None included, is
    /// written as "none".
    /// </summary>
    internal static string StyleToString(BorderLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return "none";
            case BorderLineStyle.Thin:
                return "thin";
            case BorderLineStyle.Medium:
                return "medium";
            case BorderLineStyle.Dashed:
                return "dashed";
            case BorderLineStyle.Dotted:
                return "dotted";
            case BorderLineStyle.Thick:
                return "thick";
            case BorderLineStyle.Double:
                return "double";
            case BorderLineStyle.Hair:
                return "hair";
            case BorderLineStyle.MediumDashed:
                return "mediumDashed";
            case BorderLineStyle.DashDot:
                return "dashDot";
            case BorderLineStyle.MediumDashDot:
                return "mediumDashDot";
            case BorderLineStyle.DashDotDot:
                return "dashDotDot";
            case BorderLineStyle.MediumDashDotDot:
                return "mediumDashDotDot";
            case BorderLineStyle.SlantedDashDot:
                return "slantDashDot";
        }
    }

    /// <summary>
    /// Rebuilds the line from the element: Clear, then the style attribute, then a color child
    /// element.
    /// </summary>
    internal void ReadXml(StyleElementReader reader)
    {
        Clear();
        string attribute = reader.GetReader().GetAttribute("style");
        // Starts from the color Clear left behind, so a missing style attribute and a missing
        // color child leave that value.
        ColorSpec readColor = color;
        if (attribute != null)
        {
            style = (byte)ParseStyle(attribute);
            // Once a style attribute is present, the fallback color becomes ColorSpec.eef unless a
            // color child follows.
            readColor = ColorSpec.eef;
        }
        // Only a "color" child is read; every other child goes to SkipIgnorable, so the reader
        // still moves past it.
        reader.ReadChildren(new SimpleCallback(() =>
        {
            if (reader.LocalName() == "color")
            {
                readColor = reader.ReadColor(true, false);
                return;
            }
            ((XmlPartReader)reader).SkipIgnorable();
        }));
        // The color is kept only for a visible style; a color under a missing, "none" or unknown
        // style is dropped and the line stays Empty.
        if (Style != BorderLineStyle.None)
        {
            color = readColor;
        }
    }

    internal void WriteXml(string elementName, XmlPartWriter writer, bool writeAlways)
    {
        writer.WriteStartElement(elementName);
        // A None line is written as a bare element unless writeAlways is set, in which case it
        // carries style "none" and its color.
        if (Style != BorderLineStyle.None || writeAlways)
        {
            writer.WriteAttribute("style", StyleToString(Style));
            writer.WriteColorElement("color", color, false);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Continuous maps to four styles by weight (Thin for any weight not listed); Dash, DashDot and
    /// DashDotDot become their Medium forms only for Medium weight, so Thick gives the thin form.
    /// </summary>
    internal static BorderLineStyle FromLineStyle(SpreadsheetGear.LineStyle lineStyle, SpreadsheetGear.BorderWeight weight)
    {
        switch (lineStyle)
        {
            case SpreadsheetGear.LineStyle.None:
                return BorderLineStyle.None;
            case SpreadsheetGear.LineStyle.Continuous:
                switch (weight)
                {
                    case SpreadsheetGear.BorderWeight.Medium:
                        return BorderLineStyle.Medium;
                    case SpreadsheetGear.BorderWeight.Thick:
                        return BorderLineStyle.Thick;
                    case SpreadsheetGear.BorderWeight.Hairline:
                        return BorderLineStyle.Hair;
                    default:
                        return BorderLineStyle.Thin;
                }
            case SpreadsheetGear.LineStyle.Dash:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return BorderLineStyle.MediumDashed;
                }
                return BorderLineStyle.Dashed;
            case SpreadsheetGear.LineStyle.Dot:
                return BorderLineStyle.Dotted;
            case SpreadsheetGear.LineStyle.DashDot:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return BorderLineStyle.MediumDashDot;
                }
                return BorderLineStyle.DashDot;
            case SpreadsheetGear.LineStyle.DashDotDot:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return BorderLineStyle.MediumDashDotDot;
                }
                return BorderLineStyle.DashDotDot;
            case SpreadsheetGear.LineStyle.Double:
                return BorderLineStyle.Double;
            // Every line style not matched above, SlantDashDot included, becomes SlantedDashDot.
            default:
                return BorderLineStyle.SlantedDashDot;
        }
    }

    /// <summary>
    /// Drops the weight: Thin, Medium, Thick and Hair all map to Continuous, so ToBorderWeight is
    /// needed to tell them apart.
    /// </summary>
    internal static SpreadsheetGear.LineStyle ToLineStyle(BorderLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return SpreadsheetGear.LineStyle.None;
            case BorderLineStyle.Thin:
            case BorderLineStyle.Medium:
            case BorderLineStyle.Thick:
            case BorderLineStyle.Hair:
                return SpreadsheetGear.LineStyle.Continuous;
            case BorderLineStyle.Dashed:
            case BorderLineStyle.MediumDashed:
                return SpreadsheetGear.LineStyle.Dash;
            case BorderLineStyle.Dotted:
                return SpreadsheetGear.LineStyle.Dot;
            case BorderLineStyle.Double:
                return SpreadsheetGear.LineStyle.Double;
            case BorderLineStyle.DashDot:
            case BorderLineStyle.MediumDashDot:
                return SpreadsheetGear.LineStyle.DashDot;
            case BorderLineStyle.DashDotDot:
            case BorderLineStyle.MediumDashDotDot:
                return SpreadsheetGear.LineStyle.DashDotDot;
            case BorderLineStyle.SlantedDashDot:
                return SpreadsheetGear.LineStyle.SlantDashDot;
        }
    }

    /// <summary>
    /// SlantedDashDot reports Medium, and any style not listed, None included, reports Thin.
    /// </summary>
    internal static SpreadsheetGear.BorderWeight ToBorderWeight(BorderLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return SpreadsheetGear.BorderWeight.Thin;
            case BorderLineStyle.Medium:
            case BorderLineStyle.MediumDashed:
            case BorderLineStyle.MediumDashDot:
            case BorderLineStyle.MediumDashDotDot:
            case BorderLineStyle.SlantedDashDot:
                return SpreadsheetGear.BorderWeight.Medium;
            case BorderLineStyle.Thick:
            case BorderLineStyle.Double:
                return SpreadsheetGear.BorderWeight.Thick;
            case BorderLineStyle.Hair:
                return SpreadsheetGear.BorderWeight.Hairline;
        }
    }

    /// <summary>
    /// Weight is checked first, so Hairline gives Hair for any line style, and Thick gives Thick
    /// unless the line style is Double.
    /// </summary>
    internal static BorderLineStyle FromBorderWeight(SpreadsheetGear.BorderWeight weight, SpreadsheetGear.LineStyle lineStyle)
    {
        switch (weight)
        {
            case SpreadsheetGear.BorderWeight.Hairline:
                return BorderLineStyle.Hair;
            case SpreadsheetGear.BorderWeight.Thin:
                switch (lineStyle)
                {
                    case SpreadsheetGear.LineStyle.Dash:
                        return BorderLineStyle.Dashed;
                    case SpreadsheetGear.LineStyle.Dot:
                        return BorderLineStyle.Dotted;
                    case SpreadsheetGear.LineStyle.DashDot:
                        return BorderLineStyle.DashDot;
                    case SpreadsheetGear.LineStyle.DashDotDot:
                        return BorderLineStyle.DashDotDot;
                    default:
                        return BorderLineStyle.Thin;
                }
            case SpreadsheetGear.BorderWeight.Thick:
                if (lineStyle == SpreadsheetGear.LineStyle.Double)
                {
                    return BorderLineStyle.Double;
                }
                return BorderLineStyle.Thick;
            // Medium and any weight not matched above land here; with SlantDashDot this gives
            // Medium, so the path through ToLineStyle and ToBorderWeight does not lead back to
            // SlantedDashDot.
            default:
                switch (lineStyle)
                {
                    case SpreadsheetGear.LineStyle.Dash:
                        return BorderLineStyle.MediumDashed;
                    case SpreadsheetGear.LineStyle.DashDot:
                        return BorderLineStyle.MediumDashDot;
                    case SpreadsheetGear.LineStyle.DashDotDot:
                        return BorderLineStyle.MediumDashDotDot;
                    default:
                        return BorderLineStyle.Medium;
                }
        }
    }
}
