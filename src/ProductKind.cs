/// <summary>
/// The product a licence check is made for. WindowsDesktop needs a Windows Desktop or Bundle
/// signed licence; Default (0, the value of default(ProductKind)) needs none in particular.
/// </summary>
internal enum ProductKind
{
	Default,
	WindowsDesktop
}
