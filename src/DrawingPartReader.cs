using System.IO;

/// <summary>
/// Reader of a drawing part (DrawingML or VML shapes), opened through a drawing relationship.
/// </summary>
internal class ㇱ : StyleElementReader
{
	internal static readonly string VmlNamespaceUri = "urn:schemas-microsoft-com:vml";
	internal static readonly string OfficeNamespaceUri = "urn:schemas-microsoft-com:office:office";
	internal static readonly string ExcelNamespaceUri = "urn:schemas-microsoft-com:office:excel";

	/// <summary>The three VML namespaces whose elements a VML part's readers take.</summary>
	internal static readonly string[] Namespaces = new string[] { VmlNamespaceUri, OfficeNamespaceUri, ExcelNamespaceUri };

	internal ㇱ(OpenXmlPackage sourcePackage, SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, Stream stream)
		: base(sourcePackage, sourcePart, stream)
	{
	}

	/// <summary>
	/// The current VML boolean value: "t"/"true" or "f"/"false"; anything else gives the default.
	/// </summary>
	internal bool 쀉(bool defaultValue)
	{
		switch (GetReader().Value)
		{
			case "t":
			case "true":
				return true;
			case "f":
			case "false":
				return false;
			default:
				return defaultValue;
		}
	}
}
