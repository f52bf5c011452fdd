using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// The workbook set as its sheets see it: a flag, and a visit of the buckets of every worksheet of
/// every workbook.
/// </summary>
internal interface 낀
{
	bool 쀉();

	void 쀉(bool value);

	void 쀉(Action<BucketVisit> action);
}

/// <summary>
/// Work that runs on a pool thread (TaskHelpers.RunDispose): the workbook set's background
/// calculation, a block reader's background fill.
/// </summary>
internal interface IDisposableObject
{
	void Run();
}

/// <summary>
/// What changed in a workbook set, as the set tells its command manager.
/// </summary>
internal enum WorkbookSetChange
{
	Settings,
	ReferenceStyle,
	Disposed
}

/// <summary>
/// Why a calculation ended, as the set tells its command manager; 숨 also ends a requested
/// recalculation.
/// </summary>
internal enum CalculationEndReason
{
	숨
}

/// <summary>
/// What is about to change in a workbook, as its changing notification (坪.뽔(WorkbookChangingKind)) tells the
/// command manager: 뽔, its sheets (copied, deleted or moved).
/// </summary>
internal enum WorkbookChangingKind
{
	Sheets
}

/// <summary>
/// What changed in a workbook window, as a command's sheet context carries it (between the workbook
/// change WorkbookChangeKind and the worksheet window change WindowChangeKind); no caller names a value yet.
/// </summary>
internal enum 鋎
{
}

/// <summary>
/// The view (a workbook view) that a command's sheet context belongs to; no caller reaches a member
/// yet.
/// </summary>
internal interface 팠
{
}

/// <summary>
/// The command manager (a view's host) attached to a workbook set: told of changes, of the end of
/// calculations and of the lock's release.
/// </summary>
internal interface ICommandManager
{
	/// <summary>Whether the manager owns the commands, so that blocking waits for the lock are refused.</summary>
	bool IsOwner { get; }

	/// <summary>Whether the calling thread may block (false on the manager's own thread).</summary>
	bool CanBlock();

	/// <summary>The user name the manager gives when the set has none.</summary>
	string GetDefaultUserName();

	/// <summary>Detaches the manager from the set.</summary>
	void Detach();

	/// <summary>The outermost update has ended.</summary>
	void OnUpdateEnded();

	/// <summary>The lock has been released; pending tells whether calculation work is left.</summary>
	void OnLockReleased(bool pending);

	/// <summary>Background calculation starts (true) or stops (false).</summary>
	void OnBackgroundCalculation(bool running);

	/// <summary>Takes the lock back for owner on the manager's thread.</summary>
	Task TakeLockBack(LockedObject owner);

	void 猇(CalculationEndReason reason);

	void 繗(WorkbookSetChange change);

	/// <summary>Rows first to last of sheet need their height fitted.</summary>
	void FitRowHeights(Worksheet sheet, int first, int last);

	/// <summary>Sets up the image handler that drawing uses.</summary>
	void SetupImageHandler();

	/// <summary>A workbook is about to change (坪.뽔(WorkbookChangingKind)).</summary>
	void OnWorkbookChanging(Workbook workbook, WorkbookChangingKind change);

	/// <summary>A workbook has changed (坪.쀉(WorkbookChangeKind), 坪.뽔(WorkbookChangeKind)).</summary>
	void OnWorkbookChanged(Workbook workbook, WorkbookChangeKind change);

	/// <summary>A sheet's settings have changed.</summary>
	void OnSheetChanged(Worksheet sheet, SheetChangeKind change);

	void OnRangeChanged(SpreadsheetGear.IRange range, RangeChangeKind change);

	void OnChartChanged(SpreadsheetGear.Charts.IChart chart, ChartChangeKind change);

	void OnShapeChanged(IShapeList shapes, ShapeChange change);

	/// <summary>The value of a cell has changed; fireRangeChanged asks for a range change as well.</summary>
	void OnValueChanged(Worksheet sheet, int row, int column, bool fireRangeChanged);

	/// <summary>The values of an area have changed.</summary>
	void OnValueChanged(Worksheet sheet, int row1, int column1, int row2, int column2, bool fireRangeChanged);

	void OnWorksheetWindowInfoChanged(SpreadsheetGear.IWorksheetWindowInfo windowInfo, WindowChangeKind change);
}

/// <summary>
/// A link that a workbook set holds, attached to another set by 뽔.
/// </summary>
internal interface IWorkbookSetLink
{
	void Attach(꼖 workbookSet);
}

/// <summary>
/// Asked before the set closes all its workbooks (WorkbookCollection.CloseAll), once for each; one
/// cancel keeps every workbook open.
/// </summary>
internal interface WorkbookCloseHandler
{
	void BeforeClose(Workbook workbook, ref bool cancel);
}

/// <summary>
/// The waiters of a workbook set's lock, first come first served: a ring of entries from the head
/// (쑇) on; 뽔 adds an entry at the end and returns it to fill.
/// </summary>
internal struct WaiterQueue<T> where T : class, new()
{
	private T[] items;

	private int head;

	private int count;

	internal void Initialize()
	{
		items = new T[4];
		head = 0;
		count = 0;
	}

	internal bool IsEmpty()
	{
		return count == 0;
	}

	internal int GetHead()
	{
		return head;
	}

	internal T[] GetItems()
	{
		return items;
	}

	internal T GetFirst()
	{
		return items[head];
	}

	/// <summary>Adds a new entry at the end and returns it.</summary>
	internal T Enqueue()
	{
		if (count == items.Length)
		{
			T[] grown = new T[items.Length * 2];
			for (int i = 0; i < count; i++)
			{
				grown[i] = items[(head + i) % items.Length];
			}
			items = grown;
			head = 0;
		}
		T item = new T();
		items[(head + count) % items.Length] = item;
		count++;
		return item;
	}

	/// <summary>Moves index to the next entry; false once it passes the last.</summary>
	internal bool MoveNext(ref int index)
	{
		index = (index + 1) % items.Length;
		return index != (head + count) % items.Length;
	}

	/// <summary>Removes the entry at index; the entries after it move up one place.</summary>
	internal void RemoveAt(int index)
	{
		int last = (head + count - 1) % items.Length;
		while (index != last)
		{
			int next = (index + 1) % items.Length;
			items[index] = items[next];
			index = next;
		}
		items[last] = null;
		count--;
	}

	/// <summary>Removes the first entry.</summary>
	internal void RemoveFirst()
	{
		items[head] = null;
		head = (head + 1) % items.Length;
		count--;
	}
}

/// <summary>
/// What a visit of a worksheet's buckets hands its callback: the worksheet, and the buckets added.
/// </summary>
internal class BucketVisit
{
	internal readonly Worksheet Sheet;

	private readonly List<Worksheet.BucketRange> buckets = new List<Worksheet.BucketRange>();

	internal BucketVisit(Worksheet sheet)
	{
		Sheet = sheet;
	}

	internal void Add(Worksheet.BucketRange bucket)
	{
		buckets.Add(bucket);
	}
}

/// <summary>
/// The encryption key data that the workbook set holds while an encrypted workbook opens.
/// </summary>
internal class KeyDataProvider
{
	/// <summary>
	/// Called before the set hands the provider to the workbook it opened; the provider keeps no
	/// read position or key state of its own, so nothing is reset.
	/// </summary>
	internal void Reset()
	{
	}
}
