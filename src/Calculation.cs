using System;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal sealed partial class CalcEngine : ChainGroup
{
	#region Node factories

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, int start, int count, Workbook book)
	{
		// Arguments are prepared only when there are two or more; a single argument is read from
		// cells as it stands.
		if (count > 1)
			OptimizeCells(start, count);
		FormulaCore.Formula2 node;
		// args is the shared cells buffer, not a copy. Fixed-arity cases index from start without
		// checking count, so the caller must have placed at least as many argument nodes as the
		// function takes.
		FormulaCore.Formula2[] args = cells;
		switch (functionId)
		{
			case 24:
				node = new FormulaCore.AbsFunction(kind, args[start]);
				break;
			case 99:
				node = new FormulaCore.AcosFunction(kind, args[start]);
				break;
			case 233:
				node = new FormulaCore.AcoshFunction(kind, args[start]);
				break;
			case 75:
				node = new FormulaCore.AreasFunction(kind, args[start]);
				break;
			case 98:
				node = new FormulaCore.AsinFunction(kind, args[start]);
				break;
			case 232:
				node = new FormulaCore.AsinhFunction(kind, args[start]);
				break;
			case 18:
				node = new FormulaCore.AtanFunction(kind, args[start]);
				break;
			case 97:
				node = new FormulaCore.Atan2Function(kind, args[start], args[start + 1]);
				break;
			case 234:
				node = new FormulaCore.AtanhFunction(kind, args[start]);
				break;
			case 273:
				node = new FormulaCore.BinomDistFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 288:
				node = new FormulaCore.CeilingFunction(kind, args[start], args[start + 1]);
				break;
			case 111:
				node = new FormulaCore.CharFunction(kind, args[start]);
				break;
			case 274:
				node = new FormulaCore.ChiDistFunction(kind, args[start], args[start + 1]);
				break;
			case 275:
				node = new FormulaCore.ChiInvFunction(kind, args[start], args[start + 1]);
				break;
			case 306:
				node = new FormulaCore.ChiTestFunction(kind, args[start], args[start + 1]);
				break;
			case 162:
				node = new FormulaCore.CleanFunction(kind, args[start]);
				break;
			case 121:
				node = new FormulaCore.CodeFunction(kind, args[start]);
				break;
			case 77:
				node = new FormulaCore.ColumnsFunction(kind, args[start]);
				break;
			case 276:
				node = new FormulaCore.CombinFunction(kind, args[start], args[start + 1]);
				break;
			case 277:
				node = new FormulaCore.ConfidenceFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 307:
			case 308:
			case 311:
			case 312:
			case 313:
			case 314:
			case 315:
				// One node type serves several ids; functionId is passed so it can tell them
				// apart.
				node = new FormulaCore.PairedStatisticFunction(kind, args[start], args[start + 1], functionId);
				break;
			case 16:
				node = new FormulaCore.CosFunction(kind, args[start]);
				break;
			case 230:
				node = new FormulaCore.CoshFunction(kind, args[start]);
				break;
			case 347:
				// These node types take an argument array, so the fixed arguments are wrapped in a
				// new array of exactly that length.
				node = new FormulaCore.CountBlankFunction(kind, new FormulaCore.Formula2[] { args[start] });
				break;
			case 346:
				node = new FormulaCore.ConditionalAggregateFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1] }, functionId);
				break;
			case 278:
				node = new FormulaCore.CritBinomFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 65:
				// The book's 1904 date setting is passed as a bool value when the node is built,
				// so the node holds the setting current at that time.
				node = new FormulaCore.DateFunction(kind, args[start], args[start + 1], args[start + 2], book.Date1904);
				break;
			case 351:
				node = new FormulaCore.DateDifFunction(kind, args[start], args[start + 1], args[start + 2], book.Date1904);
				break;
			case 140:
				node = new FormulaCore.DateValueFunction(kind, args[start]);
				break;
			case 67:
			case 68:
			case 69:
			case 71:
			case 72:
			case 73:
				node = new FormulaCore.DatePartFunction(kind, args[start], functionId, book.Date1904);
				break;
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 47:
			case 189:
			case 195:
			case 196:
			case 199:
			case 235:
				node = new FormulaCore.DatabaseFunction(kind, args[start], args[start + 1], args[start + 2], functionId);
				break;
			case 343:
				node = new FormulaCore.DegreesFunction(kind, args[start]);
				break;
			case 261:
				node = new FormulaCore.ErrorTypeFunction(kind, args[start]);
				break;
			case 279:
				node = new FormulaCore.EvenFunction(kind, args[start]);
				break;
			case 117:
				node = new FormulaCore.ExactFunction(kind, args[start], args[start + 1]);
				break;
			case 21:
				node = new FormulaCore.ExpFunction(kind, args[start]);
				break;
			case 280:
				node = new FormulaCore.ExponDistFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 184:
				node = new FormulaCore.FactFunction(kind, args[start]);
				break;
			case 35:
				node = new FormulaCore.FalseFunction(kind);
				break;
			case 281:
			case 282:
				node = new FormulaCore.FDistributionFunction(kind, args[start], args[start + 1], args[start + 2], functionId);
				break;
			case 283:
				node = new FormulaCore.FisherFunction(kind, args[start]);
				break;
			case 284:
				node = new FormulaCore.FisherInvFunction(kind, args[start]);
				break;
			case 285:
				node = new FormulaCore.FloorFunction(kind, args[start], args[start + 1]);
				break;
			case 309:
				node = new FormulaCore.ForecastFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 252:
				node = new FormulaCore.FrequencyFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1] });
				break;
			case 310:
				node = new FormulaCore.FTestFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1] });
				break;
			case 286:
				node = new FormulaCore.GammaDistFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 287:
				node = new FormulaCore.GammaInvFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 271:
				node = new FormulaCore.GammaLnFunction(kind, args[start]);
				break;
			case 289:
				node = new FormulaCore.HypGeomDistFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 244:
				node = new FormulaCore.InfoFunction(kind, args[start]);
				break;
			case 25:
				node = new FormulaCore.IntFunction(kind, args[start]);
				break;
			case 2:
			case 3:
			case 126:
			case 127:
			case 128:
			case 129:
			case 190:
			case 198:
				node = new FormulaCore.IsTypeFunction(kind, args[start], functionId);
				break;
			case 350:
				node = new FormulaCore.IspmtFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 105:
				node = new FormulaCore.IsRefFunction(kind, args[start]);
				break;
			case 32:
			case 211:
				node = new FormulaCore.LenFunction(kind, args[start], functionId);
				break;
			case 22:
				node = new FormulaCore.LnFunction(kind, args[start]);
				break;
			case 23:
				node = new FormulaCore.Log10Function(kind, args[start]);
				break;
			case 291:
				node = new FormulaCore.LogInvFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 290:
				node = new FormulaCore.LogNormDistFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 112:
				node = new FormulaCore.LowerFunction(kind, args[start]);
				break;
			case 163:
				node = new FormulaCore.MDetermFunction(kind, args[start]);
				break;
			case 31:
			case 210:
				node = new FormulaCore.MidFunction(kind, args[start], args[start + 1], args[start + 2], functionId);
				break;
			case 164:
				node = new FormulaCore.MInverseFunction(kind, args[start]);
				break;
			case 61:
				node = new FormulaCore.MirrFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1], args[start + 2] });
				break;
			case 165:
				node = new FormulaCore.MMultFunction(kind, args[start], args[start + 1]);
				break;
			case 39:
				node = new FormulaCore.ModFunction(kind, args[start], args[start + 1]);
				break;
			case 131:
				node = new FormulaCore.NFunction(kind, args[start]);
				break;
			case 10:
				node = new FormulaCore.NaFunction(kind);
				break;
			case 292:
				node = new FormulaCore.NegBinomDistFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 293:
				node = new FormulaCore.NormDistFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 295:
				node = new FormulaCore.NormInvFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 294:
				node = new FormulaCore.NormSDistFunction(kind, args[start]);
				break;
			case 296:
				node = new FormulaCore.NormSInvFunction(kind, args[start]);
				break;
			case 38:
				node = new FormulaCore.NotFunction(kind, args[start]);
				break;
			case 74:
				node = new FormulaCore.NowFunction(kind);
				break;
			case 298:
				node = new FormulaCore.OddFunction(kind, args[start]);
				break;
			case 299:
				node = new FormulaCore.PermutFunction(kind, args[start], args[start + 1]);
				break;
			case 19:
				node = new FormulaCore.PiFunction(kind);
				break;
			case 300:
				node = new FormulaCore.PoissonFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 337:
				node = new FormulaCore.PowerFunction(kind, args[start], args[start + 1]);
				break;
			case 114:
				node = new FormulaCore.ProperFunction(kind, args[start]);
				break;
			case 342:
				node = new FormulaCore.RadiansFunction(kind, args[start]);
				break;
			case 63:
				node = new FormulaCore.RandFunction(kind);
				break;
			case 119:
			case 207:
				node = new FormulaCore.ReplaceFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3], functionId);
				break;
			case 30:
				node = new FormulaCore.ReptFunction(kind, args[start], args[start + 1]);
				break;
			case 27:
				node = new FormulaCore.RoundFunction(kind, args[start], args[start + 1]);
				break;
			case 212:
			case 213:
				node = new FormulaCore.RoundDirectionFunction(kind, args[start], args[start + 1], functionId);
				break;
			case 76:
				node = new FormulaCore.RowsFunction(kind, args[start]);
				break;
			case 26:
				node = new FormulaCore.SignFunction(kind, args[start]);
				break;
			case 15:
				node = new FormulaCore.SinFunction(kind, args[start]);
				break;
			case 229:
				node = new FormulaCore.SinhFunction(kind, args[start]);
				break;
			case 142:
				node = new FormulaCore.SlnFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 325:
			case 326:
			case 327:
			case 328:
			case 331:
				node = new FormulaCore.RankedStatisticFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1] }, functionId);
				break;
			case 20:
				node = new FormulaCore.SqrtFunction(kind, args[start]);
				break;
			case 297:
				node = new FormulaCore.StandardizeFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 303:
			case 304:
			case 305:
				node = new FormulaCore.SumOfSquaresFunction(kind, args[start], args[start + 1], functionId);
				break;
			case 143:
				node = new FormulaCore.SydFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			case 130:
				node = new FormulaCore.TFunction(kind, args[start]);
				break;
			case 17:
				node = new FormulaCore.TanFunction(kind, args[start]);
				break;
			case 231:
				node = new FormulaCore.TanhFunction(kind, args[start]);
				break;
			case 48:
				node = new FormulaCore.TextFunction(kind, args[start], args[start + 1]);
				break;
			case 66:
				node = new FormulaCore.TimeFunction(kind, args[start], args[start + 1], args[start + 2], book.Date1904);
				break;
			case 141:
				node = new FormulaCore.TimeValueFunction(kind, args[start]);
				break;
			case 301:
				node = new FormulaCore.TDistFunction(kind, args[start], args[start + 1], args[start + 2]);
				break;
			case 332:
				node = new FormulaCore.TInvFunction(kind, args[start], args[start + 1]);
				break;
			case 221:
				node = new FormulaCore.TodayFunction(kind);
				break;
			case 83:
				node = new FormulaCore.TransposeFunction(kind, args[start]);
				break;
			case 118:
				node = new FormulaCore.TrimFunction(kind, args[start]);
				break;
			case 34:
				node = new FormulaCore.TrueFunction(kind);
				break;
			case 316:
				node = new FormulaCore.TTestFunction(kind, new FormulaCore.Formula2[] { args[start], args[start + 1], args[start + 2], args[start + 3] });
				break;
			case 86:
				node = new FormulaCore.TypeFunction(kind, args[start]);
				break;
			case 113:
				node = new FormulaCore.UpperFunction(kind, args[start]);
				break;
			case 33:
				node = new FormulaCore.ValueFunction(kind, args[start]);
				break;
			case 302:
				node = new FormulaCore.WeibullFunction(kind, args[start], args[start + 1], args[start + 2], args[start + 3]);
				break;
			default:
				// The default case copies the count arguments into a fresh array so the node does
				// not keep the shared cells buffer. When count is 0 the array is empty and no copy
				// is made.
				FormulaCore.Formula2[] arguments = new FormulaCore.Formula2[count];
				if (count > 0)
					ArrayHelper<FormulaCore.Formula2>.Copy(args, start, arguments, 0, count);
				node = new FormulaCore.GenericFunction(kind, arguments, functionId);
				break;
		}
		return node;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, FormulaCore.Formula2 argument, Workbook book)
	{
		// These overloads place their arguments in the shared operand array, build the call node,
		// and then null the used slots, so no references stay behind in the array.
		FormulaCore.Formula2[] operands = cells;
		operands[0] = argument;
		FormulaCore.Formula2 result = CreateFunction(kind, functionId, 0, 1, book);
		operands[0] = null;
		return result;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, FormulaCore.Formula2 first, FormulaCore.Formula2 second, Workbook book)
	{
		FormulaCore.Formula2[] operands = cells;
		operands[0] = first;
		operands[1] = second;
		FormulaCore.Formula2 result = CreateFunction(kind, functionId, 0, 2, book);
		operands[0] = operands[1] = null;
		return result;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, FormulaCore.Formula2 first, FormulaCore.Formula2 second, FormulaCore.Formula2 third, FormulaScope valueType, Workbook book)
	{
		FormulaCore.Formula2[] operands = cells;
		operands[0] = first;
		operands[1] = second;
		operands[2] = third;
		FormulaCore.Formula2 result = CreateFunction(kind, functionId, 0, 3, book);
		operands[0] = operands[1] = operands[2] = null;
		return result;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, FormulaCore.Formula2 first, FormulaCore.Formula2 second, FormulaCore.Formula2 third, FormulaCore.Formula2 fourth, Workbook book)
	{
		FormulaCore.Formula2[] operands = cells;
		operands[0] = first;
		operands[1] = second;
		operands[2] = third;
		operands[3] = fourth;
		FormulaCore.Formula2 result = CreateFunction(kind, functionId, 0, 4, book);
		operands[0] = operands[1] = operands[2] = operands[3] = null;
		return result;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, int start, int count, FormulaScope templateFunction, Workbook book)
	{
		if (count > 1)
			OptimizeCells(start, count);
		FormulaCore.Formula2 node;
		FormulaCore.Formula2[] args = cells;
		// SUM with exactly one argument gets its own node type. SUM with any other count goes to
		// the array overload as case 4.
		if (functionId == 4 && count == 1)
		{
			node = new FormulaCore.SingleSumFunction(kind, args[start]);
		}
		else if (functionId == 1)
		{
			// With two arguments the third IF branch is null.
			node = new FormulaCore.IfFunction(kind, args[start], args[start + 1], count == 3 ? args[start + 2] : null);
		}
		else
		{
			FormulaCore.Formula2[] arguments = new FormulaCore.Formula2[count];
			if (count > 0)
				ArrayHelper<FormulaCore.Formula2>.Copy(args, start, arguments, 0, count);
			if (functionId != 255)
			{
				// All other ids go to the array overload, which falls back to GenericFunction for
				// ids it does not list.
				node = CreateFunction(kind, functionId, arguments, templateFunction, book);
			}
			else
			{
				// For id 255 the function-name node sits in cells one slot before the first
				// argument. Pre-decrementing start reads that slot. The argument copy above was
				// taken before the decrement, so the name is not part of arguments.
				FormulaCore.Formula2 nameNode = args[--start];
				// A name that resolves to a known function gets that node; otherwise the call is
				// kept as a CustomFunctionCall on this calculation.
				node = FormulaCore.ResolveNamedFunction(book, kind, arguments, nameNode);
				if (node == null)
					node = new FormulaCore.CustomFunctionCall(this, kind, arguments, nameNode);
			}
		}
		return node;
	}

	internal FormulaCore.Formula2 CreateFunction(FormulaCore.FormulaTokens.FormulaTokenCode kind, int functionId, FormulaCore.Formula2[] arguments, FormulaScope templateFunction, Workbook book)
	{
		FormulaCore.Formula2 node;
		switch (functionId)
		{
			case 219:
				node = new FormulaCore.AddressFunction(kind, arguments);
				break;
			case 36:
				node = new FormulaCore.AndFunction(kind, arguments);
				break;
			case 269:
				node = new FormulaCore.AveDevFunction(kind, arguments);
				break;
			case 5:
			case 361:
				node = new FormulaCore.AverageFunction(kind, arguments, functionId);
				break;
			case 270:
			case 272:
				node = new FormulaCore.BetaFunction(kind, arguments, functionId);
				break;
			case 125:
				node = new FormulaCore.CellFunction(kind, arguments);
				break;
			case 100:
				node = new FormulaCore.ChooseFunction(kind, arguments);
				break;
			case 9:
				node = new FormulaCore.ColumnFunction(kind, arguments);
				break;
			case 336:
				node = new FormulaCore.ConcatenateFunction(kind, arguments);
				break;
			case 0:
			case 169:
				node = new FormulaCore.CountFunction(kind, arguments, functionId);
				break;
			case 347:
				node = new FormulaCore.CountBlankFunction(kind, arguments);
				break;
			case 346:
				node = new FormulaCore.ConditionalAggregateFunction(kind, arguments, functionId);
				break;
			case 40:
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 47:
			case 189:
			case 195:
			case 196:
			case 199:
			case 235:
				// Database functions read arguments 0 to 2 directly, so this path needs at least
				// three arguments.
				node = new FormulaCore.DatabaseFunction(kind, arguments[0], arguments[1], arguments[2], functionId);
				break;
			case 220:
				node = new FormulaCore.Days360Function(kind, arguments, book.Date1904);
				break;
			case 247:
				node = new FormulaCore.DbFunction(kind, arguments);
				break;
			case 144:
				node = new FormulaCore.DdbFunction(kind, arguments);
				break;
			case 13:
			case 14:
			case 204:
				node = new FormulaCore.DollarFormatFunction(kind, arguments, functionId);
				break;
			case 252:
				node = new FormulaCore.FrequencyFunction(kind, arguments);
				break;
			case 310:
				node = new FormulaCore.FTestFunction(kind, arguments);
				break;
			case 82:
			case 124:
			case 205:
			case 206:
				node = new FormulaCore.FindFunction(kind, arguments, functionId);
				break;
			case 57:
				node = new FormulaCore.FvFunction(kind, arguments);
				break;
			case 319:
				node = new FormulaCore.GeoMeanFunction(kind, arguments);
				break;
			case 49:
			case 50:
			case 51:
			case 52:
				node = new FormulaCore.RegressionFunction(kind, arguments, functionId);
				break;
			case 320:
				node = new FormulaCore.HarMeanFunction(kind, arguments);
				break;
			case 101:
			case 102:
				node = new FormulaCore.LookupTableFunction(kind, arguments, functionId);
				break;
			case 359:
				node = new FormulaCore.HyperlinkFunction(kind, arguments);
				break;
			case 29:
				node = new FormulaCore.IndexFunction(kind, arguments);
				break;
			case 148:
				node = new FormulaCore.IndirectFunction(kind, arguments);
				break;
			case 167:
			case 168:
				node = new FormulaCore.PaymentPartFunction(kind, arguments, functionId);
				break;
			case 62:
				node = new FormulaCore.IrrFunction(kind, arguments);
				break;
			case 322:
			case 323:
				node = new FormulaCore.MomentFunction(kind, arguments, functionId);
				break;
			case 115:
			case 116:
			case 208:
			case 209:
				node = new FormulaCore.SubstringFunction(kind, arguments, functionId);
				break;
			case 109:
				node = new FormulaCore.LogFunction(kind, arguments);
				break;
			case 28:
				node = new FormulaCore.LookupFunction(kind, arguments);
				break;
			case 64:
				node = new FormulaCore.MatchFunction(kind, arguments);
				break;
			case 7:
			case 362:
				node = new FormulaCore.MaxFunction(kind, arguments, functionId);
				break;
			case 227:
				node = new FormulaCore.MedianFunction(kind, arguments);
				break;
			case 6:
			case 363:
				node = new FormulaCore.MinFunction(kind, arguments, functionId);
				break;
			case 61:
				node = new FormulaCore.MirrFunction(kind, arguments);
				break;
			case 330:
				node = new FormulaCore.ModeFunction(kind, arguments);
				break;
			case 58:
				node = new FormulaCore.NperFunction(kind, arguments);
				break;
			case 11:
				node = new FormulaCore.NpvFunction(kind, arguments);
				break;
			case 78:
				node = new FormulaCore.OffsetFunction(kind, arguments, templateFunction);
				break;
			case 37:
				node = new FormulaCore.OrFunction(kind, arguments);
				break;
			case 329:
				node = new FormulaCore.PercentRankFunction(kind, arguments, (int)ATFuncNum.PERCENTRANK_INC);
				break;
			case 59:
				node = new FormulaCore.PmtFunction(kind, arguments);
				break;
			case 317:
				node = new FormulaCore.ProbFunction(kind, arguments);
				break;
			case 183:
				node = new FormulaCore.ProductFunction(kind, arguments);
				break;
			case 56:
				node = new FormulaCore.PvFunction(kind, arguments);
				break;
			case 216:
				node = new FormulaCore.RankFunction(kind, arguments, (int)ATFuncNum.RANK_EQ);
				break;
			case 60:
				node = new FormulaCore.RateFunction(kind, arguments);
				break;
			case 354:
				node = new FormulaCore.RomanFunction(kind, arguments);
				break;
			case 8:
				node = new FormulaCore.RowFunction(kind, arguments);
				break;
			case 12:
			case 46:
			case 193:
			case 194:
			case 318:
				// The final flag separates this id group from the one below, which shares
				// DeviationFunction but passes true.
				node = new FormulaCore.DeviationFunction(kind, arguments, functionId, false);
				break;
			case 325:
			case 326:
			case 327:
			case 328:
			case 331:
				node = new FormulaCore.RankedStatisticFunction(kind, arguments, functionId);
				break;
			case 364:
			case 365:
			case 366:
			case 367:
				node = new FormulaCore.DeviationFunction(kind, arguments, functionId, true);
				break;
			case 120:
				node = new FormulaCore.SubstituteFunction(kind, arguments);
				break;
			case 344:
				node = new FormulaCore.SubtotalFunction(Host, kind, arguments);
				break;
			case 4:
				node = new FormulaCore.SumFunction(kind, arguments);
				break;
			case 345:
				node = new FormulaCore.ConditionalAggregateFunction(kind, arguments, functionId);
				break;
			case 228:
				node = new FormulaCore.SumProductFunction(kind, arguments);
				break;
			case 321:
				node = new FormulaCore.SumSqFunction(kind, arguments);
				break;
			case 197:
				node = new FormulaCore.TruncFunction(kind, arguments);
				break;
			case 316:
				node = new FormulaCore.TTestFunction(kind, arguments);
				break;
			case 222:
				node = new FormulaCore.VdbFunction(kind, arguments);
				break;
			case 70:
				node = new FormulaCore.WeekdayFunction(kind, arguments, book.Date1904);
				break;
			case 324:
				node = new FormulaCore.ZTestFunction(kind, arguments);
				break;
			default:
				node = new FormulaCore.GenericFunction(kind, arguments, functionId);
				break;
		}
		return node;
	}

	internal FormulaCore.Formula2 CreateOperation<TOperator>(FormulaCore.FormulaTokens.FormulaTokenCode kind, FormulaCore.Formula2 left, FormulaCore.Formula2 right, int start) where TOperator : FormulaCore.OperatorStrategy
	{
		bool reversed, unused;
		double constant = 0d;
		// TryFoldConstant may replace left and right through ref, so the nodes built below use the
		// updated operands.
		if (TryFoldPair(ref left, ref right, start, out reversed, out unused, ref constant))
		{
			if (reversed)
			{
				// A folded constant of exactly 0 selects the variant without a constant, both here
				// and in the non-reversed branch.
				if (constant != 0d)
					return new FormulaCore.ReversedConstantOperation<TOperator>(kind, left, right, constant);
				return new FormulaCore.ReversedOperation<TOperator>(kind, left, right);
			}
			if (constant != 0d)
				return new FormulaCore.ConstantOperation<TOperator>(kind, left, right, constant);
			return new FormulaCore.FoldedOperation<TOperator>(kind, left, right);
		}
		return new FormulaCore.Operation<TOperator>(kind, left, right);
	}

	internal FormulaCore.Formula2 CreateOrderedOperation(FormulaCore.Formula2 left, FormulaCore.Formula2 right, int start)
	{
		bool reversed, unused;
		double constant = 0d;
		if (TryFoldPair(ref left, ref right, start, out reversed, out unused, ref constant))
		{
			// Unlike CreateOperation, the constant is passed even when it is 0.
			if (!reversed)
				return new FormulaCore.OrderedConstantOperation(left, right, constant);
			return new FormulaCore.OrderedReversedOperation(left, right, constant);
		}
		return new FormulaCore.OrderedOperation(left, right);
	}

	internal FormulaCore.Formula2 CreatePower(FormulaCore.Formula2 left, FormulaCore.Formula2 right, int start)
	{
		if (right.IsConstant() && !left.IsConstant())
		{
			CompilerState compiler = GetFrame();
			// The status is cleared before evaluating, so an error left by an earlier evaluation
			// cannot make this exponent look failed.
			compiler.state.ResetStatus();
			double exponent = right.EvaluateNumber(ref compiler.state);
			if (compiler.state.IsSuccess())
			{
				// The exponent picks the node: 2 gives SquareNode, 3 gives CubeNode, 0.5 gives
				// SquareRootNode. Any other value, such as 1, 2.5 or 4, gives ConstantPowerNode
				// with the evaluated exponent.
				if (exponent >= 2d)
				{
					if (exponent == 2d)
						return new FormulaCore.SquareNode(left, right);
					if (exponent == 3d)
						return new FormulaCore.CubeNode(left, right);
				}
				else if (exponent == 0.5)
				{
					return new FormulaCore.SquareRootNode(left, right);
				}
				return new FormulaCore.ConstantPowerNode(left, right, exponent);
			}
		}
		// Reached when the exponent is not constant, when both sides are constant, or when the
		// exponent fails to evaluate. The node is built from cells[start] and cells[start + 1],
		// not from left and right, so the caller must already have both operands in those slots.
		OptimizeCells(start, 2);
		return new FormulaCore.PowerNode(cells[start], cells[start + 1]);
	}

	internal FormulaCore.Formula2 CreateReference(FormulaCore.FormulaTokens.FormulaTokenCode kind, Worksheet sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
	{
		// With no sheet the reference is built without a sheet and option is not used.
		if (sheet == null)
		{
			// RefValue selects the value variant of each reference node; every other kind keeps
			// the reference form.
			if (kind != FormulaCore.FormulaTokens.FormulaTokenCode.RefV)
				return new FormulaCore.CellReference(kind, row, rowRelative, column, columnRelative);
			return new FormulaCore.CellReferenceValue(row, rowRelative, column, columnRelative);
		}
		// When both row and column are relative, the relative-reference node is used and the two
		// flags are not passed.
		if (rowRelative & columnRelative)
		{
			if (kind != FormulaCore.FormulaTokens.FormulaTokenCode.RefV)
				return new FormulaCore.SheetRelativeReference(kind, sheet, row, column, option);
			return new FormulaCore.SheetRelativeReferenceValue(sheet, row, column, option);
		}
		if (kind != FormulaCore.FormulaTokens.FormulaTokenCode.RefV)
			return new FormulaCore.SheetReference(kind, sheet, row, rowRelative, column, columnRelative, option);
		return new FormulaCore.SheetReferenceValue(sheet, row, rowRelative, column, columnRelative, option);
	}

	internal FormulaCore.Formula2 CreateReference(FormulaCore.FormulaTokens.FormulaTokenCode kind, FormulaCore.ExternSheetEntry sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
	{
		// For external sheets, Ref3dValue is the kind that selects the value variant.
		if (kind != FormulaCore.FormulaTokens.FormulaTokenCode.Ref3dV)
			return new FormulaCore.ExternalReference(kind, sheet, row, rowRelative, column, columnRelative, option);
		return new FormulaCore.ExternalReferenceValue(sheet, row, rowRelative, column, columnRelative, option);
	}

	/// <summary>The one node of empty text, which CreateText gives for every empty text.</summary>
	internal readonly FormulaCore.Formula2 emptyValue = new FormulaCore.TextConstant(default(EscapedNameBuffer));

	internal FormulaCore.Formula2 CreateText(ref EscapedNameBuffer buffer, Workbook book)
	{
		// Empty text returns the shared emptyValue node instead of a new constant. Non-empty text
		// uses the 1904 variant when the book uses the 1904 date system.
		if (buffer.GetLength() != 0)
		{
			if (!book.Date1904)
				return new FormulaCore.TextConstant(buffer);
			return new FormulaCore.TextConstant.Date1904Variant(buffer);
		}
		return emptyValue;
	}

	internal FormulaCore.Formula2 CreateText(ref TextCursor cursor, Workbook book)
	{
		if (!cursor.AtEnd)
		{
			if (!book.Date1904)
				return new FormulaCore.TextConstant(ref cursor);
			return new FormulaCore.TextConstant.Date1904Variant(ref cursor);
		}
		return emptyValue;
	}

	internal FormulaCore.Formula2 CreateScaledOperation(FormulaCore.Formula2 left, FormulaCore.Formula2 right, int start)
	{
		bool reversed, unused;
		double constant = 0d;
		if (TryFoldPair(ref left, ref right, start, out reversed, out unused, ref constant))
		{
			if (reversed)
				return new FormulaCore.ScaledReversedOperation(left, right, constant);
			return new FormulaCore.ScaledConstantOperation(left, right, constant);
		}
		return new FormulaCore.ScaledOperation(left, right);
	}

	#endregion

	#region internal / private methods

	internal void TrimCaches()
	{
		// Both caches are trimmed and the frame stack is released with no compiler state.
		definedNameCache.GC();
		dirtyCells.GC();
		frameStack.Release((CompilerState)null);
	}

	internal void ShutdownExec()
	{
		if (Tracker != null)
		{
			Tracker.Shutdown();
			Tracker = null;
		}
	}

#if CALC_UNCALLED_READABLE
	// Left out of the build: no file calls Clear() or Recalc(Address|Formula), and it names members or
	// types no build declares (Address, Formula, 꼖.GetWorksheet, Reset(bool, bool), CalcChain.Recalc). Kept for when a caller appears.
	internal void Clear()
	{
		// The tracker is shut down first. Then the base state, chains, sheet registry and each
		// worksheet's calculation are cleared before the final Reset.
		ShutdownExec();
		base.ResetAll();
		RootUnit.Clear();
		ColumnRange.Clear();
		Host.sheetRegistry.Clear();
		for (int f = 0; f < Host.GetWorksheetCount(); f++)
			Host.GetWorksheet(f).ClearCalculation();
		Reset(false, false);
	}

	internal void Recalc(Address addr)
	{
		RootUnit.Recalc(addr);
		ColumnRange.Recalc(addr);
		base.Recalc(addr);
	}

	internal void Recalc(Formula formula)
	{
		RootUnit.Recalc(formula);
		ColumnRange.Recalc(formula);
		base.Recalc(formula);
	}
#endif

	internal FormulaCore.Formula2 Parse(WorkbookCulture _context, string name, Worksheet cell, int idelta, int jdelta, FormulaScope templateFunction, ReferenceStyle referenceStyle, Worksheet pasting, FormulaParser.ExecState _treatStatFormsAsPure, bool _fromUserString, bool _rejectCellRefsPastSs, bool _suppressUnknownNameError, bool _mayReplaceDefinedNames)
	{
		// The text is placed in the host's shared formula buffer, so this overwrites whatever text
		// that buffer held.
		Host.formulaBuffer.SetText(name);
		TextCursor p = new TextCursor(_context, Host.formulaBuffer);
		p.Skip('=');
		return Parse(ref p, cell, idelta, jdelta, templateFunction, referenceStyle, pasting, _treatStatFormsAsPure, _fromUserString, _rejectCellRefsPastSs, _suppressUnknownNameError, _mayReplaceDefinedNames);
	}

	internal FormulaCore.Formula2 Parse(ref TextCursor name, Worksheet cell, int idelta, int jdelta, FormulaScope templateFunction, ReferenceStyle referenceStyle, Worksheet pasting, FormulaParser.ExecState _treatStatFormsAsPure, bool _fromUserString, bool _rejectCellRefsPastSs, bool _suppressUnknownNameError, bool _mayReplaceDefinedNames)
	{
		// isSuspended stays true only while the scope parses. It is cleared on both the normal path
		// and the exception path. The readable copy's BeginParse/Bind/Parse(formula, template, bool)
		// are declared in no build: V1's FormulaParser.Parse (Compiler.cs) already completes the
		// formula (operand classes, folding, interning) and ends the parse itself when it fails, so
		// its result is returned as it is (guess; _suppressUnknownNameError has no use then: an
		// unknown name is kept as a name entry by the parser and gives #NAME? when calculated).
		isSuspended = true;
		CompilerState pState = GetFrame();
		pState.state.WorkbookOptions = cell.ckd;

		try
		{
			FormulaCore.Formula2 rv = Scope.Parse(this, ref name, cell, idelta, jdelta, templateFunction, referenceStyle, pasting, _treatStatFormsAsPure, _fromUserString, _rejectCellRefsPastSs, _mayReplaceDefinedNames);
			pState.state.WorkbookOptions = null;
			isSuspended = false;
			if (rv != null)
				return rv;

			// A null parse result still resets Position, the same as the exception path, so a
			// failed parse leaves no stale position behind.
			ResetPosition();
			return null;
		}
		catch (System.Exception)
		{
			pState.state.WorkbookOptions = null;
			isSuspended = false;
			ResetPosition();
			throw;
		}
	}

	/// <summary>
	/// Returns the previous flag and clears it. The caller should pass that value back to
	/// EnterSuppressingStaleRepairNow to restore the earlier state.
	/// </summary>
	internal bool ExitSuppressingStaleRepairNow()
	{
		bool tmp = isSuspended;
		isSuspended = false;
		return tmp;
	}

	internal void EnterSuppressingStaleRepairNow(bool v)
	{
		isSuspended = v;
	}

	/// <summary>
	/// Ends a parse that succeeded, after the caller has stored the formula: the items Position
	/// held for it are let go, as a failed parse lets them go at once.
	/// </summary>
	internal void EndParse()
	{
		ResetPosition();
	}

	internal void ResetPosition()
	{
		Position.Reset();
	}

	internal void Clear(Function cf)
	{
		// The wildcard function is held in its own field, not in functionsByName, so removing it
		// only clears the field.
		if ((object)cf != wildcardFunction)
			functionsByName.Remove(cf.Name.ToUpper());
		else
			wildcardFunction = null;

		// Recalculation and formula invalidation are requested only when the host has at least one
		// worksheet. The chains are invalidated as RegisterFunction invalidates them (ChainGroup.InvalidateAll;
		// the readable copy's InvalidateFormulas is declared nowhere).
		if (Host.GetWorksheetCount() != 0)
		{
			SetNeedsFullRecalc();
			base.InvalidateAll();
		}
	}

	internal void RemoveDirtyCell(FormulaCore.Formula2 cell)
	{
		dirtyCells.Remove(cell);
	}

#if CALC_UNCALLED_READABLE
	// Left out of the build: no file calls RemoveDefinedName, and it names members or
	// types no build declares (壔.NameNode). Kept for when a caller appears.
	internal void RemoveDefinedName(壔.NameNode name)
	{
		definedNameCache.Remove(name);
	}
#endif

	internal void Clear(Workbook book)
	{
		ColumnRange.RemoveAll(book);
		RootUnit.RemoveAll(book);
		Primary.RemoveAll(book);
		Shadowed.RemoveAll(book);
		base.Circular.RemoveAll(book);
	}

#if CALC_UNCALLED_READABLE
	// Left out of the build: no file calls DisposeIfToken/DisposeDirtyCells, and it names members or
	// types no build declares (壔.DisposableToken). Kept for when a caller appears.
	internal void DisposeIfToken(壔.Formula2 cell)
	{
		// Only cells that are DisposableToken are disposed; other nodes are left alone.
		壔.DisposableToken token = (object)cell as 壔.DisposableToken;
		if (token != null)
			token.Dispose();
	}

	internal void DisposeDirtyCells()
	{
		dirtyCells.ForEachUnordered(new Action<壔.Formula2>(DisposeIfToken));
	}
#endif

	internal void RefreshChains()
	{
		// needsRefresh is set at the end, so a repeated call does nothing until the flag is
		// cleared again.
		if (!needsRefresh)
		{
			CellColumn.ChainLink[] links = Host.GetChains();
			int index = ColumnRange.GetHead();
			// Links form a list ended by index 0, so slot 0 is never a real link.
			while (index != 0)
			{
				links[index].Begin();
				index = links[index].GetChildLink();
			}
			// The new formulas (queued on ColumnRange by CalcEngine.쀉) join the root chain, which
			// CalculateRoot evaluates: the readable copy's SyncRootUnit (RootUnit.CopyFrom(ColumnRange),
			// called nowhere; V1's CalcChain.AppendFrom moves the links; guess).
			RootUnit.AppendFrom(ColumnRange);
			// RootUnit's waiting runs are merged into its main list before its links are begun, and
			// the chain is marked dirty afterwards, as CalcChain.RefreshFormulas does (guess:
			// the readable copy's SetEnabled(false)/Commit(); no build holds those names).
			RootUnit.MergeSlots(false);
			int rootIndex = RootUnit.GetHead();
			while (rootIndex != 0)
			{
				links[rootIndex].Begin();
				rootIndex = links[rootIndex].GetChildLink();
			}
			RootUnit.SetDirtyFlag();
			needsRefresh = true;
		}
	}

#if CALC_UNCALLED_READABLE
	// Left out of the build: no file calls SyncRootUnit, and it names members or
	// types no build declares (CalcChain.CopyFrom). Kept for when a caller appears.
	internal void SyncRootUnit()
	{
		// RootUnit is overwritten with the current column range.
		RootUnit.CopyFrom(ColumnRange);
	}
#endif

	internal override void MarkDirty()
	{
		// After the base invalidation the recalculation version is bumped (guess:
		// the readable copy's RefreshState(); BumpVersion had no caller, and the version readers -
		// charts, validations, pictures - compare CommitVersion() stamps). The readable copy also
		// reset the engine's circular chain (base.삾.Reset()): no CalcChain member of that shape
		// fits (Clear would drop the circular formulas), so it is left out.
		base.MarkDirty();
		BumpVersion();
	}

#if CALC_UNCALLED_READABLE
	// Left out of the build: no file calls SetForceCalcTimeDependantNextCalc, and it names members or
	// types no build declares (a flag field ᵰ: ᵰ is a type). Kept for when a caller appears.
	internal void SetForceCalcTimeDependantNextCalc()
	{
		ᵰ = true;
	}
#endif

	internal void SetNeedsFullRecalc()
	{
		needsFullRecalc = true;
	}

	#endregion

	#region Formula text and token output

	internal void WriteFormula(ref CalcContext context, CellColumn.Navigator navigator, FormulaCore.Formula2 formula, ReferenceStyle referenceStyle, ref EscapedNameBuffer buffer)
	{
		context.SetNavigator(in navigator);
		context.referenceMode = referenceStyle;
		formula.AppendText(ref context, null, ref buffer);
		// The context keeps the navigator only while text is appended and is reset afterwards.
		context.ResetCellState();
	}

	internal void WriteFormula(ref CalcContext context, Worksheet sheet, int row, int column, FormulaCore.Formula2 formula, ReferenceStyle referenceStyle, ref EscapedNameBuffer buffer)
	{
		context.SetSheet(sheet);
		context.SetBaseRow(row);
		context.SetRow(row);
		context.SetBaseColumn(column);
		context.SetColumn(column);
		context.referenceMode = referenceStyle;
		formula.AppendText(ref context, null, ref buffer);
		// The sheet is detached once the text has been written.
		context.SetSheet(null);
	}

	internal void Compile(CellColumn.Navigator navigator, bool separated, out FormulaCore.FormulaTokens.TokenWriter tokens, out FormulaCore.FormulaTokens.TokenWriter operands)
	{
		CompilerState compiler = GetFrame();
		compiler.state.SetNavigator(in navigator);
		// Compiling from a navigator uses the full sheet limits.
		Compile(navigator.GetFormula(), false, separated, false, out tokens, out operands);
		compiler.state.ResetCellState();
	}

	internal void Compile(int row, int column, FormulaCore.Formula2 formula, bool option, bool separated, out FormulaCore.FormulaTokens.TokenWriter tokens, out FormulaCore.FormulaTokens.TokenWriter operands)
	{
		CompilerState compiler = GetFrame();
		compiler.state.SetRow(row);
		compiler.state.SetColumn(column);
		Compile(formula, option, separated, false, out tokens, out operands);
	}

	internal void Compile(FormulaCore.Formula2 formula, bool option, bool separated, out FormulaCore.FormulaTokens.TokenWriter tokens, out FormulaCore.FormulaTokens.TokenWriter operands)
	{
		CompilerState compiler = GetFrame();
		compiler.state.SetColumn(0);
		compiler.state.SetRow(0);
		// With no cell given, the origin is row 0, column 0 and the legacy limits apply.
		Compile(formula, option, separated, true, out tokens, out operands);
	}

	private void Compile(FormulaCore.Formula2 formula, bool option, bool separated, bool legacyLimits, out FormulaCore.FormulaTokens.TokenWriter tokens, out FormulaCore.FormulaTokens.TokenWriter operands)
	{
		CompilerState compiler = GetFrame();
		compiler.state.isSeparated = separated;
		compiler.state.emitter.Reset(option);
		if (!legacyLimits)
		{
			// Zero-based maxima: 1048575 is the last of 1,048,576 rows and 16383 the last of
			// 16,384 columns.
			compiler.state.emitter.MaxRow = 1048575;
			compiler.state.emitter.MaxColumn = 16383;
		}
		else
		{
			// Legacy maxima: 65535 is the last of 65,536 rows and 255 the last of 256 columns.
			compiler.state.emitter.MaxRow = 65535;
			compiler.state.emitter.MaxColumn = 255;
		}
		// The operand buffer and formula text are emptied, so nothing from the previous compile
		// carries over.
		compiler.state.opState.Reset(false);
		compiler.state.formulaText.SetLength(0);
		// For volatile formulas an Attr token is written ahead of the formula body, so it must
		// come before Emit.
		if (formula.IsVolatile())
		{
			compiler.state.emitter.WriteToken(FormulaCore.FormulaTokens.FormulaTokenCode.Attr);
			compiler.state.emitter.WriteByte(1);
			compiler.state.emitter.WriteUInt16(2);
		}
		formula.Emit(ref compiler.state);
		tokens = compiler.state.emitter;
		operands = compiler.state.opState;
	}

	#endregion
}
