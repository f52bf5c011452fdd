internal partial class FormulaCore
{
	/// <summary>
	/// Records an argument-count range for each spreadsheet function number by calling Add on the
	/// shared writer, one call per function, with no branching or loops. Each call passes a
	/// function number and two counts, and in every call the first count is no larger than the
	/// second. Equal counts, such as 2 and 2 for BESSELJ, allow exactly one argument count. The
	/// writer is taken by ref, so whatever Add changes in it stays visible to the caller even if
	/// ResultFactory is a value type. AGGREGATE is the only entry that also carries operand
	/// classes.
	/// </summary>
	internal static void RegisterArgumentCounts(ref FormulaCore.FunctionEntry.ResultFactory writer)
	{
		// Per-position operand classes used only by the AGGREGATE entry below. Three positions are
		// listed, while AGGREGATE accepts up to 255 arguments, so how later positions are classed
		// depends on Add.
		OperandClass[] aggregateArgumentTypes = new OperandClass[]
		{
			OperandClass.Value,
			OperandClass.Value,
			OperandClass.Reference
		};
		// Most entries pass only the two counts; for example, ACCRINT accepts 6, 7 or 8 arguments.
		writer.Add(CalcEngine.ATFuncNum.ACCRINT, 6, 8);
		writer.Add(CalcEngine.ATFuncNum.ACCRINTM, 3, 5);
		// This overload takes three more values: two single operand classes, Value then Reference,
		// and the per-position array built above. Changing the array's order or length changes
		// which positions are read as references for AGGREGATE only.
		writer.Add(CalcEngine.ATFuncNum.AGGREGATE, 3, 255, OperandClass.Value, OperandClass.Reference, aggregateArgumentTypes);
		writer.Add(CalcEngine.ATFuncNum.AMORDEGRC, 6, 7);
		writer.Add(CalcEngine.ATFuncNum.AMORLINC, 6, 7);
		writer.Add(CalcEngine.ATFuncNum.BESSELI, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.BESSELJ, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.BESSELK, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.BESSELY, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.BIN2DEC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.BIN2HEX, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.BIN2OCT, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.COMPLEX, 2, 3);
		writer.Add(CalcEngine.ATFuncNum.CONVERT, 3, 3);
		writer.Add(CalcEngine.ATFuncNum.COUPDAYBS, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.COUPDAYS, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.COUPDAYSNC, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.COUPNCD, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.COUPNUM, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.COUPPCD, 3, 4);
		writer.Add(CalcEngine.ATFuncNum.CUMIPMT, 6, 6);
		writer.Add(CalcEngine.ATFuncNum.CUMPRINC, 6, 6);
		writer.Add(CalcEngine.ATFuncNum.DEC2BIN, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.DEC2HEX, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.DEC2OCT, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.DELTA, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.DISC, 4, 5);
		writer.Add(CalcEngine.ATFuncNum.DOLLARDE, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.DOLLARFR, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.DURATION, 5, 6);
		writer.Add(CalcEngine.ATFuncNum.EDATE, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.EFFECT, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.EOMONTH, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.ERF, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.ERFC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.FACTDOUBLE, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.FVSCHEDULE, 2, 2);
		// 255 is the largest upper count in this list and is used by every open-ended function
		// here: AGGREGATE, GCD, IMPRODUCT, IMSUM, LCM, MULTINOMIAL and XOR.
		writer.Add(CalcEngine.ATFuncNum.GCD, 1, 255);
		writer.Add(CalcEngine.ATFuncNum.GESTEP, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.HEX2BIN, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.HEX2DEC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.HEX2OCT, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.IMABS, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMAGINARY, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMARGUMENT, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMCONJUGATE, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMCOS, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMDIV, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.IMEXP, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMLN, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMLOG10, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMLOG2, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMPOWER, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.IMPRODUCT, 1, 255);
		writer.Add(CalcEngine.ATFuncNum.IMREAL, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSIN, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSQRT, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSUB, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.IMSUM, 1, 255);
		writer.Add(CalcEngine.ATFuncNum.INTRATE, 4, 5);
		writer.Add(CalcEngine.ATFuncNum.ISEVEN, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.ISODD, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.LCM, 1, 255);
		writer.Add(CalcEngine.ATFuncNum.MDURATION, 5, 6);
		writer.Add(CalcEngine.ATFuncNum.MROUND, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.MULTINOMIAL, 1, 255);
		writer.Add(CalcEngine.ATFuncNum.NETWORKDAYS, 2, 3);
		writer.Add(CalcEngine.ATFuncNum.NOMINAL, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.OCT2BIN, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.OCT2DEC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.OCT2HEX, 1, 2);
		// ODDFPRICE and ODDFYIELD carry the highest lower count here, 8, and accept one optional
		// argument on top of it.
		writer.Add(CalcEngine.ATFuncNum.ODDFPRICE, 8, 9);
		writer.Add(CalcEngine.ATFuncNum.ODDFYIELD, 8, 9);
		writer.Add(CalcEngine.ATFuncNum.ODDLPRICE, 7, 8);
		writer.Add(CalcEngine.ATFuncNum.ODDLYIELD, 7, 8);
		writer.Add(CalcEngine.ATFuncNum.PRICE, 6, 7);
		writer.Add(CalcEngine.ATFuncNum.PRICEDISC, 4, 5);
		writer.Add(CalcEngine.ATFuncNum.PRICEMAT, 5, 6);
		writer.Add(CalcEngine.ATFuncNum.QUOTIENT, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.RANDBETWEEN, 2, 2);
		writer.Add(CalcEngine.ATFuncNum.RECEIVED, 4, 5);
		writer.Add(CalcEngine.ATFuncNum.SERIESSUM, 4, 4);
		// SQL_REQUEST has the widest range among the entries without the 255 upper count, from 1
		// to 5 arguments.
		writer.Add(CalcEngine.ATFuncNum.SQL_REQUEST, 1, 5);
		writer.Add(CalcEngine.ATFuncNum.SQRTPI, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.TBILLEQ, 3, 3);
		writer.Add(CalcEngine.ATFuncNum.TBILLPRICE, 3, 3);
		writer.Add(CalcEngine.ATFuncNum.TBILLYIELD, 3, 3);
		writer.Add(CalcEngine.ATFuncNum.WEBSERVICE, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.WEEKNUM, 1, 2);
		writer.Add(CalcEngine.ATFuncNum.WORKDAY, 2, 3);
		writer.Add(CalcEngine.ATFuncNum.XIRR, 2, 3);
		writer.Add(CalcEngine.ATFuncNum.XNPV, 3, 3);
		writer.Add(CalcEngine.ATFuncNum.YEARFRAC, 2, 3);
		writer.Add(CalcEngine.ATFuncNum.YIELD, 6, 7);
		writer.Add(CalcEngine.ATFuncNum.YIELDDISC, 4, 5);
		writer.Add(CalcEngine.ATFuncNum.YIELDMAT, 5, 6);
		// From here on the entries are no longer in alphabetical order. Because each Add call
		// stands alone, an entry can be added or moved without changing how the others are
		// registered.
		writer.Add(CalcEngine.ATFuncNum.IMCOSH, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMCOT, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMCSC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMCSCH, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSEC, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSECH, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMSINH, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.IMTAN, 1, 1);
		writer.Add(CalcEngine.ATFuncNum.CEILING_PRECISE, 1, 2);
		// Final entry; XOR takes 1 to 255 arguments, the same range as GCD and LCM.
		writer.Add(CalcEngine.ATFuncNum.XOR, 1, 255);
	}
}
