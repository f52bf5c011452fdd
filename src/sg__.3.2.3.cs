/// <summary>
/// Keeps a running min, max, sum and count. Values arrive one at a time, or as a slice of a double
/// array, or as a slice of sg_杹.na read through 툰(). 읎 must be called before a new pass, because it
/// resets min and max to the infinities and zeroes sum and count.
/// </summary>
class sg_環 : sg_牛
{
	private double min;

	private double max;

	private double sum;

	private long count;

	[System.Runtime.CompilerServices.SpecialName]
	internal double 쐲()
	{
		return min;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 쓹()
	{
		return max;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double 엀()
	{
		return sum;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal long 욇()
	{
		return count;
	}

	internal void 읎()
	{
		min = double.PositiveInfinity;
		max = double.NegativeInfinity;
		sum = 0.0;
		count = 0L;
	}

	/// <summary>
	/// The first value sets min, max and sum together. After that a value that raises the max
	/// cannot also be a new min, so the else-if is enough.
	/// </summary>
	public void 굯(double A_0)
	{
		if (count != 0L)
		{
			sum += A_0;
			if (A_0 > max)
			{
				max = A_0;
			}
			else if (A_0 < min)
			{
				min = A_0;
			}
		}
		else
		{
			min = (max = (sum = A_0));
		}
		count++;
	}

	/// <summary>
	/// Reads A_2 items starting at A_1. It works in locals and writes them back once. When nothing
	/// has been seen yet, the first item sets all three values; for example [3, 1, 4] gives sum 8,
	/// min 1, max 4 and count 3.
	/// </summary>
	public void 긶(double[] A_0, int A_1, int A_2)
	{
		double num = sum;
		double num2 = min;
		double num3 = max;
		int num4 = 0;
		if (count == 0L)
		{
			double num5 = A_0[A_1 + num4++];
			num = num5;
			num3 = num5;
			num2 = num5;
		}
		count += A_2;
		while (num4 < A_2)
		{
			double num5 = A_0[A_1 + num4];
			num += num5;
			if (num5 > num3)
			{
				num3 = num5;
			}
			else if (num5 < num2)
			{
				num2 = num5;
			}
			num4++;
		}
		sum = num;
		min = num2;
		max = num3;
	}

	/// <summary>
	/// Same pass as the double-array overload, with each value read from its element's 툰().
	/// </summary>
	public void 껽(sg_杹.na[] A_0, int A_1, int A_2)
	{
		double num = sum;
		double num2 = min;
		double num3 = max;
		int num4 = 0;
		if (count == 0L)
		{
			double num5 = A_0[A_1 + num4++].툰();
			num = num5;
			num3 = num5;
			num2 = num5;
		}
		count += A_2;
		while (num4 < A_2)
		{
			double num5 = A_0[A_1 + num4].툰();
			num += num5;
			if (num5 > num3)
			{
				num3 = num5;
			}
			else if (num5 < num2)
			{
				num2 = num5;
			}
			num4++;
		}
		sum = num;
		min = num2;
		max = num3;
	}
}
