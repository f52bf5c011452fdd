internal partial class FormulaCore
{
	/// <summary>
	/// A missing argument (Missing token, F(1,,2)) or an empty cell's value (CalcEngine.blankValue):
	/// it evaluates to an empty value.
	/// </summary>
	internal sealed class BlankNode : Formula2
	{
		internal BlankNode()
			: base(FormulaTokens.FormulaTokenCode.MissArg, 0, 0)
		{
		}

		public override bool BaseEquals(Formula2 other)
		{
			return other is BlankNode;
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetEmpty();
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		internal override void Rebind(CalcEngine owner)
		{
		}
	}
}
