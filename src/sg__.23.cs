/*
 * Models one cell-format record of a SpreadsheetGear workbook. An sg_졝 holds font, number format,
 * borders, fill, alignment, protection and apply flags, plus a parent XF whose values it can
 * inherit. The nested factory xc builds instances and fills them from a binary record (through the
 * packed-ushort decoder) or from a SpreadsheetML xf element (through XfAttributeReader and its
 * element callbacks); callers keep whatever the factory's 빏 returns for them. Writing runs the
 * other way: xc assigns indexes and calls WriteBiffRecord for each XF, gathering overflow values
 * as xf entries in an xh list, or it emits cellXfs and cellStyleXfs elements. Methods that change
 * hashed fields on a live instance read base.빚() first and pass that state back to base.븹
 * afterwards.
 */
using SpreadsheetGear;
using SpreadsheetGear.Themes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Flag bit 빚 marks XFs made by a factory whose 븹() is true, the one written as cellStyleXfs. Those
/// XFs hash and compare by identity, while every other XF compares field by field.
/// </summary>
internal class sg_졝 : sg_옡<sg_졝, sg_졝.xc>, sg_앛<sg_졝>
{
  /// <summary>
  /// Packs into one ushort-backed enum: protection (비, 빏), the style bit (빚), quote prefix (빥),
  /// wrap, justify-last and shrink (빰, 빻, 뺆), six apply bits (뺑 through 뻈, together 뻞) and the
  /// pivot button bit (뻓).
  /// </summary>
  private sg_졝.xd flags;
  private byte horizontalAlignment;
  private byte verticalAlignment;
  /// <summary>
  /// Holds rotation in encoded form. Angles 0 to 90 are kept as is and negative angles become 90
  /// minus the angle (91 to 180); 뽗 reads anything larger back as 255.
  /// </summary>
  private byte rotation;
  private byte indent;
  private byte readingOrder;
  private sg_쓸 font;
  private sg_씃 numberFormat;
  private sg_쎹 borders;
  private sg_쓭 fill;
  /// <summary>
  /// Parent XF that supplies inherited values; it is left null for XFs flagged 빚 when they are
  /// reset or read from XML.
  /// </summary>
  private sg_졝 parent;
  /// <summary>
  /// Style object attached through 븹(sg_잸); 비() reads the parent's style, not this field.
  /// </summary>
  private sg_잸 style;
  /// <summary>
  /// Opaque value reached only through 븹(object) and 뺧(). It takes no part in hashing, equality or
  /// copying.
  /// </summary>
  private object tag;

  public override int GetHashCode()
  {
    // Style XFs return the base 븹(), which matches their identity equality. Cell XFs mix every
    // compared field, and components contribute through their own hash methods, so equal cell XFs
    // always hash alike.
    if (this.뾤())
      return this.븹();
    return sg_앱.븹(sg_앱.븹(sg_앱.븹(sg_앱.븹(this.font.븹(), this.numberFormat.뻈(), this.borders.븹(), this.fill.븹()), (int) this.flags, (int) this.horizontalAlignment, (int) this.verticalAlignment), (int) this.readingOrder, (int) this.indent, this.parent.븹()), (int) this.rotation);
  }

  internal bool 뿛() => this.borders.뺜() || this.fill.뻩();

  /// <summary>
  /// Cell XFs are equal only when they share the very same font, number format, borders, fill and
  /// parent instances and have equal flags and byte fields. Tag and style are ignored.
  /// </summary>
  bool sg_앛<sg_졝>.썷(sg_졝 other)
  {
    return !this.뾤() ? (object) this.font == (object) other.font && (object) this.numberFormat == (object) other.numberFormat && (object) this.borders == (object) other.borders && (object) this.fill == (object) other.fill && this.flags == other.flags && (int) this.horizontalAlignment == (int) other.horizontalAlignment && (int) this.verticalAlignment == (int) other.verticalAlignment && (int) this.readingOrder == (int) other.readingOrder && (int) this.rotation == (int) other.rotation && (int) this.indent == (int) other.indent && (object) this.parent == (object) other.parent : (object) this == (object) other;
  }

  internal sg_졝(sg_졝.xc factory)
    : base(factory)
  {
  }

  [SpecialName]
  internal bool 뿐() => (this.flags & sg_졝.xd.빻) != 0;

  [SpecialName]
  internal void 뻿(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.빻;
    else
      this.flags &= ~sg_졝.xd.빻;
  }

  [SpecialName]
  internal sg_쓸 뿅() => this.font;

  [SpecialName]
  internal void 븹(sg_쓸 value)
  {
    // Only when base.뻞() is nonzero does the setter call 빻 on the incoming font and 빏 on the
    // outgoing one. Otherwise the field is swapped with no calls. Either value may be null.
    if (base.뻞() != 0U)
    {
      if (value != null)
        ((sg_옡<sg_쓸, sg_쓸.sj>) value).빻();
      if (this.font != null)
        ((sg_옡<sg_쓸, sg_쓸.sj>) this.font).빏();
    }
    this.font = value;
  }

  [SpecialName]
  internal sg_씃 뾺() => this.numberFormat;

  /// <summary>
  /// Unlike font, borders and fill, the number format gets no 빻 or 빏 call on any path in this
  /// class.
  /// </summary>
  [SpecialName]
  internal void 븹(sg_씃 value) => this.numberFormat = value;

  [SpecialName]
  internal bool 뾯() => (this.flags & sg_졝.xd.빏) != 0;

  [SpecialName]
  internal void 뻴(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.빏;
    else
      this.flags &= ~sg_졝.xd.빏;
  }

  /// <summary>
  /// Tests the style bit 빚. GetHashCode, equality, xf writing, record writing and parent resolution
  /// all branch on it.
  /// </summary>
  [SpecialName]
  internal bool 뾤() => (this.flags & sg_졝.xd.빚) != 0;

  [SpecialName]
  internal bool 뾙() => (this.flags & sg_졝.xd.빥) != 0;

  [SpecialName]
  internal bool 뾎() => (this.flags & sg_졝.xd.비) != 0;

  [SpecialName]
  internal void 뻩(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.비;
    else
      this.flags &= ~sg_졝.xd.비;
  }

  [SpecialName]
  internal HAlign 뾃() => (HAlign) this.horizontalAlignment;

  [SpecialName]
  internal void 비(HAlign value) => this.horizontalAlignment = (byte) value;

  [SpecialName]
  internal int 뽸() => (int) this.indent;

  [SpecialName]
  internal void 빏(int value) => this.indent = (byte) value;

  [SpecialName]
  internal sg_쎹 뽭() => this.borders;

  [SpecialName]
  internal void 븹(sg_쎹 value)
  {
    // Same pairing rule as the font setter: the new borders get 빻 and the old ones get 빏 only
    // while base.뻞() is nonzero.
    if (base.뻞() != 0U)
    {
      if (value != null)
        ((sg_옡<sg_쎹, sg_쎹.ql>) value).빻();
      if (this.borders != null)
        ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).빏();
    }
    this.borders = value;
  }

  [SpecialName]
  internal sg_쓭 뽢() => this.fill;

  [SpecialName]
  internal void 븹(sg_쓭 value)
  {
    // Same pairing rule as the font and borders setters.
    if (base.뻞() != 0U)
    {
      if (value != null)
        ((sg_옡<sg_쓭, sg_쓭.sa>) value).빻();
      if (this.fill != null)
        ((sg_옡<sg_쓭, sg_쓭.sa>) this.fill).빏();
    }
    this.fill = value;
  }

  [SpecialName]
  internal int 뽗()
  {
    int storedRotation = (int) this.rotation;
    // Example: stored 45 gives 45, stored 135 gives 90 − 135 = −45, and any stored value above 180
    // gives 255.
    return storedRotation <= 90 ? storedRotation : (storedRotation <= 180 ? 90 - storedRotation : (int) byte.MaxValue);
  }

  [SpecialName]
  internal void 비(int value)
  {
    // Inverse of 뽗: −45 is stored as 90 − (−45) = 135. Non-negative values, including 255, are
    // stored unchanged after truncation to a byte.
    if (value >= 0)
      this.rotation = (byte) value;
    else
      this.rotation = (byte) (90 - value);
  }

  [SpecialName]
  internal bool 뽌() => (this.flags & sg_졝.xd.빥) != 0;

  [SpecialName]
  internal void 뻞(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.빥;
    else
      this.flags &= ~sg_졝.xd.빥;
  }

  [SpecialName]
  internal int 뽁() => (int) this.readingOrder;

  [SpecialName]
  internal void 븹(int value) => this.readingOrder = (byte) value;

  [SpecialName]
  internal bool 뼶() => (this.flags & sg_졝.xd.뺆) != 0;

  [SpecialName]
  internal void 뻓(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺆;
    else
      this.flags &= ~sg_졝.xd.뺆;
  }

  [SpecialName]
  internal override sg_졝 쇶() => this;

  [SpecialName]
  internal bool 뼫() => (this.flags & sg_졝.xd.뺑) != 0;

  [SpecialName]
  internal void 뻈(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺑;
    else
      this.flags &= ~sg_졝.xd.뺑;
  }

  [SpecialName]
  internal bool 뼠() => (this.flags & sg_졝.xd.뺜) != 0;

  [SpecialName]
  internal void 뺽(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺜;
    else
      this.flags &= ~sg_졝.xd.뺜;
  }

  [SpecialName]
  internal bool 뼕() => (this.flags & sg_졝.xd.뺧) != 0;

  [SpecialName]
  internal void 뺲(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺧;
    else
      this.flags &= ~sg_졝.xd.뺧;
  }

  [SpecialName]
  internal bool 뼊() => (this.flags & sg_졝.xd.뺲) != 0;

  [SpecialName]
  internal void 뺧(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺲;
    else
      this.flags &= ~sg_졝.xd.뺲;
  }

  [SpecialName]
  internal bool 뻿() => (this.flags & sg_졝.xd.뺽) != 0;

  [SpecialName]
  internal void 뺜(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뺽;
    else
      this.flags &= ~sg_졝.xd.뺽;
  }

  [SpecialName]
  internal bool 뻴() => (this.flags & sg_졝.xd.뻈) != 0;

  [SpecialName]
  internal void 뺑(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.뻈;
    else
      this.flags &= ~sg_졝.xd.뻈;
  }

  /// <summary>
  /// The six getter/setter pairs from here on mirror the apply-bit pairs above in reverse: each
  /// getter is true while its bit is clear, and each setter clears the bit when given true.
  /// </summary>
  [SpecialName]
  internal bool 뻩() => (this.flags & sg_졝.xd.뺑) == 0;

  [SpecialName]
  internal void 뺆(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뺑;
    else
      this.flags |= sg_졝.xd.뺑;
  }

  [SpecialName]
  internal bool 뻞() => (this.flags & sg_졝.xd.뺜) == 0;

  [SpecialName]
  internal void 빻(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뺜;
    else
      this.flags |= sg_졝.xd.뺜;
  }

  [SpecialName]
  internal bool 뻓() => (this.flags & sg_졝.xd.뺧) == 0;

  [SpecialName]
  internal void 빰(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뺧;
    else
      this.flags |= sg_졝.xd.뺧;
  }

  [SpecialName]
  internal bool 뻈() => (this.flags & sg_졝.xd.뺲) == 0;

  [SpecialName]
  internal void 빥(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뺲;
    else
      this.flags |= sg_졝.xd.뺲;
  }

  [SpecialName]
  internal bool 뺽() => (this.flags & sg_졝.xd.뺽) == 0;

  [SpecialName]
  internal void 빚(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뺽;
    else
      this.flags |= sg_졝.xd.뺽;
  }

  [SpecialName]
  internal bool 뺲() => (this.flags & sg_졝.xd.뻈) == 0;

  [SpecialName]
  internal void 빏(bool value)
  {
    if (value)
      this.flags &= ~sg_졝.xd.뻈;
    else
      this.flags |= sg_졝.xd.뻈;
  }

  [SpecialName]
  internal object 뺧() => this.tag;

  [SpecialName]
  internal void 븹(object value) => this.tag = value;

  [SpecialName]
  internal VAlign 뺜() => (VAlign) this.verticalAlignment;

  [SpecialName]
  internal void 비(VAlign value) => this.verticalAlignment = (byte) value;

  /// <summary>
  /// True for any nonzero stored rotation, so negative angles (stored 91 to 180) and 255 count as
  /// rotated too.
  /// </summary>
  [SpecialName]
  internal bool 뺑() => (int) this.rotation != 0;

  [SpecialName]
  internal bool 뺆() => (this.flags & sg_졝.xd.빰) != 0;

  [SpecialName]
  internal void 비(bool value)
  {
    if (value)
      this.flags |= sg_졝.xd.빰;
    else
      this.flags &= ~sg_졝.xd.빰;
  }

  /// <summary>
  /// First passes the decoded rotation through sg_뻈.빥 to the workbook's 빰. It then calls 빻 on font,
  /// borders, fill and parent where present. 숢 makes the matching 빏 calls on the same four.
  /// </summary>
  internal override void 숁()
  {
    base.뺑().빰(sg_뻈.빥(this.뽗()));
    if (this.font != null)
      ((sg_옡<sg_쓸, sg_쓸.sj>) this.font).빻();
    if (this.borders != null)
      ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).빻();
    if (this.fill != null)
      ((sg_옡<sg_쓭, sg_쓭.sa>) this.fill).빻();
    if (this.parent == null)
      return;
    ((sg_옡<sg_졝, sg_졝.xc>) this.parent).빻();
  }

  /// <summary>
  /// Drops references without any 빏 call, unlike 숢, and clears the style through its setter.
  /// </summary>
  internal override void 숌()
  {
    base.숌();
    this.font = (sg_쓸) null;
    this.fill = (sg_쓭) null;
    this.borders = (sg_쎹) null;
    this.numberFormat = (sg_씃) null;
    this.븹((sg_잸) null);
    this.parent = (sg_졝) null;
  }

  /// <summary>
  /// Copies every format value from source, which may belong to another workbook. Font, borders and
  /// fill go through this workbook's component factories' 비, and the number format is shared only
  /// when both XFs have the same workbook. The parent is resolved next, and base.비() runs last,
  /// once all fields are set.
  /// </summary>
  internal override void 숗(sg_졝 source)
  {
    this.font = base.뺑().쀨().비(source.font);
    this.numberFormat = (object) base.뺑() == (object) ((sg_옡<sg_졝, sg_졝.xc>) source).뺑() ? source.numberFormat : base.뺑().쀝().븹(source.numberFormat);
    this.borders = base.뺑().뾙().비(source.borders);
    this.fill = base.뺑().뾎().비(source.fill);
    this.flags = source.flags;
    this.horizontalAlignment = source.horizontalAlignment;
    this.verticalAlignment = source.verticalAlignment;
    this.readingOrder = source.readingOrder;
    this.rotation = source.rotation;
    this.indent = source.indent;
    if (this.뾤())
    {
      // A style XF copied into a factory whose 븹() is false becomes a cell XF: the style bit and
      // all six apply bits are cleared, and the source itself becomes the parent.
      if (!base.뺜().븹())
      {
        this.flags &= ~(sg_졝.xd.빚 | sg_졝.xd.뻞);
        this.parent = source;
      }
    }
    else if ((object) base.뺜() == (object) ((sg_옡<sg_졝, sg_졝.xc>) source).뺜())
    {
      // Within the same factory the copy simply shares the source's parent.
      this.parent = source.parent;
    }
    else
    {
      // Across factories the parent comes from the source parent's style, matched in this
      // workbook's style collection. When that style's 뻞() is true it is fetched by 뻈() and 뺽().
      // Otherwise it is found through the indexer by the style itself, and added with 빰 and 빻 when
      // the indexer returns null.
      sg_잸.uo styles = base.뺑().샍();
      sg_잸 sourceStyle = source.parent.빚();
      if (sourceStyle.뻞())
      {
        sg_잸 builtInStyle = styles.븹(sourceStyle.뻈(), sourceStyle.뺽());
        this.parent = builtInStyle.뺑();
      }
      else
      {
        sg_잸 existingStyle = ((sg_앦<sg_잸>.gy) styles)[sourceStyle];
        if (existingStyle == null)
        {
          existingStyle = styles.빰(sourceStyle);
          ((sg_옡<sg_잸, sg_잸.uo>) existingStyle).빻();
        }
        this.parent = existingStyle.뺑();
      }
    }
    base.비();
  }

  internal bool 빻(sg_졝 other) => (object) this.borders == (object) other.borders;

  internal void 빰(sg_졝 other) => this.borders = other.borders;

  /// <summary>
  /// Returns this when the borders' 븹 yields the same instance, so a caller can detect no change by
  /// reference. Otherwise it edits a factory copy, leaving this instance untouched, and returns
  /// what factory.빏 gives back for it. Borders must be non-null.
  /// </summary>
  internal sg_졝 븹(sg_쎮[] borderItems)
  {
    sg_쎹 mergedBorders = this.borders.븹(borderItems);
    if ((object) mergedBorders == (object) this.borders)
      return this;
    sg_졝.xc factory = base.뺜();
    sg_졝 copy = factory.빥(this);
    copy.borders = mergedBorders;
    return factory.빏(copy);
  }

  /// <summary>
  /// Same pattern as the array overload, merging in another XF's borders.
  /// </summary>
  internal sg_졝 빥(sg_졝 other)
  {
    sg_쎹 mergedBorders = this.borders.븹(other.borders);
    if ((object) mergedBorders == (object) this.borders)
      return this;
    sg_졝.xc factory = base.뺜();
    sg_졝 copy = factory.빥(this);
    copy.borders = mergedBorders;
    return factory.빏(copy);
  }

  /// <summary>
  /// True only when flag is clear in both values. 븹(bool) uses it so a group is inherited only if
  /// neither this XF nor its parent carries that apply bit.
  /// </summary>
  private static bool NeitherHasFlag(sg_졝.xd first, sg_졝.xd second, sg_졝.xd flag)
  {
    return (first & flag) == 0 && (second & flag) == 0;
  }

  /// <summary>
  /// Re-inherits from the parent every group for which neither side has the apply bit: number
  /// format, font, alignment, borders, fill and protection bits. The parent must be non-null.
  /// </summary>
  internal void 븹(bool force)
  {
    // State is taken before any field changes and handed back to base.븹 at the end. The 빻/빏
    // exchange on swapped font, borders and fill happens only when that state is nonzero or force
    // is true.
    uint state = base.빚();
    bool adjustReferences = (int) state != 0 | force;
    sg_졝 source = this.빏();
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뺑))
      this.numberFormat = source.numberFormat;
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뺜))
    {
      sg_쓸 parentFont = this.빏().font;
      if (adjustReferences)
      {
        ((sg_옡<sg_쓸, sg_쓸.sj>) parentFont).빻();
        ((sg_옡<sg_쓸, sg_쓸.sj>) this.font).빏();
      }
      this.font = parentFont;
    }
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뺧))
    {
      // Only the three alignment bits in 뻩 are replaced here, along with the byte fields below.
      // Reading order is not part of this group and keeps its value.
      this.flags = this.flags & ~sg_졝.xd.뻩 | source.flags & sg_졝.xd.뻩;
      this.horizontalAlignment = source.horizontalAlignment;
      this.verticalAlignment = source.verticalAlignment;
      this.indent = source.indent;
      this.rotation = source.rotation;
    }
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뺲))
    {
      sg_쎹 parentBorders = this.빏().borders;
      if (adjustReferences)
      {
        ((sg_옡<sg_쎹, sg_쎹.ql>) parentBorders).빻();
        ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).빏();
      }
      this.borders = parentBorders;
    }
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뺽))
    {
      sg_쓭 parentFill = this.빏().fill;
      if (adjustReferences)
      {
        ((sg_옡<sg_쓭, sg_쓭.sa>) parentFill).빻();
        ((sg_옡<sg_쓭, sg_쓭.sa>) this.fill).빏();
      }
      this.fill = parentFill;
    }
    if (sg_졝.NeitherHasFlag(this.빻(), source.빻(), sg_졝.xd.뻈))
      this.flags = this.flags & ~sg_졝.xd.뻴 | source.flags & sg_졝.xd.뻴;
    base.븹(state);
  }

  [SpecialName]
  internal sg_졝.xd 빻() => this.flags;

  [SpecialName]
  internal void 븹(sg_졝.xd value) => this.flags = value;

  /// <summary>
  /// Creates the font builder on first use from this XF's font, so several extension properties can
  /// edit one builder. The fill overload below works the same way.
  /// </summary>
  internal sg_쓸 븹(ref sg_쓸 fontBuilder)
  {
    if (fontBuilder == null)
      fontBuilder = base.뺑().쀨().빥(this.font);
    return fontBuilder;
  }

  internal sg_쓭 븹(ref sg_쓭 fillBuilder)
  {
    if (fillBuilder == null)
      fillBuilder = base.뺑().뾎().빥(this.fill);
    return fillBuilder;
  }

  /// <summary>
  /// Reads one color and stores it on the border at index, creating the borders builder from the
  /// current borders when needed. The border is a value, so it is read out, changed and written
  /// back.
  /// </summary>
  internal void 븹(sg_쎂 reader, ref sg_쎹 bordersBuilder, BordersIndex index)
  {
    if (bordersBuilder == null)
      bordersBuilder = base.뺑().뾙().빥(this.borders);
    sg_쎮 border = bordersBuilder[index];
    border.비(this.비(reader));
    bordersBuilder[index] = border;
  }

  /// <summary>
  /// Applies count extension properties from a binary reader. Builders start null and are created
  /// only for the groups a property touches. After the loop, each builder is finished through its
  /// factory's 빏 and stored with the matching setter, so untouched groups keep their instances.
  /// </summary>
  internal void 븹(sg_쎂 reader, int count)
  {
    sg_쓸 fontBuilder = (sg_쓸) null;
    sg_쓭 fillBuilder = (sg_쓭) null;
    sg_쎹 bordersBuilder = (sg_쎹) null;
    for (int index = 0; index < count; ++index)
    {
      // Each property starts with its kind and a second ushort that is read and dropped.
      sg_졝.xe kind = (sg_졝.xe) ((sg_썷) reader).빰();
      ((sg_썷) reader).빰();
      switch (kind)
      {
        case sg_졝.xe.븹:
          this.븹(ref fillBuilder).빚(this.븹(reader));
          continue;
        case sg_졝.xe.비:
          this.븹(ref fillBuilder).빏(this.븹(reader));
          continue;
        // Kinds 4 and 5 go to opposite fill setters depending on the pattern. For a Solid pattern,
        // kind 4 writes 빚 and kind 5 writes 빏; for any other pattern the targets swap.
        case sg_졝.xe.빏:
          this.븹(ref fillBuilder);
          if (fillBuilder.뻓() == Pattern.Solid)
          {
            fillBuilder.빚(this.비(reader));
            continue;
          }
          fillBuilder.빏(this.비(reader));
          continue;
        case sg_졝.xe.빚:
          this.븹(ref fillBuilder);
          if (fillBuilder.뻓() == Pattern.Solid)
          {
            fillBuilder.빏(this.비(reader));
            continue;
          }
          fillBuilder.빚(this.비(reader));
          continue;
        case sg_졝.xe.뺧:
          this.븹(ref fontBuilder).븹(this.비(reader));
          continue;
        case sg_졝.xe.뺲:
          this.븹(ref fontBuilder).비((ThemeFont) ((sg_썷) reader).뺲());
          continue;
        case sg_졝.xe.빰:
          this.븹(reader, ref bordersBuilder, BordersIndex.EdgeTop);
          continue;
        case sg_졝.xe.빻:
          this.븹(reader, ref bordersBuilder, BordersIndex.EdgeBottom);
          continue;
        case sg_졝.xe.뺆:
          this.븹(reader, ref bordersBuilder, BordersIndex.EdgeLeft);
          continue;
        case sg_졝.xe.뺑:
          this.븹(reader, ref bordersBuilder, BordersIndex.EdgeRight);
          continue;
        case sg_졝.xe.뺜:
          // Diagonal colors go to DiagonalDown when the builder's 뻈() is true, and otherwise to
          // DiagonalUp when its 뺽() is true.
          if (bordersBuilder == null)
            bordersBuilder = base.뺑().뾙().빥(this.borders);
          if (bordersBuilder.뻈())
          {
            this.븹(reader, ref bordersBuilder, BordersIndex.DiagonalDown);
            continue;
          }
          if (bordersBuilder.뺽())
          {
            this.븹(reader, ref bordersBuilder, BordersIndex.DiagonalUp);
            continue;
          }
          continue;
        case sg_졝.xe.뺽:
          // Indent arrives as a full ushort and is truncated to a byte, so it can exceed the 4-bit
          // field of the main record.
          this.indent = (byte) ((sg_썷) reader).빰();
          continue;
        default:
          // Any other kind, including 6, which xf.븹 writes for gradients, resets the fill builder
          // through 뺑 and reads a gradient into its 뻞().
          this.븹(ref fillBuilder).뺑();
          fillBuilder.뻞().비(reader);
          continue;
      }
    }
    if (fontBuilder != null)
      this.븹(base.뺑().쀨().빏(fontBuilder));
    if (fillBuilder != null)
      this.븹(base.뺑().뾎().빏(fillBuilder));
    if (bordersBuilder == null)
      return;
    this.븹(base.뺑().뾙().빏(bordersBuilder));
  }

  internal sg_쑴 비(sg_쎂 reader) => reader.빥();

  internal sg_쑴 븹(sg_쎂 reader) => reader.빰();

  /// <summary>
  /// Decodes a binary XF from packed integers. In protection, bits 0 to 3 give locked, hidden,
  /// style and quote prefix. In alignment, bits 0 to 2 give horizontal, bit 3 wrap, bits 4 to 6
  /// vertical, bit 7 justify-last and bits 8 to 15 rotation. In options, bits 0 to 3 give indent,
  /// bit 4 shrink, bits 6 and 7 reading order and bits 10 to 15 the six apply bits. Bit 14 of
  /// fillColors gives the pivot bit.
  /// </summary>
  internal void 븹(
    sg_졝 parentXf,
    sg_쓸 fontValue,
    sg_씃 format,
    ushort protection,
    ushort alignment,
    ushort options,
    ushort borderLines,
    ushort borderColors,
    uint extra,
    ushort fillColors)
  {
    this.parent = parentXf;
    this.븹(fontValue);
    this.numberFormat = format;
    sg_졝.xd newFlags = sg_졝.xd.븹;
    if (((int) protection & 1) != 0)
      newFlags |= sg_졝.xd.비;
    if (((int) protection & 2) != 0)
      newFlags |= sg_졝.xd.빏;
    if (((int) protection & 4) != 0)
      newFlags |= sg_졝.xd.빚;
    if (((int) protection & 8) != 0)
      newFlags |= sg_졝.xd.빥;
    // Example: alignment 0x2A3A gives horizontal 2, wrap set, vertical 3, justify-last clear and a
    // stored rotation of 0x2A = 42.
    this.horizontalAlignment = (byte) ((uint) alignment & 7U);
    if (((int) alignment & 8) != 0)
      newFlags |= sg_졝.xd.빰;
    this.verticalAlignment = (byte) ((int) alignment >> 4 & 7);
    if (((int) alignment & 128) != 0)
      newFlags |= sg_졝.xd.빻;
    this.rotation = (byte) ((uint) alignment >> 8);
    this.indent = (byte) ((uint) options & 15U);
    if (((int) options & 16) != 0)
      newFlags |= sg_졝.xd.뺆;
    this.readingOrder = (byte) (((int) options & 192) >> 6);
    if (((int) options & 1024) != 0)
      newFlags |= sg_졝.xd.뺑;
    if (((int) options & 2048) != 0)
      newFlags |= sg_졝.xd.뺜;
    if (((int) options & 4096) != 0)
      newFlags |= sg_졝.xd.뺧;
    if (((int) options & 8192) != 0)
      newFlags |= sg_졝.xd.뺲;
    if (((int) options & 16384) != 0)
      newFlags |= sg_졝.xd.뺽;
    if (((int) options & 32768) != 0)
      newFlags |= sg_졝.xd.뻈;
    if (((int) fillColors & 16384) != 0)
      newFlags |= sg_졝.xd.뻓;
    this.flags = newFlags;
    // Border styles are the nibbles of borderLines, from low to high: left, right, top, bottom.
    // The 7-bit color indexes come from borderColors (left in bits 0 to 6, right in 7 to 13) and
    // from extra (top in 0 to 6, bottom in 7 to 13, diagonal in 14 to 20). The diagonal style sits
    // in extra bits 21 to 24.
    sg_쎮 bottom = sg_쎮.븹((sg_쎣) ((int) borderLines >> 12 & 15), sg_윈.뺆((int) extra >> 7 & 127));
    sg_쎮 diagonal = sg_쎮.븹((sg_쎣) (extra >> 21 & 15U), sg_윈.뺆((int) extra >> 14 & 127));
    sg_쎮 left = sg_쎮.븹((sg_쎣) ((int) borderLines & 15), sg_윈.뺆((int) borderColors & 127));
    sg_쎮 right = sg_쎮.븹((sg_쎣) ((int) borderLines >> 4 & 15), sg_윈.뺆((int) borderColors >> 7 & 127));
    sg_쎮 top = sg_쎮.븹((sg_쎣) ((int) borderLines >> 8 & 15), sg_윈.뺆((int) extra & 127));
    // Bits 14 and 15 of borderColors set the two diagonal direction flags.
    sg_쎹.qn diagonalFlags = sg_쎹.qn.븹;
    if (((int) borderColors & 16384) != 0)
      diagonalFlags |= sg_쎹.qn.빏;
    if (((int) borderColors & 32768) != 0)
      diagonalFlags |= sg_쎹.qn.비;
    this.borders = base.뺑().뾙().븹(top, left, bottom, right, diagonal, diagonalFlags);
    // The pattern is extra bits 26 to 31; the two fill color indexes are fillColors bits 0 to 6
    // and 7 to 13.
    Pattern pattern = (Pattern) (extra >> 26);
    int foregroundIndex = (int) fillColors & 127;
    int backgroundIndex = (int) fillColors >> 7 & 127;
    // With no pattern, both indexes become 82. Otherwise they are swapped when sg_쓭.빏 says so, and
    // any index outside 8 to 63 is replaced: the foreground by 65 for Solid or 64 otherwise, and
    // the background by 65.
    if ((int) pattern == 0)
    {
      foregroundIndex = backgroundIndex = 82;
    }
    else
    {
      if (sg_쓭.빏(pattern))
        sg_욻.븹(ref foregroundIndex, ref backgroundIndex);
      if (foregroundIndex < 8 || foregroundIndex >= 64)
        foregroundIndex = pattern == Pattern.Solid ? 65 : 64;
      if (backgroundIndex < 8 || backgroundIndex >= 64)
        backgroundIndex = 65;
    }
    sg_쑴 foreground = sg_쑴.빏(foregroundIndex);
    sg_쑴 background = sg_쑴.빏(backgroundIndex);
    this.fill = base.뺑().뾎().븹(pattern, foreground, background);
    base.비();
  }

  /// <summary>
  /// Resets this XF using the components of the workbook's default XF; the overload below sets
  /// everything else.
  /// </summary>
  internal void 빰()
  {
    sg_졝 defaults = base.뺑().빏().뺑();
    this.븹(defaults.font, defaults.numberFormat, defaults.borders, defaults.fill);
  }

  /// <summary>
  /// Assigns the four components directly with no 빻 or 빏 call. It resets flags to locked only,
  /// alignment to General and Bottom, and reading order, rotation and indent to zero. Style-factory
  /// XFs get the style bit and no parent; all others take the workbook default XF as parent.
  /// base.비() runs last.
  /// </summary>
  internal void 븹(sg_쓸 fontValue, sg_씃 format, sg_쎹 bordersValue, sg_쓭 fillValue)
  {
    sg_쌵 workbook = base.뺑();
    this.font = fontValue;
    this.numberFormat = format;
    this.borders = bordersValue;
    this.fill = fillValue;
    this.flags = sg_졝.xd.비;
    this.비(HAlign.General);
    this.비(VAlign.Bottom);
    // These int overloads set reading order (븹), rotation (비) and indent (빏) in turn.
    this.븹(0);
    this.비(0);
    this.빏(0);
    this.parent = (sg_졝) null;
    this.븹((sg_잸) null);
    if (base.뺜().븹())
      this.flags |= sg_졝.xd.빚;
    else
      this.parent = workbook.빏().뺑();
    base.비();
  }

  /// <summary>
  /// Unknown strings fall back to General. FormatHorizontalAlignment maps General and any unlisted
  /// value back to "general", so each listed name round-trips.
  /// </summary>
  private static HAlign ParseHorizontalAlignment(string value)
  {
    switch (value)
    {
      case "center":
        return HAlign.Center;
      case "centerContinuous":
        return HAlign.CenterAcrossSelection;
      case "distributed":
        return HAlign.Distributed;
      case "fill":
        return HAlign.Fill;
      case "general":
        return HAlign.General;
      case "justify":
        return HAlign.Justify;
      case "left":
        return HAlign.Left;
      case "right":
        return HAlign.Right;
      default:
        return HAlign.General;
    }
  }

  private static string FormatHorizontalAlignment(HAlign value)
  {
    switch (value)
    {
      case HAlign.Center:
        return "center";
      case HAlign.CenterAcrossSelection:
        return "centerContinuous";
      case HAlign.Distributed:
        return "distributed";
      case HAlign.Fill:
        return "fill";
      case HAlign.Justify:
        return "justify";
      case HAlign.Left:
        return "left";
      case HAlign.Right:
        return "right";
      default:
        return "general";
    }
  }

  /// <summary>
  /// Unknown strings fall back to Bottom, the same default the alignment writer leaves out.
  /// </summary>
  private static VAlign ParseVerticalAlignment(string value)
  {
    switch (value)
    {
      case "bottom":
        return VAlign.Bottom;
      case "center":
        return VAlign.Center;
      case "distributed":
        return VAlign.Distributed;
      case "justify":
        return VAlign.Justify;
      case "top":
        return VAlign.Top;
      default:
        return VAlign.Bottom;
    }
  }

  private static string FormatVerticalAlignment(VAlign value)
  {
    switch (value)
    {
      case VAlign.Bottom:
        return "bottom";
      case VAlign.Center:
        return "center";
      case VAlign.Distributed:
        return "distributed";
      case VAlign.Justify:
        return "justify";
      case VAlign.Top:
        return "top";
      default:
        return "bottom";
    }
  }

  /// <summary>
  /// Feeds each attribute of an alignment element to AlignmentReader.ReadAttribute, which writes
  /// straight into this XF's fields.
  /// </summary>
  internal void 빏(sg_셆 reader)
  {
    sg_졝.AlignmentReader alignmentReader = new sg_졝.AlignmentReader()
    {
      reader = reader,
      owner = this
    };
    alignmentReader.reader.빏(new SimpleCallback(alignmentReader.ReadAttribute));
  }

  /// <summary>
  /// Registers this XF and its components for XML writing, but returns at once unless 비() equals
  /// ushort.MaxValue. It adds the XF to collector.뺧 for style XFs or collector.뺜 for cell XFs and
  /// calls the factory's 븹 on it. Fill, borders and font then add themselves to collector.빚, 빏 and
  /// 뺆, the same lists 븹(sg_셆) indexes by fillId, borderId and fontId.
  /// </summary>
  internal void 븹(sg_썬 collector)
  {
    if ((int) ((sg_옖<sg_졝>) this).비() != (int) ushort.MaxValue)
      return;
    if (this.뾤())
      collector.뺧.븹(this);
    else
      collector.뺜.븹(this);
    ((sg_옡<sg_졝, sg_졝.xc>.nj) base.뺜()).븹(this);
    this.fill.븹((List<sg_쓭>) collector.빚);
    ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).븹((List<sg_쎹>) collector.빏);
    this.font.븹((List<sg_쓸>) collector.뺆);
  }

  internal void 빏(XmlPartWriter writer)
  {
    // Writes nothing when every alignment value is at its default: no wrap, justify or shrink bit,
    // General, Bottom, and zero rotation, indent and reading order.
    if ((this.flags & sg_졝.xd.뻩) == 0 && (int) this.뾃() == 0 && this.뺜() == VAlign.Bottom && this.뽗() == 0 && this.뽸() == 0 && this.뽁() == 0)
      return;
    writer.WriteStartElement("alignment");
    if ((int) this.뾃() != 0)
      writer.WriteAttribute("horizontal", sg_졝.FormatHorizontalAlignment(this.뾃()));
    if (this.뺜() != VAlign.Bottom)
      writer.WriteAttribute("vertical", sg_졝.FormatVerticalAlignment(this.뺜()));
    // textRotation writes the raw stored byte, so −45 goes out as 135.
    if (this.뽗() != 0)
      writer.WriteIntAttribute("textRotation", (int) this.rotation);
    if (this.뺆())
      writer.WriteBoolAttribute("wrapText", true);
    if (this.뽸() != 0)
      writer.WriteIntAttribute("indent", this.뽸());
    if (this.뿐())
      writer.WriteBoolAttribute("justifyLastLine", true);
    if (this.뼶())
      writer.WriteBoolAttribute("shrinkToFit", true);
    if (this.뽁() != 0)
      writer.WriteIntAttribute("readingOrder", this.뽁());
    writer.WriteEndElement();
  }

  internal void 비(sg_셆 reader)
  {
    sg_졝.ProtectionReader protectionReader = new sg_졝.ProtectionReader()
    {
      reader = reader,
      owner = this
    };
    protectionReader.reader.빏(new SimpleCallback(protectionReader.ReadAttribute));
  }

  internal void 비(XmlPartWriter writer)
  {
    // Skips the element in the default case, where locked is set and hidden is clear. Otherwise it
    // writes locked="false" and/or hidden="true" as needed.
    if ((this.flags & sg_졝.xd.뻴) == sg_졝.xd.비)
      return;
    writer.WriteStartElement("protection");
    if (!this.뾎())
      writer.WriteBoolAttribute("locked", false);
    if (this.뾯())
      writer.WriteBoolAttribute("hidden", true);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Reads one xf element. Defaults are set first, so attributes and child elements override them.
  /// XfAttributeReader collects the ids, and they are resolved only after all attributes are read.
  /// Child alignment and protection elements are read last, so they apply on top.
  /// </summary>
  internal void 븹(sg_셆 reader)
  {
    sg_졝.XfAttributeReader attributes = new sg_졝.XfAttributeReader()
    {
      reader = reader,
      owner = this,
      numberFormatId = 0,
      fontId = 0,
      fillId = 0,
      borderId = 0,
      parentId = 0
    };
    this.flags = sg_졝.xd.비;
    if (base.뺜().븹())
      this.flags |= sg_졝.xd.빚;
    this.비(HAlign.General);
    this.비(VAlign.Bottom);
    this.비(0);
    this.빏(0);
    this.븹(0);
    // For style XFs the sense of every applyX attribute is inverted: the flag bit is set when the
    // attribute reads false. The writer mirrors this by writing !뾤() as the value.
    attributes.applyMeansSet = !this.뾤();
    attributes.reader.빏(new SimpleCallback(attributes.ReadAttribute));
    // An id attribute that is absent stays 0, so the first number format, font, fill and border
    // are used.
    this.numberFormat = base.뺑().쀝().빚(attributes.numberFormatId);
    sg_썬 collection = attributes.reader.뼶().bfk;
    this.font = collection.뺆[attributes.fontId];
    this.fill = collection.빚[attributes.fillId];
    this.borders = collection.빏[attributes.borderId];
    if (this.뾤())
    {
      this.parent = (sg_졝) null;
    }
    else if (attributes.parentId >= 0 && attributes.parentId < collection.뺧.Count)
    {
      this.parent = collection.뺧[attributes.parentId];
    }
    else
    {
      base.뺑().비(collection);
      this.parent = base.뺑().빏().뺑();
    }
    attributes.reader.븹(new SimpleCallback(attributes.ReadElement));
    base.비();
  }

  /// <summary>
  /// applyX attributes appear only for set bits, each with the value true for cell XFs and false
  /// for style XFs. xfId is written only for cell XFs, taken from the parent's 뻈().
  /// </summary>
  internal void 븹(XmlPartWriter writer)
  {
    writer.WriteStartElement("xf");
    writer.빏("numFmtId", this.numberFormat.뺲());
    writer.빏("fontId", ((sg_옡<sg_쓸, sg_쓸.sj>) this.font).뻈());
    writer.빏("fillId", ((sg_옡<sg_쓭, sg_쓭.sa>) this.fill).뻈());
    writer.빏("borderId", ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).뻈());
    bool applyValue = !this.뾤();
    if (!this.뾤())
      writer.빏("xfId", ((sg_옡<sg_졝, sg_졝.xc>) this.parent).뻈());
    if (this.뾙())
      writer.WriteBoolAttribute("quotePrefix", true);
    if ((this.flags & sg_졝.xd.뻓) != 0)
      writer.WriteBoolAttribute("pivotButton", true);
    if (this.뼫())
      writer.WriteBoolAttribute("applyNumberFormat", applyValue);
    if (this.뼠())
      writer.WriteBoolAttribute("applyFont", applyValue);
    if (this.뻿())
      writer.WriteBoolAttribute("applyFill", applyValue);
    if (this.뼊())
      writer.WriteBoolAttribute("applyBorder", applyValue);
    if (this.뼕())
      writer.WriteBoolAttribute("applyAlignment", applyValue);
    if (this.뻴())
      writer.WriteBoolAttribute("applyProtection", applyValue);
    this.빏(writer);
    this.비(writer);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Calls 빏 on every held component and on the parent, then drops all references, including the
  /// number format, which got no 빏.
  /// </summary>
  internal override void 숢()
  {
    if (this.font != null)
      ((sg_옡<sg_쓸, sg_쓸.sj>) this.font).빏();
    if (this.borders != null)
      ((sg_옡<sg_쎹, sg_쎹.ql>) this.borders).빏();
    if (this.fill != null)
      ((sg_옡<sg_쓭, sg_쓭.sa>) this.fill).빏();
    if (this.parent != null)
      ((sg_옡<sg_졝, sg_졝.xc>) this.parent).빏();
    this.font = (sg_쓸) null;
    this.borders = (sg_쎹) null;
    this.fill = (sg_쓭) null;
    this.numberFormat = (sg_씃) null;
    this.parent = (sg_졝) null;
  }

  /// <summary>
  /// Replaces a single border by copying the borders into a builder and storing the factory's
  /// result, with no 빻 or 빏 call.
  /// </summary>
  internal void 븹(BordersIndex index, sg_쎮 border)
  {
    sg_쎹.ql bordersFactory = base.뺑().뾙();
    sg_쎹 bordersBuilder = bordersFactory.빥(this.borders);
    bordersBuilder[index] = border;
    this.borders = bordersFactory.빏(bordersBuilder);
  }

  /// <summary>
  /// Writes one binary XF record, the inverse of the packed decoder. Font, fill and borders first
  /// get the chance to add extension entries under this record index. The group count before and
  /// after that decides the extension bit in extra.
  /// </summary>
  private uint WriteBiffRecord(sg_쎂 writer, uint offset, ref sg_졝.xh extensions, int index)
  {
    int extensionCount = extensions.븹();
    this.font.븹(this, ref extensions, index);
    this.fill.븹(this, ref extensions, index);
    this.borders.븹(this, ref extensions, index);
    writer.비(sg_쎂.qg.왘);
    writer.븹(this.font);
    ((sg_썷) writer).빚(this.numberFormat.뺲());
    int protection = 0;
    int alignment = 0;
    int options = 0;
    int borderLines = 0;
    int borderColors = 0;
    uint extra = 0;
    int fillColors = 0;
    if (this.뾎())
      protection |= 1;
    if (this.뾯())
      protection |= 2;
    // Style XFs set 0xFFF4 here, which covers bit 2 (the style bit) and bits 4 to 15 (an all-ones
    // parent field). Cell XFs put the parent's 뻈() index into bits 4 to 15.
    if (this.뾤())
    {
      protection |= 65524;
    }
    else
    {
      int parentIndex = ((sg_옡<sg_졝, sg_졝.xc>) this.parent).뻈();
      protection |= parentIndex << 4;
    }
    if (this.뾙())
      protection |= 8;
    alignment |= (int) this.horizontalAlignment | (int) this.verticalAlignment << 4 | (int) this.rotation << 8;
    if (this.뺆())
      alignment |= 8;
    if (this.뿐())
      alignment |= 128;
    int indentValue = (int) this.indent;
    // Example: an indent of 20 is written as 15 in the record, and an extension entry of kind 뺽
    // carries the full 20.
    if (indentValue > 15)
    {
      extensions.븹(this, index, new sg_졝.xf(sg_졝.xe.뺽, indentValue));
      indentValue = 15;
    }
    options |= indentValue | (int) this.readingOrder << 6;
    if (this.뼶())
      options |= 16;
    if (this.뼫())
      options |= 1024;
    if (this.뼠())
      options |= 2048;
    if (this.뼕())
      options |= 4096;
    if (this.뼊())
      options |= 8192;
    if (this.뻿())
      options |= 16384;
    if (this.뻴())
      options |= 32768;
    if ((this.flags & sg_졝.xd.뻓) != 0)
      fillColors |= 16384;
    this.borders.븹(ref borderLines, ref borderColors, ref extra);
    Pattern pattern = this.fill.뻓();
    int foregroundIndex;
    int backgroundIndex;
    // The unsigned compare selects patterns 19 and 20 only: 19 − 19 = 0 and 20 − 19 = 1 pass,
    // while smaller values wrap to large unsigned numbers. These patterns are written as Solid,
    // with the foreground from fill.뻞().븹() and background 65.
    if ((uint) ((int) pattern - 19) <= 1U)
    {
      pattern = Pattern.Solid;
      foregroundIndex = this.fill.뻞().븹();
      backgroundIndex = 65;
    }
    else
    {
      // Other patterns take their indexes from the fill colors, swapped when sg_쓭.빏 says so.
      // Indexes of 64 or more are replaced: the foreground by 65 for Solid and 64 otherwise, the
      // background by 64 for Solid and 65 otherwise.
      foregroundIndex = this.fill.뻈().븹(base.뺑(), pattern != Pattern.Solid);
      backgroundIndex = this.fill.뺽().븹(base.뺑(), false);
      if (sg_쓭.빏(pattern))
        sg_욻.븹(ref foregroundIndex, ref backgroundIndex);
      if (foregroundIndex >= 64)
        foregroundIndex = pattern == Pattern.Solid ? 65 : 64;
      if (backgroundIndex >= 64)
        backgroundIndex = pattern == Pattern.Solid ? 64 : 65;
    }
    extra |= (uint) pattern << 26;
    // Bit 25 (0x02000000) is set when this record added extension groups, except on style XFs.
    if (extensions.븹() != extensionCount && !this.뾤())
      extra |= 33554432U;
    fillColors |= foregroundIndex | backgroundIndex << 7;
    ((sg_썷) writer).빚(protection);
    ((sg_썷) writer).빚(alignment);
    ((sg_썷) writer).빚(options);
    ((sg_썷) writer).빚(borderLines);
    ((sg_썷) writer).빚(borderColors);
    ((sg_썷) writer).븹(extra);
    ((sg_썷) writer).빚(fillColors);
    // The writer's 비 returns the running offset, which is passed on to the next record and finally
    // to the extension header.
    offset = ((sg_썷) writer).비(offset);
    writer.빏();
    return offset;
  }

  [SpecialName]
  internal sg_잸 빚() => this.style;

  [SpecialName]
  internal void 븹(sg_잸 value) => this.style = value;

  [SpecialName]
  internal sg_졝 빏() => this.parent;

  internal bool 빚(sg_졝 candidate)
  {
    // True when the parent is candidate and masking the apply bits with candidate's leaves flags
    // unchanged, that is, when candidate has every apply bit this XF has.
    return (object) this.parent == (object) candidate && this.빏(candidate) == this.flags;
  }

  internal sg_졝.xd 빏(sg_졝 candidate)
  {
    // Keeps all non-apply bits and only those apply bits that candidate also has. Example: flags
    // 0x0381 with candidate 0x0180 gives 0x0001 | (0x0380 & 0x0180) = 0x0181, so 빚 would return
    // false.
    return this.flags & ~sg_졝.xd.뻞 | this.flags & (candidate.flags & sg_졝.xd.뻞);
  }

  /// <summary>
  /// Moves this XF under newParent: 빏 on the old parent, 빻 on the new one, then 븹(true) re-inherits
  /// with forced exchanges. If the factory's indexer then finds an XF equal to this one,
  /// ParentReplacer swaps every reference to this XF for it, and 숢 releases this XF's own
  /// references. Otherwise the saved state goes back to base.븹.
  /// </summary>
  internal void 비(sg_졝 newParent)
  {
    sg_졝.ParentReplacer replacer = new sg_졝.ParentReplacer()
    {
      target = this
    };
    uint state = base.빚();
    ((sg_옡<sg_졝, sg_졝.xc>) this.parent).빏();
    this.parent = newParent;
    ((sg_옡<sg_졝, sg_졝.xc>) newParent).빻();
    this.븹(true);
    replacer.replacement = ((sg_앦<sg_졝>.gy) base.뺜())[this];
    if (replacer.replacement != null)
    {
      base.뺜().빰().븹(new sg_쟤(replacer.Replace));
      this.숢();
    }
    else
      base.븹(state);
  }

  internal void 븹(sg_졝 newParent)
  {
    // Sets the parent and masks the apply bits without any 빻 or 빏 call or base state handling.
    this.parent = newParent;
    this.flags = this.빏(newParent);
  }

  /// <summary>
  /// Reads the style from the parent, which must be non-null.
  /// </summary>
  internal sg_잸 비() => this.parent.빚();

  /// <summary>
  /// Factory for sg_졝. 븹() reports whether it builds style XFs; that sets the style bit on XFs in
  /// the reset and xf-reading methods and picks cellStyleXfs over cellXfs when writing.
  /// </summary>
  internal class xc : sg_옡<sg_졝, sg_졝.xc>.nj
  {
    private readonly bool isStyleFactory;

    internal xc(sg_쌵 workbook, bool isStyleFactory)
      : base(workbook, isStyleFactory ? (byte) 59 : (byte) 1)
    {
      this.isStyleFactory = isStyleFactory;
    }

    [SpecialName]
    internal bool 븹() => this.isStyleFactory;

    /// <summary>
    /// Returns the value cached on source through 뺧() when it is non-null. Otherwise it copies
    /// source with the given format, passes the copy through 빏, caches that result on source and
    /// returns it.
    /// </summary>
    internal sg_졝 븹(sg_졝 source, sg_씃 format)
    {
      sg_졝 cached = ((sg_옡<sg_졝, sg_졝.xc>) source).뺧();
      if (cached != null)
        return cached;
      sg_졝 copy = this.빥(source);
      copy.븹(format);
      sg_졝 result = this.빏(copy);
      ((sg_옡<sg_졝, sg_졝.xc>) source).븹(result);
      return result;
    }

    /// <summary>
    /// Same caching, but the copy has its locked bit cleared and is created and finished by the
    /// factory at this.빰().뾤() instead of this one.
    /// </summary>
    internal sg_졝 븹(sg_졝 source)
    {
      sg_졝 cached = ((sg_옡<sg_졝, sg_졝.xc>) source).뺧();
      if (cached != null)
        return cached;
      sg_졝 copy = this.빰().뾤().빥(source);
      copy.뻩(false);
      sg_졝 result = this.빰().뾤().빏(copy);
      ((sg_옡<sg_졝, sg_졝.xc>) source).븹(result);
      return result;
    }

    internal override sg_졝 숭() => new sg_졝(this);

    /// <summary>
    /// Re-inherits, without forced exchanges, every XF of this factory whose parent has the given
    /// style.
    /// </summary>
    internal void 븹(sg_잸 style)
    {
      sg_졝.xc.ParentStyleMatcher matcher = new sg_졝.xc.ParentStyleMatcher()
      {
        style = style
      };
      ((sg_앦<sg_졝>.gy) this).븹(new Action<sg_졝>(matcher.ResetIfStyle));
    }

    /// <summary>
    /// Reads one binary XF, where the style bit (protection bit 2) picks the factory. A cell XF is
    /// built here, with its parent taken from protection bits 4 to 15; it falls back to entry 0
    /// when that index is past the list or names a non-style XF. A style XF is built by
    /// this.빰().뾺() and has no parent.
    /// </summary>
    internal sg_졝 비(sg_쎂 reader)
    {
      sg_쓸 fontValue = reader.뺑();
      sg_씃 format = reader.뻴().쀝().빏(reader);
      ushort protection = ((sg_썷) reader).빰();
      sg_졝 parentXf = (sg_졝) null;
      sg_졝.xc factory = this;
      int count = reader.dcr.뺜.Count;
      sg_졝 created;
      if (((int) protection & 4) == 0)
      {
        int parentIndex = (int) protection >> 4;
        if (parentIndex >= reader.dcr.뺜.Count)
          parentIndex = 0;
        parentXf = reader.dcr.뺜[parentIndex];
        if (!parentXf.뾤())
          parentXf = reader.dcr.뺜[0];
        created = base.븹();
      }
      else
      {
        factory = this.빰().뾺();
        created = ((sg_옡<sg_졝, sg_졝.xc>.nj) factory).븹();
      }
      ushort alignment = ((sg_썷) reader).빰();
      // Options bit 5 (0x20) is cleared by & -33 before decoding.
      ushort options = (ushort) (((sg_썷) reader).빰() & -33);
      ushort borderLines = ((sg_썷) reader).빰();
      ushort borderColors = ((sg_썷) reader).빰();
      uint extra = ((sg_썷) reader).빥();
      ushort fillColors = ((sg_썷) reader).빰();
      created.븹(parentXf, fontValue, format, protection, alignment, options, borderLines, borderColors, extra, fillColors);
      // The list receives the factory's result, not the raw instance. When the entry at index 15
      // (count 15 before adding) is a cell XF, it is also passed to this.빰().븹.
      created = factory.빏(created);
      reader.dcr.뺜.비(created);
      if (count == 15 && !created.뾤())
        this.빰().븹(created);
      return created;
    }

    /// <summary>
    /// Reads a cellXfs or cellStyleXfs element. An optional count attribute goes to 빥, then
    /// XfReader reads each xf child and skips the rest.
    /// </summary>
    internal void 비(sg_셆 reader)
    {
      sg_졝.xc.XfReader xfReader = new sg_졝.xc.XfReader()
      {
        reader = reader,
        owner = this
      };
      int count;
      if (xfReader.reader.븹("count", out count))
        this.빥(count);
      xfReader.reader.븹(new SimpleCallback(xfReader.ReadElement));
    }

    internal void 븹(XmlPartWriter writer, List<sg_졝> items)
    {
      // Writes the wrapper chosen by 븹(), its count, and each item's xf element in list order.
      writer.WriteStartElement(this.븹() ? "cellStyleXfs" : "cellXfs");
      int count = items.Count;
      writer.WriteIntAttribute("count", count);
      for (int index = 0; index < count; ++index)
        items[index].븹(writer);
      writer.WriteEndElement();
    }

    internal void 븹(sg_셆 reader)
    {
      // Each xf is parsed, passed through 빏 and appended to the style or cell list of the shared
      // collection. The first cell XF read is also handed to this.빰().븹.
      sg_썡<sg_졝, sg_졝.xc> list = this.븹() ? reader.뼶().bfk.뺧 : reader.뼶().bfk.뺜;
      sg_졝 created = base.븹();
      created.븹(reader);
      sg_졝 result = this.빏(created);
      if ((int) list.Count == 0 && !this.븹())
        this.빰().븹(result);
      list.비(result);
    }

    internal void 븹(sg_쎂 writer)
    {
      // Writes every XF as binary records, in this order: index 15 is reserved for the default XF
      // from this.빰().비(); style XFs get indexes from their styles through AssignStyleIndex; the
      // sixteen fixed slots are written; then style XFs numbered 16 or more; then the remaining
      // cell XFs, numbered on from there; and finally the extension records.
      sg_졝.xc.WriteState state = new sg_졝.xc.WriteState();
      state.writer = writer;
      state.defaultStyle = this.빰().비();
      ((sg_옖<sg_졝>) state.defaultStyle).븹(15);
      state.nextXfIndex = 16;
      state.slots = new sg_졝[16];
      state.slots[15] = state.defaultStyle;
      state.extensions = new sg_졝.xh();
      this.빰().뾺().븹(new Action<sg_졝>(state.AssignStyleIndex));
      sg_졝 placeholder = (sg_졝) null;
      state.recordIndex = 0;
      state.offset = 0U;
      for (int index = 0; index < state.slots.Length; ++index)
      {
        sg_졝 entry = state.slots[index];
        // Empty slots 1 to 14 all reuse one filler XF, made by the same factory as style XFs,
        // reset to defaults, and with every apply bit but 뺜 set. Its index is reset to each slot
        // before it is written.
        if (entry == null && index >= 1 && index <= 14)
        {
          if (placeholder == null)
          {
            placeholder = this.빰().뾺().숭();
            placeholder.빰();
            placeholder.flags |= sg_졝.xd.뺑 | sg_졝.xd.뺧 | sg_졝.xd.뺲 | sg_졝.xd.뺽 | sg_졝.xd.뻈;
            ((sg_옡<sg_졝, sg_졝.xc>) placeholder).비();
          }
          entry = placeholder;
          ((sg_옖<sg_졝>) entry).븹(index);
        }
        int recordIndex = state.recordIndex;
        state.recordIndex = recordIndex + 1;
        state.offset = entry.WriteBiffRecord(state.writer, state.offset, ref state.extensions, recordIndex);
      }
      this.빰().뾺().븹(new Action<sg_졝>(state.WriteUserStyle));
      this.븹(new Action<sg_졝>(state.WriteCell));
      // Extensions follow all XF records and receive the total record count and the final offset.
      state.extensions.븹(state.writer, state.recordIndex, state.offset);
    }

    /// <summary>
    /// Mutable state shared by the three callbacks. nextXfIndex keeps climbing from 16 through both
    /// style and cell XFs.
    /// </summary>
    private sealed class WriteState
    {
      public int nextXfIndex;
      public sg_졝[] slots;
      public uint offset;
      public sg_쎂 writer;
      public sg_졝.xh extensions;
      public int recordIndex;
      public sg_졝 defaultStyle;

      internal void AssignStyleIndex(sg_졝 styleXf)
      {
        // The style decides the index and may advance nextXfIndex. Indexes below 16 also fill the
        // matching slot, and negative results become index 0.
        int slot = styleXf.빚().븹(ref this.nextXfIndex);
        if (slot >= 0)
        {
          ((sg_옖<sg_졝>) styleXf).븹(slot);
          if (slot < this.slots.Length)
            this.slots[slot] = styleXf;
        }
        else
          ((sg_옖<sg_졝>) styleXf).븹(0);
      }

      internal void WriteUserStyle(sg_졝 styleXf)
      {
        // Skips style XFs that were already written in the fixed slots (index below 16).
        if ((int) ((sg_옖<sg_졝>) styleXf).비() < 16)
          return;
        int currentRecord = this.recordIndex;
        this.recordIndex = currentRecord + 1;
        this.offset = styleXf.WriteBiffRecord(this.writer, this.offset, ref this.extensions, currentRecord);
      }

      internal void WriteCell(sg_졝 cellXf)
      {
        // The default XF was already written in slot 15, so it is skipped. Every other cell XF
        // takes the next free index.
        if ((object) cellXf == (object) this.defaultStyle)
          return;
        int xfIndex = this.nextXfIndex;
        this.nextXfIndex = xfIndex + 1;
        ((sg_옖<sg_졝>) cellXf).븹(xfIndex);
        int currentRecord = this.recordIndex;
        this.recordIndex = currentRecord + 1;
        this.offset = cellXf.WriteBiffRecord(this.writer, this.offset, ref this.extensions, currentRecord);
      }
    }

    private sealed class ParentStyleMatcher
    {
      public sg_잸 style;

      internal void ResetIfStyle(sg_졝 cellXf)
      {
        if ((object) cellXf.빏().빚() != (object) this.style)
          return;
        cellXf.븹(false);
      }
    }

    private sealed class XfReader
    {
      public sg_셆 reader;
      public sg_졝.xc owner;

      internal void ReadElement()
      {
        if (this.reader.LocalName() == "xf")
          this.owner.븹(this.reader);
        else
          ((XmlPartReader) this.reader).SkipIgnorable();
      }
    }
  }

  /// <summary>
  /// One extension property of a binary XF record: a kind from xe plus, depending on the
  /// constructor, a color, a byte value (indent or theme font) or a gradient.
  /// </summary>
  internal struct xf
  {
    private sg_졝.xe kind;
    private sg_쑴 color;
    private byte value;
    private sg_쓭.sb gradient;

    [SpecialName]
    private ThemeFont GetThemeFont() => (ThemeFont) this.value;

    [SpecialName]
    private void SetThemeFont(ThemeFont themeFont) => this.value = (byte) themeFont;

    internal xf(sg_졝.xe kind, sg_쑴 color)
    {
      this.kind = kind;
      this.color = color;
      this.value = (byte) 0;
      this.gradient = (sg_쓭.sb) null;
    }

    internal xf(sg_졝.xe kind, ThemeFont themeFont)
    {
      this.kind = kind;
      this.color = default(sg_쑴);
      this.value = (byte) 0;
      this.gradient = (sg_쓭.sb) null;
      this.SetThemeFont(themeFont);
    }

    internal xf(sg_졝.xe kind, int value)
    {
      this.kind = kind;
      this.color = default(sg_쑴);
      // The value is stored as a byte, so only 0 to 255 survive.
      this.value = (byte) value;
      this.gradient = (sg_쓭.sb) null;
    }

    internal xf(sg_졝.xe kind, sg_쓭.sb gradient)
    {
      this.kind = kind;
      this.color = default(sg_쑴);
      this.value = (byte) 0;
      this.gradient = gradient;
    }

    /// <summary>
    /// Writes the kind, then the payload. Theme fonts and indents use the fixed headers 5 and 6,
    /// and gradients use their own writer. All other kinds are written as colors: header 20, the
    /// color-kind byte, a kind-specific body, then 빏(8).
    /// </summary>
    internal void 븹(sg_쎂 writer)
    {
      switch (this.kind)
      {
        case sg_졝.xe.뺲:
          ((sg_썷) writer).빚((int) (byte) this.kind);
          ((sg_썷) writer).빚(5);
          writer.뺆((int) this.GetThemeFont());
          break;
        case sg_졝.xe.뺽:
          ((sg_썷) writer).빚((int) (byte) this.kind);
          ((sg_썷) writer).빚(6);
          ((sg_썷) writer).빚((int) this.value);
          break;
        case sg_졝.xe.빥:
          ((sg_썷) writer).빚((int) (byte) this.kind);
          this.gradient.븹(writer);
          break;
        default:
          ((sg_썷) writer).빚((int) (byte) this.kind);
          ((sg_썷) writer).빚(20);
          ((sg_썷) writer).빚((int) (byte) this.color.뺆());
          switch (this.color.뺆())
          {
            case sg_쑴.ra.븹:
              ((sg_썷) writer).빏(6);
              break;
            case sg_쑴.ra.빏:
              ((sg_썷) writer).빏(2);
              Color rgb = this.color.빚();
              // Example: R 0x12, G 0x34 and B 0x56 pack to 0x563412.
              int packedColor = (int) rgb.R | (int) rgb.G << 8 | (int) rgb.B << 16;
              writer.빰(packedColor);
              break;
            default:
              writer.빻((int) sg_쑴.븹(this.color.뻞()));
              ColorSchemeIndex schemeIndex = this.color.빻();
              // The scheme index is adjusted by sg_쁉.븹 before it is written.
              sg_쁉.븹(ref schemeIndex);
              writer.빰((int) schemeIndex);
              break;
          }
          ((sg_썷) writer).빏(8);
          break;
      }
    }

    /// <summary>
    /// Groups the extension entries of one XF record index. 비 writes the group as its own record,
    /// and 븹 writes it inline behind a short header.
    /// </summary>
    internal class xg
    {
      private sg_졝 owner;
      private int index;
      private List<sg_졝.xf> entries;

      [SpecialName]
      internal sg_졝 븹() => this.owner;

      internal xg(sg_졝 owner, int index)
      {
        this.owner = owner;
        this.index = index;
        this.entries = new List<sg_졝.xf>();
      }

      internal void 븹(ref sg_졝.xf entry) => this.entries.Add(entry);

      internal void 븹(sg_졝.xf entry) => this.entries.Add(entry);

      internal bool 븹(sg_졝 candidate, int candidateIndex) => (object) this.owner == (object) this.븹() && this.index == candidateIndex;

      internal void 비(sg_쎂 writer)
      {
        // The record carries the group's index and entry count, followed by each entry in
        // insertion order.
        writer.비(sg_쎂.qg.왮);
        ((sg_썷) writer).빚(2173);
        ((sg_썷) writer).빏(12);
        ((sg_썷) writer).빚(this.index);
        ((sg_썷) writer).빏(2);
        ((sg_썷) writer).빚(this.entries.Count);
        for (int entryIndex = 0; entryIndex < this.entries.Count; ++entryIndex)
          this.entries[entryIndex].븹(writer);
        writer.빏();
      }

      internal void 븹(sg_쎂 writer)
      {
        int count = this.entries.Count;
        // An empty group writes nothing at all.
        if (count == 0)
          return;
        ((sg_썷) writer).빚(0);
        ((sg_썷) writer).빚((int) ushort.MaxValue);
        ((sg_썷) writer).빚(0);
        ((sg_썷) writer).빚(count);
        for (int entryIndex = 0; entryIndex < count; ++entryIndex)
          this.entries[entryIndex].븹(writer);
      }
    }
  }

  /// <summary>
  /// Collects extension groups while binary records are written. The list is created on the first
  /// entry, so 븹() reports 0 and the writer emits nothing when no XF needed an extension.
  /// </summary>
  internal struct xh
  {
    private List<sg_졝.xf.xg> groups;

    [SpecialName]
    internal int 븹()
    {
      return this.groups != null ? this.groups.Count : 0;
    }

    internal void 븹(sg_졝 owner, int index, sg_졝.xf entry)
    {
      // Entries are dropped unless the owner's 뺆().쇠 is true.
      if (!((sg_옡<sg_졝, sg_졝.xc>) owner).뺆().쇠)
        return;
      if (this.groups == null)
        this.groups = new List<sg_졝.xf.xg>();
      sg_졝.xf.xg group = (sg_졝.xf.xg) null;
      // A new group starts unless the last group's 븹(owner, index) returns true, so consecutive
      // entries for one record share a group.
      if (this.groups.Count == 0 || !(group = this.groups[this.groups.Count - 1]).븹(owner, index))
        this.groups.Add(group = new sg_졝.xf.xg(owner, index));
      group.븹(ref entry);
    }

    internal void 븹(sg_쎂 writer, int recordCount, uint offset)
    {
      if (this.groups == null)
        return;
      // A header record holding the XF record count and offset comes before the group records.
      writer.비(sg_쎂.qg.왣);
      ((sg_썷) writer).빚(2172);
      ((sg_썷) writer).빏(12);
      ((sg_썷) writer).빚(recordCount);
      ((sg_썷) writer).븹(offset);
      writer.빏();
      for (int groupIndex = 0; groupIndex < this.groups.Count; ++groupIndex)
        this.groups[groupIndex].비(writer);
    }
  }

  /// <summary>
  /// Callback target for alignment attributes; names it does not list go to CheckAttribute.
  /// </summary>
  private sealed class AlignmentReader
  {
    public sg_셆 reader;
    public sg_졝 owner;

    internal void ReadAttribute()
    {
      switch (this.reader.CurrentLocalName())
      {
        case "horizontal":
          this.owner.horizontalAlignment = (byte) sg_졝.ParseHorizontalAlignment(((XmlPartReader) this.reader).GetValue());
          break;
        case "vertical":
          this.owner.verticalAlignment = (byte) sg_졝.ParseVerticalAlignment(((XmlPartReader) this.reader).GetValue());
          break;
        case "textRotation":
          this.owner.rotation = (byte) ((XmlPartReader) this.reader).ReadInt();
          break;
        case "wrapText":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.빰;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.빰;
          break;
        case "indent":
        case "relativeIndent":
          // Both indent and relativeIndent write the same field, truncated to a byte.
          this.owner.indent = (byte) ((XmlPartReader) this.reader).ReadInt();
          break;
        case "justifyLastLine":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.빻;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.빻;
          break;
        case "shrinkToFit":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺆;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺆;
          break;
        case "readingOrder":
          this.owner.readingOrder = (byte) ((XmlPartReader) this.reader).ReadInt();
          break;
        default:
          ((XmlPartReader) this.reader).CheckAttribute();
          break;
      }
    }
  }

  /// <summary>
  /// Callback target for protection attributes; each one sets or clears its flag bit according to
  /// the boolean read.
  /// </summary>
  private sealed class ProtectionReader
  {
    public sg_셆 reader;
    public sg_졝 owner;

    internal void ReadAttribute()
    {
      switch (this.reader.CurrentLocalName())
      {
        case "locked":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.비;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.비;
          break;
        case "hidden":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.빏;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.빏;
          break;
        default:
          ((XmlPartReader) this.reader).CheckAttribute();
          break;
      }
    }
  }

  /// <summary>
  /// Holds the ids until every attribute of an xf element is read, because the owner resolves them
  /// only afterwards.
  /// </summary>
  private sealed class XfAttributeReader
  {
    public sg_셆 reader;
    public int numberFormatId;
    public int fontId;
    public int fillId;
    public int borderId;
    public int parentId;
    public sg_졝 owner;
    public bool applyMeansSet;

    internal void ReadAttribute()
    {
      switch (this.reader.CurrentLocalName())
      {
        case "numFmtId":
          this.numberFormatId = ((XmlPartReader) this.reader).ReadInt();
          break;
        case "fontId":
          this.fontId = ((XmlPartReader) this.reader).ReadInt();
          break;
        case "fillId":
          this.fillId = ((XmlPartReader) this.reader).ReadInt();
          break;
        case "borderId":
          this.borderId = ((XmlPartReader) this.reader).ReadInt();
          break;
        case "xfId":
          this.parentId = ((XmlPartReader) this.reader).ReadInt();
          break;
        case "quotePrefix":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.빥;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.빥;
          break;
        case "pivotButton":
          if (((XmlPartReader) this.reader).ReadBoolean())
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뻓;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뻓;
          break;
        case "applyNumberFormat":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺑;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺑;
          break;
        case "applyFont":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺜;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺜;
          break;
        case "applyFill":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺽;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺽;
          break;
        case "applyBorder":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺲;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺲;
          break;
        case "applyAlignment":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뺧;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뺧;
          break;
        case "applyProtection":
          if (((XmlPartReader) this.reader).ReadBoolean() == this.applyMeansSet)
          {
            this.owner.flags = this.owner.flags | sg_졝.xd.뻈;
            break;
          }
          this.owner.flags = this.owner.flags & ~sg_졝.xd.뻈;
          break;
        default:
          ((XmlPartReader) this.reader).CheckAttribute();
          break;
      }
    }

    internal void ReadElement()
    {
      switch (this.reader.LocalName())
      {
        case "alignment":
          this.owner.빏(this.reader);
          break;
        case "protection":
          this.owner.비(this.reader);
          break;
        // extLst is skipped whole; any other unknown child goes through SkipIgnorable.
        case "extLst":
          ((XmlPartReader) this.reader).SkipElement();
          break;
        default:
          ((XmlPartReader) this.reader).SkipIgnorable();
          break;
      }
    }
  }

  /// <summary>
  /// Callback that replaces references to target. Each replaced entry calls 빻 on the replacement,
  /// so there is one call per reference.
  /// </summary>
  private sealed class ParentReplacer
  {
    public sg_졝 target;
    public sg_졝 replacement;

    internal void Replace(ref sg_졝 entry)
    {
      if ((object) entry != (object) this.target)
        return;
      entry = this.replacement;
      ((sg_옡<sg_졝, sg_졝.xc>) this.replacement).빻();
    }
  }

  /// <summary>
  /// Flag values. The last three are masks: 뻞 covers all six apply bits (0x1F80), 뻩 the three
  /// alignment bits (0x0070), and 뻴 locked and hidden (0x0003).
  /// </summary>
  [Flags]
  internal enum xd : ushort
  {
    븹 = 0,
    비 = 1,
    빏 = 2,
    빚 = 4,
    빥 = 8,
    빰 = 16, // 0x0010
    빻 = 32, // 0x0020
    뺆 = 64, // 0x0040
    뺑 = 128, // 0x0080
    뺜 = 256, // 0x0100
    뺧 = 512, // 0x0200
    뺲 = 1024, // 0x0400
    뺽 = 2048, // 0x0800
    뻈 = 4096, // 0x1000
    뻓 = 8192, // 0x2000
    뻞 = 뺑 | 뺜 | 뺧 | 뺲 | 뺽 | 뻈, // 0x1F80
    뻩 = 빰 | 빻 | 뺆, // 0x0070
    뻴 = 비 | 빏, // 0x0003
  }

  /// <summary>
  /// Extension property kinds, as read by 븹(sg_쎂, int) and written by xf; the values 2, 3 and 12
  /// have no member.
  /// </summary>
  internal enum xe : byte
  {
    븹 = 0,
    비 = 1,
    빏 = 4,
    빚 = 5,
    빥 = 6,
    빰 = 7,
    빻 = 8,
    뺆 = 9,
    뺑 = 10,
    뺜 = 11,
    뺧 = 13,
    뺲 = 14,
    뺽 = 15,
  }
}
