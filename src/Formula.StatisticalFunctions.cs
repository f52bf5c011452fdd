using System;
using SpreadsheetGear;

internal partial class FormulaCore
{
	/// <summary>
	/// A function whose arguments are all taken as numbers: Compute gives the result from their
	/// values; an error of the state (an argument's, or one Compute reports) becomes the result,
	/// and a result that is not a finite number becomes #NUM!.
	/// </summary>
	internal abstract class NumericFunction : VariableArgumentFunction
	{
		/// <summary>True where the factory makes the function from its operands one by one (a fixed number of them).</summary>
		private readonly bool fixedArity;

		internal NumericFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId, bool fixedArity)
			: base(kind, (NodeFlags)16512, arguments, functionId)
		{
			this.fixedArity = fixedArity;
		}

		protected abstract double Compute(ref CalcEngine.CalcContext state, double[] values);

		/// <summary>Reports an error to the state; the value returned is not used.</summary>
		protected static double Fail(ref CalcEngine.CalcContext state, ValueError error)
		{
			state.Error = error;
			return 0.0;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: the function spread over an array argument (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double[] values = new double[dji.Length];
			for (int i = 0; i < dji.Length; i++)
			{
				values[i] = state.SegmentArray[index + i].ToNumber(ref state);
			}
			double value = 0.0;
			if (!state.HasError)
			{
				value = Compute(ref state, values);
			}
			if (state.HasError)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetNumber(ref state, value);
		}

		/// <summary>The arguments are mapped; changed ones make a new call of the function.</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return fixedArity ? CloneFixedArity(context) : base.Clone(context);
		}
	}

	/// <summary>SLN(cost, salvage, life): straight-line depreciation; a zero life is #DIV/0!.</summary>
	internal sealed class SlnFunction : NumericFunction
	{
		internal SlnFunction(FormulaTokens.FormulaTokenCode kind, Formula2 cost, Formula2 salvage, Formula2 life) : base(kind, new Formula2[] { cost, salvage, life }, 142, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[2] == 0.0 ? Fail(ref state, ValueError.Div0) : (v[0] - v[1]) / v[2];
		}
	}

	/// <summary>SYD(cost, salvage, life, period): sum-of-years' digits; #NUM! unless 0 &lt; period &lt;= life.</summary>
	internal sealed class SydFunction : NumericFunction
	{
		internal SydFunction(FormulaTokens.FormulaTokenCode kind, Formula2 cost, Formula2 salvage, Formula2 life, Formula2 period) : base(kind, new Formula2[] { cost, salvage, life, period }, 143, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double life = v[2];
			double period = v[3];
			if (life <= 0.0 || period <= 0.0 || period > life)
			{
				return Fail(ref state, ValueError.Num);
			}
			return (v[0] - v[1]) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
		}
	}

	/// <summary>ISPMT(rate, period, periods, pv): the interest of a period of an even-principal loan.</summary>
	internal sealed class IspmtFunction : NumericFunction
	{
		internal IspmtFunction(FormulaTokens.FormulaTokenCode kind, Formula2 rate, Formula2 period, Formula2 periods, Formula2 presentValue) : base(kind, new Formula2[] { rate, period, periods, presentValue }, 350, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[2] == 0.0 ? Fail(ref state, ValueError.Div0) : v[3] * v[0] * (v[1] / v[2] - 1.0);
		}
	}

	/// <summary>EXPONDIST(x, lambda, cumulative): #NUM! for x &lt; 0 or lambda &lt;= 0.</summary>
	internal sealed class ExponDistFunction : NumericFunction
	{
		internal ExponDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 lambda, Formula2 cumulative) : base(kind, new Formula2[] { x, lambda, cumulative }, 280, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double x = v[0];
			double lambda = v[1];
			if (x < 0.0 || lambda <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return v[2] != 0.0 ? 1.0 - Math.Exp(-lambda * x) : lambda * Math.Exp(-lambda * x);
		}
	}

	/// <summary>WEIBULL(x, alpha, beta, cumulative): #NUM! for x &lt; 0 or a shape or scale &lt;= 0.</summary>
	internal sealed class WeibullFunction : NumericFunction
	{
		internal WeibullFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 alpha, Formula2 beta, Formula2 cumulative) : base(kind, new Formula2[] { x, alpha, beta, cumulative }, 302, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double x = v[0];
			double alpha = v[1];
			double beta = v[2];
			if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			double power = Math.Pow(x / beta, alpha);
			if (v[3] != 0.0)
			{
				return 1.0 - Math.Exp(-power);
			}
			return alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1.0) * Math.Exp(-power);
		}
	}

	/// <summary>POISSON(x, mean, cumulative) of the whole part of x: #NUM! for x &lt; 0 or mean &lt; 0.</summary>
	internal sealed class PoissonFunction : NumericFunction
	{
		internal PoissonFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 mean, Formula2 cumulative) : base(kind, new Formula2[] { x, mean, cumulative }, 300, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double count = Math.Floor(v[0]);
			double mean = v[1];
			if (count < 0.0 || mean < 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			if (mean == 0.0)
			{
				return count == 0.0 || v[2] != 0.0 ? 1.0 : 0.0;
			}
			// Each term is taken through its logarithm, so a large mean does not underflow e^-mean.
			double logMean = Math.Log(mean);
			if (v[2] == 0.0)
			{
				return Math.Exp(-mean + count * logMean - GammaFunctions.LogGamma(count + 1.0));
			}
			double sum = 0.0;
			double logFactorial = 0.0;
			for (double k = 0.0; k <= count; k++)
			{
				if (k > 0.0)
				{
					logFactorial += Math.Log(k);
				}
				sum += Math.Exp(-mean + k * logMean - logFactorial);
			}
			return Math.Min(sum, 1.0);
		}
	}

	/// <summary>STANDARDIZE(x, mean, sd): #NUM! for sd &lt;= 0.</summary>
	internal sealed class StandardizeFunction : NumericFunction
	{
		internal StandardizeFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 mean, Formula2 deviation) : base(kind, new Formula2[] { x, mean, deviation }, 297, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[2] <= 0.0 ? Fail(ref state, ValueError.Num) : (v[0] - v[1]) / v[2];
		}
	}

	/// <summary>TDIST(x, degrees, tails) with whole degrees: #NUM! for x &lt; 0, degrees &lt; 1 or tails not 1 or 2.</summary>
	internal sealed class TDistFunction : NumericFunction
	{
		internal TDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 degrees, Formula2 tails) : base(kind, new Formula2[] { x, degrees, tails }, 301, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double degrees = Math.Floor(v[1]);
			double tails = Math.Floor(v[2]);
			if (v[0] < 0.0 || degrees < 1.0 || (tails != 1.0 && tails != 2.0))
			{
				return Fail(ref state, ValueError.Num);
			}
			return BetaDistribution.TDistributionTail(v[0], degrees, (int)tails);
		}
	}

	/// <summary>TINV(probability, degrees): the two-tailed inverse of whole degrees (CalcContext.TInv).</summary>
	internal sealed class TInvFunction : NumericFunction
	{
		internal TInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 probability, Formula2 degrees) : base(kind, new Formula2[] { probability, degrees }, 332, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double degrees = Math.Floor(v[1]);
			return degrees < 1.0 || degrees > int.MaxValue ? Fail(ref state, ValueError.Num) : state.TInv(v[0], (int)degrees);
		}
	}

	/// <summary>
	/// FDIST (281, the right tail at x) and FINV (282, its inverse) with whole degrees: #NUM! for a
	/// negative x, a probability outside [0, 1] or degrees &lt; 1.
	/// </summary>
	internal sealed class FDistributionFunction : NumericFunction
	{
		internal FDistributionFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 degrees1, Formula2 degrees2, int functionId) : base(kind, new Formula2[] { x, degrees1, degrees2 }, functionId, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double degrees1 = Math.Floor(v[1]);
			double degrees2 = Math.Floor(v[2]);
			if (degrees1 < 1.0 || degrees2 < 1.0 || v[0] < 0.0 || (djj == 282 && v[0] > 1.0))
			{
				return Fail(ref state, ValueError.Num);
			}
			if (djj == 281)
			{
				return BetaDistribution.FDistributionRightTail(v[0], degrees1, degrees2);
			}
			// The right tail is I(d2 / (d2 + d1 f); d2/2, d1/2), inverted through the beta inverse.
			double y = BetaDistribution.InverseCumulative(v[0], degrees2 * 0.5, degrees1 * 0.5);
			return degrees2 * (1.0 - y) / (degrees1 * y);
		}
	}

	/// <summary>HYPGEOMDIST(successes, sample, population successes, population) of whole numbers.</summary>
	internal sealed class HypGeomDistFunction : NumericFunction
	{
		internal HypGeomDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 successes, Formula2 sample, Formula2 populationSuccesses, Formula2 population) : base(kind, new Formula2[] { successes, sample, populationSuccesses, population }, 289, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double successes = Math.Floor(v[0]);
			double sample = Math.Floor(v[1]);
			double populationSuccesses = Math.Floor(v[2]);
			double population = Math.Floor(v[3]);
			if (successes < 0.0 || successes > sample || successes > populationSuccesses || sample <= 0.0 || sample > population
				|| populationSuccesses <= 0.0 || populationSuccesses > population || population >= int.MaxValue
				|| successes < sample - population + populationSuccesses)
			{
				return Fail(ref state, ValueError.Num);
			}
			return DiscreteDistributions.HypergeometricProbability((int)successes, (int)sample, (int)populationSuccesses, (int)population);
		}
	}

	/// <summary>NEGBINOMDIST(failures, successes, probability): C(f + s - 1, s - 1) p^s (1 - p)^f.</summary>
	internal sealed class NegBinomDistFunction : NumericFunction
	{
		internal NegBinomDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 failures, Formula2 successes, Formula2 probability) : base(kind, new Formula2[] { failures, successes, probability }, 292, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double failures = Math.Floor(v[0]);
			double successes = Math.Floor(v[1]);
			double probability = v[2];
			if (failures < 0.0 || successes < 1.0 || probability < 0.0 || probability > 1.0 || failures + successes >= int.MaxValue)
			{
				return Fail(ref state, ValueError.Num);
			}
			return DiscreteDistributions.Combinations((int)(failures + successes - 1.0), (int)(successes - 1.0)) * Math.Pow(probability, successes) * Math.Pow(1.0 - probability, failures);
		}
	}

	/// <summary>CRITBINOM(trials, probability, alpha): the least count whose cumulative binomial reaches alpha.</summary>
	internal sealed class CritBinomFunction : NumericFunction
	{
		internal CritBinomFunction(FormulaTokens.FormulaTokenCode kind, Formula2 trials, Formula2 probability, Formula2 alpha) : base(kind, new Formula2[] { trials, probability, alpha }, 278, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double trials = Math.Floor(v[0]);
			if (trials < 0.0 || trials >= int.MaxValue)
			{
				return Fail(ref state, ValueError.Num);
			}
			return DiscreteDistributions.CriticalBinomial((int)trials, v[1], v[2]);
		}
	}

	/// <summary>NORMDIST(x, mean, sd, cumulative): #NUM! for sd &lt;= 0.</summary>
	internal sealed class NormDistFunction : NumericFunction
	{
		internal NormDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 mean, Formula2 deviation, Formula2 cumulative) : base(kind, new Formula2[] { x, mean, deviation, cumulative }, 293, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			if (v[2] <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return v[3] != 0.0 ? NormalDistribution(v[0], v[1], v[2]) : NormalDensity(v[0], v[1], v[2]);
		}
	}

	internal sealed class NormSDistFunction : NumericFunction
	{
		internal NormSDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 z) : base(kind, new Formula2[] { z }, 294, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return StandardNormalDistribution(v[0]);
		}
	}

	/// <summary>NORMINV(probability, mean, sd): #NUM! for a probability outside (0, 1) or sd &lt;= 0.</summary>
	internal sealed class NormInvFunction : NumericFunction
	{
		internal NormInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 probability, Formula2 mean, Formula2 deviation) : base(kind, new Formula2[] { probability, mean, deviation }, 295, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			if (v[0] <= 0.0 || v[0] >= 1.0 || v[2] <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return NormalInverse(v[0], v[1], v[2]);
		}
	}

	/// <summary>NORMSINV(probability): #NUM! for a probability outside (0, 1).</summary>
	internal sealed class NormSInvFunction : NumericFunction
	{
		internal NormSInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 probability) : base(kind, new Formula2[] { probability }, 296, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[0] <= 0.0 || v[0] >= 1.0 ? Fail(ref state, ValueError.Num) : StandardNormalInverse(v[0]);
		}
	}

	/// <summary>LOGNORMDIST(x, mean, sd): the cumulative log-normal; #NUM! for x &lt;= 0 or sd &lt;= 0.</summary>
	internal sealed class LogNormDistFunction : NumericFunction
	{
		internal LogNormDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 mean, Formula2 deviation) : base(kind, new Formula2[] { x, mean, deviation }, 290, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[0] <= 0.0 || v[2] <= 0.0 ? Fail(ref state, ValueError.Num) : NormalDistribution(Math.Log(v[0]), v[1], v[2]);
		}
	}

	/// <summary>LOGINV(probability, mean, sd): #NUM! for a probability outside (0, 1) or sd &lt;= 0.</summary>
	internal sealed class LogInvFunction : NumericFunction
	{
		internal LogInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 probability, Formula2 mean, Formula2 deviation) : base(kind, new Formula2[] { probability, mean, deviation }, 291, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			if (v[0] <= 0.0 || v[0] >= 1.0 || v[2] <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return Math.Exp(NormalInverse(v[0], v[1], v[2]));
		}
	}

	/// <summary>CONFIDENCE(alpha, sd, size): the half width of the normal confidence interval.</summary>
	internal sealed class ConfidenceFunction : NumericFunction
	{
		internal ConfidenceFunction(FormulaTokens.FormulaTokenCode kind, Formula2 alpha, Formula2 deviation, Formula2 size) : base(kind, new Formula2[] { alpha, deviation, size }, 277, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double size = Math.Floor(v[2]);
			if (v[0] <= 0.0 || v[0] >= 1.0 || v[1] <= 0.0 || size < 1.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return StandardNormalInverse(1.0 - v[0] / 2.0) * v[1] / Math.Sqrt(size);
		}
	}

	/// <summary>GAMMALN(x): #NUM! for x &lt;= 0.</summary>
	internal sealed class GammaLnFunction : NumericFunction
	{
		internal GammaLnFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x) : base(kind, new Formula2[] { x }, 271, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			return v[0] <= 0.0 ? Fail(ref state, ValueError.Num) : GammaFunctions.LogGamma(v[0]);
		}
	}

	/// <summary>
	/// The time-value functions over rate, periods, payment, present and future value and the
	/// payment type (0 at the end of a period, 1 at its start); a missing fourth or fifth argument
	/// is 0.
	/// </summary>
	internal abstract class AnnuityFunction : NumericFunction
	{
		internal AnnuityFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int functionId) : base(kind, arguments, functionId, false) { }

		protected static double Optional(double[] values, int index)
		{
			return index < values.Length ? values[index] : 0.0;
		}

		protected static double PaymentType(double[] values)
		{
			return Optional(values, 4) != 0.0 ? 1.0 : 0.0;
		}
	}

	/// <summary>
	/// The payment per period of an annuity, as PMT (V3 Ṹ.鳮, which IPMT and PPMT call): no
	/// periods is #NUM!; a nonzero type means payments at the start of each period.
	/// </summary>
	internal static double AnnuityPayment(ref CalcEngine.CalcContext state, double rate, double periods, double present, double future, double type)
	{
		if (periods == 0.0)
		{
			state.Error = ValueError.Num;
			return 0.0;
		}
		if (rate == 0.0)
		{
			return -(present + future) / periods;
		}
		double growth = Math.Pow(1.0 + rate, periods);
		return -rate * (future + present * growth) / ((1.0 + rate * (type != 0.0 ? 1.0 : 0.0)) * (growth - 1.0));
	}

	/// <summary>
	/// The value of an annuity after a number of periods, as FV (V3 InstallmentHelper.鳮, which
	/// IPMT and PPMT call for the balance before a period).
	/// </summary>
	internal static double AnnuityFutureValue(ref CalcEngine.CalcContext state, double rate, double periods, double payment, double present, double type)
	{
		if (rate == 0.0)
		{
			return -(present + payment * periods);
		}
		double growth = Math.Pow(1.0 + rate, periods);
		return -(present * growth + payment * (1.0 + rate * (type != 0.0 ? 1.0 : 0.0)) * (growth - 1.0) / rate);
	}

	/// <summary>PV(rate, periods, payment [, fv [, type]]).</summary>
	internal sealed class PvFunction : AnnuityFunction
	{
		internal PvFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 56) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double rate = v[0];
			double periods = v[1];
			double payment = v[2];
			double future = Optional(v, 3);
			if (rate == 0.0)
			{
				return -(payment * periods + future);
			}
			double growth = Math.Pow(1.0 + rate, periods);
			return -(future + payment * (1.0 + rate * PaymentType(v)) * (growth - 1.0) / rate) / growth;
		}
	}

	/// <summary>FV(rate, periods, payment [, pv [, type]]).</summary>
	internal sealed class FvFunction : AnnuityFunction
	{
		internal FvFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 57) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double rate = v[0];
			double periods = v[1];
			double payment = v[2];
			double present = Optional(v, 3);
			if (rate == 0.0)
			{
				return -(present + payment * periods);
			}
			double growth = Math.Pow(1.0 + rate, periods);
			return -(present * growth + payment * (1.0 + rate * PaymentType(v)) * (growth - 1.0) / rate);
		}
	}

	/// <summary>PMT(rate, periods, pv [, fv [, type]]): no periods is #NUM!.</summary>
	internal sealed class PmtFunction : AnnuityFunction
	{
		internal PmtFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 59) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double rate = v[0];
			double periods = v[1];
			double present = v[2];
			double future = Optional(v, 3);
			if (periods == 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			if (rate == 0.0)
			{
				return -(present + future) / periods;
			}
			double growth = Math.Pow(1.0 + rate, periods);
			return -rate * (future + present * growth) / ((1.0 + rate * PaymentType(v)) * (growth - 1.0));
		}
	}

	/// <summary>NPER(rate, payment, pv [, fv [, type]]): a zero payment at rate 0 is #NUM!.</summary>
	internal sealed class NperFunction : AnnuityFunction
	{
		internal NperFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 58) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double rate = v[0];
			double payment = v[1];
			double present = v[2];
			double future = Optional(v, 3);
			if (rate == 0.0)
			{
				return payment == 0.0 ? Fail(ref state, ValueError.Num) : -(present + future) / payment;
			}
			double due = payment * (1.0 + rate * PaymentType(v));
			return Math.Log((due - future * rate) / (due + present * rate)) / Math.Log(1.0 + rate);
		}
	}
	/// <summary>LOG(x [, base]): base 10 unless given; #NUM! for x or base &lt;= 0, #DIV/0! for base 1.</summary>
	internal sealed class LogFunction : NumericFunction
	{
		internal LogFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 109, false) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double number = v[0];
			double logBase = v.Length > 1 ? v[1] : 10.0;
			if (number <= 0.0 || logBase <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			return logBase == 1.0 ? Fail(ref state, ValueError.Div0) : Math.Log(number) / Math.Log(logBase);
		}
	}

	/// <summary>
	/// DDB(cost, salvage, life, period [, factor]): declining balance at factor / life (factor 2
	/// unless given), never below the salvage; #NUM! for a negative cost or salvage, a life,
	/// period or factor &lt;= 0, or a period past the life.
	/// </summary>
	internal sealed class DdbFunction : NumericFunction
	{
		internal DdbFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 144, false) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double cost = v[0];
			double salvage = v[1];
			double life = v[2];
			double period = v[3];
			double factor = v.Length > 4 ? v[4] : 2.0;
			if (cost < 0.0 || salvage < 0.0 || life <= 0.0 || period <= 0.0 || factor <= 0.0 || period > life)
			{
				return Fail(ref state, ValueError.Num);
			}
			double rate = factor / life;
			double oldValue;
			if (rate >= 1.0)
			{
				rate = 1.0;
				oldValue = period == 1.0 ? cost : 0.0;
			}
			else
			{
				oldValue = cost * Math.Pow(1.0 - rate, period - 1.0);
			}
			double newValue = cost * Math.Pow(1.0 - rate, period);
			double depreciation = newValue < salvage ? oldValue - salvage : oldValue - newValue;
			return depreciation < 0.0 ? 0.0 : depreciation;
		}
	}

	/// <summary>
	/// VDB(cost, salvage, life, start, end [, factor [, no_switch]]): declining balance (factor 2
	/// unless given) from start to end, fractional periods in proportion; unless no_switch, straight
	/// line from the period where it gives more. #NUM! for start &lt; 0, end &lt; start, end &gt;
	/// life, cost &lt; 0, salvage &gt; cost or factor &lt;= 0.
	/// </summary>
	internal sealed class VdbFunction : NumericFunction
	{
		internal VdbFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 222, false) { }

		/// <summary>The declining balance depreciation of one period, as DDB.</summary>
		private static double Period(double cost, double salvage, double life, double period, double factor)
		{
			double rate = factor / life;
			double oldValue;
			if (rate >= 1.0)
			{
				rate = 1.0;
				oldValue = period == 1.0 ? cost : 0.0;
			}
			else
			{
				oldValue = cost * Math.Pow(1.0 - rate, period - 1.0);
			}
			double newValue = cost * Math.Pow(1.0 - rate, period);
			double depreciation = newValue < salvage ? oldValue - salvage : oldValue - newValue;
			return depreciation < 0.0 ? 0.0 : depreciation;
		}

		/// <summary>The depreciation of the first periods (a fraction of the last counts in part), switching to straight line.</summary>
		private static double Switching(double cost, double salvage, double life, double life1, double periods, double factor)
		{
			double end = Math.Ceiling(periods);
			double remaining = cost - salvage;
			double straight = 0.0;
			bool isStraight = false;
			double total = 0.0;
			for (int i = 1; i <= (int)end; i++)
			{
				double term;
				if (!isStraight)
				{
					double declining = Period(cost, salvage, life, i, factor);
					straight = remaining / (life1 - (i - 1));
					if (straight > declining)
					{
						term = straight;
						isStraight = true;
					}
					else
					{
						term = declining;
						remaining -= declining;
					}
				}
				else
				{
					term = straight;
				}
				if (i == (int)end)
				{
					term *= periods + 1.0 - end;
				}
				total += term;
			}
			return total;
		}

		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double cost = v[0];
			double salvage = v[1];
			double life = v[2];
			double start = v[3];
			double end = v[4];
			double factor = v.Length > 5 ? v[5] : 2.0;
			bool noSwitch = v.Length > 6 && v[6] != 0.0;
			if (start < 0.0 || end < start || end > life || cost < 0.0 || salvage > cost || factor <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			double intStart = Math.Floor(start);
			double intEnd = Math.Ceiling(end);
			double result = 0.0;
			if (noSwitch)
			{
				for (int i = (int)intStart + 1; i <= (int)intEnd; i++)
				{
					double term = Period(cost, salvage, life, i, factor);
					if (i == (int)intStart + 1)
					{
						term *= Math.Min(end, intStart + 1.0) - start;
					}
					else if (i == (int)intEnd)
					{
						term *= end + 1.0 - intEnd;
					}
					result += term;
				}
				return result;
			}
			double part = 0.0;
			if (start != intStart)
			{
				double value = cost - Switching(cost, salvage, life, life, intStart, factor);
				part += (start - intStart) * Switching(value, salvage, life, life - intStart, 1.0, factor);
			}
			if (end != intEnd)
			{
				double value = cost - Switching(cost, salvage, life, life, intEnd - 1.0, factor);
				part += (intEnd - end) * Switching(value, salvage, life, life - (intEnd - 1.0), 1.0, factor);
			}
			cost -= Switching(cost, salvage, life, life, intStart, factor);
			return Switching(cost, salvage, life, life - intStart, intEnd - intStart, factor) - part;
		}
	}

	/// <summary>
	/// DB(cost, salvage, life, period [, months]): fixed declining balance at the rate
	/// 1 - (salvage / cost)^(1 / life) rounded to three places; the first year counts months / 12
	/// of a year (12 unless given), the year after the life the rest.
	/// </summary>
	internal sealed class DbFunction : NumericFunction
	{
		internal DbFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 247, false) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double cost = v[0];
			double salvage = v[1];
			double life = Math.Floor(v[2]);
			double period = Math.Floor(v[3]);
			double months = v.Length > 4 ? Math.Floor(v[4]) : 12.0;
			if (cost < 0.0 || salvage < 0.0 || life <= 0.0 || period <= 0.0 || months < 1.0 || months > 12.0 || period > life + (months == 12.0 ? 0.0 : 1.0))
			{
				return Fail(ref state, ValueError.Num);
			}
			if (cost == 0.0)
			{
				return 0.0;
			}
			double rate = Math.Round(1.0 - Math.Pow(salvage / cost, 1.0 / life), 3, MidpointRounding.AwayFromZero);
			double total = cost * rate * months / 12.0;
			double depreciation = total;
			for (double year = 2.0; year <= period; year++)
			{
				depreciation = year > life ? (cost - total) * rate * (12.0 - months) / 12.0 : (cost - total) * rate;
				total += depreciation;
			}
			return depreciation;
		}
	}

	/// <summary>
	/// DAYS360(start, end [, european]): days between two dates counting 30-day months; the US
	/// method takes a start on the last of a month as the 30th and an end on the 31st as the 30th
	/// when the start is the 30th or later, the European one takes every 31st as the 30th.
	/// </summary>
	internal sealed class Days360Function : NumericFunction
	{
		private readonly bool date1904;

		/// <summary>Nodes of books in different date systems differ.</summary>
		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((Days360Function)other).date1904 == date1904;
		}

		internal Days360Function(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, bool date1904) : base(kind, arguments, 220, false)
		{
			this.date1904 = date1904;
		}

		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			if (!DateTimeUtil.IsInRange(v[0], date1904) || !DateTimeUtil.IsInRange(v[1], date1904))
			{
				return Fail(ref state, ValueError.Num);
			}
			DateTimeUtil start = default(DateTimeUtil);
			start.SetValue(Math.Floor(v[0]), date1904);
			DateTimeUtil end = default(DateTimeUtil);
			end.SetValue(Math.Floor(v[1]), date1904);
			int startDay = start.Day;
			int endDay = end.Day;
			if (v.Length > 2 && v[2] != 0.0)
			{
				startDay = Math.Min(startDay, 30);
				endDay = Math.Min(endDay, 30);
			}
			else
			{
				if (start.IsLastDayOfMonth)
				{
					startDay = 30;
				}
				if (endDay == 31 && startDay >= 30)
				{
					endDay = 30;
				}
			}
			return (end.Year - start.Year) * 360.0 + (end.Month - start.Month) * 30.0 + (endDay - startDay);
		}
	}
	/// <summary>
	/// RATE(periods, payment, pv [, fv [, type [, guess]]]): the rate per period that makes the
	/// annuity balance, by Newton's method from the guess (10% unless given); no convergence within
	/// 20 steps is #NUM!.
	/// </summary>
	internal sealed class RateFunction : AnnuityFunction
	{
		internal RateFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments) : base(kind, arguments, 60) { }

		private static double Balance(double rate, double periods, double payment, double present, double future, double type)
		{
			if (rate == 0.0)
			{
				return present + payment * periods + future;
			}
			double growth = Math.Pow(1.0 + rate, periods);
			return present * growth + payment * (1.0 + rate * type) * (growth - 1.0) / rate + future;
		}

		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double periods = v[0];
			double payment = v[1];
			double present = v[2];
			double future = Optional(v, 3);
			double type = PaymentType(v);
			double rate = v.Length > 5 ? v[5] : 0.1;
			if (periods <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			for (int step = 0; step < 20; step++)
			{
				double balance = Balance(rate, periods, payment, present, future, type);
				double delta = Math.Max(Math.Abs(rate) * 1E-6, 1E-10);
				double slope = (Balance(rate + delta, periods, payment, present, future, type) - balance) / delta;
				if (slope == 0.0 || double.IsNaN(slope))
				{
					break;
				}
				double next = rate - balance / slope;
				if (Math.Abs(next - rate) < 1E-7)
				{
					return next;
				}
				rate = next;
			}
			return Fail(ref state, ValueError.Num);
		}
	}
	/// <summary>
	/// The regularized lower incomplete gamma function P(a, x): its series below x = a + 1, its
	/// continued fraction above (no file holds it; GAMMADIST and GAMMAINV need it).
	/// </summary>
	internal static double IncompleteGamma(double a, double x)
	{
		if (x <= 0.0)
		{
			return 0.0;
		}
		double logFactor = -x + a * Math.Log(x) - GammaFunctions.LogGamma(a);
		if (x < a + 1.0)
		{
			double term = 1.0 / a;
			double sum = term;
			for (double n = a + 1.0; n < a + 1000.0; n++)
			{
				term *= x / n;
				sum += term;
				if (Math.Abs(term) < Math.Abs(sum) * 1E-16)
				{
					break;
				}
			}
			return sum * Math.Exp(logFactor);
		}
		double b = x + 1.0 - a;
		double c = 1E300;
		double d = 1.0 / b;
		double fraction = d;
		for (int i = 1; i < 1000; i++)
		{
			double an = -i * (i - a);
			b += 2.0;
			d = an * d + b;
			d = Math.Abs(d) < 1E-300 ? 1E300 : 1.0 / d;
			c = b + an / c;
			if (Math.Abs(c) < 1E-300)
			{
				c = 1E-300;
			}
			double step = d * c;
			fraction *= step;
			if (Math.Abs(step - 1.0) < 1E-16)
			{
				break;
			}
		}
		return 1.0 - Math.Exp(logFactor) * fraction;
	}

	/// <summary>GAMMADIST(x, alpha, beta, cumulative): #NUM! for x &lt; 0 or alpha or beta &lt;= 0.</summary>
	internal sealed class GammaDistFunction : NumericFunction
	{
		internal GammaDistFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 alpha, Formula2 beta, Formula2 cumulative) : base(kind, new Formula2[] { x, alpha, beta, cumulative }, 286, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double x = v[0];
			double alpha = v[1];
			double beta = v[2];
			if (x < 0.0 || alpha <= 0.0 || beta <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			if (v[3] != 0.0)
			{
				return IncompleteGamma(alpha, x / beta);
			}
			if (x == 0.0)
			{
				return alpha < 1.0 ? Fail(ref state, ValueError.Num) : alpha == 1.0 ? 1.0 / beta : 0.0;
			}
			return Math.Exp((alpha - 1.0) * Math.Log(x) - x / beta - alpha * Math.Log(beta) - GammaFunctions.LogGamma(alpha));
		}
	}

	/// <summary>
	/// GAMMAINV(probability, alpha, beta): the x whose cumulative gamma is the probability, by
	/// bisection; #NUM! for a probability outside [0, 1) or alpha or beta &lt;= 0.
	/// </summary>
	internal sealed class GammaInvFunction : NumericFunction
	{
		internal GammaInvFunction(FormulaTokens.FormulaTokenCode kind, Formula2 probability, Formula2 alpha, Formula2 beta) : base(kind, new Formula2[] { probability, alpha, beta }, 287, true) { }
		protected override double Compute(ref CalcEngine.CalcContext state, double[] v)
		{
			double probability = v[0];
			double alpha = v[1];
			double beta = v[2];
			if (probability < 0.0 || probability >= 1.0 || alpha <= 0.0 || beta <= 0.0)
			{
				return Fail(ref state, ValueError.Num);
			}
			if (probability == 0.0)
			{
				return 0.0;
			}
			double low = 0.0;
			double high = Math.Max(alpha, 1.0);
			while (IncompleteGamma(alpha, high) < probability)
			{
				low = high;
				high *= 2.0;
				if (high > 1E300)
				{
					return Fail(ref state, ValueError.Num);
				}
			}
			for (int i = 0; i < 200 && high - low > high * 1E-16; i++)
			{
				double middle = (low + high) * 0.5;
				if (IncompleteGamma(alpha, middle) < probability)
				{
					low = middle;
				}
				else
				{
					high = middle;
				}
			}
			return (low + high) * 0.5 * beta;
		}
	}
	/// <summary>
	/// The sums of a paired sample (two arrays of the same number of items; a pair where either item
	/// is no number is passed over): n, the means and the centred sums Sxx, Syy, Sxy. Different
	/// counts give #N/A, an error item its error.
	/// </summary>
	internal struct PairedSums
	{
		internal int Count;

		internal double Sxx;

		internal double Syy;

		internal double Sxy;

		internal double MeanX;

		internal double MeanY;

		/// <summary>Evaluates y and x (y first, as SLOPE(known_y, known_x) takes them) and sums their pairs.</summary>
		internal static PairedSums Collect(ref CalcEngine.CalcContext state, Formula2 yArgument, Formula2 xArgument)
		{
			state.PushSlot();
			FormulaResult ys = state.ActiveSegment;
			yArgument.CalcArray(ref state, ys);
			state.PushSlot();
			FormulaResult xs = state.ActiveSegment;
			xArgument.CalcArray(ref state, xs);
			PairedSums sums = Collect(ref state, ys, xs);
			state.PopSlots(2);
			return sums;
		}

		/// <summary>Sums the pairs of y and x already evaluated (FORECAST's item form reads them from its slots).</summary>
		internal static PairedSums Collect(ref CalcEngine.CalcContext state, FormulaResult ys, FormulaResult xs)
		{
			PairedSums sums = default(PairedSums);
			state.PushSlot();
			FormulaResult y = state.ActiveSegment;
			state.PushSlot();
			FormulaResult x = state.ActiveSegment;
			int yRows = 1, yColumns = 1, xRows = 1, xColumns = 1;
			ys.GetSize(ref yRows, ref yColumns);
			xs.GetSize(ref xRows, ref xColumns);
			if (yRows * yColumns != xRows * xColumns)
			{
				state.Error = SpreadsheetGear.ValueError.NA;
			}
			double[] xValues = new double[xRows * xColumns];
			double[] yValues = new double[xValues.Length];
			for (int i = 0; i < xValues.Length && state.IsSuccess(); i++)
			{
				ys.GetItem(ref state, i / yColumns, i % yColumns, y);
				xs.GetItem(ref state, i / xColumns, i % xColumns, x);
				if (y.IsError() || x.IsError())
				{
					state.Error = y.IsError() ? y.GetErrorCode() : x.GetErrorCode();
					break;
				}
				if (y.IsNumberValue() && x.IsNumberValue())
				{
					xValues[sums.Count] = x.GetNumber();
					yValues[sums.Count] = y.GetNumber();
					sums.MeanX += x.GetNumber();
					sums.MeanY += y.GetNumber();
					sums.Count++;
				}
			}
			state.PopSlots(2);
			if (sums.Count > 0)
			{
				sums.MeanX /= sums.Count;
				sums.MeanY /= sums.Count;
			}
			for (int i = 0; i < sums.Count; i++)
			{
				double dx = xValues[i] - sums.MeanX;
				double dy = yValues[i] - sums.MeanY;
				sums.Sxx += dx * dx;
				sums.Syy += dy * dy;
				sums.Sxy += dx * dy;
			}
			return sums;
		}
	}

	/// <summary>
	/// CORREL (307), COVAR (308), INTERCEPT (311), PEARSON (312), RSQ (313), STEYX (314), SLOPE
	/// (315) of two arrays (the first the y values where the function has any); a zero divisor
	/// gives #DIV/0!.
	/// </summary>
	internal sealed class PairedStatisticFunction : BinaryFunction
	{
		private readonly int functionId;

		internal PairedStatisticFunction(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right, int functionId)
			: base(kind, (NodeFlags)16512, left, right)
		{
			this.functionId = functionId;
		}

		internal override int GetFunctionNumber() { return functionId; }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			PairedSums sums = PairedSums.Collect(ref state, djn, djo);
			double divisor;
			switch (functionId)
			{
			case 308:
				divisor = sums.Count;
				break;
			case 311:
			case 315:
				divisor = sums.Sxx;
				break;
			case 314:
				divisor = sums.Count > 2 ? sums.Sxx : 0.0;
				break;
			default:
				divisor = Math.Sqrt(sums.Sxx * sums.Syy);
				break;
			}
			if (state.IsSuccess() && divisor == 0.0)
			{
				state.Error = ValueError.Div0;
			}
			if (!state.IsSuccess())
			{
				target.SetErrorFrom(ref state);
				return;
			}
			switch (functionId)
			{
			case 308:
				target.SetValue(sums.Sxy / divisor);
				break;
			case 311:
				target.SetValue(sums.MeanY - sums.Sxy / divisor * sums.MeanX);
				break;
			case 313:
				target.SetValue(sums.Sxy / divisor * (sums.Sxy / divisor));
				break;
			case 314:
				target.SetValue(Math.Sqrt(Math.Max(0.0, sums.Syy - sums.Sxy * sums.Sxy / divisor) / (sums.Count - 2)));
				break;
			case 315:
				target.SetValue(sums.Sxy / divisor);
				break;
			default:
				target.SetValue(sums.Sxy / divisor);
				break;
			}
		}
	}

	/// <summary>FORECAST(x, known_y, known_x) (309): the value at x of the least-squares line through the pairs.</summary>
	internal sealed class ForecastFunction : VariableArgumentFunction
	{
		internal ForecastFunction(FormulaTokens.FormulaTokenCode kind, Formula2 x, Formula2 knownY, Formula2 knownX)
			: base(kind, (NodeFlags)16512, new Formula2[] { x, knownY, knownX }, 309)
		{
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return CloneFixedArity(context);
		}

		internal override bool SupportsOperator(int index)
		{
			return index > 0;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: spread over an array of x, the known values taken whole (CalcFromStack for each place's x).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			double x = state.SegmentArray[index].ToNumber(ref state);
			PairedSums sums = PairedSums.Collect(ref state, state.SegmentArray[index + 1], state.SegmentArray[index + 2]);
			if (state.IsSuccess() && sums.Sxx == 0.0)
			{
				state.Error = ValueError.Div0;
			}
			if (!state.IsSuccess())
			{
				target.SetErrorFrom(ref state);
				return;
			}
			double slope = sums.Sxy / sums.Sxx;
			target.SetValue(sums.MeanY + slope * (x - sums.MeanX));
		}
	}
	/// <summary>
	/// SUMXMY2 (303), SUMX2MY2 (304), SUMX2PY2 (305) of two arrays of the same number of items
	/// (else #N/A): the sum over the pairs of numbers of (x-y)^2, x^2-y^2 or x^2+y^2; an error item
	/// gives its error.
	/// </summary>
	internal sealed class SumOfSquaresFunction : BinaryFunction
	{
		private readonly int functionId;

		internal SumOfSquaresFunction(FormulaTokens.FormulaTokenCode kind, Formula2 left, Formula2 right, int functionId)
			: base(kind, (NodeFlags)16512, left, right)
		{
			this.functionId = functionId;
		}

		internal override int GetFunctionNumber() { return functionId; }

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			state.PushSlot();
			FormulaResult xs = state.ActiveSegment;
			djn.CalcArray(ref state, xs);
			state.PushSlot();
			FormulaResult ys = state.ActiveSegment;
			djo.CalcArray(ref state, ys);
			state.PushSlot();
			FormulaResult x = state.ActiveSegment;
			state.PushSlot();
			FormulaResult y = state.ActiveSegment;
			int xRows = 1, xColumns = 1, yRows = 1, yColumns = 1;
			xs.GetSize(ref xRows, ref xColumns);
			ys.GetSize(ref yRows, ref yColumns);
			if (xRows * xColumns != yRows * yColumns)
			{
				state.Error = ValueError.NA;
			}
			double sum = 0.0;
			for (int i = 0; i < xRows * xColumns && state.IsSuccess(); i++)
			{
				xs.GetItem(ref state, i / xColumns, i % xColumns, x);
				ys.GetItem(ref state, i / yColumns, i % yColumns, y);
				if (x.IsError() || y.IsError())
				{
					state.Error = x.IsError() ? x.GetErrorCode() : y.GetErrorCode();
					break;
				}
				if (x.IsNumberValue() && y.IsNumberValue())
				{
					double a = x.GetNumber();
					double b = y.GetNumber();
					sum += functionId == 303 ? (a - b) * (a - b) : functionId == 304 ? a * a - b * b : a * a + b * b;
				}
			}
			state.PopSlots(4);
			if (!state.IsSuccess())
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(sum);
		}
	}
	/// <summary>
	/// PROB(x_range, prob_range, lower[, upper]) (317): the sum of the probabilities of the x in
	/// lower..upper (upper defaults to lower). Ranges of different counts give #N/A; a probability
	/// outside 0..1, or probabilities whose sum is not 1, #NUM!. The ranges are taken whole; in an
	/// array context the function is spread over an array of limits.
	/// </summary>
	internal sealed class ProbFunction : VariableArgumentFunction
	{
		internal ProbFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16512, arguments, 317)
		{
		}

		internal override bool SupportsOperator(int index)
		{
			return index < 2;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			CalcFromArguments(ref state, false, target);
		}

		/// <summary>The array form: spread over an array of limits (CalcFromStack for each place's items).</summary>
		internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result)
		{
			CalcFromArguments(ref state, true, result);
		}

		/// <summary>The item form: the ranges and the limits in the slots from index on.</summary>
		internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue target)
		{
			FormulaResult xs = state.SegmentArray[index];
			FormulaResult ps = state.SegmentArray[index + 1];
			double lower = state.SegmentArray[index + 2].ToNumber(ref state);
			double upper = ChildCount() > 3 ? state.SegmentArray[index + 3].ToNumber(ref state) : lower;
			state.PushSlot();
			FormulaResult x = state.ActiveSegment;
			state.PushSlot();
			FormulaResult p = state.ActiveSegment;
			int xRows = 1, xColumns = 1, pRows = 1, pColumns = 1;
			xs.GetSize(ref xRows, ref xColumns);
			ps.GetSize(ref pRows, ref pColumns);
			if (state.IsSuccess() && xRows * xColumns != pRows * pColumns)
			{
				state.Error = ValueError.NA;
			}
			double total = 0.0;
			double sum = 0.0;
			for (int i = 0; i < xRows * xColumns && state.IsSuccess(); i++)
			{
				xs.GetItem(ref state, i / xColumns, i % xColumns, x);
				ps.GetItem(ref state, i / pColumns, i % pColumns, p);
				if (x.IsError() || p.IsError())
				{
					state.Error = x.IsError() ? x.GetErrorCode() : p.GetErrorCode();
					break;
				}
				if (!x.IsNumberValue() || !p.IsNumberValue())
				{
					continue;
				}
				double probability = p.GetNumber();
				if (probability < 0.0 || probability > 1.0)
				{
					state.Error = ValueError.Num;
					break;
				}
				total += probability;
				if (x.GetNumber() >= lower && x.GetNumber() <= upper)
				{
					sum += probability;
				}
			}
			state.PopSlots(2);
			if (state.IsSuccess() && Math.Abs(total - 1.0) > 1E-07)
			{
				state.Error = ValueError.Num;
			}
			if (!state.IsSuccess())
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetValue(sum);
		}
	}
	/// <summary>
	/// FREQUENCY(data, bins) (252): a one-column array of the count of the data numbers in each bin
	/// (above the next lower bin, up to this one), in the bins' order, and last the count above the
	/// highest bin. An error item gives its error.
	/// </summary>
	internal sealed class FrequencyFunction : VariableArgumentFunction
	{
		internal FrequencyFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments)
			: base(kind, (NodeFlags)16384, arguments, 252)
		{
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			state.PushSlot();
			FormulaResult data = state.ActiveSegment;
			dji[0].CalcArray(ref state, data);
			state.PushSlot();
			FormulaResult bins = state.ActiveSegment;
			dji[1].CalcArray(ref state, bins);
			state.PushSlot();
			FormulaResult item = state.ActiveSegment;
			System.Collections.Generic.List<double> binValues = new System.Collections.Generic.List<double>();
			int rows = 1;
			int columns = 1;
			bins.GetSize(ref rows, ref columns);
			for (int i = 0; i < rows * columns && state.IsSuccess(); i++)
			{
				bins.GetItem(ref state, i / columns, i % columns, item);
				if (item.IsError())
				{
					state.Error = item.GetErrorCode();
				}
				else if (item.IsNumberValue())
				{
					binValues.Add(item.GetNumber());
				}
			}
			int[] order = new int[binValues.Count];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			double[] sorted = binValues.ToArray();
			Array.Sort(sorted, order);
			int[] counts = new int[order.Length + 1];
			rows = 1;
			columns = 1;
			data.GetSize(ref rows, ref columns);
			for (int i = 0; i < rows * columns && state.IsSuccess(); i++)
			{
				data.GetItem(ref state, i / columns, i % columns, item);
				if (item.IsError())
				{
					state.Error = item.GetErrorCode();
				}
				else if (item.IsNumberValue())
				{
					int place = 0;
					while (place < sorted.Length && item.GetNumber() > sorted[place])
					{
						place++;
					}
					counts[place < sorted.Length ? order[place] : order.Length]++;
				}
			}
			state.PopSlots(3);
			if (!state.IsSuccess())
			{
				target.SetErrorFrom(ref state);
				return;
			}
			ValueTable values = target.CreateArray(counts.Length, 1);
			for (int i = 0; i < counts.Length; i++)
			{
				values.GetItem(values.GetIndex(i, 0)).SetValue((double)counts[i]);
			}
		}
	}
}
