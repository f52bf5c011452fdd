using System;
using System.Collections.Generic;

/// <summary>
/// One visible line (row or column) of a sheet view: its index and its size along the axis.
/// </summary>
internal class Interval
{
	private int index;

	private int size;

	/// <summary>The row or column index of the line.</summary>
	internal int GetIndex()
	{
		return index;
	}

	/// <summary>The size of the line in pixels.</summary>
	internal int GetSize()
	{
		return size;
	}

	/// <summary>Copies index and size from another line; the two stay separate objects.</summary>
	internal void Set(Interval other)
	{
		Set(other.index, other.size);
	}

	internal void Set(int index, int size)
	{
		this.index = index;
		this.size = size;
	}

	/// <summary>
	/// The growable list of the visible lines along one axis. Slots past the count keep their line
	/// objects, which the next 왦() hands out again.
	/// </summary>
	internal class IntervalList
	{
		private int count;

		private Interval[] items;

		internal readonly SheetViewLayout owner;

		internal readonly bool allowSplit;

		private List<Interval> saved;

		private int anchor;

		internal IntervalList(SheetViewLayout owner, int capacity, bool allowSplit)
		{
			this.owner = owner;
			items = new Interval[capacity];
			this.allowSplit = allowSplit;
		}

		/// <summary>Ensures the capacity and empties the list (the line objects are kept).</summary>
		internal void Reset(int capacity)
		{
			EnsureCapacity(capacity);
			count = 0;
		}

		/// <summary>Appends the next line; it may hold stale values, so the caller sets it.</summary>
		internal Interval NextInterval()
		{
			return GetItem(count++);
		}

		private Interval GetItem(int position)
		{
			if (position >= items.Length)
			{
				EnsureCapacity(position + 1);
			}
			return items[position] ?? (items[position] = new Interval());
		}

		/// <summary>
		/// Drops the lines whose index is before the given one and moves the others to the front.
		/// shift is minus the sum of the removed sizes.
		/// </summary>
		internal void RemoveBefore(int index, out int shift, out int removedCount, out int keptCount, out int keptSize)
		{
			shift = 0;
			removedCount = 0;
			keptCount = 0;
			keptSize = 0;
			for (int i = 0; i < count; i++)
			{
				Interval line = items[i];
				int size = line.GetSize();
				if (line.GetIndex() >= index)
				{
					items[keptCount++].Set(line);
					keptSize += size;
				}
				else
				{
					shift -= size;
					removedCount++;
				}
			}
			count = keptCount;
		}

		/// <summary>Keeps a copy of the current lines for the restoring 뽔(ref, int, LastLineFit).</summary>
		internal void Save()
		{
			saved = new List<Interval>(count);
			for (int i = 0; i < count; i++)
			{
				Interval copy = new Interval();
				copy.Set(items[i]);
				saved.Add(copy);
			}
		}

		/// <summary>
		/// Appends the saved lines while extent is below limit and returns the size appended. With
		/// fit mode 뽔 a line that would pass the limit is dropped unless nothing was placed yet.
		/// Must follow 얱(); the saved copies are restored once.
		/// </summary>
		internal int Restore(ref int extent, int limit, LastLineFit mode)
		{
			int position = 0;
			int total = 0;
			while (extent < limit && saved != null && position < saved.Count)
			{
				Interval line = saved[position++];
				int size = line.GetSize();
				int next = extent + size;
				if (next > limit && extent != 0 && mode == LastLineFit.WholeLinesOnly)
				{
					break;
				}
				NextInterval().Set(line);
				extent = next;
				total += size;
			}
			saved = null;
			return total;
		}

		/// <summary>The line at a position of the list.</summary>
		internal Interval GetAt(int position)
		{
			return items[position];
		}

		/// <summary>The number of lines.</summary>
		internal int GetCount()
		{
			return count;
		}

		private void EnsureCapacity(int capacity)
		{
			if (capacity > items.Length)
			{
				Interval[] grown = new Interval[Math.Max(capacity, Math.Max(11, items.Length * 4 / 3))];
				Array.Copy(items, grown, items.Length);
				items = grown;
			}
		}

		/// <summary>The first line, or null when empty.</summary>
		internal Interval GetFirst()
		{
			return IsEmpty() ? null : items[0];
		}

		/// <summary>The index of the first line, or -1 when empty.</summary>
		internal int GetFirstIndex()
		{
			return IsEmpty() ? -1 : items[0].GetIndex();
		}

		/// <summary>The last line, or null when empty.</summary>
		internal Interval Last()
		{
			return IsEmpty() ? null : items[count - 1];
		}

		/// <summary>The index of the last line, or -1 when empty.</summary>
		internal int GetLastIndex()
		{
			return IsEmpty() ? -1 : items[count - 1].GetIndex();
		}

		/// <summary>The index after the last line (0 when empty).</summary>
		internal int GetEnd()
		{
			return GetLastIndex() + 1;
		}

		/// <summary>The anchor line index of the last layout (readable copy: Version).</summary>
		internal int 쀉()
		{
			return anchor;
		}

		internal void 쀉(int value)
		{
			anchor = value;
		}

		/// <summary>True when the list holds no line.</summary>
		internal bool IsEmpty()
		{
			return count == 0;
		}

		/// <summary>The line whose index is the given one (the earliest if several), or null.</summary>
		internal Interval GetLineAt(int index)
		{
			for (int i = 0; i < count; i++)
			{
				if (items[i].GetIndex() == index)
				{
					return items[i];
				}
			}
			return null;
		}
	}
}
