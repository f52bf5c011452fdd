/*
 * A growable ring buffer of T0 values: head indexes the front, tail the next free slot and count
 * the number stored, so a full queue has tail equal to head. Enqueue and EnqueueFront both call
 * Grow when the queue is full, and Grow lays the items out again from index 0. Dequeue takes from
 * head and resets the vacated slot. Callers walk the items by starting at GetHead and calling
 * MoveNext.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal struct CircularQueue<T0> where T0 : new()
	{
		private static readonly T0[] Empty = new T0[0];
		private T0[] items;
		private int head;
		private int tail;
		internal int count;
		[SpecialName]
		internal T0[] GetItems()
		{
			return this.items;
		}
		[SpecialName]
		internal int GetHead()
		{
			return this.head;
		}
		[SpecialName]
		internal bool GetIsEmpty()
		{
			return this.count == 0;
		}
		/// <summary>
		/// Empties the queue: head, tail and count go back to zero with the empty array.
		/// </summary>
		internal void InitEmpty()
		{
			this.items = CircularQueue<T0>.Empty;
			this.head = 0;
			this.tail = 0;
			this.count = 0;
		}
		/// <summary>
		/// Wraps index past the array end and returns false once it reaches tail, the slot after
		/// the last item.
		/// </summary>
		internal bool MoveNext(ref int index)
		{
			int num;
			index = (num = index + 1);
			if (num == this.items.Length)
			{
				index = 0;
			}
			return index != this.tail;
		}
		internal T0 PeekFirst()
		{
			if (this.count == 0)
			{
				return default(T0);
			}
			return this.items[this.head];
		}
		internal T0 PeekLast()
		{
			if (this.count != 0)
			{
				int num = this.tail - 1;
				if (num < 0)
				{
					num = this.items.Length - 1;
				}
				return this.items[num];
			}
			return default(T0);
		}
		[Conditional("DEBUG")]
		private void Validate()
		{
		}
		internal T0 Dequeue()
		{
			if (this.count != 0)
			{
				int num = this.head++;
				if (this.head == this.items.Length)
				{
					this.head = 0;
				}
				this.count--;
				T0 result = this.items[num];
				this.items[num] = default(T0);
				return result;
			}
			return default(T0);
		}
		internal void Enqueue(T0 item)
		{
			int num = this.count;
			int num2 = this.items.Length;
			if (num == num2)
			{
				num2 = this.Grow(num);
			}
			this.items[this.tail++] = item;
			if (this.tail == num2)
			{
				this.tail = 0;
			}
			this.count++;
		}
		/// <summary>
		/// When the queue is full, tail equals head, so the slot at tail holds the front item. The
		/// new item takes that slot and the old front is appended after growth, so a, b, c become
		/// item, b, c, a.
		/// </summary>
		internal void SwapAndEnqueue(T0 item)
		{
			if (this.count == 0 || this.count != this.items.Length)
			{
				this.Enqueue(item);
				return;
			}
			T0 t = this.items[this.tail];
			this.items[this.tail] = item;
			this.Enqueue(t);
		}
		internal void EnqueueFront(T0 item)
		{
			int num = this.count;
			int num2 = this.items.Length;
			if (num == num2)
			{
				num2 = this.Grow(num);
			}
			int num3 = this.head - 1;
			this.head = num3;
			if (num3 < 0)
			{
				this.head = num2 - 1;
			}
			this.items[this.head] = item;
			this.count++;
		}
		private int Grow(int currentCount)
		{
			int num;
			// The new size is the larger of count + 3 and 2 × count + 1: 0 gives 3, 3 gives 7 and
			// 10 gives 21.
			T0[] array = new T0[num = Math.Max(currentCount + 3, currentCount * 2 + 1)];
			int i = currentCount;
			int num2 = this.head;
			while (i > 0)
			{
				// The live items form at most two runs: head to the array end, then from index 0.
				// currentCount - i is each run's offset in the new array, so the front lands at 0.
				int num3 = Math.Min(this.items.Length - num2, i);
				sg_쇠.븹((Array)this.items, num2, (Array)array, currentCount - i, num3);
				i -= num3;
				num2 = 0;
			}
			this.items = array;
			this.head = 0;
			this.tail = currentCount;
			return num;
		}
	}
}
