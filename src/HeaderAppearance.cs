/// <summary>
/// HeaderAppearance lays out and draws the row headers, the column headers
/// and the corner where they meet.  Headers are kept either as UI elements
/// or, while drawing directly, as simple cell blocks.
/// </summary>
internal class HeaderAppearance : UIElement.Appearance
{
	//=======================================================================
	// Data
	//=======================================================================
	private readonly GridView view;
	/// <summary>
	/// Header entries for the visible rows. EnsureMode sets the concrete list type: simple cell
	/// blocks while drawing, cell layouts otherwise. A mode switch replaces the whole list.
	/// </summary>
	private IEntryCollection rowHeaders;
	private IEntryCollection columnHeaders;
	/// <summary>
	/// EnsureMode tests the corner's runtime type to tell which storage mode is active, so the
	/// corner and both lists must always be replaced together.
	/// </summary>
	private IEntry corner;
	/// <summary>
	/// A reusable layout that each header is written into before it is copied into a simple block
	/// while drawing. It is set only in drawing mode and is null otherwise.
	/// </summary>
	private CellLayout scratchLayout;
	/// <summary>
	/// Renders layouts into simple blocks. Like scratchLayout, it exists only in drawing mode.
	/// </summary>
	private BlockRenderer renderer;
	/// <summary>
	/// UpdateKind sets this on every BeginRender and every header rebuild, and Kind returns it.
	/// </summary>
	private ElementKind kind;
	/// <summary>
	/// The position and the two sizes come only from SetBounds. A zero row header width or column
	/// header height turns off that header strip, and the corner with it.
	/// </summary>
	private int left;
	private int rowHeaderWidth;
	private int top;
	private int columnHeaderHeight;

	internal HeaderAppearance(GridView view)
	{
		this.view = view;
	}

	//=======================================================================
	// Public Properties and Methods
	//=======================================================================

	internal IEntryCollection ColumnHeaders
	{
		get { return columnHeaders; }
	}

	internal IEntryCollection RowHeaders
	{
		get { return rowHeaders; }
	}

	internal int ColumnHeadersBottom
	{
		// Example: top 10 and height 20 give 30, the first pixel below the column headers.
		get { return top + columnHeaderHeight; }
	}

	internal int ColumnHeaderHeight
	{
		get { return columnHeaderHeight; }
	}

	internal int ScrolledLeft
	{
		get { return Pane.ScrolledLeft(); }
	}

	internal int CellsScreenLeft
	{
		// The cell area's left edge in screen terms: the view's X offset plus the pane's cells
		// left.
		get { return view.OffsetX() + Pane.CellsLeft(); }
	}

	internal bool HasColumnHeaders
	{
		get { return columnHeaderHeight > 0; }
	}

	internal int Top
	{
		get { return top; }
	}

	internal int ScreenTop
	{
		get { return view.OffsetY() + top; }
	}

	internal int ScrolledTop
	{
		get { return Pane.ScrolledTop(); }
	}

	internal int CellsScreenTop
	{
		get { return view.OffsetY() + Pane.CellsTop(); }
	}

	internal Rect RowHeaderStrip
	{
		get
		{
			PaneLayout pane = Pane;
			// Pane origin shifted right by the headers' left edge, with the strip's height taken
			// from the pane's columns start.
			return new Rect(pane.OriginX() + Left, pane.ContentTop(), RowHeaderWidth, pane.ColumnsStartY());
		}
	}

	internal int RowHeadersRight
	{
		get { return left + rowHeaderWidth; }
	}

	internal bool HasRowHeaders
	{
		get { return rowHeaderWidth > 0; }
	}

	internal int RowHeaderWidth
	{
		get { return rowHeaderWidth; }
	}

	internal int Left
	{
		get { return left; }
	}

	internal int ScreenLeft
	{
		get { return view.OffsetX() + left; }
	}

	internal Rect CornerBounds
	{
		// The corner sits where the row header column meets the column header row. For example,
		// left 0, top 0, width 40 and height 20 give a 40 by 20 box at the origin.
		get { return new Rect(left, top, rowHeaderWidth, columnHeaderHeight); }
	}

	internal bool HasCorner
	{
		// Both strips must exist. If either size is zero, the corner is neither bounded nor drawn.
		get { return HasRowHeaders && HasColumnHeaders; }
	}

	internal override ElementKind Kind
	{
		get { return kind; }
	}

	internal WindowState Window
	{
		get { return view.WindowState(); }
	}

	internal PaneLayout Pane
	{
		get { return view.Pane(); }
	}

	internal override void BeginRender(RenderContext context)
	{
		// Kind is fixed before the base render runs, so black-and-white printing gets its own
		// element kind for this pass.
		UpdateKind(context);
		base.BeginRender(context);
	}

	/// <summary>
	/// Switch the header storage between simple cell blocks (when drawing)
	/// and cell layouts (when kept as UI elements).
	/// </summary>
	internal void EnsureMode(bool drawing)
	{
		// Testing the corner's type avoids a rebuild when the mode has not changed. A switch
		// discards every existing header entry and starts again from empty lists.
		if (drawing)
		{
			if (!(corner is SimpleCellBlock))
			{
				scratchLayout = new CellLayout();
				renderer = new BlockRenderer();
				rowHeaders = new SimpleCellBlock.SimpleCellBlockList();
				columnHeaders = new SimpleCellBlock.SimpleCellBlockList();
				corner = new SimpleCellBlock();
			}
		}
		else if (!(corner is CellLayout))
		{
			scratchLayout = null;
			renderer = null;
			rowHeaders = new CellLayout.CellLayoutList();
			columnHeaders = new CellLayout.CellLayoutList();
			corner = new CellLayout();
			// Only the layout-mode corner is tagged here. Row and column header layouts get their
			// kind in the update methods.
			corner.Layout.SetKind(ElementKind.Corner);
		}
	}

	/// <summary>
	/// Rebuild the headers if the view marks them as out of date.
	/// </summary>
	internal void Update(RenderContext context)
	{
		// Work happens only while the view's header state is dirty. The state is set clean at the
		// end, so the calls made on every render do nothing until the view marks the headers dirty
		// again.
		if (view.HeaderState().IsDirty())
		{
			UpdateKind(context);
			Begin(context, false);
			// The mode is settled before any entry is touched, so the update methods below can use
			// the list type that matches it.
			EnsureMode(context.IsDrawing());
			if (HasCorner)
			{
				corner.SetBounds(CornerBounds);
			}
			else if (!context.IsDrawing())
			{
				// In layout mode, a corner that is no longer needed is removed as a UI element. In
				// drawing mode it keeps its old bounds and is simply skipped while HasCorner is
				// false.
				corner.Layout.Remove(context, UpdatedBy.Remove);
			}
			UpdateRowHeaders(context);
			UpdateColumnHeaders(context);
			End(context, false);
			view.HeaderState().SetState(DirtyState.Clean);
		}
	}

	/// <summary>
	/// Return the bounds of the header of the given column, offset to the view.
	/// </summary>
	internal Rect GetColumnHeaderBounds(int column)
	{
		// Searches backwards from the end. Returns the bounds of the first match in that
		// direction, or an empty rect if the column has no visible header.
		int index = columnHeaders.Count;
		while (index-- > 0)
		{
			IEntry entry = columnHeaders[index];
			if (entry.Column == column)
			{
				Rect bounds = entry.Bounds;
				// Shifting by the view's offsets turns entry bounds into screen coordinates,
				// matching ScreenLeft and ScreenTop.
				bounds.Offset(view.OffsetX(), view.OffsetY());
				return bounds;
			}
		}
		return Rect.Empty;
	}

	/// <summary>
	/// Return the bounds of the header of the given row, offset to the view.
	/// </summary>
	internal Rect GetRowHeaderBounds(int row)
	{
		int index = rowHeaders.Count;
		while (index-- > 0)
		{
			IEntry entry = rowHeaders[index];
			if (entry.Row == row)
			{
				Rect bounds = entry.Bounds;
				bounds.Offset(view.OffsetX(), view.OffsetY());
				return bounds;
			}
		}
		return Rect.Empty;
	}

	internal override void Render(RenderContext context)
	{
		Fill columnFill = context.GetFill(FillKind.ColumnHeader);
		Fill rowFill = context.GetFill(FillKind.RowHeader);
		Line line = context.GetLine(LineKind.Header);
		// The plain pass uses the highlight selection, passes the corner as selected and makes no
		// scroll adjustment.
		RenderHeaders(context, columnFill, rowFill, line, view.Highlight().Selection(), true, false);
	}

	/// <summary>
	/// Draw the headers of the selected rows and columns.
	/// </summary>
	internal void RenderSelection(RenderContext context)
	{
		SelectionInfo info = Window.GetSelectionInfo();
		Fill columnFill = context.GetFill(FillKind.SelectedColumnHeader);
		Fill rowFill = context.GetFill(FillKind.SelectedRowHeader);
		Line line = context.GetLine(LineKind.SelectedHeader);
		bool visible = info.IsVisible();
		// When the selection is hidden, a null selection means no row or column header counts as
		// selected, and the corner is not selected either.
		HeaderSelection selection = visible ? info.Ranges() : null;
		bool cornerSelected = visible && info.IsAllSelected();
		RenderHeaders(context, columnFill, rowFill, line, selection, cornerSelected, true);
	}

	internal void SetBounds(int left, int top, int rowHeaderWidth, int columnHeaderHeight)
	{
		this.left = left;
		this.top = top;
		this.rowHeaderWidth = rowHeaderWidth;
		this.columnHeaderHeight = columnHeaderHeight;
	}

	//=======================================================================
	// Non Public Properties and Methods
	//=======================================================================

	private void RenderHeaders(RenderContext context, Fill columnFill, Fill rowFill, Line line, HeaderSelection selection, bool cornerSelected, bool scrolled)
	{
		// Update runs first so the entries match the current pane before drawing. It does nothing
		// while the headers are clean.
		Update(context);
		Begin(context, true);
		int scrollX = 0;
		int scrollY = 0;
		bool offset = false;
		if (scrolled)
		{
			scrollX = view.ScrollOffsetX();
			scrollY = view.ScrollOffsetY();
			// The OR of the two offsets is non-zero exactly when either one is, so offset and clip
			// changes are skipped when nothing is scrolled.
			offset = (scrollX | scrollY) != 0;
		}

		if (HasRowHeaders)
		{
			if (offset)
			{
				// Row headers shift only horizontally against the scroll. They are clipped to a
				// rectangle ScrolledLeft wide, and the offset is reversed after the loop.
				context.SetOffset(-scrollX, 0d);
				context.SetClip(new Rect(0, Pane.ViewTop() - scrollY, Pane.ScrolledLeft(), Pane.ColumnScrollOffset() + scrollY));
			}
			if (context.IsDrawing())
			{
				// In drawing mode the renderer must target this strip's block list before any of
				// its blocks render.
				renderer.SetTarget(rowHeaders.SimpleBlocks);
			}
			int index = rowHeaders.Count;
			while (index-- > 0)
			{
				IEntry entry = rowHeaders[index];
				bool selected = selection != null && selection.ContainsRow(entry.Row);
				if (context.IsDrawing())
				{
					// While drawing, only selected headers are rendered here, using the fill and
					// line passed in.
					if (selected)
					{
						entry.Block.Render(context, renderer, rowFill, line);
					}
				}
				else
				{
					RenderEntry(context, entry, rowFill, line, selected, scrolled);
				}
			}
			if (offset)
			{
				context.ResetClip();
				// Applies the opposite offset, so the following strips start from the unshifted
				// origin.
				context.SetOffset(scrollX, 0d);
			}
		}

		if (HasColumnHeaders)
		{
			if (offset)
			{
				// Column headers shift only vertically against the scroll. They are clipped to a
				// rectangle ScrolledTop high.
				context.SetOffset(0d, -scrollY);
				context.SetClip(new Rect(Pane.ViewLeft() - scrollX, 0, Pane.RowScrollOffset() + scrollX, Pane.ScrolledTop()));
			}
			if (context.IsDrawing())
			{
				renderer.SetTarget(columnHeaders.SimpleBlocks);
			}
			int index = columnHeaders.Count;
			while (index-- > 0)
			{
				IEntry entry = columnHeaders[index];
				bool selected = selection != null && selection.ContainsColumn(entry.Column);
				if (context.IsDrawing())
				{
					if (selected)
					{
						entry.Block.Render(context, renderer, columnFill, line);
					}
				}
				else
				{
					RenderEntry(context, entry, columnFill, line, selected, scrolled);
				}
			}
			if (offset)
			{
				context.ResetClip();
				context.SetOffset(0d, scrollY);
			}
		}

		if (HasCorner)
		{
			if (offset)
			{
				// The corner shifts in both directions against the scroll and needs no clip
				// change.
				context.SetOffset(-scrollX, -scrollY);
			}
			if (context.IsDrawing())
			{
				if (cornerSelected)
				{
					// In drawing mode the corner block is rendered without a renderer, using the
					// column header fill.
					corner.Block.Render(context, null, columnFill, line);
				}
			}
			else
			{
				RenderEntry(context, corner, columnFill, line, cornerSelected, scrolled);
			}
			if (offset)
			{
				context.SetOffset(scrollX, scrollY);
			}
		}
		End(context, true);
	}

	private void RenderEntry(RenderContext context, IEntry entry, Fill fill, Line line, bool selected, bool scrolled)
	{
		CellLayout layout = entry.Layout;
		// Attachment in this context decides whether an unselected header is still repainted in
		// the scrolled pass.
		bool attached = context.GetState(layout) == ElementState.Attached;
		// Selected headers are always painted. In the scrolled pass they are highlighted;
		// otherwise the highlight is cleared only for detached layouts. Unselected headers lose
		// their highlight in the scrolled pass and are repainted only if attached. In the
		// unscrolled pass they are not painted here.
		if (selected)
		{
			if (scrolled)
			{
				((UIElement)layout).SetHighlight(true);
			}
			else if (!attached)
			{
				((UIElement)layout).SetHighlight(false);
			}
			layout.Paint(context, fill, line);
			return;
		}
		if (scrolled)
		{
			((UIElement)layout).SetHighlight(false);
			if (attached)
			{
				layout.Paint(context, fill, line);
			}
		}
	}

	/// <summary>
	/// Lay out one header cell for each visible column.
	/// </summary>
	private void UpdateColumnHeaders(RenderContext context)
	{
		if (HasColumnHeaders)
		{
			SpreadsheetGear.IWorkbookSet workbookSet = view.WorkbookSet();
			Interval.IntervalList columns = ColumnIntervals;
			// Headers start at the pane's view left and advance by each column's width. For
			// example, widths 64 and 80 starting from x 30 place headers at 30 and 94.
			int x = Pane.ViewLeft();
			int count = columns.Count();
			// The collection is reset to the visible column count before the loop fills it.
			columnHeaders.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color fontColor;
			// Font settings are read once per strip and applied to every header in it.
			GetHeaderStyle(context, out fontName, out fontSize, out fontColor);
			for (int i = 0; i < count; i++)
			{
				Interval interval = columns.Get(i);
				int column = interval.Index();
				int width = interval.Size();
				CellLayout layout;
				if (context.IsDrawing())
				{
					// While drawing, one scratch layout is cleared and refilled for each column.
					// AddBlock renders its content into a new block each time.
					layout = scratchLayout;
					layout.ClearAll();
				}
				else
				{
					layout = columnHeaders.Layouts.Add();
				}
				layout.SetKind(ElementKind.ColumnHeader);
				layout.SetBounds(x, top, width, columnHeaderHeight);
				// Row -1 marks a header that belongs to a column but to no row.
				layout.SetCell(-1, column);
				((ITextElement)layout).SetText(HeaderStyle.ColumnName(workbookSet, column));
				layout.SetFontName(fontName);
				((ITextElement)layout).SetFontSize(fontSize);
				((ITextElement)layout).SetFontColor(fontColor);
				((ITextElement)layout).SetUnderline(false);
				((ITextElement)layout).SetStrikethrough(false);
				if (context.IsDrawing())
				{
					AddBlock(context, columnHeaders, layout);
				}
				x += width;
			}
			if (!context.IsDrawing())
			{
				// In layout mode the list is tidied with the reset reason once all current headers
				// are added.
				columnHeaders.Layouts.RemoveUIElements(context, UpdatedBy.Reset);
			}
		}
		else
		{
			if (context.IsDrawing())
			{
				// With the strip turned off, its entries are dropped in whichever form the current
				// mode uses.
				columnHeaders.SimpleBlocks.RemoveAll();
			}
			else
			{
				columnHeaders.Layouts.Clear(context, UpdatedBy.Remove);
			}
		}
	}

	/// <summary>
	/// Lay out one header cell for each visible row.
	/// </summary>
	private void UpdateRowHeaders(RenderContext context)
	{
		if (HasRowHeaders)
		{
			Interval.IntervalList rows = RowIntervals;
			// Row headers start at the pane's view top and advance by each row's height, just as
			// column headers advance by width.
			int y = Pane.ViewTop();
			int count = rows.Count();
			rowHeaders.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color fontColor;
			GetHeaderStyle(context, out fontName, out fontSize, out fontColor);
			for (int i = 0; i < count; i++)
			{
				Interval interval = rows.Get(i);
				int row = interval.Index();
				int height = interval.Size();
				CellLayout layout;
				if (context.IsDrawing())
				{
					layout = scratchLayout;
					layout.ClearAll();
				}
				else
				{
					layout = rowHeaders.Layouts.Add();
				}
				layout.SetKind(ElementKind.RowHeader);
				// All row headers share the strip's left and width; only y and height change from
				// row to row.
				layout.SetBounds(left, y, rowHeaderWidth, height);
				// Column -1 marks a header that belongs to a row but to no column.
				layout.SetCell(row, -1);
				((ITextElement)layout).SetText(GetHeaderText(row));
				layout.SetFontName(fontName);
				((ITextElement)layout).SetFontSize(fontSize);
				((ITextElement)layout).SetFontColor(fontColor);
				((ITextElement)layout).SetUnderline(false);
				((ITextElement)layout).SetStrikethrough(false);
				((ITextElement)layout).SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
				if (context.IsDrawing())
				{
					AddBlock(context, rowHeaders, layout);
				}
				y += height;
			}
			if (!context.IsDrawing())
			{
				rowHeaders.Layouts.RemoveUIElements(context, UpdatedBy.Reset);
			}
		}
		else
		{
			if (context.IsDrawing())
			{
				rowHeaders.SimpleBlocks.RemoveAll();
			}
			else
			{
				rowHeaders.Layouts.Clear(context, UpdatedBy.Remove);
			}
		}
	}

	/// <summary>
	/// Render the given layout into a new simple cell block and add it to the entries.
	/// </summary>
	private void AddBlock(RenderContext context, IEntryCollection entries, CellLayout layout)
	{
		SimpleCellBlock.SimpleCellBlockList blocks = entries.SimpleBlocks;
		// Each call makes a fresh block, so headers never share a block even though they share the
		// scratch layout.
		SimpleCellBlock block = new SimpleCellBlock();
		// The target is set before rendering so the output lands in this strip's list.
		renderer.SetTarget(blocks);
		block.SetCell(layout.GetRow(), layout.GetColumn());
		// The base bounds are read through LayoutElement.
		block.SetRect(((LayoutElement)layout).GetBounds());
		layout.Render(context, renderer, block);
		// The block joins the list only after it has been rendered into.
		blocks.Add(block);
	}

	private void GetHeaderStyle(RenderContext context, out string fontName, out float fontSize, out SpreadsheetGear.Color fontColor)
	{
		// The heading font name and size come from the active sheet's workbook. The color comes
		// from HeaderStyle and does not depend on the workbook.
		SpreadsheetGear.IWorkbook workbook = view.ActiveSheet().Workbook;
		fontName = HeaderStyle.HeadingFontName(workbook);
		fontSize = HeaderStyle.HeadingFontSize(workbook);
		fontColor = HeaderStyle.HeadingFontColor;
	}

	private void UpdateKind(RenderContext context)
	{
		// Only black-and-white printing uses the printed-header kind. Screen drawing and color
		// printing use the normal kind.
		if (context.IsPrinting() && context.Options().BlackAndWhite)
		{
			kind = ElementKind.PrintedHeaders;
		}
		else
		{
			kind = ElementKind.Headers;
		}
	}

	private Interval.IntervalList ColumnIntervals
	{
		get { return Pane.ColumnIntervals(); }
	}

	private Interval.IntervalList RowIntervals
	{
		get { return Pane.RowIntervals(); }
	}

	string GetHeaderText(int row)
	{
		// Converts the zero-based row index to the number shown, so row 0 displays as 1.
		row++;
		return row.ToString();
	}

	/// <summary>
	/// A single header cell.
	/// </summary>
	internal interface IEntry
	{
		/// <summary>
		/// Both storage forms implement this interface. Block serves drawing mode and Layout serves
		/// layout mode.
		/// </summary>
		void SetBounds(Rect bounds);

		int Column { get; }

		int Row { get; }

		Rect Bounds { get; }

		int Left { get; }

		int Top { get; }

		int Width { get; }

		int Height { get; }

		SimpleCellBlock Block { get; }

		CellLayout Layout { get; }
	}

	/// <summary>
	/// The header cells of one header strip.
	/// </summary>
	internal interface IEntryCollection
	{
		int Count { get; }

		IEntry this[int index] { get; }

		/// <summary>
		/// Prepares the collection for the given number of entries before a strip is rebuilt.
		/// </summary>
		void Reset(int capacity);

		/// <summary>
		/// SimpleBlocks and Layouts expose the backing list for each mode. Callers use only the one
		/// that matches the current mode.
		/// </summary>
		SimpleCellBlock.SimpleCellBlockList SimpleBlocks { get; }

		CellLayout.CellLayoutList Layouts { get; }
	}
}
