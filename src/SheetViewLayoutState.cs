/// <summary>
/// Collects what a sheet view must redo: three flag sets (invalidated view parts, change flags,
/// pending parts), plus a layout action, index and bool for each of two axes, and an owned
/// InvalidationTracker. Callers OR bits in with the Add methods and strip them with the Clear
/// methods, while the getters test single bits. Invalidating Layout forces both axes to
/// ResetFromWindow with index -1, and clearing Layout resets both to None. SetAxis targets the
/// second axis for rows and the first for columns. HasAnyChange is true while any flag set is
/// non-zero or either axis has an action.
/// </summary>
internal class ViewChangeState
{
	private readonly InvalidationTracker state;

	private InvalidatedViewParts invalidateFlags;

	private ChangeFlags changeFlags;

	private PendingParts updateFlags;

	private AxisLayoutAction firstAxisMode;

	private AxisLayoutAction secondAxisMode;

	/// <summary>
	/// Holds -1 after a reset or a Layout invalidation; SetAxis stores a clamped value. The field
	/// starts at 0 before either happens.
	/// </summary>
	private int firstAxisIndex;

	private int secondAxisIndex;

	private bool firstAxisFlag;

	private bool secondAxisFlag;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasAnyChange()
	{
		// True when any of the three flag sets is non-zero or 찎 reports that either axis mode is
		// set.
		if (!this.HasInvalidateFlags() && !this.찎() && !this.HasChangeFlags())
		{
			return this.HasUpdateFlags();
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasUpdateFlags()
	{
		return updateFlags != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasInvalidateFlags()
	{
		return invalidateFlags != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasChangeFlags()
	{
		return changeFlags != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 헴()
	{
		return (updateFlags & PendingParts.Frame) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 픿()
	{
		return (updateFlags & PendingParts.Axes) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 풊()
	{
		return (updateFlags & PendingParts.ChartGroups) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 폕()
	{
		return (updateFlags & PendingParts.윛) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 팠()
	{
		return (updateFlags & PendingParts.숨) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 퉫()
	{
		return (updateFlags & PendingParts.LegendLayout) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 톶()
	{
		return (updateFlags & PendingParts.Title) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 턁()
	{
		return (updateFlags & PendingParts.PlotAreaLayout) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 큌()
	{
		return (updateFlags & PendingParts.얱) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쾗()
	{
		return (updateFlags & PendingParts.왦) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 컢()
	{
		return (updateFlags & PendingParts.Legend) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 츭()
	{
		return (invalidateFlags & InvalidatedViewParts.Headers) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쵸()
	{
		return (invalidateFlags & InvalidatedViewParts.Outline) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쳃()
	{
		return (invalidateFlags & InvalidatedViewParts.쀉) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 찎()
	{
		if (!this.쭙())
		{
			return this.쪤();
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쭙()
	{
		return firstAxisMode != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쪤()
	{
		return secondAxisMode != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 짯()
	{
		return (changeFlags & ChangeFlags.Value1) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 줺()
	{
		return (changeFlags & ChangeFlags.Value2) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 종()
	{
		return (changeFlags & ChangeFlags.Value8) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쟐()
	{
		return (changeFlags & ChangeFlags.Value4) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal InvalidationTracker GetState()
	{
		return state;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFirstAxisIndex()
	{
		return firstAxisIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstAxisIndex(int index)
	{
		firstAxisIndex = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSecondAxisIndex()
	{
		return secondAxisIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondAxisIndex(int index)
	{
		secondAxisIndex = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AxisLayoutAction GetFirstAxisMode()
	{
		return firstAxisMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AxisLayoutAction GetSecondAxisMode()
	{
		return secondAxisMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetFirstAxisFlag()
	{
		return firstAxisFlag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetSecondAxisFlag()
	{
		return secondAxisFlag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChangeFlags GetChangeFlags()
	{
		return changeFlags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PendingParts GetUpdateFlags()
	{
		return updateFlags;
	}

	/// <summary>
	/// Flag sets and axis modes start at their zero values, and indices start at 0, not -1, until a
	/// reset runs.
	/// </summary>
	internal ViewChangeState()
	{
		state = new InvalidationTracker();
	}

	[System.Diagnostics.Conditional("DEBUG")]
	internal void 삾()
	{
	}

	internal void ClearUpdateFlags(PendingParts flags)
	{
		// Only the given bits are removed. For example, clearing Title from Frame|Title leaves
		// Frame.
		updateFlags &= ~flags;
	}

	internal void ClearInvalidateFlags(InvalidatedViewParts flags)
	{
		invalidateFlags &= ~flags;
		// Clearing Layout also resets both axes, so no axis action outlives the Layout bit.
		if ((flags & InvalidatedViewParts.Layout) != 0)
		{
			this.ResetFirstAxis();
			this.ResetSecondAxis();
		}
	}

	internal void ResetSecondAxis()
	{
		secondAxisMode = AxisLayoutAction.None;
		secondAxisIndex = -1;
		secondAxisFlag = false;
	}

	internal void ResetFirstAxis()
	{
		firstAxisMode = AxisLayoutAction.None;
		firstAxisIndex = -1;
		firstAxisFlag = false;
	}

	internal void ClearChangeFlags(ChangeFlags flags)
	{
		changeFlags &= ~flags;
	}

	internal void AddUpdateFlags(PendingParts flags)
	{
		updateFlags |= flags;
	}

	internal void AddInvalidateFlags(InvalidatedViewParts flags)
	{
		invalidateFlags |= flags;
		// The axis bools are ORed, not assigned: with Layout|식 both become true, while a later
		// Layout alone keeps any true already there until a reset.
		if ((flags & InvalidatedViewParts.Layout) != 0)
		{
			secondAxisMode = AxisLayoutAction.ResetFromWindow;
			firstAxisMode = AxisLayoutAction.ResetFromWindow;
			secondAxisIndex = -1;
			firstAxisIndex = -1;
			bool flag = (flags & InvalidatedViewParts.식) != 0;
			secondAxisFlag |= flag;
			firstAxisFlag |= flag;
		}
	}

	internal void AddChangeFlags(ChangeFlags flags)
	{
		changeFlags |= flags;
	}

	/// <summary>
	/// A zero argument leaves that flag set unchanged.
	/// </summary>
	internal void AddFlags(InvalidatedViewParts invalidated, ChangeFlags changes, PendingParts pending)
	{
		this.AddInvalidateFlags(invalidated);
		this.AddChangeFlags(changes);
		this.AddUpdateFlags(pending);
	}

	internal void SetAxis(SheetViewLayout layout, AxisLayoutAction action, bool isRow, int index, bool fullLines)
	{
		// Rows go to the second axis with ClampRow and columns to the first with ClampColumn.
		// Mode, index and bool are overwritten outright.
		if (isRow)
		{
			secondAxisMode = action;
			secondAxisIndex = layout.ClampRow(index);
			secondAxisFlag = fullLines;
		}
		else
		{
			firstAxisMode = action;
			firstAxisIndex = layout.ClampColumn(index);
			firstAxisFlag = fullLines;
		}
	}
}
