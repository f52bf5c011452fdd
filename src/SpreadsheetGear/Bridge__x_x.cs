/*
 * Provides an identity-equality base class and, nested in sg_玉<T0>, a hash set rk of T0 items.
 * Each bucket holds null, a single item, a Pair, or an array of three or more, so one- and
 * two-item buckets need no array. Buckets are chosen by GetHashCode and lookups match with T0.狟,
 * but removal compares references. Each add increments count; reaching 7/8 of capacity rebuilds
 * the set at about twice the capacity by re-adding every item. 栮 can pre-size before a bulk add.
 */
using System;
using System.Reflection;
using SpreadsheetGear.Advanced.Cells;
using SS = SpreadsheetGear;

namespace SpreadsheetGear
{
	/// <summary>
	/// Equality and hash code are those of object, so two instances are equal only when they are
	/// the same reference. 査 exposes that same hash.
	/// </summary>
	internal class sg_獧
	{
		protected sg_獧()
		{
		}

		public int 査()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	internal abstract class sg_玉<T0> : sg_獧 where T0 : class, sg_獸<T0>
	{
		[DefaultMemberAttribute("Item")]
		internal class rk
		{
			private object[] buckets;

			private int count;

			private int growThreshold;

			private int capacity;

			private bool option;

			internal rk(int initialCapacity)
			{
				this.栿(initialCapacity);
			}

			/// <summary>
			/// Visits every item once, in bucket order. An empty set returns without touching
			/// buckets.
			/// </summary>
			internal void 栌(Action<T0> action)
			{
				if ((this.count == 0))
				{
					return;
				}
				for (int i = 0; (i < this.buckets.Length); i = (i + 1))
				{
					object entry = this.buckets[i];
					T0 single = (entry as T0);
					if ((single != null))
					{
						action(single);
					}
					else
					{
						Pair pair = (entry as Pair);
						if ((pair != null))
						{
							action(pair.First);
							action(pair.Second);
						}
						else
						{
							if ((entry != null))
							{
								T0[] items = (T0[])(entry);
								for (int j = 0; (j < items.Length); j = (j + 1))
								{
									action(items[j]);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns the stored item that 狟 matches, or null.
			/// </summary>
			internal T0 桲(T0 item)
			{
				return this.FindInBucket(item, this.GetBucket(item.GetHashCode()));
			}

			private T0 FindInBucket(T0 item, int bucket)
			{
				object entry = this.buckets[bucket];
				if ((entry != null))
				{
					T0 single = (entry as T0);
					if ((single != null))
					{
						if ((single.狟(item) == true))
						{
							return single;
						}
						return null;
					}
					Pair pair = (entry as Pair);
					if ((pair != null))
					{
						if ((pair.First.狟(item) == true))
						{
							return (pair.First);
						}
						if ((pair.Second.狟(item) == true))
						{
							return (pair.Second);
						}
						return null;
					}
					foreach (T0 candidate in ((T0[])(entry)))
					{
						if ((candidate.狟(item) == true))
						{
							return candidate;
						}
					}
				}
				return null;
			}

			internal void 栌(bool value)
			{
				this.option = value;
			}

			internal int 椋()
			{
				return this.count;
			}

			/// <summary>
			/// Returns a new array of all items in bucket order, or the same shared empty array
			/// each time the set is empty.
			/// </summary>
			internal T0[] 検()
			{
				if ((this.count == 0))
				{
					return rk.EmptyItems;
				}
				T0[] result = new T0[this.count];
				int position = 0;
				for (int i = 0; (i < this.buckets.Length); i = (i + 1))
				{
					object entry = this.buckets[i];
					T0 single = (entry as T0);
					if ((single != null))
					{
						result[position] = single;
						position = (position + 1);
					}
					else
					{
						Pair pair = (entry as Pair);
						if ((pair != null))
						{
							result[position] = pair.First;
							position = (position + 1);
							result[position] = pair.Second;
							position = (position + 1);
						}
						else
						{
							if ((entry != null))
							{
								T0[] items = (T0[])(entry);
								sg_沐.査(items, 0, result, position, items.Length);
								position = position + items.Length;
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Adds without looking for an equal item, so equal items can be stored twice. A bucket
			/// grows from single to Pair to a 3-element array, then to longer arrays.
			/// </summary>
			internal void 梃(T0 item)
			{
				int bucket = this.GetBucket(item.GetHashCode());
				object entry = this.buckets[bucket];
				if ((entry != null))
				{
					T0 single = (entry as T0);
					if ((single != null))
					{
						this.buckets[bucket] = new Pair(single, item);
						this.IncrementCount();
					}
					else
					{
						Pair pair = (entry as Pair);
						if ((pair != null))
						{
							T0[] items = new T0[3];
							items[0] = pair.First;
							items[1] = pair.Second;
							items[2] = item;
							this.buckets[bucket] = items;
							this.IncrementCount();
						}
						else
						{
							T0[] oldItems = (T0[])(entry);
							T0[] newItems = new T0[(oldItems.Length + 1)];
							sg_沐.査(oldItems, newItems, oldItems.Length);
							newItems[oldItems.Length] = item;
							this.buckets[bucket] = newItems;
							this.IncrementCount();
						}
					}
				}
				else
				{
					this.buckets[bucket] = item;
					this.IncrementCount();
				}
			}

			/// <summary>
			/// Adds item only if no stored item matches via 狟. Returns the stored match if one
			/// exists, otherwise item itself, so callers always get the instance held in the set.
			/// </summary>
			internal T0 梔(T0 item)
			{
				int bucket = this.GetBucket(item.GetHashCode());
				object entry = this.buckets[bucket];
				if ((entry != null))
				{
					T0 single = (entry as T0);
					if ((single != null))
					{
						if ((single.狟(item) == true))
						{
							return single;
						}
						Pair newPair = new Pair(single, item);
						this.buckets[bucket] = newPair;
						this.IncrementCount();
						return item;
					}
					Pair pair = (entry as Pair);
					if ((pair != null))
					{
						if ((pair.First.狟(item) == true))
						{
							return pair.First;
						}
						if ((pair.Second.狟(item) == true))
						{
							return pair.Second;
						}
						T0[] items = new T0[3];
						items[0] = pair.First;
						items[1] = pair.Second;
						items[2] = item;
						this.buckets[bucket] = items;
						this.IncrementCount();
						return item;
					}
					T0[] oldItems = (T0[])(entry);
					for (int i = 0; (i < oldItems.Length); i = (i + 1))
					{
						T0 candidate = oldItems[i];
						if ((candidate.狟(item) == true))
						{
							return candidate;
						}
					}
					T0[] newItems = new T0[(oldItems.Length + 1)];
					sg_沐.査(oldItems, newItems, oldItems.Length);
					newItems[oldItems.Length] = item;
					this.buckets[bucket] = newItems;
					this.IncrementCount();
					return item;
				}
				this.buckets[bucket] = item;
				this.IncrementCount();
				return item;
			}

			/// <summary>
			/// 1.1428571428571428 is 8/7, the reciprocal of the 0.875 load factor, used to size
			/// capacity from required. Requests below the current threshold do nothing.
			/// </summary>
			internal void 栮(int required)
			{
				if ((required >= this.growThreshold))
				{
					this.Resize(sg_桡.査((int)(Math.Ceiling((required * 1.1428571428571428)))));
				}
			}

			/// <summary>
			/// Discards all items. The capacity comes from sg_桡.査 applied to initialCapacity - 1,
			/// but never to less than 6.
			/// </summary>
			internal void 栿(int initialCapacity)
			{
				this.buckets = new Object[this.capacity = sg_桡.査(Math.Max((initialCapacity - 1), 6))];
				this.count = 0;
				this.growThreshold = this.ComputeThreshold();
			}

			/// <summary>
			/// Removes by reference identity, not 狟, and leaves the set unchanged if item is not
			/// found. A Pair or 2-element array falls back to a single item; longer arrays are
			/// copied without the removed slot. Capacity never shrinks.
			/// </summary>
			internal void 梥(T0 item)
			{
				int bucket = this.GetBucket(item.GetHashCode());
				object entry = this.buckets[bucket];
				if ((entry == ((object)item)))
				{
					this.buckets[bucket] = null;
					this.count = this.count - 1;
				}
				else
				{
					Pair pair = (entry as Pair);
					if ((pair != null))
					{
						if ((((object)pair.First) == ((object)item)))
						{
							this.buckets[bucket] = pair.Second;
							this.count = this.count - 1;
						}
						else
						{
							if ((((object)pair.Second) == ((object)item)))
							{
								this.buckets[bucket] = pair.First;
								this.count = this.count - 1;
							}
						}
					}
					else
					{
						T0[] items = ((entry as T0[]));
						if ((items != null))
						{
							for (int i = 0; (i < items.Length); i = (i + 1))
							{
								if ((((object)items[i]) == ((object)item)))
								{
									this.count = this.count - 1;
									if ((items.Length == 2))
									{
										this.buckets[bucket] = items[(1 - i)];
									}
									else
									{
										T0[] remaining = new T0[(items.Length - 1)];
										sg_沐.査(items, remaining, i);
										int tailLength = (remaining.Length - i);
										if ((tailLength != 0))
										{
											sg_沐.査(items, (i + 1), remaining, i, tailLength);
										}
										this.buckets[bucket] = remaining;
									}
									break;
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Resets count to zero after the sg_沐.査 call over the whole bucket array. Capacity is
			/// kept, and an already empty set is left alone.
			/// </summary>
			internal void 椭()
			{
				if ((this.count != 0))
				{
					sg_沐.査(this.buckets, 0, this.buckets.Length);
					this.count = 0;
				}
			}

			/// <summary>
			/// Unsigned modulo keeps negative hash codes in range: -1 becomes 4294967295, and
			/// 4294967295 % 11 = 3.
			/// </summary>
			private int GetBucket(int hashCode)
			{
				return (int)(((uint)hashCode % (uint)this.capacity));
			}

			/// <summary>
			/// Rebuilds by re-adding every item through 梃. If allocation fails with
			/// OutOfMemoryException, buckets, capacity, threshold and count are restored before
			/// rethrowing, so the set stays usable as it was.
			/// </summary>
			private void Resize(int newCapacity)
			{
				object[] oldBuckets = this.buckets;
				int oldCount = this.count;
				try
				{
					this.SetCapacity(newCapacity);
					this.buckets = new Object[this.capacity];
					this.count = 0;
					for (int i = 0; (i < oldBuckets.Length); i = (i + 1))
					{
						object entry = oldBuckets[i];
						T0 single = (entry as T0);
						if ((single != null))
						{
							this.梃(single);
						}
						else
						{
							Pair pair = (entry as Pair);
							if ((pair != null))
							{
								this.梃(pair.First);
								this.梃(pair.Second);
							}
							else
							{
								T0[] items = (T0[])(entry);
								if ((items != null))
								{
									int length = items.Length;
									for (int j = 0; (j < length); j = (j + 1))
									{
										this.梃(items[j]);
									}
								}
							}
						}
					}
				}
				catch (OutOfMemoryException ex)
				{
					this.buckets = oldBuckets;
					this.capacity = oldBuckets.Length;
					this.growThreshold = this.ComputeThreshold();
					this.count = oldCount;
					throw (ex);
				}
			}

			/// <summary>
			/// Growth happens when count reaches the threshold exactly. Example: capacity 11 gives
			/// threshold 9, so the ninth item triggers a resize requested at 23.
			/// </summary>
			private void IncrementCount()
			{
				int newCount = (this.count + 1);
				this.count = newCount;
				if ((newCount == this.growThreshold))
				{
					this.Resize(((this.capacity * 2) + 1));
				}
			}

			/// <summary>
			/// 7/8 load factor: capacity 11 gives (int)9.625 = 9.
			/// </summary>
			private int ComputeThreshold()
			{
				return (int)((this.capacity * 0.875));
			}

			private void SetCapacity(int newCapacity)
			{
				this.capacity = sg_桡.査(newCapacity);
				this.growThreshold = this.ComputeThreshold();
			}

			private static T0[] EmptyItems = new T0[0];

			/// <summary>
			/// Holds a bucket of exactly two items without allocating an array.
			/// </summary>
			private class Pair
			{
				internal readonly T0 First;

				internal readonly T0 Second;

				internal Pair(T0 first, T0 second)
				{
					this.First = first;
					this.Second = second;
				}
			}
		}
	}
}
