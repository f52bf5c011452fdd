/// <summary>
/// Float pair of coordinates; IsEmpty widens each float to double for the zero test, so it holds
/// only at (0, 0).
/// </summary>
internal struct FloatPoint
{
	private float x;

	private float y;

	internal static readonly FloatPoint Empty;

	internal FloatPoint(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	internal float X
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

	internal float Y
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
