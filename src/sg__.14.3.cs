/*
 * Extends IFont with one member returning sg_㔋 and one accepting it.
 */
using SpreadsheetGear;
internal interface sg_䔠 : IFont
{
	[System.Runtime.CompilerServices.SpecialName]
	sg_㔋 親();
	[System.Runtime.CompilerServices.SpecialName]
	void 詝(sg_㔋 A_0);
}
