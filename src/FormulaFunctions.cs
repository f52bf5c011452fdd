internal partial class FormulaFunctions
{
	/// <summary>
	/// Registers the minimum and maximum argument counts for each listed function through the
	/// caller's writer, one Add call per function. The writer is passed by ref, so whatever state
	/// it advances during these calls is visible to the caller afterwards.
	/// </summary>
	internal static void RegisterArgumentCounts(ref FormulaFunctions.FunctionEntry.RangeWriter writer)
	{
		// Argument kinds for the leading positions of Aggregate: the first two take values and the
		// third takes a reference. Only Aggregate is given such a list here; every other function
		// is registered with counts alone.
		ArgumentType[] aggregateArgumentTypes = new ArgumentType[]
		{
			ArgumentType.Value,
			ArgumentType.Value,
			ArgumentType.Reference
		};
		writer.Add(FormulaFunctions.FunctionId.AccrInt, 6, 8);
		writer.Add(FormulaFunctions.FunctionId.AccrIntM, 3, 5);
		// Aggregate accepts 3 to 255 arguments. The two single kinds passed before the array are
		// Value and Reference, and the array covers positions one to three. For example, with 5
		// arguments the array gives Value, Value, Reference for the first three, and the remaining
		// two are described by the single kinds.
		writer.Add(FormulaFunctions.FunctionId.Aggregate, 3, 255, ArgumentType.Value, ArgumentType.Reference, aggregateArgumentTypes);
		writer.Add(FormulaFunctions.FunctionId.AmorDegrc, 6, 7);
		writer.Add(FormulaFunctions.FunctionId.AmorLinc, 6, 7);
		writer.Add(FormulaFunctions.FunctionId.BesselI, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.BesselJ, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.BesselK, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.BesselY, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Bin2Dec, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Bin2Hex, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Bin2Oct, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Complex, 2, 3);
		writer.Add(FormulaFunctions.FunctionId.Convert, 3, 3);
		writer.Add(FormulaFunctions.FunctionId.CoupDayBs, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CoupDays, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CoupDaysNc, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CoupNcd, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CoupNum, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CoupPcd, 3, 4);
		writer.Add(FormulaFunctions.FunctionId.CumIPmt, 6, 6);
		writer.Add(FormulaFunctions.FunctionId.CumPrinc, 6, 6);
		writer.Add(FormulaFunctions.FunctionId.Dec2Bin, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Dec2Hex, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Dec2Oct, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Delta, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Disc, 4, 5);
		writer.Add(FormulaFunctions.FunctionId.DollarDe, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.DollarFr, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Duration, 5, 6);
		writer.Add(FormulaFunctions.FunctionId.EDate, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Effect, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.EoMonth, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Erf, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.ErfC, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.FactDouble, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.FvSchedule, 2, 2);
		// Variadic functions in this table share an upper bound of 255 arguments and need at least
		// one, so GCD with no arguments falls outside the registered range.
		writer.Add(FormulaFunctions.FunctionId.Gcd, 1, 255);
		writer.Add(FormulaFunctions.FunctionId.GeStep, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Hex2Bin, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Hex2Dec, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Hex2Oct, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.ImAbs, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Imaginary, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImArgument, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImConjugate, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImCos, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImDiv, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.ImExp, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImLn, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImLog10, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImLog2, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImPower, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.ImProduct, 1, 255);
		writer.Add(FormulaFunctions.FunctionId.ImReal, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSin, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSqrt, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSub, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.ImSum, 1, 255);
		writer.Add(FormulaFunctions.FunctionId.IntRate, 4, 5);
		writer.Add(FormulaFunctions.FunctionId.IsEven, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.IsOdd, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Lcm, 1, 255);
		writer.Add(FormulaFunctions.FunctionId.MDuration, 5, 6);
		writer.Add(FormulaFunctions.FunctionId.MRound, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Multinomial, 1, 255);
		writer.Add(FormulaFunctions.FunctionId.NetworkDays, 2, 3);
		writer.Add(FormulaFunctions.FunctionId.Nominal, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Oct2Bin, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Oct2Dec, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Oct2Hex, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.OddFPrice, 8, 9);
		writer.Add(FormulaFunctions.FunctionId.OddFYield, 8, 9);
		writer.Add(FormulaFunctions.FunctionId.OddLPrice, 7, 8);
		writer.Add(FormulaFunctions.FunctionId.OddLYield, 7, 8);
		writer.Add(FormulaFunctions.FunctionId.Price, 6, 7);
		writer.Add(FormulaFunctions.FunctionId.PriceDisc, 4, 5);
		writer.Add(FormulaFunctions.FunctionId.PriceMat, 5, 6);
		writer.Add(FormulaFunctions.FunctionId.Quotient, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.RandBetween, 2, 2);
		writer.Add(FormulaFunctions.FunctionId.Received, 4, 5);
		writer.Add(FormulaFunctions.FunctionId.SeriesSum, 4, 4);
		// Names such as Extra1To5 are used as they stand; only the counts given here apply to
		// them, 1 to 5 in this case.
		writer.Add(FormulaFunctions.FunctionId.Extra1To5, 1, 5);
		writer.Add(FormulaFunctions.FunctionId.SqrtPi, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.TBillEq, 3, 3);
		writer.Add(FormulaFunctions.FunctionId.TBillPrice, 3, 3);
		writer.Add(FormulaFunctions.FunctionId.TBillYield, 3, 3);
		// Each pair is inclusive: a minimum equal to the maximum, as in 1, 1, means exactly that
		// many arguments.
		writer.Add(FormulaFunctions.FunctionId.Extra1, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.WeekNum, 1, 2);
		writer.Add(FormulaFunctions.FunctionId.Workday, 2, 3);
		writer.Add(FormulaFunctions.FunctionId.Xirr, 2, 3);
		writer.Add(FormulaFunctions.FunctionId.Xnpv, 3, 3);
		writer.Add(FormulaFunctions.FunctionId.YearFrac, 2, 3);
		writer.Add(FormulaFunctions.FunctionId.Yield, 6, 7);
		writer.Add(FormulaFunctions.FunctionId.YieldDisc, 4, 5);
		writer.Add(FormulaFunctions.FunctionId.YieldMat, 5, 6);
		// The hyperbolic and reciprocal complex functions are registered after the main run of
		// entries rather than in alphabetical order. Each takes exactly one argument.
		writer.Add(FormulaFunctions.FunctionId.ImCosh, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImCot, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImCsc, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImCsch, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSec, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSech, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImSinh, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.ImTan, 1, 1);
		writer.Add(FormulaFunctions.FunctionId.Extra1To2, 1, 2);
		// This entry uses the same 1 to 255 range as the other variadic entries but, unlike
		// Aggregate, carries no per-position argument kinds.
		writer.Add(FormulaFunctions.FunctionId.ExtraVariadic, 1, 255);
	}
}
