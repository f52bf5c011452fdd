internal static class RoundingThresholds
{
	internal static readonly 쪤[] Values;

	static RoundingThresholds()
	{
		쪤[] values = new 쪤[19];
		쪤 current = 쪤.쑇(ulong.MaxValue);
		for (int i = 0; i < values.Length; i++)
		{
			current.쀉(10ul);
			// The first entry adds 4 and later ones add 9, which builds each limit as a run of
			// nines after a rounding digit.
			current.셳(i == 0 ? 4ul : 9ul);
			values[i] = current;
		}
		Values = values;
	}
}
