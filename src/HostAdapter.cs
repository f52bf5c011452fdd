/*
 * Abstract base for a platform host of a spreadsheet view. It keeps the ControlHost it wraps and
 * forwards update batching, locking, trial state and settings straight to it. Everything
 * platform-specific is left to subclasses as abstract members: surface, clipboard, focus, redraws,
 * message boxes, command execution, error reporting and the raising of workbook, sheet, range,
 * cell, chart, shape and window events. Each adapter builds its own CommandManager in the
 * constructor. The only mutable state here is the protected isBusy flag, which subclasses set and
 * FinishPendingAsync reads.
 */
using System;
using System.Threading.Tasks;

internal abstract class HostAdapter
{
	internal readonly ControlHost Host;
	internal readonly bool IsOwner;
	/// <summary>
	/// Nothing in this class writes the flag, so it stays false unless a subclass sets it;
	/// GetIsBusy and FinishPendingAsync both read it.
	/// </summary>
	protected bool isBusy;
	private readonly CommandManager commandManager;
	internal abstract ViewSurface GetSurface();
	internal abstract ClipboardService GetClipboard();
	internal abstract bool GetIsFocused();
	internal abstract void Invalidate();
	internal abstract void UpdateLayout();
	internal abstract void UpdateScrollBars();
	internal abstract void UpdateCursor();
	internal abstract void UpdateSelection();
	internal abstract Task<MessageResult> ShowMessageAsync(LockedObject A_0, string A_1, MessageButtons A_2);
	internal abstract void FocusView();
	internal abstract Task CompletePendingAsync(LockedObject A_0, bool A_1, bool A_2);
	internal abstract bool HasFocus();
	internal abstract Task ExecuteCommandAsync(LockedObject A_0, CommandContext A_1, CommandId A_2);
	internal abstract Task ReportErrorAsync(LockedObject A_0, Exception A_1);
	internal abstract void SetStatusText(string A_0);
	internal abstract T Invoke<T>(LockedObject.LockOperation A_0, Func<LockedObject, T> A_1);
	internal abstract string GetTitle();
	internal abstract void SetEnabled(bool A_0);
	internal abstract void RaiseSelectionChanged();
	internal abstract void RaiseCellBeginEdit(CellBeginEditArgs A_0);
	internal abstract void RaiseChartEvent(SpreadsheetGear.Charts.IChart A_0, ChartEventArgs A_1);
	internal abstract void RaiseActiveTabChanged();
	internal abstract void RaiseRangeEvent(SpreadsheetGear.IRange A_0, RangeEventArgs A_1);
	internal abstract void RaiseShapeEvent(ShapeInfo A_0, ShapeEventArgs A_1);
	internal abstract void RaiseEditModeChanged(bool A_0);
	internal abstract void RaiseCellClicked(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2);
	internal abstract void RaiseSheetEvent(SpreadsheetGear.ISheet A_0, SheetEventArgs A_1);
	internal abstract void RaiseCellEvent(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2, bool A_3);
	internal abstract void RaiseRangeChanged(SpreadsheetGear.IWorksheet A_0, int A_1, int A_2, int A_3, int A_4, bool A_5);
	internal abstract void RaiseWorkbookEvent(SpreadsheetGear.IWorkbook A_0, WorkbookEventArgs A_1);
	internal abstract void RaiseWorkbookChanged(SpreadsheetGear.IWorkbook A_0, WorkbookChangeArgs A_1);
	internal abstract void RaiseWorkbookOpened(SpreadsheetGear.IWorkbook A_0);
	/// <summary>
	/// The flag is passed by ref, so the implementation can write a value back that the caller sees
	/// after the call.
	/// </summary>
	internal abstract void RaiseWorkbookClosing(SpreadsheetGear.IWorkbook A_0, ref bool A_1);
	internal abstract void RaiseWorkbookClosed(SpreadsheetGear.IWorkbook A_0);
	internal abstract void RaiseWorkbookActivated(SpreadsheetGear.IWorkbook A_0);
	internal abstract void RaiseViewEvent(ViewEventArgs A_0);
	internal abstract void RaiseWorkbookWindowChanged(SpreadsheetGear.IWorkbookWindowInfo A_0, WorkbookWindowArgs A_1);
	internal abstract void RaiseWorksheetWindowChanged(SpreadsheetGear.IWorksheetWindowInfo A_0, WorksheetWindowArgs A_1);
	protected HostAdapter(ControlHost A_0, bool A_1)
	{
		Host = A_0;
		IsOwner = A_1;
		// This runs before any derived constructor body, so the CommandManager is handed an
		// adapter whose subclass fields are not yet set.
		commandManager = new CommandManager(this);
	}

	internal void BeginUpdate()
	{
		Host.BeginUpdate();
	}

	internal void EndUpdate()
	{
		Host.EndUpdate();
	}

	internal bool GetHasLock()
	{
		return Host.HasLock;
	}

	internal bool IsClipboardAvailable()
	{
		return GetClipboard().IsAvailable();
	}

	internal bool GetIsTrial()
	{
		return Host.IsTrial;
	}

	/// <summary>
	/// True only when both tests pass: a trial host with the static isLicensed flag false gives
	/// true, while a trial host with isLicensed true gives false, as does any non-trial host.
	/// </summary>
	internal bool IsUnlicensedTrial()
	{
		if (GetIsTrial())
		{
			return !ControlHost.isLicensed;
		}
		return false;
	}

	internal ViewSettings GetSettings()
	{
		return Host.GetSettings();
	}

	internal CommandManager GetCommandManager()
	{
		return commandManager;
	}

	internal bool GetIsBusy()
	{
		return isBusy;
	}

	internal Task FinishPendingAsync(LockedObject A_0)
	{
		// When not busy, the call returns an already completed task and CompletePendingAsync is
		// never reached.
		if (!GetIsBusy())
		{
			return TaskHelpers.CompletedTask;
		}
		return CompletePendingAsync(A_0, true, false);
	}

	internal void GetLock()
	{
		Host.GetLock();
	}

	internal void ReleaseLock()
	{
		Host.ReleaseLock();
	}

	/// <summary>
	/// This reads through the command manager built in the constructor, so the result reflects that
	/// manager's state.
	/// </summary>
	internal CommandContext GetCurrentContext()
	{
		return GetCommandManager().GetCurrentContext();
	}
}
