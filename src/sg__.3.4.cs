using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds the bounds, the flip state and the position indices of a shape.
/// </summary>
internal struct sg_쮬
{
    /// <summary>
    /// A value copy of the shape's bounds and flip state taken at construction. Later changes to
    /// the shape are not reflected here.
    /// </summary>
    private double m_top;
    private double m_left;
    private double m_width;
    private double m_height;
    private bool m_horizontalFlip;
    private bool m_verticalFlip;
    private int m_insertPointIndex;
    private int m_columnIndex;
    private int m_rowIndex;
    private int m_itemInRow;

    /// <summary>
    /// Create a new instance from the specified shape.
    /// </summary>
    /// <param name="shape">The Shape.</param>
    /// <param name="insertPointIndex">The InsertPoint index.</param>
    /// <param name="columnIndex">Column index.</param>
    /// <param name="rowIndex">Row index.</param>
    /// <param name="itemInRow">Item in row.</param>
    internal sg_쮬(
      sg_팦.eu shape,
      int insertPointIndex, int columnIndex,
      int rowIndex, int itemInRow)
    {
        m_left = shape.삖();
        m_top = shape.쀾();
        m_width = shape.뿼();
        m_height = shape.샍();
        m_horizontalFlip = shape.HorizontalFlip;
        m_verticalFlip = shape.VerticalFlip;
        m_insertPointIndex = insertPointIndex;
        m_columnIndex = columnIndex;
        m_rowIndex = rowIndex;
        m_itemInRow = itemInRow;
    }

    /// <summary>
    /// Gets the height + top of the Shape.
    /// </summary>
    internal double Bottom()
    {
        // For example, top 10 and height 20 give a bottom of 30.
        return m_top + m_height;
    }

    /// <summary>
    /// Gets the height of the Shape.
    /// </summary>
    internal double Height()
    {
        return m_height;
    }

    /// <summary>
    /// Gets the left of the Shape.
    /// </summary>
    internal double Left()
    {
        return m_left;
    }

    /// <summary>
    /// Gets the width + left of the Shape.
    /// </summary>
    internal double Right()
    {
        // For example, left 5 and width 15 give a right of 20.
        return m_left + m_width;
    }

    /// <summary>
    /// Gets the top of the Shape.
    /// </summary>
    internal double Top()
    {
        return m_top;
    }

    /// <summary>
    /// Gets the width of the Shape.
    /// </summary>
    internal double Width()
    {
        return m_width;
    }

    /// <summary>
    /// Gets the insert point index.
    /// </summary>
    internal int InsertPointIndex()
    {
        return m_insertPointIndex;
    }

    /// <summary>
    /// Gets the the row index of the shape.
    /// </summary>
    internal int RowIndex()
    {
        return m_rowIndex;
    }

    /// <summary>
    /// Gets the the column index of the shape.
    /// </summary>
    internal int ColumnIndex()
    {
        return m_columnIndex;
    }

    /// <summary>
    /// Gets the the item in the row index of the shape.
    /// </summary>
    internal int ItemInRow()
    {
        return m_itemInRow;
    }

    /// <summary>
    /// Is the shape flipped horizontally?
    /// </summary>
    internal bool IsFlippedHorizontally()
    {
        return m_horizontalFlip;
    }

    /// <summary>
    /// Is the shape flipped vertically?
    /// </summary>
    internal bool IsFlippedVertically()
    {
        return m_verticalFlip;
    }

    /// <summary>
    /// Gets the minimum and maximum of each index over all entries.
    /// </summary>
    /// <param name="splitters">All entries.</param>
    internal static void GetBounds(List<sg_쮬> splitters,
      out int insertPointIndexMin, out int insertPointIndexMax,
      out int columnIndexMin, out int columnIndexMax,
      out int rowIndexMin, out int rowIndexMax,
      out int itemInRowMin, out int itemInRowMax)
    {
        // The list must not be empty, because splitters[0] throws ArgumentOutOfRangeException. The
        // first entry seeds both min and max, so the loop starts at 1. With one entry, each min
        // equals its max.
        sg_쮬 splitter = splitters[0];
        insertPointIndexMin = splitter.InsertPointIndex();
        insertPointIndexMax = insertPointIndexMin;
        columnIndexMin = splitter.ColumnIndex();
        columnIndexMax = columnIndexMin;
        rowIndexMin = splitter.RowIndex();
        rowIndexMax = rowIndexMin;
        itemInRowMin = splitter.ItemInRow();
        itemInRowMax = itemInRowMin;
        for (int itr = 1; itr < splitters.Count; itr++)
        {
            splitter = splitters[itr];
            int insertPointIndex = splitter.InsertPointIndex();
            int columnIndex = splitter.ColumnIndex();
            int rowIndex = splitter.RowIndex();
            int itemInRow = splitter.ItemInRow();
            // For example, row indices 3, 1 and 4 give rowIndexMin 1 and rowIndexMax 4.
            insertPointIndexMin = Math.Min(insertPointIndex, insertPointIndexMin);
            insertPointIndexMax = Math.Max(insertPointIndex, insertPointIndexMax);
            columnIndexMin = Math.Min(columnIndex, columnIndexMin);
            columnIndexMax = Math.Max(columnIndex, columnIndexMax);
            rowIndexMin = Math.Min(rowIndex, rowIndexMin);
            rowIndexMax = Math.Max(rowIndex, rowIndexMax);
            itemInRowMin = Math.Min(itemInRow, itemInRowMin);
            itemInRowMax = Math.Max(itemInRow, itemInRowMax);
        }
    }
}
