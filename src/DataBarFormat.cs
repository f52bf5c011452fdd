/// <summary>
/// Holds a data bar's start and end values, a forced flag, three option flags and three colors.
/// Empty is built in the static constructor by clearing a default value, which gives zero values,
/// false flags and Colors.Empty colors.
/// </summary>
internal struct DataBarFormat
{
    internal static readonly DataBarFormat Empty;

    internal double StartValue;

    internal double EndValue;

    internal bool IsForced;

    internal bool Option1;

    internal bool Option2;

    internal bool Option3;

    internal SpreadsheetGear.Color Color1;

    internal SpreadsheetGear.Color Color2;

    internal SpreadsheetGear.Color Color3;

    static DataBarFormat()
    {
        DataBarFormat.Empty = default(DataBarFormat);
        DataBarFormat.Empty.Clear();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsReversed()
    {
        // True when the bar runs backwards, for example StartValue 0.8 and EndValue 0.2; equal
        // values are not reversed.
        return this.EndValue < this.StartValue;
    }

    internal static bool IsActive(bool forced, double startValue, double endValue)
    {
        // With values 0.5 and 0.5, the result is false when unforced and true when forced.
        return forced || startValue != endValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasValue()
    {
        return DataBarFormat.IsActive(this.IsForced, this.StartValue, this.EndValue);
    }

    internal void CopyFrom(DataBarFormat source)
    {
        this.StartValue = source.StartValue;
        this.EndValue = source.EndValue;
        this.IsForced = source.IsForced;
        this.Option1 = source.Option1;
        this.Option2 = source.Option2;
        this.Option3 = source.Option3;
        this.Color1 = source.Color1;
        this.Color2 = source.Color2;
        this.Color3 = source.Color3;
    }

    internal void Clear()
    {
        this.StartValue = 0.0;
        this.EndValue = 0.0;
        this.IsForced = false;
        this.Option1 = false;
        this.Option2 = false;
        this.Option3 = false;
        this.Color1 = SpreadsheetGear.Colors.Empty;
        this.Color2 = SpreadsheetGear.Colors.Empty;
        this.Color3 = SpreadsheetGear.Colors.Empty;
    }
}
