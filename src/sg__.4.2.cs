using System.Runtime.CompilerServices;

/// <summary>
/// Integer pair value type; the default value counts as empty.
/// </summary>
internal struct sg_쫛
{
	private int eoc;

	private int eod;

	internal static readonly sg_쫛 eoe;

	[SpecialName]
	public static bool 비(sg_쫛 A_0, sg_쫛 A_1)
	{
		if (A_0.비() == A_1.비())
		{
			return A_0.빏() == A_1.빏();
		}
		return false;
	}

	[SpecialName]
	public static bool 븹(sg_쫛 A_0, sg_쫛 A_1)
	{
		if (A_0.비() == A_1.비())
		{
			return A_0.빏() != A_1.빏();
		}
		return true;
	}

	internal sg_쫛(int A_0, int A_1)
	{
		eoc = A_0;
		eod = A_1;
	}

	[SpecialName]
	internal int 빏()
	{
		return eoc;
	}

	[SpecialName]
	internal void 비(int A_0)
	{
		eoc = A_0;
	}

	[SpecialName]
	internal int 비()
	{
		return eod;
	}

	[SpecialName]
	internal void 븹(int A_0)
	{
		eod = A_0;
	}

	[SpecialName]
	internal bool 븹()
	{
		// Empty only when both fields are zero.
		return eod == 0 && eoc == 0;
	}
}
