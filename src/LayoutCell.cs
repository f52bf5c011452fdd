using System.Collections.Generic;

/// <summary>
/// One laid-out cell: integer bounds, float offsets and a slot number.
/// </summary>
internal struct LayoutCell
{
	internal static readonly LayoutCell Empty;

	private IntRect bounds;

	private float offsetX;

	private float offsetY;

	private int slot;

	internal int X()
	{
		return this.bounds.X();
	}

	internal int Y()
	{
		return this.bounds.Y();
	}

	internal int Width()
	{
		return this.bounds.Width();
	}

	internal int Height()
	{
		return this.bounds.Height();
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
		this.bounds.SetX(x);
		this.bounds.SetY(y);
		this.bounds.SetWidth(width);
		this.bounds.SetHeight(height);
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

		/// <summary>
		/// Clears first because List.Capacity cannot be set below Count.
		/// </summary>
		internal void Clear(int capacity)
		{
			this.Clear();
			this.cells.Capacity = capacity;
		}

		internal void Add(int x, int y, int width, int height, float offsetX, float offsetY, int slot)
		{
			// Empty is copied into a local, so Set changes the copy and Empty stays at its
			// default.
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
