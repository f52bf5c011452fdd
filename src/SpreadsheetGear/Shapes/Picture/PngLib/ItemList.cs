/*
 * Wraps the ValueList struct in a class so the list can be shared by reference, and every call
 * acts on the one struct held in the list field. Each member forwards to the ValueList member of
 * the same name. The default constructor starts with the shared empty array; the other allocates
 * capacity up front, and a capacity of 0 or less also gives the empty array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace SpreadsheetGear.Shapes.Picture.PngLib
{
	internal class ItemList<T0>
	{
		/// <summary>
		/// Kept as a field so changes to its count and array persist between calls.
		/// </summary>
		private ValueList<T0> list;
		internal T0 this[int index]
		{
			get
			{
				return this.list[index];
			}
			set
			{
				this.list[index] = value;
			}
		}
		[SpecialName]
		internal int GetCount()
		{
			return this.list.GetCount();
		}
		[SpecialName]
		internal T0[] GetItems()
		{
			return this.list.GetItems();
		}
		internal ItemList()
		{
			this.list.InitEmpty();
		}
		internal ItemList(int capacity)
		{
			this.list.Init(capacity);
		}
		internal void Add(T0 item)
		{
			this.list.Add(item);
		}
		internal void AddRange(T0[] array, int index, int length)
		{
			this.list.AddRange(array, index, length);
		}
		internal void EnsureCapacity(int capacity)
		{
			this.list.EnsureCapacity(capacity);
		}
		internal void Clear()
		{
			this.list.Clear();
		}
		internal void Reset(long capacity)
		{
			this.list.Reset(capacity);
		}
		internal void Insert(int index, T0 item)
		{
			this.list.Insert(index, item);
		}
		internal void Push(T0 item)
		{
			this.list.Push(item);
		}
		internal T0 Pop()
		{
			return this.list.Pop();
		}
		internal int IndexOf(T0 item)
		{
			return this.list.IndexOf(item);
		}
		internal void Remove(T0 item)
		{
			this.list.Remove(item);
		}
		internal void RemoveAt(int index)
		{
			this.list.RemoveAt(index);
		}
		internal void RemoveRange(int index, int length)
		{
			this.list.RemoveRange(index, length);
		}
		internal void Sort(IComparer<T0> comparer)
		{
			this.list.Sort(comparer);
		}
		internal T0[] ToArray()
		{
			return this.list.ToArray();
		}
		internal void TrimExcess()
		{
			this.list.TrimExcess();
		}
	}
}
