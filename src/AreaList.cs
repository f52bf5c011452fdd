using System;

/// <summary>
/// An ordered list of areas: the areas a window has selected (SelectionState), a region to redraw.
/// </summary>
internal class AreaList
{
	private GridRect[] items;

	private int count;

	internal AreaList(int capacity)
	{
		items = new GridRect[capacity];
	}

	/// <summary>The number of areas.</summary>
	internal int GetCount()
	{
		return count;
	}

	/// <summary>Whether the list is one area covering the whole sheet (the readable copy GridRectList.cs:
	/// IsEntireSheet; an invalidation of everything resolves to that one area).</summary>
	internal bool IsEntireSheet()
	{
		return count == 1 && items[0].SpansAllRows && items[0].SpansAllColumns;
	}

	/// <summary>Empties the list, with room for the areas about to be added.</summary>
	internal void Clear(int capacity)
	{
		count = 0;
		if (items.Length < capacity)
		{
			items = new GridRect[capacity];
		}
	}

	internal GridRect GetItem(int index)
	{
		return items[index];
	}

	/// <summary>The first area.</summary>
	internal GridRect GetFirst()
	{
		return items[0];
	}

	/// <summary>Adds an area at the end.</summary>
	internal void Add(GridRect area)
	{
		if (count == items.Length)
		{
			Array.Resize(ref items, Math.Max(4, count * 2));
		}
		items[count++] = area;
	}

	internal void Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Add(new GridRect(firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>Replaces the area at index.</summary>
	internal void SetItem(int index, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		items[index] = new GridRect(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>Becomes a copy of other's areas.</summary>
	internal void CopyFrom(AreaList other)
	{
		Clear(other.count);
		Array.Copy(other.items, items, other.count);
		count = other.count;
	}

	/// <summary>Whether any area overlaps the given one.</summary>
	internal bool Intersects(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int i = 0; i < count; i++)
		{
			if (items[i].Intersects(firstRow, firstColumn, lastRow, lastColumn))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Whether any area holds the cell.</summary>
	internal bool Contains(int row, int column)
	{
		for (int i = 0; i < count; i++)
		{
			if (items[i].Contains(row, column))
			{
				return true;
			}
		}
		return false;
	}
}
