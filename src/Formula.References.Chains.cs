internal partial class FormulaCore
{
	internal abstract partial class SheetCellReference
	{
		/// <summary>
		/// The dependency check of a cell reference before its link is evaluated (the 枭 that no build
		/// holds for the reference nodes): the referenced cells, placed from the link's first row
		/// over its index rows, are put in the state and the sheet's chains are asked
		/// (Worksheet.AdvanceChains, its V1 caller lost). When they move the link to another chain
		/// (the sheet's or the column's, so that a change of the cells marks it dirty) or find a
		/// precedent not yet calculated, the link is diverted (뽔); else it goes on (쀉 | 삾).
		/// </summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			Worksheet cells = GetSheet(ref state);
			if (cells == null)
			{
				return qw.쀉 | qw.삾;
			}
			state.StartRow = PlacedRow(ref state);
			state.EndRow = rowRelative ? (row + state.currentRow + index - 1) & 1048575 : row;
			state.StartCol = state.EndCol = PlacedColumn(ref state);
			return cells.AdvanceChains(ref state, this, mode) ? qw.Prepared : qw.쀉 | qw.삾;
		}
	}

	internal partial class ExternalReference
	{
		/// <summary>
		/// The cell's dependency check through its sheet entry, as 宨.枭 does for an area: the
		/// cells go in the state and the entry's sheet, or each sheet of a span, is asked.
		/// </summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			state.StartRow = PlacedRow(ref state);
			state.EndRow = IsRowRelative() ? (state.StartRow + index - 1) & 1048575 : state.StartRow;
			state.StartCol = state.EndCol = PlacedColumn(ref state);
			return externalSheet.AdvanceChains(ref state, this, mode) ? qw.Prepared : qw.쀉 | qw.삾;
		}
	}

	internal partial class SheetAreaReference
	{
		/// <summary>The area's dependency check, as SheetCellReference.枭 does for one cell.</summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			state.StartRow = firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow;
			state.StartCol = firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn;
			state.EndRow = lastRowRelative ? (lastRow + state.currentRow + index - 1) & 1048575 : lastRow;
			state.EndCol = lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn;
			return sheet.AdvanceChains(ref state, this, mode) ? qw.Prepared : qw.쀉 | qw.삾;
		}
	}

	internal partial class ExternalAreaReferenceNode
	{
		/// <summary>
		/// The dependency check of an area through an external sheet entry, as 娾.枭 does: the area
		/// goes in the state and the entry's sheets are asked (䰚.쐲(ref ctx, formula, mode)).
		/// </summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			state.StartRow = firstRowRelative ? (firstRow + state.currentRow) & 1048575 : firstRow;
			state.StartCol = firstColumnRelative ? (firstColumn + state.currentCol) & 16383 : firstColumn;
			state.EndRow = lastRowRelative ? (lastRow + state.currentRow + index - 1) & 1048575 : lastRow;
			state.EndCol = lastColumnRelative ? (lastColumn + state.currentCol) & 16383 : lastColumn;
			return externalSheet.AdvanceChains(ref state, this, mode) ? qw.Prepared : qw.쀉 | qw.삾;
		}
	}

	internal partial class DefinedNameNode
	{
		/// <summary>
		/// The name's dependency check, as SheetCellReference.枭 does for its cell: the name's formula
		/// is asked (另.쐲 checks it, guarded against a name that refers to itself).
		/// </summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			return Name().CheckDependencies(ref state, index, mode, force);
		}
	}

	internal partial class ExternalNameNode
	{
		/// <summary>The name's dependency check, as Calc picks the name: the other workbook's, or else this workbook's name of the other sheet.</summary>
		internal override qw Prepare(ref CalcEngine.CalcContext state, int index, PrepareMode mode, bool force = false)
		{
			if (externalName != null)
			{
				return externalName.쐲(ref state, index, mode, force);
			}
			return definedName.CheckDependencies(ref state, index, mode, force);
		}
	}
}
