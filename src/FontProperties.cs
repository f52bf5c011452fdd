/// <summary>
/// What a font is asked for (V1 씁; V0 sg_즆, whose readable copies are FontKey in FontKey.cs and
/// ChartUtil.cs): a name compared through the culture's comparer, a style, two sizes and the
/// device's appearance. RenderDevice keeps one and overwrites it on every font request:
/// size is the size in device pixels, deviceSize the size in points as the caller gave it
/// (RenderDevice.GetFont passes (points * pointToPixelY, points)).
/// </summary>
internal class FontProperties
{
	internal WorkbookCulture fontNameComparer;

	internal string name;

	internal FontStyleFlags style;

	internal double size;

	internal double deviceSize;

	internal TextAppearance appearance;

	public override int GetHashCode()
	{
		// The sizes are cut to whole numbers for hashing only; Equals still tells them apart.
		return HashHelper.Combine(name.GetHashCode(), (int)appearance, (int)style, (int)deviceSize, (int)size);
	}

	public override bool Equals(object obj)
	{
		FontProperties other = obj as FontProperties;
		return other != null && fontNameComparer.NamesEqual(other.name, name) && other.appearance == appearance && other.style == style && other.size == size && other.deviceSize == deviceSize;
	}

	/// <summary>
	/// The appearance is not set here; the constructors set it.
	/// </summary>
	internal void Set(WorkbookCulture comparer, string name, FontStyleFlags style, double size, double deviceSize)
	{
		fontNameComparer = comparer;
		this.name = name;
		this.style = style;
		this.size = size;
		this.deviceSize = deviceSize;
	}

	internal FontProperties()
	{
		appearance = TextAppearance.Normal;
	}

	internal FontProperties(FontProperties source)
	{
		appearance = source.appearance;
		Set(source.fontNameComparer, source.name, source.style, source.size, source.deviceSize);
	}
}

/// <summary>
/// The kind of device a font is prepared for (FontProperties.appearance; V0 sg_컄, ChartUtil's
/// FontVariant). Only the default value is named by any caller.
/// </summary>
internal enum TextAppearance
{
	Normal = 0
}
