partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            /// <summary>
            /// The criteria of one filter column (custom, dynamic, colour, icon or date group
            /// criteria). The column reads its Criteria1, Criteria2 and Operator from them, copies
            /// and clears them, writes them to the binary and XML formats, and asks them for each
            /// cell of the column whether its row stays visible.
            /// </summary>
            internal abstract class CriteriaBase
            {
                /// <summary>The filter column that holds the criteria.</summary>
                internal AutoFilterColumn cmy;

                internal CriteriaBase(AutoFilterColumn column)
                {
                    cmy = column;
                }

                /// <summary>A copy of these criteria for the given column.</summary>
                internal abstract CriteriaBase CopyFor(AutoFilterColumn column);

                /// <summary>Called after the criteria are copied or read, to complete them.</summary>
                internal virtual void cmz() { }

                /// <summary>Called when the column drops the criteria.</summary>
                internal virtual void bda() { }

                /// <summary>Called before the criteria are applied to the rows of the column.</summary>
                internal virtual void bmf() { }

                /// <summary>The operator reported by IFilter.Operator.</summary>
                internal abstract SpreadsheetGear.AutoFilterOperator bmc();

                /// <summary>Criteria1 of the filter.</summary>
                internal abstract object bmd();

                /// <summary>Criteria2 of the filter; criteria with a single value have none.</summary>
                internal virtual object ᰆ() { return null; }

                /// <summary>True when the binary format needs an AutoFilter12 record after the AutoFilter record.</summary>
                internal abstract bool NeedsAutoFilter12Record();

                /// <summary>True when the binary format can hold the criteria.</summary>
                internal virtual bool bdc() { return true; }

                /// <summary>The kind of area operation that applying the criteria runs as.</summary>
                internal virtual RuleComparer.AreaOperation ᾏ() { return RuleComparer.AreaOperation.뽔; }

                /// <summary>
                /// Writes the criteria into the AutoFilter record: the flags and two criteria, which
                /// ReadAutoFilterRecord reads back; only custom, top 10 and value-list criteria put any
                /// there, the others leave them empty (their AutoFilter12 record carries them).
                /// </summary>
                internal virtual void bmg(BiffRecordStream writer) { ((BiffStreamBase)writer).WriteZeros(22); }

                /// <summary>Writes the criteria part of the AutoFilter12 record.</summary>
                internal virtual void bmi(BiffRecordStream writer) { }

                /// <summary>
                /// The head of the AutoFilter12 record's criteria part, as ReadAutoFilter12 reads it:
                /// the filter type, the dynamic filter's code, the criteria and date group counts, then
                /// 8, 0, -1 and 16 zeros.
                /// </summary>
                internal static void WriteExtendedHead(BiffRecordStream writer, int type, int code, int criteriaCount, int dateGroupCount)
                {
                    writer.WriteInt32(type);
                    writer.WriteInt32(code);
                    writer.WriteInt32(criteriaCount);
                    writer.WriteInt32(dateGroupCount);
                    writer.WriteInt16(8);
                    writer.WriteInt32(0);
                    ((BiffStreamBase)writer).WriteUInt32(uint.MaxValue);
                    ((BiffStreamBase)writer).WriteZeros(16);
                }

                /// <summary>
                /// Ends the record and begins the continue record of one more criterion or date group
                /// of the AutoFilter12 record: its type (2175), flags 1 and the filter range.
                /// </summary>
                internal void BeginExtendedContinue(BiffRecordStream writer)
                {
                    writer.EndRecord();
                    writer.BeginRecord(BiffRecordStream.RecordType.ContinueFrt12);
                    ((BiffStreamBase)writer).WriteUInt16(2175);
                    ((BiffStreamBase)writer).WriteUInt16(1);
                    ((BiffStreamBase)writer).WriteUInt16(cmy.owner.filterRange.MinRow);
                    ((BiffStreamBase)writer).WriteUInt16(cmy.owner.filterRange.MaxRow);
                    ((BiffStreamBase)writer).WriteUInt16(cmy.owner.filterRange.MinColumn);
                    ((BiffStreamBase)writer).WriteUInt16(cmy.owner.filterRange.MaxColumn);
                }

                /// <summary>Writes the criteria inside the filterColumn element.</summary>
                internal abstract void bmh(XmlPartWriter writer);

                /// <summary>Whether the row of a number cell stays visible.</summary>
                internal abstract bool bme(int row, int column, double number);

                /// <summary>Whether the row of a text cell stays visible; criteria over numbers only (date, average) keep none.</summary>
                internal virtual bool ᵰ(int row, int column, EscapedNameBuffer text) { return false; }

                /// <summary>Whether the row of a logical cell stays visible; criteria over numbers only keep none.</summary>
                internal virtual bool ḥ(int row, int column, bool logical) { return false; }

                /// <summary>Whether the row of an error cell stays visible; criteria over numbers only keep none.</summary>
                internal virtual bool Ớ(int row, int column, SpreadsheetGear.ValueError error) { return false; }

                /// <summary>Whether the row of an empty cell stays visible; criteria over numbers only keep none.</summary>
                internal virtual bool bmj(int row, int column) { return false; }

                /// <summary>
                /// Reads the comparison that starts a criteria text ("&lt;", "&lt;=", "&lt;&gt;",
                /// "&gt;", "&gt;=" or "="); a text without one compares for equality.
                /// </summary>
                internal static CriteriaSide ReadComparison(ref TextCursor cursor)
                {
                    if (cursor.Skip('<'))
                    {
                        if (cursor.Skip('='))
                            return CriteriaSide.LessThanOrEqual;
                        if (cursor.Skip('>'))
                            return CriteriaSide.NotEqual;
                        return CriteriaSide.LessThan;
                    }
                    if (cursor.Skip('>'))
                    {
                        if (cursor.Skip('='))
                            return CriteriaSide.GreaterThanOrEqual;
                        return CriteriaSide.GreaterThan;
                    }
                    cursor.Skip('=');
                    return CriteriaSide.Equal;
                }

                /// <summary>
                /// Reads the value of a criteria text, from the cursor to its end. The text is always
                /// kept (equality and value lists compare it with the displayed text); only a value
                /// that is compared by order (not equal, not a list entry) also becomes a number, date,
                /// logical or error. The worksheet, null when reading a file, gives the date system.
                /// An empty list entry gives null.
                /// </summary>
                internal static FormulaCore.CalcValue ReadValue(꼖 workbookSet, ref TextCursor cursor, bool equal, bool listEntry, Worksheet worksheet)
                {
                    FormulaCore.FormulaResult value = new FormulaCore.FormulaResult();
                    value.MarkText();
                    cursor.CopyTo(ref value.dnp);
                    if (listEntry && value.dnp.IsEmpty())
                        return null;
                    if (!equal && !listEntry)
                        value.Parse(cursor.Locale, worksheet != null && worksheet.ckd.Date1904, FormulaCore.CalcValue.ConvertFlags.AllowAny);
                    return value;
                }
            }
        }
    }
}
