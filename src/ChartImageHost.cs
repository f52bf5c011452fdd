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
    RenderOptions options = renderer.GetOptions();
    options.SetMode(RenderMode.Image);
    using (RenderContext context = CreateRenderContext(device))
    {
      int width = device.PointsToPixelsX(chartArea.GetWidth());
      int height = device.PointsToPixelsY(chartArea.GetHeight());
      renderer.SetSize(width, height);
      options.SetChanges(ChangeFlags.All);
      renderer.Render(context);
    }
  }

  private ChartImpl GetChartImpl() => (ChartImpl) chart;

  SpreadsheetGear.Charts.IChart IChartHost.GetChart() => chart;

  沥.ChartFormatState IChartHost.GetFormatState() => null;

  void IChartHost.Attach(object state)
  {
  }

  void IChartHost.Detach(object state)
  {
  }

  LockableShapeTool IChartHost.CreateTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) => null;

  LockableShapeTool IChartHost.CreateLockedTool(ShapeBase.ShapeCollection shapes, SpreadsheetGear.Shapes.IShape shape) => null;

  헹 IChartHost.GetBounds() => default(헹);

  헹 IChartHost.Transform(헹 rect, 뛝 mapping) => default(헹);

  ShapeSelection2 IChartHost.GetSelection() => null;

  RenderDevice IChartHost.GetMetrics() => null;

  void IChartHost.Refresh()
  {
  }

  void IChartHost.AdjustPosition(int index, ref int x, ref int y)
  {
  }
}

internal class ObjectValidator : DebugAssert
{
  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.Charts.IChart chart)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IChartSheet chartSheet)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IChartSheetWindowInfo windowInfo)
  {
    if (windowInfo == null)
      return;
    (windowInfo as ChartSheetImpl.WindowInfo2).CheckState();
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IRange range)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.Shapes.IShape shape)
  {
    if (shape == null)
      return;
    _ = ((ShapeFactory.ShapeImpl) shape).ClientType;
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.Shapes.IShapeRange shapeRange)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.ISheet sheet)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IWorkbook workbook)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IWorkbookWindowInfo windowInfo)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IWorksheet worksheet)
  {
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IWorksheetWindowInfo windowInfo)
  {
    if (windowInfo == null)
      return;
    ((Worksheet.ActiveCellState) windowInfo).CheckState();
  }

  [Conditional("DEBUG")]
  internal static void Validate(SpreadsheetGear.IWorkbookSet workbookSet)
  {
  }

  [Conditional("DEBUG")]
  internal static void Report(string message) => DebugLog.Write(message);
}

internal class DebugAssert
{
  internal static volatile bool IsAssertEnabled;

  [Conditional("DEBUG")]
  internal static void Trace(string message)
  {
  }

  [Conditional("DEBUG")]
  internal static void Warn(string message)
  {
  }

  [Conditional("DEBUG")]
  internal static void Warn(string format, params object[] args)
  {
  }

  [Conditional("DEBUG")]
  internal static void Trace(string format, params object[] args)
  {
  }

  [Conditional("DEBUG")]
  internal static void Indent()
  {
  }

  [Conditional("DEBUG")]
  internal static void Unindent()
  {
  }

  internal static string GetStackTrace() => new StackTrace(1, true).ToString();

  internal static void Assume(bool condition)
  {
  }

  /// <summary>
  /// Compiled away outside DEBUG builds, so the condition must have no side effects.
  /// </summary>
  [Conditional("DEBUG")]
  internal static void Assert(bool condition)
  {
    if (condition)
      return;
    Fail((string) null);
  }

  /// <summary>
  /// Unlike Assert, this is not conditional and throws in release builds too.
  /// </summary>
  internal static void Check(bool condition)
  {
    if (condition)
      return;
    Fail((string) null);
  }

  [Conditional("DEBUG")]
  internal static void Inspect(object value)
  {
  }

  [Conditional("DEBUG")]
  internal static void Inspect(object value, bool deep = false)
  {
  }

  /// <summary>
  /// Always throws, whether or not asserts are enabled.
  /// </summary>
  private static void Fail(string message)
  {
    bool isEnabled = DebugAssert.IsAssertEnabled;
    if (message != null)
      throw new DebugAssert.AssertFailedException(message);
    throw new DebugAssert.AssertFailedException();
  }

  [Conditional("DEBUG")]
  internal static void Assert(bool condition, string message)
  {
    if (condition)
      return;
    DebugAssert.Fail(message);
  }

  internal static void Check(bool condition, string message)
  {
    if (condition)
      return;
    DebugAssert.Fail(message);
  }

  public class AssertFailedException : Exception
  {
    private string stackTrace = DebugAssert.GetStackTrace();

    public AssertFailedException()
      : base("SG.Diagnostics.Debug.AssertionException")
    {
    }

    public AssertFailedException(string message)
      : base("SG.Diagnostics.Debug.AssertionException:" + message)
    {
    }

    /// <summary>
    /// The stack trace is captured when the exception is constructed, not when it is thrown.
    /// </summary>
    public override string ToString() => "" + Message + "\r\n" + this.stackTrace;
  }
}

internal abstract class GraphicsProviderBase
{
  internal abstract RenderDevice CreateMeasureDevice();

  internal abstract bool SupportsCharacter(RenderDevice device, bool isSymbol, int character, FontRecord font);

  protected GraphicsProviderBase()
  {
  }
}

/// <summary>
/// The first provider constructed becomes current. Later ones do not replace it.
/// </summary>
internal abstract class GraphicsProvider : GraphicsProviderBase
{
  private static GraphicsProvider current;

  protected GraphicsProvider()
  {
    if (GraphicsProvider.current == null)
      GraphicsProvider.current = this;
  }

  /// <summary>
  /// When no provider exists yet, falls back to the default instance on first use.
  /// </summary>
  internal static GraphicsProvider GetCurrent()
  {
    if (GraphicsProvider.current == null)
      GraphicsProvider.current = DefaultGraphicsProvider.Instance;
    return GraphicsProvider.current;
  }
}

internal abstract class RangeCalculator
{
  internal double Minimum;
  internal double Maximum;

  internal abstract void Calculate();

  protected RangeCalculator()
  {
  }
}

internal class FontKey
{
  internal 霌 fontNameComparer;
  internal string name;
  internal FontStyleFlags style;
  internal double size;
  internal double zoom;
  internal FontVariant variant;

  /// <summary>
  /// Size and zoom are truncated to int for the hash. Keys that differ only in fractions share a
  /// bucket but still compare unequal.
  /// </summary>
  public override int GetHashCode() => HashUtil.Combine(this.name.GetHashCode(), (int) this.variant, (int) this.style, (int) this.zoom, (int) this.size);

  public override bool Equals(object obj)
  {
    FontKey other = obj as FontKey;
    // Names are compared with this key's comparer, and sizes and zoom compare exactly.
    return other != null && fontNameComparer.NamesEqual(other.name, this.name) && other.variant == this.variant && other.style == this.style && other.size == this.size && other.zoom == this.zoom;
  }

  internal void Set(霌 comparer, string name, FontStyleFlags style, double size, double zoom)
  {
    this.fontNameComparer = comparer;
    this.name = name;
    this.style = style;
    this.size = size;
    this.zoom = zoom;
  }

  internal FontKey()
  {
    this.variant = FontVariant.Normal;
  }

  /// <summary>
  /// Copies all fields, including the variant that Set does not touch.
  /// </summary>
  internal FontKey(FontKey source)
  {
    this.variant = source.variant;
    this.Set(source.fontNameComparer, source.name, source.style, source.size, source.zoom);
  }
}
