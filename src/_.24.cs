/*
 * Holds the per-point marker geometry and the drawing context used while a chart is measured and
 * drawn. ChartMarker is a value record of centre, size, style, index and flag bits, and it can
 * draw itself as one of the MarkerStyle shapes. MarkerCollection appends such records and folds
 * their flags into bits for the whole collection. ChartRenderContext carries several kinds of
 * shared state: the graphics and pixel gaps, set up by BeginDraw and used until EndDraw; the
 * category and value axes picked by SelectAxisGroup; margins set by the Reserve methods and
 * applied by ApplyMargins; and two reusable point buffers.
 */
using System.Collections.Generic;
using SpreadsheetGear.Charts;

/// <summary>
/// Position, size and style of a single data point marker.
/// </summary>
internal struct ChartMarker
{
	private int _x;
	private int _y;
	private int _size;
	private int _index;
	private MarkerStyle _style;
	private sg_輾 _flags;
	internal static readonly ChartMarker Empty;

	internal int X
	{
		get { return _x; }
	}

	internal int Y
	{
		get { return _y; }
	}

	internal 헹 Bounds
	{
		get
		{
			// A square centred on (X, Y); e.g. size 9 at (20, 20) gives (16, 16, 9, 9).
			int half = _size / 2;
			return new 헹(_x - half, _y - half, _size, _size);
		}
	}

	internal bool HasSize
	{
		get { return _size > 0; }
	}

	internal bool HasStyle
	{
		get { return _style != 0; }
	}

	internal bool IsHighlighted
	{
		get { return (_flags & sg_輾.詝) != 0; }
	}

	internal bool ConnectsToPrevious
	{
		get
		{
			return (_flags & sg_輾.親) != 0;
		}
		set
		{
			if (value)
			{
				_flags |= sg_輾.親;
				return;
			}
			_flags &= ~sg_輾.親;
		}
	}

	internal bool IsMarkerVisible
	{
		// A marker is drawn only when it has both a positive size and a non-zero style.
		get { return HasSize && HasStyle; }
	}

	internal sg_籝 Location
	{
		get { return new sg_籝(X, Y); }
	}

	internal int Index
	{
		get { return _index; }
	}

	internal void Draw(sg_磞 graphics, sg_汈 fill, sg_箪 line)
	{
		// Shapes are built around the centre from half the size, rounded down.
		int half = _size / 2;
		switch (_style)
		{
			case MarkerStyle.Circle:
				graphics.謌(fill, line, _x - half, _y - half, _size, _size);
				return;

			case MarkerStyle.Diamond:
			{
				sg_籝[] points = new sg_籝[4];
				points[0].裷(_x - half);
				points[0].親(_y);
				points[1].裷(_x);
				points[1].親(_y - half);
				points[2].裷(_x + half);
				points[2].親(_y);
				points[3].裷(_x);
				points[3].親(_y + half);
				graphics.輾(fill, line, points, 0, points.Length);
				return;
			}

			case MarkerStyle.Triangle:
			{
				// Forces half to be odd, e.g. 4 becomes 5 while 5 stays 5.
				half |= 1;
				sg_籝[] points = new sg_籝[3];
				points[0].裷(_x - half);
				points[0].親(_y + half);
				points[1].裷(_x);
				points[1].親(_y - half);
				points[2].裷(_x + half);
				points[2].親(_y + half);
				graphics.輾(fill, line, points, 0, points.Length);
				return;
			}

			case MarkerStyle.X:
			case MarkerStyle.Star:
			case MarkerStyle.Plus:
			{
				int left = _x - half;
				int top = _y - half;
				int right = _x + half;
				int bottom = _y + half;
				// The fill is drawn before the strokes and independently of them; with no line,
				// the marker is only that fill.
				if (fill != null)
				{
					헹 background = 헹.裷(left, top, right, bottom);
					background.親(2, 2);
					graphics.迱(fill, background);
				}
				if (line == null)
					return;
				bool isX = _style == MarkerStyle.X;
				bool isPlus = _style == MarkerStyle.Plus;
				bool isStar = _style == MarkerStyle.Star;
				// X strokes both diagonals, Plus strokes the vertical and horizontal lines, and
				// Star strokes all four.
				if (isX || isStar)
				{
					graphics.躋(line, left, top, right, bottom);
					graphics.躋(line, left, bottom, right, top);
				}
				if (isPlus || isStar)
				{
					graphics.躋(line, _x, top, _x, bottom);
					graphics.躋(line, left, _y, right, _y);
				}
				return;
			}

			case MarkerStyle.Dash:
			{
				// A flat bar centred on the point, e.g. size 9 gives a bar 10 wide and max(2, 2) =
				// 2 high.
				int width = _size + 1;
				int height = System.Math.Max(2, _size / 4);
				graphics.邤(fill, line, _x - width / 2, _y - height / 2, width, height);
				return;
			}

			case MarkerStyle.Dot:
			{
				// Starts at the centre x and extends to the right, e.g. size 9 gives 5 wide and
				// max(2, 1) = 2 high.
				int width = (_size + 1) / 2;
				int height = System.Math.Max(2, _size / 5);
				graphics.邤(fill, line, _x, _y - height / 2, width, height);
				return;
			}

			case MarkerStyle.Square:
				graphics.邤(fill, line, _x - half, _y - half, _size, _size);
				return;

			// Any style not listed above draws nothing.
			default:
				return;
		}
	}

	internal void Set(int x, int y, int size, MarkerStyle style, int index, sg_輾 flags)
	{
		_x = x;
		_y = y;
		_size = size;
		_style = style;
		_index = index;
		_flags = flags;
	}

	internal class MarkerCollection
	{
		private readonly sg_鬡.agv _owner;
		private readonly List<ChartMarker> _markers;
		private sg_迱 _flags;

		internal MarkerCollection(sg_鬡.agv owner)
		{
			_owner = owner;
			_markers = new List<ChartMarker>();
		}

		internal int Count
		{
			get { return _markers.Count; }
		}

		internal void Add(int x, int y, int size, MarkerStyle style, int index, sg_輾 flags)
		{
			ChartMarker marker = ChartMarker.Empty;
			marker.Set(x, y, size, style, index, flags);
			// The first marker has nothing before it, so its connect flag is cleared before the
			// flag is tested.
			if (Count == 0)
				marker.ConnectsToPrevious = false;
			// Collection bits only accumulate here: once any marker connects or is visible, the
			// bit stays set until Reset.
			if (marker.ConnectsToPrevious)
				_flags |= sg_迱.謐;
			if (marker.IsMarkerVisible)
				_flags |= sg_迱.诃;
			_markers.Add(marker);
		}

		internal void Clear()
		{
			_markers.Clear();
		}

		/// <summary>
		/// Clear leaves the collection flags alone; only Reset rebuilds them, from 裷 plus the
		/// requested line and marker bits. Clear runs first so the new capacity is not below Count.
		/// </summary>
		internal void Reset(int capacity, bool drawLines, bool drawMarkers)
		{
			Clear();
			_markers.Capacity = capacity;
			_flags = sg_迱.裷;
			if (drawLines)
				_flags |= sg_迱.親;
			if (drawMarkers)
				_flags |= sg_迱.詝;
		}
	}
}

/// <summary>
/// Drawing state shared while a chart is measured and rendered.
/// </summary>
internal class ChartRenderContext
{
	private readonly sg_覦 _chart;
	private readonly sg_閉 _drawState;
	private readonly sg_馻 _scratchState;
	private readonly List<sg_籝> _primaryPoints;
	private readonly List<sg_籝> _secondaryPoints;
	private readonly sg_肏.裷 _pathHelper;
	private readonly sg_血.afo _axisTemplate;
	private readonly sg_坎.abg _plotState;
	private readonly sg_ꀆ _textLayout;
	private sg_血 _categoryAxis;
	private sg_血 _valueAxis;
	/// <summary>
	/// Null before BeginDraw and after EndDraw. Converter reads through this field, so conversion
	/// needs a BeginDraw first.
	/// </summary>
	private sg_磞 _graphics;
	private 헹 _chartArea;
	private 헹 _plotArea;
	private sg_繶 _plotBounds;
	private sg_禑 _margins;
	private sg_邤 _phase;
	private sg_謌 _currentGroup;
	private sg_詙 _currentSeries;
	private sg_濇 _renderMode;
	/// <summary>
	/// Converted by 豶 from 2, 3, 6 and 8 in BeginDraw, and zero until the first BeginDraw.
	/// </summary>
	private int _smallGap;
	private int _mediumGap;
	private int _margin;
	private int _largeGap;

	internal ChartRenderContext(sg_覦 chart)
	{
		_chart = chart;
		_phase = sg_邤.裷;
		_renderMode = sg_濇.裷;
		_drawState = new sg_閉();
		_scratchState = new sg_馻();
		_axisTemplate = new sg_血.afo(null);
		_primaryPoints = new List<sg_籝>();
		_secondaryPoints = new List<sg_籝>();
		_pathHelper = new sg_肏.裷();
		_plotState = new sg_坎.abg();
		_textLayout = new sg_ꀆ();
	}

	internal sg_謌 CurrentGroup
	{
		get { return _currentGroup; }
		set { _currentGroup = value; }
	}

	internal sg_詙 CurrentSeries
	{
		get { return _currentSeries; }
		set { _currentSeries = value; }
	}

	internal sg_覦 Chart
	{
		get { return _chart; }
	}

	internal sg_砫 Converter
	{
		get { return Graphics.裷(); }
	}

	internal sg_磞 Graphics
	{
		get { return _graphics; }
	}

	internal sg_閉 DrawState
	{
		get { return _drawState; }
	}

	internal int DefaultGap
	{
		get { return LargeGap; }
	}

	internal int SmallGap
	{
		get { return _smallGap; }
	}

	internal int MediumGap
	{
		get { return _mediumGap; }
	}

	internal int Margin
	{
		get { return _margin; }
	}

	internal int LargeGap
	{
		get { return _largeGap; }
	}

	/// <summary>
	/// 80% or 20% of the chart's 邨 value, e.g. 300 gives 240 or 60.
	/// </summary>
	internal int GetHeightPortion(bool large)
	{
		int percent = large ? 80 : 20;
		return _chart.邨() * percent / 100;
	}

	internal int GetWidthPortion(bool narrow)
	{
		int percent = narrow ? 18 : 80;
		return _chart.馿() * percent / 100;
	}

	/// <summary>
	/// 25% of the shorter side of the bounds set through PlotBounds, never below zero, e.g. 400 by
	/// 200 gives 50.
	/// </summary>
	internal double QuarterOfShorterSide
	{
		get
		{
			double side = System.Math.Min(_plotBounds.詝(), _plotBounds.謐());
			side = System.Math.Max(0d, side);
			return side * 25d / 100d;
		}
	}

	internal int HalfHeight
	{
		get { return _chart.邨() * 50 / 100; }
	}

	internal int NarrowWidth
	{
		get { return _chart.馿() * 18 / 100; }
	}

	/// <summary>
	/// Removes the margin from both sides.
	/// </summary>
	internal int InnerHeight
	{
		get { return _chart.邨() - _margin * 2; }
	}

	internal int InnerWidth
	{
		get { return _chart.馿() - _margin * 2; }
	}

	internal int TitleHeightLimit
	{
		get { return _chart.邨() * 50 / 100; }
	}

	internal int TitleWidthLimit
	{
		get { return _chart.馿() * 80 / 100; }
	}

	internal sg_坎.abg PlotState
	{
		get { return _plotState; }
	}

	internal sg_繶 PlotBounds
	{
		set { _plotBounds = value; }
	}

	internal 헹 ChartArea
	{
		get { return _chartArea; }
	}

	internal 헹 PlotArea
	{
		get { return _plotArea; }
	}

	internal sg_餈 ChartData
	{
		get { return Chart.陀(); }
	}

	internal sg_ꀆ TextLayout
	{
		get { return _textLayout; }
	}

	internal sg_血.afo AxisTemplate
	{
		get { return _axisTemplate; }
	}

	/// <summary>
	/// Shrinking moves the origin by margins 詝 and 诃, takes 詝 + 謐 off the width and takes 诃 + 裷 off
	/// the height; false undoes exactly that. E.g. margins 5, 7, 3, 4 applied to (0, 0, 100, 50)
	/// give (5, 3, 88, 43).
	/// </summary>
	internal void ApplyMargins(ref sg_繶 bounds, bool shrink)
	{
		if (shrink)
		{
			bounds.裷(bounds.裷() + _margins.詝());
			bounds.親(bounds.親() + _margins.诃());
			bounds.詝(bounds.詝() - (_margins.詝() + _margins.謐()));
			bounds.謐(bounds.謐() - (_margins.诃() + _margins.裷()));
			return;
		}
		bounds.裷(bounds.裷() - _margins.詝());
		bounds.親(bounds.親() - _margins.诃());
		bounds.詝(bounds.詝() + (_margins.詝() + _margins.謐()));
		bounds.謐(bounds.謐() + (_margins.诃() + _margins.裷()));
	}

	internal void ReserveBottom(int value)
	{
		// Raises the 裷 margin to at least value; a smaller value leaves it unchanged.
		_margins.裷(System.Math.Max(_margins.裷(), value));
	}

	internal void ReserveLeft(int value)
	{
		_margins.親(System.Math.Max(_margins.詝(), value));
	}

	internal void ReserveRight(int value)
	{
		_margins.詝(System.Math.Max(_margins.謐(), value));
	}

	internal void ReserveTop(int value)
	{
		_margins.謐(System.Math.Max(_margins.诃(), value));
	}

	/// <summary>
	/// The largest square centred in bounds, e.g. (10, 20, 100, 60) gives (30, 20, 60, 60).
	/// </summary>
	internal 헹 GetCenteredSquare(헹 bounds)
	{
		int width = bounds.詝();
		int height = bounds.謐();
		int side = System.Math.Min(width, height);
		int halfSide = side / 2;
		int x = bounds.裷() + width / 2 - halfSide;
		int y = bounds.親() + height / 2 - halfSide;
		return new 헹(x, y, side, side);
	}

	internal void EndDraw()
	{
		// Phase and render mode return to their constructor values; the gap values keep whatever
		// the last BeginDraw set.
		_graphics = null;
		_phase = sg_邤.裷;
		_renderMode = sg_濇.裷;
	}

	internal sg_血 GetAxis(AxisType axisType)
	{
		switch (axisType)
		{
			case AxisType.Category:
				return _categoryAxis;
			case AxisType.Value:
				return _valueAxis;
			default:
				// Any other axis type yields null.
				return null;
		}
	}

	internal sg_血.afk GetValueAxis()
	{
		return (sg_血.afk)GetAxis(AxisType.Value);
	}

	/// <summary>
	/// The axes are null until SelectAxisGroup finds a group, so that call must come first.
	/// </summary>
	internal int CategoryToPixel(double value)
	{
		return _categoryAxis.詝(value);
	}

	internal int ValueToPixel(double value)
	{
		return _valueAxis.詝(value);
	}

	internal List<sg_籝> GetPointBuffer(int index, int capacity)
	{
		// Index 1 picks the second buffer and any other index picks the first. The list is cleared
		// and handed out again, so a later call with the same index empties what an earlier caller
		// still holds.
		List<sg_籝> points = index == 1 ? _secondaryPoints : _primaryPoints;
		points.Clear();
		points.Capacity = capacity;
		return points;
	}

	internal void SelectAxisGroup(int group)
	{
		// Both axes are cleared first so that a missing group leaves no axes from a previous group
		// behind.
		_categoryAxis = null;
		_valueAxis = null;
		sg_融 axisGroup = ChartData.裷().裷(group);
		if (axisGroup != null)
		{
			_categoryAxis = axisGroup.裷(AxisType.Category);
			_valueAxis = axisGroup.裷(AxisType.Value);
		}
	}

	internal void BeginDraw(sg_磞 graphics)
	{
		_graphics = graphics;
		_phase = sg_邤.親;
		_renderMode = _graphics.豲(Chart);
		sg_砫 converter = Converter;
		_smallGap = converter.豶(2d);
		_mediumGap = converter.豶(3d);
		_margin = converter.豶(6d);
		_largeGap = converter.豶(8d);
	}

	internal void ResetMargins()
	{
		// Margins go back to esj, and later Reserve calls start from that value.
		_margins = sg_禑.esj;
	}

	internal void SetAreas(sg_繶 chartArea, sg_繶 plotArea)
	{
		_chartArea = 헹.裷(chartArea);
		_plotArea = 헹.裷(plotArea);
	}
}
