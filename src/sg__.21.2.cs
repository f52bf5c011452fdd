/*
 * Byte-backed enum of ten sequential members, valued 0 through 9.
 */
using SpreadsheetGear;
internal enum sg_丷 : byte
{
	裷,
	親,
	詝,
	謐,
	诃,
	豶,
	贩,
	跜,
	躏,
	轂
}
