/// <summary>
/// Adds no members and behaves exactly as its base sg_쬨.t.yf.
/// </summary>
internal class sg_쬇 : sg_쬨.t.yf
{
}
