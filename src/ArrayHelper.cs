using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Array helpers for the storage lists of one element type.
/// </summary>
internal static class ArrayHelper<T>
{
	internal static void Copy(T[] source, int sourceIndex, T[] target, int targetIndex, int count)
	{
		Array.Copy(source, sourceIndex, target, targetIndex, count);
	}

	internal static void Copy(T[] source, T[] target, int count)
	{
		Array.Copy(source, target, count);
	}

	internal static void Clear(T[] items, int start, int count)
	{
		Array.Clear(items, start, count);
	}

	/// <summary>
	/// True when vacated slots must be cleared so they hold no references.
	/// </summary>
	internal static bool NeedsClearing()
	{
		return RuntimeHelpers.IsReferenceOrContainsReferences<T>();
	}
}
