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
	internal bool GetBooleanAttribute(bool defaultValue)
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

	/// <summary>
	/// The element's boolean content; an empty element or content that is no boolean gives the
	/// default.
	/// </summary>
	internal bool ReadBoolean(bool defaultValue)
	{
		bool result;
		if (!GetReader().IsEmptyElement && ReadToText() && TryReadBoolean(out result))
			return result;
		return defaultValue;
	}

	/// <summary>
	/// Two integers separated by a comma ("21600,21600"); spaces are ignored. True only when both
	/// are read: a single number sets width and gives false.
	/// </summary>
	internal bool TryParsePair(string text, out double width, out double height)
	{
		width = height = 0;
		int position = 0;
		bool haveWidth = false;
		int length = text.Length;
		EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
		buffer.윛(0);
		while (position < length)
		{
			char c = text[position++];
			bool done = false;
			switch (c)
			{
				case ' ': break;
				case ',': done = true; break;
				default: buffer.Append(c); break;
			}
			if (position == length)
				done = true;
			if (done && buffer.Length() > 0)
			{
				int value;
				if (TryParseInt(buffer, out value))
				{
					if (haveWidth)
					{
						height = value;
						return true;
					}
					width = value;
					haveWidth = true;
				}
				buffer.윛(0);
			}
		}
		return false;
	}
}
