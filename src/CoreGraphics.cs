/*
 * Converts between the units a spreadsheet view uses (twips, points, screen pixels, column width
 * units and character counts) for one zoom level, resolution and default font, and measures cell
 * text through abstract methods a concrete renderer supplies. Init stores the resolution, applies
 * the zoom through SetZoom, then measures sample digit strings in the default font to derive a
 * digit width and a padding width. Every width-unit and character conversion builds on those two
 * values, so Init must run before any conversion is used. Column and row positions are fractional
 * indices, turned into pixels by summing the sheet's column widths or row heights. One lazily
 * created matrix and one font descriptor are reused across calls, and image metrics are held in a
 * static field.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Subclasses supply measurement, paths, images, matrices and printer settings; this base class
/// holds only the unit state that Init and SetZoom derive.
/// </summary>
internal abstract class CoreGraphics {
	private sg_졇 workbookSet;
	/// <summary>
	/// Fixed at construction and read back through DrawingSurface.GetFlag.
	/// </summary>
	internal readonly bool flag;
	private sg_즆 fontDescriptor = new sg_즆();
	private sg_쩁 matrix;
	/// <summary>
	/// Read by RotateSize but never assigned in this class, so it must be set before any rotated
	/// measurement.
	/// </summary>
	protected sg_뺽 sizeRotator;
	/// <summary>
	/// Height of the default font in pixels at the zoom in effect when Init ran.
	/// </summary>
	private int defaultFontHeight;
	/// <summary>
	/// Extra pixels a measured string carries beyond its digits, found by Init as the width of one
	/// zero minus digitWidth.
	/// </summary>
	private double charPadding;
	/// <summary>
	/// Pixel width of one digit, found by Init as the eight-zero sample width minus the seven-zero
	/// sample width.
	/// </summary>
	private double digitWidth;
	private int defaultColumnWidth;
	private bool fontBold;
	private int fontUnderline;
	private int fontSize;
	private bool fontItalic;
	private string fontName;
	private bool fontStrikethrough;
	private bool displayFormulas;
	/// <summary>
	/// A width unit is 1/256 of digitWidth (0.00390625 = 1/256), so with a 7 px digit one unit is
	/// 7/256 px.
	/// </summary>
	private double pixelsPerWidthUnit;
	private double pointsPerWidthUnit;
	private double zoomedPixelsPerTwip;
	private double zoomedPointsPerTwip;
	private double widthUnitsPerPixel;
	private double widthUnitsPerPoint;
	private double twipsPerZoom;
	private double pointsPerPixelX;
	private double pixelsPerPointX;
	private double pointsPerPixelY;
	private double pixelsPerPointY;
	private double pixelsPerTwipY;
	private double dpiScaleX;
	private double unzoomedPixelsPerTwipX;
	private double unzoomedPixelsPerTwipY;
	private double inverseZoom;
	private double inverseDigitWidth;
	private double characterWidth;
	private double dpiX;
	private double dpiY;
	/// <summary>
	/// Zoom as a percentage; 100 means unscaled.
	/// </summary>
	private int zoom;
	/// <summary>
	/// Shared by every instance and filled lazily by GetImageMetrics.
	/// </summary>
	private static ImageMetrics imageMetrics;
	protected CoreGraphics(bool flag)
	{
		this.flag = flag;
	}

	[SpecialName]
	internal bool GetDisplayFormulas()
	{
		return this.displayFormulas;
	}

	[SpecialName]
	internal int GetDefaultFontHeight()
	{
		return this.defaultFontHeight;
	}

	[SpecialName]
	internal int GetDefaultColumnWidth()
	{
		return this.defaultColumnWidth;
	}

	[SpecialName]
	internal double GetDpiX()
	{
		return this.dpiX;
	}

	[SpecialName]
	internal double GetDpiY()
	{
		return this.dpiY;
	}

	[SpecialName]
	internal sg_즆 GetFontDescriptor()
	{
		return this.fontDescriptor;
	}

	/// <summary>
	/// With displayFormulas set, each sample holds twice as many zeros, so the digit width Init
	/// derives spans two digits; GetRowHeaderWidth halves it back.
	/// </summary>
	[SpecialName]
	internal string GetEightDigitSample()
	{
		string text = "00000000";
		if (this.displayFormulas)
		{
			text += "00000000";
		}
		return text;
	}

	[SpecialName]
	internal string GetSevenDigitSample()
	{
		string text = "0000000";
		if (this.displayFormulas)
		{
			text += "0000000";
		}
		return text;
	}

	[SpecialName]
	internal string GetOneDigitSample()
	{
		string text = "0";
		if (this.displayFormulas)
		{
			text += "0";
		}
		return text;
	}

	[SpecialName]
	internal double GetZoomedPointsPerTwip()
	{
		return this.zoomedPointsPerTwip;
	}

	[SpecialName]
	internal sg_졇 GetWorkbookSet()
	{
		return this.workbookSet;
	}

	[SpecialName]
	internal int GetZoom()
	{
		return this.zoom;
	}

	/// <summary>
	/// Recomputes the zoom-dependent factors only when the value changes; the constants fold in 72
	/// points and 1440 twips per inch. At 96 dpi and zoom 100: pointsPerPixel = 7200 / 9600 = 0.75,
	/// pixelsPerPoint ≈ 1.333, pixelsPerTwipY = 9600 / 144000 = 1/15, zoomedPointsPerTwip = 0.05.
	/// </summary>
	[SpecialName]
	internal void SetZoom(int value)
	{
		if (this.zoom != value)
		{
			this.zoom = value;
			this.inverseZoom = 100.0 / (double)this.zoom;
			this.pointsPerPixelY = 7200.0 / (this.dpiY * (double)this.zoom);
			this.pixelsPerPointY = 1.0 / this.pointsPerPixelY;
			this.pixelsPerTwipY = this.dpiY * (double)this.zoom / 144000.0;
			this.zoomedPointsPerTwip = (double)this.zoom / 2000.0;
			this.zoomedPixelsPerTwip = this.zoomedPointsPerTwip * this.dpiY / 72.0;
			this.twipsPerZoom = 2000.0 / (double)this.zoom;
			this.pointsPerPixelX = 7200.0 / (this.dpiX * (double)this.zoom);
			this.pixelsPerPointX = 1.0 / this.pointsPerPixelX;
		}
	}

	/// <summary>
	/// SetZoom must run before the measurements, because TwipsToPixelsY and pixelsPerPointX feed
	/// defaultFontHeight and defaultColumnWidth.
	/// </summary>
	internal virtual void Init(sg_졇 workbookSet, sg_쓸 defaultFont, bool displayFormulas, int zoom, double dpiX, double dpiY)
	{
		this.workbookSet = workbookSet;
		this.displayFormulas = displayFormulas;
		this.dpiX = dpiX;
		this.dpiY = dpiY;
		// Clearing zoom first makes SetZoom's change check succeed, so the zoom factors are
		// recomputed even when the same nonzero zoom is passed again.
		this.zoom = 0;
		// Unzoomed factors depend only on resolution: 96 dpi gives a scale of 1 and 96 / 1440 =
		// 1/15 pixel per twip.
		this.dpiScaleX = dpiX / 96.0;
		this.unzoomedPixelsPerTwipX = dpiX / 1440.0;
		this.unzoomedPixelsPerTwipY = dpiY / 1440.0;
		this.SetZoom(zoom);
		double num = 0.0;
		// A missing default font is replaced by a new font built for the workbook set.
		if (defaultFont == null)
		{
			defaultFont = new sg_쓸(workbookSet);
		}
		// These six values are stored so that Matches can later compare another font against them.
		this.fontBold = defaultFont.쀝();
		this.fontUnderline = defaultFont.쀒();
		this.fontSize = defaultFont.뿼();
		this.fontItalic = defaultFont.뿱();
		this.fontName = defaultFont.뿦();
		this.fontStrikethrough = defaultFont.뾯();
		double width;
		double height;
		// Subtracting the width of seven zeros from the width of eight isolates one digit and
		// cancels the fixed padding; one zero minus that digit gives the padding. For example, 61,
		// 54 and 12 px give digitWidth 7 and charPadding 5.
		this.MeasureString(sg_쥏.뼶, this.GetEightDigitSample(), defaultFont, out width, out height);
		num = width;
		this.MeasureString(sg_쥏.뼶, this.GetSevenDigitSample(), defaultFont, out width, out height);
		this.digitWidth = num - width;
		this.MeasureString(sg_쥏.뼶, this.GetOneDigitSample(), defaultFont, out width, out height);
		this.charPadding = width - this.digitWidth;
		// GetFontHeight yields twips here, which are converted to pixels at the current zoom.
		this.defaultFontHeight = this.TwipsToPixelsY(this.GetFontHeight(sg_쥏.빥, defaultFont));
		this.pixelsPerWidthUnit = 0.00390625 * this.digitWidth;
		this.widthUnitsPerPixel = 256.0 / this.digitWidth;
		this.inverseDigitWidth = 1.0 / this.digitWidth;
		this.characterWidth = this.digitWidth;
		this.pointsPerWidthUnit = this.pixelsPerWidthUnit * 72.0 / dpiX;
		this.widthUnitsPerPoint = this.widthUnitsPerPixel * dpiX / 72.0;
		// The default column fits the eight-digit sample plus 1.5 points: 61 px + 1.5 × 1.333 = 63
		// px, and round(63 × 256 / 7) = 2304 units.
		this.defaultColumnWidth = this.PixelsToWidthUnits(num + this.pixelsPerPointX * 1.5);
	}

	/// <summary>
	/// Initializes from the sheet's workbook set and default font through the four-argument Init,
	/// then passes this instance to the sheet through 븹.
	/// </summary>
	internal void Attach(sg_썀 sheet, bool displayFormulas, int zoom)
	{
		this.Init(sheet.섚(), sheet.bvi.쁔(), displayFormulas, zoom);
		sheet.븹(this);
	}

	/// <summary>
	/// After the matrix is disposed, the next GetMatrix call creates a new one.
	/// </summary>
	internal virtual void ReleaseResources()
	{
		if (this.matrix != null)
		{
			this.matrix.Dispose();
			this.matrix = null;
		}
	}

	/// <summary>
	/// Returns true only when the display mode, the zoom and all six font properties equal those
	/// captured by Init, so that the derived metrics still apply to that font.
	/// </summary>
	internal bool Matches(bool displayFormulas, int zoom, sg_쓸 font)
	{
		return this.displayFormulas == displayFormulas && this.zoom == zoom && this.fontSize == font.뿼() && this.fontName.Equals(font.뿦()) && this.fontBold == font.쀝() && this.fontUnderline == font.쀒() && this.fontItalic == font.뿱() && this.fontStrikethrough == font.뾯();
	}

	/// <summary>
	/// Rotates only for a nonzero angle within -90..90 degrees and a positive width and height. Any
	/// other value, such as the 255 that MeasureCell handles separately, leaves the size unchanged.
	/// </summary>
	internal void ApplyOrientation(double angle, ref double width, ref double height)
	{
		if (angle != 0.0 && angle >= -90.0 && angle <= 90.0 && width > 0.0 && height > 0.0)
		{
			this.RotateSize(angle, ref width, ref height);
		}
	}

	/// <summary>
	/// Sets the angle on sizeRotator first, then transforms width and height in place.
	/// </summary>
	internal void RotateSize(double angle, ref double width, ref double height)
	{
		this.sizeRotator.븹(angle);
		this.sizeRotator.븹(ref width, ref height);
	}

	/// <summary>
	/// Reuses the font's cached object only if it was built for the current zoomed points per twip
	/// and dpiY, is an sg_켽, and its font's 빏() matches the descriptor's 빰. Otherwise 쥄() is called
	/// on the stale entry, and a new sg_켽 is created and stored on the font.
	/// </summary>
	internal sg_켲 GetFont(sg_쓸 font)
	{
		sg_쥻 cached = font.쀇();
		if (cached != null)
		{
			if (cached.븹 == this.GetZoomedPointsPerTwip() && cached.비 == this.GetDpiY())
			{
				sg_켽 cachedFont = cached as sg_켽;
				if (cachedFont != null)
				{
					sg_켲 result = cachedFont.븹();
					if (result.빏() == this.GetFontDescriptor().빰)
					{
						return result;
					}
				}
			}
			cached.쥄();
		}
		sg_켽 created = new sg_켽(this, font);
		font.븹(created);
		return created.븹();
	}

	internal sg_켲 GetFont(sg_즑 fontSpec)
	{
		return this.GetFont(fontSpec.뺑(), fontSpec.빰(), fontSpec.뺆());
	}

	/// <summary>
	/// Converts the point size to pixels at the current zoom: 11 pt at 96 dpi and zoom 100 is about
	/// 14.67 px. The single fontDescriptor is overwritten on every call, so it holds only the
	/// latest request.
	/// </summary>
	internal sg_켲 GetFont(string name, sg_죀 style, double size)
	{
		double pixelSize = size * this.pixelsPerPointY;
		this.GetFontDescriptor().븹(this.GetWorkbookSet().뼕(), name, style, pixelSize, size);
		return this.CreateFont(this.GetFontDescriptor());
	}

	/// <summary>
	/// The base class returns null; a renderer overrides this to build the font.
	/// </summary>
	internal virtual sg_켲 CreateFont(sg_즆 descriptor)
	{
		return null;
	}

	/// <summary>
	/// Fills the descriptor with sizes of 1.0, giving a font that does not depend on size.
	/// </summary>
	internal sg_켜 GetBaseFont(string name, sg_죀 style)
	{
		this.GetFontDescriptor().븹(this.GetWorkbookSet().뼕(), name, style, 1.0, 1.0);
		return this.CreateBaseFont(this.GetFontDescriptor());
	}

	internal virtual sg_켜 CreateBaseFont(sg_즆 descriptor)
	{
		return null;
	}

	/// <summary>
	/// The value borrowed from rr.dnk is used only between the 뼫() and 뾃() calls that surround the
	/// inner measurement.
	/// </summary>
	internal void MeasureCell(sg_쏏 cellTable, ref sg_쏏.qq cell, sg_졝 format, sg_씃 numberFormat, int maxWidth, out double width, out double height, bool recalculate)
	{
		sg_쓌.rr rr = cellTable.뺑().뻴();
		rr.dnk.뼫();
		sg_썋.썷 value = rr.dnk.솈();
		this.MeasureCell(cellTable, ref cell, format, numberFormat, value, maxWidth, out width, out height, recalculate);
		rr.dnk.뾃();
	}

	internal virtual void MeasureCell(sg_쏏 cellTable, ref sg_쏏.qq cell, sg_졝 format, sg_씃 numberFormat, sg_썋.썷 value, int maxWidth, out double width, out double height, bool recalculate)
	{
		sg_쓸 font = format.뿅();
		sg_썀 sheet = cellTable.dfg;
		sg_쌵 workbook = sheet.섥();
		sg_졇 owningSet = workbook.boi;
		// Resets the formatting buffer on the workbook set; it is shared state, so its text is
		// valid only until the next measurement.
		owningSet.eev.뺲.뺲(0);
		sg_잗.ug[] runs = null;
		int nfmtID = format.뽗();
		// The cell is evaluated through its table entry before formatting, so value holds its
		// current result.
		cellTable.dfa.bik[cell.dfk].븹(cellTable, cell.dfi, value, recalculate);
		if (!value.뼠())
		{
			// The 1904 date system adds one flag, and orientation 255 selects a different flag
			// from every other value.
			sg_씃.sx options = 0;
			if (workbook.get_Date1904())
			{
				options |= sg_씃.sx.븹;
			}
			if (nfmtID != 255)
			{
				options |= sg_씃.sx.비;
			}
			else
			{
				options |= sg_씃.sx.빏;
			}
			// Formats the value into the shared buffer, passing 11 and the sheet's DisplayZeros
			// setting.
			numberFormat.븹(workbook, value, ref owningSet.eev, options, 11, sheet.섻().get_DisplayZeros());
			if (value.뻞())
			{
				runs = cellTable.dfa.bik[cell.dfk].뺑(cellTable, cell.dfi);
				// Rich runs are kept only when the buffer's 븹 accepts value.cvh; otherwise the
				// plain text is measured.
				if (runs != null && !owningSet.eev.뺲.븹(ref value.cvh))
				{
					runs = null;
				}
			}
		}
		// Rich runs take precedence. Otherwise a value of 255 measures vertical text, and any
		// other value wraps within maxWidth and then rotates by that value as degrees.
		if (runs != null && runs.Length != 0)
		{
			this.MeasureRuns(sg_쥏.뼶, runs, ref owningSet.eev.뺲, font, nfmtID, maxWidth, out width, out height);
			return;
		}
		string text = owningSet.eev.뺲.ToString();
		if (nfmtID == 255)
		{
			this.MeasureVerticalString(sg_쥏.뼶, text, font, out width, out height);
			return;
		}
		this.MeasureWrappedString(sg_쥏.뼶, text, font, (double)maxWidth, out width, out height);
		this.ApplyOrientation((double)nfmtID, ref width, ref height);
	}

	/// <summary>
	/// runs[0] supplies the base font, so at least one run is required. The frame's alignment,
	/// mapped through sg_쭟.븹, fills the orientation slot of MeasureRuns.
	/// </summary>
	internal void MeasureRichText(sg_팱 textFrame, double maxWidth, out double width, out double height)
	{
		sg_잗 text;
		sg_잗.ug[] runs;
		textFrame.븹(out text, out runs);
		sg_쓸 font = runs[0].비();
		int alignment = sg_쭟.븹(textFrame.빻());
		this.MeasureRuns(sg_쥏.뼫, runs, ref text, font, alignment, maxWidth, out width, out height);
	}

	/// <summary>
	/// A null path yields the shared sg_쩌.emi instead of a new object.
	/// </summary>
	internal sg_쩌 CreatePathInfo(GraphicsPath path, bool isClosed, bool isFilled)
	{
		if (path != null)
		{
			return new sg_쩌(path, isClosed, isFilled);
		}
		return sg_쩌.emi;
	}

	internal sg_쩌 CreatePathInfo(GraphicsPath path, GraphicsPath fillPath, bool isFilled)
	{
		if (path != null)
		{
			return new sg_쩌(path, fillPath, isFilled);
		}
		return sg_쩌.emi;
	}

	/// <summary>
	/// One matrix is created lazily and reset on every call, so a matrix returned earlier is
	/// cleared by the next call; use it before requesting another.
	/// </summary>
	internal sg_쩁 GetMatrix()
	{
		if (this.matrix == null)
		{
			this.matrix = this.CreateMatrix();
		}
		this.matrix.Reset();
		return this.matrix;
	}

	internal sg_쩁 GetRotationMatrix(double angle, sg_쪎 bounds)
	{
		sg_쩁 result = this.GetMatrix();
		result.븹(angle, bounds);
		return result;
	}

	/// <summary>
	/// First lets the workbook set's 쀇() object, if present, run InitImageMetrics; if the field is
	/// still unset, a default ImageMetrics is stored and shared from then on.
	/// </summary>
	internal virtual ImageMetrics GetImageMetrics()
	{
		if (CoreGraphics.imageMetrics == null)
		{
			this.GetWorkbookSet().쀇()?.InitImageMetrics();
		}
		if (CoreGraphics.imageMetrics == null)
		{
			CoreGraphics.imageMetrics = new ImageMetrics();
		}
		return CoreGraphics.imageMetrics;
	}

	internal virtual void Refresh()
	{
	}

	/// <summary>
	/// For example, 2304 units × 7/256 px = 63 px.
	/// </summary>
	internal int WidthUnitsToPixels(int widthUnits)
	{
		return (int)Math.Round((double)widthUnits * this.pixelsPerWidthUnit);
	}

	internal double WidthUnitsToPixels(double widthUnits)
	{
		return widthUnits * this.pixelsPerWidthUnit;
	}

	/// <summary>
	/// Uses 3 digits below 999, 4 from 999, and up to 7 from 999999. With 1000 rows, 7 px digits
	/// and 5 px padding: ceil(4 × 7 + 5) = 33 px.
	/// </summary>
	internal int GetRowHeaderWidth(int rowCount)
	{
		int num = 3;
		if (rowCount >= 999)
		{
			num = 4;
			if (rowCount >= 9999)
			{
				num = 5;
				if (rowCount >= 99999)
				{
					num = 6;
					if (rowCount >= 999999)
					{
						num = 7;
					}
				}
			}
		}
		double num2 = (double)num * this.digitWidth;
		if (this.displayFormulas)
		{
			// Undoes the doubled digit width that Init measures in formula mode.
			num2 *= 0.5;
		}
		return (int)Math.Ceiling(num2 + this.charPadding);
	}

	/// <summary>
	/// Both pixel results are measured from the left edge of the given column, not from the sheet
	/// origin.
	/// </summary>
	internal void GetRelativeColumnPixels(sg_썀 sheet, int column, double start, double end, out int startPixels, out int endPixels)
	{
		double num = this.GetColumnOffset(sheet, column);
		startPixels = (int)(this.ColumnPositionToPixels(sheet, start) - num);
		endPixels = (int)(this.ColumnPositionToPixels(sheet, end) - num);
	}

	internal int GetRelativeColumnPixel(sg_썀 sheet, int column, double position)
	{
		double num = this.GetColumnOffset(sheet, column);
		return (int)(this.ColumnPositionToPixels(sheet, position) - num);
	}

	internal void GetRelativeRowPixels(sg_썀 sheet, int row, double start, double end, out int startPixels, out int endPixels)
	{
		double num = this.GetRowOffset(sheet, row);
		startPixels = (int)(this.RowPositionToPixels(sheet, start) - num);
		endPixels = (int)(this.RowPositionToPixels(sheet, end) - num);
	}

	internal int GetRelativeRowPixel(sg_썀 sheet, int row, double position)
	{
		double num = this.GetRowOffset(sheet, row);
		return (int)(this.RowPositionToPixels(sheet, position) - num);
	}

	/// <summary>
	/// The integer part n sums the widths of columns 0..n-1, and the fractional part scales the
	/// width of column n, rounded. With 64 px columns, 2.5 gives 128 + 32 = 160.
	/// </summary>
	internal double ColumnPositionToPixels(sg_썀 sheet, double position)
	{
		int num = (int)position;
		position -= (double)num;
		double num2 = 0.0;
		if (num != 0)
		{
			sg_웆.뺆(num - 1);
			num2 = sheet.븹(this, 0, num - 1);
		}
		if (position != 0.0)
		{
			sg_웆.뺆(num);
			num2 += Math.Round(sheet.븹(this, num) * position);
		}
		return num2;
	}

	/// <summary>
	/// Column 0 starts at 0; any other column starts at the summed widths of the columns before it.
	/// </summary>
	internal double GetColumnOffset(sg_썀 sheet, int column)
	{
		if (column == 0)
		{
			return 0.0;
		}
		return sheet.븹(this, 0, column - 1);
	}

	/// <summary>
	/// Works like ColumnPositionToPixels but sums row heights: with 20 px rows, 3.25 gives 60 + 5 =
	/// 65.
	/// </summary>
	internal double RowPositionToPixels(sg_썀 sheet, double position)
	{
		int num = (int)position;
		position -= (double)num;
		double num2 = 0.0;
		if (num != 0)
		{
			sg_웆.뺧(num - 1);
			num2 = sheet.빏(this, 0, num - 1);
		}
		if (position != 0.0)
		{
			sg_웆.뺧(num);
			num2 += Math.Round(sheet.빚(this, num) * position);
		}
		return num2;
	}

	internal double GetRowOffset(sg_썀 sheet, int row)
	{
		if (row == 0)
		{
			return 0.0;
		}
		return sheet.빏(this, 0, row - 1);
	}

	internal double PixelsToRowPosition(sg_썀 sheet, double pixels)
	{
		return sheet.빏(this, pixels);
	}

	/// <summary>
	/// Adds the row's own offset so that pixels measured from that row map to a sheet position.
	/// </summary>
	internal double RelativePixelsToRowPosition(sg_썀 sheet, int row, double pixels)
	{
		return this.PixelsToRowPosition(sheet, pixels + this.GetRowOffset(sheet, row));
	}

	internal double PixelsToColumnPosition(sg_썀 sheet, double pixels)
	{
		return sheet.븹(this, pixels);
	}

	internal double RelativePixelsToColumnPosition(sg_썀 sheet, int column, double pixels)
	{
		return this.PixelsToColumnPosition(sheet, pixels + this.GetColumnOffset(sheet, column));
	}

	internal double WidthUnitsToPoints(int widthUnits)
	{
		return (double)widthUnits * this.pixelsPerWidthUnit * this.pointsPerPixelX;
	}

	/// <summary>
	/// Subtracts the padding plus one point, then divides by the digit width, rounded to two
	/// decimals: 2304 units = 63 px, (63 − 6.333) / 7 ≈ 8.1. Widths not above padding plus one
	/// point return 0.
	/// </summary>
	internal double WidthUnitsToCharacters(int widthUnits)
	{
		double num = (double)widthUnits * this.pixelsPerWidthUnit;
		if (num > this.charPadding + this.pixelsPerPointX)
		{
			return Math.Round((num - (this.charPadding + this.pixelsPerPointX)) * this.inverseDigitWidth, 2);
		}
		return 0.0;
	}

	internal int PixelsToWidthUnits(double pixels)
	{
		return (int)Math.Round(pixels * this.widthUnitsPerPixel);
	}

	internal int PixelsToTwipsX(int pixels)
	{
		return (int)Math.Round((double)pixels * this.pointsPerPixelX * 20.0);
	}

	internal int PixelsToTwipsY(int pixels)
	{
		return (int)Math.Round((double)pixels * this.pointsPerPixelY * 20.0);
	}

	internal int PixelsToTwipsY(double pixels)
	{
		return (int)Math.Round(pixels * this.pointsPerPixelY * 20.0);
	}

	/// <summary>
	/// Snaps to whole pixels first: 10 pt at 96 dpi is 13.33 px, rounded to 13 px, which gives 13 ×
	/// 0.75 × 20 = 195 twips rather than 200.
	/// </summary>
	internal int PointsToTwipsX(double points)
	{
		return (int)Math.Round(Math.Round(points * this.pixelsPerPointX) * this.pointsPerPixelX * 20.0);
	}

	internal int PointsToTwipsY(double points)
	{
		return (int)Math.Round(Math.Round(points * this.pixelsPerPointY) * this.pointsPerPixelY * 20.0);
	}

	/// <summary>
	/// Multiplying by 0.05 turns twips into points, and then the zoomed pixels-per-point factor
	/// applies.
	/// </summary>
	internal int TwipsToPixelsX(int twips)
	{
		return (int)Math.Round((double)twips * 0.05 * this.pixelsPerPointX);
	}

	internal int TwipsToPixelsY(int twips)
	{
		return (int)Math.Round((double)twips * this.pixelsPerTwipY);
	}

	/// <summary>
	/// Scales device-independent pixels by dpiX / 96; at 144 dpi, 10 becomes 15.
	/// </summary>
	internal int DipsToPixels(int dips)
	{
		return (int)Math.Round((double)dips * this.dpiScaleX);
	}

	/// <summary>
	/// Ignores zoom; only the resolution stored by Init counts.
	/// </summary>
	internal int UnzoomedTwipsToPixelsX(int twips)
	{
		return (int)Math.Round((double)twips * this.unzoomedPixelsPerTwipX);
	}

	internal int UnzoomedTwipsToPixelsY(int twips)
	{
		return (int)Math.Round((double)twips * this.unzoomedPixelsPerTwipY);
	}

	internal double TwipsToPointsX(int twips)
	{
		return (double)twips * 0.05;
	}

	internal double TwipsToPointsY(int twips)
	{
		return (double)twips * 0.05;
	}

	/// <summary>
	/// Inverse of WidthUnitsToCharacters: 8 characters with 7 px digits, 5 px padding and 1.333 px
	/// per point give round((56 + 6.333) × 256 / 7) = 2280. Zero returns 0 instead of the padding
	/// width.
	/// </summary>
	internal int CharactersToWidthUnits(double characters)
	{
		if (characters != 0.0)
		{
			return (int)Math.Round((characters * this.characterWidth + (this.charPadding + this.pixelsPerPointX)) * this.widthUnitsPerPixel);
		}
		return 0;
	}

	/// <summary>
	/// Goes through twips, so the result is always a multiple of 0.05 points.
	/// </summary>
	internal double PixelsToPointsX(int pixels)
	{
		return this.TwipsToPointsX(this.PixelsToTwipsX(pixels));
	}

	internal double PixelsToPointsY(int pixels)
	{
		return this.TwipsToPointsY(this.PixelsToTwipsY(pixels));
	}

	internal double PixelsToCharacters(int pixels)
	{
		return this.WidthUnitsToCharacters(this.PixelsToWidthUnits((double)pixels));
	}

	internal int PointsToPixelsX(double points)
	{
		return this.TwipsToPixelsX(this.PointsToTwipsX(points));
	}

	internal int PointsToPixelsY(double points)
	{
		return this.TwipsToPixelsY(this.PointsToTwipsY(points));
	}

	internal abstract sg_쩁 CreateMatrix();

	/// <summary>
	/// Init passes the result to TwipsToPixelsY, so it must be in twips.
	/// </summary>
	internal abstract int GetFontHeight(sg_쥏 context, sg_쓸 font);

	internal abstract GraphicsImage GetImage(SpreadsheetGear.Shapes.IPictureFormat pictureFormat);

	internal abstract GraphicsImage GetImage(SpreadsheetGear.Printing.IGraphic graphic);

	internal abstract GraphicsPath GetPath();

	internal abstract GraphicsPath GetPath(SpreadsheetGear.Shapes.AutoShapeType autoShapeType);

	internal abstract GraphicsPath GetPath(SpreadsheetGear.Shapes.AutoShapeType autoShapeType, bool isForFill);

	internal abstract GraphicsPath GetPath(SpreadsheetGear.Shapes.ShapeType shapeType);

	internal abstract void GetPrinterSettings(SpreadsheetGear.IPageSetup pageSetup);

	internal abstract void Init(sg_졇 workbookSet, sg_쓸 defaultFont, bool displayFormulas, int zoom);

	internal abstract void PrepareChart(SpreadsheetGear.Charts.IChart chart);

	/// <summary>
	/// Init relies on this to measure the digit samples in the default font.
	/// </summary>
	internal abstract void MeasureString(sg_쥏 context, string text, sg_쓸 font, out double width, out double height);

	internal abstract void MeasureWrappedString(sg_쥏 context, string text, sg_쓸 font, double maxWidth, out double width, out double height);

	internal abstract void MeasureRuns(sg_쥏 context, sg_잗.ug[] runs, ref sg_잗 text, sg_쓸 font, int orientation, double maxWidth, out double width, out double height);

	internal abstract void PrepareTextPainter(sg_컥 textPainter);

	internal abstract void MeasureVerticalString(sg_쥏 context, string text, sg_쓸 font, out double width, out double height);

	[SpecialName]
	internal abstract bool GetIsVectorDevice();

	internal abstract void TransformPath(GraphicsPath graphicsPath, sg_쪃 rect, double rotation, bool horzFlip, bool vertFlip);
}
