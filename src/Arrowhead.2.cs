using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Shapes;

internal partial class Arrowhead
{
	/// <summary>
	/// Holds the begin and end heads of a straight line shape, placed on opposite corners of the
	/// shape bounds, with flips choosing which corners are used.
	/// </summary>
	internal class ArrowheadPair
	{
		private Arrowhead beginArrowhead;

		private Arrowhead endArrowhead;

		private bool flipHorizontal;

		private bool flipVertical;

		private 팥 topLeftCorner;

		private 팥 topRightCorner;

		private 팥 bottomLeftCorner;

		private 팥 bottomRightCorner;

		private 헹 bounds;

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
		private 팥 GetTopLeft()
		{
			return topLeftCorner;
		}

		[SpecialName]
		private void SetTopLeft(팥 value)
		{
			topLeftCorner = value;
		}

		[SpecialName]
		private 팥 GetTopRight()
		{
			return topRightCorner;
		}

		[SpecialName]
		private void SetTopRight(팥 value)
		{
			topRightCorner = value;
		}

		[SpecialName]
		private 팥 GetBottomLeft()
		{
			return bottomLeftCorner;
		}

		[SpecialName]
		private void SetBottomLeft(팥 value)
		{
			bottomLeftCorner = value;
		}

		[SpecialName]
		private 팥 GetBottomRight()
		{
			return bottomRightCorner;
		}

		[SpecialName]
		private void SetBottomRight(팥 value)
		{
			bottomRightCorner = value;
		}

		[SpecialName]
		private 헹 GetBounds()
		{
			return bounds;
		}

		[SpecialName]
		private void SetBounds(헹 value)
		{
			bounds = value;
		}

		internal ArrowheadPair(ShapeRenderer renderer, ILineFormat line)
		{
			Reset(renderer, line);
		}

		internal void Reset(ShapeRenderer renderer, ILineFormat line)
		{
			// A None style stores null, so later methods treat a null head as no head.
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
			// Corners are relative to the bounds origin, not absolute positions.
			SetTopLeft(new 팥(0, 0));
			SetTopRight(new 팥(GetBounds().쎒(), 0));
			SetBottomLeft(new 팥(0, GetBounds().식()));
			SetBottomRight(new 팥(GetBounds().쎒(), GetBounds().식()));
		}

		/// <summary>
		/// Reuses the given pair when there is one to avoid allocating on each render.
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

		internal static Arrowhead UpdateCalloutArrowhead(ShapeRenderer renderer, Arrowhead arrowhead, int offsetX, int offsetY)
		{
			if (arrowhead != null)
			{
				// Callout pointers always use a medium, short, filled triangle with its own line
				// drawn.
				arrowhead.Reset(ArrowheadStyle.Triangle, ArrowheadWidth.Medium, ArrowheadLength.Short, drawLine: true, enforceMinimumSize: true);
			}
			else
			{
				arrowhead = new Arrowhead(ArrowheadStyle.Triangle, ArrowheadWidth.Medium, ArrowheadLength.Short, drawLine: true, enforceMinimumSize: true);
			}
			팥 anchor = GetAnchorPoint(renderer);
			팥 corner = GetNearestCorner(renderer, anchor);
			// The anchor is the tip and the nearest corner is the tail, so the head points away
			// from the shape.
			arrowhead.SetPoints(anchor, corner);
			arrowhead.SetOffsetX(offsetX);
			arrowhead.SetOffsetY(offsetY);
			return arrowhead;
		}

		private static 팥 GetNearestCorner(ShapeRenderer renderer, 팥 point)
		{
			헹 shapeBounds = renderer.GetBounds();
			int x;
			int y;
			int pointX = point.삾();
			int pointY = point.쀉();
			// A point to the right picks the right edge, upper or lower by its height; otherwise
			// the left edge is used.
			if (shapeBounds.쓼() < pointX)
			{
				if (shapeBounds.쀉() < pointY)
				{
					x = shapeBounds.셳();
					y = shapeBounds.쀉();
				}
				else
				{
					x = shapeBounds.셳();
					y = shapeBounds.쑇();
				}
			}
			else
			{
				x = shapeBounds.쓼();
				y = shapeBounds.쑇();
			}
			return new 팥(x, y);
		}

		/// <summary>
		/// Pulls each pointed head's end of the line back toward the other end so the line does not
		/// poke past the head; diamond and oval heads are not shortened.
		/// </summary>
		internal 헹 GetShortenedBounds(double lineWidth)
		{
			팥 topLeft = GetTopLeft();
			팥 topRight = GetTopRight();
			팥 bottomRight = GetBottomRight();
			팥 bottomLeft = GetBottomLeft();
			bool shortenBegin = beginArrowhead != null && beginArrowhead.GetStyle() != ArrowheadStyle.Oval && !(beginArrowhead.GetStyle() == ArrowheadStyle.Diamond);
			bool shortenEnd = endArrowhead != null && endArrowhead.GetStyle() != ArrowheadStyle.Oval && !(endArrowhead.GetStyle() == ArrowheadStyle.Diamond);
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
			// The four corners are then squared back into a rectangle, keeping the inner value of
			// each edge so the result never reaches past a moved corner.
			int value;
			bottomLeft.쀉(value = Math.Max(topLeft.삾(), bottomLeft.삾()));
			topLeft.쀉(value);
			topRight.뽔(value = Math.Max(topLeft.쀉(), topRight.쀉()));
			topLeft.뽔(value);
			bottomRight.쀉(value = Math.Min(topRight.삾(), bottomRight.삾()));
			topRight.쀉(value);
			bottomRight.뽔(value = Math.Min(bottomLeft.쀉(), bottomRight.쀉()));
			bottomLeft.뽔(value);
			return new 헹(topLeft.삾(), topLeft.쀉(), topRight.삾() - topLeft.삾(), bottomLeft.쀉() - topLeft.쀉());
		}

		internal static 팥 MoveTowards(팥 from, 팥 to, double distance, Arrowhead arrowhead)
		{
			ArrowheadLength arrowheadLength = arrowhead.GetLength();
			ArrowheadStyle arrowheadStyle = arrowhead.GetStyle();
			double moveX = 0.0;
			double moveY = 0.0;
			// Widths below 1 leave the point where it is.
			if (distance >= 1.0)
			{
				if (arrowheadStyle != ArrowheadStyle.Open)
				{
					// Non-open heads move by one, two or three line widths for short, medium and
					// long lengths; a 2 unit line with a long head moves 6 units.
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
				double dx = (double)(to.삾() - from.삾());
				double dy = (double)(to.쀉() - from.쀉());
				double lineLength = Math.Sqrt(dx * dx + dy * dy);
				// A zero-length line gives no direction, so the point stays put.
				if (lineLength > 0.0)
				{
					double scale = distance / lineLength;
					moveX = dx * scale;
					moveY = dy * scale;
				}
			}
			return new 팥(from.삾() + (int)moveX, from.쀉() + (int)moveY);
		}

		internal static bool HasCalloutPointer(ShapeRenderer renderer)
		{
			if (renderer.Layer != null)
			{
				팥 anchor = GetAnchorPoint(renderer);
				// A pointer exists only when the anchor lies outside the shape bounds.
				return !renderer.GetBounds().삾(anchor.삾(), anchor.쀉());
			}
			return false;
		}

		private static 팥 GetAnchorPoint(ShapeRenderer renderer)
		{
			팥 point = renderer.Layer.뽔();
			// The anchor sits 2 units below the stored point.
			return new 팥(point.삾(), point.쀉() + 2);
		}

		internal void InflateBounds(RenderContext context, RenderPen pen, ref 헹 shapeBounds)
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
			// Bounds grow by half the largest head size plus one on every side, so heads drawn at
			// the edge are not clipped; a 12 by 8 head inflates by 7.
			int inflate = Math.Max(arrowWidth, arrowLength) / 2 + 1;
			shapeBounds.쀉(inflate, inflate);
		}

		internal void Draw(RenderContext context, 더 fill, RenderPen pen)
		{
			// Without a pen there is no line width to size heads from, so nothing is drawn.
			if (pen != null)
			{
				if (beginArrowhead != null)
				{
					팥 beginPoint = GetEndPoint(begin: true);
					팥 beginOpposite = GetOppositeCorner(beginPoint);
					beginArrowhead.SetPoints(beginPoint, beginOpposite);
					beginArrowhead.Draw(context, fill, pen);
				}
				if (endArrowhead != null)
				{
					팥 endPoint = GetEndPoint(begin: false);
					팥 endOpposite = GetOppositeCorner(endPoint);
					endArrowhead.SetPoints(endPoint, endOpposite);
					endArrowhead.Draw(context, fill, pen);
				}
			}
		}

		private 팥 GetEndPoint(bool begin)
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

		private 팥 GetOppositeCorner(팥 corner)
		{
			if (팥.쀉(corner, GetTopRight()))
			{
				return GetBottomLeft();
			}
			if (팥.쀉(corner, GetBottomLeft()))
			{
				return GetTopRight();
			}
			if (팥.쀉(corner, GetBottomRight()))
			{
				return GetTopLeft();
			}
			// Anything that is not one of the other three corners, including the top left, maps to
			// the bottom right.
			return GetBottomRight();
		}
	}
}
