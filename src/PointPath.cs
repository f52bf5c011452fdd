/*
 * Stores polylines and closed outlines as arrays of path points; the nested Collection builds each
 * array and wraps it in a PointPath.
 */
using System.Collections.Generic;

class PointPath
{
	private PathPoint[] points;

	internal class Collection
	{
		private readonly PlotRenderer.Context context;

		private readonly List<PointPath> paths;

		internal void Clear()
		{
			paths.Clear();
		}

		/// <summary>
		/// Clearing first lets the capacity shrink as well as grow, since a list's capacity cannot
		/// go below its count.
		/// </summary>
		internal void Clear(int capacity)
		{
			Clear();
			paths.Capacity = capacity;
		}

		internal void Add(PathPoint[] pathPoints)
		{
			PointPath item = new PointPath();
			item.points = pathPoints;
			paths.Add(item);
		}

		/// <summary>
		/// Lists with fewer than two points are dropped, because they cannot form a path.
		/// </summary>
		internal void Add(List<PathPoint> pathPoints)
		{
			if (pathPoints.Count > 1)
			{
				PathPoint[] array = pathPoints.ToArray();
				Add(array);
			}
		}

		/// <summary>
		/// Joins the upper points forward and the lower points backward into one closed outline;
		/// with three points, the array is u0, u1, u2, l2, l1, l0. Only upper's count is checked,
		/// so lower must hold at least as many points.
		/// </summary>
		internal void Add(List<PathPoint> upper, List<PathPoint> lower)
		{
			int count = upper.Count;
			if (count > 1)
			{
				PathPoint[] array = new PathPoint[count * 2];
				int num = count * 2 - 1;
				for (int i = 0; i < count; i++)
				{
					array[i] = upper[i];
					array[num--] = lower[i];
				}
				Add(array);
			}
		}

		internal Collection(PlotRenderer.Context context)
		{
			this.context = context;
			paths = new List<PointPath>();
		}
	}
}
