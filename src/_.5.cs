partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            partial class DateTimeGroupFilter
            {
                /// <summary>
                /// Holds the attributes of one dateGroupItem as they are read. Each time part is
                /// range-checked by the reader, for example year 1 to 9999 and hour 0 to 23.
                /// </summary>
                private sealed class 셳
                {
                    public StyleElementReader Reader;
                    public int 쀉;
                    public int 삾;
                    public int Day;
                    public int 숨;
                    public int 식;
                    public int 쎒;
                    public DateTimeGrouping 쑇;

                    public 셳()
                    {
                    }

                    /// <summary>
                    /// Handles one attribute per call. Fields whose attribute is absent keep their
                    /// default of zero, which is the default for year, month and day too, even
                    /// though the valid range for those starts at 1.
                    /// </summary>
                    internal void 뽔()
                    {
                        {
                            var name = Reader.CurrentLocalName();
                            switch (name)
                            {
                                case "year": 쀉 = ((XmlPartReader)Reader).ReadInt(1, 9999); break;
                                case "month": 삾 = ((XmlPartReader)Reader).ReadInt(1, 12); break;
                                case "day": Day = ((XmlPartReader)Reader).ReadInt(1, 31); break;
                                case "hour": 숨 = ((XmlPartReader)Reader).ReadInt(0, 23); break;
                                case "minute": 식 = ((XmlPartReader)Reader).ReadInt(0, 59); break;
                                case "second": 쎒 = ((XmlPartReader)Reader).ReadInt(0, 59); break;
                                case "dateTimeGrouping":
                                    {
                                        // An unrecognised grouping name is passed to Reader.쭙 and
                                        // 쑇 keeps its current value. With no assignment that value
                                        // is Year, the enum's zero.
                                        switch (((XmlPartReader)Reader).GetValue())
                                        {
                                            case "year": 쑇 = DateTimeGrouping.Year; break;
                                            case "month": 쑇 = DateTimeGrouping.Month; break;
                                            case "day": 쑇 = DateTimeGrouping.Day; break;
                                            case "hour": 쑇 = DateTimeGrouping.Hour; break;
                                            case "minute": 쑇 = DateTimeGrouping.Minute; break;
                                            case "second": 쑇 = DateTimeGrouping.Second; break;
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
