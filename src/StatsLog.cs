/// <summary>
/// Writes diagnostic statistics lines (such as SharedStringTable.Dump's) to the debug output.
/// </summary>
internal static class 㷶
{
	internal static void 뽔(string message)
	{
		System.Diagnostics.Debug.WriteLine(message);
	}
}
