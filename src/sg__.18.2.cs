/*
 * Byte-backed enum of five members, numbered 0 through 4.
 */
using SpreadsheetGear;

internal enum sg_䰞 : byte
{
	裷,
	親,
	詝,
	謐,
	诃
}
