/// <summary>
/// Keeps a label position along with axis-type and count settings; Reset restores every default,
/// and the overload then sets only the position.
/// </summary>
internal class TickLabelOptions
{

  internal TickLabelOptions( )
  {
    Reset( ) ;
  }
  private sg_퇲 position ;
  private SpreadsheetGear.Charts.AxisType axisType ;
  private int major ;
  private int unit ;
  private int minor ;
  internal bool HasPosition
  {
    get
    {
      // HasPosition is false after construction or a plain Reset, since both store sg_퇲.븹.
      return Position != sg_퇲.븹 ;
    }
  }

  internal sg_퇲 Position
  {
    get
    {
      return position ;
    }
  }

  internal void Reset( )
  {
    position = sg_퇲.븹 ;
    axisType = SpreadsheetGear.Charts.AxisType.Category ;
    major = 0 ;
    unit = 0 ;
    minor = 0 ;
  }

  internal void Reset( sg_퇲 A_0 )
  {
    Reset( ) ;
    position = A_0 ;
  }
}
