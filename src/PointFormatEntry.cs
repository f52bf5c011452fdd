/*
 * Records one rectangle per point, together with the index of the point it belongs to. Draw later
 * fills and outlines each rectangle with that point's varied format, or with the series format
 * when the point has none. Reset clears the list and asks for room before a new run of Add calls.
 * Draw reads the category's data points each time it runs.
 */
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal struct PointFormatEntry
{
    /// <summary>
    /// The default value, with empty bounds and index 0; Add works on a local copy, so this static
    /// field itself never changes.
    /// </summary>
    internal static readonly PointFormatEntry Empty;

    private IntRect _bounds;
    private int _pointIndex;

    internal IntRect Bounds => _bounds;

    internal int PointIndex => _pointIndex;

    internal void Set(int x, int y, int width, int height, int pointIndex)
    {
        _bounds = new IntRect(x, y, width, height);
        _pointIndex = pointIndex;
    }

    internal class PointFormatList
    {
        private readonly Element.CategoryRenderer _category;
        private readonly FastList<PointFormatEntry> _entries;

        internal PointFormatList(Element.CategoryRenderer category)
        {
            _category = category;
            _entries = new FastList<PointFormatEntry>();
        }

        internal PointFormatEntry this[int index] => _entries.GetItem(index);

        internal int Count => _entries.GetCount();

        internal void Clear()
        {
            _entries.RemoveAll();
        }

        /// <summary>
        /// Clears the list, then asks it for room for capacity entries.
        /// </summary>
        internal void Reset(int capacity)
        {
            Clear();
            _entries.EnsureCapacity(capacity);
        }

        /// <summary>
        /// Does nothing when the list is empty. The series fill and line are fetched once and used
        /// for every point whose varied format is null.
        /// </summary>
        internal void Draw(ChartRenderState pass)
        {
            int count = Count;
            if (count > 0)
            {
                RenderContext context = pass.Renderer;
                ChartSeries2.SeriesData.DataPoint.DataPointCollection points = _category.DataPoints;
                IChartFormat defaultFormat = points.GetSeriesFormat();
                IFillFormat defaultFill = defaultFormat.Fill;
                ILineFormat defaultLine = defaultFormat.Line;
                for (int i = 0; i < count; i++)
                {
                    PointFormatEntry entry = _entries.GetItem(i);
                    IFillFormat fill;
                    ILineFormat line;
                    IChartFormat format = points.GetVariedFormat(entry.PointIndex, true, false, false);
                    if (format != null)
                    {
                        fill = format.Fill;
                        line = format.Line;
                    }
                    else
                    {
                        fill = defaultFill;
                        line = defaultLine;
                    }
                    IntRect bounds = entry.Bounds;
                    // The brush is built for the entry's own bounds, and each entry gets its own
                    // pen.
                    RenderBrush drawFill = pass.CreateBrush(fill, bounds, true);
                    RenderPen drawLine = pass.CreatePen(line);
                    context.FillShape(drawFill, drawLine, bounds);
                }
            }
        }

        internal void Add(int x, int y, int width, int height, int pointIndex)
        {
            PointFormatEntry entry = PointFormatEntry.Empty;
            entry.Set(x, y, width, height, pointIndex);
            _entries.Add(entry);
        }
    }
}
