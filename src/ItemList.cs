using System;
using System.Collections.Generic;

/// <summary>
/// A growable list over an array that callers may read directly (the array can be longer than
/// the count).
/// </summary>
internal class FastList<T>
{
	private T[] items;

	private int count;

	internal FastList()
		: this(0)
	{
	}

	internal FastList(int capacity)
	{
		items = new T[capacity];
	}

	/// <summary>
	/// The count.
	/// </summary>
	internal int GetCount() => count;

	/// <summary>
	/// The item at index.
	/// </summary>
	internal T GetItem(int index)
	{
		if ((uint)index >= (uint)count)
		{
			throw new ArgumentOutOfRangeException(nameof(index));
		}
		return items[index];
	}

	/// <summary>
	/// Replaces the item at index.
	/// </summary>
	internal void SetItem(int index, T item)
	{
		if ((uint)index >= (uint)count)
		{
			throw new ArgumentOutOfRangeException(nameof(index));
		}
		items[index] = item;
	}

	/// <summary>
	/// The backing array itself; only the first 쓼() entries are items.
	/// </summary>
	internal T[] GetItems() => items;

	/// <summary>
	/// A copy of the items, exactly 쓼() long.
	/// </summary>
	internal T[] ToArray()
	{
		T[] result = new T[count];
		Array.Copy(items, result, count);
		return result;
	}

	/// <summary>
	/// Adds an item at the end.
	/// </summary>
	internal void Add(T item)
	{
		if (count == items.Length)
		{
			Grow(count + 1);
		}
		items[count++] = item;
	}

	/// <summary>
	/// Adds length items of values from offset on.
	/// </summary>
	internal void AddRange(T[] values, int offset, int length)
	{
		Grow(count + length);
		Array.Copy(values, offset, items, count, length);
		count += length;
	}

	/// <summary>
	/// Removes every item; the capacity stays.
	/// </summary>
	internal void RemoveAll()
	{
		Array.Clear(items, 0, count);
		count = 0;
	}

	/// <summary>
	/// Removes the item at index and moves the later ones down.
	/// </summary>
	internal void RemoveAt(int index)
	{
		RemoveRange(index, 1);
	}

	/// <summary>
	/// The index of the first item equal to item, or -1.
	/// </summary>
	internal int IndexOf(T item)
	{
		return Array.IndexOf(items, item, 0, count);
	}

	/// <summary>
	/// Removes the first item equal to item, if there is one.
	/// </summary>
	internal void Remove(T item)
	{
		int index = IndexOf(item);
		if (index >= 0)
		{
			RemoveRange(index, 1);
		}
	}

	/// <summary>
	/// Removes length items from start on and moves the later ones down.
	/// </summary>
	internal void RemoveRange(int start, int length)
	{
		if (start < 0 || length < 0 || start + length > count)
		{
			throw new ArgumentOutOfRangeException(nameof(start));
		}
		Array.Copy(items, start + length, items, start, count - start - length);
		count -= length;
		Array.Clear(items, count, length);
	}

	/// <summary>
	/// Makes room for at least capacity items.
	/// </summary>
	internal void EnsureCapacity(int capacity)
	{
		Grow(capacity);
	}

	/// <summary>
	/// Empties the list and makes room for at least capacity items (its callers fill it again:
	/// ValueBuffer.Prepare, GradientFill.CopyFrom).
	/// </summary>
	internal void ClearAndReserve(long capacity)
	{
		RemoveAll();
		Grow((int)Math.Min(capacity, int.MaxValue - 64));
	}

	/// <summary>
	/// Shrinks the backing array to the count.
	/// </summary>
	internal void TrimExcess()
	{
		if (items.Length != count)
		{
			Array.Resize(ref items, count);
		}
	}

	/// <summary>
	/// Sorts the items with comparer.
	/// </summary>
	internal void Sort(IComparer<T> comparer)
	{
		Array.Sort(items, 0, count, comparer);
	}

	private void Grow(int capacity)
	{
		if (capacity > items.Length)
		{
			Array.Resize(ref items, Math.Max(capacity, Math.Max(4, items.Length * 2)));
		}
	}
}
