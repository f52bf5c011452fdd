/// <summary>
/// Builds a text element's font: the spec's name and style, with its size converted to device units
/// by the layout manager, select a FontInfo. Invalidate does nothing.
/// </summary>
class CustomScales : TextElement
{
	private FontInfo font;

	internal CustomScales(LayoutManager layoutManager, FontSpec fontSpec)
	{
		base.Owner = layoutManager.GetOwner();
		this.Settings = layoutManager.GetSettings();
		string name = fontSpec.GetName();
		FontStyleFlags style = FontScaling.GetStyle(fontSpec);
		double size = layoutManager.ToDeviceSize(fontSpec.GetSize());
		Font = layoutManager.GetFontInfo(name, style, size);
	}

	internal FontInfo Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal override void Invalidate()
	{
	}
}
