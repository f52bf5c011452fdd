using System.Collections.Generic;

internal class SelectionHandles
{
	internal enum HandleMode
	{
		Normal,
		Framed,
		Dashed
	}

	private List<EdgeHandle> points;

	private List<헹> bounds;

	private HandleMode drawMode;

	internal bool IsVisible => points.Count > 0;

	internal HandleMode DrawMode => drawMode;

	internal SelectionHandles()
	{
		points = new List<EdgeHandle>();
		bounds = new List<헹>(4);
		for (int i = 0; i < 4; i++)
		{
			bounds.Add(헹.fvz);
		}
	}

	/// <summary>
	/// Dashed mode adds no handles; Framed mode grows the bounds by half a handle first so handles
	/// sit on the outer frame.
	/// </summary>
	internal void Add(RenderContext graphics, 헹 bounds, 묛 pointTypes, bool maintainScale)
	{
		if (DrawMode == HandleMode.Dashed)
		{
			return;
		}
		if (DrawMode == HandleMode.Framed)
		{
			int halfSize = graphics.GetDevice().TwipsToDeviceX(150) / 2;
			bounds.쀉(halfSize, halfSize);
		}
		if ((pointTypes & 묛.쀉) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.TopLeft, maintainScale));
		}
		if ((pointTypes & 묛.삾) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Top, maintainScale));
		}
		if ((pointTypes & 묛.셳) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.TopRight, maintainScale));
		}
		if ((pointTypes & 묛.숨) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Left, maintainScale));
		}
		if ((pointTypes & 묛.식) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Right, maintainScale));
		}
		if ((pointTypes & 묛.쎒) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.BottomLeft, maintainScale));
		}
		if ((pointTypes & 묛.쑇) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.Bottom, maintainScale));
		}
		if ((pointTypes & 묛.쓼) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, HandlePosition.BottomRight, maintainScale));
		}
	}

	internal void Add(RenderContext graphics, 헹 bounds, 묛 pointTypes)
	{
		// Handles take part in hit testing unless that flag is set in pointTypes.
		Add(graphics, bounds, pointTypes, (pointTypes & 묛.왦) == 0);
	}

	/// <summary>
	/// Returns the first of the four frame strips holding the point, or the empty bounds when none
	/// does.
	/// </summary>
	internal 헹 HitTestFrame(int x, int y)
	{
		for (int i = 0; i < bounds.Count; i++)
		{
			헹 frame = bounds[i];
			if (frame.삾(x, y))
			{
				return frame;
			}
		}
		return 헹.fvz;
	}

	/// <summary>
	/// Only handles with MaintainScale set are tested. The box grows by 25 percent of its size on
	/// each side, or 100 percent when fullSize; a 10-wide handle tests as 15 or 30 wide.
	/// </summary>
	internal EdgeHandle HitTestHandle(int x, int y, bool fullSize)
	{
		for (int i = 0; i < points.Count; i++)
		{
			EdgeHandle handle = points[i];
			if (handle.MaintainScale)
			{
				헹 handleBounds = handle.Bounds;
				int percent = fullSize ? 100 : 25;
				int inflate = handleBounds.쎒() * percent / 100;
				handleBounds.쀉(inflate, inflate);
				if (handleBounds.삾(x, y))
				{
					return handle;
				}
			}
		}
		return EdgeHandle.Unset;
	}

	/// <summary>
	/// Clears the handles but keeps the frame strips from the last Resize.
	/// </summary>
	internal void ResetPoints(HandleMode drawMode)
	{
		points.Clear();
		this.drawMode = drawMode;
	}

	internal void Draw(RenderContext graphics)
	{
		if (IsVisible)
		{
			더 backgroundBrush = graphics.CreateSolidBrush(SpreadsheetGear.SystemColors.Window, false);
			RenderPen pen = graphics.CreatePen(SpreadsheetGear.SystemColors.WindowText, graphics.GetLineScale());
			for (int i = 0; i < points.Count; i++)
			{
				헹 handleBounds = points[i].Bounds;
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
			// The hatch style follows the same value that sets the pen width in Draw and the
			// Dashed pen.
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
			더 brush = graphics.CreatePatternBrush(style, SpreadsheetGear.SystemColors.Window, SpreadsheetGear.SystemColors.WindowText);
			for (int j = 0; j < bounds.Count; j++)
			{
				graphics.FillArea(brush, bounds[j]);
			}
			break;
		}
		case HandleMode.Dashed:
		{
			RenderPen pen = graphics.CreateStyledPen(SpreadsheetGear.SystemColors.WindowText, graphics.GetLineScale(), PenLineCap.Round, LineJoinStyle.Bevel, SpreadsheetGear.Shapes.LineDashStyle.Dash);
			헹 outline = 헹.fvz;
			for (int i = 0; i < bounds.Count; i++)
			{
				헹 frame = bounds[i];
				// The dashed outline is the union of the four strips, which is the whole inflated
				// frame.
				outline = ((i == 0) ? frame : 헹.뽔(outline, frame));
			}
			graphics.DrawOutline(pen, outline);
			break;
		}
		}
	}

	/// <summary>
	/// Grows the bounds by the strip size and splits the border into four strips: left, right, top
	/// and bottom, each size thick.
	/// </summary>
	internal void Resize(RenderContext graphics, 헹 bounds)
	{
		int size = graphics.GetDevice().TwipsToDeviceX(120);
		bounds.쀉(size, size);
		int left = bounds.쓼();
		int top = bounds.쑇();
		int right = bounds.셳();
		int bottom = bounds.쀉();
		int width = bounds.쎒();
		int height = bounds.식();
		this.bounds[0] = new 헹(left, top, size, height);
		// The + 1 makes the strip end on the right column itself, so right is taken as inclusive.
		this.bounds[1] = new 헹(right + 1 - size, top, size, height);
		this.bounds[2] = new 헹(left, top, width, size);
		this.bounds[3] = new 헹(left, bottom + 1 - size, width, size);
	}

	private EdgeHandle CreateHandle(RenderContext graphics, 헹 bounds, HandlePosition position, bool maintainScale)
	{
		int x = bounds.쓼();
		int y = bounds.쑇();
		int right = bounds.셳();
		int bottom = bounds.쀉();
		// Integer division truncates the center; an edge from 0 to 5 gives 2.
		int centerX = (x + right) / 2;
		int centerY = (y + bottom) / 2;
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
		// The box is centered on the chosen point and spans twice the half size.
		헹 handleBounds = 헹.뽔(x - halfSize, y - halfSize, x + halfSize, y + halfSize);
		return new EdgeHandle(handleBounds, position, maintainScale);
	}
}

/// <summary>
/// Which handles SelectionHandles.Add puts around a bounds; 왦 keeps them out of hit testing.
/// </summary>
[System.Flags]
internal enum 묛
{
	쀉 = 1,
	삾 = 2,
	셳 = 4,
	숨 = 8,
	식 = 16,
	쎒 = 32,
	쑇 = 64,
	쓼 = 128,
	/// <summary>
	/// All eight handles.
	/// </summary>
	얱 = 255,
	왦 = 256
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
