internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
    internal partial class ey : SpreadsheetGear.IAutoFilter
    {
        internal partial class ez : SpreadsheetGear.IFilter
        {
            internal partial class gk : sg_썀.ey.ez.fa
            {
                /// <summary>
                /// Granularity used by SetPeriod. Only Day, Week, Month and Quarter have their own
                /// branch there, so Year and any other value fall to the calendar-year default.
                /// </summary>
                private enum PeriodUnit
                {
                    Day = 0,
                    Week = 1,
                    Month = 2,
                    Quarter = 3,
                    Year = 4
                }

                /// <summary>
                /// Writes this dynamic filter into A_0 as a fixed sequence of values: a header
                /// whose third value is the number of conditions, then one condition block per
                /// condition. Above and below average produce one condition on bzt. The relative
                /// date periods produce two, bzt with firstOperator and 빏 with secondOperator,
                /// which bound the same half-open range that 뾙 tests. Any other criterion,
                /// including the quarter and month ones, leaves conditionCount at 0, so only the
                /// header is written for it.
                /// </summary>
                internal override void 뿅(sg_쎂 A_0)
                {
                    // Stays 0 for criteria with no case below, so the loop writes no blocks for
                    // them.
                    int conditionCount = 0;
                    // Both operators keep the 비 default when no case assigns them. secondOperator
                    // is only read when conditionCount is 2.
                    sg_썀.ey.ez.fe firstOperator = sg_썀.ey.ez.fe.비;
                    sg_썀.ey.ez.fe secondOperator = sg_썀.ey.ez.fe.비;
                    switch (this.bzs)
                    {
                        case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
                            firstOperator = sg_썀.ey.ez.fe.빚;
                            conditionCount = 1;
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
                            firstOperator = sg_썀.ey.ez.fe.븹;
                            conditionCount = 1;
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.Today:
                        case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
                        case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
                        case SpreadsheetGear.DynamicFilterCriteria.LastYear:
                        case SpreadsheetGear.DynamicFilterCriteria.NextYear:
                        case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
                            firstOperator = sg_썀.ey.ez.fe.빰;
                            secondOperator = sg_썀.ey.ez.fe.빏;
                            conditionCount = 2;
                            break;
                    }
                    // The header order is fixed. The second value is the criterion translated by
                    // sg_썀.ey.븹, and the third must equal the number of blocks the loop writes
                    // afterwards.
                    A_0.빰(0);
                    A_0.빰(sg_썀.ey.븹(this.bzs));
                    A_0.빰(conditionCount);
                    A_0.빰(0);
                    A_0.빻(8);
                    A_0.빰(0);
                    ((sg_썷) A_0).븹(uint.MaxValue);
                    ((sg_썷) A_0).빏(16);
                    // Each block repeats the same leading values and the four bounds taken from
                    // bxn; blocks differ only in the value and operator written at the end.
                    for (int index = 0; index < conditionCount; ++index)
                    {
                        A_0.빏();
                        A_0.비(sg_쎂.qg.뺆);
                        ((sg_썷) A_0).빚(2175);
                        ((sg_썷) A_0).빚(1);
                        ((sg_썷) A_0).빚(this.bxw.bxp.bxn.뺽());
                        ((sg_썷) A_0).빚(this.bxw.bxp.bxn.뺲());
                        ((sg_썷) A_0).빚(this.bxw.bxp.bxn.뼕());
                        ((sg_썷) A_0).빚(this.bxw.bxp.bxn.뼊());
                        // Block 0 carries bzt and firstOperator, block 1 carries 빏 and
                        // secondOperator. With conditionCount 1 only block 0 is written, so 빏
                        // plays no part for the average criteria.
                        double value = index == 0 ? this.bzt : this.빏;
                        sg_썀.ey.ez.fe op = index == 0 ? firstOperator : secondOperator;
                        A_0.뺆(4);
                        A_0.뺆((int) op);
                        ((sg_썷) A_0).비(value);
                    }
                }

                /// <summary>
                /// Decides whether the numeric value A_2 at (A_0, A_1) passes the filter. The
                /// average criteria compare strictly against bzt, and criterion 0 passes
                /// everything; these three return at once and skip the final cell check. The
                /// relative date periods test the half-open range from bzt to 빏 that 뾤 sets. The
                /// quarter and month criteria read A_2 as a date and compare one of its calendar
                /// parts. Every criterion that breaks out of the switch is also ANDed with the
                /// sheet's 뼶(A_0, A_1).뺑() result, which can only turn a match into a non-match.
                /// </summary>
                internal override bool 뾙(int A_0, int A_1, double A_2)
                {
                    // Starts false, so any criterion without a case below never matches.
                    bool matches = false;
                    switch (this.bzs)
                    {
                        case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
                            // A value exactly equal to bzt passes neither AboveAverage nor
                            // BelowAverage.
                            return A_2 > this.bzt;
                        case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
                            return A_2 < this.bzt;
                        // Criterion 0, which is also what an unknown type name parses to, passes
                        // every value.
                        case (SpreadsheetGear.DynamicFilterCriteria)0:
                            return true;
                        case SpreadsheetGear.DynamicFilterCriteria.Today:
                        case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
                        case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
                        case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
                        case SpreadsheetGear.DynamicFilterCriteria.LastYear:
                        case SpreadsheetGear.DynamicFilterCriteria.NextYear:
                        case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
                            // The lower bound is inclusive and the upper exclusive. For example,
                            // with bzt 45000 and 빏 45001, 45000.75 matches but 45001 does not, so
                            // a whole day is covered without overlapping the next.
                            matches = A_2 >= this.bzt && A_2 < this.빏;
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                        {
                            // The workbook's Date1904 setting decides how the serial A_2 is read
                            // as a calendar date.
                            bool date1904 = this.bxw.bxp.bxm.bvi.Date1904;
                            // A value that sg_쒊.빏 rejects leaves matches false.
                            if (sg_쒊.빏(A_2, date1904))
                            {
                                sg_쒊 date = default(sg_쒊);
                                date.빥(A_2, date1904);
                                // The criterion's underlying value minus 17, plus 1, gives the
                                // number compared with date.뺲(): 1 when the value is 17, 2 at 18,
                                // and so on. This relies on the four quarter criteria having
                                // consecutive underlying values.
                                matches = date.뺲() == (int) this.bzs - 17 + 1;
                            }
                            break;
                        }
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember:
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember:
                        {
                            // Same date-system lookup and validity check as the quarter branch.
                            bool date1904 = this.bxw.bxp.bxm.bvi.Date1904;
                            if (sg_쒊.빏(A_2, date1904))
                            {
                                sg_쒊 date = default(sg_쒊);
                                date.빥(A_2, date1904);
                                // Same scheme as the quarter branch with 21 as the base: an
                                // underlying value of 21 gives 1 and 32 gives 12, compared with
                                // date.뺽(). This relies on the twelve month criteria being
                                // consecutive.
                                matches = date.뺽() == (int) this.bzs - 21 + 1;
                            }
                            break;
                        }
                    }
                    // Dates that failed the validity check, and criteria with no case, reach this
                    // line with matches false.
                    return matches && this.bxw.bxp.bxm.뼶(A_0, A_1).뺑();
                }

                /// <summary>
                /// Converts a DateTime to a workbook serial using the current Date1904 setting and
                /// floors it. Flooring drops any fractional part, so every bound SetPeriod stores
                /// is a whole serial number.
                /// </summary>
                private double ToSerialDate(System.DateTime A_0)
                {
                    bool date1904 = this.bxw.bxp.bxm.bvi.Date1904;
                    return System.Math.Floor(sg_쒊.븹(A_0.Ticks, date1904));
                }

                /// <summary>
                /// Sets bzt and 빏 to the start and the exclusive end of the period that lies A_1
                /// units away from the date returned by sg_쓌.뽸(). 뾤 passes 0 for the current
                /// period, -1 for the previous and 1 for the next.
                /// </summary>
                private void SetPeriod(sg_썀.ey.ez.gk.PeriodUnit A_0, int A_1)
                {
                    System.DateTime today = sg_쓌.뽸();
                    switch (A_0)
                    {
                        case sg_썀.ey.ez.gk.PeriodUnit.Day:
                            // A one-day span. Yesterday, for example, gives the range from today
                            // minus one up to today, exclusive.
                            this.bzt = this.ToSerialDate(today.AddDays((double) A_1));
                            this.빏 = this.bzt + 1.0;
                            break;
                        case sg_썀.ey.ez.gk.PeriodUnit.Week:
                            // DayOfWeek counts Sunday as 0, so subtracting it steps back to the
                            // Sunday that starts the week. For example, on a Wednesday (3) with
                            // A_1 = -1, the offset is -7 - 3 = -10 days, which lands on the
                            // previous week's Sunday. The span then runs 7 days from there.
                            int dayOfWeek = (int) today.DayOfWeek;
                            A_1 *= 7;
                            A_1 -= dayOfWeek;
                            this.bzt = this.ToSerialDate(today.AddDays((double) A_1));
                            this.빏 = this.bzt + 7.0;
                            break;
                        case sg_썀.ey.ez.gk.PeriodUnit.Month:
                            // Moving to the first of the month before AddMonths avoids DateTime
                            // clamping the day. From March 31, AddMonths(-1) alone would give the
                            // end of February, whereas from March 1 it gives February 1.
                            today = today.AddDays((double) -(today.Day - 1));
                            today = today.AddMonths(A_1);
                            this.bzt = this.ToSerialDate(today);
                            // The end is the first of the following month, exclusive, so month
                            // lengths are left to DateTime.
                            this.빏 = this.ToSerialDate(today.AddMonths(1));
                            break;
                        case sg_썀.ey.ez.gk.PeriodUnit.Quarter:
                            today = today.AddDays((double) -(today.Day - 1));
                            // (Month - 1) % 3 is how many months the date lies into its quarter.
                            // For example, on May 10 the first step gives May 1 and the offset is
                            // 4 % 3 = 1. With A_1 = 0, AddMonths(-1) gives April 1, so the span is
                            // April 1 up to July 1. With A_1 = -1 the call is AddMonths(-4),
                            // giving January 1 up to April 1.
                            today = today.AddMonths(3 * A_1 - (today.Month - 1) % 3);
                            this.bzt = this.ToSerialDate(today);
                            this.빏 = this.ToSerialDate(today.AddMonths(3));
                            break;
                        default:
                            // Year and any other unit: January 1 of the shifted year up to January
                            // 1 of the year after, exclusive.
                            int year = today.Year + A_1;
                            this.bzt = this.ToSerialDate(new System.DateTime(year, 1, 1));
                            this.빏 = this.ToSerialDate(new System.DateTime(year + 1, 1, 1));
                            break;
                    }
                }

                /// <summary>
                /// Recomputes the bounds that 뾙 reads; until it runs again, matching uses the
                /// values stored by the last call. The average criteria store a value computed by
                /// the sheet in bzt. The relative date criteria store a half-open range in bzt and
                /// 빏, through SetPeriod or the YearToDate branch. Criterion 0 and the quarter and
                /// month criteria have no case and keep their current values, which 뾙 does not read
                /// for them.
                /// </summary>
                internal override void 뾤()
                {
                    sg_썀.ey autoFilter = this.bxw.bxp;
                    sg_썀 sheet = autoFilter.bxm;
                    switch (this.bzs)
                    {
                        // Criterion 0 has no bounds to compute.
                        case (SpreadsheetGear.DynamicFilterCriteria)0:
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
                        case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
                            // The arguments come from the autofilter's bxn, with the first offset
                            // by bxw.bxq and the second by 1. The one result serves as the
                            // threshold for both AboveAverage and BelowAverage.
                            this.bzt = sheet.빰(autoFilter.bxn.뼕() + this.bxw.bxq, autoFilter.bxn.뺽() + 1, autoFilter.bxn.뺲());
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.Today:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Day, 0);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Day, -1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Day, 1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Week, 0);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Week, -1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Week, 1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Month, 0);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Month, -1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Month, 1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Quarter, 0);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Quarter, -1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Quarter, 1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Year, 0);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.LastYear:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Year, -1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.NextYear:
                            this.SetPeriod(sg_썀.ey.ez.gk.PeriodUnit.Year, 1);
                            break;
                        case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
                            // Runs from January 1 of the current year through today. The end is
                            // tomorrow, exclusive, so a value anywhere on today still matches; for
                            // example, on March 5 the range is January 1 up to March 6.
                            System.DateTime today = sg_쓌.뽸();
                            int year = today.Year;
                            this.bzt = this.ToSerialDate(new System.DateTime(year, 1, 1));
                            this.빏 = this.ToSerialDate(today.AddDays(1.0));
                            break;
                    }
                }

                /// <summary>
                /// Writes the filter as a dynamicFilter element with its type name. val and maxVal
                /// are emitted only when bzt and 빏 are not NaN, so NaN marks a bound as absent.
                /// </summary>
                internal override void 뾺(XmlPartWriter A_0)
                {
                    A_0.WriteStartElement("dynamicFilter");
                    A_0.WriteAttribute("type", FormatCriteria(A_0, this.bzs));
                    if (!double.IsNaN(this.bzt))
                        A_0.비("val", this.bzt);
                    if (!double.IsNaN(this.빏))
                        A_0.비("maxVal", this.빏);
                    A_0.WriteEndElement();
                }

                /// <summary>
                /// Maps a type attribute value to a criterion by exact, case-sensitive comparison.
                /// An unrecognized name calls A_0.뻴() and then falls back to criterion 0, which 뾙
                /// treats as passing every value.
                /// </summary>
                private static SpreadsheetGear.DynamicFilterCriteria ParseCriteria(sg_셆 A_0, string A_1)
                {
                    switch (A_1)
                    {
                        case "null":
                            return (SpreadsheetGear.DynamicFilterCriteria) 0;
                        case "aboveAverage":
                            return SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
                        case "belowAverage":
                            return SpreadsheetGear.DynamicFilterCriteria.BelowAverage;
                        case "tomorrow":
                            return SpreadsheetGear.DynamicFilterCriteria.Tomorrow;
                        case "today":
                            return SpreadsheetGear.DynamicFilterCriteria.Today;
                        case "yesterday":
                            return SpreadsheetGear.DynamicFilterCriteria.Yesterday;
                        case "nextWeek":
                            return SpreadsheetGear.DynamicFilterCriteria.NextWeek;
                        case "thisWeek":
                            return SpreadsheetGear.DynamicFilterCriteria.ThisWeek;
                        case "lastWeek":
                            return SpreadsheetGear.DynamicFilterCriteria.LastWeek;
                        case "nextMonth":
                            return SpreadsheetGear.DynamicFilterCriteria.NextMonth;
                        case "thisMonth":
                            return SpreadsheetGear.DynamicFilterCriteria.ThisMonth;
                        case "lastMonth":
                            return SpreadsheetGear.DynamicFilterCriteria.LastMonth;
                        case "nextQuarter":
                            return SpreadsheetGear.DynamicFilterCriteria.NextQuarter;
                        case "thisQuarter":
                            return SpreadsheetGear.DynamicFilterCriteria.ThisQuarter;
                        case "lastQuarter":
                            return SpreadsheetGear.DynamicFilterCriteria.LastQuarter;
                        case "nextYear":
                            return SpreadsheetGear.DynamicFilterCriteria.NextYear;
                        case "thisYear":
                            return SpreadsheetGear.DynamicFilterCriteria.ThisYear;
                        case "lastYear":
                            return SpreadsheetGear.DynamicFilterCriteria.LastYear;
                        case "yearToDate":
                            return SpreadsheetGear.DynamicFilterCriteria.YearToDate;
                        case "Q1":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1;
                        case "Q2":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2;
                        case "Q3":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3;
                        case "Q4":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4;
                        case "M1":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary;
                        case "M2":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary;
                        case "M3":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch;
                        case "M4":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril;
                        case "M5":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay;
                        case "M6":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune;
                        case "M7":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly;
                        case "M8":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust;
                        case "M9":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember;
                        case "M10":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober;
                        case "M11":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember;
                        case "M12":
                            return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember;
                        default:
                            A_0.뻴();
                            return (SpreadsheetGear.DynamicFilterCriteria) 0;
                    }
                }

                /// <summary>
                /// Inverse of ParseCriteria: each name returned here parses back to the same
                /// criterion. Any criterion not listed is written as "null", which parses back as
                /// 0, so such a criterion does not survive a write followed by a read.
                /// </summary>
                private static string FormatCriteria(XmlPartWriter A_0, SpreadsheetGear.DynamicFilterCriteria A_1)
                {
                    switch (A_1)
                    {
                        case (SpreadsheetGear.DynamicFilterCriteria) 0:
                            return "null";
                        case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
                            return "aboveAverage";
                        case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
                            return "belowAverage";
                        case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
                            return "tomorrow";
                        case SpreadsheetGear.DynamicFilterCriteria.Today:
                            return "today";
                        case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
                            return "yesterday";
                        case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
                            return "nextWeek";
                        case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
                            return "thisWeek";
                        case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
                            return "lastWeek";
                        case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
                            return "nextMonth";
                        case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
                            return "thisMonth";
                        case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
                            return "lastMonth";
                        case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
                            return "nextQuarter";
                        case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
                            return "thisQuarter";
                        case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
                            return "lastQuarter";
                        case SpreadsheetGear.DynamicFilterCriteria.NextYear:
                            return "nextYear";
                        case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
                            return "thisYear";
                        case SpreadsheetGear.DynamicFilterCriteria.LastYear:
                            return "lastYear";
                        case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
                            return "yearToDate";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                            return "Q1";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                            return "Q2";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                            return "Q3";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                            return "Q4";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary:
                            return "M1";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary:
                            return "M2";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch:
                            return "M3";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril:
                            return "M4";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay:
                            return "M5";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune:
                            return "M6";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly:
                            return "M7";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust:
                            return "M8";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember:
                            return "M9";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober:
                            return "M10";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember:
                            return "M11";
                        case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember:
                            return "M12";
                        default:
                            return "null";
                    }
                }

                /// <summary>
                /// Attribute handler for a dynamicFilter element. bzu is the reader positioned on
                /// the current attribute, and bzv is the filter that receives the parsed values.
                /// </summary>
                private sealed class 비
                {
                    public sg_셆 bzu;
                    public sg_썀.ey.ez.gk bzv;

                    /// <summary>
                    /// Handles one attribute per call. type goes through ParseCriteria, val and
                    /// maxVal are read as doubles into the two bounds, and any other name is passed
                    /// to CheckAttribute instead of being stored.
                    /// </summary>
                    internal void 븹()
                    {
                        switch (this.bzu.CurrentLocalName())
                        {
                            case "type":
                                this.bzv.bzs = sg_썀.ey.ez.gk.ParseCriteria(this.bzu, ((XmlPartReader) this.bzu).GetValue());
                                break;
                            case "val":
                                this.bzv.bzt = ((XmlPartReader) this.bzu).ReadDouble();
                                break;
                            case "maxVal":
                                this.bzv.빏 = ((XmlPartReader) this.bzu).ReadDouble();
                                break;
                            default:
                                ((XmlPartReader) this.bzu).CheckAttribute();
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Filter that selects cells by the icon they display. With a null icon it matches
            /// cells that show no icon; otherwise it matches cells whose icon equals the stored
            /// one. The cell's value never affects the result.
            /// </summary>
            internal class gm : sg_썀.ey.ez.fa
            {
                /// <summary>
                /// Null means the NoIcon operator. 뾃, HasMatchingIcon and 뾺 all branch on whether
                /// this is set.
                /// </summary>
                private sg_얝 icon;

                internal gm(sg_썀.ey.ez A_0)
                    : base(A_0)
                {
                }

                internal gm(sg_썀.ey.ez A_0, sg_얝 A_1)
                    : base(A_0)
                {
                    this.icon = A_1;
                }

                /// <summary>
                /// Copies the filter onto the column A_0. The icon object is not shared: it is
                /// looked up again by icon set and index through the workbook that owns A_0, so the
                /// copy refers to that workbook's icon.
                /// </summary>
                internal override sg_썀.ey.ez.fa 뽸(sg_썀.ey.ez A_0)
                {
                    sg_썀.ey.ez.gm copy = new sg_썀.ey.ez.gm(A_0);
                    if (this.icon != null)
                        copy.icon = A_0.bxp.bxm.bvi.섄().븹(this.icon.비(), this.icon.븹());
                    return copy;
                }

                internal override sg_썀.ho.jb 쀇()
                {
                    return sg_썀.ho.jb.빏;
                }

                internal override bool 쀳()
                {
                    return false;
                }

                internal override SpreadsheetGear.AutoFilterOperator 뾃()
                {
                    // The operator is derived from the icon field rather than stored separately,
                    // so the two cannot disagree.
                    if (this.icon == null)
                        return SpreadsheetGear.AutoFilterOperator.NoIcon;
                    return SpreadsheetGear.AutoFilterOperator.Icon;
                }

                internal override object 뾎()
                {
                    return this.icon;
                }

                /// <summary>
                /// This and the other value-type overloads below ignore the value passed in and
                /// defer to the icon test. A number, string, boolean or error in the cell therefore
                /// gives the same result.
                /// </summary>
                internal override bool 뿛(int A_0, int A_1)
                {
                    return this.HasMatchingIcon(A_0, A_1);
                }

                internal override bool 뿦(int A_0, int A_1, sg_잗 A_2)
                {
                    return this.HasMatchingIcon(A_0, A_1);
                }

                internal override bool 뾙(int A_0, int A_1, double A_2)
                {
                    return this.HasMatchingIcon(A_0, A_1);
                }

                internal override bool 뿱(int A_0, int A_1, bool A_2)
                {
                    return this.HasMatchingIcon(A_0, A_1);
                }

                internal override bool 뿼(int A_0, int A_1, SpreadsheetGear.ValueError A_2)
                {
                    return this.HasMatchingIcon(A_0, A_1);
                }

                /// <summary>
                /// Asks the sheet for the icon shown at (A_0, A_1). sheet.븹 fills iconSetInfo and
                /// cellIcon through ref, starting from the ejj and ejm defaults; the two flags and
                /// iconSetInfo are not read afterwards. With a stored icon, the cell must show the
                /// same icon value; with none, it must show NoCellIcon.
                /// </summary>
                private bool HasMatchingIcon(int A_0, int A_1)
                {
                    sg_썀 sheet = this.bxw.bxp.bxm;
                    sg_좔 iconSetInfo = sg_좔.ejj;
                    sg_좟 cellIcon = sg_좟.ejm;
                    bool flag1 = false;
                    bool flag2 = false;
                    sheet.븹(A_0, A_1, ref iconSetInfo, ref cellIcon, ref flag1, ref flag2);
                    if (this.뾃() == SpreadsheetGear.AutoFilterOperator.Icon)
                        return cellIcon.ejn == this.icon.빏();
                    return cellIcon.ejn == SpreadsheetGear.Icon.NoCellIcon;
                }

                /// <summary>
                /// Reads the attributes of an iconFilter element. iconSet defaults to ThreeArrows
                /// and iconId to -1, which means absent. The callback runs once per attribute and
                /// updates these captured locals; attributes with other names go to A_0.뻴().
                /// </summary>
                internal void 븹(sg_셆 A_0)
                {
                    SpreadsheetGear.IconSet iconSet = SpreadsheetGear.IconSet.ThreeArrows;
                    int iconId = -1;
                    A_0.빏(new SimpleCallback(() =>
                    {
                        switch (A_0.CurrentLocalName())
                        {
                            case "iconSet":
                                iconSet = sg_얝.tm.븹(((XmlPartReader) A_0).GetValue());
                                break;
                            case "iconId":
                                iconId = ((XmlPartReader) A_0).ReadInt();
                                break;
                            default:
                                A_0.뻴();
                                break;
                        }
                    }));
                    // Without an iconId attribute the method returns early, and icon keeps
                    // whatever value it already had.
                    if (iconId == -1)
                        return;
                    // The lookup goes through the workbook's IconSets collection. The as cast
                    // leaves icon null if the entry found is not an sg_얝.
                    this.icon = this.GetWorkbook().IconSets[iconSet][iconId] as sg_얝;
                }

                /// <summary>
                /// Mirrors the reader. iconSet is always written, as ThreeArrows when no icon is
                /// set, and iconId only for a real icon. Reading the output back therefore restores
                /// the same NoIcon or Icon state.
                /// </summary>
                internal override void 뾺(XmlPartWriter A_0)
                {
                    A_0.WriteStartElement("iconFilter");
                    SpreadsheetGear.IconSet iconSet;
                    int iconId;
                    if (this.뾃() == SpreadsheetGear.AutoFilterOperator.Icon)
                    {
                        iconSet = this.icon.비();
                        iconId = this.icon.븹();
                    }
                    else
                    {
                        iconSet = SpreadsheetGear.IconSet.ThreeArrows;
                        iconId = -1;
                    }
                    A_0.WriteAttribute("iconSet", sg_얝.tm.븹(iconSet));
                    if (iconId != -1)
                        A_0.WriteIntAttribute("iconId", iconId);
                    A_0.WriteEndElement();
                }

                /// <summary>
                /// The workbook is reached through the column, its autofilter and the sheet.
                /// </summary>
                private SpreadsheetGear.IWorkbook GetWorkbook()
                {
                    return this.bxw.bxp.bxm.bvi;
                }
            }

            /// <summary>
            /// List of column filters exposed through IFilters. The explicit interface indexer
            /// returns the same element as the list's own indexer.
            /// </summary>
            internal class go : System.Collections.Generic.List<sg_썀.ey.ez>, SpreadsheetGear.IFilters
            {
                SpreadsheetGear.IFilter SpreadsheetGear.IFilters.this[int index] => this[index];

                /// <summary>
                /// A_0 is passed to the List constructor as initial capacity only; the list starts
                /// empty.
                /// </summary>
                internal go(int A_0)
                    : base(A_0)
                {
                }

                /// <summary>
                /// Calls 븹(true) on every element in index order. The count is read once before the
                /// loop.
                /// </summary>
                internal void 븹()
                {
                    int count = this.Count;
                    for (int index = 0; index < count; ++index)
                        this[index].븹(true);
                }
            }

            /// <summary>
            /// Routes each child element of a filter column, by local name, to the matching reader
            /// on the column 비. Filters, top10, customFilters, dynamicFilter, colorFilter and
            /// iconFilter each have their own method. extLst is skipped whole, and any other name
            /// goes to SkipIgnorable.
            /// </summary>
            private sealed class gp
            {
                public sg_셆 bzy;
                public sg_썀.ey.ez 비;

                internal void 븹()
                {
                    switch (this.bzy.LocalName())
                    {
                        case "filters":
                            this.비.븹(this.bzy);
                            break;
                        case "top10":
                            this.비.빰(this.bzy);
                            break;
                        case "customFilters":
                            this.비.빥(this.bzy);
                            break;
                        case "dynamicFilter":
                            this.비.빚(this.bzy);
                            break;
                        case "colorFilter":
                            this.비.빏(this.bzy);
                            break;
                        case "iconFilter":
                            this.비.비(this.bzy);
                            break;
                        case "extLst":
                            ((XmlPartReader) this.bzy).SkipElement();
                            break;
                        default:
                            ((XmlPartReader) this.bzy).SkipIgnorable();
                            break;
                    }
                }
            }

            internal enum fd
            {
                븹 = 0,
                비 = 2,
                빏 = 4,
                빚 = 6,
                빥 = 8,
                빰 = 10, // 0x0000000A
                빻 = 12, // 0x0000000C
                뺆 = 14, // 0x0000000E
            }

            /// <summary>
            /// Operator codes. 뿅 writes them with a cast to int, so the numbers 1 to 6 themselves
            /// reach the output; renumbering them would change what is written.
            /// </summary>
            internal enum fe
            {
                븹 = 1,
                비 = 2,
                빏 = 3,
                빚 = 4,
                빥 = 5,
                빰 = 6,
            }

            /// <summary>
            /// Uses the same numbering as fe, 1 to 6, but is a separate type, so values do not
            /// convert between the two without a cast.
            /// </summary>
            internal enum fj
            {
                븹 = 1,
                비 = 2,
                빏 = 3,
                빚 = 4,
                빥 = 5,
                빰 = 6,
            }
        }

        /// <summary>
        /// Attribute handler for a filter column element. It reads colId into 비 and the
        /// hiddenButton and showButton flags into 빏 and 빚 from the reader bzz. Any other attribute
        /// name goes to CheckAttribute.
        /// </summary>
        private sealed class gq
        {
            public sg_셆 bzz;
            public int 비;
            public bool 빏;
            public bool 빚;

            internal void 븹()
            {
                switch (this.bzz.CurrentLocalName())
                {
                    case "colId":
                        // colId is read as an unsigned integer and then cast to int.
                        this.비 = (int) ((XmlPartReader) this.bzz).ReadUInt();
                        break;
                    case "hiddenButton":
                        this.빏 = ((XmlPartReader) this.bzz).ReadBoolean();
                        break;
                    case "showButton":
                        this.빚 = ((XmlPartReader) this.bzz).ReadBoolean();
                        break;
                    default:
                        ((XmlPartReader) this.bzz).CheckAttribute();
                        break;
                }
            }
        }
    }

    internal sealed partial class gr : SpreadsheetGear.Advanced.Cells.IValue
    {
        /// <summary>
        /// Shared static instances of this value type. Being readonly, the references are assigned
        /// once and cannot be replaced afterwards.
        /// </summary>
        internal static readonly sg_썀.gr[] caa;
        internal static readonly sg_썀.gr cab;
        internal static readonly sg_썀.gr cac;
        internal static readonly sg_썀.gr cad;
        internal static readonly sg_썀.gr cae;
        internal static readonly sg_썀.gr caf;
        internal static readonly sg_썀.gr cag;
        internal static readonly sg_썀.gr 뺆;
        /// <summary>
        /// Error code returned through the explicit IValue.Error member.
        /// </summary>
        private SpreadsheetGear.ValueError 뺑;

        SpreadsheetGear.ValueError SpreadsheetGear.Advanced.Cells.IValue.Error => 뺑;

        /// <summary>
        /// The explicit IValue members describe a value with no formula text, no formula and no
        /// logical value; only Error depends on instance state.
        /// </summary>
        string SpreadsheetGear.Advanced.Cells.IValue.Formula => null;

        bool SpreadsheetGear.Advanced.Cells.IValue.HasFormula => false;

        bool SpreadsheetGear.Advanced.Cells.IValue.Logical => false;
    }
}
