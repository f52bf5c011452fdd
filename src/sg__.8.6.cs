/// <summary>
/// Keeps the k smallest values seen, sorted in ascending order. 쐲(int) sets k and empties the set.
/// threshold always equals the last kept value, which is the kth smallest so far, and the getter
/// returns negative infinity while nothing is kept.
/// </summary>
internal class sg_碓 : sg_牛
{
	private double[] values;

	private double threshold;

	private int count;

	[System.Runtime.CompilerServices.SpecialName]
	internal double 쐲()
	{
		if (count == 0)
		{
			return double.NegativeInfinity;
		}
		return threshold;
	}

	internal void 쐲(int A_0)
	{
		count = 0;
		if (values == null || values.Length != A_0)
		{
			values = new double[A_0];
		}
	}

	/// <summary>
	/// Shifts larger entries one slot toward the end, then places the value. threshold changes only
	/// when the value lands at the end; with k = 2, feeding 5 then 3 gives [3, 5] with threshold 5.
	/// </summary>
	private void Insert(double A_0)
	{
		double[] array = values;
		int num = count;
		while (true)
		{
			if (num == 0)
			{
				break;
			}
			double num2 = array[num - 1];
			if (!(A_0 < num2))
			{
				break;
			}
			array[num--] = num2;
		}
		array[num] = A_0;
		if (num == count)
		{
			threshold = A_0;
		}
		count++;
	}

	/// <summary>
	/// Overwrites the largest kept entry and moves the value toward the front. For example, [3, 5]
	/// plus 1 becomes [1, 3] with threshold 3.
	/// </summary>
	private void Replace(double A_0)
	{
		double[] array = values;
		int num = count - 1;
		while (true)
		{
			if (num == 0)
			{
				break;
			}
			double num2 = array[num - 1];
			if (!(A_0 < num2))
			{
				break;
			}
			array[num--] = num2;
		}
		array[num] = A_0;
		threshold = array[count - 1];
	}

	/// <summary>
	/// Once full, a value only enters if it is strictly below threshold, so values equal to the kth
	/// smallest are dropped.
	/// </summary>
	public void 굯(double A_0)
	{
		if (count < values.Length)
		{
			Insert(A_0);
		}
		else if (A_0 < threshold)
		{
			Replace(A_0);
		}
	}

	/// <summary>
	/// Fills the empty slots first. After that it compares against a local copy of threshold, which
	/// is refreshed only after a Replace.
	/// </summary>
	public void 긶(double[] A_0, int A_1, int A_2)
	{
		int num = 0;
		while (count < values.Length && num < A_2)
		{
			Insert(A_0[A_1 + num]);
			num++;
		}
		double num2 = threshold;
		while (num < A_2)
		{
			double num3 = A_0[num + A_1];
			if (!(num3 >= num2))
			{
				Replace(num3);
				num2 = threshold;
			}
			num++;
		}
	}

	public void 껽(sg_杹.na[] A_0, int A_1, int A_2)
	{
		int num = 0;
		while (count < values.Length && num < A_2)
		{
			Insert(A_0[A_1 + num].툰());
			num++;
		}
		double num2 = threshold;
		while (num < A_2)
		{
			double num3 = A_0[num + A_1].툰();
			if (!(num3 >= num2))
			{
				Replace(num3);
				num2 = threshold;
			}
			num++;
		}
	}
}
