/*
 * IncludeHidden takes the next implicit value, 1, so it equals Default and the two cannot be told
 * apart.
 */
using System;

[Flags]
internal enum ExportOptions : int {
   None = 0x0,
   IncludeHidden,
   Default = 0x1
}
