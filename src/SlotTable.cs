/*
 * Hands out integer slots in an array and reuses released ones through a free list threaded
 * through nextFree, in which each free slot holds the index of the next and -1 ends the chain.
 * Add, Set and Remove lock on the table; reads and RemoveUnsynchronized do not.
 */
using System;

internal class SlotTable<T>
{
  private T[] items;
  private int[] nextFree;
  private int firstFree;
  private static T[] EmptyItems = new T[0];
  private static int[] EmptyLinks = new int[0];

  [System.Runtime.CompilerServices.SpecialName]
  internal T[] GetItems() => this.items;

  internal T this[int index] => this.items[index];

  internal void Set(int index, T value)
  {
    lock (this)
      this.items[index] = value;
  }

  internal SlotTable()
  {
    this.firstFree = -1;
    this.items = SlotTable<T>.EmptyItems;
    this.nextFree = SlotTable<T>.EmptyLinks;
  }

  /// <summary>
  /// Pops the head of the free list, or grows to 2n+3 slots when the list is empty: from empty this
  /// makes 3 slots, returns 0 and chains 1 to 2 to -1.
  /// </summary>
  internal int Add(T item)
  {
    lock (this)
    {
      int slot = this.firstFree;
      if (slot >= 0)
      {
        this.firstFree = this.nextFree[slot];
      }
      else
      {
        slot = this.nextFree.Length;
        int newLength = slot * 2 + 3;
        T[] newItems = new T[newLength];
        int[] newLinks = new int[newLength];
        ArrayUtil.Copy((Array) this.nextFree, (Array) newLinks, slot);
        ArrayUtil.Copy((Array) this.items, (Array) newItems, slot);
        int index = slot + 1;
        this.firstFree = index;
        while (index + 1 < newLength)
          newLinks[index] = ++index;
        newLinks[index] = -1;
        this.nextFree = newLinks;
        this.items = newItems;
      }
      this.items[slot] = item;
      return slot;
    }
  }

  /// <summary>
  /// Pushes the slot onto the free list; passing a slot that is already free would chain it twice.
  /// </summary>
  internal void RemoveUnsynchronized(int slot)
  {
    this.items[slot] = default (T);
    this.nextFree[slot] = this.firstFree;
    this.firstFree = slot;
  }

  internal void Remove(int slot)
  {
    lock (this)
    {
      this.items[slot] = default (T);
      this.nextFree[slot] = this.firstFree;
      this.firstFree = slot;
    }
  }
}
