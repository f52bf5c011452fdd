using System;
using System.Collections.Generic;

/// <summary>
/// Holds a ValueList struct in a mutable field so calls change it in place. Making the field
/// readonly, or copying it to a local, would apply changes to a copy.
/// </summary>
internal class ListWrapper<Type>
{
  private ValueList<Type> m_stack = new ValueList<Type>();

  internal Type this[Int32 index]
    {
    get
      {
      return m_stack[index];
      }
    set
      {
      m_stack[index] = value;
      }
    }

  internal Int32 Count
    {
    get
      {
      return m_stack.Count;
      }
    set
      {
      m_stack.Count = value;
      }
    }

  internal Type[] AllItems
    {
    get
      {
      // This is the backing array, which is longer than Count and replaced when the list grows.
      return m_stack.AllItems;
      }
    }

  internal ListWrapper()
    {
    // A default ValueList has no array, so SetEmpty must run before any use.
    m_stack.SetEmpty();
    }

  internal ListWrapper(Int32 cap)
    {
    m_stack.CreateArray( cap );
    }

  internal void Push( Type t )
    {
    m_stack.Push( t );
    }

  internal void Append( Type[] src, Int32 srcStart, Int32 srcLength )
    {
    m_stack.Push( src, srcStart, srcLength );
    }

  internal void EnsureCapacity( Int32 capacity )
    {
    // capacity is a total length, not extra room.
    m_stack.ExactlyProvisionFor( capacity );
    }

  internal void Clear()
    {
    m_stack.Clear();
    }

  internal void ReduceCapacityTo( Int64 capacity )
    {
    // This also empties the list.
    m_stack.ReduceCapacityTo( capacity );
    }

  internal void Insert( Int32 index, Type t )
    {
    m_stack.Insert( index, t );
    }

  internal void Enqueue( Type t )
    {
    m_stack.Enqueue( t );
    }

  internal Type Pop()
    {
    return m_stack.Pop();
    }

  internal Int32 Locate( Type t )
    {        
    return m_stack.Locate( t );
    }

  internal void Remove( Type t )
    {
    m_stack.Remove( t );
    }

  internal void RemoveAt( Int32 index )
    {
    m_stack.RemoveAt( index );
    }

  internal void RemoveRange( Int32 index, Int32 count )
    {
    m_stack.RemoveRange( index, count );
    }

  internal void Sort(IComparer<Type> comparer)
    {
    m_stack.Sort( comparer );
    }

  internal Type[] ToArray()
    {
    return m_stack.ToArray();
    }

  internal void TrimToFit()
    {
    m_stack.TrimToFit();
    }
}
