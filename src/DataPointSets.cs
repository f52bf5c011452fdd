/*
 * Holds pixel-point polygons for one category renderer and paints them with that renderer's series
 * format. The Add overloads and AddBand turn point lists into arrays, one DataPointSets per
 * polygon. Draw builds one pen from the format's line and one brush per polygon, then fills and
 * outlines each polygon in list order.
 */
using System.Reflection;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class DataPointSets {
    [DefaultMember("Item")]
    internal class PointSetCollection {
        private readonly Element.CategoryRenderer categoryRenderer;

        private readonly FastList<DataPointSets> sets;

        internal DataPointSets Item(int index) {
            return sets.GetItem(index);
        }

        internal int Count() {
            return sets.GetCount();
        }

        internal void Clear() {
            sets.RemoveAll();
        }

        /// <summary>
        /// Empties the list and reserves room for size polygons.
        /// </summary>
        internal void Reset(int size) {
            Clear();
            sets.EnsureCapacity(size);
        }

        internal void Draw(ChartRenderState painter) {
            int count = Count();
            // With no polygons, the format lookup and pen creation are skipped entirely.
            if (count > 0) {
                RenderContext context = painter.Renderer;
                ChartFormat format = categoryRenderer.Series.GetStyle().GetFormat();
                IFillFormat fill = ((IChartFormat)format).Fill;
                ILineFormat line = ((IChartFormat)format).Line;
                RenderPen lineStyle = painter.CreatePen(line);
                for (int i = 0; i < count; i++) {
                    PixelPoint[] points = sets.GetItem(i).Points();
                    // The brush is created per polygon because CreateBrush receives that polygon's
                    // points.
                    RenderBrush fillStyle = painter.CreateBrush(fill, points, false, true);
                    context.FillAndDrawPolygon(fillStyle, lineStyle, points, 0, points.Length);
                }
            }
        }

        internal void Add(PixelPoint[] points) {
            DataPointSets set = new DataPointSets();
            set.points = points;
            sets.Add(set);
        }

        internal void Add(FastList<PixelPoint> list) {
            // Lists with fewer than two points are dropped without adding a polygon.
            if (list.GetCount() > 1) {
                PixelPoint[] arr = list.ToArray();
                Add(arr);
            }
        }

        /// <summary>
        /// Builds one closed outline: the upper points in order, then the lower points reversed.
        /// For count 3 the array is u0, u1, u2, l2, l1, l0. The lower list must hold at least count
        /// points.
        /// </summary>
        internal void AddBand(FastList<PixelPoint> upper, FastList<PixelPoint> lower) {
            int count = upper.GetCount();
            if (count > 1) {
                PixelPoint[] array = new PixelPoint[count * 2];
                int back = count * 2 - 1;
                for (int i = 0; i < count; i++) {
                    array[i] = upper.GetItem(i);
                    array[back--] = lower.GetItem(i);
                }
                Add(array);
            }
        }

        internal PointSetCollection(Element.CategoryRenderer renderer) {
            categoryRenderer = renderer;
            sets = new FastList<DataPointSets>();
        }
    }

    private PixelPoint[] points;

    internal PixelPoint[] Points() {
        return points;
    }

    internal int Count() {
        return points.Length;
    }
}
