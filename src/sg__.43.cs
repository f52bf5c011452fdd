/*
 * Flags enum of eleven single bits from 1 to 1024, plus two combined values.
 */
using SpreadsheetGear;

[System.Flags]
internal enum sg_豲 : int
{
	裷,
	親 = 1,
	詝 = 2,
	謐 = 4,
	诃 = 8,
	豶 = 16,
	贩 = 32,
	跜 = 64,
	躏 = 128,
	轂 = 256,
	迵 = 512,
	邨 = 1024,
	酛 = 755,
	鈎 = 2047
}
