using System;
using System.Collections.Generic;

/// <summary>
/// Mutable struct list. A default instance has no array, so SetEmpty, CreateArray or UseArray must
/// run first. Copies share the array but keep their own m_top.
/// </summary>
internal struct ValueList<Type>
{
  // Array of all our objects. 
  private Type[] m_all_items;
  // m_top == -1 to track not-built-yet.  
  private Int32 m_top;

  internal Type this[Int32 index]
    {
    get
      {
      return m_all_items[index];
      }
    set
      {
      m_all_items[index] = value;
      }
    }

  internal void SetNull()
    {
    // Only sets the flag. The array stays, and Count reads -1.
    m_top = -1;
    }

  internal Boolean IsNull
    {
    get
      {
      return m_top == -1;
      }
    }

  internal Int32 Capacity
    {
    get
      {
      return m_all_items.Length;
      }
    }

  internal Int32 Count
    {
    get
      {
      return m_top;
      }
    // Shrinking clears the dropped slots, so a later grow reads default there unless the array
    // came from UseArray.
    set
      {
      if( value > m_top )
        {
        if( value > m_all_items.Length )
          InternalStackResize( value );

        m_top = value;
        }
      else if( value < m_top )
        {
        ArrayHelper<Type>.Clear( m_all_items, value, m_top - value );
        m_top = value;
        }
      }
    }

  internal Type[] AllItems
    {
    get
      {
      return m_all_items;
      }
    }

  internal bool IsValid
    {
    get
      {
      return !(
        this.m_all_items == null ||
        this.m_top < 0 ||
        this.m_top > this.m_all_items.Length);
      }
    }

  internal void SetEmpty()
    {
    m_all_items = s_empty_array;
    m_top = 0;
    }

  internal void UseArray( Type[] array, Int32 count )
    {
    // Adopts the caller's array without copying, so both sides see later writes until a resize
    // replaces it.
    m_all_items = array;
    m_top = count;
    }

  internal void CreateArray( Int32 cInit )
    {
    m_all_items = cInit > 0 ? new Type[cInit] : s_empty_array;
    m_top = 0;
    }

  internal void Push( Type t )
    {
    if( m_top == m_all_items.Length )
      InternalStackResize( 0 );

    m_all_items[m_top++] = t;
    }

  internal void Push( Type[] src, Int32 srcStart, Int32 srcLength )
    {
    if( ( m_top + srcLength ) > m_all_items.Length )
      InternalStackResize( m_top + srcLength );

    ArrayHelper<Type>.Copy( src, srcStart, m_all_items, m_top, srcLength );
    m_top += srcLength;
    }

  internal void Clear()
    {
    if( m_top != 0 )
      {
      ArrayHelper<Type>.Clear( m_all_items, 0, m_top );
      m_top = 0;
      }
    }

  internal void ReduceCapacityTo( Int64 capacity )
    {
    // Reallocates whenever the length differs, including when growing, and always leaves the list
    // empty.
    if( m_all_items.Length != capacity )
      m_all_items = capacity != 0 ? new Type[capacity] : s_empty_array;
    else if( m_top != 0 )
      ArrayHelper<Type>.Clear( m_all_items, 0, m_top );

    m_top = 0;
    }

  #region STL Stack Implmentation.

  internal void ExactlyProvisionFor( Int32 extra )
    {
    // The new length is the larger of extra and m_top * 2 + 1: m_top 10 with extra 12 gives 21.
    if( extra > m_all_items.Length )
      InternalStackResize( extra );
    }

  internal System.Collections.IEnumerator GetEnumerator()
    {
    // Enumerates a snapshot, so later changes to the list do not affect it.
    Type[] xcopy = new Type[m_top];
    ArrayHelper<Type>.Copy( m_all_items, 0, xcopy, 0, xcopy.Length );
    return xcopy.GetEnumerator();
    }

  internal void Insert( Int32 i, Type t )
    {
    if( m_top == m_all_items.Length )
      InternalStackResize( 0 );

    Int32 move_count = m_top - i;
    Type[] items = m_all_items;

    if( move_count != 0 )
      ArrayHelper<Type>.Copy( items, i, items, i + 1, move_count );

    items[i] = t;
    m_top++;
    }

  internal void Enqueue( Type t )
    {
    Push( t );
    }

  internal Type Pop()
    {
    // There is no empty check. The vacated slot is cleared to drop the reference.
    Type t = m_all_items[--m_top];
    m_all_items[m_top] = default(Type);
    return t;
    }

  internal void Remove( Type t )
    {
    // Matches by reference identity and removes only the first match. Value-type items never match
    // because each is boxed separately.
    Int32 i = 0;
    while( i < m_top )
      {
      if( Object.ReferenceEquals( m_all_items[i], t ) )
        {
        RemoveAt( i );
        return;
        }
      i++;
      }
    }

  internal Boolean Contains( Type t )
    {
    return Locate( t ) >= 0;
    }

  internal Int32 Locate( Type t )
    {
    // Elements from the start and the end meet at the middle.
    Type[] items = m_all_items;
    // Returns the first match reached while scanning alternately from both ends, which is not
    // necessarily the lowest index. In B A A, a search for A returns 2.
    Int32 p = 0;
    Int32 q = Count - 1;

    while( p < q )
      {
      if( Object.ReferenceEquals( t, items[p] ) )
        return p;
      p++;
      if( Object.ReferenceEquals( t, items[q] ) )
        return q;
      q--;
      }
    if( p == q && Object.ReferenceEquals( t, items[p] ) )
      return p;
    return -1;
    }

  internal Int32 RelativeTo( Type t )
    {
    // t must be present. There is no not-found result, and the loop has no exit other than a
    // match.
    Type[] arr = m_all_items;

    Int32 u = 0;
    Int32 k = Count - 1;

    while( true )
      {
      if( Object.ReferenceEquals( t, arr[u] ) )
        return u;
      u++;
      if( Object.ReferenceEquals( t, arr[k] ) )
        return k;
      k--;
      }
    }

  internal void RemoveAt( Int32 index )
    {
    Int32 num = Count - index - 1;
    Type[] items = m_all_items;

    if( num != 0 )
      ArrayHelper<Type>.Copy( items, index + 1, items, index, num );

    // After the shift this clears the former last slot.
    items[index + num] = default(Type);
    m_top--;
    }

  internal void RemoveRange( Int32 index, Int32 count )
    {
    if( count != 0 )
      {
      Int32 num = Count - ( index + count );
      Type[] items = m_all_items;

      if( num != 0 )
        ArrayHelper<Type>.Copy( items, index + count, items, index, num );

      ArrayHelper<Type>.Clear( items, index + num, count );
      m_top -= count;
      }
    }

  internal void Sort()
    {
    SortHelper.Sort<Type>( m_all_items, 0, m_top, Comparer<Type>.Default, true );
    }

  internal void Sort( IComparer<Type> comparer )
    {
    SortHelper.Sort<Type>( m_all_items, 0, m_top, comparer, true );
    }

  internal Type[] ToArray()
    {
    Type[] arr = new Type[m_top];
    ArrayHelper<Type>.Copy( m_all_items, 0, arr, 0, arr.Length );
    return arr;
    }

  internal void TrimToFit()
    {
    // Shrinks only when the array is longer than twice the count plus one: m_top 4 with length 20
    // gives 9.
    Int32 exactly_double_el = m_top * 2 + 1;
    if( exactly_double_el < m_all_items.Length )
      {
      Type[] arr = new Type[exactly_double_el];
      if( m_top != 0 )
        ArrayHelper<Type>.Copy( m_all_items, 0, arr, 0, m_top );
      m_all_items = arr;
      }
    }

  private void InternalStackResize( Int32 ideal_cInit = 0 )
    {
    // Grows to at least twice the count plus one, so an empty list goes to 1 and 3 goes to 7.
    Int32 new_count = Math.Max( ideal_cInit, m_top * 2 + 1 );
    Type[] new_items = new Type[new_count];

    if( m_top != 0 )
      ArrayHelper<Type>.Copy( m_all_items, 0, new_items, 0, m_top );

    m_all_items = new_items;
    }

  private static readonly Type[] s_empty_array = new Type[0];

  #endregion
}
