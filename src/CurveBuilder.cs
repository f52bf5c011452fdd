/// <summary>
/// Turns a run of control points into a dense polyline along a cardinal spline. AddCurve clears
/// output and walks the points four at a time, calling AddSegment for each span with its neighbors
/// as tangent sources; it wraps around when closed and repeats end points when open. AddSegment
/// evaluates the cubic Hermite polynomial for one span at evenly spaced parameters and appends only
/// the pieces whose bounding box meets clip, so output can hold several separate runs.
/// </summary>
internal class CurveBuilder
{
    /// <summary>
    /// Handles 0, 1 and 2 points separately: 0 leaves output empty and 1 adds just that point.
    /// points must hold indexes offset through offset + count - 1.
    /// </summary>
    internal static void AddCurve(ref StructList<PixelPoint> output, PixelPoint[] points, int offset, int count, double tension, bool closed, IntRect clip)
    {
        output.Clear();
        if (count == 1)
        {
            output.Add(points[offset]);
            return;
        }

        if (count != 0)
        {
            if (count != 2)
            {
                // Open curves use the first point as its own previous neighbor and the last as its
                // own next. Closed curves use the opposite end instead, and the final call adds
                // the span from the last point back to the first.
                CurveBuilder.AddSegment(ref output, points[offset + (closed ? (count - 1) : 0)], points[offset], points[offset + 1], points[offset + 2], tension, clip);
                for (int i = 1; i < count - 2; i++)
                {
                    CurveBuilder.AddSegment(ref output, points[offset + i - 1], points[offset + i], points[offset + i + 1], points[offset + i + 2], tension, clip);
                }
                CurveBuilder.AddSegment(ref output, points[offset + count - 3], points[offset + count - 2], points[offset + count - 1], points[offset + (closed ? 0 : (count - 1))], tension, clip);
                if (closed)
                {
                    CurveBuilder.AddSegment(ref output, points[offset + count - 2], points[offset + count - 1], points[offset], points[offset + 1], tension, clip);
                    return;
                }
            }
            else
            {
                // With two points the first point is added explicitly. An open curve uses each end
                // as its own neighbor, which makes both tangents parallel to the chord and the
                // span straight; a closed curve traces the pair out and back.
                output.Add(points[offset]);
                if (!closed)
                {
                    CurveBuilder.AddSegment(ref output, points[offset], points[offset], points[offset + 1], points[offset + 1], tension, clip);
                    return;
                }

                CurveBuilder.AddSegment(ref output, points[offset + 1], points[offset], points[offset + 1], points[offset], tension, clip);
                CurveBuilder.AddSegment(ref output, points[offset], points[offset + 1], points[offset], points[offset + 1], tension, clip);
            }
        }
    }

    private static void AddSegment(ref StructList<PixelPoint> output, PixelPoint previous, PixelPoint start, PixelPoint end, PixelPoint next, double tension, IntRect clip)
    {
        // Each tangent is tension times the chord between that point's neighbors, the cardinal
        // spline rule. The coefficient pairs below are the Hermite basis expanded into power form,
        // so t = 0 gives start and t = 1 gives end.
        double startTangentX = tension * (double)(end.GetX() - previous.GetX());
        double startTangentY = tension * (double)(end.GetY() - previous.GetY());
        double endTangentX = tension * (double)(next.GetX() - start.GetX());
        double endTangentY = tension * (double)(next.GetY() - start.GetY());
        double cubicX = startTangentX + endTangentX + 2.0 * (double)start.GetX() - 2.0 * (double)end.GetX();
        double cubicY = startTangentY + endTangentY + 2.0 * (double)start.GetY() - 2.0 * (double)end.GetY();
        double quadraticX = -2.0 * startTangentX - endTangentX - 3.0 * (double)start.GetX() + 3.0 * (double)end.GetX();
        double quadraticY = -2.0 * startTangentY - endTangentY - 3.0 * (double)start.GetY() + 3.0 * (double)end.GetY();
        double linearX = startTangentX;
        double linearY = startTangentY;
        double constantX = (double)start.GetX();
        double constantY = (double)start.GetY();
        // Takes four samples per unit of the span's taxicab length. A start and end 3 and 1 apart
        // give 16 samples, a stepSize of 1/15 and t running from 1/15 to 1, so t = 0 is never
        // emitted. An identical start and end give 0 samples and add nothing.
        int steps = (int)System.Math.Round((double)(MathUtil.Abs(start.GetX() - end.GetX()) + MathUtil.Abs(start.GetY() - end.GetY())) * 4.0);
        if (steps > 1)
        {
            double stepSize = 1.0 / (double)(steps - 1);
            PixelPoint lastPoint = default(PixelPoint);
            bool startNewRun = true;
            for (int i = 1; i < steps; i++)
            {
                double t = (double)i * stepSize;
                PixelPoint point = new PixelPoint((int)System.Math.Round(cubicX * t * t * t + quadraticX * t * t + linearX * t + constantX), (int)System.Math.Round(cubicY * t * t * t + quadraticY * t * t + linearY * t + constantY));
                if (i > 1)
                {
                    IntRect segmentBounds = IntRect.FromLTRB(System.Math.Min(lastPoint.GetX(), point.GetX()), System.Math.Min(lastPoint.GetY(), point.GetY()), System.Math.Max(lastPoint.GetX(), point.GetX()), System.Math.Max(lastPoint.GetY(), point.GetY()));
                    // A run restarts after any clipped piece, and the previous sample is re-added
                    // so the visible piece begins where it re-enters the clip.
                    if (clip.IntersectsWith(segmentBounds))
                    {
                        if (startNewRun)
                        {
                            output.Add(lastPoint);
                            startNewRun = false;
                        }
                        output.Add(point);
                    }
                    else
                    {
                        startNewRun = true;
                    }
                }
                lastPoint = point;
            }
        }
    }
}
