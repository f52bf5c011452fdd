/*
 * Implements worksheet auto-filter criteria. ko tests one operator-and-value condition against a
 * cell's text, number, boolean or error. kq combines one or two ko conditions with And or Or, and
 * reads and writes them as XML customFilters or as a binary record. ks filters by cell fill or
 * font color and keeps its colors in a format entry from the workbook's format table. The match
 * methods (测, 淂, 淓, 淤, 涱) take a cell position and its value: kq forwards them to its conditions,
 * while ks ignores the value and inspects the cell's resolved formatting. ks also exposes its fill
 * as IInterior, and every change there copies the format entry, edits it, re-interns it and then
 * notifies the owning filter.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<sg_炌>
{
    internal partial class kc : IAutoFilter
    {
        internal partial class kd : IFilter
        {
            #region internal class ko

            internal partial class ko
            {
                /// <summary>
                /// Matches a text cell. The text is trimmed by the leading and trailing counts from
                /// 椾 and 椭 before any test. An empty criterion only separates blank from non-blank
                /// cells. Otherwise a pattern criterion, plain equality and ordered comparison each
                /// take their own branch below.
                /// </summary>
                internal bool 査(sg_炌 sheet, int row, int column, sg_皆 text)
                {
                    // The comparer and the buffer scratch.ean, which holds the trimmed copy built
                    // below, both come from this scratch object of the sheet.
                    sg_督 scratch = sheet.樽();
                    sg_疇 comparer = scratch.殢();
                    bool hasPattern = false;
                    bool isEmptyCriteria = false;
                    // Only a text criterion (機) can be empty or a pattern. The comparer's 栮
                    // decides whether the criterion text is a pattern, and the later branches use
                    // that flag to choose pattern matching over plain comparison.
                    if (bxr.機())
                    {
                        if (bxr.ctx.桐())
                            isEmptyCriteria = true;
                        else
                            hasPattern = comparer.栮(ref bxr.ctx);
                    }
                    // For equal without a pattern, the test uses the cell text that sheet.栌
                    // produces for this position, not the passed value.
                    if (bxq == kn.栌 && !hasPattern)
                        sheet.栌(row, column, out text);
                    int leading = text.椾();
                    // When the leading count reaches the full length, nothing is left after
                    // trimming, so the trailing count is skipped as 0. Example: length 5, leading
                    // 2 and trailing 1 keep the 2 characters starting at index 2.
                    int trailing = leading < text.桲() ? text.椭() : 0;
                    if (leading + trailing != 0)
                    {
                        scratch.ean.栌(ref text, leading, text.桲() - (trailing + leading));
                        text = scratch.ean;
                    }
                    bool isBlank = text.桐();
                    // With an empty criterion, equal matches a blank cell, not-equal matches a
                    // non-blank one, and every other operator yields false.
                    if (isEmptyCriteria)
                        return bxq == (isBlank ? kn.栌 : kn.栿);
                    // Plain equality on non-blank text is decided by the comparer directly,
                    // bypassing the operator's int overload.
                    if (bxq == kn.栌 && !(hasPattern | isBlank))
                        return comparer.栮(ref bxr.ctx, ref text);
                    // A number, boolean or error criterion is never equal to text, so a text cell
                    // only passes under not-equal.
                    if (!bxr.機())
                        return bxq == kn.栿;
                    // A pattern match becomes a comparison result of 0 (match) or 1 (no match), so
                    // patterns go through the same int overload as ordinary comparisons.
                    if (hasPattern)
                        return 査(comparer.査(ref bxr.ctx, ref text, default(sg_疇.xw)) ? 0 : 1);
                    // Otherwise the comparer's ordering of the cell text against the criterion is
                    // passed to the int overload, which applies the operator.
                    return 査(comparer.栝(ref text, ref bxr.ctx));
                }

                /// <summary>
                /// A number under equal is compared as the cell's text through the private
                /// overload, so equality follows the text form rather than the stored double. Other
                /// operators need a numeric criterion (樬); without one, only not-equal matches.
                /// </summary>
                internal bool 査(sg_炌 sheet, int row, int column, double value)
                {
                    if (bxq == kn.栌)
                        return 査(sheet, row, column);
                    if (!bxr.樬())
                        return bxq == kn.栿;
                    // sg_桡.査 yields the comparison of the cell value with the criterion number,
                    // and the int overload turns it into a bool for the operator.
                    return 査(sg_桡.査(ref value, ref bxr.ctw));
                }

                /// <summary>
                /// Works like the numeric overload: equal goes through the cell text, and other
                /// operators need a boolean criterion (樽) whose value 橰 is compared with sg_畔.査.
                /// </summary>
                internal bool 査(sg_炌 sheet, int row, int column, bool value)
                {
                    if (bxq == kn.栌)
                        return 査(sheet, row, column);
                    if (!bxr.樽())
                        return bxq == kn.栿;
                    return 査(sg_畔.査(value, bxr.橰()));
                }

                /// <summary>
                /// Errors compare by enum order. The difference between the cell's error code and
                /// the criterion's error code is the comparison result, so equal codes give 0.
                /// </summary>
                internal bool 査(sg_炌 sheet, int row, int column, ValueError value)
                {
                    if (bxq == kn.栌)
                        return 査(sheet, row, column);
                    if (!bxr.樛())
                        return bxq == kn.栿;
                    return 査((int)value - (int)bxr.槨());
                }

                /// <summary>
                /// Reads the cell text from the sheet and removes the trailing count by shortening
                /// the length. It then removes the leading count by taking a substring, measured on
                /// the already shortened text. Equality is tested with the sheet's comparer from 欉.
                /// </summary>
                private bool 査(sg_炌 sheet, int row, int column)
                {
                    sg_皆 text;
                    sheet.栌(row, column, out text);
                    int trailing = text.椭();
                    if (trailing != 0)
                        text.桐(text.桲() - trailing);
                    int leading = text.椾();
                    if (leading != 0)
                        text.栌(ref text, leading, text.桲() - leading);
                    return sheet.欉().栮(ref bxr.ctx, ref text);
                }

                [SpecialName]
                internal bool 栮()
                {
                    return bxq == kn.栌 && bxr.ctx.桐();
                }

                /// <summary>
                /// Writes one customFilter element and omits the operator attribute for equal. The
                /// value is formatted into scratch.ean, and an empty value under equal or not-equal
                /// is written as a single space.
                /// </summary>
                internal void 査(sg_毄 writer)
                {
                    writer.栌("customFilter");
                    if (bxq != kn.栌)
                        writer.栌("operator", 査(bxq));
                    sg_督 scratch = writer.栿().梃();
                    scratch.ean.梃();
                    bxr.査(writer.栮(), ref scratch.ean, false);
                    if (scratch.ean.桲() == 0 && (bxq == kn.栌 || bxq == kn.栿))
                        scratch.ean.栮(' ');
                    writer.栌("val", ref scratch.ean);
                    writer.桲();
                }

                /// <summary>
                /// Builds the display form of the condition: the operator symbol followed by the
                /// formatted criterion. For example, greater-or-equal with 5 gives "&gt;=5". Any
                /// operator not listed, including not-equal, gets "&lt;&gt;".
                /// </summary>
                internal string 査(sg_督 scratch)
                {
                    string prefix;
                    switch (bxq)
                    {
                        case kn.栌:
                            prefix = "=";
                            break;
                        case kn.桐:
                            prefix = ">=";
                            break;
                        case kn.栮:
                            prefix = ">";
                            break;
                        case kn.栝:
                            prefix = "<=";
                            break;
                        case kn.査:
                            prefix = "<";
                            break;
                        default:
                            prefix = "<>";
                            break;
                    }
                    // The criterion is formatted into scratch.ean with settings taken from
                    // scratch.eai. The prefix is then inserted at position 0, and the buffer is
                    // copied out as a string.
                    bxr.栝(ref scratch.eai.槗().dkn, ref scratch.ean);
                    scratch.ean.査(0, prefix);
                    return scratch.ean.ToString();
                }

                /// <summary>
                /// Maps an XML operator value to kn, matching names case-sensitively. An
                /// unrecognized name calls reader.栿() and, if that returns, falls back to equal.
                /// </summary>
                internal static kn 査(sg_殳 reader, string name)
                {
                    switch (name)
                    {
                        case "equal":
                            return kn.栌;
                        case "lessThan":
                            return kn.査;
                        case "lessThanOrEqual":
                            return kn.栝;
                        case "notEqual":
                            return kn.栿;
                        case "greaterThanOrEqual":
                            return kn.桐;
                        case "greaterThan":
                            return kn.栮;
                        default:
                            reader.栿();
                            return kn.栌;
                    }
                }

                /// <summary>
                /// Inverse of the parser above, used when writing. Any value not matched, which
                /// here includes greater-than, maps to "greaterThan".
                /// </summary>
                internal static string 査(kn op)
                {
                    switch (op)
                    {
                        case kn.栌:
                            return "equal";
                        case kn.査:
                            return "lessThan";
                        case kn.栝:
                            return "lessThanOrEqual";
                        case kn.栿:
                            return "notEqual";
                        case kn.桐:
                            return "greaterThanOrEqual";
                        default:
                            return "greaterThan";
                    }
                }

                #region Private Classes
                /// <summary>
                /// Attribute callback state for reading one customFilter element into the condition
                /// held in 栌.
                /// </summary>
                private sealed class kp
                {
                    public sg_殳 bxs;
                    public sg_炌.kc.kd.ko 栌;

                    internal void 査()
                    {
                        // The val attribute is parsed with an equal flag taken from bxq at that
                        // moment. An operator attribute that appears after val in the element is
                        // therefore not applied to that parse.
                        switch (bxs.槆())
                        {
                            case "operator":
                                栌.bxq = ko.査(bxs, bxs.殀());
                                return;
                            case "val":
                                bxs.査(true);
                                栌.bxr = sg_炌.kc.kd.ke.査(bxs.梃().梃(), ref ((sg_栿)bxs).桡, 栌.bxq == kn.栌, false, (sg_炌)null);
                                return;
                            default:
                                bxs.檒();
                                return;
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region internal class kq : IFilterCustomFilters
            /// <summary>
            /// Custom filter made of one or two ko conditions. The first is required when built
            /// from strings, the second is optional, and isAnd only has an effect when both exist.
            /// </summary>
            internal class kq : sg_炌.kc.kd.ke
            {
                #region Private Fields
                /// <summary>
                /// True joins the conditions with And, false with Or.
                /// </summary>
                private bool isAnd;
                private sg_炌.kc.kd.ko first;
                private sg_炌.kc.kd.ko second;
                #endregion

                /// <summary>
                /// An empty or null Criteria1 throws ArgumentException. An empty Criteria2 leaves
                /// second null and forces Or, because And is kept only when a second condition
                /// exists.
                /// </summary>
                internal kq(sg_炌.kc.kd filter, AutoFilterOperator op, string criteria1, string criteria2)
                    : base(filter)
                {
                    sg_炌 sheet = filter.bwr.bwo;
                    first = CreateCondition(sheet, criteria1);
                    if (first == null)
                        throw new ArgumentException("Criteria1 is not valid.");
                    second = CreateCondition(sheet, criteria2);
                    isAnd = op == AutoFilterOperator.And && second != null;
                }

                /// <summary>
                /// Builds from values that are already parsed. A null value leaves its condition
                /// null, and the and flag is stored exactly as given.
                /// </summary>
                internal kq(sg_炌.kc.kd filter, bool and, sg_炝.瀕 value1, sg_炌.kc.kd.kn op1, sg_炝.瀕 value2, sg_炌.kc.kd.kn op2)
                    : base(filter)
                {
                    isAnd = and;
                    first = CreateCondition(value1, op1);
                    second = CreateCondition(value2, op2);
                }

                /// <summary>
                /// A null or empty criteria string yields no condition.
                /// </summary>
                private static sg_炌.kc.kd.ko CreateCondition(sg_炌 sheet, string criteria)
                {
                    if (criteria != null && criteria.Length != 0)
                        return new sg_炌.kc.kd.ko(sheet, criteria);
                    return null;
                }

                private static sg_炌.kc.kd.ko CreateCondition(sg_炝.瀕 value, sg_炌.kc.kd.kn op)
                {
                    if (value != null)
                        return new sg_炌.kc.kd.ko(value, op);
                    return null;
                }

                /// <summary>
                /// Empty instance used for copying and reading; its fields are filled in
                /// afterwards.
                /// </summary>
                internal kq(sg_炌.kc.kd filter)
                    : base(filter)
                {
                }

                [SpecialName]
                internal override bool 洇()
                {
                    return false;
                }

                /// <summary>
                /// Returns a new instance owned by the new filter, holding the same conditions.
                /// </summary>
                internal override ke 洘(kd filter)
                {
                    // The copy refers to the same ko objects as this instance rather than cloning
                    // them.
                    kq copy = new kq(filter);
                    copy.isAnd = isAnd;
                    copy.first = first;
                    copy.second = second;
                    return copy;
                }

                /// <summary>
                /// Reads a customFilters element: attributes first (the and flag), then child
                /// elements. The reader's index counts customFilter children, so the first child
                /// fills first and the second fills second.
                /// </summary>
                internal void 査(sg_殳 reader)
                {
                    CustomFiltersReader state = new CustomFiltersReader();
                    state.reader = reader;
                    state.owner = this;
                    state.reader.査(new sg_渆(state.ReadAttribute));
                    state.index = 0;
                    state.reader.栝(new sg_渆(state.ReadElement));
                }

                /// <summary>
                /// Replaces the target condition with a fresh ko, which then reads its own
                /// attributes.
                /// </summary>
                private void ReadCondition(sg_殳 reader, ref ko condition)
                {
                    condition = new ko();
                    condition.査(reader);
                }

                /// <summary>
                /// Binary record layout: two flag bytes, a fixed section for each condition, 10
                /// bytes of padding when the second condition is absent, then each condition's
                /// extra data. Flag bit 0 marks Or with two conditions, and bit 2+i is set when
                /// writing condition i's fixed section returns true.
                /// </summary>
                internal override void 浭(sg_烲 stream)
                {
                    int count = second == null ? 1 : 2;
                    int flags = count < 2 || isAnd ? 0 : 1;
                    // The flags are only known after the conditions are written, so their position
                    // is remembered and both bytes are patched afterwards. Example: Or with two
                    // conditions where only the first write returns true gives 1 | 4 = 5, stored
                    // as bytes 5 and 0.
                    int position = stream.棺();
                    stream.槆(2);
                    ko condition = first;
                    for (int i = 0; i < count; i++)
                    {
                        if (sg_炌.kc.kd.査(stream, condition.査(), condition.栌(), false))
                            flags |= 4 << i;
                        condition = second;
                    }
                    ((sg_烡)stream).査(position, (byte)flags);
                    ((sg_烡)stream).査(position + 1, (byte)(flags >> 8));
                    // With a single condition this loop runs once, so the record keeps the space
                    // of the second slot.
                    for (int i = count; i < 2; i++)
                        stream.槆(10);
                    // The second pass writes each condition's extra data in the same order as the
                    // first pass.
                    condition = first;
                    for (int i = 0; i < count; i++)
                    {
                        sg_炌.kc.kd.査(stream, condition.査());
                        condition = second;
                    }
                }

                /// <summary>
                /// Reports Custom for a single condition, otherwise And or Or according to isAnd.
                /// </summary>
                [SpecialName]
                internal override AutoFilterOperator 洩()
                {
                    if (second != null)
                    {
                        if (!isAnd)
                            return AutoFilterOperator.Or;
                        return AutoFilterOperator.And;
                    }
                    return AutoFilterOperator.Custom;
                }

                /// <summary>
                /// Returns the display text of the first condition, formatted with the sheet's coh
                /// settings, or null when there is none.
                /// </summary>
                internal override object 洺()
                {
                    if (first != null)
                        return first.査(bwy.bwr.bwo.coh);
                    return null;
                }

                internal override object 涠()
                {
                    if (second != null)
                        return second.査(bwy.bwr.bwo.coh);
                    return null;
                }

                /// <summary>
                /// result ^ isAnd ends Or early on a first match and And early on a first miss.
                /// Otherwise the second condition decides, and a missing second condition counts as
                /// no match. Example: And with a first match gives true ^ true = false, so the
                /// second condition decides.
                /// </summary>
                internal override bool 测(int row, int column, double value)
                {
                    sg_炌 sheet = bwy.bwr.bwo;
                    bool result = first != null && first.査(sheet, row, column, value);
                    if (result ^ isAnd)
                        return result;
                    return second != null && second.査(sheet, row, column, value);
                }

                /// <summary>
                /// Same And/Or combination as the numeric overload, applied to text cells.
                /// </summary>
                internal override bool 淂(int row, int column, sg_皆 value)
                {
                    sg_炌 sheet = bwy.bwr.bwo;
                    bool result = first != null && first.査(sheet, row, column, value);
                    if (result ^ isAnd)
                        return result;
                    return second != null && second.査(sheet, row, column, value);
                }

                /// <summary>
                /// Same And/Or combination, applied to boolean cells.
                /// </summary>
                internal override bool 淓(int row, int column, bool value)
                {
                    sg_炌 sheet = bwy.bwr.bwo;
                    bool result = first != null && first.査(sheet, row, column, value);
                    if (result ^ isAnd)
                        return result;
                    return second != null && second.査(sheet, row, column, value);
                }

                /// <summary>
                /// Same And/Or combination, applied to error cells.
                /// </summary>
                internal override bool 淤(int row, int column, ValueError value)
                {
                    sg_炌 sheet = bwy.bwr.bwo;
                    bool result = first != null && first.査(sheet, row, column, value);
                    if (result ^ isAnd)
                        return result;
                    return second != null && second.査(sheet, row, column, value);
                }

                /// <summary>
                /// Blank-cell test that combines each condition's 栝() the same way.
                /// </summary>
                internal override bool 涱(int row, int column)
                {
                    bool result = first != null && first.栝();
                    if (result ^ isAnd) return result;
                    return second != null && second.栝();
                }

                /// <summary>
                /// A lone blank test is written as a filters element with blank set. Everything
                /// else becomes a customFilters element with the and flag and one or two
                /// customFilter children.
                /// </summary>
                internal override void 浾(sg_毄 writer)
                {
                    if (second == null && first.栮())
                    {
                        writer.栌("filters");
                        writer.査("blank", true);
                        writer.桲();
                    }
                    else
                    {
                        writer.栌("customFilters");
                        writer.栝("and", isAnd);
                        first.査(writer);
                        if (second != null)
                            second.査(writer);
                        writer.桲();
                    }
                }

                #region Private Classes
                private sealed class CustomFiltersReader
                {
                    public sg_殳 reader;
                    public kq owner;
                    public int index;

                    /// <summary>
                    /// Only the and attribute is read; every other attribute is skipped.
                    /// </summary>
                    internal void ReadAttribute()
                    {
                        string name = reader.槆();
                        if (name == "and")
                            owner.isAnd = reader.欉();
                        else
                            reader.檒();
                    }

                    /// <summary>
                    /// customFilter children beyond the second call reader.栿(). Other elements are
                    /// skipped through 櫖, and index counts only customFilter children.
                    /// </summary>
                    internal void ReadElement()
                    {
                        string name = reader.槗();
                        if (name == "customFilter")
                        {
                            switch (index)
                            {
                                case 0:
                                    owner.ReadCondition(reader, ref owner.first);
                                    break;
                                case 1:
                                    owner.ReadCondition(reader, ref owner.second);
                                    break;
                                default:
                                    reader.栿();
                                    break;
                            }
                            index++;
                        }
                        else
                            reader.櫖();
                    }
                }
                #endregion
            }
            #endregion

            #region internal class ks : ke, IFilterColorFilter, IInterior
            internal partial class ks : sg_炌.kc.kd.ke, sg_琑, IInterior
            {
                #region Private Fields
                /// <summary>
                /// Which color operator this filter applies.
                /// </summary>
                private AutoFilterOperator bxw;
                /// <summary>
                /// Format entry from the workbook's format table whose fill holds the filter
                /// colors. When the entry is replaced, 漧 is called on the old one and 滴 on the new
                /// one.
                /// </summary>
                private sg_犊 bxx;
                #endregion

                internal ks(sg_炌.kc.kd filter, AutoFilterOperator op, Color color)
                    : base(filter)
                {
                    査(op, color);
                }

                /// <summary>
                /// A font-color source contributes only its color. Otherwise the source's pattern
                /// and colors are copied into a new fill, and a None pattern is normalized to
                /// NoFill.
                /// </summary>
                internal ks(sg_炌.kc.kd filter, AutoFilterOperator op, sg_楏 source)
                    : base(filter)
                {
                    if (op == AutoFilterOperator.FontColor)
                    {
                        査(op, source.査());
                        return;
                    }
                    bxw = op;
                    sg_犊.vr table = filter.bwr.bwo.coj.檴();
                    sg_犊 format = table.棺();
                    format.栝();
                    sg_狎 fill = format.栿();
                    fill.査((sg_狎.wr)7);
                    fill.栮(source.栝());
                    Pattern pattern = source.栝();
                    switch (pattern)
                    {
                        case Pattern.None:
                            査(fill);
                            break;
                        // For Solid, the visible color goes into the slot set by 栌, the
                        // foreground, and the background is set to white. Matching and the
                        // IInterior getters read a solid filter's color from that slot.
                        case Pattern.Solid:
                            fill.査(sg_牗.査(255, 255, 255));
                            fill.栌(sg_牗.査(source.査()));
                            break;
                        // Gradients copy the source gradient instead of colors.
                        case Pattern.LinearGradient:
                        case Pattern.RectangularGradient:
                            fill.栿().査(source.栌());
                            break;
                        // Other patterns keep each color in its own slot.
                        default:
                            fill.査(sg_牗.査(source.査()));
                            fill.栌(sg_牗.査(source.栮()));
                            break;
                    }
                    bxx = table.栿(format);
                }

                /// <summary>
                /// Cell color and font color both use a solid fill with a white background and the
                /// given color in the foreground. Automatic font color and no fill use fixed
                /// colors. Any other operator leaves the pattern unset. The finished format is then
                /// passed to table.栿.
                /// </summary>
                private void 査(AutoFilterOperator op, Color color)
                {
                    bxw = op;
                    sg_犊.vr table = bwy.bwr.bwo.coj.檴();
                    sg_犊 format = table.棺();
                    format.栝();
                    sg_狎 fill = format.栿();
                    fill.査((sg_狎.wr)7);
                    switch (bxw)
                    {
                        case AutoFilterOperator.CellColor:
                            fill.栝(Pattern.Solid);
                            fill.査(sg_牗.査(255, 255, 255));
                            fill.栌(sg_牗.査(color));
                            break;
                        case AutoFilterOperator.FontColor:
                            fill.栝(Pattern.Solid);
                            fill.査(sg_牗.査(255, 255, 255));
                            fill.栌(sg_牗.査(color));
                            break;
                        case AutoFilterOperator.AutomaticFontColor:
                            fill.栝(Pattern.Solid);
                            fill.査(sg_牗.dgl);
                            fill.栌(sg_牗.dgj);
                            break;
                        case AutoFilterOperator.NoFill:
                            fill.栝(Pattern.None);
                            fill.査(sg_牗.dgl);
                            fill.栌(sg_牗.dgm);
                            break;
                    }
                    bxx = table.栿(format);
                }

                internal ks(sg_炌.kc.kd filter)
                    : base(filter)
                {
                }

                [SpecialName]
                internal override sg_炌.mq.nv 淵()
                {
                    // Font-color filters report nv.桡, and cell-color filters report nv.梥.
                    AutoFilterOperator op = 洩();
                    if (op == AutoFilterOperator.AutomaticFontColor || op == AutoFilterOperator.FontColor)
                        return sg_炌.mq.nv.桡;
                    return sg_炌.mq.nv.梥;
                }

                internal override void 渆()
                {
                    // Calls 滴 on the held entry; 渗 calls the counterpart 漧. The copy-on-write
                    // 査(Action) uses the same pair when it swaps entries.
                    bxx.滴();
                }

                internal override ke 洘(kd filter)
                {
                    ks copy = new ks(filter);
                    copy.bxw = bxw;
                    // The copy's entry is made from this one through the target filter's workbook
                    // table, so it belongs to that workbook.
                    sg_犊.vr table = filter.bwr.bwo.coj.檴();
                    sg_犊 format = table.栝(bxx);
                    copy.bxx = table.栿(format);
                    return copy;
                }

                internal override void 渗()
                {
                    bxx.漧();
                }

                /// <summary>
                /// Reads the format from a binary stream and derives the operator. For font
                /// filters, a solid fill whose foreground reports 桡() means automatic. For cell
                /// filters, no fill, a None pattern or a background reporting 梔() means NoFill.
                /// </summary>
                internal void 査(sg_烲 stream, bool fontColor)
                {
                    sg_犊.vr table = stream.椾().檴();
                    sg_犊 format = table.棺();
                    format.栌(stream);
                    bxx = table.栿(format);
                    sg_狎 fill = bxx.桲();
                    if (fontColor)
                    {
                        bool automatic = fill != null && fill.桐() == Pattern.Solid && fill.桲().桡();
                        bxw = automatic ? AutoFilterOperator.AutomaticFontColor : AutoFilterOperator.FontColor;
                        return;
                    }
                    bool noFill = fill == null || fill.桐() == Pattern.None || fill.桡().梔();
                    bxw = noFill ? AutoFilterOperator.NoFill : AutoFilterOperator.CellColor;
                }

                /// <summary>
                /// Reads a colorFilter element. The operator starts as CellColor, and the attribute
                /// callback lf fills in the rest. A missing format calls reader.栿(). A font filter
                /// whose foreground byte from 梥 is 0 becomes automatic, and a cell filter with a
                /// None pattern becomes NoFill.
                /// </summary>
                internal void 査(sg_殳 reader)
                {
                    lf state = new lf();
                    state.bym = reader;
                    state.栌 = this;
                    bxw = AutoFilterOperator.CellColor;
                    state.bym.査(new sg_渆(state.査));
                    if (bxx == null)
                        state.bym.栿();
                    sg_狎 fill = bxx.栿();
                    if (bxw == AutoFilterOperator.FontColor)
                    {
                        if ((byte)fill.桲().梥() == 0)
                            bxw = AutoFilterOperator.AutomaticFontColor;
                    }
                    else if (fill.桐() == Pattern.None)
                    {
                        bxw = AutoFilterOperator.NoFill;
                    }
                    state.bym.櫧();
                }

                [SpecialName]
                internal override AutoFilterOperator 洩()
                {
                    return bxw;
                }

                [SpecialName]
                private bool 栿()
                {
                    return bxw == AutoFilterOperator.FontColor || bxw == AutoFilterOperator.AutomaticFontColor;
                }

                /// <summary>
                /// The filter's font color, resolved from the foreground slot against the format's
                /// workbook.
                /// </summary>
                private Color 栮()
                {
                    return 栝().桲().査(栌(), 栿());
                }

                internal override object 洺()
                {
                    // Font filters return their color. Cell filters return themselves, which
                    // exposes the fill through IInterior.
                    if (栿())
                        return 栮();
                    return this;
                }

                internal override bool 涱(int row, int column)
                {
                    // The cell's value plays no part in any of these overloads; each one tests
                    // only the cell's formatting.
                    return 査(row, column);
                }

                internal override bool 淂(int row, int column, sg_皆 value)
                {
                    return 査(row, column);
                }

                internal override bool 测(int row, int column, double value)
                {
                    return 査(row, column);
                }

                internal override bool 淓(int row, int column, bool value)
                {
                    return 査(row, column);
                }

                internal override bool 淤(int row, int column, ValueError value)
                {
                    return 査(row, column);
                }

                /// <summary>
                /// Compares the cell's effective formatting with the filter. The cell format's font
                /// or fill is first resolved to colors, with unset colors falling back to the
                /// system window colors. The resolved values are then passed by reference to
                /// sheet.査, which may replace them before the comparison.
                /// </summary>
                private bool 査(int row, int column)
                {
                    sg_炌 sheet = bwy.bwr.bwo;
                    sg_灻 workbook = sheet.coj;
                    sg_瞅 cellFormat = sheet.楠(row, column);
                    if (栿())
                    {
                        sg_狟.xa fontStyle = sg_狟.xa.査;
                        UnderlineStyle underline = UnderlineStyle.None;
                        sg_牗 fontColor = cellFormat.栿().榓();
                        Color color = fontColor.査(workbook, true);
                        bool flag1 = false;
                        bool flag2 = false;
                        // sheet.査 receives the font style, underline, color and two flags by
                        // reference; only the color is used afterwards.
                        sheet.査(row, column, ref fontStyle, ref underline, ref color, ref flag1, ref flag2);
                        // FontColor compares ARGB values. AutomaticFontColor matches when the
                        // cell's font color does not report 栿() and resolves to
                        // SystemColors.WindowText.
                        if (bxw == AutoFilterOperator.FontColor)
                        {
                            sg_牗 filterColor = 栝().桲();
                            return filterColor.栝(workbook, true) == color.ToArgb();
                        }
                        return !fontColor.栿() && color == SystemColors.WindowText;
                    }
                    sg_狎 cellFill = cellFormat.棘();
                    Pattern pattern = cellFill.桐();
                    sg_牗 backColor = cellFill.桡();
                    sg_牗 foreColor = cellFill.桲();
                    Color background = backColor.桡() ? SystemColors.Window : backColor.査(workbook, false);
                    Color foreground = foreColor.桡() ? SystemColors.WindowText : foreColor.査(workbook, true);
                    sg_狎.wm gradient = cellFill.栿();
                    bool flag = false;
                    // sheet.査 may update the pattern, both colors and the gradient; the updated
                    // values are what the filter is compared against.
                    sheet.査(row, column, ref pattern, ref background, ref foreground, ref gradient, ref flag);
                    sg_狎 filterFill = 栝();
                    // Patterns must be equal first. For a NoFill filter, only a cell without a
                    // pattern passes.
                    if (pattern != filterFill.桐())
                        return false;
                    if (bxw != AutoFilterOperator.CellColor)
                        return pattern == Pattern.None;
                    sg_牗 filterColor;
                    switch (pattern)
                    {
                        // A solid filter keeps its color in the foreground slot, which is compared
                        // with the cell's background. Example: a cell with a solid red background
                        // matches a CellColor filter whose foreground is red.
                        case Pattern.Solid:
                            filterColor = filterFill.桲();
                            return filterColor.栝(workbook, false) == background.ToArgb();
                        case Pattern.LinearGradient:
                        case Pattern.RectangularGradient:
                            // Gradient fills are compared as a whole through 栝.
                            return filterFill.栿().栝(gradient);
                        default:
                            // Patterned fills must match both colors, the background first and
                            // then the foreground.
                            filterColor = filterFill.桡();
                            if (filterColor.栝(workbook, false) == background.ToArgb())
                            {
                                filterColor = filterFill.桲();
                                return filterColor.栝(workbook, true) == foreground.ToArgb();
                            }
                            return false;
                    }
                }

                internal override void 涏(sg_烲 stream)
                {
                    // The record starts with 2 for font color or 1 for cell color. Fixed fields
                    // follow, and bxx.栮 writes the format's own bytes at the end.
                    int kind = 栿() ? 2 : 1;
                    stream.榓(kind);
                    stream.榓(0);
                    stream.榓(0);
                    stream.榓(0);
                    stream.概(8);
                    stream.榓(0);
                    ((sg_烡)stream).栌(uint.MaxValue);
                    stream.槆(16);
                    bxx.栮(stream);
                }

                internal override void 浾(sg_毄 writer)
                {
                    // The cellColor attribute is true for CellColor and NoFill, and false for both
                    // font operators.
                    writer.栌("colorFilter");
                    writer.査("dxfId", bxx.湽());
                    writer.栌("cellColor", bxw == AutoFilterOperator.CellColor || bxw == AutoFilterOperator.NoFill);
                    writer.桲();
                }

                [SpecialName]
                private sg_狎 栝()
                {
                    // Fill of the held format entry.
                    return bxx.桲();
                }

                [SpecialName]
                private sg_灻 栌()
                {
                    // Workbook that owns the held format entry.
                    return bxx.滒();
                }

                private void 査()
                {
                    // Runs before every IInterior read and change.
                    栌().楱();
                }

                /// <summary>
                /// Copy-on-write edit: the entry is copied through the table, changed by the
                /// callback, and passed to table.栿. If the result is a different object, the old
                /// entry gets 漧, the new one gets 滴, and the owning filter is notified through
                /// bwr.梃 and bwr.桡. If it is the same object, nothing changes.
                /// </summary>
                private void 査(Action<sg_狎> change)
                {
                    査();
                    sg_犊.vr table = 栌().檴();
                    sg_犊 original = bxx;
                    sg_犊 copy = table.栝(original);
                    change(copy.桲());
                    sg_犊 result = table.栿(copy);
                    if ((object)result != (object)original)
                    {
                        original.漧();
                        result.滴();
                        bxx = result;
                        bwy.bwr.梃();
                        bwy.bwr.桡();
                    }
                }

                /// <summary>
                /// Picks the slot that the IInterior color getters read. A fill with no pattern
                /// gives the fixed color dgk. For Solid the request is inverted, because the
                /// visible color sits in the foreground. Example: IInterior.Color asks for false,
                /// which for a solid fill becomes true and reads 桲.
                /// </summary>
                private sg_牗 査(bool patternColor)
                {
                    査();
                    sg_狎 fill = 栝();
                    switch (fill.桐())
                    {
                        case Pattern.None:
                            return sg_牗.dgk;
                        case Pattern.Solid:
                            patternColor = !patternColor;
                            break;
                    }
                    if (!patternColor)
                        return fill.桡();
                    return fill.桲();
                }

                /// <summary>
                /// Setter counterpart of the slot choice. The request is inverted for None, Solid
                /// and gradients, so setting Color on these fills writes the foreground slot.
                /// 査(fill) then re-derives the operator.
                /// </summary>
                private void 査(sg_狎 fill, sg_牗 color, bool patternColor)
                {
                    Pattern pattern = fill.桐();
                    if (pattern == Pattern.None || pattern == Pattern.Solid || pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                        patternColor = !patternColor;
                    if (patternColor)
                        fill.栌(color, true);
                    else
                        fill.査(color, true);
                    査(fill);
                }

                /// <summary>
                /// Switching to Solid swaps the background and foreground, so the visible color
                /// moves into the foreground slot. Switching to a gradient calls 梔() on the
                /// gradient.
                /// </summary>
                private void 査(sg_狎 fill, Pattern pattern)
                {
                    fill.栌(pattern, true);
                    if (pattern == Pattern.Solid)
                    {
                        sg_牗 backColor = fill.桡();
                        fill.査(fill.桲());
                        fill.栌(backColor);
                    }
                    else if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                    {
                        fill.栿().梔();
                    }
                    査(fill);
                }

                /// <summary>
                /// Re-derives the operator from an edited fill. None turns the filter into NoFill
                /// with fixed colors; any other pattern makes it CellColor, even if it was a
                /// font-color filter.
                /// </summary>
                private void 査(sg_狎 fill)
                {
                    Pattern pattern = fill.桐();
                    if (pattern == Pattern.None)
                    {
                        bxw = AutoFilterOperator.NoFill;
                        fill.査(sg_牗.dgl);
                        fill.栌(sg_牗.dgm);
                        return;
                    }
                    bxw = AutoFilterOperator.CellColor;
                }

                #region Explicit (IInterior Members)
                /// <summary>
                /// The getter reads the background choice through 査(false), resolved against the
                /// format's workbook. The setter runs the lg callback through the copy-on-write
                /// 査(Action).
                /// </summary>
                Color IInterior.Color
                {
                    get
                    {
                        return 査(false).査(栌(), false);
                    }
                    set
                    {
                        lg state = new lg();
                        state.byn = this;
                        state.栌 = value;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                bool IInterior.ColorDefined
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// ColorIndex reads the same slot as Color, and its setter goes through lh and
                /// 査(Action).
                /// </summary>
                int IInterior.ColorIndex
                {
                    get
                    {
                        return 査(false).栌(栌(), false);
                    }
                    set
                    {
                        lh state = new lh();
                        state.byo = value;
                        state.栌 = this;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                /// <summary>
                /// Linear and rectangular gradients get a kt view bound to this filter; any other
                /// pattern gives null.
                /// </summary>
                IGradient IInterior.Gradient
                {
                    get
                    {
                        査();
                        switch (栝().桐())
                        {
                            case Pattern.LinearGradient:
                                return new kt.ky(this);
                            case Pattern.RectangularGradient:
                                return new kt.栝(this);
                            default:
                                return null;
                        }
                    }
                }

                bool IInterior.GradientDefined
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// The setter goes through li and the copy-on-write 査(Action), like the other
                /// setters.
                /// </summary>
                Pattern IInterior.Pattern
                {
                    get
                    {
                        査();
                        return 栝().桐();
                    }
                    set
                    {
                        li state = new li();
                        state.byp = this;
                        state.栌 = value;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                bool IInterior.PatternDefined
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Reads the pattern-color choice through 査(true), resolved for foreground use.
                /// </summary>
                Color IInterior.PatternColor
                {
                    get
                    {
                        return 査(true).査(栌(), true);
                    }
                    set
                    {
                        lj state = new lj();
                        state.byq = this;
                        state.栌 = value;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                bool IInterior.PatternColorDefined
                {
                    get
                    {
                        return true;
                    }
                }

                int IInterior.PatternColorIndex
                {
                    get
                    {
                        return 査(true).栌(栌(), true);
                    }
                    set
                    {
                        lk state = new lk();
                        state.byr = value;
                        state.栌 = this;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                /// <summary>
                /// Theme color and tint are read from the slot chosen by 査(true).
                /// </summary>
                SpreadsheetGear.Themes.ColorSchemeIndex IInterior.PatternThemeColor
                {
                    get
                    {
                        return 査(true).棇();
                    }
                    set
                    {
                        ll state = new ll();
                        state.bys = this;
                        state.栌 = value;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                double IInterior.PatternTintAndShade
                {
                    get
                    {
                        return 査(true).栝();
                    }
                    set
                    {
                    }
                }

                SpreadsheetGear.Themes.ColorSchemeIndex IInterior.ThemeColor
                {
                    get
                    {
                        return 査(false).棇();
                    }
                    set
                    {
                        lm state = new lm();
                        state.byt = this;
                        state.栌 = value;
                        査(new Action<sg_狎>(state.査));
                    }
                }

                double IInterior.TintAndShade
                {
                    get
                    {
                        return 査(false).栝();
                    }
                    set
                    {
                    }
                }
                #endregion

                #region Explicit (sg_琑 Members)
                /// <summary>
                /// These sg_琑 color accessors all throw NotSupportedException; the filter's colors
                /// are reached through IInterior.
                /// </summary>
                [SpecialName]
                sg_牗 sg_琑.澞()
                {
                    throw new NotSupportedException();
                }

                [SpecialName]
                void sg_琑.澯(sg_牗 value)
                {
                    throw new NotSupportedException();
                }

                [SpecialName]
                sg_牗 sg_琑.激()
                {
                    throw new NotSupportedException();
                }

                [SpecialName]
                void sg_琑.濑(sg_牗 value)
                {
                    throw new NotSupportedException();
                }
                #endregion

                #region internal class kt : IGradient, IColorStops

                internal abstract partial class kt : IGradient, IColorStops
                {
                    /// <summary>
                    /// Color filter whose gradient this view exposes.
                    /// </summary>
                    private sg_炌.kc.kd.ks bxy;

                    /// <summary>
                    /// Gradient pattern kind that the subclass represents.
                    /// </summary>
                    [SpecialName]
                    protected abstract Pattern 渨();

                    internal kt(sg_炌.kc.kd.ks owner)
                    {
                        bxy = owner;
                    }

                    IColorStops IGradient.ColorStops
                    {
                        get
                        {
                            // Calls 査() before returning this object as the stop collection.
                            査();
                            return this;
                        }
                    }

                    IColorStop IColorStops.this[int index]
                    {
                        get
                        {
                            // Valid indexes run from 0 to Count - 1, where Count is 査().査(); any
                            // other index throws IndexOutOfRangeException.
                            if (index < 0 || index >= 査().査())
                                throw new IndexOutOfRangeException("Invalid color stop index.");
                            return 査(index);
                        }
                    }

                    int IColorStops.Count
                    {
                        get
                        {
                            return 査().査();
                        }
                    }
                }
                #endregion
            }
            #endregion
        }
    }
}
