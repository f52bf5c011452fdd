/// <summary>
/// Draws a small red corner marker for each marked shape. 뽔(device, shape, area) converts a grid
/// rectangle to view pixel bounds through the owner's layout and acquires a pooled ShapeElement
/// that records the shape and lays out three points. Paint releases elements in paint mode, then
/// paints the list as one polyline set with a red brush between SetSurface and ResetSurface. Reset
/// trims the list to empty.
/// </summary>
internal class 䨀 : UIElement.Appearance
{
	internal class ShapeElement : PointsElement, LayerInfo
	{
		internal class ShapeElementList : UIElement.UIList<ShapeElement>
		{
			internal override UIElement CreateUIElement()
			{
				return new ShapeElement();
			}

			internal override void Paint(RenderContext g)
			{
				RenderBrush pen = g.CreateSolidBrush(SpreadsheetGear.Colors.Red, false);
				base.Paint(g, pen, null);
			}
		}

		private SpreadsheetGear.Shapes.IShape shape;

		private IntRect anchor;

		private const int MarkerLength = 75;

		[System.Runtime.CompilerServices.SpecialName]
		internal SpreadsheetGear.Shapes.IShape 뽔()
		{
			return shape;
		}

		internal override void Initialize()
		{
			base.Initialize();
			shape = null;
			// Clears the shape and sets the anchor to IntRect.fvz, so an element starts with no
			// shape and no bounds.
			anchor = IntRect.fvz;
		}

		internal void 뽔(RenderDevice device, SpreadsheetGear.Shapes.IShape markedShape, IntRect bounds)
		{
			shape = markedShape;
			anchor = bounds;
			// The 75-twip arm is converted to pixels. For example, if that gives 5 with right=200
			// and top=40, the points are (195,41), (200,41), (200,46): an L hugging the top-right
			// corner one pixel down.
			int num = device.TwipsToPixelsX(MarkerLength);
			int left = anchor.GetRight();
			int num2 = anchor.GetTop();
			int num3 = 1;
			int right = left - num;
			int num4 = num2 + num3;
			int x = left;
			int bottom = num2 + num3;
			int x2 = left;
			int bottom2 = num2 + num3 + num;
			this.AddPoint(right, num4);
			this.AddPoint(x, bottom);
			this.AddPoint(x2, bottom2);
		}

		PixelPoint LayerInfo.뽔()
		{
			// Reports the anchor's right edge and Y as the element's point.
			return new PixelPoint(anchor.GetRight(), anchor.GetY());
		}
	}

	private GridView owner;

	private ShapeElement.ShapeElementList elements;

	internal 䨀(GridView view)
	{
		owner = view;
		this.elements = new ShapeElement.ShapeElementList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeElement 뽔()
	{
		return this.elements.Last();
	}

	internal void 뽔(RenderDevice device, SpreadsheetGear.Shapes.IShape shape, GridRect area)
	{
		IntRect range = owner.GetLayout().GetBounds(area, true, SheetViewLayout.Axis.View);
		this.elements.Acquire().뽔(device, shape, range);
	}

	internal override void Paint(RenderContext context)
	{
		this.SetSurface(context, true);
		this.elements.Release(context, UIElementsMode.Paint);
		this.elements.Paint(context);
		this.ResetSurface(context, true);
	}

	internal override void Reset()
	{
		this.elements.Trim(0);
	}
}
