/*
 * Stores a list in one array with a movable gap of unused slots, so an edit shifts only the items
 * between the old and new gap position. Logical index i maps to physical i before gapStart and to
 * i + gapLength after it, and Count is the array length minus the gap. Every edit goes through
 * MoveGap, which grows the array via GrowBuffer when the gap is too small, moves the gap and
 * clears vacated slots. The fields are internal so that callers can walk physical slots with
 * NextPhysical and PreviousPhysical.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal struct GapList<T>
{
  /// <summary>
  /// default(T) boxes to a ValueRecord only when T is that type, so for reference types the limit
  /// is int.MaxValue.
  /// </summary>
  private static readonly int MaxCapacity = (object) default (T) is ValueStorage.ValueRecord ? 1048575 : int.MaxValue;
  private static readonly T[] EmptyBuffer = new T[0];
  internal int gapStart;
  internal int gapLength;
  internal T[] buffer;

  /// <summary>
  /// With length 10, gapStart 3 and gapLength 4, logical 3 maps to physical 7.
  /// </summary>
  internal int ToPhysical(int index) => index < this.gapStart ? index : index + this.gapLength;

  /// <summary>
  /// Steps over the gap: in that example physical 2 moves on to 7.
  /// </summary>
  internal int NextPhysical(int physical)
  {
    ++physical;
    return physical == this.gapStart ? physical + this.gapLength : physical;
  }

  internal bool IsValidPhysical(int physical) => physical >= 0 && (physical < this.gapStart || physical >= this.gapStart + this.gapLength) && physical < this.buffer.Length;

  /// <summary>
  /// The reverse step, so 7 goes back to 2 in the same example.
  /// </summary>
  internal int PreviousPhysical(int physical) => physical == this.gapStart + this.gapLength ? this.gapStart - 1 : physical - 1;

  internal int ToLogical(int physical)
  {
    if (physical >= this.gapStart)
      physical -= this.gapLength;
    return physical;
  }

  internal T this[int index]
  {
    get => this.buffer[this.ToPhysical(index)];
    set => this.buffer[this.ToPhysical(index)] = value;
  }

  /// <summary>
  /// A write past the end extends the list. With count 5 and index 7, the gap moves to the end, 3
  /// slots are taken from it and 7 is written; 5 and 6 keep whatever the gap held.
  /// </summary>
  internal void SetAt(int index, T value)
  {
    if (index < this.gapStart)
    {
      this.buffer[index] = value;
    }
    else
    {
      int physical = index + this.gapLength;
      if (physical < this.buffer.Length)
      {
        this.buffer[physical] = value;
      }
      else
      {
        int count = this.Count();
        int added = index - count + 1;
        this.MoveGap(count, added);
        this.gapStart += added;
        this.gapLength -= added;
        this.buffer[index] = value;
      }
    }
  }

  /// <summary>
  /// If the gap reaches the array end, the last item sits just before it; an empty list gives -1.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal int LastPhysicalIndex() => this.gapStart + this.gapLength != this.buffer.Length ? this.buffer.Length - 1 : this.gapStart - 1;

  [System.Runtime.CompilerServices.SpecialName]
  internal int Count() => this.buffer.Length - this.gapLength;

  internal void Clear()
  {
    this.buffer = GapList<T>.EmptyBuffer;
    this.gapStart = this.gapLength = 0;
  }

  /// <summary>
  /// Adopts items as the whole list with an empty gap, without copying them.
  /// </summary>
  internal void Attach(T[] items)
  {
    this.buffer = items;
    this.gapStart = this.gapLength = 0;
  }

  /// <summary>
  /// Copies into an exact-size array with no gap. When ArrayHelper reports that T needs clearing,
  /// trailing null items are dropped as well, which lowers Count.
  /// </summary>
  internal void TrimExcess()
  {
    if (this.gapLength == 0)
      return;
    int count = this.Count();
    T[] oldBuffer = this.buffer;
    while (true)
    {
      if (count == 0)
      {
        this.buffer = GapList<T>.EmptyBuffer;
        this.gapStart = this.gapLength = 0;
        return;
      }
      if (!ArrayHelper<T>.NeedsClearing() || (object) oldBuffer[this.ToPhysical(count - 1)] != null)
        break;
      --count;
    }
    T[] trimmed = new T[count];
    int headLength = Math.Min(count, this.gapStart);
    if (headLength != 0)
      ArrayHelper<T>.Copy(oldBuffer, trimmed, headLength);
    int tailLength = count - headLength;
    if (tailLength != 0)
      ArrayHelper<T>.Copy(oldBuffer, this.gapStart + this.gapLength, trimmed, this.gapStart, tailLength);
    this.buffer = trimmed;
    this.gapStart = count;
    this.gapLength = 0;
  }

  [Conditional("DEBUG")]
  internal void ValidateGap()
  {
    if ((object) default (T) != null)
      return;
    for (int index = 0; index < this.gapLength; ++index)
    {
    }
  }

  /// <summary>
  /// Grows to 1.5 times Count, because + binds before &gt;&gt; and the expression is (count +
  /// 2count) &gt;&gt; 1. The size is capped by MaxCapacity but never below Count + required, so
  /// Count 10 with required 1 gives 15. The head stays put, the tail moves to the new array's end,
  /// and every added slot joins the gap.
  /// </summary>
  private void GrowBuffer(int required)
  {
    int count = this.Count();
    T[] oldBuffer = this.buffer;
    long newSize = (long) count + ((long) count << 1) >> 1;
    if (newSize > (long) GapList<T>.MaxCapacity)
      newSize = (long) GapList<T>.MaxCapacity;
    if (newSize < (long) count + (long) required)
      newSize = (long) count + (long) required;
    T[] newBuffer = new T[newSize];
    int growth = newBuffer.Length - oldBuffer.Length;
    ArrayHelper<T>.Copy(oldBuffer, newBuffer, this.gapStart);
    int tailLength = count - this.gapStart;
    if (tailLength != 0)
      ArrayHelper<T>.Copy(oldBuffer, this.gapStart + this.gapLength, newBuffer, newBuffer.Length - tailLength, tailLength);
    this.buffer = newBuffer;
    this.gapLength += growth;
  }

  /// <summary>
  /// Compares by reference from both ends of each segment at once; -1 when item is absent.
  /// </summary>
  internal int IndexOf(T item)
  {
    T[] items = this.buffer;
    int headLow = 0;
    int headHigh = this.gapStart - 1;
    int tailLow = this.gapStart + this.gapLength;
    int tailHigh = items.Length - 1;
    while (true)
    {
      if (headLow <= headHigh)
      {
        if ((object) item == (object) items[headLow])
          return headLow;
        if (headLow < headHigh && (object) item == (object) items[headHigh])
          return headHigh;
        ++headLow;
        --headHigh;
      }
      if (tailLow <= tailHigh)
      {
        // Tail slots lie gapLength past their logical index, so that amount is subtracted.
        if ((object) item == (object) items[tailLow])
          return tailLow - this.gapLength;
        if (tailLow < tailHigh && (object) item == (object) items[tailHigh])
          return tailHigh - this.gapLength;
        ++tailLow;
        --tailHigh;
      }
      if (headLow > headHigh && tailLow > tailHigh)
        return -1;
    }
  }

  internal void Remove(T item)
  {
    int index = this.IndexOf(item);
    if (index >= 0)
      this.RemoveAt(index);
  }

  /// <summary>
  /// Removal widens the gap over the item. The gap is moved so that the item sits at its edge, then
  /// gapLength grows by one; when index equals gapStart the item already follows the gap, so
  /// nothing moves.
  /// </summary>
  internal void RemoveAt(int index)
  {
    if (ArrayHelper<T>.NeedsClearing())
      this.buffer[this.ToPhysical(index)] = default (T);
    if (index <= this.gapStart)
    {
      if (index + 1 < this.gapStart)
        this.MoveGap(index + 1, 0);
      this.gapStart = index;
    }
    else
      this.MoveGap(index, 0);
    ++this.gapLength;
  }

  /// <summary>
  /// Moves the gap to the end (growing it when empty) unless it is already there with room, then
  /// fills the gap's first slot.
  /// </summary>
  internal void Add(T item)
  {
    int count = this.Count();
    if (this.gapStart != count || this.gapLength == 0)
      this.MoveGap(count, 1);
    this.buffer[this.gapStart++] = item;
    --this.gapLength;
  }

  internal void Insert(int index, ref T item)
  {
    this.MoveGap(index, 1);
    this.buffer[this.gapStart++] = item;
    --this.gapLength;
  }

  /// <summary>
  /// Turns count gap slots at index into items without writing them.
  /// </summary>
  internal void InsertDefaults(int index, int count)
  {
    this.MoveGap(index, count);
    this.gapStart += count;
    this.gapLength -= count;
  }

  /// <summary>
  /// With the gap at the end, the items run contiguously from 0 and can be sorted as one range.
  /// </summary>
  internal void Sort(IComparer<T> comparer)
  {
    this.MoveGap(this.Count(), 0);
    Sorting.Sort<T>(this.buffer, 0, this.Count(), comparer, true);
  }

  /// <summary>
  /// Moving left copies the items between position and gapStart to just past the gap; moving right
  /// copies the items after the gap down to gapStart. Either way the slots left behind are cleared.
  /// </summary>
  private void MoveGap(int position, int required)
  {
    if (required > this.gapLength)
      this.GrowBuffer(required);
    if (this.gapStart == position)
      return;
    if (this.gapLength != 0)
    {
      T[] items = this.buffer;
      // gapStart 5, gapLength 2, position 2: items 2..4 go to 4..6, and 2..3 are cleared.
      if (position < this.gapStart)
      {
        int source = position;
        int destination = position + this.gapLength;
        int length = this.gapStart - position;
        ArrayHelper<T>.Copy(items, source, items, destination, length);
        ArrayHelper<T>.Clear(items, source, Math.Min(length, this.gapLength));
      }
      else
      {
        // gapStart 2, gapLength 3, length 10, position 4: physical 5..6 go to 2..3, and 5..6 are
        // cleared, so the gap becomes 4..6.
        int source = this.gapStart + this.gapLength;
        int destination = this.gapStart;
        int tailLength = this.Count() - this.gapStart;
        int remainingTail = this.Count() - position;
        int length = tailLength - remainingTail;
        ArrayHelper<T>.Copy(items, source, items, destination, length);
        int clearStart = Math.Max(destination + length, source);
        if (clearStart < position)
          clearStart = position;
        int clearEnd = items.Length - remainingTail;
        if (clearStart < clearEnd)
          ArrayHelper<T>.Clear(items, clearStart, clearEnd - clearStart);
      }
    }
    this.gapStart = position;
  }

  /// <summary>
  /// Only makes room at the end; ExtendTo below also turns that room into items, raising Count.
  /// </summary>
  internal void Reserve(int count)
  {
    int missing = count - this.Count();
    if (missing <= 0)
      return;
    this.MoveGap(this.Count(), missing);
  }

  internal void ExtendTo(int count)
  {
    int missing = count - this.Count();
    if (missing <= 0)
      return;
    this.MoveGap(this.Count(), missing);
    this.gapStart += missing;
    this.gapLength -= missing;
  }
}
