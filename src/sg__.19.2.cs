/*
 * Byte-backed enum of eighteen sequential members, valued 0 through 17.
 */
using SpreadsheetGear;

internal enum sg_䳑 : byte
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
	迵,
	邨,
	酛,
	鈎,
	鋁,
	鍴,
	鐧,
	铚
}
