/// <summary>
/// Draws red highlight paths around spreadsheet shapes, keeping one pooled HighlightElement per
/// highlighted shape. AddShape turns the shape's cell bounds into a cell range through the window's
/// view and initializes a new list entry with it. Paint2 removes the previous UI elements before
/// painting the current ones with a red pen.
/// </summary>
class ShapeHighlightLayer : UIElement.ObjectBase
{
	private readonly Window host;
	private readonly HighlightElement.HighlightList elements;

	internal ShapeHighlightLayer(Window window)
	{
		host = window;
		elements = new HighlightElement.HighlightList();
	}

	internal HighlightElement LastElement => elements.Last;

	internal void AddShape(ScaleContext scaler, SpreadsheetGear.Shapes.IShape shapeToHighlight, CellBounds bounds)
	{
		CellRange range = host.View().ToRange(bounds, true, SheetView.Coordinates.Cells);
		elements.Add().Initialize(scaler, shapeToHighlight, range);
	}

	internal override void Paint2(RenderContext g)
	{
		BeginPaint(g, true);
		elements.RemoveUIElements(g, RefreshMode.Partial);
		elements.Paint(g);
		EndPaint(g, true);
	}

	internal override void Reset()
	{
		elements.Reset(0);
	}

	internal class HighlightElement : PathElement, IBoundable
	{
		/// <summary>
		/// Null until Initialize runs and again after Reset; Shape asserts non-null, so read it
		/// only on an initialized element.
		/// </summary>
		private SpreadsheetGear.Shapes.IShape? shape;
		private CellRange range;

		internal SpreadsheetGear.Shapes.IShape Shape => shape!;

		internal override void Reset()
		{
			base.Reset();
			shape = null;
			range = CellRange.Empty;
		}

		internal void Initialize(ScaleContext scaler, SpreadsheetGear.Shapes.IShape shapeToHighlight, CellRange rangeToHighlight)
		{
			shape = shapeToHighlight;
			range = rangeToHighlight;

			// The three points start the scaled amount left of the range and end it past the
			// column after the right edge; with left 10, right 19 and a scaled value of 75, they
			// are (-65, 20), (10, 20) and (10, 95).
			int maxDPIImpact = scaler.Scale(75);
			int left = range.Left();
			int shapeRight = range.Right() + 1;
			int outerLeft = left - maxDPIImpact;

			AddCell(outerLeft, shapeRight);
			AddCell(left, shapeRight);
			AddCell(left, shapeRight + maxDPIImpact);
		}

		BoundingBox IBoundable.GetBoundingBox()
		{
			return new BoundingBox(range.Left(), range.Y());
		}

		internal class HighlightList : UIList<HighlightElement>
		{
			internal override UIElement CreateUIElement()
			{
				return new HighlightElement();
			}

			internal override void Paint(RenderContext g)
			{
				IRenderPen pen = g.Pen(SpreadsheetGear.Colors.Red, false);
				base.Paint(g, pen, null);
			}
		}
	}
}
