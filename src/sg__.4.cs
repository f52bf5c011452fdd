/*
 * Reads values out of one package part's XML on behalf of its owner sg_섄, extending XmlPartReader
 * with parsers for colors, coordinates and extents, booleans, scaled numbers, text with whitespace
 * handling, and cell references. Invalid or missing input goes through 뻴, which forwards to the
 * owner's 뻩; most readers then return a fallback such as 0.0, false or null, so callers carry on
 * only if that call returns. Several numeric readers share the base field auf and load text into
 * it before parsing. The relationship methods use the part given to the stream constructor, while
 * the name-based constructor leaves part null.
 */
using SG.IO.Packaging;
using SpreadsheetGear;
using SpreadsheetGear.Themes;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

internal class sg_셆 : XmlPartReader, IDisposable
{
	private sg_섄 owner;

	private IPackagePart part;

	internal sg_셆(sg_섄 owner, string partName)
		: base(partName, sg_섄.븹(), owner.뽁())
	{
		this.owner = owner;
	}

	/// <summary>
	/// Keeps the package part so that relationship IDs found in this XML can be resolved against
	/// it.
	/// </summary>
	internal sg_셆(sg_섄 owner, IPackagePart part, Stream stream)
		: base(stream, sg_섄.븹(), owner.뽁())
	{
		this.owner = owner;
		this.part = part;
	}

	internal void 뽸()
	{
		if (뼶().뺜())
		{
			뼶().뺧().빚();
		}
	}

	internal void 뽭()
	{
		if (뼶().뺜())
		{
			뼶().뺧().비();
		}
	}

	internal sg_샮 뽢()
	{
		return 뼶().뺧();
	}

	internal sg_샹 뽗()
	{
		return 뼶().뺑();
	}

	internal sg_섏 뽌()
	{
		return 뼶().뺆();
	}

	internal sg_웜 뽁()
	{
		return sg_웜.솩;
	}

	internal sg_섄 뼶()
	{
		return owner;
	}

	internal sg_섥 뼫()
	{
		return 뼶().빻();
	}

	internal sg_셆 뺽(string relationshipId)
	{
		IPackagePart targetPart;
		sg_셆 result = owner.비(part, relationshipId, out targetPart);
		result.ReopenStream();
		return result;
	}

	internal sg_셆 뺲(string relationshipId)
	{
		// Returns null when the owner gives no reader for this relationship ID, and only a
		// non-null reader gets ReopenStream.
		sg_셆 reader = owner.비(part, relationshipId);
		if (reader != null)
		{
			reader.ReopenStream();
		}
		return reader;
	}

	internal sg_섰 뺧(string relationshipId)
	{
		IPackagePart targetPart;
		sg_섰 result = owner.븹(part, relationshipId, out targetPart);
		result.뾃();
		return result;
	}

	internal Uri 뺜(string relationshipId)
	{
		// Resolves the target against this part's URI through the owner; an unknown ID calls 뻴 and
		// yields null.
		IPackageRelationship relationship = part.GetRelationship(relationshipId);
		if (relationship != null)
		{
			return 뼶().븹(part.Uri, relationship.TargetUri);
		}
		뻴();
		return null;
	}

	internal string 뺑(string relationshipId)
	{
		// Looks up external targets only; a null result calls 뻴 but is still returned.
		string externalTarget = part.GetExternalTarget(relationshipId);
		if (externalTarget == null)
		{
			뻴();
		}
		return externalTarget;
	}

	internal IPackageRelationship 뺆(string relationshipId)
	{
		return owner.븹(part, relationshipId);
	}

	internal sg_쑴 븹(bool isBackground, bool mapSystemColors)
	{
		// kind stays at ra.븹 when no recognised attribute is seen, which returns sg_쑴.dif. Later
		// attributes overwrite earlier ones, so the last of indexed, rgb or theme decides the
		// result.
		sg_쑴.ra kind = sg_쑴.ra.븹;
		int index = 0;
		string rgb = null;
		int tint = 0;
		빏(delegate
		{
			switch (CurrentLocalName())
			{
			case "indexed":
				kind = sg_쑴.ra.비;
				index = base.ReadInt();
				// 64 and 65 swap when mapSystemColors is set, and 0 becomes 82. Any other index
				// below 8 or above 63 becomes 64 or 65; e.g. index 3 with isBackground true and
				// mapSystemColors false gives 64.
				switch (index)
				{
				case 64:
					if (mapSystemColors)
					{
						index = 65;
					}
					break;
				case 65:
					if (mapSystemColors)
					{
						index = 64;
					}
					break;
				case 0:
					index = 82;
					break;
				default:
					if (index < 8 || index > 63)
					{
						if (mapSystemColors)
						{
							index = (isBackground ? 65 : 64);
						}
						else
						{
							index = (isBackground ? 64 : 65);
						}
					}
					break;
				}
				break;
			case "rgb":
				kind = sg_쑴.ra.빏;
				rgb = base.GetValue();
				break;
			case "theme":
				{
					kind = sg_쑴.ra.빚;
					ColorSchemeIndex schemeIndex = (ColorSchemeIndex)base.ReadInt();
					// The scheme index is passed by ref and may be adjusted before it is stored.
					sg_쁉.븹(ref schemeIndex);
					index = (int)schemeIndex;
					break;
				}
			case "tint":
				{
					double num = base.ReadDouble();
					// Positive tints scale by 32767 and negative ones by 32768, so 1.0 maps to
					// 32767 and -1.0 to -32768; 0.5 gives Math.Round(16383.5) = 16384 under
					// banker's rounding.
					if (num != 0.0)
					{
						if (num > 0.0)
						{
							tint = (int)Math.Round(num * 32767.0);
						}
						else
						{
							tint = (int)Math.Round(num * 32768.0);
						}
					}
					break;
				}
			case "auto":
				break;
			default:
				base.CheckAttribute();
				break;
			}
		});
		switch (kind)
		{
		case sg_쑴.ra.븹:
			return sg_쑴.dif;
		case sg_쑴.ra.비:
			return sg_쑴.빏(index);
		case sg_쑴.ra.빏:
			return sg_쑴.븹(rgb);
		default:
			// Theme colors are the only kind that carry the tint.
			return sg_쑴.븹((ColorSchemeIndex)index, tint);
		}
	}

	internal static ushort 빻(string value)
	{
		// Parses hex digits with no prefix; e.g. "FF" gives 255, and values above FFFF throw from
		// ushort.Parse.
		return ushort.Parse(value, NumberStyles.HexNumber);
	}

	internal sg_쁉.ap 빏(ColorSchemeIndex schemeIndex)
	{
		sg_쁉.ap result = null;
		// Handles sysClr and srgbClr by name and skips everything else, so result stays null if
		// neither appears.
		비(delegate
		{
			switch (LocalName())
			{
			case "sysClr":
				result = 비(schemeIndex);
				break;
			case "srgbClr":
				result = 븹(schemeIndex);
				break;
			default:
				base.SkipIgnorable();
				break;
			}
		});
		return result;
	}

	internal double 뼠()
	{
		// Parses the content as a long and widens it to double.
		return GetReader().ReadContentAsLong();
	}

	internal double 뼕()
	{
		// Divides by 12700; e.g. 127000 becomes 10.0.
		return 뼠() * 7.874015748031496e-05;
	}

	internal void 비(out double x, out double y, bool rawUnits)
	{
		// PositiveInfinity marks an attribute that was not seen. Both x and y are required, and a
		// missing one calls 뻴 and leaves infinity in the output.
		double resultX = double.PositiveInfinity;
		double resultY = double.PositiveInfinity;
		빏(delegate
		{
			switch (CurrentLocalName())
			{
			case "x":
				if (rawUnits)
				{
					resultX = 뼠();
				}
				else
				{
					resultX = 뼕();
				}
				break;
			case "y":
				if (rawUnits)
				{
					resultY = 뼠();
				}
				else
				{
					resultY = 뼕();
				}
				break;
			default:
				base.CheckAttribute();
				break;
			}
		});
		if (resultX == double.PositiveInfinity || resultY == double.PositiveInfinity)
		{
			뻴();
		}
		x = resultX;
		y = resultY;
	}

	internal void 븹(out double width, out double height, bool rawUnits)
	{
		// Uses the same sentinel scheme as the x/y reader, here for cx and cy.
		double resultWidth = double.PositiveInfinity;
		double resultHeight = double.PositiveInfinity;
		빏(delegate
		{
			switch (CurrentLocalName())
			{
			case "cx":
				if (rawUnits)
				{
					resultWidth = 뼠();
				}
				else
				{
					resultWidth = 뼕();
				}
				break;
			case "cy":
				if (rawUnits)
				{
					resultHeight = 뼠();
				}
				else
				{
					resultHeight = 뼕();
				}
				break;
			default:
				base.CheckAttribute();
				break;
			}
		});
		if (resultWidth == double.PositiveInfinity || resultHeight == double.PositiveInfinity)
		{
			뻴();
		}
		width = resultWidth;
		height = resultHeight;
	}

	internal sg_쁉.ap 비(ColorSchemeIndex schemeIndex)
	{
		switch (GetReader().GetAttribute("val"))
		{
		case "window":
			return new sg_쁉.ap(SystemColors.Window, schemeIndex);
		case "windowText":
			return new sg_쁉.ap(SystemColors.WindowText, schemeIndex);
		default:
			// Any other val calls 뻴 and falls back to the Window system color.
			뻴();
			return new sg_쁉.ap(SystemColors.Window, schemeIndex);
		}
	}

	internal sg_푚 뼊()
	{
		// A missing l, t, r or b attribute leaves that field at its default of zero, and each one
		// found is scaled by 1E-05 through 빏().
		sg_푚 result = default(sg_푚);
		빏(delegate
		{
			switch (CurrentLocalName())
			{
			case "l":
				result.gun = 빏();
				break;
			case "t":
				result.guo = 빏();
				break;
			case "r":
				result.gup = 빏();
				break;
			case "b":
				result.guq = 빏();
				break;
			default:
				base.CheckAttribute();
				break;
			}
		});
		return result;
	}

	internal sg_쁉.ap 븹(ColorSchemeIndex schemeIndex)
	{
		return new sg_쁉.ap(GetReader().GetAttribute("val"), schemeIndex);
	}

	internal string 뻿()
	{
		return 빥(GetReader().GetAttribute("val"));
	}

	internal double 뻩()
	{
		string attribute = GetReader().GetAttribute("val");
		// A missing val, or text that auf cannot parse, calls 뻴 and returns 0.0.
		if (attribute != null)
		{
			auf.빥(attribute);
			double value = 0.0;
			if (auf.비(ref value))
			{
				return value;
			}
		}
		뻴();
		return 0.0;
	}

	private bool ReadBooleanValue()
	{
		// Accepts true, 1 or on and false, 0 or off; anything else calls 뻴 and yields false.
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
			뻴();
			return false;
		}
	}

	private bool ReadBooleanValAttribute()
	{
		// Defaults to true when no val attribute appears among several attributes.
		bool result = true;
		빏(delegate
		{
			if (CurrentLocalName() == "val")
			{
				result = ReadBooleanValue();
			}
			else
			{
				base.CheckAttribute();
			}
		});
		return result;
	}

	internal bool 뻈()
	{
		// No attributes means true, a single attribute is read as the boolean whatever its name,
		// and with more attributes only val is read. MoveToElement puts the reader back on the
		// element afterwards.
		switch (GetReader().AttributeCount)
		{
		case 0:
			return true;
		case 1:
			{
				GetReader().MoveToFirstAttribute();
				bool result = ReadBooleanValue();
				GetReader().MoveToElement();
				return result;
			}
		default:
			return ReadBooleanValAttribute();
		}
	}

	/// <summary>
	/// Follows the same rules as 뻈.
	/// </summary>
	internal bool 뺽()
	{
		switch (GetReader().AttributeCount)
		{
		case 0:
			return true;
		case 1:
			{
				GetReader().MoveToFirstAttribute();
				bool result = ReadBooleanValue();
				GetReader().MoveToElement();
				return result;
			}
		default:
			return ReadBooleanValAttribute();
		}
	}

	internal double 뺲()
	{
		// Requires exactly one attribute, named val; otherwise, or if auf cannot parse it, 뻴 is
		// called and 0.0 is returned.
		if (GetReader().AttributeCount == 1 && GetReader().MoveToFirstAttribute() && GetReader().LocalName == "val")
		{
			auf.븹(GetReader(), false);
			GetReader().MoveToElement();
			double value = 0.0;
			if (auf.비(ref value))
			{
				return value;
			}
		}
		뻴();
		return 0.0;
	}

	internal new int 뺧()
	{
		if (GetReader().AttributeCount != 1 || !GetReader().MoveToFirstAttribute() || GetReader().LocalName != "val")
		{
			뻴();
		}
		// Reads the int from the attribute, then moves the reader back to the element.
		int result = base.ReadInt();
		GetReader().MoveToElement();
		return result;
	}

	internal UnderlineStyle 뺜()
	{
		return 빰(GetReader().GetAttribute("val"));
	}

	internal static UnderlineStyle 빰(string value)
	{
		// A null value means Single, and unrecognised strings fall through to None.
		if (value != null)
		{
			switch (value)
			{
			case "single":
				break;
			case "double":
				return UnderlineStyle.Double;
			case "singleAccounting":
				return UnderlineStyle.SingleAccounting;
			case "doubleAccounting":
				return UnderlineStyle.DoubleAccounting;
			case "none":
				return UnderlineStyle.None;
			default:
				return UnderlineStyle.None;
			}
		}
		return UnderlineStyle.Single;
	}

	internal string 빥(string value)
	{
		return sg_잗.뺑(value);
	}

	internal string 뺑()
	{
		string text = "";
		XmlReader reader = GetReader();
		// Empty elements and elements with no text yield an empty string; after the text is read,
		// the reader moves on to the end element.
		if (!reader.IsEmptyElement && base.ReadToTextOrSignificantWhitespace())
		{
			text = 빥(reader.Value);
			base.ReadToEndElement();
		}
		return text;
	}

	internal string 뺆()
	{
		string text = "";
		XmlReader reader = GetReader();
		// Differs from 뺑 only in also accepting insignificant whitespace as the text node.
		if (!reader.IsEmptyElement && base.ReadToTextOrWhitespace())
		{
			text = 빥(reader.Value);
			base.ReadToEndElement();
		}
		return text;
	}

	internal void 븹(bool preserveWhitespace)
	{
		auf.븹(GetReader(), preserveWhitespace);
	}

	internal void 븹(ref sg_잢 parser)
	{
		parser.븹(GetReader(), true);
	}

	internal void 비(ref sg_잗 builder)
	{
		if (!GetReader().IsEmptyElement && base.ReadToTextOrSignificantWhitespace())
		{
			븹(ref builder);
		}
		else
		{
			builder.뺲(0);
		}
	}

	internal double 빻()
	{
		if (!GetReader().IsEmptyElement && base.ReadToText())
		{
			double num = base.ReadDouble();
			// Values outside this inclusive range, empty elements and missing text all call 뻴 and
			// return 0.0.
			if (num >= -2.72730423296e+13 && num <= 2.72730423169e+13)
			{
				return num;
			}
		}
		뻴();
		return 0.0;
	}

	internal void 븹(ref sg_잗 builder)
	{
		builder.뺲(0);
		builder.빻(GetReader().Value);
	}

	internal void 븹(string text, ref int start, ref int length)
	{
		// Trims trailing XML whitespace first, then leading whitespace. text[length - 1] expects
		// start to be 0 on entry, as the caller passes it; e.g. "  ab " gives start 2 and length
		// 2.
		while (length > 0 && XmlPartReader.IsXmlWhitespace(text[length - 1]))
		{
			length--;
		}
		while (length > 0 && XmlPartReader.IsXmlWhitespace(text[start]))
		{
			start++;
			length--;
		}
	}

	internal void 븹(ref sg_잗 builder, bool preserveWhitespace)
	{
		string text = GetReader().Value;
		int start = 0;
		int num = text.Length;
		if (!preserveWhitespace)
		{
			븹(text, ref start, ref num);
		}
		builder.빏(text, start, num);
	}

	internal int 븹(int value)
	{
		return owner.빚(value);
	}

	internal override void 뻴()
	{
		owner.뻩();
	}

	internal void 빰()
	{
		owner.뻞();
	}

	internal new double 빥()
	{
		// Divides by 60000; e.g. 5400000 becomes 90.0.
		return base.ReadDouble() * 1.6666666666666667E-05;
	}

	internal double 빚(string attributeName)
	{
		string text = GetReader()[attributeName];
		if (text == null)
		{
			뻴();
		}
		auf.빥(text);
		double value = 0.0;
		if (!auf.비(ref value))
		{
			뻴();
		}
		return value * 1.6666666666666667E-05;
	}

	internal new double 빚()
	{
		double num = 빥();
		// Scaled values below 0 or above 360 call 뻴 but are still returned.
		if (num < 0.0 || num > 360.0)
		{
			뻴();
		}
		return num;
	}

	internal double 빏(string attributeName)
	{
		double num = 빚(attributeName);
		if (num < 0.0 || num > 360.0)
		{
			뻴();
		}
		return num;
	}

	internal new float 빏()
	{
		// Scales by 1E-05; e.g. 50000 becomes 0.5.
		return (float)((double)base.ReadInt() * 1E-05);
	}

	internal float 비(string attributeName)
	{
		string text = GetReader()[attributeName];
		if (text == null)
		{
			뻴();
		}
		auf.빥(text);
		int value;
		if (!auf.빏(out value))
		{
			뻴();
		}
		return (float)((double)value * 1E-05);
	}

	internal string 비()
	{
		return 빥(GetReader().Value);
	}

	internal string 븹(string attributeName)
	{
		return 빥(GetReader().GetAttribute(attributeName));
	}

	internal new int 븹()
	{
		// Converts a 1-based value to 0-based, and 0 or a negative value wraps to a huge uint. So
		// 1..1048576 map to 0..1048575, and anything else calls 뻴 and returns 0.
		uint num = (uint)(base.ReadInt() - 1);
		if (num <= 1048575u)
		{
			return (int)num;
		}
		뻴();
		return 0;
	}

	internal void 븹(ref int row, ref int column)
	{
		// Loads the current value into auf without preserving whitespace before parsing the row
		// and column.
		븹(false);
		if (!auf.븹(ref row, ref column))
		{
			뻴();
		}
	}

	internal void 븹(out sg_읠 reference)
	{
		// Parses the value as an A1 reference relative to 0,0; a failed parse calls 뻴.
		auf.빥(GetReader().Value);
		if (!auf.븹(0, 0, out reference, ReferenceStyle.A1, false, false))
		{
			뻴();
		}
	}

	internal void 븹(out sg_읕 reference)
	{
		auf.빥(GetReader().Value);
		if (!auf.븹(0, 0, out reference, ReferenceStyle.A1))
		{
			뻴();
		}
	}

	public override void Dispose()
	{
		base.Dispose();
		// Drops owner and part and resets auf once the base reader has been disposed.
		owner = null;
		part = null;
		auf = default(sg_잢);
	}
}
