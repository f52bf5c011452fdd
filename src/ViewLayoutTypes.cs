/// <summary>
/// What an axis of the sheet view does at its next layout (凇 keeps one per axis; SheetViewLayout
/// sets and reads them): 뽔 nothing, 쀉 start at the index, 삾 shift forward to it, 셳 start back
/// at it, 숨/식 rebuild from the current or first line, 쎒 take the window's first line again.
/// </summary>
internal enum AxisLayoutAction
{
	None,
	StartAt,
	ShiftTo,
	StartBackAt,
	Relayout,
	식,
	ResetFromWindow
}

/// <summary>
/// Parts of the sheet view that were invalidated (凇); 삾 also resets both axes, and 식 with it
/// marks them to keep their lines whole.
/// </summary>
[System.Flags]
internal enum InvalidatedViewParts
{
	쀉 = 1,
	Layout = 2,
	Headers = 4,
	Outline = 8,
	식 = 0x10
}

/// <summary>
/// How SheetViewLayout.Scroll moves an axis: 쀉 back and 삾 forward by an amount, 셳 to an index,
/// 숨 to the far end; any other kind scrolls to the start.
/// </summary>
internal enum AxisScrollKind
{
	ToStart,
	Back,
	Forward,
	ToIndex,
	ToEnd
}

/// <summary>
/// How the last line of an axis is fitted: 뽔 leaves out a line that would not fit whole, 삾 lets
/// it overflow.
/// </summary>
internal enum LastLineFit
{
	WholeLinesOnly,
	AllowOverflow
}

/// <summary>
/// The capacity limits of a row's glyph store (FreeListArray&lt;CharacterInfo, 㦸&gt;): the same
/// fixed size as MaxGridLimits.
/// </summary>
internal struct GlyphStoreLimits : IFreeListLimits
{
	public int GetSoftCapacity()
	{
		return 2147482623;
	}

	public int GetMaxCapacity()
	{
		return 2147482623;
	}
}
