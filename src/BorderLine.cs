using System;

internal struct BorderLine
{
    private byte style;

    private sg_쑴 color;

    /// <summary>
    /// This table ranks the byte style codes 0 to 15, and a higher rank wins where cells meet.
    /// Compare and CompareStyles index it directly, so every stored style code must stay below 16.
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

    internal static readonly BorderLine Empty = new BorderLine(sg_쎣.븹, sg_쑴.dig);

    public override int GetHashCode()
    {
        return sg_앱.븹((int)style, color.GetHashCode());
    }

    internal bool IsSameAs(ref BorderLine other)
    {
        if (style == other.style)
        {
            return sg_쑴.비(color, other.color);
        }
        return false;
    }

    /// <summary>
    /// Every no-line request shares the Empty instance, so the colour index passed with it is
    /// dropped.
    /// </summary>
    internal static BorderLine Create(sg_쎣 lineStyle, int colorIndex)
    {
        if (lineStyle == sg_쎣.븹)
        {
            return Empty;
        }
        return new BorderLine(lineStyle, colorIndex);
    }

    internal BorderLine(sg_쎣 lineStyle, int colorIndex)
    {
        style = (byte)lineStyle;
        color = sg_쑴.빏(colorIndex);
    }

    internal BorderLine(sg_쎣 lineStyle, sg_쑴 lineColor)
    {
        style = (byte)lineStyle;
        color = lineColor;
    }

    internal sg_쎣 Style
    {
        get
        {
            return (sg_쎣)style;
        }
        set
        {
            style = (byte)value;
        }
    }

    internal sg_쑴 LineColor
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

    /// <summary>
    /// Empty needs both the no-line style and the default colour. Setting the style alone leaves
    /// the line non-empty if a colour remains.
    /// </summary>
    internal bool IsEmpty
    {
        get
        {
            return Style == sg_쎣.븹 && sg_쑴.비(color, sg_쑴.dig);
        }
    }

    internal void Clear()
    {
        Style = sg_쎣.븹;
        color = sg_쑴.dig;
    }

    internal SpreadsheetGear.LineStyle LineStyle
    {
        get
        {
            return ToLineStyle(Style);
        }
    }

    internal SpreadsheetGear.Color GetColor(sg_쌵 palette)
    {
        return color.빥(palette, true);
    }

    internal int GetMappedColorCode(sg_쌵 palette)
    {
        return sg_윈.비(this.GetColorCode(palette));
    }

    internal int GetColorCode(sg_쌵 palette)
    {
        return color.븹(palette, true);
    }

    internal bool HasColorFlag
    {
        get
        {
            return color.뺲();
        }
    }

    internal void SetAutomaticColor()
    {
        color = sg_쑴.빏(64);
    }

    /// <summary>
    /// A colour and a style are kept in step: a real colour turns a missing line into the first
    /// style, and an empty colour clears the line.
    /// </summary>
    internal void ApplyColor(sg_쑴 newColor)
    {
        color = newColor;
        if (!newColor.뺑())
        {
            if (Style == sg_쎣.븹)
            {
                Style = sg_쎣.비;
            }
        }
        else if (Style != sg_쎣.븹)
        {
            Style = sg_쎣.븹;
        }
    }

    /// <summary>
    /// This mirrors ApplyColor. A visible style gets the automatic colour (index 64) when no colour
    /// is set, and clearing the style resets any colour.
    /// </summary>
    internal void ApplyStyle(sg_쎣 newStyle)
    {
        Style = newStyle;
        if (newStyle != sg_쎣.븹)
        {
            if (color.뺑())
            {
                SetAutomaticColor();
            }
        }
        else if (!color.뺑())
        {
            ResetColor();
        }
    }

    internal void ResetColor()
    {
        color = sg_쑴.dig;
    }

    internal SpreadsheetGear.BorderWeight Weight
    {
        get
        {
            return ToBorderWeight(Style);
        }
    }

    internal int Compare(bool present, BorderLine other, bool otherPresent, sg_쌵 palette)
    {
        int num = 0;
        // A line that is present always beats one that is absent, whatever the styles of the two.
        if (present != otherPresent)
        {
            num = (present ? 1 : (-1));
            return num;
        }
        // Styles are ranked by StyleRanks, indexed by the stored byte code, not by comparing the
        // codes themselves; a code of 16 or more would throw. A positive result means this line
        // wins.
        num = StyleRanks[style] - StyleRanks[other.style];
        // Colour only breaks a tie when both styles have the same rank and the colours differ.
        if (num == 0 && sg_쑴.븹(color, other.color))
        {
            SpreadsheetGear.Color color1 = color.빥(palette, true);
            SpreadsheetGear.Color color2 = other.color.빥(palette, true);
            // A fully transparent colour loses: the result is zero against another transparent
            // colour and negative otherwise.
            if (color1.A == 0)
            {
                return -color2.A;
            }
            if (color2.A == 0)
            {
                return 1;
            }
            // Weighted brightness with 30/59/11 weights, scaled by 100, so the darker colour wins.
            // Pure black against pure white gives 25500 - 0 = 25500, so black wins.
            num = color2.R * 30 + color2.G * 59 + color2.B * 11 - (color1.R * 30 + color1.G * 59 + color1.B * 11);
        }
        return num;
    }

    /// <summary>
    /// These are the medium, thick and double codes, including the medium dashed variants.
    /// </summary>
    internal static bool IsWide(sg_쎣 lineStyle)
    {
        switch (lineStyle)
        {
            case sg_쎣.빏:
            case sg_쎣.빰:
            case sg_쎣.빻:
            case sg_쎣.뺑:
            case sg_쎣.뺧:
            case sg_쎣.뺽:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsThickOrDouble(sg_쎣 lineStyle)
    {
        return lineStyle == sg_쎣.빰 || lineStyle == sg_쎣.빻;
    }

    internal static int CompareStyles(sg_쎣 firstStyle, SpreadsheetGear.Color firstColor, sg_쎣 secondStyle, SpreadsheetGear.Color secondColor)
    {
        int num = StyleRanks[(int)firstStyle] - StyleRanks[(int)secondStyle];
        if (num == 0 && firstColor != secondColor)
        {
            // Here colour ties are broken by alpha times the sum of R, G and B, and the darker
            // colour wins. Opaque black against opaque white gives 255 * 765 - 0 = 195075.
            num = (int)((double)secondColor.A * (double)(secondColor.R + secondColor.G + secondColor.B) - (double)firstColor.A * (double)(firstColor.R + firstColor.G + firstColor.B));
        }
        return num;
    }

    internal static sg_쎣 ParseStyle(string text)
    {
        switch (text)
        {
            case "thin":
                return sg_쎣.비;
            case "medium":
                return sg_쎣.빏;
            case "dashed":
                return sg_쎣.빚;
            case "dotted":
                return sg_쎣.빥;
            case "thick":
                return sg_쎣.빰;
            case "double":
                return sg_쎣.빻;
            case "hair":
                return sg_쎣.뺆;
            case "mediumDashed":
                return sg_쎣.뺑;
            case "dashDot":
                return sg_쎣.뺜;
            case "mediumDashDot":
                return sg_쎣.뺧;
            case "dashDotDot":
                return sg_쎣.뺲;
            case "mediumDashDotDot":
                return sg_쎣.뺽;
            case "slantDashDot":
                return sg_쎣.뻈;
            default:
                return sg_쎣.븹;
        }
    }

    /// <summary>
    /// Codes not listed are written as "none", and ParseStyle maps unknown text back to the no-line
    /// code.
    /// </summary>
    internal static string StyleToString(sg_쎣 lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return "none";
            case sg_쎣.비:
                return "thin";
            case sg_쎣.빏:
                return "medium";
            case sg_쎣.빚:
                return "dashed";
            case sg_쎣.빥:
                return "dotted";
            case sg_쎣.빰:
                return "thick";
            case sg_쎣.빻:
                return "double";
            case sg_쎣.뺆:
                return "hair";
            case sg_쎣.뺑:
                return "mediumDashed";
            case sg_쎣.뺜:
                return "dashDot";
            case sg_쎣.뺧:
                return "mediumDashDot";
            case sg_쎣.뺲:
                return "dashDotDot";
            case sg_쎣.뺽:
                return "mediumDashDotDot";
            case sg_쎣.뻈:
                return "slantDashDot";
        }
    }

    /// <summary>
    /// The state is cleared first so that attributes missing from the XML leave the defaults in
    /// place.
    /// </summary>
    internal void ReadXml(sg_셆 reader)
    {
        Clear();
        string attribute = reader.뾎().GetAttribute("style");
        sg_쑴 readColor = color;
        if (attribute != null)
        {
            style = (byte)ParseStyle(attribute);
            // A style attribute changes the fallback colour from the cleared default to a
            // different default, used when no color child element follows.
            readColor = sg_쑴.dif;
        }
        reader.븹(new sg_식(() =>
        {
            if (reader.뾤() == "color")
            {
                readColor = reader.븹(true, false);
                return;
            }
            ((sg_뻴)reader).뻩();
        }));
        // The colour that was read is kept only when the line has a style. A colour with no style
        // leaves the cleared default.
        if (Style != sg_쎣.븹)
        {
            color = readColor;
        }
    }

    internal void WriteXml(string elementName, sg_셑 writer, bool writeAlways)
    {
        writer.븹(elementName);
        // With no style the element is written empty unless writeAlways is set. In that case
        // "none" is written together with the colour.
        if (Style != sg_쎣.븹 || writeAlways)
        {
            writer.뺆("style", StyleToString(Style));
            writer.븹("color", color, false);
        }
        writer.븹();
    }

    /// <summary>
    /// Continuous, dash, dash-dot and dash-dot-dot use the weight to choose the line code. Dot and
    /// double ignore the weight. Any line style not listed maps to slant dash-dot.
    /// </summary>
    internal static sg_쎣 FromLineStyle(SpreadsheetGear.LineStyle lineStyle, SpreadsheetGear.BorderWeight weight)
    {
        switch (lineStyle)
        {
            case SpreadsheetGear.LineStyle.None:
                return sg_쎣.븹;
            case SpreadsheetGear.LineStyle.Continuous:
                switch (weight)
                {
                    case SpreadsheetGear.BorderWeight.Medium:
                        return sg_쎣.빏;
                    case SpreadsheetGear.BorderWeight.Thick:
                        return sg_쎣.빰;
                    case SpreadsheetGear.BorderWeight.Hairline:
                        return sg_쎣.뺆;
                    default:
                        return sg_쎣.비;
                }
            case SpreadsheetGear.LineStyle.Dash:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return sg_쎣.뺑;
                }
                return sg_쎣.빚;
            case SpreadsheetGear.LineStyle.Dot:
                return sg_쎣.빥;
            case SpreadsheetGear.LineStyle.DashDot:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return sg_쎣.뺧;
                }
                return sg_쎣.뺜;
            case SpreadsheetGear.LineStyle.DashDotDot:
                if (weight == SpreadsheetGear.BorderWeight.Medium)
                {
                    return sg_쎣.뺽;
                }
                return sg_쎣.뺲;
            case SpreadsheetGear.LineStyle.Double:
                return sg_쎣.빻;
            default:
                return sg_쎣.뻈;
        }
    }

    internal static SpreadsheetGear.LineStyle ToLineStyle(sg_쎣 lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return SpreadsheetGear.LineStyle.None;
            case sg_쎣.비:
            case sg_쎣.빏:
            case sg_쎣.빰:
            case sg_쎣.뺆:
                return SpreadsheetGear.LineStyle.Continuous;
            case sg_쎣.빚:
            case sg_쎣.뺑:
                return SpreadsheetGear.LineStyle.Dash;
            case sg_쎣.빥:
                return SpreadsheetGear.LineStyle.Dot;
            case sg_쎣.빻:
                return SpreadsheetGear.LineStyle.Double;
            case sg_쎣.뺜:
            case sg_쎣.뺧:
                return SpreadsheetGear.LineStyle.DashDot;
            case sg_쎣.뺲:
            case sg_쎣.뺽:
                return SpreadsheetGear.LineStyle.DashDotDot;
            case sg_쎣.뻈:
                return SpreadsheetGear.LineStyle.SlantDashDot;
        }
    }

    /// <summary>
    /// Slant dash-dot counts as medium weight and double counts as thick. Codes not listed report
    /// thin.
    /// </summary>
    internal static SpreadsheetGear.BorderWeight ToBorderWeight(sg_쎣 lineStyle)
    {
        switch (lineStyle)
        {
            default:
                return SpreadsheetGear.BorderWeight.Thin;
            case sg_쎣.빏:
            case sg_쎣.뺑:
            case sg_쎣.뺧:
            case sg_쎣.뺽:
            case sg_쎣.뻈:
                return SpreadsheetGear.BorderWeight.Medium;
            case sg_쎣.빰:
            case sg_쎣.빻:
                return SpreadsheetGear.BorderWeight.Thick;
            case sg_쎣.뺆:
                return SpreadsheetGear.BorderWeight.Hairline;
        }
    }

    /// <summary>
    /// The weight is the primary choice here. Hairline always maps to the hair code, and weights
    /// not listed follow the medium branch. Thin double maps to the plain thin code, because only
    /// the thick weight keeps double.
    /// </summary>
    internal static sg_쎣 FromBorderWeight(SpreadsheetGear.BorderWeight weight, SpreadsheetGear.LineStyle lineStyle)
    {
        switch (weight)
        {
            case SpreadsheetGear.BorderWeight.Hairline:
                return sg_쎣.뺆;
            case SpreadsheetGear.BorderWeight.Thin:
                switch (lineStyle)
                {
                    case SpreadsheetGear.LineStyle.Dash:
                        return sg_쎣.빚;
                    case SpreadsheetGear.LineStyle.Dot:
                        return sg_쎣.빥;
                    case SpreadsheetGear.LineStyle.DashDot:
                        return sg_쎣.뺜;
                    case SpreadsheetGear.LineStyle.DashDotDot:
                        return sg_쎣.뺲;
                    default:
                        return sg_쎣.비;
                }
            case SpreadsheetGear.BorderWeight.Thick:
                if (lineStyle == SpreadsheetGear.LineStyle.Double)
                {
                    return sg_쎣.빻;
                }
                return sg_쎣.빰;
            default:
                switch (lineStyle)
                {
                    case SpreadsheetGear.LineStyle.Dash:
                        return sg_쎣.뺑;
                    case SpreadsheetGear.LineStyle.DashDot:
                        return sg_쎣.뺧;
                    case SpreadsheetGear.LineStyle.DashDotDot:
                        return sg_쎣.뺽;
                    default:
                        return sg_쎣.빏;
                }
        }
    }
}
