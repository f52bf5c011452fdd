/*
 * Holds two mutable ints with get and set accessors, equality helpers and an emptiness test. The
 * static eoe is never assigned, so it stays the default pair with both values 0.
 */
using System.Runtime.CompilerServices;

internal struct IntPair
{
	private int eoc;

	private int eod;

	internal static readonly IntPair eoe;

	[SpecialName]
	public static bool AreEqual(IntPair left, IntPair right)
	{
		if (left.GetSecond() == right.GetSecond())
		{
			return left.GetFirst() == right.GetFirst();
		}
		return false;
	}

	/// <summary>
	/// AreNotEqual is the exact negation of AreEqual: a differing second value returns true at
	/// once, otherwise the first values decide.
	/// </summary>
	[SpecialName]
	public static bool AreNotEqual(IntPair left, IntPair right)
	{
		if (left.GetSecond() == right.GetSecond())
		{
			return left.GetFirst() != right.GetFirst();
		}
		return true;
	}

	internal IntPair(int first, int second)
	{
		eoc = first;
		eod = second;
	}

	[SpecialName]
	internal int GetFirst()
	{
		return eoc;
	}

	[SpecialName]
	internal void SetFirst(int value)
	{
		eoc = value;
	}

	[SpecialName]
	internal int GetSecond()
	{
		return eod;
	}

	[SpecialName]
	internal void SetSecond(int value)
	{
		eod = value;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		return eod == 0 && eoc == 0;
	}
}
