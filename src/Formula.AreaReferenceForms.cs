internal partial class FormulaCore
{
	/// <summary>
	/// The value form (AreaV) of an area reference on a sheet (CalcEngine.CreateAreaReference; V1 壔.嫳,
	/// a name that Formula2's range member 嫳() also has).
	/// </summary>
	internal sealed class AreaReferenceValue : SheetAreaReference
	{
		internal AreaReferenceValue(Worksheet sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode)
			: base(FormulaTokens.FormulaTokenCode.AreaV, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode)
		{
		}
	}

	/// <summary>
	/// The value form (Area3dV) of an area reference through an external sheet entry
	/// (CalcEngine.CreateExternalAreaReference; V1 壔.屝, a name that Formula2's 屝() also has).
	/// </summary>
	internal sealed class ExternalAreaReferenceValue : ExternalAreaReferenceNode
	{
		internal ExternalAreaReferenceValue(ExternSheetEntry externalSheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, FormulaScope referenceMode)
			: base(FormulaTokens.FormulaTokenCode.Area3dV, externalSheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, referenceMode)
		{
		}
	}

	/// <summary>
	/// An area reference made without a sheet (CalcEngine.CreateAreaReference with no sheet): it is
	/// to the sheet being calculated (state.ActiveReferences), as CellReference is for one cell.
	/// </summary>
	internal class PairArgument : SheetAreaReference
	{
		internal PairArgument(FormulaTokens.FormulaTokenCode token, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative)
			: base(token, null, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, global::FormulaScope.Cell)
		{
		}

		/// <summary>The area, placed from the cell being calculated, in the context's row and column bounds.</summary>
		private void PlaceArea(ref CalcEngine.CalcContext state)
		{
			state.StartRow = IsFirstRowRelative() ? (GetFirstRow() + state.currentRow) & 1048575 : GetFirstRow();
			state.StartCol = IsFirstColumnRelative() ? (GetFirstColumn() + state.currentCol) & 16383 : GetFirstColumn();
			state.EndRow = IsLastRowRelative() ? (GetLastRow() + state.currentRow) & 1048575 : GetLastRow();
			state.EndCol = IsLastColumnRelative() ? (GetLastColumn() + state.currentCol) & 16383 : GetLastColumn();
		}

		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			Worksheet sheet = state.ActiveReferences;
			if (sheet == null)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			PlaceArea(ref state);
			GridRect area = new GridRect(System.Math.Min(state.StartRow, state.EndRow), System.Math.Min(state.StartCol, state.EndCol), System.Math.Max(state.StartRow, state.EndRow), System.Math.Max(state.StartCol, state.EndCol));
			target.SetReference(sheet, ref area);
		}

		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			Worksheet sheet = state.ActiveReferences;
			if (sheet != null)
			{
				PlaceArea(ref state);
				sheet.CollectValues(ref state);
			}
		}
	}

	/// <summary>The value form (AreaV) of PairArgument (V1 壔.妉, a name that Formula2's child member 妉(int) also has).</summary>
	internal sealed class PairArgumentValue : PairArgument
	{
		internal PairArgumentValue(int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative)
			: base(FormulaTokens.FormulaTokenCode.AreaV, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative)
		{
		}
	}
}
