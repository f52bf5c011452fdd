/// <summary>
/// Assertion helpers that throw AssertionException when a condition is false. Calls to the
/// Conditional("DEBUG") methods, Log included, are dropped unless DEBUG is defined, while Assert
/// checks in every build; all failures go through Fail.
/// </summary>
internal class DebugHelper
{
	internal static volatile bool breakOnAssert;

	[System.Diagnostics.Conditional("DEBUG")]
	internal static void Log(string message)
	{
	}

	internal static string GetStackTrace() => System.Environment.StackTrace.ToString();

	[System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertDebug(bool condition)
	{
		if (!condition)
			Fail(null);
	}

	internal static void Assert(bool condition)
	{
		if (!condition)
			Fail(null);
	}

	private static void Fail(string message)
	{
		// A null message picks the parameterless constructor, so the text has no colon suffix.
		if (message == null)
			throw new DebugHelper.AssertionException();
		throw new DebugHelper.AssertionException(message);
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal static void AssertDebug(bool condition, string message)
	{
		if (!condition)
			Fail(message);
	}

	internal static void Assert(bool condition, string message)
	{
		if (!condition)
			Fail(message);
	}

	static DebugHelper()
	{
	}

	public class AssertionException : System.Exception
	{
		/// <summary>
		/// Captured when the exception is built inside Fail, so the trace includes the failing
		/// assert call; ToString appends it after a CRLF.
		/// </summary>
		private string stackTrace = DebugHelper.GetStackTrace();

		public override string ToString() => Message + "\r\n" + stackTrace;

		public AssertionException() : base("SG.Diagnostics.Debug.AssertionException")
		{
		}

		public AssertionException(string message) : base("SG.Diagnostics.Debug.AssertionException:" + message)
		{
		}
	}
}
