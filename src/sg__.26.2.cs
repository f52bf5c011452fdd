/*
 * Byte-backed enum of six sequential members, valued 0 through 5.
 */
using SpreadsheetGear;
internal enum sg_冶 : byte
{
	裷,
	親,
	詝,
	謐,
	诃,
	豶
}
