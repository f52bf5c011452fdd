internal partial class FormulaCore
{
	internal abstract partial class Formula2
	{
		/// <summary>
		/// Applies the parser's operand class to an operand, before an operator, a function or the
		/// whole formula takes it. A token with three codes (reference class 0x20 to 0x3F, value class
		/// +0x20, array class +0x40, as the stored tokens) moves to the class that
		/// FormulaParser.AdjustValueClass gives for it; parentheses and spaces pass the class to their
		/// operand; operators and constants keep their form.
		/// </summary>
		internal static void ApplyOperandClass(ref CalcEngine.FormulaParser parser, ref Formula2 node)
		{
			Formula2 operand = node;
			while (operand.code == FormulaTokens.FormulaTokenCode.Paren || operand.code == FormulaTokens.FormulaTokenCode.Attr)
			{
				operand = operand.GetChild(0);
				if (operand == null)
				{
					return;
				}
			}
			int code = (int)operand.code;
			if (code < 32 || code >= 128)
			{
				return;
			}
			OperandValueClass current = (code & 96) == 32 ? OperandValueClass.Reference : ((code & 96) == 64 ? OperandValueClass.Value : OperandValueClass.Array);
			OperandValueClass applied = parser.AdjustValueClass(current, operand);
			if (applied != current)
			{
				operand.code = (FormulaTokens.FormulaTokenCode)((code & 31) | (applied == OperandValueClass.Reference ? 32 : (applied == OperandValueClass.Value ? 64 : 96)));
				if (IsLowerCaseCode(operand.code))
				{
					operand.options |= NodeFlags.종;
				}
				else
				{
					operand.options &= ~NodeFlags.종;
				}
			}
		}
	}
}
