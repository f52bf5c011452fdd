/*
 * Holds one laid-out cell: its bounds, a fractional offset and a slot index. CellBuilder appends
 * cells to a list for the section that owns it.
 */
using System.Collections.Generic;

internal struct LayoutCell
{
	internal static readonly LayoutCell Empty;

	private 헹 bounds;

	private float offsetX;

	private float offsetY;

	private int slot;

	internal int X()
	{
		return this.bounds.쓼();
	}

	internal int Y()
	{
		return this.bounds.쑇();
	}

	internal int Width()
	{
		return this.bounds.쎒();
	}

	internal int Height()
	{
		return this.bounds.식();
	}

	internal int Slot()
	{
		return this.slot;
	}

	internal float OffsetX()
	{
		return this.offsetX;
	}

	internal float OffsetY()
	{
		return this.offsetY;
	}

	internal void Set(int x, int y, int width, int height, float offsetX, float offsetY, int slot)
	{
		this.bounds.식(x);
		this.bounds.숨(y);
		this.bounds.셳(width);
		this.bounds.삾(height);
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.slot = slot;
	}

	internal class CellBuilder
	{
		private readonly LayoutSection owner;

		private readonly List<LayoutCell> cells;

		internal void Clear()
		{
			this.cells.Clear();
		}

		internal void Clear(int capacity)
		{
			this.Clear();
			// Clearing must come first, because List.Capacity throws if it is set below the
			// current count.
			this.cells.Capacity = capacity;
		}

		internal void Add(int x, int y, int width, int height, float offsetX, float offsetY, int slot)
		{
			// Starting from Empty gives each cell zeroed bounds before Set fills them in.
			LayoutCell cell = LayoutCell.Empty;
			cell.Set(x, y, width, height, offsetX, offsetY, slot);
			this.cells.Add(cell);
		}

		internal CellBuilder(LayoutSection owner)
		{
			this.owner = owner;
			this.cells = new List<LayoutCell>();
		}
	}
}
