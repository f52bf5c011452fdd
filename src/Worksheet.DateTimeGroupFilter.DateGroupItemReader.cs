partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            partial class DateTimeGroupFilter
            {
                /// <summary>
                /// Collects one dateGroupItem element's attributes; ReadDateGroupItem then builds a
                /// DateGroupItemWriter from the fields. Parts that are not given stay 0, and
                /// Grouping stays Year.
                /// </summary>
                private sealed class DateGroupItemReader
                {
                    public StyleElementReader Reader;
                    public int Year;
                    public int Month;
                    public int Day;
                    public int Hour;
                    public int Minute;
                    public int Second;
                    public DateTimeGrouping Grouping;

                    public DateGroupItemReader()
                    {
                    }

                    internal void OnAttribute()
                    {
                        {
                            var name = Reader.CurrentLocalName();
                            switch (name)
                            {
                                // Each part is range-checked by ReadInt, for example month 1 to 12
                                // and minute 0 to 59. Day is checked as 1 to 31 whatever the
                                // month.
                                case "year": Year = ((XmlPartReader)Reader).ReadInt(1, 9999); break;
                                case "month": Month = ((XmlPartReader)Reader).ReadInt(1, 12); break;
                                case "day": Day = ((XmlPartReader)Reader).ReadInt(1, 31); break;
                                case "hour": Hour = ((XmlPartReader)Reader).ReadInt(0, 23); break;
                                case "minute": Minute = ((XmlPartReader)Reader).ReadInt(0, 59); break;
                                case "second": Second = ((XmlPartReader)Reader).ReadInt(0, 59); break;
                                case "dateTimeGrouping":
                                    {
                                        // These are the names DateGroupItemWriter.WriteXml writes.
                                        // None has no name here, so it never comes from XML, and
                                        // any unknown name is corrupt.
                                        switch (((XmlPartReader)Reader).GetValue())
                                        {
                                            case "year": Grouping = DateTimeGrouping.Year; break;
                                            case "month": Grouping = DateTimeGrouping.Month; break;
                                            case "day": Grouping = DateTimeGrouping.Day; break;
                                            case "hour": Grouping = DateTimeGrouping.Hour; break;
                                            case "minute": Grouping = DateTimeGrouping.Minute; break;
                                            case "second": Grouping = DateTimeGrouping.Second; break;
                                            default: Reader.ThrowCorrupt(); break;
                                        }
                                        break;
                                    }
                                default: ((XmlPartReader)Reader).CheckAttribute(); break;
                            }
                        }
                    }
                }; // End of class 셳
            }
        }
    }
}
