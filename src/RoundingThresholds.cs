/// <summary>
/// Precomputes nineteen thresholds from ulong.MaxValue, each the previous one times ten plus 4
/// first, then plus 9.
/// </summary>
internal static class RoundingThresholds
{
	internal static readonly UInt128[] Values;

	static RoundingThresholds()
	{
		UInt128[] values = new UInt128[19];
		UInt128 current = new UInt128(ulong.MaxValue);
		for (int i = 0; i < values.Length; i++)
		{
			current.Mul(10ul);
			current.Add(i == 0 ? 4ul : 9ul);
			values[i] = current;
		}
		Values = values;
	}
}
