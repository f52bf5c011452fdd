/*
 * Keeps reference-counted objects that are reused and chained together, with a nested list class
 * that does the bookkeeping for each holder. A holder registers itself with its list when its
 * count goes from 0 to 1 (AddRef, RestoreRefCount) and is removed when the count returns to 0
 * (Release, TakeRefCount). Objects link forward through tNextActive: GetNextP returns the existing
 * next object, or builds one from the single recycled instance or from CreateNew, sets its parent
 * and links it, and that link holds a reference. Sequence numbers track liveness. ClearDeadObjects
 * stamps active objects with UInt16.MaxValue, and GetLiveObjects gives each stamped object a fresh
 * number from Activate and collects it.
 */
namespace SpreadsheetGear.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal abstract partial class ReusableObjectListHolderBase<T, L> :
        ReusableObjectHolderBase<T>,
        IReusableObjectHolder,
        IReusableObjectLink
        where T : ReusableObjectListHolderBase<T, L>, IReusableObject<T>, IReusableObjectHolder, IReusableObjectLink
        where L : ReusableObjectListHolderBase<T, L>.ReusableObjectListBase
    {
        /// <summary>
        /// The nested list that this holder belongs to; almost every operation here delegates
        /// through it. IncrementP compares it by reference to decide whether an object already
        /// belongs to a given list.
        /// </summary>
        L _listImp;

        /// <summary>
        /// Returns this instance typed as T, so the holder can pass itself to list methods that
        /// take T.
        /// </summary>
        internal abstract T Self { get; }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="list"></param>
        internal ReusableObjectListHolderBase(L list)
        {
            _listImp = list;
        }

#pragma warning disable 1591
        internal uint RefCountWithoutLocking
        {
            get { return refCount; }
        }

        internal uint RefCountWithLocking
        {
            get { return refCount; }
        }

        internal ReusableObjectListOwner ListBase
        {
            get { return _listImp.ListBase; }
        }

        /// <summary>
        /// Both index properties return the raw sequence number, so after ClearDeadObjects they
        /// read UInt16.MaxValue until the object is activated again.
        /// </summary>
        internal int ActiveIndexWithoutLocking
        {
            get { return GetSequenceNumber(); }
        }

        internal int ActiveIndex
        {
            get { return GetSequenceNumber(); }
        }

        internal ReusableObjectActiveList BaseListImp
        {
            get { return _listImp.ActiveList; }
        }

        internal T Next
        {
            get { return tNextActive; }
            // Stores the link only while the tracker reports active; it then registers this holder
            // with the tracker and adds a reference to the new next object, which ReleaseNext
            // later drops.
            set
            {
                if (Tracker.IsActive())
                {
                    this.tNextActive = value;
                    Tracker.Add(this);
                    value.AddRef();
                }
            }
        }

        internal L BaseListImpT
        {
            get { return _listImp; }
        }

        internal ReusableObjectList List
        {
            get { return _listImp.List; }
        }

        internal ReusableObjectTracker Tracker
        {
            get { return _listImp.Tracker; }
        }
#pragma warning restore 1591

        /// <summary>
        /// Adds a reference to this object.
        /// </summary>
        internal void AddRef()
        {
            // The post-increment compares the old value, so only the 0→1 transition registers with
            // the list and runs OnAddRef. For example, a count of 2 just becomes 3.
            if ((this.refCount++) == 0)
            {
                _listImp.AddFirstRef(Self);
                OnAddRef();
            }
        }

        internal void Deactivate()
        {
            _listImp.DeactivateP();
        }

        /// <summary>
        /// Removes all references held by this object and returns how many there were.
        /// </summary>
        internal uint TakeRefCount()
        {
            // Zeroes the count and removes the object from the list in one step, without calling
            // OnRelease. A count of 0 returns 0 and touches nothing, so passing that result back
            // to RestoreRefCount is a no-op.
            uint count = refCount;
            if (count != 0)
            {
                refCount = 0;
                _listImp.Remove(Self);
            }
            return count;
        }

        /// <summary>
        /// Restores a reference count taken by TakeRefCount.
        /// </summary>
        internal void RestoreRefCount(uint count)
        {
            if (count != 0)
            {
                // Puts the saved count back and registers the object again, mirroring the removal
                // in TakeRefCount.
                refCount = count;
                _listImp.AddFirstRef(Self);
            }
        }

        internal virtual void OnAddRef() { }

        /// <summary>
        /// Releases a reference to this object.
        /// </summary>
        internal void Release()
        {
            Debug.Assert(refCount >= 1, "refCount >= 1");
            // The pre-decrement removes the object only when the last reference goes. OnRelease
            // then runs before the active flag is cleared.
            if ((--this.refCount) == 0)
            {
                _listImp.Remove(Self);
                OnRelease();
                this.in_active_list = false;
            }
        }

        internal virtual void OnRelease() { }

        protected void MarkActive()
        {
            in_active_list = true;
        }

        /// <summary>
        /// Gives this object a new sequence number if it is marked dead and adds it to the list.
        /// </summary>
        /// <param name="liveObjectList"></param>
        internal void GetLiveObjects(List<T> liveObjectList)
        {
            // Only objects stamped dead by ClearDeadObjects qualify. Activate gives them the next
            // sequence number, so a second call on the same object does nothing.
            if (GetSequenceNumber() == UInt16.MaxValue)
            {
                _listImp.Activate(Self);
                liveObjectList.Add(Self);
            }
        }

        void IReusableObjectHolder.AddRef()
        {
            AddRef();
        }

        void IReusableObjectHolder.Release()
        {
            Release();
        }

        uint IReusableObjectHolder.RefCount
        {
            get { return RefCountWithoutLocking; }
        }

        void IReusableObjectLink.ReleaseNext()
        {
            // Drops the reference that the Next setter added and clears the link; this expects a
            // next object to be present.
            tNextActive.Release();
            tNextActive = default(T);
        }

        internal abstract partial class ReusableObjectListBase : ReusableObjectCollection<T>.ItemList
        {
            // Starting the sequence number out at 0 and reserving 65535 to mean that it is dead.
            ushort nextObjectSequenceNumber;
            /// <summary>
            /// Holds at most one recycled instance. PrepareForReuseP sets it, GetInternalT takes
            /// it, and a second reset before reuse replaces the first one.
            /// </summary>
            T nextToUse;
            readonly ReusableObjectList list;
            /// <summary>
            /// One stateless comparer is shared by all lists of the same closed generic type.
            /// </summary>
            static RefCountComparer comparer = new RefCountComparer();
            internal abstract T CreateNew();

            internal ReusableObjectListBase(ReusableObjectList objectList, int initialCapacity)
                : base(initialCapacity)
            {
                list = objectList;
            }

            internal ReusableObjectListOwner ListBase
            {
                get { return list.GetOwner(); }
            }

            internal ReusableObjectActiveList ActiveList
            {
                get { return list.GetActiveList(); }
            }

            internal ReusableObjectList List
            {
                get { return list; }
            }

            internal ReusableObjectTracker Tracker
            {
                get { return list.tracker; }
            }

            internal ReusableObjectListHolderBase<T, L> GetHolder(T t)
            {
                // No lookup happens here: T derives from the holder type, so the object itself is
                // returned as its holder.
                return t;
            }

            internal void GetLiveObjectsP(Action<T> getActiveList)
            {
                // Works on the sorted snapshot from GetCurrentList and invokes the callback once
                // for each element.
                T[] objectsAwaitingFinalization = GetCurrentList();
                for (int i = 0; i < objectsAwaitingFinalization.Length; i++)
                {
                    getActiveList(objectsAwaitingFinalization[i]);
                }
            }

            internal T[] GetCurrentList()
            {
                // The comparer returns -1 when x has more references, so the highest reference
                // counts come first. Lists of zero or one element skip sorting.
                T[] list = GetList();
                if (list.Length > 1)
                    ArraySorter.Sort(list, 0, list.Length, comparer, true);
                return list;
            }

            internal void DeactivateP()
            {
                list.Deactivate();
            }

            internal void ClearDeadObjects()
            {
                // Marks the objects yielded by GetInternalActiveList as dead and restarts
                // numbering, so the next Activate hands out 0.
                GetInternalActiveList(t => { t.sequenceNumber = UInt16.MaxValue; });
                nextObjectSequenceNumber = 0;
            }

            internal T GetNextP(T t)
            {
                ReusableObjectListHolderBase<T, L> holder = GetHolder(t);
                // Reuses an existing next link. Otherwise a new object is created, initialized,
                // and stored through the Next setter, which also adds a reference to it.
                T tNext = holder.Next;
                if (tNext == null)
                {
                    tNext = InitializeNew(CreateNextP(t));
                    holder.Next = tNext;
                }
                return tNext;
            }

            internal T GetInternalT()
            {
                // Takes the recycled instance and clears the slot, so one reset object is never
                // returned twice; CreateNew is the fallback.
                T i = nextToUse;
                nextToUse = default(T);
                if (i == null)
                {
                    i = CreateNew();
                }
                return i;
            }

            internal T CreateNextP(T parent)
            {
                T t = GetInternalT();
                t.SetParent(parent);
                return t;
            }

            internal void PrepareForReuseP(T t)
            {
                t.Reset();
                nextToUse = t;
            }

            internal T IncrementP(T t)
            {
                // If t already belongs to this list it is returned as is; otherwise its next
                // object is fetched or created.
                if (ReferenceEquals(GetHolder(t)._listImp, this))
                    return t;
                return GetNextP(t);
            }

            internal void Activate(T t)
            {
                // Post-increment: the first activation after ClearDeadObjects receives 0, the next
                // 1, and so on.
                t.SetSequenceNumber(nextObjectSequenceNumber++);
            }

            private class RefCountComparer : IComparer<T>
            {
                int IComparer<T>.Compare(T x, T y)
                {
                    // Orders objects by descending reference count; equal counts compare as 0.
                    uint xCount = x.RefCountWithoutLocking;
                    uint yCount = y.RefCountWithoutLocking;
                    if (xCount > yCount)
                        return -1;
                    if (xCount < yCount)
                        return 1;
                    return 0;
                }
            }
        } // end ReusableObjectListBase
    }
}
