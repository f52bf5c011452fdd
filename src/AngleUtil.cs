/*
 * Converts an angle from degrees to radians in single precision.
 */
using System;

internal static class AngleUtil
{
	internal static float DegreesToRadians(float degrees)
	{
		return degrees * (float)Math.PI / 180f;
	}
}
