/*
 * Int enum with values 0, 32, 64 and 96; its last two names both equal 96.
 */
using SpreadsheetGear;

internal enum sg_㵯 : int
{
	裷 = 0,
	親 = 32,
	詝 = 64,
	謐 = 96,
	诃 = 96
}
