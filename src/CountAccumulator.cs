/// <summary>
/// Counts values and ignores them otherwise.
/// </summary>
internal class CountAccumulator : 抺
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

	public void 脡(double value)
	{
		this.count += 1L;
	}

	public void 臖(double[] values, int offset, int length)
	{
		this.count += (long)length;
	}
}
