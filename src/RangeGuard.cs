/*
 * Holds shared message and label strings, and CheckSingleArea, which throws
 * InvalidOperationException with the multiple-ranges message when a range has more than one area.
 */
using System;
using System.Runtime.CompilerServices;

internal static class RangeGuard
{internal const string MultiRangeMessage="Unable to perform this action on multiple ranges.\r\n\r\nSelect a single range and try again.";
internal const string RedoText="Redo";
internal const string UndoText="Undo";
internal static void CheckSingleArea
(
SpreadsheetGear.IRange range
)
{
if
(
range.AreaCount>1
)
throw new
System.InvalidOperationException
(
MultiRangeMessage
)
;
}
}
