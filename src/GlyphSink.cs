/// <summary>
/// A store of the glyphs (characters with their widths) that a text layout adds and reads back by
/// index; a store that keeps none answers false to the first member.
/// </summary>
internal interface IGlyphStore
{
	/// <summary>Whether the store keeps the glyphs it is given.</summary>
	bool KeepsGlyphs();

	/// <summary>Adds a glyph; returns the start index of the run it belongs to.</summary>
	int AddGlyph(ref CharacterInfo glyph, int index, int mode);

	void GetGlyph(int index, out CharacterInfo glyph);

	/// <summary>Code point and width of a glyph.</summary>
	void GetGlyph(int index, out int codePoint, out double width);

	/// <summary>Character and width of a glyph.</summary>
	void GetGlyph(int index, out ushort character, out double width);

	/// <summary>Width of a glyph and whether it is white space.</summary>
	void GetWidth(int index, out double width, out bool isWhitespace);

	/// <summary>Releases a run of glyphs.</summary>
	void ReleaseRun(int start, int count);

	/// <summary>Copies glyphs of a run into target; returns the next offset, or -1.</summary>
	int CopyRun(ref int start, ref int count, CharacterInfo[] target, int offset, int length, ref int cursor, int from, int to);
}
