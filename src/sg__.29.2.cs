/*
 * Flags enum of single bits from 1 to 128, where 裷 is 1|2|4 and 親 is 2|4.
 */
using SpreadsheetGear;

[System.Flags]
internal enum sg_娚 : int
{
	裷 = 7,
	親 = 6,
	詝 = 1,
	謐 = 2,
	诃 = 4,
	豶 = 8,
	贩 = 16,
	跜 = 32,
	躏 = 64,
	轂 = 128
}
