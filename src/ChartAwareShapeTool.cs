using SpreadsheetGear.Shapes;

/// <summary>
/// The view of a shape group (ShapeBase.ShapeCollection.AddShape makes one for ShapeType.Group). A
/// group draws nothing itself; it is hit through its rotated and flipped frame.
/// </summary>
internal class ChartAwareShapeTool : ShapeBase
{
	internal ChartAwareShapeTool(ShapeBase.ShapeCollection collection) : base(collection)
	{
	}

	internal override bool HitTest(RenderDevice device, int tolerance, int x, int y)
	{
		// The inflated bounds are a cheap first test; only points inside them pay for building the
		// rotated and flipped path.
		IntRect bounds = GetBounds();
		bounds.Inflate(tolerance, tolerance);
		bool result = bounds.Contains(x, y);
		if (result)
		{
			ShapeCanvas path = device.CreateAutoShapeCanvas(AutoShapeType.Rectangle);
			try
			{
				device.DrawCanvas(path, GetBounds(), GetRotation(), IsFlippedHorizontally(), IsFlippedVertically());
				// The point must lie within twice the tolerance of the frame's outline.
				result = path.OutlineContains(x, y, tolerance * 2);
			}
			finally
			{
				// The path is released even if building or testing it throws.
				path.Reset();
			}
		}
		return result;
	}

	internal override void DrawContent(RenderContext context)
	{
	}
}
