/// <summary>
/// Resolves a chart font to a concrete font from the render environment, with its size multiplied
/// by the environment's scale; Paint does nothing.
/// </summary>
internal class ConcreteTypeFace : ConcreteFontFamily
{
	private ConcreteFont font;

	internal ConcreteTypeFace(RenderEnvironment environment, ChartFont chartFont)
	{
		base.Scale = environment.Scale();
		this.Resources = environment.Resources();
		string fontName = chartFont.Name();
		FontStyle fontStyle = ConvertHelper.GetFontStyle(chartFont);
		float size = (float)(chartFont.Size() * base.Scale);
		this.font = environment.GetFont(fontName, fontStyle, size);
	}

	internal ConcreteFont Font()
	{
		return this.font;
	}

	internal override void Paint()
	{
	}
}
