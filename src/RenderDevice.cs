/*
 * Holds per-device measurement state and converts between pixels, points, twips, column units and
 * characters. Initialize records DPI and zoom and derives the scale factors through SetZoom. It
 * then measures digit samples in the given font to get the digit width and padding, from which the
 * column-unit factors, default row height and standard column width follow. Subclasses supply text
 * measurement, canvases and renderers. This base formats and measures cell values, maps fractional
 * row and column positions to pixel offsets, caches fonts on FontRecord and keeps one
 * GraphicsTransform per device. It also shares one static ImageHandler across all devices.
 */
using System;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

internal abstract class RenderDevice
{
    /// <summary>
    /// Fixed at construction; RenderContext.IsCompact reports this value.
    /// </summary>
    internal readonly bool IsCompact;
    
    private 꼖 workbookSet;
    
    /// <summary>
    /// Created lazily by GetCache and disposed by ClearCache; every caller of GetCache on this
    /// device gets this same transform.
    /// </summary>
    private GraphicsTransform cache;
    
    /// <summary>
    /// This base never assigns it, so a subclass must set it before RotateExtent or ApplyRotation
    /// run.
    /// </summary>
    protected Rotation Transform;
    
    /// <summary>
    /// Reused by StackCharacters across calls, so each call empties it before building.
    /// </summary>
    private StringBuilder lineBuilder;
    
    /// <summary>
    /// Shared and mutable: GetFont and GetLabel overwrite it on every call, and GetCachedFont
    /// compares against its current appearance.
    /// </summary>
    private FontProperties fontDescriptor = new FontProperties();
    
    /// <summary>
    /// In pixels, converted in Initialize from the font's measured height in twips.
    /// </summary>
    private int defaultRowHeight;
    
    /// <summary>
    /// Width of the one-digit sample minus digitWidth; added as fixed padding when converting
    /// between characters and pixels.
    /// </summary>
    private double digitPadding;
    
    /// <summary>
    /// Width of one digit sample, which is two digits when wideDigits is set, measured as the
    /// difference between the eight- and seven-digit samples.
    /// </summary>
    private double digitWidth;
    
    /// <summary>
    /// In column units, each of which is 1/256 of digitWidth.
    /// </summary>
    private int standardColumnWidth;
    
    /// <summary>
    /// This and the other font fields below are recorded from the font in Initialize and compared
    /// by Matches.
    /// </summary>
    private bool fontBold;
    
    private int fontUnderline;
    
    private int fontSize;
    
    private bool fontItalic;
    
    private string fontName;
    
    private bool fontStrikethrough;
    
    /// <summary>
    /// When set, every digit sample is doubled, so digitWidth covers two digits.
    /// </summary>
    private bool wideDigits;
    
    /// <summary>
    /// digitWidth / 256 pixels per column unit.
    /// </summary>
    private double columnUnitToPixel;
    
    private double columnUnitToPoint;
    
    /// <summary>
    /// zoomScale * dpiY / 72, recomputed by SetZoom.
    /// </summary>
    private double zoomedPointScale;
    
    /// <summary>
    /// zoom / 2000, so 0.05 at 100%.
    /// </summary>
    private double zoomScale;
    
    private double pixelToColumnUnit;
    
    private double pointToColumnUnit;
    
    private double inverseZoomScale;
    
    /// <summary>
    /// Points per pixel horizontally, including zoom: 7200 / (dpiX * zoom), which is 0.75 at 96 dpi
    /// and 100%.
    /// </summary>
    private double pixelToPointX;
    
    private double pointToPixelX;
    
    private double pixelToPointY;
    
    private double pointToPixelY;
    
    /// <summary>
    /// dpiY * zoom / 144000 pixels per twip: 1/15 at 96 dpi and 100%, that is fifteen twips per
    /// pixel.
    /// </summary>
    private double twipToPixelY;
    
    /// <summary>
    /// dpiX / 96, with no zoom factor.
    /// </summary>
    private double dpiScaleX;
    
    /// <summary>
    /// dpiX / 1440 device units per twip; zoom is ignored.
    /// </summary>
    private double twipToDeviceX;
    
    private double twipToDeviceY;
    
    /// <summary>
    /// 100 / zoom, so 0.5 at 200%.
    /// </summary>
    private double zoomPercentInverse;
    
    private double inverseDigitWidth;
    
    /// <summary>
    /// Copy of digitWidth used by CharactersToColumnUnits.
    /// </summary>
    private double columnDigitWidth;
    
    private double dpiX;
    
    private double dpiY;
    
    private int zoom;
    
    private const string EightDigits = "00000000";
    
    private const string SevenDigits = "0000000";
    
    private const string OneDigit = "0";
    
    /// <summary>
    /// Static, so one handler is shared by every device; see GetImageHandler.
    /// </summary>
    private static ImageHandler imageHandler;
    
    internal abstract GraphicsTransform CreateCache();
    
    internal abstract int MeasureHeight(UIElementKind kind, FontRecord font);
    
    internal abstract GraphicRenderer CreatePictureRenderer(IPictureFormat pictureFormat);
    
    internal abstract GraphicRenderer CreateGraphicRenderer(IGraphic graphic);
    
    internal abstract ShapeCanvas CreateCanvas();
    
    internal abstract ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType);
    
    internal abstract ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType, bool flip);
    
    internal abstract ShapeCanvas CreateShapeCanvas(ShapeType shapeType);
    
    internal abstract void ApplyPageSetup(IPageSetup pageSetup);
    
    internal abstract void InitializeDevice(꼖 workbookSet, FontRecord font, bool wideDigits, int zoom);
    
    internal abstract void PrepareChart(IChart chart);
    
    internal abstract void MeasureString(UIElementKind kind, string text, FontRecord font, out double width, out double height);
    
    internal abstract void MeasureWrappedString(UIElementKind kind, string text, FontRecord font, double wrapWidth, out double width, out double height);
    
    internal abstract void MeasureRichText(UIElementKind kind, EscapedNameBuffer.NameEntry[] runs, ref EscapedNameBuffer buffer, FontRecord font, int orientation, double wrapWidth, out double width, out double height);
    
    internal abstract void SetTextFormat(TextBlock format);
    
    internal abstract void MeasureStackedString(UIElementKind kind, string text, FontRecord font, out double width, out double height);
    
    internal abstract bool IsPrinting();
    
    internal abstract void DrawCanvas(ShapeCanvas canvas, IntRect bounds, double rotation, bool flipHorizontal, bool flipVertical);
    
    protected RenderDevice(bool isCompact)
    {
        this.IsCompact = isCompact;
    }
    
    internal bool UsesWideDigits()
    {
        return this.wideDigits;
    }
    
    internal int GetDefaultRowHeight()
    {
        return this.defaultRowHeight;
    }
    
    internal int GetStandardColumnWidth()
    {
        return this.standardColumnWidth;
    }
    
    internal double GetDpiX()
    {
        return this.dpiX;
    }
    
    internal double GetDpiY()
    {
        return this.dpiY;
    }
    
    internal FontProperties GetFontDescriptor()
    {
        return this.fontDescriptor;
    }
    
    /// <summary>
    /// Eight zeros, or sixteen when wideDigits is set. The seven- and one-digit samples double the
    /// same way, so the differences taken in Initialize stay consistent.
    /// </summary>
    internal string GetEightDigitSample()
    {
        string text = "00000000";
        if (this.wideDigits)
        {
            text += "00000000";
        }
        return text;
    }

    internal string GetSevenDigitSample()
    {
        string text = "0000000";
        if (this.wideDigits)
        {
            text += "0000000";
        }
        return text;
    }

    internal string GetOneDigitSample()
    {
        string text = "0";
        if (this.wideDigits)
        {
            text += "0";
        }
        return text;
    }

    internal double GetZoomScale()
    {
        return this.zoomScale;
    }

    internal double GetZoomPercentInverse()
    {
        return this.zoomPercentInverse;
    }

    internal 꼖 GetWorkbookSet()
    {
        return this.workbookSet;
    }

    internal int GetZoom()
    {
        return this.zoom;
    }

    /// <summary>
    /// Recomputes every zoom-dependent factor, but only when zoom actually changes, and dpiX and
    /// dpiY must already be set. At 96 dpi and 100% the results are: pixelToPointY 0.75,
    /// pointToPixelY 1.333, twipToPixelY 1/15, zoomScale 0.05 and inverseZoomScale 20.
    /// </summary>
    internal void SetZoom(int zoom)
    {
        if (this.zoom != zoom)
        {
            this.zoom = zoom;
            this.zoomPercentInverse = 100.0 / (double)this.zoom;
            this.pixelToPointY = 7200.0 / (this.dpiY * (double)this.zoom);
            this.pointToPixelY = 1.0 / this.pixelToPointY;
            this.twipToPixelY = this.dpiY * (double)this.zoom / 144000.0;
            this.zoomScale = (double)this.zoom / 2000.0;
            this.zoomedPointScale = this.zoomScale * this.dpiY / 72.0;
            this.inverseZoomScale = 2000.0 / (double)this.zoom;
            this.pixelToPointX = 7200.0 / (this.dpiX * (double)this.zoom);
            this.pointToPixelX = 1.0 / this.pixelToPointX;
        }
    }
    
    /// <summary>
    /// Order matters here. The DPI fields are set before SetZoom, which uses them. SetZoom runs
    /// before the digit measurements, because standardColumnWidth reads pointToPixelX.
    /// MeasureString is abstract, so the subclass must be able to measure text at this point.
    /// </summary>
    internal virtual void Initialize(꼖 workbookSet, FontRecord font, bool wideDigits, int zoom, double dpiX, double dpiY)
    {
        this.workbookSet = workbookSet;
        this.wideDigits = wideDigits;
        this.dpiX = dpiX;
        this.dpiY = dpiY;
        // Clearing zoom first forces SetZoom past its equality check, so the derived factors are
        // rebuilt even when the same zoom is passed again.
        this.zoom = 0;
        this.dpiScaleX = dpiX / 96.0;
        this.twipToDeviceX = dpiX / 1440.0;
        this.twipToDeviceY = dpiY / 1440.0;
        this.SetZoom(zoom);
        double num = 0.0;
        // A null font is replaced by a new FontRecord built from workbookSet.
        if (font == null)
        {
            font = new FontRecord(workbookSet);
        }
        this.fontBold = font.IsBold();
        this.fontUnderline = (int)font.GetUnderline();
        this.fontSize = font.GetSize();
        this.fontItalic = font.IsItalic();
        this.fontName = font.GetName();
        this.fontStrikethrough = font.IsStrikethrough();
        double num2;
        double num3;
        this.MeasureString(UIElementKind.Cell, this.GetEightDigitSample(), font, out num2, out num3);
        num = num2;
        this.MeasureString(UIElementKind.Cell, this.GetSevenDigitSample(), font, out num2, out num3);
        // The seven-digit sample is one digit shorter, so the difference is one digit's width
        // without the padding: 61 and 54 pixels give 7.
        this.digitWidth = num - num2;
        this.MeasureString(UIElementKind.Cell, this.GetOneDigitSample(), font, out num2, out num3);
        // Whatever the one-digit sample measures beyond a bare digit counts as padding: 12 pixels
        // against a digit width of 7 gives 5.
        this.digitPadding = num2 - this.digitWidth;
        // MeasureHeight's result is treated as twips and converted to pixels on the Y axis.
        this.defaultRowHeight = this.TwipsToPixelsY(this.MeasureHeight(UIElementKind.숨, font));
        // 0.00390625 is 1/256, so one column unit is 1/256 of a digit width.
        this.columnUnitToPixel = 0.00390625 * this.digitWidth;
        this.pixelToColumnUnit = 256.0 / this.digitWidth;
        this.inverseDigitWidth = 1.0 / this.digitWidth;
        this.columnDigitWidth = this.digitWidth;
        this.columnUnitToPoint = this.columnUnitToPixel * 72.0 / dpiX;
        this.pointToColumnUnit = this.pixelToColumnUnit * dpiX / 72.0;
        // The eight-digit width plus 1.5 points in pixels becomes the standard width. At 96 dpi
        // and 100%, 61 pixels gives 61 + 2 = 63 pixels, and 63 * 256 / 7 rounds to 2304 units.
        this.standardColumnWidth = this.PixelsToColumnUnits(num + this.pointToPixelX * 1.5);
    }
    
    /// <summary>
    /// Sets up the device from the sheet's default font through the abstract InitializeDevice, and
    /// only then lets the sheet apply its zoom state to the device.
    /// </summary>
    internal void Initialize(Worksheet sheet, bool wideDigits, int zoom)
    {
        this.InitializeDevice(sheet.GetWorkbookSet(), sheet.ckd.GetDefaultFont(), wideDigits, zoom);
        sheet.ApplyZoomState(this);
    }
    
    /// <summary>
    /// The next GetCache after this creates a new transform.
    /// </summary>
    internal virtual void ClearCache()
    {
        if (this.cache != null)
        {
            this.cache.Dispose();
            this.cache = null;
        }
    }
    
    /// <summary>
    /// True only when wideDigits, zoom and the font's size, name, bold, underline, italic and
    /// strikethrough all equal the values Initialize recorded; DPI is not compared.
    /// </summary>
    internal bool Matches(bool wideDigits, int zoom, FontRecord font)
    {
        return this.wideDigits == wideDigits && this.zoom == zoom && this.fontSize == font.GetSize() && this.fontName.Equals(font.GetName()) && this.fontBold == font.IsBold() && this.fontUnderline == (int)font.GetUnderline() && this.fontItalic == font.IsItalic() && this.fontStrikethrough == font.IsStrikethrough();
    }
    
    internal void ApplyRotation(double angle, ref double width, ref double height)
    {
        // Rotates only for a nonzero angle within -90..90 with positive width and height. Anything
        // else, including 255, leaves the size unchanged.
        if (angle != 0.0 && angle >= -90.0 && angle <= 90.0 && width > 0.0 && height > 0.0)
        {
            this.RotateExtent(angle, ref width, ref height);
        }
    }
    
    /// <summary>
    /// Transform keeps the sine and cosine of the last angle, so a repeated angle skips the trig
    /// calls.
    /// </summary>
    internal void RotateExtent(double angle, ref double width, ref double height)
    {
        this.Transform.SetAngle(angle);
        this.Transform.GetRotatedSize(ref width, ref height);
    }
    
    /// <summary>
    /// The font's attached data is reused only when it was built for this zoom scale and dpiY, is a
    /// DeviceFontData, and its appearance matches the shared descriptor's current appearance.
    /// Otherwise the old data is released and a new DeviceFontData for this device replaces it on
    /// the font.
    /// </summary>
    internal FontInfo GetCachedFont(FontRecord font)
    {
        FontRenderData cached = font.GetExtraData();
        if (cached != null)
        {
            if (cached.ZoomScale == this.GetZoomScale() && cached.DpiY == this.GetDpiY())
            {
                DeviceFontData fontCache = cached as DeviceFontData;
                if (fontCache != null)
                {
                    FontInfo result = fontCache.GetFont();
                    if (result.Appearance == this.GetFontDescriptor().appearance)
                    {
                        return result;
                    }
                }
            }
            // Reached on any mismatch, including attached data of a different type.
            cached.Release();
        }
        DeviceFontData created = new DeviceFontData(this, font);
        font.SetExtraData(created);
        return created.GetFont();
    }
    
    internal FontInfo GetFont(TextElementRun source)
    {
        return this.GetFont(source.GetFontName(), source.GetFontStyle(), source.GetFontSize());
    }
    
    internal FontInfo GetFont(string family, FontStyleFlags style, double size)
    {
        // Size arrives in points; the descriptor receives both the zoomed pixel size and the point
        // size, so 10 points at 96 dpi and 100% becomes 13.33 pixels.
        double num = size * this.pointToPixelY;
        this.GetFontDescriptor().Set(this.GetWorkbookSet().GetLocale(), family, style, num, size);
        return this.BuildTextShape(this.GetFontDescriptor());
    }
    
    /// <summary>
    /// The base returns null; an override supplies the actual font.
    /// </summary>
    internal virtual FontInfo BuildTextShape(FontProperties descriptor)
    {
        return null;
    }
    
    internal FontManager GetLabel(string family, FontStyleFlags style)
    {
        // Label lookups use a unit size of 1 for both pixels and points.
        this.GetFontDescriptor().Set(this.GetWorkbookSet().GetLocale(), family, style, 1.0, 1.0);
        return this.BuildLabel(this.GetFontDescriptor());
    }
    
    internal virtual FontManager BuildLabel(FontProperties descriptor)
    {
        return null;
    }
    
    internal void MeasureCell(CellColumn area, ref CellColumn.CellCursor cursor, CellFormat format, NumberFormat formatter, int wrapWidth, out double width, out double height, bool forDisplay)
    {
        CalcEngine.CompilerState compilerState = area.Calculator().GetFrame();
        // PushSlot and PopSlot bracket the measurement around the value taken from the compiler state.
        compilerState.state.PushSlot();
        FormulaCore.CalcValue value = (FormulaCore.CalcValue)compilerState.state.ActiveSegment;
        this.MeasureCell(area, ref cursor, format, formatter, value, wrapWidth, out width, out height, forDisplay);
        compilerState.state.PopSlot();
    }
    
    /// <summary>
    /// Empties the shared output text, writes the cell value and formats it unless the value is
    /// empty. It then picks a measurer: rich-text runs if the cell has runs that still match the
    /// formatted text, stacked measuring for orientation 255, and otherwise wrapped measuring
    /// followed by rotation.
    /// </summary>
    internal virtual void MeasureCell(CellColumn area, ref CellColumn.CellCursor cursor, CellFormat format, NumberFormat formatter, FormulaCore.CalcValue value, int wrapWidth, out double width, out double height, bool forDisplay)
    {
        FontRecord font = format.Font();
        Worksheet sheet = area.Context;
        Workbook workbook = sheet.GetWorkbook();
        꼖 workbookSet = workbook.workbookSet;
        workbookSet.formatOutput.text.Resize(0);
        EscapedNameBuffer.NameEntry[] runs = null;
        // 255 selects stacked text; other values are used as rotation angles.
        int orientation = format.TextRotation();
        area.Segments.Storage[cursor.SegmentIndex].WriteValue(area, cursor.Row, value, forDisplay);
        NumberFormat.FormatContext flags;
        // Formatting is skipped for an empty value, so the measured text is whatever the
        // shared buffer holds after 윛(0).
        if (!value.IsEmpty())
        {
            flags = 0;
            if (workbook.Date1904)
            {
                flags |= NumberFormat.FormatContext.Date1904;
            }
            // Stacked text omits padding; every other orientation tracks it.
            if (orientation != 255)
            {
                flags |= NumberFormat.FormatContext.TrackPadding;
            }
            else
            {
                flags |= NumberFormat.FormatContext.OmitPadding;
            }
            formatter.FormatValue(workbook, value, ref workbookSet.formatOutput, flags, 11, sheet.GetWindowInfo().DisplayZeros);
            if (value.IsTextValue())
            {
                runs = area.Segments.Storage[cursor.SegmentIndex].GetNameEntries(area, cursor.Row);
                // Runs are kept only if the formatted text equals the value's own text; otherwise
                // the plain string path is used.
                if (runs != null && !workbookSet.formatOutput.text.TextEquals(ref value.dnp))
                {
                    runs = null;
                }
            }
        }
        // An empty run array is measured as plain text.
        if (runs != null && runs.Length != 0)
        {
            this.MeasureRichText(UIElementKind.Cell, runs, ref workbookSet.formatOutput.text, font, orientation, wrapWidth, out width, out height);
            return;
        }
        string text = workbookSet.formatOutput.text.ToString();
        if (orientation == 255)
        {
            this.MeasureStackedString(UIElementKind.Cell, text, font, out width, out height);
            return;
        }
        this.MeasureWrappedString(UIElementKind.Cell, text, font, wrapWidth, out width, out height);
        // Only the wrapped path is rotated here. Rich text receives the orientation through
        // MeasureRichText instead, and stacked text is not rotated.
        this.ApplyRotation(orientation, ref width, ref height);
    }
    
    /// <summary>
    /// The first run's font serves as the base font, so the body must yield at least one run.
    /// </summary>
    internal void MeasureTextBody(TextBody body, double wrapWidth, out double width, out double height)
    {
        EscapedNameBuffer buffer;
        EscapedNameBuffer.NameEntry[] runs;
        body.GetRichText(out buffer, out runs);
        FontRecord font = runs[0].GetFont();
        int orientation = ShapeUtilities.ToTextRotation(body.Orientation);
        this.MeasureRichText(UIElementKind.ShapeText, runs, ref buffer, font, orientation, wrapWidth, out width, out height);
    }
    
    /// <summary>
    /// A null canvas yields the shared ShapeGeometry.Empty rather than null.
    /// </summary>
    internal ShapeGeometry CreateOutline(ShapeCanvas canvas, bool hasFill, bool hasLine)
    {
        if (canvas != null)
        {
            return new ShapeGeometry(canvas, hasFill, hasLine);
        }
        return ShapeGeometry.Empty;
    }
    
    /// <summary>
    /// Same as the overload above, but with a separate canvas for the line; a null main canvas
    /// still yields ShapeGeometry.Empty even when lineCanvas is set.
    /// </summary>
    internal ShapeGeometry CreateOutline(ShapeCanvas canvas, ShapeCanvas lineCanvas, bool hasFill)
    {
        if (canvas != null)
        {
            return new ShapeGeometry(canvas, lineCanvas, hasFill);
        }
        return ShapeGeometry.Empty;
    }
    
    /// <summary>
    /// Every caller receives the same instance, so a transform fetched earlier changes under its
    /// holder whenever GetCache runs again.
    /// </summary>
    internal GraphicsTransform GetCache()
    {
        if (this.cache == null)
        {
            this.cache = this.CreateCache();
        }
        // Reset runs on every fetch, not only when the cache is created.
        this.cache.Reset();
        return this.cache;
    }
    
    /// <summary>
    /// Resets the shared transform, then rotates it by angle about the centre of bounds.
    /// </summary>
    internal GraphicsTransform GetCache(double angle, FloatRect bounds)
    {
        GraphicsTransform result = this.GetCache();
        result.RotateAtCenter(angle, bounds);
        return result;
    }
    
    /// <summary>
    /// Puts each of the first count characters on its own line, joined by CRLF, and adds one more
    /// CRLF after the last when trailingBreak is set. For example, "abc" with count 3 and no
    /// trailing break gives a, b and c on three lines. A count of zero or less returns text
    /// unchanged.
    /// </summary>
    internal string StackCharacters(string text, int count, bool trailingBreak)
    {
        if (count > 0)
        {
            // Each character takes up to three slots (itself plus CR and LF), and the clamp keeps
            // count * 3 at most 2147483643, inside the int range.
            if (count > 715827881)
            {
                count = 715827881;
            }
            int capacity = count * 3;
            if (this.lineBuilder == null)
            {
                this.lineBuilder = new StringBuilder(capacity);
            }
            else
            {
                this.lineBuilder.Length = 0;
                if (this.lineBuilder.Capacity < capacity)
                {
                    this.lineBuilder.Capacity = capacity;
                }
            }
            for (int i = 0; i < count; i++)
            {
                this.lineBuilder.Append(text[i]);
                if (trailingBreak || i < count - 1)
                {
                    this.lineBuilder.Append("\r\n");
                }
            }
            text = this.lineBuilder.ToString();
        }
        return text;
    }
    
    /// <summary>
    /// When no handler is installed, the command manager from GetWorkbookSet(), if there is one, is
    /// asked to set one up. If none is installed after that, a default ImageHandler is created. The
    /// result is stored statically and shared by every device until ResetImageHandler clears it.
    /// </summary>
    internal virtual ImageHandler GetImageHandler()
    {
        if (RenderDevice.imageHandler == null)
        {
            var commandManager = this.GetWorkbookSet().GetCommandManager();
            if (commandManager != null)
            {
                commandManager.SetupImageHandler();
            }
        }
        if (RenderDevice.imageHandler == null)
        {
            RenderDevice.imageHandler = new ImageHandler();
        }
        return RenderDevice.imageHandler;
    }
    
    /// <summary>
    /// After this, the next GetImageHandler repeats the setup.
    /// </summary>
    internal static void ResetImageHandler()
    {
        RenderDevice.imageHandler = null;
    }
    
    internal static void SetImageHandler(ImageHandler handler)
    {
        RenderDevice.imageHandler = handler;
    }
    
    internal virtual int GetKnownColorArgb(Color.KnownColor knownColor)
    {
        return Color.KnownColors.GetArgb(knownColor);
    }
    
    internal virtual void Flush()
    {
    }
    
    /// <summary>
    /// Rounds to whole pixels: 2304 units with a digit width of 7 gives 63.
    /// </summary>
    internal int ColumnUnitsToPixels(int units)
    {
        return (int)Math.Round((double)units * this.columnUnitToPixel);
    }
    
    internal double ColumnUnitsToPixelsExact(double units)
    {
        return units * this.columnUnitToPixel;
    }
    
    /// <summary>
    /// Leaves room for the digits of the largest row: 3 digits below 999, plus one more at each of
    /// 999, 9999, 99999 and 999999, up to 7. The width is digits * digitWidth plus padding, rounded
    /// up, and the product is halved with wide digits because digitWidth then spans two digits.
    /// Example: maxRow 1048575 with digit width 7 and padding 5 gives 7 * 7 + 5 = 54.
    /// </summary>
    internal int GetRowHeaderWidth(int maxRow)
    {
        int num = 3;
        if (maxRow >= 999)
        {
            num = 4;
            if (maxRow >= 9999)
            {
                num = 5;
                if (maxRow >= 99999)
                {
                    num = 6;
                    if (maxRow >= 999999)
                    {
                        num = 7;
                    }
                }
            }
        }
        double value = (double)num * this.digitWidth;
        if (this.wideDigits)
        {
            value *= 0.5;
        }
        return (int)Math.Ceiling(value + this.digitPadding);
    }
    
    /// <summary>
    /// Both offsets are measured from the left edge of firstColumn and truncated toward zero.
    /// </summary>
    internal void GetColumnSpan(Worksheet sheet, int firstColumn, double start, double end, out int startOffset, out int endOffset)
    {
        double num = this.ColumnStart(sheet, firstColumn);
        startOffset = (int)(this.ColumnPosition(sheet, start) - num);
        endOffset = (int)(this.ColumnPosition(sheet, end) - num);
    }
    
    internal int GetColumnOffset(Worksheet sheet, int firstColumn, double position)
    {
        double num = this.ColumnStart(sheet, firstColumn);
        return (int)(this.ColumnPosition(sheet, position) - num);
    }
    
    internal void GetRowSpan(Worksheet sheet, int firstRow, double start, double end, out int startOffset, out int endOffset)
    {
        double num = this.RowStart(sheet, firstRow);
        startOffset = (int)(this.RowPosition(sheet, start) - num);
        endOffset = (int)(this.RowPosition(sheet, end) - num);
    }
    
    internal int GetRowOffset(Worksheet sheet, int firstRow, double position)
    {
        double num = this.RowStart(sheet, firstRow);
        return (int)(this.RowPosition(sheet, position) - num);
    }
    
    /// <summary>
    /// The integer part selects whole columns, whose widths are summed from column 0. The fraction
    /// adds that share of the next column's width, rounded. With 64-pixel columns, 2.5 gives 128 +
    /// 32 = 160, and 0.0 gives 0.
    /// </summary>
    internal double ColumnPosition(Worksheet sheet, double column)
    {
        int num = (int)column;
        column -= (double)num;
        double num2 = 0.0;
        if (num != 0)
        {
            関.쓼(num - 1);
            num2 = sheet.GetColumnsWidthPixels(this, 0, num - 1);
        }
        if (column != 0.0)
        {
            関.쓼(num);
            num2 += Math.Round(sheet.GetColumnWidthPixels(this, num) * column);
        }
        return num2;
    }
    
    /// <summary>
    /// Left edge of the column in pixels: the summed widths of columns 0 to column - 1, or 0 for
    /// column 0.
    /// </summary>
    internal double ColumnStart(Worksheet sheet, int column)
    {
        if (column == 0)
        {
            return 0.0;
        }
        return sheet.GetColumnsWidthPixels(this, 0, column - 1);
    }
    
    /// <summary>
    /// Works like ColumnPosition, using rows and heights.
    /// </summary>
    internal double RowPosition(Worksheet sheet, double row)
    {
        int num = (int)row;
        row -= (double)num;
        double num2 = 0.0;
        if (num != 0)
        {
            関.윛(num - 1);
            num2 = sheet.GetRowsHeightPixels(this, 0, num - 1);
        }
        if (row != 0.0)
        {
            関.윛(num);
            num2 += Math.Round(sheet.GetRowHeightPixels(this, num) * row);
        }
        return num2;
    }
    
    internal double RowStart(Worksheet sheet, int row)
    {
        if (row == 0)
        {
            return 0.0;
        }
        return sheet.GetRowsHeightPixels(this, 0, row - 1);
    }
    
    internal double PixelToRow(Worksheet sheet, double pixel)
    {
        return sheet.HeightToRow(this, pixel);
    }
    
    /// <summary>
    /// offset is relative to the top of firstRow, so the row start is added before the sheet
    /// lookup.
    /// </summary>
    internal double PixelToRow(Worksheet sheet, int firstRow, double offset)
    {
        return this.PixelToRow(sheet, offset + this.RowStart(sheet, firstRow));
    }
    
    internal double PixelToColumn(Worksheet sheet, double pixel)
    {
        return sheet.GetColumnFromPixels(this, pixel);
    }
    
    internal double PixelToColumn(Worksheet sheet, int firstColumn, double offset)
    {
        return this.PixelToColumn(sheet, offset + this.ColumnStart(sheet, firstColumn));
    }
    
    /// <summary>
    /// No rounding to whole pixels or twips is applied on the way.
    /// </summary>
    internal double ColumnUnitsToPoints(int units)
    {
        return (double)units * this.columnUnitToPixel * this.pixelToPointX;
    }
    
    /// <summary>
    /// Inverse of CharactersToColumnUnits. Padding and one point are removed before dividing by the
    /// digit width, and the result is rounded to two decimals; widths not larger than that padding
    /// count as zero characters.
    /// </summary>
    internal double ColumnUnitsToCharacters(int units)
    {
        double num = (double)units * this.columnUnitToPixel;
        if (num > this.digitPadding + this.pointToPixelX)
        {
            return Math.Round((num - (this.digitPadding + this.pointToPixelX)) * this.inverseDigitWidth, 2);
        }
        return 0.0;
    }
    
    internal int PixelsToColumnUnits(double pixels)
    {
        return (int)Math.Round(pixels * this.pixelToColumnUnit);
    }
    
    /// <summary>
    /// Converts pixels to points with zoom, then to 20 twips per point: 10 pixels at 96 dpi and
    /// 100% is 7.5 points, or 150 twips.
    /// </summary>
    internal int PixelsToTwipsX(int pixels)
    {
        return (int)Math.Round((double)pixels * this.pixelToPointX * 20.0);
    }
    
    internal int PixelsToTwipsY(int pixels)
    {
        return (int)Math.Round((double)pixels * this.pixelToPointY * 20.0);
    }
    
    internal int PixelsToTwipsY(double pixels)
    {
        return (int)Math.Round(pixels * this.pixelToPointY * 20.0);
    }
    
    /// <summary>
    /// Snaps to whole pixels first, so the twips land on a pixel boundary: 10 points at 96 dpi and
    /// 100% is 13.33, which rounds to 13 pixels, 9.75 points, 195 twips.
    /// </summary>
    internal int PointsToTwipsX(double points)
    {
        return (int)Math.Round(Math.Round(points * this.pointToPixelX) * this.pixelToPointX * 20.0);
    }
    
    internal int PointsToTwipsY(double points)
    {
        return (int)Math.Round(Math.Round(points * this.pointToPixelY) * this.pixelToPointY * 20.0);
    }
    
    internal int TwipsToPixelsX(int twips)
    {
        // 0.05 turns twips into points before the zoomed point-to-pixel factor is applied.
        return (int)Math.Round((double)twips * 0.05 * this.pointToPixelX);
    }
    
    internal int TwipsToPixelsY(int twips)
    {
        return (int)Math.Round((double)twips * this.twipToPixelY);
    }
    
    /// <summary>
    /// Scales by dpiX / 96 without zoom: 10 at 144 dpi gives 15.
    /// </summary>
    internal int ScaleToDpiX(int value)
    {
        return (int)Math.Round((double)value * this.dpiScaleX);
    }
    
    /// <summary>
    /// Uses the raw DPI, so zoom has no effect here.
    /// </summary>
    internal int TwipsToDeviceX(int twips)
    {
        return (int)Math.Round((double)twips * this.twipToDeviceX);
    }
    
    internal int TwipsToDeviceY(int twips)
    {
        return (int)Math.Round((double)twips * this.twipToDeviceY);
    }
    
    /// <summary>
    /// A plain 1/20 point per twip; the X and Y versions are identical.
    /// </summary>
    internal double TwipsToPointsX(int twips)
    {
        return (double)twips * 0.05;
    }
    
    internal double TwipsToPointsY(int twips)
    {
        return (double)twips * 0.05;
    }
    
    /// <summary>
    /// Zero characters map to zero units; otherwise the padding and one point are added before
    /// converting. For example, 8.43 characters with digit width 7 and padding 5 at 96 dpi and 100%
    /// gives about 65.34 pixels, or 2390 units.
    /// </summary>
    internal int CharactersToColumnUnits(double characters)
    {
        if (characters != 0.0)
        {
            return (int)Math.Round((characters * this.columnDigitWidth + (this.digitPadding + this.pointToPixelX)) * this.pixelToColumnUnit);
        }
        return 0;
    }
    
    /// <summary>
    /// Going through twips rounds the result to a twentieth of a point.
    /// </summary>
    internal double PixelsToPointsX(int pixels)
    {
        return this.TwipsToPointsX(this.PixelsToTwipsX(pixels));
    }
    
    internal double PixelsToPointsY(int pixels)
    {
        return this.TwipsToPointsY(this.PixelsToTwipsY(pixels));
    }
    
    /// <summary>
    /// Rounds to column units before turning units into characters.
    /// </summary>
    internal double PixelsToCharacters(int pixels)
    {
        return this.ColumnUnitsToCharacters(this.PixelsToColumnUnits(pixels));
    }
    
    /// <summary>
    /// Passes through twips, so the points are first snapped to a whole-pixel boundary.
    /// </summary>
    internal int PointsToPixelsX(double points)
    {
        return this.TwipsToPixelsX(this.PointsToTwipsX(points));
    }
    
    internal int PointsToPixelsY(double points)
    {
        return this.TwipsToPixelsY(this.PointsToTwipsY(points));
    }
}
