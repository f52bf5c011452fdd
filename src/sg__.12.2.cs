/*
 * Keeps one conditional formatting rule of a worksheet together with its format, plus the nested
 * mt class that groups such rules over a set of cell ranges. The rule's font, fill, border and
 * number-format parts live in one format object held in cat. Getters read it without creating it
 * and fall back to defaults. Setters create it through the sheet's workbook and raise a matching
 * "set" flag. The rule writes its operator, time period and text as XML, and reads or writes a
 * binary record whose flag word announces optional font, border and fill blocks, followed by the
 * compiled formulas.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet,
    SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
    internal partial class mq : IComparer<mq.mr>
    {
        internal partial class mr
        {
            /// <summary>
            /// Releases what the rule holds. Both formula holders are cleared against the workbook
            /// data, then the format and cbe are released and their fields nulled. A second call
            /// therefore only re-clears the formulas.
            /// </summary>
            internal void 槆()
            {
                sg_犛 workbookData = cbd.槆().浭();
                cbb.査(workbookData, (sg_炝.sw)null);
                cbc.査(workbookData, (sg_炝.sw)null);

                if (cat != null)
                {
                    cat.漧();
                    cat = null;
                }

                if (cbe != null)
                {
                    cbe.溟();
                    cbe = null;
                }
            }

            internal sg_炌 槗()
            {
                return cbd.槆();
            }

            internal sg_灻 槨()
            {
                return 槗().coj;
            }

            /// <summary>
            /// Reads one border's color without creating the format. It returns sg_牗.dgk when there
            /// are no borders or when the border's bit in 梶() is clear. The flag and index pairs
            /// used below are dgo/0, dgp/1, dgq/2 and dgr/3.
            /// </summary>
            private sg_牗 栌(sg_煇.vd flag, int index)
            {
                sg_煇 borders = 欫();
                if (borders != null && (borders.梶() & flag) != 0) return borders.査(index).栌(); else return sg_牗.dgk;
            }

            /// <summary>
            /// Sets one border's color and creates the format if needed. The existing style is kept
            /// only when the border's bit is already set. Otherwise, or when the kept style is
            /// zero, sg_焥.栌 is used, so a stored color never carries a zero style. The bit is then
            /// added to the mask.
            /// </summary>
            private void 査(sg_煇.vd flag, int index, sg_牗 color)
            {
                sg_煇 borders = 殀();
                sg_焥 style = sg_焥.栌;
                sg_煇.vd flags = borders.梶();
                if ((flags & flag) != 0) style = borders.査(index).査();
                if (style == 0) style = sg_焥.栌;
                borders.査(index, new sg_然(style, color));
                borders.査(flags | flag);
            }

            /// <summary>
            /// Style counterpart of the color getter; an unset border, or a missing borders object,
            /// reports sg_焥.査.
            /// </summary>
            private sg_焥 査(sg_煇.vd flag, int index)
            {
                sg_煇 borders = 欫();
                if (borders != null && (borders.梶() & flag) != 0) return borders.査(index).査(); else return sg_焥.査;
            }

            /// <summary>
            /// Sets one border's style and keeps its color only if the border was already set;
            /// otherwise the style is paired with sg_牗.dgm. Unlike the color setter, a zero style
            /// is stored as given.
            /// </summary>
            private void 査(sg_煇.vd flag, int index, sg_焥 style)
            {
                sg_煇 borders = 殀();
                sg_牗 color = sg_牗.dgm;
                sg_煇.vd flags = borders.梶();
                if ((flags & flag) != 0) color = borders.査(index).栌();
                borders.査(index, new sg_然(style, color));
                borders.査(flags | flag);
            }

            /// <summary>
            /// Each group below gives one border index a set-check, a color get/set and a style
            /// get/set, all routed through the four helpers above. The checks read the borders
            /// object directly and are false when it is absent.
            /// </summary>
            internal bool 槹() { sg_煇 borders = 欫(); return borders != null && borders.棩(); }
            internal sg_牗 樊() { return 栌(sg_煇.vd.dgo, 0); }
            internal void 査(sg_牗 color) { 査(sg_煇.vd.dgo, 0, color); }
            internal sg_焥 樛() { return 査(sg_煇.vd.dgo, 0); }
            internal void 査(sg_焥 style) { 査(sg_煇.vd.dgo, 0, style); }
            internal bool 樬() { sg_煇 borders = 欫(); return borders != null && borders.椭(); }
            internal sg_牗 樽() { return 栌(sg_煇.vd.dgp, 1); }
            internal void 栌(sg_牗 color) { 査(sg_煇.vd.dgp, 1, color); }
            internal sg_焥 橎() { return 査(sg_煇.vd.dgp, 1); }
            internal void 栌(sg_焥 style) { 査(sg_煇.vd.dgp, 1, style); }
            internal bool 機() { sg_煇 borders = 欫(); return borders != null && borders.棘(); }
            internal sg_牗 橰() { return 栌(sg_煇.vd.dgq, 2); }
            internal void 栝(sg_牗 color) { 査(sg_煇.vd.dgq, 2, color); }
            internal sg_焥 檁() { return 査(sg_煇.vd.dgq, 2); }
            internal void 栝(sg_焥 style) { 査(sg_煇.vd.dgq, 2, style); }
            internal bool 檒() { sg_煇 borders = 欫(); return borders != null && borders.棺(); }

            internal sg_牗 檣() { return 栌(sg_煇.vd.dgr, 3); }
            internal void 栮(sg_牗 color) { 査(sg_煇.vd.dgr, 3, color); }

            internal sg_焥 檴() { return 査(sg_煇.vd.dgr, 3); }
            internal void 栮(sg_焥 style) { 査(sg_煇.vd.dgr, 3, style); }

            /// <summary>
            /// The font color is reported only when the font marks it as set through 機; otherwise
            /// this returns sg_牗.dgk.
            /// </summary>
            internal sg_牗 櫅()
            {
                sg_狟 font = 櫸();
                if (font == null || !font.機()) return sg_牗.dgk;
                return font.榓();
            }

            /// <summary>
            /// Goes through 殢, so the first call also creates the whole format; 椭(true) records
            /// that the color was given.
            /// </summary>
            internal void 栿(sg_牗 color)
            {
                sg_狟 font = 殢();
                font.査(color);
                font.椭(true);
            }

            internal bool 櫖()
            {
                sg_狟 font = 櫸();
                return font != null && font.機();
            }

            /// <summary>
            /// These getters return null when no format exists and never create one, so reading a
            /// rule allocates nothing.
            /// </summary>
            internal sg_狎 櫧()
            {
                return cat != null ? cat.桲() : null;
            }

            internal sg_狟 櫸()
            {
                return cat != null ? cat.梃() : null;
            }

            internal sg_狰 欉()
            {
                return cat != null ? cat.梔() : null;
            }

            /// <summary>
            /// Setting a number format creates the format first if needed.
            /// </summary>
            internal void 査(sg_狰 numberFormat)
            {
                歯().査(numberFormat);
            }

            /// <summary>
            /// Returns fill.栿() only when the fill marks its pattern as set; the binary writer uses
            /// the same object's 梥() for gradient patterns.
            /// </summary>
            internal sg_狎.wm 欚()
            {
                sg_狎 fill = 櫧();
                if (fill == null || !fill.棘()) return null;
                return fill.栿();
            }

            internal sg_煇 欫()
            {
                return cat != null ? cat.桡() : null;
            }

            /// <summary>
            /// Tells whether this rule type keeps its format through 歞. Color scales, data bars and
            /// icon sets return false and have theirs dropped; every other type returns true.
            /// </summary>
            internal bool 欼()
            {
                switch (cba)
                {
                case SpreadsheetGear.FormatConditionType.ColorScale:
                case SpreadsheetGear.FormatConditionType.DataBar:
                case SpreadsheetGear.FormatConditionType.IconSets:
                    return false;

                default:
                    return true;
                }
            }

            /// <summary>
            /// Replaces the held format with a copy made by the workbook's factory, then releases
            /// the original. The copy is taken before 漧 runs, so its source is still intact when
            /// copied.
            /// </summary>
            internal void 歍()
            {
                if (cat != null)
                {
                    sg_犊 copy = cbd.槆().coj.檴().栝(cat);
                    cat.漧();
                    cat = copy;
                }
            }

            /// <summary>
            /// Rebuilds the nv bits from the current format. 桐 is set for a number format, 桡 and 桲
            /// from the font's flag bits 概 and 槨, 梃 when the low byte of the fill mask is non-zero,
            /// and 梔 when the border mask is non-zero. With no format only nv.査 remains. The result
            /// replaces the bits under nv.梶.
            /// </summary>
            private void 査()
            {
                nv state = nv.査;

                if (cat != null)
                {
                    if (cat.梔() != null)
                    {
                        state |= nv.桐;
                    }
                    if (cat.梃() != null)
                    {
                        sg_狟.xa fontFlags = cat.梃().樛();
                        if (fontFlags != 0)
                        {
                            if ((fontFlags & sg_狟.xa.概) != 0)
                            {
                                state |= nv.桡;
                            }

                            if ((fontFlags & sg_狟.xa.槨) != 0)
                            {
                                state |= nv.桲;
                            }
                        }
                    }
                    if (cat.桲() != null && (byte)cat.桲().梃() != 0)
                    {
                        state |= nv.梃;
                    }
                    if (cat.桡() != null && (ushort)cat.桡().棇() != 0)
                    {
                        state |= nv.梔;
                    }
                }

                査(state, nv.梶);
            }

            /// <summary>
            /// Bits of caz outside mask survive, and bits inside it are replaced by value. For
            /// example, with a mask of 0x0F, caz 0x13 and value 0x05 give 0x15. Only value, not the
            /// merged result, is passed to the sheet's but object.
            /// </summary>
            private void 査(nv value, nv mask)
            {
                caz = (nv)(((ushort)caz & ~(ushort)mask) | (ushort)value);
                槗().but.査(value);
            }

            /// <summary>
            /// True when any bit of value is set, so a multi-bit argument means any of them, not
            /// all.
            /// </summary>
            internal bool 査(nv value) { return (caz & value) != 0; }

            /// <summary>
            /// Normalizes the format after it has been filled in. For types that keep one, the
            /// format is passed through its owner's 栿 and the result is finalized with 滴. For color
            /// scales, data bars and icon sets the reference is simply cleared. The nv bits are
            /// recomputed in every case, including when there is no format.
            /// </summary>
            internal void 歞()
            {
                if (cat != null)
                {
                    if (欼())
                    {
                        cat = cat.滁().栿(cat);
                        cat.滴();
                    }
                    else
                    {
                        cat = null;
                    }
                }
                査();
            }

            /// <summary>
            /// Creates the format lazily from the workbook's factory and initializes it with 栝.
            /// Every setter goes through here, so after any set the format exists until 歞 clears it
            /// or 槆 releases it.
            /// </summary>
            internal sg_犊 歯()
            {
                if (cat == null)
                {
                    cat = cbd.槆().coj.檴().棺();
                    cat.栝();
                }
                return cat;
            }

            /// <summary>
            /// Creating accessors: each makes sure the format exists and returns its borders, fill
            /// or font part.
            /// </summary>
            internal sg_煇 殀() { return 歯().桐(); }
            internal sg_狎 殑() { return 歯().栿(); }
            internal sg_狟 殢() { return 歯().栮(); }

            /// <summary>
            /// The 栌(bool) and 栝(bool) setters both raise the same two flags, 椋 and 検, so setting
            /// either one marks both as given; the binary reader does the same for its style block.
            /// 栮(bool) raises 楠, and the underline setter raises 楱. Getters return false or
            /// UnderlineStyle.None when no font exists.
            /// </summary>
            internal bool 殳() { sg_狟 font = 櫸(); return font == null ? false : font.棺(); }
            internal void 栌(bool value) { sg_狟 font = 殢(); font.梔(value); font.椋(true); font.検(true); }
            internal bool 毄() { sg_狟 font = 櫸(); return font != null && font.樬(); }
            internal bool 毕() { sg_狟 font = 櫸(); return font == null ? false : font.楠(); }
            internal void 栝(bool value) { sg_狟 font = 殢(); font.梥(value); font.椋(true); font.検(true); }
            internal bool 毦() { sg_狟 font = 櫸(); return font != null && font.橎(); }
            internal bool 毷() { sg_狟 font = 櫸(); return font != null && font.榵(); }
            internal void 栮(bool value) { sg_狟 font = 殢(); font.棘(value); font.楠(true); }
            internal bool 氈() { sg_狟 font = 櫸(); return font != null && font.檒(); }
            internal UnderlineStyle 氙() { sg_狟 font = 櫸(); return font == null ? UnderlineStyle.None : font.槨(); }
            internal void 査(UnderlineStyle value) { sg_狟 font = 殢(); font.栌(value); font.楱(true); }
            internal bool 氪() { sg_狟 font = 櫸(); return font != null && font.檣(); }

            /// <summary>
            /// Pattern is None unless the fill exists and marks its pattern as set through 棘.
            /// </summary>
            internal Pattern 氻()
            {
                sg_狎 fill = 櫧();
                if (fill == null || !fill.棘()) return Pattern.None;
                return fill.桐();
            }

            /// <summary>
            /// Each fill setter creates the format, stores its value and raises one flag: the
            /// pattern raises 査(true), 桐's color raises 栝(true) and 桡's color raises 栌(true). The
            /// getters test 棘, 棺 and 棩 respectively and fall back to None or sg_牗.dgk.
            /// </summary>
            internal void 査(Pattern pattern)
            {
                sg_狎 fill = 殑();
                fill.栌(pattern, true);
                fill.査(true);
            }

            internal bool 汌()
            {
                sg_狎 fill = 櫧();
                return fill != null && fill.棘();
            }

            /// <summary>
            /// Returns fill.桲() only when 棺 marks it set; the binary reader fills this color from
            /// the low seven color bits.
            /// </summary>
            internal sg_牗 汝()
            {
                sg_狎 fill = 櫧();
                if (fill == null || !fill.棺()) return sg_牗.dgk;
                return fill.桲();
            }

            internal void 桐(sg_牗 color)
            {
                sg_狎 fill = 殑();
                fill.栌(color, true);
                fill.栝(true);
            }

            internal bool 汮()
            {
                sg_狎 fill = 櫧();
                return fill != null && fill.棺();
            }

            /// <summary>
            /// Returns fill.桡() only when 棩 marks it set; the binary writer packs this one above
            /// bit 7.
            /// </summary>
            internal sg_牗 汿()
            {
                sg_狎 fill = 櫧();
                if (fill == null || !fill.棩()) return sg_牗.dgk;
                return fill.桡();
            }

            internal void 桡(sg_牗 color)
            {
                sg_狎 fill = 殑();
                fill.査(color, true);
                fill.栌(true);
            }

            internal bool 沐()
            {
                sg_狎 fill = 櫧();
                return fill != null && fill.棩();
            }

            [DefaultMember("Item")]
            internal partial class mt : sg_玉<mt>, sg_獸<mt>
            {
                private bool cbi;
                private bool cbj;
                /// <summary>
                /// The group's rules in insertion order. Each append replaces the array with a
                /// longer copy rather than growing it in place.
                /// </summary>
                private mr[] cbk;
                /// <summary>
                /// The cell ranges the group covers. Every range edit below goes through it and
                /// then drops the cached om value.
                /// </summary>
                private sg_欉 cbm;
                private sg_炌 cbn;
                internal readonly sg_爓 cbf = new sg_爓();

                internal mt(sg_炌 sheet)
                {
                    cbn = sheet;
                    cbm = new sg_欉(16383, 1048575);
                    cbk = cbl;
                }

                /// <summary>
                /// Unchecked: an index outside 0 to 梥()-1 raises the array's own
                /// IndexOutOfRangeException, while 栌(int) raises the same type with a message.
                /// </summary>
                internal mr 査(int index) { return cbk[index]; }

                private om cbg;

                /// <summary>
                /// cbg and cbh are built together on first access by 桡, and rebuilt after any range
                /// edit because 桐 clears cbg.
                /// </summary>
                internal om 桲() { 桡(); return cbg; }

                private sg_瘱 cbh;
                internal sg_瘱 梃() { 桡(); return cbh; }

                internal void 梔()
                {
                    cbf.査(this.槆(), 梶());
                }

                /// <summary>
                /// Builds cbg from the current ranges and fills cbh in the same step; only the null
                /// check on cbg decides whether a rebuild happens.
                /// </summary>
                private void 桡()
                {
                    if (cbg == null)
                    {
                        cbg = om.査(this.槆(), cbm);
                        cbm.査(ref cbh);
                    }
                }

                /// <summary>
                /// Invalidates the cache: cbg goes null so the next 桲 or 梃 rebuilds, and cbh gets a
                /// fresh instance for that rebuild to fill.
                /// </summary>
                private void 桐()
                {
                    cbg = null;
                    cbh = new sg_瘱();
                }

                internal int 梥() { return cbk.Length; }
                internal sg_欉 梶() { return cbm; }

                /// <summary>
                /// True as soon as one rule's 桐() is true; false for an empty group.
                /// </summary>
                internal bool 棇()
                {
                    for (int i = 0; i < 梥(); i++)
                    {
                        if (cbk[i].桐()) return true;
                    }
                    return false;
                }

                internal void 棘()
                {
                    for (int i = 0; i < 梥(); i++)
                    {
                        cbk[i].栿();
                    }
                }

                /// <summary>
                /// The group counts as valid while cbm.査() is false; 棺 turns an invalid group into
                /// an InvalidOperationException.
                /// </summary>
                internal bool 棩()
                {
                    return !cbm.査();
                }

                /// <summary>
                /// Adds a rule. The sheet's but checks the inputs and hands back compiled formulas,
                /// the rule is built from them, 楱 runs, and the rule is appended last and returned.
                /// If parsing or construction throws, nothing is appended. The finally block
                /// releases both parsed formulas on success and failure alike, after the
                /// constructor has received them.
                /// </summary>
                internal mr 査(FormatConditionType type, FormatConditionOperator conditionOperator, ContainsOperator containsOperator, TimePeriods timePeriod, string formula1, string formula2, string text, om range)
                {
                    mt owner = this;
                    sg_炌 sheet = this.槆();
                    sg_炝.sw parsed1 = null, parsed2 = null;
                    try
                    {
                        sheet.but.査(type, conditionOperator, containsOperator, timePeriod, formula1, formula2, text, range, out parsed1, out parsed2);
                        mr condition = new mr(owner, type, conditionOperator, containsOperator, timePeriod, parsed1, parsed2);
                        楱();
                        査(condition);
                        return condition;
                    }
                    finally
                    {
                        if (parsed1 != null) parsed1.狎(sheet.浭());
                        if (parsed2 != null) parsed2.狎(sheet.浭());
                    }
                }

                /// <summary>
                /// Callers pass row before column, but cbm takes column first, so the arguments are
                /// reordered here. Every edit ends by dropping the cached om value through 桐.
                /// </summary>
                internal void 査(int row1, int col1, int row2, int col2)
                {
                    cbm.査(col1, row1, col2, row2);
                    椭();
                    桐();
                }

                internal void 査(om range)
                {
                    cbm.査(range);
                    椭();
                    桐();
                }

                internal void 査(mt other)
                {
                    cbm.査(other.cbm);
                    椭();
                    桐();
                }

                /// <summary>
                /// Appends by copying into an array one longer, so existing indexes keep their
                /// meaning. For example, with 3 rules the new one lands at index 3 and 梥 becomes 4;
                /// each append costs a full copy.
                /// </summary>
                internal void 査(mr condition)
                {
                    int count = cbk.Length;
                    mr[] conditions = new mr[count + 1];
                    sg_沐.査((Array)cbk, (Array)conditions, count);
                    conditions[count] = condition;
                    cbk = conditions;
                }

                internal void 棺()
                {
                    if (!棩())
                        throw new InvalidOperationException("Invalid conditional format.");
                }

                /// <summary>
                /// Throws for any index below 0 or at or above the rule count; with 3 rules, only 0
                /// to 2 pass.
                /// </summary>
                internal void 栌(int index)
                {
                    if (index < 0 || index >= cbk.Length)
                        throw new IndexOutOfRangeException("Invalid conditional format index.");
                }

                internal void 椭()
                {
                }

                /// <summary>
                /// Same reordering as above, but through cbm.栮, and only the cache is dropped,
                /// without the 椭 call the other edits make.
                /// </summary>
                internal void 栌(int row1, int col1, int row2, int col2)
                {
                    cbm.栮(col1, row1, col2, row2);
                    桐();
                }

                internal void 査(sg_欉 ranges)
                {
                    cbm.桡(ranges);
                    桐();
                }
            }

            /// <summary>
            /// Writes the XML operator attribute, and only CellValue and TextString rules get one.
            /// A CellValue operator not matched by the seven cases is written as notBetween. A
            /// TextString operator other than the three listed is written as containsText.
            /// </summary>
            private void 栝(sg_毄 writer)
            {
                string name = null;
                switch (cba)
                {
                case FormatConditionType.CellValue:
                    switch (cau)
                    {
                    case FormatConditionOperator.Less: name = "lessThan"; break;
                    case FormatConditionOperator.LessEqual: name = "lessThanOrEqual"; break;
                    case FormatConditionOperator.Equal: name = "equal"; break;
                    case FormatConditionOperator.NotEqual: name = "notEqual"; break;
                    case FormatConditionOperator.GreaterEqual: name = "greaterThanOrEqual"; break;
                    case FormatConditionOperator.Greater: name = "greaterThan"; break;
                    case FormatConditionOperator.Between: name = "between"; break;
                    default: name = "notBetween"; break;
                    }
                    break;

                case FormatConditionType.TextString:
                    switch (cav)
                    {
                    case ContainsOperator.BeginsWith: name = "beginsWith"; break;
                    case ContainsOperator.EndsWith: name = "endsWith"; break;
                    case ContainsOperator.DoesNotContain: name = "notContains"; break;
                    default: name = "containsText"; break;
                    }
                    break;
                }
                if (name != null) writer.栌("operator", name);
            }

            /// <summary>
            /// Only TimePeriod rules write timePeriod; a period not among the nine listed cases
            /// falls to yesterday.
            /// </summary>
            private void 栌(sg_毄 writer)
            {
                string name = null;
                switch (cba)
                {
                case FormatConditionType.TimePeriod:
                    switch (caw)
                    {
                    case TimePeriods.Last7Days: name = "last7Days"; break;
                    case TimePeriods.LastMonth: name = "lastMonth"; break;
                    case TimePeriods.LastWeek: name = "lastWeek"; break;
                    case TimePeriods.NextMonth: name = "nextMonth"; break;
                    case TimePeriods.NextWeek: name = "nextWeek"; break;
                    case TimePeriods.ThisMonth: name = "thisMonth"; break;
                    case TimePeriods.ThisWeek: name = "thisWeek"; break;
                    case TimePeriods.Today: name = "today"; break;
                    case TimePeriods.Tomorrow: name = "tomorrow"; break;
                    default: name = "yesterday"; break;
                    }
                    break;
                }

                if (name != null) writer.栌("timePeriod", name);
            }

            /// <summary>
            /// Writes one formula as an element named by prefix and elementName, with text produced
            /// relative to row and col by 査(formula, row, col, true). An empty holder writes
            /// nothing.
            /// </summary>
            private void 査(sg_毄 writer, sg_炝.濳 formulaHolder, string prefix, string elementName, int row, int col)
            {
                sg_炝.sw formula = formulaHolder.査();
                if (formula != null)
                {
                    sg_皆 text = 査(formula, row, col, true);
                    writer.査(prefix, elementName, ref text);
                }
            }

            /// <summary>
            /// Only TextString rules write a text element, taken from 楠().
            /// </summary>
            private void 査(sg_毄 writer)
            {
                switch (cba)
                {
                case FormatConditionType.TextString:
                    sg_皆 text = 楠();
                    writer.査("text", ref text);
                    break;
                }
            }

            /// <summary>
            /// Decodes one border from the binary record: a 7-bit color index at colorShift and a
            /// 4-bit style at styleShift. Color indexes below 8, or 64 and above, become 64. For
            /// example, colorBits 0x0A0A with shift 7 gives (0x0A0A &gt;&gt; 7) &amp; 0x7f = 20,
            /// which is kept, and with shift 0 gives 10.
            /// </summary>
            private static sg_然 査(int colorBits, int colorShift, int styleBits, int styleShift)
            {
                int colorIndex = (colorBits >> colorShift) & 0x7f;
                if (colorIndex < 8 || colorIndex >= 64)
                    colorIndex = 64;
                return new sg_然((sg_焥)((styleBits >> styleShift) & 0xf), sg_牗.栝(colorIndex));
            }

            /// <summary>
            /// Compiles a formula into tokens through the workbook data and discards the second
            /// token output. A null formula yields an empty buffer whose length is 0.
            /// </summary>
            private void 査(out sg_炝.濢.栮 tokens, sg_炝.sw formula)
            {
                if (formula != null)
                {
                    sg_炝.濢.栮 extraTokens;
                    cbd.槆().浭().査(formula, false, true, out tokens, out extraTokens);
                }
                else tokens = new sg_炝.濢.栮();
            }

            /// <summary>
            /// Reads one binary rule record. The header gives type, operator, both formula lengths
            /// and a flag word. Bits 0x04000000, 0x10000000 and 0x20000000 announce the font,
            /// border and fill blocks, which follow in that order, and the formula bodies come
            /// last. Every present block is consumed whole, including values that are skipped or
            /// discarded, so later fields stay aligned.
            /// </summary>
            private void 栌(sg_烲 reader)
            {
                査((FormatConditionType)reader.榤());
                cau = (FormatConditionOperator)reader.榤();
                榤();

                cay = true;

                int formula1Length = reader.樊();
                int formula2Length = reader.樊();
                uint flags = reader.樛();
                reader.楏(2);

                // In the font block a property is applied only when its set indication is present.
                // A clear bit 0x2 in the modified flags enables bold and italic together, a clear
                // bit 0x80 enables strikethrough, and a read value of zero enables underline.
                if ((flags & 0x04000000) != 0)
                {
                    reader.楏(64);
                    reader.槨();
                    int fontOptions = reader.槨();
                    bool italic = (fontOptions & 0x2) != 0;
                    bool strikethrough = (fontOptions & 0x80) != 0;
                    // Bold is any weight of 700 or more, so 600 reads as not bold.
                    bool bold = reader.槗() >= 700;
                    reader.樊();
                    UnderlineStyle underline = (UnderlineStyle)(reader.槨() & 0x3);
                    int colorIndex = reader.槨();

                    reader.楏(4);
                    int modifiedFlags = reader.槨();
                    bool styleSet = (modifiedFlags & 0x2) == 0;
                    bool strikethroughSet = (modifiedFlags & 0x80) == 0;
                    reader.楏(4);
                    bool underlineSet = reader.槨() == 0;

                    reader.楏(16);
                    reader.樊();
                    sg_狟 font = 殢();
                    if (styleSet)
                    {
                        font.梔(bold);
                        font.梥(italic);
                        font.椋(true);
                        font.検(true);
                    }
                    if (strikethroughSet)
                    {
                        font.棘(strikethrough);
                        font.楠(true);
                    }
                    if (underlineSet)
                    {
                        font.栌(underline);
                        font.楱(true);
                    }

                    // A color index of -1 leaves the font color unset. Other values outside 8 to
                    // 63 become 64, for example 5 or 0x7FFF.
                    if (colorIndex != -1)
                    {
                        if (colorIndex < 8 || colorIndex > 63)
                            colorIndex = 64;
                        font.査(sg_牗.栝(colorIndex));
                        font.椭(true);
                    }
                }

                // Each of bits 0x400, 0x800, 0x1000 and 0x2000 being clear means borders 0 to 3
                // are present. Border n takes its style at bit 4n and its color at bit 0, 7, 16 or
                // 23.
                if ((flags & 0x10000000) != 0)
                {
                    int styleBits = reader.樊();
                    int colorBits = reader.槨();
                    reader.楏(2);
                    sg_煇 borders = 殀();
                    if ((flags & 0x400) == 0)
                    {
                        borders.査(0, 査(colorBits, 0, styleBits, 0));
                        borders.栮(true);
                    }
                    if ((flags & 0x800) == 0)
                    {
                        borders.査(1, 査(colorBits, 7, styleBits, 4));
                        borders.桐(true);
                    }
                    if ((flags & 0x1000) == 0)
                    {
                        borders.査(2, 査(colorBits, 16, styleBits, 8));
                        borders.栝(true);
                    }
                    if ((flags & 0x2000) == 0)
                    {
                        borders.査(3, 査(colorBits, 23, styleBits, 12));
                        borders.栿(true);
                    }
                }

                // In the fill block, a clear 0x10000 sets the pattern from bits 10 to 15, a clear
                // 0x40000 sets the foreground from color bits 7 to 13, and a clear 0x20000 sets
                // the background from bits 0 to 6. Overflowing indexes become 65 for the
                // foreground and 64 for the background. For example, color bits 1344 give
                // foreground 10 and background 64.
                if ((flags & 0x20000000) != 0)
                {
                    int patternBits = reader.樊();
                    int colorBits = reader.槗();
                    sg_狎 fill = 殑();

                    if ((flags & 0x10000) == 0)
                    {
                        fill.栝((Pattern)((patternBits >> 10) & 0x3f));
                        fill.査(true);
                    }
                    if ((flags & 0x40000) == 0)
                    {
                        int foregroundIndex = (colorBits & 0x3F80) >> 7;
                        if (foregroundIndex > 63)
                            foregroundIndex = 65;
                        fill.査(sg_牗.栝(foregroundIndex));
                        fill.栌(true);
                    }
                    if ((flags & 0x20000) == 0)
                    {
                        int backgroundIndex = colorBits & 0x7F;
                        if (backgroundIndex > 63)
                            backgroundIndex = 64;
                        fill.栌(sg_牗.栝(backgroundIndex));
                        fill.栝(true);
                    }
                }

                // When no block created a format, 歞 is skipped, so the nv bits are not recomputed
                // here.
                if (cat != null)
                {
                    歞();
                }

                sg_犛 workbookData = reader.楏().eai;
                // Formula bodies are parsed only when their stated length is non-zero, formula 1
                // before formula 2, in the order the writer emits them.
                if (formula1Length != 0)
                {
                    cbb.査(workbookData, workbookData.査(formula1Length, reader, (sg_炝.潉)null, false, false, sg_猁.栌, reader.椭(), false, true, false, false));
                }
                if (formula2Length != 0)
                {
                    cbc.査(workbookData, workbookData.査(formula2Length, reader, (sg_炝.潉)null, false, false, sg_猁.栌, reader.椭(), false, true, false, false));
                }
            }

            /// <summary>
            /// Writes one binary rule record, mirroring the reader: header, flags, optional font,
            /// border and fill blocks, then the two formula bodies, closed by 梥.
            /// </summary>
            private void 査(sg_烲 writer)
            {
                sg_炌 sheet = cbd.槆();
                sg_灻 workbook = sheet.coj;

                writer.査(sg_烲.uw.検);

                FormatConditionType type = cba;
                sg_炝.sw formula1 = cbb.査();
                sg_炝.sw formula2 = cbc.査();
                bool releaseFormula1 = false;
                // Types with no own code in this record are written as Expression. Text, blank,
                // error and time-period rules keep formula 1 and drop formula 2. Top10,
                // unique-value and above-average rules take formula 1 from cbe.概(), which is
                // released here once compiled.
                switch (cba)
                {
                case FormatConditionType.TextString:
                case FormatConditionType.BlanksCondition:
                case FormatConditionType.TimePeriod:
                case FormatConditionType.NoBlanksCondition:
                case FormatConditionType.ErrorsCondition:
                case FormatConditionType.NoErrorsCondition:
                    type = FormatConditionType.Expression;
                    formula2 = null;
                    break;

                case FormatConditionType.Top10:
                case FormatConditionType.UniqueValues:
                case FormatConditionType.AboveAverageCondition:
                    type = FormatConditionType.Expression;
                    formula1 = cbe.概();
                    releaseFormula1 = true;
                    break;
                }

                writer.楱((int)type);
                writer.楱((int)cau);

                sg_炝.濢.栮 tokens;
                査(out tokens, formula1);
                if (releaseFormula1) formula1.狎(sheet.浭());
                // Formula 1 is copied into its own array before tokens is reassigned for formula
                // 2, because both lengths go out before either body.
                byte[] formula1Bytes = new byte[tokens.栌()];
                if (formula1Bytes.Length != 0) sg_沐.査(tokens.査(), formula1Bytes, tokens.栌());

                査(out tokens, formula2);
                writer.榵(formula1Bytes.Length);
                writer.榵(tokens.栌());

                // Flags start at 0x803FFFFF. Each present block sets its own bit and clears the
                // bits of the properties it carries. If nothing changed, 0 is written instead. For
                // example, a fill with only its pattern set gives 0x803FFFFF | 0x20000000 with
                // 0x10000 cleared, which is 0xA03EFFFF.
                uint flags = 0x803FFFFF;

                sg_狟 font = 櫸();
                // A font counts only when its flag mask 樛() is non-zero; fill and borders below
                // use the same test on their own masks.
                bool hasFont = font != null && font.樛() != 0;
                if (hasFont) flags |= 0x04000000;

                sg_狎 fill = 櫧();
                bool hasFill = fill != null && fill.梃() != 0;
                bool isGradient = false;
                if (hasFill)
                {
                    flags |= 0x20000000;
                    bool patternSet, foregroundSet, backgroundSet;
                    Pattern pattern = fill.桐();
                    // Gradient patterns count as pattern, foreground and background all set, and
                    // are later written as a solid pattern.
                    if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
                    {
                        foregroundSet = backgroundSet = patternSet = isGradient = true;
                    }
                    else
                    {
                        patternSet = fill.棘();
                        foregroundSet = fill.棩();
                        backgroundSet = fill.棺();
                    }
                    if (patternSet) flags &= ~0x10000u;
                    if (foregroundSet) flags &= ~0x40000u;
                    if (backgroundSet) flags &= ~0x20000u;
                }

                sg_煇 borders = 欫();
                bool hasBorders = borders != null && (ushort)borders.棇() != 0;
                if (hasBorders)
                {
                    flags |= 0x10000000;
                    if (borders.棩()) flags &= ~0x400u;
                    if (borders.椭()) flags &= ~0x800u;
                    if (borders.棘()) flags &= ~0x1000u;
                    if (borders.棺()) flags &= ~0x2000u;
                }

                if (flags == 0x803FFFFF) flags = 0;
                ((sg_烡)writer).栌(flags);
                writer.槆(2);

                if (hasFont)
                {
                    writer.槆(64);
                    // The value is font.楏() when 橰() holds, else -1; the reader discards it.
                    writer.榓(font.橰() ? font.楏() : -1);
                    int fontOptions = 0;
                    if (font.楠()) fontOptions |= 0x2;
                    if (font.榵()) fontOptions |= 0x80;
                    writer.榓(fontOptions);
                    // The weight is 700 for bold, 400 otherwise, and -1 when bold is not set.
                    writer.概(font.樬() ? (font.棺() ? 700 : 400) : -1);
                    writer.榵(0xFFFF);
                    // Underline is written as the font's style when set and 0xFF otherwise. The
                    // reader masks it with 0x3 and applies it only when its separate set value is
                    // 0.
                    if (font.檣()) fontOptions = (int)font.槨(); else fontOptions = 0xFF;
                    writer.榓(fontOptions);

                    // -1 means no color. Indexes outside 8 to 63 are written as 0x7FFF, which the
                    // reader turns into 64.
                    int colorIndex = -1;
                    if (font.機())
                    {
                        colorIndex = font.榓().栿(workbook, true);
                        if (colorIndex < 8 || colorIndex > 63)
                            colorIndex = 0x7FFF;
                    }
                    writer.榓(colorIndex);

                    writer.槆(4);
                    // The modified flags start as all ones, and a cleared bit marks a property as
                    // set: 0x3 for bold and italic together, 0x4 for underline and 0x80 for
                    // strikethrough. The reader tests only 0x2 and 0x80 here.
                    uint modifiedFlags = 0xffffffff;
                    if (font.樽()) modifiedFlags &= ~0x3u;
                    if (font.檣()) modifiedFlags &= ~0x4u;
                    if (font.檒()) modifiedFlags &= ~0x80u;
                    ((sg_烡)writer).栌(modifiedFlags);

                    // The 0 or 1 values that follow mean set or not set; the reader uses the
                    // underline one and skips the others.
                    writer.榓(1);
                    writer.榓(font.檣() ? 0 : 1);
                    writer.榓(font.樽() ? 0 : 1);
                    writer.榓(1);

                    writer.槆(8);
                    writer.概(1);
                }

                if (hasBorders)
                {
                    int styleBits = 0, colorBits = 0;
                    // Packs each set border into the positions the reader decodes: style at 4n and
                    // color at 0, 7, 16 or 23.
                    査(borders, ref styleBits, 0, ref colorBits, 0, 0, borders.棩());
                    査(borders, ref styleBits, 4, ref colorBits, 7, 1, borders.椭());
                    査(borders, ref styleBits, 8, ref colorBits, 16, 2, borders.棘());
                    査(borders, ref styleBits, 12, ref colorBits, 23, 3, borders.棺());
                    writer.榵(styleBits);
                    writer.榓(colorBits);
                    writer.槆(2);
                }

                // Fill colors default to 65 for the foreground and 64 for the background, and a
                // workbook color index replaces them only when sg_疺.栮 accepts it. Gradient fills
                // instead use Solid, with the gradient's 梥() as the foreground.
                if (hasFill)
                {
                    Pattern fillPattern = fill.桐();
                    int foregroundIndex = 65;
                    int backgroundIndex = 64;

                    if (isGradient)
                    {
                        fillPattern = Pattern.Solid;
                        foregroundIndex = fill.栿().梥();
                    }
                    else
                    {
                        if (fill.棩())
                        {
                            int index = fill.桡().栿(workbook, false);
                            if (sg_疺.栮(index)) foregroundIndex = index;
                        }
                        if (fill.棺())
                        {
                            int index = fill.桲().栿(workbook, true);
                            if (sg_疺.栮(index)) backgroundIndex = index;
                        }
                    }

                    writer.榵(fill.棘() ? ((int)(fillPattern) << 10) : 0);
                    // The background occupies bits 0 to 6 and the foreground starts at bit 7. For
                    // example, foreground 10 and background 64 give 64 | 1280 = 1344.
                    writer.榵((backgroundIndex) | (foregroundIndex << 7));
                }

                // Formula 1 comes from the copy made earlier, and formula 2 comes straight from
                // tokens when non-empty.
                writer.査(formula1Bytes);

                if (tokens.栌() != 0)
                {
                    writer.栌(tokens.査(), 0, tokens.栌());
                }
                writer.梥();
            }

            /// <summary>
            /// Adds one border to the packed values when isSet, shifting in the color index exactly
            /// as 栿 returns it. For example, style 2 and color 12 at index 1 add 0x20 to styleBits
            /// and 1536 to colorBits.
            /// </summary>
            private void 査(sg_煇 borders, ref int styleBits, int styleShift, ref int colorBits, int colorShift, int index, bool isSet)
            {
                if (isSet)
                {
                    sg_然 border = borders.査(index);
                    styleBits |= ((int)border.査()) << styleShift;
                    int colorIndex = border.栌().栿(cbd.槆().coj, true);
                    colorBits |= colorIndex << colorShift;
                }
            }
        }
    }
}
