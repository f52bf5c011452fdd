/// <summary>
/// Holds a single sg_臵 instance, created when the object is constructed.
/// </summary>
internal class sg_馻
{
    private sg_臵 裷;
    internal sg_馻()
    {
        裷 = new sg_臵();
    }
}
