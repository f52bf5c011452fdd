/*
 * Holds one cell or style format: alignment, protection and apply bits packed into a flags word
 * plus small byte fields, and references to an interned font, number format, border set and fill,
 * with each cell format pointing at a parent style format. Formats live in CellFormatCollection
 * pools, one for cell formats and one for style formats, and are interned by value, so equality
 * and hashing compare parts by reference and a style format equals only itself. Font, borders,
 * fill and parent are reference counted only while the format itself is referenced:
 * OnFirstReference takes the references, OnLastRelease drops them, and the setters swap references
 * only when the count is non-zero. The same state is read from and written to both the binary
 * record form, with oversized values and colors carried in extension attribute groups, and the XML
 * xf element. Changing or editing a parent style goes through InheritFromCellStyle, which copies
 * each category that neither the format nor its parent applies.
 */
#pragma warning disable 1591

internal class CellFormat : SharedItem<CellFormat, CellFormat.CellFormatCollection>, IBaseEquatable<CellFormat>
{
	/// <summary>
	/// Packed booleans and apply bits from CellFlags; the protection bits (ProtectionMask) and the
	/// alignment booleans (AlignmentMask) are masked out as groups by InheritFromCellStyle,
	/// WriteAlignment and WriteProtection.
	/// </summary>
	private CellFlags flags;
	/// <summary>
	/// ReadRecord fills the two alignment bytes from 3-bit fields (0 to 7), and WriteRecord shifts
	/// them back into the same positions.
	/// </summary>
	private byte horizontalAlignment;
	private byte verticalAlignment;
	/// <summary>
	/// Encoded rotation: 0 to 90 are stored as is, a negative angle as 90 minus it (-45 becomes
	/// 135), and other bytes such as 255 pass through; TextRotation() decodes it.
	/// </summary>
	private byte textRotation;
	/// <summary>
	/// Only values up to MaxIndent fit the binary record; WriteRecord sends larger ones out as an
	/// Indent extension attribute.
	/// </summary>
	private byte indent;
	private byte readingOrder;

	/// <summary>
	/// Largest indent the 4-bit field of the binary options word can hold; ReadRecord reads it with
	/// options &amp; 15.
	/// </summary>
	internal const int MaxIndent = 15;
	/// <summary>
	/// Number of fixed leading record slots WriteRecords fills first; slot 15 holds the default
	/// cell format, and the collection's ReadRecord treats the record read at that position the
	/// same way.
	/// </summary>
	internal const int SlotCount = 16;
	private const SpreadsheetGear.HAlign DefaultHorizontalAlignment = SpreadsheetGear.HAlign.General;
	private const SpreadsheetGear.VAlign DefaultVerticalAlignment = SpreadsheetGear.VAlign.Bottom;
	private const int DefaultIndent = 0;
	/// <summary>
	/// A new format starts locked with every other flag clear, which is why WriteProtection omits
	/// the element when the protection bits equal Locked alone.
	/// </summary>
	private const CellFlags DefaultFlags = CellFlags.Locked;
	private const int DefaultTextRotation = 0;
	private const int DefaultReadingOrder = 0;

	/// <summary>
	/// Font, borders and fill are counted through SharedItem while this format is referenced;
	/// numberFormat is only stored and never counted here.
	/// </summary>
	private FontRecord font;
	private NumberFormat numberFormat;
	private CellBorderSet borders;
	private Fill fill;
	/// <summary>
	/// Parent style format of a cell format; Read and Initialize leave it null on a style format.
	/// </summary>
	private CellFormat cellStyleXf;
	/// <summary>
	/// Style record linked to a style format; a cell format reaches its style through the parent,
	/// as ParentCellStyle does.
	/// </summary>
	private CellStyleRecord cellStyle;
	/// <summary>
	/// Caller data that takes no part in equality or hashing.
	/// </summary>
	private object tag;

	/// <summary>
	/// A cell format hashes the same fields BaseEquals compares, parts by their base or identity
	/// hash, so value-equal formats collide and the pool can merge them; a style format uses its
	/// base hash, in line with BaseEquals treating it as equal only to itself.
	/// </summary>
	public override int GetHashCode()
	{
		if (!IsCellStyleXf())
			return HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(HashHelper.Combine(font.GetBaseHashCode(), numberFormat.GetIdentityHash(), borders.GetBaseHashCode(), fill.GetBaseHashCode()), (int)flags, (int)horizontalAlignment, (int)verticalAlignment), (int)readingOrder, (int)indent, cellStyleXf.GetBaseHashCode()), (int)textRotation);
		return GetBaseHashCode();
	}

	/// <summary>
	/// True when the border set has any line or the fill has a pattern, whatever the apply flags
	/// say.
	/// </summary>
	internal bool HasBorderOrFillOverride()
	{
		return borders.HasAnyLine() || fill.HasPattern();
	}

	/// <summary>
	/// Parts are compared by reference, which relies on fonts, borders, fills and number formats
	/// being interned before they are stored; tag and cellStyle take no part.
	/// </summary>
	bool IBaseEquatable<CellFormat>.BaseEquals(CellFormat other)
	{
		if (!IsCellStyleXf())
			return (object)font == (object)other.font &&
				(object)numberFormat == (object)other.numberFormat &&
				(object)borders == (object)other.borders &&
				(object)fill == (object)other.fill &&
				flags == other.flags &&
				horizontalAlignment == other.horizontalAlignment &&
				verticalAlignment == other.verticalAlignment &&
				readingOrder == other.readingOrder &&
				textRotation == other.textRotation &&
				indent == other.indent &&
				(object)cellStyleXf == (object)other.cellStyleXf;
		return (object)this == (object)other;
	}

	/// <summary>
	/// Created through CellFormatCollection.CreateItem with its pool as owner; the part fields stay
	/// null until Initialize, Read, ReadRecord or CopyFrom fills them.
	/// </summary>
	internal CellFormat(CellFormatCollection owner) : base(owner) { }

	internal bool JustifyLastLine()
	{
		return (flags & CellFlags.JustifyLastLine) != 0;
	}

	internal void SetJustifyLastLine(bool value)
	{
		if (value)
			flags |= CellFlags.JustifyLastLine;
		else
			flags &= ~CellFlags.JustifyLastLine;
	}

	internal FontRecord Font()
	{
		return font;
	}

	/// <summary>
	/// While this format is referenced, the new font gains a reference before the old one is
	/// released, so setting the same font again never drops its count to zero in between; an
	/// unreferenced format stores it uncounted and OnFirstReference adds the reference later.
	/// </summary>
	internal void SetFont(FontRecord value)
	{
		if (base.GetRefCount() != 0u)
		{
			if (value != null)
				((SharedItem<FontRecord, FontRecord.FontTable>)value).AddReference();
			if (font != null)
				((SharedItem<FontRecord, FontRecord.FontTable>)font).Release();
		}
		font = value;
	}

	internal NumberFormat NumberFormat()
	{
		return numberFormat;
	}

	internal void SetNumberFormat(NumberFormat value)
	{
		numberFormat = value;
	}

	internal bool Hidden()
	{
		return (flags & CellFlags.Hidden) != 0;
	}

	internal void SetHidden(bool value)
	{
		if (value)
			flags |= CellFlags.Hidden;
		else
			flags &= ~CellFlags.Hidden;
	}

	internal bool IsCellStyleXf()
	{
		return (flags & CellFlags.IsCellStyleXf) != 0;
	}

	internal void SetIsCellStyleXf(bool value)
	{
		if (value)
			flags |= CellFlags.IsCellStyleXf;
		else
			flags &= ~CellFlags.IsCellStyleXf;
	}

	internal bool QuotePrefix()
	{
		return (flags & CellFlags.QuotePrefix) != 0;
	}

	internal void SetQuotePrefix(bool value)
	{
		if (value)
			flags |= CellFlags.QuotePrefix;
		else
			flags &= ~CellFlags.QuotePrefix;
	}

	internal bool Locked()
	{
		return (flags & CellFlags.Locked) != 0;
	}

	internal void SetLocked(bool value)
	{
		if (value)
			flags |= CellFlags.Locked;
		else
			flags &= ~CellFlags.Locked;
	}

	internal SpreadsheetGear.HAlign HorizontalAlignment()
	{
		return (SpreadsheetGear.HAlign)horizontalAlignment;
	}

	internal void SetHorizontalAlignment(SpreadsheetGear.HAlign value)
	{
		horizontalAlignment = (byte)value;
	}

	internal int Indent()
	{
		return indent;
	}

	internal void SetIndent(int value)
	{
		indent = (byte)value;
	}

	internal CellBorderSet Borders()
	{
		return borders;
	}

	/// <summary>
	/// Same counting rule as SetFont: add the new set, then release the old, and only while this
	/// format is referenced.
	/// </summary>
	internal void SetBorders(CellBorderSet value)
	{
		if (base.GetRefCount() != 0u)
		{
			if (value != null)
				((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)value).AddReference();
			if (borders != null)
				((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).Release();
		}
		borders = value;
	}

	internal Fill Fill()
	{
		return fill;
	}

	/// <summary>
	/// Same counting rule as SetFont, applied to the fill.
	/// </summary>
	internal void SetFill(Fill value)
	{
		if (base.GetRefCount() != 0u)
		{
			if (value != null)
				((SharedItem<Fill, Fill.FillCollection>)value).AddReference();
			if (fill != null)
				((SharedItem<Fill, Fill.FillCollection>)fill).Release();
		}
		fill = value;
	}

	/// <summary>
	/// Decodes the stored byte: 0 to 90 come back as is, 91 to 180 map to 90 minus the value (135
	/// gives -45), and anything above 180 returns 255.
	/// </summary>
	internal int TextRotation()
	{
		int rotation = textRotation;
		if (rotation <= 90)
			return rotation;
		if (rotation <= 180)
			return 90 - rotation;
		return 255;
	}

	/// <summary>
	/// Inverse of TextRotation for -90 to 90: 30 stores 30 and -45 stores 90 + 45 = 135; 255 is
	/// non-negative and is stored unchanged.
	/// </summary>
	internal void SetTextRotation(int value)
	{
		if (value >= 0)
			textRotation = (byte)value;
		else
			textRotation = (byte)(90 - value);
	}

	/// <summary>
	/// Reads and writes the same QuotePrefix bit as QuotePrefix() and SetQuotePrefix, so the two
	/// pairs are interchangeable.
	/// </summary>
	internal bool HasPrefix()
	{
		return (flags & CellFlags.QuotePrefix) != 0;
	}

	internal void SetHasPrefix(bool value)
	{
		if (value)
			flags |= CellFlags.QuotePrefix;
		else
			flags &= ~CellFlags.QuotePrefix;
	}

	/// <summary>
	/// The binary record carries reading order in two bits (0 to 3); the XML readingOrder attribute
	/// is cast to a byte.
	/// </summary>
	internal int ReadingOrder()
	{
		return readingOrder;
	}

	internal void SetReadingOrder(int value)
	{
		readingOrder = (byte)value;
	}

	internal bool ShrinkToFit()
	{
		return (flags & CellFlags.ShrinkToFit) != 0;
	}

	internal void SetShrinkToFit(bool value)
	{
		if (value)
			flags |= CellFlags.ShrinkToFit;
		else
			flags &= ~CellFlags.ShrinkToFit;
	}

	internal override CellFormat GetSelf()
	{
		return this;
	}

	/// <summary>
	/// An Apply bit means the format sets that category itself; the UsesStyle accessors further
	/// down read and write the same bits inverted.
	/// </summary>
	internal bool ApplyNumberFormat()
	{
		return (flags & CellFlags.ApplyNumberFormat) != 0;
	}

	internal void SetApplyNumberFormat(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyNumberFormat;
		else
			flags &= ~CellFlags.ApplyNumberFormat;
	}

	internal bool ApplyFont()
	{
		return (flags & CellFlags.ApplyFont) != 0;
	}

	internal void SetApplyFont(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyFont;
		else
			flags &= ~CellFlags.ApplyFont;
	}

	internal bool ApplyAlignment()
	{
		return (flags & CellFlags.ApplyAlignment) != 0;
	}

	internal void SetApplyAlignment(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyAlignment;
		else
			flags &= ~CellFlags.ApplyAlignment;
	}

	internal bool ApplyBorder()
	{
		return (flags & CellFlags.ApplyBorder) != 0;
	}

	internal void SetApplyBorder(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyBorder;
		else
			flags &= ~CellFlags.ApplyBorder;
	}

	internal bool ApplyFill()
	{
		return (flags & CellFlags.ApplyFill) != 0;
	}

	internal void SetApplyFill(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyFill;
		else
			flags &= ~CellFlags.ApplyFill;
	}

	internal bool ApplyProtection()
	{
		return (flags & CellFlags.ApplyProtection) != 0;
	}

	internal void SetApplyProtection(bool value)
	{
		if (value)
			flags |= CellFlags.ApplyProtection;
		else
			flags &= ~CellFlags.ApplyProtection;
	}

	/// <summary>
	/// True when the ApplyNumberFormat bit is clear; setting it to true clears the bit.
	/// </summary>
	internal bool UsesStyleNumberFormat()
	{
		return (flags & CellFlags.ApplyNumberFormat) == 0;
	}

	internal void SetUsesStyleNumberFormat(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyNumberFormat;
		else
			flags &= ~CellFlags.ApplyNumberFormat;
	}

	internal bool UsesStyleFont()
	{
		return (flags & CellFlags.ApplyFont) == 0;
	}

	internal void SetUsesStyleFont(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyFont;
		else
			flags &= ~CellFlags.ApplyFont;
	}

	internal bool UsesStyleAlignment()
	{
		return (flags & CellFlags.ApplyAlignment) == 0;
	}

	internal void SetUsesStyleAlignment(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyAlignment;
		else
			flags &= ~CellFlags.ApplyAlignment;
	}

	internal bool UsesStyleBorder()
	{
		return (flags & CellFlags.ApplyBorder) == 0;
	}

	internal void SetUsesStyleBorder(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyBorder;
		else
			flags &= ~CellFlags.ApplyBorder;
	}

	internal bool UsesStyleFill()
	{
		return (flags & CellFlags.ApplyFill) == 0;
	}

	internal void SetUsesStyleFill(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyFill;
		else
			flags &= ~CellFlags.ApplyFill;
	}

	internal bool UsesStyleProtection()
	{
		return (flags & CellFlags.ApplyProtection) == 0;
	}

	internal void SetUsesStyleProtection(bool value)
	{
		if (!value)
			flags |= CellFlags.ApplyProtection;
		else
			flags &= ~CellFlags.ApplyProtection;
	}

	internal object Tag()
	{
		return tag;
	}

	internal void SetTag(object value)
	{
		tag = value;
	}

	internal SpreadsheetGear.VAlign VerticalAlignment()
	{
		return (SpreadsheetGear.VAlign)verticalAlignment;
	}

	internal void SetVerticalAlignment(SpreadsheetGear.VAlign value)
	{
		verticalAlignment = (byte)value;
	}

	/// <summary>
	/// Tests the raw byte, so a stored 255 also counts as rotated.
	/// </summary>
	internal bool HasTextRotation()
	{
		return textRotation != 0;
	}

	internal bool WrapText()
	{
		return (flags & CellFlags.WrapText) != 0;
	}

	internal void SetWrapText(bool value)
	{
		if (value)
			flags |= CellFlags.WrapText;
		else
			flags &= ~CellFlags.WrapText;
	}

	/// <summary>
	/// Runs when the format gains its first reference: registers the absolute rotation with the
	/// workbook (-45 registers 45) and takes one reference on each non-null part and on the parent,
	/// matching the releases in OnLastRelease.
	/// </summary>
	internal override void OnFirstReference()
	{
		base.GetWorkbook().RegisterTextRotation(global::MathUtil.Abs(TextRotation()));
		if (font != null)
			((SharedItem<FontRecord, FontRecord.FontTable>)font).AddReference();
		if (borders != null)
			((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).AddReference();
		if (fill != null)
			((SharedItem<Fill, Fill.FillCollection>)fill).AddReference();
		if (cellStyleXf != null)
			((SharedItem<CellFormat, CellFormatCollection>)cellStyleXf).AddReference();
	}

	/// <summary>
	/// Clears the part and parent fields after the base reset; no Release calls are made here.
	/// </summary>
	internal override void Reset()
	{
		base.Reset();
		font = null;
		fill = null;
		borders = null;
		numberFormat = null;
		SetCellStyle(null);
		cellStyleXf = null;
	}

	/// <summary>
	/// Copies source into this format, which may sit in another pool or workbook; font, borders and
	/// fill go through this workbook's tables, and the parent is resolved anew when the pools
	/// differ.
	/// </summary>
	internal override void CopyFrom(CellFormat source)
	{
		font = base.GetWorkbook().ᾏ().Share(source.font);
		// Within one workbook the number format instance is reused; across workbooks it is passed
		// through Ớ().Intern.
		numberFormat = (object)base.GetWorkbook() == (object)((SharedItem<CellFormat, CellFormatCollection>)source).GetWorkbook() ? source.numberFormat : base.GetWorkbook().Ớ().Intern(source.numberFormat);
		borders = base.GetWorkbook().GetBorders().Share(source.borders);
		fill = base.GetWorkbook().GetFills().Share(source.fill);
		flags = source.flags;
		horizontalAlignment = source.horizontalAlignment;
		verticalAlignment = source.verticalAlignment;
		readingOrder = source.readingOrder;
		textRotation = source.textRotation;
		indent = source.indent;
		// A style format copied into a cell pool becomes a cell format: its style bit and all six
		// apply bits are cleared and the source itself becomes the parent; copied into a style
		// pool it stays a style format.
		if (IsCellStyleXf())
		{
			if (!base.GetPool().IsCellStyleXfs())
			{
				flags &= ~(CellFlags.IsCellStyleXf | CellFlags.ApplyMask);
				cellStyleXf = source;
			}
		}
		else if ((object)base.GetPool() == (object)((SharedItem<CellFormat, CellFormatCollection>)source).GetPool())
			cellStyleXf = source.cellStyleXf;
		else
		{
			// The pools differ, so the parent is found again through the source parent's style
			// record in this workbook's style collection.
			CellStyleRecord.CellStyleCollection styles = base.GetWorkbook().GetCellStyles();
			CellStyleRecord style = source.cellStyleXf.CellStyle();
			// A built-in style is looked up by id and outline level; a custom one by equality in
			// the collection, and copied in with a reference when no match exists.
			if (style.IsBuiltIn())
			{
				CellStyleRecord builtIn = styles.GetBuiltInStyle(style.GetBuiltInId(), style.GetOutlineLevel());
				cellStyleXf = builtIn.GetStyleFormat();
			}
			else
			{
				CellStyleRecord existing = styles[style];
				if (existing == null)
				{
					existing = styles.CopyStyle(style);
					((SharedItem<CellStyleRecord, CellStyleRecord.CellStyleCollection>)existing).AddReference();
				}
				cellStyleXf = existing.GetStyleFormat();
			}
		}
		base.MarkModified();
	}

	internal bool SharesBorders(CellFormat other)
	{
		return (object)borders == (object)other.borders;
	}

	internal void CopyBordersFrom(CellFormat other)
	{
		borders = other.borders;
	}

	/// <summary>
	/// Returns this format when the border set is unchanged; otherwise copies it in the same pool
	/// with the new set and returns the interned result, which may be an existing equal format
	/// rather than the copy.
	/// </summary>
	internal CellFormat WithBorders(BorderLine[] newBorders)
	{
		CellBorderSet updated = borders.WithBorders(newBorders);
		if ((object)updated != (object)borders)
		{
			CellFormatCollection owner = base.GetPool();
			CellFormat copy = owner.CreateCopy(this);
			copy.borders = updated;
			return owner.Intern(copy);
		}
		return this;
	}

	/// <summary>
	/// Same pattern as WithBorders, using the intersection of this and the other format's border
	/// sets.
	/// </summary>
	internal CellFormat WithBordersOf(CellFormat other)
	{
		CellBorderSet updated = borders.Intersect(other.borders);
		if ((object)updated != (object)borders)
		{
			CellFormatCollection owner = base.GetPool();
			CellFormat copy = owner.CreateCopy(this);
			copy.borders = updated;
			return owner.Intern(copy);
		}
		return this;
	}

	/// <summary>
	/// True only when neither flag word has the bit: own = ApplyFont and parent = None give false
	/// for ApplyFont and true for ApplyFill.
	/// </summary>
	private static bool NeitherApplies(CellFlags own, CellFlags parent, CellFlags mask)
	{
		if ((own & mask) == 0 && (parent & mask) == 0)
			return true;
		return false;
	}

	/// <summary>
	/// Copies from the parent every category that neither this format nor its parent applies, so
	/// edits to a style reach the formats that defer to it. References are swapped when the format
	/// held references or addReferences is true, with DetachReferences and RestoreReferences
	/// bracketing the changes.
	/// </summary>
	internal void InheritFromCellStyle(bool addReferences)
	{
		uint references = base.DetachReferences();
		bool updateReferences = references != 0u | addReferences;
		CellFormat parent = CellStyleXf();
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyNumberFormat))
			numberFormat = parent.numberFormat;
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyFont))
		{
			FontRecord parentFont = parent.font;
			// The parent's font gains a reference before the current one is released, the same
			// order the setters use.
			if (updateReferences)
			{
				((SharedItem<FontRecord, FontRecord.FontTable>)parentFont).AddReference();
				((SharedItem<FontRecord, FontRecord.FontTable>)font).Release();
			}
			font = parentFont;
		}
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyAlignment))
		{
			// Replaces only the WrapText, JustifyLastLine and ShrinkToFit bits with the parent's,
			// keeping every other bit.
			flags = flags & ~CellFlags.AlignmentMask | parent.flags & CellFlags.AlignmentMask;
			horizontalAlignment = parent.horizontalAlignment;
			verticalAlignment = parent.verticalAlignment;
			indent = parent.indent;
			textRotation = parent.textRotation;
		}
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyBorder))
		{
			CellBorderSet parentBorders = parent.borders;
			if (updateReferences)
			{
				((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)parentBorders).AddReference();
				((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).Release();
			}
			borders = parentBorders;
		}
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyFill))
		{
			Fill parentFill = parent.fill;
			if (updateReferences)
			{
				((SharedItem<Fill, Fill.FillCollection>)parentFill).AddReference();
				((SharedItem<Fill, Fill.FillCollection>)fill).Release();
			}
			fill = parentFill;
		}
		// Protection copies only the Locked and Hidden bits (ProtectionMask = 1 + 2 = 3).
		if (NeitherApplies(Flags(), parent.Flags(), CellFlags.ApplyProtection))
			flags = flags & ~CellFlags.ProtectionMask | parent.flags & CellFlags.ProtectionMask;
		base.RestoreReferences(references);
	}

	internal CellFlags Flags()
	{
		return flags;
	}

	internal void SetFlags(CellFlags value)
	{
		flags = value;
	}

	/// <summary>
	/// Makes one copy of the current font on first use and returns the same copy afterwards, so
	/// several extension attributes in one ReadExtensions call edit a single font that is interned
	/// once at the end.
	/// </summary>
	internal FontRecord EnsureFont(ref FontRecord newFont)
	{
		if (newFont == null)
			newFont = base.GetWorkbook().ᾏ().CreateCopy(font);
		return newFont;
	}

	/// <summary>
	/// Same lazy copy as EnsureFont, for the fill.
	/// </summary>
	internal Fill EnsureFill(ref Fill newFill)
	{
		if (newFill == null)
			newFill = base.GetWorkbook().GetFills().CreateCopy(fill);
		return newFill;
	}

	/// <summary>
	/// Copies the border set on first use, then reads a full color into the indexed line; the line
	/// is read, changed and stored back.
	/// </summary>
	internal void ReadBorderColor(BiffRecordStream reader, ref CellBorderSet newBorders, SpreadsheetGear.BordersIndex index)
	{
		if (newBorders == null)
			newBorders = base.GetWorkbook().GetBorders().CreateCopy(borders);
		BorderLine border = newBorders[index];
		border.LineColor = ReadColor(reader);
		newBorders[index] = border;
	}

	/// <summary>
	/// Reads count extension attributes that override parts of a binary format. Each entry starts
	/// with two 16-bit words, the kind in the low byte of the first and a second word that is
	/// skipped; in the fixed entries CellFormatAttribute.Write emits, that word is the entry's byte
	/// count. Edits go to lazy copies, and each changed part is interned and set through the
	/// counting setters at the end.
	/// </summary>
	internal void ReadExtensions(BiffRecordStream reader, int count)
	{
		FontRecord newFont = null;
		Fill newFill = null;
		CellBorderSet newBorders = null;
		for (int i = 0; i < count; i++)
		{
			AttributeKind kind = (AttributeKind)(byte)((BiffStreamBase)reader).ReadUInt16();
			((BiffStreamBase)reader).ReadUInt16();
			switch (kind)
			{
				case AttributeKind.LegacyForegroundColor:
					EnsureFill(ref newFill).SetColor(ReadLegacyColor(reader));
					break;
				case AttributeKind.LegacyBackgroundColor:
					EnsureFill(ref newFill).SetPatternColor(ReadLegacyColor(reader));
					break;
				// Under a Solid pattern the foreground color is the fill's main color, under any
				// other pattern it goes to the pattern color; BackgroundColor below takes the
				// opposite slot.
				case AttributeKind.ForegroundColor:
					EnsureFill(ref newFill);
					if (newFill.GetPattern() == SpreadsheetGear.Pattern.Solid)
						newFill.SetColor(ReadColor(reader));
					else
						newFill.SetPatternColor(ReadColor(reader));
					break;
				case AttributeKind.BackgroundColor:
					EnsureFill(ref newFill);
					if (newFill.GetPattern() == SpreadsheetGear.Pattern.Solid)
						newFill.SetPatternColor(ReadColor(reader));
					else
						newFill.SetColor(ReadColor(reader));
					break;
				case AttributeKind.TextColor:
					EnsureFont(ref newFont).SetColor(ReadColor(reader));
					break;
				case AttributeKind.FontScheme:
					EnsureFont(ref newFont).SetThemeFont((SpreadsheetGear.Themes.ThemeFont)(int)((BiffStreamBase)reader).ReadByte());
					break;
				case AttributeKind.TopBorderColor:
					ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeTop);
					break;
				case AttributeKind.BottomBorderColor:
					ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeBottom);
					break;
				case AttributeKind.LeftBorderColor:
					ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeLeft);
					break;
				case AttributeKind.RightBorderColor:
					ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeRight);
					break;
				// The diagonal color goes to the diagonal-down line when that direction is set,
				// else to diagonal-up; with neither set, no color is read.
				case AttributeKind.DiagonalBorderColor:
					if (newBorders == null)
						newBorders = base.GetWorkbook().GetBorders().CreateCopy(borders);
					if (newBorders.IsDiagonalDown())
						ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.DiagonalDown);
					else if (newBorders.IsDiagonalUp())
						ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.DiagonalUp);
					break;
				// An indent larger than MaxIndent arrives here because WriteRecord moves it out of
				// the record's 4-bit field.
				case AttributeKind.Indent:
					indent = (byte)((BiffStreamBase)reader).ReadUInt16();
					break;
				// Every kind not listed, GradientFill (6) among them, starts a gradient on the
				// fill copy and reads it from the stream.
				default:
					EnsureFill(ref newFill).InitializeGradient();
					newFill.Gradient().ReadBinary(reader);
					break;
			}
		}
		// Interning returns the shared equal instance, so identical overrides on many formats end
		// up as one part.
		if (newFont != null)
			SetFont(base.GetWorkbook().ᾏ().Intern(newFont));
		if (newFill != null)
			SetFill(base.GetWorkbook().GetFills().Intern(newFill));
		if (newBorders != null)
			SetBorders(base.GetWorkbook().GetBorders().Intern(newBorders));
	}

	internal ColorSpec ReadColor(BiffRecordStream reader)
	{
		return reader.ReadFullColor();
	}

	/// <summary>
	/// Legacy entries carry an RGB color, the other color entries a full color spec.
	/// </summary>
	internal ColorSpec ReadLegacyColor(BiffRecordStream reader)
	{
		return reader.ReadRgbColor();
	}

	/// <summary>
	/// Decodes the binary record words into this format; parent is null for a style format.
	/// protection: bit 0 Locked, 1 Hidden, 2 style format, 3 quote prefix. alignment: bits 0-2
	/// horizontal, 3 wrap, 4-6 vertical, 7 justify last line, 8-15 rotation byte. options: bits 0-3
	/// indent, 4 shrink, 6-7 reading order, 10-15 the apply bits for number format, font,
	/// alignment, border, fill and protection.
	/// </summary>
	internal void ReadRecord(CellFormat parent, FontRecord recordFont, NumberFormat recordNumberFormat, ushort protection, ushort alignment, ushort options, ushort borderStyles, ushort borderColors, uint extra, ushort fillColors)
	{
		cellStyleXf = parent;
		SetFont(recordFont);
		numberFormat = recordNumberFormat;
		CellFlags newFlags = CellFlags.None;
		if ((protection & 1) != 0)
			newFlags |= CellFlags.Locked;
		if ((protection & 2) != 0)
			newFlags |= CellFlags.Hidden;
		if ((protection & 4) != 0)
			newFlags |= CellFlags.IsCellStyleXf;
		if ((protection & 8) != 0)
			newFlags |= CellFlags.QuotePrefix;
		// For alignment 0x2D22: horizontal = 0x22 & 7 = 2, vertical = (0x22 >> 4) & 7 = 2, bits 3
		// and 7 are clear, and the rotation byte is 0x2D = 45.
		horizontalAlignment = (byte)(alignment & 7);
		if ((alignment & 8) != 0)
			newFlags |= CellFlags.WrapText;
		verticalAlignment = (byte)(alignment >> 4 & 7);
		if ((alignment & 128) != 0)
			newFlags |= CellFlags.JustifyLastLine;
		textRotation = (byte)(alignment >> 8);
		// For options 0x0C43: indent = 3, bit 4 is clear, reading order = (0x43 & 192) >> 6 = 1,
		// and 0x0C00 holds bits 1024 and 2048, giving ApplyNumberFormat and ApplyFont.
		indent = (byte)(options & 15);
		if ((options & 16) != 0)
			newFlags |= CellFlags.ShrinkToFit;
		readingOrder = (byte)((options & 192) >> 6);
		// Record bit positions differ from the CellFlags values (record bit 1024 becomes
		// ApplyNumberFormat = 128), so each bit is mapped one by one.
		if ((options & 1024) != 0)
			newFlags |= CellFlags.ApplyNumberFormat;
		if ((options & 2048) != 0)
			newFlags |= CellFlags.ApplyFont;
		if ((options & 4096) != 0)
			newFlags |= CellFlags.ApplyAlignment;
		if ((options & 8192) != 0)
			newFlags |= CellFlags.ApplyBorder;
		if ((options & 16384) != 0)
			newFlags |= CellFlags.ApplyFill;
		if ((options & 32768) != 0)
			newFlags |= CellFlags.ApplyProtection;
		// Bit 14 of the fill color word carries the pivot button flag.
		if ((fillColors & 16384) != 0)
			newFlags |= CellFlags.PivotButton;
		flags = newFlags;
		// borderStyles holds 4-bit styles for left, right, top and bottom from the low nibble up;
		// borderColors holds 7-bit left and right colors plus the diagonal direction bits 14 and
		// 15; extra holds 7-bit top, bottom and diagonal colors in bits 0-6, 7-13 and 14-20 and
		// the diagonal style in bits 21-24.
		BorderLine bottom = BorderLine.Create((BorderLineStyle)(borderStyles >> 12 & 15), SpreadsheetGear.ColorIndexConverter.NormalizeIndexZeroAsNone((int)(extra >> 7 & 127)));
		BorderLine diagonal = BorderLine.Create((BorderLineStyle)(int)(extra >> 21 & 15u), SpreadsheetGear.ColorIndexConverter.NormalizeIndexZeroAsNone((int)(extra >> 14 & 127)));
		BorderLine left = BorderLine.Create((BorderLineStyle)(borderStyles & 15), SpreadsheetGear.ColorIndexConverter.NormalizeIndexZeroAsNone(borderColors & 127));
		BorderLine right = BorderLine.Create((BorderLineStyle)(borderStyles >> 4 & 15), SpreadsheetGear.ColorIndexConverter.NormalizeIndexZeroAsNone(borderColors >> 7 & 127));
		BorderLine top = BorderLine.Create((BorderLineStyle)(borderStyles >> 8 & 15), SpreadsheetGear.ColorIndexConverter.NormalizeIndexZeroAsNone((int)extra & 127));
		CellBorderSet.BorderFlags borderFlags = CellBorderSet.BorderFlags.None;
		if ((borderColors & 16384) != 0)
			borderFlags |= CellBorderSet.BorderFlags.DiagonalDown;
		if ((borderColors & 32768) != 0)
			borderFlags |= CellBorderSet.BorderFlags.DiagonalUp;
		borders = base.GetWorkbook().GetBorders().Create(top, left, bottom, right, diagonal, borderFlags);
		// The fill pattern is the top six bits of extra, from bit 26 up.
		SpreadsheetGear.Pattern pattern = (SpreadsheetGear.Pattern)(int)(extra >> 26);
		int foregroundIndex = fillColors & 127;
		int backgroundIndex = fillColors >> 7 & 127;
		// Pattern 0 sets both palette indexes to 82. Otherwise, after any swap, an index outside 8
		// to 63 is replaced: a foreground of 70 becomes 65 under Solid and 64 under other
		// patterns, and any out-of-range background becomes 65.
		if (pattern == 0)
			foregroundIndex = backgroundIndex = 82;
		else
		{
			// For the patterns picked out by Fill.IsPatterned, the two indexes are swapped by Utilities.Swap before the
			// range check.
			if (global::Fill.IsPatterned(pattern))
				Utilities.Swap(ref foregroundIndex, ref backgroundIndex);
			if (foregroundIndex < 8 || foregroundIndex >= 64)
				foregroundIndex = pattern == SpreadsheetGear.Pattern.Solid ? 65 : 64;
			if (backgroundIndex < 8 || backgroundIndex >= 64)
				backgroundIndex = 65;
		}
		ColorSpec foreground = ColorSpec.FromPaletteIndex(foregroundIndex);
		ColorSpec background = ColorSpec.FromPaletteIndex(backgroundIndex);
		// Fill and border set come from their tables' Create and are stored directly, while the
		// font went through SetFont.
		fill = base.GetWorkbook().GetFills().Create(pattern, foreground, background);
		base.MarkModified();
	}

	/// <summary>
	/// Takes its parts from the Normal style's format and resets everything else through
	/// Initialize.
	/// </summary>
	internal void InitializeDefault()
	{
		CellFormat defaults = base.GetWorkbook().GetNormalStyle().GetStyleFormat();
		Initialize(defaults.font, defaults.numberFormat, defaults.borders, defaults.fill);
	}

	/// <summary>
	/// Stores the given parts uncounted, resets flags and alignment to their defaults and clears
	/// the style link, then either marks the format as a style format (style pool) or points it at
	/// the Normal style's format as parent (cell pool).
	/// </summary>
	internal void Initialize(FontRecord initialFont, NumberFormat initialNumberFormat, CellBorderSet initialBorders, Fill initialFill)
	{
		Workbook workbook = base.GetWorkbook();
		font = initialFont;
		numberFormat = initialNumberFormat;
		borders = initialBorders;
		fill = initialFill;
		flags = DefaultFlags;
		SetHorizontalAlignment(DefaultHorizontalAlignment);
		SetVerticalAlignment(DefaultVerticalAlignment);
		SetReadingOrder(DefaultReadingOrder);
		SetTextRotation(DefaultTextRotation);
		SetIndent(DefaultIndent);
		cellStyleXf = null;
		SetCellStyle(null);
		if (base.GetPool().IsCellStyleXfs())
			flags |= CellFlags.IsCellStyleXf;
		else
			cellStyleXf = workbook.GetNormalStyle().GetStyleFormat();
		base.MarkModified();
	}

	/// <summary>
	/// Maps the XML horizontal attribute; an unknown string falls back to General, the default.
	/// </summary>
	private static SpreadsheetGear.HAlign ParseHorizontalAlignment(string value)
	{
		switch (value)
		{
			case "center":
				return SpreadsheetGear.HAlign.Center;
			case "centerContinuous":
				return SpreadsheetGear.HAlign.CenterAcrossSelection;
			case "distributed":
				return SpreadsheetGear.HAlign.Distributed;
			case "fill":
				return SpreadsheetGear.HAlign.Fill;
			case "general":
				return SpreadsheetGear.HAlign.General;
			case "justify":
				return SpreadsheetGear.HAlign.Justify;
			case "left":
				return SpreadsheetGear.HAlign.Left;
			case "right":
				return SpreadsheetGear.HAlign.Right;
			default:
				return SpreadsheetGear.HAlign.General;
		}
	}

	/// <summary>
	/// Inverse of ParseHorizontalAlignment; WriteAlignment calls it only for values other than
	/// General.
	/// </summary>
	private static string HorizontalAlignmentToString(SpreadsheetGear.HAlign value)
	{
		switch (value)
		{
			case SpreadsheetGear.HAlign.Center:
				return "center";
			case SpreadsheetGear.HAlign.CenterAcrossSelection:
				return "centerContinuous";
			case SpreadsheetGear.HAlign.Distributed:
				return "distributed";
			case SpreadsheetGear.HAlign.Fill:
				return "fill";
			case SpreadsheetGear.HAlign.General:
				return "general";
			case SpreadsheetGear.HAlign.Justify:
				return "justify";
			case SpreadsheetGear.HAlign.Left:
				return "left";
			case SpreadsheetGear.HAlign.Right:
				return "right";
			default:
				return "general";
		}
	}

	/// <summary>
	/// Unknown strings fall back to Bottom, the default, which WriteAlignment never writes out.
	/// </summary>
	private static SpreadsheetGear.VAlign ParseVerticalAlignment(string value)
	{
		switch (value)
		{
			case "bottom":
				return SpreadsheetGear.VAlign.Bottom;
			case "center":
				return SpreadsheetGear.VAlign.Center;
			case "distributed":
				return SpreadsheetGear.VAlign.Distributed;
			case "justify":
				return SpreadsheetGear.VAlign.Justify;
			case "top":
				return SpreadsheetGear.VAlign.Top;
			default:
				return SpreadsheetGear.VAlign.Bottom;
		}
	}

	private static string VerticalAlignmentToString(SpreadsheetGear.VAlign value)
	{
		switch (value)
		{
			case SpreadsheetGear.VAlign.Bottom:
				return "bottom";
			case SpreadsheetGear.VAlign.Center:
				return "center";
			case SpreadsheetGear.VAlign.Distributed:
				return "distributed";
			case SpreadsheetGear.VAlign.Justify:
				return "justify";
			case SpreadsheetGear.VAlign.Top:
				return "top";
			default:
				return "bottom";
		}
	}

	/// <summary>
	/// Applies each attribute of an alignment element to the fields; absent attributes keep the
	/// defaults Read set. textRotation is cast straight to the stored byte, so 135 stays 135 and
	/// TextRotation() reports -45.
	/// </summary>
	internal void ReadAlignment(StyleElementReader reader)
	{
		reader.ForEachAttribute(new SimpleCallback(() =>
		{
			switch (reader.CurrentLocalName())
			{
				case "horizontal":
					horizontalAlignment = (byte)ParseHorizontalAlignment(((XmlPartReader)reader).GetValue());
					return;
				case "vertical":
					verticalAlignment = (byte)ParseVerticalAlignment(((XmlPartReader)reader).GetValue());
					return;
				case "textRotation":
					textRotation = (byte)((XmlPartReader)reader).ReadInt();
					return;
				case "wrapText":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.WrapText;
					else
						flags &= ~CellFlags.WrapText;
					return;
				case "indent":
				// Both attribute names set the same field, so the one read last wins.
				case "relativeIndent":
					indent = (byte)((XmlPartReader)reader).ReadInt();
					return;
				case "justifyLastLine":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.JustifyLastLine;
					else
						flags &= ~CellFlags.JustifyLastLine;
					return;
				case "shrinkToFit":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.ShrinkToFit;
					else
						flags &= ~CellFlags.ShrinkToFit;
					return;
				case "readingOrder":
					readingOrder = (byte)((XmlPartReader)reader).ReadInt();
					return;
				default:
					((XmlPartReader)reader).CheckAttribute();
					return;
			}
		}));
	}

	/// <summary>
	/// Adds this format and its fill, border set and font to the save tables once: only while the
	/// slot index is still 65535 is the format added, without a reference, to the style or cell
	/// list chosen by its style bit, after which the pool assigns its index.
	/// </summary>
	internal void CollectForSave(WorkbookPools tables)
	{
		if (((IndexedItem<CellFormat>)this).GetSlotIndex() == 65535)
		{
			if (IsCellStyleXf())
				tables.StyleFormatList.AddWithoutReference(this);
			else
				tables.CellFormatList.AddWithoutReference(this);
			((SharedItem<CellFormat, CellFormatCollection>.Pool)base.GetPool()).AssignIndex(this);
			fill.CollectUnindexed((System.Collections.Generic.List<Fill>)tables.FillList);
			((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).CollectUnindexed((System.Collections.Generic.List<CellBorderSet>)tables.BorderList);
			font.CollectUnindexed((System.Collections.Generic.List<FontRecord>)tables.FontList);
		}
	}

	/// <summary>
	/// Writes an alignment element only when something differs from the defaults: any AlignmentMask
	/// bit, a non-General horizontal, a non-Bottom vertical, or a non-zero rotation, indent or
	/// reading order; each attribute is then written only for a non-default value.
	/// </summary>
	internal void WriteAlignment(XmlPartWriter writer)
	{
		if ((flags & CellFlags.AlignmentMask) != 0 || HorizontalAlignment() != 0 || VerticalAlignment() != SpreadsheetGear.VAlign.Bottom || TextRotation() != 0 || Indent() != 0 || ReadingOrder() != 0)
		{
			writer.WriteStartElement("alignment");
			if (HorizontalAlignment() != 0)
				writer.WriteAttribute("horizontal", HorizontalAlignmentToString(HorizontalAlignment()));
			if (VerticalAlignment() != SpreadsheetGear.VAlign.Bottom)
				writer.WriteAttribute("vertical", VerticalAlignmentToString(VerticalAlignment()));
			// The raw stored byte goes out, so -45 is written as 135, the encoding ReadAlignment
			// reads back.
			if (TextRotation() != 0)
				writer.WriteIntAttribute("textRotation", (int)textRotation);
			if (WrapText())
				writer.WriteBoolAttribute("wrapText", true);
			if (Indent() != 0)
				writer.WriteIntAttribute("indent", Indent());
			if (JustifyLastLine())
				writer.WriteBoolAttribute("justifyLastLine", true);
			if (ShrinkToFit())
				writer.WriteBoolAttribute("shrinkToFit", true);
			if (ReadingOrder() != 0)
				writer.WriteIntAttribute("readingOrder", ReadingOrder());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Sets or clears Locked and Hidden from the element's attributes; absent ones keep their
	/// current value.
	/// </summary>
	internal void ReadProtection(StyleElementReader reader)
	{
		reader.ForEachAttribute(new SimpleCallback(() =>
		{
			switch (reader.CurrentLocalName())
			{
				case "locked":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.Locked;
					else
						flags &= ~CellFlags.Locked;
					return;
				case "hidden":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.Hidden;
					else
						flags &= ~CellFlags.Hidden;
					return;
				default:
					((XmlPartReader)reader).CheckAttribute();
					return;
			}
		}));
	}

	/// <summary>
	/// Compares the two protection bits with Locked alone: Locked plus Hidden writes only
	/// hidden=true, and an unlocked format writes locked=false.
	/// </summary>
	internal void WriteProtection(XmlPartWriter writer)
	{
		if ((flags & CellFlags.ProtectionMask) != CellFlags.Locked)
		{
			writer.WriteStartElement("protection");
			if (!Locked())
				writer.WriteBoolAttribute("locked", false);
			if (Hidden())
				writer.WriteBoolAttribute("hidden", true);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Reads an XML xf element: resets flags and alignment, collects the attributes, resolves the
	/// ids through the package style tables, then reads the alignment and protection children.
	/// Number format, font, fill and border set are assigned directly without reference counting.
	/// </summary>
	internal void Read(StyleElementReader reader)
	{
		int numFmtId = 0;
		int fontId = 0;
		int fillId = 0;
		int borderId = 0;
		int xfId = 0;
		// Flags are reset first because the attribute callbacks only set or clear single bits.
		flags = DefaultFlags;
		if (base.GetPool().IsCellStyleXfs())
			flags |= CellFlags.IsCellStyleXf;
		SetHorizontalAlignment(DefaultHorizontalAlignment);
		SetVerticalAlignment(DefaultVerticalAlignment);
		SetTextRotation(DefaultTextRotation);
		SetIndent(DefaultIndent);
		SetReadingOrder(DefaultReadingOrder);
		// The apply attributes are read with a polarity that depends on the pool: in a cell format
		// applyFont="1" sets ApplyFont, while in a style format applyFont="0" does. Write uses the
		// same applyValue, so a round trip keeps the flag.
		bool applyValue = !IsCellStyleXf();
		reader.ForEachAttribute(new SimpleCallback(() =>
		{
			switch (reader.CurrentLocalName())
			{
				case "numFmtId":
					numFmtId = ((XmlPartReader)reader).ReadInt();
					return;
				case "fontId":
					fontId = ((XmlPartReader)reader).ReadInt();
					return;
				case "fillId":
					fillId = ((XmlPartReader)reader).ReadInt();
					return;
				case "borderId":
					borderId = ((XmlPartReader)reader).ReadInt();
					return;
				case "xfId":
					xfId = ((XmlPartReader)reader).ReadInt();
					return;
				case "quotePrefix":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.QuotePrefix;
					else
						flags &= ~CellFlags.QuotePrefix;
					return;
				case "pivotButton":
					if (((XmlPartReader)reader).ReadBoolean())
						flags |= CellFlags.PivotButton;
					else
						flags &= ~CellFlags.PivotButton;
					return;
				case "applyNumberFormat":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyNumberFormat;
					else
						flags &= ~CellFlags.ApplyNumberFormat;
					return;
				case "applyFont":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyFont;
					else
						flags &= ~CellFlags.ApplyFont;
					return;
				case "applyFill":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyFill;
					else
						flags &= ~CellFlags.ApplyFill;
					return;
				case "applyBorder":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyBorder;
					else
						flags &= ~CellFlags.ApplyBorder;
					return;
				case "applyAlignment":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyAlignment;
					else
						flags &= ~CellFlags.ApplyAlignment;
					return;
				case "applyProtection":
					if (((XmlPartReader)reader).ReadBoolean() == applyValue)
						flags |= CellFlags.ApplyProtection;
					else
						flags &= ~CellFlags.ApplyProtection;
					return;
				default:
					((XmlPartReader)reader).CheckAttribute();
					return;
			}
		}));
		// numFmtId goes to GetOrDefault on the Ớ() table; fontId, fillId and borderId index the
		// lists in the package style tables, which need those entries before this runs.
		numberFormat = base.GetWorkbook().Ớ().GetOrDefault(numFmtId);
		WorkbookPools tables = reader.GetPackage().StyleTables;
		font = tables.FontList[fontId];
		fill = tables.FillList[fillId];
		borders = tables.BorderList[borderId];
		// A style format has no parent; for a cell format an xfId outside the style format list
		// falls back to the Normal style's format after InitializeNormalStyle prepares it from the
		// tables.
		if (IsCellStyleXf())
			cellStyleXf = null;
		else if (xfId >= 0 && xfId < tables.StyleFormatList.Count)
			cellStyleXf = tables.StyleFormatList[xfId];
		else
		{
			base.GetWorkbook().InitializeNormalStyle(tables);
			cellStyleXf = base.GetWorkbook().GetNormalStyle().GetStyleFormat();
		}
		reader.ReadChildren(new SimpleCallback(() =>
		{
			switch (reader.LocalName())
			{
				case "alignment":
					ReadAlignment(reader);
					return;
				case "protection":
					ReadProtection(reader);
					return;
				// Extension lists are skipped whole; other unknown children go to SkipIgnorable.
				case "extLst":
					reader.SkipElement();
					return;
				default:
					((XmlPartReader)reader).SkipIgnorable();
					return;
			}
		}));
		base.MarkModified();
	}

	/// <summary>
	/// Writes the xf element with ids taken from each part's index, and xfId only for a cell
	/// format. An apply attribute appears only when its bit is set and holds applyValue, true for
	/// cell formats and false for style formats, matching Read.
	/// </summary>
	internal void Write(XmlPartWriter writer)
	{
		writer.WriteStartElement("xf");
		writer.WriteIntAttribute("numFmtId", numberFormat.GetFormatId());
		writer.WriteIntAttribute("fontId", ((SharedItem<FontRecord, FontRecord.FontTable>)font).GetIndex());
		writer.WriteIntAttribute("fillId", ((SharedItem<Fill, Fill.FillCollection>)fill).GetIndex());
		writer.WriteIntAttribute("borderId", ((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).GetIndex());
		bool applyValue = !IsCellStyleXf();
		if (!IsCellStyleXf())
			writer.WriteIntAttribute("xfId", ((SharedItem<CellFormat, CellFormatCollection>)cellStyleXf).GetIndex());
		if (QuotePrefix())
			writer.WriteBoolAttribute("quotePrefix", true);
		if ((flags & CellFlags.PivotButton) != 0)
			writer.WriteBoolAttribute("pivotButton", true);
		if (ApplyNumberFormat())
			writer.WriteBoolAttribute("applyNumberFormat", applyValue);
		if (ApplyFont())
			writer.WriteBoolAttribute("applyFont", applyValue);
		if (ApplyFill())
			writer.WriteBoolAttribute("applyFill", applyValue);
		if (ApplyBorder())
			writer.WriteBoolAttribute("applyBorder", applyValue);
		if (ApplyAlignment())
			writer.WriteBoolAttribute("applyAlignment", applyValue);
		if (ApplyProtection())
			writer.WriteBoolAttribute("applyProtection", applyValue);
		WriteAlignment(writer);
		WriteProtection(writer);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Releases each non-null part and the parent, mirroring OnFirstReference, then clears the
	/// fields so an unreferenced format holds nothing.
	/// </summary>
	internal override void OnLastRelease()
	{
		if (font != null)
			((SharedItem<FontRecord, FontRecord.FontTable>)font).Release();
		if (borders != null)
			((SharedItem<CellBorderSet, CellBorderSet.BorderCollection>)borders).Release();
		if (fill != null)
			((SharedItem<Fill, Fill.FillCollection>)fill).Release();
		if (cellStyleXf != null)
			((SharedItem<CellFormat, CellFormatCollection>)cellStyleXf).Release();
		font = null;
		borders = null;
		fill = null;
		numberFormat = null;
		cellStyleXf = null;
	}

	/// <summary>
	/// Copies the border set, replaces one line and stores the interned result.
	/// </summary>
	internal void SetBorder(SpreadsheetGear.BordersIndex index, BorderLine border)
	{
		CellBorderSet.BorderCollection collection = base.GetWorkbook().GetBorders();
		CellBorderSet copy = collection.CreateCopy(borders);
		copy[index] = border;
		borders = collection.Intern(copy);
	}

	/// <summary>
	/// Writes one binary format record and returns the running value from UpdateChecksum, which
	/// WriteRecords threads through every record. Font, fill and border colors are first offered as
	/// extension attributes for this record's index, and an oversized indent joins them below.
	/// </summary>
	private uint WriteRecord(BiffRecordStream writer, uint size, ref AttributeGroupList groups, int index)
	{
		// Comparing this count after the attributes are added lets bit 25 of extra mark a record
		// whose write started a new group.
		int groupCount = groups.GroupCount();
		font.ApplyAttributes(this, ref groups, index);
		fill.AddAttributes(this, ref groups, index);
		borders.AddColorsTo(this, ref groups, index);
		writer.BeginRecord(BiffRecordStream.RecordType.Xf);
		writer.WriteFontIndex(font);
		((BiffStreamBase)writer).WriteUInt16(numberFormat.GetFormatId());
		int protection = 0;
		int alignment = 0;
		int options = 0;
		int borderStyles = 0;
		int borderColors = 0;
		uint extra = 0u;
		int fillColors = 0;
		if (Locked())
			protection |= 1;
		if (Hidden())
			protection |= 2;
		// 65524 is 0xFFF4: it sets bit 2, the style bit the collection's ReadRecord tests, and
		// fills bits 4 to 15, where a cell format stores its parent's index instead.
		if (IsCellStyleXf())
			protection |= 65524;
		else
		{
			// The parent's index is shifted left by 4, so a parent at index 3 gives 0x30; the
			// collection's ReadRecord recovers it with protection >> 4.
			int parentId = ((SharedItem<CellFormat, CellFormatCollection>)cellStyleXf).GetIndex();
			protection |= parentId << 4;
		}
		if (QuotePrefix())
			protection |= 8;
		// Reverses ReadRecord's layout: horizontal 2, vertical 2 and rotation 45 give 2 | 2 << 4 |
		// 45 << 8 = 0x2D22.
		alignment |= horizontalAlignment | verticalAlignment << 4 | textRotation << 8;
		if (WrapText())
			alignment |= 8;
		if (JustifyLastLine())
			alignment |= 128;
		int indentValue = indent;
		// Indent 20 is written as 15 in the record and carried in full by an Indent attribute,
		// which ReadExtensions restores.
		if (indentValue > MaxIndent)
		{
			groups.Add(this, index, new CellFormatAttribute(AttributeKind.Indent, indentValue));
			indentValue = MaxIndent;
		}
		options |= indentValue | readingOrder << 6;
		if (ShrinkToFit())
			options |= 16;
		if (ApplyNumberFormat())
			options |= 1024;
		if (ApplyFont())
			options |= 2048;
		if (ApplyAlignment())
			options |= 4096;
		if (ApplyBorder())
			options |= 8192;
		if (ApplyFill())
			options |= 16384;
		if (ApplyProtection())
			options |= 32768;
		if ((flags & CellFlags.PivotButton) != 0)
			fillColors |= 16384;
		// Pack fills the border style and color words in the layout ReadRecord reads.
		borders.Pack(ref borderStyles, ref borderColors, ref extra);
		SpreadsheetGear.Pattern pattern = fill.GetPattern();
		int foregroundIndex;
		int backgroundIndex;
		// Pattern values 19 and 20 take the gradient path: the record states Solid, with the
		// gradient's nearest palette index as foreground and 65 as background.
		if ((int)pattern == 19 || (int)pattern == 20)
		{
			pattern = SpreadsheetGear.Pattern.Solid;
			foregroundIndex = fill.Gradient().GetNearestColorIndex();
			backgroundIndex = 65;
		}
		else
		{
			// Palette indexes are swapped for the patterns Fill.IsPatterned picks, as in
			// ReadRecord; then an index of 64 or more is replaced, the foreground by 65 under
			// Solid and 64 otherwise, the background by 64 under Solid and 65 otherwise.
			foregroundIndex = fill.GetColor().GetFilePaletteIndex(base.GetWorkbook(), pattern != SpreadsheetGear.Pattern.Solid);
			backgroundIndex = fill.GetPatternColor().GetFilePaletteIndex(base.GetWorkbook(), false);
			if (global::Fill.IsPatterned(pattern))
				Utilities.Swap(ref foregroundIndex, ref backgroundIndex);
			if (foregroundIndex >= 64)
				foregroundIndex = pattern == SpreadsheetGear.Pattern.Solid ? 65 : 64;
			if (backgroundIndex >= 64)
				backgroundIndex = pattern == SpreadsheetGear.Pattern.Solid ? 64 : 65;
		}
		extra |= (uint)pattern << 26;
		// Bit 25 (33554432) is set for a cell format whose write added a group; a style format
		// never sets it.
		if (groups.GroupCount() != groupCount && !IsCellStyleXf())
			extra |= 33554432u;
		// Fill word: foreground in bits 0-6, background in bits 7-13, with the pivot button
		// already in bit 14.
		fillColors |= foregroundIndex | backgroundIndex << 7;
		((BiffStreamBase)writer).WriteUInt16(protection);
		((BiffStreamBase)writer).WriteUInt16(alignment);
		((BiffStreamBase)writer).WriteUInt16(options);
		((BiffStreamBase)writer).WriteUInt16(borderStyles);
		((BiffStreamBase)writer).WriteUInt16(borderColors);
		((BiffStreamBase)writer).WriteUInt32(extra);
		((BiffStreamBase)writer).WriteUInt16(fillColors);
		size = ((BiffStreamBase)writer).UpdateChecksum(size);
		writer.EndRecord();
		return size;
	}

	internal CellStyleRecord CellStyle()
	{
		return cellStyle;
	}

	internal void SetCellStyle(CellStyleRecord value)
	{
		cellStyle = value;
	}

	internal CellFormat CellStyleXf()
	{
		return cellStyleXf;
	}

	/// <summary>
	/// True when the parent is styleXf and masking the apply bits with the style's leaves flags
	/// unchanged, that is, the format applies no category the style does not.
	/// </summary>
	internal bool IsBasedOn(CellFormat styleXf)
	{
		if ((object)cellStyleXf != (object)styleXf || CombinedFlags(styleXf) != flags)
			return false;
		return true;
	}

	/// <summary>
	/// Keeps every non-apply bit and only those apply bits the style also has: Locked, ApplyFont
	/// and ApplyFill against a style that applies only fonts gives Locked and ApplyFont.
	/// </summary>
	internal CellFlags CombinedFlags(CellFormat styleXf)
	{
		return flags & ~CellFlags.ApplyMask | flags & (styleXf.flags & CellFlags.ApplyMask);
	}

	/// <summary>
	/// Points this referenced format at a new parent style format and re-inherits from it with
	/// reference updates. If the pool already holds an equal format, every format slot in the
	/// workbook holding this one is redirected to it with a fresh reference each, and this format
	/// releases its parts; otherwise the saved reference count is restored.
	/// </summary>
	internal void ChangeCellStyleXf(CellFormat styleXf)
	{
		uint references = base.DetachReferences();
		((SharedItem<CellFormat, CellFormatCollection>)cellStyleXf).Release();
		cellStyleXf = styleXf;
		((SharedItem<CellFormat, CellFormatCollection>)styleXf).AddReference();
		InheritFromCellStyle(true);
		CellFormat existing = base.GetPool()[this];
		if (existing != null)
		{
			// VisitFormats hands each slot by ref, so assigning item replaces the stored reference
			// in place.
			base.GetPool().GetWorkbook().VisitFormats(new StyleVisitor((ref CellFormat item) =>
			{
				if ((object)item == (object)this)
				{
					item = existing;
					((SharedItem<CellFormat, CellFormatCollection>)existing).AddReference();
				}
			}));
			OnLastRelease();
			return;
		}
		base.RestoreReferences(references);
	}

	/// <summary>
	/// Unlike ChangeCellStyleXf, no references change and nothing is inherited; only the apply bits
	/// the new style lacks are cleared.
	/// </summary>
	internal void SetCellStyleXf(CellFormat styleXf)
	{
		cellStyleXf = styleXf;
		flags = CombinedFlags(styleXf);
	}

	internal CellStyleRecord ParentCellStyle()
	{
		return cellStyleXf.CellStyle();
	}

	/// <summary>
	/// Pool of interned formats for one workbook; isCellStyleXfs separates the style-format pool
	/// from the cell-format pool and decides element names, target lists and the style bit set on
	/// items.
	/// </summary>
	internal class CellFormatCollection : SharedItem<CellFormat, CellFormatCollection>.Pool
	{
		private readonly bool isCellStyleXfs;

		internal CellFormatCollection(Workbook workbook, bool isCellStyleXfs) : base(workbook, isCellStyleXfs ? 59 : 1)
		{
			this.isCellStyleXfs = isCellStyleXfs;
		}

		internal bool IsCellStyleXfs()
		{
			return isCellStyleXfs;
		}

		/// <summary>
		/// A result cached on xf (while a copy lasts) is returned only when it holds the number
		/// format asked for; a paste of several number formats onto one target format builds the
		/// others and keeps the first in the cache. The same cache is checked in Unlocked as well.
		/// </summary>
		internal CellFormat WithNumberFormat(CellFormat xf, NumberFormat numberFormat)
		{
			CellFormat cached = ((SharedItem<CellFormat, CellFormatCollection>)xf).GetShared();
			if (cached != null && (object)cached.NumberFormat() == numberFormat)
				return cached;
			CellFormat copy = this.CreateCopy(xf);
			copy.SetNumberFormat(numberFormat);
			CellFormat result = this.Intern(copy);
			if (cached == null)
				((SharedItem<CellFormat, CellFormatCollection>)xf).SetShared(result);
			return result;
		}

		/// <summary>
		/// Builds a copy with Locked cleared, interned in the workbook's cell-format pool, and
		/// caches it on xf; a value already cached is returned instead.
		/// </summary>
		internal CellFormat Unlocked(CellFormat xf)
		{
			if (((SharedItem<CellFormat, CellFormatCollection>)xf).GetShared() != null)
				return ((SharedItem<CellFormat, CellFormatCollection>)xf).GetShared();
			CellFormat copy = this.GetWorkbook().GetCellFormats().CreateCopy(xf);
			copy.SetLocked(false);
			copy = this.GetWorkbook().GetCellFormats().Intern(copy);
			((SharedItem<CellFormat, CellFormatCollection>)xf).SetShared(copy);
			return copy;
		}

		internal override CellFormat CreateItem()
		{
			return new CellFormat(this);
		}

		/// <summary>
		/// Every format whose parent's style record is style re-inherits from that parent without
		/// adding references, so edits to a style reach the formats that defer to it.
		/// </summary>
		internal void ResetCellStyle(CellStyleRecord style)
		{
			ForEachUnordered(new System.Action<CellFormat>(xf =>
			{
				if ((object)xf.CellStyleXf().CellStyle() == (object)style)
					xf.InheritFromCellStyle(false);
			}));
		}

		/// <summary>
		/// Reads one binary format record. The style bit (4) of the protection word picks the pool:
		/// a cell format takes its parent from bits 4-15, and a style format goes to the workbook's
		/// style pool. Every result is interned and appended to the reader's cache, so later parent
		/// indexes resolve by position.
		/// </summary>
		internal CellFormat ReadRecord(BiffRecordStream reader)
		{
			FontRecord recordFont = reader.ReadFont();
			NumberFormat recordNumberFormat = reader.Workbook.Ớ().GetFromRecord(reader);
			ushort protection = ((BiffStreamBase)reader).ReadUInt16();
			CellFormat parent = null;
			CellFormatCollection target = this;
			int countBefore = reader.Cache.CellFormatList.Count;
			CellFormat xf;
			if ((protection & 4) == 0)
			{
				int parentId = protection >> 4;
				// protection 0x0031 gives parentId 3; with only two records read so far it becomes
				// 0, and a parent that is not a style format is replaced by the first record read.
				if (parentId >= reader.Cache.CellFormatList.Count)
					parentId = 0;
				parent = reader.Cache.CellFormatList[parentId];
				if (!parent.IsCellStyleXf())
					parent = reader.Cache.CellFormatList[0];
				xf = this.TakeSpare();
			}
			else
			{
				target = this.GetWorkbook().GetStyleFormats();
				xf = target.TakeSpare();
			}
			ushort alignment = ((BiffStreamBase)reader).ReadUInt16();
			// & -33 clears bit 5 (value 32) of the options word before it is decoded.
			ushort options = (ushort)(((BiffStreamBase)reader).ReadUInt16() & -33);
			ushort borderStyles = ((BiffStreamBase)reader).ReadUInt16();
			ushort borderColors = ((BiffStreamBase)reader).ReadUInt16();
			uint extra = ((BiffStreamBase)reader).ReadUInt32();
			ushort fillColors = ((BiffStreamBase)reader).ReadUInt16();
			xf.ReadRecord(parent, recordFont, recordNumberFormat, protection, alignment, options, borderStyles, borderColors, extra, fillColors);
			xf = target.Intern(xf);
			reader.Cache.CellFormatList.AddAndReference(xf);
			// The record read at position 15 becomes the default format when it is a cell format,
			// matching slot 15 in WriteRecords.
			if (countBefore == 15 && !xf.IsCellStyleXf())
				this.GetWorkbook().SetDefaultFormat(xf);
			return xf;
		}

		/// <summary>
		/// A count attribute lets CheckGrowSize size the pool ahead; only xf children are read.
		/// </summary>
		internal void ReadAll(StyleElementReader reader)
		{
			int count;
			if (reader.TryGetIntAttribute("count", out count))
				CheckGrowSize(count);
			reader.ReadChildren(new SimpleCallback(() =>
			{
				if (reader.LocalName() == "xf")
				{
					ReadXf(reader);
					return;
				}
				((XmlPartReader)reader).SkipIgnorable();
			}));
		}

		/// <summary>
		/// The element name follows the pool kind, and count is the length of items.
		/// </summary>
		internal void Write(XmlPartWriter writer, System.Collections.Generic.List<CellFormat> items)
		{
			writer.WriteStartElement(IsCellStyleXfs() ? "cellStyleXfs" : "cellXfs");
			int count = items.Count;
			writer.WriteIntAttribute("count", count);
			for (int i = 0; i < count; i++)
				items[i].Write(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The first xf read into the cell pool becomes the workbook's default format; every format
		/// is interned and referenced from the package list, whose positions are what xfId
		/// attributes in Read index.
		/// </summary>
		internal void ReadXf(StyleElementReader reader)
		{
			PooledList<CellFormat, CellFormatCollection> list = IsCellStyleXfs() ? reader.GetPackage().StyleTables.StyleFormatList : reader.GetPackage().StyleTables.CellFormatList;
			CellFormat xf = this.TakeSpare();
			xf.Read(reader);
			xf = this.Intern(xf);
			if (list.Count == 0 && !IsCellStyleXfs())
				this.GetWorkbook().SetDefaultFormat(xf);
			list.AddAndReference(xf);
		}

		/// <summary>
		/// Writes all binary format records in a fixed order: slots 0 to 15 first, where style
		/// formats take the ids their style records hand out and slot 15 holds the default cell
		/// format; then style formats with ids of 16 or more; then every other cell format with ids
		/// counted on from idCounter; last the extension records, with the record count and running
		/// value.
		/// </summary>
		internal void WriteRecords(BiffRecordStream writer)
		{
			CellFormat defaultXf = this.GetWorkbook().GetDefaultFormat();
			((IndexedItem<CellFormat>)defaultXf).SetSlotIndex(15);
			int idCounter = SlotCount;
			CellFormat[] formatSlots = new CellFormat[SlotCount];
			formatSlots[15] = defaultXf;
			AttributeGroupList groups = default(AttributeGroupList);
			this.GetWorkbook().GetStyleFormats().ForEachOrdered(new System.Action<CellFormat>(styleXf =>
			{
				// GetRecordId may advance idCounter past SlotCount; a negative id leaves the style
				// format at slot index 0, outside both writing loops.
				int id = styleXf.CellStyle().GetRecordId(ref idCounter);
				if (id >= 0)
				{
					((IndexedItem<CellFormat>)styleXf).SetSlotIndex(id);
					if (id < formatSlots.Length)
						formatSlots[id] = styleXf;
				}
				else
					((IndexedItem<CellFormat>)styleXf).SetSlotIndex(0);
			}));
			CellFormat filler = null;
			int index = 0;
			uint resultSize = 0u;
			for (int slot = 0; slot < formatSlots.Length; slot++)
			{
				CellFormat xf = formatSlots[slot];
				// Empty slots 1 to 14 all reuse one filler style format built from the Normal
				// style with all six apply bits set, written once per slot with that slot's index.
				if (xf == null && slot >= 1 && slot <= 14)
				{
					if (filler == null)
					{
						filler = this.GetWorkbook().GetStyleFormats().CreateItem();
						filler.InitializeDefault();
						filler.flags |= CellFlags.ApplyNumberFormat | CellFlags.ApplyFont | CellFlags.ApplyAlignment | CellFlags.ApplyBorder | CellFlags.ApplyFill | CellFlags.ApplyProtection;
						((SharedItem<CellFormat, CellFormatCollection>)filler).MarkModified();
					}
					xf = filler;
					((IndexedItem<CellFormat>)xf).SetSlotIndex(slot);
				}
				// index counts the records written so far and is the index extension groups store
				// for the format.
				resultSize = xf.WriteRecord(writer, resultSize, ref groups, index++);
			}
			this.GetWorkbook().GetStyleFormats().ForEachOrdered(new System.Action<CellFormat>(styleXf =>
			{
				if (((IndexedItem<CellFormat>)styleXf).GetSlotIndex() >= SlotCount)
					resultSize = styleXf.WriteRecord(writer, resultSize, ref groups, index++);
			}));
			// Cell formats take ids that continue after the style formats, from SlotCount or
			// higher.
			this.ForEachOrdered(new System.Action<CellFormat>(xf =>
			{
				if ((object)xf != (object)defaultXf)
				{
					((IndexedItem<CellFormat>)xf).SetSlotIndex(idCounter++);
					resultSize = xf.WriteRecord(writer, resultSize, ref groups, index++);
				}
			}));
			groups.WriteRecords(writer, index, resultSize);
		}
	}

	/// <summary>
	/// One extension entry for a format record: a kind plus a color, a small value (theme font or
	/// indent) or a gradient, depending on the constructor used.
	/// </summary>
	internal struct CellFormatAttribute
	{
		private AttributeKind kind;
		private ColorSpec color;
		private byte value;
		private Fill.GradientFill gradient;

		private SpreadsheetGear.Themes.ThemeFont FontScheme()
		{
			return (SpreadsheetGear.Themes.ThemeFont)value;
		}

		private void SetFontScheme(SpreadsheetGear.Themes.ThemeFont themeFont)
		{
			value = (byte)themeFont;
		}

		internal CellFormatAttribute(AttributeKind kind, ColorSpec color)
		{
			this.kind = kind;
			this.color = color;
			value = 0;
			gradient = null;
		}

		internal CellFormatAttribute(AttributeKind kind, SpreadsheetGear.Themes.ThemeFont themeFont)
		{
			this.kind = kind;
			color = default(ColorSpec);
			value = 0;
			gradient = null;
			SetFontScheme(themeFont);
		}

		internal CellFormatAttribute(AttributeKind kind, int value)
		{
			this.kind = kind;
			color = default(ColorSpec);
			this.value = (byte)value;
			gradient = null;
		}

		internal CellFormatAttribute(AttributeKind kind, Fill.GradientFill gradient)
		{
			this.kind = kind;
			color = default(ColorSpec);
			value = 0;
			this.gradient = gradient;
		}

		/// <summary>
		/// Each entry starts with its kind; fixed-size entries then give their total byte length: 2
		/// + 2 + 1 = 5 for a theme font, 2 + 2 + 2 = 6 for an indent, and 2 + 2 + 2 + 6 + 8 = 20
		/// for a color. A gradient writes the rest itself.
		/// </summary>
		internal void Write(BiffRecordStream writer)
		{
			switch (kind)
			{
				case AttributeKind.FontScheme:
					((BiffStreamBase)writer).WriteUInt16((int)kind);
					((BiffStreamBase)writer).WriteUInt16(5);
					writer.WriteByte((int)FontScheme());
					return;
				case AttributeKind.Indent:
					((BiffStreamBase)writer).WriteUInt16((int)kind);
					((BiffStreamBase)writer).WriteUInt16(6);
					((BiffStreamBase)writer).WriteUInt16((int)value);
					return;
				case AttributeKind.GradientFill:
					((BiffStreamBase)writer).WriteUInt16((int)kind);
					gradient.WriteBinary(writer);
					return;
				default:
					((BiffStreamBase)writer).WriteUInt16((int)kind);
					((BiffStreamBase)writer).WriteUInt16(20);
					((BiffStreamBase)writer).WriteUInt16((int)color.GetKind());
					// Six bytes follow the color kind: zeros for Automatic, two zeros and packed
					// RGB for Rgb (R 0x12, G 0x34, B 0x56 pack to 0x563412), and otherwise a
					// scaled tint and the scheme index with light and dark swapped.
					switch (color.GetKind())
					{
						case ColorSpec.ColorKind.Automatic:
							((BiffStreamBase)writer).WriteZeros(6);
							break;
						case ColorSpec.ColorKind.Rgb:
							((BiffStreamBase)writer).WriteZeros(2);
							SpreadsheetGear.Color rgb = color.GetColor();
							int packed = rgb.R | rgb.G << 8 | rgb.B << 16;
							writer.WriteInt32(packed);
							break;
						default:
							writer.WriteInt16((int)ColorSpec.ScaleTint(color.GetTint()));
							SpreadsheetGear.Themes.ColorSchemeIndex schemeIndex = color.GetStoredIndex();
							ColorSchemeMapper.SwapLightDark(ref schemeIndex);
							writer.WriteInt32((int)schemeIndex);
							break;
					}
					((BiffStreamBase)writer).WriteZeros(8);
					return;
			}
		}

		/// <summary>
		/// Attributes gathered for one written format record, keyed by that record's index.
		/// </summary>
		internal class AttributeGroup
		{
			private CellFormat owner;
			private int index;
			private System.Collections.Generic.List<CellFormatAttribute> attributes;

			internal CellFormat Owner()
			{
				return owner;
			}

			internal int Index()
			{
				return index;
			}

			internal AttributeGroup(CellFormat owner, int index)
			{
				this.owner = owner;
				this.index = index;
				attributes = new System.Collections.Generic.List<CellFormatAttribute>();
			}

			internal void Add(ref CellFormatAttribute attribute)
			{
				attributes.Add(attribute);
			}

			internal void Add(CellFormatAttribute attribute)
			{
				attributes.Add(attribute);
			}

			internal bool Matches(CellFormat xf, int xfIndex)
			{
				return (object)owner == (object)Owner() && index == xfIndex;
			}

			/// <summary>
			/// Writes the group as its own extension record carrying the record index and the
			/// attribute count.
			/// </summary>
			internal void WriteRecord(BiffRecordStream writer)
			{
				writer.BeginRecord(BiffRecordStream.RecordType.XfExt);
				((BiffStreamBase)writer).WriteUInt16(2173);
				((BiffStreamBase)writer).WriteZeros(12);
				((BiffStreamBase)writer).WriteUInt16(index);
				((BiffStreamBase)writer).WriteZeros(2);
				((BiffStreamBase)writer).WriteUInt16(attributes.Count);
				for (int i = 0; i < attributes.Count; i++)
					attributes[i].Write(writer);
				writer.EndRecord();
			}

			/// <summary>
			/// Writes nothing for an empty group; otherwise a four-word header ending in the count,
			/// then the attributes.
			/// </summary>
			internal void WriteInline(BiffRecordStream writer)
			{
				int count = attributes.Count;
				if (count != 0)
				{
					((BiffStreamBase)writer).WriteUInt16(0);
					((BiffStreamBase)writer).WriteUInt16(65535);
					((BiffStreamBase)writer).WriteUInt16(0);
					((BiffStreamBase)writer).WriteUInt16(count);
					for (int i = 0; i < count; i++)
						attributes[i].Write(writer);
				}
			}
		}
	}

	/// <summary>
	/// A struct around a lazily created list, so it is passed by ref through WriteRecord; a copy
	/// taken before the first Add would not see the list created later.
	/// </summary>
	internal struct AttributeGroupList
	{
		private System.Collections.Generic.List<CellFormatAttribute.AttributeGroup> groups;

		internal int GroupCount()
		{
			if (groups == null)
				return 0;
			return groups.Count;
		}

		/// <summary>
		/// Attributes are kept only when the workbook set's isOptionEnabled is on; otherwise Add
		/// does nothing and no extension records follow. A new group starts only when the last
		/// group does not match.
		/// </summary>
		internal void Add(CellFormat xf, int index, CellFormatAttribute attribute)
		{
			if (((SharedItem<CellFormat, CellFormatCollection>)xf).GetWorkbookSet().isOptionEnabled)
			{
				if (groups == null)
					groups = new System.Collections.Generic.List<CellFormatAttribute.AttributeGroup>();
				CellFormatAttribute.AttributeGroup group = null;
				if (groups.Count == 0 || !(group = groups[groups.Count - 1]).Matches(xf, index))
					groups.Add(group = new CellFormatAttribute.AttributeGroup(xf, index));
				group.Add(ref attribute);
			}
		}

		/// <summary>
		/// Nothing is written when no group was ever added; otherwise a header record with the
		/// record count and running value precedes the group records.
		/// </summary>
		internal void WriteRecords(BiffRecordStream writer, int count, uint size)
		{
			if (groups != null)
			{
				writer.BeginRecord(BiffRecordStream.RecordType.XfCrc);
				((BiffStreamBase)writer).WriteUInt16(2172);
				((BiffStreamBase)writer).WriteZeros(12);
				((BiffStreamBase)writer).WriteUInt16(count);
				((BiffStreamBase)writer).WriteUInt32(size);
				writer.EndRecord();
				for (int i = 0; i < groups.Count; i++)
					groups[i].WriteRecord(writer);
			}
		}
	}

	/// <summary>
	/// In-memory flag bits; their values differ from the bit positions of the binary record, which
	/// ReadRecord and WriteRecord map one by one.
	/// </summary>
	[System.Flags]
	internal enum CellFlags : ushort
	{
		None = 0,
		Locked = 1,
		Hidden = 2,
		IsCellStyleXf = 4,
		QuotePrefix = 8,
		WrapText = 16,
		JustifyLastLine = 32,
		ShrinkToFit = 64,
		ApplyNumberFormat = 128,
		ApplyFont = 256,
		ApplyAlignment = 512,
		ApplyBorder = 1024,
		ApplyFill = 2048,
		ApplyProtection = 4096,
		PivotButton = 8192,
		/// <summary>
		/// ApplyMask = 128 + 256 + 512 + 1024 + 2048 + 4096 = 8064, the six Apply bits;
		/// AlignmentMask = 16 + 32 + 64 = 112; ProtectionMask = 1 + 2 = 3.
		/// </summary>
		ApplyMask = 8064,
		AlignmentMask = 112,
		ProtectionMask = 3,
	}

	/// <summary>
	/// Kinds of extension attributes; these byte values are what ReadExtensions reads and
	/// CellFormatAttribute.Write emits.
	/// </summary>
	internal enum AttributeKind : byte
	{
		LegacyForegroundColor = 0,
		LegacyBackgroundColor = 1,
		ForegroundColor = 4,
		BackgroundColor = 5,
		GradientFill = 6,
		TopBorderColor = 7,
		BottomBorderColor = 8,
		LeftBorderColor = 9,
		RightBorderColor = 10,
		DiagonalBorderColor = 11,
		TextColor = 13,
		FontScheme = 14,
		Indent = 15,
	}
}
