using System;

/// <summary>
/// Process-wide switch for spreading work (recalculation, rehashing, counting, matrix products)
/// over several threads.
/// </summary>
internal static class RuntimeConfig
{
	/// <summary>Work runs in parallel only on a machine with more than one processor.</summary>
	internal static bool ParallelEnabled = Environment.ProcessorCount > 1;
}
