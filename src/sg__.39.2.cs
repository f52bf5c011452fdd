using SpreadsheetGear;
using SpreadsheetGear.IO.Packaging;

interface sg_裷 : System.IDisposable
{
	void 躏();
	IPackagePart 轂(System.Uri A_0, string A_1);
	System.Uri 鈎(System.Uri A_0);
	void 迵(System.Uri A_0, string A_1, string A_2);
	IPackagePart 鍴(System.Uri A_0);
	IPackageRelationship 邨(string A_0);
	System.Uri 酛(System.Uri A_0, System.Uri A_1);
	System.Uri 鋁(System.Uri A_0, System.Uri A_1);
}
