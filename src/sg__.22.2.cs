/*
 * Byte-backed enum of seven sequential members, valued 0 through 6.
 */
using SpreadsheetGear;
internal enum sg_仪 : byte
{
	裷,
	親,
	詝,
	謐,
	诃,
	豶,
	贩
}
