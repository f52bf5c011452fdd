/*
 * Stores a line as four integers and keeps lists of them for drawing. Offset shifts Width and
 * Height along with X and Y, and DrawExtended draws from (X, Y) to (Width, Height), so the last
 * two fields act as a second end point rather than a size. BoundsList wraps a List of these
 * structs, and because its indexer yields copies, its setters read an item, change it and write it
 * back.
 */
using System.Collections.Generic;

internal struct IntBounds
{
	internal class BoundsList
	{
		private List<IntBounds> items;

		internal IntBounds this[int index] => items[index];

		internal int Count => items.Count;

		internal BoundsList()
		{
			items = new List<IntBounds>();
		}

		internal void Clear()
		{
			items.Clear();
		}

		internal void SetCapacity(int capacity)
		{
			// Clearing first keeps the Capacity setter from throwing, since List rejects a
			// capacity below its current Count.
			Clear();
			items.Capacity = capacity;
		}

		internal void Draw(RenderContext graphics, RenderPen pen)
		{
			if (pen != null)
			{
				int count = items.Count;
				for (int i = 0; i < count; i++)
				{
					graphics.DrawLine(pen, items[i]);
				}
			}
		}

		/// <summary>
		/// After each line, draws an extra line reaching extent units past one end; lines with X
		/// equal to Width extend sideways, others extend vertically.
		/// </summary>
		internal void DrawExtended(RenderContext graphics, RenderPen pen, int extent)
		{
			if (pen == null)
			{
				return;
			}
			int count = items.Count;
			for (int i = 0; i < count; i++)
			{
				IntBounds item = items[i];
				graphics.DrawLine(pen, item);
				int x = item.X;
				int y = item.Y;
				int width = item.Width;
				int height = item.Height;
				// With X equal to Width the line is treated as vertical: the extra line is pushed left
				// by extent and pinned at the line's end.
				if (x == width)
				{
					// For example (5, 0)-(5, 10) with extent 3 adds (2, 10)-(8, 10), a tick twice
					// extent long across the end point.
					x -= extent;
					width += extent;
					y = height;
				}
				else
				{
					// Otherwise the extra line is vertical at the end's X; (0, 4)-(10, 4) with
					// extent 3 adds (10, 1)-(10, 7).
					y -= extent;
					height += extent;
					x = width;
				}
				graphics.DrawLine(pen, x, y, width, height);
			}
		}

		internal void Add(int x, int y, int width, int height)
		{
			IntBounds item = IntBounds.Empty;
			item.Set(x, y, width, height);
			items.Add(item);
		}

		internal void SetPosition(int index, int x, int y)
		{
			IntBounds value = items[index];
			value.X = x;
			value.Y = y;
			// Only writing the copy back stores the change; editing the local copy alone leaves
			// the list as it was.
			items[index] = value;
		}

		internal void SetSize(int index, int width, int height)
		{
			IntBounds value = items[index];
			value.Width = width;
			value.Height = height;
			items[index] = value;
		}

		internal void SetBoundsCount(int boundsCount)
		{
			// A negative boundsCount reaches RemoveRange with a negative index, which throws.
			if (boundsCount < Count)
			{
				items.RemoveRange(boundsCount, Count - boundsCount);
			}
			else if (Count < boundsCount)
			{
				// Growing sets Capacity to exactly boundsCount before padding with Empty items.
				items.Capacity = boundsCount;
				while (Count < boundsCount)
				{
					items.Add(IntBounds.Empty);
				}
			}
		}
	}

	private int x;

	private int y;

	private int width;

	private int height;

	internal static readonly IntBounds Empty;

	internal IntBounds(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	internal bool IsEmpty
	{
		get
		{
			if (x == 0 && y == 0 && width == 0)
			{
				return height == 0;
			}
			return false;
		}
	}

	internal int X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	internal int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	internal int Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	internal int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	internal void Set(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	internal void Offset(int dx, int dy)
	{
		x += dx;
		y += dy;
		width += dx;
		height += dy;
	}
}
