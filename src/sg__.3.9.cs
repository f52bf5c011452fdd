using System;
using System.Collections.Generic;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_呝 : sg_悀, IWorksheet, ISheet, IPrintable, IValues, IWorksheetWindowInfos, sg_誃, ITab, sg_粂<sg_呝>
{
    internal partial class AutoFilterImpl : IAutoFilter
    {
        internal partial class ColumnFilter : IFilter
        {
            internal partial class DynamicFilter : ColumnFilterBase
            {
                /// <summary>
                /// Sets lowerBound and 黌 to a window that starts A_1 periods from the current one
                /// (0 is this period, 1 the next, -1 the last); every start date is first moved to
                /// the period's first day so whole periods are covered, and each value is passed
                /// through 鳮 before it is stored.
                /// </summary>
                private void SetPeriod(DynamicPeriod A_0, int A_1)
                {
                    // The local clock is read on every call, so the bounds move with the current
                    // date and must be recomputed when the day changes.
                    DateTime now = DateTime.Now;
                    switch (A_0)
                    {
                        // Day: lowerBound comes from now shifted by A_1 days and 黌 is exactly one
                        // more, so Yesterday (A_1 = -1) gives the window from yesterday to today.
                        case DynamicPeriod.Day:
                            this.lowerBound = this.鳮(now.AddDays((double)A_1));
                            this.黌 = this.lowerBound + 1.0;
                            break;
                        case DynamicPeriod.Week:
                            {
                                // DayOfWeek is 0 on Sunday, so subtracting it moves the start back
                                // to the Sunday of the target week; on a Wednesday (3) with A_1 =
                                // 1 the shift is 7 - 3 = 4 days, which lands on the coming Sunday,
                                // and with A_1 = -1 it is -10.
                                int num = (int)now.DayOfWeek;
                                A_1 *= 7;
                                if (num > 0)
                                {
                                    A_1 -= num;
                                }
                                this.lowerBound = this.鳮(now.AddDays((double)A_1));
                                // A week window is always the start plus 7, with no further call
                                // to 鳮.
                                this.黌 = this.lowerBound + 7.0;
                                break;
                            }
                        case DynamicPeriod.Month:
                            {
                                // Moving to day 1 before AddMonths keeps the month step exact:
                                // AddMonths clamps to the last valid day, so day 31 of month 1
                                // plus one month would land inside month 2 instead of on its first
                                // day.
                                int num2 = now.Day - 1;
                                if (num2 > 0)
                                {
                                    now = now.AddDays((double)(-(double)num2));
                                }
                                // On day 31 of month 1 with A_1 = 1, now becomes day 1 of month 1,
                                // then day 1 of month 2, and 黌 comes from day 1 of month 3.
                                now = now.AddMonths(A_1);
                                this.lowerBound = this.鳮(now);
                                this.黌 = this.鳮(now.AddMonths(1));
                                break;
                            }
                        case DynamicPeriod.Quarter:
                            {
                                // As for months, the date is first put on day 1 so the month
                                // arithmetic below cannot be clamped.
                                int num3 = now.Day - 1;
                                if (num3 > 0)
                                {
                                    now = now.AddDays((double)(-(double)num3));
                                }
                                A_1 *= 3;
                                // Subtracting (Month - 1) % 3 moves back to the first month of the
                                // current quarter; on day 20 of month 5 with A_1 = 0 the shift is
                                // -1, giving month 4 to month 7, and with A_1 = -1 it is -4,
                                // giving month 1 to month 4.
                                A_1 -= (now.Month - 1) % 3;
                                now = now.AddMonths(A_1);
                                this.lowerBound = this.鳮(now);
                                this.黌 = this.鳮(now.AddMonths(3));
                                break;
                            }
                        // Year and any other period value fall here: the window runs from 1
                        // January of the target year to 1 January of the year after.
                        default:
                            {
                                int year = now.Year + A_1;
                                this.lowerBound = this.鳮(new DateTime(year, 1, 1));
                                this.黌 = this.鳮(new DateTime(year + 1, 1, 1));
                                break;
                            }
                    }
                }

                /// <summary>
                /// Recomputes the stored bounds from criteria; date criteria go through SetPeriod,
                /// average criteria store a sheet result in lowerBound only, and every other value
                /// leaves both fields as they are.
                /// </summary>
                internal override void ApplyCriteria()
                {
                    AutoFilterImpl autoFilter = this.chf.cgy;
                    sg_呝 sheet = autoFilter.sheet;
                    DynamicFilterCriteria dynamicFilterCriteria = this.criteria;
                    // The enum order of DynamicFilterCriteria splits the switch: values up to
                    // NextMonth are handled here and all later ones in the else branch, so
                    // reordering the enum would move cases between branches.
                    if (dynamicFilterCriteria <= DynamicFilterCriteria.NextMonth)
                    {
                        if (dynamicFilterCriteria != DynamicFilterCriteria.AboveAverage)
                        {
                            switch (dynamicFilterCriteria)
                            {
                                // BelowAverage and AboveAverage make the same sheet.ꂪ call, built
                                // from the autofilter range and this column's chf.cgz, and only
                                // replace lowerBound; 黌 keeps whatever value it had.
                                case DynamicFilterCriteria.BelowAverage:
                                    this.lowerBound = sheet.ꂪ(autoFilter.range.龻() + this.chf.cgz, autoFilter.range.ꜳ() + 1, autoFilter.range.ꠢ());
                                    break;
                                case DynamicFilterCriteria.Tomorrow:
                                    this.SetPeriod(DynamicPeriod.Day, 1);
                                    break;
                                case DynamicFilterCriteria.Today:
                                    this.SetPeriod(DynamicPeriod.Day, 0);
                                    break;
                                case DynamicFilterCriteria.Yesterday:
                                    this.SetPeriod(DynamicPeriod.Day, -1);
                                    break;
                                case DynamicFilterCriteria.NextWeek:
                                    this.SetPeriod(DynamicPeriod.Week, 1);
                                    break;
                                case DynamicFilterCriteria.ThisWeek:
                                    this.SetPeriod(DynamicPeriod.Week, 0);
                                    break;
                                case DynamicFilterCriteria.LastWeek:
                                    this.SetPeriod(DynamicPeriod.Week, -1);
                                    break;
                                case DynamicFilterCriteria.NextMonth:
                                    this.SetPeriod(DynamicPeriod.Month, 1);
                                    break;
                            }
                        }
                        else
                        {
                            // AboveAverage stores the same sheet result as BelowAverage; how the
                            // two are told apart is left to the code that reads criteria later.
                            this.lowerBound = sheet.ꂪ(autoFilter.range.龻() + this.chf.cgz, autoFilter.range.ꜳ() + 1, autoFilter.range.ꠢ());
                        }
                    }
                    else
                    {
                        switch (dynamicFilterCriteria)
                        {
                            case DynamicFilterCriteria.ThisMonth:
                                this.SetPeriod(DynamicPeriod.Month, 0);
                                return;
                            case DynamicFilterCriteria.LastMonth:
                                this.SetPeriod(DynamicPeriod.Month, -1);
                                return;
                            case DynamicFilterCriteria.NextQuarter:
                                this.SetPeriod(DynamicPeriod.Quarter, 1);
                                return;
                            case DynamicFilterCriteria.ThisQuarter:
                                this.SetPeriod(DynamicPeriod.Quarter, 0);
                                return;
                            case DynamicFilterCriteria.LastQuarter:
                                this.SetPeriod(DynamicPeriod.Quarter, -1);
                                return;
                            case DynamicFilterCriteria.NextYear:
                                this.SetPeriod(DynamicPeriod.Year, 1);
                                return;
                            case DynamicFilterCriteria.ThisYear:
                                this.SetPeriod(DynamicPeriod.Year, 0);
                                return;
                            case DynamicFilterCriteria.LastYear:
                                this.SetPeriod(DynamicPeriod.Year, -1);
                                return;
                            // Year to date runs from 1 January of this year to now plus one day,
                            // so the current day lies inside the window.
                            case DynamicFilterCriteria.YearToDate:
                                {
                                    DateTime now = DateTime.Now;
                                    int year = now.Year;
                                    this.lowerBound = this.鳮(new DateTime(year, 1, 1));
                                    this.黌 = this.鳮(now.AddDays(1.0));
                                    break;
                                }
                            // The fixed quarter and month criteria need no computed bounds, so
                            // both fields are left untouched.
                            case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
                            case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
                            case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
                            case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
                            case DynamicFilterCriteria.AllDatesInPeriodJanuary:
                            case DynamicFilterCriteria.AllDatesInPeriodFebruary:
                            case DynamicFilterCriteria.AllDatesInPeriodMarch:
                            case DynamicFilterCriteria.AllDatesInPeriodApril:
                            case DynamicFilterCriteria.AllDatesInPeriodMay:
                            case DynamicFilterCriteria.AllDatesInPeriodJune:
                            case DynamicFilterCriteria.AllDatesInPeriodJuly:
                            case DynamicFilterCriteria.AllDatesInPeriodAugust:
                            case DynamicFilterCriteria.AllDatesInPeriodSeptember:
                            case DynamicFilterCriteria.AllDatesInPeriodOctober:
                            case DynamicFilterCriteria.AllDatesInPeriodNovember:
                            case DynamicFilterCriteria.AllDatesInPeriodDecember:
                                break;
                            // Any criteria value not listed, including unknown numbers, leaves the
                            // bounds as they were.
                            default:
                                return;
                        }
                    }
                }

                /// <summary>
                /// Emits a dynamicFilter element whose type attribute comes from FormatCriteria,
                /// followed by the bounds that are set, and finishes with ꍷ().
                /// </summary>
                internal override void WriteTo(sg_툥 A_0)
                {
                    A_0.鷝("dynamicFilter");
                    A_0.鷝("type", FormatCriteria(A_0, this.criteria));
                    // A NaN bound produces no attribute, so a filter whose bounds were never
                    // computed writes only its type.
                    if (!double.IsNaN(this.lowerBound))
                    {
                        A_0.黌("val", this.lowerBound);
                    }
                    if (!double.IsNaN(this.黌))
                    {
                        A_0.黌("maxVal", this.黌);
                    }
                    A_0.ꍷ();
                }

                /// <summary>
                /// Maps the type attribute text to a criteria value with case-sensitive matches; it
                /// is the inverse of FormatCriteria, so every value that FormatCriteria names reads
                /// back as itself.
                /// </summary>
                private static DynamicFilterCriteria ParseCriteria(sg_턶 A_0, string A_1)
                {
                    switch (A_1)
                    {
                        // The literal text "null" maps to 0, the same value FormatCriteria writes
                        // as "null".
                        case "null":
                            return 0;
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
                    }
                    // Unrecognised text makes the reader's ꂪ() call and then yields 0, the same
                    // result as "null".
                    A_0.ꂪ();
                    return 0;
                }

                /// <summary>
                /// Gives the attribute text for a criteria value; the Q and M codes stand for the
                /// fixed quarter and month criteria.
                /// </summary>
                private static string FormatCriteria(sg_툥 A_0, DynamicFilterCriteria A_1)
                {
                    switch (A_1)
                    {
                        case 0:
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
                    }
                    // A value with no name here is written as "null", which ParseCriteria reads
                    // back as 0, so such a value does not survive a write and read.
                    return "null";
                }

                /// <summary>
                /// Carries the reader and the dynamic filter being filled, so ReadAttribute can
                /// store each attribute straight into Owner.
                /// </summary>
                private sealed class DynamicFilterReader
                {
                    public sg_턶 Reader;

                    public sg_呝.AutoFilterImpl.ColumnFilter.DynamicFilter Owner;

                    /// <summary>
                    /// Handles the attribute the reader is on, chosen by its name from 똣(); type
                    /// goes through ParseCriteria, and val and maxVal are read with 즾() into
                    /// lowerBound and 黌.
                    /// </summary>
                    internal void ReadAttribute()
                    {
                        switch (this.Reader.똣())
                        {
                            case "type":
                                this.Owner.criteria = DynamicFilter.ParseCriteria(this.Reader, this.Reader.칩());
                                return;
                            case "val":
                                this.Owner.lowerBound = this.Reader.즾();
                                return;
                            case "maxVal":
                                this.Owner.黌 = this.Reader.즾();
                                return;
                            default:
                                // Attributes with any other name are passed to 셗() and change
                                // nothing on Owner.
                                this.Reader.셗();
                                return;
                        }
                    }
                }

                /// <summary>
                /// Period kinds for SetPeriod; Year is reached through the default branch there, as
                /// is any value outside this list.
                /// </summary>
                private enum DynamicPeriod
                {
                    Day,
                    Week,
                    Month,
                    Quarter,
                    Year,
                }
            }

            /// <summary>
            /// Filters a column by the icon that formatting shows in each cell; the icon field
            /// being null means the filter selects cells that show no icon.
            /// </summary>
            internal class IconFilter : ColumnFilterBase
            {
                internal IconFilter(ColumnFilter A_0) : base(A_0)
                {
                }

                /// <summary>
                /// Starts the filter with an icon already chosen, so GetOperator reports Icon at
                /// once.
                /// </summary>
                internal IconFilter(ColumnFilter A_0, sg_脭 A_1) : base(A_0)
                {
                    this.icon = A_1;
                }

                /// <summary>
                /// Copies this filter onto another column; with no icon the clone also has none,
                /// and otherwise its icon is obtained again through the workbook that owns the new
                /// column.
                /// </summary>
                internal override ColumnFilterBase Clone(ColumnFilter A_0)
                {
                    IconFilter clone = new IconFilter(A_0);
                    if (this.icon != null)
                    {
                        // The icon's set and index (the same 黌() and 龻() pair that WriteTo stores)
                        // are passed to the destination workbook's ꕕ().鳮 to get the clone's icon.
                        clone.icon = A_0.cgy.sheet.Owner.ꕕ().鳮(this.icon.黌(), this.icon.龻());
                    }
                    return clone;
                }

                internal override sg_呝.CellFlags.CellFlag GetFilterKind()
                {
                    return sg_呝.CellFlags.CellFlag.黌;
                }

                internal override bool IsCustom()
                {
                    return false;
                }

                /// <summary>
                /// The operator comes only from whether an icon is held: Icon with one, NoIcon
                /// without.
                /// </summary>
                internal override AutoFilterOperator GetOperator()
                {
                    if (this.icon != null)
                    {
                        return AutoFilterOperator.Icon;
                    }
                    return AutoFilterOperator.NoIcon;
                }

                internal override object GetValue()
                {
                    return this.icon;
                }

                /// <summary>
                /// Asks the sheet for the icon shown at A_0, A_1 and compares it with the wanted
                /// icon, or with NoCellIcon when the filter holds none.
                /// </summary>
                private bool MatchesIcon(int A_0, int A_1)
                {
                    sg_呝 sheet = this.chf.cgy.sheet;
                    sg_띓 format = sg_띓.evq;
                    sg_롂 cellIcon = sg_롂.evt;
                    bool flag = false;
                    bool flag2 = false;
                    // format, cellIcon and both flags start from fixed defaults and are filled
                    // through ref by the sheet; only cellIcon.evu is used for the decision.
                    sheet.鳮(A_0, A_1, ref format, ref cellIcon, ref flag, ref flag2);
                    AutoFilterOperator autoFilterOperator = this.GetOperator();
                    // Without an icon the operator is NoIcon, so a cell matches exactly when it
                    // shows no icon.
                    if (autoFilterOperator != AutoFilterOperator.Icon)
                    {
                        return cellIcon.evu == SpreadsheetGear.Icon.NoCellIcon;
                    }
                    return cellIcon.evu == this.icon.鷝();
                }

                /// <summary>
                /// Every Matches overload ignores the cell value passed to it: icon filtering
                /// depends only on the icon the sheet reports, whatever the value's type.
                /// </summary>
                internal override bool Matches(int A_0, int A_1)
                {
                    return this.MatchesIcon(A_0, A_1);
                }

                internal override bool Matches(int A_0, int A_1, sg_ꝴ A_2)
                {
                    return this.MatchesIcon(A_0, A_1);
                }

                internal override bool Matches(int A_0, int A_1, double A_2)
                {
                    return this.MatchesIcon(A_0, A_1);
                }

                internal override bool Matches(int A_0, int A_1, bool A_2)
                {
                    return this.MatchesIcon(A_0, A_1);
                }

                internal override bool Matches(int A_0, int A_1, ValueError A_2)
                {
                    return this.MatchesIcon(A_0, A_1);
                }

                /// <summary>
                /// Reads the iconFilter attributes through IconFilterReader and then resolves the
                /// icon from the workbook's IconSets by set and index.
                /// </summary>
                internal void Read(sg_턶 A_0)
                {
                    IconFilterReader iconReader = new IconFilterReader();
                    iconReader.reader = A_0;
                    // These defaults match what WriteTo writes for a filter without an icon:
                    // ThreeArrows and no iconId.
                    iconReader.iconSet = IconSet.ThreeArrows;
                    iconReader.iconId = -1;
                    // ReadAttribute is handed to the reader as a delegate and fills iconSet and
                    // iconId from the attributes.
                    iconReader.reader.鳮(new sg_ャ(iconReader.ReadAttribute));
                    // With no iconId attribute the id stays -1 and the icon field is not changed,
                    // so a filter built without an icon keeps NoIcon.
                    if (iconReader.iconId != -1)
                    {
                        // The cast with as gives null if the found entry is not an sg_脭, leaving
                        // the filter with no icon.
                        this.icon = (this.GetWorkbook().IconSets[iconReader.iconSet][iconReader.iconId] as sg_脭);
                    }
                }

                /// <summary>
                /// Writes an iconFilter element whose iconSet attribute is always present and whose
                /// iconId appears only when an icon is held.
                /// </summary>
                internal override void WriteTo(sg_툥 A_0)
                {
                    A_0.鷝("iconFilter");
                    IconSet iconSet;
                    int iconIndex;
                    if (this.GetOperator() == AutoFilterOperator.Icon)
                    {
                        iconSet = this.icon.黌();
                        iconIndex = this.icon.龻();
                    }
                    else
                    {
                        // With no icon, ThreeArrows and -1 are used, so iconId is left out and
                        // Read later restores the NoIcon state.
                        iconSet = IconSet.ThreeArrows;
                        iconIndex = -1;
                    }
                    A_0.鷝("iconSet", sg_脭.abg.鳮(iconSet));
                    if (iconIndex != -1)
                    {
                        A_0.鳮("iconId", iconIndex);
                    }
                    A_0.ꍷ();
                }

                private IWorkbook GetWorkbook()
                {
                    return this.chf.cgy.sheet.Owner;
                }

                /// <summary>
                /// Holds the values collected while the iconFilter attributes are read; Read sets
                /// their defaults before any attribute is seen.
                /// </summary>
                private sealed class IconFilterReader
                {
                    public sg_턶 reader;

                    public IconSet iconSet;

                    public int iconId;

                    /// <summary>
                    /// iconSet is parsed from text by sg_脭.abg.鳮, the reverse of its use in
                    /// WriteTo; iconId is read with 쪭(); other attributes go to ꂪ().
                    /// </summary>
                    internal void ReadAttribute()
                    {
                        switch (this.reader.똣())
                        {
                            case "iconSet":
                                this.iconSet = sg_脭.abg.鳮(this.reader.칩());
                                return;
                            case "iconId":
                                this.iconId = this.reader.쪭();
                                return;
                            default:
                                this.reader.ꂪ();
                                return;
                        }
                    }
                }

                /// <summary>
                /// Null means no icon; GetOperator, MatchesIcon and WriteTo all branch on this.
                /// </summary>
                private sg_脭 icon;
            }

            /// <summary>
            /// The autofilter's column filters as a List that also serves as the public IFilters
            /// collection.
            /// </summary>
            internal class FilterColumnList : List<sg_呝.AutoFilterImpl.ColumnFilter>, IFilters
            {
                /// <summary>
                /// A_0 is the List capacity, not a count, so the list starts empty.
                /// </summary>
                internal FilterColumnList(int A_0) : base(A_0)
                {
                }

                /// <summary>
                /// Exposes entries as IFilter; an index outside the list throws as List indexing
                /// does.
                /// </summary>
                IFilter IFilters.this[int A_0]
                {
                    get
                    {
                        return base[A_0];
                    }
                }

                /// <summary>
                /// Calls 鳮(true) on each column filter in list order, using the count read before
                /// the loop.
                /// </summary>
                internal void UpdateAll()
                {
                    int count = this.Count;
                    for (int i = 0; i < count; i++)
                    {
                        base[i].鳮(true);
                    }
                }
            }

            /// <summary>
            /// Comparison operators numbered from 1, so 0 matches none of them.
            /// </summary>
            internal enum CustomOperator
            {
                Equal = 1,
                LessThan,
                LessThanOrEqual,
                NotEqual,
                GreaterThanOrEqual,
                GreaterThan,
            }

            /// <summary>
            /// Ordinals numbered from 1 to 6, with 0 matching none of them.
            /// </summary>
            internal enum FilterComparison
            {
                First = 1,
                Second,
                Third,
                Fourth,
                Fifth,
                Sixth,
            }

            /// <summary>
            /// Child element kinds with even values from 0 to 14; Unknown takes the last one.
            /// </summary>
            internal enum FilterElement
            {
                Filters,
                Top10 = 2,
                CustomFilters = 4,
                DynamicFilter = 6,
                ColorFilter = 8,
                IconFilter = 10,
                ExtLst = 12,
                Unknown = 14,
            }

            /// <summary>
            /// Dispatches each child element of a filter column to the ColumnFilter method that
            /// reads it.
            /// </summary>
            private sealed class ColumnFilterReader
            {
                public sg_턶 reader;

                public ColumnFilter filter;

                /// <summary>
                /// Chooses by the element name from 뜒(); each known name hands the same reader to
                /// its ColumnFilter method.
                /// </summary>
                internal void ReadElement()
                {
                    switch (reader.뜒())
                    {
                        case "filters":
                            filter.ꆙ(reader);
                            return;
                        case "top10":
                            filter.鳮(reader);
                            return;
                        case "customFilters":
                            filter.鷝(reader);
                            return;
                        case "dynamicFilter":
                            filter.黌(reader);
                            return;
                        case "colorFilter":
                            filter.龻(reader);
                            return;
                        case "iconFilter":
                            filter.ꂪ(reader);
                            return;
                        // extLst content goes to 뮽() rather than to the filter.
                        case "extLst":
                            reader.뮽();
                            return;
                        // Any other element name is passed to 씓() and does not touch the filter.
                        default:
                            reader.씓();
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Holds the attributes of one filter column while they are read: the column id and the two
        /// button flags.
        /// </summary>
        private sealed class FilterColumn
        {
            public sg_턶 reader;

            public int columnId;

            public bool hiddenButton;

            public bool showButton;

            internal void ReadAttribute()
            {
                switch (this.reader.똣())
                {
                    case "colId":
                        // The value from 첋() is cast to int, and columnId keeps whatever the cast
                        // produces.
                        this.columnId = (int)this.reader.첋();
                        return;
                    case "hiddenButton":
                        this.hiddenButton = this.reader.쟠();
                        return;
                    case "showButton":
                        this.showButton = this.reader.쟠();
                        return;
                    // Unknown attribute names go to 셗() and leave the fields unchanged.
                    default:
                        this.reader.셗();
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Error cell value with one shared instance per error kind; the constructor is private and
    /// only the static constructor calls it, so equal errors are the same object and the default
    /// reference Equals works.
    /// </summary>
    internal sealed class ErrorValue : IValue
    {
        /// <summary>
        /// Indexes Errors by the enum's integer value, so a value whose number is 0 returns null
        /// and a number beyond the array length throws IndexOutOfRangeException.
        /// </summary>
        internal static sg_呝.ErrorValue FromError(ValueError A_0)
        {
            return sg_呝.ErrorValue.Errors[(int)A_0];
        }

        private ErrorValue(ValueError A_0)
        {
            this.error = A_0;
        }

        /// <summary>
        /// Each entry is assigned to its named field and stored in the array in one expression, so
        /// Errors[k] and the named field are the same object; slot 0 is left null.
        /// </summary>
        static ErrorValue()
        {
            sg_呝.ErrorValue.Errors = new sg_呝.ErrorValue[]
            {
                null,
                sg_呝.ErrorValue.Null = new ErrorValue(ValueError.Null),
                sg_呝.ErrorValue.DivideByZero = new ErrorValue(ValueError.Div0),
                sg_呝.ErrorValue.InvalidValue = new ErrorValue(ValueError.Value),
                sg_呝.ErrorValue.InvalidRef = new ErrorValue(ValueError.Ref),
                sg_呝.ErrorValue.UnknownName = new ErrorValue(ValueError.Name),
                sg_呝.ErrorValue.InvalidNumber = new ErrorValue(ValueError.Num),
                sg_呝.ErrorValue.NotAvailable = new ErrorValue(ValueError.NA),
            };
        }

        /// <summary>
        /// Only Error and Type carry data; Formula and Text give null, Logical false and Number
        /// NaN.
        /// </summary>
        ValueError IValue.Error
        {
            get
            {
                return this.error;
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
        /// GetFormula and GetText empty the caller's builder, so any previous text in it is removed
        /// rather than left behind.
        /// </summary>
        void IValue.GetFormula(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        void IValue.GetText(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        /// <summary>
        /// Lookup table for FromError, ordered to line up with the integer values of ValueError.
        /// </summary>
        internal static readonly sg_呝.ErrorValue[] Errors;

        internal static readonly sg_呝.ErrorValue Null;

        internal static readonly sg_呝.ErrorValue DivideByZero;

        internal static readonly sg_呝.ErrorValue InvalidValue;

        internal static readonly sg_呝.ErrorValue InvalidRef;

        internal static readonly sg_呝.ErrorValue UnknownName;

        internal static readonly sg_呝.ErrorValue InvalidNumber;

        internal static readonly sg_呝.ErrorValue NotAvailable;

        private ValueError error;
    }

    /// <summary>
    /// Cell value that has a formula; it holds no data itself and answers every query by calling
    /// into the record that its pointer selects.
    /// </summary>
    internal sealed class FormulaCellValue : IValue
    {
        /// <summary>
        /// Builds the pointer from the given store and number; every property reads through it
        /// later.
        /// </summary>
        internal FormulaCellValue(sg_徑 A_0, int A_1)
        {
            this.state = new sg_徑.CellRecordPointer(A_0, A_1);
        }

        ValueError IValue.Error
        {
            get
            {
                // Each query picks a handler from the table given by 뺊() at position 뽹() and
                // passes the pointer by ref, so any change the handler makes to it stays in this
                // field for later queries.
                return this.state.뺊()[this.state.뽹()].鳮(ref this.state);
            }
        }

        string IValue.Formula
        {
            get
            {
                return this.state.뺊()[this.state.뽹()].鷝(ref this.state);
            }
        }

        /// <summary>
        /// Always true here, unlike the other value classes in this file.
        /// </summary>
        bool IValue.HasFormula
        {
            get
            {
                return true;
            }
        }

        bool IValue.Logical
        {
            get
            {
                return this.state.뺊()[this.state.뽹()].黌(ref this.state);
            }
        }

        double IValue.Number
        {
            get
            {
                return this.state.뺊()[this.state.뽹()].龻(ref this.state);
            }
        }

        string IValue.Text
        {
            get
            {
                return this.state.뺊()[this.state.뽹()].ꂪ(ref this.state);
            }
        }

        SpreadsheetGear.Advanced.Cells.ValueType IValue.Type
        {
            get
            {
                // Type passes 쟠() and 셗() by value instead of the whole pointer.
                return this.state.뺊()[this.state.뽹()].鳮(this.state.쟠(), this.state.셗());
            }
        }

        void IValue.GetFormula(StringBuilder A_0)
        {
            this.state.뺊()[this.state.뽹()].鳮(ref this.state, A_0);
        }

        void IValue.GetText(StringBuilder A_0)
        {
            this.state.뺊()[this.state.뽹()].鳮(ref this.state, A_0, this.state.셗());
        }

        /// <summary>
        /// Two formula values are equal when their pointers have the same 쁨() object by reference
        /// and the same 셗() value.
        /// </summary>
        public override bool Equals(object obj)
        {
            sg_呝.FormulaCellValue other;
            return (other = (obj as sg_呝.FormulaCellValue)) != null && (object.ReferenceEquals(this.state.쁨(), other.state.쁨()) && this.state.셗() == other.state.셗());
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private sg_徑.CellRecordPointer state;
    }

    /// <summary>
    /// Logical cell value with exactly two shared instances; the constructor is private and Equals
    /// is not overridden, so comparing by reference is comparing the values.
    /// </summary>
    internal sealed class LogicalValue : IValue
    {
        /// <summary>
        /// Returns one of the two shared instances and never allocates.
        /// </summary>
        internal static sg_呝.LogicalValue FromBool(bool A_0)
        {
            if (!A_0)
            {
                return sg_呝.LogicalValue.FalseValue;
            }
            return sg_呝.LogicalValue.TrueValue;
        }

        private LogicalValue(bool A_0)
        {
            this.logical = A_0;
        }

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

        void IValue.GetFormula(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        void IValue.GetText(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        /// <summary>
        /// Created by static field initialisers and reused by FromBool for every call.
        /// </summary>
        private static readonly sg_呝.LogicalValue TrueValue = new sg_呝.LogicalValue(true);

        private static readonly sg_呝.LogicalValue FalseValue = new sg_呝.LogicalValue(false);

        private bool logical;
    }

    /// <summary>
    /// Number cell value; unlike the error and logical values a new object is made for each number,
    /// so equality goes through Equals.
    /// </summary>
    internal sealed class NumberValue : IValue
    {
        internal NumberValue(double A_0)
        {
            this.number = A_0;
        }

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

        void IValue.GetFormula(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        void IValue.GetText(StringBuilder A_0)
        {
            A_0.Length = 0;
        }

        /// <summary>
        /// Compares with ==, so 0.0 and -0.0 are equal, and a NaN number equals no NumberValue,
        /// itself included.
        /// </summary>
        public override bool Equals(object obj)
        {
            sg_呝.NumberValue other;
            return (other = (obj as sg_呝.NumberValue)) != null && this.number == other.number;
        }

        public override int GetHashCode()
        {
            return sg_繠.鳮(1, ref this.number);
        }

        /// <summary>
        /// Set only by the constructor and read by Number, Equals and GetHashCode.
        /// </summary>
        private double number;
    }
}
