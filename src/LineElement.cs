/// <summary>
/// UI element holding a line as two endpoints in an IntBounds, where X and Y hold the first end and
/// Width and Height hold the second. The nested Factory makes elements and draws a line by getting
/// one through 빻, setting its endpoints and painting it with no brush. 옋 copies the endpoints from
/// another LineElement, and 줍 clears them to IntBounds.Empty after the base step.
/// </summary>
internal class LineElement : sg_쬨
{
	private IntBounds line;
	internal IntBounds GetLine() => this.line;
	internal override 샃 UIElementType => 샃.뺜;
	internal int GetX1()
	{
		return this.line.X;
	}
	/// <summary>
	/// The second x is kept in the bounds' Width member, not a size.
	/// </summary>
	internal int GetX2()
	{
		return this.line.Width;
	}
	internal int GetY1()
	{
		return this.line.Y;
	}
	internal int GetY2()
	{
		return this.line.Height;
	}
	/// <summary>
	/// The as-cast result is used without a null check, so other is expected to be a LineElement.
	/// </summary>
	internal override void 옋(sg_쬨 other)
	{
		base.옋(other);
		LineElement source = other as LineElement;
		this.SetLine(source.GetX1(), source.GetY1(), source.GetX2(), source.GetY2());
	}
	internal override void 줍()
	{
		base.줍();
		this.line = IntBounds.Empty;
	}
	internal void SetLine(int x1, int y1, int x2, int y2)
	{
		// IntBounds is a struct, so Set is called on the field itself to change the stored copy.
		this.line.Set(x1, y1, x2, y2);
	}

	internal class Factory : sg_쬨.w<LineElement>
	{
		internal override sg_쬨 CreateUIElement()
		{
			return new LineElement();
		}
		/// <summary>
		/// Paint gets null for the brush, so only the pen is supplied for the line.
		/// </summary>
		internal void Draw(RenderContext g, 퉰 pen, int x1, int y1, int x2, int y2)
		{
			LineElement element = this.빻();
			element.SetLine(x1, y1, x2, y2);
			element.Paint(g, null, pen);
		}
		internal void Draw(RenderContext g, 퉰 pen, 팥 start, 팥 end)
		{
			this.Draw(g, pen, start.삾(), start.쀉(), end.삾(), end.쀉());
		}
	}
}
