using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A function over the values of its arguments (SUM, AVERAGE, COUNT, MIN, MAX): each argument
	/// hands its values to this node (Formula2.CollectValues: PostProcess, AddBool), which keeps
	/// them in the state's StatsContext (EvaluateSum, EvaluateSum2, EvaluateCount, the evaluation
	/// stack); the caller's counters are restored afterwards, so the functions nest. Compute gives the result.
	/// </summary>
	internal abstract class AggregateFunction : VariableArgumentFunction
	{
		internal AggregateFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		protected abstract double Compute(ref CalcEngine.CalcContext state);

		/// <summary>The first argument whose values are collected; NPV reads its rate before.</summary>
		protected virtual int FirstCollected(ref CalcEngine.CalcContext state)
		{
			return 0;
		}

		/// <summary>True where an error value is counted rather than returned (COUNT, COUNTA).</summary>
		protected virtual bool CountsErrors()
		{
			return false;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.EvaluateSum += value;
			state.Stats.EvaluateCount++;
		}

		/// <summary>
		/// A logical of a reference counts as 1 or 0 in AND, OR, COUNTA and the A forms (AVERAGEA
		/// 361 to VARA 367); the others leave it out.
		/// </summary>
		internal override void AddBool(ref CalcEngine.CalcContext state, bool value)
		{
			if (djj == 36 || djj == 37 || djj == 169 || (djj >= 361 && djj <= 367))
			{
				PostProcess(ref state, value ? 1.0 : 0.0);
			}
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			StatsContext stats = state.Stats;
			Formula2 previousFunction = stats.CurrentFunction;
			double sum = stats.EvaluateSum;
			double sum2 = stats.EvaluateSum2;
			int count = stats.EvaluateCount;
			int evaluations = stats.Evaluations();
			bool numericMode = state.Values.numericMode;
			stats.CurrentFunction = this;
			stats.EvaluateSum = 0.0;
			stats.EvaluateSum2 = 0.0;
			stats.EvaluateCount = 0;
			// COUNTA and the A forms take the cell walks' numeric mode (CellColumn.PushAll,
			// PushBoolOrError): a cell's text, FALSE or error comes as an entry of its own.
			state.Values.numericMode = djj == 169 || (djj >= 361 && djj <= 367);
			for (int i = FirstCollected(ref state); i < dji.Length; i++)
			{
				dji[i].CollectValues(ref state);
				if (state.HasError && CountsErrors())
				{
					state.ResetStatus();
					PostProcess(ref state);
				}
			}
			state.Values.numericMode = numericMode;
			double result = state.HasError ? 0.0 : Compute(ref state);
			stats.CurrentFunction = previousFunction;
			stats.EvaluateSum = sum;
			stats.EvaluateSum2 = sum2;
			stats.EvaluateCount = count;
			stats.SetEvaluations(evaluations);
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			Store(ref state, target, result);
		}

		/// <summary>Puts the result in the target: a number, or a logical for AND and OR.</summary>
		protected virtual void Store(ref CalcEngine.CalcContext state, FormulaResult target, double result)
		{
			target.SetNumber(ref state, result);
		}
	}

	/// <summary>SUM (4).</summary>
	internal sealed class SumFunction : AggregateFunction
	{
		internal SumFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 4)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateSum;
		}
	}

	/// <summary>SUM of one argument, the form the factory gives SUM with exactly one argument.</summary>
	internal sealed class SingleSumFunction : AggregateFunction
	{
		internal SingleSumFunction(FormulaTokens.FormulaTokenCode kind, Formula2 argument)
			: base(kind, new Formula2[] { argument }, 4)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateSum;
		}

		/// <summary>A changed argument makes the node again through the factory overload that makes it (SUM of one argument).</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			Formula2[] arguments = context.CloneArray(dji);
			if (arguments == dji)
			{
				return this;
			}
			CalcEngine engine = context.GetTargetEngine();
			engine.cells[0] = arguments[0];
			Formula2 node = engine.CreateFunction(GetCode(), GetFunctionNumber(), 0, 1, global::FormulaScope.Cell, context.GetTargetWorkbook());
			engine.cells[0] = null;
			return context.Intern(node);
		}
	}

	/// <summary>AVERAGE (5) and AVERAGEA (361): text in AVERAGEA counts as 0; no values give #DIV/0!.</summary>
	internal sealed class AverageFunction : AggregateFunction
	{
		internal AverageFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			if (djj == 361)
			{
				PostProcess(ref state, 0.0);
			}
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateCount == 0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			return state.Stats.EvaluateSum / state.Stats.EvaluateCount;
		}
	}

	/// <summary>COUNT (0) counts numbers; COUNTA (169) counts every value that is not empty, errors too.</summary>
	internal sealed class CountFunction : AggregateFunction
	{
		internal CountFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId)
		{
		}

		protected override bool CountsErrors()
		{
			return true;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			if (djj == 169)
			{
				// An error a cell walk hands over in the numeric mode is counted here, not returned.
				state.ResetStatus();
				state.Stats.EvaluateCount++;
			}
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateCount;
		}
	}

	/// <summary>
	/// MIN (6), MAX (7), MINA (363), MAXA (362): the extreme value is kept in EvaluateSum2; text in
	/// the A forms counts as 0; no values give 0.
	/// </summary>
	internal abstract class ExtremeFunction : AggregateFunction
	{
		private readonly bool largest;

		internal ExtremeFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId, bool largest)
			: base(kind, arguments, functionId)
		{
			this.largest = largest;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			StatsContext stats = state.Stats;
			if (stats.EvaluateCount == 0 || (largest ? value > stats.EvaluateSum2 : value < stats.EvaluateSum2))
			{
				stats.EvaluateSum2 = value;
			}
			stats.EvaluateCount++;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			if (djj == 362 || djj == 363)
			{
				PostProcess(ref state, 0.0);
			}
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateCount == 0 ? 0.0 : state.Stats.EvaluateSum2;
		}
	}

	/// <summary>MAX (7) and MAXA (362).</summary>
	internal sealed class MaxFunction : ExtremeFunction
	{
		internal MaxFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId, true)
		{
		}
	}

	/// <summary>MIN (6) and MINA (363).</summary>
	internal sealed class MinFunction : ExtremeFunction
	{
		internal MinFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId, false)
		{
		}
	}

	/// <summary>
	/// MEDIAN (227): the values are pushed on the state's evaluation stack (the last EvaluateCount
	/// entries are this call's), sorted there, and the middle one (or the mean of the middle two)
	/// taken; no values give #NUM!.
	/// </summary>
	internal sealed class MedianFunction : AggregateFunction
	{
		internal MedianFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 227)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.NextStatistical(value);
			state.Stats.EvaluateCount++;
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			StatsContext stats = state.Stats;
			int count = stats.EvaluateCount;
			if (count == 0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			double[] values = stats.EvaluationStack();
			int start = stats.Evaluations() - count;
			System.Array.Sort(values, start, count);
			int middle = start + count / 2;
			return count % 2 == 1 ? values[middle] : (values[middle - 1] + values[middle]) / 2.0;
		}
	}

	/// <summary>PRODUCT (183): no values give 0; the product is kept in EvaluateSum2.</summary>
	internal sealed class ProductFunction : AggregateFunction
	{
		internal ProductFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 183)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			StatsContext stats = state.Stats;
			stats.EvaluateSum2 = stats.EvaluateCount == 0 ? value : stats.EvaluateSum2 * value;
			stats.EvaluateCount++;
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateCount == 0 ? 0.0 : state.Stats.EvaluateSum2;
		}
	}

	/// <summary>SUMSQ (321): the sum of the squares.</summary>
	internal sealed class SumSqFunction : AggregateFunction
	{
		internal SumSqFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 321)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			base.PostProcess(ref state, value * value);
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateSum;
		}
	}

	/// <summary>GEOMEAN (319): the sum of the logarithms is kept; a value not above 0, or none, gives #NUM!.</summary>
	internal sealed class GeoMeanFunction : AggregateFunction
	{
		internal GeoMeanFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 319)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			if (value <= 0.0)
			{
				state.Error = ValueError.Num;
				return;
			}
			base.PostProcess(ref state, System.Math.Log(value));
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateCount == 0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			return System.Math.Exp(state.Stats.EvaluateSum / state.Stats.EvaluateCount);
		}
	}

	/// <summary>HARMEAN (320): the sum of the reciprocals is kept; a value not above 0, or none, gives #NUM!.</summary>
	internal sealed class HarMeanFunction : AggregateFunction
	{
		internal HarMeanFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 320)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			if (value <= 0.0)
			{
				state.Error = ValueError.Num;
				return;
			}
			base.PostProcess(ref state, 1.0 / value);
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateCount == 0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			return state.Stats.EvaluateCount / state.Stats.EvaluateSum;
		}
	}

	/// <summary>
	/// AND (36) and OR (37): numbers and logicals count, a number other than 0 as TRUE; EvaluateSum
	/// counts the TRUE values. No values give #VALUE!; else Decide gives the result from the count of
	/// TRUE values and of all values.
	/// </summary>
	internal abstract class LogicalFunction : AggregateFunction
	{
		internal LogicalFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int id)
			: base(kind, arguments, id)
		{
		}

		protected abstract bool Decide(double trueCount, double count);

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			base.PostProcess(ref state, value != 0.0 ? 1.0 : 0.0);
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateCount == 0)
			{
				state.Error = ValueError.Value;
				return 0.0;
			}
			return Decide(state.Stats.EvaluateSum, state.Stats.EvaluateCount) ? 1.0 : 0.0;
		}

		protected override void Store(ref CalcEngine.CalcContext state, FormulaResult target, double result)
		{
			target.SetValue(result != 0.0);
		}
	}

	/// <summary>AND (36): TRUE when every value is TRUE.</summary>
	internal sealed class AndFunction : LogicalFunction
	{
		internal AndFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 36)
		{
		}

		protected override bool Decide(double trueCount, double count)
		{
			return trueCount == count;
		}
	}

	/// <summary>OR (37): TRUE when any value is TRUE.</summary>
	internal sealed class OrFunction : LogicalFunction
	{
		internal OrFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 37)
		{
		}

		protected override bool Decide(double trueCount, double count)
		{
			return trueCount > 0.0;
		}
	}

	/// <summary>
	/// A function over the values themselves (AVEDEV, STDEV, VAR, DEVSQ, KURT, SKEW): they are pushed
	/// on the state's evaluation stack, this call's being the last EvaluateCount entries, and their
	/// mean is in EvaluateSum / EvaluateCount. In the A forms text counts as 0.
	/// </summary>
	internal abstract class CollectingAggregateFunction : AggregateFunction
	{
		private readonly bool countsText;

		internal CollectingAggregateFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId, bool countsText)
			: base(kind, arguments, functionId)
		{
			this.countsText = countsText;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.NextStatistical(value);
			base.PostProcess(ref state, value);
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state)
		{
			if (countsText)
			{
				PostProcess(ref state, 0.0);
			}
		}

		/// <summary>The sum of (value - mean) to the given power over this call's values.</summary>
		protected static double SumOfPowers(StatsContext stats, int power)
		{
			int count = stats.EvaluateCount;
			double mean = stats.EvaluateSum / count;
			double[] values = stats.EvaluationStack();
			double sum = 0.0;
			for (int i = stats.Evaluations() - count; i < stats.Evaluations(); i++)
			{
				double deviation = power == 0 ? System.Math.Abs(values[i] - mean) : values[i] - mean;
				sum += power == 0 ? deviation : System.Math.Pow(deviation, power);
			}
			return sum;
		}
	}

	/// <summary>AVEDEV (269): the mean of the absolute deviations from the mean; no values give #NUM!.</summary>
	internal sealed class AveDevFunction : CollectingAggregateFunction
	{
		internal AveDevFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 269, false)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateCount == 0)
			{
				state.Error = ValueError.Num;
				return 0.0;
			}
			return SumOfPowers(state.Stats, 0) / state.Stats.EvaluateCount;
		}
	}

	/// <summary>
	/// STDEV (12), VAR (46), STDEVP (193), VARP (194), DEVSQ (318) and the A forms STDEVPA (364),
	/// VARPA (365), STDEVA (366), VARA (367): from the sum of squared deviations; the sample forms
	/// need two values, the others one (else #DIV/0!; DEVSQ #NUM!).
	/// </summary>
	internal sealed class DeviationFunction : CollectingAggregateFunction
	{
		internal DeviationFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId, bool countsText)
			: base(kind, arguments, functionId, countsText)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			int count = state.Stats.EvaluateCount;
			bool sample = djj == 12 || djj == 46 || djj == 366 || djj == 367;
			if (count == 0 || (sample && count == 1))
			{
				state.Error = djj == 318 ? ValueError.Num : ValueError.Div0;
				return 0.0;
			}
			double squares = SumOfPowers(state.Stats, 2);
			switch (djj)
			{
			case 318:
				return squares;
			case 12:
			case 366:
				return System.Math.Sqrt(squares / (count - 1));
			case 46:
			case 367:
				return squares / (count - 1);
			case 193:
			case 364:
				return System.Math.Sqrt(squares / count);
			default:
				return squares / count;
			}
		}
	}

	/// <summary>
	/// KURT (322) and SKEW (323), from the sums of the 2nd, 3rd and 4th powers of the deviations (the
	/// sample formulas); KURT needs four values, SKEW three, and both a deviation, else #DIV/0!.
	/// </summary>
	internal sealed class MomentFunction : CollectingAggregateFunction
	{
		internal MomentFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId, false)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			double n = state.Stats.EvaluateCount;
			bool kurtosis = djj == 322;
			if (n < (kurtosis ? 4 : 3))
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			double s = System.Math.Sqrt(SumOfPowers(state.Stats, 2) / (n - 1.0));
			if (s == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			if (kurtosis)
			{
				double sum4 = SumOfPowers(state.Stats, 4) / (s * s * s * s);
				return n * (n + 1.0) / ((n - 1.0) * (n - 2.0) * (n - 3.0)) * sum4 - 3.0 * (n - 1.0) * (n - 1.0) / ((n - 2.0) * (n - 3.0));
			}
			return n / ((n - 1.0) * (n - 2.0)) * (SumOfPowers(state.Stats, 3) / (s * s * s));
		}
	}

	/// <summary>
	/// NPV (11): the rate is the first argument (kept in EvaluateSum2); the i-th value collected from
	/// the others counts value / (1 + rate)^i.
	/// </summary>
	internal sealed class NpvFunction : AggregateFunction
	{
		internal NpvFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 11)
		{
		}

		protected override int FirstCollected(ref CalcEngine.CalcContext state)
		{
			state.Stats.EvaluateSum2 = dji[0].EvaluateNumber(ref state);
			return 1;
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			StatsContext stats = state.Stats;
			stats.EvaluateCount++;
			stats.EvaluateSum += value / System.Math.Pow(1.0 + stats.EvaluateSum2, stats.EvaluateCount);
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			if (state.Stats.EvaluateSum2 == -1.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			return state.Stats.EvaluateSum;
		}
	}

	/// <summary>
	/// A function over the numbers of some of its arguments, each kept in order on the state's
	/// evaluation stack (Collect pushes one argument's numbers and gives their count; text,
	/// logicals and empty cells of references are left out); the item form takes them off again.
	/// The arguments stand in slots (Formula2.CalcFromArguments): the collected ones whole
	/// (SupportsOperator), the others spread over in an array context.
	/// </summary>
	internal abstract class SampleFunction : VariableArgumentFunction
	{
		internal SampleFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		internal override void PostProcess(ref CalcEngine.CalcContext state, double value)
		{
			state.Stats.NextStatistical(value);
			state.Stats.EvaluateCount++;
		}

		/// <summary>
		/// Pushes the numbers of argument i (its slot from index, then its further areas: a union or a
		/// name of several areas, Formula2.CalcArea) and gives their count; the caller's counters stay as they were.
		/// </summary>
		protected int Collect(ref CalcEngine.CalcContext state, int index, int i)
		{
			FormulaResult argument = state.SegmentArray[index + i];
			StatsContext stats = state.Stats;
			Formula2 previousFunction = stats.CurrentFunction;
			int previousCount = stats.EvaluateCount;
			stats.CurrentFunction = this;
			stats.EvaluateCount = 0;
			CollectValue(ref state, argument);
			state.PushSlot();
			for (int area = 2, next = 0; next == 0 && state.IsSuccess(); area++)
			{
				next = area;
				GetChild(i).CalcArea(ref state, state.ActiveSegment, ref next, true);
				if (next == 0)
				{
					CollectValue(ref state, state.ActiveSegment);
				}
			}
			state.PopSlot();
			int count = stats.EvaluateCount;
			stats.CurrentFunction = previousFunction;
			stats.EvaluateCount = previousCount;
			return count;
		}

		/// <summary>The result from the arguments' slots from index on, the numbers pushed since start (the evaluation stack); an error goes to the state.</summary>
		protected abstract double Compute(ref CalcEngine.CalcContext state, int index, int start);

		/// <summary>The first argument's numbers are taken whole.</summary>
		internal override bool SupportsOperator(int index)
		{
			return index == 0;
		}

		/// <summary>A reference of several areas stands in its slot by its first area (Collect takes the others).</summary>
		internal override void CalcWhole(ref CalcEngine.CalcContext state, int index, FormulaResult target)
		{
			int area = 1;
			GetChild(index).CalcArea(ref state, target, ref area, true);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: spread over an array of an argument taken as one value (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the function from the arguments' slots from index on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			int start = state.Stats.Evaluations();
			double result = Compute(ref state, index, start);
			state.Stats.SetEvaluations(start);
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetNumber(ref state, result);
		}

		/// <summary>The mean and the sum of squared deviations of count numbers from start.</summary>
		protected static double SumOfSquares(double[] values, int start, int count, out double mean)
		{
			double sum = 0.0;
			for (int i = start; i < start + count; i++)
			{
				sum += values[i];
			}
			mean = sum / count;
			double squares = 0.0;
			for (int i = start; i < start + count; i++)
			{
				squares += (values[i] - mean) * (values[i] - mean);
			}
			return squares;
		}
	}

	/// <summary>
	/// LARGE (325), SMALL (326), QUARTILE (327), PERCENTILE (328) and TRIMMEAN (331) over the
	/// numbers of the first argument; the second picks the k-th largest or smallest (k rounded up),
	/// the quartile or percentile by linear interpolation (MathUtil.Percentile), or the mean with
	/// the given fraction of the values left out, half at each end. No values, or a pick outside
	/// the values, give #NUM!.
	/// </summary>
	internal sealed class RankedStatisticFunction : SampleFunction
	{
		internal RankedStatisticFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state, int index, int start)
		{
			int count = Collect(ref state, index, 0);
			double pick = state.SegmentArray[index + 1].ToNumber(ref state);
			double[] values = state.Stats.EvaluationStack();
			if (state.HasError)
			{
				return 0.0;
			}
			switch (djj)
			{
			case 325:
			case 326:
			{
				double k = System.Math.Ceiling(pick);
				if (k < 1.0 || k > count)
				{
					break;
				}
				int offset = djj == 325 ? count - (int)k : (int)k - 1;
				return global::MathUtil.SelectNth(values, start, offset, start + count - 1);
			}
			case 327:
			case 328:
			{
				double fraction = djj == 327 ? System.Math.Floor(pick) / 4.0 : pick;
				if (count == 0 || !(fraction >= 0.0 && fraction <= 1.0))
				{
					break;
				}
				return global::MathUtil.Percentile(values, start, count, fraction);
			}
			default:
			{
				if (count == 0 || !(pick >= 0.0 && pick < 1.0))
				{
					break;
				}
				int trimmed = (int)(count * pick) / 2;
				System.Array.Sort(values, start, count);
				double sum = 0.0;
				for (int i = start + trimmed; i < start + count - trimmed; i++)
				{
					sum += values[i];
				}
				return sum / (count - 2 * trimmed);
			}
			}
			state.Error = ValueError.Num;
			return 0.0;
		}
	}

	/// <summary>
	/// MIRR (61): the numbers of the first argument, in order, are cash flows; the negative ones are
	/// discounted at the finance rate, the positive ones compounded at the reinvestment rate.
	/// Without both a negative and a positive flow, #DIV/0!.
	/// </summary>
	internal sealed class MirrFunction : SampleFunction
	{
		internal MirrFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 61)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state, int index, int start)
		{
			int count = Collect(ref state, index, 0);
			double financeRate = state.SegmentArray[index + 1].ToNumber(ref state);
			double reinvestRate = state.SegmentArray[index + 2].ToNumber(ref state);
			double[] values = state.Stats.EvaluationStack();
			if (state.HasError)
			{
				return 0.0;
			}
			double negative = 0.0;
			double positive = 0.0;
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i];
				if (value < 0.0)
				{
					negative += value / System.Math.Pow(1.0 + financeRate, i);
				}
				else
				{
					positive += value * System.Math.Pow(1.0 + reinvestRate, count - 1 - i);
				}
			}
			if (negative == 0.0 || positive == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			return System.Math.Pow(-positive / negative, 1.0 / (count - 1)) - 1.0;
		}
	}

	/// <summary>
	/// ZTEST (324): the one-tailed probability of the mean of the first argument's numbers
	/// against x, with the given sigma or else the sample standard deviation. No numbers give
	/// #N/A, a zero deviation #DIV/0!.
	/// </summary>
	internal sealed class ZTestFunction : SampleFunction
	{
		internal ZTestFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 324)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state, int index, int start)
		{
			int count = Collect(ref state, index, 0);
			double x = state.SegmentArray[index + 1].ToNumber(ref state);
			double sigma = dji.Length > 2 ? state.SegmentArray[index + 2].ToNumber(ref state) : 0.0;
			double[] values = state.Stats.EvaluationStack();
			if (state.HasError)
			{
				return 0.0;
			}
			if (count == 0)
			{
				state.Error = ValueError.NA;
				return 0.0;
			}
			double squares = SumOfSquares(values, start, count, out double mean);
			if (dji.Length <= 2)
			{
				sigma = count > 1 ? System.Math.Sqrt(squares / (count - 1)) : 0.0;
			}
			if (sigma == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			return 1.0 - global::NormalDistribution.Cumulative((mean - x) / (sigma / System.Math.Sqrt(count)));
		}
	}

	/// <summary>
	/// FTEST (310): the two-tailed probability that the variances of the two arguments' numbers
	/// do not differ; fewer than two numbers in either, or a zero variance, give #DIV/0!.
	/// </summary>
	internal sealed class FTestFunction : SampleFunction
	{
		internal FTestFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, arguments, 310)
		{
		}

		/// <summary>Both arguments' numbers are taken whole.</summary>
		internal override bool SupportsOperator(int index)
		{
			return true;
		}

		protected override double Compute(ref CalcEngine.CalcContext state, int index, int start)
		{
			int count1 = Collect(ref state, index, 0);
			int count2 = Collect(ref state, index, 1);
			double[] values = state.Stats.EvaluationStack();
			if (state.HasError)
			{
				return 0.0;
			}
			if (count1 < 2 || count2 < 2)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			double variance1 = SumOfSquares(values, start, count1, out double mean1) / (count1 - 1);
			double variance2 = SumOfSquares(values, start + count1, count2, out double mean2) / (count2 - 1);
			if (variance1 == 0.0 || variance2 == 0.0)
			{
				state.Error = ValueError.Div0;
				return 0.0;
			}
			double tail = BetaDistribution.FDistributionRightTail(variance1 / variance2, count1 - 1, count2 - 1);
			return 2.0 * System.Math.Min(tail, 1.0 - tail);
		}
	}
}
