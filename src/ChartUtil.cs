/*
 * Static helpers for chart and shape rendering: geometry for rotated text boxes, searches for the
 * next or previous visible row or column with a nonzero pixel size, margins and default sizes
 * given in twips, and the mapping of workbook fonts, colors, dash styles and fill patterns to
 * drawing values. FitRotatedBox runs a Brent minimization whose callbacks on a RotationSearchState
 * call ProjectRotated and record the largest box seen, so the result comes from that state rather
 * than from the minimizer's output. The dash pattern arrays are shared static instances that are
 * returned directly. The other helpers keep no state between calls.
 */
using System;
using System.Diagnostics;
using System.IO;

using IFont = SpreadsheetGear.IFont;

internal class ChartUtil
{
  internal const int DefaultGap = 24;
  internal const int DefaultHeight = 30;
  internal const int DefaultWidth = 255;
  internal const int DefaultMinWidth = 75;
  internal const int DefaultMinHeight = 30;
  internal const int Angle120 = 120;
  internal const int Angle150 = 150;
  internal const int Angle90 = 90;
  internal const int Angle210 = 210;
  internal const int Angle45 = 45;
  internal const int Angle270 = 270;
  internal const int Distance30 = 30;
  internal const int Distance75 = 75;
  internal const int Distance60 = 60;
  internal const int Distance90 = 90;
  internal const int Distance150 = 150;
  internal const int MaxDistance75 = 75;
  private const int WideMarginX = 144;
  private const int WideMarginY = 72;
  private const int NarrowMarginX = 36;
  private const int NormalMarginX = 45;
  private const int NormalMarginY = 30;
  private const int CompactMarginX = 40;
  /// <summary>
  /// Dash arrays list alternating dash and gap lengths. GetDashPattern returns these instances
  /// without copying them, so a caller that changes an element changes it for every later caller.
  /// </summary>
  private static readonly float[] DashPattern = new float[2]
  {
    4f,
    3f
  };
  private static readonly float[] DashDotPattern = new float[4]
  {
    4f,
    3f,
    1f,
    3f
  };
  private static readonly float[] DashDotDotPattern = new float[6]
  {
    3f,
    1f,
    1f,
    1f,
    1f,
    1f
  };
  private static readonly float[] LongDashPattern = new float[2]
  {
    8f,
    3f
  };
  private static readonly float[] LongDashDotPattern = new float[4]
  {
    8f,
    3f,
    1f,
    3f
  };
  private static readonly float[] LongDashDotDotPattern = new float[6]
  {
    8f,
    3f,
    1f,
    3f,
    1f,
    3f
  };
  private static readonly float[] RoundDotPattern = new float[2]
  {
    1f,
    3f
  };
  private static readonly float[] SysDashPattern = new float[2]
  {
    3f,
    1f
  };
  private static readonly float[] SysDashDotPattern = new float[4]
  {
    3f,
    1f,
    1f,
    1f
  };
  private static readonly float[] SysDotPattern = new float[2]
  {
    1f,
    1f
  };
  /// <summary>
  /// Automatic colors fall back to system window colors, which follow the platform theme rather
  /// than fixed RGB values.
  /// </summary>
  internal static readonly SpreadsheetGear.Color DefaultLineColor = SpreadsheetGear.SystemColors.WindowText;
  internal static readonly SpreadsheetGear.Color DefaultFontColor = SpreadsheetGear.SystemColors.WindowText;
  internal static readonly SpreadsheetGear.Color DefaultGrayColor = SpreadsheetGear.Color.FromArgb(192, 192, 192);
  internal static readonly SpreadsheetGear.Color DefaultInteriorColor = SpreadsheetGear.SystemColors.Window;
  internal static readonly SpreadsheetGear.Color DefaultPatternColor = SpreadsheetGear.SystemColors.WindowText;
  internal const string GraphicsLoadErrorMessage = "Unable to load SpreadsheetGear2023.Drawing.dll or SpreadsheetGear2023.Windows.WPF.dll which contain graphics capabilities needed for the current operation.  Add a reference to one of these to your project.  If you still get this exception (common in libraries) try adding a dummy reference such as \"internal static SpreadsheetGear.Drawing.Color _dummyReference;\" for SpreadsheetGear2023.Drawing.dll or \"internal static SpreadsheetGear.Windows.Media.Image _dummyReference = null;\" for SpreadsheetGear2023.Windows.WPF.dll.";
  internal const string GraphicsRequiredMessage = "The required operation requires graphics capabilities.";

  /// <summary>
  /// The center is always passed back out, even when the rectangle itself comes back unchanged.
  /// </summary>
  internal static FloatRect GetRotatedBounds(FloatRect rect, double angle, out UnitPoint center)
  {
    center = GetCenter(rect);
    angle = AngleMath.ToRadians(angle);
    int quadrant = AngleMath.Quadrant(AngleMath.Normalize(angle));
    UnitPoint corner;
    switch (quadrant)
    {
      // Quadrant codes -4 and -2 swap width and height about the same center. For example,
      // 0,0,100,40 has center 50,20 and becomes 30,-30,40,100.
      case -4:
      case -2:
        double rotatedWidth = rect.GetHeight();
        double rotatedHeight = rect.GetWidth();
        return new FloatRect((float) ((double) center.X() - rotatedWidth * 0.5), (float) ((double) center.Y() - rotatedHeight / 2.0), (float) rotatedWidth, (float) rotatedHeight);
      case -3:
      case -1:
      case 0:
        return rect;
      // For codes 1 through 4, one corner relative to the center is rotated, and the result is a
      // square centered on the rectangle whose half-side is the larger absolute coordinate of that
      // rotated corner.
      case 1:
      case 3:
        corner = new UnitPoint((float) -rect.GetWidth() / 2f, (float) -rect.GetHeight() / 2f);
        break;
      case 2:
      case 4:
        corner = new UnitPoint((float) rect.GetWidth() / 2f, (float) -rect.GetHeight() / 2f);
        break;
      default:
        return rect;
    }
    AngleMath.PolarVector vector = new AngleMath.PolarVector(corner);
    vector.SetAngle(vector.Angle() - angle);
    corner = vector.PointF();
    float radius = Math.Max(Math.Abs(corner.X()), Math.Abs(corner.Y()));
    return new FloatRect(center.X() - radius, center.Y() - radius, radius * 2f, radius * 2f);
  }

  /// <summary>
  /// Bounds are inclusive, and minimum is tested first. If minimum exceeds maximum, low values
  /// return minimum and all others return maximum.
  /// </summary>
  internal static int Clamp(int minimum, int value, int maximum) => value < minimum ? minimum : (value > maximum ? maximum : value);

  internal static double Clamp(double minimum, double value, double maximum) => value < minimum ? minimum : (value > maximum ? maximum : value);

  /// <summary>
  /// Each pass asks the sheet for the visible span from start toward end and returns the first row
  /// of that span if its pixel height is positive. A zero-height row moves start past the run that
  /// GetRun reports for it. On failure, row holds the last start tried and height is 0.
  /// </summary>
  internal static bool FindNextVisibleRow(RenderDevice device, Worksheet sheet, int start, int end, out int row, out int height)
  {
    while (true)
    {
      int first = start;
      int last = start;
      if (!sheet.NextVisibleRows(start, end, ref first, ref last, true))
        break;
      height = sheet.GetRowHeightPixels(device, first);
      if (height > 0)
      {
        row = first;
        return true;
      }
      // GetRun overwrites first, last and height, so the next start is taken from the end of the
      // run of equal entries rather than from the visible span.
      if (first != last)
        sheet.columnHeights.GetRun(first, out first, out last, out height);
      start = last + 1;
    }
    row = start;
    height = 0;
    return false;
  }

  /// <summary>
  /// Mirrors FindNextVisibleRow going backward: the candidate is the last row of the span, and
  /// start moves to one before the run that was found.
  /// </summary>
  internal static bool FindPreviousVisibleRow(RenderDevice device, Worksheet sheet, int start, int end, out int row, out int height)
  {
    while (true)
    {
      int first = start;
      int last = start;
      if (!sheet.PreviousVisibleRows(start, end, ref first, ref last, true))
        break;
      height = sheet.GetRowHeightPixels(device, last);
      if (height > 0)
      {
        row = last;
        return true;
      }
      if (first != last)
        sheet.columnHeights.GetRun(last, out first, out last, out height);
      start = first - 1;
    }
    row = start;
    height = 0;
    return false;
  }

  /// <summary>
  /// Same search as FindNextVisibleRow, applied to columns and their widths.
  /// </summary>
  internal static bool FindNextVisibleColumn(RenderDevice device, Worksheet sheet, int start, int end, out int column, out int width)
  {
    while (true)
    {
      int first = start;
      int last = start;
      if (!sheet.NextVisibleColumns(start, end, ref first, ref last, true))
        break;
      width = sheet.GetColumnWidthPixels(device, first);
      if (width > 0)
      {
        column = first;
        return true;
      }
      if (first != last)
        sheet.columnWidths.GetRun(first, out first, out last, out width);
      start = last + 1;
    }
    column = start;
    width = 0;
    return false;
  }

  /// <summary>
  /// Backward column search. It tests the last column of each span and, after a zero width, steps
  /// to one before the run's first column.
  /// </summary>
  internal static bool FindPreviousVisibleColumn(RenderDevice device, Worksheet sheet, int start, int end, out int column, out int width)
  {
    while (true)
    {
      int first = start;
      int last = start;
      if (!sheet.PreviousVisibleColumns(start, end, ref first, ref last, true))
        break;
      width = sheet.GetColumnWidthPixels(device, last);
      if (width > 0)
      {
        column = last;
        return true;
      }
      if (first != last)
        sheet.columnWidths.GetRun(last, out first, out last, out width);
      start = first - 1;
    }
    column = start;
    width = 0;
    return false;
  }

  /// <summary>
  /// Returns the diagonal of the box that the longer side spans when it is tilted by angle degrees
  /// and scaled to fit within width and height. At angle 0 with 100 by 40, the box is 100 by 0, so
  /// the result is 100. At 90 degrees the result is 40.
  /// </summary>
  internal static double GetRotatedDiagonal(double angle, double width, double height)
  {
    double boxWidth;
    double boxHeight;
    // The sign of angle is dropped. At exactly 45 degrees both projections are equal, so the box
    // is a square on the shorter side.
    if ((angle = Math.Abs(angle)) == 45.0)
    {
      boxWidth = boxHeight = Math.Min(width, height);
    }
    else
    {
      double radians = angle * Math.PI / 180.0;
      double cos = Math.Cos(radians);
      double sin = Math.Sin(radians);
      double projectedX = Math.Max(width, height) * cos;
      double projectedY = Math.Max(width, height) * sin;
      // The dominant projection is scaled to its full dimension and the other projection keeps the
      // same ratio.
      if (projectedX > projectedY)
      {
        boxWidth = width;
        boxHeight = projectedY * (width / projectedX);
      }
      else
      {
        boxHeight = height;
        boxWidth = projectedX * (height / projectedY);
      }
    }
    return Math.Sqrt(Math.Pow(boxWidth, 2.0) + Math.Pow(boxHeight, 2.0));
  }

  /// <summary>
  /// The float overload works in doubles and starts from the origin. It keeps only the fitted size
  /// and discards the centering offset.
  /// </summary>
  internal static void FitRotatedSize(double angle, ref float width, ref float height)
  {
    double x = 0.0;
    double y = 0.0;
    double fittedWidth = (double) width;
    double fittedHeight = (double) height;
    ChartUtil.FitRotatedBox(angle, ref x, ref y, ref fittedWidth, ref fittedHeight);
    width = ChartUtil.ToFloat(fittedWidth);
    height = ChartUtil.ToFloat(fittedHeight);
  }

  internal static void FitRotatedSize(double angle, ref double width, ref double height)
  {
    double x = 0.0;
    double y = 0.0;
    ChartUtil.FitRotatedBox(angle, ref x, ref y, ref width, ref height);
  }

  /// <summary>
  /// The angle is made non-negative. At 90 degrees the box is only transposed. Otherwise a search
  /// over the longer side's length, between 0 and its original value with tolerance 0.0001, keeps
  /// the largest-area box seen. The fitted box is then centered inside the original one.
  /// </summary>
  internal static void FitRotatedBox(double angle, ref double x, ref double y, ref double width, ref double height)
  {
    ChartUtil.RotationSearchState state = new ChartUtil.RotationSearchState();
    state.Angle = angle;
    state.Angle = Math.Abs(state.Angle);
    double left = x;
    double top = y;
    double originalWidth = width;
    double originalHeight = height;
    state.BoxWidth = originalWidth;
    state.BoxHeight = originalHeight;
    if (state.Angle == 90.0)
    {
      state.BoxWidth = originalHeight;
      state.BoxHeight = originalWidth;
    }
    else
    {
      // For a tall box the height is searched and the width stays fixed, and the reverse for a
      // wide box. State.Width and State.Height must be set before the search, because the
      // callbacks read the fixed side from them.
      bool isTall = originalHeight > originalWidth;
      state.BestArea = double.NegativeInfinity;
      state.Width = originalWidth;
      state.Height = originalHeight;
      if (isTall)
        MathUtil.MinimizeBrent(0.0, originalHeight, 0.0001, out state.Height, new MathUtil.ScalarFunction(state.EvaluateHeight));
      else
        MathUtil.MinimizeBrent(0.0, originalWidth, 0.0001, out state.Width, new MathUtil.ScalarFunction(state.EvaluateWidth));
    }
    // Centering example: an original width of 100 and a fitted width of 60 move x right by 20.
    x = left + (originalWidth - state.BoxWidth) * 0.5;
    y = top + (originalHeight - state.BoxHeight) * 0.5;
    width = state.BoxWidth;
    height = state.BoxHeight;
  }

  /// <summary>
  /// Margins are symmetric: left equals right and top equals bottom. Device values come from twips,
  /// where 1440 twips make an inch, so 144 twips is a tenth of an inch. Cell margins are the
  /// caller's own values, used as given.
  /// </summary>
  internal static TextMargins GetMargins(RenderDevice device, UIElementKind kind, float customX, float customY)
  {
    float left;
    float top;
    float right;
    float bottom;
    switch (kind)
    {
      case UIElementKind.츭:
        left = right = device.TwipsToPixelsX(144);
        top = bottom = device.TwipsToPixelsY(72);
        break;
      case UIElementKind.ShapeText:
        left = right = device.TwipsToPixelsX(36);
        top = (bottom = 0.0f);
        break;
      case UIElementKind.Cell:
        left = right = customX;
        top = bottom = customY;
        break;
      case UIElementKind.AxisTitle:
        left = right = device.TwipsToPixelsX(45);
        top = bottom = device.TwipsToPixelsY(30);
        break;
      case UIElementKind.LegendAndAxisLabels:
        left = right = device.TwipsToPixelsX(45);
        top = (bottom = 0.0f);
        break;
      case UIElementKind.쭙:
        left = right = device.TwipsToPixelsX(40);
        top = (bottom = 0.0f);
        break;
      // Unlisted kinds get zero margins on all four sides.
      default:
        left = right = top = bottom = 0.0f;
        break;
    }
    return new TextMargins { Left = left, Top = top, Right = right, Bottom = bottom };
  }

  /// <summary>
  /// The sizes scale with horizontal DPI relative to 96: length is a quarter and thickness a tenth
  /// of the scaled size. Both have floors tied to zoom. For example, DPI 144, size 20 and zoom 100
  /// give a scale of 1.5, a minimum of 1.5, a length of 7.5 and a thickness of 3.
  /// </summary>
  internal static void GetDecorationSize(RenderDevice device, double size, out float length, out float thickness)
  {
    double dpiScale = (double) device.GetDpiX() * (1.0 / 96.0);
    double scaledSize = size * dpiScale;
    double scaledLength = scaledSize * 0.25;
    double scaledThickness = scaledSize * 0.1;
    double minimum = (double) device.GetZoom() * dpiScale * 0.01;
    length = ChartUtil.ToFloat(Math.Max(scaledLength, 3.0 * minimum));
    thickness = ChartUtil.ToFloat(Math.Max(scaledThickness, minimum));
  }

  /// <summary>
  /// Replaces width and height with the projected size for the given angle in degrees. At angle 0,
  /// factor is 0 and both values come back unchanged.
  /// </summary>
  private static void ProjectRotated(double angle, ref double width, ref double height)
  {
    // At 45 degrees, cos squared minus sin squared is zero, so factor would divide by zero. A
    // nearby angle is used instead.
    if (angle == 45.0)
      angle = 44.99;
    double radians = angle * (Math.PI / 180.0);
    double cos = Math.Cos(radians);
    double sin = Math.Sin(radians);
    double projectedWidth = width * cos + height * sin;
    double projectedHeight = height * cos + width * sin;
    double factor = cos * sin / (Math.Pow(cos, 2.0) - Math.Pow(sin, 2.0));
    double widthCorrection = factor * (height * cos - width * sin);
    double heightCorrection = factor * (width * cos - height * sin);
    double resultWidth = projectedWidth - widthCorrection * 2.0;
    double resultHeight = projectedHeight - heightCorrection * 2.0;
    width = resultWidth;
    height = resultHeight;
  }

  /// <summary>
  /// Points must contain at least one element, because points[0] is read with no check. The else-if
  /// is enough: a point below the current minimum cannot also exceed the maximum.
  /// </summary>
  internal static FloatRect GetBounds(IntPoint[] points)
  {
    IntPoint point = points[0];
    int minX = point.GetX();
    int minY = point.GetY();
    int maxX = minX;
    int maxY = minY;
    for (int index = 1; index < points.Length; ++index)
    {
      point = points[index];
      if (point.GetX() < minX)
        minX = point.GetX();
      else if (point.GetX() > maxX)
        maxX = point.GetX();
      if (point.GetY() < minY)
        minY = point.GetY();
      else if (point.GetY() > maxY)
        maxY = point.GetY();
    }
    // Width and height are the spans between the extreme coordinates, so a single point gives an
    // empty rectangle at that point.
    return new FloatRect((float) minX, (float) minY, (float) (maxX - minX), (float) (maxY - minY));
  }

  internal static UnitPoint GetCenter(FloatRect rect) => new UnitPoint(rect.GetX() + rect.GetWidth() / 2f, rect.GetY() + rect.GetHeight() / 2f);

  /// <summary>
  /// Insets are fractions of the rectangle's size, not pixels. For example, 0,0,200,100 with Left
  /// and Right 0.1, Top 0.2 and Bottom 0 becomes 20,20,160,80.
  /// </summary>
  internal static FloatRect ApplyInsets(FloatRect rect, TextMargins insets) => new FloatRect(rect.GetX() + rect.GetWidth() * insets.Left, rect.GetY() + rect.GetHeight() * insets.Top, rect.GetWidth() * (1f - insets.Left - insets.Right), rect.GetHeight() * (1f - insets.Top - insets.Bottom));

  /// <summary>
  /// Returns the result of GetColumnName for id on the object that 関.뽔 gives for the workbook set.
  /// </summary>
  internal static string GetText(SpreadsheetGear.IWorkbookSet workbookSet, int id) => 関.뽔(workbookSet).GetColumnName(id);

  internal static string GetDefaultFontName(SpreadsheetGear.IWorkbook workbook) => 関.뽔(workbook).GetDefaultFont().GetName();

  /// <summary>
  /// The stored font size is divided by 20, so a stored 220 becomes 11.
  /// </summary>
  internal static float GetDefaultFontSize(SpreadsheetGear.IWorkbook workbook) => 関.뽔(workbook).GetDefaultFont().GetSize() / 20f;

  internal static string GetDefaultFontName(SpreadsheetGear.IWorkbookSet workbookSet) => 関.뽔(workbookSet).DefaultFontName;

  internal static string GetCultureName(SpreadsheetGear.IWorkbookSet workbookSet) => 関.뽔(workbookSet).Culture.Name;

  /// <summary>
  /// Returns transparent when the fill is hidden or its color is transparent. Otherwise the alpha
  /// is forced to 255 and the RGB is kept.
  /// </summary>
  internal static SpreadsheetGear.Color GetOpaqueColor(SpreadsheetGear.Shapes.IFillFormat fill)
  {
    if (fill.Visible)
    {
      SpreadsheetGear.Color color = ShapeUtilities.GetColor(fill);
      if (color != SpreadsheetGear.Colors.Transparent)
      {
        if (color.A != byte.MaxValue)
          color = SpreadsheetGear.Color.FromArgb(byte.MaxValue, color);
        return color;
      }
    }
    return SpreadsheetGear.SystemColors.Transparent;
  }

  /// <summary>
  /// Same rule as the fill overload, applied to a line's visibility and color.
  /// </summary>
  internal static SpreadsheetGear.Color GetOpaqueColor(SpreadsheetGear.Shapes.ILineFormat line)
  {
    if (line.Visible)
    {
      SpreadsheetGear.Color color = ShapeUtilities.GetColor(line, false);
      if (color != SpreadsheetGear.Colors.Transparent)
      {
        if (color.A != byte.MaxValue)
          color = SpreadsheetGear.Color.FromArgb(byte.MaxValue, color);
        return color;
      }
    }
    return SpreadsheetGear.SystemColors.Transparent;
  }

  /// <summary>
  /// A color index of -1 maps to DefaultFontColor. Any other index uses the font's own Color.
  /// </summary>
  internal static SpreadsheetGear.Color GetFontColor(IFont font) => font.ColorIndex == (short) -1 ? ChartUtil.DefaultFontColor : font.Color;

  /// <summary>
  /// Same rule for a FontRecord: index and display color are both resolved against the font's
  /// workbook.
  /// </summary>
  internal static SpreadsheetGear.Color GetFontColor(FontRecord font) => font.GetColor().GetColorIndex(font.GetWorkbook(), true) == (short) -1 ? ChartUtil.DefaultFontColor : font.GetColor().GetDisplayColor(font.GetWorkbook(), true);

  /// <summary>
  /// Only single underline sets the Underline flag. Other underline styles leave it clear.
  /// </summary>
  internal static FontStyleFlags GetFontStyle(IFont font)
  {
    FontStyleFlags style = FontStyleFlags.Regular;
    if (font.Bold)
      style |= FontStyleFlags.Bold;
    if (font.Italic)
      style |= FontStyleFlags.Italic;
    if (font.Strikethrough)
      style |= FontStyleFlags.Strikeout;
    if (font.Underline == SpreadsheetGear.UnderlineStyle.Single)
      style |= FontStyleFlags.Underline;
    return style;
  }

  internal static FontStyleFlags GetFontStyle(FontRecord font)
  {
    FontStyleFlags style = FontStyleFlags.Regular;
    if (font.IsBold())
      style |= FontStyleFlags.Bold;
    if (font.IsItalic())
      style |= FontStyleFlags.Italic;
    if (font.IsStrikethrough())
      style |= FontStyleFlags.Strikeout;
    if (font.GetUnderline() == SpreadsheetGear.UnderlineStyle.Single)
      style |= FontStyleFlags.Underline;
    return style;
  }

  /// <summary>
  /// Returns null for styles that are not listed, including solid lines. SquareDot and RoundDot
  /// share one pattern.
  /// </summary>
  internal static float[] GetDashPattern(SpreadsheetGear.Shapes.LineDashStyle dashStyle)
  {
    switch (dashStyle)
    {
      case SpreadsheetGear.Shapes.LineDashStyle.Dash:
        return ChartUtil.DashPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.DashDot:
        return ChartUtil.DashDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.DashDotDot:
        return ChartUtil.DashDotDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.LongDash:
        return ChartUtil.LongDashPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.LongDashDot:
        return ChartUtil.LongDashDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.LongDashDotDot:
        return ChartUtil.LongDashDotDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.SquareDot:
      case SpreadsheetGear.Shapes.LineDashStyle.RoundDot:
        return ChartUtil.RoundDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.SysDash:
        return ChartUtil.SysDashPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.SysDashDot:
        return ChartUtil.SysDashDotPattern;
      case SpreadsheetGear.Shapes.LineDashStyle.SysDot:
        return ChartUtil.SysDotPattern;
      default:
        return (float[]) null;
    }
  }

  internal static PresetHatchPattern GetHatchPattern(SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color foreColor, ref SpreadsheetGear.Color backColor)
  {
    switch (pattern)
    {
      // Automatic takes preset 9 (pct75), as DrawingUtil.GetHatchStyle does; the preset values
      // follow PresetHatchPattern's order, so the two the enum does not name are cast.
      case SpreadsheetGear.Pattern.Automatic:
        return PresetHatchPattern.Percent75;
      case SpreadsheetGear.Pattern.Gray50:
        return PresetHatchPattern.Percent50;
      case SpreadsheetGear.Pattern.Gray25:
        return PresetHatchPattern.Percent25;
      case SpreadsheetGear.Pattern.Gray16:
        return PresetHatchPattern.Percent20;
      case SpreadsheetGear.Pattern.Gray8:
        return PresetHatchPattern.Percent10;
      case SpreadsheetGear.Pattern.Horizontal:
        return PresetHatchPattern.DarkHorizontal;
      case SpreadsheetGear.Pattern.Vertical:
        return PresetHatchPattern.DarkVertical;
      case SpreadsheetGear.Pattern.Down:
        return PresetHatchPattern.DarkDownwardDiagonal;
      case SpreadsheetGear.Pattern.Up:
        return PresetHatchPattern.DarkUpwardDiagonal;
      case SpreadsheetGear.Pattern.Checker:
        return PresetHatchPattern.SmallCheck;
      case SpreadsheetGear.Pattern.SemiGray75:
        return (PresetHatchPattern)52 /* trellis */;
      case SpreadsheetGear.Pattern.LightHorizontal:
        return PresetHatchPattern.LightHorizontal;
      case SpreadsheetGear.Pattern.LightVertical:
        return PresetHatchPattern.LightVertical;
      case SpreadsheetGear.Pattern.LightDown:
        return PresetHatchPattern.LightDownwardDiagonal;
      case SpreadsheetGear.Pattern.LightUp:
        return PresetHatchPattern.LightUpwardDiagonal;
      case SpreadsheetGear.Pattern.Grid:
        return (PresetHatchPattern)36 /* smGrid */;
      case SpreadsheetGear.Pattern.CrissCross:
        return PresetHatchPattern.ᵰ;
      // Patterns that are not listed swap the foreground and background colors through the ref
      // parameters and use Percent25.
      default:
        SpreadsheetGear.Color swap = foreColor;
        foreColor = backColor;
        backColor = swap;
        return PresetHatchPattern.Percent25;
    }
  }

  /// <summary>
  /// Returns a stream over the blip's image bytes, or null when blip or its bytes are null. Any
  /// exception thrown while building the stream is caught, and null is returned.
  /// </summary>
  internal static Stream OpenImageStream(ShapeFactory.Blip blip)
  {
    if (blip != null)
    {
      try
      {
        byte[] data = blip.imageBytes;
        if (data != null)
        {
          Stream stream = (Stream) new MemoryStream(data);
          switch (blip.kindPrimary)
          {
            case ShapeFactory.ImageFormat.WindowsEnhancedMetafile:
            case ShapeFactory.ImageFormat.WindowsMetafile:
              // When this header byte is zero, the first two bytes of the data are read and
              // discarded, and the rest, of length data.Length minus 2, is wrapped in an inflating
              // stream.
              if (blip.headerBytes[56] == (byte) 0)
              {
                stream.ReadByte();
                stream.ReadByte();
                stream = DeflateInputStream.wrap(stream, false, -1L, (long) data.Length - 2L);
                break;
              }
              break;
          }
          return stream;
        }
      }
      catch
      {
      }
    }
    return (Stream) null;
  }

  /// <summary>
  /// The default interior color applies only when there is no theme color and the color index is
  /// -1.
  /// </summary>
  internal static SpreadsheetGear.Color GetInteriorColor(SpreadsheetGear.IInterior interior) => interior.ThemeColor == SpreadsheetGear.Themes.ColorSchemeIndex.None && interior.ColorIndex == (short) -1 ? ChartUtil.DefaultInteriorColor : interior.Color;

  /// <summary>
  /// Same rule for the pattern color, using the pattern's theme color and pattern color index.
  /// </summary>
  internal static SpreadsheetGear.Color GetInteriorPatternColor(SpreadsheetGear.IInterior interior) => interior.PatternThemeColor == SpreadsheetGear.Themes.ColorSchemeIndex.None && interior.PatternColorIndex == (short) -1 ? ChartUtil.DefaultPatternColor : interior.PatternColor;

  internal static int GetDefaultWidth(RenderDevice device) => device.TwipsToPixelsX(255);

  internal static int GetDefaultHeight(RenderDevice device) => device.TwipsToPixelsX(30);

  /// <summary>
  /// Width, height and their minimums come from 255, 30, 75 and 30 twips, all converted with the
  /// horizontal conversion.
  /// </summary>
  internal static void GetDefaultSizes(
    RenderDevice device,
    out int width,
    out int height,
    out int minWidth,
    out int minHeight)
  {
    width = device.TwipsToPixelsX(255);
    height = device.TwipsToPixelsX(30);
    minWidth = device.TwipsToPixelsX(75);
    minHeight = device.TwipsToPixelsX(30);
  }

  /// <summary>
  /// The gap is 30 twips converted vertically, with a floor of 3 pixels.
  /// </summary>
  internal static int GetScaledGap(RenderContext context) => Math.Max(context.GetDevice().TwipsToPixelsY(30), 3);

  /// <summary>
  /// Reads rich text from the first text body. The frame is cast with as, so it must be a
  /// ShapeTextFrame.
  /// </summary>
  internal static void GetTextFrameRuns(
    SpreadsheetGear.Shapes.ITextFrame textFrame,
    out EscapedNameBuffer text,
    out EscapedNameBuffer.NameEntry[] runs)
  {
    (textFrame as ShapeTextFrame).GetTextBody(0).GetRichText(out text, out runs);
  }

  /// <summary>
  /// Runs are null when the cell has no item. When the first run starts after position 0, an entry
  /// carrying the cell's font is put in front, so runs at positions 5 and 9 become 0, 5 and 9.
  /// </summary>
  internal static void GetCellTextRuns(Worksheet sheet, int row, int column, out EscapedNameBuffer.NameEntry[] runs)
  {
    CellColumn.ItemRef item = default(CellColumn.ItemRef);
    if (((CellTable) sheet).TryGetItem(row, column, ref item))
    {
      runs = item.GetEntries();
      if (runs != null)
      {
        int length = runs.Length;
        if (length > 0 && runs[0].GetPosition() > 0)
        {
          FontRecord font = sheet.GetFont(row, column);
          EscapedNameBuffer.NameEntry[] expanded = new EscapedNameBuffer.NameEntry[++length];
          Array.Copy((Array) runs, 0, (Array) expanded, 1, length - 1);
          expanded[0] = new EscapedNameBuffer.NameEntry(0, font);
          runs = expanded;
        }
      }
    }
    else
      runs = (EscapedNameBuffer.NameEntry[]) null;
  }

  /// <summary>
  /// Same prepend step as GetCellTextRuns, using a font the caller supplies. Null, empty, or runs
  /// that already start at 0 are left unchanged.
  /// </summary>
  internal static void PrependDefaultRun(ref EscapedNameBuffer.NameEntry[] runs, FontRecord font)
  {
    if (runs == null)
      return;
    int length = runs.Length;
    if (length <= 0 || runs[0].GetPosition() <= 0)
      return;
    EscapedNameBuffer.NameEntry[] expanded = new EscapedNameBuffer.NameEntry[++length];
    Array.Copy((Array) runs, 0, (Array) expanded, 1, length - 1);
    expanded[0] = new EscapedNameBuffer.NameEntry(0, font);
    runs = expanded;
  }

  internal static float Round3(double value) => (float) Math.Round(value, 3);

  /// <summary>
  /// Two null references, or the same array passed twice, count as equal. Elements are compared
  /// with !=, so a NaN element never equals another element.
  /// </summary>
  internal static bool ArraysEqual(float[] first, float[] second)
  {
    if (first == second)
      return true;
    if (first == null || second == null || first.Length != second.Length)
      return false;
    for (int index = 0; index < first.Length; ++index)
    {
      if (first[index] != second[index])
        return false;
    }
    return true;
  }

  /// <summary>
  /// Identical references, including two nulls, are equal. Otherwise both pens must be non-null and
  /// EqualsReference decides.
  /// </summary>
  internal static bool AreEqual(RenderPen first, RenderPen second) => (object) first == (object) second || first != null && second != null && first.EqualsReference(second);

  internal static float ToFloat(double value) => (float) value;

  /// <summary>
  /// Calls to this method are dropped unless DEBUG is defined, and its body is empty.
  /// </summary>
  [Conditional("DEBUG")]
  internal static void CheckAngle(double angle)
  {
  }

  /// <summary>
  /// Shared by FitRotatedBox and its two callbacks. Width or Height holds the fixed side, and
  /// BestArea, BoxWidth and BoxHeight record the best box across calls. BestArea must start at
  /// negative infinity so that the first evaluation is recorded.
  /// </summary>
  private sealed class RotationSearchState
  {
    public double Angle;
    public double BoxWidth;
    public double BoxHeight;
    public double Width;
    public double BestArea;
    public double Height;

    public RotationSearchState()
    {
    }

    /// <summary>
    /// Projects the fixed Width with a trial height, records the box if its area beats BestArea,
    /// and returns the negative area so that minimizing maximizes area.
    /// </summary>
    internal double EvaluateHeight(double height)
    {
      double width = this.Width;
      ChartUtil.ProjectRotated(this.Angle, ref width, ref height);
      double area = width * height;
      if (area > this.BestArea)
      {
        this.BestArea = area;
        this.BoxWidth = width;
        this.BoxHeight = height;
      }
      return -area;
    }

    /// <summary>
    /// Counterpart of EvaluateHeight for wide boxes: the trial value is the width, and Height stays
    /// fixed.
    /// </summary>
    internal double EvaluateWidth(double width)
    {
      double height = this.Height;
      ChartUtil.ProjectRotated(this.Angle, ref width, ref height);
      double area = width * height;
      if (area > this.BestArea)
      {
        this.BestArea = area;
        this.BoxWidth = width;
        this.BoxHeight = height;
      }
      return -area;
    }
  }
}
