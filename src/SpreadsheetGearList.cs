/*
 * A struct-based growable array list, plus a class that wraps one so the list can be shared by
 * reference. Items sit in the first count slots of items; removal and shrinking reset vacated
 * slots to default, and a count of -1 serves as an invalid marker. Search compares object
 * references, and enumeration works on a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal struct ListBuffer<T>
{
	internal T this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	internal void Invalidate()
	{
		count = -1;
	}

	internal bool IsInvalid
	{
		get
		{
			return count == -1;
		}
	}

	internal int Capacity
	{
		get
		{
			return items.Length;
		}
	}

	internal int Count
	{
		get
		{
			return count;
		}
		// Raising Count grows the array to exactly the new value when needed, without writing the
		// new slots; lowering clears the dropped slots to default.
		set
		{
			if (value > count)
			{
				if (value > items.Length)
				{
					this.Grow(value);
				}

				count = value;
				return;
			}

			if (value < count)
			{
				ArrayHelper<T>.Clear(items, value, count - value);
				count = value;
			}
		}
	}

	internal T[] Items
	{
		get
		{
			return items;
		}
	}

	internal bool IsValid
	{
		get
		{
			return items != null && count >= 0 && count <= items.Length;
		}
	}

	internal void EnsureCapacity(int capacity)
	{
		if (capacity > items.Length)
		{
			this.Grow(capacity);
		}
	}

	internal void Init()
	{
		items = ListBuffer<T>.EmptyArray;
		count = 0;
	}

	/// <summary>
	/// Uses the given array itself as storage, with length as count, so writes land in the caller's
	/// array until a Grow replaces it.
	/// </summary>
	internal void Attach(T[] array, int length)
	{
		items = array;
		count = length;
	}

	internal void Init(int capacity)
	{
		items = ((capacity <= 0) ? ListBuffer<T>.EmptyArray : new T[capacity]);
		count = 0;
	}

	internal void Add(T item)
	{
		if (count == items.Length)
		{
			this.Grow(0);
		}

		items[count++] = item;
	}

	/// <summary>
	/// Grows to the larger of count+length and 2*count+1; count 4 in capacity 4 plus 10 more gives
	/// capacity 14.
	/// </summary>
	internal void AddRange(T[] source, int offset, int length)
	{
		if (count + length > items.Length)
		{
			this.Grow(count + length);
		}

		ArrayHelper<T>.Copy(source, offset, items, count, length);
		count += length;
	}

	internal void Clear()
	{
		if (count != 0)
		{
			ArrayHelper<T>.Clear(items, 0, count);
			count = 0;
		}
	}

	/// <summary>
	/// Allocates a new array only when the capacity differs, otherwise clears the used part in
	/// place; capacity 0 takes the shared empty array.
	/// </summary>
	internal void Reset(long capacity)
	{
		if (items.Length != capacity)
		{
			items = ((capacity != 0L) ? new T[capacity] : ListBuffer<T>.EmptyArray);
		}
		else if (count != 0)
		{
			ArrayHelper<T>.Clear(items, 0, count);
		}

		count = 0;
	}

	/// <summary>
	/// Enumerates a snapshot, so changes made while enumerating do not affect it.
	/// </summary>
	internal IEnumerator GetEnumerator()
	{
		T[] array = new T[count];
		ArrayHelper<T>.Copy(items, 0, array, 0, array.Length);
		return array.GetEnumerator();
	}

	internal void Insert(int index, T item)
	{
		if (count == items.Length)
		{
			this.Grow(0);
		}

		int moved = count - index;
		T[] array = items;
		if (moved != 0)
		{
			ArrayHelper<T>.Copy(array, index, array, index + 1, moved);
		}

		array[index] = item;
		count++;
	}

	internal void Push(T item)
	{
		this.Add(item);
	}

	/// <summary>
	/// Requires a non-empty list; the taken slot is cleared so the array keeps no stale reference.
	/// </summary>
	internal T Pop()
	{
		T[] array = items;
		count--;
		T result = array[count];
		items[count] = default(T);
		return result;
	}

	/// <summary>
	/// Searches by reference with no bound, so item must be in the list.
	/// </summary>
	internal void Remove(T item)
	{
		int index = 0;
		while (true)
		{
			if ((object)items[index] == (object)item)
			{
				break;
			}

			index++;
		}

		this.RemoveAt(index);
	}

	internal bool Contains(T item)
	{
		return this.IndexOf(item) >= 0;
	}

	/// <summary>
	/// Scans from both ends toward the middle: for count 5 it checks 0, 4, 1, 3, then 2 when the
	/// ends meet. Count 0 leaves high at -1 and returns -1.
	/// </summary>
	internal int IndexOf(T item)
	{
		T[] array = items;
		int low = 0;
		int high = this.Count - 1;
		while (low < high)
		{
			if ((object)item == (object)array[low])
			{
				return low;
			}

			low++;
			if ((object)item == (object)array[high])
			{
				return high;
			}

			high--;
		}

		if (low == high && (object)item == (object)array[low])
		{
			return low;
		}

		return -1;
	}

	/// <summary>
	/// Same two-ended scan without bounds, so the item must be present.
	/// </summary>
	internal int IndexOfExisting(T item)
	{
		T[] array = items;
		int low = 0;
		int high = this.Count - 1;
		while (true)
		{
			if ((object)item == (object)array[low])
			{
				return low;
			}

			low++;
			if ((object)item == (object)array[high])
			{
				return high;
			}

			high--;
		}
	}

	internal void RemoveAt(int index)
	{
		int moved = this.Count - index - 1;
		T[] array = items;
		if (moved != 0)
		{
			ArrayHelper<T>.Copy(array, index + 1, array, index, moved);
		}

		// index+moved is the old last slot, left over after the shift.
		array[index + moved] = default(T);
		count--;
	}

	internal void RemoveRange(int index, int length)
	{
		if (length != 0)
		{
			int moved = this.Count - (index + length);
			T[] array = items;
			if (moved != 0)
			{
				ArrayHelper<T>.Copy(array, index + length, array, index, moved);
			}

			// index+moved equals count-length, the start of the vacated tail.
			ArrayHelper<T>.Clear(array, index + moved, length);
			count -= length;
		}
	}

	internal void Sort()
	{
		SortHelper.Sort<T>(items, 0, count, Comparer<T>.Default, true);
	}

	internal void Sort(IComparer<T> comparer)
	{
		SortHelper.Sort<T>(items, 0, count, comparer, true);
	}

	internal T[] ToArray()
	{
		T[] array = new T[count];
		ArrayHelper<T>.Copy(items, 0, array, 0, array.Length);
		return array;
	}

	/// <summary>
	/// Shrinks only to 2*count+1, and only if that is smaller: count 3 in capacity 20 gives 7.
	/// </summary>
	internal void TrimExcess()
	{
		int capacity = count * 2 + 1;
		if (capacity < items.Length)
		{
			T[] array = new T[capacity];
			if (count != 0)
			{
				ArrayHelper<T>.Copy(items, 0, array, 0, count);
			}

			items = array;
		}
	}

	/// <summary>
	/// With no minimum this doubles plus one: capacity 0 to 1, 1 to 3, 3 to 7.
	/// </summary>
	private void Grow(int minCapacity = 0)
	{
		T[] array = new T[Math.Max(minCapacity, count * 2 + 1)];
		if (count != 0)
		{
			ArrayHelper<T>.Copy(items, 0, array, 0, count);
		}

		items = array;
	}

	private static readonly T[] EmptyArray = new T[0];

	private T[] items;

	private int count;
}

/// <summary>
/// Forwards every call to the ListBuffer field; because it is a field and not a property, the
/// struct's methods update it in place.
/// </summary>
internal class SimpleList<T>
{
	internal T this[int index]
	{
		get
		{
			return list[index];
		}
		set
		{
			list[index] = value;
		}
	}

	internal void Invalidate()
	{
		list.Invalidate();
	}

	internal bool IsInvalid
	{
		get
		{
			return list.IsInvalid;
		}
	}

	internal int Capacity
	{
		get
		{
			return list.Capacity;
		}
	}

	internal int Count
	{
		get
		{
			return list.Count;
		}
		set
		{
			list.Count = value;
		}
	}

	internal T[] Items
	{
		get
		{
			return list.Items;
		}
	}

	internal bool IsValid
	{
		get
		{
			return list.IsValid;
		}
	}

	internal SimpleList()
	{
		list.Init();
	}

	internal SimpleList(int capacity)
	{
		list.Init(capacity);
	}

	internal void Add(T item)
	{
		list.Add(item);
	}

	internal void AddRange(T[] source, int offset, int length)
	{
		list.AddRange(source, offset, length);
	}

	internal void EnsureCapacity(int capacity)
	{
		list.EnsureCapacity(capacity);
	}

	internal void Clear()
	{
		list.Clear();
	}

	internal void Reset(long capacity)
	{
		list.Reset(capacity);
	}

	internal IEnumerator GetEnumerator()
	{
		return list.GetEnumerator();
	}

	internal void Insert(int index, T item)
	{
		list.Insert(index, item);
	}

	internal void Push(T item)
	{
		list.Push(item);
	}

	internal T Pop()
	{
		return list.Pop();
	}

	internal bool Contains(T item)
	{
		return list.Contains(item);
	}

	internal int IndexOf(T item)
	{
		return list.IndexOf(item);
	}

	internal int IndexOfExisting(T item)
	{
		return list.IndexOfExisting(item);
	}

	internal void Remove(T item)
	{
		list.Remove(item);
	}

	internal void RemoveAt(int index)
	{
		list.RemoveAt(index);
	}

	internal void RemoveRange(int index, int length)
	{
		list.RemoveRange(index, length);
	}

	internal void Sort()
	{
		list.Sort();
	}

	internal void Sort(IComparer<T> comparer)
	{
		list.Sort(comparer);
	}

	internal T[] ToArray()
	{
		return list.ToArray();
	}

	internal void TrimExcess()
	{
		list.TrimExcess();
	}

	private ListBuffer<T> list;
}
