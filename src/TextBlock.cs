/*
 * Lays out and draws formatted text runs inside a rectangular box. TextBlock.Layout turns the
 * block's size limits and margins into a maximum width and height, then feeds every character
 * through ParagraphLayout. ParagraphLayout builds LineLayout rows of TextSegment pieces, breaking
 * at spaces or dashes when wrapping and stopping once the height limit is reached. Layout writes
 * the unrotated, rotated and content extents and the margins back onto the element, and Draw and
 * CollectText read them to place, clip and rotate the text. One ScanContext is shared across every
 * step: it holds the open segment index, the last break position and width, activity flags and the
 * glyph sink, so layout must run (via EnsureLayout) before drawing, collecting or copying glyphs.
 */
using System;
using System.Globalization;

internal class TextBlock : TextElement
{
	// Flags of the text block itself (V6 keeps them on its cell text renderer, outside the
	// TextElement options; no build declares them): auto size lays out without limits, a forced
	// ellipsis trims by character (else by word), truncated is set by the last layout, and
	// rotated text may align with its rotation.
	private bool autoSize;

	private bool ellipsisForced;

	private bool textTruncated;

	private bool alignsWithRotation;

	internal bool IsAutoSize() => autoSize;

	internal void SetAutoSize(bool value) => autoSize = value;

	internal bool IsEllipsisForced => ellipsisForced;

	internal void SetEllipsisForced(bool value) => ellipsisForced = value;

	internal bool IsTextTruncated() => textTruncated;

	internal void SetTruncated(bool value) => textTruncated = value;

	internal bool AlignsWithRotation => alignsWithRotation;

	internal void SetAlignsWithRotation(bool value) => alignsWithRotation = value;

	/// <summary>
	/// Created on first use by GetParagraphLayout and kept afterwards; Reset empties its lines but
	/// keeps the object.
	/// </summary>
	private TextBlock.ParagraphLayout paragraphLayout;

	/// <summary>
	/// Layout clears the pending flag as its last step, so repeated calls do nothing until the
	/// element is marked pending again.
	/// </summary>
	internal void EnsureLayout(RenderContext context, ScanContext state)
	{
		if (IsLayoutPending())
			PerformLayout(context, state);
	}

	/// <summary>
	/// Seeds the width and height limits from the column and row counts; Layout reads TopSpread and
	/// TopValue as limits and overwrites them with the rotated box size.
	/// </summary>
	internal void FitToElement(RenderContext context, ScanContext state)
	{
		base.ResetLayout();
		SetTopSpread(GetColumnCount());
		SetTopValue(GetRowCount());
		EnsureLayout(context, state);
	}

	/// <summary>
	/// With no runs FindTallestFont returns null, so this and GetCharWidth need at least one run.
	/// </summary>
	internal double GetLineHeight(RenderDevice context)
	{
		return FindTallestFont(context, TextState()).LineSpacing;
	}

	internal double GetCharWidth(RenderDevice context)
	{
		return FindWidestFont(context, TextState()).CharWidth;
	}

	/// <summary>
	/// In compact mode the block lays itself out on the device; otherwise the context applies the
	/// text format. Virtual so GlyphBlock can wrap it with its own collector setup.
	/// </summary>
	internal virtual void PerformLayout(RenderContext context, ScanContext state)
	{
		if (context.IsCompact())
		{
			Layout(context.GetDevice(), state);
			return;
		}
		context.ApplyTextFormat(this);
	}

	/// <summary>
	/// Works in three phases: derive limits from TopSpread/TopValue less the margins, run one
	/// ParagraphLayout pass, then clamp and store eight extents. OffsetSpread/OffsetValue receive
	/// the unrotated box, TopSpread/TopValue the rotated box, TextWidth/TextHeight the content,
	/// SideSpread/SideValue the rotated content, and Order the line count. TopSpread/TopValue are
	/// therefore both input and output, which FitToElement and FittedTextBlock.Measure depend on.
	/// </summary>
	internal void Layout(RenderDevice context, ScanContext state)
	{
		// TextSegment.AddGlyph stores and counts glyphs only while the state is active, so for
		// Plain elements segments carry widths but keep a count of zero.
		state.SetActive(GetElementKind() != UIElementKind.Plain);
		ParagraphLayout paragraph = GetParagraphLayout();
		UIElementKind marginKind = GetElementKind();
		TextElementRun.ParagraphList paragraphs = TextState();
		FontInfo tallestFont = FindTallestFont(context, paragraphs);
		TextMargins margins = tallestFont.GetMargins(context, marginKind);
		float horizontalMargin = margins.Left + margins.Right;
		float verticalMargin = margins.Top + margins.Bottom;
		double lineHeight = tallestFont.LineSpacing;
		bool optionA = IsOptionA();
		bool autoSize = IsAutoSize();
		bool smallRotation = HasSmallRotation();
		bool autoRotation = IsAutoRotation();
		bool multipleLines = HasMultipleLines();
		// AddParagraphs clears the state's enabled flag for the character whose running count
		// equals this index; -1 never matches.
		int breakIndex = multipleLines ? lineLayout.GetPaddingPosition(0) : -1;
		bool wrap = IsOptionM();
		int rotation = Rotation();
		int lineCount = 1;
		double textWidth = 0d;
		double textHeight = 0d;
		double outerWidth = 0d;
		double outerHeight = 0d;
		double maxWidth, maxHeight;
		// A limit of zero means no limit; it is turned into infinity further down.
		if (autoSize)
		{
			maxWidth = maxHeight = 0d;
		}
		else
		{
			maxWidth = TopSpread();
			maxHeight = TopValue();
		}

		// Example: TopSpread 100 with left and right margins of 3 gives maxWidth 94. Margins of 60
		// each would give -20, so nothing fits, the layout is discarded and every extent ends up
		// zero. A zero limit skips the subtraction and stays unlimited.
		bool fits = true;
		if (maxWidth != 0d)
		{
			maxWidth -= horizontalMargin;
			if (maxWidth <= 0d)
				fits = false;
		}
		if (maxHeight != 0d)
		{
			maxHeight -= verticalMargin;
			if (maxHeight <= 0d)
				fits = false;
		}

		double boxWidth, boxHeight, rotatedBoxWidth, rotatedBoxHeight;
		double contentWidth, contentHeight, rotatedContentWidth, rotatedContentHeight;
		if (fits)
		{
			EllipsisMode ellipsisMode = EllipsisMode.None;
			bool allowOverflow;
			// Bounded mode: auto rotation drops the width limit, a small rotation without option G
			// fits the limits to the rotated box, option E picks the ellipsis style from
			// IsEllipsisForced, and extra lines are not allowed to overflow.
			if (optionA)
			{
				if (autoRotation)
				{
					maxWidth = 0d;
				}
				else if (!autoSize)
				{
					if (smallRotation && !IsOptionG())
						ChartUtil.FitRotatedSize(rotation, ref maxWidth, ref maxHeight);
				}
				if (IsOptionE())
					ellipsisMode = IsEllipsisForced ? EllipsisMode.Forced : EllipsisMode.Fitted;
				allowOverflow = false;
			}
			else
			{
				// Unbounded mode: the height limit is always dropped, and the width limit too
				// under auto rotation.
				if (autoRotation)
					maxWidth = maxHeight = 0d;
				else
					maxHeight = 0d;
				allowOverflow = true;
			}

			// Anything not positive after the adjustments means unlimited; infinity lets every
			// width and height comparison in ParagraphLayout pass. The two flags record whether to
			// clamp the measured size afterwards.
			bool hasMaxWidth = maxWidth > 0d;
			bool hasMaxHeight = maxHeight > 0d;
			if (!hasMaxWidth)
				maxWidth = double.PositiveInfinity;
			if (!hasMaxHeight)
				maxHeight = double.PositiveInfinity;

			TextAnchor horizontalAnchor, verticalAnchor;
			// Anchors are resolved before Begin because ParagraphLayout uses a Justify horizontal
			// anchor to split words into segments and to decide how lines are finished.
			ResolveAnchors(HorizontalAnchor, VerticalAnchor, rotation, smallRotation, autoRotation, multipleLines, out horizontalAnchor, out verticalAnchor);
			// Begin discards any earlier lines, AddParagraphs places the characters and Finish
			// commits the last open line; the three must run in this order.
			paragraph.Begin(state, horizontalAnchor, verticalAnchor, ellipsisMode, wrap, autoRotation, allowOverflow, maxWidth, maxHeight);
			paragraph.AddParagraphs(context, state, paragraphs, breakIndex);
			paragraph.Finish(state);
			lineHeight = paragraph.MaxLineHeight;
			textWidth = paragraph.Width;
			// Example: a measured width of 10 becomes 15.
			if (autoRotation)
				textWidth *= 1.5;
			textHeight = paragraph.Height;
			// At least one, so the height formulas below still give one line's height for empty
			// text.
			lineCount = Math.Max(paragraph.LineCount, 1);
			SetTruncated(paragraph.IsTruncated);
			if (hasMaxWidth)
				textWidth = Math.Min(textWidth, maxWidth);
			if (hasMaxHeight)
				textHeight = Math.Min(textHeight, maxHeight);
			if (optionA)
			{
				// With uniform line heights the height is recomputed from the count, replacing the
				// clamped value: three lines of 15 give 45.
				if (!paragraphs.HasVariableLineHeights)
					textHeight = lineHeight * lineCount;
				// Changes state for the next layout: the forced-ellipsis flag is flipped, and
				// option B is cleared when more than one line was produced.
				if (IsOptionK() && ellipsisMode == EllipsisMode.Forced)
				{
					if (lineCount > 1)
						SetOptionB(false);
					SetEllipsisForced(!IsEllipsisForced);
				}
			}
			else if (!autoRotation && !wrap)
			{
				// Non-wrapping, non-stacked text also takes its height from line height times line
				// count.
				textHeight = lineHeight * lineCount;
			}
			outerWidth = textWidth + horizontalMargin;
			outerHeight = textHeight + verticalMargin;
		}
		else
		{
			// Releases glyphs when the sink keeps them and resets the lines; the outer size stays
			// zero, so every extent below is zero.
			paragraph.Discard(state);
		}

		// Both are zero when layout was skipped, or when empty text sits inside zero margins.
		if (outerWidth == 0d && outerHeight == 0d)
		{
			boxWidth = boxHeight = rotatedBoxWidth = rotatedBoxHeight = 0d;
			contentWidth = contentHeight = rotatedContentWidth = rotatedContentHeight = 0d;
		}
		else
		{
			contentWidth = rotatedContentWidth = textWidth;
			contentHeight = rotatedContentHeight = textHeight;
			boxWidth = rotatedBoxWidth = outerWidth;
			boxHeight = rotatedBoxHeight = outerHeight;
			// RotateExtent turns the box and content sizes into rotated extents. Unless option L
			// is set, the margins are replaced by their rotated sums split evenly: sums 4 and 2
			// rotated to 2 and 4 give left and right 1, top and bottom 2.
			if (smallRotation)
			{
				context.RotateExtent(rotation, ref rotatedBoxWidth, ref rotatedBoxHeight);
				context.RotateExtent(rotation, ref rotatedContentWidth, ref rotatedContentHeight);
				if (!IsOptionL())
				{
					double marginWidth = margins.Left + margins.Right;
					double marginHeight = margins.Top + margins.Bottom;
					context.RotateExtent(rotation, ref marginWidth, ref marginHeight);
					float half;
					margins.Right = half = ChartUtil.ToFloat(marginWidth * 0.5);
					margins.Left = half;
					margins.Bottom = half = ChartUtil.ToFloat(marginHeight * 0.5);
					margins.Top = half;
				}
			}
		}

		base.SetOffsetSpread(ChartUtil.ToFloat(boxWidth));
		SetOffsetValue(ChartUtil.ToFloat(boxHeight));
		SetTopSpread(ChartUtil.ToFloat(rotatedBoxWidth));
		SetTopValue(ChartUtil.ToFloat(rotatedBoxHeight));
		base.SetTextWidth(contentWidth);
		SetTextHeight(contentHeight);
		SetSideSpread(ChartUtil.ToFloat(rotatedContentWidth));
		SetSideValue(ChartUtil.ToFloat(rotatedContentHeight));
		base.SetExtent(margins);
		// Rounded up, so a rotated width of 12.2 stores 13 columns; FitToElement reads these back
		// as the next limits.
		if (optionA)
		{
			SetColumnCount((int)Math.Ceiling(rotatedBoxWidth));
			SetRowCount((int)Math.Ceiling(rotatedBoxHeight));
		}
		// lineHeight holds the paragraph's MaxLineHeight when layout ran, otherwise the tallest
		// font's spacing.
		if (lineHeight > 0d)
			SetOrder(lineCount);
		else
			SetOrder(0);
		SetLayoutPending(false);
	}

	internal virtual void Draw(RenderContext context, ScanContext state)
	{
		Draw(context, state, null, null);
	}

	/// <summary>
	/// The compact path fills the background, ensures layout, draws the lines and then the border;
	/// otherwise the context prepares the element for drawing. Brush and pen are null when called
	/// through the two-argument overload.
	/// </summary>
	internal virtual void Draw(RenderContext context, ScanContext state, RenderBrush brush, RenderPen pen)
	{
		if (context.IsCompact())
		{
			int x, y, width, height;
			// The bounds include the extra pixel GetPixelBounds adds for padded element kinds.
			GetPixelBounds(state.GetMode(), out x, out y, out width, out height);
			context.FillBox(brush, x, y, width, height);
			EnsureLayout(context, state);
			ParagraphLayout paragraph = GetParagraphLayout();
			if (paragraph.HasLines)
			{
				IGlyphStore sink = state.GetPrimaryCollector();
				bool smallRotation = HasSmallRotation();
				bool autoRotation = IsAutoRotation();
				bool multipleLines = HasMultipleLines();
				bool centerOnAnchor = base.HasAnchorX();
				TextMargins margins = Extent();
				int anchorX = AnchorX();
				double contentWidth = TextWidth();
				double contentHeight = TextHeight();
				float rotatedWidth = SideSpread();
				float rotatedHeight = SideValue();
				int rotation = Rotation();
				TextAnchor horizontal = HorizontalAnchor;
				TextAnchor vertical = VerticalAnchor;
				TextAnchor resolvedHorizontal, resolvedVertical;
				ResolveAnchors(horizontal, vertical, rotation, smallRotation, autoRotation, multipleLines, out resolvedHorizontal, out resolvedVertical);
				double textX, textY;
				bool clip;
				// Justify anchors widen the content to the space inside the margins so
				// ParagraphLayout.Draw can spread the slack: a box 100 wide with margins 2 and 2
				// and content 60 gives 96.
				if (resolvedHorizontal == TextAnchor.Justify)
				{
					float availableWidth = width - margins.Left - margins.Right;
					contentWidth = Math.Max(contentWidth, availableWidth);
					rotatedWidth = Math.Max(rotatedWidth, availableWidth);
				}
				if (resolvedVertical == TextAnchor.Justify)
				{
					float availableHeight = height - margins.Top - margins.Bottom;
					contentHeight = Math.Max(contentHeight, availableHeight);
					rotatedHeight = Math.Max(rotatedHeight, availableHeight);
				}
				// The origin uses the unresolved alignment anchors, which are only Near, Center or
				// Far; the resolved anchors only widen the content above.
				GetTextOrigin(ref margins, horizontal, vertical, x, y, width, height, contentWidth, contentHeight, anchorX, centerOnAnchor, out textX, out textY);
				// Clipping is also needed when the lines are taller than the stored content
				// height, as when lines overflowed the height limit.
				clip = NeedsClip(x, y, width, height, textX, textY) || paragraph.Height > contentHeight;
				if (clip)
				{
					IntRect clipRect = new IntRect(x, y, width, height);
					context.SetClip(clipRect);
				}
				// Rotates about the centre of the unrotated content, then shifts that centre onto
				// the centre of the box placed by the rotated extents. Example: content 40×10 at
				// (10,20) has centre (30,25); rotated extents 10×40 placed at (25,5) also centre
				// at (30,25), so the shift is zero.
				if (smallRotation)
				{
					GraphicsTransform transform = context.GetDevice().CreateCache();
					double centerX = textX + contentWidth / 2d;
					double centerY = textY + contentHeight / 2d;
					transform.RotateAt(rotation, centerX, centerY);
					double rotatedX, rotatedY;
					GetTextOrigin(ref margins, horizontal, vertical, x, y, width, height, rotatedWidth, rotatedHeight, anchorX, centerOnAnchor, out rotatedX, out rotatedY);
					double rotatedCenterX = rotatedX + rotatedWidth / 2f;
					double rotatedCenterY = rotatedY + rotatedHeight / 2f;
					double offsetX = rotatedCenterX - centerX;
					double offsetY = rotatedCenterY - centerY;
					transform.Translate(offsetX, offsetY);
					context.DrawCache(transform);
				}
				paragraph.Draw(context, sink, textX, textY, contentWidth, contentHeight);
				// CommitDrawing pairs with DrawCache and ResetClip with SetClip, so both run only
				// when their opening call did.
				if (smallRotation)
					context.CommitDrawing();
				if (clip)
					context.ResetClip();
			}
			context.DrawBox(pen, x, y, width, height);
			return;
		}
		context.Prepare(this, brush, pen);
	}

	/// <summary>
	/// Uses the same origin and clip test as Draw but without justify widening or rotation, and
	/// hands the collector an origin relative to the box's top-left corner.
	/// </summary>
	internal void CollectText(RenderContext context, ScanContext state, TextCollector collector)
	{
		int x, y, width, height;
		GetPixelBounds(state.GetMode(), out x, out y, out width, out height);
		EnsureLayout(context, state);
		ParagraphLayout paragraph = GetParagraphLayout();
		if (paragraph.HasLines)
		{
			TextMargins margins = Extent();
			double contentWidth = TextWidth();
			double contentHeight = TextHeight();
			double textX, textY;
			GetTextOrigin(ref margins, HorizontalAnchor, VerticalAnchor, x, y, width, height, contentWidth, contentHeight, AnchorX(), base.HasAnchorX(), out textX, out textY);
			bool clipped = NeedsClip(x, y, width, height, textX, textY) || paragraph.Height > contentHeight;
			textX -= x;
			textY -= y;
			collector.Add(paragraph.FirstSegment, textX, textY, clipped);
		}
	}

	internal TextSegment GetFirstSegment()
	{
		ParagraphLayout paragraph = GetParagraphLayout();
		// FirstSegment reads line zero, so the empty case is answered here first.
		if (!paragraph.HasLines)
			return TextSegment.Empty;
		return paragraph.FirstSegment;
	}

	internal void ReleaseGlyphs(IGlyphStore sink)
	{
		GetParagraphLayout().ReleaseGlyphs(sink);
	}

	/// <summary>
	/// The offset is threaded through every line and segment in order; the value returned is the
	/// offset after the last one.
	/// </summary>
	internal int CopyGlyphs(IGlyphStore sink, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to)
	{
		return GetParagraphLayout().CopyGlyphs(sink, target, offset, length, ref cursor, from, to);
	}

	/// <summary>
	/// Keeps the first font with the greatest line spacing, since ties do not replace it; returns
	/// null when there are no runs.
	/// </summary>
	private FontInfo FindTallestFont(RenderDevice context, TextElementRun.ParagraphList paragraphs)
	{
		FontInfo tallest = null;
		for (int count = paragraphs.Count, i = 0; i < count; i++)
		{
			FontInfo font = context.GetFont(paragraphs.GetRun(i));
			if (tallest == null || font.LineSpacing > tallest.LineSpacing)
				tallest = font;
		}
		return tallest;
	}

	private FontInfo FindWidestFont(RenderDevice context, TextElementRun.ParagraphList paragraphs)
	{
		FontInfo widest = null;
		for (int count = paragraphs.Count, i = 0; i < count; i++)
		{
			FontInfo font = context.GetFont(paragraphs.GetRun(i));
			if (widest == null || font.CharWidth > widest.CharWidth)
				widest = font;
		}
		return widest;
	}

	/// <summary>
	/// Uses ResetLayout rather than Discard, so glyphs held by a sink are not released here.
	/// </summary>
	internal override void Reset()
	{
		base.Reset();
		if (paragraphLayout != null)
			paragraphLayout.ResetLayout();
	}

	private ParagraphLayout GetParagraphLayout()
	{
		if (paragraphLayout == null)
			paragraphLayout = new ParagraphLayout();
		return paragraphLayout;
	}

	/// <summary>
	/// Zero until a layout has created the paragraph.
	/// </summary>
	protected int FirstLineSegmentCount
	{
		get
		{
			if (paragraphLayout == null)
				return 0;
			return paragraphLayout.FirstLineSegmentCount;
		}
	}

	/// <summary>
	/// The three centred alignments map to Center, Right to Far, and every other value, Justify
	/// included, to Near; Justify is applied later by ResolveAnchors.
	/// </summary>
	protected TextAnchor HorizontalAnchor
	{
		get
		{
			TextAnchor anchor;
			switch (HorizontalAlignment())
			{
				case SpreadsheetGear.HAlign.Center:
				case SpreadsheetGear.HAlign.CenterAcrossSelection:
				case SpreadsheetGear.HAlign.Distributed:
					anchor = TextAnchor.Center;
					break;
				case SpreadsheetGear.HAlign.Right:
					anchor = TextAnchor.Far;
					break;
				default:
					anchor = TextAnchor.Near;
					break;
			}
			return anchor;
		}
	}

	/// <summary>
	/// Top and Justify map to Near, Center and Distributed to Center, and every other value to Far.
	/// </summary>
	protected TextAnchor VerticalAnchor
	{
		get
		{
			TextAnchor anchor;
			switch (base.VerticalAlignment())
			{
				case SpreadsheetGear.VAlign.Top:
				case SpreadsheetGear.VAlign.Justify:
					anchor = TextAnchor.Near;
					break;
				case SpreadsheetGear.VAlign.Center:
				case SpreadsheetGear.VAlign.Distributed:
					anchor = TextAnchor.Center;
					break;
				default:
					anchor = TextAnchor.Far;
					break;
			}
			return anchor;
		}
	}

	/// <summary>
	/// Except for the four unpadded kinds and option A, width and height grow by one pixel: 64×20
	/// becomes 65×21.
	/// </summary>
	protected void GetPixelBounds(RenderPassState bounds, out int x, out int y, out int width, out int height)
	{
		GetMargins(bounds, out x, out y, out width, out height);
		UIElementKind kind = GetElementKind();
		if (kind != UIElementKind.UnpaddedA && kind != UIElementKind.UnpaddedB && kind != UIElementKind.UnpaddedC && kind != UIElementKind.UnpaddedD && !IsOptionA())
		{
			width++;
			height++;
		}
	}

	protected void GetPixelBounds(RenderPassState bounds, out double x, out double y, out double width, out double height)
	{
		int left, top, pixelWidth, pixelHeight;
		GetPixelBounds(bounds, out left, out top, out pixelWidth, out pixelHeight);
		x = left;
		y = top;
		width = pixelWidth;
		height = pixelHeight;
	}

	/// <summary>
	/// Whether the text origin falls outside the element's box, so drawing must be clipped to it.
	/// </summary>
	private static bool NeedsClip(int x, int y, int width, int height, double textX, double textY)
	{
		// Only the origin point is tested and the edges count as inside, so an origin exactly at x
		// + width is not clipped.
		return textX < x || textY < y || textX > x + width || textY > y + height;
	}

	/// <summary>
	/// Example: centred in a box 100 wide with content 60 moves right by 20, and Far moves it by
	/// 40. With centerOnAnchor, anchorX 50 and content 20 put it at 41. A Justify anchor matches no
	/// case and leaves the position unmoved; the margin offset is added last.
	/// </summary>
	protected void GetTextOrigin(ref TextMargins margins, TextAnchor horizontal, TextAnchor vertical, double x, double y, double width, double height, double contentWidth, double contentHeight, double anchorX, bool centerOnAnchor, out double textX, out double textY)
	{
		textX = x;
		textY = y;
		switch (horizontal)
		{
			case TextAnchor.Center:
				if (centerOnAnchor)
					textX = anchorX - contentWidth / 2d + 1d;
				else
					textX += (width - contentWidth) / 2d;
				break;
			case TextAnchor.Far:
				textX += width - contentWidth;
				break;
			case TextAnchor.Near:
				break;
		}
		switch (vertical)
		{
			case TextAnchor.Center:
				textY += (height - contentHeight) / 2d;
				break;
			case TextAnchor.Far:
				textY += height - contentHeight;
				break;
			case TextAnchor.Near:
				break;
		}
		double offsetX, offsetY;
		GetMarginOffset(ref margins, horizontal, vertical, out offsetX, out offsetY);
		textX += offsetX;
		textY += offsetY;
	}

	/// <summary>
	/// Far subtracts the right or bottom margin, Near and Justify add the left or top margin, and
	/// Center adds the absolute difference of the two: margins 5 and 2 give 3, equal margins give
	/// 0.
	/// </summary>
	protected void GetMarginOffset(ref TextMargins margins, TextAnchor horizontal, TextAnchor vertical, out double offsetX, out double offsetY)
	{
		float left = margins.Left;
		float top = margins.Top;
		float right = margins.Right;
		float bottom = margins.Bottom;
		switch (horizontal)
		{
			case TextAnchor.Far:
				offsetX = -right;
				break;
			case TextAnchor.Center:
				offsetX = Math.Abs(left - right);
				break;
			default:
				offsetX = left;
				break;
		}
		switch (vertical)
		{
			case TextAnchor.Far:
				offsetY = -bottom;
				break;
			case TextAnchor.Center:
				offsetY = Math.Abs(top - bottom);
				break;
			default:
				offsetY = top;
				break;
		}
	}

	/// <summary>
	/// Checked in order of precedence: multiple lines force horizontal Near with vertical kept;
	/// auto rotation forces Center; a small rotation aligned with its rotation makes the horizontal
	/// anchor follow the vertical at 90, mirror it at -90 and centre at other angles; a small
	/// rotation without that flag keeps both. Only unrotated text can become Justify, from the
	/// alignment values.
	/// </summary>
	protected void ResolveAnchors(TextAnchor horizontal, TextAnchor vertical, double rotation, bool smallRotation, bool autoRotation, bool multipleLines, out TextAnchor resolvedHorizontal, out TextAnchor resolvedVertical)
	{
		resolvedHorizontal = horizontal;
		resolvedVertical = vertical;
		if (multipleLines)
		{
			resolvedHorizontal = TextAnchor.Near;
			return;
		}
		if (autoRotation)
		{
			resolvedHorizontal = TextAnchor.Center;
			return;
		}
		if (smallRotation)
		{
			if (AlignsWithRotation)
			{
				if (rotation == 90d)
				{
					switch (vertical)
					{
						case TextAnchor.Near:
							resolvedHorizontal = TextAnchor.Near;
							break;
						case TextAnchor.Center:
							resolvedHorizontal = TextAnchor.Center;
							break;
						case TextAnchor.Far:
							resolvedHorizontal = TextAnchor.Far;
							break;
					}
					return;
				}
				if (rotation == -90d)
				{
					switch (vertical)
					{
						case TextAnchor.Near:
							resolvedHorizontal = TextAnchor.Far;
							break;
						case TextAnchor.Center:
							resolvedHorizontal = TextAnchor.Center;
							break;
						case TextAnchor.Far:
							resolvedHorizontal = TextAnchor.Near;
							break;
					}
					return;
				}
				resolvedHorizontal = TextAnchor.Center;
			}
		}
		else
		{
			if (HorizontalAlignment() == SpreadsheetGear.HAlign.Justify)
				resolvedHorizontal = TextAnchor.Justify;
			if (base.VerticalAlignment() == SpreadsheetGear.VAlign.Justify)
				resolvedVertical = TextAnchor.Justify;
		}
	}

	/// <summary>
	/// Keeps glyphs in its own list and acts as the primary collector while it lays out or draws.
	/// KeepsGlyphs is false, so Discard never releases them, ReleaseRun does nothing and CopyRun
	/// copies nothing.
	/// </summary>
	internal class GlyphBlock : TextBlock, IGlyphStore
	{
		private ValueList<CharacterInfo> glyphs;

		internal GlyphBlock()
		{
			// The list is a struct field and must be initialised before the first Push.
			glyphs.SetEmpty();
		}

		/// <summary>
		/// The glyph list is cleared only here, before layout; drawing adds no new layout, so
		/// segment start indices stay valid between layout and draw.
		/// </summary>
		internal override void PerformLayout(RenderContext context, ScanContext state)
		{
			if (context.GetDevice().IsCompact)
			{
				bool detached;
				Detach(context, false, out detached);
				if (context.IsCompact())
				{
					glyphs.Clear();
					state.SetPrimaryCollector(this);
				}
				base.PerformLayout(context, state);
				Reattach(context, false, detached);
				return;
			}
			base.PerformLayout(context, state);
		}

		internal override void Draw(RenderContext context, ScanContext state, RenderBrush brush, RenderPen pen)
		{
			if (context.GetDevice().IsCompact)
			{
				bool detached;
				Detach(context, true, out detached);
				if (context.IsCompact())
					state.SetPrimaryCollector(this);
				base.Draw(context, state, brush, pen);
				Reattach(context, true, detached);
				return;
			}
			base.Draw(context, state, brush, pen);
		}

		/// <summary>
		/// Pairs with Reattach: when the context is not compact it sets the dirty flag, begins
		/// rendering and ends the series, and reports detached so Reattach restarts the series and
		/// sets the flag again.
		/// </summary>
		private void Detach(RenderContext context, bool isDrawing, out bool detached)
		{
			if (!context.IsCompact())
			{
				SetAddToDirty(isDrawing);
				context.BeginRender(this);
				context.EndSeries(this);
				detached = true;
				return;
			}
			detached = false;
		}

		private void Reattach(RenderContext context, bool isDrawing, bool detached)
		{
			if (detached)
			{
				context.BeginSeries(this);
				SetAddToDirty(isDrawing);
			}
		}

		bool IGlyphStore.KeepsGlyphs()
		{
			return false;
		}

		/// <summary>
		/// Returns the segment's existing start when it already has glyphs, else the new glyph's
		/// index; on an empty list a segment's first glyph gets 0 and its second returns 0 again. A
		/// segment's glyphs are contiguous only when glyphs arrive segment by segment.
		/// </summary>
		int IGlyphStore.AddGlyph(ref CharacterInfo glyph, int startIndex, int count)
		{
			glyphs.Push(glyph);
			if (count != 0)
				return startIndex;
			return glyphs.Count - 1;
		}

		void IGlyphStore.GetGlyph(int index, out CharacterInfo glyph)
		{
			glyph = glyphs[index];
		}

		void IGlyphStore.GetGlyph(int index, out int codePoint, out double width)
		{
			// Reads the list's backing array directly, avoiding a copy of each CharacterInfo.
			CharacterInfo[] items = glyphs.AllItems;
			codePoint = items[index].CodePoint;
			width = items[index].NumericValue;
		}

		void IGlyphStore.GetGlyph(int index, out ushort character, out double width)
		{
			CharacterInfo[] items = glyphs.AllItems;
			character = items[index].CharValue;
			width = items[index].NumericValue;
		}

		void IGlyphStore.GetWidth(int index, out double width, out bool isWhitespace)
		{
			CharacterInfo[] items = glyphs.AllItems;
			width = items[index].NumericValue;
			isWhitespace = items[index].IsWhitespace();
		}

		void IGlyphStore.ReleaseRun(int startIndex, int count)
		{
		}

		int IGlyphStore.CopyRun(ref int startIndex, ref int count, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to)
		{
			// Returns -1 in place of the offset it was given.
			return -1;
		}
	}

	/// <summary>
	/// The element kind is taken from the last Measure call and starts as Cell.
	/// </summary>
	internal class FittedTextBlock : TextBlock
	{
		private UIElementKind kind = UIElementKind.Cell;

		internal override UIElementKind GetElementKind()
		{
			return kind;
		}

		internal int GetLineHeightInPixels(RenderDevice context, UIElementKind elementKind, FontRecord format)
		{
			FontInfo font = context.GetCachedFont(format);
			TextMargins margins = font.GetMargins(context, UIElementKind.Cell);
			// Example: spacing 15.2 plus margins 1 and 1 gives 17.2, rounded up to 18 pixels
			// before conversion.
			double height = font.LineSpacing + (margins.Top + margins.Bottom);
			// MeasureHeight callers take twips (RenderDevice.TwipsToPixelsY, AutoFitRows), as the
			// twin in CellText.2.cs converts.
			return context.PixelsToTwipsY(Math.Ceiling(height));
		}

		/// <summary>
		/// Horizontal text first tries the font's direct measurement against the limits less
		/// margins, then clamps and adds the margins back. When a margin uses up a limit the result
		/// is 0×0. Vertical text, or a failed fast measurement, falls back to a full Layout on this
		/// block.
		/// </summary>
		internal void Measure(RenderDevice context, ScanContext state, UIElementKind elementKind, FontRecord format, string text, bool vertical, bool option, double maxWidth, double maxHeight, out double width, out double height)
		{
			kind = elementKind;
			width = height = 0d;
			double availableWidth = maxWidth;
			double availableHeight = maxHeight;
			bool hasMaxWidth = availableWidth > 0d;
			bool hasMaxHeight = availableHeight > 0d;
			if (!vertical)
			{
				FontInfo font = context.GetCachedFont(format);
				TextMargins margins = font.GetMargins(context, elementKind);
				float horizontalMargin = margins.Left + margins.Right;
				float verticalMargin = margins.Top + margins.Bottom;
				if (hasMaxWidth)
				{
					availableWidth -= horizontalMargin;
					if (availableWidth <= 0d)
						return;
				}
				else
				{
					availableWidth = double.PositiveInfinity;
				}
				if (hasMaxHeight)
				{
					availableHeight -= verticalMargin;
					if (availableHeight <= 0d)
						return;
				}
				else
				{
					availableHeight = double.PositiveInfinity;
				}
				if (font.TryMeasure(context, text, out width, out height, availableWidth))
				{
					if (hasMaxWidth)
						width = Math.Min(width, availableWidth);
					if (hasMaxHeight)
						height = Math.Min(height, availableHeight);
					width += horizontalMargin;
					height += verticalMargin;
					return;
				}
			}
			// The original limits are restored because Layout subtracts margins itself; a limit
			// that was not positive becomes 0, meaning unlimited.
			if (hasMaxWidth)
				availableWidth = maxWidth;
			else
				availableWidth = 0d;
			if (hasMaxHeight)
				availableHeight = maxHeight;
			else
				availableHeight = 0d;
			// Reset clears the previous measurement before the format and text are loaded; the
			// result is read back from the rotated box that Layout writes into TopSpread and
			// TopValue.
			Reset();
			ApplyFormat(format);
			SetText(text);
			if (vertical)
				SetRotation(255);
			SetTopSpread(ChartUtil.ToFloat(availableWidth));
			SetTopValue(ChartUtil.ToFloat(availableHeight));
			Layout(context, state);
			width = TopSpread();
			height = TopValue();
		}

		/// <summary>
		/// Measures rich runs from the escaped-name buffer at a given rotation with only a width
		/// limit, since the height limit is 0.
		/// </summary>
		internal void Measure(RenderDevice context, ScanContext state, UIElementKind elementKind, EscapedNameBuffer.NameEntry[] entries, ref EscapedNameBuffer buffer, FontRecord format, int rotation, double maxWidth, out double width, out double height)
		{
			kind = elementKind;
			Reset();
			LoadRuns(ref buffer, entries, format);
			SetRotation(rotation);
			SetTopSpread(ChartUtil.ToFloat(maxWidth));
			SetTopValue(0f);
			Layout(context, state);
			width = TopSpread();
			height = TopValue();
		}
	}

	/// <summary>
	/// One line of segments. width holds the committed segments only; the segment being filled is
	/// the one at the state's current index, and its width joins width when it is committed.
	/// tallestFont decides the line height and the drawing baseline.
	/// </summary>
	internal class LineLayout
	{
		private ValueList<TextBlock.TextSegment> segments;
		private FontInfo font;
		private FontInfo tallestFont;
		private SpreadsheetGear.Color color;
		private double width;

		internal LineLayout()
		{
			segments.SetEmpty();
		}

		internal int SegmentCount
		{
			get { return segments.Count; }
		}

		internal bool HasSegments
		{
			get { return SegmentCount > 0; }
		}

		internal TextSegment[] Segments
		{
			get { return segments.AllItems; }
		}

		internal double Height
		{
			get { return tallestFont.LineSpacing; }
		}

		internal double Width
		{
			get { return width; }
		}

		/// <summary>
		/// Counts the EndOfLine markers that AddGlyph inserts between words when justifying;
		/// ParagraphLayout.Draw spreads slack across them.
		/// </summary>
		internal int BreakCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < SegmentCount; i++)
				{
					if (Segments[i].IsLineBreak)
						count++;
				}
				return count;
			}
		}

		internal TextSegment FirstSegment
		{
			get
			{
				if (SegmentCount <= 0)
					return TextSegment.Empty;
				return Segments[0];
			}
		}

		/// <summary>
		/// When justifying, a visible glyph after trailing space commits the segment and pushes an
		/// EndOfLine marker, so each word gets its own segment. When the segment reports a break,
		/// the state records its index, the tallest font so far and the line width up to the break;
		/// Split uses these values.
		/// </summary>
		internal void AddGlyph(ScanContext state, ref CharacterInfo glyph, bool justify)
		{
			if (justify && !glyph.IsWhitespace() && SegmentCount > 0 && Segments[SegmentCount - 1].InTrailingSpace)
			{
				CommitSegment(state);
				segments.Push(TextSegment.EndOfLine);
			}
			int index;
			bool isBreak;
			if (!state.HasCurrentIndex())
			{
				state.SetCurrentIndex(SegmentCount);
				TextSegment segment = TextSegment.Empty;
				segment.SetFormat(font, color);
				segments.Push(segment);
			}
			index = state.GetCurrentIndex();
			// Segments returns the backing array, so calling AddGlyph on the element changes the
			// stored struct in place rather than a copy.
			Segments[index].AddGlyph(state, ref glyph, out isBreak);
			if (isBreak)
			{
				state.SetEndIndex(index);
				state.SetResult(tallestFont);
				state.SetEndValue(width + state.GetStartValue());
			}
		}

		internal void AddEllipsis(IGlyphStore sink, EllipsisMode mode, double maxWidth)
		{
			int dotsLeft = 3;
			int index = SegmentCount;
			while (index-- > 0)
			{
				TextSegment segment = Segments[index];
				CharacterInfo dot;
				segment.Font.GetDotGlyph(out dot);
				double ellipsisWidth = dot.NumericValue * dotsLeft;
				double segmentWidth = segment.TrimmedWidth;
				bool fitsWhole = mode == EllipsisMode.Forced || ellipsisWidth <= maxWidth - Width;
				bool isFirst = index == 0;
				if (fitsWhole || isFirst || ellipsisWidth <= segmentWidth)
				{
					segment.InsertEllipsis(sink, ref dot, ref dotsLeft, ref ellipsisWidth, fitsWhole, isFirst);
					double newWidth = segment.TrimmedWidth;
					if (segmentWidth != newWidth)
						width -= segmentWidth - newWidth;
					segment.HasEllipsis = true;
					// segment is a copy of the array element, so it has to be written back.
					Segments[index] = segment;
					return;
				}
				segments.RemoveAt(index);
				width -= segmentWidth;
			}
		}

		/// <summary>
		/// Closes the last segment; if no segment is open, its trailing space width is taken off
		/// the committed width. CommitSegment then adds any open segment.
		/// </summary>
		internal void Finish(ScanContext state)
		{
			if (SegmentCount > 0)
			{
				Segments[SegmentCount - 1].Close();
				if (!state.HasCurrentIndex())
					width -= Segments[SegmentCount - 1].TrailingWidth;
			}
			CommitSegment(state);
		}

		/// <summary>
		/// At a recorded break the segment is cut, the line's width and tallest font go back to
		/// their values at the break, and the remainder plus every later segment move to a new
		/// line. A line-break marker directly after the break segment is dropped. With no break
		/// recorded the line is finished and nextLine is null.
		/// </summary>
		internal void Split(ScanContext state, out LineLayout nextLine)
		{
			int breakSegment = state.GetEndIndex();
			if (breakSegment != -1)
			{
				TextSegment remainder;
				Segments[breakSegment].Split(state, out remainder);
				width = state.GetEndValue();
				tallestFont = state.GetResult();
				nextLine = new LineLayout();
				state.ResetPositions();
				if (!remainder.IsEmpty)
					nextLine.Append(state, ref remainder);
				int count = SegmentCount;
				int first = breakSegment + 1;
				for (int i = first; i < count; i++)
				{
					TextSegment segment = Segments[i];
					if (i > first || !segment.IsLineBreak)
						nextLine.Append(state, ref segment);
				}
				if (nextLine.font == null)
					nextLine.SetFormat(state, font, color);
				if (first < count)
					segments.RemoveRange(first, count - first);
				// The font is cleared on this line because further glyphs go to nextLine.
				font = null;
				return;
			}
			nextLine = null;
			Finish(state);
		}

		/// <summary>
		/// Committed width plus the width of the segment still being filled.
		/// </summary>
		internal double GetWidth(ScanContext state)
		{
			double result = Width;
			if (state.HasCurrentIndex())
				result += Segments[state.GetCurrentIndex()].Width;
			return result;
		}

		/// <summary>
		/// Marker segments move x by the justify spacing; every other segment moves it by its
		/// trimmed width and draws with the line's tallest font, so mixed fonts share one baseline.
		/// </summary>
		internal void Draw(RenderContext context, IGlyphStore sink, double x, double y, double breakSpacing)
		{
			for (int i = 0; i < SegmentCount; i++)
			{
				if (Segments[i].IsLineBreak)
					x += breakSpacing;
				else
					x += Segments[i].Draw(context, sink, tallestFont, x, y);
			}
		}

		/// <summary>
		/// With a segment open, the new format commits it so later glyphs start a new segment, and
		/// the tallest font can only grow; with none open the tallest font is replaced.
		/// </summary>
		internal void SetFormat(ScanContext state, FontInfo font, SpreadsheetGear.Color color)
		{
			if (state.HasCurrentIndex())
			{
				CommitSegment(state);
				if (tallestFont == null || font.LineSpacing > tallestFont.LineSpacing)
					tallestFont = font;
			}
			else
			{
				tallestFont = font;
			}
			this.font = font;
			this.color = color;
		}

		internal int CopyGlyphs(IGlyphStore sink, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to)
		{
			for (int i = 0; i < SegmentCount; i++)
				offset = Segments[i].CopyGlyphs(sink, target, offset, length, ref cursor, from, to);
			return offset;
		}

		internal void ReleaseGlyphs(IGlyphStore sink)
		{
			for (int i = 0; i < SegmentCount; i++)
				Segments[i].ReleaseGlyphs(sink);
		}

		/// <summary>
		/// The appended segment becomes the current one, so its width is added to the line at the
		/// next commit.
		/// </summary>
		private void Append(ScanContext state, ref TextSegment segment)
		{
			SetFormat(state, segment.Font, segment.Color);
			state.SetCurrentIndex(SegmentCount);
			segments.Push(segment);
		}

		/// <summary>
		/// The full width is added when the state is marked completed; otherwise trailing spaces
		/// are left out through TrimmedWidth.
		/// </summary>
		private void CommitSegment(ScanContext state)
		{
			if (state.HasCurrentIndex())
			{
				if (state.IsCompleted())
					width += Segments[state.GetCurrentIndex()].Width;
				else
					width += Segments[state.GetCurrentIndex()].TrimmedWidth;
				state.ClearCurrentIndex();
			}
		}
	}

	/// <summary>
	/// A run of glyphs in one font and colour, stored in a glyph sink from StartIndex for Count
	/// glyphs. width includes trailing spaces; trimmedWidth is the width before them and takes
	/// effect once the segment is closed.
	/// </summary>
	internal struct TextSegment
	{
		private FontInfo font;
		private SpreadsheetGear.Color color;
		private double trimmedWidth;
		private double width;
		private int startIndex;
		private ushort count;
		private TextSegment.SegmentFlags flags;

		internal static readonly TextSegment Empty;
		internal static readonly TextSegment EndOfLine;

		static TextSegment()
		{
			// EndOfLine differs from Empty only by the LineBreak flag.
			EndOfLine.IsLineBreak = true;
		}

		internal FontInfo Font
		{
			get { return font; }
		}

		internal int StartIndex
		{
			get { return startIndex; }
			set { startIndex = value; }
		}

		internal int Count
		{
			get { return count; }
			// The count is stored as a ushort, so values wrap: 65536 becomes 0.
			set { count = (ushort)value; }
		}

		internal int DisplayCount
		{
			get
			{
				if (!HasEllipsis)
					return Count;
				// Adds the three ellipsis dots once an ellipsis has been inserted.
				return Count + 3;
			}
		}

		internal SpreadsheetGear.Color Color
		{
			get { return color; }
		}

		internal bool IsEmpty
		{
			get { return Count == 0; }
		}

		internal bool HasEllipsis
		{
			get { return (flags & SegmentFlags.HasEllipsis) != 0; }
			set
			{
				if (value)
				{
					flags |= SegmentFlags.HasEllipsis;
					return;
				}
				flags &= ~SegmentFlags.HasEllipsis;
			}
		}

		internal bool IsLineBreak
		{
			get { return (flags & SegmentFlags.LineBreak) != 0; }
			set
			{
				if (value)
				{
					flags |= SegmentFlags.LineBreak;
					return;
				}
				flags &= ~SegmentFlags.LineBreak;
			}
		}

		internal bool InTrailingSpace
		{
			get { return (flags & SegmentFlags.TrailingSpace) != 0; }
			set
			{
				if (value)
				{
					flags |= SegmentFlags.TrailingSpace;
					return;
				}
				flags &= ~SegmentFlags.TrailingSpace;
			}
		}

		internal double Height
		{
			get { return font.LineSpacing; }
		}

		internal double TrimmedWidth
		{
			get
			{
				// An open segment always reports its full width, even when it ends in spaces.
				if (HasTrailingSpace)
					return trimmedWidth;
				return Width;
			}
		}

		internal double TrailingWidth
		{
			get { return Width - TrimmedWidth; }
		}

		internal double Width
		{
			get { return width; }
		}

		/// <summary>
		/// A space records the width before the first space of its run as the trimmed width and
		/// break width, and marks the break after itself. A dash marks a break after the dash,
		/// counting the dash in the trimmed width. A visible glyph after spaces moves the break
		/// width to where the next word starts. Example, each glyph 1 wide, "ab cd": after the
		/// space the trimmed width is 2 and the break index 3; 'c' sets the break width to 3, so a
		/// split leaves "cd" with width 2.
		/// </summary>
		internal void AddGlyph(ScanContext state, ref CharacterInfo glyph, out bool isBreak)
		{
			isBreak = false;
			double newWidth = width + glyph.NumericValue;
			if (glyph.IsWhitespace())
			{
				if (!InTrailingSpace)
				{
					state.SetStartValue(trimmedWidth = width);
					InTrailingSpace = true;
				}
				state.SetStartIndex(Count + 1);
				BreaksAtSpace = true;
				isBreak = true;
			}
			else
			{
				if (glyph.GetCategory() == UnicodeCategory.DashPunctuation)
				{
					state.SetStartValue(trimmedWidth = newWidth);
					state.SetStartIndex(Count + 1);
					BreaksAtSpace = false;
					isBreak = true;
				}
				else if (InTrailingSpace)
				{
					state.SetStartValue(width);
				}
				InTrailingSpace = false;
			}
			width = newWidth;
			// Glyphs reach the sink, and are counted, only while the state is active; with no sink
			// they are counted but not owned.
			if (state.IsActive())
			{
				IGlyphStore sink = state.GetPrimaryCollector();
				if (sink != null)
				{
					StartIndex = sink.AddGlyph(ref glyph, StartIndex, Count);
					OwnsGlyphs = true;
				}
				Count++;
			}
		}

		/// <summary>
		/// Cuts at the state's break index: the remainder takes the later glyphs and the width past
		/// the break width, this segment keeps the rest, and a break at a space marks trailing
		/// space so TrimmedWidth leaves it out. The segment is closed in both cases.
		/// </summary>
		internal void Split(ScanContext state, out TextSegment remainder)
		{
			int currentCount = Count;
			int breakCount = state.GetStartIndex();
			if (breakCount < currentCount)
			{
				remainder = Empty;
				int remainderCount = currentCount - breakCount;
				int remainderStart = StartIndex + breakCount;
				double breakWidth = state.GetStartValue();
				remainder.SetFormat(font, color);
				remainder.OwnsGlyphs = OwnsGlyphs;
				remainder.StartIndex = remainderStart;
				remainder.Count = remainderCount;
				remainder.width = width - breakWidth;
				width = breakWidth;
				Count = Count - remainderCount;
				if (BreaksAtSpace)
					InTrailingSpace = true;
			}
			else
			{
				remainder = Empty;
			}
			Close();
		}

		/// <summary>
		/// Trailing spaces are dropped first. If the dots fit whole they are added to the width.
		/// Otherwise glyphs are replaced from the end until the dots are used up, their width is
		/// covered, or the first segment runs out; spaces then exposed are dropped too. Example
		/// with glyphs 3 wide and dots 2: two glyphs go, width changes by -1, -1 and +2, a net of
		/// 0. Returns false if the segment runs out first.
		/// </summary>
		internal bool InsertEllipsis(IGlyphStore sink, ref CharacterInfo dot, ref int dotsLeft, ref double ellipsisWidth, bool fitsWhole, bool isFirst)
		{
			int index = StartIndex + Count;
			double glyphWidth;
			bool isSpace;
			if (HasTrailingSpace)
			{
				while (--index >= StartIndex)
				{
					sink.GetWidth(index, out glyphWidth, out isSpace);
					if (!isSpace)
						break;
					Count--;
				}
				width = trimmedWidth;
				InTrailingSpace = false;
			}
			float dotWidth = dot.NumericValue;
			if (fitsWhole)
			{
				width += dotWidth * dotsLeft;
				dotsLeft = 0;
				return true;
			}
			index = StartIndex + Count;
			while (--index >= StartIndex)
			{
				sink.GetWidth(index, out glyphWidth, out isSpace);
				ellipsisWidth -= glyphWidth;
				width -= glyphWidth - dotWidth;
				dotsLeft--;
				Count--;
				if (dotsLeft == 0 || ellipsisWidth <= 0d || (isFirst && index == StartIndex))
				{
					while (--index >= StartIndex)
					{
						sink.GetWidth(index, out glyphWidth, out isSpace);
						if (!isSpace)
							break;
						Count--;
						width -= glyphWidth;
					}
					width += dotWidth * dotsLeft;
					dotsLeft = 0;
					return true;
				}
			}
			return false;
		}

		internal double Draw(RenderContext context, IGlyphStore sink, double x, double y)
		{
			return Draw(context, sink, Font, x, y);
		}

		/// <summary>
		/// The underline uses this segment's font, the strikeout and baseline the line's font.
		/// Lines span the full width from the truncated left edge to the ceiling of the right: x
		/// 10.6 and width 20.2 give 10 to 31. The return value advances the next segment by the
		/// trimmed width.
		/// </summary>
		internal double Draw(RenderContext context, IGlyphStore sink, FontInfo lineFont, double x, double y)
		{
			double ascent = lineFont.Ascent;
			if (Font.IsUnderline)
			{
				RenderPen underlinePen = context.CreatePen(Color, Font.UnderlineThickness);
				int left = (int)x;
				int right = (int)Math.Ceiling(x + Width);
				int lineY = (int)(y + ascent - Font.UnderlinePosition);
				context.DrawLine(underlinePen, left, lineY, right, lineY);
			}
			if (Font.IsStrikeout)
			{
				RenderPen strikeoutPen = context.CreatePen(Color, lineFont.StrikeoutThickness);
				int left = (int)x;
				int right = (int)Math.Ceiling(x + Width);
				int lineY = (int)Math.Ceiling(y + ascent - lineFont.StrikeoutPosition);
				context.DrawLine(strikeoutPen, left, lineY, right, lineY);
			}
			Font.Draw(context, sink, ref this, x, y, ascent);
			return TrimmedWidth;
		}

		internal void Close()
		{
			flags |= SegmentFlags.Closed;
		}

		internal void SetFormat(FontInfo font, SpreadsheetGear.Color color)
		{
			this.font = font;
			this.color = color;
		}

		/// <summary>
		/// Matches on count, the same font instance, flags and colour, then compares code points
		/// one by one through each segment's own sink.
		/// </summary>
		internal bool Matches(IGlyphStore sink, IGlyphStore otherSink, ref TextSegment other)
		{
			if (count == other.count && ReferenceEquals(font, other.font) && flags == other.flags && color == other.color)
			{
				for (int i = 0; i < Count; i++)
				{
					int code;
					double glyphWidth;
					sink.GetGlyph(i + StartIndex, out code, out glyphWidth);
					int otherCode;
					double otherWidth;
					otherSink.GetGlyph(i + other.StartIndex, out otherCode, out otherWidth);
					if (code != otherCode)
						return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only owning segments release their run; the reset fields make a second release do
		/// nothing.
		/// </summary>
		internal void ReleaseGlyphs(IGlyphStore sink)
		{
			if (OwnsGlyphs)
			{
				sink.ReleaseRun(StartIndex, Count);
				Count = 0;
				StartIndex = 0;
				OwnsGlyphs = false;
			}
		}

		internal int CopyGlyphs(IGlyphStore sink, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to)
		{
			if (OwnsGlyphs)
			{
				int glyphCount = Count;
				// The sink receives the start index and count by reference and may change both.
				offset = sink.CopyRun(ref startIndex, ref glyphCount, target, offset, length, ref cursor, from, to);
				Count = glyphCount;
			}
			return offset;
		}

		private bool IsClosed
		{
			get { return (flags & SegmentFlags.Closed) != 0; }
		}

		private bool OwnsGlyphs
		{
			get { return (flags & SegmentFlags.OwnsGlyphs) != 0; }
			set
			{
				if (value)
				{
					flags |= SegmentFlags.OwnsGlyphs;
					return;
				}
				flags &= ~SegmentFlags.OwnsGlyphs;
			}
		}

		private bool BreaksAtSpace
		{
			get { return (flags & SegmentFlags.BreakAtSpace) != 0; }
			set
			{
				if (value)
				{
					flags |= SegmentFlags.BreakAtSpace;
					return;
				}
				flags &= ~SegmentFlags.BreakAtSpace;
			}
		}

		private bool HasTrailingSpace
		{
			// Trailing space counts only once the segment is closed.
			get { return IsClosed && InTrailingSpace; }
		}

		[Flags]
		private enum SegmentFlags : byte
		{
			None = 0,
			OwnsGlyphs = 1,
			Closed = 2,
			LineBreak = 4,
			TrailingSpace = 8,
			BreakAtSpace = 16,
			HasEllipsis = 32,
		}
	}

	/// <summary>
	/// The lines so far plus the state for building them; while a line is open it is also the last
	/// item in the list. width is the widest committed line and height the sum of the committed
	/// line heights.
	/// </summary>
	internal class ParagraphLayout : FastList<TextBlock.LineLayout>
	{
		private LineLayout currentLine;
		private FontInfo currentFont;
		private SpreadsheetGear.Color currentColor;
		private TextAnchor horizontalAnchor;
		private TextAnchor verticalAnchor;
		private EllipsisMode ellipsisMode;
		private double maxWidth;
		private double maxHeight;
		private double width;
		private double height;
		private double maxLineHeight;
		/// <summary>
		/// Can be lower than the list's count after truncation, since a rejected line stays in the
		/// list; drawing uses this count.
		/// </summary>
		private int lineCount;
		private bool allowOverflow;
		private bool stackCharacters;
		private bool wrapText;
		private bool truncated;
		/// <summary>
		/// Once set, AddParagraphs returns at the next character.
		/// </summary>
		private bool finished;

		internal bool HasLines
		{
			get { return lineCount > 0; }
		}

		internal int LineCount
		{
			get { return lineCount; }
		}

		internal double Height
		{
			get { return height; }
			set { height = value; }
		}

		internal double Width
		{
			get { return width; }
			set { width = value; }
		}

		internal TextAnchor HorizontalAnchor
		{
			get { return horizontalAnchor; }
		}

		internal TextAnchor VerticalAnchor
		{
			get { return verticalAnchor; }
		}

		internal EllipsisMode Ellipsis
		{
			get { return ellipsisMode; }
		}

		internal TextSegment FirstSegment
		{
			// Reads line zero, so callers check HasLines first.
			get { return GetItem(0).FirstSegment; }
		}

		internal bool IsTruncated
		{
			get { return truncated; }
		}

		internal double MaxLineHeight
		{
			get { return maxLineHeight; }
		}

		internal int FirstLineSegmentCount
		{
			get
			{
				if (!HasLines || base.GetCount() <= 0)
					return 0;
				return GetItem(0).SegmentCount;
			}
		}

		/// <summary>
		/// Anchors, limits and mode flags are kept; Begin sets them again.
		/// </summary>
		internal void ResetLayout()
		{
			base.RemoveAll();
			lineCount = 0;
			width = height = maxLineHeight = 0d;
			finished = false;
			truncated = false;
			currentLine = null;
			currentFont = null;
		}

		internal void Discard(ScanContext state)
		{
			IGlyphStore sink = state.GetPrimaryCollector();
			if (sink != null && sink.KeepsGlyphs())
				ReleaseGlyphs(sink);
			ResetLayout();
		}

		internal void Begin(ScanContext state, TextAnchor horizontal, TextAnchor vertical, EllipsisMode ellipsis, bool wrap, bool stack, bool overflow, double availableWidth, double availableHeight)
		{
			Discard(state);
			horizontalAnchor = horizontal;
			verticalAnchor = vertical;
			ellipsisMode = ellipsis;
			wrapText = wrap;
			stackCharacters = stack;
			allowOverflow = overflow;
			maxWidth = availableWidth;
			maxHeight = availableHeight;
		}

		internal void AddParagraphs(RenderDevice context, ScanContext state, TextElementRun.ParagraphList paragraphs, int breakIndex)
		{
			bool useFallback = state.IsEnabled();
			bool justify = HorizontalAnchor == TextAnchor.Justify;
			int charCount = 0;
			for (int runCount = paragraphs.Count, runIndex = 0; runIndex < runCount; runIndex++)
			{
				TextElementRun run = paragraphs.GetRun(runIndex);
				string text = run.Text;
				int length = text.Length;
				FontInfo runFont = context.GetFont(run);
				SetFormat(state, runFont, run.GetColor());
				for (int charIndex = 0; charIndex < length; charIndex++)
				{
					char ch = text[charIndex];
					if (ch == '\n' || ch == '\r')
					{
						if (ch == '\r')
						{
							int next = charIndex + 1;
							if (next < length && text[next] == '\n')
								charIndex++;
						}
						if (wrapText)
							BreakLine(state, true);
					}
					else
					{
						FontInfo glyphFont = runFont;
						CharacterInfo glyph;
						glyphFont.GetGlyph(ch, text, ref charIndex, out glyph);
						if (!glyph.HasCodePoint())
							continue;
						if (useFallback)
						{
							if (!glyph.HasGlyph)
								runFont.TryGetSubstitute(context, ref glyph, ref glyphFont);
							if (!ReferenceEquals(currentFont, glyphFont))
								SetFormat(state, glyphFont, run.GetColor());
						}
						state.SetEnabled(breakIndex != charCount);
						double glyphWidth = glyph.NumericValue;
						double lineWidth = glyphWidth;
						if (HasCurrentLine)
							lineWidth += currentLine.GetWidth(state);
						if (lineWidth <= maxWidth || glyph.IsWhitespace() || HasCurrentLine && !currentLine.HasSegments)
						{
							EnsureLine(state).AddGlyph(state, ref glyph, justify);
						}
						else if (wrapText)
						{
							WrapLine(state);
							// After a wrap the glyph goes on the new line when it fits within the
							// width limit on its own.
							if (glyphWidth <= maxWidth)
								EnsureLine(state).AddGlyph(state, ref glyph, justify);
						}
						else
						{
							truncated = true;
							finished = true;
						}
					}
					if (finished)
						return;
					// Auto rotation stacks characters, ending a line after each one.
					if (stackCharacters)
						BreakLine(state, false);
					charCount++;
				}
			}
		}

		/// <summary>
		/// Ends the last line with isLast set, which lets EndLine mark the single-segment case as
		/// completed.
		/// </summary>
		internal void Finish(ScanContext state)
		{
			EndLine(state, true);
			currentFont = null;
			finished = true;
		}

		internal void BreakLine(ScanContext state, bool startNewLine)
		{
			// EnsureLine first, so an empty line between two newlines is still committed and adds
			// its height.
			EnsureLine(state);
			EndLine(state, false);
			if (startNewLine)
				EnsureLine(state);
		}

		/// <summary>
		/// The ellipsis is added at draw time to the last line of truncated text, with Forced
		/// downgraded to Fitted for several lines; clearing the mode afterwards stops a second draw
		/// adding it again. Vertical justify splits the spare height over the gaps: box 100, text
		/// 70, three lines give 15 per gap. Horizontal justify splits each line's slack over its
		/// breaks, except on the last line: slack 12 over 4 breaks gives 3 each.
		/// </summary>
		internal void Draw(RenderContext context, IGlyphStore sink, double x, double y, double boxWidth, double boxHeight)
		{
			if (lineCount > 0)
			{
				double lineSpacing, lineY;
				if (Ellipsis != EllipsisMode.None && IsTruncated)
				{
					LineLayout lastLine = GetItem(lineCount - 1);
					EllipsisMode mode = Ellipsis;
					if (mode == EllipsisMode.Forced && lineCount > 1)
						mode = EllipsisMode.Fitted;
					lastLine.AddEllipsis(sink, mode, width);
					ellipsisMode = EllipsisMode.None;
				}
				lineSpacing = 0d;
				if (VerticalAnchor == TextAnchor.Justify)
				{
					int gaps = lineCount - 1;
					if (gaps > 0)
						lineSpacing = Math.Max(boxHeight - Height, 0d) / gaps;
				}
				lineY = y;
				for (int i = 0; i < lineCount; i++)
				{
					LineLayout line = GetItem(i);
					double slack = Math.Max(boxWidth - line.Width, 0d);
					double breakSpacing = 0d;
					double lineX = x;
					switch (HorizontalAnchor)
					{
						case TextAnchor.Center:
							lineX += slack / 2d;
							break;
						case TextAnchor.Far:
							lineX += slack;
							break;
						case TextAnchor.Justify:
							if (i < lineCount - 1)
							{
								int breaks = line.BreakCount;
								if (breaks > 0)
									breakSpacing = slack / breaks;
							}
							break;
					}
					line.Draw(context, sink, lineX, lineY, breakSpacing);
					lineY += line.Height + lineSpacing;
				}
			}
		}

		/// <summary>
		/// Always leaves a current line, creating one if needed.
		/// </summary>
		internal void SetFormat(ScanContext state, FontInfo font, SpreadsheetGear.Color color)
		{
			currentFont = font;
			currentColor = color;
			if (HasCurrentLine)
			{
				currentLine.SetFormat(state, font, color);
				return;
			}
			EnsureLine(state);
		}

		internal int CopyGlyphs(IGlyphStore sink, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to)
		{
			for (int i = 0; i < base.GetCount(); i++)
				offset = GetItem(i).CopyGlyphs(sink, target, offset, length, ref cursor, from, to);
			return offset;
		}

		internal void ReleaseGlyphs(IGlyphStore sink)
		{
			for (int i = 0; i < base.GetCount(); i++)
				GetItem(i).ReleaseGlyphs(sink);
		}

		private bool HasCurrentLine
		{
			get { return currentLine != null; }
		}

		private void CommitLine()
		{
			double newWidth = Math.Max(width, currentLine.Width);
			double newHeight = height + currentLine.Height;
			maxLineHeight = Math.Max(maxLineHeight, currentLine.Height);
			if (lineCount == 0 || newHeight <= maxHeight)
			{
				width = newWidth;
				height = newHeight;
				lineCount++;
				return;
			}
			if (allowOverflow)
			{
				width = newWidth;
				height = maxHeight;
				lineCount++;
			}
			else
			{
				truncated = true;
			}
			finished = true;
		}

		private void EndLine(ScanContext state, bool isLast)
		{
			if (HasCurrentLine)
			{
				// Completed only for the single-line, single-segment case with no wrapping,
				// stacking, ellipsis or justify, so only then does CommitSegment count trailing
				// spaces in the width.
				state.SetCompleted(isLast && base.GetCount() == 1 && currentLine.SegmentCount == 1 && !wrapText && !stackCharacters && Ellipsis == EllipsisMode.None && HorizontalAnchor != TextAnchor.Justify);
				currentLine.Finish(state);
				CommitLine();
				currentLine = null;
			}
		}

		private void WrapLine(ScanContext state)
		{
			if (HasCurrentLine)
			{
				LineLayout nextLine;
				// With no recorded break Split finishes the line and returns null, so the next
				// EnsureLine starts a fresh line.
				currentLine.Split(state, out nextLine);
				CommitLine();
				currentLine = nextLine;
				if (currentLine != null)
					Add(currentLine);
			}
		}

		private LineLayout EnsureLine(ScanContext state)
		{
			if (!HasCurrentLine)
			{
				currentLine = new LineLayout();
				// Each new line starts from cleared state positions and takes the paragraph's
				// current font and colour.
				state.ResetPositions();
				currentLine.SetFormat(state, currentFont, currentColor);
				Add(currentLine);
			}
			return currentLine;
		}
	}

	/// <summary>
	/// Gives all its blocks one shared ScanContext and creates GlyphBlock elements.
	/// </summary>
	internal class LayoutList : UIElement.UIList<TextBlock>
	{
		private ScanContext state;

		internal LayoutList()
		{
			State = new ScanContext();
		}

		internal ScanContext State
		{
			get { return state; }
			set { state = value; }
		}

		internal override UIElement CreateUIElement()
		{
			return new TextBlock.GlyphBlock();
		}
	}
}

/// <summary>
/// Where a text block places its text along one direction of its box.
/// </summary>
internal enum TextAnchor
{
	Near,
	Center,
	Far,
	/// <summary>
	/// Produced only by ResolveAnchors; the alignment properties never return it.
	/// </summary>
	Justify
}

/// <summary>
/// Whether a truncated text block ends its last line with an ellipsis: Fitted adds it only where
/// it fits, Forced always.
/// </summary>
internal enum EllipsisMode
{
	None,
	Fitted,
	Forced
}

/// <summary>
/// Space around a text block's content on each side (a font's GetMargins, TextElement.Extent);
/// fvd has every side zero.
/// </summary>
internal struct TextMargins
{
	internal static readonly TextMargins fvd;

	internal float Left;

	internal float Top;

	internal float Right;

	internal float Bottom;
}
