/*
 * Builds a Vector2 from two doubles using ConvertHelper.ToSingle.
 */
using System.Numerics;

internal class VectorHelper : ConvertHelper
{
	internal static Vector2 ToVector(double x, double y)
	{
		return new Vector2(ConvertHelper.ToSingle(x), ConvertHelper.ToSingle(y));
	}
}
