/*
 * Flags enum of an implicit zero plus the single bits 1, 2, 4 and 8.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;
[System.Flags]
internal enum sg_迱 : int
{
	裷,
	親 = 1,
	詝 = 2,
	謐 = 4,
	诃 = 8
}
