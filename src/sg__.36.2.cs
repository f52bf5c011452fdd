/*
 * Int enum with consecutive values 0 through 3.
 */
using SpreadsheetGear;
internal enum sg_犓 : int
{
	裷 = 0,
	親 = 1,
	詝,
	謐
}
