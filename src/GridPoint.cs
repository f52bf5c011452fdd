/// <summary>
/// Integer point with value equality through == and !=, which compare Y first and then X; != is the
/// exact negation of ==. Empty is (0, 0), and IsEmpty holds only there.
/// </summary>
internal struct GridPoint
{
	private int x;

	private int y;

	internal static readonly GridPoint Empty;

	public static bool operator ==(GridPoint left, GridPoint right)
	{
		if (left.Y == right.Y)
		{
			return left.X == right.X;
		}
		return false;
	}

	public static bool operator !=(GridPoint left, GridPoint right)
	{
		if (left.Y == right.Y)
		{
			return left.X != right.X;
		}
		return true;
	}

	internal GridPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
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

	internal bool IsEmpty
	{
		get
		{
			if (y == 0)
			{
				return x == 0;
			}
			return false;
		}
	}
}
