partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            /// <summary>
            /// Custom match: One or more comparisons combined with And/Or.
            /// </summary>
            internal class CustomFilter : CriteriaBase
            {
                /// <summary>
                /// Set only when two criteria are joined with And. Both constructors force false
                /// when there is no second criterion; bmc, bmg and every matcher read it.
                /// </summary>
                private bool isAnd;
                /// <summary>
                /// The first comparison. It is null only when built from a null value, and a null
                /// criterion never matches.
                /// </summary>
                private FilterCriterion firstCriterion;
                /// <summary>
                /// The second comparison, or null for a single-criterion filter.
                /// </summary>
                private FilterCriterion secondCriterion;

                /// <summary>
                /// Parses each criteria string against the worksheet. A null or empty criteria1
                /// throws ArgumentException. An empty criteria2 leaves a single criterion, so And
                /// with criteria2 "" gives a Custom filter rather than And.
                /// </summary>
                internal CustomFilter(AutoFilterColumn column, SpreadsheetGear.AutoFilterOperator filterOperator, string criteria1, string criteria2)
                    : base(column)
                {
                    var worksheet = column.owner.owner;
                    firstCriterion = CreateCriterion(worksheet, criteria1);
                    if (firstCriterion == null)
                        throw new System.ArgumentException("Criteria1 is not valid.");
                    secondCriterion = CreateCriterion(worksheet, criteria2);
                    isAnd = filterOperator == SpreadsheetGear.AutoFilterOperator.And && secondCriterion != null;
                }

                /// <summary>
                /// Builds from values that are already parsed. A null value gives a null criterion,
                /// and the same And rule applies.
                /// </summary>
                internal CustomFilter(AutoFilterColumn column, bool and, FormulaCore.CalcValue value1, CriteriaSide side1, FormulaCore.CalcValue value2, CriteriaSide side2)
                    : base(column)
                {
                    firstCriterion = CreateCriterion(value1, side1);
                    secondCriterion = CreateCriterion(value2, side2);
                    isAnd = and && secondCriterion != null;
                }

                /// <summary>
                /// Null and "" both mean no criterion.
                /// </summary>
                private static FilterCriterion CreateCriterion(Worksheet worksheet, string criteria)
                {
                    if (criteria != null && criteria.Length != 0)
                        return new FilterCriterion(worksheet, criteria);
                    return null;
                }

                private static FilterCriterion CreateCriterion(FormulaCore.CalcValue value, CriteriaSide side)
                {
                    if (value != null)
                        return new FilterCriterion(value, side);
                    return null;
                }

                /// <summary>
                /// Leaves every field unset for CopyFor and Read to fill.
                /// </summary>
                internal CustomFilter(AutoFilterColumn column) : base(column) { }

                /// <summary>
                /// Up to two plain comparisons fit the AutoFilter record written by bmg, so no
                /// AutoFilter12 record is asked for.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override bool NeedsAutoFilter12Record() { return false; }

                /// <summary>
                /// The copy shares the same FilterCriterion instances. SetEqualBlank and Read
                /// replace criteria with new instances rather than editing them, so neither changes
                /// the shared ones.
                /// </summary>
                internal override CriteriaBase CopyFor(AutoFilterColumn column)
                {
                    CustomFilter copy = new CustomFilter(column);
                    copy.isAnd = isAnd;
                    copy.firstCriterion = firstCriterion;
                    copy.secondCriterion = secondCriterion;
                    return copy;
                }

                /// <summary>
                /// Replaces the first criterion with "equals blank"; the second criterion and isAnd
                /// are left as they are.
                /// </summary>
                internal void SetEqualBlank()
                {
                    firstCriterion = new FilterCriterion();
                    firstCriterion.SetEqualBlank();
                }

                /// <summary>
                /// A single Equal criterion becomes a DateTimeGroupFilter holding just that value,
                /// with blanks not passing. Anything else returns this filter unchanged.
                /// </summary>
                internal CriteriaBase Simplify()
                {
                    // If only one criteria is set, and it is (= blank or <> blank) return a dateGroupItem
                    if (secondCriterion == null)
                    {
                        var values = firstCriterion.GetEqualValues();
                        if (values != null)
                            return new DateTimeGroupFilter(cmy, false, new System.Collections.Generic.List<FormulaCore.CalcValue> { firstCriterion.GetValue() }, (System.Collections.Generic.List<DateTimeGroupFilter.DateGroupItemWriter>)null);
                    }
                    return this;
                }

                /// <summary>
                /// Reads the and attribute, then up to two customFilter children in order. A third
                /// is corrupt, and other children are skipped without taking a slot.
                /// </summary>
                internal void Read(StyleElementReader reader)
                {
                    int Index = 0;
                    ((XmlPartReader)reader).ForEachAttribute(() =>
                    {
                        switch (reader.CurrentLocalName())
                        {
                            case "and": isAnd = ((XmlPartReader)reader).ReadBoolean(); break;
                            default: ((XmlPartReader)reader).CheckAttribute(); break;
                        }
                    });
                    ((XmlPartReader)reader).ReadChildren(() =>
                    {
                        if (reader.LocalName() == "customFilter")
                        {
                            switch (Index)
                            {
                                case 0: ReadCriterion(reader, ref firstCriterion); break;
                                case 1: ReadCriterion(reader, ref secondCriterion); break;
                                default: reader.ThrowCorrupt(); break;
                            }
                            Index++;
                        }
                        else
                            ((XmlPartReader)reader).SkipIgnorable();
                    });
                }

                private void ReadCriterion(StyleElementReader reader, ref FilterCriterion criterion)
                {
                    criterion = new FilterCriterion();
                    criterion.Read(reader);
                }

                /// <summary>
                /// Writes two flag bytes, two criterion slots, then the strings. Bit 0 marks Or
                /// between two criteria, and bit 2+i is set when WriteCriterion returns true for
                /// criterion i. Example: two criteria joined with Or, both returning true, give 1 |
                /// 4 | 8 = 13.
                /// </summary>
                internal override void bmg(BiffRecordStream writer)
                {
                    int count = secondCriterion == null ? 1 : 2;
                    int flags = (count >= 2 && !isAnd) ? 1 : 0; // filterType
                    // The flags are known only after the criteria are written, so two zero bytes
                    // are reserved at this offset and patched afterwards.
                    int position = writer.CurrentRecordLength();
                    ((BiffStreamBase)writer).WriteZeros(2);
                    var criterion = firstCriterion;
                    for (int i = 0; i < count; i++)
                    {
                        if (AutoFilterColumn.WriteCriterion(writer, criterion.GetValue(), criterion.GetCriteriaOperator(), false))
                            flags |= 4 << i;
                        criterion = secondCriterion;
                    }
                    ((BiffStreamBase)writer)[position] = (byte)(flags);
                    ((BiffStreamBase)writer)[position + 1] = (byte)(flags >> 8);
                    // With one criterion the second slot is filled with 10 zero bytes.
                    for (int i = count; i < 2; i++)
                        ((BiffStreamBase)writer).WriteZeros(10);
                    // The strings follow all the slots, in the same order as the criteria.
                    criterion = firstCriterion;
                    for (int i = 0; i < count; i++)
                    {
                        AutoFilterColumn.WriteCriterionString(writer, criterion.GetValue());
                        criterion = secondCriterion;
                    }
                }

                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.AutoFilterOperator bmc()
                {
                    if (secondCriterion != null)
                    {
                        if (!isAnd)
                            return SpreadsheetGear.AutoFilterOperator.Or;
                        return SpreadsheetGear.AutoFilterOperator.And;
                    }
                    return SpreadsheetGear.AutoFilterOperator.Custom;
                }

                /// <summary>
                /// Criteria1 as text with its operator prefix, for example "&gt;=10".
                /// </summary>
                internal override object bmd()
                {
                    if (firstCriterion != null)
                        return firstCriterion.ToCriteriaString(cmy.owner.owner.ckb);
                    return null;
                }

                internal override object ᰆ()
                {
                    if (secondCriterion != null)
                        return secondCriterion.ToCriteriaString(cmy.owner.owner.ckb);
                    return null;
                }

                /// <summary>
                /// The xor short-circuits both joins. With Or, a first match returns true at once
                /// (true ^ false), and a first miss falls through to the second criterion. With
                /// And, a first miss returns false at once (false ^ true), and a first match falls
                /// through, so the second criterion decides.
                /// </summary>
                internal override bool bme(int row, int column, double number)
                {
                    var worksheet = cmy.owner.owner;
                    bool first = firstCriterion != null && firstCriterion.Matches(worksheet, row, column, number);
                    if (first ^ isAnd)
                        return first;
                    return secondCriterion != null && secondCriterion.Matches(worksheet, row, column, number);
                }

                internal override bool ᵰ(int row, int column, EscapedNameBuffer text)
                {
                    var worksheet = cmy.owner.owner;
                    bool first = firstCriterion != null && firstCriterion.Matches(worksheet, row, column, text);
                    if (first ^ isAnd)
                        return first;
                    return secondCriterion != null && secondCriterion.Matches(worksheet, row, column, text);
                }

                internal override bool ḥ(int row, int column, bool logical)
                {
                    var worksheet = cmy.owner.owner;
                    bool first = firstCriterion != null && firstCriterion.Matches(worksheet, row, column, logical);
                    if (first ^ isAnd)
                        return first;
                    return secondCriterion != null && secondCriterion.Matches(worksheet, row, column, logical);
                }

                internal override bool Ớ(int row, int column, SpreadsheetGear.ValueError error)
                {
                    var worksheet = cmy.owner.owner;
                    bool first = firstCriterion != null && firstCriterion.Matches(worksheet, row, column, error);
                    if (first ^ isAnd)
                        return first;
                    return secondCriterion != null && secondCriterion.Matches(worksheet, row, column, error);
                }

                internal override bool bmj(int row, int column)
                {
                    // Blank cells use the same join, each criterion tested through MatchesBlank.
                    bool first = firstCriterion != null && firstCriterion.MatchesBlank();
                    if (first ^ isAnd)
                        return first;
                    return secondCriterion != null && secondCriterion.MatchesBlank();
                }

                internal override void bmh(XmlPartWriter writer)
                {
                    // A lone "equals blank" is written as a filters element with blank set. That
                    // is the element DateTimeGroupFilter.ReadFilters reads, where it lets blanks
                    // through.
                    if (secondCriterion == null && firstCriterion.IsEqualBlank())
                    {
                        writer.WriteStartElement("filters");
                        writer.WriteBoolAttribute("blank", true);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteStartElement("customFilters");
                        writer.WriteTrueAttribute("and", isAnd);
                        firstCriterion.WriteXml(writer);
                        if (secondCriterion != null)
                            secondCriterion.WriteXml(writer);
                        writer.WriteEndElement();
                    }
                }
            }
        }
    }
}
