/*
 * Byte-backed enum with values 0, 1 and 2.
 */
using SpreadsheetGear;
internal enum sg_鋁 : byte
{
	裷,
	親,
	詝 = 2
}
