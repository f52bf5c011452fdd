using System.IO;

/// <summary>
/// Reader of a drawing part (DrawingML or VML shapes), opened through a drawing relationship.
/// </summary>
internal class ㇱ : StyleElementReader
{
	internal ㇱ(OpenXmlPackage sourcePackage, SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, Stream stream)
		: base(sourcePackage, sourcePart, stream)
	{
	}
}
