/// <summary>
/// Element collecting integer points; clearing it empties the list for reuse.
/// </summary>
internal class PointsElement : UIElement
{
	private 咖<IntPoint> points = new 咖<IntPoint>();

	internal 咖<IntPoint> GetPoints() => this.points;
	internal override UIElementKind 숨() => UIElementKind.Points;
	internal void AddPoint(int x, int y)
	{
		this.points.식(new IntPoint(x, y));
	}
	/// <summary>
	/// Copies only base state; the point list of the other element is not copied.
	/// </summary>
	internal override void CopyFrom(UIElement other)
	{
		base.CopyFrom(other);
	}
	internal override void Initialize()
	{
		base.Initialize();
		this.points.식();
	}
}
