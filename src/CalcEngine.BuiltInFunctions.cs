/*
 * Builds the static tables that describe built-in formula functions, once, when the type is first
 * used. It resets a few static fields, fixes the order of calculation passes and sizes a 383-slot
 * function table. It then names OperandClass members through short locals and combines them into
 * small per-argument templates, including a 255-entry range-plus-criteria pattern produced by a
 * loop. Named functions are added through NumberStyle.Define, keyed by ATFuncNum, and numeric
 * codes through RegisterKernel; both take two integer bounds, two classes and a template. Commit
 * runs last on NumberStyle, so every Define must come before it.
 */
using System;
using System.Collections.Generic;

using ATFuncNum = CalcEngine.ATFuncNum;

	/// <summary>
	/// Built-in Functions
	/// </summary>
	internal sealed partial class CalcEngine
	{
		/// <summary>
		/// The runtime runs this static constructor once, before the first static member access or
		/// instance of CalcEngine. If any statement here throws, every later use of the type raises
		/// TypeInitializationException, so one bad registration disables the whole engine.
		/// </summary>
		static CalcEngine() 
		{
			// Both flags are cleared explicitly here, with IsLoading cleared a few lines down. No
			// statement in this constructor runs with either flag set.
			SuppressAdjust = false;
			// This zero-length array is shared by every registration below that has no
			// per-argument classes. It must be assigned before the Define and RegisterKernel calls
			// read it; an unassigned static field would still be null at that point.
			Templates = new OperandClass[0];
			// Holds ten chain kinds in a fixed order: column, then worksheet, workbook and engine.
			// Each scope after column takes determinant, volatile and circular in that sequence,
			// giving 1 + 3 × 3 = 10. Any code that walks Passes sees exactly this order, so
			// inserting or swapping entries changes it.
			Passes = new CalcChainKind[]
			{
				CalcChainKind.ColumnDeterminant, CalcChainKind.WorksheetDeterminant, CalcChainKind.WorksheetVolatile, CalcChainKind.WorksheetCircular, CalcChainKind.WorkbookDeterminant,
				CalcChainKind.WorkbookVolatile, CalcChainKind.WorkbookCircular, CalcChainKind.EngineDeterminant, CalcChainKind.EngineVolatile, CalcChainKind.EngineCircular
			};
			// Cleared in the same way as SuppressAdjust above.
			IsLoading = false;

			// Make new list for all the function declarations themselves.
			FormatTables = new FormulaCore.FunctionInfo[383];
			// Reset to its type's default before any registration. The table on the previous line
			// has 383 slots, one more than 382, the largest code passed to RegisterKernel below.
			FormatKind = default(FormulaCore.FunctionInfo.KernelQueue);

			#region Short hand aliases for the things we need.
			// A local's name does not always match the OperandClass member it holds. valueArray
			// holds Range, refOrArray holds RepeatedReference, refIndex holds ReferenceValue,
			// range holds ArrayValue, any holds LookupValue, raw holds ArrayInput and typed holds
			// Any. Every registration below uses these locals, so check the member on the right
			// before changing a call.
			OperandClass value = OperandClass.Value;
			OperandClass reference = OperandClass.Reference;
			OperandClass array = OperandClass.Array;
			OperandClass valueArray = OperandClass.Range;
			OperandClass refOrArray = OperandClass.RepeatedReference;
			OperandClass refIndex = OperandClass.ReferenceValue;
			OperandClass range = OperandClass.ArrayValue;
			OperandClass any = OperandClass.LookupValue;
			OperandClass raw = OperandClass.ArrayInput;
			// typed (OperandClass.Any) appears in only one registration below, code 86. raw
			// appears only with MUNIT and code 83, and any only with codes 64, 130 and 131.
			OperandClass typed = OperandClass.Any;
			#endregion

			#region Argument class templates
			// Each template is an ordered array of classes, one per leading argument position.
			// twoArrays is used only by codes 316 and 317.
			OperandClass[] twoArrays = new OperandClass[] { array, array };
			OperandClass[] valueArrayFirst = new OperandClass[] { valueArray };
			// twoValueArrays is passed by T_TEST and by codes 49, 51 and 252. threeValueArrays is
			// passed by codes 50 and 52, so codes 49 to 52 alternate between two- and three-entry
			// templates.
			OperandClass[] twoValueArrays = new OperandClass[] { valueArray, valueArray };
			OperandClass[] threeValueArrays = new OperandClass[] { valueArray, valueArray, valueArray };
			// conditionFirst uses OperandClass.Condition directly, without an alias. It is used by
			// IFERROR, IFNA and codes 1 and 100.
			OperandClass[] conditionFirst = new OperandClass[] { OperandClass.Condition };
			OperandClass[] refOrArrayFirst = new OperandClass[] { refOrArray };
			OperandClass[] referenceFirst = new OperandClass[] { reference };
			// referenceThenValue is used by AVERAGEIF and code 345, both with an upper count of 3.
			OperandClass[] referenceThenValue = new OperandClass[] { reference, value };
			// valueFirst is the template for codes 11, 28, 125, 309 and 344.
			OperandClass[] valueFirst = new OperandClass[] { value };
			// threeValues serves NETWORKDAYS_INTL and WORKDAY_INTL. Its three entries sit against
			// an upper count of 4 in both calls.
			OperandClass[] threeValues = new OperandClass[] { value, value, value };
			OperandClass[] valueThenRefOrArray = new OperandClass[] { value, refOrArray };
			OperandClass[] valueThenReference = new OperandClass[] { value, reference };
			OperandClass[] valueThenTwoReferences = new OperandClass[] { value, reference, reference };
			// This template holds reference followed by OperandClass.ArrayValue, through the range
			// alias. Every call that uses it takes exactly 3: codes 40 to 45, 47, 189, 195, 196,
			// 199 and 235.
			OperandClass[] referenceThenRange = new OperandClass[] { reference, range };

			// NumberStyle starts from its type's default and must be set before the first Define
			// on it below. The same field is handed by ref to Commit at the end.
			NumberStyle = default(FormulaCore.FunctionEntry.ResultFactory);

			// A leading range followed by (criteria range, criteria) pairs.
			List<OperandClass> pairs = new List<OperandClass>(256);
			// The capacity of 256 exceeds the 255 entries added (1 leading entry plus 127 × 2), so
			// the list never grows while it is filled.
			pairs.Add(reference);
			// Each of the 127 iterations appends one (reference, value) pair. With the leading
			// reference this gives 255 entries, the largest upper count used anywhere in this
			// constructor.
			for (int i = 0; i < 127; i++)
			{
				pairs.Add(reference);
				pairs.Add(value);
			}
			// In rangeAndCriteria, index 0 and every odd index hold reference, and every even
			// index from 2 holds value; for example, index 3 is reference and index 4 is value.
			OperandClass[] rangeAndCriteria = pairs.ToArray();
			// Removing index 0 leaves 254 entries that start directly with a (reference, value)
			// pair. ToArray on the previous line has already run, so rangeAndCriteria keeps all
			// 255 entries.
			pairs.RemoveAt(0);
			OperandClass[] criteriaOnly = pairs.ToArray();
			#endregion

			#region Named functions
			// Each Define takes an ATFuncNum, two integers, two OperandClass values and a
			// template. In every call here the first integer is no larger than the second.
			// AVERAGEIF pairs a 2..3 count with a two-entry template.
			NumberStyle.Define(ATFuncNum.AVERAGEIF, 2, 3, value, reference, referenceThenValue);
			// AVERAGEIFS and SUMIFS take 3..255, using the full 255-entry rangeAndCriteria as the
			// upper bound. COUNTIFS below uses criteriaOnly instead, which gives 2..254.
			NumberStyle.Define(ATFuncNum.AVERAGEIFS, 3, rangeAndCriteria.Length, value, value, rangeAndCriteria);
			// Most statistical entries pass value for both classes together with the shared empty
			// Templates. Only the integer bounds distinguish them; for example, BETA_DIST takes
			// 4..6 and BETA_INV takes 3..5.
			NumberStyle.Define(ATFuncNum.BETA_DIST, 4, 6, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BETA_INV, 3, 5, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BINOM_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BINOM_INV, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CHISQ_DIST, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CHISQ_DIST_RT, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CHISQ_INV, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CHISQ_INV_RT, 2, 2, value, value, Templates);
			// CHISQ_TEST, COVARIANCE_P, COVARIANCE_S and F_TEST pass array rather than value as
			// the second class, each with exactly 2 and no template.
			NumberStyle.Define(ATFuncNum.CHISQ_TEST, 2, 2, value, array, Templates);
			NumberStyle.Define(ATFuncNum.CONFIDENCE_NORM, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CONFIDENCE_T, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.COUNTIFS, 2, criteriaOnly.Length, value, value, criteriaOnly);
			NumberStyle.Define(ATFuncNum.COVARIANCE_P, 2, 2, value, array, Templates);
			NumberStyle.Define(ATFuncNum.COVARIANCE_S, 2, 2, value, array, Templates);
			NumberStyle.Define(ATFuncNum.CUBEKPIMEMBER, 3, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CUBEMEMBER, 2, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CUBEMEMBERPROPERTY, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CUBERANKEDMEMBER, 3, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CUBESET, 2, 5, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CUBESETCOUNT, 1, 1, value, value, Templates);
			// CUBEVALUE is the only CUBE entry with an upper bound of 255; the others stay at 5 or
			// below.
			NumberStyle.Define(ATFuncNum.CUBEVALUE, 1, 255, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ERF_PRECISE, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ERFC_PRECISE, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.EXPON_DIST, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.F_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.F_DIST_RT, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.F_INV, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.F_INV_RT, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.F_TEST, 2, 2, value, array, Templates);
			NumberStyle.Define(ATFuncNum.FLOOR_PRECISE, 1, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.GAMMA_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.GAMMA_INV, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.GAMMALN_PRECISE, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.HYPGEOM_DIST, 5, 5, value, value, Templates);
			// IFERROR and IFNA share one shape: exactly 2, reference as the second class and the
			// one-entry conditionFirst template.
			NumberStyle.Define(ATFuncNum.IFERROR, 2, 2, value, reference, conditionFirst);
			NumberStyle.Define(ATFuncNum.LOGNORM_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.LOGNORM_INV, 3, 3, value, value, Templates);
			// MODE_MULT, MODE_SNGL, STDEV_P, STDEV_S, VAR_P, VAR_S and SKEW_P use 1..254 with
			// refOrArray. The open-ended numeric codes below use 255 instead.
			NumberStyle.Define(ATFuncNum.MODE_MULT, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.MODE_SNGL, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.NEGBINOM_DIST, 4, 4, value, value, Templates);
			// The second class here is valueArray, which holds OperandClass.Range. WORKDAY_INTL
			// further down repeats this exact shape.
			NumberStyle.Define(ATFuncNum.NETWORKDAYS_INTL, 2, 4, value, valueArray, threeValues);
			NumberStyle.Define(ATFuncNum.NORM_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.NORM_INV, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.NORM_S_DIST, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.NORM_S_INV, 1, 1, value, value, Templates);
			// The PERCENTILE, PERCENTRANK and QUARTILE entries give a one-entry refOrArrayFirst
			// template against upper counts of 2 or 3, so the template names a class for the first
			// position only.
			NumberStyle.Define(ATFuncNum.PERCENTILE_EXC, 2, 2, value, value, refOrArrayFirst);
			NumberStyle.Define(ATFuncNum.PERCENTILE_INC, 2, 2, value, value, refOrArrayFirst);
			NumberStyle.Define(ATFuncNum.PERCENTRANK_EXC, 2, 3, value, value, refOrArrayFirst);
			NumberStyle.Define(ATFuncNum.PERCENTRANK_INC, 2, 3, value, value, refOrArrayFirst);
			NumberStyle.Define(ATFuncNum.POISSON_DIST, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.QUARTILE_EXC, 2, 2, value, value, refOrArrayFirst);
			NumberStyle.Define(ATFuncNum.QUARTILE_INC, 2, 2, value, value, refOrArrayFirst);
			// RANK_AVG and RANK_EQ take 2..3 with valueThenReference, the same template as code
			// 216 below.
			NumberStyle.Define(ATFuncNum.RANK_AVG, 2, 3, value, value, valueThenReference);
			NumberStyle.Define(ATFuncNum.RANK_EQ, 2, 3, value, value, valueThenReference);
			NumberStyle.Define(ATFuncNum.STDEV_P, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.STDEV_S, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.SUMIFS, 3, rangeAndCriteria.Length, value, value, rangeAndCriteria);
			NumberStyle.Define(ATFuncNum.T_DIST, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.T_DIST_2T, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.T_DIST_RT, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.T_INV, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.T_INV_2T, 2, 2, value, value, Templates);
			// T_TEST takes exactly 4 but passes only a two-entry template of valueArray.
			NumberStyle.Define(ATFuncNum.T_TEST, 4, 4, value, value, twoValueArrays);
			NumberStyle.Define(ATFuncNum.VAR_P, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.VAR_S, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.WEIBULL_DIST, 4, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.WORKDAY_INTL, 2, 4, value, valueArray, threeValues);
			// Z_TEST gives a one-entry valueArrayFirst template against a 2..3 count.
			NumberStyle.Define(ATFuncNum.Z_TEST, 2, 3, value, value, valueArrayFirst);
			// From here the entries are mostly fixed small counts with value for both classes and
			// the empty Templates.
			NumberStyle.Define(ATFuncNum.ACOT, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ACOTH, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ARABIC, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ASC, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BAHTTEXT, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BASE, 2, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BINOM_DIST_RANGE, 3, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BITAND, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BITLSHIFT, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BITOR, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BITRSHIFT, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.BITXOR, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CEILING_MATH, 1, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.COMBINA, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.COT, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.COTH, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CSC, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.CSCH, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.DAYS, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.DBCS, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.DECIMAL, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ENCODEURL, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.EUROCONVERT, 3, 5, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FILTERXML, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FLOOR_MATH, 1, 3, value, value, Templates);
			// FORMULATEXT and ISFORMULA take exactly 1 argument with reference as the second
			// class.
			NumberStyle.Define(ATFuncNum.FORMULATEXT, 1, 1, value, reference, Templates);
			NumberStyle.Define(ATFuncNum.GAMMA, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.GAUSS, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.IFNA, 2, 2, value, reference, conditionFirst);
			NumberStyle.Define(ATFuncNum.ISFORMULA, 1, 1, value, reference, Templates);
			NumberStyle.Define(ATFuncNum.ISO_CEILING, 1, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.ISOWEEKNUM, 1, 1, value, value, Templates);
			// MUNIT is the only Define whose first class is array, and its second class is raw
			// (ArrayInput); code 83 below has the same shape.
			NumberStyle.Define(ATFuncNum.MUNIT, 1, 1, array, raw, Templates);
			NumberStyle.Define(ATFuncNum.NUMBERVALUE, 1, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.PDURATION, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.PERMUTATIONA, 2, 2, value, value, Templates);
			NumberStyle.Define(ATFuncNum.PHI, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.RRI, 3, 3, value, value, Templates);
			NumberStyle.Define(ATFuncNum.SEC, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.SECH, 1, 1, value, value, Templates);
			// SHEET and SHEETS are the only Define calls with a lower bound of 0.
			NumberStyle.Define(ATFuncNum.SHEET, 0, 1, value, reference, Templates);
			NumberStyle.Define(ATFuncNum.SHEETS, 0, 1, value, reference, Templates);
			NumberStyle.Define(ATFuncNum.SKEW_P, 1, 254, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.UNICHAR, 1, 1, value, value, Templates);
			NumberStyle.Define(ATFuncNum.UNICODE, 1, 1, value, value, Templates);
			// RTD and CONCAT take up to 255 arguments with refOrArray, RTD requiring at least 3.
			NumberStyle.Define(ATFuncNum.RTD, 3, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.CONCAT, 1, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.FORECAST_ETS, 3, 6, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FORECAST_ETS_CONFINT, 3, 7, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FORECAST_ETS_SEASONALITY, 2, 4, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FORECAST_ETS_STAT, 3, 6, value, value, Templates);
			NumberStyle.Define(ATFuncNum.FORECAST_LINEAR, 3, 3, value, value, Templates);
			// IFS, MAXIFS, MINIFS, SWITCH and TEXTJOIN use refOrArray with the empty Templates
			// rather than the criteria templates built above.
			NumberStyle.Define(ATFuncNum.IFS, 2, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.MAXIFS, 3, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.MINIFS, 3, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.SWITCH, 3, 255, value, refOrArray, Templates);
			NumberStyle.Define(ATFuncNum.TEXTJOIN, 3, 255, value, refOrArray, Templates);
			#endregion

			#region Function codes
			// RegisterKernel takes a plain numeric code in place of an ATFuncNum, followed by the
			// same five kinds of arguments as Define. Code 255 is registered first, ahead of 0,
			// and takes 0..255 arguments.
			RegisterKernel(255, 0, 255, value, refOrArray, Templates);
			RegisterKernel(0, 1, 255, value, refOrArray, Templates);
			// Code 1 takes 2..3 arguments with conditionFirst, the same template IFERROR uses.
			RegisterKernel(1, 2, 3, value, reference, conditionFirst);
			RegisterKernel(2, 1, 1, value, value, Templates);
			RegisterKernel(3, 1, 1, value, value, Templates);
			RegisterKernel(4, 1, 255, value, refOrArray, Templates);
			RegisterKernel(5, 1, 255, value, refOrArray, Templates);
			RegisterKernel(6, 1, 255, value, refOrArray, Templates);
			RegisterKernel(7, 1, 255, value, refOrArray, Templates);
			// Codes 8 and 9 accept 0..1 arguments with reference as the second class, matching
			// SHEET and SHEETS.
			RegisterKernel(8, 0, 1, value, reference, Templates);
			RegisterKernel(9, 0, 1, value, reference, Templates);
			// Codes 10, 19, 34, 35, 63, 74 and 221 take exactly 0 arguments.
			RegisterKernel(10, 0, 0, value, value, Templates);
			RegisterKernel(11, 2, 255, value, refOrArray, valueFirst);
			RegisterKernel(12, 1, 255, value, refOrArray, Templates);
			RegisterKernel(13, 1, 2, value, value, Templates);
			// Code 204 sits between 13 and 14. Call order here does not follow numeric order, so
			// look codes up by value rather than by position.
			RegisterKernel(204, 1, 2, value, value, Templates);
			RegisterKernel(14, 1, 3, value, value, Templates);
			RegisterKernel(15, 1, 1, value, value, Templates);
			RegisterKernel(16, 1, 1, value, value, Templates);
			RegisterKernel(17, 1, 1, value, value, Templates);
			RegisterKernel(18, 1, 1, value, value, Templates);
			RegisterKernel(19, 0, 0, value, value, Templates);
			RegisterKernel(20, 1, 1, value, value, Templates);
			RegisterKernel(21, 1, 1, value, value, Templates);
			RegisterKernel(22, 1, 1, value, value, Templates);
			RegisterKernel(23, 1, 1, value, value, Templates);
			RegisterKernel(24, 1, 1, value, value, Templates);
			RegisterKernel(25, 1, 1, value, value, Templates);
			RegisterKernel(26, 1, 1, value, value, Templates);
			RegisterKernel(27, 2, 2, value, value, Templates);
			RegisterKernel(28, 2, 3, value, valueArray, valueFirst);
			// Code 29 is one of three registrations, with 78 and 148, whose first class is
			// reference and whose second is refIndex (ReferenceValue).
			RegisterKernel(29, 1, 4, reference, refIndex, valueArrayFirst);
			RegisterKernel(30, 2, 2, value, value, Templates);
			RegisterKernel(31, 3, 3, value, value, Templates);
			RegisterKernel(32, 1, 1, value, value, Templates);
			RegisterKernel(33, 1, 1, value, value, Templates);
			RegisterKernel(34, 0, 0, value, value, Templates);
			RegisterKernel(35, 0, 0, value, value, Templates);
			RegisterKernel(36, 1, 255, value, refOrArray, Templates);
			RegisterKernel(37, 1, 255, value, refOrArray, Templates);
			RegisterKernel(38, 1, 1, value, value, Templates);
			RegisterKernel(39, 2, 2, value, value, Templates);
			// Codes 40 to 45 and 47 share one shape: exactly 3 arguments, reference second and
			// referenceThenRange.
			RegisterKernel(40, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(41, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(42, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(43, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(44, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(45, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(46, 1, 255, value, refOrArray, Templates);
			RegisterKernel(47, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(48, 2, 2, value, value, Templates);
			// Codes 49 to 52 return-class array with range (ArrayValue) and 1..4 arguments,
			// differing only in template length.
			RegisterKernel(49, 1, 4, array, range, twoValueArrays);
			RegisterKernel(50, 1, 4, array, range, threeValueArrays);
			RegisterKernel(51, 1, 4, array, range, twoValueArrays);
			RegisterKernel(52, 1, 4, array, range, threeValueArrays);
			// The codes jump from 52 to 56. Codes skipped here and elsewhere get no RegisterKernel
			// call in this constructor.
			RegisterKernel(56, 3, 5, value, value, Templates);
			RegisterKernel(57, 3, 5, value, value, Templates);
			RegisterKernel(58, 3, 5, value, value, Templates);
			RegisterKernel(59, 3, 5, value, value, Templates);
			RegisterKernel(60, 3, 6, value, value, Templates);
			// Codes 61 and 62 give a one-entry valueArrayFirst template.
			RegisterKernel(61, 3, 3, value, value, valueArrayFirst);
			RegisterKernel(62, 1, 2, value, value, valueArrayFirst);
			RegisterKernel(63, 0, 0, value, value, Templates);
			// Code 64 uses any (LookupValue) as the second class with valueThenRefOrArray for 2..3
			// arguments.
			RegisterKernel(64, 2, 3, value, any, valueThenRefOrArray);
			RegisterKernel(65, 3, 3, value, value, Templates);
			RegisterKernel(66, 3, 3, value, value, Templates);
			RegisterKernel(67, 1, 1, value, value, Templates);
			RegisterKernel(68, 1, 1, value, value, Templates);
			RegisterKernel(69, 1, 1, value, value, Templates);
			RegisterKernel(70, 1, 2, value, value, Templates);
			RegisterKernel(71, 1, 1, value, value, Templates);
			RegisterKernel(72, 1, 1, value, value, Templates);
			RegisterKernel(73, 1, 1, value, value, Templates);
			RegisterKernel(74, 0, 0, value, value, Templates);
			RegisterKernel(75, 1, 1, value, reference, Templates);
			RegisterKernel(76, 1, 1, value, valueArray, Templates);
			RegisterKernel(77, 1, 1, value, valueArray, Templates);
			// Code 78 takes 3..5 arguments with reference, refIndex and referenceFirst.
			RegisterKernel(78, 3, 5, reference, refIndex, referenceFirst);
			RegisterKernel(82, 2, 3, value, value, Templates);
			RegisterKernel(83, 1, 1, array, raw, Templates);
			RegisterKernel(86, 1, 1, value, typed, Templates);
			RegisterKernel(97, 2, 2, value, value, Templates);
			RegisterKernel(98, 1, 1, value, value, Templates);
			RegisterKernel(99, 1, 1, value, value, Templates);
			// Code 100 accepts up to 255 arguments but passes only the one-entry conditionFirst
			// template.
			RegisterKernel(100, 2, 255, value, reference, conditionFirst);
			// Codes 101 and 102 take 3..4 arguments with a three-entry template: value followed by
			// two references.
			RegisterKernel(101, 3, 4, value, value, valueThenTwoReferences);
			RegisterKernel(102, 3, 4, value, value, valueThenTwoReferences);
			RegisterKernel(105, 1, 1, value, refOrArray, Templates);
			RegisterKernel(109, 1, 2, value, value, Templates);
			RegisterKernel(111, 1, 1, value, value, Templates);
			RegisterKernel(112, 1, 1, value, value, Templates);
			RegisterKernel(113, 1, 1, value, value, Templates);
			RegisterKernel(114, 1, 1, value, value, Templates);
			RegisterKernel(115, 1, 2, value, value, Templates);
			RegisterKernel(116, 1, 2, value, value, Templates);
			RegisterKernel(117, 2, 2, value, value, Templates);
			RegisterKernel(118, 1, 1, value, value, Templates);
			RegisterKernel(119, 4, 4, value, value, Templates);
			RegisterKernel(120, 3, 4, value, value, Templates);
			RegisterKernel(121, 1, 1, value, value, Templates);
			RegisterKernel(124, 2, 3, value, value, Templates);
			RegisterKernel(125, 1, 2, value, reference, valueFirst);
			RegisterKernel(126, 1, 1, value, value, Templates);
			RegisterKernel(127, 1, 1, value, value, Templates);
			RegisterKernel(128, 1, 1, value, value, Templates);
			RegisterKernel(129, 1, 1, value, value, Templates);
			// Codes 130 and 131 take a single argument with any (LookupValue) as the second class.
			RegisterKernel(130, 1, 1, value, any, Templates);
			RegisterKernel(131, 1, 1, value, any, Templates);
			RegisterKernel(140, 1, 1, value, value, Templates);
			RegisterKernel(141, 1, 1, value, value, Templates);
			RegisterKernel(142, 3, 3, value, value, Templates);
			RegisterKernel(143, 4, 4, value, value, Templates);
			RegisterKernel(144, 4, 5, value, value, Templates);
			RegisterKernel(148, 1, 2, reference, refIndex, Templates);
			RegisterKernel(150, 1, 255, value, refOrArray, Templates);
			RegisterKernel(162, 1, 1, value, value, Templates);
			// Code 163 passes array as the second class; codes 164 and 165 pass array as both
			// classes, taking 1 and 2 arguments.
			RegisterKernel(163, 1, 1, value, array, Templates);
			RegisterKernel(164, 1, 1, array, array, Templates);
			RegisterKernel(165, 2, 2, array, array, Templates);
			RegisterKernel(167, 4, 6, value, value, Templates);
			RegisterKernel(168, 4, 6, value, value, Templates);
			RegisterKernel(169, 1, 255, value, refOrArray, Templates);
			RegisterKernel(183, 1, 255, value, refOrArray, Templates);
			RegisterKernel(184, 1, 1, value, value, Templates);
			RegisterKernel(189, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(190, 1, 1, value, value, Templates);
			RegisterKernel(193, 1, 255, value, refOrArray, Templates);
			RegisterKernel(194, 1, 255, value, refOrArray, Templates);
			RegisterKernel(195, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(196, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(197, 1, 2, value, value, Templates);
			RegisterKernel(198, 1, 1, value, value, Templates);
			RegisterKernel(199, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(205, 2, 3, value, value, Templates);
			RegisterKernel(206, 2, 3, value, value, Templates);
			RegisterKernel(207, 4, 4, value, value, Templates);
			RegisterKernel(208, 1, 2, value, value, Templates);
			RegisterKernel(209, 1, 2, value, value, Templates);
			RegisterKernel(210, 3, 3, value, value, Templates);
			RegisterKernel(211, 1, 1, value, value, Templates);
			RegisterKernel(212, 2, 2, value, value, Templates);
			RegisterKernel(213, 2, 2, value, value, Templates);
			RegisterKernel(214, 1, 1, value, value, Templates);
			RegisterKernel(215, 1, 1, value, value, Templates);
			// Code 216 has the same shape as RANK_AVG and RANK_EQ: 2..3 arguments with
			// valueThenReference.
			RegisterKernel(216, 2, 3, value, value, valueThenReference);
			RegisterKernel(219, 2, 5, value, value, Templates);
			RegisterKernel(220, 2, 3, value, value, Templates);
			RegisterKernel(221, 0, 0, value, value, Templates);
			RegisterKernel(222, 5, 7, value, value, Templates);
			RegisterKernel(227, 1, 255, value, refOrArray, Templates);
			// Codes 228 and 330 combine array as the second class with 1..255 arguments.
			RegisterKernel(228, 1, 255, value, array, Templates);
			RegisterKernel(229, 1, 1, value, value, Templates);
			RegisterKernel(230, 1, 1, value, value, Templates);
			RegisterKernel(231, 1, 1, value, value, Templates);
			RegisterKernel(232, 1, 1, value, value, Templates);
			RegisterKernel(233, 1, 1, value, value, Templates);
			RegisterKernel(234, 1, 1, value, value, Templates);
			RegisterKernel(235, 3, 3, value, reference, referenceThenRange);
			RegisterKernel(244, 1, 1, value, value, Templates);
			RegisterKernel(247, 4, 5, value, value, Templates);
			// Code 252 has array first, reference second and twoValueArrays, taking exactly 2.
			RegisterKernel(252, 2, 2, array, reference, twoValueArrays);
			RegisterKernel(261, 1, 1, value, value, Templates);
			RegisterKernel(267, 2, 3, value, value, Templates);
			RegisterKernel(269, 1, 255, value, refOrArray, Templates);
			RegisterKernel(270, 3, 5, value, value, Templates);
			RegisterKernel(271, 1, 1, value, value, Templates);
			RegisterKernel(272, 3, 5, value, value, Templates);
			RegisterKernel(273, 4, 4, value, value, Templates);
			RegisterKernel(274, 2, 2, value, value, Templates);
			RegisterKernel(275, 2, 2, value, value, Templates);
			RegisterKernel(276, 2, 2, value, value, Templates);
			RegisterKernel(277, 3, 3, value, value, Templates);
			RegisterKernel(278, 3, 3, value, value, Templates);
			RegisterKernel(279, 1, 1, value, value, Templates);
			RegisterKernel(280, 3, 3, value, value, Templates);
			RegisterKernel(281, 3, 3, value, value, Templates);
			RegisterKernel(282, 3, 3, value, value, Templates);
			RegisterKernel(283, 1, 1, value, value, Templates);
			RegisterKernel(284, 1, 1, value, value, Templates);
			RegisterKernel(285, 2, 2, value, value, Templates);
			RegisterKernel(286, 4, 4, value, value, Templates);
			RegisterKernel(287, 3, 3, value, value, Templates);
			RegisterKernel(288, 2, 2, value, value, Templates);
			RegisterKernel(289, 4, 4, value, value, Templates);
			RegisterKernel(290, 3, 3, value, value, Templates);
			RegisterKernel(291, 3, 3, value, value, Templates);
			RegisterKernel(292, 3, 3, value, value, Templates);
			RegisterKernel(293, 4, 4, value, value, Templates);
			RegisterKernel(294, 1, 1, value, value, Templates);
			RegisterKernel(295, 3, 3, value, value, Templates);
			RegisterKernel(296, 1, 1, value, value, Templates);
			RegisterKernel(297, 3, 3, value, value, Templates);
			RegisterKernel(298, 1, 1, value, value, Templates);
			RegisterKernel(299, 2, 2, value, value, Templates);
			RegisterKernel(300, 3, 3, value, value, Templates);
			RegisterKernel(301, 3, 3, value, value, Templates);
			RegisterKernel(302, 4, 4, value, value, Templates);
			// Codes 303 to 315 pass array as the second class with exactly 2 arguments. The
			// exception is 309, which takes 3 with valueFirst.
			RegisterKernel(303, 2, 2, value, array, Templates);
			RegisterKernel(304, 2, 2, value, array, Templates);
			RegisterKernel(305, 2, 2, value, array, Templates);
			RegisterKernel(306, 2, 2, value, array, Templates);
			RegisterKernel(307, 2, 2, value, array, Templates);
			RegisterKernel(308, 2, 2, value, array, Templates);
			RegisterKernel(309, 3, 3, value, array, valueFirst);
			RegisterKernel(310, 2, 2, value, array, Templates);
			RegisterKernel(311, 2, 2, value, array, Templates);
			RegisterKernel(312, 2, 2, value, array, Templates);
			RegisterKernel(313, 2, 2, value, array, Templates);
			RegisterKernel(314, 2, 2, value, array, Templates);
			RegisterKernel(315, 2, 2, value, array, Templates);
			// Codes 316 and 317 share twoArrays; 317 accepts 3..4 and 316 exactly 4.
			RegisterKernel(316, 4, 4, value, value, twoArrays);
			RegisterKernel(317, 3, 4, value, value, twoArrays);
			RegisterKernel(318, 1, 255, value, refOrArray, Templates);
			RegisterKernel(319, 1, 255, value, refOrArray, Templates);
			RegisterKernel(320, 1, 255, value, refOrArray, Templates);
			RegisterKernel(321, 1, 255, value, refOrArray, Templates);
			RegisterKernel(322, 1, 255, value, refOrArray, Templates);
			RegisterKernel(323, 1, 255, value, refOrArray, Templates);
			// Codes 324 to 331 use refOrArrayFirst, except 330, which uses array with 1..255.
			RegisterKernel(324, 2, 3, value, value, refOrArrayFirst);
			RegisterKernel(325, 2, 2, value, value, refOrArrayFirst);
			RegisterKernel(326, 2, 2, value, value, refOrArrayFirst);
			RegisterKernel(327, 2, 2, value, value, refOrArrayFirst);
			RegisterKernel(328, 2, 2, value, value, refOrArrayFirst);
			RegisterKernel(329, 2, 3, value, value, refOrArrayFirst);
			RegisterKernel(330, 1, 255, value, array, Templates);
			RegisterKernel(331, 2, 2, value, value, refOrArrayFirst);
			RegisterKernel(332, 2, 2, value, value, Templates);
			// Codes 336 and 358 keep value as the second class while allowing up to 255 arguments.
			RegisterKernel(336, 1, 255, value, value, Templates);
			RegisterKernel(337, 2, 2, value, value, Templates);
			RegisterKernel(342, 1, 1, value, value, Templates);
			RegisterKernel(343, 1, 1, value, value, Templates);
			// Code 344 takes 2..255 with valueFirst. Code 345 matches AVERAGEIF's classes and
			// template, and code 346 gives a referenceFirst template with value second.
			RegisterKernel(344, 2, 255, value, reference, valueFirst);
			RegisterKernel(345, 2, 3, value, reference, referenceThenValue);
			RegisterKernel(346, 2, 2, value, value, referenceFirst);
			RegisterKernel(347, 1, 1, value, reference, Templates);
			RegisterKernel(350, 4, 4, value, value, Templates);
			RegisterKernel(351, 3, 3, value, value, Templates);
			RegisterKernel(352, 1, 1, value, value, Templates);
			RegisterKernel(353, 2, 2, value, value, Templates);
			RegisterKernel(354, 1, 2, value, value, Templates);
			RegisterKernel(358, 2, 255, value, value, Templates);
			RegisterKernel(359, 1, 2, value, value, Templates);
			RegisterKernel(360, 1, 1, value, reference, Templates);
			RegisterKernel(361, 1, 255, value, refOrArray, Templates);
			RegisterKernel(362, 1, 255, value, refOrArray, Templates);
			RegisterKernel(363, 1, 255, value, refOrArray, Templates);
			RegisterKernel(364, 1, 255, value, refOrArray, Templates);
			RegisterKernel(365, 1, 255, value, refOrArray, Templates);
			RegisterKernel(366, 1, 255, value, refOrArray, Templates);
			RegisterKernel(367, 1, 255, value, refOrArray, Templates);
			// Code 379 needs at least 3 of up to 255 arguments, matching SWITCH and TEXTJOIN
			// above.
			RegisterKernel(379, 3, 255, value, refOrArray, Templates);
			// Codes 380 to 382 pass reference for both classes with exactly 2 arguments. Code 382
			// is the largest code registered here, one less than the 383 slots of FormatTables.
			RegisterKernel(380, 2, 2, reference, reference, Templates);
			RegisterKernel(381, 2, 2, reference, reference, Templates);
			RegisterKernel(382, 2, 2, reference, reference, Templates);
			#endregion

			#region Build Tables
			// Runs last, after every Define and RegisterKernel call above. NumberStyle is passed
			// by ref, so Commit can both read and replace the field.
			CalcEngine.Commit(ref NumberStyle);
			#endregion
		}
	}
