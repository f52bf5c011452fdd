/*
 * Static helpers for rendering: rotated-box geometry, scanning a sheet for the next or previous
 * row or column with positive size, fitting a rotated box by numeric search, margins and padding
 * through an sg_즽 context, and mapping fonts, colours, dash styles, hatch patterns, images and
 * text runs. Each FitRotated overload funnels into the five-argument form, which keeps its search
 * state in a RotatedFitSearch whose evaluators call ProjectRotated.
 */
using System;
using System.IO;

internal class DrawingUtil {
    /// <summary>
    /// Computes a box around the centre of bounds, and returns that centre in center. Cases -4 and
    /// -2 keep the centre and swap width and height, so a 40x10 box at (0,0) becomes 10x40 at
    /// (15,-15). Cases 1 to 4 take a half-size corner offset, pass it through sg_쬝.yg with angle
    /// subtracted from its 빚 value, and build a square from the result. Any other case returns
    /// bounds unchanged.
    /// </summary>
    internal static sg_쪎 GetRotatedBounds(sg_쪎 bounds, double angle, out sg_쩭 center) {
        center = GetCenter(bounds);
        angle = sg_쬝.빏(angle);
        sg_쩭 corner;
        switch (sg_쬝.븹(sg_쬝.비(angle))) {
            case -4:
            case -2:
                double rotatedWidth = bounds.빥();
                double rotatedHeight = bounds.빰();
                return new sg_쪎((float)(center.빏() - rotatedWidth * 0.5), (float)(center.비() - rotatedHeight / 2d), (float)rotatedWidth, (float)rotatedHeight);
            case 1:
            case 3:
                corner = new sg_쩭((float)(-bounds.빰()) / 2f, (float)(-bounds.빥()) / 2f);
                break;
            case 2:
            case 4:
                corner = new sg_쩭((float)bounds.빰() / 2f, (float)(-bounds.빥()) / 2f);
                break;
            default:
                return bounds;
        }
        sg_쬝.yg vector = new sg_쬝.yg(corner);
        vector.비(vector.빚() - angle);
        corner = vector.비();
        // The larger absolute coordinate becomes the half side: an offset of (3, -4) gives radius
        // 4 and an 8x8 square around the centre.
        float radius = Math.Max(Math.Abs(corner.빏()), Math.Abs(corner.비()));
        return new sg_쪎(center.빏() - radius, center.비() - radius, radius * 2f, radius * 2f);
    }
    /// <summary>
    /// Limits value to the range from min to max, so Clamp(0, 12, 10) returns 10. The min test runs
    /// first, so if min exceeds max, a value below min returns min.
    /// </summary>
    internal static int Clamp(int min, int value, int max) {
        return value < min ? min : value > max ? max : value;
    }
    /// <summary>
    /// A NaN value fails both comparisons and is returned as NaN.
    /// </summary>
    internal static double Clamp(double min, double value, double max) {
        return value < min ? min : value > max ? max : value;
    }
    /// <summary>
    /// Scans forward from start toward limit for the first column whose size from sheet.븹 is
    /// positive, and returns it in index and size. sheet.비 reports a range first..last around
    /// start. A zero-size hit spanning several columns is re-read through sheet.bud.븹, and the scan
    /// resumes at last + 1, crossing the whole range in one step. When sheet.비 returns false, the
    /// result is false, with index at the last start tried and size 0.
    /// </summary>
    internal static bool FindNextVisibleColumn(sg_즽 context, sg_썀 sheet, int start, int limit, out int index, out int size) {
        while (true) {
            int first = start;
            int last = start;
            if (!sheet.비(start, limit, ref first, ref last, true)) {
                break;
            }
            size = sheet.븹(context, first);
            if (size > 0) {
                index = first;
                return true;
            }
            if (first != last) {
                sheet.bud.븹(first, out first, out last, out size);
            }
            start = last + 1;
        }
        index = start;
        size = 0;
        return false;
    }
    /// <summary>
    /// Backward mirror of FindNextVisibleColumn: the size is read at last, last is returned, and
    /// the scan resumes at first - 1.
    /// </summary>
    internal static bool FindPreviousVisibleColumn(sg_즽 context, sg_썀 sheet, int start, int limit, out int index, out int size) {
        while (true) {
            int first = start;
            int last = start;
            if (!sheet.빚(start, limit, ref first, ref last, true)) {
                break;
            }
            size = sheet.븹(context, last);
            if (size > 0) {
                index = last;
                return true;
            }
            if (first != last) {
                sheet.bud.븹(last, out first, out last, out size);
            }
            start = first - 1;
        }
        index = start;
        size = 0;
        return false;
    }
    /// <summary>
    /// Row counterpart of FindNextVisibleColumn, using sheet.븹 for the range, sheet.빚 for the size
    /// and sheet.btj to re-read a zero-size range.
    /// </summary>
    internal static bool FindNextVisibleRow(sg_즽 context, sg_썀 sheet, int start, int limit, out int index, out int size) {
        while (true) {
            int first = start;
            int last = start;
            if (!sheet.븹(start, limit, ref first, ref last, true)) {
                break;
            }
            size = sheet.빚(context, first);
            if (size > 0) {
                index = first;
                return true;
            }
            if (first != last) {
                sheet.btj.븹(first, out first, out last, out size);
            }
            start = last + 1;
        }
        index = start;
        size = 0;
        return false;
    }
    internal static bool FindPreviousVisibleRow(sg_즽 context, sg_썀 sheet, int start, int limit, out int index, out int size) {
        while (true) {
            int first = start;
            int last = start;
            if (!sheet.빏(start, limit, ref first, ref last, true)) {
                break;
            }
            size = sheet.빚(context, last);
            if (size > 0) {
                index = last;
                return true;
            }
            if (first != last) {
                sheet.btj.븹(last, out first, out last, out size);
            }
            start = first - 1;
        }
        index = start;
        size = 0;
        return false;
    }
    /// <summary>
    /// Takes angle in degrees and ignores its sign. At exactly 45, both legs are the shorter side.
    /// Otherwise the longer side is split by cos and sin; the larger component is pinned to the
    /// full width or height, and the other is scaled by the same ratio. Example with angle 30,
    /// width 10, height 4: the components are 8.66 and 5, so a = 10 and b = 5 * 10 / 8.66 = 5.77.
    /// </summary>
    internal static double GetDiagonalLength(double angle, double width, double height) {
        angle = Math.Abs(angle);
        double a;
        double b;
        if (angle == 45d) {
            a = (b = Math.Min(width, height));
        } else {
            double radians = angle * Math.PI / 180d;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            double longest = Math.Max(width, height);
            double horizontal = longest * cos;
            double vertical = longest * sin;
            if (horizontal > vertical) {
                a = width;
                double ratio = width / horizontal;
                b = vertical * ratio;
            } else {
                b = height;
                double ratio = height / vertical;
                a = horizontal * ratio;
            }
        }
        // Each leg goes to sg_뻈.븹 with 2d, and Math.Sqrt is taken of the sum.
        return Math.Sqrt(sg_뻈.븹(a, 2d) + sg_뻈.븹(b, 2d));
    }
    /// <summary>
    /// Fits at origin (0, 0), so the centring offset is discarded, then narrows the results through
    /// ToFloat.
    /// </summary>
    internal static void FitRotated(double angle, ref float width, ref float height) {
        double x = 0d;
        double y = 0d;
        double fittedWidth = width;
        double fittedHeight = height;
        FitRotated(angle, ref x, ref y, ref fittedWidth, ref fittedHeight);
        width = ToFloat(fittedWidth);
        height = ToFloat(fittedHeight);
    }
    internal static void FitRotated(double angle, ref double width, ref double height) {
        double x = 0d;
        double y = 0d;
        FitRotated(angle, ref x, ref y, ref width, ref height);
    }
    /// <summary>
    /// Replaces width and height with a rotated fit, and shifts x and y so the new box stays
    /// centred in the old one: a width of 100 fitted to 60 moves x right by 20. The angle's sign is
    /// ignored, and exactly 90 just swaps the sides. Otherwise only the longer side is searched:
    /// sg_뻈.븹 gets the range 0 to that side, the value 0.0001, an out field and an evaluator that
    /// records the best projected size.
    /// </summary>
    internal static void FitRotated(double angle, ref double x, ref double y, ref double width, ref double height) {
        RotatedFitSearch search = new RotatedFitSearch();
        search.Angle = Math.Abs(angle);
        double left = x;
        double top = y;
        double initialWidth = width;
        double initialHeight = height;
        search.BestWidth = initialWidth;
        search.BestHeight = initialHeight;
        if (search.Angle == 90d) {
            search.BestWidth = initialHeight;
            search.BestHeight = initialWidth;
        } else {
            bool tall = initialHeight > initialWidth;
            // Negative infinity makes the first evaluation always become the best. If none runs,
            // BestWidth and BestHeight keep the starting size.
            search.BestArea = double.NegativeInfinity;
            search.Width = initialWidth;
            search.Height = initialHeight;
            if (tall) {
                sg_뻈.븹(0d, initialHeight, 0.0001, out search.Height, new sg_뻈.k(search.EvaluateHeight));
            } else {
                sg_뻈.븹(0d, initialWidth, 0.0001, out search.Width, new sg_뻈.k(search.EvaluateWidth));
            }
        }
        x = left + (initialWidth - search.BestWidth) * 0.5;
        y = top + (initialHeight - search.BestHeight) * 0.5;
        width = search.BestWidth;
        height = search.BestHeight;
    }
    /// <summary>
    /// Margins are symmetric per kind: left equals right and top equals bottom. Fixed amounts go
    /// through context.뺜 for the sides and context.뺑 for top and bottom. Only kind 뼶 uses
    /// horizontal and vertical, unconverted. Unlisted kinds give all zeros.
    /// </summary>
    internal static sg_쨶 GetMargins(sg_즽 context, sg_쥏 kind, float horizontal, float vertical) {
        float left;
        float top;
        float right;
        float bottom;
        switch (kind) {
            case sg_쥏.뼠:
                left = (right = context.뺜(144));
                top = (bottom = context.뺑(72));
                break;
            case sg_쥏.뼫:
                left = (right = context.뺜(36));
                top = (bottom = 0f);
                break;
            case sg_쥏.뼶:
                left = (right = horizontal);
                top = (bottom = vertical);
                break;
            case sg_쥏.뽁:
                left = (right = context.뺜(45));
                top = (bottom = context.뺑(30));
                break;
            case sg_쥏.뽌:
                left = (right = context.뺜(45));
                top = (bottom = 0f);
                break;
            case sg_쥏.뻴:
                left = (right = context.뺜(40));
                top = (bottom = 0f);
                break;
            default:
                left = (right = (top = (bottom = 0f)));
                break;
        }
        return new sg_쨶(left, top, right, bottom);
    }
    /// <summary>
    /// scale is context.뺑() times 1/96. Dash is 25% and gap 10% of length * scale, with floors of 3
    /// * minimum and minimum, where minimum is 1% of context.비() * scale. Example with scale 1,
    /// length 20 and context.비() 100: minimum is 1, dash is max(5, 3) = 5, gap is max(2, 1) = 2.
    /// </summary>
    internal static void GetScaledLengths(sg_즽 context, double length, out float dash, out float gap) {
        double scale = context.뺑() * 0.010416666666666666;
        double scaledLength = length * scale;
        double dashLength = scaledLength * 0.25;
        double gapLength = scaledLength * 0.1;
        double minimum = context.비() * scale * 0.01;
        dash = ToFloat(Math.Max(dashLength, 3d * minimum));
        gap = ToFloat(Math.Max(gapLength, minimum));
    }
    /// <summary>
    /// Projects the size through angle in degrees as width*cos + height*sin and height*cos +
    /// width*sin, then subtracts twice a correction scaled by factor.
    /// </summary>
    private static void ProjectRotated(double angle, ref double width, ref double height) {
        // Exactly 45 is replaced by 44.99, so 45 and 44.99 give the same result.
        if (angle == 45d) {
            angle = 44.99;
        }
        double radians = angle * 0.017453292519943295;
        double cos = Math.Cos(radians);
        double sin = Math.Sin(radians);
        double projectedWidth = width * cos + height * sin;
        double projectedHeight = height * cos + width * sin;
        double factor = cos * sin / (sg_뻈.븹(cos, 2d) - sg_뻈.븹(sin, 2d));
        double widthCorrection = factor * (height * cos - width * sin);
        double heightCorrection = factor * (width * cos - height * sin);
        projectedWidth -= widthCorrection * 2d;
        projectedHeight -= heightCorrection * 2d;
        width = projectedWidth;
        height = projectedHeight;
    }
    /// <summary>
    /// Returns the integer extents of points as a float box. points needs at least one element,
    /// since points[0] is read first. Points (2, 5) and (7, 1) give x 2, y 1, width 5, height 4.
    /// </summary>
    internal static sg_쪎 GetBounds(sg_쩢[] points) {
        sg_쩢 pt = points[0];
        int minX = pt.빏();
        int minY = pt.비();
        int maxX = minX;
        int maxY = minY;
        for (int i = 1; i < points.Length; i++) {
            pt = points[i];
            // else-if is enough, because minX never exceeds maxX.
            if (pt.빏() < minX) {
                minX = pt.빏();
            } else if (pt.빏() > maxX) {
                maxX = pt.빏();
            }
            if (pt.비() < minY) {
                minY = pt.비();
            } else if (pt.비() > maxY) {
                maxY = pt.비();
            }
        }
        return new sg_쪎((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));
    }
    internal static sg_쩭 GetCenter(sg_쪎 bounds) {
        return new sg_쩭(bounds.뺆() + bounds.빰() / (float)2, bounds.빻() + bounds.빥() / (float)2);
    }
    /// <summary>
    /// Insets are fractions of size: gun and gup of width, guo and guq of height. With x 0, width
    /// 200, gun 0.1 and gup 0.2, the result has x 20 and width 140.
    /// </summary>
    internal static sg_쪎 ApplyInsets(sg_쪎 bounds, sg_푚 insets) {
        return new sg_쪎(bounds.뺆() + bounds.빰() * insets.gun, bounds.빻() + bounds.빥() * insets.guo, bounds.빰() * ((float)1 - insets.gun - insets.gup), bounds.빥() * ((float)1 - insets.guo - insets.guq));
    }
    internal static string GetWorkbookSetText(SpreadsheetGear.IWorkbookSet workbookSet, int index) {
        return sg_웆.븹(workbookSet).빏(index);
    }
    internal static string GetDefaultFontName(SpreadsheetGear.IWorkbook workbook) {
        return sg_웆.븹(workbook).쁔().뿦();
    }
    /// <summary>
    /// Divides the stored value by 20, so 220 becomes 11.
    /// </summary>
    internal static float GetDefaultFontSize(SpreadsheetGear.IWorkbook workbook) {
        return sg_웆.븹(workbook).쁔().뿼() / 20f;
    }
    internal static string GetWorkbookSetText(SpreadsheetGear.IWorkbookSet workbookSet) {
        return sg_웆.븹(workbookSet).뿅();
    }
    /// <summary>
    /// A visible, non-transparent fill colour is returned as is when its alpha is 255; otherwise it
    /// goes through Color.븹 with 255. Hidden or transparent fills fall back to SystemColors.뺜.
    /// </summary>
    internal static SpreadsheetGear.Color GetOpaqueColor(SpreadsheetGear.Shapes.IFillFormat fill) {
        if (fill.Visible) {
            SpreadsheetGear.Color color = sg_쭟.븹(fill);
            if (color != SpreadsheetGear.Colors.Transparent) {
                return color.A == 255 ? color : SpreadsheetGear.Color.븹(255, color);
            }
        }
        return SpreadsheetGear.SystemColors.뺜;
    }
    /// <summary>
    /// Same rule for a line, reading its colour with sg_쭟.븹(line, false).
    /// </summary>
    internal static SpreadsheetGear.Color GetOpaqueColor(SpreadsheetGear.Shapes.ILineFormat line) {
        if (line.Visible) {
            SpreadsheetGear.Color color = sg_쭟.븹(line, false);
            if (color != SpreadsheetGear.Colors.Transparent) {
                return color.A == 255 ? color : SpreadsheetGear.Color.븹(255, color);
            }
        }
        return SpreadsheetGear.SystemColors.뺜;
    }
    internal static readonly SpreadsheetGear.Color DefaultFontColor = SpreadsheetGear.SystemColors.WindowText;
    /// <summary>
    /// ColorIndex -1 selects DefaultFontColor instead of font.Color.
    /// </summary>
    internal static SpreadsheetGear.Color GetFontColor(SpreadsheetGear.IFont font) {
        return font.ColorIndex == -1 ? DefaultFontColor : font.Color;
    }
    /// <summary>
    /// Same rule for an sg_쓸 format, read through format.뿐() with owner.뺑().
    /// </summary>
    internal static SpreadsheetGear.Color GetFontColor(sg_쓸 format) {
        sg_옡<sg_쓸, sg_쓸.sj> owner = format;
        return format.뿐().빚(owner.뺑(), true) == -1 ? DefaultFontColor : format.뿐().빥(owner.뺑(), true);
    }
    /// <summary>
    /// Combines flags for bold, italic, strikethrough and underline. Only UnderlineStyle.Single
    /// sets the underline flag; other underline styles add nothing.
    /// </summary>
    internal static sg_죀 GetFontStyle(SpreadsheetGear.IFont font) {
        sg_죀 style = sg_죀.븹;
        if (font.Bold) {
            style |= sg_죀.비;
        }
        if (font.Italic) {
            style |= sg_죀.빏;
        }
        if (font.Strikethrough) {
            style |= sg_죀.빥;
        }
        if (font.Underline == SpreadsheetGear.UnderlineStyle.Single) {
            style |= sg_죀.빚;
        }
        return style;
    }
    internal static sg_죀 GetFontStyle(sg_쓸 format) {
        sg_죀 style = sg_죀.븹;
        if (format.쀝()) {
            style |= sg_죀.비;
        }
        if (format.뿱()) {
            style |= sg_죀.빏;
        }
        if (format.뾯()) {
            style |= sg_죀.빥;
        }
        if (format.뾎() == SpreadsheetGear.UnderlineStyle.Single) {
            style |= sg_죀.빚;
        }
        return style;
    }
    private static readonly float[] DashPattern = new float[] { 4f, 3f };
    private static readonly float[] DashDotPattern = new float[] { 4f, 3f, 1f, 3f };
    private static readonly float[] DashDotDotPattern = new float[] { 3f, 1f, 1f, 1f, 1f, 1f };
    private static readonly float[] LongDashPattern = new float[] { 8f, 3f };
    private static readonly float[] LongDashDotPattern = new float[] { 8f, 3f, 1f, 3f };
    private static readonly float[] LongDashDotDotPattern = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };
    private static readonly float[] DotPattern = new float[] { 1f, 3f };
    private static readonly float[] SysDashPattern = new float[] { 3f, 1f };
    private static readonly float[] SysDashDotPattern = new float[] { 3f, 1f, 1f, 1f };
    private static readonly float[] SysDotPattern = new float[] { 1f, 1f };
    /// <summary>
    /// Returns the shared static array itself, not a copy. SquareDot and RoundDot share DotPattern,
    /// and any style not listed gives null.
    /// </summary>
    internal static float[] GetDashPattern(SpreadsheetGear.Shapes.LineDashStyle dashStyle) =>
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.Dash ? DashPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.DashDot ? DashDotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.DashDotDot ? DashDotDotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.LongDash ? LongDashPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.LongDashDot ? LongDashDotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.LongDashDotDot ? LongDashDotDotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.SquareDot || dashStyle == SpreadsheetGear.Shapes.LineDashStyle.RoundDot ? DotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.SysDash ? SysDashPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.SysDashDot ? SysDashDotPattern :
        dashStyle == SpreadsheetGear.Shapes.LineDashStyle.SysDot ? SysDotPattern : null;
    /// <summary>
    /// Automatic returns 뺜 and leaves both colours alone. Listed patterns keep the colours. Any
    /// unlisted pattern uses 빚, the same value as Gray25, and swaps foreColor and backColor.
    /// </summary>
    internal static sg_퍨 GetHatchStyle(SpreadsheetGear.Pattern pattern, ref SpreadsheetGear.Color foreColor, ref SpreadsheetGear.Color backColor) {
        sg_퍨 hatch;
        switch (pattern) {
            case SpreadsheetGear.Pattern.Automatic:
                return sg_퍨.뺜;
            default:
                hatch = sg_퍨.빚;
                SpreadsheetGear.Color swap = foreColor;
                foreColor = backColor;
                backColor = swap;
                break;
            case SpreadsheetGear.Pattern.Gray50:
                hatch = sg_퍨.빻;
                break;
            case SpreadsheetGear.Pattern.Gray25:
                hatch = sg_퍨.빚;
                break;
            case SpreadsheetGear.Pattern.Gray16:
                hatch = sg_퍨.빏;
                break;
            case SpreadsheetGear.Pattern.Gray8:
                hatch = sg_퍨.비;
                break;
            case SpreadsheetGear.Pattern.Horizontal:
                hatch = sg_퍨.뻩;
                break;
            case SpreadsheetGear.Pattern.Vertical:
                hatch = sg_퍨.뻴;
                break;
            case SpreadsheetGear.Pattern.Down:
                hatch = sg_퍨.뽢;
                break;
            case SpreadsheetGear.Pattern.Up:
                hatch = sg_퍨.뽭;
                break;
            case SpreadsheetGear.Pattern.Checker:
                hatch = sg_퍨.뾯;
                break;
            case SpreadsheetGear.Pattern.SemiGray75:
                hatch = sg_퍨.쁵;
                break;
            case SpreadsheetGear.Pattern.LightHorizontal:
                hatch = sg_퍨.뻓;
                break;
            case SpreadsheetGear.Pattern.LightVertical:
                hatch = sg_퍨.뻞;
                break;
            case SpreadsheetGear.Pattern.LightDown:
                hatch = sg_퍨.뽌;
                break;
            case SpreadsheetGear.Pattern.LightUp:
                hatch = sg_퍨.뽗;
                break;
            case SpreadsheetGear.Pattern.Grid:
                hatch = sg_퍨.뿅;
                break;
            case SpreadsheetGear.Pattern.CrissCross:
                hatch = sg_퍨.쀝;
                break;
        }
        return hatch;
    }
    /// <summary>
    /// Wraps the blip's bytes in a stream. Returns null when blip or its data is null, or when any
    /// exception occurs. For Emf and Wmf blips whose 뺲() byte at index 56 is zero, two leading
    /// bytes are read off and the stream goes to sg_싒.비 with length data.Length - 2.
    /// </summary>
    internal static Stream OpenImageStream(sg_팦.aha blip) {
        if (blip != null) {
            try {
                byte[] data = blip.뺧();
                if (data != null) {
                    Stream s = new MemoryStream(data);
                    sg_팦.BlipType blipType = blip.뺑();
                    if ((blipType == sg_팦.BlipType.Emf || blipType == sg_팦.BlipType.Wmf) && blip.뺲()[56] == 0) {
                        s.ReadByte();
                        s.ReadByte();
                        s = sg_싒.비(s, false, -1L, data.Length - 2);
                    }
                    return s;
                }
            } catch {
            }
        }
        return null;
    }
    internal static readonly SpreadsheetGear.Color WindowTextColor = SpreadsheetGear.SystemColors.WindowText;
    /// <summary>
    /// DefaultInteriorColor is used only when ThemeColor is None and ColorIndex is -1; the pattern
    /// colour follows the same rule.
    /// </summary>
    internal static SpreadsheetGear.Color GetInteriorColor(SpreadsheetGear.IInterior interior) {
        return interior.ThemeColor == SpreadsheetGear.Themes.ColorSchemeIndex.None && interior.ColorIndex == -1 ? DefaultInteriorColor : interior.Color;
    }
    internal static SpreadsheetGear.Color GetPatternColor(SpreadsheetGear.IInterior interior) {
        return interior.PatternThemeColor == SpreadsheetGear.Themes.ColorSchemeIndex.None && interior.PatternColorIndex == -1 ? DefaultPatternColor : interior.PatternColor;
    }
    internal static readonly SpreadsheetGear.Color GrayColor = SpreadsheetGear.Color.FromArgb(192, 192, 192);
    internal static readonly SpreadsheetGear.Color DefaultInteriorColor = SpreadsheetGear.SystemColors.Window;
    internal static readonly SpreadsheetGear.Color DefaultPatternColor = SpreadsheetGear.SystemColors.WindowText;
    internal static int GetNarrowPadding(sg_즽 context) {
        return context.뺜(30);
    }
    internal static int GetWidePadding(sg_즽 context) {
        return context.뺜(255);
    }
    /// <summary>
    /// Padding is left 255, right 75, top and bottom 30, each passed through context.뺜.
    /// </summary>
    internal static void GetPadding(sg_즽 context, out int left, out int top, out int right, out int bottom) {
        left = context.뺜(255);
        top = context.뺜(30);
        right = context.뺜(75);
        bottom = context.뺜(30);
    }
    /// <summary>
    /// Never below 3, whatever canvas.뺧().뺑(30) returns.
    /// </summary>
    internal static int GetMinimumPadding(sg_짞 canvas) {
        return Math.Max(canvas.뺧().뺑(30), 3);
    }
    /// <summary>
    /// textFrame must be an sg_풆; otherwise the as cast yields null and the call throws
    /// NullReferenceException.
    /// </summary>
    internal static void GetTextRuns(SpreadsheetGear.Shapes.ITextFrame textFrame, out sg_잗 text, out sg_잗.ug[] runs) {
        (textFrame as sg_풆).븹(0).븹(out text, out runs);
    }
    /// <summary>
    /// runs is null when source.븹 finds no value. When the first run's 븹() is above 0, a run at 0
    /// carrying the cell's sg_쓸 from sheet.뻞 is prepended, so 3 runs become 4. Null or empty arrays
    /// pass through.
    /// </summary>
    internal static void GetCellTextRuns(sg_썀 sheet, int row, int column, out sg_잗.ug[] runs) {
        sg_쏏.qr value = default(sg_쏏.qr);
        sg_쏚 source = sheet;
        if (source.븹(row, column, ref value)) {
            runs = value.빚();
            if (runs != null) {
                int itemCount = runs.Length;
                if (itemCount > 0 && runs[0].븹() > 0) {
                    sg_쓸 cell = sheet.뻞(row, column);
                    sg_잗.ug[] newItems = new sg_잗.ug[itemCount + 1];
                    sg_쇠.븹(runs, 0, newItems, 1, itemCount);
                    newItems[0] = new sg_잗.ug(0, cell);
                    runs = newItems;
                }
            }
        } else {
            runs = null;
        }
    }
    /// <summary>
    /// Same prepend step with a caller-given format. Null or empty runs, and runs whose first 븹()
    /// is 0, are left unchanged.
    /// </summary>
    internal static void PrependDefaultRun(ref sg_잗.ug[] runs, sg_쓸 format) {
        if (runs != null) {
            int itemCount = runs.Length;
            if (itemCount > 0 && runs[0].븹() > 0) {
                sg_잗.ug[] newItems = new sg_잗.ug[itemCount + 1];
                sg_쇠.븹(runs, 0, newItems, 1, itemCount);
                newItems[0] = new sg_잗.ug(0, format);
                runs = newItems;
            }
        }
    }
    /// <summary>
    /// Rounds to three decimals before narrowing, so 1.23456 becomes 1.235.
    /// </summary>
    internal static float RoundToFloat(double value) {
        return (float)Math.Round(value, 3);
    }
    /// <summary>
    /// True for the same reference, including two nulls; false when exactly one is null; otherwise
    /// defers to EqualsReference.
    /// </summary>
    internal static bool AreEqual(sg_쩗 first, sg_쩗 second) {
        return ReferenceEquals(first, second) || (first != null && second != null && first.EqualsReference(second));
    }
    /// <summary>
    /// Doubles beyond float range become infinity.
    /// </summary>
    internal static float ToFloat(double value) {
        return (float)value;
    }
    /// <summary>
    /// Mutable state for one FitRotated call. Angle and the fixed side are set before the search,
    /// and each evaluator call projects a candidate, keeping the largest area in BestArea,
    /// BestWidth and BestHeight.
    /// </summary>
    private sealed class RotatedFitSearch {
        public double Angle;
        public double BestWidth;
        public double BestHeight;
        public double Width;
        public double BestArea;
        public double Height;
        /// <summary>
        /// Returns the negated area, while tracking the best area regardless of how the result is
        /// used.
        /// </summary>
        internal double EvaluateHeight(double height) {
            double width = Width;
            ProjectRotated(Angle, ref width, ref height);
            double area = width * height;
            if (area > BestArea) {
                BestArea = area;
                BestWidth = width;
                BestHeight = height;
            }
            return -area;
        }
        internal double EvaluateWidth(double width) {
            double height = Height;
            ProjectRotated(Angle, ref width, ref height);
            double area = width * height;
            if (area > BestArea) {
                BestArea = area;
                BestWidth = width;
                BestHeight = height;
            }
            return -area;
        }
    }
}
