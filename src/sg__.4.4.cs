using SpreadsheetGear.Advanced.Cells;

#pragma warning disable 1591

/// <summary>
/// Keeps track of the presenter that was found by the current and the previous search.
/// </summary>
internal class sg_촢
{
	private sg_쳊 current;
	private sg_쳊 previous;
	private sg_쫐 transformer;

	internal sg_촢()
	{
		this.transformer = new sg_쫐();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빰()
	{
		return this.빚() == sg_퇲.빚;
	}

	/// <summary>
	/// returns true if the found presenter differs from the previous one
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빥()
	{
		// Compares by reference, so finding the same presenter again counts as no change.
		return this.current != this.previous;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_퇲 빚()
	{
		// With no presenter found the type is the default none value.
		if (this.current == null)
			return sg_퇲.븹;

		return this.current.비();
	}

	internal bool 븹(sg_쳊 presenter, int index1, int index2)
	{
		if (presenter.비(index1, index2))
		{
			this.븹(presenter);
			return true;
		}
		return false;
	}

	internal bool 븹(sg_쳊 presenter, sg_퇲 type)
	{
		if (presenter.비() == type)
		{
			this.븹(presenter);
			return true;
		}
		return false;
	}

	internal bool 빏()
	{
		// Moves the current result to previous before clearing it, so the return value reports
		// whether the last search found something different.
		this.previous = this.current;
		this.current = null;
		return this.비();
	}

	internal bool 비()
	{
		return this.빥();
	}

	internal void 븹()
	{
		this.previous = this.current;
		this.current = null;
	}

	private void 븹(sg_쳊 presenter)
	{
		this.current = presenter;
	}
}
