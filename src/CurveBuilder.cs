internal class CurveBuilder
{
    internal static void AddCurve(ref sg_싾<sg_쩢> output, sg_쩢[] points, int offset, int count, double tension, bool closed, sg_쪃 clip)
    {
        // The output is cleared first, so it holds only this curve.
        output.빰();
        if (count == 1)
        {
            output.빰(points[offset]);
            return;
        }

        if (count != 0)
        {
            // With three or more points, each span uses its neighbours for tangents. An open curve
            // repeats its end points as the outer neighbours, and a closed curve wraps around.
            if (count != 2)
            {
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
                // With two points, the open case draws a straight cubic and the closed case draws
                // an out-and-back pair.
                output.빰(points[offset]);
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

    /// <summary>
    /// Adds one cubic Hermite span from start to end, with tangents set by tension times the
    /// neighbour chord. It is sampled and only the parts touching clip are kept.
    /// </summary>
    private static void AddSegment(ref sg_싾<sg_쩢> output, sg_쩢 previous, sg_쩢 start, sg_쩢 end, sg_쩢 next, double tension, sg_쪃 clip)
    {
        double startTangentX = tension * (double)(end.빏() - previous.빏());
        double startTangentY = tension * (double)(end.비() - previous.비());
        double endTangentX = tension * (double)(next.빏() - start.빏());
        double endTangentY = tension * (double)(next.비() - start.비());
        double cubicX = startTangentX + endTangentX + 2.0 * (double)start.빏() - 2.0 * (double)end.빏();
        double cubicY = startTangentY + endTangentY + 2.0 * (double)start.비() - 2.0 * (double)end.비();
        double quadraticX = -2.0 * startTangentX - endTangentX - 3.0 * (double)start.빏() + 3.0 * (double)end.빏();
        double quadraticY = -2.0 * startTangentY - endTangentY - 3.0 * (double)start.비() + 3.0 * (double)end.비();
        double linearX = startTangentX;
        double linearY = startTangentY;
        double constantX = (double)start.빏();
        double constantY = (double)start.비();
        // About four samples per unit of Manhattan distance between the ends. Spans shorter than
        // half a unit give at most one step and add nothing.
        int steps = (int)System.Math.Round((double)(sg_뻈.빥(start.빏() - end.빏()) + sg_뻈.빥(start.비() - end.비())) * 4.0);
        if (steps > 1)
        {
            double stepSize = 1.0 / (double)(steps - 1);
            sg_쩢 lastPoint = sg_쩢.emq;
            bool startNewRun = true;
            for (int i = 1; i < steps; i++)
            {
                double t = (double)i * stepSize;
                sg_쩢 point = new sg_쩢((int)System.Math.Round(cubicX * t * t * t + quadraticX * t * t + linearX * t + constantX), (int)System.Math.Round(cubicY * t * t * t + quadraticY * t * t + linearY * t + constantY));
                if (i > 1)
                {
                    sg_쪃 segmentBounds = sg_쪃.븹(lastPoint, point);
                    if (clip.븹(segmentBounds))
                    {
                        // When a sample pair re-enters the clip area, its first point is emitted
                        // again so that the run starts at the right place.
                        if (startNewRun)
                        {
                            output.빰(lastPoint);
                            startNewRun = false;
                        }
                        output.빰(point);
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
