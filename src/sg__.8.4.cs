/*
 * Int enum with explicit, unevenly spaced values from 0 up to 42.
 */
using SpreadsheetGear;
internal enum sg_㤽 : int
{
	裷 = 0,
	親 = 7,
	詝 = 15,
	謐 = 23,
	诃 = 29,
	豶 = 36,
	贩 = 42
}
