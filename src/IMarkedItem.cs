/*
 * Interface with two parameterless void members and one returning an unsigned integer.
 */
using SpreadsheetGear;

interface sg_䢟
{
	void 裷();
	void 親();
	[System.Runtime.CompilerServices.SpecialName]
	uint 詝();
}
