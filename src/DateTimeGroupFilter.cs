partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            internal partial class DateTimeGroupFilter : CriteriaBase
            {
                internal partial struct DateGroupItemWriter
                {
                    private readonly byte grouping;

                    private readonly byte month;

                    private readonly byte day;

                    private readonly short year;

                    private readonly byte hour;

                    private readonly byte minute;

                    private readonly byte second;

                    internal DateTimeGrouping 쎒()
                    {
                        return (DateTimeGrouping)this.grouping;
                    }

                    internal int 식()
                    {
                        return this.month;
                    }

                    internal int 숨()
                    {
                        return this.day;
                    }

                    internal int 셳()
                    {
                        return this.year;
                    }

                    internal int 삾()
                    {
                        return this.hour;
                    }

                    internal int 쀉()
                    {
                        return this.minute;
                    }

                    internal int 뽔()
                    {
                        return this.second;
                    }

                    /// <summary>
                    /// Year is truncated to short and the other fields to byte, so out-of-range
                    /// values wrap.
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
                    /// Writes one dateGroupItem element. Each finer unit is written only when the
                    /// grouping reaches it, so a Day grouping emits year, month and day and stops
                    /// there.
                    /// </summary>
                    internal void WriteXml(XmlPartWriter writer)
                    {
                        writer.WriteStartElement("dateGroupItem");
                        writer.WriteIntAttribute("year", this.셳());
                        // The nesting relies on the enum order Year < Month < Day < Hour < Minute
                        // < Second. None is 255 and passes every test, so it would write all six
                        // fields.
                        if (this.쎒() >= DateTimeGrouping.Month)
                        {
                            writer.WriteIntAttribute("month", this.식());
                            if (this.쎒() >= DateTimeGrouping.Day)
                            {
                                writer.WriteIntAttribute("day", this.숨());
                                if (this.쎒() >= DateTimeGrouping.Hour)
                                {
                                    writer.WriteIntAttribute("hour", this.삾());
                                    if (this.쎒() >= DateTimeGrouping.Minute)
                                    {
                                        writer.WriteIntAttribute("minute", this.쀉());
                                        if (this.쎒() >= DateTimeGrouping.Second)
                                            writer.WriteIntAttribute("second", this.뽔());
                                    }
                                }
                            }
                        }
                        // The grouping attribute defaults to "year", so Year, and any value not
                        // listed below such as None, is written as "year".
                        string type = "year";
                        switch (this.쎒())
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
                /// Reads the val attribute of a filter element into 쀉. Any other attribute goes to
                /// the reader's generic handler.
                /// </summary>
                private sealed class ValueLoader
                {
                    public StyleElementReader Reader;
                    public 壔.匬 쀉;
                    public DateTimeGroupFilter 삾;

                    internal void 뽔()
                    {
                        if (Reader.CurrentLocalName() == "val")
                        {
                            Reader.LoadParser(true);
                            쀉 = CriteriaBase.뽔(삾.cmy.owner.owner.ckb, ref Reader.valueParser, true, true, null);
                            return;
                        }
                        ((XmlPartReader)Reader).CheckAttribute();
                    }
                }

                /// <summary>
                /// The numeric order of these values decides which fields WriteXml emits, so
                /// members must stay in coarse-to-fine order.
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
