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
		internal TStatisticFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner) : base(engine, kind, arguments, owner)
		{
		}
		/// <summary>
		/// With Flags=0 this accumulates count and sum. With Flags=1 it adds squared deviations
		/// from EvaluateSum, which by then holds the mean.
		/// </summary>
		internal override void ArrayValue(ref CalcEngine.CalcContext state, double[] values, int start, int count)
		{
			double num = state.Stats.EvaluateSum;
			int flags = state.Stats.Flags;
			if (flags == 0)
			{
				state.Stats.EvaluateCount += count;
				for (int flags2 = 0; flags2 < count; num += values[start + flags2++])
				{
				}
				state.Stats.EvaluateSum = num;
				return;
			}
			double num2 = state.Stats.EvaluateSum2;
			for (int flags2 = 0; flags2 < count; flags2++)
			{
				double num3 = values[start + flags2] - num;
				num2 += num3 * num3;
			}
			state.Stats.EvaluateSum2 = num2;
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.NextTwoPass(value);
		}
		/// <summary>
		/// A blank or non-numeric entry that reaches here is treated as 0. It is counted in the
		/// first pass, and in the second pass it adds (0-mean)², which equals mean².
		/// </summary>
		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.Flags == 0)
			{
				state.Stats.EvaluateCount++;
				return;
			}
			state.Stats.EvaluateSum2 += state.Stats.EvaluateSum * state.Stats.EvaluateSum;
		}
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			dji[0].Calc(ref state, result);
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			dji[1].Calc(ref state, value);
			FormulaResult a_ = null;
			if (this.ChildCount() == 3)
			{
				state.PushSlot();
				a_ = state.ActiveSegment;
				dji[2].Calc(ref state, a_);
			}
			this.Process(ref state, result, value, a_, result);
			// Pops the scratch values pushed for the second and optional third arguments.
			state.PopSlots(this.ChildCount() - 1);
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			this.Process(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], (this.ChildCount() == 3) ? state.SegmentArray[index + 2] : null, result);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			// The slow path is needed only when some argument can yield an array or a jump is in
			// progress. Otherwise it is a plain scalar Calc.
			if (this.HasArrayArguments() || state.InJumpMode())
			{
				bool wasJumping = state.IsJumping();
				int calcStackIndex = state.SegmentIndex;
				state.PushSlot();
				FormulaResult a_ = state.ActiveSegment;
				dji[0].Calc(ref state, a_);
				// An error or early result from the first argument short-circuits before any other
				// argument is evaluated.
				if (state.HasError)
				{
					state.PopSlot();
					result.SetValue(state.Error);
					state.RestoreIsJumping(wasJumping);
					return;
				}
				state.PushSlot();
				FormulaResult a_2 = state.ActiveSegment;
				Formula2 function = dji[1];
				if (function.NeedsArrayCalc())
				{
					function.CalcArray(ref state, a_2);
				}
				else
				{
					function.Calc(ref state, a_2);
				}
				bool flag = IsArrayResult(ref state, dji[1], a_2);
				if (this.ChildCount() == 3)
				{
					state.PushSlot();
					FormulaResult a_3 = state.ActiveSegment;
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
				// If any argument produced an array, the function is re-expressed as an operator
				// over the stack, so it is applied element by element.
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
				// Drops everything pushed since entry, however many arguments were evaluated.
				state.PopSlots(state.SegmentIndex - calcStackIndex);
				state.RestoreIsJumping(wasJumping);
				return;
			}
			this.Calc(ref state, result);
		}
		/// <summary>The array is taken whole; x and sigma are spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int index)
		{
			return index == 0;
		}
		private void Process(ref CalcEngine.CalcContext state, FormulaResult values, FormulaResult x, FormulaResult sigma, CalcValue result)
		{
			Formula2 previousFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			double num = state.Stats.EvaluateSum;
			double num2 = state.Stats.EvaluateSum2;
			int num3 = state.Stats.EvaluateCount;
			int num4 = state.Stats.Flags;
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			state.Stats.EvaluateSum = (state.Stats.EvaluateSum2 = 0.0);
			state.Stats.EvaluateCount = 0;
			state.Stats.Flags = 0;
			values.Collect(ref state);
			int num5 = state.Stats.EvaluateCount;
			bool done = false;
			// At least two values are needed. Zero values gives #N/A; one value, or a sample sd
			// that fails the check below, gives #DIV/0!.
			if (num5 >= 2)
			{
				state.Stats.EvaluateSum /= num5;
				double num6 = x.ToNumber(ref state);
				if (sigma == null)
				{
					state.Stats.Flags = 1;
					values.Collect(ref state);
					// Zero, subnormal, infinite and NaN sums of squares all fail this range check,
					// which keeps the division finite.
					if (state.Stats.EvaluateSum2 >= 2.2250738585072014E-308 && state.Stats.EvaluateSum2 <= 1.7976931348623157E+308)
					{
						result.SetNumber(ref state, StandardNormalDistribution(System.Math.Sqrt(num5) * (num6 - state.Stats.EvaluateSum) / System.Math.Sqrt(state.Stats.EvaluateSum2 / (double)(num5 - 1))));
						done = true;
					}
				}
				else
				{
					result.SetNumber(ref state, StandardNormalDistribution(System.Math.Sqrt(num5) * (num6 - state.Stats.EvaluateSum) / sigma.ToNumber(ref state)));
					done = true;
				}
			}
			if (!done)
			{
				state.Error = (num5 == 0) ? ValueError.NA : ValueError.Div0;
			}
			state.Stats.EvaluateSum = num;
			state.Stats.EvaluateSum2 = num2;
			state.Stats.EvaluateCount = num3;
			state.Stats.Flags = num4;
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = previousFunction;
		}
	}
	/// <summary>
	/// Returns every value that shares the highest frequency, as a single column.
	/// </summary>
	internal sealed class ModeListFunction : CustomFunctionCall
	{
		internal ModeListFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner) : base(engine, kind, arguments, owner)
		{
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.IncrementCount(value);
		}
		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			this.PostProcess(ref state, 0.0);
		}
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			this.Process(ref state, false, result);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			this.Process(ref state, true, result);
		}
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			if (this.IsJumpAble(ref state, true))
			{
				state.Stats.BeginScope();
				Formula2 previousFunction = state.Stats.CurrentFunction;
				StatsContext.EvalMode evalMode = state.Stats.Mode;
				int frequencyCount = state.Stats.FrequencyCount();
				int evaluations = state.Stats.Evaluations();
				int evaluateCount = state.Stats.EvaluateCount;
				state.Stats.Mode = StatsContext.EvalMode.Statistics;
				state.Stats.CurrentFunction = this;
				state.Stats.EvaluateCount = 0;
				this.EvaluateJumpArguments(ref state, 1);
				FormulaResult value = state.ActiveSegment;
				this.Process(ref state, evaluations, value);
				state.Stats.EvaluateCount = evaluateCount;
				state.Stats.SetFrequencyCount(frequencyCount);
				state.Stats.SetEvaluations(evaluations);
				state.Stats.Mode = evalMode;
				state.Stats.CurrentFunction = previousFunction;
				state.Stats.EndScope();
			}
		}
		private void Process(ref CalcEngine.CalcContext state, bool asArrays, FormulaResult result)
		{
			state.Stats.BeginScope();
			Formula2 previousFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			int frequencyCount = state.Stats.FrequencyCount();
			int evaluations = state.Stats.Evaluations();
			int evaluateCount = state.Stats.EvaluateCount;
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			state.Stats.EvaluateCount = 0;
			if (asArrays)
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
			this.Process(ref state, evaluations, result);
			state.Stats.EvaluateCount = evaluateCount;
			state.Stats.SetFrequencyCount(frequencyCount);
			state.Stats.SetEvaluations(evaluations);
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = previousFunction;
			state.Stats.EndScope();
		}
		/// <summary>
		/// First pass finds the top frequency and how many entries share it. A new maximum resets
		/// the tie count to 1. If no value occurs twice, the result is #N/A.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext state, int evaluationStart, FormulaResult result)
		{
			int evaluateCount = state.Stats.EvaluateCount;
			int num = -1;
			int num2 = 1;
			int num3 = 0;
			int[] flags = state.Stats.Frequencies();
			int num4 = state.Stats.FrequencyCount() - evaluateCount;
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
				ValueTable values = result.CreateArray(num3, 1);
				int num6 = 0;
				for (int j = 0; j < evaluateCount; j++)
				{
					if (flags[num4 + j] == num2)
					{
						values.GetItem(values.GetIndex(num6++, 0)).SetValue(state.Stats.EvaluationStack()[state.Stats.Evaluations() - evaluateCount + j]);
					}
				}
				return;
			}
			state.Error = ValueError.NA;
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
		internal PercentileFunction(CalcEngine engine, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 owner, int variant) : base(engine, kind, arguments, owner)
		{
			this.variantCode = variant;
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext state, Worksheet.ArrayGuard[] values, int start, int count)
		{
			state.Stats.AddValues(values, start, count);
		}
		internal override void ArrayValue(ref CalcEngine.CalcContext state, double[] values, int start, int count)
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
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			dji[0].Calc(ref state, result);
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			dji[1].Calc(ref state, value);
			this.Process(ref state, result, value, result);
			state.PopSlot();
		}
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result)
		{
			this.Process(ref state, state.SegmentArray[index], state.SegmentArray[index + 1], result);
		}
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			this.Process(ref state, result, dji[0], dji[1]);
		}
		internal override void OnJump(ref CalcEngine.CalcContext state)
		{
			if (this.IsJumpAble(ref state, true))
			{
				FormulaResult value = state.ActiveSegment;
				this.Process(ref state, value, state.SegmentArray[state.SegmentIndex + 1], value);
			}
		}
		/// <summary>The array of numbers is taken whole; k is spread over (UpdateJumpOperators).</summary>
		internal override bool SupportsOperator(int index)
		{
			return index == 0;
		}
		/// <summary>
		/// CalcArray's path (no build holds it; written from its caller, as TStatisticFunction's
		/// CalcArray spreads): the values, then the fraction evaluated for an array; a fraction that
		/// is an array spreads the function over its items, else the one percentile.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext state, FormulaResult result, Formula2 valuesArgument, Formula2 fractionArgument)
		{
			bool wasJumping = state.IsJumping();
			int calcStackIndex = state.SegmentIndex;
			state.PushSlot();
			FormulaResult list = state.ActiveSegment;
			valuesArgument.Calc(ref state, list);
			state.PushSlot();
			FormulaResult fraction = state.ActiveSegment;
			if (fractionArgument.NeedsArrayCalc())
			{
				fractionArgument.CalcArray(ref state, fraction);
			}
			else
			{
				fractionArgument.Calc(ref state, fraction);
			}
			if (IsArrayResult(ref state, fractionArgument, fraction))
			{
				this.UpdateJumpOperators(ref state, calcStackIndex + 1, false);
				result.SetOperator(ref state, state.SegmentArray[calcStackIndex + 1], false);
			}
			else
			{
				this.Process(ref state, list, fraction, (CalcValue)result);
			}
			state.PopSlots(state.SegmentIndex - calcStackIndex);
			state.RestoreIsJumping(wasJumping);
		}
		/// <summary>
		/// Sorts the values it collected (from the evaluation stack's height at entry) and reads
		/// them by position for the percentile lookup and the interpolation.
		/// </summary>
		private void Process(ref CalcEngine.CalcContext state, FormulaResult values, FormulaResult fraction, CalcValue result)
		{
			if (state.HasError)
			{
				result.SetValue(state.Error);
				return;
			}
			Formula2 previousFunction = state.Stats.CurrentFunction;
			StatsContext.EvalMode evalMode = state.Stats.Mode;
			int evaluations = state.Stats.Evaluations();
			state.Stats.BeginScope();
			state.Stats.Mode = StatsContext.EvalMode.Statistics;
			state.Stats.CurrentFunction = this;
			values.CalcArrayValue(ref state);
			int num = state.Stats.Evaluations() - evaluations;
			double num2 = fraction.ToNumber(ref state);
			// No values, or a broken calculation context, gives #NUM!.
			if (num != 0 && state.IsSuccess())
			{
				double[] evaluationStack = state.Stats.EvaluationStack();
				System.Array.Sort(evaluationStack, evaluations, num);
				if (this.variantCode == (int)CalcEngine.ATFuncNum.QUARTILE_INC || this.variantCode == (int)CalcEngine.ATFuncNum.QUARTILE_EXC)
				{
					if (num2 >= 0.0 && num2 <= 4.0)
					{
						// The quarter number is truncated first, then scaled: 3 becomes 0.75. A
						// quarter outside 0..4 stays unscaled and fails the 0..1 check below.
						num2 = state.TruncateToInt(num2) * 0.25;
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
							result.SetValue(evaluationStack[item]);
						}
						else
						{
							result.SetNumber(ref state, evaluationStack[item] + (evaluationStack[item + 1] - evaluationStack[item]) * num5);
						}
					}
					else if (num4 == num - 1 && global::MathUtil.Compare(ref num2, ref num3) == 0)
					{
						result.SetValue(evaluationStack[item]);
					}
					else
					{
						state.Error = ValueError.Num;
					}
				}
				else
				{
					state.Error = ValueError.Num;
				}
			}
			else
			{
				state.Error = ValueError.Num;
			}
			// Restores the evaluation stack height, discarding the values this call collected.
			state.Stats.SetEvaluations(evaluations);
			state.Stats.Mode = evalMode;
			state.Stats.CurrentFunction = previousFunction;
			state.Stats.EndScope();
		}
	}
}
