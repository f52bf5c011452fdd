using System;
using System.Diagnostics;
using System.IO;

using IFont = SpreadsheetGear.IFont;

/// <summary>
/// Host for drawing a chart off-screen. Interaction members are inert: they return null or
/// defaults, and refresh requests do nothing.
/// </summary>
internal abstract class ChartImageHost : IChartHost
{
  private SpreadsheetGear.Charts.IChart chart;

  private RenderDevice device;

  internal abstract RenderContext CreateRenderContext(RenderDevice device);

  internal ChartImageHost(SpreadsheetGear.Charts.IChart chart) => this.chart = chart;

  /// <summary>
  /// Renders the whole chart area at device pixel size. All change flags are set so nothing cached
  /// is reused.
  /// </summary>
  internal void Draw(RenderDevice device)
  {
    ChartImpl.ChartAreaImpl chartArea = GetChartImpl().GetChartArea();
    ChartRenderer renderer = new ChartRenderer(this);
    this.device = device;
    // The readable copy also sets the renderer's options to an image mode; V1's render pass takes
    // its state from the context (RenderContext.GetGraphicsState), so no option is set here.
    using (RenderContext context = CreateRenderContext(device))
    {
      // ChartAreaImpl 쓼() / 얱(): the area's width and height in points (the hosting shape's when
      // there is one).
      int width = device.PointsToPixelsX(chartArea.GetWidth());
      int height = device.PointsToPixelsY(chartArea.GetHeight());
      renderer.SetSize(width, height);
      renderer.Dirty.Add((PendingParts)InvalidateFlags.All, ChangeFlags.All);
      renderer.Render(context);
    }
  }

  private ChartImpl GetChartImpl() => (ChartImpl) chart;

  SpreadsheetGear.Charts.IChart IChartHost.GetChart() => chart;

  ChartImpl.ChartFormatState IChartHost.GetFormatState() => null;

  void IChartHost.Attach(object state)
  {
  }

  void IChartHost.Detach(object state)
  {
  }

  LockableShapeTool IChartHost.CreateTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) => null;

  LockableShapeTool IChartHost.CreateLockedTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) => null;

  IntRect IChartHost.GetBounds() => default(IntRect);

  IntRect IChartHost.Transform(IntRect rect, ShapeViewArea mapping) => default(IntRect);

  ShapeSelection2 IChartHost.GetSelection() => null;

  RenderDevice IChartHost.GetMetrics() => device;

  void IChartHost.Refresh()
  {
  }

  void IChartHost.AdjustPosition(int index, ref int x, ref int y)
  {
  }
}
