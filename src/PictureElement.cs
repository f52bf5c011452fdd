/// <summary>
/// UI element that paints an image, optionally limited to a clip rectangle, and then draws the pen
/// outline of 빰() whether or not a clip is set. SetClip stores the clip and turns it on. SetHasClip
/// can turn it off again and leaves the stored rectangle in place.
/// </summary>
internal class PictureElement : sg_쪤
{
	private sg_짴 image;
	private IntRectangle clipBounds;
	private bool hasClip;
	internal sg_짴 GetImage() => this.image;
	internal void SetImage(sg_짴 value)
	{
		this.image = value;
	}
	internal void SetClip(int x, int y, int width, int height)
	{
		this.clipBounds = new IntRectangle(x, y, width, height);
		this.hasClip = true;
	}
	internal bool HasClip() => this.hasClip;
	internal void SetHasClip(bool value)
	{
		this.hasClip = value;
	}
	internal IntRectangle GetClip() => this.clipBounds;
	/// <summary>
	/// Setting the field to null after Dispose makes a second call do nothing.
	/// </summary>
	internal void DisposeImage()
	{
		if (this.image != null)
		{
			this.image.Dispose();
			this.image = null;
		}
	}
	internal override sg_쥏 UIElementType => sg_쥏.뺆;
	/// <summary>
	/// The clip is reset right after the draw, so the outline drawn afterwards is not clipped.
	/// base.븹 gets the same clip rectangle only when a clip is set.
	/// </summary>
	internal override void Paint(sg_짞 g, sg_졾 brush, GraphicsPen pen)
	{
		if (this.HasClip())
		{
			g.SetClip(this.GetClip());
			g.DrawUIElement(this, brush, pen);
			g.ResetClip();
			base.븹(this.GetClip());
		}
		else
		{
			g.DrawUIElement(this, brush, pen);
		}
		g.Rectangle(pen, this.빰());
	}

	internal class Factory : sg_쬨.w<PictureElement>
	{
		internal override sg_쬨 CreateUIElement()
		{
			return new PictureElement();
		}
	}
}
