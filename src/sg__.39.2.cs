/*
 * Disposable interface whose members take package URIs and content or relationship types. They
 * return IPackagePart, IPackageRelationship or Uri values, or nothing.
 */
using SpreadsheetGear;
using SpreadsheetGear.IO.Packaging;

interface sg_裷 : System.IDisposable
{
	void 躏();
	IPackagePart 轂(System.Uri uri, string contentType);
	System.Uri 鈎(System.Uri uri);
	void 迵(System.Uri targetUri, string relationshipType, string id);
	IPackagePart 鍴(System.Uri uri);
	IPackageRelationship 邨(string relationshipType);
	System.Uri 酛(System.Uri A_0, System.Uri A_1);
	System.Uri 鋁(System.Uri baseUri, System.Uri targetUri);
}
