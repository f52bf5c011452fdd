internal partial class FormulaCore
{
	/// <summary>
	/// The formula of an array formula's cells (<f t="array">; the readable copy names it
	/// RangeFormula(sheet, range, formula)): one node for the whole range (嫳()), holding the formula
	/// parsed from the range's first cell. Each cell takes the item of the result at its place in the
	/// range: a result of one row or one column is repeated across, one past the result's size is
	/// #N/A. Written from its callers; no build holds it.
	/// </summary>
	internal sealed class RangeFormula : Formula2
	{
		private readonly Worksheet sheet;

		private readonly GridRect range;

		private Formula2 formula;

		/// <summary>Calculation generation stamp (CalcEngine.ResetGenerations sets it to 0).</summary>
		internal int doo;

		internal RangeFormula(Worksheet sheet, GridRect range, Formula2 formula)
			: base(FormulaTokens.FormulaTokenCode.Exp, 0, formula.GetFlags(), 1)
		{
			this.sheet = sheet;
			this.range = range;
			this.formula = formula;
			sheet.MarkFormatsChanged();
		}

		/// <summary>True when the array formula stands in one cell (GetDependencyKind: otherwise shared).</summary>
		internal bool IsSingleCell()
		{
			return range.IsSingleCell;
		}

		internal override GridRect GetRange()
		{
			return range;
		}

		internal override ArrayFormulaFlags GetArrayFormulaFlags()
		{
			return ArrayFormulaFlags.ArrayFormula;
		}

		internal override Formula2 GetChild(int index)
		{
			return formula;
		}

		internal override void SetChild(int index, Formula2 child)
		{
			formula = child;
		}

		public override bool BaseEquals(Formula2 other)
		{
			RangeFormula array = other as RangeFormula;
			return array != null && array.sheet == sheet && array.range.Equals(range) && array.formula == formula;
		}

		/// <summary>
		/// The formula is evaluated as in the range's first cell (its relative references are
		/// offsets from there); the item at the calculated cell's place goes to the target.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			int row = state.currentRow;
			int column = state.currentCol;
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			state.currentRow = range.MinRow;
			state.currentCol = range.MinColumn;
			if (formula.NeedsArrayCalc())
			{
				formula.CalcArray(ref state, value);
			}
			else
			{
				formula.Calc(ref state, value);
			}
			state.currentRow = row;
			state.currentCol = column;
			int rows = 1;
			int columns = 1;
			value.GetSize(ref rows, ref columns);
			value.GetItem(ref state, rows == 1 ? 0 : row - range.MinRow, columns == 1 ? 0 : column - range.MinColumn, target);
			state.PopSlot();
		}

		/// <summary>
		/// The formula is mapped; the range stays (an unchanged formula keeps this node). A cell move
		/// (丹) moves the range with the cells and the formula from its first cell; a cell copy (䶄)
		/// places the range over the copied cells on its target sheet (CopyArray).
		/// </summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			CellMoveChange move = context as CellMoveChange;
			if (move != null)
			{
				return move.MoveArray(this, sheet, range, formula);
			}
			CopyContext copy = context as CopyContext;
			if (copy != null)
			{
				return copy.CopyArray(range, formula);
			}
			Formula2 mapped = formula.Clone(context);
			return mapped == formula ? this : context.Intern(new RangeFormula(sheet, range, mapped));
		}

		internal override void Rebind(CalcEngine owner)
		{
			formula.Rebind(owner);
		}

		/// <summary>
		/// The text is the formula's, written as in the range's first cell (where it was parsed), as
		/// Calc evaluates it; the caller adds the braces of an array formula.
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			int row = state.currentRow;
			int column = state.currentCol;
			state.currentRow = range.MinRow;
			state.currentCol = range.MinColumn;
			formula.AppendText(ref state, tail, ref text);
			state.currentRow = row;
			state.currentCol = column;
		}

		/// <summary>The tokens are the formula's, as in the range's first cell (guess: the array record's token stream).</summary>
		internal override void EmitTokens(ref CalcEngine.CalcContext state, ITokenTail tail)
		{
			int row = state.currentRow;
			int column = state.currentCol;
			state.currentRow = range.MinRow;
			state.currentCol = range.MinColumn;
			formula.EmitTokens(ref state, tail);
			state.currentRow = row;
			state.currentCol = column;
		}
	}

	/// <summary>
	/// A node that stands on the context's node stack for what follows it (V0 ChainedFormula):
	/// 뽔() gives the node that takes its place (CalcContext.ConvertTopToken). 삾 is the marker
	/// pushed under a cell's evaluation (CalcContext.EvaluateCurrent); nothing follows it.
	/// </summary>
	internal sealed class ChainedFormula : Formula2
	{
		internal static readonly ChainedFormula EvaluationMarker = new ChainedFormula(null);

		private readonly Formula2 next;

		internal ChainedFormula(Formula2 next)
			: base(FormulaTokens.FormulaTokenCode.뽔, 0, 0)
		{
			this.next = next;
		}

		internal Formula2 GetNext()
		{
			return next;
		}

		public override bool BaseEquals(Formula2 other)
		{
			ChainedFormula node = other as ChainedFormula;
			return node != null && node.next == next;
		}

		/// <summary>A stack marker has no value of its own.</summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			target.SetEmpty();
		}

		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		internal override void Rebind(CalcEngine owner)
		{
		}
	}
}
