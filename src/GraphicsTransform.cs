/// <summary>
/// Abstract 2D transform that concrete graphics back ends implement, with a shared helper that
/// rotates about a rectangle's center.
/// </summary>
internal abstract class GraphicsTransform
{
	internal abstract void Dispose();
	internal abstract void Reset();
	internal abstract void RotateAt(double angle, double centerX, double centerY);
	internal abstract void Translate(double x, double y);
	internal abstract void TransformPoints(FloatPoint[] points);
	/// <summary>
	/// The center is the corner plus half the size, for example x 10 width 20 gives 20; RotateAt
	/// then gets the angle unchanged.
	/// </summary>
	internal void RotateAtCenter(double angle, FloatRect bounds)
	{
		double centerX = bounds.GetX() + bounds.GetWidth() / 2f;
		double centerY = bounds.GetY() + bounds.GetHeight() / 2f;
		this.RotateAt(angle, centerX, centerY);
	}
}
