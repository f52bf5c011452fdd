/*
 * Lays out and paints the plot region of a chart, owning the axis collection and the per-group
 * renderers that share its bounds. Layout runs only when the renderer's pending state asks for it.
 * It measures the axes in several rounds against shrinking rectangles and settles an outer client
 * rectangle and an inner plot rectangle. It writes one of them back to the plot-area layout, then
 * prepares every group renderer against the final axes. Paint then stacks background, gridlines,
 * outline, group layers, axis line and labels in that order. The two nested frames differ only in
 * which rectangle they report for painting, hit tests and selection handles.
 */
using System;

internal abstract class ChartFrame : ISelectable
{
	#region Private Fields

	private readonly ChartRenderer chartRenderer;
	private readonly ChartGroupRenderer.GroupRendererCollection groupRenderers;
	private readonly AxisSet.AxisCollection axes;
	/// <summary>
	/// Outer rectangle from the last Layout or SetClientBounds; ChartAreaFrame reports it as its
	/// bounds.
	/// </summary>
	private         IntRect     clientBounds;
	/// <summary>
	/// Inner plot rectangle from the last Layout; PlotAreaFrame reports it as its bounds.
	/// </summary>
	private         IntRect     plotBounds;

	#endregion

	#region Internal Methods

	internal abstract bool     IsChartArea();
	internal abstract IntRect       GetBounds();

	internal ChartFrame(ChartRenderer renderer)
	{
		chartRenderer = renderer;
		// Both collections are built with this frame as owner, so group renderers reach plot
		// bounds and the chart back through it.
		groupRenderers = new ChartGroupRenderer.GroupRendererCollection(this);
		axes = new AxisSet.AxisCollection(this);
	}
	internal AxisSet.AxisCollection GetAxes()
	{
		return axes;
	}
	internal SpreadsheetGear.Charts.IChart GetChart()
	{
		return chartRenderer.Chart;
	}
	internal ChartGroupRenderer.GroupRendererCollection GetGroupRenderers()
	{
		return groupRenderers;
	}
	internal ChartImpl GetHost()
	{
		return chartRenderer.ChartInternal;
	}
	internal ChartRenderer GetChartRenderer()
	{
		return chartRenderer;
	}
	internal SpreadsheetGear.Charts.IPlotArea GetPlotArea()
	{
		return chartRenderer.PlotArea;
	}
	internal ChartImpl.PlotAreaImpl GetPlotAreaImpl()
	{
		return chartRenderer.PlotAreaInternal;
	}
	internal IntRect GetClientBounds()
	{
		return clientBounds;
	}
	internal IntRect GetPlotBounds()
	{
		return plotBounds;
	}
	/// <summary>
	/// Measures the axes in three rounds, each against tighter bounds, then stores the final
	/// rectangles and prepares the chart groups so they map data against the settled axes.
	/// </summary>
	internal void Layout(ChartRenderState args)
	{
		PendingChanges state = args.GetDirtyState();
		if (state.HasFlag8())
		{
			ChartImpl.PlotAreaImpl plotArea = this.GetPlotAreaImpl();
			ElementLayout activeLayout = plotArea.GetLayout();
			ElementLayout selectedLayout = plotArea.GetComputedLayout();
			bool useActive = activeLayout.IsInnerTarget;
			// Outer starts from the stored layout and inner equals it, so the first measuring
			// passes see the whole area.
			FloatRect outer = chartRenderer.ToRect(activeLayout);
			FloatRect inner = outer;
			args.SetBounds(inner, outer);
			axes.Draw(args, AxisStyleOptions.MeasureLabels);
			axes.Draw(args, AxisStyleOptions.SetTickBand);
			axes.Draw(args, AxisStyleOptions.FitLogLabels);
			// With an inner-target layout the plot rectangle comes straight from the computed
			// layout; otherwise it is outer shrunk by the margins the Value1 pass collects.
			if (useActive)
			{
				inner = chartRenderer.ToRect(selectedLayout);
			}
			else
			{
				args.ResetMargins();
				axes.Draw(args, ChartPart.Value1);
				args.ApplyMargins(ref inner, true);
			}
			args.SetBounds(inner, outer);
			axes.Draw(args, AxisStyleOptions.SetTickBand);
			axes.Draw(args, AxisStyleOptions.FitLabels);
			args.ResetMargins();
			axes.Draw(args, ChartPart.Value0);
			// Value0 margins are collected fresh; for an inner target outer is grown back out from
			// inner by them and clamped to the chart, and in either case inner is then outer
			// shrunk by the same margins.
			if (useActive)
			{
				outer = inner;
				args.ApplyMargins(ref outer, false);
				chartRenderer.ClampToBounds(ref outer);
			}
			inner = outer;
			args.ApplyMargins(ref inner, true);
			// Centres the largest square inside inner: at x 10, y 20, 400 by 300, size is 300 and
			// left is 10 + 200 - 150 = 60, giving a 300 by 300 square; outer is then regrown
			// around it by the margins.
			if (groupRenderers.RequiresSquarePlot())
			{
				float width = inner.GetWidth();
				float height = inner.GetHeight();
				float size = System.Math.Min(width, height);
				float half = size / 2f;
				float left = inner.GetX() + width / 2f - half;
				float top = inner.GetY() + height / 2f - half;
				inner = new FloatRect(left, top, size, size);
				outer = inner;
				args.ApplyMargins(ref outer, false);
			}
			args.SetBounds(inner, outer);
			axes.Draw(args, AxisStyleOptions.SetTickBand);
			axes.Draw(args, AxisStyleOptions.MoveTickBandToCross);
			axes.Draw(args, AxisStyleOptions.PlaceTicksAndLabels);
			// The layout written back is outer for an inner target and inner otherwise.
			clientBounds = IntRect.FromRect(outer);
			plotBounds = IntRect.FromRect(inner);
			if (useActive)
			{
				chartRenderer.StoreLayout(activeLayout, outer);
			}
			else
			{
				chartRenderer.StoreLayout(selectedLayout, inner);
			}
			groupRenderers.Prepare(args);
			// Clearing this pending part avoids repeat work; Invalidate and SetClientBounds add it
			// back.
			state.Clear(PendingParts.PlotAreaLayout);
		}
	}
	internal void Invalidate()
	{
		this.GetChartRenderer().Dirty.Add(PendingParts.Frame | PendingParts.숨 | PendingParts.PlotAreaLayout | PendingParts.왦);
	}
	internal void Paint(ChartRenderState args)
	{
		IntRect bounds = this.GetBounds();
		// Empty bounds paint nothing in any phase.
		if (bounds.GetWidth() > 0 && bounds.GetHeight() > 0)
		{
			RenderContext context = null;
			SpreadsheetGear.Charts.IChartFormat format = null;
			bool rendering = args.IsRendererPhase;
			// Fill and outline need a render context, so they happen only in the renderer phase;
			// the axis and group calls below run in every phase.
			if (rendering)
			{
				context = args.Renderer;
				format = this.GetPlotArea().Format;
				RenderBrush brush = args.CreateBrush(format, bounds, false);
				context.FillArea(brush, bounds);
			}
			// The order sets stacking: fill, gridlines, outline, then group layers with the axis
			// line between them and axis labels last.
			axes.Draw(args, LegendStyleOptions.Gridlines);
			if (rendering)
			{
				RenderPen stroke = args.CreatePen(format);
				context.DrawOutline(stroke, bounds);
			}
			groupRenderers.PaintLayer(args, ChartGroupLayer.Back);
			groupRenderers.PaintLayer(args, ChartGroupLayer.숨);
			axes.Draw(args, LegendStyleOptions.AxisLine);
			groupRenderers.PaintLayer(args, ChartGroupLayer.셳);
			groupRenderers.PaintLayer(args, ChartGroupLayer.Front);
			groupRenderers.PaintLayer(args, ChartGroupLayer.뽔);
			groupRenderers.PaintLayer(args, ChartGroupLayer.식);
			axes.Draw(args, LegendStyleOptions.Labels);
		}
	}
	internal void SetClientBounds(FloatRect bounds)
	{
		IntRect value = IntRect.FromRect(bounds);
		// Compared after conversion to IntRect, so a change that converts to the same integer
		// rectangle leaves the pending layout state alone.
		if (!clientBounds.Equals((object)value))
		{
			clientBounds = value;
			this.GetChartRenderer().Dirty.Add(PendingParts.PlotAreaLayout);
		}
	}

	#endregion

	#region Interface Implementation

	ChartElementKind ISelectable.GetSelectionKind()
	{
		return ChartElementKind.PlotArea;
	}
	void ISelectable.AddSelectionHandles(RenderContext context, SelectionHandles handles)
	{
		HandleOptions flags = HandleOptions.All;
		// Handles are still added when formatting is protected, only marked locked.
		if (this.GetChart().ProtectFormatting)
		{
			flags |= HandleOptions.Locked;
		}
		handles.Add(context, GetBounds(), flags);
	}
	bool ISelectable.HitTest(int x, int y)
	{
		return GetBounds().Contains(x, y);
	}

	#endregion
	#region Nested Types

	internal class PlotAreaFrame : ChartFrame
	{
		#region Internal Constructor

		internal PlotAreaFrame(ChartRenderer renderer)
			: base(renderer)
		{
		}

		#endregion

		#region Internal Methods
		internal override bool     IsChartArea()
		{
			return false;
		}
		internal override IntRect       GetBounds()
		{
			return plotBounds;
		}

		#endregion
	}

	internal class ChartAreaFrame : ChartFrame
	{
		#region Internal Constructor

		internal ChartAreaFrame(ChartRenderer renderer)
			: base(renderer)
		{
		}

		#endregion

		#region Internal Methods
		internal override bool     IsChartArea()
		{
			return true;
		}
		internal override IntRect       GetBounds()
		{
			return clientBounds;
		}
		#endregion
	}

	#endregion
}
