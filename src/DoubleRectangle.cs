/// <summary>
/// Rectangle in double precision, stored as a top-left corner plus width and height; right and
/// bottom are computed by addition. It can be built from an IntRectangle or from edges. It offers
/// intersection, overlap and containment tests and in-place inflation, and none of these reorder
/// negative sizes.
/// </summary>
internal struct DoubleRectangle
{
	private double x;
	private double y;
	private double width;
	private double height;

	internal static readonly DoubleRectangle Empty;

	internal DoubleRectangle(double x, double y, double width, double height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
	/// <summary>
	/// Each int widens to double exactly, so no rounding happens here.
	/// </summary>
	internal DoubleRectangle(IntRectangle value)
	{
		this.x = (double)value.GetX();
		this.y = (double)value.GetY();
		this.width = (double)value.GetWidth();
		this.height = (double)value.GetHeight();
	}
	internal double GetX() => this.x;
	internal void SetX(double value)
	{
		this.x = value;
	}
	internal double GetY() => this.y;
	internal void SetY(double value)
	{
		this.y = value;
	}
	internal double GetWidth() => this.width;
	internal void SetWidth(double value)
	{
		this.width = value;
	}
	internal double GetHeight() => this.height;
	internal void SetHeight(double value)
	{
		this.height = value;
	}
	internal double GetLeft() => this.x;
	internal double GetRight() => this.x + this.width;
	internal double GetTop() => this.y;
	internal double GetBottom() => this.y + this.height;
	/// <summary>
	/// Size is right minus left and bottom minus top with no reordering, so swapped edges give a
	/// negative width or height.
	/// </summary>
	internal static DoubleRectangle FromLTRB(double left, double top, double right, double bottom)
	{
		return new DoubleRectangle(left, top, right - left, bottom - top);
	}
	/// <summary>
	/// The overlap runs from the larger left and top to the smaller right and bottom. Example: x 0
	/// width 10 against x 10 width 5 gives left 10 and right 10, a zero-width rectangle at x 10
	/// rather than Empty.
	/// </summary>
	internal static DoubleRectangle Intersect(DoubleRectangle first, DoubleRectangle second)
	{
		double num = System.Math.Max(first.GetX(), second.GetX());
		double num2 = System.Math.Min(first.GetRight(), second.GetRight());
		double num3 = System.Math.Max(first.GetY(), second.GetY());
		double num4 = System.Math.Min(first.GetBottom(), second.GetBottom());
		if (num2 >= num && num4 >= num3)
		{
			return new DoubleRectangle(num, num3, num2 - num, num4 - num3);
		}
		// With no overlap on either axis the result is the all-zero Empty.
		return DoubleRectangle.Empty;
	}
	/// <summary>
	/// Strict comparisons mean rectangles that only share an edge do not count, while Intersect
	/// returns a zero-size rectangle for them.
	/// </summary>
	internal bool IntersectsWith(DoubleRectangle other)
	{
		return other.GetX() < this.GetRight() && this.GetX() < other.GetRight() && other.GetY() < this.GetBottom() && this.GetY() < other.GetBottom();
	}
	/// <summary>
	/// Edges count as inside, so a rectangle contains itself.
	/// </summary>
	internal bool Contains(DoubleRectangle other)
	{
		return other.GetLeft() >= this.GetLeft() && other.GetRight() <= this.GetRight() && other.GetTop() >= this.GetTop() && other.GetBottom() <= this.GetBottom();
	}
	/// <summary>
	/// Each edge moves outward by the amount, so the size grows by twice it: x 5 width 10 inflated
	/// by 2 becomes x 3 width 14. Negative amounts shrink it.
	/// </summary>
	internal void Inflate(double dx, double dy)
	{
		this.SetX(this.GetX() - dx);
		this.SetY(this.GetY() - dy);
		this.SetWidth(this.GetWidth() + 2.0 * dx);
		this.SetHeight(this.GetHeight() + 2.0 * dy);
	}
}
