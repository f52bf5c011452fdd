/// <summary>
/// Float x/y pair mirroring the integer point: equality compares both coordinates with float ==, so
/// a NaN coordinate never equals itself. The hash adds HashHelper.Combine of each coordinate
/// widened to double, and because addition is symmetric, (1,2) and (2,1) hash alike while staying
/// unequal.
/// </summary>
internal struct UnitPoint
{
	float x;

	float y;

	internal static readonly UnitPoint Empty;

	internal UnitPoint(float x, float y)
	{
		this.x = x;
		this.y = y;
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

	internal bool IsEmpty()
	{
		return x == 0f && y == 0f;
	}

	internal void Offset(float dx, float dy)
	{
		x = x + dx;
		y = y + dy;
	}

	public static bool operator ==(UnitPoint left, UnitPoint right)
	{
		return left.X() == right.X() && left.Y() == right.Y();
	}

	public static bool operator !=(UnitPoint left, UnitPoint right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is UnitPoint))
		{
			return false;
		}
		return this == (UnitPoint)obj;
	}

	public override int GetHashCode()
	{
		double xValue = this.X();
		double yValue = this.Y();
		return HashHelper.Combine(ref xValue) + HashHelper.Combine(ref yValue);
	}
}
