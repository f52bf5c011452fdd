/*
 * Combinable cell style bits where each member owns one bit from 0x1 to 0x2000, so Bold | Italic
 * is 0x3 and None (0) means no bit is set.
 */
using System;

[Flags]
internal enum CellStyleFlags : int {
   None = 0x0,
   Bold = 0x1,
   Italic = 0x2,
   Underline = 0x4,
   Strikethrough = 0x8,
   WrapText = 0x10,
   ShrinkToFit = 0x20,
   Locked = 0x40,
   Hidden = 0x80,
   Merged = 0x100,
   Indented = 0x200,
   Rotated = 0x400,
   Justified = 0x800,
   Centered = 0x1000,
   Vertical = 0x2000
}
