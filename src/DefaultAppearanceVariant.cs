/// <summary>
/// Appearance variant with nothing added to its base type.
/// </summary>
internal class DefaultAppearanceVariant : ᾔ.Appearance.AppearanceVariant
{
}
