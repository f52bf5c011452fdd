/*
 * Works out and paints the cell border and gridline lines of a sheet view. 뽔(RenderPass) fills a
 * row-major grid of EdgePair values, one per visible row and column interval plus one extra slot
 * in each direction for the line past the last interval. 뽔(RenderPass, IntRect) blanks the inner
 * edges of that grid inside a pixel rectangle. Paint reads the grid and turns runs of matching
 * edges into filled rectangles, which it hands to a recycled rectangle list. 뽔(RenderPass) has to
 * run first, because it is the only method that allocates the edges array.
 */
using System;

internal class GridlinesAppearance : UIElement.Appearance.AppearanceVariant
{
	private GridView owner;

	/// <summary>
	/// Trimmed to empty at the start of each Paint and recycled at its end.
	/// </summary>
	private LayoutElement.GridCellList rectangles;

	/// <summary>
	/// Row-major with columns.GetCount() + 1 slots per row: with 3 column intervals a row is 4
	/// wide, so row 2, column 1 is index 9. The array is only ever replaced when too small, so it
	/// can be longer than the current grid.
	/// </summary>
	private EdgePair[] edges;

	internal GridlinesAppearance(GridView owner)
	{
		this.owner = owner;
		rectangles = new LayoutElement.GridCellList();
	}

	internal void 뽔(RenderPass state, IntRect bounds)
	{
		RenderDevice valueSet = state.GetDevice();
		SheetViewLayout view = state.GetLayout();
		Interval.IntervalList rows = view.RowIntervals();
		Interval.IntervalList columns = view.ColumnIntervals();
		Worksheet sheet = state.GetWorksheet();
		int rowCount = rows.GetCount() + 1;
		int columnCount = columns.GetCount() + 1;
		int x = view.ViewLeft();
		int firstColumn;
		// Accumulates column sizes from ViewLeft until the running x reaches the rectangle's left.
		// With sizes of 64 and a left of 100, x goes 0, 64, 128, leaving firstColumn at 2.
		for (firstColumn = 0; firstColumn + 1 < columnCount && x < bounds.GetX(); firstColumn++)
		{
			x += columns.GetAt(firstColumn).GetSize();
		}
		int lastColumn;
		// Continues adding sizes until x reaches the rectangle's right edge, or until the extra
		// last slot is reached.
		for (lastColumn = firstColumn; lastColumn + 1 < columnCount; lastColumn++)
		{
			x += columns.GetAt(lastColumn).GetSize();
			if (x >= bounds.GetRight())
			{
				break;
			}
		}
		int y = view.ViewTop();
		int firstRow;
		for (firstRow = 0; firstRow + 1 < rowCount && y < bounds.GetY(); firstRow++)
		{
			y += rows.GetAt(firstRow).GetSize();
		}
		// Inside the range, the vertical field is blanked for every row after the first and the
		// horizontal field for every column after the first. The edges on the first row and first
		// column of the range are kept.
		for (int row = firstRow; row < rowCount; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				int index = row * columnCount + column;
				if (row != firstRow)
				{
					edges[index].ClearVertical();
				}
				if (column != firstColumn)
				{
					edges[index].ClearHorizontal();
				}
			}
			if (row + 1 < rowCount)
			{
				y += rows.GetAt(row).GetSize();
			}
			else
			{
				// The extra last slot has no interval, so its height comes from the next visible
				// sheet row, when one exists.
				int nextRow = sheet.NextVisibleRow(rows.GetAt(row - 1).GetIndex(), 1048575);
				if (nextRow <= 1048575)
				{
					y += sheet.GetRowHeightPixels(valueSet, nextRow);
				}
			}
			// Rows stop once the running y reaches the rectangle's bottom.
			if (y >= bounds.GetBottom())
			{
				break;
			}
		}
	}

	internal void 뽔(RenderPass state)
	{
		RenderContext context = state.GetSurface();
		Worksheet sheet = state.GetWorksheet();
		SheetViewLayout view = state.GetLayout();
		Interval.IntervalList rows = view.RowIntervals();
		Interval.IntervalList columns = view.ColumnIntervals();
		IWorksheetViewHost settings = owner.GetWindow();
		settings.GetGridlineSettings(out var gridColor, out var colorIndex, out var showGrid);
		// A color index of -1 takes the color from the context's gridline background brush; with
		// no brush, gridlines are turned off and the color emptied.
		if (showGrid && colorIndex == -1)
		{
			RenderBrush fill = context.GetBackgroundBrush(BackgroundKind.Gridlines);
			if (fill != null)
			{
				gridColor = fill.GetColor();
			}
			else
			{
				showGrid = false;
				gridColor = SpreadsheetGear.Colors.Empty;
			}
		}
		int rowCount = rows.GetCount() + 1;
		int columnCount = columns.GetCount() + 1;
		int cellCount = rowCount * columnCount;
		EdgePair pair = default(EdgePair);
		// Grow-only allocation; old contents are overwritten only for the slots written below.
		if (edges == null || edges.Length < cellCount)
		{
			edges = new EdgePair[cellCount];
		}
		// With no row or no column intervals the loop is skipped and the edges keep their previous
		// values.
		if (rowCount > 1 && columnCount > 1)
		{
			bool printing = context.AdjustsColors();
			bool flag = state.IsRestricted();
			SpreadsheetGear.Color defaultColor = ChartUtil.DefaultLineColor;
			int firstRowLimit;
			int firstColumnLimit;
			int lastRowLimit;
			int lastColumnLimit;
			// When AdjustsColors is false, the limits come from the window settings. Otherwise the
			// top row and left column bound the start and the last interval indexes bound the end.
			if (!printing)
			{
				firstRowLimit = settings.bmc();
				firstColumnLimit = settings.GetFirstColumnLimit();
				lastRowLimit = settings.GetLastRowLimit();
				lastColumnLimit = settings.GetLastColumnLimit();
			}
			else
			{
				firstRowLimit = settings.GetTopRow();
				lastRowLimit = rows.GetAt(rowCount - 2).GetIndex();
				firstColumnLimit = settings.GetLeftColumn();
				lastColumnLimit = columns.GetAt(columnCount - 2).GetIndex();
			}
			// The visible row before the first interval is used as the first neighbour, or -1 when
			// it falls before the limit; columns are handled the same way.
			int previousRow = sheet.PreviousVisibleRow(rows.GetAt(0).GetIndex(), firstRowLimit);
			if (previousRow < firstRowLimit)
			{
				previousRow = -1;
			}
			int firstPreviousColumn = sheet.PreviousVisibleColumn(columns.GetAt(0).GetIndex(), firstColumnLimit);
			if (firstPreviousColumn < firstColumnLimit)
			{
				firstPreviousColumn = -1;
			}
			int index = 0;
			// The extra last column slot uses the next visible column, replaced by 16384 when past
			// the limit.
			int finalColumn = sheet.NextVisibleColumn(columns.GetAt(columnCount - 2).GetIndex(), lastColumnLimit);
			if (finalColumn > lastColumnLimit)
			{
				finalColumn = 16384;
			}
			for (int i = 0; i < rowCount; i++)
			{
				int row;
				if (i + 1 < rowCount)
				{
					row = rows.GetAt(i).GetIndex();
				}
				else
				{
					// The extra last row slot works the same way, falling back to 1048576 past the
					// limit.
					row = sheet.NextVisibleRow(rows.GetAt(i - 1).GetIndex(), lastRowLimit);
					if (row > lastRowLimit)
					{
						row = 1048576;
					}
				}
				int previousColumn = firstPreviousColumn;
				for (int j = 0; j < columnCount; j++)
				{
					int column = ((j + 1 < columnCount) ? columns.GetAt(j).GetIndex() : finalColumn);
					bool changed = false;
					// Each cell's edges are computed against the previous row and column. When the
					// call reports a change, that row's band is marked pending on the owner.
					sheet.GetGridlineBorders(row, column, previousRow, previousColumn, showGrid, gridColor, defaultColor, flag, out pair.vertical.Style, out pair.vertical.Color, out pair.horizontal.Style, out pair.horizontal.Color, ref changed);
					if (changed)
					{
						owner.GetPendingAreas().ExtendBand(row);
					}
					// The index advances row by row, matching the arithmetic in GetVertical and
					// GetHorizontal.
					edges[index++] = pair;
					previousColumn = column;
				}
				previousRow = row;
			}
		}
	}

	/// <summary>
	/// Two passes over the edge grid. The first draws the lines running down each column boundary
	/// from the horizontal field; the second draws the lines running across each row boundary from
	/// the vertical field. Each pass joins consecutive cells into one run while the edge keeps its
	/// style and color, is not Double, and no crossing edge at the join compares higher.
	/// </summary>
	internal override void Paint(RenderContext context)
	{
		base.SetSurface(context, true);
		rectangles.Trim(0);
		SheetViewLayout view = owner.GetLayout();
		Interval.IntervalList rows = view.RowIntervals();
		Interval.IntervalList columns = view.ColumnIntervals();
		int rowCount = rows.GetCount() + 1;
		int columnCount = columns.GetCount() + 1;
		// The zoom percentage scales line widths only when AdjustsColors is true; a zoom of 150
		// gives 1.5.
		double scale = context.AdjustsColors() ? context.GetZoom() * 0.01 : 1.0;
		double dpiX = context.GetDpiX() * scale;
		// The thick width is dpi / 72 pixels and the thin width dpi / 144, each at least 1. At 96
		// dpi both are 1; at 192 dpi thin is 1 and thick rounds 2.67 up to 3.
		int thinX = Math.Max((int)Math.Round(dpiX * 0.006944444444444444), 1);
		int thickX = Math.Max((int)Math.Round(dpiX * 0.013888888888888888), 1);
		double dpiY = context.GetDpiY() * scale;
		int thinY = Math.Max((int)Math.Round(dpiY * 0.006944444444444444), 1);
		int thickY = Math.Max((int)Math.Round(dpiY * 0.013888888888888888), 1);
		int left = view.ViewLeft() + 1;
		int top;
		// Interior-colored fill for the gap strip between the two lines of a Double edge.
		RenderBrush gridFill = context.CreateSolidBrush(ChartUtil.DefaultInteriorColor, false);
		BorderEdge current = default(BorderEdge);
		BorderEdge before = default(BorderEdge);
		BorderEdge startLeft = default(BorderEdge);
		BorderEdge startRight = default(BorderEdge);
		BorderEdge endLeft = default(BorderEdge);
		BorderEdge endRight = default(BorderEdge);
		BorderEdge after = default(BorderEdge);
		for (int column = 0; column < columnCount; column++)
		{
			int bottom = view.ViewTop() + 1;
			// Reset for each column, so the first row has no edge above it.
			before = default(BorderEdge);
			for (int row = 0; row + 1 < rowCount; row++)
			{
				top = bottom;
				int start = top;
				bottom += rows.GetAt(row).GetSize();
				if (row != 0)
				{
					GetHorizontal(row - 1, column, out before);
				}
				if (column != 0)
				{
					GetVertical(row, column - 1, out startLeft);
				}
				GetVertical(row, column, out startRight);
				GetHorizontal(row, column, out current);
				do
				{
					// Each extension looks one slot ahead at the next edge on the same line and
					// the two crossing edges at the join. The run stops at the last real row, on a
					// Double edge, on a change of style or color, or when a crossing edge compares
					// above the current one.
					GetHorizontal(row + 1, column, out after);
					if (column != 0)
					{
						GetVertical(row + 1, column - 1, out endLeft);
					}
					GetVertical(row + 1, column, out endRight);
					if (row + 2 >= rowCount || current.Style == BorderLineStyle.Double || current.Style != after.Style || !(current.Color == after.Color) || current.Compare(ref endLeft) < 0 || current.Compare(ref endRight) < 0)
					{
						break;
					}
					row++;
					bottom += rows.GetAt(row).GetSize();
				}
				while (row + 1 < rowCount);
				int end = bottom - 1;
				int beforeOrder = before.Compare(ref current);
				int startLeftOrder = startLeft.Compare(ref current);
				int startRightOrder = startRight.Compare(ref current);
				int afterOrder = after.Compare(ref current);
				int endLeftOrder = endLeft.Compare(ref current);
				int endRightOrder = endRight.Compare(ref current);
				// The line spans from left minus its width to left plus its offset minus 1. A
				// width of 0 (None, or HiddenGridline when not inclusive) leaves lineLeft equal to
				// left, and nothing is drawn.
				int lineLeft = left - current.GetWidth(thinX, thickX, false);
				if (lineLeft < left)
				{
					int lineRight = left + current.GetOffset(thinX, thickX) - 1;
					// If any neighbour at the start compares positive, or at least two of them are
					// Double, the run begins after the crossing line. If all compare negative, the
					// run reaches back over the crossing line's width.
					if (AnyPositive(beforeOrder, startLeftOrder, startRightOrder) || AtLeastTwoDouble(before.Style, startLeft.Style, startRight.Style))
					{
						start += Math.Max(startLeft.GetOffset(thinY, thickY), startRight.GetOffset(thinX, thickX));
					}
					else if (AllNegative(beforeOrder, startLeftOrder, startRightOrder))
					{
						start -= Math.Max(startLeft.GetWidth(thinY, thickY, false), startRight.GetWidth(thinY, thickY, false));
					}
					// The end of the run is trimmed or extended by the same rules, using the
					// neighbours at the far end.
					if (AnyPositive(afterOrder, endLeftOrder, endRightOrder) || AtLeastTwoDouble(after.Style, endLeft.Style, endRight.Style))
					{
						end -= Math.Max(endLeft.GetWidth(thinY, thickY, true), endRight.GetWidth(thinY, thickY, true));
					}
					else if (AllNegative(afterOrder, endLeftOrder, endRightOrder))
					{
						end += Math.Max(endLeft.GetOffset(thinX, thickX), endRight.GetOffset(thinX, thickX));
					}
					if (current.Style != BorderLineStyle.Double)
					{
						rectangles.AddCell(context, GetEdgeFill(context, current), lineLeft, start, lineRight - lineLeft + 1, end - start + 1);
					}
					else
					{
						// A Double edge becomes three strips, each thickX wide: a gap strip at
						// left - thickX, and line strips at left - 2 * thickX and at left. Their
						// start and end points shift by thickY where neighbouring edges are
						// Double, so that joining double lines meet.
						int leftStart;
						int gapStart;
						int rightStart;
						if (before.Style == BorderLineStyle.Double || startLeft.Style == BorderLineStyle.Double || startRight.Style == BorderLineStyle.Double)
						{
							leftStart = rightStart = top;
							gapStart = top - thickY;
							if (startLeft.Style == BorderLineStyle.Double)
							{
								leftStart += thickY;
							}
							else if (startRight.Style == BorderLineStyle.Double)
							{
								leftStart -= thickY;
							}
							if (startRight.Style == BorderLineStyle.Double)
							{
								rightStart += thickY;
							}
							else if (startLeft.Style == BorderLineStyle.Double)
							{
								rightStart -= thickY;
							}
						}
						else
						{
							rightStart = gapStart = leftStart = start;
						}
						int leftEnd;
						int gapEnd;
						int rightEnd;
						if (after.Style == BorderLineStyle.Double || endLeft.Style == BorderLineStyle.Double || endRight.Style == BorderLineStyle.Double)
						{
							rightEnd = gapEnd = leftEnd = bottom - 1;
							if (endLeft.Style == BorderLineStyle.Double)
							{
								leftEnd -= thickY;
							}
							else if (after.Style == BorderLineStyle.Double)
							{
								leftEnd++;
							}
							if (endRight.Style == BorderLineStyle.Double)
							{
								rightEnd -= thickY;
							}
							else if (after.Style == BorderLineStyle.Double)
							{
								rightEnd++;
							}
						}
						else
						{
							rightEnd = gapEnd = leftEnd = end;
						}
						rectangles.AddCell(context, gridFill, left - thickX, gapStart, thickX, gapEnd - gapStart + 1);
						RenderBrush lineFill = context.CreateSolidBrush(current.Color, true);
						rectangles.AddCell(context, lineFill, left - thickX * 2, leftStart, thickX, leftEnd - leftStart + 1);
						rectangles.AddCell(context, lineFill, left, rightStart, thickX, rightEnd - rightStart + 1);
					}
				}
			}
			// The extra last column has no interval size, so the loop breaks before left would be
			// advanced past it.
			if (column + 1 >= columnCount)
			{
				break;
			}
			left += columns.GetAt(column).GetSize();
		}
		// The second pass mirrors the first with x and y swapped, walking row tops and drawing
		// from the vertical field.
		top = view.ViewTop() + 1;
		BorderEdge previous = default(BorderEdge);
		BorderEdge startAbove = default(BorderEdge);
		BorderEdge startBelow = default(BorderEdge);
		BorderEdge endAbove = default(BorderEdge);
		BorderEdge endBelow = default(BorderEdge);
		BorderEdge next = default(BorderEdge);
		for (int row = 0; row < rowCount; row++)
		{
			int right = view.ViewLeft() + 1;
			previous = default(BorderEdge);
			for (int column = 0; column + 1 < columnCount; column++)
			{
				left = right;
				int start = left;
				right += columns.GetAt(column).GetSize();
				if (column != 0)
				{
					GetVertical(row, column - 1, out previous);
				}
				if (row != 0)
				{
					GetHorizontal(row - 1, column, out startAbove);
				}
				GetHorizontal(row, column, out startBelow);
				GetVertical(row, column, out current);
				do
				{
					// Runs extend across columns under the same stopping rules, with crossing
					// edges taken from the row above and the current row.
					GetVertical(row, column + 1, out next);
					if (row != 0)
					{
						GetHorizontal(row - 1, column + 1, out endAbove);
					}
					GetHorizontal(row, column + 1, out endBelow);
					if (column + 2 >= columnCount || current.Style == BorderLineStyle.Double || current.Style != next.Style || !(current.Color == next.Color) || current.Compare(ref endAbove) < 0 || current.Compare(ref endBelow) < 0)
					{
						break;
					}
					column++;
					right += columns.GetAt(column).GetSize();
				}
				while (column + 1 < columnCount);
				int end = right - 1;
				int previousOrder = previous.Compare(ref current);
				int startAboveOrder = startAbove.Compare(ref current);
				int startBelowOrder = startBelow.Compare(ref current);
				int nextOrder = next.Compare(ref current);
				int endAboveOrder = endAbove.Compare(ref current);
				int endBelowOrder = endBelow.Compare(ref current);
				int lineTop = top - current.GetWidth(thinY, thickY, false);
				if (lineTop < top)
				{
					int lineBottom = top + current.GetOffset(thinY, thickY) - 1;
					if (AnyPositive(previousOrder, startAboveOrder, startBelowOrder) || AtLeastTwoDouble(previous.Style, startAbove.Style, startBelow.Style))
					{
						start += Math.Max(startAbove.GetOffset(thinX, thickX), startBelow.GetOffset(thinX, thickX));
					}
					else
					{
						start -= Math.Max(startAbove.GetWidth(thinX, thickX, false), startBelow.GetWidth(thinX, thickX, false));
					}
					if (AnyPositive(nextOrder, endAboveOrder, endBelowOrder) || AtLeastTwoDouble(next.Style, endAbove.Style, endBelow.Style))
					{
						end -= Math.Max(endAbove.GetWidth(thinX, thickX, true), endBelow.GetWidth(thinX, thickX, true));
					}
					else
					{
						end += Math.Max(endAbove.GetOffset(thinX, thickX), endBelow.GetOffset(thinX, thickX));
					}
					if (current.Style != BorderLineStyle.Double)
					{
						rectangles.AddCell(context, GetEdgeFill(context, current), start, lineTop, end - start + 1, lineBottom - lineTop + 1);
					}
					else
					{
						int upperStart;
						int gapStart;
						int lowerStart;
						if (previous.Style == BorderLineStyle.Double || startAbove.Style == BorderLineStyle.Double || startBelow.Style == BorderLineStyle.Double)
						{
							upperStart = lowerStart = left;
							gapStart = left - thickX;
							if (startAbove.Style == BorderLineStyle.Double)
							{
								upperStart += thickX;
							}
							else if (startBelow.Style == BorderLineStyle.Double)
							{
								upperStart -= thickX * 2;
							}
							if (startBelow.Style != BorderLineStyle.Double && startAbove.Style == BorderLineStyle.Double)
							{
								lowerStart -= thickX * 2;
							}
						}
						else
						{
							lowerStart = gapStart = upperStart = start;
						}
						int upperEnd;
						int gapEnd;
						int lowerEnd;
						if (next.Style == BorderLineStyle.Double || endAbove.Style == BorderLineStyle.Double || endBelow.Style == BorderLineStyle.Double)
						{
							lowerEnd = gapEnd = upperEnd = right - 1;
							if (endAbove.Style == BorderLineStyle.Double)
							{
								upperEnd -= thickX;
							}
							else if (endBelow.Style == BorderLineStyle.Double)
							{
								upperEnd += thickX;
							}
							else if (next.Style == BorderLineStyle.Double)
							{
								upperEnd++;
							}
							if (endBelow.Style == BorderLineStyle.Double)
							{
								lowerEnd -= thickX;
							}
							else if (endAbove.Style == BorderLineStyle.Double)
							{
								lowerEnd += thickX;
							}
							else if (next.Style == BorderLineStyle.Double)
							{
								lowerEnd++;
							}
						}
						else
						{
							lowerEnd = gapEnd = upperEnd = end;
						}
						// The Double strips stack vertically: the gap at top - thickY, the lines
						// at top - 2 * thickY and at top.
						rectangles.AddCell(context, gridFill, gapStart, top - thickY, gapEnd - gapStart + 1, thickY);
						RenderBrush lineFill = context.CreateSolidBrush(current.Color, true);
						rectangles.AddCell(context, lineFill, upperStart, top - thickY * 2, upperEnd - upperStart + 1, thickY);
						rectangles.AddCell(context, lineFill, lowerStart, top, lowerEnd - lowerStart + 1, thickY);
					}
				}
			}
			if (row + 1 >= rowCount)
			{
				break;
			}
			top += rows.GetAt(row).GetSize();
		}
		// Recycling the rectangles and then resetting the surface pairs with the SetSurface call
		// at the start of Paint.
		rectangles.Recycle(context, UIElementsMode.Paint);
		this.ResetSurface(context, true);
	}

	private RenderBrush GetEdgeFill(RenderContext context, BorderEdge edge)
	{
		SpreadsheetGear.Color color = edge.Color;
		// Hair edges become a 50 percent hatch of interior and edge color when either axis is
		// below 600 dpi; everything else gets a solid brush.
		if (edge.Style == BorderLineStyle.Hair && (context.GetDpiX() < 600.0 || context.GetDpiY() < 600.0))
		{
			return context.CreatePatternBrush(PresetHatchPattern.Percent50, ChartUtil.DefaultInteriorColor, color);
		}
		return context.CreateSolidBrush(color, true);
	}

	private static bool AllNegative(int first, int second, int third)
	{
		// The bitwise AND keeps the sign bit only when all three sign bits are set, so -1, -3, 2
		// gives false.
		return (first & second & third) < 0;
	}

	private static bool AnyPositive(int first, int second, int third)
	{
		if (first <= 0 && second <= 0)
		{
			return third > 0;
		}
		return true;
	}

	private static bool IsWideStyle(BorderLineStyle style)
	{
		switch (style)
		{
		case BorderLineStyle.Medium:
		case BorderLineStyle.Thick:
		case BorderLineStyle.Double:
		case BorderLineStyle.MediumDashed:
		case BorderLineStyle.MediumDashDot:
		case BorderLineStyle.MediumDashDotDot:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// True when at least two of the three styles are Double.
	/// </summary>
	private static bool AtLeastTwoDouble(BorderLineStyle first, BorderLineStyle second, BorderLineStyle third)
	{
		if (first == BorderLineStyle.Double)
		{
			if (second != BorderLineStyle.Double)
			{
				return third == BorderLineStyle.Double;
			}
			return true;
		}
		if (second == BorderLineStyle.Double)
		{
			return third == BorderLineStyle.Double;
		}
		return false;
	}

	private static bool IsOffsetStyle(BorderLineStyle style)
	{
		if ((uint)(style - 5) <= 1u)
		{
			return true;
		}
		return false;
	}

	private void GetVertical(int row, int column, out BorderEdge edge)
	{
		// Recomputes the row width from the owner's current layout, which must have the same
		// column count as the layout used when the edges were filled.
		int index = row * (owner.GetLayout().ColumnIntervals().GetCount() + 1) + column;
		edge = edges[index].vertical;
	}

	private void GetHorizontal(int row, int column, out BorderEdge edge)
	{
		int index = row * (owner.GetLayout().ColumnIntervals().GetCount() + 1) + column;
		edge = edges[index].horizontal;
	}

	private static bool IsDoubleLike(BorderLineStyle style)
	{
		if (style != BorderLineStyle.Thick)
		{
			return style == BorderLineStyle.Double;
		}
		return true;
	}

	/// <summary>
	/// A style and color pair; Compare hands both edges to BorderLine.CompareStyles and returns its
	/// sign.
	/// </summary>
	private struct BorderEdge
	{
		internal BorderLineStyle Style;

		internal SpreadsheetGear.Color Color;

		internal int Compare(ref BorderEdge other)
		{
			return BorderLine.CompareStyles(Style, Color, other.Style, other.Color);
		}

		internal int GetOffset(int thin, int thick)
		{
			BorderLineStyle style = Style;
			if ((uint)(style - 5) <= 1u)
			{
				return thick;
			}
			return 0;
		}

		/// <summary>
		/// Hair and Gridline edges are thin, the Thin-family styles are thick, and the wide styles
		/// are twice thick. HiddenGridline counts as 1 pixel only when inclusive. With thick 2, a
		/// Medium edge is 4 pixels.
		/// </summary>
		internal int GetWidth(int thin, int thick, bool inclusive)
		{
			switch (Style)
			{
			case BorderLineStyle.Hair:
			case BorderLineStyle.Gridline:
				return thin;
			case BorderLineStyle.HiddenGridline:
				return inclusive ? 1 : 0;
			case BorderLineStyle.None:
			default:
				return 0;
			case BorderLineStyle.Medium:
			case BorderLineStyle.Thick:
			case BorderLineStyle.Double:
			case BorderLineStyle.MediumDashed:
			case BorderLineStyle.MediumDashDot:
			case BorderLineStyle.MediumDashDotDot:
				return thick * 2;
			case BorderLineStyle.Thin:
			case BorderLineStyle.Dashed:
			case BorderLineStyle.Dotted:
			case BorderLineStyle.DashDot:
			case BorderLineStyle.DashDotDot:
			case BorderLineStyle.SlantedDashDot:
				return thick;
			}
		}

		internal bool MatchesFirstGroup
		{
			get
			{
				return BorderLine.IsThickOrDouble(Style);
			}
		}

		internal bool MatchesSecondGroup
		{
			get
			{
				return BorderLine.IsWide(Style);
			}
		}
	}

	/// <summary>
	/// One slot of the edge grid. Clearing a side sets only its style to None and leaves the color
	/// as it was; None has a width of 0, so the side is not drawn.
	/// </summary>
	private struct EdgePair
	{
		internal BorderEdge vertical;

		internal BorderEdge horizontal;

		internal void ClearHorizontal()
		{
			horizontal.Style = BorderLineStyle.None;
		}

		internal void ClearVertical()
		{
			vertical.Style = BorderLineStyle.None;
		}
	}
}
