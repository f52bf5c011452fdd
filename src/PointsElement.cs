/// <summary>
/// Element collecting integer points; clearing it empties the list for reuse.
/// </summary>
internal class PointsElement : sg_쬨
{
	private sg_쌉<IntPoint> points = new sg_쌉<IntPoint>();

	internal sg_쌉<IntPoint> GetPoints() => this.points;
	internal override sg_쥏 UIElementType => sg_쥏.뺲;
	internal void AddPoint(int x, int y)
	{
		this.points.빚(new IntPoint(x, y));
	}
	/// <summary>
	/// Copies only base state; the point list of the other element is not copied.
	/// </summary>
	internal override void 옋(sg_쬨 other)
	{
		base.옋(other);
	}
	internal override void 줍()
	{
		base.줍();
		this.points.빚();
	}
}
