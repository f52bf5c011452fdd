/// <summary>
/// Writes diagnostic statistics lines (such as SharedStringTable.Dump's) to the debug output.
/// </summary>
internal static class StatsLog
{
	internal static void WriteLine(string message)
	{
		System.Diagnostics.Debug.WriteLine(message);
	}
}
