/*
 * Disposable store of package parts and relationships: parts are created with a content type or
 * fetched by URI, relationships link target URIs by type and id, and URIs can be resolved,
 * combined or made relative.
 */
using System;

internal interface IPackageStore : IDisposable {
   void Close();

   SpreadsheetGear.IO.Packaging.IPackagePart CreatePart(Uri partUri, string contentType);

   Uri ResolveUri(Uri uri);

   void CreateRelationship(Uri targetUri, string relationshipType, string id);

   SpreadsheetGear.IO.Packaging.IPackagePart GetPart(Uri partUri);

   SpreadsheetGear.IO.Packaging.IPackageRelationship GetRelationship(string id);

   Uri CombineUri(Uri baseUri, Uri relativeUri);

   Uri MakeRelativeUri(Uri sourceUri, Uri targetUri);
}
