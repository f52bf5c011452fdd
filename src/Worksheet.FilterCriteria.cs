/*
 * Computes and stores the bounds that date-based and average-based auto filter criteria use,
 * matches cells by the icon resolved for them, and supplies small read-only cell values for
 * errors, logicals, numbers and cell references. For a dynamic criterion, bmf reads the current
 * date from CalcEngine.GetNow and turns a period into day serials in fromValue and toValue through
 * SetPeriod and ToSerial. bmh then writes those bounds as XML attributes. ParseCriteria and
 * FormatCriteria map between the attribute text and the criterion enum. The icon filter reads its
 * icon from XML, writes it back in the same shape, and compares each cell's resolved icon with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class AutoFilterImpl : IAutoFilter
    {
        internal partial class AutoFilterColumn : IFilter
        {
            internal partial class DynamicFilter : CriteriaBase
            {
                /// <summary>
                /// Converts a date to a whole day serial in the workbook's date system. Date1904
                /// picks the 1900 or 1904 base, and Math.Floor drops the time of day, so 6 PM and
                /// midnight on the same day give the same serial.
                /// </summary>
                private double ToSerial(DateTime date)
                {
                    // Date1904 is read on every call, so a change to the workbook's date system
                    // affects the next conversion.
                    bool a=this.cmy.owner.owner.ckd.Date1904;
                    return Math.Floor(DateSerial.FromTicks(date.Ticks,a));
                }
                private double ToMonthEndSerial(DateTime date)
                {
                    int a=DateSerial.DaysInMonth(date.Month-1,date.Year);
                    date=date.AddDays(a-date.Day);
                    return ToSerial(date);
                }
                /// <summary>
                /// Sets fromValue to the first serial of the period that lies offset periods away from
                /// the current date. Sets toValue to the first serial after that period. offset is 1 for
                /// next, 0 for this and -1 for last. A period value not listed leaves both fields
                /// as they were.
                /// </summary>
                private void SetPeriod(DynamicPeriod period,int offset)
                {
                    // Every case reads the current date once, here, so fromValue and toValue both
                    // come from the same instant, even near midnight.
                    DateTime 
                        now=CalcEngine.GetNow();
                    switch(period)
                    {
                        case DynamicPeriod.Day: //日
                            // Example: with offset -1 and now at 3:15 PM on a day whose serial is
                            // 45000, fromValue is 44999 and toValue 45000. ToSerial drops the time
                            // part.
                            fromValue=this.ToSerial(now.AddDays(offset));
                            this.toValue=fromValue+1;
                            break;

                        case DynamicPeriod.Week: //周
                            // DayOfWeek counts Sunday as 0, so subtracting it moves back to the
                            // Sunday that starts the week. On a Wednesday (3) with offset = 1, the
                            // offset is 7 - 3 = 4 days, which lands on the next Sunday. On a
                            // Sunday there is no shift.
                            int dayOfWeek=(int)now.DayOfWeek;
                            offset*=7;
                            if (0!=dayOfWeek)
                                offset-=dayOfWeek;
                            // Example: with offset -1 on a Wednesday, offset becomes -7 - 3 = -10,
                            // the Sunday that starts last week. toValue is that serial plus 7.
                            fromValue=this.ToSerial(now.AddDays(offset));
                            this.toValue=fromValue+7;
                            break;
                        case DynamicPeriod.Month: // mounth
                            // num1 is how many days the date lies past the 1st. Stepping back by
                            // it lands on the first day of the month before AddMonths runs, so the
                            // month shift never has to clip a day such as the 31st.
                            int num1=now.Day-1;
                            if (0!=num1)
                                now=now.AddDays(-num1);
                            // Example: on the 15th of the third month with offset -1, now becomes
                            // the 1st of month 3, then the 1st of month 2. fromValue is the serial
                            // of that day and toValue the serial of the 1st of month 3.
                            now=now.AddMonths(offset);
                            fromValue=this.ToSerial(now);
                            // toValue comes from the next month's first day rather than from
                            // fromValue plus a count, because months differ in length.
                            this.toValue=this.ToSerial(now.AddMonths(1));
                            break;
                        case DynamicPeriod.Quarter:
                            // As in the month case, the date is first moved back to the 1st of its
                            // month.
                            int num2=now.Day-1;
                            if (0!=num2)
                                now=now.AddDays(-num2);
                            offset*=3;
                            // (Month - 1) % 3 is how many months the current month lies past the
                            // start of its quarter, so subtracting it reaches the quarter's first
                            // month. Example: for any day in month 5 with offset 0, the date goes
                            // to the 1st of month 5 and offset becomes 0 - 1 = -1, giving the 1st
                            // of month 4 as fromValue and the 1st of month 7 as toValue. With
                            // offset 1 the shift is 3 - 1 = 2, giving months 7 to 10.
                            offset-= (now.Month-1)%3;
                            now=now.AddMonths(offset);
                            this.fromValue=this.ToSerial(now);
                            this.toValue=this.ToSerial(now.AddMonths(3));
                            break;
                        case DynamicPeriod.Year:
                            // Example: when now is in year Y and offset is -1, the range runs from
                            // January 1 of Y - 1 to January 1 of Y.
                            int year=now.Year+offset;
                            fromValue=this.ToSerial(new DateTime(year,1,1));
                            this.toValue=this.ToSerial(new DateTime(year+1,1,1));
                            break;
                    }
                }
                internal override void bmf()
                {
                    // a is the auto filter that owns this criterion's column and b is its
                    // worksheet. Only the average cases use them.
                    AutoFilterImpl a=this.cmy.owner;
                    Worksheet b=a.owner;
                    // Only the listed cases set fromValue or toValue. The AllDatesInPeriod quarter
                    // and month criteria and the default value fall through and leave both fields
                    // unchanged.
                    switch(criteria)
                    {
                        case DynamicFilterCriteria.AboveAverage:
                        case DynamicFilterCriteria.BelowAverage:
                            // The average covers this column from the row below filterRange.MinRow
                            // through MaxRow, so the top row of the range is left out. The sheet
                            // column is MinColumn plus columnIndex: a range starting at column 2
                            // with columnIndex 3 averages column 5. Only fromValue is set here, so
                            // toValue keeps its earlier value.
                            this.fromValue=b.ComputeAverage(a.filterRange.MinColumn+this.cmy.columnIndex,a.filterRange.MinRow+1,a.filterRange.MaxRow);
                            break;
                        case DynamicFilterCriteria.Tomorrow:
                            this.SetPeriod(DynamicPeriod.Day,1);
                            break;
                        case DynamicFilterCriteria.Today:
                            this.SetPeriod(DynamicPeriod.Day,0);
                            break;
                        case DynamicFilterCriteria.Yesterday:
                            this.SetPeriod(DynamicPeriod.Day,-1);
                            break;
                        case DynamicFilterCriteria.NextWeek:
                            this.SetPeriod(DynamicPeriod.Week,1);
                            break;
                        case DynamicFilterCriteria.ThisWeek:
                            this.SetPeriod(DynamicPeriod.Week,0);
                            break;
                        case DynamicFilterCriteria.LastWeek:
                            this.SetPeriod(DynamicPeriod.Week,-1);
                            break;
                        case DynamicFilterCriteria.NextMonth:
                            this.SetPeriod(DynamicPeriod.Month,1);
                            break;
                        case DynamicFilterCriteria.ThisMonth:
                            this.SetPeriod(DynamicPeriod.Month,0);
                            break;
                        case DynamicFilterCriteria.LastMonth:
                            this.SetPeriod(DynamicPeriod.Month,-1);
                            break;
                        case DynamicFilterCriteria.NextQuarter:
                            this.SetPeriod(DynamicPeriod.Quarter,1);
                            break;
                        case DynamicFilterCriteria.ThisQuarter:
                            this.SetPeriod(DynamicPeriod.Quarter,0);
                            break;
                        case DynamicFilterCriteria.LastQuarter:
                            this.SetPeriod(DynamicPeriod.Quarter,-1);
                            break;
                        case DynamicFilterCriteria.NextYear:
                            this.SetPeriod(DynamicPeriod.Year,1);
                            break;
                        case DynamicFilterCriteria.ThisYear:
                            this.SetPeriod(DynamicPeriod.Year,0);
                            break;
                        case DynamicFilterCriteria.LastYear:
                            this.SetPeriod(DynamicPeriod.Year,-1);
                            break;
                        case DynamicFilterCriteria.YearToDate:
                            // The year-to-date range runs from January 1 of the current year to
                            // the serial of tomorrow. Today's serial therefore lies below toValue:
                            // on the 10th of a month, toValue is the serial of the 11th.
                            DateTime now=CalcEngine.GetNow();
                            DateTime dateTime=now.AddDays(1);
                            int year=now.Year;
                            this.fromValue=this.ToSerial(new DateTime(year,1,1));
                            this.toValue=this.ToSerial(dateTime);
                            break;
                    }
                }
                internal override void bmh(XmlPartWriter writer)
                {
                    // Writes one dynamicFilter element. The type attribute is always written. val
                    // and maxVal are written only when the matching bound is not NaN, so NaN marks
                    // a bound as unset.
                    writer.WriteStartElement("dynamicFilter");
                    writer.WriteAttribute("type",FormatCriteria(writer,this.criteria));
                    if (!Double.IsNaN(this.fromValue))
                        writer.WriteNumberAttribute("val",fromValue);
                    if (!double.IsNaN(this.toValue))
                        writer.WriteNumberAttribute("maxVal",this.toValue);
                    writer.WriteEndElement();
                }
                /// <summary>
                /// Maps the type attribute text to a criterion. The string switch compares exactly,
                /// so "Today" is not accepted where "today" is. The text "null" yields the enum's
                /// default value.
                /// </summary>
                private static DynamicFilterCriteria ParseCriteria(StyleElementReader reader,string value)
                {
                    switch(value)
                    {
                        case "null":
                            return default(DynamicFilterCriteria);
                        case "aboveAverage":
                            return DynamicFilterCriteria.AboveAverage;
                        case "belowAverage":
                            return DynamicFilterCriteria.BelowAverage;
                        case "tomorrow":
                            return DynamicFilterCriteria.Tomorrow;
                        case "today":
                            return DynamicFilterCriteria.Today;
                        case "yesterday":
                            return DynamicFilterCriteria.Yesterday;
                        case "nextWeek":
                            return DynamicFilterCriteria.NextWeek;
                        case "thisWeek":
                            return DynamicFilterCriteria.ThisWeek;
                        case "lastWeek":
                            return DynamicFilterCriteria.LastWeek;
                        case "nextMonth":
                            return DynamicFilterCriteria.NextMonth;
                        case "thisMonth":
                            return DynamicFilterCriteria.ThisMonth;
                        case "lastMonth":
                            return DynamicFilterCriteria.LastMonth;
                        case "nextQuarter":
                            return DynamicFilterCriteria.NextQuarter;
                        case "thisQuarter":
                            return DynamicFilterCriteria.ThisQuarter;
                        case "lastQuarter":
                            return DynamicFilterCriteria.LastQuarter;
                        case "nextYear":
                            return DynamicFilterCriteria.NextYear;
                        case "thisYear":
                            return DynamicFilterCriteria.ThisYear;
                        case "lastYear":
                            return DynamicFilterCriteria.LastYear;
                        case "yearToDate":
                            return DynamicFilterCriteria.YearToDate;
                        case "Q1":
                            return DynamicFilterCriteria.AllDatesInPeriodQuarter1;
                        case "Q2":
                            return DynamicFilterCriteria.AllDatesInPeriodQuarter2;
                        case "Q3":
                            return DynamicFilterCriteria.AllDatesInPeriodQuarter3;
                        case "Q4":
                            return DynamicFilterCriteria.AllDatesInPeriodQuarter4;
                        case "M1":
                            return DynamicFilterCriteria.AllDatesInPeriodJanuary;
                        case "M2":
                            return DynamicFilterCriteria.AllDatesInPeriodFebruary;
                        case "M3":
                            return DynamicFilterCriteria.AllDatesInPeriodMarch;
                        case "M4":
                            return DynamicFilterCriteria.AllDatesInPeriodApril;
                        case "M5":
                            return DynamicFilterCriteria.AllDatesInPeriodMay;
                        case "M6":
                            return DynamicFilterCriteria.AllDatesInPeriodJune;
                        case "M7":
                            return DynamicFilterCriteria.AllDatesInPeriodJuly;
                        case "M8":
                            return DynamicFilterCriteria.AllDatesInPeriodAugust;
                        case "M9":
                            return DynamicFilterCriteria.AllDatesInPeriodSeptember;
                        case "M10":
                            return DynamicFilterCriteria.AllDatesInPeriodOctober;
                        case "M11":
                            return DynamicFilterCriteria.AllDatesInPeriodNovember;
                        case "M12":
                            return DynamicFilterCriteria.AllDatesInPeriodDecember;
                        default:
                            // Any other text marks the part as corrupt. The return after it runs
                            // only if ThrowCorrupt returns.
                            reader.ThrowCorrupt();
                            return default(DynamicFilterCriteria);
                    }
                }
                /// <summary>
                /// Gives back the text that ParseCriteria maps to each listed value, so a written
                /// criterion reads back unchanged. The default value and any unlisted value are
                /// both written as "null", which reads back as the default.
                /// </summary>
                private static string FormatCriteria(XmlPartWriter writer,DynamicFilterCriteria criteria)
                {
                    switch(criteria)
                    {
                        case default(DynamicFilterCriteria):
                            return "null";
                        case DynamicFilterCriteria.AboveAverage:
                            return "aboveAverage";
                        case DynamicFilterCriteria.BelowAverage:
                            return "belowAverage";
                        case DynamicFilterCriteria.Tomorrow:
                            return "tomorrow";
                        case DynamicFilterCriteria.Today:
                            return "today";
                        case DynamicFilterCriteria.Yesterday:
                            return "yesterday";
                        case DynamicFilterCriteria.NextWeek:
                            return "nextWeek";
                        case DynamicFilterCriteria.ThisWeek:
                            return "thisWeek";
                        case DynamicFilterCriteria.LastWeek:
                            return "lastWeek";
                        case DynamicFilterCriteria.NextMonth:
                            return "nextMonth";
                        case DynamicFilterCriteria.ThisMonth:
                            return "thisMonth";
                        case DynamicFilterCriteria.LastMonth:
                            return "lastMonth";
                        case DynamicFilterCriteria.NextQuarter:
                            return "nextQuarter";
                        case DynamicFilterCriteria.ThisQuarter:
                            return "thisQuarter";
                        case DynamicFilterCriteria.LastQuarter:
                            return "lastQuarter";
                        case DynamicFilterCriteria.NextYear:
                            return "nextYear";
                        case DynamicFilterCriteria.ThisYear:
                            return "thisYear";
                        case DynamicFilterCriteria.LastYear:
                            return "lastYear";
                        case DynamicFilterCriteria.YearToDate:
                            return "yearToDate";
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                            return "Q1";
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                            return "Q2";
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                            return "Q3";
                        case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                            return "Q4";
                        case DynamicFilterCriteria.AllDatesInPeriodJanuary:
                            return "M1";
                        case DynamicFilterCriteria.AllDatesInPeriodFebruary:
                            return "M2";
                        case DynamicFilterCriteria.AllDatesInPeriodMarch:
                            return "M3";
                        case DynamicFilterCriteria.AllDatesInPeriodApril:
                            return "M4";
                        case DynamicFilterCriteria.AllDatesInPeriodMay:
                            return "M5";
                        case DynamicFilterCriteria.AllDatesInPeriodJune:
                            return "M6";
                        case DynamicFilterCriteria.AllDatesInPeriodJuly:
                            return "M7";
                        case DynamicFilterCriteria.AllDatesInPeriodAugust:
                            return "M8";
                        case DynamicFilterCriteria.AllDatesInPeriodSeptember:
                            return "M9";
                        case DynamicFilterCriteria.AllDatesInPeriodOctober:
                            return "M10";
                        case DynamicFilterCriteria.AllDatesInPeriodNovember:
                            return "M11";
                        case DynamicFilterCriteria.AllDatesInPeriodDecember:
                            return "M12";
                        default:
                            return "null";
                    }
                }
                /// <summary>
                /// Period kinds for SetPeriod. Each next, this or last criterion picks one of these
                /// together with an offset of 1, 0 or -1.
                /// </summary>
                private enum DynamicPeriod
                {
                    Day,
                    Week,
                    Month,
                    Quarter,
                    Year
                }
            }
            /// <summary>
            /// Matches cells by the icon state resolved for them. A null icon stands for the
            /// no-icon filter: bmc reports it as NoIcon, and HasMatchingIcon keeps the cells whose
            /// icon is NoCellIcon.
            /// </summary>
            internal class IconFilter : CriteriaBase
            {
                /// <summary>
                /// The selected icon, or null when the filter keeps cells that show no icon.
                /// </summary>
                private IconReference icon;
                internal IconFilter(AutoFilterColumn column) : base(column)
                {
                }
                internal IconFilter(AutoFilterColumn column,IconReference icon) : base(column)
                {
                    this.icon=icon;
                }
                /// <summary>
                /// The copy gets a new icon reference, created from the target column's workbook
                /// icon-set collection with the same set and index, so it is tied to that
                /// workbook's collection rather than sharing this object. A null icon stays null.
                /// </summary>
                internal override CriteriaBase CopyFor(AutoFilterColumn column)
                {
                    IconFilter a=new IconFilter(column);
                    if (null!=this.icon)
                        a.icon=((IconReference.IconSetEntry.IconSetCollection)column.owner.owner.ckd.IconSets).Create(this.icon.GetIconSet(),this.icon.GetIndex()); // V1 坪.ょ() = the workbook's icon-set table
                    return a;
                }
                internal override RuleComparer.AreaOperation ᾏ()
                {
                    return RuleComparer.AreaOperation.삾;
                }
                internal override bool NeedsAutoFilter12Record()
                {
                    return false;
                }
                /// <summary>
                /// The operator depends only on whether an icon is set.
                /// </summary>
                internal override AutoFilterOperator bmc()
                {
                    if (null==this.icon)
                        return AutoFilterOperator.NoIcon;
                    return AutoFilterOperator.Icon;
                }
                /// <summary>
                /// The criterion value is the icon reference itself, which is null for the no-icon
                /// filter.
                /// </summary>
                internal override object bmd()
                {
                    return this.icon;
                }
                /// <summary>
                /// Each matching overload ignores the cell value it receives and defers to
                /// HasMatchingIcon. The match depends on the cell's resolved icon, not on whether
                /// the cell holds text, a number, a logical or an error.
                /// </summary>
                internal override bool bmj(int row,int column)
                {
                    return this.HasMatchingIcon(row,column);
                }
                internal override bool ᵰ(int row,int column,EscapedNameBuffer text)
                {
                    return this.HasMatchingIcon(row,column);
                }
                internal override bool bme(int row,int column,double number)
                {
                    return this.HasMatchingIcon(row,column);
                }
                internal override bool ḥ(int row,int column,bool logical)
                {
                    return this.HasMatchingIcon(row,column);
                }
                internal override bool Ớ(int row,int column,ValueError error)
                {
                    return this.HasMatchingIcon(row,column);
                }
                private bool HasMatchingIcon(int row,int column)
                {
                    // ResolveBorders fills in the data bar, the icon state and two flags for the
                    // cell, starting from defaults. Only the icon state c is used here.
                    Worksheet a=this.cmy.owner.owner;
                    CellDataBar b=CellDataBar.Default;
                    CellIconState c=CellIconState.Default;
                    bool d=false;
                    bool flag2=false;
                    a.ResolveBorders(row,column,ref b,ref c,ref d,ref flag2);
                    // For an icon filter, the cell matches when its icon equals the selected one.
                    // For the no-icon filter, it matches when the cell resolves to NoCellIcon.
                    if (this.bmc()==AutoFilterOperator.Icon)
                        return c.icon==this.icon.GetIcon();
                    return c.icon==SpreadsheetGear.Icon.NoCellIcon;
                }
                /// <summary>
                /// Reads an iconFilter element's attributes. Any attribute other than iconSet and
                /// iconId is reported as corrupt.
                /// </summary>
                internal void ReadXml(StyleElementReader reader)
                {
                    // ThreeArrows is the set used when iconSet is absent, and -1 marks iconId as
                    // absent.
                    IconSet 
                        iconSet=IconSet.ThreeArrows;
                    int num1=-1;
                    reader.ForEachAttribute(delegate ()
                    {
                        switch(reader.CurrentLocalName())
                        {
                            case "iconSet":
                                iconSet=IconReference.IconSetNames.FromName(((XmlPartReader)reader).GetValue());
                                break;
                            case "iconId":
                                num1=((XmlPartReader)reader).ReadInt();
                                break;
                            default:
                                reader.ThrowCorrupt();
                                break;
                        }
                    });
                    // Without iconId the icon keeps its current value, which is null for a filter
                    // made with the one-argument constructor, giving the no-icon filter. Example:
                    // with iconSet absent and iconId 2, entry 2 of the ThreeArrows set is chosen.
                    // The as cast leaves icon null if that entry is not an IconReference.
                    if (-1!=num1)
                        this.icon=this.Workbook.IconSets[iconSet][num1] as IconReference;
                }
                /// <summary>
                /// Writes the shape that ReadXml expects. For the no-icon filter it writes
                /// ThreeArrows and omits iconId, which ReadXml reads back as no icon.
                /// </summary>
                internal override void bmh(XmlPartWriter writer)
                {
                    writer.WriteStartElement("iconFilter");
                    IconSet a;
                    int b;
                    if (this.bmc()==AutoFilterOperator.Icon)
                    {
                        a=this.icon.GetIconSet();
                        b=this.icon.GetIndex();
                    }
                    else
                    {
                        a=IconSet.ThreeArrows;
                        b=-1;
                    }
                    writer.WriteAttribute("iconSet",IconReference.IconSetNames.ToName(a));
                    if (-1!=b)
                        writer.WriteIntAttribute("iconId",b);
                    writer.WriteEndElement();
                }
                /// <summary>
                /// The workbook of the worksheet that owns this filter, reached through the column
                /// and the auto filter.
                /// </summary>
                private IWorkbook Workbook
                {
                    get
                    {
                        return this.cmy.owner.owner.ckd;
                    }
                }
            }
            /// <summary>
            /// Holds the filter columns of one auto filter and exposes them through IFilters.
            /// </summary>
            internal class AutoFilterColumnList : List<AutoFilterColumn>,IFilters
            {
                /// <summary>
                /// capacity only presizes the list; the list starts empty.
                /// </summary>
                internal AutoFilterColumnList(int capacity) : base(capacity)
                {

                }
                /// <summary>
                /// Explicit IFilters indexer. Each stored AutoFilterColumn is an IFilter, so the
                /// cast holds for any item. An out-of-range index throws
                /// ArgumentOutOfRangeException from List.
                /// </summary>
                IFilter IFilters.this[int A_0]
                {
                    get
                    {
                        return (IFilter)base[A_0];
                    }
                }
                /// <summary>
                /// Runs ApplyToRows on each column in list order.
                /// </summary>
                internal void EvaluateAll()
                {
                    for (int index=0; index<Count; index++)
                    {
                        base[index].ApplyToRows();
                    }
                }
                /// <summary>
                /// Calls Clear(true) on every column.
                /// </summary>
                internal void ClearAll()
                {
                    for (int index=0; index<Count; index++)
                    {
                        base[index].Clear(true);
                    }
                }
            }
            /// <summary>
            /// The members use even values. Code that stores or compares these numbers relies on
            /// them, so keep them unchanged. They give how a criterion value is stored: 0 none,
            /// 2 RK number, 4 double, 6 string, 8 logical or error, 12 blanks, 14 non-blanks.
            /// </summary>
            internal enum CriteriaType
            {
                None,
                RkNumber=2,
                Double=4,
                String=6,
                LogicalOrError=8,
                식=10,
                Blanks=12,
                NonBlanks=14
            }
            /// <summary>
            /// The values start at 1, so 0 does not name any operator: 1 is less than, 2 equal,
            /// 3 less than or equal, 4 greater than, 5 not equal and 6 greater than or equal.
            /// </summary>
            internal enum CriteriaOperator
            {
                LessThan=1,
                Equal,
                LessThanOrEqual,
                GreaterThan,
                NotEqual,
                GreaterThanOrEqual
            }
            /// <summary>
            /// The comparison of one criterion, with the values of CriteriaOperator.
            /// </summary>
            internal enum CriteriaSide
            {
                LessThan=1,
                Equal,
                LessThanOrEqual,
                GreaterThan,
                NotEqual,
                GreaterThanOrEqual
            }
        }
    }
    /// <summary>
    /// Exposes one shared instance per error kind as an IValue of type Error. The constructor is
    /// private and only the table below creates instances, so each error kind has exactly one
    /// object.
    /// </summary>
    internal sealed class ErrorValue : IValue
    {
        /// <summary>
        /// The table is indexed by the integer value of ValueError: FromError reads slot
        /// (int)error, so each instance must sit at the slot that matches its error's value. Slot 0
        /// holds null. The named fields are assigned inside this initializer, and their
        /// declarations below have no initializer, so they keep these instances.
        /// </summary>
        internal static readonly ErrorValue[] ErrorValues=new ErrorValue[8]
        {
            null,
            NullError=new ErrorValue(ValueError.Null),
            DivZeroError=new ErrorValue(ValueError.Div0),
            ValueMismatchError=new ErrorValue(ValueError.Value),
            RefError=new ErrorValue(ValueError.Ref),
            NameError=new ErrorValue(ValueError.Name),
            NumError=new ErrorValue(ValueError.Num),
            NaError=new ErrorValue(ValueError.NA)
        };
        internal static readonly ErrorValue NullError;
        internal static readonly ErrorValue DivZeroError;
        internal static readonly ErrorValue ValueMismatchError;
        internal static readonly ErrorValue RefError;
        internal static readonly ErrorValue NameError;
        internal static readonly ErrorValue NumError;
        internal static readonly ErrorValue NaError;
        private ValueError error;
        ValueError IValue.Error
        {
            get
            {
                return this.error;
            }
        }
        /// <summary>
        /// Every member that is not about the error returns an empty result: null text or formula,
        /// false, NaN or a cleared builder.
        /// </summary>
        string IValue.Formula
        {
            get
            {
                return null;
            }
        }
        bool IValue.HasFormula
        {
            get
            {
                return false;
            }
        }
        bool IValue.Logical
        {
            get
            {
                return false;
            }
        }
        double IValue.Number
        {
            get
            {
                return double.NaN;
            }
        }
        string IValue.Text
        {
            get
            {
                return null;
            }
        }
        SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
        {
            get
            {
                return SpreadsheetGear.Advanced.Cells.ValueType.Error;
            }
        }
        /// <summary>
        /// Both builder methods set Length to 0, so the caller's builder ends up empty rather than
        /// untouched.
        /// </summary>
        void IValue.GetFormula(StringBuilder builder)
        {
            builder.Length=0;
        }
        void IValue.GetText(StringBuilder builder)
        {
            builder.Length=0;
        }
        /// <summary>
        /// Returns the shared instance for error. A value that converts to 0 yields null, and a
        /// value below 0 or above 7 throws IndexOutOfRangeException.
        /// </summary>
        internal static ErrorValue FromError(ValueError error)
        {
            return ErrorValues[(int)error];
        }
        private ErrorValue(ValueError error)
        {
            this.error=error;
        }
    }
    /// <summary>
    /// Reads a cell's value through a navigator to one row of a column block, so each property
    /// reflects the cell's current contents rather than a snapshot.
    /// </summary>
    internal sealed class CellReferenceValue : IValue
    {
        private CellColumn.Navigator reference;
        ValueError IValue.Error
        {
            get
            {
                // Each getter finds the cell's storage object with GetCells()[GetDataIndex()] and
                // passes the navigator by ref, together with its cell slot where needed, to that
                // object's accessor.
                return reference.GetCells()[reference.GetDataIndex()].GetError(ref reference,ref reference.GetCellSlots()[reference.GetDataIndex()]);
            }
        }
        string IValue.Formula
        {
            get
            {
                return reference.GetCells()[reference.GetDataIndex()].GetFormulaText(ref reference);
            }
        }
        bool IValue.HasFormula
        {
            // Reports a formula for every instance, whatever the cell holds.
            get
            {
                return true;
            }
        }
        bool IValue.Logical
        {
            get
            {
                return reference.GetCells()[reference.GetDataIndex()].GetLogical(ref reference,ref reference.GetCellSlots()[reference.GetDataIndex()]);
            }
        }
        double IValue.Number
        {
            get
            {
                return reference.GetCells()[reference.GetDataIndex()].GetNumber(ref reference,ref reference.GetCellSlots()[reference.GetDataIndex()]);
            }
        }
        string IValue.Text
        {
            get
            {
                return reference.GetCells()[reference.GetDataIndex()].GetText(ref reference,ref reference.GetCellSlots()[reference.GetDataIndex()]);
            }
        }
        SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
        {
            get
            {
                return reference.GetCells()[reference.GetDataIndex()].GetValueType(reference.GetDependencies(),reference.GetRow());
            }
        }
        void IValue.GetFormula(StringBuilder builder)
        {
            reference.GetCells()[reference.GetDataIndex()].GetFormulaText(ref reference,builder);
        }
        void IValue.GetText(StringBuilder builder)
        {
            reference.GetCells()[reference.GetDataIndex()].GetText(ref reference,ref reference.GetCellSlots()[reference.GetDataIndex()],builder,reference.GetRow());
        }
        /// <summary>
        /// Two instances are equal when their navigators point at the same column object, compared
        /// by reference through the object casts, and at the same row.
        /// </summary>
        public override bool Equals(object obj)
        {
            CellReferenceValue a=obj as CellReferenceValue;
            return null!=a
                &&(object)reference.GetColumn()==(object)a.reference.GetColumn()
                &&reference.GetRow()==a.reference.GetRow();
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Builds the navigator once; every later read goes through it.
        /// </summary>
        internal CellReferenceValue(CellColumn block,int row)
        {
            this.reference=new CellColumn.Navigator(block,row);
        }
    }
    /// <summary>
    /// Only two instances exist, TrueValue and FalseValue, and FromBoolean hands them out. The
    /// constructor is private, so instances can be compared by reference.
    /// </summary>
    internal sealed class LogicalValue : IValue
    {
        private static readonly LogicalValue TrueValue=new LogicalValue(true);
        private static readonly LogicalValue FalseValue=new LogicalValue(false);
        private bool logical;
        ValueError IValue.Error
        {
            get
            {
                return ValueError.None;
            }
        }
        string IValue.Formula
        {
            get
            {
                return null;
            }
        }
        bool IValue.HasFormula
        {
            get
            {
                return false;
            }
        }
        bool IValue.Logical
        {
            get
            {
                return this.logical;
            }
        }
        double IValue.Number
        {
            get
            {
                // A logical reports NaN as its number, not 1 or 0.
                return double.NaN;
            }
        }
        string IValue.Text
        {
            get
            {
                return null;
            }
        }
        SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
        {
            get
            {
                return SpreadsheetGear.Advanced.Cells.ValueType.Logical;
            }
        }
        void IValue.GetFormula(StringBuilder builder)
        {
            builder.Length=0;
        }
        void IValue.GetText(StringBuilder builder)
        {
            builder.Length=0;
        }
        private LogicalValue(bool logical)
        {
            this.logical=logical;
        }
        internal static LogicalValue FromBoolean(bool value)
        {
            if (!value)
                return FalseValue;
            return TrueValue;
        }
    }
    /// <summary>
    /// Wraps one double as an IValue of type Number and compares instances by value.
    /// </summary>
    internal sealed class NumberValue : IValue
    {
        private double number;
        ValueError IValue.Error
        {
            get
            {
                return ValueError.None;
            }
        }
        string IValue.Formula
        {
            get
            {
                return null;
            }
        }
        bool IValue.HasFormula
        {
            get
            {
                return false;
            }
        }
        bool IValue.Logical
        {
            get
            {
                return false;
            }
        }
        double IValue.Number
        {
            get
            {
                return this.number;
            }
        }
        string IValue.Text
        {
            get
            {
                return null;
            }
        }
        SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
        {
            get
            {
                return SpreadsheetGear.Advanced.Cells.ValueType.Number;
            }
        }
        void IValue.GetFormula(StringBuilder builder)
        {
            builder.Length=0;
        }
        void IValue.GetText(StringBuilder builder)
        {
            builder.Length=0;
        }
        /// <summary>
        /// Equality uses ==, so a NaN number is never equal to another NaN, and 0.0 equals -0.0.
        /// </summary>
        public override bool Equals(object obj)
        {
            NumberValue a=obj as NumberValue;
            return null!=a&&this.number==a.number;
        }
        public override int GetHashCode()
        {
            // Hashes the stored number through HashHelper.Combine with seed 1.
            return HashHelper.Combine(1,ref this.number);
        }
        /// <summary>
        /// Unlike ErrorValue and LogicalValue, each call makes a new instance.
        /// </summary>
        internal NumberValue(double number)
        {
            this.number=number;
        }
    }
}
