/// <summary>
/// Concrete subclass of UIElement.Appearance.AppearanceVariant with an empty body, adding nothing.
/// </summary>
internal class DefaultAppearanceVariant : UIElement.Appearance.AppearanceVariant
{
}
