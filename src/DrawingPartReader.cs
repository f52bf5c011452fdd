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

	/// <summary>
	/// The current value as two numbers separated by a comma ("0.5,0.5"); both stay 0 unless both
	/// are read.
	/// </summary>
	internal bool TryParsePair(out double first, out double second)
	{
		valueParser.ReadValue(GetReader(), false);
		double firstValue = 0;
		if (valueParser.TryParseNumber(ref firstValue))
		{
			valueParser.Skip(',');
			valueParser.SkipSpaces();
			double secondValue = 0;
			if (valueParser.TryParseNumber(ref secondValue))
			{
				first = firstValue;
				second = secondValue;
				return true;
			}
		}
		first = second = 0;
		return false;
	}

	/// <summary>
	/// A VML fraction: a number with an "f" suffix is already 16.16 fixed and is kept; a plain
	/// number is converted to fixed.
	/// </summary>
	internal bool TryParseFraction(string text, out uint value)
	{
		valueParser.SetText(text);
		if (valueParser.TryReadUnsigned(out value))
		{
			if (!valueParser.Skip('f'))
				value = ShapeProperty.FloatToFixed((float)value);
			return true;
		}
		return false;
	}

	/// <summary>The current value as an unsigned number; true only when a '%' follows it.</summary>
	internal bool TryParsePercent(out uint value)
	{
		valueParser.ReadValue(GetReader(), false);
		return valueParser.TryReadUnsigned(out value) && valueParser.Current == '%';
	}
}
