/*
 * Combinable display bits from 0x1 to 0x8; for example ShowGridlines | ShowHeadings gives 0x3.
 */
using System;

[Flags]
internal enum DisplayOptions : int {
   None = 0x0,
   ShowGridlines = 0x1,
   ShowHeadings = 0x2,
   ShowFormulas = 0x4,
   ShowComments = 0x8
}
