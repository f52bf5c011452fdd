/// <summary>
/// Immutable handle: its hit box, which edge or corner it sits on, and whether it takes part in hit
/// testing.
/// </summary>
internal struct EdgeHandle
{
	private readonly 헹 bounds;

	private readonly HandlePosition position;

	private readonly bool maintainScale;

	internal bool IsUnset => bounds.뽔() && position == HandlePosition.None;

	internal bool MaintainScale => maintainScale;

	internal 헹 Bounds => bounds;

	internal HandlePosition Position => position;

	internal static readonly EdgeHandle Unset = new EdgeHandle(헹.fvz, HandlePosition.None, maintainScale: false);

	internal EdgeHandle(헹 bounds, HandlePosition position, bool maintainScale)
	{
		this.bounds = bounds;
		this.position = position;
		this.maintainScale = maintainScale;
	}
}
