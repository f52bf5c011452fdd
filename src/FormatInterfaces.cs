/// <summary>
/// A format's colour slot (a colour scale or data bar colour), read and set as stored.
/// </summary>
internal interface IColorSlot
{
    毫 GetStoredColor();

    void SetStoredColor(毫 value);
}

/// <summary>
/// An interior as stored: its colour (bdu, bdv), its pattern colour (㐐, 㓅) and its gradient.
/// </summary>
internal interface 菵
{
    Fill.GradientFill 쀉();

    void 쀉(蒪 update);

    毫 bdu();

    void bdv(毫 color);

    毫 㐐();

    void 㓅(毫 color);
}

/// <summary>
/// A font's colour as stored.
/// </summary>
internal interface IStoredFontColor
{
    毫 삾();

    void 셳(毫 color);
}

/// <summary>
/// A border's colour as stored.
/// </summary>
internal interface IBorderColor
{
    毫 bdt();

    void SetBorderColor(毫 color);
}

/// <summary>
/// An edit applied to each gradient fill that an interior changes.
/// </summary>
internal interface 蒪
{
    void 뽔(Fill.GradientFill gradient);
}

/// <summary>
/// A conditional format seen through IFormatCondition: the rule it stands for, and the swap of
/// its priority with another condition's.
/// </summary>
internal interface IFormatConditionRule
{
    Worksheet.RuleComparer.ConditionalFormat GetRule();

    void SwapPriority(SpreadsheetGear.IFormatCondition other);
}
