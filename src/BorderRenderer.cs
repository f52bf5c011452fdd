/*
 * Draws cell borders for a sheet view in two stages. BuildCellBorders fills the cells array with
 * one CellBorders entry per layout cell, in row-major order, from the border source.
 * DrawBorderRange can then blank edges inside a clip area. RenderSheet reads the array through
 * GetHorizontalEdge and GetVerticalEdge and paints vertical runs, then horizontal runs, into the
 * buffer. Line widths come from the device resolution, and where edges meet, neighbor priorities
 * and double styles decide how far each run is shortened or lengthened. BuildCellBorders has to
 * run first, because the other two only read the cells it fills.
 */
using System;
using SpreadsheetGear;

internal partial class BorderRenderer : ObjectBase.ChartElementBase
{
	/// <summary>
	/// The owner supplies the grid settings, the layout that RenderSheet walks and the dirty-row
	/// set that BuildCellBorders adds to.
	/// </summary>
	internal BorderRenderer(SheetView owner)
	{
		this.owner = owner;
		buffer = new BorderBuffer();
	}

	// Removes the borders inside the part of the grid that lies within the clip rectangle.
	internal void DrawBorderRange(BorderContext state, 헹 clip)
	{
		SheetData sheet = state.GetSheet();
		SheetLayout layout = state.GetLayout();
		AxisInfo rows = layout.GetRows();
		AxisInfo columns = layout.GetColumns();
		BorderSource source = state.GetBorderSource();
		// These counts match the ones BuildCellBorders used to fill cells, so row * columnCount +
		// column addresses the same entry.
		int rowCount = rows.LastIndex() + 1;
		int columnCount = columns.LastIndex() + 1;

		// Walks column sizes from the layout's left edge while x is below clip.숨(), never past the
		// second-to-last column. Example: left 0, four columns of 50 and a value of 60 give x 50,
		// then 100, and firstColumn 2.
		int x = layout.GetLeft();
		int firstColumn = 0;
		for (; firstColumn + 1 < columnCount && x < clip.숨(); firstColumn++)
			x += columns.GetItem(firstColumn).GetSize();
		// lastColumn continues from firstColumn, adding sizes until x reaches clip.셳() or only the
		// final layout column remains.
		int lastColumn = firstColumn;
		for (; lastColumn + 1 < columnCount; lastColumn++)
		{
			x += columns.GetItem(lastColumn).GetSize();
			if (x >= clip.셳())
				break;
		}

		// Same scan for rows against clip.삾(). y ends at the top of firstRow and keeps
		// accumulating in the loop below.
		int y = layout.GetTop();
		int firstRow = 0;
		for (; firstRow + 1 < rowCount && y < clip.삾(); firstRow++)
			y += rows.GetItem(firstRow).GetSize();

		// The Horizontal style is cleared on every row but firstRow, and the Vertical style on
		// every column but firstColumn, so only edges on the scanned area's first row and first
		// column survive.
		for (int row = firstRow; row < rowCount; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				int index = row * columnCount + column;
				if (row != firstRow)
					cells[index].ClearLeftEdge();
				if (column != firstColumn)
					cells[index].ClearRightEdge();
			}
			// Rows before the last add their layout size. The final entry instead adds the height
			// of the next visible row after the second-to-last entry, searched up to 1048575, and
			// adds nothing if none is found. The loop ends once y reaches clip.쀉().
			if (row + 1 < rowCount)
				y += rows.GetItem(row).GetSize();
			else
			{
				int nextRow = source.NextVisibleRow(rows.GetItem(row - 1).GetIndex(), 1048575);
				if (nextRow <= 1048575)
					y += source.GetRowHeight(sheet, nextRow);
			}
			if (y >= clip.쀉())
				break;
		}
	}

	// Computes the top and left border of every cell in the layout.
	internal void BuildCellBorders(BorderContext state)
	{
		RenderContext context = state.GetRenderContext();
		BorderSource source = state.GetBorderSource();
		SheetLayout layout = state.GetLayout();
		AxisInfo rows = layout.GetRows();
		AxisInfo columns = layout.GetColumns();
		GridSettings settings = owner.GetGridSettings();
		Color gridColor;
		int gridColorIndex;
		bool showGridlines;
		settings.GetGridlines(out gridColor, out gridColorIndex, out showGridlines);
		// A color index of -1 takes the grid color from the system window-text brush. Without that
		// brush, gridlines are switched off and the color cleared.
		if (showGridlines && gridColorIndex == -1)
		{
			더 brush = context.GetSystemBrush(SystemColorIndex.WindowText);
			if (brush != null)
				gridColor = brush.龍();
			else
			{
				showGridlines = false;
				gridColor = Colors.Empty;
			}
		}

		int rowCount = rows.LastIndex() + 1;
		int columnCount = columns.LastIndex() + 1;
		int cellCount = rowCount * columnCount;
		CellBorders borders = default(CellBorders);
		// The array only grows: one at least cellCount long is reused, so entries past cellCount
		// can hold data from an earlier call.
		if (cells == null || cells.Length < cellCount)
			cells = new CellBorders[cellCount];
		// With fewer than two rows or columns nothing is computed, and cells keeps whatever it
		// held.
		if (rowCount > 1 && columnCount > 1)
		{
			bool printing = context.IsPrinting();
			bool preview = state.IsPreview();
			Color automaticColor = StandardColors.Automatic;
			int firstRow, firstColumn, lastRow, lastColumn;
			// On screen the bounds come from the grid settings. When printing, the last row and
			// column are the indexes of the second-to-last layout entries, because the final entry
			// of each axis is resolved below as the next visible row or column.
			if (!printing)
			{
				firstRow = settings.GetFirstRow();
				firstColumn = settings.GetFirstColumn();
				lastRow = settings.GetLastRow();
				lastColumn = settings.GetLastColumn();
			}
			else
			{
				firstRow = settings.GetPrintFirstRow();
				lastRow = rows.GetItem(rowCount - 2).GetIndex();
				firstColumn = settings.GetPrintFirstColumn();
				lastColumn = columns.GetItem(columnCount - 2).GetIndex();
			}

			// previousRow and startColumn are the visible row and column before the first layout
			// entry. If that falls before firstRow or firstColumn it becomes -1, so the first row
			// and column get no predecessor.
			int previousRow = source.PreviousVisibleRow(rows.GetItem(0).GetIndex(), firstRow);
			if (previousRow < firstRow)
				previousRow = -1;
			int startColumn = source.PreviousVisibleColumn(columns.GetItem(0).GetIndex(), firstColumn);
			if (startColumn < firstColumn)
				startColumn = -1;
			int cellIndex = 0;
			// The final column entry is replaced by the next visible column after the
			// second-to-last entry, or by 16384 when that lies past lastColumn.
			int endColumn = source.NextVisibleColumn(columns.GetItem(columnCount - 2).GetIndex(), lastColumn);
			if (endColumn > lastColumn)
				endColumn = 16384;

			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				int row;
				// Rows follow the same rule: the final entry becomes the next visible row after
				// the previous entry, or 1048576 past lastRow.
				if (rowIndex + 1 < rowCount)
					row = rows.GetItem(rowIndex).GetIndex();
				else
				{
					row = source.NextVisibleRow(rows.GetItem(rowIndex - 1).GetIndex(), lastRow);
					if (row > lastRow)
						row = 1048576;
				}
				int previousColumn = startColumn;
				for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
				{
					int column = columnIndex + 1 < columnCount ? columns.GetItem(columnIndex).GetIndex() : endColumn;
					bool changed = false;
					// GetCellBorders gets the cell plus the row and column before it. Its out
					// arguments overwrite all four fields of borders, so reusing one struct across
					// cells carries nothing over.
					source.GetCellBorders(row, column, previousRow, previousColumn, showGridlines, gridColor, automaticColor, preview,
						out borders.Horizontal.Style, out borders.Horizontal.Color, out borders.Vertical.Style, out borders.Vertical.Color, ref changed);
					// Rows whose borders the source reports as changed go into the owner's
					// dirty-row set.
					if (changed)
						owner.GetDirtyRows().Add(row);
					// cellIndex always equals rowIndex * columnCount + columnIndex, the formula
					// GetHorizontalEdge and GetVerticalEdge use.
					cells[cellIndex++] = borders;
					previousColumn = column;
				}
				previousRow = row;
			}
		}
	}

	internal override void RenderSheet(RenderContext context)
	{
		// Drawing is bracketed by BeginDraw and EndDraw, and the buffer is reset before any
		// rectangle is added.
		BeginDraw(context, true);
		buffer.Reset(0);
		SheetLayout layout = owner.GetLayout();
		AxisInfo rows = layout.GetRows();
		AxisInfo columns = layout.GetColumns();
		int rowCount = rows.LastIndex() + 1;
		int columnCount = columns.LastIndex() + 1;
		// When printing, the resolution is scaled by the print percentage. A hairline is one 144th
		// of an inch and a line one 72nd, each at least one pixel: at 96 dpi both round to 1, at
		// 600 dpi they are 4 and 8.
		double scale = context.IsPrinting() ? context.GetScalePercent() * 0.01 : 1d;
		double dpiX = context.GetDpiX() * scale;
		int hairWidthX = Math.Max((int)Math.Round(dpiX * 0.006944444444444444), 1);
		int lineWidthX = Math.Max((int)Math.Round(dpiX * 0.013888888888888888), 1);
		double dpiY = context.GetDpiY() * scale;
		int hairWidthY = Math.Max((int)Math.Round(dpiY * 0.006944444444444444), 1);
		int lineWidthY = Math.Max((int)Math.Round(dpiY * 0.013888888888888888), 1);
		// For each column, x marks the column's left boundary, one pixel right of the layout edge
		// for the first. The vertical edge is placed against it.
		int x = layout.GetLeft() + 1;
		// Double lines are two strips of the edge color with a white strip from this brush between
		// them.
		더 gapBrush = context.GetSolidBrush(StandardColors.White, false);
		BorderEdge edge = default(BorderEdge);
		BorderEdge next = default(BorderEdge);
		BorderEdge previous = default(BorderEdge);
		// Around each run, previous is the edge before it on the same line, startBefore and
		// startAfter are the crossing edges at its start, and next, endBefore and endAfter are
		// those at its end.
		BorderEdge startBefore = default(BorderEdge);
		BorderEdge startAfter = default(BorderEdge);
		BorderEdge endBefore = default(BorderEdge);
		BorderEdge endAfter = default(BorderEdge);

		// Vertical borders, column by column.
		for (int column = 0; column < columnCount; column++)
		{
			int position = layout.GetTop() + 1;
			previous = default(BorderEdge);
			// The loop stops before the final layout row, whose entries only supply the edges met
			// at the last real row's end.
			for (int row = 0; row + 1 < rowCount; row++)
			{
				int rowTop = position;
				int start = rowTop;
				position += rows.GetItem(row).GetSize();
				if (row != 0)
					GetVerticalEdge(row - 1, column, out previous);
				if (column != 0)
					GetHorizontalEdge(row, column - 1, out startBefore);
				GetHorizontalEdge(row, column, out startAfter);
				GetVerticalEdge(row, column, out edge);
				// Rows are merged into one run while the next edge has the same style and color,
				// the edge is not Double, the next row is not the final layout entry, and
				// ComparePriority against neither crossing edge at the joint is negative. Three
				// Thin black rows with no crossing borders become one rectangle.
				do
				{
					GetVerticalEdge(row + 1, column, out next);
					if (column != 0)
						GetHorizontalEdge(row + 1, column - 1, out endBefore);
					GetHorizontalEdge(row + 1, column, out endAfter);
					if (row + 2 >= rowCount || edge.Style == BorderLineStyle.Double || edge.Style != next.Style || edge.Color != next.Color
						|| edge.ComparePriority(ref endBefore) < 0 || edge.ComparePriority(ref endAfter) < 0)
						break;
					row++;
					position += rows.GetItem(row).GetSize();
				} while (row + 1 < rowCount);

				// Each order compares a neighbor against this edge. A positive value makes the run
				// give way to that neighbor at that end.
				int end = position - 1;
				int previousOrder = previous.ComparePriority(ref edge);
				int startBeforeOrder = startBefore.ComparePriority(ref edge);
				int startAfterOrder = startAfter.ComparePriority(ref edge);
				int nextOrder = next.ComparePriority(ref edge);
				int endBeforeOrder = endBefore.ComparePriority(ref edge);
				int endAfterOrder = endAfter.ComparePriority(ref edge);
				// GetOffset is 0 for None, for Gridline with a false flag and for unlisted styles,
				// so lineLeft equals x and nothing is drawn. At lineWidthX 1, Thin covers x - 1
				// only, and Thick covers x - 2 through x.
				int lineLeft = x - edge.GetOffset(hairWidthX, lineWidthX, false);
				if (lineLeft < x)
				{
					int lineRight = x + edge.LineWidthOrZero(hairWidthX, lineWidthX) - 1;
					// If any start neighbor outranks the edge, or two of them are Double, the
					// start moves down past the wider crossing line. If all three rank below it,
					// the start moves up by the larger crossing offset. Otherwise it stays at the
					// row top.
					if (AnyPositive(previousOrder, startBeforeOrder, startAfterOrder) || TwoAreDouble(previous.Style, startBefore.Style, startAfter.Style))
						start += Math.Max(startBefore.LineWidthOrZero(hairWidthY, lineWidthY), startAfter.LineWidthOrZero(hairWidthX, lineWidthX));
					else if (AllNegative(previousOrder, startBeforeOrder, startAfterOrder))
						start -= Math.Max(startBefore.GetOffset(hairWidthY, lineWidthY, false), startAfter.GetOffset(hairWidthY, lineWidthY, false));
					// The end works the same way: it pulls back by the crossing offsets, or
					// reaches past the crossing widths.
					if (AnyPositive(nextOrder, endBeforeOrder, endAfterOrder) || TwoAreDouble(next.Style, endBefore.Style, endAfter.Style))
						end -= Math.Max(endBefore.GetOffset(hairWidthY, lineWidthY, true), endAfter.GetOffset(hairWidthY, lineWidthY, true));
					else if (AllNegative(nextOrder, endBeforeOrder, endAfterOrder))
						end += Math.Max(endBefore.LineWidthOrZero(hairWidthX, lineWidthX), endAfter.LineWidthOrZero(hairWidthX, lineWidthX));

					if (edge.Style != BorderLineStyle.Double)
						buffer.FillRectangle(context, GetBrush(context, edge), lineLeft, start, lineRight - lineLeft + 1, end - start + 1);
					else
					{
						int outerStart, gapStart, innerStart;
						// When a double meets another double at its start, all three strips start
						// from the row top, with the gap lineWidthY higher. The outer and inner
						// strips then shift by lineWidthY depending on which crossing edge is
						// double.
						if (previous.Style == BorderLineStyle.Double || startBefore.Style == BorderLineStyle.Double || startAfter.Style == BorderLineStyle.Double)
						{
							outerStart = innerStart = rowTop;
							gapStart = rowTop - lineWidthY;
							if (startBefore.Style == BorderLineStyle.Double)
								outerStart += lineWidthY;
							else if (startAfter.Style == BorderLineStyle.Double)
								outerStart -= lineWidthY;
							if (startAfter.Style == BorderLineStyle.Double)
								innerStart += lineWidthY;
							else if (startBefore.Style == BorderLineStyle.Double)
								innerStart -= lineWidthY;
						}
						else
							outerStart = gapStart = innerStart = start;

						int outerEnd, gapEnd, innerEnd;
						// With a double at the end, the strips end on the run's last pixel. The
						// outer and inner strips are pulled back by lineWidthY against a double
						// crossing edge, or pushed one pixel on into a double next edge.
						if (next.Style == BorderLineStyle.Double || endBefore.Style == BorderLineStyle.Double || endAfter.Style == BorderLineStyle.Double)
						{
							outerEnd = gapEnd = innerEnd = position - 1;
							if (endBefore.Style == BorderLineStyle.Double)
								outerEnd -= lineWidthY;
							else if (next.Style == BorderLineStyle.Double)
								outerEnd++;
							if (endAfter.Style == BorderLineStyle.Double)
								innerEnd -= lineWidthY;
							else if (next.Style == BorderLineStyle.Double)
								innerEnd++;
						}
						else
							outerEnd = gapEnd = innerEnd = end;

						// The white gap fills the lineWidthX pixels left of x, the outer line sits
						// one width further left, and the inner line starts at x.
						buffer.FillRectangle(context, gapBrush, x - lineWidthX, gapStart, lineWidthX, gapEnd - gapStart + 1);
						더 lineBrush = context.GetSolidBrush(edge.Color, true);
						buffer.FillRectangle(context, lineBrush, x - lineWidthX * 2, outerStart, lineWidthX, outerEnd - outerStart + 1);
						buffer.FillRectangle(context, lineBrush, x, innerStart, lineWidthX, innerEnd - innerStart + 1);
					}
				}
			}
			// x advances only while a later column exists, so it ends on the final column's left
			// boundary.
			if (column + 1 >= columnCount)
				break;
			x += columns.GetItem(column).GetSize();
		}

		// Horizontal borders, row by row.
		int y = layout.GetTop() + 1;
		// The horizontal pass mirrors the vertical one with axes swapped: y marks each row's top
		// boundary, and runs merge along a row.
		previous = default(BorderEdge);
		startBefore = default(BorderEdge);
		startAfter = default(BorderEdge);
		endBefore = default(BorderEdge);
		endAfter = default(BorderEdge);
		next = default(BorderEdge);
		for (int row = 0; row < rowCount; row++)
		{
			int position = layout.GetLeft() + 1;
			previous = default(BorderEdge);
			for (int column = 0; column + 1 < columnCount; column++)
			{
				int columnLeft = position;
				int start = columnLeft;
				position += columns.GetItem(column).GetSize();
				if (column != 0)
					GetHorizontalEdge(row, column - 1, out previous);
				if (row != 0)
					GetVerticalEdge(row - 1, column, out startBefore);
				GetVerticalEdge(row, column, out startAfter);
				GetHorizontalEdge(row, column, out edge);
				do
				{
					GetHorizontalEdge(row, column + 1, out next);
					if (row != 0)
						GetVerticalEdge(row - 1, column + 1, out endBefore);
					GetVerticalEdge(row, column + 1, out endAfter);
					if (column + 2 >= columnCount || edge.Style == BorderLineStyle.Double || edge.Style != next.Style || edge.Color != next.Color
						|| edge.ComparePriority(ref endBefore) < 0 || edge.ComparePriority(ref endAfter) < 0)
						break;
					column++;
					position += columns.GetItem(column).GetSize();
				} while (column + 1 < columnCount);

				int end = position - 1;
				int previousOrder = previous.ComparePriority(ref edge);
				int startBeforeOrder = startBefore.ComparePriority(ref edge);
				int startAfterOrder = startAfter.ComparePriority(ref edge);
				int nextOrder = next.ComparePriority(ref edge);
				int endBeforeOrder = endBefore.ComparePriority(ref edge);
				int endAfterOrder = endAfter.ComparePriority(ref edge);
				int lineTop = y - edge.GetOffset(hairWidthY, lineWidthY, false);
				if (lineTop < y)
				{
					int lineBottom = y + edge.LineWidthOrZero(hairWidthY, lineWidthY) - 1;
					// Here the fallback has no AllNegative test. When no start neighbor outranks
					// the edge and no two are Double, the start always moves back by the larger
					// crossing offset, and the end below always reaches forward.
					if (AnyPositive(previousOrder, startBeforeOrder, startAfterOrder) || TwoAreDouble(previous.Style, startBefore.Style, startAfter.Style))
						start += Math.Max(startBefore.LineWidthOrZero(hairWidthX, lineWidthX), startAfter.LineWidthOrZero(hairWidthX, lineWidthX));
					else
						start -= Math.Max(startBefore.GetOffset(hairWidthX, lineWidthX, false), startAfter.GetOffset(hairWidthX, lineWidthX, false));
					if (AnyPositive(nextOrder, endBeforeOrder, endAfterOrder) || TwoAreDouble(next.Style, endBefore.Style, endAfter.Style))
						end -= Math.Max(endBefore.GetOffset(hairWidthX, lineWidthX, true), endAfter.GetOffset(hairWidthX, lineWidthX, true));
					else
						end += Math.Max(endBefore.LineWidthOrZero(hairWidthX, lineWidthX), endAfter.LineWidthOrZero(hairWidthX, lineWidthX));

					if (edge.Style != BorderLineStyle.Double)
						buffer.FillRectangle(context, GetBrush(context, edge), start, lineTop, end - start + 1, lineBottom - lineTop + 1);
					else
					{
						int outerStart, gapStart, innerStart;
						// outerStart moves right by lineWidthX for a double crossing edge before,
						// or left by twice that for one after. innerStart moves left by twice
						// lineWidthX only when just the earlier crossing edge is double.
						if (previous.Style == BorderLineStyle.Double || startBefore.Style == BorderLineStyle.Double || startAfter.Style == BorderLineStyle.Double)
						{
							outerStart = innerStart = columnLeft;
							gapStart = columnLeft - lineWidthX;
							if (startBefore.Style == BorderLineStyle.Double)
								outerStart += lineWidthX;
							else if (startAfter.Style == BorderLineStyle.Double)
								outerStart -= lineWidthX * 2;
							if (startAfter.Style != BorderLineStyle.Double && startBefore.Style == BorderLineStyle.Double)
								innerStart -= lineWidthX * 2;
						}
						else
							outerStart = gapStart = innerStart = start;

						int outerEnd, gapEnd, innerEnd;
						// End shifts check endBefore, then endAfter, then next, moving each strip
						// by lineWidthX or one pixel.
						if (next.Style == BorderLineStyle.Double || endBefore.Style == BorderLineStyle.Double || endAfter.Style == BorderLineStyle.Double)
						{
							outerEnd = gapEnd = innerEnd = position - 1;
							if (endBefore.Style == BorderLineStyle.Double)
								outerEnd -= lineWidthX;
							else if (endAfter.Style == BorderLineStyle.Double)
								outerEnd += lineWidthX;
							else if (next.Style == BorderLineStyle.Double)
								outerEnd++;
							if (endAfter.Style == BorderLineStyle.Double)
								innerEnd -= lineWidthX;
							else if (endBefore.Style == BorderLineStyle.Double)
								innerEnd += lineWidthX;
							else if (next.Style == BorderLineStyle.Double)
								innerEnd++;
						}
						else
							outerEnd = gapEnd = innerEnd = end;

						// The strips stack upward from y: the inner line starts at y, the white
						// gap sits just above it, and the outer line sits above that.
						buffer.FillRectangle(context, gapBrush, gapStart, y - lineWidthY, gapEnd - gapStart + 1, lineWidthY);
						더 lineBrush = context.GetSolidBrush(edge.Color, true);
						buffer.FillRectangle(context, lineBrush, outerStart, y - lineWidthY * 2, outerEnd - outerStart + 1, lineWidthY);
						buffer.FillRectangle(context, lineBrush, innerStart, y, innerEnd - innerStart + 1, lineWidthY);
					}
				}
			}
			if (row + 1 >= rowCount)
				break;
			y += rows.GetItem(row).GetSize();
		}

		// UI elements of the Borders kind go to the buffer's removal call before EndDraw closes
		// the drawing.
		buffer.RemoveUIElements(context, UIElementKind.Borders);
		EndDraw(context, true);
	}

	// Hairlines are drawn as a pattern when the resolution is too low to show them.
	private 더 GetBrush(RenderContext context, BorderEdge edge)
	{
		Color color = edge.Color;
		if (edge.Style == BorderLineStyle.Hair && (context.GetDpiX() < 600d || context.GetDpiY() < 600d))
			return context.GetPatternBrush(FillDirection.Alternating, StandardColors.White, color);
		return context.GetSolidBrush(color, true);
	}

	private static bool AllNegative(int first, int second, int third)
	{
		// The sign bit survives a bitwise AND only if all three values are negative. For example,
		// -1 & -2 & -3 is -4, but -1 & 0 & -3 is 0.
		return (first & second & third) < 0;
	}

	private static bool AnyPositive(int first, int second, int third)
	{
		return first > 0 || second > 0 || third > 0;
	}

	/// <summary>
	/// True when at least two of the three styles are Double, in any positions.
	/// </summary>
	private static bool TwoAreDouble(BorderLineStyle first, BorderLineStyle second, BorderLineStyle third)
	{
		if (first == BorderLineStyle.Double)
		{
			if (second == BorderLineStyle.Double)
				return true;
			if (third == BorderLineStyle.Double)
				return true;
		}
		else if (second == BorderLineStyle.Double && third == BorderLineStyle.Double)
			return true;
		return false;
	}

	private void GetHorizontalEdge(int row, int column, out BorderEdge edge)
	{
		// The row stride is the column count of the owner's layout, matching the row-major order
		// BuildCellBorders writes.
		int index = row * (owner.GetLayout().GetColumns().LastIndex() + 1) + column;
		edge = cells[index].Horizontal;
	}

	private void GetVerticalEdge(int row, int column, out BorderEdge edge)
	{
		int index = row * (owner.GetLayout().GetColumns().LastIndex() + 1) + column;
		edge = cells[index].Vertical;
	}

	private partial struct BorderEdge
	{
		/// <summary>
		/// Ordering is left to BorderStyleRules.Compare on style and color. RenderSheet uses only
		/// the sign of the result.
		/// </summary>
		internal int ComparePriority(ref BorderEdge other)
		{
			return BorderStyleRules.Compare(Style, Color, other.Style, other.Color);
		}

		/// <summary>
		/// Only Thick and Double report a width. Every other style gives 0, so a Thin edge extends
		/// nothing past the boundary pixel.
		/// </summary>
		internal int LineWidthOrZero(int hairWidth, int lineWidth)
		{
			BorderLineStyle style = Style;
			if (style == BorderLineStyle.Thick || style == BorderLineStyle.Double)
				return lineWidth;
			return 0;
		}

		/// <summary>
		/// Gives how far an edge reaches before the boundary: hairWidth for hair styles, twice
		/// lineWidth for medium, thick and double styles, and lineWidth for thin, dashed and dotted
		/// ones. Gridline gives 1 only when the flag is true, which RenderSheet passes just for end
		/// adjustments.
		/// </summary>
		internal int GetOffset(int hairWidth, int lineWidth, bool gridline)
		{
			switch (Style)
			{
				case BorderLineStyle.Hair:
				case BorderLineStyle.DottedHair:
					return hairWidth;
				case BorderLineStyle.Gridline:
					return gridline ? 1 : 0;
				case BorderLineStyle.None:
				default:
					return 0;
				case BorderLineStyle.Medium:
				case BorderLineStyle.Thick:
				case BorderLineStyle.Double:
				case BorderLineStyle.MediumDashed:
				case BorderLineStyle.MediumDashDot:
				case BorderLineStyle.MediumDashDotDot:
					return lineWidth * 2;
				case BorderLineStyle.Thin:
				case BorderLineStyle.Dashed:
				case BorderLineStyle.Dotted:
				case BorderLineStyle.DashDot:
				case BorderLineStyle.DashDotDot:
				case BorderLineStyle.SlantDashDot:
					return lineWidth;
			}
		}

		internal bool IsRenderable
		{
			get { return BorderStyleRules.IsRenderable(Style); }
		}

		internal bool IsLayered
		{
			get { return BorderStyleRules.IsLayered(Style); }
		}
	}

	private partial struct CellBorders
	{
		/// <summary>
		/// Clears the Vertical style only, leaving its color as is.
		/// </summary>
		internal void ClearRightEdge()
		{
			Vertical.Style = BorderLineStyle.None;
		}

		/// <summary>
		/// Clears the Horizontal style only, leaving its color as is.
		/// </summary>
		internal void ClearLeftEdge()
		{
			Horizontal.Style = BorderLineStyle.None;
		}
	}
}
