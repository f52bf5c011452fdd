using System;

/// <summary>
/// A FontManager bound to one size and device scale. Widths in font units are scaled to points
/// through Scale. (V1 捴; its world-to-pixel scale and CreateTransform(TextPosition), which no
/// caller uses and whose FontScaling/TextTransform/TextPosition no build holds, are left out.)
/// </summary>
class FontInfo
{
	private FontManager fontManager;

	private FontProperties fontProperties;

	// FontManager keeps the XML "ls" (line spacing) in spaceMaxHeight and "bs" (baseline, the
	// ascent: its other constructor's ascent argument) in lineSpacingFactor, so the line spacing is
	// read from spaceMaxHeight and the ascent from lineSpacingFactor.
	internal double LineSpacing => Scale((double)fontManager.spaceMaxHeight);

	internal int EmSize => fontManager.spaceMaxWidth;

	internal string Name => fontProperties.name;

	internal FontStyleFlags Style => fontProperties.style;

	internal double Size => fontProperties.size;

	internal double DeviceSize => fontProperties.deviceSize;

	internal bool IsBold => (Style & FontStyleFlags.Bold) != 0;

	internal bool IsItalic => (Style & FontStyleFlags.Italic) != 0;

	internal bool IsUnderline => (Style & FontStyleFlags.Underline) != 0;

	internal bool IsStrikeout => (Style & FontStyleFlags.Strikeout) != 0;

	internal double Ascent => Scale((double)fontManager.lineSpacingFactor);

	internal double MaxHeight => Scale((double)fontManager.spaceMaxHeight);

	internal FontManager FontManager => fontManager;

	internal double Strikeout => Scale((double)fontManager.strikeoutFactor);

	internal double Overline => Scale((double)fontManager.overlineFactor);

	internal TextAppearance Appearance => fontProperties.appearance;

	internal double Underline => Scale((double)fontManager.underlineFactor);

	internal double Descent => Scale((double)fontManager.descentFactor);

	internal virtual bool IsAvailable => true;

	// FontManager stores the XML metrics "sp", "st", "up", "ut" in strikeoutFactor, overlineFactor,
	// underlineFactor and descentFactor (in that order): Strikeout/Overline/Underline/Descent above
	// are strike position, strike thickness, underline position, underline thickness.
	internal double StrikeoutPosition => Strikeout;

	internal double StrikeoutThickness => Overline;

	internal double UnderlinePosition => Underline;

	internal double UnderlineThickness => Descent;

	// The "gw" metric: the default glyph width (unmapped characters get it).
	internal double CharWidth => Scale((double)fontManager.tabMaxWidth);

	/// <summary>
	/// The space around text of an element kind (ChartUtil.GetMargins); the cell kind, whose
	/// margins are given by the caller there, gets none here.
	/// </summary>
	internal TextMargins GetMargins(RenderDevice device, UIElementKind kind)
	{
		return ChartUtil.GetMargins(device, kind, 0f, 0f);
	}

	internal double Scale(double value)
	{
		// Converts font units to the font size. For example, 1024 units at size 11 with em 2048
		// gives 5.5.
		return value * Size / EmSize;
	}

	internal virtual void Release()
	{
		fontManager = null;
		fontProperties = null;
	}

	internal void GetDotGlyph(out CharacterInfo glyph)
	{
		// Code 46 is '.', used to fill segments that have more positions than glyphs.
		GetGlyph(46, out glyph);
	}

	internal virtual void GetGlyph(int code, out CharacterInfo glyph)
	{
		fontManager.GetGlyphFromHash(code, out glyph);
		// The returned glyph is a scaled copy, while the cached glyph keeps its width in font
		// units.
		glyph.NumericValue = (float)Scale((double)glyph.NumericValue);
	}

	internal void GetGlyph(char ch, string text, ref int index, out CharacterInfo glyph)
	{
		int next = index + 1;
		if (next < text.Length)
		{
			char nextChar = text[next];
			if (CharacterInfo.TryCombineSurrogates(ch, nextChar, out int code))
			{
				GetGlyph(code, out glyph);
				index++;
				return;
			}
			// A base letter plus its combining marks may map to one precomposed character. This is
			// used only when that character has a positive width.
			if (FontManager.IsCombiningChar(nextChar))
			{
				EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
				buffer.Append(ch);
				buffer.Append(nextChar);
				while (++next < text.Length)
				{
					nextChar = text[next];
					if (!FontManager.IsCombiningChar(nextChar))
						break;
					buffer.Append(nextChar);
				}
				if (FontManager.TryGetCharFromKey(buffer.ToString(), out char combined))
				{
					GetGlyph(combined, out glyph);
					if (glyph.NumericValue > 0f)
					{
						// Skips the combining marks that were consumed, leaving the caller's
						// increment to step past the last one.
						index += buffer.GetLength() - 1;
						return;
					}
				}
			}
		}
		GetGlyph(ch, out glyph);
	}

	internal bool TryMeasure(RenderDevice layoutManager, string text, out double width, out double height, double maxWidth)
	{
		width = 0d;
		height = MaxHeight;
		for (int length = text.Length, i = 0; i < length; i++)
		{
			int code;
			char ch = text[i];
			int next = i + 1;
			if (next < text.Length)
			{
				// A valid pair consumes two chars. If the pair does not combine, code still takes
				// a value from the out parameter.
				if (CharacterInfo.TryCombineSurrogates(ch, text[next], out code))
					i++;
			}
			else
				code = ch;

			if (!fontManager.TryGetWidth(code, out float glyphWidth, out bool mapped))
				return false;

			if (!mapped && FontManager.TryGetSubstituteFont(layoutManager, code, out FontManager substitute))
			{
				// A substitute font's width is scaled by that font's own em size, not this font's.
				if (substitute.TryGetWidth(code, out glyphWidth, out _))
					width += glyphWidth * Size / substitute.spaceMaxWidth;
				else
					return false;
			}
			else
				width += Scale((double)glyphWidth);
		}
		// The whole string is measured before it is compared. A single glyph with no width makes
		// the measurement fail.
		return width <= maxWidth;
	}

	internal bool TryGetSubstitute(RenderDevice layoutManager, ref CharacterInfo glyph, ref FontInfo fontInfo)
	{
		int index = 0;
		int code = glyph.CodePoint;
		while (fontManager.TryGetSubstitution(code, ref index, out string fontName))
		{
			FontInfo substitute = layoutManager.GetFont(fontName, Style, DeviceSize);
			substitute.GetGlyph(code, out CharacterInfo substituteGlyph);
			if (substituteGlyph.IsMapped())
			{
				glyph = substituteGlyph;
				fontInfo = substitute;
				return true;
			}
			index++;
		}
		return false;
	}

	protected void EnumerateGlyphs(IGlyphStore run, ref TextBlock.TextSegment segment, Action<int, ushort, double> callback)
	{
		int start = segment.StartIndex;
		int glyphCount = segment.Count;
		int length = segment.DisplayCount;
		for (int i = 0; i < glyphCount; i++)
		{
			run.GetGlyph(i + start, out ushort glyphId, out double advance);
			callback(i, glyphId, advance);
		}
		// Positions beyond the glyph count are filled with dots at the dot's width.
		if (length > glyphCount)
		{
			GetDotGlyph(out CharacterInfo dot);
			ushort dotChar = dot.CharValue;
			float dotWidth = dot.NumericValue;
			for (int i = glyphCount; i < length; i++)
				callback(i, dotChar, (double)dotWidth);
		}
	}

	internal virtual void Draw(RenderContext context, IGlyphStore run, ref TextBlock.TextSegment segment, double x, double y, double angle)
	{
	}

	internal void SetGlyph(int code, ref CharacterInfo glyph)
	{
		fontManager.SetGlyph(code, ref glyph);
	}

	internal FontInfo(RenderDevice layoutManager, FontProperties fontProperties, FontManager fontManager)
	{
		this.fontManager = fontManager;
		this.fontProperties = new FontProperties(fontProperties);
	}
}
