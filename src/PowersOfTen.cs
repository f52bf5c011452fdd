using System.Globalization;

/// <summary>
/// The powers of ten that doubles hold, 10^0 to 10^308, and their reciprocals 10^0 to 10^-308,
/// each the double nearest the exact value (MathUtil scales, rounds and compares with them).
/// </summary>
internal static class PowersOfTen
{
	private static readonly double[] powers = Build("1E");

	private static readonly double[] reciprocals = Build("1E-");

	/// <summary>10 to the power exponent (0 to 308).</summary>
	internal static double Get(int exponent)
	{
		return powers[exponent];
	}

	/// <summary>10 to the power -exponent (exponent 0 to 308).</summary>
	internal static double GetReciprocal(int exponent)
	{
		return reciprocals[exponent];
	}

	private static double[] Build(string prefix)
	{
		double[] table = new double[309];
		for (int i = 0; i < table.Length; i++)
		{
			table[i] = double.Parse(prefix + i.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}
		return table;
	}
}
