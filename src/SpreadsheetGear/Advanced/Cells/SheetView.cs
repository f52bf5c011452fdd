/*
 * Represents one view over a workbook sheet and is owned by a SheetViewCollection and shown
 * through a WindowHost. A view targets either a worksheet range, whose cell bounds limit it, or
 * another sheet, where only a ChartSheetImpl also gets window info. SetRange and SetSheet first
 * Clear all sheet state and then read window info by the host's workbook window index, so Host
 * must be set before either is called. ActivateAsync makes the view the collection's active one,
 * selects its workbook and sheet, and then notifies the WorkbookView. AdjustActiveCell and
 * ClampToBounds keep cell positions within the view's bounds.
 */
using System.Threading.Tasks;

namespace SpreadsheetGear.Advanced.Cells
{
	internal class SheetView
	{
		private SheetViewCollection owner;
		private ISheet sheet;
		private Worksheet worksheet;
		private IWorksheetWindowInfo worksheetWindowInfo;
		private ChartSheetImpl chartSheet;
		private IChartSheetWindowInfo chartSheetWindowInfo;
		private WindowHost host;
		private IRange range;
		/// <summary>
		/// Stays default for views without a worksheet range and after Clear, so the row and column
		/// properties then read default values.
		/// </summary>
		private CellBounds bounds;
		/// <summary>
		/// Overrides the sheet's name when non-null; Clear resets it, so it lasts only until the
		/// next SetRange, SetSheet or Detach.
		/// </summary>
		private string name;

		internal SheetView(SheetViewCollection owner)
		{
			this.owner = owner;
		}

		internal ChartSheetImpl ChartSheet
		{
			get { return chartSheet; }
		}

		internal ChartSheetImpl ChartSheetInternal
		{
			get { return chartSheet; }
		}

		internal IChartSheetWindowInfo ChartSheetWindowInfo
		{
			get { return chartSheetWindowInfo; }
		}

		internal bool IsWorksheet
		{
			get { return worksheet != null; }
		}

		/// <summary>
		/// Compares sheets by Index rather than by reference, and needs both Host and Sheet to be
		/// non-null.
		/// </summary>
		internal bool IsActiveSheet
		{
			get
			{
				ISheet activeSheet = WorkbookWindowInfo.ActiveSheet;
				return activeSheet != null && activeSheet.Index == Sheet.Index;
			}
		}

		/// <summary>
		/// The object casts force a reference comparison, so any equality operators on the types
		/// are not used.
		/// </summary>
		internal bool IsActive
		{
			get { return (object)Owner.ActiveView == (object)this; }
		}

		/// <summary>
		/// True after Detach, which nulls the host and, through Clear, the range and sheet.
		/// </summary>
		internal bool IsEmpty
		{
			get { return range == null && sheet == null && host == null; }
		}

		internal bool IsSingleRow
		{
			get { return FirstRow == LastRow; }
		}

		internal bool IsSingleColumn
		{
			get { return FirstColumn == LastColumn; }
		}

		internal CellBounds Bounds
		{
			get { return bounds; }
		}

		internal int FirstRow
		{
			get { return bounds.FirstRow; }
		}

		internal int FirstColumn
		{
			get { return bounds.FirstColumn; }
		}

		internal int LastRow
		{
			get { return bounds.LastRow; }
		}

		internal int LastColumn
		{
			get { return bounds.LastColumn; }
		}

		internal string Name
		{
			// With neither a set name nor a sheet, reading sheet.Name throws
			// NullReferenceException.
			get
			{
				if (name != null)
				{
					return name;
				}
				return sheet.Name;
			}
			set
			{
				name = value;
			}
		}

		internal IRange Range
		{
			get { return range; }
		}

		internal ISheet Sheet
		{
			get { return sheet; }
		}

		internal ISheet CurrentSheet
		{
			get { return sheet; }
		}

		internal ITab Tab
		{
			get { return Sheet.Tab; }
		}

		internal Worksheet Worksheet
		{
			get { return worksheet; }
		}

		internal Worksheet WorksheetInternal
		{
			get { return worksheet; }
		}

		internal IWorksheetWindowInfo WorksheetWindowInfo
		{
			get { return worksheetWindowInfo; }
		}

		internal IWorkbook Workbook
		{
			get
			{
				if (sheet == null)
				{
					return null;
				}
				return Sheet.Workbook;
			}
		}

		internal IWorkbookWindowInfo WorkbookWindowInfo
		{
			get { return Host.WorkbookWindowInfo; }
		}

		internal WorkbookView WorkbookView
		{
			get { return Owner.WorkbookView; }
		}

		internal SheetViewCollection Owner
		{
			get { return owner; }
		}

		internal WindowHost Host
		{
			get { return host; }
			set { host = value; }
		}

		/// <summary>
		/// Returns at once if this view is already active. When confirm is true, the WorkbookView
		/// may decline the change, given the sheet and this view's index in Owner. If it declines,
		/// the active view stays as it was and a cancel notification is sent.
		/// </summary>
		internal async Task ActivateAsync(ViewContext context, bool confirm)
		{
			if (IsActive)
			{
				return;
			}
			bool proceed = true;
			if (confirm)
			{
				int index = Owner.IndexOf(this);
				proceed = await TaskUtil.Run<bool>(context, WorkbookView.ConfirmSheetChangeAsync(context, Sheet, index));
			}
			if (proceed)
			{
				Owner.SetActive(this);
				await TaskUtil.Run(context, WorkbookView.SelectWorkbookAsync(context, Workbook));
				if (!IsActiveSheet)
				{
					// The ActiveSheet assignment is bracketed by Suspended and Resumed states and
					// runs only when the window's active sheet differs.
					WorkbookView.SetSuspendState(SuspendState.Suspended);
					WorkbookWindowInfo.ActiveSheet = Sheet;
					WorkbookView.SetSuspendState(SuspendState.Resumed);
				}
				await TaskUtil.Run(context, WorkbookView.NotifyAsync(context, ViewNotification.SheetActivated));
			}
			else
			{
				await TaskUtil.Run(context, WorkbookView.NotifyAsync(context, ViewNotification.SheetActivationCanceled));
			}
		}

		/// <summary>
		/// Acts only when the selection contains the active cell without being identical to it. It
		/// compares the selection with the view's bounds. Example: with view columns 0..9 and a
		/// selection spanning columns 0..9 but only rows 5..7, sameColumns is true, and the search
		/// runs in the active cell's last row from column FirstColumn.
		/// </summary>
		internal void AdjustActiveCell(ref CellBounds selection, ref CellBounds activeCell)
		{
			if (!selection.IsSameAs(activeCell) && selection.Contains(activeCell))
			{
				bool sameRows = HasSameRows(selection);
				bool sameColumns = HasSameColumns(selection);
				// A selection covering both the full rows and the full columns, or neither, leaves
				// the active cell as it is.
				if (sameRows == sameColumns)
				{
					return;
				}
				int column, row, startColumn, startRow;
				if (sameColumns)
				{
					column = activeCell.LastColumn;
					startColumn = FirstColumn;
					row = startRow = activeCell.LastRow;
				}
				else
				{
					row = activeCell.LastRow;
					startRow = FirstRow;
					column = startColumn = activeCell.LastColumn;
				}
				Worksheet currentWorksheet = Worksheet;
				// Any result other than -1 becomes the active cell's single column or row,
				// depending on the search axis.
				int index = currentWorksheet.FindCell(column, row, startColumn, startRow, sameColumns);
				if (index != -1)
				{
					if (sameColumns)
					{
						activeCell.FirstColumn = index;
						activeCell.LastColumn = index;
						return;
					}
					activeCell.FirstRow = index;
					activeCell.LastRow = index;
					return;
				}
				// When no cell is found, the active cell is left unchanged and the selection is
				// widened instead. This needs a worksheet view, since Worksheet is dereferenced.
				selection = CellBoundsHelper.Expand((IWorksheet)currentWorksheet, selection);
			}
		}

		/// <summary>
		/// Each edge is clamped on its own against the view's bounds, so the order of the four
		/// assignments does not affect the result.
		/// </summary>
		internal CellBounds ClampToBounds(CellBounds cells)
		{
			cells.LastColumn = ClampColumn(cells.LastColumn);
			cells.FirstColumn = ClampColumn(cells.FirstColumn);
			cells.LastRow = ClampRow(cells.LastRow);
			cells.FirstRow = ClampRow(cells.FirstRow);
			return cells;
		}

		internal void Detach()
		{
			Clear();
			host = null;
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException if the range's worksheet is not a
		/// Worksheet, and WorkbookWindowInfo throws if Host is null.
		/// </summary>
		internal void SetRange(IRange newRange)
		{
			Clear();
			range = newRange;
			sheet = worksheet = (Worksheet)newRange.Worksheet;
			worksheetWindowInfo = Worksheet.GetWindowInfo(WorkbookWindowInfo.Index);
			bounds = CellBoundsHelper.FromRange(range);
		}

		/// <summary>
		/// Worksheets are routed through SetRange with their Range, so bounds come from that range.
		/// Other sheets get no range and default bounds, and only a ChartSheetImpl also gets window
		/// info.
		/// </summary>
		internal void SetSheet(ISheet newSheet)
		{
			IWorksheet newWorksheet = newSheet as IWorksheet;
			if (newWorksheet != null)
			{
				SetRange(newWorksheet.Range);
				return;
			}
			Clear();
			sheet = newSheet;
			chartSheet = newSheet as ChartSheetImpl;
			if (chartSheet != null)
			{
				chartSheetWindowInfo = chartSheet.GetWindowInfo(WorkbookWindowInfo.Index);
			}
		}

		internal bool HasSameColumns(CellBounds cells)
		{
			return cells.FirstColumn == FirstColumn && cells.LastColumn == LastColumn;
		}

		internal bool HasSameRows(CellBounds cells)
		{
			return cells.FirstRow == FirstRow && cells.LastRow == LastRow;
		}

		internal bool HasSameBounds(CellBounds cells)
		{
			return HasSameColumns(cells) && HasSameRows(cells);
		}

		/// <summary>
		/// Does nothing when the view has no host.
		/// </summary>
		internal void Invalidate()
		{
			if (Host != null)
			{
				Host.Invalidate();
			}
		}

		private int ClampRow(int row)
		{
			return MathUtil.Clamp(LastRow, row, FirstRow);
		}

		private int ClampColumn(int column)
		{
			return MathUtil.Clamp(LastColumn, column, FirstColumn);
		}

		/// <summary>
		/// Leaves owner and host untouched, so retargeting a view keeps it attached to its
		/// collection and window.
		/// </summary>
		private void Clear()
		{
			sheet = null;
			worksheet = null;
			worksheetWindowInfo = null;
			chartSheet = null;
			chartSheetWindowInfo = null;
			range = null;
			name = null;
			bounds = default(CellBounds);
		}
	}
}
