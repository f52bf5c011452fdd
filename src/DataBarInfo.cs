/*
 * Carries data bar settings: a value range, display flags and three colours, with a Default that
 * Reset sets to zeros, false and Colors.Empty.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal struct DataBarInfo
{
	internal static readonly DataBarInfo Default;

	internal double min;

	internal double max;

	internal bool forceExtent;

	internal bool gradient;

	internal bool showValue;

	internal bool rightToLeft;

	internal Color fillColor;

	internal Color borderColor;

	internal Color axisColor;

	static DataBarInfo()
	{
		Default = default(DataBarInfo);
		Default.Reset();
	}

	/// <summary>
	/// A range is reversed when max is below min, for example min 10 and max 0.
	/// </summary>
	[SpecialName]
	internal bool IsReversed()
	{
		return max < min;
	}

	/// <summary>
	/// An extent exists when it is forced or when min and max differ; min 5 and max 5 without
	/// forceExtent give false.
	/// </summary>
	internal static bool ComputeHasExtent(bool forceExtent, double min, double max)
	{
		if (!forceExtent)
		{
			return min != max;
		}
		return true;
	}

	[SpecialName]
	internal bool HasExtent()
	{
		return ComputeHasExtent(forceExtent, min, max);
	}

	internal void CopyFrom(DataBarInfo other)
	{
		min = other.min;
		max = other.max;
		forceExtent = other.forceExtent;
		gradient = other.gradient;
		showValue = other.showValue;
		rightToLeft = other.rightToLeft;
		fillColor = other.fillColor;
		borderColor = other.borderColor;
		axisColor = other.axisColor;
	}

	internal void Reset()
	{
		min = 0.0;
		max = 0.0;
		forceExtent = false;
		gradient = false;
		showValue = false;
		rightToLeft = false;
		fillColor = Colors.Empty;
		borderColor = Colors.Empty;
		axisColor = Colors.Empty;
	}
}
