/*
 * Stores the rectangle, corner radii and point index of each data label's background, and draws
 * them. PointLabelLayoutCollection is filled through Reset and Add. Draw builds a
 * rounded-rectangle path for each entry and fills and strokes it with the point's varied format,
 * falling back to the series fill and line.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal struct PointLabelLayout
{
	internal static readonly PointLabelLayout Empty;

	private IntRect _bounds;
	private float _radiusX;
	private float _radiusY;
	private int _pointIndex;

	internal int X => _bounds.GetX();

	internal int Y => _bounds.GetY();

	internal int Width => _bounds.GetWidth();

	internal int Height => _bounds.GetHeight();

	internal int PointIndex => _pointIndex;

	internal float RadiusX => _radiusX;

	internal float RadiusY => _radiusY;

	internal void Set(int x, int y, int width, int height, float radiusX, float radiusY, int pointIndex)
	{
		_bounds.SetX(x);
		_bounds.SetY(y);
		_bounds.SetWidth(width);
		_bounds.SetHeight(height);
		_radiusX = radiusX;
		_radiusY = radiusY;
		_pointIndex = pointIndex;
	}

	internal class PointLabelLayoutCollection
	{
		private readonly Element.CategoryRenderer _owner;
		private ValueList<PointLabelLayout> _layouts;

		internal PointLabelLayoutCollection(Element.CategoryRenderer owner)
		{
			_owner = owner;
			_layouts = new ValueList<PointLabelLayout>();
			_layouts.SetEmpty();
		}

		internal PointLabelLayout this[int index] => _layouts[index];

		internal int Count => _layouts.Count;

		internal void Clear()
		{
			_layouts.Clear();
		}

		/// <summary>
		/// Clears the entries, then provisions the list for capacity entries.
		/// </summary>
		internal void Reset(int capacity)
		{
			this.Clear();
			_layouts.ExactlyProvisionFor(capacity);
		}

		internal void Draw(ChartRenderState state)
		{
			int count = this.Count;
			if (count > 0)
			{
				RenderContext renderer = state.Renderer;
				ChartSeries2.SeriesData.DataPoint.DataPointCollection points = _owner.Series.GetPoints();
				ChartFormat seriesFormat = points.GetData().GetStyle().GetFormat();
				IFillFormat seriesFill = ((IChartFormat)seriesFormat).Fill;
				ILineFormat seriesLine = ((IChartFormat)seriesFormat).Line;
				for (int i = 0; i < count; i++)
				{
					PointLabelLayout layout = _layouts[i];
					IFillFormat fill;
					ILineFormat line;
					// Asks only for a point format that varies in fill; null means the series fill
					// and line apply.
					IChartFormat pointFormat = points.GetVariedFormat(layout.PointIndex, true, false, false);
					if (pointFormat != null)
					{
						fill = pointFormat.Fill;
						line = pointFormat.Line;
					}
					else
					{
						fill = seriesFill;
						line = seriesLine;
					}
					int x = layout.X;
					int y = layout.Y;
					int width = layout.Width;
					int height = layout.Height;
					float radiusX = layout.RadiusX;
					float radiusY = layout.RadiusY;
					ShapeCanvas path = renderer.CreatePath();
					// Resets the path in finally, so it is cleared even when building the brush or
					// drawing throws.
					try
					{
						path.DrawRectangle(x, y, width, height, radiusX, radiusY);
						// Builds the brush from the path itself, with inversion on.
						RenderBrush brush = state.CreateBrush(fill, path, true);
						RenderPen pen = state.CreatePen(line);
						renderer.FillPathWithPen(brush, pen, path);
					}
					finally
					{
						path.Reset();
					}
				}
			}
		}

		internal void Add(int x, int y, int width, int height, float radiusX, float radiusY, int pointIndex)
		{
			// Set fills a copy of Empty, and that value is then pushed.
			PointLabelLayout layout = PointLabelLayout.Empty;
			layout.Set(x, y, width, height, radiusX, radiusY, pointIndex);
			_layouts.Push(layout);
		}
	}
}
