/*
 * Wraps a System.Numerics Matrix3x2 as a 2D transform that starts as identity. Each rotate or
 * translate call multiplies onto the current matrix, and points are mapped through it.
 */
using System.Numerics;

class MatrixTransform : GraphicsTransform
{
	private Matrix3x2 matrix;

	internal float M11 => matrix.M11;

	internal float M12 => matrix.M12;

	internal float M21 => matrix.M21;

	internal float M22 => matrix.M22;

	internal float M31 => matrix.M31;

	internal float M32 => matrix.M32;

	internal Matrix3x2 Matrix => matrix;

	internal override void Dispose()
	{
	}

	internal override void Reset()
	{
		matrix = Matrix3x2.Identity;
	}

	internal void Rotate(double angle)
	{
		// Degrees become radians, so 90 gives π/2. Multiplying on the right applies the new step
		// after earlier ones, because Matrix3x2 uses row vectors.
		matrix *= Matrix3x2.CreateRotation((float)(angle * System.Math.PI / 180.0));
	}

	internal override void RotateAt(double angle, double x, double y)
	{
		Vector2 center = new Vector2((float)x, (float)y);
		// Moves the center to the origin, rotates, and moves it back. Example: 90 degrees about
		// (1,1) takes (2,1) to (1,2).
		Matrix3x2 rotation = Matrix3x2.CreateTranslation(-center) * Matrix3x2.CreateRotation((float)(angle * System.Math.PI / 180.0)) * Matrix3x2.CreateTranslation(center);
		matrix *= rotation;
	}

	internal override void Translate(double x, double y)
	{
		matrix *= Matrix3x2.CreateTranslation(new Vector2((float)x, (float)y));
	}

	internal void TransformPoint(double x, double y, out double transformedX, out double transformedY)
	{
		Vector2 point = Vector2.Transform(new Vector2((float)x, (float)y), matrix);
		transformedX = point.X;
		transformedY = point.Y;
	}

	internal override void TransformPoints(FloatPoint[] points)
	{
		for (int i = 0; i < points.Length; i++)
		{
			Vector2 point = Vector2.Transform(new Vector2(points[i].X, points[i].Y), matrix);
			points[i] = new FloatPoint(point.X, point.Y);
		}
	}

	public MatrixTransform()
	{
		matrix = Matrix3x2.Identity;
	}
}
