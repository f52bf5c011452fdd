using System;

/// <summary>
/// A growable list held by value: 쎒 or 삾 must create its array before use, and copies of the
/// struct share that array. Its storage array is read directly through 쓼 (only the first 얱()
/// entries are items). With T = int, 식(int) reads an item: a caller that adds an int names the
/// argument, 식(item: value).
/// </summary>
internal struct StructList<T>
{
	private T[] items;

	private int count;

	/// <summary>
	/// Starts an empty list.
	/// </summary>
	internal void Initialize()
	{
		items = Array.Empty<T>();
		count = 0;
	}

	/// <summary>
	/// Starts an empty list with room for capacity items.
	/// </summary>
	internal void Initialize(int capacity)
	{
		items = new T[capacity];
		count = 0;
	}

	/// <summary>
	/// Makes room for at least capacity items.
	/// </summary>
	internal void EnsureCapacity(int capacity)
	{
		if (items.Length < capacity)
		{
			Array.Resize(ref items, Math.Max(capacity, items.Length * 2));
		}
	}

	/// <summary>
	/// The count.
	/// </summary>
	internal int GetCount()
	{
		return count;
	}

	/// <summary>
	/// The storage array itself.
	/// </summary>
	internal T[] GetItems()
	{
		return items;
	}

	/// <summary>
	/// Sets the count: new items are default, dropped ones are cleared.
	/// </summary>
	internal void SetCount(int newCount)
	{
		if (newCount > count)
		{
			EnsureCapacity(newCount);
		}
		else
		{
			Array.Clear(items, newCount, count - newCount);
		}
		count = newCount;
	}

	/// <summary>
	/// The item at index.
	/// </summary>
	internal T GetItem(int index)
	{
		return items[index];
	}

	/// <summary>
	/// Replaces the item at index.
	/// </summary>
	internal void SetItem(int index, T item)
	{
		items[index] = item;
	}

	/// <summary>
	/// Adds an item at the end.
	/// </summary>
	internal void Add(T item)
	{
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		items[count++] = item;
	}

	/// <summary>
	/// Inserts an item at index.
	/// </summary>
	internal void Insert(int index, T item)
	{
		if (count == items.Length)
		{
			EnsureCapacity(count + 1);
		}
		Array.Copy(items, index, items, index + 1, count - index);
		items[index] = item;
		count++;
	}

	/// <summary>
	/// Removes the item at index.
	/// </summary>
	internal void RemoveAt(int index)
	{
		count--;
		Array.Copy(items, index + 1, items, index, count - index);
		items[count] = default(T);
	}

	/// <summary>
	/// Removes every item.
	/// </summary>
	internal void Clear()
	{
		Array.Clear(items, 0, count);
		count = 0;
	}
}
