/// <summary>
/// Keeps two independent bit sets, a state set of sg_챆 and a change set of sg_쭔. Callers set bits
/// with the 븹 overloads, clear them with the 비 overloads, and query them one bit at a time or as a
/// whole.
/// </summary>
internal class sg_쳠
{
	private sg_챆 stateFlags;

	private sg_쭔 changeFlags;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻓()
	{
		// True when any bit in either set is on; 뻈 and 뺽 test each set alone.
		return this.뻈() || this.뺽();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻈()
	{
		return this.stateFlags != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺽()
	{
		return this.changeFlags != (sg_쭔)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺲()
	{
		return (this.stateFlags & sg_챆.비) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺧()
	{
		return (this.stateFlags & sg_챆.빏) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺜()
	{
		return (this.stateFlags & sg_챆.빚) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺑()
	{
		return (this.stateFlags & sg_챆.빥) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺆()
	{
		return (this.stateFlags & sg_챆.빰) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빻()
	{
		return (this.stateFlags & sg_챆.빻) != (sg_챆)0;
	}

	/// <summary>
	/// Go by each body, not the name: several getters test a bit named differently from themselves,
	/// as 빰 tests sg_챆.뺆.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빰()
	{
		return (this.stateFlags & sg_챆.뺆) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빥()
	{
		return (this.stateFlags & sg_챆.뺑) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빚()
	{
		return (this.stateFlags & sg_챆.뺜) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빏()
	{
		return (this.stateFlags & sg_챆.뺧) != (sg_챆)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_챆 비()
	{
		return this.stateFlags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쭔 븹()
	{
		return this.changeFlags;
	}

	internal void 비(sg_챆 flags)
	{
		// Clears only the bits given and keeps the rest; passing several bits at once clears them
		// all.
		this.stateFlags = this.stateFlags & ~flags;
	}

	internal void 비(sg_쭔 flags)
	{
		this.changeFlags = this.changeFlags & ~flags;
	}

	internal void 븹(sg_챆 flags)
	{
		this.stateFlags |= flags;
	}

	internal void 븹(sg_쭔 flags)
	{
		this.changeFlags |= flags;
	}

	/// <summary>
	/// Sets the state bits first and then the change bits; neither call clears anything.
	/// </summary>
	internal void 븹(sg_챆 state, sg_쭔 changes)
	{
		this.븹(state);
		this.븹(changes);
	}

	public sg_쳠()
	{
	}
}
