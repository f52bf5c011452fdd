/// <summary>
/// The calculation engine's dependency cache (CalcEngine.Tracker; the other readable copy's
/// CalcCache, made on first use by GetTracker). No build holds the class: only its callers show
/// it. It is cleared before a full recalculation (Reset), told when a running calculation is asked
/// to stop (삾, WorkbookSet.cs RequestCancel) and when the pending navigator updates were applied (쀉), and
/// shut down with the engine (Shutdown). It holds nothing yet, so each of these only records the
/// state the callers leave it in.
/// </summary>
internal sealed class DependencyTracker
{
	private readonly 꼖 owner;

	private bool cancelRequested;

	private bool shutDown;

	internal DependencyTracker(꼖 owner)
	{
		this.owner = owner;
	}

	internal 꼖 GetOwner()
	{
		return owner;
	}

	internal bool IsCancelRequested()
	{
		return cancelRequested;
	}

	internal bool IsShutDown()
	{
		return shutDown;
	}

	/// <summary>Forgets what was cached (CalcEngine.CalculateFull).</summary>
	internal void Reset()
	{
		cancelRequested = false;
	}

	/// <summary>A running calculation was asked to stop.</summary>
	internal void RequestCancel()
	{
		cancelRequested = true;
	}

	/// <summary>The pending navigator updates of a calculation pass were applied.</summary>
	internal void OnUpdatesApplied()
	{
		cancelRequested = false;
	}

	internal void Shutdown()
	{
		shutDown = true;
	}
}
