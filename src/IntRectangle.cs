/*
 * Integer rectangle stored as corner plus width and height; right and bottom are computed and can
 * also be set by adjusting the size. It supplies value equality with a rotating-XOR hash,
 * construction from edges or two corner points, rounding from FloatRectangle, point and rectangle
 * containment, intersection, union, offset and inflation. Static Intersect and Union return new
 * values, while the instance Intersect, Inflate and Offset change the rectangle in place.
 */
using System;

internal struct IntRectangle
{
	private int x;
	private int y;
	private int width;
	private int height;

	internal static readonly IntRectangle Empty;

	internal IntRectangle(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
	internal int GetX() => this.x;
	internal void SetX(int value)
	{
		this.x = value;
	}
	internal int GetY() => this.y;
	internal void SetY(int value)
	{
		this.y = value;
	}
	internal int GetWidth() => this.width;
	internal void SetWidth(int value)
	{
		this.width = value;
	}
	internal int GetHeight() => this.height;
	internal void SetHeight(int value)
	{
		this.height = value;
	}
	internal int GetLeft() => this.x;
	internal int GetRight() => this.x + this.width;
	/// <summary>
	/// Keeps x and changes the width: x 5 with SetRight(12) gives width 7.
	/// </summary>
	internal void SetRight(int value)
	{
		this.width = value - this.x;
	}
	internal int GetTop() => this.y;
	internal int GetBottom() => this.y + this.height;
	/// <summary>
	/// Keeps y and changes the height, just as SetRight does for the width.
	/// </summary>
	internal void SetBottom(int value)
	{
		this.height = value - this.y;
	}
	public static bool operator ==(IntRectangle left, IntRectangle right)
	{
		return left.GetX() == right.GetX() && left.GetY() == right.GetY() && left.GetWidth() == right.GetWidth() && left.GetHeight() == right.GetHeight();
	}
	public static bool operator !=(IntRectangle left, IntRectangle right)
	{
		return !(left == right);
	}
	public override bool Equals(object obj)
	{
		if (!(obj is IntRectangle))
		{
			return false;
		}
		IntRectangle other = (IntRectangle)obj;
		return other.GetX() == this.GetX() && other.GetY() == this.GetY() && other.GetWidth() == this.GetWidth() && other.GetHeight() == this.GetHeight();
	}
	/// <summary>
	/// Size is right minus left, so reversed edges give a negative width or height.
	/// </summary>
	internal static IntRectangle FromLTRB(int left, int top, int right, int bottom)
	{
		return new IntRectangle(left, top, right - left, bottom - top);
	}
	/// <summary>
	/// The corners can come in any order because min and max pick the edges: (8,2) and (3,6) give x
	/// 3, y 2, width 5, height 4.
	/// </summary>
	internal static IntRectangle FromPoints(IntPoint first, IntPoint second)
	{
		int x1 = first.GetX();
		int y1 = first.GetY();
		int x2 = second.GetX();
		int y2 = second.GetY();
		return IntRectangle.FromLTRB(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Max(x1, x2), System.Math.Max(y1, y2));
	}
	/// <summary>
	/// X is XORed with y, width and height rotated left by 13, 26 and 7 bits. The uint casts make
	/// the right shifts logical, so the high bits wrap around instead of copying the sign.
	/// </summary>
	public override int GetHashCode()
	{
		int num = this.GetX();
		return num ^ (this.GetY() << 13 | (int)((uint)this.GetY() >> 19)) ^ (this.GetWidth() << 26 | (int)((uint)this.GetWidth() >> 6)) ^ (this.GetHeight() << 7 | (int)((uint)this.GetHeight() >> 25));
	}
	/// <summary>
	/// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. Position and size are
	/// rounded on their own, so the right edge may differ from the rounded float right edge.
	/// </summary>
	internal static IntRectangle Round(FloatRectangle value)
	{
		return new IntRectangle((int)Math.Round((double)value.GetX()), (int)Math.Round((double)value.GetY()), (int)Math.Round((double)value.GetWidth()), (int)Math.Round((double)value.GetHeight()));
	}
	/// <summary>
	/// Half-open test: the left and top edges are inside and the right and bottom edges are not.
	/// With x 0 and width 10, px 9 is inside and px 10 is outside.
	/// </summary>
	internal bool Contains(int px, int py)
	{
		return this.GetX() <= px && px < this.GetRight() && this.GetY() <= py && py < this.GetBottom();
	}
	/// <summary>
	/// Unlike the point test, the edges count here, so a rectangle contains itself.
	/// </summary>
	public bool Contains(IntRectangle other)
	{
		return this.GetX() <= other.GetX() && other.GetRight() <= this.GetRight() && this.GetY() <= other.GetY() && other.GetBottom() <= this.GetBottom();
	}
	internal void Inflate(int dx, int dy)
	{
		this.SetX(this.GetX() - dx);
		this.SetY(this.GetY() - dy);
		this.SetWidth(this.GetWidth() + 2 * dx);
		this.SetHeight(this.GetHeight() + 2 * dy);
	}
	/// <summary>
	/// Replaces this rectangle with the overlap. If there is none it becomes Empty, all zeros, and
	/// loses its position.
	/// </summary>
	internal void Intersect(IntRectangle other)
	{
		IntRectangle intersection = IntRectangle.Intersect(other, this);
		this.SetX(intersection.GetX());
		this.SetY(intersection.GetY());
		this.SetWidth(intersection.GetWidth());
		this.SetHeight(intersection.GetHeight());
	}
	internal static IntRectangle Intersect(IntRectangle first, IntRectangle second)
	{
		int num = System.Math.Max(first.GetX(), second.GetX());
		int num2 = System.Math.Min(first.GetRight(), second.GetRight());
		int num3 = System.Math.Max(first.GetY(), second.GetY());
		int num4 = System.Math.Min(first.GetBottom(), second.GetBottom());
		// Touching edges pass this check and give a zero-width or zero-height result rather than
		// Empty.
		if (num2 >= num && num4 >= num3)
		{
			return new IntRectangle(num, num3, num2 - num, num4 - num3);
		}
		return IntRectangle.Empty;
	}
	/// <summary>
	/// Strict comparisons, so rectangles that only share an edge do not intersect.
	/// </summary>
	internal bool IntersectsWith(IntRectangle other)
	{
		return other.GetX() < this.GetRight() && this.GetX() < other.GetRight() && other.GetY() < this.GetBottom() && this.GetY() < other.GetBottom();
	}
	internal void Offset(int dx, int dy)
	{
		this.x += dx;
		this.y += dy;
	}
	/// <summary>
	/// Empty is not special-cased: (5,5,2,2) united with Empty gives (0,0,7,7), because the origin
	/// counts as a corner.
	/// </summary>
	internal static IntRectangle Union(IntRectangle first, IntRectangle second)
	{
		int left = System.Math.Min(first.GetX(), second.GetX());
		int right = System.Math.Max(first.GetRight(), second.GetRight());
		int top = System.Math.Min(first.GetY(), second.GetY());
		int bottom = System.Math.Max(first.GetBottom(), second.GetBottom());
		return new IntRectangle(left, top, right - left, bottom - top);
	}
	/// <summary>
	/// True only when all four fields are zero. A zero-size rectangle away from the origin is not
	/// empty.
	/// </summary>
	internal bool IsEmpty() => this.height == 0 && this.width == 0 && this.x == 0 && this.y == 0;
}
