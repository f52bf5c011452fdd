/// <summary>
/// Quoting a span of the buffer: a sheet or workbook name that needs
/// quotes in a reference; and the future-function prefix test of an external name.
/// </summary>
internal partial struct EscapedNameBuffer
{
	/// <summary>
	/// Wraps [start, start + count) in quote and doubles each quote inside it. The count and index
	/// go up with each insert so that the loop skips the copy it just made.
	/// </summary>
	internal void QuoteRange(int start, int count, char quote)
	{
		Insert(start++, quote);
		for (int index = start; index < start + count; ++index)
		{
			if (GetChar(index) == quote)
			{
				Insert(index, quote);
				++index;
				++count;
			}
		}
		Insert(start + count, quote);
	}

	/// <summary>
	/// True when the text starts with the "_xlfn." prefix of a newer function's name (exact match,
	/// as TextCursor.SkipFutureFunctionPrefix).
	/// </summary>
	internal bool HasFutureFunctionPrefix()
	{
		return GetLength() >= 6 && GetChar(0) == '_' && GetChar(1) == 'x' && GetChar(2) == 'l' && GetChar(3) == 'f' && GetChar(4) == 'n' && GetChar(5) == '.';
	}
}
