/*
 * Platform facts read once, when the type initializes, and kept in static fields. IsModernRuntime
 * is true for runtime 3.1 and for major version 5 or higher; so 3.0 and 4.x both give false.
 */
using System;

namespace SpreadsheetGear.Internal
{
	/// @cond INCLUDE_INTERNAL
	internal static class PlatformInfo
	{
		internal static readonly int ProcessorCount = Environment.ProcessorCount;
		internal static readonly int            PointerBits = IntPtr.Size == 4 ? 32 : 64;
		internal static readonly string         NewLine = Environment.NewLine;
		internal static readonly string         RuntimeVersion;
		internal static readonly bool           IsModernRuntime;
		internal static bool Is64Bit
		{
			// Checked again on every call, whereas PointerBits keeps the result from type
			// initialization.
			get { return IntPtr.Size == 8; }
		}

		static PlatformInfo()
		{
			System.Version version = Environment.Version;
			RuntimeVersion = version.ToString();
			IsModernRuntime = version.Major >= 5 || (version.Major == 3 && version.Minor >= 1);
		}
	}
	/// @endcond
}
