/*
 * Int enum with explicit values 0, 1 and 2.
 */
using SpreadsheetGear;
internal enum sg_謌 : int
{
	裷 = 0,
	親 = 1,
	詝 = 2
}
