/*
 * Coordinates ownership of a shared workbook set lock and provides task helpers used around it.
 * ParallelSync resolves the data and lock from an override when one is given, otherwise from the
 * core workbook set, and counts how many times this holder has taken the lock. In single-threaded
 * mode the underlying lock is released only when the outermost hold ends, and IsOnlyLockHolder
 * subtracts one for any nesting; otherwise every hold maps to one underlying acquisition and
 * release. TaskHelper wraps lock calls, background work and cached completed tasks; most of its
 * With, Observe and Complete methods return or ignore the given task unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SpreadsheetGear
{
	internal abstract class ParallelSync
	{
		internal enum AsyncOperation
		{
			Operation0 = 0, Operation1 = 1, Operation2 = 2, Operation3 = 3, Operation4 = 4, Operation5 = 5, Operation6 = 6,
			Operation7 = 7, Operation8 = 8, Operation9 = 9, Operation10 = 10, Operation11 = 11, Operation12 = 12, Operation13 = 13,
			Operation14 = 14, Operation15 = 15, Operation16 = 16, Operation17 = 17, Operation18 = 18, Operation19 = 19, Operation20 = 20,
			Operation21 = 21, Operation22 = 22, Operation23 = 23, Operation24 = 24, Operation25 = 25, Operation26 = 26, Operation27 = 27,
			Operation28 = 28, Operation29 = 29, Operation30 = 30, Operation31 = 31, Operation32 = 32, Operation33 = 33, Operation34 = 34,
			Operation35 = 35, Operation36 = 36, Operation37 = 37, Operation38 = 38, Operation39 = 39, Operation40 = 40,
			Operation41 = 41, Operation42 = 42, Operation43 = 43, Operation44 = 44, Operation45 = 45, Operation46 = 46,
			Operation47 = 47, Operation48 = 48, Operation49 = 49, Operation50 = 50, Operation51 = 51, Operation52 = 52,
			Operation53 = 53, Operation54 = 54, Operation55 = 55, Operation56 = 56, Operation57 = 57, Operation58 = 58, Operation59 = 59
		}

		internal enum CheckFireStateChangedMode
		{
			None = 0, Immediate = 1, Deferred = 2
		}

		/// <summary>
		/// Number of lock holds taken through this instance; changed by AddCount, TakeCount and
		/// ReleaseLock.
		/// </summary>
		protected int count;
		/// <summary>
		/// When non-null, it takes precedence over the core workbook set for both data and lock
		/// lookup.
		/// </summary>
		private WorkbookSetData overrideWorkbookSetData;
		internal CoreWorkbookSet coreWorkbookSet;
		internal readonly bool isSingleThreaded;

		/// <summary>
		/// Deferred is the default mode when callers give none.
		/// </summary>
		internal abstract Task GetLockAsync(CheckFireStateChangedMode checkFireStateChangedMode = CheckFireStateChangedMode.Deferred);

		internal abstract Task ReleaseLockAsync();

		protected ParallelSync(bool isSingleThreaded, CoreWorkbookSet coreWorkbookSet, WorkbookSetData overrideWorkbookSetData)
		{
			this.isSingleThreaded = isSingleThreaded;
			this.coreWorkbookSet = coreWorkbookSet;
			this.overrideWorkbookSetData = overrideWorkbookSetData;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal WorkbookSetData GetWorkbookSetData()
		{
			if (overrideWorkbookSetData == null)
			{
				return coreWorkbookSet.GetWorkbookSetData();
			}
			return overrideWorkbookSetData;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal WorkbookSetLock GetWorkbookSetLock()
		{
			if (overrideWorkbookSetData == null)
			{
				return coreWorkbookSet.GetWorkbookSetLock();
			}
			return overrideWorkbookSetData.workbookSetLock;
		}

		internal int TakeCount()
		{
			// Returns the current count and resets it to zero in one step, e.g. count 3 returns 3
			// and leaves 0.
			int result = count;
			count = 0;
			return result;
		}

		internal void AddCount(int add)
		{
			count += add;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsOnlyLockHolder()
		{
			WorkbookSetLock workbookSetLock = GetWorkbookSetLock();
			// With no lock or a lock not held, this holder counts as the only one.
			if (workbookSetLock != null && workbookSetLock.HasLock)
			{
				int num = workbookSetLock.GetLockCount();
				if (isSingleThreaded)
				{
					// Single-threaded nesting maps to one underlying acquisition, so any non-zero
					// count removes exactly one: lock count 1 and count 3 gives 0, which means
					// only holder.
					if (count != 0)
					{
						num--;
					}
				}
				else
				{
					// Each hold maps to one acquisition: lock count 3 and count 2 leaves 1, so
					// another holder exists and the result is false.
					num -= count;
				}
				if (num != 0)
				{
					return false;
				}
			}
			return true;
		}

		internal void ReleaseLock(bool ignoreExceptions = true)
		{
			if (isSingleThreaded)
			{
				// Only the outermost hold (count 1) releases the underlying lock; inner releases
				// just decrement.
				if (count == 1)
				{
					GetWorkbookSetLock().Release(ignoreExceptions);
				}
			}
			else
			{
				GetWorkbookSetLock().Release(ignoreExceptions);
			}
			// Decrements on every call, in both modes, after any release.
			count--;
		}
	}

	internal static class TaskHelper
	{
		internal static string GetMessage(Exception ex)
		{
			// For an AggregateException only the first inner exception's message is used; other
			// exceptions give their own message.
			ReadOnlyCollection<Exception> readOnlyCollection = ((ex as AggregateException) != null) ? ((AggregateException)ex).InnerExceptions : null;
			if (readOnlyCollection != null)
			{
				return readOnlyCollection[0].Message;
			}
			return ex.Message;
		}

		internal static void AcquireLock(this IWorkbookSet workbookSet)
		{
			workbookSet.GetLock();
		}

		internal static void FreeLock(this IWorkbookSet workbookSet)
		{
			workbookSet.ReleaseLock();
		}

		/// <summary>
		/// Queues the action on the thread pool and returns without waiting or observing the task.
		/// </summary>
		internal static void RunInBackground(Action action)
		{
			Task.Run(action);
		}

		internal static void RunInBackground(BackgroundRequest request)
		{
			Task.Run(new Action(request.Execute));
		}

		[DebuggerStepThrough]
		internal static Task<TResult> FromResult<TResult>(TResult result)
		{
			return Task.FromResult<TResult>(result);
		}

		[DebuggerStepThrough]
		internal static Task<bool> FromBool(bool value)
		{
			// Returns one of two cached tasks instead of allocating a new one per call.
			if (!value)
			{
				return TaskHelper.FalseTask;
			}
			return TaskHelper.TrueTask;
		}

		[DebuggerStepThrough]
		internal static Task Observe(Task task, bool throwException)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task WithFireStateCheck(ParallelSync checkFireStateChangedMode, Task task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task WithLock(LockSync sync, ParallelSync parallelSync, Task task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task WithExceptionMode(bool throwException, Task task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task<TResult> WithFireStateCheck<TResult>(ParallelSync checkFireStateChangedMode, Task<TResult> task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task<TResult> WithLock<TResult>(LockSync sync, ParallelSync parallelSync, Task<TResult> task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task<TResult> WithExceptionMode<TResult>(bool throwException, Task<TResult> task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static void Forget(Task task)
		{
		}

		[DebuggerStepThrough]
		internal static Task<TResult> Observe<TResult>(Task<TResult> task)
		{
			return task;
		}

		[DebuggerStepThrough]
		internal static Task<TResult> Run<TResult>(Func<Task<TResult>> function)
		{
			Task<TResult> task;
			try
			{
				task = WithExceptionMode<TResult>(false, function());
			}
			finally
			{
			}
			return task;
		}

		[DebuggerStepThrough]
		internal static void Complete(bool throwException, Task task)
		{
		}

		[DebuggerStepThrough]
		internal static void Complete(ParallelSync checkFireStateChangedMode, Task task)
		{
		}

		[DebuggerStepThrough]
		internal static TResult GetResult<TResult>(ParallelSync checkFireStateChangedMode, Task<TResult> task)
		{
			// Blocks until the task completes; through Task.Result a fault surfaces wrapped in an
			// AggregateException.
			return task.Result;
		}

		/// <summary>
		/// Static fields initialize in textual order, so TrueTask and FalseTask exist before
		/// FromBool can return them.
		/// </summary>
		internal static readonly Task CompletedTask = Task.CompletedTask;

		internal static readonly Task<bool> TrueTask = TaskHelper.FromResult<bool>(true);

		internal static readonly Task<bool> FalseTask = TaskHelper.FromResult<bool>(false);
	}
}
