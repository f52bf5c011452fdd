/*
 * Holds a per-point sort key of seven doubles, split into a primary group of four and a secondary
 * group of three with a PointValueState tag for each group, plus a list type that creates, looks
 * up and sorts such keys. The effective state of a key is the larger of its two tags by enum
 * value. Sorting uses primary data only: the primary tag first, then B and D when that tag has the
 * value zero, and finally A. Secondary values take no part in ordering.
 */
using System.Collections.Generic;

#pragma warning disable 1634, 1691
#pragma warning disable 618  // 'type or member' is obsolete

internal class SortKey2
{
    private double primaryA;

    private double primaryB;

    private double primaryC;

    private double primaryD;

    private double secondaryA;

    private double secondaryB;

    private double secondaryC;

    /// <summary>
    /// Kinds are compared by their underlying enum value, so the declaration order of PointValueState decides
    /// which kind wins.
    /// </summary>
    private PointValueState primaryKind;

    private PointValueState secondaryKind;

    /// <summary>
    /// Both tags start as Blank, so a new key's effective state is Blank and IsDefaultKind is true.
    /// </summary>
    internal SortKey2()
    {
        primaryKind = PointValueState.Blank;
        secondaryKind = PointValueState.Blank;
    }

    internal bool IsDefaultKind()
    {
        return GetEffectiveKind() == PointValueState.Blank;
    }

    internal bool IsKindB()
    {
        return GetEffectiveKind() == PointValueState.NonNumeric;
    }

    internal bool IsKindC()
    {
        return GetEffectiveKind() == PointValueState.Excluded;
    }

    internal bool IsKindD()
    {
        return GetEffectiveKind() == PointValueState.Plotted;
    }

    /// <summary>
    /// NaN marks secondary C as absent; a new or reset key holds 0.0, which counts as present.
    /// </summary>
    internal bool HasSecondaryC()
    {
        return !double.IsNaN(secondaryC);
    }

    /// <summary>
    /// Returns whichever tag has the higher enum value; when they are equal the secondary one is
    /// returned, which has the same value.
    /// </summary>
    internal PointValueState GetEffectiveKind()
    {
        if (primaryKind <= secondaryKind)
        {
            return secondaryKind;
        }
        return primaryKind;
    }

    internal PointValueState GetPrimaryKind()
    {
        return primaryKind;
    }

    internal void SetPrimaryKind(PointValueState value)
    {
        primaryKind = value;
    }

    internal PointValueState GetSecondaryKind()
    {
        return secondaryKind;
    }

    internal void SetSecondaryKind(PointValueState value)
    {
        secondaryKind = value;
    }

    internal double GetPrimaryA()
    {
        return primaryA;
    }

    internal void SetPrimaryA(double value)
    {
        primaryA = value;
    }

    internal double GetPrimaryB()
    {
        return primaryB;
    }

    internal void SetPrimaryB(double value)
    {
        primaryB = value;
    }

    internal double GetPrimaryC()
    {
        return primaryC;
    }

    internal void SetPrimaryC(double value)
    {
        primaryC = value;
    }

    internal double GetPrimaryD()
    {
        return primaryD;
    }

    internal void SetPrimaryD(double value)
    {
        primaryD = value;
    }

    internal double GetSecondaryA()
    {
        return secondaryA;
    }

    internal void SetSecondaryA(double value)
    {
        secondaryA = value;
    }

    internal double GetSecondaryB()
    {
        return secondaryB;
    }

    internal void SetSecondaryB(double value)
    {
        secondaryB = value;
    }

    internal double GetSecondaryC()
    {
        return secondaryC;
    }

    internal void SetSecondaryC(double value)
    {
        secondaryC = value;
    }

    /// <summary>
    /// Copies the four primary values and the primary tag only; this key's secondary fields stay as
    /// they were.
    /// </summary>
    internal void CopyPrimaryFrom(SortKey2 source)
    {
        primaryA = source.primaryA;
        primaryB = source.primaryB;
        primaryC = source.primaryC;
        primaryD = source.primaryD;
        primaryKind = source.primaryKind;
    }

    /// <summary>
    /// Arguments a to d go to primary A to D, e to g to secondary A to C, then come the primary and
    /// secondary tags.
    /// </summary>
    internal void Set(double a, double b, double c, double d, double e, double f, double g, PointValueState kind, PointValueState otherKind)
    {
        primaryA = a;
        primaryB = b;
        primaryC = c;
        primaryD = d;
        secondaryA = e;
        secondaryB = f;
        secondaryC = g;
        primaryKind = kind;
        secondaryKind = otherKind;
    }

    /// <summary>
    /// Clears the secondary group to 0.0 and Blank; the primary group is untouched.
    /// </summary>
    internal void ResetSecondary()
    {
        secondaryA = (secondaryB = (secondaryC = 0.0));
        secondaryKind = PointValueState.Blank;
    }

    /// <summary>
    /// Example: two keys whose primary tags both have the value zero, with B values 1 and 2,
    /// compare as -1 on B alone; with equal B and D, A decides. A NaN makes both tests false at its
    /// step, so the comparison moves on to the next field.
    /// </summary>
    internal int CompareTo(SortKey2 other)
    {
        PointValueState otherKind = other.GetPrimaryKind();
        if (GetPrimaryKind() < otherKind)
        {
            return -1;
        }
        if (GetPrimaryKind() > otherKind)
        {
            return 1;
        }
        // The tags are equal at this point, so checking this key's tag covers both keys.
        if (GetPrimaryKind() == 0)
        {
            double otherB = other.GetPrimaryB();
            if (GetPrimaryB() < otherB)
            {
                return -1;
            }
            if (GetPrimaryB() > otherB)
            {
                return 1;
            }
            double otherD = other.GetPrimaryD();
            if (GetPrimaryD() < otherD)
            {
                return -1;
            }
            if (GetPrimaryD() > otherD)
            {
                return 1;
            }
        }
        double otherA = other.GetPrimaryA();
        if (GetPrimaryA() < otherA)
        {
            return -1;
        }
        if (GetPrimaryA() > otherA)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Keeps keys in the order they were added until Sort is called.
    /// </summary>
    internal class KeyCollection2
    {
        private readonly FastList<SortKey2> items;

        internal KeyCollection2()
        {
            items = new FastList<SortKey2>();
        }

        internal SortKey2 GetItem(int index)
        {
            return items.GetItem(index);
        }

        internal int GetCount()
        {
            return items.GetCount();
        }

        internal void SetCapacity(int value)
        {
            items.RemoveAt(value);
        }

        internal SortKey2 Add()
        {
            SortKey2 key = new SortKey2();
            items.Add(key);
            return key;
        }

        /// <summary>
        /// When index is past the end, a new key is appended at the end rather than at index; with
        /// two keys, GetOrAdd(5) returns the key now at position 2.
        /// </summary>
        internal SortKey2 GetOrAdd(int index)
        {
            SortKey2 key = TryGetItem(index);
            if (key == null)
            {
                key = Add();
            }
            return key;
        }

        /// <summary>
        /// An index at or past the count gives null instead of an exception.
        /// </summary>
        internal SortKey2 TryGetItem(int index)
        {
            if (index >= GetCount())
            {
                return null;
            }
            return items.GetItem(index);
        }

        internal void RemoveAt(int index)
        {
            items.EnsureCapacity(index);
        }

        /// <summary>
        /// Only SortMode.Default sorts; any other value leaves the order unchanged.
        /// </summary>
        internal void Sort(SortMode mode)
        {
            if (mode == SortMode.Default)
            {
                items.Sort((IComparer<SortKey2>)new KeyComparer());
            }
        }

        /// <summary>
        /// Forwards to CompareTo, so only the primary fields and tag affect the order.
        /// </summary>
        private class KeyComparer : IComparer<SortKey2>
        {
            int IComparer<SortKey2>.Compare(SortKey2 x, SortKey2 y)
            {
                return x.CompareTo(y);
            }
        }
    }

    internal enum SortMode
    {
        Default = 0
    }
}
