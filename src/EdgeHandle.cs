/// <summary>
/// Immutable record of one selection handle: its square on the device, the side or corner it sits
/// on, and whether HitTestHandle considers it. IsUnset needs both empty bounds and
/// HandlePosition.None, and Unset is built from IntRect.fvz and None.
/// </summary>
internal struct EdgeHandle
{
	private readonly IntRect bounds;

	private readonly HandlePosition position;

	private readonly bool maintainScale;

	internal bool IsUnset => bounds.IsEmpty() && position == HandlePosition.None;

	internal bool MaintainScale => maintainScale;

	internal IntRect Bounds => bounds;

	internal HandlePosition Position => position;

	internal static readonly EdgeHandle Unset = new EdgeHandle(IntRect.fvz, HandlePosition.None, maintainScale: false);

	internal EdgeHandle(IntRect bounds, HandlePosition position, bool maintainScale)
	{
		this.bounds = bounds;
		this.position = position;
		this.maintainScale = maintainScale;
	}
}
