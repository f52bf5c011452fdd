/// <summary>
/// UI element that collects integer points in order. AddPoint appends, Initialize empties the list
/// after the base reset, and CopyFrom passes only to the base.
/// </summary>
internal class PointsElement : UIElement
{
	private FastList<IntPoint> points = new FastList<IntPoint>();

	internal FastList<IntPoint> GetPoints() => this.points;
	internal override UIElementKind GetElementKind() => UIElementKind.Points;
	internal void AddPoint(int x, int y)
	{
		this.points.Add(new IntPoint(x, y));
	}
	internal override void CopyFrom(UIElement other)
	{
		base.CopyFrom(other);
	}
	internal override void Initialize()
	{
		base.Initialize();
		this.points.RemoveAll();
	}
}
