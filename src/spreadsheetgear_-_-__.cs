/*
 * Declares the abstract drawing layer that sits on top of CoreGraphics: geometric paths, a drawing
 * surface with brushes, pens, clipping and transforms, images, image size rules and clipboard
 * setup. A DrawingSurface is bound to a CoreGraphics by Init, takes its resolution from
 * SetResolution, and forwards workbook and matrix requests to it. When printing, it maps colors to
 * suit the output. It keeps a single saved drawing state that SaveState and RestoreState swap, and
 * derived surfaces are told of each change. ImageMetrics accepts only JPEG and PNG and finds
 * picture sizes, with an overridable fallback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal abstract class GraphicsPath {
	internal abstract void AddPie(int x, int y, int width, int height, float startAngle, float sweepAngle);

	internal abstract void AddPolygon(sg_쩢[] points);

	internal abstract void AddLine(sg_쩢 pt1, sg_쩢 pt2);

	internal abstract void AddLines(sg_쩢[] points, bool isClosed);

	internal abstract void AddRectangle(sg_쪃 rect);

	internal abstract void AddRectangle(sg_쪎 rect);

	internal abstract void AddEllipse(sg_쪃 rect);

	internal abstract void RotateTransform(double angle, double centerX, double centerY);

	internal abstract void TranslateTransform(double dx, double dy);

	internal abstract void Dispose();

	internal abstract sg_쪎 GetBounds();

	internal abstract bool IsVisible(int x, int y);

	internal abstract bool IsOutlineVisible(int x, int y, int width);

	internal abstract void Reset();
}
/// <summary>
/// Most drawing members are abstract, while shared helpers build frames, polylines and filled
/// regions on the primitive Rectangle and Lines calls.
/// </summary>
internal abstract class DrawingSurface : IDisposable {
	[SpecialName]
	internal CoreGraphics GetCoreGraphics()
	{
		return this.coreGraphics;
	}

	/// <summary>
	/// Reads the CoreGraphics bound by Init, so it fails before Init or after Dispose.
	/// </summary>
	[SpecialName]
	internal virtual bool GetFlag()
	{
		return this.GetCoreGraphics().flag;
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
	internal bool GetBlackAndWhite()
	{
		return this.blackAndWhite;
	}

	[SpecialName]
	internal bool GetPrinting()
	{
		return this.printing;
	}

	[SpecialName]
	internal int GetOnePointWidth()
	{
		return this.onePointWidth;
	}

	[SpecialName]
	internal int GetZoom()
	{
		return this.zoom;
	}

	[SpecialName]
	internal void SetZoom(int value)
	{
		this.zoom = value;
	}

	[SpecialName]
	internal sg_줍 GetState()
	{
		return this.state;
	}

	[SpecialName]
	internal sg_졇 GetWorkbookSet()
	{
		return this.GetCoreGraphics().GetWorkbookSet();
	}

	/// <summary>
	/// Colors change only when printing. Empty or transparent colors pass through. In
	/// black-and-white mode, backgrounds become white and foregrounds black. Otherwise only the
	/// Window and WindowText system colors are replaced, by white and black.
	/// </summary>
	internal virtual SpreadsheetGear.Color AdjustColor(SpreadsheetGear.Color color, bool isForeground)
	{
		if (this.GetPrinting())
		{
			if (color.IsEmptyOrTransparent)
			{
				return color;
			}
			if (this.GetBlackAndWhite())
			{
				if (!isForeground)
				{
					return SpreadsheetGear.Colors.White;
				}
				return SpreadsheetGear.Colors.Black;
			}
			else if (color.IsSystemColor)
			{
				switch (color.KnownColorValue)
				{
				case SpreadsheetGear.Color.KnownColor.Window:
					color = SpreadsheetGear.Colors.White;
					break;
				case SpreadsheetGear.Color.KnownColor.WindowText:
					color = SpreadsheetGear.Colors.Black;
					break;
				}
			}
		}
		return color;
	}

	/// <summary>
	/// Nothing is drawn for a null pen or when fewer than two points remain after clipping.
	/// </summary>
	internal virtual void DrawPolyline(sg_쩗 pen, sg_쩢[] points, int offset, int endIndex, float tension, sg_쪃 clip)
	{
		if (pen != null)
		{
			sg_싾<sg_쩢> list = default(sg_싾<sg_쩢>);
			list.빻();
			// Widens the clip by half the pen width, rounded up, plus one pixel, so that thick
			// strokes ending just outside it are kept: a 3 px pen gives ceil(1.5) + 1 = 3.
			int num = (int)Math.Ceiling((double)(pen.get_Width() * 50f / 100f)) + 1;
			clip.비(num, num);
			sg_좉.븹(ref list, points, offset, endIndex + 1, (double)tension, false, clip);
			if (list.뺜() > 1)
			{
				this.Lines(pen, list.뺑(), 0, list.뺜());
			}
		}
	}

	/// <summary>
	/// Draws four bars of thickness num from sg_쥚.븹: vertical bars with verticalBrush, horizontal
	/// bars with horizontalBrush. Right and bottom bars start at edge + 1 − num, so they end on
	/// that edge. For left 10, right 20 and num 2, the right bar covers x = 19 and 20.
	/// </summary>
	internal void DrawFrame(sg_쪃 rect, sg_졾 verticalBrush, sg_졾 horizontalBrush)
	{
		rect.비(1, 1);
		int num = sg_쥚.븹(this);
		int left = rect.뺑();
		int top = rect.뺆();
		int right = rect.빚();
		int bottom = rect.비();
		int width = rect.빻();
		int height = rect.빰();
		this.Rectangle(verticalBrush, left, top, num, height);
		this.Rectangle(verticalBrush, right + 1 - num, top, num, height);
		this.Rectangle(horizontalBrush, left, top, width + 1, num);
		this.Rectangle(horizontalBrush, left, bottom + 1 - num, width + 1, num);
	}

	internal void DrawRectangleOutline(sg_쪃 rect, sg_쩗 pen)
	{
		if (pen != null)
		{
			this.Rectangle(pen, rect);
		}
	}

	/// <summary>
	/// Three element types get the system Window color, one gets sg_쥚.뺽, and any other type returns
	/// null.
	/// </summary>
	internal virtual sg_졾 GetBrush(sg_줮 uiElementType)
	{
		switch (uiElementType)
		{
		case sg_줮.빥:
		case sg_줮.뻈:
		case sg_줮.뼊:
			return this.GetBrush(SpreadsheetGear.SystemColors.Window, false);
		case sg_줮.뺑:
			return this.GetBrush(sg_쥚.뺽, false);
		}
		return null;
	}

	/// <summary>
	/// Only two element types get a WindowText pen; the rest return null.
	/// </summary>
	internal virtual sg_쩗 GetPen(sg_줣 uiElementType)
	{
		if (uiElementType == sg_줣.빏 || uiElementType == sg_줣.뺧)
		{
			return this.GetPen(SpreadsheetGear.SystemColors.WindowText);
		}
		return null;
	}

	internal sg_쩁 GetRotationMatrix(double angle, sg_쪎 bounds)
	{
		return this.GetCoreGraphics().GetRotationMatrix(angle, bounds);
	}

	/// <summary>
	/// Copies the zoom once; later zoom changes on CoreGraphics reach this surface only through
	/// SetZoom.
	/// </summary>
	internal virtual void Init(CoreGraphics coreGraphics, bool printing, bool blackAndWhite)
	{
		this.coreGraphics = coreGraphics;
		this.zoom = coreGraphics.GetZoom();
		this.printing = printing;
		this.blackAndWhite = blackAndWhite;
	}

	/// <summary>
	/// One point is dpiX / 72 pixels, rounded and at least 1: 96 dpi gives 1, 300 dpi gives 4, 600
	/// dpi gives 8.
	/// </summary>
	internal void SetResolution(double dpiX, double dpiY)
	{
		this.dpiX = dpiX;
		this.dpiY = dpiY;
		this.onePointWidth = Math.Max((int)Math.Round(this.dpiX * 0.013888888888888888), 1);
	}

	internal void Polygon(sg_졾 brush, sg_쩗 pen, sg_쌉<sg_쩢> points)
	{
		this.Polygon(brush, pen, points.빥(), 0, points.빰());
	}

	/// <summary>
	/// Fills each rectangle the region enumerator yields, so overlapping rectangles are painted
	/// more than once.
	/// </summary>
	internal void FillRegion(sg_졾 brush, sg_쁵 region)
	{
		sg_쁵.bd enumerator = new sg_쁵.bd(region);
		while (enumerator.빏())
		{
			sg_쪃 rect;
			enumerator.븹(out rect);
			this.Rectangle(brush, rect);
		}
	}

	/// <summary>
	/// Holds only one saved level, so a second SaveState before RestoreState overwrites the first
	/// saved state. Switches to sg_줍.비 and notifies OnStateChanged.
	/// </summary>
	internal void SaveState()
	{
		this.savedState = this.state;
		this.OnStateChanged(this.state = sg_줍.비);
	}

	internal void RestoreState()
	{
		// Restores the saved state and notifies derived surfaces, even if the state did not
		// change.
		this.OnStateChanged(this.state = this.savedState);
	}

	protected virtual void OnStateChanged(sg_줍 state)
	{
	}

	/// <summary>
	/// Only drops the CoreGraphics reference; it does not release that object, and GetFlag and
	/// GetWorkbookSet fail afterwards.
	/// </summary>
	public virtual void Dispose()
	{
		this.coreGraphics = null;
	}

	internal abstract void AddUIElement(sg_쬨 uiElement);

	internal abstract void DrawUIElement(sg_쬨 uiElement, sg_졾 brush, sg_쩗 pen);

	internal abstract sg_죖 GetGraphicsMode(sg_쬨 uiElement);

	internal abstract void InsertUIElement(int index, sg_쬨 uiElement);

	internal abstract void RemoveUIElement(sg_쬨 uiElement);

	internal abstract void RemoveUIElements();

	internal abstract void ResetUIElementSurface();

	internal abstract void ResetUIElementSurface(sg_쬨 uiElement);

	internal abstract void SetUIElementSurface(sg_쬨 uiElement);

	internal abstract void SetUIElementSurface(object o);

	internal abstract void MeasureText(sg_컥 textPainter);

	internal abstract double GetFontLineSpacing(sg_컥 textPainter);

	internal abstract sg_졾 GetBrush(SpreadsheetGear.Shapes.IFillFormat fillFormat, GraphicsPath graphicsPath, bool foreColor = false);

	internal abstract sg_졾 GetBrush(SpreadsheetGear.Shapes.IFillFormat fillFormat, sg_쩌 pathInfo, bool foreColor = false);

	internal abstract sg_졾 GetBrush(SpreadsheetGear.Shapes.IFillFormat fillFormat, sg_쩢[] points, bool hasGradientPath, bool foreColor = false);

	internal abstract sg_졾 GetBrush(SpreadsheetGear.Shapes.IFillFormat fillFormat, sg_쪃 rect, bool hasGradientPath, bool relativeToRect, bool invertColors, bool foreColor = false);

	internal abstract sg_졾 GetBrush(sg_풑.aoa type, sg_즲[] stops, sg_즧 properties, sg_쩌.ya pathInfo);

	internal abstract sg_졾 GetBrush(sg_퍨 hatchStyle, SpreadsheetGear.Color foreColor, SpreadsheetGear.Color backColor);

	internal abstract sg_졾 GetBrush(SpreadsheetGear.Color color, bool foreColor = false);

	internal abstract GraphicsPath GetPath();

	internal abstract sg_쩗 GetPen(SpreadsheetGear.Color color);

	internal abstract sg_쩗 GetPen(SpreadsheetGear.Color color, double width);

	internal abstract sg_쩗 GetPen(SpreadsheetGear.Color color, double width, sg_퍳 cap, sg_퍾 join, SpreadsheetGear.Shapes.LineDashStyle dashStyle);

	internal abstract sg_쩗 GetPen(SpreadsheetGear.Shapes.ILineFormat lineFormat);

	internal abstract sg_쩗 GetPen(SpreadsheetGear.Shapes.ILineFormat lineFormat, double maxWeightPoints, sg_퍳 cap, sg_퍾 join);

	internal abstract void Ellipse(sg_졾 brush, int x, int y, int width, int height);

	internal abstract void Ellipse(sg_졾 brush, sg_쩗 pen, sg_쪃 rect);

	internal abstract void Ellipse(sg_졾 brush, sg_쩗 pen, int x, int y, int width, int height);

	internal abstract void Ellipse(sg_쩗 pen, int x, int y, int width, int height);

	internal abstract void Line(sg_쩗 pen, int x1, int y1, int x2, int y2);

	internal abstract void Line(sg_쩗 pen, sg_쪯 segment);

	internal abstract void Lines(sg_쩗 pen, sg_쩢[] points, int offset, int nrOfPoints);

	internal abstract void Path(sg_졾 brush, GraphicsPath graphicsPath);

	internal abstract void Path(sg_졾 brush, sg_쩗 pen, GraphicsPath graphicsPath);

	internal abstract void Path(sg_쩗 pen, GraphicsPath graphicsPath);

	internal abstract void Polygon(sg_졾 brush, sg_쩢[] points, int offset, int nrOfPoints);

	internal abstract void Polygon(sg_졾 brush, sg_쩗 pen, sg_쩢[] points, int offset, int nrOfPoints);

	internal abstract void Rectangle(sg_졾 brush, sg_쪃 rect);

	internal abstract void Rectangle(sg_졾 brush, int x, int y, int width, int height);

	internal abstract void Rectangle(sg_졾 brush, sg_쩗 pen, sg_쪃 rect);

	internal abstract void Rectangle(sg_졾 brush, sg_쩗 pen, int x, int y, int width, int height);

	internal abstract void Rectangle(sg_쩗 pen, sg_쪃 rect);

	internal abstract void Rectangle(sg_쩗 pen, int x, int y, int width, int height);

	internal abstract bool IsVisible(sg_쪃 rect);

	internal abstract void IntersectClip(sg_쪃 rect);

	internal abstract void IntersectClip(List<sg_쪃> list);

	internal abstract void ResetClip();

	internal abstract void SetClip(sg_쪃 rect);

	internal abstract void TranslateTransform(double dx, double dy);

	internal abstract void ResetTransform();

	internal abstract void Transform(sg_쩁 matrix);

	private CoreGraphics coreGraphics;

	private int zoom;

	private double dpiX;

	private double dpiY;

	/// <summary>
	/// Pixel width of one point at dpiX, never below 1; set by SetResolution.
	/// </summary>
	private int onePointWidth;

	private bool printing;

	private bool blackAndWhite;

	private sg_줍 state;

	/// <summary>
	/// The single state that RestoreState returns to.
	/// </summary>
	private sg_줍 savedState;
}
internal abstract class GraphicsImage {
	/// <summary>
	/// The base version does nothing and never calls action.
	/// </summary>
	internal virtual void ForEachComObject<T>(GraphicsInfo graphicsInfo, Action<T> action)
	{
	}

	internal abstract void Dispose();
}
internal class ImageMetrics {
	/// <summary>
	/// Throws for any blip type other than JPEG or PNG, naming the rejected type in the message.
	/// </summary>
	internal virtual void ValidateBlipType(sg_팦.BlipType blipType)
	{
		if (blipType != sg_팦.BlipType.Jpeg && blipType != sg_팦.BlipType.Png)
		{
			throw new InvalidOperationException("Unsupported image type: " + blipType.ToString());
		}
	}

	/// <summary>
	/// The base version returns null rather than converted data.
	/// </summary>
	internal virtual byte[] ConvertImageData(byte[] data)
	{
		return null;
	}

	/// <summary>
	/// Delegates parsing of the raw bytes to sg_팦.aha.빏 and returns its success flag.
	/// </summary>
	internal virtual bool TryGetImageDimensions(byte[] data, out double width, out double height, out double dpiX, out double dpiY, out double offsetX, out double offsetY)
	{
		return sg_팦.aha.빏(data, out width, out height, out dpiX, out dpiY, out offsetX, out offsetY);
	}

	/// <summary>
	/// pictureFormat must be an sg_팦.eu.aka, or the cast yields null and the call throws. The
	/// fallback runs only when the stored size cannot be read.
	/// </summary>
	internal void GetPictureSize(SpreadsheetGear.Shapes.IPictureFormat pictureFormat, out double width, out double height, out double dpiX, out double dpiY)
	{
		if (!(pictureFormat as sg_팦.eu.aka).빰().븹(out width, out height, out dpiX, out dpiY))
		{
			this.GetPictureSizeFallback(pictureFormat, out width, out height, out dpiX, out dpiY);
		}
	}

	/// <summary>
	/// The base version sets every output to zero and then throws, so callers get a size only from
	/// an override.
	/// </summary>
	internal virtual void GetPictureSizeFallback(SpreadsheetGear.Shapes.IPictureFormat pictureFormat, out double width, out double height, out double dpiX, out double dpiY)
	{
		width = (height = (dpiX = (dpiY = 0.0)));
		throw new InvalidOperationException("Unable to determine picture size.");
	}
}
/// <summary>
/// Prepares a workbook set for clipboard use; the details are left to implementations.
/// </summary>
internal abstract class GraphicsInfo {
	internal abstract void InitForClipboard(sg_졇 workbookSetToInit);
}
