using System;
using System.IO;

/// <summary>
/// Grid element whose cell position and size live in one CellRect; every getter and setter forwards
/// to it.
/// </summary>
internal class LayoutElement : UIElement
{
	private CellRect bounds;
	internal int GetLastRow()
	{
		return bounds.GetLastRow();
	}

	internal int GetColumnCount()
	{
		return bounds.GetColumnCount();
	}

	internal void SetColumnCount(int value)
	{
		bounds.SetColumnCount(value);
	}

	internal bool IsEmpty()
	{
		return bounds.IsEmpty();
	}

	internal int GetLastColumn()
	{
		return bounds.GetLastColumn();
	}

	internal CellRect GetBounds()
	{
		return bounds;
	}

	internal int GetTop()
	{
		return bounds.GetTop();
	}

	internal int GetLeft()
	{
		return bounds.GetLeft();
	}

	/// <summary>
	/// The element kind. No caller tests it for a plain layout element and no build's copy shows the
	/// value: 0, a kind no other element returns (guess).
	/// </summary>
	internal override UIElementKind GetElementKind()
	{
		return (UIElementKind)0;
	}

	internal int GetRowCount()
	{
		return bounds.GetRowCount();
	}

	internal void SetRowCount(int value)
	{
		bounds.SetRowCount(value);
	}

	internal int GetRow()
	{
		return bounds.GetRow();
	}

	internal void SetRow(int value)
	{
		bounds.SetRow(value);
	}

	internal int GetColumn()
	{
		return bounds.GetColumn();
	}

	internal void SetColumn(int value)
	{
		bounds.SetColumn(value);
	}

	internal bool Contains(int row, int column)
	{
		return bounds.Contains(row, column);
	}

	/// <summary>
	/// The source must be a LayoutElement, or the cast gives null. Base state is copied first, then
	/// the four bound values through the virtual SetBounds.
	/// </summary>
	internal override void CopyFrom(UIElement source)
	{
		base.CopyFrom(source);
		LayoutElement element = source as LayoutElement;
		SetBounds(element.GetRow(), element.GetColumn(), element.GetRowCount(), element.GetColumnCount());
	}

	internal override void Reset()
	{
		base.Reset();
		ResetBounds();
	}

	internal virtual void ResetBounds()
	{
		bounds = CellRect.Empty;
	}

	internal override void Offset(int dx, int dy)
	{
		base.Offset(dx, dy);
		bounds.Offset(dx, dy);
	}

	/// <summary>
	/// Sets row, column, row count and column count in that order; CopyFrom and AddCell both go
	/// through this overload.
	/// </summary>
	internal virtual void SetBounds(int row, int column, int rowCount, int columnCount)
	{
		SetRow(row);
		SetColumn(column);
		SetRowCount(rowCount);
		SetColumnCount(columnCount);
	}

	internal void SetBounds(CellRect rect)
	{
		bounds = rect;
	}

	/// <summary>
	/// The V1 pixel box over the same bounds: X is the column, Y the row, width the column count and
	/// height the row count.
	/// </summary>
	internal int GetX() => bounds.GetColumn();

	internal void SetX(int value)
	{
		bounds.SetColumn(value);
	}

	internal int GetY() => bounds.GetRow();

	internal void SetY(int value)
	{
		bounds.SetRow(value);
	}

	/// <summary>
	/// Width.
	/// </summary>
	internal int GetWidth() => bounds.GetColumnCount();

	/// <summary>
	/// Height.
	/// </summary>
	internal int GetHeight() => bounds.GetRowCount();

	/// <summary>
	/// Right: X plus width.
	/// </summary>
	internal int GetRight() => bounds.GetColumn() + bounds.GetColumnCount();

	/// <summary>
	/// Bottom: Y plus height.
	/// </summary>
	internal int GetBottom() => bounds.GetRow() + bounds.GetRowCount();

	internal IntRect GetPixelBox() => new IntRect(bounds.GetColumn(), bounds.GetRow(), bounds.GetColumnCount(), bounds.GetRowCount());

	internal void SetPixelBox(IntRect value)
	{
		SetBounds(value.GetY(), value.GetX(), value.GetHeight(), value.GetWidth());
	}

	internal class GridCellList : UIElement.UIList<LayoutElement>
	{
		internal override UIElement CreateUIElement()
		{
			return new LayoutElement();
		}

		/// <summary>
		/// Adds a filled pixel box (x, y, width, height; the gridline rectangles of
		/// WPFGridlinesDrawingBrush): the element is taken from the list, placed, then painted with the
		/// fill and no pen.
		/// </summary>
		internal void AddCell(RenderContext context, RenderBrush fill, int x, int y, int width, int height)
		{
			LayoutElement element = Acquire();
			// Bounds are set before painting, so it runs on an already placed box (row = y, column = x,
			// as 뽔(IntRect) sets them).
			element.SetBounds(y, x, height, width);
			element.Paint(context, fill, null);
		}
	}
}

/// <summary>
/// A block of cells: first row and column, row and column counts; the last row and column are
/// inside the block.
/// </summary>
internal struct CellRect
{
	private int row;

	private int column;

	private int rowCount;

	private int columnCount;

	internal static readonly CellRect Empty;

	internal int GetRow() => row;

	internal void SetRow(int value)
	{
		row = value;
	}

	internal int GetColumn() => column;

	internal void SetColumn(int value)
	{
		column = value;
	}

	internal int GetRowCount() => rowCount;

	internal void SetRowCount(int value)
	{
		rowCount = value;
	}

	internal int GetColumnCount() => columnCount;

	internal void SetColumnCount(int value)
	{
		columnCount = value;
	}

	internal int GetTop() => row;

	internal int GetLeft() => column;

	internal int GetLastRow() => row + rowCount - 1;

	internal int GetLastColumn() => column + columnCount - 1;

	internal bool IsEmpty() => rowCount <= 0 || columnCount <= 0;

	internal bool Contains(int row, int column) => this.row <= row && row <= GetLastRow() && this.column <= column && column <= GetLastColumn();

	/// <summary>
	/// Moves the block by dx columns and dy rows (UIElement.Offset order).
	/// </summary>
	internal void Offset(int dx, int dy)
	{
		column += dx;
		row += dy;
	}
}
