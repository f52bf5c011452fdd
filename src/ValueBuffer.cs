/// <summary>
/// Collects every value of the range so it can be sorted or indexed later.
/// </summary>
internal class ValueBuffer : 咖<double>, INumberSink
{
	internal void Clear()
	{
		this.식();
	}

	internal void Prepare(long expectedCount)
	{
		base.뽔(expectedCount);
	}

	public void AddNumber(double value)
	{
		this.식(value);
	}

	public void AddNumbers(double[] values, int offset, int length)
	{
		this.뽔(values, offset, length);
	}
}
