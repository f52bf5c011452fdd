using System;
using SpreadsheetGear;
using Xunit;

[Collection("Factory")]
public class FactoryFinancialFunctionsTests
{
	// The coupon functions count the days and coupons of the period that holds settlement
	// (15 Nov 2010 to 15 May 2011: 181 days, coupons left on 15 May and 15 Nov 2011); PRICE
	// discounts the coupons and the redemption at the yield, less the accrued interest.
	[Fact]
	public void CouponDaysCouponCountAndPriceGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Formula = "=DATE(2011,1,25)";
		cells["A2"].Formula = "=DATE(2011,11,15)";
		cells["B1"].Formula = "=COUPDAYS(A1,A2,2,1)";
		cells["B2"].Formula = "=COUPNUM(A1,A2,2,1)";
		cells["B3"].Formula = "=PRICE(DATE(2008,2,15),DATE(2017,11,15),0.0575,0.065,100,2,0)";
		Assert.Equal(181.0, cells["B1"].Value);
		Assert.Equal(2.0, cells["B2"].Value);
		Assert.Equal(94.63436162132213, (double)cells["B3"].Value, 9);
		Assert.Equal("=COUPDAYS(A1,A2,2,1)", cells["B1"].Formula);
	}

	// ACCRINTM: par * rate * days / 365 (1 Apr to 15 Jun 2008: 75 days, actual/365); ACCRINT from
	// issue on 1 Mar 2008 to settlement on 1 May: 60 days of 30/360 in a 180-day period at 10% / 2
	// on 1000; CUMIPMT: the interest of months 13 to 24 of a 30-year loan of 125000 at 9% a year,
	// and the first month's 125000 * 0.75%.
	[Fact]
	public void AccruedInterestAndCumulativeInterestGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 125000;
		cells["B1"].Formula = "=ACCRINTM(DATE(2008,4,1),DATE(2008,6,15),0.1,1000,3)";
		cells["B2"].Formula = "=CUMIPMT(0.09/12,360,A1,13,24,0)";
		cells["B3"].Formula = "=CUMIPMT(0.09/12,360,A1,1,1,0)";
		cells["B4"].Formula = "=ACCRINT(DATE(2008,3,1),DATE(2008,8,31),DATE(2008,5,1),0.1,1000,2,0)";
		Assert.Equal(20.547945205479451, (double)cells["B1"].Value, 9);
		Assert.Equal(-11135.232130750846, (double)cells["B2"].Value, 6);
		Assert.Equal(-937.5, (double)cells["B3"].Value, 9);
		Assert.Equal(1000 * 0.05 * 60 / 180.0, (double)cells["B4"].Value, 9);
	}

	// ODDFPRICE with a short first period (issue 15 Oct 2008, first coupon 1 Mar 2009: 137 days
	// of the 181-day quasi-period, 27 accrued and 110 left at settlement; 25 coupons to maturity).
	[Fact]
	public void AnOddFirstPeriodBondGivesItsPrice()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["B1"].Formula = "=ODDFPRICE(DATE(2008,11,11),DATE(2021,3,1),DATE(2008,10,15),DATE(2009,3,1),0.0785,0.0625,100,2,1)";
		Assert.Equal(113.59771747407883, (double)cells["B1"].Value, 9);
	}

	// The collecting functions called by name over 7, 1, 3, 3, 2, 2 (sorted 1 2 2 3 3 7, mean 3,
	// sample variance 22/5): PERCENTILE.INC at 0.5 sits halfway between the 3rd and 4th values,
	// QUARTILE.EXC's first quartile at 0.25 * 7 - 1 = 0.75 past the first; MODE.MULT lists 3 then
	// 2 (twice each, in the order met); Z.TEST of 2 is 1 - N(1 / sqrt(4.4 / 6)).
	[Fact]
	public void PercentileQuartileModeListAndZTestGiveTheirValues()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		double[] values = { 7, 1, 3, 3, 2, 2 };
		for (int i = 0; i < values.Length; i++)
		{
			cells[i, 0].Value = values[i];
		}
		cells["B1"].Formula = "=PERCENTILE.INC(A1:A6,0.5)";
		cells["B2"].Formula = "=QUARTILE.EXC(A1:A6,1)";
		cells["B3"].Formula = "=INDEX(MODE.MULT(A1:A6),1)*10+INDEX(MODE.MULT(A1:A6),2)";
		cells["B4"].Formula = "=Z.TEST(A1:A6,2)";
		Assert.Equal(2.5, (double)cells["B1"].Value, 12);
		Assert.Equal(1.75, (double)cells["B2"].Value, 12);
		Assert.Equal(32.0, cells["B3"].Value);
		Assert.Equal(0.12145413045216191, (double)cells["B4"].Value, 9);
	}
}
