/*
 * Tracks how deeply an object holds a workbook-set lock, which it reaches through a lock context
 * when one is set and through a host control otherwise. Thread-bound objects count nested holds in
 * LockDepth and touch the shared lock only on the outermost release, while other objects pass
 * every release through to the shared lock. TaskHelpers wraps Task: it unwraps exception messages,
 * starts work on pool or long-running threads, and caches completed bool tasks. Most Track and
 * Begin overloads return their task unchanged, and the generic Wait overloads block on Result.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using SpreadsheetGear;

internal abstract class LockedObject
{
    /// <summary>
    /// Arguments for Trace; because Trace is marked Conditional("DEBUG"), calls to it are left out
    /// of non-DEBUG builds.
    /// </summary>
    internal enum LockOperation
    {
        Step0,
        Step1,
        Step2,
        Step3,
        Step4,
        Step5,
        Step6,
        Step7,
        Step8,
        Step9,
        Step10,
        Step11,
        Step12,
        Step13,
        Step14,
        Step15,
        Step16,
        Step17,
        Step18,
        Step19,
        Step20,
        Step21,
        Step22,
        Step23,
        Step24,
        Step25,
        Step26,
        Step27,
        Step28,
        Step29,
        Step30,
        Step31,
        Step32,
        Step33,
        Step34,
        Step35,
        Step36,
        Step37,
        Step38,
        Step39,
        Step40,
        Step41,
        Step42,
        Step43,
        Step44,
        Step45,
        Step46,
        Step47,
        Step48,
        Step49,
        Step50,
        Step51,
        Step52,
        Step53,
        Step54,
        Step55,
        Step56,
        Step57,
        Step58,
        Step59
    }

    internal enum LockMode
    {
        Default,
        NoLock,
        Lock
    }

    /// <summary>
    /// Nested hold count: Release decrements it, and ResetDepth with AddDepth let a caller set it
    /// aside and later restore it.
    /// </summary>
    protected int LockDepth;

    private LockContext context;

    internal HostControl host;

    /// <summary>
    /// Decides whether HasLock, IsSoleHolder and Release go by this object's own depth or by the
    /// shared workbook lock.
    /// </summary>
    internal readonly bool ThreadBound;

    internal abstract Task LockAsync(LockMode mode = LockMode.Lock);

    internal abstract Task UnlockAsync();

    /// <summary>
    /// Clearing host makes Context and WorkbookLock read the new context, and makes InvokeRequired
    /// ask the context too.
    /// </summary>
    internal void SetContext(LockContext newContext)
    {
        host = null;
        context = newContext;
    }

    protected LockedObject(
        bool threadBound,
        HostControl hostControl,
        LockContext lockContext
    )
    {
        ThreadBound = threadBound;
        host = hostControl;
        context = lockContext;
    }

    /// <summary>
    /// A non-null context wins over the host, and the same order is used by WorkbookLock.
    /// </summary>
    internal LockContext Context
    {
        get
        {
            if (context == null)
            {
                return host.GetLockContext();
            }
            return context;
        }
    }

    internal 꼖 WorkbookLock
    {
        get
        {
            if (context == null)
            {
                return host.GetWorkbookLock();
            }
            return context.Host;
        }
    }

    /// <summary>
    /// The order is the reverse of Context: a host, when present, answers even if a context is also
    /// set.
    /// </summary>
    internal bool InvokeRequired
    {
        get
        {
            if (host == null)
            {
                return context.IsInvokeRequired();
            }
            return host.InvokeRequired;
        }
    }

    internal bool RequiresInvoke
    {
        get
        {
            return ThreadBound && this.InvokeRequired;
        }
    }

    /// <summary>
    /// Being Conditional("DEBUG"), calls to this method are left out of non-DEBUG builds, so there
    /// the host stays linked.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    internal void DetachHost()
    {
        if (ThreadBound && host != null)
        {
            host.SetLockedObject(null);
            host = null;
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void Trace(LockOperation operation)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void CheckState()
    {
    }

    /// <summary>
    /// A thread-bound object answers from its own count; any other object asks the workbook lock,
    /// which may be held through another object.
    /// </summary>
    internal bool HasLock
    {
        get
        {
            if (ThreadBound)
            {
                return LockDepth != 0;
            }
            return this.WorkbookLock.HasLock;
        }
    }

    internal int Depth
    {
        get
        {
            return LockDepth;
        }
    }
    
    /// <summary>
    /// Example: at depth 3 this returns 3 and leaves 0, and AddDepth(3) later restores depth 3.
    /// </summary>
    internal int ResetDepth()
    {
        int previous = LockDepth;
        LockDepth = 0;
        return previous;
    }

    internal void AddDepth(int count)
    {
        LockDepth += count;
    }

    /// <summary>
    /// Subtracts this object's share from the shared lock count and reports whether nothing is
    /// left. A thread-bound object counts as one hold whatever its depth, matching Release, which
    /// exits only once: count 2 with depth 2 leaves 1, so false. Otherwise each depth level is one
    /// hold: count 2 with depth 2 leaves 0, so true. With no lock object, or a lock not held, the
    /// answer is true.
    /// </summary>
    internal bool IsSoleHolder
    {
        get
        {
            꼖 workbookLock = this.WorkbookLock;
            if (workbookLock != null && workbookLock.HasLock)
            {
                int count = workbookLock.GetLockCount();
                if (ThreadBound)
                {
                    if (LockDepth != 0)
                    {
                        --count;
                    }
                }
                else
                {
                    count -= LockDepth;
                }
                return count == 0;
            }

            return true;
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal static void Verify(
        HostControl hostControl,
        LockedObject owner
    )
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void Verify(HostControl hostControl)
    {
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void CheckRelease(bool releaseAll = false)
    {
    }

    /// <summary>
    /// Example for a thread-bound object at depth 3: the first two calls only decrement, and the
    /// third exits the shared lock at depth 1. Other objects exit the shared lock on every call.
    /// The depth is decremented after the exit in both cases.
    /// </summary>
    internal void Release(bool releaseAll = true)
    {
        if (ThreadBound)
        {
            if (LockDepth == 1)
            {
                this.WorkbookLock.ExitLock(releaseAll);
            }
        }
        else
        {
            this.WorkbookLock.ExitLock(releaseAll);
        }
        --LockDepth;
    }

    [System.Diagnostics.Conditional("DEBUG")]
    internal void CheckLock()
    {
    }
}

/// <summary>
/// Where a locked object without a host takes its lock: the workbook set that holds the lock
/// (Host), and whether calls must be marshalled to another thread.
/// </summary>
internal interface LockContext
{
    꼖 Host { get; }

    bool IsInvokeRequired();
}

/// <summary>
/// A control that hosts a locked object: it gives the lock context and the workbook set's lock,
/// tells whether calls must be marshalled, and holds the locked object it hosts.
/// </summary>
internal interface HostControl
{
    LockContext GetLockContext();

    꼖 GetWorkbookLock();

    bool InvokeRequired { get; }

    void SetLockedObject(LockedObject lockedObject);
}

internal static class TaskHelpers
{
    /// <summary>
    /// For an AggregateException only the first inner exception's message is returned; any others
    /// are dropped.
    /// </summary>
    internal static string GetMessage(Exception exception)
    {
        ReadOnlyCollection<Exception> inner = (exception as AggregateException)?.InnerExceptions;
        if (inner != null)
        {
            return inner[0].Message;
        }

        return exception.Message;
    }

    internal static void Lock(this IWorkbookSet workbookSet)
    {
        workbookSet.GetLock();
    }

    internal static void Unlock(this IWorkbookSet workbookSet)
    {
        workbookSet.ReleaseLock();
    }

    /// <summary>
    /// The started task is not returned, so the caller cannot await it or see its exceptions.
    /// </summary>
    internal static void Run(Action action)
    {
        Task.Run(action);
    }

    /// <summary>
    /// Starts a long-running loop (a worker queue's) on a thread of its own.
    /// </summary>
    internal static void StartBackground(Action action)
    {
        // LongRunning asks the scheduler for a dedicated thread, so a loop that never ends does
        // not hold a pool thread.
        Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
    }

    internal static void RunDispose(IDisposableObject item)
    {
        // The work runs on a thread-pool thread, after this method may already have returned.
        Task.Run(new Action(item.Run));
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> FromResult<T>(T value)
    {
        return Task.FromResult(value);
    }

    /// <summary>
    /// Hands out the cached TrueTask or FalseTask, so each call for a value returns the same
    /// instance without allocating.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<bool> FromResult(bool value)
    {
        if (!value)
        {
            return FalseTask;
        }

        return TrueTask;
    }

    [
        System.Diagnostics.DebuggerStepThrough,
        System.Diagnostics.Conditional("DEBUG")
    ]
    private static void CheckEnter()
    {
    }

    [
        System.Diagnostics.Conditional("DEBUG"),
        System.Diagnostics.DebuggerStepThrough
    ]
    private static void CheckExit()
    {
    }

    /// <summary>
    /// These overloads and the Track, Begin and Invoke overloads below return the given task as it
    /// is; flag, owner and renderContext are not read.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static Task Track(Task task, bool flag)
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task Track(
        LockedObject owner,
        Task task
    )
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task Track(
        RenderContext renderContext,
        LockedObject owner,
        Task task
    )
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task Track(bool flag, Task task)
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> Track<T>(LockedObject owner, Task<T> task)
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> Track<T>(
        RenderContext renderContext,
        LockedObject owner,
        Task<T> task
    )
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> Track<T>(bool flag, Task<T> task)
    {
        return task;
    }

    [
        System.Diagnostics.DebuggerStepThrough,
        System.Diagnostics.Conditional("DEBUG")
    ]
    internal static void Check()
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void Begin(Task task)
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> Begin<T>(Task<T> task)
    {
        return task;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void Invoke(Func<Task> func)
    {
        // The task returned by func is discarded, so the caller does not wait for it.
        Track(false, func.Invoke());
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static Task<T> Invoke<T>(Func<Task<T>> func)
    {
        return Track<T>(false, func.Invoke());
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void Wait(bool flag, Task task)
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void WaitUnlocked(LockedObject owner, Task task)
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void Wait(Task task)
    {
    }

    /// <summary>
    /// Result blocks until the task ends; a faulted task throws an AggregateException, whose
    /// message GetMessage can unwrap.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static T Wait<T>(Task<T> task)
    {
        return task.Result;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void Wait(
        LockedObject owner,
        Task task
    )
    {
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static T Wait<T>(
        LockedObject owner,
        Task<T> task
    )
    {
        return task.Result;
    }

    internal static readonly Task CompletedTask = Task.CompletedTask;

    /// <summary>
    /// The generic overload is called by name because the bool overload returns TrueTask or
    /// FalseTask, and both are still null while these initializers run.
    /// </summary>
    internal static readonly Task<bool> TrueTask = FromResult<bool>(true);

    internal static readonly Task<bool> FalseTask = FromResult<bool>(false);
}
