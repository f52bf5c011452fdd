/*
 * Records where and how each data point's marker is drawn, then draws the markers and the line
 * runs that join them. DataPointMarkerCollection is filled once per series. GetMarkerRenderState
 * empties it and sets the collection-wide fill and line flags, Add appends one MarkerRenderStateS
 * per point, and a Draw overload renders the result. The parameterless Draw first strokes runs of
 * connected points through a shared BorderRun builder. It then draws the markers using per-point
 * or series formats, picking the format source from the collection flags and the current draw
 * layer.
 */
using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal struct MarkerRenderStateS
{
	private int _centerX;
	private int _centerY;
	private int _markerSize;
	private int _bitmapIndex;
	private MarkerStyle _markerStyle;
	private SegmentFlags _flags;

	internal static readonly MarkerRenderStateS Empty;

	internal bool IsNone
	{
		// True only for an all-default value such as Empty; Gap is the zero flag.
		get { return _centerX == 0 && _centerY == 0 && _markerSize == 0 && (int)_markerStyle == 0 && _flags == SegmentFlags.Gap; }
	}

	internal int CenterX => _centerX;

	internal int CenterY => _centerY;

	internal IntRect Rect
	{
		get
		{
			// Centres the square on the marker centre. A size of 7 gives a half size of 3 and the
			// rectangle (x - 3, y - 3, 7, 7).
			int halfSize = _markerSize / 2;
			return new IntRect(CenterX - halfSize, CenterY - halfSize, _markerSize, _markerSize);
		}
	}

	internal bool HasSize => _markerSize > 0;

	internal bool IsFilled => (int)_markerStyle != 0;

	/// <summary>
	/// HasFill reads the Negative flag and HasLine reads the Connected flag. The collection's Draw
	/// passes HasFill to the brush as the invert-if-negative choice.
	/// </summary>
	internal bool HasFill => (_flags & SegmentFlags.Negative) != 0;

	internal bool HasLine => (_flags & SegmentFlags.Connected) != 0;

	internal void SetHasLine(bool value)
	{
		if (value)
			_flags |= SegmentFlags.Connected;
		else
			_flags &= ~SegmentFlags.Connected;
	}

	/// <summary>
	/// A marker is drawn only when it has a positive size and a non-zero style.
	/// </summary>
	internal bool HasFillOrLine => HasSize && IsFilled;

	internal PixelPoint BitmapPoint => new PixelPoint(CenterX, CenterY);

	internal int BitmapIndex => _bitmapIndex;

	/// <summary>
	/// Draws nothing for a style without a case. The polygon and line styles reach half the size on
	/// each side of the centre using integer division: a size of 8 spans 8 pixels, while a size of
	/// 7 spans only 6.
	/// </summary>
	internal void Draw(RenderContext g, RenderBrush brush, RenderPen pen)
	{
		int halfSize = _markerSize / 2;
		switch (this._markerStyle)
		{
			default:
				return;
			case MarkerStyle.Circle:
			{
				int x = CenterX - halfSize;
				int y = CenterY - halfSize;
				g.FillAndDrawEllipse(brush, pen, x, y, _markerSize, _markerSize);
				return;
			}
			case MarkerStyle.Diamond:
			{
				int left = CenterX - halfSize;
				int top = CenterY - halfSize;
				int right = CenterX + halfSize;
				int bottom = CenterY + halfSize;
				PixelPoint[] points = new PixelPoint[4]
				{
					new PixelPoint(left, CenterY),
					new PixelPoint(CenterX, top),
					new PixelPoint(right, CenterY),
					new PixelPoint(CenterX, bottom)
				};
				g.FillAndDrawPolygon(brush, pen, points, 0, points.Length);
				return;
			}
			case MarkerStyle.Triangle:
			{
				// Make it odd to make sure we have a flat base.
				halfSize |= 1;
				// For a size of 8, the half size 4 becomes 5, so the triangle spans 10 pixels.
				int left = CenterX - halfSize;
				int top = CenterY - halfSize;
				int right = CenterX + halfSize;
				int bottom = CenterY + halfSize;
				PixelPoint[] points = new PixelPoint[3]
				{
					new PixelPoint(left, bottom),
					new PixelPoint(CenterX, top),
					new PixelPoint(right, bottom)
				};
				g.FillAndDrawPolygon(brush, pen, points, 0, points.Length);
				return;
			}
			case MarkerStyle.X:
			case MarkerStyle.Star:
			case MarkerStyle.Plus:
			{
				int left = CenterX - halfSize;
				int top = CenterY - halfSize;
				int right = CenterX + halfSize;
				int bottom = CenterY + halfSize;
				// Inflates the backing fill by 2 pixels on each side. A null brush or pen skips
				// its part. Star draws both the X diagonals and the Plus cross.
				if (brush != null)
				{
					IntRect bounds = IntRect.FromLTRB(left, top, right, bottom);
					bounds.Inflate(2, 2);
					g.FillArea(brush, bounds);
				}
				if (pen != null)
				{
					bool markerStyleIsX = _markerStyle == MarkerStyle.X;
					bool markerStyleIsPlus = _markerStyle == MarkerStyle.Plus;
					bool markerStyleIsStar = _markerStyle == MarkerStyle.Star;
					if (markerStyleIsX || markerStyleIsStar)
					{
						g.DrawLine(pen, left, top, right, bottom);
						g.DrawLine(pen, left, bottom, right, top);
					}
					if (markerStyleIsPlus || markerStyleIsStar)
					{
						g.DrawLine(pen, CenterX, top, CenterX, bottom);
						g.DrawLine(pen, left, CenterY, right, CenterY);
					}
				}
				return;
			}
			case MarkerStyle.Dash:
			{
				// For a size of 7 the dash is 8 wide and max(2, 1) = 2 high, centred on the marker
				// centre.
				int w = _markerSize + 1;
				int h = Math.Max(2, _markerSize / 4);
				int x = CenterX - w / 2;
				int y = CenterY - h / 2;
				g.FillShapeRect(brush, pen, x, y, w, h);
				return;
			}
			case MarkerStyle.Dot:
			{
				// For a size of 7 the dot is 4 wide and 2 high. It starts at the centre x, so it
				// lies to the right of the centre.
				int w = (_markerSize + 1) / 2;
				int h = Math.Max(2, _markerSize / 5);
				int x = CenterX;
				int y = CenterY - h / 2;
				g.FillShapeRect(brush, pen, x, y, w, h);
				return;
			}
			case MarkerStyle.Square:
			{
				int x = CenterX - halfSize;
				int y = CenterY - halfSize;
				g.FillShapeRect(brush, pen, x, y, _markerSize, _markerSize);
				return;
			}
		} // end switch()
	} // end Draw()

	internal void Set(int centerX, int centerY, int markerSize, MarkerStyle markerStyle, int bitmapIndex, SegmentFlags flags)
	{
		_centerX = centerX;
		_centerY = centerY;
		_markerSize = markerSize;
		_markerStyle = markerStyle;
		_bitmapIndex = bitmapIndex;
		_flags = flags;
	}

	internal class DataPointMarkerCollection
	{
		private readonly Element.CategoryRenderer _owner;

		private readonly FastList<MarkerRenderStateS> _pointsList;

		/// <summary>
		/// Only GetMarkerRenderState sets HasFill and HasLine. Add can only add HasConnectedPoints
		/// and HasFillOrLine. Clear leaves all flags unchanged.
		/// </summary>
		private MarkerCollectionFlags _flags;

		/// <summary>
		/// What the markers of the collection need: set by Add and GetMarkerRenderState.
		/// </summary>
		[Flags]
		private enum MarkerCollectionFlags
		{
			None = 0,
			HasFill = 1,
			HasLine = 2,
			HasConnectedPoints = 4,
			HasFillOrLine = 8
		}

		internal DataPointMarkerCollection(Element.CategoryRenderer owner)
		{
			_owner = owner;
			_pointsList = new FastList<MarkerRenderStateS>();
		}

		internal MarkerRenderStateS this[int index]
		{
			get
			{
				return _pointsList.GetItem(index);
			}
		}

		internal int Count
		{
			get { return _pointsList.GetCount(); }
		}

		internal bool HasFill => (_flags & MarkerCollectionFlags.HasFill) != 0;

		internal bool HasConnectedPoints => (_flags & MarkerCollectionFlags.HasConnectedPoints) != 0;

		internal bool HasFillOrLine => (_flags & MarkerCollectionFlags.HasFillOrLine) != 0;

		internal bool HasLine => (_flags & MarkerCollectionFlags.HasLine) != 0;

		internal void Add(
			int centerX,
			int centerY,
			int markerSize,
			MarkerStyle markerStyle,
			int bitmapIndex,
			SegmentFlags flags)
		{
			MarkerRenderStateS marker = MarkerRenderStateS.Empty;
			marker.Set(centerX, centerY, markerSize, markerStyle, bitmapIndex, flags);
			// Clears the connection flag on the first marker, because it has no earlier point to
			// join.
			if (Count == 0)
				marker.SetHasLine(false);
			if (marker.HasLine)
				_flags |= MarkerCollectionFlags.HasConnectedPoints;
			if (marker.HasFillOrLine)
				_flags |= MarkerCollectionFlags.HasFillOrLine;
			_pointsList.Add(marker);
		}

		internal void Clear()
		{
			_pointsList.RemoveAll();
		}

		/// <summary>
		/// Draws every sized, styled marker with the one given pen. Each brush is made from the
		/// format's fill over that marker's rectangle, with inversion on and negative inversion
		/// off.
		/// </summary>
		internal void Draw(ChartRenderState state, IChartFormat chartFormat, RenderPen pen)
		{
			if (HasFillOrLine)
			{
				RenderContext g = state.Renderer;
				int count = Count;
				IFillFormat fillFormat = chartFormat.Fill;
				for (int i = 0; i < count; i++)
				{
					MarkerRenderStateS p = _pointsList.GetItem(i);
					if (p.HasFillOrLine)
					{
						RenderBrush fill = state.CreateBrush(fillFormat, p.Rect, false, false, false, true);
						p.Draw(g, fill, pen);
					}
				}
			}
		}

		#region Render
		internal void Draw(ChartRenderState state)
		{
			bool isPrimaryPass = state.Pass == SeriesDrawLayer.Series;
			RenderContext g = state.Renderer;
			int count = Count;
			ChartSeries2.SeriesData.DataPoint.DataPointCollection points = _owner.Series.GetPoints();
			DataSeriesFormat seriesNode = points.GetData().GetStyle();
			IChartFormat seriesFormat = seriesNode.GetFormat();
			ILineFormat seriesLine = seriesFormat.Line;
			RenderPen seriesPen = state.CreatePen(seriesLine, 1584f, PenLineCap.Flat, LineJoinStyle.Round);

			// Only in the Series layer, with more than one point, does this build runs. A
			// connected point adds its pen: the point's varied line if it has one, else the series
			// pen. A point that is not connected flushes the current run. Every centre is appended
			// after that choice, so flags Gap, Connected, Gap, Connected yield runs of points 0-1
			// and 2-3.
			if (HasConnectedPoints & isPrimaryPass && count > 1)
			{
				FastList<PixelPoint> runPoints = state.GetPointList(0, count);
				BorderRun.BorderRunBuilder builder = state.GetBorderRunBuilder();
				// The half-pixel offset applies only when the collection was reset with hasLine.
				float offset = HasLine ? 0.5f : 0f;
				for (int j = 0; j < count; j++)
				{
					MarkerRenderStateS ptRenderState = _pointsList.GetItem(j);
					if (ptRenderState.HasLine)
					{
						RenderPen linePen;
						IChartFormat pointFormat = points.GetVariedFormat(ptRenderState.BitmapIndex, false, true, false);
						if (pointFormat != null)
						{
							ILineFormat pointLine = pointFormat.Line;
							linePen = state.CreatePen(pointLine, 1584f, PenLineCap.Flat, LineJoinStyle.Round);
						}
						else
						{
							linePen = seriesPen;
						}
						builder.Add(linePen, offset);
					}
					else
					{
						builder.Flush(runPoints);
						runPoints.RemoveAll();
					}
					runPoints.Add(ptRenderState.BitmapPoint);
				}
				builder.Flush(runPoints);
				builder.Draw(g, state.PlotBounds);
			}

			if (HasFillOrLine && count > 0)
			{
				// When the collection fill flag is set, markers use each point's varied fill and
				// line, falling back to the series ones. Nothing is drawn outside the Series
				// layer.
				if (HasFill)
				{
					if (!isPrimaryPass)
						return;
					IFillFormat seriesFill = seriesFormat.Fill;
					for (int j = 0; j < count; j++)
					{
						MarkerRenderStateS ptRenderState = _pointsList.GetItem(j);
						if (ptRenderState.HasFillOrLine)
						{
							IFillFormat fillFormat;
							ILineFormat lineFormat;
							IChartFormat pointFormat = points.GetVariedFormat(ptRenderState.BitmapIndex, true, false, false);
							if (pointFormat != null)
							{
								fillFormat = pointFormat.Fill;
								lineFormat = pointFormat.Line;
							}
							else
							{
								fillFormat = seriesFill;
								lineFormat = seriesLine;
							}
							RenderBrush fill = state.CreateBrush(fillFormat, ptRenderState.Rect, false, false, ptRenderState.HasFill, true);
							RenderPen pen = state.CreatePen(lineFormat);
							ptRenderState.Draw(g, fill, pen);
						} // end if()
					} // end for()
					return;
				}

				// In the Series layer the marker formats are drawn only when a series pen exists.
				// In any other layer they are drawn only when it is null.
				if (isPrimaryPass ? seriesPen == null : seriesPen != null)
					return;

				// Draws the markers with the plot clip removed, then reopens the clip with no
				// inflation.
				state.EndPlotClip();
				ChartFormat markerFormat = seriesNode.GetMarker().GetFormat();
				IFillFormat markerFill = ((IChartFormat)markerFormat).Fill;
				ILineFormat markerLine = ((IChartFormat)markerFormat).Line;
				for (int j = 0; j < count; j++)
				{
					MarkerRenderStateS ptRenderState = _pointsList.GetItem(j);
					if (ptRenderState.HasFillOrLine)
					{
						IFillFormat fillFormat;
						ILineFormat lineFormat;
						DataSeriesFormat pointNode = points.GetVariedStyle(ptRenderState.BitmapIndex, false, true, true);
						if (pointNode != null)
						{
							ChartFormat pointFormat = pointNode.GetMarker().GetFormat();
							fillFormat = ((IChartFormat)pointFormat).Fill;
							lineFormat = ((IChartFormat)pointFormat).Line;
						}
						else
						{
							fillFormat = markerFill;
							lineFormat = markerLine;
						}
						RenderBrush fill = state.CreateBrush(fillFormat, ptRenderState.Rect, false, false, ptRenderState.HasFill, true);
						RenderPen pen = state.CreatePen(lineFormat);
						ptRenderState.Draw(g, fill, pen);
					}
				}
				state.BeginPlotClip(0, 0);
			}
		}
		#endregion Render

		internal void GetMarkerRenderState(
			int capacity,
			bool hasFill,
			bool hasLine)
		{
			// Call this before the Adds of a pass. It empties the list, reserves capacity and
			// replaces the collection flags.
			Clear();
			_pointsList.EnsureCapacity(capacity);
			_flags = MarkerCollectionFlags.None;
			if (hasFill)
				_flags |= MarkerCollectionFlags.HasFill;
			if (hasLine)
				_flags |= MarkerCollectionFlags.HasLine;
		}
	} // end class DataPointMarkerCollection
} // end struct MarkerRenderStateS

/// <summary>
/// How a plotted point joins the one before it: Gap (none), Connected (a segment arrives at it)
/// and Negative (its value is below zero, so an invert-if-negative fill applies).
/// </summary>
[Flags]
internal enum SegmentFlags
{
	Gap = 0,
	Connected = 1,
	Negative = 2
}
