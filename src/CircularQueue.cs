/*
 * A growable ring buffer: _mod_len is the head slot, _tail the slot the next Enqueue fills, and
 * Count the items between. Enqueue appends, Push inserts before the head, and DequeueHead removes
 * the head. Clear must run before the first add, because the adders read the array's length.
 */
using System;

internal struct CircularQueue<ValueType>
  where ValueType : new()
{
  private ValueType[] _all_items;
  private Int32 _mod_len;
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
      return _mod_len;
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
    _all_items = s_empty_array;
    _mod_len = 0;
    _tail = 0;
    Count = 0;
    }

  /// <summary>
  /// Steps a position forward with wraparound, starting from NextPosition, and returns false once
  /// it reaches the tail.
  /// </summary>
  internal Boolean GetNextAndIncrement( ref Int32 iPos )
    {
    if( ++iPos == _all_items.Length )
      iPos = 0;

    return unchecked( iPos != _tail );
    }

  internal ValueType GetHead()
    {
    return Count == 0 ? default(ValueType) : _all_items[_mod_len];
    }

  /// <summary>
  /// Returns the last enqueued item, in the slot just before the tail, wrapping to the final slot
  /// when the tail is 0.
  /// </summary>
  internal ValueType GetPrevAfter()
    {
    if( Count == 0 )
      return default(ValueType);

    Int32 tail = _tail - 1;
    return _all_items[tail >= 0 ? tail : _all_items.Length - 1];
    }

  [System.Diagnostics.Conditional("DEBUG")]
  private void AssertInRange()
    {
    }

  internal ValueType DequeueHead()
    {
    if( Count == 0 ) return default(ValueType);
    ValueType vt = _all_items[_mod_len];
    _all_items[_mod_len] = default(ValueType);
    _mod_len = _mod_len == _all_items.Length - 1 ? 0 : _mod_len + 1;
    Count--;
    return vt;
    }

  internal void Enqueue( ValueType vt )
    {
    Int32 length = _all_items.Length;
    if( Count == length )
      length = InternalResize( Count );
    _all_items[_tail++] = vt;
    if( _tail == length )
      _tail = 0;
    Count++;
    }

  internal void ReplaceAtTail( ValueType vt )
    {
    if( Count == 0 || Count != _all_items.Length )
      {
      Enqueue( vt );
      return;
      }
    // When full, the tail equals the head, so vt takes the head slot and the old head is
    // re-enqueued at the back, which triggers a resize.
    ValueType old = _all_items[_tail];
    _all_items[_tail] = vt;
    Enqueue( old );
    }

  internal void Push( ValueType vt )
    {
    Int32 length = _all_items.Length;
    if( Count == length )
      length = InternalResize( Count );

    if( --_mod_len < 0 )
      _mod_len = length - 1;

    _all_items[_mod_len] = vt;
    Count++;
    }

  private Int32 InternalResize( Int32 count )
    {
    // Grows to the larger of count+3 and 2·count+1, so 3 items give 7 slots and 0 give 3; items
    // are copied in order, putting the head at 0 and the tail at count.
    Int32 length = Math.Max( count + 3, count * 2 + 1 );
    ValueType[] items = new ValueType[length];
    Int32 remaining = count;
    Int32 from = _mod_len;
    while( remaining > 0 )
      {
      Int32 n = Math.Min( _all_items.Length - from, remaining );
      ArrayUtil.Copy( _all_items, from, items, count - remaining, n );
      remaining -= n;
      from = 0;
      }
    _all_items = items;
    _mod_len = 0;
    _tail = count;
    return length;
    }

  private static readonly ValueType[] s_empty_array = new ValueType[0];
}
