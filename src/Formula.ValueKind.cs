internal partial class FormulaCore
{
	/// <summary>
	/// Kind of a formula value (匬): the plain kinds empty, number, text, logical and error come
	/// first; the later kinds are the array and reference forms that lookups walk.
	/// </summary>
	internal enum FormulaValueKind
	{
		/// <summary>Empty.</summary>
		Empty = 0,
		/// <summary>Number.</summary>
		Number = 1,
		/// <summary>Text.</summary>
		Text = 2,
		/// <summary>Logical.</summary>
		Logical = 3,
		/// <summary>Error.</summary>
		Error = 4,
		/// <summary>A one-cell reference (V3 code reads its row and column for kinds 5 and 6).</summary>
		CellReference = 5,
		/// <summary>An area reference (V3: kinds 7 and 8, first row and column, rows and columns; MATCH searches its column cache).</summary>
		AreaReference = 7,
		얱 = 9,
		왦 = 10,
		/// <summary>An array of values (ValueTable), set by SetArraySize and SetTable; items are read by row and column.</summary>
		Array = 11,
		/// <summary>Union (V0 OperandKind.Union, by the same order; unchecked).</summary>
		쟐 = 12,
		/// <summary>External area (V0 OperandKind.ExternalArea, by the same order; unchecked).</summary>
		종 = 13,
		/// <summary>Name (V0 OperandKind.Name, by the same order; unchecked).</summary>
		줺 = 14
	}
}
