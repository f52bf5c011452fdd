/*
 * Keeps a hash set of T items whose slots each hold nothing, one item, a Pair or a T[], so a slot
 * with one or two items needs no array. GetOrAdd returns a stored item for which 썷 matches or else
 * stores the new one, while AddNew stores without searching. Every store goes through
 * IncrementCount, which raises capacity and calls Rehash once count reaches 87.5% of capacity;
 * Rehash puts the old table back if allocation fails. Remove matches by reference, and Items and
 * ForEach walk all slot shapes.
 */
using System;

/// <summary>
/// The Pool relies on T's GetHashCode to pick a slot and on 썷 to match items.
/// </summary>
internal abstract class PooledObject<T> : IdentityObject where T : class, sg_앛<T> {
    protected PooledObject() {
    }

    // Nested Types
    internal class Pool {
        // Fields
        private object[] buckets;
        /// <summary>
        /// Counts items across all slot shapes, not occupied slots.
        /// </summary>
        private int count;
        /// <summary>
        /// Equal to (int)(capacity * 0.875); IncrementCount grows the table when count reaches it.
        /// </summary>
        private int threshold;
        /// <summary>
        /// Rehash allocates at this size and BucketIndex divides by it, so SetCapacity must be
        /// followed by Rehash before any lookup.
        /// </summary>
        private int capacity;
        private bool marked;
        /// <summary>
        /// Shared zero-length result that Items returns for an empty pool.
        /// </summary>
        private static T[] emptyItems = new T[0];

        // Constructors
        internal Pool(int initialCapacity) {
            Reset(initialCapacity);
        }

        // Methods
        internal void ForEach(Action<T> action) {
            // Visits items in slot order, not insertion order. A store made inside action can
            // trigger Rehash, which replaces the array being walked.
            if (count == 0) {
                return;
            }
            for (int i = 0; i < buckets.Length; i++) {
                object bucket = buckets[i];
                T item = bucket as T;
                if (item != null) {
                    action(item);
                } else {
                    Pair pair = bucket as Pair;
                    if (pair != null) {
                        action(pair.First);
                        action(pair.Second);
                    } else if (bucket != null) {
                        T[] items = (T[])bucket;
                        for (int j = 0; j < items.Length; j++) {
                            action(items[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches only the slot at index for an item where 썷(key) holds, returning null if there
        /// is none.
        /// </summary>
        private T this[T key, int index] {
            get {
                object bucket = buckets[index];
                if (bucket != null) {
                    T item = bucket as T;
                    if (item != null) {
                        if (item.썷(key)) {
                            return item;
                        }
                        return null;
                    }
                    Pair pair = bucket as Pair;
                    if (pair != null) {
                        if (pair.First.썷(key)) {
                            return pair.First;
                        }
                        if (pair.Second.썷(key)) {
                            return pair.Second;
                        }
                        return null;
                    }
                    foreach (T candidate in (T[])bucket) {
                        if (candidate.썷(key)) {
                            return candidate;
                        }
                    }
                }
                return null;
            }
        }

        internal void TrimExcess() {
            // 1.1428571428571428 is 8/7, the inverse of the 0.875 load factor, so count 20 gives
            // ceil(22.86) + 1 = 24 before the minimum of 6 and sg_뻈.븹 are applied. The table is
            // rebuilt only when that size is below the current capacity.
            int size = (int)Math.Ceiling(count * 1.1428571428571428) + 1;
            if (size < 6) {
                size = 6;
            }
            size = sg_뻈.븹(size);
            if (size < capacity) {
                capacity = size;
                threshold = ComputeThreshold();
                Rehash();
            }
        }

        internal bool Marked {
            set {
                marked = value;
            }
        }

        internal int Count {
            get {
                return count;
            }
        }

        /// <summary>
        /// Builds a new array of exactly count items on each call, which relies on count matching
        /// the slots' contents; an empty pool gets the shared emptyItems.
        /// </summary>
        internal T[] Items {
            get {
                if (count == 0) {
                    return emptyItems;
                }
                T[] result = new T[count];
                int position = 0;
                for (int i = 0; i < buckets.Length; i++) {
                    object bucket = buckets[i];
                    T item = bucket as T;
                    if (item != null) {
                        result[position++] = item;
                    } else {
                        Pair pair = bucket as Pair;
                        if (pair != null) {
                            result[position++] = pair.First;
                            result[position++] = pair.Second;
                        } else if (bucket != null) {
                            T[] items = (T[])bucket;
                            sg_쇠.븹(items, 0, result, position, items.Length);
                            position += items.Length;
                        }
                    }
                }
                return result;
            }
        }

        internal void AddNew(T item) {
            // Stores without looking for a match, so the caller must know the item is absent;
            // Rehash uses this to reinsert without comparisons. On a collision the slot's
            // container is replaced by one a size larger: item, then Pair, then a three-element
            // array, then larger copied arrays.
            int index = BucketIndex(item.GetHashCode());
            object bucket = buckets[index];
            if (bucket != null) {
                T existing = bucket as T;
                if (existing != null) {
                    buckets[index] = new Pair(existing, item);
                    IncrementCount();
                    return;
                }
                Pair pair = bucket as Pair;
                if (pair != null) {
                    T[] triple = new T[3];
                    triple[0] = pair.First;
                    triple[1] = pair.Second;
                    triple[2] = item;
                    buckets[index] = triple;
                    IncrementCount();
                    return;
                }
                T[] items = (T[])bucket;
                T[] grown = new T[items.Length + 1];
                sg_쇠.븹(items, grown, items.Length);
                grown[items.Length] = item;
                buckets[index] = grown;
                IncrementCount();
                return;
            }
            buckets[index] = item;
            IncrementCount();
        }

        /// <summary>
        /// Returns the stored item for which 썷(item) holds, or stores item and returns it, so a
        /// result reference-equal to the argument means item is now in the pool.
        /// </summary>
        internal T GetOrAdd(T item) {
            int index = BucketIndex(item.GetHashCode());
            object bucket = buckets[index];
            if (bucket != null) {
                T existing = bucket as T;
                if (existing != null) {
                    if (existing.썷(item)) {
                        return existing;
                    }
                    buckets[index] = new Pair(existing, item);
                    IncrementCount();
                    return item;
                }
                Pair pair = bucket as Pair;
                if (pair != null) {
                    if (pair.First.썷(item)) {
                        return pair.First;
                    }
                    if (pair.Second.썷(item)) {
                        return pair.Second;
                    }
                    T[] triple = new T[3];
                    triple[0] = pair.First;
                    triple[1] = pair.Second;
                    triple[2] = item;
                    buckets[index] = triple;
                    IncrementCount();
                    return item;
                }
                T[] items = (T[])bucket;
                for (int i = 0; i < items.Length; i++) {
                    T candidate = items[i];
                    if (candidate.썷(item)) {
                        return candidate;
                    }
                }
                T[] grown = new T[items.Length + 1];
                sg_쇠.븹(items, grown, items.Length);
                grown[items.Length] = item;
                buckets[index] = grown;
                IncrementCount();
                return item;
            }
            buckets[index] = item;
            IncrementCount();
            return item;
        }

        /// <summary>
        /// Prepares for a bulk load: when size would reach threshold, capacity is set for size with
        /// TrimExcess's 8/7 headroom and the table is rebuilt once. Smaller sizes do nothing, and
        /// it never shrinks the table.
        /// </summary>
        internal void EnsureCapacity(int size) {
            if (size >= threshold) {
                SetCapacity((int)Math.Ceiling(size * 1.1428571428571428) + 1);
                Rehash();
            }
        }

        /// <summary>
        /// Discards all items by allocating a new slot array. Any size up to 7 passes 6 to sg_뻈.븹;
        /// for example, Reset(4) gives max(3, 6) = 6.
        /// </summary>
        internal void Reset(int size) {
            buckets = new object[capacity = sg_뻈.븹(Math.Max(size - 1, 6))];
            count = 0;
            threshold = ComputeThreshold();
        }

        /// <summary>
        /// Matches by reference, not by 썷, and does nothing when the item is absent. A Pair
        /// collapses to its other item and a two-element array to its remaining one; longer arrays
        /// are copied without the removed element and never turn back into a Pair.
        /// </summary>
        internal void Remove(T item) {
            int index = BucketIndex(item.GetHashCode());
            object bucket = buckets[index];
            if (bucket == item) {
                buckets[index] = null;
                count--;
                return;
            }
            Pair pair = bucket as Pair;
            if (pair != null) {
                if (pair.First == item) {
                    buckets[index] = pair.Second;
                    count--;
                    return;
                }
                if (pair.Second == item) {
                    buckets[index] = pair.First;
                    count--;
                    return;
                }
                return;
            }
            T[] items = bucket as T[];
            if (items != null) {
                for (int i = 0; i < items.Length; i++) {
                    if (items[i] == item) {
                        count--;
                        if (items.Length == 2) {
                            buckets[index] = items[1 - i];
                            return;
                        }
                        T[] shrunk = new T[items.Length - 1];
                        sg_쇠.븹(items, shrunk, i);
                        int remaining = shrunk.Length - i;
                        if (remaining != 0) {
                            sg_쇠.븹(items, i + 1, shrunk, i, remaining);
                        }
                        buckets[index] = shrunk;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps capacity and threshold. count is reset after sg_쇠.븹 is applied to the whole slot
        /// array, and an empty pool is left alone.
        /// </summary>
        internal void Clear() {
            if (count != 0) {
                sg_쇠.븹(buckets, 0, buckets.Length);
                count = 0;
            }
        }

        /// <summary>
        /// The uint casts map negative hashes to valid slots: -1 becomes 4294967295 before the
        /// modulus.
        /// </summary>
        private int BucketIndex(int hash) {
            return (int)((uint)hash % (uint)capacity);
        }

        /// <summary>
        /// Reinserts every item through AddNew into a fresh array at the current capacity,
        /// recounting from zero. If allocation fails, buckets, capacity, threshold and count are
        /// put back and the exception is rethrown, leaving the old table in place.
        /// </summary>
        private void Rehash() {
            object[] oldBuckets = buckets;
            int oldCount = count;
            try {
                buckets = new object[capacity];
                count = 0;
                for (int i = 0; i < oldBuckets.Length; i++) {
                    object bucket = oldBuckets[i];
                    T item = bucket as T;
                    if (item != null) {
                        AddNew(item);
                    } else {
                        Pair pair = bucket as Pair;
                        if (pair != null) {
                            AddNew(pair.First);
                            AddNew(pair.Second);
                        } else {
                            T[] items = (T[])bucket;
                            if (items != null) {
                                for (int j = 0; j < items.Length; j++) {
                                    AddNew(items[j]);
                                }
                            }
                        }
                    }
                }
            } catch (OutOfMemoryException) {
                buckets = oldBuckets;
                capacity = oldBuckets.Length;
                threshold = ComputeThreshold();
                count = oldCount;
                throw;
            }
        }

        /// <summary>
        /// With capacity 7, threshold is (int)(6.125) = 6, so the sixth item requests capacity 15
        /// through sg_뻈.븹 and triggers a rehash.
        /// </summary>
        private void IncrementCount() {
            count++;
            if (count == threshold) {
                SetCapacity(capacity * 2 + 1);
                Rehash();
            }
        }

        private int ComputeThreshold() {
            return Threshold(capacity);
        }

        private int Threshold(int size) {
            return (int)(size * 0.875);
        }

        private void SetCapacity(int size) {
            capacity = sg_뻈.븹(size);
            threshold = ComputeThreshold();
        }

        // Nested Types
        private class Pair {
            // Fields
            internal readonly T First;
            internal readonly T Second;

            // Constructors
            internal Pair(T first, T second) {
                // Pair is never changed after construction; adding or removing replaces the whole
                // slot.
                First = first;
                Second = second;
            }
        }
    }
}
