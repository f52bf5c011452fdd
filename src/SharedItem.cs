/*
 * Keeps workbook items interned in a per-workbook pool. Each item counts its references, joins the
 * pool's hash set on its first reference and leaves it on its last release. A pool maps an item to
 * a shared equivalent by copying it into a recycled spare or a new item, then looking up an equal
 * item already in the set and keeping whichever wins. The original item stores that shared value,
 * references it and queues itself as pending work, which later drops the reference. Pools also
 * number their items with ushort slot indexes and can list them by descending reference count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class SharedItem<TV, TRow> : IndexedItem<TV>, IReferenceCounted, IPendingItem
where TV : SharedItem<TV, TRow>, IBaseEquatable<TV>, IReferenceCounted, IPendingItem
where TRow : SharedItem<TV, TRow>.Pool
{
    /// <summary>
    /// Owning pool; workbook, culture, context and set membership queries all go through it.
    /// </summary>
    private TRow pool;
    /// <summary>
    /// Reference count; zero means the item is not in the pool's set.
    /// </summary>
    private uint ewt;
    /// <summary>
    /// Modified flag, set by MarkModified and cleared when the last reference is released.
    /// </summary>
    private bool ewu;
    internal abstract TV GetSelf();
    /// <summary>
    /// Clears the item before it is kept as its pool's spare; derived items clear their parts and
    /// call this.
    /// </summary>
    internal virtual void Reset()
    {
    }
    internal abstract void CopyFrom(TV source);
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }
    internal SharedItem(TRow ownerPool)
    {
        pool = ownerPool;
    }
    internal uint GetRefCount()
    {
        return ewt;
    }
    internal uint GetReferenceCount()
    {
        return ewt;
    }
    internal bool IsModified()
    {
        return ewu;
    }
    internal CalcEngine GetContext()
    {
        return pool.GetContext();
    }
    internal void Verify()
    {
    }
    internal int GetIndex()
    {
        return base.GetSlotIndex();
    }
    internal int GetIndexValue()
    {
        return base.GetSlotIndex();
    }
    internal bool GetModified()
    {
        return ewu;
    }
    internal WorkbookCulture GetCulture()
    {
        return pool.GetCulture();
    }
    internal TV GetShared()
    {
        return base.SharedValue;
    }
    /// <summary>
    /// Acts only when the workbook set's flag is on; otherwise the stored shared value is left as
    /// it was. The item is queued as pending work so RunPendingWork can later release the reference
    /// taken on value and clear the field.
    /// </summary>
    internal void SetShared(TV value)
    {
        if (GetWorkbookSet().IsFlagSet())
        {
            base.SharedValue = value;
            GetWorkbookSet().AddPendingItem((IPendingItem)this);
            value.AddReference();
        }
    }
    internal TRow GetPool()
    {
        return pool;
    }
    internal Workbook GetWorkbook()
    {
        return pool.GetWorkbook();
    }
    internal 꼖 GetWorkbookSet()
    {
        return pool.GetWorkbookSet();
    }
    internal void AddReference()
    {
        // Post-increment, so only the 0 to 1 step inserts the item into the pool and runs
        // OnFirstReference; later calls only count.
        if (ewt++ == 0)
        {
            pool.Add(GetSelf());
            OnFirstReference();
        }
    }
    internal void EnsureOpen()
    {
        pool.EnsureWorkbookOpen();
    }
    /// <summary>
    /// Removes the item from the pool but hands back its count, so RestoreReferences can reinsert
    /// it with the same count. A zero count is returned as is and nothing is removed.
    /// </summary>
    internal uint DetachReferences()
    {
        uint result = ewt;
        if (result != 0)
        {
            ewt = 0u;
            pool.Remove(GetSelf());
        }
        return result;
    }
    internal void RestoreReferences(uint count)
    {
        if (count != 0)
        {
            ewt = count;
            pool.Add(GetSelf());
        }
    }
    internal virtual void OnFirstReference()
    {
    }
    [Conditional("DEBUG")]
    internal virtual void AssertValid()
    {
    }
    [Conditional("DEBUG")]
    internal virtual void AssertReleased()
    {
    }
    internal void Release()
    {
        // At zero the item leaves the pool, derived cleanup runs, and the modified flag is cleared
        // so a reused item starts unmodified.
        ewt--;
        if (ewt == 0)
        {
            pool.Remove(GetSelf());
            OnLastRelease();
            ewu = false;
        }
    }
    internal virtual void OnLastRelease()
    {
    }
    internal void MarkModified()
    {
        ewu = true;
    }
    internal void CollectUnindexed(List<TV> items)
    {
        // ushort.MaxValue marks an item with no slot yet. Such an item takes the pool's next index
        // and is appended, so repeated calls collect each item once until indexes are reset.
        if (base.GetSlotIndex() == ushort.MaxValue)
        {
            GetPool().AssignIndex(GetSelf());
            items.Add(GetSelf());
        }
    }
    void IReferenceCounted.AddRef()
    {
        AddReference();
    }
    void IReferenceCounted.ReleaseRef()
    {
        Release();
    }
    uint IReferenceCounted.삾()
    {
        return GetRefCount();
    }
    /// <summary>
    /// Releases the reference SetShared took on the shared value, which can remove that value from
    /// its pool, then forgets the value.
    /// </summary>
    void IPendingItem.RunPendingWork()
    {
        ((SharedItem<TV, TRow>)(object)base.SharedValue).Release();
        ((IndexedItem<TV>)this).SharedValue = default(TV);
    }
    /// <summary>
    /// Hash set of distinct items matched by equality, plus one spare item reused when copies are
    /// made.
    /// </summary>
    internal abstract class Pool : HashedItem<TV>.ItemHashSet
    {
        private static IndexComparer comparer = new IndexComparer();

        private ushort nextIndex;

        /// <summary>
        /// Holds at most one recycled item; storing a new one replaces any earlier spare.
        /// </summary>
        private TV spare;

        private readonly Workbook workbook;

        internal abstract TV CreateItem();

        internal Pool(Workbook ownerWorkbook, int capacity)
            : base(capacity)
        {
            workbook = ownerWorkbook;
        }

        internal CalcEngine GetContext()
        {
            return workbook.ḥ();
        }

        internal WorkbookCulture GetCulture()
        {
            return workbook.GetWorkbookSetCulture();
        }

        internal Workbook GetWorkbook()
        {
            return workbook;
        }

        internal 꼖 GetWorkbookSet()
        {
            return workbook.workbookSet;
        }

        internal SharedItem<TV, TRow> AsShared(TV item)
        {
            return (SharedItem<TV, TRow>)(object)item;
        }

        internal void ForEachOrdered(Action<TV> action)
        {
            TV[] array = GetValuesOrdered();
            for (int i = 0; i < array.Length; i++)
            {
                action(array[i]);
            }
        }

        internal TV[] GetValuesOrdered()
        {
            TV[] valuesUnordered = ValuesUnordered;
            if (valuesUnordered.Length > 1)
            {
                // Sorts the set's value array in place with IndexComparer, so the most referenced
                // items come first.
                SortHelper.Sort(valuesUnordered, 0, valuesUnordered.Length, comparer, true);
            }
            return valuesUnordered;
        }

        internal void EnsureWorkbookOpen()
        {
            workbook.EnsureWorkbookOpen();
        }

        [Conditional("DEBUG")]
        internal void AssertValid()
        {
        }

        /// <summary>
        /// Afterwards every item's Index is ushort.MaxValue and numbering restarts at zero, ready
        /// for fresh slots to be handed out.
        /// </summary>
        internal void ResetIndexes()
        {
            ForEachUnordered(delegate (TV A_0)
            {
                ((IndexedItem<TV>)(object)A_0).Index = ushort.MaxValue;
            });
            nextIndex = 0;
        }

        internal TV GetShared(TV item)
        {
            SharedItem<TV, TRow> shared = AsShared(item);
            TV val = shared.GetShared();
            // With no shared value yet, a copy is interned. If the copy was new, the AddReference
            // in SetShared (when the flag allows) inserts it into the set.
            if (val == null)
            {
                val = Intern(CreateCopy(item));
                shared.SetShared(val);
            }
            return val;
        }

        internal TV TakeSpare()
        {
            TV result = spare;
            spare = default(TV);
            if (result == null)
            {
                result = CreateItem();
            }
            return result;
        }

        internal TV CreateCopy(TV source)
        {
            TV val = TakeSpare();
            val.CopyFrom(source);
            return val;
        }

        internal void ReturnSpare(TV item)
        {
            item.Reset();
            spare = item;
        }

        /// <summary>
        /// Looks up an equal item. If one exists, the candidate is reset and kept as the spare, and
        /// the existing item is returned. A new candidate is returned without being added here.
        /// </summary>
        internal TV Intern(TV candidate)
        {
            TV val = this[candidate];
            if (val != null)
            {
                candidate.Reset();
                spare = candidate;
                return val;
            }
            return candidate;
        }

        internal TV Share(TV item)
        {
            // An item already owned by this pool is returned unchanged; one from another pool is
            // mapped to its equivalent here.
            if ((object)AsShared(item).pool == this)
            {
                return item;
            }
            return GetShared(item);
        }

        internal void AssignIndexes()
        {
            int num = 0;
            // Numbers items from zero in enumeration order; unlike AssignIndex it leaves nextIndex
            // alone.
            ForEachUnordered(delegate (TV A_0)
            {
                IndexedItem<TV> obj = (IndexedItem<TV>)(object)A_0;
                int num2 = num;
                num = num2 + 1;
                obj.SetSlotIndex(num2);
            });
        }

        [Conditional("DEBUG")]
        internal void AssertIndexes()
        {
        }

        internal void AssignIndex(TV item)
        {
            IndexedItem<TV> obj = (IndexedItem<TV>)(object)item;
            Pool pool = this;
            ushort result = nextIndex;
            // The counter is a ushort, so after 65535 the next index wraps to 0.
            pool.nextIndex = (ushort)(result + 1);
            obj.SetSlotIndex(result);
        }

        private class IndexComparer : IComparer<TV>
        {
            int IComparer<TV>.Compare(TV x, TV y)
            {
                uint first = x.GetRefCount();
                uint second = y.GetRefCount();
                // Orders by descending reference count: counts 5 and 2 give -1, putting the 5
                // first; 2 and 5 give 1; equal counts give 0.
                if (first <= second)
                {
                    return first < second ? 1 : 0;
                }
                return -1;
            }
        }
    }
}
