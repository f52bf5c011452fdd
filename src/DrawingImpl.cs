/*
 * Resolves fonts, measures text and lays it out without a graphics device; operations that need
 * one, such as pictures, paths and shapes, throw. Font files and shaped fonts are cached in
 * dictionaries taken from static shared slots, so instances built while a slot holds a dictionary
 * share it. BuildTextShape gets a file through BuildLabel and GetFontFile, shapes it, and falls
 * back through other names if the shape is not valid. GetFontFile falls back through aliases,
 * substitutes, an external resolver and finally Arial.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

class DrawingImpl : TextShaper
{
	/// <summary>
	/// Optional process-wide resolver that GetFontFile consults when a font cannot be opened by its
	/// name, alias or substitute.
	/// </summary>
	internal static FontResolver ExternalFontResolver;

	private static SharedSlot<ConcurrentDictionary<FontKey, ShapedFont>> sharedTextShapeCache = new SharedSlot<ConcurrentDictionary<FontKey, ShapedFont>>(null);
	private static SharedSlot<ConcurrentDictionary<FontFileKey, FontFile>> sharedFontFileCache = new SharedSlot<ConcurrentDictionary<FontFileKey, FontFile>>(null);

	private ConcurrentDictionary<FontKey, ShapedFont> textShapeCache;
	private ConcurrentDictionary<FontFileKey, FontFile> fontFileCache;
	private TextLayout.FittedTextBlock fittedText;
	private TextMeasurer measurer;
	/// <summary>
	/// Reused for every cache probe in BuildLabel, so a cache hit allocates no key. GetFontFile
	/// builds its own key before changing or storing one.
	/// </summary>
	private FontFileKey lookupKey = new FontFileKey();

	#region Constructor
	internal DrawingImpl(RenderEnvironment environment) : base(true)
	{
		// Locking the slot's sync root makes concurrent constructors create at most one dictionary
		// per slot; later instances pick up the stored one.
		lock (sharedTextShapeCache.GetSyncRoot())
		{
			if (!sharedTextShapeCache.TryGetValue(out textShapeCache))
			{
				sharedTextShapeCache.SetValue(textShapeCache = new ConcurrentDictionary<FontKey, ShapedFont>());
			}
		}
		lock (sharedFontFileCache.GetSyncRoot())
		{
			if (!sharedFontFileCache.TryGetValue(out fontFileCache))
			{
				sharedFontFileCache.SetValue(fontFileCache = new ConcurrentDictionary<FontFileKey, FontFile>());
			}
		}
		fittedText = new TextLayout.FittedTextBlock();
		measurer = new TextMeasurer();
		this.GetOptions().Environment = environment;
	}
	#endregion

	internal ConcurrentDictionary<FontKey, ShapedFont> TextShapeCache
	{
		get { return textShapeCache; }
	}

	internal ConcurrentDictionary<FontFileKey, FontFile> FontFileCache
	{
		get { return fontFileCache; }
	}

	private TextLayout.FittedTextBlock FittedText
	{
		get { return fittedText; }
	}

	private TextMeasurer Measurer
	{
		get { return measurer; }
	}

	internal override bool CanDrawOnPrintCanvas
	{
		get { return true; }
	}

	#region Font resolver
	internal static void ClearFontResolver()
	{
		ExternalFontResolver = null;
	}

	internal static void SetFontResolver(FontResolver resolver)
	{
		ExternalFontResolver = resolver;
	}

	/// <summary>
	/// Lets the host's command manager initialize first, ignoring any error, and then reports
	/// whether a static resolver is set.
	/// </summary>
	private bool HasFontResolver()
	{
		try
		{
			base.GetHost().GetCommandManager()?.Initialize();
		}
		catch
		{
		}
		return ExternalFontResolver != null;
	}
	#endregion

	#region Overrides

	internal override RenderCache CreateCache()
	{
		return new TextRenderCache();
	}

	internal override void ClearCache()
	{
		base.ClearCache();
		// Only this instance's references are dropped; this method does not touch the shared
		// slots.
		textShapeCache = null;
		fontFileCache = null;
		fittedText = null;
		measurer = null;
	}

	internal override ShapedFont BuildTextShape(FontKey fontKey)
	{
		ShapedFont shapedFont;
		// The cache is keyed by the requested name, so whichever fallback succeeds below is
		// remembered under that name.
		if (!this.TextShapeCache.TryGetValue(fontKey, out shapedFont))
		{
			// The requested file is resolved once. Attempt 1 shapes it under its own family name.
			// Attempts 2 to 5 look up a file by its full name, then by Arial, Calibri and Times
			// New Roman.
			FontFile fontFile = this.BuildLabel(fontKey);
			FontFile requestedFile = fontFile;
			// Names are changed on this new key, not on the caller's.
			fontKey = new FontKey(fontKey);
			string requestedName = fontKey.Name;
			bool found = false;
			for (int attempt = 1; attempt <= 5 && !found; attempt++)
			{
				switch (attempt)
				{
					case 1:
						fontKey.Name = requestedFile.GetFamilyName();
						break;
					case 2:
						fontKey.Name = requestedFile.GetFullName();
						break;
					case 3:
						fontKey.Name = "Arial";
						break;
					case 4:
						fontKey.Name = "Calibri";
						break;
					case 5:
						fontKey.Name = "Times New Roman";
						break;
				}
				try
				{
					bool isFallback = attempt > 1;
					if (isFallback)
					{
						fontFile = this.BuildLabel(fontKey);
					}
					shapedFont = this.CreateShapedFont(fontKey, fontFile, isFallback);
					// An invalid shape is released and any exception is swallowed, so the loop
					// moves on to the next name.
					if (shapedFont.IsValid())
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
			// If no attempt gives a valid shape, one is built from the requested file under its
			// family name, without a validity check.
			if (!found)
			{
				fontKey.Name = requestedFile.GetFamilyName();
				shapedFont = new ShapedFont(this, fontKey, requestedFile);
			}
			fontKey.Name = requestedName;
			// TryAdd keeps any entry another thread added first, and this call still returns its
			// own shape.
			this.TextShapeCache.TryAdd(fontKey, shapedFont);
		}
		return shapedFont;
	}

	internal override FontFile BuildLabel(FontKey fontKey)
	{
		lookupKey.Set(fontKey);
		return this.GetFontFile(lookupKey);
	}

	private FontFile GetFontFile(FontFileKey key)
	{
		FontFile fontFile;
		if (!this.FontFileCache.TryGetValue(key, out fontFile))
		{
			key = new FontFileKey(key);
			try
			{
				// A missing file gives a null stream, and then the known alias is tried. The key's
				// name is restored afterwards, so the entry is cached under the name that was
				// asked for. The stream is disposed once the FontFile is built, and any failure
				// here leaves fontFile null.
				Stream stream = FontFile.OpenStream(key);
				if (stream == null)
				{
					string name = key.Name;
					string alias;
					if (FontNames.TryGetAlias(name, out alias))
					{
						key.Name = alias;
						stream = FontFile.OpenStream(key);
						key.Name = name;
					}
				}
				if (stream != null)
				{
					using (stream)
					{
						fontFile = new FontFile(key, stream);
					}
				}
			}
			catch
			{
			}
			// Fallback order is a substitute name, then the external resolver, then Arial. The
			// substitute and Arial are looked up by recursing with the changed name, which caches
			// that font under its own name, and then the original name is restored. Example: "Foo"
			// with no file, substitute or resolver recurses as "Arial", and "Foo" is then cached
			// pointing to the Arial file.
			if (fontFile == null)
			{
				string originalName = key.Name;
				string substitute;
				if (FontNames.TryGetSubstitute(originalName, out substitute))
				{
					key.Name = substitute;
				}
				else if (this.HasFontResolver() && ExternalFontResolver.TryResolve(key, out fontFile))
				{
					key.Name = originalName;
				}
				else
				{
					// If Arial itself cannot be opened, the lookup stops here instead of trying
					// Arial again.
					if (originalName == "Arial")
					{
						throw new InvalidOperationException("The font file could not be found.");
					}
					key.Name = "Arial";
				}
				if (fontFile == null)
				{
					fontFile = this.GetFontFile(key);
					key.Name = originalName;
				}
			}
			this.FontFileCache.TryAdd(key, fontFile);
		}
		return fontFile;
	}

	internal virtual ShapedFont CreateShapedFont(FontKey fontKey, FontFile fontFile, bool isFallback)
	{
		return new ShapedFont(this, fontKey, fontFile);
	}

	internal override int MeasureHeight(TextContent content, TextStyle style)
	{
		return this.FittedText.MeasureHeight(this, content, style);
	}

	internal override ImageRenderer CreatePictureRenderer(IPictureFormat pictureFormat)
	{
		// ThrowNoGraphics always throws. The return is there only because C# needs every path of a
		// value-returning method to return.
		this.ThrowNoGraphics();
		return null;
	}

	internal override ImageRenderer CreateGraphicRenderer(IGraphic graphic)
	{
		this.ThrowNoGraphics();
		return null;
	}

	internal override RenderPath CreatePath()
	{
		this.ThrowNoGraphics();
		return null;
	}

	internal override RenderPath CreateAutoShapePath(AutoShapeType autoShapeType)
	{
		this.ThrowNoGraphics();
		return null;
	}

	internal override RenderPath CreateAutoShapePath(AutoShapeType autoShapeType, bool flip)
	{
		this.ThrowNoGraphics();
		return null;
	}

	internal override RenderPath CreateShapeCanvas(ShapeType shapeType)
	{
		this.ThrowNoGraphics();
		return null;
	}

	internal override void ApplyPageSetup(IPageSetup pageSetup)
	{
	}

	internal override void Initialize(WorkbookHost host, TextStyle style, bool enabled, int mode)
	{
		base.Initialize(host, style, enabled, mode, 96d, 96d);
	}

	#region WriteChart
	internal override void WriteChart(IChart chart)
	{
		// Drawing options built from the chart draw onto this instance.
		DrawingOptions drawingOptions = new DrawingOptions(chart);
		drawingOptions.Draw(this);
	}
	#endregion

	#region GetMeasure
	// GetMeasure() calculates the width and height of the requested text.

	internal override void GetMeasure(TextContent content, string str, TextStyle style, out double w, out double h)
	{
		// The measuring overloads differ only in what they pass to Measure. This one passes both
		// flags false and zero sizes. The next one sets the second flag and passes the given
		// width. The vertical one sets both flags.
		this.FittedText.Measure(this, this.Measurer, content, style, str, false, false, 0d, 0d, out w, out h);
	}

	internal override void GetMeasure(TextContent content, string str, TextStyle style, double width, out double w, out double h)
	{
		this.FittedText.Measure(this, this.Measurer, content, style, str, false, true, width, 0d, out w, out h);
	}

	internal override void GetMeasure(TextContent content, EscapedNameBuffer.NameEntry[] entries, ref EscapedNameBuffer buffer, TextStyle style, int count, double width, out double w, out double h)
	{
		this.FittedText.Measure(this, this.Measurer, content, entries, ref buffer, style, count, width, out w, out h);
	}

	internal override void GetMeasureVertical(TextContent content, string str, TextStyle style, out double w, out double h)
	{
		this.FittedText.Measure(this, this.Measurer, content, style, str, true, true, 0d, 0d, out w, out h);
	}
	#endregion

	internal override void LayoutText(TextLayout textLayout)
	{
		textLayout.Arrange(this, this.Measurer);
	}

	internal override void DrawPathInRect(RenderPath path, RenderRect rect, double scale, bool flipHorizontal, bool flipVertical)
	{
		this.ThrowNoGraphics();
	}

	#endregion

	/// <summary>
	/// Every graphics operation in this class uses this method, so they all fail with the same
	/// message.
	/// </summary>
	private void ThrowNoGraphics()
	{
		throw new InvalidOperationException("The required operation requires graphics capabilities.");
	}
}
