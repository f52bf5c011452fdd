/*
 * Int enum of three sequential members, valued 0 through 2.
 */
using SpreadsheetGear;
internal enum sg_㰉 : int
{
	裷,
	親,
	詝
}
