using System;
using System.Collections.Generic;

internal partial class FormulaCore
{
	/// <summary>
	/// The formula of a data table's result cells (Excel's TABLE(r1, r2), <f t="dataTable">, BIFF
	/// TABLE record): one node shared by the block range (뽔()), with the row/column input cells
	/// (쎒() r1, 식() r2), which inputs are used (셳() the row input r1, 숨() the column input; both
	/// = two-dimensional) and whether each input reference was deleted (dqt, dqu).
	/// Written from its callers (Worksheet.EnterValues.cs/Worksheet.13.cs/Decompiled.cs create it through
	/// CalcEngine.뽔(13 args), Worksheet.WriteSheetData.cs writes it back); no build holds it.
	/// The node is volatile (the record's fAlwaysCalc): a table is calculated again with every
	/// calculation, as a spreadsheet does, its cells taking the results of the what-if pass (Fill).
	/// </summary>
	internal sealed class DataTableFormula : Formula2
	{
		private readonly Worksheet sheet;

		private readonly GridRect range;

		private readonly CellAddress firstInput;

		private readonly CellAddress secondInput;

		private readonly bool usesFirstInput;

		private readonly bool usesSecondInput;

		/// <summary>The first input reference (r1) was deleted (del1).</summary>
		internal readonly bool dqt;

		/// <summary>The second input reference (r2) was deleted (del2).</summary>
		internal readonly bool dqu;

		/// <summary>The results of the last what-if pass, row by row over the block (null: none yet).</summary>
		private CalcValue[] results;

		internal DataTableFormula(Worksheet sheet, GridRect range, CellAddress firstInput, CellAddress secondInput, bool usesFirstInput, bool usesSecondInput, bool firstDeleted, bool secondDeleted)
			: base(FormulaTokens.FormulaTokenCode.Tbl, NodeFlags.삾, 0)
		{
			this.sheet = sheet;
			this.range = range;
			this.firstInput = firstInput;
			this.secondInput = secondInput;
			this.usesFirstInput = usesFirstInput;
			this.usesSecondInput = usesSecondInput;
			dqt = firstDeleted;
			dqu = secondDeleted;
		}

		/// <summary>The table's result block.</summary>
		internal GridRect GetResultRange()
		{
			return range;
		}

		/// <summary>
		/// The table's range with the row and column of its inputs above and left of the block, as
		/// the array-formula range member's callers read a data table (the .xls writer and the edit
		/// check, Worksheet.SaveBiff.cs and ArrayFormulaCheck.Verify, take the block one row and column in).
		/// </summary>
		internal override GridRect GetRange()
		{
			return new GridRect(range.MinRow - 1, range.MinColumn - 1, range.MaxRow, range.MaxColumn);
		}

		/// <summary>The first input cell (r1).</summary>
		internal CellAddress GetFirstInput()
		{
			return firstInput;
		}

		/// <summary>The second input cell (r2, two-dimensional tables).</summary>
		internal CellAddress GetSecondInput()
		{
			return secondInput;
		}

		/// <summary>The row input is used (dtr, or dt2D together with 숨()).</summary>
		internal bool UsesFirstInput()
		{
			return usesFirstInput;
		}

		/// <summary>The column input is used (!dtr, or dt2D together with 셳()).</summary>
		internal bool UsesSecondInput()
		{
			return usesSecondInput;
		}

		internal override ArrayFormulaFlags GetArrayFormulaFlags()
		{
			return ArrayFormulaFlags.DataTable;
		}

		public override bool BaseEquals(Formula2 other)
		{
			DataTableFormula table = other as DataTableFormula;
			return table != null && table.sheet == sheet && table.range.Equals(range) && table.firstInput.Equals(firstInput) && table.secondInput.Equals(secondInput)
				&& table.usesFirstInput == usesFirstInput && table.usesSecondInput == usesSecondInput && table.dqt == dqt && table.dqu == dqu;
		}

		/// <summary>
		/// A data table cell is the table's formula cell evaluated with the input cell(s) set to the
		/// block's row/column headers. The engine cannot be entered again from here, so the cell
		/// takes the result of the last what-if pass (#N/A before the first) and asks the engine for
		/// a pass after this calculation (CalcEngine.RequestDataTable).
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult target)
		{
			state.Engine.calcEngine.RequestDataTable(this);
			CalcValue[] values = results;
			if (values == null || !range.Contains(state.currentRow, state.currentCol))
			{
				target.SetError(ref state, SpreadsheetGear.ValueError.NA);
				return;
			}
			target.CopyFrom(values[(state.currentRow - range.MinRow) * range.ColumnCount + state.currentCol - range.MinColumn]);
		}

		/// <summary>
		/// The what-if pass (CalcEngine.RunDataTables, after a calculation, on its thread): for each
		/// cell of the block the row input takes the header above it and the column input the one
		/// left of it, the workbook is calculated and the formula cell read (the corner for two
		/// inputs, else the header row's or column's cell); the inputs are then put back as they
		/// were, value or formula. True when the calculation was cancelled. A block whose cells
		/// moved (Clone does not move the node yet) gets no results, and its cells are calculated
		/// again (volatile, as after a change of the block's column): they give #N/A.
		/// </summary>
		internal bool Fill(CalcEngine engine)
		{
			if (((CellTable)sheet).GetFormula(range.MinRow, range.MinColumn) != this)
			{
				results = null;
				sheet.MarkColumnChanged(range.MinColumn, false);
				return false;
			}
			int top = range.MinRow - 1;
			int left = range.MinColumn - 1;
			CellAddress columnInput = usesFirstInput ? secondInput : firstInput;
			CellColumn savedRow = usesFirstInput ? Save(firstInput) : null;
			CellColumn savedColumn = usesSecondInput ? Save(columnInput) : null;
			CalcValue[] values = new CalcValue[range.RowCount * range.ColumnCount];
			bool cancelled = false;
			for (int row = range.MinRow, index = 0; row <= range.MaxRow && !cancelled; row++)
			{
				for (int column = range.MinColumn; column <= range.MaxColumn && !cancelled; column++, index++)
				{
					if (usesFirstInput)
					{
						Put(firstInput, ((CellTable)sheet).EnsureColumns(column)[column], top, false);
					}
					if (usesSecondInput)
					{
						Put(columnInput, ((CellTable)sheet).EnsureColumns(left)[left], row, false);
					}
					cancelled = engine.CalculateDataTableStep();
					values[index] = new CalcValue(false);
					((CellTable)sheet).TryCopyAt(usesSecondInput ? top : row, usesFirstInput ? left : column, values[index], false);
				}
			}
			if (usesFirstInput)
			{
				Put(firstInput, savedRow, firstInput.GetRow(), true);
				savedRow.ClearRows(firstInput.GetRow(), 1, false);
			}
			if (usesSecondInput)
			{
				Put(columnInput, savedColumn, columnInput.GetRow(), true);
				savedColumn.ClearRows(columnInput.GetRow(), 1, false);
			}
			if (!cancelled)
			{
				results = values;
			}
			return cancelled;
		}

		/// <summary>A copy of the input cell, value or formula, in a column of its own.</summary>
		private CellColumn Save(CellAddress cell)
		{
			int column = cell.GetColumn();
			CellColumn saved = new CellColumn(sheet, column);
			saved.CopyRange(((CellTable)sheet).EnsureColumns(column)[column], cell.GetRow(), cell.GetRow(), 1, 1, true, true, null, false, false);
			return saved;
		}

		/// <summary>
		/// The input cell takes the source cell (its value, or with formulas a saved cell whole, its
		/// formula queued for calculation), with no undo or event; its column is marked changed, as
		/// Goal Seek sets its input (as holding a formula when one is put back, as the formula
		/// setter marks it).
		/// </summary>
		private void Put(CellAddress cell, CellColumn source, int sourceRow, bool formulas)
		{
			int column = cell.GetColumn();
			((CellTable)sheet).EnsureColumns(column)[column].CopyRange(source, sourceRow, cell.GetRow(), 1, 1, true, formulas, null, true, formulas);
			sheet.MarkColumnChanged(column, formulas && source.GetFormula(sourceRow) != null);
		}

		/// <summary>A copy keeps the node (its references are not moved by a copy context yet).</summary>
		internal override Formula2 Clone(FormulaAdjuster context)
		{
			return this;
		}

		internal override void Rebind(CalcEngine owner)
		{
		}

		/// <summary>
		/// TABLE(r1,r2): the row input, the list separator, the column input, either left empty when
		/// the table has none (a one-input table keeps its input in 쎒()). The cells are written as
		/// the file's r1/r2 hold them (Worksheet.WriteSheetData.cs, GetCellAddress): no $ in A1 style, and in
		/// R1C1 style their own row and column.
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, ITokenTail tail, ref EscapedNameBuffer text)
		{
			text.식("TABLE(");
			if (usesFirstInput)
			{
				AppendInput(ref state, firstInput, ref text);
			}
			text.삾(state.DefaultContext.ListSeparator());
			if (usesSecondInput)
			{
				AppendInput(ref state, usesFirstInput ? secondInput : firstInput, ref text);
			}
			text.삾(')');
		}

		private static void AppendInput(ref CalcEngine.CalcContext state, CellAddress cell, ref EscapedNameBuffer text)
		{
			bool absolute = state.referenceMode != SpreadsheetGear.ReferenceStyle.A1;
			state.Engine.AppendCellReference(cell.GetRow(), cell.GetColumn(), state.currentRow, state.currentCol, absolute, absolute, false, false, state.referenceMode, ref text);
		}
	}
}

internal sealed partial class CalcEngine
{
	/// <summary>
	/// The data table formula of the block firstRow..lastRow x firstColumn..lastColumn (readable
	/// copy: GetFormulaFactory().CreateTableFormula): row/column are the cell that holds it (the
	/// block's first cell), firstInput/secondInput the input cells, usesFirstInput/usesSecondInput
	/// which are used, firstDeleted/secondDeleted their deleted flags.
	/// </summary>
	internal FormulaCore.Formula2 CreateTableFormula(Worksheet sheet, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, CellAddress firstInput, CellAddress secondInput, bool usesFirstInput, bool usesSecondInput, bool firstDeleted, bool secondDeleted)
	{
		sheet.markDirty();
		return Intern(new FormulaCore.DataTableFormula(sheet, new GridRect(firstRow, firstColumn, lastRow, lastColumn), firstInput, secondInput, usesFirstInput, usesSecondInput, firstDeleted, secondDeleted));
	}

	/// <summary>The data tables whose cells were calculated since the last what-if pass.</summary>
	private List<FormulaCore.DataTableFormula> dataTables;

	/// <summary>A what-if pass runs: the table cells it calculates ask for no other.</summary>
	private bool dataTablePass;

	/// <summary>Asks for the table's what-if pass after this calculation (cells calculate in parallel).</summary>
	internal void RequestDataTable(FormulaCore.DataTableFormula table)
	{
		if (dataTablePass)
		{
			return;
		}
		lock (this)
		{
			dataTables = dataTables ?? new List<FormulaCore.DataTableFormula>();
			if (!dataTables.Contains(table))
			{
				dataTables.Add(table);
			}
		}
	}

	/// <summary>
	/// One calculation of the pass, as Recalculate runs one after cells change (CalculateCellAt):
	/// the changed cells and new formulas are taken in first. True when it was cancelled.
	/// </summary>
	internal bool CalculateDataTableStep()
	{
		EnsureUpToDate();
		GetFrame().state.ClearFlags();
		return RunFullCalc();
	}

	/// <summary>
	/// Runs after a calculation that is not nested in another (Recalculate): each table asked for
	/// fills its results (壔.䶉.Fill), then one more calculation, the inputs put back, gives the
	/// table cells (volatile) their results. True when the calculation was cancelled.
	/// </summary>
	private bool RunDataTables()
	{
		List<FormulaCore.DataTableFormula> tables = dataTables;
		if (tables == null)
		{
			return false;
		}
		dataTables = null;
		dataTablePass = true;
		try
		{
			foreach (FormulaCore.DataTableFormula table in tables)
			{
				if (table.Fill(this))
				{
					return true;
				}
			}
			return CalculateDataTableStep();
		}
		finally
		{
			dataTablePass = false;
		}
	}
}
