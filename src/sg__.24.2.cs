/*
 * Int enum with a single member whose value is zero.
 */
using SpreadsheetGear;
internal enum sg_偐 : int
{
	裷
}
