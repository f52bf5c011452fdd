/*
 * Byte-backed enum of four members, valued 0 through 3.
 */
using SpreadsheetGear;
internal enum sg_㢊 : byte
{
	裷,
	親,
	詝,
	謐
}
