/*
 * Integer line segment between two endpoints, plus a list that stores segments by value and draws
 * them with a pen. Segments are added with Add, their second end can be moved with SetEnd, and the
 * list is redrawn either plainly or with a short perpendicular tick at each segment's second end.
 */
using System.Collections.Generic;

internal struct LineSegment
{
	private int x1;
	private int y1;
	private int x2;
	private int y2;

	internal static readonly LineSegment Empty;

	internal LineSegment(int x1, int y1, int x2, int y2)
	{
		this.x1 = x1;
		this.y1 = y1;
		this.x2 = x2;
		this.y2 = y2;
	}
	/// <summary>
	/// Only a segment with all four coordinates zero is empty, which equals the default and Empty
	/// value.
	/// </summary>
	internal bool IsEmpty() => this.x1 == 0 && this.y1 == 0 && this.x2 == 0 && this.y2 == 0;
	internal int GetX1() => this.x1;
	internal void SetX1(int value)
	{
		this.x1 = value;
	}
	internal int GetX2() => this.x2;
	internal void SetX2(int value)
	{
		this.x2 = value;
	}
	internal int GetY1() => this.y1;
	internal void SetY1(int value)
	{
		this.y1 = value;
	}
	internal int GetY2() => this.y2;
	internal void SetY2(int value)
	{
		this.y2 = value;
	}
	internal void Set(int x1, int y1, int x2, int y2)
	{
		this.x1 = x1;
		this.y1 = y1;
		this.x2 = x2;
		this.y2 = y2;
	}
	/// <summary>
	/// Both ends move by the same amount, so length and direction stay the same.
	/// </summary>
	internal void Offset(int dx, int dy)
	{
		this.x1 += dx;
		this.y1 += dy;
		this.x2 += dx;
		this.y2 += dy;
	}
	internal class LineSegmentList
	{
		private List<LineSegment> segments;
		internal LineSegmentList()
		{
			this.segments = new List<LineSegment>();
		}
		internal LineSegment this[int index] => this.segments[index];
		internal int Count() => this.segments.Count;
		internal void Clear()
		{
			this.segments.Clear();
		}
		/// <summary>
		/// Clearing first matters because setting Capacity below the current Count throws
		/// ArgumentOutOfRangeException. After Clear, any non-negative capacity is accepted.
		/// </summary>
		internal void Reset(int capacity)
		{
			this.Clear();
			this.segments.Capacity = capacity;
		}
		/// <summary>
		/// A null pen draws nothing and does not throw.
		/// </summary>
		internal void Draw(sg_짞 g, GraphicsPen pen)
		{
			if (pen != null)
			{
				int num = this.segments.Count;
				for (int i = 0; i < num; i++)
				{
					g.Line(pen, this.segments[i]);
				}
			}
		}
		/// <summary>
		/// Each segment is drawn and then a tick 2·tickLength long is drawn through its second end.
		/// </summary>
		internal void DrawWithTicks(sg_짞 g, GraphicsPen pen, int tickLength)
		{
			if (pen != null)
			{
				int num = this.segments.Count;
				for (int i = 0; i < num; i++)
				{
					LineSegment segment = this.segments[i];
					g.Line(pen, segment);
					int x1 = segment.GetX1();
					int y1 = segment.GetY1();
					int x2 = segment.GetX2();
					int y2 = segment.GetY2();
					// If x1 equals x2 the tick is horizontal: (4,0)-(4,10) with tickLength 3 gives
					// (1,10)-(7,10). Otherwise it is vertical at x2 from y1-tickLength to
					// y2+tickLength, so (0,5)-(20,5) gives (20,2)-(20,8).
					if (x1 == x2)
					{
						x1 -= tickLength;
						x2 += tickLength;
						y1 = y2;
					}
					else
					{
						y1 -= tickLength;
						y2 += tickLength;
						x1 = x2;
					}
					g.Line(pen, x1, y1, x2, y2);
				}
			}
		}
		internal void Add(int x1, int y1, int x2, int y2)
		{
			LineSegment item = LineSegment.Empty;
			item.Set(x1, y1, x2, y2);
			this.segments.Add(item);
		}
		/// <summary>
		/// The list indexer returns a copy of the struct, so the changed copy must be written back
		/// or the edit is lost.
		/// </summary>
		internal void SetEnd(int index, int x2, int y2)
		{
			LineSegment segment = this.segments[index];
			segment.SetX2(x2);
			segment.SetY2(y2);
			this.segments[index] = segment;
		}
	}
	static LineSegment()
	{
	}
}
