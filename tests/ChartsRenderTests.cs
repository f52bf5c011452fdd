using Xunit;

public class ChartsRenderTests
{
	[Fact]
	public void RotateAtTurnsAroundTheCentreAndKeepsItFixed()
	{
		MatrixTransform transform = new MatrixTransform();
		// A quarter turn about (10,10) takes the offset (10,0) to (0,10), so (20,10) lands on
		// (10,20) and the centre stays put.
		transform.RotateAt(90, 10, 10);
		FloatPoint[] points = { new FloatPoint(20f, 10f), new FloatPoint(10f, 10f) };
		transform.TransformPoints(points);
		Assert.Equal(10.0, points[0].X, 4);
		Assert.Equal(20.0, points[0].Y, 4);
		Assert.Equal(10.0, points[1].X, 4);
		Assert.Equal(10.0, points[1].Y, 4);
	}

	[Fact]
	public void LaterOperationsApplyAfterEarlierOnes()
	{
		MatrixTransform transform = new MatrixTransform();
		// Rotating first turns (1,0) into (0,1), then the translate adds 5 to x, giving (5,1).
		transform.Rotate(90);
		transform.Translate(5, 0);
		transform.TransformPoint(1, 0, out double x, out double y);
		Assert.Equal(5.0, x, 4);
		Assert.Equal(1.0, y, 4);
	}
}
