using System;
using System.Diagnostics;
using System.IO;
using IFont = SpreadsheetGear.IFont;

// The uncalled helper classes that came with ChartImageHost out of ChartUtil.cs (render-grid,
// session 5): kept apart so that ChartImageHost, which the drawing device (曽) uses, compiles alone.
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
