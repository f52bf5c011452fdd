using System.Runtime.CompilerServices;

/// <summary>
/// Integer pair value type; the default value counts as empty.
/// </summary>
internal struct IntPair
{
	private int eoc;

	private int eod;

	internal static readonly IntPair eoe;

	[SpecialName]
	public static bool AreEqual(IntPair A_0, IntPair A_1)
	{
		if (A_0.GetSecond() == A_1.GetSecond())
		{
			return A_0.GetFirst() == A_1.GetFirst();
		}
		return false;
	}

	[SpecialName]
	public static bool AreNotEqual(IntPair A_0, IntPair A_1)
	{
		if (A_0.GetSecond() == A_1.GetSecond())
		{
			return A_0.GetFirst() != A_1.GetFirst();
		}
		return true;
	}

	internal IntPair(int A_0, int A_1)
	{
		eoc = A_0;
		eod = A_1;
	}

	[SpecialName]
	internal int GetFirst()
	{
		return eoc;
	}

	[SpecialName]
	internal void SetFirst(int A_0)
	{
		eoc = A_0;
	}

	[SpecialName]
	internal int GetSecond()
	{
		return eod;
	}

	[SpecialName]
	internal void SetSecond(int A_0)
	{
		eod = A_0;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		// Empty only when both fields are zero.
		return eod == 0 && eoc == 0;
	}
}
