/// <summary>
/// Mutable pair of double coordinates; Empty is the default (0, 0), and IsEmpty is true only when
/// both are zero, negative zero included.
/// </summary>
internal struct DoublePoint
{
	private double x;

	private double y;

	internal static readonly DoublePoint Empty;

	internal DoublePoint(double x, double y)
	{
		this.x = x;
		this.y = y;
	}

	internal double X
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

	internal double Y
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
			if (y == 0.0)
			{
				return x == 0.0;
			}
			return false;
		}
	}
}
