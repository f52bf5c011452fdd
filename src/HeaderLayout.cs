internal partial class HeaderLayout : UIElement.Appearance
{
	private GridView qgc;

	private HeaderCollection qgd;

	private HeaderCollection qge;

	private HeaderItem qgf;

	private CellTextLayout qgg;

	private ScanContext qgh;

	private UIElementKind qgi;

	private int qgj;

	private int qgk;

	private int qgl;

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

		LayoutShape AsLayoutShape();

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

		void Reset(int count);

		LayoutShape.LayoutShapeList AsShapeList();

		CellTextLayout.CellLayoutList AsCellLayoutList();
	}

	internal HeaderLayout(GridView A_0)
	{
		qgc = A_0;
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

	internal override void AddUIElement(RenderContext A_0)
	{
		UpdateLayoutMode(A_0);
		base.AddUIElement(A_0);
	}

	internal void EnsureElements(bool A_0)
	{
		if (A_0)
		{
			// The corner element's type records which mode was last built, so repeat calls in the
			// same mode keep their existing lists.
			if (qgf is LayoutShape)
			{
				return;
			}
			// This branch builds shape-based elements, with a reusable scratch layout and writer;
			// the other branch builds live cell layouts and drops both.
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
		qgf.AsCellLayout().SetKind(UIElementKind.CornerHeader);
	}

	internal void UpdateLayout(RenderContext A_0)
	{
		// Layout is redone only when the flag checked here is set; it is then reset with the call
		// at the end.
		if (qgc.GetScroller().츭())
		{
			UpdateLayoutMode(A_0);
			SetSurface(A_0, false);
			EnsureElements(A_0.IsCompact());
			if (HasCorner())
			{
				qgf.SetItemRect(HeaderBounds());
			}
			else if (!A_0.IsCompact())
			{
				qgf.AsCellLayout().RemoveUIElements(A_0, (UIElementsMode)3);
			}
			LayoutColumnHeaders(A_0);
			LayoutRowHeaders(A_0);
			ResetSurface(A_0, false);
			qgc.GetScroller().ClearInvalidateFlags(InvalidatedViewParts.Headers);
		}
	}

	internal IntRect GetRowHeaderBounds(int A_0)
	{
		// Searched from the end; returns the empty rectangle when the row has no header in view.
		int num = qge.GetItemCount();
		while (num-- > 0)
		{
			HeaderItem item = qge.GetHeaderItem(num);
			if (item.GetItemOffsetY() == A_0)
			{
				IntRect result = item.GetItemRect();
				// Stored bounds are relative to the view; the origin offset turns them into
				// absolute coordinates.
				result.Offset(qgc.GetOriginX(), qgc.GetOriginY());
				return result;
			}
		}
		return IntRect.fvz;
	}

	internal IntRect GetColumnHeaderBounds(int A_0)
	{
		int num = qgd.GetItemCount();
		while (num-- > 0)
		{
			HeaderItem item = qgd.GetHeaderItem(num);
			if (item.GetItemOffsetX() == A_0)
			{
				IntRect result = item.GetItemRect();
				result.Offset(qgc.GetOriginX(), qgc.GetOriginY());
				return result;
			}
		}
		return IntRect.fvz;
	}

	internal override void Paint(RenderContext A_0)
	{
		RenderBrush hs = A_0.GetBackgroundBrush((BackgroundKind)4);
		RenderBrush hs2 = A_0.GetBackgroundBrush((BackgroundKind)13);
		RenderPen rgn = A_0.GetBorderPen((BorderPenKind)2);
		// V6 qgc.qxy().qwq() = V0 owner.뼠().뺧(): the areas waiting to be drawn (the view's
		// invalidation tracker, InvalidationTracker.InvalidRanges(); V6 reads its neighbour qwr() = SecondaryRanges()):
		// only the headers of rows and columns in them are drawn, the corner always.
		Render(A_0, hs, hs2, rgn, qgc.GetPendingAreas().InvalidRanges(), true, false);
	}

	internal void RenderSelection(RenderContext A_0)
	{
		// V6 Worksheet().㐭() = V0 빏().뾤(): the sheet's selection state (V0 names the locals
		// selectionState / hasSelection / selection / cornerSelected); V1's is SelectionState, loaded
		// here from the sheet's window (guess). The pass highlights the selected headers.
		SelectionState settings = SheetSelection();
		RenderBrush hs = A_0.GetBackgroundBrush((BackgroundKind)5);
		RenderBrush hs2 = A_0.GetBackgroundBrush((BackgroundKind)14);
		RenderPen item = A_0.GetBorderPen((BorderPenKind)3);
		// Headers are highlighted only when the sheet has a selection; the corner also needs the
		// state's flag.
		bool include = settings.HasAreas();
		AreaList sheetHeaders = (include ? settings.GetAreas() : null);
		bool include2 = include && settings.IsFlagged();
		Render(A_0, hs, hs2, item, sheetHeaders, include2, true);
	}

	internal void SetBounds(int A_0, int A_1, int A_2, int A_3)
	{
		qgj = A_0;
		qgl = A_1;
		qgk = A_2;
		qgm = A_3;
	}

	private void Render(RenderContext A_0, RenderBrush A_1, RenderBrush A_2, RenderPen A_3, AreaList A_4, bool A_5, bool A_6)
	{
		UpdateLayout(A_0);
		SetSurface(A_0, true);
		// Offsets apply only in the selection pass; the normal paint keeps them zero, so no translate or
		// clip is pushed.
		int num = 0;
		int num2 = 0;
		bool flag = false;
		if (A_6)
		{
			num = qgc.SelectionOffsetX();
			num2 = qgc.SelectionOffsetY();
			// Nonzero when either offset is nonzero; one test replaces comparing each offset.
			flag = (num | num2) != 0;
		}
		if (HasColumnHeaders())
		{
			if (flag)
			{
				// Columns shift only horizontally: the strip stays fixed vertically while its
				// contents follow the horizontal scroll.
				A_0.SetOffset(-num, 0.0);
				// The clip grows upward by the vertical offset so the strip is not cut off after
				// the shift.
				A_0.SetClip(new IntRect(0, WindowInfo().ViewTop() - num2, WindowInfo().ScrolledLeft(), WindowInfo().ColumnScrollOffset() + num2));
			}
			if (A_0.IsCompact())
			{
				qgh.SetPrimaryCollector((IGlyphStore)qgd.AsShapeList());
			}
			// Headers are visited from last to first; for each one, the matching sheet-header
			// setting decides whether it is drawn.
			int num3 = qgd.GetItemCount();
			while (num3-- > 0)
			{
				HeaderItem item = qgd.GetHeaderItem(num3);
				bool flag2 = A_4 != null && RowInAreas(A_4, item.GetItemOffsetX());
				if (A_0.IsCompact())
				{
					if (flag2)
					{
						item.AsLayoutShape().DrawShape(A_0, qgh, A_2, A_3);
					}
				}
				else
				{
					RenderHeader(A_0, item, A_2, A_3, flag2, A_6);
				}
			}
			// Each clip and translate pushed above is undone here, so the next strip starts from
			// an unshifted origin.
			if (flag)
			{
				A_0.ResetClip();
				A_0.SetOffset(num, 0.0);
			}
		}
		if (HasRowHeaders())
		{
			if (flag)
			{
				// Rows shift only vertically, mirroring the column strip.
				A_0.SetOffset(0.0, -num2);
				A_0.SetClip(new IntRect(WindowInfo().ViewLeft() - num, 0, WindowInfo().RowScrollOffset() + num, WindowInfo().ScrolledTop()));
			}
			if (A_0.IsCompact())
			{
				qgh.SetPrimaryCollector((IGlyphStore)qge.AsShapeList());
			}
			int num4 = qge.GetItemCount();
			while (num4-- > 0)
			{
				HeaderItem item2 = qge.GetHeaderItem(num4);
				bool flag3 = A_4 != null && ColumnInAreas(A_4, item2.GetItemOffsetY());
				if (A_0.IsCompact())
				{
					if (flag3)
					{
						item2.AsLayoutShape().DrawShape(A_0, qgh, A_1, A_3);
					}
				}
				else
				{
					RenderHeader(A_0, item2, A_1, A_3, flag3, A_6);
				}
			}
			if (flag)
			{
				A_0.ResetClip();
				A_0.SetOffset(0.0, num2);
			}
		}
		if (HasCorner())
		{
			if (flag)
			{
				// The corner moves by both offsets because it sits where the two strips meet.
				A_0.SetOffset(-num, -num2);
			}
			if (A_0.IsCompact())
			{
				if (A_5)
				{
					qgf.AsLayoutShape().DrawShape(A_0, null, A_1, A_3);
				}
			}
			else
			{
				RenderHeader(A_0, qgf, A_1, A_3, A_5, A_6);
			}
			if (flag)
			{
				A_0.SetOffset(num, num2);
			}
		}
		ResetSurface(A_0, true);
	}

	private void RenderHeader(RenderContext A_0, HeaderItem A_1, RenderBrush A_2, RenderPen A_3, bool A_4, bool A_5)
	{
		CellTextLayout layout = A_1.AsCellLayout();
		// Computed once, before any visibility change, and reused by both branches.
		bool flag = A_0.GetGraphicsState(layout) == (RenderPassState)3;
		if (A_4)
		{
			if (A_5)
			{
				layout.SetVisible(true);
			}
			else if (!flag)
			{
				layout.SetVisible(false);
			}
			layout.Paint(A_0, A_2, A_3);
			return;
		}
		// An unselected header in the selection pass is marked invisible, yet still drawn if the context's
		// check says so.
		if (A_5)
		{
			layout.SetVisible(false);
			if (flag)
			{
				layout.Paint(A_0, A_2, A_3);
			}
		}
	}

	private void LayoutRowHeaders(RenderContext A_0)
	{
		if (HasRowHeaders())
		{
			SpreadsheetGear.IWorkbookSet workbookSet = qgc.GetWindow().bmj().Workbook.WorkbookSet;
			Interval.IntervalList axis = RowAxis();
			// Row headers stack downward from the first visible row's top; each advances the
			// position by its height.
			int position = WindowInfo().ViewLeft();
			int count = axis.GetCount();
			qge.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			GetHeaderFont(A_0, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				Interval entry = axis.GetAt(i);
				int index = entry.GetIndex();
				int size = entry.GetSize();
				CellTextLayout layout;
				if (A_0.IsCompact())
				{
					// In shape mode one scratch layout is cleared and reused, because its contents
					// are copied into a new shape at once.
					layout = qgg;
					layout.Reset();
				}
				else
				{
					layout = qge.AsCellLayoutList().Acquire();
				}
				layout.SetKind((UIElementKind)4);
				layout.SetBounds(position, qgl, size, qgm);
				// -1 marks "no column" so the layout refers to a whole row.
				layout.SetCell(-1, index);
				layout.SetText(ChartUtil.GetText(workbookSet, index));
				layout.SetFontName(fontName);
				layout.SetFontSize((double)fontSize);
				layout.SetFillColor(color);
				layout.SetOptionB(false);
				layout.SetOptionM(false);
				if (A_0.IsCompact())
				{
					AddStaticShape(A_0, qge, layout);
				}
				position += size;
			}
			if (!A_0.IsCompact())
			{
				// After the loop, elements left from a previous pass beyond the new count are
				// removed.
				qge.AsCellLayoutList().Release(A_0, (UIElementsMode)1);
				return;
			}
		}
		else
		{
			if (A_0.IsCompact())
			{
				qge.AsShapeList().Clear();
				return;
			}
			qge.AsCellLayoutList().Recycle(A_0, (UIElementsMode)3);
		}
	}

	private void LayoutColumnHeaders(RenderContext A_0)
	{
		if (HasColumnHeaders())
		{
			Interval.IntervalList axis = ColumnAxis();
			int position = WindowInfo().ViewTop();
			int count = axis.GetCount();
			qgd.Reset(count);
			string fontName;
			float fontSize;
			SpreadsheetGear.Color color;
			GetHeaderFont(A_0, out fontName, out fontSize, out color);
			for (int i = 0; i < count; i++)
			{
				Interval entry = axis.GetAt(i);
				int index = entry.GetIndex();
				int size = entry.GetSize();
				CellTextLayout layout;
				if (A_0.IsCompact())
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
				layout.SetText(GetHeaderText(index));
				layout.SetFontName(fontName);
				layout.SetFontSize((double)fontSize);
				layout.SetFillColor(color);
				layout.SetOptionB(false);
				layout.SetOptionM(false);
				layout.SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
				if (A_0.IsCompact())
				{
					AddStaticShape(A_0, qgd, layout);
				}
				position += size;
			}
			if (!A_0.IsCompact())
			{
				qgd.AsCellLayoutList().Release(A_0, (UIElementsMode)1);
				return;
			}
		}
		else
		{
			if (A_0.IsCompact())
			{
				qgd.AsShapeList().Clear();
				return;
			}
			qgd.AsCellLayoutList().Recycle(A_0, (UIElementsMode)3);
		}
	}

	private void AddStaticShape(RenderContext A_0, HeaderCollection A_1, CellTextLayout A_2)
	{
		LayoutShape.LayoutShapeList shapes = A_1.AsShapeList();
		LayoutShape shape = new LayoutShape();
		// The writer is pointed at this list before the layout is serialized into the shape.
		qgh.SetPrimaryCollector((IGlyphStore)shapes);
		shape.SetOffset(A_2.GetCellRow(), A_2.GetCellColumn());
		shape.SetRect(((LayoutElement)A_2).GetPixelBox());
		A_2.CollectText(A_0, qgh, shape);
		shapes.Add(shape);
	}

	private void GetHeaderFont(RenderContext A_0, out string A_1, out float A_2, out SpreadsheetGear.Color A_3)
	{
		SpreadsheetGear.IWorkbook workbook = qgc.GetWindow().bmj().Workbook;
		A_1 = ChartUtil.GetDefaultFontName(workbook);
		A_2 = ChartUtil.GetDefaultFontSize(workbook);
		A_3 = ChartUtil.DefaultFontColor;
	}

	private void UpdateLayoutMode(RenderContext A_0)
	{
		// V6 ojr() / ojn().ohf, V0 빻() / 뺧().ekt: by V6's name order ojr is the fourth member after
		// ojn = GetDevice(), i.e. IsMonochrome(); ohf is read as the device's one public flag (guess).
		if (A_0.IsMonochrome() && A_0.GetDevice().IsCompact)
		{
			// The mode depends on both context checks; all other cases use the default mode.
			qgi = UIElementKind.팠;
			return;
		}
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
		return areas.Intersects(row, 0, row, 16383);
	}

	/// <summary>
	/// V6 놮.rbz(column) / V0 sg_칷.빏(column): some area of the list meets the column.
	/// </summary>
	private static bool ColumnInAreas(AreaList areas, int column)
	{
		return areas.Intersects(0, column, 1048575, column);
	}

	private SelectionState SheetSelection()
	{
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

	private string GetHeaderText(int A_0)
	{
		// Indexes are zero-based but labels start at 1: column index 0 shows "1".
		A_0++;
		return A_0.ToString();
	}
}
