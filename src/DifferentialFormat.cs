/*
 * Holds a differential format: an optional font, fill, border and number format, each applying
 * only the properties marked as set, kept as shared items in a pool built per workbook. The nested
 * collection reads the dxfs list from spreadsheet XML by filling a spare item, interning it and
 * adding the result to the package's style list; it also writes a list back out. Each item reads
 * and writes its parts as XML and as a binary record whose leading flag word says which blocks
 * follow, plus an optional block of extra color and gradient attributes. Parts that are null or
 * have no set flags are ignored by hashing, IsSet and both writers.
 */
using System.Collections.Generic;

internal class DifferentialFormat : SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>, IBaseEquatable<DifferentialFormat> {
	/// <summary>
	/// Pool of DifferentialFormat items for one workbook; CreateItem supplies new items, and the
	/// reading code below uses the inherited TakeSpare, Intern and CheckGrowSize.
	/// </summary>
	internal class DifferentialFormatCollection : SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>.Pool {
		internal DifferentialFormatCollection(Workbook workbook)
			: base(workbook, 0)
		{
		}

		/// <summary>
		/// Reads a dxfs element: the count attribute only pre-sizes the pool, and every dxf child
		/// adds one list entry in document order.
		/// </summary>
		internal void ReadXml(StyleElementReader reader)
		{
			reader.ForEachAttribute(new SimpleCallback(() =>
			{
				if (reader.CurrentLocalName() == "count")
				{
					this.CheckGrowSize(((XmlPartReader)reader).ReadInt());
					return;
				}
				((XmlPartReader)reader).CheckAttribute();
			}));
			reader.ReadChildren(new SimpleCallback(() =>
			{
				if (reader.LocalName() == "dxf")
				{
					// The item must be fully read before Intern, since interning works on its
					// contents; Intern's result replaces the read item, so the list receives
					// whatever pooled instance Intern returns.
					DifferentialFormat format = this.TakeSpare();
					format.ReadXml(reader);
					format = this.Intern(format);
					reader.GetPackage().StyleTables.DifferentialFormatList.AddAndReference(format);
					return;
				}
				((XmlPartReader)reader).SkipIgnorable();
			}));
		}

		/// <summary>
		/// Writes formats in list order, so each entry's output position matches its list position;
		/// an empty list produces no dxfs element at all.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer, List<DifferentialFormat> formats)
		{
			int num = formats.Count;
			if (num != 0)
			{
				writer.WriteStartElement("dxfs");
				writer.WriteIntAttribute("count", num);
				for (int index = 0; index < num; ++index)
					formats[index].WriteXml(writer, (string)null);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Overrides Pool.CreateObject to return a new DXF.
		/// </summary>
		/// <returns>A new DXF.</returns>
		internal override DifferentialFormat CreateItem()
		{
			return new DifferentialFormat(this);
		}
	}

	/// <summary>
	/// WriteBiff starts the flag word from this value, sets a section bit per part present and
	/// clears an unchanged bit per value set, and writes 0 if the result still equals it.
	/// </summary>
	private const uint DefaultFlags = 2151677951;
	private const uint DefaultFlagsMask = 3720191;
	/// <summary>
	/// Section bits in the leading flag word: when FontFlag, BorderFlag or PatternFlag is set, that
	/// block follows, always in font, border, pattern order.
	/// </summary>
	private const uint FontFlag = 67108864;
	private const uint BorderFlag = 268435456;
	/// <summary>
	/// Unchanged bits: when one is set, ReadBiff leaves that border side or fill value alone, and
	/// WriteBiff clears it for each value the format sets.
	/// </summary>
	private const uint LeftBorderUnchangedFlag = 1024;
	private const uint RightBorderUnchangedFlag = 2048;
	private const uint TopBorderUnchangedFlag = 4096;
	private const uint BottomBorderUnchangedFlag = 8192;
	private const uint PatternFlag = 536870912;
	private const uint PatternStyleUnchangedFlag = 65536;
	private const uint ForeColorUnchangedFlag = 131072;
	private const uint BackColorUnchangedFlag = 262144;

	/// <summary>
	/// A null part, or a font, fill or border whose flags are zero, counts as absent in hashing,
	/// IsSet and writing.
	/// </summary>
	private CellBorderSet border;
	private Fill fill;
	private FontRecord font;
	private NumberFormat numberFormat;

	/// <summary>
	/// Gets the hash code for the DifferentialFormat.
	/// </summary>
	/// <returns>The hash code.</returns>
	public override int GetHashCode()
	{
		// Absent or flag-less parts contribute the fixed constants 7, 13, 17 and 19 instead of
		// their own hashes, so a null fill and an empty fill hash alike; the number format hash is
		// used whenever it is non-null.
		return HashHelper.Combine(this.fill != null && this.fill.AppliedFlags() != 0 ? this.fill.GetHashCode() : 7, this.font != null && this.font.GetExplicitFlags() != 0 ? this.font.GetHashCode() : 13, this.border != null && this.border.GetFlags() != 0 ? this.border.GetHashCode() : 17, this.numberFormat != null ? this.numberFormat.GetHashCode() : 19);
	}

	/// <summary>
	/// Clean up.
	/// </summary>
	internal override void Reset()
	{
		// Drops all parts before the base reset so a reused item starts with no parts.
		this.border = (CellBorderSet)null;
		this.fill = (Fill)null;
		this.font = (FontRecord)null;
		this.numberFormat = (NumberFormat)null;
		base.Reset();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="collection">The parent pool.</param>
	internal DifferentialFormat(DifferentialFormat.DifferentialFormatCollection collection)
		: base(collection)
	{
	}

	/// <summary>
	/// Returns true if something is set.
	/// </summary>
	internal bool IsSet()
	{
		// Returns true once any part carries set flags or a number format is present; a format
		// holding only empty parts reports false.
		if ((this.font == null || this.font.GetExplicitFlags() == 0) && (this.fill == null || this.fill.AppliedFlags() == 0))
		{
			if (this.border == null || this.border.GetFlags() == 0)
				return this.numberFormat != null;
		}
		return true;
	}

	/// <summary>
	/// Reads our DifferentialFormatting.
	/// </summary>
	/// <param name="reader">The document stream.</param>
	internal void ReadXml(StyleElementReader reader)
	{
		// Alignment, protection and extension children are skipped and not stored, so they are
		// dropped on a round trip; font, fill and border are read into parts created on demand.
		reader.ReadElement(OpenXmlPackage.MainNamespace, new SimpleCallback(() =>
		{
			switch (reader.LocalName())
			{
				case "font":
					this.GetOrCreateFont().ReadXml(reader, false);
					break;
				case "numFmt":
					this.ReadNumberFormat(reader);
					break;
				case "fill":
					this.GetOrCreateFill().Read(reader, true);
					break;
				case "alignment":
					reader.SkipElement();
					break;
				case "border":
					this.GetOrCreateBorder().Read(reader);
					break;
				case "protection":
					reader.SkipElement();
					break;
				case "extLst":
					reader.SkipElement();
					break;
				default:
					((XmlPartReader)reader).SkipIgnorable();
					break;
			}
		}));
		base.MarkModified();
	}

	/// <summary>
	/// Reads our NumberFormat.
	/// </summary>
	/// <param name="reader">The document stream.</param>
	internal void ReadNumberFormat(StyleElementReader reader)
	{
		// id stays -1 when numFmtId is missing, which the branch below treats as no numeric id.
		int id = -1;
		string res = null;
		reader.ForEachAttribute(new SimpleCallback(() =>
		{
			switch (reader.CurrentLocalName())
			{
				case "formatCode":
					res = reader.GetValue();
					break;
				case "numFmtId":
					id = ((XmlPartReader)reader).ReadInt();
					break;
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
			}
		}));
		// formatCode wins over numFmtId; when neither attribute appears, the current number format
		// is left unchanged.
		if (res != null)
		{
			꼖 buffer = base.GetWorkbookSet();
			// The text passes through the workbook set's shared formulaBuffer; an empty formatCode
			// leaves zero characters there and is replaced by the locale's general format before
			// being added.
			buffer.formulaBuffer.SetTextIfNotNull(res);
			if (buffer.formulaBuffer.CharCount() == 0)
				buffer.GetLocale().AppendGeneralFormat(ref buffer.formulaBuffer);
			this.numberFormat = base.GetWorkbook().Ớ().AddFormat(buffer.formulaBuffer, true);
		}
		else
		{
			if (id == -1)
				return;
			// With only numFmtId present, the format is looked up by id in the workbook's format
			// table.
			this.numberFormat = base.GetWorkbook().Ớ().GetOrDefault(id);
		}
	}

	/// <summary>
	/// Writes out the DifferentialFormat.
	/// </summary>
	/// <param name="writer">The document stream.</param>
	/// <param name="elementName">The element name or null for "dxf".</param>
	internal void WriteXml(XmlPartWriter writer, string elementName)
	{
		// Children are written as font, numFmt, fill, border; absent or flag-less parts are
		// omitted, so a format with nothing set writes an empty element.
		writer.WriteStartElement(elementName, "dxf");
		if (this.font != null && this.font.GetExplicitFlags() != 0)
			this.font.WriteXml(writer, false, this.font.GetFlags());
		if (this.numberFormat != null)
			this.numberFormat.WriteXml(writer);
		if (this.fill != null && this.fill.AppliedFlags() != 0)
			this.fill.Write(writer, this.fill.GetFlags(), true);
		if (this.border != null && this.border.GetFlags() != 0)
			this.border.WriteSetSides(writer);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads our data.
	/// </summary>
	/// <param name="reader">The document stream.</param>
	internal void ReadBiff(BiffRecordStream reader)
	{
		// The leading 32-bit flag word selects which of the font, border and pattern blocks
		// follow, and each block is consumed in full so the next one starts at the right position.
		uint num = ((BiffStreamBase)reader).ReadUInt32();
		reader.Skip(2);
		if ((num & FontFlag) != 0)
		{
			// Font block layout mirrors WriteBiff: 64 skipped bytes, size (ignored here), style
			// bits, weight, a 16-bit field, underline, color, then the words that decide which
			// values apply.
			reader.Skip(64);
			((BiffStreamBase)reader).ReadInt32();
			int num1 = ((BiffStreamBase)reader).ReadInt32();
			// Style bit 2 gives italic and bit 128 strikethrough; a weight of 700 or more counts
			// as bold, so 400 or -1 reads as not bold.
			bool flag2 = (num1 & 2) != 0;
			bool flag3 = (num1 & 128) != 0;
			bool flag4 = ((BiffStreamBase)reader).ReadInt16() >= 700;
			((BiffStreamBase)reader).ReadUInt16();
			SpreadsheetGear.UnderlineStyle underline = (SpreadsheetGear.UnderlineStyle)(((BiffStreamBase)reader).ReadInt32() & 3);
			int elem = ((BiffStreamBase)reader).ReadInt32();
			reader.Skip(4);
			int num2 = ((BiffStreamBase)reader).ReadInt32();
			// These tests are inverted: a clear bit means the value is set, matching WriteBiff,
			// which clears bits 1 and 2 for bold or italic and bit 128 for strikethrough.
			bool flag5 = (num2 & 2) == 0;
			bool flag6 = (num2 & 128) == 0;
			reader.Skip(4);
			// Underline applies only when this word is 0; WriteBiff writes 0 there exactly when
			// underline is set.
			bool flag7 = ((BiffStreamBase)reader).ReadInt32() == 0;
			reader.Skip(16);
			((BiffStreamBase)reader).ReadUInt16();
			FontRecord font = this.GetOrCreateFont();
			if (flag5)
			{
				font.SetBold(flag4);
				font.SetItalic(flag2);
				font.SetBoldSet(true);
				font.SetItalicSet(true);
			}
			if (flag6)
			{
				font.SetStrikethrough(flag3);
				font.SetStrikethroughSet(true);
			}
			if (flag7)
			{
				font.SetUnderline(underline);
				font.SetUnderlineSet(true);
			}
			// -1 means no color; indexes outside 8..63 become 64, so 5 becomes 64 while 10 stays
			// 10, and the 32767 WriteBiff writes for out-of-range colors also lands on 64.
			if (elem != -1)
			{
				if (elem < 8 || elem > 63)
					elem = 64;
				font.SetColor(ColorSpec.FromPaletteIndex(elem));
				font.SetColorSet(true);
			}
		}
		if ((num & BorderFlag) != 0)
		{
			// Border block: a 16-bit word with a 4-bit style per side at shifts 0, 4, 8 and 12,
			// and a 32-bit word with a 7-bit color per side at shifts 0, 7, 16 and 23, for left,
			// right, top and bottom.
			int num1 = ((BiffStreamBase)reader).ReadUInt16();
			int val = ((BiffStreamBase)reader).ReadInt32();
			reader.Skip(2);
			CellBorderSet border = this.GetOrCreateBorder();
			// Only sides whose unchanged bit is clear are stored and marked present.
			if ((num & LeftBorderUnchangedFlag) == 0)
			{
				border[0] = CreateBorder(val, 0, num1, 0);
				border.SetHasLeft(true);
			}
			if ((num & RightBorderUnchangedFlag) == 0)
			{
				border[1] = CreateBorder(val, 7, num1, 4);
				border.SetHasRight(true);
			}
			if ((num & TopBorderUnchangedFlag) == 0)
			{
				border[2] = CreateBorder(val, 16, num1, 8);
				border.SetHasTop(true);
			}
			if ((num & BottomBorderUnchangedFlag) == 0)
			{
				border[3] = CreateBorder(val, 23, num1, 12);
				border.SetHasBottom(true);
			}
		}
		if ((num & PatternFlag) == 0)
			return;
		// Pattern block: the style sits in bits 10 to 15 of the first word; the second word holds
		// the pattern color in bits 0 to 6 and the fill color in bits 7 to 13, so 4104 gives fill
		// color 32 and pattern color 8.
		int id = ((BiffStreamBase)reader).ReadUInt16();
		int flags = ((BiffStreamBase)reader).ReadInt16();
		Fill fill = this.GetOrCreateFill();
		if ((num & PatternStyleUnchangedFlag) == 0)
		{
			fill.SetPattern((SpreadsheetGear.Pattern)(id >> 10 & 63));
			fill.SetPatternSet(true);
		}
		if ((num & BackColorUnchangedFlag) == 0)
		{
			int elem = (flags & 16256) >> 7;
			// Fill color above 63 becomes 65 and pattern color above 63 becomes 64, the same
			// defaults WriteBiff writes when no palette color applies.
			if (elem > 63)
				elem = 65;
			fill.SetColor(ColorSpec.FromPaletteIndex(elem));
			fill.SetColorSet(true);
		}
		if ((num & ForeColorUnchangedFlag) != 0)
			return;
		int elem1 = flags & 127;
		if (elem1 > 63)
			elem1 = 64;
		fill.SetPatternColor(ColorSpec.FromPaletteIndex(elem1));
		fill.SetPatternColorSet(true);
	}

	/// <summary>
	/// Extracts one side from the packed words: 7 color bits at colorShift and 4 style bits at
	/// styleShift; colors 2560 with colorShift 7 gives (2560 &gt;&gt; 7) &amp; 127 = 20, kept,
	/// while a result below 8 or of 64 and up becomes 64.
	/// </summary>
	private static BorderLine CreateBorder(int colors, int colorShift, int styles, int styleShift)
	{
		int color = colors >> colorShift & 127;
		if (color < 8 || color >= 64)
			color = 64;
		return new BorderLine((BorderLineStyle)(styles >> styleShift & 15), ColorSpec.FromPaletteIndex(color));
	}

	/// <summary>
	/// Writes out our data.
	/// </summary>
	/// <param name="writer">The document stream.</param>
	/// <param name="group">Receives the attribute group.</param>
	internal void WriteBiff(BiffRecordStream writer, ref CellFormat.CellFormatAttribute.AttributeGroup group)
	{
		Workbook book = writer.Workbook;
		// Builds the flag word and attribute group, then writes blocks only for parts with set
		// flags, in the font, border, pattern order ReadBiff expects.
		uint flags = DefaultFlags;
		FontRecord font = this.GetFont();
		bool flag1 = font != null && font.GetExplicitFlags() != 0;
		// The group collects font, fill and border attributes; the single-argument WriteBiff
		// writes it after this record.
		group = new CellFormat.CellFormatAttribute.AttributeGroup(null, 0);
		if (flag1)
		{
			flags |= FontFlag;
			font.CollectAttributes(group);
		}
		Fill fill = this.GetFill();
		bool flag2 = fill != null && fill.AppliedFlags() != 0;
		bool flag3 = false;
		if (flag2)
		{
			flags |= PatternFlag;
			bool flag5;
			bool flag6;
			bool flag7;
			// Gradients count as setting all three fill values and are later written as a solid
			// pattern in the gradient's nearest color index.
			switch (fill.GetPattern())
			{
				case SpreadsheetGear.Pattern.LinearGradient:
				case SpreadsheetGear.Pattern.RectangularGradient:
					bool flag8 = true;
					flag7 = flag8;
					flag6 = flag8;
					flag5 = flag8;
					flag3 = flag8;
					break;
				default:
					flag5 = fill.IsPatternSet();
					flag6 = fill.IsColorSet();
					flag7 = fill.IsPatternColorSet();
					break;
			}
			// Each mask clears one unchanged bit: PatternStyleUnchangedFlag,
			// BackColorUnchangedFlag for the fill color and ForeColorUnchangedFlag for the pattern
			// color, matching how ReadBiff maps them.
			if (flag5)
				flags &= 4294901759U;
			if (flag6)
				flags &= 4294705151U;
			if (flag7)
				flags &= 4294836223U;
			fill.AddAttributes(group);
		}
		CellBorderSet border = this.GetBorder();
		bool flag4 = border != null && border.GetFlags() != 0;
		if (flag4)
		{
			flags |= BorderFlag;
			// Clears the left, right, top and bottom unchanged bits for each side the border set
			// has.
			if (border.HasLeft())
				flags &= 4294966271U;
			if (border.HasRight())
				flags &= 4294965247U;
			if (border.HasTop())
				flags &= 4294963199U;
			if (border.HasBottom())
				flags &= 4294959103U;
			border.AddColorsTo(group);
		}
		// A word still equal to DefaultFlags means no part was added and is written as 0.
		if (flags == DefaultFlags)
			flags = 0;
		((BiffStreamBase)writer).WriteUInt32(flags);
		((BiffStreamBase)writer).WriteZeros(2);
		if (flag1)
		{
			((BiffStreamBase)writer).WriteZeros(64);
			// Unset values use sentinels: size -1, weight -1, underline 255, color -1; a set color
			// outside 8..63 is written as 32767.
			writer.WriteInt32(font.IsSizeSet() ? font.GetSize() : -1);
			int style = 0;
			if (font.IsItalic())
				style = 2;
			if (font.IsStrikethrough())
				style |= 128;
			writer.WriteInt32(style);
			writer.WriteInt16(font.IsBoldSet() ? (font.IsBold() ? 700 : 400) : -1);
			((BiffStreamBase)writer).WriteUInt16(65535);
			writer.WriteInt32(font.IsUnderlineSet() ? (int)font.GetUnderline() : byte.MaxValue);
			int color = -1;
			if (font.IsColorSet())
			{
				color = font.GetColor().GetFilePaletteIndex(book, true);
				if (color < 8 || color > 63)
					color = 32767;
			}
			writer.WriteInt32(color);
			((BiffStreamBase)writer).WriteZeros(4);
			// Starts at all ones and clears bits 1 and 2 for bold or italic, 4 for underline and
			// 128 for strikethrough; ReadBiff reads a clear bit as set.
			uint num = uint.MaxValue;
			if (font.IsBoldOrItalicSet())
				num &= 4294967292U;
			if (font.IsUnderlineSet())
				num &= 4294967291U;
			if (font.IsStrikethroughSet())
				num &= 4294967167U;
			((BiffStreamBase)writer).WriteUInt32(num);
			// The next words hold 0 when underline or bold/italic is set; ReadBiff checks the
			// underline word, which follows the first 1.
			writer.WriteInt32(1);
			writer.WriteInt32(!font.IsUnderlineSet() ? 1 : 0);
			writer.WriteInt32(!font.IsBoldOrItalicSet() ? 1 : 0);
			writer.WriteInt32(1);
			((BiffStreamBase)writer).WriteZeros(8);
			writer.WriteInt16(1);
		}
		if (flag4)
		{
			// Packs the sides with the same shifts CreateBorder reads; sides that are not set
			// leave their bits zero.
			int value1 = 0;
			int value2 = 0;
			this.PackBorder(border, ref value1, 0, ref value2, 0, 0, border.HasLeft());
			this.PackBorder(border, ref value1, 4, ref value2, 7, 1, border.HasRight());
			this.PackBorder(border, ref value1, 8, ref value2, 16, 2, border.HasTop());
			this.PackBorder(border, ref value1, 12, ref value2, 23, 3, border.HasBottom());
			((BiffStreamBase)writer).WriteUInt16(value1);
			writer.WriteInt32(value2);
			((BiffStreamBase)writer).WriteZeros(2);
		}
		if (!flag2)
			return;
		SpreadsheetGear.Pattern pattern = fill.GetPattern();
		// Defaults 65 for the fill color and 64 for the pattern color stay when a color is unset
		// or not a palette or automatic index.
		int num1 = 65;
		int num2 = 64;
		if (flag3)
		{
			pattern = SpreadsheetGear.Pattern.Solid;
			num1 = fill.Gradient().GetNearestColorIndex();
		}
		else
		{
			if (fill.IsColorSet())
			{
				int color = fill.GetColor().GetFilePaletteIndex(book, false);
				if (SpreadsheetGear.ColorIndexConverter.IsPaletteOrAutomatic(color))
					num1 = color;
			}
			if (fill.IsPatternColorSet())
			{
				int color = fill.GetPatternColor().GetFilePaletteIndex(book, true);
				if (SpreadsheetGear.ColorIndexConverter.IsPaletteOrAutomatic(color))
					num2 = color;
			}
		}
		((BiffStreamBase)writer).WriteUInt16(fill.IsPatternSet() ? (int)pattern << 10 : 0);
		((BiffStreamBase)writer).WriteUInt16(num2 | num1 << 7);
	}

	/// <summary>
	/// Does nothing for a side that is not set; otherwise ORs the line style and its palette color
	/// index into the two packed words, with no range clamp on the color.
	/// </summary>
	private void PackBorder(CellBorderSet borders, ref int styles, int styleShift, ref int colors, int colorShift, int index, bool isSet)
	{
		if (!isSet)
			return;
		BorderLine obj = borders[index];
		styles |= (int)obj.Style << styleShift;
		int num = obj.LineColor.GetFilePaletteIndex(((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).GetWorkbook(), true);
		colors |= num << colorShift;
	}

	/// <summary>
	/// Reads the fixed record and, when bytes remain in the record, the trailing attribute block,
	/// then marks the item modified.
	/// </summary>
	internal void 삾(BiffRecordStream reader)
	{
		this.ReadBiff(reader);
		if (reader.RemainingLength() > 0)
			this.ReadAttributeBlock(reader);
		base.MarkModified();
	}

	/// <summary>
	/// Skips three 16-bit header words and reads the attribute count.
	/// </summary>
	internal void ReadAttributeBlock(BiffRecordStream reader)
	{
		((BiffStreamBase)reader).ReadUInt16();
		((BiffStreamBase)reader).ReadUInt16();
		((BiffStreamBase)reader).ReadUInt16();
		int count = ((BiffStreamBase)reader).ReadUInt16();
		this.ReadAttributes(reader, count);
	}

	/// <summary>
	/// Creates the working copy from the current font on first use and returns the same copy
	/// afterwards, so several attributes accumulate in one copy.
	/// </summary>
	internal FontRecord EnsureFontCopy(ref FontRecord target)
	{
		if (target == null)
			target = base.GetWorkbook().ᾏ().CreateCopy(this.font);
		return target;
	}

	internal Fill EnsureFillCopy(ref Fill target)
	{
		if (target == null)
			target = base.GetWorkbook().GetFills().CreateCopy(this.fill);
		return target;
	}

	/// <summary>
	/// When target is null it takes this format's own border set, created if absent, rather than a
	/// copy; the line at index is fetched, given the read color and stored back.
	/// </summary>
	internal void ReadBorderColor(BiffRecordStream reader, ref CellBorderSet target, SpreadsheetGear.BordersIndex index)
	{
		if (target == null)
			target = this.GetOrCreateBorder();
		BorderLine line = target[index];
		line.LineColor = reader.ReadFullColor();
		target[index] = line;
	}

	/// <summary>
	/// Font and fill changes go to working copies that replace the fields only after the loop, so
	/// an exception part way through leaves those two fields as they were.
	/// </summary>
	internal void ReadAttributes(BiffRecordStream reader, int count)
	{
		FontRecord font = null;
		Fill fill = null;
		CellBorderSet border = null;
		for (int index = 0; index < count; ++index)
		{
			// Each entry starts with a 16-bit kind, of which only the low byte is used, and a
			// 16-bit field that is skipped.
			CellFormat.AttributeKind kind = (CellFormat.AttributeKind)(byte)((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			switch (kind)
			{
				// Legacy kinds read an RGB color and the others a full color;
				// LegacyForegroundColor and BackgroundColor set the fill color, while
				// LegacyBackgroundColor and ForegroundColor set the pattern color.
				case CellFormat.AttributeKind.LegacyForegroundColor:
					this.EnsureFillCopy(ref fill).SetColor(reader.ReadRgbColor());
					fill.SetColorSet(true);
					break;
				case CellFormat.AttributeKind.LegacyBackgroundColor:
					this.EnsureFillCopy(ref fill).SetPatternColor(reader.ReadRgbColor());
					fill.SetPatternColorSet(true);
					break;
				case CellFormat.AttributeKind.ForegroundColor:
					this.EnsureFillCopy(ref fill);
					fill.SetPatternColor(reader.ReadFullColor());
					fill.SetPatternColorSet(true);
					break;
				case CellFormat.AttributeKind.BackgroundColor:
					this.EnsureFillCopy(ref fill);
					fill.SetColor(reader.ReadFullColor());
					fill.SetColorSet(true);
					break;
				case CellFormat.AttributeKind.TextColor:
					this.EnsureFontCopy(ref font).SetColor(reader.ReadFullColor());
					font.SetColorSet(true);
					break;
				case CellFormat.AttributeKind.FontScheme:
					this.EnsureFontCopy(ref font).SetThemeFont((SpreadsheetGear.Themes.ThemeFont)(int)((BiffStreamBase)reader).ReadByte());
					font.SetColorSet(true);
					break;
				case CellFormat.AttributeKind.TopBorderColor:
					this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.EdgeTop);
					border.SetHasTop(true);
					break;
				case CellFormat.AttributeKind.BottomBorderColor:
					this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.EdgeBottom);
					border.SetHasBottom(true);
					break;
				case CellFormat.AttributeKind.LeftBorderColor:
					this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.EdgeLeft);
					border.SetHasLeft(true);
					break;
				case CellFormat.AttributeKind.RightBorderColor:
					this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.EdgeRight);
					border.SetHasRight(true);
					break;
				case CellFormat.AttributeKind.DiagonalBorderColor:
					if (border == null)
						border = base.GetWorkbook().GetBorders().CreateCopy(this.border);
					// The diagonal color goes to the down diagonal when that is set, otherwise to
					// the up diagonal.
					if (border.IsDiagonalDown())
						this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.DiagonalDown);
					else if (border.IsDiagonalUp())
						this.ReadBorderColor(reader, ref border, SpreadsheetGear.BordersIndex.DiagonalUp);
					break;
				// Any kind not listed above is read as gradient data into the fill copy.
				default:
					this.EnsureFillCopy(ref fill).InitializeGradient();
					fill.Gradient().ReadBinary(reader);
					break;
			}
		}
		if (font != null)
			this.font = font;
		if (fill != null)
			this.fill = fill;
		if (border != null)
			this.border = border;
	}

	/// <summary>
	/// Writes the fixed record, then the attribute group that call filled.
	/// </summary>
	internal void WriteBiff(BiffRecordStream writer)
	{
		CellFormat.CellFormatAttribute.AttributeGroup group = null;
		this.WriteBiff(writer, ref group);
		group.WriteInline(writer);
	}

	/// <summary>
	/// Marks the item modified without changing its contents.
	/// </summary>
	internal void 쓼()
	{
		base.MarkModified();
	}

	/// <summary>
	/// Gets the Font, creating if necessary.
	/// </summary>
	/// <returns>The same font or a newly created font.</returns>
	internal FontRecord GetOrCreateFont()
	{
		// Creates an empty differential font only on first request; later calls return the same
		// instance, as the fill and border getters below do.
		if (this.font == null)
			this.font = new FontRecord(base.GetPool().GetWorkbook().ᾏ(), FontRecord.FontFlags.Differential);
		return this.font;
	}

	/// <summary>
	/// Gets the Fill, creating if necessary.
	/// </summary>
	/// <returns>The same Fill or a newly created Fill.</returns>
	internal Fill GetOrCreateFill()
	{
		if (this.fill == null)
			this.fill = new Fill(base.GetPool().GetWorkbook().GetFills(), Fill.FillFlags.Empty);
		return this.fill;
	}

	/// <summary>
	/// Gets the FormatBorder, creating if necessary.
	/// </summary>
	/// <returns>The FormatBorder.</returns>
	internal CellBorderSet GetOrCreateBorder()
	{
		if (this.border == null)
			this.border = new CellBorderSet(base.GetPool().GetWorkbook().GetBorders(), (CellBorderSet.BorderFlags)1024);
		return this.border;
	}

	/// <summary>
	/// Equality method.
	/// </summary>
	/// <param name="other">The DXF we are comparing to.</param>
	/// <returns>True if they are the same, false if not.</returns>
	public bool BaseEquals(DifferentialFormat other)
	{
		// Parts are first compared by their set flags, and contents only when both sides hold that
		// part; number formats must be the very same instance.
		if (!Fill.HaveSameAppliedFlags(this.fill, other.fill) || !FontRecord.HaveSameExplicitFlags(this.font, other.font) || !CellBorderSet.SideFlagsEqual(this.border, other.border) || this.border != null && other.border != null && !this.border.IsSameAs(other.border) || this.fill != null && other.fill != null && !this.fill.IsEqual(other.fill) || this.font != null && other.font != null && !this.font.IsEquivalent(other.font))
			return false;
		return (object)this.numberFormat == (object)other.numberFormat;
	}

	/// <summary>
	/// Returns this DXF.
	/// </summary>
	internal override DifferentialFormat GetSelf()
	{
		return this;
	}

	/// <summary>
	/// Copy our data from another DIF.
	/// </summary>
	/// <param name="source">The DXF to copy from.</param>
	internal override void CopyFrom(DifferentialFormat source)
	{
		// Null source parts leave this item's matching parts as they are rather than clearing
		// them.
		if (source.border != null)
			this.GetOrCreateBorder().CopyFrom(source.border);
		if (source.fill != null)
			this.GetOrCreateFill().CopyFrom(source.fill);
		if (source.font != null)
			this.GetOrCreateFont().CopyFrom(source.font);
		if (source.numberFormat != null)
		{
			// Within one workbook the number format instance is shared; from another workbook it
			// is interned into this workbook's format table.
			if ((object)base.GetWorkbook() == (object)((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)source).GetWorkbook())
				this.numberFormat = source.numberFormat;
			else
				this.numberFormat = base.GetWorkbook().Ớ().Intern(source.numberFormat);
		}
		base.MarkModified();
	}

	/// <summary>
	/// Gets the FormatBorder for this DXF, or null if there isn't one.
	/// </summary>
	internal CellBorderSet GetBorder()
	{
		return this.border;
	}

	/// <summary>
	/// Gets the Fill for this DXF, or null if there isn't one.
	/// </summary>
	internal Fill GetFill()
	{
		return this.fill;
	}

	/// <summary>
	/// Gets the Font for this DXF, or null if there isn't one.
	/// </summary>
	internal FontRecord GetFont()
	{
		return this.font;
	}

	/// <summary>
	/// Gets the NumberFormat for this DXF, or null if there isn't one.
	/// </summary>
	internal NumberFormat GetNumberFormat()
	{
		return this.numberFormat;
	}

	/// <summary>
	/// Sets the NumberFormat for this DXF.
	/// </summary>
	/// <param name="numberFormat">The NumberFormat, or null to remove it.</param>
	internal void SetNumberFormat(NumberFormat numberFormat)
	{
		// Assigns directly without marking the item modified.
		this.numberFormat = numberFormat;
	}
}
