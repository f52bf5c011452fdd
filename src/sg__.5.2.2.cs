/// <summary>
/// Sums squared deviations from a fixed mean. 쐲(double) sets that mean and clears the sum, and must
/// be called before any values are fed. For example, mean 2 with values 1 and 3 gives 1 + 1 = 2.
/// </summary>
class sg_瘾 : sg_牛
{
	private double mean;

	private double sumOfSquares;

	[System.Runtime.CompilerServices.SpecialName]
	internal double 쐲()
	{
		return sumOfSquares;
	}

	internal void 쐲(double A_0)
	{
		mean = A_0;
		sumOfSquares = 0.0;
	}

	public void 굯(double A_0)
	{
		// The mean is fixed for the whole pass, so this is a single-pass sum and needs no second
		// pass.
		double num = A_0 - mean;
		sumOfSquares += num * num;
	}

	public void 긶(double[] A_0, int A_1, int A_2)
	{
		double num = mean;
		double num2 = sumOfSquares;
		for (int i = 0; i < A_2; i++)
		{
			double num3 = A_0[A_1 + i] - num;
			num2 += num3 * num3;
		}
		sumOfSquares = num2;
	}

	public void 껽(sg_杹.na[] A_0, int A_1, int A_2)
	{
		double num = mean;
		double num2 = sumOfSquares;
		for (int i = 0; i < A_2; i++)
		{
			double num3 = A_0[A_1 + i].툰() - num;
			num2 += num3 * num3;
		}
		sumOfSquares = num2;
	}
}
