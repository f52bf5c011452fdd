/*
 * Holds two mutable floats with plain get and set accessors. IsEmpty is true only when both are
 * exactly 0, as for the default value in the never-assigned static eok.
 */
using System.Runtime.CompilerServices;

internal struct FloatPair
{
	private float eoi;

	private float eoj;

	internal static readonly FloatPair eok;

	internal FloatPair(float first, float second)
	{
		eoi = first;
		eoj = second;
	}

	[SpecialName]
	internal float GetFirst()
	{
		return eoi;
	}

	[SpecialName]
	internal void SetFirst(float value)
	{
		eoi = value;
	}

	[SpecialName]
	internal float GetSecond()
	{
		return eoj;
	}

	[SpecialName]
	internal void SetSecond(float value)
	{
		eoj = value;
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
