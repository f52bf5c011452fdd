/// <summary>
/// Keeps a window's spanned or grouped cells in step with scrolling, edits and painting. The shapes
/// list starts null, and SetGrouped, normally reached through RebuildShape, creates a grouped list
/// for buffered rendering and a plain one otherwise; every method except ExpandBounds needs it to
/// exist. Grouped-list work is bracketed by PushLayer and PopLayer, and both are skipped when the
/// list is not grouped.
/// </summary>
class SpannedCellLayer : UIElement.ObjectBase.ChartElementBase
{
	private readonly Window context;
	private ICellList shapes;

	internal SpannedCellLayer(Window window)
	{
		context = window;
	}

	internal ICellList Shapes => shapes;

	/// <summary>
	/// Widens the caller's row range in place from each cell's first and last row, and leaves it
	/// unchanged when the list is null or empty.
	/// </summary>
	internal void ExpandBounds(ref int minRow, ref int maxRow)
	{
		ICellList cells = shapes;

		if (cells != null)
		{
			for (int i = 0; i < cells.Count(); i++)
			{
				ISpannedCell cell = cells.Get(i);
				int row = cell.Row();
				int lastRow = cell.LastRow();

				if (row < minRow)
					minRow = row;
				else if (lastRow > maxRow)
					maxRow = lastRow;
			}
		}
	}

	/// <summary>
	/// Returns true when RefreshCells reports a change for any cell needing refresh; on a buffered
	/// context the surface points at the group list during the loop and is restored afterwards.
	/// </summary>
	internal bool UpdateCellsInRange(LayoutContext layout)
	{
		SheetView view = context.View();
		SheetData sheet = layout.Sheet();
		PaintSurface surface = null;

		if (layout.GetRenderContext().IsBuffered())
		{
			surface = layout.Surface();
			surface.SetLayer(shapes.AsGroupList());
		}

		bool updated = false;

		for (int i = 0; i < shapes.Count(); i++)
		{
			ISpannedCell cell = shapes.Get(i);

			if (cell.NeedsRefresh(layout))
			{
				int row = cell.Row();
				int lastRow = cell.LastRow();
				int column = ((CellGroup)cell).Column();
				int lastColumn = cell.LastColumn();

				if (view.RefreshCells(sheet, row, column, lastRow, lastColumn, false))
					updated = true;
			}
		}

		surface?.Restore();
		return updated;
	}

	/// <summary>
	/// Replaces the list only when its type differs from the one requested, so repeated calls keep
	/// the current cells, while a switch discards them.
	/// </summary>
	internal void SetGrouped(bool grouped)
	{
		if (grouped)
		{
			if (!(shapes is GroupedCell.GroupedCellList))
				shapes = new GroupedCell.GroupedCellList();
		}
		else if (!(shapes is SpannedCell.SpannedCellList))
		{
			shapes = new SpannedCell.SpannedCellList();
		}
	}

	internal void RebuildShape(LayoutContext layout)
	{
		RenderContext renderContext = layout.GetRenderContext();
		BeginPaint(renderContext, false);

		SetGrouped(renderContext.IsBuffered());

		GroupedCell.GroupedCellList groups = shapes.AsGroupList();
		RenderLayer previous = groups?.PushLayer(layout);

		if (layout.View().Scroll().IsScrolling())
			ScrollCells(layout);
		else
			RefreshVisibleCells(layout);

		groups?.PopLayer(previous);

		EndPaint(renderContext, false);
	}

	internal void Remove(LayoutContext layout)
	{
		RenderContext renderContext = layout.GetRenderContext();
		BeginPaint(renderContext, false);

		if (!renderContext.IsBuffered())
			shapes.Elements().RemoveUIElements(renderContext, RefreshMode.Partial);

		EndPaint(renderContext, false);
	}

	/// <summary>
	/// Returns early when a cell already starts at the same row and column, so only the top-left
	/// position marks a duplicate. Formatting runs only when the layout holds a value there.
	/// </summary>
	internal void InsertShape(LayoutContext layout, SpreadsheetGear.IRange range, int row, int column, int rowSpan, int columnSpan, ref CellRange bounds)
	{
		if (FindCell(row, column) != null)
			return;

		layout.GetRenderContext();

		GroupedCell.GroupedCellList groups = shapes.AsGroupList();
		RenderLayer previous = groups?.PushLayer(layout);

		SpreadsheetGear.Advanced.Cells.IValue value = layout.Values()[row, column];

		SpannedCell cell = shapes.AddCell(layout);
		cell.SetPosition(row, column);
		cell.SetRowSpan(rowSpan);
		cell.SetColumnSpan(columnSpan);
		cell.SetBounds(bounds.X(), bounds.Y(), bounds.Width(), bounds.Height());

		if (value != null)
		{
			cell.ApplyValueFormat(layout, range, value);
			cell.ApplyRangeFormat(layout, range);
		}

		if (groups != null)
		{
			groups.AddMember(layout, cell);
			groups.PopLayer(previous);
		}
	}

	/// <summary>
	/// Linear search by top-left position; returns null when no cell starts there.
	/// </summary>
	private ISpannedCell FindCell(int row, int column)
	{
		for (int i = 0; i < shapes.Count(); i++)
		{
			ISpannedCell cell = shapes.Get(i);

			if (cell.Row() == row && ((CellGroup)cell).Column() == column)
				return cell;
		}

		return null;
	}

	internal void Render(LayoutContext layout)
	{
		RenderContext renderContext = layout.GetRenderContext();
		PaintSurface surface = layout.Surface();
		BorderRenderer borders = context.Borders();

		GroupedCell.GroupedCellList groups = shapes.AsGroupList();
		// The layer is pushed before BeginPaint and popped after EndPaint, so all drawing happens
		// inside it.
		RenderLayer previous = groups?.PushLayer(layout);

		BeginPaint(renderContext, true);

		for (int i = 0; i < shapes.Count(); i++)
		{
			ISpannedCell cell = shapes.Get(i);
			cell.ApplyTo(renderContext, surface);
			borders.DrawBorderRange(layout, cell.Bounds());
		}

		EndPaint(renderContext, true);

		groups?.PopLayer(previous);
	}

	private void ScrollCells(LayoutContext layout)
	{
		ScrollState scroll = layout.View().Scroll();
		RenderContext renderContext = layout.GetRenderContext();

		int rowOffset = scroll.Vertical().Offset();
		int columnOffset = scroll.Horizontal().Offset();

		CellBounds visible = default(CellBounds);
		scroll.GetBounds(ref visible, false, false);

		int removed = 0;
		int count = shapes.Count();

		// Kept cells slide down by the count removed so far and their old slots are nulled; with
		// five cells where indices 1 and 3 leave the view, index 2 moves to 1, index 4 moves to 2,
		// and Truncate(3, 2) drops the tail.
		for (int i = 0; i < count; i++)
		{
			ISpannedCell cell = shapes.Get(i);

			if (visible.Intersects(cell.Row(), ((CellGroup)cell).Column(), cell.LastRow(), cell.LastColumn()))
			{
				cell.Shift(columnOffset, rowOffset);

				if (removed > 0)
				{
					shapes.Set(i - removed, cell);
					shapes.Set(i, null);
				}
			}
			else
			{
				// A dropped cell returns to the group list on a buffered context; otherwise its
				// element is invalidated for a full repaint.
				if (renderContext.IsBuffered())
					((CellGroup)cell).MoveTo(shapes.AsGroupList());
				else
					cell.Element().Invalidate(renderContext, RefreshMode.Full);

				removed++;
			}
		}

		shapes.Truncate(count - removed, removed);
	}

	private void RefreshVisibleCells(LayoutContext layout)
	{
		DirtyRegion dirty = layout.Sheet().DirtyRegion();

		// A fully dirty sheet empties the list without invalidating each cell.
		if (dirty.IsAll())
		{
			shapes.Reset(0);
			return;
		}

		RenderContext renderContext = layout.GetRenderContext();

		CellBounds visible = default(CellBounds);
		layout.View().GetVisibleBounds(ref visible, SheetView.Coordinates.Cells);

		int removed = 0;
		int count = shapes.Count();

		for (int i = 0; i < count; i++)
		{
			ISpannedCell cell = shapes.Get(i);
			int row = cell.Row();
			int column = ((CellGroup)cell).Column();
			int lastRow = cell.LastRow();
			int lastColumn = cell.LastColumn();

			// Surviving cells are not shifted here; a cell is dropped when it is off-screen or
			// overlaps the dirty region, and the list is compacted as in ScrollCells.
			if (!visible.Intersects(row, column, lastRow, lastColumn) || dirty.Intersects(row, column, lastRow, lastColumn))
			{
				if (renderContext.IsBuffered())
					((CellGroup)cell).MoveTo(shapes.AsGroupList());
				else
					cell.Element().Invalidate(renderContext, RefreshMode.Full);

				removed++;
			}
			else if (removed > 0)
			{
				shapes.Set(i - removed, cell);
				shapes.Set(i, null);
			}
		}

		shapes.Truncate(count - removed, removed);
	}
}
