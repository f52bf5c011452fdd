using System;

/// <summary>
/// Holds the shared error for touching gradient stops when the selection has no common gradient
/// fill.
/// </summary>
internal static class GradientStopError
{
	/// <summary>
	/// Throws rather than returns; the Exception return type only lets callers write "throw
	/// GradientStopError.븹()".
	/// </summary>
	internal static Exception 븹()
	{
		throw new InvalidOperationException("Gradient stops can only be accessed on shapes with gradient fill.");
	}
}
