/*
 * Reports the runtime byte size of a type by emitting and invoking a one-instruction IL sizeof
 * method, and keeps an assertion hook whose calls are removed outside DEBUG builds.
 */
using System;
using System.Diagnostics;
using System.Reflection.Emit;

internal static class TypeSize
{
    [Conditional("DEBUG")]
    internal static void AssertSame(Array expected, Array actual)
    {
    }

    internal static int SizeOf(Type type)
    {
        DynamicMethod dynamicMethod = new DynamicMethod("SizeOfType", typeof(int), new Type[] { });
        ILGenerator ilgenerator = dynamicMethod.GetILGenerator();
        ilgenerator.Emit(OpCodes.Sizeof, type);
        ilgenerator.Emit(OpCodes.Ret);
        return (int)dynamicMethod.Invoke(null, null);
    }
}
