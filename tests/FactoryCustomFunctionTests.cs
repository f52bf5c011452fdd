using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;
using Xunit;

[Collection("Factory")]
public class FactoryCustomFunctionTests
{
	private sealed class Twice : Function
	{
		public Twice() : base("TWICE")
		{
		}

		public override void Evaluate(IArguments arguments, IValue result)
		{
			// Adding the argument count proves the arguments were all seen: 2.5 * 2 + 1 = 6.
			result.Number = arguments.GetNumber(0) * 2 + arguments.Count;
		}
	}

	[Fact]
	public void ACustomFunctionIsCalledByName()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		workbook.WorkbookSet.Add(new Twice());
		IRange cells = workbook.Worksheets[0].Cells;
		cells["A1"].Value = 2.5;
		cells["B1"].Formula = "=TWICE(A1)";
		Assert.Equal("=TWICE(A1)", cells["B1"].Formula);
		Assert.Equal(6.0, cells["B1"].Value);
	}

	private sealed class Halve : Function
	{
		/// <summary>
		/// Registered in mixed case, the function is matched in any case.
		/// </summary>
		public Halve() : base("Halve")
		{
		}

		public override void Evaluate(IArguments arguments, IValue result)
		{
			result.Number = arguments.GetNumber(0) / 2;
		}
	}

	[Fact]
	public void ACustomFunctionNamedInMixedCaseIsCalledInAnyCase()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		workbook.WorkbookSet.Add(new Halve());
		IRange cells = workbook.Worksheets[0].Cells;
		cells["A1"].Value = 5.0;
		cells["B1"].Formula = "=HALVE(A1)";
		cells["B2"].Formula = "=halve(A1)";
		Assert.Equal(2.5, cells["B1"].Value);
		Assert.Equal(2.5, cells["B2"].Value);
	}

	private sealed class FormulaText : Function
	{
		public FormulaText() : base("FORMULATEXTOF")
		{
		}

		public override void Evaluate(IArguments arguments, IValue result)
		{
			result.Text = arguments.CurrentFormula;
		}
	}

	[Fact]
	public void TheCurrentFormulaOfAnArrayFormulaAndACharValueAreTheirText()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		workbook.WorkbookSet.Add(new FormulaText());
		IRange cells = workbook.Worksheets[0].Cells;
		// For an array formula, CurrentFormula includes the braces.
		cells["A1:A2"].FormulaArray = "=FORMULATEXTOF()";
		Assert.Equal("{=FORMULATEXTOF()}", cells["A1"].Value);
		// A char value is stored as a one-character string.
		cells["B1"].Value = 'c';
		Assert.Equal("c", cells["B1"].Value);
	}

	[Fact]
	public void OnlyAVolatileFormulaIsVolatileOrCircular()
	{
		IRange cells = Signed.NewWorkbook().Worksheets[0].Cells;
		cells["A1"].Value = 1;
		cells["B1"].Formula = "=A1*2";
		// NOW makes the formula volatile; B1 depends only on a constant.
		cells["C1"].Formula = "=NOW()";
		Assert.False(cells["B1"].IsVolatileOrCircularFormula);
		Assert.True(cells["C1"].IsVolatileOrCircularFormula);
	}

	[Fact]
	public void ACustomFunctionSavedAsXlsOpensWithItsValueOrNameError()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		workbook.WorkbookSet.Add(new Twice());
		IWorksheet sheet = workbook.Worksheets[0];
		sheet.Cells["A1"].Value = 2.5;
		sheet.Cells["B1"].Formula = "=TWICE(A1)";
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			// Only a set that has the function registered evaluates it. Opened without it, the
			// formula text survives but the value is #NAME?.
			IWorkbookSet set = Factory.GetWorkbookSet();
			set.Add(new Twice());
			IRange read = set.Workbooks.Open(path).Worksheets[0].Cells;
			Assert.Equal("=TWICE(A1)", read["B1"].Formula);
			Assert.Equal(6.0, read["B1"].Value);
			read = Factory.GetWorkbook(path).Worksheets[0].Cells;
			Assert.Equal("=TWICE(A1)", read["B1"].Formula);
			Assert.Equal(ValueError.Name, read["B1"].Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	private sealed class TextThenLogical : Function
	{
		public TextThenLogical() : base("TEXTTHENLOGICAL")
		{
		}

		public override void Evaluate(IArguments arguments, IValue result)
		{
			string text = arguments.GetText(0);
			// Reading the argument as text leaves the later reads unchanged: "5" + True + Number.
			result.Text = text + arguments.GetLogical(0) + arguments[0].Type;
		}
	}

	[Fact]
	public void ReadingAnArgumentAsTextLeavesItsValueForLaterReaders()
	{
		IWorkbook workbook = Signed.NewWorkbook();
		workbook.WorkbookSet.Add(new TextThenLogical());
		IRange cells = workbook.Worksheets[0].Cells;
		cells["A1"].Formula = "=TEXTTHENLOGICAL(5)";
		Assert.Equal("5TrueNumber", cells["A1"].Value);
	}
}
