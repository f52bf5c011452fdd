using System;

/// <summary>
/// Ring buffer whose slots hold reusable instances. EnqueueNew hands back the instance already in
/// the tail slot for the caller to fill, and DequeueHead leaves that instance in place.
/// </summary>
internal struct CircularDeque<ValueType>
  where ValueType : new()
{
  private ValueType[] _all_items;
  private Int32 _head;
  private Int32 _tail;
  internal Int32 Count;

  internal ValueType[] AllItems
    {
    get
      {
      return _all_items;
      }
    }

  internal Int32 NextPosition
    {
    get
      {
      return _head;
      }
    }

  internal Boolean IsEmpty
    {
    get
      {
      return Count == 0;
      }
    }

  internal void Clear()
    {
    // Dropping the array means the next EnqueueNew starts again from 3 fresh slots.
    _all_items = s_empty_array;
    _head = 0;
    _tail = 0;
    Count = 0;
    }

  /// <summary>
  /// Start from NextPosition. The test runs after the step, so the starting slot is never compared,
  /// and a caller must check IsEmpty first.
  /// </summary>
  internal Boolean GetNextAndIncrement( ref Int32 iPos )
    {
    if( ++iPos == _all_items.Length )
      iPos = 0;

    return iPos != _tail;
    }

  /// <summary>
  /// Rotates the last item into the occupied slot index and shifts the items in between one slot
  /// toward the tail. A B C D with index 1 becomes A D B C.
  /// </summary>
  internal void MoveLastTo( Int32 index )
    {
    ValueType[] items = _all_items;
    Int32 pos = _tail - 1;
    if( pos < 0 )
      pos = items.Length - 1;

    ValueType last = items[pos];
    while( pos != index )
      {
      Int32 prev = pos - 1;
      if( prev < 0 )
        prev = items.Length - 1;
      items[pos] = items[prev];
      if( prev == index )
        break;
      pos = prev;
      }
    items[index] = last;
    }

  internal ValueType GetHead()
    {
    return _all_items[_head];
    }

  internal ValueType GetLast()
    {
    Int32 tail = _tail - 1;
    if( tail < 0 )
      tail = _all_items.Length - 1;
    return _all_items[tail];
    }

  [System.Diagnostics.Conditional("DEBUG")]
  private void AssertInRange()
    {
    }

  /// <summary>
  /// There is no empty check here.
  /// </summary>
  internal ValueType DequeueHead()
    {
    Int32 head = _head++;
    if( _head == _all_items.Length )
      _head = 0;
    Count--;
    return _all_items[head];
    }

  internal ValueType EnqueueNew()
    {
    Int32 count = Count;
    Int32 length = _all_items.Length;
    if( count == length )
      {
      // Growth goes from 0 to 3, and from 3 to 7.
      ValueType[] items = new ValueType[length = Math.Max( count + 3, count * 2 + 1 )];
      Int32 remaining = count;
      Int32 from = _head;
      while( remaining > 0 )
        {
        Int32 n = Math.Min( _all_items.Length - from, remaining );
        ArrayUtil.Copy( _all_items, from, items, count - remaining, n );
        remaining -= n;
        from = 0;
        }
      // Every new slot gets an instance, so EnqueueNew never hands back an unfilled slot.
      for( Int32 i = count; i < length; i++ )
        items[i] = new ValueType();
      _all_items = items;
      _head = 0;
      _tail = count;
      }

    ValueType vt = _all_items[_tail++];
    if( _tail == length )
      _tail = 0;
    Count++;
    return vt;
    }

  private static readonly ValueType[] s_empty_array = new ValueType[0];
}
