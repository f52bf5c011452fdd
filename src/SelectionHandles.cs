/*
 * Keeps the small squares drawn at the corners and edge midpoints of a selection, plus four frame
 * strips around it, and answers hit tests on both. ResetPoints clears the handles and sets the
 * mode that Add reads. In Dashed mode Add places no handles, and in Framed mode it places them on
 * bounds grown by half a handle. Resize rebuilds the strips that DrawFrame and HitTestFrame use,
 * and ResetPoints leaves those strips unchanged.
 */
using System.Collections.Generic;

internal class SelectionHandles
{
	internal enum HandleMode
	{
		Normal,
		Framed,
		Dashed
	}

	/// <summary>
	/// Handles are kept in the order Add created them, and HitTestHandle returns the first match.
	/// </summary>
	private List<EdgeHandle> points;

	/// <summary>
	/// Four frame strips, indexed left, right, top, bottom as Resize fills them; each starts as
	/// IntRect.fvz.
	/// </summary>
	private List<IntRect> bounds;

	private HandleMode drawMode;

	internal bool IsVisible => points.Count > 0;

	internal HandleMode DrawMode => drawMode;

	internal SelectionHandles()
	{
		points = new List<EdgeHandle>();
		bounds = new List<IntRect>(4);
		for (int i = 0; i < 4; i++)
		{
			bounds.Add(IntRect.fvz);
		}
	}

	/// <summary>
	/// Checks the flags in a fixed order, top-left to bottom-right, so the handle list follows that
	/// order whatever bits are set; the parameter bounds hides the frame list field.
	/// </summary>
	internal void Add(RenderContext graphics, IntRect bounds, HandleOptions pointTypes, bool maintainScale)
	{
		if (DrawMode == HandleMode.Dashed)
		{
			return;
		}
		if (DrawMode == HandleMode.Framed)
		{
			int halfSize = graphics.GetDevice().TwipsToDeviceX(150) / 2;
			bounds.Inflate(halfSize, halfSize);
		}
		if ((pointTypes & HandleOptions.TopLeft) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.TopLeft, maintainScale));
		}
		if ((pointTypes & HandleOptions.Top) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Top, maintainScale));
		}
		if ((pointTypes & HandleOptions.TopRight) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.TopRight, maintainScale));
		}
		if ((pointTypes & HandleOptions.Left) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Left, maintainScale));
		}
		if ((pointTypes & HandleOptions.Right) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Right, maintainScale));
		}
		if ((pointTypes & HandleOptions.BottomLeft) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.BottomLeft, maintainScale));
		}
		if ((pointTypes & HandleOptions.Bottom) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Bottom, maintainScale));
		}
		if ((pointTypes & HandleOptions.BottomRight) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.BottomRight, maintainScale));
		}
	}

	internal void Add(RenderContext graphics, IntRect bounds, HandleOptions pointTypes)
	{
		// Handles built with Locked get maintainScale false, and HitTestHandle skips them.
		Add(graphics, bounds, pointTypes, (pointTypes & HandleOptions.Locked) == 0);
	}

	internal IntRect HitTestFrame(int x, int y)
	{
		// Returns the first strip containing the point, checked left, right, top, bottom; strips
		// overlap at the corners, so a corner point matches a side strip.
		for (int i = 0; i < bounds.Count; i++)
		{
			IntRect frame = bounds[i];
			if (frame.Contains(x, y))
			{
				return frame;
			}
		}
		return IntRect.fvz;
	}

	internal EdgeHandle HitTestHandle(int x, int y, bool fullSize)
	{
		for (int i = 0; i < points.Count; i++)
		{
			EdgeHandle handle = points[i];
			if (handle.MaintainScale)
			{
				IntRect handleBounds = handle.Bounds;
				// Grows the target by a share of the handle's width: a handle 10 wide is inflated
				// by 10 with fullSize, and by 10 * 25 / 100 = 2 otherwise.
				int percent = fullSize ? 100 : 25;
				int inflate = handleBounds.GetWidth() * percent / 100;
				handleBounds.Inflate(inflate, inflate);
				if (handleBounds.Contains(x, y))
				{
					return handle;
				}
			}
		}
		return EdgeHandle.Unset;
	}

	internal void ResetPoints(HandleMode drawMode)
	{
		points.Clear();
		this.drawMode = drawMode;
	}

	internal void Draw(RenderContext graphics)
	{
		if (IsVisible)
		{
			RenderBrush backgroundBrush = graphics.CreateSolidBrush(SpreadsheetGear.SystemColors.Window, false);
			RenderPen pen = graphics.CreatePen(SpreadsheetGear.SystemColors.WindowText, graphics.GetLineScale());
			for (int i = 0; i < points.Count; i++)
			{
				IntRect handleBounds = points[i].Bounds;
				graphics.FillShape(backgroundBrush, pen, handleBounds);
			}
		}
	}

	internal void DrawFrame(RenderContext graphics)
	{
		switch (DrawMode)
		{
		case HandleMode.Framed:
		{
			PresetHatchPattern style;
			// Higher line scales pick denser hatching; scale 1 gives 50 percent, while 5 or more,
			// or any scale below 1, gives 90.
			switch (graphics.GetLineScale())
			{
			case 1:
				style = PresetHatchPattern.Percent50;
				break;
			case 2:
				style = PresetHatchPattern.Percent70;
				break;
			case 3:
				style = PresetHatchPattern.Percent75;
				break;
			case 4:
				style = PresetHatchPattern.Percent80;
				break;
			default:
				style = PresetHatchPattern.Percent90;
				break;
			}
			RenderBrush brush = graphics.CreatePatternBrush(style, SpreadsheetGear.SystemColors.Window, SpreadsheetGear.SystemColors.WindowText);
			for (int j = 0; j < bounds.Count; j++)
			{
				graphics.FillArea(brush, bounds[j]);
			}
			break;
		}
		case HandleMode.Dashed:
		{
			RenderPen pen = graphics.CreateStyledPen(SpreadsheetGear.SystemColors.WindowText, graphics.GetLineScale(), PenLineCap.Round, LineJoinStyle.Bevel, SpreadsheetGear.Shapes.LineDashStyle.Dash);
			IntRect outline = IntRect.fvz;
			for (int i = 0; i < bounds.Count; i++)
			{
				IntRect frame = bounds[i];
				// The first strip seeds the union, so the starting IntRect.fvz never joins the
				// outline.
				outline = ((i == 0) ? frame : IntRect.Union(outline, frame));
			}
			graphics.DrawOutline(pen, outline);
			break;
		}
		}
	}

	internal void Resize(RenderContext graphics, IntRect bounds)
	{
		// Strip thickness in device units; bounds grows by the same amount before the strips are
		// cut from its edges.
		int size = graphics.GetDevice().TwipsToDeviceX(120);
		bounds.Inflate(size, size);
		int left = bounds.GetX();
		int top = bounds.GetY();
		int right = bounds.GetRight();
		int bottom = bounds.GetBottom();
		int width = bounds.GetWidth();
		int height = bounds.GetHeight();
		// Left and right strips span the full height and top and bottom the full width, so each
		// corner is covered twice.
		this.bounds[0] = new IntRect(left, top, size, height);
		this.bounds[1] = new IntRect(right + 1 - size, top, size, height);
		this.bounds[2] = new IntRect(left, top, width, size);
		this.bounds[3] = new IntRect(left, bottom + 1 - size, width, size);
	}

	private EdgeHandle CreateHandle(RenderContext graphics, IntRect bounds, HandlePosition position, bool maintainScale)
	{
		int x = bounds.GetX();
		int y = bounds.GetY();
		int right = bounds.GetRight();
		int bottom = bounds.GetBottom();
		int centerX = (x + right) / 2;
		int centerY = (y + bottom) / 2;
		// Positions start at the top-left corner; None, TopLeft and any value without a case keep
		// it.
		switch (position)
		{
		case HandlePosition.Top:
			x = centerX;
			break;
		case HandlePosition.TopRight:
			x = right;
			break;
		case HandlePosition.Left:
			y = centerY;
			break;
		case HandlePosition.Right:
			x = right;
			y = centerY;
			break;
		case HandlePosition.BottomLeft:
			y = bottom;
			break;
		case HandlePosition.Bottom:
			x = centerX;
			y = bottom;
			break;
		case HandlePosition.BottomRight:
			x = right;
			y = bottom;
			break;
		case HandlePosition.TopLeft:
			break;
		}
		int halfSize = graphics.GetDevice().TwipsToDeviceX(150) / 2;
		// A square of side 2 * halfSize centred on the chosen point; an odd device size loses one
		// unit to the division.
		IntRect handleBounds = IntRect.FromLTRB(x - halfSize, y - halfSize, x + halfSize, y + halfSize);
		return new EdgeHandle(handleBounds, position, maintainScale);
	}
}

/// <summary>
/// Which handles SelectionHandles.Add puts around a bounds; 왦 keeps them out of hit testing.
/// </summary>
[System.Flags]
internal enum HandleOptions
{
	TopLeft = 1,
	Top = 2,
	TopRight = 4,
	Left = 8,
	Right = 16,
	BottomLeft = 32,
	Bottom = 64,
	BottomRight = 128,
	/// <summary>
	/// All eight handles.
	/// </summary>
	All = 255,
	/// <summary>
	/// This bit lies outside All, so All | Locked still places all eight handles, each with
	/// maintainScale false.
	/// </summary>
	Locked = 256
}

/// <summary>
/// Where a handle sits: 뽔 is unset, then the corners and edge midpoints from top left to bottom
/// right.
/// </summary>
internal enum HandlePosition
{
	None,
	TopLeft,
	Top,
	TopRight,
	Left,
	Right,
	BottomLeft,
	Bottom,
	BottomRight
}
