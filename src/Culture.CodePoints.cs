/// <summary>
/// The members of the culture that join and write Unicode code points (CharacterInfo's helpers).
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>Appends a code point to the buffer: one char, or a surrogate pair above U+FFFF.</summary>
	internal static void AppendCodePoint(ref EscapedNameBuffer buffer, int codePoint)
	{
		if (codePoint < 0x10000)
		{
			buffer.삾((char)codePoint);
			return;
		}
		codePoint -= 0x10000;
		buffer.삾((char)(0xD800 + (codePoint >> 10)));
		buffer.삾((char)(0xDC00 + (codePoint & 0x3FF)));
	}

	/// <summary>The code point of a surrogate pair (the caller has checked that it is one).</summary>
	internal static int GetCodePoint(char high, char low)
	{
		return char.ConvertToUtf32(high, low);
	}
}
