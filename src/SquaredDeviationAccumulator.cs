/// <summary>
/// Sums (value − mean)² for a mean fixed by Reset. For example, 1, 2 and 3 with mean 2 give 1 + 0 +
/// 1 = 2. A batch adds into a local total and stores it once.
/// </summary>
internal class SquaredDeviationAccumulator : INumberSink
{
	private double mean;

	private double sumOfSquares;

	internal double GetSumOfSquares()
	{
		return this.sumOfSquares;
	}

	internal void Reset(double mean)
	{
		this.mean = mean;
		this.sumOfSquares = 0.0;
	}

	public void AddNumber(double value)
	{
		double deviation = value - this.mean;
		this.sumOfSquares += deviation * deviation;
	}

	public void AddNumbers(double[] values, int offset, int length)
	{
		double center = this.mean;
		double total = this.sumOfSquares;
		for (int i = 0; i < length; i++)
		{
			double deviation = values[offset + i] - center;
			total += deviation * deviation;
		}
		this.sumOfSquares = total;
	}
}
