/*
 * Flags enum of zero plus the four single bits 1, 2, 4 and 8.
 */
using SpreadsheetGear;

[System.Flags]
internal enum sg_演 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 4,
	诃 = 8
}
