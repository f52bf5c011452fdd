/// <summary>
/// Keeps items in a compact hash set (ItemHashSet) and gives each object an identity hash through
/// IdentityBase. Each table slot holds null, one item, a two-item BucketPair or an item array, so
/// small buckets need no array. Items are placed by their GetHashCode and then matched by
/// BaseEquals (the indexer and AddIfNeeded) or by reference (Contains and Remove), so an item's
/// hash must not change while it is stored. Every insertion ends in IncrementCount, which enlarges
/// the table and re-adds all items through Resize once the count reaches 87.5 percent of the size.
/// GC and CheckGrowSize derive a size from a count instead, and IndexedItem adds a 16-bit slot
/// index and a shared value.
/// </summary>
internal class IdentityBase {
    protected IdentityBase() {
    }
    /// <summary>
    /// Calls object's GetHashCode non-virtually, so it keeps returning the identity-based hash even
    /// when a subclass overrides GetHashCode with a content hash, as Blip does.
    /// </summary>
    public int GetBaseHashCode() {
        return base.GetHashCode();
    }

    public override bool Equals(object obj) {
        return base.Equals(obj);
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public virtual void CheckID(string who) {
    }
}

/// <summary>
/// The constraint gives every T0 BaseEquals, which ItemHashSet's lookups use to find content-equal
/// items.
/// </summary>
internal abstract class HashedItem<T0> : IdentityBase where T0 : class, IBaseEquatable<T0> {
    protected HashedItem() {
    }

    internal class ItemHashSet {
        /// <summary>
        /// Holds exactly two items that share a bucket. It is immutable, so adding a third item
        /// replaces it with a three-element array and removing one replaces it with the remaining
        /// item.
        /// </summary>
        private class BucketPair {
            internal readonly T0 Item1;
            internal readonly T0 Item2;

            internal BucketPair(T0 item1, T0 item2) {
                Item1 = item1;
                Item2 = item2;
            }
        }

        private const int MinSize = 7;
        private const int MinPrimeSeed = 6;
        /// <summary>
        /// Each slot is null, a T0, a BucketPair or a T0[] of at least two items; every reader
        /// tests T0 first, then BucketPair, and casts anything else to T0[].
        /// </summary>
        private object[] table;
        private int count;
        private int growSize;
        private int size;
        private bool allowDuplicates;
        /// <summary>
        /// Shared by every set with no items, so callers of ValuesUnordered on an empty set all get
        /// this same empty array.
        /// </summary>
        private static T0[] emptyValues = new T0[0];
        internal const double GrowRatio = 0.875;

        internal ItemHashSet(int initialSize) {
            Init(initialSize);
        }
        [System.Diagnostics.Conditional("DEBUG")]
        internal void AssertValid() {
        }

        /// <summary>
        /// Items are visited in slot order, which depends on their hashes and the current size and
        /// changes after any resize; a two-item bucket yields Item1 before Item2.
        /// </summary>
        internal void ForEachUnordered(System.Action<T0> action) {
            if (count == 0) return;

            for (int i = 0; i < table.Length; i++) {
                object obj = table[i];
                T0 item1 = (obj as T0);
                if ((object)item1 != null) {
                    action.Invoke(item1);
                    continue;
                }
                BucketPair item2 = (obj as BucketPair);
                if (item2 != null) {
                    action.Invoke(item2.Item1);
                    action.Invoke(item2.Item2);
                    continue;
                }
                if (obj != null) {
                    T0[] array = (T0[])obj;
                    for (int j = 0; j < array.Length; j++) action.Invoke(array[j]);
                }
            }
        }

        /// <summary>
        /// Looks up the stored item that BaseEquals the argument, which may be a different object
        /// with equal content, and returns null when the bucket has none.
        /// </summary>
        internal T0 this[T0 item] {
            get {
                return this[item, GetIndex(item.GetHashCode())];
            }
        }

        /// <summary>
        /// A bucket holding a single non-matching item ends the search with null at once; pair and
        /// array buckets are checked item by item.
        /// </summary>
        private T0 this[T0 item, int index] {
            get {
                object obj = table[index];
                if (obj != null) {
                    T0 item2 = (obj as T0);
                    if ((object)item2 != null) {
                        if (item2.BaseEquals(item)) return item2;
                        return default(T0);
                    }
                    BucketPair item3 = (obj as BucketPair);
                    if (item3 != null) {
                        if (item3.Item1.BaseEquals(item)) return item3.Item1;
                        if (item3.Item2.BaseEquals(item)) return item3.Item2;
                        return default(T0);
                    }
                    T0[] array = (T0[])obj;
                    foreach (var v in array) {
                        item2 = v;
                        if (item2.BaseEquals(item)) return item2;
                    }
                }
                return default(T0);
            }
        }

        /// <summary>
        /// Matches by reference only, unlike the indexer; a different object with equal content
        /// gives false, as does an item whose hash changed after it was added.
        /// </summary>
        internal bool Contains(T0 item) {
            int index = GetIndex(item.GetHashCode());
            object obj = table[index];
            if (obj != null) {
                T0 item2 = (obj as T0);
                if ((object)item2 != null) return (object)item2 == (object)item;
                BucketPair item3 = (obj as BucketPair);
                if (item3 != null) {
                    if ((object)item3.Item1 == (object)item) return true;
                    if ((object)item3.Item2 == (object)item) return true;
                    return false;
                }
                T0[] array = (T0[])obj;
                foreach (var v in array) {
                    item2 = v;
                    if ((object)item2 == (object)item) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shrinks the table to fit the count. The target is ceil(count * 8/7) + 1 (the factor is 1
        /// / GrowRatio), at least 6, rounded by MathUtil.GetPrime. For count 20 the target is
        /// ceil(22.86) + 1 = 24, and the table is rebuilt only when GetPrime(24) is below the
        /// current size; it never grows here.
        /// </summary>
        internal void GC() {
            int num = (int)System.Math.Ceiling(count * 1.1428571428571428) + 1;
            
            if (num < 6) num = 6;

            num = MathUtil.GetPrime(num);
            if (num < size) {
                size = num;
                growSize = NextGrowSize();
                Resize();
            }
        }

        internal bool AllowDuplicates {
            get {
                return allowDuplicates;
            }
            set {
                allowDuplicates = value;
            }
        }

        internal int Count {
            get {
                return count;
            }
        }

        internal int Size {
            get {
                return size;
            }
        }

        internal T0[] ValuesOrderedByDebugID {
            get { return ValuesUnordered; }
        }

        /// <summary>
        /// Builds a new array of exactly count items in slot order, so count must match the stored
        /// items; pair buckets add two entries and array buckets are block-copied.
        /// </summary>
        internal T0[] ValuesUnordered {
            get {
                if (count == 0) return emptyValues;
                T0[] array = new T0[count];
                int num = 0;
                for (int i = 0; i < table.Length; i++) {
                    object obj = table[i];
                    T0 item = (obj as T0);
                    if ((object)item != null)
                        array[num++] = item;
                    else {
                        BucketPair item2 = (obj as BucketPair);
                        if (item2 != null) {
                            array[num++] = item2.Item1;
                            array[num++] = item2.Item2;
                        } else if (obj != null) {
                            T0[] array2 = (T0[])obj;
                            ArrayUtil.Copy((System.Array)array2, 0, (System.Array)array, num, array2.Length);
                            num += array2.Length;
                        }
                    }
                }

                return array;
            }
        }

        /// <summary>
        /// Stores the item without looking for an equal or identical one, so the same object can be
        /// added twice and count rises each time; AddIfNeeded is the deduplicating form.
        /// </summary>
        internal void Add(T0 item) {
            int index = GetIndex(item.GetHashCode());
            object obj = table[index];
            if (obj != null) {
                T0 val = (obj as T0);
                if ((object)val != null) {
                    table[index] = new BucketPair(val, item);
                    IncrementCount();
                    return;
                }
                BucketPair val2 = (obj as BucketPair);
                if (val2 != null) {
                    T0[] array = new T0[3]{
                        val2.Item1,
                        val2.Item2,
                        item
                    };
                    table[index] = array;
                    IncrementCount();
                    return;
                }
                // An array bucket is copied into an array one longer, because arrays in the table
                // are replaced rather than resized in place.
                T0[] array2 = (T0[])obj;
                T0[] array3 = new T0[array2.Length + 1];
                ArrayUtil.Copy((System.Array)array2, (System.Array)array3, array2.Length);
                array3[array2.Length] = item;
                table[index] = array3;
                IncrementCount();
            }
            else {
                table[index] = item;
                IncrementCount();
            }
        }

        /// <summary>
        /// Returns the stored item that BaseEquals the argument and leaves the set unchanged;
        /// otherwise it stores the argument and returns it. Callers use the return value as the
        /// canonical item, for example to swap a freshly read blip for an equal one already stored.
        /// </summary>
        internal T0 AddIfNeeded(T0 item) {
            int index = GetIndex(item.GetHashCode());
            object obj = table[index];
            if (obj != null) {
                T0 val = (obj as T0);
                if ((object)val != null) {
                    if (val.BaseEquals(item)) return val;
                    BucketPair val2 = new BucketPair(val, item);
                    table[index] = val2;
                    IncrementCount();
                    return item;
                }
                BucketPair val3 = (obj as BucketPair);
                if (val3 != null) {
                    if (val3.Item1.BaseEquals(item)) return val3.Item1;
                    if (val3.Item2.BaseEquals(item)) return val3.Item2;
                    T0[] array = new T0[3]{
                        val3.Item1,
                        val3.Item2,
                        item
                    };
                    table[index] = array;
                    IncrementCount();
                    return item;
                }
                T0[] array2 = (T0[])obj;
                for (int i = 0; i < array2.Length; i++) {
                    T0 val4 = array2[i];
                    if (val4.BaseEquals(item)) return val4;
                }

                T0[] array3 = new T0[array2.Length + 1];
                ArrayUtil.Copy((System.Array)array2, (System.Array)array3, array2.Length);
                array3[array2.Length] = item;
                table[index] = array3;
                IncrementCount();
                return item;
            }

            table[index] = item;
            IncrementCount();
            return item;
        }

        /// <summary>
        /// Prepares for size items in one step. For 100 items the new size is GetPrime(ceil(114.29)
        /// + 1) = GetPrime(116), so the 100 items stay below the 87.5 percent threshold; nothing
        /// happens while size is below growSize.
        /// </summary>
        internal void CheckGrowSize(int size) {
            if (size >= growSize) {
                NextSize((int)System.Math.Ceiling(size * 1.1428571428571428) + 1);
                Resize();
            }
        }

        internal void Init(int initialSize) {
            // The size is at least MathUtil.GetPrime(6), whatever initialSize is, even zero or negative.
            table = new object[size = MathUtil.GetPrime(System.Math.Max(initialSize - 1, 6))];
            count = 0;
            growSize = NextGrowSize();
        }

        /// <summary>
        /// Matches by reference; an item that is absent, or only equal in content, leaves the table
        /// and count unchanged. Removing from a pair leaves the other item alone in the slot.
        /// </summary>
        internal void Remove(T0 item) {
            int index = GetIndex(item.GetHashCode());
            object obj = table[index];
            if (obj == (object)item) {
                table[index] = null;
                count--;
                return;
            }
            BucketPair val = (obj as BucketPair);
            if (val != null) {
                if ((object)val.Item1 == (object)item) {
                    table[index] = val.Item2;
                    count--;
                    return;
                }
                if ((object)val.Item2 == (object)item) {
                    table[index] = val.Item1;
                    count--;
                    return;
                }
                return;
            }

            T0[] array = obj as T0[];
            if (array != null) {
                for (int i = 0; i < array.Length; i++) {
                    if ((object)array[i] == (object)item) {
                        count--;
                        // Removing from a two-element array stores the survivor at index 1 - i as
                        // a single item, so arrays in the table always keep at least two items.
                        if (array.Length == 2) {
                            table[index] = array[1 - i];
                            return;
                        }

                        // For example, removing index 1 from four items copies item 0, then length
                        // = 3 - 1 = 2 items from index 2 onward into positions 1 and 2.
                        T0[] array2 = new T0[array.Length - 1];
                        ArrayUtil.Copy((System.Array)array, (System.Array)array2, i);
                        int length = array2.Length - i;
                        if (length != 0)
                            ArrayUtil.Copy((System.Array)array, i + 1, (System.Array)array2, i, length);

                        table[index] = array2;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Empties every slot but keeps the table length; use GC to shrink.
        /// </summary>
        internal void Clear() {
            if (count != 0) {
                ArrayUtil.Clear((System.Array)table, 0, table.Length);
                count = 0;
            }
        }

        /// <summary>
        /// Treats the hash as unsigned so negative hashes still give a valid index: with size 11,
        /// hash -1 becomes 4294967295 and lands in slot 3.
        /// </summary>
        private int GetIndex(int hashcode) {
            return (int)((uint)hashcode % (uint)size);
        }

        /// <summary>
        /// Rebuilds into an array of the current size, which callers set first through NextSize or
        /// GC, and re-adds each item with Add so it lands in the bucket for the new size; count
        /// starts at 0 and is rebuilt item by item.
        /// </summary>
        private void Resize() {
            object[] array = table;
            int num = count;
            try {
                table = new object[size];
                count = 0;
                for (int i = 0; i < array.Length; i++) {
                    object obj = array[i];
                    T0 item = obj as T0;
                    if ((object)item != null) {
                        Add(item);
                        continue;
                    }
                    BucketPair item2 = obj as BucketPair;
                    if (item2 != null) {
                        Add(item2.Item1);
                        Add(item2.Item2);
                        continue;
                    }
                    T0[] array2 = (T0[])obj;
                    if (array2 != null) {
                        for (int j = 0; j < array2.Length; j++) {
                            Add(array2[j]);
                        }
                    }
                }
            } catch (System.OutOfMemoryException) {
                // On running out of memory the old table and count are restored, and size and
                // growSize are reset to match the old array, before the exception is rethrown; the
                // set stays usable at its old size.
                table = array;
                size = array.Length;
                growSize = NextGrowSize();
                count = num;
                throw;
            }
        }

        /// <summary>
        /// Grows once the count reaches growSize. With size 11, growSize is 9, so the ninth item
        /// calls NextSize(23) and then Resize.
        /// </summary>
        private void IncrementCount() {
            if (++count == growSize) {
                NextSize(size * 2 + 1);
                Resize();
            }
        }

        private int NextGrowSize() {
            return NextGrowSize(size);
        }

        /// <summary>
        /// Casting truncates toward zero: size 11 gives floor(9.625) = 9 and size 23 gives 20.
        /// </summary>
        private int NextGrowSize(int size) {
            return (int)((double)size * 0.875);
        }

        /// <summary>
        /// Sets size to GetPrime(newSize) and recomputes growSize but does not rebuild the table;
        /// each caller follows it with Resize.
        /// </summary>
        private void NextSize(int newSize) {
            size = MathUtil.GetPrime(newSize);
            growSize = NextGrowSize();
        }
    }
}

/// <summary>
/// A pooled item with its slot index (ushort.MaxValue while it has none) and the shared value that
/// stands for it.
/// </summary>
internal abstract class IndexedItem<T0> : HashedItem<T0> where T0 : class, IBaseEquatable<T0> {
    /// <summary>
    /// A fresh item starts with no slot.
    /// </summary>
    internal ushort Index = ushort.MaxValue;
    internal T0 SharedValue;

    internal int GetSlotIndex() {
        return Index;
    }

    /// <summary>
    /// The value is cast to ushort, so only 0 to 65534 read back as a real slot index.
    /// </summary>
    internal void SetSlotIndex(int index) {
        Index = (ushort)index;
    }
}
