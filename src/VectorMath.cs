/*
 * Converts two double coordinates through ChartUtil.ToFloat into a single-precision Vector2.
 */
using System.Numerics;

internal class VectorMath : RenderColors
{
	internal static Vector2 CreateVector(double x, double y)
	{
		return new Vector2(ChartUtil.ToFloat(x), ChartUtil.ToFloat(y));
	}
}
