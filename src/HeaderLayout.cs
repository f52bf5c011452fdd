internal partial class HeaderLayout : UIElement.Appearance
{
	/// <summary>
	/// The grid view this layout belongs to; origin, layout, scroller, worksheet, window and
	/// selection offsets are all read through it.
	/// </summary>
	private GridView qgc;

	/// <summary>
	/// Column header collection returned by ColumnHeaders; its concrete type (shape list or cell
	/// layout list) is chosen by EnsureElements.
	/// </summary>
	private HeaderCollection qgd;

	/// <summary>
	/// Row header collection returned by RowHeaders, built the same way as the column collection.
	/// </summary>
	private HeaderCollection qge;

	/// <summary>
	/// Corner item; its runtime type, LayoutShape in compact mode or CellTextLayout otherwise, is
	/// what EnsureElements checks to tell whether the collections already match the requested mode.
	/// </summary>
	private HeaderItem qgf;

	/// <summary>
	/// Single scratch layout reused for every header in compact mode; it is reset before each
	/// header and set to null in the other mode.
	/// </summary>
	private CellTextLayout qgg;

	/// <summary>
	/// Scan context passed to DrawShape and CollectText in compact mode; null in the other mode.
	/// </summary>
	private ScanContext qgh;

	/// <summary>
	/// Kind reported by GetElementKind, refreshed by UpdateLayoutMode before the element is added
	/// and on each layout update.
	/// </summary>
	private UIElementKind qgi;

	/// <summary>
	/// x stored by SetBounds.
	/// </summary>
	private int qgj;

	/// <summary>
	/// width stored by SetBounds; a value of zero or less means HasColumnHeaders is false.
	/// </summary>
	private int qgk;

	/// <summary>
	/// y stored by SetBounds.
	/// </summary>
	private int qgl;

	/// <summary>
	/// height stored by SetBounds; a value of zero or less means HasRowHeaders is false.
	/// </summary>
	private int qgm;

	/// <summary>
	/// One header cell or the corner: a drawn shape (LayoutShape) or a live cell layout (CellTextLayout).
	/// </summary>
	internal interface HeaderItem
	{
		int GetItemOffsetY();

		int GetItemOffsetX();

		int GetItemLeft();

		int GetItemRight();

		int GetItemTop();

		int GetItemBottom();

		IntRect GetItemRect();

		/// <summary>
		/// Callers use this only in compact mode, where the collections hold shapes.
		/// </summary>
		LayoutShape AsLayoutShape();

		/// <summary>
		/// Callers use this only outside compact mode, where the collections hold cell layouts.
		/// </summary>
		CellTextLayout AsCellLayout();

		void SetItemRect(IntRect value);
	}

	/// <summary>
	/// The row or column header cells, held as shapes or as cell layouts.
	/// </summary>
	internal interface HeaderCollection
	{
		int GetItemCount();

		HeaderItem GetHeaderItem(int index);

		/// <summary>
		/// Called with the axis count before each rebuild of the headers.
		/// </summary>
		void Reset(int count);

		LayoutShape.LayoutShapeList AsShapeList();

		CellTextLayout.CellLayoutList AsCellLayoutList();
	}

	internal HeaderLayout(GridView view)
	{
		qgc = view;
	}

	internal HeaderCollection RowHeaders()
	{
		return qge;
	}

	internal HeaderCollection ColumnHeaders()
	{
		return qgd;
	}

	internal int RowHeaderRight()
	{
		// Sum of the stored y and height, for example y 20 and height 18 give 38.
		return qgl + qgm;
	}

	internal int RowHeaderWidth()
	{
		return qgm;
	}

	internal int SheetRowCount()
	{
		return WindowInfo().ScrolledLeft();
	}

	internal int RowHeaderExtent()
	{
		return qgc.GetOriginX() + WindowInfo().ViewRightEdge();
	}

	internal bool HasRowHeaders()
	{
		return qgm > 0;
	}

	internal int RowHeaderLeft()
	{
		return qgl;
	}

	internal int RowHeaderScreenLeft()
	{
		return qgc.GetOriginY() + qgl;
	}

	internal int SheetHeight()
	{
		return WindowInfo().ScrolledTop();
	}

	internal int SheetBottom()
	{
		return qgc.GetOriginY() + WindowInfo().ViewBottomEdge();
	}

	internal IntRect ViewBounds()
	{
		SheetViewLayout w = WindowInfo();
		// Built from the content origin plus the stored x, with the stored width and the layout's
		// ColumnsStartY as the last two arguments.
		return new IntRect(w.ContentLeft() + ColumnHeaderLeft(), w.ContentTop(), ColumnHeaderHeight(), w.ColumnsStartY());
	}

	internal int ColumnHeaderRight()
	{
		return qgj + qgk;
	}

	internal bool HasColumnHeaders()
	{
		return qgk > 0;
	}

	internal int ColumnHeaderHeight()
	{
		return qgk;
	}

	internal int ColumnHeaderLeft()
	{
		return qgj;
	}

	internal int ColumnHeaderScreenLeft()
	{
		return qgc.GetOriginX() + qgj;
	}

	internal IntRect HeaderBounds()
	{
		return new IntRect(qgj, qgl, qgk, qgm);
	}

	internal bool HasCorner()
	{
		// A corner exists only when both the stored width and height are positive; if either is
		// zero there is no corner.
		if (HasColumnHeaders())
		{
			return HasRowHeaders();
		}
		return false;
	}

	internal override UIElementKind GetElementKind()
	{
		return qgi;
	}

	internal override void AddUIElement(RenderContext context)
	{
		// The kind is refreshed first so the base call sees the current value through
		// GetElementKind.
		UpdateLayoutMode(context);
		base.AddUIElement(context);
	}

	internal void EnsureElements(bool compact)
	{
		// On the first call qgf is null, so neither type test matches and the collections are
		// built; after that they are rebuilt only when the mode flips, and the old collections are
		// dropped.
		if (compact)
		{
			if (qgf is LayoutShape)
			{
				return;
			}
			qgg = new CellTextLayout();
			qgh = new ScanContext();
			qgd = new LayoutShape.LayoutShapeList();
			qge = new LayoutShape.LayoutShapeList();
			qgf = new LayoutShape();
			return;
		}
		if (qgf is CellTextLayout)
		{
			return;
		}
		qgg = null;
		qgh = null;
		qgd = new CellTextLayout.CellLayoutList();
		qge = new CellTextLayout.CellLayoutList();
		qgf = new CellTextLayout();
		// Only the non-compact corner gets an explicit kind; compact shapes carry none.
		qgf.AsCellLayout().SetKind(UIElementKind.CornerHeader);
	}

	internal void UpdateLayout(RenderContext context)
	{
		// Nothing is relaid out unless the scroller's check passes; the Headers flag is cleared at
		// the end, once the corner, column and row headers have all been rebuilt.
		if (qgc.GetScroller().츭())
		{
			UpdateLayoutMode(context);
			SetSurface(context, false);
			EnsureElements(context.IsCompact());
			if (HasCorner())
			{
				qgf.SetItemRect(HeaderBounds());
			}
			else if (!context.IsCompact())
			{
				// With no corner in non-compact mode, the corner's UI elements are removed.
				qgf.AsCellLayout().RemoveUIElements(context, (UIElementsMode)3);
			}
			LayoutColumnHeaders(context);
			LayoutRowHeaders(context);
			ResetSurface(context, false);
			qgc.GetScroller().ClearInvalidateFlags(InvalidatedViewParts.Headers);
		}
	}

	internal IntRect GetRowHeaderBounds(int index)
	{
		// Scans from the last item backwards and returns the first match, shifted by the view
		// origin; IntRect.fvz is returned when no item matches.
		int num = qge.GetItemCount();
		while (num-- > 0)
		{
			HeaderItem item = qge.GetHeaderItem(num);
			if (item.GetItemOffsetY() == index)
			{
				IntRect result = item.GetItemRect();
				result.Offset(qgc.GetOriginX(), qgc.GetOriginY());
				return result;
			}
		}
		return IntRect.fvz;
	}

	internal IntRect GetColumnHeaderBounds(int index)
	{
		// Same backward scan as GetRowHeaderBounds, matched on the X offset.
		int num = qgd.GetItemCount();
		while (num-- > 0)
		{
			HeaderItem item = qgd.GetHeaderItem(num);
			if (item.GetItemOffsetX() == index)
			{
				IntRect result = item.GetItemRect();
				result.Offset(qgc.GetOriginX(), qgc.GetOriginY());
				return result;
			}
		}
		return IntRect.fvz;
	}

	internal override void Paint(RenderContext context)
	{
		RenderBrush hs = context.GetBackgroundBrush((BackgroundKind)4);
		RenderBrush hs2 = context.GetBackgroundBrush((BackgroundKind)13);
		RenderPen rgn = context.GetBorderPen((BorderPenKind)2);
		// V6 qgc.qxy().qwq() = V0 owner.뼠().뺧(): the areas waiting to be drawn (the view's
		// invalidation tracker, InvalidationTracker.InvalidRanges(); V6 reads its neighbour qwr() = SecondaryRanges()):
		// only the headers of rows and columns in them are drawn, the corner always.
		Render(context, hs, hs2, rgn, qgc.GetPendingAreas().InvalidRanges(), true, false);
	}

	internal void RenderSelection(RenderContext context)
	{
		// V6 Worksheet().㐭() = V0 빏().뾤(): the sheet's selection state (V0 names the locals
		// selectionState / hasSelection / selection / cornerSelected); V1's is SelectionState, loaded
		// here from the sheet's window (guess). The pass highlights the selected headers.
		SelectionState settings = SheetSelection();
		// The selection pass uses its own brush and pen kinds (5, 14 and 3) in place of the paint
		// kinds (4, 13 and 2).
		RenderBrush hs = context.GetBackgroundBrush((BackgroundKind)5);
		RenderBrush hs2 = context.GetBackgroundBrush((BackgroundKind)14);
		RenderPen item = context.GetBorderPen((BorderPenKind)3);
		// Headers are highlighted only when the sheet has a selection; the corner also needs the
		// state's flag.
		bool include = settings.HasAreas();
		AreaList sheetHeaders = (include ? settings.GetAreas() : null);
		bool include2 = include && settings.IsFlagged();
		Render(context, hs, hs2, item, sheetHeaders, include2, true);
	}

	/// <summary>
	/// Values are stored unchecked; passing zero for width or height turns off that header set and
	/// the corner.
	/// </summary>
	internal void SetBounds(int x, int y, int width, int height)
	{
		qgj = x;
		qgl = y;
		qgk = width;
		qgm = height;
	}

	private void Render(RenderContext context, RenderBrush rowBrush, RenderBrush columnBrush, RenderPen pen, AreaList areas, bool includeCorner, bool selectionPass)
	{
		// Layout is brought up to date first, so the collections iterated below reflect the
		// current scroll position.
		UpdateLayout(context);
		SetSurface(context, true);
		// Offsets apply only in the selection pass; the normal paint keeps them zero, so no translate or
		// clip is pushed.
		int num = 0;
		int num2 = 0;
		bool flag = false;
		if (selectionPass)
		{
			num = qgc.SelectionOffsetX();
			num2 = qgc.SelectionOffsetY();
			// Any nonzero offset enables the translate and clip, for example X 3 and Y 0 give (3 |
			// 0) != 0, which is true.
			flag = (num | num2) != 0;
		}
		if (HasColumnHeaders())
		{
			if (flag)
			{
				// Column headers are shifted only horizontally; each SetOffset(-n) is undone by
				// SetOffset(n) after the loop, so the context ends untranslated.
				context.SetOffset(-num, 0.0);
				context.SetClip(new IntRect(0, WindowInfo().ViewTop() - num2, WindowInfo().ScrolledLeft(), WindowInfo().ColumnScrollOffset() + num2));
			}
			if (context.IsCompact())
			{
				// The scan context's collector must point at the list being drawn before any
				// DrawShape call on its shapes.
				qgh.SetPrimaryCollector((IGlyphStore)qgd.AsShapeList());
			}
			int num3 = qgd.GetItemCount();
			while (num3-- > 0)
			{
				HeaderItem item = qgd.GetHeaderItem(num3);
				// A null area list highlights nothing; in compact mode that means no header of
				// this collection is drawn at all.
				bool flag2 = areas != null && RowInAreas(areas, item.GetItemOffsetX());
				if (context.IsCompact())
				{
					if (flag2)
					{
						// Compact mode draws only highlighted items; unhighlighted shapes are
						// skipped entirely.
						item.AsLayoutShape().DrawShape(context, qgh, columnBrush, pen);
					}
				}
				else
				{
					RenderHeader(context, item, columnBrush, pen, flag2, selectionPass);
				}
			}
			if (flag)
			{
				context.ResetClip();
				context.SetOffset(num, 0.0);
			}
		}
		if (HasRowHeaders())
		{
			if (flag)
			{
				// Row headers are shifted only vertically, and the corner is shifted in both
				// directions further down.
				context.SetOffset(0.0, -num2);
				context.SetClip(new IntRect(WindowInfo().ViewLeft() - num, 0, WindowInfo().RowScrollOffset() + num, WindowInfo().ScrolledTop()));
			}
			if (context.IsCompact())
			{
				qgh.SetPrimaryCollector((IGlyphStore)qge.AsShapeList());
			}
			int num4 = qge.GetItemCount();
			while (num4-- > 0)
			{
				HeaderItem item2 = qge.GetHeaderItem(num4);
				bool flag3 = areas != null && ColumnInAreas(areas, item2.GetItemOffsetY());
				if (context.IsCompact())
				{
					if (flag3)
					{
						item2.AsLayoutShape().DrawShape(context, qgh, rowBrush, pen);
					}
				}
				else
				{
					RenderHeader(context, item2, rowBrush, pen, flag3, selectionPass);
				}
			}
			if (flag)
			{
				context.ResetClip();
				context.SetOffset(0.0, num2);
			}
		}
		if (HasCorner())
		{
			if (flag)
			{
				context.SetOffset(-num, -num2);
			}
			if (context.IsCompact())
			{
				if (includeCorner)
				{
					// The corner is drawn with the row brush and no scan context, and only when
					// includeCorner is set.
					qgf.AsLayoutShape().DrawShape(context, null, rowBrush, pen);
				}
			}
			else
			{
				RenderHeader(context, qgf, rowBrush, pen, includeCorner, selectionPass);
			}
			if (flag)
			{
				context.SetOffset(num, num2);
			}
		}
		ResetSurface(context, true);
	}

	private void RenderHeader(RenderContext context, HeaderItem item, RenderBrush brush, RenderPen pen, bool selected, bool selectionPass)
	{
		CellTextLayout layout = item.AsCellLayout();
		// State 3 forces a paint of a header that would otherwise be hidden or skipped.
		bool flag = context.GetGraphicsState(layout) == (RenderPassState)3;
		if (selected)
		{
			if (selectionPass)
			{
				layout.SetVisible(true);
			}
			else if (!flag)
			{
				layout.SetVisible(false);
			}
			layout.Paint(context, brush, pen);
			return;
		}
		// An unselected header in the selection pass is marked invisible, yet still drawn if the context's
		// check says so.
		if (selectionPass)
		{
			layout.SetVisible(false);
			if (flag)
			{
				layout.Paint(context, brush, pen);
			}
		}
	}

	private void LayoutRowHeaders(RenderContext context)
	{
		if (HasRowHeaders())
		{
			// Header text comes from the workbook set for each interval index.
			SpreadsheetGear.IWorkbookSet workbookSet = qgc.GetWindow().bmj().Workbook.WorkbookSet;
			Interval.IntervalList axis = RowAxis();
			// Headers are placed side by side from ViewLeft, for example ViewLeft 40 with sizes 64
			// and 64 puts them at 40 and 104.
			int position = WindowInfo().ViewLeft();
			int count = axis.GetCount();
			qge.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			GetHeaderFont(context, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				Interval entry = axis.GetAt(i);
				int index = entry.GetIndex();
				int size = entry.GetSize();
				CellTextLayout layout;
				if (context.IsCompact())
				{
					// The shared scratch layout is reset and then copied into a new shape by
					// AddStaticShape before the next iteration reuses it.
					layout = qgg;
					layout.Reset();
				}
				else
				{
					// Non-compact mode takes a layout from the list; Release after the loop then
					// acts on the list's layouts with mode 1.
					layout = qge.AsCellLayoutList().Acquire();
				}
				layout.SetKind((UIElementKind)4);
				layout.SetBounds(position, qgl, size, qgm);
				layout.SetCell(-1, index);
				layout.SetText(ChartUtil.GetText(workbookSet, index));
				layout.SetFontName(fontName);
				layout.SetFontSize((double)fontSize);
				layout.SetFillColor(color);
				layout.SetOptionB(false);
				layout.SetOptionM(false);
				if (context.IsCompact())
				{
					AddStaticShape(context, qge, layout);
				}
				position += size;
			}
			if (!context.IsCompact())
			{
				qge.AsCellLayoutList().Release(context, (UIElementsMode)1);
				return;
			}
		}
		else
		{
			// Without row headers, compact mode empties the shape list, and the other mode
			// recycles the cell layouts with mode 3.
			if (context.IsCompact())
			{
				qge.AsShapeList().Clear();
				return;
			}
			qge.AsCellLayoutList().Recycle(context, (UIElementsMode)3);
		}
	}

	private void LayoutColumnHeaders(RenderContext context)
	{
		if (HasColumnHeaders())
		{
			Interval.IntervalList axis = ColumnAxis();
			// Headers are stacked downward from ViewTop, each at the stored x with the stored
			// width and its interval's size as height.
			int position = WindowInfo().ViewTop();
			int count = axis.GetCount();
			qgd.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			GetHeaderFont(context, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				Interval entry = axis.GetAt(i);
				int index = entry.GetIndex();
				int size = entry.GetSize();
				CellTextLayout layout;
				if (context.IsCompact())
				{
					layout = qgg;
					layout.Reset();
				}
				else
				{
					layout = qgd.AsCellLayoutList().Acquire();
				}
				layout.SetKind(UIElementKind.RowHeader);
				layout.SetBounds(qgj, position, qgk, size);
				layout.SetCell(index, -1);
				// The label is the index plus one.
				layout.SetText(GetHeaderText(index));
				layout.SetFontName(fontName);
				layout.SetFontSize((double)fontSize);
				layout.SetFillColor(color);
				layout.SetOptionB(false);
				layout.SetOptionM(false);
				layout.SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
				if (context.IsCompact())
				{
					AddStaticShape(context, qgd, layout);
				}
				position += size;
			}
			if (!context.IsCompact())
			{
				qgd.AsCellLayoutList().Release(context, (UIElementsMode)1);
				return;
			}
		}
		else
		{
			if (context.IsCompact())
			{
				qgd.AsShapeList().Clear();
				return;
			}
			qgd.AsCellLayoutList().Recycle(context, (UIElementsMode)3);
		}
	}

	private void AddStaticShape(RenderContext context, HeaderCollection headers, CellTextLayout layout)
	{
		LayoutShape.LayoutShapeList shapes = headers.AsShapeList();
		LayoutShape shape = new LayoutShape();
		// The collector is pointed at this collection's list so the text collected for the new
		// shape goes there.
		qgh.SetPrimaryCollector((IGlyphStore)shapes);
		// The offsets stored here are the values that GetRowHeaderBounds, GetColumnHeaderBounds
		// and Render later match against.
		shape.SetOffset(layout.GetCellRow(), layout.GetCellColumn());
		shape.SetRect(((LayoutElement)layout).GetPixelBox());
		layout.CollectText(context, qgh, shape);
		shapes.Add(shape);
	}

	private void GetHeaderFont(RenderContext context, out string fontName, out float fontSize, out SpreadsheetGear.Color color)
	{
		SpreadsheetGear.IWorkbook workbook = qgc.GetWindow().bmj().Workbook;
		// Every header uses the workbook's default font name and size and the fixed default font
		// colour.
		fontName = ChartUtil.GetDefaultFontName(workbook);
		fontSize = ChartUtil.GetDefaultFontSize(workbook);
		color = ChartUtil.DefaultFontColor;
	}

	private void UpdateLayoutMode(RenderContext context)
	{
		// V6 ojr() / ojn().ohf, V0 빻() / 뺧().ekt: by V6's name order ojr is the fourth member after
		// ojn = GetDevice(), i.e. IsMonochrome(); ohf is read as the device's one public flag (guess).
		if (context.IsMonochrome() && context.GetDevice().IsCompact)
		{
			qgi = UIElementKind.팠;
			return;
		}
		// Any context that is not both monochrome and on a compact device gets this kind.
		qgi = UIElementKind.퉫;
	}

	private Interval.IntervalList RowAxis()
	{
		return WindowInfo().RowIntervals();
	}

	/// <summary>
	/// V6 놮.rbw(row) / V0 sg_칷.비(row): some area of the list meets the row.
	/// </summary>
	private static bool RowInAreas(AreaList areas, int row)
	{
		// The test area covers the given row across columns 0 through 16383.
		return areas.Intersects(row, 0, row, 16383);
	}

	/// <summary>
	/// V6 놮.rbz(column) / V0 sg_칷.빏(column): some area of the list meets the column.
	/// </summary>
	private static bool ColumnInAreas(AreaList areas, int column)
	{
		// The test area covers the given column across rows 0 through 1048575.
		return areas.Intersects(0, column, 1048575, column);
	}

	private SelectionState SheetSelection()
	{
		// A fresh state is loaded from the worksheet's window on every call; nothing is cached
		// between passes.
		SelectionState state = new SelectionState();
		state.LoadFrom(((SpreadsheetGear.IWorksheet)Worksheet()).WindowInfo);
		return state;
	}

	internal Worksheet Worksheet()
	{
		return qgc.GetWorksheet();
	}

	private Interval.IntervalList ColumnAxis()
	{
		return WindowInfo().ColumnIntervals();
	}

	internal SheetViewLayout WindowInfo()
	{
		// V6 owner.qye() = V0 owner.뺧() = V1 GridView.GetLayout(): the view's layout (V6 냼 = V1 SheetViewLayout).
		return qgc.GetLayout();
	}

	private string GetHeaderText(int index)
	{
		// Converts the zero-based index to a one-based label, so index 0 gives "1" and index 9
		// gives "10".
		index++;
		return index.ToString();
	}
}
