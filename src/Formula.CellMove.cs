internal partial class FormulaCore
{
	/// <summary>
	/// The change of a cell move (insert/delete cells, rows or columns; V0 sg_썋.쌉): the cells of
	/// the area top..bottom x left..right move by rowOffset/columnOffset. Worksheet.2/3 make it and
	/// run it (쀉()) after the sheet's own stores moved; shapes and comments
	/// (ShapeFactory.7 ApplyRangeChange, Comment.AdjustReferences) move their cells with 뽔(ref rect).
	/// Written from its callers (V4's 寐, sg__.6.6.cs, is the same move over that build's store). The
	/// cells' formulas are walked (䧻) and their areas (氣, 泪), cells (MoveCell) and array ranges
	/// (MoveArray) on the sheet moved; not done yet: the name overrides (湸/漿 of 䳏, as 䶄 has them
	/// for copies).
	/// </summary>
	internal class CellMoveChange : FormulaAdjuster
	{
		private const int MaxRow = 1048575;

		private const int MaxColumn = 16383;

		private readonly Worksheet sheet;

		private readonly int top;

		private readonly int left;

		private readonly int bottom;

		private readonly int right;

		private readonly int rowOffset;

		private readonly int columnOffset;

		private Worksheet cellSheet;

		private int cellRow;

		private int cellColumn;

		private int newRow;

		private int newColumn;

		private readonly System.Collections.Generic.List<CellColumn.Navigator> changedCells = new System.Collections.Generic.List<CellColumn.Navigator>();

		private readonly System.Collections.Generic.List<Formula2> changedFormulas = new System.Collections.Generic.List<Formula2>();

		internal CellMoveChange(Worksheet sheet, int top, int left, int bottom, int right, int rowOffset, int columnOffset)
			: base(sheet.ckd.ḥ(), sheet.ckd)
		{
			this.sheet = sheet;
			this.top = top;
			this.left = left;
			this.bottom = bottom;
			this.right = right;
			this.rowOffset = rowOffset;
			this.columnOffset = columnOffset;
		}

		/// <summary>The sheet whose cells move.</summary>
		internal Worksheet GetSheet()
		{
			return sheet;
		}

		/// <summary>
		/// Runs the change over the engine's chains of formulas not yet calculated (new ones and the
		/// root's, as V4's move walks the engine's chains first) and every workbook of the set (their
		/// formulas, names, shapes). Until the moved cells' formulas are set, a moved name marks what
		/// uses it and calculates nothing (isMoving): that waits for a read after the move.
		/// </summary>
		internal void Apply()
		{
			GetSourceEngine().ColumnRange.Visit(this);
			GetSourceEngine().RootUnit.Visit(this);
			GetSourceEngine().isMoving = true;
			GetSourceEngine().Host.BroadcastFormulaUpdate(this);
			for (int i = 0; i < changedCells.Count; i++)
			{
				changedCells[i].SetFormula(changedFormulas[i]);
			}
			GetSourceEngine().isMoving = false;
		}

		/// <summary>
		/// One formula cell of a chain (CalcChain.Visit): its formula is seen from the place the
		/// cell had before the move and cloned through this change; a changed one is set once the
		/// walk is done. The cursor steps to the next cell.
		/// </summary>
		internal override void VisitCell(ref CellColumn.Navigator cursor)
		{
			CellColumn.Navigator cell = cursor;
			cursor = cursor.Next();
			Place(cell.GetWorksheet(), cell.GetRow(), cell.GetEpoch(), true);
			Formula2 formula = cell.GetFormula();
			Formula2 moved = formula.Clone(this);
			if (moved != formula)
			{
				changedCells.Add(cell);
				changedFormulas.Add(moved);
			}
		}

		/// <summary>
		/// A formula placed at row, column of a sheet (a chart series', a control's link, a
		/// validation's or conditional format's; V4's move places it the same way): cloned through
		/// this change as a cell's formula there, with the given scope. A relative place stands where
		/// the move put it.
		/// </summary>
		internal override Formula2 AdjustFormulaAt(Worksheet target, int row, int column, int count, bool relative, FormulaScope scope, Formula2 formula)
		{
			Place(target, row, column, relative);
			FormulaScope cellScope = djb;
			djb = scope;
			Formula2 moved = formula.Clone(this);
			djb = cellScope;
			return moved;
		}

		/// <summary>
		/// Sets the place a formula is seen from: newRow/newColumn where it stands, cellRow/cellColumn
		/// where it stood before the move (moved: the place lies in the moved area and went with it).
		/// </summary>
		private void Place(Worksheet target, int row, int column, bool moved)
		{
			cellSheet = target;
			newRow = cellRow = row;
			newColumn = cellColumn = column;
			if (moved && cellSheet == sheet && cellColumn >= left && cellColumn <= right && cellRow >= top + System.Math.Max(rowOffset, 0) && cellRow <= bottom)
			{
				cellRow -= rowOffset;
			}
			if (moved && cellSheet == sheet && cellRow >= top && cellRow <= bottom && cellColumn >= left + System.Math.Max(columnOffset, 0) && cellColumn <= right)
			{
				cellColumn -= columnOffset;
			}
		}

		/// <summary>
		/// A cell reference (SheetCellReference.Clone hands it here) on the sheet whose cells move:
		/// as 氣 does for an area; a deleted cell becomes #REF!. One through a sheet entry moves on
		/// the entry's sheet.
		/// </summary>
		internal Formula2 MoveCell(SheetCellReference reference, Worksheet target, int row, bool rowRelative, int column, bool columnRelative, bool option)
		{
			ExternalReference external = reference as ExternalReference;
			if (external != null)
			{
				return MoveCell(reference, external.externalSheet, row, rowRelative, column, columnRelative, option);
			}
			int oldRow = rowRelative ? (row + cellRow) & MaxRow : row;
			int oldColumn = columnRelative ? (column + cellColumn) & MaxColumn : column;
			GridRect rect = new GridRect(oldRow, oldColumn, oldRow, oldColumn);
			if ((target ?? cellSheet) == sheet && MoveRect(ref rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped) && ((topClipped && bottomClipped) || (leftClipped && rightClipped)))
			{
				return Intern(new DeletedCellNode(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)42, reference.GetCategory())));
			}
			int newCellRow = rowRelative ? (rect.MinRow - newRow) & MaxRow : rect.MinRow;
			int newCellColumn = columnRelative ? (rect.MinColumn - newColumn) & MaxColumn : rect.MinColumn;
			if (newCellRow == row && newCellColumn == column)
			{
				return reference;
			}
			return Intern(GetTargetEngine().CreateReference(reference.GetCode(), target, newCellRow, rowRelative, newCellColumn, columnRelative, option));
		}

		/// <summary>
		/// A cell reference through a sheet entry: as the other MoveCell when the entry names the one
		/// sheet whose cells move; a deleted one keeps its entry (#REF!).
		/// </summary>
		internal Formula2 MoveCell(SheetCellReference reference, ExternSheetEntry entry, int row, bool rowRelative, int column, bool columnRelative, bool option)
		{
			int oldRow = rowRelative ? (row + cellRow) & MaxRow : row;
			int oldColumn = columnRelative ? (column + cellColumn) & MaxColumn : column;
			GridRect rect = new GridRect(oldRow, oldColumn, oldRow, oldColumn);
			if (entry.GetFirstWorksheet() == sheet && entry.GetLastWorksheet() == sheet && MoveRect(ref rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped) && ((topClipped && bottomClipped) || (leftClipped && rightClipped)))
			{
				return Intern(new NumericLiteralNode(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)60, reference.GetCategory()), entry));
			}
			int newCellRow = rowRelative ? (rect.MinRow - newRow) & MaxRow : rect.MinRow;
			int newCellColumn = columnRelative ? (rect.MinColumn - newColumn) & MaxColumn : rect.MinColumn;
			if (newCellRow == row && newCellColumn == column)
			{
				return reference;
			}
			return Intern(GetTargetEngine().CreateReference(reference.GetCode(), entry, newCellRow, rowRelative, newCellColumn, columnRelative, option));
		}

		/// <summary>
		/// An array formula's node (忦.Clone hands it here): its range moves with the cells (as V4's
		/// move does with its array node), and its formula, seen from the range's first cell, moves
		/// as a cell's formula does from there.
		/// </summary>
		internal Formula2 MoveArray(RangeFormula array, Worksheet target, GridRect range, Formula2 formula)
		{
			GridRect moved = range;
			if (target == sheet)
			{
				MoveRect(ref moved);
			}
			int row = cellRow, column = cellColumn, movedRow = newRow, movedColumn = newColumn;
			cellRow = range.MinRow;
			cellColumn = range.MinColumn;
			newRow = moved.MinRow;
			newColumn = moved.MinColumn;
			Formula2 mapped = formula.Clone(this);
			cellRow = row;
			cellColumn = column;
			newRow = movedRow;
			newColumn = movedColumn;
			if (mapped == formula && moved.Equals(range))
			{
				return array;
			}
			return Intern(new RangeFormula(target, moved, mapped));
		}

		/// <summary>
		/// An area on the formula's own sheet: its edges move with the cells (MoveArea); an area
		/// whose cells were all deleted becomes #REF!.
		/// </summary>
		internal override Formula2 AdjustArea(SheetAreaReference area)
		{
			int firstRow = area.GetFirstRow(), firstColumn = area.GetFirstColumn(), lastRow = area.GetLastRow(), lastColumn = area.GetLastColumn();
			if (!MoveArea(cellSheet, area.IsFirstRowRelative(), ref firstRow, area.IsFirstColumnRelative(), ref firstColumn, area.IsLastRowRelative(), ref lastRow, area.IsLastColumnRelative(), ref lastColumn))
			{
				return Intern(new DeletedAreaReferenceNode(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)43, area.GetCategory())));
			}
			if (firstRow == area.GetFirstRow() && firstColumn == area.GetFirstColumn() && lastRow == area.GetLastRow() && lastColumn == area.GetLastColumn())
			{
				return area;
			}
			return Intern(GetTargetEngine().CreateAreaReference(area.GetCode(), cellSheet, firstRow, area.IsFirstRowRelative(), firstColumn, area.IsFirstColumnRelative(), lastRow, area.IsLastRowRelative(), lastColumn, area.IsLastColumnRelative(), djb));
		}

		/// <summary>
		/// An area through a sheet entry: as 氣 on the entry's sheet when it names one sheet (a span
		/// of sheets keeps its cells); a deleted one keeps its entry (#REF!).
		/// </summary>
		internal override Formula2 AdjustExternalArea(ExternalAreaReferenceNode area)
		{
			ExternSheetEntry entry = area.GetExternalSheet();
			int firstRow = area.GetFirstRow(), firstColumn = area.GetFirstColumn(), lastRow = area.GetLastRow(), lastColumn = area.GetLastColumn();
			if (!MoveArea(entry.GetFirstWorksheet() == entry.GetLastWorksheet() ? entry.GetFirstWorksheet() : null, area.IsFirstRowRelative(), ref firstRow, area.IsFirstColumnRelative(), ref firstColumn, area.IsLastRowRelative(), ref lastRow, area.IsLastColumnRelative(), ref lastColumn))
			{
				return Intern(new NumericLiteralNode(Formula2.GetBaseHashCode((FormulaTokens.FormulaTokenCode)61, area.GetCategory()), entry));
			}
			if (firstRow == area.GetFirstRow() && firstColumn == area.GetFirstColumn() && lastRow == area.GetLastRow() && lastColumn == area.GetLastColumn())
			{
				return area;
			}
			return Intern(GetTargetEngine().CreateExternalAreaReference(area.GetCode(), entry, firstRow, area.IsFirstRowRelative(), firstColumn, area.IsFirstColumnRelative(), lastRow, area.IsLastRowRelative(), lastColumn, area.IsLastColumnRelative(), djb));
		}

		/// <summary>
		/// Moves an area on the target sheet: its edges, placed from the cell's old place, move with
		/// the cells (뽔(ref rect)) and are stored again from the cell's new place. False when the
		/// move deleted all of its cells.
		/// </summary>
		private bool MoveArea(Worksheet target, bool firstRowRelative, ref int firstRow, bool firstColumnRelative, ref int firstColumn, bool lastRowRelative, ref int lastRow, bool lastColumnRelative, ref int lastColumn)
		{
			GridRect rect = new GridRect(firstRowRelative ? (firstRow + cellRow) & MaxRow : firstRow, firstColumnRelative ? (firstColumn + cellColumn) & MaxColumn : firstColumn, lastRowRelative ? (lastRow + cellRow) & MaxRow : lastRow, lastColumnRelative ? (lastColumn + cellColumn) & MaxColumn : lastColumn);
			if (target == sheet && MoveRect(ref rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped) && ((topClipped && bottomClipped) || (leftClipped && rightClipped)))
			{
				return false;
			}
			firstRow = firstRowRelative ? (rect.MinRow - newRow) & MaxRow : rect.MinRow;
			firstColumn = firstColumnRelative ? (rect.MinColumn - newColumn) & MaxColumn : rect.MinColumn;
			lastRow = lastRowRelative ? (rect.MaxRow - newRow) & MaxRow : rect.MaxRow;
			lastColumn = lastColumnRelative ? (rect.MaxColumn - newColumn) & MaxColumn : rect.MaxColumn;
			return true;
		}

		/// <summary>Moves a rectangle with the cells; false when the move does not touch it.</summary>
		internal bool MoveRect(ref GridRect rect)
		{
			return MoveRect(ref rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped);
		}

		/// <summary>
		/// Moves a rectangle with the cells. A move along one axis (rows or columns) adjusts each
		/// edge that lies in the moved area; an edge in a deleted band is clipped to the band's
		/// border (the out flag says so); a move on both axes moves the rectangle only when it lies
		/// wholly in the area. False when the rectangle is not touched.
		/// </summary>
		internal bool MoveRect(ref GridRect rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped)
		{
			topClipped = leftClipped = bottomClipped = rightClipped = false;
			if (rowOffset != 0 && columnOffset != 0)
			{
				if (rect.MinRow < top || rect.MaxRow > bottom || rect.MinColumn < left || rect.MaxColumn > right)
				{
					return false;
				}
				rect = new GridRect(Clamp(rect.MinRow + rowOffset, MaxRow), Clamp(rect.MinColumn + columnOffset, MaxColumn), Clamp(rect.MaxRow + rowOffset, MaxRow), Clamp(rect.MaxColumn + columnOffset, MaxColumn));
				return true;
			}
			if (rowOffset != 0)
			{
				if (rect.MinColumn < left || rect.MaxColumn > right)
				{
					return false;
				}
				int first = rect.MinRow;
				int last = rect.MaxRow;
				if (!MoveSpan(ref first, ref last, top, bottom, rowOffset, MaxRow, out topClipped, out bottomClipped))
				{
					return false;
				}
				rect = new GridRect(first, rect.MinColumn, last, rect.MaxColumn);
				return true;
			}
			if (columnOffset != 0)
			{
				if (rect.MinRow < top || rect.MaxRow > bottom)
				{
					return false;
				}
				int first = rect.MinColumn;
				int last = rect.MaxColumn;
				if (!MoveSpan(ref first, ref last, left, right, columnOffset, MaxColumn, out leftClipped, out rightClipped))
				{
					return false;
				}
				rect = new GridRect(rect.MinRow, first, rect.MaxRow, last);
				return true;
			}
			return false;
		}

		private static int Clamp(int value, int max)
		{
			return value < 0 ? 0 : (value > max ? max : value);
		}

		/// <summary>
		/// Moves first..last along one axis: edges in start..end move by offset; with a negative
		/// offset the band start..start-offset-1 is deleted (as the sheet's stores take it: what
		/// lands before start was in it) and an edge in it goes to the band's border (clipped).
		/// Edges pushed past max stop there (clipped). As V4's move (寐) has it, a whole span (all
		/// rows of whole columns, all columns of whole rows) stays whole unless the move spans all of
		/// them, and an edge at max keeps its place.
		/// </summary>
		private static bool MoveSpan(ref int first, ref int last, int start, int end, int offset, int max, out bool firstClipped, out bool lastClipped)
		{
			firstClipped = lastClipped = false;
			if (first == 0 && last == max && System.Math.Abs(offset) != max + 1)
			{
				return false;
			}
			int newFirst = first;
			int newLast = last;
			if (first >= start && first <= end)
			{
				newFirst = first + offset;
				if (newFirst < start)
				{
					newFirst = start;
					firstClipped = true;
				}
			}
			if (last >= start && last <= end && last != max)
			{
				newLast = last + offset;
				if (newLast < start)
				{
					newLast = start - 1;
					lastClipped = true;
				}
			}
			if (newFirst > max)
			{
				newFirst = max;
				firstClipped = true;
			}
			if (newLast > max)
			{
				newLast = max;
				lastClipped = true;
			}
			if (newLast < newFirst && !lastClipped)
			{
				newLast = newFirst;
			}
			if (newFirst == first && newLast == last && !firstClipped && !lastClipped)
			{
				return false;
			}
			first = newFirst;
			last = newLast;
			return true;
		}
	}
}
