/*
 * Keeps the begin and end arrowheads of a line shape and places them on the diagonal of the
 * shape's bounds. Reset reads the arrowhead styles from the line format and the flip flags and
 * size from the renderer, then records the four corners in local coordinates. The flip flags
 * decide which corner is the begin end and which is the end end. GetShortenedBounds pulls those
 * ends inward so the line stops short of the heads, InflateBounds grows a rectangle to fit the
 * heads, and Draw aims each head. Static helpers build and aim a single callout pointer from the
 * renderer's layer.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Shapes;

internal partial class Arrowhead
{
	internal class ArrowheadPair
	{
		/// <summary>
		/// Null when the line format's style for that end is None; Reset creates a new object each
		/// time.
		/// </summary>
		private Arrowhead beginArrowhead;

		private Arrowhead endArrowhead;

		private bool flipHorizontal;

		private bool flipVertical;

		/// <summary>
		/// Top-left is always 0,0 and the other corners take the bounds' width and height, so the
		/// bounds' own X and Y are not used here.
		/// </summary>
		private PixelPoint topLeftCorner;

		private PixelPoint topRightCorner;

		private PixelPoint bottomLeftCorner;

		private PixelPoint bottomRightCorner;

		private IntRect bounds;

		[SpecialName]
		private bool GetFlipHorizontal()
		{
			return flipHorizontal;
		}

		[SpecialName]
		private void SetFlipHorizontal(bool value)
		{
			flipHorizontal = value;
		}

		[SpecialName]
		private bool GetFlipVertical()
		{
			return flipVertical;
		}

		[SpecialName]
		private void SetFlipVertical(bool value)
		{
			flipVertical = value;
		}

		[SpecialName]
		private PixelPoint GetTopLeft()
		{
			return topLeftCorner;
		}

		[SpecialName]
		private void SetTopLeft(PixelPoint value)
		{
			topLeftCorner = value;
		}

		[SpecialName]
		private PixelPoint GetTopRight()
		{
			return topRightCorner;
		}

		[SpecialName]
		private void SetTopRight(PixelPoint value)
		{
			topRightCorner = value;
		}

		[SpecialName]
		private PixelPoint GetBottomLeft()
		{
			return bottomLeftCorner;
		}

		[SpecialName]
		private void SetBottomLeft(PixelPoint value)
		{
			bottomLeftCorner = value;
		}

		[SpecialName]
		private PixelPoint GetBottomRight()
		{
			return bottomRightCorner;
		}

		[SpecialName]
		private void SetBottomRight(PixelPoint value)
		{
			bottomRightCorner = value;
		}

		[SpecialName]
		private IntRect GetBounds()
		{
			return bounds;
		}

		[SpecialName]
		private void SetBounds(IntRect value)
		{
			bounds = value;
		}

		internal ArrowheadPair(ShapeRenderer renderer, ILineFormat line)
		{
			Reset(renderer, line);
		}

		/// <summary>
		/// Creates each head with no connecting line of its own and with the minimum size enforced.
		/// Example: bounds 100 wide and 50 high give corners (0,0), (100,0), (0,50) and (100,50).
		/// </summary>
		internal void Reset(ShapeRenderer renderer, ILineFormat line)
		{
			if (line.BeginArrowheadStyle != ArrowheadStyle.None)
			{
				beginArrowhead = new Arrowhead(line.BeginArrowheadStyle, line.BeginArrowheadWidth, line.BeginArrowheadLength, drawLine: false, enforceMinimumSize: true);
			}
			else
			{
				beginArrowhead = null;
			}
			if (line.EndArrowheadStyle != ArrowheadStyle.None)
			{
				endArrowhead = new Arrowhead(line.EndArrowheadStyle, line.EndArrowheadWidth, line.EndArrowheadLength, drawLine: false, enforceMinimumSize: true);
			}
			else
			{
				endArrowhead = null;
			}
			SetFlipHorizontal(renderer.IsFlippedHorizontally());
			SetFlipVertical(renderer.IsFlippedVertically());
			SetBounds(renderer.GetBounds());
			SetTopLeft(new PixelPoint(0, 0));
			SetTopRight(new PixelPoint(GetBounds().GetWidth(), 0));
			SetBottomLeft(new PixelPoint(0, GetBounds().GetHeight()));
			SetBottomRight(new PixelPoint(GetBounds().GetWidth(), GetBounds().GetHeight()));
		}

		/// <summary>
		/// Resets and returns the existing pair, or builds a new one when pair is null; either way
		/// the result reflects the current renderer and line.
		/// </summary>
		internal static ArrowheadPair Update(ShapeRenderer renderer, ILineFormat line, ArrowheadPair pair)
		{
			if (pair != null)
			{
				pair.Reset(renderer, line);
			}
			else
			{
				pair = new ArrowheadPair(renderer, line);
			}
			return pair;
		}

		/// <summary>
		/// Reuses or creates a Triangle head of medium width and short length that also draws its
		/// own line. Its tip is the layer anchor and its tail is a corner of the renderer's bounds.
		/// The offsets feed the extra LineTo in Arrowhead.Draw. renderer.Layer is dereferenced
		/// without a check, so it must be non-null, as HasCalloutPointer tests.
		/// </summary>
		internal static Arrowhead UpdateCalloutArrowhead(ShapeRenderer renderer, Arrowhead arrowhead, int offsetX, int offsetY)
		{
			if (arrowhead != null)
			{
				arrowhead.Reset(ArrowheadStyle.Triangle, ArrowheadWidth.Medium, ArrowheadLength.Short, drawLine: true, enforceMinimumSize: true);
			}
			else
			{
				arrowhead = new Arrowhead(ArrowheadStyle.Triangle, ArrowheadWidth.Medium, ArrowheadLength.Short, drawLine: true, enforceMinimumSize: true);
			}
			PixelPoint anchor = GetAnchorPoint(renderer);
			PixelPoint corner = GetNearestCorner(renderer, anchor);
			arrowhead.SetPoints(anchor, corner);
			arrowhead.SetOffsetX(offsetX);
			arrowhead.SetOffsetY(offsetY);
			return arrowhead;
		}

		/// <summary>
		/// Works on the renderer's absolute bounds. When the point lies right of the left edge it
		/// returns a right-hand corner: bottom-right if the point is below the bottom edge,
		/// top-right otherwise. In every other case it returns top-left.
		/// </summary>
		private static PixelPoint GetNearestCorner(ShapeRenderer renderer, PixelPoint point)
		{
			IntRect shapeBounds = renderer.GetBounds();
			int x;
			int y;
			int pointX = point.GetX();
			int pointY = point.GetY();
			if (shapeBounds.GetX() < pointX)
			{
				if (shapeBounds.GetBottom() < pointY)
				{
					x = shapeBounds.GetRight();
					y = shapeBounds.GetBottom();
				}
				else
				{
					x = shapeBounds.GetRight();
					y = shapeBounds.GetY();
				}
			}
			else
			{
				x = shapeBounds.GetX();
				y = shapeBounds.GetY();
			}
			return new PixelPoint(x, y);
		}

		/// <summary>
		/// Returns the rectangle in the same local coordinates as the corners. Oval and Diamond
		/// heads are centred on their end point, so those ends are not moved.
		/// </summary>
		internal IntRect GetShortenedBounds(double lineWidth)
		{
			PixelPoint topLeft = GetTopLeft();
			PixelPoint topRight = GetTopRight();
			PixelPoint bottomRight = GetBottomRight();
			PixelPoint bottomLeft = GetBottomLeft();
			bool shortenBegin = beginArrowhead != null && beginArrowhead.GetStyle() != ArrowheadStyle.Oval && !(beginArrowhead.GetStyle() == ArrowheadStyle.Diamond);
			bool shortenEnd = endArrowhead != null && endArrowhead.GetStyle() != ArrowheadStyle.Oval && !(endArrowhead.GetStyle() == ArrowheadStyle.Diamond);
			// Uses the same corner choice as GetEndPoint. With no flip, begin is top-left and end
			// is bottom-right; each flip swaps the corners along its axis.
			if (GetFlipHorizontal() && GetFlipVertical())
			{
				if (shortenBegin)
				{
					bottomRight = MoveTowards(GetBottomRight(), GetTopLeft(), lineWidth, beginArrowhead);
				}
				if (shortenEnd)
				{
					topLeft = MoveTowards(GetTopLeft(), GetBottomRight(), lineWidth, endArrowhead);
				}
			}
			else if (GetFlipHorizontal())
			{
				if (shortenBegin)
				{
					topRight = MoveTowards(GetTopRight(), GetBottomLeft(), lineWidth, beginArrowhead);
				}
				if (shortenEnd)
				{
					bottomLeft = MoveTowards(GetBottomLeft(), GetTopRight(), lineWidth, endArrowhead);
				}
			}
			else if (GetFlipVertical())
			{
				if (shortenBegin)
				{
					bottomLeft = MoveTowards(GetBottomLeft(), GetTopRight(), lineWidth, beginArrowhead);
				}
				if (shortenEnd)
				{
					topRight = MoveTowards(GetTopRight(), GetBottomLeft(), lineWidth, endArrowhead);
				}
			}
			else
			{
				if (shortenBegin)
				{
					topLeft = MoveTowards(GetTopLeft(), GetBottomRight(), lineWidth, beginArrowhead);
				}
				if (shortenEnd)
				{
					bottomRight = MoveTowards(GetBottomRight(), GetTopLeft(), lineWidth, endArrowhead);
				}
			}
			// Folds the moved corners back into one rectangle, so the result can only shrink. Left
			// takes the larger left X, top the larger top Y, right the smaller right X and bottom
			// the smaller bottom Y. Example: 100x50 unflipped, with a short Triangle at the begin
			// end and lineWidth 2, moves top-left to (1,0). With the end unshortened, that gives a
			// rectangle at (1,0) of size 99x50.
			int value;
			bottomLeft.SetX(value = Math.Max(topLeft.GetX(), bottomLeft.GetX()));
			topLeft.SetX(value);
			topRight.SetY(value = Math.Max(topLeft.GetY(), topRight.GetY()));
			topLeft.SetY(value);
			bottomRight.SetX(value = Math.Min(topRight.GetX(), bottomRight.GetX()));
			topRight.SetX(value);
			bottomRight.SetY(value = Math.Min(bottomLeft.GetY(), bottomRight.GetY()));
			bottomLeft.SetY(value);
			return new IntRect(topLeft.GetX(), topLeft.GetY(), topRight.GetX() - topLeft.GetX(), bottomLeft.GetY() - topLeft.GetY());
		}

		/// <summary>
		/// Steps along the line from from toward to, returning a point equal to from when distance
		/// is below 1 or the points coincide. For heads other than Open, the step is doubled for
		/// Medium and tripled for Long, and moves are truncated. Example: (0,0) toward (30,40) with
		/// distance 2 and Medium gives 4 / 50 = 0.08, a move of (2.4, 3.2), so the result is (2,3).
		/// </summary>
		internal static PixelPoint MoveTowards(PixelPoint from, PixelPoint to, double distance, Arrowhead arrowhead)
		{
			ArrowheadLength arrowheadLength = arrowhead.GetLength();
			ArrowheadStyle arrowheadStyle = arrowhead.GetStyle();
			double moveX = 0.0;
			double moveY = 0.0;
			if (distance >= 1.0)
			{
				if (arrowheadStyle != ArrowheadStyle.Open)
				{
					switch (arrowheadLength)
					{
					case ArrowheadLength.Medium:
						distance *= 2.0;
						break;
					case ArrowheadLength.Long:
						distance *= 3.0;
						break;
					}
				}
				double dx = (double)(to.GetX() - from.GetX());
				double dy = (double)(to.GetY() - from.GetY());
				double lineLength = Math.Sqrt(dx * dx + dy * dy);
				if (lineLength > 0.0)
				{
					double scale = distance / lineLength;
					moveX = dx * scale;
					moveY = dy * scale;
				}
			}
			return new PixelPoint(from.GetX() + (int)moveX, from.GetY() + (int)moveY);
		}

		/// <summary>
		/// True only when the renderer has a layer and the anchor lies outside the renderer's
		/// bounds.
		/// </summary>
		internal static bool HasCalloutPointer(ShapeRenderer renderer)
		{
			if (renderer.Layer != null)
			{
				PixelPoint anchor = GetAnchorPoint(renderer);
				return !renderer.GetBounds().Contains(anchor.GetX(), anchor.GetY());
			}
			return false;
		}

		/// <summary>
		/// Takes the point from the layer's 뽔 method and adds 2 to its Y; renderer.Layer must be
		/// non-null.
		/// </summary>
		private static PixelPoint GetAnchorPoint(ShapeRenderer renderer)
		{
			PixelPoint point = renderer.Layer.뽔();
			return new PixelPoint(point.GetX(), point.GetY() + 2);
		}

		/// <summary>
		/// Grows shapeBounds on every side by half the largest width or length of either head, plus
		/// one. Example: begin 6x10 and end 8x4 give max(8,10)/2+1 = 6. With a pen but no heads it
		/// still grows by 1.
		/// </summary>
		internal void InflateBounds(RenderContext context, RenderPen pen, ref IntRect shapeBounds)
		{
			if (pen == null)
			{
				return;
			}
			int arrowWidth = 0;
			int arrowLength = 0;
			if (beginArrowhead != null)
			{
				beginArrowhead.GetSize(context, pen, out arrowWidth, out arrowLength);
			}
			if (endArrowhead != null)
			{
				endArrowhead.GetSize(context, pen, out var endWidth, out var endLength);
				arrowWidth = Math.Max(arrowWidth, endWidth);
				arrowLength = Math.Max(arrowLength, endLength);
			}
			int inflate = Math.Max(arrowWidth, arrowLength) / 2 + 1;
			shapeBounds.Inflate(inflate, inflate);
		}

		/// <summary>
		/// Each tip sits at its end corner and each tail at the opposite corner, so the head points
		/// outward along the diagonal.
		/// </summary>
		internal void Draw(RenderContext context, RenderBrush fill, RenderPen pen)
		{
			if (pen != null)
			{
				if (beginArrowhead != null)
				{
					PixelPoint beginPoint = GetEndPoint(begin: true);
					PixelPoint beginOpposite = GetOppositeCorner(beginPoint);
					beginArrowhead.SetPoints(beginPoint, beginOpposite);
					beginArrowhead.Draw(context, fill, pen);
				}
				if (endArrowhead != null)
				{
					PixelPoint endPoint = GetEndPoint(begin: false);
					PixelPoint endOpposite = GetOppositeCorner(endPoint);
					endArrowhead.SetPoints(endPoint, endOpposite);
					endArrowhead.Draw(context, fill, pen);
				}
			}
		}

		private PixelPoint GetEndPoint(bool begin)
		{
			if (GetFlipHorizontal() && GetFlipVertical())
			{
				if (!begin)
				{
					return GetTopLeft();
				}
				return GetBottomRight();
			}
			if (GetFlipHorizontal())
			{
				if (!begin)
				{
					return GetBottomLeft();
				}
				return GetTopRight();
			}
			if (GetFlipVertical())
			{
				if (!begin)
				{
					return GetTopRight();
				}
				return GetBottomLeft();
			}
			if (!begin)
			{
				return GetBottomRight();
			}
			return GetTopLeft();
		}

		/// <summary>
		/// Matches by value against top-right, bottom-left and bottom-right in that order, and
		/// otherwise returns bottom-right. With zero width the top corners are equal, so top-left
		/// matches top-right first and yields bottom-left.
		/// </summary>
		private PixelPoint GetOppositeCorner(PixelPoint corner)
		{
			if (PixelPoint.AreEqual(corner, GetTopRight()))
			{
				return GetBottomLeft();
			}
			if (PixelPoint.AreEqual(corner, GetBottomLeft()))
			{
				return GetTopRight();
			}
			if (PixelPoint.AreEqual(corner, GetBottomRight()))
			{
				return GetTopLeft();
			}
			return GetBottomRight();
		}
	}
}
