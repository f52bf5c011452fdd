using SpreadsheetGear.Advanced.Cells;

#pragma warning disable 1591

/// <summary>
/// Keeps track of the presenter that was found by the current and the previous search.
/// </summary>
internal class HitTester
{
	private ISelectable current;
	private ISelectable previous;
	private SelectionHandles transformer;

	internal HitTester()
	{
		this.transformer = new SelectionHandles();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsChartAreaFound()
	{
		return this.GetFoundKind() == ChartElementKind.ChartArea;
	}

	/// <summary>
	/// returns true if the found presenter differs from the previous one
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasFoundChanged()
	{
		// Compares by reference, so finding the same presenter again counts as no change.
		return this.current != this.previous;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartElementKind GetFoundKind()
	{
		// With no presenter found the type is the default none value.
		if (this.current == null)
			return ChartElementKind.None;

		return this.current.GetSelectionKind();
	}

	internal bool HitTest(ISelectable presenter, int index1, int index2)
	{
		if (presenter.HitTest(index1, index2))
		{
			this.SetFound(presenter);
			return true;
		}
		return false;
	}

	internal bool HitTest(ISelectable presenter, ChartElementKind type)
	{
		if (presenter.GetSelectionKind() == type)
		{
			this.SetFound(presenter);
			return true;
		}
		return false;
	}

	internal bool Finish()
	{
		// Moves the current result to previous before clearing it, so the return value reports
		// whether the last search found something different.
		this.previous = this.current;
		this.current = null;
		return this.비();
	}

	internal bool 비()
	{
		return this.HasFoundChanged();
	}

	internal void Reset()
	{
		this.previous = this.current;
		this.current = null;
	}

	/// <summary>
	/// The kind of the element the last finished search found: after Finish (or Reset) the found
	/// presenter is held as previous. The selected type of the V0 painter state (ChartCanvas
	/// SyncSelection); written from ChartRenderer's caller.
	/// </summary>
	internal ChartElementKind GetSelectedKind()
	{
		if (this.previous == null)
			return ChartElementKind.None;
		return this.previous.GetSelectionKind();
	}

	/// <summary>Drops the found and the previously found presenter (the selection is cleared).</summary>
	internal void Clear()
	{
		this.current = null;
		this.previous = null;
	}

	private void SetFound(ISelectable presenter)
	{
		this.current = presenter;
	}
}
