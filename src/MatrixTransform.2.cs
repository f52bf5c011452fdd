/*
 * Accumulates 2D transforms into one Matrix3x2 and applies it to PlotPoint arrays. Each step is
 * multiplied on the right, so with System.Numerics row vectors it takes effect after the earlier
 * steps.
 */
using System.Numerics;

internal class MatrixTransform : Transform2D
{
	/// <summary>
	/// The matrix starts all zero, so Identity must be called before any other step, or every point
	/// maps to the origin.
	/// </summary>
	private Matrix3x2 matrix;

	internal override void Reset()
	{
	}

	internal override void Identity()
	{
		this.matrix = Matrix3x2.Identity;
	}

	internal override void RotateAround(double angle, double x, double y)
	{
		Vector2 center = VectorHelper.ToVector(x, y);
		// Moves the center to the origin, rotates, then moves it back, so the point (x, y) stays
		// fixed.
		Matrix3x2 rotation = Matrix3x2.CreateTranslation(-center) * Matrix3x2.CreateRotation(AngleHelper.ToRadians(ConvertHelper.ToSingle(angle))) * Matrix3x2.CreateTranslation(center);
		this.matrix *= rotation;
	}

	internal override void Translate(double x, double y)
	{
		this.matrix *= Matrix3x2.CreateTranslation(VectorHelper.ToVector(x, y));
	}

	internal override void TransformPoints(PlotPoint[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			Vector2 vector = Vector2.Transform(new Vector2(points[i].X(), points[i].Y()), this.matrix);
			points[i] = new PlotPoint(vector.X, vector.Y);
		}
	}
}
