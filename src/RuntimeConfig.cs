using System;

/// <summary>
/// Process-wide switch for spreading work (recalculation, rehashing, counting, matrix products)
/// over several threads.
/// </summary>
internal static class RuntimeConfig
{
	/// <summary>Work runs in parallel only on a machine with more than one processor.</summary>
	internal static bool ParallelEnabled = Environment.ProcessorCount > 1;

	/// <summary>The same switch as ParallelEnabled, under the name the hashing and counting callers use.</summary>
	internal static bool bms => ParallelEnabled;

	/// <summary>The same switch as ParallelEnabled, under the name the matrix code uses.</summary>
	internal static bool AllowParallel => ParallelEnabled;
}
