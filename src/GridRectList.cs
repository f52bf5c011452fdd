using System;

/// <summary>
/// A growable list of grid rectangles.
/// </summary>
class GridRectList
{
	/// <summary>
	/// Only the first _count slots are live. Reset keeps the array and its objects.
	/// </summary>
	GridRect [] _rects;
	int _count;

	/// <summary>
	/// Construct a list of the specified size.
	/// </summary>
	internal GridRectList (int capacity)
	{
		_rects = new GridRect [capacity];
	}

	/// <summary>
	/// Ensures the specified capacity and empties the list.
	/// </summary>
	internal void Reset (int capacity)
	{
		EnsureCapacity (capacity);
		_count = 0;
	}

	/// <summary>
	/// Appends a copy of the specified rectangle.
	/// </summary>
	internal GridRect Add (GridRect rect)
	{
		// Copies the coordinates, so the list does not share the caller's object.
		return Add (rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
	}

	/// <summary>
	/// Appends a rectangle.
	/// </summary>
	internal GridRect Add (int row1, int column1, int row2, int column2)
	{
		int index = _count++;
		if (index >= Capacity)
			EnsureCapacity (index + 1);

		// The index was taken before the growth check, so _count already includes the new
		// rectangle.
		return SetAt (index, row1, column1, row2, column2);
	}

	/// <summary>
	/// Replaces the rectangle at the specified index.
	/// </summary>
	internal GridRect SetAt (int index, GridRect rect)
	{
		return SetAt (index, rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
	}

	/// <summary>
	/// Replaces the rectangle at the specified index.
	/// </summary>
	internal GridRect SetAt (int index, int row1, int column1, int row2, int column2)
	{
		// Reuses the object already in the slot and overwrites its coordinates.
		GridRect rect = this [index];
		if (rect == null)
			rect = new GridRect ();
		rect.Set (row1, column1, row2, column2);
		// Normalize runs after every write, so stored rectangles keep whatever order it sets on
		// their corners.
		rect.Normalize ();
		_rects [index] = rect;
		return rect;
	}

	/// <summary>
	/// A list indexer
	/// </summary>
	internal GridRect this [int index]
	{
		get { return _rects [index]; }
	}

	/// <summary>
	/// The index of the first rectangle holding the cell (or -1)
	/// </summary>
	internal int IndexOf (int row, int column)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].Contains (row, column))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// True if a rectangle holds the cell.
	/// </summary>
	internal bool Contains (int row, int column)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].Contains (row, column))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if a rectangle intersects the specified one.
	/// </summary>
	internal bool Intersects (GridRect rect)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].Intersects (rect))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if a rectangle holds the column.
	/// </summary>
	internal bool ContainsColumn (int column)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].ContainsColumn (column))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if a rectangle holds the row.
	/// </summary>
	internal bool ContainsRow (int row)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].ContainsRow (row))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if a rectangle intersects the specified area.
	/// </summary>
	internal bool Intersects (int row1, int column1, int row2, int column2)
	{
		for (int i = 0; i < _count; i++)
		{
			if (this [i].Intersects (row1, column1, row2, column2))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True if the list holds one rectangle of a single cell.
	/// </summary>
	internal bool IsSingleCell
	{
		get
		{
			// An empty list or several rectangles never count as one cell.
			if (_count == 1)
				return First.IsSingleCell ();
			return false;
		}
	}

	/// <summary>
	/// True if the list holds one rectangle covering the entire sheet.
	/// </summary>
	internal bool IsEntireSheet
	{
		get
		{
			if (_count == 1)
			{
				// True only for a single rectangle that spans all rows and all columns.
				if (First.IsEntireRows ())
					return First.IsEntireColumns ();
			}
			return false;
		}
	}

	/// <summary>
	/// The first rectangle.
	/// </summary>
	internal GridRect First
	{
		// First and Last assume the list is not empty.
		get { return this [0]; }
	}

	/// <summary>
	/// The last rectangle.
	/// </summary>
	internal GridRect Last
	{
		get { return this [_count - 1]; }
	}

	/// <summary>
	/// Number of rectangles
	/// </summary>
	internal int Count
	{
		get { return _count; }
	}

	/// <summary>
	/// Makes this list a copy of the other one.
	/// </summary>
	internal void CopyFrom (GridRectList other)
	{
		// Reset sizes the array for the other list first, so the Add calls below do not grow it
		// again.
		Reset (other._count);
		for (int i = 0; i < other._count; i++)
		{
			GridRect rect = other._rects [i];
			Add (rect.MinRow, rect.MinColumn, rect.MaxRow, rect.MaxColumn);
		}
	}

	/// <summary>
	/// The size of the underlying array.
	/// </summary>
	int Capacity
	{
		get { return _rects.Length; }
	}

	/// <summary>
	/// Ensures that we have the specified capacity
	/// </summary>
	void EnsureCapacity (int capacity)
	{
		if (capacity > _rects.Length)
		{
			// Doubles the size, or grows to the requested size if that is larger. Example: 4 slots
			// become 8 when 5 are needed.
			GridRect [] temp = new GridRect [Math.Max (capacity, _rects.Length * 2)];
			Array.Copy (_rects, temp, _rects.Length);
			_rects = temp;
		}
	}
}
