/// <summary>
/// Tracks the minimum, maximum, sum and count of the numbers it receives. All three are seeded from
/// the first value, so Reset's infinities show only when nothing was added. The seed matters
/// because a value above the maximum skips the minimum test: for inputs 5 then 3, max is 5 and min
/// is 3. AddNumbers works on locals, adds length to count up front, and seeds from its first
/// element when count was zero.
/// </summary>
internal class MinMaxSumAccumulator : INumberSink
{
	private double minimum;

	private double maximum;

	private double sum;

	private long count;

	internal double GetMinimum()
	{
		return this.minimum;
	}

	internal double GetMaximum()
	{
		return this.maximum;
	}

	internal double GetSum()
	{
		return this.sum;
	}

	internal long GetCount()
	{
		return this.count;
	}

	internal void Reset()
	{
		this.minimum = double.PositiveInfinity;
		this.maximum = double.NegativeInfinity;
		this.sum = 0.0;
		this.count = 0L;
	}

	public void AddNumber(double value)
	{
		bool flag = this.count != 0L;
		if (flag)
		{
			this.sum += value;
			bool flag2 = value > this.maximum;
			if (flag2)
			{
				this.maximum = value;
			}
			else
			{
				bool flag3 = value < this.minimum;
				if (flag3)
				{
					this.minimum = value;
				}
			}
		}
		else
		{
			this.minimum = (this.maximum = (this.sum = value));
		}
		this.count += 1L;
	}

	public void AddNumbers(double[] values, int offset, int length)
	{
		double total = this.sum;
		double min = this.minimum;
		double max = this.maximum;
		int i = 0;
		bool flag = this.count == 0L;
		if (flag)
		{
			double first = values[offset + i++];
			total = first;
			max = first;
			min = first;
		}
		this.count += (long)length;
		while (i < length)
		{
			double value = values[offset + i];
			total += value;
			bool flag2 = value > max;
			if (flag2)
			{
				max = value;
			}
			else
			{
				bool flag3 = value < min;
				if (flag3)
				{
					min = value;
				}
			}
			i++;
		}
		this.sum = total;
		this.minimum = min;
		this.maximum = max;
	}
}
