/*
 * Keeps the largest numbers seen, up to the capacity given to Reset, in descending order in
 * values. Once that many numbers have arrived, threshold, the last kept value, is the k-th
 * largest. Reset must run before any add, since values is only allocated there. GetThreshold
 * reports negative infinity while nothing is kept.
 */
using System.Diagnostics;

internal class LargestValuesAccumulator : INumberSink
{
	private double[] values;

	private double threshold;

	private int count;

	internal int GetCount()
	{
		return this.count;
	}

	internal double GetThreshold()
	{
		return (this.count != 0) ? this.threshold : double.NegativeInfinity;
	}

	internal void Reset(int capacity)
	{
		this.count = 0;
		bool flag = this.values == null || this.values.Length != capacity;
		if (flag)
		{
			this.values = new double[capacity];
		}
	}

	/// <summary>
	/// Runs one insertion-sort step from the end. threshold changes only when the new value lands
	/// in the last position, which means it is the smallest kept so far.
	/// </summary>
	private void Insert(double value)
	{
		double[] array = this.values;
		int position = this.count;
		while (position != 0)
		{
			double previous = array[position - 1];
			if (!(value > previous))
			{
				break;
			}
			array[position--] = previous;
		}
		array[position] = value;
		bool flag = position == this.count;
		if (flag)
		{
			this.threshold = value;
		}
		this.count++;
	}

	[Conditional("DEBUG")]
	private void Validate()
	{
	}

	/// <summary>
	/// Overwrites the smallest kept value, sliding larger neighbours down, then rereads threshold
	/// from the last slot. For example, [9,5,3] with 6 added becomes [9,6,5], and threshold becomes
	/// 5.
	/// </summary>
	private void Replace(double value)
	{
		double[] array = this.values;
		int position = this.count - 1;
		while (position != 0)
		{
			double previous = array[position - 1];
			if (!(value > previous))
			{
				break;
			}
			array[position--] = previous;
		}
		array[position] = value;
		this.threshold = array[this.count - 1];
	}

	public void AddNumber(double value)
	{
		bool flag = this.count < this.values.Length;
		if (flag)
		{
			this.Insert(value);
		}
		else
		{
			bool flag2 = value > this.threshold;
			if (flag2)
			{
				this.Replace(value);
			}
		}
	}

	public void AddNumbers(double[] source, int offset, int length)
	{
		int i = 0;
		while (this.count < this.values.Length && i < length)
		{
			this.Insert(source[offset + i]);
			i++;
		}
		// The limit is held in a local and refreshed after each Replace. Values equal to the
		// current threshold are not kept.
		double limit = this.threshold;
		while (i < length)
		{
			double value = source[i + offset];
			bool flag = !(value <= limit);
			if (flag)
			{
				this.Replace(value);
				limit = this.threshold;
			}
			i++;
		}
	}
}
