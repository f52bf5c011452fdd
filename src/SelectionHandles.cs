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
			points.Add(CreateHandle(graphics, bounds, 멦.쀉, maintainScale));
		}
		if ((pointTypes & 묛.삾) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.삾, maintainScale));
		}
		if ((pointTypes & 묛.셳) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.셳, maintainScale));
		}
		if ((pointTypes & 묛.숨) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.숨, maintainScale));
		}
		if ((pointTypes & 묛.식) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.식, maintainScale));
		}
		if ((pointTypes & 묛.쎒) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.쎒, maintainScale));
		}
		if ((pointTypes & 묛.쑇) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.쑇, maintainScale));
		}
		if ((pointTypes & 묛.쓼) != 0)
		{
			points.Add(CreateHandle(graphics, bounds, 멦.쓼, maintainScale));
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
			깦 style;
			// The hatch style follows the same value that sets the pen width in Draw and the
			// Dashed pen.
			switch (graphics.GetLineScale())
			{
			case 1:
				style = 깦.쎒;
				break;
			case 2:
				style = 깦.쓼;
				break;
			case 3:
				style = 깦.얱;
				break;
			case 4:
				style = 깦.왦;
				break;
			default:
				style = 깦.윛;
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
			RenderPen pen = graphics.CreateStyledPen(SpreadsheetGear.SystemColors.WindowText, graphics.GetLineScale(), PenLineCap.Round, 꿐.쀉, SpreadsheetGear.Shapes.LineDashStyle.Dash);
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

	private EdgeHandle CreateHandle(RenderContext graphics, 헹 bounds, 멦 position, bool maintainScale)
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
		case 멦.삾:
			x = centerX;
			break;
		case 멦.셳:
			x = right;
			break;
		case 멦.숨:
			y = centerY;
			break;
		case 멦.식:
			x = right;
			y = centerY;
			break;
		case 멦.쎒:
			y = bottom;
			break;
		case 멦.쑇:
			x = centerX;
			y = bottom;
			break;
		case 멦.쓼:
			x = right;
			y = bottom;
			break;
		case 멦.쀉:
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
internal enum 멦
{
	뽔,
	쀉,
	삾,
	셳,
	숨,
	식,
	쎒,
	쑇,
	쓼
}
