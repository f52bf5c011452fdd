/*
 * Immutable record of an sg_쪃, an sg_죬 position and a flag. enz, built from sg_쪃.emz, sg_죬.븹 and
 * false, is the no-match value that sg_쫐's marker hit test returns.
 */
using System.Runtime.CompilerServices;

internal struct sg_쫅
{
	private readonly sg_쪃 enw;

	private readonly sg_죬 enx;

	private readonly bool eny;

	internal sg_쫅(sg_쪃 A_0, sg_죬 A_1, bool A_2)
	{
		enw = A_0;
		enx = A_1;
		eny = A_2;
	}

	[SpecialName]
	internal bool 빚()
	{
		return 비().븹() && 븹() == sg_죬.븹;
	}

	[SpecialName]
	internal bool 빏()
	{
		return eny;
	}

	[SpecialName]
	internal sg_쪃 비()
	{
		return enw;
	}

	[SpecialName]
	internal sg_죬 븹()
	{
		return enx;
	}

	internal static readonly sg_쫅 enz = new sg_쫅(sg_쪃.emz, sg_죬.븹, A_2: false);
}
