partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            internal partial class DateTimeGroupFilter : CriteriaBase
            {
                /// <summary>Whether blank cells pass (the blank attribute of filters).</summary>
                internal bool cnc;

                /// <summary>The listed values, or null.</summary>
                private System.Collections.Generic.List<FormulaCore.CalcValue> values;

                /// <summary>The date groups, or null.</summary>
                private System.Collections.Generic.List<DateGroupItemWriter> dates;

                /// <summary>
                /// Leaves both lists null and blanks off; ReadFilters fills them.
                /// </summary>
                internal DateTimeGroupFilter(AutoFilterColumn column) : base(column)
                {
                }

                /// <summary>
                /// The lists are stored as given, not copied, so the caller's lists become this
                /// filter's.
                /// </summary>
                internal DateTimeGroupFilter(AutoFilterColumn column, bool hasBlanks, System.Collections.Generic.List<FormulaCore.CalcValue> values, System.Collections.Generic.List<DateGroupItemWriter> dates) : base(column)
                {
                    cnc = hasBlanks;
                    this.values = values;
                    this.dates = dates;
                }

                /// <summary>Reads a filters element: its attributes, then its filter and dateGroupItem children.</summary>
                internal CriteriaBase ReadFilters(StyleElementReader node)
                {
                    // FiltersReader carries the reader and this filter into the callbacks, and the
                    // attributes are read before the children. The method returns this filter so
                    // it can be placed in a criteria slot directly.
                    FiltersReader reader = new FiltersReader();
                    reader.Reader = node;
                    reader.Group2 = this;
                    node.ForEachAttribute(new SimpleCallback(reader.OnAttribute));
                    node.ReadChildren(new SimpleCallback(reader.OnElement));
                    return this;
                }

                /// <summary>Reads one filter element; a val that parses is added to the values.</summary>
                internal void ReadFilter(StyleElementReader reader)
                {
                    // ValueLoader parses the val attribute; a filter element without val leaves
                    // Value null and adds nothing.
                    ValueLoader loader = new ValueLoader();
                    loader.Reader = reader;
                    loader.Filter = this;
                    reader.ForEachAttribute(new SimpleCallback(loader.OnAttribute));
                    ((XmlPartReader)reader).ReadEmptyContent();
                    if (loader.Value != null)
                    {
                        // The list is created on first use, so null means no values were listed.
                        if (values == null)
                            values = new System.Collections.Generic.List<FormulaCore.CalcValue>();
                        values.Add(loader.Value);
                    }
                }

                /// <summary>Reads one dateGroupItem element into the date groups.</summary>
                internal void ReadDateGroupItem(StyleElementReader reader)
                {
                    // An attribute missing from the element leaves that part 0. A missing
                    // dateTimeGrouping leaves Year, the enum's zero value.
                    DateGroupItemReader item = new DateGroupItemReader();
                    item.Reader = reader;
                    reader.ForEachAttribute(new SimpleCallback(item.OnAttribute));
                    ((XmlPartReader)reader).ReadEmptyContent();
                    if (dates == null)
                        dates = new System.Collections.Generic.List<DateGroupItemWriter>();
                    dates.Add(new DateGroupItemWriter(item.Grouping, item.Year, item.Month, item.Day, item.Hour, item.Minute, item.Second));
                }

                /// <summary>The number of criteria entries: the values and the blank entry.</summary>
                private int Count()
                {
                    // Example: three values with blanks on give 4. Date groups are not counted
                    // here.
                    return (values != null ? values.Count : 0) + (cnc ? 1 : 0);
                }

                internal override CriteriaBase CopyFor(AutoFilterColumn column)
                {
                    // Both lists are shared with the copy, not copied. ReadFilter and
                    // ReadDateGroupItem add to them in place, so reading into one filter after
                    // copying shows in the other.
                    return new DateTimeGroupFilter(column, cnc, values, dates);
                }

                /// <summary>
                /// Every value-list filter reports the Values operator, whether or not it has
                /// blanks or date groups.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override SpreadsheetGear.AutoFilterOperator bmc()
                {
                    return SpreadsheetGear.AutoFilterOperator.Values;
                }

                /// <summary>
                /// With one or two entries, a blank entry is given as "=" ahead of any value, the
                /// other entry being Criteria2. Three or more entries give an array. Zero gives null.
                /// </summary>
                internal override object bmd()
                {
                    // Examples: blanks on with value a give Criteria1 "=" and Criteria2 "=a".
                    // Values a and b without blanks give "=a" and "=b". Values a and b with blanks
                    // give the array "=a", "=b", "=".
                    int count = Count();
                    if (count == 0)
                        return null;
                    if (count < 3)
                    {
                        if (cnc)
                            return "=";
                        return ToCriteria(values[0]);
                    }
                    object[] result = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        result[i] = values != null && i < values.Count ? ToCriteria(values[i]) : "=";
                    }
                    return result;
                }

                /// <summary>With two entries, Criteria2 is the value the blank entry did not take.</summary>
                internal override object ᰆ()
                {
                    // With one entry, or with three or more, there is no Criteria2.
                    if (Count() == 2)
                        return ToCriteria(values[cnc ? 0 : 1]);
                    return null;
                }

                /// <summary>"=value", the value in the workbook set's locale.</summary>
                private string ToCriteria(FormulaCore.CalcValue value)
                {
                    // Criteria strings use the workbook set's locale, while bmh writes values with
                    // WorkbookCulture.Invariant, so the two texts of one number can differ.
                    EscapedNameBuffer text = new EscapedNameBuffer(0);
                    value.FormatTo(cmy.owner.owner.ckb.GetLocale(), ref text, false);
                    return "=" + text.ToString();
                }

                /// <summary>The binary AutoFilter record holds two values at most and no date groups.</summary>
                [System.Runtime.CompilerServices.SpecialName]
                internal override bool NeedsAutoFilter12Record()
                {
                    // Example: two values with blanks on make 3 entries and need the AutoFilter12
                    // record; a single date group needs it as well.
                    return Count() > 2 || dates != null && dates.Count != 0;
                }

                /// <summary>
                /// The AutoFilter record's part, as ReadAutoFilter reads a value list back: up to two
                /// entries (the values, then the blank entry as an empty text) as equal criteria joined
                /// with Or, then their strings; more entries or date groups leave both criteria empty.
                /// </summary>
                internal override void bmg(BiffRecordStream writer)
                {
                    // When the AutoFilter12 record is needed, this part writes no criteria: count
                    // 0 leaves the flags 0 and both slots as 10 zero bytes each.
                    int count = NeedsAutoFilter12Record() ? 0 : Count();
                    // Bit 0 joins two entries with Or, and bit 2+i is set when WriteCriterion
                    // returns true for entry i. Example: one value plus the blank entry, both
                    // true, give 1 | 4 | 8 = 13.
                    int flags = count == 2 ? 1 : 0;
                    // Two zero flag bytes are reserved. Only the low one is patched once the
                    // criteria are written; the high byte stays zero.
                    int position = writer.CurrentRecordLength();
                    ((BiffStreamBase)writer).WriteZeros(2);
                    for (int i = 0; i < count; i++)
                    {
                        if (AutoFilterColumn.WriteCriterion(writer, Entry(i), CriteriaOperator.Equal, false))
                            flags |= 4 << i;
                    }
                    ((BiffStreamBase)writer)[position] = (byte)flags;
                    for (int i = count; i < 2; i++)
                        ((BiffStreamBase)writer).WriteZeros(10);
                    for (int i = 0; i < count; i++)
                        AutoFilterColumn.WriteCriterionString(writer, Entry(i));
                }

                /// <summary>
                /// The AutoFilter12 record's part where the AutoFilter record cannot hold the list (횩),
                /// as ReadAutoFilter12 reads a value list back: the counts of entries and date groups,
                /// then each entry (as bmg gives them) and each date group in a continue record of its own.
                /// </summary>
                internal override void bmi(BiffRecordStream writer)
                {
                    // Example: 3 entries and 2 date groups write five continue records. Indexes 0
                    // to 2 hold the entries, and indexes 3 and 4 hold dates[0] and dates[1].
                    int count = Count();
                    int dateCount = dates != null ? dates.Count : 0;
                    WriteExtendedHead(writer, 0, 0, count, dateCount);
                    for (int i = 0; i < count + dateCount; i++)
                    {
                        BeginExtendedContinue(writer);
                        if (i < count)
                        {
                            // Unlike bmg, this passes true as WriteCriterion's last argument, and
                            // each entry's string follows it in the same continue record.
                            AutoFilterColumn.WriteCriterion(writer, Entry(i), CriteriaOperator.Equal, true);
                            AutoFilterColumn.WriteCriterionString(writer, Entry(i));
                        }
                        else
                            dates[i - count].WriteBiff(writer);
                    }
                }

                /// <summary>The value at index, or past the values the blank entry as an empty text.</summary>
                private FormulaCore.CalcValue Entry(int index)
                {
                    // Example: with values a and b and blanks on, index 2 is the blank entry.
                    if (values != null && index < values.Count)
                        return values[index];
                    FormulaCore.CalcValue blank = new FormulaCore.CalcValue(false);
                    blank.SetEmptyText();
                    return blank;
                }

                internal override void bmh(XmlPartWriter writer)
                {
                    // The blank attribute goes through WriteTrueAttribute. Values follow as filter
                    // elements, then date groups; FiltersReader.OnElement accepts them in any mix.
                    writer.WriteStartElement("filters");
                    writer.WriteTrueAttribute("blank", cnc);
                    if (values != null)
                    {
                        for (int i = 0; i < values.Count; i++)
                        {
                            EscapedNameBuffer text = new EscapedNameBuffer(0);
                            // Invariant formatting keeps the stored val independent of the
                            // workbook set's locale; ValueLoader reads it back through ReadValue.
                            values[i].FormatTo(WorkbookCulture.Invariant, ref text, false);
                            writer.WriteStartElement("filter");
                            writer.WriteAttribute("val", text.ToString());
                            writer.WriteEndElement();
                        }
                    }
                    if (dates != null)
                    {
                        for (int i = 0; i < dates.Count; i++)
                        {
                            dates[i].WriteXml(writer);
                        }
                    }
                    writer.WriteEndElement();
                }

                /// <summary>
                /// A number passes when its displayed text is one of the values, or when it is a
                /// date of the workbook's date system that falls in a date group.
                /// </summary>
                internal override bool bme(int row, int column, double number)
                {
                    // The value list is tried first, so a number whose display text is listed
                    // passes even when it falls in no date group.
                    if (MatchesText(row, column))
                        return true;
                    if (dates != null && dates.Count != 0)
                    {
                        bool date1904 = cmy.owner.owner.GetWorkbook().Date1904;
                        // Numbers that are not valid date serials under the workbook's Date1904
                        // setting skip the date groups entirely. SplitToSecond breaks a valid
                        // serial into parts down to the second for Matches.
                        if (DateSerial.IsValid(number, date1904))
                        {
                            DateSerial date = default(DateSerial);
                            date.SplitToSecond(number, date1904);
                            for (int i = 0; i < dates.Count; i++)
                            {
                                if (dates[i].Matches(ref date))
                                    return true;
                            }
                        }
                    }
                    return false;
                }

                /// <summary>
                /// Text, logical and error cells match only by display text; date groups apply to
                /// numbers alone.
                /// </summary>
                internal override bool ᵰ(int row, int column, EscapedNameBuffer text)
                {
                    return MatchesText(row, column);
                }

                internal override bool ḥ(int row, int column, bool logical)
                {
                    return MatchesText(row, column);
                }

                internal override bool Ớ(int row, int column, SpreadsheetGear.ValueError error)
                {
                    return MatchesText(row, column);
                }

                /// <summary>
                /// A blank cell passes exactly when blanks are on, whatever the values.
                /// </summary>
                internal override bool bmj(int row, int column)
                {
                    return cnc;
                }

                /// <summary>Whether the cell's displayed text equals one of the values; an empty text passes when blanks do.</summary>
                private bool MatchesText(int row, int column)
                {
                    // With no values and blanks off nothing can match, so the display text is not
                    // fetched.
                    int count = values != null ? values.Count : 0;
                    if (count != 0 || cnc)
                    {
                        Worksheet sheet = cmy.owner.owner;
                        WorkbookCulture comparer = sheet.GetWorkbookSet().GetLocale();
                        EscapedNameBuffer text;
                        sheet.TryGetDisplayText(row, column, out text);
                        // An empty display text passes when blanks are on, which covers non-blank
                        // cells that display nothing as well as blank ones.
                        if (text.CharCount() == 0 && cnc)
                            return true;
                        for (int i = 0; i < count; i++)
                        {
                            // Each listed value's text in dnp is compared case-insensitively using
                            // the workbook set's locale.
                            if (comparer.EqualsIgnoreCase(ref values[i].dnp, ref text))
                                return true;
                        }
                    }
                    return false;
                }
                internal partial struct DateGroupItemWriter
                {
                    /// <summary>
                    /// The grouping as a byte; GetGrouping casts it back to DateTimeGrouping.
                    /// </summary>
                    private readonly byte grouping;

                    private readonly byte month;

                    private readonly byte day;

                    private readonly short year;

                    private readonly byte hour;

                    private readonly byte minute;

                    private readonly byte second;

                    internal DateTimeGrouping GetGrouping()
                    {
                        return (DateTimeGrouping)this.grouping;
                    }

                    internal int GetMonth()
                    {
                        return this.month;
                    }

                    internal int GetDay()
                    {
                        return this.day;
                    }

                    internal int GetYear()
                    {
                        return this.year;
                    }

                    internal int GetHour()
                    {
                        return this.hour;
                    }

                    internal int GetMinute()
                    {
                        return this.minute;
                    }

                    internal int GetSecond()
                    {
                        return this.second;
                    }

                    /// <summary>
                    /// The constructor narrows the parts: year to 16 bits and the rest to bytes.
                    /// DateGroupItemReader's range checks keep XML values inside those widths, for
                    /// example year 1 to 9999.
                    /// </summary>
                    internal DateGroupItemWriter(DateTimeGrouping grouping, int year, int month, int day, int hour, int minute, int second)
                    {
                        this.grouping = (byte)grouping;
                        this.year = (short)year;
                        this.month = (byte)month;
                        this.day = (byte)day;
                        this.hour = (byte)hour;
                        this.minute = (byte)minute;
                        this.second = (byte)second;
                    }

                    /// <summary>
                    /// Whether the date matches every part down to this item's grouping; a grouping
                    /// past second compares down to second.
                    /// </summary>
                    internal bool Matches(ref DateSerial date)
                    {
                        // Each grouping compares the parts from year down to its own level. A Day
                        // item matches any time on its day, whatever the hour; a Month item
                        // matches any day of its month.
                        switch (this.GetGrouping())
                        {
                            case DateTimeGrouping.Year:
                                return this.GetYear() == date.GetYear();
                            case DateTimeGrouping.Month:
                                return this.GetYear() == date.GetYear() && this.GetMonth() == date.GetMonth();
                            case DateTimeGrouping.Day:
                                return this.GetYear() == date.GetYear() && this.GetMonth() == date.GetMonth() && this.GetDay() == date.GetDay();
                            case DateTimeGrouping.Hour:
                                return this.GetYear() == date.GetYear() && this.GetMonth() == date.GetMonth() && this.GetDay() == date.GetDay() && this.GetHour() == date.GetHour();
                            case DateTimeGrouping.Minute:
                                return this.GetYear() == date.GetYear() && this.GetMonth() == date.GetMonth() && this.GetDay() == date.GetDay() && this.GetHour() == date.GetHour() && this.GetMinute() == date.GetMinute();
                            default:
                                return this.GetYear() == date.GetYear() && this.GetMonth() == date.GetMonth() && this.GetDay() == date.GetDay() && this.GetHour() == date.GetHour() && this.GetMinute() == date.GetMinute() && this.GetSecond() == date.GetSecond();
                        }
                    }

                    /// <summary>
                    /// Writes the item as ReadDateGroupItem reads it: year through second, 6 bytes of
                    /// padding, then the grouping (V0's copy, _.6.2.cs fg).
                    /// </summary>
                    internal void WriteBiff(BiffRecordStream writer)
                    {
                        // The layout is 2 + 2 + 4 + 2 + 2 + 2 bytes of parts, 6 zero bytes and a
                        // 4-byte grouping, 24 bytes in all. Day alone is written as 32 bits.
                        writer.WriteInt16(this.GetYear());
                        writer.WriteInt16(this.GetMonth());
                        writer.WriteInt32(this.GetDay());
                        writer.WriteInt16(this.GetHour());
                        writer.WriteInt16(this.GetMinute());
                        writer.WriteInt16(this.GetSecond());
                        ((BiffStreamBase)writer).WriteZeros(6);
                        writer.WriteInt32((int)this.GetGrouping());
                    }

                    internal void WriteXml(XmlPartWriter writer)
                    {
                        writer.WriteStartElement("dateGroupItem");
                        writer.WriteIntAttribute("year", this.GetYear());
                        // The nested tests rely on the enum order Year < Month < Day < Hour <
                        // Minute < Second. Each grouping writes the year and every part down to
                        // itself, the attributes DateGroupItemReader reads back.
                        if (this.GetGrouping() >= DateTimeGrouping.Month)
                        {
                            writer.WriteIntAttribute("month", this.GetMonth());
                            if (this.GetGrouping() >= DateTimeGrouping.Day)
                            {
                                writer.WriteIntAttribute("day", this.GetDay());
                                if (this.GetGrouping() >= DateTimeGrouping.Hour)
                                {
                                    writer.WriteIntAttribute("hour", this.GetHour());
                                    if (this.GetGrouping() >= DateTimeGrouping.Minute)
                                    {
                                        writer.WriteIntAttribute("minute", this.GetMinute());
                                        if (this.GetGrouping() >= DateTimeGrouping.Second)
                                            writer.WriteIntAttribute("second", this.GetSecond());
                                    }
                                }
                            }
                        }
                        // The name defaults to "year", which covers Year and any value the switch
                        // does not list.
                        string type = "year";
                        switch (this.GetGrouping())
                        {
                            case DateTimeGrouping.Month: type = "month"; break;
                            case DateTimeGrouping.Day: type = "day"; break;
                            case DateTimeGrouping.Hour: type = "hour"; break;
                            case DateTimeGrouping.Minute: type = "minute"; break;
                            case DateTimeGrouping.Second: type = "second"; break;
                        }
                        writer.WriteAttribute("dateTimeGrouping", type);
                        writer.WriteEndElement();
                    }
                };

                /// <summary>
                /// Callback state for ReadFilter: the reader, the filter whose workbook set
                /// ReadValue uses, and the parsed value, which stays null until a val attribute is
                /// seen.
                /// </summary>
                private sealed class ValueLoader
                {
                    public StyleElementReader Reader;
                    public FormulaCore.CalcValue Value;
                    public DateTimeGroupFilter Filter;

                    internal void OnAttribute()
                    {
                        // Only val is parsed; every other attribute goes to CheckAttribute.
                        if (Reader.CurrentLocalName() == "val")
                        {
                            Reader.LoadParser(true);
                            Value = CriteriaBase.ReadValue(Filter.cmy.owner.owner.ckb, ref Reader.valueParser, true, true, null);
                            return;
                        }
                        ((XmlPartReader)Reader).CheckAttribute();
                    }
                }

                /// <summary>
                /// These numbers are also the binary form: WriteBiff writes the grouping as this
                /// value in 32 bits, and WriteXml and Matches order groupings by it.
                /// </summary>
                internal enum DateTimeGrouping
                {
                    Year = 0,
                    Month = 1,
                    Day = 2,
                    Hour = 3,
                    Minute = 4,
                    Second = 5,
                    None = 255,
                };
            }
        }
    }
}
