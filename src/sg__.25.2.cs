/*
 * Byte-backed enum of four sequential members, valued 0 through 3.
 */
using SpreadsheetGear;
internal enum sg_儃 : byte
{
	裷,
	親,
	詝,
	謐
}
