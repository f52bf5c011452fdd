internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝>
{
    /// <summary>
    /// Zeroes the version, sets isDirty2, then passes four values read from the range, plus the
    /// flag, to the owner.
    /// </summary>
    internal void Reset(ref CellRange range, bool flag)
    {
        version = 0L;
        isDirty2 = true;
        Owner.鳮(this, range.ꜳ(), range.龻(), range.ꠢ(), range.ꂪ(), flag);
    }

    /// <summary>
    /// Same reset as the range overload, but forwards the handle and source unchanged.
    /// </summary>
    internal void Reset(SheetHandle handle, sg_鏙 source)
    {
        version = 0L;
        isDirty2 = true;
        Owner.鳮(handle, source);
    }
}
