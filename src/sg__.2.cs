/*
 * Keeps an ordered list of tabs in step with either the visible sheets of one workbook or a
 * supplied array of ranges, and tracks which tab is active. Tabs are grouped by workbook through
 * sg_쀝 entries, each holding a value from workbook.빚 for as long as at least one tab counts
 * against it. Each rebuild zeroes every entry's count, reuses existing tabs in order, appends new
 * ones and releases surplus ones, then releases entries whose count stayed at zero. In workbook
 * mode an edit in progress is force-cancelled before the tab set changes, and the load is then
 * rerun. sg_쀨 provides a queued synchronization context that a thread pumps while it blocks on a
 * task, so continuations posted back to that thread can still run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SpreadsheetGear;

/// <summary>
/// rangeMode selects the tab source: ranges when true, a workbook's visible sheets when false. Each
/// rebuild sets it.
/// </summary>
internal class sg_쀒 {

    private sg_뽗 owner;
    /// <summary>
    /// Null when no tab is active; rebuilds reset it to null when the active tab is rebound to
    /// another sheet or worksheet, or removed.
    /// </summary>
    private sg_쀇 activeTab;
    private List<sg_쀇> tabs;
    private List<sg_쀝> workbookEntries;
    private bool rangeMode;

    internal sg_쀒(sg_뽗 owner)
    {
        this.owner = owner;
        this.tabs = new List<sg_쀇>();
        this.workbookEntries = new List<sg_쀝>();
        this.activeTab = (sg_쀇) null;
    }

    internal sg_쀇 뺜()
    {
      return this.activeTab;
    }

    internal int 뺑()
    {
      // List position of the active tab, found by reference search, or -1 when none is active.
      if (this.activeTab != null)
        return this.비(this.activeTab);
      return -1;
    }

    internal Task 븹(sg_팅 scheduler, int tabIndex)
    {
      if (tabIndex < 0 || tabIndex >= this.뺆())
        throw new IndexOutOfRangeException("Illegal Tab Index");
      return this.tabs[tabIndex].븹(scheduler, false);
    }

    internal int 뺆()
    {
      return this.tabs.Count;
    }

    internal bool 빻()
    {
      return this.rangeMode;
    }

    internal void 븹(bool value)
    {
      this.rangeMode = value;
    }

    internal List<sg_쀇> 빰()
    {
      return this.tabs;
    }

    internal sg_쀇 this[int index] => this.tabs[index];

    internal sg_뽗 빥()
    {
      return this.owner;
    }

    internal List<sg_쀝> 빚()
    {
      return this.workbookEntries;
    }

    internal async Task 븹(sg_팅 scheduler)
    {
        // Outside range mode, only the first tab whose 뽌() is true gets 븹(scheduler, false).
        if (!this.빻())
        {
            for (int index = 0; index < this.뺆(); ++index)
            {
                sg_쀇 tab = this.tabs[index];
                if (tab.뽌())
                {
                    await sg_판.비(scheduler, tab.븹(scheduler, false));
                    break;
                }
            }
        }
        // Fallback: if no tab is active yet and the list is non-empty, tab 0 gets the same call.
        if (this.뺜() == null && this.뺆() > 0)
            await sg_판.비(scheduler, this.tabs[0].븹(scheduler, false));
    }

    internal void 빏() => this.ClearTabs();

    internal sg_쀇 비(ISheet sheet)
    {
      // In workbook mode tabs follow visible sheets in order, so a tab's position never exceeds
      // its sheet's Index; the search starts at min(last position, sheet.Index) and bisects on
      // sheet indexes. Example: five tabs and sheet.Index 7 start at position 4; if that tab's
      // sheet has Index 4, low becomes 5 and the result is null.
      if (!this.빻())
      {
        int low = 0;
        int high = this.뺆() - 1;
        int middle = Math.Min(high, sheet.Index);
        int sheetIndex = sheet.Index;
        while (low <= high)
        {
          sg_쀇 tab = this.tabs[middle];
          ISheet tabSheet = tab.뻈();
          if (tabSheet == sheet)
            return tab;
          int tabSheetIndex;
          if ((tabSheetIndex = tabSheet.Index) > sheetIndex)
            high = middle - 1;
          else if (tabSheetIndex >= sheetIndex)
            break;
          else
            low = middle + 1;
          middle = (low + high) / 2;
        }
      }
      else
      {
        // Range tabs follow the array order, not sheet order, so only a linear scan works here.
        for (int index = 0; index < this.뺆(); ++index)
        {
          sg_쀇 tab = this.tabs[index];
          if (tab.뻈() == sheet)
            return tab;
        }
      }
      return (sg_쀇) null;
    }

    internal int 븹(ISheet sheet)
    {
      for (int index = 0; index < this.뺆(); ++index)
      {
        // Matches on sheet Index rather than reference and returns the first position, or -1.
        if (this.tabs[index].뻈().Index == sheet.Index)
          return index;
      }
      return -1;
    }

    internal int 비(sg_쀇 tab)
    {
      return this.tabs.IndexOf(tab);
    }

    internal void 비()
    {
      if (this.뺜() == null)
        return;
      this.뺜().비();
    }

    internal void 븹(sg_쀇 tab)
    {
      // Assigning the current tab again does nothing, so tab.비() runs only on a real change.
      if (this.activeTab == tab)
        return;
      this.activeTab = tab;
      // The field is updated even when tab.비() is skipped for null or because the owner's 뺽() is
      // false.
      if (tab == null || !this.빥().뺽())
        return;
      tab.비();
    }

    internal async Task 븹(sg_팅 scheduler, ISheet sheet, bool value)
    {
        // A sheet without a tab is ignored; otherwise the tab's call finishes before the owner
        // receives the sheet.
        sg_쀇 tab = this.비(sheet);
        if (tab != null)
        {
            await sg_판.비(scheduler, tab.븹(scheduler, value));
            this.빥().븹(sheet);
        }
    }

    internal void 븹(IRange[] ranges)
    {
      // Enters range mode; a null array drops every tab and workbook entry.
      this.븹(true);
      if (ranges == null)
        this.ClearTabs();
      else {
          // Counts restart at zero so only workbooks used by the new ranges keep a nonzero count.
          for (int entryIndex = 0; entryIndex < this.workbookEntries.Count; ++entryIndex)
            this.workbookEntries[entryIndex].븹(0);
          int length = ranges.Length;
          int tabIndex = 0;
          int tabCount = this.뺆();
          for (int rangeIndex = 0; rangeIndex < length; ++rangeIndex) {
              IRange range = ranges[rangeIndex];
              if (tabIndex < tabCount) {
                  sg_쀇 tab = this.tabs[tabIndex];
                  IRange oldRange = tab.뻓();
                  // Reused tabs are recounted even when their range is unchanged, so their
                  // workbook entry survives cleanup.
                  this.AddTabToWorkbook(tab, range.Worksheet.Workbook);
                  if (!this.븹(range, oldRange)) {
                      tab.븹(range);
                      if (this.activeTab == tab) {
                          // A move to another worksheet clears the active tab; a change within the
                          // same worksheet keeps it and passes sg_뾤.비 to the owner's 뽸().
                          if (range.Worksheet != oldRange.Worksheet)
                              this.activeTab = (sg_쀇) null;
                          else
                              this.빥().뽸().븹(sg_뾤.비);
                      }
                  }
              } else {
                  sg_쀇 newTab = new sg_쀇(this);
                  this.AddTabToWorkbook(newTab, range.Worksheet.Workbook);
                  newTab.븹(range);
                  this.tabs.Add(newTab);
              }
              ++tabIndex;
          }
          // Fewer ranges than tabs: surplus tabs are released, the active one forgotten, and all
          // removed in one RemoveRange.
          if (tabIndex < tabCount) {
              for (int index = tabIndex; index < tabCount; ++index) {
                  sg_쀇 staleTab = this.tabs[index];
                  staleTab.빏();
                  if (this.activeTab == staleTab)
                      this.activeTab = (sg_쀇) null;
              }
              this.tabs.RemoveRange(tabIndex, tabCount - tabIndex);
          }
          int entryCount = this.workbookEntries.Count;
          // Walks backwards so removing an entry never shifts one not yet visited.
          while (entryCount-- > 0) {
              sg_쀝 entry = this.workbookEntries[entryCount];
              if (!entry.빰()) {
                  entry.비();
                  this.workbookEntries.Remove(entry);
              }
          }
      }
    }

    /// <summary>
    /// Returns false and changes nothing unless an editor is mid-edit; otherwise it forces the
    /// cancel and reruns the whole load with no editor, so the caller must return at once because
    /// the rerun already rebuilt the tabs.
    /// </summary>
    private async Task<bool> CancelEditAndReloadAsync(sg_팅 scheduler, IWorkbook workbook, sg_뼊 editor)
    {
      if (editor == null || !editor.get_IsEditing())
        return false;
      await sg_판.비<bool>(scheduler, editor.CancelEditForcedAsync(scheduler, this.빥()));
      await sg_판.비(scheduler, this.븹(scheduler, workbook, (sg_뼊) null));
      return true;
    }

    internal async Task 븹(sg_팅 scheduler, IWorkbook workbook, sg_뼊 editor)
    {
        if (this.빻())
        {
            // Leaving range mode discards range tabs first; if an edit was cancelled, the rerun
            // has already done that.
            if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                return;
            this.ClearTabs();
        }
        this.븹(false);
        if (workbook == null)
        {
            if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                return;
            this.ClearTabs();
            return;
        }
        sg_쀝 workbookEntry = null;
        // The loop runs to the end so every entry's count is zeroed while this workbook's entry is
        // found.
        for (int entryIndex = 0; entryIndex < this.workbookEntries.Count; ++entryIndex)
        {
            sg_쀝 entry = this.workbookEntries[entryIndex];
            if (entry.빚() == workbook)
                workbookEntry = entry;
            entry.븹(0);
        }
        if (workbookEntry == null)
        {
            // Each point where the tab set would change cancels a pending edit first; if nothing
            // changes, an active edit is left alone.
            if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                return;
            workbookEntry = sg_쀝.븹(this, (sg_쌵) workbook);
            this.workbookEntries.Add(workbookEntry);
        }
        ISheets sheets = workbook.Sheets;
        int sheetCount = sheets.Count;
        int tabIndex = 0;
        int tabCount = this.뺆();
        for (int sheetIndex = 0; sheetIndex < sheetCount; ++sheetIndex)
        {
            ISheet sheet = sheets[sheetIndex];
            // Hidden sheets get no tab, so tab positions can lag behind sheet indexes.
            if (sheet.Visible != SheetVisibility.Visible)
                continue;
            if (tabIndex < tabCount)
            {
                sg_쀇 tab = this.tabs[tabIndex];
                workbookEntry.븹(tab);
                // A tab already on this sheet is kept; rebinding it drops it as the active tab.
                if (tab.뺽() != sheet)
                {
                    if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                        return;
                    tab.븹(sheet);
                    if (this.activeTab == tab)
                        this.activeTab = (sg_쀇) null;
                }
            }
            else
            {
                if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                    return;
                sg_쀇 newTab = new sg_쀇(this);
                workbookEntry.븹(newTab);
                newTab.븹(sheet);
                this.tabs.Add(newTab);
            }
            ++tabIndex;
        }
        if (tabIndex < tabCount)
        {
            if (await sg_판.비<bool>(scheduler, this.CancelEditAndReloadAsync(scheduler, workbook, editor)))
                return;
            for (int index = tabIndex; index < tabCount; ++index)
            {
                sg_쀇 staleTab = this.tabs[index];
                staleTab.빏();
                if (this.activeTab == staleTab)
                    this.activeTab = (sg_쀇) null;
            }
            this.tabs.RemoveRange(tabIndex, tabCount - tabIndex);
        }
        int entryCount = this.workbookEntries.Count;
        while (entryCount-- > 0)
        {
            sg_쀝 entry = this.workbookEntries[entryCount];
            if (!entry.빰())
            {
                entry.비();
                this.workbookEntries.Remove(entry);
            }
        }
    }

    internal void 븹(IWorkbookSet workbookSet, object[] values)
    {
      // Example: three tabs and values {"a", null} give tab 0 "a" while tabs 1 and 2 keep their
      // text; a null array gives every tab "Invalid Formula".
      for (int index = 0; index < this.뺆(); ++index)
      {
        string str = (string) null;
        if (values == null)
          str = "Invalid Formula";
        else if (values.Length > index)
        {
          object obj = values[index];
          if (obj != null)
            str = !(obj is ValueError valueError) ? obj.ToString() : sg_췳.븹(workbookSet, valueError);
        }
        if (str != null)
          this.tabs[index].븹(str);
      }
    }

    /// <summary>
    /// Releases every tab and workbook entry before clearing both lists, then forgets the active
    /// tab.
    /// </summary>
    private void ClearTabs()
    {
      for (int index = 0; index < this.뺆(); ++index)
        this.tabs[index].빏();
      this.tabs.Clear();
      for (int index = 0; index < this.workbookEntries.Count; ++index)
        this.workbookEntries[index].비();
      this.workbookEntries.Clear();
      this.activeTab = (sg_쀇) null;
    }

    internal bool 븹(IRange first, IRange second)
    {
      // A missing range or ranges on different worksheets never count as equal, which makes the
      // caller rebind.
      if (first == null || second == null || first.Worksheet != second.Worksheet)
        return false;
      return first.Equals((object) second);
    }

    /// <summary>
    /// Reuses or creates this workbook's entry and counts the tab against it.
    /// </summary>
    private void AddTabToWorkbook(sg_쀇 tab, IWorkbook workbook)
    {
      sg_쀝 entry = this.FindWorkbookEntry(workbook);
      if (entry == null)
      {
        entry = sg_쀝.븹(this, (sg_쌵) workbook);
        this.workbookEntries.Add(entry);
      }
      entry.븹(tab);
    }

    private sg_쀝 FindWorkbookEntry(IWorkbook workbook)
    {
      for (int index = 0; index < this.workbookEntries.Count; ++index)
      {
        sg_쀝 entry = this.workbookEntries[index];
        if (entry.빚() == workbook)
          return entry;
      }
      return (sg_쀝) null;
    }
}

/// <summary>
/// Per-workbook record; its tab count decides whether the owner keeps it after a rebuild.
/// </summary>
internal class sg_쀝 {

    private sg_쀒 owner;
    private sg_쌵.dt subscription;
    private sg_쌵 workbook;
    private int tabCount;

    internal static sg_쀝 븹(
      sg_쀒 owner,
      sg_쌵 workbook)
    {
      return new sg_쀝()
      {
        owner = owner,
        workbook = workbook,
        subscription = workbook.빚(owner.빥().뻈())
      };
    }

    internal bool 빰()
    {
      return this.빥() > 0;
    }

    internal int 빥() => this.tabCount;

    /// <summary>
    /// Sets the count to zero whatever value is passed.
    /// </summary>
    internal void 븹(int value) => this.tabCount = 0;

    internal sg_쌵 빚() => this.workbook;

    internal sg_쌵.dt 빏() => this.subscription;

    /// <summary>
    /// Links the tab to this entry and raises the count that keeps the entry alive through cleanup.
    /// </summary>
    internal void 븹(sg_쀇 tab)
    {
      tab.븹(this);
      ++this.tabCount;
    }

    /// <summary>
    /// Hands the stored value to workbook.비 unless the workbook is disposed, then drops the
    /// reference, so 빚() returns null and 븹() cannot run afterwards.
    /// </summary>
    internal void 비()
    {
      if (!this.workbook.get_IsDisposed())
        this.workbook.비(this.빏());
      this.workbook = (sg_쌵) null;
    }

    internal void 븹() => this.workbook.빏(this.빏());
}

internal class sg_쀨
{
  /// <summary>
  /// Single-thread queue: Post only enqueues, and callbacks run when the owning thread pumps in
  /// RunUntilComplete.
  /// </summary>
  private sealed class QueuedSynchronizationContext : SynchronizationContext
  {
      private BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue;
      /// <summary>
      /// These flags, guarded by lock(this), let Send and its queued callback meet whichever
      /// finishes first without losing the pulse.
      /// </summary>
      private bool senderWaiting;
      private bool sendCompleted;
      private bool pumping;
      private int ownerThreadId;

      internal QueuedSynchronizationContext()
      {
          this.queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
          this.ownerThreadId = Thread.CurrentThread.ManagedThreadId;
      }

      public override void Post(SendOrPostCallback d, object state) => this.queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));

      /// <summary>
      /// Posts a wrapper, blocks until the pumping thread has run it, then rethrows the callback's
      /// exception with its original stack trace.
      /// </summary>
      public override void Send(SendOrPostCallback d, object state)
      {
          Exception error = null;
          this.Post((SendOrPostCallback)(unused =>
          {
              try
              {
                  d(state);
              }
              catch (Exception ex)
              {
                  error = ex;
              }
              lock (this)
              {
                  this.sendCompleted = true;
                  if (!this.senderWaiting)
                      return;
                  Monitor.Pulse((object)this);
              }
          }), (object)null);
          lock (this)
          {
              // No wait if the callback already ran; otherwise Wait releases the lock so the
              // callback can set the flag and pulse. The flag is then reset for the next Send.
              if (!this.sendCompleted)
              {
                  this.senderWaiting = true;
                  Monitor.Wait((object)this);
                  this.senderWaiting = false;
              }
              this.sendCompleted = false;
          }
          if (error != null)
              System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
      }

      internal void RunUntilComplete(Task task)
      {
          KeyValuePair<SendOrPostCallback, object> keyValuePair;
          // An already finished task only drains what is queued; TryTake never blocks.
          if (task.IsCompleted)
          {
              while (this.queue.TryTake(out keyValuePair))
                  keyValuePair.Key(keyValuePair.Value);
          }
          else
          {
              this.pumping = true;
              // Completion posts a stop item, so Take wakes and the loop ends once items queued
              // before it have run.
              task.ContinueWith((Action<Task>)(completed => this.StopPumping()));
              while (this.pumping)
              {
                  KeyValuePair<SendOrPostCallback, object> item =
                      this.queue.Take();
                  item.Key(item.Value);
              }
          }
      }

      private void StopPumping() => this.Post((SendOrPostCallback)(unused => this.pumping = false), (object)null);

      internal bool IsOwnerThread() => this.ownerThreadId == Thread.CurrentThread.ManagedThreadId;
  }

  internal static void 비() => Thread.MemoryBarrier();

  internal static int 븹() => Thread.CurrentThread.ManagedThreadId;

  /// <summary>
  /// Installs a new queued context when this thread has a SynchronizationContext but owns no queued
  /// context, so blocking waits inside the action can pump posted continuations. The previous
  /// context and thread-local value are restored in finally; nested calls on the owner thread reuse
  /// the queue.
  /// </summary>
  internal static void 븹(Action action)
  {
      SynchronizationContext context = (SynchronizationContext)null;
      sg_쀨.QueuedSynchronizationContext sc = currentContext.Value;
      if (sc == null || !sc.IsOwnerThread())
      {
          context = SynchronizationContext.Current;
          if (context != null)
              SynchronizationContext.SetSynchronizationContext(
                  (SynchronizationContext) (currentContext.Value = new sg_쀨.QueuedSynchronizationContext()));
      }
      try
      {
          action();
      }
      finally
      {
          if (context != null)
          {
              currentContext.Value = sc;
              SynchronizationContext.SetSynchronizationContext(context);
          }
      }
  }

  /// <summary>
  /// Pumps the thread's queued context when there is one, else uses Wait; after pumping, GetResult
  /// surfaces a faulted task's exception directly.
  /// </summary>
  internal static void 븹(Task task)
  {
      sg_쀨.QueuedSynchronizationContext sc = currentContext.Value;
      if (sc != null)
          sc.RunUntilComplete(task);
      else
          task.Wait();
      task.GetAwaiter().GetResult();
  }

  /// <summary>
  /// Per-thread, so each thread sees only the queued context it installed.
  /// </summary>
  private static readonly ThreadLocal<sg_쀨.QueuedSynchronizationContext> currentContext = new ThreadLocal<sg_쀨.QueuedSynchronizationContext>();
}
