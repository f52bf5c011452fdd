/// <summary>
/// Immutable handle: its hit box, which edge or corner it sits on, and whether it takes part in hit
/// testing.
/// </summary>
internal struct EdgeHandle
{
	private readonly 헹 bounds;

	private readonly 멦 position;

	private readonly bool maintainScale;

	internal bool IsUnset => bounds.뽔() && position == 멦.뽔;

	internal bool MaintainScale => maintainScale;

	internal 헹 Bounds => bounds;

	internal 멦 Position => position;

	internal static readonly EdgeHandle Unset = new EdgeHandle(헹.fvz, 멦.뽔, maintainScale: false);

	internal EdgeHandle(헹 bounds, 멦 position, bool maintainScale)
	{
		this.bounds = bounds;
		this.position = position;
		this.maintainScale = maintainScale;
	}
}
