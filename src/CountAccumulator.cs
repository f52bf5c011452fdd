/// <summary>
/// Counts the numbers it receives without reading them; a batch adds its length, so an empty batch
/// adds zero.
/// </summary>
internal class CountAccumulator : INumberSink
{
	private long count;

	internal long GetCount()
	{
		return this.count;
	}

	internal void Reset()
	{
		this.count = 0L;
	}

	public void AddNumber(double value)
	{
		this.count += 1L;
	}

	public void AddNumbers(double[] values, int offset, int length)
	{
		this.count += (long)length;
	}
}
