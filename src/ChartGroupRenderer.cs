/*
 * Turns each chart group into pixel geometry and paints it in layers.
 * GroupRendererCollection.Build picks one renderer per group by chart family and stores the group
 * on it. ChartFrame.Layout then calls Prepare on each, which calculates series data and, for
 * category groups, builds hi-lo lines, drop lines and up/down bars from the group's layout keys.
 * ChartFrame.Paint calls PaintLayer once per layer; the collection stores the layer on the render
 * state and each renderer decides what belongs to it. Doughnut, split pie and the 3D families
 * paint only a not-supported message in the plot bounds.
 */
using System;
using SpreadsheetGear.Shapes;

using AxisType = SpreadsheetGear.Charts.AxisType;
using ChartGroupType = SpreadsheetGear.Charts.ChartGroupType;
using ChartTypeInternal = SpreadsheetGear.Charts.ChartTypeInternal;

internal abstract class ChartGroupRenderer
{
	#region Private Fields

	private readonly ChartGroupRenderer.GroupRendererCollection groupRenderers;

	/// <summary>
	/// Series elements for this group; Prepare calculates them and the paint layers render them in
	/// separate parts.
	/// </summary>
	private readonly Element.SeriesCollection2 seriesData;

	private ChartGroup chartGroup;
	private ChartGroupType plotType;

	private ChartTypeInternal groupKind;

	/// <summary>
	/// Each is null when the layout does not show that feature, so the Has methods below are true
	/// only after a Prepare that found it shown.
	/// </summary>
	private IntBounds.BoundsList highLowLines;
	private IntBounds.BoundsList dropLines;
	private ChartGroupRenderer.BarRectangleSet upBars;
	private ChartGroupRenderer.BarRectangleSet downBars;

	#endregion

	#region Abstract Methods

	internal abstract Element CreateSeriesRenderer();

	internal abstract void Prepare(ChartRenderState args);
	internal abstract void PaintLayer(ChartRenderState args);

	#endregion

	#region Internal Constructor

	internal ChartGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
	{
		groupRenderers = renderers;
		seriesData = new Element.SeriesCollection2(this);
	}

	#endregion

	#region Internal Properties

	internal ChartGroup GetChartGroup()
	{
		return chartGroup;
	}
	internal ChartGroupType GetPlotType()
	{
		return plotType;
	}
	internal ChartTypeInternal GetGroupKind()
	{
		return groupKind;
	}
	internal ChartLayout.SeriesLayout GetSeriesLayout()
	{
		return this.GetChartGroup().GetSeriesLayout(true);
	}
	internal bool HasDropLines()
	{
		return dropLines != null;
	}
	internal bool HasHighLowLines()
	{
		return highLowLines != null;
	}
	/// <summary>
	/// Prepare creates and nulls both bar sets together, so in practice both checks agree.
	/// </summary>
	internal bool HasUpDownBars()
	{
		return upBars != null && downBars != null;
	}
	internal ChartFrame GetFrame()
	{
		return groupRenderers.GetFrame();
	}
	internal Element.SeriesCollection2 GetSeriesData()
	{
		return seriesData;
	}
	internal virtual bool RequiresSquarePlot()
	{
		return false;
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Prepare and every paint path read the group and plot type set here; Build calls this right
	/// after creating each renderer.
	/// </summary>
	internal void SetGroup(ChartGroup group, ChartGroupType type, ChartTypeInternal kind)
	{
		chartGroup = group;
		plotType = type;
		groupKind = kind;
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// Draws only while rendering and only when the current layer is the enum's default value, so
	/// one layered paint from ChartFrame draws the message at most once, laid out in the plot
	/// bounds with a fixed 10-point font.
	/// </summary>
	protected void PaintUnsupportedMessage(ChartRenderState args, string message)
	{
		if (args.Phase == RenderPhase.Rendering && args.ChartTheme == default(ChartGroupLayer))
		{
			RenderContext context = args.Renderer;
			ScanContext clip = args.Target;
			IntRect bounds = this.GetFrame().GetPlotBounds();
			TextBlock.GlyphBlock text = new TextBlock.GlyphBlock();
			text.SetFont("Calibri", 10d, FontStyleFlags.None, SpreadsheetGear.SystemColors.WindowText);
			((TextElement)text).SetText(message);
			((LayoutElement)text).SetPixelBox(bounds);
			text.PerformLayout(context, clip);
			text.Draw(context, clip);
		}
	}

	#endregion

	#region Nested Types

	internal abstract class CategoryGroupRenderer : ChartGroupRenderer
	{
		#region Internal Constructor

		internal CategoryGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
			: base(renderers)
		{
		}

		#endregion

		#region Internal Properties

		internal virtual bool UsesLayerInit()
		{
			return true;
		}
		internal virtual bool UsesSaveRestore()
		{
			return true;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Selects the group's axis set before any axis is read, calculates series data, then
		/// rebuilds hi-lo, drop-line and up/down-bar geometry in pixel coordinates.
		/// </summary>
		internal override void Prepare(ChartRenderState args)
		{
			args.SelectAxisSet(this.GetChartGroup().GetAxisGroup());
			seriesData.Calculate(args);
			ChartLayout.SeriesLayout layout = this.GetSeriesLayout();
			bool showDropLines = layout.HasDropLines();
			bool showHighLow = layout.HasHiLoLines();
			bool showUpDownBars = layout.HasUpDownBars();
			// Lists are reused across Prepare calls while shown and dropped to null when hidden.
			if (showHighLow)
			{
				if (highLowLines == null)
				{
					highLowLines = new IntBounds.BoundsList();
				}
			}
			else
			{
				highLowLines = null;
			}
			if (showDropLines)
			{
				if (dropLines == null)
				{
					dropLines = new IntBounds.BoundsList();
				}
			}
			else
			{
				dropLines = null;
			}
			if (showHighLow || showDropLines)
			{
				AxisLayout categoryAxis = args.GetAxis(AxisType.Category);
				AxisLayout valueAxis = args.GetAxis(AxisType.Value);
				SortKey2.KeyCollection2 points = layout.GetHiLoKeys();
				// The key count is clamped by the category axis before sizing the lists and
				// looping.
				int count = categoryAxis.ClampScaleIndex(points.GetCount());
				if (showHighLow)
				{
					highLowLines.SetCapacity(count);
				}
				if (showDropLines)
				{
					dropLines.SetCapacity(count);
				}
				// Drop lines are stretched to include this category-axis value as a pixel
				// position.
				int baseline = categoryAxis.GetTickCount();
				// These track the last added span; a point whose column and span match it adds
				// nothing, so two points at x 40 spanning 10 to 50 give one line.
				int lastX = int.MinValue;
				int lastHighLowTop = int.MinValue;
				int lastHighLowBottom = int.MinValue;
				int lastDropTop = int.MinValue;
				int lastDropBottom = int.MinValue;
				for (int i = 0; i < count; i++)
				{
					SortKey2 point = points.GetItem(i);
					// Only keys of this kind carry a category and a high/low pair; others are
					// skipped without updating lastX.
					if (point.IsKindD())
					{
						double category = point.GetPrimaryA();
						double low = point.GetSecondaryC();
						double high = point.GetSecondaryA();
						int x = categoryAxis.ValueToPosition(category);
						int top = valueAxis.ValueToPosition(high);
						int bottom = valueAxis.ValueToPosition(low);
						// Swapped so top is never greater than bottom, whichever way the value
						// axis maps high and low.
						if (top > bottom)
						{
							int swap = top;
							top = bottom;
							bottom = swap;
						}
						if (showHighLow)
						{
							if (lastX != x || lastHighLowTop != top || lastHighLowBottom != bottom)
							{
								highLowLines.Add(x, top, x, bottom);
							}
							lastHighLowTop = top;
							lastHighLowBottom = bottom;
						}
						if (showDropLines)
						{
							// Span widened to reach the baseline: with baseline 80, top 10 and
							// bottom 50, the drop line runs from 10 to 80.
							if (baseline < top)
							{
								top = baseline;
							}
							if (baseline > bottom)
							{
								bottom = baseline;
							}
							if (lastX != x || lastDropTop != top || lastDropBottom != bottom)
							{
								dropLines.Add(x, top, x, bottom);
							}
							lastDropTop = top;
							lastDropBottom = bottom;
						}
						// lastX is shared by both lists and updated only after both have compared
						// against it.
						lastX = x;
					}
				}
			}
			// Both sets are initialized on every Prepare that shows bars, so rectangles from an
			// earlier call are cleared first.
			if (showUpDownBars)
			{
				if (upBars == null)
				{
					upBars = new ChartGroupRenderer.BarRectangleSet(this);
					downBars = new ChartGroupRenderer.BarRectangleSet(this);
				}
				AxisLayout barCategoryAxis = args.GetAxis(AxisType.Category);
				AxisLayout barValueAxis = args.GetAxis(AxisType.Value);
				SortKey2.KeyCollection2 bars = layout.GetUpDownKeys();
				int barCount = barCategoryAxis.ClampScaleIndex(bars.GetCount());
				upBars.Initialize(barCount);
				downBars.Initialize(barCount);
				// With GapWidth 150 the factor is 2.5, so a 50-pixel category gives a 20-pixel bar
				// whose left edge is the category centre minus 10.
				double gapFactor = this.GetChartGroup().GapWidth * 0.01 + 1d;
				for (int i = 0; i < barCount; i++)
				{
					SortKey2 bar = bars.GetItem(i);
					if (bar.IsKindD())
					{
						double category = bar.GetPrimaryA();
						double open = bar.GetSecondaryA();
						double close = bar.GetSecondaryC();
						int width = (int) (barCategoryAxis.GetCategoryWidth(category) / gapFactor);
						int left = barCategoryAxis.ValueToPosition(category) - width / 2;
						int openY = barValueAxis.ValueToPosition(open);
						int closeY = barValueAxis.ValueToPosition(close);
						// Top is the smaller pixel value and height their distance; open above
						// close goes to downBars, otherwise to upBars.
						int top = System.Math.Min(openY, closeY);
						int height = ArrayUtil.Abs(closeY - openY);
						if (open > close)
						{
							downBars.Add(left, top, width, height);
						}
						else
						{
							upBars.Add(left, top, width, height);
						}
					}
				}
			}
			else
			{
				upBars = null;
				downBars = null;
			}
		}

		/// <summary>
		/// Reads the layer the collection stored on args; outside the rendering phase nothing is
		/// drawn.
		/// </summary>
		internal override void PaintLayer(ChartRenderState args)
		{
			ChartGroupLayer layer = args.ChartTheme;
			if (args.Phase != RenderPhase.Rendering)
			{
				return;
			}
			RenderContext context = args.Renderer;
			bool interactive = seriesData.HasItems;
			switch (layer)
			{
			case ChartGroupLayer.Front:
			case ChartGroupLayer.Back:
			{
				bool isFront = layer == ChartGroupLayer.Front;
				// Series bodies paint only in the group's base layer; drop lines, hi-lo lines and
				// bars only in Front.
				bool paintSeries = interactive && this.GetBaseLayer() == layer;
				bool paintDropLines = isFront && this.HasDropLines();
				bool paintHighLow = isFront && this.HasHighLowLines();
				bool paintBars = isFront && this.HasUpDownBars();
				// One plot clip wraps everything painted in this pass, and only when something
				// will paint and the subclass uses it.
				bool initialize = this.UsesLayerInit() && (paintSeries || paintDropLines || paintHighLow || paintBars);
				if (initialize)
				{
					args.BeginPlotClip(0, 0);
				}
				if (paintSeries)
				{
					// Begin/EndGroup bracket series and marker output separately unless the
					// subclass opts out.
					bool save = this.UsesSaveRestore();
					if (save)
					{
						context.BeginGroup();
					}
					seriesData.Render(args, SeriesDrawLayer.Series);
					if (save)
					{
						context.EndGroup();
					}
				}
				if (paintDropLines)
				{
					RenderPen stroke = args.CreatePen(this.GetChartGroup().DropLines.Format);
					dropLines.Draw(context, stroke);
				}
				if (paintHighLow)
				{
					RenderPen stroke = args.CreatePen(this.GetChartGroup().HiLoLines.Format);
					highLowLines.Draw(context, stroke);
				}
				if (paintBars)
				{
					upBars.Paint(args, this.GetChartGroup().UpBars.Format, false);
					downBars.Paint(args, this.GetChartGroup().DownBars.Format, true);
				}
				// Markers come after lines and bars so they are drawn over them.
				if (paintSeries)
				{
					bool save = this.UsesSaveRestore();
					if (save)
					{
						context.BeginGroup();
					}
					seriesData.Render(args, SeriesDrawLayer.Markers);
					if (save)
					{
						context.EndGroup();
					}
				}
				if (initialize)
				{
					args.EndPlotClip();
				}
				return;
			}
			case ChartGroupLayer.셳:
			case ChartGroupLayer.숨:
			{
				// The 숨 layer takes error bars of back-layer groups and 셳 those of front-layer
				// groups; ChartFrame paints 숨 right after Back and 셳 after the axis line, before
				// Front.
				bool matches = interactive && (layer == ChartGroupLayer.숨 ? this.GetBaseLayer() == ChartGroupLayer.Back : this.GetBaseLayer() == ChartGroupLayer.Front);
				bool paintX = matches && seriesData.HasErrorBars;
				bool paintY = matches && seriesData.HasVerticalErrorBars;
				// X and Y error bars get separate clips, each passing ExtraLargeGap in a different
				// argument.
				if (paintX)
				{
					args.BeginPlotClip(0, args.ExtraLargeGap);
					seriesData.Render(args, SeriesDrawLayer.XErrorBars);
					args.EndPlotClip();
				}
				if (paintY)
				{
					args.BeginPlotClip(args.ExtraLargeGap, 0);
					seriesData.Render(args, SeriesDrawLayer.YErrorBars);
					args.EndPlotClip();
				}
				return;
			}
			case ChartGroupLayer.식:
				// Series lines are grouped and clipped; their labels render after the clip ends.
				if (interactive && seriesData.HasSeriesLines)
				{
					context.BeginGroup();
					args.BeginPlotClip(0, 0);
					seriesData.Render(args, SeriesDrawLayer.SeriesLines);
					args.EndPlotClip();
					context.EndGroup();
					seriesData.Render(args, SeriesDrawLayer.SeriesLineLabels);
				}
				return;
			case ChartGroupLayer.뽔:
				if (interactive)
				{
					seriesData.Render(args, SeriesDrawLayer.DataLabels);
				}
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Line and scatter groups draw series in the front layer; radar depends on the group; all others
		/// use the back layer.
		/// </summary>
		private ChartGroupLayer GetBaseLayer()
		{
			switch (plotType)
			{
			case ChartGroupType.Area:
			case ChartGroupType.Bar:
			case ChartGroupType.BopPop:
			case ChartGroupType.Pie:
				return ChartGroupLayer.Back;
			case ChartGroupType.Line:
			case ChartGroupType.Scatter:
				return ChartGroupLayer.Front;
			case ChartGroupType.Radar:
				// A filled radar group paints its series in Back, an unfilled one in Front.
				if (this.GetChartGroup().IsFilled())
				{
					return ChartGroupLayer.Back;
				}
				return ChartGroupLayer.Front;
			default:
				return ChartGroupLayer.Back;
			}
		}

		#endregion

		/// <summary>
		/// Built for Area groups; uses the base paint behaviour.
		/// </summary>
		internal class PlainGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal PlainGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.AreaRenderer(seriesData);
			}

			#endregion
		}

		/// <summary>
		/// Built for Bar and Column groups; series and markers paint without Begin/EndGroup
		/// brackets.
		/// </summary>
		internal class DirectGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal DirectGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Properties

			internal override bool UsesSaveRestore()
			{
				return false;
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.BarRenderer(seriesData);
			}

			#endregion
		}

		/// <summary>
		/// Built for Pie groups with split settings; Prepare still runs the base calculation, but
		/// painting shows only a message worded by IsBarOfPie.
		/// </summary>
		internal class PieOfPieGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal PieOfPieGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.VariantA(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, this.GetChartGroup().IsBarOfPie() ? "Bar of Pie Chart Rendering Not Supported" : "Pie of Pie Chart Rendering Not Supported");
			}

			#endregion
		}

		/// <summary>
		/// Built for Doughnut groups; painting shows only the not-supported message.
		/// </summary>
		internal class DoughnutGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal DoughnutGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.VariantB(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "Doughnut Chart Rendering Not Supported");
			}

			#endregion
		}

		internal class UnsupportedGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal UnsupportedGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.VariantC(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				// The message names the plot type, for example "Radar Chart Rendering Not
				// Supported".
				string s = this.GetPlotType().ToString() + " Chart Rendering Not Supported";
				this.PaintUnsupportedMessage(args, s);
			}

			#endregion
		}

		/// <summary>
		/// Built for Line and Scatter groups and for any family Build does not list.
		/// </summary>
		internal class DefaultGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal DefaultGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.LineRenderer(seriesData);
			}

			#endregion
		}

		/// <summary>
		/// Built for Pie groups without split settings; paints without the plot clip and asks
		/// ChartFrame.Layout for a square plot.
		/// </summary>
		internal class HighLowGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal HighLowGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Properties

			internal override bool UsesLayerInit()
			{
				return false;
			}
			internal override bool RequiresSquarePlot()
			{
				return true;
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				return new Element.CategoryRenderer.PieRenderer(seriesData);
			}

			#endregion
		}

		internal class RadarGroupRenderer : ChartGroupRenderer.CategoryGroupRenderer
		{
			#region Internal Constructor

			internal RadarGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			#endregion

			#region Internal Properties

			/// <summary>
			/// Asks for a square plot; IsFilled is read when the series renderer is created.
			/// </summary>
			internal override bool RequiresSquarePlot()
			{
				return true;
			}

			#endregion

			#region Internal Methods

			internal override Element CreateSeriesRenderer()
			{
				if (this.GetChartGroup().IsFilled())
				{
					return new Element.CategoryRenderer.LabelledRenderer.BubbleRenderer(seriesData);
				}
				return new Element.CategoryRenderer.LabelledRenderer.RadarLineRenderer(seriesData);
			}

			#endregion
		}
	}

	/// <summary>
	/// Prepare does nothing, so hi-lo, drop-line and bar state stays null and series data is not
	/// calculated here; each subclass paints only its not-supported message.
	/// </summary>
	internal abstract class Unsupported3DGroupRenderer : ChartGroupRenderer
	{
		internal Unsupported3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
			: base(renderers)
		{
		}

		internal override void Prepare(ChartRenderState args)
		{
		}
		internal override void PaintLayer(ChartRenderState args)
		{
		}

		internal class Area3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Area3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantA(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Area Chart Rendering Not Supported");
			}
		}

		internal class Bar3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Bar3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantB(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Bar Chart Rendering Not Supported");
			}
		}

		internal class Column3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Column3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantC(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Column Chart Rendering Not Supported");
			}
		}

		internal class Line3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Line3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantD(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Line Chart Rendering Not Supported");
			}
		}

		internal class Pie3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Pie3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantE(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Pie Chart Rendering Not Supported");
			}
		}

		internal class Surface3DGroupRenderer : ChartGroupRenderer.Unsupported3DGroupRenderer
		{
			internal Surface3DGroupRenderer(ChartGroupRenderer.GroupRendererCollection renderers)
				: base(renderers)
			{
			}

			internal override Element CreateSeriesRenderer()
			{
				return new Element.SimpleRenderer.VariantF(seriesData);
			}
			internal override void PaintLayer(ChartRenderState args)
			{
				this.PaintUnsupportedMessage(args, "3D Surface Chart Rendering Not Supported");
			}
		}
	}

	/// <summary>
	/// Holds the pixel rectangles for one direction of up/down bars; Prepare fills it and the Front
	/// layer paints it.
	/// </summary>
	internal class BarRectangleSet
	{
		private readonly ChartGroupRenderer owner;
		private readonly FastList<IntRect> rectangles;

		internal int GetCount()
		{
			return rectangles.GetCount();
		}

		internal void Clear()
		{
			rectangles.RemoveAll();
		}
		/// <summary>
		/// Clears before reserving, so each Prepare starts from an empty set.
		/// </summary>
		internal void Initialize(int capacity)
		{
			this.Clear();
			rectangles.EnsureCapacity(capacity);
		}
		internal void Paint(ChartRenderState args, SpreadsheetGear.Charts.IChartFormat format, bool isDown)
		{
			SpreadsheetGear.Shapes.IFillFormat fill = format.Fill;
			SpreadsheetGear.Shapes.ILineFormat line = format.Line;
			RenderContext context = args.Renderer;
			// The brush is created per rectangle because it takes the rectangle and the down flag;
			// the pen is also created on every pass.
			for (int count = rectangles.GetCount(), i = 0; i < count; i++)
			{
				IntRect rectangle = rectangles.GetItem(i);
				RenderBrush brush = args.CreateBrush(fill, rectangle, isDown);
				RenderPen stroke = args.CreatePen(line);
				context.FillShape(brush, stroke, rectangle);
			}
		}
		internal void Add(int x, int y, int width, int height)
		{
			rectangles.Add(new IntRect(x, y, width, height));
		}

		internal BarRectangleSet(ChartGroupRenderer renderer)
		{
			owner = renderer;
			rectangles = new FastList<IntRect>();
		}
	}

	/// <summary>
	/// Owned by a ChartFrame; holds one renderer per chart group, in group order, and fans Prepare
	/// and paint calls out to them.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal class GroupRendererCollection
	{
		private readonly ChartFrame frame;
		private readonly FastList<ChartGroupRenderer> renderers;

		internal GroupRendererCollection(ChartFrame owner)
		{
			frame = owner;
			renderers = new FastList<ChartGroupRenderer>();
		}

		internal ChartGroupRenderer GetItem(int index)
		{
			return renderers.GetItem(index);
		}

		internal SpreadsheetGear.Charts.IChart GetChart()
		{
			return frame.GetChart();
		}
		internal int GetCount()
		{
			return renderers.GetCount();
		}
		internal ChartFrame GetFrame()
		{
			return frame;
		}
		/// <summary>
		/// True when any renderer asks, so one pie or radar group squares the whole plot.
		/// </summary>
		internal bool RequiresSquarePlot()
		{
			for (int count = renderers.GetCount(), i = 0; i < count; i++)
			{
				if (renderers.GetItem(i).RequiresSquarePlot())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Discards earlier renderers and creates one per chart group by family; Pie splits on
		/// HasSplitSettings, and unlisted families get DefaultGroupRenderer.
		/// </summary>
		internal void Build(SpreadsheetGear.Charts.IChartGroups chartGroups)
		{
			renderers.RemoveAll();
			for (int count = chartGroups.Count, i = 0; i < count; i++)
			{
				ChartGroup chartGroup = (ChartGroup) chartGroups[i];
				ChartGroupType plotType = chartGroup.GetPlotKind();
				ChartTypeInternal groupKind = chartGroup.GetChartFamily();
				ChartGroupRenderer renderer;
				switch (groupKind)
				{
				case ChartTypeInternal.Area:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.PlainGroupRenderer(this);
					break;
				case ChartTypeInternal.Area3D:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Area3DGroupRenderer(this);
					break;
				case ChartTypeInternal.Bar:
				case ChartTypeInternal.Column:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.DirectGroupRenderer(this);
					break;
				case ChartTypeInternal.Bar3D:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Bar3DGroupRenderer(this);
					break;
				case ChartTypeInternal.Column3D:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Column3DGroupRenderer(this);
					break;
				case ChartTypeInternal.Doughnut:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.DoughnutGroupRenderer(this);
					break;
				case ChartTypeInternal.Line:
				case ChartTypeInternal.Scatter:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.DefaultGroupRenderer(this);
					break;
				case ChartTypeInternal.Line3D:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Line3DGroupRenderer(this);
					break;
				case ChartTypeInternal.Pie:
					if (chartGroup.HasSplitSettings())
					{
						renderer = new ChartGroupRenderer.CategoryGroupRenderer.PieOfPieGroupRenderer(this);
					}
					else
					{
						renderer = new ChartGroupRenderer.CategoryGroupRenderer.HighLowGroupRenderer(this);
					}
					break;
				case ChartTypeInternal.Pie3D:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Pie3DGroupRenderer(this);
					break;
				case ChartTypeInternal.Radar:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.RadarGroupRenderer(this);
					break;
				case ChartTypeInternal.Surface:
					renderer = new ChartGroupRenderer.Unsupported3DGroupRenderer.Surface3DGroupRenderer(this);
					break;
				default:
					renderer = new ChartGroupRenderer.CategoryGroupRenderer.DefaultGroupRenderer(this);
					break;
				}
				// Group, plot kind and family are set before the renderer joins the list, so later
				// Prepare and paint calls see them.
				renderer.SetGroup(chartGroup, plotType, groupKind);
				renderers.Add(renderer);
			}
		}

		/// <summary>
		/// Keeps the current renderers and rebuilds only their series data; Build is what replaces
		/// renderers.
		/// </summary>
		internal void Reset()
		{
			for (int count = renderers.GetCount(), i = 0; i < count; i++)
			{
				renderers.GetItem(i).GetSeriesData().Build();
			}
		}
		internal void Prepare(ChartRenderState args)
		{
			for (int count = renderers.GetCount(), i = 0; i < count; i++)
			{
				renderers.GetItem(i).Prepare(args);
			}
		}
		internal void PaintLayer(ChartRenderState args, ChartGroupLayer layer)
		{
			// Renderers read the layer back from args.ChartTheme, so it is set before the loop and
			// stays set afterward.
			args.ChartTheme = layer;
			for (int count = renderers.GetCount(), i = 0; i < count; i++)
			{
				renderers.GetItem(i).PaintLayer(args);
			}
		}
	}
	#endregion
}
