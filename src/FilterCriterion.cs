partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            /// <summary>
            /// One comparison of a cell against a value: an operator and a parsed value. It is
            /// matched separately for each cell value type, written to XML and turned back into
            /// criteria text.
            /// </summary>
            internal class FilterCriterion
            {
                private CriteriaSide criterionOperator;
                /// <summary>
                /// The value compared with. Text criteria keep their characters in dnp, and numeric
                /// ones are compared through dno.
                /// </summary>
                private FormulaCore.CalcValue valueSet;

                internal FilterCriterion() { }

                internal FilterCriterion(FormulaCore.CalcValue value, CriteriaSide side)
                {
                    criterionOperator = side;
                    valueSet = value;
                }

                /// <summary>
                /// ReadComparison takes the operator from the cursor, then ReadValue reads the
                /// value, told whether the operator is Equal. The text passes through the workbook
                /// set's shared formulaBuffer, so it is consumed before anything else writes that
                /// buffer. A null criteria is read as "".
                /// </summary>
                internal FilterCriterion(Worksheet worksheet, string criteria)
                {
                    if (criteria == null) criteria = "";
                    var workbookSet = worksheet.ckb;
                    workbookSet.formulaBuffer.SetText(criteria);
                    TextCursor cursor = new TextCursor(workbookSet.GetLocale(), workbookSet.formulaBuffer);
                    criterionOperator = CriteriaBase.ReadComparison(ref cursor);
                    valueSet = CriteriaBase.ReadValue(worksheet.ckb, ref cursor, criterionOperator == CriteriaSide.Equal, false, worksheet);
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal FormulaCore.CalcValue GetValue() { return valueSet; }

                /// <summary>
                /// CriteriaSide.NotEqual, and any value outside the five listed, map to
                /// CriteriaOperator.NotEqual.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal CriteriaOperator GetCriteriaOperator()
                {
                    switch (criterionOperator)
                    {
                        case CriteriaSide.Equal: return CriteriaOperator.Equal;
                        case CriteriaSide.GreaterThanOrEqual: return CriteriaOperator.GreaterThanOrEqual;
                        case CriteriaSide.GreaterThan: return CriteriaOperator.GreaterThan;
                        case CriteriaSide.LessThanOrEqual: return CriteriaOperator.LessThanOrEqual;
                        case CriteriaSide.LessThan: return CriteriaOperator.LessThan;
                        default: return CriteriaOperator.NotEqual;
                    }
                }

                /// <summary>
                /// Makes the criterion "equals blank": an Equal operator with a text value.
                /// IsEqualBlank and MatchesBlank test such a value through dnp.IsEmpty().
                /// </summary>
                internal void SetEqualBlank()
                {
                    criterionOperator = CriteriaSide.Equal;
                    valueSet = new FormulaCore.FormulaResult();
                    valueSet.MarkText();
                    valueSet.dnp = EscapedNameBuffer.SharedScratch;
                }

                /// <summary>
                /// The operator starts as Equal because WriteXml leaves the attribute out for
                /// Equal. The val attribute is parsed with whichever operator is known when it is
                /// reached, so a val placed before operator is parsed as for Equal.
                /// </summary>
                internal void Read(StyleElementReader reader)
                {
                    criterionOperator = CriteriaSide.Equal;
                    reader.ForEachAttribute(() =>
                    {
                        switch (reader.CurrentLocalName())
                        {
                            case "operator": criterionOperator = ParseOperator(reader, ((XmlPartReader)reader).GetValue()); break;
                            case "val": reader.LoadParser(true); valueSet = CriteriaBase.ReadValue(reader.GetPackage().WorkbookSet, ref reader.valueParser, criterionOperator == CriteriaSide.Equal, false, null); break;
                            default: ((XmlPartReader)reader).CheckAttribute(); break;
                        }
                    });
                    if (valueSet.IsTextValue())
                    {
                        // A single space is how WriteXml stores an empty value for Equal and
                        // NotEqual, so it becomes empty again here. For other operators the space
                        // is kept as a value.
                        if (valueSet.dnp.CharCount() == 1 && valueSet.dnp.GetChar(0) == ' ')
                        {
                            if (criterionOperator == CriteriaSide.Equal || criterionOperator == CriteriaSide.NotEqual)
                                valueSet.dnp.Clear(); // space represents blank
                        }
                    }
                    ((XmlPartReader)reader).ReadEmptyContent();
                }

                /// <summary>
                /// Only an Equal criterion yields a list, holding its one value; Simplify relies on
                /// this to turn a lone Equal criterion into a value list.
                /// </summary>
                internal object[] GetEqualValues()
                {
                    if (criterionOperator == CriteriaSide.Equal)
                        return new object[] { valueSet.ToObject() };
                    return null;
                }

                /// <summary>
                /// Maps a comparison, cell value against criterion value, to a pass or fail. For
                /// example -1 passes LessThan, LessThanOrEqual and NotEqual, and fails the other
                /// three.
                /// </summary>
                internal bool MatchesComparison(int comparison)
                {
                    switch (criterionOperator)
                    {
                        case CriteriaSide.Equal: return comparison == 0;
                        case CriteriaSide.GreaterThanOrEqual: return comparison >= 0;
                        case CriteriaSide.GreaterThan: return comparison > 0;
                        case CriteriaSide.LessThanOrEqual: return comparison <= 0;
                        case CriteriaSide.LessThan: return comparison < 0;
                        default: return comparison != 0;
                    }
                }

                /// <summary>
                /// An empty-text criterion passes blanks only for Equal. Any other criterion passes
                /// blanks only for NotEqual, so "&lt;&gt;5" lets blanks through and "&gt;5" does
                /// not.
                /// </summary>
                internal bool MatchesBlank()
                {
                    if (valueSet.IsTextValue() && valueSet.dnp.IsEmpty())
                        return criterionOperator == CriteriaSide.Equal;
                    return criterionOperator == CriteriaSide.NotEqual;
                }

                /// <summary>
                /// For Equal without wildcards, the passed text is replaced by the cell's display
                /// text, so the comparison sees the cell as shown. Blank and wildcard criteria are
                /// recognised from the criterion's own text first.
                /// </summary>
                internal bool Matches(Worksheet worksheet, int row, int column, EscapedNameBuffer text)
                {
                    var workbookSet = worksheet.GetWorkbookSet();

                    WorkbookCulture comparer = workbookSet.GetLocale();
                    bool hasWildcards = false;
                    bool isBlankCriterion = false;
                    if (valueSet.IsTextValue())
                    {
                        if (valueSet.dnp.IsEmpty())
                            isBlankCriterion = true;
                        else
                            hasWildcards = comparer.HasWildcard(ref valueSet.dnp);
                    }

                    if (criterionOperator == CriteriaSide.Equal && !hasWildcards)
                        worksheet.TryGetDisplayText(row, column, out text);
                    // Leading and trailing spaces are trimmed into formulaBuffer, and trailing
                    // spaces are only counted when some character is not a leading space. "  ab "
                    // has 2 leading and 1 trailing and becomes "ab"; "   " has 3 leading and 0
                    // trailing and becomes empty rather than a negative length.
                    int leading = text.CountLeadingSpaces();
                    int trailing = leading < text.CharCount() ? text.CountTrailingSpaces() : 0;
                    if (leading + trailing != 0)
                    {
                        workbookSet.formulaBuffer.SetText(ref text, leading, text.CharCount() - (trailing + leading));
                        text = workbookSet.formulaBuffer;
                    }
                    bool isBlank = text.IsEmpty();
                    // An empty criterion only tests blankness: Equal passes blank cells, NotEqual
                    // passes the rest, and other operators pass nothing.
                    if (isBlankCriterion)
                        return criterionOperator == (isBlank ? CriteriaSide.Equal : CriteriaSide.NotEqual);
                    if (criterionOperator == CriteriaSide.Equal && !(hasWildcards || isBlank))
                        return comparer.EqualsIgnoreCase(ref valueSet.dnp, ref text);
                    // A non-text criterion against text passes only for NotEqual.
                    if (!valueSet.IsTextValue())
                        return criterionOperator == CriteriaSide.NotEqual;

                    // A wildcard match maps to 0 and a miss to 1, so Equal passes matches and
                    // NotEqual passes misses.
                    if (hasWildcards)
                        return MatchesComparison(comparer.MatchesCriterion(ref valueSet.dnp, ref text, default(WorkbookCulture.ArgFlags)) ? 0 : 1);

                    // Otherwise the texts are ordered case-insensitively, with the cell's text on
                    // the left.
                    return MatchesComparison(comparer.CompareIgnoreCase(ref text, ref valueSet.dnp));
                }

                /// <summary>
                /// Equal compares display text, so the number as formatted in the cell must equal
                /// the criterion text. Other operators compare numbers with MathUtil.CompareApprox,
                /// and a non-number criterion passes only for NotEqual.
                /// </summary>
                internal bool Matches(Worksheet worksheet, int row, int column, double number)
                {
                    if (criterionOperator == CriteriaSide.Equal)
                        return MatchesDisplayText(worksheet, row, column);
                    if (!valueSet.IsNumberValue())
                        return criterionOperator == CriteriaSide.NotEqual;
                    return MatchesComparison(global::MathUtil.CompareApprox(number, valueSet.dno));
                }

                /// <summary>
                /// The same scheme for logical values, ordered by Utilities.Compare.
                /// </summary>
                internal bool Matches(Worksheet worksheet, int row, int column, bool logical)
                {
                    if (criterionOperator == CriteriaSide.Equal)
                        return MatchesDisplayText(worksheet, row, column);
                    if (!valueSet.IsBool())
                        return criterionOperator == CriteriaSide.NotEqual;
                    return MatchesComparison(Utilities.Compare(logical, valueSet.GetBool()));
                }

                /// <summary>
                /// The same scheme for errors, ordered by the difference of the two error codes; a
                /// cell error whose code is below the criterion's passes LessThan.
                /// </summary>
                internal bool Matches(Worksheet worksheet, int row, int column, SpreadsheetGear.ValueError error)
                {
                    if (criterionOperator == CriteriaSide.Equal)
                        return MatchesDisplayText(worksheet, row, column);
                    if (!valueSet.IsError())
                        return criterionOperator == CriteriaSide.NotEqual;
                    return MatchesComparison((int)error - (int)valueSet.GetErrorCode());
                }

                /// <summary>
                /// Trims trailing spaces first by shrinking the buffer, then leading ones, then
                /// compares the result case-insensitively with the criterion's text.
                /// </summary>
                private bool MatchesDisplayText(Worksheet worksheet, int row, int column)
                {
                    worksheet.TryGetDisplayText(row, column, out var text);
                    int trailing = text.CountTrailingSpaces();
                    if (trailing != 0)
                        text.Resize(text.CharCount() - trailing);
                    int leading = text.CountLeadingSpaces();
                    if (leading != 0)
                        text.SetText(ref text, leading, text.CharCount() - leading);

                    return worksheet.cjn().EqualsIgnoreCase(ref valueSet.dnp, ref text);
                }

                /// <summary>
                /// The emptiness test MatchesBlank uses, limited to Equal; CustomFilter.bmh writes
                /// such a lone criterion as a blank filters element.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal bool IsEqualBlank()
                {
                    return criterionOperator == CriteriaSide.Equal && valueSet.dnp.IsEmpty();
                }

                /// <summary>
                /// The value is formatted with the writer's settings into the shared formulaBuffer,
                /// which is cleared first. An empty result for Equal or NotEqual is written as one
                /// space, which Read turns back into empty.
                /// </summary>
                internal void WriteXml(XmlPartWriter writer)
                {
                    writer.WriteStartElement("customFilter");
                    if (criterionOperator != CriteriaSide.Equal)
                        writer.WriteAttribute("operator", FormatOperator(criterionOperator));
                    var workbookSet = writer.GetPackageWriter().WorkbookSet;
                    workbookSet.formulaBuffer.Clear();
                    valueSet.FormatTo(writer.GetSettings(), ref workbookSet.formulaBuffer, false);
                    if (workbookSet.formulaBuffer.CharCount() == 0)
                    {
                        if (criterionOperator == CriteriaSide.Equal || criterionOperator == CriteriaSide.NotEqual)
                            workbookSet.formulaBuffer.삾(' ');
                    }
                    writer.WriteTextAttribute("val", ref workbookSet.formulaBuffer);
                    writer.WriteEndElement();
                }

                /// <summary>
                /// The value's text is written to formulaBuffer and the operator prefix is inserted
                /// in front of it; for example NotEqual with text abc gives "&lt;&gt;abc".
                /// </summary>
                internal string ToCriteriaString(꼖 workbookSet)
                {
                    string prefix;
                    switch (criterionOperator)
                    {
                        case CriteriaSide.Equal: prefix = "="; break;
                        case CriteriaSide.GreaterThanOrEqual: prefix = ">="; break;
                        case CriteriaSide.GreaterThan: prefix = ">"; break;
                        case CriteriaSide.LessThanOrEqual: prefix = "<="; break;
                        case CriteriaSide.LessThan: prefix = "<"; break;
                        default: prefix = "<>"; break;
                    }
                    valueSet.ToText(ref workbookSet.calcEngine.GetFrame().state, ref workbookSet.formulaBuffer);
                    workbookSet.formulaBuffer.Insert(0, prefix);
                    return workbookSet.formulaBuffer.ToString();
                }

                /// <summary>
                /// Maps the six XML operator names; any other name is reported as corrupt through
                /// ThrowCorrupt.
                /// </summary>
                internal static CriteriaSide ParseOperator(StyleElementReader reader, string name)
                {
                    switch (name)
                    {
                        case "equal": return CriteriaSide.Equal;
                        case "lessThan": return CriteriaSide.LessThan;
                        case "lessThanOrEqual": return CriteriaSide.LessThanOrEqual;
                        case "notEqual": return CriteriaSide.NotEqual;
                        case "greaterThanOrEqual": return CriteriaSide.GreaterThanOrEqual;
                        case "greaterThan": return CriteriaSide.GreaterThan;
                        default:
                            reader.ThrowCorrupt();
                            return CriteriaSide.Equal;
                    }
                }

                /// <summary>
                /// The inverse of ParseOperator. GreaterThan, and any value not listed, give
                /// "greaterThan".
                /// </summary>
                internal static string FormatOperator(CriteriaSide side)
                {
                    switch (side)
                    {
                        case CriteriaSide.Equal: return "equal";
                        case CriteriaSide.LessThan: return "lessThan";
                        case CriteriaSide.LessThanOrEqual: return "lessThanOrEqual";
                        case CriteriaSide.NotEqual: return "notEqual";
                        case CriteriaSide.GreaterThanOrEqual: return "greaterThanOrEqual";
                        default: return "greaterThan";
                    }
                }
            }
        }
    }
}
