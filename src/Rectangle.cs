/*
 * Integer rectangle stored as an origin plus width and height, with Right and Bottom derived as
 * x+width and y+height. Point containment treats the right and bottom edges as exclusive, while
 * rectangle containment and the static Intersect compare edges inclusively. Intersect and Union
 * build results from corner coordinates, and the instance Intersect, Inflate and Offset change the
 * value in place, so they affect only the variable they are called on.
 */
using System;

internal struct Rectangle
{
	int x;

	int y;

	int width;

	int height;

	internal static readonly Rectangle Empty;

	internal Rectangle(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	internal int X()
	{
		return x;
	}

	internal void SetX(int value)
	{
		x = value;
	}

	internal int Y()
	{
		return y;
	}

	internal void SetY(int value)
	{
		y = value;
	}

	internal int Width()
	{
		return width;
	}

	internal void SetWidth(int value)
	{
		width = value;
	}

	internal int Height()
	{
		return height;
	}

	internal void SetHeight(int value)
	{
		height = value;
	}

	internal int Left()
	{
		return x;
	}

	internal int Right()
	{
		return x + width;
	}

	internal void SetRight(int value)
	{
		// Keeps x fixed and recomputes width, so x=10 with SetRight(25) gives width 15; a value
		// left of x yields a negative width.
		width = value - x;
	}

	internal int Top()
	{
		return y;
	}

	internal int Bottom()
	{
		return y + height;
	}

	internal void SetBottom(int value)
	{
		height = value - y;
	}

	public static bool operator ==(Rectangle left, Rectangle right)
	{
		return left.X() == right.X()
			&& left.Y() == right.Y()
			&& left.Width() == right.Width()
			&& left.Height() == right.Height();
	}

	public static bool operator !=(Rectangle left, Rectangle right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is Rectangle))
		{
			return false;
		}
		Rectangle other = (Rectangle)obj;
		return other.X() == this.X()
			&& other.Y() == this.Y()
			&& other.Width() == this.Width()
			&& other.Height() == this.Height();
	}

	internal static Rectangle FromLTRB(int left, int top, int right, int bottom)
	{
		// Converts edges to a size, e.g. FromLTRB(2, 3, 10, 7) gives x=2, y=3, width 8, height 4.
		return new Rectangle(left, top, right - left, bottom - top);
	}

	public override int GetHashCode()
	{
		// The unsigned shift makes each part a true bit rotation: Y is rotated left by 13, Width
		// by 26 and Height by 7 before the XOR, so equal values in different fields do not simply
		// cancel out.
		int yPart = this.Y() << 13 | (int)((uint)this.Y() >> 19);
		int widthPart = this.Width() << 26 | (int)((uint)this.Width() >> 6);
		int heightPart = this.Height() << 7 | (int)((uint)this.Height() >> 25);
		return this.X() ^ yPart ^ widthPart ^ heightPart;
	}

	internal static Rectangle Round(RectangleF value)
	{
		// Math.Round rounds halves to even, so X 2.5 becomes 2 and 3.5 becomes 4; width and height
		// are rounded directly rather than from rounded edges.
		int roundedX = (int)Math.Round(value.X());
		int roundedY = (int)Math.Round(value.Y());
		int roundedWidth = (int)Math.Round(value.Width());
		int roundedHeight = (int)Math.Round(value.Height());
		return new Rectangle(roundedX, roundedY, roundedWidth, roundedHeight);
	}

	internal bool Contains(int pointX, int pointY)
	{
		// Right and bottom are exclusive: with x=0 and width 10, pointX 9 is inside but 10 is not.
		return this.X() <= pointX && pointX < this.Right()
			&& this.Y() <= pointY && pointY < this.Bottom();
	}

	public bool Contains(Rectangle rect)
	{
		// Edges compare inclusively, so a rectangle contains itself and any rectangle sharing its
		// edges from inside.
		return this.X() <= rect.X() && rect.Right() <= this.Right()
			&& this.Y() <= rect.Y() && rect.Bottom() <= this.Bottom();
	}

	internal void Inflate(int dx, int dy)
	{
		this.SetX(this.X() - dx);
		this.SetY(this.Y() - dy);
		// Grows both sides, so Inflate(2, 3) on (10, 10, 20, 20) gives (8, 7, 24, 26).
		this.SetWidth(this.Width() + 2 * dx);
		this.SetHeight(this.Height() + 2 * dy);
	}

	internal void Intersect(Rectangle rect)
	{
		// Copies the static result into this instance; a disjoint rect turns this rectangle into
		// Empty.
		Rectangle result = Intersect(rect, this);
		this.SetX(result.X());
		this.SetY(result.Y());
		this.SetWidth(result.Width());
		this.SetHeight(result.Height());
	}

	internal static Rectangle Intersect(Rectangle first, Rectangle second)
	{
		int left = Math.Max(first.X(), second.X());
		int right = Math.Min(first.Right(), second.Right());
		int top = Math.Max(first.Y(), second.Y());
		int bottom = Math.Min(first.Bottom(), second.Bottom());
		// Only a negative span counts as disjoint: X ranges 0..10 and 10..20 touch and give a
		// zero-width rectangle at x=10, not Empty.
		if (right < left || bottom < top)
		{
			return Empty;
		}
		return new Rectangle(left, top, right - left, bottom - top);
	}

	internal bool IntersectsWith(Rectangle rect)
	{
		// Strict comparisons mean rectangles that only share an edge do not intersect here,
		// although the static Intersect returns a zero-width result for them.
		return rect.X() < this.Right() && this.X() < rect.Right()
			&& rect.Y() < this.Bottom() && this.Y() < rect.Bottom();
	}

	internal void Offset(int dx, int dy)
	{
		x = x + dx;
		y = y + dy;
	}

	internal static Rectangle Union(Rectangle first, Rectangle second)
	{
		int left = Math.Min(first.X(), second.X());
		int right = Math.Max(first.Right(), second.Right());
		int top = Math.Min(first.Y(), second.Y());
		int bottom = Math.Max(first.Bottom(), second.Bottom());
		// There is no empty check, so an all-zero rectangle still stretches the union out to
		// include the origin.
		return new Rectangle(left, top, right - left, bottom - top);
	}

	internal bool IsEmpty()
	{
		// All four fields must be zero; a zero-size rectangle at (5, 5) is not empty.
		return height == 0 && width == 0 && x == 0 && y == 0;
	}
}
