/// <summary>
/// Integer x/y pair with value equality: Equals and both operators compare X and Y, and the hash
/// mixes the two through HashHelper.Combine. IsEmpty means both coordinates are zero, as in the
/// default and Empty value. Offset adds dx and dy in place, so calling it on a copy leaves the
/// original unchanged.
/// </summary>
internal struct Point
{
	internal static readonly Point Empty;

	int x;

	int y;

	internal Point(int x, int y)
	{
		this.x = x;
		this.y = y;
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

	internal bool IsEmpty()
	{
		return x == 0 && y == 0;
	}

	public override bool Equals(object obj)
	{
		if (obj is Point)
		{
			Point other;
			other = (Point)obj;
			if (this.X() == other.X())
			{
				return this.Y() == other.Y();
			}
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashHelper.Combine(this.X(), this.Y());
	}

	public static bool operator ==(Point left, Point right)
	{
		bool flag;
		if (left.X() != right.X())
		{
			flag = false;
		}
		else
		{
			flag = (left.Y() != right.Y() ? false : true);
		}
		return flag;
	}

	public static bool operator !=(Point left, Point right)
	{
		bool flag;
		bool flag1 = left == right;
		if (flag1)
		{
			flag = false;
		}
		else
		{
			flag = true;
		}
		return flag;
	}

	internal void Offset(int dx, int dy)
	{
		x = x + dx;
		y = y + dy;
	}
}
