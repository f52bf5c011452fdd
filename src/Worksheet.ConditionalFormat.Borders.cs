/*
 * Holds the binary record writer and the style accessors for one conditional format, plus the rule
 * that groups several formats over a set of cell areas. A format keeps its formatting in a
 * differential style that GetOrCreateStyle creates on demand and the font, fill and border setters
 * edit. InternStyle swaps that style for a shared pooled copy, DetachStyle copies it back out, and
 * Release frees it. UpdateFlags turns the style's parts into flag bits that CollectFormats later
 * filters on. ConditionRule holds an ordered format array and an area grid, and moves cells into
 * new rules when formula adjustment changes formulas cell by cell.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class RuleComparer : IComparer<RuleComparer.ConditionalFormat>
    {
        internal partial class ConditionalFormat
        {
            /// <summary>
            /// Writes one record in this order: type byte, operator byte, the two token lengths, a
            /// 32-bit options word, two zero bytes, then the font, border and fill blocks, and last
            /// the first and second formula tokens. Each block is written only when its part has
            /// set flags. Both lengths are written before the blocks but the token bytes come last,
            /// so both token sets are built first.
            /// </summary>
            private void WriteRecord(BiffRecordStream writer)
            {
                // The sheet supplies the calc engine for releasing a computed formula, and its
                // workbook is used for every palette index lookup below.
                Worksheet sheet = owner.GetWorksheet();
                Workbook workbook = sheet.ckd;
                writer.BeginRecord(BiffRecordStream.RecordType.Cf);
                // type is the value written to the record; the switch may rewrite it to Expression
                // while the stored conditionType stays unchanged.
                SpreadsheetGear.FormatConditionType type = conditionType;
                FormulaCore.Formula2 first = formula1.GetFormula();
                FormulaCore.Formula2 second = formula2.GetFormula();
                // Set only when the first formula is built here rather than read from formula1, so
                // that just that formula gets released after tokenizing.
                bool ownsFirst = false;
                switch (conditionType)
                {
                    // Text, blank, time-period and error kinds are written as Expression with
                    // their stored first formula; the second formula is not passed to the
                    // tokenizer.
                    case SpreadsheetGear.FormatConditionType.TextString:
                    case SpreadsheetGear.FormatConditionType.BlanksCondition:
                    case SpreadsheetGear.FormatConditionType.TimePeriod:
                    case SpreadsheetGear.FormatConditionType.NoBlanksCondition:
                    case SpreadsheetGear.FormatConditionType.ErrorsCondition:
                    case SpreadsheetGear.FormatConditionType.NoErrorsCondition:
                        type = SpreadsheetGear.FormatConditionType.Expression;
                        second = null;
                        break;
                    // Top10, unique and above-average kinds are written as Expression with a first
                    // formula computed by ruleHandler; the stored second formula is still
                    // tokenized.
                    case SpreadsheetGear.FormatConditionType.Top10:
                    case SpreadsheetGear.FormatConditionType.UniqueValues:
                    case SpreadsheetGear.FormatConditionType.AboveAverageCondition:
                        type = SpreadsheetGear.FormatConditionType.Expression;
                        first = ruleHandler.ParseComputedFormula();
                        ownsFirst = true;
                        break;
                }
                writer.WriteByte((int)type);
                writer.WriteByte((int)formatOperator);
                FormulaCore.FormulaTokens.TokenWriter buffer;
                // Fills buffer with the first formula's tokens; the same variable is filled again
                // for the second formula further down.
                this.GetFormulaTokens(out buffer, first, writer);
                // The computed formula is needed only for its tokens, so its use is released as
                // soon as they are in buffer.
                if (ownsFirst)
                {
                    first.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                }
                // The first token set is copied out of buffer before the second GetFormulaTokens
                // call refills the variable. An empty token set gives a zero-length array and
                // skips the copy.
                byte[] firstBytes = new byte[buffer.GetLength()];
                if (firstBytes.Length != 0)
                {
                    ArrayUtil.Copy(buffer.GetBuffer(), firstBytes, buffer.GetLength());
                }
                // From here until the end of the record, buffer holds the second formula's tokens.
                this.GetFormulaTokens(out buffer, second, writer);
                ((BiffStreamBase)writer).WriteUInt16(firstBytes.Length);
                ((BiffStreamBase)writer).WriteUInt16(buffer.GetLength());
                // Base options word. Each style part that is present sets its own high bit, and
                // each present sub-part clears one low bit. Example: a font alone gives 0x803FFFFF
                // | 0x04000000 = 0x843FFFFF.
                uint options = 0x803FFFFFu;
                FontRecord font = this.GetFont();
                // A font counts only when it has explicit flags; the same test decides further
                // down whether the font block is written.
                bool hasFont = font != null && font.GetExplicitFlags() != 0;
                if (hasFont)
                {
                    options |= 0x04000000u;
                }
                Fill fill = this.GetFill();
                // A fill counts only when AppliedFlags is nonzero; the same test gates the fill
                // block further down.
                bool hasFill = fill != null && fill.AppliedFlags() != 0;
                bool isGradient = false;
                if (hasFill)
                {
                    options |= 0x20000000u;
                    bool hasPattern, hasBackgroundColor, hasPatternColor;
                    SpreadsheetGear.Pattern pattern = fill.GetPattern();
                    // A gradient is treated as having a pattern and both colors, and it is written
                    // in the fill block as a solid fill.
                    if (pattern == SpreadsheetGear.Pattern.LinearGradient || pattern == SpreadsheetGear.Pattern.RectangularGradient)
                    {
                        isGradient = hasPattern = hasBackgroundColor = hasPatternColor = true;
                    }
                    else
                    {
                        hasPattern = fill.IsPatternSet();
                        hasBackgroundColor = fill.IsColorSet();
                        hasPatternColor = fill.IsPatternColorSet();
                    }
                    // Pattern, background color and pattern color clear bits 16, 18 and 17
                    // respectively.
                    if (hasPattern)
                    {
                        options &= 0xFFFEFFFFu;
                    }
                    if (hasBackgroundColor)
                    {
                        options &= 0xFFFBFFFFu;
                    }
                    if (hasPatternColor)
                    {
                        options &= 0xFFFDFFFFu;
                    }
                }
                CellBorderSet borders = this.GetBorders();
                // Borders count only when GetFlags is nonzero; the same test gates the border
                // block further down.
                bool hasBorders = borders != null && borders.GetFlags() != 0;
                if (hasBorders)
                {
                    // Left, right, top and bottom clear bits 10, 11, 12 and 13. Example with left
                    // and top: 0x803FFFFF | 0x10000000 = 0x903FFFFF; clearing 0x400 gives
                    // 0x903FFBFF, and clearing 0x1000 then gives 0x903FEBFF.
                    options |= 0x10000000u;
                    if (borders.HasLeft())
                    {
                        options &= 0xFFFFFBFFu;
                    }
                    if (borders.HasRight())
                    {
                        options &= 0xFFFFF7FFu;
                    }
                    if (borders.HasTop())
                    {
                        options &= 0xFFFFEFFFu;
                    }
                    if (borders.HasBottom())
                    {
                        options &= 0xFFFFDFFFu;
                    }
                }
                // When nothing was added or cleared, the word is written as zero instead of the
                // base value. Every present part sets a high bit, so this happens only when font,
                // fill and borders are all absent.
                if (options == 0x803FFFFFu)
                {
                    options = 0u;
                }
                ((BiffStreamBase)writer).WriteUInt32(options);
                ((BiffStreamBase)writer).WriteZeros(2);
                // Font block: 64 zero bytes, then the size (or -1 when unset), style bits, weight,
                // a fixed 65535, underline, color, four zero bytes, the option mask, four flag
                // ints, eight zero bytes and a closing 16-bit 1.
                if (hasFont)
                {
                    ((BiffStreamBase)writer).WriteZeros(64);
                    writer.WriteInt32(font.IsSizeSet() ? font.GetSize() : -1);
                    // Italic gives 2 and strikethrough adds 128, so both together give 130. These
                    // values are read from the font whether or not their set-markers are on.
                    int style = 0;
                    if (font.IsItalic())
                    {
                        style = 2;
                    }
                    if (font.IsStrikethrough())
                    {
                        style |= 128;
                    }
                    writer.WriteInt32(style);
                    // The weight is 700 for bold, 400 when bold is set but false, and -1 when bold
                    // is unset.
                    writer.WriteInt16(font.IsBoldSet() ? font.IsBold() ? 700 : 400 : -1);
                    ((BiffStreamBase)writer).WriteUInt16(65535);
                    // The style variable is reused for the underline value; 255 is written when no
                    // underline was set.
                    if (font.IsUnderlineSet())
                    {
                        style = (int)font.GetUnderline();
                    }
                    else
                    {
                        style = 255;
                    }
                    writer.WriteInt32(style);
                    // -1 means no color was set. A set color maps to a palette index, and any
                    // index outside 8..63 is written as 32767. Example: index 5 becomes 32767,
                    // while index 10 stays 10.
                    int color = -1;
                    if (font.IsColorSet())
                    {
                        color = font.GetColor().GetFilePaletteIndex(workbook, true);
                        if (color < 8 || color > 63)
                        {
                            color = 32767;
                        }
                    }
                    writer.WriteInt32(color);
                    ((BiffStreamBase)writer).WriteZeros(4);
                    // Starts as all ones. A bold/italic setting clears bits 0 and 1 together,
                    // underline clears bit 2, and strikethrough clears bit 7. This matches SetBold
                    // and SetItalic, which both mark bold and italic as set.
                    uint fontOptions = uint.MaxValue;
                    if (font.IsBoldOrItalicSet())
                    {
                        fontOptions &= 0xFFFFFFFCu;
                    }
                    if (font.IsUnderlineSet())
                    {
                        fontOptions &= 0xFFFFFFFBu;
                    }
                    if (font.IsStrikethroughSet())
                    {
                        fontOptions &= 0xFFFFFF7Fu;
                    }
                    ((BiffStreamBase)writer).WriteUInt32(fontOptions);
                    // Of the four ints, the second is 1 when underline is unset and the third is 1
                    // when bold/italic is unset; the first and fourth are written as 1 in every
                    // case.
                    writer.WriteInt32(1);
                    writer.WriteInt32(!font.IsUnderlineSet() ? 1 : 0);
                    writer.WriteInt32(!font.IsBoldOrItalicSet() ? 1 : 0);
                    writer.WriteInt32(1);
                    ((BiffStreamBase)writer).WriteZeros(8);
                    writer.WriteInt16(1);
                }
                // Border block: a 16-bit word holding four 4-bit line styles, a 32-bit word
                // holding the sides' palette indexes at bits 0, 7, 16 and 23, and two zero bytes.
                if (hasBorders)
                {
                    int lineStyles = 0;
                    int colors = 0;
                    // Sides are written in left, right, top, bottom order, matching border indexes
                    // 0 to 3. An absent side leaves its style and color fields at zero.
                    this.WriteBorder(borders, ref lineStyles, 0, ref colors, 0, 0, borders.HasLeft());
                    this.WriteBorder(borders, ref lineStyles, 4, ref colors, 7, 1, borders.HasRight());
                    this.WriteBorder(borders, ref lineStyles, 8, ref colors, 16, 2, borders.HasTop());
                    this.WriteBorder(borders, ref lineStyles, 12, ref colors, 23, 3, borders.HasBottom());
                    ((BiffStreamBase)writer).WriteUInt16(lineStyles);
                    writer.WriteInt32(colors);
                    ((BiffStreamBase)writer).WriteZeros(2);
                }
                // Fill block: a 16-bit word with the pattern shifted left by 10, or zero when
                // IsPatternSet is false, followed by a 16-bit word with the pattern color index in
                // the low seven bits and the background index above it.
                if (hasFill)
                {
                    SpreadsheetGear.Pattern pattern = fill.GetPattern();
                    // These defaults are used when a color is unset or does not map to a
                    // palette-or-automatic index. With both defaults the color word is 64 | 65 <<
                    // 7 = 8384.
                    int backgroundIndex = 65;
                    int patternIndex = 64;
                    // A gradient is written as Solid, with the gradient's nearest palette color as
                    // its background; the pattern color keeps its default.
                    if (isGradient)
                    {
                        pattern = SpreadsheetGear.Pattern.Solid;
                        backgroundIndex = fill.Gradient().GetNearestColorIndex();
                    }
                    else
                    {
                        if (fill.IsColorSet())
                        {
                            int index = fill.GetColor().GetFilePaletteIndex(workbook, false);
                            // Only indexes that IsPaletteOrAutomatic accepts replace the default;
                            // any other index leaves the default in place.
                            if (SpreadsheetGear.ColorIndexConverter.IsPaletteOrAutomatic(index))
                            {
                                backgroundIndex = index;
                            }
                        }
                        if (fill.IsPatternColorSet())
                        {
                            int index = fill.GetPatternColor().GetFilePaletteIndex(workbook, true);
                            if (SpreadsheetGear.ColorIndexConverter.IsPaletteOrAutomatic(index))
                            {
                                patternIndex = index;
                            }
                        }
                    }
                    ((BiffStreamBase)writer).WriteUInt16(fill.IsPatternSet() ? (int)pattern << 10 : 0);
                    ((BiffStreamBase)writer).WriteUInt16(patternIndex | backgroundIndex << 7);
                }
                // The token bytes follow, first formula then second, and their sizes match the two
                // lengths written near the start.
                writer.Write(firstBytes);
                if (buffer.GetLength() != 0)
                {
                    writer.Write(buffer.GetBuffer(), 0, buffer.GetLength());
                }
                writer.EndRecord();
            }

            /// <summary>
            /// When the side is present, ORs its line style into lineStyles at styleShift and its
            /// palette index into colors at colorShift. The values are ORed without masking, so
            /// each field's width comes only from the gap to the next shift. Example: a top border
            /// with palette index 10 adds 10 &lt;&lt; 16 = 655360 to colors.
            /// </summary>
            private void WriteBorder(CellBorderSet borders, ref int lineStyles, int styleShift, ref int colors, int colorShift, int index, bool present)
            {
                if (present)
                {
                    BorderLine border = borders[index];
                    lineStyles = lineStyles | (int)border.Style << styleShift;
                    int color = border.LineColor.GetFilePaletteIndex(owner.GetWorksheet().ckd, true);
                    colors = colors | color << colorShift;
                }
            }

            /// <summary>
            /// Drops everything the format holds. Both formulas are cleared through the calc
            /// engine, the shared style's reference is released, and ruleHandler is detached. The
            /// style and handler fields are set to null, so a second call skips those steps.
            /// </summary>
            internal void Release()
            {
                CalcEngine context = ((CellTable)owner.GetWorksheet()).GetCalcEngine();
                formula1.SetFormula(context, (FormulaCore.Formula2)null);
                formula2.SetFormula(context, (FormulaCore.Formula2)null);
                if (dxfStyle != null)
                {
                    ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)dxfStyle).Release();
                    dxfStyle = null;
                }
                if (ruleHandler != null)
                {
                    ruleHandler.Detach();
                    ruleHandler = null;
                }
            }

            internal Worksheet GetWorksheet()
            {
                return owner.GetWorksheet();
            }

            internal Workbook GetSettings()
            {
                return this.GetWorksheet().ckd;
            }

            /// <summary>
            /// Returns the side's line color only when that side's bit is set in the side flags. In
            /// every other case, including when there is no style or no border set, it returns
            /// ColorSpec.eeg.
            /// </summary>
            private ColorSpec GetBorderColor(CellBorderSet.BorderFlags flag, int index)
            {
                CellBorderSet borders = this.GetBorders();
                if (borders != null && (borders.GetSideFlags() & flag) != 0)
                {
                    return borders[index].LineColor;
                }
                return ColorSpec.eeg;
            }

            /// <summary>
            /// Creates the style and border set if they are missing. A side that already exists
            /// keeps its line style, except that a zero style becomes Thin. A new side gets Thin,
            /// so setting only a color still produces a thin line. The side's bit is then added
            /// while the other sides' bits are kept.
            /// </summary>
            private void SetBorderColor(CellBorderSet.BorderFlags flag, int index, ColorSpec color)
            {
                CellBorderSet borders = this.GetOrCreateBorders();
                BorderLineStyle style = BorderLineStyle.Thin;
                CellBorderSet.BorderFlags present = borders.GetSideFlags();
                if ((present & flag) != 0)
                {
                    style = borders[index].Style;
                    if (style == 0)
                    {
                        style = BorderLineStyle.Thin;
                    }
                }
                borders[index] = new BorderLine(style, color);
                borders.SetFlags(present | flag);
            }

            /// <summary>
            /// Returns None for a side whose bit is not set, and also when there is no style or
            /// border set.
            /// </summary>
            private BorderLineStyle GetBorderStyle(CellBorderSet.BorderFlags flag, int index)
            {
                CellBorderSet borders = this.GetBorders();
                if (borders != null && (borders.GetSideFlags() & flag) != 0)
                {
                    return borders[index].Style;
                }
                return BorderLineStyle.None;
            }

            /// <summary>
            /// A side that already exists keeps its line color, while a new side gets
            /// ColorSpec.eei. The side is marked present even when the style passed in is None.
            /// </summary>
            private void SetBorderStyle(CellBorderSet.BorderFlags flag, int index, BorderLineStyle style)
            {
                CellBorderSet borders = this.GetOrCreateBorders();
                ColorSpec color = ColorSpec.eei;
                CellBorderSet.BorderFlags present = borders.GetSideFlags();
                if ((present & flag) != 0)
                {
                    color = borders[index].LineColor;
                }
                borders[index] = new BorderLine(style, color);
                borders.SetFlags(present | flag);
            }

            /// <summary>
            /// True only when a border set exists and HasLeft reports a left side.
            /// </summary>
            internal bool GetShowValue()
            {
                CellBorderSet borders = this.GetBorders();
                return borders != null && borders.HasLeft();
            }

            /// <summary>
            /// Side flag values are left 8, top 16, right 32 and bottom 64. The border array
            /// indexes are left 0, right 1, top 2 and bottom 3, so top and right swap order between
            /// the two.
            /// </summary>
            internal ColorSpec GetLeftBorderColor()
            {
                return this.GetBorderColor((CellBorderSet.BorderFlags)8, 0);
            }

            internal void SetLeftBorderColor(ColorSpec color)
            {
                this.SetBorderColor((CellBorderSet.BorderFlags)8, 0, color);
            }

            internal BorderLineStyle GetLeftBorderStyle()
            {
                return this.GetBorderStyle((CellBorderSet.BorderFlags)8, 0);
            }

            internal void SetLeftBorderStyle(BorderLineStyle style)
            {
                this.SetBorderStyle((CellBorderSet.BorderFlags)8, 0, style);
            }

            internal bool HasRightBorder()
            {
                CellBorderSet borders = this.GetBorders();
                return borders != null && borders.HasRight();
            }

            internal ColorSpec GetRightBorderColor()
            {
                return this.GetBorderColor((CellBorderSet.BorderFlags)32, 1);
            }

            internal void SetRightBorderColor(ColorSpec color)
            {
                this.SetBorderColor((CellBorderSet.BorderFlags)32, 1, color);
            }

            internal BorderLineStyle GetRightBorderStyle()
            {
                return this.GetBorderStyle((CellBorderSet.BorderFlags)32, 1);
            }

            internal void SetRightBorderStyle(BorderLineStyle style)
            {
                this.SetBorderStyle((CellBorderSet.BorderFlags)32, 1, style);
            }

            internal bool HasTopBorder()
            {
                CellBorderSet borders = this.GetBorders();
                return borders != null && borders.HasTop();
            }

            internal ColorSpec GetTopBorderColor()
            {
                return this.GetBorderColor((CellBorderSet.BorderFlags)16, 2);
            }

            internal void SetTopBorderColor(ColorSpec color)
            {
                this.SetBorderColor((CellBorderSet.BorderFlags)16, 2, color);
            }

            internal BorderLineStyle GetTopBorderStyle()
            {
                return this.GetBorderStyle((CellBorderSet.BorderFlags)16, 2);
            }

            internal void SetTopBorderStyle(BorderLineStyle style)
            {
                this.SetBorderStyle((CellBorderSet.BorderFlags)16, 2, style);
            }

            internal bool HasBottomBorder()
            {
                CellBorderSet borders = this.GetBorders();
                return borders != null && borders.HasBottom();
            }

            internal ColorSpec GetBottomBorderColor()
            {
                return this.GetBorderColor((CellBorderSet.BorderFlags)64, 3);
            }

            internal void SetBottomBorderColor(ColorSpec color)
            {
                this.SetBorderColor((CellBorderSet.BorderFlags)64, 3, color);
            }

            internal BorderLineStyle GetBottomBorderStyle()
            {
                return this.GetBorderStyle((CellBorderSet.BorderFlags)64, 3);
            }

            internal void SetBottomBorderStyle(BorderLineStyle style)
            {
                this.SetBorderStyle((CellBorderSet.BorderFlags)64, 3, style);
            }

            /// <summary>
            /// Returns ColorSpec.eeg when there is no font or its color is not marked set.
            /// </summary>
            internal ColorSpec GetFontColor()
            {
                FontRecord font = this.GetFont();
                if (font == null || !font.IsColorSet())
                {
                    return ColorSpec.eeg;
                }
                return font.GetColor();
            }

            /// <summary>
            /// Marking the color as set is what lets HasFontColor and the record's font block pick
            /// it up.
            /// </summary>
            internal void SetFontColor(ColorSpec color)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetColor(color);
                font.SetColorSet(true);
            }

            internal bool HasFontColor()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsColorSet();
            }

            /// <summary>
            /// Returns -1 when no size is set, the same value WriteRecord writes for an unset size.
            /// </summary>
            internal int GetFontSize()
            {
                FontRecord font = this.GetFont();
                if (font == null || !font.IsSizeSet())
                {
                    return -1;
                }
                return font.GetSize();
            }

            internal void SetFontSize(int size)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetSize(size);
                font.SetSizeSet(true);
            }

            internal bool HasFontSize()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsSizeSet();
            }

            /// <summary>
            /// This getter and GetFont, GetNumberFormat and GetBorders never create a style; each
            /// returns null while the format has none.
            /// </summary>
            internal Fill GetFill()
            {
                if (dxfStyle == null)
                {
                    return null;
                }
                return dxfStyle.GetFill();
            }

            internal FontRecord GetFont()
            {
                if (dxfStyle == null)
                {
                    return null;
                }
                return dxfStyle.GetFont();
            }

            internal NumberFormat GetNumberFormat()
            {
                if (dxfStyle == null)
                {
                    return null;
                }
                return dxfStyle.GetNumberFormat();
            }

            /// <summary>
            /// Unlike the getters, this creates the style if it is missing.
            /// </summary>
            internal void SetNumberFormat(NumberFormat format)
            {
                this.GetOrCreateStyle().SetNumberFormat(format);
            }

            /// <summary>
            /// Returns null unless a fill exists and its pattern is marked set; otherwise it
            /// returns whatever Gradient gives, whether or not the pattern is a gradient kind.
            /// </summary>
            internal Fill.GradientFill GetGradient()
            {
                Fill fill = this.GetFill();
                if (fill == null || !fill.IsPatternSet())
                {
                    return null;
                }
                return fill.Gradient();
            }

            internal CellBorderSet GetBorders()
            {
                if (dxfStyle == null)
                {
                    return null;
                }
                return dxfStyle.GetBorder();
            }

            /// <summary>
            /// False only for color scales, data bars and icon sets. InternStyle uses this test to
            /// drop the style of those kinds.
            /// </summary>
            internal bool SupportsFormat()
            {
                SpreadsheetGear.FormatConditionType type = conditionType;
                if (type == SpreadsheetGear.FormatConditionType.ColorScale || type == SpreadsheetGear.FormatConditionType.Databar || type == SpreadsheetGear.FormatConditionType.IconSets)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Gives this rule its own copy of the shared style so it can be edited, and drops the
            /// rule's reference on the shared one.
            /// </summary>
            internal void DetachStyle()
            {
                if (dxfStyle != null)
                {
                    // The copy is made before the shared reference is released, so the source is
                    // still held while it is read.
                    DifferentialFormat copy = owner.GetWorksheet().ckd.GetDifferentialFormats().CreateCopy(dxfStyle);
                    ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)dxfStyle).Release();
                    dxfStyle = copy;
                }
            }

            /// <summary>
            /// Rebuilds five bits from the current style, starting from AreaOperation.뽔. 식 is set
            /// for a number format, 쎒 for a font color, 쑇 for font appearance, 쓼 for a fill with
            /// applied flags, and 얱 for borders with flags. SetFlags's mask keeps every other bit
            /// of flags as it was.
            /// </summary>
            private void UpdateFlags()
            {
                AreaOperation value = AreaOperation.뽔;
                if (dxfStyle != null)
                {
                    if (dxfStyle.GetNumberFormat() != null)
                    {
                        value |= AreaOperation.식;
                    }
                    if (dxfStyle.GetFont() != null)
                    {
                        FontRecord.FontFlags fontFlags = dxfStyle.GetFont().GetExplicitFlags();
                        if (fontFlags != 0)
                        {
                            if ((fontFlags & FontRecord.FontFlags.ColorSet) != 0)
                            {
                                value |= AreaOperation.쎒;
                            }
                            if ((fontFlags & FontRecord.FontFlags.AppearanceSet) != 0)
                            {
                                value |= AreaOperation.쑇;
                            }
                        }
                    }
                    if (dxfStyle.GetFill() != null && dxfStyle.GetFill().AppliedFlags() != 0)
                    {
                        value |= AreaOperation.쓼;
                    }
                    if (dxfStyle.GetBorder() != null && dxfStyle.GetBorder().GetFlags() != 0)
                    {
                        value |= AreaOperation.얱;
                    }
                }
                this.SetFlags(value, AreaOperation.식 | AreaOperation.쎒 | AreaOperation.쑇 | AreaOperation.쓼 | AreaOperation.얱);
            }

            /// <summary>
            /// Replaces only the masked bits. Example: flags 0b1010 with mask 0b0011 and value
            /// 0b0001 gives 0b1000 | 0b0001 = 0b1001. The value is also passed to the worksheet's
            /// borderResolver through SetFlag.
            /// </summary>
            private void SetFlags(AreaOperation value, AreaOperation mask)
            {
                flags = flags & ~mask | value;
                this.GetWorksheet().borderResolver.SetFlag(value);
            }

            /// <summary>
            /// True when flags shares any bit with value; CollectFormats uses this to select
            /// formats.
            /// </summary>
            internal bool HasAnyFlag(AreaOperation value)
            {
                return (flags & value) != 0;
            }

            /// <summary>
            /// Swaps the private style for the workbook's shared equal instance and takes a
            /// reference on it. Shared styles must not be changed in place afterwards. Color scales,
            /// data bars and icon sets take no differential style, so theirs is dropped.
            /// </summary>
            internal void InternStyle()
            {
                if (dxfStyle != null)
                {
                    if (this.SupportsFormat())
                    {
                        dxfStyle = ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)dxfStyle).GetPool().Intern(dxfStyle);
                        ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)dxfStyle).AddReference();
                    }
                    else
                    {
                        dxfStyle = null;
                    }
                }
                // Flags are recomputed even when there is no style, so a dropped style also clears
                // its bits.
                this.UpdateFlags();
            }

            /// <summary>
            /// When the format has no style, takes a spare from the workbook's differential format
            /// pool and calls 쓼 on it. An existing style is returned as it is, whether or not
            /// InternStyle has made it shared.
            /// </summary>
            internal DifferentialFormat GetOrCreateStyle()
            {
                if (dxfStyle == null)
                {
                    dxfStyle = owner.GetWorksheet().ckd.GetDifferentialFormats().TakeSpare();
                    dxfStyle.쓼();
                }
                return dxfStyle;
            }

            /// <summary>
            /// This method and the two that follow create the style first, then the requested part
            /// inside it.
            /// </summary>
            internal CellBorderSet GetOrCreateBorders()
            {
                return this.GetOrCreateStyle().GetOrCreateBorder();
            }

            internal Fill GetOrCreateFill()
            {
                return this.GetOrCreateStyle().GetOrCreateFill();
            }

            internal FontRecord GetOrCreateFont()
            {
                return this.GetOrCreateStyle().GetOrCreateFont();
            }

            /// <summary>
            /// Reads the bold value without checking whether bold is marked set; returns false when
            /// there is no font.
            /// </summary>
            internal bool IsBold()
            {
                FontRecord font = this.GetFont();
                if (font == null)
                {
                    return false;
                }
                return font.IsBold();
            }

            /// <summary>
            /// Marks both bold and italic as set, just as SetItalic does, so WriteRecord's shared
            /// IsBoldOrItalicSet test sees the change either way.
            /// </summary>
            internal void SetBold(bool value)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetBold(value);
                font.SetBoldSet(true);
                font.SetItalicSet(true);
            }

            internal bool HasBold()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsBoldSet();
            }

            internal bool IsItalic()
            {
                FontRecord font = this.GetFont();
                if (font == null)
                {
                    return false;
                }
                return font.IsItalic();
            }

            internal void SetItalic(bool value)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetItalic(value);
                font.SetBoldSet(true);
                font.SetItalicSet(true);
            }

            internal bool HasItalic()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsItalicSet();
            }

            /// <summary>
            /// Returns false when there is no font, without checking the set-marker.
            /// </summary>
            internal bool IsStrikethrough()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsStrikethrough();
            }

            internal void SetStrikethrough(bool value)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetStrikethrough(value);
                font.SetStrikethroughSet(true);
            }

            internal bool HasStrikethrough()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsStrikethroughSet();
            }

            /// <summary>
            /// Returns None when there is no font; otherwise returns the stored underline even if
            /// it is not marked set.
            /// </summary>
            internal SpreadsheetGear.UnderlineStyle GetUnderline()
            {
                FontRecord font = this.GetFont();
                if (font == null)
                {
                    return SpreadsheetGear.UnderlineStyle.None;
                }
                return font.GetUnderline();
            }

            internal void SetUnderline(SpreadsheetGear.UnderlineStyle value)
            {
                FontRecord font = this.GetOrCreateFont();
                font.SetUnderline(value);
                font.SetUnderlineSet(true);
            }

            internal bool HasUnderline()
            {
                FontRecord font = this.GetFont();
                return font != null && font.IsUnderlineSet();
            }

            /// <summary>
            /// Returns None when there is no fill or its pattern is not marked set.
            /// </summary>
            internal SpreadsheetGear.Pattern GetPattern()
            {
                Fill fill = this.GetFill();
                if (fill == null || !fill.IsPatternSet())
                {
                    return SpreadsheetGear.Pattern.None;
                }
                return fill.GetPattern();
            }

            /// <summary>
            /// The value is applied to the fill and then marked set, which HasPattern, GetPattern
            /// and WriteRecord's pattern word all test.
            /// </summary>
            internal void SetPattern(SpreadsheetGear.Pattern value)
            {
                Fill fill = this.GetOrCreateFill();
                fill.ApplyPattern(value, true);
                fill.SetPatternSet(true);
            }

            internal bool HasPattern()
            {
                Fill fill = this.GetFill();
                return fill != null && fill.IsPatternSet();
            }

            /// <summary>
            /// Returns ColorSpec.eeg when there is no fill or its pattern color is not marked set.
            /// </summary>
            internal ColorSpec GetPatternColor()
            {
                Fill fill = this.GetFill();
                if (fill == null || !fill.IsPatternColorSet())
                {
                    return ColorSpec.eeg;
                }
                return fill.GetPatternColor();
            }

            /// <summary>
            /// Marking the pattern color as set lets WriteRecord's fill block replace its default
            /// pattern index of 64.
            /// </summary>
            internal void SetPatternColor(ColorSpec color)
            {
                Fill fill = this.GetOrCreateFill();
                fill.ApplyPatternColor(color, true);
                fill.SetPatternColorSet(true);
            }

            internal bool HasPatternColor()
            {
                Fill fill = this.GetFill();
                return fill != null && fill.IsPatternColorSet();
            }

            /// <summary>
            /// Returns ColorSpec.eeg when there is no fill or its background color is not marked
            /// set.
            /// </summary>
            internal ColorSpec GetBackgroundColor()
            {
                Fill fill = this.GetFill();
                if (fill == null || !fill.IsColorSet())
                {
                    return ColorSpec.eeg;
                }
                return fill.GetColor();
            }

            /// <summary>
            /// Marking the color as set lets WriteRecord's fill block replace its default
            /// background index of 65.
            /// </summary>
            internal void SetBackgroundColor(ColorSpec color)
            {
                Fill fill = this.GetOrCreateFill();
                fill.ApplyColor(color, true);
                fill.SetColorSet(true);
            }

            internal bool HasBackgroundColor()
            {
                Fill fill = this.GetFill();
                return fill != null && fill.IsColorSet();
            }

            internal partial class ConditionRule : HashedItem<ConditionRule>, IBaseEquatable<ConditionRule>
            {
                /// <summary>
                /// Built lazily from range by EnsureRange and cleared by InvalidateRange after area
                /// edits; cachedBounds is filled and cleared together with it.
                /// </summary>
                private CellRange cachedRange;
                private GridRect cachedBounds;
                private const int RecordLimit = 1026;
                /// <summary>
                /// hasBorders and dirty are copied by Clone and CopyFrom.
                /// </summary>
                private bool hasBorders;
                private bool dirty;
                /// <summary>
                /// The rule's ordered formats. The array is never changed in place: AppendFormat,
                /// RemoveAt, CopyFrom and Clone each build a new array.
                /// </summary>
                private ConditionalFormat[] formats;
                /// <summary>
                /// The areas the rule covers. AddArea, RemoveArea, Contains and PasteFrom take the
                /// column before the row, so the calls here swap their row and column arguments;
                /// MoveBlock takes them in row order.
                /// </summary>
                private AreaGrid range;
                /// <summary>
                /// Set by AdjustFormulas and on the copies it splits off. IsEquivalent treats two
                /// rules whose values differ as not equivalent.
                /// </summary>
                internal bool isModified;
                private Worksheet owner;
                /// <summary>
                /// Initialized over the worksheet and this rule's areas by TrackChanges.
                /// </summary>
                internal readonly StatisticsCache changeTracker = new StatisticsCache();

                /// <summary>
                /// Starts with an empty grid bounded by column 16383 and row 1048575, the same
                /// limits CopyAreas passes to PasteFrom, and with no formats.
                /// </summary>
                internal ConditionRule(Worksheet sheet)
                {
                    owner = sheet;
                    range = new AreaGrid(16383, 1048575);
                    formats = EmptyFormats;
                }

                /// <summary>
                /// Does no bounds check of its own; an out-of-range index throws from the array
                /// access, and ValidateIndex is the checked alternative.
                /// </summary>
                internal ConditionalFormat GetFormat(int index)
                {
                    return formats[index];
                }

                /// <summary>
                /// Both GetRange and GetBounds build the cache on first use after any invalidation.
                /// </summary>
                internal CellRange GetRange()
                {
                    this.EnsureRange();
                    return cachedRange;
                }

                internal GridRect GetBounds()
                {
                    this.EnsureRange();
                    return cachedBounds;
                }

                internal void TrackChanges()
                {
                    changeTracker.Initialize(this.GetWorksheet(), this.GetAreas());
                }

                /// <summary>
                /// A null cachedRange is the only sign of an empty cache, and the bounds are
                /// computed in the same step.
                /// </summary>
                private void EnsureRange()
                {
                    if (cachedRange == null)
                    {
                        cachedRange = CellRange.Create(this.GetWorksheet(), range);
                        range.GetBounds(ref cachedBounds);
                    }
                }

                private void InvalidateRange()
                {
                    cachedRange = null;
                    cachedBounds = default(GridRect);
                }

                internal int GetCount()
                {
                    return formats.Length;
                }

                internal AreaGrid GetAreas()
                {
                    return range;
                }

                /// <summary>
                /// Stops at the first format that needs a formula; returns false for a rule with no
                /// formats.
                /// </summary>
                internal bool AnyNeedsFormula()
                {
                    for (int i = 0; i < this.GetCount(); i++)
                    {
                        if (formats[i].NeedsFormula())
                        {
                            return true;
                        }
                    }
                    return false;
                }

                internal void RefreshAll()
                {
                    for (int i = 0; i < this.GetCount(); i++)
                    {
                        formats[i].Refresh();
                    }
                }

                internal bool HasRange()
                {
                    return !range.IsEmpty();
                }

                /// <summary>
                /// Parses both formula texts through the worksheet's borderResolver, builds the
                /// format, marks the rule dirty and appends the format last. The finally releases
                /// the uses that the parse returned, on success and on failure alike, so this
                /// method keeps no formula use in either case.
                /// </summary>
                internal ConditionalFormat AddFormat(SpreadsheetGear.FormatConditionType type, SpreadsheetGear.FormatConditionOperator op, SpreadsheetGear.ContainsOperator containsOperator, SpreadsheetGear.TimePeriods timePeriod, string formula1Text, string formula2Text, string text, CellRange cellRange)
                {
                    Worksheet sheet = this.GetWorksheet();
                    FormulaCore.Formula2 first = null;
                    FormulaCore.Formula2 second = null;
                    try
                    {
                        sheet.borderResolver.ParseFormulas(type, op, containsOperator, timePeriod, formula1Text, formula2Text, text, cellRange, out first, out second);
                        ConditionalFormat format = new ConditionalFormat(this, type, op, containsOperator, timePeriod, first, second);
                        this.MarkDirty();
                        this.AppendFormat(format);
                        return format;
                    }
                    finally
                    {
                        if (first != null)
                        {
                            first.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                        }
                        if (second != null)
                        {
                            second.ReleaseUse(((CellTable)sheet).GetCalcEngine());
                        }
                    }
                }

                /// <summary>
                /// Adds a block given in row order, then invalidates the cached range and bounds.
                /// </summary>
                internal void AddArea(int row1, int col1, int row2, int col2)
                {
                    range.AddArea(col1, row1, col2, row2);
                    this.OnAreasChanged();
                    this.InvalidateRange();
                }

                internal void AddRange(CellRange cellRange)
                {
                    range.AddRange(cellRange);
                    this.OnAreasChanged();
                    this.InvalidateRange();
                }

                /// <summary>
                /// Unions the other rule's areas into this grid and invalidates the cache.
                /// </summary>
                internal void AddAreas(ConditionRule other)
                {
                    range.UnionWith(other.range);
                    this.OnAreasChanged();
                    this.InvalidateRange();
                }

                /// <summary>
                /// Grows the array by one entry on each call. Example: two formats become a
                /// three-entry array with the new format at index 2. This method does not mark the
                /// rule dirty; AddFormat does that itself.
                /// </summary>
                internal void AppendFormat(ConditionalFormat format)
                {
                    int count = formats.Length;
                    ConditionalFormat[] grown = new ConditionalFormat[count + 1];
                    ArrayUtil.Copy((Array)formats, (Array)grown, count);
                    grown[count] = format;
                    formats = grown;
                }

                /// <summary>
                /// Appends all formats to target in rule order.
                /// </summary>
                internal void CopyFormatsTo(FastList<ConditionalFormat> target)
                {
                    target.AddRange(formats, 0, formats.Length);
                }

                /// <summary>
                /// Throws InvalidOperationException when the grid covers no cells.
                /// </summary>
                internal void EnsureHasRange()
                {
                    if (!this.HasRange())
                    {
                        throw new InvalidOperationException("Invalid conditional format.");
                    }
                }

                /// <summary>
                /// Accepts 0 through count - 1; with no formats, every index throws
                /// IndexOutOfRangeException.
                /// </summary>
                internal void ValidateIndex(int index)
                {
                    if (index < 0 || index >= formats.Length)
                    {
                        throw new IndexOutOfRangeException("Invalid conditional format index.");
                    }
                }

                internal void OnFormatsChanged()
                {
                }

                internal void OnAreasChanged()
                {
                }

                /// <summary>
                /// Unlike RemoveRange, this does not unregister the rule when the removal leaves it
                /// with no area.
                /// </summary>
                internal void RemoveArea(int row1, int col1, int row2, int col2)
                {
                    range.RemoveArea(col1, row1, col2, row2);
                    this.InvalidateRange();
                }

                internal void RemoveAreas(AreaGrid areas)
                {
                    range.ExceptWith(areas);
                    this.InvalidateRange();
                }

                /// <summary>
                /// When the removal empties the grid, the rule removes itself from the worksheet's
                /// borderResolver; the cache is invalidated in both cases.
                /// </summary>
                internal void RemoveRange(CellRange cellRange)
                {
                    range.RemoveRange(cellRange);
                    if (!this.HasRange())
                    {
                        owner.borderResolver.Remove(this);
                    }
                    this.InvalidateRange();
                }

                internal bool Intersects(CellRange cellRange)
                {
                    return range.Intersects(cellRange);
                }

                internal bool Intersects(GridRect rect)
                {
                    return range.Intersects(rect);
                }

                /// <summary>
                /// The grid takes the column first, so the arguments are passed in swapped order.
                /// </summary>
                internal bool Contains(int row, int col)
                {
                    return range.Contains(col, row);
                }

                /// <summary>
                /// Replaces this rule's formats with clones of the source's, passing translator to
                /// each clone with the deep flag set to true. The source's areas are copied through
                /// 쎒 only when copyAreas is true. isModified is not copied.
                /// </summary>
                internal void CopyFrom(FormulaCore.CopyContext translator, ConditionRule source, bool copyAreas)
                {
                    hasBorders = source.hasBorders;
                    dirty = source.dirty;
                    int count = source.formats.Length;
                    formats = new ConditionalFormat[count];
                    for (int i = 0; i < count; i++)
                    {
                        formats[i] = source.formats[i].Clone(this, translator, true);
                    }
                    if (copyAreas)
                    {
                        range.쎒(source.range);
                    }
                    this.InvalidateRange();
                }

                /// <summary>
                /// Builds a rule with the same owner and cloned formats, without a translator, and
                /// copies hasBorders and dirty. The copy's grid stays empty and its isModified
                /// stays false; AdjustFormulas sets both of these itself.
                /// </summary>
                internal ConditionRule Clone(bool deep)
                {
                    ConditionRule copy = new ConditionRule(owner);
                    int count = this.GetCount();
                    copy.formats = new ConditionalFormat[count];
                    for (int i = 0; i < count; i++)
                    {
                        copy.formats[i] = formats[i].Clone(copy, (FormulaCore.CopyContext)null, deep);
                    }
                    copy.hasBorders = hasBorders;
                    copy.dirty = dirty;
                    return copy;
                }

                /// <summary>
                /// Pastes the source block of the other rule's grid onto the target block of this
                /// one, bounded by the same sheet limits used in the constructor.
                /// </summary>
                internal void CopyAreas(ConditionRule source, int sourceRow1, int sourceCol1, int sourceRow2, int sourceCol2, int targetRow1, int targetCol1, int targetRow2, int targetCol2)
                {
                    range.PasteFrom(source.range, sourceCol1, sourceRow1, sourceCol2, sourceRow2, targetCol1, targetRow1, targetCol2, targetRow2, 16383, 1048575);
                    this.OnAreasChanged();
                    this.InvalidateRange();
                }

                /// <summary>
                /// Interns each format's style in order; see InternStyle for how each style is
                /// shared or dropped.
                /// </summary>
                internal void InternStyles()
                {
                    for (int count = this.GetCount(), i = 0; i < count; i++)
                    {
                        formats[i].InternStyle();
                    }
                }

                /// <summary>
                /// Example: with four formats and index 1, entry 0 is copied, then the two entries
                /// from index 2 move to indexes 1 and 2. When index is the last entry, the second
                /// copy is skipped.
                /// </summary>
                internal void RemoveAt(int index)
                {
                    int count = this.GetCount();
                    // Removing the only format removes the whole rule from borderResolver; formats
                    // is left untouched here and Release is not called on that format.
                    if (count == 1)
                    {
                        owner.borderResolver.Remove(this);
                        return;
                    }
                    formats[index].Release();
                    ConditionalFormat[] remaining = new ConditionalFormat[count - 1];
                    ArrayUtil.Copy((Array)formats, (Array)remaining, index);
                    if (index + 1 < count)
                    {
                        ArrayUtil.Copy((Array)formats, index + 1, (Array)remaining, index, count - (index + 1));
                    }
                    formats = remaining;
                }

                /// <summary>
                /// MoveBlock returns a new grid, which replaces range before the cache is
                /// invalidated.
                /// </summary>
                internal void OffsetAreas(int row1, int col1, int row2, int col2, int rowOffset, int colOffset)
                {
                    range = range.MoveBlock(row1, col1, row2, col2, rowOffset, colOffset);
                    this.OnAreasChanged();
                    this.InvalidateRange();
                }

                /// <summary>
                /// Compares isModified, the count and each pair of formats in order through
                /// Matches. Areas are not compared, so rules that cover different cells can still
                /// be equivalent.
                /// </summary>
                internal bool IsEquivalent(ConditionRule other, bool compareFormulas)
                {
                    int count = this.GetCount();
                    if (isModified == other.isModified && count == other.GetCount())
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (!formats[i].Matches(other.formats[i], compareFormulas))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    return false;
                }

                /// <summary>
                /// Combines the count with each format's hash in order; neither the areas nor
                /// isModified contribute.
                /// </summary>
                public override int GetHashCode()
                {
                    int hash = HashHelper.Combine(this.GetCount());
                    for (int i = 0; i < this.GetCount(); i++)
                    {
                        hash = HashHelper.Combine(hash, formats[i].GetHashCode());
                    }
                    return hash;
                }

                /// <summary>
                /// True when no format has a ruleHandler, and also for a rule with no formats.
                /// </summary>
                internal bool HasNoRuleHandlers()
                {
                    for (int i = 0; i < this.GetCount(); i++)
                    {
                        if (formats[i].ruleHandler != null)
                        {
                            return false;
                        }
                    }
                    return true;
                }

                internal void AdjustFormulas(FormulaCore.FormulaAdjuster adjuster)
                {
                    // Set before any check, so the rule counts as modified even when no formula
                    // changes.
                    isModified = true;
                    int count = this.GetCount();
                    bool hasVolatile = false;
                    CalcEngine context = ((CellTable)owner).GetCalcEngine();
                    for (int i = 0; i < count; i++)
                    {
                        if (formats[i].HasVolatileFormula())
                        {
                            hasVolatile = true;
                            break;
                        }
                    }
                    // With no volatile formula, each format is adjusted once for the whole rule. A
                    // changed pair replaces both formulas in place, and SaveUndoCopy runs before
                    // each changed format is updated.
                    if (!hasVolatile)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            ConditionalFormat format = formats[i];
                            FormulaCore.Formula2 first = format.formula1.GetFormula();
                            FormulaCore.Formula2 second = format.formula2.GetFormula();
                            FormulaCore.Formula2 newFirst = this.AdjustFormula(first, adjuster);
                            FormulaCore.Formula2 newSecond = this.AdjustFormula(second, adjuster);
                            if ((object)newFirst != (object)first || (object)newSecond != (object)second)
                            {
                                this.SaveUndoCopy();
                                format.formula1.SetFormula(context, newFirst);
                                format.formula2.SetFormula(context, newSecond);
                            }
                        }
                        return;
                    }
                    // When any format is volatile, formulas are adjusted per cell position, and
                    // the rows whose formulas change are moved into new rules.
                    bool split = false;
                    AreaGrid.AreaCursor cursor = new AreaGrid.AreaCursor(range);
                    RuleComparer comparer = owner.borderResolver;
                    while (cursor.MoveNext())
                    {
                        GridRect area;
                        cursor.GetCurrent(out area);
                        // Each column of each area is walked top to bottom in chunks of rows.
                        for (int col = area.MinColumn; col <= area.MaxColumn; col++)
                        {
                            int row = area.MinRow;
                            while (row <= area.MaxRow)
                            {
                                ConditionRule copy = null;
                                // Starts as the rows left in this column of the area, for example
                                // 5 when the area spans rows 5..9 and row is 5. The step taken
                                // after the format loop is whatever dld holds once the
                                // AdjustFormula calls have run.
                                adjuster.dld = area.MaxRow - row + 1;
                                for (int i = 0; i < count; i++)
                                {
                                    ConditionalFormat format = formats[i];
                                    FormulaCore.Formula2 first = format.formula1.GetFormula();
                                    FormulaCore.Formula2 second = format.formula2.GetFormula();
                                    FormulaCore.Formula2 newFirst = this.AdjustFormula(first, row, col, adjuster);
                                    FormulaCore.Formula2 newSecond = this.AdjustFormula(second, row, col, adjuster);
                                    if ((object)newFirst != (object)first || (object)newSecond != (object)second)
                                    {
                                        if (!split)
                                        {
                                            this.SaveUndoCopy();
                                            // Called once, before the first RemoveArea changes the
                                            // grid that the cursor is walking.
                                            cursor.KeepCopy();
                                            split = true;
                                        }
                                        if (copy == null)
                                        {
                                            // One deep copy per chunk, flagged isModified,
                                            // receives the changed formulas at the same index.
                                            // Formats whose formulas did not change keep their
                                            // cloned formulas.
                                            copy = this.Clone(true);
                                            copy.isModified = true;
                                        }
                                        ConditionalFormat target = copy.GetFormat(i);
                                        target.formula1.SetFormula(context, newFirst);
                                        target.formula2.SetFormula(context, newSecond);
                                    }
                                }
                                if (copy != null)
                                {
                                    // The chunk leaves this rule and is added to borderResolver as
                                    // the copy's area: column col, rows row through row + dld - 1.
                                    // Example: with dld 5 at row 5, rows 5..9 of col move.
                                    this.RemoveArea(row, col, row + adjuster.dld - 1, col);
                                    comparer.AddWithColumnArea(copy, row, col, adjuster.dld);
                                }
                                row += adjuster.dld;
                            }
                        }
                    }
                }

                /// <summary>
                /// Runs only when 뽔 returns true for the requested block. The first pass ORs each
                /// format's matching requested bits into found and records the largest priority
                /// value among the matching formats. The second pass adds the matching formats,
                /// plus any format whose StopIfTrue2 is true and whose priority is below that
                /// value.
                /// </summary>
                internal void CollectFormats(int row1, int col1, int row2, int col2, ref FastList<ConditionalFormat> result, AreaOperation requested, ref AreaOperation found)
                {
                    if (this.뽔(row1, col1, row2, col2))
                    {
                        int count = this.GetCount();
                        // int.MinValue is a sentinel. If it survives the first pass, nothing
                        // matched and the second pass is skipped.
                        int highestPriority = int.MinValue;
                        for (int i = 0; i < count; i++)
                        {
                            ConditionalFormat format = formats[i];
                            AreaOperation matched = requested & format.flags;
                            if (matched != 0)
                            {
                                found = found | matched;
                                if (format.priority > highestPriority)
                                {
                                    highestPriority = format.priority;
                                }
                            }
                        }
                        if (highestPriority > int.MinValue)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                ConditionalFormat format = formats[i];
                                // Example: with matching A at priority 3, and non-matching B at 1
                                // and C at 5 both stopping, the largest value is 3. A is added, B
                                // is added because 1 < 3, and C is left out.
                                if (format.HasAnyFlag(requested) || format.StopIfTrue2() && format.priority < highestPriority)
                                {
                                    // result is created only when a format is added, so it stays
                                    // null if it was null on entry and nothing qualifies.
                                    if (result == null)
                                    {
                                        result = new FastList<ConditionalFormat>();
                                    }
                                    result.Add(format);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
