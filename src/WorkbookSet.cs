using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;
using SpreadsheetGear.Themes;

[DefaultMember("Item")]
internal class 꼖 : IWorkbookSet, IFactoryChild, IDisposable, 낀, IDisposableObject
{
	public override string ToString()
	{
		if (!isDisposed)
		{
			return "IWorkbookSet";
		}
		return "#InvalidIWorkbookSet!";
	}

	public string AltStartupPath
	{
		get
		{
			return altStartupPath;
		}
		set
		{
			VerifyLock();
			altStartupPath = value;
		}
	}

	public event EndCalculateEventHandler EndCalculate;

	public bool BackgroundCalculation
	{
		get
		{
			return backgroundCalculation;
		}
		set
		{
			if (backgroundCalculation != value)
			{
				GetLock();
				backgroundCalculation = value;
				UpdateBackgroundFlag();
				ReleaseLock();
			}
		}
	}

	internal Calculation GetCalculation()
	{
		return GetCalcSettings().calculation;
	}

	Calculation IWorkbookSet.Calculation
	{
		get
		{
			VerifyLock();
			return GetCalcSettings().calculation;
		}
		set
		{
			// Only the three listed modes are accepted. Going from SemiAutomatic to Automatic
			// first notifies the engine.
			if (GetCalculation() != value)
			{
				if (value == Calculation.Manual || value == Calculation.Automatic || value == Calculation.SemiAutomatic)
				{
					EnsureOwnSettings();
					if (value == Calculation.Automatic && GetCalcSettings().calculation == Calculation.SemiAutomatic)
					{
						// V1 calls ChainGroup.셳() (declared nowhere): data tables, left out of the calculation
						// while semi-automatic, are stale, so everything is invalidated (guess).
						((ChainGroup)calcEngine).InvalidateAll();
					}
					GetCalcSettings().calculation = value;
					UpdateBackgroundFlag();
					NotifyChange(WorkbookSetChange.Settings);
					return;
				}
				throw new ArgumentException();
			}
		}
	}

	public bool CalculateBeforeSave
	{
		get
		{
			VerifyLock();
			return GetCalcSettings().recalcOnChange;
		}
		set
		{
			if (CalculateBeforeSave != value)
			{
				EnsureOwnSettings();
				GetCalcSettings().recalcOnChange = value;
				NotifyChange(WorkbookSetChange.Settings);
			}
		}
	}

	public bool CalculationOnDemand
	{
		get
		{
			return calculationOnDemand;
		}
		set
		{
			VerifyLock();
			if (CalculationOnDemand != value)
			{
				calculationOnDemand = value;
				if (value)
				{
					((ChainGroup)calcEngine).MarkDirty();
				}
				NotifyChange(WorkbookSetChange.Settings);
			}
		}
	}

	public CultureInfo Culture
	{
		get
		{
			VerifyLock();
			return GetLocale().GetCultureInfo();
		}
	}

	internal 낀 GetSelf()
	{
		return this;
	}

	/// <summary>
	/// Built lazily. Locale lists come first, then user lists.
	/// </summary>
	internal List<List<string>> GetParsedCustomLists()
	{
		if (parsedCustomLists == null)
		{
			parsedCustomLists = new List<List<string>>(4);
			GetLocale().AddBuiltInCustomLists(this);
			AddCustomLists(customLists);
		}
		return parsedCustomLists;
	}

	/// <summary>
	/// Trailing dots and whitespace are trimmed before matching, keeping at least one character.
	/// The original length is restored in finally, so the caller's buffer is unchanged even on a
	/// throw.
	/// </summary>
	internal void FindCustomList(ref EscapedNameBuffer text, out List<string> foundList, out int foundIndex)
	{
		List<List<string>> list = GetParsedCustomLists();
		int num = text.CharCount();
		while (text.CharCount() > 1)
		{
			char c = text.GetChar(text.CharCount() - 1);
			if (c != '.' && !char.IsWhiteSpace(c))
			{
				break;
			}
			text.Resize(text.CharCount() - 1);
		}
		try
		{
			for (int i = 0; i < list.Count; i++)
			{
				List<string> list2 = list[i];
				for (int j = 0; j < list2.Count; j++)
				{
					string s = list2[j];
					if (GetLocale().EqualsIgnoreCase(ref text, s))
					{
						foundList = list2;
						foundIndex = j;
						return;
					}
				}
			}
			foundList = null;
			foundIndex = 0;
		}
		finally
		{
			text.Resize(num);
		}
	}

	/// <summary>
	/// Nested lists are flattened by recursion, judged by the first element only. Null and empty
	/// entries are skipped, and a list left empty is not added. parsedCustomLists must already
	/// exist.
	/// </summary>
	internal void AddCustomLists(IList lists)
	{
		if (lists != null)
		{
			if (lists.Count != 0)
			{
				if (lists[0] is IList)
				{
					for (int i = 0; i < lists.Count; i++)
					{
						AddCustomLists(lists[i] as IList);
					}
					return;
				}
				List<string> list = new List<string>();
				for (int j = 0; j < lists.Count; j++)
				{
					object obj = lists[j];
					if (obj != null)
					{
						string text = obj.ToString();
						if (text != null && text.Length != 0)
						{
							list.Add(text);
						}
					}
				}
				if (list.Count != 0)
				{
					parsedCustomLists.Add(list);
				}
			}
		}
	}

	public IList CustomLists
	{
		get
		{
			return customLists;
		}
		// Parsing happens at once, so a bad list shows up at assignment.
		set
		{
			customLists = value;
			parsedCustomLists = null;
			GetParsedCustomLists();
		}
	}

	public string DefaultFontName
	{
		get
		{
			return defaultFontName;
		}
		set
		{
			VerifyLock();
			// Setting an explicit name drops the theme font, so the name is what gets used.
			if (value == null || value.Length == 0)
			{
				throw new ArgumentException("Invalid default font name.");
			}
			defaultFontName = value;
			defaultThemeFont = ThemeFont.None;
		}
	}

	/// <summary>
	/// Stored in twentieths of a point. For example 11 → 220 and 10.33 → 207 (rounded).
	/// </summary>
	public double DefaultFontSize
	{
		get
		{
			return (double)defaultFontSize / 20.0;
		}
		set
		{
			VerifyLock();
			defaultFontSize = (int)Math.Round(value * 20.0);
		}
	}

	internal ThemeFont GetDefaultThemeFont()
	{
		return defaultThemeFont;
	}

	public string Experimental
	{
		set
		{
			VerifyLock();
			if (value != null)
			{
				string text = value.ToUpper();
				if (text == "OLEDBOPENXMLWORKAROUND")
				{
					oleDbOpenXmlWorkaround = true;
				}
				else if (text == "NOSHAREDFORMULAS")
				{
					noSharedFormulas = true;
				}
			}
		}
	}

	internal bool IsBlockingThread()
	{
		ICommandManager manager = GetCommandManager();
		return manager != null && !manager.CanBlock();
	}

	public bool HasLock
	{
		get
		{
			return ownerThreadId == AsyncBridge.GetCurrentThreadId();
		}
	}

	IFactory IFactoryChild.Factory
	{
		get
		{
			return GetFactory();
		}
	}

	internal static WorkbookFactory GetFactory()
	{
		return WorkbookFactory.Instance;
	}

	public bool IsTrial
	{
		get
		{
			return IsTrialMode();
		}
	}

	public bool Iteration
	{
		get
		{
			VerifyLock();
			return GetCalcSettings().iteration;
		}
		set
		{
			if (Iteration != value)
			{
				EnsureOwnSettings();
				GetCalcSettings().iteration = value;
				NotifyChange(WorkbookSetChange.Settings);
			}
		}
	}

	public string LibraryPath
	{
		get
		{
			return libraryPath;
		}
		set
		{
			VerifyLock();
			libraryPath = value;
		}
	}

	/// <summary>
	/// Values between 0 and the smallest normal double are stored as 0. Negative values throw. NaN
	/// fails both range tests, so it throws too.
	/// </summary>
	public double MaxChange
	{
		get
		{
			VerifyLock();
			return GetMaxChange();
		}
		set
		{
			if (MaxChange != value)
			{
				if (value <= double.MaxValue)
				{
					if (value >= 2.2250738585072014E-308)
					{
						EnsureOwnSettings();
						GetCalcSettings().maxChange = value;
						NotifyChange(WorkbookSetChange.Settings);
						return;
					}
					if (value >= 0.0)
					{
						EnsureOwnSettings();
						GetCalcSettings().maxChange = 0.0;
						NotifyChange(WorkbookSetChange.Settings);
						return;
					}
				}
				throw new ArgumentException("MaxChange must be a valid number >= 0.0");
			}
		}
	}

	internal double GetMaxChange()
	{
		return GetCalcSettings().maxChange;
	}

	public int MaxColumns
	{
		get
		{
			return 16384;
		}
	}

	public int MaxLicensedColumns
	{
		get
		{
			return 関.줺;
		}
	}

	public int MaxIterations
	{
		get
		{
			VerifyLock();
			return GetCalcSettings().GetMaxIterations();
		}
		set
		{
			if (MaxIterations != value)
			{
				if (value >= 1 && value <= 32767)
				{
					EnsureOwnSettings();
					GetCalcSettings().SetMaxIterations((ushort)value);
					NotifyChange(WorkbookSetChange.Settings);
					return;
				}
				throw new ArgumentException("MaxIterations must be between 1 and 32767.");
			}
		}
	}

	public int MaxRecursions
	{
		get
		{
			VerifyLock();
			return maxRecursions;
		}
		set
		{
			VerifyLock();
			maxRecursions = value;
		}
	}

	public int MaxRows
	{
		get
		{
			return 1048576;
		}
	}

	public int MaxLicensedRows
	{
		get
		{
			return 関.뽔();
		}
	}

	public int MaxWorksheets
	{
		get
		{
			return 65531;
		}
	}

	public bool NeverRecalc
	{
		get
		{
			return neverRecalc;
		}
		set
		{
			VerifyLock();
			if (NeverRecalc != value)
			{
				neverRecalc = value;
				NotifyChange(WorkbookSetChange.Settings);
			}
		}
	}

	public bool ReadObjects
	{
		get
		{
			return readObjects;
		}
		set
		{
			VerifyLock();
			readObjects = value;
		}
	}

	public bool ReadVBA
	{
		get
		{
			return readVba;
		}
		set
		{
			VerifyLock();
			readVba = value;
		}
	}

	ReferenceStyle IWorkbookSet.ReferenceStyle
	{
		get
		{
			VerifyLock();
			return GetCalcSettings().referenceStyle;
		}
		set
		{
			VerifyLock();
			if (GetReferenceStyle() != value)
			{
				if (value != ReferenceStyle.A1 && value != ReferenceStyle.R1C1)
				{
					throw new ArgumentException("Invalid ReferenceStyle");
				}
				EnsureOwnSettings();
				GetCalcSettings().referenceStyle = value;
				NotifyChange(WorkbookSetChange.ReferenceStyle);
			}
		}
	}

	internal FormulaCore.AreaReferencePtg GetAreaReference()
	{
		return areaReference;
	}

	internal void SetCurrentAreaReference(FormulaCore.AreaReferencePtg value)
	{
		areaReference = value;
	}

	internal OpenXmlPackage GetOpenXmlPackage()
	{
		return openXmlPackage;
	}

	internal void SetCurrentPackage(OpenXmlPackage value)
	{
		openXmlPackage = value;
	}

	internal ReferenceStyle GetReferenceStyle()
	{
		return GetCalcSettings().referenceStyle;
	}

	public int SheetsInNewWorkbook
	{
		get
		{
			return sheetsInNewWorkbook;
		}
		set
		{
			EnsureLicensed(typeof(꼖), ProductKind.Default);
			VerifyLock();
			関.쎒(value);
			sheetsInNewWorkbook = value;
		}
	}

	public string StartupPath
	{
		get
		{
			return startupPath;
		}
		set
		{
			VerifyLock();
			startupPath = value;
		}
	}

	internal string GetUserName()
	{
		return userName ?? GetCommandManager()?.GetDefaultUserName();
	}

	internal void SetUserName(string value)
	{
		userName = value;
	}

	string IWorkbookSet.UserName
	{
		get
		{
			VerifyLock();
			return GetUserName();
		}
		set
		{
			VerifyLock();
			SetUserName(value);
		}
	}

	internal WorkbookCollection GetWorkbooks()
	{
		return workbookCollection;
	}

	IWorkbooks IWorkbookSet.Workbooks
	{
		get
		{
			return workbookCollection;
		}
	}

	public void Add(Function customFunction)
	{
		VerifyLock();
		calcEngine.RegisterFunction(customFunction);
	}

	[Conditional("DEBUG")]
	internal void DebugCheck()
	{
	}

	[Conditional("DEBUG")]
	internal void DebugVerify()
	{
	}

	public void BeginUpdate()
	{
		AcquireLock();
		updateCount++;
		activeCommandManager = default(ICommandManager);
	}

	public void Calculate()
	{
		VerifyLock();
		calcEngine.Calculate(HasLock && BackgroundCalculation && GetCalculation() != Calculation.Manual, false);
	}

	public void CalculateFull()
	{
		VerifyLock();
		CalculateFullInternal(false);
	}

	internal void CalculateFullInternal(bool rebuild)
	{
		calcEngine.CalculateFull(HasLock && BackgroundCalculation && GetCalculation() != Calculation.Manual, rebuild);
	}

	public void CalculateFullRebuild()
	{
		VerifyLock();
		calcEngine.CalculateRebuild();
	}

	public void RunCalculation()
	{
		VerifyLock();
		calcEngine.CalculatePending(false);
	}

	internal void VerifyLock()
	{
		if (requiresLock && !HasLock)
		{
			ThrowNoLock();
		}
	}

	private bool NeedsLock()
	{
		return requiresLock && !HasLock;
	}

	[Conditional("DEBUG")]
	internal void DebugVerifyLock(bool check = true)
	{
		if (check && requiresLock && !HasLock)
		{
			ThrowNoLock();
		}
	}

	internal static void ThrowNoLock()
	{
		throw new InvalidOperationException(getLockRequiredMessage);
	}

	/// <summary>
	/// A lock is required only with an attached command manager, background calculation on and mode
	/// not Manual. Call this after any change to those three.
	/// </summary>
	internal void UpdateBackgroundFlag()
	{
		requiresLock = (commandManager != null && backgroundCalculation && GetCalcSettings().calculation != Calculation.Manual);
	}

	internal bool IsFlagSet()
	{
		return flagSet;
	}

	internal void SetFlag()
	{
		flagSet = true;
	}

	internal void Schedule(CellVisitor item)
	{
		calcEngine.ApplyToAll(item);
	}

	internal void Schedule(ChainLinkVisitor item)
	{
		calcEngine.ApplyToAll(item);
	}

	internal void ForEachCell(Action<CellColumn> action)
	{
		for (int i = 0; i < GetWorksheetCount(); i++)
		{
			Workbook workbook = GetWorksheets()[i];
			for (int j = 0; j < workbook.GetSheetCountInternal(); j++)
			{
				Worksheet sheet = workbook.GetSheet(j);
				for (int k = 0; k < ((CellTable)sheet).GetColumnCount(); k++)
				{
					CellColumn obj = ((CellTable)sheet).GetColumn(k);
					action(obj);
				}
			}
		}
	}

	internal void AddPendingItem(IPendingItem item)
	{
		pendingItems.Add(item);
	}

	internal void ProcessPendingItems()
	{
		flagSet = false;
		int count = pendingItems.Count;
		if (count != 0)
		{
			for (int i = 0; i < count; i++)
			{
				pendingItems[i].RunPendingWork();
			}
			pendingItems.Clear();
		}
	}

	/// <summary>
	/// If a lock is required, or background calculation is queued or running, the lock is acquired
	/// first. That acquire requests cancellation and waits, so the engine is not torn down
	/// mid-calculation.
	/// </summary>
	public void Dispose()
	{
		if (!isDisposed)
		{
			if (NeedsLock() || lockState != LockState.Idle)
			{
				AcquireLock();
				try
				{
					DisposeCore();
					return;
				}
				finally
				{
					ReleaseLockInternal();
				}
			}
			VerifyLock();
			DisposeCore();
		}
	}

	internal void AttachExternalLink(꼖 source)
	{
		IWorkbookSetLink link = source.externalLink;
		if (link != null)
		{
			link.Attach(this);
		}
	}

	private void DisposeCore()
	{
		isDisposing = true;
		calcEngine.ShutdownExec();
		workbookCollection.CloseAll();
		NotifyChange(WorkbookSetChange.Disposed);
		if (renderCache != null)
		{
			renderCache.ClearCache();
			renderCache = null;
		}
		IDisposable disposable = externalLink as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
			externalLink = null;
		}
		workbooks = null;
		workbookCollection.Detach();
		workbookCollection = null;
		ICommandManager manager = commandManager;
		activeCommandManager = commandManager = null;
		if (manager != null)
		{
			manager.Detach();
		}
		isDisposed = true;
	}

	/// <summary>
	/// The active command manager is restored only when the outermost update ends.
	/// </summary>
	public void EndUpdate()
	{
		if (updateCount == 0 || !HasLock)
		{
			throw new InvalidOperationException("EndUpdate() without matching preceding BeginUpdate().");
		}
		int num = updateCount - 1;
		updateCount = num;
		if (num == 0)
		{
			activeCommandManager = commandManager;
			if (activeCommandManager != null)
			{
				activeCommandManager.OnUpdateEnded();
			}
		}
		ReleaseLockInternal();
	}

	/// <summary>
	/// Trims the array to the live count before per-workbook cleanup.
	/// </summary>
	public void GC()
	{
		VerifyLock();
		sheetRegistry.Compact();
		calcEngine.TrimCaches();
		if (workbookCount < workbooks.Length)
		{
			Array.Resize(ref workbooks, workbookCount);
		}
		foreach (Workbook workbook in workbooks)
		{
			workbook.TrimTables();
		}
	}

	/// <summary>
	/// Shares addressBuffer with the other formatters, so the result must be turned into a string
	/// before the next call.
	/// </summary>
	public string GetAddress(int row, int col)
	{
		VerifyLock();
		addressBuffer.Resize(0);
		関.쑇(row, col);
		AppendCellAddress(new CellAddress(row, col), 0, 0, false, false, false, false, ReferenceStyle.A1, ref addressBuffer);
		return addressBuffer.ToString();
	}

	string IWorkbookSet.GetAddress(int row1, int column1, int row2, int column2, int baseRow, int baseColumn, bool rowAbsolute1, bool columnAbsolute1, bool rowAbsolute2, bool columnAbsolute2, bool forceRange, ReferenceStyle referenceStyle)
	{
		VerifyLock();
		addressBuffer.Resize(0);
		関.쀉(row1, column1, row2, column2);
		関.쑇(baseRow, baseColumn);
		AppendRangeAddress(row1, column1, row2, column2, baseRow, baseColumn, rowAbsolute1, columnAbsolute1, rowAbsolute2, columnAbsolute2, forceRange, false, referenceStyle, ref addressBuffer);
		return addressBuffer.ToString();
	}

	/// <summary>
	/// Returns the shared buffer itself, which the next address call on this set overwrites.
	/// </summary>
	internal EscapedNameBuffer GetRangeAddress(int row1, int column1, int row2, int column2)
	{
		addressBuffer.Resize(0);
		AppendRangeAddress(row1, column1, row2, column2, 0, 0, false, false, false, false, false, true, ReferenceStyle.A1, ref addressBuffer);
		return addressBuffer;
	}

	internal EscapedNameBuffer GetCellAddress(CellAddress cell)
	{
		addressBuffer.Resize(0);
		AppendCellReference(cell.GetRow(), cell.GetColumn(), 0, 0, false, false, false, false, ReferenceStyle.A1, ref addressBuffer);
		return addressBuffer;
	}

	internal string GetSheetName(Worksheet sheet, bool includeWorkbook)
	{
		addressBuffer.Resize(0);
		AppendSheetName(sheet, includeWorkbook, ref addressBuffer);
		return addressBuffer.ToString();
	}

	internal void AppendSheetName(Worksheet sheet, bool includeWorkbook, ref EscapedNameBuffer buffer)
	{
		int workbookStart = 0;
		int workbookLength = 0;
		int start = buffer.CharCount();
		if (includeWorkbook)
		{
			buffer.삾('[');
			workbookStart = buffer.CharCount();
			buffer.식(sheet.ckd.Name);
			workbookLength = buffer.CharCount() - workbookStart;
			buffer.삾(']');
		}
		int sheetStart = buffer.CharCount();
		buffer.식(sheet.Name);
		int sheetLength = buffer.CharCount() - sheetStart;
		if (FormulaCore.NeedsQuoting(GetLocale(), ref buffer, workbookStart, workbookLength, true) || FormulaCore.NeedsQuoting(GetLocale(), ref buffer, sheetStart, sheetLength, false))
		{
			buffer.QuoteRange(start, buffer.CharCount() - start, '\'');
		}
		buffer.삾(GetLocale().eyz);
	}

	private void DetachLockOwner()
	{
		lock (this)
		{
			suspendedOwnerThreadId = ownerThreadId;
			ownerThreadId = int.MinValue + 1;
		}
	}

	private void ClaimLockOwner()
	{
		lock (this)
		{
			ownerThreadId = AsyncBridge.GetCurrentThreadId();
		}
	}

	private void ReleaseClaim(int previousOwner)
	{
		lock (this)
		{
			ownerThreadId = int.MinValue + 1;
		}
	}

	/// <summary>
	/// Clears the suspended marker before taking ownership back. Otherwise AcquireLock would keep
	/// treating this thread as forbidden.
	/// </summary>
	private Task ReacquireLockAsync(LockedObject owner)
	{
		lock (this)
		{
			suspendedOwnerThreadId = int.MinValue;
			ownerThreadId = AsyncBridge.GetCurrentThreadId();
		}
		return GetCommandManager().TakeLockBack(owner);
	}

	/// <summary>
	/// Runs func on a pool thread while the lock stays counted as held. The calling thread gives up
	/// ownership and the worker claims it. In finally, ownership returns to the current thread and
	/// is re-synchronised through the command manager, even if func throws.
	/// </summary>
	internal async Task<T> RunUnlockedAsync<T>(LockedObject owner, Func<T> func)
	{
		int previousOwner = ownerThreadId;
		DetachLockOwner();
		try
		{
			return await TaskHelpers.Track<T>(owner, Task.Run<T>(() =>
			{
				ClaimLockOwner();
				try
				{
					return func();
				}
				finally
				{
					ReleaseClaim(previousOwner);
				}
			}));
		}
		finally
		{
			await TaskHelpers.Track(owner, ReacquireLockAsync(owner));
		}
	}

	internal async Task RunUnlockedAsync(LockedObject owner, Action action)
	{
		int previousOwner = ownerThreadId;
		DetachLockOwner();
		try
		{
			await TaskHelpers.Track(owner, Task.Run(() =>
			{
				ClaimLockOwner();
				try
				{
					action();
				}
				finally
				{
					ReleaseClaim(previousOwner);
				}
			}));
		}
		finally
		{
			await TaskHelpers.Track(owner, ReacquireLockAsync(owner));
		}
	}

	internal void RunBlocking(Action action)
	{
		AsyncBridge.RunWithContext(action);
	}

	private void WaitForTask(Task task)
	{
		AsyncBridge.WaitFor(task);
	}

	internal void Wait(Task task)
	{
		WaitForTask(task);
	}

	internal T Wait<T>(Task<T> task)
	{
		WaitForTask(task);
		return task.Result;
	}

	private TaskCompletionSource<int> CreateCompletionSource()
	{
		return new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
	}

	/// <summary>
	/// Async counterpart of AcquireLock. The first pass waits lockRetryMs before queueing for real.
	/// If the queue was empty on that pass, it completes its own entry after the delay, so the loop
	/// retries instead of waiting for a release that may never come. retryDelay then drops to 0,
	/// and later passes take the lock at once or wait on the completion.
	/// </summary>
	internal async Task AcquireLockAsync()
	{
		int retryDelay = lockRetryMs;
		LockWaiter waiter = null;
		while (true)
		{
			bool signalAfterDelay = false;
			TaskCompletionSource<int> completion = null;
			int threadId = AsyncBridge.GetCurrentThreadId();
			lock (this)
			{
				if (lockCount == 0)
				{
					if (waiter != null)
					{
						waiter.ClearCompletion();
						waiters.RemoveFirst();
						lockCount = 1;
						ownerThreadId = threadId;
						return;
					}
					if (waiters.IsEmpty())
					{
						if (retryDelay == 0)
						{
							lockCount = 1;
							ownerThreadId = threadId;
							return;
						}
						signalAfterDelay = true;
					}
				}
				else if (ownerThreadId == threadId)
				{
					lockCount++;
					return;
				}
				completion = CreateCompletionSource();
				waiter = waiters.Enqueue();
				waiter.Set(completion, threadId, IsBlockingThread());
				RequestCancel();
			}
			if (retryDelay != 0)
			{
				await TaskHelpers.Track(true, Task.Delay(retryDelay));
				retryDelay = 0;
				if (signalAfterDelay)
				{
					completion.SetResult(0);
				}
			}
			await TaskHelpers.Track<int>(true, completion.Task);
		}
	}

	internal Task RunAsync(LockedObject owner, Action action)
	{
		if (!owner.ThreadBound)
		{
			action();
			return TaskHelpers.CompletedTask;
		}
		return RunUnlockedAsync(owner, action);
	}

	internal Task<T> RunAsync<T>(LockedObject owner, Func<T> func)
	{
		if (owner.ThreadBound)
		{
			return RunUnlockedAsync<T>(owner, func);
		}
		return TaskHelpers.FromResult<T>(func());
	}

	private void RequestCancel()
	{
		if (IsRunning())
		{
			lockState = LockState.CancelRequested;
			if (calcEngine.Tracker != null)
			{
				calcEngine.Tracker.RequestCancel();
			}
		}
	}

	public void GetLock()
	{
		AcquireLock();
	}

	public void WithLock(Action action)
	{
		AcquireLock();
		try
		{
			action();
		}
		finally
		{
			ReleaseLockInternal();
		}
	}

	public TResult WithLock<TResult>(Func<TResult> func)
	{
		AcquireLock();
		TResult result;
		try
		{
			result = func();
		}
		finally
		{
			ReleaseLockInternal();
		}
		return result;
	}

	/// <summary>
	/// Reentrant, queue-fair lock. The owning thread only bumps lockCount. Any other caller joins
	/// the waiters queue and sleeps on its own LockWaiter object until FinishRelease pulses it. It
	/// then loops back and takes the lock only once lockCount is 0 again.
	/// </summary>
	internal void AcquireLock()
	{
		int threadId = AsyncBridge.GetCurrentThreadId();
		LockWaiter waiter = null;
		LockWaiter previous = null;
		while (true)
		{
			lock (this)
			{
				if (lockCount == 0)
				{
					if (waiter != null)
					{
						waiter.ClearCompletion();
						waiters.RemoveFirst();
						lockCount = 1;
						ownerThreadId = threadId;
						break;
					}
					// A command-owning set refuses a blocking acquire that could never be
					// satisfied. That covers the thread whose ownership RunUnlockedAsync has
					// suspended, a thread that already has a blocking entry queued, and a thread
					// that IsBlockingThread reports as blocking. Waiting in any of these cases
					// would deadlock, so it throws instead.
					if (IsCommandOwner())
					{
						bool forbidden = false;
						if (threadId == suspendedOwnerThreadId)
						{
							forbidden = true;
						}
						if (!waiters.IsEmpty())
						{
							int index = waiters.GetHead();
							do
							{
								LockWaiter queued = waiters.GetItems()[index];
								if (queued.threadId == threadId && queued.isBlocking)
								{
									forbidden = true;
									break;
								}
							}
							while (waiters.MoveNext(ref index));
						}
						if (IsBlockingThread())
						{
							forbidden = true;
						}
						if (forbidden)
						{
							throw new InvalidOperationException("GetLock should not be called on this thread.  Consider using WorkbookView.WithLockedWorkbookViewAsync or wrapping the calling code in System.Threading.Tasks.Task.Run.");
						}
					}
					// With nobody queued the lock is free to take at once. If others are queued,
					// this caller falls through and queues behind them, so a newcomer cannot jump
					// the line.
					if (waiters.IsEmpty())
					{
						lockCount = 1;
						ownerThreadId = threadId;
						break;
					}
				}
				else if (ownerThreadId == threadId)
				{
					lockCount++;
					break;
				}
				// Asks any running background calculation to stop, so the current holder releases
				// the lock sooner.
				RequestCancel();
				waiter = waiters.Enqueue();
				waiter.Set(threadId, false);
				int position = waiters.GetHead();
				LockWaiter[] queue = waiters.GetItems();
				do
				{
					LockWaiter queued = queue[position];
					if (queued == waiter)
					{
						break;
					}
					// If this thread already has an older entry in the queue, that entry is
					// removed and reused. A thread therefore never holds two places in the line.
					if (queued.threadId == threadId)
					{
						previous = queued;
						waiters.RemoveAt(position);
						break;
					}
				}
				while (waiters.MoveNext(ref position));
				if (previous != null && !previous.isWaiting)
				{
					previous.isWaiting = true;
					continue;
				}
				waiter.isWaiting = true;
			}
			// isWaiting is checked under the waiter's monitor. FinishRelease clears it under the
			// same monitor, so a pulse sent before Wait is reached is not lost.
			lock (waiter)
			{
				if (waiter.isWaiting)
				{
					Monitor.Wait(waiter);
				}
			}
		}
	}

	/// <summary>
	/// 0 means "not assigned", so the loop skips 0 if the counter ever wraps.
	/// </summary>
	internal long NextUniqueId()
	{
		while (uniqueId == 0L)
		{
			uniqueId = ++idCounter;
		}
		return uniqueId;
	}

	internal void ResetUniqueId()
	{
		uniqueId = 0L;
	}

	private bool RunDeferredActions()
	{
		if (deferredActions.GetCount() != 0)
		{
			for (int i = 0; i < deferredActions.GetCount(); i++)
			{
				deferredActions.GetItem(i)();
			}
			deferredActions.Clear();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs once the last level of the lock is released. If anyone is queued, only the head of the
	/// queue is woken. When this set owns commands and the head waiter is async, it is woken
	/// through its TaskCompletionSource after leaving the monitor; otherwise it is woken by
	/// Monitor.Pulse. With an empty queue, deferred actions run first. Background recalculation is
	/// queued only when nothing else ran, recalculation is actually pending and a lock is required
	/// (requiresLock: callers of the API then hold the lock, VerifyLock), so it never runs beside a
	/// caller that holds none.
	/// </summary>
	private void FinishRelease(bool startBackground, bool pendingWorkLeft)
	{
		TaskCompletionSource<int> taskCompletionSource = null;
		lock (this)
		{
			if (!waiters.IsEmpty())
			{
				LockWaiter next = waiters.GetFirst();
				if (!IsCommandOwner() || (taskCompletionSource = next.completion) == null)
				{
					lock (next)
					{
						Monitor.Pulse(next);
						next.isWaiting = false;
					}
				}
			}
			else if (!RunDeferredActions() && startBackground && requiresLock && lockState == LockState.Idle && calcEngine.HasPendingRecalc() && !calcEngine.IsCalculating())
			{
				TaskHelpers.RunDispose(this);
				lockState = LockState.Queued;
			}
			hasPendingWork = pendingWorkLeft;
			// int.MinValue means no owner. RunUnlockedAsync uses int.MinValue + 1 for "detached",
			// so HasLock is false on every thread while lockCount stays held.
			ownerThreadId = int.MinValue;
			lockCount = 0;
		}
		if (taskCompletionSource != null)
		{
			taskCompletionSource.TrySetResult(0);
		}
	}

	public void ReleaseLock()
	{
		ExitLock(true);
	}

	internal void ReleaseLockInternal()
	{
		ExitLock(true);
	}

	/// <summary>
	/// Dropping to zero may first run a synchronous recalculation. That happens only when
	/// background calculation is off, calculation is not Manual and work is pending, so callers see
	/// up-to-date values after the release.
	/// </summary>
	internal void ExitLock(bool notify)
	{
		if (!HasLock)
		{
			throw new InvalidOperationException("ReleaseLock() called without matching preceding GetLock().");
		}
		int num = lockCount - 1;
		if (num == 0)
		{
			if (!isDisposing && activeCommandManager != null)
			{
				if (!BackgroundCalculation && GetCalculation() != Calculation.Manual && calcEngine.HasPendingRecalc() && !calcEngine.IsCalculating())
				{
					RunCalculation();
				}
				if (notify)
				{
					ICommandManager manager = activeCommandManager;
					if (manager != null)
					{
						manager.OnLockReleased(false);
					}
				}
			}
			// Background calculation is never queued while the set is being disposed.
			FinishRelease(!isDisposing, false);
			return;
		}
		lockCount = num;
	}

	public void Remove(Function customFunction)
	{
		VerifyLock();
		calcEngine.Clear(customFunction);
	}

	/// <summary>
	/// Acquires once, then sets the depth straight to rewindCount instead of acquiring that many
	/// times.
	/// </summary>
	public void RewindLock(int rewindCount)
	{
		if (rewindCount != 0)
		{
			AcquireLock();
			unwoundCount -= rewindCount;
			lockCount = rewindCount;
		}
	}

	internal void ThrowCorruptStream()
	{
		throw new IOException("Corrupt Workbook Stream");
	}

	internal void ThrowIOException(string message)
	{
		throw new IOException(message);
	}

	/// <summary>
	/// Fully releases a lock held to any depth and returns that depth. Pass the depth to RewindLock
	/// to restore it. This is refused inside BeginUpdate/EndUpdate because the update count must
	/// stay balanced. Without the lock it returns 0, and RewindLock(0) does nothing.
	/// </summary>
	public int UnwindLock()
	{
		if (HasLock)
		{
			if (updateCount == 0)
			{
				int num = lockCount;
				unwoundCount += num;
				lockCount = 1;
				ReleaseLockInternal();
				return num;
			}
			throw new InvalidOperationException("SpreadsheetGear.IWorkbookSet.UnwindLock cannot be called after calling IWorkbookSet.BeginUpdate and before calling IWorkbookSet.EndUpdate.");
		}
		return 0;
	}

	internal 꼖() : this(WorkbookCulture.Default)
	{
	}

	internal 꼖(CultureInfo culture) : this(WorkbookCulture.FromCultureInfo(culture))
	{
	}

	internal 꼖(WorkbookCulture locale)
	{
		sheetRegistry = new CellColumn.ChainLink.FreeList(this);
		deferredActions.Initialize();
		waiters.Initialize();
		localeInfo = locale;
		localeId = locale.GetLcid();
		primaryFontName = tertiaryFontName = "Tahoma";
		primaryFontSize = 180;
		secondaryFontName = "Segoe UI";
		secondaryFontSize = 160;
		// The locale decides the default font. Only the default branch uses the minor theme font;
		// the listed locales use a fixed face.
		switch (localeId)
		{
			case 2052:
				defaultFontName = primaryFontName = tertiaryFontName = "SimSun";
				defaultFontSize = 240;
				defaultThemeFont = ThemeFont.None;
				break;
			case 1041:
				defaultFontName = primaryFontName = secondaryFontName = "游ゴシック";
				defaultFontSize = 220;
				defaultThemeFont = ThemeFont.None;
				try
				{
					// Outside a Japanese UI culture the Latin face name is used. If reading the
					// culture fails, the name set just above is kept.
					if (CultureInfo.CurrentUICulture.LCID != 1041)
					{
						defaultFontName = primaryFontName = secondaryFontName = "Yu Gothic";
					}
				}
				catch
				{
				}
				break;
			case 1042:
				defaultFontName = primaryFontName = secondaryFontName = "Malgun Gothic";
				defaultFontSize = 220;
				defaultThemeFont = ThemeFont.None;
				break;
			default:
				defaultFontName = "Calibri";
				defaultFontSize = 220;
				defaultThemeFont = ThemeFont.Minor;
				break;
		}
		calcEngine = new CalcEngine(this);
		maxRecursions = 1024;
		workbookCollection = new WorkbookCollection(this);
		altStartupPath = libraryPath = startupPath = "";
		calculationOnDemand = false;
		formulaBuffer = new EscapedNameBuffer(29);
		sheetsInNewWorkbook = 1;
		addressBuffer = new EscapedNameBuffer(127);
		formatOutput = default(NumberFormat.FormatOutput);
		formatOutput.Reset();
		readObjects = defaultReadObjects;
		readVba = defaultReadVba;
		SetCalcSettings(defaultSettings);
		workbooks = emptyWorkbooks;
		UpdateBackgroundFlag();
	}

	internal Workbook GetWorkbook(int index)
	{
		return workbooks[index];
	}

	internal Workbook FindWorkbook(EscapedNameBuffer name)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, true))
			{
				return workbook;
			}
		}
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, false))
			{
				return workbook;
			}
		}
		return null;
	}

	internal Workbook FindWorkbook(string name)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, true))
			{
				return workbook;
			}
		}
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, false))
			{
				return workbook;
			}
		}
		return null;
	}

	internal Workbook FindWorkbook(TextCursor name)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, true))
			{
				return workbook;
			}
		}
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			if (workbook.MatchesName(name, false))
			{
				return workbook;
			}
		}
		return null;
	}

	internal ICommandManager GetCommandManager()
	{
		return commandManager;
	}

	/// <summary>
	/// Only one command manager may be attached at a time. While inside BeginUpdate, the active
	/// manager stays null until EndUpdate.
	/// </summary>
	internal void SetCommandManager(ICommandManager manager)
	{
		ICommandManager previous = commandManager;
		if (previous != null && manager != null)
		{
			throw new Exception("Unable to attach workbook set to multiple command managers.");
		}
		activeCommandManager = commandManager = manager;
		SetCommandOwner(manager != null && manager.IsOwner);
		if (updateCount != 0)
		{
			activeCommandManager = null;
		}
		UpdateBackgroundFlag();
		if (previous != null)
		{
			previous.Detach();
		}
	}

	internal bool IsSupported()
	{
		return true;
	}

	internal string GetPrimaryFontName()
	{
		return primaryFontName;
	}

	internal int GetPrimaryFontSize()
	{
		return primaryFontSize;
	}

	internal string GetSecondaryFontName()
	{
		return secondaryFontName;
	}

	internal int GetSecondaryFontSize()
	{
		return secondaryFontSize;
	}

	internal string GetTertiaryFontName()
	{
		return tertiaryFontName;
	}

	internal int GetDefaultFontSizeTwips()
	{
		return defaultFontSize;
	}

	internal ICommandManager GetActiveCommandManager()
	{
		return activeCommandManager;
	}

	internal bool IsDefaultSettings()
	{
		return GetCalcSettings() == defaultSettings;
	}

	internal Worksheet.CellRange.RangeNode GetChangeListener()
	{
		return changeListener;
	}

	internal void SetChangeListener(Worksheet.CellRange.RangeNode listener)
	{
		changeListener = listener;
	}

	internal void NotifyFormulaChanged(Worksheet sheet, int row, int column, int count, FormulaCore.Formula2 formula)
	{
		if (changeListener != null)
		{
			changeListener.SaveConditionalFormat(sheet, row, column, count, formula);
		}
	}

	internal void OnFormulaChanged(FormulaCore.IFormulaOwner name, FormulaCore.Formula2 formula)
	{
		if (changeListener != null)
		{
			changeListener.SaveValidation(this, name, formula);
		}
	}

	internal void NotifyCellChanged(Worksheet sheet, int row, int column)
	{
		if (changeListener != null)
		{
			CellColumn.Probe probe = default(CellColumn.Probe);
			((CellTable)sheet).뽔(ref probe, row, column);
			changeListener.SaveHyperlink(sheet, row, column, ref probe);
		}
	}

	internal string GetCalcStatusText()
	{
		if (calcEngine.HasPendingRecalc())
		{
			return "Calculate";
		}
		return "Ready";
	}

	internal Workbook[] GetWorksheets()
	{
		return workbooks;
	}

	internal int GetWorksheetCount()
	{
		return workbookCount;
	}

	/// <summary>
	/// Grows by 1.75x, with at least one new slot. For example 0 → 1, 1 → 2, 4 → 7. The engine is
	/// given the new array after every add.
	/// </summary>
	internal void AddWorkbook(Workbook workbook)
	{
		if (workbookCount == workbooks.Length)
		{
			Workbook[] grown = new Workbook[Math.Max((int)(workbooks.Length * 1.75), workbookCount + 1)];
			global::ArrayUtil.Copy(workbooks, 0, grown, 0, workbookCount);
			workbooks = grown;
		}
		workbooks[workbookCount++] = workbook;
		CalcEngine engine = calcEngine;
		engine.SetChildren(workbooks, workbookCount);
		// V1 calls CalcEngine.쳃() and 풊() here (declared nowhere): the new workbook's chains must be
		// reached by the next flush and calculation, so the pending and dirty marks are set up the
		// tree (ChainGroup.MarkPending and ChainGroup.MarkDirtyToRoot; guess).
		engine.MarkPending();
		engine.MarkDirtyToRoot();
	}

	internal void BroadcastChange(Workbook workbook, int index)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].OnSheetMoved(workbook, index);
		}
	}

	internal void BroadcastRemoval(Workbook workbook, int first, int last)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].OnSheetsRemoved(workbook, first, last);
		}
	}

	internal void BroadcastInsertion(Workbook workbook, int first, int count)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].OnSheetsInserted(workbook, first, count);
		}
	}

	internal bool ContainsWorkbook(IWorkbook workbook)
	{
		for (int i = 0; i < GetWorksheetCount(); i++)
		{
			if (workbooks[i] == workbook)
			{
				return true;
			}
		}
		return false;
	}

	internal static void CheckLicense()
	{
		if (!isSignatureValid)
		{
			throw new InvalidProgramException();
		}
		if (licenseError != null)
		{
			throw new InvalidProgramException("\nSpreadsheetGear:  " + licenseError);
		}
		if (!isLicensed && (!isRestricted || !isTrialLicense) && !isExpired)
		{
			throw new InvalidProgramException("\n" + evaluationExpiredMessage + "\n");
		}
	}

	internal void BroadcastFormulaUpdate(FormulaCore.FormulaAdjuster update)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].ApplyFormulaUpdate(update);
		}
	}

	internal void AppendCellAddress(CellAddress cell, int baseRow, int baseColumn, bool rowAbsolute, bool columnAbsolute, bool omitRow, bool omitColumn, ReferenceStyle style, ref EscapedNameBuffer buffer)
	{
		if (cell.IsDeleted())
		{
			buffer.식(GetLocale().ErrorText(ValueError.Ref));
			return;
		}
		AppendCellReference(cell.GetRow(), cell.GetColumn(), baseRow, baseColumn, rowAbsolute, columnAbsolute, omitRow, omitColumn, style, ref buffer);
	}

	/// <summary>
	/// In R1C1, a relative part is written as a bracketed offset from the base. A zero offset is
	/// omitted. For example, row 5 with base 3 gives R[2]; row 3 with base 3 gives R. Absolute
	/// parts are written one-based.
	/// </summary>
	internal void AppendCellReference(int row, int column, int baseRow, int baseColumn, bool rowAbsolute, bool columnAbsolute, bool omitRow, bool omitColumn, ReferenceStyle style, ref EscapedNameBuffer buffer)
	{
		if (style == ReferenceStyle.A1)
		{
			if (!omitColumn)
			{
				if (columnAbsolute)
				{
					buffer.삾(GetLocale().AbsoluteMarker);
				}
				AppendColumnName(column, ref buffer);
			}
			if (!omitRow)
			{
				if (rowAbsolute)
				{
					buffer.삾(GetLocale().AbsoluteMarker);
				}
				buffer.AppendInteger(row + 1);
			}
		}
		else
		{
			if (!omitRow)
			{
				buffer.삾(GetLocale().RowPrefix);
				if (rowAbsolute)
				{
					buffer.AppendInteger(row + 1);
				}
				else if (row != baseRow)
				{
					buffer.삾('[');
					buffer.AppendInteger(row - baseRow);
					buffer.삾(']');
				}
			}
			if (!omitColumn)
			{
				buffer.삾(GetLocale().ColumnPrefix);
				if (columnAbsolute)
				{
					buffer.AppendInteger(column + 1);
					return;
				}
				if (column != baseColumn)
				{
					buffer.삾('[');
					buffer.AppendInteger(column - baseColumn);
					buffer.삾(']');
				}
			}
		}
	}

	internal void AppendAreaAddress(GridRect area, int baseRow, int baseColumn, bool firstRowAbsolute, bool firstColumnAbsolute, bool lastRowAbsolute, bool lastColumnAbsolute, bool forceRange, ReferenceStyle style, ref EscapedNameBuffer buffer)
	{
		bool wholeRows = area.SpansAllColumns && firstColumnAbsolute == lastColumnAbsolute;
		bool wholeColumns = !wholeRows && area.SpansAllRows && firstRowAbsolute == lastRowAbsolute;
		AppendCellAddress(area.Min, baseRow, baseColumn, firstRowAbsolute, firstColumnAbsolute, wholeColumns, wholeRows, style, ref buffer);
		if ((forceRange && (style == ReferenceStyle.A1 || !(wholeColumns | wholeRows))) || (area.IsRange && (style == ReferenceStyle.A1 || !(wholeColumns | wholeRows) || (wholeRows ? area.RowCount : area.ColumnCount) > 1)))
		{
			buffer.삾(GetLocale().RangeSeparator);
			AppendCellAddress(area.Max, baseRow, baseColumn, lastRowAbsolute, lastColumnAbsolute, wholeColumns, wholeRows, style, ref buffer);
		}
	}

	/// <summary>
	/// A span over every column (0..16383) or every row (0..1048575) with matching absolute flags
	/// is written as whole rows or columns, for example 1:1. noWholeLines disables this. In R1C1, a
	/// single whole row or column is written without the second half.
	/// </summary>
	internal void AppendRangeAddress(int row1, int column1, int row2, int column2, int baseRow, int baseColumn, bool rowAbsolute1, bool columnAbsolute1, bool rowAbsolute2, bool columnAbsolute2, bool forceRange, bool noWholeLines, ReferenceStyle style, ref EscapedNameBuffer buffer)
	{
		bool wholeRows = false;
		bool wholeColumns = false;
		if (!noWholeLines)
		{
			wholeRows = column1 == 0 && column2 == 16383 && columnAbsolute1 == columnAbsolute2;
			wholeColumns = !wholeRows && row1 == 0 && row2 == 1048575 && rowAbsolute1 == rowAbsolute2;
		}
		AppendCellReference(row1, column1, baseRow, baseColumn, rowAbsolute1, columnAbsolute1, wholeColumns, wholeRows, style, ref buffer);
		if ((forceRange && (style == ReferenceStyle.A1 || !(wholeColumns | wholeRows))) || ((row1 != row2 || column1 != column2) && (style == ReferenceStyle.A1 || !(wholeColumns | wholeRows) || (wholeRows ? row2 - row1 : column2 - column1) != 0)))
		{
			buffer.삾(GetLocale().RangeSeparator);
			AppendCellReference(row2, column2, baseRow, baseColumn, rowAbsolute2, columnAbsolute2, wholeColumns, wholeRows, style, ref buffer);
		}
	}

	internal string GetColumnName(int column)
	{
		addressBuffer.Resize(0);
		AppendColumnName(column, ref addressBuffer);
		return addressBuffer.ToString();
	}

	/// <summary>
	/// Zero-based column index to letters. For example 0 → A, 25 → Z, 26 → AA, 701 → ZZ, 702 → AAA,
	/// 16383 → XFD. Three-letter names start at 702 = 26 + 26*26.
	/// </summary>
	internal static void AppendColumnName(int column, ref EscapedNameBuffer buffer)
	{
		bool hasThirdLetter = false;
		if (column >= 702)
		{
			int first = (column - 26) / 676;
			buffer.삾((char)(first + 65 - 1));
			column -= first * 676;
			hasThirdLetter = true;
		}
		if (column >= 26)
		{
			int second = column / 26;
			buffer.삾((char)(second + 65 - 1));
			column -= second * 26;
		}
		else if (hasThirdLetter)
		{
			buffer.삾('A');
		}
		buffer.삾((char)(column + 65));
	}

	internal RenderDevice GetRenderCache(RenderDevice current, Workbook workbook, bool option, int level)
	{
		DefaultHandler factory = DefaultHandler.Instance;
		FontRecord styles = workbook.GetDefaultFont();
		if (factory.DeviceFits(current, option, level, styles))
		{
			return current;
		}
		if (factory.DeviceFits(renderCache, option, level, styles))
		{
			return renderCache;
		}
		renderCache = factory.CreateDevice();
		renderCache.InitializeDevice(this, styles, option, level);
		return renderCache;
	}

	internal WorkbookCulture GetLocale(int lcid)
	{
		if (lcid == localeId)
		{
			return GetLocale();
		}
		try
		{
			WorkbookCulture locale = WorkbookCulture.FromLcid(lcid);
			if (locale != null)
			{
				return locale;
			}
		}
		catch (Exception)
		{
		}
		return GetLocale();
	}

	/// <summary>
	/// Any EndCalculate handler exception is swallowed, so the command manager is always notified.
	/// </summary>
	internal void RaiseEndCalculate(CalculationEndReason reason)
	{
		if (reason == CalculationEndReason.숨)
		{
			isRecalcRequested = false;
		}
		if (EndCalculate != null)
		{
			try
			{
				EndCalculate(this, (IsRunning() || IsCancelRequested()) ? EndCalculateEventArgs.BackgroundThread : EndCalculateEventArgs.OtherThread);
			}
			catch
			{
			}
		}
		if (activeCommandManager != null)
		{
			activeCommandManager.猇(reason);
		}
	}

	internal void NotifyChange(WorkbookSetChange change)
	{
		if (activeCommandManager != null)
		{
			activeCommandManager.繗(change);
		}
	}

	/// <summary>
	/// The workbook must be in the set. The search runs from the end and shifts later entries down
	/// to keep the array dense.
	/// </summary>
	internal void RemoveWorkbook(Workbook workbook)
	{
		int index = workbookCount - 1;
		while (workbooks[index] != workbook)
		{
			index--;
		}
		for (; index + 1 < workbookCount; index++)
		{
			workbooks[index] = workbooks[index + 1];
		}
		workbookCount--;
		workbooks[workbookCount] = null;
		calcEngine.SetChildren(workbooks, workbookCount);
		if (workbookCount == 0)
		{
			// With no workbooks left, the set reverts to the shared default settings.
			SetCalcSettings(defaultSettings);
			UpdateBackgroundFlag();
		}
	}

	[Conditional("DEBUG")]
	internal void DebugTrace()
	{
	}

	[Conditional("DEBUG")]
	internal void DebugTrace2()
	{
	}

	[Conditional("DEBUG")]
	internal void DebugTrace3()
	{
	}

	internal void RestoreCalculation(Calculation calculation)
	{
		if (BackgroundCalculation)
		{
			GetCalcSettings().calculation = calculation;
			UpdateBackgroundFlag();
		}
	}

	internal Calculation SuspendCalculation()
	{
		Calculation calculation = GetCalcSettings().calculation;
		if (BackgroundCalculation)
		{
			EnsureOwnSettings();
			GetCalcSettings().calculation = Calculation.Manual;
			UpdateBackgroundFlag();
		}
		return calculation;
	}

#if CALC_UNCALLED_READABLE
	// Uncalled; 坪.뽔(坪) (a workbook told of another one) has no body in any build.
	internal void NotifyWorkbooks(坪 workbook)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].뽔(workbook);
		}
	}
#endif

	/// <summary>
	/// Whether the set keeps data validations when it reads a file (the validations list's XML and
	/// BIFF readers ask it; otherwise they skip them). No build holds a body or a setter: always on.
	/// </summary>
	internal bool fne()
	{
		return true;
	}

#if CALC_UNCALLED_READABLE
	// Uncalled; 坪.ResetSheetsState has no body in any build.
	internal void ResetAllWorkbooks()
	{
		for (int i = 0; i < workbookCount; i++)
		{
			workbooks[i].ResetSheetsState();
		}
	}
#endif

	/// <summary>
	/// Double-checked so the parse runs once per process. The signature counts as valid only if the
	/// name length, the 8-byte token and the checksum product all match. Otherwise CheckLicense
	/// throws.
	/// </summary>
	internal static void VerifyAssemblySignature()
	{
		if (licenseChecked)
		{
			return;
		}
		lock (typeof(꼖))
		{
			if (licenseChecked)
			{
				return;
			}
			string[] parts = AssemblyInfo<꼖>.HostAssembly.FullName.Split(',', StringSplitOptions.None);
			string assemblyName = parts[0];
			string version = "";
			byte[] publicKeyToken = new byte[0];
			foreach (string part in parts)
			{
				if (part.Contains("Version="))
				{
					version = part.Split('=', StringSplitOptions.None)[1];
					for (int i = version.Length - 1; i >= 0; i--)
					{
						if (version[i] == '.')
						{
							int.Parse(version.Substring(i + 1, version.Length - (i + 1)));
							break;
						}
					}
				}
				else if (part.Contains("PublicKeyToken="))
				{
					string token = part.Split('=', StringSplitOptions.None)[1];
					if (token != "null")
					{
						int length = token.Length / 2;
						publicKeyToken = new byte[length];
						for (int i = 0; i < length; i++)
						{
							publicKeyToken[i] = (byte)int.Parse(token.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier);
						}
					}
				}
			}
			productVersion = version;
			productHeader = new EscapedNameBuffer("SpreadsheetGear");
			productHeader.삾(' ');
			productHeader.식(productVersion);
			if (assemblyName != null && (assemblyName.Length == 15 || assemblyName.Length == 19 || assemblyName.Length == 24) && publicKeyToken != null && publicKeyToken.Length == 8)
			{
				int nameSum = 0;
				for (int i = 0; i < assemblyName.Length; i++)
				{
					nameSum += assemblyName[i];
				}
				int tokenSum = 0;
				for (int i = 0; i < Math.Min(publicKeyToken.Length, 8); i++)
				{
					tokenSum += publicKeyToken[i];
				}
				int product = nameSum * tokenSum;
				if (product == 1756050 || product == 2489750 || product == 1984900)
				{
					isSignatureValid = true;
					InitializeDefaults();
				}
			}
			licenseChecked = true;
		}
	}

	internal static void ResetLicense(bool checkOpen = true)
	{
		if (checkOpen && Workbook.GetOpenCount() != 0)
		{
			throw new InvalidOperationException();
		}
		Factory.ResetSignedLicense();
		LicenseRecord.LicenseRegistry.Clear();
		LicenseRecord.LicenseState.CurrentStatus = LicenseRecord.LicenseStatus.NotSet;
		LicenseRecord.LicenseState.IsTrialLicense = false;
		licenseState = LicenseRecord.LicenseStatus.NotSet;
		licenseError = null;
		isLicensed = false;
		isTrialLicense = false;
		関.삾();
	}

	private static void InitializeDefaults()
	{
		CreateDefaultSettings();
	}

	/// <summary>
	/// The license state is resolved on the first call only, while it is still in its initial
	/// value. After that, only the feature check runs.
	/// </summary>
	internal static void EnsureLicensed(Type type, ProductKind feature)
	{
		string message;
		if (licenseState == LicenseRecord.LicenseStatus.NotSet)
		{
			bool limited = true;
			LicenseRecord.LicenseState.Update();
			LicenseRecord.LicenseStatus status = licenseState = LicenseRecord.LicenseState.CurrentStatus;
			switch (status)
			{
				case LicenseRecord.LicenseStatus.Valid:
					limited = false;
					isLicensed = true;
					break;
				case LicenseRecord.LicenseStatus.Trial:
					limited = false;
					isLicensed = true;
					break;
				case LicenseRecord.LicenseStatus.ExpiredGracePeriod:
					limited = false;
					isTrialLicense = true;
					break;
				case LicenseRecord.LicenseStatus.Missing:
					isLicensed = true;
					break;
				case LicenseRecord.LicenseStatus.Expired:
					licenseError = "Expired trial license. To purchase visit https://www.vendor.example/purchase.";
					break;
				case LicenseRecord.LicenseStatus.OutdatedVersion:
					licenseError = "Subscription expired before this version was released. To upgrade visit https://www.vendor.example/purchase.";
					break;
				case LicenseRecord.LicenseStatus.Unknown:
				default:
					licenseError = "Invalid signed license. Visit https://www.vendor.example/downloads/signed-license for information.";
					break;
			}
			関.뽔(limited);
		}
		LicenseRecord.CheckProduct(feature, type, out message);
		if (message != null)
		{
			throw new InvalidOperationException(message);
		}
	}

	private static void CreateDefaultSettings()
	{
		defaultSettings = new CalcSettings();
	}

	/// <summary>
	/// Copy-on-write for the shared static default settings. A fresh instance is installed before
	/// the first change, so the defaults are never mutated for other sets. The fresh instance
	/// starts from constructor defaults.
	/// </summary>
	private void EnsureOwnSettings()
	{
		if (IsDefaultSettings())
		{
			SetCalcSettings(new CalcSettings());
			UpdateBackgroundFlag();
		}
	}

	public bool EnableWebService
	{
		get
		{
			return webServiceEnabled;
		}
		set
		{
			VerifyLock();
			webServiceEnabled = value;
		}
	}

	internal void QueuePendingUpdate(ref CalcEngine.CalcContext context)
	{
		lock (this)
		{
			if (pendingUpdates == null)
			{
				pendingUpdates = new FastList<CellColumn.Navigator>();
			}
			pendingUpdates.Add(context.ChainHead);
		}
	}

	/// <summary>
	/// Background calculation entry point. It takes the lock only if the lock is free, the queue is
	/// empty and the set is not disposed; otherwise it marks itself Idle and leaves. It keeps
	/// looping while more pendingWork exists and no cancel has arrived.
	/// </summary>
	void IDisposableObject.Run()
	{
		int threadId = AsyncBridge.GetCurrentThreadId();
		bool morePending = false;
		lock (this)
		{
			if (isDisposed || !BackgroundCalculation || lockCount != 0 || !HasNoWaiters())
			{
				lockState = LockState.Idle;
				return;
			}
			lockCount = 1;
			ownerThreadId = threadId;
			lockState = LockState.Running;
		}
		try
		{
			do
			{
				if (commandManager != null)
				{
					commandManager.OnBackgroundCalculation(true);
				}
				try
				{
					RunCalculation();
				}
				finally
				{
					if (commandManager != null)
					{
						commandManager.OnBackgroundCalculation(false);
					}
				}
				// Captured before pendingUpdates is cleared. When a cancel interrupted the pass
				// and work remains, FinishRelease records that pending work is left.
				morePending = IsCancelRequested() && (pendingUpdates != null || calcEngine.HasPendingRecalc());
				if (pendingUpdates != null)
				{
					for (int i = 0; i < pendingUpdates.GetCount(); i++)
					{
						CellColumn.Navigator navigator = pendingUpdates.GetItem(i);
						if (calcEngine.Iteration > 1)
						{
							navigator.GetWorksheet().MarkColumnChanged(navigator.GetColumn().Epoch, false);
						}
						else
						{
							GetChains()[navigator.GetNodeLink()].Clean();
						}
					}
					pendingUpdates = null;
					calcEngine.Tracker?.OnUpdatesApplied();
				}
			}
			while (!morePending && pendingWork != null && pendingWork.TryStep());
		}
		finally
		{
			lock (this)
			{
				lockState = LockState.Idle;
			}
			if (activeCommandManager != null)
			{
				activeCommandManager.OnLockReleased(morePending);
			}
			FinishRelease(false, morePending);
		}
	}

	internal static void ThrowPlatformNotSupported()
	{
		throw new InvalidOperationException("Platform does not support this feature.");
	}

	internal CalcSettings GetCalcSettings()
	{
		return calcSettings;
	}

	internal void SetCalcSettings(CalcSettings settings)
	{
		calcSettings = settings;
		UpdateBackgroundFlag();
	}

	internal CellColumn.ChainLink[] GetChains()
	{
		return sheetRegistry.Nodes;
	}

	internal WorkbookCulture GetLocale()
	{
		return localeInfo;
	}

	internal AreaGrid GetPrimaryGrid()
	{
		if (primaryGrid == null)
		{
			return primaryGrid = new AreaGrid(16383, 1048575);
		}
		return primaryGrid;
	}

	internal AreaGrid GetSecondaryGrid()
	{
		if (secondaryGrid == null)
		{
			return secondaryGrid = new AreaGrid(16383, 1048575);
		}
		return secondaryGrid;
	}

	internal static bool IsTrialMode()
	{
		return LicenseRecord.LicenseState.IsTrialLicense;
	}

	/// <summary>
	/// On wrap to 0, generation stamps on formulas are reset first, so old stamps cannot match a
	/// new generation. The returned value is never 0.
	/// </summary>
	internal int NextCalcGeneration()
	{
		calcGeneration++;
		if (calcGeneration == 0)
		{
			ResetGenerations();
			calcGeneration++;
		}
		return calcGeneration;
	}

	internal void ResetGenerations()
	{
		CellColumn.ChainLink[] chains = GetChains();
		for (int i = 1; i < chains.Length; i++)
		{
			FormulaCore.RangeFormula formula = chains[i].GetFormula() as FormulaCore.RangeFormula;
			if (formula != null)
			{
				formula.doo = 0;
			}
		}
	}

	internal void CollectStatistics(ref long stat0, ref long stat1, ref long stat2, ref long stat3, ref long stat4, ref long stat5, ref long stat6, ref long stat7, ref long stat8, ref long stat9, ref long stat10, ref double ratio0, ref double ratio1)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			GetWorkbook(i).CollectStatistics(ref stat0, ref stat1, ref stat2, ref stat3, ref stat4, ref stat5, ref stat6, ref stat7, ref stat8, ref stat9, ref stat10, ref ratio0, ref ratio1);
		}
	}

	internal void ClearCaches()
	{
		nameCache = null;
		formulaCache = null;
	}

	internal bool IsCancelRequested()
	{
		return lockState == LockState.CancelRequested;
	}

	internal bool IsIdle()
	{
		return lockState == LockState.Idle;
	}

	internal bool IsRecalcAllowed()
	{
		return isRecalcRequested || GetCalculation() != Calculation.SemiAutomatic;
	}

	internal bool IsRunning()
	{
		return lockState == LockState.Running;
	}

	internal bool IsQueued()
	{
		return lockState == LockState.Queued;
	}

	internal SheetProtectionFlags GetSuspendMode()
	{
		return suspendMode;
	}

	internal void BeginSuspend()
	{
		suspendCount++;
		suspendMode = SheetProtectionFlags.None;
	}

	internal void EndSuspend()
	{
		suspendCount--;
		if (suspendCount == 0)
		{
			suspendMode = SheetProtectionFlags.UserInterfaceOnly;
		}
	}

	internal bool IsCommandOwner()
	{
		return isCommandOwner;
	}

	private void SetCommandOwner(bool value)
	{
		isCommandOwner = value;
	}

	internal bool IsMarked()
	{
		return isMarked;
	}

	public bool IsDisposed
	{
		get
		{
			return isDisposed;
		}
	}

	internal void Mark()
	{
		isMarked = true;
	}

	internal bool HasPendingWork()
	{
		return hasPendingWork;
	}

	internal int GetLockCount()
	{
		return lockCount;
	}

	internal int GetUnwoundCount()
	{
		return unwoundCount;
	}

	internal void AddLockCount(int count)
	{
		lockCount += count;
	}

	internal bool HasNoWaiters()
	{
		return waiters.IsEmpty();
	}

	/// <summary>The handler asked before all workbooks close; null when none is set.</summary>
	internal WorkbookCloseHandler GetCloseHandler()
	{
		return closeHandler;
	}

	internal void IncrementBusy()
	{
		busyCount++;
	}

	internal void DecrementBusy()
	{
		busyCount--;
	}

	internal bool IsBusy()
	{
		return busyCount != 0;
	}

	[Conditional("DEBUG")]
	internal void DebugValidate()
	{
	}

	static 꼖()
	{
		isEnabled = true;
		staticOption = true;
		getLockRequiredMessage = "SpreadsheetGear.IWorkbookSet.GetLock must be called to acquire a lock on the workbook set. See the SpreadsheetGear.IWorkbookSet.GetLock Help Remarks for more information.";
		licenseState = LicenseRecord.LicenseStatus.NotSet;
		productVersion = null;
		productHeader = new EscapedNameBuffer("SpreadsheetGear");
		isExpired = false;
		isRestricted = false;
		isClassIntact = !isClassRenamed;
		evaluationExpiredMessage = "The 30-Day SpreadsheetGear 2023 Evaluation period has expired.\r\n\r\nTo continue using SpreadsheetGear 2023, the license agreement\r\nrequires purchasing one developer license for each developer working on\r\nany application which utilizes SpreadsheetGear 2023. You may purchase\r\ndeveloper licenses now and immediately download SpreadsheetGear 2023\r\nat www.vendor.example.\r\n\r\nSpreadsheetGear LLC\r\n(555) 010-0100 (Toll free in the United States)\r\n(555) 010-0199 (Phone)\r\nsales@vendor.example\r\n";
		emptyWorkbooks = new Workbook[0];
		defaultReadObjects = true;
		defaultReadVba = true;
		// Must run before VerifyAssemblySignature, which the static constructor calls last.
		if (typeof(꼖).Name != "WorkbookSet")
		{
			isClassRenamed = true;
		}
		VerifyAssemblySignature();
	}

	private static string BytesToString(byte[] bytes)
	{
		StringBuilder builder = new StringBuilder(bytes.Length);
		for (int i = 0; i < bytes.Length; i++)
		{
			builder.Append((char)bytes[i]);
		}
		return builder.ToString();
	}

	bool 낀.쀉()
	{
		return interfaceFlag;
	}

	void 낀.쀉(bool value)
	{
		interfaceFlag = value;
	}

	void 낀.쀉(Action<BucketVisit> action)
	{
		for (int i = 0; i < workbookCount; i++)
		{
			Workbook workbook = workbooks[i];
			for (int j = 0; j < workbook.GetSheetCountInternal(); j++)
			{
				workbook.GetSheet(j).ForEachBucket(action);
			}
		}
	}

	private Worksheet.CellRange.RangeNode changeListener;

	private OpenXmlPackage openXmlPackage;

	private FormulaCore.AreaReferencePtg areaReference;

	internal static bool isEnabled;

	private IList customLists;

	private List<List<string>> parsedCustomLists;

	internal static readonly bool staticOption;

	internal bool oleDbOpenXmlWorkaround;

	/// <summary>
	/// Whether cells record their links to dependents and precedents (BucketRange.Add). Nothing in
	/// this build turns it on, so no links are recorded.
	/// </summary>
	internal bool 䑓;

	internal bool noSharedFormulas;

	internal readonly bool isFrozen;

	private List<IPendingItem> pendingItems = new List<IPendingItem>();

	private static string getLockRequiredMessage;

	private bool flagSet;

	internal int lockRetryMs;

	internal long idCounter;

	internal static LicenseRecord.LicenseStatus licenseState;

	internal bool webServiceEnabled;

	internal GoalSeeker pendingWork;

	internal FastList<CellColumn.Navigator> pendingUpdates;

	internal const string ProductName = "SpreadsheetGear";

	internal const string UserProductName = "SpreadsheetGear User";

	internal static string productVersion;

	internal static EscapedNameBuffer productHeader;

	internal NumberFormat.FormatOutput formatOutput;

	internal readonly CalcEngine calcEngine;

	internal CellColumn.ChainLink.FreeList sheetRegistry;

	private readonly WorkbookCulture localeInfo;

	internal readonly int localeId;

	private CalcSettings calcSettings;

	internal EscapedNameBuffer formulaBuffer;

	internal EscapedNameBuffer addressBuffer;

	private AreaGrid primaryGrid;

	private AreaGrid secondaryGrid;

	private static bool licenseChecked;

	private static bool isSignatureValid;

	private static string licenseError;

	internal static bool isLicensed;

	internal static bool isTrialLicense;

	internal static bool isExpired;

	internal static bool isRestricted;

	internal static readonly bool isClassRenamed;

	internal static readonly bool isClassIntact;

	internal static string evaluationExpiredMessage;

	private static CalcSettings defaultSettings;

	private static Workbook[] emptyWorkbooks;

	internal bool isDirty;

	private string altStartupPath;

	private bool backgroundCalculation = true;

	internal PasswordKey nameCache;

	internal KeyDataProvider formulaCache;

	private int calcGeneration;

	private bool calculationOnDemand;

	private ICommandManager commandManager;

	private int suspendCount;

	private bool isCommandOwner;

	private SheetProtectionFlags suspendMode = SheetProtectionFlags.UserInterfaceOnly;

	internal IWorkbookSetLink externalLink;

	private RenderDevice renderCache;

	private RenderDeviceFactory auxiliaryState;

	private ThemeFont defaultThemeFont;

	private string defaultFontName;

	private int defaultFontSize;

	private string primaryFontName;

	private int primaryFontSize;

	private string secondaryFontName;

	private int secondaryFontSize;

	private string tertiaryFontName;

	private bool isDisposing;

	private bool isDisposed;

	private bool isMarked;

	private int busyCount;

	private WorkbookCloseHandler closeHandler;

	private ICommandManager activeCommandManager;

	private string libraryPath;

	private volatile LockState lockState;

	private int ownerThreadId = int.MinValue;

	private int suspendedOwnerThreadId = int.MinValue;

	private int lockCount;

	private int unwoundCount;

	private bool hasPendingWork;

	private WaiterQueue<LockWaiter> waiters;

	private StructList<Action> deferredActions;

	internal bool isRecalcRequested;

	private long uniqueId;

	private bool requiresLock;

	private bool neverRecalc;

	private bool readObjects;

	internal int maxRecursions;

	internal bool isOptionEnabled = true;

	internal static bool defaultReadObjects;

	private bool readVba;

	internal static bool defaultReadVba;

	private int sheetsInNewWorkbook;

	private string startupPath;

	private string userName;

	private int updateCount;

	private int workbookCount;

	private Workbook[] workbooks;

	private WorkbookCollection workbookCollection;

	internal bool interfaceFlag;

	internal class LockWaiter
	{
		internal void ClearCompletion()
		{
			completion = null;
		}

		internal void Set(TaskCompletionSource<int> source, int waitingThreadId, bool blocking)
		{
			completion = source;
			threadId = waitingThreadId;
			isBlocking = blocking;
		}

		internal void Set(int waitingThreadId, bool blocking)
		{
			threadId = waitingThreadId;
			isBlocking = blocking;
		}

		internal int threadId;

		internal bool isBlocking;

		internal bool isWaiting;

		internal TaskCompletionSource<int> completion;
	}

	internal class CalcSettings
	{
		internal CalcSettings()
		{
			recalcOnChange = true;
			calculation = Calculation.Automatic;
			iteration = false;
			maxChange = 0.001;
			SetMaxIterations(100);
			referenceStyle = ReferenceStyle.A1;
		}

		internal bool Matches(CalcSettings other)
		{
			return recalcOnChange == other.recalcOnChange && calculation == other.calculation && iteration == other.iteration && GetMaxIterations() == other.GetMaxIterations() && maxChange == other.maxChange && referenceStyle == other.referenceStyle;
		}

		internal int GetMaxIterations()
		{
			return maxIterations;
		}

		internal void SetMaxIterations(int value)
		{
			maxIterations = (ushort)value;
		}

		internal bool recalcOnChange;

		internal Calculation calculation;

		internal bool iteration;

		private ushort maxIterations;

		internal double maxChange;

		internal ReferenceStyle referenceStyle;
	}

	private enum LockState : byte
	{
		Idle,
		Queued,
		Running,
		CancelRequested
	}
}
