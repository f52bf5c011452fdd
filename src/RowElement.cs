using SpreadsheetGear;

/// <summary>
/// One visible row of a sheet view's cells: the row's cell items (the row list ICellBlock, here
/// CellTextLayout.CellLayoutList), each laid out from its cell's value and format and measured, then drawn as
/// one item of the pass. No build declares it; written from the view's paint that calls it
/// (WorksheetRenderer.cs DrawCells/PaintCore, joined into GridView in SheetHost.cs).
/// </summary>
internal class RowElement : UIElement.Appearance
{
	private readonly CellTextLayout.CellLayoutList cells = new CellTextLayout.CellLayoutList();

	private int row;

	private int top;

	private int height;

	/// <summary>Starts the row at a top and height: its cells are laid out again.</summary>
	internal void Begin(RenderPass pass, int row, int top, int height)
	{
		this.row = row;
		this.top = top;
		this.height = height;
		((ICellBlock)cells).Reset(0);
	}

	/// <summary>
	/// Lays out one cell of the row in its box, from its value and format, and measures it; a cell
	/// that holds nothing has no text to lay out.
	/// </summary>
	internal void DrawCell(RenderPass pass, IRange range, int column, ref IntRect bounds)
	{
		SpreadsheetGear.Advanced.Cells.IValue value = pass.GetValues()[row, column];
		if (value == null)
		{
			return;
		}
		pass.BeginCell(column, row, height);
		CellTextLayout cell = cells.AcquireForColumn(pass, column);
		cell.SetCell(row, column);
		cell.SetPixelBox(bounds);
		cell.ApplyAlignment(pass, range, value);
		cell.LayoutText(pass, range);
		cell.Measure(pass);
	}

	internal void End(RenderPass pass)
	{
		((ICellBlock)cells).EndItems();
	}

	/// <summary>Draws the row's cells as one item of the pass (drawn whole when it meets an invalid area).</summary>
	internal void Paint(RenderPass pass)
	{
		pass.BeginItem(this, pass.InvalidRanges().Intersects(row, 0, row, 16383));
		((ICellBlock)cells).RenderItems(pass, top, height);
		pass.EndItem();
	}

	/// <summary>The rows of a view, one element a visible row.</summary>
	internal class ElementList : UIElement.UIList<RowElement>.SurfaceCollection
	{
		internal override UIElement CreateUIElement()
		{
			return new RowElement();
		}

		/// <summary>Starts a layout of the view's cells: one element for each visible row.</summary>
		internal void BeginDraw(RenderPass pass)
		{
			Truncate(pass.GetLayout().RowIntervals().GetCount());
		}

		internal void Paint(RenderPass pass)
		{
			for (int i = 0; i < Count(); i++)
			{
				this[i].Paint(pass);
			}
		}
	}
}
