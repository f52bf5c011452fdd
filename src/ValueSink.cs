/// <summary>
/// Takes numbers one at a time or a run of an array; the accumulators (count, sums, smallest and
/// largest values, ...) implement it, and cell visits feed it.
/// </summary>
internal interface INumberSink
{
	void AddNumber(double value);

	void AddNumbers(double[] values, int offset, int length);
}
