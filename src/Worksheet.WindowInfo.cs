/*
 * Keeps one window's view state for a worksheet and exposes it through IWorksheetWindowInfo and
 * IPanes: display flags packed into ViewFlags, gridline color, zoom, scroll position, split or
 * frozen panes, and the cell and shape selections. Public setters call EnsureValid, compare the
 * new value with the current one, and call NotifyChanged with a WindowChangeKind only when
 * something changes. Panes are created on demand in a four-slot cache indexed by PaneKind, and
 * ActivePane2 supplies the active cell and range selection. Split holds the split sizes: column
 * and row counts while frozen, and otherwise a size in twips that includes the header offset. The
 * class also reads and writes the sheetView, pane and selection XML elements, and moves pane
 * scroll positions and frozen counts when rows or columns are inserted or deleted.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

partial class Worksheet {
	[System.Reflection.DefaultMember("Item")]
	internal partial class ActiveCellState: IWorksheetWindowInfo, IPanes {
		#region fields

		/// <summary>
		/// Pane whose selection and active cell back ActiveCell, ActiveCellAreaIndex and
		/// RangeSelection; the constructor starts it at the top-left pane.
		/// </summary>
		internal PaneInfo ActivePane2;
		/// <summary>
		/// Bit set of FormatStyle flags, each read and written through the Get/Set or Is/Set pairs
		/// below; it holds display options, the default-grid-color flag, Frozen, FrozenNoSplit and
		/// page break preview.
		/// </summary>
		internal FormatStyle ViewFlags;
		/// <summary>
		/// Holds the gridline palette index used by GridlineColor and GridlineColorIndex and
		/// written as colorId; it only matters while the default-grid-color flag is clear.
		/// </summary>
		internal int DefaultColumnWidth;
		internal ushort ColorIndex2;
		/// <summary>
		/// ColumnSplit and RowSplit give the split sizes, and its top row and left column give
		/// where the scrolled panes start.
		/// </summary>
		internal FormatBorders Split;
		int TopRow;
		int TopRowTarget;
		short reservedValue;
		/// <summary>
		/// Split positions in points, each kept in an unscaled and a scaled copy chosen by the bool
		/// passed to the Get/Set helpers near the end of the class.
		/// </summary>
		double splitColumnPoints;
		double scaledSplitColumnPoints;
		double splitRowPoints;
		double scaledSplitRowPoints;
		/// <summary>
		/// Current shape selection, or null when no shapes are selected; a non-null value makes the
		/// RangeSelection setter always reselect.
		/// </summary>
		internal ShapeRange SelectedShapes;
		/// <summary>
		/// Zoom as a percentage; 0 is read as 100 by Zoom, and neither 0 nor 100 is written to the
		/// file.
		/// </summary>
		internal ushort ZoomPercent;
		/// <summary>
		/// The constructor sets this to true, ReadSheetView clears it before reading attributes,
		/// and it is only written for chart sheets.
		/// </summary>
		internal bool ZoomToFit;
		/// <summary>
		/// Exposed as Index, written as workbookViewId, and used to pick this window's entry in
		/// ckd.WindowInfos.
		/// </summary>
		internal ushort OutlineLevel2;
		internal int FrozenColumnCache;
		internal int FrozenRowCache;
		/// <summary>
		/// Four slots indexed by (int)PaneKind, each filled by GetPane the first time that kind is
		/// asked for.
		/// </summary>
		PaneInfo[] PaneCache;
		Worksheet OwnerSheet;

		#endregion

		/// <summary>
		/// Maps a position 0..Count-1 to its PaneKind and returns the cached pane; unlike the
		/// IPanes indexer it does no range check.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal PaneInfo GetPaneAt(int index) {
			return GetPane(GetPaneKind(index));
		}

		#region IPanes

		/// <summary>
		/// Valid positions are 0..Count-1, so 1, 2 or 4 panes depending on which splits exist;
		/// anything else throws IndexOutOfRangeException.
		/// </summary>
		IPane IPanes.this[int index] {
			get {
				EnsureValid();
				if(index >= 0 && index < Count)
					return GetPane(GetPaneKind(index));

				throw new System.IndexOutOfRangeException();
			}
		}

		#endregion
		#region IWorksheetWindowInfo

		#region properties

		public IRange ActiveCell { get {return GetActiveCell(); }}
		public int ActiveCellAreaIndex { get {return GetActiveCellAreaIndex(); }}
		public IPane ActivePane { get {return ActivePane2; }}
		/// <summary>
		/// One factor of 2 per existing split: a column split alone gives 2 × 1 = 2 panes, both
		/// splits give 2 × 2 = 4, and no split gives 1.
		/// </summary>
		public int Count { get {return (Split.ColumnSplit != 0 ? 2 : 1) * (Split.RowSplit != 0 ? 2 : 1); }}
		public bool DisplayFormulas {
			get {return GetDisplayFormulas(); }
			set {
				EnsureValid();
				if(GetDisplayFormulas() != value) {
					SetDisplayFormulas(value);
					NotifyChanged(WindowChangeKind.Display);
				}
			}
		}
		public bool DisplayGridlines {
			get {return GetDisplayGridlines(); }
			set {
				EnsureValid();
				if(GetDisplayGridlines() != value) {
					SetDisplayGridlines(value);
					NotifyChanged(WindowChangeKind.Gridlines);
				}
			}
		}
		public bool DisplayHeadings {
			get {return GetDisplayHeadings(); }
			set {
				EnsureValid();
				if(GetDisplayHeadings() != value) {
					SetDisplayHeadings(value);
					NotifyChanged(WindowChangeKind.Display);
				}
			}
		}
		public bool DisplayOutline {
			get {return GetDisplayOutline(); }
			set {
				EnsureValid();
				if(GetDisplayOutline() != value) {
					SetDisplayOutline(value);
					NotifyChanged(WindowChangeKind.Display);
				}
			}
		}
		public bool DisplayRightToLeft { get {return GetDisplayRightToLeft(); }}
		public bool DisplayZeros {
			get {return GetDisplayZeros(); }
			set {
				EnsureValid();
				if(GetDisplayZeros() != value) {
					SetDisplayZeros(value);
					NotifyChanged(WindowChangeKind.Display);
				}
			}
		}
		/// <summary>
		/// Setting this freezes or unfreezes at the active cell's row and column; SetFreezePanes
		/// does nothing when the frozen state already matches.
		/// </summary>
		public bool FreezePanes {
			get {return IsFrozen(); }
			set {
				EnsureValid();
				var activeCell = ActiveCell;
				SetFreezePanes(activeCell.Row, activeCell.Column, value);
			}
		}
		/// <summary>
		/// The getter returns DefaultGridColor while the default flag is set, else the palette
		/// color at the stored index; the setter snaps to the nearest palette index and always
		/// applies when the default flag was set, even if the index is unchanged.
		/// </summary>
		public Color GridlineColor {
			get {
				EnsureValid();
				return IsDefaultGridColor() ? DefaultGridColor : OwnerSheet.ckd.GetPaletteColor(DefaultColumnWidth);
			}
			set {
				EnsureValid();
				var colorIndex = OwnerSheet.ckd.GetNearestPaletteIndex(value);
				if(IsDefaultGridColor() || colorIndex != DefaultColumnWidth) {
					SetDefaultGridColor(false);
					DefaultColumnWidth = colorIndex;
					NotifyChanged(WindowChangeKind.Gridlines);
				}
			}
		}
		/// <summary>
		/// -1 means the default gridline color; other values are converted with ColorIndexConverter
		/// between the API index and the stored file index.
		/// </summary>
		public int GridlineColorIndex {
			get {
				EnsureValid();
				return IsDefaultGridColor() ? -1 : ColorIndexConverter.FromFileIndex(DefaultColumnWidth);
			}
			set {
				EnsureValid();
				if(value == -1) {
					if(!IsDefaultGridColor()) {
						SetDefaultGridColor(true);
						NotifyChanged(WindowChangeKind.Gridlines);
					}
				}
				else {
					var colorIndex = ColorIndexConverter.ToForegroundIndex(value);
					if(IsDefaultGridColor() || colorIndex != DefaultColumnWidth) {
						SetDefaultGridColor(false);
						DefaultColumnWidth = colorIndex;
						NotifyChanged(WindowChangeKind.Gridlines);
					}
				}
			}
		}
		public int Index {get {return OutlineLevel2; }}
		public IPanes Panes {get {return this; }}
		/// <summary>
		/// The setter reselects when the active cell is not at the range's top-left, the cell
		/// selection differs, or shapes are selected; the new active cell is the range itself when
		/// it is one cell, otherwise its top-left cell.
		/// </summary>
		public IRange RangeSelection {
			get {return GetRangeSelection(); }
			set {
				EnsureValid();
				var range = 関.뽔(value);
				int row = range.Row;
				int column = range.Column;
				var activeCell = GetActiveCell();
				if(activeCell.Row != row || activeCell.Column != column || !GetRangeSelection().RangeEquals(range) || SelectedShapes != null) {
					ActivePane2.Select(range, 0, range.IsSingleCell ? range : new CellRange(OwnerSheet, row, column), true);
					NotifyChanged(WindowChangeKind.Selection);
				}
			}
		}
		public SpreadsheetGear.Shapes.IShapeRange ShapeSelection {
			get {return SelectedShapes; }
			set {
				EnsureValid();
				SetSelection(value, true);
			}
		}
		/// <summary>
		/// Without frozen columns the value moves FirstColumn; with frozen columns FirstColumn
		/// stays fixed and the value moves the left column of the right panes instead, raised to
		/// the first unfrozen column (FirstColumn 2 and 3 frozen columns make 5 the lowest allowed,
		/// so setting 1 gives 5).
		/// </summary>
		public int ScrollColumn {
			get {return FirstColumn; }
			set {
				EnsureValid();
				if(!関.식(value))
					throw new ArgumentOutOfRangeException();

				if(!IsFrozen() || Split.ColumnSplit == 0) {
					if(FirstColumn != value) {
						FirstColumn = value;
						NotifyChanged(WindowChangeKind.Scroll);
					}
				}
				else {
					var firstUnfrozen = FirstColumn + GetSplitColumnCount();
					if(value < firstUnfrozen)
						value = firstUnfrozen;

					if(value != Split.GetLeftColumn()) {
						Split.SetLeftColumn(value);
						NotifyChanged(WindowChangeKind.Scroll);
					}
				}
			}
		}

		/// <summary>
		/// Returns -1 while columns are frozen; OnColumnsDeleted adds 1 to this, so the lower bound
		/// there becomes 0 when frozen and FirstColumn + 1 otherwise.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetScrollColumnOrNone() {
			return (!IsFrozen() || Split.ColumnSplit == 0) ? FirstColumn : -1;
		}

		/// <summary>
		/// Ignores -1 so it can take the result of GetScrollColumnOrNone back unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetScrollColumnValue(int column) {
			if(column != -1 && FirstColumn != column) {
				FirstColumn = column;
				NotifyChanged(WindowChangeKind.Scroll);
			}
		}

		/// <summary>
		/// Returns the first column of the pane at position 1 when that pane is not a left pane,
		/// else -1; -1 also results when there is only one pane.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetRightPaneScrollColumn() {
			if(Count > 1) {
				var pane = GetPaneAt(1);
				if(!pane.IsLeft)
					return pane.FirstColumn;
			}
			return -1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRightPaneScrollColumn(int column) {
			if(column != -1)
				GetPaneAt(1).FirstColumn = column;
		}

		/// <summary>
		/// Same scheme as ScrollColumn, applied to rows, FirstRow and the top row of the bottom
		/// panes.
		/// </summary>
		public int ScrollRow {
			get {return FirstRow; }
			set {
				EnsureValid();
				if(!関.삾(value))
					throw new ArgumentOutOfRangeException();

				if(!IsFrozen() || Split.RowSplit == 0) {
					if(FirstRow != value) {
						if(関.삾(value)) {
							FirstRow = value;
							NotifyChanged(WindowChangeKind.Scroll);
						}
						else throw new ArgumentOutOfRangeException();
					}
				}
				else {
					var firstUnfrozen = FirstRow + GetSplitRowCount();
					if(value < firstUnfrozen)
						value = firstUnfrozen;

					if(value != Split.GetTopRow()) {
						Split.SetTopRow(value);
						NotifyChanged(WindowChangeKind.Scroll);
					}
				}
			}
		}

		/// <summary>
		/// Returns -1 while rows are frozen, matching GetScrollColumnOrNone.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetScrollRowOrNone() {
			return (!IsFrozen() || Split.RowSplit == 0) ? FirstRow : -1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetScrollRowValue(int row) {
			if(row != -1 && FirstRow != row) {
				FirstRow = row;
				NotifyChanged(WindowChangeKind.Scroll);
			}
		}

		/// <summary>
		/// Returns 0 unless columns are frozen; with FirstColumn 2 and ColumnSplit 3 the frozen
		/// columns are 2–4 and the result is 5.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetFirstUnfrozenColumn() {
			return (!IsFrozen() || Split.ColumnSplit == 0) ? 0 : FirstColumn + Split.ColumnSplit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetFirstUnfrozenRow() {
			return (!IsFrozen() || Split.RowSplit == 0) ? 0 : FirstRow + Split.RowSplit;
		}

		/// <summary>
		/// Uses the last pane position; returns its first row when that pane is not a top pane,
		/// else -1.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetBottomPaneScrollRow() {
			int count = Count;
			if(count > 1) {
				var pane = GetPaneAt(count - 1);
				if(!pane.IsTop)
					return pane.FirstRow;
			}
			return -1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetBottomPaneScrollRow(int row) {
			if(row != -1)
				GetPaneAt(Count - 1).FirstRow = row;
		}

		/// <summary>
		/// For a split that is not frozen the count comes from GetSplitColumns' return value;
		/// otherwise ColumnSplit is returned as is, which is the frozen column count or 0 when
		/// there is no split.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetSplitColumnCount() {
			if (!IsFrozen() && Split.ColumnSplit != 0) {
				int first, second;
				return GetSplitColumns(out first, out second);
			}
			return Split.ColumnSplit;
		}

		/// <summary>
		/// Follow-up work runs only when SetSplitColumns reports a change: the active pane is
		/// updated, the right panes are reset and one Split notification is sent.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSplitColumnCount(int columns) {
			if(SetSplitColumns(columns)) {
				UpdateActivePane();
				ResetRightPanes();
				NotifyChanged(WindowChangeKind.Split);
			}
		}

		/// <summary>
		/// 0 removes the column split; the value is passed on as a count, not a size.
		/// </summary>
		int IWorksheetWindowInfo.SplitColumns {
			get {
				EnsureValid();
				return GetSplitColumnCount();
			}
			set {
				EnsureValid();
				if(value != 0)
					関.윛(value - 1);

				SetSplitColumnCount(value);
			}
		}

		/// <summary>
		/// Accepts sizes from 0 through 327239 twips and throws ArgumentOutOfRangeException outside
		/// that range.
		/// </summary>
		static void AssertValidSplitSize(int size) {
			if(size < 0 || size >= 327240)
				throw new System.ArgumentOutOfRangeException();
		}

		/// <summary>
		/// For a split that is not frozen the getter returns the twip size minus RowHeaderWidth,
		/// never below 20 twips, in points; for a frozen split it returns the pixel width of the
		/// frozen columns, converted to points.
		/// </summary>
		public double SplitHorizontal {
			get {
				EnsureValid();
				if(Split.ColumnSplit != 0) {
					var metrics = GetMetrics();
					return (!IsFrozen()) ? metrics.TwipsToPointsX(System.Math.Max(Split.ColumnSplit - RowHeaderWidth, 20)) : metrics.PixelsToPointsX(OwnerSheet.GetColumnsWidthPixels(metrics, FirstColumn, FirstColumn + Split.ColumnSplit - 1));
				}
				return 0;
			}
			set {
				EnsureValid();
				int size = GetMetrics().PointsToTwipsX(value);
				AssertValidSplitSize(size);
				// A non-zero split in points is stored with the RowHeaderWidth offset added, and the getter
				// removes it again. Zero means no split and gets no offset.
				if(size > 0)
					size += RowHeaderWidth;

				// A changed size, or any call while frozen, unfreezes and clears FrozenNoSplit so
				// the split becomes a plain sized split.
				if(Split.ColumnSplit != size || IsFrozen()) {
					SetFrozen(false);
					SetSplitFromFreeze(false);
					Split.ColumnSplit = size;
					// With a new non-zero split, the second value from GetSplitColumns becomes the
					// left column of the right panes.
					if(Split.ColumnSplit != 0) {
						int first, scrollColumn;
						GetSplitColumns(out first, out scrollColumn);
						Split.SetLeftColumn(scrollColumn);
					}
					UpdateActivePane();
					ResetRightPanes();
					NotifyChanged(WindowChangeKind.Split);
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetSplitRowCount() {
			if (!IsFrozen() && Split.RowSplit != 0) {
				int first, second;
				return GetSplitRows(out first, out second);
			}
			return Split.RowSplit;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSplitRowCount(int rows) {
			if(SetSplitRows(rows)) {
				UpdateActivePane();
				ResetBottomPanes();
				NotifyChanged(WindowChangeKind.Split);
			}
		}

		int IWorksheetWindowInfo.SplitRows {
			get {
				EnsureValid();
				return GetSplitRowCount();
			}
			set {
				EnsureValid();
				if(value != 0)
					関.쓼(value - 1);

				SetSplitRowCount(value);
			}
		}

		/// <summary>
		/// Row counterpart of SplitHorizontal, using ColumnHeaderHeight as the offset and row
		/// heights for frozen rows.
		/// </summary>
		public double SplitVertical {
			get {
				EnsureValid();
				if(Split.RowSplit != 0) {
					var metrics = GetMetrics();
					return (!IsFrozen()) ? metrics.TwipsToPointsY(System.Math.Max(Split.RowSplit - ColumnHeaderHeight, 20)) : metrics.PixelsToPointsY(OwnerSheet.GetRowsHeightPixels(metrics, FirstRow, FirstRow + Split.RowSplit - 1));
				}
				return 0;
			}
			set {
				EnsureValid();
				int size = GetMetrics().PointsToTwipsY(value);
				AssertValidSplitSize(size);
				// Same header offset rule as SplitHorizontal: only a non-zero size gets
				// ColumnHeaderHeight added.
				if(size > 0)
					size += ColumnHeaderHeight;

				if(Split.RowSplit != size || IsFrozen()) {
					SetFrozen(false);
					SetSplitFromFreeze(false);
					Split.RowSplit = size;
					if(Split.RowSplit != 0) {
						int first, scrollRow;
						GetSplitRows(out first, out scrollRow);
						Split.SetTopRow(scrollRow);
					}
					UpdateActivePane();
					ResetBottomPanes();
					NotifyChanged(WindowChangeKind.Split);
				}
			}
		}

		public WindowView View {
			get {return ViewMode; }
			set {
				EnsureValid();
				if(ViewMode != value) {
					ViewMode = value;
					NotifyChanged(WindowChangeKind.View);
				}
			}
		}

		IWorksheet IWorksheetWindowInfo.Worksheet {get {return OwnerSheet; }}
		[System.Runtime.CompilerServices.SpecialName]
		internal Worksheet GetOwnerSheet() {return OwnerSheet; }
		/// <summary>
		/// Reading gives 100 when no zoom is stored; writing goes through SetZoom with false.
		/// </summary>
		public int Zoom {
			get {return (ZoomPercent != 0) ? ZoomPercent : 100; }
			set {SetZoom(value, false); }
		}

		#endregion properties
		#region methods

		/// <summary>
		/// The integer part sums the widths of columns 0..column-1, and the fraction adds that
		/// share of the next column's width; 2.5 gives the widths of columns 0 and 1 plus half of
		/// column 2.
		/// </summary>
		public double ColumnToPoints(double col) {
			EnsureValid();
			var column = (int)col;
			col -= column;

			double points = 0;
			var metrics = GetMetrics();

			if(column != 0) {
				関.윛(column - 1);
				points = OwnerSheet.GetColumnsWidthPoints(metrics, 0, column - 1);
			}

			if(col != 0) {
				関.윛(column);
				points += (OwnerSheet.GetColumnWidthPoints(metrics, column) * col);
			}

			return points;
		}

		public double PointsToColumn(double x) {
			EnsureValid();
			return OwnerSheet.GetColumnFromPoints(GetMetrics(), x);
		}

		public double PointsToRow(double y) {
			EnsureValid();
			return OwnerSheet.PointsToRow(y);
		}

		/// <summary>
		/// Works like ColumnToPoints with row heights; 3.25 gives rows 0–2 plus a quarter of row
		/// 3's height.
		/// </summary>
		public double RowToPoints(double row) {
			EnsureValid();
			int rowIndex = (int)row;
			row -= rowIndex;

			double points = 0;
			if(rowIndex != 0) {
				関.쓼(rowIndex - 1);
				points = OwnerSheet.RowsHeightInPoints(0, rowIndex - 1);
			}

			if(row != 0) {
				関.쓼(rowIndex);
				points += (OwnerSheet.GetRowHeightPoints(rowIndex) * row);
			}

			return points;
		}

		/// <summary>
		/// The public path always marks the change as a user selection.
		/// </summary>
		public void SetSelection(IRange selection, IRange activeCell, int activeCellAreaIndex) {
			SetSelectionCore(selection, activeCell, activeCellAreaIndex, true);
		}

		/// <summary>
		/// Checks that the active cell is a single cell, that the area index exists, and that the
		/// active cell lies in that area; for a selection of A1:B2 and D4 with index 1 the active
		/// cell must be D4. It notifies after every call, changed or not.
		/// </summary>
		internal void SetSelectionCore(IRange selection, IRange activeCell, int activeCellAreaIndex, bool userSelection) {
			EnsureValid();
			var activeRange = 関.뽔(activeCell, "activeCell");
			activeRange.EnsureSingleCell();

			var selectionRange = 関.뽔(selection, "selection");

			if(activeCellAreaIndex < 0 || activeCellAreaIndex >= selectionRange.GetAreaCount())
				throw new System.ArgumentOutOfRangeException("Invalid activeCellAreaIndex.");

			if(!selectionRange.GetAreaRect(activeCellAreaIndex).Contains(activeRange.Row, activeRange.Column))
				throw new System.ArgumentOutOfRangeException("Active cell must be contained by active area of selection.");

			ActivePane2.Select(selectionRange, activeCellAreaIndex, activeRange, userSelection);
			NotifyChanged(WindowChangeKind.Selection);
		}

		/// <summary>
		/// With replace set, or no current shape selection, the given shapes become the selection
		/// and null clears it. Otherwise both must share a client, and when the client type is the
		/// default value a chart can't be combined with other shapes. CheckSelect runs before
		/// storing, and notification happens only when the reference changes.
		/// </summary>
		public void SetSelection(SpreadsheetGear.Shapes.IShapeRange selection, bool replace) {
			EnsureValid();
			var shapes = (selection != null) ? Validation.ToImpl(selection, "selection") : null;
			ShapeRange newSelection;

			if(!replace && SelectedShapes != null) {
				if(SelectedShapes.GetClient() != shapes.GetClient())
					throw new System.InvalidOperationException("Selected shapes must be on the same sheet or chart.");
				
				if(shapes.GetClient().ClientType == default) {
					if(shapes.ShapeType == SpreadsheetGear.Shapes.ShapeType.Chart || SelectedShapes.ShapeType == SpreadsheetGear.Shapes.ShapeType.Chart)
						throw new System.InvalidOperationException("A chart on a chart sheet cannot be selected with other shapes.");
				}

				newSelection = new ShapeRange(SelectedShapes, selection);
			}
			else newSelection = shapes;

			if(newSelection != SelectedShapes) {
				newSelection?.CheckSelect();
				SelectedShapes = newSelection;
				NotifyChanged(WindowChangeKind.Selection);
			}
		}

		/// <summary>
		/// Stores the shapes without sending any notification.
		/// </summary>
		internal void SetSelectedShapes(ShapeRange shapes) {
			if(SelectedShapes != shapes)
				SelectedShapes = shapes;
		}

		/// <summary>
		/// A null or empty list clears the shape selection.
		/// </summary>
		internal void SetSelectedShapes(List<ShapeFactory.ShapeImpl> shapes) {
			SelectedShapes = (shapes != null && shapes.Count != 0) ? new ShapeRange(OwnerSheet, shapes) : null;
		}

		/// <summary>
		/// A null cell selection leaves the cells as they are; a null list leaves the shapes, while
		/// an empty list clears them. It notifies in every case.
		/// </summary>
		internal void RestoreSelection(List<ShapeFactory.ShapeImpl> shapes, CellRange selection) {
			if(selection != null)
				ActivePane2.SelectSingle(selection);

			if(shapes != null)
				SelectedShapes = (shapes.Count != 0) ? new ShapeRange(OwnerSheet, shapes) : null;

			NotifyChanged(WindowChangeKind.Selection);
		}

		#endregion methods

		#endregion  // IWorksheetWindowInfo

		/// <summary>
		/// Starts with zoom-to-fit on, default flags and the top-left pane active, and marks all of
		/// the sheet's layout as pending.
		/// </summary>
		internal ActiveCellState(Worksheet sheet) {
			OwnerSheet = sheet;
			ZoomToFit = true;
			ViewFlags = FormatStyle.Default;
			PaneCache = new PaneInfo[4];
			ActivePane2 = GetPane(PaneKind.TopLeft);
			sheet.SetAllLayoutPending();
		}

		/// <summary>
		/// Runs the main constructor on the same sheet first, so the pane cache exists before
		/// CopyFrom fills in the state.
		/// </summary>
		internal ActiveCellState(ActiveCellState other) : this(other.OwnerSheet) { CopyFrom(other); }

		/// <summary>
		/// Creates the pane for a kind on first request and returns the same instance after that.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal PaneInfo GetPane(PaneKind kind) {
			int index = (int)kind;
			var pane = PaneCache[index];
			return pane != null ? pane : (PaneCache[index] = new PaneInfo(this, kind));
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal CellRange GetActiveCell() {return ActivePane2.ActiveCell; }
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetActiveCellAreaIndex() {return ActivePane2.ActiveIndex; }
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsDefaultGridColor() {return (ViewFlags & FormatStyle.DefaultGridColor) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDefaultGridColor(bool value) {
			if(value) ViewFlags |= FormatStyle.DefaultGridColor;
			else ViewFlags &= ~FormatStyle.DefaultGridColor;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayFormulas() {return (ViewFlags & FormatStyle.ShowFormulas) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayFormulas(bool value) {
			if(value) ViewFlags |= FormatStyle.ShowFormulas;
			else ViewFlags &= ~FormatStyle.ShowFormulas;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayGridlines() {return (ViewFlags & FormatStyle.ShowGridLines) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayGridlines(bool value) {
			if(value) ViewFlags |= FormatStyle.ShowGridLines;
			else ViewFlags &= ~FormatStyle.ShowGridLines;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayHeadings() {return (ViewFlags & FormatStyle.ShowHeadings) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayHeadings(bool value) {
			if(value) ViewFlags |= FormatStyle.ShowHeadings;
			else ViewFlags &= ~FormatStyle.ShowHeadings;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayOutline() {return (ViewFlags & FormatStyle.ShowOutlineSymbols) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayOutline(bool value) {
			if(value) ViewFlags |= FormatStyle.ShowOutlineSymbols;
			else ViewFlags &= ~FormatStyle.ShowOutlineSymbols;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayRightToLeft() {return (ViewFlags & FormatStyle.RightToLeft) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayRightToLeft(bool value) {
			if(value) ViewFlags |= FormatStyle.RightToLeft;
			else ViewFlags &= ~FormatStyle.RightToLeft;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDisplayZeros() {return (ViewFlags & FormatStyle.ShowZeros) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetDisplayZeros(bool value) {
			if(value) ViewFlags |= FormatStyle.ShowZeros;
			else ViewFlags &= ~FormatStyle.ShowZeros;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFrozen() {return (ViewFlags & FormatStyle.Frozen) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetFrozen(bool value) {
			if(value) ViewFlags |= FormatStyle.Frozen;
			else ViewFlags &= ~FormatStyle.Frozen;
		}
		/// <summary>
		/// Set when freezing had to create the split itself; unfreezing then removes the split
		/// entirely instead of turning it back into a sized split.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSplitFromFreeze() {return (ViewFlags & FormatStyle.FrozenNoSplit) != 0; }
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSplitFromFreeze(bool value) {
			if(value) ViewFlags |= FormatStyle.FrozenNoSplit;
			else ViewFlags &= ~FormatStyle.FrozenNoSplit;
		}

		/// <summary>
		/// ZoomToFit is cleared before the attributes are read, so it stays false unless the
		/// attribute reader sets it.
		/// </summary>
		internal void ReadSheetView(StyleElementReader reader) {
			var state = new SheetViewReader();
			state.reader = reader;
			state.view = this;
			ZoomToFit = false;
			state.reader.ForEachAttribute(state.ReadAttribute);
			state.reader.ReadChildren(state.ReadElement);
		}

		/// <summary>
		/// Writes only attributes that differ from their defaults, in a fixed order; chart sheets
		/// skip the display, outline, grid color, view and topLeftCell attributes. tabSelected is
		/// written when this window's active sheet index equals this sheet's index.
		/// </summary>
		internal void WriteSheetView(XmlPartWriter writer, Worksheet sheet) {
			var isChart = sheet.GetSheetKind() == SpreadsheetGear.SheetType.Chart;
			writer.WriteStartElement("sheetView");
			if(!isChart) {
				if(GetDisplayFormulas()) writer.WriteBoolAttribute("showFormulas", true);
				if(!GetDisplayGridlines()) writer.WriteBoolAttribute("showGridLines", false);
				if(!GetDisplayHeadings()) writer.WriteBoolAttribute("showRowColHeaders", false);
				if(!GetDisplayZeros()) writer.WriteBoolAttribute("showZeros", false);
				if(GetDisplayRightToLeft()) writer.WriteBoolAttribute("rightToLeft", true);
			}

			if(sheet.ckd.WindowInfos[Index].GetActiveSheetIndex() == sheet.Index)
				writer.WriteBoolAttribute("tabSelected", true);

			if(!isChart) {
				if(!GetDisplayOutline()) writer.WriteBoolAttribute("showOutlineSymbols", false);
				if(!IsDefaultGridColor()) {
					writer.WriteBoolAttribute("defaultGridColor", false);
					// colorId is left out when it is 64.
					if(DefaultColumnWidth != 64)
						writer.WriteIntAttribute("colorId", DefaultColumnWidth);
				}

				if((ViewFlags & FormatStyle.PageBreakPreview) != 0) writer.WriteAttribute("view", "pageBreakPreview");
				// Written only when FirstRow or FirstColumn is non-zero; OR-ing the two tests both
				// for zero at once.
				if((FirstRow | FirstColumn) != 0) writer.WriteRangeAttribute("topLeftCell", new CellAddress(FirstRow, FirstColumn));
			}

			// A chart sheet set to zoom to fit writes no zoomScale.
			if(ZoomPercent != 100 && ZoomPercent != 0) {
				if(!isChart || !ZoomToFit)
					writer.WriteIntAttribute("zoomScale", ZoomPercent);
			}

			writer.WriteIntAttribute("workbookViewId", Index);

			if(isChart)
				writer.WriteTrueAttribute("zoomToFit", ZoomToFit);

			// The pane element has to come before the selection elements inside sheetView.
			WritePane(writer, sheet);
			WriteSelections(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The active pane is TopLeft unless the activePane attribute names another.
		/// </summary>
		internal void ReadPane(StyleElementReader reader) {
			var state = new PaneReader();
			state.reader = reader;
			state.view = this;
			state.activePane = PaneKind.TopLeft;
			state.reader.ForEachAttribute(state.ReadAttribute);
			SetActivePane(state.activePane);
		}

		/// <summary>
		/// Nothing is written without a split. The state attribute is "frozenSplit" for Frozen
		/// alone, "frozen" for Frozen with FrozenNoSplit, and left out when not frozen.
		/// </summary>
		internal void WritePane(XmlPartWriter writer, Worksheet sheet) {
			if((Split.ColumnSplit | Split.RowSplit) != 0) {
				writer.WriteStartElement("pane");
				writer.WriteIntAttribute("xSplit", Split.ColumnSplit);
				writer.WriteIntAttribute("ySplit", Split.RowSplit);
				writer.WriteRangeAttribute("topLeftCell", new CellAddress(Split.GetTopRow(), Split.GetLeftColumn()));
				if(ActivePane2.PaneType != PaneKind.TopLeft)
					writer.WriteAttribute("activePane", GetPaneKindName(ActivePane2.PaneType));

				var freezeState = (FormatStyle.Frozen | FormatStyle.FrozenNoSplit) & ViewFlags;
				if((freezeState == FormatStyle.Frozen))
					writer.WriteAttribute("state", "frozenSplit");
				else if(freezeState == (FormatStyle.Frozen | FormatStyle.FrozenNoSplit))
					writer.WriteAttribute("state", "frozen");

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// An unknown name calls ThrowCorrupt; the TopLeft return after it only satisfies the
		/// compiler.
		/// </summary>
		internal static PaneKind ParsePaneKind(string name, StyleElementReader reader) {
			switch(name) {
				case "bottomLeft": return PaneKind.BottomLeft;
				case "bottomRight": return PaneKind.BottomRight;
				case "topLeft": return PaneKind.TopLeft;
				case "topRight": return PaneKind.TopRight;
			}
			reader.ThrowCorrupt();
			return PaneKind.TopLeft;
		}

		/// <summary>
		/// Any kind outside the four cases is written as "topLeft".
		/// </summary>
		internal static string GetPaneKindName(PaneKind kind) {
			switch(kind) {
				case PaneKind.TopLeft: return "topLeft";
				case PaneKind.BottomLeft: return "bottomLeft";
				case PaneKind.BottomRight: return "bottomRight";
				case PaneKind.TopRight: return "topRight";
			}
			return "topLeft";
		}

		/// <summary>
		/// A missing sqref falls back to the active cell and then to cell (0, 0); a missing active
		/// cell falls back to the selection when it is one cell, else to its top-left cell. The
		/// result is applied to the named pane as a non-user selection.
		/// </summary>
		internal void ReadSelection(StyleElementReader reader, Worksheet sheet) {
			var state = new SelectionReader();
			state.reader = reader;
			state.worksheet = sheet;
			state.pane = PaneKind.TopLeft;
			state.activeCell = null;
			state.selection = null;
			state.activeCellIndex = 0;
			state.reader.ForEachAttribute(state.ReadAttribute);

			if(state.selection == null) {
				state.selection = state.activeCell;
				if(state.selection == null)
					state.selection = new CellRange(state.worksheet, 0, 0);
			}

			if(state.activeCell == null)
				state.activeCell = state.selection.IsSingleCell ? state.selection : new CellRange(state.worksheet, state.selection.Row, state.selection.Column);

			this.GetPane(state.pane).Select(state.selection, state.activeCellIndex, state.activeCell, false);
		}

		/// <summary>
		/// The top-left pane is skipped when its selection is just cell (0, 0); in other panes such
		/// a selection still writes activeCell but leaves out sqref, and activeCellId is written
		/// only when non-zero.
		/// </summary>
		internal void WriteSelections(XmlPartWriter writer) {
			for(int count = Count, i = 0; i < count; i++) {
				var kind = GetPaneKind(i);
				var pane = this.GetPane(kind);
				var selection = pane.Selection;
				var areaIndex = pane.ActiveIndex;

				if(kind != PaneKind.TopLeft || !selection.IsSingleCell || selection.Row != 0 || selection.Column != 0) {
					writer.WriteStartElement("selection");
					if(kind != PaneKind.TopLeft)
						writer.WriteAttribute("pane", GetPaneKindName(kind));

					CellRange activeCell = pane.ActiveCell;
					writer.WriteRangeAttribute("activeCell", new CellAddress(activeCell.Row, activeCell.Column));
					if(areaIndex != 0)
						writer.WriteIntAttribute("activeCellId", areaIndex);
					if(!selection.IsSingleCell || selection.Row != 0 || selection.Column != 0) {
						writer.GetXmlWriter().WriteStartAttribute("sqref");
						selection.WriteAddress(writer);
						writer.GetXmlWriter().WriteEndAttribute();
					}
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// A bottom pane scrolled below the insertion point moves down by count, capped at 1048575.
		/// When the last frozen row is at or after the insertion row, the frozen block grows:
		/// FirstRow 0 and RowSplit 3 with 2 rows inserted at row 1 give min(2 + 2, 1048574) - 0 + 1
		/// = 5.
		/// </summary>
		internal void OnRowsInserted(int row, int count) {
			var bottomScrollRow = GetBottomPaneScrollRow();
			if(bottomScrollRow > row)
				SetBottomPaneScrollRow(System.Math.Min(bottomScrollRow + count, 1048575));

			if(IsFrozen() && Split.RowSplit != 0) {
				var firstRow = ScrollRow;
				var lastRow = firstRow + Split.RowSplit - 1;
				if(lastRow >= row)
					Split.RowSplit = System.Math.Min(lastRow + count, 1048574) - firstRow + 1;
			}
		}

		/// <summary>
		/// The bottom pane moves up by count but not above GetScrollRowOrNone() + 1. Frozen rows
		/// shrink but keep at least one: FirstRow 0 and RowSplit 5 with 2 rows deleted at row 1
		/// give max(4 - 2, 0) - 0 + 1 = 3.
		/// </summary>
		internal void OnRowsDeleted(int row, int count) {
			var bottomScrollRow = GetBottomPaneScrollRow();
			int newScrollRow = bottomScrollRow;
			if(bottomScrollRow > row)
				SetBottomPaneScrollRow(newScrollRow = System.Math.Max(bottomScrollRow - count, GetScrollRowOrNone() + 1));

			if(IsFrozen() && Split.RowSplit != 0) {
				var firstRow = ScrollRow;
				var lastRow = firstRow + Split.RowSplit - 1;
				if(lastRow >= row) {
					Split.RowSplit = System.Math.Max(lastRow - count, firstRow) - firstRow + 1;
					lastRow = firstRow + Split.RowSplit - 1;
				}
				// If the deletion pulled the bottom pane's first row into the frozen block after
				// it had been past it, it is pushed to the row just after the frozen rows.
				if(newScrollRow <= lastRow && bottomScrollRow > lastRow)
					SetBottomPaneScrollRow(lastRow + 1);
			}
		}

		/// <summary>
		/// Column counterpart of OnRowsInserted, capped at 16383 for the right pane and 16382 for
		/// the last frozen column.
		/// </summary>
		internal void OnColumnsInserted(int column, int count) {
			var rightScrollColumn = GetRightPaneScrollColumn();
			if(rightScrollColumn > column)
				SetRightPaneScrollColumn(System.Math.Min(rightScrollColumn + count, 16383));

			if(IsFrozen() && Split.ColumnSplit != 0) {
				var lastColumn = ScrollColumn + Split.ColumnSplit - 1;
				if(lastColumn >= column)
					Split.ColumnSplit = System.Math.Min(lastColumn + count, 16382) - FirstColumn + 1;
			}
		}

		/// <summary>
		/// Column counterpart of OnRowsDeleted: the right pane moves left but not below
		/// GetScrollColumnOrNone() + 1, and the frozen columns keep at least one column.
		/// </summary>
		internal void OnColumnsDeleted(int column, int count) {
			var rightScrollColumn = GetRightPaneScrollColumn();
			int newScrollColumn = rightScrollColumn;
			if(rightScrollColumn > column)
				SetRightPaneScrollColumn(newScrollColumn = System.Math.Max(rightScrollColumn - count, GetScrollColumnOrNone() + 1));

			if(IsFrozen() && Split.ColumnSplit != 0) {
				var firstColumn = ScrollColumn;
				var lastColumn = firstColumn + Split.ColumnSplit - 1;
				if(lastColumn >= column) {
					Split.ColumnSplit = System.Math.Max(lastColumn - count, firstColumn) - FirstColumn + 1;
					lastColumn = firstColumn + Split.ColumnSplit - 1;
				}
				if(newScrollColumn <= lastColumn && rightScrollColumn > lastColumn)
					SetRightPaneScrollColumn(lastColumn + 1);
			}
		}

		internal double GetSplitColumnPoints(bool scaled) {
			return scaled ? scaledSplitColumnPoints : splitColumnPoints;
		}
		
		internal void SetSplitColumnPoints(bool scaled, double points) {
			if(scaled) scaledSplitColumnPoints = points;
			else splitColumnPoints = points;
		}
		
		internal double GetSplitRowPoints(bool scaled) {
			return scaled ? scaledSplitRowPoints : splitRowPoints;
		}
		
		internal void SetSplitRowPoints(bool scaled, double points) {
			if(scaled) scaledSplitRowPoints = points;
			else splitRowPoints = points;
		}

		/// <summary>
		/// Does nothing when the frozen state already matches freeze. Freezing with no split turns
		/// row and column into counts measured from the scroll origin, each non-zero one at least
		/// 1, with both zero becoming 1 and 1; FirstRow 10 with row 5 and column 0 gives one frozen
		/// row and no frozen columns. An existing split is turned into counts of at least 1.
		/// </summary>
		internal void SetFreezePanes(int row, int column, bool freeze) {
			if(IsFrozen() != freeze) {
				int splitColumns = 0, splitRows = 0;
				
				if(freeze) {
					// The active pane is captured first because every pane later receives its
					// selection.
					var activePane = ActivePane2;
					if(Split.ColumnSplit == 0 && Split.RowSplit == 0) {
						int columns = column, rows = row;

						if(columns != 0)
							columns = System.Math.Max(columns - FirstColumn, 1);
						if(rows != 0)
							rows = System.Math.Max(rows - FirstRow, 1);
						
						if(columns == 0 && rows == 0)
							columns = rows = 1;

						Split.ColumnSplit = columns;
						Split.RowSplit = rows;
						
						SetSplitFromFreeze(true);
					}
					else {
						if(Split.ColumnSplit != 0)
							Split.ColumnSplit = System.Math.Max(GetSplitColumnCount(), 1);
						if(Split.RowSplit != 0)
							Split.RowSplit = System.Math.Max(GetSplitRowCount(), 1);
					}

					// The scrolled panes start at the first unfrozen column, capped at 16383, and
					// are only moved forward, never back.
					if(Split.ColumnSplit != 0) {
						var scrollColumn = FirstColumn + Split.ColumnSplit;
						if(scrollColumn > 16383)
							scrollColumn = 16383;

						if(scrollColumn > Split.GetLeftColumn())
							Split.SetLeftColumn(scrollColumn);
					}

					if(Split.RowSplit != 0) {
						var scrollRow = FirstRow + Split.RowSplit;
						if(scrollRow > 1048575)
							scrollRow = 1048575;

						if(scrollRow > Split.GetTopRow())
							Split.SetTopRow(scrollRow);
					}

					// Each pane gets the active pane's selection, so all panes agree once frozen.
					for(var i = 0; i < ((IPanes) this).Count; i++) {
						var kind = GetPaneKind(i);
						this.GetPane(kind).Select(activePane.Selection, activePane.ActiveIndex, activePane.ActiveCell, true);
					}
					
					SetFrozen(true);
				}
				else {
					// The counts are kept so a split the user made can be restored as a sized
					// split after unfreezing; a split created by freezing is dropped instead.
					splitColumns = Split.ColumnSplit;
					splitRows = Split.RowSplit;
					if(IsSplitFromFreeze()) {
						splitColumns = splitRows = 0;
						Split.SetLeftColumn(0);
						Split.SetTopRow(0);
						SetSplitFromFreeze(false);
					}
					// Everything is cleared before SetSplitColumns and SetSplitRows rebuild the
					// split, so those calls start from an unsplit state.
					Split.ColumnSplit = 0;
					Split.RowSplit = 0;
					Split.SetTopRow(0);
					Split.SetLeftColumn(0);
					SetFrozen(false);

					if(splitColumns != 0) SetSplitColumns(splitColumns);
					if(splitRows != 0) SetSplitRows(splitRows);
				}

				UpdateActivePane();
				NotifyChanged(WindowChangeKind.Split);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CellRange GetRangeSelection() {return ActivePane2.Selection; }
	}

	internal partial struct SortItem {
		internal partial class SortComparer: System.Collections.Generic.IComparer<SortItem> {
			/// <summary>
			/// Holds one buffer and one formula result for each side of a comparison; both buffers
			/// start from EscapedNameBuffer.SharedScratch.
			/// </summary>
			class SortKeyState {
				internal EscapedNameBuffer LeftBuffer = EscapedNameBuffer.SharedScratch;

				internal EscapedNameBuffer RightBuffer = EscapedNameBuffer.SharedScratch;

				internal FormulaCore.FormulaResult LeftKey = new FormulaCore.FormulaResult();

				internal FormulaCore.FormulaResult RightKey = new FormulaCore.FormulaResult();
			}
		}
	}
}
