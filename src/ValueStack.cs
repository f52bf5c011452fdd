using System;

/// <summary>
/// A stack held by value (CalcContext's saved Results and frames): Init makes its array, 숨
/// pushes a value and 셳 pops the last one pushed.
/// </summary>
internal struct ValueStack<T>
{
	private T[] items;

	private int count;

	internal void Init()
	{
		items = new T[4];
		count = 0;
	}

	internal void Push(T item)
	{
		if (count == items.Length)
		{
			Array.Resize(ref items, count * 2);
		}
		items[count++] = item;
	}

	internal T Pop()
	{
		T item = items[--count];
		items[count] = default(T);
		return item;
	}
}
