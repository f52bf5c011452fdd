/*
 * Lays out a chart shape's frame as an outer and an inner rectangle and stores both rounded to
 * integers. Arrange runs only when option eight is set. It reads the host's layout boxes and
 * pushes margin, border, shadow, padding and content insets through RenderArgs in a fixed order.
 * It then writes the result back to the outer box if that box is manual, or to the inner box
 * otherwise, arranges the geometry and clears the Bounds redraw flag. The rectangle and ellipse
 * subclasses differ only in IsEllipse.
 */
using System;

internal abstract class ChartShapeFrame : ChartObject
{
	private readonly ChartHost host;

	private readonly ShapeGeometry geometry;

	private readonly ShapeInsets insets;

	private IntRect outerRect;

	private IntRect innerRect;

	internal abstract bool IsEllipse();

	internal ChartShapeFrame(ChartHost host)
	{
		this.host = host;
		this.geometry = new ShapeGeometry(this);
		this.insets = new ShapeInsets(this);
	}

	internal ShapeInsets Insets()
	{
		return this.insets;
	}

	internal ShapeGeometry Geometry()
	{
		return this.geometry;
	}

	internal ChartModel Model()
	{
		return this.host.Model();
	}

	internal ChartHost Host()
	{
		return this.host;
	}

	internal ChartModel.ModelLayout Layout()
	{
		return this.host.Layout();
	}

	internal IntRect LastRect()
	{
		return this.innerRect;
	}

	internal void Arrange(RenderArgs args)
	{
		RenderOptions options = args.Options();
		if (!options.HasOptionEight())
		{
			// Without the option nothing is recomputed and the Bounds flag stays set.
			return;
		}
		ChartModel.ModelLayout layout = this.Layout();
		LayoutBox outerBox = layout.Outer();
		LayoutBox innerBox = layout.Inner();
		bool outerIsManual = outerBox.IsManual();
		FloatRect outer = this.host.GetRect(outerBox);
		FloatRect inner = outer;
		args.SetBounds(inner, outer);
		this.insets.Apply(args, BoxPart.Margin);
		this.insets.Apply(args, BoxPart.Border);
		this.insets.Apply(args, BoxPart.Shadow);
		// A manual outer box takes the inner rectangle from the host; otherwise the inner
		// rectangle is made by shrinking the outer one by the collected insets.
		if (outerIsManual)
		{
			inner = this.host.GetRect(innerBox);
		}
		else
		{
			args.Flush();
			this.insets.Apply(args, BoxSide.Outer);
			args.ApplyInsets(ref inner, true);
		}
		args.SetBounds(inner, outer);
		this.insets.Apply(args, BoxPart.Border);
		this.insets.Apply(args, BoxPart.Padding);
		args.Flush();
		this.insets.Apply(args, BoxSide.Inner);
		// With a manual outer box, the outer rectangle is rebuilt by growing the inner one by the
		// insets, and the host then clamps it.
		if (outerIsManual)
		{
			outer = inner;
			args.ApplyInsets(ref outer, false);
			this.host.Clamp(ref outer);
		}
		inner = outer;
		args.ApplyInsets(ref inner, true);
		// Centers the largest square that fits in the inner rectangle: 200 by 100 at (0, 0) gives
		// a side of 100 at (50, 0). The outer rectangle is then regrown around that square.
		if (this.geometry.LockAspectRatio())
		{
			float width = inner.Width();
			float height = inner.Height();
			float side = Math.Min(width, height);
			float half = side / 2f;
			float left = inner.X() + width / 2f - half;
			float top = inner.Y() + height / 2f - half;
			inner = new FloatRect(left, top, side, side);
			outer = inner;
			args.ApplyInsets(ref outer, false);
		}
		args.SetBounds(inner, outer);
		this.insets.Apply(args, BoxPart.Border);
		this.insets.Apply(args, BoxPart.Content);
		this.insets.Apply(args, BoxPart.Fill);
		this.outerRect = IntRect.FromRect(outer);
		this.innerRect = IntRect.FromRect(inner);
		if (outerIsManual)
		{
			this.host.SetRect(outerBox, outer);
		}
		else
		{
			this.host.SetRect(innerBox, inner);
		}
		this.geometry.Arrange(args);
		// This flag is cleared last, after the geometry has been arranged.
		options.Clear(RedrawFlags.Bounds);
	}

	internal void Invalidate()
	{
		this.Host().Pane().Invalidate(RedrawFlags.Size | RedrawFlags.Position | RedrawFlags.Bounds | RedrawFlags.Content);
	}

	internal void UpdateOuterRect(FloatRect rect)
	{
		IntRect bounds = IntRect.FromRect(rect);
		// Invalidates only when the rounded rectangle actually changes, which avoids redundant
		// redraws.
		if (!this.outerRect.Equals(bounds))
		{
			this.outerRect = bounds;
			this.Host().Pane().Invalidate(RedrawFlags.Bounds);
		}
	}

	internal class RectangleShape : ChartShapeFrame
	{
		internal RectangleShape(ChartHost host)
			: base(host)
		{
		}

		internal override bool IsEllipse()
		{
			return false;
		}
	}

	internal class EllipseShape : ChartShapeFrame
	{
		internal EllipseShape(ChartHost host)
			: base(host)
		{
		}

		internal override bool IsEllipse()
		{
			return true;
		}
	}
}
