/// <summary>
/// Takes numbers one at a time or a run of an array; the accumulators (count, sums, smallest and
/// largest values, ...) implement it, and cell visits feed it.
/// </summary>
internal interface 抺
{
	void 脡(double value);

	void 臖(double[] values, int offset, int length);
}
