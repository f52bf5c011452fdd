/*
 * Static helpers: extension methods that acquire and release an IWorkbookSet lock, cached finished
 * tasks (no result, true and false), a Task.Delay wrapper, and Task.Run launchers. It also holds
 * step-through methods that return their argument unchanged.
 */
using System.Diagnostics;
using System.Threading.Tasks;
internal static class sg_ⅳ
{
	/// <summary>
	/// Releases the lock that 親 below acquires, so calls to the two must be paired.
	/// </summary>
	internal static void 裷(this SpreadsheetGear.IWorkbookSet A_0)
	{
		A_0.ReleaseLock();
	}
	internal static void 親(this SpreadsheetGear.IWorkbookSet A_0)
	{
		A_0.GetLock();
	}
	[DebuggerStepThrough]
	internal static Task<裷> 裷<裷>(裷 A_0)
	{
		return Task.FromResult(A_0);
	}
	internal static readonly Task fzj = Task.CompletedTask;
	internal static readonly Task<bool> fzk = 裷(true);
	internal static readonly Task<bool> 詝 = 裷(false);
	internal static int 謐 = 0;
	internal static Task 裷(int A_0)
	{
		return Task.Delay(A_0);
	}

	[DebuggerStepThrough]
	internal static Task 親(Task A_0) { return A_0; }

	[DebuggerStepThrough]
	internal static Task<裷> 裷<裷>(Task<裷> A_0) { return A_0; }

	[DebuggerStepThrough]
	internal static void 裷(Task A_0) { }

	internal static void 裷(System.Action A_0)
	{
		Task.Run(A_0);
	}
	internal static void 裷(sg_廿 A_0)
	{
		Task.Run(A_0.娚);
	}
}
