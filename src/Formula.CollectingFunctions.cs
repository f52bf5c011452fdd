using SpreadsheetGear;

// The statistical functions of the readable Formula.RankAndTestFunctions.cs that V1's function factory (Calculation.cs) does
// not name (Z.TEST's statistic, MODE.MULT, the PERCENTILE/QUARTILE .INC/.EXC variants), moved here: functions
// made by name (AddInFunctionCall.Create). The readable QuartileFunction (plain QUARTILE, whose node V1's
// factory makes as RankedStatisticFunction) stays out.
internal partial class FormulaCore
{
	/// <summary>
	/// Z.TEST: the standard normal distribution of the one-sample statistic sqrt(n)*(x - mean)/sigma
	/// (the one-tailed probability). When no sigma argument is given, sigma is the sample standard
	/// deviation.
	/// </summary>
	internal sealed class TStatisticFunction : CustomFunctionCall
	{
		internal TStatisticFunction(CalcEngine A_0, FormulaTokens.FormulaTokenCode A_1, Formula2[] A_2, Formula2 A_3) : base(A_0, A_1, A_2, A_3)
		{
		}
		/// <summary>
		/// With Flags=0 this accumulates count and sum. With Flags=1 it adds squared deviations
		/// from EvaluateSum, which by then holds the mean.
		/// </summary>
		internal override void ArrayValue(ref CalcEngine.CalcContext A_0, double[] A_1, int A_2, int A_3)
		{
			double num = A_0.Stats.EvaluateSum;
			int flags = A_0.Stats.Flags;
			if (flags == 0)
			{
				A_0.Stats.EvaluateCount += A_3;
				for (int flags2 = 0; flags2 < A_3; num += A_1[A_2 + flags2++])
				{
				}
				A_0.Stats.EvaluateSum = num;
				return;
			}
			double num2 = A_0.Stats.EvaluateSum2;
			for (int flags2 = 0; flags2 < A_3; flags2++)
			{
				double num3 = A_1[A_2 + flags2] - num;
				num2 += num3 * num3;
			}
			A_0.Stats.EvaluateSum2 = num2;
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0, double A_1)
		{
			A_0.Stats.NextTwoPass(A_1);
		}
		/// <summary>
		/// A blank or non-numeric entry that reaches here is treated as 0. It is counted in the
		/// first pass, and in the second pass it adds (0-mean)², which equals mean².
		/// </summary>
		internal override void PostProcess(ref CalcEngine.CalcContext A_0)
		{
			if (A_0.Stats.Flags == 0)
			{
				A_0.Stats.EvaluateCount++;
				return;
			}
			A_0.Stats.EvaluateSum2 += A_0.Stats.EvaluateSum * A_0.Stats.EvaluateSum;
		}
		internal override void Calc(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			dji[0].Calc(ref A_0, A_1);
			A_0.PushSlot();
			FormulaResult value = A_0.ActiveSegment;
			dji[1].Calc(ref A_0, value);
			FormulaResult a_ = null;
			if (this.ChildCount() == 3)
			{
				A_0.PushSlot();
				a_ = A_0.ActiveSegment;
				dji[2].Calc(ref A_0, a_);
			}
			this.Process(ref A_0, A_1, value, a_, A_1);
			// Pops the scratch values pushed for the second and optional third arguments.
			A_0.PopSlots(this.ChildCount() - 1);
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext A_0, int A_1, CalcValue A_2)
		{
			this.Process(ref A_0, A_0.SegmentArray[A_1], A_0.SegmentArray[A_1 + 1], (this.ChildCount() == 3) ? A_0.SegmentArray[A_1 + 2] : null, A_2);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			// The slow path is needed only when some argument can yield an array or a jump is in
			// progress. Otherwise it is a plain scalar Calc.
			if (this.HasArrayArguments() || A_0.InJumpMode())
			{
				bool wasJumping = A_0.IsJumping();
				int calcStackIndex = A_0.SegmentIndex;
				A_0.PushSlot();
				FormulaResult a_ = A_0.ActiveSegment;
				dji[0].Calc(ref A_0, a_);
				// An error or early result from the first argument short-circuits before any other
				// argument is evaluated.
				if (A_0.HasError)
				{
					A_0.PopSlot();
					A_1.SetValue(A_0.Error);
					A_0.RestoreIsJumping(wasJumping);
					return;
				}
				A_0.PushSlot();
				FormulaResult a_2 = A_0.ActiveSegment;
				Formula2 function = dji[1];
				if (function.NeedsArrayCalc())
				{
					function.CalcArray(ref A_0, a_2);
				}
				else
				{
					function.Calc(ref A_0, a_2);
				}
				bool flag = IsArrayResult(ref A_0, dji[1], a_2);
				if (this.ChildCount() == 3)
				{
					A_0.PushSlot();
					FormulaResult a_3 = A_0.ActiveSegment;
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
				// If any argument produced an array, the function is re-expressed as an operator
				// over the stack, so it is applied element by element.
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
				// Drops everything pushed since entry, however many arguments were evaluated.
				A_0.PopSlots(A_0.SegmentIndex - calcStackIndex);
				A_0.RestoreIsJumping(wasJumping);
				return;
			}
			this.Calc(ref A_0, A_1);
		}
		/// <summary>The array is taken whole; x and sigma are spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int A_0)
		{
			return A_0 == 0;
		}
		private void Process(ref CalcEngine.CalcContext A_0, FormulaResult A_1, FormulaResult A_2, FormulaResult A_3, CalcValue A_4)
		{
			Formula2 previousFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			double num = A_0.Stats.EvaluateSum;
			double num2 = A_0.Stats.EvaluateSum2;
			int num3 = A_0.Stats.EvaluateCount;
			int num4 = A_0.Stats.Flags;
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_0.Stats.EvaluateSum = (A_0.Stats.EvaluateSum2 = 0.0);
			A_0.Stats.EvaluateCount = 0;
			A_0.Stats.Flags = 0;
			A_1.Collect(ref A_0);
			int num5 = A_0.Stats.EvaluateCount;
			bool done = false;
			// At least two values are needed. Zero values gives #N/A; one value, or a sample sd
			// that fails the check below, gives #DIV/0!.
			if (num5 >= 2)
			{
				A_0.Stats.EvaluateSum /= num5;
				double num6 = A_2.ToNumber(ref A_0);
				if (A_3 == null)
				{
					A_0.Stats.Flags = 1;
					A_1.Collect(ref A_0);
					// Zero, subnormal, infinite and NaN sums of squares all fail this range check,
					// which keeps the division finite.
					if (A_0.Stats.EvaluateSum2 >= 2.2250738585072014E-308 && A_0.Stats.EvaluateSum2 <= 1.7976931348623157E+308)
					{
						A_4.SetNumber(ref A_0, StandardNormalDistribution(System.Math.Sqrt(num5) * (num6 - A_0.Stats.EvaluateSum) / System.Math.Sqrt(A_0.Stats.EvaluateSum2 / (double)(num5 - 1))));
						done = true;
					}
				}
				else
				{
					A_4.SetNumber(ref A_0, StandardNormalDistribution(System.Math.Sqrt(num5) * (num6 - A_0.Stats.EvaluateSum) / A_3.ToNumber(ref A_0)));
					done = true;
				}
			}
			if (!done)
			{
				A_0.Error = (num5 == 0) ? ValueError.NA : ValueError.Div0;
			}
			A_0.Stats.EvaluateSum = num;
			A_0.Stats.EvaluateSum2 = num2;
			A_0.Stats.EvaluateCount = num3;
			A_0.Stats.Flags = num4;
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = previousFunction;
		}
	}
	/// <summary>
	/// Returns every value that shares the highest frequency, as a single column.
	/// </summary>
	internal sealed class ModeListFunction : CustomFunctionCall
	{
		internal ModeListFunction(CalcEngine A_0, FormulaTokens.FormulaTokenCode A_1, Formula2[] A_2, Formula2 A_3) : base(A_0, A_1, A_2, A_3)
		{
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0, double A_1)
		{
			A_0.Stats.IncrementCount(A_1);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext A_0)
		{
			this.PostProcess(ref A_0, 0.0);
		}
		internal override void Calc(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			this.Process(ref A_0, false, A_1);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			this.Process(ref A_0, true, A_1);
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				A_0.Stats.BeginScope();
				Formula2 previousFunction = A_0.Stats.CurrentFunction;
				StatsContext.EvalMode evalMode = A_0.Stats.Mode;
				int frequencyCount = A_0.Stats.FrequencyCount();
				int evaluations = A_0.Stats.Evaluations();
				int evaluateCount = A_0.Stats.EvaluateCount;
				A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
				A_0.Stats.CurrentFunction = this;
				A_0.Stats.EvaluateCount = 0;
				this.EvaluateJumpArguments(ref A_0, 1);
				FormulaResult value = A_0.ActiveSegment;
				this.Process(ref A_0, evaluations, value);
				A_0.Stats.EvaluateCount = evaluateCount;
				A_0.Stats.SetFrequencyCount(frequencyCount);
				A_0.Stats.SetEvaluations(evaluations);
				A_0.Stats.Mode = evalMode;
				A_0.Stats.CurrentFunction = previousFunction;
				A_0.Stats.EndScope();
			}
		}
		private void Process(ref CalcEngine.CalcContext A_0, bool A_1, FormulaResult A_2)
		{
			A_0.Stats.BeginScope();
			Formula2 previousFunction = A_0.Stats.CurrentFunction;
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
			this.Process(ref A_0, evaluations, A_2);
			A_0.Stats.EvaluateCount = evaluateCount;
			A_0.Stats.SetFrequencyCount(frequencyCount);
			A_0.Stats.SetEvaluations(evaluations);
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = previousFunction;
			A_0.Stats.EndScope();
		}
		/// <summary>
		/// First pass finds the top frequency and how many entries share it. A new maximum resets
		/// the tie count to 1. If no value occurs twice, the result is #N/A.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext A_0, int A_1, FormulaResult A_2)
		{
			int evaluateCount = A_0.Stats.EvaluateCount;
			int num = -1;
			int num2 = 1;
			int num3 = 0;
			int[] flags = A_0.Stats.Frequencies();
			int num4 = A_0.Stats.FrequencyCount() - evaluateCount;
			for (int i = 0; i < evaluateCount; i++)
			{
				int num5 = flags[num4 + i];
				if (num5 > num2)
				{
					num2 = num5;
					num = i;
					num3 = 1;
				}
				else if (num5 == num2)
				{
					num3++;
				}
			}
			if (num >= 0)
			{
				// The output column has exactly num3 rows, filled in the order the values were
				// collected.
				ValueTable values = A_2.CreateArray(num3, 1);
				int num6 = 0;
				for (int j = 0; j < evaluateCount; j++)
				{
					if (flags[num4 + j] == num2)
					{
						values.GetItem(values.GetIndex(num6++, 0)).SetValue(A_0.Stats.EvaluationStack()[A_0.Stats.Evaluations() - evaluateCount + j]);
					}
				}
				return;
			}
			A_0.Error = ValueError.NA;
		}
	}
	/// <summary>
	/// Percentile and quartile. QUARTILE.EXC or QUARTILE.INC as variantCode (CalcEngine.ATFuncNum)
	/// turns the second argument from a quarter number into a fraction. QUARTILE.INC or
	/// PERCENTILE.INC selects position p*(n-1); the rest use
	/// p*(n+1)-1.
	/// </summary>
	internal sealed class PercentileFunction : CustomFunctionCall
	{
		private int variantCode;
		internal PercentileFunction(CalcEngine A_0, FormulaTokens.FormulaTokenCode A_1, Formula2[] A_2, Formula2 A_3, int A_4) : base(A_0, A_1, A_2, A_3)
		{
			this.variantCode = A_4;
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext A_0, Worksheet.ArrayGuard[] A_1, int A_2, int A_3)
		{
			A_0.Stats.AddValues(A_1, A_2, A_3);
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext A_0, double[] A_1, int A_2, int A_3)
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
		internal override void Calc(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			dji[0].Calc(ref A_0, A_1);
			A_0.PushSlot();
			FormulaResult value = A_0.ActiveSegment;
			dji[1].Calc(ref A_0, value);
			this.Process(ref A_0, A_1, value, A_1);
			A_0.PopSlot();
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext A_0, int A_1, CalcValue A_2)
		{
			this.Process(ref A_0, A_0.SegmentArray[A_1], A_0.SegmentArray[A_1 + 1], A_2);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, FormulaResult A_1)
		{
			this.Process(ref A_0, A_1, dji[0], dji[1]);
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				FormulaResult value = A_0.ActiveSegment;
				this.Process(ref A_0, value, A_0.SegmentArray[A_0.SegmentIndex + 1], value);
			}
		}
		/// <summary>The array of numbers is taken whole; k is spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int A_0)
		{
			return A_0 == 0;
		}
		/// <summary>
		/// CalcArray's path (no build holds it; written from its caller, as TStatisticFunction's
		/// CalcArray spreads): the values, then the fraction evaluated for an array; a fraction that
		/// is an array spreads the function over its items, else the one percentile.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext A_0, FormulaResult A_1, Formula2 A_2, Formula2 A_3)
		{
			bool wasJumping = A_0.IsJumping();
			int calcStackIndex = A_0.SegmentIndex;
			A_0.PushSlot();
			FormulaResult list = A_0.ActiveSegment;
			A_2.Calc(ref A_0, list);
			A_0.PushSlot();
			FormulaResult fraction = A_0.ActiveSegment;
			if (A_3.NeedsArrayCalc())
			{
				A_3.CalcArray(ref A_0, fraction);
			}
			else
			{
				A_3.Calc(ref A_0, fraction);
			}
			if (IsArrayResult(ref A_0, A_3, fraction))
			{
				this.UpdateJumpOperators(ref A_0, calcStackIndex + 1, false);
				A_1.SetOperator(ref A_0, A_0.SegmentArray[calcStackIndex + 1], false);
			}
			else
			{
				this.Process(ref A_0, list, fraction, (CalcValue)A_1);
			}
			A_0.PopSlots(A_0.SegmentIndex - calcStackIndex);
			A_0.RestoreIsJumping(wasJumping);
		}
		/// <summary>
		/// Sorts the values it collected (from the evaluation stack's height at entry) and reads
		/// them by position for the percentile lookup and the interpolation.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext A_0, FormulaResult A_1, FormulaResult A_2, CalcValue A_3)
		{
			if (A_0.HasError)
			{
				A_3.SetValue(A_0.Error);
				return;
			}
			Formula2 previousFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			int evaluations = A_0.Stats.Evaluations();
			A_0.Stats.BeginScope();
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_1.CalcArrayValue(ref A_0);
			int num = A_0.Stats.Evaluations() - evaluations;
			double num2 = A_2.ToNumber(ref A_0);
			// No values, or a broken calculation context, gives #NUM!.
			if (num != 0 && A_0.IsSuccess())
			{
				double[] evaluationStack = A_0.Stats.EvaluationStack();
				System.Array.Sort(evaluationStack, evaluations, num);
				if (this.variantCode == (int)CalcEngine.ATFuncNum.QUARTILE_INC || this.variantCode == (int)CalcEngine.ATFuncNum.QUARTILE_EXC)
				{
					if (num2 >= 0.0 && num2 <= 4.0)
					{
						// The quarter number is truncated first, then scaled: 3 becomes 0.75. A
						// quarter outside 0..4 stays unscaled and fails the 0..1 check below.
						num2 = A_0.TruncateToInt(num2) * 0.25;
					}
				}
				if (num2 >= 0.0 && num2 <= 1.0)
				{
					if (this.variantCode == (int)CalcEngine.ATFuncNum.QUARTILE_INC || this.variantCode == (int)CalcEngine.ATFuncNum.PERCENTILE_INC)
					{
						// For example, with n=5 and p=0.3, the first formula gives 1.2, which
						// interpolates 20% of the way from index 1 to index 2. The second gives
						// 0.3*6-1 = 0.8.
						num2 *= (double)(num - 1);
					}
					else
					{
						num2 *= (double)(num + 1);
						num2 -= 1.0;
					}
					double num3 = System.Math.Floor(num2);
					int num4 = (int)num3;
					int item = evaluations + num4;
					if (num3 >= 0.0 && num3 < (double)(num - 1))
					{
						double num5 = num2 - num3;
						// A fractional part within relative rounding noise of the position is
						// treated as exact, so no interpolation happens.
						if (num5 <= num2 * 2.220446049250313E-16)
						{
							A_3.SetValue(evaluationStack[item]);
						}
						else
						{
							A_3.SetNumber(ref A_0, evaluationStack[item] + (evaluationStack[item + 1] - evaluationStack[item]) * num5);
						}
					}
					else if (num4 == num - 1 && global::MathUtil.Compare(ref num2, ref num3) == 0)
					{
						A_3.SetValue(evaluationStack[item]);
					}
					else
					{
						A_0.Error = ValueError.Num;
					}
				}
				else
				{
					A_0.Error = ValueError.Num;
				}
			}
			else
			{
				A_0.Error = ValueError.Num;
			}
			// Restores the evaluation stack height, discarding the values this call collected.
			A_0.Stats.SetEvaluations(evaluations);
			A_0.Stats.Mode = evalMode;
			A_0.Stats.CurrentFunction = previousFunction;
			A_0.Stats.EndScope();
		}
	}
}
