/// <summary>
/// A format's colour slot (a colour scale or data bar colour), read and set as stored.
/// </summary>
internal interface IColorSlot
{
    ColorSpec GetStoredColor();

    void SetStoredColor(ColorSpec value);
}

/// <summary>
/// An interior as stored: its colour (bdu, bdv), its pattern colour (㐐, 㓅) and its gradient.
/// </summary>
internal interface IStoredInterior
{
    Fill.GradientFill GetGradient();

    void EditGradient(IGradientFillEdit update);

    ColorSpec bdu();

    void bdv(ColorSpec color);

    ColorSpec GetPatternColor();

    void SetPatternColor(ColorSpec color);
}

/// <summary>
/// A font's colour as stored.
/// </summary>
internal interface IStoredFontColor
{
    ColorSpec GetInternalColor();

    void SetInternalColor(ColorSpec color);
}

/// <summary>
/// A border's colour as stored.
/// </summary>
internal interface IBorderColor
{
    ColorSpec bdt();

    void SetBorderColor(ColorSpec color);
}

/// <summary>
/// An edit applied to each gradient fill that an interior changes.
/// </summary>
internal interface IGradientFillEdit
{
    void Apply(Fill.GradientFill gradient);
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
