/*
 * An abstract fill that exposes a colour, painting and release, plus a list-backed Collection of
 * fills.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal abstract class ShapeFill
{
	[SpecialName]
	internal abstract Color GetColor();

	internal abstract void Paint();

	internal abstract void Release();

	internal class Collection
	{
		private List<ShapeFill> items;

		internal Collection()
		{
			items = new List<ShapeFill>();
		}

		[SpecialName]
		internal ShapeFill GetItem(int index)
		{
			return items[index];
		}

		[SpecialName]
		internal int GetCapacity()
		{
			return items.Capacity;
		}

		[SpecialName]
		internal void SetCapacity(int capacity)
		{
			items.Capacity = capacity;
		}

		[SpecialName]
		internal int GetCount()
		{
			return items.Count;
		}

		/// <summary>
		/// Throws on an empty collection, as List indexing does.
		/// </summary>
		[SpecialName]
		internal ShapeFill GetFirst()
		{
			return GetItem(0);
		}

		/// <summary>
		/// Returns the live list, so changes made through it show in the collection.
		/// </summary>
		[SpecialName]
		internal List<ShapeFill> GetItems()
		{
			return items;
		}

		internal void Add(ShapeFill fill)
		{
			items.Add(fill);
		}

		/// <summary>
		/// Clears first, because List throws when Capacity is set below Count.
		/// </summary>
		internal void ClearWithCapacity(int capacity)
		{
			items.Clear();
			SetCapacity(capacity);
		}
	}
}
