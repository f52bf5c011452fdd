/// <summary>
/// Counts the values it is given without reading them; 쓹 resets the count to zero.
/// </summary>
class sg_眅 : sg_牛
{
	private long count;

	[System.Runtime.CompilerServices.SpecialName]
	internal long 쐲()
	{
		return count;
	}

	internal void 쓹()
	{
		count = 0L;
	}

	public void 굯(double A_0)
	{
		count++;
	}

	public void 긶(double[] A_0, int A_1, int A_2)
	{
		count += A_2;
	}

	public void 껽(sg_杹.na[] A_0, int A_1, int A_2)
	{
		count += A_2;
	}
}
