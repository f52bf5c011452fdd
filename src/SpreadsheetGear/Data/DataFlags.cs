/*
 * Both enums are [Flags] enums whose members are distinct powers of two, so options combine with
 * bitwise OR; for example, NoColumnHeaders | InsertCells is 6.
 */
using System;

namespace SpreadsheetGear.Data
{
    [Flags]
    public enum GetDataFlags
    {
        None = 0,
        FormattedText = 1,
        NoColumnHeaders = 2,
        NoColumnTypes = 4,
    }

    [Flags]
    public enum SetDataFlags
    {
        None = 0,
        AllText = 1,
        NoColumnHeaders = 2,
        InsertCells = 4,
        WrapNoColumnHeaders = 8,
        WrapToNewWorksheet = 16,
        WrapToNewWorksheet64K = 32,
    }
}
