internal partial class 壔
{
	/// <summary>
	/// The change of a cell move (insert/delete cells, rows or columns; V0 sg_썋.쌉): the cells of
	/// the area top..bottom x left..right move by rowOffset/columnOffset. Worksheet.2/3 make it and
	/// run it (쀉()) after the sheet's own stores moved; shapes and comments
	/// (ShapeFactory.7 ApplyRangeChange, Comment.AdjustReferences) move their cells with 뽔(ref rect).
	/// Written from its callers (no build holds it). Not done yet: the formula-reference overrides
	/// (氣/泪/湸/漿/瀆/烍/熔 of 䳏, as 䶄 has them for copies) and 涱(漿) (壔.漿 is declared nowhere),
	/// so formulas are not adjusted by it yet.
	/// </summary>
	internal class 丹 : 䳏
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

		internal 丹(Worksheet sheet, int top, int left, int bottom, int right, int rowOffset, int columnOffset)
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
		internal Worksheet 뽔()
		{
			return sheet;
		}

		/// <summary>Runs the change over every workbook of the set (their formulas, names, shapes).</summary>
		internal void 쀉()
		{
			죜().Host.BroadcastFormulaUpdate(this);
		}

		/// <summary>
		/// A formula of a shape, rule or validation through this change, as the move visitors of
		/// another build do it (V4 珩): the formula is cloned through this visitor's node overrides.
		/// </summary>
		internal override 壔.Formula2 䪰(Worksheet sheet, int row, int column, int count, bool inBlock, 矰 kind, 壔.Formula2 formula)
		{
			return formula.Clone(this);
		}

		/// <summary>Moves a rectangle with the cells; false when the move does not touch it.</summary>
		internal bool 뽔(ref GridRect rect)
		{
			return 뽔(ref rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped);
		}

		/// <summary>
		/// Moves a rectangle with the cells. A move along one axis (rows or columns) adjusts each
		/// edge that lies in the moved area; an edge in a deleted band is clipped to the band's
		/// border (the out flag says so); a move on both axes moves the rectangle only when it lies
		/// wholly in the area. False when the rectangle is not touched.
		/// </summary>
		internal bool 뽔(ref GridRect rect, out bool topClipped, out bool leftClipped, out bool bottomClipped, out bool rightClipped)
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
		/// Edges pushed past max stop there (clipped).
		/// </summary>
		private static bool MoveSpan(ref int first, ref int last, int start, int end, int offset, int max, out bool firstClipped, out bool lastClipped)
		{
			firstClipped = lastClipped = false;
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
			if (last >= start && last <= end)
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
			if (newLast < newFirst)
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
