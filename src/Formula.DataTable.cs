using System;

internal partial class 壔
{
	/// <summary>
	/// The formula of a data table's result cells (Excel's TABLE(r1, r2), <f t="dataTable">, BIFF
	/// TABLE record): one node shared by the block range (뽔()), with the row/column input cells
	/// (쎒() r1, 식() r2), which inputs are used (셳() the row input r1, 숨() the column input; both
	/// = two-dimensional) and whether each input reference was deleted (dqt, dqu).
	/// Written from its callers (Worksheet.5.cs/Worksheet.13.cs/Decompiled.cs create it through
	/// CalcEngine.뽔(13 args), Worksheet.7.cs writes it back); no build holds it.
	/// Not done yet: the what-if evaluation (Calc gives #N/A, see there).
	/// </summary>
	internal sealed class 䶉 : Formula2
	{
		private readonly GridRect range;

		private readonly 龈 firstInput;

		private readonly 龈 secondInput;

		private readonly bool usesFirstInput;

		private readonly bool usesSecondInput;

		/// <summary>The first input reference (r1) was deleted (del1).</summary>
		internal readonly bool dqt;

		/// <summary>The second input reference (r2) was deleted (del2).</summary>
		internal readonly bool dqu;

		internal 䶉(GridRect range, 龈 firstInput, 龈 secondInput, bool usesFirstInput, bool usesSecondInput, bool firstDeleted, bool secondDeleted)
			: base(儍.쀉.삾, 0, 0)
		{
			this.range = range;
			this.firstInput = firstInput;
			this.secondInput = secondInput;
			this.usesFirstInput = usesFirstInput;
			this.usesSecondInput = usesSecondInput;
			dqt = firstDeleted;
			dqu = secondDeleted;
		}

		/// <summary>The table's result block.</summary>
		internal GridRect 뽔()
		{
			return range;
		}

		/// <summary>The first input cell (r1).</summary>
		internal 龈 쎒()
		{
			return firstInput;
		}

		/// <summary>The second input cell (r2, two-dimensional tables).</summary>
		internal 龈 식()
		{
			return secondInput;
		}

		/// <summary>The row input is used (dtr, or dt2D together with 숨()).</summary>
		internal bool 셳()
		{
			return usesFirstInput;
		}

		/// <summary>The column input is used (!dtr, or dt2D together with 셳()).</summary>
		internal bool 숨()
		{
			return usesSecondInput;
		}

		internal override ArrayFormulaFlags 屝()
		{
			return ArrayFormulaFlags.쀉;
		}

		public override bool 壔(Formula2 other)
		{
			䶉 table = other as 䶉;
			return table != null && table.range.Equals(range) && table.firstInput.Equals(firstInput) && table.secondInput.Equals(secondInput)
				&& table.usesFirstInput == usesFirstInput && table.usesSecondInput == usesSecondInput && table.dqt == dqt && table.dqu == dqu;
		}

		/// <summary>
		/// Not written yet: a data table cell is the table's formula cell evaluated with the input
		/// cell(s) set to the row/column headers of the block; until then the cells give #N/A.
		/// </summary>
		internal override void Calc(ref CalcEngine.CalcContext state, 凇 target)
		{
			target.SetError(ref state, SpreadsheetGear.ValueError.NA);
		}

		/// <summary>A copy keeps the node (its references are not moved by a copy context yet).</summary>
		internal override Formula2 Clone(䳏 context)
		{
			return this;
		}

		internal override void 浕(CalcEngine owner)
		{
		}

		/// <summary>
		/// TABLE(r1,r2): the row input, the list separator, the column input, either left empty when
		/// the table has none (a one-input table keeps its input in 쎒()). The cells are written as
		/// the file's r1/r2 hold them (Worksheet.7.cs, GetCellAddress): no $ in A1 style, and in
		/// R1C1 style their own row and column.
		/// </summary>
		internal override void AppendText(ref CalcEngine.CalcContext state, 庢 tail, ref EscapedNameBuffer text)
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

		private static void AppendInput(ref CalcEngine.CalcContext state, 龈 cell, ref EscapedNameBuffer text)
		{
			bool absolute = state.referenceMode != SpreadsheetGear.ReferenceStyle.A1;
			state.Engine.AppendCellReference(cell.삾(), cell.쑇(), state.currentRow, state.currentCol, absolute, absolute, false, false, state.referenceMode, ref text);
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
	internal 壔.Formula2 뽔(Worksheet sheet, int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn, 龈 firstInput, 龈 secondInput, bool usesFirstInput, bool usesSecondInput, bool firstDeleted, bool secondDeleted)
	{
		sheet.markDirty();
		return Intern(new 壔.䶉(new GridRect(firstRow, firstColumn, lastRow, lastColumn), firstInput, secondInput, usesFirstInput, usesSecondInput, firstDeleted, secondDeleted));
	}
}
