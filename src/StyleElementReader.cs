/*
 * Reads one XML part of an Open XML package on top of XmlPartReader, turning attributes and
 * element text into colors, sizes, angles, percentages, booleans and cell references. Attribute
 * parsing goes through small nested parser objects: a method seeds a parser's result fields,
 * passes its Parse method as a callback to ForEachAttribute or ReadElement, and reads the results
 * back afterwards. The reader keeps the package and its own part, follows that part's
 * relationships to open readers or streams for related parts, and sends every corrupt value to the
 * package through ThrowCorrupt. Methods that must return something after ThrowCorrupt fall back to
 * 0, null or a default.
 */
using System.Runtime.CompilerServices;

internal class StyleElementReader : XmlPartReader, System.IDisposable
{
	private OpenXmlPackage package;

	private SpreadsheetGear.IO.Packaging.IPackagePart part;

	/// <summary>
	/// Created on first use by GetRunState and then reused, so every text-body read on this reader
	/// shares one state object.
	/// </summary>
	private TextReadState runState;

	/// <summary>The state a DrawingML text body read carries between its elements (TextBody).</summary>
	internal TextReadState GetRunState()
	{
		if (runState == null)
		{
			runState = new TextReadState();
		}
		return runState;
	}

	/// <summary>
	/// This constructor leaves part null; the relationship helpers below pass or use part, and only
	/// the stream constructor sets it.
	/// </summary>
	internal StyleElementReader(OpenXmlPackage sourcePackage, string path)
		: base(path, OpenXmlPackage.ReadXmlSettings(), sourcePackage.WorkbookSet.GetLocale())
	{
		package = sourcePackage;
	}

	internal StyleElementReader(OpenXmlPackage sourcePackage, SpreadsheetGear.IO.Packaging.IPackagePart sourcePart, System.IO.Stream stream)
		: base(stream, OpenXmlPackage.ReadXmlSettings(), sourcePackage.WorkbookSet.GetLocale())
	{
		package = sourcePackage;
		part = sourcePart;
	}

	/// <summary>
	/// Call BeginContext and EndContext as a pair around a part read; both do nothing when the
	/// package has no part context.
	/// </summary>
	internal void BeginContext()
	{
		if (this.GetPackage().HasPartContext)
		{
			this.GetPackage().PartContext.BeginPartRead();
		}
	}

	internal void EndContext()
	{
		if (this.GetPackage().HasPartContext)
		{
			this.GetPackage().PartContext.EndPartRead();
		}
	}

	[SpecialName]
	internal PartContext GetContext()
	{
		return this.GetPackage().PartContext;
	}

	[SpecialName]
	internal ChartConverter GetChartConverter()
	{
		return this.GetPackage().ChartConverter;
	}

	[SpecialName]
	internal ShapeRegistry GetShapeRegistry()
	{
		return this.GetPackage().CurrentShapeRegistry;
	}

	[SpecialName]
	internal WorkbookCulture GetDefaultMode()
	{
		// Always the invariant culture, whatever the workbook locale passed to the base
		// constructor.
		return WorkbookCulture.Invariant;
	}

	[SpecialName]
	internal OpenXmlPackage GetPackage()
	{
		return package;
	}

	internal SpreadsheetGear.IO.Packaging.IPackagePart GetPart()
	{
		return part;
	}

	[SpecialName]
	internal ChartConverter GetPackageData()
	{
		// Returns the same ChartConverter as GetChartConverter.
		return this.GetPackage().ChartConverter;
	}

	internal StyleElementReader OpenRelatedReader(string relationshipId)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart relatedPart;
		// The required lookup is left to the package; the new reader's stream is reopened before
		// it is returned, so the caller can start reading at once.
		StyleElementReader reader = package.OpenRequiredRelatedReader(part, relationshipId, out relatedPart);
		reader.ReopenStream();
		return reader;
	}

	internal StyleElementReader TryOpenRelatedReader(string relationshipId)
	{
		// Unlike OpenRelatedReader, a missing relationship yields null here, and ReopenStream is
		// called only on a reader that exists.
		StyleElementReader reader = package.OpenRelatedReader(part, relationshipId);
		if (reader != null)
		{
			reader.ReopenStream();
		}
		return reader;
	}

	internal DrawingPartReader OpenRelatedPart(string relationshipId)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart relatedPart;
		DrawingPartReader relatedReader = package.OpenRelatedDrawingReader(part, relationshipId, out relatedPart);
		relatedReader.ReopenStream();
		return relatedReader;
	}

	internal System.IO.Stream OpenRelatedStream(string relationshipId)
	{
		return package.OpenRelatedStream(part, relationshipId);
	}

	internal System.Uri GetRelatedUri(string relationshipId)
	{
		SpreadsheetGear.IO.Packaging.IPackageRelationship relationship = part.GetRelationship(relationshipId);
		if (relationship != null)
		{
			// The relationship target is resolved against this part's URI, so relative targets
			// point inside the package.
			return this.GetPackage().ResolveUri(part.Uri, relationship.TargetUri);
		}
		this.ThrowCorrupt();
		return null;
	}

	internal string GetRelationshipTarget(string relationshipId)
	{
		// Only external targets are returned; a null target is reported as corrupt.
		string target = part.GetExternalTarget(relationshipId);
		if (target == null)
		{
			this.ThrowCorrupt();
		}
		return target;
	}

	internal SpreadsheetGear.IO.Packaging.IPackageRelationship FindRelationship(string relationshipId)
	{
		return package.GetRelationship(part, relationshipId);
	}

	internal ColorSpec ReadColor(bool isBackground, bool swapSystemColors)
	{
		// The parser starts as Automatic with no index, rgb or tint; the attributes then override
		// these, and the kind set last wins.
		StyleElementReader.ColorParser parser = new StyleElementReader.ColorParser();
		parser.reader = this;
		parser.swapSystemColors = swapSystemColors;
		parser.isBackground = isBackground;
		parser.kind = ColorSpec.ColorKind.Automatic;
		parser.index = 0;
		parser.rgb = null;
		parser.tint = 0;
		this.ForEachAttribute(new SimpleCallback(parser.Parse));
		switch (parser.kind)
		{
		case ColorSpec.ColorKind.Automatic:
			return ColorSpec.eef;
		case ColorSpec.ColorKind.Indexed:
			return ColorSpec.FromPaletteIndex(parser.index);
		case ColorSpec.ColorKind.Rgb:
			return ColorSpec.FromHex(parser.rgb);
		default:
			// Reached only for Theme, where index holds the scheme index after the light/dark swap
			// and tint holds the scaled tint.
			return ColorSpec.FromTheme((SpreadsheetGear.Themes.ColorSchemeIndex)parser.index, parser.tint);
		}
	}

	internal static ushort ParseHexUInt16(string text)
	{
		// Reads hexadecimal text with no prefix, so "FF" gives 255; text that is not hex or does
		// not fit in 16 bits makes ushort.Parse throw.
		return ushort.Parse(text, System.Globalization.NumberStyles.HexNumber);
	}

	internal ColorSchemeMapper.ThemeColor2 ReadThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
	{
		StyleElementReader.ThemeColorParser parser = new StyleElementReader.ThemeColorParser();
		parser.reader = this;
		parser.schemeIndex = schemeIndex;
		parser.color = null;
		// Each child element is handed to the parser; only sysClr and srgbClr set color, so the
		// last of them wins and the result is null if neither appears.
		this.ReadElement(new SimpleCallback(parser.Parse));
		return parser.color;
	}

	internal double ReadLong()
	{
		return GetReader().ReadContentAsLong();
	}

	internal double ReadEmuAsPoints()
	{
		// Divides the EMU count by 12700, the number of EMUs in a point: 914400 EMUs read as 72
		// points.
		return this.ReadLong() * 7.874015748031496E-05;
	}

	internal void ReadPoint(out double x, out double y, bool rawEmus)
	{
		StyleElementReader.PointParser parser = new StyleElementReader.PointParser();
		parser.reader = this;
		parser.rawEmus = rawEmus;
		// PositiveInfinity marks an attribute that never arrived, so a missing x or y is reported
		// as corrupt.
		parser.x = double.PositiveInfinity;
		parser.y = double.PositiveInfinity;
		this.ForEachAttribute(new SimpleCallback(parser.Parse));
		if (parser.x == double.PositiveInfinity || parser.y == double.PositiveInfinity)
		{
			this.ThrowCorrupt();
		}
		x = parser.x;
		y = parser.y;
	}

	internal void ReadSize(out double width, out double height, bool rawEmus)
	{
		StyleElementReader.SizeParser parser = new StyleElementReader.SizeParser();
		parser.reader = this;
		parser.rawEmus = rawEmus;
		parser.width = double.PositiveInfinity;
		parser.height = double.PositiveInfinity;
		this.ForEachAttribute(new SimpleCallback(parser.Parse));
		if (parser.width == double.PositiveInfinity || parser.height == double.PositiveInfinity)
		{
			this.ThrowCorrupt();
		}
		width = parser.width;
		height = parser.height;
	}

	internal ColorSchemeMapper.ThemeColor2 ReadSystemColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
	{
		ColorSchemeMapper.ThemeColor2 color;
		switch (GetReader().GetAttribute("val"))
		{
		case "window":
			color = new ColorSchemeMapper.ThemeColor2(SpreadsheetGear.SystemColors.Window, schemeIndex);
			break;
		case "windowText":
			color = new ColorSchemeMapper.ThemeColor2(SpreadsheetGear.SystemColors.WindowText, schemeIndex);
			break;
		default:
			// Only window and windowText are accepted; any other value is reported as corrupt and
			// falls back to the window color.
			this.ThrowCorrupt();
			color = new ColorSchemeMapper.ThemeColor2(SpreadsheetGear.SystemColors.Window, schemeIndex);
			break;
		}
		return color;
	}

	internal RelativeInsets ReadMargins()
	{
		StyleElementReader.MarginParser parser = new StyleElementReader.MarginParser();
		parser.reader = this;
		// Sides with no attribute keep the default zero.
		parser.margins = default(RelativeInsets);
		this.ForEachAttribute(new SimpleCallback(parser.Parse));
		return parser.margins;
	}

	internal ColorSchemeMapper.ThemeColor2 ReadRgbColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
	{
		return new ColorSchemeMapper.ThemeColor2(GetReader().GetAttribute("val"), schemeIndex);
	}

	internal string ReadValAttribute()
	{
		return this.Unescape(GetReader().GetAttribute("val"));
	}

	internal double ReadValDouble()
	{
		string text = GetReader().GetAttribute("val");
		if (text != null)
		{
			valueParser.SetText(text);
			double value = 0;
			if (valueParser.TryParseNumber(ref value))
			{
				return value;
			}
		}
		// Reached when val is missing or is not a number.
		this.ThrowCorrupt();
		return 0;
	}

	private bool ParseBoolValue()
	{
		// Reads the value of the node the reader is on, so callers must first move onto the
		// attribute.
		switch (GetReader().Value)
		{
		case "true":
		case "1":
		case "on":
			return true;
		case "false":
		case "0":
		case "off":
			return false;
		default:
			this.ThrowCorrupt();
			return false;
		}
	}

	private bool ReadBoolFromAttributes()
	{
		StyleElementReader.BoolParser parser = new StyleElementReader.BoolParser();
		parser.reader = this;
		// A lone val-less element reads as true; only a val attribute can change that.
		parser.value = true;
		this.ForEachAttribute(new SimpleCallback(parser.Parse));
		return parser.value;
	}

	internal bool ReadBool()
	{
		switch (GetReader().AttributeCount)
		{
		// A bare element with no attributes means the flag is on.
		case 0:
			return true;
		case 1:
		{
			// With exactly one attribute its value is parsed whatever its name, and MoveToElement
			// puts the reader back on the element for the calls that follow.
			GetReader().MoveToFirstAttribute();
			bool result = this.ParseBoolValue();
			GetReader().MoveToElement();
			return result;
		}
		default:
			return this.ReadBoolFromAttributes();
		}
	}

	internal bool ReadFlag()
	{
		switch (GetReader().AttributeCount)
		{
		case 0:
			return true;
		case 1:
		{
			GetReader().MoveToFirstAttribute();
			bool result = this.ParseBoolValue();
			GetReader().MoveToElement();
			return result;
		}
		default:
			return this.ReadBoolFromAttributes();
		}
	}

	internal double ReadSingleValDouble()
	{
		// The && order matters: the reader moves onto the attribute only when there is exactly
		// one, and then only a val attribute is read.
		if (GetReader().AttributeCount == 1 && GetReader().MoveToFirstAttribute() && GetReader().LocalName == "val")
		{
			valueParser.ReadValue(GetReader(), false);
			GetReader().MoveToElement();
			double value = 0;
			if (valueParser.TryParseNumber(ref value))
			{
				return value;
			}
		}
		this.ThrowCorrupt();
		return 0;
	}

	internal int ReadSingleValInt()
	{
		if (GetReader().AttributeCount != 1 || !GetReader().MoveToFirstAttribute() || GetReader().LocalName != "val")
		{
			this.ThrowCorrupt();
		}
		// Reads the int while the reader sits on the val attribute, then moves back to the
		// element.
		int result = base.ReadInt();
		GetReader().MoveToElement();
		return result;
	}

	internal SpreadsheetGear.UnderlineStyle ReadUnderline()
	{
		return ParseUnderline(GetReader().GetAttribute("val"));
	}

	internal static SpreadsheetGear.UnderlineStyle ParseUnderline(string text)
	{
		switch (text)
		{
		// A missing val attribute means a single underline.
		case null:
		case "single":
			return SpreadsheetGear.UnderlineStyle.Single;
		case "double":
			return SpreadsheetGear.UnderlineStyle.Double;
		case "singleAccounting":
			return SpreadsheetGear.UnderlineStyle.SingleAccounting;
		case "doubleAccounting":
			return SpreadsheetGear.UnderlineStyle.DoubleAccounting;
		default:
			// Unknown underline values read as no underline.
			return SpreadsheetGear.UnderlineStyle.None;
		}
	}

	internal string Unescape(string text)
	{
		return EscapedNameBuffer.UnescapeText(text);
	}

	internal string ReadElementText()
	{
		string result = "";
		System.Xml.XmlReader xmlReader = GetReader();
		// An empty element, or one with no text node, gives an empty string; otherwise the reader
		// is left on the closing tag.
		if (!xmlReader.IsEmptyElement && base.ReadToText())
		{
			result = this.Unescape(xmlReader.Value);
			base.ReadToEndElement();
		}
		return result;
	}

	internal string ReadElementContent()
	{
		string result = "";
		System.Xml.XmlReader xmlReader = GetReader();
		// Like ReadElementText, but whitespace-only content counts as text.
		if (!xmlReader.IsEmptyElement && base.ReadToTextOrWhitespace())
		{
			result = this.Unescape(xmlReader.Value);
			base.ReadToEndElement();
		}
		return result;
	}

	internal void LoadParser(bool preserveWhitespace)
	{
		valueParser.ReadValue(GetReader(), preserveWhitespace);
	}

	internal void LoadCursor(ref TextCursor cursor)
	{
		cursor.ReadValue(GetReader(), true);
	}

	internal void ReadElementTextInto(ref EscapedNameBuffer buffer)
	{
		if (!GetReader().IsEmptyElement && base.ReadToText())
		{
			this.CopyValue(ref buffer);
		}
		else
		{
			// Clears the buffer, so an empty element leaves no text from earlier reads.
			buffer.Resize(0);
		}
	}

	internal double ReadBoundedDouble()
	{
		if (!GetReader().IsEmptyElement && base.ReadToTextOrSignificantWhitespace())
		{
			double num = base.ReadDouble();
			// Values outside this fixed range, and empty elements, are reported as corrupt.
			if (num >= -2.7273042329600001E+13 && num <= 2.7273042316900001E+13)
			{
				return num;
			}
		}
		this.ThrowCorrupt();
		return 0;
	}

	internal void CopyValue(ref EscapedNameBuffer buffer)
	{
		buffer.Resize(0);
		string text = GetReader().Value;
		buffer.AppendUnescaped(text, 0, text.Length);
	}

	internal void TrimWhitespace(string text, ref int start, ref int length)
	{
		// Trims the end first, then the start; with "  ab " this leaves start 2 and length 2, and
		// a text of only whitespace ends at length 0.
		while (length != 0 && XmlPartReader.IsXmlWhitespace(text[length - 1]))
		{
			length--;
		}
		while (length != 0 && XmlPartReader.IsXmlWhitespace(text[start]))
		{
			start++;
			length--;
		}
	}

	internal void CopyValue(ref EscapedNameBuffer buffer, bool preserveWhitespace)
	{
		// Unlike the other overload, this one appends to the buffer without clearing it first.
		string text = GetReader().Value;
		int start = 0;
		int length = text.Length;
		if (!preserveWhitespace)
		{
			this.TrimWhitespace(text, ref start, ref length);
		}
		buffer.AppendUnescaped(text, start, length);
	}

	internal int MapIndex(int index)
	{
		return package.GetSheetIndex(index);
	}

	/// <summary>
	/// Corrupt input is reported to the package as a missing part.
	/// </summary>
	internal override void ThrowCorrupt()
	{
		package.MissingPart();
	}

	internal void MarkUnsupported()
	{
		package.NoteDroppedContent();
	}

	internal double ReadAutoDouble(out bool isAuto)
	{
		double num = 0;
		string text = base.GetValue();
		// "auto" sets isAuto and returns 0; any other text must be a number.
		if (text == "auto")
		{
			isAuto = true;
		}
		else
		{
			isAuto = false;
			valueParser.SetText(text);
			if (!valueParser.TryParseNumber(ref num))
			{
				this.ThrowCorrupt();
			}
		}
		return num;
	}

	internal double ReadAngle()
	{
		// DrawingML angles count in 60000ths of a degree, so 5400000 reads as 90.
		return base.ReadDouble() * 1.6666666666666667E-05;
	}

	internal double ReadAngleAttribute(string attributeName)
	{
		string attribute = GetReader()[attributeName];
		if (attribute == null)
		{
			this.ThrowCorrupt();
		}
		valueParser.SetText(attribute);
		double num = 0;
		if (!valueParser.TryParseNumber(ref num))
		{
			this.ThrowCorrupt();
		}
		return num * 1.6666666666666667E-05;
	}

	internal double ReadBoundedAngle()
	{
		double num = this.ReadAngle();
		// The range 0 to 360 includes both ends.
		if (num < 0 || num > 360)
		{
			this.ThrowCorrupt();
		}
		return num;
	}

	internal double ReadBoundedAngleAttribute(string attributeName)
	{
		double num = this.ReadAngleAttribute(attributeName);
		if (num < 0 || num > 360)
		{
			this.ThrowCorrupt();
		}
		return num;
	}

	internal float ReadPercentage()
	{
		// DrawingML percentages count in thousandths of a percent, so 50000 reads as the fraction
		// 0.5.
		return (float)((double)base.ReadInt() * 1E-05);
	}

	internal float ReadPercentageAttribute(string attributeName)
	{
		string attribute = GetReader()[attributeName];
		if (attribute == null)
		{
			this.ThrowCorrupt();
		}
		valueParser.SetText(attribute);
		int value;
		// Only integers are accepted here, unlike the floating-point parse used for angles.
		if (!valueParser.TryReadInteger(out value))
		{
			this.ThrowCorrupt();
		}
		return (float)((double)value * 1E-05);
	}

	internal string ReadValue()
	{
		return this.Unescape(GetReader().Value);
	}

	internal string ReadAttribute(string attributeName)
	{
		return this.Unescape(GetReader().GetAttribute(attributeName));
	}

	internal int ReadRowIndex()
	{
		// Turns a 1-based row into a 0-based one; the unsigned cast makes 0 wrap to a huge value,
		// so "1" gives 0, "1048576" gives 1048575, and both "0" and "1048577" are reported as
		// corrupt.
		uint num = (uint)(base.ReadInt() - 1);
		if (num <= 1048575)
		{
			return (int)num;
		}
		this.ThrowCorrupt();
		return 0;
	}

	internal void ReadCellReference(ref int row, ref int column)
	{
		this.LoadParser(false);
		if (!valueParser.TryParseA1Cell(ref row, ref column))
		{
			this.ThrowCorrupt();
		}
	}

	internal void ReadRange(out GridRect range)
	{
		valueParser.SetText(GetReader().Value);
		// Parsed in A1 style, relative to row 0 and column 0.
		if (!valueParser.TryParseRange(0, 0, out range, SpreadsheetGear.ReferenceStyle.A1, false, false))
		{
			this.ThrowCorrupt();
		}
	}

	internal void ReadReference(out CellAddress reference)
	{
		valueParser.SetText(GetReader().Value);
		if (!valueParser.TryParseCell(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1))
		{
			this.ThrowCorrupt();
		}
	}

	public override void Dispose()
	{
		// The base reader is disposed first; then package, part and the parser are cleared so that
		// nothing they hold stays reachable.
		base.Dispose();
		package = null;
		part = null;
		valueParser = default(TextCursor);
	}

	/// <summary>
	/// Handles one color attribute per Parse call, and ReadColor turns the collected kind, index,
	/// rgb and tint into a color.
	/// </summary>
	private sealed class ColorParser
	{
		internal StyleElementReader reader;

		internal ColorSpec.ColorKind kind;

		internal int index;

		internal bool swapSystemColors;

		internal bool isBackground;

		internal string rgb;

		internal int tint;

		internal void Parse()
		{
			switch (reader.CurrentLocalName())
			{
			case "indexed":
				kind = ColorSpec.ColorKind.Indexed;
				index = reader.ReadInt();
				if (index == 0)
				{
					// Index 0 is replaced by 82.
					index = 82;
				}
				else if (index == 64)
				{
					// With swapSystemColors set, indexes 64 and 65 trade places.
					if (swapSystemColors)
					{
						index = 65;
					}
				}
				else if (index == 65)
				{
					if (swapSystemColors)
					{
						index = 64;
					}
				}
				else if (index < 8 || index > 63)
				{
					// Indexes below 8 or above 63, other than 64 and 65, become 64 or 65 depending
					// on isBackground and the swap flag: index 3 as a foreground color without the
					// swap gives 65.
					if (swapSystemColors)
					{
						index = isBackground ? 65 : 64;
					}
					else
					{
						index = isBackground ? 64 : 65;
					}
				}
				break;
			case "rgb":
				kind = ColorSpec.ColorKind.Rgb;
				rgb = reader.GetValue();
				break;
			case "theme":
			{
				kind = ColorSpec.ColorKind.Theme;
				SpreadsheetGear.Themes.ColorSchemeIndex scheme = (SpreadsheetGear.Themes.ColorSchemeIndex)reader.ReadInt();
				// The theme index is put through the light/dark swap before it is stored.
				ColorSchemeMapper.SwapLightDark(ref scheme);
				index = (int)scheme;
				break;
			}
			case "tint":
			{
				double value = reader.ReadDouble();
				if (value > 0)
				{
					// Positive tints are scaled by 32767 and negative ones by 32768, so 0.5 gives
					// 16384 (16383.5 rounded to even) and -0.25 gives -8192; zero leaves tint at
					// 0.
					tint = (int)System.Math.Round(value * 32767);
				}
				else if (value != 0)
				{
					tint = (int)System.Math.Round(value * 32768);
				}
				break;
			}
			// auto needs no action because Automatic is already the default kind.
			case "auto":
				break;
			default:
				// Any other attribute name goes to CheckAttribute.
				reader.CheckAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Collects the last sysClr or srgbClr child seen and skips every other child element.
	/// </summary>
	private sealed class ThemeColorParser
	{
		internal StyleElementReader reader;

		internal ColorSchemeMapper.ThemeColor2 color;

		internal SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex;

		internal void Parse()
		{
			switch (reader.LocalName())
			{
			case "sysClr":
				color = reader.ReadSystemColor(schemeIndex);
				break;
			case "srgbClr":
				color = reader.ReadRgbColor(schemeIndex);
				break;
			default:
				reader.SkipElement();
				break;
			}
		}
	}

	/// <summary>
	/// Fills x and y in points, or in raw EMUs when rawEmus is set; a side that is never set keeps
	/// the PositiveInfinity it was given.
	/// </summary>
	private sealed class PointParser
	{
		internal StyleElementReader reader;

		internal double x;

		internal bool rawEmus;

		internal double y;

		internal void Parse()
		{
			switch (reader.CurrentLocalName())
			{
			case "x":
				x = rawEmus ? reader.ReadLong() : reader.ReadEmuAsPoints();
				break;
			case "y":
				y = rawEmus ? reader.ReadLong() : reader.ReadEmuAsPoints();
				break;
			default:
				reader.CheckAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Same scheme as PointParser, with cx giving the width and cy the height.
	/// </summary>
	private sealed class SizeParser
	{
		internal StyleElementReader reader;

		internal double width;

		internal bool rawEmus;

		internal double height;

		internal void Parse()
		{
			switch (reader.CurrentLocalName())
			{
			case "cx":
				width = rawEmus ? reader.ReadLong() : reader.ReadEmuAsPoints();
				break;
			case "cy":
				height = rawEmus ? reader.ReadLong() : reader.ReadEmuAsPoints();
				break;
			default:
				reader.CheckAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Maps l, t, r and b to the four inset fields as fractions read by ReadPercentage.
	/// </summary>
	private sealed class MarginParser
	{
		internal StyleElementReader reader;

		internal RelativeInsets margins;

		internal void Parse()
		{
			switch (reader.CurrentLocalName())
			{
			case "l":
				margins.iti = reader.ReadPercentage();
				break;
			case "t":
				margins.itj = reader.ReadPercentage();
				break;
			case "r":
				margins.itk = reader.ReadPercentage();
				break;
			case "b":
				margins.itl = reader.ReadPercentage();
				break;
			default:
				reader.CheckAttribute();
				break;
			}
		}
	}

	/// <summary>
	/// Only a val attribute changes value; any other attribute name goes to CheckAttribute.
	/// </summary>
	private sealed class BoolParser
	{
		internal StyleElementReader reader;

		internal bool value;

		internal void Parse()
		{
			if (reader.CurrentLocalName() == "val")
			{
				value = reader.ParseBoolValue();
			}
			else
			{
				reader.CheckAttribute();
			}
		}
	}
}
