/// <summary>
/// Parallel work is enabled only when more than one processor is reported.
/// </summary>
internal static class ParallelSupport
{
	internal static readonly bool IsEnabled = RuntimeInfo.ProcessorCount > 1;
}
