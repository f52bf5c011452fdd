/// <summary>
/// Quoting a span of the buffer (joined from V0's sg_잗): a sheet or workbook name that needs
/// quotes in a reference.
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
}
