/*
 * Manages growable storage and a few runtime helpers. FreeListArray hands out contiguous blocks of
 * one Items array: a request is served from the tail at usedEnd, then from a sorted list of
 * inclusive free ranges, and only then by Expand, which resizes in place or lets an
 * IStorageRelocator pack live blocks into a fresh array. Free gives blocks back and merges them
 * with neighbouring ranges or the tail, and Grow, Resize and RemoveRange build on Allocate and
 * Free. ElapsedTimer keeps running or stopped time in one signed long, SlotTable recycles integer
 * indexes through an embedded free chain, GapBuffer keeps a list with a movable gap, and
 * DebugConsole writes normalized text to a replaceable writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// A block is known only by its start index in Items. Callers keep each block's start and length
/// themselves and must pass them back to Grow, Resize, RemoveRange and Free, using any new start
/// these methods return.
/// </summary>
internal struct FreeListArray<T, TLimits> where TLimits : struct, IFreeListLimits
{
	/// <summary>
	/// Created once per closed generic type by the static constructor; SoftCapacity and MaxCapacity
	/// query it on every read.
	/// </summary>
	private static TLimits limits;

	internal T[] Items;

	/// <summary>
	/// Sorted by Start, with inclusive ends. Only the first freeRangeCount entries are live; the
	/// rest is spare room for inserts.
	/// </summary>
	private FreeRange[] freeRanges;

	private int freeRangeCount;

	/// <summary>
	/// One past the highest allocated cell. Cells from here to Items.Length are free tail space and
	/// are not recorded in freeRanges; int.MinValue marks a detached array.
	/// </summary>
	private int usedEnd;

	private static readonly T[] EmptyItems;

	/// <summary>
	/// Starts at -1 and is passed by ref as the moved-block position when no block is being
	/// relocated, so callers see "nothing moved" unless a relocator writes to it.
	/// </summary>
	private static int unusedIndex;

	/// <summary>
	/// Sets a bit for every free cell, whether inside a recorded range or past usedEnd. For range
	/// [2,4] with usedEnd 8 in a 10-cell array, bits 2-4 and 8-9 are set.
	/// </summary>
	internal BitArray GetFreeMap()
	{
		BitArray bitArray = new BitArray(this.Items.Length);
		for (int i = 0; i < this.freeRangeCount; i++)
		{
			FreeRange range = this.freeRanges[i];
			for (int j = range.Start; j <= range.End; j++)
			{
				bitArray[j] = true;
			}
		}
		for (int i = this.usedEnd; i < this.Items.Length; i++)
		{
			bitArray[i] = true;
		}
		return bitArray;
	}

	internal static int SoftCapacity
	{
		get { return limits.GetSoftCapacity(); }
	}

	internal static int MaxCapacity
	{
		get { return limits.GetMaxCapacity(); }
	}

	internal bool IsDetached
	{
		get { return usedEnd == int.MinValue; }
	}

	/// <summary>
	/// After this, RemoveRange still shifts items but returns no cells to the free list, and
	/// IsEmpty reports false.
	/// </summary>
	internal void Detach()
	{
		usedEnd = int.MinValue;
	}

	/// <summary>
	/// Forgets all allocations without clearing Items or dropping the freeRanges buffer, so the
	/// next Allocate starts again at index 0.
	/// </summary>
	internal void ResetAllocation()
	{
		freeRangeCount = 0;
		usedEnd = 0;
	}

	internal T this[int index]
	{
		get { return Items[index]; }
		set { Items[index] = value; }
	}

	/// <summary>
	/// Copies one block into target during a relocation and returns where the next block goes. An
	/// ordinary block lands at targetIndex, start is rewritten to it and the result advances by
	/// length. The block whose start equals movedStart goes to newIndex minus baseIndex instead;
	/// that position is stored in start and movedTarget, and targetIndex is returned unchanged.
	/// </summary>
	internal int CopyBlock(ref int start, ref int length, T[] target, int targetIndex, int movedStart, ref int movedTarget, int baseIndex, int newIndex, bool copyAll = true)
	{
		int source = start;
		int destination = targetIndex;
		if (movedStart != source)
		{
			start = targetIndex;
			targetIndex += length;
		}
		else
		{
			movedTarget = (start = (destination = newIndex - baseIndex));
		}
		ArrayHelper<T>.Copy(Items, source, target, destination, length);
		return targetIndex;
	}

	internal void Clear()
	{
		Items = EmptyItems;
		freeRanges = null;
		freeRangeCount = 0;
		usedEnd = 0;
	}

	/// <summary>
	/// Passes the shared unusedIndex, so no existing block is treated as relocated.
	/// </summary>
	internal int Allocate(int count, IStorageRelocator copier)
	{
		return Allocate(count, 0, ref unusedIndex, copier);
	}

	/// <summary>
	/// Takes the tail first. When usedEnd+count would pass Items.Length, it takes the first free
	/// range that is large enough, because any fit has slack below int.MaxValue and breaks the
	/// loop. An exact fit removes the range; otherwise the range's Start moves up by count. keep is
	/// the length of a block that is about to be released, so Expand does not count it.
	/// </summary>
	private int Allocate(int count, int keep, ref int movedStart, IStorageRelocator copier)
	{
		// Long arithmetic keeps the sum from overflowing.
		if ((long)usedEnd + (long)count > (long)Items.Length)
		{
			FreeRange[] ranges = freeRanges;
			int rangeCount = freeRangeCount;
			int found = rangeCount;
			int bestSlack = int.MaxValue;
			// freeTotal is complete only when the loop ends without a fit, which is the only case
			// in which Expand uses it.
			int freeTotal = Items.Length - usedEnd;
			for (int i = 0; i < rangeCount; i++)
			{
				int length = ranges[i].Length;
				freeTotal += length;
				int slack = length - count;
				if (slack >= 0 && slack < bestSlack)
				{
					bestSlack = slack;
					found = i;
					break;
				}
			}
			if (found < rangeCount)
			{
				int start = ranges[found].Start;
				if (bestSlack == 0)
				{
					RemoveFreeRange(found);
				}
				else
				{
					ranges[found].Start = start + count;
				}
				return start;
			}
			Expand(count, freeTotal, keep, ref movedStart, copier);
			// A relocator moved the growing block, so movedStart is its place in the fresh array
			// and Expand already reserved the cells up to newUsed.
			if (copier != null && movedStart >= 0)
			{
				return movedStart;
			}
		}
		int result = usedEnd;
		usedEnd += count;
		return result;
	}

	/// <summary>
	/// Removes count items at index from the block [start, start+length) and returns the block's
	/// new start. Example: start 10, length 6, index 2, count 2 copies cells 14-15 to 12-13 and
	/// frees 14-15; with index 0 the head is freed and start becomes 12.
	/// </summary>
	internal int RemoveRange(int start, int length, int index, int count)
	{
		int last = index + count - 1;
		if (index == 0)
		{
			if (!IsDetached)
			{
				Free(start + index, count);
			}
			start += count;
		}
		else if (last + 1 == length)
		{
			if (!IsDetached)
			{
				Free(start + index, count);
			}
		}
		else
		{
			ArrayHelper<T>.Copy(Items, start + index + count, Items, start + index, length - (index + count));
			if (!IsDetached)
			{
				Free(start + length - count, count);
			}
		}
		return start;
	}

	/// <summary>
	/// Shrinking frees the cut-off tail and keeps start. Growing may move the block, so callers
	/// must take the returned start.
	/// </summary>
	internal int Resize(int start, int oldLength, int newLength, IStorageRelocator copier)
	{
		if (newLength > oldLength)
		{
			return Grow(start, oldLength, newLength, copier);
		}
		if (newLength < oldLength)
		{
			Free(start + newLength, oldLength - newLength);
		}
		return start;
	}

	internal void Attach<TOther, TOtherLimits>(T[] items, ref FreeListArray<TOther, TOtherLimits> other, int count) where TOtherLimits : struct, IFreeListLimits
	{
		Items = items;
	}

	/// <summary>
	/// Tries the cheaper moves first: extend at the tail, absorb the free range right after the
	/// block, slide into the range right before it, and only then allocate elsewhere and copy.
	/// </summary>
	internal int Grow(int start, int oldLength, int newLength, IStorageRelocator copier)
	{
		if (oldLength == 0)
		{
			return Allocate(newLength, 0, ref unusedIndex, copier);
		}
		int end = start + oldLength;
		int extra = newLength - oldLength;
		// The block ends at usedEnd and the tail has room, so only usedEnd moves.
		if (end == usedEnd && usedEnd + extra <= Items.Length)
		{
			usedEnd += extra;
			return start;
		}
		int beforeIndex = 0;
		int afterIndex = 0;
		int beforeLength = 0;
		int afterLength = 0;
		int low = 0;
		FreeRange[] ranges = freeRanges;
		int high = freeRangeCount - 1;
		// The binary search records the range starting exactly at end (afterIndex) and the one
		// ending at start-1 (beforeIndex). Each length stays 0 when there is no such neighbour.
		while (low <= high)
		{
			int middle = (low + high) >> 1;
			FreeRange range = ranges[middle];
			if (end <= range.Start)
			{
				if (end == range.Start)
				{
					afterIndex = middle;
					afterLength = range.Length;
				}
				high = middle - 1;
			}
			else
			{
				if (range.End + 1 == start)
				{
					beforeIndex = middle;
					beforeLength = range.Length;
				}
				low = middle + 1;
			}
		}
		// Example: block [10,14] grows from 5 to 9 cells, with after range [15,16] and before
		// range [5,9]. The after range is removed and extra drops to 2. The block slides to [5,13]
		// and the before range becomes [14,16].
		if (beforeLength + afterLength >= extra)
		{
			if (afterLength != 0)
			{
				if (afterLength > extra)
				{
					ranges[afterIndex].Start = start + newLength;
					return start;
				}
				RemoveFreeRange(afterIndex);
				extra -= afterLength;
				if (extra == 0)
				{
					return start;
				}
			}
			// An after range alone did not cover extra, so a before range exists; its index is
			// below afterIndex, so the removal above did not shift it.
			int newStart = ranges[beforeIndex].Start;
			// The block slides left into the preceding free range, so the copy target is below the
			// source. ArrayHelper<T>.NeedsClearing() appears to gate clearing of the vacated tail [clearFrom, end).
			// Math.Max avoids wiping cells that the moved block now occupies.
			ArrayHelper<T>.Copy(Items, start, Items, newStart, oldLength);
			if (ArrayHelper<T>.NeedsClearing())
			{
				int clearFrom = Math.Max(start, newStart + oldLength);
				ArrayUtil.Clear((Array)Items, clearFrom, end - clearFrom);
			}
			if (beforeLength > extra)
			{
				ranges[beforeIndex].Start = newStart + newLength;
				ranges[beforeIndex].End = newStart + newLength + (beforeLength - extra) - 1;
			}
			else
			{
				RemoveFreeRange(beforeIndex);
			}
			return newStart;
		}
		// keep equal to oldLength tells Expand these cells will be released. If a relocator placed
		// the block, result equals moved and nothing is copied; otherwise the items are copied and
		// the old cells freed.
		int moved = start;
		int result = Allocate(newLength, oldLength, ref moved, copier);
		if (result != moved)
		{
			ArrayHelper<T>.Copy(Items, start, Items, result, oldLength);
			Free(start, oldLength);
		}
		return result;
	}

	/// <summary>
	/// The new size is 7/4 of the current length (100 cells give 175). Once that passes
	/// SoftCapacity, an array still below SoftCapacity stops at SoftCapacity and a larger one is
	/// capped at MaxCapacity. The size is then raised to fit the live cells plus the request, and
	/// going past MaxCapacity throws OutOfMemoryException.
	/// </summary>
	internal void Expand(int count, int freeTotal, int keep, ref int movedStart, IStorageRelocator copier)
	{
		int usedCount = Items.Length - freeTotal;
		long capacity = (long)Items.Length * 7L >> 2;
		if (capacity > SoftCapacity)
		{
			if (Items.Length < SoftCapacity)
			{
				capacity = SoftCapacity;
			}
			else if (capacity > MaxCapacity)
			{
				capacity = MaxCapacity;
			}
		}
		int required = count - keep;
		if (capacity < (long)usedCount + (long)required)
		{
			capacity = (long)usedCount + (long)required;
		}
		if (capacity > MaxCapacity)
		{
			throw new OutOfMemoryException();
		}
		int newUsed = usedCount + required;
		// Packing discards every free range. usedEnd becomes newUsed when a block was moved and
		// usedCount otherwise, which leaves the tail for the caller's bump allocation.
		if (copier != null)
		{
			T[] array = new T[capacity];
			copier.MoveItems<T, TLimits>(ref this, array, 0, movedStart, ref movedStart, count, newUsed);
			freeRangeCount = 0;
			freeRanges = null;
			Items = array;
			usedEnd = ((movedStart >= 0) ? newUsed : usedCount);
			return;
		}
		// Nothing is packed here, so the new length must reach usedEnd plus count, not just the
		// live cells.
		if (capacity < (long)usedEnd + (long)count)
		{
			capacity = (long)usedEnd + (long)count;
			if (capacity > MaxCapacity)
			{
				throw new OutOfMemoryException();
			}
		}
		Array.Resize(ref Items, (int)capacity);
	}

	internal bool IsEmpty
	{
		get { return usedEnd == 0; }
	}

	[Conditional("DEBUG")]
	internal void CheckInvariants()
	{
	}

	/// <summary>
	/// Returns [start, start+length) to the free list after clearing it. Example: with ranges [2,4]
	/// and [10,12], Free(5,3) extends the first range to [2,7], while Free(5,5) reaches [2,9] and
	/// joins [10,12] into [2,12]. A block ending at usedEnd lowers usedEnd instead and swallows a
	/// touching last range.
	/// </summary>
	internal void Free(int start, int length)
	{
		int last = start + length - 1;
		// The freed cells are passed to ArrayHelper<T>.Clear before bookkeeping.
		ArrayHelper<T>.Clear(Items, start, length);
		FreeRange[] ranges = freeRanges;
		int rangeCount = freeRangeCount;
		if (last + 1 == usedEnd)
		{
			usedEnd = start;
			if (rangeCount != 0)
			{
				int lastIndex = rangeCount - 1;
				FreeRange range = ranges[lastIndex];
				if (range.End + 1 == start)
				{
					usedEnd = range.Start;
					freeRangeCount = lastIndex;
					if (lastIndex == 0)
					{
						freeRanges = null;
						return;
					}
				}
			}
		}
		else
		{
			int low = 0;
			int high = rangeCount - 1;
			int insertAt = 0;
			while (low <= high)
			{
				int middle = (low + high) >> 1;
				FreeRange range = ranges[middle];
				// A range lying wholly after the block, with a cell between, sends the search left
				// and marks this slot for insertion.
				if (last + 1 < range.Start)
				{
					insertAt = middle;
					high = middle - 1;
				}
				else if (start > range.End + 1)
				{
					low = middle + 1;
					insertAt = low;
				}
				else
				{
					// Touching from the left: the range grows down to start and may now meet the
					// previous range, which absorbs it.
					if (last + 1 == range.Start)
					{
						ranges[middle].SetStart(start);
						if (middle > 0 && start == ranges[middle - 1].End + 1)
						{
							ranges[middle - 1].SetEnd(ranges[middle].End);
							RemoveFreeRange(middle);
							rangeCount--;
							middle--;
						}
					}
					else
					{
						// Otherwise the block meets the range from the right, so End moves up to
						// last.
						ranges[middle].SetEnd(last);
						if (middle + 1 < rangeCount && last + 1 == ranges[middle + 1].Start)
						{
							ranges[middle].End = ranges[middle + 1].End;
							ArrayUtil.Copy((Array)ranges, middle + 2, (Array)ranges, middle + 1, rangeCount - (middle + 2));
							freeRangeCount = (rangeCount = rangeCount - 1);
						}
					}
					// A single range covering [0, usedEnd) means no cell is live, so the array
					// returns to the empty state.
					if (middle == 0 && rangeCount == 1 && ranges[0].Start == 0 && ranges[0].End + 1 == usedEnd)
					{
						freeRangeCount = 0;
						usedEnd = 0;
						freeRanges = null;
					}
					return;
				}
			}
			if (ranges == null || rangeCount == ranges.Length)
			{
				// Capacity doubles, with a minimum of 1 for the first range; the copies leave slot
				// insertAt open.
				ranges = new FreeRange[Math.Max(rangeCount + 1, rangeCount * 2)];
				if (insertAt > 0)
				{
					ArrayUtil.Copy((Array)freeRanges, (Array)ranges, insertAt);
				}
				if (insertAt < rangeCount)
				{
					ArrayUtil.Copy((Array)freeRanges, insertAt, (Array)ranges, insertAt + 1, rangeCount - insertAt);
				}
				freeRanges = ranges;
			}
			else if (insertAt < rangeCount)
			{
				ArrayUtil.Copy((Array)ranges, insertAt, (Array)ranges, insertAt + 1, rangeCount - insertAt);
			}
			ranges[insertAt] = new FreeRange(start, last);
			freeRangeCount = rangeCount + 1;
		}
	}

	/// <summary>
	/// Packs the live cells so Items is exactly as long as their count. With free ranges the
	/// relocator copies the blocks, so copier must not be null; with none, Array.Resize trims the
	/// tail. For Worksheet.ArrayGuard elements, copier is also cast to CellColumn and its CellSlots
	/// array is resized or emptied to match.
	/// </summary>
	internal void Compact(IStorageRelocator copier)
	{
		int count = usedEnd;
		for (int i = 0; i < freeRangeCount; i++)
		{
			count -= freeRanges[i].Length;
		}
		// count equals Items.Length only when no cell is free, and then nothing changes.
		if (count != Items.Length)
		{
			if (count != 0)
			{
				if (freeRangeCount != 0)
				{
					T[] array = new T[count];
					copier.MoveItems<T, TLimits>(ref this, array, 0, unusedIndex, ref unusedIndex, 0, 0);
					Items = array;
				}
				else
				{
					Array.Resize(ref Items, count);
					if (typeof(T) == typeof(Worksheet.ArrayGuard))
					{
						Array.Resize(ref ((CellColumn)(object)copier).CellSlots.Items, count);
					}
				}
			}
			else
			{
				Items = EmptyItems;
				if (typeof(T) == typeof(Worksheet.ArrayGuard))
				{
					((CellColumn)(object)copier).CellSlots.Items = FreeListArray<double, CellColumn.Block>.EmptyItems;
				}
			}
			freeRangeCount = 0;
			freeRanges = null;
			usedEnd = Items.Length;
		}
	}

	/// <summary>
	/// Shifts later ranges down over index. The stale last entry stays in the buffer past
	/// freeRangeCount.
	/// </summary>
	private void RemoveFreeRange(int index)
	{
		int moveCount = freeRangeCount - (index + 1);
		if (moveCount != 0)
		{
			ArrayUtil.Copy((Array)freeRanges, index + 1, (Array)freeRanges, index, moveCount);
		}
		freeRangeCount--;
	}

	static FreeListArray()
	{
		EmptyItems = new T[0];
		unusedIndex = -1;
		// TLimits is a struct, so this yields its default value.
		limits = Activator.CreateInstance<TLimits>();
	}

	/// <summary>
	/// Adapts a CopyCallback to IStorageRelocator. The source is not passed on, and target is cast
	/// to T[], so it must be castable to that type.
	/// </summary>
	internal class CopyCallbackAdapter : IStorageRelocator
	{
		private CopyCallback callback;

		internal CopyCallbackAdapter(CopyCallback callback)
		{
			this.callback = callback;
		}

		void IStorageRelocator.MoveItems<TItem, TItemLimits>(ref FreeListArray<TItem, TItemLimits> source, TItem[] target, int targetIndex, int movedStart, ref int movedTarget, int count, int newUsed)
		{
			callback((T[])(object)target, targetIndex, movedStart, ref movedTarget, count, newUsed);
		}
	}

	/// <summary>
	/// Start and End are both inclusive, so a one-cell range has Start == End and Length 1.
	/// </summary>
	private struct FreeRange
	{
		internal int Start;

		internal int End;

		internal int Length
		{
			get { return End - Start + 1; }
		}

		internal FreeRange(int start, int end)
		{
			Start = start;
			End = end;
		}

		internal void SetEnd(int end)
		{
			End = end;
		}

		internal void SetStart(int start)
		{
			Start = start;
		}
	}

	internal delegate void CopyCallback(T[] target, int targetIndex, int movedStart, ref int movedTarget, int count, int newUsed);
}
/// <summary>
/// A stopwatch held in one long. A positive state is a running timer's effective start timestamp;
/// zero or less is a stopped timer's elapsed ticks, negated. Example: StartNew at tick 1000 and
/// Stop at 1500 leave -500; Resume at 2000 gives 1500, so at 2100 ElapsedTicks is 600.
/// </summary>
internal struct ElapsedTimer
{
	private static readonly double SecondsPerTick = 1.0 / (double)GetFrequency();

	private static readonly double MillisecondsPerTick = 1000.0 / (double)GetFrequency();

	private long state;

	private static bool IsRunningState(long value)
	{
		return value > 0;
	}

	internal bool IsRunning
	{
		get { return state > 0L; }
	}

	internal long ElapsedMilliseconds
	{
		// Rounds to the nearest millisecond rather than truncating.
		get { return (long)Math.Round(ElapsedTicks * MillisecondsPerTick); }
	}

	internal double ElapsedSeconds
	{
		get { return (double)ElapsedTicks * SecondsPerTick; }
	}

	internal static double TicksToSeconds(long ticks)
	{
		return (double)ticks * SecondsPerTick;
	}

	internal double ElapsedTenths
	{
		get { return Math.Round(ElapsedSeconds, 1); }
	}

	internal double ElapsedHundredths
	{
		get { return Math.Round(ElapsedSeconds, 2); }
	}

	internal double ElapsedThousandths
	{
		get { return Math.Round(ElapsedSeconds, 3); }
	}

	internal long ElapsedTicks
	{
		get
		{
			// State is read once so the sign test and the arithmetic use the same value.
			long value = state;
			if (!IsRunningState(value))
			{
				return -value;
			}
			return GetTimestamp() - value;
		}
	}

	internal TimeSpan ToTimeSpan()
	{
		return TimeSpan.FromSeconds(ElapsedSeconds);
	}

	/// <summary>
	/// Creates a stopped timer that already holds elapsedTicks.
	/// </summary>
	internal ElapsedTimer(long elapsedTicks)
	{
		state = -elapsedTicks;
	}

	internal static long GetTimestamp()
	{
		return Stopwatch.GetTimestamp();
	}

	internal static long GetFrequency()
	{
		return Stopwatch.Frequency;
	}

	internal static ElapsedTimer StartNew()
	{
		return new ElapsedTimer { state = GetTimestamp() };
	}

	/// <summary>
	/// Works in both states: a stopped state grows more negative and a running one gets an earlier
	/// start. Either way ElapsedTicks grows by the other timer's time.
	/// </summary>
	internal void Add(ElapsedTimer other)
	{
		state -= other.ElapsedTicks;
	}

	/// <summary>
	/// On a running timer, start minus now is the negated elapsed time, which is the stopped form.
	/// </summary>
	internal void Stop()
	{
		state -= GetTimestamp();
	}

	/// <summary>
	/// From the stopped form, minus the elapsed ticks plus now is a start timestamp that still
	/// counts the earlier time.
	/// </summary>
	internal void Resume()
	{
		state += GetTimestamp();
	}

	internal void Restart()
	{
		state = GetTimestamp();
	}
}
/// <summary>
/// Keeps values at stable integer indexes. nextFree chains the free slots from firstFree, and -1
/// ends the chain. Set, Add and Remove lock on the table itself, but the indexer and Items read
/// without a lock.
/// </summary>
internal class SlotTable<T>
{
	private static T[] EmptyItems;

	private static int[] EmptyLinks;

	private T[] items;

	private int[] nextFree;

	private int firstFree;

	internal T[] Items
	{
		get { return items; }
	}

	internal T this[int index]
	{
		get { return items[index]; }
	}

	internal void Set(int index, T value)
	{
		lock (this)
		{
			items[index] = value;
		}
	}

	internal SlotTable()
	{
		firstFree = -1;
		items = EmptyItems;
		nextFree = EmptyLinks;
	}

	/// <summary>
	/// Pops the free chain. When the chain is empty, both arrays grow to twice the old length plus
	/// 3 and the new slots after the taken one are chained in order. From empty: capacity 3, slot 0
	/// is returned and the chain is 1 then 2; the fourth Add grows to 9 and returns 3.
	/// </summary>
	internal int Add(T value)
	{
		lock (this)
		{
			int index = firstFree;
			if (index >= 0)
			{
				firstFree = nextFree[index];
			}
			else
			{
				index = nextFree.Length;
				int capacity = index * 2 + 3;
				T[] newItems = new T[capacity];
				int[] newLinks = new int[capacity];
				// Growth happens only with an empty chain, so the old links need no merging.
				ArrayUtil.Copy(nextFree, newLinks, index);
				ArrayUtil.Copy((Array)items, (Array)newItems, index);
				int link = (firstFree = index + 1);
				while (link + 1 < capacity)
				{
					newLinks[link] = link + 1;
					link++;
				}
				newLinks[link] = -1;
				nextFree = newLinks;
				items = newItems;
			}
			items[index] = value;
			return index;
		}
	}

	/// <summary>
	/// Same as Remove but without the lock, so callers sharing the table across threads must lock
	/// it themselves. The slot is pushed on the chain each time, so an index must not be removed
	/// again while it is free.
	/// </summary>
	internal void RemoveUnlocked(int index)
	{
		items[index] = default(T);
		nextFree[index] = firstFree;
		firstFree = index;
	}

	internal void Remove(int index)
	{
		lock (this)
		{
			items[index] = default(T);
			nextFree[index] = firstFree;
			firstFree = index;
		}
	}

	static SlotTable()
	{
		EmptyItems = new T[0];
		EmptyLinks = new int[0];
	}
}
/// <summary>
/// A list stored with a gap of unused cells [GapStart, GapStart+GapLength). Logical index i sits at
/// physical i below GapStart and at i+GapLength from there on. Edits at the gap need no shifting
/// beyond moving the gap there first.
/// </summary>
internal struct GapBuffer<T>
{
	/// <summary>
	/// A reference-type T boxes default(T) as null, so only a value type can pass this test.
	/// </summary>
	private static readonly int MaxCapacity = (object)default(T) is CellColumn.Segment ? 1048575 : int.MaxValue;

	private static readonly T[] EmptyStorage = new T[0];

	internal int GapStart;

	internal int GapLength;

	internal T[] Storage;

	internal int ToPhysical(int index)
	{
		if (index >= GapStart)
		{
			return index + GapLength;
		}
		return index;
	}

	/// <summary>
	/// Steps to the next occupied cell, jumping over the gap when the next cell would be its first.
	/// </summary>
	internal int NextPhysical(int physical)
	{
		physical++;
		if (physical == GapStart)
		{
			return physical + GapLength;
		}
		return physical;
	}

	internal bool IsValidPhysical(int physical)
	{
		if (physical >= 0 && (physical < GapStart || physical >= GapStart + GapLength))
		{
			return physical < Storage.Length;
		}
		return false;
	}

	/// <summary>
	/// Mirror of NextPhysical: from the first cell after the gap it jumps to the last cell before
	/// it.
	/// </summary>
	internal int PreviousPhysical(int physical)
	{
		if (physical == GapStart + GapLength)
		{
			return GapStart - 1;
		}
		return physical - 1;
	}

	/// <summary>
	/// Inverse of ToPhysical; it is meaningful only for cells outside the gap.
	/// </summary>
	internal int ToLogical(int physical)
	{
		if (physical >= GapStart)
		{
			physical -= GapLength;
		}
		return physical;
	}

	internal T this[int index]
	{
		get { return Storage[this.ToPhysical(index)]; }
		set { Storage[this.ToPhysical(index)] = value; }
	}

	/// <summary>
	/// Writes at a logical index and grows Count when the index is past the end. Example: with
	/// Count 5 and index 7, the gap moves to the end with at least 3 cells, Count becomes 8 and the
	/// value lands at 7; cells 5 and 6 keep whatever the gap held.
	/// </summary>
	internal void SetExtending(int index, T value)
	{
		if (index < GapStart)
		{
			Storage[index] = value;
			return;
		}
		int physical = index + GapLength;
		if (physical < Storage.Length)
		{
			Storage[physical] = value;
			return;
		}
		int count = this.Count;
		int added = index - count + 1;
		this.MoveGap(count, added);
		GapStart += added;
		GapLength -= added;
		Storage[index] = value;
	}

	/// <summary>
	/// With the gap at the end, the last item sits just before it, which gives -1 for an empty
	/// buffer.
	/// </summary>
	internal int LastPhysicalIndex
	{
		get
		{
			if (GapStart + GapLength != Storage.Length)
			{
				return Storage.Length - 1;
			}
			return GapStart - 1;
		}
	}

	internal int Count
	{
		get { return Storage.Length - GapLength; }
	}

	internal void Clear()
	{
		Storage = EmptyStorage;
		GapStart = (GapLength = 0);
	}

	internal void Assign(T[] items)
	{
		Storage = items;
		GapStart = (GapLength = 0);
	}

	/// <summary>
	/// Replaces Storage with an array exactly Count long, less any dropped trailing nulls. The part
	/// before the gap is copied first, then the part after it, and the gap ends up empty at the
	/// end.
	/// </summary>
	internal void TrimExcess()
	{
		if (GapLength == 0)
		{
			return;
		}
		int count = this.Count;
		T[] array = Storage;
		while (true)
		{
			if (count == 0)
			{
				Storage = EmptyStorage;
				GapStart = (GapLength = 0);
				return;
			}
			// Trailing null entries are dropped as well when ArrayHelper<T>.NeedsClearing() holds, so the trimmed array
			// ends at the last non-null item.
			if (!ArrayHelper<T>.NeedsClearing() || array[this.ToPhysical(count - 1)] != null)
			{
				break;
			}
			count--;
		}
		T[] trimmed = new T[count];
		// count may have dropped below GapStart, so the head copy stops at count and the tail copy
		// takes only what is left.
		int head = Math.Min(count, GapStart);
		if (head != 0)
		{
			ArrayHelper<T>.Copy(array, trimmed, head);
		}
		int tail = count - head;
		if (tail != 0)
		{
			ArrayHelper<T>.Copy(array, GapStart + GapLength, trimmed, GapStart, tail);
		}
		Storage = trimmed;
		GapStart = count;
		GapLength = 0;
	}

	[Conditional("DEBUG")]
	internal void CheckGap()
	{
	}

	/// <summary>
	/// Aims for one and a half times Count (10 items give 15), capped at MaxCapacity and then
	/// raised to Count+required. The head stays in place and the tail moves to the end of the new
	/// array, so every added cell joins the gap and GapStart is unchanged.
	/// </summary>
	private void GrowStorage(int required)
	{
		int count = this.Count;
		T[] array = Storage;
		long capacity = ((long)count + ((long)count << 1)) >> 1;
		if (capacity > MaxCapacity)
		{
			capacity = MaxCapacity;
		}
		if (capacity < count + required)
		{
			capacity = count + required;
		}
		T[] newStorage = new T[capacity];
		int added = newStorage.Length - array.Length;
		ArrayHelper<T>.Copy(array, newStorage, GapStart);
		int tail = count - GapStart;
		if (tail != 0)
		{
			ArrayHelper<T>.Copy(array, GapStart + GapLength, newStorage, newStorage.Length - tail, tail);
		}
		Storage = newStorage;
		GapLength += added;
	}

	/// <summary>
	/// Returns a logical index. With duplicates, the match found is not necessarily the first,
	/// because both ends of both segments are probed in turn.
	/// </summary>
	internal int IndexOf(T value)
	{
		T[] array = Storage;
		int low = 0;
		int high = GapStart - 1;
		int tailLow = GapStart + GapLength;
		int tailHigh = array.Length - 1;
		// Both segments are scanned from both ends at once, using reference equality. A missing
		// value gives -1 once both segments are exhausted.
		while (true)
		{
			if (low <= high)
			{
				if ((object)value == (object)array[low])
				{
					return low;
				}
				if (low < high && (object)value == (object)array[high])
				{
					return high;
				}
				low++;
				high--;
			}
			if (tailLow <= tailHigh)
			{
				if ((object)value == (object)array[tailLow])
				{
					return tailLow - GapLength;
				}
				if (tailLow < tailHigh && (object)value == (object)array[tailHigh])
				{
					return tailHigh - GapLength;
				}
				tailLow++;
				tailHigh--;
			}
			if (low > high && tailLow > tailHigh)
			{
				return -1;
			}
		}
	}

	internal void Remove(T value)
	{
		int index = this.IndexOf(value);
		if (index >= 0)
		{
			this.RemoveAt(index);
		}
	}

	/// <summary>
	/// When index lies before the gap, the gap is moved if needed to sit right after the item and
	/// GapStart drops to index. Otherwise the gap moves to index, so the item sits just after it.
	/// In both cases widening the gap by one swallows the item.
	/// </summary>
	internal void RemoveAt(int index)
	{
		if (ArrayHelper<T>.NeedsClearing())
		{
			Storage[this.ToPhysical(index)] = default(T);
		}
		if (index <= GapStart)
		{
			if (index + 1 < GapStart)
			{
				this.MoveGap(index + 1, 0);
			}
			GapStart = index;
		}
		else
		{
			this.MoveGap(index, 0);
		}
		GapLength++;
	}

	/// <summary>
	/// Appending needs the gap at the end with at least one cell.
	/// </summary>
	internal void Add(T value)
	{
		int count = this.Count;
		if (GapStart != count || GapLength == 0)
		{
			this.MoveGap(count, 1);
		}
		Storage[GapStart++] = value;
		GapLength--;
	}

	internal void Insert(int index, ref T value)
	{
		this.MoveGap(index, 1);
		Storage[GapStart++] = value;
		GapLength--;
	}

	/// <summary>
	/// Exposes count gap cells at index as new items, holding whatever those cells held.
	/// </summary>
	internal void OpenRange(int index, int count)
	{
		this.MoveGap(index, count);
		GapStart += count;
		GapLength -= count;
	}

	/// <summary>
	/// With the gap at the end, the items are contiguous from 0, which the sort needs.
	/// </summary>
	internal void Sort(IComparer<T> comparer)
	{
		this.MoveGap(this.Count, 0);
		SortHelper.Sort<T>(Storage, 0, this.Count, comparer, true);
	}

	/// <summary>
	/// Puts the gap at logical index with at least required cells, copying the items between the
	/// old and new position across the gap and clearing data cells that end up inside it. Example:
	/// length 10, gap [2,5), Count 7; MoveGap(4,0) copies cells 5-6 to 2-3, clears 5-6 and leaves
	/// the gap at [4,7).
	/// </summary>
	private void MoveGap(int index, int required)
	{
		if (required > GapLength)
		{
			this.GrowStorage(required);
		}
		if (GapStart == index)
		{
			return;
		}
		// An empty gap needs no data moved; only GapStart changes.
		if (GapLength != 0)
		{
			T[] array = Storage;
			if (index < GapStart)
			{
				int source = index;
				int destination = index + GapLength;
				int length = GapStart - index;
				ArrayHelper<T>.Copy(array, source, array, destination, length);
				// Only the first min(length, GapLength) vacated cells fall in the new gap without
				// being overwritten by moved items.
				ArrayHelper<T>.Clear(array, source, Math.Min(length, GapLength));
			}
			else
			{
				int source = GapStart + GapLength;
				int destination = GapStart;
				int tailLength = this.Count - GapStart;
				int remaining = this.Count - index;
				int length = tailLength - remaining;
				ArrayHelper<T>.Copy(array, source, array, destination, length);
				int clearFrom = Math.Max(destination + length, source);
				if (clearFrom < index)
				{
					clearFrom = index;
				}
				int clearTo = array.Length - remaining;
				if (clearFrom < clearTo)
				{
					ArrayHelper<T>.Clear(array, clearFrom, clearTo - clearFrom);
				}
			}
		}
		GapStart = index;
	}

	/// <summary>
	/// Ensures room for count items without changing Count, leaving the gap at the end.
	/// </summary>
	internal void Reserve(int count)
	{
		int missing = count - this.Count;
		if (missing > 0)
		{
			this.MoveGap(this.Count, missing);
		}
	}

	/// <summary>
	/// Grows Count to count by taking gap cells as new items; a smaller count is ignored.
	/// </summary>
	internal void ExtendTo(int count)
	{
		int missing = count - this.Count;
		if (missing > 0)
		{
			this.MoveGap(this.Count, missing);
			GapStart += missing;
			GapLength -= missing;
		}
	}
}
/// <summary>
/// Sends diagnostic text to Output, which can be replaced or set to null to drop it. Each write
/// normalizes line endings and flushes.
/// </summary>
internal class DebugConsole
{
	internal static volatile TextWriter Output = Console.Out;

	internal static readonly bool DebugEnabled = false;

	/// <summary>
	/// True only while Output is the very object Console.Out returns.
	/// </summary>
	internal static bool IsConsole
	{
		get { return Output == Console.Out; }
	}

	internal static void Beep()
	{
		Console.Beep();
	}

	[Conditional("DEBUG")]
	internal static void Dump(byte[] data, int offset, int count, string label)
	{
	}

	[Conditional("DEBUG")]
	internal static void Dump(byte[] data, string label)
	{
	}

	private static void FlushOutput()
	{
		if (Output != null)
		{
			Output.Flush();
		}
	}

	internal static void Write(string text)
	{
		text = Normalize(text);
		if (Output != null)
		{
			Output.Write(text);
			FlushOutput();
		}
	}

	internal static void Write(object value)
	{
		// A null value prints as an empty string.
		string text = ((value != null) ? Normalize(value.ToString()) : "");
		if (Output != null)
		{
			Output.Write(text);
			FlushOutput();
		}
	}

	internal static void Flush()
	{
		if (Output != null)
		{
			Output.Flush();
		}
	}

	internal static void Write(string format, params object[] args)
	{
		Write(Normalize(string.Format(format, args)));
	}

	/// <summary>
	/// Turns a lone "\n" or a lone "\r" into "\r\n" and leaves existing pairs alone, so "a\nb\rc"
	/// becomes "a\r\nb\r\nc". Where the marker string checked by MatchesAt occurs, the path segment
	/// right after it becomes "\Work", keeping everything from the next backslash on.
	/// </summary>
	internal static string Normalize(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				text = text.Substring(0, i) + "\r" + text.Substring(i, text.Length - i);
				// Skips the '\n' that now follows the inserted '\r'.
				i++;
			}
			else if (c == '\r')
			{
				if (i + 1 < text.Length)
				{
					if (text[i + 1] != '\n')
					{
						text = text.Substring(0, i + 1) + "\n" + text.Substring(i + 1, text.Length - (i + 1));
						i++;
					}
					else
					{
						i++;
					}
					continue;
				}
				// A trailing '\r' gets its '\n' appended, and the scan ends.
				text += "\n";
				break;
			}
			if (c != 'S' || !MatchesAt(text, "SGWork\\SGTest", i))
			{
				continue;
			}
			// 13 is the marker's length, so i now points just past it; with fewer than two
			// backslashes after it, the text is left unchanged.
			i += 13;
			int separators = 0;
			for (int j = i; j < text.Length; j++)
			{
				if (text[j] == '\\')
				{
					separators++;
					if (separators == 2)
					{
						text = text.Substring(0, i) + "\\Work" + text.Substring(j, text.Length - j);
						i += 5;
						break;
					}
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Stops at the end of text, so a pattern cut off by the end of text still counts as a match.
	/// </summary>
	internal static bool MatchesAt(string text, string pattern, int index)
	{
		for (int i = 0; i < pattern.Length && index + i < text.Length; i++)
		{
			if (text[index + i] != pattern[i])
			{
				return false;
			}
		}
		return true;
	}

	internal static void WriteLine()
	{
		if (Output != null)
		{
			Output.WriteLine("");
			FlushOutput();
		}
	}

	internal static void WriteLine(string text)
	{
		text = Normalize(text);
		if (Output != null)
		{
			Output.WriteLine(text);
			FlushOutput();
		}
	}

	internal static void WriteLine(object value)
	{
		string text = ((value != null) ? Normalize(value.ToString()) : "");
		if (Output != null)
		{
			Output.WriteLine(text);
			FlushOutput();
		}
	}

	internal static void WriteLine(string format, params object[] args)
	{
		WriteLine(string.Format(format, args));
	}
}
