/*
 * Compact record for one character: an advance, a kerning value, a Unicode category packed into a
 * byte, and a flags byte. Empty is the all-zero default, so a fresh or missing entry reports not
 * loaded and not whitespace. ConcreteFont relies on this to recognize cache misses.
 */
using System;
using System.Globalization;

internal struct FontCharacter
{
	internal static readonly FontCharacter Empty;

	[Flags]
	private enum GlyphFlags : byte
	{
		None = 0,
		Loaded = 1,
		Whitespace = 2
	}

	internal float advance;

	internal short kerning;

	private byte category;

	private FontCharacter.GlyphFlags flags;

	internal UnicodeCategory Category()
	{
		return (UnicodeCategory)this.category;
	}

	internal void SetCategory(UnicodeCategory value)
	{
		this.category = (byte)value;
	}

	internal bool IsLoaded()
	{
		return (this.flags & GlyphFlags.Loaded) != 0;
	}

	internal void SetLoaded(bool value)
	{
		if (value)
		{
			this.flags |= GlyphFlags.Loaded;
		}
		else
		{
			this.flags &= ~GlyphFlags.Loaded;
		}
	}

	internal bool IsWhitespace()
	{
		return (this.flags & GlyphFlags.Whitespace) != 0;
	}

	internal void SetWhitespace(bool value)
	{
		if (value)
		{
			this.flags |= GlyphFlags.Whitespace;
		}
		else
		{
			this.flags &= ~GlyphFlags.Whitespace;
		}
	}
}
