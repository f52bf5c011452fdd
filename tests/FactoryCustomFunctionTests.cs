using System;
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
}
