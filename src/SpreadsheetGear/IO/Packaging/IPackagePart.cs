/*
 * Declares what a package part offers: a writable and a readable stream for its content, plus
 * relationships to other parts or external targets, which are created and later looked up by id or
 * type.
 */
using System;
using System.IO;

namespace SpreadsheetGear.IO.Packaging
{
	public interface IPackagePart  {
		IPackagePart CreateRelatedPart(string path, string relationshipType, string ns, string rId);
		void CreateExternalRelationship(string targetPath, string relationshipType, string id);
		void CreateRelationship(Uri targetUri, string relationshipType, string id);
		void FinishCreatingStream();
		string GetExternalTarget(string id);
		IPackageRelationship GetRelationship(string id);
		IPackageRelationship GetRelationshipByType(string type);
		Stream CreateStream();
		Stream GetStreamReader();
		Uri Uri { get; }
		string ContentType { get; }
	}
}
