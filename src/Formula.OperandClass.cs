internal partial class 壔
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
			while (operand.code == 儍.쀉.츭 || operand.code == 儍.쀉.턁)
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
			祚 current = (code & 96) == 32 ? 祚.쀉 : ((code & 96) == 64 ? 祚.삾 : 祚.셳);
			祚 applied = parser.AdjustValueClass(current, operand);
			if (applied != current)
			{
				operand.code = (儍.쀉)((code & 31) | (applied == 祚.쀉 ? 32 : (applied == 祚.삾 ? 64 : 96)));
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
