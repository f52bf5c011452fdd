/*
 * Describes one relationship by its type, its target URI and an external target string.
 */
using System;

namespace SpreadsheetGear.IO.Packaging
{
	public interface IPackageRelationship  {
		string GetExternalTarget();
		string RelationshipType { get; }
		Uri TargetUri { get; }
	}
}
