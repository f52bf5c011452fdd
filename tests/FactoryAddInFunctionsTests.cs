using System;
using System.IO;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryAddInFunctionsTests
{
	// An add-in function (function code 255, called by its name) of the engineering and of the
	// date family gives its value.
	[Fact]
	public void AnEngineeringAndAnAddInDateFunctionGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 10;
		cells["B1"].Formula = "=DEC2BIN(A1)";
		cells["B2"].Formula = "=DEC2BIN(A1,8)";
		cells["B3"].Formula = "=EDATE(DATE(2024,1,31),1)";
		cells["B4"].Formula = "=EOMONTH(DATE(2024,1,15),1)";
		cells["B5"].Formula = "=HEX2DEC(\"FFFFFFFFFF\")";
		Assert.Equal("1010", cells["B1"].Value);
		Assert.Equal("00001010", cells["B2"].Value);
		Assert.Equal(45351.0, cells["B3"].Value);
		Assert.Equal(45351.0, cells["B4"].Value);
		Assert.Equal(-1.0, cells["B5"].Value);
		Assert.Equal("=DEC2BIN(A1,8)", cells["B2"].Formula);
	}

	// IFERROR (a function newer than the file format, called by name) takes its second argument
	// where the first is an error; SUMIFS sums where every range meets its criterion.
	[Fact]
	public void IfErrorAndSumIfsGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 10;
		cells["A2"].Value = 0;
		cells["D1"].Value = 1;
		cells["D2"].Value = 2;
		cells["D3"].Value = 3;
		cells["E1"].Value = "a";
		cells["E2"].Value = "b";
		cells["E3"].Value = "a";
		cells["C1"].Formula = "=IFERROR(A1/A2,\"none\")";
		cells["C2"].Formula = "=IFERROR(A1*2,0)";
		cells["C3"].Formula = "=SUMIFS(D1:D3,E1:E3,\"a\",D1:D3,\">1\")";
		Assert.Equal("none", cells["C1"].Value);
		Assert.Equal(20.0, cells["C2"].Value);
		Assert.Equal(3.0, cells["C3"].Value);
		Assert.Equal("=IFERROR(A1/A2,\"none\")", cells["C1"].Formula);
	}

	// The working-day functions (WORKDAY.INTL, NETWORKDAYS.INTL) skip the weekend a code names and
	// the holidays given.
	[Fact]
	public void TheWorkingDayFunctionsSkipWeekendsAndHolidays()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=DATE(2024,1,5)";
		cells["A2"].Formula = "=DATE(2024,1,8)";
		cells["B1"].Formula = "=WORKDAY.INTL(A1,1,1,A2)";
		cells["B2"].Formula = "=WORKDAY.INTL(A1,1,11)";
		cells["B3"].Formula = "=NETWORKDAYS.INTL(A1,A1+10,1,A2)";
		Assert.Equal(45300.0, cells["B1"].Value);
		Assert.Equal(45297.0, cells["B2"].Value);
		Assert.Equal(6.0, cells["B3"].Value);
		Assert.Equal("=NETWORKDAYS.INTL(A1,A1+10,1,A2)", cells["B3"].Formula);
	}

	// In a workbook on the 1904 date system, WORKDAY.INTL gives a date of the system's first years
	// instead of #NUM!: 0 is Friday 1 January 1904, and the next working day is 3.
	[Fact]
	public void WorkdayIntlGivesAnEarlyDateOfThe1904DateSystem()
	{
		IWorkbook book = Signed.NewWorkbook();
		byte[] package = Packages.EditPart(book.Worksheets[0].SaveToMemory(FileFormat.OpenXMLWorkbook), "xl/workbook.xml", xml =>
			xml.Insert(xml.IndexOf('>', xml.IndexOf("<workbook")) + 1, "<workbookPr date1904=\"1\"/>"));
		IRange cells = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(package).Worksheets[0].Cells;
		cells["B1"].Formula = "=WORKDAY.INTL(0,1)";
		Assert.Equal(3.0, cells["B1"].Value);
	}
	// The add-in math, engineering, logical and date functions that no build holds give their values.
	[Fact]
	public void TheWrittenAddInFunctionsGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 24;
		cells["A2"].Value = 60;
		string[] formulas = {
			"=GCD(A1:A2,36)", "=LCM(4,6.9)", "=MROUND(11,3)", "=QUOTIENT(-7,2)", "=ISEVEN(2.5)", "=ISODD(-3)",
			"=DELTA(5,5)", "=GESTEP(-1)", "=RANDBETWEEN(4,4.5)", "=XOR(TRUE,FALSE,A1>0)", "=ERF(1)", "=ERFC(1)",
			"=WEEKNUM(DATE(2024,1,7))", "=NETWORKDAYS(DATE(2024,1,5),DATE(2024,1,15),DATE(2024,1,8))",
			"=WORKDAY(DATE(2024,1,5),1,DATE(2024,1,8))", "=YEARFRAC(DATE(2024,1,1),DATE(2024,7,1))" };
		object[] values = { 12.0, 12.0, 12.0, -3.0, true, true, 1.0, 0.0, 4.0, false, 0.842700793, 0.157299207, 2.0, 6.0, 45300.0, 0.5 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 2].Formula = formulas[i];
			object value = cells[i, 2].Value;
			Assert.Equal(values[i], value is double number ? Math.Round(number, 9) : value);
		}
		Assert.Equal("=WORKDAY(DATE(2024,1,5),1,DATE(2024,1,8))", cells[14, 2].Formula);
	}

	// In an array context the date, beta and add-in functions are taken once per item of an
	// argument's array or range (WORKDAY's holidays whole).
	[Fact]
	public void DateBetaAndAddInFunctionsSpreadOverAnArgumentsItems()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1:C3"].Value = new object[,] { { 1, 45292 }, { 2, 45293 }, { 3, 45294 } };
		string[] formulas = {
			"=SUMPRODUCT(DAY(DATE(2024,B1:B3,31)))", "=SUMPRODUCT(HOUR(TIME(B1:B3,0,0)))", "=SUMPRODUCT(WEEKDAY(C1:C3))",
			"=SUMPRODUCT(BETADIST(0.5,B1:B3,1))", "=SUMPRODUCT(EDATE(C1:C3,1))", "=SUMPRODUCT(--ISEVEN(B1:B3))",
			"=SUMPRODUCT(LEN(DEC2BIN(B1:B3)))", "=SUMPRODUCT(WORKDAY(C1,B1:B3,C2))", "=SUMPRODUCT(CEILING.PRECISE(1,B1:B3))" };
		double[] values = { 64, 6, 9, 0.875, 135972, 1, 5, 135885, 6 };
		for (int i = 0; i < formulas.Length; i++)
		{
			cells[i, 4].Formula = formulas[i];
			Assert.Equal(values[i], (double)cells[i, 4].Value, 9);
		}
	}

	// WEEKDAY's types 11 to 17 count from 1 on Monday to Sunday in turn; 4 and 18 are #NUM!.
	[Fact]
	public void WeekdayTypesElevenToSeventeenStartTheWeekOnMondayToSunday()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=WEEKDAY(DATE(2024,3,15),11)&WEEKDAY(DATE(2024,3,15),16)&WEEKDAY(DATE(2024,3,15),17)&WEEKDAY(DATE(2024,3,17),12)";
		cells["A2"].Formula = "=WEEKDAY(DATE(2024,3,15),4)";
		cells["A3"].Formula = "=WEEKDAY(DATE(2024,3,15),18)";
		Assert.Equal("5766", cells["A1"].Value);
		Assert.Equal(ValueError.Num, cells["A2"].Value);
		Assert.Equal(ValueError.Num, cells["A3"].Value);
	}

	// A negative number is #NUM! in GCD.
	[Fact]
	public void GcdOfANegativeNumberIsANumberError()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=GCD(4,-1)";
		Assert.Equal(ValueError.Num, cells["A1"].Value);
	}
}
