/*
 * Flags enum of zero plus seven single bits from 1 to 64.
 */
using SpreadsheetGear;
[System.Flags]
internal enum sg_败 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 4,
	诃 = 8,
	豶 = 16,
	贩 = 32,
	跜 = 64
}
