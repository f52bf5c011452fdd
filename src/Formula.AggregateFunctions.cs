using SpreadsheetGear;

internal partial class 壔
{
	/// <summary>
	/// A function over the values of its arguments (SUM, AVERAGE, COUNT, MIN, MAX): each argument
	/// hands its values to this node (Formula2.CollectValues: PostProcess, AddBool), which keeps
	/// them in the state's StatsContext (EvaluateSum, EvaluateSum2, EvaluateCount); the caller's
	/// counters are restored afterwards, so the functions nest. Compute gives the result.
	/// </summary>
	internal abstract class AggregateFunction : 櫅
	{
		internal AggregateFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
		}

		protected abstract double Compute(ref CalcEngine.CalcContext state);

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

		internal override void AddBool(ref CalcEngine.CalcContext state, bool value)
		{
			PostProcess(ref state, value ? 1.0 : 0.0);
		}

		internal override void Calc(ref CalcEngine.CalcContext state, 凇 target)
		{
			StatsContext stats = state.Stats;
			Formula2 previousFunction = stats.CurrentFunction;
			double sum = stats.EvaluateSum;
			double sum2 = stats.EvaluateSum2;
			int count = stats.EvaluateCount;
			stats.CurrentFunction = this;
			stats.EvaluateSum = 0.0;
			stats.EvaluateSum2 = 0.0;
			stats.EvaluateCount = 0;
			for (int i = 0; i < dji.Length; i++)
			{
				dji[i].CollectValues(ref state);
				if (state.HasError && CountsErrors())
				{
					state.ResetStatus();
					PostProcess(ref state);
				}
			}
			double result = state.HasError ? 0.0 : Compute(ref state);
			stats.CurrentFunction = previousFunction;
			stats.EvaluateSum = sum;
			stats.EvaluateSum2 = sum2;
			stats.EvaluateCount = count;
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			Store(ref state, target, result);
		}

		/// <summary>Puts the result in the target: a number, or a logical for AND and OR.</summary>
		protected virtual void Store(ref CalcEngine.CalcContext state, 凇 target, double result)
		{
			target.SetNumber(ref state, result);
		}
	}

	/// <summary>SUM (4).</summary>
	internal sealed class SumFunction : AggregateFunction
	{
		internal SumFunction(儍.쀉 kind, Formula2[] arguments)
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
		internal SingleSumFunction(儍.쀉 kind, Formula2 argument)
			: base(kind, new Formula2[] { argument }, 4)
		{
		}

		protected override double Compute(ref CalcEngine.CalcContext state)
		{
			return state.Stats.EvaluateSum;
		}

		internal override Formula2 Clone(䳏 context)
		{
			return CloneFixedArity(context);
		}
	}

	/// <summary>AVERAGE (5) and AVERAGEA (361): text in AVERAGEA counts as 0; no values give #DIV/0!.</summary>
	internal sealed class AverageFunction : AggregateFunction
	{
		internal AverageFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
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
		internal CountFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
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

		internal ExtremeFunction(儍.쀉 kind, Formula2[] arguments, int functionId, bool largest)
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
		internal MaxFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId, true)
		{
		}
	}

	/// <summary>MIN (6) and MINA (363).</summary>
	internal sealed class MinFunction : ExtremeFunction
	{
		internal MinFunction(儍.쀉 kind, Formula2[] arguments, int functionId)
			: base(kind, arguments, functionId, false)
		{
		}
	}

	/// <summary>PRODUCT (183): no values give 0; the product is kept in EvaluateSum2.</summary>
	internal sealed class ProductFunction : AggregateFunction
	{
		internal ProductFunction(儍.쀉 kind, Formula2[] arguments)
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
		internal SumSqFunction(儍.쀉 kind, Formula2[] arguments)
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
		internal GeoMeanFunction(儍.쀉 kind, Formula2[] arguments)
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
		internal HarMeanFunction(儍.쀉 kind, Formula2[] arguments)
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
	/// counts the TRUE values. No values give #VALUE!.
	/// </summary>
	internal sealed class AndFunction : AggregateFunction
	{
		internal AndFunction(儍.쀉 kind, Formula2[] arguments)
			: base(kind, arguments, 36)
		{
		}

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
			return state.Stats.EvaluateSum == state.Stats.EvaluateCount ? 1.0 : 0.0;
		}

		protected override void Store(ref CalcEngine.CalcContext state, 凇 target, double result)
		{
			target.SetValue(result != 0.0);
		}
	}

	/// <summary>OR (37), as AND: TRUE when any value is TRUE.</summary>
	internal sealed class OrFunction : AggregateFunction
	{
		internal OrFunction(儍.쀉 kind, Formula2[] arguments)
			: base(kind, arguments, 37)
		{
		}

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
			return state.Stats.EvaluateSum > 0.0 ? 1.0 : 0.0;
		}

		protected override void Store(ref CalcEngine.CalcContext state, 凇 target, double result)
		{
			target.SetValue(result != 0.0);
		}
	}
}
