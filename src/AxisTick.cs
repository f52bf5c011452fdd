/// <summary>
/// Holds one axis tick's value, two ordering keys and layout measurements, plus a nested list that
/// owns and orders such ticks. A tick's level is the higher of a base level, set only through Set
/// or CopyFrom, and an override level that callers may change; both start at 鈞.비. Set fills every
/// field at once. ResetLayout clears the layout fields and the override but keeps the value, keys
/// and base level. AxisTickList grows by appending, returns ticks by index and sorts them with
/// CompareTo through a private comparer.
/// </summary>
internal class AxisTick
{

  internal AxisTick( )
  {
    baseLevel = 鈞.비 ;
    overrideLevel = 鈞.비 ;
  }
  private double value ;
  private double primaryKey ;
  private double span ;
  private double secondaryKey ;
  private double offset ;
  private double extent ;
  private double spacing ;
  private 鈞 baseLevel ;
  private 鈞 overrideLevel ;
  internal bool IsDefaultLevel => EffectiveLevel == 鈞.비 ;

  internal bool IsSecondLevel => EffectiveLevel == 鈞.빚 ;

  internal bool IsThirdLevel => EffectiveLevel == 鈞.빏 ;

  internal bool IsFourthLevel => EffectiveLevel == 鈞.븹 ;

  internal bool HasSpacing => !double.IsNaN( spacing ) ;

  internal 鈞 EffectiveLevel
  {
    get
    {
      // The larger level by enum order wins, so raising overrideLevel can lift a tick, but setting
      // it below baseLevel has no effect.
      if( baseLevel <= overrideLevel )
        return overrideLevel ;
      return baseLevel ;
    }
  }

  internal 鈞 BaseLevel
  {
    get
    {
      return baseLevel ;
    }
  }

  internal 鈞 OverrideLevel
  {
    get
    {
      return overrideLevel ;
    }
    set
    {
      overrideLevel = value ;
    }
  }

  internal double Value
  {
    get
    {
      return this.value ;
    }
    set
    {
      this.value = value ;
    }
  }

  internal double PrimaryKey
  {
    get
    {
      return primaryKey ;
    }
  }

  internal double Span
  {
    get
    {
      return span ;
    }
  }

  internal double SecondaryKey
  {
    get
    {
      return secondaryKey ;
    }
  }

  internal double Offset
  {
    get
    {
      return offset ;
    }
    set
    {
      offset = value ;
    }
  }

  internal double Extent
  {
    get
    {
      return extent ;
    }
  }

  internal double Spacing
  {
    get
    {
      return spacing ;
    }
    set
    {
      spacing = value ;
    }
  }

  /// <summary>
  /// Offset, extent, spacing and overrideLevel are left as they were, so the copy keeps its own
  /// layout and override.
  /// </summary>
  internal void CopyFrom( AxisTick A_0 )
  {
    value = A_0.value ;
    primaryKey = A_0.primaryKey ;
    span = A_0.span ;
    secondaryKey = A_0.secondaryKey ;
    baseLevel = A_0.baseLevel ;
  }

  internal void Set( double A_0 , double A_1 , double A_2 , double A_3 , double A_4 , double A_5 , double A_6 , 鈞 A_7 , 鈞 A_8 )
  {
    value = A_0 ;
    primaryKey = A_1 ;
    span = A_2 ;
    secondaryKey = A_3 ;
    offset = A_4 ;
    extent = A_5 ;
    spacing = A_6 ;
    baseLevel = A_7 ;
    overrideLevel = A_8 ;
  }

  internal void ResetLayout( )
  {
    // Spacing becomes 0, not NaN, so HasSpacing reads true afterwards.
    offset = extent = spacing = 0 ;
    overrideLevel = 鈞.비 ;
  }

  /// <summary>
  /// Compares base levels first. The two keys count only when both base levels equal 鈞.비, and Value
  /// settles what is left. For two such ticks with PrimaryKey 1 and 2 the result is -1 whatever
  /// their Values, while ticks sharing any other base level are ordered by Value alone.
  /// </summary>
  internal int CompareTo( AxisTick A_0 )
  {
    鈞 a = A_0.BaseLevel ;
    if( BaseLevel < a )
      return -1 ;
    if( BaseLevel > a )
      return 1 ;
    if( BaseLevel == 鈞.비 )
    {
      double b = A_0.PrimaryKey ;
      if( PrimaryKey < b )
        return -1 ;
      if( PrimaryKey > b )
        return 1 ;
      double c = A_0.SecondaryKey ;
      if( SecondaryKey < c )
        return -1 ;
      if( SecondaryKey > c )
        return 1 ;
    }
    double d = A_0.Value ;
    if( Value < d )
      return -1 ;
    if( Value > d )
      return 1 ;
    return 0 ;
  }

  internal enum SortMode
  {
    ByLevel = 0 ,
  }

  internal class AxisTickList
  {

    internal AxisTickList( )
    {
      items = new 咖<AxisTick>( ) ;
    }
    private 咖<AxisTick> items ;

    internal AxisTick this[int A_0] => items[A_0] ;

    internal int Count
    {
      get
      {
        return items.빰() ;
      }
    }

    internal AxisTick Add( )
    {
      AxisTick a = new AxisTick( ) ;
      items.빚( a ) ;
      return a ;
    }

    /// <summary>
    /// A missing index appends a tick at the end rather than at A_0, so with Count 2 a request for
    /// index 5 returns a tick stored at index 2.
    /// </summary>
    internal AxisTick GetOrAdd( int A_0 )
    {
      AxisTick a = TryGet( A_0 ) ;
      if( a == null )
        a = Add( ) ;
      return a ;
    }

    internal AxisTick TryGet( int A_0 )
    {
      if( A_0 >= Count )
        return null ;
      return items[A_0] ;
    }

    internal void RemoveAt( int A_0 )
    {
      items.비( A_0 ) ;
    }

    internal void Sort( AxisTick.SortMode A_0 )
    {
      // Any other mode leaves the order unchanged.
      if( A_0 == AxisTick.SortMode.ByLevel )
        items.븹( new TickComparer( ) ) ;
    }

    private class TickComparer : System.Collections.Generic.IComparer<AxisTick>
    {
      int System.Collections.Generic.IComparer<AxisTick>.Compare( AxisTick A_0 , AxisTick A_1 )
      {
        return A_0.CompareTo( A_1 ) ;
      }
    }
  }
}
