/// <summary>
/// Adds no members and behaves exactly as its base sg_쬨.t.
/// </summary>
internal class sg_쫼 : sg_쬨.t
{
}
