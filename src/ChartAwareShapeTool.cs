using SpreadsheetGear.Shapes;

/// <summary>
/// Tool that swaps its selection handles for a chart overlay button while the button is shown.
/// </summary>
internal class ChartAwareShapeTool : ShapeBase
{
	private bool showButton;

	internal ChartAwareShapeTool(ShapeBase.ShapeCollection collection) : base(collection)
	{
	}

	internal override SelectionHandles.HandleMode GetHandleMode()
	{
		if (this.showButton)
			return SelectionHandles.HandleMode.Hidden;
		return base.GetHandleMode();
	}

	internal override bool SelectHit(IRenderTarget renderTarget, int hitToleranceInPixels, int x, int y)
	{
		// While the overlay button is shown the shape cannot be selected by clicking.
		if (this.GetHandleMode() == SelectionHandles.HandleMode.Hidden)
			return false;

		// The inflated bounds are a cheap first test; only points inside them pay for building the
		// rotated and flipped path.
		PixelRectangle obj = GetBounds();
		obj.Inflate(hitToleranceInPixels, hitToleranceInPixels);
		bool result = obj.Contains(x, y);
		if (result)
		{
			ShapePath anyShape = renderTarget.CreateShapePath(AutoShapeType.Rectangle);
			try
			{
				renderTarget.BuildPath(anyShape, GetBounds(), this.GetRotation(), this.IsFlippedHorizontally(), this.IsFlippedVertically());
				result = anyShape.ContainsScreenPoint(x, y, hitToleranceInPixels * 2);
			}
			finally
			{
				// The path is released even if building or testing it throws.
				anyShape.Release();
			}
		}
		return result;
	}

	internal override void DrawHandles(RenderContext context)
	{
	}

	internal override void Draw(RenderContext context, ShapeDrawer drawer)
	{
		base.Draw(context, drawer);
		if (this.showButton)
			drawer.GetChartRenderer().GetOverlayRenderer().Draw(context, this);
	}

	internal override void HandleCalculate()
	{
		base.HandleCalculate();
		// The button shows only outside design and layout mode and only when the shape's cell
		// range meets its range bounds, so it is recalculated here rather than at draw time.
		this.showButton = !((ShapeElement)this).IsDesignMode() && !this.IsLayoutMode() && this.GetCellRange().Intersects(this.GetRangeBounds(), true);
	}
}
