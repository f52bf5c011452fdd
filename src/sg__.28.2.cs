/*
 * Interface of mostly void members named 裷, 親 and 詝. Most overloads pair a SpreadsheetGear object,
 * such as a chart, range, sheet, workbook or window info, with one of the small byte enums
 * declared here.
 */
using SpreadsheetGear;
interface sg_匜
{
	[System.Runtime.CompilerServices.SpecialName]
	void 裷(bool A_0);
	[System.Runtime.CompilerServices.SpecialName]
	bool 裷();
	void 親();
	void 裷(sg_䰞 A_0);
	void 裷(SpreadsheetGear.Charts.IChart A_0, sg_䳑 A_1);
	void 詝();
	void 裷(SpreadsheetGear.IRange A_0, sg_䶄 A_1);
	/// <summary>
	/// sg_ឭ is the interface declared here that extends sg_횔 and adds an sg_丷-taking member.
	/// </summary>
	void 裷(sg_ឭ A_0, sg_丷 A_1);
	void 親(bool A_0);
	void 裷(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2);
	void 裷(SpreadsheetGear.ISheet A_0, sg_仪 A_1);
	void 裷(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2, bool A_3);
	void 裷(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2, int A_3, int A_4, bool A_5);
	void 裷(SpreadsheetGear.IWorkbook A_0, sg_偐 A_1);
	void 裷(SpreadsheetGear.IWorkbook A_0, sg_依 A_1);
	void 裷(SpreadsheetGear.IWorkbook A_0);
	void 裷(SpreadsheetGear.IWorkbook A_0, ref bool A_1);
	void 親(SpreadsheetGear.IWorkbook A_0);
	void 詝(SpreadsheetGear.IWorkbook A_0);
	void 裷(sg_儃 A_0);
	void 裷(SpreadsheetGear.IWorkbookWindowInfo A_0, sg_冶 A_1);
	void 裷(SpreadsheetGear.IWorksheetWindowInfo A_0, sg_剩 A_1);
}
