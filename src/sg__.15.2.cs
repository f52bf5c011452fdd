/*
 * Extends IInterior with two members returning sg_㔋 and two accepting one, all marked SpecialName.
 */
using SpreadsheetGear;
internal interface sg_䜹 : IInterior
{
	[System.Runtime.CompilerServices.SpecialName]
	sg_㔋 ᡠ();
	[System.Runtime.CompilerServices.SpecialName]
	void ᤓ(sg_㔋 A_0);
	[System.Runtime.CompilerServices.SpecialName]
	sg_㔋 ᧆ();
	[System.Runtime.CompilerServices.SpecialName]
	void __neec3bf2f0948a8f06aae77c5(sg_㔋 A_0);
}
