/*
 * A growable circular queue of items that can also add at the front. Dequeue clears the vacated
 * slot, and Peek and Dequeue return default on an empty queue rather than failing. Init must run
 * first, and growth copies the ring in head order to the start of a new array.
 */
using System;

internal struct RingQueue<T> where T : new()
{
	internal T[] Items
	{
		get
		{
			return this.items;
		}
	}

	internal int Head
	{
		get
		{
			return this.head;
		}
	}

	internal bool IsEmpty
	{
		get
		{
			return this.Count == 0;
		}
	}

	internal void Init()
	{
		this.items = RingQueue<T>.EmptyArray;
	}

	internal bool Advance(ref int index)
	{
		if (++index == this.items.Length)
		{
			index = 0;
		}

		return index != this.tail;
	}

	internal T PeekFirst()
	{
		if (this.Count == 0)
		{
			return default(T);
		}

		return this.items[this.head];
	}

	internal T PeekLast()
	{
		if (this.Count != 0)
		{
			int index = this.tail - 1;
			if (index < 0)
			{
				index = this.items.Length - 1;
			}

			return this.items[index];
		}

		return default(T);
	}

	internal T Dequeue()
	{
		if (this.Count != 0)
		{
			int index = this.head++;
			if (this.head == this.items.Length)
			{
				this.head = 0;
			}

			this.Count--;
			T result = this.items[index];
			this.items[index] = default(T);
			return result;
		}

		return default(T);
	}

	internal void Enqueue(T item)
	{
		int count = this.Count;
		int capacity = this.items.Length;
		if (count == capacity)
		{
			capacity = this.Grow(count);
		}

		this.items[this.tail++] = item;
		if (this.tail == capacity)
		{
			this.tail = 0;
		}

		this.Count++;
	}

	/// <summary>
	/// A queue that is not full just enqueues item. A full one (tail on head) puts item in the head
	/// slot and enqueues the old head at the back.
	/// </summary>
	internal void ReplaceTailAndEnqueue(T item)
	{
		// Count 0 also takes the plain path, which covers the zero-length starting array. Trace: a
		// full queue of capacity 3 holding a,b,c with head and tail at 0; x overwrites a, then
		// enqueuing a grows to 7 and gives x,b,c,a.
		if (this.Count == 0 || this.Count != this.items.Length)
		{
			this.Enqueue(item);
			return;
		}

		T previous = this.items[this.tail];
		this.items[this.tail] = item;
		this.Enqueue(previous);
	}

	internal void EnqueueFront(T item)
	{
		int count = this.Count;
		int capacity = this.items.Length;
		if (count == capacity)
		{
			capacity = this.Grow(count);
		}

		// The head steps back one slot and wraps to the last index; right after a Grow head is 0,
		// so the item lands at capacity-1.
		int index = this.head - 1;
		this.head = index;
		if (index < 0)
		{
			this.head = capacity - 1;
		}

		this.items[this.head] = item;
		this.Count++;
	}

	private int Grow(int count)
	{
		int capacity;
		// Capacity goes from 0 to 3, 3 to 7 and 7 to 15; slots past count stay default.
		T[] array = new T[capacity = Math.Max(count + 3, count * 2 + 1)];
		int remaining = count;
		int source = this.head;
		while (remaining > 0)
		{
			int chunk = Math.Min(this.items.Length - source, remaining);
			ArrayUtil.Copy(this.items, source, array, count - remaining, chunk);
			remaining -= chunk;
			source = 0;
		}

		this.items = array;
		this.head = 0;
		this.tail = count;
		return capacity;
	}

	private static readonly T[] EmptyArray = new T[0];

	private T[] items;

	private int head;

	private int tail;

	internal int Count;
}
