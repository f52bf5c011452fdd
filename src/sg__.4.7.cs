/*
 * Interface extending sg_횔 and marked DefaultMember "Item". Its members return sg_쳊.dn, bool and
 * kd, or take sg_丷.
 */
using System.Reflection;
using SpreadsheetGear;

[DefaultMember("Item")]
internal interface sg_ឭ : sg_횔
{
	[System.Runtime.CompilerServices.SpecialName]
	sg_쳊.dn 親(int A_0);
	[System.Runtime.CompilerServices.SpecialName]
	bool 餌();
	[System.Runtime.CompilerServices.SpecialName]
	kd 馿();
	void 顙(sg_丷 A_0);
}
