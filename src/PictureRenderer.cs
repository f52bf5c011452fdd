/// <summary>
/// The picture of a picture shape (ShapeRenderer; the V6 copy ShapeBase+ShapeXXX.cs names it 賔):
/// the device's renderer of the image, the part of the image shown (source rectangle, set when the
/// picture is cropped) and the box it is drawn into (destination rectangle, in the shape's local
/// pixels). No build declares it; written from its callers. It is drawn like any element: the
/// render context is handed the element (RenderContext.Prepare) and reads the image and the
/// rectangles from it.
/// </summary>
internal class PictureRenderer : LayoutElement
{
	private GraphicRenderer image;

	private IntRect sourceRect;

	private IntRect destinationRect;

	private bool cropped;

	private bool destinationSet;

	/// <summary>The device's renderer of the image (V6 SetBorder).</summary>
	internal void SetSource(GraphicRenderer value)
	{
		image = value;
	}

	/// <summary>V6 Border().</summary>
	internal GraphicRenderer GetImage()
	{
		return image;
	}

	/// <summary>Drops the image renderer (V6 ReleaseBorder).</summary>
	internal void Release()
	{
		image = null;
	}

	/// <summary>
	/// The whole image in local pixels, cropped parts included (V6 bys): a cropped picture starts
	/// at negative offsets, so only the uncropped part lands in the destination.
	/// </summary>
	internal void SetSourceRect(int x, int y, int width, int height)
	{
		sourceRect = new IntRect(x, y, width, height);
		cropped = true;
	}

	internal IntRect GetSourceRect()
	{
		return sourceRect;
	}

	internal bool IsCropped()
	{
		return cropped;
	}

	/// <summary>V6 ClearBoundsFlag(false).</summary>
	internal void SetCropped(bool value)
	{
		cropped = value;
	}

	/// <summary>The box the picture is drawn into (V6 SetBounds(x, y, width, height)).</summary>
	internal void SetDestinationRect(int x, int y, int width, int height)
	{
		destinationRect = new IntRect(x, y, width, height);
		destinationSet = true;
	}

	internal IntRect GetDestinationRect()
	{
		return destinationRect;
	}

	/// <summary>V6 Bounds().onw(): a destination box has been set.</summary>
	internal bool HasDestinationRect()
	{
		return destinationSet;
	}

	/// <summary>The element's place in the shape (its local bounds).</summary>
	internal void SetBounds(IntRect bounds)
	{
		SetPixelBox(bounds);
	}

	/// <summary>V6 梬(context, brush, pen): fill, image and outline are drawn by the context.</summary>
	internal void Draw(RenderContext context, RenderBrush brush, RenderPen pen)
	{
		Paint(context, brush, pen);
	}

	/// <summary>The pooled pictures of a page's header or footer (PagePrinter.HeaderFooterRenderer).</summary>
	internal class PictureList : UIElement.UIList<PictureRenderer>
	{
		internal override UIElement CreateUIElement()
		{
			return new PictureRenderer();
		}
	}
}
