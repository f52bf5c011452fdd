using Xunit;

public class CalcFunctionsTests
{
	[Fact]
	public void BuiltInFunctionsTakeTheirNameFromTheBiffCodeAndTheAddInCodeHasNone()
	{
		OperandClass[] none = new OperandClass[0];
		Assert.Equal("SUM", new 壔.侣(4, 1, 255, OperandClass.Value, OperandClass.RepeatedReference, none).뽔());
		Assert.Equal("ACOS", new 壔.侣(99, 1, 1, OperandClass.Value, OperandClass.Value, none).뽔());
		Assert.Equal("RTD", new 壔.侣(379, 3, 255, OperandClass.Value, OperandClass.RepeatedReference, none).뽔());
		Assert.Null(new 壔.侣(255, 0, 255, OperandClass.Value, OperandClass.RepeatedReference, none).뽔());
		Assert.Null(new 壔.侣(380, 2, 2, OperandClass.Reference, OperandClass.Reference, none).뽔());
	}
}
