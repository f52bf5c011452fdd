/*
 * Keeps a list of shared, reference-counted items whose reference counts follow list membership.
 * AddAndReference and the indexer setter add a reference, AddWithoutReference stores an item
 * without one, and ReleaseAll releases each stored item once. Before an index read, an index at or
 * past Count is reported through thrower.ThrowCorruptStream.
 */
using System.Collections.Generic;

/// <summary>
/// A List class that has special behaviors needed for our collection classes.
/// </summary>
internal class PooledList<TItem, TPool> : List<TItem> where TItem : SharedItem<TItem, TPool>, IBaseEquatable<TItem>, IReferenceCounted, IPendingItem where TPool : SharedItem<TItem, TPool>.Pool
{
  꼖 thrower;

  internal PooledList(꼖 thrower)
  {
    this.thrower = thrower;
  }

  internal new TItem this[int index]
  {
    get
    {
      // Defensive check in case the collection has been put into a bad state.
      if (index >= base.Count)
        thrower.ThrowCorruptStream();
      return base[index];
    }
    set
    {
      // The new value gets its reference before the old slot is released, so storing the item
      // already at that index never releases it before it is referenced again.
      value.AddReference();
      ((SharedItem<TItem, TPool>)base[index]).Release();
      base[index] = value;
    }
  }

  internal void AddAndReference(TItem item)
  {
    base.Add(item);
    item.AddReference();
  }

  internal void AddWithoutReference(TItem item)
  {
    base.Add(item);
  }

  internal void ReleaseAll()
  {
    int count = Count;
    for (int index = 0; index < count; ++index)
      ((SharedItem<TItem, TPool>)this[index]).Release();
  }

  internal void ReleaseAll(CellStyleRecord.CellStyleCollection cellStyles)
  {
    int count = Count;
    for (int index = 0; index < count; ++index)
    {
      CellFormat format = (CellFormat)(object)this[index];
      ((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).Release();
      // After its release, a format that is still referenced elsewhere but has no cell style is
      // handed to cellStyles.AddForFormat.
      if (((SharedItem<CellFormat, CellFormat.CellFormatCollection>)format).GetRefCount() != 0u && format.CellStyle() == null)
        cellStyles.AddForFormat(format);
    }
  }
}
