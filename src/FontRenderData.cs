/// <summary>
/// Render data a FontRecord keeps for the device that last measured it (FontRecord.GetExtraData):
/// 뽔 is the zoom scale and 쀉 the dpiY it was built for; RenderDevice.GetCachedFont reuses it only
/// while both still match, and 뽙 releases it.
/// </summary>
internal abstract class FontRenderData
{
	internal double ZoomScale;

	internal double DpiY;

	internal abstract void Release();
}
