using System.Runtime.CompilerServices;

/// <summary>
/// Pair of floats; empty only when both components are exactly zero, so negative zero also counts.
/// </summary>
internal struct FloatPair
{
	private float eoi;

	private float eoj;

	internal static readonly FloatPair eok;

	internal FloatPair(float A_0, float A_1)
	{
		eoi = A_0;
		eoj = A_1;
	}

	[SpecialName]
	internal float GetFirst()
	{
		return eoi;
	}

	[SpecialName]
	internal void SetFirst(float A_0)
	{
		eoi = A_0;
	}

	[SpecialName]
	internal float GetSecond()
	{
		return eoj;
	}

	[SpecialName]
	internal void SetSecond(float A_0)
	{
		eoj = A_0;
	}

	[SpecialName]
	internal bool IsEmpty()
	{
		if (eoj == 0f)
		{
			return eoi == 0f;
		}
		return false;
	}
}
