/*
 * Reads typed values from the XML of one package part: colors, offsets and extents, insets,
 * angles, percentages, booleans, text and cell references. Each reader works on the current node
 * of the XmlReader returned by 槹(). On malformed input it calls 栿, which this class overrides to
 * forward to the package's 梶. Values spread over several attributes are gathered by a small nested
 * helper. The helper is filled with defaults, and its Read method is passed as an sg_渆 to the
 * inherited 査 or 栌. Read switches on each local name, and the caller then checks or converts what
 * the helper collected.
 */
#define SKIP_INLINEARRAY_NULLCHECK
#pragma warning disable IDE0049 // Name can be simplified
#pragma warning disable IDE1006 // Naming Styles
using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using SpreadsheetGear.IO.Packaging;
#nullable disable
using s16 = System.Int16;
using u16 = System.UInt16;
namespace SpreadsheetGear.Formulas.Design
{
	internal class PartXmlReader : sg_栿, IDisposable
	{
		#region Constructors
		/// <summary>
		/// packagePart stays null here, so GetRelatedUri, GetExternalTarget and OpenRelatedPart,
		/// which read packagePart, need a reader built with the stream constructor.
		/// </summary>
		internal PartXmlReader(sg_殑 io_package, String text) : base(text, sg_殑.査(), io_package.栿()) { this.package = io_package; }
		internal PartXmlReader(sg_殑 io_package, IPackagePart package_part, Stream stream)
			: base(stream, sg_殑.査(), io_package.栿())
		{
			package = io_package;
			packagePart = package_part;
		}
		#endregion

		#region stat_
		/// <summary>
		/// EnterScope and LeaveScope test the same 検() condition and call 栝 and 栿 on the object
		/// returned by 椋(), so they form a matching pair.
		/// </summary>
		internal void EnterScope()
		{
			if (GetPackage().検())
				GetPackage().椋().栝();
		}
		internal void LeaveScope()
		{
			if (GetPackage().検())
				GetPackage().椋().栿();
		}
		#endregion

		#region properties
		[SpecialName]
		internal sg_歯 GetContext() { return GetPackage().椋(); }

		[SpecialName]
		internal sg_殀 GetSharedData() { return GetPackage().椭(); }

		/// <summary>
		/// Returns the static 氈 instance whatever the package is.
		/// </summary>
		[SpecialName]
		internal sg_疇 GetDefaultSettings() { return sg_疇.氈; }

		[SpecialName]
		internal sg_殑 GetPackage() { return package; }

		[SpecialName]
		internal ReaderNodeState GetNodeState() { return GetPackage().椾(); }
		#endregion

		#region member functions
		/// <summary>
		/// The package opens the target part relative to this part; the resolved part in c is
		/// discarded, and 樊 is called on the new reader before it is returned.
		/// </summary>
		internal PartXmlReader OpenRelatedPart(String relationshipId)
		{ PartXmlReader a = package.査(packagePart, relationshipId, out IPackagePart c); a.樊(); return a; }

		/// <summary>
		/// Resolves the relationship target against this part's Uri; an unknown id calls 栿 and then
		/// returns null.
		/// </summary>
		internal Uri GetRelatedUri(String target_id)
		{
			IPackageRelationship relationship = packagePart.GetRelationship(target_id);
			if (relationship != null) return GetPackage().査(packagePart.Uri, relationship.TargetUri);
			栿();
			return null;
		}

		/// <summary>
		/// A missing external target calls 栿 and the null is still returned.
		/// </summary>
		internal String GetExternalTarget(String ref_id)
		{
			String a = packagePart.GetExternalTarget(ref_id);
			if (a == null) 栿();
			return a;
		}

		internal IPackageRelationship GetRelationship(String relationshipId)
		{ return package.栝(packagePart, relationshipId); }


		/// <summary>
		/// kind starts as 査, which maps to sg_牗.dgj, so an element whose only child is "auto" or
		/// unknown gives that default color. The default switch branch is the theme kind: index is
		/// cast back to a ColorSchemeIndex and combined with the tint.
		/// </summary>
		internal sg_牗 ReadColor(bool isBackground, bool dbx_exempt)
		{
			ColorReader l_0 = new ColorReader();
			l_0.owner = this;
			l_0.swapSystemColors = dbx_exempt;
			l_0.isBackground = isBackground;
			l_0.kind = sg_牗.vo.査;
			l_0.index = 0;
			l_0.rgb = null;
			l_0.tint = 0;
			this.査(new sg_渆(l_0.Read));
			switch (l_0.kind)
			{
				case sg_牗.vo.査:
					return sg_牗.dgj;
				case sg_牗.vo.栌:
					return sg_牗.栝(l_0.index);
				case sg_牗.vo.栝:
					return sg_牗.査(l_0.rgb);
				default:
					{
						return sg_牗.査((SpreadsheetGear.Themes.ColorSchemeIndex)l_0.index, l_0.tint);
					}
			}
		}
		/// <summary>
		/// Parses bare hex digits with no prefix, e.g. "FF" gives 255; non-hex text throws
		/// FormatException and values above FFFF throw OverflowException.
		/// </summary>
		internal static u16 ParseHex(String text) { return u16.Parse(text, System.Globalization.NumberStyles.HexNumber); }

		/// <summary>
		/// Uses 栌 rather than 査, and result stays null unless a sysClr or srgbClr child is read.
		/// </summary>
		internal sg_櫅.aj ReadThemeColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
		{
			ThemeColorReader l_0 = new ThemeColorReader();
			l_0.owner = this;
			l_0.schemeIndex = schemeIndex;
			l_0.result = null;
			this.栌(new sg_渆(l_0.Read));
			return l_0.result;
		}

		/// <summary>
		/// 12700 EMUs make one point, so 25400 reads as 2.0.
		/// </summary>
		internal double ReadEmuAsPoints() { return 槹().ReadContentAsInt() * (1.0 / 12700.0); }

		/// <summary>
		/// PositiveInfinity marks a coordinate that was never read; if either one is missing, 栿 is
		/// called. dbx_exempt keeps raw EMU integers, so x="12700" gives 12700 instead of 1.0.
		/// </summary>
		internal void ReadOffset(out double x, out double y, bool dbx_exempt)
		{
			OffsetReader l_0 = new OffsetReader();
			l_0.owner = this;
			l_0.rawValues = dbx_exempt;
			l_0.x = double.PositiveInfinity;
			l_0.y = double.PositiveInfinity;
			this.査(new sg_渆(l_0.Read));
			if ((double.PositiveInfinity == l_0.x) || (double.PositiveInfinity == l_0.y))
				栿();
			x = l_0.x;
			y = l_0.y;
		}

		internal void ReadExtent(out double width, out double height, bool dbx_exempt)
		{
			ExtentReader l_0 = new ExtentReader();
			l_0.owner = this;
			l_0.rawValues = dbx_exempt;
			l_0.width = double.PositiveInfinity;
			l_0.height = double.PositiveInfinity;
			this.査(new sg_渆(l_0.Read));
			if ((double.PositiveInfinity == l_0.width) || (double.PositiveInfinity == l_0.height))
				栿();
			width = l_0.width;
			height = l_0.height;
		}

		/// <summary>
		/// Only "window" and "windowText" are recognized; any other val calls 栿 and falls back to
		/// Window.
		/// </summary>
		internal sg_櫅.aj ReadSystemColor(SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex)
		{
			sg_櫅.aj a;
			switch (槹().GetAttribute("val"))
			{
				case "window": a = new sg_櫅.aj(SpreadsheetGear.SystemColors.Window, schemeIndex); break;
				case "windowText": a = new sg_櫅.aj(SpreadsheetGear.SystemColors.WindowText, schemeIndex); break;
				default: 栿(); a = new sg_櫅.aj(SpreadsheetGear.SystemColors.Window, schemeIndex); break;
			}
			return a;
		}

		/// <summary>
		/// Only l, t, r and b overwrite fields of the fresh sg_瀕, so missing sides keep its
		/// defaults.
		/// </summary>
		internal sg_瀕 ReadInsets()
		{
			InsetsReader l_0 = new InsetsReader();
			l_0.owner = this;
			l_0.insets = new sg_瀕();
			this.査(new sg_渆(l_0.Read));
			return l_0.insets;
		}

		/// <summary>
		/// The val text is passed on undecoded, unlike ReadValAttributeText, and is null when the
		/// attribute is absent.
		/// </summary>
		internal sg_櫅.aj ReadRgbColor(SpreadsheetGear.Themes.ColorSchemeIndex ios_adef)
		{ return new sg_櫅.aj(槹().GetAttribute("val"), ios_adef); }


		internal String ReadValAttributeText()
		{ return DecodeText(槹().GetAttribute("val")); }

		/// <summary>
		/// On a parse failure 栿 is called and whatever the parse left in a is returned.
		/// </summary>
		internal double ReadValAttributeDouble()
		{ double a; if (!package.査(槹().GetAttribute("val"), out a)) 栿(); return a; }

		/// <summary>
		/// Reads the current node's Value, so the reader must already sit on an attribute; matching
		/// is case-sensitive, and any other text calls 栿 and yields false.
		/// </summary>
		bool ParseBoolValue()
		{
			switch (槹().Value)
			{
				case "true": case "1": case "on": return true;
				case "false": case "0": case "off": return false;
				default: 栿(); return false;
			}
		}


		/// <summary>
		/// value starts true, so an element without a val attribute reads as true; other attributes
		/// go to 檒.
		/// </summary>
		bool ReadBoolFromAttributes()
		{
			BoolAttributeReader ol_0 = new BoolAttributeReader();
			ol_0.owner = this;
			ol_0.value = true;
			this.査(new sg_渆(ol_0.Read));
			return ol_0.value;
		}

		/// <summary>
		/// No attributes means the element's presence alone turns the setting on. A single
		/// attribute of any name is parsed as the value, and MoveToElement restores the position
		/// afterward. With more attributes, val is searched for.
		/// </summary>
		internal bool ReadToggle()
		{
			switch (槹().AttributeCount)
			{
				case 0: return true;
				case 1:
					{
						槹().MoveToFirstAttribute();
						bool a = ParseBoolValue();
						槹().MoveToElement();
						return a;
					}
				default: return ReadBoolFromAttributes();
			}
		}

		/// <summary>
		/// Same logic as ReadToggle.
		/// </summary>
		internal bool ReadFlag()
		{
			switch (槹().AttributeCount)
			{
				case 0: return true;
				case 1:
					{
						槹().MoveToFirstAttribute();
						bool a = ParseBoolValue();
						槹().MoveToElement();
						return a;
					}
				default: return ReadBoolFromAttributes();
			}
		}

		/// <summary>
		/// Requires exactly one attribute and requires it to be named val; otherwise 栿 is called.
		/// The reader is moved back to the element either way.
		/// </summary>
		internal double ReadValDouble()
		{
			double a = 0;
			if (槹().AttributeCount != 1 || !槹().MoveToFirstAttribute() || 槹().LocalName != "val"
				|| !package.査(槹().Value, out a)) 栿();
			槹().MoveToElement();
			return a;
		}


		/// <summary>
		/// Same checks as ReadValDouble, with the integer parse of sg_栿.査.
		/// </summary>
		internal int ReadValInt()
		{
			int a = 0;
			if (槹().AttributeCount != 1 || !槹().MoveToFirstAttribute() || 槹().LocalName != "val"
				|| !sg_栿.査(槹().Value, out a)) 栿();
			槹().MoveToElement();
			return a;
		}

		internal SpreadsheetGear.UnderlineStyle ReadUnderline() { return ParseUnderline(槹().GetAttribute("val")); }
		
		/// <summary>
		/// An absent attribute (null) means Single, and unrecognized text gives None, the same as
		/// "none".
		/// </summary>
		internal static SpreadsheetGear.UnderlineStyle ParseUnderline(String text)
		{
			switch (text)
			{
				case null:
				case "single": return SpreadsheetGear.UnderlineStyle.Single;
				case "double": return SpreadsheetGear.UnderlineStyle.Double;
				case "singleAccounting": return SpreadsheetGear.UnderlineStyle.SingleAccounting;
				case "doubleAccounting": return SpreadsheetGear.UnderlineStyle.DoubleAccounting;
				case "none": return SpreadsheetGear.UnderlineStyle.None;
				default: return SpreadsheetGear.UnderlineStyle.None;
			}
		}

		internal String DecodeText(String text) { return sg_皆.栌(text); }


		/// <summary>
		/// An empty element, or 檁 returning false, yields ""; otherwise the value is decoded and 橎
		/// is called.
		/// </summary>
		internal String ReadElementText()
		{
			var s = "";
			XmlReader r = 槹();
			if (!r.IsEmptyElement && 檁())
			{
				s = DecodeText(r.Value);
				橎();
			}
			return s;
		}

		internal void PrepareFormulaText(bool keepWhitespace) { ((sg_栿)this).桡.査(槹(), keepWhitespace); }

		internal void ReadInto( ref sg_皗 target) { target.査(槹(), true); }

		/// <summary>
		/// With no content, target is cleared through 桐(0) rather than left holding older text.
		/// </summary>
		internal void ReadText( ref sg_皆 target)
		{ if (!槹().IsEmptyElement && 檁()) ReadCurrentValue(ref target); else target.桐(0); }

		/// <summary>
		/// Accepts only values from -2.72730423296E+13 to 2.72730423169E+13; anything else, or no
		/// parsable content, calls 栿 and returns 0.
		/// </summary>
		internal double ReadBoundedNumber()
		{
			if (!槹().IsEmptyElement && 機() && package.査(槹().Value, out double b)
				&& b >= -2.72730423296E+13 && b <= 2.72730423169E+13)
				return b;
			栿();
			return 0;
		}

		/// <summary>
		/// 桐(0) runs first so target holds only this node's value.
		/// </summary>
		internal void ReadCurrentValue( ref sg_皆 target)
		{
			target.桐(0);
			target.栮(槹().Value);
		}

		/// <summary>
		/// Trailing characters for which sg_栿.査 is true are dropped by shrinking length, then
		/// leading ones by advancing start. The trailing loop indexes from length alone, so start
		/// must be 0 on entry. With "  ab " and spaces matching, start becomes 2 and length becomes
		/// 2.
		/// </summary>
		internal void TrimWhitespace(String text, ref int start, ref int length)
		{
			while (length != 0 && sg_栿.査(text[length - 1])) length--;
			while (length != 0 && sg_栿.査(text[start])) { start++; length--; }
		}

		/// <summary>
		/// Passes the (possibly trimmed) start and length range to target.査 instead of a substring.
		/// </summary>
		internal void ReadText( ref sg_皆 target, bool keepWhitespace)
		{
			String a = 槹().Value;
			int b = 0, c = a.Length;
			if (!keepWhitespace) TrimWhitespace(a, ref b, ref c);
			target.査(a, b, c);
		}
		internal int MapIndex(int index) { return package.査(index); }
		/// <summary>
		/// Every failure reported in this class ends up in the package's 梶.
		/// </summary>
		internal override void 栿() { package.梶(); }
		internal void ReportRecoverable() { package.棇(); }

		/// <summary>
		/// Angles are stored in 60000ths of a degree, so 5400000 gives 90.0.
		/// </summary>
		internal double ReadAngle()
		{
			if (!package.査((槹().Value), out double a)) 栿();
			return a * (1.0 / 60000.0);
		}

		internal double ReadAngleAttribute(String attributeName)
		{
			String l = 槹()[attributeName]; if (l == null) 栿();
			double a; if (!package.査((l), out a)) 栿();
			return a * (1.0 / 60000.0);
		}

		/// <summary>
		/// The range 0 to 360 is inclusive; an out-of-range value calls 栿 but is still returned.
		/// </summary>
		internal double ReadPositiveAngle()
		{ double a = ReadAngle(); if (a < 0.0 || a > 360.0) 栿(); return a; }

		internal double ReadPositiveAngleAttribute(String attributeName)
		{ double a = ReadAngleAttribute(attributeName); if (a < 0.0 || a > 360.0) 栿(); return a; }

		/// <summary>
		/// Values are stored in thousandths of a percent, so 50000 gives 0.5.
		/// </summary>
		internal float ReadPercentage() { int a = 0; if (!sg_栿.査(槹().Value, out a)) 栿(); return (float)(a * 0.000010); }

		internal float ReadPercentageAttribute(String attributeName)
		{ String l = 槹()[attributeName]; if (l == null) 栿(); int a = 0; if (!sg_栿.査((l), out a)) 栿(); return (float)(a * 0.000010); }

		internal String ReadValueText() { return DecodeText(槹().Value); }

		internal String ReadAttributeText(String attributeName) { return DecodeText(槹().GetAttribute(attributeName)); }

		/// <summary>
		/// Subtracting 1 and casting to uint makes 0 and negative inputs wrap to large values that
		/// fail the check. Accepted inputs 1 to 1048576 map to 0 to 0xFFFFF; input 0 calls 栿 and
		/// returns 0.
		/// </summary>
		internal int ReadZeroBasedIndex()
		{
			uint a = (uint)(欼() - 1);
			if (a <= 0xFFFFFu) return (int)a;
			栿(); return 0;
		}

		/// <summary>
		/// The text is prepared with whitespace trimmed before 桡 parses it into row and column.
		/// </summary>
		internal void ReadCellReference( ref int row, ref int column)
		{
			this.PrepareFormulaText(false); if (!((sg_栿)this).桡.栌( ref row, ref column)) 栿();
		}

		/// <summary>
		/// Parses the current value as an A1 reference relative to row 0, column 0.
		/// </summary>
		internal void ReadReference(out sg_瘱 reference)
		{
			((sg_栿)this).桡.栌(槹().Value); if (!((sg_栿)this).桡.査(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1, false, false)) 栿();
		}

		internal void ReadReference(out sg_瘠 reference)
		{
			((sg_栿)this).桡.栌(槹().Value); if (!((sg_栿)this).桡.査(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1)) 栿();
		}

		/// <summary>
		/// Clears the package, the part and 桡 after the base dispose, so no reader method can be
		/// used afterward.
		/// </summary>
		public override void Dispose() { base.Dispose(); package = null; packagePart = null; ((sg_栿)this).桡 = default; }
		#endregion

		#region Nested types
		/// <summary>
		/// Each call handles one attribute and updates kind, index, rgb or tint; later attributes
		/// overwrite earlier ones, so a theme index and a tint combine.
		/// </summary>
		private sealed class ColorReader
		{
			public void Read()
			{
				String localName = owner.槆();
				switch (localName)
				{
					case "indexed":
						kind = sg_牗.vo.栌;
						index = owner.欼();
						// Indexes 8 to 63 are kept. Indexes 0, 64 and 65 change only when
						// swapSystemColors is set. Any other value becomes 64 or 65 by
						// isBackground and the swap flag: index 3 as background gives 64, or 65
						// when swapped, and index 0 when swapped gives 82.
						switch (index)
						{
							default:
								if (index >= 8 && index <= 63)
									break;
								if (swapSystemColors)
									index = isBackground ? 65 : 64;
								else
									index = isBackground ? 64 : 65;
								break;
							case 0: if (swapSystemColors) index = 82; break;
							case 64: if (swapSystemColors) index = 65; break;
							case 65: if (swapSystemColors) index = 64; break;
						}
						break;
					case "rgb": kind = sg_牗.vo.栝; rgb = owner.殀(); break;
					case "theme":
						{
							kind = sg_牗.vo.栮;
							SpreadsheetGear.Themes.ColorSchemeIndex b = (SpreadsheetGear.Themes.ColorSchemeIndex)owner.欼();
							// sg_櫅.査 may adjust the scheme index by ref before it is stored.
							sg_櫅.査( ref b);
							index = (int)b;
							break;
						}
					// Positive tints are scaled by 32767 and negative ones by 32768, so 1.0 gives
					// 32767 and -1.0 gives -32768; 0.5 gives 16383.5, which Math.Round takes to
					// the even 16384. A zero tint leaves the field unchanged.
					case "tint":
						{
							double a = owner.欫();
							if (a != 0.0)
							{
								if (a > 0.0)
									tint = (int)Math.Round(a * 32767.0);
								else
									tint = (int)Math.Round(a * 32768.0);
							}
						}
						break;
					// "auto" leaves kind as it is.
					case "auto":
						break;

					default:
						owner.檒();
						break;
				}
			}
			public PartXmlReader owner;
			public sg_牗.vo kind;
			public int index;
			public bool swapSystemColors;
			public bool isBackground;
			public String rgb;
			public int tint;
		}

		/// <summary>
		/// Recognizes sysClr and srgbClr through 槗(); any other node goes to 櫖 and result is left
		/// unchanged.
		/// </summary>
		private sealed class ThemeColorReader
		{
			public void Read()
			{
				switch (owner.槗())
				{
					case "sysClr": result = owner.ReadSystemColor(schemeIndex); return;
					case "srgbClr": result = owner.ReadRgbColor(schemeIndex); return;
				}
				owner.櫖();
			}
			public PartXmlReader owner;
			public sg_櫅.aj result;
			public SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex;
		}

		/// <summary>
		/// Converts x and y from EMUs to points unless rawValues is set; other names go to 檒.
		/// </summary>
		private sealed class OffsetReader
		{
			public void Read()
			{
				switch (owner.槆())
				{
					case "x":
						if (rawValues)
						{
							x = owner.槹().ReadContentAsInt();
							break;
						}
						x = owner.ReadEmuAsPoints();
						break;
					case "y":
						if (rawValues)
							y = owner.槹().ReadContentAsInt();
						else
							y = owner.ReadEmuAsPoints();
						break;
					default:
						owner.檒();
						break;
				}
			}
			public PartXmlReader owner;
			public bool rawValues;
			public double x;
			public double y;
		}

		/// <summary>
		/// Same as OffsetReader, for cx and cy.
		/// </summary>
		private sealed class ExtentReader
		{
			public void Read()
			{
				switch (owner.槆())
				{
					case "cx":
						if (rawValues)
						{
							width = owner.槹().ReadContentAsInt();
							break;
						}
						width = owner.ReadEmuAsPoints();
						break;
					case "cy":
						if (rawValues)
							height = owner.槹().ReadContentAsInt();
						else
							height = owner.ReadEmuAsPoints();
						break;
					default:
						owner.檒();
						break;
				}
			}
			public PartXmlReader owner;
			public bool rawValues;
			public double width;
			public double height;
		}

		/// <summary>
		/// Each side is read with ReadPercentage, so 91440 gives 0.9144.
		/// </summary>
		private sealed class InsetsReader
		{
			public void Read()
			{
				switch (owner.槆())
				{
					case "l": insets.bol = owner.ReadPercentage(); break;
					case "t": insets.bom = owner.ReadPercentage(); break;
					case "r": insets.bon = owner.ReadPercentage(); break;
					case "b": insets.boo = owner.ReadPercentage(); break;
					default: owner.檒(); break;
				}
			}
			public PartXmlReader owner;
			public sg_瀕 insets;
		}

		/// <summary>
		/// Parses only val; other names go to 檒 and value keeps its previous setting.
		/// </summary>
		private sealed class BoolAttributeReader
		{
			public void Read()
			{
			switch (owner.槆())
				{
				case "val": value = owner.ParseBoolValue(); return;
				default: break;
				}
			owner.檒();
			}
			public PartXmlReader owner;
			public bool value;
		}
		#endregion

		#region member variables
		/// <summary>
		/// Used for number parsing, index mapping and error reporting; null after Dispose.
		/// </summary>
		sg_殑 package;
		/// <summary>
		/// Null for readers built from text, and after Dispose.
		/// </summary>
		IPackagePart packagePart;
		#endregion
	}
}
