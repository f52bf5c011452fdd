#pragma warning disable 1591

/// <summary>
/// Combines two arguments into one result.
/// </summary>
internal delegate TResult ValueCombiner<T1, T2, TResult>(T1 arg1, T2 arg2);
