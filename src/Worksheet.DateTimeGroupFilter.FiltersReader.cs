partial class Worksheet
{
    partial class AutoFilterImpl
    {
        partial class AutoFilterColumn
        {
            partial class DateTimeGroupFilter
            {
                /// <summary>
                /// Callback state for ReadFilters: the reader, and Group2, the filter being filled.
                /// </summary>
                private sealed class FiltersReader
                {
                    public StyleElementReader Reader;
                    public DateTimeGroupFilter Group2;

                    public FiltersReader()
                    {
                    }

                    internal void OnAttribute()
                    {
                        {
                            var name = Reader.CurrentLocalName();
                            switch (name)
                            {
                                // blank sets whether blank cells pass. calendarType is accepted
                                // without being read, and every other attribute goes to
                                // CheckAttribute.
                                case "blank": Group2.cnc = ((XmlPartReader)Reader).ReadBoolean(); break;
                                case "calendarType": Reader.NoOp(); break;
                                default: ((XmlPartReader)Reader).CheckAttribute(); break;
                            }
                        }
                    }

                    internal void OnElement()
                    {
                        {
                            var name = Reader.LocalName();
                            switch (name)
                            {
                                // filter children add listed values and dateGroupItem children add
                                // date groups, in any order; other children are skipped.
                                case "filter": Group2.ReadFilter(Reader); break;
                                case "dateGroupItem": Group2.ReadDateGroupItem(Reader); break;
                                default: ((XmlPartReader)Reader).SkipIgnorable(); break;
                            }
                        }
                    }
                }; // End of class 숨
            }
        }
    }
}
