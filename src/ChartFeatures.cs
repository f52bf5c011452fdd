/*
 * Combinable chart feature bits from 0x1 to 0x20; for example Markers | Legend gives 0x3.
 */
using System;

[Flags]
internal enum ChartFeatures : int {
   None = 0x0,
   Markers = 0x1,
   Legend = 0x2,
   Gridlines = 0x4,
   Labels = 0x8,
   Trendline = 0x10,
   Animation = 0x20
}
