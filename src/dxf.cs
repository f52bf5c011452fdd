/*
 * Holds one differential format made of four optional parts (borders, fill, font and number
 * format) and moves it between XML "dxf" elements, a flag-driven binary record and a list of
 * extension properties. Readers fill the parts lazily through the creating getters, while writers
 * emit only the parts that exist and report something set. The nested list class reads and writes
 * the enclosing "dxfs" collection and creates each entry. Equality and hashing treat a missing
 * part and an empty part alike when hashing, and compare number formats by reference. Copying
 * merges only the non-null parts of the source.
 */
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// Each of the four part fields may stay null until a reader or a creating getter needs it, so code
/// that only inspects a format should use the plain getters, which can return null.
/// </summary>
class sg_쒠 : sg_옡<sg_쒠, sg_쒠.re>, sg_앛<sg_쒠>
//----------------------------------------------------------------------------
{
	#region Private Variables

	sg_쎹 borders;
	sg_쓭 interior;
	sg_쓸 font;
	sg_씃 numberFormat;

	#endregion

	#region GetHashCode

	/// <summary>
	/// Absent parts, and fill, font or borders whose count method returns zero, contribute the
	/// fixed values 7, 13, 17 and 19, so an empty part hashes the same as a missing one.
	/// </summary>
	public override int GetHashCode()
	//------------------------------------------------------------------------
	{
		return sg_앱.븹(
			interior != null && interior.뺲() != 0 ? interior.GetHashCode() : 7,
			font != null && font.뻴() != 0 ? font.GetHashCode() : 13,
			borders != null && borders.뺆() != 0 ? borders.GetHashCode() : 17,
			numberFormat != null ? numberFormat.GetHashCode() : 19);
	}

	#endregion

	#region 숌

	/// <summary>
	/// Drops all four parts before the base reset, so later creating getters build fresh default
	/// parts instead of reusing old ones.
	/// </summary>
	internal override void 숌()
	//------------------------------------------------------------------------
	{
		this.borders = null;
		this.interior = null;
		this.font = null;
		this.numberFormat = null;
		base.숌();
	}

	#endregion

	#region Constructor

	/// <summary>
	/// The owner is the list that creates and stores these formats; see the nested factory method.
	/// </summary>
	internal sg_쒠(re owner)
	//------------------------------------------------------------------------
		: base(owner)
	{
	}

	#endregion

    #region 비
    
    /// <summary>
    /// Reading is callback-driven: the reader calls the child reader once per child element, which
    /// routes font, numFmt, fill and border to the matching part and skips the rest.
    /// </summary>
    internal void 비(sg_셆 reader)
	//------------------------------------------------------------------------
	{
		// 클로저 관련 임시 변수
		var closure = new ChildReader();
		closure.reader = reader;
		closure.owner = this;

		closure.reader.븹(sg_섄.쁔, new SimpleCallback(closure.ReadChild));
		base.비();
	}

	#endregion
	#region 븹
	
	/// <summary>
	/// formatCode wins over numFmtId when both are present; if neither attribute appears, the
	/// current number format is left unchanged.
	/// </summary>
	internal void 븹(sg_셆 reader)
	//------------------------------------------------------------------------
	{
		// 클로저 관련 임시 변수
		var closure = new NumberFormatReader();
		closure.reader = reader;
		closure.formatCode = null;
		// -1 marks an absent numFmtId, so an id of -1 in the file behaves as if it were missing.
		closure.formatId = -1;

		closure.reader.빏(new SimpleCallback(closure.ReadAttribute));

		if (closure.formatCode != null)
		{
			var style = base.뺆();
			style.efb.빚(closure.formatCode);

			// When the parsed code yields zero here, an extra step runs on the same style value
			// before it is registered with the workbook's number format collection.
			if (style.efb.뻿() == 0)
				style.뼕().빰(ref style.efb);
			numberFormat = base.뺑().쀝().븹(style.efb, true);
		}
		else
		{
			if (closure.formatId != -1)
				numberFormat = base.뺑().쀝().빚(closure.formatId);
		}
	}

	#endregion
	#region 븹

	/// <summary>
	/// Children are written in the fixed order font, numFmt, fill, border, and each is skipped when
	/// null or empty.
	/// </summary>
	internal void 븹(XmlPartWriter writer, string name)
	//------------------------------------------------------------------------
	{
		writer.WriteStartElement(name, "dxf");

		if (font != null && font.뻴() != 0)
			font.븹(writer, false, font.뺑());
		if (numberFormat != null)
			numberFormat.븹(writer);
		if (interior != null && interior.뺲() != 0)
			interior.븹(writer, interior.빻(), true);
		if (borders != null && borders.뺆() != 0)
			borders.븹(writer);
		writer.WriteEndElement();
	}

	#endregion

	#region 빚

	/// <summary>
	/// Reads the binary block, whose leading flag word decides which optional blocks follow: font
	/// (0x04000000), borders (0x10000000) and fill (0x20000000), read in that order.
	/// </summary>
	internal void 빚(sg_쎂 record)
	//------------------------------------------------------------------------
	{
		var flags = ((sg_썷)record).빥();

		record.뺜(2);

		if ((flags & 0x04000000) != 0)
		{
			record.뺜(64);
			((sg_썷)record).뺆();
			var styleFlags = ((sg_썷)record).뺆();
			// Bit 2 of the style word gives italic and bit 0x80 gives strikeout; a weight of 700
			// or more counts as bold, so 400 reads as not bold.
			var italic = 0 != (styleFlags & 2);
			var strikeout = 0 != (styleFlags & 0x80);
			var bold = ((sg_썷)record).뺑() >= 700;
			((sg_썷)record).빰();
			var underline = (UnderlineStyle)(((sg_썷)record).뺆() & 3);
			var colorIndex = ((sg_썷)record).뺆();
			record.뺜(4);
			var modifiedFlags = ((sg_썷)record).뺆();
			// In the modified-flags word a cleared bit means the value is present: a clear 0x2
			// applies bold and italic, and a clear 0x80 applies strikeout.
			var hasStyle = 0 == (modifiedFlags & 0x2);
			var hasStrikeout = 0 == (modifiedFlags & 0x80);
			record.뺜(4);
			// Underline is applied only when this field is zero; the value itself comes from the
			// low two bits read earlier.
			var hasUnderline = ((sg_썷)record).뺆() == 0;
			record.뺜(16);
			((sg_썷)record).빰();

			var fontFormat = 뺑();

			if (hasStyle)
			{
				fontFormat.뼶(bold);
				fontFormat.뼫(italic);

				fontFormat.뺆(true);
				fontFormat.빻(true);
			}

			if (hasStrikeout)
			{
				fontFormat.뼊(strikeout);
				fontFormat.빏(true);
			}

			if (hasUnderline)
			{
				fontFormat.비(underline);
				fontFormat.비(true);
			}

			if (colorIndex != -1)
			{
				// Indexes outside 8..63 collapse to 64, so 5 or 70 both become 64, while -1 leaves
				// the color untouched.
				if (colorIndex < 8 || colorIndex > 63)
					colorIndex = 64;
				fontFormat.븹(sg_쑴.빏(colorIndex));
				fontFormat.빰(true);
			}
		}

		if ((flags & 0x10000000) != 0)
		{
			var lineStyles = ((sg_썷)record).빰();
			var lineColors = ((sg_썷)record).뺆();
			record.뺜(2);

			var borderFormat = 빻();
			// Each border edge is present when its flag bit (0x0400, 0x0800, 0x1000, 0x2000) is
			// clear, the reverse of the block bits above.
			if((flags & 0x0400) == 0)
			{
				// The helper slices packed fields: edge 1 takes styles bits 4..7 and colors bits
				// 7..13, so a colors value of 0x500 gives color 10.
				borderFormat[0] = 븹(lineColors, 0, lineStyles, 0);
				borderFormat.빏(true);
			}
			if((flags & 0x0800) == 0)
			{
				borderFormat[1] = 븹(lineColors, 7, lineStyles, 4);
				borderFormat.븹(true);
			}
			if((flags & 0x1000) == 0)
			{
				borderFormat[2] = 븹(lineColors, 16, lineStyles, 8);
				borderFormat.빚(true);
			}
			if((flags & 0x2000) == 0)
			{
				borderFormat[3] = 븹(lineColors, 23, lineStyles, 12);
				borderFormat.비(true);
			}
		}

		// As with borders, pattern, background and foreground are each applied only when their
		// bits 0x00010000, 0x00040000 and 0x00020000 are clear.
		if ((flags & 0x20000000) != 0)
		{
			var patternBits = ((sg_썷)record).빰();
			var colorBits = ((sg_썷)record).뺑();

			var fillFormat = 뺆();
			if ((flags & 0x00010000) == 0)
			{
				// The pattern occupies six bits starting at bit 10; a value of 0x0400 yields
				// pattern 1.
				fillFormat.빚((Pattern)((patternBits >> 10) & 0x3F));
				fillFormat.빏(true);
			}
			if ((flags & 0x00040000) == 0)
			{
				// For colorBits 0x0A0C the background is (0x0A00 >> 7) = 20 and the foreground
				// below is 0x0C = 12; out-of-range values become 65 and 64 respectively.
				var backColor = (colorBits & 0x3F80) >> 7;
				if (backColor > 63)
					backColor = 65;
				fillFormat.빚(sg_쑴.빏(backColor));
				fillFormat.비(true);
			}
			if ((flags & 0x00020000) == 0)
			{
				var foreColor = colorBits & 0x7F;
				if (foreColor > 63)
					foreColor = 64;
				fillFormat.빏(sg_쑴.빏(foreColor));
				fillFormat.븹(true);
			}
		}
	}

	/// <summary>
	/// Extracts one border edge from packed words: a four-bit style at styleShift and a seven-bit
	/// color at colorShift, with colors outside 8..63 forced to 64.
	/// </summary>
	static sg_쎮 븹(int colors, int colorShift, int styles, int styleShift)
	//------------------------------------------------------------------------
	{
		var color = ((colors >> colorShift) & 0x7f);
		if (color < 8 || color >= 64)
			color = 64;
		return new sg_쎮((sg_쎣)((styles >> styleShift) & 0xF), sg_쑴.빏(color));
	}

	#endregion
	#region 븹
	
	/// <summary>
	/// Writes the same binary layout the reading method consumes and builds a fresh extension
	/// object that each present part adds its extended data to; the caller must write that object
	/// afterwards.
	/// </summary>
	internal void 븹(sg_쎂 record, ref sg_졝.xf.xg extension)
	//------------------------------------------------------------------------
	{
		var workbook = record.뻴();
		// Starts with every presence bit set, then ORs in block bits and clears edge and fill bits
		// for values that exist.
		var flags = 0x803FFFFFu;

		var fontFormat = 빏();
		var hasFont = (null != fontFormat) && (0 != fontFormat.뻴());
		extension = new sg_졝.xf.xg(null, 0);
		if (hasFont)
		{
			flags |= 0x04000000;
			fontFormat.븹(extension);
		}

		var fillFormat = 빚();
		var hasFill = null != fillFormat && 0 != fillFormat.뺲();
		var isGradient = false;
		if (hasFill)
		{
			flags |= 0x20000000;
			bool hasPattern, hasBackColor, hasForeColor;
			var pattern = fillFormat.뻓();
			// Gradient fills have no binary form, so all three fill bits are cleared and a solid
			// pattern with a single background color is written below, leaving the details to the
			// extension.
			if ((Pattern.LinearGradient == pattern) ||
				(Pattern.RectangularGradient == pattern))
			{
				const bool DO = true;
				hasForeColor = DO;
				hasBackColor = DO;
				hasPattern = DO;
				isGradient = DO;
			}
			else
			{
				hasPattern = fillFormat.빰();
				hasBackColor = fillFormat.빚();
				hasForeColor = fillFormat.빏();
			}
			if (hasPattern) flags &= ~(uint)0x00010000;
			if (hasBackColor) flags &= ~(uint)0x00040000;
			if (hasForeColor) flags &= ~(uint)0x00020000;

			fillFormat.븹(extension);
		}

		var borderFormat = 빰();
		var hasBorders = borderFormat != null && borderFormat.뺆() != 0;
		if (hasBorders)
		{
			flags |= 0x10000000;
			if (borderFormat.빰()) flags &= ~(uint)0x00000400;
			if (borderFormat.빏()) flags &= ~(uint)0x00000800;
			if (borderFormat.빻()) flags &= ~(uint)0x00001000;
			if (borderFormat.빚()) flags &= ~(uint)0x00002000;
			borderFormat.븹(extension);
		}

		// If nothing was added or cleared, the whole flag word is written as zero.
		if (flags == 0x803FFFFF)
			flags = 0;

		((sg_썷)record).븹(flags);

		((sg_썷)record).빏(2);

		if (hasFont)
		{
			((sg_썷)record).빏(64);

			record.빰(fontFormat.뺽() ? fontFormat.뿼() : -1);
			
			var value = 0;
			if (fontFormat.뿱()) value |= 2;	
			if (fontFormat.뾯()) value |= 0x80;
			record.빰(value);
			
			// Weight is 700 or 400 when set and -1 otherwise, which the reader's 700 threshold
			// turns back into bold or not.
			record.빻(fontFormat.뻩() ? (fontFormat.쀝() ? 700 : 400) : -1);
			
			((sg_썷)record).빚(0xffff);
			
			if (fontFormat.뺜())
				value = (int)fontFormat.뾎();
			else
				value = 0xff;
			record.빰(value);

			var colorIndex = -1;
			if (fontFormat.뻈())
			{
				colorIndex = fontFormat.뿐().븹(workbook, true);
				// Color indexes outside 8..63 are written as 0x7FFF; -1 means no color.
				if (colorIndex < 8 || colorIndex > 63)
					colorIndex = 0x7FFF;
			}
			record.빰(colorIndex);

			((sg_썷)record).빏(4);

			// Clearing the low two bits also clears 0x2, which the reading method takes as style
			// present; clearing 0x80 marks strikeout present.
			var modifiedFlags = 0xffffffff;
			if (fontFormat.뻞())
				modifiedFlags &= 0xfffffffc;
			if (fontFormat.뺜())
				modifiedFlags &= 0xfffffffb;
			if (fontFormat.뺧())
				modifiedFlags &= 0xffffff7f;
			((sg_썷)record).븹(modifiedFlags);

			record.빰(1);
			record.빰(fontFormat.뺜() ? 0 : 1);
			record.빰(fontFormat.뻞() ? 0 : 1);
			record.빰(1);

			((sg_썷)record).빏(8);

			record.빻(1);
		}
		if (hasBorders)
		{
			var lineStyles = 0;
			var lineColors = 0;
			븹(borderFormat, ref lineStyles, 0, ref lineColors, 0, 0, borderFormat.빰());
			븹(borderFormat, ref lineStyles, 4, ref lineColors, 7, 1, borderFormat.빏());
			븹(borderFormat, ref lineStyles, 8, ref lineColors, 16, 2, borderFormat.빻());
			븹(borderFormat, ref lineStyles, 12, ref lineColors, 23, 3, borderFormat.빚());
			((sg_썷)record).빚(lineStyles);
			record.빰(lineColors);
			((sg_썷)record).빏(2);
		}
		if (hasFill)
		{
			var pattern = fillFormat.뻓();
			var foreColor = 64;
			var backColor = 65;
			// The defaults 64 and 65 match what the reader substitutes for out-of-range colors.
			if (isGradient)
			{
				pattern = Pattern.Solid;
				backColor = fillFormat.뻞().븹();
			}
			else
			{
				// A background or foreground color replaces its default only when the resolved
				// index passes the check in the called helper.
				if (fillFormat.빚()) 
				{ 
					var color = fillFormat.뻈().븹(workbook, false);
					if (sg_윈.빚(color))
						backColor = color;
				}
				if(fillFormat.빏()) 
				{ 
					var color = fillFormat.뺽().븹(workbook, true);
					if (sg_윈.빚(color))
						foreColor = color;
				}
			}
			((sg_썷)record).빚(fillFormat.빰() ? ((int)pattern << 10) : 0);
			((sg_썷)record).빚(foreColor | ((backColor) << 7));
		}
	}

	/// <summary>
	/// Packs one edge into the shared style and color words, and does nothing for an edge that is
	/// not set; both words start at zero in the caller.
	/// </summary>
	private void 븹(sg_쎹 borderFormat, ref int lineStyles, int styleShift, ref int lineColors, int colorShift, int index, bool isSet)
	{
		if (isSet)
		{
			var border = borderFormat[index];
			lineStyles |= ((int)border.뺑()) << styleShift;
			var color = border.뺆().븹(((sg_옡<sg_쎹, sg_쎹.ql>)borderFormat).뺑(), true);
			lineColors |= (color << colorShift);
		}
	}

	/// <summary>
	/// The extension block is read only when the record still has data after the base block.
	/// </summary>
	internal void 빏(sg_쎂 record)
	//------------------------------------------------------------------------
	{
		빚(record);
		if (0 < record.뽁())
			비(record);
		base.비();
	}

	/// <summary>
	/// The three leading values are read and discarded; only the count is used.
	/// </summary>
	internal void 비(sg_쎂 record)
	//------------------------------------------------------------------------
	{
		((sg_썷)record).빰();
		((sg_썷)record).빰();
		((sg_썷)record).빰();
		var count = ((sg_썷)record).빰();
		븹(record, count);
	}

	/// <summary>
	/// Returns the local font, creating it from the current font on first use, so properties from
	/// one extension block accumulate in a single object.
	/// </summary>
	internal sg_쓸 븹(ref sg_쓸 fontFormat)
	//------------------------------------------------------------------------
	{
		if (fontFormat == null)
			fontFormat = base.뺑().쀨().빥(font);
		return fontFormat;
	}

	internal sg_쓭 븹(ref sg_쓭 fillFormat)
	//------------------------------------------------------------------------
	{
		if (fillFormat == null)
			fillFormat = base.뺑().뾎().빥(interior);
		return fillFormat;
	}

	/// <summary>
	/// Reads one border edge from the record into the shared border object, creating it first if
	/// needed, and stores the updated edge back by index.
	/// </summary>
	internal void 븹(sg_쎂 record, ref sg_쎹 borderFormat, BordersIndex index)
	//------------------------------------------------------------------------
	{
		if (borderFormat == null)
			borderFormat = 빻();

		var border = borderFormat[index];
		border.비(record.빥());
		borderFormat[index] = border;
	}

	/// <summary>
	/// Collects changes into local parts and assigns them to the fields only at the end, so parts
	/// the block never touches keep their previous values.
	/// </summary>
	internal void 븹(sg_쎂 record, int count)
	//------------------------------------------------------------------------
	{
		sg_쓸 fontFormat = null;
		sg_쓭 fillFormat = null;
		sg_쎹 borderFormat = null;

		for (var i = 0; i < count; i++)
		{
			// Each entry starts with a property code followed by a value that is read and ignored.
			var property = (sg_졝.xe)((sg_썷)record).빰();

			((sg_썷)record).빰();

			switch (property)
			{
				case sg_졝.xe.븹:
					븹(ref fillFormat).빚(record.빰());
					fillFormat.비(true);
					break;
				case sg_졝.xe.비:
					븹(ref fillFormat).빏(record.빰());
					fillFormat.븹(true);
					break;
				case sg_졝.xe.빏:
					븹(ref fillFormat);
					fillFormat.빏(record.빥());
					fillFormat.븹(true);
					break;
				case sg_졝.xe.빚:
					븹(ref fillFormat);
					fillFormat.빚(record.빥());
					fillFormat.비(true);
					break;
				case sg_졝.xe.뺧:
					븹(ref fontFormat).븹(record.빥());
					fontFormat.빰(true);
					break;
				case sg_졝.xe.뺲:
					븹(ref fontFormat).비((ThemeFont)((sg_썷)record).뺲());
					fontFormat.빰(true);
					break;
				case sg_졝.xe.빰:
					븹(record, ref borderFormat, BordersIndex.EdgeTop);
					borderFormat.빚(true);
					break;
				case sg_졝.xe.빻:
					븹(record, ref borderFormat, BordersIndex.EdgeBottom);
					borderFormat.비(true);
					break;
				case sg_졝.xe.뺆:
					븹(record, ref borderFormat, BordersIndex.EdgeLeft);
					borderFormat.빏(true);
					break;
				case sg_졝.xe.뺑:
					븹(record, ref borderFormat, BordersIndex.EdgeRight);
					borderFormat.븹(true);
					break;
				// A diagonal entry goes to DiagonalDown or DiagonalUp, whichever the border object
				// reports first.
				case sg_졝.xe.뺜:
					if (borderFormat == null)
						borderFormat = base.뺑().뾙().빥(borders);
					if (borderFormat.뻈())
						븹(record, ref borderFormat, BordersIndex.DiagonalDown);
					else if (borderFormat.뺽())
						븹(record, ref borderFormat, BordersIndex.DiagonalUp);
					break;
				// Every property code not listed above is handed to the fill's extension part.
				default:
					븹(ref fillFormat).뺑();
					fillFormat.뻞().비(record);
					break;
			}
		}

		if (fontFormat != null) font = fontFormat;
		if (fillFormat != null) interior = fillFormat;
		if (borderFormat != null) borders = borderFormat;
	}

	/// <summary>
	/// Writes the binary block and then the extension object it filled.
	/// </summary>
	internal void 븹(sg_쎂 record)
	//------------------------------------------------------------------------
	{
		sg_졝.xf.xg extension = null;
		븹(record, ref extension);

		extension.븹(record);
	}

	#endregion
	#region 뺜

	internal void 뺜()
	//------------------------------------------------------------------------
	{
		base.비();
	}

	#endregion

	#region 뺑

	/// <summary>
	/// Creates a default font on first use; unlike the plain getter, this never returns null.
	/// </summary>
	internal sg_쓸 뺑()
	//------------------------------------------------------------------------
	{
		if (font == null)
			font = new sg_쓸(base.뺜().빰().쀨(), sg_쓸.sr.뾃);
		return font;
	}

	#endregion
	#region 뺆

	internal sg_쓭 뺆()
	//------------------------------------------------------------------------
	{
		if (interior == null)
			interior = new sg_쓭(base.뺜().빰().뾎(), sg_쓭.sh.빥);
		return interior;
	}

	#endregion
	#region 빻

	/// <summary>
	/// Creates default borders on first use; the reading and extension methods call it to get a
	/// border object they can fill.
	/// </summary>
	internal sg_쎹 빻()
	//------------------------------------------------------------------------
	{
		if (borders == null)
			borders = new sg_쎹(base.뺜().빰().뾙(), (sg_쎹.qn)0x400);
		return borders;
	}

	#endregion

	#region 썷

	/// <summary>
	/// Parts must first pass the static comparers, then be equal when both sides have them; number
	/// formats must be the same instance.
	/// </summary>
	public bool 썷(sg_쒠 other)
	//------------------------------------------------------------------------
	{
		if (!sg_쓭.븹(interior, other.interior) ||
			!sg_쓸.븹(font, other.font) ||
			!sg_쎹.븹(borders, other.borders))
			return false;

		if ( borders != null && other.borders != null && !borders.비(other.borders) ) return false;
		if ( interior != null && other.interior != null && !interior.븹(other.interior) ) return false;
		if ( font != null && other.font != null && !font.비(other.font) ) return false;

		if (!ReferenceEquals(numberFormat, other.numberFormat))
			return false;

		return true;
	}

	#endregion

	#region sg_앛

	internal override sg_쒠 쇶() { return this; }

	/// <summary>
	/// Only non-null source parts are merged, into parts created on demand.
	/// </summary>
	internal override void 숗(sg_쒠 source)
	//------------------------------------------------------------------------
	{
		if (source.borders != null) 빻().숗(source.borders);
		if (source.interior != null) 뺆().숗(source.interior);
		if (source.font != null) 뺑().숗(source.font);
		// The source's number format is shared directly when both formats belong to the same
		// collection; otherwise it is registered again in this collection.
		if (source.numberFormat != null) this.numberFormat = ReferenceEquals(base.뺑(), ((sg_옡<sg_쒠, sg_쒠.re>)source).뺑()) ? source.numberFormat : base.뺑().쀝().븹(source.numberFormat);
		base.비();
	}

	#endregion

	#region 빰
	
	/// <summary>
	/// Plain getters return the fields as they are, possibly null, without creating anything.
	/// </summary>
	internal sg_쎹 빰()
	//------------------------------------------------------------------------
	{
		return borders;
	}

	#endregion
	#region 빚
	
	internal sg_쓭 빚()
	//------------------------------------------------------------------------
	{
		return interior;
	}

	#endregion
	#region 빏
	
	internal sg_쓸 빏()
	//------------------------------------------------------------------------
	{
		return font;
	}

	#endregion

    #region 비

    internal sg_씃 비() {
        return numberFormat;
    }

    #endregion
    #region 븹
    
    internal void 븹(sg_씃 format)
	//------------------------------------------------------------------------
	{
		numberFormat = format;
	}

	#endregion

	#region re

	/// <summary>
	/// List owner for these formats; it reads the "count" attribute and each "dxf" child, and
	/// writes them back as a "dxfs" element.
	/// </summary>
	internal class re : sg_옡<sg_쒠, sg_쒠.re>.nj
	//------------------------------------------------------------------------
	{
		internal re(sg_쌵 workbook)
			: base(workbook, 0)
		{
		}

		#region 븹
		
		internal void 븹(sg_셆 reader)
		//------------------------------------------------------------------------
		{
			// 클로저 관련 임시 변수
			var closure = new DxfListReader();
			closure.reader = reader;
			closure.owner = this;

			closure.reader.빏(new SimpleCallback(closure.ReadAttribute));
			closure.reader.븹(new SimpleCallback(closure.ReadElement));
		}

		#endregion
		#region 븹

		internal void 븹(XmlPartWriter writer, List<sg_쒠> formats)
		//------------------------------------------------------------------------
		{
			var count = formats.Count;

			// An empty list writes nothing, not even an empty "dxfs" element.
			if (count != 0)
			{
				writer.WriteStartElement("dxfs");
				writer.WriteIntAttribute("count", count);

				for (var i = 0; i < count; i++)
					formats[i].븹(writer, null);

				writer.WriteEndElement();
			}
		}

		#endregion

		#region 숭

		/// <summary>
		/// Factory used by the list; every new format is owned by this list.
		/// </summary>
		internal override sg_쒠 숭()
		//------------------------------------------------------------------------
		{
			return new sg_쒠(this);
		}

		#endregion

	    private sealed class DxfListReader {
	        public sg_셆 reader;
	        public sg_쒠.re owner;
	        public DxfListReader() { }
	        internal void ReadAttribute() {
	            if (this.reader.CurrentLocalName() == "count")
	                this.owner.빥(((XmlPartReader)this.reader).ReadInt());
	            else
	                ((XmlPartReader)this.reader).CheckAttribute();
	        }
	        internal void ReadElement() {
	            if (this.reader.LocalName() == "dxf") {
	                var format = this.owner.븹();
	                format.비(this.reader);
	                // The returned instance, which may differ from the one just read, is what gets
	                // added to the reader's collection.
	                format = this.owner.빏(format);
	                this.reader.뼶().bfk.뺲.비(format);
	            }
	            else
	                ((XmlPartReader)this.reader).SkipIgnorable();
	        }
	    }
	}

	#endregion

    /// <summary>
    /// Per-element callback state for the format's XML reader; alignment, protection and extLst are
    /// skipped, not stored.
    /// </summary>
    private sealed class ChildReader {
        public sg_셆 reader;
        public sg_쒠 owner;
        public ChildReader() { }
        internal void ReadChild() {
            switch (this.reader.LocalName()) {
                case "font":
                    // 폰트객체 생성
                    this.owner.뺑().븹(this.reader, false);
                    break;
                case "numFmt":
                    // 숫자형식객체 생성
                    this.owner.븹(this.reader);
                    break;
                case "fill":
                    // 채우기객체 생성
                    this.owner.뺆().븹(this.reader, true);
                    break;
                case "alignment":
                    ((XmlPartReader)this.reader).SkipElement();
                    break;
                case "border":
                    // 테두리객체 생성
                    this.owner.빻().븹(this.reader);
                    break;
                case "protection":
                    ((XmlPartReader)this.reader).SkipElement();
                    break;
                case "extLst":
                    ((XmlPartReader)this.reader).SkipElement();
                    break;
                default:
                    ((XmlPartReader)this.reader).SkipIgnorable();
                    break;
            }
        }
    }

    /// <summary>
    /// Callback state for numFmt attributes; formatId starts at -1 from the caller so an absent id
    /// can be detected.
    /// </summary>
    private sealed class NumberFormatReader {
        public sg_셆 reader;
        public string formatCode;
        public int formatId;
        public NumberFormatReader() { }
        internal void ReadAttribute() {
            switch (this.reader.CurrentLocalName()) {
                case "formatCode":
                    this.formatCode = this.reader.비();
                    break;
                case "numFmtId":
                    this.formatId = ((XmlPartReader)this.reader).ReadInt();
                    break;
                default:
                    ((XmlPartReader)this.reader).CheckAttribute();
                    break;
            }
        }
    }
}
