/// <summary>
/// Mutable value type like Point; setters and Offset act on the local copy only.
/// </summary>
internal struct PointF
{
	float x;

	float y;

	internal static readonly PointF Empty;

	internal PointF(float x, float y)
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

	/// <summary>
	/// Exact float comparison: NaN coordinates never compare equal, even to themselves.
	/// </summary>
	public static bool operator ==(PointF left, PointF right)
	{
		return left.X() == right.X() && left.Y() == right.Y();
	}

	public static bool operator !=(PointF left, PointF right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is PointF))
		{
			return false;
		}
		return this == (PointF)obj;
	}

	/// <summary>
	/// Coordinates are widened to double before hashing; the two hashes are summed, so swapped x
	/// and y give the same hash.
	/// </summary>
	public override int GetHashCode()
	{
		double xValue = this.X();
		double yValue = this.Y();
		return HashHelper.Hash(ref xValue) + HashHelper.Hash(ref yValue);
	}
}
