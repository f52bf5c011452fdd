/// <summary>
/// Float rectangle stored as origin plus size, with Right and Bottom computed as x+width and
/// y+height. One constructor copies an integer Rectangle field by field, while Rectangle.Round goes
/// back. FromLTRB turns edges into a size, e.g. (1, 2, 5, 8) gives width 4 and height 6. Inflate
/// grows it about its center in place: Inflate(1, 2) moves x and y by -1 and -2 and adds 2 and 4 to
/// the size.
/// </summary>
internal struct RectangleF
{
	internal static readonly RectangleF Empty;

	float x;

	float y;

	float width;

	float height;

	internal RectangleF(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	internal RectangleF(Rectangle rect)
	{
		this = new RectangleF(rect.X(), rect.Y(), rect.Width(), rect.Height());
	}

	internal float X()
	{
		return x;
	}

	internal void SetX(float value)
	{
		x = value;
	}

	internal float Y()
	{
		return y;
	}

	internal void SetY(float value)
	{
		y = value;
	}

	internal float Width()
	{
		return width;
	}

	internal void SetWidth(float value)
	{
		width = value;
	}

	internal float Height()
	{
		return height;
	}

	internal void SetHeight(float value)
	{
		height = value;
	}

	internal float Left()
	{
		return x;
	}

	internal float Right()
	{
		return x + width;
	}

	internal float Top()
	{
		return y;
	}

	internal float Bottom()
	{
		return y + height;
	}

	internal static RectangleF FromLTRB(float left, float top, float right, float bottom)
	{
		return new RectangleF(left, top, right - left, bottom - top);
	}

	internal void Inflate(float dx, float dy)
	{
		float single = this.X();
		this.SetX(single - dx);
		single = this.Y();
		this.SetY(single - dy);
		single = this.Width();
		this.SetWidth(single + 2f * dx);
		single = this.Height();
		this.SetHeight(single + 2f * dy);
	}
}
