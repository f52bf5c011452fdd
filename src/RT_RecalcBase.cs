/*
 * Thin helpers over tasks and the workbook set lock. Lock and Unlock map to GetLock and
 * ReleaseLock, Run starts work on the thread pool without keeping the task, Ok returns its task
 * unchanged for awaiting, Forget accepts a task and does nothing, and the cached tasks spare
 * allocations.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

internal static class
  RT_Async2
{
  internal static void
    Lock(this SpreadsheetGear.IWorkbookSet workbookSet)
  {
    workbookSet.GetLock();
  }

  internal static void
    Unlock(this SpreadsheetGear.IWorkbookSet workbookSet)
  {
    workbookSet.ReleaseLock();
  }

  internal static void
    Run(Action action)
  {
    Task.Run(action);
  }

  internal static void
    Run(WorkItem item)
  {
    // Only Execute runs; an exception it throws stays in the discarded task.
    Task.Run(new Action(item.Execute));
  }

  [DebuggerStepThrough]
  internal static Task<T>
    FromResult<T>(T result)
  {
    return Task.FromResult(result);
  }

  [DebuggerStepThrough]
  internal static Task
    Ok(Task task)
  {
    return task;
  }

  [DebuggerStepThrough]
  internal static Task<T>
    Ok<T>(Task<T> task)
  {
    return task;
  }

  [DebuggerStepThrough]
  internal static void
    Forget(Task task)
  {
  }

  internal static Task
    Delay(int millisecondsDelay)
  {
    return Task.Delay(millisecondsDelay);
  }

  internal static readonly Task
    CompletedTask
      = Task.CompletedTask;

  internal static readonly Task<bool>
    TrueTask
      = FromResult(true);

  internal static readonly Task<bool>
    FalseTask
      = FromResult(false);

  internal static int
    StartCount = 0;
}
