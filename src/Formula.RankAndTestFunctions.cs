/*
 * Computes three statistical worksheet functions over ranges: a t-test probability, the most
 * frequent value, and a percentage rank. Each one saves the state.Stats fields it changes, such as
 * the mode, current function, sums, counts and stack marks. It then switches to statistics mode
 * with itself as the current function, so collected values come back through its PostProcess or
 * ArrayValue overrides, and it restores those fields afterwards. The t-test collects each sample
 * twice. Mode reads the per-value frequencies built by IncrementCount. Percent rank sorts the
 * values it collected on the evaluation stack and searches them for x.
 */
using SpreadsheetGear;

internal partial class FormulaCore
{
	internal sealed partial class TTestFunction : VariableArgumentFunction
	{
		internal TTestFunction(FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 316)
		{
		}

		/// <summary>The two ranges are taken whole; in an array context the function is spread over an array of tails or types.</summary>
		internal override bool SupportsOperator(int index)
		{
			return index < 2;
		}

		/// <summary>
		/// The two-sample passes' numbers (ProcessTwoSample), as TStatisticFunction's (StatsContext.NextTwoPass).
		/// </summary>
		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			// ProcessTwoSample reads EvaluateSum, EvaluateSum2 and EvaluateCount after each
			// Collect call, with Flags at 0 for the first pass over a sample and 1 for the second.
			state.Stats.NextTwoPass(value);
		}

		/// <summary>The arguments into slots of their own (Formula2.CalcFromArguments), then the item form.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			CalcFromArguments(ref state, false, result);
		}

		/// <summary>The array form: spread over an array of tails or types (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the two ranges in the slots from index on, tails and type as whole numbers, then Process.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, FormulaCore.CalcValue result)
		{
			// Tails and type are floored before the range check, so a tails of 2.7 becomes 2 and a
			// type of 3.9 becomes 3; anything outside 1..2 or 1..3 is passed as 0, which Process
			// rejects with #NUM!.
			double tails = System.Math.Floor(state.SegmentArray[index + 2].ToNumber(ref state));
			double type = System.Math.Floor(state.SegmentArray[index + 3].ToNumber(ref state));
			// A conversion error from ToNumber skips Process; the second check copies both that
			// error and any error raised inside Process into result.
			if (!state.HasError)
			{
				Process(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], tails == 1.0 || tails == 2.0 ? (int)tails : 0, type >= 1.0 && type <= 3.0 ? (int)type : 0, result);
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
		}

		private void Process(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult array1, FormulaCore.FormulaResult array2, int tails, int type, FormulaCore.CalcValue result)
		{
			if (tails >= 1 && tails <= 2 && type >= 1 && type <= 3)
			{
				if (type == 1)
				{
					ProcessPaired(ref state, array1, array2, tails, result);
					return;
				}
				this.ProcessTwoSample(ref state, array1, array2, tails, type, result);
				return;
			}
			state.Error = ValueError.Num;
		}
		private static void ProcessPaired(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult array1, FormulaCore.FormulaResult array2, int tails, FormulaCore.CalcValue result)
		{
			// Sizes start at 1x1 before GetSize; if array1 is a single cell, the whole block is
			// skipped and the result is #DIV/0!.
			int num = 1;
			int num2 = 1;
			array1.GetSize(ref num, ref num2);
			int num3 = 1;
			int num4 = 1;
			array2.GetSize(ref num3, ref num4);
			int num6;
			if (num > 1 || num2 > 1)
			{
				// Only the total item counts must match, so a 2x3 range can pair with a 3x2 range
				// in reading order.
				if (num * num2 != num3 * num4)
				{
					result.SetError(ref state, ValueError.NA);
					return;
				}
				// PushPair provides two scratch slots, one for each side's current item; PopPair
				// releases them after the loop.
				state.PushPair();
				FormulaCore.FormulaResult a_ = state.SegmentArray[state.SegmentIndex - 1];
				FormulaCore.FormulaResult a_2 = state.ActiveSegment;
				bool num5 = num == num3 && num2 == num4;
				num6 = 0;
				double num7 = 0.0;
				double num8 = 0.0;
				double num10 = 0.0;
				for (int i = 0; i < num2; i++)
				{
					for (int j = 0; j < num; j++)
					{
						array1.GetItem(ref state, j, i, (FormulaCore.CalcValue)a_);
						if (num5)
						{
							array2.GetItem(ref state, j, i, (FormulaCore.CalcValue)a_2);
						}
						else
						{
							// When the shapes differ, num15 is the row-major position of array1's
							// item, mapped to array2's row num15/num4 and column num15%num4; e.g.
							// array1 2x3, array2 3x2, j=1, i=0 gives num15=3, which is array2 row
							// 1, column 1.
							int num15 = j * num2 + i;
							array2.GetItem(ref state, num15 / num4, num15 % num4, (FormulaCore.CalcValue)a_2);
						}
						// A position where either side is not a number is dropped from both
						// samples.
						if (a_.IsNumberValue() && a_2.IsNumberValue())
						{
							double num16 = a_.GetNumber();
							double num17 = a_2.GetNumber();
							num7 += num16;
							num8 += num17;
							num16 -= num17;
							num10 += num16 * num16;
							num6++;
						}
					}
				}
				state.PopPair();
				// With no numeric pairs at all, control falls through to the #DIV/0! below.
				if (num6 != 0)
				{
					// num7-num8 is the sum of differences Σd, and t = sqrt(n-1)·|Σd| / sqrt(nΣd² −
					// (Σd)²) with n-1 degrees of freedom; e.g. differences 1, 2, 3 give
					// sqrt(2)·6/sqrt(42−36) ≈ 3.464.
					result.SetNumber(ref state, BetaDistribution.TDistributionTail(System.Math.Sqrt(num6 - 1) * System.Math.Abs(num7 - num8) / System.Math.Sqrt(num6 * num10 - (num7 - num8) * (num7 - num8)), num6 - 1.0, tails));
					return;
				}
			}
			result.SetError(ref state, ValueError.Div0);
		}
		private void ProcessTwoSample(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult array1, FormulaCore.FormulaResult array2, int tails, int type, FormulaCore.CalcValue result)
		{
			// The six Stats fields saved here are restored at the end on every path, because the
			// method has no early return.
			FormulaCore.Formula2 currentFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			double num = state.Stats.EvaluateSum;
			double num2 = state.Stats.EvaluateSum2;
			int num7 = state.Stats.EvaluateCount;
			int num3 = state.Stats.Flags;
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			state.Stats.EvaluateSum = (state.Stats.EvaluateSum2 = 0.0);
			state.Stats.EvaluateCount = 0;
			state.Stats.Flags = 0;
			// The first pass, with Flags 0, gives the count and sum of array1; fewer than two
			// numbers leads to #DIV/0!.
			array1.Collect(ref state);
			int num4 = state.Stats.EvaluateCount;
			bool handled = false;
			if (num4 >= 2)
			{
				// EvaluateSum is replaced by the mean before the second pass, and EvaluateSum2
				// after that pass is taken as the sample's spread term (num6).
				state.Stats.EvaluateSum /= num4;
				double num5 = state.Stats.EvaluateSum;
				state.Stats.Flags = 1;
				array1.Collect(ref state);
				double num6 = state.Stats.EvaluateSum2;
				state.Stats.EvaluateSum = (state.Stats.EvaluateSum2 = 0.0);
				state.Stats.EvaluateCount = 0;
				state.Stats.Flags = 0;
				array2.Collect(ref state);
				int num8 = state.Stats.EvaluateCount;
				if (num8 >= 2)
				{
					state.Stats.EvaluateSum /= num8;
					double num9 = state.Stats.EvaluateSum;
					state.Stats.Flags = 1;
					array2.Collect(ref state);
					double num10 = state.Stats.EvaluateSum2;
					// One sample with nonzero spread is enough; two samples with zero spread give
					// #DIV/0!.
					if (num6 > 0.0 || num10 > 0.0)
					{
						handled = true;
						if (type == 2)
						{
							// Pooled form: t = |m1−m2|/sqrt(S1+S2)·sqrt(n1·n2·df/(n1+n2)) with df
							// = n1+n2−2; e.g. n1=n2=3, S1=S2=2 and means 5 and 3 give df 4 and t =
							// sqrt(6) ≈ 2.449.
							double num12 = (double)num4 + (double)num8 - 2.0;
							double num11 = System.Math.Abs(num5 - num9) / System.Math.Sqrt(num6 + num10) * System.Math.Sqrt((double)num4 * (double)num8 * num12 / (double)(num4 + num8));
							result.SetNumber(ref state, BetaDistribution.TDistributionTail(num11, num12, tails));
						}
						else
						{
							// Unequal-variance form: each term is S/(n−1)/n, the variance of that
							// sample's mean. The degrees of freedom 1/(c²/(n1−1)+(1−c)²/(n2−1)),
							// where c is the first sample's share, are not rounded, so a
							// fractional df goes to TDistributionTail.
							double num13 = num6 / (double)(num4 - 1) / (double)num4;
							double num14 = num10 / (double)(num8 - 1) / (double)num8;
							if (num13 + num14 == 0.0)
							{
								result.SetError(ref state, ValueError.Div0);
							}
							else
							{
								double num11 = System.Math.Abs(num5 - num9) / System.Math.Sqrt(num13 + num14);
								double num15 = num13 / (num13 + num14);
								double num12 = 1.0 / (num15 * num15 / (double)(num4 - 1) + (1.0 - num15) * (1.0 - num15) / (double)(num8 - 1));
								result.SetNumber(ref state, BetaDistribution.TDistributionTail(num11, num12, tails));
							}
						}
					}
				}
			}
			// handled stays false when either sample has fewer than two numbers or both have zero
			// spread.
			if (!handled)
			{
				state.Error = ValueError.Div0;
			}
			state.Stats.EvaluateSum = num;
			state.Stats.EvaluateSum2 = num2;
			state.Stats.EvaluateCount = num7;
			state.Stats.Flags = num3;
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = currentFunction;
		}
	}
	internal sealed class ModeFunction : VariableArgumentFunction
	{
		internal ModeFunction(FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 330)
		{
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			// FindMode reads the frequencies that IncrementCount builds from these values.
			state.Stats.IncrementCount(value);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			// The overload without a value counts a 0.0.
			this.PostProcess(ref state, 0.0);
		}
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			// Process leaves the mode, or 0.0 with an #N/A error, in state.Accumulator.
			this.Process(ref state, false);
			((FormulaCore.CalcValue)result).SetValue(state.Accumulator);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			this.Process(ref state, true);
			((FormulaCore.CalcValue)result).SetValue(state.Accumulator);
		}
		// No CalcCell override: an ArrayGuard holds no number of its own (V1 stores it in the cell's
		// value slot), so Formula2's default (Calc into a scratch slot, then StoreTo) gives the same.
		internal override double EvaluateNumber(ref CalcEngine.CalcContext state)
		{
			this.Process(ref state, false);
			return state.Accumulator;
		}
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			// OnJump does the same save and restore as Process, but its arguments come from
			// EvaluateJumpArguments and the mode is written into the active segment.
			if (this.IsJumpAble(ref state, true))
			{
				state.Stats.BeginScope();
				FormulaCore.Formula2 previousFunction = state.Stats.CurrentFunction;
				StatsContext.EvalMode evalMode = state.Stats.Mode;
				int frequencyCount = state.Stats.FrequencyCount();
				int evaluations = state.Stats.Evaluations();
				int evaluateCount = state.Stats.EvaluateCount;
				state.Stats.Mode = StatsContext.EvalMode.Statistics;
				state.Stats.CurrentFunction = this;
				state.Stats.EvaluateCount = 0;
				this.EvaluateJumpArguments(ref state, 1);
				((FormulaCore.CalcValue)state.ActiveSegment).SetValue(this.FindMode(ref state, evaluations));
				state.Stats.EvaluateCount = evaluateCount;
				// Restoring the frequency and evaluation marks discards the entries this call
				// added.
				state.Stats.SetFrequencyCount(frequencyCount);
				state.Stats.SetEvaluations(evaluations);
				state.Stats.Mode = evalMode;
				state.Stats.CurrentFunction = previousFunction;
				state.Stats.EndScope();
			}
		}
		private void Process(ref CalcEngine.CalcContext state, bool asArray)
		{
			state.Stats.BeginScope();
			FormulaCore.Formula2 previousFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			int frequencyCount = state.Stats.FrequencyCount();
			int evaluations = state.Stats.Evaluations();
			int evaluateCount = state.Stats.EvaluateCount;
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			// FindMode treats EvaluateCount as the number of entries this call added to both the
			// frequency table and the evaluation stack, so the count must start at 0.
			state.Stats.EvaluateCount = 0;
			if (asArray)
			{
				this.EvaluateArguments(ref state, true, 1, false);
			}
			else
			{
				for (int i = 0; i < this.ChildCount(); i++)
				{
					dji[i].CollectValues(ref state);
				}
			}
			state.Accumulator = this.FindMode(ref state, evaluations);
			state.Stats.EvaluateCount = evaluateCount;
			state.Stats.SetFrequencyCount(frequencyCount);
			state.Stats.SetEvaluations(evaluations);
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = previousFunction;
			state.Stats.EndScope();
		}
		private double FindMode(ref CalcEngine.CalcContext state, int evaluations)
		{
			int evaluateCount = state.Stats.EvaluateCount;
			// num2 starts at 1, so only a value seen at least twice can win, and the strict >
			// keeps the first of tied counts; e.g. frequencies 2, 3, 3 select index 1, and all 1s
			// leave num at −1 and give #N/A.
			int num = -1;
			int num2 = 1;
			int[] frequencies = state.Stats.Frequencies();
			// This call's entries are the last evaluateCount of each table, so index i lines up
			// between frequencies (from num4) and the evaluation stack (from
			// Evaluations()−evaluateCount).
			int num4 = state.Stats.FrequencyCount() - evaluateCount;
			for (int i = 0; i < evaluateCount; i++)
			{
				int num5 = frequencies[num4 + i];
				if (num5 > num2)
				{
					num2 = num5;
					num = i;
				}
			}
			if (num >= 0)
			{
				return state.Stats.EvaluationStack()[state.Stats.Evaluations() - evaluateCount + num];
			}
			state.Error = ValueError.NA;
			return 0.0;
		}
	}
	internal sealed class PercentRankFunction : VariableArgumentFunction
	{
		/// <summary>
		/// The value is compared against PERCENTRANK_INC and PERCENTRANK_EXC in Process.
		/// </summary>
		private int rankMode;
		/// <summary>The rank variant as its CalcEngine.ATFuncNum: PERCENTRANK ranks as PERCENTRANK.INC (i/(n-1)), PERCENTRANK.EXC as (i+1)/(n+1).</summary>
		internal PercentRankFunction(FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2[] arguments, int mode) : base(kind, (NodeFlags)16512, arguments, 329)
		{
			this.rankMode = mode;
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext state, double[] values, int start, int count)
		{
			// Bulk values go straight onto the stats stack, raising the Evaluations() count that
			// Process measures.
			state.Stats.AddValues(values, start, count);
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext state, Worksheet.ArrayGuard[] values, int start, int count)
		{
			state.Stats.AddValues(values, start, count);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.NextStatistical(value);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			state.Stats.NextStatistical();
		}
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			this.Process(ref state, result);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			// Each argument is evaluated into its own slot. If x or the significance gives an
			// array, the result becomes an operator spread over the slots from calcStackIndex+1;
			// otherwise Calc runs, which evaluates the arguments again.
			if (this.HasArrayArguments() || state.InJumpMode())
			{
				bool wasJumping = state.IsJumping();
				int calcStackIndex = state.SegmentIndex;
				state.PushSlot();
				FormulaCore.FormulaResult a_ = state.ActiveSegment;
				dji[0].Calc(ref state, a_);
				// An error in the array argument returns at once, after popping its slot and
				// restoring the jumping flag.
				if (state.HasError)
				{
					state.PopSlot();
					result.SetValue(state.Error);
					state.RestoreIsJumping(wasJumping);
					return;
				}
				state.PushSlot();
				FormulaCore.FormulaResult a_2 = state.ActiveSegment;
				FormulaCore.Formula2 function = dji[1];
				if (function.NeedsArrayCalc())
				{
					function.CalcArray(ref state, a_2);
				}
				else
				{
					function.Calc(ref state, a_2);
				}
				bool flag = IsArrayResult(ref state, function, a_2);
				FormulaCore.FormulaResult a_3 = null;
				if (this.ChildCount() == 3)
				{
					state.PushSlot();
					a_3 = state.ActiveSegment;
					function = dji[2];
					if (function.NeedsArrayCalc())
					{
						function.CalcArray(ref state, a_3);
					}
					else
					{
						function.Calc(ref state, a_3);
					}
					if (IsArrayResult(ref state, function, a_3))
					{
						flag = true;
					}
				}
				if (state.IsSuccess())
				{
					if (flag)
					{
						this.UpdateJumpOperators(ref state, calcStackIndex + 1, false);
						result.SetOperator(ref state, state.SegmentArray[calcStackIndex + 1], false);
					}
					else
					{
						this.Calc(ref state, result);
					}
				}
				else
				{
					result.SetValue(state.Error);
				}
				// This pops every slot pushed here, two or three.
				state.PopSlots(state.SegmentIndex - calcStackIndex);
				state.RestoreIsJumping(wasJumping);
				return;
			}
			this.Calc(ref state, result);
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, FormulaCore.CalcValue result)
		{
			this.Process(ref state, result, state.SegmentArray[index], state.SegmentArray[index + 1], (this.ChildCount() == 3) ? state.SegmentArray[index + 2] : null);
		}
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			if (this.IsJumpAble(ref state, true))
			{
				// The active segment serves as both the array and the result, so the rank
				// overwrites the array's slot.
				this.Process(ref state, (FormulaCore.CalcValue)state.ActiveSegment, state.ActiveSegment, state.SegmentArray[state.SegmentIndex + 1], (this.ChildCount() == 3) ? state.SegmentArray[state.SegmentIndex + 2] : null);
			}
		}
		/// <summary>The array of numbers is taken whole; x and the significance are spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int index)
		{
			return index == 0;
		}
		private void Process(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			// The array is evaluated straight into result and then overwritten by the rank;
			// ChildCount()−1 pops the one or two slots holding x and the significance.
			dji[0].Calc(ref state, result);
			state.PushSlot();
			FormulaCore.FormulaResult value = state.ActiveSegment;
			dji[1].Calc(ref state, value);
			FormulaCore.FormulaResult a_ = null;
			if (this.ChildCount() == 3)
			{
				state.PushSlot();
				a_ = state.ActiveSegment;
				dji[2].Calc(ref state, a_);
			}
			this.Process(ref state, (FormulaCore.CalcValue)result, result, value, a_);
			state.PopSlots(this.ChildCount() - 1);
		}
		private void Process(ref CalcEngine.CalcContext state, FormulaCore.CalcValue result, FormulaCore.FormulaResult array, FormulaCore.FormulaResult x, FormulaCore.FormulaResult significance)
		{
			if (state.HasError)
			{
				array.SetValue(state.Error);
				return;
			}
			FormulaCore.Formula2 previousFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			int evaluations = state.Stats.Evaluations();
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			array.CalcArrayValue(ref state);
			// Values collected by CalcArrayValue run from the saved evaluations mark up to
			// Evaluations(); num is how many there are.
			int num = state.Stats.Evaluations() - evaluations;
			double num2 = x.ToNumber(ref state);
			// The significance defaults to 3 digits; a value of zero or less, or no collected
			// numbers, gives #N/A.
			int num3 = (significance != null) ? significance.ToInt(ref state) : 3;
			if (state.IsSuccess() && num != 0 && num3 > 0)
			{
				double[] evaluationStack = state.Stats.EvaluationStack();
				// Only this call's block is sorted, in place.
				System.Array.Sort(evaluationStack, evaluations, num);
				int num4 = state.Stats.Evaluations() - 1;
				int num5 = evaluations;
				// Binary search for the first collected value not below x, in the values sorted
				// above.
				int num6 = num5 + num4 >> 1;
				while (num5 != num4)
				{
					if (num2 > evaluationStack[num6])
					{
						num5 = num6 + 1;
					}
					else
					{
						// Stopping when num6 is at the start, or when the previous value is below
						// x, makes num6 the first of any duplicates equal to x. If x is above
						// every value, the loop ends on the last value with x still greater; if it
						// is below every value, it ends on the first. Both cases reach #N/A below.
						if (num6 == num5 || num2 > evaluationStack[num6 - 1])
						{
							break;
						}
						num4 = num6 - 1;
					}
					num6 = num5 + num4 >> 1;
				}
				// For PERCENTRANK.INC the rank is i/(n-1), where i is the 0-based position; an x
				// equal to the largest value gives 1. For the other modes it is (i+1)/(n+1). For
				// example, with values 1..4 and x=2.5: i=2, so .INC gives (1+0.5)/3 = 0.5 and the
				// others give 1.5/5 + 0.2 = 0.5.
				if (this.rankMode == (int)CalcEngine.ATFuncNum.PERCENTRANK_INC)
				{
					if (num2 == evaluationStack[num6])
					{
						if (num6 + 1 == state.Stats.Evaluations())
						{
							num2 = 1.0;
						}
						else
						{
							num2 = (double)(num6 - evaluations) / (double)(num - 1);
						}
					}
					else if (num2 < evaluationStack[num6] && num6 > evaluations && num2 > evaluationStack[num6 - 1])
					{
						num2 = ((double)(num6 - evaluations - 1) + (num2 - evaluationStack[num6 - 1]) / (evaluationStack[num6] - evaluationStack[num6 - 1])) / (double)(num - 1);
					}
					else
					{
						state.Error = ValueError.NA;
					}
				}
				else if (num2 == evaluationStack[num6])
				{
					// For example, values 1..4 with x=3 give i=2 and 2/5 + 1/5 = 0.6.
					num2 = (double)(num6 - evaluations) / (double)(num + 1) + 1.0 / (double)(num + 1);
				}
				else if (num2 < evaluationStack[num6] && num6 > evaluations && num2 > evaluationStack[num6 - 1])
				{
					num2 = ((double)(num6 - evaluations - 1) + (num2 - evaluationStack[num6 - 1]) / (evaluationStack[num6] - evaluationStack[num6 - 1])) / (double)(num + 1) + 1.0 / (double)(num + 1);
				}
				else
				{
					state.Error = ValueError.NA;
				}
				// The result is truncated to num3 digits by scaling by 10^num3, flooring and
				// scaling back; e.g. 0.66666 with 3 digits gives 666.66, then 666, then 0.666.
				// PERCENTRANK.EXC first rounds the scaled value to one decimal, so 299.99 becomes
				// 300.0 and floors to 300. A significance above 20 leaves the value unscaled.
				if (num3 <= 20)
				{
					global::MathUtil.ScaleByPow10InPlace(ref num2, num3);
					if (this.rankMode == (int)CalcEngine.ATFuncNum.PERCENTRANK_EXC)
					{
						num2 = System.Math.Round(num2, 1);
					}
					num2 = System.Math.Floor(num2);
					global::MathUtil.ScaleByPow10InPlace(ref num2, -num3);
				}
				result.SetValue(num2);
			}
			else
			{
				state.Error = ValueError.NA;
			}
			// Resetting to the saved mark drops the values this call collected.
			state.Stats.SetEvaluations(evaluations);
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = previousFunction;
			state.Stats.EndScope();
		}
	}
}
