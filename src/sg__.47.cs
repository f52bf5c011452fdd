/*
 * Flags enum with zero and the single bits 1 and 2.
 */
using SpreadsheetGear;
using System.Runtime.CompilerServices;
[System.Flags]
internal enum sg_輾 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2
}
