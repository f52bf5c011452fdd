using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryFunctionFamiliesTests
{
	// One formula per function family: math, text, logical, lookup, date, statistical, financial,
	// information, engineering.
	[Fact]
	public void OneFunctionOfEachFamilyEvaluates()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["D1"].Value = 1;
		cells["D2"].Value = 2;
		cells["D3"].Value = 3;
		cells["E1"].Value = "a";
		cells["E2"].Value = "b";
		cells["E3"].Value = "c";
		cells["A1"].Formula = "=ROUND(2.345,2)+MOD(10,3)";
		cells["A2"].Formula = "=CONCATENATE(LEFT(\"hello\",2),LEN(\"abc\"),UPPER(\"xy\"))";
		cells["A3"].Formula = "=IF(AND(1<2,3>2),\"yes\",\"no\")";
		cells["A4"].Formula = "=VLOOKUP(2,D1:E3,2,FALSE)&INDEX(E1:E3,MATCH(3,D1:D3,0))";
		cells["A5"].Formula = "=DATE(2024,2,29)";
		cells["A6"].Formula = "=YEAR(A5)";
		cells["A7"].Formula = "=AVERAGE(2,4,9)";
		cells["A8"].Formula = "=STDEV(1,3)";
		cells["A9"].Formula = "=PMT(0.1,2,100)";
		cells["A10"].Formula = "=AND(ISNUMBER(D1),ISBLANK(Z99),NOT(ISBLANK(D1)))";
		cells["A11"].Formula = "=DEC2BIN(5)&HEX2DEC(\"1F\")";
		Assert.Equal(3.35, (double)cells["A1"].Value, 12);
		Assert.Equal("he3XY", cells["A2"].Value);
		Assert.Equal("yes", cells["A3"].Value);
		Assert.Equal("bc", cells["A4"].Value);
		Assert.Equal(45351.0, cells["A5"].Value);
		Assert.Equal(2024.0, cells["A6"].Value);
		Assert.Equal(5.0, cells["A7"].Value);
		Assert.Equal(Math.Sqrt(2), (double)cells["A8"].Value, 12);
		Assert.Equal(-100 * 1.21 * 0.1 / 0.21, (double)cells["A9"].Value, 9);
		Assert.Equal(true, cells["A10"].Value);
		Assert.Equal("10131", cells["A11"].Value);
	}

	// PERCENTRANK ends a statistics scope it never began.
	[Fact]
	public void PercentRankGivesTheRankOfAValueAmongTheNumbers()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		for (int i = 1; i <= 5; i++)
		{
			cells[i - 1, 0].Value = i;
		}
		cells["B1"].Formula = "=PERCENTRANK(A1:A5,2.5)";
		Assert.Equal(0.375, cells["B1"].Value);
	}

	// PERCENTRANK's search reads the numbers in ascending order, whatever order the cells hold.
	[Fact]
	public void PercentRankOverUnsortedNumbers()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		int[] numbers = { 5, 1, 4, 2, 3 };
		for (int i = 0; i < numbers.Length; i++)
		{
			cells[i, 0].Value = numbers[i];
		}
		cells["B1"].Formula = "=PERCENTRANK(A1:A5,3.5)";
		Assert.Equal(0.625, cells["B1"].Value);
	}

	// RANK collects its numbers and sorts them before its search.
	[Fact]
	public void RankGivesThePlaceOfANumberInUnsortedNumbers()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		int[] numbers = { 5, 1, 4, 2, 3 };
		for (int i = 0; i < numbers.Length; i++)
		{
			cells[i, 0].Value = numbers[i];
		}
		cells["B1"].Formula = "=RANK(4,A1:A5)";
		cells["B2"].Formula = "=RANK(4,A1:A5,1)";
		Assert.Equal(2.0, cells["B1"].Value);
		Assert.Equal(4.0, cells["B2"].Value);
	}

	// A logical in a cell is left out of SUM, COUNT and AVERAGE, and counted by AND, COUNTA and
	// AVERAGEA; a logical given as the argument itself counts as 1.
	[Fact]
	public void ALogicalOfACellCountsOnlyWhereTheFunctionCountsLogicals()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = true;
		cells["A2"].Value = 3;
		cells["B1"].Formula = "=SUM(A1:A2)";
		cells["B2"].Formula = "=COUNT(A1:A2)+COUNTA(A1:A2)";
		cells["B3"].Formula = "=AVERAGE(A1:A2)+AVERAGEA(A1:A2)";
		cells["B4"].Formula = "=AND(A1)";
		cells["B5"].Formula = "=SUM(TRUE,A1,A2)";
		Assert.Equal(3.0, cells["B1"].Value);
		Assert.Equal(3.0, cells["B2"].Value);
		Assert.Equal(5.0, cells["B3"].Value);
		Assert.Equal(true, cells["B4"].Value);
		Assert.Equal(4.0, cells["B5"].Value);
	}

	// The parser makes one node of two minus signs; its text keeps both.
	[Fact]
	public void ADoubleMinusReadsBackAsSet()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "3";
		cells["B1"].Formula = "=1*--A1";
		Assert.Equal(3.0, cells["B1"].Value);
		Assert.Equal("=1*--A1", cells["B1"].Formula);
	}

	// Spaces typed before an operator read back before its symbol.
	[Fact]
	public void SpacesAroundAnOperatorReadBackWhereTheyWereTyped()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Formula = "=A1 + 1";
		Assert.Equal("=A1 + 1", cells["B1"].Formula);
		Assert.Equal(1.0, cells["B1"].Value);
	}

	// CHOOSE with an index past its values gives #VALUE!, and the error stays in its own cell.
	[Fact]
	public void ChooseOutOfRangeGivesValueErrorToItsCellOnly()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 4;
		cells["B1"].Formula = "=CHOOSE(A1,1,2)";
		cells["B2"].Formula = "=A1+1";
		cells["B3"].Formula = "=ISERROR(CHOOSE(A1,1,2))";
		cells["A1"].Value = 5;
		Assert.Equal(ValueError.Value, cells["B1"].Value);
		Assert.Equal(6.0, cells["B2"].Value);
		Assert.Equal(true, cells["B3"].Value);
	}

	// An exact MATCH or VLOOKUP of a text in a column takes * and ? as wildcards.
	[Fact]
	public void AnExactLookupOfTextInAColumnTakesWildcards()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "apple";
		cells["A2"].Value = "cherry";
		cells["B1"].Value = 1;
		cells["B2"].Value = 2;
		cells["C1"].Formula = "=MATCH(\"ch*\",A1:A2,0)";
		cells["C2"].Formula = "=VLOOKUP(\"?pple\",A1:B2,2,FALSE)";
		Assert.Equal(2.0, cells["C1"].Value);
		Assert.Equal(1.0, cells["C2"].Value);
	}

	// A formula whose value is empty (an empty cell, an omitted argument) gives 0.
	[Fact]
	public void AFormulaOfAnEmptyCellGivesZero()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Formula = "=A1";
		cells["B2"].Formula = "=IF(TRUE,,1)";
		Assert.Equal(0.0, cells["B1"].Value);
		Assert.Equal(0.0, cells["B2"].Value);
	}

	// The reference operators (intersection, union, range) read back as set.
	[Fact]
	public void ReferenceOperatorsReadBackAsSet()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		for (int i = 1; i <= 5; i++)
		{
			cells[i - 1, 0].Value = i;
		}
		cells["C1"].Formula = "=SUM(A1:A5 A3:B3,(A1,A2),A1:A2:A4)";
		Assert.Equal(16.0, cells["C1"].Value);
		Assert.Equal("=SUM(A1:A5 A3:B3,(A1,A2),A1:A2:A4)", cells["C1"].Formula);
	}

	// An array constant reads back as set.
	[Fact]
	public void AnArrayConstantReadsBackAsSet()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=INDEX({1,\"a\";TRUE,#N/A},1,2)";
		Assert.Equal("a", cells["A1"].Value);
		Assert.Equal("=INDEX({1,\"a\";TRUE,#N/A},1,2)", cells["A1"].Formula);
	}

	// COUNTA counts the text and the errors of a range; AVERAGEA counts a text of a range as 0.
	[Fact]
	public void CountAAndAverageACountTheTextOfARange()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "a";
		cells["A2"].Formula = "=1/0";
		cells["A3"].Value = 4;
		cells["B1"].Formula = "=COUNTA(A1:A3)";
		cells["B2"].Formula = "=AVERAGEA(A1,A3:A4,A1:A1)";
		Assert.Equal(3.0, cells["B1"].Value);
		Assert.Equal(4.0 / 3.0, (double)cells["B2"].Value, 12);
	}

	// COUNTBLANK counts the blank cells of a range that holds an error.
	[Fact]
	public void CountBlankOverARangeWithAnError()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=1/0";
		cells["A3"].Value = 2;
		cells["B1"].Formula = "=COUNTBLANK(A1:A4)";
		Assert.Equal(2.0, cells["B1"].Value);
	}

	// An IS function over a range in an array context gives one answer for each cell.
	[Fact]
	public void AnIsFunctionIsSpreadOverARangeInAnArrayContext()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["A2"].Value = "x";
		cells["A3"].Value = 3;
		cells["B1"].Formula = "=SUMPRODUCT(--ISNUMBER(A1:A4))";
		cells["C1:C2"].FormulaArray = "=ISTEXT(A1:A2)";
		Assert.Equal(2.0, cells["B1"].Value);
		Assert.Equal(false, cells["C1"].Value);
		Assert.Equal(true, cells["C2"].Value);
	}

	// A text function of one text (LEN, UPPER, ...) over a range in an array context gives one answer for each cell.
	[Fact]
	public void ATextFunctionIsSpreadOverARangeInAnArrayContext()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = "ab";
		cells["A2"].Value = "cde";
		cells["B1"].Formula = "=SUMPRODUCT(LEN(A1:A2))";
		cells["C1:C2"].FormulaArray = "=UPPER(A1:A2)";
		Assert.Equal(5.0, cells["B1"].Value);
		Assert.Equal("CDE", cells["C2"].Value);
	}

	// COUNTIF counts the error cells its criterion names, given as text or as the error itself.
	[Fact]
	public void CountIfCountsTheErrorItsCriterionNames()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Formula = "=1/0";
		cells["B2"].Value = 2;
		cells["C1"].Formula = "=COUNTIF(B1:B3,\"#DIV/0!\")";
		cells["C2"].Formula = "=COUNTIF(B1:B3,#DIV/0!)";
		cells["C3"].Formula = "=COUNTIFS(B1:B3,#DIV/0!)";
		Assert.Equal(1.0, cells["C1"].Value);
		Assert.Equal(1.0, cells["C2"].Value);
		Assert.Equal(1.0, cells["C3"].Value);
	}

	// SUBTOTAL's 1xx forms follow a row being hidden or shown, over an area or each area of a union.
	[Fact]
	public void SubtotalFollowsARowBeingHidden()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		for (int i = 1; i <= 5; i++)
		{
			cells[i - 1, 0].Value = i;
		}
		cells["B1"].Formula = "=SUBTOTAL(109,A1:A5)";
		cells["B2"].Formula = "=SUBTOTAL(109,(A1:A2,A5))";
		Assert.Equal(15.0, cells["B1"].Value);
		Assert.Equal(8.0, cells["B2"].Value);
		cells["A2"].EntireRow.Hidden = true;
		Assert.Equal(13.0, cells["B1"].Value);
		Assert.Equal(6.0, cells["B2"].Value);
		cells["A2"].EntireRow.Hidden = false;
		Assert.Equal(15.0, cells["B1"].Value);
	}

	// ISREF of a reference of several areas (a union) is TRUE, in a cell and spread in SUMPRODUCT.
	[Fact]
	public void IsrefOfAUnionIsTrue()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=ISREF((B1:B2,B3))";
		cells["A2"].Formula = "=SUMPRODUCT(--ISREF((B1:B2,B3)))";
		Assert.Equal(true, cells["A1"].Value);
		Assert.Equal(1.0, cells["A2"].Value);
	}

	// LARGE, SMALL, PERCENTILE, QUARTILE, TRIMMEAN and MIRR take the numbers of each area of a union or a name of several areas (1, 2 and 4).
	[Fact]
	public void SampleFunctionsTakeEachAreaOfAUnion()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		for (int i = 0; i < 4; i++)
		{
			cells[i, 1].Value = i + 1;
		}
		sheet.Names.Add("Multi", "=Sheet1!$B$1:$B$2,Sheet1!$B$4");
		string[] formulas = { "=LARGE((B1:B2,B4),2)", "=SMALL(Multi,3)", "=PERCENTILE((B1:B2,B4),0.3)", "=QUARTILE(Multi,1)", "=TRIMMEAN(Multi,0.2)*3", "=SUMPRODUCT(LARGE((B1:B2,B4),{1,2}))" };
		double[] expected = { 2, 4, 1.6, 1.5, 7, 6 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 3].Formula = formulas[i];
			Assert.Equal(expected[i], (double)cells[i, 3].Value, 12);
		}
		cells["E1"].Formula = "=MIRR((B1:B2,B4),0.1,0.1)";
		Assert.Equal(ValueError.Div0, cells["E1"].Value);
	}

	// A blank cell given for an optional argument counts as 0 or FALSE in an array formula as in a cell; a left-out argument takes
	// the default: FIXED's decimals, ADDRESS's abs_num and a1, VLOOKUP's range_lookup and BETADIST's upper bound.
	[Fact]
	public void ABlankCellIsNoLeftOutArgumentInAnArrayFormula()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Value = 1;
		cells["B2"].Value = 2;
		cells["C1"].Value = 10;
		cells["C2"].Value = 20;
		string[] formulas = { "=FIXED(1234.567,A1)", "=FIXED(1234.567,)", "=ADDRESS(2,3,1,A1)", "=ADDRESS(2,3,A1)", "=VLOOKUP(1.5,B1:C2,2,A1)", "=BETADIST(0.5,2,1,0,A1)" };
		object[] expected = { "1,235", "1,234.57", "R2C3", ValueError.Value, ValueError.NA, ValueError.Num };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 4].Formula = formulas[i];
			cells[i, 5].FormulaArray = formulas[i];
			Assert.Equal(expected[i], cells[i, 4].Value);
			Assert.Equal(expected[i], cells[i, 5].Value);
		}
	}

	// LINEST and TREND over one point give the solver's answer instead of throwing.
	[Fact]
	public void LinestAndTrendOverOnePoint()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Value = 5;
		cells["A1"].Formula = "=LINEST(B1)";
		cells["A2"].Formula = "=TREND(B1)";
		Assert.Equal(2.5, (double)cells["A1"].Value, 12);
		Assert.Equal(5.0, (double)cells["A2"].Value, 12);
	}

	// A reference in parentheses or after a space, under an operator in an array context, gives its items.
	[Fact]
	public void AReferenceInParenthesesOrAfterASpaceIsSpreadInAnArrayContext()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 2;
		cells["A2"].Value = 3;
		cells["B1"].Formula = "=SUMPRODUCT((A1:A2)*(A1:A2))";
		cells["B2"].Formula = "=SUMPRODUCT(1* A1:A2)";
		Assert.Equal(13.0, cells["B1"].Value);
		Assert.Equal(5.0, cells["B2"].Value);
	}

	// CHOOSE saved as .xls tokens (its jump table) opens with its text and value.
	[Fact]
	public void ChooseSavedAsXlsOpensWithItsFormula()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Formula = "=CHOOSE(2,5,6,7)";
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IRange read = Factory.GetWorkbook(path).Worksheets[0].Cells;
			Assert.Equal("=CHOOSE(2,5,6,7)", read["A1"].Formula);
			Assert.Equal(6.0, read["A1"].Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	// An array formula over several cells evaluates its formula in its array form (RANK of each number).
	[Fact]
	public void AnArrayFormulaOverSeveralCellsTakesItsFunctionsArrayForm()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["A2"].Value = 2;
		cells["A3"].Value = 3;
		cells["B1:B3"].FormulaArray = "=RANK(A1:A3,A1:A3)";
		Assert.Equal(3.0, cells["B1"].Value);
		Assert.Equal(1.0, cells["B3"].Value);
	}

	// INT over an array in an array context gives one whole number for each item.
	[Fact]
	public void IntIsSpreadOverAnArrayInAnArrayContext()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["A2"].Value = 2;
		cells["A3"].Value = 3;
		cells["B1"].Formula = "=SUMPRODUCT(INT(A1:A3/2))";
		cells["C1:C3"].FormulaArray = "=INT(A1:A3/2)";
		Assert.Equal(2.0, cells["B1"].Value);
		Assert.Equal(1.0, cells["C3"].Value);
	}

	// A function that takes a range whole and one value is spread over an array of that value, the range staying whole.
	[Fact]
	public void ARangeFunctionIsSpreadOverAnArrayOfItsOneValue()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		string[] names = { "apple", "banana", "cherry" };
		for (int i = 0; i < 3; i++)
		{
			cells[i, 0].Value = names[i];
			cells[i, 1].Value = i + 1;
		}
		string[] formulas = { "=SUMPRODUCT(LARGE(B1:B3,{1,2}))", "=SUMPRODUCT(SMALL(B1:B3,{1,2}))", "=SUMPRODUCT(PERCENTILE(B1:B3,{0,1}))", "=SUMPRODUCT(QUARTILE(B1:B3,{0,4}))",
			"=SUMPRODUCT(PERCENTRANK(B1:B3,{1,3}))", "=SUMPRODUCT(QUARTILE.EXC(B1:B3,{1,3}))", "=SUM(COUNTIF(A1:A3,{\"apple\",\"cherry\"}))",
			"=SUM(SUMIF(A1:A3,{\"apple\",\"cherry\"},B1:B3))", "=SUM(COUNTIFS(A1:A3,{\"apple\",\"cherry\"}))", "=SUM(SUMIFS(B1:B3,A1:A3,{\"apple\",\"cherry\"}))",
			"=ROUND(SUMPRODUCT(Z.TEST(B1:B3,{1,2})),4)", "=SUMPRODUCT(Z.TEST(B1:B3,2,B1:B3))", "=SUMPRODUCT(RANK(2,B1:B3,{0,1}))", "=ROUND(SUMPRODUCT(IRR({-10,6,6},{0.1,0.2})),4)",
			"=SUMPRODUCT(PERCENTRANK(B1:B3,B1:B3+0))" };
		double[] expected = { 5, 3, 4, 4, 1, 4, 2, 4, 2, 4, 0.5416, 1.5, 4, 0.2613, 1.5 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 3].Formula = formulas[i];
			Assert.Equal(expected[i], cells[i, 3].Value);
		}
		cells["E1"].FormulaArray = "=SUM(--ISNUMBER(MATCH(A1:A3,{\"apple\",\"cherry\"},0)))";
		Assert.Equal(2.0, cells["E1"].Value);
	}

	// Lookups, ERROR.TYPE, DATEDIF, FORECAST, the coupon functions, PROB, TTEST (paired, pooled and unequal variances), SUBTOTAL and a function in parentheses spread over an array of their one value.
	[Fact]
	public void MoreFunctionsAreSpreadOverAnArrayOfTheirOneValue()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		string[] names = { "apple", "banana", "cherry" };
		for (int i = 0; i < 3; i++)
		{
			cells[i, 0].Value = names[i];
			cells[i, 1].Value = i + 1;
		}
		string[] formulas = { "=SUMPRODUCT(VLOOKUP({\"apple\",\"cherry\"},A1:B3,2,FALSE))", "=SUMPRODUCT(HLOOKUP({1,3},{1,2,3;10,20,30},2,FALSE))",
			"=SUMPRODUCT(LOOKUP(B1:B3,{1,2,3},{10,20,30}))", "=SUMPRODUCT(IFERROR(ERROR.TYPE(1/(B1:B3-2)),0))", "=SUMPRODUCT(DATEDIF(0,B1:B3*100,\"m\"))",
			"=SUMPRODUCT(FORECAST(B1:B3,{2,4,6},{1,2,3}))", "=SUMPRODUCT(COUPNUM(45291+B1:B3,45691+B1:B3,2))",
			"=SUMPRODUCT(ACCRINT(45191+B1:B3,45391+B1:B3,45291+B1:B3,0.05,1000,2))", "=SUMPRODUCT((DATE(2024,B1:B3,1)))",
			"=SUMPRODUCT(PROB({1,2,3},{0.2,0.3,0.5},{1,2},3))", "=SUMPRODUCT(TTEST({1,2,3},{2,3,5},{1,2},1))", "=SUMPRODUCT(SUBTOTAL({9,2},B1:B3))",
			"=SUMPRODUCT(TTEST({1,2,3},{2,3,5},2,{2,3}))" };
		double[] expected = { 4, 40, 60, 2, 18, 12, 9, 40.833333333, 135967, 1.8, 0.085786437, 9, 0.274576629 + 0.284627179 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 3].Formula = formulas[i];
			Assert.Equal(expected[i], (double)cells[i, 3].Value, 8);
		}
		cells["E1"].FormulaArray = "=SUM(LEN((MID(A1:A3,2,3))))";
		Assert.Equal(9.0, cells["E1"].Value);
	}

	// A one-row or one-column array constant is a lookup table as its range is.
	[Fact]
	public void OneRowOrColumnArrayConstantIsALookupTable()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		string[] formulas = { "=VLOOKUP(1,{1,2},2,FALSE)", "=HLOOKUP(1,{1;5},2,FALSE)", "=VLOOKUP(2,{1,10;2,20},2,FALSE)",
			"=HLOOKUP(2,{1,2;10,20},2,FALSE)", "=MATCH(2,{1,2,3},0)", "=LOOKUP(2,{1,2,3},{10,20,30})", "=INDEX({5},1)+INDEX({1,2},1,2)" };
		double[] expected = { 2, 5, 20, 20, 2, 20, 7 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 0].Formula = formulas[i];
			Assert.Equal(expected[i], cells[i, 0].Value);
		}
	}

	// The newer names of PERCENTRANK, RANK, MODE, TTEST, CEILING.PRECISE and WEEKNUM (calls by name) over 1 to 5 and 3, 4, 7, 8, 11 give
	// their values, read back with their own names and keep both through .xlsx: PERCENTRANK.EXC of 2 is 2/6, RANK.AVG averages
	// the tied ranks 2 and 3, T.TEST as TTEST's (paired, and the pooled t = 3.6/1.6 of 8 degrees), ISO.CEILING as CEILING.PRECISE,
	// ISOWEEKNUM as WEEKNUM's type 21 (1 January 2021 in the 53rd week of 2020).
	[Fact]
	public void NewerNamesOfBuiltInFunctionsEvaluate()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		double[] other = { 3, 4, 7, 8, 11 };
		for (int i = 0; i < 5; i++)
		{
			cells[i, 0].Value = i + 1;
			cells[i, 1].Value = other[i];
		}
		string[] formulas = { "=PERCENTRANK.EXC(A1:A5,2)", "=PERCENTRANK.INC(A1:A5,2.5)", "=RANK.EQ(4,A1:A5)", "=RANK.AVG(3,{1,3,3,5},1)",
			"=MODE.SNGL(1,2,2,3)", "=T.TEST(A1:A5,B1:B5,2,1)", "=T.TEST(A1:A5,B1:B5,2,2)", "=ISO.CEILING(-2.3,2)",
			"=ISOWEEKNUM(DATE(2021,1,1))" };
		double[] values = { 0.333, 0.375, 2, 2.5, 2, 0.0085809187219248, 0.0545673057999, -2, 53 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 2].Formula = formulas[i];
		}
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IRange read = Factory.GetWorkbook(path).Worksheets[0].Cells;
			for (int i = 0; i < formulas.Length; i++)
			{
				Assert.Equal(formulas[i], cells[i, 2].Formula);
				Assert.Equal(values[i], (double)cells[i, 2].Value, 12);
				Assert.Equal(formulas[i], read[i, 2].Formula);
				Assert.Equal(values[i], (double)read[i, 2].Value, 12);
			}
		}
		finally
		{
			File.Delete(path);
		}
	}
}
