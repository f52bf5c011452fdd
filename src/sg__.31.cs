/*
 * Paints a data bar and an icon inside the cell rectangle supplied by an sg_춦.abb host. sg_춦 owns
 * at most one sg_춦.abc bar painter and one sg_춦.abd icon painter. Each painter is created lazily
 * when its settings pass their 비() check, and is dropped only by 옋 when the source has none. Each
 * painter lays its geometry out once in cell-local pixels and caches it. On every Paint it shifts
 * that geometry by a mode-dependent offset, draws, and shifts it back. The icon painter scales
 * unit-square outlines into a square icon area, while the bar painter derives a rectangle and an
 * optional axis from fractions in its settings.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A paintable element holding the host and the optional bar and icon painters; Paint draws the bar
/// first and the icon after it, so the icon lies over the bar.
/// </summary>
internal class sg_춦 : sg_쬨.t
{
	/// <summary>
	/// Draws a horizontal bar spanning the fractions ejk and ejl of the cell's inner width, with an
	/// optional dashed vertical axis and an optional border. Its geometry is computed once and
	/// cached until 비() resets it.
	/// </summary>
	internal class abc
	{
		private readonly sg_춦 owner;

		/// <summary>
		/// Cell-local bar rectangle built by Layout and reset to sg_쪃.emz by 비(); drawing shifts it
		/// by the paint offset and back, so between paints it stays cell-local.
		/// </summary>
		private sg_쪃 barBounds;

		/// <summary>
		/// Cell-local axis line, assigned in Layout only when settings.빚 is set; 빰() reads it to
		/// decide whether an axis is drawn.
		/// </summary>
		private sg_쪯 axisLine;

		/// <summary>
		/// Supplies colors, the fractions ejk and ejl, and flags; its 비() check, forwarded by 빏(),
		/// gates Layout.
		/// </summary>
		private sg_좔 settings;

		internal bool 빰()
		{
			return !axisLine.빥();
		}

		internal bool 빥()
		{
			return !barBounds.븹();
		}

		/// <summary>
		/// True once either the axis or the bar holds laid-out geometry; Layout skips its work
		/// while this holds, so the cache lasts until 비() resets it.
		/// </summary>
		internal bool 빚()
		{
			return 빰() || 빥();
		}

		internal bool 빏()
		{
			return settings.비();
		}

		/// <summary>
		/// Resets geometry together with settings; both 븹 overloads call this first, so old
		/// geometry is never reused with new settings.
		/// </summary>
		internal void 비()
		{
			barBounds = sg_쪃.emz;
			axisLine = sg_쪯.eno;
			settings = sg_좔.ejj;
		}

		/// <summary>
		/// Takes settings from another painter through settings.븹; geometry is not taken over, so
		/// the next draw lays it out again.
		/// </summary>
		internal void 븹(sg_춦.abc source)
		{
			비();
			settings.븹(source.settings);
		}

		internal void 븹(sg_좔 value)
		{
			비();
			settings = value;
		}

		/// <summary>
		/// Draws with geometry shifted by (offsetX, offsetY). Geometry is stored cell-local, so the
		/// shift is applied before drawing and undone afterwards; without the undo, the next paint
		/// would add the offset a second time.
		/// </summary>
		internal void 븹(sg_짞 graphics, int offsetX, int offsetY)
		{
			// Computes geometry only on the first draw after a reset; later draws reuse the cached
			// rectangle and line.
			Layout(graphics);
			bool hasOffset = offsetX != 0 || offsetY != 0;
			if (hasOffset)
			{
				barBounds.븹(offsetX, offsetY);
				axisLine.븹(offsetX, offsetY);
			}
			if (빰())
			{
				graphics.Line(GetAxisPen(graphics), axisLine);
			}
			// A bar with zero width or height, for example from equal start and end fractions,
			// draws nothing, not even a border.
			if (빥() && barBounds.빻() > 0 && barBounds.빰() > 0)
			{
				graphics.Rectangle(GetFillBrush(graphics), barBounds);
				if (settings.빥)
				{
					// The border rectangle takes the bar's 빻() and 빰() extents less one each,
					// through 빚 and 빏. A bar 1 pixel wide or high leaves a zero extent, and the
					// check below then skips the border.
					sg_쪃 border = barBounds;
					int size = border.빻();
					border.빚(size - 1);
					size = border.빰();
					border.빏(size - 1);
					if (border.빻() > 0 && border.빰() > 0)
					{
						graphics.Rectangle(GetBorderPen(graphics), border);
					}
				}
			}
			if (hasOffset)
			{
				barBounds.븹(-offsetX, -offsetY);
				axisLine.븹(-offsetX, -offsetY);
			}
		}

		/// <summary>
		/// Axis pen: color settings.뺜, width 1, SysDash dashes.
		/// </summary>
		private sg_쩗 GetAxisPen(sg_짞 graphics)
		{
			return graphics.GetPen(settings.뺜, (double)1f, (sg_퍳)2, sg_퍾.븹, SpreadsheetGear.Shapes.LineDashStyle.SysDash);
		}

		private sg_쩗 GetBorderPen(sg_짞 graphics)
		{
			return graphics.GetPen(settings.뺑);
		}

		/// <summary>
		/// Returns a solid brush in settings.뺆 unless settings.빰 is set. Otherwise it returns a
		/// two-stop gradient from that color toward white, turned 180 degrees when settings.빏()
		/// reverses the bar.
		/// </summary>
		private sg_졾 GetFillBrush(sg_짞 graphics)
		{
			SpreadsheetGear.Color color = settings.뺆;
			if (!settings.빰)
			{
				return graphics.GetBrush(color, false);
			}
			// The white stop sits at 1.25, beyond the 0 of the first stop by more than the unit
			// range.
			sg_즲[] stops = new sg_즲[]
			{
				new sg_즲(color, 0f),
				new sg_즲(SpreadsheetGear.Colors.White, 1.25f)
			};
			int degrees = (settings.빏() ? 180 : 0);
			sg_풑.aoa type = sg_풑.aoa.븹;
			sg_푚 rect = new sg_푚(0f, 0f, 1f, 1f);
			sg_풑.aob mode = sg_풑.aob.빥;
			sg_즧.xx vertex = sg_즧.xx.비;
			sg_즧 transform = new sg_즧(rect, mode, (double)degrees, vertex);
			// The gradient is bound to the bar's own rectangle; the third binding argument is true
			// unless the graphics mode for the owning element is sg_죖.빏.
			sg_쪎 bounds = new sg_쪎(barBounds);
			bool notPrinting = graphics.GetGraphicsMode(Owner()) != sg_죖.빏;
			sg_쩌.ya binding = new sg_쩌.ya(bounds, true, notPrinting);
			return graphics.GetBrush(type, stops, transform, binding);
		}

		internal abc(sg_춦 owner)
		{
			this.owner = owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_춦 Owner()
		{
			return owner;
		}

		/// <summary>
		/// Runs only when the settings pass 빏() and nothing is cached yet. Example: cell 100 by 20,
		/// ejk 0.2, ejl 0.6, not reversed, no axis. barWidth is 97, start is 19.4 and end is 58.2.
		/// That gives left (int)21.4 = 21, right (int)60.2 = 60, top 2 and bottom 2 + 17 = 19.
		/// </summary>
		private void Layout(sg_짞 graphics)
		{
			if (빏() && !빚())
			{
				// A margin of 2 on each side, with +1 below, makes the inner extent the cell
				// extent minus 3; for example, 100 gives 97.
				int margin = 2;
				int axisTop = 1;
				sg_쪃 cell = Owner().뺽();
				int cellWidth = cell.빻();
				int cellHeight = cell.빰();
				int barWidth = cellWidth - margin * 2 + 1;
				int barHeight = cellHeight - margin * 2 + 1;
				// Both fractions scale the inner width; they are widened to double before
				// multiplying.
				double start = (double)barWidth * (double)settings.ejk;
				double end = (double)barWidth * (double)settings.ejl;
				bool showAxis = settings.빚;
				bool reversed = settings.빏();
				// Reversing swaps which fraction produces the left edge and which produces the
				// right edge.
				if (reversed)
				{
					double swap = start;
					start = end;
					end = swap;
				}
				int left = (int)((double)margin + start);
				int top = margin;
				int right = (int)((double)margin + end);
				int bottom = top + barHeight;
				// The axis is a vertical line from y 1 down to the cell height, at the bar's left
				// edge, or at its right edge when reversed.
				if (showAxis)
				{
					int axisX = (reversed ? right : left);
					axisLine = new sg_쪯(axisX, axisTop, axisX, cellHeight);
					// In the unreversed case both edges move one pixel right, so the bar starts
					// beside the axis line rather than on it.
					if (!reversed)
					{
						left++;
						right++;
					}
				}
				// Clamps left to at least 2 and right to at most 2 + barWidth; that upper limit is
				// 99 for a cell 100 wide.
				left = Math.Max(left, margin);
				right = Math.Min(right, margin + barWidth);
				barBounds = sg_쪃.븹(left, top, right, bottom);
			}
		}
	}

	/// <summary>
	/// Draws one icon as an ordered list of filled and outlined shapes. Layout builds the list once
	/// from unit-square coordinates scaled to a square icon area. Each draw then replays the list
	/// in order, so later shapes cover earlier ones.
	/// </summary>
	internal class abd
	{
		private readonly sg_춦 owner;

		/// <summary>
		/// Shapes in paint order, each holding cell-local pixel coordinates fixed when it was
		/// created.
		/// </summary>
		private readonly List<sg_춦.abd.Shape> shapes;

		private sg_좟 settings;

		/// <summary>
		/// Square icon area set by Layout; every Add* helper reads it at creation time, so shapes
		/// are added only after it is assigned.
		/// </summary>
		private sg_쪃 iconBounds;

		/// <summary>
		/// Outline width shared by every shape's pen: about 4% of the icon size, but at least 1.
		/// </summary>
		private int lineWidth;

		internal abd(sg_춦 owner)
		{
			this.owner = owner;
			shapes = new List<sg_춦.abd.Shape>();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private int ShapeCount()
		{
			return shapes.Count;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 뺆()
		{
			return ShapeCount() > 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SpreadsheetGear.Icon 빻()
		{
			return settings.ejn;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 빰()
		{
			return settings.빏;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 빥()
		{
			return settings.비();
		}

		/// <summary>
		/// Clears shapes, geometry and settings; 뺆() then turns false, so the next draw rebuilds
		/// the whole list.
		/// </summary>
		internal void 빚()
		{
			shapes.Clear();
			iconBounds = sg_쪃.emz;
			settings = sg_좟.ejm;
			lineWidth = 0;
		}

		/// <summary>
		/// Takes settings from another icon painter; its shapes are not taken over and are rebuilt
		/// on the next draw.
		/// </summary>
		internal void 븹(sg_춦.abd source)
		{
			빚();
			settings.븹(source.settings);
		}

		internal void 븹(sg_좟 value)
		{
			빚();
			settings = value;
		}

		/// <summary>
		/// Moves each shape by the offset, draws it and moves it back one shape at a time, keeping
		/// stored coordinates cell-local between paints.
		/// </summary>
		internal void 븹(sg_짞 graphics, int offsetX, int offsetY)
		{
			this.Layout(graphics);
			bool hasOffset = offsetX != 0 || offsetY != 0;
			for (int i = 0; i < ShapeCount(); i++)
			{
				sg_춦.abd.Shape shape = shapes[i];
				if (hasOffset)
				{
					shape.Offset(offsetX, offsetY);
				}
				shape.Draw(graphics);
				if (hasOffset)
				{
					shape.Offset(-offsetX, -offsetY);
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_춦 Owner()
		{
			return owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private int LineWidth()
		{
			return lineWidth;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sg_쪃 IconBounds()
		{
			return iconBounds;
		}

		/// <summary>
		/// Builds the shape list when settings pass 빥() and no shapes exist yet. An icon the switch
		/// does not handle adds nothing, so the list stays empty and this runs again on each draw.
		/// </summary>
		private void Layout(sg_짞 graphics)
		{
			if (빥() && !뺆())
			{
				// If the graphics supplies a margins object, its 뺑(24) result becomes the inset;
				// otherwise the inset is 0.
				sg_즽 margins = graphics.뺧();
				int inset = ((margins != null) ? margins.뺑(24) : 0);
				int size = 빰() - inset;
				// Clearing the lowest bit rounds size down to an even number, so 17 becomes 16.
				size &= -2;
				// Example: size 16 gives round(0.64) = 1, and size 40 gives round(1.6) = 2.
				lineWidth = Math.Max((int)Math.Round((double)size * 0.04), 1);
				sg_쪃 cell = Owner().뺽();
				// The line width is added only after size is fixed, so edge-aligned icons move in
				// by one outline width without shrinking.
				inset += lineWidth;
				int x;
				// Center ignores the inset. Example with width 100, size 16 and no margins, so
				// inset is 1: Center gives x = 42, Right gives 100 - 16 - 1 = 83, and any other
				// alignment gives x = 1.
				switch (Owner().빥())
				{
				case SpreadsheetGear.HAlign.Center:
					x = (cell.빻() - size) / 2;
					break;
				case SpreadsheetGear.HAlign.Right:
					x = cell.빻() - size - inset;
					break;
				default:
					x = inset;
					break;
				}
				int y;
				// VAlign value 0 places y at the inset, Center centres the icon without an inset,
				// and any other value measures back from the cell height.
				switch (Owner().빚())
				{
				case 0:
					y = inset;
					break;
				case SpreadsheetGear.VAlign.Center:
					y = (cell.빰() - size) / 2;
					break;
				default:
					y = cell.빰() - size - inset;
					break;
				}
				// Both extents equal size, so the area is square; the shape constructors scale
				// both axes by its 빻() extent alone.
				iconBounds = new sg_쪃(x, y, size, size);
				// Each case appends shapes in paint order; combined icons add a base first and an
				// overlay after it.
				switch (빻())
				{
				case SpreadsheetGear.Icon.GrayUpArrow:
					this.AddArrow(GrayLighter, Gray, GrayDark, 0.0);
					break;
				case SpreadsheetGear.Icon.GrayUpInclineArrow:
					this.AddArrow(GrayLighter, Gray, GrayDark, 45.0);
					break;
				case SpreadsheetGear.Icon.GraySideArrow:
					this.AddArrow(GrayLighter, Gray, GrayDark, 90.0);
					break;
				case SpreadsheetGear.Icon.GrayDownInclineArrow:
					this.AddArrow(GrayLighter, Gray, GrayDark, 135.0);
					break;
				case SpreadsheetGear.Icon.GrayDownArrow:
					this.AddArrow(GrayLighter, Gray, GrayDark, 180.0);
					break;
				case SpreadsheetGear.Icon.GreenUpArrow:
					this.AddArrow(GreenLight, GreenMedium, GreenDark, 0.0);
					break;
				case SpreadsheetGear.Icon.YellowUpInclineArrow:
					this.AddArrow(YellowLight, YellowMedium, YellowDark, 45.0);
					break;
				case SpreadsheetGear.Icon.YellowSideArrow:
					this.AddArrow(YellowLight, YellowMedium, YellowDark, 90.0);
					break;
				case SpreadsheetGear.Icon.YellowDownInclineArrow:
					this.AddArrow(YellowLight, YellowMedium, YellowDark, 135.0);
					break;
				case SpreadsheetGear.Icon.RedDownArrow:
					this.AddArrow(RedLight, RedMedium, RedDark, 180.0);
					break;
				case SpreadsheetGear.Icon.BlackCircle:
					AddCircle(Black, null, Black);
					break;
				case SpreadsheetGear.Icon.BlackCircleWithBorder:
					AddCircle(Gray, Black, Black);
					break;
				case SpreadsheetGear.Icon.GrayCircle:
					AddCircle(GrayLight, null, GrayLight);
					break;
				case SpreadsheetGear.Icon.GreenCircle:
					AddCircle(GreenLight, GreenMedium, GreenDark);
					break;
				case SpreadsheetGear.Icon.PinkCircle:
					AddCircle(Pink, null, Pink);
					break;
				case SpreadsheetGear.Icon.RedCircle:
					AddCircle(Red, null, Red);
					break;
				case SpreadsheetGear.Icon.RedCircleWithBorder:
					AddCircle(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.YellowCircle:
					AddCircle(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.RedDiamond:
					AddDiamond(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.YellowTriangle:
					AddTriangle(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.GreenTrafficLight:
					AddTrafficLight(GreenLight, GreenMedium, GreenDark);
					break;
				case SpreadsheetGear.Icon.YellowTrafficLight:
					AddTrafficLight(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.RedTrafficLight:
					AddTrafficLight(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.GreenFlag:
					AddFlag(GreenLight, GreenMedium, GreenDark);
					break;
				case SpreadsheetGear.Icon.YellowFlag:
					AddFlag(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.RedFlag:
					AddFlag(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.GreenCheck:
					AddCheck(GreenLight, GreenMedium, GreenDark);
					break;
				case SpreadsheetGear.Icon.GreenCheckSymbol:
					AddCheckSymbol(GreenLight, GreenMedium, GreenDark);
					break;
				case SpreadsheetGear.Icon.YellowExclamation:
					AddExclamation(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.YellowExclamationSymbol:
					AddExclamationSymbol(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.RedCross:
					AddCross(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.RedCrossSymbol:
					AddCrossSymbol(RedLight, RedMedium, RedDark);
					break;
				case SpreadsheetGear.Icon.ZeroBars:
					this.AddBars(0);
					break;
				case SpreadsheetGear.Icon.OneBar:
					this.AddBars(1);
					break;
				case SpreadsheetGear.Icon.TwoBars:
					this.AddBars(2);
					break;
				case SpreadsheetGear.Icon.ThreeBars:
					this.AddBars(3);
					break;
				case SpreadsheetGear.Icon.FourBars:
					this.AddBars(4);
					break;
				case SpreadsheetGear.Icon.ZeroFilledBoxes:
					AddBoxes(0);
					break;
				case SpreadsheetGear.Icon.OneFilledBox:
					AddBoxes(1);
					break;
				case SpreadsheetGear.Icon.TwoFilledBoxes:
					AddBoxes(2);
					break;
				case SpreadsheetGear.Icon.ThreeFilledBoxes:
					AddBoxes(3);
					break;
				case SpreadsheetGear.Icon.FourFilledBoxes:
					AddBoxes(4);
					break;
				case SpreadsheetGear.Icon.CircleWithOneWhiteQuarter:
					this.AddQuarters(180f, 90f);
					break;
				case SpreadsheetGear.Icon.CircleWithTwoWhiteQuarters:
					this.AddQuarters(90f, 180f);
					break;
				case SpreadsheetGear.Icon.CircleWithThreeWhiteQuarters:
					this.AddQuarters(0f, 270f);
					break;
				case SpreadsheetGear.Icon.WhiteCircleAllWhiteQuarters:
					AddCircle(White, null, Black);
					break;
				case SpreadsheetGear.Icon.SilverStar:
					AddStar(White, null, GrayLight, false);
					break;
				// Draws a full silver star first, then the gold half over it.
				case SpreadsheetGear.Icon.HalfGoldStar:
					AddStar(White, null, GrayLight, false);
					AddStar(YellowLight, YellowMedium, YellowDark, true);
					break;
				case SpreadsheetGear.Icon.GoldStar:
					AddStar(YellowLight, YellowMedium, YellowDark, false);
					break;
				case SpreadsheetGear.Icon.GreenUpTriangle:
					this.AddUpDownTriangle(GreenLight, GreenMedium, GreenDark, false);
					break;
				case SpreadsheetGear.Icon.YellowDash:
					this.AddDash(YellowLight, YellowMedium, YellowDark);
					break;
				case SpreadsheetGear.Icon.RedDownTriangle:
					this.AddUpDownTriangle(RedLight, RedMedium, RedDark, true);
					break;
				}
			}
		}

		/// <summary>
		/// The outline points up with its tip at (0.5, 0) and is rotated about the centre by angle.
		/// Example: at 90 degrees the tip moves to (1, 0.5).
		/// </summary>
		private void AddArrow(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, double angle)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.5f, 1f),
				new sg_쩭(0.32f, 1f),
				new sg_쩭(0.32f, 0.5f),
				new sg_쩭(0.02f, 0.5f),
				new sg_쩭(0.5f, 0f),
				new sg_쩭(0.98f, 0.5f),
				new sg_쩭(0.68f, 0.5f),
				new sg_쩭(0.68f, 1f)
			};
			if (angle != 0.0)
			{
				Rotate(array, angle, 0.5, 0.5);
			}
			this.AddPolygon(array, fill, gradient, line);
		}

		/// <summary>
		/// Four boxes of side 0.45 in a 2 by 2 grid, with the far row and column starting at 0.55.
		/// In index order their corners are (0, 0.55), (0.55, 0.55), (0, 0) and (0.55, 0). Box i is
		/// blue when filledCount &gt; i, so the y = 0.55 row fills first.
		/// </summary>
		private void AddBoxes(int filledCount)
		{
			int count = 4;
			float size = 0.45f;
			float far = size + (1f - size * 2f);
			for (int i = 0; i < count; i++)
			{
				float x = ((i % 2 > 0) ? far : 0f);
				float y = ((i < 2) ? far : 0f);
				sg_쪎 rect = new sg_쪎(x, y, size, size);
				SpreadsheetGear.Color fill = ((filledCount > i) ? BlueLight : GrayLighter);
				SpreadsheetGear.Color gradient = ((filledCount > i) ? BlueMedium : GrayLighter);
				SpreadsheetGear.Color line = ((filledCount > i) ? BlueDark : Gray);
				this.AddRectangle(rect, fill, gradient, line).SetGradientAngle(90f);
			}
		}

		/// <summary>
		/// Circle of radius 0.45 about the centre, leaving 0.05 of the area free on each side.
		/// </summary>
		private void AddCircle(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			this.AddEllipse(new sg_쩭(0.5f, 0.5f), 0.45, 0.45, fill, gradient, line);
		}

		private void AddCrossSymbol(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.5f, 0.59656477f),
				new sg_쩭(0.6944496f, 0.7910144f),
				new sg_쩭(0.7910144f, 0.6944496f),
				new sg_쩭(0.59656477f, 0.5f),
				new sg_쩭(0.7910144f, 0.30555043f),
				new sg_쩭(0.6944496f, 0.20898564f),
				new sg_쩭(0.5f, 0.40343523f),
				new sg_쩭(0.30555043f, 0.20898564f),
				new sg_쩭(0.20898564f, 0.30555043f),
				new sg_쩭(0.40343523f, 0.5f),
				new sg_쩭(0.20898564f, 0.6944496f),
				new sg_쩭(0.30555043f, 0.7910144f)
			};
			// A full-size disc first, then a white cross drawn over it with no outline.
			this.AddEllipse(new sg_쩭(0.5f, 0.5f), 0.5, 0.5, fill, gradient, line);
			this.AddPolygon(array, White, null, null);
		}

		private void AddCross(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0f, 0.86870766f),
				new sg_쩭(0.13129233f, 1f),
				new sg_쩭(0.5f, 0.63129234f),
				new sg_쩭(0.86870766f, 1f),
				new sg_쩭(1f, 0.86870766f),
				new sg_쩭(0.63129234f, 0.5f),
				new sg_쩭(1f, 0.13129233f),
				new sg_쩭(0.86870766f, 0f),
				new sg_쩭(0.5f, 0.3687077f),
				new sg_쩭(0.13129233f, 0f),
				new sg_쩭(0f, 0.13129233f),
				new sg_쩭(0.3687077f, 0.5f)
			};
			this.AddPolygon(array, fill, gradient, line);
		}

		private void AddCheckSymbol(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.1f, 0.56f),
				new sg_쩭(0.22f, 0.44f),
				new sg_쩭(0.35f, 0.57f),
				new sg_쩭(0.74f, 0.18f),
				new sg_쩭(0.86f, 0.3f),
				new sg_쩭(0.35f, 0.82f)
			};
			// A full-size disc first, then a white check mark drawn over it with no outline.
			this.AddEllipse(new sg_쩭(0.5f, 0.5f), 0.5, 0.5, fill, gradient, line);
			this.AddPolygon(array, White, null, null);
		}

		private void AddCheck(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0f, 0.57f),
				new sg_쩭(0.17f, 0.4f),
				new sg_쩭(0.33f, 0.57f),
				new sg_쩭(0.83f, 0.07f),
				new sg_쩭(1f, 0.23f),
				new sg_쩭(0.33f, 0.9f)
			};
			this.AddPolygon(array, fill, gradient, line);
		}

		private void AddDiamond(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.5f, 0f),
				new sg_쩭(1f, 0.5f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(0f, 0.5f)
			};
			this.AddPolygon(array, fill, gradient, line);
		}

		private void AddExclamationSymbol(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.37f, 0.12f),
				new sg_쩭(0.63f, 0.12f),
				new sg_쩭(0.58f, 0.6f),
				new sg_쩭(0.42f, 0.6f)
			};
			this.AddEllipse(new sg_쩭(0.5f, 0.5f), 0.5, 0.5, fill, gradient, line);
			// The white bar and dot reuse the disc's outline color.
			this.AddPolygon(array, White, null, line);
			this.AddEllipse(new sg_쩭(0.5f, 0.8f), 0.11, 0.11, White, null, line);
		}

		private void AddExclamation(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.35f, 0f),
				new sg_쩭(0.65f, 0f),
				new sg_쩭(0.6f, 0.6f),
				new sg_쩭(0.4f, 0.6f)
			};
			this.AddPolygon(array, fill, gradient, line);
			this.AddEllipse(new sg_쩭(0.5f, 0.85f), 0.12, 0.12, fill, gradient, line);
		}

		/// <summary>
		/// A black pole along x = 0.1, then a triangular pennant whose gradient runs at 0 degrees
		/// instead of the default 45.
		/// </summary>
		private void AddFlag(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.2f, 0f),
				new sg_쩭(1f, 0.25f),
				new sg_쩭(0.2f, 0.5f)
			};
			this.AddLine(new sg_쩭(0.1f, 0f), new sg_쩭(0.1f, 1f), Black);
			this.AddPolygon(array, fill, gradient, line).SetGradientAngle(0f);
		}

		/// <summary>
		/// Three layers: a black disc, then a white wedge over the whole unit square from
		/// startAngle through sweepAngle. Last comes a circle with only an outline, since a null
		/// fill yields no brush.
		/// </summary>
		private void AddQuarters(float startAngle, float sweepAngle)
		{
			AddCircle(Black, null, null);
			this.AddPie(new sg_쪎(0f, 0f, 1f, 1f), White, null, null, startAngle, sweepAngle);
			AddCircle(null, null, Black);
		}

		/// <summary>
		/// Four bars, each 0.16 wide. The gap is round(0.36 / 3, 2) = 0.12, so the bars sit at x 0,
		/// 0.28, 0.56 and 0.84, and the last ends at 1. Heights step up from 0.2 by 0.8/3 and round
		/// to 0.2, 0.47, 0.73 and 1. Each top is 1 - height, so all bars share the bottom edge at
		/// 1.
		/// </summary>
		private void AddBars(int filledCount)
		{
			int count = 4;
			int gapCount = count - 1;
			float barWidth = 0.16f;
			float gap = (float)Math.Round((1f - barWidth * (float)count) / (float)gapCount, 2);
			float minHeight = 0.2f;
			float step = (1f - minHeight) / (float)gapCount;
			for (int i = 0; i < count; i++)
			{
				float height = (float)Math.Round(minHeight + (float)i * step, 2);
				sg_쪎 rect = new sg_쪎((float)i * (barWidth + gap), 1f - height, barWidth, height);
				SpreadsheetGear.Color fill = ((filledCount > i) ? BlueLight : GrayLighter);
				SpreadsheetGear.Color gradient = ((filledCount > i) ? BlueMedium : GrayLighter);
				SpreadsheetGear.Color line = ((filledCount > i) ? BlueDark : Gray);
				this.AddRectangle(rect, fill, gradient, line).SetGradientAngle(90f);
			}
		}

		private void AddSquare(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			this.AddRectangle(new sg_쪎(0f, 0f, 1f, 1f), fill, gradient, line);
		}

		/// <summary>
		/// Five-pointed star with vertices 36 degrees apart, starting straight up. Even indices use
		/// radius 1 and odd indices 0.5, mapped into the unit square by v * 0.5 + 0.5. A full star
		/// has 11 vertices, the last repeating the first. A half star has 6, running from the top
		/// point to the inner point at (0.5, 0.75).
		/// </summary>
		private void AddStar(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, bool half)
		{
			int pointCount = 5;
			int vertexCount = (half ? pointCount : (pointCount * 2)) + 1;
			double startAngle = -1.5707963267948966;
			double step = 6.2831853071795862 / (double)pointCount * 0.5;
			sg_쩭[] array = new sg_쩭[vertexCount];
			for (int i = 0; i < vertexCount; i++)
			{
				double angle = startAngle + step * (double)i;
				double radius = ((i % 2 != 0) ? 0.5 : 1.0);
				// Subtracting pi negates the cosine, which mirrors a half star's vertices onto the
				// side where x < 0.5.
				double x = radius * Math.Cos(angle - (half ? 3.1415926535897931 : 0.0));
				double y = radius * Math.Sin(angle);
				array[i] = new sg_쩭((float)(x * 0.5 + 0.5), (float)(y * 0.5 + 0.5));
			}
			// Sets the line join to (sg_퍾)2 instead of the default sg_퍾.븹.
			this.AddPolygon(array, fill, gradient, line).SetLineJoin((sg_퍾)2);
		}

		/// <summary>
		/// A black square with a dark gray outline as the housing, then one lamp of radius 0.4 in
		/// the given colors.
		/// </summary>
		private void AddTrafficLight(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			AddSquare(Black, null, GrayDark);
			this.AddEllipse(new sg_쩭(0.5f, 0.5f), 0.4, 0.4, fill, gradient, line);
		}

		private void AddTriangle(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.5f, 0.07f),
				new sg_쩭(1f, 0.93f),
				new sg_쩭(0f, 0.93f)
			};
			this.AddPolygon(array, fill, gradient, line);
		}

		private void AddUpDownTriangle(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, bool pointDown)
		{
			sg_쩭[] array = new sg_쩭[]
			{
				new sg_쩭(0.5f, 0.27f),
				new sg_쩭(1f, 0.73f),
				new sg_쩭(0f, 0.73f)
			};
			// Rotating 180 degrees about the centre moves the apex from (0.5, 0.27) to (0.5,
			// 0.73).
			if (pointDown)
			{
				Rotate(array, 180.0, 0.5, 0.5);
			}
			this.AddPolygon(array, fill, gradient, line);
		}

		/// <summary>
		/// A full-width band running from y 0.4 to y 0.6.
		/// </summary>
		private void AddDash(SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_쪎 rect = new sg_쪎(0f, (float)0.4, 1f, (float)0.2);
			this.AddRectangle(rect, fill, gradient, line);
		}

		/// <summary>
		/// Each Add* factory builds its shape from the current IconBounds(), appends it to the list
		/// and returns it, so callers can adjust its gradient angle or line join.
		/// </summary>
		private sg_춦.abd.Shape.EllipseShape AddEllipse(sg_쩭 center, double radiusX, double radiusY, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_춦.abd.Shape.EllipseShape shape = new sg_춦.abd.Shape.EllipseShape(this, center, radiusX, radiusY, fill, gradient, line, this.IconBounds());
			shapes.Add(shape);
			return shape;
		}

		private sg_춦.abd.Shape.LineShape AddLine(sg_쩭 start, sg_쩭 end, SpreadsheetGear.Color? line)
		{
			sg_춦.abd.Shape.LineShape shape = new sg_춦.abd.Shape.LineShape(this, start, end, line, this.IconBounds());
			shapes.Add(shape);
			return shape;
		}

		private sg_춦.abd.Shape.PieShape AddPie(sg_쪎 rect, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, float startAngle, float sweepAngle)
		{
			sg_춦.abd.Shape.PieShape shape = new sg_춦.abd.Shape.PieShape(this, rect, fill, gradient, line, this.IconBounds(), startAngle, sweepAngle);
			shapes.Add(shape);
			return shape;
		}

		private sg_춦.abd.Shape.PolygonShape AddPolygon(sg_쩭[] points, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_춦.abd.Shape.PolygonShape shape = new sg_춦.abd.Shape.PolygonShape(this, points, fill, gradient, line, this.IconBounds());
			shapes.Add(shape);
			return shape;
		}

		private sg_춦.abd.Shape.RectangleShape AddRectangle(sg_쪎 rect, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line)
		{
			sg_춦.abd.Shape.RectangleShape shape = new sg_춦.abd.Shape.RectangleShape(this, fill, gradient, line, rect, this.IconBounds());
			shapes.Add(shape);
			return shape;
		}

		/// <summary>
		/// Rotates the points in place about (centerX, centerY) using x' = dx cos - dy sin and y' =
		/// dx sin + dy cos. Points are read through 빏() and 비() and written back through 비() and
		/// 븹().
		/// </summary>
		private static void Rotate(sg_쩭[] points, double degrees, double centerX, double centerY)
		{
			degrees = degrees * Math.PI / 180.0;
			double sin = Math.Sin(degrees);
			double cos = Math.Cos(degrees);
			for (int i = 0; i < points.Length; i++)
			{
				double dx = (double)points[i].빏() - centerX;
				double dy = (double)points[i].비() - centerY;
				points[i].비((float)(dx * cos - dy * sin + centerX));
				points[i].븹((float)(dx * sin + dy * cos + centerY));
			}
		}

		/// <summary>
		/// Fixed RGB palette; most hues come as light, medium and dark shades, passed as fill,
		/// gradient end and outline.
		/// </summary>
		private static readonly SpreadsheetGear.Color Red = SpreadsheetGear.Color.FromArgb(255, 0, 0);

		private static readonly SpreadsheetGear.Color RedLight = SpreadsheetGear.Color.FromArgb(255, 191, 201);

		private static readonly SpreadsheetGear.Color RedMedium = SpreadsheetGear.Color.FromArgb(235, 85, 88);

		private static readonly SpreadsheetGear.Color RedDark = SpreadsheetGear.Color.FromArgb(164, 0, 5);

		private static readonly SpreadsheetGear.Color YellowLight = SpreadsheetGear.Color.FromArgb(255, 245, 212);

		private static readonly SpreadsheetGear.Color YellowMedium = SpreadsheetGear.Color.FromArgb(254, 213, 70);

		private static readonly SpreadsheetGear.Color YellowDark = SpreadsheetGear.Color.FromArgb(216, 133, 3);

		private static readonly SpreadsheetGear.Color GreenLight = SpreadsheetGear.Color.FromArgb(181, 250, 200);

		private static readonly SpreadsheetGear.Color GreenMedium = SpreadsheetGear.Color.FromArgb(68, 178, 99);

		private static readonly SpreadsheetGear.Color GreenDark = SpreadsheetGear.Color.FromArgb(0, 100, 0);

		private static readonly SpreadsheetGear.Color Pink = SpreadsheetGear.Color.FromArgb(255, 127, 127);

		private static readonly SpreadsheetGear.Color Maroon = SpreadsheetGear.Color.FromArgb(100, 0, 0);

		private static readonly SpreadsheetGear.Color BlueLight = SpreadsheetGear.Color.FromArgb(122, 152, 183);

		private static readonly SpreadsheetGear.Color BlueMedium = SpreadsheetGear.Color.FromArgb(48, 95, 143);

		private static readonly SpreadsheetGear.Color BlueDark = SpreadsheetGear.Color.FromArgb(0, 46, 95);

		private static readonly SpreadsheetGear.Color White = SpreadsheetGear.Color.FromArgb(255, 255, 255);

		private static readonly SpreadsheetGear.Color GrayLighter = SpreadsheetGear.Color.FromArgb(213, 213, 213);

		private static readonly SpreadsheetGear.Color GrayLight = SpreadsheetGear.Color.FromArgb(187, 187, 187);

		private static readonly SpreadsheetGear.Color Gray = SpreadsheetGear.Color.FromArgb(128, 128, 128);

		private static readonly SpreadsheetGear.Color GrayDark = SpreadsheetGear.Color.FromArgb(64, 64, 64);

		private static readonly SpreadsheetGear.Color GrayDarker = SpreadsheetGear.Color.FromArgb(32, 32, 32);

		private static readonly SpreadsheetGear.Color Black = SpreadsheetGear.Color.FromArgb(0, 0, 0);

		/// <summary>
		/// Base type for icon parts, holding optional fill, gradient and outline colors. A missing
		/// fill gives no brush and a missing line color gives no pen, so a part can be outline-only
		/// or fill-only.
		/// </summary>
		internal abstract class Shape
		{
			private readonly sg_춦.abd owner;

			private SpreadsheetGear.Color? fillColor;

			private SpreadsheetGear.Color? gradientColor;

			private SpreadsheetGear.Color? lineColor;

			/// <summary>
			/// Defaults to 45 degrees; flags, boxes and bars override it.
			/// </summary>
			private float gradientAngle;

			private sg_퍾 lineJoin;

			internal abstract void Offset(int dx, int dy);

			internal abstract void Draw(sg_짞 graphics);

			internal Shape(sg_춦.abd owner, SpreadsheetGear.Color? fillColor, SpreadsheetGear.Color? gradientColor, SpreadsheetGear.Color? lineColor)
			{
				this.owner = owner;
				this.fillColor = fillColor;
				this.gradientColor = gradientColor;
				this.lineColor = lineColor;
				this.gradientAngle = 45f;
				this.lineJoin = sg_퍾.븹;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal float GetGradientAngle()
			{
				return this.gradientAngle;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetGradientAngle(float value)
			{
				this.gradientAngle = value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_퍾 GetLineJoin()
			{
				return this.lineJoin;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetLineJoin(sg_퍾 value)
			{
				this.lineJoin = value;
			}

			[System.Runtime.CompilerServices.SpecialName]
			protected sg_춦.abd Owner()
			{
				return this.owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			protected SpreadsheetGear.Color? FillColor()
			{
				return this.fillColor;
			}

			[System.Runtime.CompilerServices.SpecialName]
			protected SpreadsheetGear.Color? GradientColor()
			{
				return this.gradientColor;
			}

			[System.Runtime.CompilerServices.SpecialName]
			protected SpreadsheetGear.Color? LineColor()
			{
				return this.lineColor;
			}

			/// <summary>
			/// Both bounds overloads end in the binding overload. The gradient is tied to the
			/// shape's bounds, with the third argument true unless the element's graphics mode is
			/// sg_죖.빏.
			/// </summary>
			protected sg_졾 GetBrush(sg_짞 graphics, sg_쪃 bounds)
			{
				return this.GetBrush(graphics, new sg_쪎(bounds));
			}

			protected sg_졾 GetBrush(sg_짞 graphics, sg_쪎 bounds)
			{
				bool notPrinting = graphics.GetGraphicsMode(this.Owner().Owner()) != sg_죖.빏;
				sg_쩌.ya binding = new sg_쩌.ya(bounds, true, notPrinting);
				return this.GetBrush(graphics, binding);
			}

			/// <summary>
			/// Returns null when there is no fill. It builds a two-stop gradient only when a
			/// gradient color exists and differs from the fill; otherwise it returns a solid brush
			/// in the fill color.
			/// </summary>
			protected sg_졾 GetBrush(sg_짞 graphics, sg_쩌.ya binding)
			{
				if (!this.FillColor().HasValue)
				{
					return null;
				}
				SpreadsheetGear.Color startColor = this.FillColor().Value;
				if (this.GradientColor().HasValue)
				{
					SpreadsheetGear.Color endColor = this.GradientColor().Value;
					if (endColor != startColor)
					{
						sg_즲[] stops = new sg_즲[]
						{
							new sg_즲(startColor, 0f),
							new sg_즲(endColor, 1f)
						};
						sg_풑.aoa type = sg_풑.aoa.븹;
						sg_푚 rect = new sg_푚(0f, 0f, 1f, 1f);
						sg_풑.aob mode = sg_풑.aob.빥;
						sg_즧.xx vertex = (sg_즧.xx)5;
						sg_즧 transform = new sg_즧(rect, mode, (double)this.GetGradientAngle(), vertex);
						return graphics.GetBrush(type, stops, transform, binding);
					}
				}
				return graphics.GetBrush(startColor, false);
			}

			/// <summary>
			/// Pen width is the owning painter's LineWidth, so every outline scales with the icon
			/// size.
			/// </summary>
			protected sg_쩗 GetPen(sg_짞 graphics)
			{
				if (!this.LineColor().HasValue)
				{
					return null;
				}
				return graphics.GetPen(this.LineColor().Value, (double)this.Owner().LineWidth(), (sg_퍳)2, this.GetLineJoin(), SpreadsheetGear.Shapes.LineDashStyle.Solid);
			}

			internal class EllipseShape : sg_춦.abd.Shape
			{
				private sg_쪃 bounds;

				internal override void Offset(int dx, int dy)
				{
					this.bounds.븹(dx, dy);
				}

				internal override void Draw(sg_짞 graphics)
				{
					try
					{
						// The 비() and 븹() calls on graphics are paired, with 븹 in finally so it
						// runs even if drawing throws.
						graphics.비();
						graphics.Ellipse(this.GetBrush(graphics, this.bounds), this.GetPen(graphics), this.bounds);
					}
					finally
					{
						graphics.븹();
					}
				}

				/// <summary>
				/// Converts a unit-square centre and radii into pixel edges. Left and top move in
				/// from the area's 뺑() and 뺆() edges; right and bottom move back from its 빚() and
				/// 비() edges. Each distance is the fraction times size, truncated. Example: size 16
				/// and radius 0.4 give offsets of (int)1.6 = 1.
				/// </summary>
				internal EllipseShape(sg_춦.abd owner, sg_쩭 center, double radiusX, double radiusY, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, sg_쪃 area) : base(owner, fill, gradient, line)
				{
					double size = (double)area.빻();
					float centerX = center.빏();
					float centerY = center.비();
					double leftFraction = (double)centerX - radiusX;
					double topFraction = (double)centerY - radiusY;
					double rightFraction = 1.0 - ((double)centerX + radiusX);
					double bottomFraction = 1.0 - ((double)centerY + radiusY);
					int left = area.뺑() + (int)(leftFraction * size);
					int top = area.뺆() + (int)(topFraction * size);
					int right = area.빚() - (int)(rightFraction * size);
					int bottom = area.비() - (int)(bottomFraction * size);
					this.bounds = sg_쪃.븹(left, top, right, bottom);
				}
			}

			internal class LineShape : sg_춦.abd.Shape
			{
				private sg_쩢 start;

				private sg_쩢 end;

				internal override void Offset(int dx, int dy)
				{
					this.start.븹(dx, dy);
					this.end.븹(dx, dy);
				}

				internal override void Draw(sg_짞 graphics)
				{
					graphics.Line(this.GetPen(graphics), this.start.빏(), this.start.비(), this.end.빏(), this.end.비());
				}

				/// <summary>
				/// Endpoints are scaled by the area's 빻() extent and rounded; with no fill color,
				/// only a pen is built.
				/// </summary>
				internal LineShape(sg_춦.abd owner, sg_쩭 start, sg_쩭 end, SpreadsheetGear.Color? line, sg_쪃 area) : base(owner, null, null, line)
				{
					int size = area.빻();
					this.start = new sg_쩢(area.뺑() + (int)Math.Round((double)((float)size * start.빏())), area.뺆() + (int)Math.Round((double)((float)size * start.비())));
					this.end = new sg_쩢(area.뺑() + (int)Math.Round((double)((float)size * end.빏())), area.뺆() + (int)Math.Round((double)((float)size * end.비())));
				}
			}

			internal class PieShape : sg_춦.abd.Shape
			{
				private sg_쪃 bounds;

				private float startAngle;

				private float sweepAngle;

				internal override void Offset(int dx, int dy)
				{
					this.bounds.븹(dx, dy);
				}

				internal override void Draw(sg_짞 graphics)
				{
					// A path holds the wedge and is disposed in finally, after the paired graphics
					// call.
					sg_짓 path = graphics.GetPath();
					try
					{
						path.AddPie(this.bounds.뺑(), this.bounds.뺆(), this.bounds.빻(), this.bounds.빰(), this.startAngle, this.sweepAngle);
						graphics.비();
						graphics.Path(this.GetBrush(graphics, this.bounds), this.GetPen(graphics), path);
					}
					finally
					{
						graphics.븹();
						path.Dispose();
					}
				}

				internal PieShape(sg_춦.abd owner, sg_쪎 rect, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, sg_쪃 area, float startAngle, float sweepAngle) : base(owner, fill, gradient, line)
				{
					int size = area.빻();
					// Maps the unit rectangle to pixels: the position is offset from the area's
					// origin and the size is scaled, each rounded. For example, size 16 and the
					// unit square give a 16 by 16 box at the area corner.
					this.bounds = new sg_쪃(area.뺑() + (int)Math.Round((double)((float)size * rect.뺆())), area.뺆() + (int)Math.Round((double)((float)size * rect.빻())), (int)Math.Round((double)((float)size * rect.빰())), (int)Math.Round((double)((float)size * rect.빥())));
					this.startAngle = startAngle;
					this.sweepAngle = sweepAngle;
				}
			}

			internal class PolygonShape : sg_춦.abd.Shape
			{
				private sg_쩢[] points;

				internal override void Offset(int dx, int dy)
				{
					for (int i = 0; i < this.points.Length; i++)
					{
						this.points[i].븹(dx, dy);
					}
				}

				internal override void Draw(sg_짞 graphics)
				{
					try
					{
						graphics.비();
						// The gradient is bound to the rectangle that sg_쥚.븹 produces from the
						// points.
						graphics.Polygon(this.GetBrush(graphics, sg_쥚.븹<sg_쩢>(this.points)), this.GetPen(graphics), this.points, 0, this.points.Length);
					}
					finally
					{
						graphics.븹();
					}
				}

				/// <summary>
				/// Each unit point becomes the area origin plus the rounded point times size.
				/// Example: with size 16, (0.32, 0.5) becomes origin + (5, 8).
				/// </summary>
				internal PolygonShape(sg_춦.abd owner, sg_쩭[] points, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, sg_쪃 area) : base(owner, fill, gradient, line)
				{
					int size = area.빻();
					this.points = new sg_쩢[points.Length];
					for (int i = 0; i < points.Length; i++)
					{
						this.points[i] = new sg_쩢(area.뺑() + (int)Math.Round((double)((float)size * points[i].빏())), area.뺆() + (int)Math.Round((double)((float)size * points[i].비())));
					}
				}
			}

			internal class RectangleShape : sg_춦.abd.Shape
			{
				private sg_쪃 bounds;

				internal override void Offset(int dx, int dy)
				{
					this.bounds.븹(dx, dy);
				}

				internal override void Draw(sg_짞 graphics)
				{
					graphics.Rectangle(this.GetBrush(graphics, this.bounds), this.GetPen(graphics), this.bounds);
				}

				/// <summary>
				/// Maps the unit rectangle the same way as PieShape: the offset from the area
				/// origin and the extents are scaled by size and rounded.
				/// </summary>
				internal RectangleShape(sg_춦.abd owner, SpreadsheetGear.Color? fill, SpreadsheetGear.Color? gradient, SpreadsheetGear.Color? line, sg_쪎 rect, sg_쪃 area) : base(owner, fill, gradient, line)
				{
					int size = area.빻();
					this.bounds = new sg_쪃(area.뺑() + (int)Math.Round((double)((float)size * rect.뺆())), area.뺆() + (int)Math.Round((double)((float)size * rect.빻())), (int)Math.Round((double)((float)size * rect.빰())), (int)Math.Round((double)((float)size * rect.빥())));
				}
			}
		}
	}

	/// <summary>
	/// In graphics mode sg_죖.빏, flag 비 decides whether Paint also shifts by the cell's 뺆()
	/// coordinate; 빏 (255) includes that bit.
	/// </summary>
	[Flags]
	internal enum aba : int
	{
		븹 = 0,
		비 = 1,
		빏 = 255
	}

	/// <summary>
	/// Host contract: it supplies the flags, the cell rectangle and the two alignments used to
	/// place the icon.
	/// </summary>
	internal interface abb
	{
		[System.Runtime.CompilerServices.SpecialName]
		sg_춦.aba 븹();

		[System.Runtime.CompilerServices.SpecialName]
		sg_쪃 비();

		[System.Runtime.CompilerServices.SpecialName]
		SpreadsheetGear.HAlign 빏();

		[System.Runtime.CompilerServices.SpecialName]
		SpreadsheetGear.VAlign 빻();
	}

	private readonly sg_춦.abb host;

	/// <summary>
	/// Created on demand by GetOrCreateIcon; null means the cell draws no icon.
	/// </summary>
	private sg_춦.abd iconPainter;

	/// <summary>
	/// Created on demand by GetOrCreateDataBar; null means the cell draws no bar.
	/// </summary>
	private sg_춦.abc dataBarPainter;

	internal override sg_쥏 UIElementType
	{
		get
		{
			return sg_쥏.비;
		}
	}

	internal sg_춦(sg_춦.abb host)
	{
		this.host = host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_춦.abc 뻿()
	{
		return this.dataBarPainter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_춦.abd 뻴()
	{
		return this.iconPainter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻩()
	{
		return this.dataBarPainter != null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻞()
	{
		return this.iconPainter != null;
	}

	/// <summary>
	/// Icon size from the icon settings, or 0 when there is no icon painter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int 뻓()
	{
		return (!this.뻞()) ? 0 : this.iconPainter.빰();
	}

	/// <summary>
	/// Cell rectangle from the host; both painters lay out against it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뺽()
	{
		return this.뺲().비();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_춦.abb 뺲()
	{
		return this.host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_춦.aba 빰()
	{
		return this.뺲().븹();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.HAlign 빥()
	{
		return this.뺲().빏();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.VAlign 빚()
	{
		return this.뺲().빻();
	}

	/// <summary>
	/// Clears cached geometry and settings of existing painters without removing them.
	/// </summary>
	internal void 빏()
	{
		if (this.뻩())
		{
			this.dataBarPainter.비();
		}
		if (this.뻞())
		{
			this.iconPainter.빚();
		}
	}

	/// <summary>
	/// Copies painters from another sg_춦. A painter is created here when the source has one;
	/// otherwise this element's painter is dropped. Geometry is not copied and is laid out on the
	/// next paint.
	/// </summary>
	internal override void 옋(sg_쬨 other)
	{
		base.옋(other);
		sg_춦 source = other as sg_춦;
		if (source.뻩())
		{
			this.GetOrCreateDataBar().븹(source.dataBarPainter);
		}
		else
		{
			this.dataBarPainter = null;
		}
		if (source.뻞())
		{
			this.GetOrCreateIcon().븹(source.iconPainter);
		}
		else
		{
			this.iconPainter = null;
		}
	}

	internal override void 줍()
	{
		this.빏();
	}

	/// <summary>
	/// Shows one icon at the given size. It starts from default bar and icon settings, sets the
	/// icon and size, and passes both on. Bar settings stay at their defaults, so a bar is set only
	/// if those defaults pass 비().
	/// </summary>
	internal void 븹(sg_짞 graphics, SpreadsheetGear.Icon icon, int size)
	{
		sg_좔 dataBar = sg_좔.ejj;
		sg_좟 iconSettings = sg_좟.ejm;
		iconSettings.ejn = icon;
		iconSettings.빏 = size;
		this.븹(graphics, ref dataBar, ref iconSettings);
	}

	/// <summary>
	/// Creates painters on demand and applies only settings whose 비() check passes; a failing check
	/// leaves any existing painter unchanged.
	/// </summary>
	internal void 븹(sg_짞 graphics, ref sg_좔 dataBar, ref sg_좟 iconSettings)
	{
		if (dataBar.비())
		{
			this.GetOrCreateDataBar().븹(dataBar);
		}
		if (iconSettings.비())
		{
			this.GetOrCreateIcon().븹(iconSettings);
		}
	}

	/// <summary>
	/// Does nothing with dx and dy; the painters apply their offsets inside Paint.
	/// </summary>
	internal override void 죡(int dx, int dy)
	{
	}

	/// <summary>
	/// Chooses the drawing offset from the graphics mode, then draws the bar before the icon.
	/// </summary>
	internal override void Paint(sg_짞 g)
	{
		int offsetX = 0;
		int offsetY = 0;
		bool trackElement = false;
		switch (g.GetGraphicsMode(this))
		{
		// In mode 빏, x always shifts by the cell's 뺑() coordinate, and y shifts by 뺆() only when
		// the host flags include 비.
		case sg_죖.빏:
			offsetX = this.뺽().뺑();
			if ((this.빰() & sg_춦.aba.비) != 0)
			{
				offsetY = this.뺽().뺆();
			}
			break;
		case sg_죖.비:
			offsetX = this.뺽().뺑();
			offsetY = this.뺽().뺆();
			break;
		case sg_죖.빚:
			trackElement = true;
			break;
		}
		// Only mode 빚 reaches here. It adds this element and calls 븹(g, true), then
		// RemoveUIElements, before painting. After both painters draw, it calls 비(g, true).
		if (trackElement)
		{
			g.AddUIElement(this);
			this.븹(g, true);
			g.RemoveUIElements();
		}
		if (this.뻩())
		{
			this.dataBarPainter.븹(g, offsetX, offsetY);
		}
		if (this.뻞())
		{
			this.iconPainter.븹(g, offsetX, offsetY);
		}
		if (trackElement)
		{
			this.비(g, true);
		}
	}

	/// <summary>
	/// Creates the bar painter on first use and returns the same instance afterwards.
	/// </summary>
	private sg_춦.abc GetOrCreateDataBar()
	{
		if (!this.뻩())
		{
			this.dataBarPainter = new sg_춦.abc(this);
		}
		return this.dataBarPainter;
	}

	/// <summary>
	/// Creates the icon painter on first use and returns the same instance afterwards.
	/// </summary>
	private sg_춦.abd GetOrCreateIcon()
	{
		if (!this.뻞())
		{
			this.iconPainter = new sg_춦.abd(this);
		}
		return this.iconPainter;
	}
}
