/*
 * Reads processor count, pointer width, newline and runtime version once at type initialization
 * and exposes pointer-size checks as small methods.
 */
using System;
using System.Runtime.CompilerServices;


internal static class 
    RuntimeInfo
{
    #region Constants

    internal static readonly int
        ProcessorCount =
            Environment.ProcessorCount,

        PointerBits =

            IntPtr.Size == 4
            ? 32 : 64;

    internal static readonly string
        NewLine =
            Environment.NewLine;

    #endregion


    #region Properties

    [SpecialName]

    internal static bool
        Is32Bit() =>
        IntPtr.Size == 4;


    [SpecialName]

    internal static bool
        Is64Bit() =>
        IntPtr.Size == 8;


    /// <summary>
    /// Only IntPtr.Size is tested, so any 8-byte pointer reports x64 and every other size reports
    /// x86.
    /// </summary>
    [SpecialName]

    internal static string
        Architecture() =>
        IntPtr.Size == 8
        ? "x64"

        : "x86";


    internal const bool Enabled =

        true;


    internal const MethodImplOptions Inlining =

        MethodImplOptions.AggressiveInlining;



    internal static readonly string
        RuntimeVersion =

        Environment.Version.ToString();

    #endregion

}
