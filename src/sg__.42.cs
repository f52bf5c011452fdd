/*
 * Two-member int enum with values 0 and 1.
 */
using SpreadsheetGear;
internal enum sg_访 : int
{
	裷,
	親
}
