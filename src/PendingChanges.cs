/// <summary>
/// Tracks two independent sets of pending work as bit flags, one of PendingParts and one of
/// ChangeFlags. Add ORs bits into a set, Clear masks them out, and HasAny is true while either set
/// has any bit left. Each HasFlag method tests a single PendingParts bit, and the getters expose
/// both raw sets.
/// </summary>
internal class PendingChanges
{
	private PendingParts state;

	private ChangeFlags changeFlags;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasAny()
	{
		return HasStateChanges() || HasChangeFlags();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasStateChanges()
	{
		return state != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasChangeFlags()
	{
		return changeFlags != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag1()
	{
		return (state & PendingParts.Frame) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag2()
	{
		return (state & PendingParts.Axes) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag3()
	{
		return (state & PendingParts.ChartGroups) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag4()
	{
		return (state & PendingParts.숨) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag5()
	{
		return (state & PendingParts.Legend) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag6()
	{
		return (state & PendingParts.LegendLayout) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag7()
	{
		return (state & PendingParts.Title) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag8()
	{
		return (state & PendingParts.PlotAreaLayout) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag9()
	{
		return (state & PendingParts.얱) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFlag10()
	{
		return (state & PendingParts.왦) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PendingParts GetState()
	{
		return state;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChangeFlags GetChangeFlags()
	{
		return changeFlags;
	}

	/// <summary>
	/// The Conditional attribute removes calls to Validate unless DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	internal void Validate()
	{
	}

	internal void Clear(PendingParts flags)
	{
		// Clearing bits that are not set is harmless: with Frame and Axes pending, Clear(Axes)
		// leaves only Frame.
		state &= ~flags;
	}

	internal void Clear(ChangeFlags flags)
	{
		changeFlags &= ~flags;
	}

	internal void Add(PendingParts flags)
	{
		state |= flags;
	}

	internal void Add(ChangeFlags flags)
	{
		changeFlags |= flags;
	}

	internal void Add(PendingParts stateFlags, ChangeFlags flags)
	{
		// Both sets are updated, and since they are separate fields the order does not matter.
		Add(stateFlags);
		Add(flags);
	}
}
