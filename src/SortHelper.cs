using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sorts arrays and value lists in place.
/// </summary>
internal static class SortHelper
{
    /// <summary>
    /// Sorts count items from index with comparer; when stable, equal items keep their order.
    /// </summary>
    internal static void Sort<T>(T[] items, int index, int count, IComparer<T> comparer, bool stable)
    {
        if (!stable)
        {
            Array.Sort(items, index, count, comparer);
            return;
        }
        T[] sorted = items.Skip(index).Take(count).OrderBy(item => item, comparer).ToArray();
        Array.Copy(sorted, 0, items, index, count);
    }

    /// <summary>
    /// Sorts the list's numbers in ascending order.
    /// </summary>
    internal static void Sort(FastList<double> values)
    {
        Array.Sort(values.GetItems(), 0, values.GetCount());
    }
}
