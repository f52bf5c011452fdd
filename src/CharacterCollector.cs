/// <summary>
/// Keeps CharacterInfo records in a growable list in the order they arrive and reads them back by
/// position. AddGlyph appends every record. With mode 0 it returns the new record's position (count
/// - 1); with any other mode it returns the index it was given. The two-value GetGlyph overloads
/// return the stored code point or char value, each paired with NumericValue. GetWidth returns
/// NumericValue together with the Numeric flag. KeepsGlyphs reports false, and Clear empties the
/// list.
/// </summary>
internal class CharacterCollector : IGlyphStore
{
    private StructList<CharacterInfo> items;
	internal CharacterCollector()
	{
		items.Initialize();
	}

	internal void Clear()
	{
		items.Clear();
	}

	bool IGlyphStore.KeepsGlyphs()
	{
		return false;
	}

	int IGlyphStore.AddGlyph(ref CharacterInfo character, int index, int mode)
	{
		items.Add(character);
		if (mode == 0)
		{
			return items.GetCount() - 1;
		}
		return index;
	}

	void IGlyphStore.GetGlyph(int index, out CharacterInfo character)
	{
		character = items.GetItem(index);
	}

	void IGlyphStore.GetGlyph(int index, out int codePoint, out double value)
	{
		CharacterInfo[] array = items.GetItems();
		codePoint = array[index].CodePoint;
		value = array[index].NumericValue;
	}

	void IGlyphStore.GetGlyph(int index, out ushort charValue, out double value)
	{
		CharacterInfo[] array = items.GetItems();
		charValue = array[index].CharValue;
		value = array[index].NumericValue;
	}

	void IGlyphStore.GetWidth(int index, out double value, out bool numeric)
	{
		CharacterInfo[] array = items.GetItems();
		value = array[index].NumericValue;
		numeric = array[index].IsNumeric();
	}

	void IGlyphStore.ReleaseRun(int first, int second)
	{
	}

	int IGlyphStore.CopyRun(ref int first, ref int second, CharacterInfo[] characters, int start, int count, ref int result, int option, int flags)
	{
		return -1;
	}
}
