/*
 * Byte-backed enum of eleven sequential members, valued 0 through 10.
 */
using SpreadsheetGear;
internal enum sg_䶄 : byte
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
	轂,
	迵
}
