/*
 * Extends IBorder with one member returning sg_㔋 and one accepting it.
 */
using SpreadsheetGear;
internal interface sg_䎺 : IBorder
{
	[System.Runtime.CompilerServices.SpecialName]
	sg_㔋 ퟺ();
	[System.Runtime.CompilerServices.SpecialName]
	void ឭ(sg_㔋 A_0);
}
