/*
 * A growable array-backed list kept as a struct, so it must be used through a field or by ref for
 * changes to stick. items may be longer than count; only the first count slots are live. A count
 * of -1 is a separate null marker set by MarkNull. Adds and inserts grow the array through Grow
 * when it is full, and lookups and removal compare by reference identity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal struct ValueList<T0>
	{
		private static readonly T0[] Empty = new T0[0];
		private T0[] items;
		private int count;
		internal T0 this[int index]
		{
			get
			{
				return this.items[index];
			}
			set
			{
				this.items[index] = value;
			}
		}
		internal void MarkNull()
		{
			this.count = -1;
		}
		[SpecialName]
		internal bool IsNull()
		{
			return this.count == -1;
		}
		[SpecialName]
		internal int GetCapacity()
		{
			return this.items.Length;
		}
		[SpecialName]
		internal int GetCount()
		{
			return this.count;
		}
		/// <summary>
		/// Raising the count makes the slots past the old count live, growing the array to at least
		/// value first. Those slots keep whatever the array holds there.
		/// </summary>
		[SpecialName]
		internal void SetCount(int value)
		{
			if (value > this.count)
			{
				if (value > this.items.Length)
				{
					this.Grow(value);
				}
				this.count = value;
				return;
			}
			if (value < this.count)
			{
				sg_숁<T0>.븹(this.items, value, this.count - value);
				this.count = value;
			}
		}
		[SpecialName]
		internal T0[] GetItems()
		{
			return this.items;
		}
		[SpecialName]
		internal bool IsValid()
		{
			return this.items != null && this.count >= 0 && this.count <= this.items.Length;
		}
		internal void EnsureCapacity(int capacity)
		{
			if (capacity > this.items.Length)
			{
				this.Grow(capacity);
			}
		}
		internal void InitEmpty()
		{
			this.items = ValueList<T0>.Empty;
			this.count = 0;
		}
		/// <summary>
		/// Adopts array without copying, so the caller and the list share it; count is not checked
		/// against its length.
		/// </summary>
		internal void Attach(T0[] array, int count)
		{
			this.items = array;
			this.count = count;
		}
		internal void Init(int capacity)
		{
			this.items = ((capacity > 0) ? new T0[capacity] : ValueList<T0>.Empty);
			this.count = 0;
		}
		internal void Add(T0 item)
		{
			if (this.count == this.items.Length)
			{
				this.Grow(0);
			}
			this.items[this.count++] = item;
		}
		/// <summary>
		/// Count 4 at capacity 4 plus 10 items grows to max(14, 9) = 14 slots.
		/// </summary>
		internal void AddRange(T0[] array, int index, int length)
		{
			if (this.count + length > this.items.Length)
			{
				this.Grow(this.count + length);
			}
			sg_숁<T0>.븹(array, index, this.items, this.count, length);
			this.count += length;
		}
		internal void Clear()
		{
			if (this.count != 0)
			{
				sg_숁<T0>.븹(this.items, 0, this.count);
				this.count = 0;
			}
		}
		internal void Reset(long capacity)
		{
			if (this.items.Length != capacity)
			{
				this.items = ((capacity != 0L) ? new T0[capacity] : ValueList<T0>.Empty);
			}
			else if (this.count != 0)
			{
				sg_숁<T0>.븹(this.items, 0, this.count);
			}
			this.count = 0;
		}
		internal IEnumerator GetEnumerator()
		{
			T0[] array = new T0[this.count];
			sg_숁<T0>.븹(this.items, 0, array, 0, array.Length);
			return array.GetEnumerator();
		}
		/// <summary>
		/// index may equal count to append; items from index on move up one slot.
		/// </summary>
		internal void Insert(int index, T0 item)
		{
			if (this.count == this.items.Length)
			{
				this.Grow(0);
			}
			int num = this.count - index;
			T0[] array = this.items;
			if (num != 0)
			{
				sg_숁<T0>.븹(array, index, array, index + 1, num);
			}
			array[index] = item;
			this.count++;
		}
		internal void Push(T0 item)
		{
			this.Add(item);
		}
		/// <summary>
		/// Expects a non-empty list; the vacated slot is reset to default.
		/// </summary>
		internal T0 Pop()
		{
			T0 result = this.items[--this.count];
			this.items[this.count] = default(T0);
			return result;
		}
		/// <summary>
		/// Removes the first item that is item by reference identity; an absent item is ignored.
		/// </summary>
		internal void Remove(T0 item)
		{
			int num = 0;
			while (num < this.count)
			{
				if (object.ReferenceEquals(this.items[num], item))
				{
					break;
				}
				num++;
			}
			if (num < this.count)
			{
				this.RemoveAt(num);
			}
		}
		internal bool Contains(T0 item)
		{
			return this.IndexOf(item) >= 0;
		}
		/// <summary>
		/// Checks from both ends toward the middle: for count 5 the order is 0, 4, 1, 3, 2. With
		/// duplicates it may return a higher index than the first match, unlike Remove's forward
		/// scan. An empty list gives -1.
		/// </summary>
		internal int IndexOf(T0 item)
		{
			T0[] array = this.items;
			int num = 0;
			int num2 = this.GetCount() - 1;
			while (num < num2)
			{
				if (object.ReferenceEquals(item, array[num]))
				{
					return num;
				}
				num++;
				if (object.ReferenceEquals(item, array[num2]))
				{
					return num2;
				}
				num2--;
			}
			if (num == num2 && object.ReferenceEquals(item, array[num]))
			{
				return num;
			}
			return -1;
		}
		/// <summary>
		/// Same two-ended scan, but it stops only on a match, so the item must be in the list.
		/// </summary>
		internal int IndexOfExisting(T0 item)
		{
			T0[] array = this.items;
			int num = 0;
			int num2 = this.GetCount() - 1;
			while (!object.ReferenceEquals(item, array[num]))
			{
				num++;
				if (object.ReferenceEquals(item, array[num2]))
				{
					return num2;
				}
				num2--;
			}
			return num;
		}
		internal void RemoveAt(int index)
		{
			int num = this.GetCount() - index - 1;
			T0[] array = this.items;
			if (num != 0)
			{
				sg_숁<T0>.븹(array, index + 1, array, index, num);
			}
			array[index + num] = default(T0);
			this.count--;
		}
		internal void RemoveRange(int index, int length)
		{
			if (length != 0)
			{
				// index + num equals the old count minus length, the start of the trailing slots
				// left over after the shift.
				int num = this.GetCount() - (index + length);
				T0[] array = this.items;
				if (num != 0)
				{
					sg_숁<T0>.븹(array, index + length, array, index, num);
				}
				sg_숁<T0>.븹(array, index + num, length);
				this.count -= length;
			}
		}
		internal void Sort()
		{
			sg_잌.븹<T0>(this.items, 0, this.count, (IComparer<T0>)Comparer<T0>.Default, true);
		}
		internal void Sort(IComparer<T0> comparer)
		{
			sg_잌.븹<T0>(this.items, 0, this.count, comparer, true);
		}
		internal T0[] ToArray()
		{
			T0[] array = new T0[this.count];
			sg_숁<T0>.븹(this.items, 0, array, 0, array.Length);
			return array;
		}
		/// <summary>
		/// Shrinks only when capacity exceeds 2 × count + 1, and then to that size: count 3 with
		/// capacity 20 gives 7.
		/// </summary>
		internal void TrimExcess()
		{
			int num = this.count * 2 + 1;
			if (num < this.items.Length)
			{
				T0[] array = new T0[num];
				if (this.count != 0)
				{
					sg_숁<T0>.븹(this.items, 0, array, 0, this.count);
				}
				this.items = array;
			}
		}
		/// <summary>
		/// The new size is the larger of minimum and 2 × count + 1, so Add on full lists of 0, 1
		/// and 3 items gives 1, 3 and 7 slots.
		/// </summary>
		private void Grow(int minimum = 0)
		{
			T0[] array = new T0[Math.Max(minimum, this.count * 2 + 1)];
			if (this.count != 0)
			{
				sg_숁<T0>.븹(this.items, 0, array, 0, this.count);
			}
			this.items = array;
		}
	}
}
