/*
 * Moves a single input cell toward a value that makes a single result cell equal a target, writing
 * one input per step. GoalSeeker holds the two cells, the tolerance and the iteration count. Each
 * Step reads both cells and stops on convergence; otherwise it asks the nested GoalSeekOptions for
 * the next input and writes it back. GoalSeekOptions keeps all search state between calls: it
 * probes around a base point and expands in a direction that gets closer. Once results on both
 * sides of the target are known it interpolates, and it falls back to bisection when interpolation
 * leaves the bracket or stops improving.
 */
using System;
using SpreadsheetGear;

internal class GoalSeeker
{
    /// <summary>
    /// Search state for one seek. NextGuess must be called once per evaluated input, in order, with
    /// the result that input produced, because each call compares against the input and result the
    /// previous call saved at its end.
    /// </summary>
    internal class GoalSeekOptions
    {
        /// <summary>
        /// Initial runs once. Probe and Expand look for a direction, while Interpolate and Bisect
        /// work inside a bracket. RestartFromBest sends the search back to Probe.
        /// </summary>
        private enum SearchPhase : byte
        {
            Initial = 0,
            Probe = 1,
            Expand = 2,
            Interpolate = 3,
            Bisect = 4
        }

        /// <summary>
        /// Each value names the probe offset most recently issued around baseInput. Wide offsets
        /// are baseStep times 2^stepExponent, and Narrow ones are baseStep divided by it.
        /// </summary>
        private enum ProbeStep : int
        {
            PositiveWide = 0,
            NegativeWide = 1,
            NegativeNarrow = 2,
            PositiveNarrow = 3
        }

        /// <summary>
        /// Grows by one each time the probe cycle leaves NegativeWide, so each round of four probes
        /// reaches both further out and closer in.
        /// </summary>
        private int stepExponent;

        /// <summary>
        /// Result at baseInput. A probe counts as a success only when its result is strictly closer
        /// to the target than this.
        /// </summary>
        private double baseResult;

        /// <summary>
        /// hasLow, lowInput and lowResult hold the best point seen with a result below the target.
        /// Outside Bisect they are replaced only by a result that is higher but still below the
        /// target.
        /// </summary>
        private bool hasLow;

        private bool hasHigh;

        private double lowInput;

        private double lowResult;

        /// <summary>
        /// Mirror of the low bound: the best point above the target, replaced only by a lower
        /// result that is still above it.
        /// </summary>
        private double highInput;

        private double highResult;

        /// <summary>
        /// Signed increment that Expand adds to the current input; Probe sets it to the offset of
        /// the last probe.
        /// </summary>
        private double step;

        /// <summary>
        /// One hundredth of baseInput, or 0.01 when baseInput is zero, so its sign follows
        /// baseInput. For example, 50 gives 0.5 and -50 gives -0.5.
        /// </summary>
        private double baseStep;

        private double baseInput;

        /// <summary>
        /// Input and result of the last call, written at the end of NextGuess. When a bracket first
        /// forms, they are replaced by the opposite bound.
        /// </summary>
        private double previousInput;

        private double previousResult;

        /// <summary>
        /// Phase as it stood at the end of the last call. It tells Interpolate and Bisect whether
        /// they are continuing or have just been entered.
        /// </summary>
        private GoalSeeker.GoalSeekOptions.SearchPhase previousPhase;

        private GoalSeeker.GoalSeekOptions.SearchPhase phase;

        /// <summary>
        /// Set when Bisect replaces the matching bound; once both have moved, the search returns to
        /// Interpolate.
        /// </summary>
        private bool lowUpdated;

        private bool highUpdated;

        /// <summary>
        /// Number of consecutive Interpolate calls; reaching 27 forces Bisect.
        /// </summary>
        private int interpolationCount;

        private GoalSeeker.GoalSeekOptions.ProbeStep probeStep;

        /// <summary>
        /// Records result as a bracket bound, then runs the current phase in a loop. A phase that
        /// hands over without producing a guess leaves done false, so the next phase runs within
        /// the same call: Probe success goes to Expand, Interpolate failure to Bisect, and Bisect
        /// to Interpolate.
        /// </summary>
        internal double NextGuess(double result, double target, double input, int iteration)
        {
            double guess = input;
            // An exact hit returns the input before any state is touched.
            if (result == target)
            {
                return input;
            }
            bool done = false;
            // trend is -1 when result is closer to the target than the previous call's result and
            // 1 when farther. It is 0 on a tie, on a NaN result and on the first call.
            int trend = 0;
            if (this.phase != GoalSeeker.GoalSeekOptions.SearchPhase.Initial)
            {
                trend = CompareCloseness(result, this.previousResult, target);
            }
            // In Bisect the bounds are replaced in the Bisect case instead, and there the new
            // point need not be closer.
            if (this.phase != GoalSeeker.GoalSeekOptions.SearchPhase.Bisect)
            {
                if (result < target)
                {
                    if (!this.hasLow || result > this.lowResult)
                    {
                        this.hasLow = true;
                        this.lowInput = input;
                        this.lowResult = result;
                        // The first time both sides exist, previousInput and previousResult point
                        // at the opposite bound. The Interpolate case, run in this same call, then
                        // interpolates across the bracket rather than between two points on one
                        // side.
                        if (this.phase != GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate && this.hasHigh)
                        {
                            this.previousInput = this.highInput;
                            this.previousResult = this.highResult;
                            this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate;
                        }
                    }
                }
                else if (result > target)
                {
                    if (!this.hasHigh || result < this.highResult)
                    {
                        this.hasHigh = true;
                        this.highInput = input;
                        this.highResult = result;
                        if (this.phase != GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate && this.hasLow)
                        {
                            this.previousInput = this.lowInput;
                            this.previousResult = this.lowResult;
                            this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate;
                        }
                    }
                }
                else
                {
                    // An exact hit has already returned, so this branch is reached only when
                    // result is NaN, as when Step read a non-numeric result. The search then
                    // restarts from the best point known.
                    this.RestartFromBest(ref result, target, ref input, ref guess);
                    done = true;
                }
            }
            while (!done)
            {
                switch (this.phase)
                {
                    case GoalSeeker.GoalSeekOptions.SearchPhase.Initial:
                        // Worked example: input 50 gives baseStep 0.5 and a first guess of 50.5,
                        // while input 0 gives baseStep 0.01 and a guess of 0.01.
                        this.baseInput = input;
                        this.baseResult = result;
                        if (input != 0.0)
                        {
                            this.baseStep = input / 100.0;
                        }
                        else
                        {
                            this.baseStep = 0.01;
                        }
                        this.step = this.baseStep;
                        guess += this.baseStep;
                        this.stepExponent = 1;
                        this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Probe;
                        this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.PositiveWide;
                        done = true;
                        break;
                    case GoalSeeker.GoalSeekOptions.SearchPhase.Probe:
                        {
                            // A probe that beats baseResult fixes the direction and falls through
                            // to Expand in this call. The widening to 0.05 applies only when step
                            // is exactly ±0.01, as after a first probe from zero.
                            if (CompareCloseness(result, this.baseResult, target) < 0)
                            {
                                if (this.step == 0.01)
                                {
                                    this.step = 0.05;
                                }
                                else if (this.step == -0.01)
                                {
                                    this.step = -0.05;
                                }
                                this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Expand;
                            }
                            else
                            {
                                double offset;
                                // For baseStep 0.5 around 50, after the first guess of 50.5, the
                                // probes run 49, 49.875, 50.125, 52, 48, 49.9375, 50.0625, 54 and
                                // so on. Each round doubles the wide reach and halves the narrow
                                // one.
                                switch (this.probeStep)
                                {
                                    case GoalSeeker.GoalSeekOptions.ProbeStep.PositiveNarrow:
                                        this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.PositiveWide;
                                        offset = this.baseStep * (1 << this.stepExponent);
                                        break;
                                    case GoalSeeker.GoalSeekOptions.ProbeStep.PositiveWide:
                                        this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.NegativeWide;
                                        offset = -this.baseStep * (1 << this.stepExponent);
                                        break;
                                    case GoalSeeker.GoalSeekOptions.ProbeStep.NegativeWide:
                                        this.stepExponent++;
                                        this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.NegativeNarrow;
                                        offset = -this.baseStep / (1 << this.stepExponent);
                                        break;
                                    default:
                                        this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.PositiveNarrow;
                                        offset = this.baseStep / (1 << this.stepExponent);
                                        break;
                                }
                                this.step = offset;
                                guess = this.baseInput + offset;
                                done = true;
                            }
                            break;
                        }
                    case GoalSeeker.GoalSeekOptions.SearchPhase.Expand:
                        {
                            // A result worse than the previous call's ends the expansion and
                            // restarts probing around the best point seen.
                            if (trend > 0)
                            {
                                this.RestartFromBest(ref result, target, ref input, ref guess);
                                done = true;
                            }
                            else
                            {
                                // After a successful wide probe, step doubles on every Expand
                                // call; after a narrow one it stays fixed. For example, from base
                                // 50 with a success at 49 (step -1), the guesses run 47, 43, 35
                                // and so on.
                                GoalSeeker.GoalSeekOptions.ProbeStep lastStep = this.probeStep;
                                if (lastStep == GoalSeeker.GoalSeekOptions.ProbeStep.PositiveWide || lastStep == GoalSeeker.GoalSeekOptions.ProbeStep.NegativeWide)
                                {
                                    this.step *= 2.0;
                                }
                                // Once a step is smaller than 1e-8 of the current input, expansion
                                // stops and probing restarts instead.
                                if (Math.Abs(this.step / guess) < 1E-08)
                                {
                                    this.RestartFromBest(ref result, target, ref input, ref guess);
                                    done = true;
                                }
                                else
                                {
                                    guess += this.step;
                                    done = true;
                                }
                            }
                            break;
                        }
                    case GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate:
                        {
                            bool giveUp = false;
                            // Only consecutive Interpolate calls are counted, and entering from
                            // another phase resets the count. After 27 in a row, or when the
                            // latest result is farther from the target than the one before, Bisect
                            // runs in this same call.
                            if (this.previousPhase == GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate)
                            {
                                this.interpolationCount++;
                                if (this.interpolationCount == 27)
                                {
                                    this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Bisect;
                                    giveUp = true;
                                }
                                else if (trend > 0)
                                {
                                    this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Bisect;
                                    giveUp = true;
                                }
                            }
                            else
                            {
                                this.interpolationCount = 0;
                            }
                            if (!giveUp)
                            {
                                // The first estimate uses the previous point and the current one.
                                // It is kept only if it lies strictly between lowInput and
                                // highInput; landing on a bound counts as outside.
                                guess = MathUtil.LinearInterpolate(this.previousInput, this.previousResult, input, result, target);
                                if (!(guess <= Math.Min(this.lowInput, this.highInput)) && !(guess >= Math.Max(this.lowInput, this.highInput)))
                                {
                                    done = true;
                                }
                                else
                                {
                                    // Otherwise the estimate is retried with the bound on the
                                    // other side of the target from the current result. If that
                                    // also leaves the bracket, Bisect takes over.
                                    if (result < target)
                                    {
                                        guess = MathUtil.LinearInterpolate(this.highInput, this.highResult, input, result, target);
                                    }
                                    else
                                    {
                                        guess = MathUtil.LinearInterpolate(this.lowInput, this.lowResult, input, result, target);
                                    }
                                    if (!(guess <= Math.Min(this.lowInput, this.highInput)) && !(guess >= Math.Max(this.lowInput, this.highInput)))
                                    {
                                        done = true;
                                    }
                                    else
                                    {
                                        // Setting previousPhase here makes the Bisect case, run
                                        // next in this call, start a fresh round rather than
                                        // record the current point as a bisection result a second
                                        // time.
                                        this.previousPhase = GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate;
                                        this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Bisect;
                                    }
                                }
                            }
                            break;
                        }
                    case GoalSeeker.GoalSeekOptions.SearchPhase.Bisect:
                        {
                            // While bisecting continues, the current result replaces whichever
                            // bound lies on its side, even if it is farther from the target. A NaN
                            // result restarts from the best point.
                            if (this.previousPhase == GoalSeeker.GoalSeekOptions.SearchPhase.Bisect)
                            {
                                if (result < target)
                                {
                                    this.lowInput = input;
                                    this.lowResult = result;
                                    this.lowUpdated = true;
                                }
                                else if (result > target)
                                {
                                    this.highInput = input;
                                    this.highResult = result;
                                    this.highUpdated = true;
                                }
                                else
                                {
                                    this.RestartFromBest(ref result, target, ref input, ref guess);
                                    done = true;
                                    break;
                                }
                                // Once both bounds have moved since Bisect began, Interpolate runs
                                // in this call, with previousInput and previousResult still
                                // holding the last midpoint.
                                if (this.lowUpdated & this.highUpdated)
                                {
                                    this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Interpolate;
                                    break;
                                }
                            }
                            else
                            {
                                // Entering Bisect clears both flags, so tracking of moved bounds
                                // starts fresh; bounds 2 and 3 then give a midpoint of 2.5.
                                this.lowUpdated = false;
                                this.highUpdated = false;
                            }
                            guess = (this.lowInput + this.highInput) * 0.5;
                            done = true;
                            break;
                        }
                    default:
                        done = true;
                        break;
                }
            }
            // These values feed trend and interpolation on the next call. After RestartFromBest
            // they hold the best point rather than the current one, because it overwrote input and
            // result through ref.
            this.previousInput = input;
            this.previousResult = result;
            this.previousPhase = this.phase;
            return guess;
        }

        /// <summary>
        /// Returns -1 when first is closer to target than second, 1 when farther, and 0 when
        /// equally close or when first is NaN. Points on one side compare by value; points on
        /// opposite sides compare by distance. For example, target 10, first 8 and second 13 give
        /// sign(2 - 3) = -1.
        /// </summary>
        private static int CompareCloseness(double first, double second, double target)
        {
            if (double.IsNaN(first))
            {
                return 0;
            }
            int comparison = 0;
            if (first < target && second < target)
            {
                if (first > second)
                {
                    comparison = -1;
                }
                else if (first < second)
                {
                    comparison = 1;
                }
            }
            else if (first > target && second > target)
            {
                if (first < second)
                {
                    comparison = -1;
                }
                else if (first > second)
                {
                    comparison = 1;
                }
            }
            else
            {
                comparison = Math.Sign(Math.Abs(first - target) - Math.Abs(second - target));
            }
            return comparison;
        }

        /// <summary>
        /// Picks whichever of the previous call's point and the low and high bounds is strictly
        /// closest to the target, and writes it back through input and result. Probing then
        /// restarts around that point just as Initial does, so guess becomes input plus baseStep.
        /// </summary>
        private void RestartFromBest(ref double result, double target, ref double input, ref double guess)
        {
            input = this.previousInput;
            result = this.previousResult;
            if (this.hasLow && CompareCloseness(this.lowResult, result, target) < 0)
            {
                input = this.lowInput;
                result = this.lowResult;
            }
            if (this.hasHigh && CompareCloseness(this.highResult, result, target) < 0)
            {
                input = this.highInput;
                result = this.highResult;
            }
            // When both bounds exist, the low bound is kept only if it is the chosen input;
            // otherwise the high bound is kept. Interpolation then waits until a new point lands
            // on the dropped side.
            if (this.hasLow & this.hasHigh)
            {
                if (input == this.lowInput)
                {
                    this.hasHigh = false;
                }
                else
                {
                    this.hasLow = false;
                }
            }
            guess = input;
            this.baseInput = input;
            this.baseResult = result;
            if (input != 0.0)
            {
                this.baseStep = input / 100.0;
            }
            else
            {
                this.baseStep = 0.01;
            }
            this.step = this.baseStep;
            guess += this.baseStep;
            this.stepExponent = 1;
            this.phase = GoalSeeker.GoalSeekOptions.SearchPhase.Probe;
            this.probeStep = GoalSeeker.GoalSeekOptions.ProbeStep.PositiveWide;
        }

        public GoalSeekOptions()
        {
        }
    }

    protected Worksheet.CellRange resultCell;

    private double targetValue;

    private double currentResult;

    private double currentInput;

    protected Worksheet.CellRange changingCell;

    private GoalSeeker.GoalSeekOptions strategy;

    /// <summary>
    /// NextUniqueId value taken at construction; TryStep steps only while the workbook set still
    /// returns that same value.
    /// </summary>
    private long workbookSetVersion;

    private Worksheet worksheet;

    private 꼖 workbookSet;

    /// <summary>
    /// Counts inputs written by Step, including the zero written into a non-numeric changing cell.
    /// </summary>
    private int iterations;

    /// <summary>
    /// Set to 200 by the constructor; a value of zero would remove the cap in Step.
    /// </summary>
    private int maxIterations;

    /// <summary>
    /// |target|·1e-8, with a floor of 1e-7: target 1000 gives 1e-5, and target 0 gives 1e-7.
    /// </summary>
    private double tolerance;

    /// <summary>
    /// Set only when a result lands within tolerance; Run returns it.
    /// </summary>
    private bool converged;

    /// <summary>
    /// Read under the lock in TryStep.
    /// </summary>
    private bool cancelled;

    internal Worksheet GetWorksheet()
    {
        return this.worksheet;
    }

    internal 꼖 GetWorkbookSet()
    {
        return this.workbookSet;
    }

    /// <summary>
    /// Prepares the changing cell for change, then checks that both ranges are single cells on one
    /// sheet, all before any step runs.
    /// </summary>
    internal GoalSeeker(IRange resultRange, double targetValue, IRange changingRange, GoalSeeker.GoalSeekOptions strategy)
    {
        this.resultCell = (Worksheet.CellRange)resultRange;
        this.targetValue = targetValue;
        this.changingCell = (Worksheet.CellRange)changingRange;
        this.maxIterations = 200;
        this.tolerance = Math.Max(Math.Abs(targetValue) * 1E-08, 1E-07);
        this.strategy = strategy;
        this.worksheet = (Worksheet)resultRange.Worksheet;
        this.workbookSet = this.worksheet.GetWorkbookSet();
        this.workbookSetVersion = this.GetWorkbookSet().NextUniqueId();
        this.changingCell.PrepareChange(true, false, true, true, SheetProtectionFlags.None);
        this.changingCell.EnsureSingleCell();
        this.resultCell.EnsureSingleCell();
        this.resultCell.EnsureSameSheet(changingRange);
    }

    /// <summary>
    /// Reports a value change on the changing cell after the search, skipped once the worksheet is
    /// disposed.
    /// </summary>
    internal void ReleaseChangingCell()
    {
        if (!this.worksheet.IsDisposed)
        {
            this.changingCell.OnChanged(RangeChangeKind.Values);
        }
    }

    /// <summary>
    /// Forces Automatic calculation so that each written input is recalculated before the next Step
    /// reads the result cell. Afterwards the saved mode is restored, and when its numeric value is
    /// 0 the set is recalculated once more.
    /// </summary>
    internal bool Run()
    {
        SpreadsheetGear.Calculation calculation = this.workbookSet.GetCalculation();
        ((IWorkbookSet)this.workbookSet).Calculation = SpreadsheetGear.Calculation.Automatic;
        do
        {
        }
        while (this.Step());
        ((IWorkbookSet)this.workbookSet).Calculation = calculation;
        this.ReleaseChangingCell();
        if ((short)calculation == 0)
        {
            this.workbookSet.Calculate();
        }
        return this.converged;
    }

    /// <summary>
    /// Writes the number straight into the cell table, updates currentInput to match, and marks the
    /// column changed.
    /// </summary>
    private void SetInput(double value)
    {
        int column = this.changingCell.Column;
        ((CellTable)this.GetWorksheet()).SetNumberNormalized(this.changingCell.Row, column, value, true);
        this.currentInput = value;
        this.GetWorksheet().MarkColumnChanged(column, false);
    }

    /// <summary>
    /// Runs one iteration and returns true while more are wanted. Any exception ends the search by
    /// returning false.
    /// </summary>
    internal virtual bool Step()
    {
        bool result;
        try
        {
            if (this.iterations == this.maxIterations && this.maxIterations != 0)
            {
                result = false;
            }
            else
            {
                object value = this.changingCell.Value;
                if (value is double)
                {
                    this.currentInput = (double)value;
                }
                else
                {
                    // A non-numeric changing cell gets 0 on the first step only, so that the next
                    // step starts from a number; on any later step the search ends.
                    if (this.iterations == 0)
                    {
                        this.SetInput(0.0);
                        this.iterations++;
                        return true;
                    }
                    return false;
                }
                value = this.resultCell.Value;
                if (value is double)
                {
                    this.currentResult = (double)value;
                    if (Math.Abs(this.currentResult - this.targetValue) <= this.tolerance)
                    {
                        this.converged = true;
                        return false;
                    }
                }
                else
                {
                    // A non-numeric result is passed on as NaN, which makes the strategy restart
                    // from its best point.
                    this.currentResult = double.NaN;
                }
                double next = this.strategy.NextGuess(this.currentResult, this.targetValue, this.currentInput, this.iterations);
                // The search stops when the guess repeats or when the guess is rejected by MathUtil.ZeroIfNotNormal.
                if (next == this.currentInput || !MathUtil.ZeroIfNotNormal(ref next))
                {
                    result = false;
                }
                else
                {
                    this.SetInput(next);
                    this.iterations++;
                    result = true;
                }
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }

    internal bool TryStep()
    {
        bool stepped = false;
        bool canStep = true;
        lock (this)
        {
            // The cancel, disposal and version checks are read under the lock, while Step itself
            // runs outside it.
            if (this.cancelled || this.worksheet.IsDisposed || this.workbookSetVersion != this.GetWorkbookSet().NextUniqueId())
            {
                canStep = false;
            }
        }
        if (canStep)
        {
            stepped = this.Step();
        }
        // When stepping ends, this solver clears itself from the workbook set's pendingWork field, but
        // only if it is still the one stored there.
        if (!stepped && ReferenceEquals(this.GetWorkbookSet().pendingWork, this))
        {
            this.GetWorkbookSet().pendingWork = null;
        }
        return stepped;
    }
}
