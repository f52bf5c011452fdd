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
		internal override void PostProcess(ref CalcEngine.CalcContext A_0, double A_1)
		{
			A_0.Stats.NextTwoPass(A_1);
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
			double tails = System.Math.Floor(state.SegmentArray[index + 2].ToNumber(ref state));
			double type = System.Math.Floor(state.SegmentArray[index + 3].ToNumber(ref state));
			if (!state.HasError)
			{
				Process(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], tails == 1.0 || tails == 2.0 ? (int)tails : 0, type >= 1.0 && type <= 3.0 ? (int)type : 0, result);
			}
			if (state.HasError)
			{
				result.SetErrorFrom(ref state);
			}
		}

		private void Process(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1, FormulaCore.FormulaResult A_2, int A_3, int A_4, FormulaCore.CalcValue A_5)
		{
			// Only tails 1 and 2 and types 1 to 3 are accepted. Anything else is #NUM! before
			// either range is read.
			if (A_3 >= 1 && A_3 <= 2 && A_4 >= 1 && A_4 <= 3)
			{
				// Type 1 is the paired test. Types 2 and 3 both use the two-sample path, which
				// branches on the type again.
				if (A_4 == 1)
				{
					ProcessPaired(ref A_0, A_1, A_2, A_3, A_5);
					return;
				}
				this.ProcessTwoSample(ref A_0, A_1, A_2, A_3, A_4, A_5);
				return;
			}
			A_0.Error = ValueError.Num;
		}
		/// <summary>
		/// Paired t-test over the element-wise differences. A single-cell first range never reaches
		/// the loop and gives #DIV/0!.
		/// </summary>
		private static void ProcessPaired(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1, FormulaCore.FormulaResult A_2, int A_3, FormulaCore.CalcValue A_4)
		{
			int num = 1;
			int num2 = 1;
			A_1.GetSize(ref num, ref num2);
			int num3 = 1;
			int num4 = 1;
			A_2.GetSize(ref num3, ref num4);
			int num6;
			if (num > 1 || num2 > 1)
			{
				// The ranges only need the same element count, not the same shape. A count
				// mismatch is #N/A.
				if (num * num2 != num3 * num4)
				{
					A_4.SetError(ref A_0, ValueError.NA);
					return;
				}
				// Two scratch results are pushed so each cell read has its own target. They must
				// be popped before returning.
				A_0.PushPair();
				FormulaCore.FormulaResult a_ = A_0.SegmentArray[A_0.SegmentIndex - 1];
				FormulaCore.FormulaResult a_2 = A_0.ActiveSegment;
				bool num5 = num == num3 && num2 == num4;
				num6 = 0;
				double num7 = 0.0;
				double num8 = 0.0;
				double num10 = 0.0;
				for (int i = 0; i < num2; i++)
				{
					for (int j = 0; j < num; j++)
					{
						A_1.GetItem(ref A_0, j, i, (FormulaCore.CalcValue)a_);
						if (num5)
						{
							A_2.GetItem(ref A_0, j, i, (FormulaCore.CalcValue)a_2);
						}
						else
						{
							// When shapes differ, the second range is walked by the same linear
							// position. The first range is read column by column, the second row
							// by row. For example, with a first range of 2 rows by 3 columns and a
							// second of 3 by 2, j=1 and i=2 give k=5. That reads row 2, column 1
							// of the second range.
							int num15 = j * num2 + i;
							A_2.GetItem(ref A_0, num15 / num4, num15 % num4, (FormulaCore.CalcValue)a_2);
						}
						// A pair is dropped unless both sides are numbers. Only kept pairs count
						// toward n.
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
				A_0.PopPair();
				if (num6 != 0)
				{
					// Here num7-num8 is the sum of differences D and num10 is the sum of squared
					// differences. t = sqrt(n-1)*|D| / sqrt(n*Σd² - D²), with df = n-1. For
					// example, differences 1, 2, 3 give sqrt(2)*6/sqrt(42-36) ≈ 3.46.
					A_4.SetNumber(ref A_0, BetaDistribution.TDistributionTail(System.Math.Sqrt(num6 - 1) * System.Math.Abs(num7 - num8) / System.Math.Sqrt(num6 * num10 - (num7 - num8) * (num7 - num8)), num6 - 1.0, A_3));
					return;
				}
			}
			A_4.SetError(ref A_0, ValueError.Div0);
		}
		/// <summary>
		/// Two-sample t-test. Each range is collected twice. The first pass gives count and sum;
		/// the second, with Flags=1, gives squared deviations from the mean. The shared Stats
		/// fields are saved here and restored at the end, so a nested or enclosing statistical
		/// function keeps its running totals.
		/// </summary>
		private void ProcessTwoSample(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1, FormulaCore.FormulaResult A_2, int A_3, int A_4, FormulaCore.CalcValue A_5)
		{
			FormulaCore.Formula2 currentFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			double num = A_0.Stats.EvaluateSum;
			double num2 = A_0.Stats.EvaluateSum2;
			int num7 = A_0.Stats.EvaluateCount;
			int num3 = A_0.Stats.Flags;
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_0.Stats.EvaluateSum = (A_0.Stats.EvaluateSum2 = 0.0);
			A_0.Stats.EvaluateCount = 0;
			A_0.Stats.Flags = 0;
			// This first pass uses Flags=0: it counts and sums.
			A_1.Collect(ref A_0);
			int num4 = A_0.Stats.EvaluateCount;
			bool handled = false;
			// Each sample needs at least two numbers. Otherwise the n-1 divisors below would be
			// zero, and the result is #DIV/0!.
			if (num4 >= 2)
			{
				// EvaluateSum is turned into the mean before the second pass, because the Flags=1
				// callbacks subtract it from each value.
				A_0.Stats.EvaluateSum /= num4;
				double num5 = A_0.Stats.EvaluateSum;
				A_0.Stats.Flags = 1;
				A_1.Collect(ref A_0);
				double num6 = A_0.Stats.EvaluateSum2;
				A_0.Stats.EvaluateSum = (A_0.Stats.EvaluateSum2 = 0.0);
				A_0.Stats.EvaluateCount = 0;
				A_0.Stats.Flags = 0;
				A_2.Collect(ref A_0);
				int num8 = A_0.Stats.EvaluateCount;
				if (num8 >= 2)
				{
					A_0.Stats.EvaluateSum /= num8;
					double num9 = A_0.Stats.EvaluateSum;
					A_0.Stats.Flags = 1;
					A_2.Collect(ref A_0);
					double num10 = A_0.Stats.EvaluateSum2;
					// If both samples have zero spread, the statistic is undefined and this falls
					// through to #DIV/0!.
					if (num6 > 0.0 || num10 > 0.0)
					{
						handled = true;
						if (A_4 == 2)
						{
							// Type 2 pools the variances, with df = n1+n2-2.
							double num12 = (double)num4 + (double)num8 - 2.0;
							double num11 = System.Math.Abs(num5 - num9) / System.Math.Sqrt(num6 + num10) * System.Math.Sqrt((double)num4 * (double)num8 * num12 / (double)(num4 + num8));
							A_5.SetNumber(ref A_0, BetaDistribution.TDistributionTail(num11, num12, A_3));
						}
						else
						{
							// Type 3 (unequal variances) uses each sample's variance of the mean,
							// SS/(n-1)/n, and Satterthwaite's degrees of freedom. For example,
							// with n1=n2=3, SS1=2 and SS2=8: v1≈0.333, v2≈1.333, c=0.2, so df =
							// 1/(0.04/2+0.64/2) ≈ 2.94.
							double num13 = num6 / (double)(num4 - 1) / (double)num4;
							double num14 = num10 / (double)(num8 - 1) / (double)num8;
							if (num13 + num14 == 0.0)
							{
								A_5.SetError(ref A_0, ValueError.Div0);
							}
							else
							{
								double num11 = System.Math.Abs(num5 - num9) / System.Math.Sqrt(num13 + num14);
								double num15 = num13 / (num13 + num14);
								double num12 = 1.0 / (num15 * num15 / (double)(num4 - 1) + (1.0 - num15) * (1.0 - num15) / (double)(num8 - 1));
								A_5.SetNumber(ref A_0, BetaDistribution.TDistributionTail(num11, num12, A_3));
							}
						}
					}
				}
			}
			if (!handled)
			{
				A_0.Error = ValueError.Div0;
			}
			// Restores the caller's statistics state on every path, including the error paths.
			A_0.Stats.EvaluateSum = num;
			A_0.Stats.EvaluateSum2 = num2;
			A_0.Stats.EvaluateCount = num7;
			A_0.Stats.Flags = num3;
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = currentFunction;
		}
	}
	/// <summary>
	/// Most frequent value. Frequencies and collected values live on shared stacks, so each call
	/// works inside its own scope and restores the counters afterwards.
	/// </summary>
	internal sealed class ModeFunction : VariableArgumentFunction
	{
		internal ModeFunction(FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2[] arguments) : base(kind, (NodeFlags)16512, arguments, 330)
		{
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0, double A_1)
		{
			A_0.Stats.IncrementCount(A_1);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0)
		{
			// Non-numeric entries that reach here are counted as 0.
			this.PostProcess(ref A_0, 0.0);
		}
		internal override void Calc(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			this.Process(ref A_0, false);
			((FormulaCore.CalcValue)A_1).SetValue(A_0.Accumulator);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			this.Process(ref A_0, true);
			((FormulaCore.CalcValue)A_1).SetValue(A_0.Accumulator);
		}
		// No CalcCell override: an ArrayGuard holds no number of its own (V1 stores it in the cell's
		// value slot), so Formula2's default (Calc into a scratch slot, then StoreTo) gives the same.
		internal override double EvaluateNumber(ref CalcEngine.CalcContext A_0)
		{
			this.Process(ref A_0, false);
			return A_0.Accumulator;
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				A_0.Stats.BeginScope();
				FormulaCore.Formula2 previousFunction = A_0.Stats.CurrentFunction;
				StatsContext.EvalMode evalMode = A_0.Stats.Mode;
				int frequencyCount = A_0.Stats.FrequencyCount();
				int evaluations = A_0.Stats.Evaluations();
				int evaluateCount = A_0.Stats.EvaluateCount;
				A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
				A_0.Stats.CurrentFunction = this;
				A_0.Stats.EvaluateCount = 0;
				this.EvaluateJumpArguments(ref A_0, 1);
				((FormulaCore.CalcValue)A_0.ActiveSegment).SetValue(this.FindMode(ref A_0, evaluations));
				A_0.Stats.EvaluateCount = evaluateCount;
				A_0.Stats.SetFrequencyCount(frequencyCount);
				A_0.Stats.SetEvaluations(evaluations);
				A_0.Stats.Mode = evalMode;
				A_0.Stats.CurrentFunction = previousFunction;
				A_0.Stats.EndScope();
			}
		}
		private void Process(ref CalcEngine.CalcContext A_0, bool A_1)
		{
			A_0.Stats.BeginScope();
			FormulaCore.Formula2 previousFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			int frequencyCount = A_0.Stats.FrequencyCount();
			int evaluations = A_0.Stats.Evaluations();
			int evaluateCount = A_0.Stats.EvaluateCount;
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_0.Stats.EvaluateCount = 0;
			if (A_1)
			{
				this.EvaluateArguments(ref A_0, true, 1, false);
			}
			else
			{
				for (int i = 0; i < this.ChildCount(); i++)
				{
					dji[i].CollectValues(ref A_0);
				}
			}
			// FindMode must run before the counters are restored, because it reads the window this
			// call just pushed.
			A_0.Accumulator = this.FindMode(ref A_0, evaluations);
			A_0.Stats.EvaluateCount = evaluateCount;
			A_0.Stats.SetFrequencyCount(frequencyCount);
			A_0.Stats.SetEvaluations(evaluations);
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = previousFunction;
			A_0.Stats.EndScope();
		}
		/// <summary>
		/// Looks only at the last EvaluateCount frequency entries, the ones this call pushed. The
		/// best count starts at 1, so a value must occur at least twice to be the mode. If every
		/// value is unique, or nothing was collected, the result is #N/A.
		/// </summary>
		private double FindMode(ref CalcEngine.CalcContext A_0, int A_1)
		{
			int evaluateCount = A_0.Stats.EvaluateCount;
			int num = -1;
			int num2 = 1;
			int[] frequencies = A_0.Stats.Frequencies();
			int num4 = A_0.Stats.FrequencyCount() - evaluateCount;
			for (int i = 0; i < evaluateCount; i++)
			{
				int num5 = frequencies[num4 + i];
				// A strict comparison keeps the earliest value among ties.
				if (num5 > num2)
				{
					num2 = num5;
					num = i;
				}
			}
			if (num >= 0)
			{
				return A_0.Stats.EvaluationStack()[A_0.Stats.Evaluations() - evaluateCount + num];
			}
			A_0.Error = ValueError.NA;
			return 0.0;
		}
	}
	/// <summary>
	/// Percent rank of x within the collected values. The optional third argument is the
	/// significance and defaults to 3.
	/// </summary>
	internal sealed class PercentRankFunction : VariableArgumentFunction
	{
		private int rankMode;
		/// <summary>The rank variant as its CalcEngine.ATFuncNum: PERCENTRANK ranks as PERCENTRANK.INC (i/(n-1)), PERCENTRANK.EXC as (i+1)/(n+1).</summary>
		internal PercentRankFunction(FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2[] arguments, int A_2) : base(kind, (NodeFlags)16512, arguments, 329)
		{
			this.rankMode = A_2;
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext A_0, double[] A_1, int A_2, int A_3)
		{
			A_0.Stats.AddValues(A_1, A_2, A_3);
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext A_0, Worksheet.ArrayGuard[] A_1, int A_2, int A_3)
		{
			A_0.Stats.AddValues(A_1, A_2, A_3);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0, double A_1)
		{
			A_0.Stats.NextStatistical(A_1);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0)
		{
			A_0.Stats.NextStatistical();
		}
		internal override void Calc(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			this.Process(ref A_0, A_1);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			if (this.HasArrayArguments() || A_0.InJumpMode())
			{
				bool wasJumping = A_0.IsJumping();
				int calcStackIndex = A_0.SegmentIndex;
				A_0.PushSlot();
				FormulaCore.FormulaResult a_ = A_0.ActiveSegment;
				dji[0].Calc(ref A_0, a_);
				if (A_0.HasError)
				{
					A_0.PopSlot();
					A_1.SetValue(A_0.Error);
					A_0.RestoreIsJumping(wasJumping);
					return;
				}
				A_0.PushSlot();
				FormulaCore.FormulaResult a_2 = A_0.ActiveSegment;
				FormulaCore.Formula2 function = dji[1];
				if (function.NeedsArrayCalc())
				{
					function.CalcArray(ref A_0, a_2);
				}
				else
				{
					function.Calc(ref A_0, a_2);
				}
				bool flag = IsArrayResult(ref A_0, function, a_2);
				FormulaCore.FormulaResult a_3 = null;
				if (this.ChildCount() == 3)
				{
					A_0.PushSlot();
					a_3 = A_0.ActiveSegment;
					function = dji[2];
					if (function.NeedsArrayCalc())
					{
						function.CalcArray(ref A_0, a_3);
					}
					else
					{
						function.Calc(ref A_0, a_3);
					}
					if (IsArrayResult(ref A_0, function, a_3))
					{
						flag = true;
					}
				}
				if (A_0.IsSuccess())
				{
					if (flag)
					{
						this.UpdateJumpOperators(ref A_0, calcStackIndex + 1, false);
						A_1.SetOperator(ref A_0, A_0.SegmentArray[calcStackIndex + 1], false);
					}
					else
					{
						this.Calc(ref A_0, A_1);
					}
				}
				else
				{
					A_1.SetValue(A_0.Error);
				}
				A_0.PopSlots(A_0.SegmentIndex - calcStackIndex);
				A_0.RestoreIsJumping(wasJumping);
				return;
			}
			this.Calc(ref A_0, A_1);
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext A_0, int A_1, FormulaCore.CalcValue A_2)
		{
			this.Process(ref A_0, A_2, A_0.SegmentArray[A_1], A_0.SegmentArray[A_1 + 1], (this.ChildCount() == 3) ? A_0.SegmentArray[A_1 + 2] : null);
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				this.Process(ref A_0, (FormulaCore.CalcValue)A_0.ActiveSegment, A_0.ActiveSegment, A_0.SegmentArray[A_0.SegmentIndex + 1], (this.ChildCount() == 3) ? A_0.SegmentArray[A_0.SegmentIndex + 2] : null);
			}
		}
		/// <summary>The array of numbers is taken whole; x and the significance are spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int A_0)
		{
			return A_0 == 0;
		}
		private void Process(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			dji[0].Calc(ref A_0, A_1);
			A_0.PushSlot();
			FormulaCore.FormulaResult value = A_0.ActiveSegment;
			dji[1].Calc(ref A_0, value);
			FormulaCore.FormulaResult a_ = null;
			if (this.ChildCount() == 3)
			{
				A_0.PushSlot();
				a_ = A_0.ActiveSegment;
				dji[2].Calc(ref A_0, a_);
			}
			this.Process(ref A_0, (FormulaCore.CalcValue)A_1, A_1, value, a_);
			A_0.PopSlots(this.ChildCount() - 1);
		}
		private void Process(ref CalcEngine.CalcContext A_0, FormulaCore.CalcValue A_1, FormulaCore.FormulaResult A_2, FormulaCore.FormulaResult A_3, FormulaCore.FormulaResult A_4)
		{
			if (A_0.HasError)
			{
				A_2.SetValue(A_0.Error);
				return;
			}
			FormulaCore.Formula2 previousFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			int evaluations = A_0.Stats.Evaluations();
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_2.CalcArrayValue(ref A_0);
			int num = A_0.Stats.Evaluations() - evaluations;
			double num2 = A_3.ToNumber(ref A_0);
			int num3 = (A_4 != null) ? A_4.ToInt(ref A_0) : 3;
			if (A_0.IsSuccess() && num != 0 && num3 > 0)
			{
				double[] evaluationStack = A_0.Stats.EvaluationStack();
				System.Array.Sort(evaluationStack, evaluations, num);
				int num4 = A_0.Stats.Evaluations() - 1;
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
						if (num6 + 1 == A_0.Stats.Evaluations())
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
						A_0.Error = ValueError.NA;
					}
				}
				else if (num2 == evaluationStack[num6])
				{
					num2 = (double)(num6 - evaluations) / (double)(num + 1) + 1.0 / (double)(num + 1);
				}
				else if (num2 < evaluationStack[num6] && num6 > evaluations && num2 > evaluationStack[num6 - 1])
				{
					num2 = ((double)(num6 - evaluations - 1) + (num2 - evaluationStack[num6 - 1]) / (evaluationStack[num6] - evaluationStack[num6 - 1])) / (double)(num + 1) + 1.0 / (double)(num + 1);
				}
				else
				{
					A_0.Error = ValueError.NA;
				}
				// A significance above 20 leaves the result unrounded. Zero or negative
				// significance, or no values, gives #N/A.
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
				A_1.SetValue(num2);
			}
			else
			{
				A_0.Error = ValueError.NA;
			}
			A_0.Stats.SetEvaluations(evaluations);
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = previousFunction;
			A_0.Stats.EndScope();
		}
	}
}
