/// <summary>
/// Collects numbers into a growable list. Prepare clears it and reserves the expected count before
/// a fill pass.
/// </summary>
internal class ValueBuffer : FastList<double>, INumberSink
{
	internal void Clear()
	{
		this.RemoveAll();
	}

	internal void Prepare(long expectedCount)
	{
		base.ClearAndReserve(expectedCount);
	}

	public void AddNumber(double value)
	{
		this.Add(value);
	}

	public void AddNumbers(double[] values, int offset, int length)
	{
		this.AddRange(values, offset, length);
	}
}
