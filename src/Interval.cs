using System;
using System.Collections.Generic;

/// <summary>
/// One visible line (row or column) of a sheet view: its index and its size along the axis.
/// </summary>
internal class 嚺
{
	private int index;

	private int size;

	/// <summary>The row or column index of the line.</summary>
	internal int 쀉()
	{
		return index;
	}

	/// <summary>The size of the line in pixels.</summary>
	internal int 뽔()
	{
		return size;
	}

	/// <summary>Copies index and size from another line; the two stay separate objects.</summary>
	internal void 뽔(嚺 other)
	{
		뽔(other.index, other.size);
	}

	internal void 뽔(int index, int size)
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

		private 嚺[] items;

		internal readonly SheetViewLayout owner;

		internal readonly bool allowSplit;

		private List<嚺> saved;

		private int anchor;

		internal IntervalList(SheetViewLayout owner, int capacity, bool allowSplit)
		{
			this.owner = owner;
			items = new 嚺[capacity];
			this.allowSplit = allowSplit;
		}

		/// <summary>Ensures the capacity and empties the list (the line objects are kept).</summary>
		internal void 식(int capacity)
		{
			EnsureCapacity(capacity);
			count = 0;
		}

		/// <summary>Appends the next line; it may hold stale values, so the caller sets it.</summary>
		internal 嚺 왦()
		{
			return GetItem(count++);
		}

		private 嚺 GetItem(int position)
		{
			if (position >= items.Length)
			{
				EnsureCapacity(position + 1);
			}
			return items[position] ?? (items[position] = new 嚺());
		}

		/// <summary>
		/// Drops the lines whose index is before the given one and moves the others to the front.
		/// shift is minus the sum of the removed sizes.
		/// </summary>
		internal void 뽔(int index, out int shift, out int removedCount, out int keptCount, out int keptSize)
		{
			shift = 0;
			removedCount = 0;
			keptCount = 0;
			keptSize = 0;
			for (int i = 0; i < count; i++)
			{
				嚺 line = items[i];
				int size = line.뽔();
				if (line.쀉() >= index)
				{
					items[keptCount++].뽔(line);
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

		/// <summary>Keeps a copy of the current lines for the restoring 뽔(ref, int, 偝).</summary>
		internal void 얱()
		{
			saved = new List<嚺>(count);
			for (int i = 0; i < count; i++)
			{
				嚺 copy = new 嚺();
				copy.뽔(items[i]);
				saved.Add(copy);
			}
		}

		/// <summary>
		/// Appends the saved lines while extent is below limit and returns the size appended. With
		/// fit mode 뽔 a line that would pass the limit is dropped unless nothing was placed yet.
		/// Must follow 얱(); the saved copies are restored once.
		/// </summary>
		internal int 뽔(ref int extent, int limit, 偝 mode)
		{
			int position = 0;
			int total = 0;
			while (extent < limit && saved != null && position < saved.Count)
			{
				嚺 line = saved[position++];
				int size = line.뽔();
				int next = extent + size;
				if (next > limit && extent != 0 && mode == 偝.뽔)
				{
					break;
				}
				왦().뽔(line);
				extent = next;
				total += size;
			}
			saved = null;
			return total;
		}

		/// <summary>The line at a position of the list.</summary>
		internal 嚺 셳(int position)
		{
			return items[position];
		}

		/// <summary>The number of lines.</summary>
		internal int 쓼()
		{
			return count;
		}

		private void EnsureCapacity(int capacity)
		{
			if (capacity > items.Length)
			{
				嚺[] grown = new 嚺[Math.Max(capacity, Math.Max(11, items.Length * 4 / 3))];
				Array.Copy(items, grown, items.Length);
				items = grown;
			}
		}

		/// <summary>The first line, or null when empty.</summary>
		internal 嚺 쎒()
		{
			return 뽔() ? null : items[0];
		}

		/// <summary>The index of the first line, or -1 when empty.</summary>
		internal int 식()
		{
			return 뽔() ? -1 : items[0].쀉();
		}

		/// <summary>The last line, or null when empty.</summary>
		internal 嚺 Last()
		{
			return 뽔() ? null : items[count - 1];
		}

		/// <summary>The index of the last line, or -1 when empty.</summary>
		internal int 셳()
		{
			return 뽔() ? -1 : items[count - 1].쀉();
		}

		/// <summary>The index after the last line (0 when empty).</summary>
		internal int 삾()
		{
			return 셳() + 1;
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
		internal bool 뽔()
		{
			return count == 0;
		}

		/// <summary>The line whose index is the given one (the earliest if several), or null.</summary>
		internal 嚺 GetLineAt(int index)
		{
			for (int i = 0; i < count; i++)
			{
				if (items[i].쀉() == index)
				{
					return items[i];
				}
			}
			return null;
		}
	}
}
