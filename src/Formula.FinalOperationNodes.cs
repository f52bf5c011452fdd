internal partial class FormulaCore
{
	/// <summary>
	/// + as the last operation of a formula (the parser's top-level sum, the reader's last token):
	/// a sum that is only rounding residue of its operands becomes 0 (CalcContext.CleanSum), so
	/// =0.1+0.2-0.3 style results show 0.
	/// </summary>
	internal sealed class FinalSumNode : ArithmeticNode
	{
		internal FinalSumNode(Formula2 left, Formula2 right)
			: base(FormulaTokens.FormulaTokenCode.Add, left, right, false, false, 0.0)
		{
		}

		protected override double Apply(ref CalcEngine.CalcContext state, double left, double right)
		{
			return state.CleanSum(left + right, right);
		}

		protected override ArithmeticNode Create(Formula2 left, Formula2 right)
		{
			return new FinalSumNode(left, right);
		}
	}

	/// <summary>
	/// - as the last operation of a formula: a difference far smaller than its operands becomes 0
	/// and an infinite one #NUM! (CalcContext.Subtract).
	/// </summary>
	internal sealed class FinalSubtractionNode : ArithmeticNode
	{
		internal FinalSubtractionNode(Formula2 left, Formula2 right)
			: base(FormulaTokens.FormulaTokenCode.Sub, left, right, false, false, 0.0)
		{
		}

		protected override double Apply(ref CalcEngine.CalcContext state, double left, double right)
		{
			return state.Subtract(left, right);
		}

		protected override ArithmeticNode Create(Formula2 left, Formula2 right)
		{
			return new FinalSubtractionNode(left, right);
		}
	}
}
