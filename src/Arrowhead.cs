/*
 * Describes one arrowhead by style, width and length, aims it with a tip and a tail, and draws it
 * onto a render context. SetPoints turns the two points into an angle in degrees, so it must run
 * before Draw. Draw may first draw a connecting line. It then has GetPoints size the head from the
 * pen width, build an outline pointing up from the tip and rotate it by that angle.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Shapes;

internal partial class Arrowhead {
	private ArrowheadStyle style;
	private ArrowheadWidth width;
	private ArrowheadLength length;
	private PixelPoint tail;
	private PixelPoint tip;
	/// <summary>
	/// Set only by SetPoints, together with tip and tail.
	/// </summary>
	private double angle;
	private bool drawLine;
	/// <summary>
	/// When either offset is non-zero, Draw ends both the line path and the head path with a LineTo
	/// to this point.
	/// </summary>
	private int offsetY;
	private int offsetX;
	private bool enforceMinimumSize;

	[SpecialName]
	private ArrowheadStyle GetStyle() {
		return style;
	}

	[SpecialName]
	private void SetStyle(ArrowheadStyle value) {
		style = value;
	}

	[SpecialName]
	private ArrowheadWidth GetWidth() {
		return width;
	}

	[SpecialName]
	private void SetWidth(ArrowheadWidth value) {
		width = value;
	}

	[SpecialName]
	private ArrowheadLength GetLength() {
		return length;
	}

	[SpecialName]
	private void SetLength(ArrowheadLength value) {
		length = value;
	}

	[SpecialName]
	private PixelPoint GetTail() {
		return tail;
	}

	[SpecialName]
	private void SetTail(PixelPoint value) {
		tail = value;
	}

	[SpecialName]
	private PixelPoint GetTip() {
		return tip;
	}

	[SpecialName]
	private void SetTip(PixelPoint value) {
		tip = value;
	}

	[SpecialName]
	private double GetAngle() {
		return angle;
	}

	[SpecialName]
	private void SetAngle(double value) {
		angle = value;
	}

	[SpecialName]
	private bool GetDrawLine() {
		return drawLine;
	}

	[SpecialName]
	private void SetDrawLine(bool value) {
		drawLine = value;
	}

	[SpecialName]
	private int GetOffsetY() {
		return offsetY;
	}

	[SpecialName]
	private void SetOffsetY(int value) {
		offsetY = value;
	}

	[SpecialName]
	private int GetOffsetX() {
		return offsetX;
	}

	[SpecialName]
	private void SetOffsetX(int value) {
		offsetX = value;
	}

	[SpecialName]
	private bool GetEnforceMinimumSize() {
		return enforceMinimumSize;
	}

	[SpecialName]
	private void SetEnforceMinimumSize(bool value) {
		enforceMinimumSize = value;
	}

	internal Arrowhead(ArrowheadStyle style, ArrowheadWidth width, ArrowheadLength length, bool drawLine, bool enforceMinimumSize)
	{
		Reset(style, width, length, drawLine, enforceMinimumSize);
	}

	internal void Reset(ArrowheadStyle style, ArrowheadWidth width, ArrowheadLength length, bool drawLine, bool enforceMinimumSize)
	{
		SetStyle(style);
		SetWidth(width);
		SetLength(length);
		SetDrawLine(drawLine);
		SetEnforceMinimumSize(enforceMinimumSize);
	}

	internal void SetPoints(PixelPoint tip, PixelPoint tail)
	{
		SetTip(tip);
		SetTail(tail);
		SetAngle(ComputeAngle(GetTip(), GetTail()));
	}

	internal void Draw(RenderContext context, RenderBrush fill, RenderPen pen)
	{
		// Heads other than None, Diamond and Oval end the line short of the tip by the pen width,
		// scaled as MoveTowards does, so the line stops at the base of the head.
		if (GetDrawLine())
		{
			ShapeCanvas linePath = context.CreatePath();
			try
			{
				// The state is popped and the path reset in finally, so a failure while drawing
				// still restores the context.
				context.PushState();
				PixelPoint lineEnd;
				switch (GetStyle())
				{
				default:
					lineEnd = Arrowhead.ArrowheadPair.MoveTowards(GetTip(), GetTail(), (int)pen.GetWidth(), this);
					break;
				case ArrowheadStyle.None:
				case ArrowheadStyle.Diamond:
				case ArrowheadStyle.Oval:
					lineEnd = GetTip();
					break;
				}
				linePath.DrawLine(GetTail(), lineEnd);
				if (GetOffsetX() != 0 || GetOffsetY() != 0)
				{
					linePath.LineTo(GetOffsetX(), GetOffsetY());
				}
				context.FillPathWithPen(fill, pen, linePath);
			}
			finally
			{
				context.PopState();
				linePath.Reset();
			}
		}
		ShapeCanvas path = context.CreatePath();
		try
		{
			context.PushState();
			PixelPoint[] points = GetPoints(context, pen, out var arrowWidth, out var arrowLength);
			switch (GetStyle())
			{
			// Styles with no case here, None among them, return at this point; the finally block
			// still pops the state.
			default:
				return;
			case ArrowheadStyle.Oval:
			{
				// The ellipse is centred on the tip, arrowWidth wide and arrowLength high, and is
				// filled with the brush only.
				int x = GetTip().GetX();
				int y = GetTip().GetY();
				int halfWidth = arrowWidth / 2;
				int halfLength = arrowLength / 2;
				path.AddEllipse(new IntRect(x - halfWidth, y - halfLength, arrowWidth, arrowLength));
				path.AddArc(GetAngle(), x, y);
				context.FillPathWithPen(fill, null, path);
				break;
			}
			case ArrowheadStyle.Triangle:
			case ArrowheadStyle.Open:
			case ArrowheadStyle.Stealth:
			case ArrowheadStyle.Diamond:
			{
				// Open heads are stroked with the pen and left unfilled; the other shapes are
				// filled with the brush and no pen.
				bool filled = !(GetStyle() == ArrowheadStyle.Open);
				path.DrawCurve(points, filled);
				if (GetOffsetX() != 0 || GetOffsetY() != 0)
				{
					path.LineTo(GetOffsetX(), GetOffsetY());
				}
				if (filled)
				{
					context.FillPathWithPen(fill, null, path);
					break;
				}
				context.FillPathWithPen(null, pen, path);
				break;
			}
			}
		}
		finally
		{
			context.PopState();
			path.Reset();
		}
	}

	private void GetSize(RenderContext context, RenderPen pen, out int arrowWidth, out int arrowLength)
	{
		ComputeSize(context.GetDevice(), GetWidth(), GetLength(), (double)pen.GetWidth(), out arrowWidth, out arrowLength);
	}

	/// <summary>
	/// Multiplies the line width by a factor: Narrow 2, Wide 5, otherwise 3 for width; Short 2,
	/// Long 5, otherwise 3 for length. The results are rounded. Example: line width 4 with Wide and
	/// Short gives 20 by 8. With enforceMinimumSize, a thinner line counts as 2 points in device
	/// pixels.
	/// </summary>
	private void ComputeSize(RenderDevice units, ArrowheadWidth width, ArrowheadLength length, double lineWidth, out int arrowWidth, out int arrowLength)
	{
		double widthFactor;
		switch (width)
		{
		default:
			widthFactor = 3.0;
			break;
		case ArrowheadWidth.Narrow:
			widthFactor = 2.0;
			break;
		case ArrowheadWidth.Wide:
			widthFactor = 5.0;
			break;
		}
		double lengthFactor;
		switch (length)
		{
		default:
			lengthFactor = 3.0;
			break;
		case ArrowheadLength.Short:
			lengthFactor = 2.0;
			break;
		case ArrowheadLength.Long:
			lengthFactor = 5.0;
			break;
		}
		if (GetEnforceMinimumSize())
		{
			lineWidth = Math.Max(lineWidth, (double)units.PointsToPixelsX(2.0));
		}
		arrowWidth = (int)Math.Round(widthFactor * lineWidth);
		arrowLength = (int)Math.Round(lengthFactor * lineWidth);
	}

	/// <summary>
	/// Builds the outline pointing up, with its base arrowLength below the tip, then rotates it
	/// about the tip. Example: a Triangle 6 wide and 6 long at tip (10,10) gives (7,16), (10,10)
	/// and (13,16) before rotation. Oval and the remaining styles return null.
	/// </summary>
	private PixelPoint[] GetPoints(RenderContext context, RenderPen pen, out int arrowWidth, out int arrowLength)
	{
		GetSize(context, pen, out arrowWidth, out arrowLength);
		int x = GetTip().GetX();
		int y = GetTip().GetY();
		PixelPoint[] points;
		switch (GetStyle())
		{
		default:
			points = null;
			break;
		case ArrowheadStyle.Triangle:
		{
			int halfWidth = arrowWidth / 2;
			points = new PixelPoint[3]
			{
				new PixelPoint(x - halfWidth, y + arrowLength),
				GetTip(),
				new PixelPoint(x + halfWidth, y + arrowLength)
			};
			break;
		}
		case ArrowheadStyle.Open:
		{
			// Spreads wider than half the width. For pens over 2 pixels, all three points, the tip
			// included, move down by penWidth - 1 before rotating.
			int halfWidth = (int)((double)arrowWidth / 1.75);
			points = new PixelPoint[3]
			{
				new PixelPoint(x - halfWidth, y + arrowLength),
				GetTip(),
				new PixelPoint(x + halfWidth, y + arrowLength)
			};
			int penWidth = (int)pen.GetWidth();
			if (penWidth > 2)
			{
				for (int i = 0; i < points.Length; i++)
				{
					points[i].SetY(points[i].GetY() + penWidth - 1);
				}
			}
			break;
		}
		case ArrowheadStyle.Stealth:
		{
			// The fourth point lies on the axis at 67% of the length, which notches the base
			// toward the tip.
			int halfWidth = arrowWidth / 2;
			points = new PixelPoint[4]
			{
				new PixelPoint(x - halfWidth, y + arrowLength),
				GetTip(),
				new PixelPoint(x + halfWidth, y + arrowLength),
				new PixelPoint(x, y + (int)((double)arrowLength * 0.67))
			};
			break;
		}
		case ArrowheadStyle.Diamond:
		{
			// The diamond is centred on the tip rather than extending back from it.
			int halfWidth = arrowWidth / 2;
			int halfLength = arrowLength / 2;
			points = new PixelPoint[4]
			{
				new PixelPoint(x, y + halfLength),
				new PixelPoint(x - halfWidth, y),
				new PixelPoint(x, y - halfLength),
				new PixelPoint(x + halfWidth, y)
			};
			break;
		}
		}
		if (points != null)
		{
			Rotate(points, GetTip(), GetAngle());
		}
		return points;
	}

	/// <summary>
	/// Rotates clockwise on screen, where Y grows downward, and truncates the results. An angle of
	/// 0 or 360 skips the work, and points equal to the center are left as they are.
	/// </summary>
	private static void Rotate(PixelPoint[] points, PixelPoint center, double degrees)
	{
		if (degrees != 0.0 && !(degrees == 360.0))
		{
			double radians = degrees * (Math.PI / 180.0);
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			for (int i = 0; i < points.Length; i++)
			{
				PixelPoint point = points[i];
				if (!center.Equals((object)point))
				{
					int pointX = point.GetX();
					int pointY = point.GetY();
					int centerX = center.GetX();
					int centerY = center.GetY();
					point.SetX((int)(cos * (double)(pointX - centerX) - sin * (double)(pointY - centerY) + (double)centerX));
					point.SetY((int)(sin * (double)(pointX - centerX) + cos * (double)(pointY - centerY) + (double)centerY));
					points[i] = point;
				}
			}
		}
	}

	/// <summary>
	/// Gives the direction from tail to tip in degrees clockwise from up, matching GetPoints'
	/// upward outline. A vertical pair gives 0 when the tip is above or level with the tail and 180
	/// when it is below. A horizontal pair gives 90 toward the right and 270 toward the left.
	/// Example: tip (10,0) and tail (0,10) give atan2 = 45, then 90 - 45 = 45.
	/// </summary>
	private double ComputeAngle(PixelPoint tip, PixelPoint tail)
	{
		float dx = MathUtil.Abs(tip.GetX() - tail.GetX());
		float dy = MathUtil.Abs(tip.GetY() - tail.GetY());
		double result;
		if (dx == 0.0)
		{
			result = ((!(tip.GetY() > tail.GetY())) ? 0.0 : 180.0);
		}
		else if (dy == 0.0)
		{
			result = ((!(tip.GetX() > tail.GetX())) ? 270.0 : 90.0);
		}
		else
		{
			result = Math.Atan2(dy, dx) * 180.0 / Math.PI;
			if (tip.GetX() < tail.GetX() && tip.GetY() < tail.GetY())
			{
				result = 270.0 + result;
			}
			else if (tip.GetX() > tail.GetX() && tip.GetY() > tail.GetY())
			{
				result = 90.0 + result;
			}
			else if (tip.GetX() < tail.GetX() && tip.GetY() > tail.GetY())
			{
				result = 270.0 - result;
			}
			else if (tip.GetX() > tail.GetX() && tip.GetY() < tail.GetY())
			{
				result = 90.0 - result;
			}
		}
		return result;
	}
}
