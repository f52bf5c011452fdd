internal partial class FormulaCore
{
	/// <summary>
	/// The text of a comparison operator code (CalcEngine.CellRule.Restore puts it back in front
	/// of a criterion's text): the six comparison codes, "=" for any other.
	/// </summary>
	internal static string SymbolFor(FormulaTokens.FormulaTokenCode op)
	{
		switch (op)
		{
		case FormulaTokens.FormulaTokenCode.LT: return "<";
		case FormulaTokens.FormulaTokenCode.LE: return "<=";
		case FormulaTokens.FormulaTokenCode.GE: return ">=";
		case FormulaTokens.FormulaTokenCode.GT: return ">";
		case FormulaTokens.FormulaTokenCode.NE: return "<>";
		default: return "=";
		}
	}

	/// <summary>
	/// Takes a comparison operator from the start of a criterion's text (COUNTIF and its kin,
	/// CalcEngine.CellRule.Init): the operator is cut from the text and its code given, with
	/// marked = true; a text with no operator is left as it is, current is given and marked is
	/// false. As V3's uncalled TryParseCode (Formula.FunctionEntry.cs), through TextCursor.TryParseComparison.
	/// </summary>
	internal static FormulaTokens.FormulaTokenCode ParseComparison(WorkbookCulture culture, ref EscapedNameBuffer text, FormulaTokens.FormulaTokenCode current, out bool marked)
	{
		TextCursor cursor = new TextCursor(culture, text);
		FormulaTokens.FormulaTokenCode op = current;
		if (text.Length() != 0 && cursor.TryParseComparison(ref op))
		{
			text.RemoveRange(0, cursor.Position);
			marked = true;
			return op;
		}
		marked = false;
		return current;
	}
}
