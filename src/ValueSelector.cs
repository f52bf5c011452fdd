#pragma warning disable 1591

/// <summary>
/// Maps one argument to a result.
/// </summary>
internal delegate TResult ValueSelector<T, TResult>(T arg);
