/*
 * A ring buffer that owns its elements for reuse. Enqueue returns the object already in the next
 * slot for the caller to fill, and Dequeue returns the front object while leaving it in the array,
 * so later enqueues get the same instances back. Fresh T0 instances are made only for new slots
 * when the array grows.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal struct RecyclingQueue<T0> where T0 : new()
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
		/// Only the array is set; head, tail and count keep their default of zero.
		/// </summary>
		internal void InitEmpty()
		{
			this.items = RecyclingQueue<T0>.Empty;
		}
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
		/// <summary>
		/// Shifts the items from index on up one slot with wraparound, then puts the last item at
		/// index. With a, b, c, d at 0–3 and tail 4, MoveLastTo(1) gives a, d, b, c.
		/// </summary>
		internal void MoveLastTo(int index)
		{
			int num = this.tail - 1;
			T0[] array = this.items;
			if (num < 0)
			{
				num = array.Length - 1;
			}
			if (num == index)
			{
				return;
			}
			T0 t = array[num];
			while (num != index)
			{
				int num2 = num - 1;
				if (num2 < 0)
				{
					num2 = array.Length - 1;
				}
				array[num] = array[num2];
				if (num2 == index)
				{
					break;
				}
				num = num2;
			}
			array[index] = t;
		}
		internal T0 PeekFirst()
		{
			return this.items[this.head];
		}
		internal T0 PeekLast()
		{
			int num = this.tail - 1;
			if (num < 0)
			{
				num = this.items.Length - 1;
			}
			return this.items[num];
		}
		[Conditional("DEBUG")]
		private void Validate()
		{
		}
		internal T0 Dequeue()
		{
			int num = this.head++;
			if (this.head == this.items.Length)
			{
				this.head = 0;
			}
			this.count--;
			return this.items[num];
		}
		internal T0 Enqueue()
		{
			int num = this.count;
			int num2 = this.items.Length;
			if (num == num2)
			{
				// The first Enqueue on an empty queue makes 3 slots, all holding new instances,
				// and returns the one at 0.
				T0[] array = new T0[num2 = Math.Max(num + 3, num * 2 + 1)];
				int i = num;
				int num3 = this.head;
				while (i > 0)
				{
					int num4 = Math.Min(this.items.Length - num3, i);
					sg_쇠.븹((Array)this.items, num3, (Array)array, num - i, num4);
					i -= num4;
					num3 = 0;
				}
				for (int j = num; j < num2; j++)
				{
					array[j] = Activator.CreateInstance<T0>();
				}
				this.items = array;
				this.head = 0;
				this.tail = num;
			}
			T0 result = this.items[this.tail++];
			if (this.tail == num2)
			{
				this.tail = 0;
			}
			this.count++;
			return result;
		}
	}
}
