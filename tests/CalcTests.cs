using System;
using Xunit;

public class CalcTests
{
	[Fact]
	public void GammaUsesReflectionBelowOneHalf()
	{
		// Gamma(5) = 4! = 24, so LogGamma(5) is ln 24.
		Assert.Equal(Math.Log(24.0), GammaFunctions.LogGamma(5.0), 12);
		Assert.Equal(Math.Sqrt(Math.PI), GammaFunctions.Gamma(0.5), 12);
		// The recurrence Gamma(x+1) = x·Gamma(x) taken twice from Gamma(0.5) gives Gamma(-1.5) =
		// 4·sqrt(pi)/3.
		Assert.Equal(4.0 * Math.Sqrt(Math.PI) / 3.0, GammaFunctions.Gamma(-1.5), 12);
	}

	[Fact]
	public void NormalInverseCoversCentreTailsAndLimits()
	{
		Assert.Equal(1.959963984540054, NormalDistribution.InverseCumulative(0.975), 12);
		// 1E-10 is deep in the lower tail, so only 10 places are checked.
		Assert.Equal(-6.361340902404056, NormalDistribution.InverseCumulative(1E-10), 10);
		// p = 0 gives -infinity; p above 1 gives NaN.
		Assert.Equal(double.NegativeInfinity, NormalDistribution.InverseCumulative(0.0));
		Assert.True(double.IsNaN(NormalDistribution.InverseCumulative(1.5)));
	}

	[Fact]
	public void BetaInverseUndoesTheCumulativeInBothTails()
	{
		// For a = 2, b = 3 the cumulative is 6x² − 8x³ + 3x⁴, which is 0.5248 at 0.4.
		Assert.Equal(0.5248, BetaDistribution.Cumulative(0.4, 2.0, 3.0), 12);
		Assert.Equal(0.4, BetaDistribution.InverseCumulative(0.5248, 2.0, 3.0), 9);
		double x = BetaDistribution.InverseCumulative(0.3, 0.5, 0.7);
		Assert.Equal(0.3, BetaDistribution.Cumulative(x, 0.5, 0.7), 9);
		// p = 1 gives the upper end exactly, and a negative p gives NaN.
		Assert.Equal(1.0, BetaDistribution.InverseCumulative(1.0, 2.0, 3.0));
		Assert.True(double.IsNaN(BetaDistribution.InverseCumulative(-0.1, 2.0, 3.0)));
	}

	[Fact]
	public void BetaDensityRescalesToTheInterval()
	{
		// The density 12·x·(1−x)² at 0.4 is 1.728.
		Assert.Equal(1.728, BetaDistribution.Density(0.4, 2.0, 3.0, 0.0, 1.0), 12);
		Assert.Equal(0.864, BetaDistribution.Density(0.4, 2.0, 3.0, 0.0, 2.0), 12);
	}

	[Fact]
	public void TDistributionIsSymmetricAndHalvesForOneTail()
	{
		Assert.Equal(0.82955343384897, BetaDistribution.TDistributionCumulative(1.0, 10.0), 10);
		Assert.Equal(0.17044656615103, BetaDistribution.TDistributionCumulative(-1.0, 10.0), 10);
		// Two tails are twice one tail: 0.0734 = 2 × 0.0367.
		Assert.Equal(0.07338803477074, BetaDistribution.TDistributionTail(2.0, 10.0, 2), 10);
		Assert.Equal(0.03669401738537, BetaDistribution.TDistributionTail(2.0, 10.0, 1), 10);
	}

	[Fact]
	public void TDensitySwitchesToLogsAtThreeHundredDegrees()
	{
		// 299 and 300 degrees fall on either side of the switch, and both lie near the normal peak
		// 1/sqrt(2π) ≈ 0.3989.
		double direct = BetaDistribution.TDistributionDensity(0.0, 299.0);
		double logs = BetaDistribution.TDistributionDensity(0.0, 300.0);
		Assert.Equal(direct, logs, 5);
		Assert.Equal(1.0 / Math.Sqrt(2.0 * Math.PI), logs, 3);
	}

	[Fact]
	public void FunctionArgumentClassFallsBackPastTheLeadingPositions()
	{
		var function = new FormulaCore.FunctionInfo(77, 1, 255, OperandClass.Value, OperandClass.RepeatedReference, new[] { OperandClass.Reference, OperandClass.Value });
		Assert.Equal(OperandClass.Reference, function.GetArgumentClass(0));
		Assert.Equal(OperandClass.Value, function.GetArgumentClass(1));
		// Positions past the given class list take the repeated class.
		Assert.Equal(OperandClass.RepeatedReference, function.GetArgumentClass(2));
	}
}
