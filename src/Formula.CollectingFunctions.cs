using SpreadsheetGear;

// The statistical functions of the readable Functions.2.cs that V1's function factory (Calculation.cs) does
// not name (T statistic, MODE.MULT, PERCENTILE/QUARTILE and their variants), moved here whole: functions made
// by name, in the other build's constructor form.
internal partial class 壔
{
	/// <summary>
	/// One-sample test statistic, sqrt(n)*(x - mean)/sigma. When no sigma argument is given, sigma
	/// is the sample standard deviation.
	/// </summary>
	internal sealed class TStatisticFunction : FunctionBase
	{
		internal TStatisticFunction(CalcEngine A_0, ComparisonFunction.Creator A_1, 壔.Formula2[] A_2, 壔.Formula2 A_3) : base(A_0, A_1, FunctionFlags.CollectsValues | FunctionFlags.ScalarResult, A_2, A_3)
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
			if (A_0.Stats.Flags == 0)
			{
				A_0.Stats.EvaluateCount++;
				A_0.Stats.EvaluateSum += A_1;
				return;
			}
			double num = A_1 - A_0.Stats.EvaluateSum;
			A_0.Stats.EvaluateSum2 += num * num;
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
		internal override void Calc(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			base.Arguments[0].Calc(ref A_0, A_1);
			A_0.PushSlot();
			壔.凇 value = A_0.ActiveSegment;
			base.Arguments[1].Calc(ref A_0, value);
			壔.凇 a_ = null;
			if (this.ChildCount() == 3)
			{
				A_0.PushSlot();
				a_ = A_0.ActiveSegment;
				base.Arguments[2].Calc(ref A_0, a_);
			}
			this.Process(ref A_0, A_1, value, a_, A_1);
			// Pops the scratch values pushed for the second and optional third arguments.
			A_0.PopSlots(this.ChildCount() - 1);
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext A_0, int A_1, 壔.匬 A_2)
		{
			this.Process(ref A_0, A_0.SegmentArray[A_1], A_0.SegmentArray[A_1 + 1], (this.ChildCount() == 3) ? A_0.SegmentArray[A_1 + 2] : null, A_2);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			// The slow path is needed only when some argument can yield an array or a jump is in
			// progress. Otherwise it is a plain scalar Calc.
			if (this.HasArrayArguments() || A_0.InJumpMode())
			{
				bool wasJumping = A_0.IsJumping();
				int calcStackIndex = A_0.SegmentIndex;
				A_0.PushSlot();
				壔.凇 a_ = A_0.ActiveSegment;
				base.Arguments[0].Calc(ref A_0, a_);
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
				壔.凇 a_2 = A_0.ActiveSegment;
				壔.Formula2 function = base.Arguments[1];
				if (function.NeedsArrayCalc())
				{
					function.CalcArray(ref A_0, a_2);
				}
				else
				{
					function.Calc(ref A_0, a_2);
				}
				bool flag = IsArrayResult(ref A_0, base.Arguments[1], a_2);
				if (this.ChildCount() == 3)
				{
					A_0.PushSlot();
					壔.凇 a_3 = A_0.ActiveSegment;
					function = base.Arguments[2];
					if (function.NeedsArrayCalc())
					{
						function.CalcArray(ref A_0, a_3);
					}
					else
					{
						function.Calc(ref A_0, a_3);
					}
					if (IsArrayResult(ref A_0, base.Arguments[1], a_3))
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
		internal override bool SupportsOperator(int A_0)
		{
			return A_0 != 0;
		}
		private void Process(ref CalcEngine.CalcContext A_0, 壔.凇 A_1, 壔.凇 A_2, 壔.凇 A_3, 壔.匬 A_4)
		{
			壔.Formula2 previousFunction = A_0.Stats.CurrentFunction;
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
						A_4.SetNumber(ref A_0, Functions.ProcessResult(System.Math.Sqrt(num5) * (num6 - A_0.Stats.EvaluateSum) / System.Math.Sqrt(A_0.Stats.EvaluateSum2 / (double)(num5 - 1))));
						done = true;
					}
				}
				else
				{
					A_4.SetNumber(ref A_0, Functions.ProcessResult(System.Math.Sqrt(num5) * (num6 - A_0.Stats.EvaluateSum) / A_3.ToNumber(ref A_0)));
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
	internal sealed class ModeListFunction : FunctionBase
	{
		internal ModeListFunction(CalcEngine A_0, ComparisonFunction.Creator A_1, 壔.Formula2[] A_2, 壔.Formula2 A_3) : base(A_0, A_1, FunctionFlags.CollectsValues, A_2, A_3)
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
		internal override void Calc(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			this.Process(ref A_0, false, A_1);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			this.Process(ref A_0, true, A_1);
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				A_0.Stats.BeginScope();
				壔.Formula2 previousFunction = A_0.Stats.CurrentFunction;
				StatsContext.EvalMode evalMode = A_0.Stats.Mode;
				int frequencyCount = A_0.Stats.FrequencyCount();
				int evaluations = A_0.Stats.Evaluations();
				int evaluateCount = A_0.Stats.EvaluateCount;
				A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
				A_0.Stats.CurrentFunction = this;
				A_0.Stats.EvaluateCount = 0;
				this.EvaluateJumpArguments(ref A_0, 1);
				壔.凇 value = A_0.ActiveSegment;
				this.Process(ref A_0, evaluations, value);
				A_0.Stats.EvaluateCount = evaluateCount;
				A_0.Stats.SetFrequencyCount(frequencyCount);
				A_0.Stats.SetEvaluations(evaluations);
				A_0.Stats.Mode = evalMode;
				A_0.Stats.CurrentFunction = previousFunction;
				A_0.Stats.EndScope();
			}
		}
		private void Process(ref CalcEngine.CalcContext A_0, bool A_1, 壔.凇 A_2)
		{
			A_0.Stats.BeginScope();
			壔.Formula2 previousFunction = A_0.Stats.CurrentFunction;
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
					base.Arguments[i].CollectValues(ref A_0);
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
		private void Process(ref CalcEngine.CalcContext A_0, int A_1, 壔.凇 A_2)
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
				A_2.SetArray(num3, 1);
				int num6 = 0;
				for (int j = 0; j < evaluateCount; j++)
				{
					if (flags[num4 + j] == num2)
					{
						A_2.GetArray().GetItem(num6++, 0).SetValue(A_0.Stats.EvaluationStack()[A_0.Stats.Evaluations() - evaluateCount + j]);
					}
				}
				return;
			}
			A_0.Error = ValueError.NA;
		}
	}
	/// <summary>
	/// Percentile and quartile. Value 186 or 187 of variantCode turns the second argument from a
	/// quarter number into a fraction. Value 187 or 177 selects position p*(n-1); the rest use
	/// p*(n+1)-1.
	/// </summary>
	internal sealed class PercentileFunction : FunctionBase
	{
		private int variantCode;
		internal PercentileFunction(CalcEngine A_0, ComparisonFunction.Creator A_1, 壔.Formula2[] A_2, 壔.Formula2 A_3, int A_4) : base(A_0, A_1, FunctionFlags.CollectsValues | FunctionFlags.ScalarResult, A_2, A_3)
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
		internal override void Calc(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			base.Arguments[0].Calc(ref A_0, A_1);
			A_0.PushSlot();
			壔.凇 value = A_0.ActiveSegment;
			base.Arguments[1].Calc(ref A_0, value);
			this.Process(ref A_0, A_1, value, A_1);
			A_0.PopSlot();
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext A_0, int A_1, 壔.匬 A_2)
		{
			this.Process(ref A_0, A_0.SegmentArray[A_1], A_0.SegmentArray[A_1 + 1], A_2);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			this.Process(ref A_0, A_1, base.Arguments[0], base.Arguments[1]);
		}
		internal override void OnJump(ref CalcEngine.CalcContext A_0)
		{
			if (this.IsJumpAble(ref A_0, true))
			{
				壔.凇 value = A_0.ActiveSegment;
				this.Process(ref A_0, value, A_0.SegmentArray[A_0.SegmentIndex + 1], value);
			}
		}
		internal override bool SupportsOperator(int A_0)
		{
			return A_0 == 1;
		}
		/// <summary>
		/// Reads the collected values by position, so the percentile lookup and the interpolation
		/// assume they are in ascending order.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext A_0, 壔.凇 A_1, 壔.凇 A_2, 壔.匬 A_3)
		{
			if (A_0.HasError)
			{
				A_3.SetValue(A_0.Error);
				return;
			}
			壔.Formula2 previousFunction = A_0.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = A_0.Stats.Mode;
			int evaluations = A_0.Stats.Evaluations();
			A_0.Stats.Mode = StatsContext.EvalMode.Statistics;
			A_0.Stats.CurrentFunction = this;
			A_1.CalcArrayValue(ref A_0);
			int num = A_0.Stats.Evaluations() - evaluations;
			double num2 = A_2.ToNumber(ref A_0);
			// No values, or a broken calculation context, gives #NUM!.
			if (num != 0 && A_0.IsSuccess())
			{
				double[] evaluationStack = A_0.Stats.EvaluationStack();
				if (this.variantCode == 187 || this.variantCode == 186)
				{
					if (num2 >= 0.0 && num2 <= 4.0)
					{
						// The quarter number is rounded first, then scaled: 3 becomes 0.75. A
						// quarter outside 0..4 stays unscaled and fails the 0..1 check below.
						num2 = A_0.ExcelRound(num2) * 0.25;
					}
				}
				if (num2 >= 0.0 && num2 <= 1.0)
				{
					if (this.variantCode == 187 || this.variantCode == 177)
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
					if (num3 >= 0.0 && num3 < (double)(num - 1))
					{
						double num5 = num2 - num3;
						// A fractional part within relative rounding noise of the position is
						// treated as exact, so no interpolation happens.
						if (num5 <= num2 * 2.220446049250313E-16)
						{
							A_3.SetValue(evaluationStack[num4]);
						}
						else
						{
							A_3.SetNumber(ref A_0, evaluationStack[num4] + (evaluationStack[num4 + 1] - evaluationStack[num4]) * num5);
						}
					}
					else if (num4 == num - 1 && MathFunctions.SpecialRound(ref num2, ref num3) == 0)
					{
						A_3.SetValue(evaluationStack[num4]);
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
	internal sealed partial class QuartileFunction : FunctionBase
	{
		private int quartileMode;
		internal QuartileFunction(CalcEngine A_0, ComparisonFunction.Creator A_1, 壔.Formula2[] A_2, 壔.Formula2 A_3, int A_4) : base(A_0, A_1, FunctionFlags.CollectsValues | FunctionFlags.ScalarResult, A_2, A_3)
		{
			this.quartileMode = A_4;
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
		internal override void Calc(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			this.Process(ref A_0, A_1);
		}
	}
}
