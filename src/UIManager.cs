/// <summary>
/// The abstract link between a WorkbookSet and its user interface. Locking, update batching, trial
/// state and settings are forwarded straight to the workbook set. Subclasses supply the edit
/// manager, designer, threading checks, the On* hooks that react to workbook events, and the
/// asynchronous firing of state changes. The manager owns a WorkbookViewCollection created with
/// itself, whose first live view is reported as the active view. The protected
/// hasCachedStateChanges flag, set by subclasses, decides whether the one-argument
/// FireCachedStateChangesAsync does any work.
/// </summary>
internal abstract class UIManager {
    internal readonly WorkbookSet workbookSet;
    internal readonly bool ownsWorkbookSet;
    /// <summary>
    /// Subclasses set this; when it is false the one-argument FireCachedStateChangesAsync returns a
    /// completed task without calling the abstract overload.
    /// </summary>
    protected bool hasCachedStateChanges;
    /// <summary>
    /// Built in the constructor with this manager, so the collection can call back into
    /// CheckRemoveUIManager, ClearCommands and FireUIStateChangeAsync.
    /// </summary>
    private readonly WorkbookViewCollection views;
    internal abstract WorkbookDesigner WorkbookDesigner {
        get;
    }
    internal abstract EditManager EditManager {
        get;
    }
    internal abstract bool InvokeRequired {
        get;
    }
    internal abstract void ClearCommands();
    internal abstract void InitImageMetrics();
    internal abstract void InitIntegrationFactory();
    internal abstract void GetLockSync();
    internal abstract void ReleaseLockSync();
    internal abstract System.Threading.Tasks.Task<ConfirmationResult> ShowConfirmationWithEventAsync(UIJob uiJob, string message, ConfirmationButtons button);
    internal abstract void CheckRemoveUIManager();
    /// <summary>
    /// The one-argument overload below calls this with flushCoreStateChanges true and
    /// forceFireCoreReleaseLock false.
    /// </summary>
    internal abstract System.Threading.Tasks.Task FireCachedStateChangesAsync(UIJob uiJob, bool flushCoreStateChanges, bool forceFireCoreReleaseLock);
    internal abstract bool FlushCoreStateChanges();
    internal abstract System.Threading.Tasks.Task FireUIStateChangeAsync(UIJob uiJob, WorkbookView workbookView, UIStateChangeCause cause);
    internal abstract System.Threading.Tasks.Task ShowErrorWithEventAsync(UIJob uiJob, System.Exception exc);
    internal abstract TResult WithUIJobAndLock<TResult>(UIJob.JobType type, System.Func<UIJob, TResult> func);
    internal abstract string GetCurrentUser();
    internal abstract bool InBackgroundCalculation {
        set;
    }
    internal abstract void Dispose();
    internal abstract void OnCalculate(CalculateState calculateState);
    internal abstract void OnChartChanged(SpreadsheetGear.Charts.IChart chart, ChartChangeType type);
    internal abstract void OnEndUpdate();
    internal abstract void OnRangeChanged(SpreadsheetGear.IRange range, RangeChangeType type);
    internal abstract void OnShapeChanged(ShapeRange shapeRange, ShapeChangeType type);
    internal abstract void OnReleaseLock(bool backgroundCalculationInterrupted);
    internal abstract void OnRowAutoHeightCleared(SpreadsheetGear.IWorksheet worksheet, int row1, int row2);
    internal abstract void OnSheetChanged(SpreadsheetGear.ISheet sheet, SheetChangeType type);
    internal abstract void OnValueChanged(SpreadsheetGear.IWorksheet worksheet, int row, int column, bool fireRangeChanged);
    internal abstract void OnValueChanged(SpreadsheetGear.IWorksheet worksheet, int row1, int column1, int row2, int column2, bool fireRangeChanged);
    internal abstract void OnWorkbookChanging(SpreadsheetGear.IWorkbook workbook, WorkbookChangingType type);
    internal abstract void OnWorkbookChanged(SpreadsheetGear.IWorkbook workbook, WorkbookChangeType type);
    internal abstract void OnWorkbookAdded(SpreadsheetGear.IWorkbook workbook);
    internal abstract void OnWorkbookClosing(SpreadsheetGear.IWorkbook workbook, ref bool cancel);
    internal abstract void OnWorkbookClosed(SpreadsheetGear.IWorkbook workbook);
    internal abstract void OnWorkbookSaved(SpreadsheetGear.IWorkbook workbook);
    internal abstract void OnWorkbookSetChanged(WorkbookSetChangeType type);
    internal abstract void OnWorkbookWindowInfoChanged(SpreadsheetGear.IWorkbookWindowInfo workbookWindowInfo, WorkbookWindowInfoChangeType type);
    internal abstract void OnWorksheetWindowInfoChanged(SpreadsheetGear.IWorksheetWindowInfo worksheetWindowInfo, WorksheetWindowInfoChangeType type);
    protected UIManager(WorkbookSet workbookSet, bool ownsWorkbookSet) {
        this.workbookSet = workbookSet;
        this.ownsWorkbookSet = ownsWorkbookSet;
        views = new WorkbookViewCollection(this);
    }
    internal void BeginUpdate() {
        // Only forwarded; this class keeps no update count of its own.
        workbookSet.BeginUpdate();
    }
    internal void EndUpdate() {
        workbookSet.EndUpdate();
    }
    internal bool HasLock {
        get {
            return workbookSet.HasLock;
        }
    }
    internal bool IsEditing {
        get {
            // Depends on the abstract EditManager, so it is meaningful only once a subclass
            // supplies one.
            return EditManager.IsEditing;
        }
    }
    internal bool IsTrial {
        get {
            return workbookSet.IsTrial;
        }
    }
    internal bool IsTrialActive {
        get {
            // Trial behavior counts as active only when the set is a trial and the static
            // WorkbookSet.SuppressTrial is off; with IsTrial true and SuppressTrial true this
            // yields false.
            return IsTrial && !WorkbookSet.SuppressTrial;
        }
    }
    internal WorkbookSetSettings Settings {
        get {
            // GetSettings is called on every access; nothing is cached here.
            return workbookSet.GetSettings();
        }
    }
    internal WorkbookViewCollection Views {
        get {
            return views;
        }
    }
    internal bool HasCachedStateChanges {
        get {
            return hasCachedStateChanges;
        }
    }
    internal System.Threading.Tasks.Task FireCachedStateChangesAsync(UIJob uiJob) {
        // Skips the call entirely when no changes are pending, avoiding a core flush.
        if (!HasCachedStateChanges) {
            return TaskHelper.Completed;
        }
        return FireCachedStateChangesAsync(uiJob, true, false);
    }
    internal void GetLock() {
        // Lock state is held by the workbook set, which is also what HasLock reports.
        workbookSet.GetLock();
    }
    internal void ReleaseLock() {
        workbookSet.ReleaseLock();
    }
    internal WorkbookView ActiveWorkbookView {
        get {
            // The first view in the collection whose handle is still alive, or null when none
            // remain; reading it may prune dead handles.
            return Views.ActiveView;
        }
    }
}
