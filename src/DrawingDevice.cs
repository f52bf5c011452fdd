using System;
using System.Collections.Concurrent;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

/// <summary>
/// The environment a drawing device is made for (V1 RenderEnvironment, the one argument of MeasuringRenderDevice's constructor;
/// DefaultHandler makes its devices with 뽔). No build declares its values; the readable copy
/// stores it as the device's environment option.
/// </summary>
internal enum RenderEnvironment
{
	Default
}

/// <summary>
/// The render device a workbook set measures with when there is no screen (V1 MeasuringRenderDevice, made by
/// DefaultHandler). Joined from the readable copy DrawingImpl.cs (its names: TextShaper =
/// RenderDevice, ShapedFont = FontInfo, FontKey = FontProperties, FontFile = FontManager, FontFileKey
/// = FontFile, TextLayout(.FittedTextBlock) = TextBlock(.FittedTextBlock), TextMeasurer =
/// ScanContext, RenderCache = GraphicsTransform, RenderPath = ShapeCanvas, TextContent = UIElementKind,
/// TextStyle = FontRecord, WorkbookHost = 꼖, RenderEnvironment = RenderEnvironment). It measures text through
/// the font metrics shipped as resources (FontManager.GetStream) and has no graphics: every
/// drawing member throws.
/// </summary>
internal class MeasuringRenderDevice : RenderDevice
{
	// Both caches are shared by every device, so fonts and metric files are loaded once.
	private static readonly object sharedLock = new object();
	private static ConcurrentDictionary<FontProperties, FontInfo> sharedTextShapeCache;
	private static ConcurrentDictionary<FontFile, FontManager> sharedFontFileCache;

	private ConcurrentDictionary<FontProperties, FontInfo> textShapeCache;
	private ConcurrentDictionary<FontFile, FontManager> fontFileCache;
	private TextBlock.FittedTextBlock fittedText;
	private ScanContext measurer;
	private FontFile lookupKey = new FontFile();
	private readonly RenderEnvironment environment;

	internal MeasuringRenderDevice(RenderEnvironment environment) : base(true)
	{
		// Each check-and-create runs under one lock, so two devices made at once cannot each
		// install a separate dictionary and split the cache.
		lock (sharedLock)
		{
			if (sharedTextShapeCache == null)
			{
				sharedTextShapeCache = new ConcurrentDictionary<FontProperties, FontInfo>();
			}
			if (sharedFontFileCache == null)
			{
				sharedFontFileCache = new ConcurrentDictionary<FontFile, FontManager>();
			}
			textShapeCache = sharedTextShapeCache;
			fontFileCache = sharedFontFileCache;
		}
		fittedText = new TextBlock.FittedTextBlock();
		measurer = new ScanContext();
		this.environment = environment;
	}

	internal RenderEnvironment Environment()
	{
		return environment;
	}

	internal ConcurrentDictionary<FontProperties, FontInfo> TextShapeCache()
	{
		return textShapeCache;
	}

	internal ConcurrentDictionary<FontFile, FontManager> FontFileCache()
	{
		return fontFileCache;
	}

	private TextBlock.FittedTextBlock FittedText()
	{
		return fittedText;
	}

	private ScanContext Measurer()
	{
		return measurer;
	}

	internal override GraphicsTransform CreateCache()
	{
		return new MatrixTransform();
	}

	/// <summary>
	/// After this call the caches, the fitted text block and the measurer are null, so any later
	/// measuring or font lookup on this device dereferences null.
	/// </summary>
	internal override void ClearCache()
	{
		base.ClearCache();
		textShapeCache = null;
		fontFileCache = null;
		fittedText = null;
		measurer = null;
	}

	/// <summary>
	/// Resolves a font to a measured font, trying the requested file's family name, then its file
	/// name, then Arial, Calibri and Times New Roman, and caches the result under the requested
	/// name.
	/// </summary>
	internal override FontInfo BuildTextShape(FontProperties fontKey)
	{
		FontInfo shapedFont;
		if (!TextShapeCache().TryGetValue(fontKey, out shapedFont))
		{
			FontManager fontFile = BuildLabel(fontKey);
			FontManager requestedFile = fontFile;
			fontKey = new FontProperties(fontKey);
			string requestedName = fontKey.name;
			bool found = false;
			for (int attempt = 1; attempt <= 5 && !found; attempt++)
			{
				switch (attempt)
				{
					case 1:
						fontKey.name = requestedFile.FamilyName;
						break;
					case 2:
						// The readable copy reads the file's full name here; V1's metrics hold the
						// base file name.
						fontKey.name = requestedFile.FileName;
						break;
					case 3:
						fontKey.name = "Arial";
						break;
					case 4:
						fontKey.name = "Calibri";
						break;
					case 5:
						fontKey.name = "Times New Roman";
						break;
				}
				try
				{
					bool isFallback = attempt > 1;
					if (isFallback)
					{
						fontFile = BuildLabel(fontKey);
					}
					shapedFont = CreateShapedFont(fontKey, fontFile, isFallback);
					if (shapedFont.IsAvailable)
					{
						found = true;
					}
					else
					{
						shapedFont.Release();
					}
				}
				catch
				{
				}
			}
			if (!found)
			{
				fontKey.name = requestedFile.FamilyName;
				shapedFont = new FontInfo(this, fontKey, requestedFile);
			}
			fontKey.name = requestedName;
			TextShapeCache().TryAdd(fontKey, shapedFont);
		}
		return shapedFont;
	}

	internal override FontManager BuildLabel(FontProperties fontKey)
	{
		lookupKey.Set(fontKey);
		return GetFontFile(lookupKey);
	}

	/// <summary>
	/// Loads a font's metrics (FontManager.GetStream: the custom handler, then the resources). A
	/// missing font is tried under its English name, then its family name, then as Arial; the
	/// result is cached under the name asked for.
	/// </summary>
	private FontManager GetFontFile(FontFile key)
	{
		FontManager fontFile;
		if (!FontFileCache().TryGetValue(key, out fontFile))
		{
			key = new FontFile(key);
			try
			{
				Stream stream = FontManager.GetStream(key);
				if (stream == null)
				{
					string name = key.baseName;
					string alias;
					// Readable FontNames.TryGetAlias: a localized name's English name (guess).
					if (FontNameTable.TryGetEnglishName(name, out alias))
					{
						key.baseName = alias;
						stream = FontManager.GetStream(key);
						key.baseName = name;
					}
				}
				if (stream != null)
				{
					using (stream)
					{
						fontFile = new FontManager(key, stream);
					}
				}
			}
			catch
			{
			}
			if (fontFile == null)
			{
				string originalName = key.baseName;
				string substitute;
				// Readable FontNames.TryGetSubstitute: the family of a style name (guess). The
				// readable copy's external font resolver is V1's FontManager.customFontHandler,
				// which GetStream has already asked.
				if (FontNameTable.TryGetFamilyName(originalName, out substitute))
				{
					key.baseName = substitute;
				}
				else
				{
					key.baseName = "Arial";
				}
				fontFile = GetFontFile(key);
				key.baseName = originalName;
			}
			FontFileCache().TryAdd(key, fontFile);
		}
		return fontFile;
	}

	internal virtual FontInfo CreateShapedFont(FontProperties fontKey, FontManager fontFile, bool isFallback)
	{
		return new FontInfo(this, fontKey, fontFile);
	}

	internal override int MeasureHeight(UIElementKind kind, FontRecord font)
	{
		return FittedText().GetLineHeightInPixels(this, kind, font);
	}

	internal override GraphicRenderer CreatePictureRenderer(IPictureFormat pictureFormat)
	{
		ThrowNoGraphics();
		return null;
	}

	internal override GraphicRenderer CreateGraphicRenderer(IGraphic graphic)
	{
		ThrowNoGraphics();
		return null;
	}

	internal override ShapeCanvas CreateCanvas()
	{
		ThrowNoGraphics();
		return null;
	}

	internal override ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType)
	{
		ThrowNoGraphics();
		return null;
	}

	internal override ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType, bool flip)
	{
		ThrowNoGraphics();
		return null;
	}

	internal override ShapeCanvas CreateShapeCanvas(ShapeType shapeType)
	{
		ThrowNoGraphics();
		return null;
	}

	internal override void ApplyPageSetup(IPageSetup pageSetup)
	{
	}

	internal override void InitializeDevice(꼖 workbookSet, FontRecord font, bool wideDigits, int zoom)
	{
		Initialize(workbookSet, font, wideDigits, zoom, 96d, 96d);
	}

	/// <summary>
	/// Lays a chart out for this device (readable copy: new DrawingOptions(chart).Draw(this)): a
	/// full render pass of the chart at the device's pixel size into a context that draws nothing
	/// (guess: DrawingOptions = an off-screen chart host, ChartImageHost, over NullRenderContext).
	/// </summary>
	internal override void PrepareChart(IChart chart)
	{
		new LayoutChartHost(chart).Draw(this);
	}

	private sealed class LayoutChartHost : ChartImageHost
	{
		internal LayoutChartHost(IChart chart) : base(chart)
		{
		}

		internal override RenderContext CreateRenderContext(RenderDevice device)
		{
			NullRenderContext context = new NullRenderContext();
			context.Initialize(device, false, false);
			return context;
		}
	}

	internal override void MeasureString(UIElementKind kind, string text, FontRecord font, out double width, out double height)
	{
		FittedText().Measure(this, Measurer(), kind, font, text, false, false, 0d, 0d, out width, out height);
	}

	internal override void MeasureWrappedString(UIElementKind kind, string text, FontRecord font, double wrapWidth, out double width, out double height)
	{
		FittedText().Measure(this, Measurer(), kind, font, text, false, true, wrapWidth, 0d, out width, out height);
	}

	internal override void MeasureRichText(UIElementKind kind, EscapedNameBuffer.NameEntry[] runs, ref EscapedNameBuffer buffer, FontRecord font, int orientation, double wrapWidth, out double width, out double height)
	{
		FittedText().Measure(this, Measurer(), kind, runs, ref buffer, font, orientation, wrapWidth, out width, out height);
	}

	internal override void MeasureStackedString(UIElementKind kind, string text, FontRecord font, out double width, out double height)
	{
		FittedText().Measure(this, Measurer(), kind, font, text, true, true, 0d, 0d, out width, out height);
	}

	internal override void SetTextFormat(TextBlock format)
	{
		format.Layout(this, Measurer());
	}

	/// <summary>The readable copy's CanDrawOnPrintCanvas (always true).</summary>
	internal override bool IsPrinting()
	{
		return true;
	}

	internal override void DrawCanvas(ShapeCanvas canvas, IntRect bounds, double rotation, bool flipHorizontal, bool flipVertical)
	{
		ThrowNoGraphics();
	}

	private void ThrowNoGraphics()
	{
		throw new InvalidOperationException("The required operation requires graphics capabilities.");
	}

	/// <summary>
	/// The device's transform (readable copy: TextRenderCache, declared in no build; written from
	/// GraphicsTransform's members): a 2-D affine matrix, points map as x' = m11 x + m21 y + dx,
	/// y' = m12 x + m22 y + dy; angles are in degrees, clockwise on the y-down surface.
	/// </summary>
	private sealed class MatrixTransform : GraphicsTransform
	{
		private double m11 = 1d;
		private double m12;
		private double m21;
		private double m22 = 1d;
		private double dx;
		private double dy;

		internal override void Dispose()
		{
		}

		internal override void Reset()
		{
			m11 = 1d;
			m12 = 0d;
			m21 = 0d;
			m22 = 1d;
			dx = 0d;
			dy = 0d;
		}

		/// <summary>Prepends a rotation about (centerX, centerY), as GDI+ RotateAt does.</summary>
		internal override void RotateAt(double angle, double centerX, double centerY)
		{
			double radians = angle * Math.PI / 180d;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			// The rotation about the centre: translate(-c), rotate, translate(+c).
			double r11 = cos;
			double r12 = sin;
			double r21 = -sin;
			double r22 = cos;
			double rdx = centerX - centerX * cos + centerY * sin;
			double rdy = centerY - centerX * sin - centerY * cos;
			Prepend(r11, r12, r21, r22, rdx, rdy);
		}

		/// <summary>Prepends a translation, as GDI+ Translate does.</summary>
		internal override void Translate(double x, double y)
		{
			Prepend(1d, 0d, 0d, 1d, x, y);
		}

		internal override void TransformPoints(FloatPoint[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				double x = points[i].X;
				double y = points[i].Y;
				points[i] = new FloatPoint((float)(m11 * x + m21 * y + dx), (float)(m12 * x + m22 * y + dy));
			}
		}

		// this = other * this (the new transform applies first).
		private void Prepend(double a11, double a12, double a21, double a22, double adx, double ady)
		{
			double n11 = a11 * m11 + a12 * m21;
			double n12 = a11 * m12 + a12 * m22;
			double n21 = a21 * m11 + a22 * m21;
			double n22 = a21 * m12 + a22 * m22;
			double ndx = adx * m11 + ady * m21 + dx;
			double ndy = adx * m12 + ady * m22 + dy;
			m11 = n11;
			m12 = n12;
			m21 = n21;
			m22 = n22;
			dx = ndx;
			dy = ndy;
		}
	}
}
