/*
 * Holds the state that a chart renderer shares with the code that lays out, draws and hit-tests
 * chart elements during one pass. BeginRender starts a drawing pass: it stores the render context,
 * takes the transform kind from it and turns fixed point sizes into pixel gaps. BeginHitTest
 * starts a hit-test pass by storing a mode, an element kind and a point. EndRender or EndHitTest
 * sets the phase back to None. Clip calls reach the renderer only while the phase is Rendering.
 * SelectAxisSet must run before the axis pixel conversions, and the point lists and border-run
 * builder are shared buffers that are cleared each time they are fetched.
 */
using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class ChartRenderState
{
	private readonly ChartRenderer _host;
	/// <summary>
	/// GetDirtyState and LabelCache both return this one object.
	/// </summary>
	private readonly PendingChanges _labelCache;
	private readonly HitTester _hitTester;
	private readonly FastList<PixelPoint> _pointList1;
	private readonly FastList<PixelPoint> _pointList2;
	private readonly BorderRun.BorderRunBuilder _borderRunBuilder;
	private readonly AxisLayout.AxisLabelItem _labelItem;
	private readonly Matrix.MatrixPool _matrixPool;
	/// <summary>
	/// Target and Resources both return this object, and Release resets it.
	/// </summary>
	private readonly ScanContext _resources;
	private AxisLayout _categoryAxis;
	private AxisLayout _valueAxis;
	private DefaultAppearance _appearance;
	private RenderContext _renderer;
	private IntRect _chartBounds;
	private IntRect _plotBounds;
	private FloatRect _plotArea;
	private PixelPoint _hitPoint;
	private PlotMargins _margins;
	private HitTestMode _hitTestMode;
	private ChartElementKind _hitTestElement;
	private RenderPhase _phase;
	private ChartPart _part;
	private AxisStyleOptions _axisStyle;
	private LegendStyleOptions _legendStyle;
	private ChartGroupLayer _chartTheme;
	/// <summary>
	/// Layer, SetLayer and Pass all read or write this field, so all three see the same value.
	/// </summary>
	private SeriesDrawLayer _pass;
	/// <summary>
	/// BeginRender takes this from the renderer. The constructor, EndRender, BeginHitTest and
	/// EndHitTest set it back to 뽔. IsKindA, IsKindB and IsKindC compare against it.
	/// </summary>
	private RenderPassState _transformKind;
	/// <summary>
	/// BeginRender fills in these gaps. Until the first render they stay zero, so InnerWidth,
	/// InnerHeight and LegendSpacing act as if there were no gap.
	/// </summary>
	private int _smallGap;
	private int _mediumGap;
	private int _largeGap;
	private int _extraLargeGap;
	private bool _forPrinting;

	internal ChartRenderState(ChartRenderer host)
	{
		_host = host;
		_phase = RenderPhase.None;
		_transformKind = RenderPassState.뽔;
		_labelCache = new PendingChanges();
		_hitTester = new HitTester();
		_labelItem = new AxisLayout.AxisLabelItem(null);
		_pointList1 = new FastList<PixelPoint>();
		_pointList2 = new FastList<PixelPoint>();
		_borderRunBuilder = new BorderRun.BorderRunBuilder();
		_matrixPool = new Matrix.MatrixPool();
		_resources = new ScanContext();
	}

	internal ChartPart Part
	{
		get { return _part; }
		set { _part = value; }
	}

	internal AxisStyleOptions AxisStyle
	{
		get { return _axisStyle; }
		set { _axisStyle = value; }
	}

	internal LegendStyleOptions LegendStyle
	{
		get { return _legendStyle; }
		set { _legendStyle = value; }
	}

	internal ChartGroupLayer ChartTheme
	{
		get { return _chartTheme; }
		set { _chartTheme = value; }
	}

	internal ChartRenderer Host => _host;

	/// <summary>
	/// Goes through Renderer, so it throws a NullReferenceException whenever _renderer is null, for
	/// example before BeginRender or after EndRender or Release.
	/// </summary>
	internal RenderDevice DataIsEmpty => Renderer.GetDevice();

	internal RenderContext Renderer => _renderer;

	internal RenderPassState TransformKind => _transformKind;

	/// <summary>
	/// During hit testing and after EndRender the kind is 뽔, so this check and the two below are
	/// all false.
	/// </summary>
	internal bool IsKindA => TransformKind == RenderPassState.삾;

	internal bool IsKindB => TransformKind == RenderPassState.Skip;

	internal bool IsKindC => TransformKind == RenderPassState.셳;

	internal bool IsRendererPhase => this.Phase == RenderPhase.Rendering;

	internal bool ForPrinting
	{
		get { return _forPrinting; }
		set { _forPrinting = value; }
	}

	/// <summary>
	/// Text layout state that the pass's text elements are laid out and drawn with.
	/// </summary>
	internal ScanContext Target => _resources;

	/// <summary>
	/// Parts of the chart that wait to be laid out or drawn again.
	/// </summary>
	internal PendingChanges GetDirtyState() => _labelCache;

	/// <summary>
	/// The layer the series elements draw in this pass.
	/// </summary>
	internal SeriesDrawLayer Layer => _pass;

	internal void SetLayer(SeriesDrawLayer layer)
	{
		_pass = layer;
	}

	internal PendingChanges LabelCache => _labelCache;

	internal int LegendSpacing => this.ExtraLargeGap;

	internal int SmallGap => _smallGap;

	internal int MediumGap => _mediumGap;

	internal int LargeGap => _largeGap;

	internal int ExtraLargeGap => _extraLargeGap;

	internal PlotMargins Margins
	{
		get { return _margins; }
		set { _margins = value; }
	}

	/// <summary>
	/// Takes an integer share of the host width. For a width of 400, true gives 400 * 80 / 100 =
	/// 320 and false gives 80. Multiplying before dividing keeps the remainder from being truncated
	/// early.
	/// </summary>
	internal int GetMaxWidth(bool large)
	{
		int percent = large ? 80 : 20;
		return _host.Width * percent / 100;
	}

	/// <summary>
	/// Uses the same integer arithmetic on the host height: 18 percent when small is true, 80
	/// percent otherwise.
	/// </summary>
	internal int GetMaxHeight(bool small)
	{
		int percent = small ? 18 : 80;
		return _host.Height * percent / 100;
	}

	/// <summary>
	/// Returns a quarter of the plot area's shorter side. A 300 by 200 area gives 200 * 25 / 100 =
	/// 50. A negative side is clamped to 0 first, so the result is never negative.
	/// </summary>
	internal double QuarterPlotSize
	{
		get
		{
			double size = Math.Min(_plotArea.GetWidth(), _plotArea.GetHeight());
			size = Math.Max(0d, size);
			return size * 25d / 100d;
		}
	}

	internal int MaxTitleWidth => _host.Width * 50 / 100;

	internal int MaxTitleHeight => _host.Height * 18 / 100;

	/// <summary>
	/// Subtracts one large gap from each side. With an 8-pixel gap, a width of 400 gives 384.
	/// </summary>
	internal int InnerWidth => _host.Width - _largeGap * 2;

	internal int InnerHeight => _host.Height - _largeGap * 2;

	internal int MaxLegendWidth => _host.Width * 50 / 100;

	internal int MaxLegendHeight => _host.Height * 80 / 100;

	internal Matrix.MatrixPool MatrixPool => _matrixPool;

	internal RenderPhase Phase => _phase;

	internal FloatRect PlotArea
	{
		get { return _plotArea; }
		set { _plotArea = value; }
	}

	internal IntRect ChartBounds => _chartBounds;

	internal IntRect PlotBounds => _plotBounds;

	internal ChartImpl Model => this.Host.ChartInternal;

	internal HitTester HitTester => _hitTester;

	internal SeriesDrawLayer Pass
	{
		get { return _pass; }
		set { _pass = value; }
	}

	internal ScanContext Resources => _resources;

	internal AxisLayout.AxisLabelItem LabelItem => _labelItem;

	/// <summary>
	/// Moves all four edges by the current margins. With inset the rectangle shrinks inward;
	/// otherwise it grows outward by the same amounts, so one call undoes the other. For margins
	/// left 10 and right 5, a width of 100 becomes 85 inset and 115 outset.
	/// </summary>
	internal void ApplyMargins(ref FloatRect rect, bool inset)
	{
		if (inset)
		{
			rect.SetX(rect.GetX() + _margins.Left);
			rect.SetY(rect.GetY() + _margins.Top);
			rect.SetWidth(rect.GetWidth() - (_margins.Left + _margins.Right));
			rect.SetHeight(rect.GetHeight() - (_margins.Top + _margins.Bottom));
			return;
		}
		rect.SetX(rect.GetX() - _margins.Left);
		rect.SetY(rect.GetY() - _margins.Top);
		rect.SetWidth(rect.GetWidth() + (_margins.Left + _margins.Right));
		rect.SetHeight(rect.GetHeight() + (_margins.Top + _margins.Bottom));
	}

	/// <summary>
	/// Each Ensure method only raises a margin to at least the given value and never lowers it, so
	/// the largest claim wins. ResetMargins is the only way to shrink the margins again.
	/// </summary>
	internal void EnsureBottomMargin(int value)
	{
		_margins.Bottom = Math.Max(_margins.Bottom, value);
	}

	internal void EnsureLeftMargin(int value)
	{
		_margins.Left = Math.Max(_margins.Left, value);
	}

	internal void EnsureRightMargin(int value)
	{
		_margins.Right = Math.Max(_margins.Right, value);
	}

	internal void EnsureTopMargin(int value)
	{
		_margins.Top = Math.Max(_margins.Top, value);
	}

	/// <summary>
	/// Uses the mode stored by BeginHitTest. Point tests at the hit point, which Offset may have
	/// moved. Element tests for the stored element kind. None, which includes any call outside a
	/// hit-test pass, returns false.
	/// </summary>
	internal bool HitTest(ISelectable request)
	{
		switch (_hitTestMode)
		{
			case HitTestMode.Point:
				return this.HitTester.HitTest(request, _hitPoint.GetX(), _hitPoint.GetY());
			case HitTestMode.Element:
				return this.HitTester.HitTest(request, _hitTestElement);
			case HitTestMode.None:
			default:
				return false;
		}
	}

	/// <summary>
	/// Widens the host bounds by one pixel to the right and bottom before clipping, so a stroke on
	/// the last row or column stays inside the clip.
	/// </summary>
	internal void ClipToChart()
	{
		IntRect rect = _host.Bounds;
		rect.SetWidth(rect.GetWidth() + 1);
		rect.SetHeight(rect.GetHeight() + 1);
		this.IntersectClip(rect);
	}

	/// <summary>
	/// Under transform kind 삾 the rectangle keeps its size but moves to the origin 0,0. It is then
	/// widened by one pixel, as in ClipToChart.
	/// </summary>
	internal void ClipToPlotArea()
	{
		IntRect rect = _host.Frame.GetPlotBounds();
		if (IsKindA)
		{
			rect.SetX(0);
			rect.SetY(0);
		}
		rect.SetWidth(rect.GetWidth() + 1);
		rect.SetHeight(rect.GetHeight() + 1);
		this.IntersectClip(rect);
	}

	/// <summary>
	/// Replaces the clip with the plot bounds, widened by one pixel and then inflated by dx and dy.
	/// Under 셳 it also binds a new appearance object to the renderer's surface. EndPlotClip
	/// releases that object, so calls must come in Begin and End pairs with the transform kind
	/// unchanged in between.
	/// </summary>
	internal void BeginPlotClip(int dx, int dy)
	{
		IntRect rect = _host.Frame.GetPlotBounds();
		rect.SetWidth(rect.GetWidth() + 1);
		rect.SetHeight(rect.GetHeight() + 1);
		rect.Inflate(dx, dy);
		if (IsKindC)
		{
			_appearance = new DefaultAppearance();
			_appearance.AddUIElement(Renderer);
			_appearance.SetSurface(Renderer, true);
		}
		this.SetClip(rect);
	}

	/// <summary>
	/// Drops the render context and resets the shared text resources. It leaves the phase and
	/// transform kind as they are.
	/// </summary>
	internal void Release()
	{
		_renderer = null;
		_resources.Reset();
	}

	internal void EndPlotClip()
	{
		this.ResetClip();
		if (IsKindC)
		{
			_appearance.ResetSurface(Renderer, true);
			_appearance = null;
		}
	}

	/// <summary>
	/// Returns the largest square centred in rect. For (10, 20, 100, 60), size is 60 and half is
	/// 30, so x = 10 + 50 - 30 = 30 and y = 20 + 30 - 30 = 20, giving (30, 20, 60, 60).
	/// </summary>
	internal IntRect GetCenteredSquare(IntRect rect)
	{
		int width = rect.GetWidth();
		int height = rect.GetHeight();
		int size = Math.Min(width, height);
		int halfSize = size / 2;
		int x = rect.GetX() + width / 2 - halfSize;
		int y = rect.GetY() + height / 2 - halfSize;
		return new IntRect(x, y, size, size);
	}

	/// <summary>
	/// This method and the two clip methods below act only in the Rendering phase. Shared drawing
	/// code can therefore call them during hit testing without a renderer.
	/// </summary>
	internal void IntersectClip(IntRect rect)
	{
		if (IsRendererPhase)
		{
			Renderer.ExcludeClip(rect);
		}
	}

	internal void ResetClip()
	{
		if (IsRendererPhase)
		{
			Renderer.ResetClip();
		}
	}

	internal void SetClip(IntRect rect)
	{
		if (IsRendererPhase)
		{
			Renderer.SetClip(rect);
		}
	}

	internal void EndRender()
	{
		_renderer = null;
		_phase = RenderPhase.None;
		_transformKind = RenderPassState.뽔;
	}

	/// <summary>
	/// Reads the hit tester's result before clearing the mode, element and phase, so the answer
	/// from the finished pass is what gets returned.
	/// </summary>
	internal bool EndHitTest()
	{
		bool result = this.HitTester.Finish();
		_hitTestMode = HitTestMode.None;
		_hitTestElement = ChartElementKind.None;
		_phase = RenderPhase.None;
		_transformKind = RenderPassState.뽔;
		return result;
	}

	/// <summary>
	/// Returns an axis picked by the last SelectAxisSet call. Any type other than Category or Value
	/// gives null.
	/// </summary>
	internal AxisLayout GetAxis(AxisType axisType)
	{
		switch (axisType)
		{
			case AxisType.Category:
				return _categoryAxis;
			case AxisType.Value:
				return _valueAxis;
			default:
				return null;
		}
	}

	/// <summary>
	/// The cast throws InvalidCastException when the selected value axis is not a radar layout. A
	/// null axis passes through as null.
	/// </summary>
	internal AxisLayout.RadarAxisLayout GetRadarAxis()
	{
		return (AxisLayout.RadarAxisLayout)this.GetAxis(AxisType.Value);
	}

	/// <summary>
	/// Both conversions use the axes picked by SelectAxisSet. They throw a NullReferenceException
	/// if no axis was selected or the chosen set was missing.
	/// </summary>
	internal int CategoryToPixel(double value)
	{
		return _categoryAxis.ValueToPosition(value);
	}

	internal int ValueToPixel(double value)
	{
		return _valueAxis.ValueToPosition(value);
	}

	internal RenderBrush CreateBrush(IFillFormat fill, ShapeCanvas path, bool invert = false)
	{
		return _renderer.CreatePathFill(fill, path, invert);
	}

	internal RenderBrush CreateBrush(IChartFormat format, IntRect bounds, bool invert = false)
	{
		return this.CreateBrush(format.Fill, bounds, invert);
	}

	/// <summary>
	/// Always fits the fill to the bounds. Under 삾 the fill does not rotate with the shape; under
	/// any other kind it does. Inverting for negative values is off.
	/// </summary>
	internal RenderBrush CreateBrush(IFillFormat fill, IntRect bounds, bool invert = false)
	{
		if (IsKindA)
		{
			return this.CreateBrush(fill, bounds, true, false, false, invert);
		}
		return this.CreateBrush(fill, bounds, true, true, false, invert);
	}

	internal RenderBrush CreateBrush(IFillFormat fill, IntRect bounds, bool fitToBounds, bool rotateWithShape, bool invertIfNegative, bool invert = false)
	{
		return _renderer.CreateRectangleFill(fill, bounds, fitToBounds, rotateWithShape, invertIfNegative, invert);
	}

	internal RenderBrush CreateBrush(IFillFormat fill, PixelPoint[] points, bool fitToBounds, bool invert = false)
	{
		return _renderer.CreatePolygonFill(fill, points, fitToBounds, invert);
	}

	internal RenderPen CreatePen(IChartFormat format)
	{
		return this.CreatePen(format.Line);
	}

	internal RenderPen CreatePen(ILineFormat line)
	{
		return _renderer.CreateLinePen(line);
	}

	internal RenderPen CreatePen(ILineFormat line, float width, PenLineCap lineCap, LineJoinStyle lineJoin)
	{
		return _renderer.CreateLinePen(line, width, lineCap, lineJoin);
	}

	/// <summary>
	/// Index 1 selects the second list and any other index selects the first, so two lists can be
	/// filled at once. Each fetch empties the list.
	/// </summary>
	internal FastList<PixelPoint> GetPointList(int listIndex, int capacity)
	{
		FastList<PixelPoint> list = listIndex == 1 ? _pointList2 : _pointList1;
		list.RemoveAll();
		list.EnsureCapacity(capacity);
		return list;
	}

	internal BorderRun.BorderRunBuilder GetBorderRunBuilder()
	{
		_borderRunBuilder.Reset();
		return _borderRunBuilder;
	}

	/// <summary>
	/// Clears both axes first, so a missing axis set leaves them null instead of keeping the
	/// previous set's axes.
	/// </summary>
	internal void SelectAxisSet(int index)
	{
		_categoryAxis = null;
		_valueAxis = null;
		AxisSet axisSet = this.Host.Frame.GetAxes().Item(index);
		if (axisSet != null)
		{
			_categoryAxis = axisSet.Item(AxisType.Category);
			_valueAxis = axisSet.Item(AxisType.Value);
		}
	}

	/// <summary>
	/// Converts 2, 3, 6 and 8 points to pixels with the device's horizontal conversion. These
	/// become SmallGap, MediumGap, LargeGap and ExtraLargeGap.
	/// </summary>
	internal void BeginRender(RenderContext renderer, bool forPrinting)
	{
		_renderer = renderer;
		_phase = RenderPhase.Rendering;
		_transformKind = _renderer.GetGraphicsState(this.Host);
		this.ForPrinting = forPrinting;
		RenderDevice metrics = DataIsEmpty;
		_smallGap = metrics.PointsToPixelsX(2d);
		_mediumGap = metrics.PointsToPixelsX(3d);
		_largeGap = metrics.PointsToPixelsX(6d);
		_extraLargeGap = metrics.PointsToPixelsX(8d);
	}

	/// <summary>
	/// Resets the hit tester and stores the test inputs. Setting the kind to 뽔 makes the kind
	/// checks false during the test.
	/// </summary>
	internal void BeginHitTest(HitTestMode mode, ChartElementKind element, int x, int y)
	{
		_hitTestMode = mode;
		_hitTestElement = element;
		_hitPoint.SetX(x);
		_hitPoint.SetY(y);
		_hitTester.Reset();
		_phase = RenderPhase.HitTesting;
		_transformKind = RenderPassState.뽔;
	}

	internal void ResetMargins()
	{
		_margins = PlotMargins.Empty;
	}

	/// <summary>
	/// The plot (inner: the data area the axes and series draw on) comes first, then the frame's
	/// outer box, as ChartFrame.Layout passes them (V1 뽔(inner, outer)).
	/// </summary>
	internal void SetBounds(FloatRect plotBounds, FloatRect chartBounds)
	{
		_chartBounds = IntRect.FromRect(chartBounds);
		_plotBounds = IntRect.FromRect(plotBounds);
	}

	/// <summary>
	/// Applies the shift according to the phase: the renderer's offset while rendering, the hit
	/// point while hit testing, and nothing otherwise. This lets element code test against shifted
	/// coordinates without knowing which pass is running.
	/// </summary>
	internal void Offset(int dx, int dy)
	{
		switch (this.Phase)
		{
			case RenderPhase.Rendering:
				Renderer.SetOffset(dx, dy);
				return;
			case RenderPhase.HitTesting:
				_hitPoint.Offset(dx, dy);
				return;
		}
	}
}
