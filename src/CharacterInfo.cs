using System;
using System.Globalization;

/// <summary>
/// Classification record for one character. Category and flags are each packed into a byte, and any
/// combination of flags may be set.
/// </summary>
internal struct CharacterInfo
{
	internal enum CharFlags : byte
	{
		None = 0,
		Letter = 1,
		Digit = 2,
		Whitespace = 4,
		Punctuation = 8,
		Symbol = 0x10,
		Numeric = 0x20,
		Control = 0x40,
		Extended = 0x80
	}

	/// <summary>
	/// Unicode Scalar Value
	/// </summary>
	internal int CodePoint;

	internal float NumericValue;

	internal ushort CharValue;

	/// <summary>
	/// Unicode category of character.
	/// </summary>
	private byte category;

	/// <summary>
	/// Flags for character.
	/// </summary>
	private CharFlags flags;

	internal static readonly CharacterInfo Empty;

	/// <summary>
	/// Unicode category of character.
	/// </summary>
	internal UnicodeCategory GetCategory()
	{
		return (UnicodeCategory)category;
	}

	internal void SetCategory(UnicodeCategory value)
	{
		category = (byte)value;
	}

	/// <summary>
	/// Flags for character.
	/// </summary>
	internal CharFlags GetFlags()
	{
		return flags;
	}

	internal void SetFlags(CharFlags value)
	{
		flags = value;
	}

	internal bool IsPunctuation()
	{
		return (flags & CharFlags.Punctuation) != 0;
	}

	internal void SetPunctuation(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Punctuation;
			return;
		}
		flags &= ~CharFlags.Punctuation;
	}

	internal bool IsSymbol()
	{
		return (flags & CharFlags.Symbol) != 0;
	}

	internal void SetSymbol(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Symbol;
			return;
		}
		flags &= ~CharFlags.Symbol;
	}

	internal bool IsLetter()
	{
		return (flags & CharFlags.Letter) != 0;
	}

	internal void SetLetter(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Letter;
			return;
		}
		flags &= ~CharFlags.Letter;
	}

	internal bool IsDigit()
	{
		return (flags & CharFlags.Digit) != 0;
	}

	internal void SetDigit(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Digit;
			return;
		}
		flags &= ~CharFlags.Digit;
	}

	internal bool IsWhitespace()
	{
		return (flags & CharFlags.Whitespace) != 0;
	}

	internal void SetWhitespace(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Whitespace;
			return;
		}
		flags &= ~CharFlags.Whitespace;
	}

	/// <summary>
	/// A code point of zero or less counts as absent, which is the case for the default Empty
	/// value.
	/// </summary>
	internal bool HasCodePoint()
	{
		return CodePoint > 0;
	}

	internal bool IsExtended()
	{
		return (flags & CharFlags.Extended) != 0;
	}

	internal void SetExtended(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Extended;
			return;
		}
		flags &= ~CharFlags.Extended;
	}

	internal bool IsControl()
	{
		return (flags & CharFlags.Control) != 0;
	}

	internal void SetControl(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Control;
			return;
		}
		flags &= ~CharFlags.Control;
	}

	/// <summary>
	/// Font-engine state of a cached glyph (FontManager): whether it was built, whether the font maps
	/// the code, and whether a box stands in for a control character.
	/// </summary>
	[System.Flags]
	private enum GlyphState : byte
	{
		None = 0,
		Initialized = 1,
		Mapped = 2,
		Substituted = 4
	}

	private GlyphState glyphState;

	internal bool IsInitialized() => (glyphState & GlyphState.Initialized) != 0;

	internal void SetInitialized(bool value) => glyphState = value ? glyphState | GlyphState.Initialized : glyphState & ~GlyphState.Initialized;

	internal bool IsMapped() => (glyphState & GlyphState.Mapped) != 0;

	internal void SetMapped(bool value) => glyphState = value ? glyphState | GlyphState.Mapped : glyphState & ~GlyphState.Mapped;

	/// <summary>Whether the font maps the code (TextBlock's name for IsMapped).</summary>
	internal bool HasGlyph => IsMapped();

	internal bool IsSubstituted() => (glyphState & GlyphState.Substituted) != 0;

	internal void SetSubstituted(bool value) => glyphState = value ? glyphState | GlyphState.Substituted : glyphState & ~GlyphState.Substituted;

	internal bool IsNumeric()
	{
		return (flags & CharFlags.Numeric) != 0;
	}

	internal void SetNumeric(bool value)
	{
		if (value)
		{
			flags |= CharFlags.Numeric;
			return;
		}
		flags &= ~CharFlags.Numeric;
	}

	/// <summary>
	/// The code point is passed through unchanged; this method adds no checks of its own.
	/// </summary>
	internal static void Append(int codePoint, ref EscapedNameBuffer buffer)
	{
		WorkbookCulture.AppendCodePoint(ref buffer, codePoint);
	}

	/// <param name="high">High surrogate to be checked.</param>
	/// <param name="low">Low surrogate to be checked.</param>
	/// <param name="codePoint">Scalar character generated from surrogates</param>
	internal static bool TryCombineSurrogates(char high, char low, out int codePoint)
	{
		if (char.IsSurrogatePair(high, low))
		{
			codePoint = WorkbookCulture.GetCodePoint(high, low);
			return true;
		}
		codePoint = high;
		return false;
	}

	/// <summary>
	/// Helper function to check validity of the unicode scalar value.
	/// </summary>
	internal static bool IsValidScalar(int codePoint)
	{
		if (codePoint < 55296 || (codePoint > 57343 && codePoint <= 1114111))
		{
			return true;
		}
		return false;
	}
}
