/// <summary>
/// Groups consecutive segments that share a pen and width into runs, each a start Index and segment
/// Count into a point array. BorderRunBuilder.Add takes one segment per call and extends the last
/// run when the pen and width match. Flush gives the runs added since the previous flush one shared
/// snapshot of the point list, then restarts indexing at zero. Each run draws its slice as a curve
/// when it has a width, else as a point range.
/// </summary>
internal class BorderRun
{
	internal class BorderRunBuilder
	{
		private FastList<BorderRun> runs;

		private BorderRun lastRun;

		private int flushedCount;

		private int pointIndex;

		internal int Count => runs.GetCount();

		internal BorderRunBuilder()
		{
			runs = new FastList<BorderRun>();
		}

		internal void Add(RenderPen pen, float scaledWidth)
		{
			// Width must match exactly as a float; adds of (A, 1), (A, 1), (B, 1) yield a run at
			// Index 0 with Count 2 and one at Index 2 with Count 1.
			if (lastRun != null && RenderColors.PensEqual(lastRun.Pen, pen) && lastRun.Width == scaledWidth)
			{
				BorderRun run = lastRun;
				int lineCount = run.Count;
				run.Count = lineCount + 1;
			}
			else
			{
				BorderRun newRun = new BorderRun();
				runs.Add(newRun);
				newRun.Pen = pen;
				newRun.Width = scaledWidth;
				newRun.Count = 1;
				newRun.Index = pointIndex;
				lastRun = newRun;
			}
			pointIndex++;
		}

		internal void Flush(FastList<PixelPoint> points)
		{
			PixelPoint[] cachedPoints = null;
			for (int index = flushedCount; index < Count; index++)
			{
				if (cachedPoints == null)
				{
					cachedPoints = points.ToArray();
				}
				runs.GetItem(index).Points = cachedPoints;
			}
			flushedCount = Count;
			pointIndex = 0;
			// Clearing lastRun keeps the next batch from extending a run whose points belong to
			// the previous snapshot.
			lastRun = null;
		}

		internal void Draw(RenderContext graphics, IntRect bounds)
		{
			for (int index = 0; index < Count; index++)
			{
				runs.GetItem(index).Draw(graphics, bounds);
			}
		}

		internal void Reset()
		{
			runs.RemoveAll();
			lastRun = null;
			pointIndex = 0;
			flushedCount = 0;
		}
	}

	private RenderPen pen;

	private PixelPoint[] points;

	private int count;

	private int index;

	private float width;

	internal bool HasWidth => width != 0f;

	internal int Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal RenderPen Pen
	{
		get
		{
			return pen;
		}
		set
		{
			pen = value;
		}
	}

	internal PixelPoint[] Points
	{
		get
		{
			return points;
		}
		set
		{
			points = value;
		}
	}

	internal float Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	internal void Draw(RenderContext graphics, IntRect bounds)
	{
		if (HasWidth)
		{
			graphics.DrawCurve(pen, points, index, count, width, bounds);
		}
		else
		{
			graphics.DrawPointRange(pen, points, index, count + 1);
		}
	}
}
