/// <summary>
/// Holds one cell or style format as a set of shared font, number format, border and fill objects
/// plus packed flags and alignment bytes, with cell formats linked to a parent style format through
/// parent. Non-style formats compare by these fields, with the shared objects compared by
/// reference, while a style format equals only itself. The Collection builds copies with 엀, edits
/// them, passes them to 읎 and uses 읎's result as the format. Values reach a format from xf XML
/// through the nested reader classes, from binary records through ReadRecord, InitializeFromRecord
/// and ReadExtendedProperties, or from the parent through InheritFromParent. On save, WriteRecords
/// numbers styles before cell formats, and WriteRecord gathers values that do not fit a record into
/// an ExtensionWriter that is written after all records.
/// </summary>
internal class CellFormat : sg_錁<CellFormat, CellFormat.Collection>, sg_裦<CellFormat> {
    /// <summary>
    /// Packs the boolean settings, the style marker and the six apply bits into one ushort-sized
    /// value; FormatFlags gives the bit positions and the masks used when copying from a parent.
    /// </summary>
    private CellFormat.FormatFlags flags;
    private byte horizontalAlignment;
    private byte verticalAlignment;
    /// <summary>
    /// Stored encoded: 0 to 90 as given and a negative angle a as 90 - a, so -45 is kept as 135;
    /// GetRotation undoes this and returns 255 for anything stored above 180.
    /// </summary>
    private byte rotation;
    private byte indent;
    private byte readingOrder;
    /// <summary>
    /// Font, borders and fill are shared objects held by reference; the setters and
    /// InheritFromParent call 哑 on a newly attached one and 圦 on the one dropped when bjr() or 噟()
    /// is nonzero, and 歜 calls 圦 on all of them.
    /// </summary>
    private sg_臧 font;
    private sg_芮 numberFormat;
    private sg_瀆 borders;
    private sg_脠 fill;
    /// <summary>
    /// Style formats set up by Initialize, ReadXml or InitializeFromRecord have no parent; cell
    /// formats point at a style format whose values fill in any category that neither format marks
    /// with an apply bit.
    /// </summary>
    private CellFormat parent;
    private sg_껽 style;
    /// <summary>
    /// Caller-supplied object; like style, it takes no part in hashing or equality, so two formats
    /// differing only here compare equal.
    /// </summary>
    private object tag;
    /// <summary>
    /// Non-style formats hash the same fields that the equality method compares, the shared objects
    /// through their own hash methods and the bytes as ints, so formats accepted as equal also hash
    /// alike; style formats fall back to 쐲().
    /// </summary>
    public override int GetHashCode() {
        if (!IsStyle()) {
            return sg_詴.쐲(sg_詴.쐲(sg_詴.쐲(sg_詴.쐲(font.쐲(), numberFormat.엀(), borders.쐲(), fill.쐲()), (int)(ushort)flags, (int)horizontalAlignment, (int)verticalAlignment), (int)readingOrder, (int)indent, parent.쐲()), (int)rotation);
        }
        return this.쐲();
    }
    internal bool HasBorderOrFill() {
        return borders.쯸() || fill.욇();
    }
    /// <summary>
    /// Non-style formats are equal when they share the same font, number format, borders, fill and
    /// parent objects by reference and every flag and alignment byte matches. A style format equals
    /// only itself, so two styles with identical settings stay distinct.
    /// </summary>
    bool sg_裦<CellFormat>.芮(CellFormat other) {
        if (!IsStyle()) {
            return (object)font == (object)other.font && (object)numberFormat == (object)other.numberFormat && (object)borders == (object)other.borders && (object)fill == (object)other.fill && flags == other.flags && horizontalAlignment == other.horizontalAlignment && verticalAlignment == other.verticalAlignment && readingOrder == other.readingOrder && rotation == other.rotation && indent == other.indent && (object)parent == (object)other.parent;
        }
        return (object)this == (object)other;
    }
    internal CellFormat(CellFormat.Collection collection) : base(collection) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetJustifyLastLine() {
        return (flags & CellFormat.FormatFlags.JustifyLastLine) != 0;
    }
    /// <summary>
    /// Like every flag setter here, true sets the bit and false clears it; no other bit changes and
    /// no 埭() call follows.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetJustifyLastLine(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.JustifyLastLine;
            return;
        }
        flags &= ~CellFormat.FormatFlags.JustifyLastLine;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_臧 GetFont() {
        return font;
    }
    /// <summary>
    /// When bjr() is nonzero, 哑 runs on the incoming font before 圦 runs on the outgoing one, so
    /// when value is already the current font it receives 哑 first; with bjr() zero the field is
    /// replaced with no calls. Null is accepted on either side.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFont(sg_臧 value) {
        if (bjr() != 0u) {
            if (value != null) {
                value.哑();
            }
            if (font != null) {
                font.圦();
            }
        }
        font = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_芮 GetNumberFormat() {
        return numberFormat;
    }
    /// <summary>
    /// Unlike SetFont, SetBorders and SetFill, the number format is stored with no 哑 or 圦 call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNumberFormat(sg_芮 value) {
        numberFormat = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetHidden() {
        return (flags & CellFormat.FormatFlags.Hidden) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHidden(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.Hidden;
            return;
        }
        flags &= ~CellFormat.FormatFlags.Hidden;
    }
    /// <summary>
    /// The style bit is set by Initialize, ReadXml or InitializeFromRecord according to the owning
    /// collection or the record, and cleared by 툰 when a style is copied into a cell-format
    /// collection.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsStyle() {
        return (flags & CellFormat.FormatFlags.IsStyle) != 0;
    }
    /// <summary>
    /// HasQuotePrefix and GetQuotePrefix read the same bit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasQuotePrefix() {
        return (flags & CellFormat.FormatFlags.QuotePrefix) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetLocked() {
        return (flags & CellFormat.FormatFlags.Locked) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLocked(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.Locked;
            return;
        }
        flags &= ~CellFormat.FormatFlags.Locked;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.HAlign GetHorizontalAlignment() {
        return (SpreadsheetGear.HAlign)horizontalAlignment;
    }
    /// <summary>
    /// The enum value is cast straight to a byte with no range check, and GetHorizontalAlignment
    /// casts it back.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHorizontalAlignment(SpreadsheetGear.HAlign value) {
        horizontalAlignment = (byte)(int)value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetIndent() {
        return indent;
    }
    /// <summary>
    /// Only the low 8 bits are kept, so 300 is stored as 44.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndent(int value) {
        indent = (byte)value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_瀆 GetBorders() {
        return borders;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBorders(sg_瀆 value) {
        if (bjr() != 0u) {
            if (value != null) {
                value.哑();
            }
            if (borders != null) {
                borders.圦();
            }
        }
        borders = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_脠 GetFill() {
        return fill;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFill(sg_脠 value) {
        if (bjr() != 0u) {
            if (value != null) {
                value.哑();
            }
            if (fill != null) {
                fill.圦();
            }
        }
        fill = value;
    }
    /// <summary>
    /// Traces: stored 45 returns 45; stored 135 returns 90 - 135 = -45; stored 200 returns 255.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRotation() {
        int value = rotation;
        if (value <= 90) {
            return value;
        }
        if (value <= 180) {
            return 90 - value;
        }
        return 255;
    }
    /// <summary>
    /// Negative angles are stored as 90 minus the angle, so -1 to -90 occupy 91 to 180 above the
    /// positive range; non-negative values are stored as given, so 255 comes back as 255 and values
    /// over 255 keep only their low byte.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRotation(int value) {
        if (value >= 0) {
            rotation = (byte)value;
            return;
        }
        rotation = (byte)(90 - value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetQuotePrefix() {
        return (flags & CellFormat.FormatFlags.QuotePrefix) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetQuotePrefix(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.QuotePrefix;
            return;
        }
        flags &= ~CellFormat.FormatFlags.QuotePrefix;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetReadingOrder() {
        return readingOrder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetReadingOrder(int value) {
        readingOrder = (byte)value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetShrinkToFit() {
        return (flags & CellFormat.FormatFlags.ShrinkToFit) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShrinkToFit(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ShrinkToFit;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ShrinkToFit;
    }
    /// <summary>
    /// Returns the instance itself.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override CellFormat 킢() {
        return this;
    }
    /// <summary>
    /// The six apply flags mark which categories this format sets itself rather than taking from
    /// its parent; InheritFromParent, FlagsForParent and both writers consult them.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyNumberFormat() {
        return (flags & CellFormat.FormatFlags.ApplyNumberFormat) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyNumberFormat(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyNumberFormat;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyNumberFormat;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyFont() {
        return (flags & CellFormat.FormatFlags.ApplyFont) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyFont(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyFont;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyFont;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyAlignment() {
        return (flags & CellFormat.FormatFlags.ApplyAlignment) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyAlignment(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyAlignment;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyAlignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyBorder() {
        return (flags & CellFormat.FormatFlags.ApplyBorder) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyBorder(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyBorder;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyFill() {
        return (flags & CellFormat.FormatFlags.ApplyFill) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyFill(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyFill;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyFill;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetApplyProtection() {
        return (flags & CellFormat.FormatFlags.ApplyProtection) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApplyProtection(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.ApplyProtection;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyProtection;
    }
    /// <summary>
    /// Each GetInherit/SetInherit pair is the negation of the matching apply pair over the same
    /// bit: inherit true means the apply bit is clear.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritNumberFormat() {
        return (flags & CellFormat.FormatFlags.ApplyNumberFormat) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritNumberFormat(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyNumberFormat;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyNumberFormat;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritFont() {
        return (flags & CellFormat.FormatFlags.ApplyFont) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritFont(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyFont;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyFont;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritAlignment() {
        return (flags & CellFormat.FormatFlags.ApplyAlignment) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritAlignment(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyAlignment;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyAlignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritBorder() {
        return (flags & CellFormat.FormatFlags.ApplyBorder) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritBorder(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyBorder;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyBorder;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritFill() {
        return (flags & CellFormat.FormatFlags.ApplyFill) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritFill(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyFill;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyFill;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetInheritProtection() {
        return (flags & CellFormat.FormatFlags.ApplyProtection) == 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetInheritProtection(bool value) {
        if (!value) {
            flags |= CellFormat.FormatFlags.ApplyProtection;
            return;
        }
        flags &= ~CellFormat.FormatFlags.ApplyProtection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal object GetTag() {
        return tag;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTag(object value) {
        tag = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SpreadsheetGear.VAlign GetVerticalAlignment() {
        return (SpreadsheetGear.VAlign)verticalAlignment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVerticalAlignment(SpreadsheetGear.VAlign value) {
        verticalAlignment = (byte)(int)value;
    }
    /// <summary>
    /// Tests the stored byte, so any nonzero encoding, including 255 or a stored negative angle
    /// such as 135, counts as rotated.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsRotated() {
        return rotation != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetWrapText() {
        return (flags & CellFormat.FormatFlags.WrapText) != 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetWrapText(bool value) {
        if (value) {
            flags |= CellFormat.FormatFlags.WrapText;
            return;
        }
        flags &= ~CellFormat.FormatFlags.WrapText;
    }
    /// <summary>
    /// Passes the absolute rotation to 千().쐲, so -45 and 45 both pass 45, then calls 哑 on each
    /// attached font, borders, fill and parent; 歜 calls 圦 on the same four references.
    /// </summary>
    internal override void 檕() {
        千().쐲(System.Math.Abs(GetRotation()));
        if (font != null) {
            font.哑();
        }
        if (borders != null) {
            borders.哑();
        }
        if (fill != null) {
            fill.哑();
        }
        if (parent != null) {
            parent.哑();
        }
    }
    /// <summary>
    /// After the base step, drops the shared references, the number format, the style and the
    /// parent without calling 圦 on any of them.
    /// </summary>
    internal override void 텩() {
        base.텩();
        font = null;
        fill = null;
        borders = null;
        numberFormat = null;
        SetStyle(null);
        parent = null;
    }
    /// <summary>
    /// Copies source into this format. Font, borders and fill are resolved through the matching
    /// collections of 千() with 정, and the number format object is reused only when both formats
    /// share the same 千() result, otherwise it is passed through 千().ᭋ().쐲. Flags and alignment
    /// bytes are copied as they are before the parent is decided.
    /// </summary>
    internal override void 툰(CellFormat source) {
        font = 千().cem().정(source.font);
        numberFormat = (object)千() == (object)source.千() ? source.numberFormat : 千().ᭋ().쐲(source.numberFormat);
        borders = 千().cet().정(source.borders);
        fill = 千().ceu().정(source.fill);
        flags = source.flags;
        horizontalAlignment = source.horizontalAlignment;
        verticalAlignment = source.verticalAlignment;
        readingOrder = source.readingOrder;
        rotation = source.rotation;
        indent = source.indent;
        // When a style lands in a collection that is not a style collection it becomes a cell
        // format: the style marker and all apply bits are cleared and the source style becomes its
        // parent. A style copied into a style collection keeps whatever parent this format already
        // held.
        if (IsStyle()) {
            if (!剼().IsStyleCollection()) {
                flags &= ~(CellFormat.FormatFlags.ApplyMask | CellFormat.FormatFlags.IsStyle);
                parent = source;
            }
        } else if ((object)剼() == (object)source.剼()) {
            parent = source.parent;
        } else {
            sg_껽.abz styles = 千().칍();
            sg_껽 sourceStyle = source.parent.GetStyle();
            if (sourceStyle.읎()) {
                sg_껽 builtInStyle = styles.쐲(sourceStyle.죜(), sourceStyle.즣());
                parent = builtInStyle.첿();
            } else {
                sg_껽 matchingStyle = styles.즣(sourceStyle);
                if (matchingStyle == null) {
                    matchingStyle = styles.쓹(sourceStyle);
                    matchingStyle.哑();
                }
                parent = matchingStyle.첿();
            }
        }
        // 埭() runs last, once every field including the parent is settled.
        埭();
    }
    /// <summary>
    /// Compares by reference, the same way equality treats borders.
    /// </summary>
    internal bool HasSameBorders(CellFormat other) {
        return (object)borders == (object)other.borders;
    }
    internal void CopyBorders(CellFormat other) {
        borders = other.borders;
    }
    /// <summary>
    /// borders.쐲(changes) returns the same object when nothing changes, and then this format is
    /// returned as it is. Otherwise a copy of this format gets the new borders and goes to the
    /// owning collection's 읎, whose result is returned, so callers must use the returned format
    /// rather than expect this one to have changed.
    /// </summary>
    internal CellFormat WithBorders(sg_漿[] changes) {
        sg_瀆 newBorders = borders.쐲(changes);
        if ((object)newBorders != (object)borders) {
            CellFormat.Collection collection = 剼();
            CellFormat copy = collection.엀(this);
            copy.borders = newBorders;
            return collection.읎(copy);
        }
        return this;
    }
    /// <summary>
    /// Follows the same copy-and-submit pattern as WithBorders, combining with
    /// borders.엀(other.borders).
    /// </summary>
    internal CellFormat MergeBorders(CellFormat other) {
        sg_瀆 newBorders = borders.엀(other.borders);
        if ((object)newBorders != (object)borders) {
            CellFormat.Collection collection = 剼();
            CellFormat copy = collection.엀(this);
            copy.borders = newBorders;
            return collection.읎(copy);
        }
        return this;
    }
    /// <summary>
    /// Example: first = Locked, second = Locked|ApplyFont and flag = ApplyFont give false, so a
    /// category the parent sets itself is not copied by InheritFromParent.
    /// </summary>
    private static bool NeitherHasFlag(CellFormat.FormatFlags first, CellFormat.FormatFlags second, CellFormat.FormatFlags flag) {
        if ((first & flag) == 0 && (second & flag) == 0) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// For each of the six categories, copies the parent's values into this format only when
    /// neither format has that category's apply bit. Example: with this format's flags Locked (1)
    /// and the parent's Locked|ApplyFont (257), the font is kept while number format, alignment,
    /// borders, fill and protection come from the parent. The parent must be non-null.
    /// </summary>
    internal void InheritFromParent(bool forceReferences) {
        uint saved = 噟();
        // The 哑/圦 calls run when 噟() returned nonzero or the caller forces them; ChangeParent
        // forces them and StyleRefresher does not. The value from 噟() is handed back to base.쐲 at
        // the end.
        bool adjustReferences = saved != 0u | forceReferences;
        CellFormat parentFormat = GetParent();
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyNumberFormat)) {
            numberFormat = parentFormat.numberFormat;
        }
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyFont)) {
            sg_臧 parentFont = GetParent().font;
            if (adjustReferences) {
                // 哑 on the parent's font comes before 圦 on the current one, so when both are the
                // same object it receives 哑 first; the current font must be non-null here.
                parentFont.哑();
                font.圦();
            }
            font = parentFont;
        }
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyAlignment)) {
            // Only the WrapText, JustifyLastLine and ShrinkToFit bits are replaced from the
            // parent; other flags keep this format's values, and the reading order is not part of
            // this copy.
            flags = flags & ~CellFormat.FormatFlags.AlignmentMask | parentFormat.flags & CellFormat.FormatFlags.AlignmentMask;
            horizontalAlignment = parentFormat.horizontalAlignment;
            verticalAlignment = parentFormat.verticalAlignment;
            indent = parentFormat.indent;
            rotation = parentFormat.rotation;
        }
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyBorder)) {
            sg_瀆 parentBorders = GetParent().borders;
            if (adjustReferences) {
                parentBorders.哑();
                borders.圦();
            }
            borders = parentBorders;
        }
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyFill)) {
            sg_脠 parentFill = GetParent().fill;
            if (adjustReferences) {
                parentFill.哑();
                fill.圦();
            }
            fill = parentFill;
        }
        if (NeitherHasFlag(GetFlags(), parentFormat.GetFlags(), CellFormat.FormatFlags.ApplyProtection)) {
            // ProtectionMask covers Locked and Hidden; for example, this format's 1 (Locked) and
            // the parent's 2 (Hidden) give (1 & ~3) | (2 & 3) = 2.
            flags = flags & ~CellFormat.FormatFlags.ProtectionMask | parentFormat.flags & CellFormat.FormatFlags.ProtectionMask;
        }
        base.쐲(saved);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat.FormatFlags GetFlags() {
        return flags;
    }
    /// <summary>
    /// Replaces the whole set, including the style bit and the apply bits, with no further checks.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlags(CellFormat.FormatFlags value) {
        flags = value;
    }
    /// <summary>
    /// Creates the working copy from the current font through 千().cem().엀 on the first call and
    /// returns the same copy afterwards, so several extension entries edit one object; the copy is
    /// attached to this format later, by ReadExtendedProperties.
    /// </summary>
    internal sg_臧 EnsureFontCopy(ref sg_臧 copy) {
        if (copy == null) {
            copy = 千().cem().엀(font);
        }
        return copy;
    }
    internal sg_脠 EnsureFillCopy(ref sg_脠 copy) {
        if (copy == null) {
            copy = 千().ceu().엀(fill);
        }
        return copy;
    }
    /// <summary>
    /// Makes a working copy of the borders on first use, reads one color from the reader into the
    /// border at index, and stores that border back into the copy.
    /// </summary>
    internal void ReadBorderColor(sg_氣 reader, ref sg_瀆 newBorders, SpreadsheetGear.BordersIndex index) {
        if (newBorders == null) {
            newBorders = 千().cet().엀(borders);
        }
        sg_漿 border = newBorders.쐲(index);
        border.쐲(ReadColor(reader));
        newBorders.쐲(index, border);
    }
    /// <summary>
    /// Reads count entries, each a type byte followed by a value the loop discards, then
    /// type-specific data. Edits collect in working copies of the font, fill and borders, and only
    /// the categories touched get a copy. Example: entries TextColor then TopBorderColor create one
    /// font copy and one border copy and leave the fill as it is.
    /// </summary>
    internal void ReadExtendedProperties(sg_氣 reader, int count) {
        sg_臧 newFont = null;
        sg_脠 newFill = null;
        sg_瀆 newBorders = null;
        for (int i = 0; i < count; i++) {
            CellFormat.ExtensionType type = (CellFormat.ExtensionType)(byte)reader.ᭋ();
            reader.ᭋ();
            switch (type) {
            case CellFormat.ExtensionType.FillPrimary:
                EnsureFillCopy(ref newFill).쐲(ReadFillColor(reader));
                continue;
            case CellFormat.ExtensionType.FillSecondary:
                EnsureFillCopy(ref newFill).쓹(ReadFillColor(reader));
                continue;
            // For a solid pattern the foreground color goes through 쐲 and the background through
            // 쓹; for any other pattern the two slots swap, as both cases show.
            case CellFormat.ExtensionType.ForegroundColor:
                EnsureFillCopy(ref newFill);
                if (newFill.정() == SpreadsheetGear.Pattern.Solid) {
                    newFill.쐲(ReadColor(reader));
                    continue;
                }
                newFill.쓹(ReadColor(reader));
                continue;
            case CellFormat.ExtensionType.BackgroundColor:
                EnsureFillCopy(ref newFill);
                if (newFill.정() == SpreadsheetGear.Pattern.Solid) {
                    newFill.쓹(ReadColor(reader));
                    continue;
                }
                newFill.쐲(ReadColor(reader));
                continue;
            case CellFormat.ExtensionType.TextColor:
                EnsureFontCopy(ref newFont).쐲(ReadColor(reader));
                continue;
            case CellFormat.ExtensionType.FontScheme:
                EnsureFontCopy(ref newFont).쓹((SpreadsheetGear.Themes.ThemeFont)(int)reader.힡());
                continue;
            case CellFormat.ExtensionType.TopBorderColor:
                ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeTop);
                continue;
            case CellFormat.ExtensionType.BottomBorderColor:
                ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeBottom);
                continue;
            case CellFormat.ExtensionType.LeftBorderColor:
                ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeLeft);
                continue;
            case CellFormat.ExtensionType.RightBorderColor:
                ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.EdgeRight);
                continue;
            // The diagonal color goes to the down diagonal when newBorders.죜() holds, otherwise to
            // the up diagonal when 즣() holds; when neither holds, no border changes.
            case CellFormat.ExtensionType.DiagonalBorderColor:
                if (newBorders == null) {
                    newBorders = 千().cet().엀(borders);
                }
                if (newBorders.죜()) {
                    ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.DiagonalDown);
                    continue;
                }
                if (!newBorders.즣()) {
                    continue;
                }
                ReadBorderColor(reader, ref newBorders, SpreadsheetGear.BordersIndex.DiagonalUp);
                continue;
            // Indent is written straight to the field, not through a copy, so a value above 15
            // that WriteRecord moved into an extension comes back here in full.
            case CellFormat.ExtensionType.Indent:
                indent = (byte)reader.ᭋ();
                continue;
            }
            // Any type not listed above, including Gradient, resets the working fill with 첿() and
            // hands the reader to the fill's 읎() result to read its data.
            EnsureFillCopy(ref newFill).첿();
            newFill.읎().쐲(reader);
        }
        // Each working copy is passed to its collection's 읎 and attached through the setter, so
        // the 哑/圦 handling in SetFont, SetFill and SetBorders applies.
        if (newFont != null) {
            SetFont(千().cem().읎(newFont));
        }
        if (newFill != null) {
            SetFill(千().ceu().읎(newFill));
        }
        if (newBorders != null) {
            SetBorders(千().cet().읎(newBorders));
        }
    }
    internal sg_籶 ReadColor(sg_氣 reader) {
        return reader.쬱();
    }
    internal sg_籶 ReadFillColor(sg_氣 reader) {
        return reader.쩪();
    }
    /// <summary>
    /// Unpacks a binary format record. protectionBits: bit 0 Locked, 1 Hidden, 2 style, 3
    /// QuotePrefix. alignmentBits: bits 0-2 horizontal, 3 WrapText, 4-6 vertical, 7
    /// JustifyLastLine, 8-15 rotation. attributeBits: bits 0-3 indent, 4 ShrinkToFit, 6-7 reading
    /// order, and 10-15 the apply bits for number format, font, alignment, border, fill and
    /// protection. Bit 14 of fillColors is PivotButton. Record bit positions differ from
    /// FormatFlags, so each bit is mapped one by one.
    /// </summary>
    internal void InitializeFromRecord(CellFormat parentFormat, sg_臧 recordFont, sg_芮 recordNumberFormat, ushort protectionBits, ushort alignmentBits, ushort attributeBits, ushort borderStyles, ushort borderColors, uint borderAndFill, ushort fillColors) {
        parent = parentFormat;
        SetFont(recordFont);
        numberFormat = recordNumberFormat;
        CellFormat.FormatFlags newFlags = CellFormat.FormatFlags.None;
        if ((protectionBits & 1) != 0) {
            newFlags |= CellFormat.FormatFlags.Locked;
        }
        if ((protectionBits & 2) != 0) {
            newFlags |= CellFormat.FormatFlags.Hidden;
        }
        if ((protectionBits & 4) != 0) {
            newFlags |= CellFormat.FormatFlags.IsStyle;
        }
        if ((protectionBits & 8) != 0) {
            newFlags |= CellFormat.FormatFlags.QuotePrefix;
        }
        // Example: alignmentBits 0x02A3 gives horizontal 3, no wrap, vertical 0x2A & 7 = 2,
        // JustifyLastLine set, and rotation 2.
        horizontalAlignment = (byte)(alignmentBits & 7);
        if ((alignmentBits & 8) != 0) {
            newFlags |= CellFormat.FormatFlags.WrapText;
        }
        verticalAlignment = (byte)(alignmentBits >> 4 & 7);
        if ((alignmentBits & 128) != 0) {
            newFlags |= CellFormat.FormatFlags.JustifyLastLine;
        }
        rotation = (byte)(alignmentBits >> 8);
        indent = (byte)(attributeBits & 15);
        if ((attributeBits & 16) != 0) {
            newFlags |= CellFormat.FormatFlags.ShrinkToFit;
        }
        readingOrder = (byte)((attributeBits & 192) >> 6);
        if ((attributeBits & 1024) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyNumberFormat;
        }
        if ((attributeBits & 2048) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyFont;
        }
        if ((attributeBits & 4096) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyAlignment;
        }
        if ((attributeBits & 8192) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyBorder;
        }
        if ((attributeBits & 16384) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyFill;
        }
        if ((attributeBits & 32768) != 0) {
            newFlags |= CellFormat.FormatFlags.ApplyProtection;
        }
        if ((fillColors & 16384) != 0) {
            newFlags |= CellFormat.FormatFlags.PivotButton;
        }
        flags = newFlags;
        // Border styles take four bits each in borderStyles (left 0-3, right 4-7, top 8-11, bottom
        // 12-15). Colors are seven-bit indices: left and right in borderColors bits 0-6 and 7-13,
        // and top, bottom and diagonal in borderAndFill bits 0-6, 7-13 and 14-20, with the
        // diagonal style in bits 21-24.
        sg_漿 bottom = sg_漿.쐲((sg_湸)(borderStyles >> 12 & 15), sg_ꍔ.죜((int)borderAndFill >>> 7 & 127));
        sg_漿 diagonal = sg_漿.쐲((sg_湸)(int)(borderAndFill >> 21 & 15u), sg_ꍔ.죜((int)borderAndFill >>> 14 & 127));
        sg_漿 left = sg_漿.쐲((sg_湸)(borderStyles & 15), sg_ꍔ.죜(borderColors & 127));
        sg_漿 right = sg_漿.쐲((sg_湸)(borderStyles >> 4 & 15), sg_ꍔ.죜(borderColors >> 7 & 127));
        sg_漿 top = sg_漿.쐲((sg_湸)(borderStyles >> 8 & 15), sg_ꍔ.죜((int)borderAndFill & 127));
        sg_瀆.yf diagonalFlags = sg_瀆.yf.쐲;
        // Bits 14 and 15 of borderColors add the two diagonal flags.
        if ((borderColors & 16384) != 0) {
            diagonalFlags |= sg_瀆.yf.엀;
        }
        if ((borderColors & 32768) != 0) {
            diagonalFlags |= sg_瀆.yf.쓹;
        }
        borders = 千().cet().쐲(top, left, bottom, right, diagonal, diagonalFlags);
        // The pattern sits in bits 26-31 of borderAndFill, and the foreground and background
        // indices in bits 0-6 and 7-13 of fillColors.
        SpreadsheetGear.Pattern pattern = (SpreadsheetGear.Pattern)(int)(borderAndFill >> 26);
        int foregroundIndex = fillColors & 127;
        int backgroundIndex = fillColors >> 7 & 127;
        // With pattern 0 both indices are set to 82. Otherwise, for patterns where sg_脠.쓹 holds,
        // the indices are swapped first, then any index below 8 or from 64 up is replaced: the
        // foreground by 65 for Solid and 64 otherwise, the background by 65. Example: with no
        // swap, Solid with indices 70 and 10 gives 65 and 10.
        if ((int)pattern == 0) {
            foregroundIndex = backgroundIndex = 82;
        } else {
            if (sg_脠.쓹(pattern)) {
                sg_麪.쐲(ref foregroundIndex, ref backgroundIndex);
            }
            if (foregroundIndex < 8 || foregroundIndex >= 64) {
                foregroundIndex = pattern == SpreadsheetGear.Pattern.Solid ? 65 : 64;
            }
            if (backgroundIndex < 8 || backgroundIndex >= 64) {
                backgroundIndex = 65;
            }
        }
        sg_籶 foreground = sg_籶.엀(foregroundIndex);
        sg_籶 background = sg_籶.엀(backgroundIndex);
        fill = 千().ceu().쐲(pattern, foreground, background);
        埭();
    }
    /// <summary>
    /// Shares the four references of the format returned by 千().㠎().첿(), the same format Initialize
    /// makes the parent of a cell format.
    /// </summary>
    internal void InitializeFromNormalStyle() {
        CellFormat normal = 千().㠎().첿();
        Initialize(normal.font, normal.numberFormat, normal.borders, normal.fill);
    }
    /// <summary>
    /// Resets to defaults: only Locked set, General horizontal, Bottom vertical, zero reading
    /// order, rotation and indent, and no style. The references are assigned directly, without 哑 or
    /// 圦. In a style collection the format becomes a style with no parent; otherwise its parent is
    /// 千().㠎().첿(). 埭() runs once everything is set.
    /// </summary>
    internal void Initialize(sg_臧 newFont, sg_芮 newNumberFormat, sg_瀆 newBorders, sg_脠 newFill) {
        sg_暲 workbook = 千();
        font = newFont;
        numberFormat = newNumberFormat;
        borders = newBorders;
        fill = newFill;
        flags = CellFormat.FormatFlags.Locked;
        SetHorizontalAlignment(SpreadsheetGear.HAlign.General);
        SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
        SetReadingOrder(0);
        SetRotation(0);
        SetIndent(0);
        parent = null;
        SetStyle(null);
        if (剼().IsStyleCollection()) {
            flags |= CellFormat.FormatFlags.IsStyle;
        } else {
            parent = workbook.㠎().첿();
        }
        埭();
    }
    /// <summary>
    /// Maps the XML alignment names; any unrecognized value, null included, yields General.
    /// FormatHorizontalAlignment is its inverse, so "centerContinuous" reads as
    /// CenterAcrossSelection and is written back the same way.
    /// </summary>
    private static SpreadsheetGear.HAlign ParseHorizontalAlignment(string value) {
        switch (value) {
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
    private static string FormatHorizontalAlignment(SpreadsheetGear.HAlign value) {
        switch (value) {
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
    /// Unrecognized names fall back to Bottom, the vertical value WriteAlignment treats as the
    /// default and leaves out.
    /// </summary>
    private static SpreadsheetGear.VAlign ParseVerticalAlignment(string value) {
        switch (value) {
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
    private static string FormatVerticalAlignment(SpreadsheetGear.VAlign value) {
        switch (value) {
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
    /// Hands AlignmentReader.ReadAttribute to reader.쐲 as a callback; the state object carries the
    /// reader and this format, so the callback writes fields directly.
    /// </summary>
    internal void ReadAlignment(cl reader) {
        CellFormat.AlignmentReader state = new CellFormat.AlignmentReader();
        state.reader = reader;
        state.format = this;
        state.reader.쐲(new sg_䧯(state.ReadAttribute));
    }
    /// <summary>
    /// Acts only when 寐() returns 65535. The format goes into context.쬱 if it is a style and
    /// context.쩪 otherwise, is passed to 剼().죜, and then its fill, borders and font add themselves
    /// to the context's matching lists.
    /// </summary>
    internal void CollectForSave(sg_檕 context) {
        if (寐() == 65535) {
            if (IsStyle()) {
                context.쬱.쓹(this);
            } else {
                context.쩪.쓹(this);
            }
            剼().죜(this);
            fill.쐲((System.Collections.Generic.List<sg_脠>)context.엀);
            ((sg_錁<sg_瀆, sg_瀆.yd>)borders).쐲((System.Collections.Generic.List<sg_瀆>)context.쓹);
            font.쐲((System.Collections.Generic.List<sg_臧>)context.죜);
        }
    }
    /// <summary>
    /// The element is written only when some alignment value differs from its default: any of
    /// WrapText, JustifyLastLine or ShrinkToFit, a horizontal value other than 0, a vertical value
    /// other than Bottom, or a nonzero rotation, indent or reading order. Each attribute is then
    /// written only when it differs from its default.
    /// </summary>
    internal void WriteAlignment(cs writer) {
        if ((flags & CellFormat.FormatFlags.AlignmentMask) != 0 || (int)GetHorizontalAlignment() != 0 || GetVerticalAlignment() != SpreadsheetGear.VAlign.Bottom || GetRotation() != 0 || GetIndent() != 0 || GetReadingOrder() != 0) {
            writer.쓹("alignment");
            if ((int)GetHorizontalAlignment() != 0) {
                writer.쓹("horizontal", FormatHorizontalAlignment(GetHorizontalAlignment()));
            }
            if (GetVerticalAlignment() != SpreadsheetGear.VAlign.Bottom) {
                writer.쓹("vertical", FormatVerticalAlignment(GetVerticalAlignment()));
            }
            if (GetRotation() != 0) {
                // The stored byte is written, not GetRotation's result, so an angle of -45 goes
                // out as 135; AlignmentReader reads it back into the same byte.
                writer.쐲("textRotation", (int)rotation);
            }
            if (GetWrapText()) {
                writer.쐲("wrapText", true);
            }
            if (GetIndent() != 0) {
                writer.쐲("indent", GetIndent());
            }
            if (GetJustifyLastLine()) {
                writer.쐲("justifyLastLine", true);
            }
            if (GetShrinkToFit()) {
                writer.쐲("shrinkToFit", true);
            }
            if (GetReadingOrder() != 0) {
                writer.쐲("readingOrder", GetReadingOrder());
            }
            writer.즣();
        }
    }
    internal void ReadProtection(cl reader) {
        CellFormat.ProtectionReader state = new CellFormat.ProtectionReader();
        state.reader = reader;
        state.format = this;
        state.reader.쐲(new sg_䧯(state.ReadAttribute));
    }
    /// <summary>
    /// Written only when Locked and Hidden differ from the default of locked and not hidden.
    /// Example: flags with Locked and Hidden give 3, so the element carries hidden="true" only;
    /// flags with neither give locked="false" only.
    /// </summary>
    internal void WriteProtection(cs writer) {
        if ((flags & CellFormat.FormatFlags.ProtectionMask) != CellFormat.FormatFlags.Locked) {
            writer.쓹("protection");
            if (!GetLocked()) {
                writer.쐲("locked", false);
            }
            if (GetHidden()) {
                writer.쐲("hidden", true);
            }
            writer.즣();
        }
    }
    /// <summary>
    /// Resets flags and alignment before attributes are read, so absent attributes leave defaults
    /// and absent ids stay 0. Ids are resolved after all attributes: the number format through
    /// 千().ᭋ().엀, and font, fill and borders by position in the context lists, which must already
    /// hold those entries.
    /// </summary>
    internal void ReadXml(cl reader) {
        CellFormat.XfReader state = new CellFormat.XfReader();
        state.reader = reader;
        state.format = this;
        state.numberFormatId = 0;
        state.fontId = 0;
        state.fillId = 0;
        state.borderId = 0;
        state.parentId = 0;
        flags = CellFormat.FormatFlags.Locked;
        if (剼().IsStyleCollection()) {
            flags |= CellFormat.FormatFlags.IsStyle;
        }
        SetHorizontalAlignment(SpreadsheetGear.HAlign.General);
        SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
        SetRotation(0);
        SetIndent(0);
        SetReadingOrder(0);
        // Apply attributes take meaning relative to applyValue: for a cell format applyFont="true"
        // sets ApplyFont, while for a style applyFont="false" sets it. WriteXml writes the same
        // inverted value, so the flag survives a save and reload.
        state.applyValue = !IsStyle();
        state.reader.쐲(new sg_䧯(state.ReadAttribute));
        numberFormat = 千().ᭋ().엀(state.numberFormatId);
        sg_檕 context = state.reader.쩪().bbh;
        font = context.죜.쐲(state.fontId);
        fill = context.엀.쐲(state.fillId);
        borders = context.쓹.쐲(state.borderId);
        // A cell format whose xfId lies outside context.쬱, for example because no style formats
        // have been read yet, runs 千().쓹(context) and takes 千().㠎().첿() as its parent.
        if (IsStyle()) {
            parent = null;
        } else if (state.parentId >= 0 && state.parentId < context.쬱.Count) {
            parent = context.쬱.쐲(state.parentId);
        } else {
            千().쓹(context);
            parent = 千().㠎().첿();
        }
        // Child elements are read only after the parent is set, and 埭() runs last.
        state.reader.엀(new sg_䧯(state.ReadElement));
        埭();
    }
    /// <summary>
    /// numFmtId comes from numberFormat.정() and the other ids from 你() on each object, so those
    /// objects need valid 你() values before writing. xfId is written only for cell formats.
    /// </summary>
    internal void WriteXml(cs writer) {
        writer.쓹("xf");
        writer.쐲("numFmtId", numberFormat.정());
        writer.쐲("fontId", font.你());
        writer.쐲("fillId", fill.你());
        writer.쐲("borderId", borders.你());
        // applyValue is true for cell formats and false for styles; each apply attribute appears
        // only when its flag is set, carrying this value.
        bool applyValue = !IsStyle();
        if (!IsStyle()) {
            writer.쐲("xfId", parent.你());
        }
        if (HasQuotePrefix()) {
            writer.쐲("quotePrefix", true);
        }
        if ((flags & CellFormat.FormatFlags.PivotButton) != 0) {
            writer.쐲("pivotButton", true);
        }
        if (GetApplyNumberFormat()) {
            writer.쐲("applyNumberFormat", applyValue);
        }
        if (GetApplyFont()) {
            writer.쐲("applyFont", applyValue);
        }
        if (GetApplyFill()) {
            writer.쐲("applyFill", applyValue);
        }
        if (GetApplyBorder()) {
            writer.쐲("applyBorder", applyValue);
        }
        if (GetApplyAlignment()) {
            writer.쐲("applyAlignment", applyValue);
        }
        if (GetApplyProtection()) {
            writer.쐲("applyProtection", applyValue);
        }
        WriteAlignment(writer);
        WriteProtection(writer);
        writer.즣();
    }
    /// <summary>
    /// Calls 圦 on each non-null font, borders, fill and parent, then clears all five references;
    /// numberFormat gets no 圦 call.
    /// </summary>
    internal override void 歜() {
        if (font != null) {
            font.圦();
        }
        if (borders != null) {
            borders.圦();
        }
        if (fill != null) {
            fill.圦();
        }
        if (parent != null) {
            parent.圦();
        }
        font = null;
        borders = null;
        fill = null;
        numberFormat = null;
        parent = null;
    }
    /// <summary>
    /// Edits one border on a copy made by the 千().cet() collection, then stores that collection's 읎
    /// result, replacing the field without 哑 or 圦.
    /// </summary>
    internal void SetBorder(SpreadsheetGear.BordersIndex index, sg_漿 border) {
        sg_瀆.yd bordersCollection = 千().cet();
        sg_瀆 newBorders = bordersCollection.엀(borders);
        newBorders.쐲(index, border);
        borders = bordersCollection.읎(newBorders);
    }
    /// <summary>
    /// Writes the binary form that InitializeFromRecord reads back and returns the updated position
    /// from writer.쐲. Font, fill and borders are first offered the extension writer so they can add
    /// properties under record number index; the indent may add one later. Comparing the extension
    /// count before and after shows whether this record gained any.
    /// </summary>
    private uint WriteRecord(sg_氣 writer, uint position, ref CellFormat.ExtensionWriter extensions, int index) {
        int extensionCount = extensions.GetCount();
        font.쐲(this, ref extensions, index);
        fill.쐲(this, ref extensions, index);
        borders.쐲(this, ref extensions, index);
        writer.쐲(sg_氣.xy.輞);
        writer.쐲(font);
        writer.ᝨ(numberFormat.정());
        int protectionBits = 0;
        int alignmentBits = 0;
        int attributeBits = 0;
        int borderStyles = 0;
        int borderColors = 0;
        uint borderAndFill = 0u;
        int fillColors = 0;
        if (GetLocked()) {
            protectionBits |= 1;
        }
        if (GetHidden()) {
            protectionBits |= 2;
        }
        int indentValue;
        SpreadsheetGear.Pattern pattern;
        int foreground, background;
        // For a style, 65524 sets bit 2 and every bit from 4 to 15, so the parent field holds
        // 4095; a cell format stores its parent's 你() in bits 4-15, which ReadRecord reads back as
        // the parent index.
        if (IsStyle()) {
            protectionBits |= 65524;
        } else {
            int parentIndex = parent.你();
            protectionBits |= parentIndex << 4;
        }
        if (HasQuotePrefix()) {
            protectionBits |= 8;
        }
        // Horizontal goes into bits 0-2, vertical into 4-6 and rotation into 8-15, the layout
        // InitializeFromRecord unpacks.
        alignmentBits |= horizontalAlignment | verticalAlignment << 4 | rotation << 8;
        if (GetWrapText()) {
            alignmentBits |= 8;
        }
        if (GetJustifyLastLine()) {
            alignmentBits |= 128;
        }
        // The record holds four bits of indent, so larger values are written as 15 and the full
        // value goes into an Indent extension; for example, indent 20 writes 15 here plus an
        // extension carrying 20.
        indentValue = indent;
        if (indentValue > 15) {
            extensions.Add(this, index, new CellFormat.ExtensionProperty(CellFormat.ExtensionType.Indent, indentValue));
            indentValue = 15;
        }
        // Reading order goes into bits 6-7, above ShrinkToFit in bit 4.
        attributeBits |= indentValue | readingOrder << 6;
        if (GetShrinkToFit()) {
            attributeBits |= 16;
        }
        if (GetApplyNumberFormat()) {
            attributeBits |= 1024;
        }
        if (GetApplyFont()) {
            attributeBits |= 2048;
        }
        if (GetApplyAlignment()) {
            attributeBits |= 4096;
        }
        if (GetApplyBorder()) {
            attributeBits |= 8192;
        }
        if (GetApplyFill()) {
            attributeBits |= 16384;
        }
        if (GetApplyProtection()) {
            attributeBits |= 32768;
        }
        if ((flags & CellFormat.FormatFlags.PivotButton) != 0) {
            fillColors |= 16384;
        }
        // borders.쐲 fills the three border words through ref, in the layout InitializeFromRecord
        // unpacks.
        borders.쐲(ref borderStyles, ref borderColors, ref borderAndFill);
        pattern = fill.정();
        // The unsigned subtraction passes only for patterns 19 and 20, which are written as Solid
        // with fill.읎().쯸() as foreground and 65 as background; values below 19 wrap to large
        // unsigned numbers and fail the test.
        if ((uint)((int)pattern - 19) <= 1u) {
            pattern = SpreadsheetGear.Pattern.Solid;
            foreground = fill.읎().쯸();
            background = 65;
        } else {
            // Index conversion goes through 千(), and the foreground call passes true for non-solid
            // patterns. After the optional swap, indices from 64 up become 65 or 64: for Solid the
            // foreground gets 65 and the background 64, for other patterns the reverse.
            foreground = fill.죜().읎(千(), !(pattern == SpreadsheetGear.Pattern.Solid));
            background = fill.즣().읎(千(), false);
            if (sg_脠.쓹(pattern)) {
                sg_麪.쐲(ref foreground, ref background);
            }
            if (foreground >= 64) {
                foreground = pattern == SpreadsheetGear.Pattern.Solid ? 65 : 64;
            }
            if (background >= 64) {
                background = pattern == SpreadsheetGear.Pattern.Solid ? 64 : 65;
            }
        }
        borderAndFill |= (uint)(int)pattern << 26;
        // Bit 25 (33554432) marks a cell-format record that added extension properties; style
        // records never carry it.
        if (extensions.GetCount() != extensionCount && !IsStyle()) {
            borderAndFill |= 33554432u;
        }
        fillColors |= foreground | background << 7;
        writer.ᝨ(protectionBits);
        writer.ᝨ(alignmentBits);
        writer.ᝨ(attributeBits);
        writer.ᝨ(borderStyles);
        writer.ᝨ(borderColors);
        ((sg_歜)writer).쓹(borderAndFill);
        writer.ᝨ(fillColors);
        // The returned position goes to the next record's WriteRecord call and finally to
        // ExtensionWriter.Write.
        position = ((sg_歜)writer).쐲(position);
        writer.쯸();
        return position;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sg_껽 GetStyle() {
        return style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(sg_껽 value) {
        style = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat GetParent() {
        return parent;
    }
    /// <summary>
    /// True when candidate is already the parent and FlagsForParent leaves the flags unchanged,
    /// which holds when every apply bit set here is also set on candidate.
    /// </summary>
    internal bool MatchesParent(CellFormat candidate) {
        if ((object)parent != (object)candidate || FlagsForParent(candidate) != flags) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Keeps every non-apply bit and only those apply bits candidate also has. Example: flags 2305
    /// (Locked, ApplyFont, ApplyFill) with candidate flags 260 (IsStyle, ApplyFont) give 257
    /// (Locked, ApplyFont).
    /// </summary>
    internal CellFormat.FormatFlags FlagsForParent(CellFormat candidate) {
        return flags & ~CellFormat.FormatFlags.ApplyMask | flags & (candidate.flags & CellFormat.FormatFlags.ApplyMask);
    }
    /// <summary>
    /// Moves the 哑/圦 pairing from the old parent to the new one, then inherits with forced
    /// reference calls. If 剼().즣(this) then returns a format, each entry holding this format in the
    /// traversal of 剼().쩪().쐲 is switched to it with a 哑 call per switch, and this format is
    /// cleared with 歜; otherwise the saved 噟() value is handed back through base.쐲. The old parent
    /// must be non-null.
    /// </summary>
    internal void ChangeParent(CellFormat newParent) {
        CellFormat.ParentReplacer replacer = new CellFormat.ParentReplacer();
        replacer.oldFormat = this;
        uint saved = 噟();
        parent.圦();
        parent = newParent;
        newParent.哑();
        InheritFromParent(true);
        replacer.newFormat = 剼().즣(this);
        if (replacer.newFormat != null) {
            剼().쩪().쐲(new sg_눙(replacer.Replace));
            歜();
            return;
        }
        base.쐲(saved);
    }
    /// <summary>
    /// Unlike ChangeParent, makes no 哑 or 圦 calls and copies nothing from the parent; it only trims
    /// the apply bits to those newParent also has.
    /// </summary>
    internal void SetParent(CellFormat newParent) {
        parent = newParent;
        flags = FlagsForParent(newParent);
    }
    internal sg_껽 GetParentStyle() {
        return parent.GetStyle();
    }
    /// <summary>
    /// Holds formats of one kind; isStyleCollection decides whether new formats become styles in
    /// Initialize, ReadXml and 툰, and which list ReadXf and WriteXml use. The base receives 16 for
    /// a style collection and 1 otherwise.
    /// </summary>
    internal class Collection : sg_錁<CellFormat, CellFormat.Collection>.ef {
        private readonly bool isStyleCollection;
        internal Collection(sg_暲 workbook, bool isStyleCollection) : base(workbook, isStyleCollection ? 16 : 1) {
            this.isStyleCollection = isStyleCollection;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsStyleCollection() {
            return isStyleCollection;
        }
        /// <summary>
        /// Returns the format already held in format's 况() slot when there is one; otherwise builds
        /// a copy with the new number format, passes it to 읎, and records the result on format with
        /// 쐲 so later calls find it.
        /// </summary>
        internal CellFormat GetWithNumberFormat(CellFormat format, sg_芮 numberFormat) {
            if (format.况() != null) {
                return format.况();
            }
            CellFormat copy = 엀(format);
            copy.SetNumberFormat(numberFormat);
            CellFormat result = 읎(copy);
            ((sg_錁<CellFormat, CellFormat.Collection>)format).쐲(result);
            return result;
        }
        /// <summary>
        /// Same pattern, but the copy is built and submitted through 쩪().ces() rather than through
        /// this collection.
        /// </summary>
        internal CellFormat GetUnlocked(CellFormat format) {
            if (format.况() != null) {
                return format.况();
            }
            CellFormat copy = 쩪().ces().엀(format);
            copy.SetLocked(false);
            copy = 쩪().ces().읎(copy);
            ((sg_錁<CellFormat, CellFormat.Collection>)format).쐲(copy);
            return copy;
        }
        internal override CellFormat 틷() {
            return new CellFormat(this);
        }
        /// <summary>
        /// Visits each format through 쓹 and, without forcing reference calls, re-inherits those
        /// whose parent's style is changedStyle by reference; every visited format needs a non-null
        /// parent.
        /// </summary>
        internal void RefreshFromStyle(sg_껽 changedStyle) {
            CellFormat.Collection.StyleRefresher refresher = new CellFormat.Collection.StyleRefresher();
            refresher.style = changedStyle;
            쓹(new System.Action<CellFormat>(refresher.Refresh));
        }
        /// <summary>
        /// Reads a binary format record. reader.duw.쩪 lists every format read so far, styles and
        /// cell formats together, and a cell format's parent index is a position there. Example:
        /// protectionBits 0x0051 has bit 2 clear, so this is a locked cell format whose parent is
        /// entry 5; an index past the list end becomes 0, and a non-style entry is replaced by
        /// entry 0.
        /// </summary>
        internal CellFormat ReadRecord(sg_氣 reader) {
            sg_臧 recordFont = reader.정();
            sg_芮 recordNumberFormat = reader.틷().ᭋ().쐲(reader);
            ushort protectionBits = reader.ᭋ();
            CellFormat parentFormat = null;
            CellFormat.Collection target = this;
            int existingCount = reader.duw.쩪.Count;
            CellFormat format;
            ushort alignmentBits, attributeBits, borderStyles, borderColors;
            uint borderAndFill;
            ushort fillColors;
            // Records with bit 2 set are styles; they are created in and submitted to 쩪().ceq()
            // rather than this collection.
            if ((protectionBits & 4) == 0) {
                int parentIndex = protectionBits >> 4;
                if (parentIndex >= reader.duw.쩪.Count) {
                    parentIndex = 0;
                }
                parentFormat = reader.duw.쩪.쐲(parentIndex);
                if (!parentFormat.IsStyle()) {
                    parentFormat = reader.duw.쩪.쐲(0);
                }
                format = 쿛();
            } else {
                target = 쩪().ceq();
                format = target.쿛();
            }
            alignmentBits = reader.ᭋ();
            attributeBits = (ushort)(reader.ᭋ() & -33);
            borderStyles = reader.ᭋ();
            borderColors = reader.ᭋ();
            borderAndFill = reader.ᰒ();
            fillColors = reader.ᭋ();
            format.InitializeFromRecord(parentFormat, recordFont, recordNumberFormat, protectionBits, alignmentBits, attributeBits, borderStyles, borderColors, borderAndFill, fillColors);
            // The format handed on and appended is 읎's result, which may be a different object
            // from the one just filled in.
            format = target.읎(format);
            reader.duw.쩪.쐲(format);
            // When the list held 15 formats before this one and this one is not a style, it is
            // handed to 쩪().쐲; WriteRecords writes 쩪().㣕()'s format at position 15.
            if (existingCount == 15 && !format.IsStyle()) {
                쩪().쐲(format);
            }
            return format;
        }
        /// <summary>
        /// A count attribute, when present, goes to 욇 before any xf element is read; each child
        /// element goes to ReadElement.
        /// </summary>
        internal void ReadXml(cl reader) {
            CellFormat.Collection.XfListReader state = new CellFormat.Collection.XfListReader();
            state.reader = reader;
            state.collection = this;
            int count;
            if (state.reader.쓹("count", out count)) {
                욇(count);
            }
            state.reader.엀(new sg_䧯(state.ReadElement));
        }
        /// <summary>
        /// Writes the formats in list order, with the count taken from the list rather than from
        /// the collection, under an element name chosen by the collection's kind.
        /// </summary>
        internal void WriteXml(cs writer, System.Collections.Generic.List<CellFormat> formats) {
            writer.쓹(IsStyleCollection() ? "cellStyleXfs" : "cellXfs");
            int count = formats.Count;
            writer.쐲("count", count);
            for (int i = 0; i < count; i++) {
                formats[i].WriteXml(writer);
            }
            writer.즣();
        }
        /// <summary>
        /// The first cell format read is handed to 쩪().쐲. Each format is appended only after 읎, so
        /// list positions follow xf order, which ReadXml's xfId lookup into the style list relies
        /// on.
        /// </summary>
        internal void ReadXf(cl reader) {
            sg_槎<CellFormat, CellFormat.Collection> list = IsStyleCollection() ? reader.쩪().bbh.쬱 : reader.쩪().bbh.쩪;
            CellFormat format = 쿛();
            format.ReadXml(reader);
            format = 읎(format);
            if (list.Count == 0 && !IsStyleCollection()) {
                쩪().쐲(format);
            }
            list.쐲(format);
        }
        /// <summary>
        /// Writes records in a fixed order: sixteen reserved slots, then custom styles numbered 16
        /// and up, then every cell format except 쩪().㣕()'s, then the extension summary. Numbers
        /// given to each format's 쩪 follow this order: the normal format gets 15, built-in styles
        /// their slot, and custom styles and cell formats values counted up from 16 through
        /// nextIndex.
        /// </summary>
        internal void WriteRecords(sg_氣 writer) {
            CellFormat.Collection.RecordWriter state = new CellFormat.Collection.RecordWriter();
            state.writer = writer;
            state.normalFormat = 쩪().㣕();
            ((sg_鈺<CellFormat>)state.normalFormat).쩪(15);
            state.nextIndex = 16;
            state.builtInFormats = new CellFormat[16];
            state.builtInFormats[15] = state.normalFormat;
            state.extensions = default(CellFormat.ExtensionWriter);
            // Style numbering runs before any record is written; each style's 쐲 receives nextIndex
            // by ref, and cell formats continue numbering from wherever it ends.
            쩪().ceq().쐲(new System.Action<CellFormat>(state.AssignStyleIndex));
            CellFormat filler = null;
            state.recordCount = 0;
            state.position = 0u;
            for (int i = 0; i < state.builtInFormats.Length; i++) {
                CellFormat format = state.builtInFormats[i];
                // Empty slots 1 to 14 share one filler built from the normal style with every
                // apply bit except ApplyFont set (7808), renumbered to each slot in turn as it is
                // written.
                if (format == null && i >= 1 && i <= 14) {
                    if (filler == null) {
                        filler = 쩪().ceq().틷();
                        filler.InitializeFromNormalStyle();
                        filler.flags |= CellFormat.FormatFlags.ApplyNumberFormat | CellFormat.FormatFlags.ApplyAlignment | CellFormat.FormatFlags.ApplyBorder | CellFormat.FormatFlags.ApplyFill | CellFormat.FormatFlags.ApplyProtection;
                        filler.埭();
                    }
                    format = filler;
                    ((sg_鈺<CellFormat>)format).쩪(i);
                }
                state.position = format.WriteRecord(state.writer, state.position, ref state.extensions, state.recordCount++);
            }
            쩪().ceq().쐲(new System.Action<CellFormat>(state.WriteCustomStyle));
            쐲(new System.Action<CellFormat>(state.WriteCellFormat));
            state.extensions.Write(state.writer, state.recordCount, state.position);
        }
        /// <summary>
        /// State for RefreshFromStyle's callback.
        /// </summary>
        private sealed class StyleRefresher {
            public sg_껽 style;
            public StyleRefresher() {
            }
            internal void Refresh(CellFormat format) {
                if ((object)format.GetParent().GetStyle() == (object)style) {
                    format.InheritFromParent(false);
                }
            }
        }
        private sealed class XfListReader {
            public cl reader;
            public CellFormat.Collection collection;
            public XfListReader() {
            }
            internal void ReadElement() {
                if (reader.apn() == "xf") {
                    collection.ReadXf(reader);
                    return;
                }
                reader.apv();
            }
        }
        /// <summary>
        /// Carries the running record count, stream position, extension writer and next number
        /// across the three traversals in WriteRecords; extensions is a struct field, so it is
        /// passed by ref and any list it creates stays with it.
        /// </summary>
        private sealed class RecordWriter {
            public int nextIndex;
            public CellFormat[] builtInFormats;
            public uint position;
            public sg_氣 writer;
            public CellFormat.ExtensionWriter extensions;
            public int recordCount;
            public CellFormat normalFormat;
            public RecordWriter() {
            }
            /// <summary>
            /// A non-negative number from the style is given to the format and, when below 16, also
            /// places it in the built-in slot; a negative result gives 0.
            /// </summary>
            internal void AssignStyleIndex(CellFormat format) {
                int styleIndex = format.GetStyle().쐲(ref nextIndex);
                if (styleIndex >= 0) {
                    ((sg_鈺<CellFormat>)format).쩪(styleIndex);
                    if (styleIndex < builtInFormats.Length) {
                        builtInFormats[styleIndex] = format;
                        return;
                    }
                } else {
                    ((sg_鈺<CellFormat>)format).쩪(0);
                }
            }
            /// <summary>
            /// Writes only styles numbered 16 or more; lower ones went out with the built-in slots.
            /// </summary>
            internal void WriteCustomStyle(CellFormat format) {
                if (format.寐() >= 16) {
                    position = format.WriteRecord(writer, position, ref extensions, recordCount++);
                }
            }
            /// <summary>
            /// Skips the normal format, already written in slot 15, and numbers every other cell
            /// format in write order.
            /// </summary>
            internal void WriteCellFormat(CellFormat format) {
                if ((object)format != (object)normalFormat) {
                    ((sg_鈺<CellFormat>)format).쩪(nextIndex++);
                    position = format.WriteRecord(writer, position, ref extensions, recordCount++);
                }
            }
        }
    }
    /// <summary>
    /// One extension entry: a type plus a single payload, a color, a byte or a gradient, chosen by
    /// the constructor; the unused fields stay at their defaults.
    /// </summary>
    internal struct ExtensionProperty {
        private CellFormat.ExtensionType type;
        private sg_籶 color;
        private byte data;
        private sg_脠.zo gradient;
        /// <summary>
        /// The theme font shares the data byte with indent values.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private SpreadsheetGear.Themes.ThemeFont GetThemeFont() {
            return (SpreadsheetGear.Themes.ThemeFont)data;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetThemeFont(SpreadsheetGear.Themes.ThemeFont value) {
            data = (byte)(int)value;
        }
        internal ExtensionProperty(CellFormat.ExtensionType type, sg_籶 color) {
            this.type = type;
            this.color = color;
            data = 0;
            gradient = null;
        }
        internal ExtensionProperty(CellFormat.ExtensionType type, SpreadsheetGear.Themes.ThemeFont themeFont) {
            this.type = type;
            color = default(sg_籶);
            data = 0;
            gradient = null;
            SetThemeFont(themeFont);
        }
        internal ExtensionProperty(CellFormat.ExtensionType type, int value) {
            this.type = type;
            color = default(sg_籶);
            data = (byte)value;
            gradient = null;
        }
        internal ExtensionProperty(CellFormat.ExtensionType type, sg_脠.zo gradient) {
            this.type = type;
            color = default(sg_籶);
            data = 0;
            this.gradient = gradient;
        }
        /// <summary>
        /// Each entry writes its type and then a fixed value per kind (5 for FontScheme, 6 for
        /// Indent, 20 for colors) before the payload; gradients write their own data. Color entries
        /// add the color kind and a kind-specific body, with RGB packed red-lowest, so R 0x12, G
        /// 0x34, B 0x56 gives 0x563412, and all color entries end with ᠯ(8).
        /// </summary>
        internal void Write(sg_氣 writer) {
            switch (type) {
            case CellFormat.ExtensionType.FontScheme:
                writer.ᝨ((int)(byte)type);
                writer.ᝨ(5);
                writer.핌((int)GetThemeFont());
                return;
            case CellFormat.ExtensionType.Indent:
                writer.ᝨ((int)(byte)type);
                writer.ᝨ(6);
                writer.ᝨ((int)data);
                return;
            case CellFormat.ExtensionType.Gradient:
                writer.ᝨ((int)(byte)type);
                gradient.쓹(writer);
                return;
            default:
                writer.ᝨ((int)(byte)type);
                writer.ᝨ(20);
                writer.ᝨ((int)(byte)color.쯸());
                sg_籶.yr colorType = color.쯸();
                switch (colorType) {
                case sg_籶.yr.쐲:
                    writer.ᠯ(6);
                    break;
                case sg_籶.yr.엀:
                    writer.ᠯ(2);
                    SpreadsheetGear.Color rgb = color.칍();
                    int packed = rgb.R | rgb.G << 8 | rgb.B << 16;
                    writer.훚(packed);
                    break;
                default:
                    writer.혓((int)sg_籶.쐲(color.엀()));
                    SpreadsheetGear.Themes.ColorSchemeIndex scheme = color.첿();
                    ao.쐲(ref scheme);
                    writer.훚((int)scheme);
                    break;
                }
                writer.ᠯ(8);
                return;
            }
        }
        /// <summary>
        /// Groups the properties that belong to one written format record, identified by its number
        /// in write order.
        /// </summary>
        internal class ExtensionRecord {
            private CellFormat format;
            private int index;
            private System.Collections.Generic.List<CellFormat.ExtensionProperty> properties;
            [System.Runtime.CompilerServices.SpecialName]
            internal CellFormat GetFormat() {
                return format;
            }
            internal ExtensionRecord(CellFormat format, int index) {
                this.format = format;
                this.index = index;
                properties = new System.Collections.Generic.List<CellFormat.ExtensionProperty>();
            }
            internal void Add(ref CellFormat.ExtensionProperty property) {
                properties.Add(property);
            }
            internal void Add(CellFormat.ExtensionProperty property) {
                properties.Add(property);
            }
            internal bool Matches(CellFormat candidate, int candidateIndex) {
                return (object)format == (object)GetFormat() && index == candidateIndex;
            }
            /// <summary>
            /// Emits a standalone extension record carrying the owning record's number and its
            /// property count, then each property in the order added.
            /// </summary>
            internal void Write(sg_氣 writer) {
                writer.쐲(sg_氣.xy.邬);
                writer.ᝨ(2173);
                writer.ᠯ(12);
                writer.ᝨ(index);
                writer.ᠯ(2);
                writer.ᝨ(properties.Count);
                for (int i = 0; i < properties.Count; i++) {
                    properties[i].Write(writer);
                }
                writer.쯸();
            }
            /// <summary>
            /// Writes nothing when there are no properties; otherwise a four-value header ending in
            /// the count, then the properties.
            /// </summary>
            internal void WriteEmbedded(sg_氣 writer) {
                int count = properties.Count;
                if (count != 0) {
                    writer.ᝨ(0);
                    writer.ᝨ(65535);
                    writer.ᝨ(0);
                    writer.ᝨ(count);
                    for (int i = 0; i < count; i++) {
                        properties[i].Write(writer);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Starts with no list; the list is created on the first accepted Add, so a default value
    /// writes nothing and GetCount reports 0.
    /// </summary>
    internal struct ExtensionWriter {
        private System.Collections.Generic.List<CellFormat.ExtensionProperty.ExtensionRecord> records;
        [System.Runtime.CompilerServices.SpecialName]
        internal int GetCount() {
            if (records == null) {
                return 0;
            }
            return records.Count;
        }
        /// <summary>
        /// Properties are kept only when format.吊().㼍 is true. An addition goes into the last
        /// record when Matches accepts this format and index; otherwise a new record is started, so
        /// records follow write order.
        /// </summary>
        internal void Add(CellFormat format, int index, CellFormat.ExtensionProperty property) {
            if (format.吊().㼍) {
                if (records == null) {
                    records = new System.Collections.Generic.List<CellFormat.ExtensionProperty.ExtensionRecord>();
                }
                CellFormat.ExtensionProperty.ExtensionRecord record = null;
                if (records.Count == 0 || !(record = records[records.Count - 1]).Matches(format, index)) {
                    records.Add(record = new CellFormat.ExtensionProperty.ExtensionRecord(format, index));
                }
                record.Add(ref property);
            }
        }
        /// <summary>
        /// With any records, writes a header holding the total record count and the position
        /// gathered from WriteRecord, then each extension record.
        /// </summary>
        internal void Write(sg_氣 writer, int count, uint position) {
            if (records != null) {
                writer.쐲(sg_氣.xy.迥);
                writer.ᝨ(2172);
                writer.ᠯ(12);
                writer.ᝨ(count);
                ((sg_歜)writer).쓹(position);
                writer.쯸();
                for (int i = 0; i < records.Count; i++) {
                    records[i].Write(writer);
                }
            }
        }
    }
    /// <summary>
    /// State for ReadAlignment; attributes go straight into the format's fields, bypassing setters.
    /// textRotation is stored raw, matching WriteAlignment; indent and relativeIndent both set
    /// indent; any other attribute goes to reader.Ↄ().
    /// </summary>
    private sealed class AlignmentReader {
        public cl reader;
        public CellFormat format;
        public AlignmentReader() {
        }
        internal void ReadAttribute() {
            switch (reader.ᠯ()) {
            case "horizontal":
                format.horizontalAlignment = (byte)(int)CellFormat.ParseHorizontalAlignment(reader.ⱥ());
                return;
            case "vertical":
                format.verticalAlignment = (byte)(int)CellFormat.ParseVerticalAlignment(reader.ⱥ());
                return;
            case "textRotation":
                format.rotation = (byte)reader.aqb();
                return;
            case "wrapText":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.WrapText;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.WrapText;
                return;
            case "indent":
            case "relativeIndent":
                format.indent = (byte)reader.aqb();
                return;
            case "justifyLastLine":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.JustifyLastLine;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.JustifyLastLine;
                return;
            case "shrinkToFit":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.ShrinkToFit;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ShrinkToFit;
                return;
            case "readingOrder":
                format.readingOrder = (byte)reader.aqb();
                return;
            default:
                reader.Ↄ();
                return;
            }
        }
    }
    /// <summary>
    /// State for ReadProtection; locked and hidden set or clear their bits from the boolean value,
    /// and any other attribute goes to reader.Ↄ().
    /// </summary>
    private sealed class ProtectionReader {
        public cl reader;
        public CellFormat format;
        public ProtectionReader() {
        }
        internal void ReadAttribute() {
            switch (reader.ᠯ()) {
            case "locked":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.Locked;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.Locked;
                return;
            case "hidden":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.Hidden;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.Hidden;
                return;
            default:
                reader.Ↄ();
                return;
            }
        }
    }
    /// <summary>
    /// Holds the ids gathered from xf attributes until CellFormat.ReadXml resolves them after the
    /// attribute pass.
    /// </summary>
    private sealed class XfReader {
        public cl reader;
        public int numberFormatId;
        public int fontId;
        public int fillId;
        public int borderId;
        public int parentId;
        public CellFormat format;
        public bool applyValue;
        public XfReader() {
        }
        internal void ReadAttribute() {
            switch (reader.ᠯ()) {
            case "numFmtId":
                numberFormatId = reader.aqb();
                return;
            case "fontId":
                fontId = reader.aqb();
                return;
            case "fillId":
                fillId = reader.aqb();
                return;
            case "borderId":
                borderId = reader.aqb();
                return;
            case "xfId":
                parentId = reader.aqb();
                return;
            case "quotePrefix":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.QuotePrefix;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.QuotePrefix;
                return;
            case "pivotButton":
                if (reader.apy()) {
                    format.flags = format.flags | CellFormat.FormatFlags.PivotButton;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.PivotButton;
                return;
            case "applyNumberFormat":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyNumberFormat;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyNumberFormat;
                return;
            case "applyFont":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyFont;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyFont;
                return;
            case "applyFill":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyFill;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyFill;
                return;
            case "applyBorder":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyBorder;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyBorder;
                return;
            case "applyAlignment":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyAlignment;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyAlignment;
                return;
            case "applyProtection":
                if (reader.apy() == applyValue) {
                    format.flags = format.flags | CellFormat.FormatFlags.ApplyProtection;
                    return;
                }
                format.flags = format.flags & ~CellFormat.FormatFlags.ApplyProtection;
                return;
            default:
                reader.Ↄ();
                return;
            }
        }
        /// <summary>
        /// alignment and protection children are parsed into the format; extLst goes to
        /// reader.app() and any other element to reader.apv().
        /// </summary>
        internal void ReadElement() {
            switch (reader.apn()) {
            case "alignment":
                format.ReadAlignment(reader);
                return;
            case "protection":
                format.ReadProtection(reader);
                return;
            case "extLst":
                reader.app();
                return;
            default:
                reader.apv();
                return;
            }
        }
    }
    /// <summary>
    /// Redirects each entry holding oldFormat to newFormat, calling 哑 once per redirected entry.
    /// </summary>
    private sealed class ParentReplacer {
        public CellFormat oldFormat;
        public CellFormat newFormat;
        public ParentReplacer() {
        }
        internal void Replace(ref CellFormat entry) {
            if ((object)entry == (object)oldFormat) {
                entry = newFormat;
                newFormat.哑();
            }
        }
    }
    /// <summary>
    /// ApplyMask is the six apply bits 128 through 4096 (8064), AlignmentMask the WrapText,
    /// JustifyLastLine and ShrinkToFit bits (112), and ProtectionMask Locked and Hidden (3).
    /// PivotButton and IsStyle lie outside every mask, so InheritFromParent and FlagsForParent
    /// never alter them.
    /// </summary>
    [System.Flags]
    internal enum FormatFlags : ushort {
        None = 0,
        Locked = 1,
        Hidden = 2,
        IsStyle = 4,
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
        ApplyMask = 8064,
        AlignmentMask = 112,
        ProtectionMask = 3,
    }
    /// <summary>
    /// The byte stored as each extension entry's type; ReadExtendedProperties handles every listed
    /// value except Gradient by name and sends Gradient and any unlisted value to the fill path.
    /// </summary>
    internal enum ExtensionType : byte {
        FillPrimary = 0,
        FillSecondary = 1,
        ForegroundColor = 4,
        BackgroundColor = 5,
        Gradient = 6,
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
