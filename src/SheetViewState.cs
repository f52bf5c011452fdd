/*
 * Holds the view state of one sheet for a SheetViewManager. It covers either a worksheet (its
 * range, grid bounds and per-window info) or another kind of sheet, such as a chart sheet.
 * SetSheet sends worksheets to SetRange, and both start with ClearSheet, so only one kind of sheet
 * state is filled at a time. The bounds taken from the range drive the clamping, inflating and
 * span tests used when adjusting selections. WorkbookView must be assigned before SetRange or
 * SetSheet, because both read the workbook window's index through it.
 */
using System.Threading.Tasks;
using SpreadsheetGear;

internal class SheetViewState
{
    private SheetViewManager manager;

    private ISheet sheet;

    private Worksheet worksheet;

    private IWorksheetWindowInfo worksheetWindowInfo;

    private ChartSheetImpl chartSheet;

    private IChartSheetWindowInfo chartSheetWindowInfo;

    private WorkbookViewState workbookView;

    private IRange range;

    private GridRect bounds;

    private string name;

    /// <summary>
    /// Only stores the manager, so a new view is empty (IsEmpty is true) until a sheet or range is
    /// set.
    /// </summary>
    internal SheetViewState(SheetViewManager manager)
    {
        this.manager = manager;
    }

    internal ChartSheetImpl ChartSheet => chartSheet;

    internal ChartSheetImpl CurrentChartSheet => chartSheet;

    internal IChartSheetWindowInfo ChartSheetWindowInfo => chartSheetWindowInfo;

    internal bool IsWorksheet => worksheet != null;

    /// <summary>
    /// Compares sheet indexes rather than object identity. A null active sheet in the workbook
    /// window gives false.
    /// </summary>
    internal bool IsActiveInWindow
    {
        get
        {
            ISheet activeSheet = this.WorkbookWindowInfo.ActiveSheet;
            return activeSheet != null && activeSheet.Index == this.Sheet.Index;
        }
    }

    /// <summary>
    /// Asks the manager, while IsActiveInWindow asks the workbook window; ActivateAsync brings the
    /// two into line.
    /// </summary>
    public bool IsActive => this.Manager.ActiveView == this;

    /// <summary>
    /// True after construction and after Reset; name and bounds are not checked.
    /// </summary>
    internal bool IsEmpty => range == null && sheet == null && workbookView == null;

    internal bool IsSingleColumn => this.LastColumn == this.FirstColumn;

    internal bool IsSingleRow => this.LastRow == this.FirstRow;

    internal GridRect Bounds => bounds;

    internal int LastColumn => bounds.MaxColumn;

    internal int LastRow => bounds.MaxRow;

    internal int FirstColumn => bounds.MinColumn;

    internal int FirstRow => bounds.MinRow;

    /// <summary>
    /// A name set here overrides the sheet's own name, but ClearSheet drops it whenever a new sheet
    /// or range is set.
    /// </summary>
    internal string Name
    {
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

    internal IRange Range => range;

    internal IRange CurrentRange => range;

    internal ISheet Sheet => sheet;

    internal ISheet CurrentSheet => sheet;

    internal ITab Tab => this.Sheet.Tab;

    internal Worksheet Worksheet => worksheet;

    internal Worksheet CurrentWorksheet => worksheet;

    internal IWorksheetWindowInfo WorksheetWindowInfo => worksheetWindowInfo;

    internal IWorkbook Workbook
    {
        get
        {
            if (sheet == null)
            {
                return null;
            }
            return this.Sheet.Workbook;
        }
    }

    internal IWorkbookWindowInfo WorkbookWindowInfo => this.WorkbookView.WindowInfo;

    internal CommandDispatcher Dispatcher => this.Manager.Dispatcher;

    internal SheetViewManager Manager => manager;

    internal WorkbookViewState WorkbookView
    {
        get
        {
            return workbookView;
        }
        set
        {
            workbookView = value;
        }
    }

    /// <summary>
    /// If notify is set, the first dispatch returns whether activation may go on, so a handler can
    /// veto it; without notify it always goes on. On success the manager marks this view active
    /// first, then the workbook dispatch runs, then the window's active sheet is synced inside
    /// BeginUpdate/EndUpdate, and SheetActivated is sent last.
    /// </summary>
    internal async Task ActivateAsync(LockedObject lockObject, bool notify)
    {
        if (this.IsActive)
        {
            return;
        }
        bool proceed = true;
        if (notify)
        {
            int index = this.Manager.IndexOf(this);
            proceed = await TaskHelpers.Track<bool>(lockObject, this.Dispatcher.Dispatch(lockObject, this.Sheet, index));
        }
        if (proceed)
        {
            this.Manager.SetActive(this);
            await TaskHelpers.Track(lockObject, this.Dispatcher.Dispatch(lockObject, this.Workbook));
            if (!this.IsActiveInWindow)
            {
                this.Dispatcher.Dispatch(CommandCode.BeginUpdate);
                this.WorkbookWindowInfo.ActiveSheet = this.Sheet;
                this.Dispatcher.Dispatch(CommandCode.EndUpdate);
            }
            await TaskHelpers.Track(lockObject, this.Dispatcher.Dispatch(lockObject, CommandId.SheetActivated));
        }
        else
        {
            await TaskHelpers.Track(lockObject, this.Dispatcher.Dispatch(lockObject, CommandId.SheetActivationCanceled));
        }
    }

    /// <summary>
    /// Only acts when the selection strictly contains the active cell and spans exactly one axis,
    /// that is, whole columns or whole rows.
    /// </summary>
    internal void AdjustActiveCell(ref GridRect selection, ref GridRect activeCell)
    {
        if (selection.Equals(activeCell) || !selection.Contains(activeCell))
        {
            return;
        }
        bool spansAllColumns = this.SpansAllColumns(selection);
        bool spansAllRows = this.SpansAllRows(selection);
        // Both true means the whole sheet; both false means an ordinary block. In either case
        // there is nothing to move.
        if (spansAllColumns == spansAllRows)
        {
            return;
        }
        int col1;
        int col2;
        int row1;
        int row2;
        // For a whole-column selection (rows 0..LastRow, column 3) with the active cell at row 5,
        // column 3, the search strip is rows 5..LastRow in column 3.
        if (spansAllRows)
        {
            row1 = activeCell.MinRow;
            row2 = this.LastRow;
            col1 = (col2 = activeCell.MinColumn);
        }
        else
        {
            col1 = activeCell.MinColumn;
            col2 = this.LastColumn;
            row1 = (row2 = activeCell.MinRow);
        }
        Worksheet worksheet = this.Worksheet;
        int boundary = worksheet.FindBoundary(row1, col1, row2, col2, spansAllRows);
        // With no boundary found, the selection itself is adjusted and the active cell is left
        // unchanged.
        if (boundary == -1)
        {
            selection = GridRectUtil.Adjust(worksheet, selection);
            return;
        }
        if (spansAllRows)
        {
            activeCell.MaxRow = boundary;
            activeCell.MinRow = boundary;
        }
        else
        {
            activeCell.MaxColumn = boundary;
            activeCell.MinColumn = boundary;
        }
    }

    /// <summary>
    /// Each edge is clamped on its own against Bounds, so a rect lying wholly outside collapses
    /// onto the nearest edge.
    /// </summary>
    internal GridRect Clamp(GridRect rect)
    {
        rect.MinRow = this.ClampRow(rect.MinRow);
        rect.MaxRow = this.ClampRow(rect.MaxRow);
        rect.MinColumn = this.ClampColumn(rect.MinColumn);
        rect.MaxColumn = this.ClampColumn(rect.MaxColumn);
        return rect;
    }

    /// <summary>
    /// Clears the sheet state and detaches the workbook view, which makes IsEmpty true again.
    /// </summary>
    internal void Reset()
    {
        this.ClearSheet();
        workbookView = null;
    }

    /// <summary>
    /// Edges move outward before clamping. For example, rows 10..20 inflated by 2 become 8..22 and
    /// are then clamped to Bounds.
    /// </summary>
    internal GridRect Inflate(GridRect rect, int rows, int columns)
    {
        rect.MinRow = this.ClampRow(rect.MinRow - rows);
        rect.MaxRow = this.ClampRow(rect.MaxRow + rows);
        rect.MinColumn = this.ClampColumn(rect.MinColumn - columns);
        rect.MaxColumn = this.ClampColumn(rect.MaxColumn + columns);
        return rect;
    }

    /// <summary>
    /// ClearSheet runs first so that stale chart-sheet fields do not survive. Bounds are computed
    /// from the new range, and the window-info lookup needs WorkbookView to be set.
    /// </summary>
    internal void SetRange(IRange range)
    {
        this.ClearSheet();
        this.range = range;
        sheet = worksheet = (Worksheet)range.Worksheet;
        worksheetWindowInfo = this.Worksheet.GetWindowInfo(this.WorkbookWindowInfo.Index);
        bounds = GridRectUtil.FromRange(this.range);
    }

    /// <summary>
    /// Worksheets use their full Range through SetRange. Other sheets leave range null and Bounds
    /// at the default, and only a ChartSheetImpl gets window info.
    /// </summary>
    internal void SetSheet(ISheet sheet)
    {
        IWorksheet asWorksheet = sheet as IWorksheet;
        if (asWorksheet != null)
        {
            this.SetRange(asWorksheet.Range);
            return;
        }
        this.ClearSheet();
        this.sheet = sheet;
        chartSheet = sheet as ChartSheetImpl;
        if (chartSheet != null)
        {
            chartSheetWindowInfo = chartSheet.GetWindowInfo(this.WorkbookWindowInfo.Index);
        }
    }

    /// <summary>
    /// Needs an exact match with both row edges of Bounds; a rect that covers the rows but also
    /// extends past them does not count.
    /// </summary>
    internal bool SpansAllRows(GridRect rect)
    {
        return rect.MaxRow == this.LastRow && rect.MinRow == this.FirstRow;
    }

    internal bool SpansAllColumns(GridRect rect)
    {
        return rect.MaxColumn == this.LastColumn && rect.MinColumn == this.FirstColumn;
    }

    internal bool SpansAll(GridRect rect)
    {
        return this.SpansAllRows(rect) && this.SpansAllColumns(rect);
    }

    /// <summary>
    /// Does nothing while no workbook view is attached.
    /// </summary>
    internal void Invalidate()
    {
        if (this.WorkbookView != null)
        {
            this.WorkbookView.Invalidate();
        }
    }

    private int ClampColumn(int column)
    {
        return MathUtil.Clamp(this.FirstColumn, column, this.LastColumn);
    }

    private int ClampRow(int row)
    {
        return MathUtil.Clamp(this.FirstRow, row, this.LastRow);
    }

    /// <summary>
    /// Resets everything except the manager and workbookView, including the Name override.
    /// </summary>
    private void ClearSheet()
    {
        sheet = null;
        worksheet = null;
        worksheetWindowInfo = null;
        chartSheet = null;
        chartSheetWindowInfo = null;
        range = null;
        name = null;
        bounds = default(GridRect);
    }
}
