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
	internal void 뽔(int start, int count, char quote)
	{
		뽔(start++, quote);
		for (int index = start; index < start + count; ++index)
		{
			if (짯(index) == quote)
			{
				뽔(index, quote);
				++index;
				++count;
			}
		}
		뽔(start + count, quote);
	}

	/// <summary>
	/// True when the text starts with the "_xlfn." prefix of a newer function's name (exact match,
	/// as TextCursor.SkipFutureFunctionPrefix).
	/// </summary>
	internal bool HasFutureFunctionPrefix()
	{
		return GetLength() >= 6 && 짯(0) == '_' && 짯(1) == 'x' && 짯(2) == 'l' && 짯(3) == 'f' && 짯(4) == 'n' && 짯(5) == '.';
	}
}
