/// <summary>
/// Stateless singleton. EnsureInitialized does nothing, and calling it only forces static setup.
/// </summary>
internal class DefaultHandler : RenderDeviceFactory
{
    internal static readonly DefaultHandler Instance = new DefaultHandler();
	private DefaultHandler()
	{
	}

	internal static void EnsureInitialized()
	{
	}

	internal override RenderDevice CreateDevice()
	{
		return new MeasuringRenderDevice(RenderEnvironment.Default);
	}

	/// <summary>
	/// Only an item of exactly this concrete type is accepted, not subclasses; null is rejected.
	/// </summary>
	internal override bool DeviceFits(RenderDevice item, bool flag, int index, FontRecord context)
	{
		return item != null
			&& item.GetType() == typeof(MeasuringRenderDevice)
			&& item.Matches(flag, index, context);
	}
}

/// <summary>
/// Makes the render devices that a workbook set draws with (TextElementFlags), and tells whether a device made
/// before still fits the given options and fonts (뷯).
/// </summary>
internal abstract class RenderDeviceFactory
{
	internal abstract RenderDevice CreateDevice();

	internal abstract bool DeviceFits(RenderDevice item, bool flag, int index, FontRecord context);
}
