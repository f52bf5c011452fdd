/*
 * Implements the bond price and yield spreadsheet functions: regular coupon bonds, bonds with an
 * odd first period, and bonds with an odd last period. Each function class checks its arguments,
 * converts date serials through one of three OddBondBase.TryGetTerms overloads into a CouponTerms
 * value, and passes those terms to its own PriceAt formula. Yield functions invert PriceAt: either
 * with a closed form when at most one coupon remains, or through SolveYield, which calls PriceAt
 * repeatedly with the same terms and different trial yields. Every failure is reported by setting
 * Num on the shared CalcContext and returning 0.
 */
using System;

using static SpreadsheetGear.ValueError;

internal partial class FormulaCore
{
	internal partial class BasisHolder
	{
		/// <summary>
		/// The five members take the values 0 through 4 in declaration order, the same range the
		/// Compute methods accept for the basis argument; those methods cast that argument to
		/// CouponDate.DayCountBasis.
		/// </summary>
		private enum BasisKind
		{
			Nasd30360,
			ActualActual,
			Actual360,
			Actual365,
			European30360
		}
	}

	/// <summary>
	/// Holds schedule values that one TryGetTerms overload fills and a PriceAt formula reads. Each
	/// field's meaning depends on the overload that filled it. Callers start from
	/// default(CouponTerms), so any field an overload does not set stays zero.
	/// </summary>
	internal struct CouponTerms
	{
		/// <summary>
		/// Coupons per year; Compute only lets through 1, 2 or 4. Every formula divides both rate
		/// and yield by it.
		/// </summary>
		internal int Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				frequency = value;
			}
		}

		/// <summary>
		/// Accrued interest, measured in coupon periods. Every price formula subtracts it as Rate
		/// times the coupon amount.
		/// </summary>
		internal double Rate
		{
			get
			{
				return rate;
			}
			set
			{
				rate = value;
			}
		}

		/// <summary>
		/// For regular and odd-first terms, the coupon periods from settlement to the next coupon,
		/// used as the fractional part of each discount exponent. For odd-last terms, the periods
		/// from settlement to maturity.
		/// </summary>
		internal double FirstFraction
		{
			get
			{
				return firstFraction;
			}
			set
			{
				firstFraction = value;
			}
		}

		/// <summary>
		/// Coupons counted by CouponDate.CouponCount: from settlement to maturity for regular
		/// terms, and from the first coupon to maturity for odd-first terms. Odd-last terms leave
		/// it at zero.
		/// </summary>
		internal int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}

		/// <summary>
		/// Length of the odd period in coupon periods; it scales the odd coupon in the odd-first
		/// and odd-last formulas.
		/// </summary>
		internal double LastFraction
		{
			get
			{
				return lastFraction;
			}
			set
			{
				lastFraction = value;
			}
		}

		/// <summary>
		/// Number of quasi-coupon periods the odd-first and odd-last overloads walked over.
		/// </summary>
		internal int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		/// <summary>
		/// For odd-first terms, extra whole periods between settlement and the first coupon; they
		/// are added to every discount exponent in OddFirstPriceFunction.ComputePrice.
		/// </summary>
		internal int Shift
		{
			get
			{
				return shift;
			}
			set
			{
				shift = value;
			}
		}

		private int frequency;

		private double rate;

		private double firstFraction;

		private int count;

		private int offset;

		private double lastFraction;

		private int shift;
	}

	/// <summary>
	/// Subclasses supply PriceAt. The base class turns dates into CouponTerms and finds a yield by
	/// searching over PriceAt.
	/// </summary>
	internal abstract class OddBondBase : DateBasedFunction
	{
		internal OddBondBase(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		/// <summary>
		/// Returns the price per 100 of face value at the given yield. SolveYield calls it many
		/// times with the same terms, and its search assumes the price falls as the yield rises.
		/// </summary>
		internal abstract double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms);

		/// <summary>
		/// Builds regular-bond terms from settlement and maturity. It sets Frequency, Count, Rate
		/// and FirstFraction only.
		/// </summary>
		internal bool TryGetTerms(ref CalcEngine.CalcContext state, ref CouponDate settlement, ref CouponDate maturity, int frequency, CouponDate.DayCountBasis basis, ref CouponTerms terms)
		{
			terms.Frequency = frequency;

			// The same date-system flag goes to every CouponDate call, so all serials and day
			// counts agree.
			bool date1904 = this.Use1904();
			CouponDate previous = new CouponDate();
			previous.SetPrevious(settlement, maturity, frequency, date1904);
			// A coupon date derived from settlement and maturity that falls at or below serial
			// zero cannot be represented, so the bond is rejected.
			if (previous.Serial() <= 0)
			{
				state.Error = Num;
			}
			// This also catches an error that was already on state before the call.
			if (state.HasError)
			{
				return false;
			}
			terms.Count = CouponDate.CouponCount(settlement, maturity, frequency, date1904);

			// Example: with a 180-day period, 45 days accrued and 135 days to the next coupon,
			// Rate is 0.25 and FirstFraction is 0.75.
			double periodDays = settlement.PeriodDays(maturity, frequency, basis, date1904, false);
			int accruedDays = CouponDate.DaysFromPeriodStart(settlement, maturity, frequency, basis, date1904);
			terms.Rate = accruedDays / periodDays;
			double daysToNext = CouponDate.DaysToNextCoupon(settlement, maturity, frequency, basis, date1904, false);
			terms.FirstFraction = daysToNext / periodDays;
			return true;
		}

		/// <summary>
		/// Builds odd-first-period terms. Coupons are counted from firstCoupon, and the odd period
		/// from issue to firstCoupon is measured in quasi-coupon periods.
		/// </summary>
		internal bool TryGetTerms(ref CalcEngine.CalcContext state, int settlementSerial, int maturitySerial, int issueSerial, int firstCouponSerial, int frequency, CouponDate.DayCountBasis basis, ref CouponTerms terms)
		{
			terms.Frequency = frequency;

			bool date1904 = this.Use1904();
			CouponDate settlement = new CouponDate();
			CouponDate maturity = new CouponDate();
			CouponDate issue = new CouponDate();
			CouponDate firstCoupon = new CouponDate();
			settlement.FromSerial((double)settlementSerial, date1904);
			maturity.FromSerial((double)maturitySerial, date1904);
			issue.FromSerial((double)issueSerial, date1904);
			firstCoupon.FromSerial((double)firstCouponSerial, date1904);
			CouponDate previous = new CouponDate();
			previous.SetPrevious(settlement, maturity, frequency, date1904);
			if (previous.Serial() <= 0)
			{
				state.Error = Num;
			}
			if (state.HasError)
			{
				return false;
			}
			// The odd first coupon is not in Count; ComputePrice adds it separately through
			// LastFraction.
			terms.Count = CouponDate.CouponCount(firstCoupon, maturity, frequency, date1904);
			CouponDate quasiStart = new CouponDate();
			// quasiStart is the quasi-coupon date SetPrevious derives from issue and firstCoupon.
			// quasiPeriods is how many regular periods the odd period spans, and it decides the
			// short-period or long-period branch below.
			quasiStart.SetPrevious(issue, firstCoupon, frequency, date1904);
			int quasiPeriods = CouponDate.CouponCount(quasiStart, firstCoupon, frequency, date1904);
			double daysToFirst = CouponDate.DaysToNextCoupon(settlement, firstCoupon, frequency, basis, date1904, false);
			double periodDays = settlement.PeriodDays(firstCoupon, frequency, basis, date1904, false);
			// FirstFraction is measured against the first coupon, not against maturity.
			terms.FirstFraction = daysToFirst / periodDays;
			// Short odd period: it fits within a single quasi-period, so one ratio gives both the
			// accrual and the length.
			if (quasiPeriods == 1)
			{
				double accrued = 0.0;
				if (basis == CouponDate.DayCountBasis.ActualActual)
				{
					// Actual/actual counts raw serial days; the other bases use the basis-specific
					// count from DaysUntil.
					accrued = (double)(settlementSerial - issueSerial);
				}
				else
				{
					accrued = issue.DaysUntil(settlement, basis);
				}
				// AwayFromZero sends a half day up, so 12.5 becomes 13 and not 12.
				accrued = Math.Round(accrued, MidpointRounding.AwayFromZero);
				double total = accrued + daysToFirst;
				terms.Rate = accrued / periodDays;
				// Example: with a 180-day period, 40 days from issue to settlement and 60 days to
				// the first coupon, Rate is 40/180 and LastFraction is 100/180.
				terms.LastFraction = total / periodDays;
				terms.Shift = 0;
			}
			else
			{
				// Long odd period: each quasi-period contributes its own fraction of accrual and
				// length, each measured against its own day count.
				CouponDate periodStart = new CouponDate();
				CouponDate periodEnd = new CouponDate();
				double accrued = 0.0;
				double length = 0.0;
				double days = issue.PeriodDays(firstCoupon, frequency, basis, date1904, false);
				periodStart.SetNext(issue, firstCoupon, frequency, date1904);
				// Only the part of the issue's quasi-period that lies after issue counts toward
				// the odd period's length.
				length = days - CouponDate.DaysFromPeriodStart(issue, firstCoupon, frequency, basis, date1904);
				// Settlement on or after the end of that first quasi-period means the whole part
				// is accrued.
				if (settlement.Serial() >= periodStart.Serial())
				{
					accrued = length;
				}
				else
				{
					// Settlement inside the first quasi-period: accrual runs only from issue to
					// settlement.
					accrued = CouponDate.DaysFromPeriodStart(settlement, firstCoupon, frequency, basis, date1904) - CouponDate.DaysFromPeriodStart(issue, firstCoupon, frequency, basis, date1904);
					terms.Shift = quasiPeriods - 1;
				}
				double accruedSum = accrued / days;
				double lengthSum = length / days;
				// The walk starts one day before firstCoupon so that SetPrevious lands on the
				// start of the last quasi-period, not on firstCoupon itself.
				periodStart.FromSerial((double)(firstCouponSerial - 1), date1904);
				CouponDate next;
				// Visits the remaining quasiPeriods - 1 periods, newest first. periodStart holds
				// the later boundary minus one day and periodEnd holds the earlier boundary.
				for (int period = 1; period < quasiPeriods; period++)
				{
					periodEnd.SetPrevious(periodStart, firstCoupon, frequency, date1904);
					days = periodStart.PeriodDays(firstCoupon, frequency, basis, date1904, false);
					// The period begins on or after settlement, so none of it has accrued.
					if (periodEnd.Serial() >= settlement.Serial())
					{
						accrued = 0.0;
						length = days;
					}
					else if (periodStart.Serial() + 1 <= settlement.Serial())
					{
						// Settlement is on or after the period's closing coupon date (periodStart
						// + 1), so the period is fully accrued.
						length = days;
						accrued = days;
					}
					else
					{
						length = days;
						// Settlement falls inside this period, so only the days from its start to
						// settlement accrue.
						accrued = CouponDate.DaysFromPeriodStart(settlement, firstCoupon, frequency, basis, date1904);
					}
					accruedSum += accrued / days;
					lengthSum += length / days;
					// Steps back one day before the earlier boundary so the next SetPrevious finds
					// the period before it.
					periodStart.FromSerial((double)(periodEnd.Serial() - 1), date1904);
				}
				terms.LastFraction = lengthSum;
				terms.Rate = accruedSum;
				next = new CouponDate();
				next.SetNext(settlement, firstCoupon, frequency, date1904);
				// Shift comes from counting coupons from settlement to firstCoupon; it replaces
				// any value set above.
				terms.Shift = CouponDate.CouponCount(settlement, firstCoupon, frequency, date1904) - 1;
			}
			terms.Offset = quasiPeriods;
			return true;
		}

		/// <summary>
		/// Builds odd-last-period terms by walking regular quasi-periods forward from the last
		/// coupon until they reach or pass maturity. Every period adds its fractions of accrued,
		/// total and remaining days.
		/// </summary>
		internal bool TryGetTerms(ref CalcEngine.CalcContext state, int settlementSerial, int maturitySerial, int lastCouponSerial, int frequency, CouponDate.DayCountBasis basis, ref CouponTerms terms)
		{
			terms.Frequency = frequency;

			bool date1904 = this.Use1904();
			CouponDate settlement = new CouponDate();
			CouponDate maturity = new CouponDate();
			CouponDate periodStart = new CouponDate();
			CouponDate periodEnd = new CouponDate();
			settlement.FromSerial((double)settlementSerial, date1904);
			maturity.FromSerial((double)maturitySerial, date1904);
			periodStart.FromSerial((double)lastCouponSerial, date1904);
			double accruedSum = 0.0;
			double lengthSum = 0.0;
			double remainingSum = 0.0;
			int periods = 0;
			while (periodStart.Serial() < maturity.Serial())
			{
				// A failed step to the next coupon date ends the walk with Num.
				if (!periodEnd.TryAdvance(periodStart, frequency, date1904))
				{
					state.Error = Num;
				}
				if (state.HasError)
				{
					return false;
				}
				double periodDays;
				// Nominal period length: actual days for actual/actual, 365/frequency for
				// Actual365, and 360/frequency for every other basis (180 at frequency 2).
				switch (basis)
				{
					case CouponDate.DayCountBasis.ActualActual:
						periodDays = periodEnd.Serial() - periodStart.Serial();
						break;
					case CouponDate.DayCountBasis.Actual365:
						periodDays = 365.0 / (double)frequency;
						break;
					default:
						periodDays = 360.0 / (double)frequency;
						break;
				}
				double nominalDays = periodDays;
				double accrued = 0.0;
				double length = 0.0;
				double remaining = 0.0;
				// The period ended before settlement, so it is fully accrued and contributes
				// nothing to the remaining time.
				if (periodEnd.Serial() < settlement.Serial())
				{
					accrued = nominalDays;
					length = nominalDays;
				}
				else if (periodStart.Serial() <= settlement.Serial())
				{
					// Settlement lies in this period and maturity falls before its end: the
					// accrued, total and remaining times all stop at maturity.
					if (maturity.Serial() < periodEnd.Serial())
					{
						remaining = periodStart.DaysUntil(maturity, basis) - periodStart.DaysUntil(settlement, basis);
						length = periodStart.DaysUntil(maturity, basis);
						accrued = periodStart.DaysUntil(settlement, basis);
					}
					else if (settlement.Serial() == periodEnd.Serial())
					{
						// Settlement falls exactly on the period end: fully accrued, nothing
						// remaining.
						remaining = 0.0;
						length = nominalDays;
						accrued = nominalDays;
					}
					else
					{
						// Settlement lies in a full period: the remaining time is the nominal
						// length minus the days accrued.
						remaining = nominalDays - periodStart.DaysUntil(settlement, basis);
						length = nominalDays;
						accrued = periodStart.DaysUntil(settlement, basis);
					}
				}
				else if (periodEnd.Serial() <= maturity.Serial())
				{
					// The period lies wholly between settlement and maturity.
					length = nominalDays;
					remaining = nominalDays;
				}
				else
				{
					// The last period is cut off at maturity.
					remaining = periodStart.DaysUntil(maturity, basis);
					length = remaining;
				}
				// Dividing by the nominal length turns each day count into coupon periods before
				// summing.
				accruedSum += accrued / nominalDays;
				lengthSum += length / nominalDays;
				remainingSum += remaining / nominalDays;
				// The end of this period becomes the start of the next one.
				periodStart = periodEnd;
				periods++;
			}
			terms.Offset = periods;
			terms.LastFraction = lengthSum;
			terms.Rate = accruedSum;
			// Example: with one 180-day nominal period, 30 days accrued and 100 days from the last
			// coupon to maturity, Rate is 30/180, LastFraction is 100/180 and FirstFraction is
			// 70/180.
			terms.FirstFraction = remainingSum;
			return true;
		}

		/// <summary>
		/// Searches for the yield whose PriceAt equals price, interpolating linearly between two
		/// points (previousYield, previousPrice) and (currentYield, currentPrice). It keeps the
		/// bracket on one side of zero, caps the search at 100 rounds, and returns the last guess
		/// even when the prices have not converged.
		/// </summary>
		internal double SolveYield(ref CalcEngine.CalcContext state, double rate, double price, double redemption, ref CouponTerms terms)
		{
			double zeroYieldPrice = this.PriceAt(ref state, rate, 0.0, redemption, ref terms);
			// A target price above the zero-yield price needs a negative yield, so the search
			// heads below zero.
			bool negative = price > zeroYieldPrice;
			double previousYield = 0.0;
			double previousPrice = zeroYieldPrice;
			double currentYield = negative ? -0.1 : 0.1;
			double currentPrice = this.PriceAt(ref state, rate, currentYield, redemption, ref terms);
			double guess = 0.0;
			int iterations = 100;
			while (iterations-- > 0)
			{
				// Example: with points (0, 120) and (0.1, 80) and a target of 100, the guess is 0
				// + (100-120)/(80-120)*0.1 = 0.05.
				guess = previousYield + (price - previousPrice) / (currentPrice - previousPrice) * (currentYield - previousYield);
				if (negative)
				{
					// The guess lies beyond the current point, so the window shifts further
					// negative.
					if (guess < currentYield)
					{
						previousPrice = currentPrice;
						previousYield = currentYield;
						currentPrice = this.PriceAt(ref state, rate, currentYield = guess, redemption, ref terms);
						// Strongly negative yields can make prices explode or become non-finite.
						// The guess is halved back toward previousYield up to ten times, until the
						// price is within five times the target and finite.
						if (currentPrice > 20.0 * price || double.IsInfinity(currentPrice) || double.IsNaN(currentPrice))
						{
							for (int attempt = 0; attempt < 10 && (currentPrice > 5.0 * price || double.IsInfinity(currentPrice) || double.IsNaN(currentPrice)); attempt++)
							{
								guess = currentYield + 0.5 * (previousYield - currentYield);
								currentPrice = this.PriceAt(ref state, rate, currentYield = guess, redemption, ref terms);
							}
							if (double.IsInfinity(currentPrice) || double.IsNaN(currentPrice))
							{
								// A price that stays non-finite makes the result NaN.
								guess = double.NaN;
								break;
							}
						}
					}
					else if (guess < previousYield + 0.8 * (currentYield - previousYield))
					{
						// The guess lies in the 20% of the window next to the current point, so it
						// replaces the previous point.
						previousPrice = this.PriceAt(ref state, rate, previousYield = guess, redemption, ref terms);
					}
					else if (guess < previousYield)
					{
						// The guess lies in the rest of the window, so it replaces the current
						// point.
						currentPrice = this.PriceAt(ref state, rate, currentYield = guess, redemption, ref terms);
					}
					else
					{
						// The guess overshot past previousYield. The old previous point becomes
						// current, and the new previous point is the guess, clamped to zero using
						// the cached zero-yield price.
						currentPrice = previousPrice;
						currentYield = previousYield;
						if (guess >= 0.0)
						{
							previousYield = (guess = 0.0);
							previousPrice = zeroYieldPrice;
						}
						else
						{
							previousPrice = this.PriceAt(ref state, rate, previousYield = guess, redemption, ref terms);
						}
					}
				}
				else if (guess > currentYield)
				{
					// Positive mirror of the branches above, without the blow-up guard.
					previousPrice = currentPrice;
					previousYield = currentYield;
					currentPrice = this.PriceAt(ref state, rate, currentYield = guess, redemption, ref terms);
				}
				else if (guess > previousYield + 0.8 * (currentYield - previousYield))
				{
					previousPrice = this.PriceAt(ref state, rate, previousYield = guess, redemption, ref terms);
				}
				else if (guess > previousYield)
				{
					currentPrice = this.PriceAt(ref state, rate, currentYield = guess, redemption, ref terms);
				}
				else
				{
					currentPrice = previousPrice;
					currentYield = previousYield;
					if (guess <= 0.0)
					{
						previousYield = (guess = 0.0);
						previousPrice = zeroYieldPrice;
					}
					else
					{
						previousPrice = this.PriceAt(ref state, rate, previousYield = guess, redemption, ref terms);
					}
				}
				// Stops once the two prices agree to a relative 1e-14, or the previous price is
				// essentially zero, or the current price is exactly zero.
				if (System.Math.Abs(previousPrice - currentPrice) <= System.Math.Abs(1E-14 * previousPrice) || System.Math.Abs(previousPrice) < 1E-14 || currentPrice == 0.0)
				{
					break;
				}
			}
			return guess;
		}
	}

	/// <summary>
	/// Regular-coupon price: settlement, maturity, rate, yield, redemption, frequency and an
	/// optional basis.
	/// </summary>
	internal class PriceFunction : OddBondBase
	{
		internal PriceFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		/// <summary>
		/// All four entry points evaluate the operands in the same order and hand them to Compute.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(EvaluateNumber(ref state));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			// The operands sit at consecutive SegmentArray slots starting at index. Basis defaults
			// to 0 when only six children are present.
			result.SetValue(this.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateDouble(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateInt(ref state, state.SegmentArray[index + 5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, state.SegmentArray[index + 6]) : 0));
		}

		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard value, ref double slot)
		{
			value.SetNumber(ref state, ref slot, this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateInt(ref state, dji[5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, dji[6]) : 0));
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateInt(ref state, dji[5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, dji[6]) : 0);
		}

		internal double Compute(ref CalcEngine.CalcContext state, int settlementSerial, int maturitySerial, double rate, double yield, double redemption, int frequency, int basisCode)
		{
			// An error raised while evaluating the operands skips the calculation and returns 0.
			if (!state.HasError)
			{
				bool date1904 = this.Use1904();
				// Rejects dates outside the workbook's date range, settlement not before maturity,
				// a negative rate, a non-positive redemption, a frequency other than 1, 2 or 4,
				// and a basis outside 0 to 4.
				if (!DateTimeUtil.IsInRange((double)settlementSerial, date1904) || !DateTimeUtil.IsInRange((double)maturitySerial, date1904) || settlementSerial >= maturitySerial || rate < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
				{
					state.Error = Num;
				}
				else
				{
					CouponTerms terms = default(CouponTerms);
					CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
					CouponDate settlementDate = new CouponDate();
					CouponDate maturityDate = new CouponDate();
					settlementDate.FromSerial((double)settlementSerial, date1904);
					maturityDate.FromSerial((double)maturitySerial, date1904);
					if (this.TryGetTerms(ref state, ref settlementDate, ref maturityDate, frequency, basis, ref terms))
					{
						double price = this.PriceAt(ref state, rate, yield, redemption, ref terms);
						return state.CheckResult(price);
					}
					// Reached only when TryGetTerms failed; the error is already set.
					state.Error = Num;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Price per 100 of face value for regular terms. Rate holds accrued periods and
		/// FirstFraction holds the periods until the next coupon.
		/// </summary>
		internal static double ComputePrice(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			double price = 0.0;
			int period;
			double coupon = rate / terms.Frequency;
			double periodYield = yield / terms.Frequency;
			if (terms.Count > 1)
			{
				for (period = 0; period < terms.Count; period++)
				{
					// Coupon k is discounted over k + FirstFraction periods, so the next coupon is
					// discounted only by the fraction left in the current period.
					price += 100.0 * coupon / Math.Pow(1.0 + periodYield, period + terms.FirstFraction);
				}
				// The redemption arrives with the last coupon, Count - 1 + FirstFraction periods
				// away.
				price += redemption / Math.Pow(1.0 + periodYield, terms.Count - 1 + terms.FirstFraction) - 100.0 * coupon * terms.Rate;
			}
			else
			{
				// With one coupon left, simple interest applies. Example: redemption 100, rate
				// 0.06, frequency 2, yield 0.0995, FirstFraction 0.5 and Rate 0.5 give
				// 103/1.024875 - 1.5 ≈ 99.
				price = (redemption + 100.0 * rate / terms.Frequency) / (1.0 + terms.FirstFraction * yield / terms.Frequency) - terms.Rate * 100.0 * rate / terms.Frequency;
			}
			return price;
		}

		internal override double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			return ComputePrice(ref state, rate, yield, redemption, ref terms);
		}
	}

	/// <summary>
	/// Regular-coupon yield: the same operands as PriceFunction, with price in place of yield.
	/// </summary>
	internal class YieldFunction : OddBondBase
	{
		internal YieldFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(EvaluateNumber(ref state));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			result.SetValue(Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateDouble(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateInt(ref state, state.SegmentArray[index + 5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, state.SegmentArray[index + 6]) : 0));
		}

		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard value, ref double slot)
		{
			value.SetNumber(ref state, ref slot, Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateInt(ref state, dji[5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, dji[6]) : 0));
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateDouble(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateInt(ref state, dji[5]), (base.ChildCount() == 7) ? EvaluateInt(ref state, dji[6]) : 0);
		}

		internal double Compute(ref CalcEngine.CalcContext state, int settlementSerial, int maturitySerial, double rate, double price, double redemption, int frequency, int basisCode)
		{
			if (!state.HasError)
			{
				bool date1904 = this.Use1904();
				// Also rejects a price at or below zero.
				if (!DateTimeUtil.IsInRange((double)settlementSerial, date1904) || !DateTimeUtil.IsInRange((double)maturitySerial, date1904) || settlementSerial >= maturitySerial || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basisCode < 0 || basisCode > 4)
				{
					state.Error = Num;
				}
				else
				{
					CouponTerms terms = default(CouponTerms);
					CouponDate.DayCountBasis basis = (CouponDate.DayCountBasis)basisCode;
					CouponDate settlementDate = new CouponDate();
					CouponDate maturityDate = new CouponDate();
					settlementDate.FromSerial((double)settlementSerial, date1904);
					maturityDate.FromSerial((double)maturitySerial, date1904);
					if (TryGetTerms(ref state, ref settlementDate, ref maturityDate, frequency, basis, ref terms))
					{
						double yield = 0.0;
						if (terms.Count <= 1)
						{
							// Without a fraction to the next coupon the closed form would divide
							// by zero, so the yield is 0.
							if (terms.FirstFraction == 0.0)
							{
								yield = 0.0;
							}
							else
							{
								double coupon = rate / terms.Frequency;
								// Inverts the single-period price formula. Example: redemption
								// 100, price 99, rate 0.06, frequency 2, Rate 0.5 and
								// FirstFraction 0.5 give (1.03 - 1.005)/1.005 × 4 ≈ 0.0995.
								yield = (redemption / 100.0 + coupon - (price / 100.0 + terms.Rate * coupon)) * ((double)frequency / terms.FirstFraction) / (price / 100.0 + terms.Rate * coupon);
							}
						}
						else
						{
							// With two or more coupons left there is no closed form, so the yield
							// is found by search.
							yield = SolveYield(ref state, rate, price, redemption, ref terms);
						}
						return state.CheckResult(yield);
					}
					state.Error = Num;
				}
			}
			return 0.0;
		}

		internal override double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			return PriceFunction.ComputePrice(ref state, rate, yield, redemption, ref terms);
		}
	}

	/// <summary>
	/// Odd-first-period price: settlement, maturity, issue, first coupon, rate, yield, redemption,
	/// frequency and an optional basis.
	/// </summary>
	internal class OddFirstPriceFunction : OddBondBase
	{
		internal OddFirstPriceFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(EvaluateNumber(ref state));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			result.SetValue(this.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), EvaluateInt(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateDouble(ref state, state.SegmentArray[index + 5]), EvaluateDouble(ref state, state.SegmentArray[index + 6]), EvaluateInt(ref state, state.SegmentArray[index + 7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, state.SegmentArray[index + 8]) : 0));
		}

		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard value, ref double slot)
		{
			value.SetNumber(ref state, ref slot, this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateInt(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateDouble(ref state, dji[6]), EvaluateInt(ref state, dji[7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, dji[8]) : 0));
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateInt(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateDouble(ref state, dji[6]), EvaluateInt(ref state, dji[7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, dji[8]) : 0);
		}

		internal double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int issue, int firstCoupon, double rate, double yield, double redemption, int frequency, int basis)
		{
			if (!state.HasError)
			{
				bool date1904 = this.Use1904();
				// Requires issue < settlement < firstCoupon < maturity with a positive issue
				// serial, a non-negative rate and yield, a positive redemption, a frequency of 1,
				// 2 or 4, and a basis from 0 to 4.
				if (!DateTimeUtil.IsInRange((double)settlement, date1904) || !DateTimeUtil.IsInRange((double)maturity, date1904) || !DateTimeUtil.IsInRange((double)issue, date1904) || !DateTimeUtil.IsInRange((double)firstCoupon, date1904) || issue <= 0 || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || yield < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					state.Error = Num;
				}
				else
				{
					CouponTerms terms = default(CouponTerms);
					if (this.TryGetTerms(ref state, settlement, maturity, issue, firstCoupon, frequency, (CouponDate.DayCountBasis)basis, ref terms))
					{
						double price = this.PriceAt(ref state, rate, yield, redemption, ref terms);
						return state.CheckResult(price);
					}
					state.Error = Num;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Discounts every regular coupon, the redemption, and the odd first coupon (LastFraction
		/// periods' worth) from settlement, then subtracts accrued interest.
		/// </summary>
		internal static double ComputePrice(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			double price = 0.0;
			int period;
			double coupon = rate / terms.Frequency;
			double periodYield = yield / terms.Frequency;
			for (period = 1; period <= terms.Count; period++)
			{
				// Coupon k after the first coupon is k + Shift + FirstFraction periods away.
				price += 100.0 * coupon / Math.Pow(1.0 + periodYield, period + terms.Shift + terms.FirstFraction);
			}
			// The odd first coupon is paid Shift + FirstFraction periods away, which is why its
			// discount exponent has no period count.
			price += redemption / Math.Pow(1.0 + periodYield, terms.Count + terms.Shift + terms.FirstFraction) + 100.0 * coupon * terms.LastFraction / Math.Pow(1.0 + periodYield, terms.Shift + terms.FirstFraction) - 100.0 * coupon * terms.Rate;
			return price;
		}

		internal override double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			return ComputePrice(ref state, rate, yield, redemption, ref terms);
		}
	}

	/// <summary>
	/// Odd-first-period yield: the same operands as OddFirstPriceFunction, with price in place of
	/// yield.
	/// </summary>
	internal class OddFirstYieldFunction : OddBondBase
	{
		internal OddFirstYieldFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(EvaluateNumber(ref state));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			result.SetValue(Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), EvaluateInt(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateDouble(ref state, state.SegmentArray[index + 5]), EvaluateDouble(ref state, state.SegmentArray[index + 6]), EvaluateInt(ref state, state.SegmentArray[index + 7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, state.SegmentArray[index + 8]) : 0));
		}

		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard value, ref double slot)
		{
			value.SetNumber(ref state, ref slot, Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateInt(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateDouble(ref state, dji[6]), EvaluateInt(ref state, dji[7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, dji[8]) : 0));
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateInt(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateDouble(ref state, dji[6]), EvaluateInt(ref state, dji[7]), (base.ChildCount() == 9) ? EvaluateInt(ref state, dji[8]) : 0);
		}

		internal double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int issue, int firstCoupon, double rate, double price, double redemption, int frequency, int basis)
		{
			if (!state.HasError)
			{
				bool date1904 = this.Use1904();
				// Requires the same date order as the price function and a positive price; the
				// yield itself is not constrained.
				if (!DateTimeUtil.IsInRange((double)settlement, date1904) || !DateTimeUtil.IsInRange((double)maturity, date1904) || !DateTimeUtil.IsInRange((double)issue, date1904) || !DateTimeUtil.IsInRange((double)firstCoupon, date1904) || issue >= settlement || settlement >= firstCoupon || firstCoupon >= maturity || rate < 0.0 || redemption <= 0.0 || price <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					state.Error = Num;
				}
				else
				{
					CouponTerms terms = default(CouponTerms);
					if (TryGetTerms(ref state, settlement, maturity, issue, firstCoupon, frequency, (CouponDate.DayCountBasis)basis, ref terms))
					{
						double yield = 0.0;
						// Always searched, even with a single coupon left, because the odd-first
						// formula has no closed-form inverse here.
						yield = SolveYield(ref state, rate, price, redemption, ref terms);
						return state.CheckResult(yield);
					}
					state.Error = Num;
				}
			}
			return 0.0;
		}

		internal override double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			// Reuses the odd-first price formula so that SolveYield inverts exactly what
			// OddFirstPriceFunction computes.
			return OddFirstPriceFunction.ComputePrice(ref state, rate, yield, redemption, ref terms);
		}
	}

	internal partial class OddLastPriceFunction : OddBondBase
	{
		internal OddLastPriceFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, bool flag) : base(engine, kind, arguments, owner, flag)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			((CalcValue)result).SetValue(EvaluateNumber(ref state));
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			// Eight operand positions; basis defaults to 0 when only seven children are present.
			result.SetValue(this.Compute(ref state, EvaluateInt(ref state, state.SegmentArray[index]), EvaluateInt(ref state, state.SegmentArray[index + 1]), EvaluateInt(ref state, state.SegmentArray[index + 2]), EvaluateDouble(ref state, state.SegmentArray[index + 3]), EvaluateDouble(ref state, state.SegmentArray[index + 4]), EvaluateDouble(ref state, state.SegmentArray[index + 5]), EvaluateInt(ref state, state.SegmentArray[index + 6]), (base.ChildCount() == 8) ? EvaluateInt(ref state, state.SegmentArray[index + 7]) : 0));
		}

		internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard value, ref double slot)
		{
			value.SetNumber(ref state, ref slot, this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateInt(ref state, dji[6]), (base.ChildCount() == 8) ? EvaluateInt(ref state, dji[7]) : 0));
		}

		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			return this.Compute(ref state, EvaluateInt(ref state, dji[0]), EvaluateInt(ref state, dji[1]), EvaluateInt(ref state, dji[2]), EvaluateDouble(ref state, dji[3]), EvaluateDouble(ref state, dji[4]), EvaluateDouble(ref state, dji[5]), EvaluateInt(ref state, dji[6]), (base.ChildCount() == 8) ? EvaluateInt(ref state, dji[7]) : 0);
		}

		/// <summary>
		/// The price of a bond with an odd last period (ODDLPRICE): dates ordered last interest <
		/// settlement < maturity. No build holds it; written from its callers, with the terms of
		/// the last-coupon TryGetTerms, as the function is documented.
		/// </summary>
		internal double Compute(ref CalcEngine.CalcContext state, int settlement, int maturity, int lastInterest, double rate, double yield, double redemption, int frequency, int basis)
		{
			if (!state.HasError)
			{
				bool date1904 = this.Use1904();
				// Also requires a non-negative yield, a positive redemption, a frequency of 1, 2
				// or 4, and a basis from 0 to 4.
				if (!DateTimeUtil.IsInRange((double)settlement, date1904) || !DateTimeUtil.IsInRange((double)maturity, date1904) || !DateTimeUtil.IsInRange((double)lastInterest, date1904) || lastInterest >= settlement || settlement >= maturity || rate < 0.0 || yield < 0.0 || redemption <= 0.0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					state.Error = Num;
				}
				else
				{
					CouponTerms terms = default(CouponTerms);
					// Uses the last-coupon overload, which sets Rate, LastFraction and
					// FirstFraction but not Count.
					if (this.TryGetTerms(ref state, settlement, maturity, lastInterest, frequency, (CouponDate.DayCountBasis)basis, ref terms))
					{
						return state.CheckResult(this.PriceAt(ref state, rate, yield, redemption, ref terms));
					}
					state.Error = Num;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// The redemption and the odd period's coupon (LastFraction periods) discounted over the
		/// days left (FirstFraction periods) at simple interest, less the accrued interest (Rate).
		/// </summary>
		internal override double PriceAt(ref CalcEngine.CalcContext state, double rate, double yield, double redemption, ref CouponTerms terms)
		{
			double coupon = 100.0 * rate / terms.Frequency;
			// Example: rate 0.06, frequency 2, yield 0.05, redemption 100, Rate 30/180,
			// LastFraction 100/180 and FirstFraction 70/180 give 101.667/1.00972 - 0.5 ≈ 100.19.
			return (redemption + terms.LastFraction * coupon) / (1.0 + terms.FirstFraction * yield / terms.Frequency) - terms.Rate * coupon;
		}
	}
}
