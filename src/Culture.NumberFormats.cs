/// <summary>
/// The members of the culture that write into a text buffer.
/// </summary>
internal partial class WorkbookCulture
{
	/// <summary>Appends the word for the General number format.</summary>
	internal void AppendGeneralFormat(ref EscapedNameBuffer output)
	{
		output.식("General");
	}

	/// <summary>
	/// Sets code to the built-in number format of an id, with this culture's separators, or to
	/// empty text where the id is not built in.
	/// </summary>
	internal void GetBuiltInFormat(ref EscapedNameBuffer code, int index)
	{
		code.Resize(0);
		if (IsBuiltInFormat(index))
		{
			string format = BuiltInFormats[index];
			if (decimalSeparator != '.' || groupSeparator != ',')
			{
				char[] chars = format.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					if (chars[i] == ',')
					{
						chars[i] = groupSeparator;
					}
					else if (chars[i] == '.')
					{
						chars[i] = decimalSeparator;
					}
				}
				format = new string(chars);
			}
			code.식(format);
		}
	}
}
