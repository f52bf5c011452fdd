internal partial class 壔
{
	/// <summary>
	/// The text of a comparison operator code (CalcEngine.CellRule.Restore puts it back in front
	/// of a criterion's text): the six comparison codes, "=" for any other.
	/// </summary>
	internal static string SymbolFor(儍.쀉 op)
	{
		switch (op)
		{
		case 儍.쀉.얱: return "<";
		case 儍.쀉.왦: return "<=";
		case 儍.쀉.쟐: return ">=";
		case 儍.쀉.종: return ">";
		case 儍.쀉.줺: return "<>";
		default: return "=";
		}
	}

	/// <summary>
	/// Takes a comparison operator from the start of a criterion's text (COUNTIF and its kin,
	/// CalcEngine.CellRule.Init): the operator is cut from the text and its code given, with
	/// marked = true; a text with no operator is left as it is, current is given and marked is
	/// false. As V3's uncalled TryParseCode (sg__.6.5.cs), through TextCursor.TryParseComparison.
	/// </summary>
	internal static 儍.쀉 ParseComparison(WorkbookCulture culture, ref EscapedNameBuffer text, 儍.쀉 current, out bool marked)
	{
		TextCursor cursor = new TextCursor(culture, text);
		儍.쀉 op = current;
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
