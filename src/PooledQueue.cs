/*
 * A growable circular queue whose slots hold reusable T instances: Enqueue hands back the object
 * already in the tail slot for the caller to fill instead of taking an item, and Dequeue leaves
 * that object in place for later reuse. Init must run before use, and head, tail and Count
 * together mark the occupied part of the ring.
 */
using System;

internal struct PooledQueue<T> where T : new()
{
	internal T[] Items
	{
		get
		{
			return items;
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
		this.items = PooledQueue<T>.EmptyArray;
	}

	internal bool Advance(ref int index)
	{
		if (++index == this.items.Length)
		{
			index = 0;
		}

		return index != this.tail;
	}

	/// <summary>
	/// Rotates the last element into index, shifting the elements from index up to it one place
	/// toward the tail; items a,b,c,d with index at b become a,d,b,c.
	/// </summary>
	internal void MoveLastTo(int index)
	{
		int current = this.tail - 1;
		T[] array = this.items;
		if (current < 0)
		{
			current = array.Length - 1;
		}

		if (current == index)
		{
			return;
		}

		T last = array[current];
		for (;;)
		{
			int previous = current - 1;
			if (previous < 0)
			{
				previous = array.Length - 1;
			}

			array[current] = array[previous];
			if (previous == index)
			{
				break;
			}

			current = previous;
		}

		array[index] = last;
	}

	internal T PeekFirst()
	{
		return this.items[this.head];
	}

	internal T PeekLast()
	{
		int index = this.tail - 1;
		if (index < 0)
		{
			index = this.items.Length - 1;
		}

		return this.items[index];
	}

	internal T Dequeue()
	{
		int index = this.head++;
		if (this.head == this.items.Length)
		{
			this.head = 0;
		}

		this.Count--;
		return this.items[index];
	}

	/// <summary>
	/// Growth to the larger of count+3 and 2*count+1, so 0 to 3 to 7, copies the ring in head order
	/// to the front and fills the new slots with fresh instances. A reused slot's object keeps its
	/// old contents, so the caller must set every field it needs.
	/// </summary>
	internal T Enqueue()
	{
		int count = this.Count;
		int capacity = this.items.Length;
		if (count == capacity)
		{
			capacity = Math.Max(count + 3, count * 2 + 1);
			T[] array = new T[capacity];
			int remaining = count;
			int source = this.head;
			while (remaining > 0)
			{
				int chunk = Math.Min(this.items.Length - source, remaining);
				ArrayUtil.Copy(this.items, source, array, count - remaining, chunk);
				remaining -= chunk;
				source = 0;
			}

			for (int i = count; i < capacity; i++)
			{
				array[i] = Activator.CreateInstance<T>();
			}

			this.items = array;
			this.head = 0;
			this.tail = count;
		}

		T result = this.items[this.tail++];
		if (this.tail == capacity)
		{
			this.tail = 0;
		}

		this.Count++;
		return result;
	}

	private static readonly T[] EmptyArray = new T[0];

	private T[] items;

	private int head;

	private int tail;

	internal int Count;
}
