using System.Runtime.CompilerServices;

/// <summary>
/// Pair of doubles; empty only when both components are exactly zero.
/// </summary>
internal struct sg_쫦
{
	private double eof;

	private double eog;

	internal static readonly sg_쫦 eoh;

	internal sg_쫦(double A_0, double A_1)
	{
		eof = A_0;
		eog = A_1;
	}

	[SpecialName]
	internal double 빏()
	{
		return eof;
	}

	[SpecialName]
	internal void 비(double A_0)
	{
		eof = A_0;
	}

	[SpecialName]
	internal double 비()
	{
		return eog;
	}

	[SpecialName]
	internal void 븹(double A_0)
	{
		eog = A_0;
	}

	[SpecialName]
	internal bool 븹()
	{
		if (eog == 0.0)
		{
			return eof == 0.0;
		}
		return false;
	}
}
