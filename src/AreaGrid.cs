/// <summary>
/// A set of cells of a grid of columns 0 to maxColumn and rows 0 to maxRow, kept as areas that do
/// not overlap: 식 adds an area, 쀉 takes one away, and AreaCursor reads the areas in turn. Members
/// take the column before the row.
/// </summary>
internal partial class AreaGrid
{
	private readonly int maxColumn;

	private readonly int maxRow;

	private GridRect[] areas = new GridRect[4];

	private int count;

	internal AreaGrid(int maxColumn, int maxRow)
	{
		this.maxColumn = maxColumn;
		this.maxRow = maxRow;
	}

	/// <summary>
	/// Adds columns firstColumn to lastColumn of rows firstRow to lastRow, cut to the grid; cells
	/// already in the set are not added twice.
	/// </summary>
	internal void AddArea(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		if (firstColumn < 0)
		{
			firstColumn = 0;
		}
		if (firstRow < 0)
		{
			firstRow = 0;
		}
		if (lastColumn > maxColumn)
		{
			lastColumn = maxColumn;
		}
		if (lastRow > maxRow)
		{
			lastRow = maxRow;
		}
		if (firstColumn > lastColumn || firstRow > lastRow)
		{
			return;
		}
		Remove(firstColumn, firstRow, lastColumn, lastRow);
		Append(new GridRect(firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>Takes columns firstColumn to lastColumn of rows firstRow to lastRow out of the set.</summary>
	internal void RemoveArea(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		Remove(firstColumn, firstRow, lastColumn, lastRow);
	}

	/// <summary>Takes the cells of area out of the set.</summary>
	internal void RemoveArea(GridRect area)
	{
		Remove(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
	}

	/// <summary>Whether the cell at column and row is in the set.</summary>
	internal bool Contains(int column, int row)
	{
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			if (row >= area.MinRow && row <= area.MaxRow && column >= area.MinColumn && column <= area.MaxColumn)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Adds every area of other to the set.</summary>
	internal void UnionWith(AreaGrid other)
	{
		GridRect[] otherAreas = other.areas;
		int otherCount = other.count;
		for (int i = 0; i < otherCount; i++)
		{
			GridRect area = otherAreas[i];
			AddArea(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
		}
	}

	/// <summary>Adds every area of other to the set (a copy of other's areas into an empty set).</summary>
	internal void 쎒(AreaGrid other)
	{
		UnionWith(other);
	}

	/// <summary>Takes every area of other out of the set.</summary>
	internal void ExceptWith(AreaGrid other)
	{
		GridRect[] otherAreas = other.areas;
		int otherCount = other.count;
		for (int i = 0; i < otherCount; i++)
		{
			RemoveArea(otherAreas[i]);
		}
	}

	/// <summary>Whether the set and other share a cell.</summary>
	internal bool Overlaps(AreaGrid other)
	{
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			for (int j = 0; j < other.count; j++)
			{
				GridRect otherArea = other.areas[j];
				if (area.MinRow <= otherArea.MaxRow && otherArea.MinRow <= area.MaxRow && area.MinColumn <= otherArea.MaxColumn && otherArea.MinColumn <= area.MaxColumn)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>Whether the set holds a cell of columns firstColumn to lastColumn of rows firstRow to lastRow.</summary>
	internal bool Intersects(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			if (area.MinRow <= lastRow && firstRow <= area.MaxRow && area.MinColumn <= lastColumn && firstColumn <= area.MaxColumn)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Keeps only the cells that other holds too.</summary>
	internal void IntersectWith(AreaGrid other)
	{
		GridRect[] kept = new GridRect[4];
		int keptCount = 0;
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			for (int j = 0; j < other.count; j++)
			{
				GridRect otherArea = other.areas[j];
				int firstRow = System.Math.Max(area.MinRow, otherArea.MinRow);
				int lastRow = System.Math.Min(area.MaxRow, otherArea.MaxRow);
				int firstColumn = System.Math.Max(area.MinColumn, otherArea.MinColumn);
				int lastColumn = System.Math.Min(area.MaxColumn, otherArea.MaxColumn);
				if (firstRow <= lastRow && firstColumn <= lastColumn)
				{
					AppendTo(ref kept, ref keptCount, new GridRect(firstRow, firstColumn, lastRow, lastColumn));
				}
			}
		}
		areas = kept;
		count = keptCount;
	}

	/// <summary>Whether the set holds every cell of area.</summary>
	internal bool ContainsAll(ref GridRect area)
	{
		AreaGrid rest = new AreaGrid(maxColumn, maxRow);
		rest.AddArea(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
		for (int i = 0; i < count && !rest.IsEmpty(); i++)
		{
			rest.RemoveArea(areas[i]);
		}
		return rest.IsEmpty();
	}

	/// <summary>The smallest area that holds every cell of the set (left as it is when the set is empty).</summary>
	internal void GetBounds(ref GridRect bounds)
	{
		if (count == 0)
		{
			return;
		}
		int firstRow = areas[0].MinRow;
		int firstColumn = areas[0].MinColumn;
		int lastRow = areas[0].MaxRow;
		int lastColumn = areas[0].MaxColumn;
		for (int i = 1; i < count; i++)
		{
			firstRow = System.Math.Min(firstRow, areas[i].MinRow);
			firstColumn = System.Math.Min(firstColumn, areas[i].MinColumn);
			lastRow = System.Math.Max(lastRow, areas[i].MaxRow);
			lastColumn = System.Math.Max(lastColumn, areas[i].MaxColumn);
		}
		bounds = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>Empties the set.</summary>
	internal void Clear()
	{
		count = 0;
	}

	/// <summary>Whether the set holds a cell of area.</summary>
	internal bool Intersects(GridRect area)
	{
		return Intersects(area.MinColumn, area.MinRow, area.MaxColumn, area.MaxRow);
	}

	/// <summary>
	/// Copies the cells of source that lie in the source block onto the target block, as a paste
	/// does: the source block repeats over the target block, and what falls outside the target block
	/// or the grid (lastColumnLimit, lastRowLimit) is cut off.
	/// </summary>
	internal void PasteFrom(AreaGrid source, int sourceColumn1, int sourceRow1, int sourceColumn2, int sourceRow2, int targetColumn1, int targetRow1, int targetColumn2, int targetRow2, int lastColumnLimit, int lastRowLimit)
	{
		int height = sourceRow2 - sourceRow1 + 1;
		int width = sourceColumn2 - sourceColumn1 + 1;
		for (int i = 0; i < source.count; i++)
		{
			GridRect area = source.areas[i];
			int firstRow = System.Math.Max(area.MinRow, sourceRow1);
			int lastRow = System.Math.Min(area.MaxRow, sourceRow2);
			int firstColumn = System.Math.Max(area.MinColumn, sourceColumn1);
			int lastColumn = System.Math.Min(area.MaxColumn, sourceColumn2);
			if (firstRow > lastRow || firstColumn > lastColumn)
			{
				continue;
			}
			for (int row = targetRow1; row <= targetRow2; row += height)
			{
				for (int column = targetColumn1; column <= targetColumn2; column += width)
				{
					AddArea(firstColumn - sourceColumn1 + column, firstRow - sourceRow1 + row, System.Math.Min(System.Math.Min(lastColumn - sourceColumn1 + column, targetColumn2), lastColumnLimit), System.Math.Min(System.Math.Min(lastRow - sourceRow1 + row, targetRow2), lastRowLimit));
				}
			}
		}
	}

	/// <summary>
	/// The set after the cells of the block row1..row2 by column1..column2 move by rowOffset and
	/// columnOffset (rows first, as the rule and validation lists pass them), as cells move when
	/// rows or columns are inserted or deleted or a block is moved: the moved block replaces what
	/// lay where it lands, cells moved past the grid are dropped, and the other cells stay. For a
	/// delete (negative offsets) the block given begins with the deleted band (row1..row1 -
	/// rowOffset - 1, column alike, as the hyperlinks count it), whose cells go; the cells after it
	/// move into it, and the areas that then line up are joined.
	/// </summary>
	internal AreaGrid MoveBlock(int row1, int column1, int row2, int column2, int rowOffset, int columnOffset)
	{
		row1 -= System.Math.Min(rowOffset, 0);
		column1 -= System.Math.Min(columnOffset, 0);
		AreaGrid result = new AreaGrid(maxColumn, maxRow);
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			AreaGrid outside = new AreaGrid(maxColumn, maxRow);
			outside.Append(area);
			outside.Remove(column1, row1, column2, row2);
			outside.Remove(column1 + columnOffset, row1 + rowOffset, column2 + columnOffset, row2 + rowOffset);
			result.UnionWith(outside);
			int firstRow = System.Math.Max(area.MinRow, row1);
			int lastRow = System.Math.Min(area.MaxRow, row2);
			int firstColumn = System.Math.Max(area.MinColumn, column1);
			int lastColumn = System.Math.Min(area.MaxColumn, column2);
			if (firstRow <= lastRow && firstColumn <= lastColumn)
			{
				result.AddArea(firstColumn + columnOffset, firstRow + rowOffset, lastColumn + columnOffset, lastRow + rowOffset);
			}
		}
		if (rowOffset < 0 || columnOffset < 0)
		{
			result.Join();
		}
		return result;
	}

	/// <summary>The set after a block of cells moves, as 쀉(int, int, int, int, int, int) gives it.</summary>
	internal AreaGrid 뽔(int row1, int column1, int row2, int column2, int rowOffset, int columnOffset)
	{
		return MoveBlock(row1, column1, row2, column2, rowOffset, columnOffset);
	}

	/// <summary>Whether the set holds no cell.</summary>
	internal bool IsEmpty()
	{
		return count == 0;
	}

	/// <summary>
	/// The first row of firstRow..lastRow at which the set holds the cell of column, or lastRow + 1
	/// when it holds none there (RuleComparer.뽔(int, int, int): rows before it may be treated
	/// alike, as no conditional format covers them).
	/// </summary>
	internal int FindFirstRowInColumn(int firstRow, int lastRow, int column)
	{
		int result = lastRow + 1;
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			if (column >= area.MinColumn && column <= area.MaxColumn && area.MaxRow >= firstRow && area.MinRow < result)
			{
				result = area.MinRow > firstRow ? area.MinRow : firstRow;
				if (result == firstRow)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>The number of areas the set is kept as.</summary>
	internal int Count()
	{
		return count;
	}

	/// <summary>
	/// The number of areas; with validOnly, only those GridRect.IsValid accepts, as the writers
	/// that skip the others count them (a validation's area count).
	/// </summary>
	internal int CountAreas(bool validOnly)
	{
		if (!validOnly)
		{
			return count;
		}
		int result = 0;
		for (int i = 0; i < count; i++)
		{
			if (areas[i].IsValid())
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Each area that overlaps the given one is replaced by the parts of it that lie outside: the
	/// rows above, the rows below, and left and right of it within the shared rows.
	/// </summary>
	private void Remove(int firstColumn, int firstRow, int lastColumn, int lastRow)
	{
		GridRect[] kept = null;
		int keptCount = 0;
		for (int i = 0; i < count; i++)
		{
			GridRect area = areas[i];
			if (area.MaxRow < firstRow || area.MinRow > lastRow || area.MaxColumn < firstColumn || area.MinColumn > lastColumn)
			{
				if (kept != null)
				{
					AppendTo(ref kept, ref keptCount, area);
				}
				continue;
			}
			if (kept == null)
			{
				kept = new GridRect[count + 4];
				System.Array.Copy(areas, kept, i);
				keptCount = i;
			}
			int top = System.Math.Max(area.MinRow, firstRow);
			int bottom = System.Math.Min(area.MaxRow, lastRow);
			if (area.MinRow < firstRow)
			{
				AppendTo(ref kept, ref keptCount, new GridRect(area.MinRow, area.MinColumn, firstRow - 1, area.MaxColumn));
			}
			if (area.MinColumn < firstColumn)
			{
				AppendTo(ref kept, ref keptCount, new GridRect(top, area.MinColumn, bottom, firstColumn - 1));
			}
			if (area.MaxColumn > lastColumn)
			{
				AppendTo(ref kept, ref keptCount, new GridRect(top, lastColumn + 1, bottom, area.MaxColumn));
			}
			if (area.MaxRow > lastRow)
			{
				AppendTo(ref kept, ref keptCount, new GridRect(lastRow + 1, area.MinColumn, area.MaxRow, area.MaxColumn));
			}
		}
		if (kept != null)
		{
			areas = kept;
			count = keptCount;
		}
	}

	/// <summary>
	/// Joins two areas of the same rows whose columns meet, or of the same columns whose rows meet,
	/// into one, until no two do; the joined area keeps the first one's place.
	/// </summary>
	private void Join()
	{
		for (int i = 0; i < count; i++)
		{
			for (int j = i + 1; j < count; j++)
			{
				GridRect a = areas[i];
				GridRect b = areas[j];
				if ((a.MinRow == b.MinRow && a.MaxRow == b.MaxRow && (a.MaxColumn + 1 == b.MinColumn || b.MaxColumn + 1 == a.MinColumn)) || (a.MinColumn == b.MinColumn && a.MaxColumn == b.MaxColumn && (a.MaxRow + 1 == b.MinRow || b.MaxRow + 1 == a.MinRow)))
				{
					areas[i] = new GridRect(System.Math.Min(a.MinRow, b.MinRow), System.Math.Min(a.MinColumn, b.MinColumn), System.Math.Max(a.MaxRow, b.MaxRow), System.Math.Max(a.MaxColumn, b.MaxColumn));
					System.Array.Copy(areas, j + 1, areas, j, count - j - 1);
					count--;
					i = -1;
					break;
				}
			}
		}
	}

	private void Append(GridRect area)
	{
		AppendTo(ref areas, ref count, area);
	}

	private static void AppendTo(ref GridRect[] list, ref int listCount, GridRect area)
	{
		if (listCount == list.Length)
		{
			System.Array.Resize(ref list, list.Length * 2);
		}
		list[listCount++] = area;
	}

	/// <summary>
	/// Reads the areas of a set in turn: 삾 moves to the next area and 뽔(out) gives it; 쀉 starts
	/// over. The cursor reads the set as it is, unless 뽔() made it keep its own copy first (before
	/// the set is changed during the reading).
	/// </summary>
	internal struct AreaCursor
	{
		private readonly AreaGrid grid;

		private GridRect[] copy;

		private int copyCount;

		private int index;

		internal AreaCursor(AreaGrid grid)
		{
			this.grid = grid;
			copy = null;
			copyCount = 0;
			index = -1;
		}

		internal bool MoveNext()
		{
			int total = copy != null ? copyCount : grid.count;
			if (index + 1 < total)
			{
				index++;
				return true;
			}
			return false;
		}

		internal void GetCurrent(out GridRect area)
		{
			area = copy != null ? copy[index] : grid.areas[index];
		}

		internal void Reset()
		{
			index = -1;
		}

		/// <summary>Keeps a copy of the set's areas, so that changes to the set do not disturb the reading.</summary>
		internal void KeepCopy()
		{
			if (copy == null)
			{
				copyCount = grid.count;
				copy = new GridRect[copyCount];
				System.Array.Copy(grid.areas, copy, copyCount);
			}
		}
	}
}
