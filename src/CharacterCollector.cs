/// <summary>
/// Collects the characters it is given into a list and reads them back by index.
/// </summary>
internal class CharacterCollector : IGlyphStore
{
    private 叡<CharacterInfo> items;
	internal CharacterCollector()
	{
		items.쎒();
	}

	internal void Clear()
	{
		items.식();
	}

	bool IGlyphStore.KeepsGlyphs()
	{
		return false;
	}

	/// <summary>
	/// In mode 0 the index of the item just appended is returned. Any other mode echoes the index
	/// the caller passed, even though the item is still appended.
	/// </summary>
	int IGlyphStore.AddGlyph(ref CharacterInfo character, int index, int mode)
	{
		items.식(character);
		if (mode == 0)
		{
			return items.얱() - 1;
		}
		return index;
	}

	void IGlyphStore.GetGlyph(int index, out CharacterInfo character)
	{
		character = items.식(index);
	}

	void IGlyphStore.GetGlyph(int index, out int codePoint, out double value)
	{
		CharacterInfo[] array = items.쓼();
		codePoint = array[index].CodePoint;
		value = array[index].NumericValue;
	}

	void IGlyphStore.GetGlyph(int index, out ushort charValue, out double value)
	{
		CharacterInfo[] array = items.쓼();
		charValue = array[index].CharValue;
		value = array[index].NumericValue;
	}

	void IGlyphStore.GetWidth(int index, out double value, out bool numeric)
	{
		CharacterInfo[] array = items.쓼();
		value = array[index].NumericValue;
		numeric = array[index].IsNumeric();
	}

	void IGlyphStore.ReleaseRun(int first, int second)
	{
	}

	/// <summary>
	/// Always returns -1; this collector provides no range matching.
	/// </summary>
	int IGlyphStore.CopyRun(ref int first, ref int second, CharacterInfo[] characters, int start, int count, ref int result, int option, int flags)
	{
		return -1;
	}
}
