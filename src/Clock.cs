using System.Diagnostics;

/// <summary>
/// The high-resolution timer that sizes calculation batches (CalcContext.CalibrateBatch).
/// </summary>
internal static class Clock
{
	/// <summary>Timer ticks per second.</summary>
	internal static long GetFrequency()
	{
		return Stopwatch.Frequency;
	}

	/// <summary>The timer's current tick count.</summary>
	internal static long GetTimestamp()
	{
		return Stopwatch.GetTimestamp();
	}
}
