/*
 * Implements the per-column criteria of an autofilter: a reader for date and time grouping
 * attributes, custom filters of one or two comparisons joined by And or Or, and colour filters
 * that match a cell's resolved fill or font colour. FilterCriterion holds one operator and one
 * value. CustomFilters combines up to two of them, short-circuiting on the first, and moves them
 * to and from XML elements, a binary record and display strings such as ">5". InteriorImpl keeps
 * its colour as an interned entry in the workbook's dxf table, and re-applies the filter rows when
 * UpdateFill moves it to a different entry. Parsing, trimming, writing and criteria formatting all
 * reuse the workbook's shared TextBuffer as scratch space, so its contents last only until the
 * next such call.
 */
using System;

internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝> {
    internal partial class AutoFilterImpl : SpreadsheetGear.IAutoFilter {
        internal partial class ColumnFilter : SpreadsheetGear.IFilter {
            internal partial class DateGroupingFilter: ColumnFilterBase {
                /// <summary>
                /// Granularity read from a dateTimeGrouping attribute by DateFilterReader. The six
                /// units are numbered upward from Year as 0, and None is kept apart from them with
                /// its own explicit value.
                /// </summary>
                internal enum DateTimeGrouping {
                    Year,
                    Month,
                    Day,
                    Hour,
                    Minute,
                    Second,
                    None = 0xff
                }
                /// <summary>
                /// Collects the date and time parts of one element's attributes into its public
                /// fields. reader must be set before ReadAttribute is called, and ReadAttribute is
                /// meant to be the per-attribute callback. Fields that are never read keep zero, so
                /// Grouping defaults to Year, the enum member whose value is zero.
                /// </summary>
                private sealed class DateFilterReader {
                    public sg_턶 reader;
                    public int Year;
                    public int Month;
                    public int Day;
                    public int Hour;
                    public int Minute;
                    public int Second;
                    public DateTimeGrouping Grouping;
                    public DateFilterReader() {
                    }
                    /// <summary>
                    /// Called once per attribute, and the name picks the field. ReadInt is given
                    /// calendar and clock bounds: months 1 to 12, days 1 to 31, hours 0 to 23,
                    /// minutes and seconds 0 to 59. Any unrecognised attribute name is skipped
                    /// rather than rejected.
                    /// </summary>
                    internal void ReadAttribute() {
                        switch (reader.AttributeName()) {
                            case "year":
                                Year = reader.ReadInt(1, 9999);
                                break;
                            case "month":
                                Month = reader.ReadInt(1, 12);
                                break;
                            case "day":
                                Day = reader.ReadInt(1, 31);
                                break;
                            case "hour":
                                Hour = reader.ReadInt(0, 23);
                                break;
                            case "minute":
                                Minute = reader.ReadInt(0, 59);
                                break;
                            case "second":
                                Second = reader.ReadInt(0, 59);
                                break;
                            // An unknown grouping value goes to ThrowInvalid, unlike an unknown
                            // attribute name. This reader never assigns None.
                            case "dateTimeGrouping":
                                switch (reader.AttributeValue()) {
                                    case "year":
                                        Grouping = DateTimeGrouping.Year;
                                        break;
                                    case "month":
                                        Grouping = DateTimeGrouping.Month;
                                        break;
                                    case "day":
                                        Grouping = DateTimeGrouping.Day;
                                        break;
                                    case "hour":
                                        Grouping = DateTimeGrouping.Hour;
                                        break;
                                    case "minute":
                                        Grouping = DateTimeGrouping.Minute;
                                        break;
                                    case "second":
                                        Grouping = DateTimeGrouping.Second;
                                        break;
                                    default:
                                        reader.ThrowInvalid();
                                        break;
                                }
                                break;
                            default:
                                reader.SkipAttribute();
                                break;
                        }
                    }
                }
            }
            /// <summary>
            /// One comparison of a cell against a parsed value. ParseOperator maps XML names to
            /// FilterComparison: First is lessThan, Second is equal, Third is lessThanOrEqual,
            /// Fourth is greaterThan, Fifth is notEqual and Sixth is greaterThanOrEqual. Empty text
            /// as the value means blank: with Second it selects empty cells, and with Fifth it
            /// selects non-empty ones.
            /// </summary>
            internal class FilterCriterion {
                /// <summary>
                /// The value compared against, which can be text, number, boolean or error. Empty
                /// text stands for a blank criterion.
                /// </summary>
                private sg_啌.NumberResult Source;
                private sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison Operator2;
                internal FilterCriterion() {
                }
                /// <summary>
                /// Used when the value and operator are already known, so nothing is parsed.
                /// </summary>
                internal FilterCriterion(sg_啌.NumberResult A_0, sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_1) {
                    Operator2 = A_1;
                    Source = A_0;
                }
                /// <summary>
                /// Parses a criteria string such as "&gt;=10" or "=a*". ParseOperator consumes the
                /// leading operator from the parser, and ParseValue then reads the rest, told
                /// whether the operator was Second. Both work on the workbook's TextBuffer, which
                /// this constructor overwrites.
                /// </summary>
                internal FilterCriterion(sg_呝 A_0, string A_1) {
                    // A null string is parsed as an empty one.
                    if (A_1 == null)
                        A_1 = "";
                    sg_뎗 book = A_0.Book;
                    book.TextBuffer.Assign(A_1);
                    NumberParser parser;
                    parser = new NumberParser(book.GetTextMatcher(), book.TextBuffer);
                    Operator2 = sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterBase.ParseOperator(ref parser);
                    Source = sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterBase.ParseValue(A_0.Book, ref parser, Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second, false, A_0);
                }
                internal sg_啌.NumberResult GetValue() {
                    return Source;
                }
                /// <summary>
                /// Translates the comparison into the CustomOperator value that
                /// CustomFilters.WriteBinary passes to WriteCriterion.
                /// </summary>
                internal sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator GetCustomOperator() {
                    switch(Operator2) {
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.Equal;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThan;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fourth: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.Greater;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Third: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.LessThanOrEqual;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.First: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.LessThan;
                        default: return sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThanOrEqual;
                    }
                }
                /// <summary>
                /// Reads one customFilter element. The operator starts as Second because Write
                /// leaves out the operator attribute for it. ParseValue is told whether the
                /// operator read so far is Second, so if val comes before operator in the element,
                /// the value is parsed as it would be for Second.
                /// </summary>
                internal void Load(sg_턶 A_0) {
                    Operator2 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second;
                    A_0.ReadAttributes((sg_ャ) delegate {
                        switch (A_0.AttributeName()) {
                            case "operator":
                                Operator2 = ParseOperator(A_0, A_0.AttributeValue());
                                break;
                            case "val":
                                A_0.LoadValue(true);
                                // ParseValue reads from the parser of the same AttributeReader on
                                // which LoadValue was just called. No sheet is passed on this
                                // path.
                                Source = sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterBase.ParseValue(A_0.GetDocument().GetBook(), ref ((AttributeReader)A_0).parser, Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second, false, null);
                                break;
                            default:
                                A_0.SkipAttribute();
                                break;
                        }
                    });

                    // Reverses the blank encoding used by Write: a value of exactly one space
                    // under equal or notEqual becomes empty text, which the matching code treats
                    // as blank. Two spaces, or one space under another operator, stay as written.
                    if (Source.IsText() && Source.TextValue.Length() == 1 && Source.TextValue.CharAt(0) == ' ' && (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second || Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth))
                        Source.TextValue.Clear();

                    A_0.EndElement();
                }
                /// <summary>
                /// Turns a three-way compare result into a match; the sign is the cell value
                /// relative to the criterion. For example, Fourth matches a result of 3 but not 0,
                /// and the default branch, Fifth, matches any non-zero result.
                /// </summary>
                internal bool Evaluate(int A_0) {
                    switch (Operator2) {
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second: return A_0 == 0;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth: return A_0 >= 0;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fourth: return A_0 > 0;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Third: return A_0 <= 0;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.First: return A_0 < 0;
                        default: return A_0 != 0;
                    }
                }
                /// <summary>
                /// Decides a blank cell without reading it. An empty-text criterion matches only
                /// under Second. Any other value matches a blank only under Fifth, so a blank fails
                /// every ordered comparison against a real value.
                /// </summary>
                internal bool MatchesBlank() {
                    if (Source.IsText() && Source.TextValue.IsEmpty())
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second;
                    else
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                }
                /// <summary>
                /// Match for a text cell. flag records that the criterion text holds wildcards, and
                /// flag2 records that it is blank. Leading and trailing spaces are stripped from
                /// the cell text before any comparison.
                /// </summary>
                internal bool Matches(sg_呝 A_0, int A_1, int A_2, sg_ꝴ A_3) {
                    sg_뎗 book = A_0.GetWorkbook();
                    sg_饳 matcher = book.GetTextMatcher();
                    bool flag = false;
                    bool flag2 = false;
                    if (Source.IsText()) {
                        if (Source.TextValue.IsEmpty()) // Blanks? equal := string.Empty
                            flag2 = true;
                        else
                            flag = matcher.HasWildcards(ref Source.TextValue);
                    }
                    // Only plain equality without wildcards replaces A_3 with the text from
                    // GetCellText for the cell. Wildcard and ordered comparisons keep the text the
                    // caller passed.
                    if (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second && !flag)
                        A_0.GetCellText(A_1, A_2, out A_3);
                    int num = A_3.CountLeadingSpaces();
                    // If the text is all spaces, the leading count already covers it, so the
                    // trailing count is forced to zero and no space is counted twice. For example,
                    // "  ab " gives 2 and 1 and keeps the 2-character substring "ab", while "   "
                    // gives 3 and 0 and leaves empty text.
                    int num2 = (num >= A_3.Length() ? 0 : A_3.CountTrailingSpaces());
                    if (num + num2 != 0) {
                        // The trimmed copy is written into the shared TextBuffer and A_3 is
                        // pointed at it, so the buffer must not be reused until the comparisons
                        // below finish.
                        book.TextBuffer.AssignSubstring(ref A_3, num, A_3.Length() - (num2 + num));
                        A_3 = book.TextBuffer;
                    }
                    bool flag3 = A_3.IsEmpty();
                    // Blank criterion: Second matches empty cells, Fifth matches non-empty ones,
                    // and every other operator fails.
                    if (flag2)
                        return Operator2 == (flag3 ? sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second : sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth);
                    // A non-empty cell under plain equality is compared with the text matcher's
                    // equality test.
                    if (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second && !(flag || flag3))
                        return matcher.TextEquals(ref Source.TextValue, ref A_3);
                    else if (!Source.IsText())
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                    else if (flag)
                        return Evaluate(matcher.MatchesPattern(ref Source.TextValue, ref A_3, sg_饳.TextMatcher.None) ? 0 : 1);
                    else
                        return Evaluate(matcher.Compare(ref A_3, ref Source.TextValue));
                }
                /// <summary>
                /// Match for a number cell. Equality is decided on the text from GetCellText, not
                /// on the number itself. Ordered operators need a number criterion; any other
                /// criterion passes only under Fifth.
                /// </summary>
                internal bool Matches(sg_呝 A_0, int A_1, int A_2, double A_3) {
                    if (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second)
                        return MatchesText(A_0, A_1, A_2);
                    else if (!Source.IsNumber())
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                    else
                        return Evaluate(MathFunctions.Compare(ref A_3, ref Source.NumberValue));
                }
                /// <summary>
                /// Match for a boolean cell, with the same shape as the number one; the ordering
                /// comes from sg_隦.Compare.
                /// </summary>
                internal bool Matches(sg_呝 A_0, int A_1, int A_2, bool A_3) {
                    if (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second)
                        return MatchesText(A_0, A_1, A_2);
                    else if (!Source.IsBoolean())
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                    else
                        return Evaluate(sg_隦.Compare(A_3, Source.GetBoolean()));
                }
                /// <summary>
                /// Match for an error cell. The difference between the two ValueError codes is the
                /// compare result, so the ordering follows the enum's numeric order.
                /// </summary>
                internal bool Matches(sg_呝 A_0, int A_1, int A_2, SpreadsheetGear.ValueError A_3) {
                    if (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second)
                        return MatchesText(A_0, A_1, A_2);
                    else if (!Source.IsError())
                        return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                    else
                        return Evaluate((int)A_3 - (int)Source.GetError());
                }
                /// <summary>
                /// Equality helper for non-text cells. It trims the text from GetCellText at both
                /// ends and compares it with the criterion text. Trailing spaces go first, by
                /// shortening the length; leading spaces go next, by copying the substring onto
                /// itself.
                /// </summary>
                private bool MatchesText(sg_呝 A_0, int A_1, int A_2) {
                    sg_ꝴ text;
                    A_0.GetCellText(A_1, A_2, out text);
                    int num = text.CountTrailingSpaces();
                    if (num != 0)
                        text.SetLength(text.Length() - num);
                    int num2 = text.CountLeadingSpaces();
                    if (num2 != 0)
                        text.AssignSubstring(ref text, num2, text.Length() - num2);
                    return A_0.GetTextMatcher().TextEquals(ref Source.TextValue, ref text);
                }
                /// <summary>
                /// True for an equality test against empty text. This is the one case CustomFilters
                /// writes as a blank item instead of a customFilter element.
                /// </summary>
                internal bool IsBlankEquality() {
                    return Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second && Source.TextValue.IsEmpty();
                }
                /// <summary>
                /// Writes one customFilter element. The operator attribute is left out for Second,
                /// which Load assumes when the attribute is absent.
                /// </summary>
                internal void Write(sg_툥 A_0) {
                    A_0.StartElement("customFilter");
                    if (Operator2 != sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second)
                        A_0.WriteAttribute("operator", OperatorName(Operator2));
                    sg_뎗 a = A_0.GetDocument().GetBook();
                    // The buffer is cleared because AppendTo adds to it.
                    a.TextBuffer.Clear();
                    Source.AppendTo(A_0.GetFormatOptions(), ref a.TextBuffer, false);
                    // An empty value under equal or notEqual is written as a single space so the
                    // blank criterion survives; Load turns it back into empty text.
                    if (a.TextBuffer.Length() == 0 && (Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second || Operator2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth))
                        a.TextBuffer.Append(' ');
                    A_0.WriteAttribute("val", ref a.TextBuffer);
                    A_0.EndElement();
                }
                /// <summary>
                /// Builds the string that GetValue1 and GetValue2 report. The value is formatted
                /// into TextBuffer with the workbook culture, and the operator symbol is inserted
                /// in front. For example, Sixth with a value that formats as "10" gives "&gt;=10".
                /// </summary>
                internal string ToCriteriaString(sg_뎗 A_0) {
                    string text;
                    switch (Operator2) {
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second:
                            text = "=";
                            break;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth:
                            text = ">=";
                            break;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fourth:
                            text = ">";
                            break;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Third:
                            text = "<=";
                            break;
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.First:
                            text = "<";
                            break;
                        default:
                            text = "<>";
                            break;
                    }
                    Source.FormatTo(ref A_0.Environment.GetCulture().FormatInfo, ref A_0.TextBuffer);
                    A_0.TextBuffer.Insert(0, text);
                    return A_0.TextBuffer.ToString();
                }
                /// <summary>
                /// Maps an XML operator name to FilterComparison. An unknown name calls
                /// ThrowInvalid; the Second returned after that line is reached only if the call
                /// returns.
                /// </summary>
                internal static sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison ParseOperator(sg_턶 A_0, string A_1) {
                    switch (A_1) {
                        case "equal": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second;
                        case "lessThan": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.First;
                        case "lessThanOrEqual": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Third;
                        case "notEqual": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
                        case "greaterThanOrEqual": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth;
                        case "greaterThan": return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fourth;
                    }
                    A_0.ThrowInvalid();
                    return sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second;
                }
                /// <summary>
                /// Inverse of ParseOperator, used when writing. Fourth, and any value not listed,
                /// falls through to "greaterThan".
                /// </summary>
                internal static string OperatorName(sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_0) {
                    switch (A_0) {
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Second: return "equal";
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.First: return "lessThan";
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Third: return "lessThanOrEqual";
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth: return "notEqual";
                        case sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth: return "greaterThanOrEqual";
                    }
                    return "greaterThan";
                }
            }
            /// <summary>
            /// Filter of one or two FilterCriterion objects joined by And or Or. When it is built
            /// from criteria strings, first is never null. second may be null, and then the filter
            /// reports itself as Custom.
            /// </summary>
            internal class CustomFilters: ColumnFilterBase {
                /// <summary>
                /// Set from the and attribute or a constructor argument. The string constructor
                /// sets it only when a second criterion exists.
                /// </summary>
                private bool IsAnd;
                private sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion first;
                private sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion second;
                /// <summary>
                /// Builds from user criteria strings. A null or empty Criteria1 raises
                /// ArgumentException. An empty Criteria2 leaves second null, and And is then not
                /// kept.
                /// </summary>
                internal CustomFilters(sg_呝.AutoFilterImpl.ColumnFilter A_0, SpreadsheetGear.AutoFilterOperator A_1, string A_2, string A_3) : base(A_0) {
                    sg_呝 sheet = A_0.owner.sheet;
                    first = CreateCriterion(sheet, A_2);
                    if (first == null)
                        throw new System.ArgumentException("Criteria1 is not valid.");
                    second = CreateCriterion(sheet, A_3);
                    IsAnd = (A_1 == SpreadsheetGear.AutoFilterOperator.And && second != null);
                }
                /// <summary>
                /// Builds from values and operators that are already parsed. A null value leaves
                /// that criterion null and raises no error.
                /// </summary>
                internal CustomFilters(sg_呝.AutoFilterImpl.ColumnFilter A_0, bool A_1, sg_啌.NumberResult A_2, sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_3, sg_啌.NumberResult A_4, sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_5) : base(A_0) {
                    IsAnd = A_1;
                    first = CreateCriterion(A_2, A_3);
                    second = CreateCriterion(A_4, A_5);
                }
                private static sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion CreateCriterion(sg_呝 A_0, string A_1) {
                    if (A_1 == null || A_1.Length == 0)
                        return null;
                    else
                        return new sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion(A_0, A_1);
                }
                private static sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion CreateCriterion(sg_啌.NumberResult A_0, sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_1) {
                    if (A_0 == null)
                        return null;
                    else
                        return new sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion(A_0, A_1);
                }
                internal CustomFilters(sg_呝.AutoFilterImpl.ColumnFilter A_0) : base(A_0) {
                }
                internal override bool IsDynamic() {
                    return false;
                }
                /// <summary>
                /// Returns this same instance, so the source column and the new column share one
                /// object and its criteria.
                /// </summary>
                internal override ColumnFilterBase CloneFor(sg_呝.AutoFilterImpl.ColumnFilter A_0) {
                    return this;
                }
                /// <summary>
                /// Reads the and attribute, then the customFilter children in order. The first
                /// child fills first, the second fills second, and a third goes to ThrowInvalid.
                /// Other child elements are skipped.
                /// </summary>
                internal void Load(sg_턶 A_0) {
                    A_0.ReadAttributes((sg_ャ) delegate {
                        switch (A_0.AttributeName()) {
                            case "and":
                                IsAnd = A_0.ReadBool();
                                break;
                            default:
                                A_0.SkipAttribute();
                                break;
                        }
                    });
                    // Counts the customFilter children seen so far; the child callback captures
                    // it.
                    int num = 0;
                    A_0.ReadChildren(delegate (){
                        switch (A_0.ElementName()) {
                            case "customFilter":
                                switch (num) {
                                    case 0:
                                        LoadCriterion(A_0, ref first);
                                        break;
                                    case 1:
                                        LoadCriterion(A_0, ref second);
                                        break;
                                    default:
                                        A_0.ThrowInvalid();
                                        break;
                                }
                                num++;
                                break;
                            default:
                                A_0.SkipElement();
                                break;
                        }
                    });
                }
                /// <summary>
                /// Replaces whatever the slot held with a new criterion loaded from the current
                /// element.
                /// </summary>
                private void LoadCriterion(sg_턶 A_0, ref sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion A_1) {
                    A_1 = new sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion();
                    A_1.Load(A_0);
                }
                /// <summary>
                /// Writes the binary record: a two-byte flags word, the criterion slots, then the
                /// criterion texts. The flags start as two zero bytes and are patched once
                /// WriteCriterion has returned for each criterion.
                /// </summary>
                internal override void WriteBinary(sg_姷 A_0) {
                    int num = (second == null ? 1 : 2);
                    // Bit 0 marks two criteria joined by Or. Bits 2 and 3 are set for the first
                    // and second criterion when WriteCriterion returns true. For example, two
                    // criteria joined by Or with both calls true give 1 | 4 | 8 = 13, patched as
                    // bytes 13 and 0.
                    int num2 = ((num >= 2 && !IsAnd) ? 1 : 0);
                    int num3 = A_0.Position();
                    A_0.WriteZeros(2);
                    sg_呝.AutoFilterImpl.ColumnFilter.FilterCriterion criterion = first;
                    for (int i = 0; i < num; i++) {
                        if (sg_呝.AutoFilterImpl.ColumnFilter.WriteCriterion(A_0, criterion.GetValue(), criterion.GetCustomOperator(), false))
                            num2 |= 4 << i;
                        criterion = second;
                    }
                    ((sg_夈)A_0).PatchByte(num3, (byte)num2);
                    ((sg_夈)A_0).PatchByte(num3 + 1, (byte)(num2 >> 8));
                    // With only one criterion, the unused second slot is filled with 10 zero
                    // bytes.
                    for (int j = num; j < 2; j++)
                        A_0.WriteZeros(10);
                    // WriteCriterionText is called for each criterion present, in the same order
                    // as the slots.
                    criterion = first;
                    for (int num5 = 0; num5 < num; num5++) {
                        sg_呝.AutoFilterImpl.ColumnFilter.WriteCriterionText(A_0, criterion.GetValue());
                        criterion = second;
                    }
                }
                /// <summary>
                /// One criterion reports Custom; two report And or Or according to IsAnd.
                /// </summary>
                internal override SpreadsheetGear.AutoFilterOperator GetOperator() {
                    if (second != null)
                        return (IsAnd ? SpreadsheetGear.AutoFilterOperator.And : SpreadsheetGear.AutoFilterOperator.Or);
                    return SpreadsheetGear.AutoFilterOperator.Custom;
                }
                /// <summary>
                /// The criteria string of the first criterion, such as "&lt;5", or null when there
                /// is none.
                /// </summary>
                internal override object GetValue1() {
                    if (first != null)
                        return first.ToCriteriaString(parent.owner.sheet.Book);
                    return null;
                }
                internal override object GetValue2() {
                    if (second != null)
                        return second.ToCriteriaString(parent.owner.sheet.Book);
                    return null;
                }
                /// <summary>
                /// Short-circuit combination. A first result that differs from IsAnd already
                /// decides the answer: false under And, true under Or. Otherwise second decides,
                /// and a missing second gives false. For example, Or with a false first result
                /// falls through to second.
                /// </summary>
                internal override bool MatchesNumber(int A_0, int A_1, double A_2) {
                    sg_呝 sheet = parent.owner.sheet;
                    bool flag = first != null && first.Matches(sheet, A_0, A_1, A_2);
                    if (flag != IsAnd)
                        return flag;
                    return second != null && second.Matches(sheet, A_0, A_1, A_2);
                }
                /// <summary>
                /// Text cells use the same combination, with the text overload of Matches.
                /// </summary>
                internal override bool MatchesRange(int A_0, int A_1, sg_ꝴ A_2) {
                    sg_呝 sheet = parent.owner.sheet;
                    bool flag = first != null && first.Matches(sheet, A_0, A_1, A_2);
                    if (flag != IsAnd)
                        return flag;
                    return second != null && second.Matches(sheet, A_0, A_1, A_2);
                }
                /// <summary>
                /// Boolean cells use the same combination.
                /// </summary>
                internal override bool MatchesBoolean(int A_0, int A_1, bool A_2) {
                    sg_呝 sheet = parent.owner.sheet;
                    bool flag = first != null && first.Matches(sheet, A_0, A_1, A_2);
                    if (flag != IsAnd)
                        return flag;
                    return second != null && second.Matches(sheet, A_0, A_1, A_2);
                }
                /// <summary>
                /// Error cells use the same combination.
                /// </summary>
                internal override bool MatchesError(int A_0, int A_1, SpreadsheetGear.ValueError A_2) {
                    sg_呝 sheet = parent.owner.sheet;
                    bool flag = first != null && first.Matches(sheet, A_0, A_1, A_2);
                    if (flag != IsAnd)
                        return flag;
                    return second != null && second.Matches(sheet, A_0, A_1, A_2);
                }
                /// <summary>
                /// Blank cells use each criterion's MatchesBlank, which does not read the cell,
                /// combined the same way.
                /// </summary>
                internal override bool MatchesBlank(int A_0, int A_1) {
                    bool flag = first != null && first.MatchesBlank();
                    if (flag != IsAnd)
                        return flag;
                    return second != null && second.MatchesBlank();
                }
                /// <summary>
                /// A single equality-to-blank criterion is written as a filters element with blank
                /// set to true. Anything else is written as customFilters with the optional and
                /// attribute and one or two customFilter children.
                /// </summary>
                internal override void WriteCustomXml(sg_툥 A_0) {
                    if (second == null && first.IsBlankEquality()) {
                        A_0.StartElement("filters");
                        A_0.WriteBoolean("blank", true);
                        A_0.EndElement();
                        return;
                    }
                    A_0.StartElement("customFilters");
                    A_0.WriteOptionalBoolean("and", IsAnd);
                    first.Write(A_0);
                    if (second != null)
                        second.Write(A_0);
                    A_0.EndElement();
                }
            }
            internal partial class InteriorImpl: ColumnFilterBase, sg_蓩, SpreadsheetGear.IInterior {
                /// <summary>
                /// Interned entry of the workbook's dxf table that holds the colour to match.
                /// MatchesColor reads its pattern, foreground, background and gradient.
                /// </summary>
                private sg_灟 Format;
                /// <summary>
                /// UsesFontColor splits this into font and fill filters. Within each kind, it also
                /// chooses between an explicit colour and the automatic or no-fill case.
                /// </summary>
                private SpreadsheetGear.AutoFilterOperator filterOperator;
                /// <summary>
                /// Builds a filter from a single colour; Initialize lays out the fill.
                /// </summary>
                internal InteriorImpl(sg_呝.AutoFilterImpl.ColumnFilter A_0, SpreadsheetGear.AutoFilterOperator A_1, SpreadsheetGear.Color A_2) : base(A_0) {
                    Initialize(A_1, A_2);
                }
                /// <summary>
                /// Builds from an interior-like source. A FontColor filter takes only its colour.
                /// Any other filter copies the source fill into a new dxf entry, pattern by
                /// pattern.
                /// </summary>
                internal InteriorImpl(sg_呝.AutoFilterImpl.ColumnFilter A_0, SpreadsheetGear.AutoFilterOperator A_1, sg_꾚 A_2) : base(A_0) {
                    if (A_1 == SpreadsheetGear.AutoFilterOperator.FontColor)
                        Initialize(A_1, A_2.GetColor());
                    else {
                        filterOperator = A_1;
                        sg_灟.ze table = A_0.owner.sheet.Owner.GetDxfTable();
                        sg_灟 entry = table.CreateEntry();
                        entry.InitFill();
                        sg_猬 fill = entry.EditFill();
                        fill.SetDefined(sg_猬.aae.All);
                        fill.InitPattern(A_2.GetPattern());
                        switch (A_2.GetPattern()) {
                            case SpreadsheetGear.Pattern.None:
                                ApplyNoFill(fill);
                                break;
                            // A solid fill keeps the colour in the foreground over a white
                            // background, the same layout Initialize uses. MatchesColor compares
                            // that foreground with the cell's resolved background.
                            case SpreadsheetGear.Pattern.Solid:
                                fill.SetBackgroundColor(sg_涒.FromRgb(255, 255, 255));
                                fill.SetForegroundColor(sg_涒.FromColor(A_2.GetColor()));
                                break;
                            default:
                                // Gradients copy the gradient data. Any other pattern keeps the
                                // source colour as background and its pattern colour as
                                // foreground.
                                switch (A_2.GetPattern()) {
                                    case SpreadsheetGear.Pattern.LinearGradient:
                                    case SpreadsheetGear.Pattern.RectangularGradient:
                                        fill.GetGradient().CopyFrom(A_2.GetGradient());
                                        break;
                                    default:
                                        fill.SetBackgroundColor(sg_涒.FromColor(A_2.GetColor()));
                                        fill.SetForegroundColor(sg_涒.FromColor(A_2.GetPatternColor()));
                                        break;
                                }
                                break;
                        }
                        // The interned entry becomes Format. No AddRef is taken here.
                        Format = table.Intern(entry);
                    }
                }
                /// <summary>
                /// Builds the fill for a colour filter. CellColor and FontColor store the same
                /// solid fill, with the colour as foreground. AutomaticFontColor stores a solid
                /// fill of automatic colours, and NoFill stores pattern None with automatic
                /// colours. Any other operator interns the fill as InitFill and SetDefined left it.
                /// </summary>
                private void Initialize(SpreadsheetGear.AutoFilterOperator A_0, SpreadsheetGear.Color A_1) {
                    filterOperator = A_0;
                    sg_灟.ze table = parent.owner.sheet.Owner.GetDxfTable();
                    sg_灟 entry = table.CreateEntry();
                    entry.InitFill();
                    sg_猬 fill = entry.EditFill();
                    fill.SetDefined(sg_猬.aae.All);
                    switch (filterOperator) {
                        case SpreadsheetGear.AutoFilterOperator.CellColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetBackgroundColor(sg_涒.FromRgb(255, 255, 255));
                            fill.SetForegroundColor(sg_涒.FromColor(A_1));
                            break;
                        case SpreadsheetGear.AutoFilterOperator.FontColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetBackgroundColor(sg_涒.FromRgb(255, 255, 255));
                            fill.SetForegroundColor(sg_涒.FromColor(A_1));
                            break;
                        case SpreadsheetGear.AutoFilterOperator.AutomaticFontColor:
                            fill.SetPattern(SpreadsheetGear.Pattern.Solid);
                            fill.SetBackgroundColor(sg_涒.Automatic);
                            fill.SetForegroundColor(sg_涒.FontAutomatic);
                            break;
                        case SpreadsheetGear.AutoFilterOperator.NoFill:
                            fill.SetPattern(SpreadsheetGear.Pattern.None);
                            fill.SetBackgroundColor(sg_涒.Automatic);
                            fill.SetForegroundColor(sg_涒.FillAutomatic);
                            break;
                    }
                    Format = table.Intern(entry);
                }
                internal InteriorImpl(sg_呝.AutoFilterImpl.ColumnFilter A_0) : base(A_0) {
                }
                /// <summary>
                /// Font-colour filters report Bit5 and fill filters report Default.
                /// </summary>
                internal override sg_呝.CellFlags.CellFlag GetPatternKind() {
                    SpreadsheetGear.AutoFilterOperator a = GetOperator();
                    if (a == SpreadsheetGear.AutoFilterOperator.AutomaticFontColor || a == SpreadsheetGear.AutoFilterOperator.FontColor)
                        return sg_呝.CellFlags.CellFlag.Bit5;
                    return sg_呝.CellFlags.CellFlag.Default;
                }
                internal override void AddStyleRef() {
                    Format.AddRef();
                }
                /// <summary>
                /// Unlike CustomFilters, this makes a new instance for the target column. It copies
                /// the operator, and takes a copy of the dxf entry interned in the target column's
                /// own workbook table.
                /// </summary>
                internal override ColumnFilterBase CloneFor(sg_呝.AutoFilterImpl.ColumnFilter A_0) {
                    sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl clone = new sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl(A_0);
                    clone.filterOperator = filterOperator;
                    sg_灟.ze table = A_0.owner.sheet.Owner.GetDxfTable();
                    sg_灟 entry = table.Copy(Format);
                    clone.Format = table.Intern(entry);
                    return clone;
                }
                internal override void ClearStyleRef() {
                    Format.Release();
                }
                /// <summary>
                /// Reads a dxf entry from the binary stream, and A_1 selects a font-colour filter.
                /// For a font filter, a solid fill with an automatic foreground means
                /// AutomaticFontColor, and anything else means FontColor. For a fill filter, a
                /// missing fill, pattern None or a background of none means NoFill, and anything
                /// else means CellColor.
                /// </summary>
                internal void LoadBinary(sg_姷 A_0, bool A_1) {
                    sg_灟.ze table = A_0.GetWorkbook().GetDxfTable();
                    sg_灟 entry = table.CreateEntry();
                    entry.ReadFrom(A_0);
                    Format = table.Intern(entry);
                    sg_猬 fill = Format.GetFill();
                    if (A_1) {
                        bool num = fill != null && fill.GetPattern() == SpreadsheetGear.Pattern.Solid && fill.GetForegroundColor().IsAutomatic();
                        filterOperator = (!num) ? SpreadsheetGear.AutoFilterOperator.FontColor : SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
                    } else {
                        bool num2 = fill == null || fill.GetPattern() == SpreadsheetGear.Pattern.None || fill.GetBackgroundColor().IsNone();
                        filterOperator = (!num2) ? SpreadsheetGear.AutoFilterOperator.CellColor : SpreadsheetGear.AutoFilterOperator.NoFill;
                    }
                }
                /// <summary>
                /// Reads a colorFilter element through DxfFilterReader, which sets Format and may
                /// change the operator from its CellColor starting value. If Format is still null
                /// after the attributes, the element is rejected.
                /// </summary>
                internal void Load(sg_턶 A_0) {
                    sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl.DxfFilterReader reader = new sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl.DxfFilterReader();
                    reader.Reader = A_0;
                    reader.Filter = this;
                    filterOperator = SpreadsheetGear.AutoFilterOperator.CellColor;
                    reader.Reader.ReadAttributes(new sg_ャ(reader.ReadAttribute));
                    if (Format == null)
                        reader.Reader.ThrowInvalid();
                    sg_猬 fill = Format.EditFill();
                    // A font filter whose foreground GetKind returns 0 becomes AutomaticFontColor.
                    // A fill filter with pattern None becomes NoFill.
                    if (filterOperator == SpreadsheetGear.AutoFilterOperator.FontColor) {
                        if (fill.GetForegroundColor().GetKind() == 0)
                            filterOperator = SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
                    }
                    else {
                        if (fill.GetPattern() == SpreadsheetGear.Pattern.None)
                            filterOperator = SpreadsheetGear.AutoFilterOperator.NoFill;
                    }
                    reader.Reader.EndElement();
                }
                internal override SpreadsheetGear.AutoFilterOperator GetOperator() {
                    return filterOperator;
                }
                private bool UsesFontColor() {
                    return filterOperator == SpreadsheetGear.AutoFilterOperator.FontColor || filterOperator == SpreadsheetGear.AutoFilterOperator.AutomaticFontColor;
                }
                private SpreadsheetGear.Color GetFilterColor() {
                    return (GetFill().GetForegroundColor().ToColor(GetWorkbook(), UsesFontColor()));
                }
                /// <summary>
                /// Font filters report the colour itself. Fill filters return this object, which
                /// also implements IInterior.
                /// </summary>
                internal override object GetValue1() {
                    if (UsesFontColor())
                        return GetFilterColor();
                    return this;
                }
                /// <summary>
                /// Every cell type, blank included, is decided by colour alone; the cell value is
                /// ignored.
                /// </summary>
                internal override bool MatchesBlank(int row, int col) {
                    return MatchesColor(row, col);
                }
                internal override bool MatchesRange(int row, int col, sg_ꝴ range) {
                    return MatchesColor(row, col);
                }
                internal override bool MatchesNumber(int row, int col, double num) {
                    return MatchesColor(row, col);
                }
                internal override bool MatchesBoolean(int row, int col, bool b) {
                    return MatchesColor(row, col);
                }
                internal override bool MatchesError(int row, int col, SpreadsheetGear.ValueError err) {
                    return MatchesColor(row, col);
                }
                /// <summary>
                /// Reads the cell's stored format and lets the sheet resolve the effective font or
                /// interior through ResolveFont or ResolveInterior. The result is then compared
                /// with the filter's fill, using ARGB values for colours.
                /// </summary>
                private bool MatchesColor(int A_0, int A_1) {
                    sg_呝 sheet = parent.owner.sheet;
                    sg_卮 book = sheet.Owner;
                    sg_땵 cellFormat = sheet.GetCellFormat(A_0, A_1);
                    if (UsesFontColor()) {
                        FontFlags fontFlags = FontFlags.None;
                        SpreadsheetGear.UnderlineStyle underline = SpreadsheetGear.UnderlineStyle.None;
                        sg_涒 fontColor = cellFormat.GetFont().GetColor();
                        SpreadsheetGear.Color color = fontColor.ToColor(book, true);
                        bool option1 = false;
                        bool option2 = false;
                        sheet.ResolveFont(A_0, A_1, ref fontFlags, ref underline, ref color, ref option1, ref option2);
                        // FontColor compares ARGB values. AutomaticFontColor matches only a cell
                        // whose font colour is not explicit and resolves to WindowText.
                        if (filterOperator == SpreadsheetGear.AutoFilterOperator.FontColor) {
                            sg_涒 filterColor = GetFill().GetForegroundColor();
                            return filterColor.ToArgb(book, true) == color.ToArgb();
                        }
                        return !fontColor.IsExplicit() && color == SpreadsheetGear.SystemColors.WindowText;
                    }
                    sg_猬 cellFill = cellFormat.GetFill();
                    SpreadsheetGear.Pattern pattern = cellFill.GetPattern();
                    sg_涒 backValue = cellFill.GetBackgroundColor();
                    SpreadsheetGear.Color backColor = backValue.ToColor(book, false);
                    sg_涒 foreValue = cellFill.GetForegroundColor();
                    SpreadsheetGear.Color foreColor = foreValue.ToColor(book, true);
                    sg_猬.GradientData gradient = cellFill.GetGradient();
                    bool resolved = false;
                    sheet.ResolveInterior(A_0, A_1, ref pattern, ref backColor, ref foreColor, ref gradient, ref resolved);
                    sg_猬 filterFill = GetFill();
                    // A resolved pattern that differs from the filter's pattern never matches.
                    if (pattern == filterFill.GetPattern()) {
                        // For CellColor, a solid fill compares the filter's foreground with the
                        // cell's resolved background, and gradients compare gradient data. Other
                        // patterns need both background and foreground to match.
                        if (filterOperator == SpreadsheetGear.AutoFilterOperator.CellColor) {
                            switch (pattern) {
                                default:
                                    sg_涒 filterBack = filterFill.GetBackgroundColor();
                                    if (filterBack.ToArgb(book, false) == backColor.ToArgb()) {
                                        sg_涒 filterFore = filterFill.GetForegroundColor();
                                        return filterFore.ToArgb(book, true) == foreColor.ToArgb();
                                    }
                                    return false;
                                case SpreadsheetGear.Pattern.Solid:
                                    sg_涒 solidColor = filterFill.GetForegroundColor();
                                    return solidColor.ToArgb(book, false) == backColor.ToArgb();
                                case SpreadsheetGear.Pattern.LinearGradient:
                                case SpreadsheetGear.Pattern.RectangularGradient:
                                    return filterFill.GetGradient().IsSameAs(gradient);
                            }
                        }
                        // Any fill operator other than CellColor matches only when both patterns
                        // are None.
                        return pattern == SpreadsheetGear.Pattern.None;
                    }
                    return false;
                }
                /// <summary>
                /// Writes the extended binary record. The first Int16 is 2 for font filters and 1
                /// for fill filters, the fixed fields follow in this order, and the dxf entry
                /// itself comes last.
                /// </summary>
                internal override void WriteExtendedBinary(sg_姷 A_0) {
                    int num = (UsesFontColor() ? 2 : 1);
                    A_0.WriteInt16(num);
                    A_0.WriteInt16(0);
                    A_0.WriteInt16(0);
                    A_0.WriteInt16(0);
                    A_0.WriteByte(8);
                    A_0.WriteInt16(0);
                    ((sg_夈)A_0).WriteUInt32(uint.MaxValue);
                    A_0.WriteZeros(16);
                    Format.WriteTo(A_0);
                }
                /// <summary>
                /// dxfId is Format's index in the table. cellColor is true for CellColor and NoFill
                /// and false for the font filters.
                /// </summary>
                internal override void WriteCustomXml(sg_툥 A_0) {
                    A_0.StartElement("colorFilter");
                    A_0.WriteAttribute("dxfId", Format.Index());
                    A_0.WriteAttribute("cellColor", filterOperator == SpreadsheetGear.AutoFilterOperator.CellColor || filterOperator == SpreadsheetGear.AutoFilterOperator.NoFill);
                    A_0.EndElement();
                }
                private sg_猬 GetFill() {
                    return Format.GetFill();
                }
                private sg_卮 GetWorkbook() {
                    return Format.GetWorkbook();
                }
                private void CheckWritable() {
                    GetWorkbook().EnsureEditable();
                }
                /// <summary>
                /// Copy-on-write edit of Format: the entry is copied, the copy's fill is edited,
                /// and the copy is interned. The compare is by reference. Only when a different
                /// entry comes back does the reference move from the old entry to the new one, and
                /// only then are the filter rows re-applied and the filter state reset.
                /// </summary>
                private void UpdateFill(Action<sg_猬> A_0) {
                    CheckWritable();
                    sg_灟.ze table = GetWorkbook().GetDxfTable();
                    sg_灟 current = Format;
                    sg_灟 copy = table.Copy(current);
                    A_0(copy.GetFill());
                    sg_灟 interned = table.Intern(copy);
                    if ((object)interned != (object)current) {
                        current.Release();
                        interned.AddRef();
                        Format = interned;
                        parent.owner.ApplyFilterRows();
                        parent.owner.ResetFilterState();
                    }
                }
                /// <summary>
                /// Returns one of the fill's two colours; A_0 true asks for the foreground. Pattern
                /// None returns Empty. For Solid the request is inverted, so A_0 false returns the
                /// foreground, where Initialize keeps a solid fill's colour.
                /// </summary>
                private sg_涒 GetColorValue(bool A_0) {
                    CheckWritable();
                    sg_猬 fill = GetFill();
                    switch (fill.GetPattern()) {
                        case SpreadsheetGear.Pattern.None:
                            return sg_涒.Empty;
                        case SpreadsheetGear.Pattern.Solid:
                            A_0 = !A_0;
                            break;
                    }
                    if (!A_0)
                        return fill.GetBackgroundColor();
                    return fill.GetForegroundColor();
                }
            }
        }
    }
}
