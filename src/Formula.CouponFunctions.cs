/*
 * Evaluates bond and loan worksheet functions: accrued interest of a coupon security, accrued
 * interest by year fraction, cumulative interest or principal of an annuity over a range of
 * periods, and queries on the coupon schedule between settlement and maturity. Each concrete
 * function node reads its arguments in one of two ways. Calc, CalcCell and EvaluateNumber read
 * them from its child formulas (dji), while CalcFromStack reads consecutive slots of
 * state.SegmentArray from an index for array spreading, and both paths feed the same compute
 * routine. Those routines return 0 at once when state already holds an error, set #NUM for
 * out-of-range input, and pass any result through state.CheckResult. Date-based nodes carry the
 * book's 1904 flag into their range checks and serial-to-date conversions, while
 * NumericFunctionBase is a separate base whose scalar paths all run through EvaluateNumber.
 */
using System;
using SpreadsheetGear;

internal partial class FormulaCore
{
    /// <summary>
    /// A function called by name whose arguments are dates of the book: the constructor's option
    /// is the book's date system (Use1904). No build declares it; written from its callers.
    /// </summary>
    internal abstract class DateBasedFunction : CustomFunctionCall
    {
        /// <summary>
        /// Fixed at construction. The same serial number maps to different calendar dates under the
        /// two systems, so each subclass passes this flag to its range checks and date conversions.
        /// </summary>
        private readonly bool date1904;

        /// <summary>
        /// engine, kind, arguments and parent go straight to CustomFunctionCall; only the
        /// date-system option is kept here.
        /// </summary>
        internal DateBasedFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent)
        {
            this.date1904 = option;
        }

        /// <summary>
        /// The static Compute routines of the subclasses have no node to read, so callers fetch the
        /// flag here and pass it in as a parameter.
        /// </summary>
        internal bool Use1904()
        {
            return date1904;
        }

        /// <summary>The array form: the function spread over an array or range argument (CalcFromStack for each place's items), as CUMIPMT's.</summary>
        internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            // None of the date-based subclasses override this, so each must implement
            // CalcFromStack to read its arguments at the slot offsets of its own argument order.
            CalcFromItems(ref state, result);
        }

        /// <summary>Nodes of books in different date systems differ.</summary>
        public override bool BaseEquals(Formula2 other)
        {
            // The && short-circuits, so the cast and flag compare run only after the base
            // comparison succeeds. The flag matters because one serial argument stands for
            // different dates in the two systems.
            return base.BaseEquals(other) && ((DateBasedFunction)other).date1904 == date1904;
        }
    }
    internal partial class AccruedInterestFunction : DateBasedFunction
    {
        internal AccruedInterestFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        /// <summary>
        /// Scalar path: the result holder is cast to CalcValue and given the number that
        /// EvaluateNumber computes from the children.
        /// </summary>
        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        /// <summary>The item form: the arguments in the slots from index on, par 1000 where empty.</summary>
        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            // Par sits at offset 4. An empty slot yields 1000, the same default that
            // EvaluateDouble's third argument gives the child path in EvaluateNumber.
            double par = (!state.SegmentArray[index + 4].IsEmpty()) ? EvaluateDouble(ref state, state.SegmentArray[index + 4]) : 1000.0;
            // Offsets 0 to 5 hold issue, first interest, settlement, rate, par and frequency.
            // Basis at offset 6 is read only when the node has more than six children (else 0),
            // and the calc-method flag at offset 7 only with more than seven (else true, accrual
            // from issue).
            result.SetValue(this.ComputeAccruedInterest(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), par, EvaluateInt(ref state, state.SegmentArray[index + 5]), (this.ChildCount() <= 6) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 6]), this.ChildCount() <= 7 || EvaluateBool(ref state, state.SegmentArray[index + 7])));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            // Same computation as EvaluateNumber, but written into the guarded array slot instead
            // of a result holder.
            cell.SetNumber(ref state, ref slot, this.EvaluateNumber(ref state));
        }

        /// <summary>
        /// ACCRINT(issue, first interest, settlement, rate, par, frequency [, basis [, calc
        /// method]]): par 1000 where empty, basis 0 and accrual from issue where omitted. No build
        /// holds the evaluators; written as the siblings' (AccruedInterestMaturityFunction).
        /// </summary>
        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            // Children are read in the same order and with the same fallbacks as in CalcFromStack.
            return this.ComputeAccruedInterest(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4], 1000.0), EvaluateInt(ref state, dji[5]), (this.ChildCount() <= 6) ? 0 : EvaluateInt(ref state, dji[6]), this.ChildCount() <= 7 || EvaluateBool(ref state, dji[7]));
        }

        /// <summary>
        /// Returns par × rate / frequency × total. total sums, over each coupon period walked from
        /// issue up to settlement, the days accrued in that period divided by the period's length,
        /// so a fully passed period adds 1. When calcFromIssue is false, total starts at −(periods
        /// − 1), where periods is the count of whole coupon periods between issue and first
        /// interest. Example: par 1000, rate 0.08, frequency 2 and total 1.5 give 1000 × 0.04 × 1.5
        /// = 60.
        /// </summary>
        private double ComputeAccruedInterest(ref CalcEngine.CalcContext state, int issue, int firstInterest, int settlement, double rate, double par, int frequency, int basisCode, bool calcFromIssue)
        {
            // An error already held in state skips all work, and the method returns 0.
            if (!state.HasError)
            {
                bool use1904 = this.Use1904();
                // Rejects with #NUM any of these: a date outside the book's range or equal to
                // zero, issue not before settlement, a non-positive rate or par, a frequency other
                // than 1, 2 or 4, or a basis outside 0 to 4.
                if (!DateTimeUtil.IsInRange((double)issue, use1904) || 
                    !DateTimeUtil.IsInRange((double)firstInterest, use1904) || 
                    !DateTimeUtil.IsInRange((double)settlement, use1904) || 
                    issue == 0 || 
                    firstInterest == 0 || 
                    settlement == 0 || 
                    issue >= settlement || 
                    rate <= 0.0 || 
                    par <= 0.0 || 
                    frequency < 1 || 
                    frequency > 4 || 
                    frequency == 3 || 
                    basisCode < 0 || 
                    basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    // Basis codes 0 to 4 are cast directly onto the enum, so the enum's numeric
                    // values must line up with those codes.
                    CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
                    CouponDate current = default(CouponDate);
                    CouponDate settle = default(CouponDate);
                    CouponDate first = default(CouponDate);
                    // current starts at issue and marks the start of the period being accrued;
                    // both loops below advance it.
                    current.FromSerial((double)issue, use1904);
                    settle.FromSerial((double)settlement, use1904);
                    first.FromSerial((double)firstInterest, use1904);
                    double total = 0.0;
                    if (!calcFromIssue)
                    {
                        // Counts whole calendar months from issue to first interest, borrowing a
                        // year when the month difference is negative. Example: 2020-11-15 to
                        // 2021-05-15 gives 5 − 11 = −6, so 6 months and 0 years.
                        int months = first.Month() - current.Month();
                        int years = first.Year() - current.Year();
                        if (months < 0)
                        {
                            months += 12;
                            years--;
                        }
                        // Folds years into months. Example: 2020-03-31 to 2021-03-15 gives 0 + 12
                        // = 12 months before the day check below.
                        months += years * 12;
                        // Semiannual schedules with both dates in February or August on day 29 or
                        // later get an end-of-month adjustment. startYear..endYear spans the years
                        // whose February falls after the issue month and before the first-interest
                        // month; a first date in February excludes its own year.
                        if (frequency == 2 && ((current.Month() == 8 || current.Month() == 2) && (first.Month() == 8 || first.Month() == 2)) && current.Day() > 28 && first.Day() > 28)
                        {
                            int startYear = current.Year() + 1;
                            int endYear = first.Year() - ((first.Month() != 8) ? 1 : 0);
                            bool singleLeapYear = startYear == endYear && CouponDate.IsLeapYear(startYear);
                            // An empty span leaves the count unchanged. Example: issue in August
                            // 2020 and first interest in February 2021 give startYear 2021 and
                            // endYear 2020.
                            if (endYear - startYear >= 0)
                            {
                                // A span of exactly one leap year drops a month only when both
                                // days are the 30th.
                                if (singleLeapYear)
                                {
                                    if (current.Day() == 30 && first.Day() == 30)
                                    {
                                        months--;
                                    }
                                }
                                else if ((first.Day() == 29 && first.Month() != 2 && current.Day() == 29) || ((first.Day() == 29 && first.Month() != 2) || first.Day() == 30) && (current.Day() == 29 || current.Day() == 30))
                                {
                                    // Otherwise a month is dropped when the first date is the
                                    // 30th, or the 29th of a non-February month, and issue is the
                                    // 29th or 30th. Example: 2020-08-30 to 2021-08-30 gives
                                    // startYear = endYear = 2021, which is not a leap year, so 12
                                    // becomes 11 months.
                                    months--;
                                }
                            }
                        }
                        else if (frequency == 4 && current.Day() > 28 && first.Day() > 28 && current.Month() % 3 == 2 && first.Month() % 3 == 2)
                        {
                            // Quarterly schedules get the same adjustment when both dates fall in
                            // February, May, August or November (month % 3 == 2) on day 29 or
                            // later.
                            int startYear = current.Year() + 1;
                            // endYear drops the first date's year only when its month is February,
                            // so the span again covers the Februaries between the two months.
                            int endYear = first.Year() - ((first.Month() != 2) ? 0 : 1);
                            bool singleLeapYear = startYear == endYear && CouponDate.IsLeapYear(startYear);
                            if (endYear - startYear >= 0)
                            {
                                if (singleLeapYear)
                                {
                                    // With one leap year in the span, a first date of November 30
                                    // does not trigger the drop.
                                    if (current.Day() == 30 && first.Month() != 11 && first.Day() == 30)
                                    {
                                        months--;
                                    }
                                }
                                else if ((first.Day() == 29 && first.Month() != 2 && current.Day() == 29) || ((first.Day() == 29 && first.Month() != 2) || (first.Day() == 30 && first.Month() != 11)) && (current.Day() == 29 || current.Day() == 30))
                                {
                                    // Same pairings as the semiannual case, except that a first
                                    // date of November 30 never counts as a 30th here.
                                    months--;
                                }
                            }
                        }
                        // A first-interest day earlier in the month than the issue day shortens
                        // the count by one month, unless first interest falls on its month's last
                        // day. Example: 2020-03-31 to 2021-03-15 gives 12 − 1 = 11 months, while
                        // 2020-03-31 to 2021-02-28 stays at 11 because 28 is February's last day.
                        if (first.Day() < current.Day() && first.Day() != first.DaysInMonth())
                        {
                            months--;
                        }
                        // Integer division truncates: 11 months at frequency 4 give 44 / 12 = 3
                        // periods, so total starts at −2. One period or fewer leaves total at 0.
                        int periods = months * frequency / 12;
                        if (periods > 1)
                        {
                            total -= (double)(periods - 1);
                        }
                    }
                    CouponDate next = default(CouponDate);
                    double accrued = 0.0;
                    double periodDays = 0.0;
                    // First loop, run only when issue is before first interest. It walks schedule
                    // dates from issue toward first interest, with previous starting at the date
                    // that SetPrevious finds for issue. After each pass, previous and current both
                    // move to next, so every pass after the first takes the previous == current
                    // branch.
                    if (current.Serial() < first.Serial())
                    {
                        CouponDate previous = default(CouponDate);
                        previous.SetPrevious(current, first, frequency, use1904);
                        while (previous.Serial() < first.Serial())
                        {
                            accrued = 0.0;
                            // Each fraction in this loop divides by the period length that
                            // PeriodDays computes from previous against the first-interest
                            // schedule.
                            periodDays = previous.PeriodDays(first, frequency, basis, use1904, false);
                            next.SetNext(current, first, frequency, use1904);
                            if (state.HasError)
                            {
                                return 0.0;
                            }
                            // On the first pass this holds only when SetPrevious returned issue
                            // itself.
                            if (previous.Serial() == current.Serial())
                            {
                                if (next.Serial() <= settle.Serial())
                                {
                                    // For Us30360, Actual360 and Actual365, the days come from
                                    // DaysToNextCoupon(current, first) when the period ends
                                    // exactly at settlement or accrual does not start at issue.
                                    // Any other period ending on or before settlement counts in
                                    // full, adding 1.
                                    if ((basis == CouponDate.DayCountBasis.Us30360 || basis == CouponDate.DayCountBasis.Actual360 || basis == CouponDate.DayCountBasis.Actual365)
                                        && (next.Serial() == settle.Serial() || !calcFromIssue))
                                    {
                                        accrued = CouponDate.DaysToNextCoupon(current, first, frequency, basis, use1904, true);
                                    }
                                    else
                                    {
                                        accrued = periodDays;
                                    }
                                }
                                else
                                {
                                    // Settlement falls inside this period, so only the days from
                                    // current to settlement count.
                                    accrued = current.DaysUntil(settle, basis);
                                }
                            }
                            else if (next.Serial() <= settle.Serial())
                            {
                                // First pass with issue between schedule dates: the partial period
                                // runs from issue to next, or only to settlement when settlement
                                // comes before next.
                                accrued = current.DaysUntil(next, basis);
                            }
                            else
                            {
                                accrued = current.DaysUntil(settle, basis);
                            }
                            // Example: 90 days accrued in a 180-day period add 0.5 to total.
                            total += accrued / periodDays;
                            previous = next;
                            current = next;
                            // Stops once the walk reaches settlement. When current equals
                            // settlement, the second loop still runs once because its test is <=.
                            if (current.Serial() >= settle.Serial())
                            {
                                break;
                            }
                        }
                    }
                    // Second loop: from first interest on, steps whole periods of 12 / frequency
                    // months (6 for frequency 2, 3 for frequency 4), adding one fraction per
                    // period until current passes settlement.
                    int monthsPerPeriod = 12 / frequency;
                    for (next = first; current.Serial() <= settle.Serial(); current = next)
                    {
                        // Advances next by one period and carries into the next year past
                        // December. Example: a November date plus 3 months gives month 14, so the
                        // year goes up by one and the month becomes 2.
                        int month = next.Month() + monthsPerPeriod;
                        int year = next.Year() + ((month <= 12) ? 0 : 1);
                        // A date beyond year 9999 sets #NUM and ends the calculation with 0.
                        if (year > 9999)
                        {
                            state.Error = SpreadsheetGear.ValueError.Num;
                            return 0.0;
                        }
                        if (month > 12)
                        {
                            month -= 12;
                        }
                        int day = next.Day();
                        // A date on its month's last day stays at month end, so quarterly
                        // 2021-01-31 gives 2021-04-30 and then 2021-07-31. Other days are clipped
                        // to the target month's length, so semiannual 2021-08-30 gives 2022-02-28;
                        // that date is February's last day, so the next step gives 2022-08-31.
                        if (next.Day() == next.DaysInMonth())
                        {
                            day = CouponDate.DaysInMonth(month, year);
                        }
                        else if (day > CouponDate.DaysInMonth(month, year))
                        {
                            day = CouponDate.DaysInMonth(month, year);
                        }
                        next.Set(year, month, day, use1904);
                        accrued = 0.0;
                        // A period ending on or before settlement counts as 1; the period holding
                        // settlement counts only its days up to settlement.
                        periodDays = current.PeriodDays(next, frequency, basis, use1904, false);
                        if (next.Serial() <= settle.Serial())
                        {
                            accrued = periodDays;
                        }
                        else
                        {
                            accrued = current.DaysUntil(settle, basis);
                        }
                        total += accrued / periodDays;
                    }
                    // Applies the per-period rate, rate / frequency, to par and the summed
                    // fractions, and the product passes through state.CheckResult.
                    return state.CheckResult(par * (rate / (double)frequency) * total);
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Accrued interest with no coupon schedule: rate × par × year fraction from issue to
    /// settlement, with par 1000 and basis 0 as defaults.
    /// </summary>
    internal class AccruedInterestMaturityFunction : DateBasedFunction
    {
        internal AccruedInterestMaturityFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            // Par at offset 3 falls back to 1000 when empty. Basis at offset 4 is read only when
            // the node has exactly five children, otherwise 0.
            double par = (!state.SegmentArray[index + 3].IsEmpty()) ? EvaluateDouble(ref state, state.SegmentArray[index + 3]) : 1000.0;
            result.SetValue(this.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateDouble(ref state, state.SegmentArray[index + 2]), par, (this.ChildCount() != 5) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 4])));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            // Reads the same children as EvaluateNumber: par only with more than three children,
            // and 1000 also when the fourth child is empty.
            cell.SetNumber(ref state, ref slot, this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), (this.ChildCount() <= 3) ? 1000.0 : EvaluateDouble(ref state, dji[3], 1000.0), (this.ChildCount() != 5) ? 0 : EvaluateInt(ref state, dji[4])));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), (this.ChildCount() <= 3) ? 1000.0 : EvaluateDouble(ref state, dji[3], 1000.0), (this.ChildCount() != 5) ? 0 : EvaluateInt(ref state, dji[4]));
        }

        private double Compute(ref CalcEngine.CalcContext state, int issue, int settlement, double rate, double par, int basisCode)
        {
            if (!state.HasError)
            {
                bool use1904 = this.Use1904();
                int issueSerial = issue;
                int settlementSerial = settlement;
                // Same date, rate, par and basis checks as the coupon accrual, without any
                // frequency check. A failure sets #NUM and falls through to return 0.
                if (!DateTimeUtil.IsInRange((double)issue, use1904) || !DateTimeUtil.IsInRange((double)settlement, use1904) || issueSerial == 0 || settlementSerial == 0 || issueSerial >= settlementSerial || rate <= 0.0 || par <= 0.0 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    // Example: rate 0.1, par 1000 and a year fraction of 0.5 give 0.1 × 1000 × 0.5
                    // = 50.
                    return state.CheckResult(rate * par * BondHelper.YearFraction(ref state, issueSerial, settlementSerial, basisCode, use1904));
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Holds the Compute shared by cumulative interest and principal; CumulativePrincipalFunction
    /// calls it with interest set to false.
    /// </summary>
    internal class CumulativeInterestFunction : CustomFunctionCall
    {
        internal CumulativeInterestFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent) : base(engine, kind, arguments, parent)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        /// <summary>The array form: CUMIPMT spread over an array or range argument (CalcFromStack for each place's items).</summary>
        internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            CalcFromItems(ref state, result);
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            // Offsets 0 to 5 hold rate, number of periods, present value, start period, end period
            // and payment type, all read as doubles. The final true selects interest.
            result.SetValue(CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), EvaluateDouble(ref state, state.SegmentArray[index + 1]), EvaluateDouble(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateDouble(ref state, state.SegmentArray[index + 5]), true));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, dji[0]), EvaluateDouble(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), true));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, dji[0]), EvaluateDouble(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), true);
        }

        /// <summary>
        /// Derives principal from two balances. startBalance is −presentValue at period 1,
        /// otherwise the AnnuityFutureValue after first − 1 periods; endBalance is the
        /// AnnuityFutureValue after last periods. Both use the level payment from AnnuityPayment,
        /// their difference is the principal, and the payments over the range minus that principal
        /// give the interest.
        /// </summary>
        internal static double Compute(ref CalcEngine.CalcContext state, double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type, bool interest)
        {
            if (!state.HasError)
            {
                // Rejects with #NUM any of these: a rate or present value that is not positive, a
                // start below 1, an end before start or beyond the total periods or 2147483646, or
                // a type other than 0 or 1.
                if (rate <= 0.0 || periods < endPeriod || presentValue <= 0.0 || startPeriod < 1.0 || endPeriod < startPeriod || (type != 0.0 && type != 1.0) || endPeriod > 2147483646.0)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    // The payment is computed with a future value of 0 and the same type; if this
                    // call sets an error, the method returns 0.
                    double payment = AnnuityPayment(ref state, rate, periods, presentValue, 0.0, type);
                    if (!state.HasError)
                    {
                        double growth = 1.0 + rate;
                        // Fractional bounds round inward: start 2.5 and end 4.9 give periods 3 and
                        // 4, so two payments. Start 2.2 and end 2.8 pass the checks but give first
                        // 3 and last 2, so both balances cover two periods and principal and
                        // interest both come out 0.
                        double first = System.Math.Ceiling(startPeriod);
                        double last = System.Math.Floor(endPeriod);
                        double startBalance = 0.0;
                        // Starting at period 1, the balance is the negated present value with no
                        // growth applied, for either type.
                        if (first == 1.0)
                        {
                            startBalance = -presentValue;
                        }
                        else if (type == 0.0)
                        {
                            startBalance = AnnuityFutureValue(ref state, rate, first - 1.0, payment, presentValue, type);
                        }
                        else
                        {
                            // For type 1, the balance is divided by 1 + rate to step it back one
                            // period; the end balance below gets the same division.
                            startBalance = AnnuityFutureValue(ref state, rate, first - 1.0, payment, presentValue, type) / growth;
                        }
                        double endBalance = AnnuityFutureValue(ref state, rate, last, payment, presentValue, type);
                        if (type != 0.0)
                        {
                            endBalance /= growth;
                        }
                        double principal = startBalance - endBalance;
                        // Every period from first to last pays the same payment, so interest is
                        // the count × payment minus the principal. Example: 2 periods at payment
                        // −100 with principal −150 give −200 − (−150) = −50.
                        double interestPaid = (last - first + 1.0) * payment - principal;
                        double result = interest ? interestPaid : principal;
                        return state.CheckResult(result);
                    }
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes the same six arguments as CumulativeInterestFunction. Each path calls that class's
    /// Compute with interest false, returning startBalance − endBalance.
    /// </summary>
    internal class CumulativePrincipalFunction : CustomFunctionCall
    {
        internal CumulativePrincipalFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent) : base(engine, kind, arguments, parent)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        /// <summary>The array form: CUMPRINC spread over an array or range argument (CalcFromStack for each place's items).</summary>
        internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            CalcFromItems(ref state, result);
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), EvaluateDouble(ref state, state.SegmentArray[index + 1]), EvaluateDouble(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateDouble(ref state, state.SegmentArray[index + 5]), false));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, dji[0]), EvaluateDouble(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), false));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CumulativeInterestFunction.Compute(ref state, EvaluateDouble(ref state, dji[0]), EvaluateDouble(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), false);
        }
    }
    /// <summary>
    /// Returns CouponDate.DaysFromPeriodStart for settlement against maturity's schedule at the
    /// given frequency and basis; a negative value becomes #NUM.
    /// </summary>
    internal class CouponDaysFromStartFunction : DateBasedFunction
    {
        internal CouponDaysFromStartFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            // Offsets 0 to 2 hold settlement, maturity and frequency. Basis at offset 3 is read
            // only when the node has exactly four children, else 0; the other coupon-schedule
            // classes use the same layout.
            result.SetValue(CouponDaysFromStartFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CouponDaysFromStartFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CouponDaysFromStartFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                // Checks shared by the coupon-schedule routines: both dates in the book's range,
                // settlement before maturity, a frequency of 1, 2 or 4, and a basis from 0 to 4.
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
                    int days = CouponDate.DaysFromPeriodStart(settle, mature, frequency, basis, use1904);
                    // A negative count from the schedule helper is reported as #NUM rather than
                    // returned.
                    if (days < 0)
                    {
                        state.Error = SpreadsheetGear.ValueError.Num;
                    }
                    else
                    {
                        return state.CheckResult((double)days);
                    }
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Returns the period length that PeriodDays gives for settlement against maturity's schedule;
    /// a negative length becomes #NUM.
    /// </summary>
    internal class CouponPeriodDaysFunction : DateBasedFunction
    {
        internal CouponPeriodDaysFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(CouponPeriodDaysFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CouponPeriodDaysFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CouponPeriodDaysFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
                    // The final true here differs from the false that the accrual loops pass to
                    // PeriodDays.
                    double days = settle.PeriodDays(mature, frequency, basis, use1904, true);
                    if (days < 0.0)
                    {
                        state.Error = SpreadsheetGear.ValueError.Num;
                    }
                    else
                    {
                        return state.CheckResult(days);
                    }
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Returns CouponDate.DaysToNextCoupon for settlement against maturity's schedule; a negative
    /// value becomes #NUM.
    /// </summary>
    internal class CouponDaysToNextFunction : DateBasedFunction
    {
        internal CouponDaysToNextFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(CouponDaysToNextFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CouponDaysToNextFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CouponDaysToNextFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
                    // The accrual routine above calls the same helper with the same final true for
                    // its first-period days.
                    double days = CouponDate.DaysToNextCoupon(settle, mature, frequency, basis, use1904, true);
                    if (days < 0.0)
                    {
                        state.Error = SpreadsheetGear.ValueError.Num;
                    }
                    else
                    {
                        return state.CheckResult(days);
                    }
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Returns as a number the serial of the date that SetNext finds from settlement, with maturity
    /// and frequency setting the schedule.
    /// </summary>
    internal class NextCouponDateFunction : DateBasedFunction
    {
        internal NextCouponDateFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(NextCouponDateFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, NextCouponDateFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return NextCouponDateFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    CouponDate next = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    next.SetNext(settle, mature, frequency, use1904);
                    return state.CheckResult((double)next.Serial());
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Returns CouponDate.CouponCount between settlement and maturity at the given frequency; a
    /// negative count becomes #NUM.
    /// </summary>
    internal class CouponCountFunction : DateBasedFunction
    {
        internal CouponCountFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(CouponCountFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, CouponCountFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return CouponCountFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    // Unlike the day-count routines, CouponCount takes no basis, although basis is
                    // still range-checked above.
                    int count = CouponDate.CouponCount(settle, mature, frequency, use1904);
                    if (count < 0)
                    {
                        state.Error = SpreadsheetGear.ValueError.Num;
                    }
                    else
                    {
                        return state.CheckResult((double)count);
                    }
                    double previousCoupon = PreviousCouponDateFunction.Compute(ref state, settlement, maturity, frequency, basisCode, use1904);
                    CouponDate date = default(CouponDate);
                    date.FromSerial((double)maturity, use1904);
                    int maturityYear = date.Year();
                    int maturityMonth = date.Month();
                    date.FromSerial(previousCoupon, use1904);
                    int previousYear = date.Year();
                    int previousMonth = date.Month();
                    return state.CheckResult((double)((12 * (maturityYear - previousYear) + (maturityMonth - previousMonth)) * frequency / 12));
                }
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Returns as a number the serial of the date that SetPrevious finds from settlement, with
    /// maturity and frequency setting the schedule.
    /// </summary>
    internal class PreviousCouponDateFunction : DateBasedFunction
    {
        internal PreviousCouponDateFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(engine, kind, arguments, parent, option)
        {
        }

        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
        {
            result.SetValue(PreviousCouponDateFunction.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, state.SegmentArray[index + 3]), this.Use1904()));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, PreviousCouponDateFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904()));
        }

        internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
        {
            return PreviousCouponDateFunction.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), (this.ChildCount() != 4) ? 0 : EvaluateInt(ref state, dji[3]), this.Use1904());
        }

        internal static double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int frequency, int basisCode, bool use1904)
        {
            if (!state.HasError)
            {
                if (!DateTimeUtil.IsInRange((double)settlement, use1904) || !DateTimeUtil.IsInRange((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
                {
                    state.Error = SpreadsheetGear.ValueError.Num;
                }
                else
                {
                    CouponDate settle = default(CouponDate);
                    CouponDate mature = default(CouponDate);
                    CouponDate previous = default(CouponDate);
                    settle.FromSerial((double)settlement, use1904);
                    mature.FromSerial((double)maturity, use1904);
                    previous.SetPrevious(settle, mature, frequency, use1904);
                    return state.CheckResult((double)previous.Serial());
                }
            }
            return 0.0;
        }
    }
    internal abstract partial class NumericFunctionBase : CustomFunctionCall
    {
        internal NumericFunctionBase(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent) : base(engine, kind, arguments, parent)
        {
        }

        /// <summary>
        /// Calc, CalcCell and EvaluateIntoCell all route through EvaluateNumber, so a subclass
        /// supplies only that method for all three scalar paths.
        /// </summary>
        internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
        {
            ((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
        }

        internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard cell, ref double slot)
        {
            cell.SetNumber(ref state, ref slot, this.EvaluateNumber(ref state));
        }

        internal override void EvaluateIntoCell(ref CalcEngine.CalcContext state)
        {
            // Writes the number straight to state instead of going through a result holder or an
            // array guard.
            state.WriteNumber(this.EvaluateNumber(ref state));
        }

        internal override bool SupportsOperator(int index)
        {
            // Returns false for every index.
            return false;
        }
    }
}
