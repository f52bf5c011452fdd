using System.Runtime.CompilerServices;

/// <summary>
/// Pair of floats; empty only when both components are exactly zero, so negative zero also counts.
/// </summary>
internal struct sg_쫱
{
	private float eoi;

	private float eoj;

	internal static readonly sg_쫱 eok;

	internal sg_쫱(float A_0, float A_1)
	{
		eoi = A_0;
		eoj = A_1;
	}

	[SpecialName]
	internal float 빏()
	{
		return eoi;
	}

	[SpecialName]
	internal void 비(float A_0)
	{
		eoi = A_0;
	}

	[SpecialName]
	internal float 비()
	{
		return eoj;
	}

	[SpecialName]
	internal void 븹(float A_0)
	{
		eoj = A_0;
	}

	[SpecialName]
	internal bool 븹()
	{
		if (eoj == 0f)
		{
			return eoi == 0f;
		}
		return false;
	}
}
