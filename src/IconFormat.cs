/// <summary>
/// Holds a cell icon and an index. Clear, and therefore Empty, sets NoCellIcon and 0, and HasIcon
/// is false exactly for NoCellIcon.
/// </summary>
internal struct IconFormat
{
    internal static readonly IconFormat Empty;

    internal SpreadsheetGear.Icon CellIcon;

    internal int Index;

    static IconFormat()
    {
        IconFormat.Empty = default(IconFormat);
        IconFormat.Empty.Clear();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasIcon()
    {
        return this.CellIcon != SpreadsheetGear.Icon.NoCellIcon;
    }

    internal void CopyFrom(IconFormat source)
    {
        this.CellIcon = source.CellIcon;
        this.Index = source.Index;
    }

    internal void Clear()
    {
        this.CellIcon = SpreadsheetGear.Icon.NoCellIcon;
        this.Index = 0;
    }
}
