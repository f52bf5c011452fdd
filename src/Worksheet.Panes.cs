/*
 * Holds the per-window view state of a worksheet: view flags, zoom, first visible row and column,
 * split or freeze geometry, and panes of four kinds, each with its own selection and active cell.
 * ActiveCellState keeps split sizes and the top-left cell of the bottom-right pane in a
 * FormatBorders value, and keeps PaneInfo objects in a cache indexed by PaneKind. Changes are
 * reported to the owning sheet through NotifyChanged. The reader classes copy sheet-view, pane and
 * selection attributes from XML onto a view. DataSeriesFiller narrows a fill range to the cells
 * holding data, one row or column at a time, and calls Fill for each.
 */
using System;
using System.Collections.Generic;

internal partial class Worksheet
{
	internal partial class ActiveCellState
	{
		/// <summary>
		/// Only the PageBreakPreview bit matters here: setting any other WindowView value clears
		/// that bit, so the property then reads back as Normal.
		/// </summary>
		internal SpreadsheetGear.WindowView ViewMode
		{
			get
			{
				if ((ViewFlags & FormatStyle.PageBreakPreview) == 0)
					return SpreadsheetGear.WindowView.Normal;
				return SpreadsheetGear.WindowView.PageBreakPreview;
			}
			set
			{
				if (value == SpreadsheetGear.WindowView.PageBreakPreview)
				{
					ViewFlags |= FormatStyle.PageBreakPreview;
					return;
				}
				ViewFlags &= ~FormatStyle.PageBreakPreview;
			}
		}

		/// <summary>
		/// The column is kept in a 16-bit field through a cast. Column indexes in this code are
		/// capped at 16383, so they fit.
		/// </summary>
		internal int FirstColumn
		{
			get { return reservedValue; }
			set { reservedValue = (short)value; }
		}

		internal int FirstRow
		{
			get { return TopRow; }
			set { TopRow = value; }
		}

		/// <summary>
		/// The setter goes through SetZoom with the current Zoom, so the sheet check and the change
		/// notification apply here too.
		/// </summary>
		internal bool FitZoom
		{
			get { return ZoomToFit; }
			set { SetZoom(Zoom, value); }
		}

		/// <summary>
		/// Checks the sheet, then requires a zoom from 10 to 400 inclusive. It notifies only when
		/// the zoom or the fit flag actually changes. For example, SetZoom(100, false) on a view
		/// already at 100 without fit changes nothing and raises no event.
		/// </summary>
		internal void SetZoom(int zoom, bool zoomToFit)
		{
			EnsureValid();
			if (zoom < 10 || zoom > 400)
				throw new ArgumentOutOfRangeException("Zoom must be between 10 and 400.");
			if (Zoom != zoom || FitZoom != zoomToFit)
			{
				ZoomPercent = (ushort)zoom;
				ZoomToFit = zoomToFit;
				NotifyChanged(WindowChangeKind.Zoom);
			}
		}

		/// <summary>
		/// Values 8 through 67 are stored as given, so 64 is kept. Values such as 7 or 68 switch
		/// the view to the default grid color instead.
		/// </summary>
		internal void SetColorIndex(int colorIndex)
		{
			if (colorIndex >= 8 && colorIndex < 68)
			{
				DefaultColumnWidth = colorIndex;
				return;
			}
			SetDefaultGridColor(true);
		}

		internal void SetOutlineLevel(int level)
		{
			OutlineLevel2 = (ushort)level;
		}

		/// <summary>
		/// Picks a pane kind that exists for the current split. When frozen, it takes the pane
		/// farthest right and down: both splits give BottomRight, a column split alone gives
		/// TopRight, a row split alone gives BottomLeft, and no split gives TopLeft. When not
		/// frozen, the current pane is kept unless the split it sits behind is gone. In that case
		/// it falls back toward TopLeft.
		/// </summary>
		internal void UpdateActivePane()
		{
			PaneKind kind = ActivePane2.PaneType;
			if (IsFrozen())
			{
				if (Split.ColumnSplit != 0)
					kind = Split.RowSplit != 0 ? PaneKind.BottomRight : PaneKind.TopRight;
				else
					kind = Split.RowSplit != 0 ? PaneKind.BottomLeft : PaneKind.TopLeft;
			}
			else
			{
				switch (ActivePane2.PaneType)
				{
					case PaneKind.BottomLeft:
						if (Split.RowSplit == 0)
							kind = PaneKind.TopLeft;
						break;
					case PaneKind.TopRight:
						if (Split.ColumnSplit == 0)
							kind = PaneKind.TopLeft;
						break;
					case PaneKind.BottomRight:
						if (Split.RowSplit == 0)
							kind = Split.ColumnSplit == 0 ? PaneKind.TopLeft : PaneKind.TopRight;
						else if (Split.ColumnSplit == 0)
							kind = PaneKind.BottomLeft;
						break;
				}
			}
			// The selection, active area index and active cell are captured first and then handed
			// to the new active pane, so they carry over when the pane changes.
			CellRange selection = this.GetRangeSelection();
			int activeIndex = this.GetActiveCellAreaIndex();
			CellRange activeCell = this.GetActiveCell();
			SetActivePane(kind);
			ActivePane2.Select(selection, activeIndex, activeCell, true);
		}

		internal void EnsureValid()
		{
			OwnerSheet.cjl();
		}

		/// <summary>
		/// With protected contents and a selection mode other than the default or NoSelection, a
		/// locked active cell is moved to the cell that NextCellInRow returns, if that cell
		/// differs. Selected shapes are filtered: locked ones are dropped when drawing objects are
		/// protected and the selection is locked or has no lock state, and shapes whose chart
		/// protects its selection are dropped. RestoreSelection runs only if something changed.
		/// </summary>
		internal void RestrictSelection()
		{
			CellRange activeCell = null;
			List<ShapeFactory.ShapeImpl> shapes = null;
			if (OwnerSheet.GetProtectContents() && OwnerSheet.getEnableSelection() != default(SpreadsheetGear.EnableSelection) && OwnerSheet.getEnableSelection() != SpreadsheetGear.EnableSelection.NoSelection)
			{
				SpreadsheetGear.IRange cell = OwnerSheet.GetWindowInfo().ActiveCell;
				if (cell.Locked)
				{
					CellAddress area = OwnerSheet.NextCellInRow(cell.Row, cell.Column);
					if (area.GetRow() != cell.Row || area.GetColumn() != cell.Column)
						activeCell = new CellRange(OwnerSheet, area);
				}
			}
			if (SelectedShapes != null)
			{
				ChartImpl owner = SelectedShapes.GetChartClient();
				if (owner == null || !owner.IsSelectionProtected())
				{
					bool protectLocked = OwnerSheet.GetProtectDrawingObjects() && (SelectedShapes.Locked || !SelectedShapes.LockedDefined);
					int count = SelectedShapes.Count;
					shapes = new List<ShapeFactory.ShapeImpl>();
					for (int i = 0; i < count; i++)
					{
						ShapeFactory.ShapeImpl shape = SelectedShapes[i] as ShapeFactory.ShapeImpl;
						if (protectLocked && shape.Locked)
							continue;
						if (!shape.HasChart || !shape.Chart.ProtectSelection)
							shapes.Add(shape);
					}
					// If every shape was kept, the shape selection needs no change, so the list is
					// dropped.
					if (shapes.Count == count)
						shapes = null;
				}
			}
			if (shapes != null || activeCell != null)
				RestoreSelection(shapes, activeCell);
		}

		/// <summary>
		/// DisplayFlags is 479, which covers ShowFormulas, ShowGridLines, ShowHeadings, Frozen,
		/// ShowZeros, RightToLeft, ShowOutlineSymbols and FrozenNoSplit. It leaves out
		/// DefaultGridColor, TabSelected, Paged and PageBreakPreview.
		/// </summary>
		internal void GetSplit(out FormatStyle flags, out FormatBorders split)
		{
			flags = ViewFlags & FormatStyle.DisplayFlags;
			split = Split;
		}

		/// <summary>
		/// Replaces the DisplayFlags bits of ViewFlags while keeping the other bits, and replaces
		/// the split geometry. A single Layout notification covers either change or both.
		/// </summary>
		internal void SetSplit(FormatStyle flags, FormatBorders split)
		{
			bool changed = false;
			FormatStyle newFlags = (ViewFlags & ~FormatStyle.DisplayFlags) | flags;
			if (newFlags != ViewFlags)
			{
				ViewFlags = newFlags;
				changed = true;
			}
			if (!Split.SameAs(ref split))
			{
				Split = split;
				changed = true;
			}
			if (changed)
				NotifyChanged(WindowChangeKind.Layout);
		}

		/// <summary>
		/// Selection parts and shapes are compared by reference and the rest by value. If anything
		/// differs, it copies the flags, split, scroll and zoom, mirrors the pane cache slot by
		/// slot, and activates the same pane kind. One Layout notification is raised at the end.
		/// </summary>
		internal void CopyFrom(ActiveCellState other)
		{
			if (!ReferenceEquals(this.GetRangeSelection(), other.GetRangeSelection()) || this.GetActiveCellAreaIndex() != other.GetActiveCellAreaIndex() || !ReferenceEquals(this.GetActiveCell(), other.GetActiveCell())
				|| !ReferenceEquals(SelectedShapes, other.SelectedShapes) || ActivePane2.PaneType != other.ActivePane2.PaneType
				|| ViewFlags != other.ViewFlags || DefaultColumnWidth != other.DefaultColumnWidth || ColorIndex2 != other.ColorIndex2
				|| !Split.SameAs(ref other.Split) || FirstRow != other.FirstRow || FirstColumn != other.FirstColumn || ZoomPercent != other.ZoomPercent)
			{
				ViewFlags = other.ViewFlags;
				DefaultColumnWidth = other.DefaultColumnWidth;
				ColorIndex2 = other.ColorIndex2;
				Split = other.Split;
				FirstRow = other.FirstRow;
				FirstColumn = other.FirstColumn;
				ZoomPercent = other.ZoomPercent;
				for (int i = 0; i < PaneCache.Length; i++)
				{
					PaneInfo source = other.PaneCache[i];
					if (source == null)
					{
						PaneCache[i] = null;
						continue;
					}
					// Cache slots are indexed by the PaneKind value, so slot i always holds the
					// pane of kind i.
					if (PaneCache[i] == null)
						PaneCache[i] = new PaneInfo(this, (PaneKind)i);
					PaneCache[i].CopyFrom(source);
				}
				SetActivePane(other.ActivePane2.PaneType);
				// The shape selection is carried over only when both views belong to the same
				// sheet.
				SelectedShapes = ReferenceEquals(OwnerSheet, other.OwnerSheet) ? other.SelectedShapes : null;
				NotifyChanged(WindowChangeKind.Layout);
			}
		}

		/// <summary>
		/// The metrics that split and header sizes use come from the owning sheet, based on the
		/// formula-display setting and the current Zoom.
		/// </summary>
		internal RenderDevice GetMetrics()
		{
			return OwnerSheet.ComputeZoomState(this.GetDisplayFormulas(), Zoom);
		}

		internal void NotifyChanged(WindowChangeKind change)
		{
			OwnerSheet.OnActiveCellChanged(this, change);
		}

		/// <summary>
		/// If any removed shape is part of the selection, the whole shape selection is cleared and
		/// the scan stops. The notify argument decides whether a Selection change is raised.
		/// </summary>
		internal void OnShapesRemoved(IShapeList shapes, bool notify)
		{
			if (SelectedShapes == null)
				return;
			for (int i = 0; i < shapes.Count; i++)
			{
				if (SelectedShapes.Contains(shapes[i]))
				{
					SelectedShapes = null;
					if (notify)
						NotifyChanged(WindowChangeKind.Selection);
					return;
				}
			}
		}

		/// <summary>
		/// With a row split, the bottom-left pane selects the cell at the split's top row and the
		/// view's first column. With a column split as well, the bottom-right pane selects the
		/// split's top-left cell. Without a row split it does nothing.
		/// </summary>
		internal void ResetBottomPanes()
		{
			if (Split.RowSplit == 0)
				return;
			CellRange cell = new CellRange(OwnerSheet, Split.GetTopRow(), FirstColumn);
			GetPane(PaneKind.BottomLeft).Select(cell, 0, cell, true);
			if (Split.ColumnSplit != 0)
			{
				cell = new CellRange(OwnerSheet, Split.GetTopRow(), Split.GetLeftColumn());
				GetPane(PaneKind.BottomRight).Select(cell, 0, cell, true);
			}
		}

		/// <summary>
		/// The mirror of ResetBottomPanes: the top-right pane selects the first row at the split's
		/// left column. With a row split as well, the bottom-right pane selects the split's
		/// top-left cell.
		/// </summary>
		internal void ResetRightPanes()
		{
			if (Split.ColumnSplit == 0)
				return;
			CellRange cell = new CellRange(OwnerSheet, FirstRow, Split.GetLeftColumn());
			GetPane(PaneKind.TopRight).Select(cell, 0, cell, true);
			if (Split.RowSplit != 0)
			{
				cell = new CellRange(OwnerSheet, Split.GetTopRow(), Split.GetLeftColumn());
				GetPane(PaneKind.BottomRight).Select(cell, 0, cell, true);
			}
		}

		/// <summary>
		/// Counts the columns that fit left of the split, starting at FirstColumn. Example: a
		/// 150-pixel split and 64-pixel columns. The sums are 64, then 128, then 192, which
		/// overflows by 42. The scroll columns become F+3 and F+2. Since 42 is at least 32, the
		/// last column is not counted, and the result is 2. If the split is never reached before
		/// column 16383, the scroll outputs stay at FirstColumn.
		/// </summary>
		internal int GetSplitColumns(out int firstScrollColumn, out int lastScrollColumn)
		{
			firstScrollColumn = lastScrollColumn = FirstColumn;
			int column = FirstColumn;
			int totalWidth = 0;
			RenderDevice metrics = GetMetrics();
			// The split width excludes the row header width, and the 20-twip floor keeps it
			// positive when the split is narrower than the header.
			int splitWidth = metrics.TwipsToPixelsX(Math.Max(Split.ColumnSplit - RowHeaderWidth, 20));
			while (column < 16383)
			{
				int columnWidth = OwnerSheet.GetColumnWidthPixels(metrics, column);
				totalWidth += columnWidth;
				int overflow = totalWidth - splitWidth;
				if (overflow < 0)
				{
					column++;
					continue;
				}
				firstScrollColumn = lastScrollColumn = column + 1;
				// On an exact fit, the filled column is counted and both scroll columns are the
				// next column. On a partial overlap, the last scroll column is the overlapped one.
				if (overflow != 0)
				{
					lastScrollColumn--;
					if (overflow >= columnWidth / 2)
						column--;
				}
				break;
			}
			return column - FirstColumn + 1;
		}

		/// <summary>
		/// Same algorithm as GetSplitColumns, applied to row heights below the column header, with
		/// row 1048575 as the bound.
		/// </summary>
		internal int GetSplitRows(out int firstScrollRow, out int lastScrollRow)
		{
			firstScrollRow = lastScrollRow = FirstRow;
			int row = FirstRow;
			int totalHeight = 0;
			RenderDevice metrics = GetMetrics();
			int splitHeight = metrics.TwipsToPixelsY(Math.Max(Split.RowSplit - ColumnHeaderHeight, 20));
			while (row < 1048575)
			{
				int rowHeight = OwnerSheet.GetRowHeightPixels(metrics, row);
				totalHeight += rowHeight;
				int overflow = totalHeight - splitHeight;
				if (overflow < 0)
				{
					row++;
					continue;
				}
				firstScrollRow = lastScrollRow = row + 1;
				if (overflow != 0)
				{
					lastScrollRow--;
					if (overflow >= rowHeight / 2)
						row--;
				}
				break;
			}
			return row - FirstRow + 1;
		}

		/// <summary>
		/// True for the four named kinds, 0 through 3. Any other integer cast to PaneKind is
		/// rejected.
		/// </summary>
		internal static bool IsValidPane(PaneKind kind)
		{
			return kind >= PaneKind.BottomRight && kind <= PaneKind.TopLeft;
		}

		internal void SetActivePane(PaneKind kind)
		{
			ActivePane2 = GetPane(kind);
			OwnerSheet.SetAllLayoutPending();
		}

		internal PaneKind GetPaneKind(int index)
		{
			return GetPaneKind(index, Split.ColumnSplit, Split.RowSplit);
		}

		internal PaneInfo GetPane(int index)
		{
			return GetPane(GetPaneKind(index));
		}

		/// <summary>
		/// Index 0 is always TopLeft. With only a horizontal split, the second pane is the one
		/// below, so index 1 maps to BottomLeft unless there is a column split. GetPaneIndex
		/// inverts this mapping.
		/// </summary>
		internal static PaneKind GetPaneKind(int index, int xSplit, int ySplit)
		{
			switch (index)
			{
				case 0:
					return PaneKind.TopLeft;
				case 1:
					if (xSplit == 0)
						return PaneKind.BottomLeft;
					return PaneKind.TopRight;
				case 2:
					return PaneKind.BottomLeft;
				default:
					return PaneKind.BottomRight;
			}
		}

		internal int GetPaneIndex(PaneKind kind)
		{
			return GetPaneIndex(kind, Split.ColumnSplit, Split.RowSplit);
		}

		/// <summary>
		/// BottomLeft is index 2 when there is a column split and index 1 otherwise. For example, a
		/// row split alone gives TopLeft 0 and BottomLeft 1.
		/// </summary>
		internal static int GetPaneIndex(PaneKind kind, int xSplit, int ySplit)
		{
			switch (kind)
			{
				case PaneKind.TopLeft:
					return 0;
				case PaneKind.TopRight:
					return 1;
				case PaneKind.BottomLeft:
					if (xSplit != 0)
						return 2;
					return 1;
				default:
					return 3;
			}
		}

		internal int HeaderRow
		{
			get { return TopRowTarget; }
			set { TopRowTarget = value; }
		}

		/// <summary>
		/// Zero when headings are hidden. Otherwise TopRowTarget is first raised to at least
		/// TopRow, and the header width is measured for that row and returned in twips.
		/// </summary>
		private int RowHeaderWidth
		{
			get
			{
				if (!GetDisplayHeadings())
					return 0;
				if (TopRowTarget < TopRow)
					TopRowTarget = TopRow;
				RenderDevice metrics = GetMetrics();
				return metrics.PixelsToTwipsX(metrics.GetRowHeaderWidth(TopRowTarget));
			}
		}

		/// <summary>
		/// The default row height in twips, or zero when headings are hidden.
		/// </summary>
		private int ColumnHeaderHeight
		{
			get
			{
				RenderDevice metrics = GetMetrics();
				if (!GetDisplayHeadings())
					return 0;
				return metrics.PixelsToTwipsY(metrics.GetDefaultRowHeight());
			}
		}

		/// <summary>
		/// Turns a column count into a split width in twips: the widths of FirstColumn through
		/// lastColumn - 1, plus the row header. Zero columns give a split of 0. A different width,
		/// a left column that must advance, or a frozen state clears the freeze and
		/// split-from-freeze flags. Returns whether the split was updated.
		/// </summary>
		private bool SetSplitColumns(int columns)
		{
			// The end column is capped at 16383, and Split.쀉() is only ever moved forward by
			// this method, never back.
			int lastColumn = FirstColumn + columns;
			if (lastColumn > 16383)
				lastColumn = 16383;
			if (columns != 0)
			{
				RenderDevice metrics = GetMetrics();
				columns = metrics.PixelsToTwipsX(OwnerSheet.GetColumnsWidthPixels(metrics, FirstColumn, lastColumn - 1));
				AssertValidSplitSize(columns);
				columns += RowHeaderWidth;
			}
			if (Split.ColumnSplit != columns || lastColumn > Split.GetLeftColumn() || IsFrozen())
			{
				SetFrozen(false);
				SetSplitFromFreeze(false);
				Split.ColumnSplit = columns;
				if (lastColumn > Split.GetLeftColumn())
					Split.SetLeftColumn(lastColumn);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The row version of SetSplitColumns. It sums the heights of the rows from FirstRow, adds
		/// the column header height, and advances the split's top row.
		/// </summary>
		private bool SetSplitRows(int rows)
		{
			int lastRow = FirstRow + rows;
			if (lastRow > 1048575)
				lastRow = 1048575;
			if (rows != 0)
			{
				RenderDevice metrics = GetMetrics();
				rows = metrics.PixelsToTwipsY(OwnerSheet.GetRowsHeightPixels(metrics, FirstRow, FirstRow + rows - 1));
				AssertValidSplitSize(rows);
				rows += ColumnHeaderHeight;
			}
			if (Split.RowSplit != rows || lastRow > Split.GetTopRow() || IsFrozen())
			{
				SetFrozen(false);
				SetSplitFromFreeze(false);
				Split.RowSplit = rows;
				if (lastRow > Split.GetTopRow())
					Split.SetTopRow(lastRow);
				return true;
			}
			return false;
		}

		private static readonly SpreadsheetGear.Color DefaultGridColor = SpreadsheetGear.Color.FromArgb(192, 192, 192);

		/// <summary>
		/// Split geometry. ColumnSplit and RowSplit hold the split sizes in twips, as set by
		/// SetSplitColumns and SetSplitRows, and the offsets hold the first cell of the
		/// bottom-right pane. Split is used as a field, so calls such as view.Split.SetTopRow
		/// change the view's own copy.
		/// </summary>
		internal struct FormatBorders
		{
			private int rowOffset;
			private short columnOffset;
			internal int ColumnSplit;
			internal int RowSplit;

			/// <summary>
			/// Equal only when both offsets and both split sizes match. Taking the argument by ref
			/// avoids copying the struct.
			/// </summary>
			internal bool SameAs(ref FormatBorders other)
			{
				return GetLeftColumn() == other.GetLeftColumn() && GetTopRow() == other.GetTopRow() && ColumnSplit == other.ColumnSplit && RowSplit == other.RowSplit;
			}

			/// <summary>Left column of the bottom-right pane.</summary>
			internal int GetLeftColumn() { return columnOffset; }
			internal void SetLeftColumn(int value) { columnOffset = (short)value; }

			/// <summary>Top row of the bottom-right pane.</summary>
			internal int GetTopRow() { return rowOffset; }
			internal void SetTopRow(int value) { rowOffset = value; }
		}

		/// <summary>
		/// One pane's selection, active area index and active cell. Its scroll position lives in
		/// the owning view: left panes use view.FirstColumn and right panes use Split's left
		/// column, while top panes use view.FirstRow and bottom panes use Split's top row. Panes on
		/// the same side therefore scroll together.
		/// </summary>
		internal class PaneInfo : SpreadsheetGear.IPane
		{
			private CellRange selection;
			private ushort activeIndex;
			private PaneKind paneType;
			private CellRange visibleRange;
			private ActiveCellState view;
			private int mergeVersion;

			int SpreadsheetGear.IPane.Index
			{
				get
				{
					EnsureValid();
					return PaneIndex;
				}
			}

			/// <summary>
			/// Panes that are not on the left cannot scroll before the view's first unfrozen
			/// column, so smaller values are clamped.
			/// </summary>
			int SpreadsheetGear.IPane.ScrollColumn
			{
				get
				{
					EnsureValid();
					return FirstColumn;
				}
				set
				{
					EnsureValid();
					if (!IsLeft)
					{
						int minimum = view.GetFirstUnfrozenColumn();
						if (value < minimum)
							value = minimum;
					}
					FirstColumn = value;
				}
			}

			/// <summary>
			/// Panes that are not on top cannot scroll above the view's first unfrozen row, so
			/// smaller values are clamped.
			/// </summary>
			int SpreadsheetGear.IPane.ScrollRow
			{
				get
				{
					EnsureValid();
					return FirstRow;
				}
				set
				{
					EnsureValid();
					if (!IsTop)
					{
						int minimum = view.GetFirstUnfrozenRow();
						if (value < minimum)
							value = minimum;
					}
					FirstRow = value;
				}
			}

			void SpreadsheetGear.IPane.Activate()
			{
				EnsureValid();
				Activate();
			}

			internal int PaneIndex
			{
				get { return view.GetPaneIndex(paneType); }
			}

			/// <summary>
			/// Reads the shared value that belongs to this pane's side of the vertical split.
			/// </summary>
			internal int FirstColumn
			{
				get
				{
					if (!IsLeft)
						return view.Split.GetLeftColumn();
					return view.FirstColumn;
				}
				set
				{
					// Setting the current value returns early, so no Scroll notification is
					// raised.
					if (value == FirstColumn)
						return;
					関.윛(value);
					// Left panes scroll the view's own first column, and right panes scroll
					// Split.쀉(). The left column is written only when that condition is false
					// or there is no vertical split.
					if (IsLeft)
					{
						if (!view.IsFrozen() || view.Split.ColumnSplit == 0)
							view.FirstColumn = value;
					}
					else
					{
						view.Split.SetLeftColumn(value);
					}
					view.NotifyChanged(WindowChangeKind.Scroll);
				}
			}

			internal int FirstRow
			{
				get
				{
					if (!IsTop)
						return view.Split.GetTopRow();
					return view.FirstRow;
				}
				set
				{
					if (value == FirstRow)
						return;
					関.쓼(value);
					if (IsTop)
					{
						// Same rule as for columns: a frozen view with a row split keeps its first
						// row, but the Scroll notification is still raised.
						if (!view.IsFrozen() || view.Split.RowSplit == 0)
							view.FirstRow = value;
					}
					else
					{
						view.Split.SetTopRow(value);
					}
					view.NotifyChanged(WindowChangeKind.Scroll);
				}
			}

			/// <summary>
			/// Has no effect when this pane is already active or the view is frozen. Otherwise it
			/// marks every layout pending and raises ActivePane.
			/// </summary>
			internal void Activate()
			{
				if (!ReferenceEquals(view.ActivePane2, this) && !view.IsFrozen())
				{
					view.ActivePane2 = this;
					view.OwnerSheet.SetAllLayoutPending();
					view.NotifyChanged(WindowChangeKind.ActivePane);
				}
			}

			/// <summary>
			/// The selection and the active cell both start as the same single cell at row 0,
			/// column 0.
			/// </summary>
			internal PaneInfo(ActiveCellState view, PaneKind paneType)
			{
				this.view = view;
				this.paneType = paneType;
				SelectionRange = visibleRange = new CellRange(view.OwnerSheet, 0, 0);
			}

			internal bool IsLeft
			{
				get { return paneType == PaneKind.TopLeft || paneType == PaneKind.BottomLeft; }
			}

			internal bool IsTop
			{
				get { return paneType == PaneKind.TopLeft || paneType == PaneKind.TopRight; }
			}

			/// <summary>
			/// Falls back to the active cell when no selection range is set.
			/// </summary>
			internal CellRange Selection
			{
				get
				{
					CellRange range = SelectionRange;
					if (range != null)
						return range;
					return ActiveCell;
				}
			}

			internal int ActiveIndex
			{
				get { return activeIndex; }
			}

			internal PaneKind PaneType
			{
				get { return paneType; }
			}

			/// <summary>
			/// A missing active cell is recreated at row 0, column 0. When the cell store version
			/// differs from the one last seen, a cell that is not an entire row or column is
			/// widened to its merge area, so a merge made after selection is picked up on the next
			/// read.
			/// </summary>
			internal CellRange ActiveCell
			{
				get
				{
					if (visibleRange == null)
					{
						CellRange cell = new CellRange(view.OwnerSheet, 0, 0);
						SelectionRange = cell;
						visibleRange = cell;
					}
					if (mergeVersion != view.OwnerSheet.cellStore.GetVersion())
					{
						if (!(visibleRange.IsEntireColumns | visibleRange.IsEntireRows))
							visibleRange = 関.뽔(visibleRange.EntireMergeArea);
						mergeVersion = view.OwnerSheet.cellStore.GetVersion();
					}
					return visibleRange;
				}
			}

			internal void EnsureValid()
			{
				view.EnsureValid();
			}

			/// <summary>
			/// Within the same sheet the ranges are shared. Across sheets they are copied onto this
			/// pane's sheet. The pane kind is left unchanged.
			/// </summary>
			internal void CopyFrom(PaneInfo other)
			{
				if (ReferenceEquals(view.OwnerSheet, other.view.OwnerSheet))
				{
					SelectionRange = other.SelectionRange;
					visibleRange = other.visibleRange;
				}
				else
				{
					SelectionRange = other.SelectionRange.CopyTo(view.OwnerSheet);
					visibleRange = other.visibleRange.CopyTo(view.OwnerSheet);
				}
				activeIndex = other.activeIndex;
			}

			/// <summary>
			/// With expandMerged, an active cell that is not an entire row or column grows to its
			/// merge area. Selecting cells always clears the view's shape selection.
			/// </summary>
			internal void Select(CellRange range, int index, CellRange cell, bool expandMerged)
			{
				SelectionRange = range;
				activeIndex = (ushort)index;
				if (expandMerged && !cell.IsEntireColumns && !cell.IsEntireRows)
					cell = 関.뽔(cell.EntireMergeArea);
				visibleRange = cell;
				view.SelectedShapes = null;
			}

			/// <summary>
			/// The one range serves as both the selection and the active cell. There is no merge
			/// expansion, and the shape selection is left as it is.
			/// </summary>
			internal void SelectSingle(CellRange range)
			{
				SelectionRange = range;
				activeIndex = 0;
				visibleRange = range;
			}

			/// <summary>
			/// Every assignment, including the one in the constructor, marks the sheet's primary
			/// layout as pending.
			/// </summary>
			private CellRange SelectionRange
			{
				get { return selection; }
				set
				{
					selection = value;
					view.OwnerSheet.SetPrimaryLayoutPending();
				}
			}
		}

		/// <summary>
		/// Applies one sheet-view attribute per call, chosen by its local name. Known attributes
		/// without a matching setting are consumed with NoOp, and unknown ones go to
		/// CheckAttribute.
		/// </summary>
		private sealed class SheetViewReader
		{
			public StyleElementReader reader;
			public ActiveCellState view;

			public SheetViewReader()
			{
			}

			internal void ReadAttribute()
			{
				int row, column;
				switch (reader.CurrentLocalName())
				{
					case "windowProtection":
						reader.NoOp();
						return;
					case "showFormulas":
						view.SetDisplayFormulas(((XmlPartReader)reader).ReadBoolean());
						return;
					case "showGridLines":
						view.SetDisplayGridlines(((XmlPartReader)reader).ReadBoolean());
						return;
					case "showRowColHeaders":
						view.SetDisplayHeadings(((XmlPartReader)reader).ReadBoolean());
						return;
					case "showZeros":
						view.SetDisplayZeros(((XmlPartReader)reader).ReadBoolean());
						return;
					case "rightToLeft":
						view.SetDisplayRightToLeft(((XmlPartReader)reader).ReadBoolean());
						return;
					case "tabSelected":
						reader.NoOp();
						return;
					case "showRuler":
						reader.NoOp();
						return;
					case "showOutlineSymbols":
						view.SetDisplayOutline(((XmlPartReader)reader).ReadBoolean());
						return;
					case "defaultGridColor":
						view.SetDefaultGridColor(((XmlPartReader)reader).ReadBoolean());
						return;
					case "showWhiteSpace":
						reader.NoOp();
						return;
					// Only pageBreakPreview sets a bit. Any other value leaves the flags as they
					// were.
					case "view":
						if (((XmlPartReader)reader).GetValue() == "pageBreakPreview")
							view.ViewFlags |= FormatStyle.PageBreakPreview;
						return;
					case "topLeftCell":
						row = 0;
						column = 0;
						reader.ReadCellReference(ref row, ref column);
						view.FirstRow = row;
						view.FirstColumn = column;
						return;
					case "colorId":
						view.SetColorIndex(((XmlPartReader)reader).ReadInt());
						return;
					case "zoomScale":
						// The zoom is stored directly, bypassing the 10-to-400 check and the
						// notification in SetZoom.
						view.ZoomPercent = ((XmlPartReader)reader).ReadUShort();
						return;
					case "zoomScaleNormal":
						reader.NoOp();
						return;
					case "zoomScaleSheetLayoutView":
						reader.NoOp();
						return;
					case "zoomScalePageLayoutView":
						reader.NoOp();
						return;
					case "zoomToFit":
						view.ZoomToFit = ((XmlPartReader)reader).ReadBoolean();
						return;
					case "workbookViewId":
						reader.NoOp();
						return;
					default:
						((XmlPartReader)reader).CheckAttribute();
						return;
				}
			}

			/// <summary>
			/// Pane and selection elements are handed to the view. Pivot selections and extension
			/// lists are skipped whole.
			/// </summary>
			internal void ReadElement()
			{
				switch (reader.LocalName())
				{
					case "pane":
						view.ReadPane(reader);
						return;
					case "selection":
						view.ReadSelection(reader, view.OwnerSheet);
						return;
					case "pivotSelection":
						reader.SkipElement();
						return;
					case "extLst":
						reader.SkipElement();
						return;
					default:
						((XmlPartReader)reader).SkipIgnorable();
						return;
				}
			}
		}

		/// <summary>
		/// Applies pane attributes straight onto the view's Split. The active pane is only stored
		/// on the reader.
		/// </summary>
		private sealed class PaneReader
		{
			public StyleElementReader reader;
			public ActiveCellState view;
			public PaneKind activePane;

			public PaneReader()
			{
			}

			internal void ReadAttribute()
			{
				int row, column;
				switch (reader.CurrentLocalName())
				{
					case "xSplit":
						// The split sizes are read as doubles and truncated to int.
						view.Split.ColumnSplit = (int)((XmlPartReader)reader).ReadDouble();
						return;
					case "ySplit":
						view.Split.RowSplit = (int)((XmlPartReader)reader).ReadDouble();
						return;
					case "topLeftCell":
						row = 0;
						column = 0;
						reader.ReadCellReference(ref row, ref column);
						view.Split.SetTopRow(row);
						view.Split.SetLeftColumn(column);
						return;
					case "activePane":
						activePane = ActiveCellState.ParsePaneKind(((XmlPartReader)reader).GetValue(), reader);
						return;
					case "state":
						string state = reader.GetReader().Value;
						// frozen sets both Frozen and FrozenNoSplit, and frozenSplit sets only
						// Frozen. Any other state adds no bits.
						if (state == "frozen")
							view.ViewFlags |= FormatStyle.Frozen | FormatStyle.FrozenNoSplit;
						else if (state == "frozenSplit")
							view.ViewFlags |= FormatStyle.Frozen;
						return;
					default:
						((XmlPartReader)reader).CheckAttribute();
						return;
				}
			}
		}

		/// <summary>
		/// Collects one selection element's attributes into fields. Nothing is applied to a pane
		/// here.
		/// </summary>
		private sealed class SelectionReader
		{
			public StyleElementReader reader;
			public PaneKind pane;
			public CellRange activeCell;
			public Worksheet worksheet;
			public int activeCellIndex;
			public CellRange selection;

			public SelectionReader()
			{
			}

			internal void ReadAttribute()
			{
				switch (reader.CurrentLocalName())
				{
					case "pane":
						pane = ActiveCellState.ParsePaneKind(((XmlPartReader)reader).GetValue(), reader);
						return;
					case "activeCell":
						activeCell = 関.뽔(worksheet.Cells[((XmlPartReader)reader).GetValue()]);
						return;
					case "activeCellIndex":
					// Both attribute names fill the same field.
					case "activeCellId":
						activeCellIndex = ((XmlPartReader)reader).ReadInt();
						return;
					case "sqref":
						selection = CellRange.Parse(worksheet, reader.GetDefaultMode(), ((XmlPartReader)reader).GetValue());
						return;
					default:
						((XmlPartReader)reader).CheckAttribute();
						return;
				}
			}
		}

		/// <summary>
		/// Default is 182, which means ShowGridLines, ShowHeadings, ShowZeros, DefaultGridColor and
		/// ShowOutlineSymbols.
		/// </summary>
		[Flags]
		internal enum FormatStyle : ushort
		{
			ShowFormulas = 1,
			ShowGridLines = 2,
			ShowHeadings = 4,
			Frozen = 8,
			ShowZeros = 16,
			DefaultGridColor = 32,
			RightToLeft = 64,
			ShowOutlineSymbols = 128,
			FrozenNoSplit = 256,
			TabSelected = 512,
			Paged = 1024,
			PageBreakPreview = 2048,
			DisplayFlags = 479,
			Default = 182,
		}

		/// <summary>
		/// The numeric values double as PaneCache slot indexes and set the range that IsValidPane
		/// accepts.
		/// </summary>
		internal enum PaneKind
		{
			BottomRight = 0,
			TopRight = 1,
			BottomLeft = 2,
			TopLeft = 3,
		}
	}

	private partial struct DataSeriesFiller
	{
		private Worksheet worksheet;
		private GridRect sourceRange;
		private GridRect targetRange;
		private FillDirection direction;
		private SpreadsheetGear.DataSeriesType type;
		private SpreadsheetGear.DataSeriesDate dateUnit;
		private double step;
		private double stopValue;
		private bool trend;
		private List<SeriesSegment> series;

		private static bool IsForward(FillDirection fillDirection)
		{
			return fillDirection <= FillDirection.Right;
		}

		/// <summary>
		/// Stores the fill settings, with no stop value (NaN) and trend forced off for the default
		/// series type, then fills the whole target once.
		/// </summary>
		internal void Init(Worksheet sheet, GridRect source, GridRect target, FillDirection fillDirection, SpreadsheetGear.DataSeriesType seriesType, SpreadsheetGear.DataSeriesDate dateType, bool useTrend)
		{
			worksheet = sheet;
			sourceRange = source;
			targetRange = target;
			direction = fillDirection;
			type = seriesType;
			dateUnit = dateType;
			// The default step is 1 going right or down and -1 going left or up, because IsForward
			// treats every direction up to Right as forward.
			step = IsForward(fillDirection) ? 1d : -1d;
			stopValue = double.NaN;
			trend = seriesType == default(SpreadsheetGear.DataSeriesType) ? false : useTrend;
			this.Fill();
		}

		/// <summary>
		/// Source and target start as the same range and are narrowed per line before each Fill.
		/// Types other than AutoFill allow trend only for linear and growth. Without trend, the
		/// given step and stop replace the defaults. Data is searched for when the type is AutoFill
		/// or useTrend is set.
		/// </summary>
		internal void InitSeries(Worksheet sheet, GridRect range, FillDirection fillDirection, SpreadsheetGear.DataSeriesType seriesType, SpreadsheetGear.DataSeriesDate dateType, double stepValue, double stop, bool useTrend)
		{
			worksheet = sheet;
			sourceRange = range;
			targetRange = range;
			direction = fillDirection;
			type = seriesType;
			dateUnit = dateType;
			trend = false;
			step = IsForward(fillDirection) ? 1d : -1d;
			stopValue = double.NaN;
			if (seriesType != SpreadsheetGear.DataSeriesType.AutoFill)
			{
				if (seriesType == SpreadsheetGear.DataSeriesType.DataSeriesLinear || seriesType == SpreadsheetGear.DataSeriesType.Growth)
					trend = useTrend;
				if (!trend)
				{
					step = stepValue;
					stopValue = stop;
				}
			}
			bool findData = seriesType == SpreadsheetGear.DataSeriesType.AutoFill || useTrend;
			switch (fillDirection)
			{
				case FillDirection.Down:
					// Each column of the range is filled separately. Here row holds a column index
					// and column holds a row index.
					for (int row = range.MinColumn; row <= range.MaxColumn; row++)
					{
						CellColumn rowData = ((CellTable)sheet).GetColumn(row);
						int column = range.MinRow;
						if (findData)
						{
							// This is the last row with data, capped at the end of the range. A
							// column is skipped when it has no data in the range, or when it is
							// already full and no trend is asked for.
							column = Math.Min(range.MaxRow, rowData.GetRowLimit() - 1);
							if (column < range.MinRow)
								continue;
							if (column >= range.MaxRow && !useTrend)
								continue;
						}
						else if (range.MinRow >= rowData.GetRowLimit() || !rowData.IsOccupied(range.MinRow))
						{
							continue;
						}
						// The source ends at the data and the target starts right after it, both
						// limited to the current column.
						sourceRange.MaxRow = column;
						// Example: rows 0 to 9 with data through row 3 give source rows 0 to 3 and
						// target rows 4 to 9.
						targetRange.MinRow = column + 1;
						sourceRange.MinColumn = row;
						sourceRange.MaxColumn = row;
						targetRange.MinColumn = row;
						targetRange.MaxColumn = row;
						this.Fill();
					}
					return;
				case FillDirection.Right:
					// Each row of the range is filled separately. Here column holds a row index
					// and row holds a column index.
					for (int column = range.MinRow; column <= range.MaxRow; column++)
					{
						int row;
						if (findData)
						{
							row = Math.Min(range.MaxColumn, sheet.ckf.Length - 1);
							// The scan stops at the first column of the range even if that cell is
							// empty, so a row without data is filled from its first cell.
							while (row > range.MinColumn && !((CellTable)sheet).IsOccupied(column, row))
								row--;
							if (row < range.MinColumn || (row >= range.MaxColumn && !useTrend))
								continue;
						}
						else
						{
							row = range.MinColumn;
						}
						sourceRange.MaxColumn = row;
						targetRange.MinColumn = row + 1;
						sourceRange.MinRow = column;
						sourceRange.MaxRow = column;
						targetRange.MinRow = column;
						targetRange.MaxRow = column;
						this.Fill();
					}
					return;
				case FillDirection.Up:
					// The target keeps the range's first row and ends just above the first row
					// that holds data.
					for (int row = range.MinColumn; row <= range.MaxColumn; row++)
					{
						CellColumn rowData = ((CellTable)sheet).GetColumn(row);
						int column = range.MaxRow;
						if (findData)
						{
							int firstColumn = range.MinRow;
							if (firstColumn >= rowData.GetRowLimit())
								continue;
							column = firstColumn;
							// For an upward fill, the first row holding data in the range
							// becomes the source start, and the target ends just above it.
							while (column < range.MaxRow && !rowData.IsOccupied(column))
								column++;
							if (column <= range.MinRow && !useTrend)
								continue;
						}
						else if (range.MinRow >= rowData.GetRowLimit() || !rowData.IsOccupied(range.MaxRow))
						{
							continue;
						}
						sourceRange.MinRow = column;
						targetRange.MaxRow = column - 1;
						sourceRange.MinColumn = row;
						sourceRange.MaxColumn = row;
						targetRange.MinColumn = row;
						targetRange.MaxColumn = row;
						this.Fill();
					}
					return;
				case FillDirection.Left:
					// Like the upward fill, but across columns: the target keeps the first column
					// and ends just before the first column that holds data.
					for (int column = range.MinRow; column <= range.MaxRow; column++)
					{
						int row = range.MaxColumn;
						if (findData)
						{
							row = range.MinColumn;
							if (row >= sheet.ckf.Length)
								continue;
							// For a leftward fill, the first column holding data becomes the
							// source start, and the target ends just before it.
							while (row < range.MaxColumn && !((CellTable)sheet).IsOccupied(column, row))
								row++;
							if (row >= range.MaxColumn)
								return;
						}
						else
						{
							row = range.MaxColumn;
						}
						sourceRange.MinColumn = row;
						targetRange.MaxColumn = row - 1;
						sourceRange.MinRow = column;
						sourceRange.MaxRow = column;
						targetRange.MinRow = column;
						targetRange.MaxRow = column;
						this.Fill();
					}
					return;
				// Any other direction fills nothing.
				default:
					return;
			}
		}
	}
}
