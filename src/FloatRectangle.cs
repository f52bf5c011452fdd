/// <summary>
/// Float rectangle stored as corner plus size, mirroring DoubleRectangle without the intersection
/// and containment tests. Right and bottom are computed, and setters change the stored fields
/// directly.
/// </summary>
internal struct FloatRectangle
{
	private float x;
	private float y;
	private float width;
	private float height;

	internal static readonly FloatRectangle Empty;

	internal FloatRectangle(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}
	/// <summary>
	/// Ints beyond 2^24 in magnitude can round when converted to float, so large coordinates may
	/// shift slightly.
	/// </summary>
	internal FloatRectangle(IntRectangle value)
	{
		this.x = (float)value.GetX();
		this.y = (float)value.GetY();
		this.width = (float)value.GetWidth();
		this.height = (float)value.GetHeight();
	}
	internal float GetX() => this.x;
	internal void SetX(float value)
	{
		this.x = value;
	}
	internal float GetY() => this.y;
	internal void SetY(float value)
	{
		this.y = value;
	}
	internal float GetWidth() => this.width;
	internal void SetWidth(float value)
	{
		this.width = value;
	}
	internal float GetHeight() => this.height;
	internal void SetHeight(float value)
	{
		this.height = value;
	}
	internal float GetLeft() => this.x;
	internal float GetRight() => this.x + this.width;
	internal float GetTop() => this.y;
	internal float GetBottom() => this.y + this.height;
	/// <summary>
	/// No reordering is done, so right less than left gives a negative width.
	/// </summary>
	internal static FloatRectangle FromLTRB(float left, float top, float right, float bottom)
	{
		return new FloatRectangle(left, top, right - left, bottom - top);
	}
	/// <summary>
	/// Moves every edge outward by dx or dy, so x 4 width 6 inflated by 1 becomes x 3 width 8.
	/// </summary>
	internal void Inflate(float dx, float dy)
	{
		this.SetX(this.GetX() - dx);
		this.SetY(this.GetY() - dy);
		this.SetWidth(this.GetWidth() + 2f * dx);
		this.SetHeight(this.GetHeight() + 2f * dy);
	}
}
