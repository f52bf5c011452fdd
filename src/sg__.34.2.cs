/*
 * Int enum that starts at -1, then runs 0 through 7.
 */
using SpreadsheetGear;
internal enum sg_灺 : int
{
	裷 = -1,
	親 = 0,
	詝,
	謐,
	诃,
	豶,
	贩,
	跜,
	躏
}
