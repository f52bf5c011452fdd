/// <summary>
/// Holds one axis's layout state: a source value, an axis type and three integer counters. Reset
/// restores Category and zeros, and Reset(A_0) then swaps in A_0 as the source.
/// </summary>
internal class AxisLayoutState
{
  private sg_脦 source;
  private SpreadsheetGear.Charts.AxisType axisType;
  private int startIndex;
  private int endIndex;
  private int count;

  internal AxisLayoutState()
  {
    this.Reset();
  }

  internal void Reset()
  {
    this.source = sg_脦.査;
    this.axisType = SpreadsheetGear.Charts.AxisType.Category;
    this.startIndex = 0;
    this.endIndex = 0;
    this.count = 0;
  }

  internal void Reset(sg_脦 A_0)
  {
    this.Reset();
    this.source = A_0;
  }
}
