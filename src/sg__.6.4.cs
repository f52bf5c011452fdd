/*
 * Interface with two bool SpecialName members and three taking ref or int arguments.
 */
using SpreadsheetGear;
internal interface sg_ⲧ
{
	[System.Runtime.CompilerServices.SpecialName]
	bool 嶙();
	[System.Runtime.CompilerServices.SpecialName]
	bool 幌();
	void 徲(ref xz.yc A_0);
	void 恥(ref sg_愘 A_0);
	void 廿(int A_0);
}
