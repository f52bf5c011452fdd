using System;

/// <summary>
/// A growable list held by value: 쎒 or 삾 must create its array before use, and copies of the
/// struct share that array. Its storage array is read directly through 쓼 (only the first 얱()
/// entries are items). With T = int, 식(int) reads an item: a caller that adds an int names the
/// argument, 식(item: value).
/// </summary>
internal struct 叡<T>
{
	private T[] items;

	private int count;

	/// <summary>
	/// Starts an empty list.
	/// </summary>
	internal void 쎒()
	{
		items = Array.Empty<T>();
		count = 0;
	}

	/// <summary>
	/// Starts an empty list with room for capacity items.
	/// </summary>
	internal void 삾(int capacity)
	{
		items = new T[capacity];
		count = 0;
	}

	/// <summary>
	/// Makes room for at least capacity items.
	/// </summary>
	internal void 셳(int capacity)
	{
		if (items.Length < capacity)
		{
			Array.Resize(ref items, Math.Max(capacity, items.Length * 2));
		}
	}

	/// <summary>
	/// The count.
	/// </summary>
	internal int 얱()
	{
		return count;
	}

	/// <summary>
	/// The storage array itself.
	/// </summary>
	internal T[] 쓼()
	{
		return items;
	}

	/// <summary>
	/// Sets the count: new items are default, dropped ones are cleared.
	/// </summary>
	internal void 숨(int newCount)
	{
		if (newCount > count)
		{
			셳(newCount);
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
	internal T 식(int index)
	{
		return items[index];
	}

	/// <summary>
	/// Replaces the item at index.
	/// </summary>
	internal void 쀉(int index, T item)
	{
		items[index] = item;
	}

	/// <summary>
	/// Adds an item at the end.
	/// </summary>
	internal void 식(T item)
	{
		if (count == items.Length)
		{
			셳(count + 1);
		}
		items[count++] = item;
	}

	/// <summary>
	/// Inserts an item at index.
	/// </summary>
	internal void 뽔(int index, T item)
	{
		if (count == items.Length)
		{
			셳(count + 1);
		}
		Array.Copy(items, index, items, index + 1, count - index);
		items[index] = item;
		count++;
	}

	/// <summary>
	/// Removes the item at index.
	/// </summary>
	internal void 쀉(int index)
	{
		count--;
		Array.Copy(items, index + 1, items, index, count - index);
		items[count] = default(T);
	}

	/// <summary>
	/// Removes every item.
	/// </summary>
	internal void 식()
	{
		Array.Clear(items, 0, count);
		count = 0;
	}
}
