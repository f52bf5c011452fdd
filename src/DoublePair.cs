using System.Runtime.CompilerServices;

/// <summary>
/// Pair of doubles; empty only when both components are exactly zero.
/// </summary>
internal struct DoublePair
{
	private double eof;

	private double eog;

	internal static readonly DoublePair eoh;

	internal DoublePair(double A_0, double A_1)
	{
		eof = A_0;
		eog = A_1;
	}

	[SpecialName]
	internal double GetFirst()
	{
		return eof;
	}

	[SpecialName]
	internal void SetFirst(double A_0)
	{
		eof = A_0;
	}

	[SpecialName]
	internal double GetSecond()
	{
		return eog;
	}

	[SpecialName]
	internal void SetSecond(double A_0)
	{
		eog = A_0;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		if (eog == 0.0)
		{
			return eof == 0.0;
		}
		return false;
	}
}
