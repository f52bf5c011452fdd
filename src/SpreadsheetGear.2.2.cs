/*
 * Computes and paints border lines for a grid whose row and column boundaries come from a layout's
 * break lists. The host-taking 븹 overload asks the size source for each grid cell's two edges and
 * stores them row-major in cellBorders. Primary holds the horizontal edge, read by the row pass of
 * Paint, and Secondary holds the vertical edge, read by the column pass. The area overload blanks
 * edges inside part of that same array, so it expects cellBorders to be filled first for the same
 * break counts. Paint merges runs of matching edges, trims or extends each run where it meets
 * crossing edges by comparing styles, and queues every rectangle in fillBatch before flushing them
 * in one call.
 */
using System;

internal class sg_춛 : sg_쬨.t.yf
{
    /// <summary>
    /// Supplies the grid settings through owner.뺲(), the layout Paint and the edge lookups read
    /// through owner.뺧(), and the object told about changed rows through owner.뼠().
    /// </summary>
    private sg_칖 owner;

    /// <summary>
    /// Holds the rectangles queued during Paint; it is reset with 빏(0) at the start and flushed at
    /// the end, so every fill between those calls is batched.
    /// </summary>
    private sg_쪤.yb fillBatch;

    /// <summary>
    /// Edge pairs in row-major order, index = row * columnCount + column; the array is reallocated
    /// only when too small, so it may be longer than the current grid and keep old entries past
    /// rowCount * columnCount.
    /// </summary>
    private sg_춛.CellBorders[] cellBorders;

    internal sg_춛(sg_칖 owner)
    {
        this.owner = owner;
        fillBatch = new sg_쪤.yb();
    }

    /// <summary>
    /// Blanks edges in the grid cells lying between area's bounds (columns from area.뺑() to
    /// area.빚(), rows from area.뺆() to area.비()), walking the same running pixel offsets Paint
    /// uses, which start at layout.삀() and layout.쁵(); the first row and first column in range keep
    /// their edges.
    /// </summary>
    internal void 븹(sg_칀 host, sg_쪃 area)
    {
        sg_즽 measure = host.뿛();
        sg_칡 layout = host.뼠();
        sg_칬.abw rowBreaks = layout.뾃();
        sg_칬.abw columnBreaks = layout.뾎();
        sg_썀 sizes = host.뺲();
        int rowCount = rowBreaks.뺑() + 1;
        int columnCount = columnBreaks.뺑() + 1;
        int position = layout.삀();
        int firstColumn;
        // Skips columns until the running offset reaches area.뺑(); e.g. start 0, widths 50, 50, 50
        // and area.뺑() = 70 give offsets 50 then 100, so firstColumn = 2, and the firstColumn + 1
        // < columnCount test caps it at the last grid column.
        for (firstColumn = 0; firstColumn + 1 < columnCount && position < area.뺑(); firstColumn++)
        {
            position += columnBreaks[firstColumn].븹();
        }
        int lastColumn;
        // Keeps summing from firstColumn and stops at the first column whose right boundary
        // reaches area.빚(), or at the last grid column.
        for (lastColumn = firstColumn; lastColumn + 1 < columnCount; lastColumn++)
        {
            position += columnBreaks[lastColumn].븹();
            if (position >= area.빚())
            {
                break;
            }
        }
        int offset = layout.쁵();
        int firstRow;
        // Same scan for rows against area.뺆(), giving the first row whose top boundary is at or
        // past it.
        for (firstRow = 0; firstRow + 1 < rowCount && offset < area.뺆(); firstRow++)
        {
            offset += rowBreaks[firstRow].븹();
        }
        for (int i = firstRow; i < rowCount; i++)
        {
            for (int j = firstColumn; j <= lastColumn; j++)
            {
                int index = i * columnCount + j;
                // Rows after firstRow lose their horizontal (Primary) edge and columns after
                // firstColumn lose their vertical (Secondary) edge; the mutating calls act on the
                // array element itself, which a copied local would not change.
                if (i != firstRow)
                {
                    cellBorders[index].ClearPrimary();
                }
                if (j != firstColumn)
                {
                    cellBorders[index].ClearSecondary();
                }
            }
            // The last grid row has no break entry of its own, so its height comes from the size
            // source: 뼕 yields the row after the previous break with 1048575 as the cap, and that
            // row's size is added only when it does not exceed the cap.
            if (i + 1 < rowCount)
            {
                offset += rowBreaks[i].븹();
            }
            else
            {
                int nextRow = sizes.뼕(rowBreaks[i - 1].비(), 1048575);
                if (nextRow <= 1048575)
                {
                    offset += sizes.븹(measure, nextRow);
                }
            }
            // Stops once the row bottoms reach area.비(), so rows below keep their edges.
            if (offset >= area.비())
            {
                break;
            }
        }
    }

    /// <summary>
    /// Fills cellBorders for the host's current layout: each grid cell gets the edge pair the size
    /// source computes from the cell's row, its column span and the row above it, and any row whose
    /// result reports a change is passed to owner.뼠().비; Paint and the area overload read what this
    /// leaves behind.
    /// </summary>
    internal void 븹(sg_칀 host)
    {
        sg_짞 graphics = host.뿐();
        sg_썀 sizes = host.뺲();
        sg_칡 layout = host.뼠();
        sg_칬.abw rowBreaks = layout.뾃();
        sg_칬.abw columnBreaks = layout.뾎();
        sg_츔 settings = owner.뺲();
        SpreadsheetGear.Color gridColor;
        int colorIndex;
        bool showGrid;
        settings.빏(out gridColor, out colorIndex, out showGrid);
        // A colorIndex of -1 makes the grid take its color from the graphics brush sg_줮.뺑; when
        // that brush is null the grid is turned off and given the fallback color.
        if (showGrid && colorIndex == -1)
        {
            sg_졾 brush = graphics.GetBrush(sg_줮.뺑);
            if (brush != null)
            {
                gridColor = brush.Color;
            }
            else
            {
                showGrid = false;
                gridColor = SpreadsheetGear.Colors.hav;
            }
        }
        int rowCount = rowBreaks.뺑() + 1;
        int columnCount = columnBreaks.뺑() + 1;
        int cellCount = rowCount * columnCount;
        sg_춛.CellBorders borders = default(sg_춛.CellBorders);
        // The array only grows; a smaller grid reuses the larger array, and indexing by
        // columnCount keeps the current cells packed at its front.
        if (cellBorders == null || cellBorders.Length < cellCount)
        {
            cellBorders = new sg_춛.CellBorders[cellCount];
        }
        // With a single grid row or column nothing is computed here and cellBorders keeps whatever
        // it held before.
        if (rowCount > 1 && columnCount > 1)
        {
            bool printing = graphics.빻();
            bool alternate = host.뾃();
            SpreadsheetGear.Color background = sg_쥚.뺧;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            // On screen the cell range comes entirely from the settings; when printing, the last
            // row and column are taken from the last entries of the break lists.
            if (!printing)
            {
                firstRow = settings.뾃();
                firstColumn = settings.뽸();
                lastRow = settings.뺧();
                lastColumn = settings.뺜();
            }
            else
            {
                firstRow = settings.뺆();
                lastRow = rowBreaks[rowCount - 2].비();
                firstColumn = settings.빻();
                lastColumn = columnBreaks[columnCount - 2].비();
            }
            // A result below firstRow becomes -1, which is the previousRow value sizes.븹 receives
            // for the first grid row.
            int previousRow = sizes.뼊(rowBreaks[0].비(), firstRow);
            if (previousRow < firstRow)
            {
                previousRow = -1;
            }
            // Likewise startColumn becomes -1 when 뻴 lands before firstColumn, and that is the
            // column the first grid column's span starts from.
            int startColumn = sizes.뻴(columnBreaks[0].비(), firstColumn);
            if (startColumn < firstColumn)
            {
                startColumn = -1;
            }
            int index = 0;
            // The last grid column ends at the column 뻿 returns after the last break; a result
            // past lastColumn is replaced by the fixed value 16384.
            int endColumn = sizes.뻿(columnBreaks[columnCount - 2].비(), lastColumn);
            if (endColumn > lastColumn)
            {
                endColumn = 16384;
            }
            // Cells are written in row-major order through index, matching row * columnCount +
            // column in GetPrimary and GetSecondary.
            for (int r = 0; r < rowCount; r++)
            {
                int row;
                // Every grid row but the last takes its row from its break; the last asks 뼕 for
                // the row after the previous break and uses 1048576 when that lies past lastRow.
                if (r + 1 < rowCount)
                {
                    row = rowBreaks[r].비();
                }
                else
                {
                    row = sizes.뼕(rowBreaks[r - 1].비(), lastRow);
                    if (row > lastRow)
                    {
                        row = 1048576;
                    }
                }
                int column = startColumn;
                for (int c = 0; c < columnCount; c++)
                {
                    // Each cell spans from column to nextColumn, the last grid column using
                    // endColumn; e.g. breaks at columns 3 and 7 with startColumn 0 give spans
                    // (0,3), (3,7) and (7,endColumn).
                    int nextColumn = c + 1 < columnCount ? columnBreaks[c].비() : endColumn;
                    bool changed = false;
                    // One call yields both edges of the cell and the changed flag; borders is
                    // reused across iterations, and all four out values are rewritten before each
                    // copy into the array.
                    sizes.븹(row, nextColumn, previousRow, column, showGrid, gridColor, background, alternate, out borders.Primary.LineStyle, out borders.Primary.LineColor, out borders.Secondary.LineStyle, out borders.Secondary.LineColor, ref changed);
                    if (changed)
                    {
                        owner.뼠().비(row);
                    }
                    cellBorders[index++] = borders;
                    column = nextColumn;
                }
                // The row just processed becomes the row above for the next grid row.
                previousRow = row;
            }
        }
    }

    /// <summary>
    /// Draws the stored edges in two passes, first vertical lines column by column from each cell's
    /// Secondary edge, then horizontal lines row by row from each Primary edge; it reads
    /// owner.뺧()'s layout, which must have the break counts cellBorders was filled for.
    /// </summary>
    internal override void Paint(sg_짞 graphics)
    {
        base.븹(graphics, true);
        fillBatch.빏(0);
        sg_칡 layout = owner.뺧();
        sg_칬.abw rowBreaks = layout.뾃();
        sg_칬.abw columnBreaks = layout.뾎();
        int rowCount = rowBreaks.뺑() + 1;
        int columnCount = columnBreaks.뺑() + 1;
        // When graphics.빻() is true the per-axis values are scaled by graphics.빥() as a
        // percentage, e.g. 150 gives 1.5; otherwise they are used unchanged.
        double scale = graphics.빻() ? graphics.빥() * 0.01 : 1.0;
        double dpiX = graphics.뺜() * scale;
        int thinX = Math.Max((int)Math.Round(dpiX * 0.006944444444444444), 1);
        int thickX = Math.Max((int)Math.Round(dpiX * 0.013888888888888888), 1);
        double dpiY = graphics.뺑() * scale;
        int thinY = Math.Max((int)Math.Round(dpiY * 0.006944444444444444), 1);
        int thickY = Math.Max((int)Math.Round(dpiY * 0.013888888888888888), 1);
        // Vertical line positions start one pixel past layout.삀() and advance by each column
        // width.
        int lineX = layout.삀() + 1;
        int lineY;
        // Fills the gap between the two line strips of the 빻 style.
        sg_졾 gapBrush = graphics.GetBrush(sg_쥚.뻈, false);
        sg_춛.BorderEdge current = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge upper = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge upperLeft = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge upperRight = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge lowerLeft = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge lowerRight = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge lower = default(sg_춛.BorderEdge);
        // Column pass: each column boundary is drawn as runs of Secondary edges down the row
        // segments.
        for (int column = 0; column < columnCount; column++)
        {
            int bottom = layout.쁵() + 1;
            // The first row segment has nothing above it, so upper starts empty; upperLeft and
            // lowerLeft keep their default values for column 0 because it is visited first.
            upper = default(sg_춛.BorderEdge);
            for (int row = 0; row + 1 < rowCount; row++)
            {
                lineY = bottom;
                int top = lineY;
                bottom += rowBreaks[row].븹();
                // Neighbors at the run's top joint: the vertical edge above and the horizontal
                // edges to its left and right.
                if (row != 0)
                {
                    GetSecondary(row - 1, column, out upper);
                }
                if (column != 0)
                {
                    GetPrimary(row, column - 1, out upperLeft);
                }
                GetPrimary(row, column, out upperRight);
                GetSecondary(row, column, out current);
                // Extends the run into the next segment while the next vertical edge has the same
                // style and color, the run is not the 빻 style, and neither horizontal edge at the
                // joint compares above it; merging stops at the last segment, and lower then holds
                // the edge below the run.
                do
                {
                    GetSecondary(row + 1, column, out lower);
                    if (column != 0)
                    {
                        GetPrimary(row + 1, column - 1, out lowerLeft);
                    }
                    GetPrimary(row + 1, column, out lowerRight);
                    if (row + 2 >= rowCount || current.LineStyle == sg_쎣.빻 || current.LineStyle != lower.LineStyle || !(current.LineColor == lower.LineColor) || current.Compare(ref lowerLeft) < 0 || current.Compare(ref lowerRight) < 0)
                    {
                        break;
                    }
                    row++;
                    bottom += rowBreaks[row].븹();
                }
                while (row + 1 < rowCount);
                // end is the run's last pixel; each comparison below is the signed result of
                // sg_쎮.븹 for a neighbor against current.
                int end = bottom - 1;
                int upperOrder = upper.Compare(ref current);
                int upperLeftOrder = upperLeft.Compare(ref current);
                int upperRightOrder = upperRight.Compare(ref current);
                int lowerOrder = lower.Compare(ref current);
                int lowerLeftOrder = lowerLeft.Compare(ref current);
                int lowerRightOrder = lowerRight.Compare(ref current);
                // A zero-width style, including cleared edges, leaves left equal to lineX and
                // draws nothing; e.g. with thin = thick = 1, 빏 covers lineX-2..lineX-1, while 빰
                // also gets OuterWidth 1 and covers lineX-2..lineX.
                int left = lineX - current.Width(thinX, thickX, false);
                if (left < lineX)
                {
                    int right = lineX + current.OuterWidth(thinX, thickX) - 1;
                    // At the top joint the run starts below the crossing edges when any of the
                    // three compares above it or two double lines meet there, and extends upward
                    // over them when all three compare below it.
                    if (AnyPositive(upperOrder, upperLeftOrder, upperRightOrder) || HasDoubleJoin(upper.LineStyle, upperLeft.LineStyle, upperRight.LineStyle))
                    {
                        top += Math.Max(upperLeft.OuterWidth(thinY, thickY), upperRight.OuterWidth(thinX, thickX));
                    }
                    else if (AllNegative(upperOrder, upperLeftOrder, upperRightOrder))
                    {
                        top -= Math.Max(upperLeft.Width(thinY, thickY, false), upperRight.Width(thinY, thickY, false));
                    }
                    // The bottom end follows the same rule, pulling back by the inner width of the
                    // lower crossing edges or extending past them.
                    if (AnyPositive(lowerOrder, lowerLeftOrder, lowerRightOrder) || HasDoubleJoin(lower.LineStyle, lowerLeft.LineStyle, lowerRight.LineStyle))
                    {
                        end -= Math.Max(lowerLeft.Width(thinY, thickY, true), lowerRight.Width(thinY, thickY, true));
                    }
                    else if (AllNegative(lowerOrder, lowerLeftOrder, lowerRightOrder))
                    {
                        end += Math.Max(lowerLeft.OuterWidth(thinX, thickX), lowerRight.OuterWidth(thinX, thickX));
                    }
                    // Any style other than 빻 is one rectangle; 빻 becomes a gap strip of width
                    // thickX just left of lineX with a line strip on each side, at lineX -
                    // 2*thickX and at lineX.
                    if (current.LineStyle != sg_쎣.빻)
                    {
                        fillBatch.븹(graphics, CreateBrush(graphics, current), left, top, right - left + 1, end - top + 1);
                    }
                    else
                    {
                        int leftLineTop;
                        int gapTop;
                        int rightLineTop;
                        // With a double edge at the top joint the strips start at lineY and the
                        // gap thickY above it; each side strip moves down by thickY when the
                        // horizontal edge on its own side is double, or up by thickY when only the
                        // other side's is.
                        if (upper.LineStyle == sg_쎣.빻 || upperLeft.LineStyle == sg_쎣.빻 || upperRight.LineStyle == sg_쎣.빻)
                        {
                            leftLineTop = rightLineTop = lineY;
                            gapTop = lineY - thickY;
                            if (upperLeft.LineStyle == sg_쎣.빻)
                            {
                                leftLineTop += thickY;
                            }
                            else if (upperRight.LineStyle == sg_쎣.빻)
                            {
                                leftLineTop -= thickY;
                            }
                            if (upperRight.LineStyle == sg_쎣.빻)
                            {
                                rightLineTop += thickY;
                            }
                            else if (upperLeft.LineStyle == sg_쎣.빻)
                            {
                                rightLineTop -= thickY;
                            }
                        }
                        else
                        {
                            rightLineTop = top;
                            gapTop = top;
                            leftLineTop = top;
                        }
                        int leftLineEnd;
                        int gapEnd;
                        int rightLineEnd;
                        // At the bottom joint the strips run to the segment's last pixel; a side
                        // strip stops thickY short when the edge on its side is double, or runs
                        // one pixel further when only the vertical edge below is double.
                        if (lower.LineStyle == sg_쎣.빻 || lowerLeft.LineStyle == sg_쎣.빻 || lowerRight.LineStyle == sg_쎣.빻)
                        {
                            int last = bottom - 1;
                            rightLineEnd = last;
                            gapEnd = last;
                            leftLineEnd = last;
                            if (lowerLeft.LineStyle == sg_쎣.빻)
                            {
                                leftLineEnd -= thickY;
                            }
                            else if (lower.LineStyle == sg_쎣.빻)
                            {
                                leftLineEnd++;
                            }
                            if (lowerRight.LineStyle == sg_쎣.빻)
                            {
                                rightLineEnd -= thickY;
                            }
                            else if (lower.LineStyle == sg_쎣.빻)
                            {
                                rightLineEnd++;
                            }
                        }
                        else
                        {
                            rightLineEnd = end;
                            gapEnd = end;
                            leftLineEnd = end;
                        }
                        fillBatch.븹(graphics, gapBrush, lineX - thickX, gapTop, thickX, gapEnd - gapTop + 1);
                        sg_졾 lineBrush = graphics.GetBrush(current.LineColor, true);
                        fillBatch.븹(graphics, lineBrush, lineX - thickX * 2, leftLineTop, thickX, leftLineEnd - leftLineTop + 1);
                        fillBatch.븹(graphics, lineBrush, lineX, rightLineTop, thickX, rightLineEnd - rightLineTop + 1);
                    }
                }
            }
            // The last column has no width entry, so the loop ends before advancing lineX.
            if (column + 1 >= columnCount)
            {
                break;
            }
            lineX += columnBreaks[column].븹();
        }
        // Row pass: each row boundary is drawn as runs of Primary edges across the columns, with x
        // and y swapped relative to the column pass.
        lineY = layout.쁵() + 1;
        sg_춛.BorderEdge before = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge beforeAbove = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge beforeBelow = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge afterAbove = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge afterBelow = default(sg_춛.BorderEdge);
        sg_춛.BorderEdge after = default(sg_춛.BorderEdge);
        for (int row = 0; row < rowCount; row++)
        {
            int right = layout.삀() + 1;
            before = default(sg_춛.BorderEdge);
            for (int column = 0; column + 1 < columnCount; column++)
            {
                lineX = right;
                int start = lineX;
                right += columnBreaks[column].븹();
                if (column != 0)
                {
                    GetPrimary(row, column - 1, out before);
                }
                if (row != 0)
                {
                    GetSecondary(row - 1, column, out beforeAbove);
                }
                GetSecondary(row, column, out beforeBelow);
                GetPrimary(row, column, out current);
                // Merges column segments under the same conditions as the column pass, checking
                // the vertical edges above and below the joint.
                do
                {
                    GetPrimary(row, column + 1, out after);
                    if (row != 0)
                    {
                        GetSecondary(row - 1, column + 1, out afterAbove);
                    }
                    GetSecondary(row, column + 1, out afterBelow);
                    if (column + 2 >= columnCount || current.LineStyle == sg_쎣.빻 || current.LineStyle != after.LineStyle || !(current.LineColor == after.LineColor) || current.Compare(ref afterAbove) < 0 || current.Compare(ref afterBelow) < 0)
                    {
                        break;
                    }
                    column++;
                    right += columnBreaks[column].븹();
                }
                while (column + 1 < columnCount);
                int finish = right - 1;
                int beforeOrder = before.Compare(ref current);
                int beforeAboveOrder = beforeAbove.Compare(ref current);
                int beforeBelowOrder = beforeBelow.Compare(ref current);
                int afterOrder = after.Compare(ref current);
                int afterAboveOrder = afterAbove.Compare(ref current);
                int afterBelowOrder = afterBelow.Compare(ref current);
                int top = lineY - current.Width(thinY, thickY, false);
                if (top < lineY)
                {
                    int bottom = lineY + current.OuterWidth(thinY, thickY) - 1;
                    // Unlike the column pass, the start is pulled back over the crossing edges
                    // whenever none compares above current and no double lines meet, not only when
                    // all three compare below it; the end is handled the same way.
                    if (AnyPositive(beforeOrder, beforeAboveOrder, beforeBelowOrder) || HasDoubleJoin(before.LineStyle, beforeAbove.LineStyle, beforeBelow.LineStyle))
                    {
                        start += Math.Max(beforeAbove.OuterWidth(thinX, thickX), beforeBelow.OuterWidth(thinX, thickX));
                    }
                    else
                    {
                        start -= Math.Max(beforeAbove.Width(thinX, thickX, false), beforeBelow.Width(thinX, thickX, false));
                    }
                    if (AnyPositive(afterOrder, afterAboveOrder, afterBelowOrder) || HasDoubleJoin(after.LineStyle, afterAbove.LineStyle, afterBelow.LineStyle))
                    {
                        finish -= Math.Max(afterAbove.Width(thinX, thickX, true), afterBelow.Width(thinX, thickX, true));
                    }
                    else
                    {
                        finish += Math.Max(afterAbove.OuterWidth(thinX, thickX), afterBelow.OuterWidth(thinX, thickX));
                    }
                    if (current.LineStyle != sg_쎣.빻)
                    {
                        fillBatch.븹(graphics, CreateBrush(graphics, current), start, top, finish - start + 1, bottom - top + 1);
                    }
                    else
                    {
                        int upperLineStart;
                        int gapStart;
                        int lowerLineStart;
                        // An upper strip moves right by thickX when beforeAbove is double,
                        // otherwise left by 2*thickX when beforeBelow is; the lower strip moves
                        // left by 2*thickX only when beforeAbove alone is double.
                        if (before.LineStyle == sg_쎣.빻 || beforeAbove.LineStyle == sg_쎣.빻 || beforeBelow.LineStyle == sg_쎣.빻)
                        {
                            upperLineStart = lowerLineStart = lineX;
                            gapStart = lineX - thickX;
                            if (beforeAbove.LineStyle == sg_쎣.빻)
                            {
                                upperLineStart += thickX;
                            }
                            else if (beforeBelow.LineStyle == sg_쎣.빻)
                            {
                                upperLineStart -= thickX * 2;
                            }
                            if (beforeBelow.LineStyle != sg_쎣.빻 && beforeAbove.LineStyle == sg_쎣.빻)
                            {
                                lowerLineStart -= thickX * 2;
                            }
                        }
                        else
                        {
                            lowerLineStart = start;
                            gapStart = start;
                            upperLineStart = start;
                        }
                        int upperLineEnd;
                        int gapEnd;
                        int lowerLineEnd;
                        // The upper strip's end moves back by thickX when afterAbove is double,
                        // forward by thickX when afterBelow is, or forward by 1 when only after
                        // is; the lower strip mirrors this with afterBelow and afterAbove swapped.
                        if (after.LineStyle == sg_쎣.빻 || afterAbove.LineStyle == sg_쎣.빻 || afterBelow.LineStyle == sg_쎣.빻)
                        {
                            int last = right - 1;
                            lowerLineEnd = last;
                            gapEnd = last;
                            upperLineEnd = last;
                            if (afterAbove.LineStyle == sg_쎣.빻)
                            {
                                upperLineEnd -= thickX;
                            }
                            else if (afterBelow.LineStyle == sg_쎣.빻)
                            {
                                upperLineEnd += thickX;
                            }
                            else if (after.LineStyle == sg_쎣.빻)
                            {
                                upperLineEnd++;
                            }
                            if (afterBelow.LineStyle == sg_쎣.빻)
                            {
                                lowerLineEnd -= thickX;
                            }
                            else if (afterAbove.LineStyle == sg_쎣.빻)
                            {
                                lowerLineEnd += thickX;
                            }
                            else if (after.LineStyle == sg_쎣.빻)
                            {
                                lowerLineEnd++;
                            }
                        }
                        else
                        {
                            lowerLineEnd = finish;
                            gapEnd = finish;
                            upperLineEnd = finish;
                        }
                        fillBatch.븹(graphics, gapBrush, gapStart, lineY - thickY, gapEnd - gapStart + 1, thickY);
                        sg_졾 lineBrush = graphics.GetBrush(current.LineColor, true);
                        fillBatch.븹(graphics, lineBrush, upperLineStart, lineY - thickY * 2, upperLineEnd - upperLineStart + 1, thickY);
                        fillBatch.븹(graphics, lineBrush, lowerLineStart, lineY, lowerLineEnd - lowerLineStart + 1, thickY);
                    }
                }
            }
            if (row + 1 >= rowCount)
            {
                break;
            }
            lineY += rowBreaks[row].븹();
        }
        // Flushes every queued rectangle in one call, before the closing 비(graphics, true) that
        // matches base.븹(graphics, true) at the start.
        fillBatch.븹(graphics, sg_쥄.비);
        비(graphics, true);
    }

    /// <summary>
    /// Style 뺆 gets a two-color sg_퍨.빻 pattern of background sg_쥚.뻈 and the line color when either
    /// axis value is below 600; every other style, and 뺆 at 600 or more on both axes, gets a solid
    /// brush of the line color.
    /// </summary>
    private sg_졾 CreateBrush(sg_짞 graphics, sg_춛.BorderEdge edge)
    {
        sg_졾 brush;
        SpreadsheetGear.Color lineColor = edge.LineColor;
        if (edge.LineStyle == sg_쎣.뺆 && (graphics.뺜() < 600.0 || graphics.뺑() < 600.0))
        {
            SpreadsheetGear.Color background = sg_쥚.뻈;
            brush = graphics.GetBrush(sg_퍨.빻, background, lineColor);
        }
        else
        {
            brush = graphics.GetBrush(lineColor, true);
        }
        return brush;
    }

    /// <summary>
    /// Bitwise AND keeps the sign bit only when all three are negative: -1 &amp; -2 &amp; -3 = -4
    /// gives true, -1 &amp; -2 &amp; 3 = 2 gives false, and a zero anywhere gives false.
    /// </summary>
    private static bool AllNegative(int first, int second, int third)
    {
        return (first & second & third) < 0;
    }

    private static bool AnyPositive(int first, int second, int third)
    {
        return first > 0 || second > 0 || third > 0;
    }

    /// <summary>
    /// True when at least two of the three styles are 빻.
    /// </summary>
    private static bool HasDoubleJoin(sg_쎣 first, sg_쎣 second, sg_쎣 third)
    {
        if (first == sg_쎣.빻)
        {
            if (second == sg_쎣.빻 || third == sg_쎣.빻)
            {
                return true;
            }
        }
        else if (second == sg_쎣.빻 && third == sg_쎣.빻)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The index uses owner.뺧()'s column count, which must equal the count used when cellBorders
    /// was filled; row and column are grid positions, not sheet indexes.
    /// </summary>
    private void GetPrimary(int row, int column, out sg_춛.BorderEdge edge)
    {
        int index = row * (owner.뺧().뾎().뺑() + 1) + column;
        edge = cellBorders[index].Primary;
    }

    private void GetSecondary(int row, int column, out sg_춛.BorderEdge edge)
    {
        int index = row * (owner.뺧().뾎().뺑() + 1) + column;
        edge = cellBorders[index].Secondary;
    }

    /// <summary>
    /// Style and color of one edge; the default value stands in for a missing neighbor at the
    /// grid's first row or column.
    /// </summary>
    private struct BorderEdge
    {
        internal sg_쎣 LineStyle;

        internal SpreadsheetGear.Color LineColor;

        /// <summary>
        /// The sign of sg_쎮.븹 decides which of two crossing edges Paint draws over the other.
        /// </summary>
        internal int Compare(ref sg_춛.BorderEdge other)
        {
            return sg_쎮.븹(LineStyle, LineColor, other.LineStyle, other.LineColor);
        }

        /// <summary>
        /// Extent past the line position: thick for 빰 and 빻, 0 for every other style; thin is not
        /// read.
        /// </summary>
        internal int OuterWidth(int thin, int thick)
        {
            sg_쎣 style = LineStyle;
            if (style == sg_쎣.빰 || style == sg_쎣.빻)
            {
                return thick;
            }
            return 0;
        }

        /// <summary>
        /// Extent on the near side of the line: thin, thick or twice thick depending on style; 뻞
        /// gives 1 only when inner is true, and 븹 or any unlisted style gives 0, which Paint treats
        /// as nothing to draw.
        /// </summary>
        internal int Width(int thin, int thick, bool inner)
        {
            return LineStyle switch
            {
                sg_쎣.뺆 => thin,
                sg_쎣.뻓 => thin,
                sg_쎣.뻞 => (inner ? 1 : 0),
                sg_쎣.븹 => 0,
                sg_쎣.빏 => thick * 2,
                sg_쎣.빰 => thick * 2,
                sg_쎣.빻 => thick * 2,
                sg_쎣.뺑 => thick * 2,
                sg_쎣.뺧 => thick * 2,
                sg_쎣.뺽 => thick * 2,
                sg_쎣.비 => thick,
                sg_쎣.빚 => thick,
                sg_쎣.빥 => thick,
                sg_쎣.뺜 => thick,
                sg_쎣.뺲 => thick,
                sg_쎣.뻈 => thick,
                _ => 0,
            };
        }

        internal bool MatchesFirstKind()
        {
            return sg_쎮.빥(LineStyle);
        }

        internal bool MatchesSecondKind()
        {
            return sg_쎮.빚(LineStyle);
        }
    }

    /// <summary>
    /// Both edges of one grid cell: Primary is read by the row pass and Secondary by the column
    /// pass.
    /// </summary>
    private struct CellBorders
    {
        internal sg_춛.BorderEdge Primary;

        internal sg_춛.BorderEdge Secondary;

        /// <summary>
        /// Changes only the style to 븹, whose width is 0, and leaves the color as it was.
        /// </summary>
        internal void ClearSecondary()
        {
            Secondary.LineStyle = sg_쎣.븹;
        }

        internal void ClearPrimary()
        {
            Primary.LineStyle = sg_쎣.븹;
        }
    }
}
