/*
 * Floor and ceiling that snap to the neighbouring integer when CompareUlps rates the value equal
 * to it, absorbing tiny representation errors.
 */
using System;
using System.Runtime.CompilerServices;

internal class TolerantRounding
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Ceiling(double value)
	{
		double floor = Math.Floor(value);
		// Only a normal or +0.0 floor is eligible for snapping; otherwise Math.Ceiling decides
		// directly.
		if (NumberUtility.IsNormalOrZero(ref floor) && NumberUtility.CompareUlps(value, floor) == 0)
		{
			return floor;
		}
		return Math.Ceiling(value);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static double Floor(double value)
	{
		double ceiling = Math.Ceiling(value);
		if (NumberUtility.IsNormalOrZero(ref ceiling) && NumberUtility.CompareUlps(ceiling, value) == 0)
		{
			return ceiling;
		}
		return Math.Floor(value);
	}
}
