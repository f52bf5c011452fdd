/// <summary>
/// V1 DeviceFontData (V0 sg_켽, called in CoreGraphics.GetFont; readable copies CustomScales.cs and
/// ConcreteTypeFace.cs): the font a RenderDevice builds for a FontRecord, kept in the record's
/// extra data (FontRenderData): ctor(device, font), 뽔() the font; the base fields 뽔/쀉 hold the zoom scale and
/// dpiY it was built for. 뽙 is empty, as in both copies: the device's font cache shares the font
/// with every other record.
/// </summary>
internal sealed class DeviceFontData : FontRenderData
{
	private FontInfo font;

	internal DeviceFontData(RenderDevice device, FontRecord record)
	{
		base.ZoomScale = device.GetZoomScale();
		base.DpiY = device.GetDpiY();
		TextElementRun run = new TextElementRun();
		run.LoadFont(record);
		font = device.GetFont(run);
	}

	internal FontInfo GetFont() => font;

	internal override void Release()
	{
	}
}
