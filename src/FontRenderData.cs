/// <summary>
/// Render data a FontRecord keeps for the device that last measured it (FontRecord.GetExtraData):
/// 뽔 is the zoom scale and 쀉 the dpiY it was built for; RenderDevice.GetCachedFont reuses it only
/// while both still match, and 뽙 releases it.
/// </summary>
internal abstract class 쑌
{
	internal double 뽔;

	internal double 쀉;

	internal abstract void 뽙();
}
