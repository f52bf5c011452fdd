/// <summary>
/// Concrete subclass of UIElement.Appearance with an empty body, adding no members.
/// </summary>
internal class DefaultAppearance : UIElement.Appearance
{
}
