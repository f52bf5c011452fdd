/// <summary>
/// Mutable integer point with value equality, an all-zero emptiness test and in-place offset.
/// Equals, == and the hash all use the same two coordinates, so equal points hash alike.
/// </summary>
internal struct IntPoint
{
	private int x;
	private int y;

	internal static readonly IntPoint Empty;

	internal IntPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	/// <summary>
	/// Boxed values of any other type, null included, compare unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is IntPoint)
		{
			IntPoint other = (IntPoint)obj;
			return this.GetX() == other.GetX() && this.GetY() == other.GetY();
		}
		return false;
	}
	public override int GetHashCode()
	{
		return HashHelper.Combine(this.GetX(), this.GetY());
	}
	public static bool operator ==(IntPoint left, IntPoint right)
	{
		return left.GetX() == right.GetX() && left.GetY() == right.GetY();
	}
	public static bool operator !=(IntPoint left, IntPoint right)
	{
		return !(left == right);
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
	/// <summary>
	/// Only (0,0) is empty, which is also the default and Empty value.
	/// </summary>
	internal bool IsEmpty() => this.x == 0 && this.y == 0;
	internal void Offset(int dx, int dy)
	{
		this.x += dx;
		this.y += dy;
	}
}
