/// <summary>
/// A region-kind object model element whose only state is a 헹 value, read and replaced through
/// Bounds.
/// </summary>
internal class BoundedObject : ObjectModel.ObjectBase
{
    private 헹 bounds;

    internal 헹 Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal override ObjectKind ElementKind
    {
        get { return ObjectKind.Region; }
    }

    public BoundedObject()
    {
    }
}
