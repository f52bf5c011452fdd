/*
 * Manages one shared array from which variable-length blocks of items are carved, each identified
 * only by its start index. Live data sits below the high-water mark end, and holes below it are
 * kept as a sorted list of inclusive free ranges. Free merges those ranges with their neighbours,
 * and Allocate and Grow reuse them before the array is enlarged. When space runs out,
 * EnsureCapacity either resizes in place or, given an IStorageRelocator, builds a new array and
 * lets the relocator repack blocks into it, after which every free range is dropped. Callers keep
 * each block's start and length themselves and pass them into each call.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// As a struct its counters live in the holder, so callers work on it through ref, as the relocator
/// calls do, to keep changes to end and freeRangeCount.
/// </summary>
internal struct BlockArray<TItem, TCapacity> where TCapacity : struct, IStorageCapacity
{
  /// <summary>
  /// Created once per closed generic type in the static constructor; it supplies the soft and hard
  /// size limits used by EnsureCapacity.
  /// </summary>
  private static TCapacity capacity;
  internal TItem[] items;
  /// <summary>
  /// Inclusive ranges of free slots below end, sorted by Start and never overlapping; only the
  /// first freeRangeCount entries count, and the array may be null when there are none.
  /// </summary>
  private BlockArray<TItem, TCapacity>.FreeRange[] freeRanges;
  private int freeRangeCount;
  /// <summary>
  /// One past the highest slot in use; slots from end to items.Length are free without being
  /// listed, and int.MinValue marks tracking as disabled.
  /// </summary>
  private int end;
  private static readonly TItem[] EmptyItems;
  /// <summary>
  /// Passed by ref to mean no block is being preserved, and -1 fails every slot &gt;= 0 check.
  /// </summary>
  private static int noSlot;

  static BlockArray()
  {
    BlockArray<TItem, TCapacity>.EmptyItems = new TItem[0];
    BlockArray<TItem, TCapacity>.noSlot = -1;
    BlockArray<TItem, TCapacity>.capacity = Activator.CreateInstance<TCapacity>();
  }

  /// <summary>
  /// One bit per slot, set for slots inside a free range or at or beyond end, so a clear bit marks
  /// a slot held by some block.
  /// </summary>
  internal BitArray GetUnusedMap()
  {
    BitArray unused = new BitArray(this.items.Length);
    for (int rangeIndex = 0; rangeIndex < this.freeRangeCount; ++rangeIndex)
    {
      BlockArray<TItem, TCapacity>.FreeRange range = this.freeRanges[rangeIndex];
      for (int index = range.Start; index <= range.End; ++index)
        unused[index] = true;
    }
    for (int index = this.end; index < this.items.Length; ++index)
      unused[index] = true;
    return unused;
  }

  [SpecialName]
  internal static int SoftLimit() => BlockArray<TItem, TCapacity>.capacity.GetSoftLimit();

  [SpecialName]
  internal static int HardLimit() => BlockArray<TItem, TCapacity>.capacity.GetHardLimit();

  /// <summary>
  /// While end is int.MinValue, RemoveSpan moves items but records no freed slots.
  /// </summary>
  [SpecialName]
  internal bool IsTrackingDisabled() => this.end == int.MinValue;

  internal void DisableTracking() => this.end = int.MinValue;

  /// <summary>
  /// Forgets the free ranges and the high-water mark but keeps items, so later allocations start
  /// again at slot 0 and overwrite the old contents.
  /// </summary>
  internal void ResetAllocation()
  {
    this.freeRangeCount = 0;
    this.end = 0;
  }

  internal TItem this[int index]
  {
    get => this.items[index];
    set => this.items[index] = value;
  }

  /// <summary>
  /// Copies count items from items[sourceStart] into target and rewrites sourceStart to their new
  /// index. Normally they go to targetStart and the returned cursor moves on by count: sourceStart
  /// 10, count 4, targetStart 0 copies items 10..13 to target 0..3, sets sourceStart to 0 and
  /// returns 4. When sourceStart equals expectedStart they go to rangeEnd - rangeStart instead,
  /// which is also written to newStart, and targetStart comes back unchanged.
  /// </summary>
  internal int CopyItems(
    ref int sourceStart,
    ref int count,
    TItem[] target,
    int targetStart,
    int expectedStart,
    ref int newStart,
    int rangeStart,
    int rangeEnd,
    bool enabled = true)
  {
    int source = sourceStart;
    int destination = targetStart;
    if (expectedStart != source)
    {
      sourceStart = targetStart;
      targetStart += count;
    }
    else
      newStart = destination = sourceStart = rangeEnd - rangeStart;
    ArrayHelper<TItem>.Copy(this.items, source, target, destination, count);
    return targetStart;
  }

  internal void Clear()
  {
    this.items = BlockArray<TItem, TCapacity>.EmptyItems;
    this.freeRanges = (BlockArray<TItem, TCapacity>.FreeRange[]) null;
    this.freeRangeCount = 0;
    this.end = 0;
  }

  /// <summary>
  /// Nothing is carried over here, so EnsureCapacity counts all count slots as new demand.
  /// </summary>
  internal int Allocate(int count, IStorageRelocator relocator) => this.Allocate(count, 0, ref BlockArray<TItem, TCapacity>.noSlot, relocator);

  /// <summary>
  /// Returns the start of count slots: from the tail if it has room, else from the first free range
  /// that fits, else after EnsureCapacity. reusable and slot describe a block that Grow is moving.
  /// </summary>
  private int Allocate(int count, int reusable, ref int slot, IStorageRelocator relocator)
  {
    if ((long) this.end + (long) count > (long) this.items.Length)
    {
      BlockArray<TItem, TCapacity>.FreeRange[] ranges = this.freeRanges;
      int rangeCount = this.freeRangeCount;
      int bestIndex = rangeCount;
      int bestWaste = int.MaxValue;
      int freeCount = this.items.Length - this.end;
      // First fit: any non-negative waste beats int.MaxValue, so the loop stops at the first range
      // that is large enough, and freeCount holds the full free total only when none fits.
      for (int index = 0; index < rangeCount; ++index)
      {
        int length = ranges[index].Length();
        freeCount += length;
        int waste = length - count;
        if (waste >= 0 && waste < bestWaste)
        {
          bestWaste = waste;
          bestIndex = index;
          break;
        }
      }
      // An exact fit removes the range, and a larger one loses its front: count 3 taken from
      // [8..12] returns 8 and leaves [11..12].
      if (bestIndex < rangeCount)
      {
        int start = ranges[bestIndex].Start;
        if (bestWaste == 0)
          this.RemoveFreeRange(bestIndex);
        else
          ranges[bestIndex].Start = start + count;
        return start;
      }
      // A relocator may place the block itself while repacking and report its start through slot.
      this.EnsureCapacity(count, freeCount, reusable, ref slot, relocator);
      if (relocator != null && slot >= 0)
        return slot;
    }
    int previousEnd = this.end;
    this.end += count;
    return previousEnd;
  }

  /// <summary>
  /// Removes count items at offset inside the block [start, start + length) and returns the block's
  /// new start. A head cut moves the start forward, and a tail cut just frees the tail. A middle
  /// cut shifts the rest left: start 10, length 6, offset 2, count 2 copies items 14..15 to 12..13,
  /// frees 14..15 and returns 10.
  /// </summary>
  internal int RemoveSpan(int start, int length, int offset, int count)
  {
    int last = offset + count - 1;
    if (offset == 0)
    {
      if (!this.IsTrackingDisabled())
        this.Free(start + offset, count);
      start += count;
    }
    else if (last + 1 == length)
    {
      if (!this.IsTrackingDisabled())
        this.Free(start + offset, count);
    }
    else
    {
      ArrayHelper<TItem>.Copy(this.items, start + offset + count, this.items, start + offset, length - (offset + count));
      if (!this.IsTrackingDisabled())
        this.Free(start + length - count, count);
    }
    return start;
  }

  /// <summary>
  /// Shrinking frees the cut-off tail and keeps the start; growing may move the block, so callers
  /// must use the returned start.
  /// </summary>
  internal int Resize(int start, int oldLength, int newLength, IStorageRelocator relocator)
  {
    if (newLength > oldLength)
      return this.Grow(start, oldLength, newLength, relocator);
    if (newLength < oldLength)
      this.Free(start + newLength, oldLength - newLength);
    return start;
  }

  /// <summary>
  /// Only the backing array is swapped; free ranges and end still describe the current layout.
  /// </summary>
  internal void SetItems<TOtherItem, TOtherCapacity>(TItem[] newItems, ref BlockArray<TOtherItem, TOtherCapacity> other, int unused) where TOtherCapacity : struct, IStorageCapacity => this.items = newItems;

  /// <summary>
  /// Returns the block's new start, trying in-place growth first, then free neighbouring ranges,
  /// then a fresh allocation.
  /// </summary>
  internal int Grow(int start, int oldLength, int newLength, IStorageRelocator relocator)
  {
    if (oldLength == 0)
      return this.Allocate(newLength, 0, ref BlockArray<TItem, TCapacity>.noSlot, relocator);
    int oldEnd = start + oldLength;
    int extra = newLength - oldLength;
    // The block is the last one before end and the tail has room, so end just moves on.
    if (oldEnd == this.end && this.end + extra <= this.items.Length)
    {
      this.end += extra;
      return start;
    }
    int beforeIndex = 0;
    int afterIndex = 0;
    int beforeLength = 0;
    int afterLength = 0;
    int low = 0;
    BlockArray<TItem, TCapacity>.FreeRange[] ranges = this.freeRanges;
    int high = this.freeRangeCount - 1;
    // Binary search of the sorted ranges for one starting exactly at oldEnd (after) and one ending
    // right before start (before); each length stays 0 if none exists.
    while (low <= high)
    {
      int middle = low + high >> 1;
      BlockArray<TItem, TCapacity>.FreeRange range = ranges[middle];
      if (oldEnd <= range.Start)
      {
        if (oldEnd == range.Start)
        {
          afterIndex = middle;
          afterLength = range.Length();
        }
        high = middle - 1;
      }
      else
      {
        if (range.End + 1 == start)
        {
          beforeIndex = middle;
          beforeLength = range.Length();
        }
        low = middle + 1;
      }
    }
    // Together the neighbours cover the growth, so the range after is used first and the range
    // before supplies the rest.
    if (beforeLength + afterLength >= extra)
    {
      if (afterLength != 0)
      {
        // The range after shrinks from its front and the block keeps its start.
        if (afterLength > extra)
        {
          ranges[afterIndex].Start = start + newLength;
          return start;
        }
        this.RemoveFreeRange(afterIndex);
        extra -= afterLength;
        if (extra == 0)
          return start;
      }
      // The block slides down to the start of the range before it. Example: block 10..13 growing
      // by 3 next to free [6..9] moves to 6..12, and that range becomes [13..13].
      int newStart = ranges[beforeIndex].Start;
      ArrayHelper<TItem>.Copy(this.items, start, this.items, newStart, oldLength);
      // Slots the moved block no longer covers from its old place are defaulted, because they now
      // form the grown part of the block or free space.
      if (ArrayHelper<TItem>.NeedsClearing())
        ArrayUtil.Clear((Array) this.items, Math.Max(start, newStart + oldLength), oldEnd - Math.Max(start, newStart + oldLength));
      // Whatever is left of the merged free space stays free just past the new block's end.
      if (beforeLength > extra)
      {
        ranges[beforeIndex].Start = newStart + newLength;
        ranges[beforeIndex].End = newStart + newLength + (beforeLength - extra) - 1;
      }
      else
        this.RemoveFreeRange(beforeIndex);
      return newStart;
    }
    // oldLength is passed as reusable so EnsureCapacity counts only the growth, and start as slot
    // so a relocator can move the block while repacking.
    int previousStart = start;
    int relocatedStart = this.Allocate(newLength, oldLength, ref previousStart, relocator);
    // A relocator that moved the block returns its new start through slot, so the two match and no
    // copy is needed; otherwise the block is copied to the new region and the old one freed.
    if (relocatedStart != previousStart)
    {
      ArrayHelper<TItem>.Copy(this.items, start, this.items, relocatedStart, oldLength);
      this.Free(start, oldLength);
    }
    return relocatedStart;
  }

  /// <summary>
  /// Picks a new array size from the current length and the free count, then repacks through the
  /// relocator or resizes in place; it throws OutOfMemoryException past the hard limit.
  /// </summary>
  internal void EnsureCapacity(int count, int freeCount, int reusable, ref int slot, IStorageRelocator relocator)
  {
    int usedCount = this.items.Length - freeCount;
    // Growth is 7/4 of the length. With soft limit 1000, 100 becomes 175, and 800 would give 1400
    // but is clamped to 1000; from 1000 on, growth may pass the soft limit up to the hard limit.
    long newSize = (long) this.items.Length * 7L >> 2;
    if (newSize > (long) BlockArray<TItem, TCapacity>.SoftLimit())
    {
      if (this.items.Length < BlockArray<TItem, TCapacity>.SoftLimit())
        newSize = (long) BlockArray<TItem, TCapacity>.SoftLimit();
      else if (newSize > (long) BlockArray<TItem, TCapacity>.HardLimit())
        newSize = (long) BlockArray<TItem, TCapacity>.HardLimit();
    }
    // The reusable slots of a block being moved are already counted in usedCount, so only the
    // difference is new demand.
    int additional = count - reusable;
    if (newSize < (long) usedCount + (long) additional)
      newSize = (long) usedCount + (long) additional;
    if (newSize > (long) BlockArray<TItem, TCapacity>.HardLimit())
      throw new OutOfMemoryException();
    int compactedEnd = usedCount + additional;
    // The relocator fills the new array and may report a preserved block's start through slot; the
    // old free ranges no longer apply afterwards.
    if (relocator != null)
    {
      TItem[] newItems = new TItem[newSize];
      relocator.Relocate<TItem, TCapacity>(ref this, newItems, 0, slot, ref slot, count, compactedEnd);
      this.freeRangeCount = 0;
      this.freeRanges = (BlockArray<TItem, TCapacity>.FreeRange[]) null;
      this.items = newItems;
      // With a preserved block the packed data reaches compactedEnd; otherwise only the usedCount
      // live slots are packed.
      this.end = slot >= 0 ? compactedEnd : usedCount;
    }
    else
    {
      // Without relocation the layout stays as it is, so the tail past end must hold count new
      // slots even when holes exist.
      if (newSize < (long) this.end + (long) count)
      {
        newSize = (long) this.end + (long) count;
        if (newSize > (long) BlockArray<TItem, TCapacity>.HardLimit())
          throw new OutOfMemoryException();
      }
      Array.Resize<TItem>(ref this.items, (int) newSize);
    }
  }

  /// <summary>
  /// True once every block is freed, because Free pulls end back to 0 when the last live slot goes.
  /// </summary>
  [SpecialName]
  internal bool IsEmpty() => this.end == 0;

  [Conditional("DEBUG")]
  internal void Validate()
  {
  }

  /// <summary>
  /// Clears the run through ArrayHelper and returns it to the pool. A run ending at end lowers end
  /// and also swallows a free range that touches the new end; any other run is merged into a
  /// touching range or inserted as a new one.
  /// </summary>
  internal void Free(int start, int count)
  {
    int last = start + count - 1;
    ArrayHelper<TItem>.Clear(this.items, start, count);
    BlockArray<TItem, TCapacity>.FreeRange[] ranges = this.freeRanges;
    int rangeCount = this.freeRangeCount;
    if (last + 1 == this.end)
    {
      this.end = start;
      if (rangeCount != 0)
      {
        int lastIndex = rangeCount - 1;
        BlockArray<TItem, TCapacity>.FreeRange lastRange = ranges[lastIndex];
        if (lastRange.End + 1 == start)
        {
          this.end = lastRange.Start;
          this.freeRangeCount = lastIndex;
          // Dropping the last range releases the array, so the next insert builds a fresh one.
          if (lastIndex == 0)
            this.freeRanges = (BlockArray<TItem, TCapacity>.FreeRange[]) null;
        }
      }
    }
    else
    {
      // Ranges wholly past the run go left and ranges wholly before it go right, with insertAt
      // tracking where a new range would go; a range the run touches is extended instead.
      int low = 0;
      int high = rangeCount - 1;
      int insertAt = 0;
      while (low <= high)
      {
        int middle = low + high >> 1;
        BlockArray<TItem, TCapacity>.FreeRange range = ranges[middle];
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
          // Ranges [2..4] and [8..9] with 5..7 freed: [2..4] is reached first and extended to
          // [2..7], then it absorbs [8..9], giving [2..9].
          if (last + 1 == range.Start)
          {
            ranges[middle].SetStart(start);
            if (middle > 0 && start == ranges[middle - 1].End + 1)
            {
              ranges[middle - 1].SetEnd(ranges[middle].End);
              this.RemoveFreeRange(middle);
              --rangeCount;
              --middle;
            }
          }
          else
          {
            ranges[middle].SetEnd(last);
            if (middle + 1 < rangeCount && last + 1 == ranges[middle + 1].Start)
            {
              ranges[middle].End = ranges[middle + 1].End;
              ArrayUtil.Copy((Array) ranges, middle + 2, (Array) ranges, middle + 1, rangeCount - (middle + 2));
              this.freeRangeCount = rangeCount = rangeCount - 1;
            }
          }
          // If the merged range now spans slot 0 to end, no block is live, so the whole state
          // resets.
          if (middle == 0 && rangeCount == 1 && ranges[0].Start == 0 && ranges[0].End + 1 == this.end)
          {
            this.freeRangeCount = 0;
            this.end = 0;
            this.freeRanges = (BlockArray<TItem, TCapacity>.FreeRange[]) null;
          }
          return;
        }
      }
      // When the range array is full or missing, its size is doubled (minimum one) and entries are
      // copied around the insertion point in the same pass.
      if (ranges == null || rangeCount == ranges.Length)
      {
        ranges = new BlockArray<TItem, TCapacity>.FreeRange[Math.Max(rangeCount + 1, rangeCount * 2)];
        if (insertAt > 0)
          ArrayUtil.Copy((Array) this.freeRanges, (Array) ranges, insertAt);
        if (insertAt < rangeCount)
          ArrayUtil.Copy((Array) this.freeRanges, insertAt, (Array) ranges, insertAt + 1, rangeCount - insertAt);
        this.freeRanges = ranges;
      }
      else if (insertAt < rangeCount)
        ArrayUtil.Copy((Array) ranges, insertAt, (Array) ranges, insertAt + 1, rangeCount - insertAt);
      ranges[insertAt] = new BlockArray<TItem, TCapacity>.FreeRange(start, last);
      this.freeRangeCount = rangeCount + 1;
    }
  }

  /// <summary>
  /// Repacks so the array holds exactly the live slots. With holes, the relocator copies blocks
  /// into a new exact-size array, so it must be non-null then; without holes, only the unused tail
  /// is trimmed.
  /// </summary>
  internal void Compact(IStorageRelocator relocator)
  {
    int usedCount = this.end;
    for (int index = 0; index < this.freeRangeCount; ++index)
      usedCount -= this.freeRanges[index].Length();
    if (usedCount == this.items.Length)
      return;
    if (usedCount != 0)
    {
      if (this.freeRangeCount != 0)
      {
        TItem[] newItems = new TItem[usedCount];
        relocator.Relocate<TItem, TCapacity>(ref this, newItems, 0, BlockArray<TItem, TCapacity>.noSlot, ref BlockArray<TItem, TCapacity>.noSlot, 0, 0);
        this.items = newItems;
      }
      else
      {
        Array.Resize<TItem>(ref this.items, usedCount);
        // NumberValue items are kept the same length as the double array in the ValueStorage
        // passed as relocator, so both are resized together here.
        if ((object) typeof (TItem) == (object) typeof (CellValue.NumberValue))
          Array.Resize<double>(ref ((ValueStorage) relocator).Numbers.items, usedCount);
      }
    }
    else
    {
      this.items = BlockArray<TItem, TCapacity>.EmptyItems;
      if ((object) typeof (TItem) == (object) typeof (CellValue.NumberValue))
        ((ValueStorage) relocator).Numbers.items = BlockArray<double, ValueStorage.NumberCapacity>.EmptyItems;
    }
    this.freeRangeCount = 0;
    this.freeRanges = (BlockArray<TItem, TCapacity>.FreeRange[]) null;
    // After packing, live slots fill the array, so end equals its length and no holes remain.
    this.end = this.items.Length;
  }

  /// <summary>
  /// Shifts later entries down over the removed one; freeRanges is kept even when the count reaches
  /// zero.
  /// </summary>
  private void RemoveFreeRange(int index)
  {
    int following = this.freeRangeCount - (index + 1);
    if (following != 0)
      ArrayUtil.Copy((Array) this.freeRanges, index + 1, (Array) this.freeRanges, index, following);
    --this.freeRangeCount;
  }

  internal delegate void RelocationCallback(
    TItem[] target,
    int targetStart,
    int slot,
    ref int newSlot,
    int count,
    int compactedEnd);

  /// <summary>
  /// Adapts a delegate to IStorageRelocator; the storage argument is not passed on, and target must
  /// be a TItem[] at run time or the cast throws.
  /// </summary>
  internal class CallbackRelocator : IStorageRelocator
  {
    private BlockArray<TItem, TCapacity>.RelocationCallback callback;

    internal CallbackRelocator(BlockArray<TItem, TCapacity>.RelocationCallback callback) => this.callback = callback;

    void IStorageRelocator.Relocate<TOtherItem, TOtherCapacity>(
      ref BlockArray<TOtherItem, TOtherCapacity> storage,
      TOtherItem[] target,
      int targetStart,
      int slot,
      ref int newSlot,
      int count,
      int compactedEnd)
    {
      this.callback((TItem[]) (object) target, targetStart, slot, ref newSlot, count, compactedEnd);
    }
  }

  /// <summary>
  /// Inclusive bounds, so [8..12] has Length 5.
  /// </summary>
  private struct FreeRange
  {
    internal int Start;
    internal int End;

    [SpecialName]
    internal int Length() => this.End - this.Start + 1;

    internal FreeRange(int start, int end)
    {
      this.Start = start;
      this.End = end;
    }

    internal void SetEnd(int end) => this.End = end;

    internal void SetStart(int start) => this.Start = start;
  }
}
