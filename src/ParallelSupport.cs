internal static class ParallelSupport
{
	/// <summary>
	/// Fixed once per process at type initialisation.
	/// </summary>
	internal static readonly bool IsEnabled = sg_빻.aqy > 1;
}
