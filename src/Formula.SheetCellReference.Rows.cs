internal partial class FormulaCore
{
	internal abstract partial class SheetCellReference
	{
		/// <summary>Whether the row is held as an offset from the formula's cell (V0 dqi).</summary>
		internal bool IsRowRelative()
		{
			return rowRelative;
		}

		/// <summary>
		/// The referenced row for the formula in the cell at row atRow (V0 뽔(int)): a relative row
		/// is placed from it, wrapping as 娾's areas do (PlaceArea).
		/// </summary>
		internal int ResolveRow(int atRow)
		{
			return rowRelative ? (row + atRow) & 1048575 : row;
		}
	}
}
