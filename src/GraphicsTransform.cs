internal abstract class GraphicsTransform
{
	internal abstract void Dispose();
	internal abstract void Reset();
	internal abstract void RotateAt(double angle, double centerX, double centerY);
	internal abstract void Translate(double x, double y);
	internal abstract void TransformPoints(FloatPoint[] points);
	/// <summary>
	/// Rotates around the rectangle's midpoint; for x 10, width 20 the center x is 20.
	/// </summary>
	internal void RotateAtCenter(double angle, 횮 bounds)
	{
		double centerX = bounds.쑇() + bounds.식() / 2f;
		double centerY = bounds.쎒() + bounds.숨() / 2f;
		this.RotateAt(angle, centerX, centerY);
	}
}
