internal partial class FormulaCore
{
	/// <summary>
	/// A reference to one cell of a sheet of this workbook (CalcEngine.CreateReference): a relative
	/// row or column is held as an offset from the cell that holds the formula, as in 娾. It
	/// evaluates to a reference to the cell (凇 kind 식), as 娾 does to an area.
	/// </summary>
	internal abstract partial class SheetCellReference : Formula2
	{
		private readonly Worksheet sheet;

		private readonly int row;

		private readonly int column;

		private readonly bool rowRelative;

		private readonly bool columnRelative;

		private readonly bool option;

		internal SheetCellReference(FormulaTokens.FormulaTokenCode kind, Worksheet sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
			: base(kind, 0, 0)
		{
			this.sheet = sheet;
			this.row = row;
			this.rowRelative = rowRelative;
			this.column = column;
			this.columnRelative = columnRelative;
			this.option = option;
		}

		internal override bool HasRelativeReferences() => rowRelative || columnRelative;

		public override bool BaseEquals(Formula2 other)
		{
			SheetCellReference cell = other as SheetCellReference;
			return cell != null && cell.GetType() == GetType() && cell.GetCode() == GetCode() && cell.sheet == sheet && cell.row == row && cell.column == column && cell.rowRelative == rowRelative && cell.columnRelative == columnRelative && cell.option == option;
		}

		/// <summary>
		/// The cell, placed from the cell being calculated, becomes a reference in the target, as an
		/// area reference (娾.Calc) does: ROW/COLUMN/CELL/OFFSET/INDIRECT and MATCH read it as a
		/// reference, callers that want a value turn it into its value (凇.쟐, or the To* readers of
		/// 匬, which do so themselves). No sheet: the error in the state.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			Worksheet cells = GetSheet(ref state);
			if (cells == null)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			target.SetReference(cells, PlacedRow(ref state), PlacedColumn(ref state));
		}

		/// <summary>
		/// As 娾: the cell placed from A1 (a context with no cell and no sheet being calculated),
		/// when its sheet is the one given.
		/// </summary>
		internal override bool TryGetRange(Worksheet sheet, ref GridRect range)
		{
			CalcEngine.CalcContext state = default(CalcEngine.CalcContext);
			if (GetSheet(ref state) != sheet)
			{
				return false;
			}
			range = new GridRect(PlacedRow(ref state), PlacedColumn(ref state));
			return true;
		}

		protected int PlacedRow(ref CalcEngine.CalcContext state)
		{
			return rowRelative ? (row + state.currentRow) & 1048575 : row;
		}

		protected int PlacedColumn(ref CalcEngine.CalcContext state)
		{
			return columnRelative ? (column + state.currentCol) & 16383 : column;
		}

		/// <summary>The cell's value itself (CellColumn.CopyValueTo); a cell past the sheet's columns is empty.</summary>
		private void ReadValue(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			Worksheet cells = GetSheet(ref state);
			if (cells == null)
			{
				target.SetErrorFrom(ref state);
				return;
			}
			int c = PlacedColumn(ref state);
			if (c >= cells.ckf.Length)
			{
				target.SetEmpty();
				return;
			}
			state.ParseCursor.Row = PlacedRow(ref state);
			cells.ckf[c].CopyValueTo(ref state, target);
		}

		/// <summary>
		/// The sheet whose cell is referenced: the node's own, or for a reference made without a
		/// sheet (CellReference) the sheet being calculated; null, with the error in the state, when
		/// there is none.
		/// </summary>
		protected virtual Worksheet GetSheet(ref CalcEngine.CalcContext state)
		{
			return sheet ?? state.ActiveReferences;
		}

		/// <summary>A referenced logical goes to AddBool, as a cell walk hands it (CellColumn.PushBoolOrError).</summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			state.PushSlot();
			FormulaResult value = state.ActiveSegment;
			ReadValue(ref state, value);
			Formula2 function = state.Stats.CurrentFunction;
			switch (value.GetKind())
			{
			case FormulaValueKind.Number:
				function.PostProcess(ref state, value.GetNumber());
				break;
			case FormulaValueKind.Logical:
				function.AddBool(ref state, value.GetBool());
				break;
			case FormulaValueKind.Error:
				state.Error = value.GetErrorCode();
				break;
			case FormulaValueKind.Empty:
				break;
			default:
				function.PostProcess(ref state);
				break;
			}
			state.PopSlot();
		}

		/// <summary>
		/// A cell move (丹) moves the cell (丹.MoveCell); a copy (䶄) moves or transposes it and names
		/// the target sheet where this names the source one (䶄.瀆); one through a sheet entry maps
		/// the entry too (䶄.烍).
		/// </summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			CellMoveChange move = context as CellMoveChange;
			if (move != null)
			{
				return move.MoveCell(this, sheet, row, rowRelative, column, columnRelative, option);
			}
			CopyContext copy = context as CopyContext;
			if (copy == null)
			{
				return this;
			}
			ExternalReference external = this as ExternalReference;
			if (external != null)
			{
				return copy.CopyExternalCellReference(external, row, rowRelative, column, columnRelative, option);
			}
			return copy.CopyCellReference(this, sheet, row, rowRelative, column, columnRelative, option);
		}

		/// <summary>A reference holds its sheet and cell itself: there is nothing to bind again.</summary>
		internal override void Rebind(CalcEngine owner)
		{
		}
	}

	internal sealed class SheetReference : SheetCellReference
	{
		internal SheetReference(FormulaTokens.FormulaTokenCode kind, Worksheet sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
			: base(kind, sheet, row, rowRelative, column, columnRelative, option)
		{
		}
	}

	/// <summary>The value form (RefV) of SheetReference.</summary>
	internal sealed class SheetReferenceValue : SheetCellReference
	{
		internal SheetReferenceValue(Worksheet sheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
			: base(FormulaTokens.FormulaTokenCode.RefV, sheet, row, rowRelative, column, columnRelative, option)
		{
		}
	}

	/// <summary>A reference whose row and column are both relative.</summary>
	internal sealed class SheetRelativeReference : SheetCellReference
	{
		internal SheetRelativeReference(FormulaTokens.FormulaTokenCode kind, Worksheet sheet, int row, int column, bool option)
			: base(kind, sheet, row, true, column, true, option)
		{
		}
	}

	/// <summary>The value form (RefV) of SheetRelativeReference.</summary>
	internal sealed class SheetRelativeReferenceValue : SheetCellReference
	{
		internal SheetRelativeReferenceValue(Worksheet sheet, int row, int column, bool option)
			: base(FormulaTokens.FormulaTokenCode.RefV, sheet, row, true, column, true, option)
		{
		}
	}

	/// <summary>
	/// A reference to one cell made without a sheet (CalcEngine.CreateReference with no sheet): it
	/// is to the sheet being calculated.
	/// </summary>
	internal sealed class CellReference : SheetCellReference
	{
		internal CellReference(FormulaTokens.FormulaTokenCode kind, int row, bool rowRelative, int column, bool columnRelative)
			: base(kind, null, row, rowRelative, column, columnRelative, false)
		{
		}
	}

	/// <summary>The value form (RefV) of CellReference.</summary>
	internal sealed class CellReferenceValue : SheetCellReference
	{
		internal CellReferenceValue(int row, bool rowRelative, int column, bool columnRelative)
			: base(FormulaTokens.FormulaTokenCode.RefV, null, row, rowRelative, column, columnRelative, false)
		{
		}
	}

	/// <summary>
	/// A reference to one cell through an external sheet entry (CalcEngine.CreateReference with a
	/// 䰚): one sheet gives its cell, a span of sheets #VALUE!, no sheet #REF!, as 宨 does.
	/// </summary>
	internal partial class ExternalReference : SheetCellReference
	{
		internal readonly ExternSheetEntry externalSheet;

		internal ExternalReference(FormulaTokens.FormulaTokenCode kind, ExternSheetEntry externalSheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
			: base(kind, null, row, rowRelative, column, columnRelative, option)
		{
			this.externalSheet = externalSheet;
		}

		public override bool BaseEquals(Formula2 other)
		{
			return base.BaseEquals(other) && ((ExternalReference)other).externalSheet == externalSheet;
		}

		/// <summary>The node's first use holds its sheet entry (the parse lets its own hold go at EndParse); the last use lets it go.</summary>
		internal override void AddUse()
		{
			if (VisitCount() == 0)
				externalSheet.AddReference();
			base.AddUse();
		}

		internal override void ReleaseUse(CalcEngine owner)
		{
			base.ReleaseUse(owner);
			if (VisitCount() == 0)
				externalSheet.Release();
		}

		protected override Worksheet GetSheet(ref CalcEngine.CalcContext state)
		{
			Worksheet first = externalSheet.GetFirstWorksheet();
			if (first == null)
			{
				state.Error = SpreadsheetGear.ValueError.Ref;
				return null;
			}
			if (first != externalSheet.GetLastWorksheet())
			{
				state.Error = SpreadsheetGear.ValueError.Value;
				return null;
			}
			return first;
		}

		/// <summary>
		/// A sheet of a closed book (no live sheet, GetSheet's #REF!) gives the cell of the values
		/// that its link has cached (AreaEndPtg.GetValues(), as 宨 reads them); else as any sheet's cell.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			AreaReferencePtg.AreaEndPtg entry = externalSheet.GetFirstSheet();
			if (entry != null && entry == externalSheet.GetLastSheet() && entry.GetWorksheet() == null && entry.GetValues() != null)
			{
				target.SetReference(entry.GetValues(), PlacedRow(ref state), PlacedColumn(ref state));
				return;
			}
			base.Calc(ref state, target);
		}

		/// <summary>The cell, placed as in Calc, is kept in its link's snapshot (䰚.쐲(ref ctx, row, column)).</summary>
		internal override void KeepLinkValues(ref CalcEngine.CalcContext state)
		{
			externalSheet.KeepLinkValueAt(ref state, PlacedRow(ref state), PlacedColumn(ref state));
		}

		/// <summary>
		/// The cell, placed as in Calc, hands its values to the collecting function through the
		/// sheet entry (䰚.쐲(ref ctx)), as 宨 does: one sheet's or, for a span, each sheet's in turn.
		/// </summary>
		internal override void CollectValues(ref CalcEngine.CalcContext state)
		{
			state.StartRow = state.EndRow = PlacedRow(ref state);
			state.StartCol = state.EndCol = PlacedColumn(ref state);
			externalSheet.CollectValues(ref state);
		}
	}

	/// <summary>The value form (Ref3dV) of ExternalReference.</summary>
	internal sealed class ExternalReferenceValue : ExternalReference
	{
		internal ExternalReferenceValue(ExternSheetEntry externalSheet, int row, bool rowRelative, int column, bool columnRelative, bool option)
			: base(FormulaTokens.FormulaTokenCode.Ref3dV, externalSheet, row, rowRelative, column, columnRelative, option)
		{
		}
	}
}
