/*
 * Base for concrete fonts: it caches data for each character and measures text with it. Characters
 * below 128 are kept in a fixed array and all others in a concurrent dictionary. LoadGlyph fills
 * both lazily: it asks the subclass's ResolveGlyph for a normalized advance and scales it by the
 * font size. GetGlyph and MeasureWidth read the caches first and load a glyph only on a miss.
 */
using System.Collections.Concurrent;

internal abstract class ConcreteFont
{
	protected readonly FontKey descriptor;

	/// <summary>
	/// Indexed by character code; a default entry has zero flags, so it reads as not loaded.
	/// </summary>
	protected FontCharacter[] asciiGlyphs;

	protected ConcurrentDictionary<char, FontCharacter> glyphCache;

	protected int lineHeightPx;

	protected float ascent;

	protected float scale;

	protected float descent;

	protected float underline;

	protected float strikethrough;

	protected float leading;

	internal abstract bool ResolveGlyph(ref FontCharacter glyph, char c);

	internal float Scale()
	{
		return this.scale;
	}

	internal FontStyle Style()
	{
		return this.descriptor.Style;
	}

	internal float Size()
	{
		return this.descriptor.Size;
	}

	internal float SizeInPoints()
	{
		return this.descriptor.SizeInPoints;
	}

	internal bool IsBold()
	{
		return (this.Style() & FontStyle.Bold) != 0;
	}

	internal bool IsItalic()
	{
		return (this.Style() & FontStyle.Italic) != 0;
	}

	internal bool IsUnderlined()
	{
		return (this.Style() & FontStyle.Underline) != 0;
	}

	internal bool IsStruckThrough()
	{
		return (this.Style() & FontStyle.Strikeout) != 0;
	}

	internal float Ascent()
	{
		return this.ascent;
	}

	internal float Descent()
	{
		return this.descent;
	}

	internal float UnderlineOffset()
	{
		return this.underline;
	}

	internal float StrikethroughOffset()
	{
		return this.strikethrough;
	}

	internal float Leading()
	{
		return this.leading;
	}

	internal void GetGlyph(char c, out FontCharacter glyph)
	{
		// For ASCII, a miss is an unloaded array entry; for other characters it is a dictionary
		// miss. Both fall through to LoadGlyph.
		if (c < this.asciiGlyphs.Length)
		{
			if (this.asciiGlyphs[c].IsLoaded())
			{
				glyph = this.asciiGlyphs[c];
				return;
			}
		}
		else if (this.glyphCache.TryGetValue(c, out glyph))
		{
			return;
		}
		this.LoadGlyph(c, out glyph);
	}

	internal bool MeasureWidth(string text, out float width, out float lineAscent, float maxWidth)
	{
		lineAscent = this.Ascent();
		float total = 0f;
		bool loaded = false;
		FontCharacter glyph;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// A nonzero cached advance is used directly; a zero advance means the glyph is either
			// not loaded yet or loaded with no width.
			if (c < this.asciiGlyphs.Length)
			{
				float advance = this.asciiGlyphs[c].advance;
				if (advance != 0f)
				{
					total += advance;
					continue;
				}
				loaded = this.asciiGlyphs[c].IsLoaded();
			}
			else
			{
				// On a miss glyph is the default value, so its advance is 0 and it reads as not
				// loaded.
				this.glyphCache.TryGetValue(c, out glyph);
				float advance = glyph.advance;
				if (advance != 0f)
				{
					total += advance;
					continue;
				}
				loaded = glyph.IsLoaded();
			}
			// A glyph that is loaded with a zero advance, or still has a zero advance after
			// loading, cannot be measured.
			if (!loaded)
			{
				this.LoadGlyph(c, out glyph);
				if (glyph.advance != 0f)
				{
					total += glyph.advance;
					continue;
				}
			}
			// Any character that cannot be measured ends the whole measurement with an infinite
			// width.
			width = float.PositiveInfinity;
			return false;
		}
		width = total;
		// The width is reported even when it exceeds maxWidth: advances 5.5 and 6 give 11.5, and
		// the result is false for maxWidth 11.
		return total <= maxWidth;
	}

	private void LoadGlyph(char c, out FontCharacter glyph)
	{
		// Starting from Empty clears the kerning and any old flags before the new ones are set.
		glyph = FontCharacter.Empty;
		glyph.SetLoaded(true);
		glyph.SetWhitespace(char.IsWhiteSpace(c));
		glyph.SetCategory(PlatformHelper.GetUnicodeCategory(c));
		if (this.ResolveGlyph(ref glyph, c))
		{
			// Only a resolved advance is scaled; an unresolved one stays 0.
			glyph.advance *= this.Size();
		}
		if (c < this.asciiGlyphs.Length)
		{
			this.asciiGlyphs[c] = glyph;
			return;
		}
		// TryAdd keeps the first entry if another thread has already stored this character.
		this.glyphCache.TryAdd(c, glyph);
	}

	internal virtual void Draw(RenderSurface surface, TextFormat format, ref TextMeasurer.GlyphRun run, float x, float y, float width)
	{
	}

	internal ConcreteFont(FontKey key)
	{
		this.descriptor = key;
		this.asciiGlyphs = new FontCharacter[128];
		this.glyphCache = new ConcurrentDictionary<char, FontCharacter>();
	}
}
