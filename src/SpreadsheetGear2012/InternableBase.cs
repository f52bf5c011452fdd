/*
 * Keeps a hash set of items compared with their own equality method. GetOrAdd uses it to intern
 * items, returning the stored equal item when there is one and inserting the argument otherwise. A
 * bucket holds nothing, a single item, an ItemPair or an array, so a lightly used bucket needs no
 * array. When the count reaches 87.5% of capacity, the table is rebuilt at roughly double size by
 * re-adding every item. Find and GetOrAdd use the items' equality method, while Remove matches
 * items by reference.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SpreadsheetGear2012
{
	internal abstract class InternableBase<T>:ObjectBase where T: class, sg_䃮<T>
	{
		protected InternableBase()
		{
		}

		[DefaultMember("Item")]
		internal class ItemSet
		{
			/// <summary>
			/// Two-item bucket form, created when a second item lands in a bucket that holds one
			/// item.
			/// </summary>
			private class ItemPair
			{
				internal readonly T First;

				internal readonly T Second;

				internal ItemPair(T first, T second)
				{
					First = first;
					Second = second;
				}
			}

			private static T[] EmptyItems = new T[0];

			private object[] buckets;

			private int count;

			private int threshold;

			private int capacity;

			private bool flag;

			internal void ForEach(Action<T> action)
			{
				if (count == 0)
				{
					return;
				}
				for (int i = 0; i < buckets.Length; i++)
				{
					object entry = buckets[i];
					T item = entry as T;
					if (item != null)
					{
						action.Invoke(item);
						continue;
					}
					ItemPair pair = entry as ItemPair;
					if (pair != null)
					{
						action.Invoke(pair.First);
						action.Invoke(pair.Second);
					}
					else if (entry != null)
					{
						// Any other non-null entry is an item array.
						T[] array = (T[])entry;
						for (int j = 0; j < array.Length; j++)
						{
							action.Invoke(array[j]);
						}
					}
				}
			}

			[SpecialName]
			internal T Find(T item)
			{
				// Returns null when no equal item is stored; an equal item must hash the same as
				// the argument for the lookup to reach it.
				return FindInBucket(item, BucketIndex(item.GetHashCode()));
			}

			[SpecialName]
			private T FindInBucket(T item, int bucket)
			{
				object entry = buckets[bucket];
				if (entry == null)
				{
					return null;
				}
				T found = entry as T;
				if (found != null)
				{
					if (found.㪣(item))
					{
						return found;
					}
				}
				else
				{
					ItemPair pair = entry as ItemPair;
					if (pair != null)
					{
						if (pair.First.㪣(item))
						{
							return pair.First;
						}
						if (pair.Second.㪣(item))
						{
							return pair.Second;
						}
					}
					else
					{
						T[] array = (T[])entry;
						foreach (T candidate in array)
						{
							found = candidate;
							if (found.㪣(item))
							{
								return found;
							}
						}
					}
				}
				return null;
			}

			[SpecialName]
			internal void SetFlag(bool value)
			{
				flag = value;
			}

			[SpecialName]
			internal int Count()
			{
				return count;
			}

			[SpecialName]
			internal T[] ToArray()
			{
				if (count == 0)
				{
					// Every empty set returns this same shared array.
					return EmptyItems;
				}
				T[] array = new T[count];
				int index = 0;
				// Items come out in bucket order, not in insertion order.
				for (int i = 0; i < buckets.Length; i++)
				{
					object entry = buckets[i];
					T item = entry as T;
					if (item != null)
					{
						array[index++] = item;
						continue;
					}
					ItemPair pair = entry as ItemPair;
					if (pair != null)
					{
						array[index++] = pair.First;
						array[index++] = pair.Second;
						continue;
					}
					if (entry != null)
					{
						T[] array2 = (T[])entry;
						sg_뤶.裷(array2, 0, array, index, array2.Length);
						index += array2.Length;
					}
				}
				return array;
			}

			/// <summary>
			/// Adds without an equality check, so adding an item already present stores it twice.
			/// Resize uses this method to re-insert items that are already distinct.
			/// </summary>
			internal void Add(T item)
			{
				int bucket = BucketIndex(item.GetHashCode());
				object entry = buckets[bucket];
				if (entry != null)
				{
					T existing = entry as T;
					if (existing != null)
					{
						buckets[bucket] = new ItemPair(existing, item);
						IncrementCount();
						return;
					}
					ItemPair pair = entry as ItemPair;
					if (pair != null)
					{
						// A third item turns the pair into a three-element array, and each later
						// item copies the array into one that is one longer.
						T[] array = new T[3];
						array[0] = pair.First;
						array[1] = pair.Second;
						array[2] = item;
						buckets[bucket] = array;
						IncrementCount();
					}
					else
					{
						T[] array = (T[])entry;
						T[] array2 = new T[array.Length + 1];
						sg_뤶.裷(array, array2, array.Length);
						array2[array.Length] = item;
						buckets[bucket] = array2;
						IncrementCount();
					}
				}
				else
				{
					buckets[bucket] = item;
					IncrementCount();
				}
			}

			internal T GetOrAdd(T item)
			{
				int bucket = BucketIndex(item.GetHashCode());
				object entry = buckets[bucket];
				if (entry != null)
				{
					T existing = entry as T;
					if (existing != null)
					{
						if (existing.㪣(item))
						{
							return existing;
						}
						buckets[bucket] = new ItemPair(existing, item);
						IncrementCount();
						return item;
					}
					ItemPair pair = entry as ItemPair;
					if (pair != null)
					{
						if (pair.First.㪣(item))
						{
							return pair.First;
						}
						if (pair.Second.㪣(item))
						{
							return pair.Second;
						}
						T[] array = new T[3];
						array[0] = pair.First;
						array[1] = pair.Second;
						array[2] = item;
						buckets[bucket] = array;
						IncrementCount();
						return item;
					}
					T[] array2 = (T[])entry;
					foreach (T candidate in array2)
					{
						if (candidate.㪣(item))
						{
							return candidate;
						}
					}
					T[] array3;
					buckets[bucket] = (array3 = new T[array2.Length + 1]);
					sg_뤶.裷((Array)array2, (Array)array3, array2.Length);
					array3[array2.Length] = item;
					IncrementCount();
					return item;
				}
				buckets[bucket] = item;
				IncrementCount();
				return item;
			}

			internal void EnsureCapacity(int size)
			{
				if (size >= threshold)
				{
					// The factor 1.1428… is 8/7, the inverse of the 0.875 load factor, so a
					// request for 70 items passes 80 on to sg_贩.裷.
					Resize(sg_贩.裷((int)Math.Ceiling((double)size * 1.1428571428571428)));
				}
			}

			internal void Initialize(int size)
			{
				// Sizes the table from max(size - 1, 6), drops any earlier contents and recomputes
				// the threshold.
				buckets = new object[capacity = sg_贩.裷(Math.Max(size - 1, 6))];
				count = 0;
				threshold = ComputeThreshold();
			}

			internal void Remove(T item)
			{
				int bucket = BucketIndex(item.GetHashCode());
				object entry = buckets[bucket];
				// Matches by reference rather than by the equality method, so an equal but
				// distinct object isn't removed, and an absent item leaves the set unchanged.
				if ((object)item == entry)
				{
					buckets[bucket] = null;
					count--;
					return;
				}
				ItemPair pair = entry as ItemPair;
				if (pair != null)
				{
					if ((object)pair.First == (object)item)
					{
						buckets[bucket] = pair.Second;
						count--;
					}
					else if ((object)pair.Second == (object)item)
					{
						buckets[bucket] = pair.First;
						count--;
					}
					return;
				}
				T[] array = entry as T[];
				if (array != null)
				{
					for (int i = 0; i < array.Length; i++)
					{
						if ((object)array[i] == (object)item)
						{
							count--;
							// A two-element array, left behind by a removal from three, collapses
							// back to the single remaining item; since i is 0 or 1, 1 - i picks
							// the other one.
							if (array.Length == 2)
							{
								buckets[bucket] = array[1 - i];
								break;
							}
							T[] array2 = new T[array.Length - 1];
							sg_뤶.裷(array, array2, i);
							int remaining = array2.Length - i;
							if (remaining != 0)
							{
								sg_뤶.裷(array, i + 1, array2, i, remaining);
							}
							buckets[bucket] = array2;
							break;
						}
					}
				}
			}

			internal void Clear()
			{
				if (count != 0)
				{
					// Capacity and threshold are kept, so clearing never shrinks the table.
					sg_뤶.裷(buckets, 0, buckets.Length);
					count = 0;
				}
			}

			private int BucketIndex(int hashCode)
			{
				// The unsigned cast keeps negative hash codes in range: -1 becomes 4294967295,
				// which lands in bucket 3 when capacity is 7.
				return (int)((uint)hashCode % (uint)capacity);
			}

			private void Resize(int newCapacity)
			{
				object[] oldBuckets = buckets;
				int oldCount = count;
				try
				{
					SetCapacity(newCapacity);
					buckets = new object[capacity];
					count = 0;
					for (int i = 0; i < oldBuckets.Length; i++)
					{
						object entry = oldBuckets[i];
						T item = entry as T;
						if (item != null)
						{
							Add(item);
							continue;
						}
						ItemPair pair = entry as ItemPair;
						if (pair != null)
						{
							Add(pair.First);
							Add(pair.Second);
							continue;
						}
						T[] array = (T[])entry;
						if (array == null)
						{
							continue;
						}
						int length = array.Length;
						for (int j = 0; j < length; j++)
						{
							Add(array[j]);
						}
					}
				}
				catch (OutOfMemoryException ex)
				{
					// On allocation failure, the old table, capacity, threshold and count are put
					// back before rethrowing, so the set is left as it was.
					buckets = oldBuckets;
					capacity = oldBuckets.Length;
					threshold = ComputeThreshold();
					count = oldCount;
					throw ex;
				}
			}

			private void IncrementCount()
			{
				count++;
				// Testing for equality is enough because count rises one step at a time. With
				// capacity 16 the threshold is 14, so the 14th item triggers a resize to 33 before
				// SetCapacity adjusts it.
				if (count == threshold)
				{
					Resize(capacity * 2 + 1);
				}
			}

			private int ComputeThreshold()
			{
				return (int)((double)capacity * 0.875);
			}

			private void SetCapacity(int newCapacity)
			{
				capacity = sg_贩.裷(newCapacity);
				threshold = ComputeThreshold();
			}

			internal ItemSet(int size)
			{
				Initialize(size);
			}
		}
	}
}
