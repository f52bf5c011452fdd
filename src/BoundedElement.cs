/*
 * Gives a visual element an integer rectangle and answers position, size, edge and hit-test
 * queries by forwarding each call to that rectangle. Initialize, which the VisualElement
 * constructor calls, resets the rectangle through the virtual ResetBounds, so a subclass can
 * override ResetBounds to start from other bounds.
 */
using System;

internal class BoundedElement : VisualElement
{
	/// <summary>
	/// Rectangle is a struct, so Bounds() hands out a copy; only the setters in this class change
	/// the stored value.
	/// </summary>
	Rectangle bounds;

	internal int Bottom()
	{
		return bounds.Bottom();
	}

	internal int Height()
	{
		return bounds.Height();
	}

	internal void SetHeight(int value)
	{
		bounds.SetHeight(value);
	}

	internal int Left()
	{
		return bounds.Left();
	}

	internal Rectangle Bounds()
	{
		return bounds;
	}

	internal int Right()
	{
		return bounds.Right();
	}

	internal int Top()
	{
		return bounds.Top();
	}

	internal override ElementType GetElementType()
	{
		return ElementType.Bounded;
	}

	internal int Width()
	{
		return bounds.Width();
	}

	internal void SetWidth(int value)
	{
		bounds.SetWidth(value);
	}

	internal int X()
	{
		return bounds.X();
	}

	internal void SetX(int value)
	{
		bounds.SetX(value);
	}

	internal int Y()
	{
		return bounds.Y();
	}

	internal void SetY(int value)
	{
		bounds.SetY(value);
	}

	internal bool Contains(int pointX, int pointY)
	{
		return bounds.Contains(pointX, pointY);
	}

	internal override void Initialize()
	{
		base.Initialize();
		// This runs from the base constructor, before any constructor body of this class or a
		// subclass.
		this.ResetBounds();
	}

	internal virtual void ResetBounds()
	{
		bounds = Rectangle.Empty;
	}

	internal void SetBounds(Rectangle value)
	{
		bounds = value;
	}

	internal void SetBounds(RectangleF value)
	{
		// Each float component is rounded on its own by Rectangle.Round, so edges computed later
		// may differ by one from the rounded float edges.
		bounds = Rectangle.Round(value);
	}

	public BoundedElement()
	{
	}
}
