/// <summary>
/// Takes the cells of a column that are not numbers: shared-string items and formula texts, and
/// the packed logical or error codes; a visitor says which of the two it wants (MatchCounter
/// implements it; column visits feed it).
/// </summary>
internal interface INonNumericValueVisitor
{
	/// <summary>Whether the logical and error codes are wanted.</summary>
	bool WantsCodes();

	/// <summary>Whether texts are wanted.</summary>
	bool WantsTexts();

	/// <summary>A packed logical or error code.</summary>
	void VisitCode(int code);

	/// <summary>A text held in the shared-string table.</summary>
	void VisitSharedText(ref CellColumn.ItemRef item);

	/// <summary>A text result of a formula.</summary>
	void VisitFormulaText(ref EscapedNameBuffer text);
}
