/*
 * Stores two doubles behind get and set methods, and counts the pair as empty only when both are
 * exactly zero.
 */
using System.Runtime.CompilerServices;

/// <summary>
/// Pair of doubles; empty only when both components are exactly zero.
/// </summary>
internal struct DoublePair
{
	private double eof;

	private double eog;

	/// <summary>
	/// Never assigned, so it holds (0, 0), and IsEmpty returns true for it.
	/// </summary>
	internal static readonly DoublePair eoh;

	internal DoublePair(double first, double second)
	{
		eof = first;
		eog = second;
	}

	[SpecialName]
	internal double GetFirst()
	{
		return eof;
	}

	[SpecialName]
	internal void SetFirst(double value)
	{
		eof = value;
	}

	[SpecialName]
	internal double GetSecond()
	{
		return eog;
	}

	[SpecialName]
	internal void SetSecond(double value)
	{
		eog = value;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		// -0.0 equals 0.0 here, so a negative zero still counts as empty, but a NaN component
		// never does.
		if (eog == 0.0)
		{
			return eof == 0.0;
		}
		return false;
	}
}
