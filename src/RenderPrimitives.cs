using System;

/// <summary>
/// Integer rectangle: origin plus size; Right and Bottom lie just past the last column and row.
/// </summary>
internal struct IntRect
{
	private int x;

	private int y;

	private int width;

	private int height;

	/// <summary>
	/// All zeros.
	/// </summary>
	internal static readonly IntRect fvz;

	internal IntRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// X.
	/// </summary>
	internal int GetX() => x;

	/// <summary>
	/// Y.
	/// </summary>
	internal int GetY() => y;

	/// <summary>
	/// Left, the same as X.
	/// </summary>
	internal int GetLeft() => x;

	/// <summary>
	/// Top, the same as Y.
	/// </summary>
	internal int GetTop() => y;

	/// <summary>
	/// Right: X plus Width.
	/// </summary>
	internal int GetRight() => x + width;

	/// <summary>
	/// Bottom: Y plus Height.
	/// </summary>
	internal int GetBottom() => y + height;

	/// <summary>
	/// Width.
	/// </summary>
	internal int GetWidth() => width;

	/// <summary>
	/// Height.
	/// </summary>
	internal int GetHeight() => height;

	/// <summary>
	/// Sets X.
	/// </summary>
	internal void SetX(int value)
	{
		x = value;
	}

	/// <summary>
	/// Sets Y.
	/// </summary>
	internal void SetY(int value)
	{
		y = value;
	}

	/// <summary>
	/// Sets Width.
	/// </summary>
	internal void SetWidth(int value)
	{
		width = value;
	}

	/// <summary>
	/// Sets Height.
	/// </summary>
	internal void SetHeight(int value)
	{
		height = value;
	}

	/// <summary>
	/// Moves the left edge and keeps the right one.
	/// </summary>
	internal void SetLeft(int value)
	{
		width += x - value;
		x = value;
	}

	/// <summary>
	/// Moves the top edge and keeps the bottom one.
	/// </summary>
	internal void SetTop(int value)
	{
		height += y - value;
		y = value;
	}

	/// <summary>
	/// Moves the right edge and keeps the left one.
	/// </summary>
	internal void SetRight(int value)
	{
		width = value - x;
	}

	/// <summary>
	/// Moves the bottom edge and keeps the top one.
	/// </summary>
	internal void SetBottom(int value)
	{
		height = value - y;
	}

	/// <summary>
	/// IsEmpty: true only when all four fields are zero.
	/// </summary>
	internal bool IsEmpty() => x == 0 && y == 0 && width == 0 && height == 0;

	/// <summary>
	/// Contains: the left and top edges are inside, the right and bottom ones outside.
	/// </summary>
	internal bool Contains(int px, int py) => x <= px && px < x + width && y <= py && py < y + height;

	/// <summary>
	/// IntersectsWith: true when the two share some area; touching edges do not count.
	/// </summary>
	internal bool IntersectsWith(IntRect rect) => rect.x < x + width && x < rect.x + rect.width && rect.y < y + height && y < rect.y + rect.height;

	/// <summary>
	/// Offset: moves the rectangle by dx, dy.
	/// </summary>
	internal void Offset(int dx, int dy)
	{
		x += dx;
		y += dy;
	}

	/// <summary>
	/// Inflate: grows by dx on the left and the right and by dy at the top and the bottom.
	/// </summary>
	internal void Inflate(int dx, int dy)
	{
		x -= dx;
		y -= dy;
		width += 2 * dx;
		height += 2 * dy;
	}

	/// <summary>
	/// FromLTRB.
	/// </summary>
	internal static IntRect FromLTRB(int left, int top, int right, int bottom) => new IntRect(left, top, right - left, bottom - top);

	/// <summary>
	/// Union: the smallest rectangle holding both.
	/// </summary>
	internal static IntRect Union(IntRect a, IntRect b) => FromLTRB(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.GetRight(), b.GetRight()), Math.Max(a.GetBottom(), b.GetBottom()));

	/// <summary>
	/// Rounds each field of a fractional rectangle to the nearest integer.
	/// </summary>
	internal static IntRect FromRect(FloatRect rect) => new IntRect((int)Math.Round(rect.GetX()), (int)Math.Round(rect.GetY()), (int)Math.Round(rect.GetWidth()), (int)Math.Round(rect.GetHeight()));
}

/// <summary>
/// Integer point.
/// </summary>
internal struct PixelPoint
{
	private int x;

	private int y;

	internal PixelPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// X.
	/// </summary>
	internal int GetX() => x;

	/// <summary>
	/// Y.
	/// </summary>
	internal int GetY() => y;

	/// <summary>
	/// Sets X.
	/// </summary>
	internal void SetX(int value)
	{
		x = value;
	}

	/// <summary>
	/// Sets Y.
	/// </summary>
	internal void SetY(int value)
	{
		y = value;
	}

	/// <summary>
	/// Moves the point by dx, dy.
	/// </summary>
	internal void Offset(int dx, int dy)
	{
		x += dx;
		y += dy;
	}

	/// <summary>
	/// True when both coordinates match.
	/// </summary>
	internal static bool AreEqual(PixelPoint a, PixelPoint b) => a.x == b.x && a.y == b.y;
}

/// <summary>
/// Fractional rectangle: origin plus size.
/// </summary>
internal struct FloatRect
{
	private float x;

	private float y;

	private float width;

	private float height;

	internal FloatRect(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// X.
	/// </summary>
	internal float GetX() => x;

	/// <summary>
	/// Y.
	/// </summary>
	internal float GetY() => y;

	/// <summary>
	/// Width.
	/// </summary>
	internal float GetWidth() => width;

	/// <summary>
	/// Height.
	/// </summary>
	internal float GetHeight() => height;

	/// <summary>
	/// Sets X.
	/// </summary>
	internal void SetX(float value)
	{
		x = value;
	}

	/// <summary>
	/// Sets Y.
	/// </summary>
	internal void SetY(float value)
	{
		y = value;
	}

	/// <summary>
	/// Sets Width.
	/// </summary>
	internal void SetWidth(float value)
	{
		width = value;
	}

	/// <summary>
	/// Sets Height.
	/// </summary>
	internal void SetHeight(float value)
	{
		height = value;
	}

	/// <summary>
	/// FromLTRB.
	/// </summary>
	internal static FloatRect FromLTRB(float left, float top, float right, float bottom) => new FloatRect(left, top, right - left, bottom - top);
}

/// <summary>
/// The cap drawn at a line's start.
/// </summary>
internal enum PenLineCap
{
	Flat = 0,
	Round = 2
}

/// <summary>
/// How a line's segments join.
/// </summary>
internal enum LineJoinStyle
{
	Bevel = 1,
	Round = 2
}

/// <summary>
/// Parts of a view that wait to be laid out or drawn again: one bit each, set by invalidation and
/// cleared once the part is done (PendingChanges, 凇). 쓼 is the layout of the plot area.
/// </summary>
[System.Flags]
internal enum PendingParts
{
	Frame = 1,
	Axes = 2,
	ChartGroups = 4,
	윛 = 8,
	숨 = 0x10,
	LegendLayout = 0x20,
	Title = 0x40,
	PlotAreaLayout = 0x80,
	얱 = 0x100,
	왦 = 0x200,
	Legend = 0x400
}

/// <summary>
/// The render state of a RenderContext.
/// </summary>
internal enum RenderState
{
	None,
	Suspended
}

/// <summary>
/// The kind of background a RenderContext gives a brush for.
/// </summary>
internal enum BackgroundKind
{
	숨,
	종,
	쳃,
	Gridlines,
	OutlineBackground,
	OutlineButton
}

/// <summary>
/// The kind of border a RenderContext gives a pen for.
/// </summary>
internal enum BorderPenKind
{
	삾,
	왦,
	뽔,
	쀉,
	숨
}

/// <summary>
/// The kind of a UI element, also used to measure its height and to pick its text margins
/// (ChartUtil.GetMargins). Each V1 name stands at its value in V1's name order, and the V0 copies
/// use the same values (V0 뼶 = 23 is the cell, 뼫 = 22 shape text, 뽁 = 24 axis title, 뽌 = 25
/// legend and axis labels, 빥 = 4, 빰 = 5 outline, 뼕 = 20 chart text, 뻞 = 15 row header, 뼠 = 21
/// and 뻴 = 17 the wide and compact margins).
/// </summary>
internal enum UIElementKind
{
	숨 = 4,
	Outline = 5,
	쓼 = 8,
	/// <summary>A path of points (PointsElement; V0 뺲 = 11).</summary>
	Points = 11,
	/// <summary>A row header cell.</summary>
	RowHeader = 15,
	/// <summary>40 twips of horizontal margin.</summary>
	쭙 = 17,
	ChartText = 20,
	/// <summary>144 x 72 twips of margin.</summary>
	츭 = 21,
	ShapeText = 22,
	Cell = 23,
	AxisTitle = 24,
	LegendAndAxisLabels = 25,
	/// <summary>The corner header cell.</summary>
	CornerHeader = 26,
	퉫 = 27,
	팠 = 28,
	/// <summary>Text laid out without glyph counting (TextBlock).</summary>
	Plain = 100,
	/// <summary>Kinds whose pixel bounds are not padded by one pixel (TextBlock.GetPixelBounds).</summary>
	UnpaddedA,
	UnpaddedB,
	UnpaddedC,
	UnpaddedD,
	Surface,
	NestedSurface,
	/// <summary>A comment's text box (the shape text kind is 컢).</summary>
	Comment
}

/// <summary>
/// The area or state a render pass is in (RenderContext.GetGraphicsState); Skip tells callers to
/// draw nothing, and areas 2 and 3 draw every cell. Chart render states read 1 as KindB, 2 as KindA
/// and 3 as KindC.
/// </summary>
internal enum RenderPassState
{
	뽔,
	Skip,
	삾,
	셳
}

/// <summary>
/// One stop of a gradient brush: a colour at a position along the gradient.
/// </summary>
internal struct GradientBrushStop
{
	private SpreadsheetGear.Color color;

	private float position;

	internal GradientBrushStop(SpreadsheetGear.Color color, float position)
	{
		this.color = color;
		this.position = position;
	}
}

/// <summary>
/// The geometry of a gradient brush, passed with its stops to CreateGradientBrush.
/// </summary>
internal class GradientGeometry
{
	// The linear gradient geometry a brush is made from (V0 sg_즧(rect, spread mode, degrees,
	// angle mode)); written from CellDecoration's two callers. Spread 4 = pad (V0 aob.빥); angle
	// mode 1 = the angle as given, 5 = the angle scaled with the shape (V0 xx.비 / (xx)5).
	private readonly FloatRect bounds;

	private readonly int spread;

	private readonly double angle;

	private readonly int angleMode;

	internal GradientGeometry(FloatRect bounds, int spread, double angle, int angleMode)
	{
		this.bounds = bounds;
		this.spread = spread;
		this.angle = angle;
		this.angleMode = angleMode;
	}

	/// <summary>The gradient's unit rectangle, (0, 0, 1, 1) for a whole-shape gradient.</summary>
	internal FloatRect Bounds() => bounds;

	internal int Spread() => spread;

	/// <summary>The gradient angle in degrees.</summary>
	internal double Angle() => angle;

	internal int AngleMode() => angleMode;
}
