/*
 * Stores one chart layout item's numbers and two kind values, and wraps a sortable list of these
 * items. The effective kind is the greater of the base and override kinds, and the IsPlain and
 * IsMarked predicates test it. CompareTo orders by base kind first. For base kind zero only, it
 * then orders by group key and order key, and finally by position. CopyFrom takes position, group
 * key, extent, order key and base kind, and leaves out offset, size, value and override kind,
 * which ClearLayout resets.
 */
using System;

internal class ChartLayoutEntry : System.IComparable
{
  private double position;
  private double groupKey;
  private double extent;
  private double orderKey;
  private double offset;
  private double size;
  private double value;
  private sg_胢 baseKind;
  private sg_胢 overrideKind;

  internal ChartLayoutEntry()
  {
    // The numeric fields start at 0.0, not NaN, so a new entry already reports HasValue as true.
    this.baseKind = sg_胢.栌;
    this.overrideKind = sg_胢.栌;
  }

  internal bool IsPlain()
  {
    return this.EffectiveKind() == sg_胢.栌;
  }

  internal bool IsMarkedA()
  {
    return this.EffectiveKind() == sg_胢.栮;
  }

  internal bool IsMarkedB()
  {
    return this.EffectiveKind() == sg_胢.栝;
  }

  internal bool IsMarkedC()
  {
    return this.EffectiveKind() == sg_胢.査;
  }

  internal bool HasValue()
  {
    return !double.IsNaN(this.value);
  }

  internal sg_胢 EffectiveKind()
  {
    // A tie goes to the override kind, and a smaller override never pulls the result below the
    // base kind.
    if (this.baseKind <= this.overrideKind)
      return this.overrideKind;
    return this.baseKind;
  }

  internal sg_胢 BaseKind()
  {
    return this.baseKind;
  }

  internal sg_胢 OverrideKind()
  {
    return this.overrideKind;
  }

  internal void SetOverrideKind(sg_胢 A_0)
  {
    this.overrideKind = A_0;
  }

  internal double Position()
  {
    return this.position;
  }

  internal void SetPosition(double A_0)
  {
    this.position = A_0;
  }

  internal double GroupKey()
  {
    return this.groupKey;
  }

  internal double Extent()
  {
    return this.extent;
  }

  internal double OrderKey()
  {
    return this.orderKey;
  }

  internal double Offset()
  {
    return this.offset;
  }

  internal void SetOffset(double A_0)
  {
    this.offset = A_0;
  }

  internal double Size()
  {
    return this.size;
  }

  internal double Value()
  {
    return this.value;
  }

  internal void SetValue(double A_0)
  {
    this.value = A_0;
  }

  internal void CopyFrom(ChartLayoutEntry A_0)
  {
    this.position = A_0.position;
    this.groupKey = A_0.groupKey;
    this.extent = A_0.extent;
    this.orderKey = A_0.orderKey;
    this.baseKind = A_0.baseKind;
  }

  internal void Set(
    double A_0,
    double A_1,
    double A_2,
    double A_3,
    double A_4,
    double A_5,
    double A_6,
    sg_胢 A_7,
    sg_胢 A_8)
  {
    this.position = A_0;
    this.groupKey = A_1;
    this.extent = A_2;
    this.orderKey = A_3;
    this.offset = A_4;
    this.size = A_5;
    this.value = A_6;
    this.baseKind = A_7;
    this.overrideKind = A_8;
  }

  internal void ClearLayout()
  {
    // Value is set to zero rather than NaN, so HasValue stays true after clearing.
    this.offset = this.size = this.value = 0.0;
    this.overrideKind = sg_胢.栌;
  }

  int System.IComparable.CompareTo(object A_0)
  {
    // A null or non-entry argument leaves other null, so the next line throws
    // NullReferenceException.
    ChartLayoutEntry other = A_0 as ChartLayoutEntry;
    sg_胢 otherKind = other.BaseKind();
    if (this.BaseKind() < otherKind)
      return -1;
    if (this.BaseKind() > otherKind)
      return 1;
    // For example, of two base-kind-zero entries with group keys 1 and 2, the group 1 entry sorts
    // first even if its position is larger.
    if (this.BaseKind() == 0)
    {
      double num1 = other.GroupKey();
      if (this.GroupKey() < num1)
        return -1;
      if (this.GroupKey() > num1)
        return 1;
      double num2 = other.OrderKey();
      if (this.OrderKey() < num2)
        return -1;
      if (this.OrderKey() > num2)
        return 1;
    }
    // A NaN position fails both tests and compares equal.
    double num3 = other.Position();
    if (this.Position() < num3)
      return -1;
    if (this.Position() > num3)
      return 1;
    return 0;
  }

  [System.Reflection.DefaultMember("Item")]
  internal class Collection
  {
    private readonly System.Collections.Generic.List<ChartLayoutEntry> entries;

    internal Collection()
    {
      this.entries = new System.Collections.Generic.List<ChartLayoutEntry>();
    }

    internal ChartLayoutEntry Get(int A_0)
    {
      return this.entries[A_0];
    }

    internal int Count()
    {
      return this.entries.Count;
    }

    internal ChartLayoutEntry Add()
    {
      ChartLayoutEntry entry = new ChartLayoutEntry();
      this.entries.Add(entry);
      return entry;
    }

    internal ChartLayoutEntry GetOrAdd(int A_0)
    {
      ChartLayoutEntry entry1 = this.TryGet(A_0);
      if (entry1 == null)
      {
        // The new entry is appended at index Count, so with two entries GetOrAdd(5) returns a new
        // entry at index 2, not 5.
        entry1 = this.Add();
      }
      return entry1;
    }

    internal ChartLayoutEntry TryGet(int A_0)
    {
      // Negative indexes pass this check, and the list indexer then throws
      // ArgumentOutOfRangeException.
      if (A_0 >= this.Count())
        return (ChartLayoutEntry) null;
      return this.entries[A_0];
    }

    internal void SetCapacity(int A_0)
    {
      // A capacity below the current count throws ArgumentOutOfRangeException.
      this.entries.Capacity = A_0;
    }

    internal void Sort()
    {
      this.entries.Sort();
    }
  }
}
