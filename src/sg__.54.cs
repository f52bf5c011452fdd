/*
 * Int enum with explicit values 0 through 3.
 */
using SpreadsheetGear;

internal enum sg_酛 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2,
	謐 = 3
}
