/*
 * Base for shape views that use framed selection handles and a plain bounds hit test. Initialize
 * must run first, since it caches whether the shape belongs to a chart, and such shapes are never
 * hit.
 */
using SpreadsheetGear.Shapes;

internal abstract class LockableShapeTool : ShapeBase
{
	private bool isPartOfChart;

	internal LockableShapeTool(ShapeBase.ShapeCollection collection) : base(collection)
	{
	}

	internal bool IsPartOfChart()
	{
		return this.isPartOfChart;
	}

	internal override SelectionHandles.HandleMode GetHandleMode()
	{
		return SelectionHandles.HandleMode.Framed;
	}

	internal override bool HitTest(RenderDevice drawingContext, int hitToleranceInPixels, int x, int y)
	{
		return !this.isPartOfChart && GetBounds().Contains(x, y);
	}

	internal override void Initialize(IShape shape)
	{
		base.Initialize(shape);
		this.isPartOfChart = ShapeUtilities.IsPartOfChart(shape);
	}
}
